using System.Drawing;

namespace BelveMex
{
	/// <summary>
	/// Fonts and colours shared by the Studio's windows.
	/// </summary>
	public static class UIConstMbr
	{
		public static readonly Font STANDARD_DIALOG_FONT = new Font("Segoe UI", 9F);

		public static readonly Color STANDARD_LINKPANEL_COLOR = Color.White;

		public static readonly Font LINEDLABEL_FONT = new Font("Segoe UI", 9F, FontStyle.Bold);
		public static readonly Color LINEDLABEL_C1 = Color.FromArgb(0, 51, 153);
		public static readonly Color LINEDLABEL_C2 = Color.White;
		public static readonly Color LINEDLABEL_C3 = Color.FromArgb(0, 51, 153);

		// the search box shows "Type to search" in the special style until the user types
		public static readonly Font SEARCH_FONT_NORMAL = new Font("Segoe UI", 9F);
		public static readonly Font SEARCH_FONT_SPECIAL = new Font("Segoe UI", 9F, FontStyle.Italic);
		public static readonly Color SEARCH_TEXT_COLOR_NORMAL = Color.Black;
		public static readonly Color SEARCH_TEXT_COLOR_SPECIAL = Color.Gray;
		public static readonly Color SEARCH_BOX_COLOR_NORMAL = Color.White;
		public static readonly Color SEARCH_BOX_COLOR_SPECIAL = Color.FromArgb(247, 247, 247);

		// menu text (designer colour 51,51,51) under and off the mouse
		public static readonly Color TOOLBAR_MENU_MENTER_COLOR = Color.FromArgb(0, 102, 204);
		public static readonly Color TOOLBAR_MENU_MLEAVE_COLOR = Color.FromArgb(51, 51, 51);
	}
}
