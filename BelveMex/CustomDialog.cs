using System;
using System.Drawing;
using System.Windows.Forms;

namespace BelveMex
{
	/// <summary>
	/// Base of the Studio's dialogs: a background panel that the dialog fills, and the Apply
	/// (OK) and Cancel buttons under it.
	/// </summary>
	public class CustomDialog : Form
	{
		protected Panel panelBackground;
		protected Button Applay;
		protected Button CancelBtn;

		public CustomDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The buttons go to the bottom right of the size the dialog has given itself.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// Cancel sits 12 pixels in from the right and bottom edges, and Apply 6 pixels left of
			// it. For 394 x 222 with 75 x 23 buttons, that gives (307, 187) and (226, 187).
			CancelBtn.Location = new Point(ClientSize.Width - CancelBtn.Width - 12, ClientSize.Height - CancelBtn.Height - 12);
			Applay.Location = new Point(CancelBtn.Left - Applay.Width - 6, CancelBtn.Top);
			base.OnLoad(e);
		}

		// Edit dialogs are shown modeless, where a DialogResult alone doesn't close them.
		private void CancelBtn_Click(object sender, EventArgs e)
		{
			Close();
		}

		#region Designer
		private void InitializeComponent()
		{
			this.panelBackground = new System.Windows.Forms.Panel();
			this.Applay = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// panelBackground
			// 
			this.panelBackground.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panelBackground.BackColor = System.Drawing.Color.White;
			this.panelBackground.Location = new System.Drawing.Point(0, 0);
			this.panelBackground.Name = "panelBackground";
			this.panelBackground.Size = new System.Drawing.Size(394, 175);
			this.panelBackground.TabIndex = 0;
			// 
			// Applay
			// 
			this.Applay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.Applay.Location = new System.Drawing.Point(226, 187);
			this.Applay.Name = "Applay";
			this.Applay.Size = new System.Drawing.Size(75, 23);
			this.Applay.TabIndex = 1;
			this.Applay.Text = "&OK";
			// 
			// CancelBtn
			// 
			this.CancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.Location = new System.Drawing.Point(307, 187);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(75, 23);
			this.CancelBtn.TabIndex = 2;
			this.CancelBtn.Text = "&Cancel";
			this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
			// 
			// CustomDialog
			// 
			this.AcceptButton = this.Applay;
			this.CancelButton = this.CancelBtn;
			this.ClientSize = new System.Drawing.Size(394, 222);
			this.Controls.Add(this.panelBackground);
			this.Controls.Add(this.Applay);
			this.Controls.Add(this.CancelBtn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "CustomDialog";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
