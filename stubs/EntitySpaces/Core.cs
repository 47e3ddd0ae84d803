// Stand-in for the EntitySpaces ORM (EntitySpaces.Core): entities and collections, their column
// values and row state, loading from a dynamic query and saving (INSERT, UPDATE, DELETE by primary
// key, with the pre-save parents and post-save children that the generated classes declare).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;

namespace EntitySpaces.Core
{
	public interface IEntity
	{
		esConnection Connection { get; }
	}

	public interface IEntityCollection
	{
		esConnection Connection { get; }
	}

	public enum esDataRowState { Invalid, Added, Unchanged, Modified, Deleted }

	public class esEntityData
	{
		private readonly esEntity entity;

		internal esEntityData(esEntity entity)
		{
			this.entity = entity;
		}

		public esConnection Connection { get; } = new esConnection();
		public bool IsAdded { get { return entity.RowState == esDataRowState.Added; } }
		public bool IsDeleted { get { return entity.RowState == esDataRowState.Deleted; } }
		public bool IsLazyLoadDisabled { get; set; }
		public string spLoadByPrimaryKey { get { return entity.ProviderMetadata.spLoadByPrimaryKey; } }
	}

	public class esEntityDebuggerView
	{
		public string Property { get; set; }
		public object Value { get; set; }
	}

	public class esPropertyDescriptor
	{
		public esPropertyDescriptor(object owner, string name, Type propertyType, object containedEntity)
		{
			Name = name;
			PropertyType = propertyType;
		}

		public string Name { get; private set; }
		public Type PropertyType { get; private set; }
	}

	/// <summary>The entities and collections of the save under way, each saved once.</summary>
	internal static class esSaveScope
	{
		[ThreadStatic]
		private static HashSet<object> saving;

		internal static void Run(object item, Action save)
		{
			bool outer = saving == null;
			if (outer)
				saving = new HashSet<object>();
			try
			{
				if (saving.Add(item))
					save();
			}
			finally
			{
				if (outer)
					saving = null;
			}
		}
	}

	[Serializable]
	public abstract class esEntity : IEntity, INotifyPropertyChanged
	{
		private Dictionary<string, object> current = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		private Dictionary<string, object> original;
		private readonly Dictionary<string, esEntity> preSave = new Dictionary<string, esEntity>();
		private readonly Dictionary<string, esEntityCollectionBase> postSave = new Dictionary<string, esEntityCollectionBase>();
		[NonSerialized]
		private esEntityData data;

		public event PropertyChangedEventHandler PropertyChanged;

		public esEntityData es
		{
			get { return data ?? (data = new esEntityData(this)); }
		}

		esConnection IEntity.Connection
		{
			get { return es.Connection; }
		}

		internal esDataRowState RowState { get; private set; }

		protected abstract IMetadata Meta { get; }

		internal esProviderSpecificMetadata ProviderMetadata
		{
			get { return Meta.GetProviderMetadata(es.Connection.ProviderMetadataKey); }
		}

		public abstract esEntity CreateInstance();

		protected virtual esEntityDebuggerView[] Debug
		{
			get { return current.Select(c => new esEntityDebuggerView { Property = c.Key, Value = c.Value }).ToArray(); }
		}

		public abstract void SetProperties(IDictionary values);

		public abstract void SetProperty(string name, object value);

		#region Column values

		private object GetValue(string name)
		{
			object value;
			return current.TryGetValue(name, out value) ? value : null;
		}

		/// <summary>Reports whether the value changed; a change makes a new row added and a loaded one modified.</summary>
		private bool SetValue(string name, object value)
		{
			if (current.ContainsKey(name) && Equals(current[name], value))
				return false;
			current[name] = value;
			if (RowState == esDataRowState.Invalid)
				RowState = esDataRowState.Added;
			else if (RowState == esDataRowState.Unchanged)
				RowState = esDataRowState.Modified;
			return true;
		}

		protected int? GetSystemInt32(string name) { var v = GetValue(name); return v == null ? (int?)null : Convert.ToInt32(v); }
		protected string GetSystemString(string name) { var v = GetValue(name); return v == null ? null : Convert.ToString(v); }
		protected bool? GetSystemBoolean(string name) { var v = GetValue(name); return v == null ? (bool?)null : Convert.ToBoolean(v); }
		protected DateTime? GetSystemDateTime(string name) { var v = GetValue(name); return v == null ? (DateTime?)null : Convert.ToDateTime(v); }

		protected bool SetSystemInt32(string name, int? value) { return SetValue(name, value); }
		protected bool SetSystemString(string name, string value) { return SetValue(name, value); }
		protected bool SetSystemBoolean(string name, bool? value) { return SetValue(name, value); }
		protected bool SetSystemDateTime(string name, DateTime? value) { return SetValue(name, value); }

		public bool ContainsColumn(string name)
		{
			return current.ContainsKey(name);
		}

		public void SetColumn(string name, object value)
		{
			SetValue(name, value);
		}

		protected void OnPropertyChanged(string propertyName)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion

		#region Row state

		public void AcceptChanges()
		{
			original = new Dictionary<string, object>(current, StringComparer.OrdinalIgnoreCase);
			RowState = esDataRowState.Unchanged;
		}

		public void MarkAsDeleted()
		{
			RowState = esDataRowState.Deleted;
		}

		#endregion

