namespace BelveMex
{
	/// <summary>
	/// The Windows Mobile page when ActiveSync is not installed on this computer: says so, and Refresh looks again.
	/// </summary>
	public class LinkNoActiveSyncDetect : LinkNoMobileDetect
	{
		public LinkNoActiveSyncDetect()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// lblNoDevice
			// 
			this.lblNoDevice.Size = new System.Drawing.Size(500, 60);
			this.lblNoDevice.Text = "ActiveSync was not found on this computer. Web Replay synchronizes with a Windows Mobile device through ActiveSync: install it, connect the device and click Refresh.";
			// 
			// LinkNoActiveSyncDetect
			// 
			this.Name = "LinkNoActiveSyncDetect";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
