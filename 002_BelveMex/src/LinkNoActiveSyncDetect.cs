using System;
using System.Windows.Forms;

namespace BelveMex
{
	/// <summary>
	/// The Windows Mobile page when ActiveSync is not installed on this computer: says so, and Refresh looks again.
	/// </summary>
	public class LinkNoActiveSyncDetect : CustomUserControl
	{
		private BelveMex.TitleLabel lblTitle;
		private System.Windows.Forms.Label lblNoActiveSync;
		private System.Windows.Forms.Button btnRefresh;

		public LinkNoActiveSyncDetect()
		{
			InitializeComponent();
		}

		private void btnRefresh_Click(object sender, EventArgs e)
		{
			MakeRequest(REQUESTS.LOAD_MOBILE_DEVICE);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.lblTitle = new BelveMex.TitleLabel();
			this.lblNoActiveSync = new System.Windows.Forms.Label();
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
			this.lblTitle.Text = "Windows Mobile Classic";
			// 
			// lblNoActiveSync
			// 
			this.lblNoActiveSync.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblNoActiveSync.Location = new System.Drawing.Point(80, 64);
			this.lblNoActiveSync.Name = "lblNoActiveSync";
			this.lblNoActiveSync.Size = new System.Drawing.Size(500, 60);
			this.lblNoActiveSync.TabIndex = 1;
			this.lblNoActiveSync.Text = "ActiveSync was not found on this computer. Web Replay synchronizes with a Windows Mobile device through ActiveSync: install it, connect the device and click Refresh.";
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
			// LinkNoActiveSyncDetect
			// 
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblNoActiveSync);
			this.Controls.Add(this.btnRefresh);
			this.Name = "LinkNoActiveSyncDetect";
			this.Size = new System.Drawing.Size(643, 492);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
