using System;
using System.Drawing;
using System.Windows.Forms;

namespace BelveMex
{
	/// <summary>
	/// Shows a password's strength as a bar and its name.
	/// </summary>
	public class UsrCtrlPwdStr : System.Windows.Forms.UserControl
	{
		private PASSWORD_STRENGTH m_enPwdStr = PASSWORD_STRENGTH.PS_NON;

		private System.Windows.Forms.Panel panelBar;
		private System.Windows.Forms.Label lblStrength;

		public UsrCtrlPwdStr()
		{
			InitializeComponent();
			// Going through the setter makes the bar width, color and label start out matching the
			// no-password state.
			PwdStr = PASSWORD_STRENGTH.PS_NON;
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.panelBar = new System.Windows.Forms.Panel();
			this.lblStrength = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// panelBar
			// 
			this.panelBar.Location = new System.Drawing.Point(0, 6);
			this.panelBar.Name = "panelBar";
			this.panelBar.Size = new System.Drawing.Size(0, 10);
			this.panelBar.TabIndex = 0;
			// 
			// lblStrength
			// 
			this.lblStrength.AutoSize = true;
			this.lblStrength.Location = new System.Drawing.Point(210, 3);
			this.lblStrength.Name = "lblStrength";
			this.lblStrength.TabIndex = 1;
			// 
			// UsrCtrlPwdStr
			// 
			this.Controls.Add(this.panelBar);
			this.Controls.Add(this.lblStrength);
			this.Name = "UsrCtrlPwdStr";
			this.Size = new System.Drawing.Size(317, 22);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		public PASSWORD_STRENGTH PwdStr
		{
			get { return m_enPwdStr; }
			set
			{
				m_enPwdStr = value;
				// The bar grows by one step per strength level, from empty (no password) to full.
				panelBar.Width = 200 * (int)value / (int)PASSWORD_STRENGTH.PS_BEST;
				panelBar.BackColor = value <= PASSWORD_STRENGTH.PS_WEAK ? Color.Red :
					value == PASSWORD_STRENGTH.PS_MEDIUM ? Color.Orange : Color.Green;
				// With no password no text is shown; every other level takes its name from the
				// shared helper.
				lblStrength.Text = value == PASSWORD_STRENGTH.PS_NON ? string.Empty : WRTools.GetPasswordStrengthString(value);
			}
		}
	}
}
