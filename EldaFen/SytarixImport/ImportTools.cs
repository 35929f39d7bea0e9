using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using ImportDelicious;
using Windows.Security.Credentials;

namespace SytarixImport
{
	/// <summary>
	/// Reads the logins (LoginField) and bookmarks (LinksCategories) of other programs, for the
	/// review in FormImport and then DBInterface.StoreLogins / StoreBookmarks. Each one is
	/// tagged first with the program it comes from, as the Studio's pages list only tagged
	/// logins and bookmarks.
	/// </summary>
	public class ImportTools
	{
		private const RegexOptions HTML = RegexOptions.IgnoreCase | RegexOptions.Singleline;

		/// <summary>
		/// A RoboForm "print list" export: each passcard starts with a "caption" cell (its name),
		/// then a "subcaption" cell (its address) and rows of a "field" cell (the HTML field name)
		/// and a "wordbreakfield" cell (the value). The first field whose name holds "pass" is
		/// the password, the first other one the user name, the rest are other fields. A passcard
		/// without fields is a bookmark. False when the file can't be read or holds no passcard.
		/// </summary>
		public static bool ParseHTML_RF(string szFile, ref ArrayList arrLogins, ref ArrayList arrBookmarks)
		{
			string szHtml;
			try
			{
				szHtml = File.ReadAllText(szFile);
			}
			catch (Exception)
			{
				return false;
			}
			bool bFound = false;
			foreach (string szCard in Regex.Split(szHtml, "(?=<TD[^>]*class=\"?caption\\b)", HTML))
			{
				string szName = null, szUrl = String.Empty, szFieldName = String.Empty;
				ArrayList arrFields = new ArrayList();
				foreach (Match cell in Regex.Matches(szCard, "<TD[^>]*class=\"?(caption|subcaption|field|wordbreakfield)\\b[^>]*>(.*?)</TD>", HTML))
				{
					string szText = Decode(Regex.Replace(cell.Groups[2].Value, "<[^>]*>", String.Empty));
					switch (cell.Groups[1].Value.ToLower())
					{
						case "caption": szName = szText; break;
						case "subcaption": szUrl = szText; break;
						case "field": szFieldName = szText.TrimEnd(':'); break;
						default: arrFields.Add(new string[] { szFieldName, szText }); break;
					}
				}
				if (szName == null)
					continue;
				bFound = true;
				if (arrFields.Count == 0)
				{
					LinksCategories link = new LinksCategories();
					link.LinkName = szName;
					link.LinkTarget = szUrl;
					link.m_arrCategories.Add("RoboForm");
					arrBookmarks.Add(link);
					continue;
				}
				LoginField login = new LoginField();
				login.LoginName = szName;
				login.SiteName = szUrl;
				foreach (string[] field in arrFields)
				{
					ArrayList arrTo = field[0].ToLower().Contains("pass") ? login.m_arrPasswords : login.m_arrUserNames;
					(arrTo.Count == 0 ? arrTo : login.m_arrFields).Add(field);
				}
				string szHtmlName, szUserName;
				login.GetLoginUserName(out szHtmlName, out szUserName, 0);
				login.UserName = szUserName;
				login.m_arrCategories.Add("RoboForm");
				arrLogins.Add(login);
			}
			return bFound;
		}

		/// <summary>
		/// A del.icio.us export (Netscape bookmark file): each link is a &lt;DT&gt;&lt;A HREF=...
		/// TAGS="a,b"&gt;name&lt;/A&gt;, its note the &lt;DD&gt; text after it. False when the file
		/// can't be read or holds no link.
		/// </summary>
		public static bool ParseHTML_Delicious(string szFile, ref ArrayList arrBookmarks)
		{
			string szHtml;
			try
			{
				szHtml = File.ReadAllText(szFile);
			}
			catch (Exception)
			{
				return false;
			}
			MatchCollection items = Regex.Matches(szHtml, "<DT>\\s*<A\\b([^>]*)>(.*?)</A>(?:\\s*<DD>([^<]*))?", HTML);
			foreach (Match item in items)
			{
				LinksCategories link = new LinksCategories();
				link.LinkTarget = Decode(Regex.Match(item.Groups[1].Value, "\\bHREF=\"([^\"]*)\"", HTML).Groups[1].Value);
				link.LinkName = Decode(item.Groups[2].Value);
				link.LinkNotes = Decode(item.Groups[3].Value);
				link.m_arrCategories.Add("del.icio.us");
				foreach (string szTag in Decode(Regex.Match(item.Groups[1].Value, "\\bTAGS=\"([^\"]*)\"", HTML).Groups[1].Value).Split(','))
					if (szTag.Trim().Length > 0)
						link.m_arrCategories.Add(szTag.Trim());
				arrBookmarks.Add(link);
			}
			return items.Count > 0;
		}

		/// <summary>
		/// The Internet shortcuts (.url) under the Favorites folder, named as their files, with
		/// the names of the subfolders they are in as further tags.
		/// </summary>
		public static void GetIEFavoritesLinks(out ArrayList arrLinks)
		{
			arrLinks = new ArrayList();
			// Where the system names no Favorites folder (Mono gives ""), the shortcut writers'
			// paths are relative, in the current folder.
			string szFavorites = Environment.GetFolderPath(Environment.SpecialFolder.Favorites);
			if (szFavorites.Length == 0)
				szFavorites = Environment.CurrentDirectory;
			foreach (string szFile in Directory.GetFiles(szFavorites, "*.url", SearchOption.AllDirectories))
			{
				LinksCategories link = new LinksCategories();
				link.LinkName = Path.GetFileNameWithoutExtension(szFile);
				link.m_arrCategories.Add("Internet Explorer");
				foreach (string szLine in File.ReadAllLines(szFile))
					if (szLine.StartsWith("URL=", StringComparison.OrdinalIgnoreCase))
						link.LinkTarget = szLine.Substring(4);
				foreach (string szTag in Path.GetDirectoryName(szFile).Substring(szFavorites.Length).Split(Path.DirectorySeparatorChar))
					if (szTag.Length > 0)
						link.m_arrCategories.Add(szTag);
				arrLinks.Add(link);
			}
		}

		/// <summary>
		/// The logins Internet Explorer saved, from the Windows vault's Web Credentials: an
		/// address, a user name and a password each, without the page's field names.
		/// </summary>
		public static void ImportIELogins(ref ArrayList arrLogins)
		{
			foreach (PasswordCredential credential in new PasswordVault().RetrieveAll())
			{
				credential.RetrievePassword();
				LoginField login = new LoginField();
				login.SiteName = credential.Resource;
				login.UserName = credential.UserName;
				login.m_arrUserNames.Add(new string[] { String.Empty, credential.UserName });
				login.m_arrPasswords.Add(new string[] { String.Empty, credential.Password });
				login.m_arrCategories.Add("Internet Explorer");
				arrLogins.Add(login);
			}
		}

		private static string Decode(string szHtml)
		{
			return WebUtility.HtmlDecode(szHtml).Trim();
		}
	}
}
