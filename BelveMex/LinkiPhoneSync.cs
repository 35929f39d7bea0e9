/*
 * Shows the stored logins of LoginType 1 in a grid, lets the user mark each one for key protection
 * and for sync, and turns the marked logins into browser bookmarklets. The constructor's
 * FormatGrid replaces the first two columns before Load reads the saved security key and fills the
 * rows. Ticking a cell writes inverted bits back to LoginSites.Flags at once: bit 0x01 clear means
 * Key and bit 0x02 clear means Sync. Typing in the key box saves the key on every keystroke. The
 * Sync button runs iPhoneSync behind a wait dialog. It reads each synced row's credentials and
 * hands them, with the key when one is required, to BookmarkletsCreator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Data.SqlServerCe;
using System.Windows.Forms;
using System.Security.Cryptography;
using BelveMex;
using EldaFen;

namespace BelveMex
{
	/// <summary>
	/// Every read and write goes through DBStaticMbr.dbinterface. The hidden LoginSiteID column is
	/// what links a grid row back to its LoginSites record.
	/// </summary>
	public class LinkiPhoneSync : CustomUserControl
	{
		private System.ComponentModel.IContainer components;
        private Button btnSync;
        private CheckBox chkbReqPass;
        private TextBox txtPass;
        private CheckBox chkUnmask;
        private PictureBox pictureBox1;
        private DataGridView dataGridLogins;
        private DataGridViewCheckBoxColumn Key;
        private DataGridViewCheckBoxColumn Sync;
        private DataGridViewTextBoxColumn LoginName;
        private DataGridViewTextBoxColumn SiteName;
        private DataGridViewTextBoxColumn LoginSiteID;
        private TextBox textBox1;
        /// <summary>
        /// Holds the key as last loaded or typed. Load and txtPass_TextChanged keep it in step with
        /// txtPass.
        /// </summary>
        private string m_iPhonePass = string.Empty;
        private FlowLayoutPanel flowLayoutPanel1;
        private FlowLayoutPanel flowLayoutPanel2;


        public LinkiPhoneSync()
		{
			InitializeComponent();
            FormatGrid();

            pictureBox1.Image = WRTools.GetResourceObject("iPhone") as Image;
        }

        /// <summary>
        /// Adds one row for each non-deleted login site of LoginType 1 joined to its non-deleted
        /// login. A row whose values fail to convert is reported and skipped, and the remaining
        /// rows still load. Nothing clears Rows first, so each call appends a full set.
        /// </summary>
        private void InitDataGridLogins()
        {
            SqlCeDataReader lSqlReader = DBStaticMbr.dbinterface.ExecuteCustomReader(
                @"SELECT Logins.LoginName, LoginSites.Site, LoginSites.Flags, LoginSites.LoginSiteID 
                FROM LoginSites INNER JOIN Logins ON LoginSites.LoginID = Logins.LoginID
                WHERE LoginSites.IsDeleted = 0 AND Logins.IsDeleted = 0 AND LoginSites.LoginType = 1");

            // A null reader leaves the grid empty without any message.
            if (lSqlReader == null) return;
            while (lSqlReader.Read())
            {
                try
                {
                    string loginName = lSqlReader["LoginName"] != DBNull.Value ? lSqlReader["LoginName"].ToString() : string.Empty;
                    string site = lSqlReader["Site"] != DBNull.Value ? lSqlReader["Site"].ToString() : string.Empty;

                    // A set bit means the option is off. Flags 3 gives Key false and Sync false,
                    // Flags 2 gives Key true and Sync false, and a NULL Flags checks both.
                    bool reqKey = lSqlReader["Flags"] != DBNull.Value ? (Convert.ToInt32(lSqlReader["Flags"]) & 1) == 0 : true;
                    bool reqSync = lSqlReader["Flags"] != DBNull.Value ? (Convert.ToInt32(lSqlReader["Flags"]) & 2) == 0 : true;
                    
                    // LoginSiteID has no DBNull check. A null ID throws into the catch below and
                    // drops only that row.
                    int loginSiteID = Convert.ToInt32(lSqlReader["LoginSiteID"]);
                    // The value order must match the column order fixed by FormatGrid: Key, Sync,
                    // LoginName, SiteName, LoginSiteID.
                    // The row gets its values before it joins the grid (as .NET's Rows.Add does; Mono's
                    // would raise CellValueChanged on a half-filled row).
                    DataGridViewRow row = (DataGridViewRow)dataGridLogins.RowTemplate.Clone();
                    row.CreateCells(dataGridLogins, new object[] {reqKey, reqSync, loginName, site, loginSiteID});
                    dataGridLogins.Rows.Add(row);
                }
                catch (System.Exception e)
                {
                    ControlPanelMessage.ShowAssertOnly(e.Message);
                }
            }
            // Per-row exceptions are caught inside the loop, so they do not skip this Close.
            lSqlReader.Close();

        }
        /// <summary>
        /// Assigning txtPass.Text raises txtPass_TextChanged when the text differs, which stores
        /// the same key back and sets m_iPhonePass again. An empty key unchecks the box and hides
        /// the Key column.
        /// </summary>
        private void LinkiPhoneSync_Load(object sender, EventArgs e)
        {
            m_iPhonePass = txtPass.Text = DBStaticMbr.dbinterface.GetiPhonePass(true);
            dataGridLogins.Columns["Key"].Visible = chkbReqPass.Checked = m_iPhonePass.Length > 0;
            txtPass.PasswordChar = chkUnmask.Checked ? '\0' : '*';
            InitDataGridLogins();
        }

        /// <summary>
        /// Only shows or hides the Key column. Per-row Key values are kept, but iPhoneSync ignores
        /// them while this box is unchecked.
        /// </summary>
        private void chkbReqPass_CheckedChanged(object sender, EventArgs e)
        {            
            dataGridLogins.Columns["Key"].Visible = chkbReqPass.Checked;
        }

        /// <summary>
        /// '\0' shows the text plainly, while '*' masks each character.
        /// </summary>
        private void chkUnmask_CheckedChanged(object sender, EventArgs e)
        {
            txtPass.PasswordChar = chkUnmask.Checked ? '\0' : '*';
        }

        /// <summary>
        /// Saves on every keystroke, including an empty box. An empty saved key makes the next Load
        /// start with the checkbox cleared and the Key column hidden.
        /// </summary>
        private void txtPass_TextChanged(object sender, EventArgs e)
        {
            DBStaticMbr.dbinterface.SetiPhonePass(txtPass.Text);
            m_iPhonePass = txtPass.Text;
        }

        /// <summary>
        /// Rebuilds both bits from the row's current Key and Sync cells, whichever column changed,
        /// and keeps every other bit read from the database. Example: stored 0x06 with both cells
        /// checked gives 0x06 &amp; ~0x01 = 0x06, then &amp; ~0x02 = 0x04, so bit 0x04 survives.
        /// </summary>
        private void dataGridLogins_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Skips index -1, which DataGridViewCellEventArgs uses for header cells, and any index
            // past the last row.
            if (e.RowIndex < 0 || e.RowIndex >= dataGridLogins.Rows.Count)
                return;

            uint flags = DBStaticMbr.dbinterface.GetLoginSiteFlags(Convert.ToInt32(dataGridLogins["LoginSiteID", e.RowIndex].Value));
            if ((bool)dataGridLogins["Key", e.RowIndex].Value) flags &= ~0x01U;
            else flags |= 0x01;

            if ((bool)dataGridLogins["Sync", e.RowIndex].Value) flags &= ~0x02U;
            else flags |= 0x02;

            DBStaticMbr.dbinterface.SetLoginSiteFlags(Convert.ToInt32(dataGridLogins["LoginSiteID", e.RowIndex].Value), flags);
        }

        #region Panel helper

        /// <summary>
        /// Runs three checks in order: the demo-feature gate, the trial check, then a non-empty key
        /// when one is required. A failing check returns before any bookmarklet is written.
        /// </summary>
        private void btnSync_Click(object sender, EventArgs e)
        {
            if (!WRTools.CheckDemoFeature(this))
                return;
            if (WRTools.IsDemoVRS())
            {
                ControlPanelMessage.ShowTrialExpiredDialog();
                return;
            }
            //check if a security is wanted(chkbReqPass) then check that the txtBox isn't empty
            if (chkbReqPass.Checked && txtPass.Text.Length == 0)
            {
                ControlPanelMessage.ShowErrorDialog("Please enter a security key!");
                return;
            }
            // iPhoneSync returns false when any login fails; each failure also reaches
            // ShowAssertOnly.
            object objResult = CustomThreadMgr.RunThreadWithWaitDlg(iPhoneSync, this, false);
            // A null result is treated the same as false. Success is shown only when no synced row
            // raised an exception.
            if (objResult != null && (bool)objResult == true)
                ControlPanelMessage.ShowSuccessDialog(
                    "Web Replay has created a folder named 'Web Replay Bookmarklets' that appears under the bookmarks section in your browsers.\nFor each login, Web Replay generated a bookmark that navigates and enters login data to the corresponding web site.\n\nStep 2: Now you just need to transfer your IE/Chrome bookmarks to your smartphone/tablet device and you're good to go!\n(For iOS devices, we recommend you use iTunes. For Android devices, we recommend you use Chrome Sync)");
            else ControlPanelMessage.ShowErrorDialog("Error creating bookmarklets!");
            return;
        }

        /// <summary>
        /// this static method creates a bookmarklet for every login marked for sync
        /// </summary>
        /// <param name="param">object of type LinkiPhoneSync </param>
        /// <returns></returns>
        static object iPhoneSync(object param)
        {
            /*/ get passwords /*/
            LinkiPhoneSync panelRef = param as LinkiPhoneSync;
            // The key is read once, before the loop, and used for every row whose Key cell
            // applies.
            string szKey = panelRef.txtPass.Text;//get password from user
            bool bResult = true;

            // Visits rows in their current grid order, running one query by LoginSiteID for each
            // row whose Sync cell is checked.
            for (int i = 0; i < panelRef.dataGridLogins.Rows.Count; i++)
            {
                if ((bool)panelRef.dataGridLogins["Sync", i].Value)
                {
                    SqlCeDataReader lSqlReader = DBStaticMbr.dbinterface.ExecuteCustomReader(string.Format(@"SELECT Logins.LoginName, Logins.UserName1, Logins.Password1, 
                    LoginSites.UserDesc1, LoginSites.PasswordDesc1, 
                    LoginSites.HTTPHeader, LoginSites.SiteFullName
                    FROM LoginSites INNER JOIN Logins ON LoginSites.LoginID = Logins.LoginID
                    WHERE LoginSites.LoginSiteID = {0}", Convert.ToInt32(panelRef.dataGridLogins["LoginSiteID", i].Value)));

                    // A null reader skips the row without clearing bResult, so the run can still
                    // report success.
                    if (lSqlReader != null)
                    {
                        try
                        {
                            // The result of Read is not checked. With no matching record, the
                            // GetString calls throw, and the catch records a failure.
                            lSqlReader.Read();
                            // Login name, stored user name, stored password and site full name
                            // have no null check, so a NULL in any of them fails the row. The
                            // three optional columns fall back to an empty string.
                            string loginName = lSqlReader.GetString(0);
                            string encUserName = lSqlReader.GetString(1);
                            string encPassword = lSqlReader.GetString(2);
                            string userDesc = lSqlReader.IsDBNull(3) ? "" : lSqlReader.GetString(3);
                            string passDesc = lSqlReader.IsDBNull(4) ? "" : lSqlReader.GetString(4);
                            string trigger = lSqlReader.IsDBNull(5) ? "" : lSqlReader.GetString(5);
                            string site = lSqlReader.GetString(6);

                            // The key is used only when the panel requires one and this row's Key
                            // cell is checked. Example: box checked but row Key unchecked passes
                            // an empty string.
                            string szLocalPassword = panelRef.chkbReqPass.Checked && (bool)panelRef.dataGridLogins["Key", i].Value ? szKey : string.Empty;

                            iPhoneSyncWR.BookmarkletsCreator.CreateBookmaklet(loginName, site, encUserName, userDesc, encPassword, passDesc,
                                trigger, szLocalPassword);
                        }
                        catch (Exception exception)
                        {
                            ControlPanelMessage.ShowAssertOnly(exception.Message);
                            // Later rows are still processed. One failure only makes the final
                            // result false.
                            bResult = false;
                        }
                        finally
                        {
                            // Runs on both paths, so each row's reader is closed before the next
                            // query.
                            lSqlReader.Close();
                        }
                    }
                }
            }
            return bResult;
        }

        #endregion

        /// <summary>
        /// Swaps the designer's plain Key and Sync columns at positions 0 and 1 for columns whose
        /// header cells carry a checkbox. The swap keeps the names Key and Sync that the rest of
        /// the class looks up, so it must run before any row is added.
        /// </summary>
        private void FormatGrid()
        {
            DataGridViewCheckBoxColumn headerKey = new DataGridViewCheckBoxColumn();
            DatagridViewCheckBoxHeaderCell ch1 = new DatagridViewCheckBoxHeaderCell();
            headerKey.HeaderCell = ch1;
            headerKey.Width = 50;
            headerKey.Resizable = DataGridViewTriState.False;
            headerKey.SortMode = DataGridViewColumnSortMode.Automatic;
            headerKey.Frozen = true;
            headerKey.HeaderText = "Key";
            headerKey.Name = "Key";

            //attach a method to the event we declared in the DataGridViewColumnHeaderCell
            ch1.OnCheckBoxClicked += new CheckBoxClickedHandler(chkHeaderKey_OnCheckBoxClicked);

            // RemoveAt followed by Insert at the same index keeps the column order that row values
            // and Cells[0] and Cells[1] depend on.
            dataGridLogins.Columns.RemoveAt(0);
            dataGridLogins.Columns.Insert(0, headerKey);

            DataGridViewCheckBoxColumn headerSync = new DataGridViewCheckBoxColumn();
            DatagridViewCheckBoxHeaderCell ch2 = new DatagridViewCheckBoxHeaderCell();
            headerSync.HeaderCell = ch2;
            headerSync.Width = 50;
            headerSync.Resizable = DataGridViewTriState.False;
            headerSync.SortMode = DataGridViewColumnSortMode.Automatic;
            headerSync.Frozen = true;
            headerSync.HeaderText = "Sync";
            headerSync.Name = "Sync";
            
            //attach a method to the event we declared in the DataGridViewColumnHeaderCell
            ch2.OnCheckBoxClicked += new CheckBoxClickedHandler(chkHeaderSync_OnCheckBoxClicked);

            dataGridLogins.Columns.RemoveAt(1);
            dataGridLogins.Columns.Insert(1, headerSync);
        }

        // Handle Header Checkbox went clicked
        private void chkHeaderKey_OnCheckBoxClicked(bool state)
        {
            //force checkChange event
            dataGridLogins.BeginEdit(true);

            // Writes the header state into column 0 of every row. Each write raises
            // CellValueChanged, so one header click saves the flags once per row.
            foreach (DataGridViewRow row in dataGridLogins.Rows)
            {
                // Set the checkbox on each row as per the header checkbox
                row.Cells[0].Value = state;
            }
            dataGridLogins.CancelEdit(); // else Mono's EndEdit puts back the current cell's value from BeginEdit
            dataGridLogins.EndEdit();
        }
        // Handle Header Checkbox went clicked
        private void chkHeaderSync_OnCheckBoxClicked(bool state)
        {
            //force checkChange event
            dataGridLogins.BeginEdit(true);

            // Same as the Key handler, applied to column 1, the Sync column.
            foreach (DataGridViewRow row in dataGridLogins.Rows)
            {
                // Set the checkbox on each row as per the header checkbox
                row.Cells[1].Value = state;
            }
            dataGridLogins.CancelEdit(); // else Mono's EndEdit puts back the current cell's value from BeginEdit
            dataGridLogins.EndEdit();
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
			// Always forwards to the base class, which also disposes the child controls.
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BelveMex.LinkiPhoneSync));
            this.btnSync = new System.Windows.Forms.Button();
            this.chkbReqPass = new System.Windows.Forms.CheckBox();
            this.txtPass = new System.Windows.Forms.TextBox();
            this.chkUnmask = new System.Windows.Forms.CheckBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.dataGridLogins = new System.Windows.Forms.DataGridView();
            this.Key = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Sync = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.LoginName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SiteName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LoginSiteID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridLogins)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSync
            // 
            this.btnSync.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnSync.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.btnSync.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnSync.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.btnSync.Location = new System.Drawing.Point(11, 316);
            this.btnSync.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.btnSync.Name = "btnSync";
            this.btnSync.Size = new System.Drawing.Size(173, 28);
            this.btnSync.TabIndex = 0;
            this.btnSync.Text = "&Sync (Step 1)";
            this.btnSync.UseVisualStyleBackColor = false;
            this.btnSync.Click += new System.EventHandler(this.btnSync_Click);
            // 
            // chkbReqPass
            // 
            this.chkbReqPass.AutoSize = true;
            this.chkbReqPass.Location = new System.Drawing.Point(3, 3);
            this.chkbReqPass.Name = "chkbReqPass";
            this.chkbReqPass.Size = new System.Drawing.Size(112, 17);
            this.chkbReqPass.TabIndex = 0;
            this.chkbReqPass.Text = "Set a security key";
            this.chkbReqPass.UseVisualStyleBackColor = true;
            this.chkbReqPass.CheckedChanged += new System.EventHandler(this.chkbReqPass_CheckedChanged);
            // 
            // txtPass
            // 
            this.txtPass.Location = new System.Drawing.Point(121, 3);
            this.txtPass.Name = "txtPass";
            this.txtPass.Size = new System.Drawing.Size(80, 21);
            this.txtPass.TabIndex = 1;
            this.txtPass.TextChanged += new System.EventHandler(this.txtPass_TextChanged);
            // 
            // chkUnmask
            // 
            this.chkUnmask.AutoSize = true;
            this.chkUnmask.Location = new System.Drawing.Point(207, 3);
            this.chkUnmask.Name = "chkUnmask";
            this.chkUnmask.Size = new System.Drawing.Size(63, 17);
            this.chkUnmask.TabIndex = 2;
            this.chkUnmask.Text = "Unmask";
            this.chkUnmask.UseVisualStyleBackColor = true;
            this.chkUnmask.CheckedChanged += new System.EventHandler(this.chkUnmask_CheckedChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Location = new System.Drawing.Point(0, 3);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(192, 307);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 22;
            this.pictureBox1.TabStop = false;
            // 
            // dataGridLogins
            // 
            this.dataGridLogins.AllowUserToAddRows = false;
            this.dataGridLogins.AllowUserToDeleteRows = false;
            this.dataGridLogins.AllowUserToOrderColumns = true;
            this.dataGridLogins.AllowUserToResizeRows = false;
            this.dataGridLogins.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridLogins.BackgroundColor = System.Drawing.Color.White;
            this.dataGridLogins.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridLogins.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dataGridLogins.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridLogins.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Key,
            this.Sync,
            this.LoginName,
            this.SiteName,
            this.LoginSiteID});
            this.dataGridLogins.GridColor = System.Drawing.Color.White;
            this.dataGridLogins.Location = new System.Drawing.Point(24, 42);
            this.dataGridLogins.Margin = new System.Windows.Forms.Padding(1);
            this.dataGridLogins.MultiSelect = false;
            this.dataGridLogins.Name = "dataGridLogins";
            this.dataGridLogins.RowHeadersVisible = false;
            this.dataGridLogins.RowTemplate.Height = 24;
            this.dataGridLogins.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridLogins.Size = new System.Drawing.Size(420, 395);
            this.dataGridLogins.TabIndex = 1;
            this.dataGridLogins.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridLogins_CellValueChanged);
            // 
            // Key
            // 
            this.Key.Frozen = true;
            this.Key.HeaderText = "Key";
            this.Key.Name = "Key";
            this.Key.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Key.Width = 40;
            // 
            // Sync
            // 
            this.Sync.Frozen = true;
            this.Sync.HeaderText = "Sync";
            this.Sync.Name = "Sync";
            this.Sync.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Sync.Width = 40;
            // 
            // LoginName
            // 
            this.LoginName.Frozen = true;
            this.LoginName.HeaderText = "Login name";
            this.LoginName.Name = "LoginName";
            this.LoginName.ReadOnly = true;
            this.LoginName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.LoginName.Width = 130;
            // 
            // SiteName
            // 
            this.SiteName.Frozen = true;
            this.SiteName.HeaderText = "Site";
            this.SiteName.Name = "SiteName";
            this.SiteName.ReadOnly = true;
            this.SiteName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.SiteName.Width = 130;
            // 
            // LoginSiteID
            // 
            dataGridViewCellStyle1.Format = "N0";
            dataGridViewCellStyle1.NullValue = "0";
            this.LoginSiteID.DefaultCellStyle = dataGridViewCellStyle1;
            this.LoginSiteID.HeaderText = "";
            this.LoginSiteID.Name = "LoginSiteID";
            this.LoginSiteID.ReadOnly = true;
            this.LoginSiteID.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.LoginSiteID.Visible = false;
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(247)))));
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.textBox1.Location = new System.Drawing.Point(24, 455);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(629, 55);
            this.textBox1.TabIndex = 3;
            this.textBox1.Text = resources.GetString("textBox1.Text");
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.chkbReqPass);
            this.flowLayoutPanel1.Controls.Add(this.txtPass);
            this.flowLayoutPanel1.Controls.Add(this.chkUnmask);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(24, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(397, 32);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel2.Controls.Add(this.pictureBox1);
            this.flowLayoutPanel2.Controls.Add(this.btnSync);
            this.flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(453, 93);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(192, 344);
            this.flowLayoutPanel2.TabIndex = 2;
            // 
            // LinkiPhoneSync
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.flowLayoutPanel2);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.dataGridLogins);
            this.Name = "LinkiPhoneSync";
            this.Size = new System.Drawing.Size(656, 528);
            this.Load += new System.EventHandler(this.LinkiPhoneSync_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridLogins)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
	}

}
