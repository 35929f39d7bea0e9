using System;

namespace WRSync
{
    /// <summary>
    /// Thrown only when the user cancels the password dialog; Main maps it to SYNC_CANCELED.
    /// </summary>
    class UserCancelException : Exception
    {
        public UserCancelException()
        {}
    }
}
