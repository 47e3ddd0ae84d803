/*
 * Generated base for the session entity: typed nullable properties over the framework's column
 * store, primary key loading by dynamic SQL or stored procedure, name-based setters, and a lazily
 * built query bound to this entity. Property setters raise change notifications only when the base
 * store reports a change. The foreign key setters also discard the cached parent objects that the
 * derived class loads lazily. SetProperty sends string input through the nested esStrings wrapper,
 * which converts text to the column type, and sends other input to the typed properties. InitQuery
 * sets the query's load callback and connection before any load runs.
 */
using System;
using System.Collections;

namespace TorvaLor.LiveChat.DataModel
{

	[Serializable, System.Runtime.Serialization.DataContract]
	abstract public class esSession : EntitySpaces.Core.esEntity
	{		
		/// <summary>
		/// Cached parent objects used by the derived entity's relation properties. The matching
		/// foreign key setters below reset them to null whenever the key changes.
		/// </summary>
		[CLSCompliant(false)]
		protected internal Agent _UpToAgentByAgentId;
		[CLSCompliant(false)]
		protected internal Category _UpToCategoryByCategoryId;
		[CLSCompliant(false)]
		protected internal Client _UpToClientByClientId;

		/// <summary>
		/// Not serialized; str() rebuilds the wrapper on first use after deserialization.
		/// </summary>
		[NonSerialized]
		private esSession.esStrings esstrings;

		public esSession()
		{
		}

