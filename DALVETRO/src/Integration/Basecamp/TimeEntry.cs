/*
 * Holds one time entry: its id, project and person ids, date, decimal hours and description.
 */
using System;

namespace DALVETRO.Integration.Basecamp
{
	public class TimeEntry
	{
		#region Properties
		public int Id { get; set; }
		public int ProjectId { get; set; }
		public int PersonId { get; set; }
		public DateTime Date { get; set; }
		public decimal Hours { get; set; }
		public string Description { get; set; }
		#endregion
	}

}
