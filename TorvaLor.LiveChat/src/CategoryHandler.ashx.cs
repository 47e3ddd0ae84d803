/*
 * Returns the category list grid's data as JSON. The request's portal, paging, search and sort
 * values are turned into a FlexigridSearchCriteria, which CategoryCollection uses for both the
 * page of results and the total count. Each category becomes a row with its name and the value of
 * GetFullPath. Before any of this, ProcessRequest makes sure the shared EntitySpaces settings
 * point at the SiteSqlServer connection.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Services;
using TorvaLor.LiveChat.DataModel;

namespace TorvaLor.LiveChat
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class CategoryHandler : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            HttpRequest request = context.Request;
            HttpResponse response = context.Response;

            // With an Expires of -1 the JSON is treated as already stale, so every grid refresh
            // reaches the server.
            context.Response.Expires = -1;
            context.Response.ContentType = "application/json";

            // The category searches below depend on this default connection being in place.
            InitializeProvider();

            response.Write(BuildOutputString(request));
            response.Flush();
        }

        public bool IsReusable
        {
            // Each request gets its own handler instance.
            get { return false; }
        }

        /// <summary>
        /// The grid sends page, rp, query, qtype, sortname and sortorder, and only PortalId is
        /// taken from the query string alone. Missing numbers convert to 0.
        /// </summary>
        private static FlexigridSearchCriteria BuildSearchCriteria(HttpRequest request)
        {
            FlexigridSearchCriteria searchCriteria = new FlexigridSearchCriteria();

            // Module settings
            searchCriteria.PortalId = Convert.ToInt32(request.QueryString["PortalId"]);

            // Flexigrid params from POST request
            searchCriteria.PageNumber = Convert.ToInt32(request.Params["page"]);
            searchCriteria.PageSize = Convert.ToInt32(request.Params["rp"]);
            searchCriteria.Query = request.Params["query"];
            searchCriteria.QueryColumns = request.Params["qtype"];
            searchCriteria.SortColumn = request.Params["sortname"];
            searchCriteria.SortDirection = EntitySpaces.DynamicQuery.esOrderByDirection.Unspecified;
            // Case is ignored: asc or ASC gives Ascending, desc gives Descending, and anything
            // else stays Unspecified.
            string sortDirection = request.Params["sortorder"].ToLower();
            if (sortDirection.Equals("asc"))
                searchCriteria.SortDirection = EntitySpaces.DynamicQuery.esOrderByDirection.Ascending;
            else if (sortDirection.Equals("desc"))
                searchCriteria.SortDirection = EntitySpaces.DynamicQuery.esOrderByDirection.Descending;

            return searchCriteria;
        }

        /// <summary>
        /// Writes {"page": n, "total": t, "rows": [...]}, where each row is {"id": CategoryId,
        /// "cell": [name, full path]}. With no matches, rows stays empty and the output holds
        /// "rows": [].
        /// </summary>
        private static string BuildOutputString(HttpRequest request)
        {
            string json = string.Empty;
            string rows = string.Empty;

            FlexigridSearchCriteria searchCriteria = BuildSearchCriteria(request);

            var categories = CategoryCollection.Search(searchCriteria);
            // The total is the full match count from GetTotal, which the grid uses for its page
            // count, not the length of this page.
            var total = CategoryCollection.GetTotal(searchCriteria);

            foreach (var category in categories)
            {
                // The separator is added before each row but the first, giving a comma-joined
                // list.
                if (rows.Length > 0)
                    rows += ",";

                // Both the name and the full path are JSON-escaped, so quotes or backslashes in
                // them do not break the string literals.
                rows += string.Format("{{\"id\":{0}, \"cell\":[\"{1}\",\"{2}\"]}}",
                                     category.CategoryId,
                                     HttpUtility.JavaScriptStringEncode(category.Name),
                                     HttpUtility.JavaScriptStringEncode(category.GetFullPath())
                    );
            }

            // Wire it together
            json += string.Format("{{ \"page\": {0}, \"total\": {1}, \"rows\": [{2}]}}",
                                  searchCriteria.PageNumber,
                                  total,
                                  rows);

            return json;
        }

        /// <summary>
        /// Sets SiteSqlServer as the EntitySpaces default. It reuses a listed connection of that
        /// name, or else creates one from the configured SiteSqlServer connection string and
        /// installs a data provider factory.
        /// </summary>
        private static void InitializeProvider()
        {
            // One lock around the check and the setup stops parallel requests from adding
            // SiteSqlServer twice.
            lock (EntitySpaces.Interfaces.esConfigSettings.ConnectionInfo)
            if (EntitySpaces.Interfaces.esConfigSettings.ConnectionInfo.Default != "SiteSqlServer")
            {
                // Get the handle to the section
                EntitySpaces.Interfaces.esConfigSettings configData = EntitySpaces.Interfaces.esConfigSettings.ConnectionInfo;

                // Loop through all the connections to find SiteSqlServer
                foreach (EntitySpaces.Interfaces.esConnectionElement conn in configData.Connections)
                {
                    if (conn.Name == "SiteSqlServer")
                    {
                        EntitySpaces.Interfaces.esConfigSettings.ConnectionInfo.Default = conn.Name;
                        return; //  All good it found the connection
                    }
                }

                // Add the connection string now
                string connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["SiteSqlServer"].ConnectionString;

                EntitySpaces.Interfaces.esConnectionElement connection = new EntitySpaces.Interfaces.esConnectionElement();
                connection.ConnectionString = connectionString;
                connection.Name = "SiteSqlServer";
                connection.Provider = "EntitySpaces.SqlClientProvider";
                connection.ProviderClass = "DataProvider";
                connection.SqlAccessType = EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL;
                connection.ProviderMetadataKey = "esDefault";
                connection.DatabaseVersion = "2005";

                EntitySpaces.Interfaces.esConfigSettings.ConnectionInfo.Connections.Add(connection);
                EntitySpaces.Interfaces.esConfigSettings.ConnectionInfo.Default = "SiteSqlServer";

                // Reached only when the connection was newly created; the earlier return skips
                // this step.
                EntitySpaces.Interfaces.esProviderFactory.Factory = new EntitySpaces.LoaderMT.esDataProviderFactory();
            }
        }
    }
}
