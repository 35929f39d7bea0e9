using System.Windows.Forms;

namespace BelveMex
{
	/// <summary>
	/// Base of the Studio's main window.
	/// </summary>
	public class StandardForm : Form
	{
	}
}
