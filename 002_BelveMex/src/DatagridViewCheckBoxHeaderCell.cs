using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace BelveMex
{
	public delegate void CheckBoxClickedHandler(bool state);

	/// <summary>
	/// A column header with a check box before its text; a click on the box toggles it and
	/// raises OnCheckBoxClicked with the new state.
	/// </summary>
	public class DatagridViewCheckBoxHeaderCell : DataGridViewColumnHeaderCell
	{
		private bool m_bChecked = false;
		private Rectangle m_boxBounds = Rectangle.Empty;

		public event CheckBoxClickedHandler OnCheckBoxClicked;

		protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
			DataGridViewElementStates dataGridViewElementState, object value, object formattedValue, string errorText,
			DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
		{
			base.Paint(graphics, clipBounds, cellBounds, rowIndex, dataGridViewElementState, value, formattedValue,
				errorText, cellStyle, advancedBorderStyle, paintParts);
			Size size = CheckBoxRenderer.GetGlyphSize(graphics, CheckBoxState.UncheckedNormal);
			// the box sits at the left, vertically centred; the bounds are kept relative to the cell for the click test
			m_boxBounds = new Rectangle(3, (cellBounds.Height - size.Height) / 2, size.Width, size.Height);
			CheckBoxRenderer.DrawCheckBox(graphics, new Point(cellBounds.X + m_boxBounds.X, cellBounds.Y + m_boxBounds.Y),
				m_bChecked ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal);
		}

		protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
		{
			if (m_boxBounds.Contains(e.Location))
			{
				m_bChecked = !m_bChecked;
				if (OnCheckBoxClicked != null)
					OnCheckBoxClicked(m_bChecked);
				this.DataGridView.InvalidateCell(this);
			}
			base.OnMouseClick(e);
		}
	}
}
