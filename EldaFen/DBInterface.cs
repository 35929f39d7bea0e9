/*
 * Wraps one SQL Server Compact connection and gives the rest of the program its reads and writes
 * for categories, logins and their sites, tasks and bookmarks, safe notes, trusted sites,
 * exclusions, profiles with their section and token instances, and a small settings table. Most
 * reads use data adapters built in InitializeComponent. Their base SELECT text gets a WHERE or
 * ORDER BY suffix, or has its "?" replaced with a number, and is put back in a finally block.
 * Writes go through one shared command and the InsertItem, UpdateItem and DeleteItem helpers,
 * which build SQL text with single quotes doubled and raise a native sync dirty flag after each
 * success. Multi-step deletes and the bulk imports begin transactions on the connection and keep
 * them in DBStaticMbr.transaction, committing only when every step returned true. OpenDatabase
 * sets the connection string that every command and adapter in the class runs against.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data.SqlServerCe;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Globalization;
using System.Runtime.InteropServices;
using ImportDelicious;

namespace EldaFen
{
	/// <summary>
	/// Summary description for DBInterface.
	/// </summary>
	public class DBInterface : System.ComponentModel.Component
	{        
		#region Class Variables
		
		/// <summary>
		/// Every command and adapter created in InitializeComponent points at this one connection,
		/// so the new connection string that OpenDatabase assigns redirects all of them at once.
		/// Transactions begun on it are the ones the write helpers attach to the shared command.
		/// </summary>
		private System.Data.SqlServerCe.SqlCeConnection sqlceConnectionStorage;
		private System.Data.SqlServerCe.SqlCeDataAdapter sqlceDataAdapterCategoriesIcons;
		private System.Data.SqlServerCe.SqlCeCommand sqlceSelectCommandCategoryIcons;
		/// <summary>
		/// This single command object is shared by almost every method. Each caller overwrites
		/// CommandText and usually Transaction, so none of its state survives from one call to the
		/// next.
		/// </summary>
		private System.Data.SqlServerCe.SqlCeCommand sqlceCommand;
		/// <summary>
		/// This is also the select command of sqlceDataAdapterTaskID. DeleteLogin and
		/// GetTasksWithOneCategory replace its text and Transaction through that adapter, and they
		/// restore only the text, so the Transaction they set stays on it.
		/// </summary>
		public System.Data.SqlServerCe.SqlCeCommand sqlceSelectCommand;
		private System.Data.SqlServerCe.SqlCeDataAdapter sqlceDataAdapterTaskID;
		private System.Data.SqlServerCe.SqlCeDataAdapter sqlceDataAdapterLogins;
		private System.Data.SqlServerCe.SqlCeDataAdapter sqlceDataAdapterCategories;
		public System.Data.SqlServerCe.SqlCeCommand sqlceSelectCommandCategories;
		private System.Data.SqlServerCe.SqlCeDataAdapter sqlceDataAdapterExclusions;
		private System.Data.SqlServerCe.SqlCeCommand sqlceSelectCommandExclusions;
		private System.Data.SqlServerCe.SqlCeDataAdapter sqlceDataAdapterSafeNotes;
		private System.Data.SqlServerCe.SqlCeCommand sqlceSelectCommand3;
		private System.Data.SqlServerCe.SqlCeCommand sqlceSelectCommand5;
		private System.Data.SqlServerCe.SqlCeDataAdapter sqlceDataAdapterTrustedSites;
		private System.Data.SqlServerCe.SqlCeCommand sqlceSelectCommand6;
		/// <summary>
		/// SearchLoginTable replaces this adapter's whole query rather than adding a suffix. The
		/// mapping renames LoginName and LoginID to ObjectName and ObjectID, so login results land
		/// in the same Objects shape as task results.
		/// </summary>
		private System.Data.SqlServerCe.SqlCeDataAdapter sqlceDataAdapterSearchLogins;
		private System.Data.SqlServerCe.SqlCeCommand oleDbSelectCommand7;
		/// <summary>
		/// SearchTaskTable also replaces the whole query. Its mapping turns TaskName and TaskID
		/// into ObjectName and ObjectID for the shared Objects table.
		/// </summary>
		private System.Data.SqlServerCe.SqlCeDataAdapter oleDbDataAdapterSearchTasks;
		private System.Data.SqlServerCe.SqlCeCommand oleDbSelectCommand8;
		private System.Data.SqlServerCe.SqlCeDataAdapter oleDbDataAdapterCategoriesTask;
		private System.Data.SqlServerCe.SqlCeCommand oleDbSelectCommand9;
		private System.Data.SqlServerCe.SqlCeDataAdapter oleDbDataAdapterCategoriesLogin;
		private System.Data.SqlServerCe.SqlCeCommand oleDbSelectCommand10;
		private System.Data.SqlServerCe.SqlCeCommand oleDbSelectCommand4;
		/// <summary>
		/// DeleteLogin writes a login-specific select into this adapter on every call and does not
		/// restore it. Each call builds the full text again, so text left over from an earlier call
		/// is never reused.
		/// </summary>
		private System.Data.SqlServerCe.SqlCeDataAdapter oleDbDataAdapterLoginSitesID;
		private System.Data.SqlServerCe.SqlCeCommand oleDbSelectCommand12;
		private System.Data.SqlServerCe.SqlCeDataAdapter oleDbDataAdapterPasswordHistory;
		private System.Data.SqlServerCe.SqlCeCommand oleDbSelectCommand13;
		private System.Data.SqlServerCe.SqlCeDataAdapter oleDbDataAdapterLogins2;
		private System.Data.SqlServerCe.SqlCeCommand oleDbSelectCommand14;
		private System.Data.SqlServerCe.SqlCeDataAdapter oleDbDataAdapterTasks;
		private System.Data.SqlServerCe.SqlCeCommand oleDbSelectCommand1;
		/// <summary>
		/// Both GetCategories overloads share this adapter. Each appends its own WHERE clause to
		/// the stored text and puts the base text back afterwards, so the stored text never
		/// contains a WHERE between calls.
		/// </summary>
		private System.Data.SqlServerCe.SqlCeDataAdapter oleDbDataAdapterCategoriesCount;
		private System.Data.SqlServerCe.SqlCeCommand oleDbSelectCommand2;
		/// <summary>
		/// Its query holds one "?" where the category id goes. GetLogins1 substitutes the number as
		/// text, runs the fill and restores the text so that the "?" is there again for the next
		/// call.
		/// </summary>
		private System.Data.SqlServerCe.SqlCeDataAdapter oleDbDataAdapterLogins1;
		private System.Data.SqlServerCe.SqlCeCommand oleDbSelectCommand11;
		/// <summary>
		/// Shared by GetTasks1 and GetBookmarks1, which differ only in whether Flags must equal or
		/// differ from BOOKMARK. Both depend on the stored text being restored to its "?" form
		/// after every fill.
		/// </summary>
		private System.Data.SqlServerCe.SqlCeDataAdapter oleDbDataAdapterTasks1;
		private System.Data.SqlServerCe.SqlCeCommand oleDbSelectCommand15;
		private System.Data.SqlServerCe.SqlCeDataAdapter oleDbDataAdapterSafeNotes1;
		private System.Data.SqlServerCe.SqlCeCommand oleDbSelectCommand16;
		private System.Data.SqlServerCe.SqlCeDataAdapter oleDbDataAdapterLoginID;
		private System.Data.SqlServerCe.SqlCeCommand oleDbSelectCommand17;
		private System.Data.SqlServerCe.SqlCeCommand oleDbInsertCommand2;
		private System.Data.SqlServerCe.SqlCeCommand oleDbUpdateCommand2;
		private System.Data.SqlServerCe.SqlCeDataAdapter oleDbDataAdapterSafeNoteID;
		private System.Data.SqlServerCe.SqlCeCommand oleDbInsertCommand3;
		private System.Data.SqlServerCe.SqlCeCommand oleDbUpdateCommand3;
		private System.Data.SqlServerCe.SqlCeCommand oleDbDeleteCommand2;
		private System.Data.SqlServerCe.SqlCeCommand oleDbSelectCommand18;
		/// <summary>
		/// The query aliases Profiles as p, so GetProfiles(int) has to filter through p. rather
		/// than through the table name.
		/// </summary>
		private System.Data.SqlServerCe.SqlCeDataAdapter oleDbDataAdapterProfiles;
		private System.Data.SqlServerCe.SqlCeCommand oleDbSelectCommand19;
		/// <summary>
		/// The query's "?" is the profile id. GetSections substitutes it and restores the stored
		/// text afterwards.
		/// </summary>
		private System.Data.SqlServerCe.SqlCeDataAdapter oleDbDataAdapterSections;
		private System.Data.SqlServerCe.SqlCeCommand oleDbSelectCommand20;
		/// <summary>
		/// The "?" sits inside the TokenInst join condition and takes a section instance id. Only
		/// tokens that have a TokenInst row for that instance come back.
		/// </summary>
		private System.Data.SqlServerCe.SqlCeDataAdapter oleDbDataAdapterTokens;
		private System.Data.SqlServerCe.SqlCeCommand oleDbSelectCommand21;
		/// <summary>
		/// The "?" takes a profile id. The join through Profiles.CountryID selects the section
		/// definitions of that profile's country.
		/// </summary>
		private System.Data.SqlServerCe.SqlCeDataAdapter oleDbDataAdapterSectionsDef;
		private System.Data.SqlServerCe.SqlCeCommand oleDbSelectCommand22;
		private System.Data.SqlServerCe.SqlCeDataAdapter oleDbDataAdapterCountries;
		/// <summary>
		/// The designer container. Dispose releases it when it is not null.
		/// </summary>
		private System.ComponentModel.Container components;
		#endregion
		
		#region DllImports
		/// <summary>
		/// TryPassword calls this only when IsUpgradeNeeded matched the file header. It does not
		/// read the returned bool, and the test open that follows decides whether TryPassword
		/// succeeds.
		/// </summary>
		[DllImport("wrdb.dll", CallingConvention=CallingConvention.Winapi, CharSet=CharSet.Unicode, EntryPoint="UpgradeDatabaseFileTo35")]
		private static extern bool UpgradeDatabaseFileTo35(string sDbFilePath, string sDbPwd);
		/// <summary>
		/// Takes no arguments. The write helpers call it after each successful statement, and the
		/// import methods call it once, after all their commits.
		/// </summary>
		[DllImport("wrdb.dll", CallingConvention=System.Runtime.InteropServices.CallingConvention.Winapi, EntryPoint="SetCrntDbSyncDirtyFlag")]
		private static extern bool SetCrntDbSyncDirtyFlag();
		#endregion
		
		#region Construction
        
		/// <summary>
		/// Adding the component to the container first means that disposing the container also
		/// disposes this component. The commands and adapters are then built by
		/// InitializeComponent.
		/// </summary>
		public DBInterface(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
		}

		/// <summary>
		/// Used when no container owns the component. All commands and adapters are still created
		/// before any other member can run.
		/// </summary>
		public DBInterface()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Only components is released here. Closing the shared connection is done through
		/// CloseDatabase.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DBInterface));
            this.sqlceConnectionStorage = new System.Data.SqlServerCe.SqlCeConnection();
            this.oleDbSelectCommand4 = new System.Data.SqlServerCe.SqlCeCommand();
            this.sqlceDataAdapterCategoriesIcons = new System.Data.SqlServerCe.SqlCeDataAdapter();
            this.sqlceSelectCommandCategoryIcons = new System.Data.SqlServerCe.SqlCeCommand();
            this.sqlceCommand = new System.Data.SqlServerCe.SqlCeCommand();
            this.sqlceSelectCommand = new System.Data.SqlServerCe.SqlCeCommand();
            this.sqlceDataAdapterTaskID = new System.Data.SqlServerCe.SqlCeDataAdapter();
            this.sqlceDataAdapterLogins = new System.Data.SqlServerCe.SqlCeDataAdapter();
            this.oleDbDataAdapterTasks = new System.Data.SqlServerCe.SqlCeDataAdapter();
            this.sqlceSelectCommand5 = new System.Data.SqlServerCe.SqlCeCommand();
            this.sqlceDataAdapterCategories = new System.Data.SqlServerCe.SqlCeDataAdapter();
            this.sqlceSelectCommandCategories = new System.Data.SqlServerCe.SqlCeCommand();
            this.sqlceDataAdapterExclusions = new System.Data.SqlServerCe.SqlCeDataAdapter();
            this.sqlceSelectCommandExclusions = new System.Data.SqlServerCe.SqlCeCommand();
            this.sqlceDataAdapterSafeNotes = new System.Data.SqlServerCe.SqlCeDataAdapter();
            this.sqlceSelectCommand3 = new System.Data.SqlServerCe.SqlCeCommand();
            this.sqlceDataAdapterTrustedSites = new System.Data.SqlServerCe.SqlCeDataAdapter();
            this.sqlceSelectCommand6 = new System.Data.SqlServerCe.SqlCeCommand();
            this.sqlceDataAdapterSearchLogins = new System.Data.SqlServerCe.SqlCeDataAdapter();
            this.oleDbSelectCommand7 = new System.Data.SqlServerCe.SqlCeCommand();
            this.oleDbDataAdapterSearchTasks = new System.Data.SqlServerCe.SqlCeDataAdapter();
            this.oleDbSelectCommand8 = new System.Data.SqlServerCe.SqlCeCommand();
            this.oleDbDataAdapterCategoriesTask = new System.Data.SqlServerCe.SqlCeDataAdapter();
            this.oleDbSelectCommand9 = new System.Data.SqlServerCe.SqlCeCommand();
            this.oleDbDataAdapterCategoriesLogin = new System.Data.SqlServerCe.SqlCeDataAdapter();
            this.oleDbSelectCommand10 = new System.Data.SqlServerCe.SqlCeCommand();
            this.oleDbDataAdapterLoginSitesID = new System.Data.SqlServerCe.SqlCeDataAdapter();
            this.oleDbSelectCommand12 = new System.Data.SqlServerCe.SqlCeCommand();
            this.oleDbDataAdapterPasswordHistory = new System.Data.SqlServerCe.SqlCeDataAdapter();
            this.oleDbSelectCommand13 = new System.Data.SqlServerCe.SqlCeCommand();
            this.oleDbDataAdapterLogins2 = new System.Data.SqlServerCe.SqlCeDataAdapter();
            this.oleDbSelectCommand14 = new System.Data.SqlServerCe.SqlCeCommand();
            this.oleDbSelectCommand1 = new System.Data.SqlServerCe.SqlCeCommand();
            this.oleDbDataAdapterCategoriesCount = new System.Data.SqlServerCe.SqlCeDataAdapter();
            this.oleDbSelectCommand2 = new System.Data.SqlServerCe.SqlCeCommand();
            this.oleDbDataAdapterLogins1 = new System.Data.SqlServerCe.SqlCeDataAdapter();
            this.oleDbSelectCommand11 = new System.Data.SqlServerCe.SqlCeCommand();
            this.oleDbDataAdapterTasks1 = new System.Data.SqlServerCe.SqlCeDataAdapter();
            this.oleDbSelectCommand15 = new System.Data.SqlServerCe.SqlCeCommand();
            this.oleDbDataAdapterSafeNotes1 = new System.Data.SqlServerCe.SqlCeDataAdapter();
            this.oleDbSelectCommand16 = new System.Data.SqlServerCe.SqlCeCommand();
            this.oleDbDataAdapterLoginID = new System.Data.SqlServerCe.SqlCeDataAdapter();
            this.oleDbSelectCommand17 = new System.Data.SqlServerCe.SqlCeCommand();
            this.oleDbInsertCommand2 = new System.Data.SqlServerCe.SqlCeCommand();
            this.oleDbUpdateCommand2 = new System.Data.SqlServerCe.SqlCeCommand();
            this.oleDbDataAdapterSafeNoteID = new System.Data.SqlServerCe.SqlCeDataAdapter();
            this.oleDbInsertCommand3 = new System.Data.SqlServerCe.SqlCeCommand();
            this.oleDbUpdateCommand3 = new System.Data.SqlServerCe.SqlCeCommand();
            this.oleDbDeleteCommand2 = new System.Data.SqlServerCe.SqlCeCommand();
            this.oleDbSelectCommand18 = new System.Data.SqlServerCe.SqlCeCommand();
            this.oleDbDataAdapterProfiles = new System.Data.SqlServerCe.SqlCeDataAdapter();
            this.oleDbSelectCommand19 = new System.Data.SqlServerCe.SqlCeCommand();
            this.oleDbDataAdapterSections = new System.Data.SqlServerCe.SqlCeDataAdapter();
            this.oleDbSelectCommand20 = new System.Data.SqlServerCe.SqlCeCommand();
            this.oleDbDataAdapterTokens = new System.Data.SqlServerCe.SqlCeDataAdapter();
            this.oleDbSelectCommand21 = new System.Data.SqlServerCe.SqlCeCommand();
            this.oleDbDataAdapterSectionsDef = new System.Data.SqlServerCe.SqlCeDataAdapter();
            this.oleDbSelectCommand22 = new System.Data.SqlServerCe.SqlCeCommand();
            this.oleDbDataAdapterCountries = new System.Data.SqlServerCe.SqlCeDataAdapter();
            // 
            // sqlceConnectionStorage
            // 
            this.sqlceConnectionStorage.ConnectionString = "Persist Security Info=False; Data Source = WR.sdf; Password = \"\"; Encrypt = TRUE;";
            // 
            // oleDbSelectCommand4
            // 
            this.oleDbSelectCommand4.CommandText = "SELECT LoginSites.Site, Logins.ExpirationDate, Logins.LoginID, Logins.LoginName, " +
                "Icons.IconID, Icons.IconName, Logins.UserName1, Logins.UserName2, Categories.Cat" +
                "egoryName, Logins.Password1, Logins.Password2 FROM Logins INNER JOIN Icons ON Lo" +
                "gins.IconID = Icons.IconID INNER JOIN CategoryLogin on CategoryLogin.LoginID = L" +
                "ogins.LoginID INNER JOIN Categories ON CategoryLogin.CategoryID = Categories.Cat" +
                "egoryID INNER JOIN LoginSites ON Logins.LoginID = LoginSites.LoginID";
            this.oleDbSelectCommand4.Connection = this.sqlceConnectionStorage;
            // 
            // sqlceDataAdapterCategoriesIcons
            // 
            this.sqlceDataAdapterCategoriesIcons.SelectCommand = this.sqlceSelectCommandCategoryIcons;
            this.sqlceDataAdapterCategoriesIcons.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "Categories", new System.Data.Common.DataColumnMapping[] {
                                                                                                                            new System.Data.Common.DataColumnMapping("CategoryName", "CategoryName"),
                                                                                                                            new System.Data.Common.DataColumnMapping("IconName", "IconName"),
                                                                                                                            new System.Data.Common.DataColumnMapping("CategoryID", "CategoryID")})});
            // 
            // sqlceSelectCommandCategoryIcons
            // 
            this.sqlceSelectCommandCategoryIcons.CommandText = "SELECT Categories.CategoryName, Icons.IconName, Categories.CategoryID FROM (Categ" +
                "ories INNER JOIN Icons ON Categories.IconID = Icons.IconID) order by Categories." +
                "CategoryName";
            this.sqlceSelectCommandCategoryIcons.Connection = this.sqlceConnectionStorage;
            // 
            // sqlceCommand
            // 
            this.sqlceCommand.Connection = this.sqlceConnectionStorage;
            // 
            // sqlceSelectCommand
            // 
            this.sqlceSelectCommand.CommandText = "SELECT TaskID FROM CategoryTask";
            this.sqlceSelectCommand.Connection = this.sqlceConnectionStorage;
            // 
            // sqlceDataAdapterTaskID
            // 
            this.sqlceDataAdapterTaskID.SelectCommand = this.sqlceSelectCommand;
            this.sqlceDataAdapterTaskID.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "Tasks", new System.Data.Common.DataColumnMapping[] {
                                                                                                                     new System.Data.Common.DataColumnMapping("TaskId", "TaskID")})});
            // 
            // sqlceDataAdapterLogins
            // 
            this.sqlceDataAdapterLogins.SelectCommand = this.oleDbSelectCommand4;
            this.sqlceDataAdapterLogins.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "Logins", new System.Data.Common.DataColumnMapping[] {
                                                                                                                      new System.Data.Common.DataColumnMapping("SiteFullName", "SiteFullName"),
                                                                                                                      new System.Data.Common.DataColumnMapping("ExpirationDate", "ExpirationDate"),
                                                                                                                      new System.Data.Common.DataColumnMapping("LoginID", "LoginID"),
                                                                                                                      new System.Data.Common.DataColumnMapping("LoginName", "LoginName"),
                                                                                                                      new System.Data.Common.DataColumnMapping("IconID", "IconID"),
                                                                                                                      new System.Data.Common.DataColumnMapping("IconName", "IconName")})});
            // 
            // oleDbDataAdapterTasks
            // 
            this.oleDbDataAdapterTasks.SelectCommand = this.sqlceSelectCommand5;
            this.oleDbDataAdapterTasks.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "Tasks", new System.Data.Common.DataColumnMapping[] {
                                                                                                                      new System.Data.Common.DataColumnMapping("TaskName", "TaskName"),
                                                                                                                      new System.Data.Common.DataColumnMapping("Flags", "Flags"),
                                                                                                                      new System.Data.Common.DataColumnMapping("TaskID", "TaskID"),
                                                                                                                      new System.Data.Common.DataColumnMapping("IconName", "IconName"),
                                                                                                                      new System.Data.Common.DataColumnMapping("CategoryName", "CategoryName")})});
            // 
            // sqlceSelectCommand5
            // 
            this.sqlceSelectCommand5.CommandText = "SELECT Tasks.TaskID, Tasks.TaskName, Tasks.Flags, Icons.IconName, Categories.Cate" +
                "goryName FROM Tasks INNER JOIN Icons ON Tasks.IconID = Icons.IconID INNER JOIN C" +
                "ategoryTask ON CategoryTask.TaskID = Tasks.TaskID INNER JOIN Categories ON Categ" +
                "oryTask.CategoryID = Categories.CategoryID";
            this.sqlceSelectCommand5.Connection = this.sqlceConnectionStorage;
            // 
            // sqlceDataAdapterCategories
            // 
            this.sqlceDataAdapterCategories.SelectCommand = this.sqlceSelectCommandCategories;
            this.sqlceDataAdapterCategories.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "Categories", new System.Data.Common.DataColumnMapping[] {
                                                                                                                           new System.Data.Common.DataColumnMapping("CategoryName", "CategoryName"),
                                                                                                                           new System.Data.Common.DataColumnMapping("CategoryID", "CategoryID")})});
            // 
            // sqlceSelectCommandCategories
            // 
            this.sqlceSelectCommandCategories.CommandText = "SELECT CategoryName, CategoryID FROM Categories";
            this.sqlceSelectCommandCategories.Connection = this.sqlceConnectionStorage;
            // 
            // sqlceDataAdapterExclusions
            // 
            this.sqlceDataAdapterExclusions.SelectCommand = this.sqlceSelectCommandExclusions;
            this.sqlceDataAdapterExclusions.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "Exclusions", new System.Data.Common.DataColumnMapping[] {
                                                                                                                         new System.Data.Common.DataColumnMapping("ExclusionID", "ExclusionID"),
                                                                                                                         new System.Data.Common.DataColumnMapping("Site", "Site")})});
            // 
            // sqlceSelectCommandExclusions
            // 
            this.sqlceSelectCommandExclusions.CommandText = "SELECT Site FROM Exclusions WHERE IsDeleted=0";
            this.sqlceSelectCommandExclusions.Connection = this.sqlceConnectionStorage;
            // 
            // sqlceDataAdapterSafeNotes
            // 
            this.sqlceDataAdapterSafeNotes.SelectCommand = this.sqlceSelectCommand3;
            this.sqlceDataAdapterSafeNotes.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "SafeNotes", new System.Data.Common.DataColumnMapping[] {
                                                                                                                         new System.Data.Common.DataColumnMapping("SafeName", "SafeName"),
                                                                                                                         new System.Data.Common.DataColumnMapping("SafeNoteID", "SafeNoteID"),
                                                                                                                         new System.Data.Common.DataColumnMapping("CategoryName", "CategoryName")})});
            // 
            // sqlceSelectCommand3
            // 
            this.sqlceSelectCommand3.CommandText = "SELECT SafeNotes.SafeName, SafeNotes.SafeNoteID, Categories.CategoryName FROM (S" +
                "afeNotes inner join CategorySafeNote on SafeNotes.SafeNoteID = CategorySafeNote" +
                ".SafeNoteID) inner join Categories on CategorySafeNote.CategoryID = Categories.C" +
                "ategoryID";
            this.sqlceSelectCommand3.Connection = this.sqlceConnectionStorage;
            // 
            // sqlceDataAdapterTrustedSites
            // 
            this.sqlceDataAdapterTrustedSites.SelectCommand = this.sqlceSelectCommand6;
            this.sqlceDataAdapterTrustedSites.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "TrustedSites", new System.Data.Common.DataColumnMapping[] {
                                                                                                                           new System.Data.Common.DataColumnMapping("TrustedSite", "TrustedSite"),
                                                                                                                           new System.Data.Common.DataColumnMapping("TrustedSiteID", "TrustedSiteID")})});
            // 
            // sqlceSelectCommand6
            // 
            this.sqlceSelectCommand6.CommandText = "SELECT TrustedSite FROM TrustedSites WHERE IsDeleted=0";
            this.sqlceSelectCommand6.Connection = this.sqlceConnectionStorage;
            // 
            // sqlceDataAdapterSearchLogins
            // 
            this.sqlceDataAdapterSearchLogins.SelectCommand = this.oleDbSelectCommand7;
            this.sqlceDataAdapterSearchLogins.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "Objects", new System.Data.Common.DataColumnMapping[] {
                                                                                                                     new System.Data.Common.DataColumnMapping("LoginName", "ObjectName"),
                                                                                                                     new System.Data.Common.DataColumnMapping("CategoryName", "CategoryName"),
                                                                                                                     new System.Data.Common.DataColumnMapping("LoginID", "ObjectID")})});
            // 
            // oleDbSelectCommand7
            // 
            this.oleDbSelectCommand7.CommandText = "SELECT LoginName, LoginID FROM Logins";
            this.oleDbSelectCommand7.Connection = this.sqlceConnectionStorage;
            // 
            // oleDbDataAdapterSearchTasks
            // 
            this.oleDbDataAdapterSearchTasks.SelectCommand = this.oleDbSelectCommand8;
            this.oleDbDataAdapterSearchTasks.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "Objects", new System.Data.Common.DataColumnMapping[] {
                                                                                                                     new System.Data.Common.DataColumnMapping("TaskName", "ObjectName"),
                                                                                                                     new System.Data.Common.DataColumnMapping("TaskID", "ObjectID"),
                                                                                                                     new System.Data.Common.DataColumnMapping("CategoryName", "CategoryName")})});
            // 
            // oleDbSelectCommand8
            // 
            this.oleDbSelectCommand8.CommandText = "SELECT TaskID, TaskName FROM Tasks";
            this.oleDbSelectCommand8.Connection = this.sqlceConnectionStorage;
            // 
            // oleDbDataAdapterCategoriesTask
            // 
            this.oleDbDataAdapterCategoriesTask.SelectCommand = this.oleDbSelectCommand9;
            this.oleDbDataAdapterCategoriesTask.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "Categories", new System.Data.Common.DataColumnMapping[] {
                                                                                                                         new System.Data.Common.DataColumnMapping("CategoryName", "CategoryName"),
                                                                                                                         new System.Data.Common.DataColumnMapping("IconName", "IconName")})});
            // 
            // oleDbSelectCommand9
            // 
            this.oleDbSelectCommand9.CommandText = "SELECT Categories.CategoryName, Icons.IconName FROM ((Categories INNER JOIN Cate" +
                "goryTask ON Categories.CategoryID = CategoryTask.CategoryID) INNER JOIN Icons ON" +
                " Categories.IconID = Icons.IconID)";
            this.oleDbSelectCommand9.Connection = this.sqlceConnectionStorage;
            // 
            // oleDbDataAdapterCategoriesLogin
            // 
            this.oleDbDataAdapterCategoriesLogin.SelectCommand = this.oleDbSelectCommand10;
            this.oleDbDataAdapterCategoriesLogin.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "Categories", new System.Data.Common.DataColumnMapping[] {
                                                                                                                         new System.Data.Common.DataColumnMapping("CategoryName", "CategoryName"),
                                                                                                                         new System.Data.Common.DataColumnMapping("IconName", "IconName")})});
            // 
            // oleDbSelectCommand10
            // 
            this.oleDbSelectCommand10.CommandText = "SELECT Categories.CategoryName, Icons.IconName FROM ((Categories INNER JOIN Icon" +
                "s ON Categories.IconID = Icons.IconID) INNER JOIN CategoryLogin ON Categories.Ca" +
                "tegoryID = CategoryLogin.CategoryID)";
            this.oleDbSelectCommand10.Connection = this.sqlceConnectionStorage;
            // 
            // oleDbDataAdapterLoginSitesID
            // 
            this.oleDbDataAdapterLoginSitesID.SelectCommand = this.oleDbSelectCommand12;
            this.oleDbDataAdapterLoginSitesID.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "LoginSites", new System.Data.Common.DataColumnMapping[] {
                                                                                                                        new System.Data.Common.DataColumnMapping("LoginSiteID", "LoginSiteID")})});
            // 
            // oleDbSelectCommand12
            // 
            this.oleDbSelectCommand12.CommandText = "SELECT LoginSiteID FROM LoginSites";
            this.oleDbSelectCommand12.Connection = this.sqlceConnectionStorage;
            // 
            // oleDbDataAdapterPasswordHistory
            // 
            this.oleDbDataAdapterPasswordHistory.SelectCommand = this.oleDbSelectCommand13;
            this.oleDbDataAdapterPasswordHistory.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "LoginPasswordHistory", new System.Data.Common.DataColumnMapping[] {
                                                                                                                                    new System.Data.Common.DataColumnMapping("Password1", "Password1"),
                                                                                                                                    new System.Data.Common.DataColumnMapping("Password2", "Password2"),
                                                                                                                                    new System.Data.Common.DataColumnMapping("DateChanged", "DateChanged")})});
            // 
            // oleDbSelectCommand13
            // 
            this.oleDbSelectCommand13.CommandText = "SELECT Password1, Password2, DateChanged FROM LoginPasswordHistory";
            this.oleDbSelectCommand13.Connection = this.sqlceConnectionStorage;
            // 
            // oleDbDataAdapterLogins2
            // 
            this.oleDbDataAdapterLogins2.SelectCommand = this.oleDbSelectCommand14;
            this.oleDbDataAdapterLogins2.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "Logins", new System.Data.Common.DataColumnMapping[] {
                                                                                                                   new System.Data.Common.DataColumnMapping("LoginName", "LoginName"),
                                                                                                                   new System.Data.Common.DataColumnMapping("Site", "Site"),
                                                                                                                   new System.Data.Common.DataColumnMapping("UserName1", "UserName1"),
                                                                                                                   new System.Data.Common.DataColumnMapping("UserName2", "UserName2"),
                                                                                                                   new System.Data.Common.DataColumnMapping("LoginID", "LoginID")})});
            // 
            // oleDbSelectCommand14
            // 
            this.oleDbSelectCommand14.CommandText = "SELECT Logins.LoginName, LoginSites.Site, Logins.UserName1, Logins.UserName2, Log" +
                "ins.LoginID FROM (Logins inner JOIN TaskLogin on Logins.LoginID = TaskLogin.Logi" +
                "nID) inner join LoginSites on Logins.LoginID = LoginSites.LoginID";
            this.oleDbSelectCommand14.Connection = this.sqlceConnectionStorage;
            // 
            // oleDbSelectCommand1
            // 
            this.oleDbSelectCommand1.CommandText = "SELECT Categories.CategoryID, Categories.CategoryName, Icons.IconName FROM Categ" +
                "ories INNER join Icons on Icons.Iconid = Categories.Iconid";
            this.oleDbSelectCommand1.Connection = this.sqlceConnectionStorage;
            // 
            // oleDbDataAdapterCategoriesCount
            // 
            this.oleDbDataAdapterCategoriesCount.SelectCommand = this.oleDbSelectCommand1;
            this.oleDbDataAdapterCategoriesCount.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "Categories", new System.Data.Common.DataColumnMapping[] {
                                                                                                                         new System.Data.Common.DataColumnMapping("CategoryID", "CategoryID"),
                                                                                                                         new System.Data.Common.DataColumnMapping("CategoryName", "CategoryName"),
                                                                                                                         new System.Data.Common.DataColumnMapping("ItemCount", "ItemCount"),
                                                                                                                         new System.Data.Common.DataColumnMapping("IconName", "IconName")})});
            // 
            // oleDbSelectCommand2
            // 
            this.oleDbSelectCommand2.CommandText = "select cl.loginid, l.loginname, c2.categoryname from (((categories ci join catego" +
                "rylogin cl on ci.categoryid = cl.categoryid AND cl.categoryid = ?) join categorylo" +
                "gin cl2 on cl.loginid = cl2.loginid ) join categories c2 ON cl2.categoryid = c2.cate" +
                "goryid) join logins l on cl.loginid = l.loginid where l.isdeleted=0 order by cl.l" +
                "oginid";
            this.oleDbSelectCommand2.Connection = this.sqlceConnectionStorage;
            // 
            // oleDbDataAdapterLogins1
            // 
            this.oleDbDataAdapterLogins1.SelectCommand = this.oleDbSelectCommand2;
            this.oleDbDataAdapterLogins1.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "Objects", new System.Data.Common.DataColumnMapping[] {
                                                                                                                     new System.Data.Common.DataColumnMapping("LoginName", "ObjectName"),
                                                                                                                     new System.Data.Common.DataColumnMapping("LoginID", "ObjectID"),
                                                                                                                     new System.Data.Common.DataColumnMapping("CategoryName", "CategoryName")})});
            // 
            // oleDbSelectCommand11
            // 
            this.oleDbSelectCommand11.CommandText = "SELECT cl.TaskID, l.TaskName, c2.CategoryName FROM Categories ci, CategoryTask cl" +
                ", CategoryTask cl2, Categories c2, Tasks l WHERE ci.CategoryID = cl.CategoryID A" +
                "ND cl.CategoryID = ? AND cl.TaskID = cl2.TaskID AND cl2.CategoryID = c2.CategoryI" +
                "D AND cl.TaskID = l.TaskID";
            this.oleDbSelectCommand11.Connection = this.sqlceConnectionStorage;
            // 
            // oleDbDataAdapterTasks1
            // 
            this.oleDbDataAdapterTasks1.SelectCommand = this.oleDbSelectCommand11;
            this.oleDbDataAdapterTasks1.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "Objects", new System.Data.Common.DataColumnMapping[] {
                                                                                                                    new System.Data.Common.DataColumnMapping("TaskName", "ObjectName"),
                                                                                                                    new System.Data.Common.DataColumnMapping("TaskID", "ObjectID")})});
            // 
            // oleDbSelectCommand15
            // 
            this.oleDbSelectCommand15.CommandText = "select cl.SafeNoteid, l.Safename, c2.categoryname from (((categories ci join categ" +
                "orysafenote cl on ci.categoryid = cl.categoryid AND cl.categoryid = ?) join categor" +
                "ysafenote cl2 on cl.safenoteid = cl2.safenoteid ) join categories c2 ON cl2.catego" +
                "ryid = c2.categoryid) join safenotes l on cl.safenoteid = l.safenoteid where l.is" +
                "deleted=0 order by cl.SafeNoteid";
            this.oleDbSelectCommand15.Connection = this.sqlceConnectionStorage;
            // 
            // oleDbDataAdapterSafeNotes1
            // 
            this.oleDbDataAdapterSafeNotes1.SelectCommand = this.oleDbSelectCommand15;
            this.oleDbDataAdapterSafeNotes1.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "Objects", new System.Data.Common.DataColumnMapping[] {
                                                                                                                    new System.Data.Common.DataColumnMapping("SafeName", "ObjectName"),
                                                                                                                    new System.Data.Common.DataColumnMapping("SafeNoteID", "ObjectID")})});
            // 
            // oleDbSelectCommand16
            // 
            this.oleDbSelectCommand16.CommandText = "SELECT LoginID FROM CategoryLogin";
            this.oleDbSelectCommand16.Connection = this.sqlceConnectionStorage;
            // 
            // oleDbDataAdapterLoginID
            // 
            this.oleDbDataAdapterLoginID.SelectCommand = this.oleDbSelectCommand16;
            this.oleDbDataAdapterLoginID.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "Logins", new System.Data.Common.DataColumnMapping[] {
                                                                                                                  new System.Data.Common.DataColumnMapping("LoginID", "LoginID")})});
            // 
            // oleDbSelectCommand17
            // 
            this.oleDbSelectCommand17.CommandText = "SELECT SafeNoteID FROM CategorySafeNote";
            this.oleDbSelectCommand17.Connection = this.sqlceConnectionStorage;
            // 
            // oleDbDataAdapterSafeNoteID
            // 
            this.oleDbDataAdapterSafeNoteID.SelectCommand = this.oleDbSelectCommand17;
            this.oleDbDataAdapterSafeNoteID.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "SafeNotes", new System.Data.Common.DataColumnMapping[] {
                                                                                                                      new System.Data.Common.DataColumnMapping("SafeNoteID", "SafeNoteID")})});
            // 
            // oleDbSelectCommand18
            // 
            this.oleDbSelectCommand18.CommandText = "select p.ProfileID, p.Name, p.Note, i.IconName from Profiles p inner join Icons i " +
                "on p.IconID = i.IconID";
            this.oleDbSelectCommand18.Connection = this.sqlceConnectionStorage;
            // 
            // oleDbDataAdapterProfiles
            // 
            this.oleDbDataAdapterProfiles.SelectCommand = this.oleDbSelectCommand18;
            this.oleDbDataAdapterProfiles.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "Profiles", new System.Data.Common.DataColumnMapping[] {
                                                                                                                   new System.Data.Common.DataColumnMapping("Name", "Name"),
                                                                                                                   new System.Data.Common.DataColumnMapping("ProfileID", "ProfileID"),
                                                                                                                   new System.Data.Common.DataColumnMapping("Note", "Note"),
                                                                                                                   new System.Data.Common.DataColumnMapping("IconName", "IconName")})});
            // 
            // oleDbSelectCommand19
            // 
            this.oleDbSelectCommand19.CommandText = @"select si.SectionInstID, si.Name, sd.SectionDefID as IconName, sd.AllowNewInstance, sd.SectionDefID, sd.Name as SectionDefName from SectionInst si Inner join Sectionsdef sd on si.SectionDefID = sd.sectionDefID where si.ProfileID = ? order by sd.UIIndex, si.Name, si.SectionDefID";
            this.oleDbSelectCommand19.Connection = this.sqlceConnectionStorage;
            // 
            // oleDbDataAdapterSections
            // 
			this.oleDbDataAdapterSections.SelectCommand = this.oleDbSelectCommand19;
			this.oleDbDataAdapterSections.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
																										   new System.Data.Common.DataTableMapping("Table", "SectionInst", new System.Data.Common.DataColumnMapping[] {
																																																		 new System.Data.Common.DataColumnMapping("SectionInstID", "SectionInstID"),
																																																		 new System.Data.Common.DataColumnMapping("Name", "Name"),
																																																		 new System.Data.Common.DataColumnMapping("IconName", "IconName"),
																																																		 new System.Data.Common.DataColumnMapping("AllowNewInstance", "AllowNewInstance"),
																																																		 new System.Data.Common.DataColumnMapping("SectionDefID", "SectionDefID"),
																																																		 new System.Data.Common.DataColumnMapping("SectionDefName", "SectionDefName")})});
			// 
			// oleDbSelectCommand20
			// 
			this.oleDbSelectCommand20.CommandText = "select fd.FieldDefID, fd.Name as FieldDefName, fd.UIIndex as FieldDefUIIndex, td.N" +
				"ame as TokenDefName, td.Type, td.Length, td.MaxChar, td.DefaultValues, td.Valida" +
				"te, td.UIIndex as TokenDefUIIndex, ti.TokenInstID, ti.Value from (FieldsDef fd in" +
				"ner join TokensDef td on fd.FieldDefID = td.FieldDefID) inner join TokenInst ti " +
				"on ti.TokenDefID = td.TokenDefID AND ti.SectionInstID = ? order by fd.UIIndex, t" +
				"d.UIIndex, fd.FieldDefID, fd.Name";
			this.oleDbSelectCommand20.Connection = this.sqlceConnectionStorage;
			// 
			// oleDbDataAdapterTokens
			// 
			this.oleDbDataAdapterTokens.SelectCommand = this.oleDbSelectCommand20;
			this.oleDbDataAdapterTokens.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
																										   new System.Data.Common.DataTableMapping("Table", "Tokens", new System.Data.Common.DataColumnMapping[] {
																																																		 new System.Data.Common.DataColumnMapping("FieldDefID", "FieldDefID"),
																																																		 new System.Data.Common.DataColumnMapping("FieldDefName", "FieldDefName"),
																																																		 new System.Data.Common.DataColumnMapping("FieldDefUIIndex", "FieldDefUIIndex"),
																																																		 new System.Data.Common.DataColumnMapping("TokenDefName", "TokenDefName"),
																																																		 new System.Data.Common.DataColumnMapping("Type", "Type"),
																																																		 new System.Data.Common.DataColumnMapping("Length", "Length"),
																																																		 new System.Data.Common.DataColumnMapping("MaxChar", "MaxChar")})});
			// 
			// oleDbSelectCommand21
			// 
			this.oleDbSelectCommand21.CommandText = "select sd.SectionDefID, sd.Name, sd.AllowNewInstance, sd.DefaultInstName1, sd.Def" +
				"aultInstName2, sd.SectionDefID as iconname from SectionsDef sd inner join Profil" +
				"es p on sd.CountryID = p.CountryID where p.ProfileID = ?";
			this.oleDbSelectCommand21.Connection = this.sqlceConnectionStorage;
			// 
			// oleDbDataAdapterSectionsDef
			// 
			this.oleDbDataAdapterSectionsDef.SelectCommand = this.oleDbSelectCommand21;
			this.oleDbDataAdapterSectionsDef.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
																												 new System.Data.Common.DataTableMapping("Table", "SectionsDef", new System.Data.Common.DataColumnMapping[] {
																																																				 new System.Data.Common.DataColumnMapping("SectionDefID", "SectionDefID"),
																																																				 new System.Data.Common.DataColumnMapping("AllowNewInstance", "AllowNewInstance"),
																																																				 new System.Data.Common.DataColumnMapping("DefaultInstName1", "DefaultInstName1"),
																																																				 new System.Data.Common.DataColumnMapping("DefaultInstName2", "DefaultInstName2"),
																																																				 new System.Data.Common.DataColumnMapping("Name", "Name")})});
			// 
			// oleDbSelectCommand22
			// 
			this.oleDbSelectCommand22.CommandText = "select c.Name, c.CountryID from Countries c";
			this.oleDbSelectCommand22.Connection = this.sqlceConnectionStorage;
			// 
			// oleDbDataAdapterCountries
			// 
			this.oleDbDataAdapterCountries.SelectCommand = this.oleDbSelectCommand22;
			this.oleDbDataAdapterCountries.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
																											   new System.Data.Common.DataTableMapping("Table", "Countries", new System.Data.Common.DataColumnMapping[] {
																																																			 new System.Data.Common.DataColumnMapping("Name", "Name"),
																																																			 new System.Data.Common.DataColumnMapping("CountryID", "CountryID")})});
		}

		#endregion

		#endregion
        
		#region DB interface
        
		/// <summary>
		/// Exposes the same connection object the adapters use, so callers can begin a transaction
		/// on it and pass it into the methods that take a SqlCeTransaction.
		/// </summary>
		public SqlCeConnection ConnectionStorage { get { return sqlceConnectionStorage; } }
        
		/// <summary>
		/// Returns false when the file is missing or opening fails. bInvalidPwd is set only when
		/// SQL Server Compact reports its wrong-password native error, 25028. Any other failure
		/// leaves it false.
		/// </summary>
		public bool OpenDatabase(string szDatabasePath, string szDatabasePassword, out bool bInvalidPwd)
		{
			// An out parameter must be assigned on every return path, so it is cleared before the
			// early return for a file that does not exist.
			bInvalidPwd = false;
			// The check runs before the connection is touched, so a path to no file leaves the
			// current connection string and state unchanged.
			if (!File.Exists(szDatabasePath))
			{
				return false;
			}
			try
			{
				// The path and password are placed inside double quotes within the connection
				// string.
				sqlceConnectionStorage.ConnectionString = String.Format("Persist Security Info=False; Data Source = \"{0}\"; Password = \"{1}\"; Encrypt = TRUE;", szDatabasePath, szDatabasePassword);
				// After a successful Open the connection stays open until CloseDatabase. Every
				// later fill and command in this class runs on it.
				sqlceConnectionStorage.Open();
			}
			catch (SqlCeException e)
			{
				if (25028 == e.NativeError)
					bInvalidPwd = true;
				return false;
			}
			catch(InvalidOperationException)
			{
				return false;
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		public bool CloseDatabase()
		{
			try
			{
				// Close keeps the connection string, so the same object can be reopened later by
				// OpenDatabase.
				sqlceConnectionStorage.Close();
			}
			catch (SqlCeException)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// The file is upgraded through the native library when its header matches, before the test
		/// open is attempted. The connection is opened and closed only to test the password.
		/// </summary>
		public bool TryPassword(String szDatabasePath, String szDatabasePassword)
		{
			try
			{
				// The header check and the native upgrade both run before the test connection
				// opens. An old-format file is therefore converted before its password is tried.
				if(IsUpgradeNeeded(szDatabasePath))
					UpgradeDatabaseFileTo35(szDatabasePath, szDatabasePassword);
				// A separate connection object is used, so the main connection's string and open
				// state are left alone while the password is tested.
				SqlCeConnection conn = new SqlCeConnection(String.Format("Persist Security Info=False; Data Source = \"{0}\"; Password = \"{1}\"; Encrypt = TRUE;", szDatabasePath, szDatabasePassword));
				conn.Open();
				conn.Close();
			}
			catch (SqlCeException)
			{
				// Only SqlCeException becomes false. Any other exception, including one raised by
				// the native call, reaches the caller.
				return false;
			}
			return true;
		}

		public DataSetCategoriesIcons GetCategoriesAndIcons()
		{
			DataSetCategoriesIcons dsCategoriesIcons = new DataSetCategoriesIcons();
			try
			{
				// The adapter's fixed query runs unchanged, so nothing is appended or restored.
				// Rows come sorted by CategoryName and have no IsDeleted filter, so soft-deleted
				// categories, whose names were replaced with GUID strings, are included.
				sqlceDataAdapterCategoriesIcons.Fill(dsCategoriesIcons);
			}
			catch (SqlCeException)
			{
				return null;
			}
			return dsCategoriesIcons;
		}

		// get all categories
		public DataSetCategoriesCount GetCategories()
		{
			// The base text has no WHERE, so the filter is appended. The finally block restores
			// the base text, because the adapter is reused and a second append would produce
			// invalid SQL.
			string szSelectCmd = oleDbDataAdapterCategoriesCount.SelectCommand.CommandText;

			// For example, the base "SELECT Categories.CategoryID, ... FROM Categories INNER join
			// Icons on Icons.Iconid = Categories.Iconid" becomes the same text followed by " WHERE
			// Categories.IsDeleted = 0".
			oleDbDataAdapterCategoriesCount.SelectCommand.CommandText = String.Format("{0} WHERE Categories.IsDeleted = 0", szSelectCmd);
			DataSetCategoriesCount dsCategories = new DataSetCategoriesCount();
			try
			{
				oleDbDataAdapterCategoriesCount.Fill(dsCategories);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				oleDbDataAdapterCategoriesCount.SelectCommand.CommandText = szSelectCmd;
			}
			return dsCategories;
		}

		/// <summary>
		/// Fetches one category by id whether or not it is deleted. For example, id 4 appends "
		/// WHERE Categories.CategoryID = 4". An unknown id gives an empty table, not null.
		/// </summary>
		public DataSetCategoriesCount GetCategories(int nCategoryID)
		{
			string szSelectCmd = oleDbDataAdapterCategoriesCount.SelectCommand.CommandText;

			// Same append-and-restore pattern, but filtered to a single category and ignoring
			// IsDeleted.
			oleDbDataAdapterCategoriesCount.SelectCommand.CommandText = String.Format("{0} WHERE Categories.CategoryID = {1}", szSelectCmd, nCategoryID);
			DataSetCategoriesCount dsCategories = new DataSetCategoriesCount();
			try
			{
				oleDbDataAdapterCategoriesCount.Fill(dsCategories);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				oleDbDataAdapterCategoriesCount.SelectCommand.CommandText = szSelectCmd;
			}
			return dsCategories;
		}

		/// <summary>
		/// The base query inner-joins each note to its category links. A note in two categories
		/// therefore gives two rows, and a note with no category link does not appear at all.
		/// </summary>
		public DataSetSafeNotes GetSafeNotesNames()
		{
			string szSelectCmd = sqlceDataAdapterSafeNotes.SelectCommand.CommandText;
			// The base query has no WHERE, so the filter and the ORDER BY are appended here. The
			// text is restored in the finally block.
			string szSelCommand = String.Format("{0} WHERE SafeNotes.IsDeleted = 0 ORDER BY {1}.{2}",
				szSelectCmd,
				DBStaticMbr.SAFENOTES_TABLE,
				DBStaticMbr.SAFENOTES_NOTEID);

			sqlceDataAdapterSafeNotes.SelectCommand.CommandText = szSelCommand;
			DataSetSafeNotes dsNotes = new DataSetSafeNotes();
			try
			{
				sqlceDataAdapterSafeNotes.Fill(dsNotes);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				sqlceDataAdapterSafeNotes.SelectCommand.CommandText = szSelectCmd;
			}
			return dsNotes;
		}

		public DataSetSafeNotes GetSafeNotesNames(int nSafeNoteID)
		{
			string szSelectCmd = sqlceDataAdapterSafeNotes.SelectCommand.CommandText;
			// For example, id 7 produces the base text followed by " WHERE <table>.<id>=7 ORDER BY
			// <table>.<id>". The table and column come from DBStaticMbr, and there is no IsDeleted
			// filter, so a deleted note is still returned.
			string szSelCommand = String.Format("{0} WHERE {1}.{2}={3} ORDER BY {1}.{2}",
				szSelectCmd,
				DBStaticMbr.SAFENOTES_TABLE,
				DBStaticMbr.SAFENOTES_NOTEID,
				nSafeNoteID);

			sqlceDataAdapterSafeNotes.SelectCommand.CommandText = szSelCommand;
			DataSetSafeNotes dsNotes = new DataSetSafeNotes();
			try
			{
				sqlceDataAdapterSafeNotes.Fill(dsNotes);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				sqlceDataAdapterSafeNotes.SelectCommand.CommandText = szSelectCmd;
			}
			return dsNotes;
		}

		/// <summary>
		/// Returns an empty string on error or on a DB null. When no row exists, ExecuteScalar
		/// gives null, and that null is returned as is.
		/// </summary>
		public String GetNoteText(long nNoteID)
		{
			string szSelCommand = String.Format("SELECT {0} FROM {1} WHERE SafeNoteID={2}",
				DBStaticMbr.SAFENOTES_NOTE,
				DBStaticMbr.SAFENOTES_TABLE,
				nNoteID);

			// Transaction is not assigned here, so the shared command runs with whatever
			// Transaction the previous caller left on it. ExecuteScalar reads the first column of
			// the first row.
			sqlceCommand.CommandText = szSelCommand;
			Object objRes = null;
			try
			{
				objRes = sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException)
			{
				return String.Empty;
			}
			if (objRes != DBNull.Value)
				return (String)objRes;
			return String.Empty;
		}

		/// <summary>
		/// Falls back to today's date on error or on a null expiration.
		/// </summary>
		public DateTime GetLoginExpDate(long nLoginID)
		{
			string szSelCommand = String.Format("SELECT {0} FROM {1} WHERE LoginID={2}",
				DBStaticMbr.LOGIN_EXPDATE,
				DBStaticMbr.LOGIN_TABLE,
				nLoginID);

			sqlceCommand.CommandText = szSelCommand;
			Object objRes = null;
			try
			{
				objRes = sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException)
			{
				return DateTime.Today;
			}
			if (objRes != DBNull.Value)
				return (DateTime)objRes;
			return DateTime.Today;
		}

		public Image GetTaskThumbnail(int nTaskID)
		{
			// The query selects one image column for the task id. The byte array that comes back
			// is decoded by Image.FromStream, so the stored bytes must be in an image format that
			// GDI+ can read.
			string szSelCommand = String.Format("SELECT {0} FROM {1} WHERE TaskID={2}",
				DBStaticMbr.TASK_THUMBNAIL,
				DBStaticMbr.TASK_TABLE,
				nTaskID);

			sqlceCommand.CommandText = szSelCommand;
			Object objRes = null;
			try
			{
				objRes = sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException)
			{
				return null;
			}
			if (objRes != null && objRes != DBNull.Value)
			{
				// The stream is left open, because an Image built with FromStream needs its stream
				// for as long as the image lives.
				MemoryStream ms = new MemoryStream((byte[])objRes);
				return Image.FromStream(ms);
			}
			return null;
		}

		public Image GetLoginThumbnail(int nLoginID)
		{
			// Rows of the two excluded login types are skipped. The first remaining site's
			// thumbnail is returned, or null.
			string szSelCommand = String.Format("SELECT {0} FROM {1} WHERE LoginID={2} AND LoginType<>{3} AND LoginType<>{4}",
				DBStaticMbr.LOGINSITE_THUMBNAIL,
				DBStaticMbr.LOGINSITE_TABLE,
				nLoginID,
				(int)LOGIN_TYPES.LOGIN_TYPE_SITE,
				(int)LOGIN_TYPES.LOGIN_TYPE_TASK);

			sqlceCommand.CommandText = szSelCommand;
			Object objRes = null;
			try
			{
				objRes = sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException)
			{
				return null;
			}
			if (objRes != null && objRes != DBNull.Value)
			{
				MemoryStream ms = new MemoryStream((byte[])objRes);
				return Image.FromStream(ms);
			}
			return null;
		}

		/// <summary>
		/// Same shape as GetNoteText, applied to the login's note column: an error or a DB null
		/// gives an empty string.
		/// </summary>
		public String GetLoginNote(long nLoginID)
		{
			string szSelCommand = String.Format("SELECT {0} FROM {1} WHERE LoginID={2}",
				DBStaticMbr.LOGIN_NOTE,
				DBStaticMbr.LOGIN_TABLE,
				nLoginID);

			sqlceCommand.CommandText = szSelCommand;
			Object objRes = null;
			try
			{
				objRes = sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException)
			{
				return String.Empty;
			}
			if (objRes != DBNull.Value)
				return (String)objRes;
			return String.Empty;
		}

		public String GetTaskNote(long nTaskID)
		{
			string szSelCommand = String.Format("SELECT {0} FROM {1} WHERE {2}={3}",
				DBStaticMbr.TASK_NOTE,
				DBStaticMbr.TASK_TABLE,
				DBStaticMbr.TASK_ID,
				nTaskID);

			sqlceCommand.CommandText = szSelCommand;
			Object objRes = null;
			try
			{
				objRes = sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException)
			{
				return String.Empty;
			}
			if (objRes != DBNull.Value)
				return (String)objRes;
			return String.Empty;
		}

		/// <summary>
		/// Reads the task's script column. A bookmark's script is the START element text that
		/// StoreBookmarks stores.
		/// </summary>
		public String GetTaskScript(long nTaskID)
		{
			string szSelCommand = String.Format("SELECT {0} FROM {1} WHERE {2}={3}",
				DBStaticMbr.TASK_SCRIPT,
				DBStaticMbr.TASK_TABLE,
				DBStaticMbr.TASK_ID,
				nTaskID);

			sqlceCommand.CommandText = szSelCommand;
			Object objRes = null;
			try
			{
				objRes = sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException)
			{
				return String.Empty;
			}
			if (objRes != DBNull.Value)
				return (String)objRes;
			return String.Empty;
		}

		/// <summary>
		/// Order matters here. Sites pointing at the category are moved to category 1, the link
		/// rows in the three junction tables are removed, and the category itself is soft-deleted
		/// last. The first failure stops the chain and returns false, and the caller rolls back
		/// trans.
		/// </summary>
		public bool DeleteCategory(SqlCeTransaction trans, int nCategoryID)
		{
			// This moves every row whose SITES_CATEGID equals the category to the value 1, and
			// stamps DateChanged on those rows through the suffix.
			if (!UpdateItem(trans,
				DBStaticMbr.SITES_TABLE,
				DBStaticMbr.SITES_CATEGID,
				1,
				DBStaticMbr.SITES_CATEGID,
				nCategoryID,
				", DateChanged = GetDate()"))
				return false;
			// The three junction tables are hard-deleted (permanent = true), so the link rows
			// disappear outright, while the category row itself is only flagged.
			if (!DeleteItem(trans,
				DBStaticMbr.CATEGORYTASK_TABLE,
				DBStaticMbr.CATEGORYTASK_CATEGORYID,
				nCategoryID, true))
				return false;
			if (!DeleteItem(trans,
				DBStaticMbr.CATEGORYLOGIN_TABLE,
				DBStaticMbr.CATEGORYLOGIN_CATEGORYID,
				nCategoryID, true))
				return false;
			if (!DeleteItem(trans,
				DBStaticMbr.CATEGORYSAFENOTE_TABLE,
				DBStaticMbr.CATEGORYSAFENOTE_CATEGID,
				nCategoryID, true))
				return false;
			// permanent = false sends this through the CATEGORY_TABLE branch of DeleteItem, which
			// also overwrites CategoryName with a new GUID string. The old name can then be used
			// for a new category.
			if (!DeleteItem(trans,
				DBStaticMbr.CATEGORY_TABLE,
				DBStaticMbr.CATEGORY_ID,
				nCategoryID, false))
				return false;
			return true;
		}

		/// <summary>
		/// permanent=true runs a real DELETE. Otherwise the row is only flagged IsDeleted=1 and its
		/// change timestamp is refreshed: Logins uses DateUpdated and the other tables use
		/// DateChanged. Only int and string keys are accepted; any other type returns false.
		/// </summary>
		private bool DeleteItem(SqlCeTransaction trans, string strTabel, string strItemName, object objItem, bool permanent)
		{
			string szSql = String.Empty;
			// Only an exact boxed int or string is handled. A boxed long or short matches neither
			// test and falls through to return false.
			if (objItem is int)
			{
				// For example, a category row with id 4 becomes "UPDATE <table> SET IsDeleted = 1,
				// DateChanged=GetDate(), CategoryName='<new guid>' where <col>=4". The int branch
				// writes the key bare, and the string branch below quotes it.
				if (permanent)
					szSql = String.Format("delete from {0} where {1}={2}", strTabel, strItemName, (int)objItem);
				else if (strTabel == DBStaticMbr.LOGIN_TABLE)
					szSql = String.Format("UPDATE {0} SET IsDeleted = 1, DateUpdated=GetDate() where {1}={2}", strTabel, strItemName, (int)objItem);
				else if (strTabel == DBStaticMbr.CATEGORY_TABLE)
					szSql = String.Format("UPDATE {0} SET IsDeleted = 1, DateChanged=GetDate(), CategoryName='{3}' where {1}={2}",
							strTabel, strItemName, (int)objItem, Guid.NewGuid().ToString());
				else
					szSql = String.Format("UPDATE {0} SET IsDeleted = 1, DateChanged=GetDate() where {1}={2}", strTabel, strItemName, (int)objItem);
			}
			else if (objItem is string)
			{
				// The key is reassigned to its escaped form before any branch formats it. For
				// example, O'Neil becomes O''Neil inside the quoted literal.
				objItem = objItem.ToString().Replace("'", "''"); // escape quotes
				if (permanent)
					szSql = String.Format("delete from {0} where {1}='{2}'", strTabel, strItemName, objItem.ToString());
				else if (strTabel == DBStaticMbr.LOGIN_TABLE)
					szSql = String.Format("UPDATE {0} SET IsDeleted = 1, DateUpdated=GetDate() where {1}='{2}'", strTabel, strItemName, objItem.ToString());
				else if (strTabel == DBStaticMbr.CATEGORY_TABLE)
					szSql = String.Format("UPDATE {0} SET IsDeleted = 1, DateChanged=GetDate(), CategoryName='{3}' where {1}='{2}'", 
							strTabel, strItemName,  objItem.ToString(), Guid.NewGuid().ToString());
				else
					szSql = String.Format("UPDATE {0} SET IsDeleted = 1, DateChanged=GetDate() where {1}='{2}'", strTabel, strItemName, objItem.ToString());
			}
			else
				return false;
			sqlceCommand.CommandText = szSql;
			// Transaction is assigned even when trans is null, which detaches the shared command
			// from any transaction the previous caller set.
			sqlceCommand.Transaction = trans;
			try
			{
				sqlceCommand.ExecuteNonQuery();
			}
			catch (SqlCeException)
			{
				return false;
			}
			// The sync dirty flag is raised only after the statement succeeds. It is raised even
			// when the transaction is later rolled back.
			SetCrntDbSyncDirtyFlag();
			return true;
		}

		// Function runs given SQL statement on crpnt DB
		public bool ExecuteNonQueryCommand(SqlCeTransaction trans, string szCommandText)
		{
			// Runs arbitrary text on the shared command. It does not raise the sync dirty flag, so
			// callers such as DeleteProfile raise it themselves after all their steps succeed.
			sqlceCommand.CommandText = szCommandText;
			sqlceCommand.Transaction = trans;
			try
			{
				sqlceCommand.ExecuteNonQuery();
			}
			catch (SqlCeException)
			{
				return false;
			}
			return true;
		}

		private bool DeleteItem(SqlCeTransaction trans, string szTabel, string szItem1, int nItem1, string szItem2, int nItem2)
		{
			// A hard delete matching two integer columns at once. The Delete*FromCategory methods
			// use it to drop a single link row.
			string szSql = String.Format("delete from {0} where {1}={2} AND {3}={4}", szTabel, szItem1, nItem1, szItem2, nItem2);
			sqlceCommand.CommandText = szSql;
			sqlceCommand.Transaction = trans;
			try
			{
				sqlceCommand.ExecuteNonQuery();
			}
			catch (SqlCeException)
			{
				return false;
			}
			SetCrntDbSyncDirtyFlag();
			return true;
		}

		public bool RenameCategory(SqlCeTransaction trans, string szNewName, int nCategoryID)
		{
			// A string value with an int id. For example, renaming category 5 to A's gives "update
			// <table> set <name>='A''s' , DateChanged = GetDate() where <id>=5".
			return UpdateItem(trans, DBStaticMbr.CATEGORY_TABLE, DBStaticMbr.CATEGORY_NAME, szNewName, DBStaticMbr.CATEGORY_ID, nCategoryID, ", DateChanged = GetDate()");
		}

		/// <summary>
		/// Builds one UPDATE that sets a single column. A null value writes SQL null. A DateTime is
		/// written through CONVERT style 101 (month/day/year). A string is quoted with its quotes
		/// doubled, and an int is written bare. Any other type returns false. The id is quoted only
		/// when it is a string. strUpdateDate is pasted right after the assignment, so it must be
		/// empty or start with a comma.
		/// </summary>
		private bool UpdateItem(SqlCeTransaction trans, string strTabel, string strItemName, object objNewValue, string strItemID, object objItemID, string strUpdateDate)
		{
			string szSql;
			String szValQuote = String.Empty;
			// The quote is applied to the key only. A string key such as a trusted-site name is
			// wrapped as 'name', and an int key is written bare.
			if (objItemID is String)
				szValQuote = "'";
			if (objNewValue == null)
			{
				// In this format string {4} is the key's quote and {5} is the suffix. For example,
				// clearing a default task of 12 gives "update <t> set <col>=null , DateChanged =
				// GetDate() where <col>=12".
				szSql = String.Format("update {0} set {1}=null {5} where {2}={4}{3}{4}", strTabel, strItemName, strItemID, objItemID, szValQuote, strUpdateDate);
			}
			else if (objNewValue is DateTime)
			{
				// The "d" pattern under the invariant culture gives month/day/year, which is the
				// layout style 101 expects. The two must change together.
				szSql = String.Format("update {0} set {1}=CONVERT(datetime, '{2}', 101) {6} where {3}={5}{4}{5}", 
						strTabel, strItemName, ((DateTime)objNewValue).ToString("d", DateTimeFormatInfo.InvariantInfo), 
						strItemID, objItemID, szValQuote, strUpdateDate);
			}
			else if (objNewValue is String)
			{
				String szNewName = ((String)objNewValue).Replace("'", "''"); // escape quotes
				// The suffix goes between the assignment and WHERE. This is why callers pass
				// either an empty string or text that starts with a comma, such as ", DateChanged
				// = GetDate()".
				szSql = String.Format("update {0} set {1}='{2}' {6} where {3}={5}{4}{5}", strTabel, strItemName, szNewName, strItemID, objItemID, szValQuote, strUpdateDate);
			}
			else if (objNewValue is int)
			{
				// Int values are written without quotes. The SetIconFor* methods pass the icon id
				// as a string instead, so it takes the quoted branch above.
				szSql = String.Format("update {0} set {1}={2} {6} where {3}={5}{4}{5}", strTabel, strItemName, (int)objNewValue, strItemID, objItemID, szValQuote, strUpdateDate);
			}
			else
				return false;
			sqlceCommand.CommandText = szSql;
			sqlceCommand.Transaction = trans;
			try
			{
				sqlceCommand.ExecuteNonQuery();
			}
			catch (SqlCeException)
			{
				return false;
			}
			SetCrntDbSyncDirtyFlag();
			return true;
		}

		/// <summary>
		/// Returns 0 when the task is missing, its flags are null or the query fails.
		/// </summary>
		public int GetTaskFlag(int nTaskID)
		{
			Object objRes = null;
			// The id is placed inside quotes in the WHERE clause, and Transaction is cleared on
			// the next line, so the read runs outside any pending transaction.
			string szSql = String.Format("SELECT Flags FROM Tasks WHERE TaskID='{0}'", nTaskID);
			sqlceCommand.CommandText = szSql;
			sqlceCommand.Transaction = null;
			try
			{
				objRes = sqlceCommand.ExecuteScalar();
				if (objRes != null && objRes != DBNull.Value)
				{
					// The value goes through ToString before the conversion, and the catch covers
					// every exception type, so a query failure and a conversion failure both
					// return 0.
					return Convert.ToInt32(objRes.ToString());
				}
			}
			catch (Exception) { }
			return 0;
		}
		public int GetIconIDOrInsertIcon(SqlCeTransaction trans, String szIconName)
		{
			Object objRes = null;
			int nIconID = -1;
			// The name is escaped before it is placed in the quoted literal, and the lookup runs
			// inside the caller's transaction.
			string szSql = String.Format("SELECT IconID FROM Icons WHERE IconName='{0}'", EscapeQuotes(szIconName));
			sqlceCommand.CommandText = szSql;
			sqlceCommand.Transaction = trans;

			try
			{
				// A failed lookup leaves objRes null, so it is handled the same way as a name that
				// is not in the table and leads to an insert attempt.
				objRes = sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException) { }
			// The transaction is cleared here, but InsertItem sets it again from trans. The
			// following @@Identity select then runs with whatever Transaction InsertItem left,
			// which is trans.
			sqlceCommand.Transaction = null;
			if (objRes == null || objRes == DBNull.Value)
			{
				// insert new icon
				if (!InsertItem(trans, DBStaticMbr.ICONS_TABLE, DBStaticMbr.ICONS_NAME, szIconName))
					return -1;
				// @@Identity is read on the same connection straight after the insert, so it
				// returns the key of the row just added. Any insert in between would change the
				// result.
				szSql = "SELECT @@Identity";
				sqlceCommand.CommandText = szSql;
				try
				{
					objRes = sqlceCommand.ExecuteScalar();
				}
				catch (SqlCeException) { }
			}
			if (objRes != null && objRes != DBNull.Value)
			{
				try
				{
					nIconID = Convert.ToInt32(objRes.ToString());
				}
				catch (Exception) { }
			}
			// Returns -1 when the lookup, the insert or the conversion fails.
			return nIconID;
		}

		public bool SetIconForTask(SqlCeTransaction trans, int nTaskID, int nIconID)
		{
			// The id is passed as a string, so UpdateItem writes it as a quoted literal.
			return UpdateItem(trans, DBStaticMbr.TASK_TABLE, DBStaticMbr.TASK_ICONID, nIconID.ToString(), DBStaticMbr.TASK_ID, nTaskID, ", DateChanged = GetDate()");
		}

		/// <summary>
		/// The same pattern as SetIconForTask, except that Logins keeps its change time in
		/// DateUpdated, so that column is stamped instead.
		/// </summary>
		public bool SetIconForLogin(SqlCeTransaction trans, int nLoginID, int nIconID)
		{
			return UpdateItem(trans, DBStaticMbr.LOGIN_TABLE, DBStaticMbr.LOGIN_ICONID, nIconID.ToString(), DBStaticMbr.LOGIN_ID, nLoginID, ", DateUpdated = GetDate()");
		}

		/// <summary>
		/// Category rows are stamped through DateChanged.
		/// </summary>
		public bool SetIconForCategory(SqlCeTransaction trans, int nCategID, int nIconID)
		{
			return UpdateItem(trans, DBStaticMbr.CATEGORY_TABLE, DBStaticMbr.CATEGORY_ICONID, nIconID.ToString(), DBStaticMbr.CATEGORY_ID, nCategID, ", DateChanged = GetDate()");
		}

		/// <summary>
		/// Profile rows are stamped through DateChanged.
		/// </summary>
		public bool SetIconForProfile(SqlCeTransaction trans, int nProfileID, int nIconID)
		{
			return UpdateItem(trans, DBStaticMbr.PROFILES_TABLE, DBStaticMbr.PROFILES_ICONID, nIconID.ToString(), DBStaticMbr.PROFILES_ID, nProfileID, ", DateChanged = GetDate()");
		}

        /// <summary>
        /// Places the new category after the current maximum index. The maximum is -1 for an empty
        /// table or on error.
        /// </summary>
        public bool AddCategory(SqlCeTransaction trans, string szNewCategoryName, int nIconID)
        {
            // For example, when the highest category UIIndex is 3 the new category gets 4. When
            // the maximum cannot be read, -1 + 1 gives 0.
            int UIIndex = GetMaxUIIndex(DBStaticMbr.CATEGORY_INDEX, DBStaticMbr.CATEGORY_TABLE) + 1;
            return AddCategory(trans, szNewCategoryName, nIconID, UIIndex);
        }
		public bool AddCategory(SqlCeTransaction trans, string szNewCategoryName, int nIconID, int UIIndex)
		{
			// Three column/value pairs, six arguments in all. InsertItem turns them into one
			// INSERT with the name quoted and the two ids written bare.
			return InsertItem(trans,
				DBStaticMbr.CATEGORY_TABLE,
				DBStaticMbr.CATEGORY_ICONID, nIconID,
				DBStaticMbr.CATEGORY_NAME, szNewCategoryName,
				DBStaticMbr.CATEGORY_INDEX, UIIndex);
		}

		/// <summary>
		/// nIconID defaults to 1 and szIconName to empty. The name is then read for whichever id
		/// was found.
		/// </summary>
		public bool GetFirstIcon(SqlCeTransaction trans, out String szIconName, out int nIconID)
		{
			sqlceCommand.Transaction = trans;
			// MIN picks the smallest icon key, so the icon with the lowest id becomes the default
			// icon for imported logins, bookmarks and the categories they create.
			sqlceCommand.CommandText = "select MIN(IconId) from Icons";
			szIconName = String.Empty;
			nIconID = 1;
			try
			{
				Object objRes = null;
				objRes = sqlceCommand.ExecuteScalar();
				if (objRes != null)
					nIconID = Convert.ToInt32(objRes);
				sqlceCommand.CommandText = String.Format("Select IconName from Icons Where (IconID = {0})", nIconID);
				objRes = sqlceCommand.ExecuteScalar();
				if (objRes != null)
					szIconName = objRes.ToString();
			}
			catch (SqlCeException)
			{
				return false;
			}
			return true;
		}

		public bool RemoveLoginFromCategories(SqlCeTransaction trans, int nLoginID)
		{
			// A hard delete of every category link that the login has. The login row and its
			// DateUpdated are not touched.
			return DeleteItem(trans, DBStaticMbr.CATEGORYLOGIN_TABLE, DBStaticMbr.CATEGORYLOGIN_LOGINID, nLoginID, true);
		}

		public bool RemoveSafeNoteFromCategories(SqlCeTransaction trans, int nNoteID)
		{
			return DeleteItem(trans, DBStaticMbr.CATEGORYSAFENOTE_TABLE, DBStaticMbr.CATEGORYSAFENOTE_NOTEID, nNoteID, true);
		}

		public bool RemoveTaskFromCategories(SqlCeTransaction trans, int nTaskID)
		{
			return DeleteItem(trans, DBStaticMbr.CATEGORYTASK_TABLE, DBStaticMbr.CATEGORYTASK_TASKID, nTaskID, true);
		}

		public bool RemoveLoginFromCategory(SqlCeTransaction trans, int nCategoryID, int nLoginID)
		{
			// Removes a single link. Unlike DeleteLoginFromCategory, it does not refresh the
			// login's DateUpdated, though it does raise the dirty flag.
			string szSql = String.Format("delete from {0} where ({1}={2} AND {3}={4})",
				DBStaticMbr.CATEGORYLOGIN_TABLE,
				DBStaticMbr.CATEGORYLOGIN_CATEGORYID, nCategoryID, DBStaticMbr.CATEGORYLOGIN_LOGINID, nLoginID);
			sqlceCommand.CommandText = szSql;
			sqlceCommand.Transaction = trans;
			try
			{
				sqlceCommand.ExecuteNonQuery();
			}
			catch (SqlCeException)
			{
				return false;
			}
			SetCrntDbSyncDirtyFlag();
			return true;
		}

		public bool RemoveSafeNoteFromCategory(SqlCeTransaction trans, int nCategoryID, int nSafeNoteID)
		{
			string szSql = String.Format("delete from {0} where ({1}={2} AND {3}={4})",
				DBStaticMbr.CATEGORYSAFENOTE_TABLE,
				DBStaticMbr.CATEGORYSAFENOTE_CATEGID, nCategoryID, DBStaticMbr.CATEGORYSAFENOTE_NOTEID, nSafeNoteID);
			sqlceCommand.CommandText = szSql;
			sqlceCommand.Transaction = trans;
			try
			{
				sqlceCommand.ExecuteNonQuery();
			}
			catch (SqlCeException)
			{
				return false;
			}
			SetCrntDbSyncDirtyFlag();
			return true;
		}

		public bool RemoveTaskFromCategory(SqlCeTransaction trans, int nCategoryID, int nTaskID)
		{
			string szSql = String.Format("delete from {0} where ({1}={2} AND {3}={4})",
				DBStaticMbr.CATEGORYTASK_TABLE,
				DBStaticMbr.CATEGORYTASK_CATEGORYID, nCategoryID, DBStaticMbr.CATEGORYTASK_TASKID, nTaskID);
			sqlceCommand.CommandText = szSql;
			sqlceCommand.Transaction = trans;
			try
			{
				sqlceCommand.ExecuteNonQuery();
			}
			catch (SqlCeException)
			{
				return false;
			}
			SetCrntDbSyncDirtyFlag();
			return true;
		}
		
		/// <summary>
		/// A failed query also returns false, so a caller cannot tell an error apart from a link
		/// that does not exist.
		/// </summary>
		public bool IsLoginInCategory(SqlCeTransaction trans, int nCategoryID, int nLoginID)
		{
			string szSql = String.Format("SELECT COUNT(*) from {0} where ({1}={2} AND {3}={4})",
				DBStaticMbr.CATEGORYLOGIN_TABLE,
				DBStaticMbr.CATEGORYLOGIN_CATEGORYID, nCategoryID, DBStaticMbr.CATEGORYLOGIN_LOGINID, nLoginID);
			sqlceCommand.CommandText = szSql;
			sqlceCommand.Transaction = trans;
			int nCount = 0;
			try
			{
				// COUNT(*) comes back as an int in SQL Server Compact, so the direct cast holds.
				// Any value above 0 means "linked".
				nCount = (int)sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException)
			{
				return false;
			}
			if (nCount == 0)
				return false;
			return true;
		}
		
		public bool IsTaskInCategory(SqlCeTransaction trans, int nCategoryID, int nTaskID)
		{
			string szSql = String.Format("SELECT COUNT(*) from {0} where ({1}={2} AND {3}={4})",
				DBStaticMbr.CATEGORYTASK_TABLE,
				DBStaticMbr.CATEGORYTASK_CATEGORYID, nCategoryID, DBStaticMbr.CATEGORYTASK_TASKID, nTaskID);
			sqlceCommand.CommandText = szSql;
			sqlceCommand.Transaction = trans;
			int nCount = 0;
			try
			{
				nCount = (int)sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException)
			{
				return false;
			}
			if (nCount == 0)
				return false;
			return true;
		}

		public bool IsSafeNoteInCategory(SqlCeTransaction trans, int nCategoryID, int nSafeNoteID)
		{
			string szSql = String.Format("SELECT COUNT(*) from {0} where ({1}={2} AND {3}={4})",
				DBStaticMbr.CATEGORYSAFENOTE_TABLE,
				DBStaticMbr.CATEGORYSAFENOTE_CATEGID, nCategoryID, DBStaticMbr.CATEGORYSAFENOTE_NOTEID, nSafeNoteID);
			sqlceCommand.CommandText = szSql;
			sqlceCommand.Transaction = trans;
			int nCount = 0;
			try
			{
				nCount = (int)sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException)
			{
				return false;
			}
			if (nCount == 0)
				return false;
			return true;
		}

		/// <summary>
		/// An unknown category name returns true and adds nothing. The safe-note and task overloads
		/// return false in the same case.
		/// </summary>
		public bool AddLoginToCategory(SqlCeTransaction trans, int nLoginID, string szCategoryName)
		{
			Object objCategID = null;
			// The name is compared exactly, after quotes are doubled. The select runs inside the
			// caller's transaction, because Transaction is set on the next lines.
			string szSql = String.Format("SELECT CategoryID FROM Categories WHERE CategoryName='{0}'", szCategoryName.Replace("'", "''"));
			sqlceCommand.CommandText = szSql;
			sqlceCommand.Transaction = trans;
			try
			{
				objCategID = sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException)
			{
				return false;
			}
			if (objCategID == null || objCategID == DBNull.Value)
			{
				return true;
			}
			// The login's DateUpdated is refreshed only after the link row is inserted.
			if (InsertItem(trans, DBStaticMbr.CATEGORYLOGIN_TABLE, DBStaticMbr.CATEGORYLOGIN_LOGINID, nLoginID, DBStaticMbr.CATEGORYLOGIN_CATEGORYID, Convert.ToInt32(objCategID)))
				return UpdateDateChanged(trans, DBStaticMbr.LOGIN_TABLE, DBStaticMbr.LOGIN_ID, nLoginID);
			return false;
		}

		public bool AddLoginToCategory(SqlCeTransaction trans, int nLoginID, int nCategoryID)
		{
			// No check is made that the category exists. An insert that the database rejects
			// returns false, and then the login's DateUpdated is not touched.
			if (InsertItem(trans, DBStaticMbr.CATEGORYLOGIN_TABLE, DBStaticMbr.CATEGORYLOGIN_LOGINID, nLoginID, DBStaticMbr.CATEGORYLOGIN_CATEGORYID, nCategoryID))
				return UpdateDateChanged(trans, DBStaticMbr.LOGIN_TABLE, DBStaticMbr.LOGIN_ID, nLoginID);
			return false;
		}

		/// <summary>
		/// The select runs without setting Transaction, so it uses whatever transaction the shared
		/// command last carried.
		/// </summary>
		public bool AddSafeNoteToCategory(SqlCeTransaction trans, int nNoteID, string szCategoryName)
		{
			Object objCategID = null;
			string szSql = String.Format("SELECT CategoryID FROM Categories WHERE CategoryName='{0}'", szCategoryName.Replace("'", "''"));
			sqlceCommand.CommandText = szSql;
			try
			{
				objCategID = sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException) { }
			// A failed select is swallowed, so it also ends up here as false, together with a
			// category name that does not exist.
			if (objCategID == null || objCategID == DBNull.Value)
			{
				return false;
			}
			if (InsertItem(trans, DBStaticMbr.CATEGORYSAFENOTE_TABLE, DBStaticMbr.CATEGORYSAFENOTE_NOTEID, nNoteID, DBStaticMbr.CATEGORYSAFENOTE_CATEGID, Convert.ToInt32(objCategID)))
				return UpdateDateChanged(trans, DBStaticMbr.SAFENOTES_TABLE, DBStaticMbr.SAFENOTES_NOTEID, nNoteID);
			return false;
		}

		public bool AddSafeNoteToCategory(SqlCeTransaction trans, int nNoteID, int nCategoryID)
		{
			if (InsertItem(trans, DBStaticMbr.CATEGORYSAFENOTE_TABLE, DBStaticMbr.CATEGORYSAFENOTE_NOTEID, nNoteID, DBStaticMbr.CATEGORYSAFENOTE_CATEGID, nCategoryID))
				return UpdateDateChanged(trans, DBStaticMbr.SAFENOTES_TABLE, DBStaticMbr.SAFENOTES_NOTEID, nNoteID);
			return false;
		}

		public bool AddTaskToCategory(SqlCeTransaction trans, int nTaskID, string szCategoryName)
		{
			Object objCategID = null;
			string szSql = String.Format("SELECT CategoryID FROM Categories WHERE CategoryName='{0}'", szCategoryName.Replace("'", "''"));
			// Like the safe-note overload, this select does not set Transaction and runs with
			// whatever the shared command last carried. The insert and the date update then use
			// trans.
			sqlceCommand.CommandText = szSql;
			try
			{
				objCategID = sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException) { }
			if (objCategID == null || objCategID == DBNull.Value)
			{
				return false;
			}
			if (InsertItem(trans, DBStaticMbr.CATEGORYTASK_TABLE, DBStaticMbr.CATEGORYTASK_TASKID, nTaskID, DBStaticMbr.CATEGORYTASK_CATEGORYID, Convert.ToInt32(objCategID)))
				return UpdateDateChanged(trans, DBStaticMbr.TASK_TABLE, DBStaticMbr.TASK_ID, nTaskID);
			return false;
		}

		public bool AddTaskToCategory(SqlCeTransaction trans, int nTaskID, int nCategoryID)
		{
			if (InsertItem(trans, DBStaticMbr.CATEGORYTASK_TABLE, DBStaticMbr.CATEGORYTASK_TASKID, nTaskID, DBStaticMbr.CATEGORYTASK_CATEGORYID, nCategoryID))
				return UpdateDateChanged(trans, DBStaticMbr.TASK_TABLE, DBStaticMbr.TASK_ID, nTaskID);
			return false;
		}

		/// <summary>
		/// Builds "insert into table(cols) values(vals)". args are column/value pairs, as every
		/// caller passes them: for example, 4 args give the columns args[0] and args[2] with the
		/// values args[1] and args[3]. An odd count returns false without running
		/// anything.
		/// </summary>
		private bool InsertItem(SqlCeTransaction trans, string szTabel, params object[] args)
		{
			// Every caller passes column/value pairs, so an odd count means a pair is incomplete.
			// Nothing runs in that case and the dirty flag stays untouched.
			if ((args.Length % 2) != 0)
				return false;
			string szCols = String.Empty;
			string szVals = String.Empty;
			int totals = args.Length / 2;
			int i = 0;
			for (; i < totals; i++)
			{
				szCols += args[2 * i];
				if (i < totals - 1) szCols += ",";
			}
			// i keeps the value totals from the first loop, so this loop runs over the second half
			// of the indexes. For example, for args {IconID,3,Name,"A'b",UIIndex,7}, totals is 3,
			// i goes 3..5, and args[1], args[3] and args[5] give "3,'A''b',7".
			for (; i < args.Length; i++)
			{
				// A string value is quoted with its single quotes doubled, except the literal
				// "GetDate()", which is passed raw so the database evaluates it. Any other type is
				// pasted through its ToString().
				object arg = args[2 * (i - totals) + 1];
				// A null value is not a string, so it is concatenated as an empty string and
				// leaves an empty slot between the commas.
				szVals += (arg is string && (string)arg != "GetDate()" ? string.Format("'{0}'", ((string)arg).Replace("'", "''")) : arg);
				if (i < args.Length - 1) szVals += ",";
			}
			// For the example above the text is "insert into <table>(IconID,Name,UIIndex)
			// values(3,'A''b',7)".
			string szSql = string.Format("insert into {0}({1}) values({2})", szTabel, szCols, szVals);
			sqlceCommand.CommandText = szSql;
			sqlceCommand.Transaction = trans;
			try
			{
				sqlceCommand.ExecuteNonQuery();
			}
			catch (SqlCeException)
			{
				return false;
			}
			SetCrntDbSyncDirtyFlag();
			return true;
		}

		// escape quotes of a value pasted into a SQL literal
		private static string EscapeQuotes(string szValue)
		{
			// Null passes through unchanged. String.Format then renders it as an empty string
			// between the quotes.
			if (szValue == null)
				return null;
			return szValue.Replace("'", "''");
		}

		public DataSetLogins GetLogins(int nLoginID)
		{
			string szSelectCmd = sqlceDataAdapterLogins.SelectCommand.CommandText;
			// For example, login 9 gives the base text followed by " WHERE <table>.<id>=9 ORDER BY
			// LoginId, Site". Because of the inner joins, there is one row per site and category
			// pair, and a login without a site, category or icon gives no rows.
			string szSelCommand = String.Format("{0} WHERE {2}.{3}={4} {1}", szSelectCmd, "ORDER BY LoginId, Site", DBStaticMbr.LOGIN_TABLE, DBStaticMbr.LOGIN_ID, nLoginID);

			sqlceDataAdapterLogins.SelectCommand.CommandText = szSelCommand;
			DataSetLogins dsLogins = new DataSetLogins();
			try
			{
				sqlceDataAdapterLogins.Fill(dsLogins);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				sqlceDataAdapterLogins.SelectCommand.CommandText = szSelectCmd;
			}
			return dsLogins;
		}

		public DataSetLogins GetLogins()
		{
			string szSelectCmd = sqlceDataAdapterLogins.SelectCommand.CommandText;
			// Here only non-deleted logins are kept. The same ORDER BY groups the rows of each
			// login together, sorted by site.
			string szSelCommand = String.Format("{0} WHERE Logins.IsDeleted = 0 {1}", szSelectCmd, "ORDER BY LoginId, Site");

			sqlceDataAdapterLogins.SelectCommand.CommandText = szSelCommand;
			DataSetLogins dsLogins = new DataSetLogins();
			try
			{
				sqlceDataAdapterLogins.Fill(dsLogins);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				sqlceDataAdapterLogins.SelectCommand.CommandText = szSelectCmd;
			}
			return dsLogins;
		}

		/// <summary>
		/// get all linsk for the given category
		/// </summary>
		/// <param name="nCategID">category ID</param>
		public DataSetObjects GetLogins1(int nCategID)
		{
			string szSelectCmd = oleDbDataAdapterLogins1.SelectCommand.CommandText;
			// "?" is replaced textually with the id instead of being bound as a parameter. The
			// stored text keeps the "?", so the next call can replace it again.
			string szSelCommand = szSelectCmd.Replace("?", nCategID.ToString());

			oleDbDataAdapterLogins1.SelectCommand.CommandText = szSelCommand;
			DataSetObjects dsObjects = new DataSetObjects();
			try
			{
				oleDbDataAdapterLogins1.Fill(dsObjects);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				oleDbDataAdapterLogins1.SelectCommand.CommandText = szSelectCmd;
			}
			return dsObjects;
		}

		/// <summary>
		/// get all tasks for the given category
		/// </summary>
		/// <param name="nCategID">category ID</param>
		public DataSetObjects GetTasks1(int nCategID)
		{
			string szSelectCmd = oleDbDataAdapterTasks1.SelectCommand.CommandText;
			string szSelCommand = szSelectCmd.Replace("?", nCategID.ToString());
			// The base query already has a WHERE, so the extra conditions join with AND.
			// GetBookmarks1 shares this adapter, which is why the text must be restored.
			szSelCommand = String.Format("{0} AND l.Flags <> {1} AND l.IsDeleted=0 order by cl.TaskID", szSelCommand, (int)TASK_FLAG_BITS.BOOKMARK);

			oleDbDataAdapterTasks1.SelectCommand.CommandText = szSelCommand;
			DataSetObjects dsObjects = new DataSetObjects();
			try
			{
				oleDbDataAdapterTasks1.Fill(dsObjects);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				oleDbDataAdapterTasks1.SelectCommand.CommandText = szSelectCmd;
			}
			return dsObjects;
		}

		/// <summary>
		/// get all bookmarks for the given category
		/// </summary>
		/// <param name="nCategID">category ID</param>
		public DataSetObjects GetBookmarks1(int nCategID)
		{
			string szSelectCmd = oleDbDataAdapterTasks1.SelectCommand.CommandText;
			string szSelCommand = szSelectCmd.Replace("?", nCategID.ToString());
			// Uses the same adapter as GetTasks1 with the opposite Flags test.
			szSelCommand = String.Format("{0} AND l.Flags = {1} AND l.IsDeleted=0 order by cl.TaskID", szSelCommand, (int)TASK_FLAG_BITS.BOOKMARK);

			oleDbDataAdapterTasks1.SelectCommand.CommandText = szSelCommand;
			DataSetObjects dsObjects = new DataSetObjects();
			try
			{
				oleDbDataAdapterTasks1.Fill(dsObjects);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				oleDbDataAdapterTasks1.SelectCommand.CommandText = szSelectCmd;
			}
			return dsObjects;
		}

		/// <summary>
		/// get all safe notes for the given category
		/// </summary>
		/// <param name="nCategID">category ID</param>
		public DataSetObjects GetSafeNotes1(int nCategID)
		{
			string szSelectCmd = oleDbDataAdapterSafeNotes1.SelectCommand.CommandText;
			// The base query already filters out deleted notes and sorts by note id, so only the
			// "?" is replaced. A note in several categories comes back once per category.
			string szSelCommand = szSelectCmd.Replace("?", nCategID.ToString());

			oleDbDataAdapterSafeNotes1.SelectCommand.CommandText = szSelCommand;
			DataSetObjects dsObjects = new DataSetObjects();
			try
			{
				oleDbDataAdapterSafeNotes1.Fill(dsObjects);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				oleDbDataAdapterSafeNotes1.SelectCommand.CommandText = szSelectCmd;
			}
			return dsObjects;
		}

		public DataSetLogins2 GetLogins2(int nTaskID)
		{
			string szSelectCmd = oleDbDataAdapterLogins2.SelectCommand.CommandText;
			// Lists the logins linked to one task through TaskLogin. There is one row per login
			// site, ordered by LoginId, with no IsDeleted filter.
			string szSelCommand = String.Format("{0} WHERE {2}.{3}={4} {1}", szSelectCmd, "ORDER BY LoginId", DBStaticMbr.TASKLOGIN_TABLE, DBStaticMbr.TASKLOGIN_TASKID, nTaskID);

			oleDbDataAdapterLogins2.SelectCommand.CommandText = szSelCommand;
			DataSetLogins2 dsLogins2 = new DataSetLogins2();
			try
			{
				oleDbDataAdapterLogins2.Fill(dsLogins2);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				oleDbDataAdapterLogins2.SelectCommand.CommandText = szSelectCmd;
			}
			return dsLogins2;
		}

		/// <summary>
		/// Sites using this task as their default get DefaultTaskID set to null before the task is
		/// unlinked and soft-deleted. Without this step they would keep pointing at a deleted task.
		/// </summary>
		private bool DeleteTask(SqlCeTransaction trans, int nTaskID)
		{
			if (!UpdateItem(trans, DBStaticMbr.LOGINSITE_TABLE, DBStaticMbr.LOGINSITE_DEFTASKID, null, DBStaticMbr.LOGINSITE_DEFTASKID, nTaskID, ", DateChanged = GetDate()"))
				return false;
			if (!DeleteItem(trans, DBStaticMbr.CATEGORYTASK_TABLE, DBStaticMbr.CATEGORYTASK_TASKID, nTaskID, true))
				return false;
			if (!DeleteItem(trans, DBStaticMbr.TASKLOGIN_TABLE, DBStaticMbr.TASKLOGIN_TASKID, nTaskID, true))
				return false;
			// The task row is soft-deleted, which means IsDeleted is set to 1 and DateChanged is
			// stamped. The link rows above it were hard-deleted.
			if (!DeleteItem(trans, DBStaticMbr.TASK_TABLE, DBStaticMbr.TASK_ID, nTaskID, false))
				return false;
			return true;
		}

		/// <summary>
		/// Logins keep their change time in DateUpdated, while every other table uses DateChanged.
		/// </summary>
		private bool UpdateDateChanged(SqlCeTransaction trans, string strTabel, string strItemID, int nItemID)
		{
			// For example, login 5 gives "UPDATE <login table> SET DateUpdated=GetDate() WHERE
			// <id>=5". This method raises no dirty flag, because the insert or delete step before
			// it already did.
			string szColumn = (strTabel == DBStaticMbr.LOGIN_TABLE ? "DateUpdated" : "DateChanged");
			string szSql = String.Format("UPDATE {0} SET {1}=GetDate() WHERE {2}={3}", strTabel, szColumn, strItemID, nItemID);
			sqlceCommand.CommandText = szSql;
			sqlceCommand.Transaction = trans;
			try
			{
				sqlceCommand.ExecuteNonQuery();
			}
			catch (SqlCeException)
			{
				return false;
			}
			return true;
		}
		
		public bool DeleteTaskFromCategory(SqlCeTransaction trans, int nTaskID, int nCategID)
		{
			// The link removal comes first, so the task's DateChanged is refreshed only when the
			// link row was actually deleted without error.
			if (!DeleteItem(trans, DBStaticMbr.CATEGORYTASK_TABLE, DBStaticMbr.CATEGORYTASK_TASKID, nTaskID, DBStaticMbr.CATEGORYTASK_CATEGORYID, nCategID))
				return false;
			return UpdateDateChanged(trans, DBStaticMbr.TASK_TABLE, DBStaticMbr.TASK_ID, nTaskID);
		}
		
		public bool DeleteLoginFromCategory(SqlCeTransaction trans, int nLoginID, int nCategID)
		{
			if (!DeleteItem(trans, DBStaticMbr.CATEGORYLOGIN_TABLE, DBStaticMbr.CATEGORYLOGIN_LOGINID, nLoginID, DBStaticMbr.CATEGORYLOGIN_CATEGORYID, nCategID))
				return false;
			return UpdateDateChanged(trans, DBStaticMbr.LOGIN_TABLE, DBStaticMbr.LOGIN_ID, nLoginID);
		}

		public bool DeleteSafeNoteFromCategory(SqlCeTransaction trans, int nSafeNoteID, int nCategID)
		{
			if (!DeleteItem(trans, DBStaticMbr.CATEGORYSAFENOTE_TABLE, DBStaticMbr.CATEGORYSAFENOTE_NOTEID, nSafeNoteID, DBStaticMbr.CATEGORYSAFENOTE_CATEGID, nCategID))
				return false;
			return UpdateDateChanged(trans, DBStaticMbr.SAFENOTES_TABLE, DBStaticMbr.SAFENOTES_NOTEID, nSafeNoteID);
		}

		public bool DeleteLogin(int nLoginID)
		{
			// The transaction is kept in the shared static slot so that helpers reached from here
			// and the caller see the same one. It is committed only when every step succeeded.
			DBStaticMbr.transaction = sqlceConnectionStorage.BeginTransaction();
			// BeginTransaction is outside any try, so if it throws, the exception reaches the
			// caller and DBStaticMbr.transaction keeps its previous value.
			if (!DeleteLogin(DBStaticMbr.transaction, nLoginID))
			{
				DBStaticMbr.transaction.Rollback();
				return false;
			}
			DBStaticMbr.transaction.Commit();
			return true;
		}

		/// <summary>
		/// Removes a login in dependency order: category links, then the field rows of each of its
		/// sites, then the soft-deleted sites, then its tasks, its password history, and finally
		/// the login itself, which is soft-deleted. Returns false at the first failure so that the
		/// caller can roll back.
		/// </summary>
		private bool DeleteLogin(SqlCeTransaction trans, int nLoginID)
		{
			if (!DeleteItem(trans, DBStaticMbr.CATEGORYLOGIN_TABLE, DBStaticMbr.CATEGORYLOGIN_LOGINID, nLoginID, true))
				return false;

			//delete LoginSites and LoginField and Tasks of the login
			DataSetLoginSiteID dsLoginSitesID = new DataSetLoginSiteID();
			// The select and its Transaction are rewritten here every time. The adapter is not
			// restored, because this is the only place that fills it.
			oleDbDataAdapterLoginSitesID.SelectCommand.CommandText = String.Format("SELECT {0} FROM {1} WHERE {2}={3}", DBStaticMbr.LOGINSITE_ID, DBStaticMbr.LOGINSITE_TABLE, DBStaticMbr.LOGINSITE_LOGINID, nLoginID);
			// The select must carry the open transaction or SQL Server Compact rejects it while
			// the transaction is pending.
			oleDbDataAdapterLoginSitesID.SelectCommand.Transaction = trans;
			try
			{
				oleDbDataAdapterLoginSitesID.Fill(dsLoginSitesID);
			}
			catch (SqlCeException)
			{
				return false;
			}
			// Each site's field rows are hard-deleted by LoginSiteID before the sites themselves
			// are flagged, so no field row keeps pointing at a live site of a deleted login.
			foreach (DataSetLoginSiteID.LoginSitesRow sitesRow in dsLoginSitesID.LoginSites.Rows)
				if (!DeleteItem(trans, DBStaticMbr.LOGINFIELD_TABLE, DBStaticMbr.LOGINFIELD_LOGINSITEID, sitesRow.LoginSiteID, true))
					return false;

			// The sites are soft-deleted by LoginID. The DateChanged branch of DeleteItem stamps
			// them.
			if (!DeleteItem(trans, DBStaticMbr.LOGINSITE_TABLE, DBStaticMbr.LOGINSITE_LOGINID, nLoginID, false))
				return false;

			string szSelTaskCmd = String.Format("SELECT {0} FROM {1} WHERE {2}={3}", DBStaticMbr.TASKLOGIN_TASKID, DBStaticMbr.TASKLOGIN_TABLE, DBStaticMbr.TASKLOGIN_LOGINID, nLoginID);
			string szSelectCmd = sqlceDataAdapterTaskID.SelectCommand.CommandText;
			DataSetTaskID dsTasks = new DataSetTaskID();
			sqlceDataAdapterTaskID.SelectCommand.CommandText = szSelTaskCmd;
			// The adapter's command is left carrying trans after the fill. Only its text is
			// restored in the finally block below.
			sqlceDataAdapterTaskID.SelectCommand.Transaction = trans;
			try
			{
				sqlceDataAdapterTaskID.Fill(dsTasks);
			}
			catch (SqlCeException)
			{
				return false;
			}
			finally
			{
				sqlceDataAdapterTaskID.SelectCommand.CommandText = szSelectCmd;
			}
			// Each task linked to the login goes through DeleteTask, which clears default-task
			// references before removing it.
			foreach (DataSetTaskID.TasksRow taskRow in dsTasks.Tasks.Rows)
				if (!DeleteTask(trans, taskRow.TaskID))
					return false;

			// The password history rows are removed outright, not flagged.
			if (!DeleteItem(trans, DBStaticMbr.LOGINPH_TABLE, DBStaticMbr.LOGINPH_LOGINID, nLoginID, true))
				return false;

			// The login itself goes through the Logins branch of DeleteItem, so DateUpdated is
			// stamped instead of DateChanged.
			if (!DeleteItem(trans, DBStaticMbr.LOGIN_TABLE, DBStaticMbr.LOGIN_ID, nLoginID, false))
				return false;
			return true;
		}
		
		/// <summary>
		/// Bookmark mode keeps only Flags equal to BOOKMARK. Otherwise bookmarks are excluded, and
		/// bHideLoginTasks also drops rows whose type column is 1. Soft-deleted tasks are never
		/// returned.
		/// </summary>
		public DataSetTasks GetTasks(bool fBookmarks, bool bHideLoginTasks)
		{
			string szSelCommand = String.Empty;
			string szSelectCmd = oleDbDataAdapterTasks.SelectCommand.CommandText;

			// For example, bookmark mode gives "<base> WHERE <Tasks>.<flags> = <BOOKMARK> AND
			// <Tasks>.IsDeleted = 0 ORDER BY <Tasks>.<id>". Because the base query inner-joins
			// icons and categories, a task in two categories gives two rows.
			if (fBookmarks)
				szSelCommand = String.Format("{0} WHERE {1}.{3} = {4} AND {1}.IsDeleted = 0 ORDER BY {1}.{2}", szSelectCmd, DBStaticMbr.TASK_TABLE, DBStaticMbr.TASK_ID, DBStaticMbr.TASK_FLAGS, (int)TASK_FLAG_BITS.BOOKMARK);
			else if (bHideLoginTasks)
				szSelCommand = String.Format("{0} WHERE {1}.{3} <> {4} AND {1}.IsDeleted = 0 AND {1}.{5} <> 1 ORDER BY {1}.{2}", szSelectCmd, DBStaticMbr.TASK_TABLE, DBStaticMbr.TASK_ID, DBStaticMbr.TASK_FLAGS, (int)TASK_FLAG_BITS.BOOKMARK, DBStaticMbr.TASK_TYPE_COL);
			else
				szSelCommand = String.Format("{0} WHERE {1}.{3} <> {4} AND {1}.IsDeleted = 0 ORDER BY {1}.{2}", szSelectCmd, DBStaticMbr.TASK_TABLE, DBStaticMbr.TASK_ID, DBStaticMbr.TASK_FLAGS, (int)TASK_FLAG_BITS.BOOKMARK);

			oleDbDataAdapterTasks.SelectCommand.CommandText = szSelCommand;
			DataSetTasks dsTasks = new DataSetTasks();
			try
			{
				oleDbDataAdapterTasks.Fill(dsTasks);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				oleDbDataAdapterTasks.SelectCommand.CommandText = szSelectCmd;
			}
			return dsTasks;
		}

		public DataSetTasks GetTasks(int nTaskID)
		{
			string szSelectCmd = oleDbDataAdapterTasks.SelectCommand.CommandText;
			// A single task by id, with no IsDeleted or Flags filter, so a deleted task or a
			// bookmark is still returned.
			string szSelCommand = String.Format("{0} WHERE {1}.{2}={3}",
				szSelectCmd,
				DBStaticMbr.TASK_TABLE,
				DBStaticMbr.TASK_ID,
				nTaskID);

			oleDbDataAdapterTasks.SelectCommand.CommandText = szSelCommand;
			DataSetTasks dsTasks = new DataSetTasks();
			try
			{
				oleDbDataAdapterTasks.Fill(dsTasks);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				oleDbDataAdapterTasks.SelectCommand.CommandText = szSelectCmd;
			}
			return dsTasks;
		}

		public string GetCategoryName(int nCategoryID)
		{
			// A failed query and an unknown id both give an empty string. Deleted categories are
			// found too, under their GUID names.
			string szSql = String.Format("SELECT Categories.CategoryName FROM Categories WHERE Categories.CategoryID={0}",
				nCategoryID);
			Object objRes = null;
			sqlceCommand.CommandText = szSql;
			try
			{
				objRes = sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException)
			{
				return String.Empty;
			}
			if(objRes != null && objRes != DBNull.Value)
				return objRes.ToString();
			return String.Empty;
		}

		/// <summary>
		/// Wraps DeleteTask in its own transaction and rolls everything back on the first failed
		/// step.
		/// </summary>
		public bool DeleteTask(int nTaskID)
		{
			// The transaction is stored in the static slot, so DBStaticMbr.transaction refers to
			// it after this method returns, whether it was committed or rolled back.
			DBStaticMbr.transaction = sqlceConnectionStorage.BeginTransaction();
			if (!DeleteTask(DBStaticMbr.transaction, nTaskID))
			{
				DBStaticMbr.transaction.Rollback();
				return false;
			}
			DBStaticMbr.transaction.Commit();
			return true;
		}

		public DataSetExclusions GetExclusions()
		{
			// The fixed query keeps only rows with IsDeleted=0 and runs unchanged on every call.
			DataSetExclusions dsExclusions = new DataSetExclusions();
			try
			{
				sqlceDataAdapterExclusions.Fill(dsExclusions);
			}
			catch (SqlCeException)
			{
				return null;			
			}
			return dsExclusions;
		}
		
		/// <summary>
		/// The transaction passed in is whatever the last transactional method left in
		/// DBStaticMbr.transaction. The string key takes DeleteItem's quoted branch and stamps
		/// DateChanged.
		/// </summary>
		public bool DeleteExclusion(string szSite)
		{
			// Soft-deletes every exclusion row whose Site equals the given text.
			return DeleteItem(DBStaticMbr.transaction, DBStaticMbr.EXCLUSIONS_TABLE, DBStaticMbr.EXCLUSIONS_SITE, szSite, false);
		}

		public int AddNewNote(string szName, string szContent)
		{
			// A null transaction runs the insert on its own. The literal "GetDate()" is passed raw
			// by InsertItem, so the creation time comes from the database clock.
			bool bRes = InsertItem(null, DBStaticMbr.SAFENOTES_TABLE,
				DBStaticMbr.SAFENOTES_NAME, szName,
				DBStaticMbr.SAFENOTES_NOTE, szContent,
				DBStaticMbr.SAFENOTES_DTCREATED, "GetDate()");

			if (!bRes)
				return -1;

			object objReturn = null;
			int nNoteID = -1;
			// The select runs on the same connection straight after the insert, so @@Identity
			// gives the new note's key. -1 is returned when it cannot be read.
			string szSelCmd = "SELECT @@Identity";
			sqlceCommand.CommandText = szSelCmd;
			try
			{
				objReturn = sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException) { }
			if (objReturn != null && objReturn != DBNull.Value)
			{
				try
				{
					nNoteID = Convert.ToInt32(objReturn.ToString());
				}
				catch (SqlCeException) { }
			}   
			return nNoteID;
		}

		public bool SetNewSafeName(int nNoteID, string szNewName)
		{
			// Runs outside any transaction and stamps DateChanged on the note.
			return UpdateItem(null, DBStaticMbr.SAFENOTES_TABLE, DBStaticMbr.SAFENOTES_NAME, szNewName, DBStaticMbr.SAFENOTES_NOTEID, nNoteID, ", DateChanged = GetDate()");
		}

		public int GetLoginCount()
		{
			// Counts non-deleted logins. ExecuteScalar boxes COUNT(*) as an int, which is why the
			// cast at the end works, and a failed query gives 0.
			string szSql = String.Format("SELECT COUNT(*) FROM {0} WHERE IsDeleted = 0", DBStaticMbr.LOGIN_TABLE);
			sqlceCommand.CommandText = szSql;
			Object objRes = null;
			try
			{
				objRes = sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException)
			{
				return 0;
			}
			return (int)objRes;
		}

        public int GetDistinctPassCount()
        {
            // One row per distinct Password1 value, so counting the rows gives the number of
            // distinct passwords. All null passwords form one group.
            string szSql = "select count(Password1) from logins WHERE IsDeleted = 0 group by password1";
            sqlceCommand.CommandText = szSql;
            try
            {
                // The reader only moves through the groups, so the loop's count equals the number
                // of GROUP BY groups. For example, passwords a, a, b and null make 3 groups.
                SqlCeDataReader rows = sqlceCommand.ExecuteReader();
                int iCount = 0;
                while (rows.Read())
                {
                    iCount++;
                }

                rows.Close();
                return iCount;
            }
            catch (SqlCeException)
            {
                return 0;
            }
        }

		public int GetSafenotesCount()
		{
			string szSql = String.Format("SELECT COUNT(*) FROM {0} WHERE IsDeleted = 0", DBStaticMbr.SAFENOTES_TABLE);
			sqlceCommand.CommandText = szSql;
			Object objRes = null;
			try
			{
				objRes = sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException)
			{
				return 0;
			}
			return (int)objRes;
		}
		
		public int GetProfilesCount()
		{
			string szSql = String.Format("SELECT COUNT(*) FROM {0} WHERE IsDeleted = 0", DBStaticMbr.PROFILES_TABLE);
			sqlceCommand.CommandText = szSql;
			Object objRes = null;
			try
			{
				objRes = sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException)
			{
				return 0;
			}
			return (int)objRes;
		}
		
		public int GetTaskCount()
		{
			// Together with GetBookmarkCount this divides the non-deleted tasks by whether Flags
			// equals BOOKMARK exactly.
			string szSql = String.Format("SELECT COUNT(*) FROM {0} WHERE {1} <> {2} AND IsDeleted = 0", DBStaticMbr.TASK_TABLE, DBStaticMbr.TASK_FLAGS, (int)TASK_FLAG_BITS.BOOKMARK);
			sqlceCommand.CommandText = szSql;
			Object objRes = null;
			try
			{
				objRes = sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException)
			{
				return 0;
			}
			return (int)objRes;
		}
		
		public int GetBookmarkCount()
		{
			// The complement of GetTaskCount: only tasks whose Flags equals BOOKMARK and that are
			// not deleted.
			string szSql = String.Format("SELECT COUNT(*) FROM {0} WHERE {1} = {2} AND IsDeleted = 0", DBStaticMbr.TASK_TABLE, DBStaticMbr.TASK_FLAGS, (int)TASK_FLAG_BITS.BOOKMARK);
			sqlceCommand.CommandText = szSql;
			Object objRes = null;
			try
			{
				objRes = sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException)
			{
				return 0;
			}
			return (int)objRes;
		}

		/// <summary>
		/// Wraps the two-step note removal in one transaction: links are deleted first, then the
		/// note is soft-deleted.
		/// </summary>
		public bool DeleteSafeNote(int nNoteID)
		{
			DBStaticMbr.transaction = sqlceConnectionStorage.BeginTransaction();
			if (!DeleteSafeNote(DBStaticMbr.transaction, nNoteID))
			{
				DBStaticMbr.transaction.Rollback();
				return false;
			}
			DBStaticMbr.transaction.Commit();
			return true;
		}

		private bool DeleteSafeNote(SqlCeTransaction trans, int nNoteID)
		{
			// The category links are hard-deleted, then the note is soft-deleted through
			// DateChanged. The else only continues the chain and changes nothing.
			if (!DeleteItem(trans, DBStaticMbr.CATEGORYSAFENOTE_TABLE, DBStaticMbr.CATEGORYSAFENOTE_NOTEID, nNoteID, true))
				return false;
			else if (!DeleteItem(trans, DBStaticMbr.SAFENOTES_TABLE, DBStaticMbr.SAFENOTES_NOTEID, nNoteID, false))
				return false;
			return true;
		}
		
		public DataSetTrustedSites GetTrustedSites()
		{
			// The fixed query returns only non-deleted rows and is not modified.
			DataSetTrustedSites dsTrustedSites = new DataSetTrustedSites();
			try
			{
				sqlceDataAdapterTrustedSites.Fill(dsTrustedSites);
			}
			catch (SqlCeException)
			{
				return null;
			}
			return dsTrustedSites;
		}

		public bool AddNewTrustedSite(string szName)
		{
			// The only pair is the site name, which InsertItem quotes with its quotes doubled. No
			// transaction is used.
			return InsertItem(null, DBStaticMbr.TRUSTED_TABLE, DBStaticMbr.TRUSTED_SITENAME, szName);
		}

		public bool SetNewTrustedSite(string szOldName, string szNewName)
		{
			// Matches the row by its old name, which is quoted as a string key. No date column is
			// touched.
			return UpdateItem(null, DBStaticMbr.TRUSTED_TABLE, DBStaticMbr.TRUSTED_SITENAME, szNewName, DBStaticMbr.TRUSTED_SITENAME, szOldName, "");
		}

		public bool DeleteTrustedSite(string szSite)
		{
			// Soft-deletes by site name. Because the key is a string, DeleteItem quotes it and
			// escapes its quotes.
			return DeleteItem(null, DBStaticMbr.TRUSTED_TABLE, DBStaticMbr.TRUSTED_SITENAME, szSite, false);
		}

		/// <summary>
		/// Every token must appear in the column (AND), while the callers OR the per-column filters
		/// together. For example, tokens {"foo","bar"} on l.LoginName give "l.LoginName LIKE
		/// '%foo%' AND l.LoginName LIKE '%bar%'". Tokens are pasted as-is, so callers double quotes
		/// first. An empty token, from a double space, yields '%%' and matches any non-null value.
		/// </summary>
		private string ComputeSearchFilter(string[] search_strings, string search_key)
		{
			string search_filter = String.Empty;
			foreach (string tok in search_strings)
			{
				// " AND " is put in front of every term except the first, so a single token
				// produces one LIKE with no connector.
				if (search_filter.Length > 0)
					search_filter += " AND ";
				search_filter += String.Format("{0} LIKE '%{1}%'", search_key, tok);
			} 
			return search_filter;
		}

		public DataSetSearchObjects SearchLoginTable(string szSearchString, int nCategoryID)
		{
			DataSetSearchObjects dsSearch = new DataSetSearchObjects();
			// Quotes are doubled before the split so that every token is already safe for a '...'
			// literal.
			string szSearch = szSearchString.Replace("'", "''");// escape quotes
			// For example, "foo bar" splits into {"foo","bar"}. Two spaces in a row produce an
			// empty token between them.
			string[] search_strings = szSearch.Split(new char[] { ' ' });

			string szSelectCmd = sqlceDataAdapterSearchLogins.SelectCommand.CommandText;
			// A category id of 0 or below drops the category condition. cl2 restricts logins to
			// the chosen category, while cl and c return one row per category of each matching
			// login. DISTINCT removes duplicates from the LoginSites join.
			String szSql =
				"SELECT DISTINCT l.LoginName, l.LoginID, c.CategoryName" +
				" FROM Logins l inner join categorylogin cl on l.loginID = cl.loginID and l.IsDeleted=0" +
				" inner join LoginSites ls on l.LoginID = ls.LoginID and ls.IsDeleted=0 left join Categories c on c.CategoryID = cl.CategoryID" +
				" inner join CategoryLogin cl2 on cl2.LoginID = l.LoginID" +
				" WHERE " +
				" (cl2.CategoryID = {0} OR {0}<=0) AND" +
				" (({1}) OR" +
				" ({2}) OR" +
				" ({3}) OR" +
				" ({4}) OR" +
				" ({5}))" +
				" order by l.LoginID, c.CategoryName";

			string strLoginNameFilter = ComputeSearchFilter(search_strings, "l.LoginName");
			string strNoteFilter = ComputeSearchFilter(search_strings, "l.Note");
			string strUserName1Filter = ComputeSearchFilter(search_strings, "l.UserName1");
			string strUserName2Filter = ComputeSearchFilter(search_strings, "l.UserName2");
			string strSiteFullName = ComputeSearchFilter(search_strings, "ls.SiteFullName");

			// {0} appears twice in the template. For example, category 0 gives "(cl2.CategoryID =
			// 0 OR 0<=0)", which is always true, so the text filter alone decides. The inner joins
			// still require a live site and at least one category link.
			szSql = String.Format(szSql, nCategoryID.ToString(), strLoginNameFilter, strNoteFilter, strUserName1Filter, strUserName2Filter, strSiteFullName);

			sqlceDataAdapterSearchLogins.SelectCommand.CommandText = szSql;
			try
			{
				sqlceDataAdapterSearchLogins.Fill(dsSearch);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				sqlceDataAdapterSearchLogins.SelectCommand.CommandText = szSelectCmd;
			}
			return dsSearch;
		}

		public DataSetSearchObjects SearchTaskTable(string szSearchString, int nCategoryID, bool fBookmarks)
		{
			DataSetSearchObjects dsSearch = new DataSetSearchObjects();
			string szSearch = szSearchString.Replace("'", "''");// escape quotes
			string[] search_strings = szSearch.Split(new char[] { ' ' });

			// Order of colums must be as on the normal search query - important !!!
			string szSelectCmd = oleDbDataAdapterSearchTasks.SelectCommand.CommandText;
			// The column order matches the adapter's "Objects" mapping, which maps by name. The ct
			// join lists every category of a task, and the ct2 join applies the optional category
			// filter, where 0 or below means all categories.
			string szSql = String.Format(
				"SELECT DISTINCT t.TaskName, t.TaskID, c.CategoryName FROM Tasks t left join CategoryTask ct on t.TaskID = ct.TaskID " +
				"left join Categories c on c.CategoryID = ct.CategoryID inner join CategoryTask ct2 on t.TaskID = ct2.TaskID and t.IsDeleted=0 WHERE (ct2.CategoryID = {0} OR {0}<=0) AND (({1}) OR ({2}))",
				nCategoryID, ComputeSearchFilter(search_strings, "t.TaskName"), ComputeSearchFilter(search_strings, "t.Note"));
			// Bookmarks are tasks whose Flags equals BOOKMARK exactly. Every other Flags value
			// counts as an ordinary task here.
			if (fBookmarks)
				szSql += String.Format(" AND t.Flags = {0} order by t.TaskID", (int)TASK_FLAG_BITS.BOOKMARK);
			else
				szSql += String.Format(" AND t.Flags <> {0} order by t.TaskID", (int)TASK_FLAG_BITS.BOOKMARK);
			// Although ct and c are left joins, the inner join on ct2 still requires at least one
			// category link, so a task that has no category never appears, even when the category
			// id is 0.
			oleDbDataAdapterSearchTasks.SelectCommand.CommandText = szSql;
			try
			{
				oleDbDataAdapterSearchTasks.Fill(dsSearch);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				oleDbDataAdapterSearchTasks.SelectCommand.CommandText = szSelectCmd;
			}
			return dsSearch;
		}

		public DataSetSafeNotes SearchSafeNotesTable(string szSearchString, int nCategoryID)
		{
			DataSetSafeNotes dsSearch = new DataSetSafeNotes();
			string szSearch = szSearchString.Replace("'", "''");// escape quotes
			string[] search_strings = szSearch.Split(new char[] { ' ' });

			string szSelectCmd = sqlceDataAdapterSafeNotes.SelectCommand.CommandText;
			// Same shape as the login search: a category id of 0 or below means no category
			// filter, and results come one row per category of each matching note.
			string szSql = String.Format(
				"SELECT DISTINCT s.SafeName, s.SafeNoteID, c.CategoryName FROM SafeNotes s inner join CategorySafeNote cs on s.SafeNoteID = cs.SafeNoteID and s.IsDeleted=0 left join Categories c on c.CategoryID = cs.CategoryID " +
				"inner join CategorySafeNote cs2 on cs2.SafeNoteID = s.SafeNoteID WHERE (cs2.CategoryID = {0} OR {0}<=0) AND (({1}) OR ({2})) order by s.SafeNoteID",
				nCategoryID, ComputeSearchFilter(search_strings, "s.SafeName"), ComputeSearchFilter(search_strings, "s.SafeNote"));

			// The selected names SafeName, SafeNoteID and CategoryName match the adapter's
			// SafeNotes mapping, so the search result fills the same typed set that
			// GetSafeNotesNames returns.
			sqlceDataAdapterSafeNotes.SelectCommand.CommandText = szSql;
			try
			{
				sqlceDataAdapterSafeNotes.Fill(dsSearch);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				sqlceDataAdapterSafeNotes.SelectCommand.CommandText = szSelectCmd;
			}
			return dsSearch;
		}

		public DataSetCategoriesTask GetCategoriesForTaskID(int nTaskID)
		{
			DataSetCategoriesTask dsCategoriesTask = new DataSetCategoriesTask();
			string szSelectCmd = oleDbDataAdapterCategoriesTask.SelectCommand.CommandText;
			// For example, task 3 appends " WHERE <CategoryTask>.<TaskID>=3", giving one row per
			// category the task belongs to, with its icon name.
			string szSelCommand = String.Format("{0} WHERE {1}.{2}={3}", szSelectCmd, DBStaticMbr.CATEGORYTASK_TABLE, DBStaticMbr.CATEGORYTASK_TASKID, nTaskID);

			oleDbDataAdapterCategoriesTask.SelectCommand.CommandText = szSelCommand;
			try
			{
				oleDbDataAdapterCategoriesTask.Fill(dsCategoriesTask);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				oleDbDataAdapterCategoriesTask.SelectCommand.CommandText = szSelectCmd;
			}
			return dsCategoriesTask;
		}

		public DataSetCategoriesLogin GetCategoriesForLoginID(int nLoginID)
		{
			DataSetCategoriesLogin dsCategoriesLogin = new DataSetCategoriesLogin();
			string szSelectCmd = oleDbDataAdapterCategoriesLogin.SelectCommand.CommandText;
			// Same as the task version, filtering the CategoryLogin rows on the login id.
			string szSelCommand = String.Format("{0} WHERE {1}.{2}={3}", szSelectCmd, DBStaticMbr.CATEGORYLOGIN_TABLE, DBStaticMbr.CATEGORYLOGIN_LOGINID, nLoginID);

			oleDbDataAdapterCategoriesLogin.SelectCommand.CommandText = szSelCommand;
			try
			{
				oleDbDataAdapterCategoriesLogin.Fill(dsCategoriesLogin);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				oleDbDataAdapterCategoriesLogin.SelectCommand.CommandText = szSelectCmd;
			}
			return dsCategoriesLogin;
		}

		public DataSetCategoriesTask GetCategoriesForSafeNoteID(int nSafeNoteID)
		{
			DataSetCategoriesTask dsCategoriesTask = new DataSetCategoriesTask();
			string szSelectCmd = oleDbDataAdapterCategoriesTask.SelectCommand.CommandText;
			// The task query joins the note links instead of the task links.
			string szSelCommand = String.Format("{0} WHERE {1}.{2}={3}", szSelectCmd.Replace(DBStaticMbr.CATEGORYTASK_TABLE, DBStaticMbr.CATEGORYSAFENOTE_TABLE), DBStaticMbr.CATEGORYSAFENOTE_TABLE, DBStaticMbr.CATEGORYSAFENOTE_NOTEID, nSafeNoteID);

			oleDbDataAdapterCategoriesTask.SelectCommand.CommandText = szSelCommand;
			try
			{
				oleDbDataAdapterCategoriesTask.Fill(dsCategoriesTask);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				oleDbDataAdapterCategoriesTask.SelectCommand.CommandText = szSelectCmd;
			}
			return dsCategoriesTask;
		}

		private bool IsLoginInDB(SqlCeTransaction trans, string szSite, string szUserName)
		{
			// For example, site a.com and user bob give "... where (<Logins>.<UserName1> = 'bob'
			// AND <LoginSites>.<SiteFullName> = 'a.com')". An empty user name writes "is null"
			// instead of an equality test. IsDeleted is not checked, so a deleted login also
			// counts as present.
			string szSql = String.Format("SELECT COUNT(*) from {0} inner join {1} on {0}.{2} = {1}.{3} where ({0}.{4} {5} AND {1}.{6} = '{7}')",
				DBStaticMbr.LOGIN_TABLE,
				DBStaticMbr.LOGINSITE_TABLE,
				DBStaticMbr.LOGIN_ID,
				DBStaticMbr.LOGINSITE_LOGINID,
				DBStaticMbr.LOGIN_USR1,
				szUserName.Length == 0 ? "is null" : String.Format("= '{0}'", szUserName.Replace("'", "''")),					
				DBStaticMbr.LOGINSITE_FULLSITE,
				szSite.Replace("'", "''"));
			sqlceCommand.CommandText = szSql;
			sqlceCommand.Transaction = trans;
			int nCount = 0;
			try
			{
				nCount = (int)sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException)
			{
				return false;
			}
			if (nCount == 0)
				return false;
			return true;
		}

		/// <summary>
		/// Imports each login marked KeepLogin inside its own transaction. Logins already present
		/// are committed without changes and skipped. Any exception rolls back only that login and
		/// moves on. The return value counts committed new logins, and the dirty flag is raised
		/// once, at the end, when that count is above zero.
		/// </summary>
		public int StoreLogins(ArrayList arrLoginField)
		{
			int nLoginsCnt = 0;
			XmlDocument xmlDoc = new XmlDocument();
			XmlElement xmlNode = null;
			string szIconName;
			int nIconID;
			// Every imported login and newly created category gets the first icon. The import is
			// refused when no icon can be read.
			bool bRes = GetFirstIcon(null, out szIconName, out nIconID);
			if (!bRes)
				throw new Exception("Can't get icon for login");

			foreach (SytarixImport.LoginField login in arrLoginField)
			{
				if (!login.KeepLogin)
					continue;

				// start transcation
				DBStaticMbr.transaction = sqlceConnectionStorage.BeginTransaction();
				// The transaction just begun is held only in the static slot. Every helper call
				// below receives it, so all rows for this one login are committed or rolled back
				// together.
				try
				{
					string szSite = login.SiteName;
					String szLoginName;
					String szUserName;
					String szUserValue;

					if (login.LoginName == null || login.LoginName.Length == 0)
						login.LoginName = String.Format("{0}->{1}", login.UserName, login.SiteName);

					// Index 0 asks for the first user-name field. The out values are the field's
					// name, used for the descriptor, and its value, which is stored in UserName1.
					login.GetLoginUserName(out szUserName, out szUserValue, 0);
					if (szUserName != null && szUserName.Length > 0)
					{
						// A user name ending in "$" is stored as the WIN32PASS marker. Any other
						// name is wrapped as <TEXT HTMLNAME="..."/>.
						if(szUserName.EndsWith("$"))
						{
							szUserName = "WIN32PASS";
						}
						else
						{
							xmlNode = xmlDoc.CreateElement("TEXT");
							xmlNode.SetAttribute("HTMLNAME", szUserName);
							szUserName = xmlNode.OuterXml;
						}
					}
					// The duplicate test matches on site plus the UserName1 column, using
					// szUserValue, which is the value later stored in UserName1. An empty name
					// matches rows whose UserName1 is null.
					if (IsLoginInDB(DBStaticMbr.transaction, szSite, szUserValue))
					{
						DBStaticMbr.transaction.Commit();
						continue;
					}

					String szPassword1;
					String szPass1Value;
					login.GetLoginPassord(out szPassword1, out szPass1Value, 0);
					if (szPassword1 != null && szPassword1.Length > 0)
					{
						// The password gets the same treatment as the user name: "$"-suffixed
						// values become WIN32PASS, and others are wrapped as <PASSWORD
						// HTMLNAME="..."/>.
						if(szPassword1.EndsWith("$"))
						{
							szPassword1 = "WIN32PASS";
						}
						else
						{
							xmlNode = xmlDoc.CreateElement("PASSWORD");
							xmlNode.SetAttribute("HTMLNAME", szPassword1);
							szPassword1 = xmlNode.OuterXml;
						}
					}

					// The Logins row gets the plain user value and password value. The XML
					// descriptors built above go to the LoginSites row in the next insert, as
					// UserDesc1 and PasswordDesc1.
					int nLoginID = InsertDataToLogins(DBStaticMbr.transaction, login.LoginName, szUserValue, null, szPass1Value, null, null, nIconID);

					string szSiteHost = null;
					// The host part is used when SiteName parses as an absolute URI. Otherwise the
					// raw SiteName is stored.
					try
					{
						Uri siteUrl = new Uri(login.SiteName);
						szSiteHost = siteUrl.Host;
					}
					catch (Exception)
					{
						szSiteHost = login.SiteName;
					}
					// -1 keeps the DefaultTaskID column out of the insert, because
					// InsertDataToLoginSites writes it only for 0 or above.
					int nLoginSiteID = InsertDataToLoginSites(DBStaticMbr.transaction, nLoginID, -1, LOGIN_TYPES.LOGIN_TYPE_INCOMPLETE, szSiteHost, login.SiteName, szUserName, null, szPassword1, null);

					string szFieldName;
					string szFieldDesc;
					int iField = 0;
					// iField is post-incremented, so the fields are read in order 0, 1, 2… until
					// the source reports no more. An empty name stores an empty descriptor, a "$"
					// suffix stores WIN32PASS, and any other name is wrapped as COMBO.
					while (login.GetLoginAdditionalField(out szFieldName, out szFieldDesc, iField++))
					{
						// build xml
						if (szFieldName == null || szFieldName.Length == 0)
						{
							// The field description is passed into the LOGINFIELD_FIELD column and
							// the descriptor into LOGINFIELD_FIELDDESC. A failure throws, which
							// rolls back this login.
							InsertDataToLoginField(DBStaticMbr.transaction, szFieldDesc, nLoginSiteID, String.Empty);
						}
						else if (szFieldName.EndsWith("$"))
						{
							InsertDataToLoginField(DBStaticMbr.transaction, szFieldDesc, nLoginSiteID, "WIN32PASS");
						}
						else
						{
							xmlNode = xmlDoc.CreateElement("COMBO");
							xmlNode.SetAttribute("HTMLNAME", szFieldName);
							InsertDataToLoginField(DBStaticMbr.transaction, szFieldDesc, nLoginSiteID, xmlNode.OuterXml);
						}
					}

					ArrayList arrCategories = login.GetCategoriesList();
					foreach (string szCategory in arrCategories)
					{
						string szSelCmd = "Select {0} from {1} where {2}='{3}'";   
						object[] os = new object[4]{DBStaticMbr.CATEGORY_ID,
													DBStaticMbr.CATEGORY_TABLE,
													DBStaticMbr.CATEGORY_NAME,
													EscapeQuotes(szCategory)};
						// The object array is passed as String.Format's params argument, so os[0]
						// to os[3] fill {0} to {3}, with the category name escaped.
						string szSql = String.Format(szSelCmd, os);
						sqlceCommand.Transaction = DBStaticMbr.transaction;
						sqlceCommand.CommandText = szSql;
						Object objId = null;
						// This select runs without a try, so a failure goes to the outer catch and
						// rolls the whole login back.
						objId = sqlceCommand.ExecuteScalar();
						if (objId == null || objId == DBNull.Value)
						{
							// insert category
							bRes = AddCategory(DBStaticMbr.transaction, szCategory, nIconID);
							if (bRes)
								objId = GetLastID(DBStaticMbr.transaction);
							else
								throw new Exception("Failed to add category");
						}
						if (objId != null && objId != DBNull.Value)
						{
							// insert category login value
							int nCategoryID = Convert.ToInt32(objId.ToString());
							bRes = InsertItem(DBStaticMbr.transaction, DBStaticMbr.CATEGORYLOGIN_TABLE, DBStaticMbr.CATEGORYLOGIN_LOGINID, nLoginID, DBStaticMbr.CATEGORYLOGIN_CATEGORYID, nCategoryID);
							if (!bRes)
								throw new Exception("Could not insert login to category");
						}
					}
					// The counter goes up only after the commit succeeds, so a login that was
					// rolled back or skipped as a duplicate is not counted.
					DBStaticMbr.transaction.Commit();
					++nLoginsCnt;
				}
				catch (Exception)
				{
					// Each failure is contained to one login. The loop then goes on with the next
					// login, under a new transaction.
					DBStaticMbr.transaction.Rollback();
				}
			}
			if (nLoginsCnt > 0)
				SetCrntDbSyncDirtyFlag();
			return nLoginsCnt;
		}

		private bool IsTaskInDB(SqlCeTransaction trans, string szScript)
		{
			// IsDeleted is not tested, so a bookmark whose task row was soft-deleted still counts
			// as present and is not imported again.
			string szSql = String.Format("SELECT COUNT(*) from {0} where {1} LIKE '{2}'",
				DBStaticMbr.TASK_TABLE,
				DBStaticMbr.TASK_SCRIPT,
				szScript.Replace("'", "''"));
			sqlceCommand.CommandText = szSql;
			sqlceCommand.Transaction = trans;
			int nCount = 0;
			try
			{
				nCount = (int)sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException)
			{
				return false;
			}
			if (nCount == 0)
				return false;
			return true;
		}

		/// <summary>
		/// Imports each bookmark marked KeepLink in its own transaction. A bookmark whose script
		/// already exists is skipped. A failed insert, a missing id or a failed category link rolls
		/// back only that bookmark. The return value counts committed new bookmarks.
		/// </summary>
		public int StoreBookmarks(ArrayList arrBookmarks, bool bShowInToolbar)
		{
			int nBookmarksCnt = 0;
			string szIconName;
			int nIconID;
			bool bRes = GetFirstIcon(null, out szIconName, out nIconID);
			if (!bRes)
				return nBookmarksCnt;
			// create bookmarks DLE
			XmlDocument xmlDoc = new XmlDocument();
			// One START element is reused for every bookmark. SetAttribute replaces URL each time,
			// so OuterXml is always "<START URL=\"...\" />" for the current link only.
			XmlElement xmlNode = xmlDoc.CreateElement("START");
			XmlNode xmlRoot = xmlNode;

			// -1 marks "no UI index". It is what the task and category inserts receive when
			// toolbar placement is off.
			int itemIndexMax = -1;
			int catIndexMax = -1;
			// UI indexes are assigned only when bShowInToolbar is set. The starting values are the
			// current maxima.
			if (bShowInToolbar)
			{
				itemIndexMax = GetMaxUIIndex(DBStaticMbr.TASK_UIINDEX, DBStaticMbr.TASK_TABLE);
				catIndexMax = GetMaxUIIndex(DBStaticMbr.CATEGORY_INDEX, DBStaticMbr.CATEGORY_TABLE);
			}

			foreach (LinksCategories link in arrBookmarks)
			{
				if (!link.KeepLink)
					continue;
				// start transcation
				DBStaticMbr.transaction = sqlceConnectionStorage.BeginTransaction();
				try
				{
					// URL is overwritten in place on the same element, so the OuterXml read next
					// holds only this link's target.
					xmlNode.SetAttribute("URL", link.LinkTarget);
					string szBookmark = xmlRoot.OuterXml;
					// The script is compared with LIKE after quote doubling, so any % or _ in the
					// URL acts as a wildcard in this duplicate test.
					if (IsTaskInDB(DBStaticMbr.transaction, szBookmark))
					{
						DBStaticMbr.transaction.Commit();
						continue;
					}

					int nBookmarkFlag = (int)TASK_FLAG_BITS.BOOKMARK;
					// With toolbar placement, each new bookmark takes the previous maximum plus
					// one. For example, a maximum of 5 gives 6, then 7. Without it the value stays
					// -1.
					itemIndexMax = (itemIndexMax > -1) ? itemIndexMax + 1 : -1;

					// Seven pairs: the icon, type 0, the name, the UI index, the START script, the
					// BOOKMARK flag and the note. All of them go into one INSERT.
					bRes = InsertItem(DBStaticMbr.transaction,
						DBStaticMbr.TASK_TABLE,
						DBStaticMbr.TASK_ICONID, nIconID,
						DBStaticMbr.TASK_TYPE, 0,
						DBStaticMbr.TASK_NAME, link.LinkName,
						DBStaticMbr.TASK_UIINDEX, itemIndexMax,
						DBStaticMbr.TASK_SCRIPT, szBookmark,
						DBStaticMbr.TASK_FLAGS, nBookmarkFlag,
						DBStaticMbr.TASK_NOTE, link.LinkNotes);
					if (!bRes)
					{
						// A failed insert is rolled back here. The incremented itemIndexMax is not
						// wound back, so the next bookmark skips that index.
						DBStaticMbr.transaction.Rollback();
						continue;
					}

					// The identity is read inside the same transaction right after the insert. -1
					// means it could not be read, and the bookmark is dropped.
					int nBookmarkID = GetLastID(DBStaticMbr.transaction);
					if (nBookmarkID == -1)
					{
						DBStaticMbr.transaction.Rollback();
						continue;
					}

					ArrayList arrCategories = link.GetCategoriesList();
					try
					{
						foreach (string szCategory in arrCategories)
						{
							string szSelCmd = "Select {0} from {1} where {2}='{3}'";   
							object[] os = new object[4]{DBStaticMbr.CATEGORY_ID,
														DBStaticMbr.CATEGORY_TABLE,
														DBStaticMbr.CATEGORY_NAME,
														EscapeQuotes(szCategory)};
							string szSql = String.Format(szSelCmd, os);
							sqlceCommand.Transaction = DBStaticMbr.transaction;
							sqlceCommand.CommandText = szSql;
							Object objId = null;
							objId = sqlceCommand.ExecuteScalar();
							if (objId == null || objId == DBNull.Value)
							{
								// New categories are numbered after the current category maximum
								// in the same way. The value stays -1 when toolbar placement is
								// off.
								catIndexMax = (catIndexMax > -1) ? catIndexMax + 1 : -1;

								// insert category
								bRes = AddCategory(DBStaticMbr.transaction, szCategory, nIconID, catIndexMax);
								// Unlike StoreLogins, a category that fails to insert does not
								// throw. objId stays null, the link is skipped, and the bookmark
								// is still committed without that category.
								if (bRes)
								{
									objId = GetLastID(DBStaticMbr.transaction);
								}
							}
							if (objId != null && objId != DBNull.Value)
							{
								// insert category bookmark value
								int nCategoryID = Convert.ToInt32(objId.ToString());
								bRes = InsertItem(DBStaticMbr.transaction, DBStaticMbr.CATEGORYTASK_TABLE, DBStaticMbr.CATEGORYTASK_TASKID, nBookmarkID, DBStaticMbr.CATEGORYTASK_CATEGORYID, nCategoryID);
								if (!bRes)
									throw new Exception("Could not add link to tag");
							}
						}
					}
					catch (Exception)
					{
						// A failure in the category loop rolls back the whole bookmark, including
						// its task row, and the loop moves on.
						DBStaticMbr.transaction.Rollback();
						continue;
					}
					DBStaticMbr.transaction.Commit();
					++nBookmarksCnt;
				}
				catch (Exception)
				{
					// This catch handles exceptions thrown before the category loop, such as one
					// from the duplicate check or the insert, and rolls back this bookmark only.
					DBStaticMbr.transaction.Rollback();
				}
			}
			if (nBookmarksCnt > 0)
				SetCrntDbSyncDirtyFlag();
			return nBookmarksCnt;
		}

		/// <summary>
		/// Returns -1 on error and also on an empty table, because converting the DBNull from MAX
		/// throws and is caught.
		/// </summary>
		private int GetMaxUIIndex(string szColumn, string szTable)
		{
			// For example, with indexes 2, 5 and 3 MAX returns 5. The shared command keeps its
			// current Transaction while the query runs.
			string szSql = String.Format("SELECT MAX({0}) FROM {1}", szColumn, szTable);
			sqlceCommand.CommandText = szSql;
			Object objRes = null;
			try
			{
				objRes = sqlceCommand.ExecuteScalar();
				return Convert.ToInt32(objRes);
			}
			catch (Exception)
			{
				return -1;
			}
		}

		public int GetLastID(SqlCeTransaction trans)
		{
			Object objRes = null;
			int nID = -1;
			string szSql = "SELECT @@Identity";
			// @@Identity is the last identity created on this connection, so it must be read
			// before any other insert runs on it.
			sqlceCommand.Transaction = trans;
			sqlceCommand.CommandText = szSql;
			try
			{
				objRes = sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException)
			{
				return nID;
			}
			if (objRes != null && objRes != DBNull.Value)
			{
				try
				{
					nID = Convert.ToInt32(objRes.ToString());
				}
				catch (Exception) { }
			}
			return nID;
		}

		public int InsertDataToLogins(SqlCeTransaction trans, string szLoginName, string szUserName1, string szUserName2, string szPassword1, string szPassword2, string szNote, int nIconID)
		{
			// parameters UserName1, UserName2
			String szSelCmd = "INSERT INTO Logins(LoginName";
			// For example, name "A's", user bob and icon 2 give "INSERT INTO Logins(LoginName,
			// UserName1, IconID, DateCreated) VALUES('A''s', 'bob', 2, GetDate())". Empty or null
			// text fields are left out of both lists.
			String szSelVal = String.Format("VALUES('{0}'", EscapeQuotes(szLoginName));
			if (szUserName1 != null && szUserName1.Length > 0)
			{
				szSelCmd += ", UserName1";
				szSelVal += String.Format(", '{0}'", EscapeQuotes(szUserName1));
			}
			if (szUserName2 != null && szUserName2.Length > 0)
			{
				szSelCmd += ", UserName2";
				szSelVal += String.Format(", '{0}'", EscapeQuotes(szUserName2));
			}
			if (szPassword1 != null && szPassword1.Length > 0)
			{
				szSelCmd += ", Password1";
				szSelVal += String.Format(", '{0}'", EscapeQuotes(szPassword1));
			}
			if (szPassword2 != null && szPassword2.Length > 0)
			{
				szSelCmd += ", Password2";
				szSelVal += String.Format(", '{0}'", EscapeQuotes(szPassword2));
			}
			if (szNote != null && szNote.Length > 0)
			{
				szSelCmd += ", Note";
				szSelVal += String.Format(", '{0}'", EscapeQuotes(szNote));
			}
			// An icon id of 0 or below leaves IconID out of the insert, so the column takes
			// whatever default the table gives it.
			if (nIconID > 0)
			{
				szSelCmd += ", IconID";
				szSelVal += String.Format(", {0}", nIconID);
			}
			szSelCmd += ", DateCreated";
			szSelVal += ", GetDate()";
			szSelCmd = String.Format("{0}) {1})", szSelCmd, szSelVal);
			sqlceCommand.CommandText = szSelCmd;
			sqlceCommand.Transaction = trans;
			try
			{
				sqlceCommand.ExecuteNonQuery();
			}
			catch (SqlCeException sqlEx)
			{
				// The error leaves as an exception rather than as -1, so StoreLogins' catch rolls
				// back the whole login.
				throw sqlEx.InnerException;
			}
			Object objRes = null;
			int nLoginID = -1;
			string szSql = "SELECT @@Identity";
			sqlceCommand.CommandText = szSql;
			try
			{
				objRes = sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException sqlEx)
			{
				throw sqlEx.InnerException;
			}
			if (objRes != null && objRes != DBNull.Value)
			{
				try
				{
					nLoginID = Convert.ToInt32(objRes.ToString());
				}
				catch (Exception ex)
				{
					throw ex.InnerException;
				}
			}
			return nLoginID;
		}

		/// <summary>
		/// Throws on failure so that StoreLogins rolls the whole login back.
		/// </summary>
		private void InsertDataToLoginField(SqlCeTransaction trans, string szFieldName, int nLoginSiteID, string szFieldDesc)
		{
			// The three pairs become one insert of the field name, the site id (written bare) and
			// the descriptor, with both strings quoted.
			if (!InsertItem(trans, DBStaticMbr.LOGINFIELD_TABLE,
				DBStaticMbr.LOGINFIELD_FIELD, szFieldName,
				DBStaticMbr.LOGINFIELD_LOGINSITEID, nLoginSiteID,
				DBStaticMbr.LOGINFIELD_FIELDDESC, szFieldDesc))
				throw new Exception("Error inserting data into LoginField table");
		}

		/// <summary>
		/// LoginID and LoginType are always written. DefaultTaskID is written only when it is 0 or
		/// above, and each text column only when it is non-empty. Returns the new LoginSiteID, or
		/// -1.
		/// </summary>
		private int InsertDataToLoginSites(SqlCeTransaction trans, int nLoginID, int nDefaultTaskID,
			LOGIN_TYPES ltLogType, string szSite, string szSiteFullName,
			string szUserDesc1, string szUserDesc2, string szPasswordDesc1, string szPasswordDesc2)
		{
			String szSelCmd = "INSERT INTO LoginSites(LoginID";
			String szSelVal = String.Format("VALUES({0}", nLoginID);
			// 0 is accepted as a task id. Only negative values such as StoreLogins' -1 leave the
			// column out.
			if (nDefaultTaskID >= 0)
			{
				szSelCmd += ", DefaultTaskID";
				szSelVal += String.Format(", {0}", nDefaultTaskID);
			}
			szSelCmd += ", LoginType";
			// LoginType is always written, as the enum's integer value.
			szSelVal += String.Format(", {0}", (int)ltLogType);
			if (szSite != null && szSite.Length > 0)
			{
				szSelCmd += ", Site";
				szSelVal += String.Format(", '{0}'", EscapeQuotes(szSite));
			}
			if (szSiteFullName != null && szSiteFullName.Length > 0)
			{
				szSelCmd += ", SiteFullName";
				szSelVal += String.Format(", '{0}'", EscapeQuotes(szSiteFullName));
			}
			if (szUserDesc1 != null && szUserDesc1.Length > 0)
			{
				szSelCmd += ", UserDesc1";
				szSelVal += String.Format(", '{0}'", EscapeQuotes(szUserDesc1));
			}
			if (szUserDesc2 != null && szUserDesc2.Length > 0)
			{
				szSelCmd += ", UserDesc2";
				szSelVal += String.Format(", '{0}'", EscapeQuotes(szUserDesc2));
			}
			if (szPasswordDesc1 != null && szPasswordDesc1.Length > 0)
			{
				szSelCmd += ", PasswordDesc1";
				szSelVal += String.Format(", '{0}'", EscapeQuotes(szPasswordDesc1));
			}
			if (szPasswordDesc2 != null && szPasswordDesc2.Length > 0)
			{
				szSelCmd += ", PasswordDesc2";
				szSelVal += String.Format(", '{0}'", EscapeQuotes(szPasswordDesc2));
			}
			szSelCmd = String.Format("{0}) {1})", szSelCmd, szSelVal);
			sqlceCommand.CommandText = szSelCmd;
			sqlceCommand.Transaction = trans;
			try
			{
				sqlceCommand.ExecuteNonQuery();
			}
			catch (SqlCeException sqlEx)
			{
				throw sqlEx.InnerException;
			}
			Object objRes = null;
			int nLoginSiteID = -1;
			string szSql = "SELECT @@Identity";
			sqlceCommand.CommandText = szSql;
			try
			{
				objRes = sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException sqlEx)
			{
				throw sqlEx.InnerException;
			}
			if (objRes != null && objRes != DBNull.Value)
			{
				try
				{
					nLoginSiteID = Convert.ToInt32(objRes.ToString());
				}
				catch (Exception ex)
				{
					throw ex.InnerException;
				}
			}
			return nLoginSiteID;
		}
		
		public int CountExpLogin(int nDaysBack)
		{
			string szSql = String.Empty;
			int nCount = 0;
			// 0 counts logins already expired. A positive value counts logins expiring between now
			// and a date seven days ahead. A negative value returns 0 without querying.
			if(nDaysBack == 0)
			{
                szSql = "select count(*) from Logins where ExpirationDate <= GetDate()";
			}
			else if(nDaysBack > 0)
			{
				// CONVERT with style 101 and no time part gives midnight. For example, on the 10th
				// the upper bound is the 17th at 00:00, so logins expiring later that day are not
				// counted.
				szSql = String.Format("select count(*) from Logins where ExpirationDate <= CONVERT(datetime, '{0}', 101) AND ExpirationDate > GetDate()",
						DateTime.Now.AddDays(7).ToString("d", DateTimeFormatInfo.InvariantInfo));
			}
			else
				return 0;
			try
			{
				sqlceCommand.CommandText = szSql;
				nCount = (int)sqlceCommand.ExecuteScalar();
			}
			catch(SqlCeException)
			{
				return nCount;	
			}
			return nCount;
		}
		
		public int CountCategories(string szCategoryName)
		{
			// Counts rows of every state. Soft-deleted categories no longer match because they
			// were renamed to a GUID.
			string szSql = String.Format("select count(*) from Categories where CategoryName = '{0}'", EscapeQuotes(szCategoryName));
			int nCount = 0;
			try
			{
				sqlceCommand.CommandText = szSql;
				// A failed query returns 0, the same as a name that is not used.
				nCount = (int)sqlceCommand.ExecuteScalar();
			}
			catch(SqlCeException)
			{
				return nCount;	
			}
			return nCount;
		}

		public DataSetPasswordHistory GetPasswordHistory(int nLoginID)
		{
			// History rows come back oldest first.
			string szSelectCmd = oleDbDataAdapterPasswordHistory.SelectCommand.CommandText;
			// For example, login 5 appends " WHERE <LoginID column>=5 ORDER BY DateChanged" to the
			// base text.
			string szSelCommand = String.Format("{0} WHERE {1}={2} ORDER BY DateChanged", szSelectCmd, DBStaticMbr.LOGINPH_LOGINID, nLoginID);

			oleDbDataAdapterPasswordHistory.SelectCommand.CommandText = szSelCommand;
			DataSetPasswordHistory dsPassHist = new DataSetPasswordHistory();
			try
			{
				oleDbDataAdapterPasswordHistory.Fill(dsPassHist);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				oleDbDataAdapterPasswordHistory.SelectCommand.CommandText = szSelectCmd;
			}
			return dsPassHist;
		}

		public bool AddPasswordToHistory(SqlCeTransaction trans, int nLoginID, string szPass1, string szPass2)
		{
			// Only non-empty passwords become columns. The change time is always set with
			// GetDate().
			String szSelCmd = String.Format("INSERT INTO {0}(LoginID", DBStaticMbr.LOGINPH_TABLE);
			String szSelVal = String.Format("VALUES({0}", nLoginID);
			if (szPass1 != null && szPass1.Length > 0)
			{
				szSelCmd += String.Format(", {0}", DBStaticMbr.LOGINPH_PASS1);
				szSelVal += String.Format(", '{0}'", EscapeQuotes(szPass1));
			}
			if (szPass2 != null && szPass2.Length > 0)
			{
				szSelCmd += String.Format(", {0}", DBStaticMbr.LOGINPH_PASS2);
				szSelVal += String.Format(", '{0}'", EscapeQuotes(szPass2));
			}
			szSelCmd += String.Format(", {0})", DBStaticMbr.LOGINPH_CHANGED);
			szSelVal += ", GetDate())";
			// For example, login 5 with only Password1 "a" gives "INSERT INTO <history>(LoginID,
			// <pass1>, <changed>) VALUES(5, 'a', GetDate())".
			szSelCmd = String.Format("{0} {1}", szSelCmd, szSelVal);
			sqlceCommand.CommandText = szSelCmd;
			sqlceCommand.Transaction = trans;
			try
			{
				sqlceCommand.ExecuteNonQuery();
			}
			catch (SqlCeException)
			{
				return false;
			}
			SetCrntDbSyncDirtyFlag();
			return true;
		}
		
		public bool ModifyHTTPHeader(SqlCeTransaction trans, int nLoginID, string[] arrOldPass, string[] arrNewPass)
		{
			// WR_DB_3.0 format doesn't deal with HTTPHeaders so do nothing
			return true;
		}

        public int CountTasksWithOneCategory(SqlCeTransaction trans, int nCategoryID)
        {
            // The left join looks for a link from the same task to any other category. IS NULL
            // keeps only tasks that belong to this category alone. For example, a task in
            // categories 3 and 5 is not counted for 3. Returns -1 when the query fails.
            string szSql = "select count(*) from categorytask ct left join categorytask allct on ct.taskid = allct.taskid and allct.categoryid <> ct.categoryid where ct.categoryid = ? and allct.categoryid IS NULL".Replace("?", nCategoryID.ToString());
            int iRes = -1;
            sqlceCommand.CommandText = szSql;
            sqlceCommand.Transaction = trans;
            try
            {
                iRes = (int)sqlceCommand.ExecuteScalar();
            }
            catch (SqlCeException)
            {
            }
            return iRes;
        }
		
		public int CountLoginsWithOneCategory(SqlCeTransaction trans, int nCategoryID)
		{
			// Counts logins linked only to this category, using the same left-join test. Returns
			// -1 on failure.
			string szSql = "select count(*) from categorylogin cl left join categorylogin allcl on cl.loginid = allcl.loginid and allcl.categoryid <> cl.categoryid where cl.categoryid = ? and allcl.categoryid IS NULL".Replace("?", nCategoryID.ToString());
			int iRes = -1;
			sqlceCommand.CommandText = szSql;
			sqlceCommand.Transaction = trans;
			try
			{
				iRes = (int)sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException)
			{
			}
			return iRes;
		}
		
		public int CountSafeNotesWithOneCategory(SqlCeTransaction trans, int nCategoryID)
		{
			// Counts safe notes linked only to this category. Returns -1 on failure.
			string szSql = "select count(*) from categorysafenote cs left join categorysafenote allcs on cs.safenoteid = allcs.safenoteid and allcs.categoryid <> cs.categoryid where cs.categoryid = ? and allcs.categoryid IS NULL".Replace("?", nCategoryID.ToString());
			int iRes = -1;
			sqlceCommand.CommandText = szSql;
			sqlceCommand.Transaction = trans;
			try
			{
				iRes = (int)sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException)
			{
			}
			return iRes;
		}

        public DataSetTaskID GetTasksWithOneCategory(SqlCeTransaction trans, int nCategoryID)
        {
            string szSelectCmd = sqlceDataAdapterTaskID.SelectCommand.CommandText;
            // Lists the ids of tasks linked to no category other than this one. Returns null on
            // failure.
            string szSelCommand = "select ct.taskid from categorytask ct left join categorytask allct on ct.taskid = allct.taskid and allct.categoryid <> ct.categoryid where ct.categoryid = ? and allct.categoryid IS NULL".Replace("?", nCategoryID.ToString());
            DataSetTaskID dsTasks = new DataSetTaskID();
            // The adapter's command keeps trans after the fill, while its text is restored in the
            // finally block.
            sqlceDataAdapterTaskID.SelectCommand.CommandText = szSelCommand;
            sqlceDataAdapterTaskID.SelectCommand.Transaction = trans;
            try
            {
                sqlceDataAdapterTaskID.Fill(dsTasks);
            }
            catch (SqlCeException)
            {
                return null;
            }
            finally
            {
                sqlceDataAdapterTaskID.SelectCommand.CommandText = szSelectCmd;
            }
            return dsTasks;
        }
		
		public DataSetLoginID GetLoginsWithOneCategory(SqlCeTransaction trans, int nCategoryID)
		{
			string szSelectCmd = oleDbDataAdapterLoginID.SelectCommand.CommandText;
			// Lists the ids of logins linked to no category other than this one. Returns null on
			// failure.
			string szSelCommand = "select cl.LoginID from categorylogin cl left join categorylogin allcl on cl.loginid = allcl.loginid and allcl.categoryid <> cl.categoryid where cl.categoryid = ? and allcl.categoryid IS NULL".Replace("?", nCategoryID.ToString());
			DataSetLoginID dsLogins = new DataSetLoginID();
			oleDbDataAdapterLoginID.SelectCommand.CommandText = szSelCommand;
			oleDbDataAdapterLoginID.SelectCommand.Transaction = trans;
			try
			{
				oleDbDataAdapterLoginID.Fill(dsLogins);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				oleDbDataAdapterLoginID.SelectCommand.CommandText = szSelectCmd;
			}
			return dsLogins;
		}
		
		public DataSetSafeNoteID GetSafeNotesWithOneCategory(SqlCeTransaction trans, int nCategoryID)
		{
			string szSelectCmd = oleDbDataAdapterSafeNoteID.SelectCommand.CommandText;
			// Lists the ids of safe notes linked to no category other than this one. Returns null
			// on failure.
			string szSelCommand = "select cs.SafeNoteID from categorysafenote cs left join categorysafenote allcs on cs.safenoteid = allcs.safenoteid and allcs.categoryid <> cs.categoryid where cs.categoryid = ? and allcs.categoryid IS NULL".Replace("?", nCategoryID.ToString());
			DataSetSafeNoteID dsSafeNotes = new DataSetSafeNoteID();
			oleDbDataAdapterSafeNoteID.SelectCommand.CommandText = szSelCommand;
			oleDbDataAdapterSafeNoteID.SelectCommand.Transaction = trans;
			try
			{
				oleDbDataAdapterSafeNoteID.Fill(dsSafeNotes);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				oleDbDataAdapterSafeNoteID.SelectCommand.CommandText = szSelectCmd;
			}
			return dsSafeNotes;
		}
		
		/// <summary>
		/// The fixed query has no IsDeleted filter, unlike GetProfilesCount, so every profile row
		/// with a matching icon is listed.
		/// </summary>
		public DataSetProfiles GetProfiles()
		{
			DataSetProfiles dsProfiles = new DataSetProfiles();
			try
			{
				oleDbDataAdapterProfiles.Fill(dsProfiles);
			}
			catch (SqlCeException)
			{
				return null;
			}
			return dsProfiles;
		}
		
		public DataSetProfiles GetProfiles(int nProfileID)
		{
			// For example, profile 2 gives "<base> WHERE p.<ProfileID>=2".
			string szSelectCmd = oleDbDataAdapterProfiles.SelectCommand.CommandText;
			// The base query has no WHERE and aliases Profiles as p, so the filter uses the alias.
			string szSelCommand = String.Format("{0} WHERE p.{1}={2}", szSelectCmd, DBStaticMbr.PROFILES_ID, nProfileID);

			oleDbDataAdapterProfiles.SelectCommand.CommandText = szSelCommand;
			DataSetProfiles dsProfiles = new DataSetProfiles();
			try
			{
				oleDbDataAdapterProfiles.Fill(dsProfiles);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				oleDbDataAdapterProfiles.SelectCommand.CommandText = szSelectCmd;
			}
			return dsProfiles;
		}
		
		/// <summary>
		/// Tokens go first, then the section instances, then the profile, so no row is left
		/// pointing at a deleted parent. Each step runs only when the previous one succeeded, and
		/// the dirty flag is raised only when all three did.
		/// </summary>
		public bool DeleteProfile(SqlCeTransaction trans, int nProfileID)
		{
			// delete tokens first
			string szSql = String.Format("delete from tokeninst where sectioninstid in (select Sectioninstid from Sectioninst where profileid={0})", nProfileID);
			// The subquery finds every section instance of the profile, so all of their tokens go
			// in one statement, before the section rows they point at are removed.
			bool bRes = ExecuteNonQueryCommand(trans, szSql);
			// delete Section instances
			if (bRes)
			{
				szSql = String.Format("delete from Sectioninst where ProfileId = {0}", nProfileID);
				bRes = ExecuteNonQueryCommand(trans, szSql);
			}
			// delete profile
			if (bRes)
			{
				szSql = String.Format("delete from Profiles where ProfileID = {0}", nProfileID);
				bRes = ExecuteNonQueryCommand(trans, szSql);
			}
			if (bRes)
				SetCrntDbSyncDirtyFlag();
			return bRes;
		}

		/// <summary>
		/// Creates the profile, then one section instance per section definition of the profile's
		/// country. A second instance is added only when DefaultInstName2 is not null. Returns 0 on
		/// any failure, leaving rollback of trans to the caller.
		/// </summary>
		public int AddProfile(SqlCeTransaction trans, string szNewName, int nIconID, int nCountryID)
		{
			bool bRes = InsertItem(trans, DBStaticMbr.PROFILES_TABLE,
				DBStaticMbr.PROFILES_NAME, szNewName,
				DBStaticMbr.PROFILES_ICONID, nIconID,
				DBStaticMbr.PROFILES_ISDEFAULT, 0,
				DBStaticMbr.PROFILES_COUNTRYID, nCountryID);
			if (!bRes)
				return 0;

			// The identity is read inside trans, right after the profile insert, so it is the new
			// profile's key.
			int nProfileID = GetLastID(trans);
			
			// The profile row exists only inside trans at this point. GetSectionsDef therefore
			// needs trans to see it when it joins definitions through the profile's CountryID.
			DataSetSectionsDef dsSectionsDef = GetSectionsDef(trans, nProfileID);
			if (dsSectionsDef == null)
				return 0;
				
			foreach (DataSetSectionsDef.SectionsDefRow row in dsSectionsDef.SectionsDef.Rows)
			{
				if (row != null)
				{
					// A definition with both default names gives two instances of the same
					// SectionDefID, and each one gets its own set of token rows.
					int nRes = AddSectionInstAndValues(trans, row.DefaultInstName1, nProfileID, row.SectionDefID);
					if (nRes == 0)
						return 0;
					if (!row.IsDefaultInstName2Null())					
					{
						nRes = AddSectionInstAndValues(trans, row.DefaultInstName2, nProfileID, row.SectionDefID);
						if (nRes == 0)
							return 0;

					}
				}
			}
			return nProfileID;
		}

		public DataSetCountries GetCountries()
		{
			DataSetCountries dsCountries = new DataSetCountries();
			try
			{
				oleDbDataAdapterCountries.Fill(dsCountries);
			}
			catch (SqlCeException)
			{
				return null;
			}
			return dsCountries;
		}

		public DataSetSections GetSections(int nProfileID)
		{
			string szSelectCmd = oleDbDataAdapterSections.SelectCommand.CommandText;
			// "?" is replaced with the profile id, and the original text is restored afterwards
			// for the next call.
			oleDbDataAdapterSections.SelectCommand.CommandText = szSelectCmd.Replace("?", nProfileID.ToString());
			DataSetSections dsSections = new DataSetSections();
			try
			{
				oleDbDataAdapterSections.Fill(dsSections);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				oleDbDataAdapterSections.SelectCommand.CommandText = szSelectCmd;
			}
			return dsSections;
		}
		
		public DataSetTokens GetTokens(int nSectionInstID)
		{
			string szSelectCmd = oleDbDataAdapterTokens.SelectCommand.CommandText;
			// "?" is replaced with the section instance id, and the original text is restored
			// afterwards.
			oleDbDataAdapterTokens.SelectCommand.CommandText = szSelectCmd.Replace("?", nSectionInstID.ToString());
			DataSetTokens dsTokens = new DataSetTokens();
			try
			{
				oleDbDataAdapterTokens.Fill(dsTokens);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				oleDbDataAdapterTokens.SelectCommand.CommandText = szSelectCmd;
			}
			return dsTokens;
		}

		public bool UpdateTokenValue(SqlCeTransaction trans, int nTokenInstID, string szNewVal)
		{
			// There is no date suffix. The string value is quoted with its quotes doubled, and the
			// int id is written bare.
			return UpdateItem(trans, DBStaticMbr.TOKENINST_TABLE, DBStaticMbr.TOKENINST_VALUE, szNewVal,
					DBStaticMbr.TOKENINST_ID, nTokenInstID, "");
		}

		public DataSetSectionsDef GetSectionsDef(SqlCeTransaction trans, int nProfileID)
		{
			string szSelectCmd = oleDbDataAdapterSectionsDef.SelectCommand.CommandText;
			// The Transaction is set because AddProfile calls this inside its pending transaction.
			oleDbDataAdapterSectionsDef.SelectCommand.CommandText = szSelectCmd.Replace("?", nProfileID.ToString());
			DataSetSectionsDef dsSectionsDef = new DataSetSectionsDef();
			oleDbDataAdapterSectionsDef.SelectCommand.Transaction = trans;
			try
			{
				oleDbDataAdapterSectionsDef.Fill(dsSectionsDef);
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				oleDbDataAdapterSectionsDef.SelectCommand.CommandText = szSelectCmd;
			}
			return dsSectionsDef;
		}
		
		public int AddSectionInstAndValues(SqlCeTransaction trans, string szName, int nProfileID, int nSectionDefID)
		{
			// Three pairs: the profile id and the definition id bare, and the instance name
			// quoted.
			bool bRes = InsertItem(trans, DBStaticMbr.SECTIONINST_TABLE,
				DBStaticMbr.SECTIONINST_PROFILEID, nProfileID,
				DBStaticMbr.SECTIONINST_SECTIONDEFID, nSectionDefID,
				DBStaticMbr.SECTIONINST_NAME, szName);
			if (!bRes)
				return 0;
				
			int nSectionInstID = GetLastID(trans);
		
			// Seeds one TokenInst row, with a null value, for every token definition of the
			// section, so that GetTokens' inner join returns every field of the new instance.
			string szSql = String.Format("insert into TokenInst(SectionInstID, TokenDefID, Value) select {0}, td.tokendefid, null from Tokensdef td inner join FieldsDef fd on td.Fielddefid = fd.FieldDefid inner join SectionsDef sd on sd.SectionDefid = fd.sectionDefid where sd.sectionDefID = {1}", nSectionInstID, nSectionDefID);
			// Transaction is not set here. The command still carries trans because GetLastID
			// assigned it just before.
			sqlceCommand.CommandText = szSql;
			try
			{
				sqlceCommand.ExecuteNonQuery();
			}
			catch (SqlCeException)
			{
				return 0;
			}
			// 0 means failure here. A new instance's key is returned otherwise.
			return nSectionInstID;
		}
		
		/// <summary>
		/// Tokens are removed before their section instance. Both are hard deletes, committed
		/// together or rolled back together.
		/// </summary>
		public bool DeleteSectionInst(int nSectionInstID)
		{
			DBStaticMbr.transaction = sqlceConnectionStorage.BeginTransaction();
			// && stops at the first false, so the section row is removed only after its token rows
			// were deleted without error.
			if (DeleteItem(DBStaticMbr.transaction, DBStaticMbr.TOKENINST_TABLE, DBStaticMbr.TOKENINST_SECTIONID, nSectionInstID, true) &&
				DeleteItem(DBStaticMbr.transaction, DBStaticMbr.SECTIONINST_TABLE, DBStaticMbr.SECTIONINST_ID, nSectionInstID, true))
			{
				DBStaticMbr.transaction.Commit();
				return true;
			}
			DBStaticMbr.transaction.Rollback();
			return false;
		}
		
		/// <summary>
		/// There is no date suffix. The new name is quoted and escaped by UpdateItem, and the int
		/// id is written bare.
		/// </summary>
		public bool RenameSectionInst(SqlCeTransaction trans, int nSectionInstID, string szNewName)
		{
			// Update SectionInst
			return UpdateItem(trans, DBStaticMbr.SECTIONINST_TABLE, DBStaticMbr.SECTIONINST_NAME, szNewName,
					DBStaticMbr.SECTIONINST_ID, nSectionInstID, "");
		}

		/// <summary>
		/// The reader keeps using the shared command, and its text is restored as soon as the
		/// reader is returned. The caller must close the reader before the next call on this
		/// object.
		/// </summary>
		public SqlCeDataReader ExecuteCustomReader(string strQuery)
		{
			// The previous text is saved first and put back in finally, so any code that relies on
			// the shared command's text finds it unchanged after this call.
			string szCommandText = sqlceCommand.CommandText;
			try
			{
				sqlceCommand.CommandText = strQuery;
				return sqlceCommand.ExecuteReader();
			}
			catch (SqlCeException)
			{
				return null;
			}
			finally
			{
				sqlceCommand.CommandText = szCommandText;
			}
		}

		/// <summary>
		/// Updates the setting first and inserts it only when no row changed, so each name keeps a
		/// single row.
		/// </summary>
		public bool SetDbSetting(string settingName, string settingValue)
		{
			string szCommandText = sqlceCommand.CommandText;
			try
			{
				sqlceCommand.CommandText = String.Format("UPDATE Settings SET SettingValue='{0}' WHERE SettingName='{1}'", EscapeQuotes(settingValue), EscapeQuotes(settingName));
				int nRowsAffected = sqlceCommand.ExecuteNonQuery();
				// For example, a new name gives 0 affected rows and takes the INSERT path, while a
				// second call with the same name updates that one row.
				if (nRowsAffected == 0)
				{
					sqlceCommand.CommandText = String.Format("INSERT INTO Settings(SettingName, SettingValue) VALUES('{0}', '{1}')", EscapeQuotes(settingName), EscapeQuotes(settingValue));
					sqlceCommand.ExecuteNonQuery();
				}
			}
			catch (SqlCeException)
			{
				return false;
			}
			finally
			{
				sqlceCommand.CommandText = szCommandText;
			}
			return true;
		}

		public string GetDbSetting(string settingName)
		{
			string szCommandText = sqlceCommand.CommandText;
			try
			{
				sqlceCommand.CommandText = String.Format("SELECT SettingValue FROM Settings WHERE SettingName = '{0}'", EscapeQuotes(settingName));
				Object objRes = sqlceCommand.ExecuteScalar();
				if (objRes == null || objRes == DBNull.Value)
				{
					return String.Empty;
				}
				return objRes.ToString();
			}
			catch (SqlCeException)
			{
				return String.Empty;
			}
			finally
			{
				sqlceCommand.CommandText = szCommandText;
			}
		}

		/// <summary>
		/// A missing setting gets an empty row only when create is set. An empty string comes back
		/// either way.
		/// </summary>
		public string GetiPhonePass(bool create)
		{
			string szCommandText = sqlceCommand.CommandText;
			try
			{
				// The setting name is fixed in the SQL text, so no escaping is involved.
				sqlceCommand.CommandText = "SELECT SettingValue FROM Settings WHERE SettingName = 'iPhonePass'";
				Object objRes = sqlceCommand.ExecuteScalar();
				if (objRes == null || objRes == DBNull.Value)
				{
					// creation of 'iPhonePass' value must be initiated from Sync only
					if (create)
					{
						sqlceCommand.CommandText = "INSERT INTO Settings(SettingName, SettingValue) VALUES('iPhonePass', '')";
						sqlceCommand.ExecuteNonQuery();
					}
					return String.Empty;
				}
				return objRes.ToString();
			}
			catch (SqlCeException)
			{
				return String.Empty;
			}
			finally
			{
				sqlceCommand.CommandText = szCommandText;
			}
		}

		/// <summary>
		/// Upserts the value the same way as SetDbSetting, and additionally raises the sync dirty
		/// flag.
		/// </summary>
		public bool SetiPhonePass(string pass)
		{
			string szCommandText = sqlceCommand.CommandText;
			try
			{
				sqlceCommand.CommandText = String.Format("UPDATE Settings SET SettingValue='{0}' WHERE SettingName='{1}'", EscapeQuotes(pass), "iPhonePass");
				int nRowsAffected = sqlceCommand.ExecuteNonQuery();
				if (nRowsAffected == 0)
				{
					sqlceCommand.CommandText = String.Format("INSERT INTO Settings(SettingName, SettingValue) VALUES('{0}', '{1}')", "iPhonePass", EscapeQuotes(pass));
					sqlceCommand.ExecuteNonQuery();
				}
				// The dirty flag is raised on both the update and the insert path. SetDbSetting
				// does not raise it.
				SetCrntDbSyncDirtyFlag();
				return true;
			}
			catch (SqlCeException)
			{
				return false;
			}
			finally
			{
				sqlceCommand.CommandText = szCommandText;
			}
		}

		public UInt32 GetLoginSiteFlags(int LoginSiteID)
		{
			string szCommandText = sqlceCommand.CommandText;
			try
			{
				// LoginSiteID is written bare. The shared command keeps whatever Transaction it
				// last carried.
				sqlceCommand.CommandText = String.Format("SELECT Flags FROM LoginSites WHERE LoginSiteID={0}", LoginSiteID);
				Object objRes = sqlceCommand.ExecuteScalar();
				// A missing row gives null, and Convert.ToUInt32 turns that into 0. A DB null also
				// returns 0.
				if (objRes == DBNull.Value)
				{
					return 0;
				}
				return Convert.ToUInt32(objRes);
			}
			catch (SqlCeException)
			{
				return 0;
			}
			finally
			{
				sqlceCommand.CommandText = szCommandText;
			}
		}

        public bool SetLoginSiteFlags(int LoginSiteID, UInt32 Flags)
        {
            string szCommandText = sqlceCommand.CommandText;
            try
            {
                // The flags are written in decimal. No dirty flag is raised and Transaction is not
                // set, so the update runs with whatever the shared command last carried.
                sqlceCommand.CommandText = String.Format("UPDATE LoginSites SET Flags={0} WHERE LoginSiteID={1}", Flags, LoginSiteID);
                sqlceCommand.ExecuteNonQuery();
                return true;
            }
            catch (SqlCeException)
            {
                return false;
            }
            finally
            {
                sqlceCommand.CommandText = szCommandText;
            }
        }

		public int GetFirstDefaultTask(int nLoginID)
		{
			// TOP(1) without ORDER BY returns any one of the matching default tasks. Only type 1
			// tasks that are not deleted are considered.
			string szSql = string.Format("SELECT TOP(1) T.TaskID FROM Logins AS L JOIN LoginSites AS LS ON L.LoginID=LS.LoginID JOIN Tasks AS T ON T.TaskID=LS.DefaultTaskID AND T.TaskType=1 AND T.IsDeleted=0 WHERE L.LoginID={0}", nLoginID);
			sqlceCommand.CommandText = szSql;
			try
			{
				// ExecuteScalar returns null when no site of the login has a live type-1 default
				// task. The ?? then turns that into -1.
				return Convert.ToInt32(sqlceCommand.ExecuteScalar() ?? -1);
			}
			catch (SqlCeException)
			{
				return -1;
			}
		}

		public int GetNumberOfDefaultTasks(int nLoginID)
		{
			// Counts sites, not distinct tasks, so two sites that share one default task count as
			// 2. A failure gives -1.
			string szSql = string.Format("SELECT COUNT(*) FROM Logins AS L JOIN LoginSites AS LS ON L.LoginID=LS.LoginID JOIN Tasks AS T ON T.TaskID=LS.DefaultTaskID AND T.TaskType=1 AND T.IsDeleted=0 WHERE L.LoginID={0}", nLoginID);
			sqlceCommand.CommandText = szSql;
			try
			{
				return (int)sqlceCommand.ExecuteScalar();
			}
			catch (SqlCeException)
			{
				return -1;
			}
		}
		#endregion

		/// <summary>
		/// Reads the 4-byte unsigned value at byte offset 16 of the file header and compares it
		/// with a fixed version value. A missing, locked or short file returns false.
		/// </summary>
		private static bool IsUpgradeNeeded(String path)
		{
			try
			{
				// FileMode.Open without a FileAccess argument asks for read and write access, so a
				// read-only file throws, and the catch turns that into false.
				using (FileStream fileStream = new FileStream(path, FileMode.Open))
				{
					using (BinaryReader br = new BinaryReader(fileStream))
					{
						uint headerVersion = 0;
						fileStream.Seek(16, SeekOrigin.Begin);
						// BinaryReader reads the four bytes as a little-endian unsigned integer. A
						// file shorter than 20 bytes throws and gives false.
						headerVersion = br.ReadUInt32();
						if (3004180 == headerVersion)
							return true;
					}
				}
				return false;
			}
			catch
			{
				return false;
			}
		}
	}
}
