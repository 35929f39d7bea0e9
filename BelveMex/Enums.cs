namespace BelveMex
{
	/// <summary>
	/// Pages of the Studio. The host sends the number as /page:N and as the LParam of
	/// DISPLAY_PAGE, so the values follow the declaration order.
	/// </summary>
	public enum SETTINGS_TAB_PAGE
	{
		TAB_NO_PAGE, TAB_LOGIN_PAGE, TAB_MACRO_PAGE, TAB_CATEG_PAGE, TAB_EXCLUSION_PAGE, TAB_STORAGE_PAGE,
		TAB_GENERAL_SETTINGS_PAGE, TAB_USB_PAGE, TAB_MOBILE_PAGE, CUSTOMIZE_TOOLBAR_PAGE, CHANGE_MASTER_PASSWORD_PAGE,
		SAFE_NOTES_PAGE, SAFE_SITES_PAGE, TAB_BOOKMARK_PAGE, TAB_BACKUP_PAGE, TAB_PROFILES_PAGE, TAB_iPHONE_PAGE,
		TAB_SYNC_COMPUTERS, TAB_ADD_SAFENOTE
	}

	/// <summary>
	/// What a page asks of the main window (CustomUserControl.MakeRequest, formSetup.OnUserCtrlRequest).
	/// </summary>
	public enum REQUESTS
	{
		LOAD_IGNORED_SITES, LOAD_CUSTOMIZE_TOOLBAR, LOAD_MOBILE_DEVICE, LOAD_USB_PAGE, LOAD_HOME_PAGE,
		LOAD_LOGINS_EXP_PAGE, LOAD_LOGINS_PASS_PAGE, LOAD_TASK_PAGE, LOAD_LOGINS_PAGE, LOAD_BOOKMARK_PAGE,
		LOAD_MASTER_PASSWORD_PAGE, LOAD_SAFE_NOTES_PAGE, LOAD_PROFILE_PAGE, SHOW_WAIT_CURSOR, SHOW_NORMAL_CURSOR
	}

	public delegate void RequestEventHandler(object sender, EventPanelRequest e);

	/// <summary>
	/// Keys of EditDlgMgr: one edit window per type and item.
	/// </summary>
	public enum EDIT_DLG_TYPE
	{
		DLG_LOGINS, DLG_TASKS, DLG_BOOKMARKS, DLG_SAFENOTES, DLG_TAG, DLG_PROFILE, DLG_ADD_SAFENOTES, DLG_ADD_PROFILE
	}

	/// <summary>
	/// Called by an edit dialog after it changed the item with this id.
	/// </summary>
	public delegate void CALLBACK(int nID);

	/// <summary>
	/// Work run by CustomThreadMgr on its worker thread.
	/// </summary>
	public delegate object WORK(object param);

	/// <summary>
	/// Bits of the LParam of STORAGE_CHANGED sent by the host, one per kind of object, in
	/// declaration order.
	/// </summary>
	[System.Flags]
	public enum OBJECT_TYPE
	{
		OB_LOGIN = 1, OB_TASK = 2, OB_EXCLUSION = 4
	}

	/// <summary>
	/// Bits of the LParam of STATE_CHANGE sent by the host, in declaration order.
	/// </summary>
	[System.Flags]
	public enum STATE_ID
	{
		STATE_ID_CLOSE_CONTROL_PANEL = 1, STATE_ID_QUIT = 2
	}

	public enum PASSWORD_STRENGTH
	{
		PS_NON, PS_WEAK, PS_MEDIUM, PS_STRONG, PS_BEST
	}

	public enum WINVRS
	{
		WVRS_INVALID, WVRS_VISTA, WVRS_OTHER
	}

	/// <summary>
	/// Rank of a Home notice; WPanelList shows the highest first and stops at NOT_SHOW.
	/// </summary>
	public enum Priority
	{
		NOT_SHOW, LOW_PRIORITY, MEDIUM_PRIORITY, HEIGHT_PRIORITY
	}

	/// <summary>
	/// The rounded corners of a CustomPanel.
	/// </summary>
	[System.Flags]
	public enum CornerCurveMode
	{
		None = 0, TopLeft = 1, TopRight = 2, TopLeft_TopRight = 3, BottomLeft = 4, BottomRight = 8, All = 15
	}

	public enum DISP_LOGINS
	{
		SHOW_NON, SHOW_EXP, SHOW_PASS
	}

	public enum INFO_TYPE
	{
		LOGIN, SAFENOTES
	}

	/// <summary>
	/// LoginSites.LoginType, the column EldaFen.LOGIN_TYPES describes.
	/// </summary>
	public enum LoginType
	{
		WRLT_USER_CREATED = (int)EldaFen.LOGIN_TYPES.LOGIN_TYPE_SITE
	}

	public enum ITEM_TYPE
	{
		LOGIN, TASK, BOOKMARK, SAFENOTE
	}

	/// <summary>
	/// Stored as SearchKeyModifier.
	/// </summary>
	public enum KEY_MODIFIER
	{
		SHIFT, ALT, CTRL
	}

	/// <summary>
	/// Stored as SearchMouseButton, which LinkSettings reads as 0 Right, 1 Left, else Middle.
	/// </summary>
	public enum MOUSE_BTN
	{
		RIGHT, LEFT, MIDDLE
	}
}
