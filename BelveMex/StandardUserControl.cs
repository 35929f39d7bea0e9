using System.Windows.Forms;

namespace BelveMex
{
	/// <summary>
	/// Base of the Studio's pages (through CustomUserControl).
	/// </summary>
	public class StandardUserControl : UserControl
	{
	}
}
