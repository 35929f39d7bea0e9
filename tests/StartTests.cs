using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelveMex;
using EldaFen;
using WRCommunication;
using Xunit;

namespace Tests
{
	// The Studio's start (formSetup.Main) piece by piece, on the host's storage with the template's
	// empty password; without the host it refuses (HostTests).
	[Collection("Database")]
	public class StartTests : IDisposable
	{
		private readonly DBInterface db = DBStaticMbr.dbinterface;

		public StartTests()
		{
			Assert.True(formSetup.OpenDatabase());
		}

		public void Dispose()
		{
			foreach (FormLoginProperties f in Application.OpenForms.OfType<FormLoginProperties>().ToArray())
				f.Dispose();
			db.CloseDatabase();
		}

		[Fact]
		public void HomePageCountsTheLoginsTheDatabaseHolds()
		{
			int nCount = db.GetLoginCount();
			db.InsertDataToLogins(null, "Mail", "bob", null, "pw", null, null, 0);
			using (formSetup frm = Start(SETTINGS_TAB_PAGE.TAB_NO_PAGE, 0))
			{
				LinkHOME home = Assert.IsType<LinkHOME>(HostTests.Page(frm));
				LinkLabel label = (LinkLabel)typeof(LinkHOME).GetField("labelLogins", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(home);
				Assert.Equal(String.Format("{0} logins stored. Manage logins.", nCount + 1), label.Text);
			}
		}

		// The search box keeps its designed width; a word typed into it and Enter show the search
		// page with the results.
		[Fact]
		public void WordTypedInTheSearchBoxShowsTheSearchPageWithItsResults()
		{
			string szWord = Guid.NewGuid().ToString("N").Substring(0, 8);
			SearchSettingsTests.AddLogin("Bank " + szWord, "bank.example.com");
			using (formSetup frm = Start(SETTINGS_TAB_PAGE.TAB_NO_PAGE, 0))
			{
				ToolStripTextBox box = SearchSettingsTests.Field<ToolStripTextBox>(frm, "textBoxSearch");
				Assert.Equal(300, box.Control.Width);
				box.Text = szWord;
				foreach (char c in new[] { szWord[7], '\r' })
					SearchSettingsTests.Call(frm, "textBoxSearch_KeyPress", box, new KeyPressEventArgs(c));
				LinkSearch page = Assert.IsType<LinkSearch>(HostTests.Page(frm));
				Assert.Equal(new[] { "Bank " + szWord }, SearchSettingsTests.Field<ListView>(page, "listViewSearch").Items.Cast<ListViewItem>().Select(i => i.Text));
			}
		}

		// `/page:1 /login:N` opens the login's editor.
		[Fact]
		public void LoginPageWithALoginOpensItsEditor()
		{
			int nLoginID = db.InsertDataToLogins(null, "Bank", "ann", null, "pw", null, null, 0);
			using (formSetup frm = Start(SETTINGS_TAB_PAGE.TAB_LOGIN_PAGE, nLoginID))
			{
				MethodInfo exists = typeof(formSetup).Assembly.GetType("BelveMex.EditDlgMgr").GetMethod("EditDialogExists", BindingFlags.Static | BindingFlags.NonPublic);
				Assert.True((int)exists.Invoke(null, new object[] { EDIT_DLG_TYPE.DLG_LOGINS, nLoginID }) >= 0);
			}
		}

		// The left menu (DisplayPage) loads every page without an exception.
		[Fact]
		public void LeftMenuLoadsEveryPage()
		{
			using (formSetup frm = Start(SETTINGS_TAB_PAGE.TAB_NO_PAGE, 0))
				foreach (SETTINGS_TAB_PAGE enPage in Enum.GetValues(typeof(SETTINGS_TAB_PAGE)))
					frm.DisplayPage(enPage);
		}

		// As Main: the host is told the window, the form is minimized when an item is to be shown,
		// and Application.Run shows it.
		private static formSetup Start(SETTINGS_TAB_PAGE enPage, int nInitItem)
		{
			formSetup frm = new formSetup(enPage, nInitItem);
			Assert.True(WRComm.InitializeCommunication(frm));
			if (nInitItem > 0)
				frm.WindowState = FormWindowState.Minimized;
			frm.Show();
			return frm;
		}
	}
}
