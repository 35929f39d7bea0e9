/*
 * Edits application preferences kept in registry values, the Windows autorun entry and one
 * database setting, spread over four tabs. LinkSettings_Load fills the controls from those stores,
 * then clears every dirty flag and disables Save, because setting the controls fires the same
 * change handlers the user triggers. Each handler only enables Save and marks its flag: check box
 * flags toggle, while the numeric boxes, radio groups and start-up boxes set theirs to true.
 * Nothing is written until btnSave_Click, which calls one write helper per flagged setting, sends
 * the running app grouped notices through WRComm and clears the flags. The two registry keys are
 * fetched in Load and shared by the helpers, so Load must run before Save.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using WRCommunication;
using System.ComponentModel;
using EldaFen;

namespace BelveMex
{
    /// <summary>
    /// Hosts the settings tabs and a Save button. Controls hold their designer defaults until the
    /// Load event reads the stored values, because the constructor reads nothing.
    /// </summary>
    public class LinkSettings : CustomUserControl
    {
        #region Private data

        /// <summary>
        /// Suffix appended to the autorun command: " u" when the ask-for-password box is checked,
        /// empty otherwise. Load derives it from the stored command, and the ask box handler keeps
        /// it current.
        /// </summary>
        string m_strAskText = String.Empty;
        /// <summary>
        /// Mouse button chosen for accelerators, written on Save as SearchMouseButton. It starts as
        /// Left, but Load replaces it whenever the app key exists and holds a value.
        /// </summary>
        MOUSE_BTN m_enMouse = MOUSE_BTN.LEFT;

        // all bottons are up to date with they last value
        bool m_fStartUp;
        bool m_fBoxTray;
        bool m_fBoxUpdates;
        bool m_fBoxPhishing;
        bool m_fBoxAutolockOnSleep;
        bool m_fShowTrayIcon;
        bool m_fPageTimeOut;
        bool m_fIdleTime;
        bool m_fOnOffPM;
        bool m_fFill;
        bool m_fSearch;
        bool m_fSearchKeyChanged;
        bool m_fSearchMouseBtnChanged;
        bool m_fDetectForms;
        bool m_fCtxMenuFillLoginChanged;
        bool m_fDontDetectWhileLocked;
        bool m_fAutoSwitch;
        bool m_fNotAutoFill;

        /// <summary>
        /// Dirty flag for the web auto-fill box, whose value Save stores in the database through
        /// DBStaticMbr and not in the registry.
        /// </summary>
        bool m_fWebAutoFill;

        /// <summary>
        /// Key modifier chosen for accelerators. It holds the enum's default value until Load or a
        /// radio handler assigns it.
        /// </summary>
        KEY_MODIFIER m_enKey;

        /// <summary>
        /// Application key that holds every registry preference here. It is assigned in Load and
        /// passed to every write helper except the autorun delete.
        /// </summary>
        RegistryKey m_regkeyapp;
        /// <summary>
        /// Windows autorun key that holds the WebReplayAutoRun entry. It is assigned in Load and
        /// used only by the start-up helper.
        /// </summary>
        RegistryKey m_regkeyrun;

        #endregion // Private data

        #region Control Members

        private System.Windows.Forms.CheckBox checkBoxStartUp;
        private System.Windows.Forms.CheckBox checkBoxTray;
        private System.Windows.Forms.CheckBox checkBoxPhishing;
        private System.Windows.Forms.CheckBox checkBoxUpdates;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown numPageTimeOut;
        private System.Windows.Forms.NumericUpDown numIdleTime;
        private System.Windows.Forms.CheckBox chkShowTrayIcon;
        private System.Windows.Forms.Button btnSave;

        private System.Windows.Forms.CheckBox checkBoxOnOffPM;
        private System.Windows.Forms.CheckBox chkBoxSearch;
        private System.Windows.Forms.RadioButton rbCtrl;
        private System.Windows.Forms.RadioButton rbShift;
        private System.Windows.Forms.RadioButton rbAlt;
        private System.Windows.Forms.RadioButton rbLeft;
        private System.Windows.Forms.RadioButton rbMiddle;
        private System.Windows.Forms.RadioButton rbRight;
        private System.Windows.Forms.GroupBox gbKeyMod;
        private System.Windows.Forms.GroupBox gbMouseBtn;
        private System.Windows.Forms.CheckBox checkBoxAsk;
        private System.Windows.Forms.CheckBox checkBoxAskMPStartup;
        private System.Windows.Forms.CheckBox checkBoxAutoSwitchToUSB;
        private System.Windows.Forms.CheckBox checkBoxFill;
        private System.Windows.Forms.CheckBox checkBoxNotAutoFill;

        private System.Windows.Forms.CheckBox checkBoxFillLoginCtxMenu;
        private System.Windows.Forms.CheckBox checkBoxDontDetectLoginsWhileLocked;
        private System.Windows.Forms.TabControl tcSettings;
        private System.Windows.Forms.TabPage tpGeneral;
        private System.Windows.Forms.TabPage tpPMApp;
        private System.Windows.Forms.TabPage tpPMWeb;
        private System.Windows.Forms.TabPage tpSearch;
        private System.Windows.Forms.Button btnIgnoredSites;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button buttonRepairWr;
        private System.Windows.Forms.CheckBox autolockOnSleepCheckBox;
        private System.Windows.Forms.CheckBox checkBoxLoginAutoFill;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox groupBox1;

        /// <summary>
        /// Designer container. Dispose releases it only when it is not null.
        /// </summary>
        private System.ComponentModel.Container components;

        #endregion // Control Members

        #region Public members

        /// <summary>
        /// Only builds the controls and wires their handlers. Stored values are loaded later by
        /// LinkSettings_Load, which is wired to the Load event.
        /// </summary>
        public LinkSettings()
        {
            InitializeComponent();
        }

        #endregion // Public members

        /// <summary>
        /// On explicit disposal this releases the designer container first, then lets the base
        /// control release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.checkBoxStartUp = new System.Windows.Forms.CheckBox();
            this.checkBoxTray = new System.Windows.Forms.CheckBox();
            this.checkBoxPhishing = new System.Windows.Forms.CheckBox();
            this.checkBoxUpdates = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.numPageTimeOut = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.numIdleTime = new System.Windows.Forms.NumericUpDown();
            this.chkShowTrayIcon = new System.Windows.Forms.CheckBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.checkBoxOnOffPM = new System.Windows.Forms.CheckBox();
            this.checkBoxFill = new System.Windows.Forms.CheckBox();
            this.chkBoxSearch = new System.Windows.Forms.CheckBox();
            this.gbKeyMod = new System.Windows.Forms.GroupBox();
            this.rbCtrl = new System.Windows.Forms.RadioButton();
            this.rbShift = new System.Windows.Forms.RadioButton();
            this.rbAlt = new System.Windows.Forms.RadioButton();
            this.gbMouseBtn = new System.Windows.Forms.GroupBox();
            this.rbLeft = new System.Windows.Forms.RadioButton();
            this.rbMiddle = new System.Windows.Forms.RadioButton();
            this.rbRight = new System.Windows.Forms.RadioButton();
            this.checkBoxAsk = new System.Windows.Forms.CheckBox();
            this.checkBoxAskMPStartup = new System.Windows.Forms.CheckBox();
            this.checkBoxNotAutoFill = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoSwitchToUSB = new System.Windows.Forms.CheckBox();
            this.checkBoxFillLoginCtxMenu = new System.Windows.Forms.CheckBox();
            this.checkBoxDontDetectLoginsWhileLocked = new System.Windows.Forms.CheckBox();
            this.tcSettings = new System.Windows.Forms.TabControl();
            this.tpGeneral = new System.Windows.Forms.TabPage();
            this.autolockOnSleepCheckBox = new System.Windows.Forms.CheckBox();
            this.buttonRepairWr = new System.Windows.Forms.Button();
            this.tpPMWeb = new System.Windows.Forms.TabPage();
            this.checkBoxLoginAutoFill = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.btnIgnoredSites = new System.Windows.Forms.Button();
            this.tpPMApp = new System.Windows.Forms.TabPage();
            this.tpSearch = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numPageTimeOut)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numIdleTime)).BeginInit();
            this.gbKeyMod.SuspendLayout();
            this.gbMouseBtn.SuspendLayout();
            this.tcSettings.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            this.tpPMWeb.SuspendLayout();
            this.tpPMApp.SuspendLayout();
            this.tpSearch.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxStartUp
            // 
            this.checkBoxStartUp.AutoSize = true;
            this.checkBoxStartUp.ForeColor = System.Drawing.SystemColors.ControlText;
            this.checkBoxStartUp.Location = new System.Drawing.Point(21, 20);
            this.checkBoxStartUp.Name = "checkBoxStartUp";
            this.checkBoxStartUp.Size = new System.Drawing.Size(210, 19);
            this.checkBoxStartUp.TabIndex = 0;
            this.checkBoxStartUp.Text = "Run Web Replay at system start-up";
            this.checkBoxStartUp.CheckedChanged += new System.EventHandler(this.checkBoxStartUp_CheckedChanged);
            // 
            // checkBoxTray
            // 
            this.checkBoxTray.AutoSize = true;
            this.checkBoxTray.ForeColor = System.Drawing.SystemColors.ControlText;
            this.checkBoxTray.Location = new System.Drawing.Point(81, 217);
            this.checkBoxTray.Name = "checkBoxTray";
            this.checkBoxTray.Size = new System.Drawing.Size(203, 19);
            this.checkBoxTray.TabIndex = 5;
            this.checkBoxTray.Text = "Do not show messages in the tray";
            this.checkBoxTray.CheckedChanged += new System.EventHandler(this.checkBoxTray_CheckedChanged);
            // 
            // checkBoxPhishing
            // 
            this.checkBoxPhishing.AutoSize = true;
            this.checkBoxPhishing.ForeColor = System.Drawing.SystemColors.ControlText;
            this.checkBoxPhishing.Location = new System.Drawing.Point(21, 386);
            this.checkBoxPhishing.Name = "checkBoxPhishing";
            this.checkBoxPhishing.Size = new System.Drawing.Size(164, 19);
            this.checkBoxPhishing.TabIndex = 0;
            this.checkBoxPhishing.Text = "Display phishing warnings";
            this.checkBoxPhishing.CheckedChanged += new System.EventHandler(this.checkBoxPhishing_CheckedChanged);
            this.checkBoxPhishing.Visible = false;
            // 
            // checkBoxUpdates
            // 
            this.checkBoxUpdates.AutoSize = true;
            this.checkBoxUpdates.ForeColor = System.Drawing.SystemColors.ControlText;
            this.checkBoxUpdates.Location = new System.Drawing.Point(21, 283);
            this.checkBoxUpdates.Name = "checkBoxUpdates";
            this.checkBoxUpdates.Size = new System.Drawing.Size(197, 19);
            this.checkBoxUpdates.TabIndex = 6;
            this.checkBoxUpdates.Text = "Automatically check for updates";
            this.checkBoxUpdates.CheckedChanged += new System.EventHandler(this.checkBoxUpdates_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label1.Location = new System.Drawing.Point(75, 221);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 15);
            this.label1.TabIndex = 2;
            this.label1.Text = "Page load timeout (s)";
            // 
            // numPageTimeOut
            // 
            this.numPageTimeOut.Location = new System.Drawing.Point(21, 219);
            this.numPageTimeOut.Maximum = new decimal(new int[] {
            600,
            0,
            0,
            0});
            this.numPageTimeOut.Name = "numPageTimeOut";
            this.numPageTimeOut.Size = new System.Drawing.Size(48, 23);
            this.numPageTimeOut.TabIndex = 1;
            this.numPageTimeOut.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numPageTimeOut.ValueChanged += new System.EventHandler(this.numPageTimeOut_ValueChanged);
            this.numPageTimeOut.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numPageTimeOut_KeyPress);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label2.Location = new System.Drawing.Point(78, 110);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(135, 15);
            this.label2.TabIndex = 3;
            this.label2.Text = "Auto lock timeout (min)";
            // 
            // numIdleTime
            // 
            this.numIdleTime.ForeColor = System.Drawing.SystemColors.ControlText;
            this.numIdleTime.Location = new System.Drawing.Point(21, 108);
            this.numIdleTime.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.numIdleTime.Name = "numIdleTime";
            this.numIdleTime.Size = new System.Drawing.Size(48, 23);
            this.numIdleTime.TabIndex = 2;
            this.numIdleTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numIdleTime.ValueChanged += new System.EventHandler(this.numIdleTime_ValueChanged);
            this.numIdleTime.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numIdleTime_KeyPress);
            // 
            // chkShowTrayIcon
            // 
            this.chkShowTrayIcon.AutoSize = true;
            this.chkShowTrayIcon.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkShowTrayIcon.Location = new System.Drawing.Point(21, 192);
            this.chkShowTrayIcon.Name = "chkShowTrayIcon";
            this.chkShowTrayIcon.Size = new System.Drawing.Size(104, 19);
            this.chkShowTrayIcon.TabIndex = 4;
            this.chkShowTrayIcon.Text = "Show tray icon";
            this.chkShowTrayIcon.CheckedChanged += new System.EventHandler(this.chkShowTrayIcon_CheckedChanged);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnSave.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnSave.Location = new System.Drawing.Point(229, 491);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(176, 24);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "&Save changes";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // checkBoxOnOffPM
            // 
            this.checkBoxOnOffPM.AutoSize = true;
            this.checkBoxOnOffPM.ForeColor = System.Drawing.SystemColors.ControlText;
            this.checkBoxOnOffPM.Location = new System.Drawing.Point(21, 108);
            this.checkBoxOnOffPM.Name = "checkBoxOnOffPM";
            this.checkBoxOnOffPM.Size = new System.Drawing.Size(156, 19);
            this.checkBoxOnOffPM.TabIndex = 2;
            this.checkBoxOnOffPM.Text = "Do not detect passwords";
            this.checkBoxOnOffPM.CheckedChanged += new System.EventHandler(this.checkBoxOnOffPM_CheckedChanged);
            // 
            // checkBoxFill
            // 
            this.checkBoxFill.AutoSize = true;
            this.checkBoxFill.ForeColor = System.Drawing.SystemColors.ControlText;
            this.checkBoxFill.Location = new System.Drawing.Point(21, 20);
            this.checkBoxFill.Name = "checkBoxFill";
            this.checkBoxFill.Size = new System.Drawing.Size(170, 19);
            this.checkBoxFill.TabIndex = 0;
            this.checkBoxFill.Text = "Do not ask to fill passwords";
            this.checkBoxFill.CheckedChanged += new System.EventHandler(this.checkBoxFill_CheckedChanged);
            // 
            // chkBoxSearch
            // 
            this.chkBoxSearch.AutoSize = true;
            this.chkBoxSearch.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkBoxSearch.Location = new System.Drawing.Point(22, 22);
            this.chkBoxSearch.Name = "chkBoxSearch";
            this.chkBoxSearch.Size = new System.Drawing.Size(127, 19);
            this.chkBoxSearch.TabIndex = 0;
            this.chkBoxSearch.Text = "Enable accelerators";
            this.chkBoxSearch.CheckedChanged += new System.EventHandler(this.chkBoxSearch_CheckedChanged);
            // 
            // gbKeyMod
            // 
            this.gbKeyMod.Controls.Add(this.rbCtrl);
            this.gbKeyMod.Controls.Add(this.rbShift);
            this.gbKeyMod.Controls.Add(this.rbAlt);

            this.gbKeyMod.Location = new System.Drawing.Point(32, 22);
            this.gbKeyMod.Name = "gbKeyMod";
            this.gbKeyMod.Size = new System.Drawing.Size(224, 43);
            this.gbKeyMod.TabIndex = 1;
            this.gbKeyMod.TabStop = false;
            this.gbKeyMod.Text = "Key";
            // 
            // rbCtrl
            // 
            this.rbCtrl.AutoSize = true;
            this.rbCtrl.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbCtrl.Location = new System.Drawing.Point(82, 16);
            this.rbCtrl.Name = "rbCtrl";
            this.rbCtrl.Size = new System.Drawing.Size(50, 20);
            this.rbCtrl.TabIndex = 1;
            this.rbCtrl.Text = "Ctrl";
            this.rbCtrl.CheckedChanged += new System.EventHandler(this.rbShift_Alt_Ctrl_CheckedChanged);
            // 
            // rbShift
            // 
            this.rbShift.AutoSize = true;
            this.rbShift.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbShift.Location = new System.Drawing.Point(153, 16);
            this.rbShift.Name = "rbShift";
            this.rbShift.Size = new System.Drawing.Size(55, 20);
            this.rbShift.TabIndex = 2;
            this.rbShift.Text = "Shift";
            this.rbShift.CheckedChanged += new System.EventHandler(this.rbShift_Alt_Ctrl_CheckedChanged);
            // 
            // rbAlt
            // 
            this.rbAlt.AutoSize = true;
            this.rbAlt.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbAlt.Location = new System.Drawing.Point(15, 16);
            this.rbAlt.Name = "rbAlt";
            this.rbAlt.Size = new System.Drawing.Size(46, 20);
            this.rbAlt.TabIndex = 0;
            this.rbAlt.Text = "Alt";
            this.rbAlt.CheckedChanged += new System.EventHandler(this.rbShift_Alt_Ctrl_CheckedChanged);
            // 
            // gbMouseBtn
            // 
            this.gbMouseBtn.Controls.Add(this.rbLeft);
            this.gbMouseBtn.Controls.Add(this.rbMiddle);
            this.gbMouseBtn.Controls.Add(this.rbRight);
            this.gbMouseBtn.Location = new System.Drawing.Point(32, 87);
            this.gbMouseBtn.Name = "gbMouseBtn";
            this.gbMouseBtn.Size = new System.Drawing.Size(224, 43);
            this.gbMouseBtn.TabIndex = 2;
            this.gbMouseBtn.TabStop = false;
            this.gbMouseBtn.Text = "Mouse button";
            // 
            // rbLeft
            // 
            this.rbLeft.AutoSize = true;
            this.rbLeft.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbLeft.Location = new System.Drawing.Point(82, 16);
            this.rbLeft.Name = "rbLeft";
            this.rbLeft.Size = new System.Drawing.Size(51, 20);
            this.rbLeft.TabIndex = 1;
            this.rbLeft.Text = "Left";
            this.rbLeft.CheckedChanged += new System.EventHandler(this.rbLeft_Right_Middle_CheckedChanged);
            // 
            // rbMiddle
            // 
            this.rbMiddle.AutoSize = true;
            this.rbMiddle.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbMiddle.Location = new System.Drawing.Point(153, 16);
            this.rbMiddle.Name = "rbMiddle";
            this.rbMiddle.Size = new System.Drawing.Size(68, 20);
            this.rbMiddle.TabIndex = 2;
            this.rbMiddle.Text = "Middle";
            this.rbMiddle.CheckedChanged += new System.EventHandler(this.rbLeft_Right_Middle_CheckedChanged);
            // 
            // rbRight
            // 
            this.rbRight.AutoSize = true;
            this.rbRight.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbRight.Location = new System.Drawing.Point(15, 16);
            this.rbRight.Name = "rbRight";
            this.rbRight.Size = new System.Drawing.Size(59, 20);
            this.rbRight.TabIndex = 0;
            this.rbRight.Text = "Right";
            this.rbRight.CheckedChanged += new System.EventHandler(this.rbLeft_Right_Middle_CheckedChanged);
            // 
            // checkBoxAsk
            // 
            this.checkBoxAsk.AutoSize = true;
            this.checkBoxAsk.ForeColor = System.Drawing.SystemColors.ControlText;
            this.checkBoxAsk.Location = new System.Drawing.Point(20, 18);
            this.checkBoxAsk.Name = "checkBoxAsk";
            this.checkBoxAsk.Size = new System.Drawing.Size(237, 19);
            this.checkBoxAsk.TabIndex = 3;
            this.checkBoxAsk.Text = "Do not detect login forms automatically";
            this.checkBoxAsk.CheckedChanged += new System.EventHandler(this.checkBoxAsk_CheckedChanged);
            // 
            // checkBoxAskMPStartup
            // 
            this.checkBoxAskMPStartup.AutoSize = true;
            this.checkBoxAskMPStartup.ForeColor = System.Drawing.SystemColors.ControlText;
            this.checkBoxAskMPStartup.Location = new System.Drawing.Point(45, 60);
            this.checkBoxAskMPStartup.Name = "checkBoxAskMPStartup";
            this.checkBoxAskMPStartup.Size = new System.Drawing.Size(178, 19);
            this.checkBoxAskMPStartup.TabIndex = 1;
            this.checkBoxAskMPStartup.Text = "Ask for password on start-up";
            this.checkBoxAskMPStartup.CheckedChanged += new System.EventHandler(this.checkBoxAskMPStartup_CheckedChanged);
            // 
            // checkBoxNotAutoFill
            // 
            this.checkBoxNotAutoFill.AutoSize = true;
            this.checkBoxNotAutoFill.ForeColor = System.Drawing.SystemColors.ControlText;
            this.checkBoxNotAutoFill.Location = new System.Drawing.Point(21, 64);
            this.checkBoxNotAutoFill.Name = "checkBoxNotAutoFill";
            this.checkBoxNotAutoFill.Size = new System.Drawing.Size(107, 19);
            this.checkBoxNotAutoFill.TabIndex = 1;
            this.checkBoxNotAutoFill.Text = "Do not auto-fill";
            this.checkBoxNotAutoFill.CheckedChanged += new System.EventHandler(this.checkBoxNotAutoFill_CheckedChanged);
            // 
            // checkBoxAutoSwitchToUSB
            // 
            this.checkBoxAutoSwitchToUSB.AutoSize = true;
            this.checkBoxAutoSwitchToUSB.ForeColor = System.Drawing.SystemColors.ControlText;
            this.checkBoxAutoSwitchToUSB.Location = new System.Drawing.Point(21, 345);
            this.checkBoxAutoSwitchToUSB.Name = "checkBoxAutoSwitchToUSB";
            this.checkBoxAutoSwitchToUSB.Size = new System.Drawing.Size(238, 19);
            this.checkBoxAutoSwitchToUSB.TabIndex = 7;
            this.checkBoxAutoSwitchToUSB.Text = "Automatically open USB drive databases";
            this.checkBoxAutoSwitchToUSB.CheckedChanged += new System.EventHandler(this.checkBoxAutoSwitchToUSB_CheckedChanged);
            // 
            // checkBoxFillLoginCtxMenu
            // 
            this.checkBoxFillLoginCtxMenu.AutoSize = true;
            this.checkBoxFillLoginCtxMenu.ForeColor = System.Drawing.SystemColors.ControlText;
            this.checkBoxFillLoginCtxMenu.Location = new System.Drawing.Point(19, 67);
            this.checkBoxFillLoginCtxMenu.Name = "checkBoxFillLoginCtxMenu";
            this.checkBoxFillLoginCtxMenu.Size = new System.Drawing.Size(177, 19);
            this.checkBoxFillLoginCtxMenu.TabIndex = 4;
            this.checkBoxFillLoginCtxMenu.Text = "Disable in place logins menu";
            this.checkBoxFillLoginCtxMenu.CheckedChanged += new System.EventHandler(this.checkBoxFillLoginCtxMenu_CheckedChanged);
            // 
            // checkBoxDontDetectLoginsWhileLocked
            // 
            this.checkBoxDontDetectLoginsWhileLocked.AutoSize = true;
            this.checkBoxDontDetectLoginsWhileLocked.ForeColor = System.Drawing.SystemColors.ControlText;
            this.checkBoxDontDetectLoginsWhileLocked.Location = new System.Drawing.Point(19, 116);
            this.checkBoxDontDetectLoginsWhileLocked.Name = "checkBoxDontDetectLoginsWhileLocked";
            this.checkBoxDontDetectLoginsWhileLocked.Size = new System.Drawing.Size(223, 19);
            this.checkBoxDontDetectLoginsWhileLocked.TabIndex = 5;
            this.checkBoxDontDetectLoginsWhileLocked.Text = "Do not detect logins while signed out";
            this.checkBoxDontDetectLoginsWhileLocked.CheckedChanged += new System.EventHandler(this.checkBoxDontDetectLoginsWhileLocked_CheckedChanged);
            // 
            // tcSettings
            // 
            this.tcSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tcSettings.Controls.Add(this.tpGeneral);
            this.tcSettings.Controls.Add(this.tpPMWeb);
            this.tcSettings.Controls.Add(this.tpPMApp);
            this.tcSettings.Controls.Add(this.tpSearch);
            this.tcSettings.Location = new System.Drawing.Point(3, 0);
            this.tcSettings.Name = "tcSettings";
            this.tcSettings.SelectedIndex = 0;
            this.tcSettings.Size = new System.Drawing.Size(584, 483);
            this.tcSettings.TabIndex = 0;
            // 
            // tpGeneral
            // 
            this.tpGeneral.BackColor = System.Drawing.Color.White;
            this.tpGeneral.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.tpGeneral.Controls.Add(this.autolockOnSleepCheckBox);
            this.tpGeneral.Controls.Add(this.buttonRepairWr);
            this.tpGeneral.Controls.Add(this.checkBoxAskMPStartup);
            this.tpGeneral.Controls.Add(this.chkShowTrayIcon);
            this.tpGeneral.Controls.Add(this.checkBoxStartUp);
            this.tpGeneral.Controls.Add(this.checkBoxAutoSwitchToUSB);
            this.tpGeneral.Controls.Add(this.checkBoxTray);
            this.tpGeneral.Controls.Add(this.numIdleTime);
            this.tpGeneral.Controls.Add(this.checkBoxUpdates);
            this.tpGeneral.Controls.Add(this.label2);
            this.tpGeneral.Location = new System.Drawing.Point(4, 24);
            this.tpGeneral.Name = "tpGeneral";
            this.tpGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tpGeneral.Size = new System.Drawing.Size(576, 455);
            this.tpGeneral.TabIndex = 0;
            this.tpGeneral.Text = "General";
            this.tpGeneral.UseVisualStyleBackColor = true;
            // 
            // autolockOnSleepCheckBox
            // 
            this.autolockOnSleepCheckBox.AutoSize = true;
            this.autolockOnSleepCheckBox.Location = new System.Drawing.Point(81, 142);
            this.autolockOnSleepCheckBox.Name = "autolockOnSleepCheckBox";
            this.autolockOnSleepCheckBox.Size = new System.Drawing.Size(173, 19);
            this.autolockOnSleepCheckBox.TabIndex = 9;
            this.autolockOnSleepCheckBox.Text = "Lock when computer sleeps";
            this.autolockOnSleepCheckBox.UseVisualStyleBackColor = true;
            this.autolockOnSleepCheckBox.CheckedChanged += new System.EventHandler(this.autolockOnSleepCheckBox_CheckedChanged);
            // 
            // buttonRepairWr
            // 
            this.buttonRepairWr.Location = new System.Drawing.Point(21, 395);
            this.buttonRepairWr.Name = "buttonRepairWr";
            this.buttonRepairWr.Size = new System.Drawing.Size(149, 23);
            this.buttonRepairWr.TabIndex = 8;
            this.buttonRepairWr.Text = "Repair Web Replay";
            this.buttonRepairWr.UseVisualStyleBackColor = true;
            this.buttonRepairWr.Click += new System.EventHandler(this.buttonRepairWr_Click);
            // 
            // tpPMWeb
            // 
            this.tpPMWeb.BackColor = System.Drawing.Color.White;
            this.tpPMWeb.Controls.Add(this.checkBoxLoginAutoFill);
            this.tpPMWeb.Controls.Add(this.button1);
            this.tpPMWeb.Controls.Add(this.btnIgnoredSites);
            this.tpPMWeb.Controls.Add(this.numPageTimeOut);
            this.tpPMWeb.Controls.Add(this.checkBoxDontDetectLoginsWhileLocked);
            this.tpPMWeb.Controls.Add(this.checkBoxPhishing);
            this.tpPMWeb.Controls.Add(this.label1);
            this.tpPMWeb.Controls.Add(this.checkBoxAsk);
            this.tpPMWeb.Controls.Add(this.checkBoxFillLoginCtxMenu);
            this.tpPMWeb.Location = new System.Drawing.Point(4, 24);
            this.tpPMWeb.Name = "tpPMWeb";
            this.tpPMWeb.Padding = new System.Windows.Forms.Padding(3);
            this.tpPMWeb.Size = new System.Drawing.Size(576, 455);
            this.tpPMWeb.TabIndex = 2;
            this.tpPMWeb.Text = "Sites";
            this.tpPMWeb.UseVisualStyleBackColor = true;
            // 
            // checkBoxLoginAutoFill
            // 
            this.checkBoxLoginAutoFill.AutoSize = true;
            this.checkBoxLoginAutoFill.ForeColor = System.Drawing.SystemColors.ControlText;
            this.checkBoxLoginAutoFill.Location = new System.Drawing.Point(19, 165);
            this.checkBoxLoginAutoFill.Name = "checkBoxLoginAutoFill";
            this.checkBoxLoginAutoFill.Size = new System.Drawing.Size(132, 19);
            this.checkBoxLoginAutoFill.TabIndex = 8;
            this.checkBoxLoginAutoFill.Text = "Auto fill login forms";
            this.checkBoxLoginAutoFill.CheckedChanged += new System.EventHandler(this.checkBoxLoginAutoFill_CheckedChanged);
            // 
            // button1
            // 
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.button1.Location = new System.Drawing.Point(20, 313);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(176, 24);
            this.button1.TabIndex = 7;
            this.button1.Text = "&Customize toolbar";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // btnIgnoredSites
            // 
            this.btnIgnoredSites.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnIgnoredSites.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnIgnoredSites.Location = new System.Drawing.Point(19, 262);
            this.btnIgnoredSites.Name = "btnIgnoredSites";
            this.btnIgnoredSites.Size = new System.Drawing.Size(176, 24);
            this.btnIgnoredSites.TabIndex = 6;
            this.btnIgnoredSites.Text = "&Show ignored sites";
            this.btnIgnoredSites.Click += new System.EventHandler(this.btnIgnoredSites_Click);
            // 
            // tpPMApp
            // 
            this.tpPMApp.BackColor = System.Drawing.Color.White;
            this.tpPMApp.Controls.Add(this.checkBoxNotAutoFill);
            this.tpPMApp.Controls.Add(this.checkBoxFill);
            this.tpPMApp.Controls.Add(this.checkBoxOnOffPM);
            this.tpPMApp.Location = new System.Drawing.Point(4, 24);
            this.tpPMApp.Name = "tpPMApp";
            this.tpPMApp.Padding = new System.Windows.Forms.Padding(3);
            this.tpPMApp.Size = new System.Drawing.Size(576, 455);
            this.tpPMApp.TabIndex = 1;
            this.tpPMApp.Text = "Apps passwords";
            this.tpPMApp.UseVisualStyleBackColor = true;
            // 
            // tpSearch
            // 
            this.tpSearch.BackColor = System.Drawing.Color.White;
            this.tpSearch.Controls.Add(this.groupBox1);
            this.tpSearch.Controls.Add(this.label4);
            this.tpSearch.Controls.Add(this.label3);
            this.tpSearch.Controls.Add(this.chkBoxSearch);
            this.tpSearch.Location = new System.Drawing.Point(4, 24);
            this.tpSearch.Name = "tpSearch";
            this.tpSearch.Size = new System.Drawing.Size(576, 455);
            this.tpSearch.TabIndex = 3;
            this.tpSearch.Text = "Accelerators";
            this.tpSearch.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.gbKeyMod);
            this.groupBox1.Controls.Add(this.gbMouseBtn);
            this.groupBox1.Location = new System.Drawing.Point(22, 171);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(470, 146);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Define trigger";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(19, 129);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(473, 39);
            this.label4.TabIndex = 4;
            this.label4.Text = "To use an accelerator just place the mouse over the desired text and click it whi" +
                "le pressing the selected key as defined below";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(155, 23);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(299, 58);
            this.label3.TabIndex = 3;
            this.label3.Text = "WR accelerators are similar with IE accelerators but they can be feed with any wo" +
                "rd in any apps not only selected word in IE.";
            // 
            // LinkSettings
            // 
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.tcSettings);
            this.Name = "LinkSettings";
            this.Size = new System.Drawing.Size(634, 526);
            this.Load += new System.EventHandler(this.LinkSettings_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numPageTimeOut)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numIdleTime)).EndInit();
            this.gbKeyMod.ResumeLayout(false);
            this.gbKeyMod.PerformLayout();
            this.gbMouseBtn.ResumeLayout(false);
            this.gbMouseBtn.PerformLayout();
            this.tcSettings.ResumeLayout(false);
            this.tpGeneral.ResumeLayout(false);
            this.tpGeneral.PerformLayout();
            this.tpPMWeb.ResumeLayout(false);
            this.tpPMWeb.PerformLayout();
            this.tpPMApp.ResumeLayout(false);
            this.tpPMApp.PerformLayout();
            this.tpSearch.ResumeLayout(false);
            this.tpSearch.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion // Component Designer generated code

        private void LinkSettings_Load(object sender, EventArgs e)
        {
            // Reused for each registry read. Each result is tested for null before the cast, so a
            // null result leaves that control in its current state.
            object val;
            // All registry reads below depend on this key. When it is null, the registry settings
            // keep their designer defaults, but the start-up and web auto-fill settings are still
            // loaded.
            m_regkeyapp = WRTools.Obvelin;

            if (m_regkeyapp != null)
            {
                // auto lock on sleep
                val = WRTools.GetRegistryValue(m_regkeyapp, "AutoLockOnSleep", 1, true);
                if (val != null)
                {
                    // Only the exact value 1 checks the box, so a stored 0 or 2 both leave it
                    // unchecked. The cast to Int32 expects a DWORD value, and a value of another
                    // type would throw InvalidCastException here.
                    autolockOnSleepCheckBox.Checked = (1 == (Int32)val);
                }
                
				// Phishing Warnings
                val = WRTools.GetRegistryValue(m_regkeyapp, "PhishingWarnings", 0, true);
                if (val != null)
                {
                    // This box is hidden by the designer, yet its value is still loaded and saved
                    // like the visible ones.
                    checkBoxPhishing.Checked = (1 == (Int32)val);
                }

                // Automatically check for updates
                val = WRTools.GetRegistryValue(m_regkeyapp, "CheckForUpdates", 1, true);
                if (val != null)
                {
                    checkBoxUpdates.Checked = (1 == (Int32)val);
                }

                // Do not show messages in the tray
                val = WRTools.GetRegistryValue(m_regkeyapp, "NoTrayMessages", 0, true);
                if (val != null)
                {
                    checkBoxTray.Checked = (1 == (Int32)val);
                }

                // Page Load Timeout
                val = WRTools.GetRegistryValue(m_regkeyapp, "PageToCompleteTimeout", 30000, true);
                if (val != null)
                {
                    // Stored milliseconds become whole seconds, and integer division drops any
                    // remainder. The default of 30000 shows as 30.
                    numPageTimeOut.Value = ((Int32)val / 1000);
                }

                // Auto lock timeout (min)
                val = WRTools.GetRegistryValue(m_regkeyapp, "LockIdleTimeout", 120, true);
                if (val != null)
                {
                    // This is assigned directly. A stored value outside the control's 0 to 999
                    // range makes NumericUpDown throw ArgumentOutOfRangeException.
                    numIdleTime.Value = (Int32)val;
                }

                // Show Tray Icon
                val = WRTools.GetRegistryValue(m_regkeyapp, "ShowTrayIcon", 1, true);

                if (val != null)
                {
                    chkShowTrayIcon.Checked = (1 == (Int32)val);
                }

                // Do not detect passwords
                val = WRTools.GetRegistryValue(m_regkeyapp, "DisableWin32PwdMan", 1, true);
                if (val != null)
                {
                    // The box and the stored value share the same sense: checked is 1 and
                    // unchecked is anything else.
                    checkBoxOnOffPM.Checked = (1 == (Int32)val);
                }

                // Do not auto-fill
                val = WRTools.GetRegistryValue(m_regkeyapp, "DisableWin32AutoFill", 1, true);
                if (val != null)
                {
                    checkBoxNotAutoFill.Checked = (1 == (Int32)val);
                }

                // Do not ask to fill passwords
                val = WRTools.GetRegistryValue(m_regkeyapp, "DisableWin32FillLogin", 1, true);
                if (val != null)
                {
                    checkBoxFill.Checked = (1 == (Int32)val);
                }

                // Automatically open USB drive databases
                val = WRTools.GetRegistryValue(m_regkeyapp, "AutoSwitchOnUsb", 1, true);
                if (val != null)
                {
                    checkBoxAutoSwitchToUSB.Checked = (1 == (Int32)val);
                }

                // Sites: detect forms button state
                val = WRTools.GetRegistryValue(m_regkeyapp, "LoginDetectState", 1, true);
                if (val != null)
                {
                    // Do not detect login forms automatically : is ON if LoginDetectState is OFF
                    checkBoxAsk.Checked = (0 == (Int32)val);
                }

                // Sites: detect forms context menu button state
                val = WRTools.GetRegistryValue(m_regkeyapp, "FillLoginContextMenuEnable", 1, true);
                if (val != null)
                {
                    // Do not show login forms on context menu : is ON if FillLoginContextMenuEnable is OFF
                    checkBoxFillLoginCtxMenu.Checked = (0 == (Int32)val);
                }

                // Do not detect logins while signed out
                val = WRTools.GetRegistryValue(m_regkeyapp, "DontDetectWhileLocked", 0, true);

                if (val != null)
                {
                    // Any nonzero value checks this box, unlike the 1 == value tests above. For
                    // example, a stored 2 checks it here but would leave those other boxes
                    // unchecked.
                    checkBoxDontDetectLoginsWhileLocked.Checked = 0 != (Int32)val;
                }

                // Accelerators:Enable accelerators
                val = WRTools.GetRegistryValue(m_regkeyapp, "SearchFromDesktop", 0, true);
                if (val != null)
                {
                    // Only 1 enables accelerators, and any other value takes the else branch.
                    if (1 == (Int32)val)
                    {
                        chkBoxSearch.Checked = true;
                    }
                    else
                    {
                        chkBoxSearch.Checked = false;
                        // Loading a disabled state also greys the trigger groups, because setting
                        // Checked to false on an unchecked box fires no event to do it.
                        gbKeyMod.Enabled = gbMouseBtn.Enabled = false;
                    }

                }

                // Accelerators:Key
                val = WRTools.GetRegistryValue(m_regkeyapp, "SearchKeyModifier", (Int32)(KEY_MODIFIER.SHIFT), true);
                if (val != null)
                {
                    // Any unknown stored value falls back to Shift, the same as the default.
                    switch ((Int32)val)
                    {
                        // Checking a radio button here fires rbShift_Alt_Ctrl_CheckedChanged,
                        // which also sets m_enKey, so the explicit assignment repeats what that
                        // handler computes.
                        case (Int32)KEY_MODIFIER.ALT:
                            rbAlt.Checked = true;
                            m_enKey = KEY_MODIFIER.ALT;
                            break;
                        case (Int32)KEY_MODIFIER.CTRL:
                            rbCtrl.Checked = true;
                            m_enKey = KEY_MODIFIER.CTRL;
                            break;
                        default:
                            rbShift.Checked = true;
                            m_enKey = KEY_MODIFIER.SHIFT;
                            break;

                    }
                }

                // Accelerators:Mouse Button
                val = WRTools.GetRegistryValue(m_regkeyapp, "SearchMouseButton", (Int32)MOUSE_BTN.RIGHT, true);
                // The default passed is Right, so a missing value selects Right, while the field's
                // own starting value is Left.
                if (val != null)
                {
                    // Any other stored value falls back to Middle.
                    switch ((Int32)val)
                    {
                        case (Int32)MOUSE_BTN.LEFT:
                            rbLeft.Checked = true;
                            m_enMouse = MOUSE_BTN.LEFT;
                            break;
                        case (Int32)MOUSE_BTN.RIGHT:
                            rbRight.Checked = true;
                            m_enMouse = MOUSE_BTN.RIGHT;
                            break;
                        default:
                            rbMiddle.Checked = true;
                            m_enMouse = MOUSE_BTN.MIDDLE;
                            break;

                    }
                }
            }



            // Run Web Replay at system start-up
            m_regkeyrun = WRTools.WindowsRun;
            // The autorun key is read separately, so start-up state loads even when the app key is
            // missing.
            if (m_regkeyrun != null)
            {
                // Passing null as the default means a missing autorun entry yields null, which
                // leaves start-up unchecked and the ask box disabled.
                val = WRTools.GetRegistryValue(m_regkeyrun, "WebReplayAutoRun", null, false);
                // The ask-at-start-up box is enabled only when an autorun entry exists.
                checkBoxStartUp.Checked = checkBoxAskMPStartup.Enabled = (val != null);
                // The suffix test works on the string form of the stored command. For example,
                // "...\WebReplay.exe u" ends with " u" and checks the ask box, while
                // "...\WebReplay.exe" does not.
                if (val != null && val.ToString().EndsWith(" u"))
                {
                    /// Ask for password on start-up
                    checkBoxAskMPStartup.Checked = true;
                    // This is kept so that a later save rebuilds the command with the same suffix,
                    // even when the ask box is not touched.
                    m_strAskText = " u";
                }
                else
                {
                    checkBoxAskMPStartup.Checked = false;
                    m_strAskText = String.Empty;
                }
            }
            // Web auto fill
			string val1 = DBStaticMbr.dbinterface.GetDbSetting(DBStaticMbr.SETTING_LOGIN_AUTOFILL);
			// Anything but the exact string "1", including null or empty, leaves web auto-fill
			// unchecked.
			checkBoxLoginAutoFill.Checked = (val1 == "1");
                
            // all bottons are up to date with they last value
            m_fWebAutoFill = false;
            // These resets cancel the flags the handlers set while Load assigned control values.
            // Without them, the first Save would write settings the user never changed, and a
            // toggled flag could make Save skip a setting the user did change.
            m_fStartUp = false;
            m_fBoxTray = false;
            m_fBoxUpdates = false;
            m_fBoxPhishing = false;
            m_fBoxAutolockOnSleep = false;
            m_fShowTrayIcon = false;
            m_fPageTimeOut = false;
            m_fIdleTime = false;
            m_fOnOffPM = false;
            m_fFill = false;
            m_fSearch = false;
            m_fSearchKeyChanged = false;
            m_fSearchMouseBtnChanged = false;
            m_fDetectForms = false;
            m_fAutoSwitch = false;
            m_fNotAutoFill = false;
            m_fCtxMenuFillLoginChanged = false;
            m_fDontDetectWhileLocked = false;

            // This is disabled last, because the handlers fired during loading turned it on.
            btnSave.Enabled = false;


        }

        /// <summary>
        /// The start-up entry is rebuilt in full on every save, from the stored path (or the path
        /// of the executable beside this one when none is stored) plus the ask suffix. For example,
        /// "...\WebReplay.exe" becomes "...\WebReplay.exe u".
        /// </summary>
        private void checkBoxStartUpCheckedChanged()
        {
            // Fallback path: WebReplay.exe in the folder of the running executable, used when
            // WebReplayPath is not stored.
            String afile = System.IO.Path.Combine(
                System.IO.Path.GetDirectoryName(Application.ExecutablePath),
                "WebReplay.exe");
            Object val = WRTools.GetRegistryValue(m_regkeyapp, "WebReplayPath", afile, true);

            if (checkBoxStartUp.Checked)
            {
                // m_strAskText was already set by the ask box handler, so this writes both
                // start-up choices in one value.
                WRTools.SetRegistryValue(m_regkeyrun, "WebReplayAutoRun",
                        ((String)val) + m_strAskText);
            }
            else
            {
                // Unchecking removes the entry outright, which also drops the ask suffix. Load
                // then reads the missing entry as both boxes off and disables the ask box.
                WRTools.DeleteRegistryValue(m_regkeyrun, "WebReplayAutoRun");
            }
        }

        /// <summary>
        /// Checked is stored as 1 and unchecked as 0, and Load reads it back with a test for
        /// exactly 1. Most of the plain check box helpers below follow the same mapping.
        /// </summary>
        private void checkBoxTrayCheckedChanged()
        {
            WRTools.SetRegistryValue(m_regkeyapp,
                "NoTrayMessages",
                checkBoxTray.Checked ? 1 : 0);
        }

        /// <summary>
        /// Writes m_enKey as last set by the radio handler or by Load, not a fresh read of the
        /// buttons. The stored integer is the enum value that the switch in Load matches.
        /// </summary>
        private void rbAltShiftCtrlCheckedChanged()
        {
            WRTools.SetRegistryValue(m_regkeyapp, "SearchKeyModifier", (Int32)(m_enKey));
        }

        /// <summary>
        /// Same as the key helper, but for m_enMouse and SearchMouseButton.
        /// </summary>
        private void rbLeftRightMiddleCheckedChanged()
        {
            WRTools.SetRegistryValue(m_regkeyapp, "SearchMouseButton", (Int32)(m_enMouse));
        }

        /// <summary>
        /// The desktop search notice is sent only after a successful write. Save may also send
        /// UpdateWRState for the same change.
        /// </summary>
        private void checkBoxSearchChanged()
        {
            bool val;
            val = WRTools.SetRegistryValue(m_regkeyapp,
                "SearchFromDesktop",
                chkBoxSearch.Checked ? 1 : 0);
            if (val)
            {
                WRComm.UpdateSearchFromDesktop();
            }
        }

        private void checkBoxUpdatesCheckedChanged()
        {
            WRTools.SetRegistryValue(m_regkeyapp,
                "CheckForUpdates",
                checkBoxUpdates.Checked ? 1 : 0);
        }

        /// <summary>
        /// The box has the opposite sense to the registry value. Checked means detection is off, so
        /// 0 is stored. The app notice, however, is sent the checked state itself.
        /// </summary>
        private void checkBoxAskCheckedChanged()
        {
            bool val;
            val = WRTools.SetRegistryValue(m_regkeyapp,
                "LoginDetectState",
                checkBoxAsk.Checked ? 0 : 1);

            // The app is told of the change only when the registry write succeeds.
            if (val)
            {
                WRComm.UpdateAutoDetectForms(checkBoxAsk.Checked ? 1 : 0);
            }
        }

        /// <summary>
        /// Inverted like the login detection box: checked stores 0, and Load checks the box when
        /// the value is 0.
        /// </summary>
        private void checkBoxFillLoginCtxMenuCheckedChanged()
        {
            WRTools.SetRegistryValue(m_regkeyapp,
                "FillLoginContextMenuEnable",
                checkBoxFillLoginCtxMenu.Checked ? 0 : 1);
        }

        /// <summary>
        /// No notice goes to the app for this setting, and its flag is in none of Save's notice
        /// groups.
        /// </summary>
        private void checkBoxDontDetectWhileLockedCheckedChanged()
        {
            WRTools.SetRegistryValue(m_regkeyapp,
                "DontDetectWhileLocked",
                checkBoxDontDetectLoginsWhileLocked.Checked ? 1 : 0);
        }

        /// <summary>
        /// Written without any notice to the app.
        /// </summary>
        private void checkBoxAutoSwithCheckedChanged()
        {
            WRTools.SetRegistryValue(m_regkeyapp, "AutoSwitchOnUsb", checkBoxAutoSwitchToUSB.Checked ? 1 : 0);
        }
        private void checkBoxPhishingCheckedChanged()
        {
            WRTools.SetRegistryValue(m_regkeyapp, "PhishingWarnings", checkBoxPhishing.Checked ? 1 : 0);
        }

        private void checkBoxAutolockOnSleepChanged()
        {
            WRTools.SetRegistryValue(m_regkeyapp, "AutoLockOnSleep", autolockOnSleepCheckBox.Checked ? 1 : 0);
        }

        private void numPageTimeOutValueChanged()
        {
            // Seconds on screen are stored as milliseconds. For example, 45 is stored as 45000.
            // The control's maximum of 600 gives at most 600000.
            WRTools.SetRegistryValue(m_regkeyapp, "PageToCompleteTimeout", (int)(numPageTimeOut.Value) * 1000);
        }

        /// <summary>
        /// Minutes are stored as shown, with no change of unit unlike the page timeout. The control
        /// limits them to 0 through 999.
        /// </summary>
        private void numIdleTimeValueChanged()
        {
            WRTools.SetRegistryValue(m_regkeyapp, "LockIdleTimeout", (Int32)numIdleTime.Value);
        }

        private void chkShowTrayIconCheckedChanged()
        {
            bool val;
            // The tray icon is updated only when the value was stored, so the app and the registry
            // stay in step.
            val = WRTools.SetRegistryValue(m_regkeyapp, "ShowTrayIcon", chkShowTrayIcon.Checked ? 1 : 0);
            if (val)
            {
                WRComm.UpdateTrayIcon(chkShowTrayIcon.Checked ? 1 : 0);
            }
        }

        /// <summary>
        /// After these three app password helpers, Save sends UpdatePwdManState when any of their
        /// flags is set.
        /// </summary>
        private void checkBoxOnOffPMCheckedChanged()
        {
            WRTools.SetRegistryValue(m_regkeyapp, "DisableWin32PwdMan", checkBoxOnOffPM.Checked ? 1 : 0);
        }

        private void checkBoxNotAutoFillCheckedChanged()
        {
            WRTools.SetRegistryValue(m_regkeyapp, "DisableWin32AutoFill", checkBoxNotAutoFill.Checked ? 1 : 0);
        }

        private void checkBoxFillCheckedChanged()
        {
            WRTools.SetRegistryValue(m_regkeyapp, "DisableWin32FillLogin", checkBoxFill.Checked ? 1 : 0);
        }

        #region Control events

        #region Start Up
        private void checkBoxStartUp_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            btnSave.Enabled = true;
            // Set rather than toggled, so any change to start-up rewrites or deletes the autorun
            // entry on Save.
            m_fStartUp = true;
            // Asking for the password at start-up only has meaning when the autorun entry exists,
            // so that box is disabled when start-up is off.
            checkBoxAskMPStartup.Enabled = checkBoxStartUp.Checked;
        }

        private void checkBoxAskMPStartup_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            btnSave.Enabled = true;
            // Shares m_fStartUp with the start-up box, because both choices live in the one
            // autorun value.
            m_fStartUp = true;
            // This suffix is appended to the autorun command on Save. Load turns it back into the
            // check state by testing EndsWith(" u").
            m_strAskText = checkBoxAskMPStartup.Checked ? " u" : String.Empty;
        }
        #endregion // Start Up

        #region General
        private void checkBoxTray_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            btnSave.Enabled = true;
            // Toggling rather than setting the flag means that checking and then unchecking the
            // box leaves it false, so Save skips a value that ends where it started. The Save
            // button stays enabled even so.
            m_fBoxTray = !m_fBoxTray;
        }

        /// <summary>
        /// Same toggle pattern as the tray messages box.
        /// </summary>
        private void checkBoxUpdates_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            btnSave.Enabled = true;
            m_fBoxUpdates = !m_fBoxUpdates;
        }

        private void checkBoxPhishing_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            btnSave.Enabled = true;
            m_fBoxPhishing = !m_fBoxPhishing;
        }

        private void autolockOnSleepCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            btnSave.Enabled = true;
            m_fBoxAutolockOnSleep = !m_fBoxAutolockOnSleep;
        }

        /// <summary>
        /// Toggle pattern. On Save this flag also adds a tray icon notice and UpdateWRState.
        /// </summary>
        private void chkShowTrayIcon_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            btnSave.Enabled = true;
            m_fShowTrayIcon = !m_fShowTrayIcon;
        }
        #endregion // General

        #region Time Out
        private void numPageTimeOut_ValueChanged(System.Object sender, System.EventArgs e)
        {
            btnSave.Enabled = true;
            // Unlike the check boxes, this flag is set to true and not toggled, so any edit or key
            // press here marks the value for writing.
            m_fPageTimeOut = true;
        }

        private void numPageTimeOut_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // A key press marks the value dirty before ValueChanged fires, so typing alone is
            // enough for Save to write the current value.
            btnSave.Enabled = true;
            m_fPageTimeOut = true;
        }

        /// <summary>
        /// Same pattern as the page timeout: the flag is set, not toggled.
        /// </summary>
        private void numIdleTime_ValueChanged(System.Object sender, System.EventArgs e)
        {
            btnSave.Enabled = true;
            m_fIdleTime = true;
        }

        private void numIdleTime_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            btnSave.Enabled = true;
            m_fIdleTime = true;
        }
        #endregion // Time Out

        #region Privacy Manager
        /// <summary>
        /// Toggle pattern. On Save this flag adds both UpdateWRState and UpdatePwdManState.
        /// </summary>
        private void checkBoxOnOffPM_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            btnSave.Enabled = true;
            m_fOnOffPM = !m_fOnOffPM;
        }

        private void checkBoxFill_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            btnSave.Enabled = true;
            m_fFill = !m_fFill;
        }

        /// <summary>
        /// Toggle pattern. This flag triggers UpdatePwdManState but not UpdateWRState.
        /// </summary>
        private void checkBoxNotAutoFill_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            btnSave.Enabled = true;
            m_fNotAutoFill = !m_fNotAutoFill;
        }
        #endregion // Privacy Manager

        #region Search
        private void chkBoxSearch_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            btnSave.Enabled = true;
            m_fSearch = !m_fSearch;
            // The trigger groups follow the enable box live, before Save, so the key and mouse
            // choices can only be changed while accelerators are on.
            gbKeyMod.Enabled = gbMouseBtn.Enabled = chkBoxSearch.Checked;
        }

        /// <summary>
        /// Toggle pattern. Save writes LoginDetectState with the inverted sense and then notifies
        /// the app.
        /// </summary>
        private void checkBoxAsk_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            btnSave.Enabled = true;
            m_fDetectForms = !m_fDetectForms;
        }

        private void checkBoxAutoSwitchToUSB_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            btnSave.Enabled = true;
            m_fAutoSwitch = !m_fAutoSwitch;
        }

        /// <summary>
        /// Each radio button fires CheckedChanged twice per selection, once for the button turning
        /// off and once for the one turning on. The flag is set to true and not toggled so the pair
        /// cannot cancel out, and the final state decides the key.
        /// </summary>
        private void rbShift_Alt_Ctrl_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            // The else branch picks Ctrl whenever neither Shift nor Alt is checked.
            if (rbShift.Checked)
            {
                m_enKey = KEY_MODIFIER.SHIFT;
            }
            else if (rbAlt.Checked)
            {
                m_enKey = KEY_MODIFIER.ALT;
            }
            else
            {
                m_enKey = KEY_MODIFIER.CTRL;
            }

            btnSave.Enabled = true;
            m_fSearchKeyChanged = true;
        }

        /// <summary>
        /// Same pattern as the key modifier handler: the flag is set to true, and the state after
        /// the switch decides the button.
        /// </summary>
        private void rbLeft_Right_Middle_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            // Middle is chosen whenever neither Left nor Right is checked.
            if (rbLeft.Checked)
            {
                m_enMouse = MOUSE_BTN.LEFT;
            }
            else if (rbRight.Checked)
            {
                m_enMouse = MOUSE_BTN.RIGHT;
            }
            else
            {
                m_enMouse = MOUSE_BTN.MIDDLE;
            }

            btnSave.Enabled = true;
            m_fSearchMouseBtnChanged = true;
        }
        #endregion // Search
        #endregion //Control events

        #region Control buttons
        /// <summary>
        /// Writes only the settings whose dirty flag is set, then sends the app one notice per
        /// group of changed settings, then clears every flag. The flags are read again after the
        /// individual writes, so they must not be cleared before the notices are sent.
        /// </summary>
        private void btnSave_Click(object sender, System.EventArgs e)
        {

            // All buttons are up to date with theyr last value.
            btnSave.Enabled = false;

            // Reload WR preferences.
            if (m_fStartUp == true)
            {
                // Start-up is written first and reads m_strAskText as it stands, so the ask box
                // state is included whichever of the two boxes changed.
                checkBoxStartUpCheckedChanged();
            }

            if (m_fBoxTray == true)
            {
                checkBoxTrayCheckedChanged();
            }

            if (m_fBoxUpdates == true)
            {
                checkBoxUpdatesCheckedChanged();
            }

            if (m_fBoxPhishing == true)
            {
                checkBoxPhishingCheckedChanged();
            }

            if (m_fBoxAutolockOnSleep)
            {
                checkBoxAutolockOnSleepChanged();
            }


            if (m_fShowTrayIcon == true)
            {
                chkShowTrayIconCheckedChanged();
            }

            if (m_fPageTimeOut == true)
            {
                // Writes the seconds on screen times 1000. A key press that did not change the
                // value still rewrites the same number.
                numPageTimeOutValueChanged();
            }

            if (m_fIdleTime == true)
            {
                numIdleTimeValueChanged();
            }

            if (m_fOnOffPM == true)
            {
                checkBoxOnOffPMCheckedChanged();
            }

            if (m_fNotAutoFill == true)
            {
                checkBoxNotAutoFillCheckedChanged();
            }

            if (m_fAutoSwitch == true)
            {
                checkBoxAutoSwithCheckedChanged();
            }

            if (m_fFill == true)
            {
                checkBoxFillCheckedChanged();
            }

            if (m_fSearch == true)
            {
                // The helper sends UpdateSearchFromDesktop itself when its write succeeds, and
                // UpdateWRState follows below whatever that result was.
                checkBoxSearchChanged();
            }

            if (m_fSearchMouseBtnChanged == true)
            {
                // The mouse and key helpers write the enum fields, not the current radio states.
                rbLeftRightMiddleCheckedChanged();
            }

            if (m_fSearchKeyChanged == true)
            {
                rbAltShiftCtrlCheckedChanged();
            }

            if (m_fDetectForms == true)
            {
                // The helper sends UpdateAutoDetectForms, and UpdateWRState is sent again below.
                checkBoxAskCheckedChanged();
            }

            if (m_fCtxMenuFillLoginChanged == true)
            {
                checkBoxFillLoginCtxMenuCheckedChanged();
            }

            if (m_fDontDetectWhileLocked == true)
            {
                checkBoxDontDetectWhileLockedCheckedChanged();
            }


            // Update WR state in process.
            if (m_fShowTrayIcon == true ||
                m_fOnOffPM == true ||
                m_fFill == true ||
                m_fSearch == true ||
                m_fSearchKeyChanged == true ||
                m_fSearchMouseBtnChanged == true ||
                m_fDetectForms == true
                )
            {
                // Sent once even if several of these flags are set. For example, changing only the
                // idle timeout writes LockIdleTimeout and sends no notice at all, as do the tray
                // messages, updates, start-up, phishing, sleep lock, USB, context menu, locked
                // detection and web auto-fill settings.
                WRComm.UpdateWRState();
            }

            // Only the three application password settings need the password manager notice.
            if (m_fOnOffPM == true ||
                m_fNotAutoFill == true ||
                m_fFill == true
                )
            {
                WRComm.UpdatePwdManState();
            }

            if (m_fSearchMouseBtnChanged == true ||
                m_fSearchKeyChanged == true)
            {
                // Sent once even when both the key and the mouse button changed.
                WRComm.UpdateOnSearchKeyChanged();
            }

            // This setting lives in the database and not in the registry, stored as "1" or "0".
            if (m_fWebAutoFill == true)
            {
				// Written last and apart from the registry keys, so it runs even when the app key
				// was missing at Load.
				DBStaticMbr.dbinterface.SetDbSetting(DBStaticMbr.SETTING_LOGIN_AUTOFILL, checkBoxLoginAutoFill.Checked ? "1" : "0");
            }



            // all bottons are up to date with they last value
            m_fStartUp = false;
            // Clearing the flags here means that a second Save with no edits in between writes
            // nothing.
            m_fBoxTray = false;
            m_fBoxUpdates = false;
            m_fBoxPhishing = false;
            m_fShowTrayIcon = false;
            m_fPageTimeOut = false;
            m_fIdleTime = false;
            m_fBoxAutolockOnSleep = false;
            m_fDontDetectWhileLocked = false;
            m_fSearch = false;
            m_fAutoSwitch = false;
            m_fSearchMouseBtnChanged = false;
            m_fSearchKeyChanged = false;
            m_fDetectForms = false;
            m_fNotAutoFill = false;
            m_fWebAutoFill = false;
            m_fOnOffPM = false;
            m_fFill = false;
            m_fCtxMenuFillLoginChanged = false;

        }

        /// <summary>
        /// Toggle pattern. Save writes FillLoginContextMenuEnable with the inverted sense and sends
        /// no notice.
        /// </summary>
        private void checkBoxFillLoginCtxMenu_CheckedChanged(object sender, EventArgs e)
        {
            btnSave.Enabled = true;
            m_fCtxMenuFillLoginChanged = !m_fCtxMenuFillLoginChanged;
        }

        /// <summary>
        /// Toggle pattern. The value is written without any notice to the app.
        /// </summary>
        private void checkBoxDontDetectLoginsWhileLocked_CheckedChanged(object sender, EventArgs e)
        {
            btnSave.Enabled = true;
            m_fDontDetectWhileLocked = !m_fDontDetectWhileLocked;
        }

        /// <summary>
        /// Passes the request to MakeRequest from the base control. Nothing is stored here.
        /// </summary>
        private void btnIgnoredSites_Click(object sender, EventArgs e)
        {
            MakeRequest(REQUESTS.LOAD_IGNORED_SITES);
        }

        /// <summary>
        /// Sends the toolbar customization request through the same request path.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            MakeRequest(REQUESTS.LOAD_CUSTOMIZE_TOOLBAR);
        }
        #endregion // Control buttons

        private void buttonRepairWr_Click(object sender, EventArgs e)
        {
            // Repair is refused while a background task runs.
            if (CustomThreadMgr.IsThreadBusy)
            {
                // Shows the error and returns before the confirmation dialog is reached.
                ControlPanelMessage.ShowErrorDialog("Web Replay is busy. Please wait to finish current task.");
                return;
            }

            // Only OK continues, and any other result leaves everything as it is. Unsaved edits on
            // the tabs are not written on this path.
            DialogResult enResult = ControlPanelMessage.ShowWarningDialog("In order to perform repair, Web Replay Management Studio window will close itself. Do you want to continue?");
            // Repair is started and then the app is told to exit, but only when the user confirms.
            if (DialogResult.OK == enResult)
            {
                // Repair is requested before the exit call, so the exit follows it.
                WRComm.Repair();
                WRComm.WRExitApp();
            }
        }

        private void checkBoxLoginAutoFill_CheckedChanged(object sender, EventArgs e)
        {
            // Same toggle pattern as the registry boxes, but this flag leads Save to the database
            // write.
            m_fWebAutoFill = !m_fWebAutoFill;
            btnSave.Enabled = true;        
        }

    }
}
