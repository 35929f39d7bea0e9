// Stand-in for Microsoft.JScript.GlobalObject (Mono has no Microsoft.JScript): only
// encodeURIComponent, with ECMAScript's rules: UTF-8, every byte escaped as %XX except
// A-Z a-z 0-9 - _ . ! ~ * ' ( ).
using System;
using System.Text;

namespace Microsoft.JScript
{
    public class GlobalObject
    {
        const string Unreserved = "-_.!~*'()";

        public static string encodeURIComponent(string uriString)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(uriString))
            {
                char c = (char)b;
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || Unreserved.IndexOf(c) >= 0)
                    sb.Append(c);
                else
                    sb.AppendFormat("%{0:X2}", b);
            }
            return sb.ToString();
        }
    }
}
