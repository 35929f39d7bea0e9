using System.Data.SqlServerCe;
using System.Windows.Forms;
using EldaFen;
using WRCommunication;

namespace BelveMex
{
	/// <summary>
	/// Displays the form-filler profiles
	/// </summary>
	public class LinkFFProfiles : CustomUserControl
	{
		#region Windows Forms Controls
		private System.Windows.Forms.ListView listViewProfiles;
		private System.Windows.Forms.ColumnHeader columnName;
		private System.Windows.Forms.ColumnHeader columnNote;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnEdit;
		private System.Windows.Forms.Button btnDelete;
		private System.ComponentModel.IContainer components;
		#endregion

		public LinkFFProfiles()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// The callbacks are registered at construction, so dialogs opened before Load already
			// refill this list.
			RefreshCallbacks();
		}

		protected override void Dispose( bool disposing )
		{
			// The callbacks are cleared so the dialog manager does not call into a disposed control.
			EditDlgMgr.ChangeEditDlgTypeCallbacks(EDIT_DLG_TYPE.DLG_ADD_PROFILE,null);
			EditDlgMgr.ChangeEditDlgTypeCallbacks(EDIT_DLG_TYPE.DLG_PROFILE,null);
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.listViewProfiles = new System.Windows.Forms.ListView();
			this.columnName = new System.Windows.Forms.ColumnHeader();
			this.columnNote = new System.Windows.Forms.ColumnHeader();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnEdit = new System.Windows.Forms.Button();
			this.btnDelete = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listViewProfiles
			// 
			this.listViewProfiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.listViewProfiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnName,
            this.columnNote});
			this.listViewProfiles.FullRowSelect = true;
			this.listViewProfiles.HideSelection = false;
			this.listViewProfiles.Location = new System.Drawing.Point(4, 3);
			this.listViewProfiles.MultiSelect = false;
			this.listViewProfiles.Name = "listViewProfiles";
			this.listViewProfiles.Size = new System.Drawing.Size(454, 480);
			this.listViewProfiles.SmallImageList = this.imageList;
			this.listViewProfiles.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listViewProfiles.TabIndex = 0;
			this.listViewProfiles.UseCompatibleStateImageBehavior = false;
			this.listViewProfiles.View = System.Windows.Forms.View.Details;
			this.listViewProfiles.SelectedIndexChanged += new System.EventHandler(this.listViewProfiles_SelectedIndexChanged);
			this.listViewProfiles.DoubleClick += new System.EventHandler(this.btnEdit_Click);
			// 
			// columnName
			// 
			this.columnName.Text = "Name";
			this.columnName.Width = 176;
			// 
			// columnNote
			// 
			this.columnNote.Text = "Note";
			this.columnNote.Width = 270;
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// btnAdd
			// 
			this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnAdd.Location = new System.Drawing.Point(485, 33);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(128, 24);
			this.btnAdd.TabIndex = 1;
			this.btnAdd.Text = "&Add";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnEdit
			// 
			this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnEdit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnEdit.Location = new System.Drawing.Point(485, 63);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new System.Drawing.Size(128, 24);
			this.btnEdit.TabIndex = 2;
			this.btnEdit.Text = "&Edit";
			this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnDelete.Location = new System.Drawing.Point(485, 93);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(128, 24);
			this.btnDelete.TabIndex = 3;
			this.btnDelete.Text = "&Delete";
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// LinkFFProfiles
			// 
			this.Controls.Add(this.listViewProfiles);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.btnEdit);
			this.Controls.Add(this.btnDelete);
			this.Name = "LinkFFProfiles";
			this.Size = new System.Drawing.Size(643, 492);
			this.Load += new System.EventHandler(this.LinkFFProfiles_Load);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Points the add and edit dialogs, also those opened from outside this page, at the list.
		/// </summary>
		public void RefreshCallbacks()
		{
			// Both dialog types call LoadProfiles with a profile ID, which the refilled list then
			// selects.
			EditDlgMgr.ChangeEditDlgTypeCallbacks(EDIT_DLG_TYPE.DLG_ADD_PROFILE,new CALLBACK(this.LoadProfiles));
			EditDlgMgr.ChangeEditDlgTypeCallbacks(EDIT_DLG_TYPE.DLG_PROFILE,new CALLBACK(this.LoadProfiles));
		}

		/// <summary>
		/// Fills the list from the database and selects the given profile.
		/// </summary>
		private void LoadProfiles(int nProfileID)
		{
			listViewProfiles.Items.Clear();
			// Images are cleared with the items because each item's image index is Images.Count -
			// 1 at the time it is added.
			imageList.Images.Clear();
			using (DataSetProfiles ds = DBStaticMbr.dbinterface.GetProfiles())
			{
				if (ds != null)
				{
					string szIconFolder = WRTools.GetIconFolder();
					foreach (DataSetProfiles.ProfilesRow row in ds.Profiles.Rows)
					{
						ProfileInfo info = new ProfileInfo(row.IsNameNull() ? string.Empty : row.Name,
							row.IsIconNameNull() ? string.Empty : WRTools.GetIconPath(szIconFolder, row.IconName), row.ProfileID, row.IsNoteNull() ? string.Empty : row.Note);
						// The last image index is used only when AddToImageList reports success;
						// -1 shows the item without an icon.
						ListViewItem item = listViewProfiles.Items.Add(info.Name, WRTools.AddToImageList(imageList, info.IconPath) ? imageList.Images.Count - 1 : -1);
						item.SubItems.Add(info.Note);
						item.Tag = info;
						// Load and Delete pass 0, which selects only a profile whose ID is 0.
						item.Selected = (info.ProfileID == nProfileID);
					}
				}
			}
			// Clearing the list drops the selection, so the buttons are set again here.
			EnableControls();
		}

		private void EnableControls()
		{
			btnDelete.Enabled = btnEdit.Enabled = listViewProfiles.SelectedIndices.Count > 0;
		}

		private void LinkFFProfiles_Load(object sender, System.EventArgs e)
		{
			LoadProfiles(0);
		}

		private void listViewProfiles_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			EnableControls();
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			EditDlgMgr.ShowEditDialog(EDIT_DLG_TYPE.DLG_ADD_PROFILE,0,new CALLBACK(this.LoadProfiles));
		}

		private void btnEdit_Click(object sender, System.EventArgs e)
		{
			// A double-click also lands here, possibly with nothing selected.
			if (listViewProfiles.SelectedItems.Count == 0)
				return;
			EditDlgMgr.ShowEditDialog(EDIT_DLG_TYPE.DLG_PROFILE,((ProfileInfo)listViewProfiles.SelectedItems[0].Tag).ProfileID,new CALLBACK(this.LoadProfiles));
		}

		/// <summary>
		/// Deletes the selected profile with its sections and values, closes its edit dialog and
		/// tells the host.
		/// </summary>
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			if (listViewProfiles.SelectedItems.Count == 0)
				return;
			if (DialogResult.Yes != ControlPanelMessage.ShowYesNoDialog("Are you sure you want to delete the selected profile?"))
				return;
			int nProfileID = ((ProfileInfo)listViewProfiles.SelectedItems[0].Tag).ProfileID;
			// One transaction covers the profile and its sections and values, so a failed delete
			// rolls all of them back.
			SqlCeTransaction trans = DBStaticMbr.dbinterface.ConnectionStorage.BeginTransaction();
			if (!DBStaticMbr.dbinterface.DeleteProfile(trans, nProfileID))
			{
				trans.Rollback();
				ControlPanelMessage.ShowErrorDialog("Error deleting profile.");
				return;
			}
			trans.Commit();
			// The dialog is closed and the host told only after the commit succeeded.
			EditDlgMgr.CloseEditDialog(EDIT_DLG_TYPE.DLG_PROFILE, nProfileID);
			WRComm.UpdateProfile(nProfileID);
			LoadProfiles(0);
		}
	}
}
