/*
 * Maps one row of the Message table to an entity with nullable typed properties, string-based
 * access, lazy loading of its agent, client and session rows, and static helpers to delete, insert
 * and look up messages. Loading goes through LoadByPrimaryKey, which picks either a built query or
 * a stored procedure. InitQuery binds each query to this entity's load callback and connection.
 * Setting a foreign-key column drops the cached parent object, and before a save ApplyPreSaveKeys
 * copies keys back from any cached parents, which keeps the id columns and the parent objects in
 * step.
 */
namespace TorvaLor.LiveChat.DataModel {
	using System;

	using System.Data;
	using System.Data.SqlClient;
	using System.Data.Common;
	using EntitySpaces.Core;
	using EntitySpaces.Interfaces;
	using EntitySpaces.DynamicQuery;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using System.Collections;
    using System.Collections.Generic;
	


	/// <summary>
	/// Encapsulates the 'Message' table
	/// Availability: EntitySpaces Enterprise and/or Architect Editions
	/// </summary>

	[Serializable]
	[DataContract]	
	abstract public class esMessage : esEntity
	{
		/// <summary>
		/// Cached parent rows filled by the UpTo properties on Message; null means not loaded yet,
		/// or cleared because the matching id column changed.
		/// </summary>
		[CLSCompliant(false)]
		internal protected Agent _UpToAgentByAgentId;
		[CLSCompliant(false)]
		internal protected Client _UpToClientByClientId;
		[CLSCompliant(false)]
		internal protected Session _UpToSessionBySessionId;

		/// <summary>
		/// Not serialized; str() rebuilds it on first use after deserialization.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;

		public esMessage()
		{
		}
		
		/// <summary>
		/// Loads a single row of via the primary key
		/// Availability: EntitySpaces Enterprise and/or Architect Editions
		/// </summary>
		/// <param name="messageId">PK: var_MessageId</param>
		/// <returns>Returns true on success, false on failure or no row found.</returns>
		virtual public bool LoadByPrimaryKey(int messageId)
		{
			// The connection's configured access type decides between a built query and the stored
			// procedure named by es.spLoadByPrimaryKey.
			if (base.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(messageId);
			else
				return LoadByPrimaryKeyStoredProcedure(messageId);
		}

		/// <summary>
		/// Loads a single row of via the primary key
		/// Availability: EntitySpaces Enterprise and/or Architect Editions
		/// </summary>
		/// <param name="sqlAccessType">An override to the global SqlAccessType.</param>
		/// <param name="messageId">PK: var_MessageId</param>
		/// <returns>Returns true on success, false on failure or no row found.</returns>
		virtual public bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, int messageId)
		{
			// Same choice as above, but the caller's access type overrides the connection's
			// setting for this one load.
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(messageId);
			else
				return LoadByPrimaryKeyStoredProcedure(messageId);
		}
		
		/// <summary>
		/// Loads a single row of via the primary key
		/// Availability: EntitySpaces Enterprise and/or Architect Editions
		/// </summary>
		/// <param name="messageId">PK: var_MessageId</param>
		/// <returns>Returns true on success, false on failure or no row found.</returns>
		private bool LoadByPrimaryKeyDynamic(int messageId)
		{
			MessageQuery query = new MessageQuery();
			// Filters on MessageId alone; Load(MessageQuery) then binds the query to this entity
			// so the found row fills it.
			query.Where(query.MessageId == messageId);
			return Load(query);
		}


		/// <summary>
		/// Loads a single row of via the primary key, using the Stored Procedure
		/// Availability: EntitySpaces Enterprise and/or Architect Editions
		/// </summary>
		/// <param name="messageId">PK: var_MessageId</param>
		/// <returns>Returns true on success, false on failure or no row found.</returns>
		private bool LoadByPrimaryKeyStoredProcedure(int messageId)
		{
			esParameters parms = new esParameters();
			// Passes the key to the procedure as its single parameter, named MessageId.
			parms.Add("MessageId", messageId);
			return Load(esQueryType.StoredProcedure, base.es.spLoadByPrimaryKey, parms);
		}

		#region Columns Properties


		/// <summary>
		/// Availability: EntitySpaces Enterprise and/or Architect Editions
		/// </summary>
		/// <value>This property can be null.</value> 
		/// <remarks>
		/// </remarks>
		[DataMember (EmitDefaultValue=false)]
		virtual public System.Int32? PortalId 
	    {
			// Reads the PortalId column; a database null comes back as null.
			get { return base.GetSystemInt32("PortalId");  }
			set
			{
				// PropertyChanged is raised only when SetSystemInt32 returns true; every column
				// setter below follows the same pattern.
				if( base.SetSystemInt32("PortalId", value) )
				{
					this.OnPropertyChanged("PortalId");
				}			
			}
	    }
		
