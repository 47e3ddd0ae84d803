/*
 * Calls the three grid handlers as the host user and checks their JSON output: a rows array
 * holding a cell array per row, plus a total count. Grid builds the query from page number, page
 * size (rp), search text, query column, sort column and order, always for portal 0, and Cells
 * picks one cell from each row. The tests fix column content, paging, searching and portal
 * filtering, and check that quotes and backslashes in names come back intact.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Site
{
	[Collection("Site")]
	public class GridHandlerTests
	{
		private const string Module = "DesktopModules/TorvaLor-LiveSupport/";
		private readonly SiteFixture site;
		private readonly PortalClient admin;

		public GridHandlerTests(SiteFixture site)
		{
			this.site = site;
			site.Reset();
			admin = new PortalClient(site.BaseUrl, "host");
		}

		private JObject Grid(string handler, int page, int pageSize, string query, string queryColumn, string sortName, string sortOrder)
		{
			// Values are joined without encoding, so callers pass only text without URL-special
			// characters.
			return JObject.Parse(admin.Get(Module + handler + "?PortalId=0&page=" + page + "&rp=" + pageSize + "&query=" + query
				+ "&qtype=" + queryColumn + "&sortname=" + sortName + "&sortorder=" + sortOrder));
		}

		private static string[] Cells(JObject grid, int cell)
		{
			return grid["rows"].Select(r => (string)r["cell"][cell]).ToArray();
		}

		[Fact]
		public void AgentsGridListsNameCreatedDateAndLoginState()
		{
			// The portal 1 row is filtered out, so the total is 3 although four rows exist; cell 2
			// shows the login state as text.
			site.Sql("INSERT INTO TorvaLor_LiveChat_Agents (PortalId, UserId, IsLoggedIn) VALUES (0, 2, 1), (0, 3, 0), (0, 4, 0), (1, 2, 0)");
			// Descending by first name, page 1 of size 2 takes two of the three agents and page 2
			// holds the remaining one.
			var page = Grid("AgentHandler.ashx", 1, 2, "", "u.FirstName", "u.FirstName", "desc");
			Assert.Equal(new[] { "Vera Visitor", "Bob Baker" }, Cells(page, 0));
			Assert.Equal(new[] { "Logged out", "Logged out" }, Cells(page, 2));
			Assert.Equal(3, (int)page["total"]);
			Assert.Equal(new[] { "Alice Archer" }, Cells(Grid("AgentHandler.ashx", 2, 2, "", "u.FirstName", "u.FirstName", "desc"), 0));
			// The sort uses the agent table alias a; cell 1 is the created date and must not be
			// empty.
			var search = Grid("AgentHandler.ashx", 1, 10, "Arch", "u.LastName", "a.CreatedDate", "asc");
			Assert.Equal(new[] { "Alice Archer" }, Cells(search, 0));
			Assert.Equal("Logged in", Cells(search, 2).Single());
			Assert.False(string.IsNullOrEmpty(Cells(search, 1).Single()));
		}

		[Fact]
		public void CategoriesGridListsNameAndFullPath()
		{
			site.Sql("INSERT INTO TorvaLor_LiveChat_Categories (PortalId, CategoryId, ParentCategoryId, Name) VALUES (0, 1, NULL, 'Products'), (0, 2, 1, 'Shipping'), (0, 3, 2, 'Tracking'), (0, 4, NULL, 'Billing'), (1, 5, NULL, 'Elsewhere')");
			// Cell 0 is the name and cell 1 the path through the parents joined with ' > '; the
			// portal 1 category is left out of the total of 4.
			var page = Grid("CategoryHandler.ashx", 1, 3, "", "Name", "Name", "asc");
			Assert.Equal(new[] { "Billing", "Products", "Shipping" }, Cells(page, 0));
			Assert.Equal("Products > Shipping", Cells(page, 1)[2]);
			Assert.Equal(4, (int)page["total"]);
			// 'ack' matches inside 'Tracking', so the search matches substrings, and the path
			// still lists the ancestors.
			var search = Grid("CategoryHandler.ashx", 1, 10, "ack", "Name", "Name", "desc");
			Assert.Equal(new[] { "Products > Shipping > Tracking" }, Cells(search, 1));
			Assert.Equal(1, (int)search["total"]);
		}

		[Fact]
		public void SessionsGridListsCreatedClosedAgentAndState()
		{
			site.Sql("INSERT INTO TorvaLor_LiveChat_Agents (PortalId, AgentId, UserId) VALUES (0, 1, 2);" +
				"INSERT INTO TorvaLor_LiveChat_Sessions (PortalId, AgentId, IsActive, Question, CreatedDate) VALUES " +
				"(0, 1, 0, 'refund is late', '2026-01-01 10:00:00.000'), (0, NULL, 1, 'late delivery', '2026-01-02 10:00:00.000'), (0, 1, 1, 'refund please', '2026-01-03 10:00:00.000'), (1, NULL, 1, 'late', '2026-01-04 10:00:00.000')");
			// Newest first, the top two portal-0 sessions are open. The one without an agent shows
			// a single space as the agent name, and cell 1 is empty for open sessions.
			var page = Grid("SessionHandler.ashx", 1, 2, "", "Question", "CreatedDate", "desc");
			Assert.Equal(new[] { "Alice Archer", " " }, Cells(page, 2));
			Assert.Equal(new[] { "Open", "Open" }, Cells(page, 3));
			Assert.Equal(new[] { "", "" }, Cells(page, 1));
			Assert.Equal(3, (int)page["total"]);
			// Lowercase 'question' is accepted as the query column; ascending by date the closed
			// session comes first and is the only one with cell 1 filled.
			var search = Grid("SessionHandler.ashx", 1, 10, "late", "question", "CreatedDate", "asc");
			Assert.Equal(new[] { "Closed", "Open" }, Cells(search, 3));
			Assert.NotEqual("", Cells(search, 1)[0]);
			Assert.Equal(2, (int)search["total"]);
		}

		[Fact]
		public void GridsKeepQuotesAndBackslashesInNames()
		{
			site.Sql("UPDATE Users SET LastName = 'Ba\"k\\er' WHERE UserID = 3;" +
				"INSERT INTO TorvaLor_LiveChat_Agents (PortalId, AgentId, UserId) VALUES (0, 1, 3);" +
				"INSERT INTO TorvaLor_LiveChat_Sessions (PortalId, AgentId, IsActive, Question) VALUES (0, 1, 1, 'bill');" +
				"INSERT INTO TorvaLor_LiveChat_Categories (PortalId, Name) VALUES (0, 'The \"B\\C\" desk')");
			// The last name is restored in finally, so later tests on the shared site see the
			// original value even when an assertion fails.
			try
			{
				// Each grid must return the raw quote and backslash, so the handlers' JSON
				// escaping has to round-trip through the parser.
				Assert.Equal("Bob Ba\"k\\er", Cells(Grid("AgentHandler.ashx", 1, 10, "", "u.FirstName", "u.FirstName", "asc"), 0).Single());
				Assert.Equal("Bob Ba\"k\\er", Cells(Grid("SessionHandler.ashx", 1, 10, "", "Question", "CreatedDate", "asc"), 2).Single());
				Assert.Equal("The \"B\\C\" desk", Cells(Grid("CategoryHandler.ashx", 1, 10, "", "Name", "Name", "asc"), 0).Single());
			}
			finally
			{
				site.Sql("UPDATE Users SET LastName = 'Baker' WHERE UserID = 3");
			}
		}
	}
}
