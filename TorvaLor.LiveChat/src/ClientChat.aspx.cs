/*
 * Visitor chat page. On every request it initializes categories, calls
 * AgentCollection.RemoveAllInactive and checks whether any agent of the portal is available. On
 * the first load it does one of two things. If an agent is available, it fills the category list
 * and the hidden fields that pass the page path, client, portal, user, IP and referrer to client
 * script. Otherwise it shows a no-agents message and hides the chat areas. Page_PreRender reads
 * the availability flag set in Page_Load to decide whether the chat scripts are linked into the
 * head.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using TorvaLor.LiveChat.DataModel;
using DotNetNuke.Common;
using DotNetNuke.Entities.Host;
using EntitySpaces.DynamicQuery;

namespace TorvaLor.LiveChat
{
    public partial class ClientChat : ChatPageBase
    {
        #region Fields
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.HiddenField hidChatPageWebPath;
        protected System.Web.UI.WebControls.HiddenField hidClientId;
        protected System.Web.UI.WebControls.HiddenField hidEmail;
        protected System.Web.UI.WebControls.HiddenField hidFirstName;
        protected System.Web.UI.WebControls.HiddenField hidIp;
        protected System.Web.UI.WebControls.HiddenField hidLastName;
        protected System.Web.UI.WebControls.HiddenField hidPortalId;
        protected System.Web.UI.WebControls.HiddenField hidUrlReferrer;
        protected System.Web.UI.WebControls.HiddenField hidUserId;
        protected System.Web.UI.WebControls.Label lblMessage;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divQuestions;
        protected System.Web.UI.WebControls.DropDownList ddlCategories;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divTranscript;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divInput;
        /// <summary>
        /// Set on every request in Page_Load and read in Page_PreRender, which ASP.NET runs later
        /// in the same request.
        /// </summary>
        private bool _agentsAreAvailabe;
        #endregion

        #region Properties

        #endregion

        #region Event Handlers

        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (_agentsAreAvailabe)
            {
                IncludeJS();

                int? mid = null;
                int parsedMid;
                // Request.Params searches the query string, form, cookies and server variables. A
                // missing or non-numeric value leaves mid null, and the check below also ignores
                // zero and negative values.
                if (int.TryParse(Request.Params["mid"], out parsedMid))
                {
                    mid = parsedMid;
                }

                if (mid != null && mid > 0)
                {
                    var mc = new DotNetNuke.Entities.Modules.ModuleController();
                    var module = mc.GetModule(mid.Value);
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            CategoryCollection.Initialize(PortalId);
            // Runs before the availability check on every request, postbacks included.
            AgentCollection.RemoveAllInactive(90);

            _agentsAreAvailabe = AgentCollection.AgentIsAvailable(PortalId);

            // The controls are built only on the first request and are not rebuilt on postback.
            if (!IsPostBack)
            {
                if (_agentsAreAvailabe)
                    LoadControls();
                else
                {
                    lblMessage.Text = "There are no agents available at this time.";
                    lblMessage.Visible = true;
                    divQuestions.Visible = false;
                    divTranscript.Visible = false;
                    divInput.Visible = false;
                }
            }
        }
        #endregion

        #region Private Methods

        private void IncludeJS()
        {
            // jQuery is skipped in two cases: when the host setting TorvaLor_LiveChat_NoJQuery
            // holds any non-empty value, or when the request's HttpContext.Items already carries
            // the flag from an earlier registration in this request. The null check also keeps
            // Items.Add from throwing on a duplicate key.
            if (string.IsNullOrEmpty(HostSettings.GetHostSetting("TorvaLor_LiveChat_NoJQuery")) && HttpContext.Current.Items["jquery_registered"] == null) 
            {
                RegisterJavascript( string.Format("{0}{1}js/jquery-1.3.2.min.js", Globals.ApplicationPath, ChatPageWebPath));
                HttpContext.Current.Items.Add("jquery_registered", "true");
            }

            // Tags are appended to the head in call order. So jQuery, when included above, comes
            // before the plugins and the client script, and the validation language file follows
            // the validation engine.
            RegisterJavascript( string.Format("{0}{1}js/torvalor.livechat.client.include.js", Globals.ApplicationPath, ChatPageWebPath));
            RegisterJavascript( string.Format("{0}{1}js/jquery.layout.js", Globals.ApplicationPath, ChatPageWebPath));
            RegisterJavascript( string.Format("{0}{1}js/jquery.validationEngine.js", Globals.ApplicationPath, ChatPageWebPath));
            RegisterJavascript( string.Format("{0}{1}js/jquery.validationEngine-en.js", Globals.ApplicationPath, ChatPageWebPath));
            RegisterJavascript( string.Format("{0}{1}js/torvalor.livechat.client.js", Globals.ApplicationPath, ChatPageWebPath));
        }
        private void LoadCategoryDropDownList()
        {
            CategoryQuery cq = new CategoryQuery();
            cq.Where(cq.PortalId == PortalId);
            CategoryCollection c = new CategoryCollection();
            c.Load(cq);
            // Options are added in the order SortByParentTree returns. Each option's value is the
            // category id as text, which is what the list posts back.
            foreach (Category cat in c.SortByParentTree())
                ddlCategories.Items.Add(new ListItem(cat.GetTreeName(), cat.CategoryId.ToString()));
        }

        private void LoadControls()
        {
            LoadCategoryDropDownList();

            int clientId = ChatHandler.GetClientId(Request);

            var client = new Client();
            hidChatPageWebPath.Value = Globals.ApplicationPath + ChatPageWebPath;
            hidClientId.Value = clientId.ToString();
            hidIp.Value = Request.UserHostAddress;
            hidPortalId.Value = PortalId.ToString();
            // UrlReferrer is null when the request has no Referer header, and Convert.ToString
            // turns that into an empty string rather than throwing.
            hidUrlReferrer.Value = Convert.ToString(Request.UrlReferrer);
            hidUserId.Value = UserId.ToString();

            // hidClientId gets the id even when no client row exists. Name and email are filled
            // only when LoadByPrimaryKey finds the row; otherwise those fields stay empty.
            if (client.LoadByPrimaryKey(clientId)) 
            {
                hidEmail.Value = client.Email;
                hidFirstName.Value = client.FirstName;
                hidLastName.Value = client.LastName;
            }
        }

        #endregion
    }
}
