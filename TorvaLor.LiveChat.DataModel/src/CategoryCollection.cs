/*
 * Extends the generated category collection with an in-memory key lookup and a portal-scoped paged
 * search that filters each term with LIKE. It also counts the search's unpaged total, creates a
 * default category for a portal that has none, and orders loaded categories as a depth-first tree.
 * GetTotal reuses Search with paging set aside and then restores the criteria.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Runtime.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable, XmlType("CategoryCollection"), DebuggerDisplay("Count = {Count}"), CollectionDataContract]
	public class CategoryCollection : esCategoryCollection, IEnumerable<Category>, System.Collections.IEnumerable
	{
        /// <summary>
        /// Searches only the loaded items. It returns null when none match and throws if more than
        /// one item has the key, as SingleOrDefault does.
        /// </summary>
        public Category FindByPrimaryKey(int categoryId)
        {
            return this.SingleOrDefault(c => c.CategoryId == categoryId);
        }

		[DataContract, KnownType(typeof(Category))]
		public class CategoryCollectionWCFPacket : esCollectionWCFPacket<CategoryCollection>
		{
			public static implicit operator CategoryCollection(CategoryCollection.CategoryCollectionWCFPacket packet)
			{
				return packet.Collection;
			}

			public static implicit operator CategoryCollection.CategoryCollectionWCFPacket(CategoryCollection collection)
			{
				return new CategoryCollection.CategoryCollectionWCFPacket { Collection = collection };
			}
		}

		/// <summary>
		/// Runs Search with PageNumber and PageSize at -1 and counts the rows returned. The
		/// caller's paging values are then restored, so the same criteria can go on to drive a
		/// paged Search.
		/// </summary>
		public static int GetTotal(FlexigridSearchCriteria searchCriteria)
		{
		    var page = searchCriteria.PageNumber;
		    var count = searchCriteria.PageSize;
		    searchCriteria.PageNumber = -1;
		    searchCriteria.PageSize = -1;
            var total = Search(searchCriteria).Count;
            searchCriteria.PageNumber = page;
            searchCriteria.PageSize = count;

		    return total;

		}

        // initialize the category table if there are no categories for the portal
        public static void Initialize(int portalId)
	    {
            var query = new CategoryQuery();
            query.Where(query.PortalId == portalId);

            var coll = new CategoryCollection();
            // Load returns false when the portal has no category rows, and only then is a single
            // category named General saved.
            if(coll.Load(query) == false)
            {
                var category = new Category {PortalId = portalId, Name = "General"};
                category.Save();
            }
	    }

        public static List<Category> Search(FlexigridSearchCriteria searchCriteria)
        {

            var query = new CategoryQuery
            {
                es =
                {
                    PageNumber = searchCriteria.PageNumber,
                    PageSize = searchCriteria.PageSize
                }
            };

            query.Where(query.PortalId == searchCriteria.PortalId);
            // QueryColumns is matched as a property name. When it is empty or names no column, no
            // term filter is added and only the portal filter applies.
            var searchColumn = string.IsNullOrEmpty(searchCriteria.QueryColumns)
                                   ? null
                                   : CategoryMetadata.Meta().Columns.FindByPropertyName(searchCriteria.QueryColumns);
            // Each space-separated term adds an AND LIKE on the chosen column, so "foo bar" on
            // Name needs both substrings. Consecutive spaces give empty terms, which become '%%'.
            var searchQueries = searchCriteria.Query.Split(' ');
            foreach (var searchTerm in searchQueries)
            {
                if (searchColumn != null)
                {
                    query.And(new esQueryItem(query, searchColumn.Name, esSystemType.String).Like("%" + searchTerm + "%"));
                }
            }

            query.OrderBy(searchCriteria.SortColumn, searchCriteria.SortDirection);

            var coll = new CategoryCollection();
            coll.Load(query);

            return coll.ToList();
        }

        // utility method to help display categories in the correct hierarchical order
        // returns a sorted list of categories
        public List<Category> SortByParentTree()
        {
            var catStack = new List<Category>();

            foreach (var category in this)
            {
                catStack.Add(category);
            }
            catStack = catStack.OrderBy(c => c.Name).ToList();
            // The roots are the categories whose parent is not in the list.
            var result = catStack.FindAll(c => !catStack.Exists(p => p.CategoryId == c.ParentCategoryId));
            // Each category's children go right after it, before the category that follows it is
            // taken, so the tree is listed depth first and each category once.
            for (var i = 0; i < result.Count; i++)
            {
                // Example: A (id 1, no parent), B (id 2, parent 1) and C (id 3, parent 2) give
                // roots [A]. At i=0, B is inserted after A; at i=1, C is inserted after B, giving
                // A, B, C. Siblings keep catStack's name order.
                result.InsertRange(i + 1, catStack.FindAll(c => c.ParentCategoryId == result[i].CategoryId));
            }

            return result;
        }
	}
}
