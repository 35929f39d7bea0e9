using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using WRCommunication;

namespace BelveMex
{
	/// <summary>
	/// Backs up the current database with its Icons into a dated folder under the backup folder,
	/// and restores one of those backups over the current database.
	/// </summary>
	public class LinkBackup : CustomUserControl
	{
		private const string BACKUP_PREFIX = "WebReplay Backup ";

		private BelveMex.TitleLabel lblTitle;
		private System.Windows.Forms.Label lblFolder;
		private System.Windows.Forms.TextBox txtFolder;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.Button btnBackup;
		private System.Windows.Forms.Label lblBackups;
		private System.Windows.Forms.ListBox listBoxBackups;
		private System.Windows.Forms.Button btnRestore;

		public LinkBackup()
		{
			InitializeComponent();
			LoadBackups();
		}

		private void LoadBackups()
		{
			txtFolder.Text = WRTools.GetBackupPath();
			listBoxBackups.Items.Clear();
			if (Directory.Exists(txtFolder.Text))
			{
				foreach (string sz in Directory.GetDirectories(txtFolder.Text, BACKUP_PREFIX + "*"))
				{
					// Only folders holding WR.sdf are listed, so a folder that merely matches the
					// prefix is never offered for restore.
					if (File.Exists(Path.Combine(sz, "WR.sdf")))
						listBoxBackups.Items.Add(Path.GetFileName(sz));
				}
			}
			btnRestore.Enabled = false;
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dlg = new FolderBrowserDialog())
			{
				dlg.SelectedPath = txtFolder.Text;
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					WRTools.SetBackupPath(dlg.SelectedPath);
					LoadBackups();
				}
			}
		}

		private void btnBackup_Click(object sender, EventArgs e)
		{
			if (txtFolder.Text.Length == 0)
			{
				ControlPanelMessage.ShowErrorDialog("Please choose a backup folder.");
				return;
			}
			// The yyyy-MM-dd HH-mm-ss stamp keeps the sorted list in date order; two backups made
			// within one second go to the same folder.
			string szBackup = BACKUP_PREFIX + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
			// No token is passed, so taking a backup leaves the current master password as it is.
			if (CopyDatabase(Path.GetDirectoryName(DBStatus.DatabasePath), Path.Combine(txtFolder.Text, szBackup), null))
				listBoxBackups.Items.Add(szBackup);
		}

		private void btnRestore_Click(object sender, EventArgs e)
		{
			if (listBoxBackups.SelectedItem == null || DialogResult.Yes != ControlPanelMessage.ShowYesNoDialog("The current database will be replaced by this backup. Are you sure?"))
			{
				return;
			}
			string szBackup = Path.Combine(txtFolder.Text, listBoxBackups.SelectedItem.ToString());
			string szBackupDb = Path.Combine(szBackup, "WR.sdf");
			StringBuilder token = new StringBuilder(1025);
			// The token holds the current master password; it is tried first so a backup made
			// under it restores without asking.
			WRWindowsAPI.GetToken(token, 1024);
			using (FormDlgPassword dlgPassword = new FormDlgPassword(szBackupDb))
			{
				// A backup made under another master password asks for it; it becomes the token.
				string szPassword = token.ToString();
				if (!EldaFen.DBStaticMbr.dbinterface.TryPassword(szBackupDb, szPassword))
				{
					if (dlgPassword.ShowDialog() != DialogResult.OK)
						return;
					szPassword = dlgPassword.Password;
				}
				// Open edit dialogs are closed before the database is replaced beneath them.
				EditDlgMgr.CloseAll();
				// The password that opened the backup becomes the token so the reopened database
				// can be read.
				if (CopyDatabase(szBackup, Path.GetDirectoryName(DBStatus.DatabasePath), szPassword))
				{
					WRTools.DenyShowPassword();
					ControlPanelMessage.ShowSuccessDialog("The database has been restored.");
				}
			}
		}

		/// <summary>
		/// Copies WR.sdf and Icons from one folder to another while the Studio and the background
		/// program have the database closed, sets the token when one is given, and reopens both.
		/// </summary>
		private static bool CopyDatabase(string szFrom, string szTo, string szToken)
		{
			// Both the Studio and the background program must release the file before it can be
			// overwritten.
			EldaFen.DBStaticMbr.dbinterface.CloseDatabase();
			WRComm.WRCloseDB(false);
			try
			{
				string szIcons = Path.Combine(szTo, "Icons");
				// This also creates szTo, so a new backup folder needs no separate step.
				Directory.CreateDirectory(szIcons);
				File.Copy(Path.Combine(szFrom, "WR.sdf"), Path.Combine(szTo, "WR.sdf"), true);
				foreach (string sz in Directory.GetFiles(Path.Combine(szFrom, "Icons")))
					File.Copy(sz, Path.Combine(szIcons, Path.GetFileName(sz)), true);
				// The token is set only after every file has been copied; a failed copy keeps the
				// old token.
				if (szToken != null)
					WRWindowsAPI.SetToken(szToken);
				return true;
			}
			catch (Exception ex)
			{
				ControlPanelMessage.ShowErrorDialog(ex.Message);
				return false;
			}
			finally
			{
				// This runs on success and on failure alike, so the program always reopens the
				// database after a copy attempt.
				WRComm.WROpenDB();
				formSetup.OpenDatabase();
			}
		}

		private void listBoxBackups_SelectedIndexChanged(object sender, EventArgs e)
		{
			btnRestore.Enabled = listBoxBackups.SelectedItem != null;
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.lblTitle = new BelveMex.TitleLabel();
			this.lblFolder = new System.Windows.Forms.Label();
			this.txtFolder = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.btnBackup = new System.Windows.Forms.Button();
			this.lblBackups = new System.Windows.Forms.Label();
			this.listBoxBackups = new System.Windows.Forms.ListBox();
			this.btnRestore = new System.Windows.Forms.Button();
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
			this.lblTitle.Text = "Backup and Restore";
			// 
			// lblFolder
			// 
			this.lblFolder.AutoSize = true;
			this.lblFolder.Location = new System.Drawing.Point(80, 39);
			this.lblFolder.Name = "lblFolder";
			this.lblFolder.TabIndex = 1;
			this.lblFolder.Text = "Backup folder";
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
			// btnBackup
			// 
			this.btnBackup.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnBackup.Location = new System.Drawing.Point(80, 99);
			this.btnBackup.Name = "btnBackup";
			this.btnBackup.Size = new System.Drawing.Size(158, 24);
			this.btnBackup.TabIndex = 4;
			this.btnBackup.Text = "Back &up now";
			this.btnBackup.Click += new System.EventHandler(this.btnBackup_Click);
			// 
			// lblBackups
			// 
			this.lblBackups.AutoSize = true;
			this.lblBackups.Location = new System.Drawing.Point(77, 141);
			this.lblBackups.Name = "lblBackups";
			this.lblBackups.TabIndex = 5;
			this.lblBackups.Text = "Backups";
			// 
			// listBoxBackups
			// 
			this.listBoxBackups.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listBoxBackups.Location = new System.Drawing.Point(77, 165);
			this.listBoxBackups.Name = "listBoxBackups";
			this.listBoxBackups.ScrollAlwaysVisible = true;
			this.listBoxBackups.Size = new System.Drawing.Size(531, 108);
			this.listBoxBackups.Sorted = true;
			this.listBoxBackups.TabIndex = 6;
			this.listBoxBackups.SelectedIndexChanged += new System.EventHandler(this.listBoxBackups_SelectedIndexChanged);
			this.listBoxBackups.DoubleClick += new System.EventHandler(this.btnRestore_Click);
			// 
			// btnRestore
			// 
			this.btnRestore.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnRestore.Location = new System.Drawing.Point(77, 285);
			this.btnRestore.Name = "btnRestore";
			this.btnRestore.Size = new System.Drawing.Size(80, 24);
			this.btnRestore.TabIndex = 7;
			this.btnRestore.Text = "&Restore";
			this.btnRestore.Click += new System.EventHandler(this.btnRestore_Click);
			// 
			// LinkBackup
			// 
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblFolder);
			this.Controls.Add(this.txtFolder);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.btnBackup);
			this.Controls.Add(this.lblBackups);
			this.Controls.Add(this.listBoxBackups);
			this.Controls.Add(this.btnRestore);
			this.Name = "LinkBackup";
			this.Size = new System.Drawing.Size(643, 492);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
