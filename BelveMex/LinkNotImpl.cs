using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BelveMex
{
/// <summary>
/// The page shown for a page number the Studio doesn't know.
/// </summary>
public class LinkNotImpl : BelveMex.CustomUserControl
{
	private BelveMex.TitleLabel lblTitle;
	private System.Windows.Forms.Label lblNotImpl;
	// Required designer variable.
	private System.ComponentModel.Container components = null;

	public LinkNotImpl()
	{
		// This call is required by the Windows.Forms Designer.
		InitializeComponent();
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
            this.lblTitle = new BelveMex.TitleLabel();
            this.lblNotImpl = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // lblTitle
            this.lblTitle.Location = new System.Drawing.Point(8, 8);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(400, 23);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Not available";
            // lblNotImpl
            this.lblNotImpl.Location = new System.Drawing.Point(8, 40);
            this.lblNotImpl.Name = "lblNotImpl";
            this.lblNotImpl.Size = new System.Drawing.Size(400, 40);
            this.lblNotImpl.TabIndex = 1;
            this.lblNotImpl.Text = "This page is not available in this version of Web Replay.";
            // LinkNotImpl
            this.Controls.Add(this.lblNotImpl);
            this.Controls.Add(this.lblTitle);
            this.Name = "LinkNotImpl";
            this.Size = new System.Drawing.Size(560, 520);
            this.ResumeLayout(false);
	}
	#endregion
}
}
