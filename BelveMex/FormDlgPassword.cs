using System;
using System.Windows.Forms;

namespace BelveMex
{
	/// <summary>
	/// Asks for the password of the database file given to the constructor. OK closes the dialog
	/// only when the password opens that file; Password is empty until then.
	/// </summary>
	public class FormDlgPassword : CustomDialog
	{
		private string m_szDbPath;
		private string m_szPassword = string.Empty;
		private Label labelPassword;
		private TextBox txtPassword;

		public FormDlgPassword(string szDbPath)
		{
			m_szDbPath = szDbPath;
			InitializeComponent();
			this.Applay.Click += new System.EventHandler(this.Applay_Click);
		}

		public string Password
		{
			get { return m_szPassword; }
		}

		private void Applay_Click(object sender, EventArgs e)
		{
			// A wrong password keeps the dialog open with the text selected for retyping.
			if (EldaFen.DBStaticMbr.dbinterface.TryPassword(m_szDbPath, txtPassword.Text))
			{
				// Set only on success, so after Cancel Password is still empty.
				m_szPassword = txtPassword.Text;
				this.DialogResult = DialogResult.OK;
			}
			else
			{
				ControlPanelMessage.ShowErrorDialog("The password is not correct.");
				txtPassword.SelectAll();
				txtPassword.Focus();
			}
		}

		#region Designer
		private void InitializeComponent()
		{
			this.labelPassword = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.panelBackground.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBackground
			// 
			this.panelBackground.Controls.Add(this.labelPassword);
			this.panelBackground.Controls.Add(this.txtPassword);
			// 
			// labelPassword
			// 
			this.labelPassword.Location = new System.Drawing.Point(37, 50);
			this.labelPassword.Name = "labelPassword";
			this.labelPassword.Size = new System.Drawing.Size(324, 20);
			this.labelPassword.TabIndex = 0;
			this.labelPassword.Text = "Please enter the password of this database:";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(40, 78);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Size = new System.Drawing.Size(318, 20);
			this.txtPassword.TabIndex = 1;
			this.txtPassword.UseSystemPasswordChar = true;
			// 
			// FormDlgPassword
			// 
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormDlgPassword";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Web Replay - Database Password";
			this.panelBackground.ResumeLayout(false);
			this.panelBackground.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
