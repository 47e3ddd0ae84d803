/*
 * Extends the EntitySpaces user entity with three child collections, Agents, Clients and
 * UserPortals, each tied to the user through a UserId column. Each collection is built on first
 * access and loaded by the user's UserID unless lazy loading is off. It is also registered with
 * the base entity so it takes part in saving. Static prefetch maps let a query fetch these
 * children in bulk by chaining inner joins back to the user table, and CreateCollectionForPrefetch
 * maps their property names to the same getters. Before a save, ApplyPostSaveKeys copies UserID
 * into each newly added child so the new rows point at this user.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Diagnostics;
using System.Collections.Generic;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]
	[DataContract]
	[KnownType(typeof(User))]
	[XmlType("User")]
	[DebuggerDisplay("Data = {Debug}")]
	public class User : esUser
	{
		/// <summary>
		/// Cached child collections. Each stays null until its getter first runs, and is reset to
		/// null when null is assigned to the property.
		/// </summary>
		private AgentCollection _AgentCollectionByUserId;
		private ClientCollection _ClientCollectionByUserId;
		private UserPortalCollection _UserPortalCollectionByUserId;
	
		public User()
		{
		}	
		
		#region DEBUGGING

		[DebuggerBrowsableAttribute( DebuggerBrowsableState.RootHidden )]
		override protected esEntityDebuggerView[] Debug
		{
			get
			{
				return base.Debug;
			}
		}    

		#endregion

		/// <summary>
		/// Returns a new User, so objects the base class creates are of this concrete type rather
		/// than the abstract esUser.
		/// </summary>
		override public esEntity CreateInstance()
		{
			return new User();
		}
			
		
		/// <summary>
		/// Deletes by key without loading the row first: a blank User gets only its UserID, is
		/// marked deleted and saved.
		/// </summary>
		static public void Delete(int userID)
		{
			User obj = new User();
			obj.UserID = userID;
			// AcceptChanges makes the key-only object count as an existing, unchanged row, so
			// MarkAsDeleted flags it for deletion instead of treating it as a new, unsaved one.
			obj.AcceptChanges();
			obj.MarkAsDeleted();
			obj.Save();
		}
	
		/// <summary>
		/// Same steps as the overload above, but the access type is passed on to Save.
		/// </summary>
		static public void Delete(int userID, esSqlAccessType sqlAccessType)
		{
			User obj = new User();
			obj.UserID = userID;
			obj.AcceptChanges();
			obj.MarkAsDeleted();
			obj.Save(sqlAccessType);
		}
	
		#region AgentCollectionByUserId

		/// <summary>
		/// Prefetch description for Agents: the child's UserId column matches the parent's UserID
		/// column, and the delegate below adds the join.
		/// </summary>
		static public esPrefetchMap Prefetch_AgentCollectionByUserId
		{
			get
			{
				return new esPrefetchMap
				{
					PrefetchDelegate = new esPrefetchDelegate(AgentCollectionByUserId_Delegate),
					PropertyName = "AgentCollectionByUserId",
					MyColumnName = "UserId",
					ParentColumnName = "UserID",
					IsMultiPartKey = false
				};
			}
		}

		static private void AgentCollectionByUserId_Delegate(esPrefetchParameters data)
		{
			// Builds one join step. The parent UserQuery gets a fresh alias, and the child query
			// is the one left in data.You by an earlier step, or a new AgentQuery on the first
			// step.
			UserQuery parent = new UserQuery(data.NextAlias());
			
			AgentQuery me = data.You != null ? data.You as AgentQuery : new AgentQuery(data.NextAlias());

			// Only the first step sets Root, so later steps keep adding joins onto that same root
			// query.
			if(data.Root == null)
				data.Root = me;
				
			data.Root.InnerJoin(parent).On(parent.UserID == me.UserId);

			// Hands the parent query to the next step, so a deeper prefetch level joins onto this
			// user query.
			data.You = parent;
		}
		
		/// <summary>
		/// Represents the collection of Agents by UserId.
		/// </summary>
		[XmlIgnore]
		public AgentCollection AgentCollectionByUserId
		{
			get
			{
				if(_AgentCollectionByUserId == null)
				{
					_AgentCollectionByUserId = new AgentCollection();
					// The child collection uses the same named connection as this user, so both
					// load from the same database.
					_AgentCollectionByUserId.es.Connection.Name = base.es.Connection.Name;
					// Registers the collection with the base entity under its property name; the
					// setter removes it under that same name.
					this.SetPostSave("AgentCollectionByUserId", _AgentCollectionByUserId);
					
					// A user with no UserID yet, such as a new one, gets an empty collection:
					// nothing is loaded and no key is recorded, and ApplyPostSaveKeys supplies the
					// key at save time.
					if(UserID != null)
					{						   
						// With lazy loading disabled the collection stays empty, but the key below
						// is still recorded.
						if (!this.es.IsLazyLoadDisabled)
						{
							_AgentCollectionByUserId.Query.Where(_AgentCollectionByUserId.Query.UserId == this.UserID);
							_AgentCollectionByUserId.Query.Load();
						}

						// 'lock in' the fk to help with the fk propogation
						_AgentCollectionByUserId.fks.Add("UserId", this.UserID);
					}
				}
				return _AgentCollectionByUserId;
			}
			
			set
			{
				// Only null may be assigned; doing so drops the cached collection so the next read
				// builds and loads it again.
				if(value != null) throw new Exception("'value' Must be null");
				
				if(_AgentCollectionByUserId != null) 
				{ 
					// Unregisters the collection first, so a dropped collection is no longer saved
					// with this user.
					this.RemovePostSave("AgentCollectionByUserId"); 
					_AgentCollectionByUserId = null;
					
				}
			} 
		}
		#endregion
		
		#region ClientCollectionByUserId

		/// <summary>
		/// Same layout as the Agent prefetch, for the Client table's UserId column.
		/// </summary>
		static public esPrefetchMap Prefetch_ClientCollectionByUserId
		{
			get
			{
				return new esPrefetchMap
				{
					PrefetchDelegate = new esPrefetchDelegate(ClientCollectionByUserId_Delegate),
					PropertyName = "ClientCollectionByUserId",
					MyColumnName = "UserId",
					ParentColumnName = "UserID",
					IsMultiPartKey = false
				};
			}
		}

		/// <summary>
		/// Same join steps as the Agent delegate, with ClientQuery as the child.
		/// </summary>
		static private void ClientCollectionByUserId_Delegate(esPrefetchParameters data)
		{
			UserQuery parent = new UserQuery(data.NextAlias());
			
			ClientQuery me = data.You != null ? data.You as ClientQuery : new ClientQuery(data.NextAlias());

			if(data.Root == null)
				data.Root = me;
				
			data.Root.InnerJoin(parent).On(parent.UserID == me.UserId);

			data.You = parent;
		}
		
		/// <summary>
		/// Represents the collection of Clients by UserId.
		/// </summary>
		[XmlIgnore]
		public ClientCollection ClientCollectionByUserId
		{
			// Built, loaded and registered the same way as the Agent collection.
			get
			{
				if(_ClientCollectionByUserId == null)
				{
					_ClientCollectionByUserId = new ClientCollection();
					_ClientCollectionByUserId.es.Connection.Name = base.es.Connection.Name;
					this.SetPostSave("ClientCollectionByUserId", _ClientCollectionByUserId);
					
					if(UserID != null)
					{						   
						if (!this.es.IsLazyLoadDisabled)
						{
							_ClientCollectionByUserId.Query.Where(_ClientCollectionByUserId.Query.UserId == this.UserID);
							_ClientCollectionByUserId.Query.Load();
						}

						// 'lock in' the fk to help with the fk propogation
						_ClientCollectionByUserId.fks.Add("UserId", this.UserID);
					}
				}
				return _ClientCollectionByUserId;
			}
			
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(_ClientCollectionByUserId != null) 
				{ 
					this.RemovePostSave("ClientCollectionByUserId"); 
					_ClientCollectionByUserId = null;
					
				}
			} 
		}
		#endregion
		
		#region UserPortalCollectionByUserId

		/// <summary>
		/// Same layout as the Agent prefetch, for the UserPortal table's UserId column.
		/// </summary>
		static public esPrefetchMap Prefetch_UserPortalCollectionByUserId
		{
			get
			{
				return new esPrefetchMap
				{
					PrefetchDelegate = new esPrefetchDelegate(UserPortalCollectionByUserId_Delegate),
					PropertyName = "UserPortalCollectionByUserId",
					MyColumnName = "UserId",
					ParentColumnName = "UserID",
					IsMultiPartKey = false
				};
			}
		}

		/// <summary>
		/// Same join steps as the Agent delegate, with UserPortalQuery as the child.
		/// </summary>
		static private void UserPortalCollectionByUserId_Delegate(esPrefetchParameters data)
		{
			UserQuery parent = new UserQuery(data.NextAlias());
			
			UserPortalQuery me = data.You != null ? data.You as UserPortalQuery : new UserPortalQuery(data.NextAlias());

			if(data.Root == null)
				data.Root = me;
				
			data.Root.InnerJoin(parent).On(parent.UserID == me.UserId);

			data.You = parent;
		}
		
		/// <summary>
		/// Represents the collection of UserPortals by UserId.
		/// </summary>
		[XmlIgnore]
		public UserPortalCollection UserPortalCollectionByUserId
		{
			// Built, loaded and registered the same way as the Agent collection.
			get
			{
				if(_UserPortalCollectionByUserId == null)
				{
					_UserPortalCollectionByUserId = new UserPortalCollection();
					_UserPortalCollectionByUserId.es.Connection.Name = base.es.Connection.Name;
					this.SetPostSave("UserPortalCollectionByUserId", _UserPortalCollectionByUserId);
					
					if(UserID != null)
					{						   
						if (!this.es.IsLazyLoadDisabled)
						{
							_UserPortalCollectionByUserId.Query.Where(_UserPortalCollectionByUserId.Query.UserId == this.UserID);
							_UserPortalCollectionByUserId.Query.Load();
						}

						// 'lock in' the fk to help with the fk propogation
						_UserPortalCollectionByUserId.fks.Add("UserId", this.UserID);
					}
				}
				return _UserPortalCollectionByUserId;
			}
			
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(_UserPortalCollectionByUserId != null) 
				{ 
					this.RemovePostSave("UserPortalCollectionByUserId"); 
					_UserPortalCollectionByUserId = null;
					
				}
			} 
		}
		#endregion
		
		#region EntityCollection Related
		
		/// <summary>
		/// Maps a prefetch PropertyName to its collection through the getters. Reading a getter can
		/// trigger its lazy load, and an unknown name gives null. The case labels must match the
		/// PropertyName strings in the prefetch maps exactly.
		/// </summary>
		override protected esEntityCollectionBase CreateCollectionForPrefetch(string name)
		{
			esEntityCollectionBase coll = null;
			
			switch(name)
			{
				case "AgentCollectionByUserId":
					coll = this.AgentCollectionByUserId;
					break;
				case "ClientCollectionByUserId":
					coll = this.ClientCollectionByUserId;
					break;
				case "UserPortalCollectionByUserId":
					coll = this.UserPortalCollectionByUserId;
					break;
				default:
					coll = null;
					break;			
			}			
			
			return coll;
		}		

		/// <summary>
		/// Gets a List of esPropertyDescriptors that correspond to this entities 
		/// esEntityCollections.  Useful for Dependency Injection and Generic operations
		/// if you name your properties exactly as their PropertyName is below.
		/// </summary>
		override protected List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			// Each descriptor pairs a child property name with its collection type and a blank
			// sample entity of the child type.
			return new List<esPropertyDescriptor>
			{
				 new esPropertyDescriptor(this, "AgentCollectionByUserId", typeof(AgentCollection), new Agent())
				,new esPropertyDescriptor(this, "ClientCollectionByUserId", typeof(ClientCollection), new Client())
				,new esPropertyDescriptor(this, "UserPortalCollectionByUserId", typeof(UserPortalCollection), new UserPortal())
			};
		}
		#endregion
		
		#region Protected - esEntity overrides
		
		/// <summary>
		/// Sets the key only on entities in the added state; rows that already exist keep their
		/// stored value.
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
		/// Called just before the base class Save() to propogate all key values down the heirarchy.
		/// </summary>
		override protected void ApplyPostSaveKeys()
		{
			// Reads the fields, not the properties, so a collection that was never opened is
			// skipped instead of loaded. For example, once UserID is 42, every added Agent, Client
			// or UserPortal in an opened collection gets UserId 42.
			if(_AgentCollectionByUserId != null)
			{
				this.Apply(_AgentCollectionByUserId, "UserId", this.UserID);
			}
			if(_ClientCollectionByUserId != null)
			{
				this.Apply(_ClientCollectionByUserId, "UserId", this.UserID);
			}
			if(_UserPortalCollectionByUserId != null)
			{
				this.Apply(_UserPortalCollectionByUserId, "UserId", this.UserID);
			}
		}
		#endregion	
		
	}
}
