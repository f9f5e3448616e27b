// Stands in for the HighCharts.Wrapper library (namespace HighCharts.Wrapper.Core.PlotOptions), which no
// registry serves: the plotOptions of a chart, for all series or for pies.
using Newtonsoft.Json;

namespace HighCharts.Wrapper.Core.PlotOptions
{
    public class PlotOptionsSeries
    {
        public bool? animation { get; set; }
        public Stacking? stacking { get; set; }
        public DataLabels dataLabels { get; set; } = new DataLabels();

        /// <summary>The key of these options under plotOptions.</summary>
        internal virtual string Key => "series";
    }

    public class PlotOptionsPie : PlotOptionsSeries
    {
        public string innerSize { get; set; }
        public bool? showInLegend { get; set; }
        public bool? allowPointSelect { get; set; }
        public string borderColor { get; set; }

        internal override string Key => "pie";
    }

    public class DataLabels
    {
        public bool? enabled { get; set; }
        [JsonConverter(typeof(JsFunctionConverter))]
        public string formatter { get; set; }
        public TextStyle style { get; set; } = new TextStyle();
    }
}
