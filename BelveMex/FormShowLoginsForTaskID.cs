using System;
using System.Windows.Forms;
using EldaFen;

namespace BelveMex
{
	/// <summary>
	/// Lists the logins one macro uses (name, site and user name), read only.
	/// </summary>
	public class FormShowLoginsForTaskID : CustomDialog
	{
		private int m_nTaskID;
		private ListView listViewLogins;
		private ColumnHeader columnHeaderName;
		private ColumnHeader columnHeaderSite;
		private ColumnHeader columnHeaderUser;

		public FormShowLoginsForTaskID(int nTaskID)
		{
			InitializeComponent();
			m_nTaskID = nTaskID;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.listViewLogins = new System.Windows.Forms.ListView();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderSite = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderUser = new System.Windows.Forms.ColumnHeader();
			this.panelBackground.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBackground
			// 
			this.panelBackground.Controls.Add(this.listViewLogins);
			this.panelBackground.Size = new System.Drawing.Size(474, 253);
			// 
			// listViewLogins
			// 
			this.listViewLogins.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.listViewLogins.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeaderName,
			this.columnHeaderSite,
			this.columnHeaderUser});
			this.listViewLogins.FullRowSelect = true;
			this.listViewLogins.Location = new System.Drawing.Point(12, 12);
			this.listViewLogins.Name = "listViewLogins";
			this.listViewLogins.Size = new System.Drawing.Size(450, 229);
			this.listViewLogins.TabIndex = 0;
			this.listViewLogins.UseCompatibleStateImageBehavior = false;
			this.listViewLogins.View = System.Windows.Forms.View.Details;
			// 
			// columnHeaderName
			// 
			this.columnHeaderName.Text = "Name";
			this.columnHeaderName.Width = 140;
			// 
			// columnHeaderSite
			// 
			this.columnHeaderSite.Text = "Site";
			this.columnHeaderSite.Width = 180;
			// 
			// columnHeaderUser
			// 
			this.columnHeaderUser.Text = "User name";
			this.columnHeaderUser.Width = 120;
			// 
			// Applay
			// 
			this.Applay.Visible = false;
			// 
			// CancelBtn
			// 
			this.CancelBtn.Text = "&Close";
			// 
			// FormShowLoginsForTaskID
			// 
			this.ClientSize = new System.Drawing.Size(474, 300);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormShowLoginsForTaskID";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Logins used by the macro";
			this.Load += new System.EventHandler(this.FormShowLoginsForTaskID_Load);
			this.panelBackground.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void FormShowLoginsForTaskID_Load(object sender, EventArgs e)
		{
			using (DataSetLogins2 ds = DBStaticMbr.dbinterface.GetLogins2(m_nTaskID))
			{
				if (ds == null)
					return;
				foreach (DataSetLogins2.LoginsRow row in ds.Logins)
				{
					ListViewItem item = listViewLogins.Items.Add(row.IsLoginNameNull() ? String.Empty : row.LoginName);
					item.SubItems.Add(row.IsSiteNull() ? String.Empty : row.Site);
					item.SubItems.Add(row.IsUserName1Null() ? String.Empty : row.UserName1);
				}
			}
		}
	}
}
