using System;
using System.Diagnostics;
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
            // An empty bookmark bar, so the Chrome branch runs and has to create the folder.
            File.WriteAllText(Path.Combine(chrome, "Bookmarks"), "{\"roots\":{\"bookmark_bar\":{\"children\":[]}}}");
            // On Mono, LocalApplicationData follows XDG_DATA_HOME, so the Chrome Bookmarks file
            // written above is the one updated.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dir);
            Environment.CurrentDirectory = dir; // Mono has no Favorites folder: the .url goes under the current one

            BookmarkletsCreator.CreateBookmaklet("Mail", "http://mail.example", "bob", "<INPUT name=\"user\"/>",
                "s3cret", "<INPUT name=\"pass\"/>", "", "key");
            // A second run under the same name must update the existing entry, not add one.
            BookmarkletsCreator.CreateBookmaklet("Mail", "http://mail.example", "bob", "", "s3cret", "", "", "key");

            string url = File.ReadAllText(Path.Combine(dir, " Web Replay Bookmarklets/Log in Mail.url"));
            // 15 is the length of "URL=javascript:".
            string js = Uri.UnescapeDataString(url.Substring(url.IndexOf("URL=javascript:") + 15));
            Assert.StartsWith("var wrLoginName='Mail';var wrLoginDomain='http://mail.example';", js);
            // The script must be autologin.js verbatim at the end, so every variable comes before
            // it.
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

        [Fact]
        public void AutologinScriptChecksTheKeyDecryptsThePasswordFillsTheFieldsAndSubmits()
        {
            // a login page stood in for: prompt gives the key, the fields are found by their names
            string page = "var sent = 0, fields = { user: {}, pass: { form: { submit: function () { sent++; } } } };" +
                "var prompt = function () { return 'k\u00e9y'; }, alert = function (m) { console.log(m); };" +
                "var document = { getElementById: function () { return null; }, getElementsByName: function (n) { return [fields[n]]; } };";
            string vars = "var wrLoginName='Mail';var wrLoginDomain='http://mail.example';var wrUsername='bob';" +
                "var wrUsernameInfo='{\"INPUT\":{\"@name\":\"user\"}}';var wrPasswordInfo='{\"INPUT\":{\"@name\":\"pass\"}}';" +
                "var wrPassword='" + CryptoTools.Encrypt("s3cr\u00e8t", "k\u00e9y") + "';var wrPostData='';" +
                "var wrHash='" + CryptoTools.Hash(CryptoTools.Hash("k\u00e9y")) + "';";
            string script = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".js");
            File.WriteAllText(script, page + vars + File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "autologin.js")) +
                "console.log(fields.user.value + ' ' + fields.pass.value + ' ' + sent);");
            // Needs node on the PATH. UTF-8 output lets the accented password compare.
            ProcessStartInfo start = new ProcessStartInfo("node", "\"" + script + "\"") { UseShellExecute = false, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8 };
            using (Process node = Process.Start(start))
            {
                // The username filled in, the password decrypted, and the form submitted exactly
                // once.
                Assert.Equal("bob s3cr\u00e8t 1", node.StandardOutput.ReadToEnd().Trim());
                // The output is read to the end before waiting, so a full pipe cannot block node.
                node.WaitForExit();
            }
        }
    }
}
