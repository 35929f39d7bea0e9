using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using BelveMex;
using EldaFen;
using Xunit;

namespace Tests
{
	// The Safe notes and Tags pages and their dialogs, driven through their own handlers, on a
	// copy of the template with the tags Work and Home.
	[Collection("Database")]
	public class NotesTagsTests : IDisposable
	{
		private readonly DBInterface db = DBStaticMbr.dbinterface;
		private readonly Form host = new Form();
		private int nIconID, nWorkID, nHomeID;

		public NotesTagsTests()
		{
			bool bInvalidPwd;
			Assert.True(db.OpenDatabase(TestDb.FreshCopy(), "", out bInvalidPwd));
			string szIconName;
			Assert.True(db.GetFirstIcon(null, out szIconName, out nIconID));
			Assert.True(db.AddCategory(null, "Work", nIconID));
			nWorkID = db.GetLastID(null);
			Assert.True(db.AddCategory(null, "Home", nIconID));
			nHomeID = db.GetLastID(null);
		}

		public void Dispose()
		{
			host.Dispose();
			db.CloseDatabase();
		}

		// Add (id -1) saves the note with the checked tag; the Tags page lists it under that tag, the
		// Safe notes page shows its text, and Delete, once confirmed, hides it.
		[Fact]
		public void NewNoteListsUnderItsTagReadsBackAndDeleteHidesIt()
		{
			int nNoteID = -1;
			FormSafeNoteProperties dlg = new FormSafeNoteProperties(-1);
			dlg.Callback = delegate(int nID) { nNoteID = nID; };
			Get<TextBox>(dlg, "txtName").Text = "Bank";
			Get<TextBox>(dlg, "txtNote").Text = "PIN 1234";
			CheckedListBox tags = Get<CheckedListBox>(dlg, "clbTags");
			tags.SetItemChecked(tags.Items.IndexOf(Find(tags.Items, nHomeID)), true);
			Answer(() => Call(dlg, "Applay_Click", null, EventArgs.Empty), null);
			Assert.True(nNoteID > 0);
			Assert.Equal("Home", db.GetCategoriesForSafeNoteID(nNoteID).Categories[0].CategoryName);

			// Edit reads the note back and saves the new text, keeping the tag.
			FormSafeNoteProperties edit = new FormSafeNoteProperties(nNoteID);
			Assert.True(edit.InitDialogFromSafeNoteID());
			Assert.Equal("Bank", Get<TextBox>(edit, "txtName").Text);
			Get<TextBox>(edit, "txtNote").Text = "PIN 4321";
			Answer(() => Call(edit, "Applay_Click", null, EventArgs.Empty), null);

			LinkCategories page = Show(new LinkCategories());
			Select(page, nHomeID);
			ListViewItem item = Get<ListView>(page, "listViewObjects").Items[0];
			Assert.Equal(new[] { "Bank", "Home", "Safe note" }, new[] { item.Text, item.SubItems[1].Text, item.SubItems[2].Text });

			LinkSafeNotes notes = Show(new LinkSafeNotes());
			ListView list = Get<ListView>(notes, "listViewNotes");
			Assert.Single(list.Items);
			list.Items[0].Selected = true;
			Assert.Equal("PIN 4321", Get<TextBox>(notes, "textBox").Text);
			Answer(() => Call(notes, "btnDelete_Click", null, EventArgs.Empty), f => f.DialogResult = DialogResult.Yes);
			Assert.Empty(list.Items);
			Assert.Empty(db.GetSafeNotesNames().SafeNotes);
		}

		// A macro whose only tag is deleted gets the tag chosen in the relocation dialog.
		[Fact]
		public void DeletingATagMovesItsOnlyMacroToTheChosenTag()
		{
			DBStaticMbr.transaction = db.ConnectionStorage.BeginTransaction();
			Assert.True(db.ExecuteNonQueryCommand(DBStaticMbr.transaction, String.Format("INSERT INTO Tasks(TaskName, IconID, Created) values('Mail', {0}, GetDate())", nIconID)));
			int nTaskID = db.GetLastID(DBStaticMbr.transaction);
			Assert.True(db.AddTaskToCategory(DBStaticMbr.transaction, nTaskID, nWorkID));
			DBStaticMbr.transaction.Commit();

			LinkCategories page = Show(new LinkCategories());
			Select(page, nWorkID);
			Assert.Equal("FormRelocateTasks", Answer(() => Call(page, "btnDelete_Click", null, EventArgs.Empty), f =>
			{
				ListBox choices = Get<ListBox>(f, "listBoxCategories");
				choices.SelectedItem = Find(choices.Items, nHomeID);
				((Button)f.Controls.Find("Applay", true)[0]).PerformClick();
			}));
			Assert.True(db.IsTaskInCategory(null, nHomeID, nTaskID));
			Assert.Empty(db.GetCategories().Categories.Select("CategoryID = " + nWorkID));
			Assert.Null(Find(Get<ListView>(page, "listViewCategories").Items, nWorkID));
		}

