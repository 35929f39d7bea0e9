using System;
using System.Collections;
using System.Windows.Forms;
using EldaFen;
using ImportDelicious;
using SytarixImport;

namespace BelveMex
{
	/// <summary>
	/// The review of an import: the logins and bookmarks found, each to keep or drop and with its
	/// tags (typed with commas between them). OK stores the kept ones through DBInterface.
	/// </summary>
	public class FormImport : CustomDialog
	{
		private ArrayList m_arrLogins;
		private ArrayList m_arrBookmarks;

		private Label lblLogins;
		private DataGridView gridLogins;
		private DataGridViewCheckBoxColumn colLoginKeep;
		private DataGridViewTextBoxColumn colLoginName;
		private DataGridViewTextBoxColumn colLoginSite;
		private DataGridViewTextBoxColumn colLoginUser;
		private DataGridViewTextBoxColumn colLoginTags;
		private Label lblBookmarks;
		private DataGridView gridBookmarks;
		private DataGridViewCheckBoxColumn colLinkKeep;
		private DataGridViewTextBoxColumn colLinkName;
		private DataGridViewTextBoxColumn colLinkTarget;
		private DataGridViewTextBoxColumn colLinkTags;

		public FormImport()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The logins found (LoginField); null when logins are not imported.
		/// </summary>
		public ArrayList Logins
		{
			get { return m_arrLogins; }
			set { m_arrLogins = value; }
		}

		/// <summary>
		/// The bookmarks found (LinksCategories); null when bookmarks are not imported.
		/// </summary>
		public ArrayList Bookmarks
		{
			get { return m_arrBookmarks; }
			set { m_arrBookmarks = value; }
		}

		private void FormImport_Load(object sender, EventArgs e)
		{
			// A list left null greys out its grid.
			lblLogins.Enabled = gridLogins.Enabled = m_arrLogins != null;
			lblBookmarks.Enabled = gridBookmarks.Enabled = m_arrBookmarks != null;
			// Rows go in list order. Applay_Click pairs row i with item i, so the rows must keep
			// that order.
			if (m_arrLogins != null)
				foreach (LoginField login in m_arrLogins)
					gridLogins.Rows.Add(login.KeepLogin, login.LoginName, login.SiteName, login.UserName, GetTags(login.GetCategoriesList()));
			if (m_arrBookmarks != null)
				foreach (LinksCategories link in m_arrBookmarks)
					gridBookmarks.Rows.Add(link.KeepLink, link.LinkName, link.LinkTarget, GetTags(link.GetCategoriesList()));
		}

		private static string GetTags(ArrayList arrTags)
		{
			// Tags ["a", "b"] show as "a, b", and ReadRow splits that back.
			return String.Join(", ", (string[])arrTags.ToArray(typeof(string)));
		}

		// Reads back the row's tags (the last cell) into arrTags; returns its keep box.
		private static bool ReadRow(DataGridViewRow row, ArrayList arrTags)
		{
			arrTags.Clear();
			// A null cell reads as empty. Pieces are trimmed and blank ones dropped, so " a,, b "
			// gives "a" and "b".
			foreach (string szTag in Convert.ToString(row.Cells[row.Cells.Count - 1].Value).Split(','))
				if (szTag.Trim().Length > 0)
					arrTags.Add(szTag.Trim());
			// Cell 0 is the keep box, filled from a bool.
			return (bool)row.Cells[0].Value;
		}

		private void Applay_Click(object sender, EventArgs e)
		{
			// Commits a cell still being edited, so its last change is read.
			gridLogins.EndEdit();
			gridBookmarks.EndEdit();
			if (m_arrLogins != null)
			{
				for (int i = 0; i < m_arrLogins.Count; i++)
				{
					LoginField login = (LoginField)m_arrLogins[i];
					login.KeepLogin = ReadRow(gridLogins.Rows[i], login.GetCategoriesList());
				}
				// The whole list goes to the store, with dropped items marked KeepLogin false.
				DBStaticMbr.dbinterface.StoreLogins(m_arrLogins);
			}
			if (m_arrBookmarks != null)
			{
				for (int i = 0; i < m_arrBookmarks.Count; i++)
				{
					LinksCategories link = (LinksCategories)m_arrBookmarks[i];
					link.KeepLink = ReadRow(gridBookmarks.Rows[i], link.GetCategoriesList());
				}
				DBStaticMbr.dbinterface.StoreBookmarks(m_arrBookmarks, false);
			}
		}

