/*
 * Starts the site once for the test collection and gives tests its address and direct access to
 * its SQLite database. The constructor picks a free loopback port and launches start.sh under bash
 * with PORT, SITE and NO_BUILD set. It then polls the login page until that page answers OK, and
 * fails with the captured output after three minutes or once the process exits. Sql, Scalar and
 * Reset each open a new connection to the database file in the site folder. Dispose stops the
 * process and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Mono.Data.Sqlite;
using Xunit;

namespace Tests.Site
{
	/// <summary>
	/// The portal site laid out and served by the README's start command, on a free port and in a
	/// temporary folder, for the whole run.
	/// </summary>
	public sealed class SiteFixture : IDisposable
	{
		private readonly Process process;
		private readonly System.Text.StringBuilder output = new System.Text.StringBuilder();

		public string Site { get; } = Path.Combine(Path.GetTempPath(), "portal-" + Guid.NewGuid().ToString("N"));

		public string BaseUrl { get; }

		public SiteFixture()
		{
			// Binding to port 0 makes the OS choose a free port, which is read back and released
			// for the site to use.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			BaseUrl = "http://127.0.0.1:" + port + "/";

			// The folder four levels above the test output is taken as the one that holds
			// start.sh.
			var root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
			var start = new ProcessStartInfo("bash", Path.Combine(root, "start.sh")) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
			start.EnvironmentVariables["PORT"] = port.ToString();
			start.EnvironmentVariables["SITE"] = Site;
			start.EnvironmentVariables["NO_BUILD"] = "1";
			process = Process.Start(start);
			// Both streams feed one builder under a lock, because the handlers run on other
			// threads.
			process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
			process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();

			var deadline = DateTime.Now.AddMinutes(3);
			while (true)
			{
				try
				{
					var request = (HttpWebRequest)WebRequest.Create(BaseUrl + "Login.aspx");
					request.Timeout = 60000;
					using (var response = (HttpWebResponse)request.GetResponse())
						if (response.StatusCode == HttpStatusCode.OK)
							break;
				}
				catch (WebException)
				{
					// Failed connections are retried every half second until the deadline passes
					// or the process exits.
					if (DateTime.Now > deadline || process.HasExited)
						throw new InvalidOperationException("The site did not start: " + output);
					Thread.Sleep(500);
				}
			}
		}

		/// <summary>Runs SQL on the site's database; the rows of the last statement come back.</summary>
		public DataTable Sql(string sql, params object[] values)
		{
			using (var connection = new SqliteConnection("Data Source=" + Path.Combine(Site, "App_Data/site.db") + ";Version=3;Default Timeout=30"))
			{
				connection.Open();
				using (var command = connection.CreateCommand())
				{
					command.CommandText = sql;
					// Values bind by position to @p0, @p1 and so on, which is how the tests' SQL
					// names them.
					for (int i = 0; i < values.Length; i++)
						command.Parameters.AddWithValue("@p" + i, values[i]);
					var table = new DataTable();
					using (var reader = command.ExecuteReader())
						table.Load(reader);
					return table;
				}
			}
		}

		/// <summary>Empties the module's tables, so that each test starts from the seed users alone.</summary>
		public void Reset()
		{
			// Settings are emptied too, so every test sees the module's defaults again.
			Sql("DELETE FROM TorvaLor_LiveChat_Agents; DELETE FROM TorvaLor_LiveChat_Categories; DELETE FROM TorvaLor_LiveChat_Sessions; DELETE FROM TorvaLor_LiveChat_Messages; DELETE FROM TorvaLor_LiveChat_Clients; DELETE FROM TorvaLor_LiveChat_PortalSettings;");
		}

		public object Scalar(string sql, params object[] values)
		{
			var table = Sql(sql, values);
			// A query with no rows gives null, while a NULL column value comes back as DBNull.
			return table.Rows.Count == 0 ? null : table.Rows[0][0];
		}

		public void Dispose()
		{
			// kill sends SIGTERM to the start script, then up to 30 seconds are allowed for it to
			// exit before the site folder is deleted.
			Process.Start("kill", "-TERM " + process.Id).WaitForExit();
			process.WaitForExit(30000);
			Directory.Delete(Site, true);
		}
	}

	/// <summary>
	/// Classes marked [Collection("Site")] share one SiteFixture, and since they are in one
	/// collection xUnit does not run them in parallel with each other.
	/// </summary>
	[CollectionDefinition("Site")]
	public class SiteCollection : ICollectionFixture<SiteFixture>
	{
	}
}
