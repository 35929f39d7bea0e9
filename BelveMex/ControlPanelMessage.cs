using System;
using System.Windows.Forms;

namespace BelveMex
{
    /// <summary>
    /// Stateless wrappers over MessageBox that fix the title, buttons and icon for each kind of
    /// message.
    /// </summary>
    struct ControlPanelMessage
    {
        /// <summary>
        /// Private constants
        /// </summary>
        private const string ERROR_TITLE = "Web Replay error";
        private const string SUCCESS_TITLE = "Success";
        private const string YESNO_TITLE = "Web Replay";
        private const string WARNING_TITLE = "Warning!";

        //=====================================================================================
        // Function ShowErrorDislog(string msg)
        // Purpose:
        // Show error message in a messagebox with OK button
        //-------------------------------------------------------------------------------------
        public static void ShowErrorDialog(string msg)
        {
            MessageBox.Show(msg, ERROR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        //  End ShowErrorDislog
        //=====================================================================================

        //=====================================================================================
        // Function ShowSuccessDislog(string msg)
        // Purpose:
        // Show success message in messagebox with OK button
        //-------------------------------------------------------------------------------------
        public static void ShowSuccessDialog(string msg)
        {
            MessageBox.Show(msg, SUCCESS_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        //  End ShowSuccessDislog
        //=====================================================================================
        //=====================================================================================
        // Function ShowYesNoDislog(string msg)
        // Purpose:
        // Show general message with Yes/no buttons
        //-------------------------------------------------------------------------------------
        public static DialogResult ShowYesNoDialog(string msg)
        {
            // The caller decides from the result; Yes and No are the only possible answers.
            return MessageBox.Show(msg, YESNO_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }
        //  End ShowYesNoDislog
        //=====================================================================================
        //=====================================================================================
        // Function ShowWarningDislog(string msg)
        // Purpose:
        // Show warning message with OK/Cancel buttons
        //-------------------------------------------------------------------------------------
        public static DialogResult ShowWarningDialog(string msg)
        {
            // Callers must check for DialogResult.OK to go ahead; closing the box returns Cancel.
            return MessageBox.Show(msg, WARNING_TITLE, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
        }
        //  End ShowWarningDislog
        //=====================================================================================
        //=====================================================================================
        // Function ShowTrialExpiredDislog()
        // Purpose:
        // Show a general dialog for trial expired
        //-------------------------------------------------------------------------------------
        public static void ShowTrialExpiredDialog()
        {
            // Environment.NewLine splits the expiry notice from the upgrade request onto two
            // lines.
            string strMsg = string.Format("The free version of Web Replay has expired! iPhone/iPod Touch sync functionality has been disabled.{0}Please upgrade to FULL version!",
                    Environment.NewLine);

            // Uses the Stop icon and its own title instead of ERROR_TITLE, so it stands apart from
            // ordinary errors.
            MessageBox.Show(strMsg, "Trial expired!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
        }
        //  End ShowTrialExpiredDislog
        //=====================================================================================


        /// <summary>
        /// Show the user message in an error dialog.
        /// </summary>
        public static void ShowErrorMessage(string AssertMsg, string UserMsg)
        {
            // Only the user message reaches the dialog; AssertMsg is accepted but never displayed.
            ShowErrorDialog(UserMsg);
        }

        public static void ShowErrorMessage(string msg)
        {
            // The user text doubles as the assert text, so the dialog shows the same message
            // either way.
            ShowErrorMessage(msg, msg);
        }

        /// <summary>
        /// Has no body, so calling it shows nothing and has no effect.
        /// </summary>
        public static void ShowAssertOnly(string msg)
        {

        }
    }
}
