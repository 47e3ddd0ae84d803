/*
 * Lets a portal admin pick a portal user to be a chat agent, or change or delete an existing
 * agent. The agent id comes from the AgentId query string on first load and is kept in hidAgentId.
 * Every request, including postbacks, reads it back into _agentId, so the button handlers, which
 * run after Page_Load, can use it. Save and delete skip agents from another portal, and every
 * button then redirects to the module's tab.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DotNetNuke;
using DotNetNuke.Common;
using DotNetNuke.Common.Lists;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Services.Exceptions;
using TorvaLor.LiveChat.DataModel;

#endregion

namespace TorvaLor.LiveChat
{
    public partial class EditAgent : ModuleBase
    {
        #region Private Properties

        /// <summary>
        /// Null means a new agent is being created; it is set from hidAgentId on each request.
        /// </summary>
        int? _agentId = null;

        #endregion

        #region Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            // On first load only, so a postback keeps the user's dropdown choice.
            if (!IsPostBack)
            {
                LoadSettings();
                LoadControls();
            }

            LoadAgentId();
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Redirect();
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            Delete();
            Redirect();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            Save();
            Redirect();
        }

        #endregion

        #region Public Methods

        #endregion

        #region Private Methods

        void Delete()
        {
            Agent agent = Agent.Load(_agentId);
            // An agent from another portal is left untouched, but the handler still redirects.
            if (!BelongsToPortal(agent))
                return;
            agent.MarkAsDeleted();
            agent.Save();
        }

        void LoadAgentId()
        {
            _agentId = null;
            // Values of -1 or below leave _agentId null (new agent); a missing query string
            // becomes 0 through LoadSettings.
            if (Convert.ToInt32(hidAgentId.Value) > -1)
                _agentId = Convert.ToInt32(hidAgentId.Value);
        }

        void LoadAgentsDropDownList()
        {
            // get existing userIds except current agent's
            List<int> existingUserIds = new List<int>();
            // This user stays in the list so the agent being edited can keep its current user.
            int? currentAgentUserId = Agent.Load(_agentId).UserId;

            AgentCollection agents = new AgentCollection();
            agents.LoadAll();
            foreach (Agent agent in agents)
                if (agent.UserId != currentAgentUserId)
                    existingUserIds.Add(Convert.ToInt32(agent.UserId));

            var qp = new UserPortalQuery("up");
            var qu = new UserQuery("u");
            qu.InnerJoin(qp).On(qu.UserID == qp.UserId);
            qu.Where(qp.PortalId == this.PortalId);
            // The NotIn filter is added only when the list has entries.
            if (existingUserIds.Count > 0)
                qu.Where(qu.UserID.NotIn(existingUserIds));
            qu.OrderBy(qu.LastName.Ascending, qu.FirstName.Ascending, qu.Username.Ascending);
            UserCollection users = new UserCollection();
            users.Load(qu);

            foreach (User user in users)
                ddlDNNUsers.Items.Add(new ListItem(string.Format("{0}, {1} ({2})", user.LastName, user.FirstName, user.Username), user.UserID.ToString()));
        }

        void LoadControls()
        {
            LoadAgentId();
            LoadAgentsDropDownList();
            int? userId = Agent.Load(_agentId).UserId;
            // The user is selected only if the list contains it.
            if (ddlDNNUsers.Items.FindByValue(userId.ToString()) != null)
                ddlDNNUsers.Items.FindByValue(userId.ToString()).Selected = true;

            if (_agentId.HasValue) btnDelete.Visible = true;
        }

        void LoadSettings()
        {
            _agentId = Convert.ToInt32(Request.QueryString["AgentId"]);
            hidAgentId.Value = _agentId.ToString();
        }

        bool BelongsToPortal(Agent agent)
        {
            // True for a new agent (null id); otherwise the loaded agent's PortalId must equal
            // this module's portal.
            return !_agentId.HasValue || agent.PortalId == this.PortalId;
        }

        void Redirect()
        {
            Response.Redirect(Globals.NavigateURL(this.TabId));
        }

        void Save()
        {
            var agent = Agent.Load(_agentId);
            if (!BelongsToPortal(agent))
                return;
            agent.PortalId = this.PortalId;
            // SelectedValue is the UserID set as each item's value when the list is filled.
            agent.UserId = Convert.ToInt32(ddlDNNUsers.SelectedValue);
            agent.Save();
        }

        #endregion
    }
}
