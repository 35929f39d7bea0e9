/*
 * A user control that lists database folders and lets the user open, delete, create, compact or
 * repair them. On load it fills one list with folders under the per-user application data
 * WebReplay folder that hold WR.sdf. It fills a second list from a WebReplay2.0 folder at the root
 * of each removable drive. The database in use is left out of whichever list matches its location.
 * m_bOnUSB records that location, and the two switch methods use it to put the outgoing database
 * back into the right list. EnableControls recomputes button states after load, deletes and
 * selection changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BelveMex
{
  public class LinkStorage : CustomUserControl
  {
    private System.Windows.Forms.TextBox txtCurrentDB;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Button btnSwitch;
    private System.Windows.Forms.Button btnDelete;
    private System.Windows.Forms.ListBox listBoxStorage;
    private System.Windows.Forms.Button btnCreate;
    private System.Windows.Forms.Button btnRepaire;
    private System.Windows.Forms.Button btnCompact;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Button btnUSBOpen;
    private System.Windows.Forms.Button btnUSBDelete;
    private System.Windows.Forms.ListBox listBoxUSBStorage;
    /// <summary>
    /// True while the current database was opened from removable storage. It is set at load from
    /// two registry values and reassigned by each switch method, and it decides which list receives
    /// the database being switched away from.
    /// </summary>
    private bool m_bOnUSB;
    private System.Windows.Forms.PictureBox pictureBox2;
    private TitleLabel lblMaintenance;
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components;

    public LinkStorage()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinkStorage));
      this.txtCurrentDB = new System.Windows.Forms.TextBox();
      this.label1 = new System.Windows.Forms.Label();
      this.listBoxStorage = new System.Windows.Forms.ListBox();
      this.label2 = new System.Windows.Forms.Label();
      this.btnSwitch = new System.Windows.Forms.Button();
      this.btnDelete = new System.Windows.Forms.Button();
      this.btnCreate = new System.Windows.Forms.Button();
      this.btnRepaire = new System.Windows.Forms.Button();
      this.btnCompact = new System.Windows.Forms.Button();
      this.label3 = new System.Windows.Forms.Label();
      this.listBoxUSBStorage = new System.Windows.Forms.ListBox();
      this.btnUSBOpen = new System.Windows.Forms.Button();
      this.btnUSBDelete = new System.Windows.Forms.Button();
      this.pictureBox2 = new System.Windows.Forms.PictureBox();
      this.lblMaintenance = new BelveMex.TitleLabel();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
      this.SuspendLayout();
      // 
      // txtCurrentDB
      // 
      this.txtCurrentDB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtCurrentDB.Location = new System.Drawing.Point(80, 64);
      this.txtCurrentDB.Name = "txtCurrentDB";
      this.txtCurrentDB.ReadOnly = true;
      this.txtCurrentDB.Size = new System.Drawing.Size(523, 21);
      this.txtCurrentDB.TabIndex = 2;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.BackColor = System.Drawing.Color.Transparent;
      this.label1.Location = new System.Drawing.Point(80, 39);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(95, 13);
      this.label1.TabIndex = 1;
      this.label1.Text = "Current database ";
      // 
      // listBoxStorage
      // 
      this.listBoxStorage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.listBoxStorage.Location = new System.Drawing.Point(77, 165);
      this.listBoxStorage.Name = "listBoxStorage";
      this.listBoxStorage.ScrollAlwaysVisible = true;
      this.listBoxStorage.Size = new System.Drawing.Size(531, 56);
      this.listBoxStorage.TabIndex = 6;
      this.listBoxStorage.SelectedIndexChanged += new System.EventHandler(this.listBoxStorage_SelectedIndexChanged);
      this.listBoxStorage.DoubleClick += new System.EventHandler(this.listBoxStorage_DoubleClick);
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.BackColor = System.Drawing.Color.Transparent;
      this.label2.Location = new System.Drawing.Point(77, 141);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(84, 13);
      this.label2.TabIndex = 5;
      this.label2.Text = "Local databases";
      // 
      // btnSwitch
      // 
      this.btnSwitch.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnSwitch.Location = new System.Drawing.Point(170, 253);
      this.btnSwitch.Name = "btnSwitch";
      this.btnSwitch.Size = new System.Drawing.Size(80, 24);
      this.btnSwitch.TabIndex = 8;
      this.btnSwitch.Text = "&Open";
      this.btnSwitch.Click += new System.EventHandler(this.btnSwitch_Click);
      // 
      // btnDelete
      // 
      this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnDelete.Location = new System.Drawing.Point(265, 253);
      this.btnDelete.Name = "btnDelete";
      this.btnDelete.Size = new System.Drawing.Size(80, 24);
      this.btnDelete.TabIndex = 9;
      this.btnDelete.Text = "&Delete";
      this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
      // 
      // btnCreate
      // 
      this.btnCreate.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnCreate.Location = new System.Drawing.Point(77, 253);
      this.btnCreate.Name = "btnCreate";
      this.btnCreate.Size = new System.Drawing.Size(80, 24);
      this.btnCreate.TabIndex = 7;
      this.btnCreate.Text = "&New";
      this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
      // 
      // btnRepaire
      // 
      this.btnRepaire.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnRepaire.Location = new System.Drawing.Point(255, 99);
      this.btnRepaire.Name = "btnRepaire";
      this.btnRepaire.Size = new System.Drawing.Size(163, 24);
      this.btnRepaire.TabIndex = 4;
      this.btnRepaire.Text = "&Repair database";
      this.btnRepaire.Click += new System.EventHandler(this.btnRepaire_Click);
      // 
      // btnCompact
      // 
      this.btnCompact.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnCompact.Location = new System.Drawing.Point(80, 99);
      this.btnCompact.Name = "btnCompact";
      this.btnCompact.Size = new System.Drawing.Size(158, 24);
      this.btnCompact.TabIndex = 3;
      this.btnCompact.Text = "&Compact database";
      this.btnCompact.Click += new System.EventHandler(this.btnCompact_Click);
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.BackColor = System.Drawing.Color.Transparent;
      this.label3.Location = new System.Drawing.Point(74, 300);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(79, 13);
      this.label3.TabIndex = 10;
      this.label3.Text = "USB databases";
      // 
      // listBoxUSBStorage
      // 
      this.listBoxUSBStorage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.listBoxUSBStorage.Location = new System.Drawing.Point(74, 323);
      this.listBoxUSBStorage.Name = "listBoxUSBStorage";
      this.listBoxUSBStorage.ScrollAlwaysVisible = true;
      this.listBoxUSBStorage.Size = new System.Drawing.Size(534, 56);
      this.listBoxUSBStorage.TabIndex = 11;
      this.listBoxUSBStorage.SelectedIndexChanged += new System.EventHandler(this.listBoxUSBStorage_SelectedIndexChanged);
      this.listBoxUSBStorage.DoubleClick += new System.EventHandler(this.listBoxUSBStorage_DoubleClick);
      // 
      // btnUSBOpen
      // 
      this.btnUSBOpen.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnUSBOpen.Location = new System.Drawing.Point(74, 412);
      this.btnUSBOpen.Name = "btnUSBOpen";
      this.btnUSBOpen.Size = new System.Drawing.Size(80, 24);
      this.btnUSBOpen.TabIndex = 12;
      this.btnUSBOpen.Text = "O&pen";
      this.btnUSBOpen.Click += new System.EventHandler(this.btnUSBOpen_Click);
      // 
      // btnUSBDelete
      // 
      this.btnUSBDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnUSBDelete.Location = new System.Drawing.Point(170, 412);
      this.btnUSBDelete.Name = "btnUSBDelete";
      this.btnUSBDelete.Size = new System.Drawing.Size(80, 24);
      this.btnUSBDelete.TabIndex = 13;
      this.btnUSBDelete.Text = "D&elete";
      this.btnUSBDelete.Click += new System.EventHandler(this.btnUSBDelete_Click);
      // 
      // pictureBox2
      // 
      this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
      this.pictureBox2.Location = new System.Drawing.Point(8, 40);
      this.pictureBox2.Name = "pictureBox2";
      this.pictureBox2.Size = new System.Drawing.Size(48, 48);
      this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.pictureBox2.TabIndex = 33;
      this.pictureBox2.TabStop = false;
      // 
      // lblMaintenance
      // 
      this.lblMaintenance.AutoSize = true;
      this.lblMaintenance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
      this.lblMaintenance.Location = new System.Drawing.Point(4, 0);
      this.lblMaintenance.Name = "lblMaintenance";
      this.lblMaintenance.Size = new System.Drawing.Size(175, 20);
      this.lblMaintenance.TabIndex = 0;
      this.lblMaintenance.Text = "Database Maintenance";
      // 
      // LinkStorage
      // 
      this.Controls.Add(this.lblMaintenance);
      this.Controls.Add(this.pictureBox2);
      this.Controls.Add(this.btnUSBDelete);
      this.Controls.Add(this.btnUSBOpen);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.listBoxUSBStorage);
      this.Controls.Add(this.btnRepaire);
      this.Controls.Add(this.btnCompact);
      this.Controls.Add(this.btnCreate);
      this.Controls.Add(this.btnDelete);
      this.Controls.Add(this.btnSwitch);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.listBoxStorage);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.txtCurrentDB);
      this.Name = "LinkStorage";
      this.Size = new System.Drawing.Size(643, 492);
      this.Load += new System.EventHandler(this.LinkStorage_Load);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
    /// <summary>
    /// Wraps a database folder path for the list boxes. ToString returns only the last path
    /// segment, so the list shows folder names while DBPath keeps the full path used to open and
    /// delete. For example, a path ending in WebReplay\Work displays as Work.
    /// </summary>
    private class DBInfo
    {
      private string m_szDBName;
      private string m_szDBPath;

      public DBInfo( string szFullPath )
      {
        m_szDBName = System.IO.Path.GetFileName( szFullPath );
        m_szDBPath = szFullPath;
      }

      public string DBName { get { return m_szDBName; } }
      public string DBPath { get { return m_szDBPath; } }

      public override string ToString()
      {
        return m_szDBName;
      }
    }

    private void LinkStorage_Load(object sender, EventArgs e)
    {
      // Convert.ToString turns a missing value into an empty string. If both values are missing,
      // they compare equal and the current database counts as local.
      m_bOnUSB = Convert.ToString( WRTools.GetRegistryValue( WRTools.Obvelin, "StorageCurrentPath", null, false ) ) != Convert.ToString( WRTools.GetRegistryValue( WRTools.Obvelin, "StorageLocalPath", null, false ) );
      // Holds the folder of the current database, not the WR.sdf file. The switch methods later
      // wrap this text in a DBInfo, so it must stay a folder path.
      txtCurrentDB.Text = System.IO.Path.GetDirectoryName( DBStatus.DatabasePath );
      string szPath = System.IO.Path.Combine( System.IO.Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ), "Obvelin" ), "WebReplay" );
      if ( System.IO.Directory.Exists( szPath ) )
      {
        string[] szDirs = System.IO.Directory.GetDirectories( szPath );
        foreach ( string sz in szDirs )
        {
          string szTmp = System.IO.Path.Combine( sz, "WR.sdf" );
          if ( System.IO.File.Exists( szTmp ) )
          {
            // When the current database is local, its own folder is skipped so it cannot be opened
            // or deleted from this list. When it is on USB, every local database is listed.
            if ( m_bOnUSB || szTmp != DBStatus.DatabasePath )
            {
              listBoxStorage.Items.Add( new DBInfo( sz ) );
            }
          }
        }
      }
      string[] szDrives = System.IO.Directory.GetLogicalDrives();
      System.Collections.ArrayList usbdrives = new System.Collections.ArrayList();
      foreach ( string szDrive in szDrives )
      {
        // Only removable drives are searched, and only for a fixed WebReplay2.0 folder holding
        // WR.sdf.
        if ( WRCommunication.WRWindowsAPI.GetDriveType( szDrive ) == (int)WRCommunication.WRWindowsAPI.DriveType.DRIVE_REMOVABLE )
        {
          string szTmp = System.IO.Path.Combine( System.IO.Path.Combine( szDrive, "WebReplay2.0" ), "WR.sdf" );
          if ( System.IO.File.Exists( szTmp ) )
          {
            // Mirror of the local rule: the current database is hidden here only when it was
            // opened from removable storage.
            if ( !m_bOnUSB || szTmp != DBStatus.DatabasePath )
            {
              // The entry wraps the WebReplay2.0 folder, so every USB entry displays the same
              // name, WebReplay2.0, whichever drive it is on.
              listBoxUSBStorage.Items.Add( new DBInfo( System.IO.Path.GetDirectoryName( szTmp ) ) );
            }
          }
        }
      }
      EnableControls();
    }

    private void btnDelete_Click(object sender, EventArgs e)
    {
      // With nothing selected, the check short-circuits and no confirmation dialog appears.
      if ( listBoxStorage.SelectedIndices.Count == 0 || DialogResult.Yes != ControlPanelMessage.ShowYesNoDialog( "You are about to permanentely delete this database! Are you sure?" ) )
      {
       return;
      }
      string szDB = ( (DBInfo)listBoxStorage.SelectedItem ).DBPath;
      try
      {
        // Deletes the whole folder, including Icons. If this throws, the list entry is kept
        // because removal comes after it, and the exception message is shown.
        System.IO.Directory.Delete( szDB, true );
        int nSel = listBoxStorage.SelectedIndex;
        listBoxStorage.Items.RemoveAt( nSel );
        if ( listBoxStorage.Items.Count > 0 )
        {
          // Keeps the selection at the same position, stepping back when the last item went. With
          // 3 items and index 2 deleted, 2 remain, so index 1 is selected.
          if ( listBoxStorage.Items.Count <= nSel ) nSel--;
          listBoxStorage.SelectedIndex = nSel;
        }
        // The sync key is looked up by the folder name, the same text the list displays.
        WRTools.DeleteSyncKey( System.IO.Path.GetFileName( szDB ) );
      }
      catch ( Exception ex )
      {
        ControlPanelMessage.ShowErrorDialog( ex.Message );
      }
      EnableControls();
    }

    /// <summary>
    /// Each list's open and delete buttons are enabled only while that list has a selection.
    /// </summary>
    private void EnableControls()
    {
      btnDelete.Enabled = listBoxStorage.SelectedIndices.Count > 0;
      btnSwitch.Enabled = listBoxStorage.SelectedIndices.Count > 0;
      btnUSBDelete.Enabled = listBoxUSBStorage.SelectedIndices.Count > 0;
      btnUSBOpen.Enabled = listBoxUSBStorage.SelectedIndices.Count > 0;
    }

    private void listBoxStorage_SelectedIndexChanged(object sender, EventArgs e)
    {
      EnableControls();
    }

    private void btnSwitch_Click(object sender, EventArgs e)
    {
      SwitchDatabases();
    }

    private void SwitchDatabases()
    {
      if ( listBoxStorage.SelectedIndices.Count == 0 )
      {
        return;
      }
      string szFileName = System.IO.Path.Combine( ((DBInfo)listBoxStorage.SelectedItem).DBPath, "WR.sdf" );
      if ( !System.IO.File.Exists( szFileName ) )
      {
        return;
      }
      // The dialog is created before the empty-password attempt because its Password is passed to
      // ChangeDBSource whether or not the dialog was shown.
      using ( FormDlgPassword dlgPassword = new FormDlgPassword( szFileName ) )
      {
        bool bResult = EldaFen.DBStaticMbr.dbinterface.TryPassword( szFileName, String.Empty );

        if ( !bResult )
        {
          DialogResult dr = dlgPassword.ShowDialog();
          if ( dr != DialogResult.OK )
          {
            return;
          }
        }
        // Receives the folder holding WR.sdf, not the file path itself.
        CSQLCEDbMgr.ChangeDBSource( System.IO.Directory.GetParent(szFileName).FullName , dlgPassword.Password );
        // If the outgoing database was on USB, it moves to the USB list and the opened entry
        // leaves the local list. Otherwise the opened entry's slot is reused for the outgoing
        // local database, so the list length stays the same.
        if ( m_bOnUSB )
        {
          listBoxUSBStorage.Items.Add( new DBInfo( txtCurrentDB.Text ) );
          int nSel = listBoxStorage.SelectedIndex;
          listBoxStorage.Items.RemoveAt( nSel );
          if ( listBoxStorage.Items.Count > 0 )
          {
            if ( listBoxStorage.Items.Count <= nSel ) nSel--;
            listBoxStorage.SelectedIndex = nSel;
          }
        }
        else
        {
          listBoxStorage.Items[listBoxStorage.SelectedIndex] = new DBInfo( txtCurrentDB.Text );
        }
        // The new current folder replaces the text, and the flag is cleared because this database
        // came from the local list.
        txtCurrentDB.Text = System.IO.Directory.GetParent(szFileName).FullName;
        m_bOnUSB = false;
        WRTools.DenyShowPassword();
      }  
    }

    private void btnCreate_Click(object sender, EventArgs e)
    {
      // New is gated by CheckDemoFeature before any dialog is shown.
      if ( !WRTools.CheckDemoFeature(this) )
        return;
      CreateDatabase();
    }

    // What New does once the licence gate lets it through.
    private void CreateDatabase()
    {
      using ( FormAddDatabase dlgAddDB = new FormAddDatabase() )
      {
        if ( dlgAddDB.ShowDialog() == DialogResult.OK )
        {
          // Builds the new folder under the same WebReplay folder the load scan reads, named after
          // the dialog's DBName.
          string szPath = System.IO.Path.Combine( System.IO.Path.Combine( System.IO.Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ), "Obvelin" ), "WebReplay" ), dlgAddDB.DBName );
          string szTmp = System.IO.Path.Combine( szPath, "WR.sdf" );
          string szIconPath = System.IO.Path.Combine( szPath, "Icons" );
          // Only WR.sdf is checked. An existing folder without it is reused, and files copied in
          // later overwrite same-named files there.
          if ( System.IO.File.Exists( szTmp ) )
          {
            ControlPanelMessage.ShowErrorDialog( "Database exists." );
            return;
          }
          // The parent folder of this registry path holds the template WR.sdf and Icons folder. An
          // empty value stops creation with no message.
          string szImagePath = WRTools.GetRegistryValue( WRTools.Obvelin, "WebReplayPath", null, false ).ToString();
          if ( szImagePath.Length == 0 ) return;
          string szImageIconPath = System.IO.Path.Combine( System.IO.Directory.GetParent( szImagePath ).FullName, "Icons" );
          string szImageDB = System.IO.Path.Combine( System.IO.Directory.GetParent( szImagePath ).FullName, "WR.sdf" );

          // Both template parts must exist before anything is created, so a missing template
          // leaves no partial folder behind.
          if ( System.IO.Directory.Exists( szImageIconPath ) && System.IO.File.Exists( szImageDB ) )
          {
            System.IO.Directory.CreateDirectory( szPath );
            System.IO.File.Copy( szImageDB, szTmp, true );

            System.IO.Directory.CreateDirectory( szIconPath );
            string[] szFiles = System.IO.Directory.GetFiles( szImageIconPath );
            foreach ( string sz in szFiles )
            {
              System.IO.File.Copy( sz, System.IO.Path.Combine( szIconPath, System.IO.Path.GetFileName( sz ) ), true );
            }
            // The new entry is appended but not selected, so the buttons stay as they were.
            listBoxStorage.Items.Add( new DBInfo( szPath ) );
          }
          else
          {
            ControlPanelMessage.ShowErrorDialog( "Missing template files." );
          }
        }
      }
    }

    private void listBoxStorage_DoubleClick(object sender, EventArgs e)
    {
      SwitchDatabases();
    }

    private void btnCompact_Click(object sender, System.EventArgs e)
    {
      // Compact and repair act on the database in use, never on a list selection.
      CSQLCEDbMgr.CompactDb( DBStatus.DatabasePath );
    }

    private void btnRepaire_Click(object sender, System.EventArgs e)
    {
      CSQLCEDbMgr.RepairDb( DBStatus.DatabasePath );
    }

    private void btnUSBDelete_Click(object sender, EventArgs e)
    {
      if ( listBoxUSBStorage.SelectedIndices.Count == 0 || DialogResult.Yes != ControlPanelMessage.ShowYesNoDialog( "You are about to permanentely delete this database! Are you sure?" ) )
      {
        return;
      }
      string szDB = ( (DBInfo)listBoxUSBStorage.SelectedItem ).DBPath;
      try
      {
        System.IO.Directory.Delete( szDB, true );
        int nSel = listBoxUSBStorage.SelectedIndex;
        listBoxUSBStorage.Items.RemoveAt( nSel );
        if ( listBoxUSBStorage.Items.Count > 0 )
        {
          if ( listBoxUSBStorage.Items.Count <= nSel ) nSel--;
          listBoxUSBStorage.SelectedIndex = nSel;
        }
        WRTools.DeleteSyncKey( System.IO.Path.GetFileName( szDB ) );
      }
      catch ( Exception ex )
      {
        ControlPanelMessage.ShowErrorDialog( ex.Message );
      }
      EnableControls();
    }

    private void btnUSBOpen_Click(object sender, EventArgs e)
    {
      SwitchUSBDatabases();
    }

    /// <summary>
    /// Same steps as SwitchDatabases with the two lists swapped, ending with m_bOnUSB set to true.
    /// </summary>
    private void SwitchUSBDatabases()
    {
      if ( listBoxUSBStorage.SelectedIndices.Count == 0 )
      {
        return;
      }
      string szFileName = System.IO.Path.Combine( ((DBInfo)listBoxUSBStorage.SelectedItem).DBPath, "WR.sdf" );
      if ( !System.IO.File.Exists( szFileName ) )
      {
        return;
      }
      using ( FormDlgPassword dlgPassword = new FormDlgPassword( szFileName ) )
      {
        bool bResult = EldaFen.DBStaticMbr.dbinterface.TryPassword( szFileName, String.Empty );

        if ( !bResult )
        {
          DialogResult dr = dlgPassword.ShowDialog();
          if ( dr != DialogResult.OK )
          {
            return;
          }
        }
        CSQLCEDbMgr.ChangeDBSource( System.IO.Directory.GetParent( szFileName ).FullName, dlgPassword.Password );
        // When the outgoing database was local, it goes back into the local list and the opened
        // USB entry is removed, with the selection adjusted as in the delete handlers.
        if ( !m_bOnUSB )
        {
          listBoxStorage.Items.Add( new DBInfo( txtCurrentDB.Text ) );
          int nSel = listBoxUSBStorage.SelectedIndex;
          listBoxUSBStorage.Items.RemoveAt( nSel );
          if ( listBoxUSBStorage.Items.Count > 0 )
          {
            if ( listBoxUSBStorage.Items.Count <= nSel ) nSel--;
            listBoxUSBStorage.SelectedIndex = nSel;
          }
        }
        else
        {
          // Both databases are on USB here, so the opened entry's slot takes the outgoing one.
          listBoxUSBStorage.Items[listBoxUSBStorage.SelectedIndex] = new DBInfo( txtCurrentDB.Text );
        }
        txtCurrentDB.Text = System.IO.Directory.GetParent( szFileName ).FullName;
        m_bOnUSB = true;
        WRTools.DenyShowPassword();
      }
    }

    private void listBoxUSBStorage_DoubleClick(object sender, EventArgs e)
    {
      SwitchUSBDatabases();
    }

    private void listBoxUSBStorage_SelectedIndexChanged(object sender, EventArgs e)
    {
      EnableControls();
    }
  }
}
