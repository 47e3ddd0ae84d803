/*
 * A concrete category query with an aliased constructor for joins, the name the framework uses for
 * it, and explicit conversions to and from the query's XML form.
 */
using System;
using System.Diagnostics;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace TorvaLor.LiveChat.DataModel
{
	[ Serializable, DebuggerDisplay("Query = {Parse()}")]
	public class CategoryQuery : esCategoryQuery
	{
		public CategoryQuery()
		{
		}

		/// <summary>
		/// The alias names this query when it is joined into another query.
		/// </summary>
		public CategoryQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}

		protected override string GetQueryName()
		{
			return "CategoryQuery";
		}
		 
		public static explicit operator string(CategoryQuery query)
		{
			return EntitySpaces.DynamicQuery.esDynamicQuerySerializable.SerializeHelper.ToXml(query);
		}
		 
		public static explicit operator CategoryQuery(string query)
		{
			return (CategoryQuery)EntitySpaces.DynamicQuery.esDynamicQuerySerializable.SerializeHelper.FromXml(query, typeof(CategoryQuery));
		}		
	}
}
