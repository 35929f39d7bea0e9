using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using BelveMex;
using EldaFen;
using WRCommunication;
using Xunit;

namespace Tests
{
	// The Macros and Bookmarks pages and the macro dialogs, driven through their own handlers, on
	// a copy of the template and with the stand-in host up (.ci/run).
	[Collection("Database")]
	public class MacrosTests : IDisposable
	{
		private readonly DBInterface db = DBStaticMbr.dbinterface;
		private int nMacroID, nIconID, nWorkID;

		public MacrosTests()
		{
			bool bInvalidPwd;
			Assert.True(db.OpenDatabase(TestDb.FreshCopy(), "", out bInvalidPwd));
			string szIconName;
			Assert.True(db.GetFirstIcon(null, out szIconName, out nIconID));
			Assert.True(db.AddCategory(null, "Work", nIconID));
			nWorkID = db.GetLastID(null);
			Assert.True(db.AddCategory(null, "Home", nIconID));
			nMacroID = AddTask("Mail.box", 0, 0);
		}

		public void Dispose()
		{
			db.CloseDatabase();
		}

		// Macros and bookmarks share the Tasks table: each page lists its own kind, with the tags;
		// login macros show only once "Hide login macros" is unchecked. Run posts RUN_TASK.
		[Fact]
		public void PagesListTheirOwnKindAndRunPostsRunTaskWithTheMacrosId()
		{
			AddTask("Login to mail", 1, 0);
			int nBookmarkID = AddTask("News", 0, (int)TASK_FLAG_BITS.BOOKMARK);
			LinkTasks macros = new LinkTasks();
			macros.CreateControl(); // Load
			ListView list = Get<ListView>(macros, "listViewTasks");
			Assert.Equal(1, list.Items.Count);
			Assert.Equal(new[] { "Mail.box", "Work, Home" }, new[] { list.Items[0].Text, list.Items[0].SubItems[1].Text });
			list.Items[0].Selected = true;
			Call(macros, "btnRunTask_Click", null, EventArgs.Empty);
			Assert.Equal(HostLine(E_UI_2_WR_COMMUNICATION.E_UI_2_WR_RUN_TASK, nMacroID), LastHostLine());

			Get<CheckBox>(macros, "checkBoxHideLoginTasks").Checked = false;
			Assert.Equal(2, list.Items.Count);
			LinkBookmarks bookmarks = new LinkBookmarks();
			bookmarks.CreateControl();
			list = Get<ListView>(bookmarks, "listViewBookmarks");
			Assert.Equal(1, list.Items.Count);
			Assert.Equal(nBookmarkID, ((TaskInfo)list.Items[0].Tag).TaskID);
		}

		// Save stores the new name and replaces the tags with those typed; the host is told.
		[Fact]
		public void EditStoresTheNameAndTheTags()
		{
			FormTaskProperties form = OpenMacro();
			Get<TextBox>(form, "textTaskName").Text = "Webmail";
			Get<TextBox>(form, "txtCateg").Text = "home";
			Call(form, "Applay_Click", null, EventArgs.Empty);
			DataSetTasks tasks = db.GetTasks(nMacroID);
			Assert.Equal(1, tasks.Tasks.Count);
			Assert.Equal(new[] { "Webmail", "Home" }, new[] { tasks.Tasks[0].TaskName, tasks.Tasks[0].CategoryName });
			Assert.Equal(HostLine(E_UI_2_WR_COMMUNICATION.E_UI_2_WR_STATE_CHANGED, 0), LastHostLine());
		}

		// A bookmark saved with other tags only keeps the note that is stored, even one changed
		// since its dialog was filled.
		[Fact]
		public void BookmarkSavedWithOtherTagsKeepsItsStoredNote()
		{
			int nBookmarkID = AddTask("News", 0, (int)TASK_FLAG_BITS.BOOKMARK);
			FormBookmarkProperties form = new FormBookmarkProperties(nBookmarkID);
			Assert.True(form.InitDialogFromBookmarkID());
			Call(form, "FormBookmarkProperties_Load", null, EventArgs.Empty);
			Assert.True(db.ExecuteNonQueryCommand(null, String.Format("UPDATE Tasks SET Note = 'read later' WHERE TaskID = {0}", nBookmarkID)));
			Get<TextBox>(form, "txtCateg").Text = "Home";
			Call(form, "Applay_Click", null, EventArgs.Empty);
			Assert.Equal("Home", db.GetTasks(nBookmarkID).Tasks[0].CategoryName);
			Assert.Equal("read later", db.GetTaskNote(nBookmarkID));
		}

