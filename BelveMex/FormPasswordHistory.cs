using System;
using System.Windows.Forms;
using EldaFen;

namespace BelveMex
{
	/// <summary>
	/// Lists the old passwords of one login, oldest first.
	/// </summary>
	public class FormPasswordHistory : BelveMex.CustomDialog
	{
		private System.Windows.Forms.ListView listViewHistory;
		private System.Windows.Forms.ColumnHeader columnHeaderDate;
		private System.Windows.Forms.ColumnHeader columnHeaderPass1;
		private System.Windows.Forms.ColumnHeader columnHeaderPass2;

		public FormPasswordHistory(int nLoginID)
		{
			InitializeComponent();

			using(DataSetPasswordHistory ds = DBStaticMbr.dbinterface.GetPasswordHistory(nLoginID))
			{
				if(ds == null)
					return;

				foreach(DataSetPasswordHistory.LoginPasswordHistoryRow row in ds.LoginPasswordHistory.Rows)
				{
					ListViewItem item = listViewHistory.Items.Add(row.IsDateChangedNull() ? string.Empty : row.DateChanged.ToString());
					item.SubItems.Add(row.IsPassword1Null() ? string.Empty : row.Password1);
					item.SubItems.Add(row.IsPassword2Null() ? string.Empty : row.Password2);
				}
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.listViewHistory = new System.Windows.Forms.ListView();
			this.columnHeaderDate = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderPass1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderPass2 = new System.Windows.Forms.ColumnHeader();
			this.panelBackground.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBackground
			// 
			this.panelBackground.Controls.Add(this.listViewHistory);
			// 
			// listViewHistory
			// 
			this.listViewHistory.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeaderDate,
			this.columnHeaderPass1,
			this.columnHeaderPass2});
			this.listViewHistory.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewHistory.FullRowSelect = true;
			this.listViewHistory.Name = "listViewHistory";
			this.listViewHistory.TabIndex = 0;
			this.listViewHistory.UseCompatibleStateImageBehavior = false;
			this.listViewHistory.View = System.Windows.Forms.View.Details;
			// 
			// columnHeaderDate
			// 
			this.columnHeaderDate.Text = "Changed";
			this.columnHeaderDate.Width = 130;
			// 
			// columnHeaderPass1
			// 
			this.columnHeaderPass1.Text = "Password";
			this.columnHeaderPass1.Width = 125;
			// 
			// columnHeaderPass2
			// 
			this.columnHeaderPass2.Text = "Second password";
			this.columnHeaderPass2.Width = 125;
			// 
			// Applay
			// 
			this.Applay.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Applay.Text = "&Close";
			// 
			// CancelBtn
			// 
			this.CancelBtn.Visible = false;
			// 
			// FormPasswordHistory
			// 
			this.Name = "FormPasswordHistory";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Password history";
			this.panelBackground.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
