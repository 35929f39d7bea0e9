using System;
using System.IO;
using System.Text;
using System.Data.SqlServerCe;
using WRCommunication;

namespace BelveMex
{
	/// <summary>
	/// Database maintenance: which WR.sdf is the current one, and compacting or repairing it.
	/// Each closes the database in the Studio and in the background program, and reopens both.
	/// </summary>
	public static class CSQLCEDbMgr
	{
		/// <summary>
		/// Makes the WR.sdf in szDbFolder, opened with szPassword, the current database. Edit
		/// dialogs are closed first so none stays bound to the old database.
		/// </summary>
		public static void ChangeDBSource(string szDbFolder, string szPassword)
		{
			EditDlgMgr.CloseAll();
			EldaFen.DBStaticMbr.dbinterface.CloseDatabase();
			WRComm.WRCloseDB(true);
			WRTools.SetRegistryValue(WRTools.Obvelin, "StorageCurrentPath", szDbFolder);
			// A local database (in ApplicationData\Obvelin\WebReplay) becomes the local one too, as
			// the pages tell USB from local by StorageCurrentPath != StorageLocalPath.
			if (Path.GetDirectoryName(Path.GetFullPath(szDbFolder)) == Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Obvelin"), "WebReplay"))
				WRTools.SetRegistryValue(WRTools.Obvelin, "StorageLocalPath", szDbFolder);
			WRWindowsAPI.SetToken(szPassword);
			WRComm.WROpenDB();
			formSetup.OpenDatabase();
		}

		public static void CompactDb(string szDbPath)
		{
			RunEngine(szDbPath, false);
		}

		public static void RepairDb(string szDbPath)
		{
			RunEngine(szDbPath, true);
		}

		// Compacts or repairs the file in place, with the current password.
		private static void RunEngine(string szDbPath, bool fRepair)
		{
			StringBuilder token = new StringBuilder(1025);
			WRWindowsAPI.GetToken(token, 1024);
			EldaFen.DBStaticMbr.dbinterface.CloseDatabase();
			WRComm.WRCloseDB(false);
			try
			{
				using (SqlCeEngine engine = new SqlCeEngine(String.Format("Data Source='{0}'; Password=\"{1}\"; Encrypt = TRUE;", szDbPath, token)))
				{
					if (fRepair)
						engine.Repair(null, RepairOption.RecoverCorruptedRows);
					else
						engine.Compact(null);
				}
			}
			catch (SqlCeException e)
			{
				ControlPanelMessage.ShowErrorDialog(e.Message);
			}
			finally
			{
				WRComm.WROpenDB();
				formSetup.OpenDatabase();
			}
		}
	}
}
