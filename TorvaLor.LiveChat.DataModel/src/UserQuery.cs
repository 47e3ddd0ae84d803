/*
 * Builds typed column references for queries on the User table. Each column property returns a new
 * esQueryItem bound to this query, carrying the column name from UserMetadata and its
 * esSystemType. QueryItemFromName maps a column-name string to the same properties. UserQuery adds
 * a constructor that sets a join alias, plus explicit conversions that turn a query into XML text
 * and back.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
using TorvaLor.LiveChat.DataModel;


namespace TorvaLor.LiveChat.DataModel
{
	/// <summary>
	/// Encapsulates the 'User' table
	/// </summary>

	[Serializable]
	abstract public class esUserQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return UserMetadata.Meta(); }
		}
		
		/// <summary>
		/// The switch on string is exact and case-sensitive. For example, "Email" returns the Email
		/// item, while "email" or an unknown name returns null.
		/// </summary>
		override protected esQueryItem QueryItemFromName(string name)
        {	
			switch(name)
			{
				case "UserID": return this.UserID;
				case "Username": return this.Username;
				case "FirstName": return this.FirstName;
				case "LastName": return this.LastName;
				case "IsSuperUser": return this.IsSuperUser;
				case "AffiliateId": return this.AffiliateId;
				case "Email": return this.Email;
				case "DisplayName": return this.DisplayName;
				case "UpdatePassword": return this.UpdatePassword;
				case "LastIPAddress": return this.LastIPAddress;
				case "IsDeleted": return this.IsDeleted;
				case "CreatedByUserID": return this.CreatedByUserID;
				case "CreatedOnDate": return this.CreatedOnDate;
				case "LastModifiedByUserID": return this.LastModifiedByUserID;
				case "LastModifiedOnDate": return this.LastModifiedOnDate;
				default: return null;
			}
		}
		
		/// <summary>
		/// A read never returns a cached item; two reads of UserID give two items with the same
		/// column name and Int32 type.
		/// </summary>
		public esQueryItem UserID
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.UserID, esSystemType.Int32); }
		}
		
		public esQueryItem Username
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.Username, esSystemType.String); }
		}
		
		public esQueryItem FirstName
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.FirstName, esSystemType.String); }
		}
		
		public esQueryItem LastName
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.LastName, esSystemType.String); }
		}
		
		public esQueryItem IsSuperUser
		{
			// IsSuperUser, UpdatePassword and IsDeleted are the Boolean columns. Filters on them
			// should compare against bool values.
			get { return new esQueryItem(this, UserMetadata.ColumnNames.IsSuperUser, esSystemType.Boolean); }
		}
		
		public esQueryItem AffiliateId
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.AffiliateId, esSystemType.Int32); }
		}
		
		public esQueryItem Email
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.Email, esSystemType.String); }
		}
		
		public esQueryItem DisplayName
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.DisplayName, esSystemType.String); }
		}
		
		public esQueryItem UpdatePassword
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.UpdatePassword, esSystemType.Boolean); }
		}
		
		public esQueryItem LastIPAddress
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.LastIPAddress, esSystemType.String); }
		}
		
		public esQueryItem IsDeleted
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.IsDeleted, esSystemType.Boolean); }
		}
		
		/// <summary>
		/// CreatedByUserID and LastModifiedByUserID are Int32, while their date companions below
		/// are typed DateTime.
		/// </summary>
		public esQueryItem CreatedByUserID
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.CreatedByUserID, esSystemType.Int32); }
		}
		
		public esQueryItem CreatedOnDate
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.CreatedOnDate, esSystemType.DateTime); }
		}
		
		public esQueryItem LastModifiedByUserID
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.LastModifiedByUserID, esSystemType.Int32); }
		}
		
		public esQueryItem LastModifiedOnDate
		{
			get { return new esQueryItem(this, UserMetadata.ColumnNames.LastModifiedOnDate, esSystemType.DateTime); }
		}
		
	}

	[Serializable]
	[System.Diagnostics.DebuggerDisplay("Query = {Parse()}")]
	public class UserQuery : esUserQuery
	{
		public UserQuery(){}
		
		/// <summary>
		/// The alias is stored in es.JoinAlias and should be set before the query takes part in a
		/// join.
		/// </summary>
		public UserQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}

		/// <summary>
		/// This fixed name identifies the query type to the base class.
		/// </summary>
		protected override string GetQueryName()
		{
			return "UserQuery";
		}
		
		#region Explicit Operators - Query to/from string
		///<summary>
		///Allows a UserQuery instance to be output as a string in a debugger watch.
		///</summary>
		public static explicit operator string(UserQuery query)
		{
			// The query is serialized to XML text, which a debugger watch can show.
			return UserQuery.SerializeHelper.ToXml(query);
		}
		///<summary>
		///Converts a string produced by the string operator back into a UserQuery.
		///</summary>
		public static explicit operator UserQuery(string query)
		{
			// FromXml is told to build a UserQuery, and its result is cast back, so this undoes
			// the string operator above.
			return (UserQuery)UserQuery.SerializeHelper.FromXml(query, typeof(UserQuery));
		}
		#endregion Explicit Operators - Query to/from string


	}
}