		/// <summary>
		/// Availability: EntitySpaces Enterprise and/or Architect Editions
		/// </summary>
		/// <value>This property can be null.</value> 
		/// <remarks>
		/// </remarks>
		[DataMember (EmitDefaultValue=false)]
		virtual public System.Int32? MessageId 
	    {
			get { return base.GetSystemInt32("MessageId");  }
			set
			{
				if( base.SetSystemInt32("MessageId", value) )
				{
					this.OnPropertyChanged("MessageId");
				}			
			}
	    }
		
		/// <summary>
		/// Availability: EntitySpaces Enterprise and/or Architect Editions
		/// </summary>
		/// <value>This property can be null.</value> 
		/// <remarks>
		/// </remarks>
		[DataMember (EmitDefaultValue=false)]
		virtual public System.Int32? SessionId 
	    {
			get { return base.GetSystemInt32("SessionId");  }
			set
			{
				if( base.SetSystemInt32("SessionId", value) )
				{
					// The cached Session may belong to the old id, so it is dropped and listeners
					// of both the navigation property and the column are told; the next read of
					// UpToSessionBySessionId loads it again. AgentId and ClientId below do the
					// same for their parents.
					this._UpToSessionBySessionId = null;
					this.OnPropertyChanged("UpToSessionBySessionId");
					this.OnPropertyChanged("SessionId");
				}			
			}
	    }
		
		/// <summary>
		/// Availability: EntitySpaces Enterprise and/or Architect Editions
		/// </summary>
		/// <value>This property can be null.</value> 
		/// <remarks>
		/// </remarks>
		[DataMember (EmitDefaultValue=false)]
		virtual public System.Int32? AgentId 
	    {
			get { return base.GetSystemInt32("AgentId");  }
			set
			{
				if( base.SetSystemInt32("AgentId", value) )
				{
					this._UpToAgentByAgentId = null;
					this.OnPropertyChanged("UpToAgentByAgentId");
					this.OnPropertyChanged("AgentId");
				}			
			}
	    }
		
		/// <summary>
		/// Availability: EntitySpaces Enterprise and/or Architect Editions
		/// </summary>
		/// <value>This property can be null.</value> 
		/// <remarks>
		/// </remarks>
		[DataMember (EmitDefaultValue=false)]
		virtual public System.Int32? ClientId 
	    {
			get { return base.GetSystemInt32("ClientId");  }
			set
			{
				if( base.SetSystemInt32("ClientId", value) )
				{
					this._UpToClientByClientId = null;
					this.OnPropertyChanged("UpToClientByClientId");
					this.OnPropertyChanged("ClientId");
				}			
			}
	    }
		
		/// <summary>
		/// Availability: EntitySpaces Enterprise and/or Architect Editions
		/// </summary>
		/// <value>This property can be null.</value> 
		/// <remarks>
		/// </remarks>
		[DataMember (EmitDefaultValue=false)]
		virtual public System.String Body 
	    {
			get { return base.GetSystemString("Body");  }
			set
			{
				if( base.SetSystemString("Body", value) )
				{
					this.OnPropertyChanged("Body");
				}			
			}
	    }
		
		/// <summary>
		/// Availability: EntitySpaces Enterprise and/or Architect Editions
		/// </summary>
		/// <value>This property can be null.</value> 
		/// <remarks>
		/// </remarks>
		[DataMember (EmitDefaultValue=false)]
		virtual public System.DateTime? CreatedDate 
	    {
			get { return base.GetSystemDateTime("CreatedDate");  }
			set
			{
				if( base.SetSystemDateTime("CreatedDate", value) )
				{
					this.OnPropertyChanged("CreatedDate");
				}			
			}
	    }
		
		#endregion


		
		#region String Properties
		
