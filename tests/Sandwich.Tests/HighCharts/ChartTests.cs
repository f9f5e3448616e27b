using System.Drawing;
using HighCharts.UI.Controls;
using HighCharts.Wrapper.Core;
using HighCharts.Wrapper.Core.Data.Chart;
using Xunit;
using Point = HighCharts.UI.DataBinders.Point;

namespace Sandwich.Tests.Charts;

public class ChartTests
{
    private class PagedDonutChart : DonutChart
    {
        public string Page => template;
    }

    [Fact]
    public async Task Donut_chart_puts_its_points_palette_and_click_message_into_the_page()
    {
        var donut = new PagedDonutChart { ColorPallete = [Color.Navy], SeriesClickEventCode = "this.name" };
        var points = new List<Point>
        {
            new() { Label = "BTC", Number = 1.5m, Colour = Color.FromArgb(255, 0, 128), ClickData = "btc" },
            new() { Label = "ETH", Number = 2m, ToolTip = "ether" },
        };

        // There is no WebView2 runtime here: SetData builds the page, then fails to hand it over.
        await Record.ExceptionAsync(() => donut.SetData(points));

        Assert.Contains("Highcharts JS v11.3.0", donut.Page);
        Assert.Contains("[@@HighChartOutput]", donut.Page);
        var script = donut.chart.GetChartDataScript();
        Assert.StartsWith("var chartcontainer = Highcharts.chart('container', {", script);
        Assert.Contains("\"chart\":{\"type\":\"pie\"}", script);
        Assert.Contains("\"pie\":{\"innerSize\":\"65%\"", script);
        Assert.Contains("\"data\":[{\"name\":\"BTC\",\"y\":1.5,\"color\":\"#FF0080\"},{\"name\":\"ETH\",\"y\":2.0,\"toolTip\":\"ether\"}]", script);
        Assert.Contains("\"colors\":[\"#000080\"]", script);
        Assert.Contains("\"click\":function (event) { return window.chrome.webview.postMessage({eventType: 'seriesClick', eventData: this.name}); }", script);
    }

    [Fact]
    public async Task Line_chart_puts_its_stacked_series_axes_and_formatter_into_the_page()
    {
        var line = new LineChart();
        line.chart.PlotOptions.stacking = Stacking.normal;
        line.chart.ChartTooltip.formatter = "'Value: ' + this.point.y";
        line.chart.YAxis.Axes.Add(new Axis { max = 100, title = { text = "Round trip (ms)" } });
        line.chart.Series.Add(new Serie { name = "Good", type = RenderType.area, data = [300, 300], stack = 1, marker = { enabled = false } });
        line.chart.Series.Add(new Serie { name = "api", type = RenderType.line, data = [12, null, 30], stack = 1 });

        await Record.ExceptionAsync(() => line.Display());

        var script = line.chart.GetChartDataScript();
        Assert.Contains("\"chart\":{\"type\":\"line\"}", script);
        Assert.Contains("\"plotOptions\":{\"series\":{\"stacking\":\"normal\"", script);
        Assert.Contains("\"tooltip\":{\"formatter\":function (event) { return 'Value: ' + this.point.y; }}", script);
        Assert.Contains("{\"name\":\"Good\",\"type\":\"area\",\"data\":[300,300],\"marker\":{\"enabled\":false},\"stack\":1", script);
        Assert.Contains("{\"name\":\"api\",\"type\":\"line\",\"data\":[12,null,30]", script);
        Assert.Contains("\"yAxis\":[{\"labels\":{\"style\":{}},\"max\":100.0,\"title\":{\"text\":\"Round trip (ms)\"}}]", script);
        Assert.DoesNotContain("xAxis", script);
        Assert.DoesNotContain("colors", script);
    }
}
