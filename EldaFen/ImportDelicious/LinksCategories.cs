using System;
using System.Collections;

namespace ImportDelicious
{
	/// <summary>
	/// One bookmark read by an importer, stored by DBInterface.StoreBookmarks; its tags are names
	/// in m_arrCategories. The texts are never null, since StoreBookmarks pastes them into its
	/// INSERT, where null leaves the value out.
	/// </summary>
	public class LinksCategories
	{
		internal ArrayList m_arrCategories = new ArrayList();

		public bool KeepLink { get; set; } = true;
		public string LinkTarget { get; set; } = String.Empty;
		public string LinkName { get; set; } = String.Empty;
		public string LinkNotes { get; set; } = String.Empty;

		public ArrayList GetCategoriesList()
		{
			return m_arrCategories;
		}
	}
}
