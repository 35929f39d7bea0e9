using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using System.Data.SqlServerCe;
using System.Runtime.InteropServices;
using System.Diagnostics;
using EldaFen;
using WebReplay.Synchronizer;

namespace BelveMex
{
	/// <summary>
	/// Static helpers for licensing, per-database sync registry keys, settings and resources.
	/// </summary>
	public struct WRTools
	{
#		region PROTECTION
		struct REGINFO
		{
			public byte bDemoVersion;
			public int	nDaysLeft;
			public uint	uVersion;
			public int nSkuId;
		}


		enum REGISTRATION_STATE
		{
			/// <summary>
			/// The order matters: the numeric value returned by GetRegistrationState is cast
			/// directly onto these members.
			/// </summary>
			REG_ACTIVATED, REG_USE_FREE, REG_PRO_TRIAL, REG_PRO_TRIAL_FROM_FREE, REG_FREE_DOWNGRADED, REG_PRO_TRIAL_EXPIRED
		}

		[DllImport("RL.dll")]
		static extern int GetRegInfo(ref Guid pProductID, uint uVersion, int nDays, uint pVersion, int nVersionCount, out REGINFO pRegInfo);

		[DllImport("RL.dll", CharSet = CharSet.Unicode)]
		static extern int ValidateCode(string regCode, ref Guid productID, uint version, string userName);


		[DllImport("wrdb.dll")]
		static extern int GetRegistrationState();
		[DllImport("wrdb.dll")]
		static extern bool IsFreeProductType();
		[DllImport("wrdb.dll")]
		static extern bool StartTrialFromFree();
		[DllImport("wrdb.dll")]
		static extern bool UseFreeVersion();

		public static bool ValidateCode(string userName, string regCode)
		{
			// A nonzero result from the native validator means the code was accepted.
			int ret = ValidateCode(regCode, ref Constants.WR_MOBILE_PRODUCT_ID, SYTARIX_MOBILE_CURRENT_VERSION, userName);
			return (ret != 0);
		}

		private static REGISTRATION_STATE GetRegState()
		{
			int st = GetRegistrationState();
			return (REGISTRATION_STATE)st;
		}

		
		static bool ShouldProposeProTrial()
		{
			REGISTRATION_STATE st = GetRegState();
			if (REGISTRATION_STATE.REG_USE_FREE == st)
				return true;
			return false;
		}

