/*
 * Concrete dynamic query over the agent columns defined in esAgentQuery. Explicit casts turn a
 * query into an XML string and back through the EntitySpaces serialize helper.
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
	public class AgentQuery : esAgentQuery
	{
		public AgentQuery()
		{
		}

		/// <summary>
		/// The alias names this query when it is joined to another query.
		/// </summary>
		public AgentQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
		
		protected override string GetQueryName()
		{
			return "AgentQuery";
		}

		public static explicit operator string(AgentQuery query)
		{
			return esSerializable.SerializeHelper.ToXml(query);
		}
		
		public static explicit operator AgentQuery(string query)
		{
			return (AgentQuery)esSerializable.SerializeHelper.FromXml(query, typeof(AgentQuery));
		}
		
	}
}
