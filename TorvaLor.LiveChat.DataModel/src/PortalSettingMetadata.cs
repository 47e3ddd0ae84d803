/*
 * Describes the portal settings table to EntitySpaces: five columns, a composite primary key of
 * PortalId and SettingName, SQL Server type maps, the table name and the stored procedure names. A
 * static field initializer runs RegisterDelegateesDefault during type initialization. That call
 * creates the one shared instance returned by Meta() and registers its esDefault builder under the
 * key "esDefault". GetProviderMetadata looks the builder up by map name and calls it, and
 * esDefault builds the provider map once and then caches it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.Common;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]
	public class PortalSettingMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Shared instance, created once by RegisterDelegateesDefault and handed out by Meta().
		/// </summary>
		private static PortalSettingMetadata meta;

		/// <summary>
		/// Maps a map name to its builder delegate; registration adds only "esDefault".
		/// </summary>
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;

		/// <summary>
		/// Protected, so instances come only from RegisterDelegateesDefault or from subclasses. The
		/// ordinals 0 to 4 fix each column's position.
		/// </summary>
		protected PortalSettingMetadata()
		{

			m_columns = new esColumnMetadataCollection();

			esColumnMetadata c;

			c = new esColumnMetadata("PortalId",0, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "PortalId"; c.IsInPrimaryKey = true; c.NumericPrecision = 10;
			m_columns.Add(c);

			c = new esColumnMetadata("SettingName",1, typeof(System.String), esSystemType.String);
			c.PropertyName = "SettingName"; c.IsInPrimaryKey = true; c.CharacterMaxLength = 50;
			m_columns.Add(c);

			c = new esColumnMetadata("SettingValue",2, typeof(System.String), esSystemType.String);
			c.PropertyName = "SettingValue"; c.CharacterMaxLength = 2000; c.IsNullable = true;
			m_columns.Add(c);

			c = new esColumnMetadata("CreatedDate",3, typeof(System.DateTime), esSystemType.DateTime);
			// Default holds the SQL Server expression getdate(), and HasDefault marks the column
			// as filled by the database when no value is given.
			c.PropertyName = "CreatedDate"; c.Default = @"(getdate())"; c.HasDefault = true; c.IsNullable = true;
			m_columns.Add(c);

			c = new esColumnMetadata("ModifiedDate",4, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = "ModifiedDate"; c.Default = @"(getdate())"; c.HasDefault = true; c.IsNullable = true;
			m_columns.Add(c);

		}
		
		static public PortalSettingMetadata Meta()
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
			get	{ return base.m_columns; }
		}
		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The dictionary indexer throws KeyNotFoundException for any name other than
			// "esDefault", so the null branch is reached only when a null delegate was stored.
			esMetadata.MapToMeta mapMethod = PortalSettingMetadata.mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
		
		/// <summary>
		/// Runs under a lock on the type object and creates the dictionary and the singleton if
		/// they are absent. It then registers the builder and calls it at once, so the map is
		/// cached up front. A second call would throw from Dictionary.Add on the duplicate
		/// "esDefault" key.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			lock (typeof(PortalSettingMetadata))
			{
				if (PortalSettingMetadata.mapDelegates == null)
				{
					PortalSettingMetadata.mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
				}

				if (PortalSettingMetadata.meta == null)
				{
					PortalSettingMetadata.meta = new PortalSettingMetadata();
				}

				esMetadata.MapToMeta mapMethod = new esMetadata.MapToMeta(PortalSettingMetadata.meta.esDefault);

				PortalSettingMetadata.mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}
		
		#region MapDelegates
	
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// Builds the map on the first call; later calls return the cached entry.
			if (!m_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
	
				meta.AddTypeMap("PortalId", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("SettingName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("SettingValue", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CreatedDate", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("ModifiedDate", new esTypeMap("datetime", "System.DateTime"));			
				
				
				 
				// Source and Destination name the same table, so reads and writes both target it.
				// The sp names give the procedures for insert, update, delete, load-all and
				// load-by-key.
				meta.Source = "TorvaLor_LiveChat_PortalSettings";
				meta.Destination = "TorvaLor_LiveChat_PortalSettings";
				
				meta.spInsert = "proc_TorvaLor_LiveChat_PortalSettingsInsert";				
				meta.spUpdate = "proc_TorvaLor_LiveChat_PortalSettingsUpdate";		
				meta.spDelete = "proc_TorvaLor_LiveChat_PortalSettingsDelete";
				meta.spLoadAll = "proc_TorvaLor_LiveChat_PortalSettingsLoadAll";
				meta.spLoadByPrimaryKey = "proc_TorvaLor_LiveChat_PortalSettingsLoadByPrimaryKey";
				
								
				this.m_providerMetadataMaps["esDefault"] = meta;
			}

			return this.m_providerMetadataMaps["esDefault"];
		}
		
		#endregion
		
		/// <summary>
		/// Exists to run RegisterDelegateesDefault during type initialization; the stored value is
		/// always 0.
		/// </summary>
		static private int _esDefault = PortalSettingMetadata.RegisterDelegateesDefault();

		/// <summary>
		/// Database column names and entity property names are identical for every column here.
		/// </summary>
		public class ColumnNames
		{
			public const string PortalId = "PortalId";
			public const string SettingName = "SettingName";
			public const string SettingValue = "SettingValue";
			public const string CreatedDate = "CreatedDate";
			public const string ModifiedDate = "ModifiedDate";
		}

		public class PropertyNames
		{
			public const string PortalId = "PortalId";
			public const string SettingName = "SettingName";
			public const string SettingValue = "SettingValue";
			public const string CreatedDate = "CreatedDate";
			public const string ModifiedDate = "ModifiedDate";
		}
	}
}
