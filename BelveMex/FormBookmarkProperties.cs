/*
 * A dialog that shows and edits one stored bookmark: its name, tags, note and icon, read from and
 * written to a SQL Server CE database. It also has buttons to navigate to the bookmark and to
 * create shortcuts to it. The caller constructs it with a bookmark ID, calls
 * InitDialogFromBookmarkID to fill the fields, and then sets Callback, because that method clears
 * it. The TextChanged handlers and ChangeIcon raise change flags and enable Save. Applay_Click
 * writes only the flagged parts inside one transaction. It then commits, notifies and closes, or
 * rolls back and undoes the tags it added in memory.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.Xml;
using System.IO;
using System.Collections;

namespace BelveMex
{
    /// <summary>
    /// Applay and panelBackground are not declared here, so they come from the CustomDialog base;
    /// Applay serves as the Save button.
    /// </summary>
    public class FormBookmarkProperties : CustomDialog
    {
        private Label label4 = null;
        private TextBox textBoxNote = null;
        private TextBox txtCateg = null;
        private TextBox textTaskName = null;
        private Label label2 = null;
        private Label label1 = null;
        private Label label5 = null;
        private PictureBox pictureBox1 = null;
        /// <summary>
        /// The bookmark key passed to every database call, to shortcut creation, to RunTask and to
        /// EditDlgMgr; stays -1 until the constructor sets it.
        /// </summary>
        private int m_TaskID = -1;
        private Button btnAdd;
        /// <summary>
        /// The four change flags are set by the edit handlers and cleared in Load, and Applay_Click
        /// writes only the parts whose flag is set.
        /// </summary>
        private bool m_fIconChanged = false;
        private bool m_fTaskChanged = false;
        private bool m_fCategChanged = false;
        private bool m_fNoteChanged = false;
        /// <summary>
        /// Names of all known tags, kept in the same order as the items of contextMenuCateg; used
        /// for case-insensitive new-tag checks and for trimming back on rollback.
        /// </summary>
        private ArrayList m_arrAllCateg = new ArrayList();
        private ContextMenu contextMenuCateg;
        private ContextMenu contextMenuShortcuts;
        /// <summary>
        /// Full path of the icon now shown, which may be an unsaved pick; stays null until the
        /// IconPath setter runs.
        /// </summary>
        private string m_IconPath = null;
        private string m_RealIconPath = string.Empty;
        /// <summary>
        /// Folder from WRTools that icon names are resolved against and that picked icons are
        /// copied into.
        /// </summary>
        private string m_IconFolder = string.Empty;
        private string m_RealTaskName = null;
        private System.ComponentModel.IContainer components;
        private ImageList imageList;
        private TableLayoutPanel tlpLogins;
        private Panel panel1;
        private Button btnChangeIcon;
        private Panel panel2;
        private TableLayoutPanel tlpInnerLogin;
        private Button btnRunTask;
        private Button btnAddShortcut;
        private Label label3;
        private TextBox txtSite;
        /// <summary>
        /// Called with the bookmark ID after a successful commit; set through the Callback
        /// property.
        /// </summary>
        CALLBACK m_RefreshTasks = null;

        /// <summary>
        /// Only stores the ID; the fields stay empty until InitDialogFromBookmarkID runs.
        /// </summary>
        public FormBookmarkProperties(int nTaskID)
        {
            InitializeComponent();
            m_TaskID = nTaskID;
            // Must run before InitDialogFromBookmarkID and InitMenu, which both build icon paths
            // from m_IconFolder.
            SetIconFolder();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>	
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBookmarkProperties));
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxNote = new System.Windows.Forms.TextBox();
            this.txtCateg = new System.Windows.Forms.TextBox();
            this.textTaskName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.contextMenuCateg = new System.Windows.Forms.ContextMenu();
            this.contextMenuShortcuts = new System.Windows.Forms.ContextMenu();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.tlpLogins = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tlpInnerLogin = new System.Windows.Forms.TableLayoutPanel();
            this.btnChangeIcon = new System.Windows.Forms.Button();
            this.btnRunTask = new System.Windows.Forms.Button();
            this.btnAddShortcut = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.txtSite = new System.Windows.Forms.TextBox();
            this.panelBackground.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.tlpLogins.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tlpInnerLogin.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBackground
            // 
            this.panelBackground.Controls.Add(this.tlpLogins);
            this.panelBackground.Size = new System.Drawing.Size(543, 353);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 87);
            this.label4.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(33, 15);
            this.label4.TabIndex = 75;
            this.label4.Text = "N&ote";
            // 
            // textBoxNote
            // 
            this.textBoxNote.AcceptsReturn = true;
            this.textBoxNote.AcceptsTab = true;
            this.textBoxNote.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tlpInnerLogin.SetColumnSpan(this.textBoxNote, 3);
            this.textBoxNote.Location = new System.Drawing.Point(45, 84);
            this.textBoxNote.Margin = new System.Windows.Forms.Padding(0);
            this.textBoxNote.Multiline = true;
            this.textBoxNote.Name = "textBoxNote";
            this.textBoxNote.Size = new System.Drawing.Size(448, 175);
            this.textBoxNote.TabIndex = 4;
            this.textBoxNote.TextChanged += new System.EventHandler(this.textBoxNote_TextChanged);
            this.textBoxNote.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxNote_KeyPress);
            // 
            // txtCateg
            // 
            this.txtCateg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tlpInnerLogin.SetColumnSpan(this.txtCateg, 2);
            this.txtCateg.Location = new System.Drawing.Point(45, 30);
            this.txtCateg.Margin = new System.Windows.Forms.Padding(0);
            this.txtCateg.Name = "txtCateg";
            this.txtCateg.Size = new System.Drawing.Size(424, 23);
            this.txtCateg.TabIndex = 1;
            this.txtCateg.TextChanged += new System.EventHandler(this.txtCateg_TextChanged);
            this.txtCateg.Leave += new System.EventHandler(this.txtCateg_Leave);
            // 
            // textTaskName
            // 
            this.textTaskName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tlpInnerLogin.SetColumnSpan(this.textTaskName, 2);
            this.textTaskName.Location = new System.Drawing.Point(45, 2);
            this.textTaskName.Margin = new System.Windows.Forms.Padding(0);
            this.textTaskName.Name = "textTaskName";
            this.textTaskName.Size = new System.Drawing.Size(424, 23);
            this.textTaskName.TabIndex = 0;
            this.textTaskName.TextChanged += new System.EventHandler(this.textTaskName_TextChanged);
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 34);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(32, 15);
            this.label2.TabIndex = 64;
            this.label2.Text = "&Tags";
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(39, 15);
            this.label1.TabIndex = 63;
            this.label1.Text = "&Name";
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Location = new System.Drawing.Point(64, 14);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(411, 24);
            this.label5.TabIndex = 0;
            this.label5.Text = "Set the name, tag and note.";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(48, 48);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 73;
            this.pictureBox1.TabStop = false;
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAdd.BackColor = System.Drawing.Color.Transparent;
            this.btnAdd.ForeColor = System.Drawing.SystemColors.ActiveBorder;
            this.btnAdd.Image = ((System.Drawing.Image)(resources.GetObject("btnAdd.Image")));
            this.btnAdd.Location = new System.Drawing.Point(469, 30);
            this.btnAdd.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(24, 24);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            if (this.imageList.Images.Count > 0) // no image data in the .resx: the list stays empty
            this.imageList.Images.SetKeyName(0, "");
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
            this.tlpLogins.Size = new System.Drawing.Size(543, 353);
            this.tlpLogins.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(24, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(493, 1);
            this.panel1.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.AutoSize = true;
            this.panel2.Controls.Add(this.pictureBox1);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(24, 9);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(493, 48);
            this.panel2.TabIndex = 2;
            // 
            // tlpInnerLogin
            // 
            this.tlpInnerLogin.ColumnCount = 4;
            this.tlpInnerLogin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpInnerLogin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpInnerLogin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 282F));
            this.tlpInnerLogin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tlpInnerLogin.Controls.Add(this.btnChangeIcon, 3, 0);
            this.tlpInnerLogin.Controls.Add(this.label1, 0, 0);
            this.tlpInnerLogin.Controls.Add(this.label2, 0, 1);
            this.tlpInnerLogin.Controls.Add(this.label4, 0, 3);
            this.tlpInnerLogin.Controls.Add(this.textBoxNote, 1, 3);
            this.tlpInnerLogin.Controls.Add(this.txtCateg, 1, 1);
            this.tlpInnerLogin.Controls.Add(this.textTaskName, 1, 0);
            this.tlpInnerLogin.Controls.Add(this.btnRunTask, 1, 4);
            this.tlpInnerLogin.Controls.Add(this.btnAddShortcut, 2, 4);
            this.tlpInnerLogin.Controls.Add(this.btnAdd, 3, 1);
            this.tlpInnerLogin.Controls.Add(this.label3, 0, 2);
            this.tlpInnerLogin.Controls.Add(this.txtSite, 1, 2);
            this.tlpInnerLogin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpInnerLogin.Location = new System.Drawing.Point(24, 63);
            this.tlpInnerLogin.Name = "tlpInnerLogin";
            this.tlpInnerLogin.RowCount = 5;
            this.tlpInnerLogin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tlpInnerLogin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tlpInnerLogin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tlpInnerLogin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpInnerLogin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tlpInnerLogin.Size = new System.Drawing.Size(493, 287);
            this.tlpInnerLogin.TabIndex = 0;
            // 
            // btnChangeIcon
            // 
            this.btnChangeIcon.AutoSize = true;
            this.btnChangeIcon.BackColor = System.Drawing.Color.Transparent;
            this.btnChangeIcon.ForeColor = System.Drawing.Color.Transparent;
            this.btnChangeIcon.ImageList = this.imageList;
            this.btnChangeIcon.Location = new System.Drawing.Point(469, 1);
            this.btnChangeIcon.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.btnChangeIcon.Name = "btnChangeIcon";
            this.btnChangeIcon.Size = new System.Drawing.Size(24, 24);
            this.btnChangeIcon.TabIndex = 1;
            this.btnChangeIcon.UseVisualStyleBackColor = false;
            this.btnChangeIcon.Click += new System.EventHandler(this.btnChangeIcon_Click);
            // 
            // btnRunTask
            // 
            this.btnRunTask.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnRunTask.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnRunTask.Location = new System.Drawing.Point(45, 261);
            this.btnRunTask.Margin = new System.Windows.Forms.Padding(0);
            this.btnRunTask.Name = "btnRunTask";
            this.btnRunTask.Size = new System.Drawing.Size(115, 24);
            this.btnRunTask.TabIndex = 5;
            this.btnRunTask.Text = "&Navigate";
            this.btnRunTask.Click += new System.EventHandler(this.btnRunTask_Click);
            // 
            // btnAddShortcut
            // 
            this.btnAddShortcut.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnAddShortcut.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnAddShortcut.Location = new System.Drawing.Point(187, 261);
            this.btnAddShortcut.Margin = new System.Windows.Forms.Padding(0);
            this.btnAddShortcut.Name = "btnAddShortcut";
            this.btnAddShortcut.Size = new System.Drawing.Size(125, 24);
            this.btnAddShortcut.TabIndex = 6;
            this.btnAddShortcut.Text = "&Add shortcut to";
            this.btnAddShortcut.Click += new System.EventHandler(this.btnAddShortcut_Click);
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 62);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(26, 15);
            this.label3.TabIndex = 79;
            this.label3.Text = "&Site";
            // 
            // txtSite
            // 
            this.txtSite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tlpInnerLogin.SetColumnSpan(this.txtSite, 3);
            this.txtSite.Location = new System.Drawing.Point(45, 58);
            this.txtSite.Margin = new System.Windows.Forms.Padding(0);
            this.txtSite.Name = "txtSite";
            this.txtSite.ReadOnly = true;
            this.txtSite.Size = new System.Drawing.Size(448, 23);
            this.txtSite.TabIndex = 3;
            this.txtSite.TextChanged += new System.EventHandler(this.textTaskName_TextChanged);
            // 
            // FormBookmarkProperties
            // 
            this.ClientSize = new System.Drawing.Size(543, 400);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FormBookmarkProperties";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Bookmark properties";
            this.Load += new System.EventHandler(this.FormBookmarkProperties_Load);
            this.Closed += new System.EventHandler(this.FormBookmarkProperties_Closed);
            this.panelBackground.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.tlpLogins.ResumeLayout(false);
            this.tlpLogins.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.tlpInnerLogin.ResumeLayout(false);
            this.tlpInnerLogin.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private void FormBookmarkProperties_Load(object sender, EventArgs e)
        {
            // Load runs when the form is first shown. If the fields were filled before that, their
            // TextChanged handlers have already set flags and enabled Save, so this resets them.
            Applay.Enabled = false;

            // The base class's Save button is routed to Applay_Click here, so saving works only
            // after Load.
            Applay.Click += new EventHandler(Applay_Click);
            Applay.Text = "&Save";
            m_fCategChanged = false;
            m_fIconChanged = false;
            m_fTaskChanged = false;
            m_fNoteChanged = false;
            // Tags are read from the database on each load, filling the tag menu and m_arrAllCateg
            // together.
            InitMenu();

            // Each item carries its location enum as an int, which ShortcutMenuItem_OnClick casts
            // back.
            contextMenuShortcuts.MenuItems.Add(new DataMenuItem((int)ShortcutTools.E_SHORTCUT_LOCATION.E_LOCATION_FAVORITES, "Favorites", new EventHandler(ShortcutMenuItem_OnClick)));
            contextMenuShortcuts.MenuItems.Add(new DataMenuItem((int)ShortcutTools.E_SHORTCUT_LOCATION.E_LOCATION_LINKS, "Links", new EventHandler(ShortcutMenuItem_OnClick)));
            contextMenuShortcuts.MenuItems.Add(new DataMenuItem((int)ShortcutTools.E_SHORTCUT_LOCATION.E_LOCATION_DESKTOP, "Desktop", new EventHandler(ShortcutMenuItem_OnClick)));
            contextMenuShortcuts.MenuItems.Add(new DataMenuItem((int)ShortcutTools.E_SHORTCUT_LOCATION.E_LOCATION_QUICK_LAUNCH, "Quick Launch", new EventHandler(ShortcutMenuItem_OnClick)));
        }

        /// <summary>
        /// Write-only. Setting it fires textTaskName_TextChanged, so it sets m_fTaskChanged until
        /// Load clears it.
        /// </summary>
        public string TaskName
        {
            set
            {
                textTaskName.Text = value;
                // Keeps the loaded name apart from edits. Shortcuts are made with the stored name,
                // not unsaved text.
                m_RealTaskName = value;
            }
        }
        /// <summary>
        /// Setting the note fires textBoxNote_TextChanged in the same way.
        /// </summary>
        public string TaskNote
        {
            set
            {
                textBoxNote.Text = value;
            }
        }
        public string CategName
        {
            set
            {
                txtCateg.Text = value;
            }
        }
        /// <summary>
        /// Used for the loaded icon, for the user's pick and for the copied icon after a save; each
        /// set reloads the button image.
        /// </summary>
        public string IconPath
        {
            set
            {
                // Clear the index before emptying the list. Index 0 is set again only when the new
                // icon loaded, so a bad path shows no image.
                btnChangeIcon.ImageIndex = -1;
                imageList.Images.Clear();
                
                // AddToImageList reports whether the icon could be added; on false the button
                // keeps ImageIndex -1.
                if (WRTools.AddToImageList(imageList, value))
                {
                    btnChangeIcon.ImageIndex = 0;
                }

                // Recorded even when loading failed, so ChangeIconForTask still works from this
                // path.
                m_IconPath = value;
            }
        }
    private void btnAdd_Click(object sender, EventArgs e)
    {
      // Show the tag menu just below the button.
      contextMenuCateg.Show(btnAdd, new Point(0, btnAdd.Height));
    }

    private void SetIconFolder()
		{
      m_IconFolder = WRTools.GetIconFolder();
		}

		/// <summary>
		/// Returns false after an assert message when the bookmark has no row, and true once every
		/// field is filled.
		/// </summary>
		public bool InitDialogFromBookmarkID()
		{	
			// The query returns one row per tag link. The first row supplies the name and icon,
			// and all rows supply tag names.
			using (EldaFen.DataSetTasks ds = EldaFen.DBStaticMbr.dbinterface.GetTasks(m_TaskID))
      {
      if (null == ds || ds.Tasks.Rows.Count == 0)
      {
        ControlPanelMessage.ShowAssertOnly(String.Format("Incorect macroid ({0})", m_TaskID.ToString()));
        return false;
      }
      
      EldaFen.DataSetTasks.TasksRow bookmarksRow = (EldaFen.DataSetTasks.TasksRow)ds.Tasks.Rows[0];
			
      // The TaskName setter also records m_RealTaskName for shortcuts.
      this.TaskName = !bookmarksRow.IsTaskNameNull() ? bookmarksRow.TaskName : string.Empty;

      string iconPath = string.Empty;

      if (!bookmarksRow.IsIconNameNull())
      {
       iconPath = WRTools.GetIconPath(m_IconFolder, bookmarksRow.IconName);
      }

      // An empty path when the row has no icon name; the setter then leaves the button without an
      // image.
      IconPath = iconPath;
      // Icon path as stored, used for shortcuts. m_IconPath follows the user's unsaved choice
      // instead.
      m_RealIconPath = iconPath;
      
			// The note and the script are fetched by separate calls, not from the task rows.
			TaskNote = EldaFen.DBStaticMbr.dbinterface.GetTaskNote(m_TaskID);
			
			XmlDocument docScript = new XmlDocument();
      // The script is XML whose first node carries the site in its URL attribute.
      docScript.LoadXml(EldaFen.DBStaticMbr.dbinterface.GetTaskScript(m_TaskID));
      txtSite.Text = docScript.FirstChild.Attributes["URL"].Value;

      // Any earlier callback is cleared here, so callers must set Callback after this call.
      Callback = null;

      string szAllCateg = string.Empty;
      ArrayList arrCateg = new ArrayList();

      // The first row's tag starts both the comparison list and the joined text.
      if (!bookmarksRow.IsCategoryNameNull())
      {
        szAllCateg = bookmarksRow.CategoryName;
        arrCateg.Add(szAllCateg);
      }

      // Starting from the second row, collect distinct tag names joined by ", ". This comparison
      // is exact and case-sensitive.
      for (int i = 1; i < ds.Tasks.Rows.Count; i++)
      {
        bookmarksRow = (EldaFen.DataSetTasks.TasksRow)ds.Tasks.Rows[i];

        if (!bookmarksRow.IsCategoryNameNull())
        {
          string name = bookmarksRow.CategoryName;
          bool exist = false;

          foreach(string n in arrCateg)
          {
            if (n == name)
            {
              exist = true;
              break;
            }
          }

          if (!exist)
          {
            arrCateg.Add(name);

            if (szAllCateg.Length > 0)
            {
              szAllCateg += ", ";
            }

            szAllCateg += name;
          }
        }
      }

      // Setting the text fires txtCateg_TextChanged, which Load later clears.
      CategName = szAllCateg;
      }

			return true;
		}

    /// <summary>
    /// Rows with a null tag name are skipped. Each remaining tag adds one menu item and one
    /// m_arrAllCateg entry, in the same order, which the rollback trimming in Applay_Click depends
    /// on.
    /// </summary>
    private void InitMenu()
    {
      EldaFen.DataSetCategoriesIcons ds = EldaFen.DBStaticMbr.dbinterface.GetCategoriesAndIcons();

      if (null == ds)
      {
        return;
      }

      foreach (EldaFen.DataSetCategoriesIcons.CategoriesRow row in ds.Categories.Rows)
      {
         if(row == null)
         {
           continue;
         }
         
         string szName = string.Empty;
        
         if(!row.IsCategoryNameNull())
         {
            szName = row.CategoryName;
            int nID = row.CategoryID;
            string szIconPath = string.Empty;

            if (!row.IsIconNameNull())
            {
              // A tag without an icon name gets an empty icon path for its menu item.
              szIconPath = WRTools.GetIconPath(m_IconFolder, row.IconName);
            }

            this.contextMenuCateg.MenuItems.Add(new IconMenuItem(szName, szIconPath, new EventHandler(MenuItem_OnClick), Shortcut.None));
            m_arrAllCateg.Add(szName);
         }
      }
    }

		/// <summary>
		/// Adds the picked tag to the front of the box. For example, with "b, c" in the box,
		/// picking "a" gives "a, b, c", while picking "B" changes nothing.
		/// </summary>
		private void MenuItem_OnClick(object sender, EventArgs e)
		{
      string[] arrNames = txtCateg.Text.Split(new char[]{','});
      
      foreach(string str in arrNames)
      {
        // Ignore a menu pick already in the box (case-insensitive). Otherwise the tag is put first
        // in the list.
        if(str.Trim().ToUpper() == ((MenuItem)sender).Text.ToUpper())
        {
          return;
        }
      }

			// An empty box takes the name alone, so no trailing ", " is left.
			this.txtCateg.Text = this.txtCateg.Text.Length == 0 ? ((MenuItem)sender).Text : this.txtCateg.Text.Insert(0, ((MenuItem)sender).Text + ", "); 
		}

    /// <summary>
    /// Creates a shortcut at the chosen location from the stored name and icon, so unsaved edits
    /// are not used; a failure shows the returned description.
    /// </summary>
    private void ShortcutMenuItem_OnClick(object sender, EventArgs e)
    {
      DataMenuItem mi = (DataMenuItem)sender;

      if (null == mi)
      {
        return;
      }

      int nBookmarkID = m_TaskID;
      string szIconPath = m_RealIconPath;
      // ItemData holds the location enum stored as int when the menu was built.
      ShortcutTools.E_SHORTCUT_LOCATION eLocation = (ShortcutTools.E_SHORTCUT_LOCATION)mi.ItemData;
      string szErrDescr = null;

      // CreateTaskShortcut fills szErrDescr on failure, and it is shown in the error text.
      if (!ShortcutTools.ShortcutMgr.CreateTaskShortcut(nBookmarkID, m_RealTaskName, szIconPath, eLocation, out szErrDescr))
      {
        string szError = string.Format("Error creating shortcut: {0}", szErrDescr);
        ControlPanelMessage.ShowErrorDialog(szError);
      }
    }

    private void txtCateg_TextChanged(object sender, EventArgs e)
    {
      m_fCategChanged = true;
      Applay.Enabled = true;
    }

    /// <summary>
    /// Nothing is written to the database here. The pick only changes the shown icon and
    /// m_IconPath, and the flag makes Save copy it and store it.
    /// </summary>
    private void ChangeIcon()
    {
      OpenFileDialog openFileDialog = new OpenFileDialog();

			string szBaseIconDir = m_IconFolder;
      openFileDialog.InitialDirectory = szBaseIconDir;

			openFileDialog.Filter = "ico files (*.ico)|*.ico";
			openFileDialog.FilterIndex = 1;
			// RestoreDirectory puts the process's current directory back after the dialog closes.
			openFileDialog.RestoreDirectory = true;
      openFileDialog.AddExtension = true;

      if (openFileDialog.ShowDialog() == DialogResult.OK)
      {
        // A typed name that does not exist is ignored, leaving the icon and flags unchanged.
        if (!File.Exists(openFileDialog.FileName))
        {
          return;
        }
        
        IconPath = openFileDialog.FileName;
        m_fIconChanged = true;   
        Applay.Enabled = true;    
      }
 		}

    /// <summary>
    /// Runs inside the caller's transaction. Returning false tells Applay_Click to roll back.
    /// </summary>
    private bool ChangeIconForTask(SqlCeTransaction trans)
    {
      // Splits m_IconPath at its last separator to get its folder with no trailing separator, e.g.
      // "C:\icons\star.ico" gives "C:\icons". That folder is then compared with m_IconFolder.
      int nIndex = m_IconPath.LastIndexOf(Path.DirectorySeparatorChar);
      string szIconPath = m_IconPath;

      string szBaseIconDir = m_IconFolder;
      szIconPath = szIconPath.Remove(nIndex, szIconPath.Length - nIndex);
      
      if (szIconPath != szBaseIconDir)
      {
        try
        {
          // The chosen icon is copied into the icon folder under its own file name. Because
          // overwrite is false, an existing file with that name raises IOException, which aborts
          // the save.
          szIconPath = szBaseIconDir + m_IconPath.Remove(0, szIconPath.Length);
          File.Copy(m_IconPath, szIconPath, false);
        }
        catch (IOException e)
        {
          ControlPanelMessage.ShowErrorDialog(e.Message);
          return false;
        }
        catch (UnauthorizedAccessException e)
        {
          ControlPanelMessage.ShowErrorDialog(e.Message);
          return false;
        }
      }
      else
      {
        // The icon already lies in the icon folder, so no copy is made.
        szIconPath = m_IconPath;
      }

      nIndex = szIconPath.LastIndexOf(Path.DirectorySeparatorChar);
      
      // Strip folder and extension to get the icon name stored in the database, e.g.
      // "C:\icons\star.ico" gives "star".
      string szIconName = szIconPath.Remove(0, nIndex + 1);
      nIndex = szIconName.LastIndexOf(".");
      szIconName = szIconName.Remove(nIndex, szIconName.Length - nIndex);

      // Looks up the icon by bare name inside the transaction, or inserts it; -1 means failure.
      int nIconID = EldaFen.DBStaticMbr.dbinterface.GetIconIDOrInsertIcon(trans, szIconName);

      if (nIconID == -1)
      {
        ControlPanelMessage.ShowErrorDialog("Change icon failed.");
        return false;
      }

      // Points the bookmark at that icon ID inside the same transaction.
      bool bRes = EldaFen.DBStaticMbr.dbinterface.SetIconForTask(trans, m_TaskID, nIconID);

      if (!bRes)
      {
        ControlPanelMessage.ShowErrorDialog("Change icon failed.");
        return false;
      }

      // The save counts as successful only if the icon now exists in the icon folder as name +
      // ".ico". Otherwise false leads to a rollback.
      string szIconPath2 = szBaseIconDir + Path.DirectorySeparatorChar + szIconName + ".ico";
      if (File.Exists(szIconPath2))
      {
        // The button is reloaded from the icon-folder copy, and m_IconPath follows it.
        IconPath = szIconPath2;

        return true;
      }
      else
      {
        return false;
      }
    }

    private void textTaskName_TextChanged(object sender, EventArgs e)
    {
      m_fTaskChanged = true;
      Applay.Enabled = true;
    }
    private void textBoxNote_TextChanged(object sender, EventArgs e)
    {
      m_fNoteChanged = true;
      Applay.Enabled = true;
    }

    public CALLBACK Callback
    {
      set
      {
        m_RefreshTasks = value;
      }
    }

    /// <summary>
    /// Order: tag check, transaction, icon, tags, then the name and note update, then commit. Every
    /// failure jumps to EXCEPTIONAL_EXIT, which rolls back everything written in this call.
    /// </summary>
    private void Applay_Click(object sender, EventArgs e)
    {
      // A bookmark must keep at least one tag before anything is written.
      if (txtCateg.Text.Length == 0)
      {
        ControlPanelMessage.ShowErrorDialog("You must enter a tag.");

        return;
      }

      // The transaction is kept in a shared static member, so helper calls can use it too.
      EldaFen.DBStaticMbr.transaction = EldaFen.DBStaticMbr.dbinterface.ConnectionStorage.BeginTransaction();

      // Snapshot of the known tag count taken before anything is added. The failure path trims
      // back to this number.
      int nCount = m_arrAllCateg.Count;

      if (m_fIconChanged)
      {
        bool bRes = ChangeIconForTask(EldaFen.DBStaticMbr.transaction);

        if (!bRes)
        {
          goto EXCEPTIONAL_EXIT;
        }
      }

      if (m_fCategChanged)
      {
        // The split keeps spaces and empty pieces; both loops below trim and skip blanks.
        string[] arrNames = txtCateg.Text.Split(new char[]{','});
        // Collects the typed names found neither in m_arrAllCateg nor earlier in this list,
        // compared case-insensitively, so "x, X" yields one entry "x".
        ArrayList arrNewCategs = new ArrayList();
        {
          string szAdd = string.Empty;

          foreach (string name in arrNames)
          {
            if (name.Trim().Length == 0)
            {
              continue;
            }
            
            string szName = name.Trim();
            bool exist = false;

            foreach (string szExistCat in m_arrAllCateg)
            {
              // Tag names are compared case-insensitively, so "News" typed against an existing
              // "news" is not offered as new.
              if (szName.ToUpper() == szExistCat.ToUpper())//add only new
              {
                exist = true;
                break;
              }
            }

            if (!exist)
            {
              foreach (string szExistCat in arrNewCategs)
              {
                if (szName.ToUpper() == szExistCat.ToUpper())//add only new
                {
                  exist = true;
                  break;
                }
              }

              if (!exist)
              {
                // One name per line, for the confirmation prompt.
                szAdd += szName + Environment.NewLine;
                arrNewCategs.Add(szName);
              }
            }
          }

          // Tags are created only if the user answers Yes. Declining still goes on to link the
          // bookmark to every typed name.
          if (szAdd.Length > 0 && DialogResult.Yes == ControlPanelMessage.ShowYesNoDialog(String.Format("This tags do not exists, {0}Do you want to create them?{0}{1}", Environment.NewLine, szAdd)))
          {
            int nIconID;
            string szIconFile;

            // Every newly created tag gets the first icon from the icon table.
            WRTools.GetFirstIcon(EldaFen.DBStaticMbr.transaction, out szIconFile, out nIconID);

            // New menu items show the icon of that first icon-table entry.
            string szIconPath = WRTools.GetIconPath(m_IconFolder, szIconFile);

            foreach (string name in arrNewCategs)
            {
              if (name.Length == 0)
              {
                continue;
              }

              // A failed AddCategory jumps to the rollback, and tags already appended in memory
              // are trimmed there.
              bool bRes = EldaFen.DBStaticMbr.dbinterface.AddCategory(EldaFen.DBStaticMbr.transaction, name, nIconID);

              if (bRes)
              {
                m_arrAllCateg.Add(name);
                contextMenuCateg.MenuItems.Add(new IconMenuItem(name, szIconPath, new EventHandler(MenuItem_OnClick), Shortcut.None));
              }
              else
              {
                goto EXCEPTIONAL_EXIT;
              }
            }
          }
        }

        // Every tag link for this bookmark is dropped and then rebuilt from the text box, so the
        // saved set always equals what was typed. Any failure here rolls back the whole save.
        if (!EldaFen.DBStaticMbr.dbinterface.RemoveTaskFromCategories(EldaFen.DBStaticMbr.transaction, m_TaskID))
        {
          goto EXCEPTIONAL_EXIT;
        }

        // Pieces are trimmed, so " news" links to "news" and a blank piece is skipped.
        foreach (string name in arrNames)
        {
          if (name.Trim().Length == 0)
          {
            continue;
          }

          // Links by trimmed name. A name that was declined above, or that does not exist, makes
          // this return false, and the whole save rolls back.
          bool bRes = EldaFen.DBStaticMbr.dbinterface.AddTaskToCategory(EldaFen.DBStaticMbr.transaction, m_TaskID, name.Trim());

          if (!bRes)
          {
            goto EXCEPTIONAL_EXIT;
          }
        }
      }

      //examine whether some of the values for the Tasks table is changed
      string szUpdate = string.Empty;

      if (m_fTaskChanged)
      {
        // Single quotes are doubled for the SQL literal, e.g. Joe's becomes 'Joe''s'.
        szUpdate += String.Format("TaskName = '{0}'", textTaskName.Text.Replace("'","''"));
      }
				
      if (m_fNoteChanged)
      {
				if (szUpdate.Length > 0)
        {
					szUpdate += ", ";
				}

        szUpdate += String.Format("Note = '{0}'", textBoxNote.Text.Replace("'", "''"));
			}
			
      if (szUpdate.Length > 0)//there are changes for the Tasks table
      {
        // DateChanged is stamped only when the name or note changed. Tag and icon changes alone
        // leave it as is.
        szUpdate += ", DateChanged = GetDate()";
        // With only the name changed on bookmark 7, this gives "Update Tasks set TaskName = 'x',
        // DateChanged = GetDate() where TaskID = 7".
        szUpdate = string.Format("{0} {1} where TaskID = {2}","Update Tasks set", szUpdate, m_TaskID.ToString());

        bool bRes = EldaFen.DBStaticMbr.dbinterface.ExecuteNonQueryCommand(EldaFen.DBStaticMbr.transaction, szUpdate);

        if (!bRes)
        {
          goto EXCEPTIONAL_EXIT;
        }
      }

      // Nothing from the icon, tag or Tasks steps is kept unless this commit is reached.
      EldaFen.DBStaticMbr.transaction.Commit();

      // Other parts are told to refresh only after the commit, and only for name, tag or icon
      // changes. A note-only edit is not announced.
      if (m_fTaskChanged || m_fCategChanged || m_fIconChanged)
      {
        WRCommunication.WRComm.UpdateWRState();
      }

      // The refresh callback runs after the commit, so the caller reads saved data.
      if (m_RefreshTasks != null)
      {
        m_RefreshTasks(m_TaskID);
      }

      // Closing raises Closed, which unregisters the dialog.
      this.Close();

      return;

// Undo the rollback's side effects in memory as well. Tags appended to m_arrAllCateg and to
// contextMenuCateg during this save sit at index nCount and beyond. Removing at nCount until the
// count matches drops exactly those. This only works while both lists are filled in the same
// order, as InitMenu and the add loop above do.
EXCEPTIONAL_EXIT:
      EldaFen.DBStaticMbr.transaction.Rollback();
        //delete the added categories      
      while (m_arrAllCateg.Count > nCount)
      {
        m_arrAllCateg.RemoveAt(nCount);
        this.contextMenuCateg.MenuItems.RemoveAt(nCount);
      }

      // The dialog stays open with its flags still set, so the user can correct the input and save
      // again.
      ControlPanelMessage.ShowErrorDialog("Save bookmark failed.");
      return;
    }

    /// <summary>
    /// The cleaned text is written back only on Leave, so duplicates typed since can reach
    /// Applay_Click if Save is clicked without leaving the box.
    /// </summary>
    private void txtCateg_Leave(object sender, EventArgs e)
    {
      // On leaving, remove empty pieces and case-insensitive duplicates, keeping the first
      // spelling. For example "a, B,,b" becomes "a, B".
      string[] arrNames = txtCateg.Text.Split(new char[] { ',' });
      string szWithoutDupl = string.Empty;

      for (int i = 0; i < arrNames.Length; ++i)
      {
        // Pieces are compared trimmed and upper-cased, but the trimmed original spelling is what
        // is written back.
        string name = arrNames[i].Trim().ToUpper();

        if(name.Length == 0)
        {
          continue;
        }

        bool exist = false;

        // Each piece is checked against every earlier piece, including blank and duplicate ones,
        // which changes nothing since those give the same result.
        for (int j = 0; j < i; ++j)
        {
          if (name == arrNames[j].Trim().ToUpper())
          {
            exist = true;
            break;
          }
        }

        if (!exist)
        {
          if (szWithoutDupl.Length > 0)
          {
            szWithoutDupl += ", ";
          }

          szWithoutDupl += arrNames[i].Trim();
        }
      }

      txtCateg.Text = szWithoutDupl;
    }

    private void btnAddShortcut_Click(object sender, EventArgs e)
    {
       contextMenuShortcuts.Show(btnAddShortcut, new Point(0, btnAddShortcut.Height));
    }

    private void textBoxNote_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      // Ctrl+A arrives as character 1. A multiline TextBox does not select all on it by itself, so
      // it is handled here.
      const char CTRL_A = '\x1';

      if (e.KeyChar == CTRL_A)
      {
        textBoxNote.SelectAll();
        e.Handled = true;
      }
    }

    /// <summary>
    /// Passes only the bookmark ID to WRComm.RunTask.
    /// </summary>
    private void btnRunTask_Click(object sender, EventArgs e)
    {
      WRCommunication.WRComm.RunTask(m_TaskID);
    }

    private void FormBookmarkProperties_Closed(object sender, EventArgs e)
    {
      // Unregister this dialog so the bookmark can be opened for editing again.
      EditDlgMgr.RemoveEditDialog(EDIT_DLG_TYPE.DLG_BOOKMARKS, m_TaskID);
    }

    private void btnChangeIcon_Click(object sender, EventArgs e)
    {
      ChangeIcon();
    }

    /// <summary>
    /// Pairs a tag name with its ID, and ToString returns the name so the object displays as that
    /// name.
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
  }
}
