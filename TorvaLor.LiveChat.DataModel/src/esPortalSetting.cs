/*
 * Abstract entity base for a portal setting row keyed by portal id and setting name, with a value
 * and created/modified dates. Loading by key uses dynamic SQL or a stored procedure, chosen from
 * the connection's access type or from one passed in. Typed properties read and write the base
 * entity's column storage and raise change events only when the base setter reports a change.
 * SetProperty sets a column by name from either text or a typed value. Text goes through
 * esStrings, where an empty or null string means null. The entity also keeps one lazily created,
 * connection-bound query, as the collection does.
 */
using System;  
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]
	[DataContract]
	public abstract class esPortalSetting : esEntity
	{
		public esPortalSetting()
		{
		}
			
		public virtual bool LoadByPrimaryKey(System.Int32 portalId, System.String settingName)
		{
			// Any access type other than DynamicSQL loads through the stored procedure.
			if(base.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(portalId, settingName);
			else
				return LoadByPrimaryKeyStoredProcedure(portalId, settingName);
		}

		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Int32 portalId, System.String settingName)
		{
			if(sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(portalId, settingName);
			else
				return LoadByPrimaryKeyStoredProcedure(portalId, settingName);
		}

		private bool LoadByPrimaryKeyDynamic(System.Int32 portalId, System.String settingName)
		{
			PortalSettingQuery query = new PortalSettingQuery();
			// Both conditions must match, so at most the one row with this composite key is
			// selected.
			query.Where(query.PortalId == portalId, query.SettingName == settingName);
			return Load(query);
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Int32 portalId, System.String settingName)
		{
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			// The names "PortalId" and "SettingName" must match the parameters of the procedure
			// named by es.spLoadByPrimaryKey.
			parms.Add("PortalId",portalId);		parms.Add("SettingName",settingName);
			
			return base.Load(esQueryType.StoredProcedure, 
				base.es.spLoadByPrimaryKey, parms);			
		}
		#region Properties	
			
		[DataMember(EmitDefaultValue=false)]
		virtual public System.Int32? PortalId
		{
			get
			{
				return base.GetSystemInt32("PortalId");
			}
			
			set
			{
				// The event is raised only when SetSystemInt32 returns true; the other setters
				// follow the same pattern.
				if(base.SetSystemInt32("PortalId", value))
					OnPropertyChanged("PortalId");
			}
		}
		
		[DataMember(EmitDefaultValue=false)]
		virtual public System.String SettingName
		{
			get
			{
				return base.GetSystemString("SettingName");
			}
			
			set
			{
				if(base.SetSystemString("SettingName", value))
					OnPropertyChanged("SettingName");
			}
		}
		
		[DataMember(EmitDefaultValue=false)]
		virtual public System.String SettingValue
		{
			get
			{
				return base.GetSystemString("SettingValue");
			}
			
			set
			{
				if(base.SetSystemString("SettingValue", value))
					OnPropertyChanged("SettingValue");
			}
		}
		
		[DataMember(EmitDefaultValue=false)]
		virtual public System.DateTime? CreatedDate
		{
			get
			{
				return base.GetSystemDateTime("CreatedDate");
			}
			
			set
			{
				if(base.SetSystemDateTime("CreatedDate", value))
					OnPropertyChanged("CreatedDate");
			}
		}
		
		[DataMember(EmitDefaultValue=false)]
		virtual public System.DateTime? ModifiedDate
		{
			get
			{
				return base.GetSystemDateTime("ModifiedDate");
			}
			
			set
			{
				if(base.SetSystemDateTime("ModifiedDate", value))
					OnPropertyChanged("ModifiedDate");
			}
		}	
		
		#endregion
		
		#region String Properties
		
		public override void SetProperties(IDictionary values)
		{
			// Each key goes through SetProperty in turn, so an unknown key throws after the
			// earlier keys have already been applied.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}	
		
		public override void SetProperty(string name, object value)
		{
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			
			if (col != null)
			{
				// Null or text takes the string path, e.g. SetProperty("PortalId", "42") sets 42,
				// "" sets null, and "abc" throws FormatException from Convert.ToInt32.
				if(value == null || value is string)
				{
					switch(name)
					{
						case "PortalId": this.str().PortalId = (string)value; break; 
						case "SettingName": this.str().SettingName = (string)value; break; 
						case "SettingValue": this.str().SettingValue = (string)value; break; 
						case "CreatedDate": this.str().CreatedDate = (string)value; break; 
						case "ModifiedDate": this.str().ModifiedDate = (string)value; break; 
					}
				}
				else
				{
					// Typed values are handled only for PortalId and the two dates. A value of
					// another type, e.g. a long for PortalId, is not assigned, but the change
					// event is still raised. A non-string value for SettingName or SettingValue
					// does nothing.
					switch(name)
					{
						case "PortalId": 
							if(value == null || value is System.Int32)
								this.PortalId = (System.Int32?)value;
							OnPropertyChanged("PortalId");
							break; 
						case "CreatedDate": 
							if(value == null || value is System.DateTime)
								this.CreatedDate = (System.DateTime?)value;
							OnPropertyChanged("CreatedDate");
							break; 
						case "ModifiedDate": 
							if(value == null || value is System.DateTime)
								this.ModifiedDate = (System.DateTime?)value;
							OnPropertyChanged("ModifiedDate");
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
		
		/// <summary>
		/// The wrapper is not serialized; str() recreates it on first use after deserialization.
		/// </summary>
		[NonSerialized]
		private esPortalSetting.esStrings esstrings;
		
		/// <summary>
		/// Creates one esStrings per entity and reuses it afterwards.
		/// </summary>
		public esPortalSetting.esStrings str()
		{
			if (esstrings == null)
			{
				esstrings = new esPortalSetting.esStrings(this);
			}
			return esstrings;
		}
		
		/// <summary>
		/// Text view of the entity. Getters return "" for null, and setters treat null or "" as
		/// null. Other text is converted with Convert, which uses the current culture, so date text
		/// is parsed and formatted in that culture's format.
		/// </summary>
		public sealed class esStrings
		{
			public esStrings(esPortalSetting entity)
			{
				this.entity = entity;
			}
			
			public System.String PortalId
			{
				get
				{
					System.Int32? data = entity.PortalId;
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
			
			public System.String SettingName
			{
				get
				{
					System.String data = entity.SettingName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.SettingName = null;
					else
						entity.SettingName = System.Convert.ToString(value);
				}
			}
			
			public System.String SettingValue
			{
				get
				{
					System.String data = entity.SettingValue;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.SettingValue = null;
					else
						entity.SettingValue = System.Convert.ToString(value);
				}
			}
			
			public System.String CreatedDate
			{
				get
				{
					System.DateTime? data = entity.CreatedDate;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToDateTime throws FormatException for text the current culture
					// cannot parse.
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
					System.DateTime? data = entity.ModifiedDate;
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
			
			private esPortalSetting entity;
		}
		
		#endregion
		
		#region IMetadata Members

		protected override IMetadata Meta
		{
			get
			{
				return PortalSettingMetadata.Meta();
			}
		}	
		
		#endregion		
		
		/// <summary>
		/// Built and bound on first access, like the collection's query.
		/// </summary>
		public PortalSettingQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new PortalSettingQuery();
					InitQuery(this.query);
				}
				return this.query;
			}
		}
		
		/// <summary>
		/// Replaces the stored query and returns whether its load found data.
		/// </summary>
		public bool Load(PortalSettingQuery query)
		{
			this.query = query;
			InitQuery(this.query);
			return this.Query.Load();
		}
		
		protected void InitQuery(PortalSettingQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			if(!query.es2.HasConnection)
			{
				// Only an unconnected query takes the entity's own connection.
				query.es2.Connection = ((IEntity)this).Connection;
			}
		}
		
		/// <summary>
		/// Kept out of the data contract so the query is not sent with the entity.
		/// </summary>
		[IgnoreDataMember]
		private PortalSettingQuery query;
		
	}
}
