/*
 * Builds a per-login auto-login bookmarklet and installs it as a browser bookmark.
 * CreateBookmaklet escapes the login fields, encrypts the password and request data with the
 * caller's key, turns the field-description XML into JSON, and writes everything as single-quoted
 * JavaScript var statements. BuildAutologinJavascriptCode then appends the shared script from
 * autologin.js, and BuildBookmarkletUrl percent-encodes the result into a javascript: URL. That
 * URL is saved as a .url shortcut in Favorites and, if the file exists, in the Bookmarks JSON file
 * under local application data.
 */
using System;
using System.Text;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.IO;
using System.Xml;
using Microsoft.JScript;

namespace iPhoneSyncWR
{
    public class BookmarkletsCreator
    {
        /// <summary>
        /// Filled on first use by BuildAutologinJavascriptCode and reused for every later
        /// bookmarklet in the process.
        /// </summary>
        static string AutoLoginJavascript = null;
        static int SafariBookmarletLimit = 32768;
        /// <summary>
        /// Both writers look for a folder with this exact name, leading space included; the JSON
        /// writer finds an existing one by string equality.
        /// </summary>
        static string BookmarkletFolder = " Web Replay Bookmarklets";
        static string BookmarkletPrefix = "Log in ";

        /// <summary>
        /// Each format puts its value inside single quotes, so the value must pass through
        /// EscapeJsString first or an embedded quote would end the literal.
        /// </summary>
        static string JSVarFormatLoginName = "var wrLoginName='{0}';";
        static string JSVarFormatLoginDomain = "var wrLoginDomain='{0}';";

        static string JSVarFormatUsername = "var wrUsername='{0}';";
        static string JSVarFormatUsernameInfo = "var wrUsernameInfo='{0}';";
        static string JSVarFormatPassword = "var wrPassword='{0}';";
        static string JSVarFormatPasswordInfo = "var wrPasswordInfo='{0}';";
        static string JSVarFormatHash = "var wrHash='{0}';";
        static string JSVarFormatPostData = "var wrPostData='{0}';";

