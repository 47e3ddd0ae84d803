using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
#pragma warning disable 1591

namespace TorvaLor.LiveChat.DataModel
{
	/// <summary>
	/// Base collection of Session entities, sharing the same SessionMetadata as the single entity.
	/// </summary>
	[Serializable]
	abstract public class esSessionCollection : esEntityCollection<Session>
	{
		#region Protected Property
		
		protected override IMetadata Meta
		{
			get
			{
				return SessionMetadata.Meta();
			}
		}
		protected override string GetCollectionName()
		{
		    return "SessionCollection";
		}		

		#endregion
		
		#region Query Logic
		/// <summary>
		/// Returns the dynamic query object of this collection, creating one if there is none.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public SessionQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new SessionQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}


        /// <summary>
        /// Loads this collection using a dynamic query object.
        /// </summary>
		public bool Load(SessionQuery query)
		{
			// Replaces any query already held, so its conditions are discarded.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		/// <summary>
		/// Returns this collection's dynamic query object
		/// If there is not one it creates one
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new SessionQuery();
				this.InitQuery(query);
			}
			
			return this.query;
		}
		
		protected void InitQuery(SessionQuery query)
		{
			query.OnLoadDelegate = base.OnQueryLoaded;
			
			if (!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntityCollection)this).Connection;
			}
		}
		
		/// <summary>
		/// Called by the base class with a query that must actually be a SessionQuery, or the cast
		/// throws InvalidCastException.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery((SessionQuery)query);
		}
		#endregion

		private SessionQuery query;
	}
}
