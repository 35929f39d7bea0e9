using System;
using System.Windows.Forms;

namespace BelveMex
{
	/// <summary>
	/// Import from Internet Explorer: whether to take its saved logins, its favorites or both.
	/// Next closes it with NextClicked set.
	/// </summary>
	public class FormImportIE : CustomDialog
	{
		private bool m_fNextClicked;

		private CheckBox chkLogins;
		private CheckBox chkFavorites;

		public FormImportIE()
		{
			InitializeComponent();
		}

		public bool GetIELogins
		{
			get { return chkLogins.Checked; }
		}

		public bool GetIEBookmarks
		{
			get { return chkFavorites.Checked; }
		}

		public bool NextClicked
		{
			get { return m_fNextClicked; }
		}

		private void Applay_Click(object sender, EventArgs e)
		{
			m_fNextClicked = true;
		}

		#region Designer
		private void InitializeComponent()
		{
			this.chkLogins = new System.Windows.Forms.CheckBox();
			this.chkFavorites = new System.Windows.Forms.CheckBox();
			this.panelBackground.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBackground
			// 
			this.panelBackground.Controls.Add(this.chkLogins);
			this.panelBackground.Controls.Add(this.chkFavorites);
			// 
			// chkLogins
			// 
			this.chkLogins.Checked = true;
			this.chkLogins.Location = new System.Drawing.Point(20, 50);
			this.chkLogins.Name = "chkLogins";
			this.chkLogins.Size = new System.Drawing.Size(350, 20);
			this.chkLogins.TabIndex = 0;
			this.chkLogins.Text = "Import the &logins Internet Explorer saved";
			// 
			// chkFavorites
			// 
			this.chkFavorites.Checked = true;
			this.chkFavorites.Location = new System.Drawing.Point(20, 80);
			this.chkFavorites.Name = "chkFavorites";
			this.chkFavorites.Size = new System.Drawing.Size(350, 20);
			this.chkFavorites.TabIndex = 1;
			this.chkFavorites.Text = "Import the &favorites as bookmarks";
			// 
			// Applay
			// 
			this.Applay.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Applay.Text = "&Next >";
			this.Applay.Click += new System.EventHandler(this.Applay_Click);
			// 
			// FormImportIE
			// 
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormImportIE";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Web Replay - Import from Internet Explorer";
			this.panelBackground.ResumeLayout(false);
			this.panelBackground.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
