/*
 * A grid column made of named sub-columns. Both constructors store the SubColumns list, use
 * MultiSubColumnDataGridViewCell as the cell template and install a MultiColumnHeaderCell holding
 * the sub-headings. GetSubColumnDisplayWidths is what the header and body cells call to position
 * each sub-column.
 */
namespace Sandwich.CustomControls
{
	public class MultiSubColumnDataGridViewColumn : DataGridViewColumn
	{
		public List<SubColumn> SubColumns { get; private set; }

		public MultiSubColumnDataGridViewColumn(string headerText, params string[] subHeadings)
			: base(new MultiSubColumnDataGridViewCell())
		{
			List<SubColumn> subColumns = new List<SubColumn>();
			foreach (var subHeading in subHeadings)
			{
				subColumns.Add(new SubColumn(subHeading));
			}
			SetUpSubColumns(headerText, subColumns);
		}

		public MultiSubColumnDataGridViewColumn(string headerText, List<SubColumn> subColumns)
			: base(new MultiSubColumnDataGridViewCell())
		{
			SetUpSubColumns(headerText, subColumns);
		}

		private void SetUpSubColumns(string headerText, List<SubColumn> subColumns)
		{
			// Headings are copied into an array here, so a later change to a SubColumn's Header
			// does not reach the header cell.
			HeaderCell = new MultiColumnHeaderCell(headerText, subColumns.Select(x => x.Header).ToArray());
			SubColumns = subColumns;
		}

		public int[] GetSubColumnDisplayWidths()
		{
			// Recomputed on every call, in SubColumns order.
			return SubColumns.Select(x => x.GetDisplayWidth(this)).ToArray();
		}
	}
}
