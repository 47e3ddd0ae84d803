// Stand-in for the EntitySpaces ORM: the data provider. It runs every command on the SQLite file
// of the named connection through Mono.Data.Sqlite, each value bound as a parameter.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using EntitySpaces.Interfaces;
using Mono.Data.Sqlite;

namespace EntitySpaces.Core
{
	internal static class esSqliteProvider
	{
		/// <summary>Dates are stored as text in this form, which sorts and compares as time does.</summary>
		internal const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";

		/// <summary>A table, alias or column name as a quoted SQL identifier.</summary>
		internal static string Quote(string name)
		{
			return "\"" + name.Replace("\"", "\"\"") + "\"";
		}

		internal static DataTable Fill(esConnection connection, string sql, List<object> parameters)
		{
			return Run(connection, sql, parameters, command =>
			{
				var table = new DataTable();
				using (var reader = command.ExecuteReader())
				{
					for (int i = 0; i < reader.FieldCount; i++)
					{
						var name = reader.GetName(i);
						table.Columns.Add(table.Columns.Contains(name) ? name + i : name, typeof(object));
					}
					while (reader.Read())
					{
						var values = new object[reader.FieldCount];
						for (int i = 0; i < values.Length; i++)
							values[i] = reader.IsDBNull(i) ? DBNull.Value : reader.GetValue(i);
						table.Rows.Add(values);
					}
				}
				return table;
			});
		}

		/// <summary>Runs a command; returns the row id of the last insert on this connection.</summary>
		internal static long Execute(esConnection connection, string sql, List<object> parameters)
		{
			return Run(connection, sql, parameters, command =>
			{
				command.ExecuteNonQuery();
				command.CommandText = "SELECT last_insert_rowid()";
				command.Parameters.Clear();
				return Convert.ToInt64(command.ExecuteScalar());
			});
		}

		private static T Run<T>(esConnection connection, string sql, List<object> parameters, Func<SqliteCommand, T> action)
		{
			if (esProviderFactory.Factory == null)
				throw new InvalidOperationException("esProviderFactory.Factory is not set");
			using (var conn = new SqliteConnection(connection.Element.ConnectionString))
			{
				conn.Open();
				using (var command = conn.CreateCommand())
				{
					command.CommandTimeout = 30;
					command.CommandText = sql;
					for (int i = 0; i < parameters.Count; i++)
						command.Parameters.Add(new SqliteParameter("@p" + i, ToDatabase(parameters[i])));
					return action(command);
				}
			}
		}

		internal static object ToDatabase(object value)
		{
			if (value == null)
				return DBNull.Value;
			if (value is DateTime)
				return ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
			if (value is bool)
				return (bool)value ? 1 : 0;
			return value;
		}

		/// <summary>A stored value as the column's .NET type; null for NULL.</summary>
		internal static object FromDatabase(object value, Type type)
		{
			if (value == null || value is DBNull)
				return null;
			if (type == typeof(DateTime) && !(value is DateTime))
				return DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
			if (type == typeof(bool) && value is string)
				return (string)value == "1" || string.Equals((string)value, "true", StringComparison.OrdinalIgnoreCase);
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}
}
