using System;
using System.IO;
using System.Windows.Forms;
using EldaFen;

namespace BelveMex
{
	/// <summary>
	/// Asks for a new tag's name and icon. The caller adds the tag; OK is given only for a name
	/// that no tag has yet.
	/// </summary>
	public class FormAddCategory : CustomDialog
	{
		private Label label1;
		private Label label2;
		protected TextBox txtName;
		protected ListView listViewIcons;
		private ImageList imageList;
		private System.ComponentModel.IContainer components;
		private int m_nIconID;
		private string m_szIconPath;

		public FormAddCategory()
		{
			InitializeComponent();
			// The first icon is the default, as for tags made from the edit dialogs.
			string szIconName;
			WRTools.GetFirstIcon(null, out szIconName, out m_nIconID);
			string szIconFolder = WRTools.GetIconFolder();
			m_szIconPath = WRTools.GetIconPath(szIconFolder, szIconName);
			// Without the folder, the list stays empty and the first icon found above stays the
			// choice.
			if (!Directory.Exists(szIconFolder))
			{
				return;
			}
			foreach (string szFile in Directory.GetFiles(szIconFolder, "*.ico"))
			{
				// Only files that went into the image list get an item. The image was added last,
				// so Count - 1 is its index. Tag keeps the full path for IconPath.
				if (WRTools.AddToImageList(imageList, szFile))
				{
					listViewIcons.Items.Add(Path.GetFileNameWithoutExtension(szFile), imageList.Images.Count - 1).Tag = szFile;
				}
			}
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
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.listViewIcons = new System.Windows.Forms.ListView();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.panelBackground.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBackground
			// 
			this.panelBackground.Controls.Add(this.label1);
			this.panelBackground.Controls.Add(this.txtName);
			this.panelBackground.Controls.Add(this.label2);
			this.panelBackground.Controls.Add(this.listViewIcons);
			this.panelBackground.Size = new System.Drawing.Size(394, 235);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 15);
			this.label1.Name = "label1";
			this.label1.TabIndex = 0;
			this.label1.Text = "&Name";
			// 
			// txtName
			// 
			this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtName.Location = new System.Drawing.Point(60, 12);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(320, 23);
			this.txtName.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 44);
			this.label2.Name = "label2";
			this.label2.TabIndex = 2;
			this.label2.Text = "&Icon";
			// 
			// listViewIcons
			// 
			this.listViewIcons.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listViewIcons.HideSelection = false;
			this.listViewIcons.LargeImageList = this.imageList;
			this.listViewIcons.Location = new System.Drawing.Point(60, 41);
			this.listViewIcons.MultiSelect = false;
			this.listViewIcons.Name = "listViewIcons";
			this.listViewIcons.Size = new System.Drawing.Size(320, 180);
			this.listViewIcons.SmallImageList = this.imageList;
			this.listViewIcons.TabIndex = 3;
			this.listViewIcons.UseCompatibleStateImageBehavior = false;
			this.listViewIcons.View = System.Windows.Forms.View.SmallIcon;
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// Applay
			// 
			this.Applay.Click += new System.EventHandler(this.Applay_Click);
			// 
			// FormAddCategory
			// 
			this.ClientSize = new System.Drawing.Size(394, 282);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormAddCategory";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add tag";
			this.panelBackground.ResumeLayout(false);
			this.panelBackground.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		public string NewName
		{
			get
			{
				return txtName.Text.Trim();
			}
		}

		public int IconID
		{
			get
			{
				return m_nIconID;
			}
		}

		public string IconPath
		{
			get
			{
				return m_szIconPath;
			}
		}

		/// <summary>
		/// Checks the name (szOldName may stay) and takes the chosen icon, adding it to the icon
		/// table when it is not there yet. Tells the user and gives false on a fault.
		/// </summary>
		protected bool CheckNameAndIcon(string szOldName)
		{
			if (NewName.Length == 0)
			{
				ControlPanelMessage.ShowErrorDialog("You must enter a tag name.");
				return false;
			}
			// A name equal to szOldName passes, so an edit may keep its own name. NewName is
			// compared trimmed.
			if (NewName != szOldName && DBStaticMbr.dbinterface.CountCategories(NewName) > 0)
			{
				ControlPanelMessage.ShowErrorDialog("This tag already exists.");
				return false;
			}
			if (listViewIcons.SelectedItems.Count > 0)
			{
				int nIconID = DBStaticMbr.dbinterface.GetIconIDOrInsertIcon(null, listViewIcons.SelectedItems[0].Text);
				// -1 gives no id. The icon id and path from before stay as they were.
				if (nIconID == -1)
				{
					ControlPanelMessage.ShowErrorDialog("Change icon failed.");
					return false;
				}
				m_nIconID = nIconID;
				m_szIconPath = (string)listViewIcons.SelectedItems[0].Tag;
			}
			return true;
		}

		protected virtual void Applay_Click(object sender, EventArgs e)
		{
			// With no old name, every name already in use is refused. On a fault the dialog stays
			// open.
			if (CheckNameAndIcon(null))
			{
				this.DialogResult = DialogResult.OK;
			}
		}
	}
}
