/*
 * Client entity for the live-chat clients table. It adds to the generated base a create-and-save
 * factory, lookup by email, delete by key, and navigation to related rows. Message and session
 * collections hang off the client's ClientId and load lazily on first access. Each collection is
 * registered to save after the client, and ApplyPostSaveKeys copies the client's key into their
 * newly added rows. The related User is registered to save before the client, and ApplyPreSaveKeys
 * copies its UserID back into UserId. The prefetch maps and CreateCollectionForPrefetch link eager
 * loading to the same properties by name.
 */
#region Using directives

using System;
using System.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

#endregion

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]
	[System.Xml.Serialization.XmlType("Client")]
	[KnownType(typeof(Client))]
	[System.Diagnostics.DebuggerDisplay("Data = {Debug}")]
	[DataContract]
	public class Client : esClient
	{			
		/// <summary>
		/// Cached child collections. Each is null until its property is first read, and null again
		/// after the property is set to null.
		/// </summary>
		private MessageCollection _MessageCollectionByClientId;
		private SessionCollection _SessionCollectionByClientId;

		/// <summary>
		/// Any userId of -1 or lower is stored as a null UserId, so -1 means no linked user while 0
		/// is kept as 0. The row is saved before the client is returned.
		/// </summary>
		public static Client Create(int portalId, int userId, string firstName, string lastName, string email, string ip)
		{
		    Client client = new Client
		                        {
		                            PortalId = portalId,
		                            UserId = userId > -1 ? userId : (int?) null,
		                            FirstName = firstName,
		                            LastName = lastName,
		                            Email = email,
		                            Ip = ip
		                        };

		    client.Save();

		    return client;
		}

	    /// <summary>
	    /// Filters on an exact email match and returns the loaded client, or null when the query
	    /// finds no row.
	    /// </summary>
	    public static Client FindByEmail(string email)
	    {
            ClientQuery query = new ClientQuery();
            query.Where(query.Email == email);

            Client client = new Client();
            if(client.Load(query))
                return client;

	        return null;
	    }

        /// <summary>
        /// RootHidden makes the debugger show the base view's entries directly instead of nesting
        /// them under a Debug node.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.RootHidden)]
        protected override EntitySpaces.Core.esEntityDebuggerView[] Debug
        {
            get
            {
                return base.Debug;
            }
        }

		override public esEntity CreateInstance()
		{
			return new Client();
		}			
		
		/// <summary>
		/// Deletes without loading the row first. The entity holds only the key, and AcceptChanges
		/// makes it count as an existing, unchanged row rather than a new one. MarkAsDeleted then
		/// makes Save remove the row with that key.
		/// </summary>
		public static void Delete(System.Int32 clientId)
		{
			Client entity = new Client();
			entity.ClientId = clientId;
			
			entity.AcceptChanges();
			entity.MarkAsDeleted();

			entity.Save();
		}

		/// <summary>
		/// Same as the overload above, but the caller chooses dynamic SQL or stored procedures for
		/// the delete.
		/// </summary>
		public static void Delete(System.Int32 clientId, esSqlAccessType sqlAccessType)
		{
			Client entity = new Client();
			entity.ClientId = clientId;
			
			entity.AcceptChanges();
			entity.MarkAsDeleted();

			entity.Save(sqlAccessType);			
		}
		
		/// <summary>
		/// Describes eager loading of messages. PropertyName must match the case string in
		/// CreateCollectionForPrefetch, and rows are matched on ClientId on both sides.
		/// </summary>
		static public esPrefetchMap Prefetch_MessageCollectionByClientId
		{
			get
			{
				return new esPrefetchMap
				{
					PrefetchDelegate = MessageCollectionByClientId_Delegate,
					PropertyName = "MessageCollectionByClientId",
					MyColumnName = "ClientId",
					ParentColumnName = "ClientId",
					IsMultiPartKey = false
				};
			}
		}
		
		/// <summary>
		/// Adds one join level to a prefetch chain. The current query (data.You, or a new aliased
		/// MessageQuery at the start) becomes the root if none exists yet. The root is then joined
		/// to a new aliased ClientQuery on ClientId, and that client query becomes data.You for the
		/// next level.
		/// </summary>
		static private void MessageCollectionByClientId_Delegate(esPrefetchParameters data)
		{
			ClientQuery parent = new ClientQuery(data.NextAlias());
			MessageQuery me = data.You != null ? data.You as MessageQuery : new MessageQuery(data.NextAlias());
			
			if (data.Root == null)
			{
				data.Root = me;
			}
			
			data.Root.InnerJoin(parent).On(parent.ClientId == me.ClientId);
			data.You = parent;			
		}
		
		/// <summary>
		/// Holds instance collection of Message objects.
		/// </summary>
		/// <value>
		/// When loading (using <i>es.EagerLoad</i>) it returns all 
		/// child entities in the database corresponding to the current 
		/// instance's primary key. When setting, it sets <i>ClientId</i> property of each 
		/// <see cref="Message"/>'s object in the collection to the current 
		/// instance's primary key.
		/// </value>
		[System.Xml.Serialization.XmlIgnore]
		public MessageCollection MessageCollectionByClientId
		{
			// Created once per instance with this entity's connection name and registered as a
			// post-save child. While ClientId is null, as on an unsaved client, the collection
			// stays empty and gets no foreign-key value. Otherwise it loads matching messages
			// unless lazy loading is disabled, and in either case records ClientId as the foreign
			// key for rows added to it.
			get
			{			
				if(this._MessageCollectionByClientId == null)
				{
					this._MessageCollectionByClientId = new MessageCollection();
					this._MessageCollectionByClientId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("MessageCollectionByClientId", this._MessageCollectionByClientId);
                    if (this.ClientId != null)
                    {					
						if(!this.es.IsLazyLoadDisabled)
						{
							this._MessageCollectionByClientId.Query.Where(this._MessageCollectionByClientId.Query.ClientId == this.ClientId);
							this._MessageCollectionByClientId.Query.Load();
						}

						// Auto-hookup Foreign Keys
						this._MessageCollectionByClientId.fks.Add(MessageMetadata.ColumnNames.ClientId, this.ClientId);
					}
				}

				return this._MessageCollectionByClientId;
			}
			
			// Only null is accepted; any other value throws. Null drops the cached collection and
			// its post-save registration, so the next read builds and loads a fresh one.
			set
			{
				if(value != null) throw new Exception("'value' Must be null");	

				if(this._MessageCollectionByClientId != null) 
				{ 
					this.RemovePostSave("MessageCollectionByClientId"); 
					this._MessageCollectionByClientId = null;
                }
			}
		}

		/// <summary>
		/// Session counterpart of Prefetch_MessageCollectionByClientId, using the same ClientId
		/// match on both sides.
		/// </summary>
		static public esPrefetchMap Prefetch_SessionCollectionByClientId
		{
			get
			{
				return new esPrefetchMap
				{
					PrefetchDelegate = SessionCollectionByClientId_Delegate,
					PropertyName = "SessionCollectionByClientId",
					MyColumnName = "ClientId",
					ParentColumnName = "ClientId",
					IsMultiPartKey = false
				};
			}
		}
		
		/// <summary>
		/// Same join-chaining step as MessageCollectionByClientId_Delegate, with SessionQuery as
		/// the child query.
		/// </summary>
		static private void SessionCollectionByClientId_Delegate(esPrefetchParameters data)
		{
			ClientQuery parent = new ClientQuery(data.NextAlias());
			SessionQuery me = data.You != null ? data.You as SessionQuery : new SessionQuery(data.NextAlias());
			
			if (data.Root == null)
			{
				data.Root = me;
			}
			
			data.Root.InnerJoin(parent).On(parent.ClientId == me.ClientId);
			data.You = parent;			
		}
		
		/// <summary>
		/// Holds instance collection of Session objects.
		/// </summary>
		/// <value>
		/// When loading (using <i>es.EagerLoad</i>) it returns all 
		/// child entities in the database corresponding to the current 
		/// instance's primary key. When setting, it sets <i>ClientId</i> property of each 
		/// <see cref="Session"/>'s object in the collection to the current 
		/// instance's primary key.
		/// </value>
		[System.Xml.Serialization.XmlIgnore]
		public SessionCollection SessionCollectionByClientId
		{
			// Follows the same rules as MessageCollectionByClientId. It is registered for
			// post-save, gets no load or foreign key while ClientId is null, and runs no query
			// when lazy loading is disabled.
			get
			{			
				if(this._SessionCollectionByClientId == null)
				{
					this._SessionCollectionByClientId = new SessionCollection();
					this._SessionCollectionByClientId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("SessionCollectionByClientId", this._SessionCollectionByClientId);
                    if (this.ClientId != null)
                    {					
						if(!this.es.IsLazyLoadDisabled)
						{
							this._SessionCollectionByClientId.Query.Where(this._SessionCollectionByClientId.Query.ClientId == this.ClientId);
							this._SessionCollectionByClientId.Query.Load();
						}

						// Auto-hookup Foreign Keys
						this._SessionCollectionByClientId.fks.Add(SessionMetadata.ColumnNames.ClientId, this.ClientId);
					}
				}

				return this._SessionCollectionByClientId;
			}
			
			// Accepts only null, which clears the cache and the post-save link; anything else
			// throws.
			set
			{
				if(value != null) throw new Exception("'value' Must be null");	

				if(this._SessionCollectionByClientId != null) 
				{ 
					this.RemovePostSave("SessionCollectionByClientId"); 
					this._SessionCollectionByClientId = null;
                }
			}
		}

		/// <summary>
		/// Parent user, registered as a pre-save so it is saved before this client, letting
		/// ApplyPreSaveKeys copy its UserID into UserId.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public User UpToUserByUserId
		{
			get
			{
				// Returns null whenever lazy loading is disabled, even if a user was assigned
				// through the setter.
				if(this.es.IsLazyLoadDisabled) return null;
					
				// Loads at most once, by UserId; with a null UserId nothing is loaded and the
				// result is null.
				if(this._UpToUserByUserId == null && UserId != null)
				{
					this._UpToUserByUserId = new User();
					this._UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
				
		        		this._UpToUserByUserId.Query.Where(this._UpToUserByUserId.Query.UserID == this.UserId);
						this._UpToUserByUserId.Query.Load();
				}
				
				return this._UpToUserByUserId;
			}
			
			// Assigning null clears both UserId and the cache. For a user, UserId is set first
			// because the UserId setter clears _UpToUserByUserId when the key changes; caching the
			// user afterwards keeps it. For example, moving from UserId 3 to a user with UserID 5
			// wipes the old cache, and the new user is then stored.
			set
			{
				this.RemovePreSave("UpToUserByUserId");
				
				if(value == null)
				{
					this.UserId = null;
					this._UpToUserByUserId = null;
				}
				else
				{
				
					this.UserId = value.UserID;
					this._UpToUserByUserId = value;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
				}
				
			}
		}
		/// <summary>
		/// Maps a prefetch property name to its collection by reading the property, so the
		/// collection is created (and loaded when allowed). An unknown name returns null.
		/// </summary>
		protected override esEntityCollectionBase CreateCollectionForPrefetch(string name)
		{
			esEntityCollectionBase coll = null;
		
			switch (name)
			{
				case "MessageCollectionByClientId":
					coll = this.MessageCollectionByClientId;
					break;
				case "SessionCollectionByClientId":
					coll = this.SessionCollectionByClientId;
					break;				
				default:				
					break;
			}

			return coll;
		}

		/// <summary>
		/// Lists the two child collections for hierarchical binding; each descriptor receives a
		/// blank element of its item type.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

			props.Add(new esPropertyDescriptor(this, "MessageCollectionByClientId", typeof(MessageCollection), new Message()));
			props.Add(new esPropertyDescriptor(this, "SessionCollectionByClientId", typeof(SessionCollection), new Session()));
	
			return props;
		}
			
        /// <summary>
        /// Used internally for retrieving AutoIncrementing keys
        /// during hierarchical PreSave.
        /// </summary>
		protected override void ApplyPreSaveKeys()
		{
			// Skipped for a deleted client; otherwise the cached user's key replaces UserId.
			if(!this.es.IsDeleted && this._UpToUserByUserId != null)
			{
				this.UserId = this._UpToUserByUserId.UserID;
			}
		}

        /// <summary>
        /// Sets the key only on rows in the added state, so rows loaded from the database keep
        /// their existing values.
        /// </summary>
        private void Apply(esEntityCollectionBase coll, string key, object value)
        {
           	foreach(esEntity entity in coll)
        	{
        		if(entity.es.IsAdded) 
				{
					entity.SetProperty(key, value);
				}
        	}
        }		
		
        /// <summary>
        /// Used internally for retrieving AutoIncrementing keys
        /// during hierarchical PostSave.
        /// </summary>
		protected override void ApplyPostSaveKeys()
		{			
			// Only collections that were already created are touched; reading the properties here
			// would create them and possibly load them.
			if(this._MessageCollectionByClientId != null)
			{
				Apply(this._MessageCollectionByClientId, "ClientId", this.ClientId);
			}
			if(this._SessionCollectionByClientId != null)
			{
				Apply(this._SessionCollectionByClientId, "ClientId", this.ClientId);
			}			
		}
	}
}
