using System;
using System.Text;
using System.Runtime.InteropServices;

namespace WRCommunication
{
	/// <summary>
	/// Commands to WebReplay: WParam of the registered message "BelveMex to WebReplay comm msg".
	/// WebReplay reads the number, so the values follow the declaration order.
	/// </summary>
	public enum E_UI_2_WR_COMMUNICATION
	{
		E_UI_2_WR_INIT, E_UI_2_WR_SHUTDOWN, E_UI_2_WR_STATE_CHANGED, E_UI_2_WR_UPDATE_PROFILE, E_UI_2_WR_UPDATE_TRAY_ICON,
		E_UI_2_WR_CHECK_UPDATES, E_UI_2_WR_SHOW_ABOUTBOX, E_UI_2_WR_SHOW_TOOLBAR, E_UI_2_WR_ACTIVATE_WEBREPLAY,
		E_UI_2_WR_UPDATE_PWDMAN, E_UI_2_WR_RUN_TAG, E_UI_2_WR_SEARCHKEY_CHANGED, E_UI_2_WR_AUTO_FORM,
		E_UI_2_WR_SEARCH_FROM_DT, E_UI_2_WR_RUN_TASK, E_UI_2_WR_SHOW_SCRIPT, E_UI_2_WR_CLOSE_DB, E_UI_2_WR_OPEN_DB,
		E_UI_2_WR_REPAIR
	}

	/// <summary>
	/// Notifications from WebReplay: WParam of the registered message "WebReplay to BelveMex comm msg",
	/// numbered in declaration order.
	/// </summary>
	public enum E_WR_2_BELVEMEX_COMM_ID
	{
		E_WR_2_BELVEMEX_COMM_DISPLAY_PAGE, E_WR_2_BELVEMEX_COMM_STORAGE_CHANGED, E_WR_2_BELVEMEX_COMM_STATE_CHANGE,
		E_WR_2_BELVEMEX_COMM_VIEW_MACRO, E_WR_2_BELVEMEX_VIEW_LOGIN, E_WR_2_BELVEMEX_ADD_SAFENOTE,
		E_WR_2_BELVEMEX_ADD_PROFILE, E_WR_2_BELVEMEX_VIEW_PROFILE, E_WR_2_BELVEMEX_COMM_VIEW_CATEG,
		E_WR_2_BELVEMEX_EXIT, E_WR_2_BELVEMEX_ACTIVATE_SUCCES, E_WR_2_BELVEMEX_DELETE_TASK
	}

	/// <summary>
	/// The Windows calls of the Studio, and the master password token that WebReplay keeps (wrdb.dll).
	/// </summary>
	public class WRWindowsAPI
	{
		public enum Message
		{
			WM_SETTEXT = 0x000C
		}

		public enum DriveType
		{
			DRIVE_REMOVABLE = 2
		}

		[DllImport("user32.dll")]
		public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

		[DllImport("user32.dll")]
		public static extern IntPtr RegisterWindowMessage(string lpString);

		[DllImport("user32.dll")]
		public static extern bool PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

		[DllImport("user32.dll")]
		public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

		[DllImport("user32.dll")]
		public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, string lParam);

		[DllImport("user32.dll")]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern int IsWindow(IntPtr hWnd);

		[DllImport("kernel32")]
		public static extern int GetDriveType(string lpRootPathName);

		[DllImport("wrdb.dll", CharSet = CharSet.Unicode)]
		public static extern bool GetToken(StringBuilder token, int size);

		[DllImport("wrdb.dll", CharSet = CharSet.Unicode)]
		public static extern bool SetToken(string token);
	}
}
