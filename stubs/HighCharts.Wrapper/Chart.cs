// Stands in for the HighCharts.Wrapper library (namespace HighCharts.Wrapper.UI), which no registry serves:
// a chart's options, turned by GetChartDataScript into the script that draws it with Highcharts.
using System.Collections.Generic;
using HighCharts.Wrapper.Core;
using HighCharts.Wrapper.Core.Data.Chart;
using HighCharts.Wrapper.Core.PlotOptions;
using Newtonsoft.Json;

namespace HighCharts.Wrapper.UI
{
    public abstract class Chart
    {
        public RenderType RenderType { get => Appearance.type; set => Appearance.type = value; }
        public ChartAppearance Appearance { get; set; } = new ChartAppearance();
        public ChartColors Colors { get; set; } = new ChartColors();
        public TitleOption Title { get; set; } = new TitleOption();
        public Toggle Legend { get; set; } = new Toggle();
        public ChartTooltip ChartTooltip { get; set; } = new ChartTooltip();
        public Toggle Exporting { get; set; } = new Toggle();
        public PlotOptionsSeries PlotOptions { get; set; } = new PlotOptionsSeries();
        public ChartAxes XAxis { get; set; } = new ChartAxes();
        public ChartAxes YAxis { get; set; } = new ChartAxes();
        public List<Serie> Series { get; set; } = new List<Serie>();

        /// <summary>
        /// The script that draws the chart into the page's 'container' element and keeps it as
        /// the global chartcontainer, for later setData and setVisible calls.
        /// </summary>
        public string GetChartDataScript()
        {
            var options = new Dictionary<string, object>
            {
                ["chart"] = Appearance,
                ["title"] = Title,
                ["legend"] = Legend,
                ["tooltip"] = ChartTooltip,
                ["exporting"] = Exporting,
                ["plotOptions"] = new Dictionary<string, object> { [PlotOptions.Key] = PlotOptions },
                ["series"] = Series,
            };
            // Left out when empty, so that Highcharts keeps its default colours and axes.
            if (Colors.colors?.Length > 0)
                options["colors"] = Colors.colors;
            if (XAxis.Axes.Count > 0)
                options["xAxis"] = XAxis.Axes;
            if (YAxis.Axes.Count > 0)
                options["yAxis"] = YAxis.Axes;

            var json = JsonConvert.SerializeObject(options, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                Converters = { new OptionNameConverter() }
            });
            return "var chartcontainer = Highcharts.chart('container', " + json + ");";
        }
    }

    public class LineChart : Chart
    {
        public LineChart()
        {
            RenderType = RenderType.Line;
        }
    }

    public class PieChart : Chart
    {
        public PieChart()
        {
            RenderType = RenderType.PIE_CHART;
            PlotOptions = new PlotOptionsPie();
        }
    }

    public class ChartAppearance
    {
        [JsonProperty]
        internal RenderType type { get; set; }
        public BackgroundColor backgroundColor { get; set; } = new BackgroundColor();
        public string width { get; set; }
        public string height { get; set; }
        public bool? plotShadow { get; set; }
        public bool? shadow { get; set; }

        public bool ShouldSerializebackgroundColor() => backgroundColor?.stops?.Count > 0;
    }

    public class BackgroundColor
    {
        public int[] linearGradient { get; set; }
        public List<object[]> stops { get; set; } = new List<object[]>();
    }

    public class ChartColors
    {
        public string[] colors { get; set; }
    }

    public class ChartTooltip
    {
        public bool? enabled { get; set; }
        [JsonConverter(typeof(JsFunctionConverter))]
        public string formatter { get; set; }
    }

    public class Toggle
    {
        public bool? enabled { get; set; }
    }

    public class ChartAxes
    {
        public List<Axis> Axes { get; set; } = new List<Axis>();
    }
}
