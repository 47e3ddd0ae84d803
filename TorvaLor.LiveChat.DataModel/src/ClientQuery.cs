/*
 * Typed EntitySpaces query over client rows. It builds on the column items of its abstract base,
 * names itself to the framework, and converts to and from the library's XML form through explicit
 * casts.
 */
using System;

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]
	[System.Diagnostics.DebuggerDisplay("Query = {Parse()}")]
	public class ClientQuery : esClientQuery
	{
		public ClientQuery()
		{
		}
		
		public ClientQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
		
		protected override string GetQueryName()
		{
			return "ClientQuery";
		}

		// Explicit casts to and from the query's XML form
		public static explicit operator string(ClientQuery query)
		{
			return EntitySpaces.DynamicQuery.esDynamicQuerySerializable.SerializeHelper.ToXml(query);
		}

 		public static explicit operator ClientQuery(string query)
		{
			return (ClientQuery)EntitySpaces.DynamicQuery.esDynamicQuerySerializable.SerializeHelper.FromXml(query, typeof(ClientQuery));
		}
	}
}
