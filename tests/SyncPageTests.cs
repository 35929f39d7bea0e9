using System;
using System.IO;
using System.Windows.Forms;
using BelveMex;
using EldaFen;
using Xunit;

namespace Tests
{
	// The Desktop Computers page's Sync now, which runs bin/WRSync.exe through DBSync.SyncCurrentDB.
	[Collection("Database")]
	public class SyncPageTests : IDisposable
	{
		public void Dispose()
		{
			DBStaticMbr.dbinterface.CloseDatabase();
		}

		[Fact]
		public void SyncNowAsksForAFolderFirstThenPushesACopyThere()
		{
			// The sync folder is kept per database folder, so this new copy has none yet.
			DBStatus.DatabasePath = TestDb.FreshCopy();
			bool bInvalidPwd;
			Assert.True(DBStaticMbr.dbinterface.OpenDatabase(DBStatus.DatabasePath, "", out bInvalidPwd));
			string szFolder = Path.Combine(Path.GetDirectoryName(DBStatus.DatabasePath), "sync");
			Directory.CreateDirectory(szFolder);
			LinkSyncComputers page = new LinkSyncComputers();
			Label lblResult = SearchSettingsTests.Field<Label>(page, "lblResult");

			SearchSettingsTests.Call(page, "btnSyncNow_Click");
			Assert.Equal("Choose the sync folder first.", lblResult.Text);

			WRTools.SetSyncKeyValue(szFolder);
			SearchSettingsTests.Call(page, "btnSyncNow_Click");
			Assert.Equal("The databases are synchronized.", lblResult.Text);
			Assert.Equal(File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(szFolder), "WR.sdf")), File.ReadAllBytes(Path.Combine(szFolder, "WR.sdf")));
		}
	}
}
