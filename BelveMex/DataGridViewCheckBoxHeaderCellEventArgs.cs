using System;

namespace BelveMex
{
    // Define the event argument class.
    public class DataGridViewCheckBoxHeaderCellEventArgs : EventArgs
    {
        /// <summary>
        /// Set once by the constructor and exposed read-only, so a handler cannot change the state
        /// the header reported.
        /// </summary>
        private bool _bChecked;

        // Declare the constructor that allows the 
        // sender to set the value of the flag.
        public DataGridViewCheckBoxHeaderCellEventArgs(bool bChecked)
        {
            _bChecked = bChecked;
        }

        // Create the property that returns the flag.
        public bool Checked
        {
            get
            {
                return _bChecked;
            }
        }
    }
}
