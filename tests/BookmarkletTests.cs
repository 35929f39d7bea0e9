using System;
using System.IO;
using System.Text;
using iPhoneSyncWR;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    [Collection("Database")] // sets the current folder, as the import tests do
    public class BookmarkletTests
    {
        [Fact]
        public void BookmarkletCarriesTheVariablesTheEncryptedPasswordAndTheScript()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string chrome = Path.Combine(dir, "Google/Chrome/User Data/Default");
            Directory.CreateDirectory(chrome);
            File.WriteAllText(Path.Combine(chrome, "Bookmarks"), "{\"roots\":{\"bookmark_bar\":{\"children\":[]}}}");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dir);
            Environment.CurrentDirectory = dir; // Mono has no Favorites folder: the .url goes under the current one

            BookmarkletsCreator.CreateBookmaklet("Mail", "http://mail.example", "bob", "<INPUT name=\"user\"/>",
                "s3cret", "<INPUT name=\"pass\"/>", "", "key");
            BookmarkletsCreator.CreateBookmaklet("Mail", "http://mail.example", "bob", "", "s3cret", "", "", "key");

            string url = File.ReadAllText(Path.Combine(dir, " Web Replay Bookmarklets/Log in Mail.url"));
            string js = Uri.UnescapeDataString(url.Substring(url.IndexOf("URL=javascript:") + 15));
            Assert.StartsWith("var wrLoginName='Mail';var wrLoginDomain='http://mail.example';", js);
            Assert.EndsWith(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "autologin.js")), js);
            Assert.DoesNotContain("s3cret", js);
            Assert.Contains("var wrPassword='" + CryptoTools.Encrypt("s3cret", "key") + "';", js);
            Assert.Contains("var wrHash='" + CryptoTools.Hash(CryptoTools.Hash("key")) + "';", js);

            // the second run updates the one entry of the one folder
            JArray bar = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(chrome, "Bookmarks")))["roots"]["bookmark_bar"]["children"];
            Assert.Single(bar);
            JArray marks = (JArray)bar[0]["children"];
            Assert.Single(marks);
            Assert.Equal("Log in Mail", (string)marks[0]["name"]);
        }
    }
}