		// Tag 1 can't be deleted: the page says so and the tag stays.
		[Fact]
		public void TagOneIsRefused()
		{
			LinkCategories page = Show(new LinkCategories());
			Select(page, 1);
			Assert.NotNull(Answer(() => Call(page, "btnDelete_Click", null, EventArgs.Empty), f => f.DialogResult = DialogResult.OK));
			Assert.Single(db.GetCategories().Categories.Select("CategoryID = 1"));
		}

		// Add tag lists the tag named in its dialog; the tag's dialog renames it.
		[Fact]
		public void AddedTagIsListedAndItsDialogRenamesIt()
		{
			LinkCategories page = Show(new LinkCategories());
			Assert.Equal("FormAddCategory", Answer(() => Call(page, "btnAdd_Click", null, EventArgs.Empty), f =>
			{
				Get<TextBox>(f, "txtName").Text = "Bills";
				((Button)f.Controls.Find("Applay", true)[0]).PerformClick();
			}));
			int nTagID = ((CategoryInfo)Get<ListView>(page, "listViewCategories").FindItemWithText("Bills").Tag).CategoryID;
			FormTagProperties dlg = new FormTagProperties(nTagID);
			Assert.True(dlg.InitDialogFromTagID());
			Get<TextBox>(dlg, "txtName").Text = "Invoices";
			Answer(() => Call(dlg, "Applay_Click", null, EventArgs.Empty), null);
			Assert.Equal("Invoices", db.GetCategoryName(nTagID));
		}

		// Dropping a login on another tag with Ctrl copies it there; without Ctrl it moves it.
		[Fact]
		public void CtrlDragCopiesALoginAndPlainDragMovesIt()
		{
			int nLoginID = AddLogin(nWorkID);
			LinkCategories page = Show(new LinkCategories());
			Select(page, nWorkID);
			Drop(page, 1 | 8, nHomeID);
			Assert.True(db.IsLoginInCategory(null, nWorkID, nLoginID) && db.IsLoginInCategory(null, nHomeID, nLoginID));
			Drop(page, 1, 1);
			Assert.False(db.IsLoginInCategory(null, nWorkID, nLoginID));
			Assert.True(db.IsLoginInCategory(null, 1, nLoginID) && db.IsLoginInCategory(null, nHomeID, nLoginID));
		}

		// What is dragged from elsewhere (a file) is refused and doesn't stop a picked tag from
		// showing its items. A drop the database refuses is undone, and so is nothing when no tag
		// is picked any more; neither ends the page.
		[Fact]
		public void DropsThatCantBeDoneLeaveTheTagsAsTheyWere()
		{
			int nLoginID = AddLogin(nWorkID);
			LinkCategories page = Show(new LinkCategories());
			ListView tags = Get<ListView>(page, "listViewCategories");
			DragEventArgs file = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { "notes.txt" }), 1, 0, 0, DragDropEffects.All, DragDropEffects.None);
			Call(page, "listViewCategories_DragOver", tags, file);
			Assert.Equal(DragDropEffects.None, file.Effect);
			Select(page, nWorkID);
			Assert.Single(Get<ListView>(page, "listViewObjects").Items);

			Assert.True(db.ExecuteNonQueryCommand(null, "CREATE TRIGGER refuse BEFORE INSERT ON CategoryLogin BEGIN SELECT RAISE(ABORT, 'refused'); END"));
			Drop(page, 1, nHomeID);
			Assert.True(db.IsLoginInCategory(null, nWorkID, nLoginID));

			page.GetType().GetField("m_fDragState", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(page, false);	// as the page's own drag ends
			tags.SelectedItems.Clear();
			Drop(page, 1, nHomeID);
			Assert.True(db.IsLoginInCategory(null, nWorkID, nLoginID));
		}

