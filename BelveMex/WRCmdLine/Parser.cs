using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;

namespace WRCmdLine
{
	/// <summary>
	/// Reads switches such as /page:3 (or -page:3) from a command line. Only the switches added
	/// with AddSwitch are kept, their value converted to the switch's type; a switch that is
	/// absent, or whose value does not convert, reads as null.
	/// </summary>
	public class Parser
	{
		string m_szCommandLine;
		Hashtable m_types = new Hashtable();
		Hashtable m_values = new Hashtable();

		public Parser(string commandLine)
		{
			m_szCommandLine = commandLine;
		}

		public void AddSwitch(string name, string description, Type type)
		{
			m_types[name.ToLower()] = type;
		}

		public void Parse()
		{
			foreach (Match m in Regex.Matches(m_szCommandLine, "(?:^|\\s)[/-](\\w+)(?::(\"[^\"]*\"|\\S*))?"))
			{
				string name = m.Groups[1].Value.ToLower();
				Type type = (Type)m_types[name];
				if (type == null)
					continue;
				try
				{
					m_values[name] = Convert.ChangeType(m.Groups[2].Value.Trim('"'), type, CultureInfo.InvariantCulture);
				}
				catch (Exception) { }
			}
		}

		public object this[string name]
		{
			get { return m_values[name.ToLower()]; }
		}
	}
}
