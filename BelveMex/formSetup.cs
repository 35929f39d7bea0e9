/*
 * Runs a single-instance management window. Main claims a session-wide mutex, reads command-line
 * switches for a start page and item, starts WRComm communication, opens the database and runs the
 * form. The form has a link menu on the left and a content panel on the right. Navigation goes
 * through DisplayPage, which builds a fresh page control and hands it to LoadFormToPanel; that
 * method swaps the new page in and disposes the old one. Pages call back through a request
 * delegate, and outside callers use public methods such as UpdateOnStorageChanged,
 * ShowTaskProperties and OnDeleteTask, which type-test the page on show to decide what to refresh.
 * The window size is restored from the registry in the constructor and saved on closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Collections;
using System.Resources;

namespace BelveMex
{
    /// <summary>
    /// Main form. panelBackGround is the content area, and at most one page control lives there at
    /// a time, tracked by m_usrCtrlPresentForm.
    /// </summary>
    public class formSetup : BelveMex.StandardForm
    {
        /// <summary>
        /// Placeholder shown while the search box holds no user text; textBoxSearch_Leave writes it
        /// back, and btnSearch_Click never passes it on as a search term.
        /// </summary>
        private const string m_szSearch = "Type to search";
        /// <summary>
        /// Page control now docked in panelBackGround, or null before the first page.
        /// LoadFormToPanel disposes it when it is replaced, and the refresh methods test its type
        /// before touching it.
        /// </summary>
        private BelveMex.CustomUserControl m_usrCtrlPresentForm;
        /// <summary>
        /// True once a key has been pressed in the search box since the placeholder was last shown.
        /// User text and the placeholder share the same Text property, so this flag is what tells
        /// them apart.
        /// </summary>
        private bool m_bDirty = false;

        /// <summary>
        /// Start page and item from the command line. Load reads both, and DisplayPage clears
        /// m_initialItem after its first use so later navigation does not reopen that item.
        /// </summary>
        private BelveMex.SETTINGS_TAB_PAGE m_enInitialPage = SETTINGS_TAB_PAGE.TAB_NO_PAGE;
        private int m_initialItem = 0;
        /// <summary>
        /// Screen position of the last mouse event during a drag of the toolstrips; m_UserMove is
        /// true between MouseDown and MouseUp.
        /// </summary>
        Point m_MouseInitPos = new Point(0, 0);
        protected bool m_UserMove = false;

        /// <summary>
        /// Placeholder look: the font and color used while the box shows m_szSearch;
        /// SetNormalSearchStyle undoes it.
        /// </summary>
        private void SetSpecialSearchStyle()
        {
            this.textBoxSearch.Font = UIConstMbr.SEARCH_FONT_SPECIAL;
            this.textBoxSearch.ForeColor = UIConstMbr.SEARCH_TEXT_COLOR_SPECIAL;
        }

        /// <summary>
        /// Builds the controls, shows the placeholder, stores the start page and item for Load, and
        /// restores the saved window size.
        /// </summary>
        public formSetup(SETTINGS_TAB_PAGE initialTabPage, int initialItem)
        {
            InitializeComponent();
            
            textBoxSearch.Text = m_szSearch;

            textBoxSearch.BackColor = UIConstMbr.SEARCH_BOX_COLOR_SPECIAL;
            SetSpecialSearchStyle();
     
            m_enInitialPage = initialTabPage;
            m_initialItem = initialItem;

            //Last Window size
            object LastSize = WRTools.GetRegistryValue(WRTools.Obvelin, "ControlPanelLastSize", null, false);
            // A missing value leaves the designer size of 731x499, centered. Zero means the window
            // was closed maximized. Any other value packs the width in the high 16 bits and the
            // height in the low 16, as written by formSetup_FormClosing.
            if (LastSize != null)
            {
                uint iLastSize = Convert.ToUInt32(LastSize);
                if (iLastSize == 0)
                {
                    this.WindowState = FormWindowState.Maximized;
                }
                else
                {
                    // Example: 52429400 gives 52429400 & 0xFFFF = 600 for Height and 52429400 >>
                    // 16 = 800 for Width.
                    this.Height = Convert.ToInt32(iLastSize & 0x00FFFF);
                    this.Width = Convert.ToInt32(iLastSize >> 16);
                    this.StartPosition = FormStartPosition.CenterScreen;
                }
            }
            
            // One bold Font instance is shared by the three section headings and the Master
            // Password link.
            Font fBoldText = new Font(UIConstMbr.STANDARD_DIALOG_FONT, FontStyle.Bold);
            label1.Font = label5.Font = label6.Font = fBoldText;
            labelCMP.Font = fBoldText;


        }

        protected void OnClose_Click(Object sender, EventArgs args)
        {

            Close();
        }

        protected void OnMinimize_Click(Object sender, EventArgs args)
        {

            this.WindowState = FormWindowState.Minimized;
        }
        /// <summary>
        /// Toggles the window: a maximized window goes back to Normal, and any other state,
        /// minimized included, becomes maximized.
        /// </summary>
        protected void OnMaximize_Click(Object sender, EventArgs args)
        {
            if (this.WindowState == FormWindowState.Maximized)
            {
                this.StartPosition = FormStartPosition.CenterScreen;
                this.WindowState = FormWindowState.Normal;
            }
            else
            {
                this.WindowState = FormWindowState.Maximized;
            }
        }

#region winform files
        /// <summary>
        /// Releases the designer container, which holds cmsHelp, before the base form disposes
        /// itself and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. panelMenu (178 wide, docked left) holds flowMenu, a top-down column of
        /// section headings, link labels and the tsMenu strip. toolStripSearch sits at (178, 9),
        /// and panelBackGround, anchored on all sides at (178, 56), is where pages are docked. Both
        /// toolstrips feed the panelSearch mouse handlers, so the window can be dragged by them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formSetup));
            this.linkLabel4 = new System.Windows.Forms.LinkLabel();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.labelUSB = new System.Windows.Forms.LinkLabel();
            this.toolStripSearch = new System.Windows.Forms.ToolStrip();
            this.textBoxSearch = new BelveMex.ToolStripSearchBox();
            this.btnSearch = new System.Windows.Forms.ToolStripButton();
            this.tsMenu = new System.Windows.Forms.ToolStrip();
            this.tsdImport = new System.Windows.Forms.ToolStripDropDownButton();
            this.internetExplorerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.roboformToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deliciousToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsdHelp = new System.Windows.Forms.ToolStripDropDownButton();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.takeATourToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.onlineGuideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkForUpdatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.activateFULLVersionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.panelBackGround = new System.Windows.Forms.Panel();
            this.panelMenu = new System.Windows.Forms.Panel();
            this.flowMenu = new System.Windows.Forms.FlowLayoutPanel();
            this.labelCMP = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.labelLogins = new System.Windows.Forms.LinkLabel();
            this.linkProfiles = new System.Windows.Forms.LinkLabel();
            this.labelTasks = new System.Windows.Forms.LinkLabel();
            this.linkBookmarks = new System.Windows.Forms.LinkLabel();
            this.labelSafeNotes = new System.Windows.Forms.LinkLabel();
            this.labelCategories = new System.Windows.Forms.LinkLabel();
            this.label5 = new System.Windows.Forms.Label();
            this.linkSyncComputers = new System.Windows.Forms.LinkLabel();
            this.linkiPhone = new System.Windows.Forms.LinkLabel();
            this.labelPDrive = new System.Windows.Forms.LinkLabel();
            this.labelMDevice = new System.Windows.Forms.LinkLabel();
            this.label6 = new System.Windows.Forms.Label();
            this.linkSettings = new System.Windows.Forms.LinkLabel();
            this.labelBackUp = new System.Windows.Forms.LinkLabel();
            this.labelNew = new System.Windows.Forms.LinkLabel();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsHelp = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSearch.SuspendLayout();
            this.tsMenu.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.panelMenu.SuspendLayout();
            this.flowMenu.SuspendLayout();
            this.cmsHelp.SuspendLayout();
            this.SuspendLayout();
            // 
            // linkLabel4
            // 
            this.linkLabel4.Location = new System.Drawing.Point(0, 0);
            this.linkLabel4.Name = "linkLabel4";
            this.linkLabel4.Size = new System.Drawing.Size(100, 23);
            this.linkLabel4.TabIndex = 0;
            // 
            // linkLabel1
            // 
            this.linkLabel1.Location = new System.Drawing.Point(0, 0);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(100, 23);
            this.linkLabel1.TabIndex = 0;
            // 
            // labelUSB
            // 
            this.labelUSB.Location = new System.Drawing.Point(0, 0);
            this.labelUSB.Name = "labelUSB";
            this.labelUSB.Size = new System.Drawing.Size(100, 23);
            this.labelUSB.TabIndex = 0;
            // 
            // toolStripSearch
            // 
            this.toolStripSearch.AutoSize = false;
            this.toolStripSearch.BackColor = System.Drawing.Color.Transparent;
            this.toolStripSearch.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripSearch.GripMargin = new System.Windows.Forms.Padding(0);
            this.toolStripSearch.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripSearch.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.textBoxSearch,
            this.btnSearch});
            this.toolStripSearch.Location = new System.Drawing.Point(178, 9);
            this.toolStripSearch.Name = "toolStripSearch";
            this.toolStripSearch.Padding = new System.Windows.Forms.Padding(0);
            this.toolStripSearch.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStripSearch.Size = new System.Drawing.Size(367, 32);
            this.toolStripSearch.TabIndex = 1;
            this.toolStripSearch.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelSearch_MouseUp);
            this.toolStripSearch.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelSearch_MouseDown);
            this.toolStripSearch.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelSearch_MouseMove);
            // 
            // textBoxSearch
            // 
            this.textBoxSearch.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
            this.textBoxSearch.Name = "textBoxSearch";
            this.textBoxSearch.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.textBoxSearch.Size = new System.Drawing.Size(300, 28);
            this.textBoxSearch.Leave += new System.EventHandler(this.textBoxSearch_Leave);
            this.textBoxSearch.Enter += new System.EventHandler(this.textBoxSearch_Enter);
            this.textBoxSearch.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxSearch_KeyPress);
            // 
            // btnSearch
            // 
            this.btnSearch.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSearch.BackgroundImage")));
            this.btnSearch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnSearch.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnSearch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSearch.Margin = new System.Windows.Forms.Padding(0, 2, 0, 8);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(23, 22);
            this.btnSearch.ToolTipText = "Search";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // tsMenu
            // 
            this.tsMenu.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tsMenu.AutoSize = false;
            this.tsMenu.BackColor = System.Drawing.Color.Transparent;
            this.tsMenu.Dock = System.Windows.Forms.DockStyle.None;
            this.tsMenu.GripMargin = new System.Windows.Forms.Padding(0);
            this.tsMenu.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsdImport,
            this.tsdHelp});
            this.tsMenu.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.tsMenu.Location = new System.Drawing.Point(0, 323);
            this.tsMenu.Name = "tsMenu";
            this.tsMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.tsMenu.Size = new System.Drawing.Size(118, 78);
            this.tsMenu.TabIndex = 0;
            this.tsMenu.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelSearch_MouseUp);
            this.tsMenu.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelSearch_MouseDown);
            this.tsMenu.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelSearch_MouseMove);
            // 
            // tsdImport
            // 
            this.tsdImport.AutoToolTip = false;
            this.tsdImport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsdImport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.internetExplorerToolStripMenuItem,
            this.roboformToolStripMenuItem,
            this.deliciousToolStripMenuItem});
            this.tsdImport.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.tsdImport.Image = ((System.Drawing.Image)(resources.GetObject("tsdImport.Image")));
            this.tsdImport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.tsdImport.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsdImport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsdImport.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.tsdImport.Name = "tsdImport";
            this.tsdImport.ShowDropDownArrow = false;
            this.tsdImport.Size = new System.Drawing.Size(113, 19);
            this.tsdImport.Text = "Import passwords";
            this.tsdImport.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.tsdImport.MouseLeave += new System.EventHandler(this.tsdImport_MouseLeave);
            this.tsdImport.MouseEnter += new System.EventHandler(this.tsdImport_MouseEnter);
            // 
            // internetExplorerToolStripMenuItem
            // 
            this.internetExplorerToolStripMenuItem.BackColor = System.Drawing.Color.White;
            this.internetExplorerToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.internetExplorerToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.internetExplorerToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.internetExplorerToolStripMenuItem.Name = "internetExplorerToolStripMenuItem";
            this.internetExplorerToolStripMenuItem.ShowShortcutKeys = false;
            this.internetExplorerToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.internetExplorerToolStripMenuItem.Text = "Internet Explorer";
            this.internetExplorerToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.internetExplorerToolStripMenuItem.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.internetExplorerToolStripMenuItem.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.internetExplorerToolStripMenuItem.Click += new System.EventHandler(this.internetExplorerToolStripMenuItem_Click);
            // 
            // roboformToolStripMenuItem
            // 
            this.roboformToolStripMenuItem.BackColor = System.Drawing.Color.White;
            this.roboformToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.roboformToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.roboformToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.roboformToolStripMenuItem.Name = "roboformToolStripMenuItem";
            this.roboformToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.roboformToolStripMenuItem.Text = "Roboform";
            this.roboformToolStripMenuItem.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            this.roboformToolStripMenuItem.Click += new System.EventHandler(this.roboformToolStripMenuItem_Click);
            // 
            // deliciousToolStripMenuItem
            // 
            this.deliciousToolStripMenuItem.BackColor = System.Drawing.Color.White;
            this.deliciousToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.deliciousToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.deliciousToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.deliciousToolStripMenuItem.Name = "deliciousToolStripMenuItem";
            this.deliciousToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.deliciousToolStripMenuItem.Text = "del.icio.us";
            this.deliciousToolStripMenuItem.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            this.deliciousToolStripMenuItem.Click += new System.EventHandler(this.deliciousToolStripMenuItem_Click);
            // 
            // tsdHelp
            // 
            this.tsdHelp.AutoToolTip = false;
            this.tsdHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsdHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem,
            this.takeATourToolStripMenuItem,
            this.onlineGuideToolStripMenuItem,
            this.checkForUpdatesToolStripMenuItem,
            this.activateFULLVersionToolStripMenuItem});
            this.tsdHelp.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.tsdHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsdHelp.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.tsdHelp.Name = "tsdHelp";
            this.tsdHelp.ShowDropDownArrow = false;
            this.tsdHelp.Size = new System.Drawing.Size(113, 19);
            this.tsdHelp.Text = "Help";
            this.tsdHelp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.tsdHelp.MouseLeave += new System.EventHandler(this.tsdHelp_MouseLeave);
            this.tsdHelp.MouseEnter += new System.EventHandler(this.tsdHelp_MouseEnter);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.BackColor = System.Drawing.Color.White;
            this.aboutToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // takeATourToolStripMenuItem
            // 
            this.takeATourToolStripMenuItem.BackColor = System.Drawing.Color.White;
            this.takeATourToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.takeATourToolStripMenuItem.Name = "takeATourToolStripMenuItem";
            this.takeATourToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            this.takeATourToolStripMenuItem.Text = "Tutorials";
            this.takeATourToolStripMenuItem.Click += new System.EventHandler(this.takeATourToolStripMenuItem_Click);
            // 
            // onlineGuideToolStripMenuItem
            // 
            this.onlineGuideToolStripMenuItem.BackColor = System.Drawing.Color.White;
            this.onlineGuideToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.onlineGuideToolStripMenuItem.Name = "onlineGuideToolStripMenuItem";
            this.onlineGuideToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            this.onlineGuideToolStripMenuItem.Text = "Online guide";
            this.onlineGuideToolStripMenuItem.Click += new System.EventHandler(this.onlineGuideToolStripMenuItem_Click);
            // 
            // checkForUpdatesToolStripMenuItem
            // 
            this.checkForUpdatesToolStripMenuItem.BackColor = System.Drawing.Color.White;
            this.checkForUpdatesToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.checkForUpdatesToolStripMenuItem.Name = "checkForUpdatesToolStripMenuItem";
            this.checkForUpdatesToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            this.checkForUpdatesToolStripMenuItem.Text = "Check for updates";
            this.checkForUpdatesToolStripMenuItem.Click += new System.EventHandler(this.checkForUpdatesToolStripMenuItem_Click);
            // 
            // activateFULLVersionToolStripMenuItem
            // 
            this.activateFULLVersionToolStripMenuItem.BackColor = System.Drawing.Color.White;
            this.activateFULLVersionToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.activateFULLVersionToolStripMenuItem.Name = "activateFULLVersionToolStripMenuItem";
            this.activateFULLVersionToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            this.activateFULLVersionToolStripMenuItem.Text = "Activate FULL version";
            this.activateFULLVersionToolStripMenuItem.Click += new System.EventHandler(this.activateFULLVersionToolStripMenuItem_Click);
            // 
            // panelBottom
            // 
            this.panelBottom.BackColor = System.Drawing.Color.Transparent;
            this.panelBottom.Controls.Add(this.toolStripSearch);
            this.panelBottom.Controls.Add(this.panelBackGround);
            this.panelBottom.Controls.Add(this.panelMenu);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBottom.Location = new System.Drawing.Point(0, 0);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(731, 499);
            this.panelBottom.TabIndex = 1;
            // 
            // panelBackGround
            // 
            this.panelBackGround.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelBackGround.BackColor = System.Drawing.Color.Transparent;
            this.panelBackGround.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.panelBackGround.Location = new System.Drawing.Point(178, 56);
            this.panelBackGround.Name = "panelBackGround";
            this.panelBackGround.Size = new System.Drawing.Size(553, 443);
            this.panelBackGround.TabIndex = 0;
            // 
            // panelMenu
            // 
            this.panelMenu.AutoScroll = true;
            this.panelMenu.Controls.Add(this.flowMenu);
            this.panelMenu.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelMenu.Location = new System.Drawing.Point(0, 0);
            this.panelMenu.Name = "panelMenu";
            this.panelMenu.Size = new System.Drawing.Size(178, 499);
            this.panelMenu.TabIndex = 1;
            // 
            // flowMenu
            // 
            this.flowMenu.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.flowMenu.AutoSize = true;
            this.flowMenu.BackColor = System.Drawing.Color.Transparent;
            this.flowMenu.Controls.Add(this.labelCMP);
            this.flowMenu.Controls.Add(this.label1);
            this.flowMenu.Controls.Add(this.labelLogins);
            this.flowMenu.Controls.Add(this.linkProfiles);
            this.flowMenu.Controls.Add(this.labelTasks);
            this.flowMenu.Controls.Add(this.linkBookmarks);
            this.flowMenu.Controls.Add(this.labelSafeNotes);
            this.flowMenu.Controls.Add(this.labelCategories);
            this.flowMenu.Controls.Add(this.label5);
            this.flowMenu.Controls.Add(this.linkSyncComputers);
            this.flowMenu.Controls.Add(this.linkiPhone);
            this.flowMenu.Controls.Add(this.labelPDrive);
            this.flowMenu.Controls.Add(this.labelMDevice);
            this.flowMenu.Controls.Add(this.label6);
            this.flowMenu.Controls.Add(this.linkSettings);
            this.flowMenu.Controls.Add(this.labelBackUp);
            this.flowMenu.Controls.Add(this.labelNew);
            this.flowMenu.Controls.Add(this.tsMenu);
            this.flowMenu.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowMenu.Location = new System.Drawing.Point(12, 3);
            this.flowMenu.Name = "flowMenu";
            this.flowMenu.Size = new System.Drawing.Size(150, 401);
            this.flowMenu.TabIndex = 0;
            this.flowMenu.WrapContents = false;
            // 
            // labelCMP
            // 
            this.labelCMP.ActiveLinkColor = System.Drawing.Color.Gray;
            this.labelCMP.AutoSize = true;
            this.labelCMP.BackColor = System.Drawing.Color.Transparent;
            this.labelCMP.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelCMP.DisabledLinkColor = System.Drawing.Color.Gray;
            this.labelCMP.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelCMP.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.labelCMP.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.labelCMP.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.labelCMP.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.labelCMP.Location = new System.Drawing.Point(0, 5);
            this.labelCMP.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.labelCMP.Name = "labelCMP";
            this.labelCMP.Size = new System.Drawing.Size(96, 15);
            this.labelCMP.TabIndex = 9;
            this.labelCMP.TabStop = true;
            this.labelCMP.Text = "Master &Password";
            this.labelCMP.VisitedLinkColor = System.Drawing.Color.White;
            this.labelCMP.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelCMP_LinkClicked);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.label1.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.label1.Location = new System.Drawing.Point(0, 25);
            this.label1.Margin = new System.Windows.Forms.Padding(0, 5, 3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(93, 28);
            this.label1.TabIndex = 0;
            this.label1.Text = "View/Edit";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelLogins
            // 
            this.labelLogins.ActiveLinkColor = System.Drawing.Color.Gray;
            this.labelLogins.AutoSize = true;
            this.labelLogins.BackColor = System.Drawing.Color.Transparent;
            this.labelLogins.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelLogins.DisabledLinkColor = System.Drawing.Color.Gray;
            this.labelLogins.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelLogins.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.labelLogins.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.labelLogins.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.labelLogins.Location = new System.Drawing.Point(3, 53);
            this.labelLogins.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.labelLogins.Name = "labelLogins";
            this.labelLogins.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.labelLogins.Size = new System.Drawing.Size(44, 15);
            this.labelLogins.TabIndex = 0;
            this.labelLogins.TabStop = true;
            this.labelLogins.Text = "&Logins";
            this.labelLogins.VisitedLinkColor = System.Drawing.Color.White;
            this.labelLogins.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelLogins_LinkClicked);
            // 
            // linkProfiles
            // 
            this.linkProfiles.ActiveLinkColor = System.Drawing.Color.Gray;
            this.linkProfiles.AutoSize = true;
            this.linkProfiles.BackColor = System.Drawing.Color.Transparent;
            this.linkProfiles.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkProfiles.DisabledLinkColor = System.Drawing.Color.Gray;
            this.linkProfiles.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.linkProfiles.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.linkProfiles.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkProfiles.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.linkProfiles.Location = new System.Drawing.Point(3, 68);
            this.linkProfiles.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.linkProfiles.Name = "linkProfiles";
            this.linkProfiles.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.linkProfiles.Size = new System.Drawing.Size(48, 15);
            this.linkProfiles.TabIndex = 2;
            this.linkProfiles.TabStop = true;
            this.linkProfiles.Text = "&Pro&files";
            this.linkProfiles.VisitedLinkColor = System.Drawing.Color.White;
            this.linkProfiles.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkProfiles_LinkClicked);
            // 
            // labelTasks
            // 
            this.labelTasks.ActiveLinkColor = System.Drawing.Color.Gray;
            this.labelTasks.AutoSize = true;
            this.labelTasks.BackColor = System.Drawing.Color.Transparent;
            this.labelTasks.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelTasks.DisabledLinkColor = System.Drawing.Color.Gray;
            this.labelTasks.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelTasks.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.labelTasks.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.labelTasks.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.labelTasks.Location = new System.Drawing.Point(3, 83);
            this.labelTasks.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.labelTasks.Name = "labelTasks";
            this.labelTasks.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.labelTasks.Size = new System.Drawing.Size(75, 15);
            this.labelTasks.TabIndex = 3;
            this.labelTasks.TabStop = true;
            this.labelTasks.Text = "Web &Macros";
            this.labelTasks.VisitedLinkColor = System.Drawing.Color.White;
            this.labelTasks.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelTasks_LinkClicked);
            // 
            // linkBookmarks
            // 
            this.linkBookmarks.ActiveLinkColor = System.Drawing.Color.Gray;
            this.linkBookmarks.AutoSize = true;
            this.linkBookmarks.BackColor = System.Drawing.Color.Transparent;
            this.linkBookmarks.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkBookmarks.DisabledLinkColor = System.Drawing.Color.Gray;
            this.linkBookmarks.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.linkBookmarks.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.linkBookmarks.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.linkBookmarks.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkBookmarks.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.linkBookmarks.Location = new System.Drawing.Point(3, 98);
            this.linkBookmarks.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.linkBookmarks.Name = "linkBookmarks";
            this.linkBookmarks.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.linkBookmarks.Size = new System.Drawing.Size(68, 15);
            this.linkBookmarks.TabIndex = 4;
            this.linkBookmarks.TabStop = true;
            this.linkBookmarks.Text = "&Bookmarks";
            this.linkBookmarks.VisitedLinkColor = System.Drawing.Color.White;
            this.linkBookmarks.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkBookmarks_LinkClicked);
            // 
            // labelSafeNotes
            // 
            this.labelSafeNotes.ActiveLinkColor = System.Drawing.Color.Gray;
            this.labelSafeNotes.AutoSize = true;
            this.labelSafeNotes.BackColor = System.Drawing.Color.Transparent;
            this.labelSafeNotes.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelSafeNotes.DisabledLinkColor = System.Drawing.Color.Gray;
            this.labelSafeNotes.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelSafeNotes.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.labelSafeNotes.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.labelSafeNotes.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.labelSafeNotes.Location = new System.Drawing.Point(3, 113);
            this.labelSafeNotes.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.labelSafeNotes.Name = "labelSafeNotes";
            this.labelSafeNotes.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.labelSafeNotes.Size = new System.Drawing.Size(65, 15);
            this.labelSafeNotes.TabIndex = 5;
            this.labelSafeNotes.TabStop = true;
            this.labelSafeNotes.Text = "Safe &Notes";
            this.labelSafeNotes.VisitedLinkColor = System.Drawing.Color.White;
            this.labelSafeNotes.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelSafeNotes_LinkClicked);
            // 
            // labelCategories
            // 
            this.labelCategories.ActiveLinkColor = System.Drawing.Color.Gray;
            this.labelCategories.AutoSize = true;
            this.labelCategories.BackColor = System.Drawing.Color.Transparent;
            this.labelCategories.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelCategories.DisabledLinkColor = System.Drawing.Color.Gray;
            this.labelCategories.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelCategories.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.labelCategories.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.labelCategories.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.labelCategories.Location = new System.Drawing.Point(3, 128);
            this.labelCategories.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.labelCategories.Name = "labelCategories";
            this.labelCategories.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.labelCategories.Size = new System.Drawing.Size(34, 15);
            this.labelCategories.TabIndex = 6;
            this.labelCategories.TabStop = true;
            this.labelCategories.Text = "&Tags";
            this.labelCategories.VisitedLinkColor = System.Drawing.Color.White;
            this.labelCategories.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelCategories_LinkClicked);
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.label5.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.label5.Location = new System.Drawing.Point(0, 153);
            this.label5.Margin = new System.Windows.Forms.Padding(0, 10, 3, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(82, 27);
            this.label5.TabIndex = 7;
            this.label5.Text = "Sync";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // linkSyncComputers
            // 
            this.linkSyncComputers.ActiveLinkColor = System.Drawing.Color.Gray;
            this.linkSyncComputers.AutoSize = true;
            this.linkSyncComputers.BackColor = System.Drawing.Color.Transparent;
            this.linkSyncComputers.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkSyncComputers.DisabledLinkColor = System.Drawing.Color.Gray;
            this.linkSyncComputers.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.linkSyncComputers.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.linkSyncComputers.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.linkSyncComputers.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkSyncComputers.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.linkSyncComputers.Location = new System.Drawing.Point(3, 180);
            this.linkSyncComputers.Name = "linkSyncComputers";
            this.linkSyncComputers.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.linkSyncComputers.Size = new System.Drawing.Size(114, 15);
            this.linkSyncComputers.TabIndex = 15;
            this.linkSyncComputers.TabStop = true;
            this.linkSyncComputers.Text = "Desktop &Computers";
            this.linkSyncComputers.VisitedLinkColor = System.Drawing.Color.White;
            this.linkSyncComputers.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSyncComputers_LinkClicked);
            // 
            // linkiPhone
            // 
            this.linkiPhone.ActiveLinkColor = System.Drawing.Color.Gray;
            this.linkiPhone.AutoSize = true;
            this.linkiPhone.BackColor = System.Drawing.Color.Transparent;
            this.linkiPhone.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkiPhone.DisabledLinkColor = System.Drawing.Color.Gray;
            this.linkiPhone.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.linkiPhone.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.linkiPhone.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.linkiPhone.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkiPhone.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.linkiPhone.Location = new System.Drawing.Point(3, 195);
            this.linkiPhone.Name = "linkiPhone";
            this.linkiPhone.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.linkiPhone.Size = new System.Drawing.Size(122, 15);
            this.linkiPhone.TabIndex = 10;
            this.linkiPhone.TabStop = true;
            this.linkiPhone.Text = "Smartphones/Tablets";
            this.linkiPhone.VisitedLinkColor = System.Drawing.Color.White;
            this.linkiPhone.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkiPhone_LinkClicked);
            // 
            // labelPDrive
            // 
            this.labelPDrive.ActiveLinkColor = System.Drawing.Color.Gray;
            this.labelPDrive.AutoSize = true;
            this.labelPDrive.BackColor = System.Drawing.Color.Transparent;
            this.labelPDrive.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelPDrive.DisabledLinkColor = System.Drawing.Color.Gray;
            this.labelPDrive.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelPDrive.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.labelPDrive.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.labelPDrive.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.labelPDrive.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.labelPDrive.Location = new System.Drawing.Point(3, 210);
            this.labelPDrive.Name = "labelPDrive";
            this.labelPDrive.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.labelPDrive.Size = new System.Drawing.Size(90, 15);
            this.labelPDrive.TabIndex = 6;
            this.labelPDrive.TabStop = true;
            this.labelPDrive.Text = "&USB Flash Drive";
            this.labelPDrive.VisitedLinkColor = System.Drawing.Color.White;
            this.labelPDrive.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelPDrive_LinkClicked);
            // 
            // labelMDevice
            // 
            this.labelMDevice.ActiveLinkColor = System.Drawing.Color.Gray;
            this.labelMDevice.AutoSize = true;
            this.labelMDevice.BackColor = System.Drawing.Color.Transparent;
            this.labelMDevice.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelMDevice.DisabledLinkColor = System.Drawing.Color.Gray;
            this.labelMDevice.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelMDevice.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.labelMDevice.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.labelMDevice.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.labelMDevice.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.labelMDevice.Location = new System.Drawing.Point(3, 225);
            this.labelMDevice.Name = "labelMDevice";
            this.labelMDevice.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.labelMDevice.Size = new System.Drawing.Size(137, 15);
            this.labelMDevice.TabIndex = 9;
            this.labelMDevice.TabStop = true;
            this.labelMDevice.Text = "Windows Mobile Classic";
            this.labelMDevice.VisitedLinkColor = System.Drawing.Color.White;
            this.labelMDevice.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelMDevice_LinkClicked);
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.label6.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.label6.Location = new System.Drawing.Point(0, 250);
            this.label6.Margin = new System.Windows.Forms.Padding(0, 10, 3, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(93, 28);
            this.label6.TabIndex = 11;
            this.label6.Text = "Tools";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // linkSettings
            // 
            this.linkSettings.ActiveLinkColor = System.Drawing.Color.Gray;
            this.linkSettings.AutoSize = true;
            this.linkSettings.BackColor = System.Drawing.Color.Transparent;
            this.linkSettings.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkSettings.DisabledLinkColor = System.Drawing.Color.Gray;
            this.linkSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.linkSettings.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.linkSettings.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkSettings.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.linkSettings.Location = new System.Drawing.Point(3, 278);
            this.linkSettings.Name = "linkSettings";
            this.linkSettings.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.linkSettings.Size = new System.Drawing.Size(51, 15);
            this.linkSettings.TabIndex = 17;
            this.linkSettings.TabStop = true;
            this.linkSettings.Text = "&Settings";
            this.linkSettings.VisitedLinkColor = System.Drawing.Color.White;
            this.linkSettings.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSettings_LinkClicked);
            // 
            // labelBackUp
            // 
            this.labelBackUp.ActiveLinkColor = System.Drawing.Color.Gray;
            this.labelBackUp.AutoSize = true;
            this.labelBackUp.BackColor = System.Drawing.Color.Transparent;
            this.labelBackUp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelBackUp.DisabledLinkColor = System.Drawing.Color.Gray;
            this.labelBackUp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelBackUp.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.labelBackUp.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.labelBackUp.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.labelBackUp.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.labelBackUp.Location = new System.Drawing.Point(3, 293);
            this.labelBackUp.Name = "labelBackUp";
            this.labelBackUp.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.labelBackUp.Size = new System.Drawing.Size(92, 15);
            this.labelBackUp.TabIndex = 13;
            this.labelBackUp.TabStop = true;
            this.labelBackUp.Text = "&Backup/Restore";
            this.labelBackUp.VisitedLinkColor = System.Drawing.Color.White;
            this.labelBackUp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelBackUp_LinkClicked);
            // 
            // labelNew
            // 
            this.labelNew.ActiveLinkColor = System.Drawing.Color.Gray;
            this.labelNew.AutoSize = true;
            this.labelNew.BackColor = System.Drawing.Color.Transparent;
            this.labelNew.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelNew.DisabledLinkColor = System.Drawing.Color.Gray;
            this.labelNew.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelNew.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.labelNew.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.labelNew.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.labelNew.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.labelNew.Location = new System.Drawing.Point(3, 308);
            this.labelNew.Name = "labelNew";
            this.labelNew.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.labelNew.Size = new System.Drawing.Size(78, 15);
            this.labelNew.TabIndex = 14;
            this.labelNew.TabStop = true;
            this.labelNew.Text = "Maintenance";
            this.labelNew.VisitedLinkColor = System.Drawing.Color.White;
            this.labelNew.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelNew_LinkClicked);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(211, 24);
            this.toolStripMenuItem1.Text = "toolStripMenuItem1";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(211, 24);
            this.toolStripMenuItem2.Text = "toolStripMenuItem2";
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(211, 24);
            this.toolStripMenuItem3.Text = "toolStripMenuItem3";
            // 
            // cmsHelp
            // 
            this.cmsHelp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.closeToolStripMenuItem});
            this.cmsHelp.Name = "cmsHelp";
            this.cmsHelp.Size = new System.Drawing.Size(104, 26);
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.Size = new System.Drawing.Size(103, 22);
            this.closeToolStripMenuItem.Text = "Close";
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // formSetup
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(247)))));
            this.ClientSize = new System.Drawing.Size(731, 499);
            this.Controls.Add(this.panelBottom);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "formSetup";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Web Replay Management Studio";
            this.Deactivate += new System.EventHandler(this.formSetup_Deactivate);
            this.Load += new System.EventHandler(this.formSetup_Load);
            this.Activated += new System.EventHandler(this.formSetup_Activated);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.formSetup_KeyPress);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.formSetup_FormClosing);
            this.toolStripSearch.ResumeLayout(false);
            this.toolStripSearch.PerformLayout();
            this.tsMenu.ResumeLayout(false);
            this.tsMenu.PerformLayout();
            this.panelBottom.ResumeLayout(false);
            this.panelMenu.ResumeLayout(false);
            this.panelMenu.PerformLayout();
            this.flowMenu.ResumeLayout(false);
            this.flowMenu.PerformLayout();
            this.cmsHelp.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.LinkLabel labelUSB;
        private System.Windows.Forms.LinkLabel linkLabel4;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.Panel panelBackGround;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
        private System.Windows.Forms.ToolStrip tsMenu;
        private System.Windows.Forms.ToolStripDropDownButton tsdHelp;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem takeATourToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem onlineGuideToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem checkForUpdatesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem activateFULLVersionToolStripMenuItem;
        private System.Windows.Forms.ToolStripDropDownButton tsdImport;
        private System.Windows.Forms.ToolStripMenuItem internetExplorerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem roboformToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deliciousToolStripMenuItem;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip toolStripSearch;
        /// <summary>
        /// Declared as the base ToolStripTextBox but created as ToolStripSearchBox in
        /// InitializeComponent, so its preferred size stays at the designed 300x28.
        /// </summary>
        private System.Windows.Forms.ToolStripTextBox textBoxSearch;
        private System.Windows.Forms.ToolStripButton btnSearch;
        private System.Windows.Forms.ContextMenuStrip cmsHelp;
        private System.Windows.Forms.Panel panelMenu;
        private System.Windows.Forms.FlowLayoutPanel flowMenu;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.LinkLabel labelLogins;
        private System.Windows.Forms.LinkLabel linkProfiles;
        private System.Windows.Forms.LinkLabel labelTasks;
        private System.Windows.Forms.LinkLabel linkBookmarks;
        private System.Windows.Forms.LinkLabel labelSafeNotes;
        private System.Windows.Forms.LinkLabel labelCategories;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.LinkLabel labelPDrive;
        private System.Windows.Forms.LinkLabel labelMDevice;
        private System.Windows.Forms.LinkLabel linkiPhone;
        private System.Windows.Forms.LinkLabel linkSyncComputers;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.LinkLabel labelCMP;
        private System.Windows.Forms.LinkLabel labelBackUp;
        private System.Windows.Forms.LinkLabel labelNew;
        private System.Windows.Forms.LinkLabel linkSettings;
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
#endregion

        /// <summary>
        /// Entry point; WinForms dialogs and the message loop run on this single-threaded apartment
        /// thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.DoEvents();
            
            bool fCreateNew;
            // The name carries the Local\ prefix, so the mutex is per session. fCreateNew is false
            // when another process in this session already created it, and then this process exits
            // without showing anything.
            Mutex single = new Mutex(false, "Local\\Single WR control panel app instance", out fCreateNew);
            if (!fCreateNew)
                return; // fail silently

            // Keeps the mutex handle open until the message loop ends; disposing it afterwards
            // lets a later launch create it again.
            using (single)
            {
                WRCmdLine.Parser parser = new WRCmdLine.Parser(Environment.CommandLine);
                
                // Each switch is parsed as an int, and the code below treats a null indexer result
                // as a switch that was not given.
                parser.AddSwitch("page", "Initial page", typeof(int));
                parser.AddSwitch("macro", "Macro to display", typeof(int));
                parser.AddSwitch("tag", "Tag to display", typeof(int));
                parser.AddSwitch("profile", "Profile to display", typeof(int));
                parser.AddSwitch("login", "Login to display", typeof(int));
                
                parser.Parse();

                // Unboxing the parsed value to the enum works when it is a boxed int. If the cast
                // throws, the start page stays TAB_NO_PAGE, which DisplayPage shows as the home
                // page.
                SETTINGS_TAB_PAGE enPage = SETTINGS_TAB_PAGE.TAB_NO_PAGE;
                if (parser["page"] != null)		
                {
                    try
                    {
                        enPage = (SETTINGS_TAB_PAGE)parser["page"];
                    }
                    catch (System.Exception) { };
                }
                
                // Only one item id is kept: macro wins over tag, tag over profile, and profile
                // over login. A value that fails the cast leaves 0, meaning no item. For example,
                // with both macro and login given, the macro id is kept.
                int initItem = 0;
                if (parser["macro"] != null)
                {
                    try
                    {
                        initItem = (int)parser["macro"];
                    }
                    catch (System.Exception) { }
                }
                else if (parser["tag"] != null)
                {
                    try
                    {
                        initItem = (int)parser["tag"];
                    }
                    catch (System.Exception) { };			    
                }
                else if (parser["profile"] != null)
                {
                    try
                    {
                        initItem = (int)parser["profile"];
                    }
                    catch (System.Exception) { };			    
                }
                else if (parser["login"] != null)
                {
                    try
                    {
                        initItem = (int)parser["login"];
                    }
                    catch (System.Exception) { };			    
                }

                // The form is created first so it can be handed to InitializeCommunication. Both
                // setup failures end the process with the same sign-in message before the window
                // is ever shown.
                formSetup frmSetup = new formSetup(enPage, initItem);

                if (!WRCommunication.WRComm.InitializeCommunication(frmSetup))
                {
                    ControlPanelMessage.ShowErrorDialog("Please sign in to Web Replay.");
                    return;
                }

                if (!OpenDatabase())
                {
                    ControlPanelMessage.ShowErrorDialog("Please sign in to Web Replay.");
                    return;
                }
                // A new safe note or profile hides the window in Load too; under Mono hiding a normal
                // window there recreates it and EXIT no longer ends the message loop.
                if (initItem > 0 || enPage == SETTINGS_TAB_PAGE.TAB_ADD_SAFENOTE || enPage == SETTINGS_TAB_PAGE.TAB_PROFILES_PAGE)
                    frmSetup.WindowState = FormWindowState.Minimized;

                // Blocks until the form closes; communication is shut down only after the loop
                // ends.
                Application.Run(frmSetup);

                WRCommunication.WRComm.ShutdownCommunication();
            }

        }
        /// <summary>
        /// Returns the database file path inside the folder stored in the registry, or an empty
        /// string when that value is missing. OpenDatabase leaves the decision on validity to
        /// DBStatus.IsValidDatabasePath.
        /// </summary>
        public static string ReadDatabasePath()
        {
            object oValue = WRTools.GetRegistryValue(WRTools.Obvelin, "StorageCurrentPath", null, false);
            if (oValue == null)
                return String.Empty;

            return System.IO.Path.Combine((string)oValue, "WR.sdf");
        }

        /// <summary>
        /// Stores the path in DBStatus, opens the database with a token from WRWindowsAPI.GetToken,
        /// and records that token's strength. Returns false without opening anything when the path
        /// is rejected.
        /// </summary>
        public static bool OpenDatabase()
        {
            bool bOutOfDate = false;
            DBStatus.DatabasePath = ReadDatabasePath();
            if (!DBStatus.IsValidDatabasePath())
                return false;

            // A capacity of 1025 leaves one slot beyond the 1024 passed as the maximum length.
            StringBuilder token = new StringBuilder(1024 + 1);	    
            WRCommunication.WRWindowsAPI.GetToken(token, 1024);
            bool opendb = EldaFen.DBStaticMbr.dbinterface.OpenDatabase(DBStatus.DatabasePath, token.ToString(), out bOutOfDate);

            //Gathering information about the MP security strength
            DBStatus.DatabasePasswordStrength = WRTools.GetPasswordStrength(token.ToString());
            
            return opendb;

        }

        private void labelCategories_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.TAB_CATEG_PAGE);
        }

        private void linkiPhone_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.TAB_iPHONE_PAGE);
        }

        public void ShowHomePage()
        {
            LoadFormToPanel(new BelveMex.LinkHOME(), panelBackGround);
        }

        /// <summary>
        /// Handler wired to each page's Request delegate by LoadFormToPanel, so a page can navigate
        /// or change the cursor without holding a reference to the form. Navigation requests map
        /// onto DisplayPage or the two filtered login views; requests with no case are ignored.
        /// </summary>
        void OnUserCtrlRequest(object sender, BelveMex.EventPanelRequest e)
        {
            switch (e.Request) 
            {
                case BelveMex.REQUESTS.LOAD_IGNORED_SITES:
                    DisplayPage(SETTINGS_TAB_PAGE.TAB_EXCLUSION_PAGE);
                    break;
                case BelveMex.REQUESTS.LOAD_CUSTOMIZE_TOOLBAR:
                    DisplayPage(SETTINGS_TAB_PAGE.CUSTOMIZE_TOOLBAR_PAGE);
                    break;
                case BelveMex.REQUESTS.LOAD_MOBILE_DEVICE:
                    DisplayPage(SETTINGS_TAB_PAGE.TAB_MOBILE_PAGE);
                    break;
                case BelveMex.REQUESTS.LOAD_USB_PAGE:
                    DisplayPage(SETTINGS_TAB_PAGE.TAB_USB_PAGE);
                    break;
                case BelveMex.REQUESTS.LOAD_HOME_PAGE:
                    DisplayPage(SETTINGS_TAB_PAGE.TAB_NO_PAGE);
                    break;
                case BelveMex.REQUESTS.LOAD_LOGINS_EXP_PAGE:
                    ShowLoginsExp();
                    break;
                case BelveMex.REQUESTS.LOAD_LOGINS_PASS_PAGE:
                    ShowLoginsPass();
                    break;
                case BelveMex.REQUESTS.LOAD_TASK_PAGE:
                    DisplayPage(SETTINGS_TAB_PAGE.TAB_MACRO_PAGE);
                    break;
                case BelveMex.REQUESTS.LOAD_LOGINS_PAGE:
                    DisplayPage(SETTINGS_TAB_PAGE.TAB_LOGIN_PAGE);
                    break;
                case BelveMex.REQUESTS.LOAD_BOOKMARK_PAGE:
                    DisplayPage(SETTINGS_TAB_PAGE.TAB_BOOKMARK_PAGE);
                    break;
                case BelveMex.REQUESTS.LOAD_MASTER_PASSWORD_PAGE:
                    DisplayPage(SETTINGS_TAB_PAGE.CHANGE_MASTER_PASSWORD_PAGE);
                    break;
                case BelveMex.REQUESTS.LOAD_SAFE_NOTES_PAGE:
                    DisplayPage(SETTINGS_TAB_PAGE.SAFE_NOTES_PAGE);
                    break;
                case BelveMex.REQUESTS.LOAD_PROFILE_PAGE:
                    DisplayPage(SETTINGS_TAB_PAGE.TAB_PROFILES_PAGE);
                    break;
                // Cursor requests only set the form's Cursor, so a page that sends
                // SHOW_WAIT_CURSOR must send SHOW_NORMAL_CURSOR to undo it.
                case BelveMex.REQUESTS.SHOW_WAIT_CURSOR:
                    this.Cursor = Cursors.WaitCursor;
                    break;
                case BelveMex.REQUESTS.SHOW_NORMAL_CURSOR:
                    this.Cursor = Cursors.Default;
                    break;
            }
        }

        /// <summary>
        /// Login list built with LinkLogins arguments 1 and descending order, filtered by
        /// DISP_LOGINS.SHOW_EXP; ShowLoginsPass differs only in passing 2 and SHOW_PASS.
        /// </summary>
        protected void ShowLoginsExp()
        {
            LoadFormToPanel(new LinkLogins(1, SortOrder.Descending, DISP_LOGINS.SHOW_EXP), panelBackGround);
        }
        protected void ShowLoginsPass()
        {
            LoadFormToPanel(new LinkLogins(2, SortOrder.Descending, DISP_LOGINS.SHOW_PASS), panelBackGround);
        }
        
        /// <summary>
        /// Swaps the page shown in panelDest. The using block disposes the previous page only after
        /// the new one is docked, visible and in front, so the panel is never left blank; a null
        /// previous page is skipped by using. The new page stays hidden while it is parented and
        /// docked, so it first appears at its final size.
        /// </summary>
        private void LoadFormToPanel(BelveMex.CustomUserControl formToLoad, Panel panelDest)
        {
            using (m_usrCtrlPresentForm)
            {
                // Assignment replaces the page's Request handler, so each page reports only to
                // OnUserCtrlRequest.
                formToLoad.Request = new BelveMex.RequestEventHandler(this.OnUserCtrlRequest);	
                formToLoad.Visible = false;			
                formToLoad.Parent = panelDest;
                formToLoad.Dock = DockStyle.Fill;
                formToLoad.Visible = true;
                formToLoad.BringToFront();
                // Set last; every type test and refresh elsewhere in the form reads this field.
                m_usrCtrlPresentForm = formToLoad;
            }

        }
        private void labelLogins_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.TAB_LOGIN_PAGE);
        }

        private void labelTasks_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.TAB_MACRO_PAGE);
        }

        private void labelExclusions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.TAB_EXCLUSION_PAGE);
        }
  
        private void labelSafeNotes_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.SAFE_NOTES_PAGE);
        }

        private void labelSafeSites_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.SAFE_SITES_PAGE);
        }

        /// <summary>
        /// Enter starts a search only when m_bDirty is already set. Example: after focus, typing a
        /// marks the text dirty, and the following Enter searches for a. If Enter is the first key,
        /// it only marks the box dirty, and a second Enter searches the empty text. Handled stops
        /// that Enter from reaching the text box.
        /// </summary>
        private void textBoxSearch_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r' && m_bDirty)
            {
                LinkSearch formToLoad = new LinkSearch();
                formToLoad.SearchText = textBoxSearch.Text;
                LoadFormToPanel(formToLoad, panelBackGround);
                e.Handled = true;
            }
            // Set on every key, Enter included, even if the text is later erased;
            // textBoxSearch_Leave resets it when the box ends up empty.
            m_bDirty = true;
        }

        private void SetNormalSearchStyle()
        {
            this.textBoxSearch.Font = UIConstMbr.SEARCH_FONT_NORMAL;
            this.textBoxSearch.ForeColor = UIConstMbr.SEARCH_TEXT_COLOR_NORMAL;
        }

        /// <summary>
        /// On focus, an unedited box drops the placeholder and switches to the normal style; edited
        /// text is kept.
        /// </summary>
        private void textBoxSearch_Enter(object sender, EventArgs e)
        {
            if (!m_bDirty)
            {
                textBoxSearch.Text = String.Empty;
                SetNormalSearchStyle();
            }
            textBoxSearch.BackColor = UIConstMbr.SEARCH_BOX_COLOR_NORMAL;
        }

        /// <summary>
        /// On focus loss, the placeholder comes back when nothing was typed or the typed text was
        /// erased. m_bDirty is cleared then, so the next focus clears the placeholder again.
        /// </summary>
        private void textBoxSearch_Leave(object sender, EventArgs e)
        {
            if (!m_bDirty || textBoxSearch.Text.Length == 0)
            {
                textBoxSearch.Text = m_szSearch;
                SetSpecialSearchStyle();
                m_bDirty = false;
            }

            textBoxSearch.BackColor = UIConstMbr.SEARCH_BOX_COLOR_SPECIAL;
        }

        /// <summary>
        /// Shows the search page even without user text, passing an empty term instead of the
        /// placeholder.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            LinkSearch formToLoad = new LinkSearch();
            if (m_bDirty)
            {
                formToLoad.SearchText = textBoxSearch.Text;
            }
            else
            {
                formToLoad.SearchText = String.Empty;
            }
            LoadFormToPanel(formToLoad, panelBackGround);
        }

        private void labelUSB_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.TAB_USB_PAGE);
        }

        /// <summary>
        /// Opens the add-profile dialog, then refreshes the profiles page only if it is the one on
        /// show.
        /// </summary>
        public void ShowAddProfile()
        {
            EditDlgMgr.ShowEditDialog(EDIT_DLG_TYPE.DLG_ADD_PROFILE, 0);
            if (m_usrCtrlPresentForm is LinkFFProfiles)
                ((LinkFFProfiles)m_usrCtrlPresentForm).RefreshCallbacks();
        }

        /// <summary>
        /// An id of 0 does nothing.
        /// </summary>
        public void ShowProfile(int nProfileID)
        {
            if (nProfileID != 0)
            {
                EditDlgMgr.ShowEditDialog(EDIT_DLG_TYPE.DLG_PROFILE, nProfileID);
                if (m_usrCtrlPresentForm is LinkFFProfiles)
                    ((LinkFFProfiles)m_usrCtrlPresentForm).RefreshCallbacks();
            }
        }

        /// <summary>
        /// Central navigation. Each page value builds a new control through LoadFormToPanel, with a
        /// few exceptions. The toolbar page calls WRComm.ShowToolbarDlg and leaves the panel
        /// unchanged, and the USB and mobile pages first probe the hardware. Values with no case
        /// get LinkNotImpl.
        /// </summary>
        public void DisplayPage(BelveMex.SETTINGS_TAB_PAGE enPage)
        {
            switch (enPage)
            {
                case BelveMex.SETTINGS_TAB_PAGE.TAB_NO_PAGE:
                    ShowHomePage();
                    break;
                case BelveMex.SETTINGS_TAB_PAGE.TAB_LOGIN_PAGE:
                    // A pending start item opens its edit dialog over the freshly loaded list;
                    // both branches load the same list.
                    if (m_initialItem != 0)
                    {
                        LoadFormToPanel(new LinkLogins(), panelBackGround);
                        EditDlgMgr.ShowEditDialog(EDIT_DLG_TYPE.DLG_LOGINS, m_initialItem);
                    }
                    else
                        LoadFormToPanel(new LinkLogins(), panelBackGround);
                    break;
                case BelveMex.SETTINGS_TAB_PAGE.TAB_MACRO_PAGE:
                    // Chooses between the bookmark and macro lists from the start item's flag. The
                    // test is an exact match on BOOKMARK, so a flag with other bits set as well
                    // picks the macro list.
                    int flag = EldaFen.DBStaticMbr.dbinterface.GetTaskFlag(m_initialItem);

                    if (flag == (int)EldaFen.TASK_FLAG_BITS.BOOKMARK)
                        LoadFormToPanel(new LinkBookmarks(), panelBackGround);
                    else
                        LoadFormToPanel(new LinkTasks(), panelBackGround);
                    break;
                case BelveMex.SETTINGS_TAB_PAGE.TAB_CATEG_PAGE:
                    LoadFormToPanel(new LinkCategories(), panelBackGround);
                    break;
                case BelveMex.SETTINGS_TAB_PAGE.TAB_EXCLUSION_PAGE:
                    LoadFormToPanel(new LinkExclusions(), panelBackGround);
                    break;
                case BelveMex.SETTINGS_TAB_PAGE.TAB_STORAGE_PAGE:
                    LoadFormToPanel(new LinkStorage(), panelBackGround);
                    break;
                case BelveMex.SETTINGS_TAB_PAGE.TAB_GENERAL_SETTINGS_PAGE:
                    LoadFormToPanel(new LinkSettings(), panelBackGround);
                    break;
                case BelveMex.SETTINGS_TAB_PAGE.TAB_USB_PAGE:
                    DisplayPortableDevicePage();
                    break;
                case BelveMex.SETTINGS_TAB_PAGE.TAB_MOBILE_PAGE:
                    DisplayMobileDevicePage();
                    break;
                case BelveMex.SETTINGS_TAB_PAGE.CUSTOMIZE_TOOLBAR_PAGE:
                    WRCommunication.WRComm.ShowToolbarDlg();
                    break;
                case BelveMex.SETTINGS_TAB_PAGE.CHANGE_MASTER_PASSWORD_PAGE:
                    LoadFormToPanel(new LinkChangeMP(), panelBackGround);
                    break;
                case BelveMex.SETTINGS_TAB_PAGE.SAFE_NOTES_PAGE:
                    LoadFormToPanel(new LinkSafeNotes(), panelBackGround);
                    break;
                case BelveMex.SETTINGS_TAB_PAGE.SAFE_SITES_PAGE:
                    LoadFormToPanel(new LinkSafeSites(), panelBackGround);
                    break;
                case BelveMex.SETTINGS_TAB_PAGE.TAB_BOOKMARK_PAGE:
                    LoadFormToPanel(new LinkBookmarks(), panelBackGround);
                    break;
                case BelveMex.SETTINGS_TAB_PAGE.TAB_BACKUP_PAGE:
                    LoadFormToPanel(new LinkBackup(), panelBackGround);
                    break;
                case BelveMex.SETTINGS_TAB_PAGE.TAB_PROFILES_PAGE:
                    LoadFormToPanel(new LinkFFProfiles(), panelBackGround);
                    break;
                case BelveMex.SETTINGS_TAB_PAGE.TAB_iPHONE_PAGE:
                    LoadFormToPanel(new LinkiPhoneSync(), panelBackGround);
                    break;
                case BelveMex.SETTINGS_TAB_PAGE.TAB_SYNC_COMPUTERS:
                    LoadFormToPanel(new LinkSyncComputers(), panelBackGround);
                    break;
                default:
                    LoadFormToPanel(new LinkNotImpl(), panelBackGround);
                    break;
            }

            // Cleared after every call, so the start item affects only the first display.
            m_initialItem = 0;
        }

        /// <summary>
        /// Runs once before the window first shows. With a start item, the macro, bookmark, tag,
        /// login and profile pages open that item's dialog and hide the window. Other pages with an
        /// item, and the no-item path, bring the window to the front and display the page. Without
        /// an item, the add-safe-note and profiles start pages open an add dialog and hide the
        /// window.
        /// </summary>
        private void formSetup_Load(object sender, EventArgs e)
        {
            WRTools.IsDemoVRS();
            // The chained assignment sets Enabled to false and then Visible to that same false.
            this.tsdHelp.DropDownItems["activateFULLVersionToolStripMenuItem"].Visible = this.tsdHelp.DropDownItems["activateFULLVersionToolStripMenuItem"].Enabled = false;
            if (m_initialItem > 0)
            {
                switch (m_enInitialPage) {
                    case SETTINGS_TAB_PAGE.TAB_MACRO_PAGE:
                    case SETTINGS_TAB_PAGE.TAB_BOOKMARK_PAGE:
                        ShowTaskProperties(m_initialItem);
                        HideCPWindow();
                        break;
                    case SETTINGS_TAB_PAGE.TAB_CATEG_PAGE:
                        ShowTagProperties(m_initialItem);
                        HideCPWindow();                        
                        break;		
                    case SETTINGS_TAB_PAGE.TAB_LOGIN_PAGE:
                        // Here the window is hidden before the dialog opens, the reverse of the
                        // other cases.
                        HideCPWindow();                        
                        EditDlgMgr.ShowEditDialog(EDIT_DLG_TYPE.DLG_LOGINS, m_initialItem);
                        break;
                    case SETTINGS_TAB_PAGE.TAB_PROFILES_PAGE:
                        ShowProfile(m_initialItem);
                        HideCPWindow();
                        break;
                    default:
                        // Restores the window that Main minimized because a start item was given.
                        this.WindowState = FormWindowState.Normal;
                        WRCommunication.WRWindowsAPI.SetForegroundWindow(this.Handle);
                        DisplayPage(m_enInitialPage);
                        break;
                }
            }
            else if (m_enInitialPage == SETTINGS_TAB_PAGE.TAB_ADD_SAFENOTE)
            {
                 ShowAddSafeNote();
                 HideCPWindow();
            }
            else if (m_enInitialPage == SETTINGS_TAB_PAGE.TAB_PROFILES_PAGE)
            {
                WRCommunication.WRWindowsAPI.SetForegroundWindow(this.Handle);
                ShowAddProfile();
                HideCPWindow();                        
            }
            else
            {
                WRCommunication.WRWindowsAPI.SetForegroundWindow(this.Handle);
                DisplayPage(m_enInitialPage);
            }
            // Replaces the caption set in the designer by sending WM_SETTEXT to the window handle
            // directly.
            WRCommunication.WRWindowsAPI.SendMessage(this.Handle, (int)WRCommunication.WRWindowsAPI.Message.WM_SETTEXT, 0, "Web Replay - Management Studio");
        }

        /// <summary>
        /// Import from an exported HTML file; the picker dialog supplies the path and which parts
        /// to take. A parse failure shows an error and drops the logins, but any bookmarks the
        /// picker asked for are still offered in FormImport.
        /// </summary>
        private void roboformToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (FormImportRoboForm frmImport = new FormImportRoboForm())
            {
                frmImport.ShowDialog();
                if (frmImport.NextClicked)
                {
                    ArrayList myLogins = new ArrayList();
                    ArrayList myBookmarks = new ArrayList();

                    using (FormImport myImportForm = new FormImport())
                    {
                        bool bSuccess = SytarixImport.ImportTools.ParseHTML_RF(frmImport.FilePath, ref myLogins, ref myBookmarks);
                        if (!bSuccess)
                        {
                            ControlPanelMessage.ShowErrorDialog("Login import failed.");
                            myLogins = null;
                        }

                        // Lists the picker did not ask for are left unset on myImportForm.
                        if (frmImport.GetRFLogins) myImportForm.Logins = myLogins;
                        if (frmImport.GetRFLinks) myImportForm.Bookmarks = myBookmarks;

                        myImportForm.ShowDialog();
                    }
                }
            }

        }

        /// <summary>
        /// Refuses to start while CustomThreadMgr reports another job. Otherwise the picker's
        /// choices become empty lists on a FormImport, and ImportFromIE fills them on a worker
        /// thread behind a wait dialog.
        /// </summary>
        private void internetExplorerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CustomThreadMgr.IsThreadBusy)
            {
                ControlPanelMessage.ShowErrorDialog("Web Replay is busy. Please wait to finish current task.");
                return;
            }

            using (FormImportIE frmImport = new FormImportIE())
            {
                frmImport.ShowDialog();
                if (frmImport.NextClicked)
                {
                    FormImport myImportForm = new FormImport();
                    if (frmImport.GetIEBookmarks) myImportForm.Bookmarks = new ArrayList();
                    if (frmImport.GetIELogins) myImportForm.Logins = new ArrayList();

                    // A null result, which ImportFromIE returns on cancel, skips the import
                    // dialog.
                    object oImortForm = CustomThreadMgr.RunThreadWithWaitDlg(new BelveMex.WORK(this.ImportFromIE), myImportForm, true);
                    if (oImortForm != null)
                    {
                        ((FormImport)oImortForm).ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Worker body for RunThreadWithWaitDlg. A non-null Logins or Bookmarks list on the passed
        /// form marks a part to import, and each such list is replaced with the collected items.
        /// WorkCanceled is checked after each part, so a cancel discards everything, even parts
        /// already collected.
        /// </summary>
        private object ImportFromIE(object param)
        {
            FormImport myImportForm = (FormImport)param;

            ArrayList myLogins = new ArrayList();
            ArrayList myBookmarks = new ArrayList();

            if (myImportForm.Logins != null)
            {
                SytarixImport.ImportTools.ImportIELogins(ref myLogins);
                myImportForm.Logins = myLogins;
            }
            if (CustomThreadMgr.WorkCanceled) return null;
            if (myImportForm.Bookmarks != null)
            {
                SytarixImport.ImportTools.GetIEFavoritesLinks(out myBookmarks);
                myImportForm.Bookmarks = myBookmarks;
            }
            if (CustomThreadMgr.WorkCanceled) return null;


            return myImportForm;
        }

        /// <summary>
        /// Bookmark-only import from an HTML file; the import dialog opens only when parsing
        /// succeeds, and a failure shows nothing.
        /// </summary>
        private void deliciousToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (FormImportDelicious frmImport = new FormImportDelicious())
            {
                frmImport.ShowDialog();
                if (frmImport.NextClicked)
                {
                    ArrayList aBookmarks = new ArrayList();
                    using (FormImport myImportForm = new FormImport())
                    {
                        bool breturn = SytarixImport.ImportTools.ParseHTML_Delicious(frmImport.FilePath, ref aBookmarks);
                        if (breturn) { myImportForm.Bookmarks = aBookmarks; myImportForm.ShowDialog(); }
                    }
                }
            }
        }

        /// <summary>
        /// KeyPreview is on, so Escape closes the window whichever control has focus.
        /// </summary>
        private void formSetup_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Escape)
                this.Close();
        }

        /// <summary>
        /// Called when stored objects change; enTypeID is a bit set of OBJECT_TYPE values. A page
        /// is rebuilt only when it shows the changed type. Branches are tried in the order login,
        /// task, exclusion, and the first true one wins. Example: with the login and task bits set
        /// and LinkTasks on show, the first test fails and the macro page is reloaded.
        /// </summary>
        public void UpdateOnStorageChanged(int enTypeID)
        {
            if (((enTypeID & (int)OBJECT_TYPE.OB_LOGIN) == (int)OBJECT_TYPE.OB_LOGIN) && (m_usrCtrlPresentForm is LinkLogins))
            {
                DisplayPage(SETTINGS_TAB_PAGE.TAB_LOGIN_PAGE);
            }
            else if ((enTypeID & (int)OBJECT_TYPE.OB_TASK) == (int)OBJECT_TYPE.OB_TASK)
            {
                if (m_usrCtrlPresentForm is LinkTasks)
                {
                    DisplayPage(SETTINGS_TAB_PAGE.TAB_MACRO_PAGE);
                }
                else if (m_usrCtrlPresentForm is LinkBookmarks)
                {
                    DisplayPage(SETTINGS_TAB_PAGE.TAB_BOOKMARK_PAGE);
                }
            }
            else if (((enTypeID & (int)OBJECT_TYPE.OB_EXCLUSION) == (int)OBJECT_TYPE.OB_EXCLUSION) && (m_usrCtrlPresentForm is LinkExclusions))
            {
                DisplayPage(SETTINGS_TAB_PAGE.TAB_EXCLUSION_PAGE);
            }            
        }

        /// <summary>
        /// Closes only when both the close-panel and quit bits are set; either bit alone leaves the
        /// window open.
        /// </summary>
        public void UpdateOnStateChanged(int enStateID)
        {
            if((enStateID & (int)(STATE_ID.STATE_ID_CLOSE_CONTROL_PANEL | STATE_ID.STATE_ID_QUIT)) == (int)(STATE_ID.STATE_ID_CLOSE_CONTROL_PANEL | STATE_ID.STATE_ID_QUIT))
                Close();
        }

        /// <summary>
        /// Picks the bookmark or macro edit dialog from the task's flag, by exact match on
        /// BOOKMARK, and refreshes the matching list if it is on show.
        /// </summary>
        public void ShowTaskProperties(int nTaskID)
        {
            int flag = EldaFen.DBStaticMbr.dbinterface.GetTaskFlag(nTaskID);

            if (flag == (int)EldaFen.TASK_FLAG_BITS.BOOKMARK)
            {
                EditDlgMgr.ShowEditDialog(EDIT_DLG_TYPE.DLG_BOOKMARKS, nTaskID);
                if (m_usrCtrlPresentForm is LinkBookmarks)
                    ((LinkBookmarks)m_usrCtrlPresentForm).RefreshCallbacks();
            }
            else
            {
                EditDlgMgr.ShowEditDialog(EDIT_DLG_TYPE.DLG_TASKS, nTaskID);
                if (m_usrCtrlPresentForm is LinkTasks)
                    ((LinkTasks)m_usrCtrlPresentForm).RefreshCallbacks();
            }
        }
        
        /// <summary>
        /// Opens the add-note dialog and refreshes the notes page if that page is on show.
        /// </summary>
        public void ShowAddSafeNote()
        {
            EditDlgMgr.ShowEditDialog(EDIT_DLG_TYPE.DLG_ADD_SAFENOTES, -1);
            if (m_usrCtrlPresentForm is LinkSafeNotes)
                ((LinkSafeNotes)m_usrCtrlPresentForm).RefreshCallbacks();
        }

        public void ShowTagProperties(int nTagID)
        {
            EditDlgMgr.ShowEditDialog(EDIT_DLG_TYPE.DLG_TAG, nTagID);
            if (m_usrCtrlPresentForm is LinkCategories)
                ((LinkCategories)m_usrCtrlPresentForm).RefreshCallbacks();
        }

        /// <summary>
        /// Closes any open edit dialog for the deleted id under both dialog kinds, since only the
        /// id is given. It then rebuilds the bookmark or macro list if one is on show.
        /// </summary>
        public void OnDeleteTask(int nTaskID)
        {
            EditDlgMgr.CloseEditDialog(EDIT_DLG_TYPE.DLG_BOOKMARKS, nTaskID);
            EditDlgMgr.CloseEditDialog(EDIT_DLG_TYPE.DLG_TASKS, nTaskID);
            if (m_usrCtrlPresentForm is LinkBookmarks)
                LoadFormToPanel(new LinkBookmarks(), panelBackGround);
            else if (m_usrCtrlPresentForm is LinkTasks)
                LoadFormToPanel(new LinkTasks(), panelBackGround);
        }

        private void labelNew_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
           DisplayPage(SETTINGS_TAB_PAGE.TAB_STORAGE_PAGE);
        }

        private void labelCMP_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.CHANGE_MASTER_PASSWORD_PAGE);
        }

        private void labelPDrive_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.TAB_USB_PAGE);	
        }
        /// <summary>
        /// Lists the logical drives and keeps those GetDriveType reports as removable whose root
        /// sorts at or after "C", which drops A:\ and B:\. Shows the drive page with the kept
        /// drives, or the no-drive page when none remain.
        /// </summary>
        private void DisplayPortableDevicePage()
        {
            string[] drives = Directory.GetLogicalDrives();
            ArrayList arlValidDrives = new ArrayList();

            foreach (String drive in drives)
            {
                if ((WRCommunication.WRWindowsAPI.GetDriveType(drive) == (int)WRCommunication.WRWindowsAPI.DriveType.DRIVE_REMOVABLE) && (String.Compare(drive, "C") >= 0))
                {
                    arlValidDrives.Add(drive);
                }
            }

            if (arlValidDrives.Count > 0)
            {
                LoadFormToPanel(new LinkUsbDetected(arlValidDrives), panelBackGround);
            }
            else
            {
                LoadFormToPanel(new LinkNoUsbDetect(), panelBackGround);
            }
        }
        /// <summary>
        /// Three outcomes: the desktop sync software is missing, no device is connected, or a
        /// device is present. A failed connectivity check shows an error and leaves the current
        /// page in place; otherwise the device page gets the same WRRapiManager used for the
        /// checks.
        /// </summary>
        private void DisplayMobileDevicePage()
        {
            if (!WebReplay.Synchronizer.RapiManager.IsActiveSyncInstalledOnDesktop())
            {
                LoadFormToPanel(new LinkNoActiveSyncDetect(), panelBackGround);
            }
            else
            {
                WebReplay.Synchronizer.WRRapiManager wrSynchronizer = new WebReplay.Synchronizer.WRRapiManager();
                if (wrSynchronizer.DevicePresent)
                {
                    if (!wrSynchronizer.CheckActiveSyncConectivity())
                    {
                        ControlPanelMessage.ShowErrorDialog("Web Replay has encountered an error while syncronizing with the database on the mobile device." + Environment.NewLine + "Please restart Web Replay management window and try again.");
                        return;
                    }
                    LoadFormToPanel(new LinkMobileDetect(wrSynchronizer), panelBackGround);
                }
                else
                {
                    LoadFormToPanel(new LinkNoMobileDetect(), panelBackGround);
                }
            }
        }
        
        private void linkBookmarks_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.TAB_BOOKMARK_PAGE);
        }

        private void labelBackUp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.TAB_BACKUP_PAGE);
        }

        private void labelMDevice_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.TAB_MOBILE_PAGE);
        }

        /// <summary>
        /// Opens the tutorials page through WRTools.LinkExecute; the online guide entry below works
        /// the same way.
        /// </summary>
        private void takeATourToolStripMenuItem_Click(object sender, EventArgs e)
        {
            WRTools.LinkExecute(@"http://www.vendor.example/tutorials/webreplay");
        }

        private void onlineGuideToolStripMenuItem_Click(object sender, EventArgs e)
        {
            WRTools.LinkExecute(@"http://www.vendor.example/webreplay/guide.html");
        }

        private void linkProfiles_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.TAB_PROFILES_PAGE);
        }

        private void linkSyncComputers_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.TAB_SYNC_COMPUTERS);
        }

        private void checkForUpdatesToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            WRCommunication.WRComm.CheckForUpdates();
        }
        /// <summary>
        /// Returns the window handle narrowed to int for callers that want a numeric handle;
        /// reading Handle creates the window if it does not exist yet.
        /// </summary>
        public int GetHandle()
        {
            return (int)this.Handle;
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            WRCommunication.WRComm.ShowAboutBox();
        }

        private void activateFULLVersionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            WRCommunication.WRComm.ActivateWebReplay();
        }

        /// <summary>
        /// Called after activation finishes. It hides the activation entry again and rebuilds the
        /// home page when that page is on show.
        /// </summary>
        public void OnActivateDone()
        {
            WRTools.IsDemoVRS();
            this.tsdHelp.DropDownItems["activateFULLVersionToolStripMenuItem"].Visible = this.tsdHelp.DropDownItems["activateFULLVersionToolStripMenuItem"].Enabled = false;

            if (m_usrCtrlPresentForm is LinkHOME)
                ShowHomePage();
        }
        /// <summary>
        /// Hides the window and its taskbar button without closing it; Application.Run in Main
        /// keeps its loop going until the form closes.
        /// </summary>
        private void HideCPWindow()
        {
            ShowInTaskbar = false;
            Visible = false;
        }
        private void tsbSettings_Click(object sender, EventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.TAB_GENERAL_SETTINGS_PAGE);
        }

        private void tsbHome_Click(object sender, EventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.TAB_NO_PAGE);
        }

        private void tsdImport_MouseEnter(object sender, EventArgs e)
        {
            tsdImport.ForeColor = UIConstMbr.TOOLBAR_MENU_MENTER_COLOR;
        }

        private void tsdImport_MouseLeave(object sender, EventArgs e)
        {
            tsdImport.ForeColor = UIConstMbr.TOOLBAR_MENU_MLEAVE_COLOR;
        }

        private void tsdHelp_MouseEnter(object sender, EventArgs e)
        {
            tsdHelp.ForeColor = UIConstMbr.TOOLBAR_MENU_MENTER_COLOR;
        }

        private void tsdHelp_MouseLeave(object sender, EventArgs e)
        {
            tsdHelp.ForeColor = UIConstMbr.TOOLBAR_MENU_MLEAVE_COLOR;
        }

        /// <summary>
        /// Drag start on either toolstrip: records the cursor's screen position.
        /// </summary>
        private void panelSearch_MouseDown(object sender, MouseEventArgs e)
        {
            m_UserMove = true;
            m_MouseInitPos = new Point(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y);

        }

        private void panelSearch_MouseUp(object sender, MouseEventArgs e)
        {
            m_UserMove = false;
        }

        /// <summary>
        /// Moves the window by the cursor's movement since the last event, then takes the new
        /// position as the base. Screen coordinates are used, so moving the window does not disturb
        /// the measurement. Example: pressed at (100, 100) and now at (110, 95), the form moves 10
        /// right and 5 up.
        /// </summary>
        private void panelSearch_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_UserMove)
            {
                this.Location = new Point(this.Location.X + (System.Windows.Forms.Control.MousePosition.X - m_MouseInitPos.X),
                    this.Location.Y + (System.Windows.Forms.Control.MousePosition.Y - m_MouseInitPos.Y));
                m_MouseInitPos = new Point(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y);

            }
        }

        private void loginsToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.TAB_LOGIN_PAGE);
        }

        private void formFillerProfilesToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.TAB_PROFILES_PAGE);
        }

        private void webMacrosToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.TAB_MACRO_PAGE);
        }

        private void safeNotesToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.SAFE_NOTES_PAGE);
        }

        private void tagsToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.TAB_CATEG_PAGE);
        }

        private void uSBDriveToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.TAB_USB_PAGE);
        }

        private void windowsMobileToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.TAB_MOBILE_PAGE);
        }

        private void iPhoneiPodTouchToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.TAB_iPHONE_PAGE);
        }

        private void changeMasterPasswordToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.CHANGE_MASTER_PASSWORD_PAGE);
        }

        private void backupRestoreToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.TAB_BACKUP_PAGE);
        }

        private void maintenanceToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            DisplayPage(SETTINGS_TAB_PAGE.TAB_STORAGE_PAGE);
        }

        private void closeToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void formSetup_Activated(object sender, System.EventArgs e)
        {
        }

        private void formSetup_Deactivate(object sender, System.EventArgs e)
        {
        }

        private void pbWebReplay_DoubleClick(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Saves the size for the next launch in the format the constructor reads: width &lt;&lt;
        /// 16 plus height for a normal window, and 0 for maximized. A minimized window writes
        /// nothing, so the earlier value stays. Example: 800x600 stores 52429400. The packing holds
        /// only while the height is below 65536.
        /// </summary>
        private void formSetup_FormClosing(object sender, FormClosingEventArgs e)
        {
            uint iLastSize = 0;
            if (this.WindowState == FormWindowState.Normal)
            {
                iLastSize = Convert.ToUInt32(this.Width << 16) + Convert.ToUInt32(this.Height); 
                WRTools.SetRegistryValue(WRTools.Obvelin, "ControlPanelLastSize", iLastSize);
            }
            else if (this.WindowState == FormWindowState.Maximized)
                WRTools.SetRegistryValue(WRTools.Obvelin, "ControlPanelLastSize", iLastSize);	// 0: maximized
        }

        private void linkSettings_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
             DisplayPage(SETTINGS_TAB_PAGE.TAB_GENERAL_SETTINGS_PAGE);
        }

    }

    /// <summary>
    /// The search box keeps its designed size, as on Windows: Mono's ToolStrip would lay it out at
    /// the width of its text, which is empty then.
    /// </summary>
    public class ToolStripSearchBox : System.Windows.Forms.ToolStripTextBox
    {
        /// <summary>
        /// Ignores constrainingSize and reports the current Size, 300x28 as set in
        /// InitializeComponent.
        /// </summary>
        public override Size GetPreferredSize(Size constrainingSize)
        {
            return Size;
        }
    }
}
