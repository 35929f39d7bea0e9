/*
 * Builds the home page of the manager: a column of notice panels ranked by current state, with a
 * panel of item counts below them. The constructor asks each AddPanel_ method to register its
 * panel in m_panelList with a priority, sorts the list, and then ShowPanels positions the shown
 * panels, rounds their corners and puts panelSetup beneath them. The Load handler later fills the
 * count links from the database interface. Link clicks either raise a page request through
 * MakeRequest, or write registry values and then request the home page again so the notices are
 * ranked anew.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using WebReplay.Synchronizer;
using EldaFen;


namespace BelveMex
{
	/// <summary>
	/// Home page control. The constructor ranks the notice panels once and stacks the shown ones
	/// above the counts panel. Each link raises a page request through MakeRequest.
	/// </summary>
	public class LinkHOME : CustomUserControl
	{
        private TitleLabel lblChangeMP;
        private TitleLabel lblPhshing;
        private TitleLabel labelFullVersion;
        private Label label5;
        private Label labelManageWebReplay;
        private Label label7;
        private Label label8;
        private Panel panelSetup;
        private Label label11;
        private Label label13;
        private CustomPanel customPanelPassword;
        private CustomPanel customPanelAntiPhishing;
        private CustomPanel customPanelUpgrade;
        private Label label17;
        private Button button3;
        private Label label22;
        private Label labelPasswordStrength;
        private LinkLabel labelTasks;
        private LinkLabel labelLogins;
        private CustomPanel customPanelExpLogin;
        private TitleLabel labelExpLogin;
        private Label labelExpText;
        private Label label1;
        private LinkLabel labelBookmarks;
        private Label label9;
        private LinkLabel labelSafenotes;
        private TitleLabel lblPwdMan;
        private CustomPanel panelPwdMan;
        private LinkLabel linkUpgrade;
        private LinkLabel linkEnableAntiPhishing;
        private LinkLabel linkSetPass;
        private LinkLabel linkShowExp;
        private CustomPanel customPanelDistinctPass;
        private TitleLabel labelSimilarPasswords;
        private Label lbldistpass;
        private LinkLabel linkShowPass;
        private LinkLabel linkProfiles;
        private Label label14;
        private PictureBox redSignImage;
        private PictureBox yellowSignImage;
        private LinkLabel linkEnablePwdMan;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// Each OnLoad method maps to exactly one page request. The link handlers below only
        /// forward to them.
        /// </summary>
        protected void OnReloadControl()
        {
            MakeRequest(REQUESTS.LOAD_HOME_PAGE);
        }
        protected void OnLoadLoginsExp()
        {
            MakeRequest(REQUESTS.LOAD_LOGINS_EXP_PAGE);
        }
        protected void OnLoadChangePassword()
        {
            MakeRequest(REQUESTS.LOAD_MASTER_PASSWORD_PAGE);
        }

        protected void OnLoadLogins()
        {
            MakeRequest(REQUESTS.LOAD_LOGINS_PAGE);
        }
        protected void OnLoadTasks()
        {
            MakeRequest(REQUESTS.LOAD_TASK_PAGE);
        }
        protected void OnLoadBookmarks()
        {
            MakeRequest(REQUESTS.LOAD_BOOKMARK_PAGE);
        }
        protected void OnLoadSafeNotes()
        {
            MakeRequest(REQUESTS.LOAD_SAFE_NOTES_PAGE);
        }
        protected void OnLoadProfiles()
        {
            MakeRequest(REQUESTS.LOAD_PROFILE_PAGE);
        }

        protected void OnLoadLoginsPass()
        {
            MakeRequest(REQUESTS.LOAD_LOGINS_PASS_PAGE);
        }

        /// <summary>
        /// Holds every notice panel with the priority its AddPanel_ method chose. It is filled by
        /// InitPanelList, sorted once, and then read by index and IsVisible in ShowPanels.
        /// </summary>
        WPanelList m_panelList = new WPanelList();

        /// <summary>
        /// m_iTOP is advanced by ShowPanels and never reset. A second call would stack the panels
        /// below the first run.
        /// </summary>
        int m_iTOP = 16;
        /// <summary>
        /// Fixed left edge for every placed panel. It moves the panels from the designer's x of -13
        /// to 15.
        /// </summary>
        int m_iLEFT = 15;



		public LinkHOME()
		{
			InitializeComponent();

            // The panel list must be filled and sorted before ShowPanels reads it. A change of
            // state is picked up by requesting the home page again, not by calling these methods.
            InitPanelList();

            ShowPanels();
		}

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on an explicit Dispose. A finalizer pass
            // skips it and goes straight to the base class.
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
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinkHOME));
            this.labelManageWebReplay = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.button3 = new System.Windows.Forms.Button();
            this.panelSetup = new System.Windows.Forms.Panel();
            this.yellowSignImage = new System.Windows.Forms.PictureBox();
            this.redSignImage = new System.Windows.Forms.PictureBox();
            this.linkProfiles = new System.Windows.Forms.LinkLabel();
            this.label14 = new System.Windows.Forms.Label();
            this.labelSafenotes = new System.Windows.Forms.LinkLabel();
            this.label9 = new System.Windows.Forms.Label();
            this.labelBookmarks = new System.Windows.Forms.LinkLabel();
            this.labelTasks = new System.Windows.Forms.LinkLabel();
            this.labelLogins = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.customPanelDistinctPass = new BelveMex.CustomPanel();
            this.linkShowPass = new System.Windows.Forms.LinkLabel();
            this.labelSimilarPasswords = new BelveMex.TitleLabel();
            this.lbldistpass = new System.Windows.Forms.Label();
            this.customPanelExpLogin = new BelveMex.CustomPanel();
            this.linkShowExp = new System.Windows.Forms.LinkLabel();
            this.labelExpLogin = new BelveMex.TitleLabel();
            this.labelExpText = new System.Windows.Forms.Label();
            this.panelPwdMan = new BelveMex.CustomPanel();
            this.linkEnablePwdMan = new System.Windows.Forms.LinkLabel();
            this.label5 = new System.Windows.Forms.Label();
            this.lblPwdMan = new BelveMex.TitleLabel();
            this.customPanelUpgrade = new BelveMex.CustomPanel();
            this.linkUpgrade = new System.Windows.Forms.LinkLabel();
            this.label17 = new System.Windows.Forms.Label();
            this.labelFullVersion = new BelveMex.TitleLabel();
            this.customPanelPassword = new BelveMex.CustomPanel();
            this.label11 = new System.Windows.Forms.Label();
            this.linkSetPass = new System.Windows.Forms.LinkLabel();
            this.lblChangeMP = new BelveMex.TitleLabel();
            this.labelPasswordStrength = new System.Windows.Forms.Label();
            this.customPanelAntiPhishing = new BelveMex.CustomPanel();
            this.linkEnableAntiPhishing = new System.Windows.Forms.LinkLabel();
            this.lblPhshing = new BelveMex.TitleLabel();
            this.label13 = new System.Windows.Forms.Label();
            this.panelSetup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.yellowSignImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.redSignImage)).BeginInit();
            this.customPanelDistinctPass.SuspendLayout();
            this.customPanelExpLogin.SuspendLayout();
            this.panelPwdMan.SuspendLayout();
            this.customPanelUpgrade.SuspendLayout();
            this.customPanelPassword.SuspendLayout();
            this.customPanelAntiPhishing.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelManageWebReplay
            // 
            this.labelManageWebReplay.AutoSize = true;
            this.labelManageWebReplay.BackColor = System.Drawing.Color.Transparent;
            this.labelManageWebReplay.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.labelManageWebReplay.Location = new System.Drawing.Point(24, 27);
            this.labelManageWebReplay.Name = "labelManageWebReplay";
            this.labelManageWebReplay.Size = new System.Drawing.Size(156, 15);
            this.labelManageWebReplay.TabIndex = 0;
            this.labelManageWebReplay.Text = "Manage Web Replay Entities";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Location = new System.Drawing.Point(24, 59);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(45, 15);
            this.label7.TabIndex = 1;
            this.label7.Text = "Logins:";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.Location = new System.Drawing.Point(24, 87);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(76, 15);
            this.label8.TabIndex = 2;
            this.label8.Text = "Web Macros:";
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(0, 0);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(75, 23);
            this.button3.TabIndex = 0;
            // 
            // panelSetup
            // 
            this.panelSetup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelSetup.Controls.Add(this.yellowSignImage);
            this.panelSetup.Controls.Add(this.redSignImage);
            this.panelSetup.Controls.Add(this.linkProfiles);
            this.panelSetup.Controls.Add(this.label14);
            this.panelSetup.Controls.Add(this.labelSafenotes);
            this.panelSetup.Controls.Add(this.label9);
            this.panelSetup.Controls.Add(this.labelBookmarks);
            this.panelSetup.Controls.Add(this.labelTasks);
            this.panelSetup.Controls.Add(this.labelLogins);
            this.panelSetup.Controls.Add(this.labelManageWebReplay);
            this.panelSetup.Controls.Add(this.label7);
            this.panelSetup.Controls.Add(this.label8);
            this.panelSetup.Controls.Add(this.label1);
            this.panelSetup.Location = new System.Drawing.Point(-13, 392);
            this.panelSetup.Name = "panelSetup";
            this.panelSetup.Size = new System.Drawing.Size(689, 220);
            this.panelSetup.TabIndex = 4;
            // 
            // yellowSignImage
            // 
            this.yellowSignImage.Image = ((System.Drawing.Image)(resources.GetObject("yellowSignImage.Image")));
            this.yellowSignImage.Location = new System.Drawing.Point(577, 59);
            this.yellowSignImage.Name = "yellowSignImage";
            this.yellowSignImage.Size = new System.Drawing.Size(48, 48);
            this.yellowSignImage.TabIndex = 12;
            this.yellowSignImage.TabStop = false;
            this.yellowSignImage.Visible = false;
            // 
            // redSignImage
            // 
            this.redSignImage.Image = ((System.Drawing.Image)(resources.GetObject("redSignImage.Image")));
            this.redSignImage.Location = new System.Drawing.Point(485, 58);
            this.redSignImage.Name = "redSignImage";
            this.redSignImage.Size = new System.Drawing.Size(48, 48);
            this.redSignImage.TabIndex = 11;
            this.redSignImage.TabStop = false;
            this.redSignImage.Visible = false;
            // 
            // linkProfiles
            // 
            this.linkProfiles.AutoSize = true;
            this.linkProfiles.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkProfiles.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(204)))));
            this.linkProfiles.Location = new System.Drawing.Point(120, 178);
            this.linkProfiles.Name = "linkProfiles";
            this.linkProfiles.Size = new System.Drawing.Size(0, 15);
            this.linkProfiles.TabIndex = 10;
            this.linkProfiles.VisitedLinkColor = System.Drawing.SystemColors.ControlDark;
            this.linkProfiles.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkProfiles_LinkClicked);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(24, 178);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(49, 15);
            this.label14.TabIndex = 5;
            this.label14.Text = "Profiles:";
            this.label14.BackColor = System.Drawing.Color.Transparent;
            // 
            // labelSafenotes
            // 
            this.labelSafenotes.AutoSize = true;
            this.labelSafenotes.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.labelSafenotes.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(204)))));
            this.labelSafenotes.Location = new System.Drawing.Point(120, 148);
            this.labelSafenotes.Name = "labelSafenotes";
            this.labelSafenotes.Size = new System.Drawing.Size(0, 15);
            this.labelSafenotes.TabIndex = 9;
            this.labelSafenotes.VisitedLinkColor = System.Drawing.SystemColors.ControlDark;
            this.labelSafenotes.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelSafenotes_LinkClicked);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.Location = new System.Drawing.Point(24, 148);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(64, 15);
            this.label9.TabIndex = 4;
            this.label9.Text = "Safe notes:";
            // 
            // labelBookmarks
            // 
            this.labelBookmarks.AutoSize = true;
            this.labelBookmarks.BackColor = System.Drawing.Color.Transparent;
            this.labelBookmarks.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelBookmarks.ForeColor = System.Drawing.Color.Blue;
            this.labelBookmarks.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.labelBookmarks.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(204)))));
            this.labelBookmarks.Location = new System.Drawing.Point(120, 117);
            this.labelBookmarks.Name = "labelBookmarks";
            this.labelBookmarks.Size = new System.Drawing.Size(0, 15);
            this.labelBookmarks.TabIndex = 8;
            this.labelBookmarks.VisitedLinkColor = System.Drawing.SystemColors.ControlDark;
            this.labelBookmarks.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelBookmarks_LinkClicked);
            // 
            // labelTasks
            // 
            this.labelTasks.AutoSize = true;
            this.labelTasks.BackColor = System.Drawing.Color.Transparent;
            this.labelTasks.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelTasks.ForeColor = System.Drawing.Color.Blue;
            this.labelTasks.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.labelTasks.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(204)))));
            this.labelTasks.Location = new System.Drawing.Point(120, 87);
            this.labelTasks.Name = "labelTasks";
            this.labelTasks.Size = new System.Drawing.Size(0, 15);
            this.labelTasks.TabIndex = 7;
            this.labelTasks.VisitedLinkColor = System.Drawing.SystemColors.ControlDark;
            this.labelTasks.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelTasks_LinkClicked);
            // 
            // labelLogins
            // 
            this.labelLogins.AutoSize = true;
            this.labelLogins.BackColor = System.Drawing.Color.Transparent;
            this.labelLogins.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelLogins.ForeColor = System.Drawing.Color.Blue;
            this.labelLogins.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.labelLogins.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(204)))));
            this.labelLogins.Location = new System.Drawing.Point(120, 59);
            this.labelLogins.Name = "labelLogins";
            this.labelLogins.Size = new System.Drawing.Size(0, 15);
            this.labelLogins.TabIndex = 6;
            this.labelLogins.VisitedLinkColor = System.Drawing.SystemColors.ControlDark;
            this.labelLogins.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelLogins_LinkClicked);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(24, 117);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(69, 15);
            this.label1.TabIndex = 3;
            this.label1.Text = "Bookmarks:";
            // 
            // label22
            // 
            this.label22.Location = new System.Drawing.Point(0, 0);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(100, 23);
            this.label22.TabIndex = 0;
            // 
            // customPanelDistinctPass
            // 
            this.customPanelDistinctPass.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.customPanelDistinctPass.BackColor = System.Drawing.Color.White;
            this.customPanelDistinctPass.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.customPanelDistinctPass.Controls.Add(this.linkShowPass);
            this.customPanelDistinctPass.Controls.Add(this.labelSimilarPasswords);
            this.customPanelDistinctPass.Controls.Add(this.lbldistpass);
            this.customPanelDistinctPass.Curvature = 20;
            this.customPanelDistinctPass.CurveMode = BelveMex.CornerCurveMode.None;
            this.customPanelDistinctPass.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.customPanelDistinctPass.Location = new System.Drawing.Point(-13, 709);
            this.customPanelDistinctPass.Name = "customPanelDistinctPass";
            this.customPanelDistinctPass.ShowPriority = BelveMex.Priority.NOT_SHOW;
            this.customPanelDistinctPass.Size = new System.Drawing.Size(689, 85);
            this.customPanelDistinctPass.TabIndex = 6;
            this.customPanelDistinctPass.TitleHeigth = 30;
            this.customPanelDistinctPass.UseTitle = true;
            // 
            // linkShowPass
            // 
            this.linkShowPass.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.linkShowPass.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.linkShowPass.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(204)))));
            this.linkShowPass.Location = new System.Drawing.Point(585, 59);
            this.linkShowPass.Name = "linkShowPass";
            this.linkShowPass.Size = new System.Drawing.Size(88, 24);
            this.linkShowPass.TabIndex = 2;
            this.linkShowPass.TabStop = true;
            this.linkShowPass.Text = "Show";
            this.linkShowPass.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.linkShowPass.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkShowPass_LinkClicked);
            // 
            // labelSimilarPasswords
            // 
            this.labelSimilarPasswords.AutoSize = true;
            this.labelSimilarPasswords.BackColor = System.Drawing.Color.Transparent;
            this.labelSimilarPasswords.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSimilarPasswords.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
            this.labelSimilarPasswords.Location = new System.Drawing.Point(24, 3);
            this.labelSimilarPasswords.Name = "labelSimilarPasswords";
            this.labelSimilarPasswords.Size = new System.Drawing.Size(264, 20);
            this.labelSimilarPasswords.TabIndex = 0;
            this.labelSimilarPasswords.Text = "Same password used for many sites";
            // 
            // lbldistpass
            // 
            this.lbldistpass.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbldistpass.Location = new System.Drawing.Point(24, 45);
            this.lbldistpass.Name = "lbldistpass";
            this.lbldistpass.Size = new System.Drawing.Size(574, 32);
            this.lbldistpass.TabIndex = 1;
            this.lbldistpass.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // customPanelExpLogin
            // 
            this.customPanelExpLogin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.customPanelExpLogin.BackColor = System.Drawing.Color.White;
            this.customPanelExpLogin.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.customPanelExpLogin.Controls.Add(this.linkShowExp);
            this.customPanelExpLogin.Controls.Add(this.labelExpLogin);
            this.customPanelExpLogin.Controls.Add(this.labelExpText);
            this.customPanelExpLogin.Curvature = 20;
            this.customPanelExpLogin.CurveMode = BelveMex.CornerCurveMode.None;
            this.customPanelExpLogin.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.customPanelExpLogin.Location = new System.Drawing.Point(-13, 618);
            this.customPanelExpLogin.Name = "customPanelExpLogin";
            this.customPanelExpLogin.ShowPriority = BelveMex.Priority.NOT_SHOW;
            this.customPanelExpLogin.Size = new System.Drawing.Size(689, 85);
            this.customPanelExpLogin.TabIndex = 5;
            this.customPanelExpLogin.TitleHeigth = 30;
            this.customPanelExpLogin.UseTitle = true;
            // 
            // linkShowExp
            // 
            this.linkShowExp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.linkShowExp.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.linkShowExp.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(204)))));
            this.linkShowExp.Location = new System.Drawing.Point(585, 60);
            this.linkShowExp.Name = "linkShowExp";
            this.linkShowExp.Size = new System.Drawing.Size(88, 24);
            this.linkShowExp.TabIndex = 2;
            this.linkShowExp.TabStop = true;
            this.linkShowExp.Text = "Show";
            this.linkShowExp.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.linkShowExp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkShowExp_LinkClicked);
            // 
            // labelExpLogin
            // 
            this.labelExpLogin.AutoSize = true;
            this.labelExpLogin.BackColor = System.Drawing.Color.Transparent;
            this.labelExpLogin.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelExpLogin.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
            this.labelExpLogin.Location = new System.Drawing.Point(24, 6);
            this.labelExpLogin.Name = "labelExpLogin";
            this.labelExpLogin.Size = new System.Drawing.Size(150, 20);
            this.labelExpLogin.TabIndex = 0;
            this.labelExpLogin.Text = "Password expiration";
            // 
            // labelExpText
            // 
            this.labelExpText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelExpText.Location = new System.Drawing.Point(24, 46);
            this.labelExpText.Name = "labelExpText";
            this.labelExpText.Size = new System.Drawing.Size(513, 32);
            this.labelExpText.TabIndex = 1;
            this.labelExpText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelPwdMan
            // 
            this.panelPwdMan.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelPwdMan.BackColor = System.Drawing.Color.White;
            this.panelPwdMan.BackColor2 = System.Drawing.Color.White;
            this.panelPwdMan.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelPwdMan.Controls.Add(this.linkEnablePwdMan);
            this.panelPwdMan.Controls.Add(this.label5);
            this.panelPwdMan.Controls.Add(this.lblPwdMan);
            this.panelPwdMan.Curvature = 20;
            this.panelPwdMan.CurveMode = BelveMex.CornerCurveMode.None;
            this.panelPwdMan.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.panelPwdMan.Location = new System.Drawing.Point(-13, 296);
            this.panelPwdMan.Name = "panelPwdMan";
            this.panelPwdMan.ShowPriority = BelveMex.Priority.NOT_SHOW;
            this.panelPwdMan.Size = new System.Drawing.Size(689, 85);
            this.panelPwdMan.TabIndex = 3;
            this.panelPwdMan.TitleHeigth = 30;
            this.panelPwdMan.UseTitle = true;
            this.panelPwdMan.Visible = false;
            // 
            // linkEnablePwdMan
            // 
            this.linkEnablePwdMan.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.linkEnablePwdMan.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.linkEnablePwdMan.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(204)))));
            this.linkEnablePwdMan.Location = new System.Drawing.Point(546, 58);
            this.linkEnablePwdMan.Name = "linkEnablePwdMan";
            this.linkEnablePwdMan.Size = new System.Drawing.Size(127, 24);
            this.linkEnablePwdMan.TabIndex = 2;
            this.linkEnablePwdMan.TabStop = true;
            this.linkEnablePwdMan.Text = "Enable";
            this.linkEnablePwdMan.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.linkEnablePwdMan.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkEnable_LinkClicked);
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.Location = new System.Drawing.Point(24, 44);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(537, 32);
            this.label5.TabIndex = 1;
            this.label5.Text = "This is an experimental feature.  Manage logins for all windows applications.";
            // 
            // lblPwdMan
            // 
            this.lblPwdMan.AutoSize = true;
            this.lblPwdMan.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPwdMan.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
            this.lblPwdMan.Location = new System.Drawing.Point(24, 4);
            this.lblPwdMan.Name = "lblPwdMan";
            this.lblPwdMan.Size = new System.Drawing.Size(380, 20);
            this.lblPwdMan.TabIndex = 0;
            this.lblPwdMan.Text = "Enable Password Manager for Windows Applications";
            // 
            // customPanelUpgrade
            // 
            this.customPanelUpgrade.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.customPanelUpgrade.BackColor = System.Drawing.Color.White;
            this.customPanelUpgrade.BackColor2 = System.Drawing.Color.White;
            this.customPanelUpgrade.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.customPanelUpgrade.Controls.Add(this.linkUpgrade);
            this.customPanelUpgrade.Controls.Add(this.label17);
            this.customPanelUpgrade.Controls.Add(this.labelFullVersion);
            this.customPanelUpgrade.Curvature = 20;
            this.customPanelUpgrade.CurveMode = BelveMex.CornerCurveMode.None;
            this.customPanelUpgrade.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.customPanelUpgrade.Location = new System.Drawing.Point(-13, 208);
            this.customPanelUpgrade.Name = "customPanelUpgrade";
            this.customPanelUpgrade.ShowPriority = BelveMex.Priority.NOT_SHOW;
            this.customPanelUpgrade.Size = new System.Drawing.Size(689, 85);
            this.customPanelUpgrade.TabIndex = 2;
            this.customPanelUpgrade.TitleHeigth = 30;
            this.customPanelUpgrade.UseTitle = true;
            this.customPanelUpgrade.Visible = false;
            // 
            // linkUpgrade
            // 
            this.linkUpgrade.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.linkUpgrade.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.linkUpgrade.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(204)))));
            this.linkUpgrade.Location = new System.Drawing.Point(513, 57);
            this.linkUpgrade.Name = "linkUpgrade";
            this.linkUpgrade.Size = new System.Drawing.Size(160, 24);
            this.linkUpgrade.TabIndex = 2;
            this.linkUpgrade.TabStop = true;
            this.linkUpgrade.Text = "Get PRO version";
            this.linkUpgrade.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.linkUpgrade.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkUpgrade_LinkClicked);
            // 
            // label17
            // 
            this.label17.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label17.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label17.Location = new System.Drawing.Point(24, 42);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(514, 32);
            this.label17.TabIndex = 1;
            this.label17.Text = "You are using the free version of Web Replay. Upgrade now to PRO version!";
            this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelFullVersion
            // 
            this.labelFullVersion.AutoSize = true;
            this.labelFullVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelFullVersion.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
            this.labelFullVersion.Location = new System.Drawing.Point(24, 5);
            this.labelFullVersion.Name = "labelFullVersion";
            this.labelFullVersion.Size = new System.Drawing.Size(128, 20);
            this.labelFullVersion.TabIndex = 0;
            this.labelFullVersion.Text = "Get PRO version";
            // 
            // customPanelPassword
            // 
            this.customPanelPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.customPanelPassword.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.customPanelPassword.BackColor2 = System.Drawing.Color.White;
            this.customPanelPassword.BackColor3 = System.Drawing.Color.White;
            this.customPanelPassword.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.customPanelPassword.Controls.Add(this.label11);
            this.customPanelPassword.Controls.Add(this.linkSetPass);
            this.customPanelPassword.Controls.Add(this.lblChangeMP);
            this.customPanelPassword.Controls.Add(this.labelPasswordStrength);
            this.customPanelPassword.Curvature = 8;
            this.customPanelPassword.CurveMode = BelveMex.CornerCurveMode.TopLeft_TopRight;
            this.customPanelPassword.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.customPanelPassword.Location = new System.Drawing.Point(-13, 32);
            this.customPanelPassword.Margin = new System.Windows.Forms.Padding(0);
            this.customPanelPassword.Name = "customPanelPassword";
            this.customPanelPassword.ShowPriority = BelveMex.Priority.NOT_SHOW;
            this.customPanelPassword.Size = new System.Drawing.Size(689, 85);
            this.customPanelPassword.TabIndex = 0;
            this.customPanelPassword.TitleHeigth = 30;
            this.customPanelPassword.UseTitle = true;
            this.customPanelPassword.Visible = false;
            // 
            // label11
            // 
            this.label11.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label11.Location = new System.Drawing.Point(24, 40);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(466, 38);
            this.label11.TabIndex = 1;
            this.label11.Text = "It is recommended to use a stronger password to protect your data.";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // linkSetPass
            // 
            this.linkSetPass.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.linkSetPass.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.linkSetPass.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(204)))));
            this.linkSetPass.Location = new System.Drawing.Point(496, 54);
            this.linkSetPass.Name = "linkSetPass";
            this.linkSetPass.Size = new System.Drawing.Size(177, 24);
            this.linkSetPass.TabIndex = 0;
            this.linkSetPass.TabStop = true;
            this.linkSetPass.Text = "Set master password";
            this.linkSetPass.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.linkSetPass.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSetPass_LinkClicked);
            // 
            // lblChangeMP
            // 
            this.lblChangeMP.AutoSize = true;
            this.lblChangeMP.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblChangeMP.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
            this.lblChangeMP.Location = new System.Drawing.Point(24, 3);
            this.lblChangeMP.Name = "lblChangeMP";
            this.lblChangeMP.Size = new System.Drawing.Size(191, 20);
            this.lblChangeMP.TabIndex = 0;
            this.lblChangeMP.Text = "Change Master Password";
            // 
            // labelPasswordStrength
            // 
            this.labelPasswordStrength.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelPasswordStrength.ForeColor = System.Drawing.Color.White;
            this.labelPasswordStrength.Location = new System.Drawing.Point(435, 8);
            this.labelPasswordStrength.Name = "labelPasswordStrength";
            this.labelPasswordStrength.Size = new System.Drawing.Size(239, 22);
            this.labelPasswordStrength.TabIndex = 2;
            this.labelPasswordStrength.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // customPanelAntiPhishing
            // 
            this.customPanelAntiPhishing.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.customPanelAntiPhishing.BackColor = System.Drawing.Color.White;
            this.customPanelAntiPhishing.BackColor2 = System.Drawing.Color.White;
            this.customPanelAntiPhishing.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.customPanelAntiPhishing.Controls.Add(this.linkEnableAntiPhishing);
            this.customPanelAntiPhishing.Controls.Add(this.lblPhshing);
            this.customPanelAntiPhishing.Controls.Add(this.label13);
            this.customPanelAntiPhishing.Curvature = 20;
            this.customPanelAntiPhishing.CurveMode = BelveMex.CornerCurveMode.None;
            this.customPanelAntiPhishing.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.customPanelAntiPhishing.Location = new System.Drawing.Point(-13, 120);
            this.customPanelAntiPhishing.Name = "customPanelAntiPhishing";
            this.customPanelAntiPhishing.ShowPriority = BelveMex.Priority.NOT_SHOW;
            this.customPanelAntiPhishing.Size = new System.Drawing.Size(689, 85);
            this.customPanelAntiPhishing.TabIndex = 1;
            this.customPanelAntiPhishing.TitleHeigth = 30;
            this.customPanelAntiPhishing.UseTitle = true;
            this.customPanelAntiPhishing.Visible = false;
            // 
            // linkEnableAntiPhishing
            // 
            this.linkEnableAntiPhishing.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.linkEnableAntiPhishing.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.linkEnableAntiPhishing.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(204)))));
            this.linkEnableAntiPhishing.Location = new System.Drawing.Point(554, 57);
            this.linkEnableAntiPhishing.Name = "linkEnableAntiPhishing";
            this.linkEnableAntiPhishing.Size = new System.Drawing.Size(119, 24);
            this.linkEnableAntiPhishing.TabIndex = 2;
            this.linkEnableAntiPhishing.TabStop = true;
            this.linkEnableAntiPhishing.Text = "Enable";
            this.linkEnableAntiPhishing.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.linkEnableAntiPhishing.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkEnableAntiPhishing_LinkClicked);
            // 
            // lblPhshing
            // 
            this.lblPhshing.AutoSize = true;
            this.lblPhshing.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPhshing.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
            this.lblPhshing.Location = new System.Drawing.Point(24, 7);
            this.lblPhshing.Name = "lblPhshing";
            this.lblPhshing.Size = new System.Drawing.Size(102, 20);
            this.lblPhshing.TabIndex = 0;
            this.lblPhshing.Text = "Anti-Phishing";
            // 
            // label13
            // 
            this.label13.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label13.Location = new System.Drawing.Point(24, 41);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(537, 36);
            this.label13.TabIndex = 1;
            this.label13.Text = "Anti-phising is not enabled.  Enable anti-phishing warnings for increased securit" +
                "y.";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // LinkHOME
            // 
            this.AutoScroll = true;
            this.Controls.Add(this.customPanelDistinctPass);
            this.Controls.Add(this.customPanelExpLogin);
            this.Controls.Add(this.panelSetup);
            this.Controls.Add(this.panelPwdMan);
            this.Controls.Add(this.customPanelUpgrade);
            this.Controls.Add(this.customPanelPassword);
            this.Controls.Add(this.customPanelAntiPhishing);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "LinkHOME";
            this.Size = new System.Drawing.Size(719, 798);
            this.Load += new System.EventHandler(this.LinkHOME_Load);
            this.panelSetup.ResumeLayout(false);
            this.panelSetup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.yellowSignImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.redSignImage)).EndInit();
            this.customPanelDistinctPass.ResumeLayout(false);
            this.customPanelDistinctPass.PerformLayout();
            this.customPanelExpLogin.ResumeLayout(false);
            this.customPanelExpLogin.PerformLayout();
            this.panelPwdMan.ResumeLayout(false);
            this.panelPwdMan.PerformLayout();
            this.customPanelUpgrade.ResumeLayout(false);
            this.customPanelUpgrade.PerformLayout();
            this.customPanelPassword.ResumeLayout(false);
            this.customPanelPassword.PerformLayout();
            this.customPanelAntiPhishing.ResumeLayout(false);
            this.customPanelAntiPhishing.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private void AddPanel_AntiPhishing()
        {
            // The priority is NOT_SHOW with no check of any setting, so this entry only takes part
            // in the sort.
            m_panelList.AddPanel(customPanelAntiPhishing, Priority.NOT_SHOW);
        }

        private void AddPanel_Password()
        {
            // Any strength outside the three cases below falls to the default and hides the
            // password notice.
            PASSWORD_STRENGTH passStr = DBStatus.DatabasePasswordStrength;
            
            // Missing and weak passwords rank HEIGHT_PRIORITY and medium ranks MEDIUM_PRIORITY, so
            // a missing or weak password sorts ahead of lower notices.
            switch(passStr)
            {
                // no password has been used
                case PASSWORD_STRENGTH.PS_NON:
                    // With no master password set, the strength label is left empty and drawn
                    // white.
                    labelPasswordStrength.Text = String.Empty;
                    labelPasswordStrength.ForeColor = Color.White;
                    linkSetPass.Text = "Set Master Password";
                    // In this case the title is the strength string alone. The weak and medium
                    // cases put a label in front of it.
                    lblChangeMP.Text = WRTools.GetPasswordStrengthString(passStr);
                    label11.Text = "Set a Master Password to encrypt and protect your sensitive data";
                    m_panelList.AddPanel(customPanelPassword, Priority.HEIGHT_PRIORITY);
                    break;

                case PASSWORD_STRENGTH.PS_WEAK:
                    labelPasswordStrength.Text = String.Empty;
                    // The weak case keeps the designer's body text in label11 and only changes the
                    // title and the link text.
                    lblChangeMP.Text = String.Format("Master Password Strength: {0}", WRTools.GetPasswordStrengthString(passStr));
                    labelPasswordStrength.ForeColor = Color.Black;
                    linkSetPass.Text = "Change Master Password";

                    m_panelList.AddPanel(customPanelPassword, Priority.HEIGHT_PRIORITY);
                    break;

                case PASSWORD_STRENGTH.PS_MEDIUM:
                    labelPasswordStrength.Text = String.Empty;
                    // This title reads "Password Strength", not the "Master Password Strength"
                    // used for a weak password.
                    lblChangeMP.Text = String.Format("Password Strength: {0}", WRTools.GetPasswordStrengthString(passStr));
                    labelPasswordStrength.ForeColor = Color.Black;
                    linkSetPass.Text = "Change Master Password";

                    m_panelList.AddPanel(customPanelPassword, Priority.MEDIUM_PRIORITY);
                    break;

                default:
                    // The panel is still added, so every notice panel has an entry in the list
                    // whatever its state.
                    m_panelList.AddPanel(customPanelPassword, Priority.NOT_SHOW);
                    break;
            }
        }

        private void AddPanel_UpgradeTryal()
        {
            bool bTrial = WRTools.IsDemoVRS();
            // A true result puts the upgrade notice at MEDIUM_PRIORITY. Otherwise it is hidden.
            m_panelList.AddPanel(customPanelUpgrade, bTrial ? Priority.MEDIUM_PRIORITY : Priority.NOT_SHOW);
        }

        private void AddPanel_ExpirationDate()
        {
            // The first count uses 0 and the second uses 7, matching the "expired" and "within one
            // week" texts below.
            int iExp1 = DBStaticMbr.dbinterface.CountExpLogin(0);
            // Each count comes from a separate database call. Both are read before any text is
            // built.
            int iExp2 = DBStaticMbr.dbinterface.CountExpLogin(7);
            // When both counts are zero the method returns early and leaves labelExpText
            // untouched.
            if (iExp1 == 0 && iExp2 == 0)
            {
                m_panelList.AddPanel(customPanelExpLogin, Priority.NOT_SHOW);
                return;
            }

            // Example: with 2 expired and 1 due within the week, the label reads "2 logins have
            // expired. 1 login expires in less than one week." With 0 expired and 3 due, only the
            // one-week text is appended to the label's earlier text.
            if (iExp1 == 1)
                labelExpText.Text = "1 login has expired.";
            else if( iExp1 > 0 )
                labelExpText.Text = String.Format("{0} logins have expired.", iExp1);

            // The one-week text is appended to whatever the expired text left in the label.
            if (iExp1 > 0 && iExp2 > 0)
                labelExpText.Text += " ";
            if (iExp2 == 1)
                labelExpText.Text += "1 login expires in less than one week.";
            else if( iExp2 > 0 )
                labelExpText.Text += String.Format("{0} logins will expire in less than one week.", iExp2);

            // Any expired login raises the notice to HEIGHT_PRIORITY. Logins that only expire
            // within the week give MEDIUM_PRIORITY.
            if( iExp1 > 0 )
                m_panelList.AddPanel(customPanelExpLogin, Priority.HEIGHT_PRIORITY);
            else
                m_panelList.AddPanel(customPanelExpLogin, Priority.MEDIUM_PRIORITY);
        }

        private void AddPanel_DistinctPass()
        {
            int iTotal = DBStaticMbr.dbinterface.GetLoginCount();
            // Both totals are read at construction time and are not refreshed unless the page is
            // requested again.
            int iDistinctTotal = DBStaticMbr.dbinterface.GetDistinctPassCount();

            /// if using same password often
            if (((float)iTotal / (float)iDistinctTotal) > 2.0)
            {
                // Example: 10 logins with 4 distinct passwords gives 2.5, so this text is shown. 8
                // logins with 4 gives exactly 2.0, which fails the strict test. The division is in
                // float, so a zero distinct count does not throw: 0/0 gives NaN, which fails the
                // test, while a positive total over zero gives infinity, which passes.
                lbldistpass.Text = String.Format("You have {0} logins and {1} distinct passwords.", iTotal, iDistinctTotal);
                m_panelList.AddPanel(customPanelDistinctPass, Priority.MEDIUM_PRIORITY);
                return;
            }

            m_panelList.AddPanel(customPanelDistinctPass, Priority.NOT_SHOW);
        }

        private void AddPanel_PWDMAN()
        {
            // This panel is registered as NOT_SHOW unconditionally, like the anti-phishing one, so
            // its Enable link is reachable only if the panel is shown some other way.
            m_panelList.AddPanel(panelPwdMan, Priority.NOT_SHOW);
        }
        private void InitPanelList()
        {
            // The order of these calls sets the order of entries before sorting. Whether the sort
            // keeps that order for equal priorities depends on WPanelList.
            AddPanel_Password();

            AddPanel_AntiPhishing();
            
            AddPanel_PWDMAN();

            AddPanel_UpgradeTryal();
            
            AddPanel_ExpirationDate();

            AddPanel_DistinctPass();

            // Sorting must come after every panel has been added with its priority. ShowPanels
            // depends on this order.
            m_panelList.Sort();
        }

        private void ShowPanels()
        {
            // Count covers every registered entry, hidden ones included. The break below is what
            // keeps hidden entries from being placed.
            for (int n = 0; n < m_panelList.Count; ++n)
            {
                // The loop stops at the first panel IsVisible rejects, so no panel after it is
                // placed or shown. This relies on the Sort in InitPanelList putting every shown
                // panel ahead of the NOT_SHOW ones.
                if (!m_panelList.IsVisible(n)) break;

                /// set curvature
                m_panelList[n].CurveMode = CornerCurveMode.None;
                // Only the first shown panel gets rounded top corners. The assignment above has
                // already cleared any mode left from the designer.
                if (n == 0)
                {
                    m_panelList[n].CurveMode = CornerCurveMode.TopLeft_TopRight;
                    m_panelList[n].Curvature = 8;
                }
                
                // The last shown panel gets rounded bottom corners. It is either the last entry or
                // the one before a hidden entry. A single shown panel keeps its top corners from
                // the step above and so ends up rounded on all four, with curvature 8.
                if (n == (m_panelList.Count-1) || m_panelList.IsVisible(n + 1) == false)
                {
                    m_panelList[n].CurveMode |= CornerCurveMode.BottomLeft | CornerCurveMode.BottomRight;
                    m_panelList[n].Curvature = 8;
                }
                else if (n > 0)
                {
                    // Middle panels replace the mode with All at the smaller curvature 2. The
                    // first panel never reaches this branch because of the n > 0 test.
                    m_panelList[n].CurveMode = CornerCurveMode.All;
                    m_panelList[n].Curvature = 2;
                }

                
                /// set location
                m_panelList[n].Location = new Point(m_iLEFT, m_iTOP);
                // Visible is set only here. Panels that are not reached keep whatever visibility
                // the designer gave them.
                m_panelList[n].Visible = true;

                // The panels stack with a 6 pixel gap. With the designer height of 85 and a start
                // of 16, they land at 16, 107, 198 and so on.
                m_iTOP += (m_panelList[n].Height + 6);
            }


            // The counts panel always sits just below the last shown notice. With no notices shown
            // it takes the starting top of 16.
            panelSetup.Location = new Point(m_iLEFT, m_iTOP);
            // panelSetup is moved and shown on every call to ShowPanels, after the notice loop has
            // advanced m_iTOP.
            panelSetup.Visible = true;
        }


        /// <summary>
        /// The counts are written into the link texts only here, so they reflect the database at
        /// load time. A new count needs the page to be loaded again.
        /// </summary>
        private void LinkHOME_Load(object sender, EventArgs e)
        {
            // The counts are read on Load, while the notices were ranked in the constructor. The
            // two can reflect different moments.
            int iCount = -1;

            /// get count of logins
            iCount = DBStaticMbr.dbinterface.GetLoginCount();
            // The whole text is the link. The designer gives no LinkArea, so a click anywhere on
            // it raises LinkClicked.
            labelLogins.Text = String.Format("{0} logins stored. Manage logins.", iCount);


            /// get count of web-macros
            iCount = DBStaticMbr.dbinterface.GetTaskCount();
            // Each count overwrites iCount, so the initial -1 is never displayed.
            labelTasks.Text = String.Format("{0} web macros stored. Manage web macros.", iCount);

            /// get count of bookmarks
            iCount = DBStaticMbr.dbinterface.GetBookmarkCount();
            labelBookmarks.Text = String.Format("{0} bookmarks stored. Manage bookmarks.", iCount);

            /// get count of safe-notes
            iCount = DBStaticMbr.dbinterface.GetSafenotesCount();
            labelSafenotes.Text = String.Format("{0} safe notes stored. Manage safe notes.", iCount);

            /// get count of profiles
            iCount =DBStaticMbr.dbinterface.GetProfilesCount();
            // This count is formatted the same way as the others, with the number leading the
            // text.
            linkProfiles.Text = String.Format("{0} profiles stored. Manage profiles.", iCount);
        }

        private void labelTasks_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // Each count link has its own handler, and each handler makes exactly one page request
            // through its OnLoad method.
            OnLoadTasks();
        }

        private void labelLogins_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            OnLoadLogins();
        }
        private void labelBookmarks_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            OnLoadBookmarks();
        }
        private void labelSafenotes_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            OnLoadSafeNotes();
        }
        private void linkProfiles_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            OnLoadProfiles();
        }

        

        /// <summary>
        /// Enabling clears three separate switches under the same registry key, each set to 0.
        /// </summary>
        private void linkEnable_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // The && operator stops at the first registry write that fails, so later values are
            // left unchanged. The agent is notified only when all three writes succeed.
            bool bStatus = 
                WRTools.SetRegistryValue(WRTools.Obvelin, "DisableWin32PwdMan", 0) && 
                WRTools.SetRegistryValue(WRTools.Obvelin, "DisableWin32AutoFill", 0) && 
                WRTools.SetRegistryValue(WRTools.Obvelin, "DisableWin32FillLogin", 0);

            // Updating the agent is skipped when any write failed. The reload below still runs.
            if (bStatus)
            {
                /// notify the agent
                WRCommunication.WRComm.UpdatePwdManState();
            }

            // The page is reloaded whether or not the writes succeeded, so the notices are ranked
            // again from the current state.
            OnReloadControl();
        }

        private void linkEnableAntiPhishing_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // The result of the registry write is not checked. The reload happens either way.
            WRTools.SetRegistryValue(WRTools.Obvelin, "PhishingWarnings", 1);
            // The value is set to 1 here, while the password manager switches are cleared to 0.
            OnReloadControl();
        }

        private void linkUpgrade_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // Only this link leaves the application. It opens a web page through LinkExecute and
            // does not reload the control or make a page request.
            WRTools.LinkExecute("http://www.vendor.example/webreplay/buy.html");
        }

        private void linkSetPass_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // The same handler serves the set, change and weak cases of the password notice. The
            // page request is the same whatever linkSetPass reads.
            OnLoadChangePassword();
        }

        private void linkShowExp_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // This opens the list of expiring logins. It does not change the expiration counts
            // shown in the notice.
            OnLoadLoginsExp();
        }

        private void linkShowPass_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // This opens the page of logins that share passwords, which the distinct-password
            // notice above links to.
            OnLoadLoginsPass();
        }


	}
}
