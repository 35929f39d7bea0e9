using System;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.IO;
using System.Threading;

namespace WRSync
{
    /// <summary>
    /// Helper that merges the local database with the mirror copy and reports the outcome as the
    /// process exit code built from the SYNC_ constants.
    /// </summary>
    internal sealed class WRSync
    {
        private const string CURRENT_DB_PATH_ENV_VAR_NAME = "current_db";
        private const string SYNC_DB_PATH_ENV_VAR_NAME = "sync_db";
        private const string CURRENT_DB_PASSWORD_ENV_VAR_NAME = "current_db_password";
        private const string SYNC_DB_PASSWORD_ENV_VAR_NAME = "sync_db_password";
        private const string TEMPLATE_DB_ENV_VAR_NAME = "template_db";
        private const string IS_MANUAL_SYNC_ENV_VAR_NAME = "is_manual_sync";
        private const string IS_BACKUP_SYNC_ENV_VAR_NAME = "is_backup_sync";
        private const string IS_LOCAL_DIRTY_ENV_VAR_NAME = "is_local_dirty";
        private const string STORAGENAME = "WR.sdf";
        private const string ICONDIRNAME = "Icons";

        /// <summary>
        /// Exit codes are bit flags: SYNC_OK_PWD_CHANGED is OR-ed onto SYNC_OK or
        /// SYNC_OK_NO_CHANGES, so 3 means merged with a new password and 2 means only the password
        /// changed.
        /// </summary>
        public const int SYNC_OK_NO_CHANGES = 0;
        public const int SYNC_OK = 1;
        public const int SYNC_OK_PWD_CHANGED = 2;
        public const int SYNC_ERR = 4;
        public const int SYNC_CANCELED = 8;

        private string m_crntDbPath;
        private string m_syncDbPath;
        private string m_crntDbPwd;
        private string m_syncDbPwd;
        private string m_templateDbPath;
        private bool m_isManualSync;
        private bool m_isBackupSync;
        private bool m_isLocalDirty = true;

