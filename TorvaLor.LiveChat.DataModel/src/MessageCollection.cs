/*
 * Extends the message collection with in-memory lookup by key, a wrapper that carries the
 * collection through WCF, and a static loader. GetMessagesAfterMessageId builds a MessageQuery
 * filtered by portal, session and a lower bound on message id, loads it into a new collection and
 * copies the loaded rows into a list.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]
	[CollectionDataContract] 
	[XmlType("MessageCollection")]
	[System.Diagnostics.DebuggerDisplay("Count = {Count}")]
	public class MessageCollection : esMessageCollection, IEnumerable<Message>
	{
		public Message FindByPrimaryKey(int messageId)
		{
			// Searches rows already loaded in memory, with no database call; returns null when no
			// row has the id and throws if more than one does.
			return this.SingleOrDefault(e => e.MessageId == messageId);
		}

		#region Data Contracts

		/// <summary>
		/// Serves The MessageCollection In WCF Transactions
		/// </summary>
		[DataContract]
		[KnownType(typeof(Message))]
		public class MessageCollectionWCFPacket : esCollectionWCFPacket<MessageCollection>
		{
			#region Data Contract Operator Overloads
			/// <summary>
			/// Serves the Live Collection From The Data Contract
			/// </summary>
			public static implicit operator MessageCollection(MessageCollectionWCFPacket packet)
			{
				// Unwraps to whatever collection the packet holds, which may be null if none was
				// set.
				return packet.Collection;
			}

			/// <summary>
			/// Wraps a Collection up As A Data Contract For WCF Transactions
			/// </summary>
			public static implicit operator MessageCollectionWCFPacket(MessageCollection collection)
			{
				return new MessageCollectionWCFPacket { Collection = collection };
			}
			#endregion
		}
		#endregion

		public static List<Message> GetMessagesAfterMessageId(int portalId, int sessionId, int messageId)
		{
			var query = new MessageQuery();

			// The bound is strictly greater than, so passing the last id a client has seen returns
			// only newer rows: messageId 10 returns 11 and above for that portal and session. No
			// ordering is added to the query.
			query.Where(query.PortalId == portalId && query.SessionId == sessionId && query.MessageId > messageId);
			var messages = new MessageCollection();
			messages.Load(query);

			return messages.ToList();
		}
	}
}
