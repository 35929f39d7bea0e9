/*
 * A modal dialog that collects a new login's name, tags, username, password, address, note,
 * optional expiration date and icon, then exposes them through read-only properties once it closes
 * with OK. On Load it sets defaults, finds the icon folder, fills the tag context menu from the
 * database and hooks the inherited Applay button to Applay_Click. Tags live as one comma-separated
 * string in txtCateg: menu picks are put at its front, leaving the box removes repeats, and
 * Applay_Click offers to create unknown tags inside a database transaction before setting
 * DialogResult. m_arrAllCateg is the list of known tag names that these steps share.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;
using WebReplay.Synchronizer;
using EldaFen;

namespace BelveMex
{
    /// <summary>
    /// Summary description for FormAddLogin.
    /// </summary>
    public class FormAddLogin : BelveMex.CustomDialog
    {
        #region Members
        /// <summary>
        /// Folder holding icon files. SetIconFolder fills it during Load, and it is empty until
        /// then. It is the icon dialog's start folder, the copy target for chosen icons, and the
        /// base for every icon path built here.
        /// </summary>
        private string    m_szIconFolder  = string.Empty;
        /// <summary>
        /// Backing store for IconPath; it is written only by that property's setter.
        /// </summary>
        private string    m_szIconPath    = string.Empty;
        /// <summary>
        /// Known tag names, compared without regard to case. InitMenu fills it from the database,
        /// and Applay_Click adds each tag it creates successfully.
        /// </summary>
        private ArrayList m_arrAllCateg   = new ArrayList();
        /// <summary>
        /// True while the user has chosen to give an expiration date. btnSetReset_Click toggles it,
        /// Load resets it to false, and HasExpirationDate reports it.
        /// </summary>
        private bool      m_fSetDate;
        /// <summary>
        /// Icon id reported by IconID. Load sets it from WRTools.GetFirstIcon, and it is replaced
        /// only when a chosen icon gets a valid id from the database.
        /// </summary>
        private int       m_nIconID;

        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ContextMenu contextMenuCateg;
        private System.Windows.Forms.Label labelDateNotSet;
        private System.Windows.Forms.Button btnSetReset;
        private System.Windows.Forms.Button btnAddCategory;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox chkShowPass;
        private System.Windows.Forms.TextBox txtPass;
        private System.Windows.Forms.DateTimePicker dtExpiration;
        private System.Windows.Forms.TextBox txtCateg;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.TextBox txtSite;
        private System.Windows.Forms.TextBox txtUser;
        private System.Windows.Forms.TableLayoutPanel tlpLogins;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnChangeIcon;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.TableLayoutPanel tlpInnerLogin;
        private System.Windows.Forms.TextBox txtNote;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label lblAddress;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.ComponentModel.IContainer components;
        #endregion

        #region Constructor - Destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="FormAddLogin"/> class.
        /// </summary>
        public FormAddLogin()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Designer components are released only on an explicit dispose, not on a finalizer
            // call.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            // The base dialog is disposed after this form's own components.
            base.Dispose( disposing );
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAddLogin));
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuCateg = new System.Windows.Forms.ContextMenu();
            this.labelDateNotSet = new System.Windows.Forms.Label();
            this.btnSetReset = new System.Windows.Forms.Button();
            this.dtExpiration = new System.Windows.Forms.DateTimePicker();
            this.btnAddCategory = new System.Windows.Forms.Button();
            this.txtCateg = new System.Windows.Forms.TextBox();
            this.txtName = new System.Windows.Forms.TextBox();
            this.txtSite = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtUser = new System.Windows.Forms.TextBox();
            this.txtPass = new System.Windows.Forms.TextBox();
            this.chkShowPass = new System.Windows.Forms.CheckBox();
            this.tlpLogins = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.tlpInnerLogin = new System.Windows.Forms.TableLayoutPanel();
            this.btnChangeIcon = new System.Windows.Forms.Button();
            this.txtNote = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.lblAddress = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.panelBackground.SuspendLayout();
            this.tlpLogins.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.tlpInnerLogin.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBackground
            // 
            this.panelBackground.Controls.Add(this.tlpLogins);
            this.panelBackground.Size = new System.Drawing.Size(580, 392);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            if (this.imageList.Images.Count > 0) // no image data in the .resx: the list stays empty
            this.imageList.Images.SetKeyName(0, "");
            // 
            // labelDateNotSet
            // 
            this.labelDateNotSet.Anchor = AnchorStyles.Left;
            this.labelDateNotSet.AutoSize = true;
            this.labelDateNotSet.BackColor = System.Drawing.Color.Transparent;
            this.labelDateNotSet.Location = new System.Drawing.Point(4, 1);
            this.labelDateNotSet.Name = "labelDateNotSet";
            this.labelDateNotSet.Size = new System.Drawing.Size(175, 15);
            this.labelDateNotSet.TabIndex = 9;
            this.labelDateNotSet.Text = "No expiration date has been set.";
            // 
            // btnSetReset
            // 
            this.btnSetReset.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.btnSetReset.BackColor = System.Drawing.Color.White ;
            this.tlpInnerLogin.SetColumnSpan(this.btnSetReset, 2);
            this.btnSetReset.FlatStyle = System.Windows.Forms.FlatStyle.System ;
            this.btnSetReset.Location = new System.Drawing.Point(447, 58);
            this.btnSetReset.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
            this.btnSetReset.Name = "btnSetReset";
            this.btnSetReset.Size = new System.Drawing.Size(83, 24);
            this.btnSetReset.TabIndex = 3;
            this.btnSetReset.Text = "Change";
            this.btnSetReset.UseVisualStyleBackColor = false ;
            this.btnSetReset.Click += new System.EventHandler(this.btnSetReset_Click);
            // 
            // dtExpiration
            // 
            this.dtExpiration.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.dtExpiration.Location = new System.Drawing.Point(0, -2);
            this.dtExpiration.Margin = new System.Windows.Forms.Padding(0);
            this.dtExpiration.Name = "dtExpiration";
            this.dtExpiration.Size = new System.Drawing.Size(381, 23);
            this.dtExpiration.TabIndex = 0;
            // 
            // btnAddCategory
            // 
            this.btnAddCategory.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) 
                        | AnchorStyles.Left) 
                        | AnchorStyles.Right)) ;
            this.btnAddCategory.BackColor = System.Drawing.Color.Transparent;
            this.btnAddCategory.ForeColor = System.Drawing.SystemColors.ActiveBorder;
            this.btnAddCategory.Image = ((System.Drawing.Image)(resources.GetObject("btnAddCategory.Image")));
            this.btnAddCategory.Location = new System.Drawing.Point(506, 30);
            this.btnAddCategory.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
            this.btnAddCategory.Name = "btnAddCategory";
            this.btnAddCategory.Size = new System.Drawing.Size(24, 24);
            this.btnAddCategory.TabIndex = 2;
            this.btnAddCategory.TabStop = false ;
            this.btnAddCategory.UseVisualStyleBackColor = false ;
            this.btnAddCategory.Click += new EventHandler(btnAddCategory_Click);
            // 
            // txtCateg
            // 
            this.txtCateg.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.tlpInnerLogin.SetColumnSpan(this.txtCateg, 2);
            this.txtCateg.Location = new System.Drawing.Point(66, 30);
            this.txtCateg.Margin = new System.Windows.Forms.Padding(0);
            this.txtCateg.Name = "txtCateg";
            this.txtCateg.Size = new System.Drawing.Size(440, 23);
            this.txtCateg.TabIndex = 1;
            this.txtCateg.Leave += new System.EventHandler(this.txtCateg_Leave);
            // 
            // txtName
            // 
            this.txtName.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right))) ;
            this.tlpInnerLogin.SetColumnSpan(this.txtName, 2);
            this.txtName.Location = new System.Drawing.Point(66, 2);
            this.txtName.Margin = new System.Windows.Forms.Padding(0);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(440, 23);
            this.txtName.TabIndex = 0;
            // 
            // txtSite
            // 
            this.txtSite.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.tlpInnerLogin.SetColumnSpan(this.txtSite, 3);
            this.txtSite.Location = new System.Drawing.Point(66, 142);
            this.txtSite.Margin = new System.Windows.Forms.Padding(0);
            this.txtSite.Name = "txtSite";
            this.txtSite.Size = new System.Drawing.Size(464, 23);
            this.txtSite.TabIndex = 7;
            // 
            // label3
            // 
            this.label3.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.label3.Location = new System.Drawing.Point(54, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(476, 48);
            this.label3.TabIndex = 0;
            this.label3.Text = "Name the login and set the corresponding tags. The name will be shown when you ch" +
                               "oose to manually fill login forms.";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtUser
            // 
            this.txtUser.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.txtUser.Location = new System.Drawing.Point(66, 86);
            this.txtUser.Margin = new System.Windows.Forms.Padding(0);
            this.txtUser.Name = "txtUser";
            this.txtUser.Size = new System.Drawing.Size(381, 23);
            this.txtUser.TabIndex = 4;
            // 
            // txtPass
            // 
            this.txtPass.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right))) ;
            this.txtPass.Location = new System.Drawing.Point(66, 114);
            this.txtPass.Margin = new System.Windows.Forms.Padding(0);
            this.txtPass.Name = "txtPass";
            this.txtPass.PasswordChar = '*';
            this.txtPass.Size = new System.Drawing.Size(381, 23);
            this.txtPass.TabIndex = 5;
            // 
            // chkShowPass
            // 
            this.chkShowPass.Anchor = ((AnchorStyles)((AnchorStyles.Left))) ;
            this.chkShowPass.AutoSize = true;
            this.tlpInnerLogin.SetColumnSpan(this.chkShowPass, 2);
            this.chkShowPass.Location = new System.Drawing.Point(450, 116);
            this.chkShowPass.Name = "chkShowPass";
            this.chkShowPass.Size = new System.Drawing.Size(55, 19);
            this.chkShowPass.TabIndex = 6;
            this.chkShowPass.Text = "Show";
            this.chkShowPass.CheckedChanged += new System.EventHandler(this.chkShowPass_CheckedChanged);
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
            this.tlpLogins.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpLogins.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 54F));
            this.tlpLogins.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpLogins.Size = new System.Drawing.Size(580, 392);
            this.tlpLogins.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(24, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(530, 1);
            this.panel1.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.AutoSize = true;
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.pictureBox3);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(24, 9);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(530, 48);
            this.panel2.TabIndex = 1;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(0, 0);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(48, 48);
            this.pictureBox3.TabIndex = 48;
            this.pictureBox3.TabStop = false;
            // 
            // tlpInnerLogin
            // 
            this.tlpInnerLogin.ColumnCount = 4;
            this.tlpInnerLogin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpInnerLogin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpInnerLogin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 59F));
            this.tlpInnerLogin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tlpInnerLogin.Controls.Add(this.btnChangeIcon, 3, 0);
            this.tlpInnerLogin.Controls.Add(this.txtSite, 1, 5);
            this.tlpInnerLogin.Controls.Add(this.btnAddCategory, 3, 1);
            this.tlpInnerLogin.Controls.Add(this.txtPass, 1, 4);
            this.tlpInnerLogin.Controls.Add(this.txtNote, 1, 6);
            this.tlpInnerLogin.Controls.Add(this.label8, 0, 6);
            this.tlpInnerLogin.Controls.Add(this.txtUser, 1, 3);
            this.tlpInnerLogin.Controls.Add(this.lblAddress, 0, 5);
            this.tlpInnerLogin.Controls.Add(this.label10, 0, 0);
            this.tlpInnerLogin.Controls.Add(this.label11, 0, 1);
            this.tlpInnerLogin.Controls.Add(this.label12, 0, 2);
            this.tlpInnerLogin.Controls.Add(this.btnSetReset, 2, 2);
            this.tlpInnerLogin.Controls.Add(this.panel3, 1, 2);
            this.tlpInnerLogin.Controls.Add(this.txtName, 1, 0);
            this.tlpInnerLogin.Controls.Add(this.txtCateg, 1, 1);
            this.tlpInnerLogin.Controls.Add(this.chkShowPass, 2, 4);
            this.tlpInnerLogin.Controls.Add(this.label1, 0, 3);
            this.tlpInnerLogin.Controls.Add(this.label2, 0, 4);
            this.tlpInnerLogin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpInnerLogin.Location = new System.Drawing.Point(24, 63);
            this.tlpInnerLogin.Name = "tlpInnerLogin";
            this.tlpInnerLogin.RowCount = 7;
            this.tlpInnerLogin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tlpInnerLogin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tlpInnerLogin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tlpInnerLogin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tlpInnerLogin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tlpInnerLogin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tlpInnerLogin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpInnerLogin.Size = new System.Drawing.Size(530, 326);
            this.tlpInnerLogin.TabIndex = 0;
            // 
            // btnChangeIcon
            // 
            this.btnChangeIcon.AutoSize = true;
            this.btnChangeIcon.BackColor = System.Drawing.Color.Transparent;
            this.btnChangeIcon.ForeColor = System.Drawing.Color.Transparent;
            this.btnChangeIcon.ImageList = this.imageList;
            this.btnChangeIcon.Location = new System.Drawing.Point(506, 1);
            this.btnChangeIcon.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.btnChangeIcon.Name = "btnChangeIcon";
            this.btnChangeIcon.Size = new System.Drawing.Size(24, 24);
            this.btnChangeIcon.TabIndex = 0;
            this.btnChangeIcon.UseVisualStyleBackColor = false;
            this.btnChangeIcon.Click += new System.EventHandler(this.btnChangeIcon_Click);
            // 
            // txtNote
            // 
            this.txtNote.AcceptsReturn = true;
            this.txtNote.AcceptsTab = true;
            this.tlpInnerLogin.SetColumnSpan(this.txtNote, 3);
            this.txtNote.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtNote.Location = new System.Drawing.Point(66, 171);
            this.txtNote.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.txtNote.Multiline = true;
            this.txtNote.Name = "txtNote";
            this.txtNote.Size = new System.Drawing.Size(464, 152);
            this.txtNote.TabIndex = 8;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.Location = new System.Drawing.Point(3, 171);
            this.label8.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(33, 15);
            this.label8.TabIndex = 7;
            this.label8.Text = "N&ote";
            // 
            // lblAddress
            // 
            this.lblAddress.Anchor = ((AnchorStyles)((AnchorStyles.Left)));
            this.lblAddress.AutoSize = true;
            this.lblAddress.BackColor = System.Drawing.Color.Transparent;
            this.lblAddress.Location = new System.Drawing.Point(3, 146);
            this.lblAddress.Name = "lblAddress";
            this.lblAddress.Size = new System.Drawing.Size(49, 15);
            this.lblAddress.TabIndex = 41;
            this.lblAddress.Text = "Address";
            // 
            // label10
            // 
            this.label10.Anchor = ((AnchorStyles)((AnchorStyles.Left)));
            this.label10.AutoSize = true;
            this.label10.BackColor = System.Drawing.Color.Transparent;
            this.label10.Location = new System.Drawing.Point(3, 6);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(39, 15);
            this.label10.TabIndex = 0;
            this.label10.Text = "&Name";
            // 
            // label11
            // 
            this.label11.Anchor = ((AnchorStyles)((AnchorStyles.Left)));
            this.label11.AutoSize = true;
            this.label11.BackColor = System.Drawing.Color.Transparent;
            this.label11.Location = new System.Drawing.Point(3, 34);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(32, 15);
            this.label11.TabIndex = 2;
            this.label11.Text = "&Tags";
            // 
            // label12
            // 
            this.label12.Anchor = ((AnchorStyles)((AnchorStyles.Left)));
            this.label12.AutoSize = true;
            this.label12.BackColor = System.Drawing.Color.Transparent;
            this.label12.Location = new System.Drawing.Point(3, 62);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(59, 15);
            this.label12.TabIndex = 4;
            this.label12.Text = "&Expiration";
            // 
            // panel3
            // 
            this.panel3.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right))) ;
            this.panel3.AutoSize = true;
            this.panel3.Controls.Add(this.labelDateNotSet);
            this.panel3.Controls.Add(this.dtExpiration);
            this.panel3.Location = new System.Drawing.Point(66, 59);
            this.panel3.Margin = new System.Windows.Forms.Padding(0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(381, 21);
            this.panel3.TabIndex = 5;
            // 
            // label1
            // 
            this.label1.Anchor = ((AnchorStyles)((AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(3, 90);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 15);
            this.label1.TabIndex = 4;
            this.label1.Text = "&Username";
            // 
            // label2
            // 
            this.label2.Anchor = ((AnchorStyles)((AnchorStyles.Left)));
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(3, 118);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(57, 15);
            this.label2.TabIndex = 4;
            this.label2.Text = "&Password";
            // 
            // FormAddLogin
            // 
            this.ClientSize = new System.Drawing.Size(580, 439);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormAddLogin";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add login";
            this.Load += new System.EventHandler(this.FormAddLogin_Load);
            this.panelBackground.ResumeLayout(false);
            this.tlpLogins.ResumeLayout(false);
            this.tlpLogins.PerformLayout();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.tlpInnerLogin.ResumeLayout(false);
            this.tlpInnerLogin.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Chks the show pass_ checked changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void chkShowPass_CheckedChanged(object sender, System.EventArgs e)
        {
            // Checked shows the password in clear, because (char)0 turns masking off; unchecked
            // puts back the '*' mask that the designer set.
            if( chkShowPass.Checked )
            {
                txtPass.PasswordChar = (char)0;
            }
            else
            {
                txtPass.PasswordChar = '*';
            }
        }

        /// <summary>
        /// Handles the Click event of the btnSetReset control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnSetReset_Click(object sender, System.EventArgs e)
        {
            // The caption comes from the old flag, before the flip. From false (no date), the
            // button becomes "Reset" because a date is now active; from true, it goes back to
            // "Set".
            btnSetReset.Text = m_fSetDate ? "Set" : "Reset";
            m_fSetDate = !m_fSetDate;

            // The picker and the "no expiration date" label overlap inside panel3, so exactly one
            // of them is visible and enabled at a time.
            dtExpiration.Enabled  = dtExpiration.Visible  = m_fSetDate;
            labelDateNotSet.Enabled = labelDateNotSet.Visible = !m_fSetDate;
        }

        /// <summary>
        /// Handles the Click event of the btnChangeIcon control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnChangeIcon_Click(object sender, System.EventArgs e)
        {
            // Only .ico files are offered. The dialog starts in the icon folder but may browse
            // anywhere.
            OpenFileDialog openFileDlg = new OpenFileDialog();
            
            openFileDlg.InitialDirectory = m_szIconFolder;
            openFileDlg.Filter           = "ico files (*.ico)|*.ico";
            openFileDlg.FilterIndex      = 1;
            openFileDlg.RestoreDirectory = true;
            openFileDlg.AddExtension     = true;

            // Cancel leaves the current icon and id untouched.
            if( openFileDlg.ShowDialog() == DialogResult.OK )
            {
                // Since I'm showing the file label, check if the file exists
                if( !File.Exists( openFileDlg.FileName ) )    
                    return;

                string szSource = openFileDlg.FileName, szDest;

                // The folders are compared as plain strings. A file from another folder is copied
                // into the icon folder so it can later be found there by name; a file already in
                // the folder is used where it is.
                if( Path.GetDirectoryName( szSource ) != m_szIconFolder )
                {
                    try
                    {
                        // Only the file name is kept. For example, a chosen "star.ico" becomes
                        // "star.ico" inside m_szIconFolder, replacing any file of that name.
                        szDest = Path.Combine( m_szIconFolder, Path.GetFileName( szSource ) );
                        // Let the user overwrite any file with the same name. Should keep everything
                        // on sync
                        File.Copy( szSource, szDest, true );
                    }
                    catch( IOException ex )
                    {
                        // Only IOException is caught here. On failure the icon and id stay as they
                        // were.
                        ControlPanelMessage.ShowErrorDialog( ex.Message );
                        return;
                    }
                }
                else
                {
                    szDest = szSource;
                }

                // The database knows the icon by file name without extension, so "star.ico" is
                // stored as "star".
                string szIconName = Path.GetFileNameWithoutExtension( szDest );

                int nIconID = DBStaticMbr.dbinterface.GetIconIDOrInsertIcon( null, szIconName );

                // -1 is the failure value; the form keeps its previous icon.
                if( -1 == nIconID )
                {
                    ControlPanelMessage.ShowErrorDialog( "Change icon failed." );
                    return;
                }

                // The id and the path change together, and only after the database lookup
                // succeeds. Setting IconPath also reloads the button image.
                m_nIconID  = nIconID;
                IconPath   = szDest;
            }
        }

        /// <summary>
        /// Inits the menu.
        /// </summary>
        public void InitMenu()
        { 
            // The result of GetCategoriesAndIcons replaces this instance. A null result leaves the
            // menu and m_arrAllCateg without entries.
            DataSetCategoriesIcons dsCatIcons = new DataSetCategoriesIcons() ;

           // Get the icons from db
            dsCatIcons = DBStaticMbr.dbinterface.GetCategoriesAndIcons();
           	 
            if( dsCatIcons == null )
                return;
          	
            // Add the category icons
            foreach( DataSetCategoriesIcons.CategoriesRow row in dsCatIcons.Categories.Rows )
            {
                // Rows with a null CategoryName are skipped entirely: they get no menu item and
                // are not added to the known-name list.
                if( row == null )
                    continue;

                string sCategoryName = string.Empty;
                if( !row.IsCategoryNameNull() )
                {
                    sCategoryName = row.CategoryName;
                    int  nCatID      = row.CategoryID;
                    
                    string szIconPath = string.Empty;
                    // A category with no icon name gets an empty icon path for its menu item.
                    if (!row.IsIconNameNull())
                        szIconPath = WRTools.GetIconPath( m_szIconFolder, row.IconName );

                    // All category items share MenuItem_OnClick, which reads the clicked item's
                    // Text to find the tag.
                    IconMenuItem itemMenu = new IconMenuItem( sCategoryName, szIconPath, new EventHandler( MenuItem_OnClick ), 
                                                       System.Windows.Forms.Shortcut.None );
                                                                           
                    contextMenuCateg.MenuItems.Add( itemMenu );
                    // Each call appends to both the menu and the list, so calling InitMenu again
                    // adds the entries again.
                    m_arrAllCateg.Add( sCategoryName );
                } // if
            } // foreach
        }

        /// <summary>
        /// Menu item_s the on click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void MenuItem_OnClick( object sender, System.EventArgs e )
        {
            // split the name string in case we must add the category, and make sure there aren't duplicates
            string[] arrNames = txtCateg.Text.Split(',');
            
            foreach( string szName in arrNames )
            {
                // The typed entries are trimmed and both sides are upper-cased, so "  work"
                // matches a menu item "Work". If the tag is already present, nothing changes.
                if ( szName.Trim().ToUpper() == ((MenuItem)sender).Text.ToUpper() )
                    return;
            }
            
            // The picked tag goes to the front. For example, "Home, Mail" becomes "Work, Home,
            // Mail"; an empty box gets just "Work".
            txtCateg.Text = (txtCateg.Text.Length==0) ? ((MenuItem)sender).Text : txtCateg.Text.Insert( 0, ((MenuItem)sender).Text + ", " );     
        }

        /// <summary>
        /// Forms the add login_ load.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void FormAddLogin_Load( object sender, EventArgs e )
        {
            // The default date is three months from today. It stays hidden until the user presses
            // Set, but Expiration still returns it.
            dtExpiration.Value = System.DateTime.Today.AddMonths(3);
            dtExpiration.Enabled = dtExpiration.Visible = false;
            labelDateNotSet.Enabled  = labelDateNotSet.Visible  = true;
            
            // The flag and the caption must start in step, because btnSetReset_Click derives the
            // caption from the flag: false goes with "Set".
            m_fSetDate = false;
            btnSetReset.Text = "Set";

            string szDefaultCategoryIcon;
            // Gives the default icon name and sets m_nIconID. The null argument here is the value
            // that Applay_Click replaces with its transaction.
            WRTools.GetFirstIcon( null, out szDefaultCategoryIcon, out m_nIconID );

            // Must run before the icon path is built and before InitMenu, because both read
            // m_szIconFolder.
            SetIconFolder(); 
            IconPath = WRTools.GetIconPath( m_szIconFolder, szDefaultCategoryIcon );

            InitMenu();

            // Applay is the inherited dialog button; this form relabels it and adds its own
            // handler on each Load.
            Applay.Text = "&Add";
            Applay.Click += new EventHandler( Applay_Click );
        }

        /// <summary>
        /// Handles the Click event of the Applay control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Applay_Click( object sender, EventArgs e )
        {
            // Tags, address and password are required, checked in that order. Name, username and
            // note are optional, and their properties return null when empty.
            if( txtCateg.Text.Length == 0 )
            {
                ControlPanelMessage.ShowErrorDialog( "Plase select a tag for your new login." );
                return;
            }
            if( txtSite.Text.Length == 0 )
            {
                ControlPanelMessage.ShowErrorDialog( "Plase enter the site you wish to sign in to." );
                return;
            }
            if( txtPass.Text.Length == 0 )
            {
                ControlPanelMessage.ShowErrorDialog( "Plase set a password for your login." );
                return;
            }

            // Check for new categories
            string[] names = txtCateg.Text.Split( ',' );
            // arrCategAdded keeps each new tag once, in its first spelling. szCatNames lists the
            // same names one per line for the prompt.
            ArrayList arrCategAdded = new ArrayList();
            string szCatNames = string.Empty;

            foreach( string szTmpName in names )
            {     
                // Blank pieces are ignored, such as the one from a trailing comma or ", ,".
                if( szTmpName.Trim().Length == 0 )
                    continue;

                string szNameToAdd = szTmpName.Trim();
                bool fExists = false;
                // A piece that matches a known tag, ignoring case, needs no creation.
                foreach( string szEnumName in m_arrAllCateg )
                {
                    if( szNameToAdd.ToUpper() == szEnumName.ToUpper() )
                    {
                        fExists = true;
                        break;
                    }
                }

                if( fExists )
                    continue;

                // Check if we already added the name
                foreach( string szAddedName in arrCategAdded )
                {
                    // Stops a second spelling of one new tag within the same entry from being
                    // created twice.
                    if( szNameToAdd.ToUpper() == szAddedName.ToUpper() )
                    {
                        fExists = true;
                        break;
                    }
                }

                if( fExists )
                    continue;

                // For example, "Home, work, Work" with "home" already known yields a single new
                // tag, "work".
                szCatNames += szNameToAdd + Environment.NewLine;
                arrCategAdded.Add( szNameToAdd );
            }

            // The transaction begins before the prompt. Every path below either commits it or
            // rolls it back before returning.
            DBStaticMbr.transaction = DBStaticMbr.dbinterface.ConnectionStorage.BeginTransaction();

            if( szCatNames.Length > 0 )
            {
                if( DialogResult.Yes == ControlPanelMessage.ShowYesNoDialog(string.Format("These tags does not exists, Do you want to create them?{0}{1}", Environment.NewLine, szCatNames)) )
                {
                    // Add all new categories with the default icon
                    string szDefaultCategoryIcon;
                    int    nIconID;
                    // The default icon is read inside the same transaction that adds the tags, and
                    // each new tag gets its id.
                    WRTools.GetFirstIcon( DBStaticMbr.transaction, out szDefaultCategoryIcon, out nIconID );
        				
                    string szDefaultCategoryIconPath = WRTools.GetIconPath( m_szIconFolder, szDefaultCategoryIcon );
       				
                    foreach( string szNameToAdd in arrCategAdded )
                    {
                        if( szNameToAdd.Length == 0 )
                            continue;

                        // Just add here, no need to update display
                        bool fRes = DBStaticMbr.dbinterface.AddCategory( DBStaticMbr.transaction, szNameToAdd, nIconID );
                        if( !fRes )
                        {
                            ControlPanelMessage.ShowErrorDialog( "Error adding tag." );
                            // Tags inserted earlier in this loop are undone as well, so their
                            // names leave m_arrAllCateg again and a retry offers them anew.
                            DBStaticMbr.transaction.Rollback();
                            foreach( string szAddedName in arrCategAdded )
                                m_arrAllCateg.Remove( szAddedName );
                            return;
                        }
                        else
                        {
                            // Add the new cat names to the menu items list
                            m_arrAllCateg.Add( szNameToAdd );
                        }
                    }
                }
                else
                {
                    // When creation is declined, the login still goes ahead if any piece was not
                    // new. For example, "Home, New" with Home known gives 1 against 2 and
                    // continues, while "New" alone gives 1 against 1 and is refused.
                    if( arrCategAdded.Count == names.Length )
                    {
                        ControlPanelMessage.ShowErrorDialog( "Plase select a tag for your new login." );
                        DBStaticMbr.transaction.Rollback();
                        return;
                    }
                }
            }

            // Reached when no tag was new, when all adds succeeded, or when creation was declined
            // but a known tag remained. Declined names stay in txtCateg and are still returned by
            // Tags.
            DBStaticMbr.transaction.Commit();

            // Setting DialogResult on a modal form closes it, and the caller then reads the
            // properties.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Sets the icon folder.
        /// </summary>
        private void SetIconFolder()
        {
            // Get the path to the category directory.
            m_szIconFolder = WRTools.GetIconFolder();
        }

        /// <summary>
        /// Handles the Click event of the btnAddCategory control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnAddCategory_Click( object sender, System.EventArgs e )
        {
            // The menu opens just below the button's bottom-left corner.
            contextMenuCateg.Show( btnAddCategory, new Point( 0, btnAddCategory.Height ) );
        }

        /// <summary>
        /// Handles the Leave event of the txtCateg control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void txtCateg_Leave( object sender, System.EventArgs e )
        {
            // Normalizes the box when focus leaves it: entries are trimmed, empty ones dropped,
            // later repeats (ignoring case) removed, and the rest joined with ", ". For example, "
            // a,B , A,, c" becomes "a, B, c".
            string[]  arrCats  = txtCateg.Text.Split( ',' );
            string szCatsNames = string.Empty;

            for( int i = 0; i < arrCats.Length; i++ )
            {
                string szCatName = arrCats[i].Trim().ToUpper();

                if( szCatName.Length == 0 )
                    continue;

                bool fRepeated = false;
                
                // Check if it's repeted, so that it doesn't enter twice 
                for( int k = 0; k < i; k++ )
                {
                    // Each piece is checked against every earlier piece, so the first spelling is
                    // the one kept.
                    if( szCatName == arrCats[k].Trim().ToUpper() )
                    {
                        fRepeated = true;
                        break;
                    }
                }

                if( !fRepeated )
                {
                    if( szCatsNames.Length > 0 )
                        szCatsNames += ", ";

                    szCatsNames += arrCats[i].Trim();
                }
            }
			// The text is always rewritten, even when nothing changed.
			txtCateg.Text = szCatsNames;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the name of the login.
        /// </summary>
        /// <value>The name of the login.</value>
        public string LoginName
        {
            // Empty text becomes null, as it does for Note, SiteName, UserName and Password.
            get { return (txtName.Text.Length == 0) ? null : txtName.Text; }
        }

        /// <summary>
        /// Gets the tags.
        /// </summary>
        /// <value>The tags.</value>
        public string Tags
        {
            // Unlike the other text properties, Tags returns the raw text and never null.
            get { return txtCateg.Text; }
        }
        
        /// <summary>
        /// Gets the note.
        /// </summary>
        /// <value>The note.</value>
        public string Note
        {
            get { return (txtNote.Text.Length == 0) ? null : txtNote.Text; }
        }

        /// <summary>
        /// Gets the name of the site.
        /// </summary>
        /// <value>The name of the site.</value>
        public string SiteName
        {
            get { return (txtSite.Text.Length == 0) ? null : txtSite.Text; }
        }

        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        /// <value>The name of the user.</value>
        public string UserName
        {
            get { return (txtUser.Text.Length == 0) ? null : txtUser.Text; }
        }

        /// <summary>
        /// Gets the password.
        /// </summary>
        /// <value>The password.</value>
        public string Password
        {
            get { return (txtPass.Text.Length == 0) ? null : txtPass.Text; }
        }
        
        /// <summary>
        /// Gets a value indicating whether this instance has expiration date.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has expiration date; otherwise, <c>false</c>.
        /// </value>
        public bool HasExpirationDate
        {
            // Callers should check this before using Expiration, which always returns the picker's
            // value.
            get { return m_fSetDate; }
        }

        /// <summary>
        /// Gets the expiration.
        /// </summary>
        /// <value>The expiration.</value>
        public DateTime Expiration
        {
            // When no date was set, this is the default chosen at Load: three months after that
            // day.
            get { return dtExpiration.Value; }
        }

        /// <summary>
        /// Gets the icon ID.
        /// </summary>
        /// <value>The icon ID.</value>
        public int IconID
        {
            // The id comes either from Load's default or from the last icon the database accepted.
            get { return m_nIconID; }
        }

        /// <summary>
        /// Gets or sets the icon path.
        /// </summary>
        /// <value>The icon path.</value>
        public string   IconPath
        { 
            get { return m_szIconPath; } 
            set 
            { 
                // The index is cleared before the list is emptied, so the button does not point at
                // a removed image.
                btnChangeIcon.ImageIndex = -1;
                imageList.Images.Clear();
                // The new icon becomes image 0 only if it loads into the list; otherwise the
                // button shows no image.
                if( WRTools.AddToImageList( imageList, value) )
                {
                    btnChangeIcon.ImageIndex = 0;
                }

                // The path is stored even when loading the image failed.
                m_szIconPath = value; 
            }
        }
        #endregion
    }
}
