using System;
using System.Threading;
using System.Windows.Forms;

namespace BelveMex
{
	/// <summary>
	/// Runs a WORK on a worker thread while a modal wait dialog keeps the user out of the Studio.
	/// The dialog closes when the work ends. Cancel, when allowed, closes it at once and sets
	/// WorkCanceled, which the work polls; the worker runs on until it returns, and IsThreadBusy
	/// stays true until then. The result is the work's return value, null when it threw or was
	/// cancelled.
	/// </summary>
	public static class CustomThreadMgr
	{
		static volatile bool m_fBusy = false;
		static volatile bool m_fCanceled = false;

		public static bool IsThreadBusy { get { return m_fBusy; } }
		public static bool WorkCanceled { get { return m_fCanceled; } }

		public static object RunThreadWithWaitDlg(WORK work, object param, bool fCancelable)
		{
			object result = null;
			Thread thread = new Thread(delegate()
			{
				try
				{
					result = work(param);
				}
				catch (Exception exc)
				{
					ControlPanelMessage.ShowAssertOnly(exc.Message);
				}
				finally
				{
					m_fBusy = false;
				}
			});
			thread.IsBackground = true;
			thread.SetApartmentState(ApartmentState.STA);
			m_fBusy = true;
			m_fCanceled = false;
			using (FormWait dlg = new FormWait(thread, fCancelable))
			{
				thread.Start();
				if (DialogResult.OK != dlg.ShowDialog())
				{
					m_fCanceled = true;
					return null;
				}
			}
			return result;
		}

		/// <summary>
		/// The wait dialog: closes itself with OK once the thread has ended.
		/// </summary>
		private class FormWait : Form
		{
			private Thread m_thread;
			private System.ComponentModel.IContainer components = null;
			private Label labelWait;
			private ProgressBar progressBar;
			private Button btnCancel;
			private System.Windows.Forms.Timer timer;

			public FormWait(Thread thread, bool fCancelable)
			{
				m_thread = thread;
				InitializeComponent();
				btnCancel.Visible = fCancelable;
			}

			private void timer_Tick(object sender, EventArgs e)
			{
				if (!m_thread.IsAlive)
				{
					timer.Stop();
					this.DialogResult = DialogResult.OK;
				}
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing && (components != null))
				{
					components.Dispose();
				}
				base.Dispose(disposing);
			}

			#region Designer
			private void InitializeComponent()
			{
				this.components = new System.ComponentModel.Container();
				this.labelWait = new System.Windows.Forms.Label();
				this.progressBar = new System.Windows.Forms.ProgressBar();
				this.btnCancel = new System.Windows.Forms.Button();
				this.timer = new System.Windows.Forms.Timer(this.components);
				this.SuspendLayout();
				// 
				// labelWait
				// 
				this.labelWait.Location = new System.Drawing.Point(12, 15);
				this.labelWait.Name = "labelWait";
				this.labelWait.Size = new System.Drawing.Size(290, 20);
				this.labelWait.TabIndex = 0;
				this.labelWait.Text = "Please wait...";
				// 
				// progressBar
				// 
				this.progressBar.Location = new System.Drawing.Point(15, 40);
				this.progressBar.Name = "progressBar";
				this.progressBar.Size = new System.Drawing.Size(287, 18);
				this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
				this.progressBar.TabIndex = 1;
				// 
				// btnCancel
				// 
				this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
				this.btnCancel.Location = new System.Drawing.Point(227, 68);
				this.btnCancel.Name = "btnCancel";
				this.btnCancel.Size = new System.Drawing.Size(75, 23);
				this.btnCancel.TabIndex = 2;
				this.btnCancel.Text = "&Cancel";
				// 
				// timer
				// 
				this.timer.Enabled = true;
				this.timer.Interval = 100;
				this.timer.Tick += new System.EventHandler(this.timer_Tick);
				// 
				// FormWait
				// 
				this.CancelButton = this.btnCancel;
				this.ClientSize = new System.Drawing.Size(314, 101);
				this.ControlBox = false;
				this.Controls.Add(this.labelWait);
				this.Controls.Add(this.progressBar);
				this.Controls.Add(this.btnCancel);
				this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
				this.Name = "FormWait";
				this.ShowInTaskbar = false;
				this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
				this.Text = "Web Replay";
				this.ResumeLayout(false);
			}
			#endregion
		}
	}
}
