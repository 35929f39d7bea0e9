using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using BelveMex;
using WebReplay.Synchronizer;
using Xunit;

namespace Tests
{
	// The Windows Mobile page: ActiveSync is the file $WR_HOST/activesync, the device the folder $WR_HOST/device.
	[Collection("Database")]
	public class MobileTests : IDisposable
	{
		/// <summary>
		/// WR_HOST must be set; with null, Path.Combine throws in Plug and Dispose.
		/// </summary>
		private readonly string host = Environment.GetEnvironmentVariable("WR_HOST");

		public void Dispose()
		{
			EldaFen.DBStaticMbr.dbinterface.CloseDatabase(); // the sync reopens the current database
			File.Delete(Path.Combine(host, "activesync"));
			if (Directory.Exists(Path.Combine(host, "device")))
				Directory.Delete(Path.Combine(host, "device"), true);
		}

		private void Plug(bool bActiveSync, bool bDevice)
		{
			if (bActiveSync)
				File.WriteAllText(Path.Combine(host, "activesync"), "");
			if (bDevice)
				Directory.CreateDirectory(Path.Combine(host, "device"));
		}

		// formSetup.DisplayMobileDevicePage on a bare formSetup: the page it loads into its panel.
		[Theory]
		[InlineData(false, false, typeof(LinkNoActiveSyncDetect))]
		[InlineData(true, false, typeof(LinkNoMobileDetect))]
		[InlineData(true, true, typeof(LinkMobileDetect))]
		public void ChoosesThePageForWhatIsConnected(bool bActiveSync, bool bDevice, Type page)
		{
			Plug(bActiveSync, bDevice);
			// Skips the constructor, so the form has no designer controls; only panelBackGround,
			// where the page should land, is set.
			formSetup form = (formSetup)FormatterServices.GetUninitializedObject(typeof(formSetup));
			Panel panel = new Panel();
			typeof(formSetup).GetField("panelBackGround", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, panel);
			typeof(formSetup).GetMethod("DisplayMobileDevicePage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
			Assert.IsType(page, panel.Controls[0]);
		}

		// "Sync now" merges the device's login into the current database and the current one onto the device.
		[Fact]
		public void SyncMergesLoginsWithTheDevice()
		{
			Plug(true, true);
			string device = Path.Combine(host, "device", "WR.sdf");
			// Each database starts as a fresh template copy with one login the other lacks, so the
			// result shows the merge went both ways.
			File.Copy(TestDb.FreshCopy(), device);
			AddLogin(device, "Phone");
			string current = DBStatus.DatabasePath = TestDb.FreshCopy();
			AddLogin(current, "Desk");
			LinkMobileDetect page = new LinkMobileDetect(new WRRapiManager());
			// The handler is called directly with a null sender, as the page gets no click.
			page.GetType().GetMethod("btnSyncNow_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { null, EventArgs.Empty });
			Assert.Equal("Desk Phone", Logins(device));
			Assert.Equal("Desk Phone", Logins(current));
		}

		private static SqlCeCommand Command(string db)
		{
			SqlCeConnection conn = new SqlCeConnection(String.Format("Data Source = \"{0}\"; Password = \"\";", db));
			conn.Open();
			SqlCeCommand cmd = new SqlCeCommand();
			cmd.Connection = conn;
			return cmd;
		}

		private static void AddLogin(string db, string name)
		{
			SqlCeCommand cmd = Command(db);
			// GetDate() is SQL Server Compact syntax; the command translates it before running.
			cmd.CommandText = "INSERT INTO Logins(IconID, LoginName, DateCreated) VALUES(1, @name, GetDate())";
			cmd.Parameters.AddWithValue("@name", name);
			cmd.ExecuteNonQuery();
			cmd.Connection.Close();
		}

		private static string Logins(string db)
		{
			SqlCeCommand cmd = Command(db);
			// Ordered so the expected string does not depend on insertion order.
			cmd.CommandText = "SELECT LoginName FROM Logins ORDER BY LoginName";
			SqlCeDataReader reader = cmd.ExecuteReader();
			List<string> names = new List<string>();
			while (reader.Read())
				names.Add(reader.GetString(0));
			cmd.Connection.Close();
			return String.Join(" ", names.ToArray());
		}
	}
}
