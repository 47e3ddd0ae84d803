/*
 * Builds a throwaway SQLite database per instance and points the process-wide EntitySpaces
 * SiteSqlServer connection at it. The constructor runs in a fixed order: the module's schema
 * script, then the two user tables built from column metadata, then registration. Because the
 * connection entry is shared, each new instance redirects every later data-model call to its own
 * file. Dispose only deletes the file.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using EntitySpaces.Interfaces;
using EntitySpaces.LoaderMT;
using Mono.Data.Sqlite;
using TorvaLor.LiveChat.DataModel;

namespace Tests.DataModel
{
	/// <summary>
	/// A new SQLite file made from the module's schema script, with DotNetNuke's Users and
	/// UserPortals tables made from their metadata, registered as ModuleBase.InitializeProvider
	/// registers the SiteSqlServer connection.
	/// </summary>
	public sealed class DataModelDatabase : IDisposable
	{
		/// <summary>
		/// The GUID gives each instance its own file in the temp folder, so rows written by one
		/// test are not seen by the next.
		/// </summary>
		public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "livechat-" + Guid.NewGuid().ToString("N") + ".db");

		public DataModelDatabase()
		{
			var connectionString = "Data Source=" + Path + ";Version=3";
			// The schema script is read from the test output directory, so it has to be copied
			// there at build time or ReadAllText throws.
			Execute(connectionString, File.ReadAllText(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TorvaLorLiveChat.sql")));
			// Both CREATE TABLE statements are sent as one command text.
			Execute(connectionString, CreateTable("Users", UserMetadata.Meta().Columns) + CreateTable("UserPortals", UserPortalMetadata.Meta().Columns));
			Register(connectionString);
		}

		private static string CreateTable(string name, esColumnMetadataCollection columns)
		{
			// An auto-increment key becomes INTEGER PRIMARY KEY AUTOINCREMENT, DateTime becomes
			// DATETIME, bool becomes BIT DEFAULT 0, int becomes INTEGER, and anything else becomes
			// TEXT. For example, an int key without auto-increment gets plain INTEGER and no key
			// constraint.
			var definitions = columns.Select(c => c.Name + (c.IsInPrimaryKey && c.IsAutoIncrement ? " INTEGER PRIMARY KEY AUTOINCREMENT"
				: c.Type == typeof(DateTime) ? " DATETIME" : c.Type == typeof(bool) ? " BIT DEFAULT 0" : c.Type == typeof(int) ? " INTEGER" : " TEXT"));
			return "CREATE TABLE " + name + " (" + string.Join(", ", definitions) + ");";
		}

		private static void Execute(string connectionString, string sql)
		{
			// A connection is opened and closed for each call; SQLite creates the file on the
			// first open.
			using (var connection = new SqliteConnection(connectionString))
			{
				connection.Open();
				using (var command = connection.CreateCommand())
				{
					command.CommandText = sql;
					command.ExecuteNonQuery();
				}
			}
		}

		private static void Register(string connectionString)
		{
			// If an earlier instance already added the entry, only its connection string is
			// swapped and the provider setup below is skipped.
			foreach (esConnectionElement item in esConfigSettings.ConnectionInfo.Connections)
			{
				if (item.Name == "SiteSqlServer")
				{
					item.ConnectionString = connectionString;
					return;
				}
			}
			// This runs only on the first registration in the process: it adds the entry, makes it
			// the default and sets the provider factory.
			var connection = new esConnectionElement();
			connection.ConnectionString = connectionString;
			connection.Name = "SiteSqlServer";
			connection.Provider = "EntitySpaces.SqlClientProvider";
			connection.ProviderClass = "DataProvider";
			connection.SqlAccessType = esSqlAccessType.DynamicSQL;
			connection.ProviderMetadataKey = "esDefault";
			connection.DatabaseVersion = "2005";
			esConfigSettings.ConnectionInfo.Connections.Add(connection);
			esConfigSettings.ConnectionInfo.Default = "SiteSqlServer";
			esProviderFactory.Factory = new esDataProviderFactory();
		}

		public void Execute(string sql)
		{
			Execute("Data Source=" + Path + ";Version=3", sql);
		}

		public void Dispose()
		{
			// Only the file is removed; the registered connection keeps the deleted path until the
			// next instance replaces it.
			File.Delete(Path);
		}
	}
}
