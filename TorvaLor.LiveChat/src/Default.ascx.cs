/*
 * Runs the module's admin view. It loads five per-portal chat settings into text boxes, using
 * fallback text where a setting is missing. btnSave stores them back, and the agent chat link is
 * shown only to agents. Client script can post back an edit event target with an id, and
 * HandlePostBack turns that into a redirect to the matching edit control before the rest of
 * Page_Load runs. The classes after it hold the string keys for settings, control keys, request
 * parameters, postback events and module settings.
 */
using System;
using DotNetNuke.Entities.Users;
using TorvaLor.LiveChat.DataModel;

namespace TorvaLor.LiveChat
{
    public partial class Default : ModuleBase
    {
        #region Event Handlers

        /// <summary>
        /// Registers the admin include script on every request, postbacks included.
        /// </summary>
        protected void Page_PreRender(Object sender, EventArgs e)
        {
            IncludeJS();
        }

        protected void Page_Load(System.Object sender, System.EventArgs e)
        {
            // Checked first on every request. A matching target redirects, and the redirect ends
            // the response, so nothing after it runs.
            HandlePostBack();

            // Text boxes are filled only on the first request, so a postback keeps the edited text
            // for btnSave_Click, which runs after Page_Load.
            if (!this.IsPostBack)
            {
                LoadControls();
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Each value is stored as the text typed, and QueueTimeout is saved as a string.
            PortalSetting.Set(this.PortalId, PortalSettingNames.WelcomeMessage, this.txtWelcomeMessage.Text);
            PortalSetting.Set(this.PortalId, PortalSettingNames.ChatOnlineMessage, this.txtChatOnlineMessage.Text);
            PortalSetting.Set(this.PortalId, PortalSettingNames.ChatOfflineMessage, txtChatOfflineMessage.Text);
            PortalSetting.Set(this.PortalId, PortalSettingNames.QueueTimeout, this.txtQueueTimeout.Text);
            PortalSetting.Set(this.PortalId, PortalSettingNames.QueueTimeoutMessage, this.txtQueueTimeoutMessage.Text);
        }

        #endregion
        
        #region Methods

        private void HandlePostBack()
        {
            // These are the form fields that ASP.NET postback script fills with the target name
            // and its argument.
            string eventTarget = this.Request.Form["__EVENTTARGET"]; 
            string eventArgument = this.Request.Form["__EVENTARGUMENT"];

            if (eventTarget == PostBackEvents.EditAgent)
            {
                // A missing argument converts to 0, while non-numeric text throws FormatException
                // before any redirect.
                int agentId = Convert.ToInt32(eventArgument);
                // Builds the URL of the edit control on this tab with mid and the id, e.g. an
                // argument of 12 adds AgentId=12.
                this.Response.Redirect(DotNetNuke.Common.Globals.NavigateURL(this.TabId, ControlKeys.EditAgent, string.Format("mid={0}", this.ModuleId), string.Format("{0}={1}", Params.AgentId, agentId)));
            }
            else if (eventTarget == PostBackEvents.EditCategory)
            {
                int categoryId = Convert.ToInt32(eventArgument);
                this.Response.Redirect(DotNetNuke.Common.Globals.NavigateURL(this.TabId, ControlKeys.EditCategory, string.Format("mid={0}", this.ModuleId), string.Format("{0}={1}", Params.CategoryId, categoryId)));
            }
            else if (eventTarget == PostBackEvents.EditSession)
            {
                int sessionId = Convert.ToInt32(eventArgument);
                this.Response.Redirect(DotNetNuke.Common.Globals.NavigateURL(this.TabId, ControlKeys.EditSession, string.Format("mid={0}", this.ModuleId), string.Format("{0}={1}", Params.SessionId, sessionId)));
            }
        }

        private void IncludeJS()
        {
            RegisterJavascript(string.Format("{0}{1}js/torvalor.livechat.admin.include.js", DotNetNuke.Common.Globals.ApplicationPath, this.ModuleWebPath));
        }

        private void LoadControls()
        {
            // Each fallback applies only when Get returns null; a stored empty string stays empty.
            this.txtWelcomeMessage.Text = PortalSetting.Get(this.PortalId, PortalSettingNames.WelcomeMessage) ?? "Waiting for agent to connect...";
            this.txtChatOnlineMessage.Text = PortalSetting.Get(this.PortalId, PortalSettingNames.ChatOnlineMessage) ?? "Live Chat";
            this.txtChatOfflineMessage.Text = PortalSetting.Get(this.PortalId, PortalSettingNames.ChatOfflineMessage) ?? "Live Chat Offline";
            this.txtQueueTimeout.Text = PortalSetting.Get(this.PortalId, PortalSettingNames.QueueTimeout) ?? "180";
            // QueueTimeoutMessage has no fallback text.
            this.txtQueueTimeoutMessage.Text = PortalSetting.Get(this.PortalId, PortalSettingNames.QueueTimeoutMessage);

            SetChatLink();
        }

        private void SetChatLink()
        {
            if (Agent.IsAgent(this.UserId))
            {
                // The link points to AgentChat.aspx under the module's web path.
                this.lnkChat.NavigateUrl = string.Format("{0}AgentChat.aspx", this.ModuleWebPath);
            }
            else
            {
                // User not an agent, hide the chat link and show sign in to different
                // account message.
                this.lnkChat.Visible = false;
                this.pnlSignIntoDifferentAccount.Visible = true;
            }
        }

        #endregion
    }