		#region Designer
		private void InitializeComponent()
		{
			this.lblLogins = new System.Windows.Forms.Label();
			this.gridLogins = new System.Windows.Forms.DataGridView();
			this.colLoginKeep = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.colLoginName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colLoginSite = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colLoginUser = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colLoginTags = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.lblBookmarks = new System.Windows.Forms.Label();
			this.gridBookmarks = new System.Windows.Forms.DataGridView();
			this.colLinkKeep = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.colLinkName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colLinkTarget = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colLinkTags = new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.gridLogins)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBookmarks)).BeginInit();
			this.panelBackground.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBackground
			// 
			this.panelBackground.Controls.Add(this.lblLogins);
			this.panelBackground.Controls.Add(this.gridLogins);
			this.panelBackground.Controls.Add(this.lblBookmarks);
			this.panelBackground.Controls.Add(this.gridBookmarks);
			this.panelBackground.Size = new System.Drawing.Size(600, 373);
			// 
			// lblLogins
			// 
			this.lblLogins.Location = new System.Drawing.Point(12, 10);
			this.lblLogins.Name = "lblLogins";
			this.lblLogins.Size = new System.Drawing.Size(576, 18);
			this.lblLogins.TabIndex = 0;
			this.lblLogins.Text = "Logins found (uncheck those to leave out):";
			// 
			// gridLogins
			// 
			this.gridLogins.AllowUserToAddRows = false;
			this.gridLogins.AllowUserToDeleteRows = false;
			this.gridLogins.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
				this.colLoginKeep, this.colLoginName, this.colLoginSite, this.colLoginUser, this.colLoginTags});
			this.gridLogins.Location = new System.Drawing.Point(12, 30);
			this.gridLogins.Name = "gridLogins";
			this.gridLogins.RowHeadersVisible = false;
			this.gridLogins.Size = new System.Drawing.Size(576, 145);
			this.gridLogins.TabIndex = 1;
			// 
			// colLoginKeep
			// 
			this.colLoginKeep.HeaderText = "Keep";
			this.colLoginKeep.Name = "colLoginKeep";
			this.colLoginKeep.Width = 40;
			// 
			// colLoginName
			// 
			this.colLoginName.HeaderText = "Name";
			this.colLoginName.Name = "colLoginName";
			this.colLoginName.ReadOnly = true;
			this.colLoginName.Width = 120;
			// 
			// colLoginSite
			// 
			this.colLoginSite.HeaderText = "Address";
			this.colLoginSite.Name = "colLoginSite";
			this.colLoginSite.ReadOnly = true;
			this.colLoginSite.Width = 180;
			// 
			// colLoginUser
			// 
			this.colLoginUser.HeaderText = "User";
			this.colLoginUser.Name = "colLoginUser";
			this.colLoginUser.ReadOnly = true;
			this.colLoginUser.Width = 100;
			// 
			// colLoginTags
			// 
			this.colLoginTags.HeaderText = "Tags";
			this.colLoginTags.Name = "colLoginTags";
			this.colLoginTags.Width = 115;
			// 
			// lblBookmarks
			// 
			this.lblBookmarks.Location = new System.Drawing.Point(12, 185);
			this.lblBookmarks.Name = "lblBookmarks";
			this.lblBookmarks.Size = new System.Drawing.Size(576, 18);
			this.lblBookmarks.TabIndex = 2;
			this.lblBookmarks.Text = "Bookmarks found (uncheck those to leave out):";
			// 
			// gridBookmarks
			// 
			this.gridBookmarks.AllowUserToAddRows = false;
			this.gridBookmarks.AllowUserToDeleteRows = false;
			this.gridBookmarks.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
				this.colLinkKeep, this.colLinkName, this.colLinkTarget, this.colLinkTags});
			this.gridBookmarks.Location = new System.Drawing.Point(12, 205);
			this.gridBookmarks.Name = "gridBookmarks";
			this.gridBookmarks.RowHeadersVisible = false;
			this.gridBookmarks.Size = new System.Drawing.Size(576, 145);
			this.gridBookmarks.TabIndex = 3;
			// 
			// colLinkKeep
			// 
			this.colLinkKeep.HeaderText = "Keep";
			this.colLinkKeep.Name = "colLinkKeep";
			this.colLinkKeep.Width = 40;
			// 
			// colLinkName
			// 
			this.colLinkName.HeaderText = "Name";
			this.colLinkName.Name = "colLinkName";
			this.colLinkName.ReadOnly = true;
			this.colLinkName.Width = 150;
			// 
			// colLinkTarget
			// 
			this.colLinkTarget.HeaderText = "Address";
			this.colLinkTarget.Name = "colLinkTarget";
			this.colLinkTarget.ReadOnly = true;
			this.colLinkTarget.Width = 250;
			// 
			// colLinkTags
			// 
			this.colLinkTags.HeaderText = "Tags";
			this.colLinkTags.Name = "colLinkTags";
			this.colLinkTags.Width = 115;
			// 
			// Applay
			// 
			this.Applay.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Applay.Click += new System.EventHandler(this.Applay_Click);
			// 
			// FormImport
			// 
			this.ClientSize = new System.Drawing.Size(600, 420);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormImport";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Web Replay - Import";
			this.Load += new System.EventHandler(this.FormImport_Load);
			((System.ComponentModel.ISupportInitialize)(this.gridLogins)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBookmarks)).EndInit();
			this.panelBackground.ResumeLayout(false);
			this.panelBackground.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
