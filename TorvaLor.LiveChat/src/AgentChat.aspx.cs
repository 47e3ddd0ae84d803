/*
 * Serves the agent chat page. On the first request it copies the signed-in agent's id, the chat
 * script path, the client IP, the portal id and the user id into hidden fields that the agent chat
 * script reads. Before rendering, it registers jQuery and then the layout, validation and chat
 * scripts. Any request from a user who is not an agent, postbacks included, is redirected to
 * ClientChat.aspx in the module folder.
 */
using System;
using System.Web;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Localization;
using TorvaLor.LiveChat.DataModel;


namespace TorvaLor.LiveChat
{
    public partial class AgentChat : ChatPageBase
    {
        #region Event Handlers

        /// <summary>
        /// Runs after Page_Load, so a redirected non-agent never gets here, because
        /// Response.Redirect ends the response.
        /// </summary>
        protected void Page_PreRender(Object sender, EventArgs e)
        {
            IncludeJS();
        }

        protected void Page_Load(System.Object sender, System.EventArgs e)
        {
            // Hidden field values travel back in the posted form, so they only need filling on the
            // first request.
            if (!this.IsPostBack)
                LoadControls();

            // Must be logged in and an agent
            if (!Agent.IsAgent(this.UserId))
            {
                Response.Redirect(string.Format("{0}/DesktopModules/{1}/ClientChat.aspx", DotNetNuke.Common.Globals.ApplicationPath, ModuleSettings.FolderName));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The Items flag lasts only for the current request. The agent chat script is registered
        /// last, after the layout and validation files.
        /// </summary>
        private void IncludeJS()
        {
            // New jquery must be registered first
            RegisterJavascript(string.Format("{0}{1}js/jquery-1.3.2.min.js", DotNetNuke.Common.Globals.ApplicationPath, this.ChatPageWebPath));

            // Flag jquery as registered
            HttpContext.Current.Items.Add("jquery_registered", "true");

            RegisterJavascriptFileOnceInBody("torvalor.livechat.agent.include.js", string.Format("{0}{1}js/torvalor.livechat.agent.include.js", DotNetNuke.Common.Globals.ApplicationPath, this.ChatPageWebPath));

            // Layout
            RegisterJavascriptFileOnceInBody("jquery.layout.js", string.Format("{0}{1}js/jquery.layout.js", DotNetNuke.Common.Globals.ApplicationPath, this.ChatPageWebPath));

            // Validate user input
            RegisterJavascriptFileOnceInBody("jquery.validationEngine.js", string.Format("{0}{1}js/jquery.validationEngine.js", DotNetNuke.Common.Globals.ApplicationPath, this.ChatPageWebPath));
            RegisterJavascriptFileOnceInBody("jquery.validationEngine-en.js", string.Format("{0}{1}js/jquery.validationEngine-en.js", DotNetNuke.Common.Globals.ApplicationPath, this.ChatPageWebPath));

            // Agent chat
            RegisterJavascriptFileOnceInBody("torvalor.livechat.agent.js", string.Format("{0}{1}js/torvalor.livechat.agent.js", DotNetNuke.Common.Globals.ApplicationPath, this.ChatPageWebPath));
        }
        
        private void LoadControls()
        {
            // Looks up the agent record of the signed-in user, and its AgentId goes to hidAgentId.
            Agent agent = Agent.LoadByUserId(UserController.GetCurrentUserInfo().UserID);

            // Fill in hidden fields for js agent chat code to use
            this.hidAgentId.Value = agent.AgentId.ToString();
            this.hidChatPageWebPath.Value = DotNetNuke.Common.Globals.ApplicationPath + this.ChatPageWebPath;
            // UserHostAddress is the address the request came from, as the server sees it.
            this.hidIp.Value = Request.UserHostAddress;
            this.hidPortalId.Value = this.PortalId.ToString();
            this.hidUserId.Value = this.UserId.ToString();
        }

        #endregion
    }
}