		// After the tags are sorted again, a filter box still reloads the picked tag's items.
		[Fact]
		public void SortedTagsKeepThePickedOne()
		{
			AddLogin(nWorkID);
			LinkCategories page = Show(new LinkCategories());
			Select(page, nWorkID);
			Call(page, "listViewCategories_ColumnClick", null, new ColumnClickEventArgs(0));
			CheckBox logins = Get<CheckBox>(page, "chkLogins");
			logins.Checked = false;
			logins.Checked = true;
			Assert.Equal("Mail", Get<ListView>(page, "listViewObjects").Items[0].Text);
		}

		// A login named Mail with the tag nTagID; returns its id.
		private int AddLogin(int nTagID)
		{
			DBStaticMbr.transaction = db.ConnectionStorage.BeginTransaction();
			Assert.True(db.ExecuteNonQueryCommand(DBStaticMbr.transaction, String.Format("INSERT INTO Logins(IconID, LoginName, DateCreated) values({0}, 'Mail', GetDate())", nIconID)));
			int nLoginID = db.GetLastID(DBStaticMbr.transaction);
			Assert.True(db.AddLoginToCategory(DBStaticMbr.transaction, nLoginID, nTagID));
			DBStaticMbr.transaction.Commit();
			return nLoginID;
		}

		// Mono's X11 drag and drop gives KeyState 0 on every event: with no Ctrl held it is a Move.
		[Fact]
		public void DragWithNoKeyStateAsUnderMonoIsAMove()
		{
			LinkCategories page = Show(new LinkCategories());
			DragEventArgs e = new DragEventArgs(new DataObject(new ArrayList()), 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
			Call(page, "listViewCategories_DragOver", Get<ListView>(page, "listViewCategories"), e);
			Assert.Equal(DragDropEffects.Move, e.Effect);
		}

		// Drags the shown items onto the tag nTagID with these key/button bits, as Windows would.
		private void Drop(LinkCategories page, int nKeyState, int nTagID)
		{
			ArrayList items = new ArrayList();
			foreach (ListViewItem item in Get<ListView>(page, "listViewObjects").Items)
				items.Add(new DropInfo((DropInfo)item.Tag));
			ListView tags = Get<ListView>(page, "listViewCategories");
			Rectangle bounds = ((ListViewItem)Find(tags.Items, nTagID)).Bounds;
			Point pt = tags.PointToScreen(new Point(bounds.Left + 2, bounds.Top + bounds.Height / 2));
			DragEventArgs e = new DragEventArgs(new DataObject(items), nKeyState, pt.X, pt.Y, DragDropEffects.All, DragDropEffects.None);
			Call(page, "listViewCategories_DragOver", tags, e);
			Call(page, "listViewCategories_DragDrop", tags, e);
		}

		private T Show<T>(T page) where T : Control
		{
			host.Controls.Add(page);
			host.Show();
			return page;
		}

		private static void Select(LinkCategories page, int nTagID)
		{
			((ListViewItem)Find(Get<ListView>(page, "listViewCategories").Items, nTagID)).Selected = true;
		}

		// The item (or list item) whose CategoryInfo has this id, or null.
		private static object Find(IEnumerable items, int nTagID)
		{
			foreach (object item in items)
			{
				CategoryInfo tag = (item is ListViewItem ? ((ListViewItem)item).Tag : item) as CategoryInfo;
				if (tag != null && tag.CategoryID == nTagID)
					return item;
			}
			return null;
		}

		// Runs the handler and gives the first modal window it opens to step (null: cancel); any
		// later one is cancelled. Returns the type name of the first one, if any.
		private static string Answer(Action run, Action<Form> step)
		{
			string szSeen = null;
			using (Timer timer = new Timer())
			{
				timer.Interval = 50;
				timer.Tick += delegate
				{
					foreach (Form f in Application.OpenForms)
						if (f.Modal && f.Visible && f.DialogResult == DialogResult.None)
						{
							Action<Form> act = (szSeen == null ? step : null) ?? (dlg => dlg.DialogResult = DialogResult.Cancel);
							szSeen = szSeen ?? f.GetType().Name;
							act(f);
							return;
						}
				};
				timer.Start();
				run();
			}
			return szSeen;
		}

		private static object Call(object obj, string szMethod, params object[] args)
		{
			return obj.GetType().GetMethod(szMethod, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(obj, args);
		}

		private static T Get<T>(object obj, string szField)
		{
			return (T)obj.GetType().GetField(szField, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);
		}
	}
}
