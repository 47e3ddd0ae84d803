/*
 * Adds a lookup and a paged search over sessions. Search turns Flexigrid criteria into a
 * SessionQuery that filters by portal, adds one LIKE clause per space-separated word, and sorts by
 * a validated column. GetTotal reuses Search with paging turned off and counts every match. Column
 * names from the criteria are matched case-insensitively against SessionMetadata's columns. The
 * nested packet type converts implicitly to and from the collection for WCF transport.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using System.Data.SqlClient;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
using System.Collections;
using System.ComponentModel.Design.Serialization;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace TorvaLor.LiveChat.DataModel
{
	/// <summary>
	/// Represents a collection of <see cref="Session"/> objects.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType("SessionCollection")]
	[System.Diagnostics.DebuggerDisplay("Count = {Count}")]
    [System.Runtime.Serialization.CollectionDataContractAttribute]
	public class SessionCollection : esSessionCollection, IEnumerable<Session>
	{
        /// <summary>
        /// Find the specified item by primary key
        /// </summary>
        public Session FindByPrimaryKey(int sessionId)
        {
            // Searches only the items already loaded. SingleOrDefault returns null when none match
            // and throws InvalidOperationException if two items share the id.
            return this.SingleOrDefault(e => e.SessionId == sessionId);
        }

        /// <summary>
        /// Sets page number and size to -1 so that Search skips paging and returns every row, then
        /// restores the caller's values. If Search throws, the criteria stay at -1.
        /// </summary>
        public static int GetTotal(FlexigridSearchCriteria searchCriteria)
        {
            int page = searchCriteria.PageNumber;
            int size = searchCriteria.PageSize;

            searchCriteria.PageNumber = -1;
            searchCriteria.PageSize = -1;
            int total = SessionCollection.Search(searchCriteria).Count;

            searchCriteria.PageNumber = page;
            searchCriteria.PageSize = size;

            return total;
        }

        public static List<Session> Search (FlexigridSearchCriteria searchCriteria)
        {
            SessionQuery q = new SessionQuery();

            // Paging applies only when both values are positive. For example, page 2 with size 10
            // fetches the second block of ten, while -1 or 0 loads all matches.
            if (searchCriteria.PageNumber > 0 && searchCriteria.PageSize > 0)
            {
                q.es.PageNumber = searchCriteria.PageNumber;
                q.es.PageSize = searchCriteria.PageSize;
            }

            q.Where(q.PortalId == searchCriteria.PortalId);

            // Throws ArgumentException for a name that is not a session column, before any query
            // runs.
            string queryColumn = GetColumnName(searchCriteria.QueryColumns);

            // Each word narrows the result with AND, so the query "foo bar" requires the column to
            // contain both words. An empty query, or a doubled space, yields an empty word and the
            // pattern "%%", which matches any non-null value.
            foreach (string srch in searchCriteria.Query.Split(' '))
            {
                esQueryItem item = new esQueryItem(q, queryColumn, esSystemType.String);
                q.And(item.Like("%" + srch + "%"));
            }

            // The sort column is validated the same way; SortDirection is passed straight to
            // OrderBy.
            q.OrderBy(GetColumnName(searchCriteria.SortColumn), searchCriteria.SortDirection);

            SessionCollection coll = new SessionCollection();
            coll.Load(q);

            return coll.ToList();
        }

        /// <summary>
        /// Returns the metadata's own spelling of the name, so "sessionid" becomes "SessionId".
        /// </summary>
        private static string GetColumnName(string name)
        {
            foreach (esColumnMetadata column in SessionMetadata.Meta().Columns)
            {
                if (string.Equals(column.Name, name, StringComparison.OrdinalIgnoreCase))
                    return column.Name;
            }

            throw new ArgumentException("Unknown column: " + name);
        }

        [DataContract]
        [KnownType(typeof(Session))]
        public class SessionCollectionWCFPacket : esCollectionWCFPacket<SessionCollection>
        {
            /// <summary>
            /// These implicit conversions let WCF code pass the packet or the collection
            /// interchangeably.
            /// </summary>
            public static implicit operator SessionCollection(SessionCollectionWCFPacket packet)
            {
                return packet.Collection;
            }

            public static implicit operator SessionCollectionWCFPacket(SessionCollection collection)
            {
                return new SessionCollectionWCFPacket {Collection = collection};
            }
        }
	}
}
