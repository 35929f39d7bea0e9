/*
 * Fills a list of tags and returns the chosen tag's id through CategoryID once OK is pressed.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace BelveMex
{
	/// <summary>
	/// Asks which tag receives the items that would be left with no tag: when a tag is deleted
	/// (fDeleteTag) or when a tag is taken off items.
	/// </summary>
	public class FormRelocateTasks : CustomDialog
	{
		private Label labelInfo;
		private ListBox listBoxCategories;

		public FormRelocateTasks(bool fDeleteTag)
		{
			InitializeComponent();
			labelInfo.Text = fDeleteTag ? "Some items have no tag but this one. Move them to:" : "Some of the items have no other tag. Move them to:";
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelInfo = new System.Windows.Forms.Label();
			this.listBoxCategories = new System.Windows.Forms.ListBox();
			this.panelBackground.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBackground
			// 
			this.panelBackground.Controls.Add(this.labelInfo);
			this.panelBackground.Controls.Add(this.listBoxCategories);
			// 
			// labelInfo
			// 
			this.labelInfo.AutoSize = true;
			this.labelInfo.Location = new System.Drawing.Point(12, 12);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.TabIndex = 0;
			// 
			// listBoxCategories
			// 
			this.listBoxCategories.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listBoxCategories.Location = new System.Drawing.Point(12, 36);
			this.listBoxCategories.Name = "listBoxCategories";
			this.listBoxCategories.Size = new System.Drawing.Size(370, 130);
			this.listBoxCategories.TabIndex = 1;
			// 
			// Applay
			// 
			this.Applay.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Applay.Enabled = false;
			// 
			// FormRelocateTasks
			// 
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormRelocateTasks";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Move items";
			this.panelBackground.ResumeLayout(false);
			this.panelBackground.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The tags (CategoryInfo) to choose from; the first is chosen at the start.
		/// </summary>
		public ArrayList ListCategories
		{
			set
			{
				// OK is enabled only when there is at least one tag. Selecting the first one means
				// CategoryID has an item to read as soon as OK is pressed.
				listBoxCategories.Items.AddRange(value.ToArray());
				Applay.Enabled = listBoxCategories.Items.Count > 0;
				if (Applay.Enabled)
				{
					listBoxCategories.SelectedIndex = 0;
				}
			}
		}

		public int CategoryID
		{
			get
			{
				// The selected item is cast back to CategoryInfo. With an empty list nothing is
				// selected, but OK stays disabled.
				return ((CategoryInfo)listBoxCategories.SelectedItem).CategoryID;
			}
		}
	}
}
