/*
 * Describes the UserPortals table for EntitySpaces: each column's position, type, key flag and
 * database default, plus a provider map holding database type names, table name and
 * stored-procedure names. One instance is kept in the static meta field. The static initializer of
 * _esDefault creates it when the type initializes, registers the "esDefault" map and builds that
 * map, so Meta() can hand the instance to esUserPortal. GetProviderMetadata looks up the builder
 * delegate for a map name and returns the map, built once and then cached.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using TorvaLor.LiveChat.DataModel;
#pragma warning disable 1591

namespace TorvaLor.LiveChat.DataModel
{
	[System.SerializableAttribute()]
	public class UserPortalMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// The shared instance returned by Meta(); assigned only inside RegisterDelegateesDefault.
		/// </summary>
		static private UserPortalMetadata meta;
	#region StaticConstructor
		/// <summary>
		/// Map name to builder delegate; only "esDefault" is registered here.
		/// </summary>
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;
		
		protected UserPortalMetadata()
		{
			m_columns = new esColumnMetadataCollection();
			esColumnMetadata m;

			// UserId and PortalId are both flagged as key columns, forming the composite key used
			// by LoadByPrimaryKey and Delete.
			m = new esColumnMetadata("UserId", 0, typeof(System.Int32), esSystemType.Int32);
			m.PropertyName = "UserId";
			m.IsInPrimaryKey = true;
			m.NumericPrecision = 10;
			m_columns.Add(m);

			m = new esColumnMetadata("PortalId", 1, typeof(System.Int32), esSystemType.Int32);
			m.PropertyName = "PortalId";
			m.IsInPrimaryKey = true;
			m.NumericPrecision = 10;
			m_columns.Add(m);

			// Auto-increment but not part of the key, so its value comes from the database.
			m = new esColumnMetadata("UserPortalId", 2, typeof(System.Int32), esSystemType.Int32);
			m.PropertyName = "UserPortalId";
			m.IsAutoIncrement = true;
			m.NumericPrecision = 10;
			m_columns.Add(m);

			m = new esColumnMetadata("CreatedDate", 3, typeof(System.DateTime), esSystemType.DateTime);
			m.PropertyName = "CreatedDate";
			m.HasDefault = true;
			// Default holds SQL text for the database's own default; HasDefault flags that the
			// column has one.
			m.Default = @"(getdate())";
			m_columns.Add(m);

			m = new esColumnMetadata("Authorised", 4, typeof(System.Boolean), esSystemType.Boolean);
			m.PropertyName = "Authorised";
			m.HasDefault = true;
			m.Default = @"((1))";
			m_columns.Add(m);

			m = new esColumnMetadata("IsDeleted", 5, typeof(System.Boolean), esSystemType.Boolean);
			m.PropertyName = "IsDeleted";
			m.HasDefault = true;
			m.Default = @"((0))";
			m_columns.Add(m);

			m = new esColumnMetadata("RefreshRoles", 6, typeof(System.Boolean), esSystemType.Boolean);
			m.PropertyName = "RefreshRoles";
			m.HasDefault = true;
			m.Default = @"((0))";
			m_columns.Add(m);

		}
		#endregion
		
		/// <summary>
		/// Non-null once the type is initialized, because the _esDefault initializer sets it.
		/// </summary>
		static public UserPortalMetadata Meta()
		{
			return meta;
		}

		public Guid DataID
		{
			get { return base.m_dataID; }
		}

		public bool MultiProviderMode
		{
			get { return false; }
		}

		public esColumnMetadataCollection Columns
		{
			get { return base.m_columns; }
		}

	#region ColumnNames
		/// <summary>
		/// Column names and property names are identical for every column here.
		/// </summary>
		public class ColumnNames
		{ 
            public const string UserId = "UserId";
            public const string PortalId = "PortalId";
            public const string UserPortalId = "UserPortalId";
            public const string CreatedDate = "CreatedDate";
            public const string Authorised = "Authorised";
            public const string IsDeleted = "IsDeleted";
            public const string RefreshRoles = "RefreshRoles";
		}
	#endregion
		
	#region PropertyNames
		public class PropertyNames
		{ 
            public const string UserId = "UserId";
            public const string PortalId = "PortalId";
            public const string UserPortalId = "UserPortalId";
            public const string CreatedDate = "CreatedDate";
            public const string Authorised = "Authorised";
            public const string IsDeleted = "IsDeleted";
            public const string RefreshRoles = "RefreshRoles";
		}
	#endregion

		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The Dictionary indexer throws KeyNotFoundException for an unregistered name, so the
			// null branch is reached only if a null delegate was stored.
			MapToMeta map = mapDelegates[mapName];
			
			if (map != null)
				return map(mapName);
			else 
				return null;
		}

	#region MAP esDefault

		/// <summary>
		/// Maps to UserPortals
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(UserPortalMetadata))
			{
                // The lock and the null checks together keep initialization single.
                if (UserPortalMetadata.mapDelegates == null)
                {
                    UserPortalMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }

				if (UserPortalMetadata.meta == null)
				{
					UserPortalMetadata.meta = new UserPortalMetadata();
				}

				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				// Dictionary.Add throws if "esDefault" is already present, so this must run once;
				// it is called only from the static initializer.
				mapDelegates.Add("esDefault", mapMethod);
				// Invoking the builder now builds and caches the provider map before any entity
				// asks for it.
				mapMethod("esDefault");
			}
			return 0;
		}

		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// Builds the map on the first call and returns the cached map on later calls.
			if(!m_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
			
				// Pairs each column with its database type name (int, datetime, bit) and its CLR
				// type.
				meta.AddTypeMap("UserId", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("PortalId", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("UserPortalId", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("CreatedDate", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("Authorised", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("IsDeleted", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("RefreshRoles", new esTypeMap("bit", "System.Boolean"));			
				
				
				
				meta.Source = "UserPortals";
				meta.Destination = "UserPortals";
				
			    // Procedure names used when saving or loading through stored procedures;
			    // esUserPortal reads spLoadByPrimaryKey from here.
			    meta.spInsert = "proc_UserPortalsInsert";				
				meta.spUpdate = "proc_UserPortalsUpdate";		
				meta.spDelete = "proc_UserPortalsDelete";
				meta.spLoadAll = "proc_UserPortalsLoadAll";
				meta.spLoadByPrimaryKey = "proc_UserPortalsLoadByPrimaryKey";
				
	
				m_providerMetadataMaps["esDefault"] = meta;
			}
			
			return m_providerMetadataMaps["esDefault"];
		}

	#endregion
		
		/// <summary>
		/// The static initializer forces registration when the type initializes; the returned 0 is
		/// only a placeholder for the field.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
