/*
 * A dialog for editing one stored profile: its name, note and icon, and the section instances
 * listed under it, with the selected section's field values edited in a side panel.
 * InitDialogFromProfileID reads the profile and its sections from the database. It also creates
 * the list view's image list, which adding a section appends to. Picking a section builds its
 * field editor once and caches it in the item's Tag. Name, note, icon, rename and field edits only
 * set flags until Save, which writes them in one transaction held in DBStaticMbr.transaction;
 * adding and deleting sections write to the database at once.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using EldaFen;
using System.Data.SqlServerCe;
using WRCommunication;
using WebReplay.Synchronizer;

namespace BelveMex
{
	public class FormProfileProperties : CustomDialog
	{
		/// <summary>
		/// Key for every query here and for unregistering the dialog from EditDlgMgr on close.
		/// </summary>
		private int m_nProfileID;
		/// <summary>
		/// Path of the icon on the change-icon button, set only through IconPath; Save copies this
		/// file into the icon folder when the icon changed.
		/// </summary>
		private string m_szIconPath;
		/// <summary>
		/// Icon path as loaded from the database, kept apart from m_szIconPath, which follows the
		/// user's file choice.
		/// </summary>
		private string m_szRealIconPath;
		/// <summary>
		/// Item under the last right-click; the context-menu handlers act on it, not on the current
		/// selection.
		/// </summary>
		private ListViewItem m_clickedItem;
		/// <summary>
		/// Blank field editor shown in the panel whenever no section is selected.
		/// </summary>
		private UsrCtrlFFDsg m_ucEmty = new UsrCtrlFFDsg(null);
		/// <summary>
		/// Called with the profile ID after a successful save.
		/// </summary>
		private CALLBACK m_RefreshProfile;
		/// <summary>
		/// These three flags are reset in Load and set by the edit handlers; Save writes only the
		/// parts they mark, and they also decide whether the profile is touched and the agent
		/// updated.
		/// </summary>
		private bool m_fIconChanged;
		private bool m_fProfileChanged;
		private bool m_fNoteChanged;
		/// <summary>
		/// Folder of profile icons: start folder of the file dialog and copy target for a newly
		/// chosen icon.
		/// </summary>
		private string m_szIconFolder = string.Empty;
		/// <summary>
		/// Holds at most the one current profile icon for btnChangeIcon; IconPath clears and
		/// refills it.
		/// </summary>
		private System.Windows.Forms.ImageList imageList;
		private System.ComponentModel.IContainer components;

		#region Windows Form Designer generated code
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.TextBox textProfileName;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox textBoxNote;
		private System.Windows.Forms.Panel panelSectLoad;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.ComboBox cboxSectionsDef;
		private System.Windows.Forms.ContextMenu contextMenuSections;
		private System.Windows.Forms.ListView listViewSections;
		private System.Windows.Forms.ColumnHeader columnHeadersections;
		private System.Windows.Forms.Button btnDel;

		private System.Windows.Forms.MenuItem menuItemAdd;
		private System.Windows.Forms.MenuItem menuItemDelete;
		private System.Windows.Forms.MenuItem menuItemRenema;
		private System.Windows.Forms.Button btnRename;
		private System.Windows.Forms.Button btnChangeIcon;
		#endregion

		/// <summary>
		/// Combo-box entry for a section definition that allows new instances; ToString gives the
		/// shown text, e.g. name "Card" shows as "New Card".
		/// </summary>
		private class SectionsDefInfo
		{
			private string m_szName;
			private int m_nID;
			private string m_szIconName;

			public SectionsDefInfo(string szName, int nID, string szIconName)
			{
				m_szName = szName;
				m_nID = nID;
				m_szIconName = szIconName;
			}
			//********************************************************************/
			public override string ToString()
			{
				// Without a name the type name is shown instead.
				if (m_szName != null)
					return string.Format("New {0}", m_szName);
				return base.ToString();
			}
			//********************************************************************/
			public int SectionDefID
			{
				get { return m_nID; }
			}
			//********************************************************************/
			public string Name
			{
				get { return m_szName; }
			}
			//********************************************************************/
			public string IconName
			{
				get { return m_szIconName; }
			}
		}

		/// <summary>
		/// Nothing is read from the database here; InitDialogFromProfileID does the loading.
		/// </summary>
		public FormProfileProperties(int nProfileID)
		{
			InitializeComponent();

			m_nProfileID = nProfileID;

			SetIconFolder();
		}
		//********************************************************************/
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				// The section image list is created in InitDialogFromProfileID outside the
				// components container, so it is disposed here; the large image list is the same
				// object.
				if (listViewSections.SmallImageList != null)
					listViewSections.SmallImageList.Dispose();
			}
			base.Dispose(disposing);
		}

		//********************************************************************/
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormProfileProperties));
			imageList = new System.Windows.Forms.ImageList(components);
			panelSectLoad = new System.Windows.Forms.Panel();
			textProfileName = new System.Windows.Forms.TextBox();
			label1 = new System.Windows.Forms.Label();
			label5 = new System.Windows.Forms.Label();
			pictureBox1 = new System.Windows.Forms.PictureBox();
			label4 = new System.Windows.Forms.Label();
			textBoxNote = new System.Windows.Forms.TextBox();
			cboxSectionsDef = new System.Windows.Forms.ComboBox();
			btnAdd = new System.Windows.Forms.Button();
			contextMenuSections = new System.Windows.Forms.ContextMenu();
			menuItemAdd = new System.Windows.Forms.MenuItem();
			menuItemRenema = new System.Windows.Forms.MenuItem();
			menuItemDelete = new System.Windows.Forms.MenuItem();
			listViewSections = new System.Windows.Forms.ListView();
			columnHeadersections = new System.Windows.Forms.ColumnHeader();
			btnDel = new System.Windows.Forms.Button();
			btnRename = new System.Windows.Forms.Button();
			btnChangeIcon = new System.Windows.Forms.Button();
			panelBackground.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// panelBackground
			// 
			panelBackground.Controls.Add(btnChangeIcon);
			panelBackground.Controls.Add(btnAdd);
			panelBackground.Controls.Add(cboxSectionsDef);
			panelBackground.Controls.Add(btnRename);
			panelBackground.Controls.Add(btnDel);
			panelBackground.Controls.Add(label4);
			panelBackground.Controls.Add(textBoxNote);
			panelBackground.Controls.Add(textProfileName);
			panelBackground.Controls.Add(label1);
			panelBackground.Controls.Add(label5);
			panelBackground.Controls.Add(pictureBox1);
			panelBackground.Controls.Add(panelSectLoad);
			panelBackground.Controls.Add(listViewSections);
			panelBackground.Size = new System.Drawing.Size(782, 610);
			// 
			// imageList
			// 
			imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			imageList.TransparentColor = System.Drawing.Color.Transparent;
			if (imageList.Images.Count > 0) // no image data in the .resx: the list stays empty
			imageList.Images.SetKeyName(0, "");
			// 
			// panelSectLoad
			// 
			panelSectLoad.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left)
				| AnchorStyles.Right)));
			panelSectLoad.BackColor = System.Drawing.Color.Transparent;
			panelSectLoad.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			panelSectLoad.Location = new System.Drawing.Point(211, 162);
			panelSectLoad.Name = "panelSectLoad";
			panelSectLoad.Size = new System.Drawing.Size(544, 441);
			panelSectLoad.TabIndex = 3;
			// 
			// textProfileName
			// 
			textProfileName.Location = new System.Drawing.Point(103, 114);
			textProfileName.Name = "textProfileName";
			textProfileName.Size = new System.Drawing.Size(245, 23);
			textProfileName.TabIndex = 0;
			textProfileName.TextChanged += new System.EventHandler(textProfileName_TextChanged);
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(11, 117);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(76, 15);
			label1.TabIndex = 2;
			label1.Text = "&Profile Name";
			// 
			// label5
			// 
			label5.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			label5.BackColor = System.Drawing.Color.Transparent;
			label5.Location = new System.Drawing.Point(75, 30);
			label5.Name = "label5";
			label5.Size = new System.Drawing.Size(650, 42);
			label5.TabIndex = 89;
			label5.Text = "Complete the form below with the data you are regularly using to fill out online" +
    " forms. You can create multiple address and credit cards. All fields are option" +
    "al.";
			label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pictureBox1
			// 
			pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			pictureBox1.Location = new System.Drawing.Point(11, 30);
			pictureBox1.Name = "pictureBox1";
			pictureBox1.Size = new System.Drawing.Size(48, 48);
			pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			pictureBox1.TabIndex = 88;
			pictureBox1.TabStop = false;
			// 
			// label4
			// 
			label4.AutoSize = true;
			label4.Location = new System.Drawing.Point(376, 117);
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size(33, 15);
			label4.TabIndex = 4;
			label4.Text = "N&ote";
			// 
			// textBoxNote
			// 
			textBoxNote.AcceptsReturn = true;
			textBoxNote.AcceptsTab = true;
			textBoxNote.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			textBoxNote.Location = new System.Drawing.Point(420, 114);
			textBoxNote.Multiline = true;
			textBoxNote.Name = "textBoxNote";
			textBoxNote.Size = new System.Drawing.Size(335, 23);
			textBoxNote.TabIndex = 1;
			textBoxNote.TextChanged += new System.EventHandler(textBoxNote_TextChanged);
			// 
			// cboxSectionsDef
			// 
			cboxSectionsDef.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			cboxSectionsDef.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			cboxSectionsDef.Location = new System.Drawing.Point(82, 507);
			cboxSectionsDef.MaxDropDownItems = 10;
			cboxSectionsDef.Name = "cboxSectionsDef";
			cboxSectionsDef.Size = new System.Drawing.Size(123, 23);
			cboxSectionsDef.TabIndex = 5;
			// 
			// btnAdd
			// 
			btnAdd.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
			btnAdd.Location = new System.Drawing.Point(12, 507);
			btnAdd.Name = "btnAdd";
			btnAdd.Size = new System.Drawing.Size(64, 24);
			btnAdd.TabIndex = 4;
			btnAdd.Text = "&Add";
			btnAdd.Click += new System.EventHandler(btnAdd_Click);
			// 
			// contextMenuSections
			// 
			contextMenuSections.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.menuItemAdd,
																						   this.menuItemRenema,
																						   this.menuItemDelete});
			// 
			// menuItemAdd
			// 
			menuItemAdd.Enabled = false;
			menuItemAdd.Index = 0;
			menuItemAdd.Text = "New...";
			menuItemAdd.Click += new System.EventHandler(menuItemAdd_Click);
			// 
			// menuItemRenema
			// 
			menuItemRenema.Index = 1;
			menuItemRenema.Text = "Rename";
			menuItemRenema.Click += new System.EventHandler(menuItemRenema_Click);
			// 
			// menuItemDelete
			// 
			menuItemDelete.Index = 2;
			menuItemDelete.Text = "Delete";
			menuItemDelete.Click += new System.EventHandler(menuItemDelete_Click);
			// 
			// listViewSections
			// 
			listViewSections.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left)));
			listViewSections.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.columnHeadersections});
			listViewSections.HideSelection = false;
			listViewSections.LabelEdit = true;
			listViewSections.LabelWrap = false;
			listViewSections.Location = new System.Drawing.Point(14, 162);
			listViewSections.MultiSelect = false;
			listViewSections.Name = "listViewSections";
			listViewSections.Size = new System.Drawing.Size(191, 339);
			listViewSections.TabIndex = 2;
			listViewSections.UseCompatibleStateImageBehavior = false;
			listViewSections.View = System.Windows.Forms.View.List;
			listViewSections.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(listViewSections_AfterLabelEdit);
			listViewSections.SelectedIndexChanged += new System.EventHandler(listViewSections_SelectedIndexChanged);
			listViewSections.MouseUp += new System.Windows.Forms.MouseEventHandler(listViewSections_MouseUp);
			listViewSections.KeyDown += new System.Windows.Forms.KeyEventHandler(listViewSections_KeyDown);
			// 
			// columnHeadersections
			// 
			columnHeadersections.Text = "Section";
			columnHeadersections.Width = 148;
			// 
			// btnDel
			// 
			btnDel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			btnDel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			btnDel.Location = new System.Drawing.Point(12, 538);
			btnDel.Name = "btnDel";
			btnDel.Size = new System.Drawing.Size(64, 24);
			btnDel.TabIndex = 6;
			btnDel.Text = "&Delete";
			btnDel.Click += new System.EventHandler(btnDel_Click);
			// 
			// btnRename
			// 
			btnRename.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			btnRename.FlatStyle = System.Windows.Forms.FlatStyle.System;
			btnRename.Location = new System.Drawing.Point(141, 538);
			btnRename.Name = "btnRename";
			btnRename.Size = new System.Drawing.Size(64, 24);
			btnRename.TabIndex = 7;
			btnRename.Text = "&Rename";
			btnRename.Click += new System.EventHandler(btnRename_Click);
			// 
			// btnChangeIcon
			// 
			btnChangeIcon.BackColor = System.Drawing.Color.Transparent;
			btnChangeIcon.ForeColor = System.Drawing.Color.Transparent;
			btnChangeIcon.ImageList = imageList;
			btnChangeIcon.Location = new System.Drawing.Point(348, 113);
			btnChangeIcon.Name = "btnChangeIcon";
			btnChangeIcon.Size = new System.Drawing.Size(24, 24);
			btnChangeIcon.TabIndex = 8;
			btnChangeIcon.UseVisualStyleBackColor = false;
			btnChangeIcon.Click += new System.EventHandler(btnChangeIcon_Click);
			// 
			// FormProfileProperties
			// 
			ClientSize = new System.Drawing.Size(782, 657);
			Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(672, 666);
			this.Name = "FormProfileProperties";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Form Filler Profile properties";
			Load += new System.EventHandler(FormProfileProperties_Load);
			Closed += new System.EventHandler(FormProfileProperties_Closed);
			panelBackground.ResumeLayout(false);
			panelBackground.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
			this.ResumeLayout(false);

		}
		//********************************************************************/
		private void SetIconFolder()
		{
			// Resolved once per dialog.
			m_szIconFolder = WRTools.GetIconFolder();
		}
		//********************************************************************/
		public string Note
		{
			// Setting the text raises TextChanged, which sets m_fNoteChanged; Load clears the flag
			// afterwards, so values set before the form shows don't count as edits.
			set{textBoxNote.Text = value;}
		}
		//********************************************************************/
		public bool InitDialogFromProfileID()
		{
			// Returns false with an assert message when the profile row is missing, and also false
			// when the profile has no sections, though name, note and icon are already filled by
			// then. Callback is cleared here, so a caller must set it after this call.
			using (DataSetProfiles d = DBStaticMbr.dbinterface.GetProfiles(m_nProfileID))
			{
				if (d == null || d.Profiles.Rows.Count == 0)
				{
					ControlPanelMessage.ShowAssertOnly(string.Format("Incorect ProfileID ({0})", m_nProfileID.ToString()));
					return false;
				}
				DataSetProfiles.ProfilesRow row = (DataSetProfiles.ProfilesRow)d.Profiles.Rows[0];
				textProfileName.Text = (!row.IsNameNull() ? row.Name : string.Empty);
				string	szIcon = string.Empty;
				if (!row.IsIconNameNull())
					szIcon = WRTools.GetIconPath(m_szIconFolder, row.IconName);
				IconPath = szIcon;
				m_szRealIconPath = szIcon;
				Note = (!row.IsNoteNull() ? row.Note : string.Empty);
				Callback = null;

				// One list serves both views; each section with an icon appends its own copy, so
				// its index is the count minus one right after the add, e.g. the third icon added
				// gets index 2. A section without an icon gets -1, which shows no image.
				ImageList images = new ImageList();
				images.ColorDepth = ColorDepth.Depth32Bit;
				images.TransparentColor = Color.Transparent;
				listViewSections.SmallImageList = images;
				listViewSections.LargeImageList = images;

				using (DataSetSections ds = DBStaticMbr.dbinterface.GetSections(m_nProfileID))
				{
					// A profile without sections counts as a failed load.
					if (ds == null || ds.SectionInst.Rows.Count == 0)
						return false;

					foreach(DataSetSections.SectionInstRow sectionrow in ds.SectionInst.Rows)
					{
						if (sectionrow == null)
							continue;
						string	szName = !sectionrow.IsNameNull()?sectionrow.Name:string.Empty;
						ListViewItem item = new ListViewItem(szName);
						SectionInstInfo unit = new SectionInstInfo(szName, sectionrow.SectionInstID, 
							sectionrow.AllowNewInstance, sectionrow.SectionDefID, sectionrow.SectionDefName);
						szIcon = string.Empty;
						if (!sectionrow.IsIconNameNull())
							szIcon = sectionrow.IconName;
						System.Drawing.Icon icon = WRTools.GetResourceIconFromSDIconName(szIcon);
						if (icon == null)
						{
							item.ImageIndex = -1;
						}
						else
						{
							images.Images.Add(icon);
							item.ImageIndex = images.Images.Count - 1;
						}
						// Every handler casts an item's Tag back to SectionInstInfo.
						listViewSections.Items.Add(item).Tag = unit;
					}
				}
			}
			return true;
		}
		//********************************************************************/
		public string IconPath
		{
			set
			{
				// The image is cleared first so a file that fails to load leaves the button blank;
				// on success the single image is index 0. The path is stored either way.
				btnChangeIcon.ImageIndex = -1;
				imageList.Images.Clear();
				if (WRTools.AddToImageList(imageList, value))
					btnChangeIcon.ImageIndex = 0;
				m_szIconPath = value;
			}
		}
		private void FormProfileProperties_Load(object sender, System.EventArgs e)
		{
			// Turns the base dialog's Apply button into Save. The dirty flags are then cleared
			// because the text assignments in InitDialogFromProfileID already set them. Only
			// definitions with AllowNewInstance above zero enter the combo; an empty combo
			// disables Add. Selecting the first section fires SelectedIndexChanged, which loads
			// its editor.
			Applay.Enabled = true;
			Applay.Text = "&Save";
			Applay.Click +=new EventHandler(Applay_Click);
			m_fIconChanged = false;
			m_fProfileChanged = false;
			m_fNoteChanged = false;
			LoadSectionToPanel(m_ucEmty, panelSectLoad);
			DataSetSectionsDef ds = DBStaticMbr.dbinterface.GetSectionsDef(null, m_nProfileID);
			foreach(DataSetSectionsDef.SectionsDefRow row in ds.SectionsDef.Rows)
			{
				if (row != null && !row.IsNameNull() && !row.IsAllowNewInstanceNull() && row.AllowNewInstance>0)
				{
					cboxSectionsDef.Items.Add(new SectionsDefInfo(row.Name, row.SectionDefID, row.IconName));
				}
			}
			if (cboxSectionsDef.Items.Count > 0)
				cboxSectionsDef.SelectedIndex = 0;
			else
				btnAdd.Enabled = false;
			if (listViewSections.Items.Count > 0)
				listViewSections.Items[0].Selected = true;
		}
		private void LoadSectionToPanel(UserControl formToLoad, Panel panelDest)
		{
			// Reparents the control into the panel, sizes it to fill and anchors all sides;
			// earlier controls stay in the panel, and BringToFront puts the newest on top.
			formToLoad.Visible = false;
			formToLoad.Parent = panelDest;
			formToLoad.Size = new System.Drawing.Size(panelDest.Width, panelDest.Height);
			formToLoad.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right)));
			formToLoad.Visible = true;
			formToLoad.BringToFront();
		}
		//********************************************************************/
		private void Applay_Click(object sender, System.EventArgs e)
		{
			// All writes share one transaction. Order: icon, profile row, section renames, changed
			// token values, DateChanged touch, then commit. Any failed step jumps to failure,
			// which rolls back and leaves the dialog open; agent update, callback and close happen
			// only after the commit.
			DBStaticMbr.transaction = DBStaticMbr.dbinterface.ConnectionStorage.BeginTransaction();
			bool	fRes;
			if (m_fIconChanged)
			{
				fRes = ChangeIconForProfile(DBStaticMbr.transaction);
				if (!fRes)
				{
					goto failure;
				}
			}
			// The SET list holds only changed columns, with single quotes doubled, e.g. a new name
			// O'Hara plus a note change yields "Update Profiles set Name = 'O''Hara', Note = '...'
			// where ProfileID = 7".
			string	query = string.Empty;
			if (m_fProfileChanged)
				query += string.Format("Name = '{0}'", this.textProfileName.Text.Replace("'", "''"));
			if (m_fNoteChanged)
			{
				if (query.Length > 0)
					query += ", ";
				query += string.Format("Note = '{0}'", this.textBoxNote.Text.Replace("'", "''"));
			}
			if (query.Length > 0)
			{
				query = string.Format("{0} {1} where ProfileID = {2}","Update Profiles set", query, this.m_nProfileID.ToString());
				fRes = DBStaticMbr.dbinterface.ExecuteNonQueryCommand(DBStaticMbr.transaction, query);
				if (!fRes)
					goto failure;
			}
			bool fTokenChanged = false;
			foreach (ListViewItem item in this.listViewSections.Items)
			{
				// IsDirty is set after a label edit; the item's current text is the name written.
				if (((SectionInstInfo)item.Tag).IsDirty)
				{
					fRes = DBStaticMbr.dbinterface.RenameSectionInst(DBStaticMbr.transaction, ((SectionInstInfo)item.Tag).SectionInstID, item.Text);
					if (!fRes)
						goto failure;
					// A rename changes the profile too, for the touch and the agent update below.
					fTokenChanged = true;
				}
				// A null control means the section was never opened, so none of its values can
				// have been edited.
				if (((SectionInstInfo)item.Tag).control != null)
				{
					foreach (CFieldMgr field in ((SectionInstInfo)item.Tag).control.Fields)
					{
						foreach (CTokenMgr token in field.Tokens)
						{
							if (token.Value.HasChanged)
							{
								fTokenChanged = true;
								fRes = DBStaticMbr.dbinterface.UpdateTokenValue(DBStaticMbr.transaction, token.TokenInstID, token.Value.ToString());
								if (!fRes)
									goto failure;
							}
						}
					}
				}
			}

			// DateChanged is updated inside the same transaction whenever anything was saved.
			if (m_fProfileChanged || m_fIconChanged || fTokenChanged || m_fNoteChanged)
			{
				// touch profile
				DBStaticMbr.dbinterface.ExecuteNonQueryCommand(DBStaticMbr.transaction, string.Format("UPDATE Profiles SET DateChanged = GetDate() where ProfileID = {0}", this.m_nProfileID.ToString()));
			}

			DBStaticMbr.transaction.Commit();
			
			// update agent file
			if (m_fProfileChanged || m_fIconChanged || fTokenChanged)
				WRComm.UpdateProfile(m_nProfileID);
			if (m_RefreshProfile != null)
				m_RefreshProfile(m_nProfileID);

			// close
			this.Close();
			return;

// Reached by every goto above; nothing written in this save survives the rollback.
failure:
			DBStaticMbr.transaction.Rollback();
			ControlPanelMessage.ShowErrorDialog("Save profile failed.");
		}
		//********************************************************************/
		private void ShowControls()
		{
			// Rename needs a selection; Delete also needs AllowNewInstance 1, the rule
			// DeleteSelectedSection enforces.
			this.btnRename.Enabled = this.listViewSections.SelectedItems.Count>0;
			this.btnDel.Enabled = (this.listViewSections.SelectedIndices.Count > 0) && (((SectionInstInfo)this.listViewSections.SelectedItems[0].Tag).AllowNewInstance == 1);
		}
		//********************************************************************/
		private void FormProfileProperties_Closed(object sender, System.EventArgs e)
		{
			// Unregisters by dialog type and profile ID.
			EditDlgMgr.RemoveEditDialog(EDIT_DLG_TYPE.DLG_PROFILE, this.m_nProfileID);
		}
		//********************************************************************/
		public CALLBACK Callback
		{
			set{m_RefreshProfile = value;}
		}
		//********************************************************************/
		private void ChangeIcon()
		{
			// Only .ico files are offered and a nonexistent file is ignored. Choosing a file just
			// shows it and sets m_fIconChanged; copying and database writes happen at Save.
			OpenFileDialog dlg = new OpenFileDialog();
			string initial_folder = m_szIconFolder;
			dlg.InitialDirectory = initial_folder;
			dlg.Filter = "ico files (*.ico)|*.ico";
			dlg.FilterIndex = 1; 
			dlg.RestoreDirectory = true;
			dlg.AddExtension = true;
			if(dlg.ShowDialog() == DialogResult.OK)
			{
				if (!File.Exists(dlg.FileName))
					return;
				IconPath = dlg.FileName;
				m_fIconChanged = true;
				Applay.Enabled = true;
			}
		}
		//********************************************************************/
		private bool ChangeIconForProfile(SqlCeTransaction trans)
		{
			// A file from another folder is copied into the icon folder without overwriting, so an
			// existing file of the same name raises IOException and fails the save. The icon is
			// stored by file name without extension, e.g. a chosen star.ico becomes "star";
			// GetIconIDOrInsertIcon returns -1 on failure. On success the button is reloaded from
			// the icon folder copy.
			string	filename;
			string	targetFolder = m_szIconFolder;
			string	sourceFodler = Path.GetDirectoryName(m_szIconPath);
			if (sourceFodler != targetFolder)
			{
				try
				{
					filename = Path.Combine(targetFolder, Path.GetFileName(m_szIconPath));
					File.Copy(m_szIconPath, filename, false);
				}
				catch (IOException ex)
				{
					ControlPanelMessage.ShowErrorDialog(ex.Message);
					return false;
				}
			}
			else
			{
				filename = m_szIconPath;
			}
			
			string	strIconName = Path.GetFileNameWithoutExtension(filename);
			int nIconID = DBStaticMbr.dbinterface.GetIconIDOrInsertIcon(trans, strIconName);
			if (nIconID == -1)
			{
				ControlPanelMessage.ShowErrorDialog("Change icon failed.");
				return false;
			}

			bool fRes = DBStaticMbr.dbinterface.SetIconForProfile(trans, m_nProfileID, nIconID);
			if (!fRes)
			{
				ControlPanelMessage.ShowErrorDialog("Change icon failed.");
				return false;
			}
			if (File.Exists(filename))
			{
				IconPath = filename;
				return true;
			}
			// A missing file fails the save too, which rolls back the transaction.
			return false;
		}
		//********************************************************************/
		private void textProfileName_TextChanged(object sender, EventArgs e)
		{
			// Any change, even one set from code, marks the name for saving.
			Applay.Enabled = true;
			this.m_fProfileChanged = true;
		}
		//********************************************************************/
		private void textBoxNote_TextChanged(object sender, EventArgs e)
		{
			// Same for the note.
			Applay.Enabled = true;
			this.m_fNoteChanged = true;
		}
		//********************************************************************/
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			// Suggests "My <definition name>". The new section is inserted at once in its own
			// committed transaction, independent of Save; a positive result is its new
			// SectionInstID. Its icon is appended to the shared image list, and the item is marked
			// deletable (AllowNewInstance 1).
			FormAddSectionInst dlg = new FormAddSectionInst();
			dlg.SectionInstName = string.Format("My {0}", ((SectionsDefInfo)cboxSectionsDef.SelectedItem).Name);
			if (dlg.ShowDialog() != DialogResult.OK)
				return;

			DBStaticMbr.transaction = DBStaticMbr.dbinterface.ConnectionStorage.BeginTransaction();
			int n = DBStaticMbr.dbinterface.AddSectionInstAndValues(DBStaticMbr.transaction, dlg.SectionInstName, m_nProfileID, ((SectionsDefInfo)cboxSectionsDef.SelectedItem).SectionDefID);
			if (n > 0)
			{
				DBStaticMbr.transaction.Commit();

				ListViewItem item = new ListViewItem(dlg.SectionInstName);
				System.Drawing.Icon icon = WRTools.GetResourceIconFromSDIconName(((SectionsDefInfo)cboxSectionsDef.SelectedItem).IconName);
				if (icon == null)
				{
					item.ImageIndex = -1;
				}
				else
				{
					listViewSections.SmallImageList.Images.Add(icon);
					item.ImageIndex = listViewSections.SmallImageList.Images.Count - 1;
				}
				listViewSections.Items.Add(item).Tag = new SectionInstInfo(dlg.SectionInstName, n, 1, ((SectionsDefInfo)cboxSectionsDef.SelectedItem).SectionDefID, ((SectionsDefInfo)cboxSectionsDef.SelectedItem).Name);
				return;
			}
			else
			{
				DBStaticMbr.transaction.Rollback();
				return;
			}
		}
		//********************************************************************/
		private void btnDel_Click(object sender, System.EventArgs e)
		{
			DeleteSelectedSection();
		}
		//********************************************************************/
		private void DeleteSelectedSection()
		{
			// Deletes straight in the database, outside any transaction, so leaving without Save
			// does not undo it. Afterwards the same index is selected, or the one before if the
			// last item went: with 3 items, deleting index 2 leaves count 2, which is not above 2,
			// so index 1 is selected.
			if (this.listViewSections.SelectedIndices.Count == 0)
				return;
			int nIndex = this.listViewSections.SelectedIndices[0];
			if (((SectionInstInfo)this.listViewSections.Items[nIndex].Tag).AllowNewInstance == 0)
			{
				ControlPanelMessage.ShowErrorDialog("This item can't be deleted.");
				return;
			}
			bool fRes = DBStaticMbr.dbinterface.DeleteSectionInst(((SectionInstInfo)this.listViewSections.Items[nIndex].Tag).SectionInstID);
			if (fRes)
			{
				this.listViewSections.Items.RemoveAt(nIndex);
				if (this.listViewSections.Items.Count>0)
				{
					if (this.listViewSections.Items.Count<=nIndex)
						nIndex--;
					this.listViewSections.Items[nIndex].Selected = true;
				}
			}
			else
			{
				ControlPanelMessage.ShowErrorDialog("Error deleting section.");
			}
		}
		//********************************************************************/
		private void listViewSections_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Delete key goes through the same checks as the Delete button.
			if (Keys.Delete == e.KeyCode)
			{
				DeleteSelectedSection();
				e.Handled = true;
			}
		}
		//********************************************************************/
		private void listViewSections_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The editor is built once per section from its token rows. Rows are grouped into
			// fields by consecutive FieldDefID: a new token list starts when the ID differs from
			// the previous row, and the field is created after its first token is added, sharing
			// that list. Field IDs 5, 5, 8 give two fields with 2 and 1 tokens; an ID that
			// reappears later starts a second field.
			if (this.listViewSections.SelectedIndices.Count == 0)
			{
				LoadSectionToPanel(m_ucEmty, panelSectLoad);
			}
			else
			{
				if (((SectionInstInfo)this.listViewSections.SelectedItems[0].Tag).control == null)
				{
					DataSetTokens tokens = DBStaticMbr.dbinterface.GetTokens(((SectionInstInfo)this.listViewSections.SelectedItems[0].Tag).SectionInstID);
					ArrayList	records = new ArrayList();
					if (tokens != null)
					{
						int	nFieldID = -1;
						ArrayList	tks = null;
						CFieldMgr field = null;
						foreach(DataSetTokens.TokensRow row in tokens.Tokens.Rows)
						{
							if (row != null)
							{
								if (row.FieldDefID != nFieldID)
									tks = new ArrayList();
								CTokenMgr	token = new CTokenMgr();
								token.DefaultValues = row.IsDefaultValuesNull() ? null : row.DefaultValues;
								token.Length = row.IsLengthNull() ? 0 : row.Length;
								token.MaxChar = row.IsMaxCharNull() ? 0 : row.MaxChar;
								token.TokenDefName = row.IsTokenDefNameNull() ? null : row.TokenDefName;
								token.TokenDefUIIndex = row.IsTokenDefUIIndexNull() ? 0 : row.TokenDefUIIndex;
								token.TokenInstID = row.TokenInstID;
								token.Type = row.Type;
								token.Validate = row.IsValidateNull() ? null : row.Validate;
								// Every token value reports changes to OnTokenValueChanged, which
								// enables Save.
								token.Value = new CTokenValue(row.IsValueNull() ? null : row.Value, new CALLBACK(OnTokenValueChanged));
								tks.Add(token);
								if (row.FieldDefID != nFieldID)
								{
									nFieldID = row.FieldDefID;
									field = new CFieldMgr();
									field.FieldDefID = row.FieldDefID;
									field.FieldDefName = row.IsFieldDefNameNull() ? null : row.FieldDefName;
									field.FieldDefUIIndex = row.IsFieldDefUIIndexNull() ? 0 : row.FieldDefUIIndex;
									field.Tokens = tks;
									records.Add(field);
								}
							}
						}
					}
					((SectionInstInfo)this.listViewSections.SelectedItems[0].Tag).control = new UsrCtrlFFDsg(records);
				}

				// The cached editor keeps edited values across selection changes until Save reads
				// them.
				LoadSectionToPanel(((SectionInstInfo)this.listViewSections.SelectedItems[0].Tag).control, panelSectLoad);
			}
			ShowControls();
		}
		//********************************************************************/
		private void OnTokenValueChanged(int param)
		{
			// Only 0 enables Save; other values change nothing.
			if (param == 0)
				Applay.Enabled = true;
		}
		//********************************************************************/
		private void menuItemAdd_Click(object sender, System.EventArgs e)
		{
			// Same flow as btnAdd_Click, but the definition comes from the right-clicked item and
			// the new item reuses its image index instead of adding an icon.
			if (m_clickedItem != null && ((SectionInstInfo)m_clickedItem.Tag).AllowNewInstance == 1)
			{
				FormAddSectionInst dlg = new FormAddSectionInst();
				dlg.SectionInstName = string.Format("My {0}", ((SectionInstInfo)m_clickedItem.Tag).SectionDefName);
				if (dlg.ShowDialog() != DialogResult.OK)
					return;

				DBStaticMbr.transaction = DBStaticMbr.dbinterface.ConnectionStorage.BeginTransaction();
				int n = DBStaticMbr.dbinterface.AddSectionInstAndValues(DBStaticMbr.transaction, dlg.SectionInstName, m_nProfileID, ((SectionInstInfo)m_clickedItem.Tag).SectionDefID);
				if (n > 0)
				{
					DBStaticMbr.transaction.Commit();
					ListViewItem item = new ListViewItem(dlg.SectionInstName);
					item.ImageIndex = m_clickedItem.ImageIndex;
					listViewSections.Items.Add(item).Tag = new SectionInstInfo(dlg.SectionInstName, n, 1, ((SectionInstInfo)m_clickedItem.Tag).SectionDefID, ((SectionInstInfo)m_clickedItem.Tag).SectionDefName);
					return;
				}
				else
				{
					DBStaticMbr.transaction.Rollback();
					return;
				}
			}
		}
		//********************************************************************/
		private void listViewSections_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Only a right-click on an item opens the menu; empty space leaves m_clickedItem null.
			// Add and Delete are enabled only for AllowNewInstance 1; Rename always.
			if (e.Button != MouseButtons.Right)
				return;
			m_clickedItem = this.listViewSections.GetItemAt(e.X, e.Y);
			if (m_clickedItem != null)
			{
				this.menuItemAdd.Enabled = this.menuItemDelete.Enabled = ((SectionInstInfo)m_clickedItem.Tag).AllowNewInstance == 1;
				contextMenuSections.Show(this.listViewSections, new Point(e.X, e.Y));
			}
		}
		//********************************************************************/
		private void menuItemDelete_Click(object sender, System.EventArgs e)
		{
			// Acts on the clicked item, not the selection; deletion is immediate and reselects as
			// in DeleteSelectedSection.
			if (m_clickedItem == null)
				return;
			int nIndex = this.listViewSections.Items.IndexOf(m_clickedItem);
			bool fRes = DBStaticMbr.dbinterface.DeleteSectionInst(((SectionInstInfo)this.listViewSections.Items[nIndex].Tag).SectionInstID);
			if (fRes)
			{
				this.listViewSections.Items.RemoveAt(nIndex);
				if (this.listViewSections.Items.Count > 0)
				{
					if (this.listViewSections.Items.Count <= nIndex)
						nIndex--;
					this.listViewSections.Items[nIndex].Selected = true;
				}
			}
			else
			{
				ControlPanelMessage.ShowErrorDialog("Error deleting section.");
			}
		}
		//********************************************************************/
		private void menuItemRenema_Click(object sender, System.EventArgs e)
		{
			// The menu only opens over an item, so m_clickedItem is set when this runs.
			m_clickedItem.BeginEdit();
		}
		//********************************************************************/
		private void listViewSections_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			((SectionInstInfo)this.listViewSections.Items[e.Item].Tag).IsDirty = true;
			// The name is written only at Save, for each item marked dirty.
			Applay.Enabled = true;
		}
		//********************************************************************/
		private void btnRename_Click(object sender, System.EventArgs e)
		{
			if (this.listViewSections.SelectedItems.Count == 0)
				return;
			// Label editing is on for the list, so this opens the in-place editor.
			listViewSections.SelectedItems[0].BeginEdit();
		}
		//********************************************************************/
		private void btnChangeIcon_Click(object sender, System.EventArgs e)
		{
			// Only picks and shows the file; nothing is stored until Save.
			ChangeIcon();
		}
	}
}
