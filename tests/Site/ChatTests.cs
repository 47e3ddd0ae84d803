/*
 * Drives the module's pages and handlers over HTTP on a running site shared by all site tests.
 * Each test resets the site, then uses PortalClient objects as separate browsers, either anonymous
 * or signed in. Results are checked through responses, JSON and rows read with the fixture's Sql
 * and Scalar. Most tests first call LoggedInAgent, which inserts an agent row and logs it in from
 * a console client kept in agentConsole; later agent actions go through that client. CreateSession
 * makes sure a category exists and posts a new session as the visitor, returning JSON with
 * success, clientId and sessionId.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Site
{
	/// <summary>
	/// Being in the Site collection means sharing one SiteFixture with the other site test classes
	/// and running serially with them.
	/// </summary>
	[Collection("Site")]
	public class ChatTests
	{
		private const string Module = "DesktopModules/TorvaLor-LiveSupport/";
		private readonly SiteFixture site;
		private readonly PortalClient visitor;
		/// <summary>
		/// Set by LoggedInAgent; it stays null in tests that never log an agent in.
		/// </summary>
		private PortalClient agentConsole;

		public ChatTests(SiteFixture site)
		{
			this.site = site;
			// xUnit creates a new instance per test, so every test starts from the fixture's reset
			// state.
			site.Reset();
			visitor = new PortalClient(site.BaseUrl);
		}

		/// <summary>An agent for alice, logged in through ChatHandler by alice's agent console.</summary>
		private int LoggedInAgent()
		{
			// UserId 2 is the account the agent console signs in as, and MAX(AgentId) picks the
			// row just inserted.
			site.Sql("INSERT INTO TorvaLor_LiveChat_Agents (PortalId, UserId) VALUES (0, 2)");
			var agentId = Convert.ToInt32(site.Scalar("SELECT MAX(AgentId) FROM TorvaLor_LiveChat_Agents"));
			agentConsole = new PortalClient(site.BaseUrl, "alice");
			// After this call the agent row is logged in, which the link and queue tests rely on.
			Chat("LoginAgent", "AgentId=" + agentId, agentConsole);
			return agentId;
		}

		/// <summary>A ChatHandler action from the visitor, or from the given client.</summary>
		private string Chat(string action, string parameters, PortalClient client = null)
		{
			// PortalId is fixed at 0 and the remaining parameters are appended raw, so callers
			// URL-encode values that need it.
			return (client ?? visitor).Get(Module + "ChatHandler.ashx?Action=" + action + "&PortalId=0&" + parameters);
		}

		private JObject CreateSession(string email = "nina@example.com", string firstName = "Nina")
		{
			// A General category is added only when the table is empty, so a session always has a
			// category, and MIN picks the lowest id.
			site.Sql("INSERT INTO TorvaLor_LiveChat_Categories (PortalId, Name) SELECT 0, 'General' WHERE NOT EXISTS (SELECT 1 FROM TorvaLor_LiveChat_Categories)");
			var categoryId = site.Scalar("SELECT MIN(CategoryId) FROM TorvaLor_LiveChat_Categories");
			// UserId and ClientId of -1 request an anonymous new client; a later call with the
			// same email reuses that client.
			return JObject.Parse(Chat("CreateSession", "UserId=-1&ClientId=-1&FirstName=" + HttpUtility.UrlEncode(firstName) + "&LastName=North&Email=" + HttpUtility.UrlEncode(email)
				+ "&Ip=10.0.0.9&CategoryId=" + categoryId + "&Question=" + HttpUtility.UrlEncode("Where is my bill?") + "&UrlReferrer=" + HttpUtility.UrlEncode("http://example.com/help")));
		}

		private JObject State(int sessionId, int messageId)
		{
			return JObject.Parse(Chat("GetSessionState", "SessionId=" + sessionId + "&MessageId=" + messageId));
		}

		[Fact]
		public void ChatLinkGoesOnlineForAnActiveAgentAndOpensTheConsoleForAnAgent()
		{
			LoggedInAgent();
			var html = visitor.Get("Default.aspx?tabid=2");
			// Module 2 on tab 2 shows the visitor an online link to the client page, with a 450 by
			// 400 popup size in hidden fields.
			Assert.Contains("class=\"torvalor-livechat-link online\" href=\"/" + Module + "ClientChat.aspx?mid=2\">Live Chat</a>", html);
			Assert.Equal("450", PortalClient.Inputs(html)["ctr2$hidWidth"]);
			Assert.Equal("400", PortalClient.Inputs(html)["ctr2$hidHeight"]);

			var agent = new PortalClient(site.BaseUrl, "alice");
			// For the signed-in agent the same link opens the agent console instead, with a 900 by
			// 450 popup.
			html = agent.Get("Default.aspx?tabid=2");
			Assert.Contains("href=\"/" + Module + "AgentChat.aspx?mid=2\"", html);
			Assert.Equal("900", PortalClient.Inputs(html)["ctr2$hidWidth"]);
			Assert.Equal("450", PortalClient.Inputs(html)["ctr2$hidHeight"]);

			// Backdating ModifiedDate to 91 seconds ago in local time makes the next page load
			// treat the agent as inactive: the link goes offline and IsLoggedIn is cleared.
			site.Sql("UPDATE TorvaLor_LiveChat_Agents SET ModifiedDate = strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime', '-91 seconds')");
			Assert.Contains("offline", visitor.Get("Default.aspx?tabid=2"));
			Assert.False((bool)site.Scalar("SELECT IsLoggedIn FROM TorvaLor_LiveChat_Agents"));
		}

		[Fact]
		public void ClientChatShowsTheNoAgentsMessageOrTheCategoryTree()
		{
			var html = visitor.Get(Module + "ClientChat.aspx?mid=2");
			Assert.Contains("There are no agents available at this time.", html);
			// The category list is not rendered at all while no agent is available.
			Assert.DoesNotContain("ddlCategories", html);

			LoggedInAgent();
			html = visitor.Get(Module + "ClientChat.aspx?mid=2");
			Assert.DoesNotContain("There are no agents available", html);
			Assert.Equal(new[] { "General" }, PortalClient.Options(html, "ddlCategories").Select(o => o.Value));
			// A visitor with no client yet gets -1 as its client id.
			Assert.Equal("-1", PortalClient.Inputs(html)["hidClientId"]);
			Assert.Contains("js/torvalor.livechat.client.js", html);
		}

		[Fact]
		public void AgentChatSendsANonAgentToClientChat()
		{
			var agentId = LoggedInAgent();
			var other = new PortalClient(site.BaseUrl, "vera");
			other.Get(Module + "AgentChat.aspx?mid=2");
			// A signed-in user who is not an agent ends up on the client chat page, checked
			// through the final request address.
			Assert.EndsWith("/" + Module + "ClientChat.aspx", other.Url.AbsolutePath);

			var agent = new PortalClient(site.BaseUrl, "alice");
			agent.Get(Module + "AgentChat.aspx?mid=2");
			// The console page carries the logged-in agent's id in a hidden field.
			Assert.Equal(agentId.ToString(), PortalClient.Inputs(agent.Html)["hidAgentId"]);
		}

		[Fact]
		public void SessionIsCreatedForANewClientAndAReturningOneIsFoundByEmail()
		{
			LoggedInAgent();
			var first = CreateSession();
			Assert.True((bool)first["success"]);
			var clientId = (int)first["clientId"];
			// An anonymous client stores NULL for UserId, read back as DBNull.
			Assert.Equal(DBNull.Value, site.Scalar("SELECT UserId FROM TorvaLor_LiveChat_Clients WHERE ClientId = @p0", clientId));

			// The same email with a new first name reuses the client, updates its first name and
			// starts a second session.
			var second = CreateSession("nina@example.com", "Nine");
			Assert.Equal(clientId, (int)second["clientId"]);
			Assert.NotEqual((int)first["sessionId"], (int)second["sessionId"]);
			Assert.Equal("Nine", site.Scalar("SELECT FirstName FROM TorvaLor_LiveChat_Clients WHERE ClientId = @p0", clientId));
			Assert.Equal(1L, site.Scalar("SELECT COUNT(*) FROM TorvaLor_LiveChat_Clients"));

			// Loading the client page again leaves both sessions active, and the original visitor
			// is recognised, with its id and email prefilled.
			visitor.Get(Module + "ClientChat.aspx?mid=2");
			Assert.Equal(2L, site.Scalar("SELECT COUNT(*) FROM TorvaLor_LiveChat_Sessions WHERE ClientId = @p0 AND IsActive = 1", clientId));
			Assert.Equal(clientId.ToString(), PortalClient.Inputs(visitor.Html)["hidClientId"]);
			Assert.Equal("nina@example.com", PortalClient.Inputs(visitor.Html)["hidEmail"]);

			var other = new PortalClient(site.BaseUrl);
			// Another browser that only sets the client-id cookie is not recognised: it gets -1
			// and an empty email.
			other.SetCookie("TorvaLorLiveChatClientId", clientId.ToString());
			var inputs = PortalClient.Inputs(other.Get(Module + "ClientChat.aspx?mid=2"));
			Assert.Equal("-1", inputs["hidClientId"]);
			Assert.Equal("", inputs["hidEmail"]);
		}

		[Fact]
		public void SessionStateGivesTheFirstMessagesTheRepliesAndTheQueueTimeoutMessageOnce()
		{
			// A QueueTimeout of 0 makes the timeout message due right after the session is
			// created.
			site.Sql("INSERT INTO TorvaLor_LiveChat_PortalSettings (PortalId, SettingName, SettingValue) VALUES (0, 'WelcomeMessage', 'Welcome!'), (0, 'QueueTimeout', '0'), (0, 'QueueTimeoutMessage', 'All agents are busy.')");
			var agentId = LoggedInAgent();
			var sessionId = (int)CreateSession()["sessionId"];

			var state = State(sessionId, 0);
			var bodies = state["Messages"].Select(m => (string)m["Body"]).ToList();
			// A poll from id 0 returns the session from its start: the creation notice, then the
			// welcome setting.
			Assert.Equal(new[] { "Session Created.", "Welcome!" }, bodies.Take(2));
			var last = (int)state["LastMessageId"];
			// The timeout message may come in the first poll or the next one, but exactly once
			// across both, and a further poll from 0 must not store another.
			Assert.Equal(1, State(sessionId, last)["Messages"].Count(m => (string)m["Body"] == "All agents are busy.")
				+ bodies.Count(b => b == "All agents are busy."));
			State(sessionId, 0);
			Assert.Equal(1L, site.Scalar("SELECT COUNT(*) FROM TorvaLor_LiveChat_Messages WHERE Body = 'All agents are busy.'"));

			// The next poll starts after the highest existing id, so only the agent's reply is
			// expected.
			last = Convert.ToInt32(site.Scalar("SELECT MAX(MessageId) FROM TorvaLor_LiveChat_Messages"));
			Chat("JoinSession", "SessionId=" + sessionId + "&AgentId=" + agentId, agentConsole);
			Chat("PostMessage", "SessionId=" + sessionId + "&AgentId=" + agentId + "&MessageBody=" + HttpUtility.UrlEncode("How can I help?"), agentConsole);
			var reply = Assert.Single(State(sessionId, last)["Messages"]);
			Assert.Equal("How can I help?", (string)reply["Body"]);
			// The reply's Name is the agent's display name.
			Assert.Equal("Alice A", (string)reply["Name"]);
			// LastMessageId matches the newest message returned, which is the value a client
			// passes as the next MessageId.
			Assert.Equal((int)reply["MessageId"], (int)State(sessionId, last)["LastMessageId"]);
		}

		[Fact]
		public void PostMessageIsEncodedAndTheTrialLimitClosesTheSession()
		{
			LoggedInAgent();
			var session = CreateSession();
			var sessionId = (int)session["sessionId"];
			Chat("PostMessage", "SessionId=" + sessionId + "&ClientId=" + session["clientId"] + "&MessageBody=" + HttpUtility.UrlEncode("<b>hi</b>"));
			// The body is stored HTML-encoded, so visitor markup is kept as text.
			Assert.Equal(1L, site.Scalar("SELECT COUNT(*) FROM TorvaLor_LiveChat_Messages WHERE Body = '&lt;b&gt;hi&lt;/b&gt;'"));

			// The limit of 3 comes from the request, and this post is refused. A trial-limit
			// notice is stored in its place and the session is closed.
			Chat("PostMessage", "SessionId=" + sessionId + "&ClientId=" + session["clientId"] + "&MaxMessagesPerSession=3&MessageBody=more");
			Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM TorvaLor_LiveChat_Messages WHERE Body = 'more'"));
			Assert.Equal(1L, site.Scalar("SELECT COUNT(*) FROM TorvaLor_LiveChat_Messages WHERE Body LIKE 'TRIAL MODE - You have reached the message limit%'"));
			Assert.False((bool)site.Scalar("SELECT IsActive FROM TorvaLor_LiveChat_Sessions WHERE SessionId = @p0", sessionId));
			// Once the session is closed, further posts are not stored.
			Chat("PostMessage", "SessionId=" + sessionId + "&ClientId=" + session["clientId"] + "&MessageBody=late");
			Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM TorvaLor_LiveChat_Messages WHERE Body = 'late'"));
		}

		[Fact]
		public void AgentTakesASessionFromTheQueueAndHandsItBackAndClosesIt()
		{
			var agentId = LoggedInAgent();
			Assert.True((bool)site.Scalar("SELECT IsLoggedIn FROM TorvaLor_LiveChat_Agents"));
			// The first name contains an angle bracket and a backslash, to check that the queue
			// JSON keeps them intact.
			var sessionId = (int)CreateSession("nina@example.com", "Nina <\\>")["sessionId"];

			// SessionIds lists the ids the console already knows; with it empty, the new session
			// is reported and its id returned.
			var queue = JObject.Parse(Chat("ReloadQueue", "AgentId=" + agentId + "&SessionIds=", agentConsole));
			Assert.True((bool)queue["newSessions"]);
			Assert.Equal(sessionId.ToString(), (string)queue["sessionIds"]);
			var rows = JObject.Parse(visitor.Get(Module + "QueueHandler.ashx?portalId=0"))["rows"];
			// After the first cell come the client's full name, the category and the notes, which
			// stay empty until notes are set.
			Assert.Equal(new[] { "Nina <\\> North", "General", "" }, rows.Single()["cell"].Skip(1).Select(c => (string)c));

			var joined = JObject.Parse(Chat("JoinSession", "SessionId=" + sessionId + "&AgentId=" + agentId, agentConsole));
			// The first join takes the session, so returningSession is false; a second join
			// reports true, and the taken session leaves the queue.
			Assert.False((bool)joined["returningSession"]);
			Assert.True((bool)JObject.Parse(Chat("JoinSession", "SessionId=" + sessionId + "&AgentId=" + agentId, agentConsole))["returningSession"]);
			Assert.Empty(JObject.Parse(visitor.Get(Module + "QueueHandler.ashx?portalId=0"))["rows"]);
			var open = JObject.Parse(Chat("GetOpenSessions", "AgentId=" + agentId, agentConsole))["sessionlist"];
			Assert.Equal(sessionId, (int)open.Single()["SessionId"]);

			Chat("UpdateSession", "SessionId=" + sessionId + "&Notes=" + HttpUtility.UrlEncode("Asked for the bill"), agentConsole);
			Assert.Equal("Asked for the bill", site.Scalar("SELECT Notes FROM TorvaLor_LiveChat_Sessions WHERE SessionId = @p0", sessionId));
			// Reassigning clears AgentId and puts the session back in the queue with its notes.
			Chat("ReassignSession", "SessionId=" + sessionId, agentConsole);
			Assert.Equal(DBNull.Value, site.Scalar("SELECT AgentId FROM TorvaLor_LiveChat_Sessions WHERE SessionId = @p0", sessionId));
			Assert.Contains("Asked for the bill", visitor.Get(Module + "QueueHandler.ashx?portalId=0"));

			// Closing moves ModifiedDate past CreatedDate and stores one closing message, and the
			// next ReloadQueue drops the id from the known list.
			Assert.True((bool)JObject.Parse(Chat("CloseSession", "SessionId=" + sessionId, agentConsole))["success"]);
			var dates = site.Sql("SELECT CreatedDate, ModifiedDate FROM TorvaLor_LiveChat_Sessions WHERE SessionId = @p0", sessionId).Rows[0];
			Assert.True((DateTime)dates["ModifiedDate"] > (DateTime)dates["CreatedDate"]);
			Assert.Equal(1L, site.Scalar("SELECT COUNT(*) FROM TorvaLor_LiveChat_Messages WHERE SessionId = @p0 AND Body = 'The chat session has been closed.'", sessionId));
			var reload = JObject.Parse(Chat("ReloadQueue", "AgentId=" + agentId + "&SessionIds=" + sessionId, agentConsole));
			Assert.Equal("", (string)reload["sessionIds"]);

			// Logging out clears IsLoggedIn.
			Chat("LogoutAgent", "AgentId=" + agentId, agentConsole);
			Assert.False((bool)site.Scalar("SELECT IsLoggedIn FROM TorvaLor_LiveChat_Agents"));
		}

		[Fact]
		public void EmailSessionPutsTheTranscriptInThePickupFolder()
		{
			var agentId = LoggedInAgent();
			var session = CreateSession();
			var sessionId = (int)session["sessionId"];
			// This first send, before the agent joins and the visitor posts, also reports success;
			// its mail is deleted below, so only the second transcript is checked.
			Assert.True((bool)JObject.Parse(Chat("EmailSession", "SessionId=" + sessionId + "&Email=" + HttpUtility.UrlEncode("boss@example.com"), agentConsole))["success"]);
			Chat("JoinSession", "SessionId=" + sessionId + "&AgentId=" + agentId, agentConsole);
			Chat("PostMessage", "SessionId=" + sessionId + "&ClientId=" + session["clientId"] + "&MessageBody=Thanks");
			// Mail is written as files into the site's App_Data/Mail folder, which is emptied so
			// that exactly one new file can be expected.
			var mail = Path.Combine(site.Site, "App_Data/Mail");
			foreach (var file in Directory.GetFiles(mail))
				File.Delete(file);

			var sent = JObject.Parse(Chat("EmailSession", "SessionId=" + sessionId + "&Email=" + HttpUtility.UrlEncode("boss@example.com"), agentConsole));
			Assert.True((bool)sent["success"], (string)sent["result"]);
			var message = File.ReadAllText(Assert.Single(Directory.GetFiles(mail)));
			Assert.Contains("boss@example.com", message);
			Assert.Contains("Client Name:</b> Nina North<br />", message);
			Assert.Contains("Chat transcription", message);
			// Soft line breaks, an equals sign before a newline, are removed first because the
			// body may be quoted-printable and wrap long lines.
			Assert.Contains("Nina N: Thanks", message.Replace("=\r\n", "").Replace("=\n", ""));
		}

		[Fact]
		public void OthersCannotActAsTheAgentNorInAnotherVisitorsSession()
		{
			var agentId = LoggedInAgent();
			var session = CreateSession();
			var sessionId = (int)session["sessionId"];
			var stranger = new PortalClient(site.BaseUrl, "vera");
			// A signed-in user who is not this agent gets 403 and the agent stays logged in.
			Chat("LogoutAgent", "AgentId=" + agentId, stranger);
			Assert.Equal(HttpStatusCode.Forbidden, stranger.StatusCode);
			Assert.True((bool)site.Scalar("SELECT IsLoggedIn FROM TorvaLor_LiveChat_Agents"));
			// The anonymous visitor cannot join as the agent or email the transcript: the last
			// call returns 403 and the session stays unassigned.
			Chat("JoinSession", "SessionId=" + sessionId + "&AgentId=" + agentId);
			Chat("EmailSession", "SessionId=" + sessionId + "&Email=" + HttpUtility.UrlEncode("me@example.com"));
			Assert.Equal(HttpStatusCode.Forbidden, visitor.StatusCode);
			Assert.Equal(DBNull.Value, site.Scalar("SELECT AgentId FROM TorvaLor_LiveChat_Sessions WHERE SessionId = @p0", sessionId));
			// Another user cannot post into the visitor's session or close it.
			Chat("PostMessage", "SessionId=" + sessionId + "&ClientId=" + session["clientId"] + "&MessageBody=Hello", stranger);
			Chat("CloseSession", "SessionId=" + sessionId, stranger);
			Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM TorvaLor_LiveChat_Messages WHERE Body = 'Hello'"));
			Assert.True((bool)site.Scalar("SELECT IsActive FROM TorvaLor_LiveChat_Sessions WHERE SessionId = @p0", sessionId));
		}
	}
}
