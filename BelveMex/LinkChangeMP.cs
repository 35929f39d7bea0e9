using System;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using WRCommunication;

namespace BelveMex
{
	/// <summary>
	/// Sets or changes the master password: the current database is re-keyed with the new one,
	/// which becomes the token, and is opened again.
	/// </summary>
	public class LinkChangeMP : CustomUserControl
	{
		private BelveMex.TitleLabel lblTitle;
		private System.Windows.Forms.Label lblCurrent;
		private System.Windows.Forms.TextBox txtCurrent;
		private System.Windows.Forms.Label lblNew;
		private System.Windows.Forms.TextBox txtNew;
		private System.Windows.Forms.Label lblConfirm;
		private System.Windows.Forms.TextBox txtConfirm;
		private BelveMex.UsrCtrlPwdStr usrCtrlPwdStr;
		private System.Windows.Forms.Button btnChange;

		public LinkChangeMP()
		{
			InitializeComponent();
			// With no master password set there is no current one to give.
			txtCurrent.Enabled = DBStatus.DatabasePasswordStrength != PASSWORD_STRENGTH.PS_NON;
		}

		private void txtNew_TextChanged(object sender, EventArgs e)
		{
			usrCtrlPwdStr.PwdStr = WRTools.GetPasswordStrength(txtNew.Text);
		}

		private void btnChange_Click(object sender, EventArgs e)
		{
			// This check runs before anything is closed, so a wrong password leaves the database
			// open.
			if (!EldaFen.DBStaticMbr.dbinterface.TryPassword(DBStatus.DatabasePath, txtCurrent.Text))
			{
				ControlPanelMessage.ShowErrorDialog("The current master password is not correct.");
				return;
			}
			if (txtNew.Text != txtConfirm.Text)
			{
				ControlPanelMessage.ShowErrorDialog("The new passwords do not match.");
				return;
			}
			// Both holders of the file must close it before it can be compacted.
			EldaFen.DBStaticMbr.dbinterface.CloseDatabase();
			WRComm.WRCloseDB(false);
			try
			{
				// SQL Server Compact changes a password only by compacting the file in place.
				using (SqlCeEngine engine = new SqlCeEngine(String.Format("Data Source='{0}'; Password=\"{1}\"; Encrypt = TRUE;", DBStatus.DatabasePath, txtCurrent.Text)))
				{
					engine.Compact(String.Format("Data Source=; Password=\"{0}\"", txtNew.Text));
				}
				// The token is set only after compacting succeeds, so a failed compact keeps the
				// old token.
				WRWindowsAPI.SetToken(txtNew.Text);
			}
			catch (SqlCeException ex)
			{
				ControlPanelMessage.ShowErrorDialog(ex.Message);
				// The return still runs the finally block, so the database is reopened under the
				// old password.
				return;
			}
			finally
			{
				// Reopening reads the token and sets DBStatus.DatabasePasswordStrength.
				WRComm.WROpenDB();
				formSetup.OpenDatabase();
			}
			WRTools.DenyShowPassword();
			txtCurrent.Text = txtNew.Text = txtConfirm.Text = String.Empty;
			// This is evaluated again after reopening, since setting a first password enables the
			// Current field.
			txtCurrent.Enabled = DBStatus.DatabasePasswordStrength != PASSWORD_STRENGTH.PS_NON;
			ControlPanelMessage.ShowSuccessDialog("The master password has been changed.");
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.lblTitle = new BelveMex.TitleLabel();
			this.lblCurrent = new System.Windows.Forms.Label();
			this.txtCurrent = new System.Windows.Forms.TextBox();
			this.lblNew = new System.Windows.Forms.Label();
			this.txtNew = new System.Windows.Forms.TextBox();
			this.lblConfirm = new System.Windows.Forms.Label();
			this.txtConfirm = new System.Windows.Forms.TextBox();
			this.usrCtrlPwdStr = new BelveMex.UsrCtrlPwdStr();
			this.btnChange = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
			this.lblTitle.Location = new System.Drawing.Point(4, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "Master Password";
			// 
			// lblCurrent
			// 
			this.lblCurrent.AutoSize = true;
			this.lblCurrent.Location = new System.Drawing.Point(80, 64);
			this.lblCurrent.Name = "lblCurrent";
			this.lblCurrent.TabIndex = 1;
			this.lblCurrent.Text = "&Current master password";
			// 
			// txtCurrent
			// 
			this.txtCurrent.Location = new System.Drawing.Point(260, 61);
			this.txtCurrent.Name = "txtCurrent";
			this.txtCurrent.Size = new System.Drawing.Size(200, 21);
			this.txtCurrent.TabIndex = 2;
			this.txtCurrent.UseSystemPasswordChar = true;
			// 
			// lblNew
			// 
			this.lblNew.AutoSize = true;
			this.lblNew.Location = new System.Drawing.Point(80, 100);
			this.lblNew.Name = "lblNew";
			this.lblNew.TabIndex = 3;
			this.lblNew.Text = "&New master password";
			// 
			// txtNew
			// 
			this.txtNew.Location = new System.Drawing.Point(260, 97);
			this.txtNew.Name = "txtNew";
			this.txtNew.Size = new System.Drawing.Size(200, 21);
			this.txtNew.TabIndex = 4;
			this.txtNew.UseSystemPasswordChar = true;
			this.txtNew.TextChanged += new System.EventHandler(this.txtNew_TextChanged);
			// 
			// lblConfirm
			// 
			this.lblConfirm.AutoSize = true;
			this.lblConfirm.Location = new System.Drawing.Point(80, 136);
			this.lblConfirm.Name = "lblConfirm";
			this.lblConfirm.TabIndex = 5;
			this.lblConfirm.Text = "C&onfirm new password";
			// 
			// txtConfirm
			// 
			this.txtConfirm.Location = new System.Drawing.Point(260, 133);
			this.txtConfirm.Name = "txtConfirm";
			this.txtConfirm.Size = new System.Drawing.Size(200, 21);
			this.txtConfirm.TabIndex = 6;
			this.txtConfirm.UseSystemPasswordChar = true;
			// 
			// usrCtrlPwdStr
			// 
			this.usrCtrlPwdStr.Location = new System.Drawing.Point(260, 166);
			this.usrCtrlPwdStr.Name = "usrCtrlPwdStr";
			this.usrCtrlPwdStr.TabIndex = 7;
			// 
			// btnChange
			// 
			this.btnChange.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnChange.Location = new System.Drawing.Point(260, 205);
			this.btnChange.Name = "btnChange";
			this.btnChange.Size = new System.Drawing.Size(200, 24);
			this.btnChange.TabIndex = 8;
			this.btnChange.Text = "&Change Master Password";
			this.btnChange.Click += new System.EventHandler(this.btnChange_Click);
			// 
			// LinkChangeMP
			// 
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblCurrent);
			this.Controls.Add(this.txtCurrent);
			this.Controls.Add(this.lblNew);
			this.Controls.Add(this.txtNew);
			this.Controls.Add(this.lblConfirm);
			this.Controls.Add(this.txtConfirm);
			this.Controls.Add(this.usrCtrlPwdStr);
			this.Controls.Add(this.btnChange);
			this.Name = "LinkChangeMP";
			this.Size = new System.Drawing.Size(643, 492);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
