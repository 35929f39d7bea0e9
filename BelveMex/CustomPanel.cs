/*
 * Paints everything itself: OnPaintBackground fills the client area with the parent's colour, then
 * OnPaint builds one closed outline from four corners through AddCorner. It fills that outline
 * with the body colour, paints the gradient over the title band only, and draws the border last so
 * it sits on top.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BelveMex
{
	/// <summary>
	/// Panel drawn as a title band (TitleHeigth high, a gradient from BackColor to BackColor2)
	/// over a body in BackColor3, framed in BorderColor, with the corners named by CurveMode
	/// rounded by Curvature. Without a title the gradient fills the whole panel. ShowPriority is
	/// the rank WPanelList gave it.
	/// </summary>
	public class CustomPanel : Panel
	{
		public Color BackColor2 { get; set; }
		public Color BackColor3 { get; set; }
		public Color BorderColor { get; set; }
		public int Curvature { get; set; }
		public CornerCurveMode CurveMode { get; set; }
		public LinearGradientMode GradientMode { get; set; }
		public Priority ShowPriority { get; set; }
		public int TitleHeigth { get; set; }
		public bool UseTitle { get; set; }

		public CustomPanel()
		{
			BackColor2 = BackColor3 = Color.White;
			BorderColor = SystemColors.ControlDark;
			// ResizeRedraw repaints the whole panel on every resize, so the corners and the
			// gradient follow the new size.
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// the cut corners show the parent
			using (Brush br = new SolidBrush(Parent == null ? BackColor : Parent.BackColor))
				e.Graphics.FillRectangle(br, ClientRectangle);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// One pixel is taken off each side so the border pen stays inside the client area: a
			// 100x50 panel gives a 99x49 outline.
			Rectangle r = new Rectangle(0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
			if (r.Width <= 0 || r.Height <= 0)
				return;
			// The arc diameter is capped by the shorter side, so arcs never overrun the panel. On
			// 99x49, Curvature 10 gives 20, and Curvature 40 gives 49.
			int d = Math.Min(2 * Curvature, Math.Min(r.Width, r.Height));
			using (GraphicsPath path = new GraphicsPath())
			{
				// Corners go clockwise from top-left, with start angles 180, 270, 0 and 90, each
				// sweeping 90 degrees, so consecutive arcs join into one outline.
				AddCorner(path, d, CornerCurveMode.TopLeft, new Rectangle(r.Left, r.Top, d, d), 180, new Point(r.Left, r.Top));
				AddCorner(path, d, CornerCurveMode.TopRight, new Rectangle(r.Right - d, r.Top, d, d), 270, new Point(r.Right, r.Top));
				AddCorner(path, d, CornerCurveMode.BottomRight, new Rectangle(r.Right - d, r.Bottom - d, d, d), 0, new Point(r.Right, r.Bottom));
				AddCorner(path, d, CornerCurveMode.BottomLeft, new Rectangle(r.Left, r.Bottom - d, d, d), 90, new Point(r.Left, r.Bottom));
				path.CloseFigure();

				e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
				using (Brush br = new SolidBrush(BackColor3))
					e.Graphics.FillPath(br, path);
				Rectangle title = new Rectangle(r.X, r.Y, r.Width, UseTitle ? Math.Min(TitleHeigth, r.Height) : r.Height);
				if (title.Height > 0)
				{
					// The clip keeps the gradient inside the title band of the rounded outline; it
					// is reset before the border is drawn around the whole shape.
					e.Graphics.SetClip(title);
					using (Brush br = new LinearGradientBrush(title, BackColor, BackColor2, GradientMode))
						e.Graphics.FillPath(br, path);
					e.Graphics.ResetClip();
				}
				using (Pen pen = new Pen(BorderColor))
					e.Graphics.DrawPath(pen, path);
			}
			base.OnPaint(e);
		}

		void AddCorner(GraphicsPath path, int d, CornerCurveMode corner, Rectangle arc, float startAngle, Point pt)
		{
			// A square corner becomes a zero-length line at the corner point, so the outline runs
			// straight into it. Curvature 0 squares all four corners.
			if (d > 0 && (CurveMode & corner) == corner)
				path.AddArc(arc, startAngle, 90);
			else
				path.AddLine(pt, pt);
		}
	}
}
