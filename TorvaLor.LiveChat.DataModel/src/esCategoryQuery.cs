/*
 * Generated base for category queries. Each column property returns a new query item naming its
 * column with its type, and QueryItemFromName maps a column name to that item, giving null for a
 * name it doesn't know. The properties hide same-named base members with new.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using EntitySpaces.DynamicQuery;

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]
	abstract public class esCategoryQuery : esDynamicQuery
	{
		protected override IMetadata Meta
		{
			get 
			{
				return CategoryMetadata.Meta();
			}
		}

        /// <summary>
        /// Names must match exactly: "Name" gives the String item, and "name" gives null.
        /// </summary>
        protected override EntitySpaces.DynamicQuery.esQueryItem QueryItemFromName(string name)
		{
			switch(name)
			{
				case "PortalId":
					return this.PortalId;
				case "CategoryId":
					return this.CategoryId;
				case "ParentCategoryId":
					return this.ParentCategoryId;
				case "Name":
					return this.Name;
				case "CreatedDate":
					return this.CreatedDate;
				case "ModifiedDate":
					return this.ModifiedDate;
				default:
					return null;
			}
		}

		public new EntitySpaces.DynamicQuery.esQueryItem PortalId
		{
			get
			{
				return new EntitySpaces.DynamicQuery.esQueryItem(this, "PortalId", esSystemType.Int32);
			}
		}
		
		public new EntitySpaces.DynamicQuery.esQueryItem CategoryId
		{
			get
			{
				return new EntitySpaces.DynamicQuery.esQueryItem(this, "CategoryId", esSystemType.Int32);
			}
		}
		
		public new EntitySpaces.DynamicQuery.esQueryItem ParentCategoryId
		{
			get
			{
				return new EntitySpaces.DynamicQuery.esQueryItem(this, "ParentCategoryId", esSystemType.Int32);
			}
		}
		
		public new EntitySpaces.DynamicQuery.esQueryItem Name
		{
			get
			{
				return new EntitySpaces.DynamicQuery.esQueryItem(this, "Name", esSystemType.String);
			}
		}
		
		public new EntitySpaces.DynamicQuery.esQueryItem CreatedDate
		{
			get
			{
				return new EntitySpaces.DynamicQuery.esQueryItem(this, "CreatedDate", esSystemType.DateTime);
			}
		}
		
		public new EntitySpaces.DynamicQuery.esQueryItem ModifiedDate
		{
			get
			{
				return new EntitySpaces.DynamicQuery.esQueryItem(this, "ModifiedDate", esSystemType.DateTime);
			}
		}
			
	}
}
