/*
 * Extends the generated agent entity with three things: lookups by primary key and by user id,
 * static deletes by key, and the wiring for its related records. Those records are lazily loaded
 * message and session collections keyed by AgentId, and a parent user keyed by UserId. The child
 * collections are registered to save after the agent and get the agent's AgentId once it is saved.
 * The parent user is registered to save before the agent, and its UserID is copied onto the agent
 * first. The prefetch maps let a query fill the child collections for many agents through joins
 * built by the private delegates, and CreateCollectionForPrefetch hands back the collection each
 * map names.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable, XmlType("Agent"), DebuggerDisplay("Data = {Debug}"), DataContract, KnownType(typeof(Agent))]
	public class Agent : esAgent
	{
        #region Static Methods
        /// <summary>
        /// With a null agentId the entity is returned empty and unloaded. Otherwise the row is
        /// loaded, but the bool from LoadByPrimaryKey is discarded, so a missing key also yields an
        /// empty entity rather than null.
        /// </summary>
        public static Agent Load(int? agentId)
        {
            var entity = new Agent();
            if(agentId.HasValue)
            {
                entity.LoadByPrimaryKey((int) agentId);
            }

            return entity;
        }

        /// <summary>
        /// The Load result is ignored, so when no agent row has this UserId the returned entity is
        /// empty, never null; use IsAgent to test whether one exists.
        /// </summary>
        public static Agent LoadByUserId(int userId)
        {
            var agentQuery = new AgentQuery();

            agentQuery.Where(
                agentQuery.UserId == userId
            );
            var agent = new Agent();
            agent.Load(agentQuery);

            return agent;
        }

        /// <summary>
        /// Loads every agent row with this UserId into a collection and returns true when there is
        /// at least one.
        /// </summary>
        public static bool IsAgent(int userId)
        {
            var agentQuery = new AgentQuery();

            agentQuery.Where(
                agentQuery.UserId == userId
            );
            var agentCollection = new AgentCollection();
            agentCollection.Load(agentQuery);

            return agentCollection.Count > 0;
        }
        #endregion

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.RootHidden)]
		protected override esEntityDebuggerView[] Debug
		{
			get
			{
				return base.Debug;
			}
		}

		public override esEntity CreateInstance()
		{
			return new Agent();
		}
		
	
		/// <summary>
		/// Deletes an instance of the entity from the database.
		/// </summary>
		/// <param name="agentId">System.Int32</param>
		static public void Delete(int agentId)
		{
			var obj = new Agent();
			obj.AgentId = agentId;
			// AcceptChanges before MarkAsDeleted makes the key-only entity count as an existing
			// row, so Save issues a delete by AgentId instead of handling it as a new, never-saved
			// entity.
			obj.AcceptChanges();
			obj.MarkAsDeleted();
			obj.Save();
		}

		/// <summary>
		/// Executes a query to delete one or more instances of the entity from the database.
		/// </summary>
		/// <param name="sqlAccessType">Allows you to override the global sql access type setting for this method call.</param>
		/// <param name="agentId">System.Int32</param>
		static public void Delete(int agentId, esSqlAccessType sqlAccessType)
		{
			// The same key-only delete as the overload above, except that Save uses the access
			// type given here instead of the connection's setting.
			var obj = new Agent();
			obj.AgentId = agentId;
			obj.AcceptChanges();
			obj.MarkAsDeleted();
			obj.Save(sqlAccessType);
		}
		
		#region Prefetch
		
		/// <summary>
		/// Describes prefetching each agent's messages into MessageCollectionByAgentId, matching
		/// child to parent through the AgentId column on both sides; the delegate builds the join
		/// that limits the message query.
		/// </summary>
		static public esPrefetchMap Prefetch_MessageCollectionByAgentId
		{
			get
			{			
				return new esPrefetchMap()
				{				
					PrefetchDelegate = MessageCollectionByAgentId_Delegate
	    			, PropertyName = "MessageCollectionByAgentId"
	    			, MyColumnName = "AgentId"
				    , ParentColumnName = "AgentId"
					, IsMultiPartKey = false
				};
			}
		}
		
        /// <summary>
        /// When levels are chained, data.You holds the previous level's query; otherwise a fresh
        /// aliased MessageQuery is made and becomes the root. An aliased AgentQuery is inner-joined
        /// to the root on AgentId, and setting data.You to it last lets a further level join from
        /// the agent query.
        /// </summary>
        static private void MessageCollectionByAgentId_Delegate(esPrefetchParameters data)
        {
			var agentQuery = new AgentQuery(data.NextAlias());
			var messageQuery = data.You != null ? data.You as MessageQuery : new MessageQuery(data.NextAlias());

			if(data.Root == null)
			{
				data.Root = messageQuery;
			}

			data.Root.InnerJoin(agentQuery).On(agentQuery.AgentId == messageQuery.AgentId);
			
			data.You = agentQuery;
        }
		
		static public esPrefetchMap Prefetch_SessionCollectionByAgentId
		{
			get
			{			
				return new esPrefetchMap()
				{				
					PrefetchDelegate = SessionCollectionByAgentId_Delegate
	    			, PropertyName = "SessionCollectionByAgentId"
	    			, MyColumnName = "AgentId"
				    , ParentColumnName = "AgentId"
					, IsMultiPartKey = false
				};
			}
		}
		
        /// <summary>
        /// Same join pattern as the message delegate, with SessionQuery as the child query joined
        /// to agents on AgentId.
        /// </summary>
        static private void SessionCollectionByAgentId_Delegate(esPrefetchParameters data)
        {
			var agentQuery = new AgentQuery(data.NextAlias());
			var sessionQuery = data.You != null ? data.You as SessionQuery : new SessionQuery(data.NextAlias());

			if(data.Root == null)
			{
				data.Root = sessionQuery;
			}

			data.Root.InnerJoin(agentQuery).On(agentQuery.AgentId == sessionQuery.AgentId);
			
			data.You = agentQuery;
        }
				
		#endregion
		
		#region Associations
		#region MessageCollectionByAgentId
		
		[XmlIgnore]
		public MessageCollection MessageCollectionByAgentId
		{
			get
			{						
				// The collection is built once per entity: it shares this agent's connection name
				// and is registered to save after the agent. Rows are read only when AgentId is
				// set and lazy loading is on, so for a new agent it starts empty and just queues
				// added messages.
				if(this._MessageCollectionByAgentId == null)
				{
					this._MessageCollectionByAgentId = new MessageCollection();
					this._MessageCollectionByAgentId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("MessageCollectionByAgentId", this._MessageCollectionByAgentId);				
					if(this.AgentId != null)
					{
						if(!this.es.IsLazyLoadDisabled)
						{
							this._MessageCollectionByAgentId.Query.Where(this._MessageCollectionByAgentId.Query.AgentId == this.AgentId);					
							this._MessageCollectionByAgentId.Query.Load();
						}

						// Auto-hookup Foreign Keys
						this._MessageCollectionByAgentId.fks.Add("AgentId", this.AgentId);
					}
				}

				return this._MessageCollectionByAgentId;
			}
			
			set
			{
				// Only null is accepted, and any other value throws. Null drops the cached
				// collection and its post-save registration, so the next get builds and reloads
				// it.
				if(value != null) throw new Exception("'value' Must be null");
			
				if(this._MessageCollectionByAgentId != null) 
				{ 
					this.RemovePostSave("MessageCollectionByAgentId"); 
					this._MessageCollectionByAgentId = null;
				} 
			} 			
		}

		/// <summary>
		/// Internal member to hold onto a List of DataModel.Message objects.
		/// This is to queue them in case the parents objects are
		/// new and don't currently exist in the database.
		/// </summary>
		private MessageCollection _MessageCollectionByAgentId;
		#endregion

		#region SessionCollectionByAgentId
		
		[XmlIgnore]
		public SessionCollection SessionCollectionByAgentId
		{
			get
			{						
				// Same lazy build, conditional load and foreign-key hookup as
				// MessageCollectionByAgentId, for sessions.
				if(this._SessionCollectionByAgentId == null)
				{
					this._SessionCollectionByAgentId = new SessionCollection();
					this._SessionCollectionByAgentId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("SessionCollectionByAgentId", this._SessionCollectionByAgentId);				
					if(this.AgentId != null)
					{
						if(!this.es.IsLazyLoadDisabled)
						{
							this._SessionCollectionByAgentId.Query.Where(this._SessionCollectionByAgentId.Query.AgentId == this.AgentId);					
							this._SessionCollectionByAgentId.Query.Load();
						}

						// Auto-hookup Foreign Keys
						this._SessionCollectionByAgentId.fks.Add("AgentId", this.AgentId);
					}
				}

				return this._SessionCollectionByAgentId;
			}
			
			set
			{
				// As with messages, only null is accepted, and it discards the cached sessions and
				// their post-save registration.
				if(value != null) throw new Exception("'value' Must be null");
			
				if(this._SessionCollectionByAgentId != null) 
				{ 
					this.RemovePostSave("SessionCollectionByAgentId"); 
					this._SessionCollectionByAgentId = null;
				} 
			} 			
		}

		/// <summary>
		/// Internal member to hold onto a List of DataModel.Session objects.
		/// This is to queue them in case the parents objects are
		/// new and don't currently exist in the database.
		/// </summary>
		private SessionCollection _SessionCollectionByAgentId;
		#endregion

				
		#region UpToUserByUserId - Many To One
		[XmlIgnore]
		public User UpToUserByUserId
		{
			get
			{
				// Returns null whenever lazy loading is disabled, even if a user was assigned
				// through the setter.
				if(base.es.IsLazyLoadDisabled) return null;
			
				// The user is loaded once while UserId is set. Registering it for pre-save lets it
				// be saved before this agent, so ApplyPreSaveKeys can copy its UserID.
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
			
			set
			{
				// Any earlier pre-save registration is dropped before the parent is replaced or
				// cleared.
				this.RemovePreSave("UpToUserByUserId");

				if(value == null)
				{
					this.UserId = null;
					this._UpToUserByUserId = null;
				}
				else
				{
					// UserId is set before the field because the UserId setter clears
					// _UpToUserByUserId whenever the id changes. For example, moving from user 5
					// to a User with UserID 8 clears the cache, and the next line then stores the
					// new object.
					this.UserId = value.UserID;
					this._UpToUserByUserId = value;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
				}
				
			}
		}
		#endregion
		
		#endregion

		#region esDataRequest Events
		/// <summary>
		/// Maps a prefetch PropertyName to its collection. Reading the property creates the
		/// collection if needed, and an unknown name gives null.
		/// </summary>
		protected override esEntityCollectionBase CreateCollectionForPrefetch(string name)
		{
			esEntityCollectionBase coll = null;
			
			switch (name)
			{
				case "MessageCollectionByAgentId":
					coll = this.MessageCollectionByAgentId;
					break;

				case "SessionCollectionByAgentId":
					coll = this.SessionCollectionByAgentId;
					break;

				default:
					coll = null;
					break;
			}	

			return coll;
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{	
            // Runs before this agent is saved and takes the parent user's UserID, which saving
            // that user first may have just generated. It is skipped for deletions and when no
            // parent object was set or loaded.
            if(!this.es.IsDeleted && this._UpToUserByUserId != null)
			{
				this.UserId = this._UpToUserByUserId.UserID;
			}
		}

        /// <summary>
        /// Lists the two child collections as hierarchical properties, each paired with a sample
        /// item of the child type.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            return new List<esPropertyDescriptor>
                        {
                            new esPropertyDescriptor(this, "MessageCollectionByAgentId", typeof (MessageCollection), new Message()),
                            new esPropertyDescriptor(this, "SessionCollectionByAgentId", typeof (SessionCollection), new Session())
                        };
        }

		/// <summary>
		/// Sets the key only on children still marked as added, so rows that are already saved keep
		/// their own values.
		/// </summary>
		private void Apply(esEntityCollectionBase coll, string key, object value)
		{
			foreach (esEntity obj in coll)
			{
				if (obj.es.IsAdded)
				{
					obj.SetProperty(key, value);
				}
			}
		}
		
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostSave.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
			// After the agent is saved, its AgentId (newly generated for an inserted agent) is
			// pushed to each added message and session. Collections that were never read are
			// skipped.
			if(this._MessageCollectionByAgentId != null)
			{
				this.Apply(this._MessageCollectionByAgentId, "AgentId", this.AgentId);
			}
			if(this._SessionCollectionByAgentId != null)
			{
				this.Apply(this._SessionCollectionByAgentId, "AgentId", this.AgentId);
			}
		}
		#endregion
	}
}
