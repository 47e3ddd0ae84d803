/*
 * Base user-portal query that ties the query to user-portal metadata and exposes a query item for
 * each of UserId, PortalId, UserPortalId, CreatedDate, Authorised, IsDeleted and RefreshRoles.
 * Callers use these typed properties in Where clauses, and the framework reaches them by name
 * through QueryItemFromName.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]
	public abstract class esUserPortalQuery : esDynamicQuery
	{	
		override protected IMetadata Meta
		{
			get { return UserPortalMetadata.Meta(); }
		}

		/// <summary>
		/// Exact, case-sensitive match on the column name; any other string returns null.
		/// </summary>
		override protected esQueryItem QueryItemFromName(string name)
		{
			switch (name)
			{
				case "UserId": return this.UserId;
				case "PortalId": return this.PortalId;
				case "UserPortalId": return this.UserPortalId;
				case "CreatedDate": return this.CreatedDate;
				case "Authorised": return this.Authorised;
				case "IsDeleted": return this.IsDeleted;
				case "RefreshRoles": return this.RefreshRoles;
				default: return null;
			}
		}		

		/// <summary>
		/// Each read creates a fresh item bound to this query; the three flag columns below are
		/// typed Boolean.
		/// </summary>
		public esQueryItem UserId
		{
			get { return new esQueryItem(this, UserPortalMetadata.ColumnNames.UserId, esSystemType.Int32); }
		}
		
		public esQueryItem PortalId
		{
			get { return new esQueryItem(this, UserPortalMetadata.ColumnNames.PortalId, esSystemType.Int32); }
		}
		
		public esQueryItem UserPortalId
		{
			get { return new esQueryItem(this, UserPortalMetadata.ColumnNames.UserPortalId, esSystemType.Int32); }
		}
		
		public esQueryItem CreatedDate
		{
			get { return new esQueryItem(this, UserPortalMetadata.ColumnNames.CreatedDate, esSystemType.DateTime); }
		}

		public esQueryItem Authorised
		{
			get { return new esQueryItem(this, UserPortalMetadata.ColumnNames.Authorised, esSystemType.Boolean); }
		}
		
		public esQueryItem IsDeleted
		{
			get { return new esQueryItem(this, UserPortalMetadata.ColumnNames.IsDeleted, esSystemType.Boolean); }
		}
		
		public esQueryItem RefreshRoles
		{
			get { return new esQueryItem(this, UserPortalMetadata.ColumnNames.RefreshRoles, esSystemType.Boolean); }
		}
	}
}
