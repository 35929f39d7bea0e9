/*
 * Lets the user view and edit one macro task's name, tags, note, icon and accelerator flag, then
 * saves the changed parts to the database in one transaction. A caller constructs the form with a
 * task ID and calls InitDialogFromTaskID to fill the controls; it must set Callback afterwards,
 * because the init method clears it. Each edit handler sets its own dirty flag and enables the
 * inherited Applay button. The Load handler resets those flags, so filling the controls before the
 * form is shown does not count as an edit. Applay_Click writes only the flagged parts and rolls
 * back on any failure.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Data.SqlServerCe;
using EldaFen;

namespace BelveMex
{
	public class FormTaskProperties : CustomDialog
	{
        /// <summary>
        /// Database ID of the task being edited; every load, save, run, schedule and shortcut
        /// action uses it.
        /// </summary>
        private int m_nTaskID;
        /// <summary>
        /// Names of all known tags, kept in the same order as the items in contextMenuCateg. The
        /// rollback in Applay_Click removes entries from both lists at the same index, so the two
        /// must stay aligned.
        /// </summary>
        private ArrayList m_arrAllCateg = new ArrayList();
        /// <summary>
        /// Dirty flags, one per editable part. Applay_Click writes a part to the database only when
        /// its flag is set.
        /// </summary>
        private bool m_fIconChanged;
        private bool m_fTaskChanged;
        private bool m_fCategChanged;
        private bool m_fNoteChanged;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textTaskName;
        private Button btnAddShortcut;
        private System.Windows.Forms.TextBox txtCateg;
        private ContextMenu contextMenuCateg;
        private System.Windows.Forms.Button btnAdd;
        private Button btnShowScript;
        private TextBox textBoxNote;
        private ContextMenu contextMenuShortcuts;
        private Button btnRunTask;
        /// <summary>
        /// Toggled rather than set on each checkbox change, so checking and then unchecking leaves
        /// it false and nothing is written.
        /// </summary>
        private bool m_fSearchChanged;
        private Label label5;
        private PictureBox pictureBox1;
        private Label label3;
        private Button btnShow;

        /// <summary>
        /// Path of the icon currently previewed, which may be an unsaved choice from the file
        /// dialog; ChangeIconForTask reads it.
        /// </summary>
        private String m_szIconPath;
        private Label label4;
        private ImageList imageList;

        /// <summary>
        /// Icon path as loaded from the database. Shortcuts use this value, not an unsaved
        /// selection.
        /// </summary>
        private string m_szRealIconPath = String.Empty;
        /// <summary>
        /// Task name as last assigned through TaskName; shortcuts and the schedule dialog use it
        /// instead of the text box's unsaved contents.
        /// </summary>
        private string m_szRealTaskName;
        /// <summary>
        /// Called with the task ID after a successful save; null means no refresh.
        /// </summary>
        private CALLBACK m_RefreshTasks;
        private String m_IconFolder = String.Empty;
        /// <summary>
        /// Flags value as loaded. Bit 0 backs the accelerator checkbox, and a save writes this
        /// value with bit 0 flipped.
        /// </summary>
        private int m_nTaskFlags;
        private Button btnSchedule;
        private GroupBox groupBox1;
        private TableLayoutPanel tableLayoutPanel1;
        private Button btnChangeIcon;
        private FlowLayoutPanel flowLayoutPanel1;
        private CheckBox chkBoxSearchTask;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Only stores the ID and resolves the icon folder; no data is loaded until
        /// InitDialogFromTaskID is called.
        /// </summary>
        public FormTaskProperties(int nTaskID)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_nTaskID = nTaskID;

            // Must run before InitDialogFromTaskID, InitMenu or ChangeIcon, which all build paths
            // from m_IconFolder.
            SetIconFolder();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormTaskProperties));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textTaskName = new System.Windows.Forms.TextBox();
            this.btnAddShortcut = new System.Windows.Forms.Button();
            this.txtCateg = new System.Windows.Forms.TextBox();
            this.contextMenuCateg = new System.Windows.Forms.ContextMenu();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnShowScript = new System.Windows.Forms.Button();
            this.btnRunTask = new System.Windows.Forms.Button();
            this.textBoxNote = new System.Windows.Forms.TextBox();
            this.contextMenuShortcuts = new System.Windows.Forms.ContextMenu();
            this.label5 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnShow = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.btnSchedule = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.btnChangeIcon = new System.Windows.Forms.Button();
            this.chkBoxSearchTask = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.panelBackground.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBackground
            // 
            this.panelBackground.Controls.Add(this.flowLayoutPanel1);
            this.panelBackground.Controls.Add(this.tableLayoutPanel1);
            this.panelBackground.Controls.Add(this.groupBox1);
            this.panelBackground.Controls.Add(this.btnShow);
            this.panelBackground.Controls.Add(this.label3);
            this.panelBackground.Controls.Add(this.label5);
            this.panelBackground.Controls.Add(this.pictureBox1);
            this.panelBackground.Size = new System.Drawing.Size(594, 350);
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(39, 15);
            this.label1.TabIndex = 7;
            this.label1.Text = "&Name";
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 34);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(32, 15);
            this.label2.TabIndex = 6;
            this.label2.Text = "&Tags";
            // 
            // textTaskName
            // 
            this.textTaskName.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textTaskName.Location = new System.Drawing.Point(48, 2);
            this.textTaskName.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.textTaskName.Name = "textTaskName";
            this.textTaskName.Size = new System.Drawing.Size(257, 23);
            this.textTaskName.TabIndex = 0;
            this.textTaskName.TextChanged += new System.EventHandler(this.textTaskName_TextChanged);
            // 
            // btnAddShortcut
            // 
            this.btnAddShortcut.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnAddShortcut.Location = new System.Drawing.Point(3, 86);
            this.btnAddShortcut.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnAddShortcut.Name = "btnAddShortcut";
            this.btnAddShortcut.Size = new System.Drawing.Size(128, 24);
            this.btnAddShortcut.TabIndex = 3;
            this.btnAddShortcut.Text = "&Add shortcut to";
            this.btnAddShortcut.Click += new System.EventHandler(this.btnAddShortcut_Click);
            // 
            // txtCateg
            // 
            this.txtCateg.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtCateg.Location = new System.Drawing.Point(48, 30);
            this.txtCateg.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.txtCateg.Name = "txtCateg";
            this.txtCateg.Size = new System.Drawing.Size(257, 23);
            this.txtCateg.TabIndex = 1;
            this.txtCateg.TextChanged += new System.EventHandler(this.txtCateg_TextChanged);
            this.txtCateg.Leave += new System.EventHandler(this.txtCateg_Leave);
            // 
            // btnAdd
            // 
            this.btnAdd.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(239)))));
            this.btnAdd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnAdd.ForeColor = System.Drawing.Color.Transparent;
            this.btnAdd.Image = ((System.Drawing.Image)(resources.GetObject("btnAdd.Image")));
            this.btnAdd.Location = new System.Drawing.Point(308, 30);
            this.btnAdd.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(24, 24);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnShowScript
            // 
            this.btnShowScript.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnShowScript.Location = new System.Drawing.Point(3, 58);
            this.btnShowScript.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnShowScript.Name = "btnShowScript";
            this.btnShowScript.Size = new System.Drawing.Size(128, 24);
            this.btnShowScript.TabIndex = 2;
            this.btnShowScript.Text = "S&how script";
            this.btnShowScript.Click += new System.EventHandler(this.btnShowScript_Click);
            // 
            // btnRunTask
            // 
            this.btnRunTask.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnRunTask.Location = new System.Drawing.Point(3, 2);
            this.btnRunTask.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnRunTask.Name = "btnRunTask";
            this.btnRunTask.Size = new System.Drawing.Size(128, 24);
            this.btnRunTask.TabIndex = 0;
            this.btnRunTask.Text = "&Run macro";
            this.btnRunTask.Click += new System.EventHandler(this.btnRunTask_Click);
            // 
            // textBoxNote
            // 
            this.textBoxNote.AcceptsReturn = true;
            this.textBoxNote.AcceptsTab = true;
            this.textBoxNote.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.SetColumnSpan(this.textBoxNote, 2);
            this.textBoxNote.Location = new System.Drawing.Point(48, 86);
            this.textBoxNote.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.textBoxNote.Multiline = true;
            this.textBoxNote.Name = "textBoxNote";
            this.textBoxNote.Size = new System.Drawing.Size(281, 52);
            this.textBoxNote.TabIndex = 4;
            this.textBoxNote.TextChanged += new System.EventHandler(this.textBoxNote_TextChanged);
            this.textBoxNote.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxNote_KeyPress);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(90, 31);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(477, 28);
            this.label5.TabIndex = 51;
            this.label5.Text = "Macro properties.";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(27, 24);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(48, 48);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 50;
            this.pictureBox1.TabStop = false;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(79, 245);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(486, 48);
            this.label3.TabIndex = 57;
            this.label3.Text = "During execution a macro can log in to one or more sites. Click to see the list o" +
                "f these logins.";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnShow
            // 
            this.btnShow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnShow.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnShow.Location = new System.Drawing.Point(79, 293);
            this.btnShow.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnShow.Name = "btnShow";
            this.btnShow.Size = new System.Drawing.Size(128, 24);
            this.btnShow.TabIndex = 3;
            this.btnShow.Text = "Show &logins";
            this.btnShow.Click += new System.EventHandler(this.btnShow_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 87);
            this.label4.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(33, 15);
            this.label4.TabIndex = 5;
            this.label4.Text = "N&ote";
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            if (this.imageList.Images.Count > 0) // no image data in the .resx: the list stays empty
            this.imageList.Images.SetKeyName(0, "");
            // 
            // btnSchedule
            // 
            this.btnSchedule.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnSchedule.Location = new System.Drawing.Point(3, 30);
            this.btnSchedule.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnSchedule.Name = "btnSchedule";
            this.btnSchedule.Size = new System.Drawing.Size(128, 24);
            this.btnSchedule.TabIndex = 1;
            this.btnSchedule.Text = "Sch&edule";
            this.btnSchedule.Click += new System.EventHandler(this.btnSchedule_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Location = new System.Drawing.Point(764, 46);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox1.Size = new System.Drawing.Size(118, 137);
            this.groupBox1.TabIndex = 83;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Macro Tasks";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnChangeIcon, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnAdd, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.textTaskName, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.txtCateg, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.chkBoxSearchTask, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.label4, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.textBoxNote, 1, 3);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(79, 87);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(332, 140);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // btnChangeIcon
            // 
            this.btnChangeIcon.BackColor = System.Drawing.Color.Transparent;
            this.btnChangeIcon.ForeColor = System.Drawing.Color.Transparent;
            this.btnChangeIcon.ImageList = this.imageList;
            this.btnChangeIcon.Location = new System.Drawing.Point(308, 1);
            this.btnChangeIcon.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.btnChangeIcon.Name = "btnChangeIcon";
            this.btnChangeIcon.Size = new System.Drawing.Size(24, 24);
            this.btnChangeIcon.TabIndex = 2;
            this.btnChangeIcon.UseVisualStyleBackColor = false;
            this.btnChangeIcon.Click += new System.EventHandler(this.btnChangeIcon_Click);
            // 
            // chkBoxSearchTask
            // 
            this.chkBoxSearchTask.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.chkBoxSearchTask.AutoSize = true;
            this.chkBoxSearchTask.Location = new System.Drawing.Point(48, 60);
            this.chkBoxSearchTask.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.chkBoxSearchTask.Name = "chkBoxSearchTask";
            this.chkBoxSearchTask.Size = new System.Drawing.Size(86, 19);
            this.chkBoxSearchTask.TabIndex = 3;
            this.chkBoxSearchTask.Text = "Accelerator";
            this.chkBoxSearchTask.CheckedChanged += new System.EventHandler(this.chkBoxSearchTask_CheckedChanged);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.Controls.Add(this.btnRunTask);
            this.flowLayoutPanel1.Controls.Add(this.btnSchedule);
            this.flowLayoutPanel1.Controls.Add(this.btnShowScript);
            this.flowLayoutPanel1.Controls.Add(this.btnAddShortcut);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(429, 87);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(138, 140);
            this.flowLayoutPanel1.TabIndex = 1;
            // 
            // FormTaskProperties
            // 
            this.ClientSize = new System.Drawing.Size(594, 397);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormTaskProperties";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Macro properties";
            this.Load += new System.EventHandler(this.FormTaskProperties_Load);
            this.Closed += new System.EventHandler(this.FormTaskProperties_Closed);
            this.panelBackground.ResumeLayout(false);
            this.panelBackground.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        public string TaskName
        {
            set
            {
                // Setting the text fires textTaskName_TextChanged, which marks the name as
                // changed; Load later clears that flag.
                this.textTaskName.Text = value;
                m_szRealTaskName = value;
            }
        }

        public string TaskNote
        {
            set
            {
                this.textBoxNote.Text = value;
            }
        }

        public string CategName
        {
            set
            {
                this.txtCateg.Text = value;
            }
        }

        public string IconPath
        {
            set
            {

                // Detaches the button from its image before the list is cleared, then shows index
                // 0 only when the new file was loaded. m_szIconPath is stored even if loading
                // fails.
                this.btnChangeIcon.ImageIndex = -1;
                imageList.Images.Clear();
                if( WRTools.AddToImageList( imageList, value ) )
                    this.btnChangeIcon.ImageIndex = 0;
                m_szIconPath = value;
            }
        }

        private void SetIconFolder()
        {
            m_IconFolder = WRTools.GetIconFolder();
        }

        /// <summary>
        /// Pairs a tag name with its ID; ToString returns the name, so a list control displays the
        /// name.
        /// </summary>
        private class Category
        {
            private int m_nCategoryID;
            private string m_szCategoryName;

            public Category( string szCategoryName, int nCategoryID )
            {
                m_nCategoryID = nCategoryID;
                m_szCategoryName = szCategoryName;
            }

            public override string ToString()
            {
                return m_szCategoryName;
            }
        }

        private void btnAdd_Click(object sender, System.EventArgs e)
        {
            // Opens the tag menu just below the button's bottom-left corner.
            contextMenuCateg.Show( btnAdd, new Point( 0,btnAdd.Height ) );
        }

        /// <summary>
        /// Returns false and shows an assert message when the task has no rows. Name, icon and
        /// flags come from the first row only. The tag list is built from every row, skipping nulls
        /// and exact, case-sensitive repeats. Example: rows with tags Work, Home and Work give
        /// "Work, Home".
        /// </summary>
        public bool InitDialogFromTaskID()
        {
            using( DataSetTasks taskSet = DBStaticMbr.dbinterface.GetTasks( m_nTaskID ) )
            {
                if( taskSet == null || taskSet.Tasks.Rows.Count == 0 )
                {
                    ControlPanelMessage.ShowAssertOnly( String.Format("Incorect Macroid ({0})", m_nTaskID.ToString()) );
                    return false;
                }

                DataSetTasks.TasksRow tasksRow = taskSet.Tasks[0];

                this.TaskName = (tasksRow.IsTaskNameNull()) ? String.Empty : tasksRow.TaskName;
                String sIconPath = String.Empty;
                if( !tasksRow.IsIconNameNull() )
                    sIconPath = WRTools.GetIconPath( m_IconFolder, tasksRow.IconName );
                
                this.IconPath = sIconPath;
                m_szRealIconPath = sIconPath;

                // Setting the text boxes and checkbox here fires their change handlers. Called
                // before the form loads, those flags are reset in FormTaskProperties_Load; called
                // later, they stay set.
                TaskNote = DBStaticMbr.dbinterface.GetTaskNote( m_nTaskID );
                chkBoxSearchTask.Checked = (tasksRow.Flags & 1) != 0;
                m_nTaskFlags = tasksRow.Flags;
                // Clears any refresh callback, so a caller must assign Callback after this method.
                Callback = null;
                String szCategoryName = String.Empty;
                ArrayList arrCateg = new ArrayList();
                if( !tasksRow.IsCategoryNameNull() )
                {
                    szCategoryName = tasksRow.CategoryName;
                    arrCateg.Add( szCategoryName );
                }
                for( int i = 1; i < taskSet.Tasks.Rows.Count; i++ )
                {
                    tasksRow = taskSet.Tasks[i];
                    if( !tasksRow.IsCategoryNameNull() )
                    {
                        string szTempCategory = tasksRow.CategoryName;
                        bool fPresent = false;

                        foreach( string szTemp in arrCateg )
                        {
                            if( szTemp == szTempCategory )
                            {
                                fPresent = true;
                                break;
                            }
                        }

                        if( !fPresent )
                        {
                            arrCateg.Add( szTempCategory );
                            if( szCategoryName.Length > 0 )
                                szCategoryName += ", ";
                            szCategoryName += szTempCategory;
                        }
                    }
                }

                CategName = szCategoryName;
            }
            return true;

        }

        /// <summary>
        /// Fills the tag context menu and m_arrAllCateg together, one entry per category with a
        /// non-null name. Each menu item shows the category's icon when it has one, and clicking it
        /// runs MenuItem_OnClick.
        /// </summary>
        private void InitMenu()
        {
            DataSetCategoriesIcons categoriesIcons = new DataSetCategoriesIcons();
            categoriesIcons = DBStaticMbr.dbinterface.GetCategoriesAndIcons();

            if( categoriesIcons == null )
                return;

            foreach( DataSetCategoriesIcons.CategoriesRow catRow in categoriesIcons.Categories.Rows )
            {
                if( catRow == null )
                    continue;
                
                string szCateg = String.Empty;
                if( !catRow.IsCategoryNameNull() )
                {
                    szCateg = catRow.CategoryName;
                    int cid = catRow.CategoryID;
                    string szIconName = String.Empty;
                    if( !catRow.IsIconNameNull() )
                        szIconName = WRTools.GetIconPath( m_IconFolder, catRow.IconName );
                    // Appended in the same step as m_arrAllCateg below, which keeps the two lists
                    // index-aligned.
                    contextMenuCateg.MenuItems.Add( new IconMenuItem( szCateg, szIconName, new System.EventHandler( MenuItem_OnClick ), Shortcut.None ) );
                    m_arrAllCateg.Add( szCateg );
                }                
            }            
        }

        /// <summary>
        /// Adds the clicked tag to the front of the tag text unless it is already present, compared
        /// trimmed and case-insensitively. Example: "Work" plus a click on Home gives "Home, Work".
        /// Changing the text fires txtCateg_TextChanged, which marks the tags as changed.
        /// </summary>
        private void MenuItem_OnClick(object sender, System.EventArgs e)
	    {
		    String szCurrentText = txtCateg.Text;
		    char[] split_array = { ',' };
		    String [] arrSplit = szCurrentText.Split( split_array );
		    foreach( String szName in arrSplit )
		    {
			    if( szName.Trim().ToUpper() == ((MenuItem) sender).Text.ToUpper() )
					return;
		    }

			txtCateg.Text = ( txtCateg.Text.Length == 0 ) ? ((MenuItem) sender).Text : txtCateg.Text.Insert( 0, ((MenuItem) sender).Text + ", " );
	    }
        
        /// <summary>
        /// The menu item's ItemData holds the shortcut location set in FormTaskProperties_Load. The
        /// shortcut is built from the name and icon as loaded, and a failure shows the reason
        /// returned by CreateTaskShortcut.
        /// </summary>
        private void ShortcutMenuItem_OnClick(object sender, System.EventArgs e)
        {
            DataMenuItem dmi = (DataMenuItem)sender;

            if( dmi == null )
                return;

                int taskID = m_nTaskID;
                string iconPath = m_szRealIconPath;
                ShortcutTools.E_SHORTCUT_LOCATION locationID = (ShortcutTools.E_SHORTCUT_LOCATION)dmi.ItemData;
                string szReason = null;
                if( !ShortcutTools.ShortcutMgr.CreateTaskShortcut( taskID, m_szRealTaskName, iconPath, locationID, out szReason ) )
                    ControlPanelMessage.ShowErrorDialog( String.Format( "Error creating shortcut: {0}", szReason ) );
        }

        private void txtCateg_TextChanged(object sender, System.EventArgs e)
        {
            m_fCategChanged = true;
            Applay.Enabled = true;
        }

        private void btnShowScript_Click(object sender, System.EventArgs e)
        {
            WRCommunication.WRComm.ShowScript( m_nTaskID );
        }

        /// <summary>
        /// Lets the user pick an .ico file, starting in the icon folder. The choice only updates
        /// the preview and marks the icon as changed; nothing reaches the database until
        /// Applay_Click calls ChangeIconForTask.
        /// </summary>
        private void ChangeIcon()
		{
			OpenFileDialog fileDialog = new OpenFileDialog();

			
			string szIcons = m_IconFolder;
				fileDialog.InitialDirectory = szIcons;

			fileDialog.Filter = "ico files (*.ico)|*.ico";
			fileDialog.FilterIndex = 1;
			fileDialog.RestoreDirectory = true;
			fileDialog.AddExtension = true;
			if( fileDialog.ShowDialog() == DialogResult.OK )
			{
				if( !File.Exists( fileDialog.FileName ) )
					return;
				
					IconPath = fileDialog.FileName;

				m_fIconChanged = true;
				Applay.Enabled = true;
			}
		}

        /// <summary>
        /// Runs inside the save transaction. If the chosen icon is outside the icon folder, it is
        /// copied there under the same file name; a copy error, such as an existing file, shows the
        /// message and fails. The icon is then registered by its file name without folder or
        /// extension, and linked to the task. Example: a path ending in "\star.ico" registers
        /// "star".
        /// </summary>
        private bool ChangeIconForTask(SqlCeTransaction trans)
        {
            int n = m_szIconPath.LastIndexOf(Path.DirectorySeparatorChar);

            //daca icon-ul nu e in folderul icons il bag acolo
            

                string szIcons = m_szIconPath;
                string szFolder = m_IconFolder;
                // Cuts the path at its last separator, leaving only the folder, so it can be
                // compared with the icon folder.
                szIcons = szIcons.Remove(n, szIcons.Length - n);//salvez path-ul fara numele iconului


                if (szIcons != szFolder)
                {
                    try
                    {

                        // Builds the target path as the icon folder plus the original file name,
                        // including its leading separator.
                        szIcons = szFolder + m_szIconPath.Remove(0, szIcons.Length);
                        File.Copy(m_szIconPath, szIcons);
                    }
                    catch (System.IO.IOException ioe)
                    {
                        ControlPanelMessage.ShowErrorDialog(ioe.Message);
                        return false;
                    }
                    catch (UnauthorizedAccessException uae)
                    {
                        ControlPanelMessage.ShowErrorDialog(uae.Message);
                        return false;
                    }
                }
                else
                {
                    szIcons = m_szIconPath;
                }

            n = szIcons.LastIndexOf(Path.DirectorySeparatorChar);
            string IconName = szIcons.Remove(0, n + 1);//iconName
            n = IconName.LastIndexOf(".");
            IconName = IconName.Remove(n, IconName.Length - n);//fara extensie

            // Returns the icon's ID, inserting it first if needed; -1 signals failure.
            n = DBStaticMbr.dbinterface.GetIconIDOrInsertIcon(trans, IconName);
            if (n == -1)
            {
                ControlPanelMessage.ShowErrorDialog("Change icon failed.");
                return false;
            }
            bool f = DBStaticMbr.dbinterface.SetIconForTask(trans, m_nTaskID, n);
            if (!f)
            {
                ControlPanelMessage.ShowErrorDialog("Change icon failed.");
                return false;
            }

            // Previews the icon from its copy in the icon folder. Returning false when that file
            // is missing makes Applay_Click roll the whole save back.
            szIcons = szFolder + Path.DirectorySeparatorChar + IconName + ".ico";
            if (File.Exists(szIcons))
            {
                IconPath = szIcons;
                return true;
            }
            return false;
        }

        private void textTaskName_TextChanged(object sender, System.EventArgs e)
        {
            m_fTaskChanged = true;
            Applay.Enabled = true;
        }

        /// <summary>
        /// Configures the inherited Applay button as a disabled "Save" that runs Applay_Click. It
        /// then clears every dirty flag set while the controls were being filled, and builds the
        /// tag and shortcut menus. Each shortcut item carries its location as item data.
        /// </summary>
        private void FormTaskProperties_Load(object sender, System.EventArgs e)
        {
            Applay.Enabled = false;
            Applay.Text = "&Save";
            Applay.Click += new EventHandler(Applay_Click);
            m_fCategChanged = false;
            m_fIconChanged = false;
            m_fTaskChanged = false;
            m_fNoteChanged = false;
            m_fSearchChanged = false;
            InitMenu();
            this.contextMenuShortcuts.MenuItems.Add( new DataMenuItem( (int)ShortcutTools.E_SHORTCUT_LOCATION.E_LOCATION_FAVORITES, "Favorites",new System.EventHandler(ShortcutMenuItem_OnClick) ) );
            this.contextMenuShortcuts.MenuItems.Add( new DataMenuItem( (int)ShortcutTools.E_SHORTCUT_LOCATION.E_LOCATION_LINKS, "Links",new System.EventHandler(ShortcutMenuItem_OnClick) ) );
            this.contextMenuShortcuts.MenuItems.Add( new DataMenuItem( (int)ShortcutTools.E_SHORTCUT_LOCATION.E_LOCATION_DESKTOP, "Desktop",new System.EventHandler(ShortcutMenuItem_OnClick) ) );
            this.contextMenuShortcuts.MenuItems.Add(new DataMenuItem((int)ShortcutTools.E_SHORTCUT_LOCATION.E_LOCATION_QUICK_LAUNCH, "Quick Launch", new System.EventHandler(ShortcutMenuItem_OnClick)));
        }

        private void textBoxNote_TextChanged(object sender, System.EventArgs e)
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
        /// Saves in this order: icon, tags, then the name, note and flag columns, all in one
        /// transaction stored in the shared DBStaticMbr.transaction. It commits, notifies and
        /// closes only when every step succeeds; otherwise it jumps to L_HANDLE_ERROR. An empty tag
        /// box is rejected before any transaction starts.
        /// </summary>
        private void Applay_Click(object sender, System.EventArgs e)
        {
            if (this.txtCateg.Text.Length == 0)
            {
                ControlPanelMessage.ShowErrorDialog("You must enter a tag.");
                return;
            }

            DBStaticMbr.transaction = DBStaticMbr.dbinterface.ConnectionStorage.BeginTransaction();

            // Number of known tags before this save. The error path trims both tag lists back to
            // this count.
            int n = m_arrAllCateg.Count;
            bool f;
            if (m_fIconChanged)
            {
                f = ChangeIconForTask(DBStaticMbr.transaction);

                if (!f)
                    goto L_HANDLE_ERROR;
            }

            if (m_fCategChanged)
            {
                string[] arrCateg;

                ArrayList arrNewCat = new ArrayList();
                string szMessage = String.Empty; //new categories to be created
                string szNewCat = txtCateg.Text; //entered categories

                char[] split_array = {','};
                 // Splits on commas. Blank entries are skipped, and the remaining names are
                 // trimmed. A name is collected as new when it matches no known tag and no earlier
                 // new one, compared case-insensitively.
                 arrCateg = szNewCat.Split(split_array);
                //iau categoriile 
                foreach (string szName in arrCateg)
				{
					if( szName.Trim().Length == 0 )
						continue;

					string szCat = szName.Trim();
					bool fPresent = false;
					foreach( string szExistCat in m_arrAllCateg )
					{
						if( szCat.ToUpper() == szExistCat.ToUpper() )
						{
							fPresent = true;
							break;
						}
					}

					if( !fPresent )
					{
						foreach( string szExistCat in arrNewCat )
						{
							if( szCat.ToUpper() == szExistCat.ToUpper() )
							{
								fPresent = true;
								break;
							}
						}

						if( !fPresent )
						{
							szMessage = szMessage + szCat + Environment.NewLine;
							arrNewCat.Add( szCat );
						}
					}
                    }


                if (szMessage.Length > 0)
                {

                    DialogResult dr = ControlPanelMessage.ShowYesNoDialog(String.Format("These tags do not exists, {0}do you want to create them?{0}{1}", Environment.NewLine, szMessage));


                    // New tags all get the first icon returned by GetFirstIcon. They are added to
                    // both in-memory lists right away so the menu can offer them; if the user
                    // answers No, saving goes on to re-linking without creating them.
                    if (dr == DialogResult.Yes)
                    {
                        string szIconName;
                        int nIconID;
                        WRTools.GetFirstIcon(DBStaticMbr.transaction, out szIconName, out nIconID);
                        String szPath = WRTools.GetIconPath(m_IconFolder, szIconName);
                        foreach (string szNameToAdd in arrNewCat)
                        {
                            if (szNameToAdd.Length != 0)
                            {
                                bool fAddCat = DBStaticMbr.dbinterface.AddCategory(DBStaticMbr.transaction, szNameToAdd, nIconID);
                                if (fAddCat)
                                {
                                    m_arrAllCateg.Add(szNameToAdd);
                                    contextMenuCateg.MenuItems.Add(new IconMenuItem(szNameToAdd, szPath, new EventHandler(MenuItem_OnClick), Shortcut.None));
                                }
                                else
                                    goto L_HANDLE_ERROR;

                            }
                        }
                    }
                }

                // Removes every existing tag link for the task, then links each non-blank trimmed
                // name, so the saved tags exactly replace the old set.
                f = DBStaticMbr.dbinterface.RemoveTaskFromCategories(DBStaticMbr.transaction, m_nTaskID);
                if( !f )
                    goto L_HANDLE_ERROR;
                

                foreach( string szName in arrCateg )
				{
					// Blank entries, such as " ", are skipped here too.
					if( szName.Trim().Length == 0 )
						continue;

					bool fAddTask = DBStaticMbr.dbinterface.AddTaskToCategory(DBStaticMbr.transaction, m_nTaskID, szName.Trim());
					if( !fAddTask )
						goto L_HANDLE_ERROR;
				}
			}
                

			//Cane de sus cand ajung aici salvez celelalte modificare
			string szCommand = String.Empty;
			if( m_fTaskChanged )
				szCommand += String.Format("TaskName = '{0}'", this.textTaskName.Text.Replace("'","''") );

			if( m_fNoteChanged )
			{
				if( szCommand.Length > 0 )
					szCommand += ", ";
				szCommand += String.Format("Note = '{0}'", this.textBoxNote.Text.Replace("'","''") );
			}

			if( m_fSearchChanged )
			{
				if( szCommand.Length > 0 )
					szCommand += ", ";
				// Flips bit 0 of the loaded flags. Example: loaded 6 with the box unchecked, then
				// checked, writes 7.
				szCommand += String.Format("Flags = {0}", m_nTaskFlags ^ 1 );
			}

			if( szCommand.Length > 0 )
			{
				// Produces "Update Tasks set <columns>, DateChanged = GetDate() where TaskID =
				// <id>"; DateChanged is only touched when at least one column changed.
				szCommand = String.Format("{0} {1}, DateChanged = GetDate() where TaskID = {2}", "Update Tasks set", szCommand, m_nTaskID.ToString() );
				f = DBStaticMbr.dbinterface.ExecuteNonQueryCommand(DBStaticMbr.transaction, szCommand);
                if( !f )
					goto L_HANDLE_ERROR;
			}

			//Fac commit la modificari si iesire
            DBStaticMbr.transaction.Commit();

			//daca sunt schimbari in browser state trimit mesaj la icontray sa le update-ze
            if (m_fTaskChanged || m_fCategChanged || m_fIconChanged)
            {
                // Only name, tag and icon changes send the state update; note and flag changes do
                // not.
                WRCommunication.WRComm.UpdateWRState();
            }

			//refresh la task list browser
			if( m_RefreshTasks != null )
				m_RefreshTasks( m_nTaskID );
			
			Close();
			return;

		
			//Sterg toate categoriile care pot fi sterse
		    L_HANDLE_ERROR:
            DBStaticMbr.transaction.Rollback();
            
				// The rollback undid the category inserts, so tags added during this attempt are
				// removed from the end of both lists. Example: n = 5 and two added gives a count
				// of 7, and RemoveAt(5) runs twice.
				while( m_arrAllCateg.Count > n )
				{
					m_arrAllCateg.RemoveAt(n);
					contextMenuCateg.MenuItems.RemoveAt(n);
				}
				ControlPanelMessage.ShowErrorDialog("Save macro failed.");

		}

        /// <summary>
        /// Rewrites the tag text when the box loses focus: entries are trimmed, blanks are dropped,
        /// and later case-insensitive repeats are removed, keeping the first spelling. Example: "
        /// a, B,,A " becomes "a, B".
        /// </summary>
        private void txtCateg_Leave(object sender, System.EventArgs e)
        {
            String[] arrSplit;
            char[] split_array = { ',' };
            String szCategories = String.Empty;
            String szCurCateg = txtCateg.Text;
            arrSplit = szCurCateg.Split(split_array);
            for (int i = 0; i < arrSplit.Length; i++)
            {
                String szUpper = arrSplit[i].Trim().ToUpper();
                if (szUpper.Length == 0)
                    continue;
                bool fPresent = false;
                for (int j = 0; j < i; j++)
                {
                    if (szUpper == arrSplit[j].Trim().ToUpper())
                    {
                        fPresent = true;
                        break;
                    }
                }

                if (!fPresent)
                {
                    if (szCategories.Length > 0)
                        szCategories += ", ";
                    szCategories += arrSplit[i].Trim();
                }
            }
            txtCateg.Text = szCategories;

        }

        private void btnAddShortcut_Click(object sender, System.EventArgs e)
        {
            contextMenuShortcuts.Show( btnAddShortcut, new Point( 0, btnAddShortcut.Height ) );
        }

        private void btnRunTask_Click(object sender, System.EventArgs e)
        {
        
            WRCommunication.WRComm.RunTask( m_nTaskID );
        }

        private void btnShow_Click(object sender, System.EventArgs e)
        {
            FormShowLoginsForTaskID show = new FormShowLoginsForTaskID(m_nTaskID);
            show.ShowDialog(this);
        }

        private void textBoxNote_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            int ikey = e.KeyChar;

            // Character code 1 is produced by Ctrl+A; it selects the whole note, and marking it
            // handled keeps the character out of the text.
            if (ikey == 1)
            {
                textBoxNote.SelectAll();
                e.Handled = true;
            }
        }

        private void FormTaskProperties_Closed(object sender, System.EventArgs e)
        {
            // Unregisters this task's edit dialog so another can be opened for the same ID.
            EditDlgMgr.RemoveEditDialog(EDIT_DLG_TYPE.DLG_TASKS, m_nTaskID);
        }

        private void chkBoxSearchTask_CheckedChanged(object sender, System.EventArgs e)
        {
            m_fSearchChanged = !m_fSearchChanged;
            Applay.Enabled = true;
        }

        private void btnSchedule_Click(object sender, System.EventArgs e)
        {
            // Uses the name as last loaded or assigned, not unsaved edits in the text box.
            FormScheduleTask scheduleDlg = new FormScheduleTask( m_szRealTaskName, m_nTaskID );
            scheduleDlg.ShowDialog();
        }

        private void btnChangeIcon_Click(object sender, System.EventArgs e)
        {
            ChangeIcon();      
        }

	}
}
