/*
 * Base Category entity that maps each column to a nullable typed property over EntitySpaces' row
 * storage. A property raises change notification only when its Set call reports the value changed.
 * LoadByPrimaryKey sends the key either through a dynamic query or through a stored procedure.
 * SetProperty accepts either strings, parsed through the esStrings view, or typed values. The
 * entity keeps one CategoryQuery, bound to its own connection, which Query and Load share.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Runtime.Serialization;
using TorvaLor.LiveChat.DataModel;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;


#endregion

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]
	[DataContract]

	abstract public class esCategory : esEntity
	{		
		/// <summary>
		/// Cached parent used by Category.UpToCategoryByParentCategoryId; the ParentCategoryId
		/// setter clears it.
		/// </summary>
		[CLSCompliant(false)]
		protected internal Category _UpToCategoryByParentCategoryId;
		
		public esCategory()
		{
		}
	
		/// <summary>
		/// Picks the load path from the connection's configured SQL access type.
		/// </summary>
		public virtual bool LoadByPrimaryKey(int categoryId)
		{
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(categoryId); 
			else
				return LoadByPrimaryKeyStoredProcedure(categoryId);
		}

		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, int categoryId)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(categoryId);
			else
				return LoadByPrimaryKeyStoredProcedure(categoryId);
		}

		/// <summary>
		/// Load replaces this entity's query with this key query, so Query returns it afterwards.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(int categoryId)
		{
            CategoryQuery query = new CategoryQuery();
			query.Where(query.CategoryId == categoryId);				
			return Load(query);									
		}
		
		/// <summary>
		/// Calls the procedure named in es.spLoadByPrimaryKey with one CategoryId parameter.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(int categoryId)
		{
			esParameters parms = new esParameters();
			parms.Add("CategoryId", categoryId);
			return Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		
		/// <summary>
		/// SetSystemInt32 returns true only when the stored value changes, so assigning the same
		/// value raises no PropertyChanged.
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
		public virtual System.Nullable<System.Int32> PortalId
		{
			get
			{
				return base.GetSystemInt32("PortalId");
			}
		
			set
			{
				if(base.SetSystemInt32("PortalId", value))
					this.OnPropertyChanged("PortalId");
			}
		}	
		
		[DataMember(EmitDefaultValue = false)]
		public virtual System.Nullable<System.Int32> CategoryId
		{
			get
			{
				return base.GetSystemInt32("CategoryId");
			}
			
			set
			{
				if(base.SetSystemInt32("CategoryId", value))
					this.OnPropertyChanged("CategoryId");
			}
		}	
		
		[DataMember(EmitDefaultValue = false)]
		public virtual System.Nullable<System.Int32> ParentCategoryId
		{
			get
			{
				return base.GetSystemInt32("ParentCategoryId");
			}
			
			// A changed key drops the cached parent so it is resolved again, and notifies both the
			// key and the navigation property.
			set
			{
				if(base.SetSystemInt32("ParentCategoryId", value))
				{
					this._UpToCategoryByParentCategoryId = null;
					this.OnPropertyChanged("UpToCategoryByParentCategoryId");
					this.OnPropertyChanged("ParentCategoryId");
				}
			}
		}	
		
		[DataMember(EmitDefaultValue = false)]
		public virtual System.String Name
		{
			get
			{
				return base.GetSystemString("Name");
			}
			
			set
			{
				if(base.SetSystemString("Name", value))
					this.OnPropertyChanged("Name");
			}
		}	
		
		[DataMember(EmitDefaultValue = false)]
		public virtual System.Nullable<System.DateTime> CreatedDate
		{
			get
			{
				return base.GetSystemDateTime("CreatedDate");
			}
			
			set
			{
				if(base.SetSystemDateTime("CreatedDate", value))
					this.OnPropertyChanged("CreatedDate");
			}
		}	
		
		[DataMember(EmitDefaultValue = false)]
		public virtual System.Nullable<System.DateTime> ModifiedDate
		{
			get
			{
				return base.GetSystemDateTime("ModifiedDate");
			}
			
			set
			{
				if(base.SetSystemDateTime("ModifiedDate", value))
					this.OnPropertyChanged("ModifiedDate");
			}
		}

        /// <summary>
        /// Not serialized; str() creates it again on demand.
        /// </summary>
        [NonSerialized]
        private esStrings esstrings;

		/// <summary>
		/// Each key must be a string or the loop throws; the values are applied in the dictionary's
		/// enumeration order.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Null and string values go through the esStrings parsers, so "42" becomes 42 and ""
		/// becomes null. Other values are assigned only when their type matches exactly, and change
		/// notification is raised either way: a long 5 for CategoryId leaves the key unchanged.
		/// Names missing from the metadata fall back to a raw column, or throw if none exists.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				if (value == null || value is string)
				{
					// Use the strongly typed property
					switch (name)
					{
					
					case "PortalId": this.str().PortalId = (string)value; break;							
					
					case "CategoryId": this.str().CategoryId = (string)value; break;							
					
					case "ParentCategoryId": this.str().ParentCategoryId = (string)value; break;							
					
					case "Name": this.str().Name = (string)value; break;							
					
					case "CreatedDate": this.str().CreatedDate = (string)value; break;							
					
					case "ModifiedDate": this.str().ModifiedDate = (string)value; break;

					}
				}
				else
				{
					switch (name)
					{
					
					case "PortalId":
						// A value of any other type is skipped here, but OnPropertyChanged below
						// still fires.
						if (value == null || value is System.Int32)
							this.PortalId	= (System.Nullable<System.Int32>)value;
						OnPropertyChanged("PortalId");
						break;
					
					case "CategoryId":
						if (value == null || value is System.Int32)
							this.CategoryId	= (System.Nullable<System.Int32>)value;
						OnPropertyChanged("CategoryId");
						break;
					
					case "ParentCategoryId":
						if (value == null || value is System.Int32)
							this.ParentCategoryId	= (System.Nullable<System.Int32>)value;
						OnPropertyChanged("ParentCategoryId");
						break;
					
					case "CreatedDate":
						if (value == null || value is System.DateTime)
							this.CreatedDate	= (System.Nullable<System.DateTime>)value;
						OnPropertyChanged("CreatedDate");
						break;
					
					case "ModifiedDate":
						if (value == null || value is System.DateTime)
							this.ModifiedDate	= (System.Nullable<System.DateTime>)value;
						OnPropertyChanged("ModifiedDate");
						break;
					

					}
				}
			}
			else
			{
				// The column name may be incorrect or doesn't exist in this Entity
				if (base.ContainsColumn(name))
				{
					// Replace the value in the rows backing array
					base.SetColumn(name, value);
				}
				else
				{
					throw new Exception("SetProperty Error: '" + name + "' not found");
				}
			}
		}

		/// <summary>
		/// One string view per entity, created on first use.
		/// </summary>
		public esStrings str()
		{
			if (esstrings == null)
			{
				esstrings = new esStrings(this);
			}

			return esstrings;
		}

		protected override IMetadata Meta
		{
			get { return CategoryMetadata.Meta(); }
		}
		
		/// <summary>
		/// Created once and bound to this entity's connection, then reused by later calls.
		/// </summary>
		public CategoryQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new CategoryQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}
		
		/// <summary>
		/// The passed query replaces the stored one and is bound to this entity before loading.
		/// </summary>
		public bool Load(CategoryQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		/// <summary>
		/// The load callback routes the query's results into this entity. A query that already has
		/// its own connection keeps it.
		/// </summary>
		protected void InitQuery(CategoryQuery query)
		{
            query.OnLoadDelegate = this.OnQueryLoaded;
			
			if (!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntity)this).Connection;
			}			
		}
		
		#region esStrings
		
		/// <summary>
		/// String view of the columns. Getters return "" for null, and setters treat null or "" as
		/// null. Numbers and dates are converted with Convert, so "abc" throws FormatException, and
		/// dates are parsed and formatted with the current culture.
		/// </summary>
		public sealed class esStrings
		{
			#region Constructors
			
			public esStrings(esCategory entity)
			{
				this.entity = entity;
			}
			
			#endregion
		
			#region Public Properties	
			
			public System.String PortalId
			{
				get
				{
					System.Nullable<System.Int32> data = entity.PortalId;
					return data == null ? System.String.Empty :  Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.PortalId = null; 
					else
						entity.PortalId = Convert.ToInt32(value); 
				}
			}
						
			public System.String CategoryId
			{
				get
				{
					System.Nullable<System.Int32> data = entity.CategoryId;
					return data == null ? System.String.Empty :  Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.CategoryId = null; 
					else
						entity.CategoryId = Convert.ToInt32(value); 
				}
			}
						
			public System.String ParentCategoryId
			{
				get
				{
					System.Nullable<System.Int32> data = entity.ParentCategoryId;
					return data == null ? System.String.Empty :  Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.ParentCategoryId = null; 
					else
						entity.ParentCategoryId = Convert.ToInt32(value); 
				}
			}
						
			public System.String Name
			{
				get
				{
					System.String data = entity.Name;
					return (data == null ? System.String.Empty : Convert.ToString(data));
				}
				
				set
				{
					// An empty name is stored as null, so "" cannot be stored through this view.
					if (value == null || value.Length == 0)
						entity.Name = null;
					else
						entity.Name = Convert.ToString(value); 
				}
			}
						
			public System.String CreatedDate
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.CreatedDate;
					return data == null ? System.String.Empty :  Convert.ToString(data);
				}
				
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
					System.Nullable<System.DateTime> data = entity.ModifiedDate;
					return data == null ? System.String.Empty :  Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.ModifiedDate = null; 
					else
						entity.ModifiedDate = Convert.ToDateTime(value); 
				}
			}


			#endregion
			
			#region Private Members
			
			private esCategory entity;
			
			#endregion
		}
		#endregion

		/// <summary>
		/// Null until Query or Load is first used; it is not part of the data contract.
		/// </summary>
		[IgnoreDataMember]
		private CategoryQuery query;		
	}
}
