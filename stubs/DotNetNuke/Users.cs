// Stand-in for the DotNetNuke host program: users, read from DotNetNuke's Users and UserPortals
// tables in the site's database; the signed-in user is the one whose user name the sign-in
// stand-in (Login.aspx) put in the forms-authentication cookie.
using System;
using System.Configuration;
using System.Web;
using Mono.Data.Sqlite;

namespace DotNetNuke.Entities.Users
{
	public class UserInfo
	{
		public int UserID { get; set; } = -1;
		public string Username { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string Email { get; set; }
		public string DisplayName { get; set; }
		public bool IsSuperUser { get; set; }

		/// <summary>A superuser is in every role; a signed-in user in "Registered Users"; everyone in "All Users".</summary>
		public bool IsInRole(string role)
		{
			return IsSuperUser || role == "All Users" || (UserID > -1 && role == "Registered Users");
		}
	}

	public class UserController
	{
		public static UserInfo GetCurrentUserInfo()
		{
			var context = HttpContext.Current;
			if (context == null || context.User == null || !context.User.Identity.IsAuthenticated)
				return new UserInfo();
			return FindByUsername(context.User.Identity.Name) ?? new UserInfo();
		}

		internal static UserInfo FindByUsername(string username)
		{
			return Find("u.Username = @value", username, null);
		}

		/// <summary>The user of that portal, or null when there is none.</summary>
		public static UserInfo GetUser(int portalId, int userId, bool isHydrated)
		{
			return Find("u.UserID = @value", userId, portalId);
		}

		public static UserInfo GetUserById(int portalId, int userId)
		{
			return Find("u.UserID = @value", userId, portalId);
		}

		private static UserInfo Find(string condition, object value, int? portalId)
		{
			using (var connection = new SqliteConnection(ConfigurationManager.ConnectionStrings["SiteSqlServer"].ConnectionString))
			{
				connection.Open();
				using (var command = connection.CreateCommand())
				{
					command.CommandText = "SELECT u.UserID, u.Username, u.FirstName, u.LastName, u.Email, u.DisplayName, u.IsSuperUser FROM Users u WHERE " + condition
						+ (portalId.HasValue ? " AND (u.IsSuperUser = 1 OR EXISTS (SELECT 1 FROM UserPortals p WHERE p.UserId = u.UserID AND p.PortalId = @portal))" : "");
					command.Parameters.AddWithValue("@value", value);
					command.Parameters.AddWithValue("@portal", portalId ?? -1);
					using (var reader = command.ExecuteReader())
					{
						if (!reader.Read())
							return null;
						return new UserInfo
						{
							UserID = Convert.ToInt32(reader[0]),
							Username = reader[1] as string,
							FirstName = reader[2] as string,
							LastName = reader[3] as string,
							Email = reader[4] as string,
							DisplayName = reader[5] as string,
							IsSuperUser = Convert.ToBoolean(reader[6])
						};
					}
				}
			}
		}
	}
}
