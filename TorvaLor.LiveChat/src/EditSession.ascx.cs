/*
 * Admin control for viewing and annotating one chat session. It shows the agent, client details,
 * category, question and the ordered message transcript, and lets an editor save notes or delete
 * an inactive session. On the first request the session id goes from the SessionId query string
 * into a hidden field. It is then read back from that field on every request, including postbacks,
 * before the Save or Delete handlers run. Save and Delete act only on sessions of the current
 * portal, and each button ends with a redirect to the module's page. ModuleBase sets up the data
 * provider during Init.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DotNetNuke.Common;
using DotNetNuke.UI.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Host;
using DotNetNuke.Entities.Users;
using TorvaLor.LiveChat.DataModel;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;
using EntitySpaces.LoaderMT;

namespace TorvaLor.LiveChat
{
    public partial class EditSession : ModuleBase
    {
        #region Fields
        protected System.Web.UI.WebControls.HiddenField hidSessionId;
        protected System.Web.UI.WebControls.Label lblAgent;
        protected System.Web.UI.WebControls.Label lblName;
        protected System.Web.UI.WebControls.Label lblEmail;
        protected System.Web.UI.WebControls.Label lblIp;
        protected System.Web.UI.WebControls.Label lblUrlReferrer;
        protected System.Web.UI.WebControls.Label lblCategory;
        protected System.Web.UI.WebControls.Label lblQuestion;
        protected System.Web.UI.WebControls.TextBox txtNotes;
        protected System.Web.UI.WebControls.Repeater rptMessages;
        protected System.Web.UI.WebControls.LinkButton btnSave;
        protected System.Web.UI.WebControls.LinkButton btnDelete;
        protected System.Web.UI.WebControls.LinkButton btnCancel;

        /// <summary>
        /// Null when the hidden field holds a value below zero. Otherwise it is the id used by
        /// every load, save and delete.
        /// </summary>
        private int? _sessionId;
        #endregion

        #region Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                LoadSettings();
                LoadControls();
            }

            // Runs after the first-request branch and on every postback. Button handlers, which
            // ASP.NET raises after Page_Load, therefore see the id from the hidden field.
            LoadSessionId();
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
        protected void rptMessages_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items carry no data item, so only item rows are bound.
            if (e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
                BindMessageItem(e);
        }

        private void BindMessageItem(RepeaterItemEventArgs e)
        {
            Message m = (Message)e.Item.DataItem;
            Literal litMessageDivOpen = (Literal)e.Item.FindControl("litMessageDivOpen");
            Label lblName = (Label)e.Item.FindControl("lblName");
            Label lblBody = (Label)e.Item.FindControl("lblBody");

            litMessageDivOpen.Text = "<div class='message'>";
            // An agent id wins when both ids are set. Client messages get the self class, and
            // messages with neither id get the system class and no name. Names and body are
            // HTML-encoded, while the literal writes the opening div as raw markup.
            if (m.AgentId.HasValue)
            {
                lblName.Text = HttpUtility.HtmlEncode(String.Format("{0} {1}",
                    m.UpToAgentByAgentId.UpToUserByUserId.FirstName,
                    m.UpToAgentByAgentId.UpToUserByUserId.LastName));
            }
            else if (m.ClientId.HasValue)
            {
                litMessageDivOpen.Text = "<div class='message self'>";
                lblName.Text = HttpUtility.HtmlEncode(String.Format("{0} {1}",
                    m.UpToClientByClientId.FirstName,
                    m.UpToClientByClientId.LastName));
            }
            else
            {
                litMessageDivOpen.Text = "<div class='message system'>";
            }

            lblBody.Text = HttpUtility.HtmlEncode(m.Body);
        }
        #endregion


        #region Private Methods

        private void Delete()
        {
            // Nothing is deleted when the session belongs to a portal other than the current one.
            if (DataModel.Session.Load(_sessionId).PortalId != PortalId)
                return;

            // The messages that reference this session by SessionId are marked and saved before
            // the session row itself is deleted.
            MessageQuery q = new MessageQuery();
            q.Where(q.SessionId == _sessionId);
            MessageCollection c = new MessageCollection();
            c.Load(q);
            c.MarkAllAsDeleted();
            c.Save();

            Session s = DataModel.Session.Load(_sessionId);
            s.MarkAsDeleted();
            s.Save();
        }

        private void LoadSessionId()
        {
            _sessionId = null;
            // Example: "5" gives 5 and "0" gives 0, while "-1" leaves null. Non-numeric text makes
            // Convert.ToInt32 throw.
            if (Convert.ToInt32(hidSessionId.Value) > -1)
                _sessionId = Convert.ToInt32(hidSessionId.Value);
        }

        private void LoadControls()
        {
            LoadSessionId();

            Session s = DataModel.Session.Load(_sessionId);
            // The agent label is set only for sessions with an agent; otherwise it keeps its
            // markup text. The agent's portal and user ids select the user account whose names are
            // shown.
            if (s.UpToAgentByAgentId != null) 
            {
                var user = UserController.GetUserById(Convert.ToInt32(s.UpToAgentByAgentId.PortalId), Convert.ToInt32(s.UpToAgentByAgentId.UserId));
                lblAgent.Text = HttpUtility.HtmlEncode(String.Format("{0} {1} ({2})", user.FirstName, user.LastName, user.Username));
            }
            lblName.Text = HttpUtility.HtmlEncode(String.Format("{0} {1}", s.UpToClientByClientId.FirstName, s.UpToClientByClientId.LastName));
            lblEmail.Text = HttpUtility.HtmlEncode(s.UpToClientByClientId.Email);
            lblIp.Text = HttpUtility.HtmlEncode(s.UpToClientByClientId.Ip);
            lblUrlReferrer.Text = HttpUtility.HtmlEncode(s.UrlReferrer);
            lblCategory.Text = HttpUtility.HtmlEncode(s.UpToCategoryByCategoryId.Name);
            lblQuestion.Text = HttpUtility.HtmlEncode(s.Question);
            // TextBox encodes its text when it renders, so the raw notes are assigned here.
            txtNotes.Text = s.Notes;

            MessageQuery q = new MessageQuery();
            q.Where(q.SessionId == _sessionId);
            // Oldest message first, so the repeater shows the transcript in the order it was
            // written.
            q.OrderBy(q.CreatedDate.Ascending);
            MessageCollection mc = new MessageCollection();
            mc.Load(q);
            rptMessages.DataSource = mc;
            rptMessages.DataBind();

            // Only inactive sessions reveal the delete button. Otherwise the visibility from the
            // markup stands.
            if (s.IsActive == false)
                btnDelete.Visible = true;
        }

        private void LoadSettings()
        {
            // Convert.ToInt32 returns 0 for a missing SessionId and throws for non-numeric text.
            // The hidden field carries the value to later postbacks.
            _sessionId = Convert.ToInt32(Request.QueryString["SessionId"]);
            hidSessionId.Value = _sessionId.ToString();
        }

        private void Redirect()
        {
            // NavigateURL with TabId builds the address of the page hosting this module, and
            // Response.Redirect ends the current response.
            Response.Redirect(Globals.NavigateURL(TabId));
        }

        private void Save()
        {
            Session s = DataModel.Session.Load(_sessionId);
            // Only Notes is written, and only for sessions of the current portal.
            if (s.PortalId != PortalId)
                return;
            s.Notes = txtNotes.Text;
            s.Save();
        }

        #endregion
    }
}
