using System.Windows.Forms;

namespace BelveMex
{
	/// <summary>
	/// The title of a notice panel or page.
	/// </summary>
	public class TitleLabel : Label
	{
	}
}
