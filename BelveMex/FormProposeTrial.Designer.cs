namespace BelveMex
{
    partial class FormProposeTrial
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormProposeTrial));
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblMasterPassword = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.panelBackground.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBackground
            // 
            this.panelBackground.Controls.Add(this.label2);
            this.panelBackground.Controls.Add(this.label1);
            this.panelBackground.Controls.Add(this.panel1);
            this.panelBackground.Size = new System.Drawing.Size(394, 175);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.BackgroundImage = global::BelveMex.WRCPResource._400x50;
            this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel1.Controls.Add(this.lblMasterPassword);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(394, 51);
            this.panel1.TabIndex = 70;
            // 
            // lblMasterPassword
            // 
            this.lblMasterPassword.BackColor = System.Drawing.Color.Transparent;
            this.lblMasterPassword.ForeColor = System.Drawing.Color.White;
            this.lblMasterPassword.Location = new System.Drawing.Point(83, 16);
            this.lblMasterPassword.Name = "lblMasterPassword";
            this.lblMasterPassword.Size = new System.Drawing.Size(290, 30);
            this.lblMasterPassword.TabIndex = 68;
            this.lblMasterPassword.Text = "Start Pro Trial?";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Location = new System.Drawing.Point(37, 65);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(324, 53);
            this.label1.TabIndex = 71;
            this.label1.Text = "This feature is not available in FREE version. Do you want to start a 21 day tria" +
                "l of Pro version?";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(37, 118);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(345, 42);
            this.label2.TabIndex = 72;
            this.label2.Text = "Don\'t worry, after your trial expires you can come back to the free version.";
            // 
            // FormProposeTrial
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(394, 222);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormProposeTrial";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Web Replay - Pro Trial";
            this.panelBackground.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblMasterPassword;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
	}
}