		static bool IsTrialEnded()
		{
			switch (GetRegState())
			{
				case REGISTRATION_STATE.REG_FREE_DOWNGRADED:
				case REGISTRATION_STATE.REG_PRO_TRIAL_EXPIRED:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Manages dialogs when user is not authorized to use the feature (due to Free Edition).
		/// </summary>
		/// <returns>True if can continue, otherwise false</returns>
		public static bool CheckDemoFeature(IWin32Window wnd)
		{
			// Free users may start a trial, and users whose trial ended are sent to activation.
			// Every other state, including active Pro or trial, passes straight through.
			if (ShouldProposeProTrial())
			{
				// Propose Pro Trial, cancel - return false
				// Allow access - StartTrialFromFree, return true when the trial starts
				FormProposeTrial frm = new FormProposeTrial();


				DialogResult r = frm.ShowDialog(wnd);
				if (DialogResult.OK != r)
				{
					return false;
				}
				// The trial starts only after the user confirms, and the feature is allowed at
				// once in the same call, only when the trial did start.
				if (!StartTrialFromFree())
					return false;
				
			}
			else if (IsTrialEnded())
			{
				// Show purchase page, return false
				FormTrialExpired frm = new FormTrialExpired();
				DialogResult r = frm.ShowDialog(wnd);
				// Even after activation is launched the feature is refused for this call; it is
				// checked again on the next use.
				if (DialogResult.OK == r)
				{
					WRCommunication.WRComm.ActivateWebReplay();
					return false;
				}
				return false;
			}
			return true;
		}

		static int DEMO_DAYS_FOREVER = 21;
		
		/// <summary>
		/// Passed by ref to GetRegInfo, which is why it is a static field and not a constant.
		/// </summary>
		static Guid SYTARIX_GUID = new Guid(0xF3EFD8AB, 0x14DE, 0x4EDE, 0xAD, 0xF0, 0xE4, 0xE4, 0xB4, 0x68, 0x66, 0x97);
		static uint	SYTARIX_CURRENT_VERSION = 0x03050000; // 3.05
		static uint SYTARIX_MOBILE_CURRENT_VERSION = Constants.WR_MOBILE_VERSION_NUMBER;
		static uint USB_CURRENT_VERSION = SYTARIX_CURRENT_VERSION;

		public static bool IsDemoVRS()
		{
			REGINFO	regInfo = new REGINFO();
		
			try
			{
				int ret = GetRegInfo(ref SYTARIX_GUID, SYTARIX_CURRENT_VERSION, DEMO_DAYS_FOREVER, 0, 0, out regInfo );
					
				// Any nonzero status from the native call, or an exception, is treated as demo.
				if (ret != 0)
				{
					return true;
				}
			}
			catch (Exception exc)
			{
				ControlPanelMessage.ShowAssertOnly(exc.Message);
				return true;
			}
			
			// Demo counts only when the demo flag is set and no days remain, meaning an expired
			// demo.
			return (regInfo.bDemoVersion != 0) && (regInfo.nDaysLeft == 0);
			
		}
#		endregion

		#region TIME MONITORING KEYS
		private static string GetSyncKeyName()
		{
			// Keys are scoped by the database's parent folder name, e.g. a database at
			// C:\Data\Work\WR.sdf gives "SyncDir-Work". Two databases in folders with the same
			// name therefore share their keys.
			string SyncKey = System.IO.Path.GetFileName(System.IO.Path.GetDirectoryName(DBStatus.DatabasePath));
			return string.Format("SyncDir-{0}", SyncKey);
		}

		internal static string GetSyncTimeKeyName()
		{
			string SyncKey = System.IO.Path.GetFileName(System.IO.Path.GetDirectoryName(DBStatus.DatabasePath));
			return string.Format("SyncTime-{0}", SyncKey);
		}

		private static string GetSyncDirtyKeyName()
		{
			string SyncKey = System.IO.Path.GetFileName(System.IO.Path.GetDirectoryName(DBStatus.DatabasePath));
			return string.Format("SyncDirty-{0}", SyncKey);
		}

		public static bool SetSyncTimeKeyValue(string Value)
		{
			return SetRegistryValue(WRTools.Obvelin, GetSyncTimeKeyName(), Value);
		}

		public static bool SetSyncDirtyKeyValue(int Value)
		{
			return SetRegistryValue(WRTools.Obvelin, GetSyncDirtyKeyName(), Value);
		}

		public static bool SetSyncKeyValue(string Value)
		{
			return SetRegistryValue(WRTools.Obvelin, GetSyncKeyName(), Value);
		}

		public static string GetSyncKeyValue()
		{
			// Null when the value is missing, is not a string, or the registry read failed.
			return GetRegistryValue(WRTools.Obvelin, GetSyncKeyName(), null, false) as string;
		}

		public static void DeleteSyncKey(string UserName)
		{
			DeleteRegistryValue(WRTools.Obvelin, string.Format("SyncDir-{0}", UserName));
			DeleteRegistryValue(WRTools.Obvelin, string.Format("SyncTime-{0}", UserName));
			DeleteRegistryValue(WRTools.Obvelin, string.Format("SyncDirty-{0}", UserName));
		}
		#endregion

		#region REGISTRY
		/// <summary>
		/// Holds the application key and the Run key open for the life of the process; the
		/// finalizer closes them.
		/// </summary>
		class CRegistryMgr
		{
			WINVRS m_enWinVrs;
			RegistryKey m_regkeyDeskperiece;
			RegistryKey m_regkeyWinRun;

			public CRegistryMgr()
			{
				InitRegistryKeys();
			}

			~CRegistryMgr()
			{
				CloseRegistryKeys();
			}
			
			void InitRegistryKeys()
			{
				m_regkeyDeskperiece			= GetRegKey_Obvelin();
				m_regkeyWinRun				= GetRegKey_WindowsRun();
			}
			
			public RegistryKey Obvelin { get { return m_regkeyDeskperiece; } }
			public RegistryKey WindowsRun	{ get { return m_regkeyWinRun; } }

			void CloseRegistryKeys()
			{
				if( m_regkeyDeskperiece != null )
					m_regkeyDeskperiece.Close();
				if( m_regkeyWinRun != null )
					m_regkeyWinRun.Close();
			}

			//if create is true, then create the value if it doesn't exist with DefaultValue
			public object GetRegistryValue(RegistryKey regkey, string ValueName, object DefaultValue, bool Create)
			{
				try
				{
					object objRet = regkey.GetValue(ValueName);
					if (objRet == null)
					{
						// A missing value is written back only when Create is set and a default is
						// supplied; otherwise null is returned.
						if (Create && DefaultValue != null)
						{
							regkey.SetValue(ValueName, DefaultValue);
							return DefaultValue;
						}
					}
					return objRet;
				}
				catch (Exception exc)
				{
					// A registry error is shown to the user and then reported to the caller as
					// null.
					ControlPanelMessage.ShowErrorMessage(exc.Message);
				}
				return null;
			}

			public bool SetRegistryValue(RegistryKey regkey, string ValueName, object Value)
			{
				if (regkey == null)
				{
					return false;
				}
				
				try
				{
					regkey.SetValue(ValueName, Value);
					return true;
				}
				catch (Exception exc)
				{
					ControlPanelMessage.ShowAssertOnly(exc.Message);
				}

				return false;
			}

			public void DeleteRegistryValue(RegistryKey regkey, string ValueName)
			{
				// No error is raised if the value is absent. A null regkey throws.
				regkey.DeleteValue(ValueName, false);
			}

			RegistryKey GetRegKey_Obvelin()
			{
				RegistryKey regkeyDeskperiece = null;

				if (m_enWinVrs == WINVRS.WVRS_INVALID)
					m_enWinVrs = WRTools.GetWindowsVrs();

				try
				{
					regkeyDeskperiece = Registry.CurrentUser.OpenSubKey("Software", true);

					// On major version 6 the key lives under Software\AppDataLow, which
					// low-integrity processes can write to.
					if (m_enWinVrs == WINVRS.WVRS_VISTA)
						using (RegistryKey regkeySoftware = regkeyDeskperiece)
							regkeyDeskperiece = regkeySoftware.OpenSubKey("AppDataLow", true);

					// CreateSubKey opens the key if it exists and creates it otherwise, so the
					// path is built on first run. The keys on the way are closed.
					using (RegistryKey regkeyParent = regkeyDeskperiece)
					using (RegistryKey regkeyObvelin = regkeyParent.CreateSubKey("Obvelin"))
						return regkeyDeskperiece = regkeyObvelin.CreateSubKey("WebReplay");
				}
				catch (Exception exc)
				{
					if (regkeyDeskperiece != null)
						regkeyDeskperiece.Close();

					ControlPanelMessage.ShowErrorMessage(exc.Message, string.Format("The registry path is incomplete.{0}Please reinstal the application.", Environment.NewLine));
				}
				return null;
			}

			RegistryKey GetRegKey_WindowsRun()
			{
				try
				{
					// The Run key is opened writable in one step, so no key on the way is left open;
					// a missing link in the chain ends in null.
					return Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run", true);
				}
				catch (Exception exc)
				{
					ControlPanelMessage.ShowAssertOnly(exc.Message);
				}
				return null;
			}
		}
		static CRegistryMgr m_registry = new CRegistryMgr();

		public static RegistryKey Obvelin { get { return m_registry.Obvelin; } }
		public static RegistryKey WindowsRun { get { return m_registry.WindowsRun; } }
		
		public static bool SetRegistryValue(RegistryKey regkey, string ValueName, object Value)
		{
			return m_registry.SetRegistryValue(regkey, ValueName, Value);
		}

		public static object GetRegistryValue(RegistryKey regkey, string ValueName, object DefaultValue, bool Create)
		{
			return m_registry.GetRegistryValue(regkey, ValueName, DefaultValue, Create);
		}

		public static void DeleteRegistryValue(RegistryKey regkey, string ValueName)
		{
			m_registry.DeleteRegistryValue(regkey, ValueName);
		}
		#endregion

		#region WINDOWS VRS
		public static WINVRS GetWindowsVrs()
		{
			OperatingSystem os = Environment.OSVersion;

			switch (os.Platform)
			{
				case PlatformID.WinCE:
					return WINVRS.WVRS_OTHER;
				case PlatformID.Win32S: // this version isn't supported
					return WINVRS.WVRS_OTHER; 
				case PlatformID.Win32Windows: // win9x assume xp
					return WINVRS.WVRS_OTHER;
				// Only NT major version 6 counts as Vista. Later major versions fall to OTHER and
				// use the plain Software path.
				case PlatformID.Win32NT:      // winnt based ... Assume vista for now
					switch (os.Version.Major)
					{
						case 6: // Vista
							return WINVRS.WVRS_VISTA;
						default:
							return WINVRS.WVRS_OTHER ;
					}
			}
			return WINVRS.WVRS_VISTA;
		}
		#endregion

		#region Master Password
		static CPassStr m_passstr = new CPassStr();

		public static PASSWORD_STRENGTH GetPasswordStrength(String Password)
		{
			return m_passstr.EvalPwdStrength(Password);
		}

		public static string GetPasswordStrengthString(PASSWORD_STRENGTH enPS)
		{
			switch (enPS)
			{
				case PASSWORD_STRENGTH.PS_NON:
					return "Master Password is not set";
				case PASSWORD_STRENGTH.PS_WEAK:
					return "Weak";
				case PASSWORD_STRENGTH.PS_MEDIUM:
					return "Medium";
				case PASSWORD_STRENGTH.PS_STRONG:
					return "Strong";
				case PASSWORD_STRENGTH.PS_BEST:
					return "Best";
			}
			return string.Empty;
		}
		#endregion

		#region File Management
		public static void GetWRFolder(out string WRFolder)
		{
			// A missing StorageCurrentPath gives an empty folder, not null.
			object objStorPath = m_registry.GetRegistryValue(m_registry.Obvelin, "StorageCurrentPath", null, false);
			WRFolder = string.Empty;
			if (objStorPath != null)
				WRFolder = (string)objStorPath;
		}

		public static string GetIconFolder()
		{
			object objStorPath = m_registry.GetRegistryValue(m_registry.Obvelin, "StorageCurrentPath", null, false);
			if (objStorPath != null)
				return Path.Combine((string)objStorPath, "Icons");
			return string.Empty;
		}

		public static string GetIconPath(string IconFolder, string IconName)
		{
			return string.Format("{0}.ico", Path.Combine(IconFolder, IconName));
		}

		public static bool GetFirstIcon(SqlCeTransaction trans, out string IconName, out int IconID)
		{
			return DBStaticMbr.dbinterface.GetFirstIcon(trans, out IconName, out IconID);
		}

		public static string GetBackupPath()
		{
			object objPath =  m_registry.GetRegistryValue(m_registry.Obvelin, "StorageBackupPath", null, false);
			// Falls back to the user profile folder when no backup path is stored.
			if( objPath == null )
				return Environment.GetEnvironmentVariable("USERPROFILE");
			return objPath.ToString();
		}

		public static bool SetBackupPath(string Path)
		{
			return m_registry.SetRegistryValue(m_registry.Obvelin, "StorageBackupPath", Path);
		}

		public static void LinkExecute(string Link)
		{
			Process p = new Process();
			p.StartInfo.FileName = Link;
			p.StartInfo.UseShellExecute = true;
			if( Type.GetType( "Mono.Runtime" ) != null )	// Mono's shell execute can't open a web address: xdg-open does
			{
				p.StartInfo.FileName = "xdg-open";
				p.StartInfo.Arguments = Link;
			}
			p.Start();
		}

		static bool m_fAskForMP = true;

		/// <summary>
		/// The master password is asked for once. After a correct entry, passwords stay visible
		/// until DenyShowPassword resets the flag. With no master password set, access is always
		/// granted.
		/// </summary>
		public static bool PermitShowPasswords()
		{
			if( m_fAskForMP && DBStatus.DatabasePasswordStrength != PASSWORD_STRENGTH.PS_NON )
				using( FormDlgPassword frm = new FormDlgPassword( DBStatus.DatabasePath ) )
					if( DialogResult.OK == frm.ShowDialog() )
					{
						m_fAskForMP = false;
						return true;
					}
					else
						return false;
			else
				return true;
		}

		public static void DenyShowPassword()
		{
			m_fAskForMP = true;
		}
		#endregion

		#region Resource
		static System.ComponentModel.ComponentResourceManager m_resource = new System.ComponentModel.ComponentResourceManager(typeof(WRCPResource));

		public static object GetResourceObject(string ObjName)
		{
			return m_resource.GetObject(ObjName);
		}

		public static Icon GetResourceIconFromSDIconName(string IconName)
		{
			// Resource names for icons carry a leading underscore, e.g. "abc" is looked up as
			// "_abc".
			return GetResourceObject(string.Format("_{0}", IconName)) as Icon;
		}

		public static bool AddToImageList(ImageList img, string FileName)
		{
			try
			{
				img.Images.Add(new Icon(FileName));
				return true;
			}
			catch (Exception exc)
			{
				ControlPanelMessage.ShowAssertOnly(exc.Message);
			}
			return false;
		}
		#endregion
	}

	public class ListViewColumnSorter : IComparer
	{
		/// <summary>
		/// Specifies the column to be sorted
		/// </summary>
		private int ColumnToSort;
		/// <summary>
		/// Specifies the order in which to sort (i.e. 'Ascending').
		/// </summary>
		private SortOrder OrderOfSort;
		/// <summary>
		/// Case insensitive comparer object
		/// </summary>
		private CaseInsensitiveComparer ObjectCompare;

		/// <summary>
		/// Class constructor.  Initializes various elements
		/// </summary>
		public ListViewColumnSorter()
		{
			// Initialize the column to '0'
			ColumnToSort = 0;

			// Initialize the sort order to 'none'
			OrderOfSort = SortOrder.None;

			// Initialize the CaseInsensitiveComparer object
			ObjectCompare = new CaseInsensitiveComparer();
		}

		/// <summary>
		/// This method is inherited from the IComparer interface.  It compares the two objects passed using a case insensitive comparison.
		/// </summary>
		/// <param name="x">First object to be compared</param>
		/// <param name="y">Second object to be compared</param>
		/// <returns>The result of the comparison. "0" if equal, negative if 'x' is less than 'y' and positive if 'x' is greater than 'y'</returns>
		public int Compare(object x, object y)
		{
			int compareResult;
			ListViewItem listviewX, listviewY;

			// Cast the objects to be compared to ListViewItem objects
			listviewX = (ListViewItem)x;
			listviewY = (ListViewItem)y;

			// Compare the two items
			compareResult = ObjectCompare.Compare(listviewX.SubItems[ColumnToSort].Text, listviewY.SubItems[ColumnToSort].Text);

			// Calculate correct return value based on object comparison
			if (OrderOfSort == SortOrder.Ascending)
			{
				// Ascending sort is selected, return normal result of compare operation
				return compareResult;
			}
			else if (OrderOfSort == SortOrder.Descending)
			{
				// Descending sort is selected, return negative result of compare operation
				return (-compareResult);
			}
			else
			{
				// Return '0' to indicate they are equal
				return 0;
			}
		}

		/// <summary>
		/// Gets or sets the number of the column to which to apply the sorting operation (Defaults to '0').
		/// </summary>
		public int SortColumn
		{
			set
			{
				ColumnToSort = value;
			}
			get
			{
				return ColumnToSort;
			}
		}

		/// <summary>
		/// Gets or sets the order of sorting to apply (for example, 'Ascending' or 'Descending').
		/// </summary>
		public SortOrder Order
		{
			set
			{
				OrderOfSort = value;
			}
			get
			{
				return OrderOfSort;
			}
		}
	}
}
