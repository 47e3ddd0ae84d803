// Stand-in for the EntitySpaces ORM (EntitySpaces.Core): entity collections, loaded from a dynamic
// query or whole, enumerated (LINQ included) and saved row by row by each row's state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;

namespace EntitySpaces.Core
{
	public class esEntityCollectionData
	{
		public esConnection Connection { get; } = new esConnection();
	}

	[Serializable]
	public abstract class esEntityCollectionBase : IEntityCollection, IEnumerable
	{
		[NonSerialized]
		private esEntityCollectionData data;

		public esEntityCollectionData es
		{
			get { return data ?? (data = new esEntityCollectionData()); }
		}

		esConnection IEntityCollection.Connection
		{
			get { return es.Connection; }
		}

		/// <summary>The foreign keys that the parent entity hands to this collection.</summary>
		public Dictionary<string, object> fks { get; } = new Dictionary<string, object>();

		protected abstract IMetadata Meta { get; }

		protected abstract string GetCollectionName();

		protected abstract esDynamicQuery GetDynamicQuery();

		protected abstract void HookupQuery(esDynamicQuery query);

		internal abstract IEnumerable<esEntity> Entities { get; }

		public void Save()
		{
			esSaveScope.Run(this, () =>
			{
				foreach (var entity in new List<esEntity>(Entities))
					entity.Save();
			});
		}

		public void MarkAllAsDeleted()
		{
			foreach (var entity in Entities)
				entity.MarkAsDeleted();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return Entities.GetEnumerator();
		}
	}

	[Serializable]
	public abstract class esEntityCollection<T> : esEntityCollectionBase, IEnumerable<T> where T : esEntity, new()
	{
		private readonly List<T> entities = new List<T>();

		public int Count
		{
			get { return entities.Count; }
		}

		internal override IEnumerable<esEntity> Entities
		{
			get { return entities; }
		}

		/// <summary>Replaces the rows with those loaded; true when any came back.</summary>
		protected bool OnQueryLoaded(esDynamicQuery query, DataTable table)
		{
			entities.Clear();
			foreach (DataRow row in table.Rows)
			{
				var entity = new T();
				entity.es.Connection.Name = es.Connection.Name;
				entity.Populate(row);
				entities.Add(entity);
			}
			return table.Rows.Count > 0;
		}

		public bool LoadAll()
		{
			var query = GetDynamicQuery();
			var all = (esDynamicQuery)Activator.CreateInstance(query.GetType());
			HookupQuery(all);
			return all.Load();
		}

		public IEnumerator<T> GetEnumerator()
		{
			return entities.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	[Serializable]
	public class esCollectionWCFPacket<T>
	{
		public T Collection { get; set; }
	}
}
