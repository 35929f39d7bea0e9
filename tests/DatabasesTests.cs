using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using BelveMex;
using EldaFen;
using WRCommunication;
using Xunit;

namespace Tests
{
	// The Maintenance, Master Password and Backup pages on copies of the template in the host's
	// storage folder (ApplicationData\Obvelin\WebReplay), with the host's registry and token. The
	// dialogs the pages open are answered by Answer, which closes whatever is left.
	[Collection("Database")]
	public class DatabasesTests : IDisposable
	{
		private static readonly string bin = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
		private static readonly string storage = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Obvelin", "WebReplay");
		private readonly object oldPath = WRTools.GetRegistryValue(WRTools.Obvelin, "StorageCurrentPath", null, false);
		private readonly object oldLocalPath = WRTools.GetRegistryValue(WRTools.Obvelin, "StorageLocalPath", null, false);
		private readonly string oldToken = Token();
		private readonly string folder;
		private readonly Form host = new Form();
		private readonly List<string> dirs = new List<string>();

		// A fresh copy of the template becomes the current database, with no master password.
		public DatabasesTests()
		{
			folder = NewDb();
			CSQLCEDbMgr.ChangeDBSource(folder, "");
		}

		public void Dispose()
		{
			host.Dispose();
			WRTools.SetRegistryValue(WRTools.Obvelin, "StorageCurrentPath", oldPath);
			WRTools.SetRegistryValue(WRTools.Obvelin, "StorageLocalPath", oldLocalPath);
			WRWindowsAPI.SetToken(oldToken);
			formSetup.OpenDatabase();	// DBStatus as it was
			DBStaticMbr.dbinterface.CloseDatabase();
			foreach (string dir in dirs)
				Directory.Delete(dir, true);
		}

		private string NewDb()
		{
			string dir = Path.Combine(storage, "t" + Guid.NewGuid().ToString("N").Substring(0, 8));
			dirs.Add(dir);
			Directory.CreateDirectory(Path.Combine(dir, "Icons"));
			foreach (string icon in Directory.GetFiles(Path.Combine(bin, "Icons")))
				File.Copy(icon, Path.Combine(dir, "Icons", Path.GetFileName(icon)));
			File.Copy(Path.Combine(bin, "WR.sdf"), Path.Combine(dir, "WR.sdf"));
			return dir;
		}

		private static string Token()
		{
			StringBuilder token = new StringBuilder(1025);
			WRWindowsAPI.GetToken(token, 1024);
			return token.ToString();
		}

		// The page, loaded on a shown form.
		private T Show<T>(T page) where T : Control
		{
			host.Controls.Add(page);
			host.Show();
			return page;
		}

		private static object Field(object o, string name)
		{
			return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		private static void Click(object page, string handler)
		{
			page.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { null, EventArgs.Empty });
		}

		// Types text into the dialog's text box and presses its OK button.
		private static void Type(Form dlg, string box, string text)
		{
			dlg.Controls.Find(box, true)[0].Text = text;
			((Button)dlg.Controls.Find("Applay", true)[0]).PerformClick();
		}

		private static void Close(Form dlg)
		{
			dlg.DialogResult = DialogResult.Yes;
		}

		// Runs the handler; each modal dialog it opens goes to the next step, in order. Returns the
		// dialogs' type names. Dialogs beyond the steps, or after 20 s, are cancelled.
		private static List<string> Answer(Action run, params Action<Form>[] steps)
		{
			List<string> seen = new List<string>();
			Form busy = null;
			DateTime end = DateTime.Now.AddSeconds(20);
			using (Timer timer = new Timer())
			{
				timer.Interval = 50;
				timer.Tick += delegate
				{
					Form top = null;
					foreach (Form f in Application.OpenForms)
						if (f.Modal && f.Visible && f.DialogResult == DialogResult.None)
							top = f;
					if (top == null || top == busy)
						return;
					seen.Add(top.GetType().Name);
					Action<Form> step = seen.Count <= steps.Length && DateTime.Now < end ? steps[seen.Count - 1] : delegate(Form f) { f.DialogResult = DialogResult.Cancel; };
					busy = top;
					top.BeginInvoke((MethodInvoker)delegate { step(top); busy = null; });
				};
				timer.Start();
				run();
			}
			return seen;
		}

