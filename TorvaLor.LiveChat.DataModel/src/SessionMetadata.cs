/*
 * Gives EntitySpaces the description of the chat sessions table: eleven columns with ordinals 0 to
 * 10, an auto-increment SessionId key, SQL Server type maps, the table name and the CRUD stored
 * procedure names. During type initialization a static field runs RegisterDelegateesDefault, which
 * builds the one shared instance and registers its esDefault builder. esSessionQuery and
 * SessionCollection reach this data through Meta(), and SessionCollection.GetColumnName walks
 * Columns to validate search and sort names. GetProviderMetadata finds the builder by map name,
 * and the builder caches its result so later calls reuse it.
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
	public class SessionMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Lone instance, created under lock during type initialization and returned by Meta().
		/// </summary>
		private static SessionMetadata meta;

		/// <summary>
		/// Keyed by map name; only "esDefault" is added, so other names have no entry.
		/// </summary>
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;

		/// <summary>
		/// The order of columns here sets each ordinal. Keep a new column in step with esDefault,
		/// esSessionQuery and the nested name classes.
		/// </summary>
		protected SessionMetadata()
		{

			m_columns = new esColumnMetadataCollection();

			esColumnMetadata c;

			c = new esColumnMetadata("PortalId",0, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "PortalId"; c.NumericPrecision = 10; c.IsNullable = true;
			m_columns.Add(c);

			c = new esColumnMetadata("SessionId",1, typeof(System.Int32), esSystemType.Int32);
			// IsAutoIncrement marks the key as generated by the database.
			c.PropertyName = "SessionId"; c.IsInPrimaryKey = true; c.IsAutoIncrement = true; c.NumericPrecision = 10;
			m_columns.Add(c);

			c = new esColumnMetadata("CategoryId",2, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "CategoryId"; c.NumericPrecision = 10; c.IsNullable = true;
			m_columns.Add(c);

			c = new esColumnMetadata("AgentId",3, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "AgentId"; c.NumericPrecision = 10; c.IsNullable = true;
			m_columns.Add(c);

			c = new esColumnMetadata("ClientId",4, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "ClientId"; c.NumericPrecision = 10; c.IsNullable = true;
			m_columns.Add(c);

			c = new esColumnMetadata("IsActive",5, typeof(System.Boolean), esSystemType.Boolean);
			// IsActive, CreatedDate and ModifiedDate are not nullable and carry SQL defaults:
			// ((1)) for IsActive and getdate() for the two dates.
			c.PropertyName = "IsActive"; c.Default = @"((1))"; c.HasDefault = true;
			m_columns.Add(c);

			c = new esColumnMetadata("UrlReferrer",6, typeof(System.String), esSystemType.String);
			c.PropertyName = "UrlReferrer"; c.CharacterMaxLength = 512; c.IsNullable = true;
			m_columns.Add(c);

			c = new esColumnMetadata("Question",7, typeof(System.String), esSystemType.String);
			c.PropertyName = "Question"; c.CharacterMaxLength = 1073741823; c.IsNullable = true;
			m_columns.Add(c);

			c = new esColumnMetadata("Notes",8, typeof(System.String), esSystemType.String);
			c.PropertyName = "Notes"; c.CharacterMaxLength = 1073741823; c.IsNullable = true;
			m_columns.Add(c);

			c = new esColumnMetadata("CreatedDate",9, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = "CreatedDate"; c.Default = @"(getdate())"; c.HasDefault = true;
			m_columns.Add(c);

			c = new esColumnMetadata("ModifiedDate",10, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = "ModifiedDate"; c.Default = @"(getdate())"; c.HasDefault = true;
			m_columns.Add(c);

		}
		
		static public SessionMetadata Meta()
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
			// Indexing the dictionary throws KeyNotFoundException for any name but "esDefault", so
			// the else branch returns null only for a stored null delegate.
			esMetadata.MapToMeta mapMethod = SessionMetadata.mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
		
		/// <summary>
		/// The lock on typeof(SessionMetadata) serializes setup. The builder is called right after
		/// it is added, so the provider map exists before any query asks for it. A repeat call
		/// would fail in Dictionary.Add on the existing "esDefault" key.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			lock (typeof(SessionMetadata))
			{
				if (SessionMetadata.mapDelegates == null)
				{
					SessionMetadata.mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
				}

				if (SessionMetadata.meta == null)
				{
					SessionMetadata.meta = new SessionMetadata();
				}

				esMetadata.MapToMeta mapMethod = new esMetadata.MapToMeta(SessionMetadata.meta.esDefault);

				SessionMetadata.mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}
		
		#region MapDelegates
	
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// The first call for a map name builds and stores the type maps; each later call goes
			// straight to the cached entry.
			if (!m_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
	
				// Each entry pairs a property with its SQL Server type and its CLR type; for
				// example, IsActive maps bit to System.Boolean.
				meta.AddTypeMap("PortalId", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("SessionId", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("CategoryId", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("AgentId", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("ClientId", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("IsActive", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("UrlReferrer", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Question", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Notes", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CreatedDate", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("ModifiedDate", new esTypeMap("datetime", "System.DateTime"));			
				
				
				 
				// Reads and writes use the same sessions table.
				meta.Source = "TorvaLor_LiveChat_Sessions";
				meta.Destination = "TorvaLor_LiveChat_Sessions";
				
				// Inserts, updates, deletes and loads go through these stored procedures.
				meta.spInsert = "proc_TorvaLor_LiveChat_SessionsInsert";				
				meta.spUpdate = "proc_TorvaLor_LiveChat_SessionsUpdate";		
				meta.spDelete = "proc_TorvaLor_LiveChat_SessionsDelete";
				meta.spLoadAll = "proc_TorvaLor_LiveChat_SessionsLoadAll";
				meta.spLoadByPrimaryKey = "proc_TorvaLor_LiveChat_SessionsLoadByPrimaryKey";
				
				this.m_providerMetadataMaps["esDefault"] = meta;
			}

			return this.m_providerMetadataMaps["esDefault"];
		}
		
		#endregion
		
		/// <summary>
		/// Declared after meta and mapDelegates, which have no initializers, so the registration
		/// call finds both null and creates them. The value kept is always 0.
		/// </summary>
		static private int _esDefault = SessionMetadata.RegisterDelegateesDefault();

		/// <summary>
		/// Constant names for building queries and reading rows; column and property names are the
		/// same for every session field.
		/// </summary>
		public class ColumnNames
		{
			public const string PortalId = "PortalId";
			public const string SessionId = "SessionId";
			public const string CategoryId = "CategoryId";
			public const string AgentId = "AgentId";
			public const string ClientId = "ClientId";
			public const string IsActive = "IsActive";
			public const string UrlReferrer = "UrlReferrer";
			public const string Question = "Question";
			public const string Notes = "Notes";
			public const string CreatedDate = "CreatedDate";
			public const string ModifiedDate = "ModifiedDate";
		}

		public class PropertyNames
		{
			public const string PortalId = "PortalId";
			public const string SessionId = "SessionId";
			public const string CategoryId = "CategoryId";
			public const string AgentId = "AgentId";
			public const string ClientId = "ClientId";
			public const string IsActive = "IsActive";
			public const string UrlReferrer = "UrlReferrer";
			public const string Question = "Question";
			public const string Notes = "Notes";
			public const string CreatedDate = "CreatedDate";
			public const string ModifiedDate = "ModifiedDate";
		}
	}
}
