/*
 * HTTP handler that returns the queue of chat sessions waiting for an agent in one portal.
 * ProcessRequest reads the portal id, marks the response as expired and JSON-typed, and sets up
 * the EntitySpaces connection. It then writes the rows built by BuildOutputString. Each row is an
 * unclaimed, active session, listed oldest first, with its id, creation time, client name,
 * category name and a shortened note.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Services;
using TorvaLor.LiveChat.DataModel;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;
using EntitySpaces.LoaderMT;

namespace TorvaLor.LiveChat
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class QueueHandler : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            HttpRequest request = context.Request;
            HttpResponse response = context.Response;

            // A missing portalId becomes 0. Non-numeric text makes Convert.ToInt32 throw
            // FormatException before anything is written.
            int portalId = Convert.ToInt32(request.QueryString["portalId"] ?? "0");

            // An Expires value of -1 marks the response as already expired, so browsers do not
            // reuse a cached queue.
            context.Response.Expires = -1;
            context.Response.ContentType = "application/json";

            InitializeProvider();

            response.Write(BuildOutputString(portalId));
            response.Flush();
        }


        /// <summary>
        /// False makes ASP.NET create a new handler for each request instead of sharing one.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }

        private static string BuildOutputString(int portalId)
        {
            string output = string.Empty;
            string rows = string.Empty;

            SessionQuery q = new SessionQuery();
            q.Where(q.PortalId == portalId);
            q.Where(q.AgentId.IsNull() && q.IsActive == true); // show only unclaimed and active sessions
            q.OrderBy(q.CreatedDate.Ascending);
            SessionCollection c = new SessionCollection();
            c.Load(q);
            foreach (Session session in c)
            {
                // A comma goes before every row except the first, so the rows form a plain
                // comma-separated list.
                if (rows.Length > 0) rows += ",";
                // A row looks like {id:7,cell:['date','First Last','Sales', 'note...']}. The date
                // uses the current culture's default format and is not escaped. Name, category and
                // note are escaped for single-quoted script strings, and line breaks in notes
                // become spaces before escaping.
                rows += string.Format("{{id:{0},cell:['{1}','{2}','{3}', '{4}']}}", 
                    session.SessionId,
                    Convert.ToDateTime(session.CreatedDate),
                    HttpUtility.JavaScriptStringEncode(string.Format("{0} {1}", session.UpToClientByClientId.FirstName, session.UpToClientByClientId.LastName)),
                    HttpUtility.JavaScriptStringEncode(session.UpToCategoryByCategoryId.Name ?? string.Empty), 
                    HttpUtility.JavaScriptStringEncode(Elipsis(session.Notes, 40).Replace("\n", " ").Replace("\r", " ")));
            }


            // With no waiting sessions the result is {rows: []}.
            output += string.Format("{{rows: [{0}]}}", rows);
            return output;
        }

        private static string Elipsis(string text, int length)
        {
            // Example: a 50-character note with length 40 keeps the first 40 characters, trims
            // trailing spaces and adds "...", so it is at most 43 characters. Null or empty text
            // gives an empty string.
            if (string.IsNullOrEmpty(text)) return string.Empty;

            if (text.Length > length)
            {
                text = text.Substring(0, length).TrimEnd() + "...";
            }
            return text;
        }
        private static void InitializeProvider()
        {
            // The lock makes concurrent requests run the check-and-add one at a time. Once Default
            // equals SiteSqlServer, every later call skips the block.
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
    }
}
