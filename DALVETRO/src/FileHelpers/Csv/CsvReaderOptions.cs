/*
 * Holds settable CSV reading options: Strict defaults to false, HasHeaderRecord to true, and
 * property binding flags to public instance members.
 */
using System.Reflection;

namespace DALVETRO.FileHelpers.Csv
{
	public class CsvReaderOptions
	{
		#region Properties
		public bool Strict { get; set; }
		public BindingFlags PropertyBindingFlags { get { return propertyBindingFlags; } set { propertyBindingFlags = value; } }
		public bool HasHeaderRecord { get { return hasHeaderRecord; } set { hasHeaderRecord = value; } }
		#endregion

		#region Constructor(s)
		public CsvReaderOptions()
		{
		}
		#endregion

		#region Default Values
		private bool hasHeaderRecord = true;
		/// <summary>
		/// Reflection needs Instance or Static to match any member, so dropping Instance here would
		/// match no properties.
		/// </summary>
		private BindingFlags propertyBindingFlags = BindingFlags.Public | BindingFlags.Instance;
		#endregion

	}

}