		public override void SetProperties(IDictionary values)
		{
			// Applies each key through SetProperty, so one unknown name throws and leaves the
			// names already processed set.
			foreach (string propertyName in values.Keys)			
				this.SetProperty(propertyName, values[propertyName]);			
		}		
		
		
		public override void SetProperty(string name, object value)
		{
			// Names are first matched by property name against the entity's column metadata; names
			// outside it fall back to extra columns held by the base entity, and anything else
			// throws.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Strings and null go through the esStrings view, which parses text: "42" sets
				// PortalId to 42, while "" or null sets it to null.
				if (value == null || value is System.String)
				{
					// Use the strongly typed property
					switch (name)
					{				
						case "PortalId": 	this.str().PortalId = (string)value; break; 
						case "MessageId": 	this.str().MessageId = (string)value; break; 
						case "SessionId": 	this.str().SessionId = (string)value; break; 
						case "AgentId": 	this.str().AgentId = (string)value; break; 
						case "ClientId": 	this.str().ClientId = (string)value; break; 
						case "Body": 	this.str().Body = (string)value; break; 
						case "CreatedDate": 	this.str().CreatedDate = (string)value; break; 
					}
				}
				else
				{
					switch (name)
					{				
						// Only an exact Int32 is assigned, so a long 42L leaves PortalId as it
						// was, yet PropertyChanged is raised in either case. Body has no case in
						// this switch, so a non-string Body value is ignored.
						case "PortalId": 	if (value is System.Int32) this.PortalId = (System.Int32?)value; OnPropertyChanged("PortalId"); break; 
						case "MessageId": 	if (value is System.Int32) this.MessageId = (System.Int32?)value; OnPropertyChanged("MessageId"); break; 
						case "SessionId": 	if (value is System.Int32) this.SessionId = (System.Int32?)value; OnPropertyChanged("SessionId"); break; 
						case "AgentId": 	if (value is System.Int32) this.AgentId = (System.Int32?)value; OnPropertyChanged("AgentId"); break; 
						case "ClientId": 	if (value is System.Int32) this.ClientId = (System.Int32?)value; OnPropertyChanged("ClientId"); break; 
						case "CreatedDate": 	if (value is System.DateTime) this.CreatedDate = (System.DateTime?)value; OnPropertyChanged("CreatedDate"); break; 
					}
				}
			}
			else if (base.ContainsColumn(name))
			{
				// Extra columns the base entity holds beyond the metadata are set untyped, by
				// name.
				base.SetColumn(name, value);
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		
		/// <summary>
		/// Lazily creates one esStrings view per entity and reuses it afterwards.
		/// </summary>
		public esStrings str()
		{
			if (esstrings == null)
			{
				esstrings = new esStrings(this);
			}
		
			return esstrings;
		}
		
		
		/// <summary>
		/// A text view over the typed columns: getters turn null into an empty string, and setters
		/// turn null or an empty string into null while converting any other text.
		/// </summary>
		public sealed class esStrings
		{		
			public esStrings(esMessage entity)
			{
				this.entity = entity;
			}			
			
	
			public System.String PortalId
			{
				get
				{
					System.Int32? data = entity.PortalId;
					return data == null ? string.Empty : data.ToString();
				}
				set
				{
					// Non-empty text goes through Convert.ToInt32, which throws FormatException
					// for "abc" and OverflowException for "3000000000"; whitespace-only text is
					// not treated as empty.
					if (value == null || value.Length == 0)
						entity.PortalId = null;
					else
						entity.PortalId = Convert.ToInt32(value);
				}
			}
				
			public System.String MessageId
			{
				get
				{
					System.Int32? data = entity.MessageId;
					return data == null ? string.Empty : data.ToString();
				}
				set
				{
					if (value == null || value.Length == 0)
						entity.MessageId = null;
					else
						entity.MessageId = Convert.ToInt32(value);
				}
			}
				
			public System.String SessionId
			{
				get
				{
					System.Int32? data = entity.SessionId;
					return data == null ? string.Empty : data.ToString();
				}
				set
				{
					if (value == null || value.Length == 0)
						entity.SessionId = null;
					else
						entity.SessionId = Convert.ToInt32(value);
				}
			}
				
			public System.String AgentId
			{
				get
				{
					System.Int32? data = entity.AgentId;
					return data == null ? string.Empty : data.ToString();
				}
				set
				{
					if (value == null || value.Length == 0)
						entity.AgentId = null;
					else
						entity.AgentId = Convert.ToInt32(value);
				}
			}
				
			public System.String ClientId
			{
				get
				{
					System.Int32? data = entity.ClientId;
					return data == null ? string.Empty : data.ToString();
				}
				set
				{
					if (value == null || value.Length == 0)
						entity.ClientId = null;
					else
						entity.ClientId = Convert.ToInt32(value);
				}
			}
				
			public System.String Body
			{
				get
				{
					System.String data = entity.Body;
					return (data == null) ? string.Empty : data; 
				}
				set
				{
					// An empty Body is stored as null, so setting "" and reading back through this
					// view gives "" again while entity.Body is null.
					if (value == null || value.Length == 0)
						entity.Body = null;
					else
						entity.Body = Convert.ToString(value);
				}
			}
				
			public System.String CreatedDate
			{
				get
				{
					System.DateTime? data = entity.CreatedDate;
					// DateTime.ToString here and Convert.ToDateTime below both use the current
					// culture, so text written under one culture may parse differently under
					// another.
					return data == null ? string.Empty : data.ToString();
				}
				set
				{
					if (value == null || value.Length == 0)
						entity.CreatedDate = null;
					else
						entity.CreatedDate = Convert.ToDateTime(value);
				}
			}
			

			/// <summary>
			/// The entity whose typed properties every getter and setter in this view reads and
			/// writes.
			/// </summary>
			private esMessage entity;
		}
		#endregion
		
	
		#region IMetadata Members

		override protected IMetadata Meta
		{
			get
			{
				return MessageMetadata.Meta();
			}
		}

		
		#endregion

		#region Query Logic
		
        /// <summary>
        /// Excluded from data-contract serialization, so a deserialized entity creates a fresh
        /// query on first use.
        /// </summary>
        [IgnoreDataMember]
		private MessageQuery query;		

		/// <summary>
		/// Used to execute a query, use the + or && operator for 'and' and | or || for 'or'
		/// See EntitySpaces 2008 documentation "Queries - The Shared Objects"
		/// </summary>
		public MessageQuery Query
		{
			get
			{
				if(query == null)
				{
					query = new MessageQuery();
					InitQuery(query);
				}
				
				return query;
			}
		}
		
		/// <summary>
		/// Used to load a collection via a query, i.e. collection.Load(query)
		/// See EntitySpaces 2008 documentation "Queries - The Shared Objects"
		/// </summary>
		public bool Load(MessageQuery query)
		{
			// Replaces the stored query, so Query afterwards returns the caller's query; InitQuery
			// runs before the load so the loaded row fills this entity.
			this.query = query;
			InitQuery(this.query);
			return this.Query.Load();
		}
		
		protected void InitQuery(MessageQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			
			// Keeps a connection the query already has; otherwise it borrows this entity's.
			if (!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntity)this).Connection;
			}
		}
		#endregion
		
	} // esMessage

	
	/// <summary>
	/// Encapsulates the 'Message' table
	/// </summary>

	[Serializable]
	[DataContract]
    [KnownType(typeof(Message))]
    [XmlType("Message")]
	[DebuggerDisplay("Data = {Debug}")]
	public class Message : esMessage
	{
		public Message()
		{
		}	
		
		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		protected override esEntityDebuggerView[] Debug
		{
			get
			{ 
				return base.Debug; 
			}
		}	
		
		/// <summary>
		/// Returns a fresh, empty Message of this concrete type.
		/// </summary>
		public override EntitySpaces.Core.esEntity CreateInstance()
		{
			return new Message();
		}		
		
		public static void Delete(int messageId)
		{
			// Builds a key-only entity. AcceptChanges marks it as an existing, unchanged row, so
			// MarkAsDeleted treats it as a stored row, and Save then deletes by MessageId without
			// loading the row first.
			Message entity = new Message();
			entity.MessageId = messageId;
			entity.AcceptChanges();
			entity.MarkAsDeleted();
			entity.Save();
		}
		
		/// <summary>
		/// Same as Delete above, but the save runs under the given access type.
		/// </summary>
		public static void Delete(int messageId, esSqlAccessType sqlAccessType)
		{
			Message entity = new Message();
			entity.MessageId = messageId;
			entity.AcceptChanges();
			entity.MarkAsDeleted();
			entity.Save(sqlAccessType);
		}
		
        #region Foreign Keys
        #region UpToAgentByAgentId - FK_Message_Agent

        [XmlIgnore]
        public Agent UpToAgentByAgentId
        {
            get
            {
                // With lazy loading disabled this returns null, even when a parent is already
                // cached.
                if (base.es.IsLazyLoadDisabled) return null;
				
                // Loads at most once per id: the result stays cached until AgentId changes, and a
                // missing AgentId gives null.
                if(_UpToAgentByAgentId == null && AgentId.HasValue)
                {
                    _UpToAgentByAgentId = new Agent();
                    // The parent uses the same named connection as this message.
                    _UpToAgentByAgentId.es.Connection.Name = base.es.Connection.Name;
                    // Registering the parent lets ApplyPreSaveKeys and the pre-save handling use
                    // it when this message is saved.
                    this.SetPreSave("UpToAgentByAgentId", _UpToAgentByAgentId);

					_UpToAgentByAgentId.Query.Where(_UpToAgentByAgentId.Query.AgentId == this.AgentId);
                    // The load result is not checked, so when no Agent row matches, an empty Agent
                    // is cached and returned rather than null.
                    _UpToAgentByAgentId.Query.Load();
                    
                }

                return _UpToAgentByAgentId;
            }
			
            set
            {
                // Drops any earlier registration first; null clears both the id and the cache.
                this.RemovePreSave("UpToAgentByAgentId");
				
                if(value == null)
                {
					this.AgentId = null;
                    this._UpToAgentByAgentId = null;
                }
                else
                {
					// The id is set before the cache because the AgentId setter clears
					// _UpToAgentByAgentId; in the other order the assigned Agent would be wiped.
					this.AgentId = value.AgentId;
					this._UpToAgentByAgentId = value;
                    this.SetPreSave("UpToAgentByAgentId", this._UpToAgentByAgentId);
                }
            }
        }
        #endregion

        #region UpToClientByClientId - FK_Message_Client

        [XmlIgnore]
        public Client UpToClientByClientId
        {
            get
            {
                if (base.es.IsLazyLoadDisabled) return null;
				
                if(_UpToClientByClientId == null && ClientId.HasValue)
                {
                    _UpToClientByClientId = new Client();
                    _UpToClientByClientId.es.Connection.Name = base.es.Connection.Name;
                    this.SetPreSave("UpToClientByClientId", _UpToClientByClientId);

					// Same lazy load as UpToAgentByAgentId, filtered on ClientId; the Session
					// property below follows the same pattern.
					_UpToClientByClientId.Query.Where(_UpToClientByClientId.Query.ClientId == this.ClientId);
                    _UpToClientByClientId.Query.Load();
                    
                }

                return _UpToClientByClientId;
            }
			
            set
            {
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

        #region UpToSessionBySessionId - FK_Message_Session

        [XmlIgnore]
        public Session UpToSessionBySessionId
        {
            get
            {
                if (base.es.IsLazyLoadDisabled) return null;
				
                if(_UpToSessionBySessionId == null && SessionId.HasValue)
                {
                    _UpToSessionBySessionId = new Session();
                    _UpToSessionBySessionId.es.Connection.Name = base.es.Connection.Name;
                    this.SetPreSave("UpToSessionBySessionId", _UpToSessionBySessionId);

					_UpToSessionBySessionId.Query.Where(_UpToSessionBySessionId.Query.SessionId == this.SessionId);
                    _UpToSessionBySessionId.Query.Load();
                    
                }

                return _UpToSessionBySessionId;
            }
			
            set
            {
                this.RemovePreSave("UpToSessionBySessionId");
				
                if(value == null)
                {
					this.SessionId = null;
                    this._UpToSessionBySessionId = null;
                }
                else
                {
					this.SessionId = value.SessionId;
					this._UpToSessionBySessionId = value;
                    this.SetPreSave("UpToSessionBySessionId", this._UpToSessionBySessionId);
                }
            }
        }
        #endregion
		
		
		#region Pre Save Stuff
		protected override void ApplyPreSaveKeys()
		{
			// Copies each cached parent's key into this row before saving, so a parent whose id
			// was assigned when it was saved, e.g. a new Agent given AgentId 17, passes 17 into
			// this message; deleted rows are left alone.
			if(!this.es.IsDeleted && this._UpToAgentByAgentId != null)
			{
				this.AgentId = this._UpToAgentByAgentId.AgentId;
			}
			if(!this.es.IsDeleted && this._UpToClientByClientId != null)
			{
				this.ClientId = this._UpToClientByClientId.ClientId;
			}
			if(!this.es.IsDeleted && this._UpToSessionBySessionId != null)
			{
				this.SessionId = this._UpToSessionBySessionId.SessionId;
			}
		}			
		#endregion		
		#endregion
		
        /// <summary>
        /// Builds and inserts a message in one call; MessageId and CreatedDate are not set here, so
        /// they stay null on the entity before Save.
        /// </summary>
        public static void AddMessage(int portalId, int sessionId, int? agentId, int? clientId, string body)
        {
            var message = new Message()
            {
                PortalId = portalId,
                SessionId = sessionId,
                AgentId = agentId,
                ClientId = clientId,
                Body = body
            };
            message.Save();
        }

        public static bool ExistsByBody(int portalId, int sessionId, string body)
        {
            var query = new MessageQuery();

            // The && operator joins the three conditions into one AND filter, so the body must
            // match exactly within the given portal and session.
            query.Where(query.PortalId == portalId && query.SessionId == sessionId && query.Body == body);
            var messages = new MessageCollection();
            // Loads every matching row only to count them; any count above zero returns true.
            messages.Load(query);

            return messages.Count > 0;
        }
   }
}
