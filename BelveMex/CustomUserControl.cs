/*
 * Base control for panels that send requests to a host through one callback and always keep the
 * same background color.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace BelveMex
{
    public class CustomUserControl : StandardUserControl
	{
        //////#########################################################################
        /// /// EVENT IMPLEMENTATION	
        //////#########################################################################
        private RequestEventHandler m_request;
        /// <summary>
        /// Wraps arg in an EventPanelRequest with this control as sender, and does nothing when no
        /// callback has been set.
        /// </summary>
        public void MakeRequest(REQUESTS arg)
        {
            if (m_request != null)
            {
                m_request(this, new EventPanelRequest(arg));
            }
        }

        /// <summary>
        /// Write-only. Assigning replaces any earlier callback instead of adding to it.
        /// </summary>
        public RequestEventHandler Request
        {
            set
            {
                m_request = value;
            }
        }

		public CustomUserControl()
		{
            BackColor = UIConstMbr.STANDARD_LINKPANEL_COLOR;
			InitializeComponent();
		}

        #region overrided properties

        /// <summary>
		/// a custom back color
		/// </summary>
		public override Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			// The assigned value is ignored, so any write, such as a derived designer's
			// Transparent, yields STANDARD_LINKPANEL_COLOR.
			set
			{
                base.BackColor = UIConstMbr.STANDARD_LINKPANEL_COLOR;
			}
		}

        #endregion

        #region Designer
        private void InitializeComponent()
		{
		}
        #endregion
	}
}