        [System.Runtime.InteropServices.DllImport("wrdb.dll", EntryPoint = "SetToken", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern bool SetToken(string lpString);

        /// <summary>
        /// Windows Forms dialogs such as the password prompt need a single-threaded apartment.
        /// </summary>
        [STAThread]
        static int Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            try
            {
                WRSync synchronizer = new WRSync();
                return synchronizer.SyncDatabases();
            }
            catch (UserCancelException)
            {
                return SYNC_CANCELED;
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, "Web Replay - Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return SYNC_ERR;
            }
        }

        private int SyncDatabases()
        {
            ExtractStartupParameters();

            int result = SYNC_OK_NO_CHANGES;
            // With no mirror file this is the first push; a backup restore must always bring its
            // own sync DB, so its absence is an error.
            if (!File.Exists(m_syncDbPath))
            {
                if (!m_isBackupSync)
                {
                    // initial push operation
                    // copy the local DB in the mirror file
                    string syncIconsDirPath = Path.Combine(Path.GetDirectoryName(m_syncDbPath), ICONDIRNAME);
                    string crntIconsDirPath = Path.Combine(Path.GetDirectoryName(m_crntDbPath), ICONDIRNAME);
                    // The mirror starts as an exact copy of the local file, so it keeps the local
                    // password and needs no merge.
                    File.Copy(m_crntDbPath, m_syncDbPath, true);
                    if (!Directory.Exists(syncIconsDirPath))
                    {
                        Directory.CreateDirectory(syncIconsDirPath);
                    }
                    // Throws if the local Icons folder does not exist.
                    string[] crntIconPaths = Directory.GetFiles(crntIconsDirPath);
                    foreach (string crntIconPath in crntIconPaths)
                    {
                        File.Copy(crntIconPath, Path.Combine(syncIconsDirPath, Path.GetFileName(crntIconPath)), true);
                    }
                    result = SYNC_OK;
                }
                else
                {
                    throw new Exception("Internal Error: No sync DB from backup provided!");
                }
            }
            else
            {
                // normal synchronization operation
                string copySyncDbPath = null;
                string resultTempDbPath = null;
                try
                {
                    // Outside a backup restore the merge reads a temp copy, so the shared mirror
                    // is not opened while it is read.
                    copySyncDbPath = CreateSyncDbCopy();
                    string copySyncDbPwd;
                    string resultPwd = ComputeResultPassword(copySyncDbPath, out copySyncDbPwd);
                    // The result starts as a copy of the template, assumed to have an empty
                    // password, and is re-encrypted with the chosen password before the merge
                    // writes into it.
                    resultTempDbPath = CreateTempEmptyDb();
                    ChangeDbPassword(resultTempDbPath, string.Empty, resultPwd);
                    string syncIconsDirPath = Path.Combine(Path.GetDirectoryName(m_syncDbPath), ICONDIRNAME);
                    DBSync sync = new DBSync(m_crntDbPath, m_crntDbPwd, copySyncDbPath, copySyncDbPwd, syncIconsDirPath, resultTempDbPath, resultPwd);
                    bool dbChanged = sync.Sync();
                    if (dbChanged)
                    {
                        result = SYNC_OK;
                    }
                    // An unchanged merge with a clean local side leaves the mirror as it is; a
                    // differing mirror password always forces a rewrite so the mirror ends up on
                    // the result password.
                    if ((dbChanged && m_isLocalDirty) || (copySyncDbPwd != resultPwd))
                    {
                        // if the databases was successfully merged or 
                        // if sync DB has different password than local one, then a fresh and valid
                        // copy of the sync DB with the password changed must be saved 
                        // in the mirror path
                        DeleteFileInTimeout(m_syncDbPath);
                        File.Copy(resultTempDbPath, m_syncDbPath, true);

                        // Icons are read from the Icons folder next to the temp result file, which
                        // is in the temp folder.
                        string resultTempIconsDirPath = Path.Combine(Path.GetDirectoryName(resultTempDbPath), ICONDIRNAME);
                        string[] resultIconPaths = Directory.GetFiles(resultTempIconsDirPath);
                        foreach (string resultIconPath in resultIconPaths)
                        {
                            File.Copy(resultIconPath, Path.Combine(syncIconsDirPath, Path.GetFileName(resultIconPath)), true);
                        }
                    }
                    // The local copy is replaced when data changed or when the user chose a new
                    // password at the prompt.
                    if (dbChanged || (m_crntDbPwd != resultPwd))
                    {
                        // save a fresh and valid copy of the merged database in the local path
                        DeleteFileInTimeout(m_crntDbPath);
                        File.Copy(resultTempDbPath, m_crntDbPath, true);

                        string crntIconsDirPath = Path.Combine(Path.GetDirectoryName(m_crntDbPath), ICONDIRNAME);
                        string resultTempIconsDirPath = Path.Combine(Path.GetDirectoryName(resultTempDbPath), ICONDIRNAME);
                        string[] resultIconPaths = Directory.GetFiles(resultTempIconsDirPath);
                        foreach (string resultIconPath in resultIconPaths)
                        {
                            File.Copy(resultIconPath, Path.Combine(crntIconsDirPath, Path.GetFileName(resultIconPath)), true);
                        }
                    }
                    // For example, if the user enters the mirror password at a manual sync prompt,
                    // the local DB is re-encrypted with it, result becomes 1|2 = 3, and the new
                    // password is passed to SetToken.
                    if (m_crntDbPwd != resultPwd)
                    {
                        result |= SYNC_OK_PWD_CHANGED;
                        if(m_isManualSync)
                        {
                            SetToken(resultPwd);
                        }
                    }
                }
                finally
                {
                    // clean up
                    if (resultTempDbPath != null)
                    {
                        if (File.Exists(resultTempDbPath))
                        {
                            File.Delete(resultTempDbPath);
                        }
                        string resultTempIconsDir = Path.Combine(Path.GetDirectoryName(resultTempDbPath), ICONDIRNAME);
                        if (Directory.Exists(resultTempIconsDir))
                        {
                            Directory.Delete(resultTempIconsDir, true);
                        }
                    }

                    if (copySyncDbPath != null)
                    {
                        if (File.Exists(copySyncDbPath))
                        {
                            File.Delete(copySyncDbPath);
                        }
                        string copyTempIconsDir = Path.Combine(Path.GetDirectoryName(copySyncDbPath), ICONDIRNAME);
                        if (Directory.Exists(copyTempIconsDir))
                        {
                            Directory.Delete(copyTempIconsDir, true);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the password the merged DB will use and gives back, through copySyncPwd, the one
        /// that opens the sync copy. Known candidates are tried in order: given sync password,
        /// empty, local password; the user is asked only if all fail.
        /// </summary>
        private string ComputeResultPassword(string copySyncDb, out string copySyncPwd)
        {
            // check for a valid password
            if ((m_syncDbPwd != null) && (TryPassword(copySyncDb, m_syncDbPwd)))
            {
                copySyncPwd = m_syncDbPwd;
                return m_crntDbPwd;
            }
            else if (TryPassword(copySyncDb, string.Empty))
            {
                copySyncPwd = string.Empty;
                return m_crntDbPwd;
            }
            else if (TryPassword(copySyncDb, m_crntDbPwd))
            {
                copySyncPwd = m_crntDbPwd;
                return m_crntDbPwd;
            }
            else
            {
                AskSyncPwdFrom form = new AskSyncPwdFrom(copySyncDb, m_isManualSync);
                DialogResult dr = form.ShowDialog();
                if (dr != DialogResult.Cancel)
                {
                    copySyncPwd = form.Password;
                    // A backup restore keeps the local password; otherwise the mirror password
                    // entered by the user becomes the password for both copies.
                    if (m_isBackupSync)
                    {
                        return m_crntDbPwd;
                    }
                    else
                    {
                        return copySyncPwd;
                    }
                }
                else
                {
                    // Cancelling leaves the password unknown, so the whole sync stops.
                    throw new UserCancelException();
                }
            }
        }

        /// <summary>
        /// Backup restores return the backup path itself, with no copy, so cleanup deletes that
        /// file.
        /// </summary>
        private string CreateSyncDbCopy()
        {
            if (!m_isBackupSync)
            {
                string syncDbCopyFileName = Path.GetRandomFileName();
                string syncDbCopyPath = Path.Combine(Path.GetTempPath(), syncDbCopyFileName);
                File.Copy(m_syncDbPath, syncDbCopyPath, true);
                return syncDbCopyPath;
            }
            else
            {
                return m_syncDbPath;
            }
        }

        private string CreateTempEmptyDb()
        {
            string tempFileName = Path.GetRandomFileName();
            string tempFilePath = Path.Combine(Path.GetTempPath(), tempFileName);
            File.Copy(m_templateDbPath, tempFilePath, true);
            return tempFilePath;
        }

        /// <summary>
        /// Any SqlCeException counts as a wrong password, including a corrupt or locked file.
        /// </summary>
        private bool TryPassword(string dbPath, string password)
        {
            bool success;
            try
            {
                // Quotes in the password or path would break this connection string.
                string connStr = String.Format("Persist Security Info=False; Data Source = \"{0}\"; Password = \"{1}\"; Encrypt = TRUE;",
                    dbPath, password);
                SqlCeConnection conn = new SqlCeConnection(connStr);
                conn.Open();
                conn.Close();
                success = true;
            }
            catch (SqlCeException)
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// All input arrives through environment variables; the current and sync paths and the
        /// current password are required, while the sync password may be absent.
        /// </summary>
        private void ExtractStartupParameters()
        {
            m_crntDbPath = Environment.GetEnvironmentVariable(CURRENT_DB_PATH_ENV_VAR_NAME);
            m_syncDbPath = Environment.GetEnvironmentVariable(SYNC_DB_PATH_ENV_VAR_NAME);
            m_crntDbPwd = Environment.GetEnvironmentVariable(CURRENT_DB_PASSWORD_ENV_VAR_NAME);
            m_syncDbPwd = Environment.GetEnvironmentVariable(SYNC_DB_PASSWORD_ENV_VAR_NAME);
            m_templateDbPath = Environment.GetEnvironmentVariable(TEMPLATE_DB_ENV_VAR_NAME);
            if (m_templateDbPath == null)
            {
                // default is the \WR.sdf in the same folder as the executable
                System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                string locationOfExecAssm = executingAssembly.Location;
                m_templateDbPath = Path.Combine(Path.GetDirectoryName(locationOfExecAssm), STORAGENAME);
            }
            if ((m_crntDbPath == null) || (m_syncDbPath == null) || (m_crntDbPwd == null) || (m_templateDbPath == null))
            {
                throw new Exception("Internal Error: Invalid start-up parameter values!");
            }

            // Flags are true for any value except "0"; missing means false, except is_local_dirty,
            // which defaults to true.
            string isManualSyncStr = Environment.GetEnvironmentVariable(IS_MANUAL_SYNC_ENV_VAR_NAME);
            if (isManualSyncStr == null)
            {
                m_isManualSync = false;
            }
            else if (isManualSyncStr == "0")
            {
                m_isManualSync = false;
            }
            else
            {
                m_isManualSync = true;
            }

            string isBackupSyncStr = Environment.GetEnvironmentVariable(IS_BACKUP_SYNC_ENV_VAR_NAME);
            if (isBackupSyncStr == null)
            {
                m_isBackupSync = false;
            }
            else if (isBackupSyncStr == "0")
            {
                m_isBackupSync = false;
            }
            else
            {
                m_isBackupSync = true;
            }

            string isLocalDirtyStr = Environment.GetEnvironmentVariable(IS_LOCAL_DIRTY_ENV_VAR_NAME);
            if (isLocalDirtyStr == null)
            {
                m_isLocalDirty = true;
            }
            else if (isLocalDirtyStr == "0")
            {
                m_isLocalDirty = false;
            }
            else
            {
                m_isLocalDirty = true;
            }
        }

        /// <summary>
        /// Up to 10 retries one second apart, 11 attempts in all; after that the last exception is
        /// rethrown.
        /// </summary>
        private void DeleteFileInTimeout(string fileFullPath)
        {
            int attempts = 0;
            int maxAttempts = 10;
            int msInterval = 1000;

            while (true)
            {
                try
                {
                    File.Delete(fileFullPath);
                }
                catch (Exception)
                {
                    if (attempts < maxAttempts)
                    {
                        ++attempts;
                        Thread.Sleep(msInterval);
                    }
                    else
                    {
                        throw;
                    }
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// SQL Server Compact changes a password only through Compact, which rewrites the file with
        /// the new connection settings; an empty Data Source compacts in place.
        /// </summary>
        private void ChangeDbPassword(string dbFilePath, string oldPwd, string newPwd)
        {
            // Create a connection string
            string connStr = String.Format("Data Source='{0}'; Password=\"{1}\"; Encrypt = TRUE;",
                dbFilePath, oldPwd);

            // Create a connection string to create a new db
            string newConnStr = String.Format("Data Source=; Password=\"{0}\"", newPwd);

            // Open the database
            using (SqlCeEngine engine = new SqlCeEngine(connStr))
            {
                //Compact the database change the password in the process
                engine.Compact(newConnStr);
            }
        }
    }
}
