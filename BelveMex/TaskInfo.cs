/*
 * Holds a task's name, icon path and ID, all fixed at construction. The note, script and thumbnail
 * are not stored; each is fetched from the database by ID every time its property is read.
 */
using System.Drawing;
using EldaFen;

namespace BelveMex
{
	public class TaskInfo
	{
		int m_nTaskID;
		string m_szTaskName;
		string m_szIconPath;

		public TaskInfo(string szTaskName, string szIconPath, int nTaskID)
		{
			m_nTaskID = nTaskID;
			m_szTaskName = szTaskName;
			m_szIconPath = szIconPath;
		}

		public string TaskName { get { return m_szTaskName; } }
		public string IconPath { get { return m_szIconPath; } }
		public int TaskID { get { return m_nTaskID; } }

		/// <summary>
		/// Every read makes a new database call for this ID.
		/// </summary>
		public string TaskNote
		{
			get
			{
				return DBStaticMbr.dbinterface.GetTaskNote(m_nTaskID);
			}
		}

		public string TaskScript
		{
			get
			{
				return DBStaticMbr.dbinterface.GetTaskScript(m_nTaskID);
			}
		}

		public Image thumbnail
		{
			get {
				return DBStaticMbr.dbinterface.GetTaskThumbnail( m_nTaskID );
			}
		}
	}
}
