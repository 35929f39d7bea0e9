using System;
using System.Windows.Forms;

namespace BelveMex
{
	/// <summary>
	/// Syncs the current database with the copy in a folder shared by other desktop computers:
	/// chooses that folder, shows the last sync time and runs the sync helper.
	/// </summary>
	public class LinkSyncComputers : CustomUserControl
	{
		private BelveMex.TitleLabel lblTitle;
		private System.Windows.Forms.Label lblFolder;
		private System.Windows.Forms.TextBox txtFolder;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.Label lblLastSync;
		private System.Windows.Forms.Button btnSyncNow;
		private System.Windows.Forms.Label lblResult;

		public LinkSyncComputers()
		{
			InitializeComponent();
			ShowSyncState();
		}

		private void ShowSyncState()
		{
			txtFolder.Text = WRTools.GetSyncKeyValue();
			// DBSync writes the sync time as "Y M D h m s ms" in UTC.
			string szTime = WRTools.GetRegistryValue(WRTools.Obvelin, WRTools.GetSyncTimeKeyName(), null, false) as string;
			lblLastSync.Text = "Last sync: never";
			if (szTime != null)
			{
				string[] a = szTime.Split(' ');
				// Parts 0 to 6 are year, month, day, hour, minute, second and millisecond. A value
				// without seven parts keeps "never". A part that is not a number throws.
				if (a.Length == 7)
				{
					DateTime syncTime = new DateTime(int.Parse(a[0]), int.Parse(a[1]), int.Parse(a[2]), int.Parse(a[3]),
						int.Parse(a[4]), int.Parse(a[5]), int.Parse(a[6]), DateTimeKind.Utc);
					lblLastSync.Text = "Last sync: " + syncTime.ToLocalTime().ToString();
				}
			}
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dlg = new FolderBrowserDialog())
			{
				dlg.Description = "Choose a folder that the other computers share, e.g. on a network drive.";
				dlg.SelectedPath = txtFolder.Text;
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					// The folder is saved first, because ShowSyncState reads the text box back
					// from the registry.
					WRTools.SetSyncKeyValue(dlg.SelectedPath);
					ShowSyncState();
				}
			}
		}

		private void btnSyncNow_Click(object sender, EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			int nResult = DBSync.SyncCurrentDB(null);
			Cursor.Current = Cursors.Default;
			lblResult.Text = ResultText(nResult, "The synchronization failed.", "the sync folder's database");
			// Reread so the label shows the time this sync wrote.
			ShowSyncState();
		}

		/// <summary>
		/// A sync helper's result in words; szOther names the other database.
		/// </summary>
		internal static string ResultText(int nResult, string szFailed, string szOther)
		{
			// The order matters. A result with both the cancel and error bits reads as canceled.
			// NO_SYNC_FOLDER and OK_NO_CHANGES are matched as whole values, not as bits.
			if (nResult == DBSync.SYNC_NO_SYNC_FOLDER)
				return "Choose the sync folder first.";
			if ((nResult & DBSync.SYNC_CANCELED) != 0)
				return "The synchronization was canceled.";
			if ((nResult & DBSync.SYNC_ERR) != 0)
				return szFailed;
			if (nResult == DBSync.SYNC_OK_NO_CHANGES)
				return "The databases were already the same.";
			if ((nResult & DBSync.SYNC_OK_PWD_CHANGED) != 0)
				return "The databases are synchronized. The master password is now the one of " + szOther + ".";
			return "The databases are synchronized.";
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.lblTitle = new BelveMex.TitleLabel();
			this.lblFolder = new System.Windows.Forms.Label();
			this.txtFolder = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.lblLastSync = new System.Windows.Forms.Label();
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
			this.lblTitle.Text = "Desktop Computers";
			// 
			// lblFolder
			// 
			this.lblFolder.AutoSize = true;
			this.lblFolder.Location = new System.Drawing.Point(80, 39);
			this.lblFolder.Name = "lblFolder";
			this.lblFolder.TabIndex = 1;
			this.lblFolder.Text = "Sync folder";
			// 
			// txtFolder
			// 
			this.txtFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtFolder.Location = new System.Drawing.Point(80, 64);
			this.txtFolder.Name = "txtFolder";
			this.txtFolder.ReadOnly = true;
			this.txtFolder.Size = new System.Drawing.Size(433, 21);
			this.txtFolder.TabIndex = 2;
			// 
			// btnBrowse
			// 
			this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnBrowse.Location = new System.Drawing.Point(523, 62);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(80, 24);
			this.btnBrowse.TabIndex = 3;
			this.btnBrowse.Text = "&Browse...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// lblLastSync
			// 
			this.lblLastSync.AutoSize = true;
			this.lblLastSync.Location = new System.Drawing.Point(80, 99);
			this.lblLastSync.Name = "lblLastSync";
			this.lblLastSync.TabIndex = 4;
			// 
			// btnSyncNow
			// 
			this.btnSyncNow.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnSyncNow.Location = new System.Drawing.Point(80, 129);
			this.btnSyncNow.Name = "btnSyncNow";
			this.btnSyncNow.Size = new System.Drawing.Size(110, 24);
			this.btnSyncNow.TabIndex = 5;
			this.btnSyncNow.Text = "&Sync now";
			this.btnSyncNow.Click += new System.EventHandler(this.btnSyncNow_Click);
			// 
			// lblResult
			// 
			this.lblResult.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblResult.Location = new System.Drawing.Point(80, 165);
			this.lblResult.Name = "lblResult";
			this.lblResult.Size = new System.Drawing.Size(523, 40);
			this.lblResult.TabIndex = 6;
			// 
			// LinkSyncComputers
			// 
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblFolder);
			this.Controls.Add(this.txtFolder);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.lblLastSync);
			this.Controls.Add(this.btnSyncNow);
			this.Controls.Add(this.lblResult);
			this.Name = "LinkSyncComputers";
			this.Size = new System.Drawing.Size(643, 492);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
