/*
 * Generated base for Client that maps the clients table to typed properties, each read and written
 * through the EntitySpaces column store under the names in ClientMetadata. The nested esStrings
 * class gives a string view of every column, and SetProperty uses it to turn string input into
 * typed values before falling back to raw columns. Loading by key uses either a dynamic query or
 * the stored procedure named in the metadata. Query and Load share one ClientQuery field, and
 * InitQuery wires each query to this entity's load callback and connection.
 */
#region Using directives

using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

using System.Data.SqlClient;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

#endregion

namespace TorvaLor.LiveChat.DataModel
{
	/// <summary>
	/// Generated base for Client that holds column access, string conversion and query wiring for
	/// TorvaLor_LiveChat_Clients.
	/// </summary>
	[Serializable]
	[DataContract]
	abstract public class esClient : esEntity
	{
	
    #region UpToUserByUserId - FK_TorvaLor_LiveChat_Clients_TorvaLor_LiveChat_Users
		
		/// <summary>
		/// Cached parent user, shared with Client's UpToUserByUserId. The UserId setter clears it
		/// whenever the key changes.
		/// </summary>
		[CLSCompliant(false)]
		internal protected User _UpToUserByUserId;
	
	#endregion

	

		

		/// <summary>
		/// Not serialized; str() rebuilds it on demand.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;

		/// <summary>
		/// Excluded from data-contract serialization; the Query getter recreates it when needed.
		/// </summary>
		[IgnoreDataMember]
		private ClientQuery query;

		public esClient()
		{
		}

		/// <summary>
		/// Picks dynamic SQL or the load-by-key stored procedure from the connection's access type.
		/// Any value other than DynamicSQL uses the procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Int32 clientId)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(clientId);
			else
				return LoadByPrimaryKeyStoredProcedure(clientId);
		}
		
