/*
 * A grid column whose cell template is MultiSubColumnDataGridViewCell and whose header is a
 * MultiColumnHeaderCell. Both constructors end in SetUpSubColumns, so header strings and
 * SubColumns always come from the same list. GetSubColumnDisplayWidths supplies the layout that
 * both cell types paint with.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Sandwich.CustomControls
{
    public class MultiSubColumnDataGridViewColumn : DataGridViewColumn
    {

        public List<SubColumn> SubColumns { get; private set; }

        public MultiSubColumnDataGridViewColumn(string headerText, params string[] subHeadings)
            : base(new MultiSubColumnDataGridViewCell())
        {
            var subColumns = new List<SubColumn>();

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
            // Header strings are taken in list order, so sub-header i and SubColumns[i] describe
            // the same slice.
            HeaderCell = new MultiColumnHeaderCell(headerText,
                subColumns.Select(x => x.Header).ToArray());

            SubColumns = subColumns;
        }

        /// <summary>
        /// Returns one width per SubColumn in list order, each computed by
        /// SubColumn.GetDisplayWidth against this column.
        /// </summary>
        public int[] GetSubColumnDisplayWidths()
        {
            return SubColumns.Select(x => x.GetDisplayWidth(this)).ToArray();
        }
    }
}
