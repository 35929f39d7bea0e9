/*
 * A WinForms control that lists macro tasks from the database and lets the user run, edit, show
 * the script of, or delete the selected ones. Load sets up the column sorter, the icon folder and
 * the list, in that order, because the fill uses both. Each list item's Tag holds a TaskInfo,
 * which the button and key handlers read for the task ID. The constructor registers ChangeTask
 * with the edit dialog manager, and Dispose clears it. After an edit, ChangeTask rebuilds just
 * that one item in place.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using EldaFen;
using WRCommunication;

namespace BelveMex
{
  /// <summary>
  /// Lists the macro tasks and lets the user run, edit, show or delete them.
  /// </summary>
  public class LinkTasks : CustomUserControl
  {
    /// <summary>
    /// Set once in Load before the first fill, because both InitListViewTasks and ChangeTask build
    /// icon paths from it.
    /// </summary>
    private string m_szIconFolder;
    /// <summary>
    /// Set while DeleteSelectedTasks runs, so a second delete request that arrives during it
    /// returns at once.
    /// </summary>
    private bool m_fDeleteInProgress;
    /// <summary>
    /// Created in Load and attached to the list after each fill or item change; the column click
    /// handler assumes Load has already run.
    /// </summary>
    private ListViewColumnSorter m_lvwColumnSorter;

    // UI Controls
    private System.Windows.Forms.Button btnDelete;
    private System.Windows.Forms.Button btnRunTask;
    private System.Windows.Forms.Button btnShowScript;
    private System.Windows.Forms.Button btnProperties;
    private System.Windows.Forms.ListView listViewTasks;
    private System.Windows.Forms.ColumnHeader columnHeaderName;
    private System.Windows.Forms.ColumnHeader columnHeaderCategory;
    private System.Windows.Forms.TextBox textBoxNote;
    private System.Windows.Forms.ComboBox cboxView;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.CheckBox checkBoxHideLoginTasks;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Constructor
    /// </summary>
    public LinkTasks()
    {
      InitializeComponent();
      // The edit dialog manager calls ChangeTask with a task ID once that task has been edited.
      EditDlgMgr.ChangeEditDlgTypeCallbacks(EDIT_DLG_TYPE.DLG_TASKS, new CALLBACK(ChangeTask));
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // Passing null replaces the callback registered in the constructor, so the manager no longer
      // holds this control's ChangeTask.
      EditDlgMgr.ChangeEditDlgTypeCallbacks(EDIT_DLG_TYPE.DLG_TASKS, null);
      if( disposing && components != null )
        components.Dispose();
      // The image list is built by InitListViewTasks and owned by this control, so it is disposed
      // along with it.
      if( disposing && listViewTasks.SmallImageList != null )
        listViewTasks.SmallImageList.Dispose();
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
      this.btnRunTask = new System.Windows.Forms.Button();
      this.btnShowScript = new System.Windows.Forms.Button();
      this.btnProperties = new System.Windows.Forms.Button();
      this.listViewTasks = new System.Windows.Forms.ListView();
      this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
      this.columnHeaderCategory = new System.Windows.Forms.ColumnHeader();
      this.textBoxNote = new System.Windows.Forms.TextBox();
      this.cboxView = new System.Windows.Forms.ComboBox();
      this.label2 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.checkBoxHideLoginTasks = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // btnDelete
      // 
      this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnDelete.Location = new System.Drawing.Point(486, 128);
      this.btnDelete.Name = "btnDelete";
      this.btnDelete.Size = new System.Drawing.Size(128, 24);
      this.btnDelete.TabIndex = 6;
      this.btnDelete.Text = "&Delete";
      this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
      // 
      // btnRunTask
      // 
      this.btnRunTask.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnRunTask.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnRunTask.Location = new System.Drawing.Point(486, 68);
      this.btnRunTask.Name = "btnRunTask";
      this.btnRunTask.Size = new System.Drawing.Size(128, 24);
      this.btnRunTask.TabIndex = 4;
      this.btnRunTask.Text = "&Run Macro";
      this.btnRunTask.Click += new System.EventHandler(this.btnRunTask_Click);
      // 
      // btnShowScript
      // 
      this.btnShowScript.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnShowScript.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnShowScript.Location = new System.Drawing.Point(486, 98);
      this.btnShowScript.Name = "btnShowScript";
      this.btnShowScript.Size = new System.Drawing.Size(128, 24);
      this.btnShowScript.TabIndex = 5;
      this.btnShowScript.Text = "Sh&ow Script";
      this.btnShowScript.Click += new System.EventHandler(this.btnShowScript_Click);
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
      // listViewTasks
      // 
      this.listViewTasks.AllowColumnReorder = true;
      this.listViewTasks.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.listViewTasks.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderCategory});
      this.listViewTasks.FullRowSelect = true;
      this.listViewTasks.HideSelection = false;
      this.listViewTasks.Location = new System.Drawing.Point(4, 38);
      this.listViewTasks.Name = "listViewTasks";
      this.listViewTasks.Size = new System.Drawing.Size(454, 444);
      this.listViewTasks.TabIndex = 1;
      this.listViewTasks.UseCompatibleStateImageBehavior = false;
      this.listViewTasks.View = System.Windows.Forms.View.Details;
      this.listViewTasks.SelectedIndexChanged += new System.EventHandler(this.listViewTasks_SelectedIndexChanged);
      this.listViewTasks.DoubleClick += new System.EventHandler(this.listViewTasks_DoubleClick);
      this.listViewTasks.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewTasks_ColumnClick);
      this.listViewTasks.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listViewTasks_KeyPress);
      this.listViewTasks.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewTasks_KeyDown);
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
      this.textBoxNote.Location = new System.Drawing.Point(468, 183);
      this.textBoxNote.Multiline = true;
      this.textBoxNote.Name = "textBoxNote";
      this.textBoxNote.ReadOnly = true;
      this.textBoxNote.Size = new System.Drawing.Size(164, 149);
      this.textBoxNote.TabIndex = 8;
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
      this.label2.Size = new System.Drawing.Size(73, 15);
      this.label2.TabIndex = 2;
      this.label2.Text = "Macro Tasks";
      // 
      // label1
      // 
      this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.label1.AutoSize = true;
      this.label1.ForeColor = System.Drawing.SystemColors.ButtonShadow;
      this.label1.Location = new System.Drawing.Point(473, 162);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(70, 15);
      this.label1.TabIndex = 7;
      this.label1.Text = "Macro Note";
      // 
      // checkBoxHideLoginTasks
      // 
      this.checkBoxHideLoginTasks.AutoSize = true;
      this.checkBoxHideLoginTasks.Checked = true;
      this.checkBoxHideLoginTasks.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBoxHideLoginTasks.Location = new System.Drawing.Point(115, 6);
      this.checkBoxHideLoginTasks.Name = "checkBoxHideLoginTasks";
      this.checkBoxHideLoginTasks.Size = new System.Drawing.Size(123, 19);
      this.checkBoxHideLoginTasks.TabIndex = 9;
      this.checkBoxHideLoginTasks.Text = "Hide login macros";
      this.checkBoxHideLoginTasks.UseVisualStyleBackColor = true;
      this.checkBoxHideLoginTasks.CheckedChanged += new System.EventHandler(this.checkBoxHideLoginTasks_CheckedChanged);
      // 
      // LinkTasks
      // 
      this.Controls.Add(this.checkBoxHideLoginTasks);
      this.Controls.Add(this.textBoxNote);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.cboxView);
      this.Controls.Add(this.btnDelete);
      this.Controls.Add(this.btnRunTask);
      this.Controls.Add(this.btnShowScript);
      this.Controls.Add(this.btnProperties);
      this.Controls.Add(this.listViewTasks);
      this.Name = "LinkTasks";
      this.Size = new System.Drawing.Size(643, 492);
      this.Load += new System.EventHandler(this.LinkTasks_Load);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    /// <summary>
    /// Makes the same registration as the constructor, putting ChangeTask back as the DLG_TASKS
    /// callback.
    /// </summary>
    public void RefreshCallbacks()
    {
      EditDlgMgr.ChangeEditDlgTypeCallbacks(EDIT_DLG_TYPE.DLG_TASKS, new CALLBACK(ChangeTask));
    }

    private void InitColumnSorter()
    {
      m_lvwColumnSorter = new ListViewColumnSorter();
      // The default sort is the first column, Name, in ascending order.
      m_lvwColumnSorter.Order = SortOrder.Ascending;
      m_lvwColumnSorter.SortColumn = 0;
    }

    private void SetIconFolder()
    {
      m_szIconFolder = WRTools.GetIconFolder();
    }

    /// <summary>
    /// GetTasks returns one row per task and tag pair, and the grouping below relies on rows of the
    /// same task being adjacent. For example, rows (5,"A","x"), (5,"A","y"), (7,"B",null) become
    /// item "A" with tags "x, y" and item "B" with an empty tag column.
    /// </summary>
    private void InitListViewTasks(bool bHideLoginTasks)
    {
      // Clear the list
      listViewTasks.Items.Clear();
      // Sorting is off while items are added; the sorter is attached again after the fill.
      listViewTasks.Sorting = SortOrder.None;

      // Load the tasks
      using (DataSetTasks tasksDataSet = DBStaticMbr.dbinterface.GetTasks(false, bHideLoginTasks))
      {
        // A null result leaves the list empty and keeps the previous image list.
        if (tasksDataSet == null)
          return;

        ImageList imageList = new ImageList();
        imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;

        // A value of -1 means no item has been started yet, so the first row never matches it.
        int nTaskID = -1;
        string szCategoryName = string.Empty;
        string szIconPath = String.Empty;
        string szTaskName = String.Empty;
        ListViewItem listItem = null;
        TaskInfo taskInfo;

        // Iterate through the tasks
        foreach(DataSetTasks.TasksRow row in tasksDataSet.Tasks)
        {
          if (row == null)
            continue;

          // A row with the same task ID as the previous row only adds its tag name to the current
          // item.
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

          // Before starting a new item, this finishes the previous one by adding its joined tags
          // as the second column. listItem cannot be null here, since nTaskID only rises above -1
          // after an item has been made.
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

          // Icons are appended in item order, so a success gives the newest index. For example,
          // the third icon added makes Count 3 and ImageIndex 2. A failure gives -1, meaning no
          // image.
          if (WRTools.AddToImageList(imageList, szIconPath))
          {
            listItem.ImageIndex = imageList.Images.Count - 1;
          }
          else
          {
            listItem.ImageIndex = -1;
          }
          ListViewItem i = listViewTasks.Items.Add(listItem);
          i.Tag = taskInfo;

          nTaskID = row.TaskID;
        }
        
        // The last item has no following row to close it, so its tags are added here.
        if (nTaskID > -1)
          listItem.SubItems.Add(szCategoryName);

        // The list of the previous load is let go.
        if (listViewTasks.SmallImageList != null)
          listViewTasks.SmallImageList.Dispose();
        listViewTasks.SmallImageList = imageList;
        // The same list serves the Icon view, so large icons show the same images.
        listViewTasks.LargeImageList = imageList;
      }
      
      // Setting the sorter re-sorts the items by the current column and order.
      listViewTasks.ListViewItemSorter = m_lvwColumnSorter;

      if (listViewTasks.SelectedItems.Count > 0)
        listViewTasks.SelectedItems[0].EnsureVisible();
    }

    /// <summary>
    /// Searches the items from the end for the one whose TaskInfo matches nTaskID. It returns if
    /// there is none, because the callback may carry any task's ID. Otherwise it rebuilds that item
    /// from the task's rows, using row 0 for the name and icon and every row for the tags.
    /// </summary>
    private void ChangeTask(int nTaskID)
    {
      // Find the ListViewItem for the task we need to change
      bool found = false;
      int selIndex = listViewTasks.Items.Count;
      while (false == found && selIndex > 0)
      {
        selIndex--;
        if (((TaskInfo)listViewTasks.Items[selIndex].Tag).TaskID == nTaskID)
          found = true;
      }
      // If TaskID is not found, then this call was not for us
      if (false == found)
        return;

      // The sorter is detached so the item can be replaced and selected by index; reattaching it
      // at the end re-sorts the list.
      listViewTasks.Sorting = SortOrder.None;
      listViewTasks.ListViewItemSorter = null;

      using (DataSetTasks dst = DBStaticMbr.dbinterface.GetTasks(nTaskID))
      {
        // With no rows, the existing item stays as it was.
        if (dst == null || dst.Tasks.Rows.Count == 0)
          return;

        // Create our new ListViewItem for the task
        DataSetTasks.TasksRow row = (DataSetTasks.TasksRow)dst.Tasks.Rows[0];
        ListViewItem newListItem =
          new ListViewItem(row.IsTaskNameNull() ? String.Empty : row.TaskName);

        // Create the task info
        string szIconPath = string.Empty;
        if (false == row.IsIconNameNull())
          szIconPath = WRTools.GetIconPath(m_szIconFolder, row.IconName);

        TaskInfo taskInfo = new TaskInfo(row.IsTaskNameNull() ? String.Empty : row.TaskName, szIconPath, row.TaskID);

        // Append all the tags
        string szCategoryNames = string.Empty;
        if (!row.IsCategoryNameNull())
          szCategoryNames = row.CategoryName;
        // Rows after the first differ only in tag name, so only their tags are joined on.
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

        // Add the icon image to the list
        if (WRTools.AddToImageList(listViewTasks.SmallImageList, taskInfo.IconPath))
        {
          newListItem.ImageIndex = listViewTasks.SmallImageList.Images.Count - 1;
        }
        else
        {
          newListItem.ImageIndex = -1;
        }

        // Associate our task info with the ListViewItem
        newListItem.Tag = taskInfo;

        // Clear selection and set our new ListViewItem
        listViewTasks.SelectedItems.Clear();
        // The new item replaces the old one at the same position, keeping its place until the
        // sort.
        listViewTasks.Items[selIndex] = newListItem;
        listViewTasks.Items[selIndex].Selected = true;
      }
      
      listViewTasks.ListViewItemSorter = m_lvwColumnSorter;
    }

    private void btnDelete_Click(object sender, System.EventArgs e)
    {
      DeleteSelectedTasks();
    }

    /// <summary>
    /// Asks for confirmation, then deletes the selected tasks one by one from the last selected to
    /// the first. This order keeps the earlier selection indices valid after each RemoveAt. A task
    /// whose database delete fails stays listed and selected.
    /// </summary>
    private void DeleteSelectedTasks()
    {
      if (m_fDeleteInProgress || listViewTasks.SelectedItems.Count == 0 ||
          ControlPanelMessage.ShowYesNoDialog("Are you sure you want to delete the selected macro(s)?") != DialogResult.Yes)
        return;

      // Prevent the user from hitting an OK and trying to commit changes that
      // they can no longer see.
      m_fDeleteInProgress = true;
      // The first selected index is remembered so a neighbouring item can be selected afterwards.
      int nIndex = listViewTasks.SelectedIndices[0];
      for (int i=listViewTasks.SelectedIndices.Count - 1; i >= 0; i--)
      {
        // SelectedItems[i] and SelectedIndices[i] refer to the same item.
        int taskID = ((TaskInfo)listViewTasks.SelectedItems[i].Tag).TaskID;
        if (false == DBStaticMbr.dbinterface.DeleteTask(taskID))
          continue;

        // Close the edit dialog if it's open
        EditDlgMgr.CloseEditDialog(EDIT_DLG_TYPE.DLG_TASKS, taskID);

        // Remove from task view
        listViewTasks.Items.RemoveAt(listViewTasks.SelectedIndices[i]);
      }

      if (listViewTasks.Items.Count > 0)
      {
        // Example: with five items and items 3 and 4 deleted, three items remain. nIndex 3 is not
        // below the count, so it drops to 2 and the new last item is selected.
        if (listViewTasks.Items.Count <= nIndex)
          nIndex--;
        listViewTasks.Items[nIndex].Selected = true;
      }

      ShowControls();
      // Runs after the list changes and before the guard flag is cleared.
      WRCommunication.WRComm.UpdateWRState();
      m_fDeleteInProgress = false;
    }

    private void ShowControls()
    {
      // Enable/Disable controls based on the selected index
      btnDelete.Enabled = (listViewTasks.SelectedIndices.Count > 0);
      // The edit, run and show-script buttons, like delete, need at least one selected item.
      btnProperties.Enabled = (listViewTasks.SelectedIndices.Count > 0);
      btnRunTask.Enabled = (listViewTasks.SelectedIndices.Count > 0);
      btnShowScript.Enabled = (listViewTasks.SelectedIndices.Count > 0);
    }

    private void btnProperties_Click(object sender, System.EventArgs e)
    {
      ShowTaskProperties();
    }

    private void ShowTaskProperties()
    {
      // Show the edit dialog for the selected task
      if (0 == listViewTasks.SelectedItems.Count)
        return;

      EditDlgMgr.ShowEditDialog(EDIT_DLG_TYPE.DLG_TASKS, ((TaskInfo)listViewTasks.SelectedItems[0].Tag).TaskID, new CALLBACK(ChangeTask));
    }

    private void listViewTasks_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
    {
      // Clicking the current sort column flips its order; clicking another column sorts by it in
      // ascending order. For example, Name ascending, then a click on Name, gives descending; a
      // click on Tags then gives Tags ascending.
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

      listViewTasks.Sort();
    }

    private void btnShowScript_Click(object sender, System.EventArgs e)
    {
      if (listViewTasks.SelectedItems.Count == 0)
        return;

      WRComm.ShowScript(((TaskInfo)listViewTasks.SelectedItems[0].Tag).TaskID);
    }

    private void listViewTasks_DoubleClick(object sender, System.EventArgs e)
    {
      ShowTaskProperties();
    }

    private void listViewTasks_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      // The note shows the first selected task's TaskNote and is cleared when nothing is selected.
      if (listViewTasks.SelectedIndices.Count > 0)
      {
        TaskInfo taskInfo = (TaskInfo)listViewTasks.SelectedItems[0].Tag;
        if (null != taskInfo)
        {
          textBoxNote.Text = taskInfo.TaskNote;
        }
      }
      else
      {
        textBoxNote.Text = string.Empty;
      }
      ShowControls();
    }

    private void btnRunTask_Click(object sender, System.EventArgs e)
    {
      // Run the currently selected task.
      if (listViewTasks.SelectedItems.Count == 0)
        return;

      WRComm.RunTask(((TaskInfo)listViewTasks.SelectedItems[0].Tag).TaskID);
    }

    private void listViewTasks_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      int nKeyChar = e.KeyChar;
      // Ctrl+A produces key character 1; it selects every item and stops further handling of the
      // key.
      if(nKeyChar == 1)
      {
        IEnumerator iterator = listViewTasks.Items.GetEnumerator();
        while(iterator.MoveNext())
        {
          ((ListViewItem)iterator.Current).Selected = true;
        }
        e.Handled = true;
      }
    }

    private void LinkTasks_Load(object sender, System.EventArgs e)
    {
      InitColumnSorter();
      SetIconFolder();
      // Login tasks start hidden, matching the checkbox's default Checked state.
      InitListViewTasks(true);
      cboxView.Items.Add(new CView("Details", System.Windows.Forms.View.Details));
      cboxView.Items.Add(new CView("Icon", System.Windows.Forms.View.LargeIcon));
      cboxView.Items.Add(new CView("List", System.Windows.Forms.View.List));
      // Setting the index raises SelectedIndexChanged, which applies the Details view.
      cboxView.SelectedIndex = 0;
      ShowControls();
    }

    private void cboxView_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      listViewTasks.View = ((CView)cboxView.SelectedItem).Type;
    }

    private void textBoxNote_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      // The note box is read-only, so any key typed in it offers to open the editor for the
      // selected task.
      if ((listViewTasks.SelectedItems.Count > 0) && (DialogResult.Yes == ControlPanelMessage.ShowYesNoDialog("Do you want to edit this Macro?")))
      {
        ShowTaskProperties();
      }
    }

    private void listViewTasks_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      if (Keys.Delete == e.KeyCode)
      {
        // Goes through the same confirmation and deletion path as the Delete button.
        DeleteSelectedTasks();
      }
    }

    private void checkBoxHideLoginTasks_CheckedChanged(object sender, EventArgs e)
    {
      // A reload clears the selection, so the note and buttons update through the selection
      // handler.
      InitListViewTasks(checkBoxHideLoginTasks.Checked);
    }
  }
}
