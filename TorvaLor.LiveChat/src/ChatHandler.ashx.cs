/*
 * Serves a live-chat front end over HTTP. Each request names an Action, passes an access check,
 * and is sent to one method that reads the request parameters, loads or saves chat entities
 * through the data layer, and returns a JSON string. Before any of that, the data layer's default
 * connection is pointed at the site connection string. Clients are identified by an encrypted
 * forms-authentication cookie issued when a session is created, and agents by the signed-in user.
 * GetSessionState and ReloadQueue long-poll: they recheck the database every half second for up to
 * a minute and return as soon as something changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.Security;
using System.Web.SessionState;
using System.Configuration;

using EntitySpaces.Interfaces;
using EntitySpaces.LoaderMT;

using TorvaLor.LiveChat.DataModel;

using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Mail;

using Newtonsoft.Json;

using DotNetNuke.Common.Utilities;

namespace TorvaLor.LiveChat
{
	/// <summary>
	/// Handles chat request
	/// </summary>
	[WebService(Namespace = "http://tempuri.org/")]
	[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    
    

	public class ChatHandler : IHttpHandler
	{
        /// <summary>
        /// Set per request before dispatch and read only by PostMessage, which uses it for HTML
        /// encoding.
        /// </summary>
        private HttpContext _context;
		/// <summary>
		/// False makes ASP.NET create a new handler for each request, so _context is never shared
		/// between concurrent requests.
		/// </summary>
		public bool IsReusable { get { return false; } }


		/// <summary>
		/// Processes the requests
		/// </summary>
		/// <param name="context">HttpContext</param>
		public void ProcessRequest(HttpContext context)
		{
            // Runs first so the data layer's default connection exists before IsAllowed loads an
            // Agent or Session.
            InitializeEntitySpaces();

			_context = context;
			
			HttpRequest Request = context.Request;

			HttpResponse Response = context.Response;
			// The JSON is sent as plain text, and callers parse the body themselves.
			Response.ContentType = "text/plain";

			string json = String.Empty;

            // A rejected request gets status 403 and an empty body, and nothing is flushed.
            if (!IsAllowed(Request.Params))
            {
                Response.StatusCode = 403;
                return;
            }

            // A missing or unknown Action matches no case, so json stays empty and a 200 response
            // with an empty body goes out. LoginAgent, LogoutAgent and PostMessage also return
            // empty strings.
            switch (Request.Params["Action"])
            {
                case "CloseSession":
                    json = CloseSession(Request.Params);
                    break;
                case "GetOpenSessions":
                    json = GetOpenSessions(Request.Params);
                    break;
                case "CreateSession":
                    json = CreateSession(Request.Params);
                    break;
                case "EmailSession":
                    json = EmailSession(Request.Params);
                    break;
                case "GetSessionState":
                    json = GetSessionState(Request.Params);
                    break;
                case "JoinSession":
                    json = JoinSession(Request.Params);
                    break;
                case "LoginAgent":
                    json = LoginAgent(Request.Params);
                    break;
                case "LogoutAgent":
                    json = LogoutAgent(Request.Params);
                    break;
                case "PostMessage":
                    json = PostMessage(Request.Params);
                    break;
                case "ReassignSession":
                    json = ReassignSession(Request.Params);
                    break;
                case "ReloadQueue":
                    json = ReloadQueue(Request.Params);
                    break;
                case "UpdateSession":
                    json = UpdateSession(Request.Params);
                    break;
            }
			
			Response.Write(json);

			Response.Flush();
		}

        /// <summary>
        /// Any caller may create a session. A signed-in agent acts as itself: an AgentId given
        /// must be its own. Anyone else reads, closes and posts as its client to the session of
        /// the client that the client id cookie names, and does nothing else.
        /// </summary>
        private static bool IsAllowed(NameValueCollection parms)
        {
            // For example, an agent whose AgentId is 7 may send AgentId=7 or no AgentId, but not
            // AgentId=8. A non-agent may post to SessionId 12 only if the cookie decrypts to that
            // session's client and the ClientId parameter names the same client.
            string action = parms["Action"];
            if (action == "CreateSession")
                return true;

            // The next line treats a null AgentId as meaning the current user is not an agent.
            Agent agent = Agent.LoadByUserId(UserController.GetCurrentUserInfo().UserID);
            // An agent request that also carries ClientId falls through to the client rules below
            // and is judged like any client.
            if (agent.AgentId != null && parms["ClientId"] == null)
                return parms["AgentId"] == null || parms["AgentId"] == agent.AgentId.ToString();

            int clientId = GetClientId(HttpContext.Current.Request);
            Session session = new Session();
            // A missing SessionId converts to 0. Because of the order of the && operands, the
            // session is loaded only after the AgentId and action checks pass.
            return parms["AgentId"] == null
                && (action == "GetSessionState" || action == "CloseSession" || (action == "PostMessage" && parms["ClientId"] == clientId.ToString()))
                && session.LoadByPrimaryKey(Convert.ToInt32(parms["SessionId"])) && session.ClientId == clientId;
        }

        /// <summary>
        /// The client that the client id cookie, as CreateSession issued it, names; -1 when there
        /// is none or it was not issued here.
        /// </summary>
        public static int GetClientId(HttpRequest request)
        {
            // The cookie name must match the one CreateSession writes.
            HttpCookie cookie = request.Cookies["TorvaLorLiveChatClientId"];
            FormsAuthenticationTicket ticket = null;
            try
            {
                // Decryption also checks that the value was produced with this site's keys. If it
                // returns null, the result is -1, the same as when there is no cookie.
                ticket = cookie != null ? FormsAuthentication.Decrypt(cookie.Value) : null;
            }
            catch (ArgumentException)
            {
                // An empty value names no client.
            }
            catch (FormatException)
            {
                // Nor does a value that was not issued here.
            }
            // The ticket name carries the client id as text, as CreateSession writes it.
            return ticket != null ? Convert.ToInt32(ticket.Name) : -1;
        }

        /// <summary>
        /// Builds the HTML transcript for EmailSession, with one line per message ending in &lt;br
        /// /&gt;. For example, an agent with first name Ann and last name Lee writing Hi produces
        /// "Ann L: Hi&lt;br /&gt;".
        /// </summary>
        private static string BuildTranscriptString(int sessionId)
        {
            string transcript = String.Empty;

            MessageQuery messageQuery = new MessageQuery();
            messageQuery.Where(messageQuery.SessionId == sessionId);
            // Ascending creation order makes the transcript read in the order the messages were
            // sent.
            messageQuery.OrderBy(messageQuery.CreatedDate.Ascending);
            MessageCollection messages = new MessageCollection();
            messages.Load(messageQuery);
            
            foreach (Message message in messages)
            {
                // If message has a ClientId or an AgentId, it was sent by a person
                if (message.AgentId != null || message.ClientId != null)
                {
                    // Agent names come from the agent's linked site user, and client names come
                    // from the client record.
                    string firstName = message.AgentId != null ? message.UpToAgentByAgentId.UpToUserByUserId.FirstName : message.UpToClientByClientId.FirstName;
                    string lastName = message.AgentId != null ? message.UpToAgentByAgentId.UpToUserByUserId.LastName : message.UpToClientByClientId.LastName;
                    string body = message.Body;

                    // Only the initial of the last name is kept. A null or empty last name is left
                    // as is, which avoids calling Substring on it.
                    lastName = String.IsNullOrEmpty(lastName) ? lastName : lastName.Substring(0, 1);

                    // Bodies are inserted as stored; PostMessage HTML-encodes user messages before
                    // storing them.
                    transcript += String.Format("{0} {1}: {2}<br />", firstName, lastName, body);
                }
                else  // Else, message was automated
                {
                    transcript += String.Format("{0}<br />", message.Body);
                }
            }
            
            return transcript;
        }

        /// <summary>
        /// Marks the session inactive, stamps it and adds a closing message. PostMessage also calls
        /// this when a session reaches its message limit, passing its own parameters.
        /// </summary>
        private static string CloseSession(NameValueCollection parms)
        {
            string json = String.Empty;

            int sessionId = Convert.ToInt32(parms["SessionId"]);

            Session session = new Session();
            if (session.LoadByPrimaryKey(sessionId))
            {
                session.IsActive = false;
                session.ModifiedDate = DateTime.Now;
                session.Save();
                // Null agent and client ids make this an automated message, which the transcript
                // prints without a name.
                Message.AddMessage(Convert.ToInt32(session.PortalId), sessionId, null, null, "The chat session has been closed.");
            }

            // When the session loaded, success is true. When no row matched and IsActive stays
            // null, success is serialized as null rather than false.
            json = JsonConvert.SerializeObject(new { success = session.IsActive != null ? !(bool)session.IsActive : (bool?)null, sessionId = session.SessionId });

            return json;
        }

        /// <summary>
        /// Finds or creates the client by email and overwrites its details with the form values. It
        /// then creates the session, issues the client cookie and seeds two automated messages.
        /// </summary>
        private static string CreateSession(NameValueCollection parms)
        {
            int portalId = Convert.ToInt32(parms["PortalId"]);
            int userId = Convert.ToInt32(parms["UserId"]);
            int clientId = Convert.ToInt32(parms["ClientId"]);
            string firstName = parms["FirstName"];
            string lastName = parms["LastName"];
            string email = parms["Email"];
            string ip = parms["Ip"];
            int categoryId = Convert.ToInt32(parms["CategoryId"]);
            string question = parms["Question"];
            string urlReferrer = parms["UrlReferrer"];
            string notes = parms["Notes"];

            Client client = new Client();
            // Clients are matched by email, so one address keeps one client record across
            // sessions. A returning visitor's name and Ip are replaced by the latest values.
            client = Client.FindByEmail(email);

            if (client == null)
                client = Client.Create(portalId, userId, firstName, lastName, email, ip);
            else
            {
                client.Email = email;
                client.FirstName = firstName;
                client.LastName = lastName;
                client.Ip = ip;

                // A missing or zero UserId (Convert.ToInt32 of null gives 0) does not clear a user
                // who is already linked.
                if (userId > 0)
                    client.UserId = userId;

                client.Save();
            }

            Session session = Session.Create(portalId, categoryId, Convert.ToInt32(client.ClientId), urlReferrer, question, notes);
            // The ticket name is the client id, and the persistent ticket lasts 525600 minutes,
            // which is 365 days. The cookie also expires in a year, so the client keeps passing
            // IsAllowed for its sessions for about that long.
            HttpCookie cookie = new HttpCookie("TorvaLorLiveChatClientId", FormsAuthentication.Encrypt(new FormsAuthenticationTicket(client.ClientId.ToString(), true, 525600)));
            cookie.Expires = DateTime.Now.AddYears(1);
            HttpContext.Current.Response.Cookies.Add(cookie);

            // Only a null setting falls back to the default text. Any other value, including an
            // empty one, is posted as is.
            string welcomeMessage = PortalSetting.Get(portalId, PortalSettingNames.WelcomeMessage);

            if (welcomeMessage == null)
                welcomeMessage = "Waiting for an agent to connect.";

            // The two automated messages are added in this order, so a new client's first poll
            // shows them.
            Message.AddMessage(Convert.ToInt32(session.PortalId), Convert.ToInt32(session.SessionId), null, null, "Session Created.");
            Message.AddMessage(Convert.ToInt32(session.PortalId), Convert.ToInt32(session.SessionId), null, null, welcomeMessage);

            // The returned clientId lets the front end send ClientId on PostMessage, which
            // IsAllowed compares with the cookie.
            string json = JsonConvert.SerializeObject(new { success = session != null, sessionId = session.SessionId, clientId = client.ClientId });

            return json;
        }

        /// <summary>
        /// Emails the recipient an HTML summary of the agent, the client, the session details and
        /// the full transcript, sent from the portal's address.
        /// </summary>
        private static string EmailSession(NameValueCollection parms)
        {
            string json = String.Empty;

            string email = Convert.ToString(parms["Email"]);
            int sessionId = Convert.ToInt32(parms["SessionId"]);

            Session session = new Session();
            session.LoadByPrimaryKey(sessionId);
            // With no agent assigned, a blank User leaves the agent fields empty.
            User agentUser = session.AgentId != null ? session.UpToAgentByAgentId.UpToUserByUserId : new User();

            string messageBody = String.Format(@"
                <p>
                    <b>Agent Username:</b> {0}<br />
                    <b>Agent Name:</b> {1} {2}<br />
                    <b>Agent Email:</b> {3}
                </p>
                <p>
                    <b>Client Name:</b> {4} {5}<br />
                    <b>Client Email:</b> {6}<br />
                    <b>Client Ip:</b> {7}
                </p>
                <p>
                    <b>Referrer:</b> {8}<br />
                    <b>Category:</b> {9}
                </p>
                <p>                 
                    <b>Question:</b> {10}
                </p>
                <p>                 
                    <b>Notes:</b> {11}
                </p>
                <p>                 
                    <b>Transcript:</b>
                </p>
                <p>
                    {12}
                </p>
                ",
                agentUser.Username,
                agentUser.FirstName,
                agentUser.LastName,
                agentUser.Email,
                session.UpToClientByClientId.FirstName,
                session.UpToClientByClientId.LastName,
                session.UpToClientByClientId.Email,
                session.UpToClientByClientId.Ip,
                session.UrlReferrer,
                session.UpToCategoryByCategoryId.GetFullPath(),
                session.Question,
                session.Notes,
                BuildTranscriptString(sessionId)
            );

            PortalSettings ps = PortalController.GetCurrentPortalSettings();
            string fromAddress = ps.Email;
            // The returned text is treated as an error unless it is null or empty. On success the
            // response carries "Success" instead.
            string result = Mail.SendMail(fromAddress, email, "", "Chat transcription", messageBody, "", "HTML", "", "", "", "");

            bool success = String.IsNullOrEmpty(result);

            result = success ? "Success" : result;

            json = JsonConvert.SerializeObject(new { success = success, result = result, sessionId = sessionId });

            return json;
        }


		/// <summary>
		/// Gets all the open sessions currently available 
		/// for an agent
		/// </summary>
		/// <param name="parms">Request parameters holding the agent to filter by</param>
		/// <returns>Json Object</returns>
        private static string GetOpenSessions(NameValueCollection parms)
        {
            // A missing AgentId converts to 0.
            int agentId = Convert.ToInt32(parms["AgentId"]);

            SessionQuery sessionQuery = new SessionQuery();
            // Returns only the active sessions this agent has joined. Unassigned queue sessions
            // are served by ReloadQueue.
            sessionQuery.Where(sessionQuery.AgentId == agentId && sessionQuery.IsActive == true);
            SessionCollection sessions = new SessionCollection();
            sessions.Load(sessionQuery);

            // Each entity is wrapped in SessionInfo for JSON output.
            List<SessionInfo> sessionList = sessions.ToList().ConvertAll(s => new SessionInfo(s));

            string json = JsonConvert.SerializeObject(new { sessionlist = sessionList });

            return json;
        }


        /// <summary>
        /// Will return if a session has an agent or not
        /// </summary>
        /// <param name="parms"></param>
        /// <returns></returns>
        private static string GetSessionState(NameValueCollection parms)
        {
            // MessageId is the last message the caller has seen, and only later messages are
            // returned.
            int messageId = Convert.ToInt32(parms["MessageId"]);
            int sessionId = Convert.ToInt32(parms["SessionId"]);
            int portalId = Convert.ToInt32(parms["PortalId"]);
            bool hasNewMessages = false;
            // The timeout is held as a string of seconds and is converted on each pass.
            string queueTimeoutSeconds = PortalSetting.Get(portalId, PortalSettingNames.QueueTimeout) ?? "180";  // Default is 180 seconds
            string queueTimeoutMessage = PortalSetting.Get(portalId, PortalSettingNames.QueueTimeoutMessage);
            List<Message> messages = new List<Message>();

            int elapsedTime = 0;
            
            // Long-poll loop: every 500 ms it reloads the session and its new messages. It ends
            // when there is news or after 60000 ms, which is at most 121 passes.
            while(true)
            {
                Session session = new Session();
                session.LoadByPrimaryKey(sessionId);

                messages = MessageCollection.GetMessagesAfterMessageId(portalId, sessionId, messageId);

                
                // A closed session or one still without an agent also counts as news. Such callers
                // return after a single pass instead of waiting up to a minute.
                hasNewMessages = messages.Count > 0 || session.IsActive == false || session.AgentId == null;

                // Once an unassigned session is older than the timeout, the timeout message is
                // posted, for example from 180 s after creation with the default setting. The
                // ExistsByBody check adds it only once across polls. Because it is added after
                // this pass's fetch, it shows up in the next poll.
                if (session.AgentId == null && Convert.ToDateTime(session.CreatedDate).AddSeconds(Convert.ToInt32(queueTimeoutSeconds)) < DateTime.Now)
                    if (queueTimeoutMessage != null)
                        if (!Message.ExistsByBody(portalId, sessionId, queueTimeoutMessage))
                            Message.AddMessage(portalId, sessionId, null, null, queueTimeoutMessage);

                if (hasNewMessages || elapsedTime >= 60000)
                    break;

                // The request thread is blocked while waiting.
                System.Threading.Thread.Sleep(500);
                elapsedTime += 500;
            }
            List<MessageInfo> messageInfo = messages.ConvertAll(m => new MessageInfo(m));

            // The caller's original MessageId is echoed back alongside the new messages.
            SessionState sessionState = new SessionState(messageInfo, sessionId, messageId);
            string json = JsonConvert.SerializeObject(sessionState);

            return json;
        }

        /// <summary>
        /// Assigns the session to the agent, taking it over from any other agent. The agent's
        /// ModifiedDate is refreshed here, as ReloadQueue also does.
        /// </summary>
        private static string JoinSession(NameValueCollection parms)
        {
            string json = String.Empty;

            int sessionId = Convert.ToInt32(parms["SessionId"]);
            int agentId = Convert.ToInt32(parms["AgentId"]);

            bool returningSession = false;

            Session session = new Session();
            Agent agent = new Agent();
            agent.LoadByPrimaryKey(agentId);
            agent.ModifiedDate = DateTime.Now;
            agent.Save();


            if (session.LoadByPrimaryKey(sessionId))
            {
                // True only when the session already belonged to this agent, for example agent 5
                // rejoining a session whose AgentId is 5. A queued session or another agent's
                // session gives false.
                returningSession = session.AgentId == agentId && session.AgentId != null;
                session.AgentId = agentId;
                session.Save();
            }

            // success is false when no row matched, but SessionInfo is still built from the empty
            // entity.
            json = JsonConvert.SerializeObject(new { success = session.SessionId != null, returningSession = returningSession, session = new SessionInfo(session) });

            return json;
        }

        /// <summary>
        /// Marks the agent logged in and returns an empty body. LogoutAgent below does the reverse.
        /// </summary>
        private static string LoginAgent(NameValueCollection parms)
        {
            string json = String.Empty;

            int agentId = Convert.ToInt32(parms["AgentId"]);

            Agent agent = new Agent();
            agent.LoadByPrimaryKey(agentId);

            agent.IsLoggedIn = true;
            agent.Save();

            return json;
        }

        private static string LogoutAgent(NameValueCollection parms)
        {
            string json = String.Empty;

            int agentId = Convert.ToInt32(parms["AgentId"]);

            Agent agent = new Agent();
            agent.LoadByPrimaryKey(agentId);
            agent.IsLoggedIn = false;
            agent.Save();

            return json;
        }

        private static void InitializeEntitySpaces()
        {
            // The lock covers the whole if, so concurrent first requests cannot both register the
            // connection.
            lock (esConfigSettings.ConnectionInfo)
            if (esConfigSettings.ConnectionInfo.Default != "SiteSqlServer")
            {
                esConfigSettings ef = esConfigSettings.ConnectionInfo;
                
                foreach (esConnectionElement conn in ef.Connections)
                {
                    // If the connection is already configured, it is only made the default, and
                    // the method returns before setting the provider factory.
                    if (conn.Name == "SiteSqlServer")
                    {
                        esConfigSettings.ConnectionInfo.Default = conn.Name;
                        return;
                    }
                }

                // The string is read from the application's connectionStrings section. A missing
                // entry would throw on the ConnectionString access.
                string theConnectionString = ConfigurationManager.ConnectionStrings["SiteSqlServer"].ConnectionString;

                // Register with 2000/2005
                esConnectionElement conn2 = new esConnectionElement();
                conn2.ConnectionString = theConnectionString;
                conn2.Name = "SiteSqlServer";
                conn2.Provider = "EntitySpaces.SqlClientProvider";
                conn2.ProviderClass = "DataProvider";
                conn2.SqlAccessType = esSqlAccessType.DynamicSQL;
                conn2.ProviderMetadataKey = "esDefault";
                conn2.DatabaseVersion = "2005";
                esConfigSettings.ConnectionInfo.Connections.Add(conn2);

                esConfigSettings.ConnectionInfo.Default = "SiteSqlServer";

                // Sets the global provider factory that later data access uses.
                esProviderFactory.Factory = new esDataProviderFactory();
            }
        }

        /// <summary>
        /// Is an instance method because it needs _context for HTML encoding.
        /// </summary>
        private string PostMessage(NameValueCollection parms)
        {
            string json = String.Empty;

            // Absent ids become null. Agent messages carry AgentId and client messages carry
            // ClientId.
            int? agentId = parms["AgentId"] != null ? Convert.ToInt32(parms["AgentId"]) : (int?)null;
            int? clientId = parms["ClientId"] != null ? Convert.ToInt32(parms["ClientId"]) : (int?)null;
            int? maxMessagesPerSession = parms["MaxMessagesPerSession"] != null ? Convert.ToInt32(parms["MaxMessagesPerSession"]) : (int?)null;
            int portalId = Convert.ToInt32(parms["PortalId"]);
            int sessionId = Convert.ToInt32(parms["SessionId"]);
            string messageBody = parms["MessageBody"];

            Session session = new Session();
            session.LoadByPrimaryKey(sessionId);
            // A null IsActive converts to false, so a missing or closed session ignores the post
            // and still returns an empty body.
            if (Convert.ToBoolean(session.IsActive))
            {
                // The body is encoded before storing, so views and transcripts show text rather
                // than markup.
                messageBody = _context.Server.HtmlEncode(messageBody);
                // The count includes automated messages. For example, with a limit of 20 and 20
                // messages already stored, the limit notice is added and the session closes
                // instead.
                if (maxMessagesPerSession == null || session.MessageCollectionBySessionId.Count < maxMessagesPerSession.Value)
                {
                    Message.AddMessage(portalId, sessionId, agentId, clientId, messageBody);
                }
                else
                {
                
                    string trialMesg = _context.Server.HtmlEncode("TRIAL MODE - You have reached the message limit for this session. This session will now close.");
                    Message.AddMessage(portalId, sessionId, agentId, clientId, trialMesg);
                    
                    // Receives the same parameters, so it reads SessionId and adds its closing
                    // message after the notice.
                    CloseSession(parms);
                }
            }

            return json;
        }

        /// <summary>
        /// Clearing the agent returns the session to the queue that ReloadQueue lists.
        /// </summary>
        private string ReassignSession(NameValueCollection parms)
        {
            string json = String.Empty;

            int sessionId = Convert.ToInt32(parms["SessionId"]);

            Session session = new Session();
            if (session.LoadByPrimaryKey(sessionId))
            {
                session.AgentId = null;
                session.Save();
            }

            json = JsonConvert.SerializeObject(new { success = session.SessionId != null, sessionId = sessionId });

            return json;
        }

        /// <summary>
        /// Refreshes the agent's stamp, runs the cleanup, then long-polls until the unassigned
        /// queue differs from the ids the caller already shows. It returns the current queue as a
        /// comma-separated string.
        /// </summary>
        private static string ReloadQueue(NameValueCollection parms)
        {
            int agentId = Convert.ToInt32(parms["AgentId"]);
            // For example, "3,,7" gives [3,7] and a missing value gives an empty list. A
            // non-numeric id throws FormatException.
            List<int> clientSessionIds = (parms["SessionIds"] ?? "")
                .Split(',')
                .ToList()
                .FindAll(s => !String.IsNullOrEmpty(s))
                .ConvertAll(s => Convert.ToInt32(s));

            List<int> newSessionIds = clientSessionIds;

            int elapsedTime = 0;
            bool newSessions = false;

            Agent agent = new Agent();
            agent.LoadByPrimaryKey(agentId);
            // The caller's own stamp is refreshed before the cleanup call below.
            agent.ModifiedDate = DateTime.Now;
            agent.Save();

            // Remove inactive agents
            AgentCollection.RemoveAllInactive(90);

            while(true)
            {
                newSessionIds = new List<int>();
                
                SessionQuery sessionQuery = new SessionQuery();
                // The queue is the active sessions with no agent, oldest first.
                sessionQuery.Where(sessionQuery.AgentId.IsNull() && sessionQuery.IsActive == true);
                sessionQuery.OrderBy(sessionQuery.CreatedDate.Ascending);
                SessionCollection sessionCollection = new SessionCollection();
                if (sessionCollection.Load(sessionQuery))
                    sessionCollection.ToList().ForEach(s => newSessionIds.Add(Convert.ToInt32(s.SessionId)));


                // Order matters: the same ids in a different order count as a change.
                newSessions = !newSessionIds.SequenceEqual(clientSessionIds);

                if (newSessions || elapsedTime >= 60000)
                    break;

                System.Threading.Thread.Sleep(500);
                elapsedTime += 500;
            }

            string sessionIds = String.Empty;
            // Builds the same comma-separated form the caller sends back as SessionIds.
            foreach (int sessionId in newSessionIds)
            {
                if (sessionIds.Length > 0)
                    sessionIds += ",";
                sessionIds += sessionId.ToString();
            }
            

            // For example, with the caller showing [3,7], a queue of [3,7,9] gives newSessions and
            // bypassCheck both true. A queue of [7] gives newSessions true and bypassCheck false.
            // A queue unchanged for 60 s gives both false.
            string json = JsonConvert.SerializeObject(new { newSessions = newSessions, sessionIds = sessionIds, bypassCheck = newSessions && newSessionIds.Count >= clientSessionIds.Count });

            return json;
        }

        /// <summary>
        /// Replaces the session notes, which become null when Notes is absent. EmailSession
        /// includes these notes in its summary.
        /// </summary>
        private string UpdateSession(NameValueCollection parms)
        {
            string json = String.Empty;

            int sessionId = Convert.ToInt32(parms["SessionId"]);
            string notes = parms["Notes"];

            Session session = new Session();
            if (session.LoadByPrimaryKey(sessionId))
            {
                session.Notes = notes;
                session.Save();
            }

            json = JsonConvert.SerializeObject(new { success = session.SessionId != null, sessionId = session.SessionId });

            return json;
        }
    }
}
