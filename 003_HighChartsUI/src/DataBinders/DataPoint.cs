namespace HighCharts.UI.DataBinders
{
    /// <summary>
    /// Custom wrapper for a pie point.
    /// </summary>
    public class DataPoint
    {
        /// <summary>
        /// Serialized as is, so these lower-case names become the point's JSON keys.
        /// </summary>
        public string name { get; set; }
        public decimal y { get; set; }
        public string? color { get; set; } = null;
        public string? toolTip { get; set; }
    }
}
