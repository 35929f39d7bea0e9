using System;
using System.Windows.Forms;

namespace BelveMex
{
	/// <summary>
	/// Import from RoboForm: the file chooser of FormImportDelicious for the passcards' "print
	/// list" HTML file, and whether to take their logins, their bookmarks or both.
	/// </summary>
	public class FormImportRoboForm : FormImportDelicious
	{
		private CheckBox chkLogins;
		private CheckBox chkLinks;

		public FormImportRoboForm()
		{
			InitializeComponent();
		}

		public bool GetRFLogins
		{
			get { return chkLogins.Checked; }
		}

		public bool GetRFLinks
		{
			get { return chkLinks.Checked; }
		}

		#region Designer
		private void InitializeComponent()
		{
			this.chkLogins = new System.Windows.Forms.CheckBox();
			this.chkLinks = new System.Windows.Forms.CheckBox();
			this.panelBackground.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBackground
			// 
			this.panelBackground.Controls.Add(this.chkLogins);
			this.panelBackground.Controls.Add(this.chkLinks);
			// 
			// lblFile
			// 
			this.lblFile.Text = "&Passcards printed to a file by RoboForm (HTML file):";
			// 
			// chkLogins
			// 
			this.chkLogins.Checked = true;
			this.chkLogins.Location = new System.Drawing.Point(20, 95);
			this.chkLogins.Name = "chkLogins";
			this.chkLogins.Size = new System.Drawing.Size(350, 20);
			this.chkLogins.TabIndex = 3;
			this.chkLogins.Text = "Import &logins";
			// 
			// chkLinks
			// 
			this.chkLinks.Checked = true;
			this.chkLinks.Location = new System.Drawing.Point(20, 120);
			this.chkLinks.Name = "chkLinks";
			this.chkLinks.Size = new System.Drawing.Size(350, 20);
			this.chkLinks.TabIndex = 4;
			this.chkLinks.Text = "Import b&ookmarks";
			// 
			// FormImportRoboForm
			// 
			this.Name = "FormImportRoboForm";
			this.Text = "Web Replay - Import from RoboForm";
			this.panelBackground.ResumeLayout(false);
			this.panelBackground.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
