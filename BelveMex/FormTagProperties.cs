using System;
using System.Data.SqlServerCe;
using System.Windows.Forms;
using EldaFen;

namespace BelveMex
{
	/// <summary>
	/// Renames a tag and changes its icon. The callback gets the tag's id once it is saved.
	/// </summary>
	public class FormTagProperties : FormAddCategory
	{
		private int m_nTagID;
		private string m_szOldName = null;
		private CALLBACK m_Callback = null;

		public FormTagProperties(int nTagID)
		{
			InitializeComponent();
			m_nTagID = nTagID;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// FormTagProperties
			// 
			this.Name = "FormTagProperties";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Tag properties";
			this.Closed += new System.EventHandler(this.FormTagProperties_Closed);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Fills the name and selects the tag's icon; false when the tag is not found.
		/// </summary>
		public bool InitDialogFromTagID()
		{
			using (DataSetCategoriesCount ds = DBStaticMbr.dbinterface.GetCategories(m_nTagID))
			{
				if (ds == null || ds.Categories.Rows.Count == 0)
				{
					return false;
				}
				DataSetCategoriesCount.CategoriesRow row = (DataSetCategoriesCount.CategoriesRow)ds.Categories.Rows[0];
				m_szOldName = row.IsCategoryNameNull() ? string.Empty : row.CategoryName;
				txtName.Text = m_szOldName;
				foreach (ListViewItem item in listViewIcons.Items)
				{
					item.Selected = !row.IsIconNameNull() && item.Text == row.IconName;
				}
			}
			return true;
		}

		public CALLBACK Callback
		{
			set
			{
				m_Callback = value;
			}
		}

		protected override void Applay_Click(object sender, EventArgs e)
		{
			if (!CheckNameAndIcon(m_szOldName))
			{
				return;
			}

			// The icon is set only when one is chosen, so a tag whose icon file is missing keeps
			// its icon.
			SqlCeTransaction trans = DBStaticMbr.dbinterface.ConnectionStorage.BeginTransaction();
			if ((NewName == m_szOldName || DBStaticMbr.dbinterface.RenameCategory(trans, NewName, m_nTagID))
				&& (listViewIcons.SelectedItems.Count == 0 || DBStaticMbr.dbinterface.SetIconForCategory(trans, m_nTagID, IconID)))
			{
				trans.Commit();
				WRCommunication.WRComm.UpdateWRState();
				if (m_Callback != null)
				{
					m_Callback(m_nTagID);
				}
				this.Close();
				return;
			}
			trans.Rollback();
			ControlPanelMessage.ShowErrorDialog("Save tag failed.");
		}

		private void FormTagProperties_Closed(object sender, EventArgs e)
		{
			EditDlgMgr.RemoveEditDialog(EDIT_DLG_TYPE.DLG_TAG, m_nTagID);
		}
	}
}
