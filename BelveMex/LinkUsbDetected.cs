/*
 * A settings page that lets the user pick one of the removable drives handed in at construction,
 * shows whether that drive holds a database, and offers to copy the database in either direction,
 * switch which copy is in use, or ask the main window to synchronize them. The drive list is
 * stored by the constructor and only read in the Load handler, which fills the combo box and
 * decides from two registry values whether the active database is the USB one. Each copy action
 * closes the database, runs a worker function through CustomThreadMgr with the drive root as its
 * parameter, reopens the database and reloads the page. The switch action picks a target path from
 * m_bIsOnUSB and the selected drive, then changes the database source after a password check.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using WRCommunication;
using System.Diagnostics;

namespace BelveMex
{
    /// <summary>
    /// Summary description for LinkUsbDetected.
    /// </summary>
    public class LinkUsbDetected : CustomUserControl
    {
        private System.Windows.Forms.ComboBox cboxDrives;
        private System.Windows.Forms.Label label1;
        // detected removable devices
        private ArrayList m_arrUSBDevices;
        /// <summary>
        /// Set once in the Load handler and read by linkSwitch_LinkClicked to choose the switch
        /// target; true means the current storage path differs from the local one.
        /// </summary>
        private bool m_bIsOnUSB;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.LinkLabel linkUSBToLocal;
        private System.Windows.Forms.LinkLabel linkLocalToUSB;
        private System.Windows.Forms.Panel panelHasDB;
        private System.Windows.Forms.Panel panelNoDB;
        private System.Windows.Forms.LinkLabel linkSwitch;
        private PictureBox pictureBox1;
        private BelveMex.TitleLabel lblTitle;
        private LinkLabel linkGetUSBVersion;
        private LinkLabel linkSyncUSBLocal;
        private Label crntDriveLbl;
        private Label crntWRDriveLbl;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// The list is stored as given and only enumerated in LinkUsbDetected_Load, so every
        /// element must be a string or the foreach cast there throws InvalidCastException, and a
        /// null list fails there too.
        /// </summary>
        public LinkUsbDetected(ArrayList arr)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // process detected devices
            m_arrUSBDevices = arr;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinkUsbDetected));
            this.cboxDrives = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.panelHasDB = new System.Windows.Forms.Panel();
            this.linkSyncUSBLocal = new System.Windows.Forms.LinkLabel();
            this.linkSwitch = new System.Windows.Forms.LinkLabel();
            this.linkLocalToUSB = new System.Windows.Forms.LinkLabel();
            this.linkUSBToLocal = new System.Windows.Forms.LinkLabel();
            this.panelNoDB = new System.Windows.Forms.Panel();
            this.linkGetUSBVersion = new System.Windows.Forms.LinkLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblTitle = new BelveMex.TitleLabel();
            this.crntDriveLbl = new System.Windows.Forms.Label();
            this.crntWRDriveLbl = new System.Windows.Forms.Label();
            this.panelHasDB.SuspendLayout();
            this.panelNoDB.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // cboxDrives
            // 
            this.cboxDrives.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboxDrives.Location = new System.Drawing.Point(322, 64);
            this.cboxDrives.Name = "cboxDrives";
            this.cboxDrives.Size = new System.Drawing.Size(168, 23);
            this.cboxDrives.TabIndex = 2;
            this.cboxDrives.SelectedIndexChanged += new System.EventHandler(this.cboxDrives_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(155, 66);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(91, 15);
            this.label1.TabIndex = 1;
            this.label1.Text = "Select USB drive";
            // 
            // btnRefresh
            // 
            this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRefresh.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnRefresh.Location = new System.Drawing.Point(547, 479);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(80, 24);
            this.btnRefresh.TabIndex = 5;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // panelHasDB
            // 
            this.panelHasDB.BackColor = System.Drawing.Color.Transparent;
            this.panelHasDB.Controls.Add(this.crntWRDriveLbl);
            this.panelHasDB.Controls.Add(this.crntDriveLbl);
            this.panelHasDB.Controls.Add(this.linkSyncUSBLocal);
            this.panelHasDB.Controls.Add(this.linkSwitch);
            this.panelHasDB.Controls.Add(this.linkLocalToUSB);
            this.panelHasDB.Controls.Add(this.linkUSBToLocal);
            this.panelHasDB.Enabled = false;
            this.panelHasDB.Location = new System.Drawing.Point(155, 112);
            this.panelHasDB.Name = "panelHasDB";
            this.panelHasDB.Size = new System.Drawing.Size(415, 167);
            this.panelHasDB.TabIndex = 3;
            this.panelHasDB.Visible = false;
            // 
            // linkSyncUSBLocal
            // 
            this.linkSyncUSBLocal.AutoSize = true;
            this.linkSyncUSBLocal.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkSyncUSBLocal.Location = new System.Drawing.Point(16, 66);
            this.linkSyncUSBLocal.Name = "linkSyncUSBLocal";
            this.linkSyncUSBLocal.Size = new System.Drawing.Size(395, 15);
            this.linkSyncUSBLocal.TabIndex = 3;
            this.linkSyncUSBLocal.TabStop = true;
            this.linkSyncUSBLocal.Text = "Synchronize your local database with your USB database. (recommended)";
            this.linkSyncUSBLocal.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSyncUSBLocal_LinkClicked);
            // 
            // linkSwitch
            // 
            this.linkSwitch.AutoSize = true;
            this.linkSwitch.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkSwitch.Location = new System.Drawing.Point(16, 35);
            this.linkSwitch.Name = "linkSwitch";
            this.linkSwitch.Size = new System.Drawing.Size(65, 15);
            this.linkSwitch.TabIndex = 2;
            this.linkSwitch.TabStop = true;
            this.linkSwitch.Text = "Switch to...";
            this.linkSwitch.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSwitch_LinkClicked);
            // 
            // linkLocalToUSB
            // 
            this.linkLocalToUSB.AutoSize = true;
            this.linkLocalToUSB.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLocalToUSB.Location = new System.Drawing.Point(16, 140);
            this.linkLocalToUSB.Name = "linkLocalToUSB";
            this.linkLocalToUSB.Size = new System.Drawing.Size(356, 15);
            this.linkLocalToUSB.TabIndex = 1;
            this.linkLocalToUSB.TabStop = true;
            this.linkLocalToUSB.Text = "Replace your database on your USB drive with your local database.";
            this.linkLocalToUSB.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLocalToUSB_LinkClicked);
            // 
            // linkUSBToLocal
            // 
            this.linkUSBToLocal.AutoSize = true;
            this.linkUSBToLocal.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkUSBToLocal.Location = new System.Drawing.Point(16, 112);
            this.linkUSBToLocal.Name = "linkUSBToLocal";
            this.linkUSBToLocal.Size = new System.Drawing.Size(383, 15);
            this.linkUSBToLocal.TabIndex = 0;
            this.linkUSBToLocal.TabStop = true;
            this.linkUSBToLocal.Text = "Replace your database on your local hard drive with your USB database.";
            this.linkUSBToLocal.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkUSBToLocal_LinkClicked);
            // 
            // panelNoDB
            // 
            this.panelNoDB.Controls.Add(this.linkGetUSBVersion);
            this.panelNoDB.Enabled = false;
            this.panelNoDB.Location = new System.Drawing.Point(155, 296);
            this.panelNoDB.Name = "panelNoDB";
            this.panelNoDB.Size = new System.Drawing.Size(335, 80);
            this.panelNoDB.TabIndex = 4;
            this.panelNoDB.Visible = false;
            // 
            // linkGetUSBVersion
            // 
            this.linkGetUSBVersion.AutoSize = true;
            this.linkGetUSBVersion.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkGetUSBVersion.Location = new System.Drawing.Point(16, 18);
            this.linkGetUSBVersion.Name = "linkGetUSBVersion";
            this.linkGetUSBVersion.Size = new System.Drawing.Size(251, 15);
            this.linkGetUSBVersion.TabIndex = 15;
            this.linkGetUSBVersion.TabStop = true;
            this.linkGetUSBVersion.Text = "Download and Install Web Replay USB version!";
            this.linkGetUSBVersion.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkGetUSBVersion_LinkClicked);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(16, 48);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(128, 128);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 14;
            this.pictureBox1.TabStop = false;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
            this.lblTitle.Location = new System.Drawing.Point(4, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(95, 20);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "USB Device";
            // 
            // crntDriveLbl
            // 
            this.crntDriveLbl.AutoSize = true;
            this.crntDriveLbl.Location = new System.Drawing.Point(16, 11);
            this.crntDriveLbl.Name = "crntDriveLbl";
            this.crntDriveLbl.Size = new System.Drawing.Size(246, 15);
            this.crntDriveLbl.TabIndex = 4;
            this.crntDriveLbl.Text = "You are currently using the database on your:";
            // 
            // crntWRDriveLbl
            // 
            this.crntWRDriveLbl.AutoSize = true;
            this.crntWRDriveLbl.Location = new System.Drawing.Point(279, 11);
            this.crntWRDriveLbl.Name = "crntWRDriveLbl";
            this.crntWRDriveLbl.Size = new System.Drawing.Size(68, 15);
            this.crntWRDriveLbl.TabIndex = 5;
            this.crntWRDriveLbl.Text = "USB Drive.";
            // 
            // LinkUsbDetected
            // 
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.panelNoDB);
            this.Controls.Add(this.panelHasDB);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cboxDrives);
            this.Name = "LinkUsbDetected";
            this.Size = new System.Drawing.Size(656, 528);
            this.Load += new System.EventHandler(this.LinkUsbDetected_Load);
            this.panelHasDB.ResumeLayout(false);
            this.panelHasDB.PerformLayout();
            this.panelNoDB.ResumeLayout(false);
            this.panelNoDB.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Every action ends here; the page asks its host, through the base class MakeRequest, to
        /// load the USB page again so the labels and panels reflect the new state.
        /// </summary>
        protected void OnReloadControl()
        {
            MakeRequest(REQUESTS.LOAD_USB_PAGE);
        }

        private void LinkUsbDetected_Load(object sender, System.EventArgs e)
        {
            // Both panels occupy one spot because cboxDrives_SelectedIndexChanged shows only one
            // of them at a time.
            panelNoDB.Location = panelHasDB.Location;

            // show devices
            foreach (string str in m_arrUSBDevices)
            {
                cboxDrives.Items.Add(str);
            }

            if (cboxDrives.Items.Count > 0)
            {
                // Setting the index raises SelectedIndexChanged, which runs the database check for
                // the first drive and shows one panel; with no drives both panels stay hidden and
                // disabled as InitializeComponent left them.
                cboxDrives.SelectedIndex = 0;
            }

            object objCurrentPath = WRTools.GetRegistryValue(WRTools.Obvelin, "StorageCurrentPath", null, false);
            object objLocalPath = WRTools.GetRegistryValue(WRTools.Obvelin, "StorageLocalPath", null, false);
            // The page counts as running from USB whenever the current storage path differs from
            // the local one, so any path other than the local default is treated as the USB
            // database. A missing value for either key reads as empty.
            m_bIsOnUSB = (Convert.ToString(objCurrentPath) != Convert.ToString(objLocalPath));

            // The link names the other location: on USB it offers the local drive and the label
            // reads "USB Drive.", otherwise the reverse, so the link text and m_bIsOnUSB always
            // agree.
            string strSwitch = "Use database on your {0}.";
            string strCurrentDrive = null;
            if (m_bIsOnUSB)
            {
                strSwitch = string.Format(strSwitch, "local drive");
                strCurrentDrive = "USB Drive.";
            }
            else
            {
                strSwitch = string.Format(strSwitch, "USB drive");
                strCurrentDrive = "Local Drive.";
            }

            linkSwitch.Text = strSwitch;
            this.crntWRDriveLbl.Text = strCurrentDrive;
        }

        private void btnRefresh_Click(object sender, System.EventArgs e)
        {
            // The drive list held by this instance is never read again, so refreshing goes through
            // the page reload.
            OnReloadControl();
        }

        private void cboxDrives_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // determine whether there's a WR database on the selected device
            string szDBPath = System.IO.Path.Combine(
                System.IO.Path.Combine(cboxDrives.Text, "WebReplay2.0"), "WR.sdf");
            // Only existence is tested; for a selected item "E:\" the path checked is
            // "E:\WebReplay2.0\WR.sdf".
            bool bHasDatabase = File.Exists(szDBPath);

            // update gui
            panelNoDB.Visible = panelNoDB.Enabled = !bHasDatabase;
            // After each selection change exactly one panel is both visible and enabled.
            panelHasDB.Visible = panelHasDB.Enabled = bHasDatabase;
        }

        private void linkInstall_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            if (!WRTools.CheckDemoFeature(this))
            {
                return;
            }

            if (CustomThreadMgr.IsThreadBusy)
            {
                ControlPanelMessage.ShowErrorDialog("Web Replay is busy. Please wait to finish current task.");
                return;
            }

            // GET WR TOKEN
            StringBuilder szToken = new StringBuilder(1025);
            WRWindowsAPI.GetToken(szToken, 1024);

            // close database lock
            EldaFen.DBStaticMbr.dbinterface.CloseDatabase();
            WRComm.WRCloseDB(true);

            // result is null if installation not complete
            object objResult = CustomThreadMgr.RunThreadWithWaitDlg(new WORK(InstallFcn), cboxDrives.Text, false);

            // check install result
            if (objResult == null)
            {
                ControlPanelMessage.ShowErrorDialog("Install failed.");
            }
            else
            {
                string szDlgText = "The database has been installed on your USB device.\nTo access it on computers where Web Replay is not available,\nyou need Web Replay USB version.\n\nDo you want to install Web Replay USB version on device?";
                DialogResult dr = ControlPanelMessage.ShowYesNoDialog(szDlgText);
                if (DialogResult.Yes == dr)
                {
                    // open download page
                    WRTools.LinkExecute("http://link.vendor.example/USB_CTRL_PANEL");
                }
            }

            // RESTORE WR TOKEN
            if (szToken.Length > 0)
            {
                WRWindowsAPI.SetToken(szToken.ToString());
            }

            // restore database access
            WRComm.WROpenDB();
            formSetup.OpenDatabase();
            OnReloadControl();
        }

        // param is drive
        private object InstallFcn(object param)
        {
            // local default path
            string szLocalDir = WRTools.GetRegistryValue(WRTools.Obvelin, "StorageLocalPath", null, false) as string;
            if (szLocalDir == null || szLocalDir.Length == 0)
            {
                throw new Exception("Local database error.");
            }

            string szWRData = Path.Combine(param as string, "WebReplay2.0");
            // copy database
            string szUsbDb = Path.Combine(szWRData, "WR.sdf");
            string szLocalDb = Path.Combine(szLocalDir, "WR.sdf");

            // check and create wr data folder
            if (!Directory.Exists(szWRData))
            {
                Directory.CreateDirectory(szWRData);
            }

            File.Copy(szLocalDb, szUsbDb, true);

            // check and create sub directories
            string szIcons = Path.Combine(szWRData, "Icons");
            if (!Directory.Exists(szIcons))
            {
                Directory.CreateDirectory(szIcons);
            }

            // copy icon files
            string[] szFilePaths = Directory.GetFiles(Path.Combine(szLocalDir, "Icons"));
            foreach (string sz in szFilePaths)
            {
                if (Path.GetExtension(sz) == ".ico")
                {
                    File.Copy(sz, Path.Combine(szIcons, Path.GetFileName(sz)), true);
                }
            }

            // return usb path
            return szWRData;
        }

        private void linkLocalToUSB_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // Both guards return before the database is closed, so a rejected click leaves the
            // open database untouched.
            if (!WRTools.CheckDemoFeature(this))
            {
                return;
            }

            if (CustomThreadMgr.IsThreadBusy)
            {
                ControlPanelMessage.ShowErrorDialog("Web Replay is busy. Please wait to finish current task.");
                return;
            }

            // close database lock
            EldaFen.DBStaticMbr.dbinterface.CloseDatabase();
            // The database is closed before the worker overwrites WR.sdf, and reopened after it;
            // the worker's return value is discarded.
            WRComm.WRCloseDB(false);

            // param is drive
            CustomThreadMgr.RunThreadWithWaitDlg(new WORK(CopyLocalToUSBFcn), cboxDrives.Text, false);

            // open databases lock
            WRComm.WROpenDB();
            // Reopening and reloading follow the copy, so the page and database handles are
            // restored before the user continues.
            formSetup.OpenDatabase();
            OnReloadControl();
        }

        // param is drive
        private object CopyLocalToUSBFcn(object param)
        {
            // local default path
            string szLocalDir = WRTools.GetRegistryValue(WRTools.Obvelin, "StorageLocalPath", null, false) as string;
            // Runs on the worker started by CustomThreadMgr and touches no controls; the drive
            // arrives as param. A missing or empty StorageLocalPath stops the copy before anything
            // is written.
            if (szLocalDir == null || szLocalDir.Length == 0)
            {
                throw new Exception("Local database error.");
            }

            // With param "E:\" the folder is "E:\WebReplay2.0", the database goes to
            // "E:\WebReplay2.0\WR.sdf" and icons to "E:\WebReplay2.0\Icons".
            string szWRData = Path.Combine(param as string, "WebReplay2.0");
            // copy database
            string szTo = Path.Combine(szWRData, "WR.sdf");
            string szFrom = Path.Combine(szLocalDir, "WR.sdf");

            // check and create wr data folder
            if (!Directory.Exists(szWRData))
            {
                Directory.CreateDirectory(szWRData);
            }

            // Overwrite is true, so an existing database on the drive is replaced without
            // prompting.
            File.Copy(szFrom, szTo, true);

            // check and create sub directories
            string szIcons = Path.Combine(szWRData, "Icons");
            if (!Directory.Exists(szIcons))
            {
                Directory.CreateDirectory(szIcons);
            }

            // copy icon files
            string[] szFilePaths = Directory.GetFiles(Path.Combine(szLocalDir, "Icons"));
            foreach (string sz in szFilePaths)
            {
                // The extension comparison is case-sensitive, so "a.ico" is copied but "a.ICO" is
                // not, and subfolders of Icons are not walked.
                if (Path.GetExtension(sz) == ".ico")
                {
                    File.Copy(sz, Path.Combine(szIcons, Path.GetFileName(sz)), true);
                }
            }

            // The caller does not use the result, so null is returned.
            return null;
        }

        private void linkUSBToLocal_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            if (!WRTools.CheckDemoFeature(this))
            {
                return;
            }

            if (CustomThreadMgr.IsThreadBusy)
            {
                ControlPanelMessage.ShowErrorDialog("Web Replay is busy. Please wait to finish current task.");
                return;
            }

            // close database lock
            EldaFen.DBStaticMbr.dbinterface.CloseDatabase();
            WRComm.WRCloseDB(false);

            // param is drive
            CustomThreadMgr.RunThreadWithWaitDlg(new WORK(CopyUSBToLocalFcn), cboxDrives.Text, false);

            // open databases lock
            WRComm.WROpenDB();
            formSetup.OpenDatabase();
            OnReloadControl();
        }

        // param is drive
        private object CopyUSBToLocalFcn(object param)
        {
            // local default path
            string szLocalDir = WRTools.GetRegistryValue(WRTools.Obvelin, "StorageLocalPath", null, false) as string;
            // Same guard as CopyLocalToUSBFcn; the local folder from the registry is the
            // destination here.
            if (szLocalDir == null || szLocalDir.Length == 0)
            {
                throw new Exception("Local database error.");
            }

            string szUsbPath = Path.Combine(param as string, "WebReplay2.0");

            // copy database
            string szFrom = Path.Combine(szUsbPath, "WR.sdf");
            string szTo = Path.Combine(szLocalDir, "WR.sdf");

            // check and create wr data folder
            if (!Directory.Exists(szLocalDir))
            {
                Directory.CreateDirectory(szLocalDir);
            }

            // The direction is reversed from CopyLocalToUSBFcn: the drive's WR.sdf overwrites the
            // local one, and the local folder is created if missing.
            File.Copy(szFrom, szTo, true);

            // check and create sub directories
            string szIcons = Path.Combine(szLocalDir, "Icons");
            if (!Directory.Exists(szIcons))
            {
                Directory.CreateDirectory(szIcons);
            }

            // copy icon files
            string[] szFilePaths = Directory.GetFiles(Path.Combine(szUsbPath, "Icons"));
            // Icons are read from the drive's WebReplay2.0\Icons folder and only ".ico" files,
            // matched case-sensitively, overwrite local copies.
            foreach (string sz in szFilePaths)
            {
                if (Path.GetExtension(sz) == ".ico")
                {
                    File.Copy(sz, Path.Combine(szIcons, Path.GetFileName(sz)), true);
                }
            }

            return null;
        }

        private void linkSwitch_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            if (!WRTools.CheckDemoFeature(this))
            {
                return;
            }

            // On USB the target is WR.sdf directly under StorageLocalPath; otherwise it is the
            // selected drive's WebReplay2.0\WR.sdf, the same path the panel check uses.
            string szDBPath = m_bIsOnUSB ?
                Path.Combine(WRTools.GetRegistryValue(WRTools.Obvelin, "StorageLocalPath", null, false).ToString(), "WR.sdf") :
                Path.Combine(Path.Combine(cboxDrives.Text, "WebReplay2.0"), "WR.sdf");

            SwitchDatabases(szDBPath);
            // The reload runs even when SwitchDatabases returned early, so the page is rebuilt
            // after a cancelled or failed switch too.
            OnReloadControl();
        }

        private void SwitchDatabases(string szDBPath)
        {
            if (!File.Exists(szDBPath))
            {
                ControlPanelMessage.ShowErrorDialog("File not found.");
                return;
            }

            // The dialog is created up front so its Password can be read after the optional
            // prompt, and the using block disposes it on every path.
            using (FormDlgPassword dlg = new FormDlgPassword(szDBPath))
            {
                // try password first
                bool bResult = EldaFen.DBStaticMbr.dbinterface.TryPassword(szDBPath, string.Empty);
                // An empty password is tried first; the dialog is shown only when that fails, and
                // cancelling it returns without changing the source.
                if (!bResult && DialogResult.OK != dlg.ShowDialog())
                {
                    return;
                }

                // The source passed on is the folder holding WR.sdf, so "E:\WebReplay2.0\WR.sdf"
                // gives "E:\WebReplay2.0".
                CSQLCEDbMgr.ChangeDBSource(Directory.GetParent(szDBPath).FullName, dlg.Password);

                WRTools.DenyShowPassword();
            }
        }

        private void linkGetUSBVersion_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Only opens the download page through WRTools.LinkExecute; no database is closed or
            // changed.
            WRTools.LinkExecute("http://link.vendor.example/USB_CTRL_PANEL");
        }

        private void linkSyncUSBLocal_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The sync is not done here: the page locates the main window by class name and posts
            // it a registered message, leaving the work to that window.
            IntPtr handle = WRWindowsAPI.FindWindow("WebReplayClassName", null);
            // RegisterWindowMessage returns the same number for the same string in every process,
            // so the receiving window must register this exact string to recognize the message.
            int nSyncUsbWithLocalMsg = WRWindowsAPI.RegisterWindowMessage("BelveMex sync usb with local registered message").ToInt32();

            // FindWindow returns zero when no window matches, in which case nothing is posted;
            // PostMessage does not wait for the sync to finish.
            if (handle.ToInt32() > 0)
                WRWindowsAPI.PostMessage(handle, nSyncUsbWithLocalMsg, 0, 0);
        }
    }
}
