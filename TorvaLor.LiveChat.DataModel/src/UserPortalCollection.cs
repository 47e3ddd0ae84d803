/*
 * Serves as an EntitySpaces collection of UserPortal rows. It holds one UserPortalQuery, created
 * on first use or replaced by Load. InitQuery gives that query this collection's load callback and
 * connection before it runs, so the rows it loads land in this collection. FindByPrimaryKey
 * searches the rows already loaded. The WCF packet wraps the collection for service transfer and
 * converts to and from it implicitly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;	
using TorvaLor.LiveChat.DataModel;


namespace TorvaLor.LiveChat.DataModel
{
	/// <summary>
	/// Encapsulates the 'UserPortal' table
	/// </summary>

	[Serializable]
	abstract public class esUserPortalCollection : esEntityCollection<UserPortal>
	{
		/// <summary>
		/// Query, Load and GetDynamicQuery all share this field, so a query passed to Load becomes
		/// the one the framework uses afterwards.
		/// </summary>
		private UserPortalQuery query;

		protected override IMetadata Meta
		{
			get { return UserPortalMetadata.Meta(); }
		}

		protected override string GetCollectionName()
		{
			return "UserPortalCollection";
		}
		
		#region Query Logic
		[System.ComponentModel.Browsable(false)]
		public UserPortalQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new UserPortalQuery();
					this.InitQuery(this.query);
				}

				return this.query;
			}
		}

		/// <summary>
		/// Query returns the field set just above, so the load runs the caller's query with this
		/// collection's callback and connection.
		/// </summary>
		public bool Load(UserPortalQuery query)
		{
			this.query = query;
	        this.InitQuery(this.query);
			return this.Query.Load();
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new UserPortalQuery();
				this.InitQuery(this.query);
			}
			
			return this.query;
		}
		
		/// <summary>
		/// The connection is copied only when the query has none, so a query built with its own
		/// connection keeps it.
		/// </summary>
		protected void InitQuery(UserPortalQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;

			if (!query.es2.HasConnection)
			{

				query.es2.Connection = ((IEntityCollection)this).Connection;
			}
		}

		/// <summary>
		/// The cast throws InvalidCastException if the framework passes any query type other than
		/// UserPortalQuery.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery((UserPortalQuery)query);
		}
		#endregion
	}

	[Serializable]
	[System.Runtime.Serialization.CollectionDataContract]
	[System.Xml.Serialization.XmlType("UserPortalCollection")]
	[System.Diagnostics.DebuggerDisplay("Count = {Count}")]
	public class UserPortalCollection : esUserPortalCollection, IEnumerable<UserPortal>
	{
	    /// <summary>
	    /// This searches only rows already in memory and never queries the database.
	    /// SingleOrDefault returns null when nothing matches and throws if two loaded rows share
	    /// the same pair.
	    /// </summary>
	    public UserPortal FindByPrimaryKey(int userId, int portalId)
        {
            return this.SingleOrDefault(e => e.UserId == userId && e.PortalId == portalId);
        }

		#region WCF Service Class

		[System.Runtime.Serialization.DataContract]
		[System.Runtime.Serialization.KnownType(typeof(UserPortal))]
		public class UserPortalCollectionWCFPacket : esCollectionWCFPacket<UserPortalCollection>
		{
			public static implicit operator UserPortalCollection(UserPortalCollectionWCFPacket packet)
			{
				return packet.Collection;
			}

			/// <summary>
			/// A new packet is created on each conversion, with this collection as its Collection.
			/// </summary>
			public static implicit operator UserPortalCollectionWCFPacket(UserPortalCollection collection)
			{
				return new UserPortalCollectionWCFPacket() { Collection = collection };
			}
		}

		#endregion
	}
}
