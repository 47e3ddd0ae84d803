/*
 * Holds a person's id, user name, first and last name, and e-mail.
 */
namespace DALVETRO.Integration.Basecamp
{
	public class Person
	{
		#region Properties
		public int Id { get; set; }
		public string Username { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string Email { get; set; }
		#endregion
	}

}
