/*
 * Collects encrypted field values by site and login and renders them as a nested, single-quoted
 * JavaScript object literal. AddSiteLoginField creates the site and login levels as needed,
 * prefixes the login to show which kind of key was used, Base64-encodes the field description and
 * encrypts the value. ToString walks all three levels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace iPhoneSyncWR
{
    public class FillLoginStruct
    {
        /// <summary>
        /// Maps site to prefixed login, then to Base64 field description, then to encrypted value.
        /// </summary>
        private Dictionary<string, Dictionary<string, Dictionary<string, string>>> fillLoginStruct = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();

        private void AddSite(string site)
        {
            if (!fillLoginStruct.ContainsKey(site))
            {
                fillLoginStruct.Add(site, new Dictionary<string, Dictionary<string, string>>());
            }
        }

        private void AddSiteLogin(string site, string login)
        {
            AddSite(site);

            if (!fillLoginStruct[site].ContainsKey(login))
            {
                fillLoginStruct[site].Add(login, new Dictionary<string, string>());
            }
        }

        public void AddSiteLoginField(string site, string login, string fieldDesc, string fieldValue, string encryptionKey)
        {
            // Without a key a default one is used, and the login is marked accordingly
            if (encryptionKey.Length == 0)
            {
                encryptionKey = "Sytarix";
                login = "*" + login;
            }
            else
                login = "?" + login;

            AddSiteLogin(site, login);
            // Dictionary.Add throws if the same description is added twice for one login. The key
            // here is never empty, so the value is always Base64.
            fillLoginStruct[site][login].Add(Convert.ToBase64String(UTF8Encoding.UTF8.GetBytes(fieldDesc)), 
                CryptoTools.Encrypt(fieldValue, encryptionKey));            
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("{");

            foreach (string site in fillLoginStruct.Keys)
            {
                sb.Append("'" + BookmarkletsCreator.EscapeJsString(site) + "':{");

                foreach (string login in fillLoginStruct[site].Keys)
                {
                    sb.Append("'" + BookmarkletsCreator.EscapeJsString(login) + "':{");

                    foreach (string fieldDesc in fillLoginStruct[site][login].Keys)
                    {
                        // Descriptions and values are Base64, which has no quotes or backslashes,
                        // so they need no escaping.
                        sb.Append("'" + fieldDesc + "':'" + fillLoginStruct[site][login][fieldDesc] + "',");
                    }

                    // Removes the trailing comma; every login has at least one field, since logins
                    // are only created by AddSiteLoginField. Example output:
                    // {'s':{'?u':{'ZA==':'x'}}}.
                    sb.Remove(sb.Length - 1, 1);
                    sb.Append("},");
                }

                sb.Remove(sb.Length - 1, 1);
                sb.Append("},");
            }


            // With no sites there is no trailing comma, so removing a character would delete the
            // opening brace; the result is then {}.
            if (fillLoginStruct.Count > 0)
                sb.Remove(sb.Length - 1, 1);
            sb.Append("}");

            return sb.ToString();
        }

    }
}