		#region Loading

		protected bool OnQueryLoaded(esDynamicQuery query, DataTable table)
		{
			if (table.Rows.Count == 0)
				return false;
			Populate(table.Rows[0]);
			return true;
		}

		internal void Populate(DataRow row)
		{
			current = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			foreach (DataColumn column in row.Table.Columns)
			{
				var meta = Meta.Columns.FindByColumnName(column.ColumnName);
				current[meta != null ? meta.Name : column.ColumnName] = meta != null
					? esSqliteProvider.FromDatabase(row[column], meta.Type)
					: (row[column] is DBNull ? null : row[column]);
			}
			AcceptChanges();
		}

		/// <summary>
		/// This stub always throws NotSupportedException, whereas EntitySpaces itself runs the
		/// given stored procedure or text query and loads the result.
		/// </summary>
		protected bool Load(esQueryType queryType, string storedProcedure, esParameters parameters)
		{
			throw new NotSupportedException("Stored procedures are not run by the EntitySpaces stand-in");
		}

		protected virtual esEntityCollectionBase CreateCollectionForPrefetch(string name)
		{
			return null;
		}

		protected virtual List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			return new List<esPropertyDescriptor>();
		}

		#endregion

		#region Saving

		protected void SetPreSave(string name, esEntity entity) { preSave[name] = entity; }
		protected void RemovePreSave(string name) { preSave.Remove(name); }
		protected void SetPostSave(string name, esEntityCollectionBase collection) { postSave[name] = collection; }
		protected void RemovePostSave(string name) { postSave.Remove(name); }

		protected virtual void ApplyPreSaveKeys() { }
		protected virtual void ApplyPostSaveKeys() { }

		public void Save()
		{
			esSaveScope.Run(this, () =>
			{
				foreach (var parent in preSave.Values.ToList())
					parent.Save();
				ApplyPreSaveKeys();
				SaveRow();
				ApplyPostSaveKeys();
				foreach (var children in postSave.Values.ToList())
					children.Save();
			});
		}

		/// <summary>
		/// This stub ignores the access type and always builds its own SQL, whereas EntitySpaces
		/// uses the access type to choose between dynamic SQL and the stored procedures named in
		/// the metadata.
		/// </summary>
		public void Save(esSqlAccessType sqlAccessType)
		{
			Save();
		}

		private void SaveRow()
		{
			var table = esSqliteProvider.Quote(ProviderMetadata.Destination);
			var parameters = new List<object>();
			var columns = Meta.Columns.ToList();

			switch (RowState)
			{
				case esDataRowState.Added:
					var set = columns.Where(c => current.ContainsKey(c.Name) && !(c.IsAutoIncrement && current[c.Name] == null)).ToList();
					parameters.AddRange(set.Select(c => current[c.Name]));
					var sql = set.Count == 0
						? "INSERT INTO " + table + " DEFAULT VALUES"
						: "INSERT INTO " + table + " (" + string.Join(", ", set.Select(c => esSqliteProvider.Quote(c.Name))) + ") VALUES (" + string.Join(", ", set.Select((c, i) => "@p" + i)) + ")";
					var rowId = esSqliteProvider.Execute(es.Connection, sql, parameters);
					var auto = columns.FirstOrDefault(c => c.IsAutoIncrement);
					if (auto != null && GetValue(auto.Name) == null)
						current[auto.Name] = (int)rowId;
					Reload();
					break;

				case esDataRowState.Modified:
					var changed = columns.Where(c => current.ContainsKey(c.Name) && !(original.ContainsKey(c.Name) && Equals(original[c.Name], current[c.Name]))).ToList();
					if (changed.Count > 0)
					{
						parameters.AddRange(changed.Select(c => current[c.Name]));
						var assignments = string.Join(", ", changed.Select((c, i) => esSqliteProvider.Quote(c.Name) + " = @p" + i));
						esSqliteProvider.Execute(es.Connection, "UPDATE " + table + " SET " + assignments + " WHERE " + ByKey(original, parameters), parameters);
					}
					AcceptChanges();
					break;

				case esDataRowState.Deleted:
					if (original != null)
						esSqliteProvider.Execute(es.Connection, "DELETE FROM " + table + " WHERE " + ByKey(original, parameters), parameters);
					original = null;
					RowState = esDataRowState.Invalid;
					break;
			}
		}

		/// <summary>Reads the inserted row back, so that the values the database gave it are seen.</summary>
		private void Reload()
		{
			var parameters = new List<object>();
			var select = "SELECT * FROM " + esSqliteProvider.Quote(ProviderMetadata.Source) + " WHERE " + ByKey(current, parameters);
			var rows = esSqliteProvider.Fill(es.Connection, select, parameters);
			if (rows.Rows.Count > 0)
				Populate(rows.Rows[0]);
			else
				AcceptChanges();
		}

		/// <summary>The primary-key condition for these values, its values added to the parameters.</summary>
		private string ByKey(Dictionary<string, object> values, List<object> parameters)
		{
			return string.Join(" AND ", Meta.Columns.Where(k => k.IsInPrimaryKey).Select(k =>
			{
				object value;
				values.TryGetValue(k.Name, out value);
				parameters.Add(value);
				return esSqliteProvider.Quote(k.Name) + " = @p" + (parameters.Count - 1);
			}));
		}

		#endregion
	}
}
