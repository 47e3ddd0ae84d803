/*
 * Tests the live-chat data-model classes against a fresh SQLite file per test. xUnit builds a new
 * class instance for each test, so the database field starts every test with empty tables, and
 * Dispose deletes the file. Tests save entities through EntitySpaces and seed user rows with raw
 * SQL through the database's Execute. They then check the static search, paging and lookup
 * helpers. Criteria builds search input for portal 0, and AddCategory saves a category with an
 * optional parent and portal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using EntitySpaces.DynamicQuery;
using TorvaLor.LiveChat.DataModel;
using Xunit;

namespace Tests.DataModel
{
	public class DataModelTests : IDisposable
	{
		/// <summary>
		/// Its constructor redirects the shared connection, so it has to run before any entity is
		/// saved.
		/// </summary>
		private readonly DataModelDatabase database = new DataModelDatabase();

		public void Dispose()
		{
			database.Dispose();
		}

		/// <summary>
		/// page and pageSize default to -1, which these searches treat as no paging: every matching
		/// row comes back.
		/// </summary>
		private static FlexigridSearchCriteria Criteria(string query, string queryColumns, string sortColumn, esOrderByDirection direction, int page = -1, int pageSize = -1)
		{
			return new FlexigridSearchCriteria { PortalId = 0, Query = query, QueryColumns = queryColumns, SortColumn = sortColumn, SortDirection = direction, PageNumber = page, PageSize = pageSize };
		}

		private static Category AddCategory(string name, Category parent = null, int portalId = 0)
		{
			// The parent's generated id is copied, so a parent must be saved before its children.
			var category = new Category { PortalId = portalId, Name = name, ParentCategoryId = parent == null ? null : parent.CategoryId };
			category.Save();
			return category;
		}

		[Fact]
		public void PortalSettingSetInsertsThenUpdates()
		{
			Assert.Null(PortalSetting.Get(0, "WelcomeMessage"));
			PortalSetting.Set(0, "WelcomeMessage", "Hello");
			PortalSetting.Set(0, "WelcomeMessage", "Hi there");
			PortalSetting.Set(1, "WelcomeMessage", "Other portal");
			Assert.Equal("Hi there", PortalSetting.Get(0, "WelcomeMessage"));
			Assert.Equal("Other portal", PortalSetting.Get(1, "WelcomeMessage"));
			var all = new PortalSettingCollection();
			all.LoadAll();
			// Two rows only: the second Set on portal 0 updated the existing row rather than
			// inserting one, and portal 1 got its own row.
			Assert.Equal(2, all.Count);
		}

		[Fact]
		public void CategoryInitializeMakesGeneralOnlyOnce()
		{
			// The second call adds nothing, so exactly one default category exists afterwards.
			CategoryCollection.Initialize(0);
			CategoryCollection.Initialize(0);
			var general = Assert.Single(CategoryCollection.Search(Criteria("", null, "Name", esOrderByDirection.Ascending)));
			Assert.Equal("General", general.Name);
			Assert.NotNull(general.CreatedDate);
		}

		[Fact]
		public void CategorySearchPagesSortsAndMatchesEveryTerm()
		{
			foreach (var name in new[] { "Billing", "Sales", "Billing refunds", "Support", "Late billing refunds" })
				AddCategory(name);
			// Same name on portal 1, which portal-0 searches must leave out; the total below stays
			// 5.
			AddCategory("Billing", portalId: 1);

			// Descending, the five names run Support, Sales, Late billing refunds, Billing
			// refunds, Billing, and page 1 of size 2 takes the first two.
			var page = CategoryCollection.Search(Criteria("", null, "Name", esOrderByDirection.Descending, 1, 2));
			Assert.Equal(new[] { "Support", "Sales" }, page.Select(c => c.Name));
			// Ascending gives Billing, Billing refunds, Late billing refunds, Sales, Support, so
			// page 2 of size 2 is the third and fourth names.
			var second = Criteria("", null, "Name", esOrderByDirection.Ascending, 2, 2);
			Assert.Equal(new[] { "Late billing refunds", "Sales" }, CategoryCollection.Search(second).Select(c => c.Name));
			// GetTotal ignores paging and counts all five portal-0 rows, and it leaves the
			// criteria's PageNumber unchanged.
			Assert.Equal(5, CategoryCollection.GetTotal(second));
			Assert.Equal(2, second.PageNumber);

			// Every term must appear in the column, in any order, and letter case is ignored:
			// 'billing' matches both 'Billing refunds' and 'Late billing refunds'.
			var matches = CategoryCollection.Search(Criteria("refunds billing", "Name", "Name", esOrderByDirection.Ascending));
			Assert.Equal(new[] { "Billing refunds", "Late billing refunds" }, matches.Select(c => c.Name));
			// For categories an unknown query column is not an error: the filter is dropped and
			// all five rows return.
			Assert.Equal(5, CategoryCollection.Search(Criteria("refunds", "NoSuchProperty", "Name", esOrderByDirection.Ascending)).Count);
		}

		[Fact]
		public void CategoryTreeHelpersFollowTheParents()
		{
			// A current HttpContext is put in place before the tree helpers run.
			HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(new StringWriter()));
			var products = AddCategory("Products");
			var shipping = AddCategory("Shipping", products);
			var tracking = AddCategory("Tracking", shipping);
			AddCategory("Returns", products);
			var sales = AddCategory("Sales");
			var billing = AddCategory("Billing", sales);
			AddCategory("Adjustments", billing);

			var all = new CategoryCollection();
			all.LoadAll();
			// Each root is followed depth-first by its descendants. Children are ordered by name,
			// so Returns comes before Shipping although it was added later.
			Assert.Equal(new[] { "Products", "Returns", "Shipping", "Tracking", "Sales", "Billing", "Adjustments" }, all.SortByParentTree().Select(c => c.Name));
			// Tracking sits two levels below a root and gets eight non-breaking spaces before its
			// name, while a root such as Sales gets none.
			Assert.Equal("\u00a0\u00a0\u00a0\u00a0\u00a0\u00a0\u00a0\u00a0Tracking", tracking.GetTreeName());
			Assert.Equal("Sales", sales.GetTreeName());
			Assert.Equal("Products > Shipping > Tracking", tracking.GetFullPath());
			// The parent chain is followed upward, so a grandparent counts; a category is not its
			// own child, and a null id matches nothing.
			Assert.True(tracking.IsChildCategoryOf(products.CategoryId));
			Assert.False(products.IsChildCategoryOf(tracking.CategoryId));
			Assert.False(tracking.IsChildCategoryOf(tracking.CategoryId));
			Assert.False(tracking.IsChildCategoryOf(null));
		}

		[Fact]
		public void ClientCreateStoresNullForAnonymousAndIsFoundByEmail()
		{
			// A userId of -1 marks an anonymous visitor and is stored as a null UserId, while 7 is
			// kept as given.
			var visitor = Client.Create(0, -1, "Anna", "Smith", "anna@example.com", "127.0.0.1");
			Client.Create(0, 7, "Bob", "Jones", "bob@example.com", "127.0.0.2");

			var found = Client.FindByEmail("anna@example.com");
			Assert.Equal(visitor.ClientId, found.ClientId);
			Assert.Null(found.UserId);
			Assert.Equal("127.0.0.1", found.Ip);
			Assert.Equal(7, Client.FindByEmail("bob@example.com").UserId);
			// An unknown email gives null rather than throwing.
			Assert.Null(Client.FindByEmail("nobody@example.com"));
		}

		[Fact]
		public void MessagesAreAddedFoundByBodyAndReadAfterAnId()
		{
			// The messages are spread over two sessions and two portals, so the lookups below must
			// filter on both. The third argument becomes AgentId, as the check on the second
			// message shows.
			Message.AddMessage(0, 1, null, 5, "first");
			Message.AddMessage(0, 1, 3, null, "second");
			Message.AddMessage(0, 2, null, 6, "other session");
			Message.AddMessage(1, 1, null, 7, "other portal");

			Assert.True(Message.ExistsByBody(0, 1, "second"));
			Assert.False(Message.ExistsByBody(0, 2, "second"));
			// An id of 0 returns the whole session in id order. Passing a message's own id returns
			// only later messages, and the last id gives an empty list.
			var messages = MessageCollection.GetMessagesAfterMessageId(0, 1, 0);
			Assert.Equal(new[] { "first", "second" }, messages.Select(m => m.Body));
			Assert.NotNull(messages[0].CreatedDate);
			var after = MessageCollection.GetMessagesAfterMessageId(0, 1, messages[0].MessageId.Value);
			Assert.Equal(3, Assert.Single(after).AgentId);
			Assert.Empty(MessageCollection.GetMessagesAfterMessageId(0, 1, messages[1].MessageId.Value));
		}

		[Fact]
		public void AgentsAreAvailableWhileLoggedInAndActive()
		{
			// With no agent rows nobody is available.
			Assert.False(AgentCollection.AgentIsAvailable(0));
			var agent = new Agent { PortalId = 0, UserId = 2 };
			agent.Save();
			// A new agent is saved logged out and does not count as available until IsLoggedIn is
			// set.
			Assert.False(agent.IsLoggedIn);
			Assert.False(AgentCollection.AgentIsAvailable(0));

			agent.IsLoggedIn = true;
			agent.Save();
			Assert.True(AgentCollection.AgentIsAvailable(0));
			Assert.False(AgentCollection.AgentIsAvailable(1));

			// Removal depends on ModifiedDate: a row just saved is within 90 seconds and stays,
			// but once it is backdated to 91 seconds ago the next call leaves no available agent.
			AgentCollection.RemoveAllInactive(90);
			Assert.True(AgentCollection.AgentIsAvailable(0));
			agent.ModifiedDate = DateTime.Now.AddSeconds(-91);
			agent.Save();
			AgentCollection.RemoveAllInactive(90);
			Assert.False(AgentCollection.AgentIsAvailable(0));
		}

		[Fact]
		public void AgentSearchJoinsUsersAndMatchesTheTextCondition()
		{
			// The search joins Users under alias u, so query and sort columns are given with that
			// prefix.
			database.Execute("INSERT INTO Users (UserID, Username, FirstName, LastName, DisplayName) VALUES (2, 'alice', 'Alice', 'Archer', 'Alice A'), (3, 'bob', 'Bob', 'Baker', 'Bob B'), (4, 'carol', 'Carol', 'Archer', 'Carol A');");
			foreach (var userId in new[] { 2, 3, 4 })
				new Agent { PortalId = 0, UserId = userId }.Save();
			new Agent { PortalId = 1, UserId = 2 }.Save();
			// UserId 99 has no Users row, and the later total of three shows the join drops it;
			// the portal 1 agent is filtered out as well.
			new Agent { PortalId = 0, UserId = 99 }.Save();

			// 'Arch' matches the last name of users 2 and 4, and descending by first name puts
			// user 4 first; UpToUserByUserId gives the joined user row.
			var archers = AgentCollection.Search(Criteria("Arch", "u.LastName", "u.FirstName", esOrderByDirection.Descending));
			Assert.Equal(new[] { 4, 2 }, archers.Select(a => a.UserId.Value));
			Assert.Equal("Carol", archers[0].UpToUserByUserId.FirstName);
			var firstPage = Criteria("", "u.LastName", "u.FirstName", esOrderByDirection.Ascending, 1, 2);
			// Ascending by first name gives users 2, 3 and 4; page 1 of size 2 keeps the first
			// two, while GetTotal counts all three.
			Assert.Equal(new[] { 2, 3 }, AgentCollection.Search(firstPage).Select(a => a.UserId.Value));
			Assert.Equal(3, AgentCollection.GetTotal(firstPage));
			Assert.Equal(2, firstPage.PageSize);
		}

		[Fact]
		public void SessionSearchMatchesTermsInAKnownColumnOnly()
		{
			foreach (var question in new[] { "refund is late", "late delivery", "refund please" })
				new Session { PortalId = 0, Question = question }.Save();

			// Column names are matched regardless of case here ('question', 'sessionid'), and both
			// terms must appear, which only the first question satisfies; new sessions come back
			// active.
			var matches = SessionCollection.Search(Criteria("late refund", "question", "sessionid", esOrderByDirection.Ascending));
			Assert.Equal("refund is late", Assert.Single(matches).Question);
			Assert.True(matches[0].IsActive);
			Assert.Equal(3, SessionCollection.GetTotal(Criteria("", "Question", "CreatedDate", esOrderByDirection.Descending, 1, 1)));
			// Unlike the category search, an unknown column here throws ArgumentException.
			Assert.Throws<ArgumentException>(() => SessionCollection.Search(Criteria("late", "NoSuchColumn", "SessionId", esOrderByDirection.Ascending)));
		}

		[Fact]
		public void ShortNamesOfAnEmptyLastNameHaveNoInitial()
		{
			database.Execute("INSERT INTO Users (UserID, Username, FirstName, LastName, DisplayName) VALUES (5, 'dana', 'Dana', '', 'Dana');");
			var agent = new Agent { PortalId = 0, UserId = 5 };
			agent.Save();
			// With an empty last name the short name keeps its trailing space, and an agent with
			// no user row gives just the space.
			Assert.Equal("Dana ", new AgentInfo(agent).ShortName);
			Assert.Equal(" ", new AgentInfo(new Agent { PortalId = 0 }).ShortName);
			var client = Client.Create(0, -1, "Anna", "", "anna@example.com", "127.0.0.1");
			Message.AddMessage(0, 4, null, client.ClientId, "hello");
			// The sender name of a client message follows the same pattern.
			Assert.Equal("Anna ", new MessageInfo(MessageCollection.GetMessagesAfterMessageId(0, 4, 0).Single()).Name);
		}

		[Fact]
		public void SessionStateLastMessageIdIsTheLastMessagesOrTheGivenId()
		{
			Message.AddMessage(0, 4, null, 1, "hello");
			Message.AddMessage(0, 4, null, 1, "again");
			var messages = MessageCollection.GetMessagesAfterMessageId(0, 4, 0).Select(m => new MessageInfo(m)).ToList();
			// With messages, LastMessageId is the id of the last one; with an empty list it falls
			// back to the id given as the third argument, here 4.
			Assert.Equal(messages[1].MessageId, new SessionState(messages, 4, 0).LastMessageId);
			Assert.Equal(4, new SessionState(new List<MessageInfo>(), 4, 4).LastMessageId);
		}
	}
}
