/*
 * Category entity logic on top of the generated esCategory columns: deleting by key, and
 * navigating a self-referencing category tree and the sessions filed under each category. Child
 * collections are lazy-loaded on first read and registered as post-save items, so
 * ApplyPostSaveKeys can stamp this category's key onto children added before it was saved. The
 * parent reference is registered as a pre-save item, and ApplyPreSaveKeys copies the parent's key
 * into ParentCategoryId. IsChildCategoryOf, GetTreeName and GetFullPath climb the tree one parent
 * at a time, with one Load per level.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Runtime.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

using System.Linq;

using System.Web;


#endregion

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]	
	[KnownType(typeof(Category))]
	[XmlType("Category")]
	[DataContract]
	
	[DebuggerDisplay("Data = {Debug}")]
	public class Category : esCategory
	{
		public Category()
		{
		}	
		
		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		override protected esEntityDebuggerView[] Debug
		{
			get
			{	
								
				return base.Debug;
							}
		}
		
		/// <summary>
		/// Makes sure code in the base class that needs a new instance gets a Category rather than
		/// the abstract esCategory.
		/// </summary>
		override public esEntity CreateInstance()
		{
			return new Category();
		}

		/// <summary>
		/// Builds a stub entity holding only the key. AcceptChanges has to come before
		/// MarkAsDeleted so the stub is treated as an existing row, and Save then issues a delete
		/// by CategoryId without loading the row first.
		/// </summary>
		public static void Delete(int categoryId)
		{
			Category entity = new Category();
			entity.CategoryId = categoryId;
			entity.AcceptChanges();
			entity.MarkAsDeleted();
			entity.Save();
		}
		
		/// <summary>
		/// Same stub delete, but Save is told whether to use dynamic SQL or a stored procedure
		/// instead of using the connection's own setting.
		/// </summary>
		public static void Delete(int categoryId, esSqlAccessType sqlAccessType)
		{
			Category entity = new Category();
			entity.CategoryId = categoryId;
			entity.AcceptChanges();
			entity.MarkAsDeleted();
			entity.Save(sqlAccessType);
		}
		
			
				
		/// <summary>
		/// Prefetch description for child categories: the child's ParentCategoryId is matched
		/// against this category's CategoryId.
		/// </summary>
		public static esPrefetchMap Prefetch_CategoryCollectionByParentCategoryId
		{
			get
			{
				return new esPrefetchMap
				{
					PrefetchDelegate = CategoryCollectionByParentCategoryId_Delegate,
					PropertyName = "CategoryCollectionByParentCategoryId",
					MyColumnName = "CategoryId",
					ParentColumnName = "ParentCategoryId",
					IsMultiPartKey = false
				};
			}
		}
		
		/// <summary>
		/// Reuses the query handed on in data.You, or makes a new aliased one, and sets it as Root
		/// on the first call. It then joins a fresh parent alias to Root and hands that alias back
		/// in data.You, so the next delegate in the chain joins onto the parent.
		/// </summary>
		static private void CategoryCollectionByParentCategoryId_Delegate(esPrefetchParameters data)
		{
 			// The child categories (me) are joined to their parent, whose CategoryId equals the
 			// child's ParentCategoryId, as the other prefetches join to their parent.
 			CategoryQuery parent = new CategoryQuery(data.NextAlias());
			CategoryQuery me = data.You != null ? data.You as CategoryQuery : new CategoryQuery(data.NextAlias());

			if (data.Root == null)
			{
				data.Root = me;
			}
 
 			data.Root.InnerJoin(parent).On(parent.CategoryId == me.ParentCategoryId);

			data.You = parent;
		}				
			
		/// <summary>
		/// On first read, creates the collection with this entity's connection name and registers
		/// it for post-save. For an unsaved category (CategoryId null) it stays empty and unloaded.
		/// When lazy loading is disabled it is not loaded, but the foreign key is still registered,
		/// so children added later get ParentCategoryId.
		/// </summary>
		[XmlIgnore]
		public CategoryCollection CategoryCollectionByParentCategoryId
		{
			get
			{
				if(_CategoryCollectionByParentCategoryId == null)
				{
					_CategoryCollectionByParentCategoryId = new CategoryCollection();
					_CategoryCollectionByParentCategoryId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("CategoryCollectionByParentCategoryId", _CategoryCollectionByParentCategoryId);
				
					if (this.CategoryId != null)
					{
						if(!this.es.IsLazyLoadDisabled)
						{
							_CategoryCollectionByParentCategoryId.Query.Where(_CategoryCollectionByParentCategoryId.Query.ParentCategoryId == this.CategoryId);
							_CategoryCollectionByParentCategoryId.Query.Load();
						}

						// Auto-hookup Foreign Keys
						_CategoryCollectionByParentCategoryId.fks.Add("ParentCategoryId", this.CategoryId);
					}
				}

				return _CategoryCollectionByParentCategoryId;
			}
			
			// Only null is accepted. It drops the cache and its post-save registration, so the
			// next read creates and reloads the collection.
			set
			{
				if(value != null)
					throw new Exception("'value' Must be null");	

				if(_CategoryCollectionByParentCategoryId != null)
				{
					this.RemovePostSave("CategoryCollectionByParentCategoryId");
					_CategoryCollectionByParentCategoryId = null;
				}
			}
		}
		
		private CategoryCollection _CategoryCollectionByParentCategoryId;

		/// <summary>
		/// 'UpToCategoryByParentCategoryId' manyToOne relationship.
		/// </summary>
		[XmlIgnore]
		public Category UpToCategoryByParentCategoryId
		{
			// Returns null whenever lazy loading is disabled, even if a parent is already cached.
			// For a root category (ParentCategoryId null) it also returns null. Otherwise the
			// parent is loaded once and kept as a pre-save item.
			get
			{
				if(this.es.IsLazyLoadDisabled) return null;

				if(_UpToCategoryByParentCategoryId == null && ParentCategoryId != null)
				{					
					_UpToCategoryByParentCategoryId = new Category();
					_UpToCategoryByParentCategoryId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToCategoryByParentCategoryId", _UpToCategoryByParentCategoryId);
				
					_UpToCategoryByParentCategoryId.Query.Where(_UpToCategoryByParentCategoryId.Query.CategoryId == this.ParentCategoryId);
					_UpToCategoryByParentCategoryId.Query.Load();
				}
				
				return _UpToCategoryByParentCategoryId;
			}
			
			set
			{
				this.RemovePreSave("UpToCategoryByParentCategoryId");

				if(value == null)
				{
					this.ParentCategoryId = null;
					this._UpToCategoryByParentCategoryId = null;
				}
				else
				{
					// The key must be set before the field, because the ParentCategoryId setter
					// clears the cached parent whenever the key changes. If the parent is still
					// unsaved, its CategoryId may be null here; ApplyPreSaveKeys fills it in at
					// save time.
					this.ParentCategoryId = value.CategoryId;
					this._UpToCategoryByParentCategoryId = value;
					this.SetPreSave("UpToCategoryByParentCategoryId", _UpToCategoryByParentCategoryId);
				}
				
			}
		}
		
			
				
		/// <summary>
		/// Prefetch description for sessions: the session's CategoryId is matched against this
		/// category's CategoryId.
		/// </summary>
		public static esPrefetchMap Prefetch_SessionCollectionByCategoryId
		{
			get
			{
				return new esPrefetchMap
				{
					PrefetchDelegate = SessionCollectionByCategoryId_Delegate,
					PropertyName = "SessionCollectionByCategoryId",
					MyColumnName = "CategoryId",
					ParentColumnName = "CategoryId",
					IsMultiPartKey = false
				};
			}
		}
		
		/// <summary>
		/// Same chaining as the child-category delegate, but the session alias is joined to a
		/// category alias on CategoryId.
		/// </summary>
		static private void SessionCollectionByCategoryId_Delegate(esPrefetchParameters data)
		{
 			CategoryQuery parent = new CategoryQuery(data.NextAlias());
			SessionQuery me = data.You != null ? data.You as SessionQuery : new SessionQuery(data.NextAlias());

			if (data.Root == null)
			{
				data.Root = me;
			}
 
 			data.Root.InnerJoin(parent).On(parent.CategoryId == me.CategoryId);

			data.You = parent;
		}				
			
		/// <summary>
		/// Lazy session list with the same rules as the child-category collection: connection name
		/// shared, registered for post-save, loaded only when CategoryId is set and lazy loading is
		/// enabled.
		/// </summary>
		[XmlIgnore]
		public SessionCollection SessionCollectionByCategoryId
		{
			get
			{
				if(_SessionCollectionByCategoryId == null)
				{
					_SessionCollectionByCategoryId = new SessionCollection();
					_SessionCollectionByCategoryId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("SessionCollectionByCategoryId", _SessionCollectionByCategoryId);
				
					if (this.CategoryId != null)
					{
						if(!this.es.IsLazyLoadDisabled)
						{
							_SessionCollectionByCategoryId.Query.Where(_SessionCollectionByCategoryId.Query.CategoryId == this.CategoryId);
							_SessionCollectionByCategoryId.Query.Load();
						}

						// Auto-hookup Foreign Keys
						_SessionCollectionByCategoryId.fks.Add("CategoryId", this.CategoryId);
					}
				}

				return _SessionCollectionByCategoryId;
			}
			
			set
			{
				if(value != null)
					throw new Exception("'value' Must be null");	

				if(_SessionCollectionByCategoryId != null)
				{
					this.RemovePostSave("SessionCollectionByCategoryId");
					_SessionCollectionByCategoryId = null;
				}
			}
		}
		
		private SessionCollection _SessionCollectionByCategoryId;

		/// <summary>
		/// Maps a prefetch PropertyName to its collection by reading the property, which creates
		/// the collection and, if lazy loading is on, loads it. An unknown name returns null.
		/// </summary>
		protected override EntitySpaces.Core.esEntityCollectionBase CreateCollectionForPrefetch(string name)
		{
			esEntityCollectionBase coll = null;

			switch (name)
			{						
				case "CategoryCollectionByParentCategoryId":
					coll = this.CategoryCollectionByParentCategoryId;
					break;
				case "SessionCollectionByCategoryId":
					coll = this.SessionCollectionByCategoryId;
					break;				
				default:
					break;
			}

			return coll;
		}
		
		/// <summary>
		/// Lists the two child collections, each with its collection type and an instance of its
		/// item type.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			
			props.Add(new esPropertyDescriptor(this, "CategoryCollectionByParentCategoryId", typeof(CategoryCollection), new Category()));
			props.Add(new esPropertyDescriptor(this, "SessionCollectionByCategoryId", typeof(SessionCollection), new Session()));
			
			return props;
		}
		

			
		/// <summary>
		/// Runs before save. It copies the parent's CategoryId, which the parent may only have
		/// received when it was saved. Deleted rows are skipped.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			if(!this.es.IsDeleted && this._UpToCategoryByParentCategoryId != null)
			{
				this.ParentCategoryId = this._UpToCategoryByParentCategoryId.CategoryId;
			}
		}
		
		#region Foreign Key Hookup From PostSaveKeys
		
		/// <summary>
		/// Sets the key only on rows in the Added state; children that already exist keep their
		/// stored foreign key.
		/// </summary>
		private void Apply(esEntityCollectionBase coll, string key, object value)
		{
			foreach(esEntity e in coll)
			{
				if(e.es.IsAdded)
				{
					e.SetProperty(key, value);
				}
			}
		}
		
		#endregion
		
		/// <summary>
		/// Runs after save, so a newly generated CategoryId reaches new children. Collections that
		/// were never read are null and skipped.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
			if(this._CategoryCollectionByParentCategoryId != null)
			{
				Apply(this._CategoryCollectionByParentCategoryId, "ParentCategoryId", this.CategoryId);
			}

			if(this._SessionCollectionByCategoryId != null)
			{
				Apply(this._SessionCollectionByCategoryId, "CategoryId", this.CategoryId);
			}
		}
		
		/// <summary>
		/// True for any ancestor, not only the direct parent, and each level costs one database
		/// load. For C under B under A, checking A's id: C's parent is B, which doesn't match, so B
		/// is loaded; B's parent is A, so the result is true. A null id returns false.
		/// </summary>
		public bool IsChildCategoryOf(int? categoryId)
		{
			if(!categoryId.HasValue)
				return false;

			Category category = this;
			while(category.ParentCategoryId.HasValue)
			{
				if(category.ParentCategoryId == categoryId)
				{
					return true;
				}
				category = Category.Load(category.ParentCategoryId);
			}

			return false;
		}


		/// <summary>
		/// A null id returns an empty, unloaded Category rather than null.
		/// </summary>
		public static Category Load(int? categoryId)
		{
			Category item = new Category();
			if(categoryId.HasValue)
				item.LoadByPrimaryKey(Convert.ToInt32(categoryId));

			return item;
		}

		/// <summary>
		/// Prefixes four U+00A0 spaces per ancestor level, for indenting in a list; a root returns
		/// its bare name, and a category two levels down gets eight. Needs HttpContext.Current
		/// whenever the category has a parent.
		/// </summary>
		public string GetTreeName()
		{
			Category parent = this;
			int? parentId = this.ParentCategoryId;
			string name = this.Name;

			while(parent.ParentCategoryId.HasValue)
			{
				parent = Load(Convert.ToInt32(parentId));
				parentId = parent.ParentCategoryId;
				// HtmlDecode turns each &#160; into a real U+00A0 character, so the result is
				// plain text, not markup.
				name = HttpContext.Current.Server.HtmlDecode(string.Format("&#160;&#160;&#160;&#160;{0}", name));
			}

			return name;
		}

		/// <summary>
		/// Builds the path from the root down, one load per level; C under B under A yields "A &gt;
		/// B &gt; C".
		/// </summary>
		public string GetFullPath()
		{
			Category parent = this;
			int? parentId = this.ParentCategoryId;
			string fullPath = this.Name;

			while(parent.ParentCategoryId.HasValue)
			{
				parent = Load(Convert.ToInt32(parentId));
				parentId = parent.ParentCategoryId;
				fullPath = string.Format("{0} > {1}", parent.Name, fullPath);
			}

			return fullPath;
		}
	}
}