		// Delete (what the page's Delete does once confirmed) hides the macro from the page.
		[Fact]
		public void DeletedMacroIsNoLongerListed()
		{
			LinkTasks macros = new LinkTasks();
			macros.CreateControl();
			Assert.Equal(1, Get<ListView>(macros, "listViewTasks").Items.Count);
			Assert.True(db.DeleteTask(nMacroID));
			macros = new LinkTasks();
			macros.CreateControl();
			Assert.Equal(0, Get<ListView>(macros, "listViewTasks").Items.Count);
		}

		// "Add shortcut to > Favorites" writes one .url per tag, under Favorites\Web Replay\<tag>
		// (Mono has no Favorites folder: it is the current one).
		[Fact]
		public void FavoritesShortcutIsWrittenUnderEachTagWithTheTaskId()
		{
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(dir);
			Environment.CurrentDirectory = dir;
			FormTaskProperties form = OpenMacro();
			Call(form, "ShortcutMenuItem_OnClick", Get<ContextMenu>(form, "contextMenuShortcuts").MenuItems[0], EventArgs.Empty);
			foreach (string tag in new[] { "Work", "Home" })
				Assert.Contains("URL=webreplay:task?id=" + nMacroID + "&name=Mail.box\r\n",
					File.ReadAllText(Path.Combine(dir, "Web Replay", tag, "Mail.box.url")));
		}

		// A tag's Favorites shortcut is its folder, holding a shortcut to each of its macros.
		[Fact]
		public void TagShortcutInFavoritesHoldsItsMacros()
		{
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(dir);
			Environment.CurrentDirectory = dir;
			string szErr;
			Assert.True(ShortcutTools.ShortcutMgr.CreateCategoryShortcut(nWorkID, "Work", "",
				ShortcutTools.E_SHORTCUT_LOCATION.E_LOCATION_FAVORITES, out szErr));
			Assert.Contains("URL=webreplay:task?id=" + nMacroID + "&name=Mail.box\r\n",
				File.ReadAllText(Path.Combine(dir, "Web Replay", "Work", "Mail.box.url")));
		}

		// The scheduled task is named after the cleaned macro name and runs WRScheduler.exe, beside
		// WebReplay.exe, with the macro's own name.
		[Fact]
		public void ScheduleSavesATaskThatRunsTheSchedulerWithTheMacrosName()
		{
			string job = Path.Combine(Environment.GetEnvironmentVariable("WR_HOST"), "Tasks", "Mail box.job");
			File.Delete(job);
			FormScheduleTask form = new FormScheduleTask("Mail.box", nMacroID);
			Call(form, "FormScheduleTask_Load", null, EventArgs.Empty);
			Call(form, "Applay_Click", null, EventArgs.Empty);
			Assert.Equal(DialogResult.OK, form.DialogResult);
			string[] lines = File.ReadAllLines(job);
			Assert.EndsWith("/WRScheduler.exe", lines[0]);
			Assert.Equal("Parameters=5 /runtask:\"Mail.box\"", lines[1]);
			Assert.StartsWith("Trigger=Daily ", lines[4]);
		}

		private FormTaskProperties OpenMacro()
		{
			FormTaskProperties form = new FormTaskProperties(nMacroID);
			Assert.True(form.InitDialogFromTaskID());
			Call(form, "FormTaskProperties_Load", null, EventArgs.Empty);
			return form;
		}

		// A recorded task as the background program stores it, with the tags Work and Home.
		private int AddTask(string szName, int nType, int nFlags)
		{
			DBStaticMbr.transaction = db.ConnectionStorage.BeginTransaction();
			Assert.True(db.ExecuteNonQueryCommand(DBStaticMbr.transaction, String.Format("INSERT INTO Tasks(TaskName, Note, Script, IconID, TaskType, Flags, Created) values('{0}', 'note', '<TASK URL=\"http://news.example/\"/>', {1}, {2}, {3}, GetDate())",
				szName, nIconID, nType, nFlags)));
			int nTaskID = db.GetLastID(DBStaticMbr.transaction);
			Assert.True(db.AddTaskToCategory(DBStaticMbr.transaction, nTaskID, "Work"));
			Assert.True(db.AddTaskToCategory(DBStaticMbr.transaction, nTaskID, "Home"));
			DBStaticMbr.transaction.Commit();
			return nTaskID;
		}

		private static string HostLine(E_UI_2_WR_COMMUNICATION enMsg, int nArg)
		{
			return String.Format("PostMessage \"BelveMex to WebReplay comm msg\" {0} {1}", (int)enMsg, nArg);
		}

		private static string LastHostLine()
		{
			string[] lines = File.ReadAllLines(Path.Combine(Environment.GetEnvironmentVariable("WR_HOST"), "log"));
			return lines[lines.Length - 1];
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
