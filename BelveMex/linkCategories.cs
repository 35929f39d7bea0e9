/*
 * Manages tags for stored logins, macros, bookmarks and safe notes in a two-pane control: the left
 * list shows every tag from the database, and choosing one fills the right list with the items
 * that carry it, filtered by four type check boxes. m_nSelectedCategory links the panes by holding
 * the index of the tag whose items are shown; the check-box handlers, the drag code and the drop
 * handler all read it. Dragging items from the right list onto another tag moves them, or copies
 * them with Ctrl, inside one database transaction. While a drag runs, m_fDragState stops hover
 * selection from reloading the right list. Adding, editing and deleting tags and creating tag
 * shortcuts go through dialogs, and deleting a tag first relocates items counted as having only
 * that tag.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using EldaFen;

namespace BelveMex {
  public class LinkCategories : CustomUserControl {
    #region Descriptions
    /// <summary>
    /// Text for the Type column, the third column of the right list; each AddAll...InCategory
    /// method writes one of these for its kind of item.
    /// </summary>
    private const string LOGINDESC = "Login";
    private const string TASKDESC = "Macro";
    private const string NOTEDESC = "Safe note";
    private const string BOOKMARKDESC = "Bookmark";
    #endregion

    #region Member Variables
    /// <summary>
    /// Folder that tag icon names are resolved against. It is set on load before the tag list is
    /// built, because InitListViewCategories and ChangeTag pass it to WRTools.GetIconPath.
    /// </summary>
    private string m_szIconFolder;
    /// <summary>
    /// Sort state for the tag list; the sorter below with the 1 suffix belongs to the item list.
    /// Both start on column 0, ascending, and the column-click handlers flip them.
    /// </summary>
    private ListViewColumnSorter m_lvwColumnSorter;
    private ListViewColumnSorter m_lvwColumnSorter1;
    /// <summary>
    /// True from the first accepted drag-over until the drag ends in listViewObjects_MouseMove.
    /// While it is true, selection changes in the tag list do not reload the right list.
    /// </summary>
    private Boolean m_fDragState;
    /// <summary>
    /// The area around the mouse-down point that the pointer must leave before a drag starts.
    /// Rectangle.Empty means no drag is pending.
    /// </summary>
    private Rectangle dragBoxFromMouseDown;
    /// <summary>
    /// Row under the cursor at mouse down. Null means a drag cannot start from this press.
    /// </summary>
    private ListViewItem m_item;
    #endregion

    #region Enumerations
    /// <summary>
    /// Bit values compared with DragEventArgs.KeyState in listViewCategories_DragOver; only these
    /// two bits are tested.
    /// </summary>
    private enum KEYSTATE {
      LEFT_MOUSE = 0x0001,
      CTRL = 0x0008,
    }
    #endregion

    private Container components = null;
    private ListView listViewCategories;
    private ColumnHeader columnHeader1;
    private Button btnDelete;
    private Button btnAdd;
    private ColumnHeader columnHeaderName;
    private ColumnHeader columnHeaderType;
    private ComboBox cboxView;
    private CheckBox chkTasks;
    private CheckBox chkSafeNotes;
    private CheckBox chkLogins;
    private ColumnHeader columnHeaderCateg;
    private CheckBox chkBookmarks;
    private Button btnEdit;
    private ContextMenu contextMenuShortcuts;
    private Button btnShortcut;
    private Button btnRemoveTagFromItem;
    private Label label2;
    private Label label4;
    private Label label1;
    private SplitContainer splitContainer1;
    private ListView listViewObjects;
    /// <summary>
    /// Index in listViewCategories of the tag whose items fill the right list, or -1 when no tag is
    /// selected. Because it is an index, sorting must update it.
    /// </summary>
    private int m_nSelectedCategory = -1;

    #region Constructor - Destructor
    /// <summary>
    /// Registers ChangeTag as the callback for tag edit dialogs, so a tag saved there is redrawn in
    /// the left list. RefreshCallbacks repeats the same registration.
    /// </summary>
    public LinkCategories() {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();

      //Subscribe for add/edit/view item events
      EditDlgMgr.ChangeEditDlgTypeCallbacks(EDIT_DLG_TYPE.DLG_TAG, new CALLBACK(ChangeTag));
    }

    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    #endregion

    #region Windows Form Designer generated code
    /// <summary>
    /// Builds the layout: the tag list and the item list share a split container, with buttons and
    /// type check boxes anchored to the right. The tag list allows only one selection, which the
    /// handlers rely on when they read SelectedIndices[0], and it accepts drops. All four check
    /// boxes start checked, so a newly selected tag shows every item type.
    /// </summary>
    private void InitializeComponent() {
      this.listViewCategories = new System.Windows.Forms.ListView();
      this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
      this.btnDelete = new System.Windows.Forms.Button();
      this.btnEdit = new System.Windows.Forms.Button();
      this.btnAdd = new System.Windows.Forms.Button();
      this.listViewObjects = new System.Windows.Forms.ListView();
      this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
      this.columnHeaderCateg = new System.Windows.Forms.ColumnHeader();
      this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
      this.cboxView = new System.Windows.Forms.ComboBox();
      this.chkLogins = new System.Windows.Forms.CheckBox();
      this.chkTasks = new System.Windows.Forms.CheckBox();
      this.chkSafeNotes = new System.Windows.Forms.CheckBox();
      this.chkBookmarks = new System.Windows.Forms.CheckBox();
      this.btnRemoveTagFromItem = new System.Windows.Forms.Button();
      this.btnShortcut = new System.Windows.Forms.Button();
      this.contextMenuShortcuts = new System.Windows.Forms.ContextMenu();
      this.label2 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.SuspendLayout();
      // 
      // listViewCategories
      // 
      this.listViewCategories.AllowDrop = true;
      this.listViewCategories.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
      this.listViewCategories.Dock = System.Windows.Forms.DockStyle.Fill;
      this.listViewCategories.FullRowSelect = true;
      this.listViewCategories.HideSelection = false;
      this.listViewCategories.Location = new System.Drawing.Point(0, 0);
      this.listViewCategories.MultiSelect = false;
      this.listViewCategories.Name = "listViewCategories";
      this.listViewCategories.Size = new System.Drawing.Size(146, 378);
      this.listViewCategories.TabIndex = 0;
      this.listViewCategories.UseCompatibleStateImageBehavior = false;
      this.listViewCategories.View = System.Windows.Forms.View.Details;
      this.listViewCategories.SelectedIndexChanged += new System.EventHandler(this.listViewCategories_SelectedIndexChanged);
      this.listViewCategories.DoubleClick += new System.EventHandler(this.listViewCategories_DoubleClick);
      this.listViewCategories.DragDrop += new System.Windows.Forms.DragEventHandler(this.listViewCategories_DragDrop);
      this.listViewCategories.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewCategories_ColumnClick);
      this.listViewCategories.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewCategories_KeyDown);
      this.listViewCategories.DragOver += new System.Windows.Forms.DragEventHandler(this.listViewCategories_DragOver);
      // 
      // columnHeader1
      // 
      this.columnHeader1.Text = "Tag name";
      this.columnHeader1.Width = 191;
      // 
      // btnDelete
      // 
      this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnDelete.Location = new System.Drawing.Point(466, 104);
      this.btnDelete.Name = "btnDelete";
      this.btnDelete.Size = new System.Drawing.Size(128, 24);
      this.btnDelete.TabIndex = 3;
      this.btnDelete.Text = "&Delete tag";
      this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
      // 
      // btnEdit
      // 
      this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnEdit.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnEdit.Location = new System.Drawing.Point(466, 42);
      this.btnEdit.Name = "btnEdit";
      this.btnEdit.Size = new System.Drawing.Size(128, 24);
      this.btnEdit.TabIndex = 1;
      this.btnEdit.Text = "&Edit tag";
      this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
      // 
      // btnAdd
      // 
      this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnAdd.Location = new System.Drawing.Point(466, 73);
      this.btnAdd.Name = "btnAdd";
      this.btnAdd.Size = new System.Drawing.Size(128, 24);
      this.btnAdd.TabIndex = 2;
      this.btnAdd.Text = "&Add tag";
      this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
      // 
      // listViewObjects
      // 
      this.listViewObjects.AllowColumnReorder = true;
      this.listViewObjects.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderCateg,
            this.columnHeaderType});
      this.listViewObjects.Dock = System.Windows.Forms.DockStyle.Fill;
      this.listViewObjects.FullRowSelect = true;
      this.listViewObjects.HideSelection = false;
      this.listViewObjects.Location = new System.Drawing.Point(0, 0);
      this.listViewObjects.Name = "listViewObjects";
      this.listViewObjects.Size = new System.Drawing.Size(295, 378);
      this.listViewObjects.TabIndex = 0;
      this.listViewObjects.UseCompatibleStateImageBehavior = false;
      this.listViewObjects.View = System.Windows.Forms.View.Details;
      this.listViewObjects.SelectedIndexChanged += new System.EventHandler(this.listViewObjects_SelectedIndexChanged);
      this.listViewObjects.DoubleClick += new System.EventHandler(this.listViewObjects_DoubleClick);
      this.listViewObjects.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listViewObjects_MouseUp);
      this.listViewObjects.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewObjects_ColumnClick);
      this.listViewObjects.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listViewObjects_MouseMove);
      this.listViewObjects.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listViewObjects_MouseDown);
      this.listViewObjects.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listViewObjects_KeyPress);
      this.listViewObjects.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewObjects_KeyDown);
      // 
      // columnHeaderName
      // 
      this.columnHeaderName.Text = "Item name";
      this.columnHeaderName.Width = 101;
      // 
      // columnHeaderCateg
      // 
      this.columnHeaderCateg.Text = "Tags";
      this.columnHeaderCateg.Width = 115;
      // 
      // columnHeaderType
      // 
      this.columnHeaderType.Text = "Type";
      this.columnHeaderType.Width = 90;
      // 
      // cboxView
      // 
      this.cboxView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cboxView.ItemHeight = 15;
      this.cboxView.Location = new System.Drawing.Point(3, 4);
      this.cboxView.Name = "cboxView";
      this.cboxView.Size = new System.Drawing.Size(85, 23);
      this.cboxView.TabIndex = 12;
      this.cboxView.SelectedIndexChanged += new System.EventHandler(this.cboxView_SelectedIndexChanged);
      // 
      // chkLogins
      // 
      this.chkLogins.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.chkLogins.Checked = true;
      this.chkLogins.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkLogins.Location = new System.Drawing.Point(466, 238);
      this.chkLogins.Name = "chkLogins";
      this.chkLogins.Size = new System.Drawing.Size(128, 21);
      this.chkLogins.TabIndex = 7;
      this.chkLogins.Text = "Logins";
      this.chkLogins.CheckedChanged += new System.EventHandler(this.chkLogins_CheckedChanged);
      // 
      // chkTasks
      // 
      this.chkTasks.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.chkTasks.Checked = true;
      this.chkTasks.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkTasks.Location = new System.Drawing.Point(466, 261);
      this.chkTasks.Name = "chkTasks";
      this.chkTasks.Size = new System.Drawing.Size(128, 21);
      this.chkTasks.TabIndex = 8;
      this.chkTasks.Text = "Macros";
      this.chkTasks.CheckedChanged += new System.EventHandler(this.chkTasks_CheckedChanged);
      // 
      // chkSafeNotes
      // 
      this.chkSafeNotes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.chkSafeNotes.Checked = true;
      this.chkSafeNotes.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkSafeNotes.Location = new System.Drawing.Point(466, 307);
      this.chkSafeNotes.Name = "chkSafeNotes";
      this.chkSafeNotes.Size = new System.Drawing.Size(128, 21);
      this.chkSafeNotes.TabIndex = 10;
      this.chkSafeNotes.Text = "Safe notes";
      this.chkSafeNotes.CheckedChanged += new System.EventHandler(this.chkSafeNotes_CheckedChanged);
      // 
      // chkBookmarks
      // 
      this.chkBookmarks.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.chkBookmarks.Checked = true;
      this.chkBookmarks.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkBookmarks.Location = new System.Drawing.Point(466, 284);
      this.chkBookmarks.Name = "chkBookmarks";
      this.chkBookmarks.Size = new System.Drawing.Size(128, 21);
      this.chkBookmarks.TabIndex = 9;
      this.chkBookmarks.Text = "Bookmarks";
      this.chkBookmarks.CheckedChanged += new System.EventHandler(this.chkBookmarks_CheckedChanged);
      // 
      // btnRemoveTagFromItem
      // 
      this.btnRemoveTagFromItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnRemoveTagFromItem.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnRemoveTagFromItem.Location = new System.Drawing.Point(466, 166);
      this.btnRemoveTagFromItem.Name = "btnRemoveTagFromItem";
      this.btnRemoveTagFromItem.Size = new System.Drawing.Size(128, 24);
      this.btnRemoveTagFromItem.TabIndex = 5;
      this.btnRemoveTagFromItem.Text = "Remove item tag";
      this.btnRemoveTagFromItem.Click += new System.EventHandler(this.btnRemoveTagFromItem_Click);
      // 
      // btnShortcut
      // 
      this.btnShortcut.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnShortcut.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnShortcut.Location = new System.Drawing.Point(466, 135);
      this.btnShortcut.Name = "btnShortcut";
      this.btnShortcut.Size = new System.Drawing.Size(128, 24);
      this.btnShortcut.TabIndex = 4;
      this.btnShortcut.Text = "Add tag shortcut";
      this.btnShortcut.Click += new System.EventHandler(this.btnShortcut_Click);
      // 
      // label2
      // 
      this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.label2.AutoSize = true;
      this.label2.ForeColor = System.Drawing.SystemColors.ButtonShadow;
      this.label2.Location = new System.Drawing.Point(454, 214);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(90, 15);
      this.label2.TabIndex = 6;
      this.label2.Text = "Filter entities by";
      // 
      // label4
      // 
      this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.label4.AutoSize = true;
      this.label4.ForeColor = System.Drawing.SystemColors.ButtonShadow;
      this.label4.Location = new System.Drawing.Point(454, 16);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(32, 15);
      this.label4.TabIndex = 0;
      this.label4.Text = "Tags";
      // 
      // label1
      // 
      this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.label1.ForeColor = System.Drawing.SystemColors.ButtonShadow;
      this.label1.Location = new System.Drawing.Point(0, 423);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(624, 65);
      this.label1.TabIndex = 11;
      this.label1.Text = "Tip:  You can change the item tag by dragging the item to the desired tag.  Press " +
          "CTRL while dragging if you want to assign a new tag and keep the existing tag too" +
          ".";
      this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // splitContainer1
      // 
      this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.splitContainer1.Location = new System.Drawing.Point(3, 42);
      this.splitContainer1.Name = "splitContainer1";
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.Controls.Add(this.listViewCategories);
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add(this.listViewObjects);
      this.splitContainer1.Size = new System.Drawing.Size(445, 378);
      this.splitContainer1.SplitterDistance = 146;
      this.splitContainer1.TabIndex = 13;
      // 
      // LinkCategories
      // 
      this.Controls.Add(this.splitContainer1);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.chkLogins);
      this.Controls.Add(this.chkBookmarks);
      this.Controls.Add(this.chkSafeNotes);
      this.Controls.Add(this.chkTasks);
      this.Controls.Add(this.btnShortcut);
      this.Controls.Add(this.btnRemoveTagFromItem);
      this.Controls.Add(this.cboxView);
      this.Controls.Add(this.btnDelete);
      this.Controls.Add(this.btnEdit);
      this.Controls.Add(this.btnAdd);
      this.Controls.Add(this.label1);
      this.Name = "LinkCategories";
      this.Size = new System.Drawing.Size(624, 488);
      this.Load += new System.EventHandler(this.LinkCategories_Load);
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel2.ResumeLayout(false);
      this.splitContainer1.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    #region Private Functions
    /// <summary>
    /// Must run before InitListViewCategories, which attaches the first sorter, and before the load
    /// handler attaches the second one to the item list.
    /// </summary>
    private void InitColumnSorter() {
      m_lvwColumnSorter = new ListViewColumnSorter();
      m_lvwColumnSorter.Order = SortOrder.Ascending;
      m_lvwColumnSorter.SortColumn = 0;

      m_lvwColumnSorter1 = new ListViewColumnSorter();
      m_lvwColumnSorter1.Order = SortOrder.Ascending;
      m_lvwColumnSorter1.SortColumn = 0;
    }

    private void SetIconFolder() {
      m_szIconFolder = WRTools.GetIconFolder();
    }

    /// <summary>
    /// Rebuilds the tag list from GetCategories. Each row becomes an item whose Tag is a
    /// CategoryInfo holding the ID, name and icon path, and the rest of the control reads that
    /// object rather than the row text. A fresh ImageList replaces the previous one. A null data
    /// set returns early and leaves the list empty.
    /// </summary>
    private void InitListViewCategories() {
      listViewCategories.Items.Clear();

      using (DataSetCategoriesCount dsCategories = DBStaticMbr.dbinterface.GetCategories()) {
        if (dsCategories == null) {
          return;
        }

        //Create and set up the image list
        ImageList myImageList = new ImageList();
        myImageList.ColorDepth = ColorDepth.Depth32Bit;
        //Create category items
        foreach (DataSetCategoriesCount.CategoriesRow CategoryRow in dsCategories.Categories.Rows) {
          if (CategoryRow == null) {
            continue;
          }


          ListViewItem item = new ListViewItem();

          //See if item has an icon
          string szIconPath = String.Empty;
          // A null icon name leaves szIconPath empty. The item then gets an image only if
          // AddToImageList reports success for that path.
          if (!CategoryRow.IsIconNameNull()) {
            szIconPath = WRTools.GetIconPath(m_szIconFolder, CategoryRow.IconName);
          }

          //Get List view picture, if exists
          if (WRTools.AddToImageList(myImageList, szIconPath)) {
            // A successful add appends the image, so its index is the last one: after three icons
            // have been added, the newest sits at index 2. On failure, -1 means no image.
            item.ImageIndex = myImageList.Images.Count - 1;
          }
          else {
            item.ImageIndex = -1;
          }

          //Set item data
          string szCategoryName = (CategoryRow.IsCategoryNameNull()) ? String.Empty : CategoryRow.CategoryName;
          item.Text = szCategoryName;
          listViewCategories.Items.Add(item);
          // The CategoryInfo supplies the ID for database calls and the icon path for shortcut
          // creation.
          listViewCategories.Items[listViewCategories.Items.Count - 1].Tag = new CategoryInfo(CategoryRow.CategoryID, szCategoryName, szIconPath);
        }

        //Store the listview image list
        listViewCategories.SmallImageList = myImageList;
        listViewCategories.LargeImageList = myImageList;
      }

      //Sorting
      listViewCategories.ListViewItemSorter = this.m_lvwColumnSorter;
      if (listViewCategories.SelectedItems.Count > 0) {
        listViewCategories.SelectedItems[0].EnsureVisible();
      }
    }

    /// <summary>
    /// Enables buttons from the current selections. Editing and deleting need a selected tag,
    /// removing a tag from items needs selected items, and a shortcut needs a selected tag with at
    /// least one item shown. It runs after selection changes in either list and after a tag is
    /// deleted.
    /// </summary>
    private void ShowControls() {
      btnDelete.Enabled = (listViewCategories.SelectedItems.Count > 0);
      btnEdit.Enabled = (listViewCategories.SelectedItems.Count > 0);
      btnRemoveTagFromItem.Enabled = (listViewObjects.SelectedItems.Count > 0);
      btnShortcut.Enabled = (listViewCategories.SelectedItems.Count > 0) && (listViewObjects.Items.Count > 0);
    }

    /// <summary>
    /// Appends the tag's logins to the right list without clearing it, so callers clear first when
    /// they want a fresh view. Each row is treated as one login paired with one of its tag names.
    /// Consecutive rows with the same ObjectID are folded into one item, and their tag names are
    /// joined with ", ". For rows (5, Work), (5, Home), (7, null), item 5 gets "Work, Home" and
    /// item 7 gets an empty Tags column. Rows for one login must be adjacent, or that login appears
    /// twice.
    /// </summary>
    private void AddAllLoginsInCategory(int nCategID) {
      // Resets only the sort column; the current order is kept.
      m_lvwColumnSorter1.SortColumn = 0;
      using (DataSetObjects dsLogins = DBStaticMbr.dbinterface.GetLogins1(nCategID)) {
        if (dsLogins == null) {
          return;
        }
        //Create login items
        int nObjectID = -1;
        string szCategories = String.Empty;
        ListViewItem item = null;
        foreach (DataSetObjects.ObjectsRow LoginRow in dsLogins.Objects.Rows) {
          // Same ID as the item being built: only this row's tag name is added. A null name adds
          // nothing.
          if (nObjectID == LoginRow.ObjectID) {
            //Same login object
            if (!LoginRow.IsCategoryNameNull()) {
              if (szCategories.Length > 0) {
                szCategories += ", ";
              }
              szCategories += LoginRow.CategoryName;
            }
          }
          else {
            // A new ID closes the open item by adding its Tags and Type sub-items. The -1 start
            // value means no item is open yet.
            if (nObjectID > -1) {
              //Add the previous item
              item.SubItems.Add(szCategories);
              item.SubItems.Add(LOGINDESC);
            }

            // The item Tag is a DropInfo holding the ID and type. The drag, double-click, filter
            // and removal code all read it.
            item = listViewObjects.Items.Add(((LoginRow.IsObjectNameNull()) ? String.Empty : LoginRow.ObjectName));
            item.Tag = new DropInfo(LoginRow.ObjectID, ITEM_TYPE.LOGIN);
            szCategories = ((LoginRow.IsCategoryNameNull()) ? String.Empty : LoginRow.CategoryName);
            nObjectID = LoginRow.ObjectID;
          }
        }

        // The loop closes an item only when the next one starts, so the last item is finished
        // here. With no rows, nObjectID stays -1 and nothing is added.
        if (nObjectID > -1) {
          //Add the last one
          item.SubItems.Add(szCategories);
          item.SubItems.Add(LOGINDESC);
        }
      }
    }

    /// <summary>
    /// Same grouping as AddAllLoginsInCategory, using macros from GetTasks1, typed ITEM_TYPE.TASK
    /// and shown with TASKDESC.
    /// </summary>
    private void AddAllTasksInCategory(int nCategID) {
      m_lvwColumnSorter1.SortColumn = 0;
      using (DataSetObjects dsTasks = DBStaticMbr.dbinterface.GetTasks1(nCategID)) {
        if (dsTasks == null) {
          return;
        }
        //Create task items
        int nObjectID = -1;
        string szCategories = String.Empty;
        ListViewItem item = null;
        foreach (DataSetObjects.ObjectsRow TasksRow in dsTasks.Objects.Rows) {
          if (nObjectID == TasksRow.ObjectID) {
            //Same task object
            if (!TasksRow.IsCategoryNameNull()) {
              if (szCategories.Length > 0) {
                szCategories += ", ";
              }
              szCategories += TasksRow.CategoryName;
            }
          }
          else {
            if (nObjectID > -1) {
              //Add the previous item
              item.SubItems.Add(szCategories);
              item.SubItems.Add(TASKDESC);
            }

            item = listViewObjects.Items.Add(((TasksRow.IsObjectNameNull()) ? String.Empty : TasksRow.ObjectName));
            item.Tag = new DropInfo(TasksRow.ObjectID, ITEM_TYPE.TASK);
            szCategories = ((TasksRow.IsCategoryNameNull()) ? String.Empty : TasksRow.CategoryName);
            nObjectID = TasksRow.ObjectID;
          }
        }

        if (nObjectID > -1) {
          //Add the last one
          item.SubItems.Add(szCategories);
          item.SubItems.Add(TASKDESC);
        }
      }
    }

    /// <summary>
    /// Same grouping as AddAllLoginsInCategory, using bookmarks from GetBookmarks1, typed
    /// ITEM_TYPE.BOOKMARK.
    /// </summary>
    private void AddAllBookmarksInCategory(int nCategID) {
      m_lvwColumnSorter1.SortColumn = 0;
      using (DataSetObjects dsBookmarks = DBStaticMbr.dbinterface.GetBookmarks1(nCategID)) {
        if (dsBookmarks == null) {
          return;
        }
        //Create bookmark items
        int nObjectID = -1;
        string szCategories = String.Empty;
        ListViewItem item = null;
        foreach (DataSetObjects.ObjectsRow BookmarksRow in dsBookmarks.Objects.Rows) {
          if (nObjectID == BookmarksRow.ObjectID) {
            //Same bookmark object
            if (!BookmarksRow.IsCategoryNameNull()) {
              if (szCategories.Length > 0) {
                szCategories += ", ";
              }
              szCategories += BookmarksRow.CategoryName;
            }
          }
          else {
            if (nObjectID > -1) {
              //Add the previous item
              item.SubItems.Add(szCategories);
              item.SubItems.Add(BOOKMARKDESC);
            }

            item = listViewObjects.Items.Add(((BookmarksRow.IsObjectNameNull()) ? String.Empty : BookmarksRow.ObjectName));
            item.Tag = new DropInfo(BookmarksRow.ObjectID, ITEM_TYPE.BOOKMARK);
            szCategories = ((BookmarksRow.IsCategoryNameNull()) ? String.Empty : BookmarksRow.CategoryName);
            nObjectID = BookmarksRow.ObjectID;
          }
        }

        if (nObjectID > -1) {
          //Add the last one
          item.SubItems.Add(szCategories);
          item.SubItems.Add(BOOKMARKDESC);
        }
      }
    }

    /// <summary>
    /// Same grouping as AddAllLoginsInCategory, using safe notes from GetSafeNotes1, typed
    /// ITEM_TYPE.SAFENOTE.
    /// </summary>
    private void AddAllSafeNotesInCategory(int nCategID) {
      m_lvwColumnSorter1.SortColumn = 0;
      using (DataSetObjects dsNotes = DBStaticMbr.dbinterface.GetSafeNotes1(nCategID)) {
        if (dsNotes == null) {
          return;
        }
        //Create safe note items
        int nObjectID = -1;
        string szCategories = String.Empty;
        ListViewItem item = null;
        foreach (DataSetObjects.ObjectsRow NotesRow in dsNotes.Objects.Rows) {
          if (nObjectID == NotesRow.ObjectID) {
            //Same safe note object
            if (!NotesRow.IsCategoryNameNull()) {
              if (szCategories.Length > 0) {
                szCategories += ", ";
              }
              szCategories += NotesRow.CategoryName;
            }
          }
          else {
            if (nObjectID > -1) {
              //Add the previous item
              item.SubItems.Add(szCategories);
              item.SubItems.Add(NOTEDESC);
            }

            item = listViewObjects.Items.Add(((NotesRow.IsObjectNameNull()) ? String.Empty : NotesRow.ObjectName));
            item.Tag = new DropInfo(NotesRow.ObjectID, ITEM_TYPE.SAFENOTE);
            szCategories = ((NotesRow.IsCategoryNameNull()) ? String.Empty : NotesRow.CategoryName);
            nObjectID = NotesRow.ObjectID;
          }
        }

        if (nObjectID > -1) {
          //Add the last one
          item.SubItems.Add(szCategories);
          item.SubItems.Add(NOTEDESC);
        }
      }
    }
    #endregion

    #region Private Events
    /// <summary>
    /// Order matters. The icon folder is read before tags are built with icon paths, and the
    /// sorters are created before InitListViewCategories attaches the tag sorter. Setting
    /// SelectedIndex to 0 raises cboxView_SelectedIndexChanged, which sets the tag list to Details
    /// view. Each shortcut menu item stores its location enum as an int, which
    /// ShortcutMenuItem_OnClick casts back.
    /// </summary>
    private void LinkCategories_Load(object sender, System.EventArgs e) {
      SetIconFolder();

      InitColumnSorter();
      InitListViewCategories();

      // Runs with nothing selected, so all four buttons it controls start disabled.
      ShowControls();
      listViewObjects.ListViewItemSorter = this.m_lvwColumnSorter1;

      //Populate the view dropdown
      cboxView.Items.Add(new CView("Details", System.Windows.Forms.View.Details));
      cboxView.Items.Add(new CView("Icon", System.Windows.Forms.View.LargeIcon));
      cboxView.Items.Add(new CView("List", System.Windows.Forms.View.List));
      cboxView.SelectedIndex = 0;

      //Shortcut locations
      contextMenuShortcuts.MenuItems.Add(new DataMenuItem((int)ShortcutTools.E_SHORTCUT_LOCATION.E_LOCATION_FAVORITES, "Favorites", new EventHandler(this.ShortcutMenuItem_OnClick)));
      contextMenuShortcuts.MenuItems.Add(new DataMenuItem((int)ShortcutTools.E_SHORTCUT_LOCATION.E_LOCATION_LINKS, "Links", new EventHandler(this.ShortcutMenuItem_OnClick)));
      contextMenuShortcuts.MenuItems.Add(new DataMenuItem((int)ShortcutTools.E_SHORTCUT_LOCATION.E_LOCATION_DESKTOP, "Desktop", new EventHandler(this.ShortcutMenuItem_OnClick)));
      contextMenuShortcuts.MenuItems.Add(new DataMenuItem((int)ShortcutTools.E_SHORTCUT_LOCATION.E_LOCATION_QUICK_LAUNCH, "Quick Launch", new EventHandler(this.ShortcutMenuItem_OnClick)));
    }

    private void btnShortcut_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
      contextMenuShortcuts.Show(btnShortcut, new Point(0, this.btnShortcut.Height));
    }

    /// <summary>
    /// The chosen view applies only to the tag list; the item list stays in Details view.
    /// </summary>
    private void cboxView_SelectedIndexChanged(object sender, EventArgs e) {
      listViewCategories.View = ((CView)cboxView.SelectedItem).Type;
    }

    /// <summary>
    /// Reloads the right list for the newly selected tag. It returns at once during a drag, because
    /// drag-over selects whichever tag is under the mouse, and a reload then would replace the rows
    /// being dragged. With no selection it only sets m_nSelectedCategory to -1 and leaves the
    /// previous items shown.
    /// </summary>
    private void listViewCategories_SelectedIndexChanged(object sender, System.EventArgs e) {
      if (m_fDragState) {
        return;
      }

      if (listViewCategories.SelectedItems.Count > 0) {
        m_nSelectedCategory = listViewCategories.SelectedIndices[0];
        listViewObjects.Items.Clear();

        //Show the items of the selected tag, filtered by type
        int nCategID = ((CategoryInfo)listViewCategories.Items[m_nSelectedCategory].Tag).CategoryID;
        // Only checked types are loaded, in this order: logins, macros, safe notes, bookmarks.
        if (chkLogins.Checked) {
          AddAllLoginsInCategory(nCategID);
        }
        if (chkTasks.Checked) {
          AddAllTasksInCategory(nCategID);
        }
        if (chkSafeNotes.Checked) {
          AddAllSafeNotesInCategory(nCategID);
        }
        if (chkBookmarks.Checked) {
          AddAllBookmarksInCategory(nCategID);
        }
      }
      else {
        m_nSelectedCategory = -1;
      }

      ShowControls();
    }

    private void listViewCategories_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e) {
      // Determine if clicked column is already the column that is being 
      // sorted.
      if (e.Column == this.m_lvwColumnSorter.SortColumn) {
        // Reverse the current sort direction for this column.
        if (this.m_lvwColumnSorter.Order == SortOrder.Ascending) {
          this.m_lvwColumnSorter.Order = SortOrder.Descending;
        }
        else {
          this.m_lvwColumnSorter.Order = SortOrder.Ascending;
        }
      }
      else {
        // Set the column number that is to be sorted; default to ascending.
        this.m_lvwColumnSorter.SortColumn = e.Column;
        this.m_lvwColumnSorter.Order = SortOrder.Ascending;
      }

      // Perform the sort with these new sort options.
      this.listViewCategories.Sort();
      // The shown tag stays selected but may have moved to another index.
      if (m_nSelectedCategory > -1 && listViewCategories.SelectedIndices.Count > 0) {
        m_nSelectedCategory = listViewCategories.SelectedIndices[0];
      }
    }

    /// <summary>
    /// Opens the edit dialog for the first selected item, chosen by its DropInfo type. Unlike
    /// EditSelectedTag, it passes no callback.
    /// </summary>
    private void listViewObjects_DoubleClick(object sender, System.EventArgs e) {
      if (listViewObjects.SelectedItems.Count == 0) {
        return;
      }

      int nItemID = ((DropInfo)listViewObjects.SelectedItems[0].Tag).ItemID;
      switch (((DropInfo)listViewObjects.SelectedItems[0].Tag).Type) {
        case ITEM_TYPE.LOGIN:
          EditDlgMgr.ShowEditDialog(EDIT_DLG_TYPE.DLG_LOGINS, nItemID, null);
          break;
        case ITEM_TYPE.TASK:
          EditDlgMgr.ShowEditDialog(EDIT_DLG_TYPE.DLG_TASKS, nItemID, null);
          break;
        case ITEM_TYPE.BOOKMARK:
          EditDlgMgr.ShowEditDialog(EDIT_DLG_TYPE.DLG_BOOKMARKS, nItemID, null);
          break;
        case ITEM_TYPE.SAFENOTE:
          EditDlgMgr.ShowEditDialog(EDIT_DLG_TYPE.DLG_SAFENOTES, nItemID, null);
          break;
      }
    }

    /// <summary>
    /// Same flip-or-reset rule as the tag list, applied to the item list's own sorter. For example,
    /// with Tags sorted ascending, clicking Type switches to column 2, ascending; clicking Type
    /// again makes it descending.
    /// </summary>
    private void listViewObjects_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e) {
      // Determine if clicked column is already the column that is being 
      // sorted.
      if (e.Column == this.m_lvwColumnSorter1.SortColumn) {
        // Reverse the current sort direction for this column.
        if (this.m_lvwColumnSorter1.Order == SortOrder.Ascending) {
          this.m_lvwColumnSorter1.Order = SortOrder.Descending;
        }
        else {
          this.m_lvwColumnSorter1.Order = SortOrder.Ascending;
        }
      }
      else {
        // Set the column number that is to be sorted; default to ascending.
        this.m_lvwColumnSorter1.SortColumn = e.Column;
        this.m_lvwColumnSorter1.Order = SortOrder.Ascending;
      }

      // Perform the sort with these new sort options.
      this.listViewObjects.Sort();
    }

    /// <summary>
    /// Checking the box appends that type's items for the shown tag to the list as it stands.
    /// Unchecking removes only rows of that type, so the other types' rows stay.
    /// </summary>
    private void chkLogins_CheckedChanged(object sender, System.EventArgs e) {
      if (chkLogins.Checked) {
        if (m_nSelectedCategory > -1) {
          AddAllLoginsInCategory(((CategoryInfo)listViewCategories.Items[m_nSelectedCategory].Tag).CategoryID);
        }
        return;
      }

      // The loop runs from the end so that each RemoveAt does not shift rows not yet visited.
      for (int nItem = listViewObjects.Items.Count - 1; nItem >= 0; nItem--) {
        if (((DropInfo)listViewObjects.Items[nItem].Tag).Type == ITEM_TYPE.LOGIN) {
          listViewObjects.Items.RemoveAt(nItem);
        }
      }
    }

    /// <summary>
    /// Same as chkLogins_CheckedChanged, for macros.
    /// </summary>
    private void chkTasks_CheckedChanged(object sender, System.EventArgs e) {
      if (chkTasks.Checked) {
        if (m_nSelectedCategory > -1) {
          AddAllTasksInCategory(((CategoryInfo)listViewCategories.Items[m_nSelectedCategory].Tag).CategoryID);
        }
        return;
      }

      for (int nItem = listViewObjects.Items.Count - 1; nItem >= 0; nItem--) {
        if (((DropInfo)listViewObjects.Items[nItem].Tag).Type == ITEM_TYPE.TASK) {
          listViewObjects.Items.RemoveAt(nItem);
        }
      }
    }

    /// <summary>
    /// Same as chkLogins_CheckedChanged, for bookmarks.
    /// </summary>
    private void chkBookmarks_CheckedChanged(object sender, System.EventArgs e) {
      if (chkBookmarks.Checked) {
        if (m_nSelectedCategory > -1) {
          AddAllBookmarksInCategory(((CategoryInfo)listViewCategories.Items[m_nSelectedCategory].Tag).CategoryID);
        }
        return;
      }

      for (int nItem = listViewObjects.Items.Count - 1; nItem >= 0; nItem--) {
        if (((DropInfo)listViewObjects.Items[nItem].Tag).Type == ITEM_TYPE.BOOKMARK) {
          listViewObjects.Items.RemoveAt(nItem);
        }
      }
    }

    /// <summary>
    /// Same as chkLogins_CheckedChanged, for safe notes.
    /// </summary>
    private void chkSafeNotes_CheckedChanged(object sender, System.EventArgs e) {
      if (chkSafeNotes.Checked) {
        if (m_nSelectedCategory > -1) {
          AddAllSafeNotesInCategory(((CategoryInfo)listViewCategories.Items[m_nSelectedCategory].Tag).CategoryID);
        }
        return;
      }

      for (int nItem = listViewObjects.Items.Count - 1; nItem >= 0; nItem--) {
        if (((DropInfo)listViewObjects.Items[nItem].Tag).Type == ITEM_TYPE.SAFENOTE) {
          listViewObjects.Items.RemoveAt(nItem);
        }
      }
    }

    /// <summary>
    /// Starts a drag once the left button is held and the pointer leaves the box set on mouse down.
    /// DoDragDrop blocks until the drop ends, and the tag list's DragOver and DragDrop handlers run
    /// in the meantime. The effect they leave is what DoDragDrop returns here.
    /// </summary>
    private void listViewObjects_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
      if ((e.Button & MouseButtons.Left) != MouseButtons.Left) {
        return;
      }

      // An empty box means the press was not on a row or the button was released, so no drag
      // starts.
      if (dragBoxFromMouseDown != Rectangle.Empty &&
            !dragBoxFromMouseDown.Contains(e.X, e.Y)) {
        // m_item is cleared after each drag, so further moves while the button is still held do
        // not start a second drag.
        if (m_item == null) {
          return;
        }

        //Add all selected items to arraylist and pass it on
        ArrayList myList = new ArrayList();
        // Pressing on a selected row drags the whole selection. Pressing on an unselected row
        // drags only that row and makes it the sole selection, so the later removal of selected
        // rows after a Move hits exactly the dragged rows.
        if (m_item.Selected) {
          foreach (ListViewItem item in listViewObjects.SelectedItems) {
            // A new DropInfo built from each row's Tag goes into the list carried by the drag
            // data.
            myList.Add(new DropInfo((DropInfo)item.Tag));
          }
        }
        else {
          //Only add this item
          listViewObjects.SelectedItems.Clear();
          m_item.Selected = true;
          myList.Add(new DropInfo((DropInfo)m_item.Tag));
        }

        // Start the DragDrop
        DragDropEffects dropEffect = DoDragDrop(myList, DragDropEffects.All);
        // If the DragDrop returned effect is Move, we remove items, once the mouse event is over:
        // Mono's ListView still reads the dragged row after this handler returns.
        if (dropEffect == DragDropEffects.Move) {
          BeginInvoke((MethodInvoker)delegate {
            for (int nItem = listViewObjects.Items.Count - 1; nItem >= 0; nItem--) {
              if (listViewObjects.Items[nItem].Selected) {
                listViewObjects.Items.RemoveAt(nItem);
              }
            }
          });
        }

        //Disable dragging
        m_item = null;

        //Restore label selection as it has been destroyed by the dragging
        if ((m_nSelectedCategory > -1) && (m_nSelectedCategory < listViewCategories.Items.Count)) {
          // Drag-over moved the tag selection to whatever was under the pointer. Reselecting the
          // tag whose items are shown brings the highlight back in step with m_nSelectedCategory.
          // The bounds check skips an index that no longer fits the list.
          listViewCategories.Items[m_nSelectedCategory].Selected = true;
        }

        // Cleared only after the reselect above, so that reselect still hits the early return in
        // listViewCategories_SelectedIndexChanged and does not reload the right list.
        m_fDragState = false;
      }
    }

    private void listViewCategories_DragOver(object sender, System.Windows.Forms.DragEventArgs e) {
      // Only item lists dragged from this page are taken, as in the drop handler. Anything else
      // leaves the flag below unset, since only this page's drag clears it again.
      if (!e.Data.GetDataPresent(typeof(ArrayList))) {
        e.Effect = DragDropEffects.None;
        return;
      }

      // Set on every accepted drag-over, and cleared only when this control's own drag finishes.
      m_fDragState = true;

      Point clientPoint = listViewCategories.PointToClient(new Point(e.X, e.Y));
      ListViewItem itemAtMouse = listViewCategories.GetItemAt(clientPoint.X, clientPoint.Y);
      if (itemAtMouse != null) {
        //Select item on drag over (some bug, can't draw without this)
        listViewCategories.SelectedItems.Clear();
        itemAtMouse.Selected = true;
      }

      // KeyState must match exactly. Left button alone gives Move and left button plus Ctrl gives
      // Copy. Any other combination, such as with Shift, refuses the drop. Mono's X11 drag and drop
      // gives KeyState 0: the drag was started with the left button, and Ctrl is read here then.
      int nKeyState = e.KeyState;
      // For example, KeyState 0 with Ctrl held becomes LEFT_MOUSE | CTRL, which gives Copy;
      // without Ctrl it becomes LEFT_MOUSE, which gives Move.
      if (nKeyState == 0) {
        nKeyState = (int)KEYSTATE.LEFT_MOUSE | ((Control.ModifierKeys & Keys.Control) != 0 ? (int)KEYSTATE.CTRL : 0);
      }
      // LEFT_MOUSE alone is 1 and gives Move; LEFT_MOUSE | CTRL is 9 and gives Copy. Any other bit
      // pattern falls to the default case.
      switch (nKeyState) {
        case (int)KEYSTATE.LEFT_MOUSE:
          e.Effect = DragDropEffects.Move;
          break;
        case (int)KEYSTATE.LEFT_MOUSE | (int)KEYSTATE.CTRL:
          e.Effect = DragDropEffects.Copy;
          break;
        default:
          e.Effect = DragDropEffects.None;
          break;
      }
    }

    /// <summary>
    /// Records the row under the cursor and a box the size of the system drag size, centred on the
    /// press point. listViewObjects_MouseMove starts a drag only once the pointer leaves that box.
    /// </summary>
    private void listViewObjects_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
      // Get the dragged item
      m_item = listViewObjects.GetItemAt(e.X, e.Y);

      // Remember the point where the mouse down occurred. 
      // The DragSize indicates the size that the mouse can move 
      // before a drag event should be started.                
      Size dragSize = SystemInformation.DragSize;

      // Create a rectangle using the DragSize, with the mouse position being
      // at the center of the rectangle.
      if (m_item != null) {
        // For example, a 4 by 4 drag size and a press at (100, 50) give a box at (98, 48) of size
        // 4 by 4. A move to (103, 50) lies outside it and starts the drag.
        dragBoxFromMouseDown = new Rectangle(new Point(e.X - (dragSize.Width / 2),
                                                       e.Y - (dragSize.Height / 2)), dragSize);
      }
      else {
        // A press on empty space clears the box, so no drag begins.
        dragBoxFromMouseDown = Rectangle.Empty;
      }
    }

    private void listViewObjects_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
      //Reset the drag box
      dragBoxFromMouseDown = Rectangle.Empty;
    }

    /// <summary>
    /// Ctrl+A arrives as character 1, which selects every row. Setting Handled stops further
    /// processing of the key.
    /// </summary>
    private void listViewObjects_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) {
      int CTRL_A = 1;

      if (e.KeyChar != CTRL_A) {
        return;
      }

      foreach (ListViewItem item in listViewObjects.Items) {
        item.Selected = true;
      }

      e.Handled = true;
    }

    /// <summary>
    /// Applies a drop to the database. Each dragged item is tagged with the tag under the pointer
    /// and, for a Move, untagged from the tag whose items are shown. All changes share one
    /// transaction, which is committed only if every item succeeds.
    /// </summary>
    private void listViewCategories_DragDrop(object sender, System.Windows.Forms.DragEventArgs e) {
      //Drag S1:  accept only dragged item lists
      if (!e.Data.GetDataPresent(typeof(ArrayList))) {
        return;
      }

      ArrayList myList = (ArrayList)e.Data.GetData(typeof(ArrayList));

      //Drag S2:  check if drag&drop is possible
      if ((e.Effect != DragDropEffects.Copy) && (e.Effect != DragDropEffects.Move)) {
        return;
      }

      Point clientPoint = listViewCategories.PointToClient(new Point(e.X, e.Y));
      ListViewItem itemAtMouse = listViewCategories.GetItemAt(clientPoint.X, clientPoint.Y);

      //Drag S3:  search for category drop in the category control; the items shown must still
      //          have their tag selected
      if (itemAtMouse == null || m_nSelectedCategory == -1) {
        // The drop is refused when no tag is under the pointer or no tag is shown.
        // m_nSelectedCategory still names the source tag, because the selection handler ignored
        // drag-over changes.
        e.Effect = DragDropEffects.None;
        return;
      }

      //Drag S5:  get the current category the logins are in
      ListViewItem currentCategory = listViewCategories.Items[m_nSelectedCategory];

      //Drag S4:  make sure that source and dest categories are different
      if (((CategoryInfo)currentCategory.Tag).CategoryID == ((CategoryInfo)itemAtMouse.Tag).CategoryID) {
        // Dropping back onto the shown tag changes nothing. Setting None also makes DoDragDrop
        // return None, so the source rows are not removed.
        e.Effect = DragDropEffects.None;
        return;
      }

      bool fResult = true;
      // The transaction is stored in a static member and passed to every database call below.
      DBStaticMbr.transaction = DBStaticMbr.dbinterface.ConnectionStorage.BeginTransaction();

      //Everything's fine, do the work now
      for (int nItem = 0; nItem < myList.Count; nItem++) {
        // Entries in the dragged list that are not DropInfo are skipped.
        if (myList[nItem] is DropInfo) {
          switch (((DropInfo)myList[nItem]).Type) {
            case ITEM_TYPE.LOGIN:
              // A Move first removes the item from the source tag. The add to the target runs only
              // if that worked and the item is not already in the target. For example,
              // Ctrl-dragging an item tagged Work onto Home keeps Work and adds Home; if the item
              // already has Home, nothing changes for it.
              if (e.Effect == DragDropEffects.Move) {
                //Remove from the current category
                fResult = DBStaticMbr.dbinterface.RemoveLoginFromCategory(DBStaticMbr.transaction, ((CategoryInfo)currentCategory.Tag).CategoryID, ((DropInfo)myList[nItem]).ItemID);
              }

              if (fResult && !DBStaticMbr.dbinterface.IsLoginInCategory(DBStaticMbr.transaction, ((CategoryInfo)itemAtMouse.Tag).CategoryID, ((DropInfo)myList[nItem]).ItemID)) {
                fResult = DBStaticMbr.dbinterface.AddLoginToCategory(DBStaticMbr.transaction, ((DropInfo)myList[nItem]).ItemID, ((CategoryInfo)itemAtMouse.Tag).CategoryID);
              }
              break;
            case ITEM_TYPE.TASK:
            // Bookmarks use the task calls for tag membership.
            case ITEM_TYPE.BOOKMARK:
              if (e.Effect == DragDropEffects.Move) {
                //Remove from the current category
                fResult = DBStaticMbr.dbinterface.RemoveTaskFromCategory(DBStaticMbr.transaction, ((CategoryInfo)currentCategory.Tag).CategoryID, ((DropInfo)myList[nItem]).ItemID);
              }

              if (fResult && !DBStaticMbr.dbinterface.IsTaskInCategory(DBStaticMbr.transaction, ((CategoryInfo)itemAtMouse.Tag).CategoryID, ((DropInfo)myList[nItem]).ItemID)) {
                fResult = DBStaticMbr.dbinterface.AddTaskToCategory(DBStaticMbr.transaction, ((DropInfo)myList[nItem]).ItemID, ((CategoryInfo)itemAtMouse.Tag).CategoryID);
              }
              break;
            case ITEM_TYPE.SAFENOTE:
              if (e.Effect == DragDropEffects.Move) {
                //Remove from the current category
                fResult = DBStaticMbr.dbinterface.RemoveSafeNoteFromCategory(DBStaticMbr.transaction, ((CategoryInfo)currentCategory.Tag).CategoryID, ((DropInfo)myList[nItem]).ItemID);
              }

              if (fResult && !DBStaticMbr.dbinterface.IsSafeNoteInCategory(DBStaticMbr.transaction, ((CategoryInfo)itemAtMouse.Tag).CategoryID, ((DropInfo)myList[nItem]).ItemID)) {
                fResult = DBStaticMbr.dbinterface.AddSafeNoteToCategory(DBStaticMbr.transaction, ((DropInfo)myList[nItem]).ItemID, ((CategoryInfo)itemAtMouse.Tag).CategoryID);
              }
              break;
          }

          // The first failure rolls back and ends the loop. Effect None makes DoDragDrop return
          // None, so the dragged rows stay listed.
          if (!fResult) {
            e.Effect = DragDropEffects.None;
            DBStaticMbr.transaction.Rollback();
            break;
          }
        }
      }

      // fResult stays false after a rollback, so the commit runs only when all items succeeded, or
      // when the list held nothing to apply.
      if (fResult) {
        DBStaticMbr.transaction.Commit();
      }
    }

    private void listViewObjects_SelectedIndexChanged(object sender, System.EventArgs e) {
      ShowControls();
    }

    /// <summary>
    /// Creates a shortcut for the selected tag at the location stored in the clicked menu item's
    /// ItemData, using the tag's ID, shown text and icon path. The result is reported in a dialog.
    /// </summary>
    private void ShortcutMenuItem_OnClick(object sender, System.EventArgs e) {
      DataMenuItem menuItem = (DataMenuItem)sender;
      if (menuItem == null) {
        return;
      }

      if (listViewCategories.SelectedIndices.Count == 0) {
        return;
      }

      //Get the tag info
      int nTagID = ((CategoryInfo)listViewCategories.SelectedItems[0].Tag).CategoryID;
      string szTagName = listViewCategories.SelectedItems[0].Text;
      string szIconPath = ((CategoryInfo)listViewCategories.SelectedItems[0].Tag).IconPath;

      //Create the shortcut and report errors
      ShortcutTools.E_SHORTCUT_LOCATION nLocation = (ShortcutTools.E_SHORTCUT_LOCATION)menuItem.ItemData;
      string szErrorText;

      if (!ShortcutTools.ShortcutMgr.CreateCategoryShortcut(nTagID, szTagName, szIconPath, nLocation, out szErrorText)) {
        ControlPanelMessage.ShowErrorDialog(String.Format("Error creating shortcut: {0}", szErrorText));
      }
      else {
        ControlPanelMessage.ShowSuccessDialog("You should see the tag icon in the selected location.");
      }
    }

    /// <summary>
    /// Delete in the tag list takes the same path as the Delete tag button.
    /// </summary>
    private void listViewCategories_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
      if (Keys.Delete == e.KeyCode) {
        DeleteSelectedItem();
      }
    }

    /// <summary>
    /// Delete in the item list takes the same path as the Remove item tag button.
    /// </summary>
    private void listViewObjects_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
      if (Keys.Delete == e.KeyCode) {
        RemoveSelectedItemsFromCategory();
      }
    }

    /// <summary>
    /// Untags the selected items from the selected tag inside one transaction. An item whose Tags
    /// column has no comma carries only this tag. If any such item is selected, the user first
    /// picks a replacement from the other tags, and cancelling leaves everything unchanged.
    /// </summary>
    private void RemoveSelectedItemsFromCategory() {
      if (listViewCategories.SelectedIndices.Count == 0 || listViewObjects.SelectedIndices.Count == 0) {
        return;
      }

      //Removing objects will delete one or more items.  Ask the user where to relocate the items
      int nCategID = ((CategoryInfo)listViewCategories.SelectedItems[0].Tag).CategoryID;

      //Search for the item.  If the current category is the only category it's in, we need to show relocation dialog
      IEnumerator myEnum = listViewObjects.SelectedItems.GetEnumerator();
      bool fAsk = false;
      int nIndex;
      while (myEnum.MoveNext() && !fAsk) {
        // For example, "Work" gives -1, so that item has one tag and the user must be asked;
        // "Work, Home" gives 4.
        nIndex = ((ListViewItem)myEnum.Current).SubItems[1].Text.LastIndexOf(',');
        if (nIndex == -1) {
          fAsk = true;
        }
      }

      // Stays -1 when no selected item has a single tag. fOneItem below is then false for every
      // item, so -1 never reaches an add call.
      int nNewCategID = -1;
      //If relocation question needed - show it
      if (fAsk) {
        int nCurrIndex = listViewCategories.SelectedIndices[0];
        ArrayList listCategories = new ArrayList();

        //Get list of category data available and create new list to pass as parameter
        myEnum = listViewCategories.Items.GetEnumerator();
        while (myEnum.MoveNext()) {
          // The current tag is left out so it cannot be chosen as its own replacement.
          if ((ListViewItem)myEnum.Current != listViewCategories.Items[nCurrIndex]) {
            listCategories.Add((CategoryInfo)((ListViewItem)myEnum.Current).Tag);
          }
        }

        FormRelocateTasks dlgRelocate = new FormRelocateTasks(false);
        dlgRelocate.ListCategories = listCategories;
        if (dlgRelocate.ShowDialog() == DialogResult.OK) {
          nNewCategID = dlgRelocate.CategoryID;
        }
        else {
          return;
        }
      }


      DBStaticMbr.transaction = DBStaticMbr.dbinterface.ConnectionStorage.BeginTransaction();
      // Kept so a row near the old position can be selected after the removal.
      int nFirstSelected = listViewObjects.SelectedIndices[0];
      bool fResult = true;

      //Go thru all tasks, assign to new category if only one and delete the tasks
      for (int nItem = listViewObjects.SelectedIndices.Count - 1; nItem >= 0; nItem--) {
        // Walking the selection from the end means each RemoveAt leaves the lower selected indices
        // valid. A single-tag item is first added to the replacement tag and then deleted from the
        // current one.
        bool fOneItem = (listViewObjects.SelectedItems[nItem].SubItems[1].Text.LastIndexOf(',') == -1);
        object pData = listViewObjects.SelectedItems[nItem].Tag;

        //Do all database stuff
        switch (((DropInfo)pData).Type) {
          case ITEM_TYPE.LOGIN:
            if (fOneItem && !DBStaticMbr.dbinterface.AddLoginToCategory(DBStaticMbr.transaction, ((DropInfo)pData).ItemID, nNewCategID)) {
              fResult = false;
              // This break leaves only the switch; the fResult check below then ends the loop.
              break;
            }
            if (!DBStaticMbr.dbinterface.DeleteLoginFromCategory(DBStaticMbr.transaction, ((DropInfo)pData).ItemID, nCategID)) {
              fResult = false;
              break;
            }
            listViewObjects.Items.RemoveAt(listViewObjects.SelectedIndices[nItem]);
            break;
          case ITEM_TYPE.TASK:
            if (fOneItem && !DBStaticMbr.dbinterface.AddTaskToCategory(DBStaticMbr.transaction, ((DropInfo)pData).ItemID, nNewCategID)) {
              fResult = false;
              break;
            }
            if (!DBStaticMbr.dbinterface.DeleteTaskFromCategory(DBStaticMbr.transaction, ((DropInfo)pData).ItemID, nCategID)) {
              fResult = false;
              break;
            }
            listViewObjects.Items.RemoveAt(listViewObjects.SelectedIndices[nItem]);
            break;
          // Bookmarks use the task calls, as in the drop handler.
          case ITEM_TYPE.BOOKMARK:
            if (fOneItem && !DBStaticMbr.dbinterface.AddTaskToCategory(DBStaticMbr.transaction, ((DropInfo)pData).ItemID, nNewCategID)) {
              fResult = false;
              break;
            }
            if (!DBStaticMbr.dbinterface.DeleteTaskFromCategory(DBStaticMbr.transaction, ((DropInfo)pData).ItemID, nCategID)) {
              fResult = false;
              break;
            }
            listViewObjects.Items.RemoveAt(listViewObjects.SelectedIndices[nItem]);
            break;
          case ITEM_TYPE.SAFENOTE:
            if (fOneItem && !DBStaticMbr.dbinterface.AddSafeNoteToCategory(DBStaticMbr.transaction, ((DropInfo)pData).ItemID, nNewCategID)) {
              fResult = false;
              break;
            }
            if (!DBStaticMbr.dbinterface.DeleteSafeNoteFromCategory(DBStaticMbr.transaction, ((DropInfo)pData).ItemID, nCategID)) {
              fResult = false;
              break;
            }
            listViewObjects.Items.RemoveAt(listViewObjects.SelectedIndices[nItem]);
            break;
        }

        if (!fResult) {
          DBStaticMbr.transaction.Rollback();
          // Rows already taken off the list come back with the tag's items.
          listViewCategories_SelectedIndexChanged(null, EventArgs.Empty);
          ControlPanelMessage.ShowErrorDialog("Error moving item.");
          return;
        }
      }

      DBStaticMbr.transaction.Commit();

      // After the commit, one row near the first removed position is selected. Rows before it all
      // stayed, so at most one step back is needed: with five rows and rows 3 and 4 removed, three
      // remain and index 3 becomes 2.
      if (listViewObjects.Items.Count > 0) {
        if (listViewObjects.Items.Count <= nFirstSelected) {
          nFirstSelected--;
        }

        listViewObjects.Items[nFirstSelected].Selected = true;
      }
    }

    /// <summary>
    /// Opens the tag edit dialog for the selected tag and passes ChangeTag as its callback.
    /// </summary>
    private void EditSelectedTag() {
      if (listViewCategories.SelectedIndices.Count == 0) {
        return;
      }

      EditDlgMgr.ShowEditDialog(EDIT_DLG_TYPE.DLG_TAG, ((CategoryInfo)listViewCategories.SelectedItems[0].Tag).CategoryID, new CALLBACK(ChangeTag));
    }

    /// <summary>
    /// Deletes the selected tag in one transaction. If any task, login or safe note has this tag as
    /// its only tag, the user first picks another tag and those items are added to it; cancelling
    /// rolls back and keeps the tag. A tag with ID 1 is refused before any transaction starts.
    /// </summary>
    private void DeleteSelectedItem() {
      if (listViewCategories.SelectedIndices.Count == 0) {
        return;
      }

      int nIndex = listViewCategories.SelectedIndices[0];

      //This category can't be deleted
      if (((CategoryInfo)listViewCategories.Items[nIndex].Tag).CategoryID == 1) {
        ControlPanelMessage.ShowErrorDialog("Can't delete this tag.");
        return;
      }

      DBStaticMbr.transaction = DBStaticMbr.dbinterface.ConnectionStorage.BeginTransaction();

      //Check if this category contains tasks
      int nCategID = ((CategoryInfo)listViewCategories.Items[nIndex].Tag).CategoryID;
      int nNewCategID = -1;
      bool fRelocate = false;
      bool fResult = true;

      // The three counts stop at the first non-zero one, since one is enough to require
      // relocation.
      int nTaskCount = DBStaticMbr.dbinterface.CountTasksWithOneCategory(DBStaticMbr.transaction, nCategID);
      if (nTaskCount > 0)
        fRelocate = true;

      //Check if this category contains logins
      if (!fRelocate) {
        int nLoginCount = DBStaticMbr.dbinterface.CountLoginsWithOneCategory(DBStaticMbr.transaction, nCategID);
        if (nLoginCount > 0)
          fRelocate = true;
      }

      //Check if this category contains safe notes
      if (!fRelocate) {
        int nSafeCount = DBStaticMbr.dbinterface.CountSafeNotesWithOneCategory(DBStaticMbr.transaction, nCategID);
        if (nSafeCount > 0)
          fRelocate = true;
      }

      if (fRelocate) {
        ArrayList listCategories = new ArrayList();
        foreach (ListViewItem item in listViewCategories.Items) {
          if (item != listViewCategories.Items[nIndex]) {
            listCategories.Add((CategoryInfo)item.Tag);
          }
        }

        FormRelocateTasks dlgRelocate = new FormRelocateTasks(true);
        dlgRelocate.ListCategories = listCategories;
        if (dlgRelocate.ShowDialog() == DialogResult.OK) {
          nNewCategID = dlgRelocate.CategoryID;

          //Relocate the tasks
          using (DataSetTaskID dsTaskID = DBStaticMbr.dbinterface.GetTasksWithOneCategory(DBStaticMbr.transaction, nCategID)) {
            // Each relocation loop stops at its first failed add. Once fResult is false, the later
            // loops are skipped and the final check rolls back.
            foreach (DataSetTaskID.TasksRow TaskIDRow in dsTaskID.Tasks.Rows) {
              if (TaskIDRow == null) {
                continue;
              }
              if (!DBStaticMbr.dbinterface.AddTaskToCategory(DBStaticMbr.transaction, TaskIDRow.TaskID, nNewCategID)) {
                fResult = false;
                break;
              }
            }
          }

          //Relocate the logins
          if (fResult) {
            using (DataSetLoginID dsLogins = DBStaticMbr.dbinterface.GetLoginsWithOneCategory(DBStaticMbr.transaction, nCategID)) {
              foreach (DataSetLoginID.LoginsRow LoginIDRow in dsLogins.Logins.Rows) {
                if (LoginIDRow == null) {
                  continue;
                }
                if (!DBStaticMbr.dbinterface.AddLoginToCategory(DBStaticMbr.transaction, LoginIDRow.LoginID, nNewCategID)) {
                  fResult = false;
                  break;
                }
              }
            }
          }

          //Relocate the safenotes
          if (fResult) {
            using (DataSetSafeNoteID dsNotes = DBStaticMbr.dbinterface.GetSafeNotesWithOneCategory(DBStaticMbr.transaction, nCategID)) {
              foreach (DataSetSafeNoteID.SafeNotesRow NoteIDRow in dsNotes.SafeNotes.Rows) {
                if (NoteIDRow == null) {
                  continue;
                }
                if (!DBStaticMbr.dbinterface.AddSafeNoteToCategory(DBStaticMbr.transaction, NoteIDRow.SafeNoteID, nNewCategID)) {
                  fResult = false;
                  break;
                }
              }
            }
          }
        }
        else {
          DBStaticMbr.transaction.Rollback();
          return;
        }
      }

      //Delete the category
      if (fResult && DBStaticMbr.dbinterface.DeleteCategory(DBStaticMbr.transaction, ((CategoryInfo)(listViewCategories.Items[nIndex].Tag)).CategoryID)) {
        // Only after the commit are open edit dialogs for this tag closed and the row removed.
        DBStaticMbr.transaction.Commit();

        //Close all edit dialogs related to this cat
        EditDlgMgr.CloseEditDialog(EDIT_DLG_TYPE.DLG_TAG, nCategID);

        listViewCategories.Items.RemoveAt(nIndex);

        // The next row takes the deleted row's index. When the last row was deleted, the one
        // before it is selected instead, and selecting it reloads the right list.
        if (listViewCategories.Items.Count <= nIndex) {
          nIndex--;
        }

        listViewCategories.Items[nIndex].Selected = true;

        //Avoid a bug where categories would not appear and PocketLogger will not start.
        //Update the state of PocketLogger in case the categories aren't refereshed
        WRCommunication.WRComm.UpdateWRState();

        ShowControls();
        return;
      }

      //Some kind of error happened
      DBStaticMbr.transaction.Rollback();
      ControlPanelMessage.ShowErrorDialog("Error deleting tag.");
    }

    private void listViewCategories_DoubleClick(object sender, System.EventArgs e) {
      EditSelectedTag();
    }
    #endregion

    #region Public Functions
    /// <summary>
    /// Registers ChangeTag again, as the constructor does.
    /// </summary>
    public void RefreshCallbacks() {
      EditDlgMgr.ChangeEditDlgTypeCallbacks(EDIT_DLG_TYPE.DLG_TAG, new CALLBACK(ChangeTag));
    }

    /// <summary>
    /// Redraws one tag after its edit dialog saves. The row with the matching CategoryID is found
    /// by searching from the end, its data is reread with GetCategories(nTagID), and a new item
    /// replaces it at the same index. An ID not in the list, or one that returns no data, changes
    /// nothing.
    /// </summary>
    private void ChangeTag(int nTagID) {
      ListViewItem foundItem = null;

      int nItem = listViewCategories.Items.Count;
      while (foundItem == null && nItem > 0) {
        nItem--;
        if (((CategoryInfo)listViewCategories.Items[nItem].Tag).CategoryID == nTagID) {
          foundItem = listViewCategories.Items[nItem];
        }
      }

      if (foundItem == null) {
        return;
      }

      // The sorter is detached while the row is replaced, so nItem keeps pointing at the right
      // row. It is attached again at the end.
      listViewCategories.Sorting = SortOrder.None;
      listViewCategories.ListViewItemSorter = null;
      using (DataSetCategoriesCount dsTags = DBStaticMbr.dbinterface.GetCategories(nTagID)) {
        if ((dsTags == null) || (dsTags.Categories.Rows.Count == 0)) {
          return;
        }

        DataSetCategoriesCount.CategoriesRow TagRow = (DataSetCategoriesCount.CategoriesRow)dsTags.Categories.Rows[0];

        //Tag name
        string szCategoryName = (TagRow.IsCategoryNameNull()) ? String.Empty : TagRow.CategoryName;
        ListViewItem newItem = new ListViewItem(szCategoryName);

        string szIconPath = string.Empty;
        if (!TagRow.IsIconNameNull()) {
          szIconPath = WRTools.GetIconPath(m_szIconFolder, TagRow.IconName);
        }

        //Copy item data to new item.
        CategoryInfo newItemData = new CategoryInfo(TagRow.CategoryID, szCategoryName, szIconPath);

        //Get List view picture, if exists
        if (WRTools.AddToImageList(listViewCategories.SmallImageList, newItemData.IconPath)) {
          // As in InitListViewCategories, a successful add places the new image last in the shared
          // image list.
          newItem.ImageIndex = listViewCategories.SmallImageList.Images.Count - 1;
        }
        else {
          newItem.ImageIndex = -1;
        }

        //Set the tag for the item to ItemData object.
        newItem.Tag = newItemData;

        //Update the record in the Listview
        listViewCategories.SelectedItems.Clear();
        listViewCategories.Items[nItem] = newItem;
        // Selecting the replaced row runs the selection handler, which reloads the right list for
        // this tag.
        listViewCategories.Items[nItem].Selected = true;
      }

      listViewCategories.ListViewItemSorter = this.m_lvwColumnSorter;
    }
    #endregion

    /// <summary>
    /// Adds a tag using the dialog's name and icon, outside any transaction. GetLastID provides the
    /// new ID for the CategoryInfo. When it returns -1, the whole list is rebuilt from the database
    /// instead of one row being appended. The new row is not selected.
    /// </summary>
    private void btnAdd_Click(object sender, System.EventArgs e) {
      using (FormAddCategory dlgAddCategory = new FormAddCategory()) {
        if (dlgAddCategory.ShowDialog() == DialogResult.OK) {
          bool fResult = DBStaticMbr.dbinterface.AddCategory(null, dlgAddCategory.NewName, dlgAddCategory.IconID);
          if (fResult) {
            int nNewID = DBStaticMbr.dbinterface.GetLastID(null);
            if (nNewID > -1) {
              string szIconPath = dlgAddCategory.IconPath;
              ListViewItem item = listViewCategories.Items.Add(new ListViewItem(dlgAddCategory.NewName));
              item.Tag = new CategoryInfo(nNewID, dlgAddCategory.NewName, szIconPath);
              // A successful icon add puts the image last in the image list, as in ChangeTag.
              if (WRTools.AddToImageList(listViewCategories.SmallImageList, szIconPath)) {
                item.ImageIndex = listViewCategories.SmallImageList.Images.Count - 1;
              }
              else {
                item.ImageIndex = -1;
              }
            }
            else {
              InitListViewCategories();
            }
          }
        }
      }
    }

    private void btnEdit_Click(object sender, System.EventArgs e) {
      EditSelectedTag();
    }

    private void btnDelete_Click(object sender, System.EventArgs e) {
      DeleteSelectedItem();
    }

    private void btnRemoveTagFromItem_Click(object sender, System.EventArgs e) {
      RemoveSelectedItemsFromCategory();
    }

    private void btnRun_Click(object sender, System.EventArgs e) {
      if (listViewCategories.SelectedIndices.Count == 0) {
        return;
      }

      WRCommunication.WRComm.RunTag(((CategoryInfo)listViewCategories.SelectedItems[0].Tag).CategoryID);
    }

    /// <summary>
    /// Opens the location menu just below the button. The chosen entry runs
    /// ShortcutMenuItem_OnClick.
    /// </summary>
    private void btnShortcut_Click(object sender, EventArgs e) {
      contextMenuShortcuts.Show(btnShortcut, new Point(0, this.btnShortcut.Height));
    }
  }
}
