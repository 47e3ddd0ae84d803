/*
 * Maps rows of the UserPortals table, keyed by the pair UserId and PortalId, to an EntitySpaces
 * entity that can be loaded, edited and saved. esUserPortal holds the typed column properties,
 * which read and write the base entity's column store and raise change notifications. Its nested
 * esStrings exposes the same columns as text, and SetProperty routes loosely typed values into
 * either of them. A row is loaded either by a dynamic UserPortalQuery or by the primary-key stored
 * procedure named in UserPortalMetadata. UserPortal adds static deletes by key and a lazily loaded
 * related User, whose cache is cleared whenever UserId changes.
 */
using System;
using System.Data;
using System.Runtime.Serialization;
using EntitySpaces.Interfaces;
using EntitySpaces.Core; 
using EntitySpaces.DynamicQuery;
using TorvaLor.LiveChat.DataModel;
#pragma warning disable 1591

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]
	[DataContract]
	abstract public class esUserPortal : esEntity
	{
		public esUserPortal()
		{

		}
		
		#region LoadByPrimaryKey
		/// <summary>
		/// Chooses the load path from the connection's configured SqlAccessType; any value other
		/// than DynamicSQL goes to the stored procedure. The result is whatever Load reports.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Int32 userId, System.Int32 portalId)
		{
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(userId, portalId);
			else
				return LoadByPrimaryKeyStoredProcedure(userId, portalId);
		}

		/// <summary>
		/// Same as the overload above, except that the caller's access type replaces the one
		/// configured on the connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Int32 userId, System.Int32 portalId)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(userId, portalId);
			else
				return LoadByPrimaryKeyStoredProcedure(userId, portalId);
		}

		private bool LoadByPrimaryKeyDynamic(System.Int32 userId, System.Int32 portalId)
		{
			UserPortalQuery query = new UserPortalQuery();
			// Filters on both key columns, because the metadata marks UserId and PortalId together
			// as the primary key.
			query.Where(query.UserId == userId, query.PortalId == portalId);
			// Load(query) also stores this query on the entity, so a later read of Query returns
			// this key filter.
			return this.Load(query);
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Int32 userId, System.Int32 portalId)
		{
			esParameters parms = new esParameters();
			// The parameter names match the column names and are what the key-load procedure
			// receives.
			parms.Add("UserId", userId);
			parms.Add("PortalId", portalId);
			// spLoadByPrimaryKey comes from the provider map that UserPortalMetadata.esDefault
			// builds.
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		#region Properties
		
		/// <summary>
		/// Maps to UserPortals.UserId
		/// </summary>
		[DataMember(EmitDefaultValue=false)]
		virtual public System.Int32? UserId
		{
			get
			{
				return base.GetSystemInt32(UserPortalMetadata.ColumnNames.UserId);
			}
			
			set
			{
				// Notifications run only when the base setter returns true.
				if(base.SetSystemInt32(UserPortalMetadata.ColumnNames.UserId, value))
				{
					// Drops the cached User so that UpToUserByUserId queries again for the new key
					// instead of returning the user for the old one.
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
					OnPropertyChanged(UserPortalMetadata.PropertyNames.UserId);
				}
			}
		}
		
		/// <summary>
		/// Maps to UserPortals.PortalId
		/// </summary>
		[DataMember(EmitDefaultValue=false)]
		virtual public System.Int32? PortalId
		{
			get
			{
				return base.GetSystemInt32(UserPortalMetadata.ColumnNames.PortalId);
			}
			
			set
			{
				if(base.SetSystemInt32(UserPortalMetadata.ColumnNames.PortalId, value))
				{
					OnPropertyChanged(UserPortalMetadata.PropertyNames.PortalId);
				}
			}
		}
		
		/// <summary>
		/// Maps to UserPortals.UserPortalId
		/// </summary>
		[DataMember(EmitDefaultValue=false)]
		virtual public System.Int32? UserPortalId
		{
			get
			{
				return base.GetSystemInt32(UserPortalMetadata.ColumnNames.UserPortalId);
			}
			
			set
			{
				if(base.SetSystemInt32(UserPortalMetadata.ColumnNames.UserPortalId, value))
				{
					OnPropertyChanged(UserPortalMetadata.PropertyNames.UserPortalId);
				}
			}
		}
		
		/// <summary>
		/// Maps to UserPortals.CreatedDate
		/// </summary>
		[DataMember(EmitDefaultValue=false)]
		virtual public System.DateTime? CreatedDate
		{
			get
			{
				return base.GetSystemDateTime(UserPortalMetadata.ColumnNames.CreatedDate);
			}
			
			set
			{
				if(base.SetSystemDateTime(UserPortalMetadata.ColumnNames.CreatedDate, value))
				{
					OnPropertyChanged(UserPortalMetadata.PropertyNames.CreatedDate);
				}
			}
		}
		
		/// <summary>
		/// Maps to UserPortals.Authorised
		/// </summary>
		[DataMember(EmitDefaultValue=false)]
		virtual public System.Boolean? Authorised
		{
			get
			{
				return base.GetSystemBoolean(UserPortalMetadata.ColumnNames.Authorised);
			}
			
			set
			{
				if(base.SetSystemBoolean(UserPortalMetadata.ColumnNames.Authorised, value))
				{
					OnPropertyChanged(UserPortalMetadata.PropertyNames.Authorised);
				}
			}
		}
		
		/// <summary>
		/// Maps to UserPortals.IsDeleted
		/// </summary>
		[DataMember(EmitDefaultValue=false)]
		virtual public System.Boolean? IsDeleted
		{
			get
			{
				return base.GetSystemBoolean(UserPortalMetadata.ColumnNames.IsDeleted);
			}
			
			set
			{
				if(base.SetSystemBoolean(UserPortalMetadata.ColumnNames.IsDeleted, value))
				{
					OnPropertyChanged(UserPortalMetadata.PropertyNames.IsDeleted);
				}
			}
		}
		
		/// <summary>
		/// Maps to UserPortals.RefreshRoles
		/// </summary>
		[DataMember(EmitDefaultValue=false)]
		virtual public System.Boolean? RefreshRoles
		{
			get
			{
				return base.GetSystemBoolean(UserPortalMetadata.ColumnNames.RefreshRoles);
			}
			
			set
			{
				if(base.SetSystemBoolean(UserPortalMetadata.ColumnNames.RefreshRoles, value))
				{
					OnPropertyChanged(UserPortalMetadata.PropertyNames.RefreshRoles);
				}
			}
		}
		
		/// <summary>
		/// Cache behind UpToUserByUserId; null means not loaded yet or cleared by a UserId change.
		/// </summary>
		[CLSCompliant(false)]
		internal protected User _UpToUserByUserId;
		#endregion
		
		#region Housekeeping methods

		/// <summary>
		/// Returns the single shared metadata instance rather than one per entity.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return UserPortalMetadata.Meta();
			}
		}

		#endregion
		
		#region String Properties

		/// <summary>
		/// Creates one esStrings per entity on first use and reuses it afterwards. The field is not
		/// serialized, so after deserialization it is rebuilt on the next call.
		/// </summary>
		public esStrings str()
		{
			if (esstrings == null)
			{
				esstrings = new esStrings(this);
			}
			return esstrings;
		}

		sealed public class esStrings
		{
			public esStrings(esUserPortal entity)
			{
				this.entity = entity;
			}
			
			public System.String UserId
			{
				get
				{
					System.Int32? data = entity.UserId;
					// A null column reads as an empty string, never null.
					return (data == null) ? String.Empty : Convert.ToString(data);
				}

				set
				{
					// Null or empty text clears the column. Otherwise Convert.ToInt32 parses it
					// with the current culture: "42" gives 42, while "abc" or "3000000000" throws.
					if (value == null || value.Length == 0) entity.UserId = null;
					else entity.UserId = Convert.ToInt32(value);
				}
			}
			
			public System.String PortalId
			{
				get
				{
					System.Int32? data = entity.PortalId;
					return (data == null) ? String.Empty : Convert.ToString(data);
				}

				set
				{
					if (value == null || value.Length == 0) entity.PortalId = null;
					else entity.PortalId = Convert.ToInt32(value);
				}
			}
			
			public System.String UserPortalId
			{
				get
				{
					System.Int32? data = entity.UserPortalId;
					return (data == null) ? String.Empty : Convert.ToString(data);
				}

				set
				{
					if (value == null || value.Length == 0) entity.UserPortalId = null;
					else entity.UserPortalId = Convert.ToInt32(value);
				}
			}
			
			public System.String CreatedDate
			{
				get
				{
					System.DateTime? data = entity.CreatedDate;
					// Formats the date with the current culture, so the text reads back correctly
					// only under the same culture.
					return (data == null) ? String.Empty : Convert.ToString(data);
				}

				set
				{
					// Parsed with the current culture; text it cannot read throws FormatException.
					if (value == null || value.Length == 0) entity.CreatedDate = null;
					else entity.CreatedDate = Convert.ToDateTime(value);
				}
			}
			
			public System.String Authorised
			{
				get
				{
					System.Boolean? data = entity.Authorised;
					return (data == null) ? String.Empty : Convert.ToString(data);
				}

				set
				{
					// Convert.ToBoolean accepts "True" or "false" in any letter case but throws on
					// "1" or "yes".
					if (value == null || value.Length == 0) entity.Authorised = null;
					else entity.Authorised = Convert.ToBoolean(value);
				}
			}
			
			public System.String IsDeleted
			{
				get
				{
					System.Boolean? data = entity.IsDeleted;
					return (data == null) ? String.Empty : Convert.ToString(data);
				}

				set
				{
					if (value == null || value.Length == 0) entity.IsDeleted = null;
					else entity.IsDeleted = Convert.ToBoolean(value);
				}
			}
			
			public System.String RefreshRoles
			{
				get
				{
					System.Boolean? data = entity.RefreshRoles;
					return (data == null) ? String.Empty : Convert.ToString(data);
				}

				set
				{
					if (value == null || value.Length == 0) entity.RefreshRoles = null;
					else entity.RefreshRoles = Convert.ToBoolean(value);
				}
			}

			private esUserPortal entity;
		}
		
		/// <summary>
		/// Excluded from serialization; str() recreates it on demand.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;

		#endregion
		
		#region SetProperties

		/// <summary>
		/// Applies the entries one at a time. An unknown key throws partway through, leaving the
		/// entries before it already applied.
		/// </summary>
		public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Resolves the name in three steps: first a mapped property, then an extra column present
		/// on the row, and otherwise an exception.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// A string goes through esStrings, so "5" for UserId is parsed to 5; null clears
				// the column.
				if(value == null || value is System.String)
				{
					// Use the strongly typed property
					switch (name)
					{
						case "UserId": this.str().UserId = (string)value; break;
						case "PortalId": this.str().PortalId = (string)value; break;
						case "UserPortalId": this.str().UserPortalId = (string)value; break;
						case "CreatedDate": this.str().CreatedDate = (string)value; break;
						case "Authorised": this.str().Authorised = (string)value; break;
						case "IsDeleted": this.str().IsDeleted = (string)value; break;
						case "RefreshRoles": this.str().RefreshRoles = (string)value; break;
					}
				}
				else
				{
					// A value of another type, such as a long for UserId, is not assigned, but the
					// change notification is still raised.
					switch (name)
					{
						case "UserId":
							if (value == null || value is System.Int32)
								this.UserId = (System.Int32?)value;
							OnPropertyChanged(UserPortalMetadata.PropertyNames.UserId);
							break;

						case "PortalId":
							if (value == null || value is System.Int32)
								this.PortalId = (System.Int32?)value;
							OnPropertyChanged(UserPortalMetadata.PropertyNames.PortalId);
							break;

						case "UserPortalId":
							if (value == null || value is System.Int32)
								this.UserPortalId = (System.Int32?)value;
							OnPropertyChanged(UserPortalMetadata.PropertyNames.UserPortalId);
							break;

						case "CreatedDate":
							if (value == null || value is System.DateTime)
								this.CreatedDate = (System.DateTime?)value;
							OnPropertyChanged(UserPortalMetadata.PropertyNames.CreatedDate);
							break;

						case "Authorised":
							if (value == null || value is System.Boolean)
								this.Authorised = (System.Boolean?)value;
							OnPropertyChanged(UserPortalMetadata.PropertyNames.Authorised);
							break;

						case "IsDeleted":
							if (value == null || value is System.Boolean)
								this.IsDeleted = (System.Boolean?)value;
							OnPropertyChanged(UserPortalMetadata.PropertyNames.IsDeleted);
							break;

						case "RefreshRoles":
							if (value == null || value is System.Boolean)
								this.RefreshRoles = (System.Boolean?)value;
							OnPropertyChanged(UserPortalMetadata.PropertyNames.RefreshRoles);
							break;

						default:
							break;
					}
				}
			}
			else if (this.ContainsColumn(name))
			{
				// Covers columns the row holds beyond the mapped ones.
				this.SetColumn(name, value);
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}

		#endregion
		
		#region Query Logic

		/// <summary>
		/// Creates and wires a query on first access; later reads return the same instance.
		/// </summary>
		public UserPortalQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new UserPortalQuery();
					InitQuery(this.query);
				}

				return this.query;
			}
		}

		/// <summary>
		/// Replaces any stored query and wires the new one, so the Query getter then returns it and
		/// runs its Load.
		/// </summary>
		public bool Load(UserPortalQuery query)
		{
			this.query = query;
			InitQuery(this.query);
			return this.Query.Load();
		}
		
		/// <summary>
		/// Sends load results to OnQueryLoaded. A query that already has its own connection keeps
		/// it; otherwise it borrows the entity's connection.
		/// </summary>
		protected void InitQuery(UserPortalQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			
			if (!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntity)this).Connection;
			}
		}

		#endregion
		
		/// <summary>
		/// The query is runtime state and is kept out of the data contract.
		/// </summary>
		[IgnoreDataMember]
		private UserPortalQuery query;
	}

	/// <summary>
	/// Encapsulates the 'UserPortals' table
	/// </summary>
    [KnownType(typeof(UserPortal))]
	[DataContract]
    [System.Diagnostics.DebuggerDisplay("Data = {Debug}")]
    [System.Xml.Serialization.XmlType("UserPortal")]
	[Serializable]
	public class UserPortal : esUserPortal
	{ 
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.RootHidden)]
		protected override esEntityDebuggerView[] Debug
		{
			get { return base.Debug; }
		}
		
		/// <summary>
		/// Lets the framework create new rows of the concrete type.
		/// </summary>
		public override esEntity CreateInstance()
		{
			return new UserPortal();
		}

		/// <summary>
		/// Builds an entity holding only the key values and accepts them as unchanged state. It
		/// then marks the entity deleted, so Save issues a delete for that key without loading the
		/// row first.
		/// </summary>
		static public void Delete(System.Int32 userId, System.Int32 portalId)
		{
			UserPortal entity = new UserPortal();
			entity.UserId = userId;
            entity.PortalId = portalId;
			entity.AcceptChanges();
			entity.MarkAsDeleted();
			entity.Save();
		}
		
		/// <summary>
		/// Same as the overload above, with the caller choosing the save access type.
		/// </summary>
		static public void Delete(System.Int32 userId, System.Int32 portalId, esSqlAccessType sqlAccessType)
		{
			UserPortal entity = new UserPortal();
			entity.UserId = userId;
            entity.PortalId = portalId;
			entity.AcceptChanges();
			entity.MarkAsDeleted();
			entity.Save(sqlAccessType);
		}
		
		#region UpToUserByUserId - 1:1 UpdateRelated
		/// <summary>
		/// 1 to 1 relationship
		/// This property can be used as a lazy loading mechanism.
		/// 
		/// Remarks For Insert/Update: By setting this property you are "queing" the
		/// related object, so if you are doing a Insert/Update then call SubName.Save()
		/// after you call the parent's Save()
		/// 
		/// Remarks For Search:  By setting this property to an instance of
		/// User you are specifying where a query on UserPortal.UserId = User.UserID.
		/// Lazy loading won't work for Searching because it's ambiguous, if you
		/// want to lazy load related objects for searches use the JoinToUserByUserId...
		/// 
		/// </summary>
        [System.Xml.Serialization.XmlIgnore]
		public TorvaLor.LiveChat.DataModel.User UpToUserByUserId
		{
			get
			{
				// When lazy loading is disabled this returns null, even if a User is already
				// cached.
				if(base.es.IsLazyLoadDisabled) return null;
				
				// Queries only once and only when UserId has a value; a lookup that finds no row
				// still leaves the empty User cached.
				if(this._UpToUserByUserId == null && UserId != null)
				{					
					this._UpToUserByUserId = new User();
					// Uses the same named connection, so the User is read from the same database
					// configuration.
					this._UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
					// Registered under the same name the setter removes and re-adds.
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
					// Matches User.UserID against this row's UserId.
					this._UpToUserByUserId.Query.Where(this._UpToUserByUserId.Query.UserID == this.UserId);
					this._UpToUserByUserId.Query.Load();
				}
				
				return this._UpToUserByUserId;
			}
			
			set
			{
				// Removes any earlier registration first, so a replaced User is no longer attached
				// to this entity.
				this.RemovePreSave("UpToUserByUserId");
				
				if(value == null)
				{
					this.UserId = null;
					this._UpToUserByUserId = null;
				}
				else
				{					
					// The order matters: setting UserId may clear the cache through its setter, so
					// the cache is assigned afterwards.
					this.UserId = value.UserID;
					this._UpToUserByUserId = value;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
				}
				
			}
		}
		#endregion

		/// <summary>
		/// Before saving, copies the related User's current UserID into this row; for example, an
		/// ID the User received when it was saved is carried over. Deleted rows are skipped. If the
		/// copied value differs, the UserId setter clears the cached User.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			if(!this.es.IsDeleted && this._UpToUserByUserId != null)
			{
				this.UserId = this._UpToUserByUserId.UserID;
			}
		}
		
		
		public UserPortal()
		{

		}
	}
}
