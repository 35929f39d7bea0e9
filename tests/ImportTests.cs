/*
 * Parses three kinds of import (a RoboForm HTML export, a del.icio.us export, and Internet
 * Explorer's saved logins and favorites), loads the parsed lists into FormImport, edits its grid,
 * runs its apply handler, and then reads back what DBInterface stored. Each test opens a new copy
 * of the template with an empty password and closes it in Dispose. Membership in the "Database"
 * collection stops xUnit from running these tests in parallel with other classes that use the same
 * static DBStaticMbr.dbinterface. Reflection helpers reach the form's non-public handlers and
 * fields by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using BelveMex;
using EldaFen;
using ImportDelicious;
using SytarixImport;
using Xunit;

namespace Tests
{
	// The three imports: what ImportTools reads, then the review (FormImport) through its own
	// handlers, storing what is kept through DBInterface on a copy of the template.
	[Collection("Database")]
	public class ImportTests : IDisposable
	{
		/// <summary>
		/// The shared static interface: every call acts on whichever database it currently has
		/// open.
		/// </summary>
		private readonly DBInterface db = DBStaticMbr.dbinterface;

		public ImportTests()
		{
			bool bInvalidPwd;
			// xUnit builds a new instance for each test, so every test starts on its own copy, and
			// earlier imports never change its counts.
			Assert.True(db.OpenDatabase(TestDb.FreshCopy(), "", out bInvalidPwd));
		}

		public void Dispose()
		{
			// xUnit calls Dispose even after a failed assertion, so the database is closed before
			// the next test opens another.
			db.CloseDatabase();
		}

		// The review drops Bank and gives Mail the tags typed for it.
		[Fact]
		public void RoboFormExportIsReviewedAndTheKeptLoginsStoredWithTheirTags()
		{
			ArrayList logins = new ArrayList(), links = new ArrayList();
			Assert.True(ImportTools.ParseHTML_RF(Data("roboform.html"), ref logins, ref links));
			Assert.Equal(2, logins.Count);
			LoginField mail = (LoginField)logins[0];
			// Pairs of field name and value: 0-1 the user name, 2-3 the password, 4-5 the first
			// additional field. The second call writes only into slot 5, which is never compared;
			// it only checks that no second additional field exists.
			string[] v = new string[6];
			mail.GetLoginUserName(out v[0], out v[1], 0);
			mail.GetLoginPassord(out v[2], out v[3], 0);
			Assert.True(mail.GetLoginAdditionalField(out v[4], out v[5], 0));
			Assert.False(mail.GetLoginAdditionalField(out v[5], out v[5], 1));
			Assert.Equal(new[] { "Mail", "https://mail.example.com/login", "login", "bob", "passwd", "s3cr&t", "domain" },
				new[] { mail.LoginName, mail.SiteName, v[0], v[1], v[2], v[3], v[4] });
			Assert.Equal("News", ((LinksCategories)Assert.Single(links)).LinkName);

			DataGridView grid = Review(logins, links, "gridLogins");
			// Cell 4 takes the tags and cell 0 the keep box. Two tags on Mail give two rows below,
			// one per category, and unchecked Bank gives none.
			grid.Rows[0].Cells[4].Value = "Work, Mail";
			grid.Rows[1].Cells[0].Value = false;
			Call(grid.FindForm(), "Applay_Click");
			// Rows sorts its output, so these lists match whatever order the database returns.
			Assert.Equal(new[] { "Mail bob s3cr&t Mail", "Mail bob s3cr&t Work" }, Rows(db.GetLogins().Logins, "LoginName", "UserName1", "Password1", "CategoryName"));
			Assert.Equal(new[] { "News RoboForm" }, Rows(db.GetTasks(true, false).Tasks, "TaskName", "CategoryName"));
		}

		// A file that isn't a del.icio.us export gives nothing; the review drops Chess.
		[Fact]
		public void DeliciousExportIsReviewedAndTheKeptLinksStoredWithTheirTagsAndNotes()
		{
			ArrayList links = new ArrayList();
			// The same list is used again below, and its count of 2 confirms that the rejected
			// file added nothing.
			Assert.False(ImportTools.ParseHTML_Delicious(Data("roboform.html"), ref links));
			Assert.True(ImportTools.ParseHTML_Delicious(Data("delicious.html"), ref links));
			Assert.Equal(2, links.Count);
			LinksCategories chess = (LinksCategories)links[1];
			Assert.Equal(new object[] { "Chess", "http://chess.example.org/", "", "del.icio.us", "games" },
				new object[] { chess.LinkName, chess.LinkTarget, chess.LinkNotes, chess.GetCategoriesList()[0], chess.GetCategoriesList()[1] });

			DataGridView grid = Review(null, links, "gridBookmarks");
			grid.Rows[1].Cells[0].Value = false;
			Call(grid.FindForm(), "Applay_Click");
			DataSetTasks tasks = db.GetTasks(true, false);
			// The source tag plus Recipes' own two tags give three rows. Chess, unchecked, is
			// absent.
			Assert.Equal(new[] { "Recipes del.icio.us", "Recipes food", "Recipes home" }, Rows(tasks.Tasks, "TaskName", "CategoryName"));
			Assert.Equal("Soups & stews", db.GetTaskNote(tasks.Tasks[0].TaskID));
		}

		// Internet Explorer: the logins it saved (the stand-in vault in the host folder) and a
		// favorite in a subfolder, which becomes its tag.
		[Fact]
		public void InternetExplorerLoginsAndFavoritesAreStoredWithTheFoldersAsTags()
		{
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(Path.Combine(dir, "Travel"));
			File.WriteAllText(Path.Combine(dir, "Travel", "Trains.url"), "[InternetShortcut]\r\nURL=http://trains.example.com/\r\n");
			Environment.CurrentDirectory = dir; // Mono has no Favorites folder: the writers use the current one
			// Each line of the vault holds a site, a user name and a password, separated by tabs.
			// The file is deleted as soon as both readers have finished.
			string szVault = Path.Combine(Environment.GetEnvironmentVariable("WR_HOST"), "vault");
			File.WriteAllText(szVault, "https://shop.example.com/\tcarol\tpw\n");
			ArrayList logins = new ArrayList(), links;
			ImportTools.ImportIELogins(ref logins);
			ImportTools.GetIEFavoritesLinks(out links);
			File.Delete(szVault);

			Call(Review(logins, links, "gridLogins").FindForm(), "Applay_Click");
			// The expected login name joins the user name and the site with "->".
			Assert.Equal(new[] { "carol->https://shop.example.com/ carol Internet Explorer" }, Rows(db.GetLogins().Logins, "LoginName", "UserName1", "CategoryName"));
			DataSetTasks tasks = db.GetTasks(true, false);
			Assert.Equal(new[] { "Trains Internet Explorer", "Trains Travel" }, Rows(tasks.Tasks, "TaskName", "CategoryName"));
			// The favorite's address is stored as a task script holding a single START element.
			Assert.Equal("<START URL=\"http://trains.example.com/\" />", db.GetTaskScript(tasks.Tasks[0].TaskID));
		}

		private static string Data(string szName)
		{
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", szName);
		}

		// The review as formSetup opens it, loaded; returns its grid of that name.
		private static DataGridView Review(ArrayList logins, ArrayList links, string szGrid)
		{
			FormImport form = new FormImport();
			form.Logins = logins;
			form.Bookmarks = links;
			// The form is never shown. Invoking its Load handler directly is what fills the grids.
			Call(form, "FormImport_Load");
			return Get<DataGridView>(form, szGrid);
		}

		// Each row's columns, joined with spaces, in order.
		private static List<string> Rows(System.Data.DataTable table, params string[] columns)
		{
			List<string> rows = new List<string>();
			foreach (System.Data.DataRow row in table.Rows)
			{
				string[] values = new string[columns.Length];
				for (int i = 0; i < columns.Length; i++)
					values[i] = Convert.ToString(row[columns[i]]);
				rows.Add(String.Join(" ", values));
			}
			rows.Sort();
			return rows;
		}

		private static void Call(object obj, string szMethod)
		{
			// A null sender is passed. A misspelt name makes GetMethod return null, so Invoke then
			// throws NullReferenceException.
			obj.GetType().GetMethod(szMethod, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(obj, new object[] { null, EventArgs.Empty });
		}

		private static T Get<T>(object obj, string szField)
		{
			// Only fields visible through the object's own type are found; private fields declared
			// on a base class are not.
			return (T)obj.GetType().GetField(szField, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);
		}
	}
}
