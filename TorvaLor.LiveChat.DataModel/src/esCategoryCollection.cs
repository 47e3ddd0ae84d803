/*
 * Generated base for the category collection. It supplies the category metadata and collection
 * name, and keeps one CategoryQuery that is created on first use and replaced by Load. Every query
 * it creates or is given is tied to this collection's load callback and connection.
 */
using System;
using System.ComponentModel;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using EntitySpaces.DynamicQuery;

namespace TorvaLor.LiveChat.DataModel
{		
	[Serializable]
	abstract public class esCategoryCollection : esEntityCollection<Category>
	{
		protected override IMetadata Meta
		{
			get 
			{
				return CategoryMetadata.Meta();
			}
		}

		protected override string GetCollectionName()
		{
			return "CategoryCollection";
		}		

		#region Query Logic
		[BrowsableAttribute( false )]
		public CategoryQuery Query
		{
			get
			{
				if (query == null)
				{
					query = new CategoryQuery();				
					this.InitQuery(query);
				}

				return query;
			}
		}		

		public bool Load(CategoryQuery query)
		{
			this.query = query;
			this.InitQuery(query);
			return this.Query.Load();
		}
		
		/// <summary>
		/// Same lazy creation as Query, for when the framework needs the collection's query.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if (query == null)
			{
				query = new CategoryQuery();
				this.InitQuery(query);
			}

			return query;
		}

		protected void InitQuery(CategoryQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			
			if (!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntityCollection)this).Connection;
			}
		}

		/// <summary>
		/// Queries handed in by the framework must be CategoryQuery; any other type throws
		/// InvalidCastException.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery((CategoryQuery)query);
		}

		#endregion		

		private CategoryQuery query;
	}
}
