using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelveMex;
using EldaFen;
using WRCommunication;
using Xunit;

namespace Tests
{
	// The Search, Settings, ignored sites and trusted sites pages, driven through their own
	// handlers on a copy of the template.
	[Collection("Database")]
	public class SearchSettingsTests : IDisposable
	{
		/// <summary>
		/// One shared static interface; the "Database" collection makes xUnit run these tests one
		/// after another against it.
		/// </summary>
		private readonly DBInterface db = DBStaticMbr.dbinterface;

		public SearchSettingsTests()
		{
			bool bInvalidPwd;
			// xUnit builds a new instance per test, so every test gets its own fresh copy, opened
			// with an empty password.
			Assert.True(db.OpenDatabase(TestDb.FreshCopy(), "", out bInvalidPwd));
		}

		public void Dispose()
		{
			db.CloseDatabase();
		}

		[Fact]
		public void TwoWordSearchFindsOnlyTheLoginWithBothWords()
		{
			AddLogin("Alpha Bank", "alpha.example.com");
			AddLogin("Beta Bank", "beta.example.com");
			LinkSearch page = new LinkSearch();
			// The words come in another order and case than the login name, yet only the login
			// with both words may match.
			page.SearchText = "bank alpha";
			page.CreateControl(); // runs Load (a ListView has no selection before its handle exists)
			ListViewItem item = Assert.Single(Field<ListView>(page, "listViewSearch").Items.Cast<ListViewItem>());
			// Login name, tag and type, in column order.
			Assert.Equal(new[] { "Alpha Bank", "General", "Login" }, item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
		}

		[Fact]
		public void SavedSettingIsInTheRegistryAndItsNoticeInTheHostsLog()
		{
			string log = Path.Combine(Environment.GetEnvironmentVariable("WR_HOST"), "log");
			// Only lines added after this count are searched, so entries from earlier tests cannot
			// satisfy the check.
			int nLines = File.Exists(log) ? File.ReadAllLines(log).Length : 0;
			LinkSettings page = new LinkSettings();
			page.CreateControl(); // runs Load
			CheckBox chkShowTrayIcon = Field<CheckBox>(page, "chkShowTrayIcon");
			// Toggled so that saving changes the value whatever the registry held before.
			chkShowTrayIcon.Checked = !chkShowTrayIcon.Checked;
			int nState = chkShowTrayIcon.Checked ? 1 : 0;
			Call(page, "btnSave_Click");
			Assert.Equal(nState, (int)WRTools.GetRegistryValue(WRTools.Obvelin, "ShowTrayIcon", null, false));
			Assert.Contains(String.Format("\"BelveMex to WebReplay comm msg\" {0} {1}", (int)E_UI_2_WR_COMMUNICATION.E_UI_2_WR_UPDATE_TRAY_ICON, nState),
				File.ReadAllLines(log).Skip(nLines).Select(l => l.Substring(l.IndexOf(' ') + 1)));
		}

		[Fact]
		public void RemovedIgnoredSiteLeavesTheList()
		{
			foreach (string site in new[] { "ads.example.com", "news.example.com" })
				Assert.True(db.ExecuteNonQueryCommand(null, String.Format("INSERT INTO Exclusions(Site, Flags, DateChanged) VALUES('{0}', 0, GetDate())", site)));
			LinkExclusions page = new LinkExclusions();
			page.CreateControl(); // runs Load
			ListView list = Field<ListView>(page, "listViewExclusions");
			Assert.Equal(2, list.Items.Count);
			// Items appear in insertion order, so this selects ads.example.com.
			list.Items[0].Selected = true;
			Call(page, "btnRemove_Click");
			Assert.Equal(new[] { "news.example.com" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
			Assert.Equal(new[] { "news.example.com" }, db.GetExclusions().Exclusions.Cast<DataSetExclusions.ExclusionsRow>().Select(r => r.Site));
		}

		[Fact]
		public void TrustedSiteRenamedInPlaceIsStoredUnderTheNewName()
		{
			LinkSafeSites page = new LinkSafeSites();
			page.CreateControl(); // runs Load
			Call(page, "btnSafeSitesAdd_Click");
			ListView list = Field<ListView>(page, "listViewTrustedSites");
			// Adding puts a placeholder site in the list and selects it, ready to be renamed.
			Assert.Equal("www.YourTrustedSite.com", list.SelectedItems[0].Text);
			// The index of the edited item must be the selected one for the rename to reach the
			// right row.
			Call(page, "listViewTrustedSites_AfterLabelEdit", null, new LabelEditEventArgs(list.SelectedIndices[0], "www.mybank.example"));
			Assert.Equal(new[] { "www.mybank.example" }, db.GetTrustedSites().TrustedSites.Cast<DataSetTrustedSites.TrustedSitesRow>().Select(r => r.TrustedSite));
		}

		[Fact]
		public void RemovedTrustedSiteIsNotListedWhenThePageIsOpenedAgain()
		{
			Assert.True(db.AddNewTrustedSite("bank.example"));
			Assert.True(db.AddNewTrustedSite("shop.example"));
			LinkSafeSites page = new LinkSafeSites();
			page.CreateControl(); // runs Load, which selects the first site
			Call(page, "btnSafeSitesDelete_Click");
			page = new LinkSafeSites();
			page.CreateControl();
			Assert.Equal(new[] { "shop.example" }, Field<ListView>(page, "listViewTrustedSites").Items.Cast<ListViewItem>().Select(i => i.Text));
		}

		// A login with one site in tag 1 (General) of the template, as in DatabaseTests.
		internal static void AddLogin(string szName, string szSite)
		{
			DBInterface db = DBStaticMbr.dbinterface;
			// The transaction is kept in DBStaticMbr.transaction, and GetLastID reads inside it,
			// so it gives the login just inserted.
			DBStaticMbr.transaction = db.ConnectionStorage.BeginTransaction();
			Assert.True(db.ExecuteNonQueryCommand(DBStaticMbr.transaction, String.Format("INSERT INTO Logins(IconID, LoginName, DateCreated) values(1, '{0}', GetDate())", szName)));
			int nLoginID = db.GetLastID(DBStaticMbr.transaction);
			Assert.True(db.ExecuteNonQueryCommand(DBStaticMbr.transaction, String.Format("INSERT INTO LoginSites(LoginID, LoginType, Site, SiteFullName) values({0}, 1, '{1}', 'http://{1}/')", nLoginID, szSite)));
			Assert.True(db.AddLoginToCategory(DBStaticMbr.transaction, nLoginID, 1));
			DBStaticMbr.transaction.Commit();
		}

		// A page's private handler, with (sender, e) = (null, EventArgs.Empty) unless given.
		internal static void Call(object page, string szName, params object[] args)
		{
			page.GetType().GetMethod(szName, BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(page, args.Length > 0 ? args : new object[] { null, EventArgs.Empty });
		}

		internal static T Field<T>(object page, string szName)
		{
			// A wrong field name makes GetField return null, so this throws
			// NullReferenceException.
			return (T)page.GetType().GetField(szName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page);
		}
	}
}
