/*
 * Shows a list of Points as a single-series donut in the inherited WebView2. SetData rebuilds the
 * whole page from the chart model and attaches a click handler that posts seriesClick messages
 * when SeriesClickEventCode is set. UpdateData then replaces the point values in the page that is
 * already loaded, without reloading it.
 */
using HighCharts.Wrapper.Core;
using HighCharts.Wrapper.Core.Data.Chart;
using HighCharts.Wrapper.UI;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using HighCharts.UI.Events;
using HighCharts.UI.DataBinders;
using HighCharts.Wrapper.Core.PlotOptions;

namespace HighCharts.UI.Controls
{
    public class DonutChart : BaseChart
    {
        public override Chart chart { get; set; } = new PieChart();

        public DonutChart() 
        {
            chart.RenderType = RenderType.PIE_CHART;
            var pieChart = chart.PlotOptions as PlotOptionsPie;
            // An inner size of 65% hollows the pie into a ring.
            pieChart.innerSize = "65%";
        }

        public async Task SetData(List<HighCharts.UI.DataBinders.Point> points)
        {
            SetColours();
            var initialSeries = new Serie()
            {
                data = PointsToDataPointsBinder.GetDataPoints(points).ToArray(),
            };

            if (!string.IsNullOrWhiteSpace(_windowChromeWebviewPostMessageCode))
            {
                // The configured expression is evaluated in the page when a point is clicked, and
                // its result reaches subscribers as SeriesClickData text through BaseChart's
                // message handler.
                initialSeries.point.events.click = "window.chrome.webview.postMessage({eventType: 'seriesClick', eventData: " + _windowChromeWebviewPostMessageCode + "})";
            }

            // Existing series are cleared, so each SetData call shows only the new series.
            chart.Series.Clear();
            chart.Series.Add(initialSeries);

            // The colours from SetColours and the new series are both baked into the script here.
            var chartScript = this.template.Replace("[@@HighChartOutput]", chart.GetChartDataScript());

            try
            {
                await chartWebView.EnsureCoreWebView2Async(null, null);
                // Navigating reloads the entire page, so any earlier chart state in the view is
                // discarded.
                chartWebView.NavigateToString(chartScript);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public async Task UpdateData(List<HighCharts.UI.DataBinders.Point> points)
        {
            SetColours(); ;

            // NullValueHandling.Ignore leaves out fields that are null, such as an unset color,
            // instead of sending color: null.
            var newPieSeries = JsonConvert.SerializeObject(PointsToDataPointsBinder.GetDataPoints(points), Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            });

            await chartWebView.EnsureCoreWebView2Async(null, null);
            // The script addresses the page variable chartcontainer, so it only has an effect
            // after SetData has loaded a page that defines it.
            await chartWebView.ExecuteScriptAsync($"chartcontainer.series[0].setData({newPieSeries})");
            
        }
    }
}
