using System;
using System.Windows.Forms;

namespace BelveMex
{
	/// <summary>
	/// Lists the sites the background program was told to ignore (Exclusions) and removes them.
	/// formSetup reloads the page when the host reports STORAGE_CHANGED with OB_EXCLUSION.
	/// </summary>
	public class LinkExclusions : CustomUserControl
	{
		private BelveMex.TitleLabel lblTitle;
		private System.Windows.Forms.ListView listViewExclusions;
		private System.Windows.Forms.ColumnHeader columnHeaderSite;
		private System.Windows.Forms.Button btnRemove;

		public LinkExclusions()
		{
			InitializeComponent();
		}

		private void LinkExclusions_Load(object sender, EventArgs e)
		{
			EldaFen.DataSetExclusions dsExclusions = EldaFen.DBStaticMbr.dbinterface.GetExclusions();
			if (dsExclusions != null)
			{
				// Rows whose Site is null are skipped, so the list only holds text that
				// DeleteExclusion can be given.
				foreach (EldaFen.DataSetExclusions.ExclusionsRow myRow in dsExclusions.Exclusions.Rows)
				{
					if (!myRow.IsSiteNull())
						listViewExclusions.Items.Add(myRow.Site);
				}
			}
			// Selecting the first site means Remove starts enabled whenever the list is not empty.
			if (listViewExclusions.Items.Count > 0)
				listViewExclusions.Items[0].Selected = true;
			btnRemove.Enabled = listViewExclusions.SelectedIndices.Count > 0;
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			// Every selected site is removed; one that fails to delete stays in the list.
			for (int n = listViewExclusions.SelectedIndices.Count - 1; n >= 0; n--)
			{
				// The loop runs from the last selected index down, so RemoveAt only shifts items
				// already visited.
				int nIndex = listViewExclusions.SelectedIndices[n];
				if (EldaFen.DBStaticMbr.dbinterface.DeleteExclusion(listViewExclusions.Items[nIndex].Text))
					listViewExclusions.Items.RemoveAt(nIndex);
			}
		}

		private void listViewExclusions_SelectedIndexChanged(object sender, EventArgs e)
		{
			btnRemove.Enabled = listViewExclusions.SelectedIndices.Count > 0;
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.lblTitle = new BelveMex.TitleLabel();
			this.listViewExclusions = new System.Windows.Forms.ListView();
			this.columnHeaderSite = new System.Windows.Forms.ColumnHeader();
			this.btnRemove = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
			this.lblTitle.Location = new System.Drawing.Point(4, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "Ignored sites";
			// 
			// listViewExclusions
			// 
			this.listViewExclusions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listViewExclusions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeaderSite});
			this.listViewExclusions.FullRowSelect = true;
			this.listViewExclusions.HideSelection = false;
			this.listViewExclusions.Location = new System.Drawing.Point(24, 48);
			this.listViewExclusions.Name = "listViewExclusions";
			this.listViewExclusions.Size = new System.Drawing.Size(608, 416);
			this.listViewExclusions.TabIndex = 1;
			this.listViewExclusions.UseCompatibleStateImageBehavior = false;
			this.listViewExclusions.View = System.Windows.Forms.View.Details;
			this.listViewExclusions.SelectedIndexChanged += new System.EventHandler(this.listViewExclusions_SelectedIndexChanged);
			// 
			// columnHeaderSite
			// 
			this.columnHeaderSite.Text = "Sites where Web Replay does not offer to save logins";
			this.columnHeaderSite.Width = 376;
			// 
			// btnRemove
			// 
			this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnRemove.Location = new System.Drawing.Point(24, 480);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(70, 24);
			this.btnRemove.TabIndex = 2;
			this.btnRemove.Text = "&Remove";
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// LinkExclusions
			// 
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.listViewExclusions);
			this.Controls.Add(this.btnRemove);
			this.Name = "LinkExclusions";
			this.Size = new System.Drawing.Size(656, 528);
			this.Load += new System.EventHandler(this.LinkExclusions_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
