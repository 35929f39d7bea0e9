using System.Windows.Forms;

namespace BelveMex
{
	/// <summary>
	/// Asks for the name of a new section instance of a profile. The caller adds it.
	/// </summary>
	public class FormAddSectionInst : CustomDialog
	{
		private Label label1;
		private TextBox txtName;

		public FormAddSectionInst()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.panelBackground.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBackground
			// 
			this.panelBackground.Controls.Add(this.label1);
			this.panelBackground.Controls.Add(this.txtName);
			this.panelBackground.Size = new System.Drawing.Size(394, 50);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 15);
			this.label1.Name = "label1";
			this.label1.TabIndex = 0;
			this.label1.Text = "&Name";
			// 
			// txtName
			// 
			this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtName.Location = new System.Drawing.Point(60, 12);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(320, 23);
			this.txtName.TabIndex = 1;
			// 
			// Applay
			// 
			this.Applay.DialogResult = System.Windows.Forms.DialogResult.OK;
			// 
			// FormAddSectionInst
			// 
			this.ClientSize = new System.Drawing.Size(394, 97);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormAddSectionInst";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add section";
			this.panelBackground.ResumeLayout(false);
			this.panelBackground.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		public string SectionInstName
		{
			// OK has no check, so the name comes back as typed: possibly empty or with spaces
			// around it.
			get { return txtName.Text; }
			set { txtName.Text = value; }
		}
	}
}
