/*
 * Abstract query base for client rows. It takes its column metadata from ClientMetadata and
 * exposes one typed query item per column for building where clauses, joins and selects. The
 * framework can also look columns up by name through QueryItemFromName, so the names there must
 * stay in step with the properties and the metadata.
 */
using System;

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]
	abstract public class esClientQuery : EntitySpaces.Interfaces.esDynamicQuery
	{
        override protected EntitySpaces.Interfaces.IMetadata Meta
        {
            get
            {
                return ClientMetadata.Meta();
            }
        }

		#region QueryItemFromName
		
        /// <summary>
        /// Maps a column name to a fresh query item for the nine client columns, comparing
        /// case-sensitively. Any other name, including a different casing such as "clientid",
        /// returns null.
        /// </summary>
        override protected EntitySpaces.DynamicQuery.esQueryItem QueryItemFromName(string name)
        {
			switch (name)
			{
				case "PortalId": return this.PortalId;
				case "ClientId": return this.ClientId;
				case "UserId": return this.UserId;
				case "FirstName": return this.FirstName;
				case "LastName": return this.LastName;
				case "Email": return this.Email;
				case "Ip": return this.Ip;
				case "CreatedDate": return this.CreatedDate;
				case "ModifiedDate": return this.ModifiedDate;
				default: return null;
			}
        }
		
		#endregion

		#region Properties

		/// <summary>
		/// Each property returns a new item on every read, tied to this query instance, its column
		/// name and a framework type. PortalId, ClientId and UserId are integers; the name, Email
		/// and Ip columns are strings; the two dates are date-times.
		/// </summary>
		public EntitySpaces.DynamicQuery.esQueryItem PortalId
		{
			get
			{
				return new EntitySpaces.DynamicQuery.esQueryItem(this, "PortalId", EntitySpaces.DynamicQuery.esSystemType.Int32);
			}
		}

		public EntitySpaces.DynamicQuery.esQueryItem ClientId
		{
			get
			{
				return new EntitySpaces.DynamicQuery.esQueryItem(this, "ClientId", EntitySpaces.DynamicQuery.esSystemType.Int32);
			}
		}

		public EntitySpaces.DynamicQuery.esQueryItem UserId
		{
			get
			{
				return new EntitySpaces.DynamicQuery.esQueryItem(this, "UserId", EntitySpaces.DynamicQuery.esSystemType.Int32);
			}
		}

		public EntitySpaces.DynamicQuery.esQueryItem FirstName
		{
			get
			{
				return new EntitySpaces.DynamicQuery.esQueryItem(this, "FirstName", EntitySpaces.DynamicQuery.esSystemType.String);
			}
		}

		public EntitySpaces.DynamicQuery.esQueryItem LastName
		{
			get
			{
				return new EntitySpaces.DynamicQuery.esQueryItem(this, "LastName", EntitySpaces.DynamicQuery.esSystemType.String);
			}
		}

		public EntitySpaces.DynamicQuery.esQueryItem Email
		{
			get
			{
				return new EntitySpaces.DynamicQuery.esQueryItem(this, "Email", EntitySpaces.DynamicQuery.esSystemType.String);
			}
		}

		public EntitySpaces.DynamicQuery.esQueryItem Ip
		{
			get
			{
				return new EntitySpaces.DynamicQuery.esQueryItem(this, "Ip", EntitySpaces.DynamicQuery.esSystemType.String);
			}
		}

		public EntitySpaces.DynamicQuery.esQueryItem CreatedDate
		{
			get
			{
				return new EntitySpaces.DynamicQuery.esQueryItem(this, "CreatedDate", EntitySpaces.DynamicQuery.esSystemType.DateTime);
			}
		}

		public EntitySpaces.DynamicQuery.esQueryItem ModifiedDate
		{
			get
			{
				return new EntitySpaces.DynamicQuery.esQueryItem(this, "ModifiedDate", EntitySpaces.DynamicQuery.esSystemType.DateTime);
			}
		}
		#endregion
		
	}
}
