using System;
using System.IO;
using System.Windows.Forms;

namespace BelveMex
{
	/// <summary>
	/// Asks for the name of a new database, which becomes its folder's name. OK is enabled only
	/// for a name that can be a folder name.
	/// </summary>
	public class FormAddDatabase : CustomDialog
	{
		private Label labelName;
		private TextBox txtName;

		public FormAddDatabase()
		{
			InitializeComponent();
		}

		public string DBName
		{
			get { return txtName.Text.Trim(); }
		}

		private void txtName_TextChanged(object sender, EventArgs e)
		{
			// OK starts disabled and follows the trimmed name, the same text DBName returns, so a
			// name of only spaces never enables it.
			Applay.Enabled = DBName.Length > 0 && DBName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
		}

		#region Designer
		private void InitializeComponent()
		{
			this.labelName = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.panelBackground.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBackground
			// 
			this.panelBackground.Controls.Add(this.labelName);
			this.panelBackground.Controls.Add(this.txtName);
			// 
			// labelName
			// 
			this.labelName.Location = new System.Drawing.Point(37, 50);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(324, 20);
			this.labelName.TabIndex = 0;
			this.labelName.Text = "&Name of the new database:";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(40, 78);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(318, 20);
			this.txtName.TabIndex = 1;
			this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
			// 
			// Applay
			// 
			this.Applay.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Applay.Enabled = false;
			// 
			// FormAddDatabase
			// 
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormAddDatabase";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Web Replay - New Database";
			this.panelBackground.ResumeLayout(false);
			this.panelBackground.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
