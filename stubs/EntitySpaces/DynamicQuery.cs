// Stand-in for the EntitySpaces ORM (EntitySpaces.DynamicQuery): the dynamic query, its column
// items, comparisons, joins and sort items, turned into SQLite SQL with every value a parameter.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace EntitySpaces.DynamicQuery
{
	public enum esOrderByDirection { Unspecified, Ascending, Descending }

	public enum esQueryType { StoredProcedure, Text, ByPrimaryKey }

	public enum esSystemType { Unassigned, Boolean, DateTime, Int32, String }

	public delegate bool esQueryLoadedDelegate(esDynamicQuery query, DataTable table);

	[Serializable]
	public class esSerializable
	{
		public static class SerializeHelper
		{
			public static string ToXml(object value)
			{
				using (var writer = new StringWriter())
				{
					new XmlSerializer(value.GetType()).Serialize(writer, value);
					return writer.ToString();
				}
			}

			public static object FromXml(string xml, Type type)
			{
				using (var reader = new StringReader(xml))
					return new XmlSerializer(type).Deserialize(reader);
			}
		}
	}

	[Serializable]
	public class esDynamicQuerySerializable : esSerializable
	{
	}

	public class esDynamicQueryProps
	{
		public string JoinAlias { get; set; }
		public int PageNumber { get; set; }
		public int PageSize { get; set; }
	}

	public class esDynamicQueryConnection
	{
		public esConnection Connection { get; set; }
		public bool HasConnection { get { return Connection != null; } }
	}

	/// <summary>A condition: SQL text with a Mark where each of its values goes, in order.</summary>
	public class esComparison
	{
		internal const char Mark = '\u0001';
		internal readonly string Sql;
		internal readonly List<object> Values;

		internal esComparison(string sql, List<object> values)
		{
			Sql = sql;
			Values = values;
		}

		public static esComparison operator &(esComparison left, esComparison right)
		{
			return Combine(left, "AND", right);
		}

		public static esComparison operator |(esComparison left, esComparison right)
		{
			return Combine(left, "OR", right);
		}

		// Neither true nor false, so && and || always combine both sides into SQL.
		public static bool operator true(esComparison comparison) { return false; }
		public static bool operator false(esComparison comparison) { return false; }

		private static esComparison Combine(esComparison left, string op, esComparison right)
		{
			return new esComparison("(" + left.Sql + " " + op + " " + right.Sql + ")", left.Values.Concat(right.Values).ToList());
		}
	}

	public class esOrderByItem
	{
		internal readonly string Sql;

		internal esOrderByItem(string column, esOrderByDirection direction)
		{
			Sql = column + (direction == esOrderByDirection.Ascending ? " ASC" : direction == esOrderByDirection.Descending ? " DESC" : "");
		}
	}

	/// <summary>A column of a query, to compare, match, sort by or select.</summary>
	public class esQueryItem
	{
		private readonly esDynamicQuery query;
		private readonly string columnName;

		/// <summary>
		/// The system type argument is ignored in this stub, unlike EntitySpaces, which keeps the
		/// column's data type on the query item.
		/// </summary>
		public esQueryItem(esDynamicQuery query, string columnName, esSystemType systemType)
		{
			this.query = query;
			this.columnName = columnName;
		}

		internal string Sql
		{
			get { return query.ColumnSql(columnName); }
		}

		public esOrderByItem Ascending { get { return new esOrderByItem(Sql, esOrderByDirection.Ascending); } }

		public esOrderByItem Descending { get { return new esOrderByItem(Sql, esOrderByDirection.Descending); } }

		public esComparison IsNull()
		{
			return new esComparison(Sql + " IS NULL", new List<object>());
		}

		public esComparison Like(string pattern)
		{
			return new esComparison(Sql + " LIKE " + esComparison.Mark, new List<object> { pattern });
		}

		/// <summary>Lists among the values are taken item by item.</summary>
		public esComparison NotIn(params object[] values)
		{
			var items = new List<object>();
			foreach (var value in values)
			{
				if (value is IEnumerable && !(value is string))
					items.AddRange(((IEnumerable)value).Cast<object>());
				else
					items.Add(value);
			}
			var marks = string.Join(", ", items.Select(v => esComparison.Mark.ToString()));
			return new esComparison(Sql + " NOT IN (" + marks + ")", items);
		}

		/// <summary>A null value is bound as SQL NULL, which no comparison matches; IsNull() tests for it.</summary>
		private static esComparison Compare(esQueryItem item, string op, object value)
		{
			var other = value as esQueryItem;
			if (!ReferenceEquals(other, null))
				return new esComparison(item.Sql + " " + op + " " + other.Sql, new List<object>());
			return new esComparison(item.Sql + " " + op + " " + esComparison.Mark, new List<object> { value });
		}

		public static esComparison operator ==(esQueryItem item, object value) { return Compare(item, "=", value); }
		public static esComparison operator !=(esQueryItem item, object value) { return Compare(item, "<>", value); }
		public static esComparison operator <(esQueryItem item, object value) { return Compare(item, "<", value); }
		public static esComparison operator >(esQueryItem item, object value) { return Compare(item, ">", value); }
		public static esComparison operator <=(esQueryItem item, object value) { return Compare(item, "<=", value); }
		public static esComparison operator >=(esQueryItem item, object value) { return Compare(item, ">=", value); }

		public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public class esJoinItem
	{
		private readonly esDynamicQuery parent;
		private readonly esDynamicQuery joined;
		internal esComparison Condition;

		internal esJoinItem(esDynamicQuery parent, esDynamicQuery joined)
		{
			this.parent = parent;
			this.joined = joined;
		}

		internal esDynamicQuery Joined { get { return joined; } }

		public esDynamicQuery On(params esComparison[] conditions)
		{
			Condition = conditions.Aggregate((a, b) => a & b);
			return parent;
		}
	}
}

namespace EntitySpaces.Interfaces
{
	using EntitySpaces.DynamicQuery;

	/// <summary>
	/// A SELECT on the entity's table: conditions (comparisons, or SQL text as given), selected
	/// items, inner joins, sort and paging by es.PageNumber and es.PageSize when both are above 0.
	/// </summary>
	[Serializable]
	public abstract class esDynamicQuery : esDynamicQuerySerializable
	{
		private readonly List<object> conditions = new List<object>();
		private readonly List<object> selected = new List<object>();
		private readonly List<esJoinItem> joins = new List<esJoinItem>();
		private readonly List<string> orderBy = new List<string>();

		public esDynamicQueryProps es { get; } = new esDynamicQueryProps();

		public esDynamicQueryConnection es2 { get; } = new esDynamicQueryConnection();

		public esQueryLoadedDelegate OnLoadDelegate { get; set; }

		protected abstract IMetadata Meta { get; }

		protected abstract esQueryItem QueryItemFromName(string name);

		protected abstract string GetQueryName();

		/// <summary>Several arguments are joined with AND, as are several calls.</summary>
		public esDynamicQuery Where(params object[] items)
		{
			conditions.AddRange(items);
			return this;
		}

		public esDynamicQuery And(params object[] items)
		{
			return Where(items);
		}

		public esDynamicQuery Select(params object[] items)
		{
			selected.AddRange(items);
			return this;
		}

		public esDynamicQuery OrderBy(params esOrderByItem[] items)
		{
			orderBy.AddRange(items.Select(i => i.Sql));
			return this;
		}

		/// <summary>A column of this query by name, else the name as SQL text; no name, no sort.</summary>
		public esDynamicQuery OrderBy(string columnName, esOrderByDirection direction)
		{
			if (!string.IsNullOrEmpty(columnName))
			{
				var item = QueryItemFromName(columnName);
				orderBy.Add(new esOrderByItem(!ReferenceEquals(item, null) ? item.Sql : columnName, direction).Sql);
			}
			return this;
		}

		public esJoinItem InnerJoin(esDynamicQuery query)
		{
			var join = new esJoinItem(this, query);
			joins.Add(join);
			return join;
		}

		/// <summary>
		/// In this stub, every query is built as SQLite SQL and run through Mono.Data.Sqlite,
		/// whatever provider the connection names. EntitySpaces instead hands the query to the data
		/// provider the connection is configured with.
		/// </summary>
		public bool Load()
		{
			var parameters = new List<object>();
			var sql = BuildSql(parameters);
			var table = esSqliteProvider.Fill(Connection, sql, parameters);
			return OnLoadDelegate != null ? OnLoadDelegate(this, table) : table.Rows.Count > 0;
		}

		private esConnection Connection
		{
			get { return es2.Connection ?? new esConnection(); }
		}

		internal string TableName
		{
			get { return Meta.GetProviderMetadata(Connection.ProviderMetadataKey).Source; }
		}

		private string Alias
		{
			get { return es.JoinAlias ?? TableName; }
		}

		internal string ColumnSql(string columnName)
		{
			return esSqliteProvider.Quote(Alias) + "." + esSqliteProvider.Quote(columnName);
		}

		private string FromSql()
		{
			return esSqliteProvider.Quote(TableName) + (es.JoinAlias != null ? " " + esSqliteProvider.Quote(es.JoinAlias) : "");
		}

		private static string Bind(esComparison comparison, List<object> parameters)
		{
			var sql = new StringBuilder();
			int value = 0;
			foreach (var c in comparison.Sql)
			{
				if (c != esComparison.Mark)
				{
					sql.Append(c);
					continue;
				}
				parameters.Add(comparison.Values[value++]);
				sql.Append("@p").Append(parameters.Count - 1);
			}
			return sql.ToString();
		}

		internal string BuildSql(List<object> parameters)
		{
			var sql = new StringBuilder("SELECT ");
			if (selected.Count == 0)
				sql.Append(joins.Count > 0 ? esSqliteProvider.Quote(Alias) + ".*" : "*");
			else
				sql.Append(string.Join(", ", selected.Select(s => s is esDynamicQuery ? esSqliteProvider.Quote(((esDynamicQuery)s).Alias) + ".*" : ((esQueryItem)s).Sql)));
			sql.Append(" FROM ").Append(FromSql());
			foreach (var join in joins)
				sql.Append(" INNER JOIN ").Append(join.Joined.FromSql()).Append(" ON ").Append(Bind(join.Condition, parameters));
			if (conditions.Count > 0)
				sql.Append(" WHERE ").Append(string.Join(" AND ", conditions.Select(c => "(" + (c is esComparison ? Bind((esComparison)c, parameters) : c.ToString()) + ")")));
			if (orderBy.Count > 0)
				sql.Append(" ORDER BY ").Append(string.Join(", ", orderBy));
			if (es.PageNumber > 0 && es.PageSize > 0)
				sql.Append(" LIMIT ").Append(es.PageSize).Append(" OFFSET ").Append((es.PageNumber - 1) * es.PageSize);
			return sql.ToString();
		}
	}
}
