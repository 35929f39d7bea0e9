/*
 * A user control that searches stored logins, tasks (shown as "Macros"), bookmarks and safe notes
 * and lists the hits in one sortable ListView, filtered by search text and by one tag picked in a
 * drop-down. Each list item's Tag holds a Login, Task, Bookmark or SafeNote object, and editing,
 * running and deleting all pick their action from that object's type. On Load the drop-down is
 * filled and its first entry selected, and that selection change triggers the first full refresh.
 * A full refresh clears the list and queries each checked kind. Ticking one check box appends only
 * that kind, and unticking removes only items of that kind. The search text and tag id are kept in
 * two fields that every query reads.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace BelveMex
{
	/// <summary>
	/// Needs the base class's MakeRequest to switch between the wait cursor and the normal cursor
	/// around each database query.
	/// </summary>
	public class LinkSearch : BelveMex.CustomUserControl
	{
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.ColumnHeader columnHeaderCategory;
		private System.Windows.Forms.ColumnHeader columnHeaderType;
		private System.Windows.Forms.ListView listViewSearch;
		/// <summary>
		/// Shared comparer for the ListView. It is detached while rows are added and attached again
		/// afterwards, so the list is sorted once per query rather than on every Add.
		/// </summary>
		private BelveMex.ListViewColumnSorter m_lvwColumnSorter;
		private System.Windows.Forms.CheckBox chkLogins;
		private System.Windows.Forms.CheckBox chkTasks;
		private System.Windows.Forms.CheckBox chkNotes;
		private System.Windows.Forms.ComboBox cboxCategories;
		private System.Windows.Forms.TextBox txtSearch;
		private System.Windows.Forms.CheckBox chkBookmarks;
		private System.Windows.Forms.Button btnRun;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.Button btnEdit;
		/// <summary>
		/// Set while DeleteSelectedItems runs so that a second Delete key press or button click
		/// does nothing until the first delete has finished.
		/// </summary>
		private bool		m_fDeleteInProgress;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.ComponentModel.Container components;


		/// <summary>
		/// Current search text passed to every query; it is set through SearchText or from
		/// txtSearch.
		/// </summary>
		private string m_szSearchText = String.Empty;
		/// <summary>
		/// Tag id passed to every query. It starts at -1, the same id as the "All tags" entry added
		/// first in Load.
		/// </summary>
		private int m_nCategoryID = -1;

		public LinkSearch()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Initializes column sorter
			InitColumnSorter();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed disposal releases the designer's components; the base class is disposed
			// in either case.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.listViewSearch = new System.Windows.Forms.ListView();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderCategory = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
			this.chkLogins = new System.Windows.Forms.CheckBox();
			this.chkTasks = new System.Windows.Forms.CheckBox();
			this.chkNotes = new System.Windows.Forms.CheckBox();
			this.cboxCategories = new System.Windows.Forms.ComboBox();
			this.chkBookmarks = new System.Windows.Forms.CheckBox();
			this.txtSearch = new System.Windows.Forms.TextBox();
			this.btnRun = new System.Windows.Forms.Button();
			this.btnDelete = new System.Windows.Forms.Button();
			this.btnEdit = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// listViewSearch
			// 
			this.listViewSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listViewSearch.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							  this.columnHeaderName,
																							  this.columnHeaderCategory,
																							  this.columnHeaderType});
			this.listViewSearch.FullRowSelect = true;
			this.listViewSearch.Location = new System.Drawing.Point(4, 8);
			this.listViewSearch.Name = "listViewSearch";
			this.listViewSearch.Size = new System.Drawing.Size(454, 474);
			this.listViewSearch.TabIndex = 1;
			this.listViewSearch.UseCompatibleStateImageBehavior = false;
			this.listViewSearch.View = System.Windows.Forms.View.Details;
			this.listViewSearch.SelectedIndexChanged += new System.EventHandler(this.listViewSearch_SelectedIndexChanged);
			this.listViewSearch.DoubleClick += new System.EventHandler(this.listViewSearch_DoubleClick);
			this.listViewSearch.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewSearch_ColumnClick);
			this.listViewSearch.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listViewSearch_KeyPress);
			this.listViewSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewSearch_KeyDown);
			// 
			// columnHeaderName
			// 
			this.columnHeaderName.Text = "Name";
			this.columnHeaderName.Width = 179;
			// 
			// columnHeaderCategory
			// 
			this.columnHeaderCategory.Text = "Tags";
			this.columnHeaderCategory.Width = 157;
			// 
			// columnHeaderType
			// 
			this.columnHeaderType.Text = "Type";
			this.columnHeaderType.Width = 94;
			// 
			// chkLogins
			// 
			this.chkLogins.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.chkLogins.Checked = true;
			this.chkLogins.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkLogins.Location = new System.Drawing.Point(489, 220);
			this.chkLogins.Name = "chkLogins";
			this.chkLogins.Size = new System.Drawing.Size(127, 24);
			this.chkLogins.TabIndex = 8;
			this.chkLogins.Text = "Logins";
			this.chkLogins.CheckedChanged += new System.EventHandler(this.chkLogins_CheckedChanged);
			// 
			// chkTasks
			// 
			this.chkTasks.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.chkTasks.Location = new System.Drawing.Point(489, 246);
			this.chkTasks.Name = "chkTasks";
			this.chkTasks.Size = new System.Drawing.Size(127, 24);
			this.chkTasks.TabIndex = 9;
			this.chkTasks.Text = "Macros";
			this.chkTasks.CheckedChanged += new System.EventHandler(this.chkTasks_CheckedChanged);
			// 
			// chkNotes
			// 
			this.chkNotes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.chkNotes.Checked = true;
			this.chkNotes.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkNotes.Location = new System.Drawing.Point(489, 298);
			this.chkNotes.Name = "chkNotes";
			this.chkNotes.Size = new System.Drawing.Size(127, 24);
			this.chkNotes.TabIndex = 11;
			this.chkNotes.Text = "Safe notes";
			this.chkNotes.CheckedChanged += new System.EventHandler(this.chkNotes_CheckedChanged);
			// 
			// cboxCategories
			// 
			this.cboxCategories.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cboxCategories.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboxCategories.Location = new System.Drawing.Point(488, 178);
			this.cboxCategories.Name = "cboxCategories";
			this.cboxCategories.Size = new System.Drawing.Size(128, 23);
			this.cboxCategories.TabIndex = 7;
			this.cboxCategories.SelectedIndexChanged += new System.EventHandler(this.cboxCategories_SelectedIndexChanged);
			// 
			// chkBookmarks
			// 
			this.chkBookmarks.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.chkBookmarks.Checked = true;
			this.chkBookmarks.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkBookmarks.Location = new System.Drawing.Point(489, 272);
			this.chkBookmarks.Name = "chkBookmarks";
			this.chkBookmarks.Size = new System.Drawing.Size(127, 24);
			this.chkBookmarks.TabIndex = 10;
			this.chkBookmarks.Text = "Bookmarks";
			this.chkBookmarks.CheckedChanged += new System.EventHandler(this.chkBookmarks_CheckedChanged);
			// 
			// txtSearch
			// 
			this.txtSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtSearch.Location = new System.Drawing.Point(489, 459);
			this.txtSearch.Name = "txtSearch";
			this.txtSearch.Size = new System.Drawing.Size(118, 23);
			this.txtSearch.TabIndex = 0;
			this.txtSearch.Visible = false;
			this.txtSearch.TextChanged += new System.EventHandler(this.txtSearch_TextChanged);
			this.txtSearch.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtSearch_KeyPress);
			// 
			// btnRun
			// 
			this.btnRun.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnRun.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnRun.Location = new System.Drawing.Point(490, 98);
			this.btnRun.Name = "btnRun";
			this.btnRun.Size = new System.Drawing.Size(128, 24);
			this.btnRun.TabIndex = 5;
			this.btnRun.Text = "&Go";
			this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnDelete.Location = new System.Drawing.Point(490, 68);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(128, 24);
			this.btnDelete.TabIndex = 4;
			this.btnDelete.Text = "&Delete";
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnEdit
			// 
			this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnEdit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnEdit.Location = new System.Drawing.Point(490, 38);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new System.Drawing.Size(128, 24);
			this.btnEdit.TabIndex = 3;
			this.btnEdit.Text = "&Edit";
			this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label1.AutoSize = true;
			this.label1.ForeColor = System.Drawing.SystemColors.ButtonShadow;
			this.label1.Location = new System.Drawing.Point(486, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(63, 15);
			this.label1.TabIndex = 2;
			this.label1.Text = "Item Tasks";
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label2.AutoSize = true;
			this.label2.ForeColor = System.Drawing.SystemColors.ButtonShadow;
			this.label2.Location = new System.Drawing.Point(486, 152);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(49, 15);
			this.label2.TabIndex = 6;
			this.label2.Text = "Filter by";
			// 
			// LinkSearch
			// 
			this.Controls.Add(this.chkLogins);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnEdit);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnRun);
			this.Controls.Add(this.txtSearch);
			this.Controls.Add(this.chkBookmarks);
			this.Controls.Add(this.cboxCategories);
			this.Controls.Add(this.chkNotes);
			this.Controls.Add(this.chkTasks);
			this.Controls.Add(this.listViewSearch);
			this.Name = "LinkSearch";
			this.Size = new System.Drawing.Size(643, 492);
			this.Load += new System.EventHandler(this.LinkSearch_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Sets listview columns sorter
		/// </summary>
		private void InitColumnSorter()
		{
			// Only the order is set here, so the first sort uses the sorter's own default column.
			// Later clicks on the column headers change both the column and the order.
			m_lvwColumnSorter = new ListViewColumnSorter();
			m_lvwColumnSorter.Order = SortOrder.Ascending;
		}

		/// <summary>
		/// Implements search string property
		/// </summary>
		public string SearchText
		{
			// Write-only. Load copies the value into txtSearch, and each later refresh reads it.
			// Setting it after Load does not change txtSearch and does not run a new query.
			set{m_szSearchText = value;}
		}

		/// <summary>
		/// Search login table for the specified string
		/// </summary>
		/// <param name="szSearchString">String to search for in the logins table</param>
		/// <param name="nCategoryID">Category ID to search within</param>
		private void SearchLoginsTable(string szSearchString, int nCategoryID)
		{
			// If the query returns null, the list is left as it is.
			using (EldaFen.DataSetSearchObjects ds = EldaFen.DBStaticMbr.dbinterface.SearchLoginTable(szSearchString, nCategoryID))
			{
				if (null == ds)
					return;

				// -1 means no item has been started yet. It guards the flushes below so that an
				// empty result adds nothing.
				int nItemID = -1;
				string szCategoryName = String.Empty;
				ListViewItem item = null;

				listViewSearch.ListViewItemSorter = null;

				// Each object comes back as one row per tag, and the rows for one object must
				// arrive together. For example, rows (7,"Work"), (7,"Home"), (9,null) give item 7
				// with the tags "Work, Home" and item 9 with empty tags. If the rows for one id
				// are split up, that object gets two list items.
				foreach (EldaFen.DataSetSearchObjects.ObjectsRow row in ds.Objects.Rows)
				{
					if (nItemID == row.ObjectID)
					{
						if (!row.IsCategoryNameNull())
						{
							if (szCategoryName.Length > 0)
								szCategoryName += ", ";

							szCategoryName += row.CategoryName;
						}
					}
					else
					{
						// A new id means the item before it is complete, so its tags and type
						// columns are added now.
						if (nItemID > -1)
						{
							item.SubItems.Add(szCategoryName);
							item.SubItems.Add("Login");
						}

						item = listViewSearch.Items.Add(!row.IsObjectNameNull() ? row.ObjectName : String.Empty);
						// The Tag object is what later edit, run, delete and untick code uses to
						// find this item's kind and id.
						item.Tag = new Login(row.ObjectID);
						szCategoryName = row.IsCategoryNameNull() ? String.Empty : row.CategoryName;
						nItemID = row.ObjectID;
					}
				}

				// The last item never meets a following id, so it is completed here after the
				// loop.
				if (nItemID > -1)
				{
					item.SubItems.Add(szCategoryName);
					item.SubItems.Add("Login");
				}

				listViewSearch.ListViewItemSorter = m_lvwColumnSorter;
			}
		}

		/// <summary>
		/// Search task table for the specified string
		/// </summary>
		/// <param name="szSearchString">String to search for in the tasks table</param>
		/// <param name="nCategoryID">Category ID to search within</param>
		/// <param name="fBookmarks">Search for Bookmarks</param>
		private void SearchTasksTable(string szSearchString, int nCategoryID, bool fBookmarks)
		{
			// The same query serves tasks and bookmarks; fBookmarks chooses which kind is returned
			// and which wrapper type goes into each Tag.
			using (EldaFen.DataSetSearchObjects ds = EldaFen.DBStaticMbr.dbinterface.SearchTaskTable(szSearchString, nCategoryID, fBookmarks))
			{
				if (null == ds)
					return;

				int nItemID = -1;
				string szCategoryName = String.Empty;
				ListViewItem item = null;

				listViewSearch.ListViewItemSorter = null;

				foreach (EldaFen.DataSetSearchObjects.ObjectsRow row in ds.Objects.Rows)
				{
					if (nItemID == row.ObjectID)
					{
						if (!row.IsCategoryNameNull())
						{
							if (szCategoryName.Length > 0)
								szCategoryName += ", ";

							szCategoryName += row.CategoryName;
						}
					}
					else
					{
						if (nItemID > -1)
						{
							item.SubItems.Add(szCategoryName);
							// Unlike logins and safe notes, the type column text comes from the
							// Tag object's ToString, so tasks and bookmarks each show their own
							// label.
							item.SubItems.Add(item.Tag.ToString());
						}

						item = listViewSearch.Items.Add(row.IsObjectNameNull() ? String.Empty : row.ObjectName);
						item.Tag = !fBookmarks ? (object)new Task(row.ObjectID) : (object)new Bookmark(row.ObjectID);
						szCategoryName = row.IsCategoryNameNull() ? String.Empty : row.CategoryName;
						nItemID = row.ObjectID;
					}
				}

				if (nItemID > -1)
				{
					item.SubItems.Add(szCategoryName);
					item.SubItems.Add(item.Tag.ToString());
				}

				listViewSearch.ListViewItemSorter = m_lvwColumnSorter;
			}
		}

		/// <summary>
		/// Search safe notes table for the specified string
		/// </summary>
		/// <param name="szSearchString">String to search for in the safe notes table</param>
		/// <param name="nCategoryID">Category ID to search within</param>
		private void SearchSafeNotesTable(string szSearchString, int nCategoryID)
		{
			// Uses the same grouping as the other searches, but on SafeNoteID and SafeName from
			// the safe-notes dataset.
			using (EldaFen.DataSetSafeNotes ds = EldaFen.DBStaticMbr.dbinterface.SearchSafeNotesTable(szSearchString, nCategoryID))
			{
				if (null == ds)
					return;

				int nSafeNoteID = -1;
				string szCategoryName = String.Empty;
				ListViewItem item = null;

				listViewSearch.ListViewItemSorter = null;

				foreach (EldaFen.DataSetSafeNotes.SafeNotesRow row in ds.SafeNotes.Rows)
				{
					// Null rows are skipped entirely and do not end the current group.
					if (null != row)
					{
						if (row.SafeNoteID == nSafeNoteID)
						{
							if (!row.IsCategoryNameNull())
							{
								if (szCategoryName.Length > 0)
									szCategoryName += ", ";

								szCategoryName += row.CategoryName;
							}
						}
						else
						{
							if (nSafeNoteID > -1)
							{
								item.SubItems.Add(szCategoryName);
								item.SubItems.Add("Safe note");
							}

							szCategoryName = row.IsCategoryNameNull() ? String.Empty : row.CategoryName;
							item = listViewSearch.Items.Add(row.IsSafeNameNull() ? String.Empty : row.SafeName);
							item.Tag = new SafeNote(row.SafeNoteID);
							nSafeNoteID = row.SafeNoteID;
						}
					}
				}

				if (nSafeNoteID > -1)
				{
					item.SubItems.Add(szCategoryName);
					item.SubItems.Add("Safe note");
				}

				listViewSearch.ListViewItemSorter = m_lvwColumnSorter;
			}
		}

		/// <summary>
		/// Loads at itnialize
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void LinkSearch_Load(object sender, System.EventArgs e)
		{
            // Carries any text set through SearchText before Load into the (hidden) text box.
            txtSearch.Text = m_szSearchText;
			listViewSearch.ListViewItemSorter = m_lvwColumnSorter;

			cboxCategories.Items.Add(new CategoryFilter(-1, "All tags"));

			// If the tag query returns null, the method returns before SelectedIndex is set. The
			// combo then keeps only "All tags", and no initial refresh runs.
			using (EldaFen.DataSetCategoriesIcons dsCategory = EldaFen.DBStaticMbr.dbinterface.GetCategoriesAndIcons())
			{
				if (null == dsCategory)
					return;
				
				foreach (EldaFen.DataSetCategoriesIcons.CategoriesRow row in dsCategory.Categories.Rows)
				{
					if (null != row)
					{
						string szCategory = String.Empty;

						if (!row.IsCategoryNameNull())
							szCategory = row.CategoryName;

                        cboxCategories.Items.Add(new CategoryFilter(row.CategoryID, szCategory));
					}
				}
			}

			// Selecting index 0 raises SelectedIndexChanged, which sets the tag id and performs
			// the first RefreshSearchList.
			cboxCategories.SelectedIndex = 0;
		}

		/// <summary>
		/// Sorts list view by necessary column
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void listViewSearch_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			// Clicking the current sort column again flips the order. Clicking a different column
			// sorts by that column in ascending order.
			if (e.Column == m_lvwColumnSorter.SortColumn)
				m_lvwColumnSorter.Order = m_lvwColumnSorter.Order == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
			else
			{
				m_lvwColumnSorter.SortColumn = e.Column;
				m_lvwColumnSorter.Order = SortOrder.Ascending;
			}

			listViewSearch.Sort();
		}

		/// <summary>
		/// Shows login's properties dialog
		/// </summary>
		/// <param name="nLoginID">Login ID</param>
		private void ShowLoginProperties(int nLoginID)
		{
			// The same manager is used by DeleteSelectedItems to close an open editor for a
			// deleted item.
			EditDlgMgr.ShowEditDialog(EDIT_DLG_TYPE.DLG_LOGINS, nLoginID, null);
		}

		/// <summary>
		/// Shows task's properties dialog
		/// </summary>
		/// <param name="nTaskID">Task ID</param>
		private void ShowTaskProperties(int nTaskID)
		{
			EditDlgMgr.ShowEditDialog(EDIT_DLG_TYPE.DLG_TASKS, nTaskID, null);
		}

		/// <summary>
		/// Bookmark items keep a TaskID, which is passed on to the bookmarks editor.
		/// </summary>
		private void ShowBookmarkProperties(int nTaskID)
		{
			EditDlgMgr.ShowEditDialog(EDIT_DLG_TYPE.DLG_BOOKMARKS, nTaskID, null);
		}

		/// <summary>
		/// Shows safe note properties
		/// </summary>
		/// <param name="nSafeNoteID">Safe note ID</param>
		private void ShowSafeNoteProperties(int nSafeNoteID)
		{
			EditDlgMgr.ShowEditDialog(EDIT_DLG_TYPE.DLG_SAFENOTES, nSafeNoteID, null);
		}

		/// <summary>
		/// Shows dialog with the selected object's properties
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void listViewSearch_DoubleClick(object sender, System.EventArgs e)
		{
			EditSelectedItem();
		}

		private void EditSelectedItem()
		{
			// Only the first selected item is opened, even when several are selected. Tags of any
			// other type open nothing.
			if (0 == listViewSearch.SelectedItems.Count)
				return;

			if (listViewSearch.SelectedItems[0].Tag is Login)
				ShowLoginProperties(((Login)listViewSearch.SelectedItems[0].Tag).LoginID);
			else if (listViewSearch.SelectedItems[0].Tag is Task)
				ShowTaskProperties(((Task)listViewSearch.SelectedItems[0].Tag).TaskID);
			else if (listViewSearch.SelectedItems[0].Tag is SafeNote)
				ShowSafeNoteProperties(((SafeNote)listViewSearch.SelectedItems[0].Tag).SafeNoteID);
			else if (listViewSearch.SelectedItems[0].Tag is Bookmark)
				ShowBookmarkProperties(((Bookmark)listViewSearch.SelectedItems[0].Tag).TaskID);
		}

		/// <summary>
		/// Sets check for login overview
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void chkLogins_CheckedChanged(object sender, System.EventArgs e)
		{
			// Ticking adds the login results to the items already listed without clearing them.
			// Unticking removes only Login items.
			if (chkLogins.Checked)
			{
				MakeRequest(REQUESTS.SHOW_WAIT_CURSOR);

				SearchLoginsTable(m_szSearchText, m_nCategoryID);

				MakeRequest(REQUESTS.SHOW_NORMAL_CURSOR);
			}
			else
			{
				// Items are removed from the end backwards so that removing one does not shift the
				// indices still to be checked.
				for (int i = listViewSearch.Items.Count - 1; i >= 0; i--)
				{
					if (listViewSearch.Items[i].Tag is Login)
						listViewSearch.Items.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Sets check for task overview
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void chkTasks_CheckedChanged(object sender, System.EventArgs e)
		{
			// Passing false makes the shared task query return tasks, not bookmarks.
			if (chkTasks.Checked)
			{
				MakeRequest(REQUESTS.SHOW_WAIT_CURSOR);

				SearchTasksTable(m_szSearchText, m_nCategoryID, false);

				MakeRequest(REQUESTS.SHOW_NORMAL_CURSOR);
			}
			else
			{
				for (int i = listViewSearch.Items.Count - 1; i >= 0; i--)
				{
					if (listViewSearch.Items[i].Tag is Task)
						listViewSearch.Items.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Sets check for note overview
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void chkNotes_CheckedChanged(object sender, System.EventArgs e)
		{
			if (chkNotes.Checked)
			{
				MakeRequest(REQUESTS.SHOW_WAIT_CURSOR);

				SearchSafeNotesTable(m_szSearchText, m_nCategoryID);

				MakeRequest(REQUESTS.SHOW_NORMAL_CURSOR);
			}
			else
			{
				for (int i = listViewSearch.Items.Count - 1; i >= 0; i--)
				{
					if (listViewSearch.Items[i].Tag is SafeNote)
						listViewSearch.Items.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Refreshes search list by selecting new category
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void cboxCategories_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Every item in the combo is a CategoryFilter, so this cast holds for any selection.
			m_nCategoryID = ((CategoryFilter)cboxCategories.SelectedItem).categoryID;
			this.RefreshSearchList();
		}

		/// <summary>
		/// Refreshes search list
		/// </summary>
		public void RefreshSearchList()
		{
			// Clears everything first and then queries each checked kind in turn: logins, tasks,
			// safe notes, then bookmarks. Each query re-sorts the list when it finishes.
			listViewSearch.Items.Clear();
			MakeRequest(REQUESTS.SHOW_WAIT_CURSOR);

			if (chkLogins.Checked)
				SearchLoginsTable(m_szSearchText, m_nCategoryID);

			if (chkTasks.Checked)
				SearchTasksTable(m_szSearchText, m_nCategoryID, false);

			if (chkNotes.Checked)
				SearchSafeNotesTable(m_szSearchText, m_nCategoryID);

			if (chkBookmarks.Checked)
				SearchTasksTable(m_szSearchText, m_nCategoryID, true);

			MakeRequest(REQUESTS.SHOW_NORMAL_CURSOR);
		}

		/// <summary>
		/// Refreshes search list by checking BOOKMARKS check box
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void chkBookmarks_CheckedChanged(object sender, System.EventArgs e)
		{
			if (chkBookmarks.Checked)
			{
				MakeRequest(REQUESTS.SHOW_WAIT_CURSOR);
				// Passing true makes the shared task query return bookmarks.
				SearchTasksTable(m_szSearchText, m_nCategoryID, true);
				MakeRequest(REQUESTS.SHOW_NORMAL_CURSOR);
			}
			else
			{
				for (int i = listViewSearch.Items.Count - 1; i >= 0; i--)
				{
					if (listViewSearch.Items[i].Tag is Bookmark)
					{
						listViewSearch.Items.RemoveAt(i);
					}
				}
			}
		}

		private void btnRun_Click(object sender, System.EventArgs e)
		{
			// Task and Bookmark items are run, the ones ShowControls enables the button for; a
			// bookmark runs as its task, as on the Bookmarks page.
			if (0 == listViewSearch.SelectedItems.Count ||
				!(listViewSearch.SelectedItems[0].Tag is Task || listViewSearch.SelectedItems[0].Tag is Bookmark))
				return;
			
			// Both kinds run by their task id; a Bookmark supplies the TaskID it holds.
			WRCommunication.WRComm.RunTask(listViewSearch.SelectedItems[0].Tag is Task ? ((Task)listViewSearch.SelectedItems[0].Tag).TaskID : ((Bookmark)listViewSearch.SelectedItems[0].Tag).TaskID);
		}

		/// <summary>
		/// Enables/disables item buttons
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void listViewSearch_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ShowControls();
		}

		/// <summary>
		/// Shows necessary controls
		/// </summary>
		private void ShowControls()
		{
			// Run depends only on the type of the first selected item. Edit and Delete need just
			// any selection.
			btnRun.Enabled = listViewSearch.SelectedItems.Count > 0 &&
								(listViewSearch.SelectedItems[0].Tag is Task ||
							     listViewSearch.SelectedItems[0].Tag is Bookmark);

			btnDelete.Enabled = btnEdit.Enabled = (listViewSearch.SelectedItems.Count > 0);
		}

		/// <summary>
		/// Edits selected item using item editor
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnEdit_Click(object sender, System.EventArgs e)
		{
			EditSelectedItem();
		}

		/// <summary>
		/// Deletes selected links
		/// </summary>
		private void DeleteSelectedItems()
		{
			// We should not run this function until delete of active item will be finished
			if (m_fDeleteInProgress)
				return;

			// If we dont know what item to delete or there is no selected item...
			if (listViewSearch.SelectedItems.Count == 0 ||
				DialogResult.Yes != ControlPanelMessage.ShowYesNoDialog("Are you sure you want to delete the selected item(s)?"))
			{
				return;
			}

			// The flag is raised only after the user confirms. Cancelling or having nothing
			// selected leaves it unchanged.
			m_fDeleteInProgress = true;

			// Remember selected index
			int nSelectedIndex = listViewSearch.SelectedIndices[0];

			// Selected indices are walked from last to first. Removing a higher index does not
			// move the lower ones still waiting in SelectedIndices.
			for (int i = listViewSearch.SelectedIndices.Count - 1; i >= 0; i--)
			{
				object ob = listViewSearch.Items[listViewSearch.SelectedIndices[i]].Tag;

				// An item is removed from the list only when the database delete returns true.
				// Otherwise it stays listed and selected.
				if (ob is Login)
				{
					// Delete login from DB
					if (EldaFen.DBStaticMbr.dbinterface.DeleteLogin(((Login)ob).LoginID))
					{
						// Closes any editor still open for the deleted record.
						EditDlgMgr.CloseEditDialog(EDIT_DLG_TYPE.DLG_LOGINS, ((Login)ob).LoginID);
						// And remove it from the list
						listViewSearch.Items.RemoveAt(listViewSearch.SelectedIndices[i]);
					}
				}
				else if (ob is Task)
				{
					if (EldaFen.DBStaticMbr.dbinterface.DeleteTask(((Task)ob).TaskID))
					{
						EditDlgMgr.CloseEditDialog(EDIT_DLG_TYPE.DLG_TASKS, ((Task)ob).TaskID);
						// And remove it from the list
						listViewSearch.Items.RemoveAt(listViewSearch.SelectedIndices[i]);
					}
				}
				else if (ob is Bookmark)
				{
					// Bookmarks are deleted through DeleteTask using the TaskID they hold.
					if (EldaFen.DBStaticMbr.dbinterface.DeleteTask(((Bookmark)ob).TaskID))
					{
						EditDlgMgr.CloseEditDialog(EDIT_DLG_TYPE.DLG_BOOKMARKS, ((Bookmark)ob).TaskID);
						// And remove it from the list
						listViewSearch.Items.RemoveAt(listViewSearch.SelectedIndices[i]);
					}
				}
				else if (ob is SafeNote)
				{
					if (EldaFen.DBStaticMbr.dbinterface.DeleteSafeNote(((SafeNote)ob).SafeNoteID))
					{
						EditDlgMgr.CloseEditDialog(EDIT_DLG_TYPE.DLG_SAFENOTES, ((SafeNote)ob).SafeNoteID);
						// And remove it from the list
						listViewSearch.Items.RemoveAt(listViewSearch.SelectedIndices[i]);
					}
				}
			}

			// If the list still has items, one is re-selected. With 5 items and only index 4
			// deleted, 4 items remain; 4 <= 4 lowers the index to 3, the new last item.
			if (listViewSearch.Items.Count > 0)
			{
				if (listViewSearch.Items.Count <= nSelectedIndex)
					nSelectedIndex--;

				listViewSearch.Items[nSelectedIndex].Selected = true;
			}

			// Updates the buttons for the new selection before the flag is cleared and the state
			// update is sent.
			ShowControls();

			m_fDeleteInProgress = false;
			WRCommunication.WRComm.UpdateWRState();
		}

		/// <summary>
		/// Calls DeleteSelectedItems()
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			DeleteSelectedItems();
		}

		/// <summary>
		///  Calls DeleteSelectedItems()
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void listViewSearch_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			//delete
			if (Keys.Delete == e.KeyCode)
				DeleteSelectedItems();
		}

		/// <summary>
		/// Selects all current items
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void listViewSearch_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Ctrl+A arrives as character code 1. Marking it handled stops the list from
			// processing the key further after every item is selected.
			if ((int)e.KeyChar == 1)// ctrl+A   
			{
				System.Collections.IEnumerator en = listViewSearch.Items.GetEnumerator();

				while(en.MoveNext())
				{
					((ListViewItem)(en.Current)).Selected = true;
				}
				e.Handled = true;
			}
		}

		/// <summary>
		/// Catches enter keydown event and starts searching depending on text
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtSearch_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter refreshes with the current text. Since TextChanged already refreshes on every
			// edit, this repeats the same query.
			if (e.KeyChar == '\r')
			{
                m_szSearchText = txtSearch.Text;
				this.RefreshSearchList();
				e.Handled = true;
			}
		}

		/// <summary>
		/// Updates search list each time new search text changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtSearch_TextChanged(object sender, System.EventArgs e)
		{
			// Runs a full requery on every keystroke.
			m_szSearchText = txtSearch.Text;
			this.RefreshSearchList();
		}
	}
	#region CLASS CategoryFilter

	/// <summary>
	/// Container-class for drop-down list
	/// </summary>
	public class CategoryFilter
	{
		/// <summary>
		/// A null name makes ToString fall back to the type name.
		/// </summary>
		private string m_szCategoryName = null;
		private int m_nCategoryID = -1;

		public CategoryFilter(int nCategoryID, string szCategoryName)
		{
			this.m_szCategoryName = szCategoryName;
			this.m_nCategoryID = nCategoryID;
		}
		
		/// <summary>
		/// The combo box uses this text for each entry, so the shown tag name comes from here.
		/// </summary>
		public override string ToString()
		{
			if (m_szCategoryName != null)
				return m_szCategoryName;

			return base.ToString();
		}

		/// <summary>
		/// Read by cboxCategories_SelectedIndexChanged to set the tag id used by the queries.
		/// </summary>
		public int categoryID
		{
			get{return m_nCategoryID;}
		}
	}

	#endregion
}
