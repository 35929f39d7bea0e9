using System;
using System.Windows.Forms;
using System.Collections;
using EldaFen;
using WRCommunication;

namespace BelveMex
{
  /// <summary>
  /// Lists the bookmarks (tasks flagged BOOKMARK) and lets the user edit, navigate to or delete
  /// them. The twin of LinkTasks.
  /// </summary>
  public class LinkBookmarks : CustomUserControl
  {
    private string m_szIconFolder;
    /// <summary>
    /// Stops DeleteSelectedBookmarks from running again while a delete is under way, for example on
    /// a second Delete key press.
    /// </summary>
    private bool m_fDeleteInProgress;
    private ListViewColumnSorter m_lvwColumnSorter;

    // UI Controls
    private System.Windows.Forms.Button btnDelete;
    private System.Windows.Forms.Button btnNavigate;
    private System.Windows.Forms.Button btnProperties;
    private System.Windows.Forms.ListView listViewBookmarks;
    private System.Windows.Forms.ColumnHeader columnHeaderName;
    private System.Windows.Forms.ColumnHeader columnHeaderCategory;
    private System.Windows.Forms.TextBox textBoxNote;
    private System.Windows.Forms.ComboBox cboxView;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label1;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    public LinkBookmarks()
    {
      InitializeComponent();
      // Routes changes made in bookmark edit dialogs to ChangeBookmark; Dispose clears the routing
      // again.
      EditDlgMgr.ChangeEditDlgTypeCallbacks(EDIT_DLG_TYPE.DLG_BOOKMARKS, new CALLBACK(ChangeBookmark));
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // Clears the callback first so that no edit dialog calls into a disposed control.
      EditDlgMgr.ChangeEditDlgTypeCallbacks(EDIT_DLG_TYPE.DLG_BOOKMARKS, null);
      if( disposing && components != null )
        components.Dispose();
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.btnDelete = new System.Windows.Forms.Button();
      this.btnNavigate = new System.Windows.Forms.Button();
      this.btnProperties = new System.Windows.Forms.Button();
      this.listViewBookmarks = new System.Windows.Forms.ListView();
      this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
      this.columnHeaderCategory = new System.Windows.Forms.ColumnHeader();
      this.textBoxNote = new System.Windows.Forms.TextBox();
      this.cboxView = new System.Windows.Forms.ComboBox();
      this.label2 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // btnDelete
      // 
      this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnDelete.Location = new System.Drawing.Point(486, 98);
      this.btnDelete.Name = "btnDelete";
      this.btnDelete.Size = new System.Drawing.Size(128, 24);
      this.btnDelete.TabIndex = 5;
      this.btnDelete.Text = "&Delete";
      this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
      // 
      // btnNavigate
      // 
      this.btnNavigate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnNavigate.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnNavigate.Location = new System.Drawing.Point(486, 68);
      this.btnNavigate.Name = "btnNavigate";
      this.btnNavigate.Size = new System.Drawing.Size(128, 24);
      this.btnNavigate.TabIndex = 4;
      this.btnNavigate.Text = "&Navigate";
      this.btnNavigate.Click += new System.EventHandler(this.btnNavigate_Click);
      // 
      // btnProperties
      // 
      this.btnProperties.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnProperties.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnProperties.Location = new System.Drawing.Point(486, 38);
      this.btnProperties.Name = "btnProperties";
      this.btnProperties.Size = new System.Drawing.Size(128, 24);
      this.btnProperties.TabIndex = 3;
      this.btnProperties.Text = "&Edit";
      this.btnProperties.Click += new System.EventHandler(this.btnProperties_Click);
      // 
      // listViewBookmarks
      // 
      this.listViewBookmarks.AllowColumnReorder = true;
      this.listViewBookmarks.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.listViewBookmarks.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderCategory});
      this.listViewBookmarks.FullRowSelect = true;
      this.listViewBookmarks.HideSelection = false;
      this.listViewBookmarks.Location = new System.Drawing.Point(4, 38);
      this.listViewBookmarks.Name = "listViewBookmarks";
      this.listViewBookmarks.Size = new System.Drawing.Size(454, 444);
      this.listViewBookmarks.TabIndex = 1;
      this.listViewBookmarks.UseCompatibleStateImageBehavior = false;
      this.listViewBookmarks.View = System.Windows.Forms.View.Details;
      this.listViewBookmarks.SelectedIndexChanged += new System.EventHandler(this.listViewBookmarks_SelectedIndexChanged);
      this.listViewBookmarks.DoubleClick += new System.EventHandler(this.listViewBookmarks_DoubleClick);
      this.listViewBookmarks.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewBookmarks_ColumnClick);
      this.listViewBookmarks.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listViewBookmarks_KeyPress);
      this.listViewBookmarks.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewBookmarks_KeyDown);
      // 
      // columnHeaderName
      // 
      this.columnHeaderName.Text = "Name";
      this.columnHeaderName.Width = 157;
      // 
      // columnHeaderCategory
      // 
      this.columnHeaderCategory.Text = "Tags";
      this.columnHeaderCategory.Width = 209;
      // 
      // textBoxNote
      // 
      this.textBoxNote.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.textBoxNote.BackColor = System.Drawing.Color.White;
      this.textBoxNote.Location = new System.Drawing.Point(468, 153);
      this.textBoxNote.Multiline = true;
      this.textBoxNote.Name = "textBoxNote";
      this.textBoxNote.ReadOnly = true;
      this.textBoxNote.Size = new System.Drawing.Size(164, 179);
      this.textBoxNote.TabIndex = 7;
      this.textBoxNote.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxNote_KeyPress);
      // 
      // cboxView
      // 
      this.cboxView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cboxView.ItemHeight = 15;
      this.cboxView.Location = new System.Drawing.Point(4, 4);
      this.cboxView.Name = "cboxView";
      this.cboxView.Size = new System.Drawing.Size(85, 23);
      this.cboxView.TabIndex = 0;
      this.cboxView.SelectedIndexChanged += new System.EventHandler(this.cboxView_SelectedIndexChanged);
      // 
      // label2
      // 
      this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.label2.AutoSize = true;
      this.label2.ForeColor = System.Drawing.SystemColors.ButtonShadow;
      this.label2.Location = new System.Drawing.Point(473, 9);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(63, 15);
      this.label2.TabIndex = 2;
      this.label2.Text = "Bookmarks";
      // 
      // label1
      // 
      this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.label1.AutoSize = true;
      this.label1.ForeColor = System.Drawing.SystemColors.ButtonShadow;
      this.label1.Location = new System.Drawing.Point(473, 132);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(88, 15);
      this.label1.TabIndex = 6;
      this.label1.Text = "Bookmark Note";
      // 
      // LinkBookmarks
      // 
      this.Controls.Add(this.textBoxNote);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.cboxView);
      this.Controls.Add(this.btnDelete);
      this.Controls.Add(this.btnNavigate);
      this.Controls.Add(this.btnProperties);
      this.Controls.Add(this.listViewBookmarks);
      this.Name = "LinkBookmarks";
      this.Size = new System.Drawing.Size(643, 492);
      this.Load += new System.EventHandler(this.LinkBookmarks_Load);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    /// <summary>
    /// Registers ChangeBookmark for bookmark edit dialogs again, as the constructor does.
    /// </summary>
    public void RefreshCallbacks()
    {
      EditDlgMgr.ChangeEditDlgTypeCallbacks(EDIT_DLG_TYPE.DLG_BOOKMARKS, new CALLBACK(ChangeBookmark));
    }

    private void InitColumnSorter()
    {
      m_lvwColumnSorter = new ListViewColumnSorter();
      m_lvwColumnSorter.Order = SortOrder.Ascending;
      m_lvwColumnSorter.SortColumn = 0;
    }

    private void SetIconFolder()
    {
      m_szIconFolder = WRTools.GetIconFolder();
    }

    private void InitListViewBookmarks()
    {
      listViewBookmarks.Items.Clear();
      // Sorting is off while items are added, so they arrive in database order; the sorter is
      // attached again at the end.
      listViewBookmarks.Sorting = SortOrder.None;

      // The rows come one per tag, those of one bookmark adjacent, as in LinkTasks.
      using (DataSetTasks tasksDataSet = DBStaticMbr.dbinterface.GetTasks(true, false))
      {
        // On null the list stays empty and the sorter is not attached.
        if (tasksDataSet == null)
          return;

        ImageList imageList = new ImageList();
        imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;

        int nTaskID = -1;
        string szCategoryName = string.Empty;
        string szIconPath = String.Empty;
        string szTaskName = String.Empty;
        ListViewItem listItem = null;
        TaskInfo taskInfo;

        foreach(DataSetTasks.TasksRow row in tasksDataSet.Tasks)
        {
          if (row == null)
            continue;

          // Further rows of the same task only add their tag; tags A and B give "A, B".
          if (row.TaskID == nTaskID)
          {
            if (false == row.IsCategoryNameNull())
            {
              if (szCategoryName.Length > 0)
                szCategoryName += ", ";
              szCategoryName += row.CategoryName;
            }
            continue;
          }

          // Reaching a new task completes the previous item with its collected tags as the second
          // column; -1 means there is no item yet.
          if (nTaskID > -1)
            listItem.SubItems.Add(szCategoryName);

          szCategoryName = string.Empty;
          if (false == row.IsCategoryNameNull())
            szCategoryName = row.CategoryName;

          szIconPath = string.Empty;
          if (false == row.IsIconNameNull())
            szIconPath = WRTools.GetIconPath(m_szIconFolder, row.IconName);

          szTaskName = String.Empty;
          if (false == row.IsTaskNameNull())
            szTaskName = row.TaskName;
          listItem = new ListViewItem(szTaskName);
          taskInfo = new TaskInfo(szTaskName, szIconPath, row.TaskID);

          // The icon is appended to the list, so its index is the last one; -1 shows no image.
          if (WRTools.AddToImageList(imageList, szIconPath))
            listItem.ImageIndex = imageList.Images.Count - 1;
          else
            listItem.ImageIndex = -1;
          ListViewItem i = listViewBookmarks.Items.Add(listItem);
          i.Tag = taskInfo;

          nTaskID = row.TaskID;
        }

        // The last item is completed here because no following row does it.
        if (nTaskID > -1)
          listItem.SubItems.Add(szCategoryName);

        listViewBookmarks.SmallImageList = imageList;
        listViewBookmarks.LargeImageList = imageList;
      }

      listViewBookmarks.ListViewItemSorter = m_lvwColumnSorter;

      if (listViewBookmarks.SelectedItems.Count > 0)
        listViewBookmarks.SelectedItems[0].EnsureVisible();
    }

    private void ChangeBookmark(int nTaskID)
    {
      bool found = false;
      // The search runs from the end; when found, selIndex is the item's position.
      int selIndex = listViewBookmarks.Items.Count;
      while (false == found && selIndex > 0)
      {
        selIndex--;
        if (((TaskInfo)listViewBookmarks.Items[selIndex].Tag).TaskID == nTaskID)
          found = true;
      }
      // If TaskID is not found, then this call was not for us
      if (false == found)
        return;

      // The sorter is detached so that replacing the item does not re-sort the list and move it
      // away from selIndex.
      listViewBookmarks.Sorting = SortOrder.None;
      listViewBookmarks.ListViewItemSorter = null;

      using (DataSetTasks dst = DBStaticMbr.dbinterface.GetTasks(nTaskID))
      {
        if (dst == null || dst.Tasks.Rows.Count == 0)
          return;

        DataSetTasks.TasksRow row = (DataSetTasks.TasksRow)dst.Tasks.Rows[0];
        ListViewItem newListItem =
          new ListViewItem(row.IsTaskNameNull() ? String.Empty : row.TaskName);

        string szIconPath = string.Empty;
        if (false == row.IsIconNameNull())
          szIconPath = WRTools.GetIconPath(m_szIconFolder, row.IconName);

        TaskInfo taskInfo = new TaskInfo(row.IsTaskNameNull() ? String.Empty : row.TaskName, szIconPath, row.TaskID);

        string szCategoryNames = string.Empty;
        if (!row.IsCategoryNameNull())
          szCategoryNames = row.CategoryName;
        // Rows after the first carry the task's remaining tags.
        for (int i=1; i<dst.Tasks.Rows.Count; i++)
        {
          row = (DataSetTasks.TasksRow)dst.Tasks.Rows[i];
          if (false == row.IsCategoryNameNull())
          {
            if (szCategoryNames.Length > 0)
              szCategoryNames += ", ";
            szCategoryNames += row.CategoryName;
          }
        }

        newListItem.SubItems.Add(szCategoryNames);

        // Each change appends a new image; the earlier image stays in the list.
        if (WRTools.AddToImageList(listViewBookmarks.SmallImageList, taskInfo.IconPath))
          newListItem.ImageIndex = listViewBookmarks.SmallImageList.Images.Count - 1;
        else
          newListItem.ImageIndex = -1;

        newListItem.Tag = taskInfo;

        listViewBookmarks.SelectedItems.Clear();
        // Replacing the item at its index keeps its place in the list.
        listViewBookmarks.Items[selIndex] = newListItem;
        listViewBookmarks.Items[selIndex].Selected = true;
      }

      listViewBookmarks.ListViewItemSorter = m_lvwColumnSorter;
    }

    private void btnDelete_Click(object sender, System.EventArgs e)
    {
      DeleteSelectedBookmarks();
    }

    private void DeleteSelectedBookmarks()
    {
      if (m_fDeleteInProgress || listViewBookmarks.SelectedItems.Count == 0 ||
          ControlPanelMessage.ShowYesNoDialog("Are you sure you want to delete the selected bookmark(s)?") != DialogResult.Yes)
        return;

      m_fDeleteInProgress = true;
      // The first selected index is kept so that a neighbouring item can be selected after
      // deleting.
      int nIndex = listViewBookmarks.SelectedIndices[0];
      // The loop walks backwards, so removing an item does not shift the indices still to be
      // visited.
      for (int i=listViewBookmarks.SelectedIndices.Count - 1; i >= 0; i--)
      {
        int taskID = ((TaskInfo)listViewBookmarks.SelectedItems[i].Tag).TaskID;
        // A bookmark that fails to delete stays in the list and stays selected.
        if (false == DBStaticMbr.dbinterface.DeleteTask(taskID))
          continue;

        EditDlgMgr.CloseEditDialog(EDIT_DLG_TYPE.DLG_BOOKMARKS, taskID);
        listViewBookmarks.Items.RemoveAt(listViewBookmarks.SelectedIndices[i]);
      }

      if (listViewBookmarks.Items.Count > 0)
      {
        // If the deleted items were at the end, the one before is selected: 5 items, indices 3 and
        // 4 deleted, gives 3 items, and nIndex 3 becomes 2.
        if (listViewBookmarks.Items.Count <= nIndex)
          nIndex--;
        listViewBookmarks.Items[nIndex].Selected = true;
      }

      ShowControls();
      WRCommunication.WRComm.UpdateWRState();
      m_fDeleteInProgress = false;
    }

    private void ShowControls()
    {
      btnDelete.Enabled = (listViewBookmarks.SelectedIndices.Count > 0);
      btnProperties.Enabled = (listViewBookmarks.SelectedIndices.Count > 0);
      btnNavigate.Enabled = (listViewBookmarks.SelectedIndices.Count > 0);
    }

    private void btnProperties_Click(object sender, System.EventArgs e)
    {
      ShowBookmarkProperties();
    }

    private void ShowBookmarkProperties()
    {
      if (0 == listViewBookmarks.SelectedItems.Count)
        return;

      EditDlgMgr.ShowEditDialog(EDIT_DLG_TYPE.DLG_BOOKMARKS, ((TaskInfo)listViewBookmarks.SelectedItems[0].Tag).TaskID, new CALLBACK(ChangeBookmark));
    }

    private void listViewBookmarks_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
    {
      // Clicking the sorted column again reverses the order; clicking another column starts in
      // ascending order.
      if (e.Column == m_lvwColumnSorter.SortColumn)
      {
        m_lvwColumnSorter.Order = 
          (m_lvwColumnSorter.Order == SortOrder.Ascending) ? 
          SortOrder.Descending : SortOrder.Ascending;
      }
      else
      {
        m_lvwColumnSorter.SortColumn = e.Column;
        m_lvwColumnSorter.Order = SortOrder.Ascending;
      }

      listViewBookmarks.Sort();
    }

    private void listViewBookmarks_DoubleClick(object sender, System.EventArgs e)
    {
      ShowBookmarkProperties();
    }

    private void listViewBookmarks_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      if (listViewBookmarks.SelectedIndices.Count > 0)
      {
        TaskInfo taskInfo = (TaskInfo)listViewBookmarks.SelectedItems[0].Tag;
        if (null != taskInfo)
          textBoxNote.Text = taskInfo.TaskNote;
      }
      else
      {
        textBoxNote.Text = string.Empty;
      }
      ShowControls();
    }

    private void btnNavigate_Click(object sender, System.EventArgs e)
    {
      // Navigating to a bookmark is running it.
      if (listViewBookmarks.SelectedItems.Count == 0)
        return;

      WRComm.RunTask(((TaskInfo)listViewBookmarks.SelectedItems[0].Tag).TaskID);
    }

    private void listViewBookmarks_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      // Ctrl+A selects every item.
      if(e.KeyChar == 1)
      {
        IEnumerator iterator = listViewBookmarks.Items.GetEnumerator();
        while(iterator.MoveNext())
          ((ListViewItem)iterator.Current).Selected = true;
        e.Handled = true;
      }
    }

    private void LinkBookmarks_Load(object sender, System.EventArgs e)
    {
      // The sorter and the icon folder must be set before the list is filled, because
      // InitListViewBookmarks uses both.
      InitColumnSorter();
      SetIconFolder();
      InitListViewBookmarks();
      cboxView.Items.Add(new CView("Details", System.Windows.Forms.View.Details));
      cboxView.Items.Add(new CView("Icon", System.Windows.Forms.View.LargeIcon));
      cboxView.Items.Add(new CView("List", System.Windows.Forms.View.List));
      // Setting the index raises SelectedIndexChanged, which applies the Details view.
      cboxView.SelectedIndex = 0;
      ShowControls();
    }

    private void cboxView_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      listViewBookmarks.View = ((CView)cboxView.SelectedItem).Type;
    }

    private void textBoxNote_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      // Typing in the read-only note offers to open the editor instead.
      if ((listViewBookmarks.SelectedItems.Count > 0) && (DialogResult.Yes == ControlPanelMessage.ShowYesNoDialog("Do you want to edit this Bookmark?")))
        ShowBookmarkProperties();
    }

    private void listViewBookmarks_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      if (Keys.Delete == e.KeyCode)
        DeleteSelectedBookmarks();
    }
  }
}
