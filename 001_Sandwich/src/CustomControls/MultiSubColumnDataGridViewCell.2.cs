/*
 * A grid cell whose value is a MultiSubColumnValue, drawn as one text slot per sub-column of its
 * owning MultiSubColumnDataGridViewColumn. Update either replaces the whole value or passes new
 * strings into the existing value object. Paint chooses selection or normal colours from the cell
 * state. It then draws a single value across the cell, or lays the values out left to right using
 * the column's sub-column widths.
 */
using MITEVEX.Engine.Logging;

namespace Sandwich.CustomControls
{
	public class MultiSubColumnDataGridViewCell : DataGridViewCell
	{
		public MultiSubColumnDataGridViewCell()
		{
			this.ValueType = typeof(MultiSubColumnValue);
		}

		public MultiSubColumnDataGridViewCell(MultiSubColumnValue value)
			: this()
		{
			this.Value = value;
		}

		public void Update(MultiSubColumnValue value)
		{
			this.Value = value;
		}

		public void Update(params string[] values)
		{
			// The string overload needs a MultiSubColumnValue already in place; a null or other
			// value throws instead of creating one.
			if (this.Value is not MultiSubColumnValue curr)
			{
				throw new Exception("MultiSubColumnDataGridViewCell does not have the correct value type to update");
			}
			// The existing value object is changed in place rather than replaced.
			curr.Update(values);
		}

		protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds,
			int rowIndex, DataGridViewElementStates cellState, object? value, object? formattedValue, string errorText,
			DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle? advancedBorderStyle,
			DataGridViewPaintParts paintParts)
		{
			try
			{
				base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue,
					errorText, cellStyle, advancedBorderStyle, paintParts);

				if (value is not MultiSubColumnValue rowVal)
				{
					return;
				}

				if (this.OwningColumn is not MultiSubColumnDataGridViewColumn column)
				{
					return;
				}

				Color backColor = cellState.HasFlag(DataGridViewElementStates.Selected)
					? cellStyle.SelectionBackColor
					: cellStyle.BackColor;
				Color foreColor = cellState.HasFlag(DataGridViewElementStates.Selected)
					? cellStyle.SelectionForeColor
					: cellStyle.ForeColor;

				graphics.FillRectangle(new SolidBrush(backColor), cellBounds);

				// A single value ignores the sub-column widths, spans the whole cell and gets only
				// a left separator line.
				if (rowVal.Values.Count() == 1)
				{
					var val = rowVal.Values[0];
					TextRenderer.DrawText(graphics, val, cellStyle.Font, cellBounds, foreColor, TextFormatFlags.VerticalCenter);
					graphics.DrawLine(new Pen(Theming.ThemeColors.DGV_SeparatorColor),
						new Point(cellBounds.Left, cellBounds.Top), new Point(cellBounds.Left, cellBounds.Bottom));
					return;
				}

				int curX = 0;
				int[] subWidths = column.GetSubColumnDisplayWidths();
				// SubColumns and widths are indexed by value position, so a value with more
				// entries than sub-columns throws, and the catch below logs it.
				for (int x = 0; x < rowVal.Values.Count(); x++)
				{
					var col = column.SubColumns[x];
					int subWidth = subWidths[x];
					Rectangle r = new Rectangle(cellBounds.Left + curX, cellBounds.Top, subWidth, cellBounds.Height);

					// The first sub-column's left edge uses the separator colour, and the inner
					// boundaries use a second theme colour.
					var color = x == 0 ? Theming.ThemeColors.DGV_SeparatorColor : Theming.ThemeColors.SLD_BarColor1;
					//Text
					var val = rowVal.Values[x];
					
					// Each sub-column supplies its own alignment flags, combined with top
					// alignment.
					TextFormatFlags flags = TextFormatFlags.Top | col.Flags;
					TextRenderer.DrawText(graphics, val, cellStyle.Font, r, foreColor, flags);
					graphics.DrawLine(new Pen(color), new Point(r.Left, cellBounds.Top), new Point(r.Left, cellBounds.Bottom));
					curX += subWidth;
				}
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}
	}
}
