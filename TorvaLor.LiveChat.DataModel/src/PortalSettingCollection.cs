/*
 * Provides the EntitySpaces collection for portal setting rows. The abstract base keeps one
 * PortalSettingQuery, creates it on first use, and binds it to the collection. Binding means
 * routing the query's load callback to OnQueryLoaded and giving the query the collection's
 * connection when it has none. Load swaps in a caller's query and runs it through that same
 * binding. The concrete class adds an in-memory lookup by the composite key (portal id plus
 * setting name) and a WCF packet with implicit conversions.
 */
using System;  
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]
	public abstract class esPortalSettingCollection : esEntityCollection<PortalSetting>
	{
		protected override IMetadata Meta
		{
			get
			{
				return PortalSettingMetadata.Meta();
			}
		}

		protected override string GetCollectionName()
		{
			return "PortalSettingCollection";
		}

		[BrowsableAttribute( false )]
		public PortalSettingQuery Query
		{
			get
			{
				// Created on first access, so the framework and callers share one bound query.
				if (this.query == null)
				{
					this.query = new PortalSettingQuery();
					InitQuery(this.query);
				}
				return this.query;
			}
		}

		/// <summary>
		/// Replaces any earlier query, so later reads of Query return this one.
		/// </summary>
		public bool Load(PortalSettingQuery query)
		{
			this.query = query;
			InitQuery(this.query);
			return this.Query.Load();
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new PortalSettingQuery();
				InitQuery(this.query);
			}
			return this.query;
		}

		protected void InitQuery(PortalSettingQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			// A query that already carries a connection keeps it; only an unconnected query takes
			// the collection's.
			if(!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntityCollection)this).Connection;
			}
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			// The cast throws InvalidCastException for any query that is not a PortalSettingQuery.
			InitQuery((PortalSettingQuery)query);
		}

		private PortalSettingQuery query;

		protected esPortalSettingCollection()
		{
		}
	}

	[Serializable]
	[System.Runtime.Serialization.CollectionDataContract]
	[System.Diagnostics.DebuggerDisplay("Count = {Count}")]
	[System.Xml.Serialization.XmlType("PortalSettingCollection")]
	public class PortalSettingCollection : esPortalSettingCollection, IEnumerable<PortalSetting>
	{
		public PortalSettingCollection()
		{
		}

        /// <summary>
        /// Looks only at loaded entities: null when none match, an exception when several do.
        /// </summary>
        public PortalSetting FindByPrimaryKey(Int32 portalId, String settingName)
        {
            return this.SingleOrDefault(e => e.PortalId == portalId && e.SettingName == settingName);
        }
        #region IEnumerable<PortalSetting> Members

        /// <summary>
        /// Packs the collection for WCF; the implicit operators convert both ways.
        /// </summary>
        [System.Runtime.Serialization.DataContract]
        [System.Runtime.Serialization.KnownType(typeof(PortalSetting))]
        public class PortalSettingCollectionWCFPacket : EntitySpaces.Core.esCollectionWCFPacket<PortalSettingCollection>
        {
            public static implicit operator PortalSettingCollection(PortalSettingCollectionWCFPacket packet)
            {
                return packet.Collection;
            }

            public static implicit operator PortalSettingCollectionWCFPacket(PortalSettingCollection collection)
            {
                return new PortalSettingCollectionWCFPacket() { Collection = collection };
            }
        }
        #endregion
    }
}
