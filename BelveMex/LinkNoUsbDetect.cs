using System;
using System.Windows.Forms;

namespace BelveMex
{
	/// <summary>
	/// The USB page when no removable drive is plugged in: says so, and Refresh looks again.
	/// </summary>
	public class LinkNoUsbDetect : CustomUserControl
	{
		private BelveMex.TitleLabel lblTitle;
		private System.Windows.Forms.Label lblNoDrive;
		private System.Windows.Forms.Button btnRefresh;

		public LinkNoUsbDetect()
		{
			InitializeComponent();
		}

		private void btnRefresh_Click(object sender, EventArgs e)
		{
			// Asks for the USB page again instead of looking for a drive here.
			MakeRequest(REQUESTS.LOAD_USB_PAGE);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.lblTitle = new BelveMex.TitleLabel();
			this.lblNoDrive = new System.Windows.Forms.Label();
			this.btnRefresh = new System.Windows.Forms.Button();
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
			this.lblTitle.Text = "USB Device";
			// 
			// lblNoDrive
			// 
			this.lblNoDrive.Location = new System.Drawing.Point(80, 64);
			this.lblNoDrive.Name = "lblNoDrive";
			this.lblNoDrive.Size = new System.Drawing.Size(500, 40);
			this.lblNoDrive.TabIndex = 1;
			this.lblNoDrive.Text = "No USB drive was found. Plug in a USB flash drive and click Refresh.";
			// 
			// btnRefresh
			// 
			this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnRefresh.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnRefresh.Location = new System.Drawing.Point(547, 455);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Size = new System.Drawing.Size(80, 24);
			this.btnRefresh.TabIndex = 2;
			this.btnRefresh.Text = "Refresh";
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// LinkNoUsbDetect
			// 
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblNoDrive);
			this.Controls.Add(this.btnRefresh);
			this.Name = "LinkNoUsbDetect";
			this.Size = new System.Drawing.Size(643, 492);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
