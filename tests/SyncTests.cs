using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Tests
{
	// WRSync.exe run as BelveMex runs it: from bin/, with the template bin/WR.sdf, on a local
	// database and a mirror in a sync folder.
	public class SyncTests
	{
		private static readonly string bin = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
		private readonly string local = TestDb.FreshCopy();
		private readonly string dir = Path.Combine(Path.GetTempPath(), "wrsync-" + Guid.NewGuid().ToString("N"));
		private readonly string mirror;

		public SyncTests()
		{
			mirror = Path.Combine(dir, "sync", "WR.sdf");
			Directory.CreateDirectory(Path.Combine(dir, "sync"));
			Directory.CreateDirectory(Path.Combine(dir, "tmp"));
		}

		// Exit code of one run; the mirror password is tried only if given (never the prompt).
		private int Sync(string localPwd, string syncPwd)
		{
			ProcessStartInfo psi = new ProcessStartInfo("mono", "WRSync.exe");
			psi.WorkingDirectory = bin;
			psi.UseShellExecute = false;
			psi.EnvironmentVariables["LD_LIBRARY_PATH"] = bin;
			psi.EnvironmentVariables["TMPDIR"] = Path.Combine(dir, "tmp");
			psi.EnvironmentVariables["current_db"] = local;
			psi.EnvironmentVariables["sync_db"] = mirror;
			psi.EnvironmentVariables["current_db_password"] = localPwd;
			psi.EnvironmentVariables["template_db"] = Path.Combine(bin, "WR.sdf");
			if (syncPwd != null)
				psi.EnvironmentVariables["sync_db_password"] = syncPwd;
			using (Process p = Process.Start(psi))
			{
				if (!p.WaitForExit(60000))
				{
					p.Kill();
					throw new TimeoutException("WRSync.exe did not end (a message box?)");
				}
				return p.ExitCode;
			}
		}

		private static void Sql(string db, string pwd, string sql)
		{
			Thread.Sleep(20); // GetDate() of each change is later than the one before
			SqlCeConnection conn = new SqlCeConnection(String.Format("Data Source = \"{0}\"; Password = \"{1}\";", db, pwd));
			conn.Open();
			SqlCeCommand cmd = new SqlCeCommand();
			cmd.Connection = conn;
			foreach (string statement in sql.Split(';'))
			{
				cmd.CommandText = statement;
				cmd.ExecuteNonQuery();
			}
			conn.Close();
		}

		private static void AddLogin(string db, string pwd, string name, string site)
		{
			Sql(db, pwd, String.Format("INSERT INTO Logins(IconID, LoginName, DateCreated) VALUES(1, '{0}', GetDate());" +
				"INSERT INTO LoginSites(LoginID, LoginType, Site) VALUES(@@Identity, 1, '{1}')", name, site));
		}

		// "name" of each login, "name-" if deleted, in name order.
		private static string Logins(string db, string pwd)
		{
			SqlCeConnection conn = new SqlCeConnection(String.Format("Data Source = \"{0}\"; Password = \"{1}\";", db, pwd));
			conn.Open();
			SqlCeCommand cmd = new SqlCeCommand();
			cmd.Connection = conn;
			cmd.CommandText = "SELECT LoginName, IsDeleted FROM Logins ORDER BY LoginName";
			SqlCeDataReader reader = cmd.ExecuteReader();
			List<string> names = new List<string>();
			while (reader.Read())
				names.Add(reader.GetString(0) + ((int)reader[1] == 1 ? "-" : ""));
			reader.Close();
			conn.Close();
			return String.Join(" ", names.ToArray());
		}

		// First run pushes a copy; a login added on each side is then on both; a rerun changes nothing.
		[Fact]
		public void PushesFirstThenMergesLoginsOfBothSides()
		{
			AddLogin(local, "", "Mail", "mail.example");
			Assert.Equal(1, Sync("", null));
			Assert.Equal("Mail", Logins(mirror, ""));
			Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(mirror), "Icons", "Default.ico")));

			AddLogin(local, "", "Bank", "bank.example");
			AddLogin(mirror, "", "Shop", "shop.example");
			Assert.Equal(1, Sync("", null));
			Assert.Equal("Bank Mail Shop", Logins(local, ""));
			Assert.Equal("Bank Mail Shop", Logins(mirror, ""));
			Assert.Equal(0, Sync("", null));
		}

		// The side changed last wins, whether the change is a rename or a deletion.
		[Fact]
		public void LaterRenameWinsAndLaterDeletionStaysDeleted()
		{
			AddLogin(local, "", "Mail", "mail.example");
			AddLogin(local, "", "Bank", "bank.example");
			Sync("", null);
			Sql(local, "", "UPDATE Logins SET LoginName = 'Local mail', DateUpdated = GetDate() WHERE LoginName = 'Mail'");
			Sql(mirror, "", "UPDATE Logins SET LoginName = 'Mirror mail', DateUpdated = GetDate() WHERE LoginName = 'Mail';" +
				"UPDATE Logins SET UserName1 = 'me', DateUpdated = GetDate() WHERE LoginName = 'Bank'");
			Sql(local, "", "UPDATE Logins SET IsDeleted = 1, DateUpdated = GetDate() WHERE LoginName = 'Bank'");
			Assert.Equal(1, Sync("", null));
			Assert.Equal("Bank- Mirror mail", Logins(local, ""));
			Assert.Equal("Bank- Mirror mail", Logins(mirror, ""));
		}

		// A mirror with another password is merged when sync_db_password opens it; both copies
		// then open with the local password.
		[Fact]
		public void MirrorWithAnotherPasswordIsMergedWithTheGivenOne()
		{
			SqlCeEngine engine = new SqlCeEngine(String.Format("Data Source='{0}'; Password=\"\";", local));
			engine.Compact("Data Source=; Password=\"local\"");
			Sync("local", null);
			engine = new SqlCeEngine(String.Format("Data Source='{0}'; Password=\"local\";", mirror));
			engine.Compact("Data Source=; Password=\"other\"");
			AddLogin(mirror, "other", "Shop", "shop.example");
			Assert.Equal(1, Sync("local", "other"));
			Assert.Equal("Shop", Logins(local, "local"));
			Assert.Equal("Shop", Logins(mirror, "local"));
		}
	}
}
