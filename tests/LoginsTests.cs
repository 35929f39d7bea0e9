using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelveMex;
using EldaFen;
using Xunit;

namespace Tests
{
	// The Logins page and its add, edit, history and print dialogs (J18-J23), driven through
	// their own handlers on a copy of the template.
	[Collection("Database")]
	public class LoginsTests : IDisposable
	{
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		private readonly Form host = new Form();
		private LinkLogins page;

		public LoginsTests()
		{
			bool bInvalidPwd;
			Assert.True(DBStaticMbr.dbinterface.OpenDatabase(TestDb.FreshCopy(), "", out bInvalidPwd));
			DBStatus.DatabasePasswordStrength = PASSWORD_STRENGTH.PS_NON;	// the copy has no master password
			OpenPage();
		}

		public void Dispose()
		{
			foreach (FormLoginProperties f in Application.OpenForms.OfType<FormLoginProperties>().ToArray())
				f.Close();
			host.Dispose();
			DBStaticMbr.dbinterface.CloseDatabase();
		}

		// Add (J19) with a new tag, which the dialog offers to create; the page lists the login
		// once, with that tag and its site's host (J18).
		[Fact]
		public void AddedLoginWithNewTagIsListedOnceWithIt()
		{
			List<string> asked = Add("Mail", "https://mail.example.org/login", "s3cret", "Inbox");
			Assert.Contains("Inbox", asked.Single());
			OpenPage();
			Assert.Equal(new[] { "Mail", "joe", "Inbox", "mail.example.org" }, Texts(Items("Mail").Single()));
			// The expiration date and password columns (no master password: not asked for); a sort
			// by tags stays on the tags.
			ListView list = Get<ListView>(page, "listViewLogins");
			ListViewColumnSorter sorter = Get<ListViewColumnSorter>(page, "m_lvwColumnSorter");
			page.GetType().GetMethod("listViewLogins_ColumnClick", Any).Invoke(page, new object[] { list, new ColumnClickEventArgs(2) });
			Get<CheckBox>(page, "chkExpDate").Checked = true;
			Assert.Empty(Answering(() => Get<CheckBox>(page, "chkShowPass").Checked = true, null));
			Assert.Equal(new[] { "Mail", "", "joe", "s3cret" }, Texts(Items("Mail").Single()).Take(4));
			Assert.Equal("Tags", list.Columns[sorter.SortColumn].Text);
			Get<CheckBox>(page, "chkShowPass").Checked = false;
			Assert.Equal("Tags", list.Columns[sorter.SortColumn].Text);
		}

		// New tags undone by a failed Save are offered, and made, again on the next one (J19).
		[Fact]
		public void NewTagsOfAFailedSaveAreOfferedAgain()
		{
			Assert.True(DBStaticMbr.dbinterface.ExecuteNonQueryCommand(null, "CREATE TRIGGER refuse BEFORE INSERT ON Categories WHEN NEW.CategoryName = 'Bills' BEGIN SELECT RAISE(ABORT, 'refused'); END"));
			List<string> asked = Answering(() => Click(page, "btnAdd"), dlg =>
			{
				Get<TextBox>(dlg, "txtName").Text = "Mail";
				Get<TextBox>(dlg, "txtSite").Text = "mail.example.org";
				Get<TextBox>(dlg, "txtPass").Text = "s3cret";
				Get<TextBox>(dlg, "txtCateg").Text = "Inbox, Bills";
				Click(dlg, "Applay");
				Assert.True(DBStaticMbr.dbinterface.ExecuteNonQueryCommand(null, "DROP TRIGGER refuse"));
				Click(dlg, "Applay");
			});
			Assert.Equal("Error adding tag.", asked[1]);
			Assert.Contains("Inbox", asked[2]);
			Assert.Equal("Inbox, Bills", Texts(Items("Mail").Single()).ElementAt(2));
		}

		// Edit (J20): a new password through Change, then Save; the old one is in the history (J21).
		[Fact]
		public void ChangedPasswordLeavesTheOldOneInTheHistory()
		{
			Add("Bank", "bank.example.org", "old-pass", "Inbox");
			int nID = Edit("Bank");
			FormLoginProperties edit = Application.OpenForms.OfType<FormLoginProperties>().Single();
			Assert.Empty(Answering(() => Click(edit, "btnChangePassword"), change =>
			{
				Get<TextBox>(change, "txtPass1").Text = "new-pass";
				Click(change, "Applay");
			}));
			Assert.Empty(Answering(() => Click(edit, "Applay"), null));	// Save
			Assert.Equal("new-pass", DBStaticMbr.dbinterface.GetLogins(nID).Logins[0].Password1);
			using (FormPasswordHistory history = new FormPasswordHistory(nID))
				Assert.Equal("old-pass", Get<ListView>(history, "listViewHistory").Items.Cast<ListViewItem>().Single().SubItems[1].Text);
		}

		// Delete (J22), once confirmed, hides the login and closes its open editor.
		[Fact]
		public void DeletedLoginIsHiddenAndItsEditorClosed()
		{
			Add("Shop", "shop.example.org", "pw", "Inbox");
			int nID = Edit("Shop");
			Assert.Single(Answering(() => Click(page, "btnDelete"), null));
			Assert.Empty(Items("Shop"));
			Assert.Equal(0, DBStaticMbr.dbinterface.GetLogins(nID).Logins.Count);
			Assert.Empty(Application.OpenForms.OfType<FormLoginProperties>());
		}

