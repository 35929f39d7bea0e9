/*
 * A dialog that creates a Windows scheduled task which runs WRScheduler.exe once a day for the
 * task name given to the constructor. The constructor stores that name, the Load handler copies a
 * cleaned version into the text box and attaches the click handler to the inherited Applay button,
 * and the click handler builds the task and opens its schedule page. m_szTaskName is read by both
 * handlers, and m_fScheduleInProgress blocks re-entry while a task is being built.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

using WRCommunication;

namespace BelveMex
{
    /// <summary>
    /// The class is not declared partial, so panelBackground and Applay come from CustomDialog;
    /// InitializeComponent only adds this dialog's controls to that panel.
    /// </summary>
    public class FormScheduleTask : BelveMex.CustomDialog
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtTaskName;
        private System.Windows.Forms.CheckBox chkAutoLogin;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// This is the raw name. It is shown cleaned in the text box but passed unchanged in the
        /// /runtask argument.
        /// </summary>
        private string m_szTaskName;
        private int m_nID;
        private bool m_fScheduleInProgress;

        /// <summary>
        /// The fields are set after InitializeComponent. This still works because the Load handler
        /// that reads m_szTaskName runs only when the form is shown.
        /// </summary>
        public FormScheduleTask(string szTaskName, int nID)
        {
            InitializeComponent();
            m_szTaskName = szTaskName;
            m_nID = nID;
        }

        private System.ComponentModel.Container components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) 
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormScheduleTask));
            this.label1 = new System.Windows.Forms.Label();
            this.txtTaskName = new System.Windows.Forms.TextBox();
            this.chkAutoLogin = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.panelBackground.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBackground
            // 
            this.panelBackground.Controls.Add(this.chkAutoLogin);
            this.panelBackground.Controls.Add(this.label2);
            this.panelBackground.Controls.Add(this.txtTaskName);
            this.panelBackground.Controls.Add(this.label1);
            this.panelBackground.Size = new System.Drawing.Size(474, 173);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(67, 15);
            this.label1.TabIndex = 3;
            this.label1.Text = "Task name:";
            // 
            // txtTaskName
            // 
            this.txtTaskName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTaskName.Location = new System.Drawing.Point(109, 25);
            this.txtTaskName.Name = "txtTaskName";
            this.txtTaskName.Size = new System.Drawing.Size(338, 23);
            this.txtTaskName.TabIndex = 0;
            // 
            // chkAutoLogin
            // 
            this.chkAutoLogin.AutoSize = true;
            this.chkAutoLogin.Location = new System.Drawing.Point(25, 68);
            this.chkAutoLogin.Name = "chkAutoLogin";
            this.chkAutoLogin.Size = new System.Drawing.Size(82, 19);
            this.chkAutoLogin.TabIndex = 1;
            this.chkAutoLogin.Text = "Auto login";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.label2.Location = new System.Drawing.Point(21, 98);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(426, 71);
            this.label2.TabIndex = 2;
            this.label2.Text = "Tip. Select auto-login if you want your task to be executed even when your databa" +
                "se is locked. Password might be visible to administrators on this computer.";
            // 
            // FormScheduleTask
            // 
            this.ClientSize = new System.Drawing.Size(474, 220);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormScheduleTask";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Task scheduler";
            this.Load += new System.EventHandler(this.FormScheduleTask_Load);
            this.panelBackground.ResumeLayout(false);
            this.panelBackground.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Without a backslash, as for a plain "jdoe", the whole name is returned unchanged.
        /// </summary>
        private string GetWindowsUserName()
        {
            string sUserName = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
            // "DOMAIN\jdoe" gives "jdoe". A name ending in '\' gives "", which the caller rejects.
            int nFound = sUserName.LastIndexOf('\\');
            if (nFound != -1)
            {
                if (nFound + 1 < sUserName.Length)
                    sUserName = sUserName.Substring(nFound + 1);
                else
                    sUserName = "";
            }
            return sUserName;
        }

        private void Applay_Click(object sender, System.EventArgs e)
        {
            // Showing the property sheet below is modal, so a second click could start a second
            // task while the first is still open. This flag drops such clicks.
            if (m_fScheduleInProgress == true)
                return;

            m_fScheduleInProgress = true;
            try
            {
                
                TaskScheduler.Task task;
                TaskScheduler.ScheduledTasks cTasks;
                StringBuilder sTaskName;
                // Only ArgumentException is handled here: its message is shown and the method
                // returns. Any other exception, including the null-task one below, goes to the
                // outer catch. In both cases DialogResult stays unset and the dialog stays open,
                // and the finally block still clears the flag.
                try
                {
                    cTasks = new TaskScheduler.ScheduledTasks();
                    sTaskName = new StringBuilder(txtTaskName.Text);
                    // Characters that cannot appear in a task name become spaces. The '.' is
                    // replaced here even though the Load handler leaves it in the text box.
                    sTaskName.Replace('\\', ' ');
                    sTaskName.Replace('/', ' ');
                    sTaskName.Replace(':', ' ');
                    sTaskName.Replace('*', ' ');
                    sTaskName.Replace('?', ' ');
                    sTaskName.Replace('"', ' ');
                    sTaskName.Replace('<', ' ');
                    sTaskName.Replace('>', ' ');
                    sTaskName.Replace('|', ' ');
                    sTaskName.Replace('.', ' ');

                    // The task gets the cleaned text box value, so "Daily.v2" becomes a task named
                    // "Daily v2".
                    task = cTasks.CreateTask(sTaskName.ToString());
                    if (task == null)
                        throw new Exception("Can not create task!");
                    
                }
                catch (ArgumentException error)
                {
                    ControlPanelMessage.ShowErrorDialog(error.Message);
                    return;
                }

                string strWindowsUserName = GetWindowsUserName();
                if (strWindowsUserName == "")
                    throw new Exception("Can not retrieve the current user!");

                // The scheduler executable is looked for next to WebReplay.exe. If the registry
                // value is missing, the startup path is used.
                task.ApplicationName = Path.Combine(Path.GetDirectoryName(WRTools.GetRegistryValue(WRTools.Obvelin, "WebReplayPath", Path.Combine(Application.StartupPath, "WebReplay.exe"), true).ToString()), "WRScheduler.exe");
                // The token is fetched whether or not auto-login is checked, but it is placed in
                // the parameters only when the box is checked.
                StringBuilder sPWD = new StringBuilder(1025);
                WRWindowsAPI.GetToken(sPWD, 1024);
                // This builds `5 /masterpwd:"<pwd>" /runtask:"Daily"` when checked, and `5
                // /runtask:"Daily"` otherwise. It uses the name the dialog received, not the
                // cleaned text box value.
                task.Parameters = string.Format("5 {0}/runtask:\"{1}\"", chkAutoLogin.Checked ? string.Format("/masterpwd:\"{0}\" ", sPWD.ToString()) : string.Empty, m_szTaskName);

                DateTime cTaskTime = DateTime.Now;
                // The daily run starts at the current time, e.g. 14:37, until the user edits the
                // schedule.
                task.Triggers.Add(new TaskScheduler.DailyTrigger((short)cTaskTime.Hour, (short)cTaskTime.Minute));

                // The Task Scheduler accepts the null password passed next only when this flag is
                // set. The task therefore runs under the current user and only while that user is
                // logged on.
                task.Flags = TaskScheduler.TaskFlags.RunOnlyIfLoggedOn;
                task.SetAccountInformation(strWindowsUserName, null);

                // This opens the task's Schedule page and returns true only if the user confirms
                // it.
                bool fOk = task.DisplayPropertySheet(TaskScheduler.Task.PropPages.Schedule);

                // The task is saved only if the property sheet is confirmed, yet the dialog still
                // closes with OK either way.
                if (fOk == true)
                    task.Save();

                // Setting DialogResult on a modal form closes it and returns OK to the caller.
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception error)
            {
                ControlPanelMessage.ShowErrorDialog(error.Message);
            }
            finally
            {
                // This is reset even after an error, so the button works again.
                m_fScheduleInProgress = false;
            }
        }

        /// <summary>
        /// The click handler is attached here, not in InitializeComponent, so it is wired once,
        /// when the form loads.
        /// </summary>
        private void FormScheduleTask_Load(object sender, System.EventArgs e)
        {
            System.Text.RegularExpressions.Regex regEx = new System.Text.RegularExpressions.Regex(@"[\\/\:\*?""<>|]");
            // The same characters as the click handler, except '.', so the suggested name keeps
            // its dots.
            txtTaskName.Text = regEx.Replace(m_szTaskName, " ");
            // The inherited button is relabelled. The ampersand makes Alt+S its shortcut.
            Applay.Text = "&Schedule";
            Applay.Click += new EventHandler(Applay_Click);
        }
    }
}
