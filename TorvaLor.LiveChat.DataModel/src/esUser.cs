/*
 * Holds the column side of the user entity: a typed property for each column of the User table,
 * loading by primary key, and text-based access to the same values. Loading chooses dynamic SQL or
 * a stored procedure, and both routes end in the base Load. A UserQuery is wired by InitQuery so
 * loaded rows land in this object. Each typed property reads and writes its column through the
 * base class and raises a change notification only when the base reports a change. SetProperty and
 * the nested esStrings wrapper convert between text and column types, so values can be assigned by
 * name from dictionaries or forms.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Runtime.Serialization;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]
	[DataContract]
	abstract public class esUser : esEntity
	{
		/// <summary>
		/// Cached text wrapper. It is not serialized, so after deserialization it is null and str()
		/// builds a new one.
		/// </summary>
		[NonSerializedAttribute]
		private esUser.esStrings esstrings;

		/// <summary>
		/// Query used by Load and the Query property; it is left out of the data contract.
		/// </summary>
		[IgnoreDataMember]
		private UserQuery query;

		public esUser()
		{

		}
	
		/// <summary>
		/// Chooses the loading route from the connection's own access type: dynamic SQL builds a
		/// query, and any other value calls the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Int32 userID)
		{
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(userID);
			else
				return this.LoadByPrimaryKeyStoredProcedure(userID);
		}

		/// <summary>
		/// Same choice as above, but the caller's access type overrides the connection setting.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Int32 userID)
		{
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(userID);
			else
				return this.LoadByPrimaryKeyStoredProcedure(userID);
		}

	
		/// <summary>
		/// Builds a query with a single UserID equality filter and loads it through Load, which
		/// makes it this entity's current query.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Int32 userID)
		{
			UserQuery query = new UserQuery();
			query.Where(query.UserID == userID);
			return Load(query);
		}

		/// <summary>
		/// Passes the key as a parameter named "UserID" to the load-by-key procedure named in this
		/// entity's es settings.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Int32 userID)
		{
			esParameters parms = new esParameters();
			parms.Add("UserID", userID);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region Parameters

		/// <summary> 
		/// Maps to User.UserID
		/// </summary>
		[DataMember(EmitDefaultValue=false)]
		virtual public System.Int32? UserID
		{
			get
			{
				// Reads the column by name from the base row; null means the column holds no
				// value.
				return base.GetSystemInt32("UserID");
			}
			
			set
			{
				// The base setter reports whether the value changed, so assigning the same value
				// raises no PropertyChanged event.
				if(base.SetSystemInt32("UserID", value))
				{
					this.OnPropertyChanged("UserID");
				}
			}
		}

		/// <summary>
		/// Maps to User.Username
		/// </summary>
		[DataMember(EmitDefaultValue=false)]
		virtual public System.String Username
		{
			get
			{
				// String columns use the same get/set pattern as UserID, by column name.
				return base.GetSystemString("Username");
			}
			
			set
			{
				if(base.SetSystemString("Username", value))
				{
					this.OnPropertyChanged("Username");
				}
			}
		}

		/// <summary>
		/// Maps to User.FirstName
		/// </summary>
		[DataMember(EmitDefaultValue=false)]
		virtual public System.String FirstName
		{
			get
			{
				return base.GetSystemString("FirstName");
			}
			
			set
			{
				if(base.SetSystemString("FirstName", value))
				{
					this.OnPropertyChanged("FirstName");
				}
			}
		}

		/// <summary>
		/// Maps to User.LastName
		/// </summary>
		[DataMember(EmitDefaultValue=false)]
		virtual public System.String LastName
		{
			get
			{
				return base.GetSystemString("LastName");
			}
			
			set
			{
				if(base.SetSystemString("LastName", value))
				{
					this.OnPropertyChanged("LastName");
				}
			}
		}

		/// <summary>
		/// Maps to User.IsSuperUser
		/// </summary>
		[DataMember(EmitDefaultValue=false)]
		virtual public System.Boolean? IsSuperUser
		{
			get
			{
				// Nullable Boolean, so an unset flag reads as null rather than false.
				return base.GetSystemBoolean("IsSuperUser");
			}
			
			set
			{
				if(base.SetSystemBoolean("IsSuperUser", value))
				{
					this.OnPropertyChanged("IsSuperUser");
				}
			}
		}

		/// <summary>
		/// Maps to User.AffiliateId
		/// </summary>
		[DataMember(EmitDefaultValue=false)]
		virtual public System.Int32? AffiliateId
		{
			get
			{
				return base.GetSystemInt32("AffiliateId");
			}
			
			set
			{
				if(base.SetSystemInt32("AffiliateId", value))
				{
					this.OnPropertyChanged("AffiliateId");
				}
			}
		}

		/// <summary>
		/// Maps to User.Email
		/// </summary>
		[DataMember(EmitDefaultValue=false)]
		virtual public System.String Email
		{
			get
			{
				return base.GetSystemString("Email");
			}
			
			set
			{
				if(base.SetSystemString("Email", value))
				{
					this.OnPropertyChanged("Email");
				}
			}
		}

		/// <summary>
		/// Maps to User.DisplayName
		/// </summary>
		[DataMember(EmitDefaultValue=false)]
		virtual public System.String DisplayName
		{
			get
			{
				return base.GetSystemString("DisplayName");
			}
			
			set
			{
				if(base.SetSystemString("DisplayName", value))
				{
					this.OnPropertyChanged("DisplayName");
				}
			}
		}

		/// <summary>
		/// Maps to User.UpdatePassword
		/// </summary>
		[DataMember(EmitDefaultValue=false)]
		virtual public System.Boolean? UpdatePassword
		{
			get
			{
				return base.GetSystemBoolean("UpdatePassword");
			}
			
			set
			{
				if(base.SetSystemBoolean("UpdatePassword", value))
				{
					this.OnPropertyChanged("UpdatePassword");
				}
			}
		}

		/// <summary>
		/// Maps to User.LastIPAddress
		/// </summary>
		[DataMember(EmitDefaultValue=false)]
		virtual public System.String LastIPAddress
		{
			get
			{
				return base.GetSystemString("LastIPAddress");
			}
			
			set
			{
				if(base.SetSystemString("LastIPAddress", value))
				{
					this.OnPropertyChanged("LastIPAddress");
				}
			}
		}

		/// <summary>
		/// Maps to User.IsDeleted
		/// </summary>
		[DataMember(EmitDefaultValue=false)]
		virtual public System.Boolean? IsDeleted
		{
			get
			{
				return base.GetSystemBoolean("IsDeleted");
			}
			
			set
			{
				if(base.SetSystemBoolean("IsDeleted", value))
				{
					this.OnPropertyChanged("IsDeleted");
				}
			}
		}

		/// <summary>
		/// Maps to User.CreatedByUserID
		/// </summary>
		[DataMember(EmitDefaultValue=false)]
		virtual public System.Int32? CreatedByUserID
		{
			get
			{
				return base.GetSystemInt32("CreatedByUserID");
			}
			
			set
			{
				if(base.SetSystemInt32("CreatedByUserID", value))
				{
					this.OnPropertyChanged("CreatedByUserID");
				}
			}
		}

		/// <summary>
		/// Maps to User.CreatedOnDate
		/// </summary>
		[DataMember(EmitDefaultValue=false)]
		virtual public System.DateTime? CreatedOnDate
		{
			get
			{
				// Date columns are nullable DateTime values handled the same way.
				return base.GetSystemDateTime("CreatedOnDate");
			}
			
			set
			{
				if(base.SetSystemDateTime("CreatedOnDate", value))
				{
					this.OnPropertyChanged("CreatedOnDate");
				}
			}
		}

		/// <summary>
		/// Maps to User.LastModifiedByUserID
		/// </summary>
		[DataMember(EmitDefaultValue=false)]
		virtual public System.Int32? LastModifiedByUserID
		{
			get
			{
				return base.GetSystemInt32("LastModifiedByUserID");
			}
			
			set
			{
				if(base.SetSystemInt32("LastModifiedByUserID", value))
				{
					this.OnPropertyChanged("LastModifiedByUserID");
				}
			}
		}

		/// <summary>
		/// Maps to User.LastModifiedOnDate
		/// </summary>
		[DataMember(EmitDefaultValue=false)]
		virtual public System.DateTime? LastModifiedOnDate
		{
			get
			{
				return base.GetSystemDateTime("LastModifiedOnDate");
			}
			
			set
			{
				if(base.SetSystemDateTime("LastModifiedOnDate", value))
				{
					this.OnPropertyChanged("LastModifiedOnDate");
				}
			}
		}

		#endregion
		
		#region String Properties
		
		/// <summary>
		/// Applies each entry through SetProperty in key order. Keys must be strings, because
		/// foreach casts each key. An unknown name throws after earlier entries have already been
		/// set.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		public override void SetProperty(string name, object value)
		{
			// Looks the name up as a property name in the column metadata, not as a database
			// column name.
			EntitySpaces.Interfaces.esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			
			if (col != null)
			{
				// Null and text values go through esStrings, which parses them. For example, "42"
				// for UserID becomes 42 via Convert.ToInt32, and "" becomes null.
				if (value == null || value is System.String)
				{
					// Use the strongly typed property
					switch (name)
					{
						case "UserID": this.str().UserID = (string)value; break; 							
						case "Username": this.str().Username = (string)value; break; 							
						case "FirstName": this.str().FirstName = (string)value; break; 							
						case "LastName": this.str().LastName = (string)value; break; 							
						case "IsSuperUser": this.str().IsSuperUser = (string)value; break; 							
						case "AffiliateId": this.str().AffiliateId = (string)value; break; 							
						case "Email": this.str().Email = (string)value; break; 							
						case "DisplayName": this.str().DisplayName = (string)value; break; 							
						case "UpdatePassword": this.str().UpdatePassword = (string)value; break; 							
						case "LastIPAddress": this.str().LastIPAddress = (string)value; break; 							
						case "IsDeleted": this.str().IsDeleted = (string)value; break; 							
						case "CreatedByUserID": this.str().CreatedByUserID = (string)value; break; 							
						case "CreatedOnDate": this.str().CreatedOnDate = (string)value; break; 							
						case "LastModifiedByUserID": this.str().LastModifiedByUserID = (string)value; break; 							
						case "LastModifiedOnDate": this.str().LastModifiedOnDate = (string)value; break; 
					}
				}
				else
				{
					// Values that are not text are assigned directly when their type matches the
					// column, for example a boxed Int32 for AffiliateId.
					switch (name)
					{
						case "UserID":
							// A value of another type, such as a long for UserID, is not assigned,
							// yet the change notification below is still raised.
							if (value == null || value is System.Int32)
								this.UserID = (System.Int32?)value;
							OnPropertyChanged("UserID");
							break;

						case "IsSuperUser":
							if (value == null || value is System.Boolean)
								this.IsSuperUser = (System.Boolean?)value;
							OnPropertyChanged("IsSuperUser");
							break;

						case "AffiliateId":
							if (value == null || value is System.Int32)
								this.AffiliateId = (System.Int32?)value;
							OnPropertyChanged("AffiliateId");
							break;

						case "UpdatePassword":
							if (value == null || value is System.Boolean)
								this.UpdatePassword = (System.Boolean?)value;
							OnPropertyChanged("UpdatePassword");
							break;

						case "IsDeleted":
							if (value == null || value is System.Boolean)
								this.IsDeleted = (System.Boolean?)value;
							OnPropertyChanged("IsDeleted");
							break;

						case "CreatedByUserID":
							if (value == null || value is System.Int32)
								this.CreatedByUserID = (System.Int32?)value;
							OnPropertyChanged("CreatedByUserID");
							break;

						case "CreatedOnDate":
							if (value == null || value is System.DateTime)
								this.CreatedOnDate = (System.DateTime?)value;
							OnPropertyChanged("CreatedOnDate");
							break;

						case "LastModifiedByUserID":
							if (value == null || value is System.Int32)
								this.LastModifiedByUserID = (System.Int32?)value;
							OnPropertyChanged("LastModifiedByUserID");
							break;

						case "LastModifiedOnDate":
							if (value == null || value is System.DateTime)
								this.LastModifiedOnDate = (System.DateTime?)value;
							OnPropertyChanged("LastModifiedOnDate");
							break;
						// String columns have no case here, so a non-string value for Username or
						// Email leaves the entity unchanged.
						default:
							break;
					}
				}
			}
			else if (this.ContainsColumn(name))
			{
				// A column the entity holds that has no mapped property is written as a raw column
				// value.
				this.SetColumn(name, value);
			}
			else
			{
				// Names that are neither mapped properties nor held columns are rejected.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}		
		
		/// <summary>
		/// Provides strongly typed access to all of the fields of this object with
		/// a set of properties that return values as strings.
		/// </summary>
		/// <returns>esStrings</returns>				
		public esStrings str()
		{
			// Creates the wrapper once and reuses it for this entity.
			if (esstrings == null)
			{
				esstrings = new esStrings(this);
			}
			
			return esstrings;
		}
		
		/// <summary>
		/// Provides strongly typed access to all the fields of this object with
		/// a set of properties that return values as strings.  If the value of the field
		/// is null then an Empty string is returned.
		/// </summary>
		/// <returns>esStrings</returns>		
		public sealed class esStrings
		{
			/// <summary>
			/// The wrapped entity; every getter and setter here forwards to its typed properties.
			/// </summary>
			private esUser entity;
			
			/// <summary>
			/// esStrings object constuctor.  Pass it an esUser and it will wrap it, 
			/// allowing you to return and set strongly typed strings.
			/// </summary>			
			public esStrings(esUser entity)
			{
				this.entity = entity;
			}
			
			
			public System.String UserID
			{
				get
				{
					System.Int32? data = entity.UserID;
					// Null becomes an empty string, so text callers cannot tell null from an empty
					// value; otherwise the number is formatted with Convert.ToString.
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{ 
					// Null or empty text clears the column. Other text goes through
					// Convert.ToInt32, which throws on non-numeric input such as "abc".
					if(value == null || value.Length == 0) this.entity.UserID = null;
					else this.entity.UserID = Convert.ToInt32(value);
				}
			}

			public System.String Username
			{
				get
				{
					System.String data = entity.Username;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{ 
					if(value == null || value.Length == 0) this.entity.Username = null;
					else this.entity.Username = Convert.ToString(value);
				}
			}

			public System.String FirstName
			{
				get
				{
					System.String data = entity.FirstName;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{ 
					if(value == null || value.Length == 0) this.entity.FirstName = null;
					else this.entity.FirstName = Convert.ToString(value);
				}
			}

			public System.String LastName
			{
				get
				{
					System.String data = entity.LastName;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{ 
					if(value == null || value.Length == 0) this.entity.LastName = null;
					else this.entity.LastName = Convert.ToString(value);
				}
			}

			public System.String IsSuperUser
			{
				get
				{
					System.Boolean? data = entity.IsSuperUser;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{ 
					// Convert.ToBoolean accepts "True" or "False" in any letter case and throws on
					// other text, such as "1".
					if(value == null || value.Length == 0) this.entity.IsSuperUser = null;
					else this.entity.IsSuperUser = Convert.ToBoolean(value);
				}
			}

			public System.String AffiliateId
			{
				get
				{
					System.Int32? data = entity.AffiliateId;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{ 
					if(value == null || value.Length == 0) this.entity.AffiliateId = null;
					else this.entity.AffiliateId = Convert.ToInt32(value);
				}
			}

			public System.String Email
			{
				get
				{
					System.String data = entity.Email;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{ 
					if(value == null || value.Length == 0) this.entity.Email = null;
					else this.entity.Email = Convert.ToString(value);
				}
			}

			public System.String DisplayName
			{
				get
				{
					System.String data = entity.DisplayName;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{ 
					if(value == null || value.Length == 0) this.entity.DisplayName = null;
					else this.entity.DisplayName = Convert.ToString(value);
				}
			}

			public System.String UpdatePassword
			{
				get
				{
					System.Boolean? data = entity.UpdatePassword;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{ 
					if(value == null || value.Length == 0) this.entity.UpdatePassword = null;
					else this.entity.UpdatePassword = Convert.ToBoolean(value);
				}
			}

			public System.String LastIPAddress
			{
				get
				{
					System.String data = entity.LastIPAddress;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{ 
					if(value == null || value.Length == 0) this.entity.LastIPAddress = null;
					else this.entity.LastIPAddress = Convert.ToString(value);
				}
			}

			public System.String IsDeleted
			{
				get
				{
					System.Boolean? data = entity.IsDeleted;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{ 
					if(value == null || value.Length == 0) this.entity.IsDeleted = null;
					else this.entity.IsDeleted = Convert.ToBoolean(value);
				}
			}

			public System.String CreatedByUserID
			{
				get
				{
					System.Int32? data = entity.CreatedByUserID;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{ 
					if(value == null || value.Length == 0) this.entity.CreatedByUserID = null;
					else this.entity.CreatedByUserID = Convert.ToInt32(value);
				}
			}

			public System.String CreatedOnDate
			{
				get
				{
					System.DateTime? data = entity.CreatedOnDate;
					// Formatted with Convert.ToString, which uses the current culture, so the text
					// differs between cultures.
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{ 
					// Parsed with Convert.ToDateTime under the current culture, so the text should
					// be in that culture's date format.
					if(value == null || value.Length == 0) this.entity.CreatedOnDate = null;
					else this.entity.CreatedOnDate = Convert.ToDateTime(value);
				}
			}

			public System.String LastModifiedByUserID
			{
				get
				{
					System.Int32? data = entity.LastModifiedByUserID;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{ 
					if(value == null || value.Length == 0) this.entity.LastModifiedByUserID = null;
					else this.entity.LastModifiedByUserID = Convert.ToInt32(value);
				}
			}

			public System.String LastModifiedOnDate
			{
				get
				{
					System.DateTime? data = entity.LastModifiedOnDate;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{ 
					if(value == null || value.Length == 0) this.entity.LastModifiedOnDate = null;
					else this.entity.LastModifiedOnDate = Convert.ToDateTime(value);
				}
			}
		}
		#endregion
	
		#region IEsEntity Members

		protected override IMetadata Meta
		{
			// Column metadata from UserMetadata, which SetProperty uses to look up names.
			get { return UserMetadata.Meta(); }
		}

		public UserQuery Query
		{
			get
			{
				// Built on first use and initialised by InitQuery, so filters added through this
				// property run against this entity's connection.
				if (this.query == null)
				{
					this.query = new UserQuery();
					this.InitQuery(query);
				}
				
				return this.query;
			}
		}
	
		/// <summary>
		/// Adopts the caller's query as the current one, then loads through it so the results fill
		/// this object.
		/// </summary>
		public bool Load(UserQuery query)
		{
			this.query = query;
			// Must run before loading, so the query has this entity's load callback and a
			// connection.
			this.InitQuery(this.query);
			return Query.Load();
		}

	    protected void InitQuery(UserQuery query)
	    {
			// Loaded rows come back to this entity through OnQueryLoaded.
			query.OnLoadDelegate = this.OnQueryLoaded;		
	        // A connection the caller already set on the query is kept; only a query with none
	        // gets this entity's connection.
	        if (!query.es2.HasConnection)
	        {
		        query.es2.Connection = ((IEntity)this).Connection;
			}
	    }
	
		
		#endregion
		
	}
}
