/*
 * Edits one stored login record in a dialog: its name, tags, expiry date, icon, user names,
 * passwords and note. The caller builds the form with a login ID, fills it through
 * InitDialogFromLoginID, which uses the property setters, SetUsers and SetPasswords, and then
 * shows it. Load then hides empty rows, builds the tag menu, clears every change flag and wires
 * the Save button. Each edit handler sets its own m_f…Changed flag and enables Save. Applay_Click
 * writes only the flagged parts inside one database transaction, then refreshes the caller,
 * closes, and may notify the service.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.IO;

using EldaFen;
using WRCommunication;


namespace BelveMex
{
	public class FormLoginProperties : BelveMex.CustomDialog
	{
		#region Member variables
		/// <summary>
		/// Created by SetPasswords. GetPasswords, txtPassword_TextChanged and
		/// btnChangePassword_Click all call through it, so SetPasswords has to run before any of
		/// them.
		/// </summary>
		private FormChangeLoginPassword m_ChangePasswordForm = null;
		/// <summary>
		/// Created only when SetUsers gets a non-null string. With no users the user box stays
		/// empty, so InitPanelList hides the row and its Change button.
		/// </summary>
		private FormChangeUser	m_ChangeUserForm = null;
		private UsrCtrlPwdStr pwdstr;

		bool m_PassNotChanged = false;
		private string m_OldPass1;
		private string m_OldPass2;
		/// <summary>
		/// Plain text shown in the password box while Show is checked, with both passwords joined
		/// by ", " in SetPasswords.
		/// </summary>
		private string m_PasswordText;
		private ContextMenu contextMenuCateg;
		/// <summary>
		/// One flag per editable part. Handlers set them, Load clears them, and Applay_Click reads
		/// them to decide which writes happen.
		/// </summary>
		private bool m_fCategChanged;
		private bool m_fLoginChanged;
		private bool m_fNoteChanged;
		private bool m_fDateChanged;
		private bool m_fIconChanged;
		private bool m_fUserChanged;
		private bool m_fPassChanged;
		private string m_szIconPath = string.Empty;
		/// <summary>
		/// True while an expiry date is in effect. When false, Save writes a null ExpirationDate.
		/// </summary>
		private bool m_fSetDate;
		/// <summary>
		/// Key for every database call here and for the EditDlgMgr entry removed on close.
		/// </summary>
		private int m_nLoginID;
		/// <summary>
		/// Called with the login ID after a successful commit, if set.
		/// </summary>
		private BelveMex.CALLBACK m_RefreshLogins;
		/// <summary>
		/// Every known tag name, kept in the same order as the items in contextMenuCateg. The
		/// rollback in Applay_Click removes from both by the same index, so the two must stay
		/// aligned.
		/// </summary>
		private ArrayList m_arrAllCateg = new ArrayList();
		private string m_IconFolder = string.Empty;
		#endregion

		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.TextBox txtNote;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBoxSite;
		private System.Windows.Forms.Label lblAddress;
		private System.Windows.Forms.Label label;
		private System.Windows.Forms.TextBox textLoginName;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxCateg;
		private System.Windows.Forms.Button btnAddCategory;
		private System.Windows.Forms.Button btnSetReset;
		private System.Windows.Forms.DateTimePicker dateTimePicker;
		private System.Windows.Forms.Label labelDateNotSet;
		private System.Windows.Forms.Button btnChangeIcon;
		private System.Windows.Forms.TableLayoutPanel tlpLogins;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.TableLayoutPanel tlpInnerLogin;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.TextBox txtUserName;
		private System.Windows.Forms.Button btnChangeUser;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.CheckBox chkbShow;
		private System.Windows.Forms.Button btnChangePassword;
		private System.Windows.Forms.Button btnHistory;
		private System.Windows.Forms.Label lblUserName;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Stores the ID only; no record is read here. InitDialogFromLoginID or the public setters
		/// must fill the controls before the dialog is shown.
		/// </summary>
		public FormLoginProperties( int nLoginID )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			m_nLoginID = nLoginID;

			SetIconFolder();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Designer layout. MakeUserInvisible and InitPanelList collapse rows by index, so they
		/// depend on the rows set here: row 3 holds the user name, row 4 the password and row 5 the
		/// strength meter and History button.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormLoginProperties));
			this.contextMenuCateg = new System.Windows.Forms.ContextMenu();
			this.label3 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.txtNote = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.textBoxSite = new System.Windows.Forms.TextBox();
			this.lblAddress = new System.Windows.Forms.Label();
			this.label = new System.Windows.Forms.Label();
			this.textLoginName = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxCateg = new System.Windows.Forms.TextBox();
			this.btnAddCategory = new System.Windows.Forms.Button();
			this.btnSetReset = new System.Windows.Forms.Button();
			this.dateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.labelDateNotSet = new System.Windows.Forms.Label();
			this.btnChangeIcon = new System.Windows.Forms.Button();
			this.tlpLogins = new System.Windows.Forms.TableLayoutPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.tlpInnerLogin = new System.Windows.Forms.TableLayoutPanel();
			this.pwdstr = new BelveMex.UsrCtrlPwdStr();
			this.label4 = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.txtUserName = new System.Windows.Forms.TextBox();
			this.panel3 = new System.Windows.Forms.Panel();
			this.btnChangeUser = new System.Windows.Forms.Button();
			this.chkbShow = new System.Windows.Forms.CheckBox();
			this.btnChangePassword = new System.Windows.Forms.Button();
			this.btnHistory = new System.Windows.Forms.Button();
			this.lblUserName = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.panelBackground.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.tlpLogins.SuspendLayout();
			this.panel2.SuspendLayout();
			this.tlpInnerLogin.SuspendLayout();
			this.panel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBackground
			// 
			this.panelBackground.Controls.Add(this.tlpLogins);
			this.panelBackground.Size = new System.Drawing.Size(598, 412);
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.label3.Location = new System.Drawing.Point(57, 3);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(491, 47);
			this.label3.TabIndex = 0;
			this.label3.Text = "Login name is shown when you choose to manually fill login forms.";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(3, 3);
			this.pictureBox1.Margin = new System.Windows.Forms.Padding(0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(48, 48);
			this.pictureBox1.TabIndex = 48;
			this.pictureBox1.TabStop = false;
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			if (this.imageList.Images.Count > 0) // no image data in the .resx: the list stays empty
			this.imageList.Images.SetKeyName(0, "");
			// 
			// txtNote
			// 
			this.txtNote.AcceptsReturn = true;
			this.txtNote.AcceptsTab = true;
			this.tlpInnerLogin.SetColumnSpan(this.txtNote, 4);
			this.txtNote.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtNote.Location = new System.Drawing.Point(66, 199);
			this.txtNote.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this.txtNote.Multiline = true;
			this.txtNote.Name = "txtNote";
			this.txtNote.Size = new System.Drawing.Size(482, 139);
			this.txtNote.TabIndex = 12;
			this.txtNote.TextChanged += new System.EventHandler(this.txtNote_TextChanged);
			this.txtNote.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtNote_KeyPress);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Location = new System.Drawing.Point(3, 199);
			this.label2.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(33, 15);
			this.label2.TabIndex = 7;
			this.label2.Text = "N&ote";
			// 
			// textBoxSite
			// 
			this.textBoxSite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.tlpInnerLogin.SetColumnSpan(this.textBoxSite, 4);
			this.textBoxSite.Location = new System.Drawing.Point(66, 170);
			this.textBoxSite.Margin = new System.Windows.Forms.Padding(0);
			this.textBoxSite.Name = "textBoxSite";
			this.textBoxSite.ReadOnly = true;
			this.textBoxSite.Size = new System.Drawing.Size(482, 23);
			this.textBoxSite.TabIndex = 11;
			// 
			// lblAddress
			// 
			this.lblAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
			this.lblAddress.AutoSize = true;
			this.lblAddress.BackColor = System.Drawing.Color.Transparent;
			this.lblAddress.Location = new System.Drawing.Point(3, 174);
			this.lblAddress.Name = "lblAddress";
			this.lblAddress.Size = new System.Drawing.Size(49, 15);
			this.lblAddress.TabIndex = 41;
			this.lblAddress.Text = "Address";
			// 
			// label
			// 
			this.label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
			this.label.AutoSize = true;
			this.label.BackColor = System.Drawing.Color.Transparent;
			this.label.Location = new System.Drawing.Point(3, 62);
			this.label.Name = "label";
			this.label.Size = new System.Drawing.Size(59, 15);
			this.label.TabIndex = 4;
			this.label.Text = "&Expiration";
			// 
			// textLoginName
			// 
			this.textLoginName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.tlpInnerLogin.SetColumnSpan(this.textLoginName, 3);
			this.textLoginName.Location = new System.Drawing.Point(66, 2);
			this.textLoginName.Margin = new System.Windows.Forms.Padding(0);
			this.textLoginName.Name = "textLoginName";
			this.textLoginName.Size = new System.Drawing.Size(458, 23);
			this.textLoginName.TabIndex = 0;
			this.textLoginName.TextChanged += new System.EventHandler(this.textLogin_TextChanged);
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Location = new System.Drawing.Point(3, 28);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(60, 28);
			this.label1.TabIndex = 2;
			this.label1.Text = "&Tags";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBoxCateg
			// 
			this.textBoxCateg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.tlpInnerLogin.SetColumnSpan(this.textBoxCateg, 3);
			this.textBoxCateg.Location = new System.Drawing.Point(66, 30);
			this.textBoxCateg.Margin = new System.Windows.Forms.Padding(0);
			this.textBoxCateg.Name = "textBoxCateg";
			this.textBoxCateg.Size = new System.Drawing.Size(458, 23);
			this.textBoxCateg.TabIndex = 1;
			this.textBoxCateg.TextChanged += new System.EventHandler(this.textBoxCateg_TextChanged);
			this.textBoxCateg.Leave += new System.EventHandler(this.textBoxCateg_Leave);
			// 
			// btnAddCategory
			// 
			this.btnAddCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.btnAddCategory.BackColor = System.Drawing.Color.Transparent;
			this.btnAddCategory.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAddCategory.BackgroundImage")));
			this.btnAddCategory.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.btnAddCategory.ForeColor = System.Drawing.Color.White;
			this.btnAddCategory.Location = new System.Drawing.Point(524, 30);
			this.btnAddCategory.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
			this.btnAddCategory.Name = "btnAddCategory";
			this.btnAddCategory.Size = new System.Drawing.Size(24, 24);
			this.btnAddCategory.TabIndex = 2;
			this.btnAddCategory.TabStop = false;
			this.btnAddCategory.UseVisualStyleBackColor = false;
			this.btnAddCategory.Click += new System.EventHandler(this.btnAddCategory_Click);
			// 
			// btnSetReset
			// 
			this.btnSetReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSetReset.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnSetReset.BackColor = System.Drawing.Color.White;
			this.tlpInnerLogin.SetColumnSpan(this.btnSetReset, 2);
			this.btnSetReset.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnSetReset.Location = new System.Drawing.Point(478, 58);
			this.btnSetReset.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
			this.btnSetReset.Name = "btnSetReset";
			this.btnSetReset.Size = new System.Drawing.Size(70, 24);
			this.btnSetReset.TabIndex = 3;
			this.btnSetReset.Text = "Change";
			this.btnSetReset.UseVisualStyleBackColor = false;
			this.btnSetReset.Click += new System.EventHandler(this.btnSetReset_Click);
			// 
			// dateTimePicker
			// 
			this.dateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.dateTimePicker.Location = new System.Drawing.Point(0, -2);
			this.dateTimePicker.Margin = new System.Windows.Forms.Padding(0);
			this.dateTimePicker.Name = "dateTimePicker";
			this.dateTimePicker.Size = new System.Drawing.Size(415, 23);
			this.dateTimePicker.TabIndex = 0;
			this.dateTimePicker.ValueChanged += new System.EventHandler(this.dateTimePicker_ValueChanged);
			// 
			// labelDateNotSet
			// 
			this.labelDateNotSet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
			this.labelDateNotSet.AutoSize = true;
			this.labelDateNotSet.Location = new System.Drawing.Point(3, 1);
			this.labelDateNotSet.Name = "labelDateNotSet";
			this.labelDateNotSet.Size = new System.Drawing.Size(175, 15);
			this.labelDateNotSet.TabIndex = 9;
			this.labelDateNotSet.Text = "No expiration date has been set.";
			// 
			// btnChangeIcon
			// 
			this.btnChangeIcon.AutoSize = true;
			this.btnChangeIcon.BackColor = System.Drawing.Color.Transparent;
			this.btnChangeIcon.ForeColor = System.Drawing.Color.Transparent;
			this.btnChangeIcon.ImageList = this.imageList;
			this.btnChangeIcon.Location = new System.Drawing.Point(524, 1);
			this.btnChangeIcon.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
			this.btnChangeIcon.Name = "btnChangeIcon";
			this.btnChangeIcon.Size = new System.Drawing.Size(24, 24);
			this.btnChangeIcon.TabIndex = 1;
			this.btnChangeIcon.UseVisualStyleBackColor = false;
			this.btnChangeIcon.Click += new System.EventHandler(this.btnChangeIcon_Click);
			// 
			// tlpLogins
			// 
			this.tlpLogins.ColumnCount = 3;
			this.tlpLogins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 21F));
			this.tlpLogins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpLogins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
			this.tlpLogins.Controls.Add(this.panel1, 1, 0);
			this.tlpLogins.Controls.Add(this.panel2, 1, 1);
			this.tlpLogins.Controls.Add(this.tlpInnerLogin, 1, 2);
			this.tlpLogins.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpLogins.Location = new System.Drawing.Point(0, 0);
			this.tlpLogins.Name = "tlpLogins";
			this.tlpLogins.RowCount = 3;
			this.tlpLogins.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
			this.tlpLogins.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 59F));
			this.tlpLogins.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpLogins.Size = new System.Drawing.Size(598, 412);
			this.tlpLogins.TabIndex = 0;
			// 
			// panel1
			// 
			this.panel1.AutoSize = true;
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(24, 3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(548, 1);
			this.panel1.TabIndex = 0;
			// 
			// panel2
			// 
			this.panel2.AutoSize = true;
			this.panel2.Controls.Add(this.pictureBox1);
			this.panel2.Controls.Add(this.label3);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(24, 9);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(548, 53);
			this.panel2.TabIndex = 1;
			// 
			// tlpInnerLogin
			// 
			this.tlpInnerLogin.ColumnCount = 5;
			this.tlpInnerLogin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpInnerLogin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpInnerLogin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 73F));
			this.tlpInnerLogin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 46F));
			this.tlpInnerLogin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this.tlpInnerLogin.Controls.Add(this.btnChangeIcon, 4, 0);
			this.tlpInnerLogin.Controls.Add(this.pwdstr, 1, 5);
			this.tlpInnerLogin.Controls.Add(this.label4, 0, 0);
			this.tlpInnerLogin.Controls.Add(this.txtNote, 1, 7);
			this.tlpInnerLogin.Controls.Add(this.textBoxSite, 1, 6);
			this.tlpInnerLogin.Controls.Add(this.label2, 0, 7);
			this.tlpInnerLogin.Controls.Add(this.lblAddress, 0, 6);
			this.tlpInnerLogin.Controls.Add(this.txtPassword, 1, 4);
			this.tlpInnerLogin.Controls.Add(this.txtUserName, 1, 3);
			this.tlpInnerLogin.Controls.Add(this.label1, 0, 1);
			this.tlpInnerLogin.Controls.Add(this.label, 0, 2);
			this.tlpInnerLogin.Controls.Add(this.textLoginName, 1, 0);
			this.tlpInnerLogin.Controls.Add(this.textBoxCateg, 1, 1);
			this.tlpInnerLogin.Controls.Add(this.panel3, 1, 2);
			this.tlpInnerLogin.Controls.Add(this.btnAddCategory, 4, 1);
			this.tlpInnerLogin.Controls.Add(this.btnSetReset, 3, 2);
			this.tlpInnerLogin.Controls.Add(this.btnChangeUser, 3, 3);
			this.tlpInnerLogin.Controls.Add(this.chkbShow, 2, 4);
			this.tlpInnerLogin.Controls.Add(this.btnChangePassword, 3, 4);
			this.tlpInnerLogin.Controls.Add(this.btnHistory, 3, 5);
			this.tlpInnerLogin.Controls.Add(this.lblUserName, 0, 3);
			this.tlpInnerLogin.Controls.Add(this.label5, 0, 4);
			this.tlpInnerLogin.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpInnerLogin.Location = new System.Drawing.Point(24, 68);
			this.tlpInnerLogin.Name = "tlpInnerLogin";
			this.tlpInnerLogin.RowCount = 8;
			this.tlpInnerLogin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this.tlpInnerLogin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this.tlpInnerLogin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this.tlpInnerLogin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this.tlpInnerLogin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this.tlpInnerLogin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this.tlpInnerLogin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this.tlpInnerLogin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpInnerLogin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tlpInnerLogin.Size = new System.Drawing.Size(548, 341);
			this.tlpInnerLogin.TabIndex = 0;
			// 
			// pwdstr
			// 
			this.pwdstr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
			this.pwdstr.Location = new System.Drawing.Point(66, 143);
			this.pwdstr.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			this.pwdstr.Name = "pwdstr";
			this.pwdstr.Size = new System.Drawing.Size(317, 22);
			this.pwdstr.TabIndex = 9;
			// 
			// label4
			// 
			this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(3, 0);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(60, 28);
			this.label4.TabIndex = 0;
			this.label4.Text = "&Name";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtPassword
			// 
			this.txtPassword.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.txtPassword.Location = new System.Drawing.Point(66, 114);
			this.txtPassword.Margin = new System.Windows.Forms.Padding(0);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.ReadOnly = true;
			this.txtPassword.Size = new System.Drawing.Size(339, 23);
			this.txtPassword.TabIndex = 6;
			this.txtPassword.Text = "********";
			this.txtPassword.TextChanged += new System.EventHandler(this.txtPassword_TextChanged);
			// 
			// txtUserName
			// 
			this.txtUserName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.txtUserName.Location = new System.Drawing.Point(66, 86);
			this.txtUserName.Margin = new System.Windows.Forms.Padding(0);
			this.txtUserName.Name = "txtUserName";
			this.txtUserName.ReadOnly = true;
			this.txtUserName.Size = new System.Drawing.Size(339, 23);
			this.txtUserName.TabIndex = 4;
			this.txtUserName.TextChanged += new System.EventHandler(this.txtUserName_TextChanged);
			// 
			// panel3
			// 
			this.panel3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.panel3.AutoSize = true;
			this.tlpInnerLogin.SetColumnSpan(this.panel3, 2);
			this.panel3.Controls.Add(this.labelDateNotSet);
			this.panel3.Controls.Add(this.dateTimePicker);
			this.panel3.Location = new System.Drawing.Point(66, 59);
			this.panel3.Margin = new System.Windows.Forms.Padding(0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(412, 21);
			this.panel3.TabIndex = 5;
			// 
			// btnChangeUser
			// 
			this.btnChangeUser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.tlpInnerLogin.SetColumnSpan(this.btnChangeUser, 2);
			this.btnChangeUser.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnChangeUser.Location = new System.Drawing.Point(478, 86);
			this.btnChangeUser.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
			this.btnChangeUser.Name = "btnChangeUser";
			this.btnChangeUser.Size = new System.Drawing.Size(70, 24);
			this.btnChangeUser.TabIndex = 5;
			this.btnChangeUser.Text = "Change";
			this.btnChangeUser.UseVisualStyleBackColor = true;
			this.btnChangeUser.Click += new System.EventHandler(this.btnChangeUser_Click);
			// 
			// chkbShow
			// 
			this.chkbShow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
			this.chkbShow.AutoSize = true;
			this.chkbShow.Location = new System.Drawing.Point(408, 116);
			this.chkbShow.Margin = new System.Windows.Forms.Padding(3, 4, 0, 4);
			this.chkbShow.Name = "chkbShow";
			this.chkbShow.Size = new System.Drawing.Size(55, 19);
			this.chkbShow.TabIndex = 7;
			this.chkbShow.Text = "Show";
			this.chkbShow.UseVisualStyleBackColor = true;
			this.chkbShow.CheckedChanged += new System.EventHandler(this.chkbShow_CheckedChanged);
			// 
			// btnChangePassword
			// 
			this.btnChangePassword.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.tlpInnerLogin.SetColumnSpan(this.btnChangePassword, 2);
			this.btnChangePassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnChangePassword.Location = new System.Drawing.Point(478, 114);
			this.btnChangePassword.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
			this.btnChangePassword.Name = "btnChangePassword";
			this.btnChangePassword.Size = new System.Drawing.Size(70, 24);
			this.btnChangePassword.TabIndex = 8;
			this.btnChangePassword.Text = "Change";
			this.btnChangePassword.UseVisualStyleBackColor = true;
			this.btnChangePassword.Click += new System.EventHandler(this.btnChangePassword_Click);
			// 
			// btnHistory
			// 
			this.btnHistory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.tlpInnerLogin.SetColumnSpan(this.btnHistory, 2);
			this.btnHistory.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnHistory.Location = new System.Drawing.Point(478, 142);
			this.btnHistory.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
			this.btnHistory.Name = "btnHistory";
			this.btnHistory.Size = new System.Drawing.Size(70, 24);
			this.btnHistory.TabIndex = 10;
			this.btnHistory.Text = "History";
			this.btnHistory.UseVisualStyleBackColor = true;
			this.btnHistory.Click += new System.EventHandler(this.btnHistory_Click);
			// 
			// lblUserName
			// 
			this.lblUserName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
			this.lblUserName.AutoSize = true;
			this.lblUserName.BackColor = System.Drawing.Color.Transparent;
			this.lblUserName.Location = new System.Drawing.Point(3, 90);
			this.lblUserName.Name = "lblUserName";
			this.lblUserName.Size = new System.Drawing.Size(60, 15);
			this.lblUserName.TabIndex = 4;
			this.lblUserName.Text = "&Username";
			// 
			// label5
			// 
			this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
			this.label5.AutoSize = true;
			this.label5.BackColor = System.Drawing.Color.Transparent;
			this.label5.Location = new System.Drawing.Point(3, 118);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(57, 15);
			this.label5.TabIndex = 4;
			this.label5.Text = "&Password";
			// 
			// FormLoginProperties
			// 
			this.ClientSize = new System.Drawing.Size(598, 459);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FormLoginProperties";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Login properties";
			this.Load += new System.EventHandler(this.FormLoginProperties_Load);
			this.Closed += new System.EventHandler(this.FormLoginProperties_Closed);
			this.panelBackground.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.tlpLogins.ResumeLayout(false);
			this.tlpLogins.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.tlpInnerLogin.ResumeLayout(false);
			this.tlpInnerLogin.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		#region Access methods
		/// <summary>
		/// Raw user box text, which may hold two names separated by a comma. Applay_Click splits
		/// it.
		/// </summary>
		private string UserNames
		{
			get { return txtUserName.Text; }
		}

		/// <summary>
		/// Reads the current password pair from the change-password dialog, not from the text box.
		/// </summary>
		public void GetPasswords(out string szPass1, out string szPass2)
		{
			m_ChangePasswordForm.GetPasswords(out szPass1, out szPass2);
		}

		/// <summary>
		/// Returns the pair last passed to SetPasswords, that is, the values as loaded.
		/// </summary>
		public void GetOldPasswords(out string szPass1, out string szPass2)
		{
			szPass1 = m_OldPass1;
			szPass2 = m_OldPass2;
		}
		#endregion // Access methods

		/// <summary>
		/// Save handler. It checks that tags are present, finds the single linked task if there is
		/// one, then does the icon, tag, password-history and header writes and one UPDATE of the
		/// logins row, all in one transaction. Any failure jumps to endSave.
		/// </summary>
		private void Applay_Click(object sender, System.EventArgs e)
		{
			// Only an empty box is refused here. Text such as " , " passes, but then yields no
			// tags.
			if(textBoxCateg.Text.Length == 0) 
			{
				ControlPanelMessage.ShowErrorDialog("You must enter a tag.");
				return;
			}

			// Check if this login is used with more than one site
			int nUsedSites = DBStaticMbr.dbinterface.GetNumberOfDefaultTasks(m_nLoginID);
			// Stays -1 when the login has no linked task (0 sites) or several (more than 1 site).
			// Each task-side write below is skipped while it is -1, so only a single linked task
			// follows the login's changes.
			int nDefaultTaskID = -1;
			if(1 == nUsedSites)
			{
				// We have one site that login is used with, and we get the taskID
				nDefaultTaskID = DBStaticMbr.dbinterface.GetFirstDefaultTask(m_nLoginID);
			}
			else if(nUsedSites > 1)
			{
				// We show warning if the login has been changed
				if(m_fCategChanged || m_fLoginChanged || m_fIconChanged)
				{
					ControlPanelMessage.ShowWarningDialog("This login is used with more than one site!\nChanges will not be propagated to login tasks.\nYou can find them in 'Tasks' panel");
				}
			}
			// Every write below goes through this one transaction, so a failure at any step leaves
			// the database as it was before Save.
			DBStaticMbr.transaction = DBStaticMbr.dbinterface.ConnectionStorage.BeginTransaction();
			
			// Remembers how many tags existed before this save, so a rollback can trim off any
			// tags that were added to the list and menu during it.
			int nAllCategCount = m_arrAllCateg.Count;
			bool fSuccess;

			if(m_fIconChanged)
			{
				fSuccess = ChangeIconForLogin(DBStaticMbr.transaction, nDefaultTaskID);

				if(!fSuccess)
					goto endSave;
			}

			// Example: with known tags "work" and typed text "Work, home, ,New", "Work" matches
			// case-insensitively, the blank is skipped, and "home" and "New" are queued and listed
			// in the prompt.
			if(m_fCategChanged)
			{
				// 1. Form substrings of category names
				ArrayList arrNewCat = new ArrayList();
				string szMessage = string.Empty;

				// Blank entries are skipped when looking for tags that do not exist yet.
				// Comparison is case-insensitive against both the known tags and the tags already
				// queued.
				string[] szSplitCateg = textBoxCateg.Text.Split(',');
				foreach(string szCat in szSplitCateg)
				{
					// 2. Check does this category exist
					if(szCat.Trim().Length == 0)
						continue;

					string szTmp = szCat.Trim();
					bool fCategExists = false;
					foreach(string szInteriorCateg in m_arrAllCateg)
					{
						if(szTmp.ToUpper() == szInteriorCateg.ToUpper())
						{
							fCategExists = true;
							break;
						}
					}
					// Check does category already in list for insertion
					if(!fCategExists)
					{
						foreach(string szInteriorCateg in arrNewCat)
						{
							if(szTmp.ToUpper() == szInteriorCateg.ToUpper())
							{
								fCategExists = true;
								break;
							}
						}
						if(!fCategExists)
						{
							szMessage+= szTmp + Environment.NewLine;
							arrNewCat.Add(szTmp);
						}
					}
				}

				// 3. Show message that some categories does not exist
				if(szMessage.Length > 0)
				{
					// If the user answers No, nothing is created, but the login is still linked to
					// the typed names in step 5 below.
					if(DialogResult.Yes == ControlPanelMessage.ShowYesNoDialog(string.Format("These tags does not exists, {0}Do you want to create them?{0}{1}", Environment.NewLine, szMessage)))
					{
						// 6. Insert new categories
						string szIconName;
						int nIconID;

						// New tags are created with the icon ID returned here, and their menu
						// entries use the same icon.
						WRTools.GetFirstIcon(DBStaticMbr.transaction, out	szIconName, out nIconID);
						string szIconPath = WRTools.GetIconPath(m_IconFolder, szIconName);

						foreach(string szCat in arrNewCat)
						{
							if(szCat.Length == 0)
								continue;

							// Each tag added to the database is also appended to m_arrAllCateg and
							// the menu together, which keeps the index alignment the rollback
							// needs.
							fSuccess = DBStaticMbr.dbinterface.AddCategory(DBStaticMbr.transaction, szCat, nIconID);
							if(fSuccess)
							{
								m_arrAllCateg.Add(szCat);
								contextMenuCateg.MenuItems.Add(
									new IconMenuItem(szCat, szIconPath, new System.EventHandler(MenuItem_OnClick), Shortcut.None)
									);
							}
							else
							{
								goto endSave;
							}
						}
					}
				}

				// 4. Remove login from categories, and its task from them, as it gets the login's ones again
				fSuccess = DBStaticMbr.dbinterface.RemoveLoginFromCategories(DBStaticMbr.transaction, m_nLoginID);
				// The task's tag links are cleared only when there is a single linked task,
				// because only that task gets the tags again in step 5.
				if(fSuccess && -1 != nDefaultTaskID)
					fSuccess = DBStaticMbr.dbinterface.RemoveTaskFromCategories(DBStaticMbr.transaction, nDefaultTaskID);

				if(!fSuccess)
				{
					goto endSave;
				}

				// 5. Add login to category
				foreach(string szCat in szSplitCateg)
				{
					// Blank pieces, such as " ", are skipped; the name is trimmed when passed on.
					if(szCat.Trim().Length == 0)
						continue;

					// Pieces are passed on as typed apart from trimming. No duplicate check is
					// made here.
					fSuccess = DBStaticMbr.dbinterface.AddLoginToCategory(DBStaticMbr.transaction, m_nLoginID, szCat.Trim());
					if(!fSuccess)
					{
						goto endSave;
					}
					// If there is a task, change its category
					if(-1 != nDefaultTaskID)
					{
						fSuccess = DBStaticMbr.dbinterface.AddTaskToCategory(
							DBStaticMbr.transaction, 
							nDefaultTaskID,
							szCat.Trim());

						if(!fSuccess)
						{
							goto endSave;
						}
					}
				}
			}

			// Comma-separated SET list built from the flagged fields. If it stays empty, no UPDATE
			// of the logins row is run.
			String szUpdateStatement = string.Empty;

			if(m_fLoginChanged)
			{
				// Single quotes are doubled because values are put straight into the SQL text. The
				// same doubled name is reused for the task name.
				string szLoginName = textLoginName.Text.Replace("'", "''");
				szUpdateStatement += String.Format("LoginName = '{0}'", szLoginName);
				if(-1 != nDefaultTaskID)
				{
					// Login name shown to user is task name, so we update it
					string szTask = string.Format("UPDATE Tasks SET TaskName='{0}' WHERE TaskID={1}", szLoginName, nDefaultTaskID);
					fSuccess = DBStaticMbr.dbinterface.ExecuteNonQueryCommand(DBStaticMbr.transaction, szTask);
					if(!fSuccess)
					{
						goto endSave;
					}
				}
			}

			if(m_fNoteChanged)
			{
				if(szUpdateStatement.Length > 0)
					szUpdateStatement += ", ";

				szUpdateStatement += String.Format("Note = '{0}'", txtNote.Text.Replace("'", "''"));	
			}

			if(m_fUserChanged)
			{
				// Split always returns at least one piece. "a, b, c" writes UserName1='a' and
				// UserName2='b', and the third name is dropped. An empty box writes UserName1=''
				// and leaves UserName2 as it was.
				string[] szSplit = UserNames.Split(',');
				if(szSplit.Length > 0)
				{
					if(szUpdateStatement.Length > 0)
						szUpdateStatement += ", ";

					szUpdateStatement += String.Format("UserName1 = '{0}'", 
						szSplit[0].Trim().Replace("'", "''"));	

					if(szSplit.Length > 1)
					{
						szUpdateStatement += String.Format(", UserName2 = '{0}'", 
							szSplit[1].Trim().Replace("'", "''"));	
					}
				}
			}

			if(m_fPassChanged)
			{
				string szPass1, szPass2;
				GetPasswords(out szPass1, out szPass2);
				// A null first password means the change dialog returned none, so neither password
				// column is written. Old passwords still go to history and the HTTP header change.
				if(szPass1 != null)
				{
					if(szUpdateStatement.Length > 0)
						szUpdateStatement += ", ";

					szUpdateStatement += String.Format("Password1 = '{0}'", szPass1.Replace("'", "''"));

					if(szPass2 != null)
					{
						szUpdateStatement += String.Format(", Password2 = '{0}'", szPass2.Replace("'", "''"));
					}
				}
				string szOldPass1, szOldPass2;
				GetOldPasswords(out szOldPass1, out szOldPass2);

				// The history entry records the old pair, as loaded, before the new one is stored.
				fSuccess = DBStaticMbr.dbinterface.AddPasswordToHistory(DBStaticMbr.transaction, m_nLoginID, szOldPass1, szOldPass2);

				if(!fSuccess)
				{
					goto endSave;
				}

				// The header rewrite gets the old and new pairs side by side. Either new value may
				// be null.
				fSuccess = DBStaticMbr.dbinterface.ModifyHTTPHeader(DBStaticMbr.transaction, m_nLoginID, 
					new string[2] { szOldPass1, szOldPass2 },
					new string[2] { szPass1, szPass2 } );

				if(!fSuccess)
				{
                    goto endSave;
				}
			}

			if(m_fDateChanged)
			{
				if(szUpdateStatement.Length > 0)
					szUpdateStatement += ", ";

				if(m_fSetDate)
				{
					// The invariant short date has the MM/dd/yyyy form, which matches CONVERT
					// style 101.
					szUpdateStatement += String.Format("ExpirationDate = CONVERT(datetime, '{0}', 101)", 
						dateTimePicker.Value.ToString("d", System.Globalization.DateTimeFormatInfo.InvariantInfo));	
				}
				else
				{
					// Reached after Reset, when no expiry date is in effect.
					szUpdateStatement += "ExpirationDate = null";
				}
			}

			if(szUpdateStatement.Length > 0)
			{
				// DateUpdated is stamped only when at least one login column changes.
				szUpdateStatement += ", DateUpdated = GetDate()";

				// Builds, for example, "Update logins set LoginName = 'x', DateUpdated = GetDate()
				// where LoginID = 42".
				szUpdateStatement = String.Format("{1} {2} where LoginID = {0}", m_nLoginID,
					"Update logins set", szUpdateStatement);

				fSuccess = DBStaticMbr.dbinterface.ExecuteNonQueryCommand(DBStaticMbr.transaction, szUpdateStatement);

				if(!fSuccess)
				{
					goto endSave;
				}
			}

			
			// The commit comes before the callback, so a refresh triggered by the callback reads
			// the saved data.
			DBStaticMbr.transaction.Commit();
			if(null != m_RefreshLogins)
				m_RefreshLogins(m_nLoginID);

			// The service is notified only after the dialog closes, and only when the single
			// linked task had its tag, name or icon changed.
			this.Close();

			if(nDefaultTaskID != -1)
			{
				if(m_fCategChanged || m_fLoginChanged || m_fIconChanged)
				{
					WRComm.UpdateWRState();
				}
			}
			return;
		// Reached from any failed step. Nothing written inside the transaction is kept, but
		// in-memory additions made before the failure must be undone by hand below.
		endSave:
			DBStaticMbr.transaction.Rollback();
			
			// Remove all categories we have created
			for(int i = m_arrAllCateg.Count; i > nAllCategCount; i--)
			{
				// Removal is always at the first added index, so each pass drops the next added
				// entry. With 5 tags before and 7 after, two passes both remove index 5.
				m_arrAllCateg.RemoveAt(nAllCategCount);
				contextMenuCateg.MenuItems.RemoveAt(nAllCategCount);
			}

			// The dialog stays open after a failure, and the change flags keep their values.
			ControlPanelMessage.ShowErrorDialog("Save login failed.");
		}

		#region Properties
		/// <summary>
		/// The setters below only fill controls. Setting text raises the matching change handler,
		/// and Load clears the resulting flags.
		/// </summary>
		public string LoginName
		{
			set
			{
				textLoginName.Text = value;
			}
		}
		public string CategName
		{
			set 
			{
				textBoxCateg.Text = value;
			}
		}
		public BelveMex.CALLBACK Callback
		{
			set 
			{
				m_RefreshLogins = value;
			}
		}
		public string LoginNote
		{
			set 
			{
				txtNote.Text = value; 
			}
		}
		/// <summary>
		/// If the file cannot be loaded into the list, the button shows no image, but the path is
		/// still stored and used on save.
		/// </summary>
		public string IconPath
		{
			set 
			{ 
				// Clear picture
				btnChangeIcon.ImageIndex = -1;
				imageList.Images.Clear();

				// Add new picture
				if(WRTools.AddToImageList(imageList, value))
					btnChangeIcon.ImageIndex = 0;

				// Save path
				m_szIconPath = value;
			}
		}
		public DateTime ExpDate
		{
			set 
			{
				// Year 1 stands for no expiry date, as built in InitDialogFromLoginID. The hidden
				// picker still gets a value three months ahead, so that pressing Set shows a
				// sensible date.
				if(value.Year == 1)
				{
					// No date shown in dateTimePicker
					dateTimePicker.Value = DateTime.Today.AddMonths(3);
					dateTimePicker.Enabled = dateTimePicker.Visible = false;
					labelDateNotSet.Enabled = labelDateNotSet.Visible = true;
					m_fSetDate = false;
					btnSetReset.Text = "Set";
				}
				else
				{
					dateTimePicker.Value = value;
					dateTimePicker.Enabled = dateTimePicker.Visible = true;
					labelDateNotSet.Enabled = labelDateNotSet.Visible = false;
					m_fSetDate = true;
					btnSetReset.Text = "Reset";
				}

			}
		}
		public string LoginSite
		{
			set 
			{
				textBoxSite.Text = value; 
			}
		} 
		#endregion

		/// <summary>
		/// Example: ("p1", "p2") gives "p1, p2"; (null, "p2") gives "p2"; two nulls give an empty
		/// string. Each call replaces the change-password dialog with a new one built from these
		/// values.
		/// </summary>
		public void SetPasswords(string strPass1, string strPass2)
		{
			m_PasswordText = string.Empty;
			if(strPass1 != null)
			{	
				m_PasswordText = strPass1;
			}
			
			if(strPass2 != null)
			{
				if(m_PasswordText.Length > 0)
				{
					m_PasswordText += ", " + strPass2;
				}
				else
				{
					m_PasswordText = strPass2;
				}
			}
			// Strength is rated on the first password only. The old values are kept for the
			// history entry and header rewrite made on save.
			pwdstr.PwdStr = WRTools.GetPasswordStrength(strPass1);			
			m_OldPass1 = strPass1;
			m_OldPass2 = strPass2;
			m_ChangePasswordForm = new FormChangeLoginPassword(strPass1, strPass2);
		}

		private void MakeUserInvisible()
		{
			// Row 3 holds the user name controls. A zero height collapses the row rather than
			// leaving an empty gap.
			tlpInnerLogin.RowStyles[3].SizeType = SizeType.Absolute;
			tlpInnerLogin.RowStyles[3].Height = 0;
			
			txtUserName.Visible = txtUserName.Enabled = false;
			lblUserName.Visible = lblUserName.Enabled = false;
			btnChangeUser.Visible = btnChangeUser.Enabled = false;
		}

		/// <summary>
		/// A null argument leaves the box empty and creates no change dialog.
		/// </summary>
		public void SetUsers(string strUsers)
		{
			if(strUsers != null)
			{
				txtUserName.Text = strUsers;
				m_ChangeUserForm = new FormChangeUser(strUsers);
			}
		}


		/// <summary>
		/// Returns false, after an assert message, when the record is missing. Otherwise the first
		/// row supplies the login fields, and all rows together supply the site and tag lists.
		/// </summary>
		public bool InitDialogFromLoginID()
		{
			using( DataSetLogins ds = DBStaticMbr.dbinterface.GetLogins( m_nLoginID ) )
			{
				if(ds == null || ds.Logins.Rows.Count == 0)
				{
					ControlPanelMessage.ShowAssertOnly(string.Format("Incorect loginid ({0})", m_nLoginID.ToString()));
					return false;
				}

				string szUsers;
				string szLoginName;
				string szIconPath;
				string szPass1, szPass2;
				System.DateTime dtExpired;
			
				// General login data
				DataSetLogins.LoginsRow theRow = (DataSetLogins.LoginsRow)ds.Logins.Rows[0];
				
				szLoginName = !theRow.IsLoginNameNull() ? theRow.LoginName : string.Empty;

				// Get users
				szUsers = string.Empty;
				if(!theRow.IsUserName1Null())
				{
					szUsers += theRow.UserName1;
				}
			
				// UserName1 "a" and UserName2 "b" give "a, b". If only UserName2 is set, the
				// result is "b".
				if(!theRow.IsUserName2Null())
				{
					if(szUsers.Length > 0)
						szUsers += ", ";
				
					szUsers += theRow.UserName2;
				}

				// Icon path
				szIconPath = string.Empty;
				if(!theRow.IsIconNameNull())
				{
					szIconPath = WRTools.GetIconPath(m_IconFolder, theRow.IconName);
				}

				// Other stuff
				dtExpired = !theRow.IsExpirationDateNull() ? theRow.ExpirationDate : new System.DateTime(1, 1, 1);

				szPass1 = theRow.IsPassword1Null() ? null : theRow.Password1;			
				szPass2 = theRow.IsPassword2Null() ? null : theRow.Password2;
			
				LoginName = szLoginName;
				// An empty user string becomes null, so SetUsers leaves the box empty and
				// InitPanelList later hides the user row.
				SetUsers(szUsers.Length > 0 ? szUsers : null);
				IconPath = szIconPath;
				ExpDate = dtExpired;
				SetPasswords(szPass1, szPass2);
				LoginNote = DBStaticMbr.dbinterface.GetLoginNote(m_nLoginID);
				// Clears any refresh callback, so after a dialog initialised here Save will not
				// call back.
				Callback = null;
			
			
				// Collect categories and site.
				string szSite;
				string szSiteTmp;
				string szCateg = string.Empty;
				System.Collections.ArrayList arrCateg = new ArrayList();

				szSiteTmp = szSite = !theRow.IsSiteNull() ? theRow.Site : string.Empty;
			

				if(!theRow.IsCategoryNameNull())
				{
					szCateg = theRow.CategoryName;
					arrCateg.Add(szCateg);
				}

				// The query returns one row per site and tag pairing. Sites are joined only when
				// they differ from the previous row, so repeats that are not adjacent can still
				// appear. Tags are matched case-sensitively against every tag already collected.
				for(int i = 1; i < ds.Logins.Rows.Count; i++)
				{
					theRow = (DataSetLogins.LoginsRow)ds.Logins.Rows[i];
					if(!theRow.IsSiteNull() && szSiteTmp != theRow.Site)
					{
						if(szSite.Length > 0)
							szSite += ", ";

						szSite += theRow.Site;
						szSiteTmp = theRow.Site;
					}
					if(!theRow.IsCategoryNameNull())
					{
						string szTmp = theRow.CategoryName;
						bool fCategoryExist = false;
						foreach(string szC in arrCateg)
						{
							if(szC == szTmp)
							{
								fCategoryExist = true;
								break;
							}
						}
						if(!fCategoryExist)
						{
							arrCateg.Add(szTmp);
							if(szCateg.Length > 0)
								szCateg += ", ";

							szCateg += szTmp;
						}
					}
				}

				CategName = szCateg;
				LoginSite = szSite;
			}
			return true;
		}

		private void textPassword_TextChanged()
		{
			m_fPassChanged = true;
			Applay.Enabled = true;
		}
		/// <summary>
		/// Runs at Load, after the data has been filled in, so it sees the final text of the user
		/// and password boxes.
		/// </summary>
		public void InitPanelList()
		{
			if(txtUserName.Text.Length == 0)
			{
				MakeUserInvisible();
			}
			// Rows 4 and 5 hold the password box and strength meter. The box starts out with the
			// mask text, so this collapse only happens if the text is set empty before Load.
			if(txtPassword.Text.Length == 0)
			{
				tlpInnerLogin.RowStyles[4].SizeType = tlpInnerLogin.RowStyles[5].SizeType = SizeType.Absolute;
				tlpInnerLogin.RowStyles[4].Height = tlpInnerLogin.RowStyles[5].Height = 0;
			}
		}
		
		private void SetIconFolder()
		{
			m_IconFolder = WRTools.GetIconFolder();
		}

		/// <summary>
		/// Pairs a tag name with its ID; ToString gives the name for display.
		/// </summary>
		private class Category
		{
			private int m_nCategoryID;
			private string m_szCategoryName;
			public Category(string szCategoryName, int nCategoryID)
			{		
				m_nCategoryID = nCategoryID;
				m_szCategoryName = szCategoryName;
			}
			public override string ToString()
			{
				return m_szCategoryName;
			}
		}

		/// <summary>
		/// Fills the tag menu and m_arrAllCateg from the database, in the same order. Rows without
		/// a name are skipped in both, and the method returns early if no dataset comes back.
		/// </summary>
		public void InitMenu()
		{
			DataSetCategoriesIcons ds = new DataSetCategoriesIcons();

			ds = DBStaticMbr.dbinterface.GetCategoriesAndIcons();
	
			if(ds == null)
			{
				return;
			}
		
			string szCategoryName;
			string szIcon;
		
			foreach(DataSetCategoriesIcons.CategoriesRow theRow in ds.Categories.Rows)
			{	
				if(theRow == null)
					continue;

				szCategoryName = string.Empty;
				if(!theRow.IsCategoryNameNull())
				{
					szCategoryName = theRow.CategoryName;
					int nCategID = theRow.CategoryID;

					szIcon = string.Empty;

					if(!theRow.IsIconNameNull())
					{
						szIcon = WRTools.GetIconPath(m_IconFolder, theRow.IconName);
					}

					contextMenuCateg.MenuItems.Add(
						new IconMenuItem(szCategoryName, szIcon, new System.EventHandler(MenuItem_OnClick), Shortcut.None)
							);
					m_arrAllCateg.Add(szCategoryName);			
				}	
			}
		}

		private void btnAddCategory_Click(object sender, System.EventArgs e)
		{
			// Opens the menu just below the button's lower edge.
			contextMenuCateg.Show(btnAddCategory, new System.Drawing.Point(0, btnAddCategory.Height));
		}

		private void MenuItem_OnClick(object sender, System.EventArgs e)
		{
			string[] szSplit = textBoxCateg.Text.Split(',');
			foreach(string szSplitCateg in szSplit)
			{
				// Example: with text "b, c", picking "B" changes nothing, while picking "A" gives
				// "A, b, c".
				if(szSplitCateg.Trim().ToUpper() == ((MenuItem)sender).Text.ToUpper())
				{
					return;
				}
			}
			// A picked tag is put at the front of the list. Case-insensitive duplicates are
			// ignored.
			textBoxCateg.Text = (textBoxCateg.Text.Length == 0) ? 
                ((MenuItem)sender).Text : 
                textBoxCateg.Text.Insert(0, ((MenuItem)sender).Text + ", ");
		}

		private void textBoxCateg_TextChanged(object sender, System.EventArgs e)
		{
			m_fCategChanged = true;
			Applay.Enabled = true;
		}
		/// <summary>
		/// Only the display and the path change here. The database write and any copy into the icon
		/// folder happen in ChangeIconForLogin at save time.
		/// </summary>
		private void ChangeIcon()
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
	
			string szIconPath = m_IconFolder;
			openFileDialog.InitialDirectory = szIconPath;
			openFileDialog.Filter = "ico files (*.ico)|*.ico";
			openFileDialog.FilterIndex = 1;
			openFileDialog.RestoreDirectory = true;
			openFileDialog.AddExtension = true;

			if(openFileDialog.ShowDialog() == DialogResult.OK)
			{
				if(!File.Exists(openFileDialog.FileName))
					return;
				
				// Show icon in UI
				IconPath = openFileDialog.FileName;
				m_szIconPath = openFileDialog.FileName;

				m_fIconChanged = true;
				Applay.Enabled = true;
			}
		}
		/// <summary>
		/// Example: with "…\pics\star.ico" outside the icon folder, the file is copied into the
		/// folder as "star.ico" without overwriting, and "star" is then looked up or inserted. A
		/// copy error shows its message and returns false, which makes the caller roll back.
		/// </summary>
		private bool ChangeIconForLogin(SqlCeTransaction trans, int nDefaultTaskID)
		{
			// If the selected icon is not in the icons path
			// then copy that file to the path
			int delim = m_szIconPath.LastIndexOf(Path.DirectorySeparatorChar);
			string szPath = m_szIconPath;
			string szIconFolder = m_IconFolder;
			szPath = szPath.Remove(delim, szPath.Length - delim);
			// Plain string comparison of the file's directory against the icon folder decides
			// whether to copy.
			if(szPath != szIconFolder)
			{
				try
				{
					szPath = szIconFolder + m_szIconPath.Remove(0, szPath.Length);
					File.Copy(m_szIconPath, szPath, false);
				}
				catch(IOException e)
				{
					ControlPanelMessage.ShowErrorDialog( e.Message );
					return false;
				}
				catch(UnauthorizedAccessException e)
				{
					ControlPanelMessage.ShowErrorDialog( e.Message );
					return false;
				}
			}
			else // The icon path is already in the icons path
				szPath = m_szIconPath;

			// Remove absoute file path - extract file name without extension
			delim = szPath.LastIndexOf(Path.DirectorySeparatorChar);
			// Keeps only the file name without extension, so "…\site.ico" becomes "site". Only
			// this name is stored in the database.
			string szIconName = szPath.Remove(0, delim + 1);
			delim = szIconName.LastIndexOf(".");
			szIconName = szIconName.Remove(delim, szIconName.Length - delim);

			// -1 means the icon could not be found or inserted.
			int nIconID = DBStaticMbr.dbinterface.GetIconIDOrInsertIcon(trans, szIconName);
			if(-1 == nIconID)
			{
				ControlPanelMessage.ShowErrorDialog("Change icon failed.");
				return false;
			}

			// Update icon for login
			bool fSuccess = DBStaticMbr.dbinterface.SetIconForLogin(trans, m_nLoginID, nIconID);
			if(!fSuccess)
			{
				ControlPanelMessage.ShowErrorDialog("Change icon failed.");
				return false;
			}

			// Update icon for first default task
			if(nDefaultTaskID != -1)
			{
				fSuccess = DBStaticMbr.dbinterface.SetIconForTask(trans, nDefaultTaskID, nIconID);
				if(!fSuccess)
				{
					ControlPanelMessage.ShowErrorDialog("Change icon failed.");
					return false;
				}
			}

			// Remove absolute path - construct local path
			IconPath = szIconFolder + Path.DirectorySeparatorChar + szIconName + ".ico";
			return true;
		}
		private void txtNote_TextChanged(object sender, System.EventArgs e)
		{
			m_fNoteChanged = true;
			Applay.Enabled = true;
		}

		private void textLogin_TextChanged(object sender, System.EventArgs e)
		{
			m_fLoginChanged = true;
			Applay.Enabled = true;
		}

		private void dateTimePicker_ValueChanged(object sender, System.EventArgs e)
		{
			m_fDateChanged = true;
			Applay.Enabled = true;
		}

		private void FormLoginProperties_Load(object sender, System.EventArgs e)
		{
			InitPanelList();
			InitMenu();
			
			// Filling the controls before Load raises the change handlers. Clearing the flags here
			// makes a fresh dialog start with nothing to save.
			m_fDateChanged = false;
			m_fNoteChanged = false;
			m_fLoginChanged = false;
			m_fUserChanged = false;
			m_fPassChanged = false;
			m_fIconChanged = false;
			m_fCategChanged = false;
			
			Applay.Enabled = false;
			Applay.Text = "&Save";
			// Save is wired here rather than in the designer, so Applay_Click is never attached
			// before the form loads.
			Applay.Click += new System.EventHandler(this.Applay_Click);
		}

		private void textBoxCateg_Leave(object sender, System.EventArgs e)
		{
			// Removes blanks and case-insensitive repeats, keeping the first spelling, and rejoins
			// the rest with ", ". Setting Text raises TextChanged, so leaving the box marks the
			// tags as changed.
			string szFinal = string.Empty;
			// Example: "a, A ,, b" becomes "a, b".
			string[] szSplit = textBoxCateg.Text.Split(',');
			for(int i = 0; i < szSplit.Length; i++)
			{
				string szSplitUpper = szSplit[i].Trim().ToUpper();
				if(szSplitUpper.Length == 0)
					continue;
				bool fPrevious = false;
				for(int j = 0; j < i; j++)
				{
					if(szSplitUpper == szSplit[j].Trim().ToUpper())
					{
						fPrevious = true;
						break;
					}
				}
				if(!fPrevious)
				{
					if(szFinal.Length > 0)
						szFinal += ", ";
					szFinal += szSplit[i].Trim();
				}
			}
			textBoxCateg.Text = szFinal;

		}

		private void btnSetReset_Click(object sender, System.EventArgs e)
		{
			Applay.Enabled = true;
			// Save writes the date, or null, according to m_fSetDate at the moment of saving.
			m_fDateChanged = true;			
			// The label is set from the old state before the toggle, so it always names the action
			// the next click will take.
			btnSetReset.Text = m_fSetDate ? "Set" : "Reset";
			m_fSetDate = !m_fSetDate;
			dateTimePicker.Enabled = dateTimePicker.Visible = m_fSetDate;
			labelDateNotSet.Enabled = labelDateNotSet.Visible = !m_fSetDate;
		}

		private void txtNote_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			int nKeyChar = e.KeyChar;
			// Character code 1 is what Ctrl+A produces. The multiline box does not select all on
			// it by itself, so this does.
			if(nKeyChar != 1)
				return;
			txtNote.SelectAll();
			e.Handled = true;				
		}

		private void FormLoginProperties_Closed(object sender, System.EventArgs e)
		{
			// Removes this login's entry from EditDlgMgr when the dialog closes, whether or not it
			// was saved.
			EditDlgMgr.RemoveEditDialog(EDIT_DLG_TYPE.DLG_LOGINS, m_nLoginID);
		}

		private void btnChangeIcon_Click(object sender, System.EventArgs e)
		{
			ChangeIcon();
		}

		private void txtUserName_TextChanged(object sender, System.EventArgs e)
		{
			Applay.Enabled = true;
			m_fUserChanged = true;
		}

		private void txtPassword_TextChanged(object sender, System.EventArgs e)
		{
			// Set while the Show checkbox swaps the text between the mask and the real passwords,
			// so that swap is not taken for an edit.
			if(m_PassNotChanged)
				return;
			m_fPassChanged = true;
			Applay.Enabled = true;

			string szPass1, szPass2;
			// Strength is recomputed from the change dialog's first password, not from the shown
			// text.
			m_ChangePasswordForm.GetPasswords(out szPass1, out szPass2);
			pwdstr.PwdStr = WRTools.GetPasswordStrength(szPass1);
		}

		private void btnChangeUser_Click(object sender, System.EventArgs e)
		{
			// DialogResult being OK - is not enough to change also set fChanged
			if(DialogResult.OK == m_ChangeUserForm.ShowDialog() 
				&& m_ChangeUserForm.UsersChanged == true)
			{
				// The new text raises txtUserName_TextChanged, which sets the user flag and
				// enables Save.
				txtUserName.Text = m_ChangeUserForm.GetUsersString();
			}
		}

		private void btnHistory_Click(object sender, System.EventArgs e)
		{
			// The history dialog opens only if WRTools.PermitShowPasswords allows it.
			if(!WRTools.PermitShowPasswords())
				return;

			using(FormPasswordHistory dlg = new FormPasswordHistory(m_nLoginID))
			{
				dlg.ShowDialog();
			}
		}

		private void chkbShow_CheckedChanged(object sender, System.EventArgs e)
		{
			// Permission is checked only when turning Show on; turning it off always puts the mask
			// back.
			if(chkbShow.Checked && !WRTools.PermitShowPasswords())
			{
				chkbShow.Checked = false;
				return;
			}
			// Raised around the text swap so that the handler does not mark the password as
			// edited.
			m_PassNotChanged = true;
			if(chkbShow.Checked)
				txtPassword.Text = m_PasswordText;
			else
				txtPassword.Text = "********";
			m_PassNotChanged = false;
		}

		private void btnChangePassword_Click(object sender, System.EventArgs e)
		{
			// Opening the change dialog needs the same permission as showing passwords.
			if(!WRTools.PermitShowPasswords())
				return;

			// DialogResult being OK - is not enough to change also set fChanged
			if(DialogResult.OK == m_ChangePasswordForm.ShowDialog() 
				&& m_ChangePasswordForm.PasswordChanged == true)
			{
				m_PasswordText = m_ChangePasswordForm.GetPasswordText();
				// With Show checked, the text change raises txtPassword_TextChanged, which sets
				// the changed flag and enables Save itself, so returning here skips nothing. With
				// Show unchecked the mask text does not change, so the flag has to be set here.
				if(chkbShow.Checked)
				{
					txtPassword.Text = m_PasswordText;
					return;
				}
				Applay.Enabled = true;
				m_fPassChanged = true;
			}
		}
	}
}
