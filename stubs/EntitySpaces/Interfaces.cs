// Stand-in for the EntitySpaces ORM (EntitySpaces.Interfaces): configuration, connections and
// metadata, only as far as the data model and the module call them. It always runs SQLite through
// Mono.Data.Sqlite, whatever provider and database version a connection names.
using System;
using System.Collections;
using System.Collections.Generic;
using EntitySpaces.DynamicQuery;

namespace EntitySpaces.Interfaces
{
	public enum esSqlAccessType { DynamicSQL, StoredProcedure }

	/// <summary>One named connection; the connection string is a Mono.Data.Sqlite one.</summary>
	public class esConnectionElement
	{
		public string Name { get; set; }
		public string ConnectionString { get; set; }
		public string Provider { get; set; }
		public string ProviderClass { get; set; }
		public esSqlAccessType SqlAccessType { get; set; }
		public string ProviderMetadataKey { get; set; }
		public string DatabaseVersion { get; set; }
	}

	/// <summary>The connections registered at run time and the name of the default one.</summary>
	public class esConfigSettings
	{
		private static readonly esConfigSettings connectionInfo = new esConfigSettings();

		public static esConfigSettings ConnectionInfo { get { return connectionInfo; } }

		public string Default { get; set; }

		public List<esConnectionElement> Connections { get; } = new List<esConnectionElement>();

		internal esConnectionElement Find(string name)
		{
			lock (Connections)
			{
				return Connections.Find(c => c.Name == (name ?? Default));
			}
		}
	}

	public interface IDataProviderFactory
	{
	}

	/// <summary>The factory the application registers; data access refuses to run without one.</summary>
	public static class esProviderFactory
	{
		public static IDataProviderFactory Factory { get; set; }
	}

	/// <summary>The connection an entity, collection or query uses, by name; null means the default.</summary>
	public class esConnection
	{
		public string Name { get; set; }

		public esSqlAccessType SqlAccessType
		{
			get { return Element.SqlAccessType; }
		}

		internal string ProviderMetadataKey
		{
			get { return Element.ProviderMetadataKey ?? "esDefault"; }
		}

		internal esConnectionElement Element
		{
			get
			{
				var element = esConfigSettings.ConnectionInfo.Find(Name);
				if (element == null)
					throw new InvalidOperationException("No EntitySpaces connection named '" + (Name ?? esConfigSettings.ConnectionInfo.Default) + "' is registered");
				return element;
			}
		}
	}

	public class esColumnMetadata
	{
		public esColumnMetadata(string name, int ordinal, Type type, DynamicQuery.esSystemType esType)
		{
			Name = name;
			Ordinal = ordinal;
			Type = type;
		}

		public string Name { get; private set; }
		public int Ordinal { get; private set; }
		public Type Type { get; private set; }
		public string PropertyName { get; set; }
		public bool IsInPrimaryKey { get; set; }
		public bool IsAutoIncrement { get; set; }
		public bool IsNullable { get; set; }
		public bool HasDefault { get; set; }
		public string Default { get; set; }
		public long CharacterMaxLength { get; set; }
		public int NumericPrecision { get; set; }
	}

	public class esColumnMetadataCollection : IEnumerable<esColumnMetadata>
	{
		private readonly List<esColumnMetadata> columns = new List<esColumnMetadata>();

		public void Add(esColumnMetadata column)
		{
			columns.Add(column);
		}

		public esColumnMetadata FindByPropertyName(string propertyName)
		{
			return columns.Find(c => c.PropertyName == propertyName);
		}

		internal esColumnMetadata FindByColumnName(string columnName)
		{
			return columns.Find(c => string.Equals(c.Name, columnName, StringComparison.OrdinalIgnoreCase));
		}

		public IEnumerator<esColumnMetadata> GetEnumerator()
		{
			return columns.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public interface IMetadata
	{
		esColumnMetadataCollection Columns { get; }
		Guid DataID { get; }
		bool MultiProviderMode { get; }
		esProviderSpecificMetadata GetProviderMetadata(string mapName);
	}

	/// <summary>Base of the generated metadata classes: the columns and the provider maps.</summary>
	[Serializable]
	public class esMetadata
	{
		public delegate esProviderSpecificMetadata MapToMeta(string mapName);

		protected esColumnMetadataCollection m_columns;
		protected Guid m_dataID = Guid.NewGuid();
		protected Dictionary<string, esProviderSpecificMetadata> m_providerMetadataMaps = new Dictionary<string, esProviderSpecificMetadata>();

		/// <summary>The column types, for metadata classes that do not import EntitySpaces.DynamicQuery.</summary>
		protected static class esSystemType
		{
			public const DynamicQuery.esSystemType Boolean = DynamicQuery.esSystemType.Boolean;
			public const DynamicQuery.esSystemType DateTime = DynamicQuery.esSystemType.DateTime;
			public const DynamicQuery.esSystemType Int32 = DynamicQuery.esSystemType.Int32;
			public const DynamicQuery.esSystemType String = DynamicQuery.esSystemType.String;
		}
	}

	public class esTypeMap
	{
		public esTypeMap(string sqlType, string netType)
		{
			SqlType = sqlType;
			NetType = netType;
		}

		public string SqlType { get; private set; }
		public string NetType { get; private set; }
	}

	/// <summary>Table names (Source to read, Destination to write), type maps and procedure names.</summary>
	public class esProviderSpecificMetadata
	{
		private readonly Dictionary<string, esTypeMap> typeMaps = new Dictionary<string, esTypeMap>();

		public string Source { get; set; }
		public string Destination { get; set; }
		public string spInsert { get; set; }
		public string spUpdate { get; set; }
		public string spDelete { get; set; }
		public string spLoadAll { get; set; }
		public string spLoadByPrimaryKey { get; set; }

		public void AddTypeMap(string columnName, esTypeMap typeMap)
		{
			typeMaps[columnName] = typeMap;
		}
	}

	/// <summary>Parameters of a stored-procedure call (stored procedures are not run here).</summary>
	public class esParameters
	{
		private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void Add(string name, object value)
		{
			parameters[name] = value;
		}
	}

	public delegate void esPrefetchDelegate(esPrefetchParameters data);

	public class esPrefetchMap
	{
		public esPrefetchDelegate PrefetchDelegate { get; set; }
		public string PropertyName { get; set; }
		public string MyColumnName { get; set; }
		public string ParentColumnName { get; set; }
		public bool IsMultiPartKey { get; set; }
	}

	public class esPrefetchParameters
	{
		private int alias;

		public esDynamicQuery Root { get; set; }
		public esDynamicQuery You { get; set; }

		public string NextAlias()
		{
			return "p" + (alias++);
		}
	}
}
