/*
 * Base portal-setting query that ties the query to portal setting metadata and exposes a query
 * item for each of PortalId, SettingName, SettingValue, CreatedDate and ModifiedDate, which
 * callers use to build filters.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace TorvaLor.LiveChat.DataModel
{
	[Serializable]
	public abstract class esPortalSettingQuery : esDynamicQuery
	{	
		override protected IMetadata Meta
		{
			get { return PortalSettingMetadata.Meta(); }
		}

		/// <summary>
		/// Resolves a column by exact, case-sensitive name; an unknown name returns null.
		/// </summary>
		override protected esQueryItem QueryItemFromName(string name)
		{
			switch (name)
			{
				case "PortalId": return this.PortalId;
				case "SettingName": return this.SettingName;
				case "SettingValue": return this.SettingValue;
				case "CreatedDate": return this.CreatedDate;
				case "ModifiedDate": return this.ModifiedDate;
				default: return null;
			}
		}		

		/// <summary>
		/// A new item bound to this query is created on each read, typed Int32.
		/// </summary>
		public esQueryItem PortalId
		{
			get { return new esQueryItem(this, PortalSettingMetadata.ColumnNames.PortalId, esSystemType.Int32); }
		}
		
		public esQueryItem SettingName
		{
			get { return new esQueryItem(this, PortalSettingMetadata.ColumnNames.SettingName, esSystemType.String); }
		}
		
		public esQueryItem SettingValue
		{
			get { return new esQueryItem(this, PortalSettingMetadata.ColumnNames.SettingValue, esSystemType.String); }
		}
		
		public esQueryItem CreatedDate
		{
			get { return new esQueryItem(this, PortalSettingMetadata.ColumnNames.CreatedDate, esSystemType.DateTime); }
		}
		
		public esQueryItem ModifiedDate
		{
			get { return new esQueryItem(this, PortalSettingMetadata.ColumnNames.ModifiedDate, esSystemType.DateTime); }
		}
	}
}
