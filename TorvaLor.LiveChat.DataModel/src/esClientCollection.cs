/*
 * Ties a collection of Client entities to a ClientQuery and adds an in-memory lookup and WCF
 * packet conversions. The query can be created or received through the Query property, Load,
 * GetDynamicQuery or HookupQuery, and each path runs it through InitQuery. InitQuery points the
 * query's load callback at this collection and lends it the collection's connection, so loaded
 * rows land here.
 */
namespace TorvaLor.LiveChat.DataModel {
    using System;
    using EntitySpaces.Interfaces;
    using EntitySpaces.Core;
    using System.Data.Common;

	using System.Data.SqlClient;
	using EntitySpaces.DynamicQuery;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using System.Collections;
    using System.Collections.Generic;

	[Serializable]
	abstract public class esClientCollection : esEntityCollection<Client>
	{
		private ClientQuery query;

		#region Protected Query Logic
		
		
		protected override string GetCollectionName()
		{
			return "ClientCollection";
		}
		
		override protected IMetadata Meta
		{
			get
			{
				return ClientMetadata.Meta();
			}
		}
		
		[BrowsableAttribute(false)]
		public ClientQuery Query
		{
			get
			{
				if(query == null)
				{
					query = new ClientQuery();
					InitQuery(query);
				}
				
				return query;
			}
		}

		/// <summary>
		/// Used to load a collection via a query, i.e. collection.Load(query)
		/// See EntitySpaces 2008 documentation "Queries - The Shared Objects"
		/// </summary>
		public bool Load(ClientQuery query)
		{
			// Load replaces the stored query, so later reads of Query return the caller's query
			// rather than a fresh one.
			this.query = query;
			InitQuery(this.query); 
			
			return this.Query.Load();
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new ClientQuery();
				this.InitQuery(this.query);
			}
			
			return this.query;
		}
		
		protected void InitQuery(ClientQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			
			// A query that already has its own connection keeps it; only a query without one
			// borrows the collection's.
			if (!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntityCollection)this).Connection;
			}
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// The cast throws InvalidCastException if any other query type is passed in.
			this.InitQuery((ClientQuery)query);
		}

		#endregion
	}
	
	
	/// <summary>
	/// Encapsulates a collection of Client objects.
	/// </summary>
	[Serializable]
	[CollectionDataContract]
	[XmlType("ClientCollection")]
	[DebuggerDisplay("Count = {Count}")]
	public class ClientCollection : esClientCollection, IEnumerable<Client>
	{
        public Client FindByPrimaryKey(int clientId)
        {
            // Searches only rows already loaded, with no database call; returns null when none
            // match and throws InvalidOperationException if two loaded rows share the id.
            return this.SingleOrDefault(e => e.ClientId == clientId);
        }

		[DataContract]
        [KnownType(typeof(Client))]
		public class ClientCollectionWCFPacket : esCollectionWCFPacket<ClientCollection>
		{
			public static implicit operator ClientCollection(ClientCollectionWCFPacket packet)
			{
				return packet.Collection;
			}
			
			public static implicit operator ClientCollectionWCFPacket(ClientCollection collection)
			{
				return new ClientCollectionWCFPacket { Collection = collection };
			}
		}
   }
}
