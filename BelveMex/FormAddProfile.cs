using System;
using System.Collections;
using System.Data.SqlServerCe;
using System.Windows.Forms;
using EldaFen;
using WRCommunication;

namespace BelveMex
{
	/// <summary>
	/// Adds a form-filler profile for a country, with the first icon. AddProfile creates the
	/// country's sections and their empty values; the callback gets the new profile's id.
	/// </summary>
	public class FormAddProfile : CustomDialog
	{
		private Label label1;
		private Label label2;
		private TextBox txtName;
		private ComboBox cboxCountry;
		/// <summary>
		/// Index i holds the id of combo item i.
		/// </summary>
		private ArrayList m_arrCountryIDs = new ArrayList();
		private CALLBACK m_Callback = null;

		public FormAddProfile()
		{
			InitializeComponent();
			using (DataSetCountries ds = DBStaticMbr.dbinterface.GetCountries())
			{
				if (ds == null)
					return;
				foreach (DataSetCountries.CountriesRow row in ds.Countries.Rows)
				{
					// A null name still gets an item, so the two lists keep the same indexes.
					cboxCountry.Items.Add(row.IsNameNull() ? string.Empty : row.Name);
					m_arrCountryIDs.Add(row.CountryID);
				}
			}
			if (cboxCountry.Items.Count > 0)
				cboxCountry.SelectedIndex = 0;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.cboxCountry = new System.Windows.Forms.ComboBox();
			this.panelBackground.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBackground
			// 
			this.panelBackground.Controls.Add(this.label1);
			this.panelBackground.Controls.Add(this.txtName);
			this.panelBackground.Controls.Add(this.label2);
			this.panelBackground.Controls.Add(this.cboxCountry);
			this.panelBackground.Size = new System.Drawing.Size(394, 80);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 15);
			this.label1.Name = "label1";
			this.label1.TabIndex = 0;
			this.label1.Text = "&Profile Name";
			// 
			// txtName
			// 
			this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtName.Location = new System.Drawing.Point(100, 12);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(280, 23);
			this.txtName.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 47);
			this.label2.Name = "label2";
			this.label2.TabIndex = 2;
			this.label2.Text = "&Country";
			// 
			// cboxCountry
			// 
			this.cboxCountry.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboxCountry.Location = new System.Drawing.Point(100, 44);
			this.cboxCountry.Name = "cboxCountry";
			this.cboxCountry.Size = new System.Drawing.Size(200, 23);
			this.cboxCountry.TabIndex = 3;
			// 
			// Applay
			// 
			this.Applay.Click += new System.EventHandler(this.Applay_Click);
			// 
			// FormAddProfile
			// 
			this.ClientSize = new System.Drawing.Size(394, 127);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormAddProfile";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Add Form Filler profile";
			this.Closed += new System.EventHandler(this.FormAddProfile_Closed);
			this.panelBackground.ResumeLayout(false);
			this.panelBackground.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		public CALLBACK Callback
		{
			set
			{
				m_Callback = value;
			}
		}

		private void Applay_Click(object sender, EventArgs e)
		{
			if (txtName.Text.Trim().Length == 0 || cboxCountry.SelectedIndex < 0)
			{
				ControlPanelMessage.ShowErrorDialog("You must enter a profile name and choose a country.");
				return;
			}
			string szIconName;
			int nIconID;
			// The icon lookup and the insert share one transaction, and a profile id of 0 rolls
			// both back.
			SqlCeTransaction trans = DBStaticMbr.dbinterface.ConnectionStorage.BeginTransaction();
			WRTools.GetFirstIcon(trans, out szIconName, out nIconID);
			int nProfileID = DBStaticMbr.dbinterface.AddProfile(trans, txtName.Text.Trim(), nIconID, (int)m_arrCountryIDs[cboxCountry.SelectedIndex]);
			if (nProfileID == 0)
			{
				trans.Rollback();
				ControlPanelMessage.ShowErrorDialog("Add profile failed.");
				return;
			}
			trans.Commit();
			WRComm.UpdateProfile(nProfileID);
			if (m_Callback != null)
			{
				m_Callback(nProfileID);
			}
			// The new id goes out through the callback, not through a DialogResult.
			this.Close();
		}

		private void FormAddProfile_Closed(object sender, EventArgs e)
		{
			// Runs on every close, including Cancel and the window's close box.
			EditDlgMgr.RemoveEditDialog(EDIT_DLG_TYPE.DLG_ADD_PROFILE, 0);
		}
	}
}
