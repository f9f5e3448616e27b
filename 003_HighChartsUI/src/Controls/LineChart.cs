/*
 * Line chart control that renders whatever series the chart model holds when Display is called.
 * Afterwards, the data or visibility of a single series in the loaded page can be changed through
 * script calls.
 */
using HighCharts.UI.DataBinders;
using HighCharts.Wrapper.Core.Data.Chart;
using HighCharts.Wrapper.UI;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace HighCharts.UI.Controls
{
    public partial class LineChart : BaseChart
    {
        public override Chart chart { get; set; } = new HighCharts.Wrapper.UI.LineChart();

        public LineChart()
        {
            // Runs after the base constructor has already added the WebView2, and only applies
            // this control's own name and size.
            InitializeComponent();
        }

        public async Task Display()
        {
            SetColours();

            var chartScript = this.template.Replace("[@@HighChartOutput]", chart.GetChartDataScript());

            try
            {
                await chartWebView.EnsureCoreWebView2Async(null, null);
                chartWebView.NavigateToString(chartScript);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task UpdateSeriesData(int seriesIndex, object[] data)
        {
            await chartWebView.EnsureCoreWebView2Async(null, null);

            // For example, new object[] { 1, 2.5 } serializes to [1,2.5]; seriesIndex is a
            // zero-based index into the page's series.
            var newSeriesData = JsonConvert.SerializeObject(data);

            // ExecuteScriptAsync returns the script's result as JSON, which is written to the
            // console.
            Console.WriteLine(await chartWebView.ExecuteScriptAsync($"chartcontainer.series[{seriesIndex}].setData({newSeriesData})"));
        }

        public async Task SetSeriesVisibility(int seriesIndex, bool visible)
        {
            await chartWebView.EnsureCoreWebView2Async(null, null);

            // bool.ToString gives "True" or "False", which is lowered to the JavaScript literals
            // true and false.
            Console.WriteLine(await chartWebView.ExecuteScriptAsync($"chartcontainer.series[{seriesIndex}].setVisible({visible.ToString().ToLower()})"));
        }
    }
}
