/*
 * Shows the stored logins in a ListView with one item per login, merging the several database rows
 * of a login into comma-joined site and tag lists. Load picks the icon folder, builds the column
 * sorter and fills the list. It then ticks the optional expiration-date or password checkbox, and
 * their handlers insert or remove columns and rebuild every item's subitems to match. ChangeLogin
 * is registered with EditDlgMgr and re-reads one login to replace its item in the current column
 * layout, which the add and edit paths rely on. Because column positions depend on both
 * checkboxes, the sorter's SortColumn is shifted whenever columns are inserted or removed.
 */
using System;
using System.Data.Common;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EldaFen;
using WRCommunication;

namespace BelveMex
{
	public class LinkLogins : CustomUserControl
	{
		/// <summary>
		/// Created in Load and attached as ListViewItemSorter; it is detached while items are
		/// rebuilt and reattached afterwards.
		/// </summary>
		private ListViewColumnSorter m_lvwColumnSorter;
		/// <summary>
		/// Only read in Load, to seed the sorter's starting column.
		/// </summary>
		private int m_nColumnNum;		// currently sorted column
		/// <summary>
		/// Set while DeleteSelectedItems removes items, so a nested call returns at once instead of
		/// deleting again.
		/// </summary>
		private bool m_fDeleteInProgress;
		/// <summary>
		/// Decides at Load which optional column is shown. When that column's handler runs it sorts
		/// descending on the column once, then resets this to SHOW_NON so later toggles don't
		/// re-sort.
		/// </summary>
		private DISP_LOGINS m_enShowExpDate;
		/// <summary>
		/// Last applied password-column state. When showing passwords is not permitted, the handler
		/// resets Checked to false, which raises the event again; that second event matches this
		/// value (false) and returns without touching the columns.
		/// </summary>
		private bool m_fShowPassLastState;
		/// <summary>
		/// Combined with each row's IconName by WRTools.GetIconPath.
		/// </summary>
		private string m_IconFolder;

		private System.Windows.Forms.TextBox txtLoginNote;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ColumnHeader columnHeaderLoginName;
		private System.Windows.Forms.ColumnHeader columnHeaderUser;
		private System.Windows.Forms.ColumnHeader columnHeaderCateg;
		private System.Windows.Forms.ColumnHeader columnHeaderSite;
		private System.Windows.Forms.ListView listViewLogins;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.Button btnPrint;
		private System.Windows.Forms.Button btnProperties;
		private System.Windows.Forms.ComboBox cboxView;
		private System.Windows.Forms.CheckBox chkShowPass;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.PictureBox pbThumbnail;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.CheckBox chkExpDate;

		/// <summary>
		/// Defaults: sort on column 0 ascending, no optional column.
		/// </summary>
		public LinkLogins() : this(0, SortOrder.Ascending, DISP_LOGINS.SHOW_NON) { }

		private SortOrder m_sortOrd = SortOrder.Ascending;
		/// <summary>
		/// Only stores the settings; they are applied in LinkLogins_Load. Registering ChangeLogin
		/// lets a login edited in the logins dialog refresh its item here.
		/// </summary>
		public LinkLogins(int nColumn, SortOrder sortord, DISP_LOGINS enShow)
		{
			InitializeComponent();
			m_nColumnNum = nColumn;
			m_sortOrd = sortord;
			m_enShowExpDate = enShow;
			EditDlgMgr.ChangeEditDlgTypeCallbacks(EDIT_DLG_TYPE.DLG_LOGINS, new CALLBACK(ChangeLogin));
		}

