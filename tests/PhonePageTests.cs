using System;
using System.Windows.Forms;
using BelveMex;
using EldaFen;
using Xunit;

namespace Tests
{
	// The Smartphones/Tablets page (J68), driven through its own handlers on a copy of the template.
	[Collection("Database")]
	public class PhonePageTests : IDisposable
	{
		private readonly DBInterface db = DBStaticMbr.dbinterface;

		public PhonePageTests()
		{
			bool bInvalidPwd;
			Assert.True(db.OpenDatabase(TestDb.FreshCopy(), "", out bInvalidPwd));
		}

		public void Dispose()
		{
			db.CloseDatabase();
		}

		// The choices are kept inverted in Flags bits 0 (no key) and 1 (no sync); other bits stay.
		[Fact]
		public void NoKeyAndNoSyncChoicesAreStoredInFlagsAndReadBack()
		{
			Assert.True(db.ExecuteNonQueryCommand(null, "INSERT INTO Logins(IconID, LoginName, DateCreated) values(1, 'Mail', GetDate())"));
			Assert.True(db.ExecuteNonQueryCommand(null, "INSERT INTO LoginSites(LoginID, LoginType, Site, SiteFullName, Flags) values(1, 1, 'mail.example', 'http://mail.example/', 4)"));
			LinkiPhoneSync page = new LinkiPhoneSync();
			page.CreateControl(); // runs Load
			DataGridView grid = SearchSettingsTests.Field<DataGridView>(page, "dataGridLogins");
			Assert.Equal(new object[] { true, true, "Mail" }, new[] { grid["Key", 0].Value, grid["Sync", 0].Value, grid["LoginName", 0].Value });

			SearchSettingsTests.Field<CheckBox>(page, "chkbReqPass").Checked = true;
			SearchSettingsTests.Field<TextBox>(page, "txtPass").Text = "k3y";
			grid["Key", 0].Value = false; // the user unticks the row's Key box
			SearchSettingsTests.Call(page, "chkHeaderSync_OnCheckBoxClicked", false); // and the Sync header box
			Assert.Equal(7U, db.GetLoginSiteFlags(1));
			Assert.Equal("k3y", db.GetiPhonePass(false));

			page = new LinkiPhoneSync();
			page.CreateControl();
			grid = SearchSettingsTests.Field<DataGridView>(page, "dataGridLogins");
			Assert.Equal(new object[] { false, false }, new[] { grid["Key", 0].Value, grid["Sync", 0].Value });
			Assert.True(SearchSettingsTests.Field<CheckBox>(page, "chkbReqPass").Checked);
			SearchSettingsTests.Call(page, "chkHeaderKey_OnCheckBoxClicked", true);
			Assert.Equal(6U, db.GetLoginSiteFlags(1));
		}
	}
}
