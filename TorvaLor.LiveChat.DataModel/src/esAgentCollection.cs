/*
 * Query plumbing for Agent collections. The Query property creates an AgentQuery on first use, and
 * Load swaps in a caller's query. Every query passes through InitQuery, which routes load results
 * to OnQueryLoaded and lends the collection's connection to any query that has none.
 */
#region Using directives

using System;
using System.ComponentModel;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

#endregion

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]
	abstract public class esAgentCollection : esEntityCollection<Agent>
	{	
        #region Protected Members

		protected override string GetCollectionName()
		{
            return "AgentCollection";
		}

		protected override IMetadata Meta
		{
			get { return AgentMetadata.Meta(); }
		}

		private AgentQuery query;
		#endregion

		#region Dynamic Binding Support

		[Browsable(false)]
		public AgentQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new AgentQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		public bool Load(AgentQuery query)
		{
			// Replaces the stored query, so later reads of Query return the caller's query.
			this.query = query;
			this.InitQuery(query);
			return Query.Load();
		}
		#endregion

		#region Dynamic Binding - DynamicQuerySerializable

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new AgentQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		protected void InitQuery(AgentQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;

			if (!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntityCollection)this).Connection;
			}
		}

		/// <summary>
		/// Throws InvalidCastException when given a query that is not an AgentQuery.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery((AgentQuery)query);
		}
		#endregion
	}	
}