		/// <summary>
		/// Same choice, but driven by the caller's access type instead of the connection's.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Int32 clientId)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(clientId);
			else
				return LoadByPrimaryKeyStoredProcedure(clientId);
		}

		/// <summary>
		/// Goes through Load(ClientQuery), so the new query also replaces the entity's Query.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Int32 clientId)
		{
			ClientQuery query = new ClientQuery();
			query.Where(query.ClientId == clientId);
			return Load(query);
		}

		/// <summary>
		/// Calls the procedure named by es.spLoadByPrimaryKey with a single ClientId parameter.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Int32 clientId)
		{
			esParameters parms = new esParameters();
			parms.Add("ClientId",clientId);
			return base.Load(esQueryType.ByPrimaryKey, this.es.spLoadByPrimaryKey, parms);
		}

		

		#region Parameters

		#endregion

		#region Properties
	
			/// <summary>
			/// Maps to TorvaLor_LiveChat_Clients.PortalId
			/// </summary>
			[DataMember(EmitDefaultValue=false)]
			virtual public System.Int32? PortalId
			{
				get
				{
					return base.GetSystemInt32(ClientMetadata.ColumnNames.PortalId);
				}
				
				// OnPropertyChanged fires only when the Set call returns true; every property
				// below follows the same pattern.
				set
				{
					if(base.SetSystemInt32(ClientMetadata.ColumnNames.PortalId, value))
						OnPropertyChanged("PortalId");
				}
			}
			
			/// <summary>
			/// Maps to TorvaLor_LiveChat_Clients.ClientId
			/// </summary>
			[DataMember(EmitDefaultValue=false)]
			virtual public System.Int32? ClientId
			{
				get
				{
					return base.GetSystemInt32(ClientMetadata.ColumnNames.ClientId);
				}
				
				set
				{
					if(base.SetSystemInt32(ClientMetadata.ColumnNames.ClientId, value))
						OnPropertyChanged("ClientId");
				}
			}
			
			/// <summary>
			/// Maps to TorvaLor_LiveChat_Clients.UserId
			/// </summary>
			[DataMember(EmitDefaultValue=false)]
			virtual public System.Int32? UserId
			{
				get
				{
					return base.GetSystemInt32(ClientMetadata.ColumnNames.UserId);
				}
				
				// On a real change, the cached user is dropped and change events are raised for
				// both the navigation property and UserId, so the next UpToUserByUserId read
				// reloads by the new key.
				set
				{
					if(base.SetSystemInt32(ClientMetadata.ColumnNames.UserId, value))
					{
						this._UpToUserByUserId = null;
						this.OnPropertyChanged("UpToUserByUserId");
						OnPropertyChanged("UserId");
					}
				}
			}
			
			/// <summary>
			/// Maps to TorvaLor_LiveChat_Clients.FirstName
			/// </summary>
			[DataMember(EmitDefaultValue=false)]
			virtual public System.String FirstName
			{
				get
				{
					return base.GetSystemString(ClientMetadata.ColumnNames.FirstName);
				}
				
				set
				{
					if(base.SetSystemString(ClientMetadata.ColumnNames.FirstName, value))
						OnPropertyChanged("FirstName");
				}
			}
			
			/// <summary>
			/// Maps to TorvaLor_LiveChat_Clients.LastName
			/// </summary>
			[DataMember(EmitDefaultValue=false)]
			virtual public System.String LastName
			{
				get
				{
					return base.GetSystemString(ClientMetadata.ColumnNames.LastName);
				}
				
				set
				{
					if(base.SetSystemString(ClientMetadata.ColumnNames.LastName, value))
						OnPropertyChanged("LastName");
				}
			}
			
			/// <summary>
			/// Maps to TorvaLor_LiveChat_Clients.Email
			/// </summary>
			[DataMember(EmitDefaultValue=false)]
			virtual public System.String Email
			{
				get
				{
					return base.GetSystemString(ClientMetadata.ColumnNames.Email);
				}
				
				set
				{
					if(base.SetSystemString(ClientMetadata.ColumnNames.Email, value))
						OnPropertyChanged("Email");
				}
			}
			
			/// <summary>
			/// Maps to TorvaLor_LiveChat_Clients.Ip
			/// </summary>
			[DataMember(EmitDefaultValue=false)]
			virtual public System.String Ip
			{
				get
				{
					return base.GetSystemString(ClientMetadata.ColumnNames.Ip);
				}
				
				set
				{
					if(base.SetSystemString(ClientMetadata.ColumnNames.Ip, value))
						OnPropertyChanged("Ip");
				}
			}
			
			/// <summary>
			/// Maps to TorvaLor_LiveChat_Clients.CreatedDate
			/// </summary>
			[DataMember(EmitDefaultValue=false)]
			virtual public System.DateTime? CreatedDate
			{
				get
				{
					return base.GetSystemDateTime(ClientMetadata.ColumnNames.CreatedDate);
				}
				
				set
				{
					if(base.SetSystemDateTime(ClientMetadata.ColumnNames.CreatedDate, value))
						OnPropertyChanged("CreatedDate");
				}
			}
			
			/// <summary>
			/// Maps to TorvaLor_LiveChat_Clients.ModifiedDate
			/// </summary>
			[DataMember(EmitDefaultValue=false)]
			virtual public System.DateTime? ModifiedDate
			{
				get
				{
					return base.GetSystemDateTime(ClientMetadata.ColumnNames.ModifiedDate);
				}
				
				set
				{
					if(base.SetSystemDateTime(ClientMetadata.ColumnNames.ModifiedDate, value))
						OnPropertyChanged("ModifiedDate");
				}
			}
			
		#endregion

		#region String Properties

			#region esStrings		
			/// <summary>
			/// Creates the string view once per entity and reuses it afterwards.
			/// </summary>
			public esStrings str()
			{
                if (esstrings == null)
                {
                    esstrings = new esStrings(this);
                }
			    return esstrings;
			}
			
			
			public sealed class esStrings
			{
				public esStrings(esClient entity)
				{
					this.entity = entity;
				}

				private esClient entity;
				
				
				public System.String PortalId
				{
					// A null value reads as an empty string, so writing that empty text back keeps
					// the value null.
					get
					{
						System.Int32? data = entity.PortalId;
						return data == null ? string.Empty : data.ToString();
					}
	
					// Null or empty text clears the value. Otherwise Convert.ToInt32 parses it:
					// "42" becomes 42, while "4x" throws FormatException and a value beyond the
					// Int32 range throws OverflowException.
					set
					{
						if (value == null || value.Length == 0)
							entity.PortalId = null;
						else
							entity.PortalId = Convert.ToInt32(value);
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
				
				public System.String UserId
				{
					get
					{
						System.Int32? data = entity.UserId;
						return data == null ? string.Empty : data.ToString();
					}
	
					set
					{
						if (value == null || value.Length == 0)
							entity.UserId = null;
						else
							entity.UserId = Convert.ToInt32(value);
					}
				}
				
				public System.String FirstName
				{
					get
					{
						System.String data = entity.FirstName;
						return data == null ? string.Empty : data.ToString();
					}
	
					// Empty text is stored as null, not as an empty string.
					set
					{
						if (value == null || value.Length == 0)
							entity.FirstName = null;
						else
							entity.FirstName = Convert.ToString(value);
					}
				}
				
				public System.String LastName
				{
					get
					{
						System.String data = entity.LastName;
						return data == null ? string.Empty : data.ToString();
					}
	
					set
					{
						if (value == null || value.Length == 0)
							entity.LastName = null;
						else
							entity.LastName = Convert.ToString(value);
					}
				}
				
				public System.String Email
				{
					get
					{
						System.String data = entity.Email;
						return data == null ? string.Empty : data.ToString();
					}
	
					set
					{
						if (value == null || value.Length == 0)
							entity.Email = null;
						else
							entity.Email = Convert.ToString(value);
					}
				}
				
				public System.String Ip
				{
					get
					{
						System.String data = entity.Ip;
						return data == null ? string.Empty : data.ToString();
					}
	
					set
					{
						if (value == null || value.Length == 0)
							entity.Ip = null;
						else
							entity.Ip = Convert.ToString(value);
					}
				}
				
				public System.String CreatedDate
				{
					get
					{
						System.DateTime? data = entity.CreatedDate;
						return data == null ? string.Empty : data.ToString();
					}
	
					// Parsed with Convert.ToDateTime, which follows the current culture's date
					// format.
					set
					{
						if (value == null || value.Length == 0)
							entity.CreatedDate = null;
						else
							entity.CreatedDate = Convert.ToDateTime(value);
					}
				}
				
				public System.String ModifiedDate
				{
					get
					{
						System.DateTime? data = entity.ModifiedDate;
						return data == null ? string.Empty : data.ToString();
					}
	
					set
					{
						if (value == null || value.Length == 0)
							entity.ModifiedDate = null;
						else
							entity.ModifiedDate = Convert.ToDateTime(value);
					}
				}
				

			}
			#endregion
		#endregion

		/// <summary>
		/// Each key must be a string, because foreach casts it. Every pair goes through
		/// SetProperty, so an unknown name throws partway through and leaves the earlier pairs
		/// applied.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
				

	    /// <summary>
	    /// Looks the name up as a property name in the metadata. Null and string values go through
	    /// str(), so SetProperty("PortalId", "7") stores 7. Other values are assigned only when
	    /// their type matches the column. A long for PortalId is not assigned, yet
	    /// OnPropertyChanged still fires, and non-string values for the text columns reach the
	    /// default case and are ignored.
	    /// </summary>
	    public override void SetProperty(string name, object value)
	    {
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				if (value == null || value is System.String)
				{
					switch (name)
					{
						case "PortalId": this.str().PortalId = (string)value; break;
						case "ClientId": this.str().ClientId = (string)value; break;
						case "UserId": this.str().UserId = (string)value; break;
						case "FirstName": this.str().FirstName = (string)value; break;
						case "LastName": this.str().LastName = (string)value; break;
						case "Email": this.str().Email = (string)value; break;
						case "Ip": this.str().Ip = (string)value; break;
						case "CreatedDate": this.str().CreatedDate = (string)value; break;
						case "ModifiedDate": this.str().ModifiedDate = (string)value; break;

						default:
							break;
					}
				}
				else
				{
					switch (name)
					{
						case "PortalId":
							if (value == null || value is System.Int32)
								this.PortalId = (System.Int32?)value;
							OnPropertyChanged("PortalId");
							break;
						case "ClientId":
							if (value == null || value is System.Int32)
								this.ClientId = (System.Int32?)value;
							OnPropertyChanged("ClientId");
							break;
						case "UserId":
							if (value == null || value is System.Int32)
								this.UserId = (System.Int32?)value;
							OnPropertyChanged("UserId");
							break;
						case "CreatedDate":
							if (value == null || value is System.DateTime)
								this.CreatedDate = (System.DateTime?)value;
							OnPropertyChanged("CreatedDate");
							break;
						case "ModifiedDate":
							if (value == null || value is System.DateTime)
								this.ModifiedDate = (System.DateTime?)value;
							OnPropertyChanged("ModifiedDate");
							break;
						default:
							break;
					}
				}
			}
			else if (base.ContainsColumn(name))
			{
				base.SetColumn(name, value);
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
	    }

		protected override IMetadata Meta
		{
			get { return ClientMetadata.Meta(); }
		}
		
		/// <summary>
		/// Created once and reused; Load(ClientQuery) replaces it.
		/// </summary>
		public ClientQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new ClientQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		/// <summary>
		/// Stores the given query as this entity's Query before loading, so later reads of Query
		/// return it.
		/// </summary>
		public bool Load(ClientQuery query)
		{
			this.query = query;
			this.InitQuery(query);
			return Query.Load();
		}

		/// <summary>
		/// Routes load results to OnQueryLoaded, and gives the query this entity's connection
		/// unless it already has one.
		/// </summary>
		protected void InitQuery(ClientQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;

			if (!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntity)this).Connection;
			}
		}
	}
}
