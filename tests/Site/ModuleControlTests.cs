/*
 * Drives the live chat module on the shared site through PortalClient as a browser would, then
 * checks both the rendered pages and the rows left in the SQLite tables. Each test seeds rows with
 * SiteFixture.Sql and reads them back with Scalar. Tab 1 holds the admin view as module 1, so edit
 * controls are opened with tabid=1, a ctl key, mid=1 and an id parameter; an id of -1 opens a new
 * record. Tab 2 shows the public chat link. Form fields are addressed by their ctr1$ names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Tests.Site
{
	[Collection("Site")]
	public class ModuleControlTests
	{
		private readonly SiteFixture site;

		public ModuleControlTests(SiteFixture site)
		{
			this.site = site;
			// xUnit builds a new instance of this class for every test while the site is shared
			// through the Site collection, so this Reset gives each test empty module tables;
			// without it, earlier rows would change the counts and MAX lookups below.
			site.Reset();
		}

		[Fact]
		public void SettingsShowDefaultsAndAreSavedPerPortal()
		{
			var admin = new PortalClient(site.BaseUrl, "host");
			// Inputs reads the rendered form, so these are the defaults shown while portal 0 has
			// no stored settings.
			var page = PortalClient.Inputs(admin.Get("Default.aspx?tabid=1"));
			Assert.Equal("Waiting for agent to connect...", page["ctr1$txtWelcomeMessage"]);
			Assert.Equal("Live Chat", page["ctr1$txtChatOnlineMessage"]);
			Assert.Equal("Live Chat Offline", page["ctr1$txtChatOfflineMessage"]);
			Assert.Equal("180", page["ctr1$txtQueueTimeout"]);
			Assert.Contains("You are not an agent", admin.Html);

			// An empty event target posts the form as a plain submit, and btnSave is sent as a
			// field so the page treats the Save button as clicked.
			admin.PostBack("", "", new Dictionary<string, string>
			{
				["ctr1$txtWelcomeMessage"] = "Welcome!", ["ctr1$txtChatOnlineMessage"] = "Talk to us",
				["ctr1$txtChatOfflineMessage"] = "We are away", ["ctr1$txtQueueTimeout"] = "30",
				["ctr1$txtQueueTimeoutMessage"] = "Still waiting", ["ctr1$btnSave"] = "Save"
			});

			var saved = PortalClient.Inputs(admin.Get("Default.aspx?tabid=1"));
			Assert.Equal("Welcome!", saved["ctr1$txtWelcomeMessage"]);
			Assert.Equal("30", saved["ctr1$txtQueueTimeout"]);
			Assert.Equal("Still waiting", saved["ctr1$txtQueueTimeoutMessage"]);
			// The stored value is checked under portal 0 in the settings table, and then on tab 2
			// fetched without a login, where no agent is active and the link shows the offline
			// text.
			Assert.Equal("We are away", site.Scalar("SELECT SettingValue FROM TorvaLor_LiveChat_PortalSettings WHERE PortalId = 0 AND SettingName = 'ChatOfflineMessage'"));
			Assert.Contains(">We are away</a>", new PortalClient(site.BaseUrl).Get("Default.aspx?tabid=2"));
		}

		[Fact]
		public void ChatLinkIsOfflineWithNoActiveAgent()
		{
			// No user is logged in and Reset left no agent rows, so the link takes the offline
			// class and does not point at the client chat page.
			var html = new PortalClient(site.BaseUrl).Get("Default.aspx?tabid=2");
			Assert.Contains("class=\"torvalor-livechat-link offline\">Live Chat Offline</a>", html);
			Assert.DoesNotContain("ClientChat.aspx", html);
		}

		[Theory]
		[InlineData("EditAgent", "ctl=Agent", "AgentId", "ddlDNNUsers")]
		[InlineData("EditCategory", "ctl=Category", "CategoryId", "txtCategoryName")]
		[InlineData("EditSession", "ctl=Session", "SessionId", "txtNotes")]
		public void PostBackOnTabOneOpensTheEditControl(string eventTarget, string controlKey, string parameter, string controlId)
		{
			// Agent and category cases open a new record with -1; the session case instead seeds a
			// category, a client and a session and passes that session's id.
			var id = "-1";
			if (eventTarget == "EditSession")
			{
				site.Sql("INSERT INTO TorvaLor_LiveChat_Categories (PortalId, Name) VALUES (0, 'General');" +
					"INSERT INTO TorvaLor_LiveChat_Clients (PortalId, FirstName, LastName) VALUES (0, 'Nina', 'North');" +
					"INSERT INTO TorvaLor_LiveChat_Sessions (PortalId, CategoryId, ClientId) VALUES (0, (SELECT MAX(CategoryId) FROM TorvaLor_LiveChat_Categories), (SELECT MAX(ClientId) FROM TorvaLor_LiveChat_Clients));");
				// Scalar returns the column boxed as object, so ToString gives the id text; MAX
				// finds the row just inserted because Reset emptied the table.
				id = site.Scalar("SELECT MAX(SessionId) FROM TorvaLor_LiveChat_Sessions").ToString();
			}
			var admin = new PortalClient(site.BaseUrl, "host");
			// The page must be loaded first, because PostBack rebuilds its form from the last
			// fetched Html.
			admin.Get("Default.aspx?tabid=1");
			admin.PostBack(eventTarget, id);
			// Url is the final address after redirects, so these checks read the query string of
			// the edit control the postback led to.
			Assert.Contains(controlKey, admin.Url.Query);
			Assert.Contains("mid=1", admin.Url.Query);
			Assert.Contains(parameter + "=" + id, admin.Url.Query);
			// Control ids render with the ctr1_ prefix, so finding one shows the edit control was
			// loaded into module 1.
			Assert.Contains("ctr1_" + controlId, admin.Html);
		}

		[Fact]
		public void AgentIsAddedChangedAndDeleted()
		{
			var admin = new PortalClient(site.BaseUrl, "host");
			admin.Get("Default.aspx?tabid=1&ctl=Agent&mid=1&AgentId=-1");
			// Options puts each option's value attribute in Key and its displayed text in Value,
			// so this compares the listed user names.
			var users = PortalClient.Options(admin.Html, "ddlDNNUsers");
			Assert.Equal(new[] { "Archer, Alice (alice)", "Baker, Bob (bob)", "Visitor, Vera (vera)" }, users.Select(u => u.Value));
			Assert.DoesNotContain("btnDelete", admin.Html);
			// User 2 is chosen by its option value; the save redirects to tab 1, and the new agent
			// row is then found by user and portal.
			admin.PostBack("ctr1$btnSave", "", new Dictionary<string, string> { ["ctr1$ddlDNNUsers"] = "2" });
			Assert.Contains("tabid=1", admin.Url.Query);
			var agentId = Convert.ToInt32(site.Scalar("SELECT AgentId FROM TorvaLor_LiveChat_Agents WHERE UserId = 2 AND PortalId = 0"));

			admin.Get("Default.aspx?tabid=1&ctl=Agent&mid=1&AgentId=" + agentId);
			// The Replace puts the two attributes in one order, so the check holds whichever order
			// the selected option renders them in.
			Assert.Contains("selected=\"selected\" value=\"2\"", admin.Html.Replace("value=\"2\" selected=\"selected\"", "selected=\"selected\" value=\"2\""));
			admin.PostBack("ctr1$btnSave", "", new Dictionary<string, string> { ["ctr1$ddlDNNUsers"] = "3" });
			// SQLite integer columns come back as long, hence 3L rather than 3.
			Assert.Equal(3L, site.Scalar("SELECT UserId FROM TorvaLor_LiveChat_Agents WHERE AgentId = @p0", agentId));

			admin.Get("Default.aspx?tabid=1&ctl=Agent&mid=1&AgentId=-1");
			// A user who is already an agent is expected to be left out of the new-agent list.
			Assert.DoesNotContain("(bob)", admin.Html);
			admin.Get("Default.aspx?tabid=1&ctl=Agent&mid=1&AgentId=" + agentId);
			admin.PostBack("ctr1$btnDelete", "");
			Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM TorvaLor_LiveChat_Agents"));
		}

		[Fact]
		public void CategoryIsAddedUnderAParentAndDeletedWithItsChild()
		{
			var admin = new PortalClient(site.BaseUrl, "host");
			admin.Get("Default.aspx?tabid=1&ctl=Category&mid=1&CategoryId=-1");
			// An empty ddlCategories value saves the category without a parent.
			admin.PostBack("ctr1$btnSave", "", new Dictionary<string, string> { ["ctr1$txtCategoryName"] = "Products", ["ctr1$ddlCategories"] = "" });
			var parentId = Convert.ToInt32(site.Scalar("SELECT CategoryId FROM TorvaLor_LiveChat_Categories WHERE Name = 'Products'"));
			admin.Get("Default.aspx?tabid=1&ctl=Category&mid=1&CategoryId=-1");
			// The parent list starts with None, followed by the existing categories.
			Assert.Equal(new[] { "None", "Products" }, PortalClient.Options(admin.Html, "ddlCategories").Select(o => o.Value));
			admin.PostBack("ctr1$btnSave", "", new Dictionary<string, string> { ["ctr1$txtCategoryName"] = "Shipping", ["ctr1$ddlCategories"] = parentId.ToString() });
			// ParentCategoryId comes back as long, so the int id is widened before comparing.
			Assert.Equal((long)parentId, site.Scalar("SELECT ParentCategoryId FROM TorvaLor_LiveChat_Categories WHERE Name = 'Shipping'"));

			admin.Get("Default.aspx?tabid=1&ctl=Category&mid=1&CategoryId=" + parentId);
			Assert.Equal("Products", PortalClient.Inputs(admin.Html)["ctr1$txtCategoryName"]);
			// While the parent is edited, only None is offered: the category itself and its child
			// are both left out of the parent list.
			Assert.Equal(new[] { "None" }, PortalClient.Options(admin.Html, "ddlCategories").Select(o => o.Value));
			admin.PostBack("ctr1$btnDelete", "");
			// Deleting the parent empties the table, so the child Shipping row is removed with it.
			Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM TorvaLor_LiveChat_Categories"));
		}

		[Fact]
		public void SessionIsViewedItsNotesSavedAndDeletedWhenClosed()
		{
			site.Sql("INSERT INTO TorvaLor_LiveChat_Agents (PortalId, UserId) VALUES (0, 2);" +
				"INSERT INTO TorvaLor_LiveChat_Categories (PortalId, Name) VALUES (0, 'Billing');" +
				"INSERT INTO TorvaLor_LiveChat_Clients (PortalId, FirstName, LastName, Email, Ip) VALUES (0, 'Nina', 'North', 'nina@example.com', '10.0.0.9');");
			var agentId = site.Scalar("SELECT MAX(AgentId) FROM TorvaLor_LiveChat_Agents");
			var clientId = site.Scalar("SELECT MAX(ClientId) FROM TorvaLor_LiveChat_Clients");
			// The session is closed (IsActive 0); Sql binds the extra arguments in order to @p0
			// and @p1, which link the seeded agent and client.
			site.Sql("INSERT INTO TorvaLor_LiveChat_Sessions (PortalId, CategoryId, AgentId, ClientId, IsActive, UrlReferrer, Question) VALUES (0, (SELECT MAX(CategoryId) FROM TorvaLor_LiveChat_Categories), @p0, @p1, 0, 'http://example.com/help', 'Where is my bill?')", agentId, clientId);
			var sessionId = site.Scalar("SELECT MAX(SessionId) FROM TorvaLor_LiveChat_Sessions");
			// The same @p0 is used in both statements of the batch; the client's message holds
			// angle brackets so that the page's encoding can be checked.
			site.Sql("INSERT INTO TorvaLor_LiveChat_Messages (PortalId, SessionId, ClientId, Body) VALUES (0, @p0, @p1, 'Hello <there>');" +
				"INSERT INTO TorvaLor_LiveChat_Messages (PortalId, SessionId, AgentId, Body) VALUES (0, @p0, @p2, 'Hi Nina');", sessionId, clientId, agentId);

			var admin = new PortalClient(site.BaseUrl, "host");
			admin.Get("Default.aspx?tabid=1&ctl=Session&mid=1&SessionId=" + sessionId);
			Assert.Contains("Alice Archer (alice)", admin.Html);
			Assert.Contains("Nina North", admin.Html);
			Assert.Contains("nina@example.com", admin.Html);
			Assert.Contains("Billing", admin.Html);
			Assert.Contains("Where is my bill?", admin.Html);
			// The client's message must appear HTML-encoded and ahead of the agent's reply, which
			// tests both the encoding and the order of the messages.
			Assert.True(admin.Html.IndexOf("Hello &lt;there&gt;") < admin.Html.IndexOf("Hi Nina"));
			Assert.Contains("<div class='message self'>", admin.Html);

			admin.PostBack("ctr1$btnSave", "", new Dictionary<string, string> { ["ctr1$txtNotes"] = "Sent a copy of the bill" });
			// The notes are posted with btnSave and read straight back from the session row.
			Assert.Equal("Sent a copy of the bill", site.Scalar("SELECT Notes FROM TorvaLor_LiveChat_Sessions WHERE SessionId = @p0", sessionId));

			admin.Get("Default.aspx?tabid=1&ctl=Session&mid=1&SessionId=" + sessionId);
			admin.PostBack("ctr1$btnDelete", "");
			Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM TorvaLor_LiveChat_Sessions"));
			// Deleting the session also removes its messages.
			Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM TorvaLor_LiveChat_Messages"));
		}

		[Fact]
		public void EditControlsLeaveTheRecordsOfAnotherPortal()
		{
			// One category is made for each portal, and the INSERT … SELECT gives each of them a
			// closed session whose Notes tell ours from theirs.
			site.Sql("INSERT INTO TorvaLor_LiveChat_Categories (PortalId, Name) VALUES (0, 'Products'), (1, 'Elsewhere');" +
				"INSERT INTO TorvaLor_LiveChat_Clients (PortalId, FirstName, LastName) VALUES (0, 'Nina', 'North');" +
				"INSERT INTO TorvaLor_LiveChat_Sessions (PortalId, CategoryId, ClientId, IsActive, Notes) SELECT PortalId, CategoryId, (SELECT MAX(ClientId) FROM TorvaLor_LiveChat_Clients), 0, " +
				"CASE PortalId WHEN 0 THEN 'ours' ELSE 'theirs' END FROM TorvaLor_LiveChat_Categories;");
			var categoryId = site.Scalar("SELECT CategoryId FROM TorvaLor_LiveChat_Categories WHERE Name = 'Products'");
			var otherCategoryId = site.Scalar("SELECT CategoryId FROM TorvaLor_LiveChat_Categories WHERE Name = 'Elsewhere'").ToString();
			var sessionId = site.Scalar("SELECT SessionId FROM TorvaLor_LiveChat_Sessions WHERE Notes = 'ours'");
			var otherSessionId = site.Scalar("SELECT SessionId FROM TorvaLor_LiveChat_Sessions WHERE Notes = 'theirs'").ToString();
			var admin = new PortalClient(site.BaseUrl, "host");

			admin.Get("Default.aspx?tabid=1&ctl=Category&mid=1&CategoryId=" + categoryId);
			// The hidden category id is overwritten with portal 1's id before the save, and the
			// rename must not reach that row.
			admin.PostBack("ctr1$btnSave", "", new Dictionary<string, string> { ["ctr1$hidCategoryId"] = otherCategoryId, ["ctr1$txtCategoryName"] = "Renamed" });
			// The page is fetched again before each post, because after a save the last Html is
			// the redirect target, not this form.
			admin.Get("Default.aspx?tabid=1&ctl=Category&mid=1&CategoryId=" + categoryId);
			admin.PostBack("ctr1$btnDelete", "", new Dictionary<string, string> { ["ctr1$hidCategoryId"] = otherCategoryId });
			Assert.Equal("Elsewhere", site.Scalar("SELECT Name FROM TorvaLor_LiveChat_Categories WHERE PortalId = 1"));
			// The other portal's category must still exist and still belong to portal 1.
			Assert.Equal(1L, site.Scalar("SELECT PortalId FROM TorvaLor_LiveChat_Categories WHERE CategoryId = @p0", otherCategoryId));

			admin.Get("Default.aspx?tabid=1&ctl=Session&mid=1&SessionId=" + sessionId);
			// The same swap of the hidden id is applied to sessions, for both the notes save and
			// the delete.
			admin.PostBack("ctr1$btnSave", "", new Dictionary<string, string> { ["ctr1$hidSessionId"] = otherSessionId, ["ctr1$txtNotes"] = "changed" });
			admin.Get("Default.aspx?tabid=1&ctl=Session&mid=1&SessionId=" + sessionId);
			admin.PostBack("ctr1$btnDelete", "", new Dictionary<string, string> { ["ctr1$hidSessionId"] = otherSessionId });
			Assert.Equal("theirs", site.Scalar("SELECT Notes FROM TorvaLor_LiveChat_Sessions WHERE PortalId = 1"));
		}
	}
}
