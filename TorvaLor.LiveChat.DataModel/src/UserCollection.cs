/*
 * Collection of User entities that can be sent as a WCF packet and searched in memory by user id.
 */
#region Using directives

using System;
using System.Data.Common;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Runtime.Serialization;

using System.Linq;

using EntitySpaces.Core;


#endregion


namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]
	[XmlType("UserCollection")]	
	[CollectionDataContract]	
	[DebuggerDisplay("Count = {Count}")]
	public class UserCollection : esUserCollection
	{
        /// <summary>
        /// The implicit conversions let a UserCollection be passed where the packet type is
        /// expected and unwrapped again on arrival.
        /// </summary>
        [KnownType(typeof(User))]
        [DataContract]
        public class UserCollectionWCFPacket : esCollectionWCFPacket<UserCollection>
	    {
            public static implicit operator UserCollection(UserCollectionWCFPacket packet)
            {
                return packet.Collection;
            }

            public static implicit operator UserCollectionWCFPacket(UserCollection collection)
            {
                return new UserCollectionWCFPacket { Collection = collection };
            }

	    }
		public UserCollection()
		{
		}

        /// <summary>
        /// Searches only the items already loaded, without running a query. Returns null when none
        /// matches, and throws InvalidOperationException if two items share the id.
        /// </summary>
        public User FindByPrimaryKey(int userID)
        {
            return this.SingleOrDefault(e => e.UserID == userID);
        }		
	}
}
