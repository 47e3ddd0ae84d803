/*
 * Generated base for the agent entity. It exposes typed nullable properties over six columns,
 * loads by primary key through dynamic SQL or a stored procedure, and offers a string view
 * (esStrings) that converts text to and from those types. SetProperty sends string or null values
 * through that view and other values through the typed setters. The entity keeps one AgentQuery,
 * and both Query and Load tie the query they use to this entity's load callback and connection.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using EntitySpaces.DynamicQuery;

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable, DataContract]
	abstract public class esAgent : esEntity
	{
		/// <summary>
		/// Cached parent user. The UserId setter clears it, and the derived Agent's
		/// UpToUserByUserId fills it.
		/// </summary>
		[CLSCompliant(false)]
		protected internal User _UpToUserByUserId;		

		/// <summary>
		/// Not serialized; str() rebuilds it on demand.
		/// </summary>
		[NonSerialized]
		private esAgent.esStrings esstrings;

		[IgnoreDataMember]
		private AgentQuery query;

		public esAgent()
		{
		}

		/// <summary>
		/// The connection's SqlAccessType picks the load path. DynamicSQL builds a where-clause
		/// query, and any other setting calls the stored procedure named by es.spLoadByPrimaryKey;
		/// the load result is returned.
		/// </summary>
		public virtual bool LoadByPrimaryKey(int agentId)
		{
			if(esSqlAccessType.DynamicSQL == base.es.Connection.SqlAccessType)
				return LoadByPrimaryKeyDynamic(agentId);
			else
				return LoadByPrimaryKeyStoredProcedure(agentId);
		}

		/// <summary>
		/// Same choice of path, but driven by the access type the caller passes.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, int agentId)
		{
			if(esSqlAccessType.DynamicSQL == sqlAccessType)
				return LoadByPrimaryKeyDynamic(agentId);
			else
				return LoadByPrimaryKeyStoredProcedure(agentId);
		}		

		private bool LoadByPrimaryKeyDynamic(int agentId)
		{
			AgentQuery query = new AgentQuery();
			query.Where(query.AgentId == agentId);
			// Load also replaces the entity's stored query with this one.
			return this.Load(query);		
		}
 
		private bool LoadByPrimaryKeyStoredProcedure(int agentId)
		{
			esParameters parms = new esParameters();
			parms.Add("AgentId", agentId);
			return base.Load(esQueryType.StoredProcedure, base.es.spLoadByPrimaryKey, parms);
		}

		#region Properties
	
		[DataMember(EmitDefaultValue=false)]
		public virtual int? PortalId 
		{
			get
			{
				return base.GetSystemInt32("PortalId");
			}
			
			set
			{
				if(base.SetSystemInt32("PortalId", value)) OnPropertyChanged("PortalId");
			}
		}
		
		[DataMember(EmitDefaultValue=false)]
		public virtual int? AgentId 
		{
			get
			{
				return base.GetSystemInt32("AgentId");
			}
			
			set
			{
				if(base.SetSystemInt32("AgentId", value)) OnPropertyChanged("AgentId");
			}
		}
		
		[DataMember(EmitDefaultValue=false)]
		public virtual int? UserId 
		{
			get
			{
				return base.GetSystemInt32("UserId");
			}
			
			set
			{
				// A changed UserId invalidates the cached parent user, so UpToUserByUserId reloads
				// it. Both notifications are raised only when SetSystemInt32 reports a change.
				if(base.SetSystemInt32("UserId", value))
				{
					this._UpToUserByUserId = null;
					OnPropertyChanged("UpToUserByUserId");
					OnPropertyChanged("UserId");
				}
			}
		}
		
		[DataMember(EmitDefaultValue=false)]
		public virtual bool? IsLoggedIn 
		{
			get
			{
				return base.GetSystemBoolean("IsLoggedIn");
			}
			
			set
			{
				if(base.SetSystemBoolean("IsLoggedIn", value)) OnPropertyChanged("IsLoggedIn");
			}
		}
		
		[DataMember(EmitDefaultValue=false)]
		public virtual DateTime? CreatedDate 
		{
			get
			{
				return base.GetSystemDateTime("CreatedDate");
			}
			
			set
			{
				if(base.SetSystemDateTime("CreatedDate", value)) OnPropertyChanged("CreatedDate");
			}
		}
		
		[DataMember(EmitDefaultValue=false)]
		public virtual DateTime? ModifiedDate 
		{
			get
			{
				return base.GetSystemDateTime("ModifiedDate");
			}
			
			set
			{
				if(base.SetSystemDateTime("ModifiedDate", value)) OnPropertyChanged("ModifiedDate");
			}
		}
		
		#endregion

		#region String Properties
		
		public override void SetProperties(IDictionary values) 
		{
			foreach (string propertyName in values.Keys) 
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Known columns are set by type, extra columns present on the row go through SetColumn,
		/// and any other name throws. For example, SetProperty("UserId", "42") goes through
		/// str().UserId and stores 42, while SetProperty("UserId", 42) uses the typed setter.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			EntitySpaces.Interfaces.esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			if (col != null)
			{
				// Null and strings take the string path, so null clears the property through the
				// esStrings setter.
				if (value == null || value is string)
				{									
					switch (name)
					{
						case "PortalId": this.str().PortalId = (string)value; break;							
						case "AgentId": this.str().AgentId = (string)value; break;							
						case "UserId": this.str().UserId = (string)value; break;							
						case "IsLoggedIn": this.str().IsLoggedIn = (string)value; break;							
						case "CreatedDate": this.str().CreatedDate = (string)value; break;							
						case "ModifiedDate": this.str().ModifiedDate = (string)value; break;
					}
				}
				else
				{
					switch (name)
					{
						case "PortalId":
						
							// A value of any other type, such as a long, leaves PortalId
							// unchanged; the same holds for the cases below.
							if (value == null || value is System.Int32)
								this.PortalId = (System.Nullable<int>)value;

							OnPropertyChanged("PortalId");
							break;
						
						case "AgentId":
						
							if (value == null || value is System.Int32)
								this.AgentId = (System.Nullable<int>)value;

							OnPropertyChanged("AgentId");
							break;
						
						case "UserId":
						
							if (value == null || value is System.Int32)
								this.UserId = (System.Nullable<int>)value;

							OnPropertyChanged("UserId");
							break;
						
						case "IsLoggedIn":
						
							if (value == null || value is System.Boolean)
								this.IsLoggedIn = (System.Nullable<bool>)value;

							OnPropertyChanged("IsLoggedIn");
							break;
						
						case "CreatedDate":
						
							if (value == null || value is System.DateTime)
								this.CreatedDate = (System.Nullable<System.DateTime>)value;

							OnPropertyChanged("CreatedDate");
							break;
						
						case "ModifiedDate":
						
							if (value == null || value is System.DateTime)
								this.ModifiedDate = (System.Nullable<System.DateTime>)value;

							OnPropertyChanged("ModifiedDate");
							break;
					}
				}
			}
			else if(this.ContainsColumn(name))
			{				
				this.SetColumn(name, value);
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}

		/// <summary>
		/// Created on first use and kept for the entity's lifetime.
		/// </summary>
		public esAgent.esStrings str()
		{
			if (esstrings == null)
			{
				esstrings = new esAgent.esStrings(this);
			}			
			return esstrings;
		}

		protected override IMetadata Meta
		{
			get 
			{
				return AgentMetadata.Meta();
			}
		}

		public AgentQuery Query
		{
			get
			{
				// Created and hooked up on first use.
				if (query == null)
				{
					query = new AgentQuery();
					this.InitQuery(query);
				}

				return query;
			}
		}

		/// <summary>
		/// Replaces the stored query, so later reads of Query return this one.
		/// </summary>
		public bool Load(AgentQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		/// <summary>
		/// The load callback lets loaded rows land in this entity. A connection already on the
		/// query is kept; otherwise the entity's connection is used.
		/// </summary>
		protected void InitQuery(AgentQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			
			if (!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntity)this).Connection;
			}
		}

		#endregion

		/// <summary>
		/// Text view of the entity. Getters return an empty string for null, while setters turn
		/// null or empty text into null and parse anything else with Convert, which throws
		/// FormatException on text it can't parse. For example, "" sets UserId to null and "7" sets
		/// it to 7.
		/// </summary>
		public sealed class esStrings
		{
			public esStrings(esAgent entity)
			{
				this.entity = entity;
			}
			
			public System.String PortalId
			{
				get
				{
					System.Nullable<System.Int32> data = entity.PortalId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.PortalId = null;
					else
						entity.PortalId = System.Convert.ToInt32(value);
				}
			}
			
			public System.String AgentId
			{
				get
				{
					System.Nullable<System.Int32> data = entity.AgentId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.AgentId = null;
					else
						entity.AgentId = System.Convert.ToInt32(value);
				}
			}
			
			public System.String UserId
			{
				get
				{
					System.Nullable<System.Int32> data = entity.UserId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.UserId = null;
					else
						entity.UserId = System.Convert.ToInt32(value);
				}
			}
			
			public System.String IsLoggedIn
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.IsLoggedIn;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.IsLoggedIn = null;
					else
						entity.IsLoggedIn = System.Convert.ToBoolean(value);
				}
			}
			
			public System.String CreatedDate
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.CreatedDate;
					// Convert.ToString here and Convert.ToDateTime in the setter both use the
					// current culture's date format.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.CreatedDate = null;
					else
						entity.CreatedDate = System.Convert.ToDateTime(value);
				}
			}
			
			public System.String ModifiedDate
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.ModifiedDate;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.ModifiedDate = null;
					else
						entity.ModifiedDate = System.Convert.ToDateTime(value);
				}
			}
			

			private esAgent entity;
		}
	}
}
