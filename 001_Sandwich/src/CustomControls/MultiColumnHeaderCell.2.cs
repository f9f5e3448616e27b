/*
 * Draws a two-level column header: a bold title above a strip of sub-headings, with widths taken
 * from the owning MultiSubColumnDataGridViewColumn. The cell's Value holds the sub-heading strings
 * and HeaderText holds the title, both set by the public constructor. A left-button press on the
 * header close to a sub-column boundary sets a resizing flag, and a button release clears it.
 */
using MITEVEX.Engine.Logging;

namespace Sandwich.CustomControls
{
	public class MultiColumnHeaderCell : DataGridViewColumnHeaderCell
	{
		private bool _isResizing = false;
		private SubColumn _resizingSubColumn;
		/// <summary>
		/// Subtracted from the outline height because DrawRectangle paints the bottom edge at Top +
		/// Height, one pixel past the cell, so this keeps it inside.
		/// </summary>
		private const int SEPARATOR_LINES = 1;

		public string HeaderText { get; private set; } = "";

		private MultiColumnHeaderCell()
		{
			// Sub-headings are stored as the cell Value, which is how Paint receives them through
			// its value argument.
			this.ValueType = typeof(string[]);
		}

		public MultiColumnHeaderCell(string headerText, params string[] subHeaders)
			: this()
		{
			this.Value = subHeaders;
			this.HeaderText = headerText;
		}

		protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds,
			int rowIndex, DataGridViewElementStates dataGridViewElementState, object? value, object? formattedValue,
			string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle? advancedBorderStyle,
			DataGridViewPaintParts paintParts)
		{
			try
			{
				base.Paint(graphics, clipBounds, cellBounds, rowIndex, dataGridViewElementState, value,
					formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);

				// For any other value type, or a column of another type, only the default header
				// from the base call remains.
				if (value is not string[] subHeaders)
				{
					return;
				}

				if (this.OwningColumn is not MultiSubColumnDataGridViewColumn column)
				{
					return;
				}

				int count = subHeaders.Length;

				Color backColor = cellStyle.BackColor;
				Color foreColor = cellStyle.ForeColor;

				graphics.FillRectangle(new SolidBrush(backColor), cellBounds);

				// With sub-headings, the title takes the top half and the sub-headings the bottom
				// half; for example, a 40 px header gives a 20 px title band and sub-heading cells
				// starting at Top + 20.
				Rectangle r = count == 0
					? new Rectangle(cellBounds.Left, cellBounds.Top, cellBounds.Width, cellBounds.Height)
					: new Rectangle(cellBounds.Left, cellBounds.Top, cellBounds.Width,
						cellBounds.Height / 2);

				TextRenderer.DrawText(graphics, HeaderText, new Font(cellStyle.Font, FontStyle.Bold), r,
				 	foreColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);

				if (subHeaders.Count() == 0)
				{
					graphics.DrawRectangle(new Pen(Theming.ThemeColors.DGV_SeparatorColor),
						new Rectangle(cellBounds.Left, cellBounds.Top, cellBounds.Width, cellBounds.Height - SEPARATOR_LINES));
					return;
				}

				int curX = 0;
				// Widths and SubColumns are indexed in step with subHeaders, so the value must not
				// have more entries than the column has sub-columns.
				int[] subWidths = column.GetSubColumnDisplayWidths();
				for (int x = 0; x < subHeaders.Count(); x++)
				{
					var col = column.SubColumns[x];
					int subWidth = subWidths[x];
					Rectangle subR = new Rectangle(cellBounds.Left + curX, r.Bottom, subWidth,
						cellBounds.Height / 2);
					// The last sub-heading takes whatever width remains, so the strip reaches the
					// right edge; with cell width 100 and widths 30 and 40, the last rectangle
					// becomes 70 wide.
					if (x == subHeaders.Count() - 1)
					{
						subR.Width += cellBounds.Right - subR.Right;
					}
					string header = subHeaders[x];
					TextRenderer.DrawText(graphics, header, cellStyle.Font, subR, foreColor,
						TextFormatFlags.VerticalCenter);
					graphics.DrawRectangle(new Pen(Theming.ThemeColors.DGV_SeparatorColor), subR);
					curX += subWidth;
				}

				graphics.DrawRectangle(new Pen(Theming.ThemeColors.DGV_SeparatorColor),
					new Rectangle(cellBounds.Left, cellBounds.Top, cellBounds.Width, cellBounds.Height - SEPARATOR_LINES));
			}
			catch (Exception ex)
			{
				// Exceptions are logged and swallowed so a failure stays out of the grid's paint
				// and mouse handling.
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
		{
			try
			{
				base.OnMouseDown(e);
				if (e.Button != MouseButtons.Left)
				{
					return;
				}
				// RowIndex -1 is the column header row; presses on data rows are ignored here.
				if (e.RowIndex != -1)
				{
					return;
				}

				if (this.OwningColumn is not MultiSubColumnDataGridViewColumn column)
				{
					return;
				}

				int[] subWidths = column.GetSubColumnDisplayWidths();
				bool isBorder = false;
				int curX = 0;
				// A press within 3 px of a running boundary counts as a border hit; with widths 30
				// and 40, X from 27 to 33 or 67 to 73 matches.
				const int margin = 4;
				foreach (int subWidth in subWidths)
				{
					curX += subWidth;
					if (curX - margin < e.X && curX + margin > e.X)
					{
						isBorder = true;
						break;
					}
				}
				if (!isBorder)
				{
					return;
				}
				_isResizing = true;

			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		protected override void OnMouseUp(DataGridViewCellMouseEventArgs e)
		{
			try
			{
				base.OnMouseUp(e);
				// Any button release clears the flag set in OnMouseDown.
				_isResizing = false;
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		protected override void OnMouseMove(DataGridViewCellMouseEventArgs e)
		{
			try
			{
				base.OnMouseMove(e);
				if (!_isResizing)
				{
					return;
				}
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}
	}
}
