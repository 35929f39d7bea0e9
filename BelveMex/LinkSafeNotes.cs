/*
 * Lists safe notes in a two-column list view, showing each note's name and its comma-joined tags,
 * next to a read-only text box that shows the text of the selected note. Rows come from
 * DBStaticMbr.dbinterface, and each list item's Tag holds a SafeNote that carries only the note
 * ID. Note text is fetched again whenever it is shown or printed. Adding and editing go through
 * EditDlgMgr dialogs, with AddSafeNote and ChangeSafeNote registered as the callbacks that take a
 * note ID. ChangeSafeNote then rebuilds that note's row from the database.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EldaFen;

namespace BelveMex
{
	/// <summary>
	/// Displays the safe notes
	/// </summary>
	public class LinkSafeNotes : CustomUserControl
	{
		/// <summary>
		/// Created on Load and attached as the list's ItemSorter after filling. ChangeSafeNote
		/// detaches it while it replaces an item, then reattaches it.
		/// </summary>
		private ListViewColumnSorter m_lvwColumnSorter;

		// Class SafeNote
		private class SafeNote 
		{
			private int m_nNoteID = -1;

			public SafeNote(int nNoteID) 
			{
				m_nNoteID = nNoteID;
			}

			public int SafeNoteID 
			{
				get 
				{
					return m_nNoteID;
				}
			}

			/// <summary>
			/// Not cached: each read queries the database, so the text box reflects the stored text
			/// at the moment the selection changes.
			/// </summary>
			public string Note 
			{
				get 
				{
					return DBStaticMbr.dbinterface.GetNoteText(m_nNoteID);
				}
			}
		}

		#region Windows Forms Controls

		private System.Windows.Forms.ListView listViewNotes;
		private System.Windows.Forms.ColumnHeader columnNotes;
		private System.Windows.Forms.TextBox textBox;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.ColumnHeader columnCategories;
		private System.Windows.Forms.Button btnEdit;
		private System.Windows.Forms.Button btnPrint;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.SplitContainer scSafeNotes;
		private System.ComponentModel.Container components = null;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="BelveMex.LinkSafeNotes"/> class.
		/// </summary>
		public LinkSafeNotes()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Only the edit-dialog callback is registered here. The add-dialog callback is set by
			// RefreshCallbacks or passed directly by btnAdd_Click.
			EditDlgMgr.ChangeEditDlgTypeCallbacks(EDIT_DLG_TYPE.DLG_SAFENOTES,new CALLBACK(this.ChangeSafeNote));
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">Determines whether the managed resources should be disposed.</param>
		protected override void Dispose( bool disposing )
		{
			// The callbacks are cleared before disposal so the dialog manager does not call into a
			// disposed control.
			EditDlgMgr.ChangeEditDlgTypeCallbacks(EDIT_DLG_TYPE.DLG_SAFENOTES,null);
			EditDlgMgr.ChangeEditDlgTypeCallbacks(EDIT_DLG_TYPE.DLG_ADD_SAFENOTES,null);
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.listViewNotes = new System.Windows.Forms.ListView();
			this.columnNotes = new System.Windows.Forms.ColumnHeader();
			this.columnCategories = new System.Windows.Forms.ColumnHeader();
			this.textBox = new System.Windows.Forms.TextBox();
			this.btnDelete = new System.Windows.Forms.Button();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnEdit = new System.Windows.Forms.Button();
			this.btnPrint = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.scSafeNotes = new System.Windows.Forms.SplitContainer();
			this.scSafeNotes.Panel1.SuspendLayout();
			this.scSafeNotes.Panel2.SuspendLayout();
			this.scSafeNotes.SuspendLayout();
			this.SuspendLayout();
			// 
			// listViewNotes
			// 
			this.listViewNotes.AllowColumnReorder = true;
			this.listViewNotes.AutoArrange = false;
			this.listViewNotes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnNotes,
            this.columnCategories});
			this.listViewNotes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewNotes.FullRowSelect = true;
			this.listViewNotes.HideSelection = false;
			this.listViewNotes.Location = new System.Drawing.Point(0, 0);
			this.listViewNotes.Name = "listViewNotes";
			this.listViewNotes.ShowItemToolTips = true;
			this.listViewNotes.Size = new System.Drawing.Size(151, 480);
			this.listViewNotes.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listViewNotes.TabIndex = 0;
			this.listViewNotes.UseCompatibleStateImageBehavior = false;
			this.listViewNotes.View = System.Windows.Forms.View.Details;
			this.listViewNotes.SelectedIndexChanged += new System.EventHandler(this.listViewNotes_SelectedIndexChanged);
			this.listViewNotes.DoubleClick += new System.EventHandler(this.listViewNotes_DoubleClick);
			this.listViewNotes.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewNotes_ColumnClick);
			this.listViewNotes.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listViewNotes_KeyPress);
			this.listViewNotes.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewNotes_KeyDown);
			// 
			// columnNotes
			// 
			this.columnNotes.Text = "Name";
			this.columnNotes.Width = 176;
			// 
			// columnCategories
			// 
			this.columnCategories.Text = "Tags";
			this.columnCategories.Width = 70;
			// 
			// textBox
			// 
			this.textBox.AcceptsReturn = true;
			this.textBox.AllowDrop = true;
			this.textBox.BackColor = System.Drawing.Color.White;
			this.textBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBox.Location = new System.Drawing.Point(0, 0);
			this.textBox.Multiline = true;
			this.textBox.Name = "textBox";
			this.textBox.ReadOnly = true;
			this.textBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBox.Size = new System.Drawing.Size(299, 480);
			this.textBox.TabIndex = 0;
			this.textBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
			// 
			// btnDelete
			// 
			this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnDelete.Location = new System.Drawing.Point(485, 93);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(128, 24);
			this.btnDelete.TabIndex = 4;
			this.btnDelete.Text = "&Delete";
			this.btnDelete.Click+= new System.EventHandler(this.btnDelete_Click);
			// 
			// btnAdd
			// 
			this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnAdd.Location = new System.Drawing.Point(485, 33);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(128, 24);
			this.btnAdd.TabIndex = 2;
			this.btnAdd.Text = "&Add";
			this.btnAdd.Click+= new System.EventHandler(this.btnAdd_Click);
			// 
			// btnEdit
			// 
			this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnEdit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnEdit.Location = new System.Drawing.Point(485, 63);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new System.Drawing.Size(128, 24);
			this.btnEdit.TabIndex = 3;
			this.btnEdit.Text = "&Edit";
			this.btnEdit.Click+= new System.EventHandler(this.btnEdit_Click);
			// 
			// btnPrint
			// 
			this.btnPrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnPrint.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.btnPrint.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnPrint.Location = new System.Drawing.Point(485, 123);
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.Size = new System.Drawing.Size(128, 24);
			this.btnPrint.TabIndex = 5;
			this.btnPrint.Text = "&Print list";
			this.btnPrint.UseVisualStyleBackColor = false;
			this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label1.AutoSize = true;
			this.label1.ForeColor = System.Drawing.SystemColors.ButtonShadow;
			this.label1.Location = new System.Drawing.Point(473, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(65, 15);
			this.label1.TabIndex = 1;
			this.label1.Text = "Note Tasks";
			// 
			// scSafeNotes
			// 
			this.scSafeNotes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.scSafeNotes.Location = new System.Drawing.Point(4, 3);
			this.scSafeNotes.Name = "scSafeNotes";
			// 
			// scSafeNotes.Panel1
			// 
			this.scSafeNotes.Panel1.Controls.Add(this.listViewNotes);
			// 
			// scSafeNotes.Panel2
			// 
			this.scSafeNotes.Panel2.Controls.Add(this.textBox);
			this.scSafeNotes.Size = new System.Drawing.Size(454, 480);
			this.scSafeNotes.SplitterDistance = 151;
			this.scSafeNotes.TabIndex = 0;
			// 
			// LinkSafeNotes
			// 
			this.Controls.Add(this.scSafeNotes);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnPrint);
			this.Controls.Add(this.btnEdit);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnAdd);
			this.Name = "LinkSafeNotes";
			this.Size = new System.Drawing.Size(643, 492);
			this.Load += new System.EventHandler(this.LinkSafeNotes_Load);
			this.scSafeNotes.Panel1.ResumeLayout(false);
			this.scSafeNotes.Panel2.ResumeLayout(false);
			this.scSafeNotes.Panel2.PerformLayout();
			this.scSafeNotes.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Enables the controls.
		/// </summary>
		private void EnableControls()
		{
			// Delete and Edit need at least one selected item. Add and Print are never disabled
			// here.
			btnDelete.Enabled = btnEdit.Enabled = listViewNotes.SelectedIndices.Count > 0;
		}

		/// <summary>
		/// Refreshes the callbacks.
		/// </summary>
		public void RefreshCallbacks()
		{
			// Registers both dialog callbacks on this instance; these are the same two types that
			// Dispose clears.
			EditDlgMgr.ChangeEditDlgTypeCallbacks(EDIT_DLG_TYPE.DLG_ADD_SAFENOTES,new CALLBACK(this.AddSafeNote));
			EditDlgMgr.ChangeEditDlgTypeCallbacks(EDIT_DLG_TYPE.DLG_SAFENOTES,new CALLBACK(this.ChangeSafeNote));
		}

		/// <summary>
		/// Inits the column sorter.
		/// </summary>
		private void InitColumnSorter()
		{
			m_lvwColumnSorter = new ListViewColumnSorter();
			m_lvwColumnSorter.Order = SortOrder.Ascending;
		}

		/// <summary>
		/// Inits the list view notes.
		/// </summary>
		private void InitListViewNotes()
		{
			// Turns off the designer's ascending sort so items are added unsorted. The sort
			// happens once, when the sorter is attached at the end.
			listViewNotes.Sorting = SortOrder.None;

			using(DataSetSafeNotes ds = DBStaticMbr.dbinterface.GetSafeNotesNames())
			{
				if (ds == null)
					return;

				// Rows arrive one per tag, so a note with several tags spans several consecutive
				// rows. nSafeNoteID marks the current run and lvItem holds its item. For example,
				// rows (5,"A","work"), (5,"A","home"), (7,"B",null) give item "A" with tags "work,
				// home" and item "B" with "". A note whose rows are not adjacent gets one item per
				// run.
				int nSafeNoteID = -1;
				string sCategories = string.Empty;
				string sSafeName = string.Empty;
				ListViewItem lvItem = null;

				foreach (DataSetSafeNotes.SafeNotesRow row in ds.SafeNotes.Rows)
				{
					if (row == null)
						continue;

					if (row.SafeNoteID != nSafeNoteID) 
					{
						// When a new ID starts, the tags collected for the previous item become
						// its second subitem. The -1 check skips this on the first row.
						if (nSafeNoteID > -1) 
						{
							lvItem.SubItems.Add(sCategories);
						}
						sCategories = string.Empty;
						if (!row.IsCategoryNameNull()) 
						{
							sCategories = row.CategoryName;
						}

						sSafeName = string.Empty;
						if (!row.IsSafeNameNull()) 
						{
							sSafeName = row.SafeName;
						}
						ListViewItem item = new ListViewItem(sSafeName);
						SafeNote note = new SafeNote(row.SafeNoteID);
						lvItem = listViewNotes.Items.Add(item);
						lvItem.Tag = note;
						nSafeNoteID = row.SafeNoteID;
					}
					else 
					{
						if (!row.IsCategoryNameNull()) 
						{
							if (sCategories.Length > 0) 
							{
								sCategories = sCategories + ", ";
							}
							sCategories = sCategories + row.CategoryName;
						}
					}
				}

				// Adds the tags of the last item. If there were no rows, nSafeNoteID is still -1
				// and nothing is added.
				if (nSafeNoteID > -1)
				{
					lvItem.SubItems.Add(sCategories);
				}
			}

			// Attaching the sorter sorts the items by its current column and order.
			listViewNotes.ListViewItemSorter = m_lvwColumnSorter;
		}

		/// <summary>
		/// Changes the safe note.
		/// </summary>
		/// <param name="nSafeNoteID">The n safe note ID.</param>
		private void ChangeSafeNote(int nSafeNoteID) 
		{
			// Searches backward from the last item for the item tagged with this ID, leaving i at
			// the match. If no item matches, the method returns without touching the list.
			int i = listViewNotes.Items.Count;
			bool bFound = false;
			while((false == bFound) && (i > 0)) 
			{
				i--;
				if(((SafeNote)(listViewNotes.Items[i].Tag)).SafeNoteID == nSafeNoteID) 
				{
					bFound = true;
				}
			}

			if (false == bFound)
				return;

			// Sorting is off while the item at i is replaced, so the list cannot reorder
			// mid-update and the index stays valid.
			listViewNotes.Sorting = SortOrder.None;
			listViewNotes.ListViewItemSorter = null;

			using (DataSetSafeNotes ds = DBStaticMbr.dbinterface.GetSafeNotesNames(((SafeNote)(listViewNotes.Items[i].Tag)).SafeNoteID))
			{
				// With no rows returned the item keeps its old text and the sorter is put back.
				if (ds == null || ds.SafeNotes.Rows.Count == 0)
				{
					listViewNotes.ListViewItemSorter = m_lvwColumnSorter;
					return;
				}

				DataSetSafeNotes.SafeNotesRow row = (DataSetSafeNotes.SafeNotesRow) ds.SafeNotes.Rows[0];
				// The name comes from the first row. The tags from all rows are joined with ", ",
				// and null categories are skipped.
				ListViewItem lvItem = new ListViewItem(!row.IsSafeNameNull() ? row.SafeName : string.Empty);
				SafeNote note = new SafeNote(row.SafeNoteID);
				string sCategories = string.Empty;
				if (!row.IsCategoryNameNull()) 
				{
					sCategories = row.CategoryName;
				}
				for(int j = 1; j < ds.SafeNotes.Rows.Count; j++) 
				{
					row = (DataSetSafeNotes.SafeNotesRow) ds.SafeNotes.Rows[j];
					if (!row.IsCategoryNameNull()) 
					{
						if (sCategories.Length > 0) 
						{
							sCategories = sCategories + ", ";
						}
						sCategories = sCategories + row.CategoryName;
					}
				}
				lvItem.SubItems.Add(sCategories);
				lvItem.Tag = note;
				// The new item takes the old one's position. Selecting it raises
				// SelectedIndexChanged, which reloads the text box.
				listViewNotes.Items[i] = lvItem;
				listViewNotes.Items[i].Selected = true;
			}

			// Reattaching the sorter re-sorts the list so a renamed note moves to its place.
			listViewNotes.ListViewItemSorter = m_lvwColumnSorter;
		}

		/// <summary>
		/// Handles the Load event of the LinkSafeNotes control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void LinkSafeNotes_Load(object sender,System.EventArgs e) 
		{
			// The sorter must exist before InitListViewNotes attaches it. EnableControls runs
			// after the list is filled and nothing is selected yet, so Delete and Edit start
			// disabled.
			InitColumnSorter();
			InitListViewNotes();
			EnableControls();
		}

		/// <summary>
		/// Handles the Click event of the btnAdd control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnAdd_Click(object sender,System.EventArgs e) 
		{
			// -1 means there is no existing note. The new ID comes back through AddSafeNote.
			EditDlgMgr.ShowEditDialog(EDIT_DLG_TYPE.DLG_ADD_SAFENOTES,-1,new CALLBACK(this.AddSafeNote));
		}

		/// <summary>
		/// Adds the safe note.
		/// </summary>
		/// <param name="nSafeNoteID">The n safe note ID.</param>
		private void AddSafeNote(int nSafeNoteID) 
		{
			// -1 means no note was created, so the list is left alone.
			if(nSafeNoteID == -1)
				return;		
			// Adds a blank placeholder, selected alone, carrying the new ID. ChangeSafeNote then
			// finds it and fills in its name and tags. If the database returns no rows, the
			// placeholder stays blank.
			ListViewItem newitem = new ListViewItem(string.Empty);
			newitem.SubItems.Add(string.Empty);
			newitem.Tag = new SafeNote(nSafeNoteID);
			listViewNotes.SelectedItems.Clear();
			listViewNotes.Items.Add(newitem).Selected = true;
			ChangeSafeNote(nSafeNoteID);
		}

		/// <summary>
		/// Handles the Click event of the btnDelete control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnDelete_Click(object sender,System.EventArgs e) 
		{
			DeleteSelectedItem();
		}

		/// <summary>
		/// Deletes the selected item.
		/// </summary>
		private void DeleteSelectedItem() 
		{
			if (listViewNotes.SelectedItems.Count == 0)
			{
				return;
			}
			if (DialogResult.Yes != ControlPanelMessage.ShowYesNoDialog("Are you sure you want to delete the selected safe note(s)?"))
			{
				return;
			}

			// The first selected index is remembered so that, after deletion, the selection lands
			// near the same place.
			int nRemainItemIndex = listViewNotes.SelectedIndices[0];
			// Goes from the last selected index down, so each removal leaves the lower indices
			// still to be visited unchanged. An item is removed only if the database delete
			// succeeds, and any edit dialog open on that note is closed first.
			for (int i = listViewNotes.SelectedIndices.Count - 1; i >= 0; i--) 
			{
				int nSafeNoteID = ((SafeNote)listViewNotes.SelectedItems[i].Tag).SafeNoteID;
				if (DBStaticMbr.dbinterface.DeleteSafeNote(nSafeNoteID)) 
				{
					EditDlgMgr.CloseEditDialog(EDIT_DLG_TYPE.DLG_SAFENOTES,nSafeNoteID);
					listViewNotes.Items.RemoveAt(listViewNotes.SelectedIndices[i]);
				}
			}

			if (listViewNotes.Items.Count > 0) 
			{
				// For example, with five items where items 3 and 4 are selected and both deleted,
				// three items remain. Index 3 is now out of range, so it drops to 2 and the new
				// last item is selected.
				if(listViewNotes.Items.Count <= nRemainItemIndex) 
				{
					nRemainItemIndex--;					
				}
				listViewNotes.Items[nRemainItemIndex].Selected = true;
			}
			EnableControls();	
		}

		/// <summary>
		/// Handles the SelectedIndexChanged event of the listViewNotes control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void listViewNotes_SelectedIndexChanged(object sender,System.EventArgs e) 
		{
			// With several items selected, only the first one's text is shown.
			if(listViewNotes.SelectedIndices.Count > 0) 
			{
				SafeNote note = (SafeNote) listViewNotes.SelectedItems[0].Tag;
				if (note != null) 
				{
					textBox.Text = note.Note;
				}
			} 
			else 
			{
				textBox.Text = string.Empty;
			}
			EnableControls();
		}

		/// <summary>
		/// Handles the ColumnClick event of the listViewNotes control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.ColumnClickEventArgs"/> instance containing the event data.</param>
		private void listViewNotes_ColumnClick(object sender,System.Windows.Forms.ColumnClickEventArgs e) 
		{
			// Clicking the same column flips the direction. Clicking a new column starts
			// ascending, so two clicks on Tags give ascending, then descending.
			if (e.Column == m_lvwColumnSorter.SortColumn)
			{
				// Reverse the current sort direction for this column.
				m_lvwColumnSorter.Order = (m_lvwColumnSorter.Order == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
			}
			else 
			{
				m_lvwColumnSorter.SortColumn = e.Column;
				m_lvwColumnSorter.Order = SortOrder.Ascending;
			}

			// Sort uses m_lvwColumnSorter because it is the attached ItemSorter.
			listViewNotes.Sort();
		}

		/// <summary>
		/// Handles the Click event of the btnEdit control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnEdit_Click(object sender,System.EventArgs e) 
		{
			ShowNoteProperties();
		}

		private void ShowNoteProperties() 
		{
			// Returns when nothing is selected or the first selected item carries no Tag.
			if(listViewNotes.SelectedItems.Count == 0 || listViewNotes.SelectedItems[0].Tag == null)
			{
				return;
			}
			// Opens the editor for the first selected note. ChangeSafeNote refreshes that row when
			// the dialog calls back.
			EditDlgMgr.ShowEditDialog(EDIT_DLG_TYPE.DLG_SAFENOTES,((SafeNote) listViewNotes.SelectedItems[0].Tag).SafeNoteID,new CALLBACK(this.ChangeSafeNote));
		}

		/// <summary>
		/// Handles the DoubleClick event of the listViewNotes control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void listViewNotes_DoubleClick(object sender,System.EventArgs e) 
		{
			ShowNoteProperties();
		}

		private void btnPrint_Click(object sender, EventArgs e)
		{
			// Each item contributes its displayed name and its note text, read fresh from the
			// database, in the list's current order.
			FormPrint print = new FormPrint(INFO_TYPE.SAFENOTES);
			print.MaxCol = 2;
			foreach (ListViewItem itm in listViewNotes.Items)
			{
				print.AddSafeNoteData(itm.Text,DBStaticMbr.dbinterface.GetNoteText(((SafeNote)(itm.Tag)).SafeNoteID));
			}
			print.ShowDialog();
			// ShowDialog does not dispose the form when it closes, so it is disposed here.
			print.Dispose();
		}

		private void textBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// The text box is read-only, so any character typed into it while a note is selected
			// offers to open the editor instead.
			if(listViewNotes.SelectedItems.Count > 0)
			{
				if (DialogResult.Yes == ControlPanelMessage.ShowYesNoDialog("Do you want to edit this Safe note?"))
				{
					ShowNoteProperties();
				}
			}
		}

        private void listViewNotes_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Takes the same path as the Delete button, including the confirmation prompt.
            if (Keys.Delete == e.KeyCode)
            {
                DeleteSelectedItem();
            }
        }

        private void listViewNotes_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Ctrl+A arrives in KeyPress as this control character, which the list view would not
            // otherwise handle as select-all.
            const char SELECT_ALL_KEY = '\x01';
            int key = e.KeyChar;

            if (key != SELECT_ALL_KEY)
                return;

            foreach (ListViewItem itm in this.listViewNotes.Items)
                itm.Selected = true;

            // Marks the character as handled so the list view does no further processing of it.
            e.Handled = true;  
        }
    }
}
