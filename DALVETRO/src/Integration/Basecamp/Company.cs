/*
 * Holds a company's numeric id and name.
 */
namespace DALVETRO.Integration.Basecamp
{
	public class Company
	{
		#region Properties
		public int Id { get; set; }
		public string Name { get; set; }
		#endregion
	}

}
