using System;
using System.Windows.Forms;

namespace BelveMex
{
	/// <summary>
	/// Tells the user that the Pro trial has ended. OK (Activate) asks the caller to start the
	/// activation; the feature stays refused either way.
	/// </summary>
	public class FormTrialExpired : CustomDialog
	{
		private Label labelTitle;
		private Label labelText;

		public FormTrialExpired()
		{
			InitializeComponent();
			Applay.Text = "&Activate";
			CancelBtn.Text = "&Close";
			// Activate is the only button that sets a result here; the caller reads OK as a
			// request to start activation.
			this.Applay.Click += new System.EventHandler(this.Applay_Click);
		}

		private void Applay_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		#region Designer
		private void InitializeComponent()
		{
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelText = new System.Windows.Forms.Label();
			this.panelBackground.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBackground
			// 
			this.panelBackground.Controls.Add(this.labelTitle);
			this.panelBackground.Controls.Add(this.labelText);
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelTitle.Location = new System.Drawing.Point(37, 25);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(324, 25);
			this.labelTitle.TabIndex = 0;
			this.labelTitle.Text = "Your Pro trial has expired";
			// 
			// labelText
			// 
			this.labelText.Location = new System.Drawing.Point(37, 65);
			this.labelText.Name = "labelText";
			this.labelText.Size = new System.Drawing.Size(324, 70);
			this.labelText.TabIndex = 1;
			this.labelText.Text = "This feature is available only in the Pro version. Activate Web Replay to keep using it, or close this window to go on with the free version.";
			// 
			// FormTrialExpired
			// 
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormTrialExpired";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Web Replay - Trial Expired";
			this.panelBackground.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