        public static void CreateBookmaklet(string loginName, string loginDomain,
            string username, string usernameXml, string password, string passwordXml,
            string httpXml, string encryptionKey)
        {

            String formatedLoginName = String.Format(JSVarFormatLoginName, EscapeJsString(loginName));
            String formatedLoginDomain = String.Format(JSVarFormatLoginDomain, EscapeJsString(loginDomain));
            
            // The key is hashed twice, and a null or empty key gives wrHash=''.
            string formattedHash = String.Format(JSVarFormatHash, 
                (String.IsNullOrEmpty(encryptionKey)) ? "" : CryptoTools.Hash(CryptoTools.Hash(encryptionKey)));

            // Post data becomes JSON before encryption; with an empty key Encrypt returns the JSON
            // unchanged, so the escaping after encryption is still needed.
            String formattedPostData = String.Format(JSVarFormatPostData, 
                EscapeJsString(CryptoTools.Encrypt(ConvertXmlToJson(httpXml), encryptionKey)));
            
            // The username and both field descriptions stay unencrypted; only the password and
            // post data go through CryptoTools.Encrypt.
            String formatedEmail = String.Format(JSVarFormatUsername, EscapeJsString(username));
            String formatedEmailInfo = String.Format(JSVarFormatUsernameInfo, EscapeJsString(ConvertXmlToJson(usernameXml)));

            String formatedPassword = String.Format(JSVarFormatPassword, EscapeJsString(CryptoTools.Encrypt(password, encryptionKey)));
            String formatedPasswordInfo = String.Format(JSVarFormatPasswordInfo, EscapeJsString(ConvertXmlToJson(passwordXml)));

            // All declarations are collected here so they come before the shared script text.
            StringBuilder jsVars = new StringBuilder();
            jsVars.Append(formatedLoginName);
            jsVars.Append(formatedLoginDomain);
            jsVars.Append(formatedEmailInfo);
            jsVars.Append(formatedEmail);
            jsVars.Append(formatedPasswordInfo);
            jsVars.Append(formatedPassword);
            jsVars.Append(formattedHash);
            jsVars.Append(formattedPostData);


            string js = BuildAutologinJavascriptCode(jsVars.ToString());
            string url = BuildBookmarkletUrl(js);

            // The .url file is always written, while the JSON bookmark is written only when that
            // file already exists.
            WriteBookmarkInIE(loginName, url);
            WriteBookmarkInChrome(loginName, url);
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped, since the reverse order would double
        /// the backslash added in front of each quote; for example a'b\c becomes a\'b\\c. Null or
        /// empty input is returned as is, and String.Format then gives ''.
        /// </summary>
        internal static string EscapeJsString(string value)
        {
            if (String.IsNullOrEmpty(value))
                return value;
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        private static void WriteBookmarkInIE(String name, String url)
        {
            // The shortcut is a one-section INI-style file, and any existing file with the same
            // name is overwritten.
            string content = String.Format("[InternetShortcut]\r\nURL={0}", url);

            string bookmarkletsDir = Path.Combine(
              Environment.GetFolderPath(Environment.SpecialFolder.Favorites), BookmarkletFolder);

            // Does nothing if the folder already exists.
            Directory.CreateDirectory(bookmarkletsDir);

            string urlPath = Path.Combine(bookmarkletsDir, GetBookmarkletName(name) + ".url");
            File.WriteAllText(urlPath, content);
        }

        private static void WriteBookmarkInChrome(String name, String url)
        {
            string bookmarkPath = Path.Combine(
              Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Google\Chrome\User Data\Default\Bookmarks");

            // Without an existing Bookmarks file nothing is created.
            if (!File.Exists(bookmarkPath))
                return;

            string content = File.ReadAllText(bookmarkPath);

            string wrName = BookmarkletPrefix + name;

            JObject root = JObject.Parse(content);
            // Expects roots.bookmark_bar.children to exist and be an array; otherwise the indexer
            // or the cast throws.
            JArray bookmarksRoot = (JArray)root["roots"]["bookmark_bar"]["children"];

            JObject wrFolder = null;

            // Only the top level of the bookmark bar is searched, and the first entry with a
            // matching name is reused.
            foreach (JObject bookmark in bookmarksRoot)
            {
                string folderName = (String)bookmark["name"];
                if (folderName.Equals(BookmarkletFolder))
                {
                    wrFolder = bookmark;
                    break;
                }
            }

            if (wrFolder == null)
            {
                wrFolder = new JObject(
                    new JProperty("children", new JArray()),
                    new JProperty("name", BookmarkletFolder),
                    new JProperty("type", "folder"));
                // A new folder is appended at the end of the bookmark bar.
                bookmarksRoot.Add(wrFolder);
            }

            JArray wrBookmarks = (JArray)wrFolder["children"];

            JObject wrBookmark = null;
            // Matching on the prefixed name means a repeated call for the same login updates that
            // entry's url instead of adding a duplicate.
            foreach (JObject bookmark in wrBookmarks)
            {
                string bookmarkName = (String)bookmark["name"];
                if (bookmarkName.Equals(wrName))
                {
                    wrBookmark = bookmark;
                    break;
                }
            }

            if (wrBookmark == null)
                wrBookmarks.Add(
                    new JObject(new JProperty("name", wrName), new JProperty("type", "url"), new JProperty("url", url))
                    );
            else
                wrBookmark["url"] = url;

            // The whole parsed document is serialized back, indented, and replaces the file.
            File.WriteAllText(bookmarkPath, root.ToString());
        }

        /// <summary>
        /// Null or empty input is returned as is, and unparsable XML gives an empty string, so
        /// callers never see a parse exception. For example, &lt;a&gt;1&lt;/a&gt; becomes
        /// {"a":"1"}.
        /// </summary>
        private static string ConvertXmlToJson(string xml)
        {
            if (String.IsNullOrEmpty(xml))
                return xml;
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched while loading.
                doc.XmlResolver = null;
                doc.LoadXml(xml);

                return JsonConvert.SerializeXmlNode(doc);
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Turns every invalid file-name character into an underscore, and replaces \ and /
        /// explicitly even where they are not in that list. For example, on Windows a/b:c gives
        /// "Log in a_b_c". Only the .url file name uses this; the JSON entry uses the unsanitized
        /// name.
        /// </summary>
        private static string GetBookmarkletName(String loginName)
        {
            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
            {
                loginName = loginName.Replace(c, '_');
            }
            loginName = loginName.Replace('\\', '_');
            loginName = loginName.Replace('/', '_');
            return BookmarkletPrefix +  loginName;
        }

        private static string BuildBookmarkletUrl(string javascriptCode)
        {
            // Spaces, = and ; are percent-encoded so the script stays one URL, while ' is left as
            // is; var x='a'; becomes var%20x%3D'a'%3B.
            return "javascript:" + GlobalObject.encodeURIComponent(javascriptCode);
        }

        private static string BuildBookmarkData(string htmlPage)
        {
            return "data:text/html;base64," + System.Convert.ToBase64String(UTF8Encoding.UTF8.GetBytes(htmlPage));
        }

        // This method outputs the standard auto-login java script,
        // preceded by the argument. The argument is 
        // supposed to contain variable definitions (in javascript)
        private static string BuildAutologinJavascriptCode(string jsVars)
        {
            // The file is read from the application base folder on the first call only, and a
            // missing file throws at that point.
            if (AutoLoginJavascript == null)
            {
                using (StreamReader sr = File.OpenText(GetAbsoluteFilePath("autologin.js")))
                {
                    AutoLoginJavascript = sr.ReadToEnd();
                    sr.Close();
                }
            }

            // The variables come first, so they are declared before the shared code.
            return jsVars + AutoLoginJavascript;
        }

        private static String GetAbsoluteFilePath(String fileName)
        {
            // The folder of the running program (under Mono the process main module is the runtime itself)
            String applicationPath = AppDomain.CurrentDomain.BaseDirectory;
            // BaseDirectory does not depend on the current working directory.
            return System.IO.Path.Combine(applicationPath, fileName);
        }
    }
}