    /// <summary>
    /// Setting keys passed to PortalSetting.Get and Set in Default.
    /// </summary>
    public static class PortalSettingNames
    {
        public static string ChatOfflineMessage = "ChatOfflineMessage";
        public static string ChatOnlineMessage = "ChatOnlineMessage";
        public static string QueueTimeout = "QueueTimeout";
        public static string QueueTimeoutMessage = "QueueTimeoutMessage";
        public static string WelcomeMessage = "WelcomeMessage";
     }

    /// <summary>
    /// Control keys that HandlePostBack passes to NavigateURL to open the edit controls.
    /// </summary>
    public class ControlKeys
    {
        public const string EditAgent = "Agent";
        public const string EditCategory = "Category";
        public const string EditSession = "Session";
    }

    public class Cookies
    {
        public const string ClientId = "TorvaLorLiveChatClientId";
    }

    public class HandlerActions
    {
        public const string CloseSession = "CloseSession";
        public const string CreateSession = "CreateSession";
        public const string EmailSession = "EmailSession";
        public const string GetOpenSessions = "GetOpenSessions";
        public const string GetSessionState = "GetSessionState";
        public const string JoinSession = "JoinSession";
        public const string LoginAgent = "LoginAgent";
        public const string LogoutAgent = "LogoutAgent";
        public const string PostMessage = "PostMessage";
        public const string ReassignSession = "ReassignSession";
        public const string ReloadQueue = "ReloadQueue";
        public const string UpdateSession = "UpdateSession";
    }

    /// <summary>
    /// Request parameter names. PageNumber through SortDirection hold the same grid names (page,
    /// rp, query, qtype, sortname, sortorder) that the handlers read as literals.
    /// </summary>
    public class Params
    {
        public const string Action = "Action";
        public const string AgentId = "AgentId";
        public const string CategoryId = "CategoryId";
        public const string ClientId = "ClientId";
        public const string MessageId = "MessageId";
        public const string PortalId = "PortalId";
        public const string SessionId = "SessionId";
        public const string SessionIds = "SessionIds";
        public const string UserId = "UserId";
        public const string FirstName = "FirstName";
        public const string LastName = "LastName";
        public const string Email = "Email";
        public const string Ip = "Ip";
        public const string MessageBody = "MessageBody";
        public const string Notes = "Notes";
        public const string Question = "Question";
        public const string UrlReferrer = "UrlReferrer";
        public const string PageNumber = "page";
        public const string PageSize = "rp";
        public const string Query = "query";
        public const string QueryColumns = "qtype";
        public const string SortColumn = "sortname";
        public const string SortDirection = "sortorder";
        public const string MaxMessagesPerSession = "MaxMessagesPerSession";
    }

    /// <summary>
    /// __EVENTTARGET values that HandlePostBack maps to edit redirects; any other target has no
    /// effect there.
    /// </summary>
    public class PostBackEvents
    {
        public const string EditAgent = "EditAgent";
        public const string EditCategory = "EditCategory";
        public const string EditSession = "EditSession";
    }

    /// <summary>
    /// FolderName is the folder under DesktopModules that AgentChat uses to build its
    /// ClientChat.aspx redirect.
    /// </summary>
    public class ModuleSettings
    {
        public const string NoJQuery = "TorvaLor_LiveChat_NoJQuery";
        public const string FolderName = "TorvaLor-LiveSupport";
    }
}
