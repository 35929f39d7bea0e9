using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BelveMex
{
	/// <summary>
	/// Lined Label
	/// </summary>
	public class LinedLabel : Label
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BelveMex.LinedLabel"/> class.
		/// </summary>
		public LinedLabel()
		{
			this.Font = UIConstMbr.LINEDLABEL_FONT;
			this.ForeColor = UIConstMbr.LINEDLABEL_C3;
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.Paint"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			Rectangle r = this.ClientRectangle;
			// Moves the rectangle to the last pixel row of the client area, so the line sits under
			// the text; e.g. height 20 gives Y 19 and height 1.
			r.Y += r.Height - 1;
			r.Height = 1;
			// The gradient runs left to right across the full width of the label.
			using (Brush br = new LinearGradientBrush(r, UIConstMbr.LINEDLABEL_C1, UIConstMbr.LINEDLABEL_C2, LinearGradientMode.Horizontal)) 
			{
				e.Graphics.FillRectangle(br, r);
			}
		}

		/// <summary>
		/// Gets or sets the font of the text displayed by the control.
		/// </summary>
		/// <value></value>
		/// <returns>The <see cref="T:System.Drawing.Font"/> to apply to the text displayed by the control. The default is the value of the <see cref="P:System.Windows.Forms.Control.DefaultFont"/> property.</returns>
		public override System.Drawing.Font Font 
		{
			get { return base.Font; }
			// The value passed in is ignored, so the font always stays LINEDLABEL_FONT, including
			// values set by the designer.
			set { base.Font = UIConstMbr.LINEDLABEL_FONT; }
		}

		/// <summary>
		/// Gets or sets the foreground color of the control.
		/// </summary>
		/// <value></value>
		/// <returns>The foreground <see cref="T:System.Drawing.Color"/> of the control. The default is the value of the <see cref="P:System.Windows.Forms.Control.DefaultForeColor"/> property.</returns>
		public override System.Drawing.Color ForeColor 
		{
			get { return base.ForeColor; }
			// The value passed in is ignored, so the text colour always stays LINEDLABEL_C3.
			set { base.ForeColor = UIConstMbr.LINEDLABEL_C3; }
		}

	}
}
