// Stand-in for the Windows vault's Web Credentials, where Internet Explorer keeps the logins it
// saves, as Windows.Security.Credentials.PasswordVault reads them, with the members ImportTools
// calls. The vault is the text file <WR_HOST>/vault: a credential a line, "address<TAB>user
// name<TAB>password"; no file is an empty vault.
using System;
using System.Collections.Generic;
using System.IO;

namespace Windows.Security.Credentials
{
    public sealed class PasswordCredential
    {
        internal string m_szPassword;

        public string Resource { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; } = String.Empty;

        // As in the vault, a listed credential gets its password only when it is asked for.
        public void RetrievePassword()
        {
            Password = m_szPassword;
        }
    }

    public sealed class PasswordVault
    {
        public IReadOnlyList<PasswordCredential> RetrieveAll()
        {
            List<PasswordCredential> list = new List<PasswordCredential>();
            string szFile = Path.Combine(Environment.GetEnvironmentVariable("WR_HOST"), "vault");
            if (File.Exists(szFile))
                foreach (string szLine in File.ReadAllLines(szFile))
                {
                    string[] parts = szLine.Split('\t');
                    if (parts.Length == 3)
                        list.Add(new PasswordCredential { Resource = parts[0], UserName = parts[1], m_szPassword = parts[2] });
                }
            return list;
        }
    }
}
