/*
 * A hidden form exchanges registered window messages with another application's window, which it
 * finds by class name. InitializeCommunication stores the setup form, creates this form's window
 * handle, finds the target window and posts that handle to it, so that replies arrive in WndProc.
 * WndProc reads WParam to pick the action and passes LParam as the numeric argument to methods on
 * the stored form. The outgoing helpers look up the target window again through SetupWRCommWnd on
 * every call, and they return false when no window is found. All state is static, and
 * InitializeCommunication must run before any incoming message or any helper that uses m_frmMain.
 */
using System;
using System.Windows.Forms;
using BelveMex;

namespace WRCommunication
{
    // WRComm: WR to UI communication.
    public class WRComm : System.Windows.Forms.Form
    {
        /// <summary>
        /// FindWindow is called with this class name and a null title, so the first window found
        /// with this class receives every outgoing message.
        /// </summary>
        private const string    C_WR_WND_CLASS = "WebReplayClassName";
        /// <summary>
        /// Both ids come from RegisterWindowMessage. Every process that registers the same string
        /// gets the same id, so each string must match exactly on both sides. UI2WR is used for
        /// outgoing messages and WR2UI is checked for incoming ones.
        /// </summary>
        private static int      C_UI2WR_COMMUNICATION_MSG;
        private static int      C_WR2UI_COMMUNICATION_MSG;

        /// <summary>
        /// This is the only instance that gets created. Its hidden window handle is sent to the
        /// target in the init message.
        /// </summary>
        static WRComm           m_WRComm;
        /// <summary>
        /// A value of zero means no target window is known. Each call to SetupWRCommWnd overwrites
        /// it with the result of a fresh lookup.
        /// </summary>
        static IntPtr           m_hWRApp;

        /// <summary>
        /// This form handles incoming requests, and its handle is sent with some outgoing ones. It
        /// stays null until InitializeCommunication runs, so an earlier incoming message or
        /// GetHandle call would throw NullReferenceException.
        /// </summary>
        static formSetup        m_frmMain;

       /// <summary>
       /// The constructor is private, so InitializeCommunication is the only place an instance is
       /// created.
       /// </summary>
       private WRComm()
        {
             InitializeComponent();
        }

        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(
        typeof(WRComm));
            this.ClientSize = new System.Drawing.Size(350, 191);
            this.Name = "WRComm";
        }

        /// <summary>
        /// The type initializer runs once, before the first use of any static member, so both
        /// message ids are registered before any helper posts a message.
        /// </summary>
        static WRComm()
        {
            C_UI2WR_COMMUNICATION_MSG = WRWindowsAPI.RegisterWindowMessage("BelveMex to WebReplay comm msg").ToInt32();

            C_WR2UI_COMMUNICATION_MSG = WRWindowsAPI.RegisterWindowMessage("WebReplay to BelveMex comm msg").ToInt32();

            m_WRComm = null;     
            m_hWRApp = IntPtr.Zero;
            m_frmMain = null;
        }

