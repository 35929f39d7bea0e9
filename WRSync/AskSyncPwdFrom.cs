using System;
using System.Windows.Forms;
using System.Data.SqlServerCe;

namespace WRSync
{
    /// <summary>
    /// Asks for the password of the mirror database; OK closes the dialog only when the password
    /// opens the given file.
    /// </summary>
    internal class AskSyncPwdFrom : Form
    {
        private System.Windows.Forms.Label labelPrompt;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private string m_syncDbPath;

        public AskSyncPwdFrom(string syncDbPath, bool isManualSync)
        {
            InitializeComponent();
            m_syncDbPath = syncDbPath;
            if (!isManualSync)
            {
                this.Text = "Web Replay - Automatic Sync";
            }
        }

        public string Password
        {
            get { return txtPassword.Text; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                SqlCeConnection conn = new SqlCeConnection(String.Format("Persist Security Info=False; Data Source = \"{0}\"; Password = \"{1}\"; Encrypt = TRUE;",
                    m_syncDbPath, txtPassword.Text));
                // Opening the file is the only check of the password; a wrong one raises
                // SqlCeException and lands in the catch.
                conn.Open();
                conn.Close();
                // Setting DialogResult closes the modal dialog; btnOK has no DialogResult of its
                // own, so a failed check leaves it open.
                this.DialogResult = DialogResult.OK;
            }
            catch (SqlCeException)
            {
                MessageBox.Show(this, "The password is not valid.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Selecting the text lets the next attempt overwrite it.
                txtPassword.SelectAll();
                txtPassword.Focus();
            }
        }

        private void InitializeComponent()
        {
            this.labelPrompt = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelPrompt
            // 
            this.labelPrompt.Location = new System.Drawing.Point(12, 12);
            this.labelPrompt.Name = "labelPrompt";
            this.labelPrompt.Size = new System.Drawing.Size(330, 32);
            this.labelPrompt.TabIndex = 0;
            this.labelPrompt.Text = "The database in the sync folder has another master password. Enter its password:";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(12, 50);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(330, 20);
            this.txtPassword.TabIndex = 1;
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(186, 84);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "&OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(267, 84);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "&Cancel";
            // 
            // AskSyncPwdFrom
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(354, 119);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.labelPrompt);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AskSyncPwdFrom";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Web Replay - Sync";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
