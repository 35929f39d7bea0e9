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
		private DataGridView m_grid;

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

		// Mono's grid gives header cells no mouse calls; both it and .NET raise the grid's ColumnHeaderMouseClick.
		protected override void OnDataGridViewChanged()
		{
			base.OnDataGridViewChanged();
			if (m_grid != null)
				m_grid.ColumnHeaderMouseClick -= grid_ColumnHeaderMouseClick;
			m_grid = this.DataGridView;
			if (m_grid != null)
				m_grid.ColumnHeaderMouseClick += grid_ColumnHeaderMouseClick;
		}

		private void grid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.ColumnIndex == this.ColumnIndex && m_boxBounds.Contains(e.Location))
			{
				m_bChecked = !m_bChecked;
				if (OnCheckBoxClicked != null)
					OnCheckBoxClicked(m_bChecked);
				this.DataGridView.InvalidateCell(this);
			}
		}
	}
}
