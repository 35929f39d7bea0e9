/*
 * Creates shortcuts that reopen a stored task or category from several per-user folders. For the
 * Favorites location, the Create*Shortcut methods hand off to the *InFavorites methods. Those
 * write .url files into folders under a fixed subfolder of Favorites, and each file points at a
 * custom URL scheme that carries the id and name. For every other location, CreateWRSFile writes a
 * small XML file beside the database, and a .lnk at the path from GetShortcutPath points at it.
 * Names are made file-safe by replacing the characters Windows forbids in file names with a space.
 * Each method reports success as a bool with any message in its out parameter and stops at the
 * first failure.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using EldaFen;
using BelveMex;

namespace ShortcutTools
{
/// <summary>
/// Every member that does work is static, so no instance is needed.
/// </summary>
public class ShortcutMgr
	{
		public ShortcutMgr() {}

        // create task shortcuts in favorites folder 
        public static bool CreateTaskShortcutsInFavorites(int nTaskId, string strTaskName, string strIcon, out string strErr)
        {
            // get tags assigned for task
            strErr = string.Empty;
            EldaFen.DataSetCategoriesTask dstags = DBStaticMbr.dbinterface.GetCategoriesForTaskID(nTaskId);
            // A null data set is the only failure reported before any folder is created.
            if (dstags == null)
            {
                strErr = string.Format("Cannot get tags for taskID {0}", nTaskId);
                return false;
            }

            // create web replay folder under favorites if it doesn't exist            
            string strWebReplayFolder = System.Environment.GetFolderPath(
                System.Environment.SpecialFolder.Favorites);
            strWebReplayFolder = System.IO.Path.Combine(strWebReplayFolder, "Web Replay");
            if( !System.IO.Directory.Exists( strWebReplayFolder ))
            {
                System.IO.Directory.CreateDirectory(strWebReplayFolder);
            }

            // Matches \ / : * ? " < > |, the characters Windows does not allow in file names. Each
            // match becomes one space, so "a/b:c" becomes "a b c".
            Regex myRegex = new Regex( "[\\\\/:*?\"<>|]" );

            // A task tagged "A" and "B" gets one .url file in the A folder and one in the B
            // folder. A task with no tags returns true after creating only the parent folder.
            foreach(EldaFen.DataSetCategoriesTask.CategoriesRow myRow in dstags.Categories.Rows)
            {
                if( myRow!=null && !myRow.IsCategoryNameNull() )
                {
                    // sanitize folder name again, like when creating shortcuts
                    string strCategoryName = myRow.CategoryName;
                    // Tag names come straight from the database, so they are made file-safe here
                    // before they become folder names.
                    strCategoryName = myRegex.Replace( strCategoryName, " " );

                    string strCategFolder = System.IO.Path.Combine(strWebReplayFolder, strCategoryName);
                    if( !System.IO.Directory.Exists( strCategFolder ) )
                    {
                        System.IO.Directory.CreateDirectory(strCategFolder);
                    }

                    string strFileName = null;
                    // The task name becomes the file name unchanged, so it relies on the caller
                    // having already cleaned it, as CreateTaskShortcut does.
                    if( !CreateUrlFile(nTaskId, strTaskName, false, strIcon, strCategFolder, out strFileName) )
                    {
                        strErr = string.Format( "Cannot create file {0}", strFileName);
                        // Files already written for earlier tags stay in place when a later one
                        // fails.
                        return false;
                    }
                }
            }
            return true;
        }

        // create category shortcut in favorites folder
        public static bool CreateCategoryShortcutsInFavorites(int nCategId, string strCategName, string strIcon, out string strErr)
        {
            // get tasks of a category
            strErr = string.Empty;
            EldaFen.DataSetObjects tasks = DBStaticMbr.dbinterface.GetTasks1(nCategId);
            if(tasks==null)
            {
                strErr = string.Format("Cannot get tags for CategoryID {0}", nCategId);
                return false;
            }

            string strWebReplayFolder = System.Environment.GetFolderPath(
                System.Environment.SpecialFolder.Favorites);
            strWebReplayFolder = System.IO.Path.Combine(strWebReplayFolder, "Web Replay");
            if (!System.IO.Directory.Exists(strWebReplayFolder))
            {
                System.IO.Directory.CreateDirectory(strWebReplayFolder);
            }

            // create category folder under favorites->web replay
            string strCategoryFolder = System.IO.Path.Combine(strWebReplayFolder, strCategName);
            // strCategName is used as a folder name as it stands, relying on
            // CreateCategoryShortcut to have cleaned it.
            if( !System.IO.Directory.Exists( strCategoryFolder ))
            {
                System.IO.Directory.CreateDirectory(strCategoryFolder);
            }

            // create tasks shortcuts in category folder
            Regex myRegex = new Regex( "[\\\\/:*?\"<>|]");
            // Holds the previous row's id so that consecutive rows for the same task yield one
            // file. Ids 5, 5, 7 give files for 5 and 7; only adjacent repeats are skipped.
            int nTaskId = -1;
            foreach(EldaFen.DataSetObjects.ObjectsRow taskrow in tasks.Objects.Rows)
            {
                if( taskrow!=null && !taskrow.IsObjectNameNull() && nTaskId!=taskrow.ObjectID)
                {
                    nTaskId = taskrow.ObjectID;

                    String strFileName = null;
                    String strTaskName = (taskrow.IsObjectNameNull() ? string.Empty : taskrow.ObjectName );
                    strTaskName = myRegex.Replace( strTaskName, " " );
                    // Files go straight into the category folder, and isCateg is false, so each
                    // URL names a task, not the category.
                    if (!CreateUrlFile(taskrow.ObjectID, strTaskName, false, strIcon, strCategoryFolder, out strFileName) )
                    {
                        strErr = string.Format("Cannot create file {0}", strFileName);
                        return false;
                    }
                }
            }

            return true;
        }
        
        public static bool CreateTaskShortcut(int nTaskId,
            string strTaskName,
            string strIcon,
            E_SHORTCUT_LOCATION enLocation,
            out string strErr)
        {
            // Replace illegal character in the task name with a space, to grant we can properly create the filename
            // which is the same as the task name
            Regex myRegex = new Regex( "[\\\\/:*?\"<>|]");
            // Cleaning here covers both branches, so the Favorites path also receives the cleaned
            // name.
            strTaskName = myRegex.Replace( strTaskName, " " );

            // create shortcut(s) under favorites + tag folders
            if( enLocation == E_SHORTCUT_LOCATION.E_LOCATION_FAVORITES )
            {
                // That method sets strErr itself, so its result is returned directly.
                return CreateTaskShortcutsInFavorites( nTaskId, strTaskName, strIcon, out strErr );
            }

            strErr = string.Empty;

            // create the file
            string strWRSFile = null;

            // On failure strWRSFile still holds the intended path, which goes into the message.
            if (!CreateWRSFile(nTaskId, strTaskName, "TASK", out strWRSFile))
            {
                strErr = string.Format("Cannot create file {0}", strWRSFile);
                return false;
            }
	
            // create the shortcut
            ShellShortcut oShortcut = new ShellShortcut(GetShortcutPath(strTaskName, enLocation));
            oShortcut.Path = strWRSFile;
            oShortcut.IconPath = strIcon;
            try {
                // Any exception from saving is caught and its message returned through strErr
                // instead of being thrown.
                oShortcut.Save();
            } catch (Exception ex) {
                strErr = ex.Message;
                return false;
            }

            return true;
        }

        public static bool CreateCategoryShortcut(int nCategoryId,
            string strCategoryName,
            string strIcon,
            E_SHORTCUT_LOCATION enLocation,
            out string strErr)
        {
            // Replace illegal character in the category name with a space, to grant we can properly create the filename
            // which is the same as the category name
            Regex myRegex = new Regex( "[\\\\/:*?\"<>|]");
            strCategoryName = myRegex.Replace( strCategoryName, " " );

            // create shortcuts under favorites + category folder
            if( enLocation == E_SHORTCUT_LOCATION.E_LOCATION_FAVORITES )
            {
                return CreateCategoryShortcutsInFavorites( nCategoryId, strCategoryName, strIcon, out strErr );
            }

            strErr = string.Empty;

            // create the file
			string strWRSFile = null;

            // Same as the task case, except the XML element is named CATEGORY, which records which
            // kind of id the file holds.
            if( !CreateWRSFile( nCategoryId, strCategoryName, "CATEGORY", out strWRSFile ) )
            {
                strErr = string.Format( "Cannot create file {0}", strWRSFile);
                return false;
            }
	
            // create the shortcut
            ShellShortcut oShortcut = new ShellShortcut(GetShortcutPath(strCategoryName, enLocation));
            oShortcut.Path = strWRSFile;
            oShortcut.IconPath = strIcon;
            try {
                oShortcut.Save();
            } catch (Exception ex) {
                strErr = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes into the database's directory a file named strName with a .wrs extension. For nId
        /// 12, strName "Foo" and szNodeName "TASK", it contains &lt;SHORTCUT&gt;&lt;TASK ID="12"
        /// NAME="Foo"/&gt;&lt;/SHORTCUT&gt;. strWRSFile is set before the try, so callers can name
        /// the file even when saving fails. An existing file of the same name is overwritten.
        /// </summary>
        protected static bool CreateWRSFile(int nId, string strName, string szNodeName, out string strWRSFile)
        {
            string dir = Path.GetDirectoryName(DBStatus.DatabasePath);
            string file = string.Format("{0}.{1}", strName, "wrs");
            strWRSFile = Path.Combine(dir, file);
            try 
            {
                XmlDocument oSCDoc = new XmlDocument();
                XmlElement theDocElt = oSCDoc.CreateElement( "SHORTCUT" );
                oSCDoc.AppendChild( theDocElt );

                XmlElement oTaskElt = oSCDoc.CreateElement( szNodeName );
                theDocElt.AppendChild( oTaskElt );

                oTaskElt.SetAttribute( "ID", nId.ToString() );
                oTaskElt.SetAttribute( "NAME", strName );

                oSCDoc.Save(strWRSFile);
            } 
            catch(Exception)
            {
                return false;
            }
            return true;
        }

        // create shortcut .url file
        protected static bool CreateUrlFile(int nId, string sName, bool isCateg, string sIconFile, string sFolder, out string sUrlFile)
        {
            // isCateg only selects the word after the scheme in the URL; the folder and file name
            // do not depend on it.
            string typestr = isCateg? "tag": "task";
            string sFileName = sName + ".url";
            sUrlFile = Path.Combine(sFolder, sFileName);
            try
            {                
                // For nId 12, sName "Foo" and a task, this gives webreplay:task?id=12&name=Foo,
                // with the name inserted as it stands.
                string sUrl = string.Format("webreplay:{0}?id={1}&name={2}", typestr, nId, sName);
                // The [InternetShortcut] section with URL, IconIndex and IconFile keys is the
                // layout Windows reads from a .url file. IconIndex 0 picks the first icon in
                // IconFile.
                string strText = string.Format(
                    "[InternetShortcut]\r\nURL={0}\r\nIconIndex=0\r\nIconFile={1}",
                    sUrl,
                    sIconFile);

                // save into .url file
                File.WriteAllText(sUrlFile, strText);
            }
            catch(Exception)
            {
                // Any write error, such as a missing folder, yields false, and sUrlFile still
                // names the attempted path.
                return false;
            }
            return true;        
        }

        /// <summary>
        /// Maps a location to its folder, creates that folder when needed, and returns the full
        /// path of strName plus .lnk inside it.
        /// </summary>
        protected static string GetShortcutPath(string strName, E_SHORTCUT_LOCATION enLocation)
        {
            string strFolder = String.Empty;
            switch(enLocation)
            {
                // favorites -> web replay folder
                case E_SHORTCUT_LOCATION.E_LOCATION_FAVORITES:
                    strFolder = System.Environment.GetFolderPath(
                                    System.Environment.SpecialFolder.Favorites	);
                    strFolder = System.IO.Path.Combine(strFolder, "Web Replay");
                    break;
                case E_SHORTCUT_LOCATION.E_LOCATION_LINKS:
                    // Used when the registry holds no override.
                    string strLinksFolderName = "Links";
                    strFolder = System.Environment.GetFolderPath(
                        System.Environment.SpecialFolder.Favorites);

                    // When the current user's toolbar key holds a LinksFolderName value, that
                    // value replaces the default folder name.
                    Microsoft.Win32.RegistryKey rToolbarReg = 
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Internet Explorer\\Toolbar");
                    if(rToolbarReg!=null)
                    {
                        object obj = rToolbarReg.GetValue("LinksFolderName");
                        if( obj!=null )
                        {
                            strLinksFolderName = obj.ToString();
                        }
                        rToolbarReg.Close();
                    }
                    strFolder = System.IO.Path.Combine( strFolder, strLinksFolderName);
                    break;
                case E_SHORTCUT_LOCATION.E_LOCATION_DESKTOP:
                    strFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                    break;
                case E_SHORTCUT_LOCATION.E_LOCATION_QUICK_LAUNCH:
                    // The Quick Launch folder sits under the roaming application data folder.
                    strFolder = System.Environment.GetFolderPath(
                                    System.Environment.SpecialFolder.ApplicationData);
                    strFolder = System.IO.Path.Combine(strFolder, 
                                                        "Microsoft\\Internet Explorer\\Quick Launch");
                    break;
                case E_SHORTCUT_LOCATION.E_LOCATION_WR_TOOLBAR:
                    // The toolbar location, and any value not listed, leaves strFolder empty, so
                    // the result is just "name.lnk" with no folder.
                    break;
            }

            // create folder if it doesn't already exists; the toolbar location has none
            if (strFolder.Length > 0 && !System.IO.Directory.Exists(strFolder))
            {
                System.IO.Directory.CreateDirectory(strFolder);
            }

            string strShortCutFilename = string.Format("{0}.{1}", strName, "lnk");
            return System.IO.Path.Combine(strFolder, strShortCutFilename);
        }
   }
}
