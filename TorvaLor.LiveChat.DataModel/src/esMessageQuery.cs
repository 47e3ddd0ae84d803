/*
 * Base message query that ties the query to message metadata and exposes one query item per
 * message column: PortalId, MessageId, SessionId, AgentId, ClientId, Body and CreatedDate.
 * QueryItemFromName lets the framework resolve a column by its name string, and the typed
 * properties are what callers combine in Where clauses.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]
	public abstract class esMessageQuery : esDynamicQuery
	{	
		override protected IMetadata Meta
		{
			get { return MessageMetadata.Meta(); }
		}

		/// <summary>
		/// Case-sensitive match on the column name; any name not in the list returns null.
		/// </summary>
		override protected esQueryItem QueryItemFromName(string name)
		{
			switch (name)
			{
				case "PortalId": return this.PortalId;
				case "MessageId": return this.MessageId;
				case "SessionId": return this.SessionId;
				case "AgentId": return this.AgentId;
				case "ClientId": return this.ClientId;
				case "Body": return this.Body;
				case "CreatedDate": return this.CreatedDate;
				default: return null;
			}
		}		

		/// <summary>
		/// Each access builds a new item bound to this query, so expressions such as PortalId ==
		/// portalId inside Where add a filter to this query.
		/// </summary>
		public esQueryItem PortalId
		{
			get { return new esQueryItem(this, MessageMetadata.ColumnNames.PortalId, esSystemType.Int32); }
		}
		
		public esQueryItem MessageId
		{
			get { return new esQueryItem(this, MessageMetadata.ColumnNames.MessageId, esSystemType.Int32); }
		}
		
		public esQueryItem SessionId
		{
			get { return new esQueryItem(this, MessageMetadata.ColumnNames.SessionId, esSystemType.Int32); }
		}
		
		public esQueryItem AgentId
		{
			get { return new esQueryItem(this, MessageMetadata.ColumnNames.AgentId, esSystemType.Int32); }
		}
		
		public esQueryItem ClientId
		{
			get { return new esQueryItem(this, MessageMetadata.ColumnNames.ClientId, esSystemType.Int32); }
		}
		
		public esQueryItem Body
		{
			// Body is typed as String; the others are Int32 apart from CreatedDate.
			get { return new esQueryItem(this, MessageMetadata.ColumnNames.Body, esSystemType.String); }
		}
		
		public esQueryItem CreatedDate
		{
			get { return new esQueryItem(this, MessageMetadata.ColumnNames.CreatedDate, esSystemType.DateTime); }
		}
	}
}
