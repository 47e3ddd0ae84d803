/*
 * Concrete session query; SessionCollection.Search builds it with the parameterless constructor.
 * Explicit casts turn a query into XML text and back through the EntitySpaces serialize helper.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;
using EntitySpaces.DynamicQuery;
using System.Diagnostics;

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]
	[DebuggerDisplay("Query = {Parse()}")]
	public class SessionQuery : esSessionQuery
	{
		public SessionQuery()
		{
		}

		public SessionQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
		
		/// <summary>
		/// Reports the query's name, which matches the class name.
		/// </summary>
		protected override string GetQueryName()
		{
			return "SessionQuery";
		}
		
		public static explicit operator string(SessionQuery query)
		{
			return esSerializable.SerializeHelper.ToXml(query);
		}
		
		public static explicit operator SessionQuery(string query)
		{
			return (SessionQuery)esSerializable.SerializeHelper.FromXml(query, typeof(SessionQuery));
		}
		
	}
}
