/*
 * Holds the names of the SQL Server Compact tables and columns as shared strings, together with
 * one shared DBInterface instance and one shared transaction slot. Every member is static, so all
 * code reading these fields sees the same values and the same transaction object. The strings are
 * neither readonly nor const, so assigning any of them changes that name for every later query
 * built from it.
 */
using System;
using System.Data.SqlServerCe;

namespace EldaFen
{
	/// <summary>
	/// The struct declares only static members, so a DBStaticMbr value carries no data of its own
	/// and the type is used through its name.
	/// </summary>
	public struct DBStaticMbr
	{
		/// <summary>
		/// Created by the static field initializer before the first use of any DBStaticMbr member,
		/// then shared by every caller of the type.
		/// </summary>
		public static DBInterface dbinterface = new DBInterface();
		/// <summary>
		/// Starts as null and holds one SqlCeTransaction at a time for the whole program, so two
		/// pieces of code assigning it would overwrite each other's transaction.
		/// </summary>
		public static SqlCeTransaction transaction = null;

		/// <summary>
		/// TaskLogin table 
		/// </summary>
		public static string TASKLOGIN_TABLE = "TaskLogin";

		/// <summary>
		/// Same string as LOGIN_ID, LOGINSITE_LOGINID, CATEGORYLOGIN_LOGINID and LOGINPH_LOGINID,
		/// so each of these tables names its login column identically.
		/// </summary>
		public static string TASKLOGIN_LOGINID = "LoginID";

		/// <summary>
		/// Same string as TASK_ID and CATEGORYTASK_TASKID.
		/// </summary>
		public static string TASKLOGIN_TASKID = "TaskID";

		/// <summary>
		/// Categories table
		/// </summary>
		public static string CATEGORY_TABLE = "Categories";

		/// <summary>
		/// "CategoryID" is also the value of CATEGORYSAFENOTE_CATEGID, CATEGORYTASK_CATEGORYID,
		/// CATEGORYLOGIN_CATEGORYID and SITES_CATEGID.
		/// </summary>
		public static string CATEGORY_ID = "CategoryID";

		public static string CATEGORY_NAME = "CategoryName";

		/// <summary>
		/// "IconID" is also the value of LOGIN_ICONID, TASK_ICONID, ICONS_ID and PROFILES_ICONID.
		/// </summary>
		public static string CATEGORY_ICONID = "IconID";

		public static string CATEGORY_INDEX = "CategoryIndex";

		/// <summary>
		/// CategorySafeNote table
		/// </summary>
		public static string CATEGORYSAFENOTE_TABLE = "CategorySafeNote";

		public static string CATEGORYSAFENOTE_CATEGID = "CategoryID";

		/// <summary>
		/// Same string as SAFENOTES_NOTEID, so both tables use one column name for the note key.
		/// </summary>
		public static string CATEGORYSAFENOTE_NOTEID = "SafeNoteID";

		/// <summary>
		/// Safenotes table
		/// </summary>
		public static string SAFENOTES_TABLE = "SafeNotes";

		public static string SAFENOTES_NAME = "SafeName";

		public static string SAFENOTES_NOTE = "SafeNote";

		public static string SAFENOTES_NOTEID = "SafeNoteID";

		/// <summary>
		/// "DateCreated" matches LOGIN_DCREATED, and "DateChanged" on the next field matches
		/// LOGINPH_CHANGED.
		/// </summary>
		public static string SAFENOTES_DTCREATED = "DateCreated";

		public static string SAFENOTES_DTCHANGED = "DateChanged";


		/// <summary>
		/// LoginField table
		/// </summary>
		public static string LOGINFIELD_TABLE = "LoginField";

		public static string LOGINFIELD_ID = "LoginFieldID";

		/// <summary>
		/// Same string as LOGINSITE_ID.
		/// </summary>
		public static string LOGINFIELD_LOGINSITEID = "LoginSiteID";

		public static string LOGINFIELD_FIELD = "Field";

		public static string LOGINFIELD_FIELDDESC = "FieldDesc";

		/// <summary>
		/// Exclusions table
		/// </summary>
		public static string EXCLUSIONS_TABLE = "Exclusions";

		/// <summary>
		/// "Site" is also the value of LOGINSITE_SITE.
		/// </summary>
		public static string EXCLUSIONS_SITE = "Site";

		/// <summary>
		/// "Flags" is also the value of TASK_FLAGS and TRUSTED_FLAGS.
		/// </summary>
		public static string EXCLUSIONS_FLAGS = "Flags";

		/// <summary>
		/// Logins table
		/// </summary>
		public static string LOGIN_TABLE = "Logins";

		public static string LOGIN_ID = "LoginID";

		public static string LOGIN_ICONID = "IconID";

		public static string LOGIN_NAME = "LoginName";

		public static string LOGIN_USR1 = "UserName1";

		public static string LOGIN_USR2 = "UserName2";

		/// <summary>
		/// "Password1" and "Password2" are reused as LOGINPH_PASS1 and LOGINPH_PASS2 in the
		/// password history table.
		/// </summary>
		public static string LOGIN_PASS1 = "Password1";

		public static string LOGIN_PASS2 = "Password2";

		public static string LOGIN_NOTE = "Note";

		public static string LOGIN_DCREATED = "DateCreated";

		public static string LOGIN_DUPDATED = "DateUpdated";

		public static string LOGIN_EXPDATE = "ExpirationDate";

		/// <summary>
		/// "Protection" is also the value of TASK_PROTECT.
		/// </summary>
		public static string LOGIN_PROTECT = "Protection";

		/// <summary>
		/// LoginSite table
		/// </summary>
		public static string LOGINSITE_TABLE = "LoginSites";

