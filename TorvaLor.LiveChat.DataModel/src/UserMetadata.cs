/*
 * Describes the Users table to EntitySpaces: fifteen columns with ordinals, types, key, defaults
 * and nullability, plus a provider map of database types, table names and stored procedure names.
 * A static field initializer calls RegisterDelegateesDefault when the type initializes; that
 * creates the one shared instance, registers the esDefault builder and runs it once, so Meta()
 * returns a populated instance. GetProviderMetadata later looks up the builder by map name and
 * returns its cached result.
 */
using System;
using System.Collections.Generic;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]
	public class UserMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Shared instance handed out by Meta(); assigned only inside RegisterDelegateesDefault
		/// under the type lock.
		/// </summary>
		private static UserMetadata meta;
		/// <summary>
		/// Map name to builder delegate, shared by all callers; only esDefault is registered here.
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;

		#region Protected Constructor
		
		/// <summary>
		/// Protected, so instances come from RegisterDelegateesDefault or subclasses. Ordinals run
		/// 0 to 14 in the order columns are added; a new column needs the next ordinal plus
		/// matching entries in ColumnNames, PropertyNames and the type map in esDefault.
		/// </summary>
		protected UserMetadata()
		{
			m_columns = new esColumnMetadataCollection();
			esColumnMetadata c;		
			// UserID is the only key column and is marked auto-increment, so its value comes from
			// the database on insert.
			c = new esColumnMetadata(UserMetadata.ColumnNames.UserID, 0, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = UserMetadata.PropertyNames.UserID;
			c.IsInPrimaryKey = true;
			c.IsAutoIncrement = true;
			c.NumericPrecision = 10;
			m_columns.Add(c);
				
			c = new esColumnMetadata(UserMetadata.ColumnNames.Username, 1, typeof(System.String), esSystemType.String);
			c.PropertyName = UserMetadata.PropertyNames.Username;
			c.CharacterMaxLength = 100;
			m_columns.Add(c);
				
			c = new esColumnMetadata(UserMetadata.ColumnNames.FirstName, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = UserMetadata.PropertyNames.FirstName;
			c.CharacterMaxLength = 50;
			m_columns.Add(c);
				
			c = new esColumnMetadata(UserMetadata.ColumnNames.LastName, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = UserMetadata.PropertyNames.LastName;
			c.CharacterMaxLength = 50;
			m_columns.Add(c);
				
			// HasDefault with Default records the database-side default expression; IsSuperUser,
			// UpdatePassword and IsDeleted carry the same one.
			c = new esColumnMetadata(UserMetadata.ColumnNames.IsSuperUser, 4, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = UserMetadata.PropertyNames.IsSuperUser;
			c.HasDefault = true;
			c.Default = @"((0))";
			m_columns.Add(c);
				
			// IsNullable is set on AffiliateId, Email, LastIPAddress and the four created and
			// modified columns; the other eight do not set it.
			c = new esColumnMetadata(UserMetadata.ColumnNames.AffiliateId, 5, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = UserMetadata.PropertyNames.AffiliateId;
			c.NumericPrecision = 10;
			c.IsNullable = true;
			m_columns.Add(c);
				
			c = new esColumnMetadata(UserMetadata.ColumnNames.Email, 6, typeof(System.String), esSystemType.String);
			c.PropertyName = UserMetadata.PropertyNames.Email;
			c.CharacterMaxLength = 256;
			c.IsNullable = true;
			m_columns.Add(c);
				
			// DisplayName is the only string column that declares a default.
			c = new esColumnMetadata(UserMetadata.ColumnNames.DisplayName, 7, typeof(System.String), esSystemType.String);
			c.PropertyName = UserMetadata.PropertyNames.DisplayName;
			c.CharacterMaxLength = 128;
			c.HasDefault = true;
			c.Default = @"('')";
			m_columns.Add(c);
				
			c = new esColumnMetadata(UserMetadata.ColumnNames.UpdatePassword, 8, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = UserMetadata.PropertyNames.UpdatePassword;
			c.HasDefault = true;
			c.Default = @"((0))";
			m_columns.Add(c);
				
			c = new esColumnMetadata(UserMetadata.ColumnNames.LastIPAddress, 9, typeof(System.String), esSystemType.String);
			c.PropertyName = UserMetadata.PropertyNames.LastIPAddress;
			c.CharacterMaxLength = 50;
			c.IsNullable = true;
			m_columns.Add(c);
				
			c = new esColumnMetadata(UserMetadata.ColumnNames.IsDeleted, 10, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = UserMetadata.PropertyNames.IsDeleted;
			c.HasDefault = true;
			c.Default = @"((0))";
			m_columns.Add(c);
				
			c = new esColumnMetadata(UserMetadata.ColumnNames.CreatedByUserID, 11, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = UserMetadata.PropertyNames.CreatedByUserID;
			c.NumericPrecision = 10;
			c.IsNullable = true;
			m_columns.Add(c);
				
			c = new esColumnMetadata(UserMetadata.ColumnNames.CreatedOnDate, 12, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = UserMetadata.PropertyNames.CreatedOnDate;
			c.IsNullable = true;
			m_columns.Add(c);
				
			c = new esColumnMetadata(UserMetadata.ColumnNames.LastModifiedByUserID, 13, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = UserMetadata.PropertyNames.LastModifiedByUserID;
			c.NumericPrecision = 10;
			c.IsNullable = true;
			m_columns.Add(c);
				
			c = new esColumnMetadata(UserMetadata.ColumnNames.LastModifiedOnDate, 14, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = UserMetadata.PropertyNames.LastModifiedOnDate;
			c.IsNullable = true;
			m_columns.Add(c);
				
		}
		#endregion
		
		/// <summary>
		/// Reading meta here makes the type's static initializers run first, so this returns the
		/// instance built by RegisterDelegateesDefault.
		/// </summary>
		static public UserMetadata Meta()
		{
			return meta;
		}	
		

		/// <summary>
		/// Identifier held by the base class for this metadata instance.
		/// </summary>
		public Guid DataID
		{
			get { return base.m_dataID; }
		}
		
		public bool MultiProviderMode
		{
			get { return false; }
		}
		
		/// <summary>
		/// The collection built in the constructor, one entry per column.
		/// </summary>
		public esColumnMetadataCollection Columns
		{
			get	{ return base.m_columns; }
		}
		
		#region ColumnNames
		/// <summary>
		/// Database column names; these strings are what the query items and the esDefault type map
		/// refer to.
		/// </summary>
		public class ColumnNames
		{ 
			public const string UserID = "UserID";
			public const string Username = "Username";
			public const string FirstName = "FirstName";
			public const string LastName = "LastName";
			public const string IsSuperUser = "IsSuperUser";
			public const string AffiliateId = "AffiliateId";
			public const string Email = "Email";
			public const string DisplayName = "DisplayName";
			public const string UpdatePassword = "UpdatePassword";
			public const string LastIPAddress = "LastIPAddress";
			public const string IsDeleted = "IsDeleted";
			public const string CreatedByUserID = "CreatedByUserID";
			public const string CreatedOnDate = "CreatedOnDate";
			public const string LastModifiedByUserID = "LastModifiedByUserID";
			public const string LastModifiedOnDate = "LastModifiedOnDate";
		}
		#endregion
		
		#region PropertyNames
		/// <summary>
		/// Entity property names set on each column; here they match the column names one for one.
		/// </summary>
		public class PropertyNames
		{
			public const string UserID = "UserID";
			public const string Username = "Username";
			public const string FirstName = "FirstName";
			public const string LastName = "LastName";
			public const string IsSuperUser = "IsSuperUser";
			public const string AffiliateId = "AffiliateId";
			public const string Email = "Email";
			public const string DisplayName = "DisplayName";
			public const string UpdatePassword = "UpdatePassword";
			public const string LastIPAddress = "LastIPAddress";
			public const string IsDeleted = "IsDeleted";
			public const string CreatedByUserID = "CreatedByUserID";
			public const string CreatedOnDate = "CreatedOnDate";
			public const string LastModifiedByUserID = "LastModifiedByUserID";
			public const string LastModifiedOnDate = "LastModifiedOnDate";
		}
		#endregion
		
		/// <summary>
		/// Indexes the dictionary directly, so a name that was never registered throws
		/// KeyNotFoundException instead of reaching the null check; esDefault returns the cached
		/// provider map.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapDelegate = mapDelegates[mapName];

			if (mapDelegate != null)
				return mapDelegate(mapName);
			else
				return null;
		}

		#region MAP esDefault
		
		/// <summary>
		/// Runs once during type initialization, under a lock on the type: creates the dictionary
		/// and shared instance if absent, registers esDefault bound to that instance, then calls it
		/// so the map is built eagerly. Dictionary.Add throws if esDefault is already present, so a
		/// second call would fail. Returns 0 so it can initialize a static field.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// Register the MapDelegate once
			lock (typeof(UserMetadata))
			{
				if (UserMetadata.mapDelegates == null)
				{
					UserMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}

				if (UserMetadata.meta == null)
				{
					UserMetadata.meta = new UserMetadata();
				}

				// The method is static, so the delegate is bound to meta; the cache it fills lives
				// on the shared instance.
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				mapDelegate("esDefault");
			}
			return 0;
		}		

		/// <summary>
		/// Builds the provider map on first call and caches it in m_providerMetadataMaps; later
		/// calls return the cached map. It checks for mapName but stores and reads under the fixed
		/// key esDefault, which agree because it is registered only under that name.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!m_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();


				// Each entry pairs a column name with its database type and .NET type; names must
				// match ColumnNames exactly or the column has no mapping.
				meta.AddTypeMap("UserID", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("Username", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("FirstName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("LastName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("IsSuperUser", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("AffiliateId", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("Email", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("DisplayName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("UpdatePassword", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("LastIPAddress", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("IsDeleted", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("CreatedByUserID", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("CreatedOnDate", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("LastModifiedByUserID", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("LastModifiedOnDate", new esTypeMap("datetime", "System.DateTime"));			
				// Source is the table read from and Destination the table written to; both are
				// Users.
				meta.Source = "Users";
				meta.Destination = "Users";
				
				// Stored procedure names the provider can use for insert, update, delete, load-all
				// and load-by-key.
				meta.spInsert = "proc_UsersInsert";				
				meta.spUpdate = "proc_UsersUpdate";		
				meta.spDelete = "proc_UsersDelete";
				meta.spLoadAll = "proc_UsersLoadAll";
				meta.spLoadByPrimaryKey = "proc_UsersLoadByPrimaryKey";
				
				this.m_providerMetadataMaps["esDefault"] = meta;
			}

			return this.m_providerMetadataMaps["esDefault"];
		}

		#endregion
		
		/// <summary>
		/// Exists to run RegisterDelegateesDefault when the type initializes; the returned value is
		/// kept only to have something to assign.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
