/*
 * Describes the categories table to the EntitySpaces runtime: its six columns with their ordinals,
 * types and constraints, the SQL type map, the source and destination table, and the stored
 * procedures for insert, update, delete, load-all and load-by-key. One instance is built during
 * static initialization. The _esDefault field initializer calls RegisterDelegateesDefault, which
 * creates the instance, registers the esDefault map builder and runs it once. Callers reach the
 * instance through Meta() and request provider data through GetProviderMetadata, which dispatches
 * to the registered builder by map name.
 */
#region Using directives

using System;
using System.Collections.Generic;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

#endregion

namespace TorvaLor.LiveChat.DataModel
{
	/// <summary>
	/// Column, type and stored-procedure map for the TorvaLor_LiveChat_Categories table, built once
	/// and shared as a single static instance.
	/// </summary>
	[Serializable]
	public class CategoryMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// The one shared instance. It is assigned inside RegisterDelegateesDefault, and reading it
		/// from Meta() triggers the static initialization that assigns it.
		/// </summary>
		private static CategoryMetadata meta;
		/// <summary>
		/// Maps a map name to its builder delegate. Only esDefault is added here, and
		/// Dictionary.Add would throw if the same name were added a second time.
		/// </summary>
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;
		
		/// <summary>
		/// Protected, so the instance held in meta comes from RegisterDelegateesDefault. Ordinals
		/// run 0 to 5 in table order. CategoryId is the auto-increment primary key and
		/// ParentCategoryId is the only nullable column. Name holds at most 50 characters, and both
		/// dates carry a server-side getdate() default.
		/// </summary>
		protected CategoryMetadata()
		{

			m_columns = new esColumnMetadataCollection();

			esColumnMetadata c;
		
			c = new esColumnMetadata(ColumnNames.PortalId, 0, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.PortalId;
			c.NumericPrecision = 10;
			m_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.CategoryId, 1, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.CategoryId;
			c.IsInPrimaryKey = true;
			c.IsAutoIncrement = true;
			c.NumericPrecision = 10;
			m_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.ParentCategoryId, 2, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.ParentCategoryId;
			c.NumericPrecision = 10;
			c.IsNullable = true;
			m_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.Name, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.Name;
			c.CharacterMaxLength = 50;
			m_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.CreatedDate, 4, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = PropertyNames.CreatedDate;
			c.HasDefault = true;
			c.Default = @"(getdate())";
			m_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.ModifiedDate, 5, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = PropertyNames.ModifiedDate;
			c.HasDefault = true;
			c.Default = @"(getdate())";
			m_columns.Add(c);
			

		}
		
		public static CategoryMetadata Meta()
		{
			return meta;
		}	
		
		public Guid DataID
		{
			get { return base.m_dataID; }
		}

		/// <summary>
		/// Always false: a single provider map serves every connection.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false;	}
		}

		public esColumnMetadataCollection Columns
		{
			get	{ return base.m_columns; }
		}
		
	#region ColumnNames
		/// <summary>
		/// Database column names; the entity accessors pass these to read and write stored values.
		/// </summary>
		public class ColumnNames
		{ 
			public const string PortalId = "PortalId";
			public const string CategoryId = "CategoryId";
			public const string ParentCategoryId = "ParentCategoryId";
			public const string Name = "Name";
			public const string CreatedDate = "CreatedDate";
			public const string ModifiedDate = "ModifiedDate";
		}
	#endregion
		
	#region PropertyNames
		/// <summary>
		/// Entity property names, used by property-name lookups; each one here equals its column
		/// name.
		/// </summary>
		public class PropertyNames
		{ 
			public const string PortalId = "PortalId";
			public const string CategoryId = "CategoryId";
			public const string ParentCategoryId = "ParentCategoryId";
			public const string Name = "Name";
			public const string CreatedDate = "CreatedDate";
			public const string ModifiedDate = "ModifiedDate";
		}
	#endregion
		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// An unknown map name throws KeyNotFoundException at this lookup; the null test only
			// covers a key stored with a null delegate.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		#region MAP esDefault
		
		/// <summary>
		/// Called once, from the _esDefault initializer during type initialization. The null checks
		/// keep any dictionary or instance that already exists. The final call builds the esDefault
		/// map immediately rather than on first request. It returns 0 only so it can initialize a
		/// static field.
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(CategoryMetadata))
			{
                if(CategoryMetadata.mapDelegates == null)
                {
                    CategoryMetadata.mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
                }

                if (CategoryMetadata.meta == null)
                {
                    CategoryMetadata.meta = new CategoryMetadata();
                }

                MapToMeta mapMethod = new MapToMeta(meta.esDefault);
                mapDelegates.Add("esDefault", mapMethod);
                mapMethod("esDefault");
            }
			return 0;
		}

		/// <summary>
		/// Builds the provider map on the first call and caches it in m_providerMetadataMaps under
		/// esDefault, the only name registered, so later calls return the cached object unchanged.
		/// Each type map pairs a column with its SQL type and its .NET type.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if (!base.m_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				

				meta.AddTypeMap("PortalId", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("CategoryId", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("ParentCategoryId", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("Name", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CreatedDate", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("ModifiedDate", new esTypeMap("datetime", "System.DateTime"));			
				
				
				
				meta.Source = "TorvaLor_LiveChat_Categories";
				meta.Destination = "TorvaLor_LiveChat_Categories";
				
				meta.spInsert = "proc_TorvaLor_LiveChat_CategoriesInsert";				
				meta.spUpdate = "proc_TorvaLor_LiveChat_CategoriesUpdate";		
				meta.spDelete = "proc_TorvaLor_LiveChat_CategoriesDelete";
				meta.spLoadAll = "proc_TorvaLor_LiveChat_CategoriesLoadAll";
				meta.spLoadByPrimaryKey = "proc_TorvaLor_LiveChat_CategoriesLoadByPrimaryKey";
				
				base.m_providerMetadataMaps["esDefault"] = meta;
			}

			return base.m_providerMetadataMaps["esDefault"];
		}

		/// <summary>
		/// Makes RegisterDelegateesDefault run as part of the type's static initialization, before
		/// Meta() can return the instance.
		/// </summary>
		private static int _esDefault = RegisterDelegateesDefault();

		#endregion
	}
}
