using System;
using System.IO;
using System.Windows.Forms;
using WebReplay.Synchronizer;

namespace BelveMex
{
	/// <summary>
	/// The Windows Mobile page when a device is connected: syncs the current database with the one
	/// on the device, as with a sync folder, through a copy of the device's database on this computer.
	/// </summary>
	public class LinkMobileDetect : CustomUserControl
	{
		private BelveMex.TitleLabel lblTitle;
		private System.Windows.Forms.Label lblDevice;
		private System.Windows.Forms.Button btnSyncNow;
		private System.Windows.Forms.Label lblResult;
		private WRRapiManager m_rapiMgr;

		public LinkMobileDetect(WRRapiManager rapiMgr)
		{
			m_rapiMgr = rapiMgr;
			InitializeComponent();
		}

		private void btnSyncNow_Click(object sender, EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			int nResult = DBSync.SYNC_ERR;
			// The copy's folder plays the sync folder, with the Icons folder that the helper fills.
			string szFolder = Path.Combine(Path.GetTempPath(), "WRMobile");
			string szDb = Path.Combine(szFolder, "WR.sdf");
			try
			{
				// The folder is emptied first, so nothing left from an earlier run is taken for
				// the device's database.
				if (Directory.Exists(szFolder))
					Directory.Delete(szFolder, true);
				Directory.CreateDirectory(Path.Combine(szFolder, "Icons"));
				// With no database on the device yet, the helper copies the current one.
				m_rapiMgr.CopyDBFromDevice(szDb);
				nResult = DBSync.SyncCurrentDB(null, szFolder, false);
				// The copy goes back to the device only when neither the error bit nor the cancel
				// bit is set.
				if ((nResult & (DBSync.SYNC_ERR | DBSync.SYNC_CANCELED)) == 0)
					m_rapiMgr.CopyDBToDevice(szDb);
			}
			catch (Exception)
			{
				// Any exception from the copies or the sync is shown as a failed synchronization.
				nResult = DBSync.SYNC_ERR;
			}
			// The cursor is reset after the catch, so it is restored on failure too.
			Cursor.Current = Cursors.Default;
			lblResult.Text = LinkSyncComputers.ResultText(nResult,
				"The synchronization failed. Check that the device is still connected.", "the device's database");
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.lblTitle = new BelveMex.TitleLabel();
			this.lblDevice = new System.Windows.Forms.Label();
			this.btnSyncNow = new System.Windows.Forms.Button();
			this.lblResult = new System.Windows.Forms.Label();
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
			// lblDevice
			// 
			this.lblDevice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblDevice.Location = new System.Drawing.Point(80, 64);
			this.lblDevice.Name = "lblDevice";
			this.lblDevice.Size = new System.Drawing.Size(500, 40);
			this.lblDevice.TabIndex = 1;
			this.lblDevice.Text = "A Windows Mobile device is connected. Synchronize your database with the database on the mobile device.";
			// 
			// btnSyncNow
			// 
			this.btnSyncNow.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnSyncNow.Location = new System.Drawing.Point(80, 114);
			this.btnSyncNow.Name = "btnSyncNow";
			this.btnSyncNow.Size = new System.Drawing.Size(110, 24);
			this.btnSyncNow.TabIndex = 2;
			this.btnSyncNow.Text = "&Sync now";
			this.btnSyncNow.Click += new System.EventHandler(this.btnSyncNow_Click);
			// 
			// lblResult
			// 
			this.lblResult.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblResult.Location = new System.Drawing.Point(80, 150);
			this.lblResult.Name = "lblResult";
			this.lblResult.Size = new System.Drawing.Size(523, 40);
			this.lblResult.TabIndex = 3;
			// 
			// LinkMobileDetect
			// 
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblDevice);
			this.Controls.Add(this.btnSyncNow);
			this.Controls.Add(this.lblResult);
			this.Name = "LinkMobileDetect";
			this.Size = new System.Drawing.Size(643, 492);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
