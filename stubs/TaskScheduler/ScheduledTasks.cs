// Stand-in for the Task Scheduler class library (namespace TaskScheduler, a wrapper of the Task
// Scheduler 1.0 service) with the members FormScheduleTask calls. The service is the host folder
// ($WR_HOST): a saved task is the text file <WR_HOST>/Tasks/<name>.job, one "Key=value" a line.
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace TaskScheduler
{
    [Flags]
    public enum TaskFlags
    {
        RunOnlyIfLoggedOn = 0x2000
    }

    public abstract class Trigger
    {
    }

    public class DailyTrigger : Trigger
    {
        private short m_hour, m_minutes;

        public DailyTrigger(short hour, short minutes)
        {
            m_hour = hour;
            m_minutes = minutes;
        }

        public override string ToString()
        {
            return string.Format("Daily {0:00}:{1:00}", m_hour, m_minutes);
        }
    }

    public class TriggerList
    {
        internal ArrayList m_list = new ArrayList();

        public int Add(Trigger trigger)
        {
            return m_list.Add(trigger);
        }
    }

    public class ScheduledTasks
    {
        private string m_szFolder;

        public ScheduledTasks()
        {
            m_szFolder = Path.Combine(Environment.GetEnvironmentVariable("WR_HOST"), "Tasks");
        }

        /// <summary>
        /// A new, unsaved task. Like the library, it throws ArgumentException when a task of that
        /// name exists.
        /// </summary>
        public Task CreateTask(string name)
        {
            string szFile = Path.Combine(m_szFolder, name + ".job");
            if (File.Exists(szFile))
                throw new ArgumentException(string.Format("The task \"{0}\" already exists.", name));
            return new Task(szFile);
        }
    }

    public class Task
    {
        public enum PropPages
        {
            Schedule = 2
        }

        private string m_szFile;
        private string m_szAccount;
        private TriggerList m_triggers = new TriggerList();

        internal Task(string szFile)
        {
            m_szFile = szFile;
        }

        public string ApplicationName { get; set; }
        public string Parameters { get; set; }
        public TaskFlags Flags { get; set; }

        public TriggerList Triggers
        {
            get { return m_triggers; }
        }

        public void SetAccountInformation(string accountName, string password)
        {
            m_szAccount = accountName;
        }

        /// <summary>
        /// There is no property sheet to show here: the task is taken as set, as if OK was pressed.
        /// </summary>
        public bool DisplayPropertySheet(PropPages pages)
        {
            return true;
        }

        public void Save()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("ApplicationName={0}\nParameters={1}\nFlags={2}\nAccount={3}\n", ApplicationName, Parameters, Flags, m_szAccount);
            foreach (Trigger trigger in m_triggers.m_list)
                sb.AppendFormat("Trigger={0}\n", trigger);
            Directory.CreateDirectory(Path.GetDirectoryName(m_szFile));
            File.WriteAllText(m_szFile, sb.ToString());
        }
    }
}
