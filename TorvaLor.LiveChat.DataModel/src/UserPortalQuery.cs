/*
 * Concrete query over user-portal rows, with a default constructor, an alias constructor for
 * joins, a fixed query name, and explicit casts that serialize a query to XML and read it back
 * through the library's serialize helper.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]
	[System.Diagnostics.DebuggerDisplay("Query = {Parse()}")]
	public class UserPortalQuery : esUserPortalQuery
	{
		public UserPortalQuery()
		{

		}
	
		/// <summary>
		/// The alias distinguishes this query's table when it appears in a join.
		/// </summary>
		public UserPortalQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}

		protected override string GetQueryName()
		{
			return "UserPortalQuery";
		}

		#region Explicit Casts
		public static explicit operator string(UserPortalQuery query)
		{
			return esDynamicQuerySerializable.SerializeHelper.ToXml(query);
		}

		public static explicit operator UserPortalQuery(string query)
		{
			return (UserPortalQuery)esDynamicQuerySerializable.SerializeHelper.FromXml(query, typeof(UserPortalQuery));
		}
		#endregion
		
	}
}
