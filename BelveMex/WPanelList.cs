/*
 * Pairs each CustomPanel with a display priority, colors or hides the panel from that priority as
 * it is added, and can reorder the pairs so larger priority values come first. Callers add panels
 * with AddPanel, call Sort, then walk the list with Count and the indexer. IsVisible lets them
 * skip NOT_SHOW entries. The ordering depends only on the numeric values of Priority.
 */
namespace BelveMex
{
    public class WPanelList
    {
        /// <summary>
        /// Holds Panel_Priority entries only, since the indexer, IsVisible and the comparer all
        /// cast to that type.
        /// </summary>
        private System.Collections.ArrayList m_panelList = new System.Collections.ArrayList();

        /// <summary>
        /// Constructing an entry also styles its panel, so AddPanel changes a panel's look
        /// immediately.
        /// </summary>
        private class Panel_Priority
        {
            #region public members
            public CustomPanel m_customPanel;
            public Priority m_iPanelPriority;
            #endregion

            public Panel_Priority(CustomPanel customPanel, Priority iPanelPriority)
            {
                m_customPanel = customPanel;
                m_iPanelPriority = iPanelPriority;
                m_customPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
                m_customPanel.BackColor3 = WPanelList.Color_Content;
                m_customPanel.ShowPriority = iPanelPriority;

                // A value outside the four cases keeps the panel's own back and border colors.
                // NOT_SHOW hides and disables the panel instead of coloring it.
                switch (iPanelPriority)
                {
                    case Priority.HEIGHT_PRIORITY:
                        m_customPanel.BackColor = WPanelList.P_HEIGTH_BC1;
                        m_customPanel.BackColor2 = WPanelList.P_HEIGTH_BC2;
                        m_customPanel.BorderColor = WPanelList.Color_Border_P_HEIGTH;
                        break;
                    case Priority.MEDIUM_PRIORITY:
                        m_customPanel.BackColor = WPanelList.P_MEDIUM_BC1;
                        m_customPanel.BackColor2 = WPanelList.P_MEDIUM_BC2;
                        m_customPanel.BorderColor = WPanelList.Color_Border_P_MEDIUM;
                        break;
                    case Priority.LOW_PRIORITY:
                        m_customPanel.BackColor = WPanelList.P_LOW_BC1;
                        m_customPanel.BackColor2 = WPanelList.P_LOW_BC2;
                        m_customPanel.BorderColor = WPanelList.Color_Border_P_LOW;
                        break;
                    case Priority.NOT_SHOW:
                        m_customPanel.Visible = m_customPanel.Enabled = false;
                        break;
                }
            }
        }
        /// <summary>
        /// Orders panels in decreasing order of priority
        /// </summary>
        private class SortByPriority : System.Collections.IComparer
        {
            /// <summary>
            /// Returns 1 when obj1 has the smaller value, so ArrayList.Sort puts larger values
            /// first. For example, values 1, 3, 2 end up as 3, 2, 1. Equal priorities may not keep
            /// their insertion order, because ArrayList.Sort is not stable.
            /// </summary>
            public int Compare(object obj1, object obj2)
            {
                Panel_Priority p1 = (Panel_Priority)obj1;
                Panel_Priority p2 = (Panel_Priority)obj2;

                if (p1.m_iPanelPriority < p2.m_iPanelPriority)
                    return 1;
                else if (p1.m_iPanelPriority > p2.m_iPanelPriority)
                    return -1;
                else
                    return 0;
            }
        }

        public WPanelList()
        {
        }

        public void AddPanel(CustomPanel panel, Priority iPriority)
        {
            m_panelList.Add(new Panel_Priority(panel, iPriority));
        }

        /// <summary>
        ///  order visibility of panels by priority
        /// </summary>
        public void Sort()
        {
            m_panelList.Sort(new SortByPriority());
        }

        /// <summary>
        /// The index follows the current list order, which changes after Sort. An index outside 0
        /// to Count-1 makes ArrayList throw ArgumentOutOfRangeException.
        /// </summary>
        public CustomPanel this[int iIndexer]
        {
            get
            {
                return ((Panel_Priority)m_panelList[iIndexer]).m_customPanel;
            }
        }

        public int Count
        {
            get
            {
                return m_panelList.Count;
            }
        }

        /// <summary>
        /// Only NOT_SHOW counts as hidden. The panel's own Visible property is not consulted.
        /// </summary>
        public bool IsVisible(int iIndexer)
        {
            return ((Panel_Priority)m_panelList[iIndexer]).m_iPanelPriority != Priority.NOT_SHOW;
        }

        /// <summary>
        /// Each priority has its own border field and pair of fill fields, though the shown border
        /// values coincide, as do the fill values.
        /// </summary>
        private static System.Drawing.Color Color_Border_P_HEIGTH = System.Drawing.ColorTranslator.FromOle(11575471);
        private static System.Drawing.Color Color_Border_P_LOW = System.Drawing.ColorTranslator.FromOle(11575471);
        private static System.Drawing.Color Color_Border_P_MEDIUM = System.Drawing.ColorTranslator.FromOle(11575471);
        private static System.Drawing.Color Color_Content = System.Drawing.Color.White;
        private static System.Drawing.Color P_LOW_BC1 = System.Drawing.ColorTranslator.FromOle(16777215);
        private static System.Drawing.Color P_LOW_BC2 = System.Drawing.ColorTranslator.FromOle(16777215);
        private static System.Drawing.Color P_MEDIUM_BC1 = System.Drawing.ColorTranslator.FromOle(16777215);
        private static System.Drawing.Color P_MEDIUM_BC2 = System.Drawing.ColorTranslator.FromOle(16777215);
        private static System.Drawing.Color P_HEIGTH_BC1 = System.Drawing.ColorTranslator.FromOle(16777215);
        private static System.Drawing.Color P_HEIGTH_BC2 = System.Drawing.ColorTranslator.FromOle(16777215);
    }
}
