// Stands in for the HighCharts.Wrapper library (namespace HighCharts.Wrapper.Core.Data.Chart), which no
// registry serves: a chart series as written into the Highcharts options.
using Newtonsoft.Json;

namespace HighCharts.Wrapper.Core.Data.Chart
{
    public class Serie
    {
        public string name { get; set; }
        public RenderType? type { get; set; }
        public object[] data { get; set; }
        public string color { get; set; }
        public bool? showInLegend { get; set; }
        public SerieMarker marker { get; set; } = new SerieMarker();
        public int? stack { get; set; }
        public bool? visible { get; set; }
        public SeriePoint point { get; set; } = new SeriePoint();
    }

    public class SerieMarker
    {
        public bool? enabled { get; set; }
    }

    public class SeriePoint
    {
        public PointEvents events { get; set; } = new PointEvents();
    }

    public class PointEvents
    {
        [JsonConverter(typeof(JsFunctionConverter))]
        public string click { get; set; }
    }
}