		/// <summary>
		/// The callback is cleared first so EditDlgMgr no longer calls into this control after it
		/// is disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			EditDlgMgr.ChangeEditDlgTypeCallbacks(EDIT_DLG_TYPE.DLG_LOGINS, null);
			if (disposing)
				if (components != null)
					components.Dispose();
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// The column order set here (name, user, tags, site) is the base layout that every subitem
		/// index elsewhere builds on.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BelveMex.LinkLogins));
			this.txtLoginNote = new System.Windows.Forms.TextBox();
			this.columnHeaderLoginName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderUser = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderCateg = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderSite = new System.Windows.Forms.ColumnHeader();
			this.listViewLogins = new System.Windows.Forms.ListView();
			this.btnDelete = new System.Windows.Forms.Button();
			this.btnPrint = new System.Windows.Forms.Button();
			this.btnProperties = new System.Windows.Forms.Button();
			this.cboxView = new System.Windows.Forms.ComboBox();
			this.chkShowPass = new System.Windows.Forms.CheckBox();
			this.chkExpDate = new System.Windows.Forms.CheckBox();
			this.btnAdd = new System.Windows.Forms.Button();
			this.pbThumbnail = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pbThumbnail)).BeginInit();
			this.SuspendLayout();
			// 
			// txtLoginNote
			// 
			this.txtLoginNote.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.txtLoginNote.BackColor = System.Drawing.Color.White;
			this.txtLoginNote.Location = new System.Drawing.Point(468, 181);
			this.txtLoginNote.Multiline = true;
			this.txtLoginNote.Name = "txtLoginNote";
			this.txtLoginNote.ReadOnly = true;
			this.txtLoginNote.Size = new System.Drawing.Size(164, 149);
			this.txtLoginNote.TabIndex = 10;
			this.txtLoginNote.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtLoginNote_KeyPress);
			// 
			// columnHeaderLoginName
			// 
			this.columnHeaderLoginName.Text = "Login name";
			this.columnHeaderLoginName.Width = 160;
			// 
			// columnHeaderUser
			// 
			this.columnHeaderUser.Text = "User Name";
			this.columnHeaderUser.Width = 92;
			// 
			// columnHeaderCateg
			// 
			this.columnHeaderCateg.Text = "Tags";
			this.columnHeaderCateg.Width = 62;
			// 
			// columnHeaderSite
			// 
			this.columnHeaderSite.Text = "Site";
			this.columnHeaderSite.Width = 133;
			// 
			// listViewLogins
			// 
			this.listViewLogins.AllowColumnReorder = true;
			this.listViewLogins.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.listViewLogins.BackColor = System.Drawing.Color.White;
			this.listViewLogins.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listViewLogins.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderLoginName,
            this.columnHeaderUser,
            this.columnHeaderCateg,
            this.columnHeaderSite});
			this.listViewLogins.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(51)), ((System.Byte)(51)), ((System.Byte)(51)));
			this.listViewLogins.FullRowSelect = true;
			this.listViewLogins.HideSelection = false;
			this.listViewLogins.Location = new System.Drawing.Point(4, 38);
			this.listViewLogins.Name = "listViewLogins";
			this.listViewLogins.Size = new System.Drawing.Size(454, 444);
			this.listViewLogins.TabIndex = 0;
			this.listViewLogins.UseCompatibleStateImageBehavior = false;
			this.listViewLogins.View = System.Windows.Forms.View.Details;
			this.listViewLogins.SelectedIndexChanged += new System.EventHandler(this.listViewLogins_SelectedIndexChanged);
			this.listViewLogins.DoubleClick += new System.EventHandler(this.listViewLogins_DoubleClick);
			this.listViewLogins.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewLogins_ColumnClick);
			this.listViewLogins.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listViewLogins_KeyPress);
			this.listViewLogins.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewLogins_KeyDown);
			// 
			// btnDelete
			// 
			this.btnDelete.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnDelete.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnDelete.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(51)), ((System.Byte)(51)), ((System.Byte)(51)));
			this.btnDelete.Image = ((System.Drawing.Image)(resources.GetObject("btnDelete.Image")));
			this.btnDelete.Location = new System.Drawing.Point(486, 98);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(128, 24);
			this.btnDelete.TabIndex = 7;
			this.btnDelete.Text = "&Delete";
			this.btnDelete.UseVisualStyleBackColor = false;
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnPrint
			// 
			this.btnPrint.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnPrint.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.btnPrint.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnPrint.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(51)), ((System.Byte)(51)), ((System.Byte)(51)));
			this.btnPrint.Location = new System.Drawing.Point(486, 68);
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.Size = new System.Drawing.Size(128, 24);
			this.btnPrint.TabIndex = 6;
			this.btnPrint.Text = "&Print list";
			this.btnPrint.UseVisualStyleBackColor = false;
			this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
			// 
			// btnProperties
			// 
			this.btnProperties.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnProperties.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.btnProperties.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnProperties.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(51)), ((System.Byte)(51)), ((System.Byte)(51)));
			this.btnProperties.Location = new System.Drawing.Point(486, 38);
			this.btnProperties.Name = "btnProperties";
			this.btnProperties.Size = new System.Drawing.Size(128, 24);
			this.btnProperties.TabIndex = 5;
			this.btnProperties.Text = "&Edit";
			this.btnProperties.UseVisualStyleBackColor = false;
			this.btnProperties.Click += new System.EventHandler(this.btnProperties_Click);
			// 
			// cboxView
			// 
			this.cboxView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboxView.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(51)), ((System.Byte)(51)), ((System.Byte)(51)));
			this.cboxView.ItemHeight = 15;
			this.cboxView.Location = new System.Drawing.Point(3, 4);
			this.cboxView.Name = "cboxView";
			this.cboxView.Size = new System.Drawing.Size(85, 23);
			this.cboxView.TabIndex = 1;
			this.cboxView.SelectedIndexChanged += new System.EventHandler(this.cboxView_SelectedIndexChanged);
			// 
			// chkShowPass
			// 
			this.chkShowPass.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.chkShowPass.AutoSize = true;
			this.chkShowPass.BackColor = System.Drawing.Color.Transparent;
			this.chkShowPass.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(51)), ((System.Byte)(51)), ((System.Byte)(51)));
			this.chkShowPass.Location = new System.Drawing.Point(377, 7);
			this.chkShowPass.Name = "chkShowPass";
			this.chkShowPass.Size = new System.Drawing.Size(81, 19);
			this.chkShowPass.TabIndex = 3;
			this.chkShowPass.Text = "Passwords";
			this.chkShowPass.UseVisualStyleBackColor = false;
			this.chkShowPass.CheckedChanged += new System.EventHandler(this.chkShowPass_CheckedChanged);
			// 
			// chkExpDate
			// 
			this.chkExpDate.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.chkExpDate.AutoSize = true;
			this.chkExpDate.BackColor = System.Drawing.Color.Transparent;
			this.chkExpDate.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(51)), ((System.Byte)(51)), ((System.Byte)(51)));
			this.chkExpDate.Location = new System.Drawing.Point(224, 7);
			this.chkExpDate.Name = "chkExpDate";
			this.chkExpDate.Size = new System.Drawing.Size(104, 19);
			this.chkExpDate.TabIndex = 2;
			this.chkExpDate.Text = "Expiration date";
			this.chkExpDate.UseVisualStyleBackColor = false;
			this.chkExpDate.CheckedChanged += new System.EventHandler(this.chkExpDate_CheckedChanged);
			// 
			// btnAdd
			// 
			this.btnAdd.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnAdd.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnAdd.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(51)), ((System.Byte)(51)), ((System.Byte)(51)));
			this.btnAdd.Location = new System.Drawing.Point(486, 128);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(128, 24);
			this.btnAdd.TabIndex = 8;
			this.btnAdd.Text = "&Add";
			this.btnAdd.UseVisualStyleBackColor = false;
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// pbThumbnail
			// 
			this.pbThumbnail.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.pbThumbnail.BackColor = System.Drawing.Color.Transparent;
			this.pbThumbnail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbThumbnail.Location = new System.Drawing.Point(468, 354);
			this.pbThumbnail.Name = "pbThumbnail";
			this.pbThumbnail.Size = new System.Drawing.Size(164, 128);
			this.pbThumbnail.TabIndex = 31;
			this.pbThumbnail.TabStop = false;
			// 
			// label1
			// 
			this.label1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.label1.AutoSize = true;
			this.label1.ForeColor = System.Drawing.SystemColors.ButtonShadow;
			this.label1.Location = new System.Drawing.Point(473, 158);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(66, 15);
			this.label1.TabIndex = 9;
			this.label1.Text = "Login Note";
			// 
			// label2
			// 
			this.label2.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.label2.AutoSize = true;
			this.label2.ForeColor = System.Drawing.SystemColors.ButtonShadow;
			this.label2.Location = new System.Drawing.Point(473, 9);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(69, 15);
			this.label2.TabIndex = 4;
			this.label2.Text = "Login Tasks";
			// 
			// label3
			// 
			this.label3.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.label3.AutoSize = true;
			this.label3.ForeColor = System.Drawing.SystemColors.ButtonShadow;
			this.label3.Location = new System.Drawing.Point(473, 332);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(65, 15);
			this.label3.TabIndex = 11;
			this.label3.Text = "Thumbnail";
			// 
			// LinkLogins
			// 
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnPrint);
			this.Controls.Add(this.btnProperties);
			this.Controls.Add(this.pbThumbnail);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txtLoginNote);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cboxView);
			this.Controls.Add(this.chkShowPass);
			this.Controls.Add(this.chkExpDate);
			this.Controls.Add(this.listViewLogins);
			this.Name = "LinkLogins";
			this.Size = new System.Drawing.Size(643, 492);
			this.Load += new System.EventHandler(this.LinkLogins_Load);
			((System.ComponentModel.ISupportInitialize)(this.pbThumbnail)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Only configures the sorter; InitListViewLogins attaches it to the list.
		/// </summary>
		private void InitColumnSorter(int nColumn, SortOrder sortord)
		{
			m_lvwColumnSorter = new ListViewColumnSorter();
			m_lvwColumnSorter.Order = sortord;
			m_lvwColumnSorter.SortColumn = nColumn;
		}

		private void SetIconFolder()
		{
			m_IconFolder = WRTools.GetIconFolder();
		}

		/// <summary>
		/// Sorting is switched off while items are added, and the sorter is attached only at the
		/// end, so the list is sorted once rather than on each insert. Rows of one login are merged
		/// only when they are adjacent; if the same LoginID appears again after another ID, a
		/// second item is started.
		/// </summary>
		private void InitListViewLogins()
		{
			listViewLogins.Sorting = SortOrder.None;
			using (DataSetLogins dsetLogins = DBStaticMbr.dbinterface.GetLogins())
			{
				// A null dataset leaves the list empty.
				if (dsetLogins == null)
					return;

				// One image list serves as both the small and the large list, so an item's
				// ImageIndex is Count - 1 right after its icon is appended.
				ImageList ilstIcons = new ImageList();
				ilstIcons.ColorDepth = ColorDepth.Depth32Bit;

				// -1 means no item has been started yet, so there are no pending subitems to
				// flush.
				int nLastID = -1;
				string strSites = String.Empty;
				string strSite = String.Empty;
				string strTags = String.Empty;
				string strUsername = String.Empty;
				string strLogin = String.Empty;
				string strIconPath = String.Empty;
				ListViewItem item = null;
				ArrayList arrCategories = null;
				foreach (DataSetLogins.LoginsRow row in dsetLogins.Logins.Rows)
				{
					if (row == null)
						continue;

					// A further row of the same login. A site is added only when it differs from
					// the previous row's site, while a tag is added only if it is not already in
					// arrCategories. Example: rows (A, work), (A, home), (B, work) give sites "A,
					// B" and tags "work, home".
					if (row.LoginID == nLastID)
					{
						if (!row.IsSiteNull() && strSite != row.Site)
						{
							if (strSites.Length > 0)
								strSites += ", ";
							strSites += row.Site;
							strSite = row.Site;
						}
						if (!row.IsCategoryNameNull())
						{
							string strCategoryName = row.CategoryName;
							bool fFound = false;
							foreach (string strCateg in arrCategories)
							{
								if (strCateg == strCategoryName)
								{
									fFound = true;
									break;
								}
							}
							if (!fFound)
							{
								arrCategories.Add(strCategoryName);
								if (strTags.Length > 0)
									strTags += ", ";
								strTags += strCategoryName;
							}
						}
						
					}
					else
					{
						// A new login starts here. The previous item's subitems are flushed only
						// now, once all of its rows are seen, in column order user, tags, site.
						if (nLastID > -1)
						{

							item.SubItems.Add(strUsername);
							item.SubItems.Add(strTags);
							item.SubItems.Add(strSites);
						}

						strSites = String.Empty;
						strSite = String.Empty;
						strTags = String.Empty;
						arrCategories = new ArrayList();
						if (!row.IsCategoryNameNull())
						{
							arrCategories.Add(row.CategoryName);
							strTags = row.CategoryName;
						}
						if (!row.IsSiteNull())
						{
							strSites = row.Site;
							strSite = strSites;
						}

						strUsername = String.Empty;
						strLogin = String.Empty;
						strIconPath = String.Empty;
						if (!row.IsLoginNameNull())
							strLogin = row.LoginName;
						// Up to two user names are joined as "first, second"; btnPrint_Click
						// splits on that comma.
						if (!row.IsUserName1Null())
							strUsername += row.UserName1;
						if (!row.IsUserName2Null())
						{
							if (strUsername.Length > 0)
								strUsername += ", ";
							strUsername += row.UserName2;
						}
						if (!row.IsSiteNull())
							strSites = row.Site;
						if (!row.IsIconNameNull())
							strIconPath = WRTools.GetIconPath(m_IconFolder, row.IconName);
						// Year 1 stands for no expiration date; chkExpDate_CheckedChanged shows an
						// empty cell for it.
						DateTime dtExpirationDate = new DateTime(1, 1, 1);
						if (!row.IsExpirationDateNull())
							dtExpirationDate = row.ExpirationDate;

						ListViewItem newItem = new ListViewItem(strLogin);
						LoginInfo info = new LoginInfo(row.LoginID, strIconPath, row.IsPassword1Null() ? null : row.Password1, row.IsPassword2Null() ? null : row.Password2, dtExpirationDate);
						// When the icon can't be added, ImageIndex -1 shows no image.
						if (WRTools.AddToImageList(ilstIcons, strIconPath))
						{
							newItem.ImageIndex = ilstIcons.Images.Count - 1;
						}
						else
							newItem.ImageIndex = -1;
						
						item = listViewLogins.Items.Add(newItem);
						item.Tag = info;
						nLastID = row.LoginID;
					}
				}
				// Flushes the subitems of the last login, which no later row triggers.
				if (nLastID > -1)
				{
					item.SubItems.Add(strUsername);
					item.SubItems.Add(strTags);
					item.SubItems.Add(strSites);
				}

				listViewLogins.SmallImageList = ilstIcons;
				listViewLogins.LargeImageList = ilstIcons;
			}
			listViewLogins.ListViewItemSorter = m_lvwColumnSorter;
		}

		/// <summary>
		/// Scans from the end for the item whose LoginInfo has this ID; an ID not in the list is
		/// ignored. Otherwise it re-reads the login and builds a new item in the current layout:
		/// name, [expiration], user, [password, strength], tags, site. That order must match what
		/// the two checkbox handlers produce.
		/// </summary>
		private void ChangeLogin(int nLoginID)
		{
			bool fLoginFound = false;
			int i = listViewLogins.Items.Count;
			while (!fLoginFound && i > 0)
			{
				i--;
				if (((LoginInfo)listViewLogins.Items[i].Tag).LoginID == nLoginID)
					fLoginFound = true;
			}

			if (!fLoginFound)
				return;

			listViewLogins.Sorting = SortOrder.None;
			listViewLogins.ListViewItemSorter = null;
			using (DataSetLogins dsetLogins = DBStaticMbr.dbinterface.GetLogins(((LoginInfo)listViewLogins.Items[i].Tag).LoginID))
			{
				// With no rows for the login, the old item is kept and only the sorter is
				// restored.
				if (dsetLogins == null || dsetLogins.Logins.Rows.Count == 0)
				{
					listViewLogins.ListViewItemSorter = m_lvwColumnSorter;
					return;
				}

				DataSetLogins.LoginsRow row = (DataSetLogins.LoginsRow)dsetLogins.Logins.Rows[0];
				ListViewItem item = new ListViewItem(!row.IsLoginNameNull() ? row.LoginName : String.Empty);
				if (chkExpDate.Checked)
				{
					// Uses the same zero-padded year/month/day format as
					// chkExpDate_CheckedChanged, so text sorting on this column orders by date.
					string date = !row.IsExpirationDateNull() ? String.Format("{0:D4}/{1:D2}/{2:D2}", row.ExpirationDate.Year, row.ExpirationDate.Month, row.ExpirationDate.Day) : String.Empty;
					item.SubItems.Add(date);
				}
				string username = String.Empty;
				if (!row.IsUserName1Null())
					username += row.UserName1;
				if (!row.IsUserName2Null())
				{
					if (username.Length > 0)
						username += ", ";
					username += row.UserName2;
				}
				item.SubItems.Add(username);

				string iconPath = String.Empty;
				if (!row.IsIconNameNull())
					iconPath = WRTools.GetIconPath(m_IconFolder, row.IconName);

				LoginInfo info = new LoginInfo(row.LoginID, iconPath, row.IsPassword1Null() ? null : row.Password1, row.IsPassword2Null() ? null : row.Password2,
					!row.IsExpirationDateNull() ? row.ExpirationDate : new DateTime(1, 1, 1));
				if (chkShowPass.Checked)
				{
					// Strength is judged on the first password only.
					item.SubItems.Add(info.Passwords);
					PASSWORD_STRENGTH nStrength = WRTools.GetPasswordStrength(info.Password1);
					item.SubItems.Add(WRTools.GetPasswordStrengthString(nStrength));
				}

				string categStr = String.Empty;
				string siteStr;
				ArrayList categArr = new ArrayList();
				string currSite = (!row.IsSiteNull() ? row.Site : String.Empty);
				siteStr = currSite;
				if (!row.IsCategoryNameNull())
				{
					categStr = row.CategoryName;
					categArr.Add(categStr);
				}
				// Remaining rows are merged by the same site and tag rules as InitListViewLogins.
				for (int j = 1; j < dsetLogins.Logins.Rows.Count; j++)
				{
					row = (DataSetLogins.LoginsRow)dsetLogins.Logins.Rows[j];
					if (!row.IsSiteNull() && currSite != row.Site)
					{
						if (siteStr.Length > 0)
							siteStr += ", ";
						siteStr += row.Site;
						currSite = row.Site;
					}
					if (!row.IsCategoryNameNull())
					{
						string category = row.CategoryName;
						bool fFound = false;
						foreach (string categ in categArr)
						{
							if (categ == category)
							{
								fFound = true;
								break;
							}
						}
						if (!fFound)
						{
							categArr.Add(category);
							if (categStr.Length > 0)
								categStr += ", ";
							categStr += category;
						}
					}
				}
				item.SubItems.Add(categStr);
				item.SubItems.Add(siteStr);

				// The icon goes into the image list built by InitListViewLogins, which also serves
				// as the large list.
				if (WRTools.AddToImageList(listViewLogins.SmallImageList, info.IconPath))
				{
					item.ImageIndex = listViewLogins.SmallImageList.Images.Count - 1;
				}
				else
					item.ImageIndex = -1;

				item.Tag = info;

				// Unselect all items
				listViewLogins.SelectedItems.Clear();

				// Change item to the updated one
				listViewLogins.Items[i] = item;

				// Select changed item
				listViewLogins.Items[i].Selected = true;
			}
			listViewLogins.ListViewItemSorter = m_lvwColumnSorter;
		}


		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			DeleteSelectedItems();
		}

		/// <summary>
		/// Items are processed from the last selected index down, so removing one doesn't shift the
		/// indices of those still to be handled. A login whose database delete fails stays in the
		/// list. Afterwards the item at the first selected index is reselected, or the one before
		/// it when that index is past the end: with 5 items and indices 3 and 4 selected, Count
		/// becomes 3, so index 2 is selected.
		/// </summary>
		private void DeleteSelectedItems()
		{
			if (m_fDeleteInProgress)
				return;

			if (listViewLogins.SelectedItems.Count == 0 || DialogResult.Yes !=
				ControlPanelMessage.ShowYesNoDialog("Are you sure you want to delete the selected login(s)?"))
				return;
			m_fDeleteInProgress = true;
			int selectIndex = listViewLogins.SelectedIndices[0];
			for (int i = listViewLogins.SelectedIndices.Count - 1; i >= 0; i--)
			{
				int nLoginID = ((LoginInfo)listViewLogins.SelectedItems[i].Tag).LoginID;
				if (DBStaticMbr.dbinterface.DeleteLogin(nLoginID))
				{
					// Closes any open edit dialog for the deleted login.
					EditDlgMgr.CloseEditDialog(EDIT_DLG_TYPE.DLG_LOGINS, nLoginID);
					// Remove Item from ListView
					listViewLogins.Items.RemoveAt(listViewLogins.SelectedIndices[i]);
				}
			}
			if (listViewLogins.Items.Count > 0)
			{
				if (listViewLogins.Items.Count <= selectIndex)
					selectIndex--;
				listViewLogins.Items[selectIndex].Selected = true;
			}
			ShowControls();
			m_fDeleteInProgress = false;
			// Called once after the whole batch, not per deleted login.
			WRComm.UpdateWRState();
		}

		private void ShowControls()
		{
			// Edit and Delete need a selection; Print needs at least one item.
			btnDelete.Enabled = listViewLogins.SelectedItems.Count > 0;
			btnProperties.Enabled = listViewLogins.SelectedItems.Count > 0;
			btnPrint.Enabled = listViewLogins.Items.Count > 0;
		}

		private void listViewLogins_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (listViewLogins.SelectedIndices.Count > 0)
			{
				// Only the first selected item feeds the note and thumbnail.
				LoginInfo info = (LoginInfo)listViewLogins.SelectedItems[0].Tag;
				if (info != null)
				{
					txtLoginNote.Text = info.LoginNote;
					pbThumbnail.Image = info.thumbnail;
				}
			}
			else
			{
				txtLoginNote.Text = String.Empty;
				pbThumbnail.Image = null;
			}
			ShowControls();		
		}

		/// <summary>
		/// Printing shows passwords, so it needs the same permission as the password column. The
		/// user cell is subitem 2 when the expiration column occupies 1, otherwise subitem 1. Site
		/// is the last subitem in every layout. Users and passwords are split on commas, and the
		/// first two of each are trimmed. The note is read from the database per login.
		/// </summary>
		private void btnPrint_Click(object sender, System.EventArgs e)
		{
			if (!WRTools.PermitShowPasswords())
				return;

			FormPrint printDlg = new FormPrint(INFO_TYPE.LOGIN);
			printDlg.MaxCol = 2;

			foreach (ListViewItem item in listViewLogins.Items)
			{
				string[] aUsers = item.SubItems[chkExpDate.Checked ? 2 : 1].Text.Split(',');
				string[] aPass;
				aPass = ((LoginInfo)item.Tag).Passwords.Split(',');
				printDlg.AddLoginData(item.Text, item.SubItems[item.SubItems.Count-1].Text, 
					aUsers.Length > 0 ? aUsers[0].Trim() : null,
					aUsers.Length > 1 ? aUsers[1].Trim() : null,
					aPass.Length > 0 ? aPass[0].Trim() : null,
					aPass.Length > 1 ? aPass[1].Trim() : null,
					DBStaticMbr.dbinterface.GetLoginNote(((LoginInfo)item.Tag).LoginID));
			}
			printDlg.ShowDialog();
		}

		private void btnProperties_Click(object sender, System.EventArgs e)
		{
			ShowLoginProperties();
		}

		/// <summary>
		/// Opens the edit dialog for the first selected login, with ChangeLogin as the callback
		/// that refreshes its item.
		/// </summary>
		private void ShowLoginProperties()
		{
			if (listViewLogins.SelectedItems.Count == 0 || listViewLogins.SelectedItems[0].Tag == null)
				return;
			EditDlgMgr.ShowEditDialog(EDIT_DLG_TYPE.DLG_LOGINS, ((LoginInfo)listViewLogins.SelectedItems[0].Tag).LoginID, new CALLBACK(ChangeLogin));
		}

		private void listViewLogins_DoubleClick(object sender, System.EventArgs e)
		{
			ShowLoginProperties();
		}

		/// <summary>
		/// Clicking the sorted column flips its order; clicking another column sorts it ascending.
		/// </summary>
		private void listViewLogins_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			if (e.Column == m_lvwColumnSorter.SortColumn)
			{
				if (m_lvwColumnSorter.Order == SortOrder.Ascending)
					m_lvwColumnSorter.Order = SortOrder.Descending;
				else
					m_lvwColumnSorter.Order = SortOrder.Ascending;
			}
			else
			{
				m_lvwColumnSorter.SortColumn = e.Column;
				m_lvwColumnSorter.Order = SortOrder.Ascending;
			}
			listViewLogins.Sort();
		}

		/// <summary>
		/// The icon folder must be set before the list is filled, and the sorter must exist before
		/// InitListViewLogins attaches it. The checkboxes are set after filling because their
		/// CheckedChanged handlers rebuild existing items; only the one that becomes true raises
		/// the event. Setting SelectedIndex to 0 applies the Details view through
		/// cboxView_SelectedIndexChanged.
		/// </summary>
		private void LinkLogins_Load(object sender, EventArgs e)
		{
			SetIconFolder();
			InitColumnSorter(m_nColumnNum, m_sortOrd);
			InitListViewLogins();
			chkExpDate.Checked = m_enShowExpDate == DISP_LOGINS.SHOW_EXP;
			chkShowPass.Checked = m_enShowExpDate == DISP_LOGINS.SHOW_PASS;
			ShowControls();
			cboxView.Items.Add(new CView("Details", View.Details));
			cboxView.Items.Add(new CView("Icon", View.LargeIcon));
			cboxView.Items.Add(new CView("List", View.List));
			cboxView.SelectedIndex = 0;
		}

		/// <summary>
		/// Adds or removes the Password and Password strength columns and rebuilds every item to
		/// match. A sort column at or after the insert point moves by 2. Example without the
		/// expiration column: nPos is 2, so tags move from 2 to 4 and site from 3 to 5.
		/// </summary>
		private void chkShowPass_CheckedChanged(object sender, EventArgs e)
		{
			if (m_fShowPassLastState == chkShowPass.Checked)
				return;

			if (chkShowPass.Checked && !WRTools.PermitShowPasswords())
			{
				chkShowPass.Checked = false;
				return;
			}

			m_fShowPassLastState = chkShowPass.Checked;
			listViewLogins.Sorting = SortOrder.None;
			listViewLogins.ListViewItemSorter = null;
			// The password columns go right after the user column, which is 1, or 2 when the
			// expiration column sits at 1.
			int nPos = chkExpDate.Checked ? 3 : 2;
			if (chkShowPass.Checked)
			{
				if (m_lvwColumnSorter.SortColumn >= nPos)
					m_lvwColumnSorter.SortColumn += 2;
				// Strength is inserted first, then Password at the same index, which leaves
				// Password before strength.
				listViewLogins.Columns.Insert(nPos, "Password strength", 100, HorizontalAlignment.Left);
				listViewLogins.Columns.Insert(nPos, "Password", 100, HorizontalAlignment.Left);
				for (int i = 0; i < listViewLogins.Items.Count; i++)
				{
					ListViewItem newItem  = new ListViewItem();
					int nCount = listViewLogins.Items[i].SubItems.Count;
					newItem.Text = listViewLogins.Items[i].Text;
					// The new cells are added just before the old subitem at nPos, and all others
					// are copied in order.
					for (int j = 1; j < nCount; j++)
					{
						if (nPos == j)
						{
							newItem.SubItems.Add(((LoginInfo)listViewLogins.Items[i].Tag).Passwords);
							PASSWORD_STRENGTH nStrength = WRTools.GetPasswordStrength(((LoginInfo)listViewLogins.Items[i].Tag).Password1);
							newItem.SubItems.Add(WRTools.GetPasswordStrengthString(nStrength));
						}
						// add remaining subitems
						newItem.SubItems.Add(listViewLogins.Items[i].SubItems[j]);
					}
					newItem.Tag = listViewLogins.Items[i].Tag;
					newItem.ImageIndex = listViewLogins.Items[i].ImageIndex;
					listViewLogins.Items[i] = newItem;
				}
			}
			else
			{
				if (m_lvwColumnSorter.SortColumn >= nPos)
					m_lvwColumnSorter.SortColumn -= 2;
				// The second RemoveAt at the same index removes the column that shifted into it.
				listViewLogins.Columns.RemoveAt(nPos);	// remove password strength
				if (nPos > 1)
					listViewLogins.Columns.RemoveAt(nPos); // remove password
				for (int i = 0; i < listViewLogins.Items.Count; i++)
				{
					ListViewItem newItem = new ListViewItem();
					newItem.Text = listViewLogins.Items[i].Text;
					int nCount = listViewLogins.Items[i].SubItems.Count;
					for (int j = 1; j < nCount; j++)
					{
						// Jumps over the two password cells. With nPos 2 and subitems name, user,
						// pass, strength, tags, site: j=1 copies user, j=2 becomes 4 (tags), then
						// j=5 copies site.
						if (j == nPos)	// skip old password
						{
							j+=2;// and password strength
						}
						newItem.SubItems.Add(listViewLogins.Items[i].SubItems[j]);
					}
					newItem.Tag = listViewLogins.Items[i].Tag;
					newItem.ImageIndex = listViewLogins.Items[i].ImageIndex;
					listViewLogins.Items[i] = newItem;
				}
			}
			listViewLogins.ListViewItemSorter = m_lvwColumnSorter;
			// The one-time descending sort requested through the constructor.
			if (m_enShowExpDate == DISP_LOGINS.SHOW_PASS)
			{
				m_lvwColumnSorter.SortColumn = nPos;
				m_lvwColumnSorter.Order = SortOrder.Descending;
				listViewLogins.Sort();
				m_enShowExpDate = DISP_LOGINS.SHOW_NON;
			}
		}

		private void cboxView_SelectedIndexChanged(object sender, EventArgs e)
		{
			// CView.Type holds the View chosen in the combo box.
			listViewLogins.View = ((CView)cboxView.SelectedItem).Type;
		}

		/// <summary>
		/// Same rebuild pattern as the password handler, using one column fixed at index 1. The
		/// sort column shifts by 1, and any password columns move between 2 and 3, which is why the
		/// password handler derives nPos from this checkbox.
		/// </summary>
		private void chkExpDate_CheckedChanged(object sender, EventArgs e)
		{
			listViewLogins.Sorting = SortOrder.None;
			listViewLogins.ListViewItemSorter = null;
			int nColumn = 1;
			if (chkExpDate.Checked)
			{
				if (m_lvwColumnSorter.SortColumn >= nColumn)
					m_lvwColumnSorter.SortColumn += 1;
				listViewLogins.Columns.Insert(nColumn, "Expiration date", 100, HorizontalAlignment.Left);
				for (int i = 0; i < listViewLogins.Items.Count; i++)
				{
					ListViewItem newItem  = new ListViewItem();
					int nCount = listViewLogins.Items[i].SubItems.Count;
					newItem.Text = listViewLogins.Items[i].Text;
					for (int j = 1; j < nCount; j++)
					{
						if (nColumn == j)
						{
							// The year-1 date marks a login without expiration and shows as empty.
							newItem.SubItems.Add(((LoginInfo)listViewLogins.Items[i].Tag).ExpDate.Year == 1 ? 
								String.Empty : String.Format("{0:D4}/{1:D2}/{2:D2}",
								((LoginInfo)listViewLogins.Items[i].Tag).ExpDate.Year,
								((LoginInfo)listViewLogins.Items[i].Tag).ExpDate.Month,
								((LoginInfo)listViewLogins.Items[i].Tag).ExpDate.Day));
						}
						// add remaining subitems
						newItem.SubItems.Add(listViewLogins.Items[i].SubItems[j]);
					}
					newItem.Tag = listViewLogins.Items[i].Tag;
					newItem.ImageIndex  = listViewLogins.Items[i].ImageIndex;
					listViewLogins.Items[i] = newItem;
				}
			}
			else
			{
				if (m_lvwColumnSorter.SortColumn >= nColumn)
					m_lvwColumnSorter.SortColumn -= 1;
				listViewLogins.Columns.RemoveAt(nColumn);
				for (int i = 0; i < listViewLogins.Items.Count; i++)
				{
					ListViewItem newItem = new ListViewItem();
					newItem.Text = listViewLogins.Items[i].Text;
					int nCount = listViewLogins.Items[i].SubItems.Count;
					for (int j = 1; j < nCount; j++)
					{
						// Skips the old expiration cell at index 1.
						if (j == nColumn)	// skip old exp. date
							j++;
						// add remaining subitems
						newItem.SubItems.Add(listViewLogins.Items[i].SubItems[j]);
					}
					newItem.Tag = listViewLogins.Items[i].Tag;
					newItem.ImageIndex = listViewLogins.Items[i].ImageIndex;
					listViewLogins.Items[i] = newItem;
				}
			}
			listViewLogins.ListViewItemSorter = m_lvwColumnSorter;
			// The one-time descending sort on the expiration column requested at construction.
			if (m_enShowExpDate == DISP_LOGINS.SHOW_EXP)
			{
				m_lvwColumnSorter.SortColumn = nColumn;
				m_lvwColumnSorter.Order = SortOrder.Descending;
				listViewLogins.Sort();
				m_enShowExpDate = DISP_LOGINS.SHOW_NON;
			}
		}

		private void listViewLogins_KeyPress(object sender, KeyPressEventArgs e)
		{
			int c = e.KeyChar;
			switch (c)
			{
				case 1:	// ctrl-a
					// Selecting every item raises SelectedIndexChanged, which refreshes the note,
					// thumbnail and buttons.
					foreach (ListViewItem item in listViewLogins.Items)
						item.Selected = true;
					e.Handled = true;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// The note box is read-only, so any key press there offers the edit dialog instead.
		/// </summary>
		private void txtLoginNote_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (listViewLogins.SelectedItems.Count > 0 && DialogResult.Yes ==
				ControlPanelMessage.ShowYesNoDialog("Do you want to edit this Login?"))
			{
				ShowLoginProperties();
			}
		}

		/// <summary>
		/// Goes through the same path as the Delete button, including its confirmation and reentry
		/// guard.
		/// </summary>
		private void listViewLogins_KeyDown(object sender, KeyEventArgs e)
		{
			if (Keys.Delete == e.KeyCode)
			{
				DeleteSelectedItems();
			}
		}

		/// <summary>
		/// Builds the INSERT with single quotes doubled and "null" for missing values. The second
		/// user name and password are always null, and the creation time comes from GetDate(). The
		/// expiration uses the invariant short date with CONVERT style 101. The login, its site row
		/// and its tags are written in one transaction held in DBStaticMbr.transaction, which is
		/// committed only when every step succeeds and rolled back otherwise.
		/// </summary>
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			FormAddLogin dlgAdd = new FormAddLogin();
			if (DialogResult.OK == dlgAdd.ShowDialog())
			{
				string commandSQL = String.Empty;
				commandSQL = String.Format("INSERT INTO Logins(IconID, LoginName, UserName1, UserName2, Password1, Password2, Note, DateCreated, ExpirationDate) " +
					"values({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8})",
					dlgAdd.IconID,
					dlgAdd.LoginName == null ? "null" : String.Format("'{0}'", dlgAdd.LoginName.Replace("'", "''")),
					dlgAdd.UserName == null ? "null" : String.Format("'{0}'", dlgAdd.UserName.Replace("'", "''")),
					"null",
					dlgAdd.Password == null ? "null" : String.Format("'{0}'", dlgAdd.Password.Replace("'", "''")),
					"null",
					dlgAdd.Note == null ? "null" : String.Format("'{0}'", dlgAdd.Note.Replace("'", "''")),
					"GetDate()",
					dlgAdd.HasExpirationDate ? String.Format("CONVERT(datetime, '{0}', 101)", dlgAdd.Expiration.ToString("d", System.Globalization.DateTimeFormatInfo.InvariantInfo)) : "null");
				DBStaticMbr.transaction = DBStaticMbr.dbinterface.ConnectionStorage.BeginTransaction();
				bool fRes = DBStaticMbr.dbinterface.ExecuteNonQueryCommand(DBStaticMbr.transaction, commandSQL);
				// Read right after the insert, inside the same transaction; the site and tag rows
				// use this ID.
				int LastID = DBStaticMbr.dbinterface.GetLastID(DBStaticMbr.transaction);
				if (fRes)
				{
					string site = null;
					Uri uri;
					try
					{
						// A full URL stores its host as Site, while text that Uri can't parse is
						// stored as it is; SiteFullName always keeps the entered text.
						uri = new Uri(dlgAdd.SiteName);
						site = uri.Host;
					}
					catch (Exception)
					{
						site = dlgAdd.SiteName;
					}
					commandSQL = String.Format("INSERT INTO LoginSites(LoginID, LoginType, Site, SiteFullName) " +
						"values({0}, {1}, '{2}', '{3}')", LastID, (int)LoginType.WRLT_USER_CREATED,
						site.Replace("'", "''"), dlgAdd.SiteName.Replace("'", "''"));
					fRes = DBStaticMbr.dbinterface.ExecuteNonQueryCommand(DBStaticMbr.transaction, commandSQL);
				}

				// Empty pieces, as from "a,,b" or a trailing comma, are skipped, and the first tag
				// that fails stops the loop and rolls back the whole add.
				string[] tags = dlgAdd.Tags.Split(',');
				if (fRes)
				{
					foreach (string tag in tags)
					{
						if (tag.Length == 0)
							continue;
						fRes = DBStaticMbr.dbinterface.AddLoginToCategory(DBStaticMbr.transaction, LastID, tag.Trim());
						if (!fRes)
							break;
					}
				}
				
				if (fRes)
				{
					DBStaticMbr.transaction.Commit();
					// A blank placeholder item carrying the new ID is added so that ChangeLogin
					// can find it and fill it from the database in the current column layout.
					LoginInfo infoAdded = new LoginInfo(LastID, String.Empty, null, null, DateTime.Now);
					ListViewItem addedItem  = new ListViewItem(String.Empty);
					addedItem.Tag = infoAdded;
					listViewLogins.Items.Add(addedItem);
					ChangeLogin(LastID);
				}
				else
				{
					DBStaticMbr.transaction.Rollback();
					ControlPanelMessage.ShowErrorDialog("Add login failed.");
				}
			}
		}

	}
}
