/*
 * Base control for the module's editing controls. During Init it points EntitySpaces at the
 * SiteSqlServer connection, adding that connection from web.config when the configured list lacks
 * it. It also offers helpers for role checks, script tags in the page head and the module's web
 * folder. A lock around the setup makes concurrent first requests run it one at a time.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.UI.HtmlControls;
using DotNetNuke.Common.Utilities;
using EntitySpaces.Interfaces;
using EntitySpaces.LoaderMT;
using DotNetNuke.Common;
using DotNetNuke.UI.Utilities;
using DotNetNuke.Entities.Modules;

namespace TorvaLor.LiveChat
{
    public class ModuleBase : DotNetNuke.Entities.Modules.PortalModuleBase
    {
        #region Event Handlers

        protected void Page_Init(object sender, EventArgs e)
        {
            InitializeProvider();
        }

        #endregion

        #region Private Methods

        private static void InitializeProvider()
        {
            // The first request to get here sets the default connection. Later requests see
            // Default already equal to SiteSqlServer and skip the whole block.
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

        protected bool IsAuthenticatedEditor()
        {
            string role;
            // Example: "Administrators;Editors" splits into two roles, and the method returns true
            // at the first one the user is in. An empty entry from a trailing semicolon is passed
            // to IsInRole as it stands.
            string[] roles = ModuleConfiguration.AuthorizedEditRoles.Split(new[] { ';' });
            for (int i = 0; i < roles.Length; i++)
            {
                role = roles[i];
                if (UserInfo.IsInRole(role)) 
                    return true;
            }

            return false;
        }

        protected void RegisterJavascript(string fullPath)
        {
            var jsTag = new HtmlGenericControl("script");
            jsTag.Attributes.Add("type", "text/javascript");
            jsTag.Attributes.Add("src", fullPath);
            this.Page.Header.Controls.Add(jsTag);
        }
        #endregion

        #region Properties
        protected string ModuleWebPath
        {
            // Uses the folder from this module's own configuration, with no lookup by definition
            // name.
            get { return string.Format("/DesktopModules/{0}/", ModuleConfiguration.FolderName); }
        }

        #endregion
    }
}