		public static string LOGINSITE_ID = "LoginSiteID";

		public static string LOGINSITE_LOGINID = "LoginID";

		public static string LOGINSITE_DEFTASKID = "DefaultTaskID";

		public static string LOGINSITE_LOGTYPE = "LoginType";

		public static string LOGINSITE_THUMBNAIL = "Thumbnail";

		public static string LOGINSITE_SITE = "Site";

		public static string LOGINSITE_FULLSITE = "SiteFullName";

		public static string LOGINSITE_USRDESC1 = "UserDesc1";

		public static string LOGINSITE_USRDESC2 = "UserDesc2";

		public static string LOGINSITE_PASSDESC1 = "PasswordDesc1";

		public static string LOGINSITE_PASSDESC2 = "PasswordDesc2";

		public static string LOGINSITE_HTTP = "HTTPHeader";

		/// <summary>
		/// Tasks table
		/// </summary>
		public static string TASK_TABLE = "Tasks";

		public static string TASK_NAME = "TaskName";

		/// <summary>
		/// Same string as LOGIN_NOTE.
		/// </summary>
		public static string TASK_NOTE = "Note";

		public static string TASK_ID = "TaskID";

		public static string TASK_SCRIPT = "Script";

		public static string TASK_ICONID = "IconID";

		/// <summary>
		/// TASK_TYPE and TASK_TYPE_COL hold the same string, so either field names the same column;
		/// reassigning one without the other would make them differ.
		/// </summary>
		public static string TASK_TYPE = "TaskType";

		public static string TASK_UIINDEX = "UIIndex";

		public static string TASK_FLAGS = "Flags";

		public static string TASK_CREATED = "Created";

		public static string TASK_LASTRUN = "LastRun";

		public static string TASK_NOOFRUNS = "NoOfRuns";

		public static string TASK_PROTECT = "Protection";

		/// <summary>
		/// Same string as LOGINSITE_THUMBNAIL.
		/// </summary>
		public static string TASK_THUMBNAIL = "Thumbnail";

		public static string TASK_TYPE_COL = "TaskType";

		/// <summary>
		/// TrustedSites table
		/// </summary>
		public static string TRUSTED_TABLE = "TrustedSites";

		public static string TRUSTED_SITENAME = "TrustedSite";

		public static string TRUSTED_FLAGS = "Flags";

		/// <summary>
		/// CategoryTask table
		/// </summary>
		public static string CATEGORYTASK_TASKID = "TaskID";

		public static string CATEGORYTASK_CATEGORYID = "CategoryID";

		public static string CATEGORYTASK_TABLE = "CategoryTask";

		/// <summary>
		/// CategoryLogin table
		/// </summary>
		public static string CATEGORYLOGIN_LOGINID = "LoginID";

		public static string CATEGORYLOGIN_CATEGORYID = "CategoryID";

		public static string CATEGORYLOGIN_TABLE = "CategoryLogin";

		/// <summary>
		/// Icons table
		/// </summary>
		public static string ICONS_TABLE = "Icons";

		public static string ICONS_ID = "IconID";

		public static string ICONS_NAME = "IconName";

		/// <summary>
		/// LoginPasswordHistory table
		/// </summary>
		public static string LOGINPH_TABLE = "LoginPasswordHistory";

		public static string LOGINPH_LOGINID = "LoginID";

		public static string LOGINPH_PASS1 = "Password1";

		public static string LOGINPH_PASS2 = "Password2";

		public static string LOGINPH_CHANGED = "DateChanged";

		/// <summary>
		/// Site table
		/// </summary>
		public static string SITES_TABLE = "Sites";

		public static string SITES_CATEGID = "CategoryID";


		/// <summary>
		/// Profiles table
		/// </summary>
		public static string PROFILES_TABLE = "Profiles";

		public static string PROFILES_ID = "ProfileID";

		public static string PROFILES_ICONID = "IconID";

		public static string PROFILES_COUNTRYID = "CountryID";

		public static string PROFILES_ISDEFAULT = "IsDefault";

		/// <summary>
		/// "Name" is also the value of SECTIONINST_NAME.
		/// </summary>
		public static string PROFILES_NAME = "Name";

        /// <summary>
        /// TokenInst table
        /// </summary>
        public static string TOKENINST_TABLE = "TokenInst";

        public static string TOKENINST_ID = "TokenInstID";

        public static string TOKENINST_VALUE = "Value";

        /// <summary>
        /// Same string as SECTIONINST_ID.
        /// </summary>
        public static string TOKENINST_SECTIONID = "SectionInstID";

        /// <summary>
        /// SectionInst table
        /// </summary>
        public static string SECTIONINST_TABLE = "SectionInst";

        public static string SECTIONINST_ID = "SectionInstID";

        /// <summary>
        /// Same string as PROFILES_ID.
        /// </summary>
        public static string SECTIONINST_PROFILEID = "ProfileID";

        public static string SECTIONINST_SECTIONDEFID = "SectionDefID";

        public static string SECTIONINST_NAME = "Name";

        /// <summary>
        /// Settings table
        /// </summary>
        public static string SETTINGS_TABLE = "Settings";

        public static string SETTINGS_ID = "SettingsID";

        public static string SETTING_NAME = "SettingName";

        public static string SETTING_VALUE = "SettingValue";


		/// <summary>
		/// Unlike the column names above, this value is written in upper case with an underscore;
		/// its SETTING_ prefix groups it with SETTING_NAME and SETTING_VALUE.
		/// </summary>
		public static string SETTING_LOGIN_AUTOFILL = "LOGIN_AUTOFILL";

    }
}
