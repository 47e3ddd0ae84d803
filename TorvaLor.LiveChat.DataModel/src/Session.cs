/*
 * Session entity that adds relationship handling on top of the generated column properties. It
 * provides a lazily loaded message collection, lazily loaded agent, category and client parents,
 * and static delete, create and load helpers. Parents are registered as pre-save dependents and
 * the message collection as a post-save dependent. A hierarchical save can therefore copy parent
 * keys into this row through ApplyPreSaveKeys, and afterwards push this SessionId into newly added
 * messages through ApplyPostSaveKeys. Each cached relation object takes this entity's connection
 * name, and the prefetch map joins messages back to sessions.
 */
using System;
using System.Diagnostics;

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]
	[System.Xml.Serialization.XmlType("Session")]	
	[System.Runtime.Serialization.DataContract]
	[System.Runtime.Serialization.KnownType(typeof(TorvaLor.LiveChat.DataModel.Session))]
	[DebuggerDisplay("Data = {Debug}")]
	public class Session : esSession
	{	
		/// <summary>
		/// The base debugger view is shown at root level, so its rows appear directly under the
		/// entity in the debugger.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.RootHidden)]
		protected override EntitySpaces.Core.esEntityDebuggerView[] Debug 
		{
			get
			{
				return base.Debug;
			}
		}
	
	
		public Session()
		{
		}
		
		/// <summary>
		/// Returns a fresh Session, so framework code that only knows the base entity type can
		/// create instances of this concrete class.
		/// </summary>
		public override EntitySpaces.Core.esEntity CreateInstance()
		{
			return new Session();
		}
		
		#region Static Quick Access Methods
			
		///<summary>
		///	Deletes the entity with the given primary key.
		///</summary>
		public static void Delete(int sessionId)
		{
			Session entity = new Session();
			entity.SessionId = sessionId;
			// Accepting changes moves the new object out of its added state, so it stands for an
			// existing row with this key. MarkAsDeleted and Save then remove that row instead of
			// discarding a never-saved insert.
			entity.AcceptChanges();
			
			entity.MarkAsDeleted();
			entity.Save();
		}
		
		///<summary>
		///	Deletes the entity with the given primary key using the given access type.
		///</summary>
		public static void Delete(int sessionId, EntitySpaces.Interfaces.esSqlAccessType sqlAccessType)
		{
            Session entity = new Session();
			entity.SessionId = sessionId;
			entity.AcceptChanges();
			
            entity.MarkAsDeleted();
			// Same steps as the other overload, but Save runs with the caller's access type
			// instead of the connection's setting.
			entity.Save(sqlAccessType);
		}
        #endregion
		
		#region Prefetch Logic
		
		/// <summary>
		/// Describes how messages link to sessions for prefetching: both sides use the single
		/// SessionId column, and the delegate below builds the join.
		/// </summary>
		static public EntitySpaces.Interfaces.esPrefetchMap Prefetch_MessageCollectionBySessionId
		{
			get
		{
			EntitySpaces.Interfaces.esPrefetchMap map = new EntitySpaces.Interfaces.esPrefetchMap();
		
			map.PrefetchDelegate = MessageCollectionBySessionId_Delegate;
			map.PropertyName = "MessageCollectionBySessionId";
			map.MyColumnName = "SessionId";
			map.ParentColumnName = "SessionId";
			map.IsMultiPartKey = false;
			
			return map;
			}
		}

		static private void MessageCollectionBySessionId_Delegate(EntitySpaces.Interfaces.esPrefetchParameters data)
		{
			#region SessionQuery

			// Each call takes a fresh alias from the prefetch parameters, so repeated joins in one
			// chain do not collide.
			SessionQuery query = new SessionQuery(data.NextAlias());

			#endregion
				
			#region MessageQuery    
			
			// The message query from an earlier level is reused when present; otherwise a new
			// aliased message query starts the chain.
			MessageQuery myQuery = data.You == null? new MessageQuery(data.NextAlias()) : data.You as MessageQuery; 

			#endregion

			#region Join Logic

			// The first level makes the message query the root, so every later join hangs off that
			// single root.
			if(data.Root == null)
				data.Root = myQuery;
		
			data.Root.InnerJoin(query).On(query.SessionId == myQuery.SessionId);

			// Handing the session query on as the current node lets a further level join onto
			// sessions.
			data.You = query;
			
			#endregion
		}

		#endregion
		
		#region Subqueries

		[System.Xml.Serialization.XmlIgnore]
		public MessageCollection MessageCollectionBySessionId
		{
			get
			{
				// The collection is built once and cached; later reads return the same object
				// until the setter clears it.
				if(this._MessageCollectionBySessionId == null)
				{
					this._MessageCollectionBySessionId = new MessageCollection();
					this._MessageCollectionBySessionId.es.Connection.Name = this.es.Connection.Name;
					// Registering the collection as post-save lets a hierarchical save of this
					// session also save its messages after the session row.
					this.SetPostSave("MessageCollectionBySessionId", this._MessageCollectionBySessionId);
				
					// Don't Lazy Load on new objects
					if(this.SessionId != null)
					{
						if(this.es.IsLazyLoadDisabled == false)
						{
							this._MessageCollectionBySessionId.Query.Where(this._MessageCollectionBySessionId.Query.SessionId == this.SessionId);
					
							// With lazy loading disabled, the collection stays empty even for a
							// saved session.
							this._MessageCollectionBySessionId.Query.Load();
						}
				
						// The foreign key is recorded even without loading, so messages added to
						// the collection can carry this SessionId.
						this._MessageCollectionBySessionId.fks.Add("SessionId", this.SessionId);
					}
				}

				return this._MessageCollectionBySessionId;
			}

			set
			{
				// Only null is accepted. Assigning null drops the cached collection and its
				// post-save registration, so the next read rebuilds and reloads it.
				if (value != null)
					throw new Exception("'value' Must be null");
		
				if (this._MessageCollectionBySessionId != null)
				{
					this.RemovePostSave("MessageCollectionBySessionId");
					this._MessageCollectionBySessionId = null;
				}
			} 
		}

		private MessageCollection _MessageCollectionBySessionId;
		#endregion

		#region Up Hierarchy

		[System.Xml.Serialization.XmlIgnore]
		public Agent UpToAgentByAgentId
		{
			get
			{
				// With lazy loading disabled the getter returns null, whether or not a parent was
				// cached or assigned.
				if(this.es.IsLazyLoadDisabled)
					return null;

				// Loads the agent at most once per key. The AgentId setter clears this cache when
				// the key changes, so the next read reloads.
				if(this._UpToAgentByAgentId == null && AgentId != null)
				{
					this._UpToAgentByAgentId = new Agent();
					this._UpToAgentByAgentId.es.Connection.Name = this.es.Connection.Name;
					// Registered as pre-save, so a hierarchical save writes the agent before this
					// session and ApplyPreSaveKeys can copy its key.
					this.SetPreSave("UpToAgentByAgentId", this._UpToAgentByAgentId);
					this._UpToAgentByAgentId.Query.Where(this._UpToAgentByAgentId.Query.AgentId == this.AgentId);
					this._UpToAgentByAgentId.Query.Load();
				}
				
				return this._UpToAgentByAgentId;
			}
			
			set
			{
				// The old registration is always removed first, so at most one agent is queued for
				// pre-save.
				this.RemovePreSave("UpToAgentByAgentId");
				if(value == null)
				{
					this.AgentId = null;
					this._UpToAgentByAgentId = null;
				}
				else
				{
					// The key is copied before the cache field is set because the AgentId setter
					// clears that field when the value changes.
					this.AgentId = value.AgentId;
					this._UpToAgentByAgentId = value;
					this.SetPreSave("UpToAgentByAgentId", this._UpToAgentByAgentId);
				}
			}
		}
		
		[System.Xml.Serialization.XmlIgnore]
		public Category UpToCategoryByCategoryId
		{
			get
			{
				// Same pattern as UpToAgentByAgentId, for the category key.
				if(this.es.IsLazyLoadDisabled)
					return null;

				if(this._UpToCategoryByCategoryId == null && CategoryId != null)
				{
					this._UpToCategoryByCategoryId = new Category();
					this._UpToCategoryByCategoryId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToCategoryByCategoryId", this._UpToCategoryByCategoryId);
					this._UpToCategoryByCategoryId.Query.Where(this._UpToCategoryByCategoryId.Query.CategoryId == this.CategoryId);
					this._UpToCategoryByCategoryId.Query.Load();
				}
				
				return this._UpToCategoryByCategoryId;
			}
			
			set
			{
				// Same ordering as the agent setter: the CategoryId assignment would otherwise
				// clear the cached object.
				this.RemovePreSave("UpToCategoryByCategoryId");
				if(value == null)
				{
					this.CategoryId = null;
					this._UpToCategoryByCategoryId = null;
				}
				else
				{
					this.CategoryId = value.CategoryId;
					this._UpToCategoryByCategoryId = value;
					this.SetPreSave("UpToCategoryByCategoryId", this._UpToCategoryByCategoryId);
				}
			}
		}
		
		[System.Xml.Serialization.XmlIgnore]
		public Client UpToClientByClientId
		{
			get
			{
				// Same pattern as UpToAgentByAgentId, for the client key.
				if(this.es.IsLazyLoadDisabled)
					return null;

				if(this._UpToClientByClientId == null && ClientId != null)
				{
					this._UpToClientByClientId = new Client();
					this._UpToClientByClientId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToClientByClientId", this._UpToClientByClientId);
					this._UpToClientByClientId.Query.Where(this._UpToClientByClientId.Query.ClientId == this.ClientId);
					this._UpToClientByClientId.Query.Load();
				}
				
				return this._UpToClientByClientId;
			}
			
			set
			{
				// Same ordering as the agent setter, for ClientId.
				this.RemovePreSave("UpToClientByClientId");
				if(value == null)
				{
					this.ClientId = null;
					this._UpToClientByClientId = null;
				}
				else
				{
					this.ClientId = value.ClientId;
					this._UpToClientByClientId = value;
					this.SetPreSave("UpToClientByClientId", this._UpToClientByClientId);
				}
			}
		}

		#endregion
		
		protected override EntitySpaces.Core.esEntityCollectionBase CreateCollectionForPrefetch(string name)
		{
			// Maps a prefetch property name to its collection through the getter, which may
			// lazy-load. Any unknown name returns null.
			EntitySpaces.Core.esEntityCollectionBase coll = null;
			switch (name)
			{
				case "MessageCollectionBySessionId":
					coll = this.MessageCollectionBySessionId;
					break;
			}

			return coll;
		}
		protected override System.Collections.Generic.List<EntitySpaces.Core.esPropertyDescriptor> GetHierarchicalProperties()
		{
			System.Collections.Generic.List<EntitySpaces.Core.esPropertyDescriptor> props = new System.Collections.Generic.List<EntitySpaces.Core.esPropertyDescriptor>();
			// The only hierarchical child is the message collection; the Message instance gives
			// the descriptor a sample element.
			props.Add(new EntitySpaces.Core.esPropertyDescriptor(this, "MessageCollectionBySessionId", typeof(MessageCollection), new Message()));
	

			return props;
		}		
		
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			// Runs after parents are saved; a newly inserted parent's generated key replaces this
			// row's foreign key. Deleted sessions are left untouched.
			if(!this.es.IsDeleted && this._UpToAgentByAgentId != null)
			{
				this.AgentId = this._UpToAgentByAgentId.AgentId;
			}
			if(!this.es.IsDeleted && this._UpToCategoryByCategoryId != null)
			{
				this.CategoryId = this._UpToCategoryByCategoryId.CategoryId;
			}
			if(!this.es.IsDeleted && this._UpToClientByClientId != null)
			{
				this.ClientId = this._UpToClientByClientId.ClientId;
			}
		}
		
		private void Apply(EntitySpaces.Core.esEntityCollectionBase coll, string key, object value)
		{
			foreach (EntitySpaces.Core.esEntity entity in coll)
			{
				// Only added entities receive the key, so messages already stored keep their
				// existing SessionId.
				if (entity.es.IsAdded)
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
			// Runs after this session is saved, so a newly generated SessionId reaches messages
			// added to the collection before the save.
			if(this._MessageCollectionBySessionId != null)
			{
				Apply(this._MessageCollectionBySessionId, "SessionId", this.SessionId);
			}
		}
		
		#region Factory Methods
	
		/// <summary>
		/// 	Creates a new <see cref="Session"/> instance.
		/// </summary>
		/// <remarks>The item is saved immediately.</remarks>
		public static Session Create(int portalId, int categoryId, int clientId, string urlReferrer, string question, string notes)
		{
			// AgentId, IsActive and the dates are not set here. For example, Create(1, 2, 3,
			// referrer, "Hi", null) saves a row with PortalId 1, CategoryId 2 and ClientId 3.
			var item = new Session();
 
			item.PortalId = portalId;
			item.CategoryId = categoryId;
			item.ClientId = clientId;
			item.Question = question;
			item.UrlReferrer = urlReferrer;
			item.Notes = notes;
			item.Save();
			
			return item;
		}

		/// <summary>
		/// 	Gets an instance of <see cref="Session"/> by its primary key.
		/// </summary>
		public static Session Load(int? sessionId)
		{
			var item = new Session();
 
			// With a null key no query runs. The load result is discarded, so a key with no row
			// also returns an unloaded entity rather than null.
			if (sessionId != null) item.LoadByPrimaryKey((int)sessionId);

			return item;
		}

		#endregion
		
	}
}
