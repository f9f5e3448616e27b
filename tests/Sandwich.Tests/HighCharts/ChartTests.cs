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
    public async Task Donut_chart_set_twice_shows_only_the_new_points()
    {
        var donut = new PagedDonutChart();
        await Record.ExceptionAsync(() => donut.SetData([new() { Label = "BTC", Number = 1m }]));
        await Record.ExceptionAsync(() => donut.SetData([new() { Label = "ETH", Number = 2m }]));

        Assert.Single(donut.chart.Series);
        Assert.DoesNotContain("BTC", donut.chart.GetChartDataScript());
    }
}
