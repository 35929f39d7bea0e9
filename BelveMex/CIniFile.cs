/*
 * Reads and writes single key values in an INI-format file through the Windows profile-string API,
 * with the file's path fixed when the object is built.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace BelveMex
{
	public class CIniFile
	{
		public string path;

		[DllImport("kernel32")]
		private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
		[DllImport("kernel32")]
		private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

		/// <summary>
		/// INIFile Constructor.
		/// </summary>
		/// <param name="strINIPath">Path of the INI file</param>
		public CIniFile(string strINIPath)
		{
			path = strINIPath;
		}

		public void IniWriteValue(string Section, string Key, string Value)
		{
			WritePrivateProfileString(Section, Key, Value, this.path);
		}

		public string IniReadValue(string Section, string Key)
		{
			StringBuilder temp = new StringBuilder(255);
			// The buffer holds 255 characters, so longer values come back cut short. A missing key
			// or section yields the empty default string.
			int i = GetPrivateProfileString(Section, Key, "", temp, 255, this.path);
			return temp.ToString();
		}
	}
}
