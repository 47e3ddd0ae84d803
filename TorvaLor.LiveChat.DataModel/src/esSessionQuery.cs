/*
 * Base query over the sessions table. Each of its eleven columns appears as an esQueryItem
 * property, its metadata comes from SessionMetadata.Meta(), and QueryItemFromName resolves a
 * column name to its item. SessionQuery derives from it. SessionCollection.Search uses the
 * PortalId property for the portal filter but builds its text filter from a raw column name.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]
	public abstract class esSessionQuery : esDynamicQuery
	{
		/// <summary>
		/// Supplies the shared SessionMetadata instance, which exists once that type has been
		/// initialized.
		/// </summary>
		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return SessionMetadata.Meta(); }
		}
		
		/// <summary>
		/// The switch is case-sensitive: "SessionId" resolves, while "sessionid" returns null, as
		/// does any name outside the eleven listed.
		/// </summary>
		override protected esQueryItem QueryItemFromName(string name)
		{
			switch (name)
			{
				case "PortalId": return this.PortalId;
				case "SessionId": return this.SessionId;
				case "CategoryId": return this.CategoryId;
				case "AgentId": return this.AgentId;
				case "ClientId": return this.ClientId;
				case "IsActive": return this.IsActive;
				case "UrlReferrer": return this.UrlReferrer;
				case "Question": return this.Question;
				case "Notes": return this.Notes;
				case "CreatedDate": return this.CreatedDate;
				case "ModifiedDate": return this.ModifiedDate;

				default: return null;
			}
		}
		
		/// <summary>
		/// A new item is built on every access, so reading q.PortalId twice yields two objects that
		/// name the same column.
		/// </summary>
		public esQueryItem PortalId
		{
			get { return new esQueryItem(this, "PortalId", esSystemType.Int32); }
		}
		
		public esQueryItem SessionId
		{
			get { return new esQueryItem(this, "SessionId", esSystemType.Int32); }
		}
		
		public esQueryItem CategoryId
		{
			get { return new esQueryItem(this, "CategoryId", esSystemType.Int32); }
		}
		
		public esQueryItem AgentId
		{
			get { return new esQueryItem(this, "AgentId", esSystemType.Int32); }
		}
		
		public esQueryItem ClientId
		{
			get { return new esQueryItem(this, "ClientId", esSystemType.Int32); }
		}
		
		/// <summary>
		/// The Boolean type here matches the bit column in SessionMetadata.
		/// </summary>
		public esQueryItem IsActive
		{
			get { return new esQueryItem(this, "IsActive", esSystemType.Boolean); }
		}
		
		public esQueryItem UrlReferrer
		{
			get { return new esQueryItem(this, "UrlReferrer", esSystemType.String); }
		}
		
		public esQueryItem Question
		{
			get { return new esQueryItem(this, "Question", esSystemType.String); }
		}
		
		public esQueryItem Notes
		{
			get { return new esQueryItem(this, "Notes", esSystemType.String); }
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
