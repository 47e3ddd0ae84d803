/*
 * Base collection of User entities that holds one UserQuery and binds it to the collection's
 * connection and load callback. Query, Load and GetDynamicQuery all share this single query, which
 * is created on first use. HookupQuery initializes a query supplied from elsewhere and requires it
 * to be a UserQuery.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Data.Common;
using TorvaLor.LiveChat.DataModel;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

#endregion

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]

	abstract public class esUserCollection : esEntityCollection<User>
	{
		protected override string GetCollectionName()
		{
			return "UserCollection";
		}

		#region Private Methods
		
		protected override IMetadata Meta
		{
			get { return UserMetadata.Meta(); }
		}

		/// <summary>
		/// Hidden from designers and property grids.
		/// </summary>
		[BrowsableAttribute( false )]
		public UserQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new UserQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}
		
		/// <summary>
		/// Replaces the stored query, so later calls to Query and GetDynamicQuery return this one.
		/// </summary>
		public bool Load(UserQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		override protected esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new UserQuery();
				this.InitQuery(this.query);
			}

			return this.query;
		}
		
		protected void InitQuery(UserQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;

			if (!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntityCollection)this).Connection;
			}
		}
		
		/// <summary>
		/// The cast throws InvalidCastException if the query is not a UserQuery.
		/// </summary>
		override protected void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery((UserQuery)query);
		}

		#endregion
		
		private UserQuery query;
	}
}
