/*
 * Base page for the stand-alone chat pages. It captures the portal and user ids when the page
 * object is built, points the EntitySpaces data layer at the SiteSqlServer connection during Init,
 * and links the module stylesheet into the head. Page_Init runs InitializeProvider before
 * RegisterCSS. Derived pages add script tags to the head or body through the protected helpers.
 * ChatPageWebPath looks up the module folder by definition name on every read, so each URL built
 * from it follows that lookup.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using DotNetNuke.Common;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.UI.Utilities;
using EntitySpaces.Interfaces;
using EntitySpaces.LoaderMT;

namespace TorvaLor.LiveChat
{
    public class ChatPageBase : Page
    {
        #region Publics

        /// <summary>
        /// Field initializers run when the page object is constructed, so both ids are read from
        /// the current request's context once per page instance.
        /// </summary>
        public int PortalId = DotNetNuke.Entities.Portals.PortalController.GetCurrentPortalSettings().PortalId;
        public int UserId = DotNetNuke.Entities.Users.UserController.GetCurrentUserInfo().UserID;

        #endregion

        #region Properties

        /// <summary>
        /// Example: a module folder named Chat gives "/DesktopModules/Chat/". When no module
        /// matches the definition, the fixed definition name is used as the folder. Callers prefix
        /// Globals.ApplicationPath, so an application path of "/site" gives
        /// "/site/DesktopModules/Chat/".
        /// </summary>
        public string ChatPageWebPath
        {
            get
            {
                var mc = new DotNetNuke.Entities.Modules.ModuleController();
                var module = mc.GetModuleByDefinition(PortalId, "TorvaLor-LiveSupport");
                return string.Format("/DesktopModules/{0}/", module != null ? module.FolderName : "TorvaLor-LiveSupport");
            }
        }

        #endregion

        #region Event Handlers

        protected void Page_Init(object sender, EventArgs e)
        {
            InitializeProvider();
            RegisterCSS(string.Format("{0}{1}Module.css", Globals.ApplicationPath, ChatPageWebPath), "");
        }

        #endregion

        #region Private Methods

        private static void InitializeProvider()
        {
            // The lock covers the whole if statement, so concurrent first requests run the
            // check-and-add one at a time. A later request sees Default already set and skips the
            // block. The return inside the loop also releases the lock.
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
                // The factory is installed only after the new connection has become the default.
                // The branch that finds an existing entry returns before reaching this line.
                esProviderFactory.Factory = new esDataProviderFactory();
            }
        }

        protected void RegisterCSS(string fullPath, string mediaType)
        {
            var cssTag = new HtmlGenericControl("link");
            cssTag.Attributes.Add("rel", "stylesheet");
            cssTag.Attributes.Add("type", "text/css");
            cssTag.Attributes.Add("media", mediaType);
            cssTag.Attributes.Add("href", fullPath); 
            // Page.Header is only available when the page's head element runs at server. Tags are
            // appended in call order, and mediaType is written as given; Page_Init passes an empty
            // string.
            this.Page.Header.Controls.Add(cssTag);
        }

        protected void RegisterJavascript(string fullPath)
        {
            var jsTag = new HtmlGenericControl("script");
            jsTag.Attributes.Add("type", "text/javascript");
            jsTag.Attributes.Add("src", fullPath);
            this.Page.Header.Controls.Add(jsTag);
        }

        /// <summary>
        /// Includes registered this way render in the form body rather than the head. A second call
        /// with the same key adds nothing.
        /// </summary>
        protected void RegisterJavascriptFileOnceInBody(string keyName, string pathToJsFile)
        {
            if (!this.Page.ClientScript.IsClientScriptIncludeRegistered(keyName))
            {
                this.Page.ClientScript.RegisterClientScriptInclude(keyName, pathToJsFile);
            }
        }

        #endregion
    }
}
