/*
 * Shows the trusted sites stored in the database as a one-column list and keeps each user action
 * in step with the database. Adding, renaming by in-place label edit and deleting each call the
 * database first, and the list changes only when that call succeeds. The list is filled once, from
 * the Load handler. EnableControls runs after every selection change, so Delete can be used only
 * while a row is selected.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using EldaFen;

namespace BelveMex
{
public class LinkSafeSites : BelveMex.CustomUserControl
{
	private System.Windows.Forms.Button btnSafeSitesDelete;
	private System.Windows.Forms.Button btnSafeSitesAdd;
	private System.Windows.Forms.ListView listViewTrustedSites;
	private System.Windows.Forms.ColumnHeader columnHeaderSite;
	private BelveMex.TitleLabel lblTitle;
	// Required designer variable.
	private System.ComponentModel.Container components = null;
		
	public LinkSafeSites()
	{
		// This call is required by the Windows.Forms Designer.
		InitializeComponent();
        // Nothing is loaded yet, so the control starts with Delete disabled.
        EnableControls();
    }

	/// Clean up any resources being used.
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if (components != null) 
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	#region Component Designer generated code
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	private void InitializeComponent()
	{
            this.btnSafeSitesDelete = new System.Windows.Forms.Button();
            this.btnSafeSitesAdd = new System.Windows.Forms.Button();
            this.listViewTrustedSites = new System.Windows.Forms.ListView();
            this.columnHeaderSite = new System.Windows.Forms.ColumnHeader();
            this.lblTitle = new BelveMex.TitleLabel();
            this.SuspendLayout();
            // btnSafeSitesDelete
            this.btnSafeSitesDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSafeSitesDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnSafeSitesDelete.Location = new System.Drawing.Point(96, 480);
            this.btnSafeSitesDelete.Name = "btnSafeSitesDelete";
            this.btnSafeSitesDelete.Size = new System.Drawing.Size(70, 24);
            this.btnSafeSitesDelete.TabIndex = 3;
            this.btnSafeSitesDelete.Text = "&Delete";
            this.btnSafeSitesDelete.Click += new System.EventHandler(this.btnSafeSitesDelete_Click);
            // btnSafeSitesAdd
            this.btnSafeSitesAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSafeSitesAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnSafeSitesAdd.Location = new System.Drawing.Point(8, 480);
            this.btnSafeSitesAdd.Name = "btnSafeSitesAdd";
            this.btnSafeSitesAdd.Size = new System.Drawing.Size(70, 24);
            this.btnSafeSitesAdd.TabIndex = 2;
            this.btnSafeSitesAdd.Text = "&Add site";
            this.btnSafeSitesAdd.Click += new System.EventHandler(this.btnSafeSitesAdd_Click);
            // listViewTrustedSites
            this.listViewTrustedSites.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewTrustedSites.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderSite});
            this.listViewTrustedSites.FullRowSelect = true;
            this.listViewTrustedSites.HideSelection = false;
            this.listViewTrustedSites.LabelEdit = true;
            this.listViewTrustedSites.Location = new System.Drawing.Point(24, 48);
            this.listViewTrustedSites.Name = "listViewTrustedSites";
            this.listViewTrustedSites.Size = new System.Drawing.Size(608, 416);
            this.listViewTrustedSites.TabIndex = 1;
            this.listViewTrustedSites.UseCompatibleStateImageBehavior = false;
            this.listViewTrustedSites.View = System.Windows.Forms.View.Details;
            this.listViewTrustedSites.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listViewTrustedSites_AfterLabelEdit);
            this.listViewTrustedSites.SelectedIndexChanged += new System.EventHandler(this.listViewTrustedSites_SelectedIndexChanged);
            // columnHeaderSite
            this.columnHeaderSite.Text = "Trusted Sites";
            this.columnHeaderSite.Width = 376;
            // lblTitle
            this.lblTitle.AutoSize = true;
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
            this.lblTitle.Location = new System.Drawing.Point(4, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(100, 20);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Trusted sites";
            // LinkSafeSites
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.listViewTrustedSites);
            this.Controls.Add(this.btnSafeSitesAdd);
            this.Controls.Add(this.btnSafeSitesDelete);
            this.Name = "LinkSafeSites";
            this.Size = new System.Drawing.Size(656, 528);
            this.Load += new System.EventHandler(this.LinkSafeSites_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

	}
	#endregion

    private void EnableControls()
    {
        // Delete acts on the first selected row, so it is enabled only when at least one row is
        // selected.
        btnSafeSitesDelete.Enabled = listViewTrustedSites.SelectedIndices.Count > 0;
    }

    /// <summary>
    /// Appends rows without clearing the list first, which is why it runs only once, from Load.
    /// </summary>
    private void GetTrustedSites()
    {
        EldaFen.DataSetTrustedSites dsTrustedSites = 
            DBStaticMbr.dbinterface.GetTrustedSites();
        // A null data set leaves the list empty.
        if( dsTrustedSites == null )
        {
            // no trusted sites 
            return;
        }

        foreach( EldaFen.DataSetTrustedSites.TrustedSitesRow myRow 
                    in dsTrustedSites.TrustedSites.Rows )
        {
            // Rows with no stored site value are skipped rather than shown as blank entries.
            if(!myRow.IsTrustedSiteNull())
            {
                ListViewItem item = new ListViewItem( myRow.TrustedSite );
                listViewTrustedSites.Items.Add( item );
            }
        }
    }

    private void LinkSafeSites_Load(object sender, System.EventArgs e)
    {
        GetTrustedSites();
        // Selecting the first row makes Delete usable right away. With an empty list nothing is
        // selected and Delete stays disabled.
        if( listViewTrustedSites.Items.Count>0 )
        {
            listViewTrustedSites.Items[ 0 ].Selected = true;
        }

        EnableControls();
    }

    private void btnSafeSitesAdd_Click(object sender, System.EventArgs e)
    {
        // Each new site starts as this fixed placeholder, which the user then renames by editing
        // the label.
        string strNewSite = "www.YourTrustedSite.com"; 

        // check if there is already a new site in the list
        for( int n = 0; n<listViewTrustedSites.Items.Count; n++)
        {
            // Reusing an existing placeholder row keeps a second identical entry out of the
            // database; that row is selected and opened for editing instead.
            if( listViewTrustedSites.Items[n].Text == strNewSite)
            {
                listViewTrustedSites.Items[n].Selected = true;
                listViewTrustedSites.Items[n].EnsureVisible();
                listViewTrustedSites.Items[n].BeginEdit();
                return;
            }
        }

        // The database is written first; if it refuses, the list is left unchanged.
        bool bResult = EldaFen.DBStaticMbr.dbinterface.AddNewTrustedSite(strNewSite);
        if( !bResult )
        {
            return;
        }

        ListViewItem item = new ListViewItem(strNewSite);
        ListViewItem added = listViewTrustedSites.Items.Add(item);
        added.Selected = true;
        added.EnsureVisible();
        // Finishing the edit runs listViewTrustedSites_AfterLabelEdit, which renames the stored
        // row.
        added.BeginEdit();
    }

    private void listViewTrustedSites_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
    {
        // A null label means the user cancelled the edit, so there is nothing to store.
        if( e.Label==null )
        {
            return;
        }
        
        // The item still holds the old text at this point, because the ListView applies the new
        // label only after this handler returns; the old text identifies the row to rename. A
        // rename the database refuses is cancelled, so the list keeps the stored name.
        e.CancelEdit = !EldaFen.DBStaticMbr.dbinterface.SetNewTrustedSite(listViewTrustedSites.Items[e.Item].Text, e.Label);
    }

    private void btnSafeSitesDelete_Click(object sender, System.EventArgs e)
    {
        if(listViewTrustedSites.SelectedItems.Count == 0)
        {
            return;
        }

        // Only the first selected row is deleted, even when several are selected.
        int nIndex = listViewTrustedSites.SelectedIndices[0];
        bool bResult = EldaFen.DBStaticMbr.dbinterface.DeleteTrustedSite(
                                                        listViewTrustedSites.Items[nIndex].Text);
        if(bResult)
        {
            listViewTrustedSites.Items.RemoveAt(nIndex);
        }

        if (listViewTrustedSites.Items.Count == 0)
        {
            return;
        }

        // Keeps the selection beside the removed row. With three rows, deleting index 2 leaves
        // two, so nIndex drops to 1, the new last row.
        if (nIndex >= listViewTrustedSites.Items.Count)
        {
            nIndex--;
        }

        listViewTrustedSites.Items[nIndex].Selected = true;
        EnableControls();
    }

    private void listViewTrustedSites_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        EnableControls();
    }
}
}
