/*
 * Hosts a Highcharts page inside a WebView2 for the chart controls that derive from it. The
 * constructor builds an HTML template with the Highcharts scripts inlined from embedded resources,
 * plus a marker that subclasses replace with their chart script before navigating. SetColours
 * copies ColorPallete into the chart model as hex strings, so it has to run before that script is
 * generated. After Load has initialised WebView2, messages posted by the page are parsed as
 * HighChartsEvent, and seriesClick messages are raised as SeriesClick.
 */
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using HighCharts.UI.Events;
using HighCharts.UI.Utilities;
using HighCharts.Wrapper.Core;
using HighCharts.Wrapper.Core.Data;
using HighCharts.Wrapper.UI;

namespace HighCharts.UI.Controls
{
    public abstract partial class BaseChart : UserControl
    {
        /// <summary>
        /// Holds a JavaScript expression that DonutChart inserts verbatim as the eventData of its
        /// point click handler; SeriesClickEventCode gets and sets it.
        /// </summary>
        protected string _windowChromeWebviewPostMessageCode;
        public event EventHandler<SeriesClickEventArgs> SeriesClick;

        /// <summary>
        /// Empty by default, in which case SetColours assigns an empty array to
        /// chart.Colors.colors.
        /// </summary>
        public List<Color> ColorPallete { get; set; } = new List<Color>();

        public abstract Chart chart { get; set; }

        protected string template = @"  <body style=""margin: 0"" oncontextmenu=""return false;"">
                <script src=""https://code.highcharts.com/11.3.0/highcharts.js""></script>
                <script src=""https://code.highcharts.com/11.3.0/modules/export-data.js""></script>

                <div id=""container"" style='width:100%; height:100%'></div>

                <script type = ""text/javascript"" >
                // Create the chart
                [@@HighChartOutput]
                </script>";


        public BaseChart() 
        {
            InitializeComponent();
            template = GenerateTemplate();
        }

        public string SeriesClickEventCode
        {
            get => _windowChromeWebviewPostMessageCode; 
            set => _windowChromeWebviewPostMessageCode = value;
        }

        private string GenerateTemplate()
        {
            // Load highcharts.js content
            var highchartsJs = ReadEmbeddedResource("HighCharts.UI.Controls.Scripts.highcharts.js");
            var exportDataJs = ReadEmbeddedResource("HighCharts.UI.Controls.Scripts.export-data.js");

            // Create the script with embedded content
            return $@"
  <body style=""margin: 0"" oncontextmenu=""return false;"">
    <script type=""text/javascript"">
{highchartsJs}
    </script>
    <script type=""text/javascript"">
{exportDataJs}
    </script>

    <div id=""container"" style='width:100%; height:100%'></div>

    <script type = ""text/javascript"">
    // Create the chart
    [@@HighChartOutput]
    </script>";
        }

        // Helper method to read embedded resource content
        private string ReadEmbeddedResource(string resourceName)
        {
            var assembly = typeof(BaseChart).Assembly;
            // The name must exactly match a manifest resource name; when it does not, the stream
            // is null and the exception below makes the constructor fail.
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                    throw new System.IO.FileNotFoundException("Resource not found: " + resourceName);

                using (var reader = new System.IO.StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        public void SetColours()
        {
            var colors = new string[ColorPallete.Count];

            for (var i = 0; i < ColorPallete.Count; i++)
            {
                // Each colour becomes "#RRGGBB" and its alpha is dropped; for example,
                // Color.FromArgb(255, 128, 0) becomes "#FF8000".
                colors[i] = StaticUtilities.HexConverter(ColorPallete[i]);
            }

            chart.Colors.colors = colors;
        }

        private async void Chart_Load(object sender, EventArgs e)
        {
            // WebMessageReceived is subscribed only after CoreWebView2 exists, and once for each
            // Load.
            await chartWebView.EnsureCoreWebView2Async(null, null);

            chartWebView.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;

            chartWebView.WebMessageReceived += ChartWebView_WebMessageReceived;
        }

        private void ChartWebView_WebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            // Newtonsoft matches the page's eventType and eventData keys to these properties
            // case-insensitively, and EventData arrives as a JSON token, so its ToString below
            // passes on JSON text.
            var highChartsEvent = JsonConvert.DeserializeObject<HighChartsEvent>(e.WebMessageAsJson);

            if (highChartsEvent.EventType == "seriesClick")
            {
                // Any event type other than seriesClick is ignored.
                this.SeriesClick?.Invoke(null, new SeriesClickEventArgs() { SeriesClickData = highChartsEvent.EventData.ToString() });
            }
        }
    }
}
