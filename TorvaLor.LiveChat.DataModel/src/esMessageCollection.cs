/*
 * Base for the message collection that binds it to message metadata and manages one lazily created
 * MessageQuery. GetDynamicQuery and Query create that query on first use, and Load replaces it
 * with the caller's query. InitQuery has to run on any query before it loads: it sends load
 * results back to this collection and gives the query the collection's connection when it has
 * none.
 */
using System;
using System.ComponentModel;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]
	abstract public class esMessageCollection : esEntityCollection<Message>
	{
		protected override IMetadata Meta
		{
			get { return MessageMetadata.Meta(); }
		}
	
		
		protected override string GetCollectionName()
		{
			return "MessageCollection";
		}

		#region Dynamic Query
		/// <summary>
		/// Shares the field with Query, so both return the same instance once it exists.
		/// </summary>
		override protected esDynamicQuery GetDynamicQuery()
		{
			if(this.query == null)
            {
				this.query = new MessageQuery();
				this.InitQuery(this.query);
            }
			return this.query;
		}
		
		override protected void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery((MessageQuery)query);
		}
		#endregion
				
		#region Custom Properties
		private MessageQuery query = null;

		/// <summary>
		/// Gets an instance of the Dynamic Query object used by this collection.
		/// </summary> 
		[BrowsableAttribute( false )]
		public MessageQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new MessageQuery();
					this.InitQuery(query);
				}
				
				return this.query;
			}
		}

		#region QueryByKey
		/// <summary>
		/// Replaces any earlier query, initializes the one passed in, then runs it through Query;
		/// returns that load's result.
		/// </summary>
		public bool Load(MessageQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
				
		
		protected void InitQuery(MessageQuery query)
		{
			// Routes loaded rows into this collection; without it the query would load but the
			// collection would stay empty.
			query.OnLoadDelegate = base.OnQueryLoaded;
			
			// A connection already on the query is kept; only a missing one is filled from the
			// collection.
			if(!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntityCollection)this).Connection;
			}
		}
		#endregion			
	}
}
