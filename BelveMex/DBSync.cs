/*
 * Runs a database synchronisation by starting a separate helper executable and waiting for it to
 * finish. SyncCurrentDB closes the open database and hands paths and passwords to the helper
 * through environment variables. It then treats the helper's exit code as the result, which
 * callers test as bit flags against the SYNC_ constants. The current token is saved first and put
 * back afterward unless the helper reports a password change. After a successful sync-folder run,
 * the synced file's write time is recorded and a dirty flag is cleared in the registry.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.IO;

namespace BelveMex
{
    public static class DBSync
    {
        #region Env keys
        private const string CURRENT_DB_PATH_ENV_VAR_NAME = "current_db";
        private const string SYNC_DB_PATH_ENV_VAR_NAME = "sync_db";
        private const string CURRENT_DB_PASSWORD_ENV_VAR_NAME = "current_db_password";
        private const string SYNC_DB_PASSWORD_ENV_VAR_NAME = "sync_db_password";
        private const string TEMPLATE_DB_ENV_VAR_NAME = "template_db";
        private const string IS_MANUAL_SYNC_ENV_VAR_NAME = "is_manual_sync";
        private const string IS_BACKUP_SYNC_ENV_VAR_NAME = "is_backup_sync";
        private const string SYNC_EXE_NAME = "WRSync.exe";
        #endregion

        #region Return Values
        #region OLD

        public const int SYNC_OK_NO_CHANGES = (0x0000);
        public const int SYNC_OK = (0x0001);
        public const int SYNC_OK_PWD_CHANGED = (0x0002);
        public const int SYNC_ERR = (0x0004);
        public const int SYNC_CANCELED = (0x0008);
        public const int SYNC_NO_SYNC_FOLDER = (0x0100);
        #endregion


        #endregion




        /// <summary>
        /// Takes the folder stored in the registry for the current database and marks it as a sync
        /// folder, so a successful run also updates the sync time and dirty keys.
        /// </summary>
        public static int SyncCurrentDB(string syncDbPassword)
        {
            return SyncCurrentDB(syncDbPassword, WRTools.GetSyncKeyValue(), true);
        }

        /// <summary>
        /// Returns the helper's exit code, SYNC_ERR if it fails before that, or SYNC_NO_SYNC_FOLDER
        /// when no sync folder is set. The database is closed for the run and always reopened.
        /// syncFolder holds the other WR.sdf: the sync folder's (bSyncFolder: its sync time and
        /// dirty flag are then kept) or a copy of a mobile device's.
        /// </summary>
        public static int SyncCurrentDB(string syncDbPassword, string syncFolder, bool bSyncFolder)
        {
            

            // A null or empty folder skips everything, leaving the database open.
            if (syncFolder != null && syncFolder.Length > 0)
            {                  
                System.Text.StringBuilder currToken = new StringBuilder(1025);
                // The token read here is kept so the finally block can restore it.
                WRCommunication.WRWindowsAPI.GetToken(currToken, 1024);

               

                // close db
                WRCommunication.WRComm.WRCloseDB(true);
                // Both database handles are closed before the helper starts; the finally block
                // reopens both.
                EldaFen.DBStaticMbr.dbinterface.CloseDatabase();
                // SYNC_ERR (4) stays the result if anything throws before the exit code is read;
                // since 4 & 2 is 0, the finally block then restores the token.
                int retVal = SYNC_ERR;
                try
                {                    
                    String currentDB = DBStatus.DatabasePath;
                    String syncDB = System.IO.Path.Combine(syncFolder, "WR.sdf");
                    string currentDbPassword = currToken.ToString();
                    // The helper executable and the template WR.sdf are both looked up in the
                    // folder of the path stored under WebReplayPath. A missing value makes this
                    // line throw, which ends in the error dialog with SYNC_ERR.
                    string martrixFolder = System.IO.Path.GetDirectoryName( WRTools.GetRegistryValue(WRTools.Obvelin, "WebReplayPath", null, false).ToString());
                    String templateDb = System.IO.Path.Combine(martrixFolder, "WR.sdf");

                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.FileName = System.IO.Path.Combine(martrixFolder, SYNC_EXE_NAME);
                    // UseShellExecute must be false for the EnvironmentVariables added below to
                    // reach the child process.
                    psi.UseShellExecute = false;
                     

                    // The dictionary starts filled with this process's environment; the values
                    // added here go only to the helper.
                    System.Collections.Specialized.StringDictionary env = psi.EnvironmentVariables;
                    env.Add(CURRENT_DB_PATH_ENV_VAR_NAME, currentDB);
                    env.Add(SYNC_DB_PATH_ENV_VAR_NAME, syncDB);
                    env.Add(CURRENT_DB_PASSWORD_ENV_VAR_NAME, currentDbPassword);
                    env.Add(TEMPLATE_DB_ENV_VAR_NAME, templateDb);
                    env.Add(IS_MANUAL_SYNC_ENV_VAR_NAME, "1");

                    // When the sync password is null, its variable is left out entirely rather
                    // than passed as empty.
                    if (syncDbPassword != null)
                    {
                        env.Add(SYNC_DB_PASSWORD_ENV_VAR_NAME, syncDbPassword);                        
                    }

                    Process p = Process.Start(psi);


                    // Blocks the calling thread until the helper exits.
                    p.WaitForExit();

                    retVal = p.ExitCode;
                    p.Dispose();


                    // try to create time stamp, for a sync that went through
                    if (bSyncFolder && (retVal & (SYNC_ERR | SYNC_CANCELED)) == 0)
                    try
                    {
                        // Exit code 3 (SYNC_OK | SYNC_OK_PWD_CHANGED) has neither the 4 nor the 8
                        // bit and gets a stamp; 5 does not. Any failure here is swallowed, so it
                        // cannot change the result.
                        DateTime syncTime = File.GetLastWriteTimeUtc(syncDB);
                        // The fields are not zero-padded: month 3 and millisecond 42 are written
                        // as "3" and "42".
                        String syncTimeStr = string.Format("{0} {1} {2} {3} {4} {5} {6}", syncTime.Year, syncTime.Month, syncTime.Day, syncTime.Hour, syncTime.Minute, syncTime.Second, syncTime.Millisecond);
                        WRTools.SetSyncTimeKeyValue(syncTimeStr);
                        WRTools.SetSyncDirtyKeyValue(0);
                    }
                    catch (Exception)
                    {
                    }

                    return retVal;                   
                }              
                catch (Exception e)
                {
                    ControlPanelMessage.ShowErrorDialog("Synchronization failed:\n" + e.Message);                  
                    // Returns SYNC_ERR unless the exit code was already read before the exception.
                    return retVal;
                }
                finally
                {
                    // restore old token in case we have some error
                    if (
                        (retVal & SYNC_OK_PWD_CHANGED) == 0 &&
                        currToken.Length > 0)
                    {
                        // When the exit code carries SYNC_OK_PWD_CHANGED (2), the helper's new
                        // token is kept; an empty saved token is never written back.
                        WRCommunication.WRWindowsAPI.SetToken(currToken.ToString());
                    }
                    // open current db
                    WRCommunication.WRComm.WROpenDB();
                    // Reopening runs on every path through the try, including after the error
                    // dialog.
                    BelveMex.formSetup.OpenDatabase();
                }                
            }            
            return DBSync.SYNC_NO_SYNC_FOLDER;
        }
    }    
}