		[Fact]
		public void YesOnTheTrialOfferRunsNoGatedJobWhenTheTrialIsRefused()
		{
			LinkStorage page = Show(new LinkStorage());
			int nDatabases = ((ListBox)Field(page, "listBoxStorage")).Items.Count;
			bool bAllowed = true;
			Action<Form> yes = dlg => ((Button)dlg.Controls.Find("Applay", true)[0]).PerformClick();
			// The stand-in's licence state is "free" and it refuses to start the trial.
			Assert.Equal(new[] { "FormProposeTrial" }, Answer(() => bAllowed = WRTools.CheckDemoFeature(page), yes));
			Assert.False(bAllowed);
			Assert.Equal(new[] { "FormProposeTrial" }, Answer(() => Click(page, "btnCreate_Click"), yes));
			Assert.Equal(nDatabases, ((ListBox)Field(page, "listBoxStorage")).Items.Count);
		}

		// Behind the licence gate: what New does once the gate lets it through.
		[Fact]
		public void NewDatabaseIsMadeFromTheTemplate()
		{
			LinkStorage page = Show(new LinkStorage());
			string name = "t" + Guid.NewGuid().ToString("N").Substring(0, 8);
			dirs.Add(Path.Combine(storage, name));
			List<string> seen = Answer(() => page.GetType().GetMethod("CreateDatabase", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, null),
				dlg => Type(dlg, "txtName", name));
			Assert.Equal(new[] { "FormAddDatabase" }, seen);
			Assert.True(DBStaticMbr.dbinterface.TryPassword(Path.Combine(storage, name, "WR.sdf"), ""));
			Assert.Equal(Directory.GetFiles(Path.Combine(bin, "Icons")).Length, Directory.GetFiles(Path.Combine(storage, name, "Icons")).Length);
			Assert.Contains(name, ((ListBox)Field(page, "listBoxStorage")).Items.Cast<object>().Select(o => o.ToString()));
			Assert.Equal(Path.Combine(folder, "WR.sdf"), DBStatus.DatabasePath);
		}

		[Fact]
		public void SwitchingAsksForThePasswordAndRefusesAWrongOne()
		{
			string other = NewDb();
			using (SqlCeEngine engine = new SqlCeEngine(String.Format("Data Source='{0}'; Password=\"\";", Path.Combine(other, "WR.sdf"))))
				engine.Compact("Data Source=; Password=\"s3cret\"");
			LinkStorage page = Show(new LinkStorage());
			ListBox list = (ListBox)Field(page, "listBoxStorage");
			list.SelectedItem = list.Items.Cast<object>().First(o => o.ToString() == Path.GetFileName(other));
			List<string> seen = Answer(() => Click(page, "btnSwitch_Click"),
				dlg => Type(dlg, "txtPassword", "wrong"),
				Close,
				dlg => Type(dlg, "txtPassword", "s3cret"));
			// The wrong password gets an error and the dialog stays; the right one switches.
			Assert.Equal(new[] { "FormDlgPassword", "MessageBoxForm", "FormDlgPassword" }, seen);
			Assert.Equal(other, WRTools.GetRegistryValue(WRTools.Obvelin, "StorageCurrentPath", null, false));
			Assert.Equal("s3cret", Token());
			Assert.Equal(Path.Combine(other, "WR.sdf"), DBStatus.DatabasePath);
			Assert.NotNull(DBStaticMbr.dbinterface.GetLogins());
		}

		// Opening a database on USB (here a folder standing for the drive) closes the edit dialogs
		// open on the one before.
		[Fact]
		public void OpeningAUsbDatabaseClosesTheEditDialogs()
		{
			string usb = NewDb();
			LinkStorage page = Show(new LinkStorage());
			ListBox list = (ListBox)Field(page, "listBoxUSBStorage");
			list.Items.Add(Activator.CreateInstance(typeof(LinkStorage).GetNestedType("DBInfo", BindingFlags.NonPublic), usb));
			list.SelectedIndex = 0;
			typeof(LinkStorage).Assembly.GetType("BelveMex.EditDlgMgr").GetMethod("ShowEditDialog", new[] { typeof(EDIT_DLG_TYPE), typeof(int) })
				.Invoke(null, new object[] { EDIT_DLG_TYPE.DLG_TAG, 1 });	// EditDlgMgr is internal
			Click(page, "btnUSBOpen_Click");
			Assert.Empty(Application.OpenForms.OfType<FormTagProperties>());
			Assert.Equal(Path.Combine(usb, "WR.sdf"), DBStatus.DatabasePath);
		}

