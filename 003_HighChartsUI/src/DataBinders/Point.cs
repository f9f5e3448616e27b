using System.Drawing;

namespace HighCharts.UI.DataBinders
{
    /// <summary>
    /// General chart point for our CPI displaying charts.
    /// </summary>
    public class Point
    {
        /// <summary>
        ///  This is the main label of the point on a pei chart this is the suplementary information
        /// level 1, level 2, country etc.
        /// </summary>
        public string Label { get; set; }
        /// <summary>
        /// The number which this point displays.
        /// </summary>
        public decimal Number { get; set; }
        /// <summary>
        /// The colour of this point.
        /// </summary>
        public Color? Colour { get; set; }
        /// <summary>
        /// An of the point tag.
        /// </summary>
        public string? ClickData { get; set; }
        /// <summary>
        /// Text which should be displayed on hover.
        /// </summary>
        public string? ToolTip { get; set; }
    }
}
