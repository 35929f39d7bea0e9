using System;
using System.Windows.Forms;

namespace BelveMex
{
	/// <summary>
	/// Edits the two user names of a login, given and returned as "user1, user2".
	/// </summary>
	public class FormChangeUser : BelveMex.CustomDialog
	{
		private string m_szUsers;
		private bool m_fUsersChanged;

		private System.Windows.Forms.Label lblUser1;
		private System.Windows.Forms.Label lblUser2;
		private System.Windows.Forms.TextBox txtUser1;
		private System.Windows.Forms.TextBox txtUser2;

		public FormChangeUser(string strUsers)
		{
			InitializeComponent();

			// strUsers must not be null, since ShowUsers indexes into it.
			m_szUsers = strUsers;
			ShowUsers();
		}

		// Fills the boxes from the accepted names: the first one before the first comma, the
		// second one after it.
		private void ShowUsers()
		{
			// Only the first comma splits: "a, b, c" gives "a" and "b, c".
			int nComma = m_szUsers.IndexOf(',');
			txtUser1.Text = (nComma < 0 ? m_szUsers : m_szUsers.Substring(0, nComma)).Trim();
			txtUser2.Text = nComma < 0 ? string.Empty : m_szUsers.Substring(nComma + 1).Trim();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblUser1 = new System.Windows.Forms.Label();
			this.lblUser2 = new System.Windows.Forms.Label();
			this.txtUser1 = new System.Windows.Forms.TextBox();
			this.txtUser2 = new System.Windows.Forms.TextBox();
			this.panelBackground.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBackground
			// 
			this.panelBackground.Controls.Add(this.lblUser1);
			this.panelBackground.Controls.Add(this.txtUser1);
			this.panelBackground.Controls.Add(this.lblUser2);
			this.panelBackground.Controls.Add(this.txtUser2);
			// 
			// lblUser1
			// 
			this.lblUser1.AutoSize = true;
			this.lblUser1.Location = new System.Drawing.Point(20, 43);
			this.lblUser1.Name = "lblUser1";
			this.lblUser1.TabIndex = 0;
			this.lblUser1.Text = "&Username";
			// 
			// txtUser1
			// 
			this.txtUser1.Location = new System.Drawing.Point(140, 40);
			this.txtUser1.Name = "txtUser1";
			this.txtUser1.Size = new System.Drawing.Size(230, 23);
			this.txtUser1.TabIndex = 1;
			// 
			// lblUser2
			// 
			this.lblUser2.AutoSize = true;
			this.lblUser2.Location = new System.Drawing.Point(20, 93);
			this.lblUser2.Name = "lblUser2";
			this.lblUser2.TabIndex = 2;
			this.lblUser2.Text = "&Second username";
			// 
			// txtUser2
			// 
			this.txtUser2.Location = new System.Drawing.Point(140, 90);
			this.txtUser2.Name = "txtUser2";
			this.txtUser2.Size = new System.Drawing.Size(230, 23);
			this.txtUser2.TabIndex = 3;
			// 
			// Applay
			// 
			this.Applay.Click += new System.EventHandler(this.Applay_Click);
			// 
			// CancelBtn
			// 
			this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
			// 
			// FormChangeUser
			// 
			this.Name = "FormChangeUser";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Change user names";
			this.panelBackground.ResumeLayout(false);
			this.panelBackground.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		public bool UsersChanged
		{
			get { return m_fUsersChanged; }
		}

		public string GetUsersString()
		{
			string szUser1 = txtUser1.Text.Trim(), szUser2 = txtUser2.Text.Trim();
			return szUser2.Length > 0 ? szUser1 + ", " + szUser2 : szUser1;
		}

		private void Applay_Click(object sender, System.EventArgs e)
		{
			// Compared with the normalised string, so an unedited "a,b" comes back as "a, b" and
			// counts as changed.
			m_fUsersChanged = GetUsersString() != m_szUsers;
			m_szUsers = GetUsersString();
			DialogResult = DialogResult.OK;
		}

		private void CancelBtn_Click(object sender, System.EventArgs e)
		{
			// Puts the last accepted names back, dropping the edits.
			ShowUsers();
		}
	}
}
