using System;
using System.Windows.Forms;

namespace BelveMex
{
	/// <summary>
	/// Import from del.icio.us: asks for the HTML file the bookmarks were exported to. Next
	/// closes it with NextClicked set.
	/// </summary>
	public class FormImportDelicious : CustomDialog
	{
		private bool m_fNextClicked;

		protected Label lblFile;
		private TextBox txtFile;
		private Button btnBrowse;

		public FormImportDelicious()
		{
			InitializeComponent();
		}

		public string FilePath
		{
			get { return txtFile.Text; }
		}

		public bool NextClicked
		{
			get { return m_fNextClicked; }
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.Filter = "HTML files (*.htm;*.html)|*.htm;*.html|All files (*.*)|*.*";
				if (dlg.ShowDialog(this) == DialogResult.OK)
					txtFile.Text = dlg.FileName;
			}
		}

		private void Applay_Click(object sender, EventArgs e)
		{
			m_fNextClicked = true;
		}

		#region Designer
		private void InitializeComponent()
		{
			this.lblFile = new System.Windows.Forms.Label();
			this.txtFile = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.panelBackground.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBackground
			// 
			this.panelBackground.Controls.Add(this.lblFile);
			this.panelBackground.Controls.Add(this.txtFile);
			this.panelBackground.Controls.Add(this.btnBrowse);
			// 
			// lblFile
			// 
			this.lblFile.Location = new System.Drawing.Point(20, 30);
			this.lblFile.Name = "lblFile";
			this.lblFile.Size = new System.Drawing.Size(350, 20);
			this.lblFile.TabIndex = 0;
			this.lblFile.Text = "&Bookmarks exported from del.icio.us (HTML file):";
			// 
			// txtFile
			// 
			this.txtFile.Location = new System.Drawing.Point(20, 55);
			this.txtFile.Name = "txtFile";
			this.txtFile.Size = new System.Drawing.Size(270, 20);
			this.txtFile.TabIndex = 1;
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new System.Drawing.Point(296, 53);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(75, 23);
			this.btnBrowse.TabIndex = 2;
			this.btnBrowse.Text = "B&rowse...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// Applay
			// 
			this.Applay.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Applay.Text = "&Next >";
			this.Applay.Click += new System.EventHandler(this.Applay_Click);
			// 
			// FormImportDelicious
			// 
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormImportDelicious";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Web Replay - Import from del.icio.us";
			this.panelBackground.ResumeLayout(false);
			this.panelBackground.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
