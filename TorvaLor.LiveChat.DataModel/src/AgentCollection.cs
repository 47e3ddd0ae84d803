/*
 * Reads and updates agent rows through EntitySpaces dynamic queries. AgentIsAvailable and
 * RemoveAllInactive each build one filtered AgentQuery and load it into a fresh collection. Search
 * joins agents to users, filters by portal and by every word of the grid's text in one column,
 * sorts, and pages. GetTotal runs that same Search with paging set to -1 to count every match.
 * GetColumn turns the grid's prefixed column names into query items for both searches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]
	[System.Runtime.Serialization.CollectionDataContract]
	[System.Diagnostics.DebuggerDisplay("Count = {Count}")]
	[System.Xml.Serialization.XmlType("AgentCollection")]
	public class AgentCollection : esAgentCollection, IEnumerable<Agent>
	{
        /// <summary>
        /// True when at least one agent of the portal is logged in; the matching rows are loaded
        /// and counted in memory rather than counted by the database.
        /// </summary>
        public static bool AgentIsAvailable(int portalId)
        {
            var query = new AgentQuery();
            query.Where(query.PortalId == portalId);
            query.Where(query.IsLoggedIn == true);

            var coll = new AgentCollection();
            coll.Load(query);

            return coll.Count > 0;
        }

        public static int GetTotal(FlexigridSearchCriteria searchCriteria)
        {
            var currentPage = searchCriteria.PageNumber;
            var currentPageSize = searchCriteria.PageSize;
            // Search copies these two values into the query's paging, so they are set to -1 for
            // the count and put back afterwards, leaving the caller's criteria as they were.
            searchCriteria.PageNumber = -1;
            searchCriteria.PageSize = -1;
            var result = Search(searchCriteria).Count;
            searchCriteria.PageNumber = currentPage;
            searchCriteria.PageSize = currentPageSize;
            return result;
        }

        public static void RemoveAllInactive(int seconds)
        {
            // Agents whose ModifiedDate is older than now minus the given seconds count as
            // inactive, e.g. seconds = 300 at 12:10:00 gives a cutoff of 12:05:00; the comparison
            // uses local time.
            var activeDate = DateTime.Now.AddSeconds(-seconds);
            var query = new AgentQuery();
            query.Where(query.ModifiedDate < activeDate);
            var coll = new AgentCollection();
            if (coll.Load(query))
                foreach (var agent in coll)
                    agent.IsLoggedIn = false;
            // Inactive agents are only marked as logged out, not deleted.
            coll.Save();
        }

        public static List<Agent> Search(FlexigridSearchCriteria searchCriteria)
        {
            // The aliases "a" and "u" match the prefixes GetColumn expects in the grid's column
            // names.
            var a = new AgentQuery("a");
            var u = new UserQuery("u");

            a.es.PageNumber = searchCriteria.PageNumber;
            a.es.PageSize = searchCriteria.PageSize;

            // Returns the user's first and last name alongside every agent column.
            a.Select(u.FirstName, u.LastName, a);
            a.InnerJoin(u).On(u.UserID == a.UserId);
            a.Where(a.PortalId == searchCriteria.PortalId);
            // Query must not be null; each space-separated word must appear in the search column,
            // e.g. "ann lee" adds Like '%ann%' AND Like '%lee%'; a double space yields an empty
            // word, which becomes '%%'.
            var items = searchCriteria.Query.Split(' ');
            var searchColumn = GetColumn(searchCriteria.QueryColumns, a, u);
            foreach (var item in items)
                a.And(searchColumn.Like("%" + item + "%"));
            var sortColumn = GetColumn(searchCriteria.SortColumn, a, u);
            // Any direction other than Descending sorts ascending.
            a.OrderBy(searchCriteria.SortDirection == esOrderByDirection.Descending ? sortColumn.Descending : sortColumn.Ascending);

            var coll = new AgentCollection();
            coll.Load(a);

            return coll.ToList();
        }

        /// <summary>
        /// The grid's "a.Column" or "u.Column" name as that column of the agent or user query;
        /// matching ignores case, and an unknown name throws.
        /// </summary>
        private static esQueryItem GetColumn(string name, AgentQuery a, UserQuery u)
        {
            // Columns are built as string-typed query items whatever their real type; agent names
            // are tried before user names, and the prefixes keep the two sets apart.
            foreach (esColumnMetadata column in AgentMetadata.Meta().Columns)
                if (string.Equals("a." + column.Name, name, StringComparison.OrdinalIgnoreCase))
                    return new esQueryItem(a, column.Name, esSystemType.String);
            foreach (esColumnMetadata column in UserMetadata.Meta().Columns)
                if (string.Equals("u." + column.Name, name, StringComparison.OrdinalIgnoreCase))
                    return new esQueryItem(u, column.Name, esSystemType.String);

            throw new ArgumentException("Unknown column: " + name);
        }

        public AgentCollection()
        {
        }

        /// <summary>
        /// Searches only the already loaded entities: null when none match, and SingleOrDefault
        /// throws when more than one does.
        /// </summary>
        public Agent FindByPrimaryKey(Int32 agentId)
        {
            return this.SingleOrDefault(e => e.AgentId == agentId);
        }

        #region IEnumerable<Agent> Members

        /// <summary>
        /// Wraps the collection for WCF transfer; the implicit conversions let a collection and its
        /// packet stand in for each other.
        /// </summary>
        [System.Runtime.Serialization.DataContract]
        [System.Runtime.Serialization.KnownType(typeof(Agent))]
        public class AgentCollectionWCFPacket : EntitySpaces.Core.esCollectionWCFPacket<AgentCollection>
        {
            public static implicit operator AgentCollection(AgentCollectionWCFPacket packet) { return packet.Collection; }
            public static implicit operator AgentCollectionWCFPacket(AgentCollection collection) { return new AgentCollectionWCFPacket() { Collection = collection }; }
        }

        #endregion
    }
}
