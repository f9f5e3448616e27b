/*
 * Models one sub-column inside a MultiSubColumnDataGridViewColumn and works out how wide it is
 * drawn and how its text is aligned. A sub-column with SizeType Absolute keeps its own Width. Any
 * other SizeType, including the default AutoSize, shares the parent width that the Absolute
 * sub-columns leave over, in proportion to FillWidth. Every result is clamped between MinimumWidth
 * and MaximumWidth.
 */
namespace Sandwich.CustomControls
{
    using System;
    using System.Linq;
    using System.Windows.Forms;

    public class SubColumn
    {
        private HorizontalAlignment _textAlignment;

        public int Width { get; set; } = 100;
        public int FillWidth { get; set; } = 100;
        public int MaximumWidth { get; set; } = int.MaxValue;

        public SubColumn(string header)
        {
            Header = header;
        }

        public string Header { get; private set; }

        public HorizontalAlignment TextAlignment
        {
            get { return _textAlignment; }
            set { _textAlignment = value; }
        }

        public int MinimumWidth { get; set; }

        public SizeType SizeType { get; set; }

        /// <summary>
        /// Every case adds VerticalCenter and EndEllipsis. The default label sits on the Left case,
        /// so any alignment value outside the three named ones gets left-aligned flags.
        /// </summary>
        public TextFormatFlags Flags
        {
            get
            {
                switch (_textAlignment)
                {
                    default:
                    case HorizontalAlignment.Left:
                        return TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.Left;
                    case HorizontalAlignment.Right:
                        return TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.Right;
                    case HorizontalAlignment.Center:
                        return TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter;
                }
            }
        }

        /// <summary>
        /// Absolute sub-columns return their clamped Width. Other sub-columns get parent width
        /// minus the summed Absolute widths, times their FillWidth share. Example: parent 500,
        /// Absolute widths 100 and 50, fill widths 100 and 300. The 100 one gets 0.25 of 350, which
        /// is 87.5, and Convert.ToInt32 rounds that half to even, giving 88 before clamping.
        /// </summary>
        public int GetDisplayWidth(MultiSubColumnDataGridViewColumn parentColumn)
        {
            if (SizeType == SizeType.Absolute)
                return MaxMin(Width);

            var variableColumnsArray = parentColumn.SubColumns.Where(c => c.SizeType == SizeType.Absolute);
            var totalVariableWidth = variableColumnsArray.Sum(x => x.Width);
            var remaningColumnsCount = parentColumn.SubColumns.Count() - variableColumnsArray.Count();
            
            // This throws when every sub-column of the parent is Absolute.
            if(remaningColumnsCount == 0)
                throw new Exception("We don't expect to have no variable columns if we are here");

            // If the non-Absolute fill widths sum to zero, the division gives a non-finite double,
            // and Convert.ToInt32 then throws an OverflowException.
            var proportion = Convert.ToDouble(FillWidth) / parentColumn.SubColumns.Where(c => c.SizeType != SizeType.Absolute).Sum(x => x.FillWidth);
            return MaxMin(Convert.ToInt32((parentColumn.Width  - totalVariableWidth) * proportion));
        }

        /// <summary>
        /// MaximumWidth is applied last, so it wins when MinimumWidth is larger. With min 50 and
        /// max 40, any value comes back as 40.
        /// </summary>
        private int MaxMin(int value)
        {
            return Math.Min(Math.Max(value, MinimumWidth), MaximumWidth);
        }
    }
}
