/*
 * Module control that shows a live chat link on a portal page. During Init it points EntitySpaces
 * at the SiteSqlServer connection. During Load it calls AgentCollection.RemoveAllInactive and sets
 * the link, and during PreRender it links the module's include script into the page head. Agents
 * get a link to the agent page. Other visitors get the client page only while an agent is
 * available; otherwise the link shows offline text with no address. Both the script path and the
 * link target start from a lookup of the module by definition name.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EntitySpaces.Interfaces;
using EntitySpaces.LoaderMT;
using DotNetNuke.Common;
using DotNetNuke.UI.Utilities;
using DotNetNuke.Entities.Modules;
using TorvaLor.LiveChat.DataModel;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Portals;

namespace TorvaLor.LiveChat
{
    public partial class LiveChat : DotNetNuke.Entities.Modules.PortalModuleBase
    {
        #region Fields
        protected System.Web.UI.WebControls.HiddenField hidHeight;
        protected System.Web.UI.WebControls.HiddenField hidWidth;
        protected System.Web.UI.WebControls.HyperLink lnkChat;
        /// <summary>
        /// This private field hides the inherited PortalId. It is read from the current portal
        /// settings when the control object is constructed.
        /// </summary>
        private int PortalId = PortalController.GetCurrentPortalSettings().PortalId;
        #endregion

        #region Properties
        /// <summary>
        /// Looks the module up on each read; when no module is found, the fixed definition name is
        /// used as the folder.
        /// </summary>
        public string ModuleWebPath
        {
            get
            {
                int portalId = PortalController.GetCurrentPortalSettings().PortalId;
                var mc = new ModuleController();
                var module = mc.GetModuleByDefinition(portalId, "TorvaLor-LiveSupport");
                return string.Format("/DesktopModules/{0}/", module != null ? module.FolderName : "TorvaLor-LiveSupport");
            }
        }
        #endregion

        #region Event Handlers

        protected void Page_Init(object sender, EventArgs e)
        {
            InitializeProvider();
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            IncludeJS();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            AgentCollection.RemoveAllInactive(90);
            SetChatLink();
        }
        #endregion

        #region Private Methods

        private void IncludeJS()
        {
            RegisterJavascript(string.Format("{0}{1}js/torvalor.livechat.include.js", Globals.ApplicationPath, ModuleWebPath));
        }
        private static void InitializeProvider()
        {
            // The lock makes concurrent first requests run the check-and-add one at a time. Once
            // Default equals SiteSqlServer, every later call skips the block.
            lock (esConfigSettings.ConnectionInfo)
            if (esConfigSettings.ConnectionInfo.Default != "SiteSqlServer")
            {
                esConfigSettings cs = esConfigSettings.ConnectionInfo;
                foreach (esConnectionElement item in cs.Connections)
                {
                    if (item.Name == "SiteSqlServer")
                    {
                        esConfigSettings.ConnectionInfo.Default = item.Name;
                        return;
                    }
                }

                // provider wasn't in the configured connections - add it dynamically
                var connStr = ConfigurationManager.ConnectionStrings["SiteSqlServer"].ConnectionString;
                var connection = new esConnectionElement();
                connection.ConnectionString = connStr;
                connection.Name = "SiteSqlServer";
                connection.Provider = "EntitySpaces.SqlClientProvider";
                connection.ProviderClass = "DataProvider";
                connection.SqlAccessType = esSqlAccessType.DynamicSQL;
                connection.ProviderMetadataKey = "esDefault";
                connection.DatabaseVersion = "2005";
                esConfigSettings.ConnectionInfo.Connections.Add(connection);
                esConfigSettings.ConnectionInfo.Default = "SiteSqlServer";
                esProviderFactory.Factory = new esDataProviderFactory();
            }
        }

        protected void RegisterJavascript(string fullPath)
        {
            var jsTag = new HtmlGenericControl("script");
            jsTag.Attributes.Add("type", "text/javascript");
            jsTag.Attributes.Add("src", fullPath);
            // Page.Header needs a head that runs at server. Registering during PreRender still
            // places the tag before the head renders.
            this.Page.Header.Controls.Add(jsTag);
        }

        private void SetChatLink()
        {
            // An agent always gets a live link, even when no agent is marked available. Other
            // users get one only while AgentIsAvailable holds for this portal.
            if (Agent.IsAgent(UserController.GetCurrentUserInfo().UserID) || AgentCollection.AgentIsAvailable(PortalId))
            {
                string target = "ClientChat.aspx";
                int height = 400;
                int width = 450;

                // Agents get the agent page and larger values in the hidden height and width
                // fields.
                if (Agent.IsAgent(UserController.GetCurrentUserInfo().UserID))
                {
                    target = "AgentChat.aspx";
                    height = 450;
                    width = 900;
                }

                // Example: ModuleId 42, an empty ApplicationPath and folder TorvaLor-LiveSupport
                // give /DesktopModules/TorvaLor-LiveSupport/ClientChat.aspx?mid=42.
                target += "?mid=" + ModuleId;
                // When the portal setting returns null, the fixed text is used instead.
                lnkChat.Text = PortalSetting.Get(PortalId, PortalSettingNames.ChatOnlineMessage) ?? "Live Chat";
                lnkChat.NavigateUrl = string.Format("{0}{1}{2}", Globals.ApplicationPath, ModuleWebPath, target);
                // The class is appended to whatever class the markup set, with a leading space to
                // separate them.
                lnkChat.CssClass += " online";
                hidHeight.Value = height.ToString();
                hidWidth.Value = width.ToString();
            } 
            else 
            {
                // The offline branch sets no address and leaves the hidden height and width fields
                // untouched.
                lnkChat.Text = PortalSetting.Get(PortalId, PortalSettingNames.ChatOfflineMessage) ?? "Live Chat Offline";
                lnkChat.CssClass += " offline";
            }
        }

        #endregion
    }
}
