/*
 * Holds plain records for logins, categories, tasks, bookmarks, safe notes, profiles, dropped
 * items and form-fill sections, fields and tokens, plus a static registry of open edit dialogs.
 * Most records only carry IDs and names set in constructors or setters, but LoginInfo asks
 * DBStaticMbr.dbinterface for its note and thumbnail on every read. EditDlgMgr keeps one shared
 * list of dialog entries keyed by dialog type and item ID, so asking to show an item that is
 * already open brings its window forward instead of opening a second one. Entries whose form is
 * disposed or whose window handle is invalid are pruned lazily during lookups. CTokenValue records
 * a change and runs its callback with 0 on each Value assignment.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

using System.Collections;
using WRCommunication;
using EldaFen;
using System.Windows.Forms;

namespace BelveMex
{
	//------------------------------------------------------------------------
	//							Login Info
	//------------------------------------------------------------------------
	internal class LoginInfo
	{
		private int m_nLoginID = 0;
		private string m_szIconPath = null;
		/// <summary>
		/// Display string built once in the constructor from both passwords; the raw values are
		/// kept separately in m_szPass1 and m_szPass2.
		/// </summary>
		private string m_szPasswords = null;
		private DateTime m_dtExpDate;
		private string m_szPass1;
		private string m_szPass2;

		public LoginInfo(int nLoginID, string szIconPath, string szPassword1, string szPassword2, DateTime dtExpDate)
		{
			m_nLoginID = nLoginID;
			m_szIconPath = szIconPath;
			m_szPass1 = szPassword1;
			m_szPass2 = szPassword2;
			// Starting from empty means Passwords is never null, even when both inputs are null or
			// empty.
			m_szPasswords = string.Empty;
			if (szPassword1 != null && szPassword1.Length > 0)
			{
				m_szPasswords = szPassword1;
			}
			if (szPassword2 != null && szPassword2.Length > 0)
			{
				// The separator is added only when the first password contributed text: ("a","b")
				// gives "a, b", (null,"b") gives "b", and ("a","") gives "a".
				if (m_szPasswords.Length > 0)
				{
					m_szPasswords += ", ";
				}
				m_szPasswords += szPassword2;
			}
			m_dtExpDate = dtExpDate;
		}

		public int LoginID
		{
			get {return m_nLoginID;}
		}

		public string IconPath
		{
			get {return m_szIconPath;}
		}

		public string Passwords
		{
			get {return m_szPasswords;}
		}

		public DateTime ExpDate
		{
			get
			{
				return m_dtExpDate;
			}
		}

		/// <summary>
		/// Not cached: each read runs a new query through the database interface.
		/// </summary>
		public string LoginNote
		{
			get
			{
				return DBStaticMbr.dbinterface.GetLoginNote(m_nLoginID);
			}
		}

		/// <summary>
		/// Also fetched on every read, so callers that need the image more than once should keep
		/// the returned object.
		/// </summary>
		public Image thumbnail
		{
			get
			{
				return DBStaticMbr.dbinterface.GetLoginThumbnail(m_nLoginID);
			}
		}

		public string Password1
		{
			get {return m_szPass1;}
		}
		public string Password2
		{
			get {return m_szPass2;}
		}
	}
	//------------------------------------------------------------------------
	//							Category Info
	//------------------------------------------------------------------------
	public class CategoryInfo
	{
		private int m_nCategoryID;
		private string m_szCategoryName;
		private string m_szIconPath;

		public CategoryInfo(int nCategoryID, string szCategoryName, string szIconPath)
		{
			m_nCategoryID = nCategoryID;
			m_szCategoryName = szCategoryName;
			m_szIconPath = szIconPath;
		}
		public int CategoryID
		{
			get
			{
				return m_nCategoryID;
			}
			set
			{
				m_nCategoryID = value;
			}
		}

		public string CategoryName
		{
			get
			{
				return m_szCategoryName;
			}
			set
			{
				m_szCategoryName=value;
			}
		}
		public string IconPath
		{
			get
			{
				return m_szIconPath;
			}
			set
			{
				m_szIconPath = value;
			}
		}

		/// <summary>
		/// Returning the name lets list controls show the category name directly.
		/// </summary>
		public override string ToString()
		{
			return m_szCategoryName;
		}
	}
	//------------------------------------------------------------------------
	//							Login Info
	//------------------------------------------------------------------------
	public class Login
	{
		private int nLoginID;
		private string m_szLoginName;
		private string m_szCategoryName;

		public Login(int nLoginID)
		{
			this.nLoginID = nLoginID;
		}

		/// <summary>
		/// Returns an empty string rather than null while unset, so callers can use it without a
		/// null check.
		/// </summary>
		public string LoginName
		{
			get
			{
				if (m_szLoginName == null)
				{
					return string.Empty;
				}
				return m_szLoginName;
			}
			set
			{
				m_szLoginName = value;
			}
		}

		public int LoginID
		{
			get
			{
				return nLoginID;
			}
		}

		public string CategoryName
		{
			get
			{
				if (m_szCategoryName == null)
				{
					return string.Empty;
				}
				return m_szCategoryName;
			}
			set
			{
				m_szCategoryName = value;
			}
		}

	}
	//------------------------------------------------------------------------
	//							Task Info
	//------------------------------------------------------------------------
	public class Task
	{
		private int nTaskID;
		private string m_szTaskName;
		private string m_szCategoryName;
		public Task(int nTaskID)
		{
			this.nTaskID = nTaskID;
		}

		public int TaskID
		{
			get { return nTaskID; }
		}

		/// <summary>
		/// Unlike CategoryName, this returns null when the name was never set.
		/// </summary>
		public string TaskName
		{
			get
			{
				return m_szTaskName;
			}
			set
			{
				m_szTaskName = value;
			}
		}

		public string CategoryName
		{
			get
			{
				if (m_szCategoryName == null)
				{
					return string.Empty;
				}
				return m_szCategoryName;
			}
			set
			{
				m_szCategoryName = value;
			}
		}

		/// <summary>
		/// Returns a fixed label whatever the task name is.
		/// </summary>
		public override string ToString()
		{
			return "Macro";
		}
	}
	//------------------------------------------------------------------------
	//							Bookmark Info
	//------------------------------------------------------------------------
	public class Bookmark
	{
		private int nTaskID;
		private string m_szTaskName;
		private string m_szCategoryName;
		public Bookmark(int nTaskID)
		{
			this.nTaskID = nTaskID;
		}

		public int TaskID
		{
			get { return nTaskID; }
		}

		public string TaskName
		{
			get
			{
				return m_szTaskName;
			}
			set
			{
				m_szTaskName = value;
			}
		}

		public string CategoryName
		{
			get
			{
				if(m_szCategoryName == null)
				{
					return string.Empty;
				}
				return m_szCategoryName;
			}
			set
			{
				m_szCategoryName = value;
			}
		}
		/// <summary>
		/// Returns a fixed label whatever the bookmark name is.
		/// </summary>
		public override string ToString()
		{
			return "Bookmark";
		}
	}

	//---------------------------------------------------------------------
	//						SafeNote Info
	//---------------------------------------------------------------------
	public class SafeNote
	{
		private int nSafeNoteID;
		private string m_szSafeName;
		private string m_szCategoryName;

		public SafeNote(int nSafeNoteID)
		{
			this.nSafeNoteID = nSafeNoteID;
		}
		public int SafeNoteID
		{
			get
			{
				return nSafeNoteID;
			}
		}
		public string SafeName
		{
			get
			{
				return m_szSafeName;
			}
			set
			{
				m_szSafeName = value;
			}
		}
		public string CategoryName
		{
			get
			{
				if(m_szCategoryName == null)
				{
					return string.Empty;
				}
				return m_szCategoryName;
			}
			set
			{
				m_szCategoryName = value;
			}
		}
	}

	//---------------------------------------------------------------------
	//								Drop Info
	//---------------------------------------------------------------------
	public class DropInfo
	{

		private int m_nItemID;
		private ITEM_TYPE m_enType;

		/// <summary>
		/// Copies ItemID and Type through the main constructor, so info must not be null.
		/// </summary>
		public DropInfo(DropInfo info) : this (info.ItemID, info.Type) {}
		public DropInfo(int nItemID, ITEM_TYPE type)
		{
			m_nItemID = nItemID;
			m_enType = type;
		}

		public int ItemID
		{
			get
			{
				return m_nItemID;
			}
		}
		public ITEM_TYPE Type
		{
			get
			{
				return m_enType;
			}
		}
	}

	/// <summary>
	/// Static registry of open item-editing dialogs, reached only through its static methods.
	/// </summary>
	internal class EditDlgMgr
	{
		/// <summary>
		/// Shared list of CDlgInfo entries; ShowEditDialog adds one only when no live entry for
		/// that type and item ID is found.
		/// </summary>
		static ArrayList m_arrEditDlg = new ArrayList();

		/// <summary>
		/// Pairs a dialog form with the type and item ID it was opened for.
		/// </summary>
		private class CDlgInfo
		{
			private EDIT_DLG_TYPE m_Type;
			private int m_nItemID;
			private Form m_form;
			public CDlgInfo(EDIT_DLG_TYPE enType, int nItemID, Form form)
			{
				m_Type = enType;
				m_nItemID = nItemID;
				m_form = form;
			}

			public bool IsMatch(EDIT_DLG_TYPE enType, int nItemID)
			{
				return (m_Type == enType && m_nItemID == nItemID);
			}

			public IntPtr HANDLE
			{
				get { return m_form.Handle; }
			}
			public void SetWindowState(FormWindowState state)
			{
				m_form.WindowState = state;
			}
			public void Close()
			{
				m_form.Close();
			}
			public bool IsType(EDIT_DLG_TYPE enType)
			{
				return m_Type == enType;
			}
			public bool IsNotDisposed
			{
				get
				{
					return (m_form.IsDisposed == false);
				}
			}
			/// <summary>
			/// Casts the form to the concrete class for its type; DLG_SAFENOTES and
			/// DLG_ADD_SAFENOTES both use FormSafeNoteProperties, and types not listed leave the
			/// form unchanged.
			/// </summary>
			public CALLBACK Callback
			{
				set
				{
					switch (m_Type)
					{
						case EDIT_DLG_TYPE.DLG_LOGINS:		((FormLoginProperties)m_form).Callback = value;		break;
						case EDIT_DLG_TYPE.DLG_TASKS:		((FormTaskProperties)m_form).Callback = value;		break;
						case EDIT_DLG_TYPE.DLG_BOOKMARKS:	((FormBookmarkProperties)m_form).Callback = value;	break;
						case EDIT_DLG_TYPE.DLG_SAFENOTES:	((FormSafeNoteProperties)m_form).Callback = value;	break;
						case EDIT_DLG_TYPE.DLG_TAG:			((FormTagProperties)m_form).Callback = value;		break;
						case EDIT_DLG_TYPE.DLG_PROFILE:		((FormProfileProperties)m_form).Callback = value;	break;
						case EDIT_DLG_TYPE.DLG_ADD_SAFENOTES:((FormSafeNoteProperties)m_form).Callback = value;	break;
					    case EDIT_DLG_TYPE.DLG_ADD_PROFILE: ((FormAddProfile)m_form).Callback = value; break; 
					}
				}
			}
		}
		
		/// <summary>
		/// Private so no instance can be created; every member is static.
		/// </summary>
		private EditDlgMgr()  {}

		public static void ShowEditDialog(EDIT_DLG_TYPE enType, int nItemID, CALLBACK callback)
		{
			int nDlgIndex = EditDialogExists(enType, nItemID);
			// A live dialog is restored to Normal, which undoes minimizing, and brought to the
			// foreground instead of being rebuilt.
			if (nDlgIndex > -1)
			{
				((CDlgInfo)m_arrEditDlg[nDlgIndex]).SetWindowState(FormWindowState.Normal);
				WRWindowsAPI.SetForegroundWindow(((CDlgInfo)m_arrEditDlg[nDlgIndex]).HANDLE);
			}
			else
			{
				Form objForm = InitEditDialog(enType, nItemID, callback);
				// The entry is registered before Show, so a later call for the same type and item
				// finds this window.
				m_arrEditDlg.Add(new CDlgInfo(enType, nItemID, objForm));
				objForm.Show();
				WRWindowsAPI.SetForegroundWindow(objForm.Handle);
			}
		}
		/// <summary>
		/// Same as the three-argument form with no callback.
		/// </summary>
		public static void ShowEditDialog(EDIT_DLG_TYPE enType, int nItemID) { ShowEditDialog(enType, nItemID, null); }
		/// <summary>
		/// Only closes the form; its entry stays in the list until RemoveEditDialog runs or a later
		/// lookup finds the form disposed.
		/// </summary>
		public static void CloseEditDialog(EDIT_DLG_TYPE enType, int nItemID)
		{
			int nDlgIndex = EditDialogExists(enType, nItemID);
			if (nDlgIndex > -1)
			{
				((CDlgInfo)m_arrEditDlg[nDlgIndex]).Close();
			}
		}
		
		/// <summary>
		/// Closes every live dialog, newest first, and leaves the entries in the list for later
		/// pruning.
		/// </summary>
		public static void CloseAll()
		{
			int nDlgIndex = m_arrEditDlg.Count;
			while (nDlgIndex > 0)
			{
				nDlgIndex--;
				if (((CDlgInfo)m_arrEditDlg[nDlgIndex]).IsNotDisposed && IsWindow(((CDlgInfo)m_arrEditDlg[nDlgIndex]).HANDLE))
				{
					((CDlgInfo)m_arrEditDlg[nDlgIndex]).Close();
				}
			}
		}

		/// <summary>
		/// Because EditDialogExists returns only live entries, a dead entry is pruned inside that
		/// lookup, while a live one is removed here without closing its form.
		/// </summary>
		public static void RemoveEditDialog(EDIT_DLG_TYPE enType, int nItemID)
		{
			int nDlgIndex = EditDialogExists(enType, nItemID);
			if (nDlgIndex > -1)
			{
				m_arrEditDlg.RemoveAt(nDlgIndex);
			}
		}

		/// <summary>
		/// Sets the callback on every live dialog of the given type and drops dead entries of that
		/// type.
		/// </summary>
		public static void ChangeEditDlgTypeCallbacks(EDIT_DLG_TYPE enType, CALLBACK callback)
		{
			int nDlgIndex = m_arrEditDlg.Count;
			// Counting down keeps the indexes still to be visited valid when RemoveAt shifts later
			// items.
			while (nDlgIndex > 0)
			{
				nDlgIndex--;
				if (((CDlgInfo)m_arrEditDlg[nDlgIndex]).IsType(enType))
				{
					if (((CDlgInfo)m_arrEditDlg[nDlgIndex]).IsNotDisposed && IsWindow(((CDlgInfo)m_arrEditDlg[nDlgIndex]).HANDLE))
					{
						((CDlgInfo)m_arrEditDlg[nDlgIndex]).Callback = callback;
					}
					else
					{
						m_arrEditDlg.RemoveAt(nDlgIndex);
					}
				}
			}
		}

		/// <summary>
		/// Searches from the newest entry backwards and returns the index of the first live match,
		/// or -1. Dead matches met on the way are removed, which is safe because only lower indexes
		/// remain to be checked. Example: for [A(login 5, disposed), B(task 2, live)] and a lookup
		/// of login 5, index 1 does not match, index 0 matches but is dead and is removed, so the
		/// result is -1 and the list becomes [B].
		/// </summary>
		private static int EditDialogExists(EDIT_DLG_TYPE enType, int nItemID)
		{
			bool fFound = false;
			int nDlgIndex = m_arrEditDlg.Count;
			while (!fFound && nDlgIndex > 0)
			{
				nDlgIndex--;
				if (((CDlgInfo)m_arrEditDlg[nDlgIndex]).IsMatch(enType, nItemID))
				{
					if (((CDlgInfo)m_arrEditDlg[nDlgIndex]).IsNotDisposed && IsWindow(((CDlgInfo)m_arrEditDlg[nDlgIndex]).HANDLE))
					{
						fFound = true;
					}
					else
					{
						m_arrEditDlg.RemoveAt(nDlgIndex);
					}
				}
			}
			if (!fFound)
			{
				return -1 ;
			}
			// The loop decrements before testing, so nDlgIndex still holds the index of the match.
			return nDlgIndex;
		}

		/// <summary>
		/// Edit types build the form for nItemID and load its data through the matching
		/// InitDialogFrom method before the callback is attached. DLG_ADD_SAFENOTES skips loading,
		/// and DLG_ADD_PROFILE does not use nItemID. An unlisted type shows an assert message and
		/// returns null.
		/// </summary>
		private static Form InitEditDialog(EDIT_DLG_TYPE enType, int nItemID, CALLBACK callback)
		{
			Form ret = null;
			switch (enType)
			{
				case EDIT_DLG_TYPE.DLG_LOGINS:
					ret = new FormLoginProperties(nItemID);
					((FormLoginProperties)ret).InitDialogFromLoginID();
					((FormLoginProperties)ret).Callback = callback;
					break;
				case EDIT_DLG_TYPE.DLG_TASKS:
					ret = new FormTaskProperties(nItemID);
					((FormTaskProperties)ret).InitDialogFromTaskID();
					((FormTaskProperties)ret).Callback = callback;
					break;
				case EDIT_DLG_TYPE.DLG_BOOKMARKS:
					ret = new FormBookmarkProperties(nItemID);
					((FormBookmarkProperties)ret).InitDialogFromBookmarkID();
					((FormBookmarkProperties)ret).Callback = callback;
					break;
				case EDIT_DLG_TYPE.DLG_SAFENOTES:
					ret = new FormSafeNoteProperties(nItemID);
					((FormSafeNoteProperties)ret).InitDialogFromSafeNoteID();
					((FormSafeNoteProperties)ret).Callback = callback;
					break;
				case EDIT_DLG_TYPE.DLG_TAG:
					ret = new FormTagProperties(nItemID);
					((FormTagProperties)ret).InitDialogFromTagID();
					((FormTagProperties)ret).Callback = callback;
					break;
				case EDIT_DLG_TYPE.DLG_PROFILE:
					ret = new FormProfileProperties(nItemID);
					((FormProfileProperties)ret).InitDialogFromProfileID();
					((FormProfileProperties)ret).Callback = callback;
					break;
                case EDIT_DLG_TYPE.DLG_ADD_SAFENOTES:
                    ret = new FormSafeNoteProperties(nItemID);
                    ((FormSafeNoteProperties)ret).Callback = callback;
                    break;
                case EDIT_DLG_TYPE.DLG_ADD_PROFILE:
                    ret = new FormAddProfile();
                     ((FormAddProfile)ret).Callback = callback;
                    break;
				default:
					ControlPanelMessage.ShowAssertOnly("No user control, register for this Id");
					break;
			}
			return ret;
		}

		/// <summary>
		/// Treats a positive result from the native check as a valid window handle.
		/// </summary>
		private static  bool IsWindow(IntPtr hWnd)
		{
			return (WRWindowsAPI.IsWindow(hWnd) > 0);
		}
	}
	//---------------------------------------------------------------------
	//							Profile Info
	//---------------------------------------------------------------------
	public class ProfileInfo
	{
		private int m_nProfileID;
		private string m_szName;
		private string m_szIconPath;
		private string m_szNote;

		public ProfileInfo(string szName, string szIconPath, int nProfileID, string szNote)
		{
			m_nProfileID = nProfileID;
			m_szName = szName;
			m_szIconPath = szIconPath;
			m_szNote = szNote;
		}

		public string Name
		{
			get { return m_szName; }
		}

		public string IconPath
		{
			get {return m_szIconPath;}
		}

		public int ProfileID
		{
			get {return m_nProfileID;}
		}

		public string Note
		{
			get { return m_szNote; }
		}
	}
	//-----------------------------------------------------------
	//				Form Fill Properties Info
	//			Section Instance Records
	//-----------------------------------------------------------
	public class SectionInstInfo
	{
		private		string				m_szName;
		private		int					m_nID;
		private		int					m_nNewInst;
		private		int					m_nSectionDefID;
		/// <summary>
		/// Designer control for this section, attached later through the control setter; null until
		/// then.
		/// </summary>
		private		UsrCtrlFFDsg		m_control;
		private		string				m_szSectionDefName;
		/// <summary>
		/// Starts false and changes only through the IsDirty setter.
		/// </summary>
		private		bool				m_fIsDirty;

		public SectionInstInfo(string szName, int nID, int nAllowNewInstance, int nSectionDefID, string szSectionDefName)
		{
			m_szName = szName;
			m_nID = nID;
			m_nNewInst = nAllowNewInstance;
			m_nSectionDefID = nSectionDefID;
			m_szSectionDefName = szSectionDefName;
		}
		/// <summary>
		/// Falls back to the type name when the section has no name.
		/// </summary>
		public override string ToString()
		{
			if (m_szName != null)
			{
				return m_szName;
			}
			return base.ToString();
		}

		public UsrCtrlFFDsg control
		{
			get {return m_control;}
			set {m_control = value;}
		}
		public int SectionInstID
		{
			get {return m_nID;}
		}
		public int AllowNewInstance
		{
			get {return m_nNewInst;}
		}
		public int SectionDefID
		{
			get {return m_nSectionDefID;}
		}
		public string SectionDefName
		{
			get {return m_szSectionDefName;}
		}

		public bool IsDirty
		{
			get {return m_fIsDirty;}
			set {m_fIsDirty = value;}
		}
	}
	//-----------------------------------------------------------
	//				Form Fill Properties Info
	//-----------------------------------------------------------
	public class CFieldMgr
	{
		private	int						m_nFieldDefID;
		private	int						m_nFieldDefUIIndex;
		private string					m_szFieldDefName = string.Empty;
		/// <summary>
		/// Starts as an empty untyped list, so Tokens is non-null unless a caller assigns null
		/// through the setter.
		/// </summary>
		private	ArrayList				m_arrTokens = new ArrayList();
	
		public CFieldMgr()
		{
		}

		public int FieldDefID
		{
			get
			{
				return m_nFieldDefID;
			}
			set
			{
				m_nFieldDefID = value;
			}
		}

		public string FieldDefName
		{
			get
			{
				return m_szFieldDefName;
			}
			set
			{
				m_szFieldDefName = value;
			}
		}
		public int FieldDefUIIndex
		{
			get
			{
				return m_nFieldDefUIIndex;
			}
			set
			{
				m_nFieldDefUIIndex = value;
			}
		}
		public ArrayList Tokens
		{
			get { return m_arrTokens; }
			set { m_arrTokens = value; }
		}
	}

	public class CTokenValue
	{
		private string		m_szValue = string.Empty;
		private	bool		m_fChanged;
		private CALLBACK	m_change;

		public CTokenValue(string szValue, CALLBACK change)
		{
			// Null becomes empty, and the starting value does not count as a change.
			m_szValue = (szValue == null)? string.Empty:szValue;
			m_fChanged = false;
			m_change = change;
		}
		public string Value
		{
			get { return m_szValue; }
			// Marks the value changed and runs the callback with 0 even when the same text is
			// assigned again; null is accepted here.
			set
			{
				m_szValue = value;
				m_fChanged = true;
				if (m_change != null) { m_change(0);}
			}
		}

		/// <summary>
		/// Covers a null set through Value by falling back to the type name.
		/// </summary>
		public override string ToString()
		{
			if (m_szValue != null)
			{
				return m_szValue;
			}
			else
			{
				return base.ToString ();
			}
		}
		public bool HasChanged
		{
			get
			{
				return m_fChanged;
			}
		}

	}

	public class CTokenMgr
	{
		private	string				m_szTokenDefName;
		private	int					m_nType;
		private int					m_nLength;
		/// <summary>
		/// Defaults to empty rather than null.
		/// </summary>
		private string				m_szDefaultValues = string.Empty;
		private	int					m_nMaxChar;
		private	string				m_szValidate;
		private	int					m_nTokenDefUIIndex;
		private int					m_nTokenInstID;
		/// <summary>
		/// Null until a CTokenValue is assigned, so callers must check before reading Value.Value.
		/// </summary>
		private	CTokenValue			m_tvValue;

		public CTokenMgr()
		{
		}

		public string TokenDefName
		{
			get
			{
				return m_szTokenDefName;
			}
			set
			{
				m_szTokenDefName = value;
			}
		}

		public int Type
		{
			get
			{
				return m_nType;
			}
			set
			{
				m_nType = value;
			}
		}
		public int Length
		{
			get {return m_nLength;}
			set {m_nLength = value;}
		}
		public int MaxChar
		{
			get
			{
				return m_nMaxChar;
			}
			set
			{
				m_nMaxChar = value;
			}
		}
		public string DefaultValues
		{
			get
			{
				return m_szDefaultValues;
			}
			set
			{
				m_szDefaultValues = value;
			}
		}
		public string Validate
		{
			get
			{
				return m_szValidate;
			}
			set
			{
				m_szValidate = value;
			}
		}

		public int TokenDefUIIndex
		{
			get
			{
				return m_nTokenDefUIIndex;
			}
			set
			{
				m_nTokenDefUIIndex = value;
			}
		}
		public int TokenInstID
		{
			get 
			{ 
				return m_nTokenInstID; 
			}
			set { m_nTokenInstID = value; }
		}
		public CTokenValue Value
		{
			get
			{
				return m_tvValue;
			}
			set
			{
				m_tvValue = value;
			}
		}
	}


}
