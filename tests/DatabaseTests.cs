using System;
using System.Data.SqlServerCe;
using System.Globalization;
using EldaFen;
using Xunit;

namespace Tests
{
	// DBInterface as the program uses it: the shared DBStaticMbr.dbinterface on a copy of the template.
	[Collection("Database")]
	public class DatabaseTests : IDisposable
	{
		private readonly DBInterface db = DBStaticMbr.dbinterface;

		public void Dispose()
		{
			db.CloseDatabase();
		}

		// The password is set as WRSync sets it: SqlCeEngine.Compact in place with a new password.
		[Fact]
		public void OpensWithTheRightPasswordOnly()
		{
			string path = TestDb.FreshCopy();
			SqlCeEngine engine = new SqlCeEngine(String.Format("Data Source='{0}'; Password=\"\"; Encrypt = TRUE;", path));
			engine.Compact("Data Source=; Password=\"secret\"");
			engine.Dispose();
			bool bInvalidPwd;
			Assert.False(db.TryPassword(path, ""));
			Assert.False(db.OpenDatabase(path, "wrong", out bInvalidPwd));
			Assert.True(bInvalidPwd);
			Assert.True(db.TryPassword(path, "secret"));
			Assert.True(db.OpenDatabase(path, "secret", out bInvalidPwd));
			Assert.False(bInvalidPwd);
		}

		// A tag typed in another case still links; the search looks in the note; deleting only hides.
		[Fact]
		public void LoginIsReadBackFoundByItsNoteAndHiddenWhenDeleted()
		{
			int nLoginID = AddLogin(null);
			DataSetLogins.LoginsRow login = db.GetLogins().Logins[0];
			Assert.Equal(new object[] { nLoginID, "Mail", "mail.example.com", "Work", "bob" },
				new object[] { login.LoginID, login.LoginName, login.Site, login.CategoryName, login.UserName1 });
			DataSetCategoriesCount.CategoriesRow tag = db.GetCategories().Categories[1];
			Assert.Equal("Work", tag.CategoryName);
			Assert.False(tag.IsIconNameNull());
			Assert.Equal(1, db.SearchLoginTable("SHOPPING", 0).Objects.Count);
			Assert.Equal(0, db.SearchLoginTable("banana", 0).Objects.Count);
			Assert.Equal(-1, db.GetFirstDefaultTask(nLoginID));	// it has no default task
			Assert.True(db.DeleteLogin(nLoginID));
			Assert.Equal(0, db.GetLogins().Logins.Count);
			Assert.Equal(0, db.SearchLoginTable("shopping", 0).Objects.Count);
		}

		// Expired: on or before now; expiring: after now and up to a week ahead.
		[Fact]
		public void ExpiryCountsFollowTheExpirationDate()
		{
			int nLoginID = AddLogin(DateTime.Today.AddDays(3));
			Assert.Equal(0, db.CountExpLogin(0));
			Assert.Equal(1, db.CountExpLogin(7));
			Assert.True(db.ExecuteNonQueryCommand(null, String.Format("Update logins set ExpirationDate = CONVERT(datetime, '{0}', 101), DateUpdated = GetDate() where LoginID = {1}",
				DateTime.Today.AddDays(-1).ToString("d", DateTimeFormatInfo.InvariantInfo), nLoginID)));
			Assert.Equal(1, db.CountExpLogin(0));
			Assert.Equal(0, db.CountExpLogin(7));
			Assert.Equal(DateTime.Today.AddDays(-1), db.GetLoginExpDate(nLoginID));
		}

		// Opens a fresh copy, adds the tag "Work", then a login with a site in it, as the Logins
		// page does (LinkLogins.btnAdd_Click).
		private int AddLogin(DateTime? expiration)
		{
			bool bInvalidPwd;
			Assert.True(db.OpenDatabase(TestDb.FreshCopy(), "", out bInvalidPwd));
			string szIconName;
			int nIconID;
			Assert.True(db.GetFirstIcon(null, out szIconName, out nIconID));
			Assert.True(db.AddCategory(null, "Work", nIconID));
			DBStaticMbr.transaction = db.ConnectionStorage.BeginTransaction();
			Assert.True(db.ExecuteNonQueryCommand(DBStaticMbr.transaction, String.Format("INSERT INTO Logins(IconID, LoginName, UserName1, Note, DateCreated, ExpirationDate) values({0}, 'Mail', 'bob', 'my shopping list', GetDate(), {1})",
				nIconID, expiration.HasValue ? String.Format("CONVERT(datetime, '{0}', 101)", expiration.Value.ToString("d", DateTimeFormatInfo.InvariantInfo)) : "null")));
			int nLoginID = db.GetLastID(DBStaticMbr.transaction);
			Assert.True(db.ExecuteNonQueryCommand(DBStaticMbr.transaction, String.Format("INSERT INTO LoginSites(LoginID, LoginType, Site, SiteFullName) values({0}, 1, 'mail.example.com', 'http://mail.example.com/')", nLoginID)));
			Assert.True(db.AddLoginToCategory(DBStaticMbr.transaction, nLoginID, "work"));
			DBStaticMbr.transaction.Commit();
			return nLoginID;
		}
	}
}
