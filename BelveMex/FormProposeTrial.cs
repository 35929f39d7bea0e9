/*
 * Code side of the trial-offer dialog: it relabels the inherited Applay and CancelBtn buttons as
 * Yes and No, sets the heading font, and closes with DialogResult.OK when Yes is clicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlServerCe;

namespace BelveMex
{
    public partial class FormProposeTrial : CustomDialog
    {
        public FormProposeTrial()
        {
            InitializeComponent();
            lblMasterPassword.Font =
                new Font(
                SystemFonts.CaptionFont.ToString(), 
                14.0f, 
                FontStyle.Bold, 
                System.Drawing.GraphicsUnit.Point, 
                ((byte)(0))
                );
            Applay.Text = "&Yes";
            CancelBtn.Text = "&No";

            this.Applay.Click += new System.EventHandler(this.Applay_Click);
        }

        private void Applay_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it; CheckDemoFeature then tries to start
            // the trial.
            this.DialogResult = DialogResult.OK;
        }
    }
}