		// Print list (J23) previews each login with its site, user name and password.
		[Fact]
		public void PrintListPreviewsTheLoginsWithTheirPasswords()
		{
			Add("Mail", "mail.example.org", "s3cret", "Inbox");
			string[] entry = null;
			int nPages = 0;
			Assert.Empty(Answering(() => Click(page, "btnPrint"), print =>
			{
				entry = Get<ArrayList>(print, "m_arrEntries").Cast<string[]>().Single();
				nPages = Get<FlowLayoutPanel>(print, "panelPages").Controls.Count;
				Click(print, "CancelBtn");
			}));
			Assert.Equal("Mail", entry[0]);
			Assert.Equal(new[] { "Site: mail.example.org", "User name: joe", "Password: s3cret", "" }, entry[1].Split('\n').Select(l => l.Trim()));
			Assert.Equal(1, nPages);
		}

		// The add dialog refuses a login without a site or a password, saying why.
		[Theory]
		[InlineData("", "pw", "Plase enter the site you wish to sign in to.")]
		[InlineData("site.example.org", "", "Plase set a password for your login.")]
		public void AddRefusesALoginWithoutSiteOrPassword(string site, string pass, string message)
		{
			Assert.Equal(new[] { message }, Add("Nope", site, pass, "Inbox"));
			Assert.Empty(Items("Nope"));
		}

		// Shows a new page (its Load lists the logins) in the test's window.
		private void OpenPage()
		{
			Assert.Empty(Answering(() =>
			{
				page = new LinkLogins();
				host.Controls.Clear();
				host.Controls.Add(page);
				host.Show();
			}, null));
		}

		private static IEnumerable<string> Texts(ListViewItem item)
		{
			return item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text);
		}

		private ListViewItem[] Items(string name)
		{
			return Get<ListView>(page, "listViewLogins").Items.Cast<ListViewItem>().Where(i => i.Text == name).ToArray();
		}

		// The page's Add, with its dialog filled in and given up when it refuses.
		private List<string> Add(string name, string site, string pass, string tags)
		{
			return Answering(() => Click(page, "btnAdd"), dlg =>
			{
				Get<TextBox>(dlg, "txtName").Text = name;
				Get<TextBox>(dlg, "txtSite").Text = site;
				Get<TextBox>(dlg, "txtUser").Text = "joe";
				Get<TextBox>(dlg, "txtPass").Text = pass;
				Get<TextBox>(dlg, "txtCateg").Text = tags;
				Click(dlg, "Applay");
				if (dlg.DialogResult != DialogResult.OK)
					Click(dlg, "CancelBtn");
			});
		}

		// The page's Edit on the login: its editor opens (not modal); returns the login's id.
		private int Edit(string name)
		{
			ListViewItem item = Items(name).Single();
			item.Selected = true;
			Assert.Empty(Answering(() => Click(page, "btnProperties"), null));
			return (int)item.Tag.GetType().GetProperty("LoginID").GetValue(item.Tag, null);	// LoginInfo is internal
		}

		// Runs act and answers, from a timer, the modal windows the code opens on the way (on this
		// thread): a message box with Yes (or OK), any other dialog with answer. Any still open
		// after 10 s is cancelled, so no test waits on a window nobody closes. Returns the
		// messages' texts.
		private static List<string> Answering(Action act, Action<Form> answer)
		{
			List<string> texts = new List<string>();
			Exception error = null;
			HashSet<Form> seen = new HashSet<Form>();
			DateTime start = DateTime.Now;
			using (Timer timer = new Timer())
			{
				timer.Interval = 50;
				timer.Tick += delegate
				{
					foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !f.InvokeRequired).ToArray())
					{
						if (DateTime.Now - start > TimeSpan.FromSeconds(10))
							f.DialogResult = DialogResult.Cancel;
						else if (!seen.Add(f))
							continue;
						else if (f.GetType().GetField("msgbox_text", Any) != null)	// Mono's MessageBox
						{
							texts.Add(Get<string>(f, "msgbox_text"));
							f.DialogResult = Get<MessageBoxButtons>(f, "msgbox_buttons") == MessageBoxButtons.YesNo ? DialogResult.Yes : DialogResult.OK;
						}
						else if (answer != null)	// outside the tick, which must go on for the boxes it opens
							f.BeginInvoke((MethodInvoker)delegate
							{
								try { answer(f); }
								catch (Exception e) { error = e; f.DialogResult = DialogResult.Cancel; }
							});
					}
				};
				timer.Start();
				act();
			}
			if (error != null)
				throw new Exception("answering a dialog", error);
			return texts;
		}

		private static T Get<T>(object o, string name)
		{
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo fi = t.GetField(name, Any | BindingFlags.DeclaredOnly);
				if (fi != null)
					return (T)fi.GetValue(o);
			}
			throw new MissingFieldException(o.GetType().Name, name);
		}

		private static void Click(object o, string name)
		{
			Get<Button>(o, name).PerformClick();
		}
	}
}