		// The USB page loads where no local storage path was ever stored: the database in use
		// counts as the one on USB.
		[Fact]
		public void UsbPageLoadsWithoutALocalStoragePath()
		{
			WRTools.DeleteRegistryValue(WRTools.Obvelin, "StorageLocalPath");
			LinkUsbDetected page = Show(new LinkUsbDetected(new System.Collections.ArrayList()));
			Assert.Equal("Use database on your local drive.", ((Control)Field(page, "linkSwitch")).Text);
		}

		[Fact]
		public void AfterAMasterPasswordChangeTheDatabaseOpensWithTheNewOneOnly()
		{
			LinkChangeMP page = Show(new LinkChangeMP());
			((TextBox)Field(page, "txtNew")).Text = "N3w-pass!";
			((TextBox)Field(page, "txtConfirm")).Text = "N3w-pass!";
			Assert.Equal(new[] { "MessageBoxForm" }, Answer(() => Click(page, "btnChange_Click"), Close));
			string db = Path.Combine(folder, "WR.sdf");
			Assert.True(DBStaticMbr.dbinterface.TryPassword(db, "N3w-pass!"));
			Assert.False(DBStaticMbr.dbinterface.TryPassword(db, ""));
			Assert.Equal("N3w-pass!", Token());
			Assert.NotEqual(PASSWORD_STRENGTH.PS_NON, DBStatus.DatabasePasswordStrength);
			// A wrong current password changes nothing.
			((TextBox)Field(page, "txtCurrent")).Text = "wrong";
			((TextBox)Field(page, "txtNew")).Text = ((TextBox)Field(page, "txtConfirm")).Text = "";
			Assert.Equal(new[] { "MessageBoxForm" }, Answer(() => Click(page, "btnChange_Click"), Close));
			Assert.True(DBStaticMbr.dbinterface.TryPassword(db, "N3w-pass!"));
			Assert.Equal("N3w-pass!", Token());
		}

		[Fact]
		public void ARestoredBackupBringsBackALoginDeletedAfterIt()
		{
			DBInterface db = DBStaticMbr.dbinterface;
			Assert.True(db.ExecuteNonQueryCommand(null, "INSERT INTO Logins(IconID, LoginName, DateCreated) VALUES(1, 'Mail', GetDate())"));
			int nLoginID = db.GetLastID(null);
			Assert.True(db.ExecuteNonQueryCommand(null, String.Format("INSERT INTO LoginSites(LoginID, LoginType, Site) VALUES({0}, 1, 'mail.example.com')", nLoginID)));
			Assert.True(db.ExecuteNonQueryCommand(null, String.Format("INSERT INTO CategoryLogin(LoginID, CategoryID) VALUES({0}, 1)", nLoginID)));
			Assert.Equal(1, db.GetLogins().Logins.Count);
			string backups = NewDb();
			WRTools.SetBackupPath(backups);
			LinkBackup page = Show(new LinkBackup());
			Click(page, "btnBackup_Click");
			ListBox list = (ListBox)Field(page, "listBoxBackups");
			Assert.Equal(1, list.Items.Count);
			Assert.True(db.DeleteLogin(nLoginID));
			Assert.Equal(0, db.GetLogins().Logins.Count);
			list.SelectedIndex = 0;
			Assert.Equal(new[] { "MessageBoxForm", "MessageBoxForm" }, Answer(() => Click(page, "btnRestore_Click"), Close, Close));
			Assert.Equal("Mail", db.GetLogins().Logins[0].LoginName);
			WRTools.DeleteRegistryValue(WRTools.Obvelin, "StorageBackupPath");
		}
	}
}
