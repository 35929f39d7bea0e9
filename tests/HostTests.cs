using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BelveMex;
using EldaFen;
using WRCommunication;
using Xunit;

namespace Tests
{
	// WRComm and the stand-in host (stubs/host, stubs/native/user32.c).
	[Collection("Database")]
	public class HostTests : IDisposable
	{
		static readonly string Host = Environment.GetEnvironmentVariable("WR_HOST");

		public void Dispose()
		{
			DBStaticMbr.dbinterface.CloseDatabase();
		}

		// Without the host Main refuses to start ("Please sign in"); with it the host is told the
		// window its notifications go to.
		[Fact]
		public void InitializeCommunicationNeedsTheHostAndGivesItTheWindow()
		{
			string up = Path.Combine(Host, "up");
			using (formSetup frm = new formSetup(SETTINGS_TAB_PAGE.TAB_NO_PAGE, 0))
			{
				File.Delete(up);
				try { Assert.False(WRComm.InitializeCommunication(frm)); }
				finally { File.WriteAllText(up, ""); }
				Assert.True(WRComm.InitializeCommunication(frm));
				Form wnd = (Form)typeof(WRComm).GetField("m_WRComm", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
				Assert.Equal(String.Format("PostMessage \"BelveMex to WebReplay comm msg\" {0} {1}", (int)E_UI_2_WR_COMMUNICATION.E_UI_2_WR_INIT, wnd.Handle),
					File.ReadAllLines(Path.Combine(Host, "log")).Last());
			}
		}

		// `send DISPLAY_PAGE 3` reaches WRComm.WndProc, which loads the Tags page in the running Studio.
		[Fact]
		public void DisplayPageNotificationLoadsThatPage()
		{
			Assert.True(formSetup.OpenDatabase());
			using (formSetup frm = new formSetup(SETTINGS_TAB_PAGE.TAB_NO_PAGE, 0))
			{
				Assert.True(WRComm.InitializeCommunication(frm));
				frm.Show();
				Assert.IsType<LinkHOME>(Page(frm));
				Send("DISPLAY_PAGE", (int)SETTINGS_TAB_PAGE.TAB_CATEG_PAGE);
				WaitUntil(() => Page(frm) is LinkCategories);
				Assert.IsType<LinkCategories>(Page(frm));
			}
		}

		// Help › Tutorials hands its address to the browser (under Mono through xdg-open, which calls
		// the browser stand-in stubs/host/browser); the address shows in the host's log.
		[Fact]
		public void TutorialsOpensItsAddressInTheBrowser()
		{
			string log = Path.Combine(Host, "log"), line = "browser http://www.vendor.example/tutorials/webreplay";
			using (formSetup frm = new formSetup(SETTINGS_TAB_PAGE.TAB_NO_PAGE, 0))
				SearchSettingsTests.Call(frm, "takeATourToolStripMenuItem_Click");
			WaitUntil(() => File.Exists(log) && File.ReadAllLines(log).Contains(line));
			Assert.Contains(line, File.ReadAllLines(log));
		}

		// Waits up to 10 s, handling the window messages, for what another process or a posted message does.
		private static void WaitUntil(Func<bool> done)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done() && watch.ElapsedMilliseconds < 10000)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		// The page formSetup shows in its panel.
		internal static CustomUserControl Page(formSetup frm)
		{
			return (CustomUserControl)typeof(formSetup).GetField("m_usrCtrlPresentForm", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(frm);
		}

		private static void Send(string szName, int nArg)
		{
			string send = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "stubs", "host", "send");
			using (Process p = Process.Start(new ProcessStartInfo("bash", String.Format("\"{0}\" {1} {2}", send, szName, nArg)) { UseShellExecute = false }))
				Assert.True(p.WaitForExit(10000) && p.ExitCode == 0);
		}
	}
}