		/// <summary>
		/// Chooses the load path from the connection's access type. Dynamic SQL builds a query on
		/// SessionId; any other type calls the stored procedure named by es.spLoadByPrimaryKey.
		/// </summary>
		public virtual bool LoadByPrimaryKey(int sessionId)
		{
			if (es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(sessionId);
			else
				return LoadByPrimaryKeyStoredProcedure(sessionId);
		}

		/// <summary>
		/// Same choice, driven by the caller's access type instead of the connection's.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, int sessionId)
		{
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(sessionId);
			else
				return LoadByPrimaryKeyStoredProcedure(sessionId);
		}		

		private bool LoadByPrimaryKeyDynamic(int sessionId)
		{
			SessionQuery query = new SessionQuery();
			query.Where(query.SessionId == sessionId);

			// Goes through Load(SessionQuery), so this query replaces the entity's cached Query
			// and receives its load callback and connection.
			return Load(query);
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(int sessionId)
		{
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("SessionId", sessionId);

			return base.Load(EntitySpaces.DynamicQuery.esQueryType.StoredProcedure, es.spLoadByPrimaryKey, parms);
		}

		#region Properties
	
		[System.Runtime.Serialization.DataMember(EmitDefaultValue=false)]
		virtual public System.Int32? PortalId
		{
			get
			{
				return base.GetSystemInt32("PortalId");
			}
			
			set
			{
				// The event fires only when the base setter returns true. Every other column
				// property below follows the same pattern with its own typed getter and setter.
				if(base.SetSystemInt32("PortalId", value))
				{
					OnPropertyChanged("PortalId");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember(EmitDefaultValue=false)]
		virtual public System.Int32? SessionId
		{
			get
			{
				return base.GetSystemInt32("SessionId");
			}
			
			set
			{
				if(base.SetSystemInt32("SessionId", value))
				{
					OnPropertyChanged("SessionId");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember(EmitDefaultValue=false)]
		virtual public System.Int32? CategoryId
		{
			get
			{
				return base.GetSystemInt32("CategoryId");
			}
			
			set
			{
				// Changing the key drops the cached Category, so the next read of
				// UpToCategoryByCategoryId loads the matching parent. Both the relation and the
				// key raise notifications.
				if(base.SetSystemInt32("CategoryId", value))
				{
					_UpToCategoryByCategoryId = null;
					OnPropertyChanged("UpToCategoryByCategoryId");
					OnPropertyChanged("CategoryId");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember(EmitDefaultValue=false)]
		virtual public System.Int32? AgentId
		{
			get
			{
				return base.GetSystemInt32("AgentId");
			}
			
			set
			{
				if(base.SetSystemInt32("AgentId", value))
				{
					// Same reset for the cached agent when AgentId changes.
					_UpToAgentByAgentId = null;
					OnPropertyChanged("UpToAgentByAgentId");
					OnPropertyChanged("AgentId");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember(EmitDefaultValue=false)]
		virtual public System.Int32? ClientId
		{
			get
			{
				return base.GetSystemInt32("ClientId");
			}
			
			set
			{
				if(base.SetSystemInt32("ClientId", value))
				{
					// Same reset for the cached client when ClientId changes.
					_UpToClientByClientId = null;
					OnPropertyChanged("UpToClientByClientId");
					OnPropertyChanged("ClientId");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember(EmitDefaultValue=false)]
		virtual public System.Boolean? IsActive
		{
			get
			{
				return base.GetSystemBoolean("IsActive");
			}
			
			set
			{
				if(base.SetSystemBoolean("IsActive", value))
				{
					OnPropertyChanged("IsActive");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember(EmitDefaultValue=false)]
		virtual public System.String UrlReferrer
		{
			get
			{
				return base.GetSystemString("UrlReferrer");
			}
			
			set
			{
				if(base.SetSystemString("UrlReferrer", value))
				{
					OnPropertyChanged("UrlReferrer");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember(EmitDefaultValue=false)]
		virtual public System.String Question
		{
			get
			{
				return base.GetSystemString("Question");
			}
			
			set
			{
				if(base.SetSystemString("Question", value))
				{
					OnPropertyChanged("Question");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember(EmitDefaultValue=false)]
		virtual public System.String Notes
		{
			get
			{
				return base.GetSystemString("Notes");
			}
			
			set
			{
				if(base.SetSystemString("Notes", value))
				{
					OnPropertyChanged("Notes");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember(EmitDefaultValue=false)]
		virtual public System.DateTime? CreatedDate
		{
			get
			{
				return base.GetSystemDateTime("CreatedDate");
			}
			
			set
			{
				if(base.SetSystemDateTime("CreatedDate", value))
				{
					OnPropertyChanged("CreatedDate");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember(EmitDefaultValue=false)]
		virtual public System.DateTime? ModifiedDate
		{
			get
			{
				return base.GetSystemDateTime("ModifiedDate");
			}
			
			set
			{
				if(base.SetSystemDateTime("ModifiedDate", value))
				{
					OnPropertyChanged("ModifiedDate");
				}
			}
		}
		
		#endregion
		
		public override void SetProperties(IDictionary values)
        {
            // Entries are applied in the dictionary's enumeration order. An unknown key throws
            // partway through and leaves earlier entries applied.
            foreach (string propertyName in values.Keys)
            {
                this.SetProperty(propertyName, values[propertyName]);
            }
        }
		
		public override void SetProperty(string name, object value)
		{
			// Columns are found by property name in the session metadata.
			EntitySpaces.Interfaces.esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values go through the string wrappers, which parse text into the
				// column type. For example, "42" for PortalId becomes 42, and null or an empty
				// string becomes null.
				if (value == null || value is string)
				{
					// Use the strongly typed property
					switch (name)
					{
						case "PortalId": this.str().PortalId = (string)value; break;							
						case "SessionId": this.str().SessionId = (string)value; break;							
						case "CategoryId": this.str().CategoryId = (string)value; break;							
						case "AgentId": this.str().AgentId = (string)value; break;							
						case "ClientId": this.str().ClientId = (string)value; break;							
						case "IsActive": this.str().IsActive = (string)value; break;							
						case "UrlReferrer": this.str().UrlReferrer = (string)value; break;							
						case "Question": this.str().Question = (string)value; break;							
						case "Notes": this.str().Notes = (string)value; break;							
						case "CreatedDate": this.str().CreatedDate = (string)value; break;							
						case "ModifiedDate": this.str().ModifiedDate = (string)value; break;							
						default: break;
					}
				}
				else
				{
					// A typed value is assigned only when its runtime type matches the column
					// exactly; a long for PortalId leaves the value unchanged. Text columns have
					// no case here, and the notification in each case is raised whether or not the
					// assignment ran.
					switch (name)
					{
						case "PortalId": if (value == null || value is System.Int32) this.PortalId = (System.Int32?)value; OnPropertyChanged("PortalId"); break;
						case "SessionId": if (value == null || value is System.Int32) this.SessionId = (System.Int32?)value; OnPropertyChanged("SessionId"); break;
						case "CategoryId": if (value == null || value is System.Int32) this.CategoryId = (System.Int32?)value; OnPropertyChanged("CategoryId"); break;
						case "AgentId": if (value == null || value is System.Int32) this.AgentId = (System.Int32?)value; OnPropertyChanged("AgentId"); break;
						case "ClientId": if (value == null || value is System.Int32) this.ClientId = (System.Int32?)value; OnPropertyChanged("ClientId"); break;
						case "IsActive": if (value == null || value is System.Boolean) this.IsActive = (System.Boolean?)value; OnPropertyChanged("IsActive"); break;
						case "CreatedDate": if (value == null || value is System.DateTime) this.CreatedDate = (System.DateTime?)value; OnPropertyChanged("CreatedDate"); break;
						case "ModifiedDate": if (value == null || value is System.DateTime) this.ModifiedDate = (System.DateTime?)value; OnPropertyChanged("ModifiedDate"); break;
						default: break;
					}
				}
			}
			else if (this.ContainsColumn(name))
			{
				// Names missing from the metadata but present as a column on the entity are stored
				// through SetColumn; any other name throws.
				this.SetColumn(name, value);			
			}
            else
                throw new Exception("SetProperty Error: '" + name + "' not found");
        }			

		#region String Properties

		public esStrings str()
		{
			// The wrapper is created once per entity and holds a reference back to it, so reads
			// through it always reflect current values.
			if (esstrings == null)
			{
				esstrings = new esStrings(this);
			}			
			return esstrings;
		}
	
		/// <summary>
		/// String view of the session's columns. Getters render null as an empty string; setters
		/// turn null or empty into null and otherwise use Convert, which throws FormatException on
		/// text such as "abc" for an integer column.
		/// </summary>
		public sealed class esStrings
		{
			public esStrings(esSession entity)
			{
				this.entity = entity;
			}
			
	
			public System.String PortalId
			{
				get
				{
					System.Int32? data = entity.PortalId;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					// Integer text is parsed with Convert.ToInt32, so "7" sets 7, while text out
					// of Int32 range throws OverflowException.
					entity.PortalId = (value == null || value == System.String.Empty) ? null : (System.Int32?)Convert.ToInt32(value);
				}
			}
			
			public System.String SessionId
			{
				get
				{
					System.Int32? data = entity.SessionId;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.SessionId = (value == null || value == System.String.Empty) ? null : (System.Int32?)Convert.ToInt32(value);
				}
			}
			
			public System.String CategoryId
			{
				get
				{
					System.Int32? data = entity.CategoryId;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.CategoryId = (value == null || value == System.String.Empty) ? null : (System.Int32?)Convert.ToInt32(value);
				}
			}
			
			public System.String AgentId
			{
				get
				{
					System.Int32? data = entity.AgentId;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.AgentId = (value == null || value == System.String.Empty) ? null : (System.Int32?)Convert.ToInt32(value);
				}
			}
			
			public System.String ClientId
			{
				get
				{
					System.Int32? data = entity.ClientId;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.ClientId = (value == null || value == System.String.Empty) ? null : (System.Int32?)Convert.ToInt32(value);
				}
			}
			
			public System.String IsActive
			{
				get
				{
					System.Boolean? data = entity.IsActive;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					// Convert.ToBoolean accepts "true" or "false" in any casing; "1" or "yes"
					// throw FormatException.
					entity.IsActive = (value == null || value == System.String.Empty) ? null : (System.Boolean?)Convert.ToBoolean(value);
				}
			}
			
			public System.String UrlReferrer
			{
				get
				{
					System.String data = entity.UrlReferrer;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					// An empty string is stored as null, and the getter turns null back into an
					// empty string, so both read the same through this wrapper.
					entity.UrlReferrer = (value == null || value == System.String.Empty) ? null : value;
				}
			}
			
			public System.String Question
			{
				get
				{
					System.String data = entity.Question;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.Question = (value == null || value == System.String.Empty) ? null : value;
				}
			}
			
			public System.String Notes
			{
				get
				{
					System.String data = entity.Notes;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.Notes = (value == null || value == System.String.Empty) ? null : value;
				}
			}
			
			public System.String CreatedDate
			{
				get
				{
					System.DateTime? data = entity.CreatedDate;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					// Both the parse and the getter's ToString use the current culture, so date
					// text round-trips only under the same culture settings.
					entity.CreatedDate = (value == null || value == System.String.Empty) ? null : (System.DateTime?)Convert.ToDateTime(value);
				}
			}
			
			public System.String ModifiedDate
			{
				get
				{
					System.DateTime? data = entity.ModifiedDate;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					entity.ModifiedDate = (value == null || value == System.String.Empty) ? null : (System.DateTime?)Convert.ToDateTime(value);
				}
			}
			
		
			private esSession entity;
		}
		#endregion

		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				// Column metadata comes from SessionMetadata, and SetProperty looks property names
				// up in it.
				return SessionMetadata.Meta();
			}
		}

		#region Query Logic

		[System.Runtime.Serialization.IgnoreDataMember]
		private SessionQuery query;		
		
		public SessionQuery Query
		{
			get
			{
				// Built on first use and then cached, so conditions added through Query accumulate
				// until Load(SessionQuery) replaces it.
				if (this.query == null)
				{
					this.query = new SessionQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		public bool Load(SessionQuery query)
		{
			// The given query replaces the cached one, so a later read of Query returns this query
			// with its conditions.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		protected void InitQuery(SessionQuery query)
		{
			// The callback lets loaded rows populate this entity.
			query.OnLoadDelegate = this.OnQueryLoaded;

			// A connection already set on the query is kept; only a query without one takes the
			// entity's connection.
			if (!query.es2.HasConnection)
			{
				query.es2.Connection = ((EntitySpaces.Core.IEntity)this).Connection;
			}
		}
		#endregion
		
	}
}
