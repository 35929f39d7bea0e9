using System;
using System.Collections;

namespace SytarixImport
{
	/// <summary>
	/// One login read by an importer, stored by DBInterface.StoreLogins. Its user name, password
	/// and other fields are string[2] { HTML field name, value } in the lists the importer fills,
	/// and its tags are names in m_arrCategories.
	/// </summary>
	public class LoginField
	{
		internal ArrayList m_arrUserNames = new ArrayList();
		internal ArrayList m_arrPasswords = new ArrayList();
		internal ArrayList m_arrFields = new ArrayList();
		internal ArrayList m_arrCategories = new ArrayList();

		public bool KeepLogin { get; set; } = true;
		public string SiteName { get; set; } = String.Empty;
		public string LoginName { get; set; } = String.Empty;
		public string UserName { get; set; } = String.Empty;

		public void GetLoginUserName(out string szHtmlName, out string szValue, int index)
		{
			GetField(m_arrUserNames, index, out szHtmlName, out szValue);
		}

		public void GetLoginPassord(out string szHtmlName, out string szValue, int index)
		{
			GetField(m_arrPasswords, index, out szHtmlName, out szValue);
		}

		/// <summary>
		/// False past the last field.
		/// </summary>
		public bool GetLoginAdditionalField(out string szFieldName, out string szFieldDesc, int index)
		{
			return GetField(m_arrFields, index, out szFieldName, out szFieldDesc);
		}

		public ArrayList GetCategoriesList()
		{
			return m_arrCategories;
		}

		// A missing field gives two empty strings, never null.
		private static bool GetField(ArrayList arrFields, int index, out string szName, out string szValue)
		{
			szName = szValue = String.Empty;
			if (index < 0 || index >= arrFields.Count)
				return false;
			string[] field = (string[])arrFields[index];
			szName = field[0];
			szValue = field[1];
			return true;
		}
	}
}