        #region Win proc
        /// <summary>
        /// Only the registered incoming message is decoded here. For example, WParam set to
        /// STORAGE_CHANGED with LParam 5 becomes UpdateOnStorageChanged(5). Unknown WParam values
        /// fall through to default with no effect.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            if (C_WR2UI_COMMUNICATION_MSG == m.Msg)
            {
                switch ((E_WR_2_BELVEMEX_COMM_ID) m.WParam.ToInt32())
                {
                case E_WR_2_BELVEMEX_COMM_ID.E_WR_2_BELVEMEX_COMM_DISPLAY_PAGE:
                    // The page is selected first. The form is then shown in the taskbar, made
                    // visible, restored from minimized, and moved to the foreground.
                    m_frmMain.DisplayPage((SETTINGS_TAB_PAGE) m.LParam.ToInt32());
                    m_frmMain.ShowInTaskbar = true;
                    m_frmMain.Visible = true;
                    m_frmMain.WindowState = FormWindowState.Normal;
                    WRWindowsAPI.SetForegroundWindow(m_frmMain.Handle);
                    break;

                 case E_WR_2_BELVEMEX_COMM_ID.E_WR_2_BELVEMEX_COMM_STORAGE_CHANGED:
                    m_frmMain.UpdateOnStorageChanged(m.LParam.ToInt32());
                    break;

                case E_WR_2_BELVEMEX_COMM_ID.E_WR_2_BELVEMEX_COMM_STATE_CHANGE:
                    m_frmMain.UpdateOnStateChanged(m.LParam.ToInt32());
                    break;

                 case E_WR_2_BELVEMEX_COMM_ID.E_WR_2_BELVEMEX_COMM_VIEW_MACRO:
                    m_frmMain.ShowTaskProperties(m.LParam.ToInt32());
                    break;

                case E_WR_2_BELVEMEX_COMM_ID.E_WR_2_BELVEMEX_VIEW_LOGIN:
                    // This request goes to EditDlgMgr instead of the main form. LParam is passed
                    // as the item id and null is passed as the third argument.
                    EditDlgMgr.ShowEditDialog(EDIT_DLG_TYPE.DLG_LOGINS, m.LParam.ToInt32(), null);
                    break;

                case E_WR_2_BELVEMEX_COMM_ID.E_WR_2_BELVEMEX_ADD_SAFENOTE:
                    m_frmMain.ShowAddSafeNote();
                    break;

                case E_WR_2_BELVEMEX_COMM_ID.E_WR_2_BELVEMEX_ADD_PROFILE:
                    m_frmMain.ShowAddProfile();
                    break;

                case E_WR_2_BELVEMEX_COMM_ID.E_WR_2_BELVEMEX_VIEW_PROFILE:
                    m_frmMain.ShowProfile(m.LParam.ToInt32());
                    break;

                 case E_WR_2_BELVEMEX_COMM_ID.E_WR_2_BELVEMEX_COMM_VIEW_CATEG:
                    m_frmMain.ShowTagProperties(m.LParam.ToInt32());
                    break;

                 case E_WR_2_BELVEMEX_COMM_ID.E_WR_2_BELVEMEX_EXIT:
                    // Closing the main form here lets the other application end this UI.
                    m_frmMain.Close();
                    break;

                case E_WR_2_BELVEMEX_COMM_ID.E_WR_2_BELVEMEX_ACTIVATE_SUCCES:
                    m_frmMain.OnActivateDone();
                    break;

                case E_WR_2_BELVEMEX_COMM_ID.E_WR_2_BELVEMEX_DELETE_TASK:
                    m_frmMain.OnDeleteTask(m.LParam.ToInt32());
                    break;

                default:
                    break;
                }
                
            }
            // Every message, whether handled above or not, still goes to the base class, so normal
            // form processing is not skipped.
            base.WndProc(ref m);
        }
        #endregion

        public static bool HasCommunication()
        {
            // The handle is converted with ToInt32, and only a positive value counts as a live
            // link.
            return m_hWRApp.ToInt32() > 0; 
        }

        /// <summary>
        /// SetupWRCommWnd
        /// </summary>
        public static bool SetupWRCommWnd()
        {
            // Find WebReplay comm window
            m_hWRApp = WRWindowsAPI.FindWindow(C_WR_WND_CLASS, null);
            // The stored handle is replaced by each new lookup. If the target window has gone
            // away, it becomes zero and this returns false.
            return HasCommunication();
        }
      
        /// <summary>
        /// Init
        /// </summary>
        public static bool InitializeCommunication(formSetup frmMain)
        {
            // The form is stored before the handle exists, so WndProc already has a target when
            // the first reply arrives.
            m_frmMain = frmMain;

            m_WRComm = new WRComm();
            // CreateHandle makes the window without showing it. This gives it a valid handle to
            // send and lets it receive messages.
            m_WRComm.CreateHandle();

            // Find WebReplay comm window
            m_hWRApp = WRWindowsAPI.FindWindow(C_WR_WND_CLASS, null);

            // The init message is posted only when a target was found. Otherwise this form's
            // handle exists but the target never learns it, and false is returned.
            if (HasCommunication())
            {
                // Post communication handle to WebReplay.
                WRWindowsAPI.PostMessage(m_hWRApp, C_UI2WR_COMMUNICATION_MSG, (int) E_UI_2_WR_COMMUNICATION.E_UI_2_WR_INIT, m_WRComm.Handle.ToInt32());
            }
            return (HasCommunication());
        }

        /// <summary>
        /// Shutdown
        /// </summary>
        public static bool ShutdownCommunication()
        {
            // The return value is true in every case. After the shutdown message is posted, the
            // handle is cleared, so HasCommunication reports false until the next lookup.
            if (SetupWRCommWnd()) 
            {
                // Post shutdown communication to WebReplay.
                WRWindowsAPI.PostMessage(m_hWRApp, C_UI2WR_COMMUNICATION_MSG, (int)E_UI_2_WR_COMMUNICATION.E_UI_2_WR_SHUTDOWN, 0);
                m_hWRApp = IntPtr.Zero;
            }
            return true;
        }

        public static bool UpdateWRState()
        {
            if (!SetupWRCommWnd())
                return false;

            // PostMessage queues the message and returns without waiting, and its own result is
            // ignored. A return value of true only means the target window was found.
            WRWindowsAPI.PostMessage(m_hWRApp, C_UI2WR_COMMUNICATION_MSG, (int)E_UI_2_WR_COMMUNICATION.E_UI_2_WR_STATE_CHANGED, 0);

            return true;
        }

        public static bool UpdateProfile(int nProfileID)
        {
            if (!SetupWRCommWnd())
                return false;

            // The profile id is carried in LParam.
            WRWindowsAPI.PostMessage(m_hWRApp, C_UI2WR_COMMUNICATION_MSG, (int)E_UI_2_WR_COMMUNICATION.E_UI_2_WR_UPDATE_PROFILE, nProfileID);

            return true;
        }


        public static bool UpdateTrayIcon(int nState)
        {
            if (!SetupWRCommWnd())
                return false;

            // The state value goes to the target unchanged in LParam.
            WRWindowsAPI.PostMessage(m_hWRApp, C_UI2WR_COMMUNICATION_MSG, (int)E_UI_2_WR_COMMUNICATION.E_UI_2_WR_UPDATE_TRAY_ICON, nState);

            return true;
        }

        public static bool CheckForUpdates()
        {
            if (!SetupWRCommWnd())
                return false;

            // LParam carries the main form's handle instead of an id, so m_frmMain must be set
            // before this call.
            WRWindowsAPI.PostMessage(m_hWRApp, C_UI2WR_COMMUNICATION_MSG, (int)E_UI_2_WR_COMMUNICATION.E_UI_2_WR_CHECK_UPDATES, m_frmMain.GetHandle());

            return true;
        }

        public static bool ShowAboutBox()
        {
            if (!SetupWRCommWnd())
                return false;

            // Like CheckForUpdates, this passes the main form's handle in LParam.
            WRWindowsAPI.PostMessage(m_hWRApp, C_UI2WR_COMMUNICATION_MSG, (int)E_UI_2_WR_COMMUNICATION.E_UI_2_WR_SHOW_ABOUTBOX, m_frmMain.GetHandle());

            return true;

        }

        public static bool ShowToolbarDlg()
        {
            if (!SetupWRCommWnd())
                return false;

            // This also passes the main form's handle in LParam.
            WRWindowsAPI.PostMessage(m_hWRApp, C_UI2WR_COMMUNICATION_MSG, (int)E_UI_2_WR_COMMUNICATION.E_UI_2_WR_SHOW_TOOLBAR, m_frmMain.GetHandle());

            return true;
        }

        public static bool ActivateWebReplay()
        {
            if (!SetupWRCommWnd())
                return false;

            // This also passes the main form's handle in LParam.
            WRWindowsAPI.PostMessage(m_hWRApp, C_UI2WR_COMMUNICATION_MSG, (int)E_UI_2_WR_COMMUNICATION.E_UI_2_WR_ACTIVATE_WEBREPLAY, m_frmMain.GetHandle());

            return true;
        }

        public static bool UpdatePwdManState()
        {
            if (!SetupWRCommWnd())
                return false;

            WRWindowsAPI.PostMessage(m_hWRApp, C_UI2WR_COMMUNICATION_MSG, (int)E_UI_2_WR_COMMUNICATION.E_UI_2_WR_UPDATE_PWDMAN, 0);

            return true;
        }

        public static bool RunTag(int nTag)
        {
            if (!SetupWRCommWnd())
                return false;

            // The tag number is carried in LParam.
            WRWindowsAPI.PostMessage(m_hWRApp, C_UI2WR_COMMUNICATION_MSG, (int)E_UI_2_WR_COMMUNICATION.E_UI_2_WR_RUN_TAG, nTag);

            return true;

        }

        public static bool UpdateOnSearchKeyChanged()
        {
            if (!SetupWRCommWnd())
                return false;

            WRWindowsAPI.PostMessage(m_hWRApp, C_UI2WR_COMMUNICATION_MSG, (int)E_UI_2_WR_COMMUNICATION.E_UI_2_WR_SEARCHKEY_CHANGED, 0);

            return true;
        }

        public static bool UpdateAutoDetectForms(int nState)
        {
            if (!SetupWRCommWnd())
                return false;

            // The state goes to the target unchanged in LParam.
            WRWindowsAPI.PostMessage(m_hWRApp, C_UI2WR_COMMUNICATION_MSG, (int)E_UI_2_WR_COMMUNICATION.E_UI_2_WR_AUTO_FORM, nState);

            return true;
        }

        public static bool UpdateSearchFromDesktop()
        {
            if (!SetupWRCommWnd())
                return false;

            WRWindowsAPI.PostMessage(m_hWRApp, C_UI2WR_COMMUNICATION_MSG, (int)E_UI_2_WR_COMMUNICATION.E_UI_2_WR_SEARCH_FROM_DT, 0);

            return true;
        }

        public static bool RunTask(int nTaskId)
        {
            if (!SetupWRCommWnd())
                return false;

            // The task id is carried in LParam.
            WRWindowsAPI.PostMessage(m_hWRApp, C_UI2WR_COMMUNICATION_MSG, (int)E_UI_2_WR_COMMUNICATION.E_UI_2_WR_RUN_TASK, nTaskId);

            return true;

        }

        public static bool ShowScript(int nTaskId)
        {
            if (!SetupWRCommWnd())
                return false;

            // The task id is carried in LParam, the same as in RunTask.
            WRWindowsAPI.PostMessage(m_hWRApp, C_UI2WR_COMMUNICATION_MSG, (int)E_UI_2_WR_COMMUNICATION.E_UI_2_WR_SHOW_SCRIPT, nTaskId);

            return true;

        }

        /// <summary>
        /// WRCloseDB
        /// </summary>
        public static bool WRCloseDB( bool fEmptyPwd )
        {
            if (!SetupWRCommWnd())
            {
                return false;
            }

            // Unlike the posting helpers, SendMessage blocks until the target window has processed
            // the message. The bool is sent as 1 or 0 in LParam.
            WRWindowsAPI.SendMessage( m_hWRApp, C_UI2WR_COMMUNICATION_MSG, (int)E_UI_2_WR_COMMUNICATION.E_UI_2_WR_CLOSE_DB, fEmptyPwd ? 1 : 0 );

            // This sleep insures that the WebReplay.exe will close's
            System.Threading.Thread.Sleep(1000);

            return true;
        }

        /// <summary>
        /// WROpenDB
        /// </summary>
        public static bool WROpenDB()
        {
            if (!SetupWRCommWnd())
            {
                return false;
            }
            // This call is also synchronous, so it returns only after the target has handled the
            // open request.
            WRWindowsAPI.SendMessage(m_hWRApp, C_UI2WR_COMMUNICATION_MSG, (int)E_UI_2_WR_COMMUNICATION.E_UI_2_WR_OPEN_DB, 0);

            return true;
        }

        /// <summary>
        /// WRExitApp
        /// </summary>
        public static bool WRExitApp()
        {
            if (!SetupWRCommWnd())
            {
                return false;
            }

            // No message goes to the target here. The local main form closes only when the target
            // window is found, and otherwise false is returned and the form stays open.
            m_frmMain.Close();
            return true;
        }

        // Repair
        public static bool Repair()
        {
            if (!SetupWRCommWnd())
            {
                return false;
            }

            // The repair request is posted without waiting. A return value of true only confirms
            // that the target window was found.
            WRWindowsAPI.PostMessage(m_hWRApp, C_UI2WR_COMMUNICATION_MSG, (int)E_UI_2_WR_COMMUNICATION.E_UI_2_WR_REPAIR, 0);
            return true;
        }

    }
}
