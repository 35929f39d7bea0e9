using System;
using System.Windows.Forms;

namespace BelveMex
{
	/// <summary>
	/// Edits the two passwords of a login. An empty box stands for no password (null).
	/// </summary>
	public class FormChangeLoginPassword : BelveMex.CustomDialog
	{
		private string m_szPass1;
		private string m_szPass2;
		private bool m_fPasswordChanged;

		private System.Windows.Forms.Label lblPass1;
		private System.Windows.Forms.Label lblPass2;
		private System.Windows.Forms.TextBox txtPass1;
		private System.Windows.Forms.TextBox txtPass2;

		public FormChangeLoginPassword(string strPass1, string strPass2)
		{
			InitializeComponent();

			m_szPass1 = strPass1;
			m_szPass2 = strPass2;
			ShowPasswords();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblPass1 = new System.Windows.Forms.Label();
			this.lblPass2 = new System.Windows.Forms.Label();
			this.txtPass1 = new System.Windows.Forms.TextBox();
			this.txtPass2 = new System.Windows.Forms.TextBox();
			this.panelBackground.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBackground
			// 
			this.panelBackground.Controls.Add(this.lblPass1);
			this.panelBackground.Controls.Add(this.txtPass1);
			this.panelBackground.Controls.Add(this.lblPass2);
			this.panelBackground.Controls.Add(this.txtPass2);
			// 
			// lblPass1
			// 
			this.lblPass1.AutoSize = true;
			this.lblPass1.Location = new System.Drawing.Point(20, 43);
			this.lblPass1.Name = "lblPass1";
			this.lblPass1.TabIndex = 0;
			this.lblPass1.Text = "&Password";
			// 
			// txtPass1
			// 
			this.txtPass1.Location = new System.Drawing.Point(140, 40);
			this.txtPass1.Name = "txtPass1";
			this.txtPass1.Size = new System.Drawing.Size(230, 23);
			this.txtPass1.TabIndex = 1;
			// 
			// lblPass2
			// 
			this.lblPass2.AutoSize = true;
			this.lblPass2.Location = new System.Drawing.Point(20, 93);
			this.lblPass2.Name = "lblPass2";
			this.lblPass2.TabIndex = 2;
			this.lblPass2.Text = "&Second password";
			// 
			// txtPass2
			// 
			this.txtPass2.Location = new System.Drawing.Point(140, 90);
			this.txtPass2.Name = "txtPass2";
			this.txtPass2.Size = new System.Drawing.Size(230, 23);
			this.txtPass2.TabIndex = 3;
			// 
			// Applay
			// 
			this.Applay.Click += new System.EventHandler(this.Applay_Click);
			// 
			// CancelBtn
			// 
			this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
			// 
			// FormChangeLoginPassword
			// 
			this.Name = "FormChangeLoginPassword";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Change password";
			this.panelBackground.ResumeLayout(false);
			this.panelBackground.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		public bool PasswordChanged
		{
			get { return m_fPasswordChanged; }
		}

		public void GetPasswords(out string szPass1, out string szPass2)
		{
			szPass1 = m_szPass1;
			szPass2 = m_szPass2;
		}

		/// <summary>
		/// The passwords joined with ", ", as the login dialog shows them.
		/// </summary>
		public string GetPasswordText()
		{
			// Either may be null: (null, "b") gives "b", and both null give an empty string.
			if(m_szPass1 == null)
				return m_szPass2 == null ? string.Empty : m_szPass2;
			return m_szPass2 == null ? m_szPass1 : m_szPass1 + ", " + m_szPass2;
		}

		private void ShowPasswords()
		{
			txtPass1.Text = m_szPass1 == null ? string.Empty : m_szPass1;
			txtPass2.Text = m_szPass2 == null ? string.Empty : m_szPass2;
		}

		private void Applay_Click(object sender, System.EventArgs e)
		{
			string szPass1 = txtPass1.Text.Length == 0 ? null : txtPass1.Text;
			string szPass2 = txtPass2.Text.Length == 0 ? null : txtPass2.Text;
			// An empty box gives null, so an original empty string counts as changed even when
			// left untouched.
			m_fPasswordChanged = szPass1 != m_szPass1 || szPass2 != m_szPass2;
			m_szPass1 = szPass1;
			m_szPass2 = szPass2;
			DialogResult = DialogResult.OK;
		}

		private void CancelBtn_Click(object sender, System.EventArgs e)
		{
			// Runs after the base handler's Close and puts the last accepted passwords back,
			// dropping the edits.
			ShowPasswords();
		}
	}
}
