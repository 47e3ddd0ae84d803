/*
 * Base agent query that exposes each agent column as an esQueryItem for building filters and
 * sorts, and takes its column description from AgentMetadata.Meta(). QueryItemFromName maps a
 * column-name string to the matching property, so a column can be chosen at run time.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]
	public abstract class esAgentQuery : esDynamicQuery
	{
		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return AgentMetadata.Meta(); }
		}
		
		/// <summary>
		/// Names must match exactly, including case; an unknown name yields null instead of
		/// throwing.
		/// </summary>
		override protected esQueryItem QueryItemFromName(string name)
		{
			switch (name)
			{
				case "PortalId": return this.PortalId;
				case "AgentId": return this.AgentId;
				case "UserId": return this.UserId;
				case "IsLoggedIn": return this.IsLoggedIn;
				case "CreatedDate": return this.CreatedDate;
				case "ModifiedDate": return this.ModifiedDate;

				default: return null;
			}
		}
		
		/// <summary>
		/// Each getter returns a new item bound to this query, typed with the column's EntitySpaces
		/// type.
		/// </summary>
		public esQueryItem PortalId
		{
			get { return new esQueryItem(this, "PortalId", esSystemType.Int32); }
		}
		
		public esQueryItem AgentId
		{
			get { return new esQueryItem(this, "AgentId", esSystemType.Int32); }
		}
		
		public esQueryItem UserId
		{
			get { return new esQueryItem(this, "UserId", esSystemType.Int32); }
		}
		
		public esQueryItem IsLoggedIn
		{
			get { return new esQueryItem(this, "IsLoggedIn", esSystemType.Boolean); }
		}
		
		public esQueryItem CreatedDate
		{
			get { return new esQueryItem(this, "CreatedDate", esSystemType.DateTime); }
		}
		
		public esQueryItem ModifiedDate
		{
			get { return new esQueryItem(this, "ModifiedDate", esSystemType.DateTime); }
		}
		
		
	}
}
