/*
 * Keeps the connected database's path and password strength in static fields shared program-wide,
 * with a check for whether a path has been set.
 */
namespace BelveMex
{
    public class DBStatus
    {
        // Database currently connected to
        private static string m_strDbPath = string.Empty;
        public static string DatabasePath
        {
            get { return m_strDbPath; }
            set { m_strDbPath = value; }
        }

        // Password strength of the database
        private static PASSWORD_STRENGTH m_enPwdStrength = PASSWORD_STRENGTH.PS_NON;
        public static PASSWORD_STRENGTH DatabasePasswordStrength
        {
            get { return m_enPwdStrength; }
            set { m_enPwdStrength = value; }
        }

        public static bool IsValidDatabasePath()
        {
            // Only the length is tested, so any non-empty string passes, whether or not the file
            // exists.
            return m_strDbPath.Length > 0;
        }

        private DBStatus()
        {
        }
    }
}
