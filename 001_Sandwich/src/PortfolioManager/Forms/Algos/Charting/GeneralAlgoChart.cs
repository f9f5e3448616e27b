using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Algos.Execution.ClientSide;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Models.UtilitiesModels;
using MITEVEX.Utilities.Buffers;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace Sandwich.PortfolioManager.Forms.Algos.Charting
{
    public class GeneralAlgoChart : UserControl
    {
        public static bool EnableCharting { get; set; } = true;
        public static bool ShowChartLoadingTimes { get; set; } = false;
        public bool ShowActiveOrdersOnly { get; set; } = true;

        private ChartLoadTimes _chartLoadTimes = new ChartLoadTimes();
        private const int _maxAlgoFeedbackSnapshotsToPlot = 800;
        private int _algoFeedbackSnapshotsCurrentlyPlotted;
        private SWBuffer<SWTradeDTO> _tradesBuffer;
        private SWSingleActionBuffer<EmptyBufferType> _ordersBuffer;
        private IBob _bob;
        private ISessionAlgo _algo;
        private DateTime _lastPricePointTimeStamp;

        private List<PlotBands> _unstableBands = new List<PlotBands>();
        private bool _lastStateOnline = true;

        private System.Threading.Timer _houseKeepingTimer;
        private int _houseKeepingTimerInterval = 30000;

        private int _objectDisposedExceptionCounter = 0;

        const int _seriesIndex_Orders = 0;
        const int _seriesIndex_Fills = 1;
        const int _seriesIndex_MarketVWAP = 2;
        const int _seriesIndex_AveragePrice = 3;
        const int _seriesIndex_MarketTWAP = 4;
        const int _seriesIndex_ArrivalPrice = 5;
        const int _seriesIndex_Price = 6;
        const int _seriesIndex_SweepPrice = 7;
        const int _seriesIndex_LimitPrice = 8;
        const int _seriesIndex_PriceToSweepRemainder = 9;
        const int _seriesIndex_FilledOrders = 10;
        const int _seriesIndex_OffBookOrders = 11;

        private Color _chartBackgroundColour = ThemeColors.AlgoMetrics_BlockBackColor;
        private Color _chartOrderSeriesColour = ThemeColors.OB_DotColor;
        private SemaphoreSlim _webViewSemaphore = new SemaphoreSlim(1); // This is for controlling access to the web view
        private const int _minutesToPlotTrades = 1;

        private System.ComponentModel.IContainer components;
        private Microsoft.Web.WebView2.WinForms.WebView2 webView21;

        public bool Initialized { get; private set; }

        public GeneralAlgoChart()
        {
            InitializeComponent();

            this.webView21.DefaultBackgroundColor = Color.Transparent;

            _tradesBuffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<SWTradeDTO>(
                TradesBufferMethod, 150, "AlgoChartGeneral_Trades");
            _ordersBuffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<EmptyBufferType>(
                UpdateOrdersAction, 150, "AlgoChartGeneral_Orders");

            DOM_Orders.Instance.SubscribeToDisplayListUpdated(_ordersBuffer);

            _houseKeepingTimer = new System.Threading.Timer(On_HouseKeeping_Timer);
        }

        private async Task UpdateOrdersAction(EmptyBufferType empty)
        {
            try
            {
                if (!this.Visible)
                {
                    return;
                }

                if (_algo == null)
                {
                    return;
                }

                await UpdateOrderSeries();
            }
            catch (Exception e)
            {
                await WinFormsServiceProvider.Logger.Error_UI(e, nameof(UpdateOrdersAction));
            }
        }

        #region Chart Methods

        private async void GeneralAlgoChart_Load(object sender, EventArgs e)
        {
            try
            {
                /**
                 * Get our base Highchart HTML
                 */
                string result = "";
                var platformAssembly = Assembly.GetExecutingAssembly();
                var path = $"Sandwich.PortfolioManager.Forms.Algos.Charting.GeneralAlgoChart.html";

                using (Stream stream = platformAssembly.GetManifestResourceStream(path))
                using (StreamReader reader = new StreamReader(stream))
                {
                    result = reader.ReadToEnd();
                }

                string[] resourcesToAdd = [
                    $"Sandwich.Resources.Charting.highcharts.js",
                    $"Sandwich.Resources.Charting.boost.js",
                    $"Sandwich.Resources.Charting.highcharts-more.js",
                    $"Sandwich.Resources.Charting.export-data.js",
                    $"Sandwich.Resources.Charting.underscore-min.js"];

                string resourcesContent = "";
                foreach (var resourceName in resourcesToAdd)
                {
                    using (Stream stream = platformAssembly.GetManifestResourceStream(resourceName))
                    {
                        if (stream == null)
                        {
                            throw new FileNotFoundException($"Resource {resourceName} not found.");
                        }

                        using (StreamReader reader = new StreamReader(stream))
                        {
                            string resourceContent = reader.ReadToEnd();

                            // Append the resource content with script tags
                            resourcesContent += $"<script>\n{resourceContent}\n</script>\n";
                        }
                    }
                }

                // Insert the resources content before the chart container
                result = result.Replace("<div id=\"container\"", resourcesContent + "<div id=\"container\"");

                result = Regex.Replace(result, @"data:\s*\[.*", "data: [],", RegexOptions.Multiline);

                await webView21.EnsureCoreWebView2Async();

                if (!BuildConfigStatics.IsDebug)
                {
                    webView21.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
                }

                webView21.CoreWebView2.Settings.IsWebMessageEnabled = false;

                _houseKeepingTimer?.Change(_houseKeepingTimerInterval, -1);

                webView21.NavigateToString(result);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(GeneralAlgoChart_Load));
                }
                catch (Exception)
                {

                }
            }
        }

        private async void GeneralAlgoChart_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.Visible)
                {
                    await _ordersBuffer.Enqueue(EmptyBufferType.Empty);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(GeneralAlgoChart_VisibleChanged));
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Setup the chart for <see cref="ISessionAlgo"/>
        /// </summary>
        /// <returns></returns>
        public async Task Initialize(ISessionAlgo algo, bool waitForInitialization = false)
        {
            _chartLoadTimes = new ChartLoadTimes();

            var start = DateTime.UtcNow;
            await Cleanup();
            var end = DateTime.UtcNow;
            _chartLoadTimes.B_Cleanup = (end - start).TotalMilliseconds;

            UnsubscribeFromAlgoFeeds();
            _algo = null; // Clear Algo reference in case someone does clear and no algo again
            if (!EnableCharting)
            {
                return;
            }

            if (waitForInitialization)
            {
                await PrivateInitialize(algo);
            }
            else
            {
                var ignore = PrivateInitialize(algo);
            }

            end = DateTime.UtcNow;
            _chartLoadTimes.A_FullLoadTime = (end - start).TotalMilliseconds;

            if (!ShowChartLoadingTimes)
            {
                return;
            }

            try
            {
                Form form = new Form()
                {
                    Width = 640,
                    Height = 430
                };
                var propertyGrid = new PropertyGrid();
                propertyGrid.Dock = DockStyle.Fill;
                var refreshButton = new Button();
                refreshButton.Text = "Refresh";
                refreshButton.Click += (s, e) => propertyGrid.SelectedObject = _chartLoadTimes;
                refreshButton.Dock = DockStyle.Bottom;
                form.Controls.Add(propertyGrid);
                form.Controls.Add(refreshButton);
                form.StartPosition = FormStartPosition.CenterParent;
                propertyGrid.SelectedObject = _chartLoadTimes;
                form.ShowDialog();

            }
            catch (Exception chartLoadingTimeEx)
            {
                await WinFormsServiceProvider.Logger.Error_UI(chartLoadingTimeEx, nameof(Initialize));
            }
        }

        private async Task PrivateInitialize(ISessionAlgo algo)
        {
            if (algo == null)
            {
                return;
            }

            try
            {
                var initializeStart = DateTime.UtcNow;
                await WaitForLoad();
                var end = DateTime.UtcNow;
                _chartLoadTimes.D_WaitForLoad = (end - initializeStart).TotalMilliseconds;

                _algo = algo;
                var info = _algo.GetAlgoInfo();

                _tradesBuffer.Name = $"AlgoChartGeneral_Trades|{info.AlgoGuid}";
                _ordersBuffer.Name = $"AlgoChartGeneral_Orders|{info.AlgoGuid}";

                var start = DateTime.UtcNow;
                var clearAllData = $"Highcharts.charts[0].series.forEach(series => series.setData()); Highcharts.charts[0].xAxis[0].removePlotBand()";
                var ignore = await RunJavascript(clearAllData);

                // Turn off boost on order series, and cause othe rseries to properly show
                if (!ShowActiveOrdersOnly)
                {
                    var updateSeries1 = $"Highcharts.charts[0].series[{_seriesIndex_Orders}].update({{type: \"line\", lineWidth: 1.5, marker: {{enabled: false}}, dashStyle: 'ShortDash',}});";
                    var updateSeries3 = $"Highcharts.charts[0].series[{_seriesIndex_FilledOrders}].update({{type: \"line\", showInLegend: true, marker: {{enabled: false}}}});";
                    var updateSeries4 = $"Highcharts.charts[0].series[{_seriesIndex_OffBookOrders}].update({{type: \"line\", lineWidth: 1.5, marker: {{enabled: false}}, dashStyle: 'ShortDash',}});";
                    ignore = await RunJavascript(updateSeries1 + updateSeries4 + updateSeries3);
                }
                else
                {
                    // Give back the page's scatter series, which an earlier algo may have turned into lines
                    var resetSeries1 = $"Highcharts.charts[0].series[{_seriesIndex_Orders}].update({{type: \"scatter\", lineWidth: 0, marker: {{enabled: true}}, dashStyle: 'Solid',}});";
                    var resetSeries3 = $"Highcharts.charts[0].series[{_seriesIndex_FilledOrders}].update({{type: \"scatter\", showInLegend: false, marker: {{enabled: true}}}});";
                    var resetSeries4 = $"Highcharts.charts[0].series[{_seriesIndex_OffBookOrders}].update({{type: \"scatter\", lineWidth: 0, marker: {{enabled: true}}, dashStyle: 'Solid',}});";
                    ignore = await RunJavascript(resetSeries1 + resetSeries4 + resetSeries3);
                }
                end = DateTime.UtcNow;
                _chartLoadTimes.E_ClearAllData = (end - start).TotalMilliseconds;

                // Set known information from inception
                if (_algo is SmartTWAP legacyTWAP)
                {
                    if (info.StartedUTC.HasValue)
                    {
                        var parms = legacyTWAP.GetParams();
                        await SetXAxisRange(info.StartedUTC.Value.ToLocalTime(), info.StartedUTC.Value.ToLocalTime().AddSeconds(parms.TotalTimeSpanInSeconds));
                    }
                }

                if (_algo is ClientSideSmartTWAP clientSideTWAP)
                {
                    if (info.StartedUTC.HasValue)
                    {
                        var parms = clientSideTWAP.GetParams();
                        await SetXAxisRange(info.StartedUTC.Value.ToLocalTime(), info.StartedUTC.Value.ToLocalTime().AddSeconds(parms.TotalTimeSpanInSeconds));
                    }
                }

                start = DateTime.UtcNow;
                // This updates the Orders series
                await UpdateOrderSeries();
                end = DateTime.UtcNow;
                _chartLoadTimes.F_UpdateOrderSeries = (end - start).TotalMilliseconds;

                start = DateTime.UtcNow;
                await SetChartDataFromHistory(algo);
                end = DateTime.UtcNow;
                _chartLoadTimes.G_SetChartDataFromHistory = (end - start).TotalMilliseconds;

                await SetupLimitSeries(algo);

                // If we loaded from cache we don't need these notification across the boxes
                if (!_algo.WasLoadedFromCache())
                {
                    await _algo.SubscribeToInfoNotifications(SWSubscribeType.Subscribe, OnAlgoInfo);
                    await _algo.SubscribeToFeedbackNotifications(SWSubscribeType.Subscribe, OnAlgoFeedback);

                    _bob = await WinFormsServiceProvider.SubWay.GetBob(info.ExchangeName, info.Site, true);
                    _bob?.SubscribeToSWTrades(SWSubscribeType.Subscribe, info.SymbolSW, OnTrades);
                }

                // toggling animation is just a gimmick trick to allow chart to
                // render line changes in thick style rather than jumps
                var toggleAnimation = $"Highcharts.setOptions({{plotOptions: {{series: {{animation: true}}}}}});";
                ignore = await RunJavascript(toggleAnimation);

                Initialized = true;
                _houseKeepingTimer?.Change(_houseKeepingTimerInterval, -1);

                end = DateTime.UtcNow;
                _chartLoadTimes.C_PrivateInitialize = (end - initializeStart).TotalMilliseconds;

            }
            catch (Exception initializeException)
            {
                await WinFormsServiceProvider.Logger.Error_UI(initializeException, nameof(PrivateInitialize));
            }
        }

        private async void On_HouseKeeping_Timer(object state)
        {
            try
            {
                Invoke(new Action(async () =>
                {
                    await DoHouseKeeping();
                }));
            }
            catch (Exception housekeepingTimerException)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(housekeepingTimerException, nameof(On_HouseKeeping_Timer));
                }
                catch (Exception)
                {

                }
            }
            finally
            {
                _houseKeepingTimer?.Change(_houseKeepingTimerInterval, -1);
            }
        }

        private async Task DoHouseKeeping()
        {
            await _webViewSemaphore.WaitAsync();
            try
            {
                try
                {
                    if (webView21.IsDisposed || webView21.Disposing)
                    {
                        return;
                    }

                    await webView21.EnsureCoreWebView2Async();
                    webView21?.CoreWebView2.Profile.ClearBrowsingDataAsync();
                }
                catch (Exception webViewHouseKeepingException)
                {
                    await WinFormsServiceProvider.Logger.Error_UI(webViewHouseKeepingException, nameof(DoHouseKeeping));
                }
            }
            finally
            {
                // Always release the semaphore, even if an exception occurs
                _webViewSemaphore?.Release();
            }
        }

        private async Task WaitForLoad()
        {
            int timeoutInSeconds = 15;
            var timeoutEndTime = DateTime.UtcNow.AddSeconds(timeoutInSeconds);
            var result = "";
            while (timeoutEndTime > DateTime.UtcNow && result != "true")
            {
                result = await RunJavascript("isLoaded()");
                await Task.Delay(20);
            }

            if (result != "true" && !this.IsDisposed)
            {
                throw new TimeoutException("Time out waiting for algo chart to load");
            }
        }

        public async Task ClearHighlighting()
        {
            var highlight = $"\r\nHighcharts.charts[0].series.forEach(series => {{\r\n            if (series.index !== this.index) {{\r\n              series.update({{\r\n                opacity: 1\r\n              }})\r\n            }}\r\n          }});";
            var ignore = await RunJavascript(highlight);
        }

        public async Task HighlighSeries_Orders()
        {
            await ClearHighlighting();
            await HighlightSeries(_seriesIndex_Orders);
        }

        public async Task HighlighSeries_Fills()
        {
            await ClearHighlighting();
            await HighlightSeries(_seriesIndex_Fills);
        }

        public async Task HighlighSeries_MarketVWAP()
        {
            await ClearHighlighting();
            await HighlightSeries(_seriesIndex_MarketVWAP);
        }

        public async Task HighlighSeries_AveragePrice()
        {
            await ClearHighlighting();
            await HighlightSeries(_seriesIndex_AveragePrice);
        }

        public async Task HighlighSeries_MarketTWAP()
        {
            await ClearHighlighting();
            await HighlightSeries(_seriesIndex_MarketTWAP);
        }

        public async Task HighlighSeries_ArrivalPrice()
        {
            await ClearHighlighting();
            await HighlightSeries(_seriesIndex_ArrivalPrice);
        }

        public async Task HighlighSeries_SweepPrice()
        {
            await ClearHighlighting();
            await HighlightSeries(_seriesIndex_SweepPrice);
        }

        public async Task HighlighSeries_SweepRemaining()
        {
            await ClearHighlighting();
            await HighlightSeries(_seriesIndex_PriceToSweepRemainder);
        }

        public async Task HighlighSeries_Price()
        {
            await ClearHighlighting();
            await HighlightSeries(_seriesIndex_Price);
        }

        private async Task HighlightSeries(int seriesIndex)
        {
            var highlight = $"Highcharts.charts[0].series.forEach(series => {{\r\n" +
                                $"            if (series.index !== {seriesIndex}) {{\r\n" +
                                $"              series.update({{\r\n" +
                                $"                opacity: 0.2\r\n" +
                                $"              }})\r\n" +
                                $"            }}\r\n" +
                            $"          }});";
            var ignore = await RunJavascript(highlight);
        }

        public async Task ToggleSeriesEnabled_Orders()
        {
            await ToggleSeriesEnabled(_seriesIndex_Orders);
        }

        public async Task ToggleSeriesEnabled_Fills()
        {
            await ToggleSeriesEnabled(_seriesIndex_Fills);
        }

        public async Task ToggleSeriesEnabled_MarketVWAP()
        {
            await ToggleSeriesEnabled(_seriesIndex_MarketVWAP);
        }

        public async Task ToggleSeriesEnabled_AveragePrice()
        {
            await ToggleSeriesEnabled(_seriesIndex_AveragePrice);
        }

        public async Task ToggleSeriesEnabled_MarketTWAP()
        {
            await ToggleSeriesEnabled(_seriesIndex_MarketTWAP);
        }

        public async Task ToggleSeriesEnabled_ArrivalPrice()
        {
            await ToggleSeriesEnabled(_seriesIndex_ArrivalPrice);
        }

        public async Task ToggleSeriesEnabled_SweepPrice()
        {
            await ToggleSeriesEnabled(_seriesIndex_SweepPrice);
        }

        public async Task ToggleSeriesEnabled_SweepRemainingPrice()
        {
            await ToggleSeriesEnabled(_seriesIndex_PriceToSweepRemainder);
        }

        public async Task ToggleSeriesEnabled_OffBookOrders()
        {
            await ToggleSeriesEnabled(_seriesIndex_OffBookOrders);
        }

        public async Task ToggleSeriesEnabled_Price()
        {
            await ToggleSeriesEnabled(_seriesIndex_Price);
        }

        private async Task ToggleSeriesEnabled(int seriesIndex)
        {
            var setVisibility = $"Highcharts.charts[0].series.forEach(series => {{\r\n" +
                                $"            if (series.index === {seriesIndex}) {{\r\n" +
                                $"              series.setVisible(!series.visible);\r\n" +
                                $"            }}\r\n" +
                            $"          }});";
            var ignore = await RunJavascript(setVisibility);
        }

        #endregion

        #region Theme Setting Methods

        public async Task ThemeSetBackColour(Color color)
        {
            _chartBackgroundColour = color;

            await WaitForLoad();
            var ignore = $"Highcharts.charts[0].update({{chart: {{backgroundColor: '{color.HexCode()}'}}}});";
            ignore += $"Highcharts.charts[0].series[{_seriesIndex_FilledOrders}].update({{color: '{ThemeColors.GetMidColor(_chartOrderSeriesColour, _chartBackgroundColour).HexCode()}'}});";
            ignore += $"Highcharts.charts[0].series[{_seriesIndex_OffBookOrders}].update({{color: '{ThemeColors.GetMidColor(_chartOrderSeriesColour, _chartBackgroundColour).HexCode()}'}});";
            ignore += await RunJavascript(ignore);
        }

        public async Task ThemeSetLastPriceColour(Color color)
        {
            await WaitForLoad();
            var ignore = $"Highcharts.charts[0].series[{_seriesIndex_Price}].update({{color: '{color.HexCode()}'}});";
            ignore += await RunJavascript(ignore);
        }

        public async Task ThemeSetOrdersColour(Color color)
        {
            _chartOrderSeriesColour = color;

            await WaitForLoad();
            var ignore = $"Highcharts.charts[0].series[{_seriesIndex_Orders}].update({{color: '{color.HexCode()}'}});";
            ignore += $"Highcharts.charts[0].series[{_seriesIndex_FilledOrders}].update({{color: '{ThemeColors.GetMidColor(_chartOrderSeriesColour, _chartBackgroundColour).HexCode()}'}});";
            ignore += $"Highcharts.charts[0].series[{_seriesIndex_OffBookOrders}].update({{color: '{ThemeColors.GetMidColor(_chartOrderSeriesColour, _chartBackgroundColour).HexCode()}'}});";
            ignore += await RunJavascript(ignore);
        }

        public async Task ThemeSetFillsColour(Color color)
        {
            await WaitForLoad();
            var ignore = $"Highcharts.charts[0].series[{_seriesIndex_Fills}].update({{color: '{color.HexCode()}'}});";
            ignore += await RunJavascript(ignore);
        }

        public async Task ThemeSetMarketVWAPColour(Color color)
        {
            await WaitForLoad();
            var ignore = $"Highcharts.charts[0].series[{_seriesIndex_MarketVWAP}].update({{color: '{color.HexCode()}'}});";
            ignore += await RunJavascript(ignore);
        }

        public async Task ThemeSetAveragePriceColour(Color color)
        {
            await WaitForLoad();
            var ignore = $"Highcharts.charts[0].series[{_seriesIndex_AveragePrice}].update({{color: '{color.HexCode()}'}});";
            ignore += await RunJavascript(ignore);
        }

        public async Task ThemeSetMarketTWAPColour(Color color)
        {
            await WaitForLoad();
            var ignore = $"Highcharts.charts[0].series[{_seriesIndex_MarketTWAP}].update({{color: '{color.HexCode()}'}});";
            ignore += await RunJavascript(ignore);
        }

        public async Task ThemeSetArrivalPriceColour(Color color)
        {
            await WaitForLoad();
            var ignore = $"Highcharts.charts[0].series[{_seriesIndex_ArrivalPrice}].update({{color: '{color.HexCode()}'}});";
            ignore += await RunJavascript(ignore);
        }

        public async Task ThemeSetSweepPriceColour(Color color)
        {
            await WaitForLoad();
            var ignore = $"Highcharts.charts[0].series[{_seriesIndex_SweepPrice}].update({{color: '{color.HexCode()}'}});";
            ignore += await RunJavascript(ignore);
        }

        public async Task ThemeSetSweepRemainingPriceColour(Color color)
        {
            await WaitForLoad();
            var ignore = $"Highcharts.charts[0].series[{_seriesIndex_PriceToSweepRemainder}].update({{color: '{color.HexCode()}'}});";
            ignore += await RunJavascript(ignore);
        }

        public async Task ThemeSetPriceColour(Color color)
        {
            await WaitForLoad();
            var ignore = $"Highcharts.charts[0].series[{_seriesIndex_Price}].update({{color: '{color.HexCode()}'}});";
            ignore += await RunJavascript(ignore);

            ignore = $"Highcharts.charts[0].series[{_seriesIndex_Price}].update({{dataLabels: {{backgroundColor: '{color.HexCode()}'}}}});";
            ignore += await RunJavascript(ignore);
        }

        public async Task SetChartAxisColour(Color color)
        {
            await WaitForLoad();
            var setColour = $"Highcharts.charts[0].update({{yAxis: {{gridLineColor: '{color.HexCode()}'}}}});" +
            $"Highcharts.charts[0].update({{xAxis: {{gridLineColor: '{color.HexCode()}'}}}});" +
            $"Highcharts.charts[0].update({{yAxis: {{lineColor: '{color.HexCode()}'}}}});" +
            $"Highcharts.charts[0].update({{xAxis: {{lineColor: '{color.HexCode()}'}}}});" +
            $"Highcharts.charts[0].update({{yAxis: {{tickColor: '{color.HexCode()}'}}}});" +
            $"Highcharts.charts[0].update({{xAxis: {{tickColor: '{color.HexCode()}'}}}});";

            var ignore = await RunJavascript(setColour);
        }

        public async Task SetChartGeneralTextColour(Color color)
        {
            await WaitForLoad();
            var setColour = $"Highcharts.charts[0].update({{legend: {{itemStyle: {{color: '{color.HexCode()}'}}}}}});" +
            $"Highcharts.charts[0].update({{yAxis: {{labels: {{style: {{color: '{color.HexCode()}'}}}}}}}});" +
            $"Highcharts.charts[0].update({{xAxis: {{labels: {{style: {{color: '{color.HexCode()}'}}}}}}}});";

            var ignore = await RunJavascript(setColour);
        }
        #endregion

        private async Task SetupLimitSeries(ISessionAlgo algo)
        {
            try
            {
                if (algo.GetParamsBase() is ExecutionAlgoParameters paramsBase)
                {
                    if (Sandwich.ServiceProviders.WinFormsServiceProvider.ExecutionAlgoHelper.TryGetLimitPrice(paramsBase, out var limitPriceNullable) && limitPriceNullable.HasValue)
                    {
                        var showInLegend = $"Highcharts.charts[0].series[{_seriesIndex_LimitPrice}].update({{showInLegend: true}});";
                        var setVisible = $"Highcharts.charts[0].series[{_seriesIndex_LimitPrice}].setVisible(true);";

                        var ignore = await RunJavascript(showInLegend + " " + setVisible);
                    }
                    else
                    {
                        var showInLegend = $"Highcharts.charts[0].series[{_seriesIndex_LimitPrice}].update({{showInLegend: false}});";
                        var setVisible = $"Highcharts.charts[0].series[{_seriesIndex_LimitPrice}].setVisible(false);";

                        var ignore = await RunJavascript(showInLegend + " " + setVisible);
                    }
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(SetupLimitSeries));
            }
        }

        #region History
        /// <summary>
        /// Adds all the current history to the chart
        /// </summary>
        private async Task SetChartDataFromHistory(ISessionAlgo algo)
        {
            try
            {
                var start = DateTime.UtcNow;

                // Market VWAP
                var seriesData_MarketVWAP = new List<List<object>>();

                // Market TWAP
                var seriesData_MarketTWAP = new List<List<object>>();

                // Arrival Price
                var seriesData_ArrivalPrice = new List<List<object>>();

                // Average Price
                var arraySeriesData_AveragePrice = new List<List<object>>();

                // Sweep Price
                var seriesData_SweepPrice = new List<List<object>>();

                // Price to Sweep Remaining Volume
                var seriesData_PriceToSweepRemainder = new List<List<object>>();

                var lastPriceBySourceTime = new Dictionary<DateTime, decimal>();

                var javascriptFunctions = new List<string>();

                var filledOrderPoints = new List<List<object>>();

                Sandwich.ServiceProviders.WinFormsServiceProvider.ExecutionAlgoHelper.TryGetLimitPrice(algo.GetParamsBase(), out var limitPriceNullable);

                if (!algo.WasLoadedFromCache())
                {
                    foreach (var swTrade in algo.GetSWTradesInTheFirstTwoMinutesFromStartTime())
                    {
                        lastPriceBySourceTime[swTrade.DateTimeUTC] = swTrade.Price;
                    }
                }

                var feedbacks = algo.GetFeedbackSnapshotBases();
                var plotEveryOther = true;
                var distinctStatuses = feedbacks.Select(x => x.OnlineStatus).Distinct();
                if (distinctStatuses.Count() == 1 && distinctStatuses.First() == OnlineStatus.Online)
                {
                    plotEveryOther = false;
                }

                decimal maxPlots = algo.WasLoadedFromCache() ? _maxAlgoFeedbackSnapshotsToPlot : Math.Round(1600m / 3);

                decimal factor = Math.Ceiling(feedbacks.Count / maxPlots);

                if (factor < 1) factor = 1;

                _algoFeedbackSnapshotsCurrentlyPlotted = 0;
                _unstableBands.Clear();
                _lastStateOnline = true;
                int i = 0;
                foreach (var algoFeedbackSnapshotBase in feedbacks)
                {
                    if (i++ % factor != 0)
                        continue;

                    _algoFeedbackSnapshotsCurrentlyPlotted++;

                    var localTime = algoFeedbackSnapshotBase.FeedbackDateTimeUTC.ToLocalTime();
                    var endTime = localTime.Subtract(DateTime.UnixEpoch).TotalMilliseconds;

                    if (plotEveryOther && algoFeedbackSnapshotBase.OnlineStatus != OnlineStatus.Online)
                    {
                        if (_lastStateOnline)
                        {
                            _unstableBands.Add(new PlotBands
                            {
                                from = endTime,
                            });

                            _lastStateOnline = false;
                        }
                        else
                        {
                            _unstableBands.Last().to = endTime;
                        }
                    }
                    else
                    {
                        if (_unstableBands.Count > 0)
                        {
                            if (_unstableBands.Last().to == null)
                            {
                                _unstableBands.Last().to = endTime;
                            }
                        }

                        _lastStateOnline = true;
                    }

                    if (algoFeedbackSnapshotBase.MarketTWAP.HasValue)
                    {
                        seriesData_MarketTWAP.Add(new List<object> { endTime, algoFeedbackSnapshotBase.MarketTWAP });
                    }

                    if (algoFeedbackSnapshotBase.MarketVWAP.HasValue)
                    {
                        seriesData_MarketVWAP.Add(new List<object> { endTime, algoFeedbackSnapshotBase.MarketVWAP });
                    }

                    if (algoFeedbackSnapshotBase.ArrivalPrice.HasValue)
                    {
                        seriesData_ArrivalPrice.Add(new List<object> { endTime, algoFeedbackSnapshotBase.ArrivalPrice });
                    }

                    if (algoFeedbackSnapshotBase.AverageExecutionPrice.HasValue)
                    {
                        arraySeriesData_AveragePrice.Add(new List<object> { endTime, algoFeedbackSnapshotBase.AverageExecutionPrice });
                    }

                    if (algoFeedbackSnapshotBase.SweepPriceAtAlgoStart.HasValue)
                    {
                        seriesData_SweepPrice.Add(new List<object> { endTime, algoFeedbackSnapshotBase.SweepPriceAtAlgoStart });
                    }

                    if (algoFeedbackSnapshotBase.PriceToSweepRemainder.HasValue)
                    {
                        seriesData_PriceToSweepRemainder.Add(new List<object> { endTime, algoFeedbackSnapshotBase.PriceToSweepRemainder });
                    }

                    if (algoFeedbackSnapshotBase.LastPrice != null)
                    {
                        lastPriceBySourceTime[algoFeedbackSnapshotBase.FeedbackDateTimeUTC] = algoFeedbackSnapshotBase.LastPrice.Value;
                    }

                    if (limitPriceNullable != null)
                    {
                        filledOrderPoints.Add(new List<object> { endTime, limitPriceNullable.Value });
                    }
                }

                javascriptFunctions.Add("Highcharts.charts[0].xAxis[0].update({plotBands: " + JsonConvert.SerializeObject(_unstableBands) + "});");

                if (lastPriceBySourceTime.Count > 0)
                {
                    List<List<object>> arraySeriesData_Price = new List<List<object>>();

                    decimal? lastPrice = null;
                    foreach (var price in lastPriceBySourceTime.OrderBy(x => x.Key))
                    {
                        if (lastPrice != price.Value)
                        {
                            var localTime = price.Key.ToLocalTime();
                            var endTime = localTime.Subtract(DateTime.UnixEpoch).TotalMilliseconds;
                            lastPrice = price.Value;
                            arraySeriesData_Price.Add(new List<object> { endTime, lastPrice });
                        }
                    }

                    var jsPriceSet = $"Highcharts.charts[0].series[{_seriesIndex_Price}].setData({JsonConvert.SerializeObject(arraySeriesData_Price)});";
                    javascriptFunctions.Add(jsPriceSet);
                }

                if (algo.WasLoadedFromCache() && lastPriceBySourceTime.Count == 0)
                {
                    var jsPriceHidden = $"Highcharts.charts[0].series[{_seriesIndex_Price}].update({{showInLegend: false}});";
                    javascriptFunctions.Add(jsPriceHidden);
                }

                string jsMarketTWAPSeriesSet = $"Highcharts.charts[0].series[{_seriesIndex_MarketTWAP}].setData({JsonConvert.SerializeObject(seriesData_MarketTWAP)});";
                string jsMarketVWAPSeriesSet = $"Highcharts.charts[0].series[{_seriesIndex_MarketVWAP}].setData({JsonConvert.SerializeObject(seriesData_MarketVWAP)});";
                string jsArrivalPriceSeriesSet = $"Highcharts.charts[0].series[{_seriesIndex_ArrivalPrice}].setData({JsonConvert.SerializeObject(seriesData_ArrivalPrice)});";
                string jsAVGPriceSeriesSet = $"Highcharts.charts[0].series[{_seriesIndex_AveragePrice}].setData({JsonConvert.SerializeObject(arraySeriesData_AveragePrice)});";
                string jsSweepPriceSeriesSet = $"Highcharts.charts[0].series[{_seriesIndex_SweepPrice}].setData({JsonConvert.SerializeObject(seriesData_SweepPrice)});";
                string jsPriceToSweepRemaininderPriceSeriesSet = $"Highcharts.charts[0].series[{_seriesIndex_PriceToSweepRemainder}].setData({JsonConvert.SerializeObject(seriesData_PriceToSweepRemainder)});";
                string jsFilledOrdersPointsSeriesSet = $"Highcharts.charts[0].series[{_seriesIndex_LimitPrice}].setData({JsonConvert.SerializeObject(filledOrderPoints)});";

                javascriptFunctions.Add(jsMarketTWAPSeriesSet);
                javascriptFunctions.Add(jsMarketVWAPSeriesSet);
                javascriptFunctions.Add(jsArrivalPriceSeriesSet);
                javascriptFunctions.Add(jsAVGPriceSeriesSet);
                javascriptFunctions.Add(jsSweepPriceSeriesSet);
                javascriptFunctions.Add(jsPriceToSweepRemaininderPriceSeriesSet);
                javascriptFunctions.Add(jsFilledOrdersPointsSeriesSet);

                var combinedJavascript = string.Join(' ', javascriptFunctions.ToArray());

                var end = DateTime.UtcNow;
                _chartLoadTimes.H_History_Prepping = (end - start).TotalMilliseconds;

                var ignore = await RunJavascript(combinedJavascript);

                end = DateTime.UtcNow;
                _chartLoadTimes.I_HistoryCallingJS = (end - start).TotalMilliseconds;
            }
            catch (Exception histroyException)
            {
                await WinFormsServiceProvider.Logger.Error_UI(histroyException, nameof(SetChartDataFromHistory));
            }
        }
        #endregion

        #region OrderSeries

        /// <summary>
        /// Updates the active orders plot series <see cref="Algos.Execution.ExecutionAlgoBase.GetOrders"/>
        ///Includes both live and cached
        /// </summary>
        /// <returns></returns>
        private async Task UpdateOrderSeries()
        {
            try
            {
                IEnumerable<SWOrderDTO> orders = null;

                if (_algo.WasLoadedFromCache())
                {
                    orders = DOM_Orders.Instance.GetDisplayList();
                    var exchangeOrderIds = _algo.GetExchangeOrderIds();
                    orders = orders?.Where(x => exchangeOrderIds.Contains(x.Id));
                }
                else
                {
                    orders = _algo.GetOrders();
                }

                if (orders == null)
                {
                    return;
                }

                var activeOrders = new StringBuilder();
                var filledOrders = new StringBuilder();

                var ordersSeriesJs = "";

                var algoInfo = _algo.GetAlgoInfo();

                if (_algo.GetAlgoInfo().AlgoName == ExecutionAlgoName.Scale)
                {
                    var offBookOrders = new StringBuilder();

                    if (_algo is Scale scaleAlgo)
                    {
                        if (algoInfo.StartedUTC.HasValue)
                        {
                            var scaleOrders = scaleAlgo.GetOffBookScaleOrders();
                            if (scaleOrders.Count > 0)
                            {
                                var endTime = algoInfo.EndedUTC == null ? DateTime.UtcNow.ToLocalTime().Subtract(DateTime.UnixEpoch).TotalMilliseconds : algoInfo.EndedUTC.Value.ToLocalTime().Subtract(DateTime.UnixEpoch).TotalMilliseconds;
                                var startTime = algoInfo.StartedUTC.Value.ToLocalTime().Subtract(DateTime.UnixEpoch).TotalMilliseconds;

                                foreach (var order in scaleOrders)
                                {
                                    offBookOrders.Append($"[{startTime},{order.Price}],");
                                    var endPoint_Off = GetDataPointWithLabel(endTime, order, "Off Book | ");
                                    offBookOrders.Append(endPoint_Off);
                                    offBookOrders.Append("null,");
                                }
                            }
                        }
                    }

                    var offBookOrdersData = $"[{offBookOrders}]";
                    ordersSeriesJs += $"Highcharts.charts[0].series[{_seriesIndex_OffBookOrders}].setData();Highcharts.charts[0].series[{_seriesIndex_OffBookOrders}].setData({offBookOrdersData});";
                }

                foreach (var order in orders)
                {
                    if (order.IsActive)
                    {
                        var beginingTime = order.ExchangeOrPOCOCreationTimeUTC.ToLocalTime().Subtract(DateTime.UnixEpoch).TotalMilliseconds;
                        activeOrders.Append($"[{beginingTime},{order.Price}],");

                        if (!ShowActiveOrdersOnly)
                        {
                            var endTime = order.OrderCompletionTimeSWUTC == null ? DateTime.UtcNow.ToLocalTime().Subtract(DateTime.UnixEpoch).TotalMilliseconds : order.OrderCompletionTimeSWUTC.Value.ToLocalTime().Subtract(DateTime.UnixEpoch).TotalMilliseconds;
                            var endPoint = GetDataPointWithLabel(endTime, order);
                            activeOrders.Append(endPoint);
                            activeOrders.Append("null,");
                        }
                    }
                    else
                    {
                        if (!ShowActiveOrdersOnly &&
                            order.FilledQuantity != 0)
                        {
                            var beginingTimeFilled = order.ExchangeOrPOCOCreationTimeUTC.ToLocalTime().Subtract(DateTime.UnixEpoch).TotalMilliseconds;
                            filledOrders.Append($"[{beginingTimeFilled},{order.AveragePrice}],");
                            var endTime = order.OrderCompletionTimeSWUTC == null ? DateTime.UtcNow.ToLocalTime().Subtract(DateTime.UnixEpoch).TotalMilliseconds : order.OrderCompletionTimeSWUTC.Value.ToLocalTime().Subtract(DateTime.UnixEpoch).TotalMilliseconds;
                            filledOrders.Append($"[{endTime},{order.AveragePrice}],");
                            filledOrders.Append("null,");
                        }
                    }
                }

                var activeOrdersData = $"[{activeOrders}]";
                ordersSeriesJs += $"Highcharts.charts[0].series[{_seriesIndex_Orders}].setData();Highcharts.charts[0].series[{_seriesIndex_Orders}].setData({activeOrdersData});";

                if (!ShowActiveOrdersOnly)
                {
                    var filledOrdersData = $"[{filledOrders}]";
                    ordersSeriesJs += $"Highcharts.charts[0].series[{_seriesIndex_FilledOrders}].setData();Highcharts.charts[0].series[{_seriesIndex_FilledOrders}].setData({filledOrdersData});";
                }

                await RunJavascript(ordersSeriesJs);
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(UpdateOrderSeries));
            }
        }

        private string GetDataPointWithLabel(double endTime, SWOrderDTO order, string extraInfo = "")
        {
            var borderColour = order.BuySell == BuySell.Buy ? ThemeColors.OB_TextBuyColor.HexCode() : ThemeColors.OB_TextSellColor.HexCode();
            return $"{{x:{endTime},y:{order.Price},dataLabels: {{\r\n" +
                    $"\t\t\t\t\t\tenabled: true,\r\n" +
                    $"\t\t\t\t\t\tborderRadius: 0,\r\n" +
                    $"\t\t\t\t\t\tborderColor: '{borderColour}',\r\n" +
                    $"\t\t\t\t\t\tborderWidth: 1,\r\n" +
                    $"                        padding: 2,\r\n" +
                    $"\t\t\t\t\t\tverticalAlign: 'middle',\r\n" +
                    $"                        allowOverlap: false,\r\n" +
                    $"                        x: -90,\r\n" +
                    $"\t\t\t\t\t\tstyle: {{\r\n" +
                    $"\t\t\t\t\t\t\tcolor: '{borderColour}',\r\n" +
                    $"\t\t\t\t\t\t\tfontSize: 9,\r\n" +
                    $"\t\t\t\t\t\t\tfontWeight: 'normal',\r\n" +
                    $"\t\t\t\t\t\t\ttextOutline: 'none'\r\n" +
                    $"\t\t\t\t\t\t}},\r\n" +
                    $"\t\t\t\t\t\tcrop: false,\r\n" +
                    $"\t\t\t\t\t\tzIndex: 20,\r\n" +
                    $"\t\t\t\t\t\toverflow: 'allow',\r\n" +
                    $"\t\t\t\t\t\tformat: '{extraInfo}{order.OrderSide.ToString().ToUpper()} | {NumberUtils.ToNiceNumber(Math.Abs(order.QuantityExchange))} {order.QuantityExchangeUnit}',\r\n" +
                    $"\t\t\t\t\t\tbackgroundColor: '{_chartBackgroundColour.HexCode()}'\r\n" +
                    $"\t\t\t\t\t}}}},";
        }

        private async Task SetXAxisRange(DateTime? startDate, DateTime? endDate)
        {
            if (startDate == null && endDate == null)
            {
                return;
            }

            if (startDate != null && endDate != null)
            {
                var startTime = startDate.Value.Subtract(DateTime.UnixEpoch).TotalMilliseconds;
                var endTime = endDate.Value.Subtract(DateTime.UnixEpoch).TotalMilliseconds;
                var setWindow = $"Highcharts.charts[0].update({{xAxis: {{min: {startTime}, max: {endTime}}}}});";
                var ignore = await RunJavascript(setWindow);
            }
            else if (startDate != null && endDate == null)
            {
                var startTime = startDate.Value.Subtract(DateTime.UnixEpoch).TotalMilliseconds;
                var setWindow = $"Highcharts.charts[0].update({{xAxis: {{min: {startTime}}}}});";
                var ignore = await RunJavascript(setWindow);
            }
            else if (startDate == null && endDate != null)
            {
                var endTime = endDate.Value.Subtract(DateTime.UnixEpoch).TotalMilliseconds;
                var setWindow = $"Highcharts.charts[0].update({{xAxis: {{max: {endTime}}}}});";
                var ignore = await RunJavascript(setWindow);
            }
        }

        #endregion

        #region Trades

        /// <summary>
        /// Adds a new trade to the buffer for where last price series can be updated
        /// </summary>
        private Task OnTrades(SWTradeDTO trade)
        {
            return _tradesBuffer.Enqueue(trade);
        }

        private async Task TradesBufferMethod(SWTradeDTO trade)
        {
            if (!ShouldProcessEvent())
            {
                return;
            }

            var algoInfo = _algo.GetAlgoInfo();
            if (trade.DateTimeUTC > _lastPricePointTimeStamp &&
                algoInfo.StartedUTC.HasValue && trade.DateTimeUTC > algoInfo.StartedUTC)
            {
                _lastPricePointTimeStamp = trade.DateTimeUTC;
                await AddPricePoint(trade.Price, trade.DateTimeUTC);
            }

            if (algoInfo.StartedUTC.HasValue &&
                algoInfo.StartedUTC.Value.AddMinutes(_minutesToPlotTrades)
                < trade.DateTimeUTC &&
                _bob != null && _algo != null)
            {
                await _bob.SubscribeToSWTrades(SWSubscribeType.UnSubscribe, algoInfo.SymbolSW, OnTrades);
            }
        }

        private async Task AddPricePoint(decimal price, DateTime timeUtc)
        {
            try
            {
                var endTime = timeUtc.ToLocalTime().Subtract(DateTime.UnixEpoch).TotalMilliseconds;
                var addPoint = $"Highcharts.charts[0].series[{_seriesIndex_Price}].addPoint([{endTime},{price}]);";
                var ignore = await RunJavascript(addPoint);
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(AddPricePoint));
            }
        }
        #endregion

        #region AddAlgoPoints
        /// <summary>
        /// Adds a new data point to all series except <see cref="_seriesIndex_Price"/> and <see cref="_seriesIndex_Orders"/>
        /// This is the line chart that shows <see cref="Algos.Execution.ExecutionAlgoBase"/> outputs
        /// </summary>
        public async Task AddAlgoDataPoint(ExecutionAlgoFeedbackDTO newDataPoint, ExecutionAlgoParameters paramsBase)
        {
            try
            {
                if (++_algoFeedbackSnapshotsCurrentlyPlotted > _maxAlgoFeedbackSnapshotsToPlot)
                {
                    await SetChartDataFromHistory(_algo);
                }

                var javascriptFunctions = new List<string>();

                var localTime = newDataPoint.FeedbackDateTimeUTC.ToLocalTime();
                var endTime = localTime.Subtract(DateTime.UnixEpoch).TotalMilliseconds;

                if (newDataPoint.MarketTWAP.HasValue)
                    javascriptFunctions.Add($"Highcharts.charts[0].series[{_seriesIndex_MarketTWAP}].addPoint([{endTime},{newDataPoint.MarketTWAP}]);");
                if (newDataPoint.MarketVWAP.HasValue)
                    javascriptFunctions.Add($"Highcharts.charts[0].series[{_seriesIndex_MarketVWAP}].addPoint([{endTime},{newDataPoint.MarketVWAP}]);");
                if (newDataPoint.ArrivalPrice.HasValue)
                    javascriptFunctions.Add($"Highcharts.charts[0].series[{_seriesIndex_ArrivalPrice}].addPoint([{endTime},{newDataPoint.ArrivalPrice}]);");
                if (newDataPoint.AverageExecutionPrice.HasValue)
                    javascriptFunctions.Add($"Highcharts.charts[0].series[{_seriesIndex_AveragePrice}].addPoint([{endTime},{newDataPoint.AverageExecutionPrice}]);");
                if (newDataPoint.SweepPriceAtAlgoStart.HasValue)
                    javascriptFunctions.Add($"Highcharts.charts[0].series[{_seriesIndex_SweepPrice}].addPoint([{endTime},{newDataPoint.SweepPriceAtAlgoStart}]);");
                if (newDataPoint.PriceToSweepRemainder.HasValue)
                    javascriptFunctions.Add($"Highcharts.charts[0].series[{_seriesIndex_PriceToSweepRemainder}].addPoint([{endTime},{newDataPoint.PriceToSweepRemainder}]);");

                if (Sandwich.ServiceProviders.WinFormsServiceProvider.ExecutionAlgoHelper.TryGetLimitPrice(paramsBase, out var limitPriceNullable) && limitPriceNullable.HasValue)
                {
                    javascriptFunctions.Add($"Highcharts.charts[0].series[{_seriesIndex_LimitPrice}].addPoint([{endTime},{limitPriceNullable.Value}]);");
                }

                if (newDataPoint.LastPrice != null && newDataPoint.FeedbackDateTimeUTC > _lastPricePointTimeStamp)
                {
                    _lastPricePointTimeStamp = newDataPoint.FeedbackDateTimeUTC;
                    await AddPricePoint(newDataPoint.LastPrice.Value, newDataPoint.FeedbackDateTimeUTC);
                }

                string combinedJS = string.Join(' ', javascriptFunctions.ToArray());
                var ignore = await RunJavascript(combinedJS);
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(AddAlgoDataPoint));
            }
        }

        private async Task UpdateOnlineBands(ExecutionAlgoFeedbackDTO feedbackSnapshotBase)
        {
            try
            {
                var changed = false;
                var localTime = feedbackSnapshotBase.FeedbackDateTimeUTC.ToLocalTime();
                var endTime = localTime.Subtract(DateTime.UnixEpoch).TotalMilliseconds;
                if (feedbackSnapshotBase.OnlineStatus != OnlineStatus.Online)
                {
                    if (_lastStateOnline)
                    {
                        _unstableBands.Add(new PlotBands
                        {
                            from = endTime,
                        });

                        _lastStateOnline = false;
                    }
                    else
                    {
                        changed = true;
                        _unstableBands.Last().to = endTime;
                    }
                }
                else
                {
                    if (_unstableBands.Count > 0)
                    {
                        if (_unstableBands.Last().to == null)
                        {
                            changed = true;
                            _unstableBands.Last().to = endTime;
                        }
                    }
                    _lastStateOnline = true;
                }

                if (changed)
                {
                    string setBands = "Highcharts.charts[0].xAxis[0].update({plotBands: " + JsonConvert.SerializeObject(_unstableBands) + "});";
                    var ignore = await RunJavascript(setBands);
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(UpdateOnlineBands));
            }
        }
        #endregion

        private class PlotBands
        {
            public double from { get; set; }
            public double? to { get; set; }
            public string color { get; set; } = "rgba(255, 0, 0,.25)";

        }

        #region WebView
        /// <summary>
        /// Sends javascript to WebView
        /// </summary>
        /// <param name="JS"></param>
        /// <returns></returns>
        private async Task<string> RunJavascript(string JS)
        {
            try
            {
                await _webViewSemaphore.WaitAsync();
                try
                {
                    if (webView21.IsDisposed
                        || webView21.Disposing)
                    {
                        return "";
                    }

                    var result = "";
                    Func<Task> actionAsync = async () =>
                    {
                        try
                        {
                            var start = DateTime.UtcNow;
                            await webView21.EnsureCoreWebView2Async();
                            result = await webView21.ExecuteScriptAsync(JS);
                            var end = DateTime.UtcNow;
                            _chartLoadTimes.Z_TotalTimeRunningJS += (end - start).TotalMilliseconds;
                        }
                        catch (Exception runJavascriptInnterException)
                        {
                            try
                            {
                                await WinFormsServiceProvider.Logger.Error_UI(runJavascriptInnterException, nameof(RunJavascript));
                                result = "";
                            }
                            catch (Exception)
                            {

                            }
                        }
                    };

                    if (InvokeRequired)
                    {
                        await (Task)Invoke(actionAsync);
                    }
                    else
                    {
                        await actionAsync();
                    }

                    return result;
                }
                finally
                {
                    // Always release the semaphore, even if an exception occurs
                    _webViewSemaphore.Release();
                }
            }
            catch (ObjectDisposedException)
            {
                _objectDisposedExceptionCounter++;
                if (_objectDisposedExceptionCounter % 5 == 0)
                    await WinFormsServiceProvider.Logger.LogWarningMessageOnce($"{this.Name} has encountered {_objectDisposedExceptionCounter} ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
            }

            return "Disposed";
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            Cleanup();
            _houseKeepingTimer?.Dispose();
            UnsubscribeFromAlgoFeeds();
            DOM_Orders.Instance.UnSubscribeToAutomationReadyStateChanged(_ordersBuffer.Id);

            WinFormsServiceProvider.BufferManager.DisposeOfBuffer(_tradesBuffer);
            WinFormsServiceProvider.BufferManager.DisposeOfBuffer(_ordersBuffer);

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void UnsubscribeFromAlgoFeeds()
        {
            // If algo is null or loaded from cache there are no subs to unsubscribe to
            var algo = _algo;
            if (algo == null ||
                algo.WasLoadedFromCache())
            {
                return;
            }

            // Running this off thread because it should always function
            // and dispose should not await it's results because it blocks UI thread
            Task.Run(async () =>
            {
                try
                {
                    await algo.SubscribeToInfoNotifications(SWSubscribeType.UnSubscribe, OnAlgoInfo);
                    await algo.SubscribeToFeedbackNotifications(SWSubscribeType.UnSubscribe, OnAlgoFeedback);
                }
                catch (Exception)
                {
                    // If fails just do nothing, nothing can be done at this point
                }
            });
        }

        #region Feed Methods

        private async Task OnAlgoInfo(AlgoInfoDTO info)
        {
            try
            {
                if (!ShouldProcessEvent())
                {
                    return;
                }

                if (info.StartedUTC.HasValue &&
                    info.State == AlgorithmState.Running)
                {
                    if (_algo is SmartTWAP legacyTWAP)
                    {
                        var parms = legacyTWAP.GetParams();
                        await SetXAxisRange(info.StartedUTC.Value.ToLocalTime(), info.StartedUTC.Value.ToLocalTime().AddSeconds(parms.TotalTimeSpanInSeconds));
                    }
                    else
                    {
                        if (_algo is ClientSideSmartTWAP clientSideTWAP)
                        {
                            var parms = clientSideTWAP.GetParams();
                            await SetXAxisRange(info.StartedUTC.Value.ToLocalTime(), info.StartedUTC.Value.ToLocalTime().AddSeconds(parms.TotalTimeSpanInSeconds));
                        }
                    }
                }

                await CleanupIfNecessary();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnAlgoInfo));
            }
        }

        private async Task OnAlgoFeedback(ExecutionAlgoFeedbackDTO feedback)
        {
            try
            {
                if (!ShouldProcessEvent())
                {
                    return;
                }

                await AddAlgoDataPoint(feedback, _algo.GetParamsBase());
                await UpdateOnlineBands(feedback);
                await CleanupIfNecessary();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnAlgoFeedback));
            }
        }

        /// <summary>
        /// Return true if there is an algo that is still live
        /// </summary>
        /// <returns></returns>
        private bool ShouldProcessEvent()
        {
            if (_algo == null)
            {
                return false;
            }

            if (!_algo.WasLoadedFromCache())
            {
                if (!_algo.Completed())
                {
                    return true;
                }
            }

            return false;
        }

        private async Task CleanupIfNecessary()
        {
            if (_algo == null)
            {
                return;
            }

            if (_algo.WasLoadedFromCache() || _algo.Completed())
            {
                _ = Cleanup();
            }
        }
        #endregion

        #region Cleanup
        private async Task Cleanup()
        {
            try
            {
                Initialized = false;
                _houseKeepingTimer?.Change(-1, -1);
                if (_bob != null && _algo != null)
                {
                    await _bob.SubscribeToSWTrades(SWSubscribeType.UnSubscribe, _algo.GetAlgoInfo().SymbolSW, OnTrades);
                }
            }
            catch (Exception houseKeepingException)
            {
                await WinFormsServiceProvider.Logger.Error(houseKeepingException, nameof(Cleanup));
            }
        }

        #endregion

        private void InitializeComponent()
        {
            webView21 = new Microsoft.Web.WebView2.WinForms.WebView2();
            ((System.ComponentModel.ISupportInitialize)webView21).BeginInit();
            SuspendLayout();
            // 
            // webView21
            // 
            webView21.AllowExternalDrop = true;
            webView21.CreationProperties = null;
            webView21.DefaultBackgroundColor = Color.White;
            webView21.Dock = DockStyle.Fill;
            webView21.Location = new Point(0, 0);
            webView21.Name = "webView21";
            webView21.Size = new Size(454, 262);
            webView21.TabIndex = 0;
            webView21.ZoomFactor = 1D;
            // 
            // GeneralAlgoChart
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(webView21);
            Name = "GeneralAlgoChart";
            Size = new Size(454, 262);
            Load += GeneralAlgoChart_Load;
            VisibleChanged += GeneralAlgoChart_VisibleChanged;
            ((System.ComponentModel.ISupportInitialize)webView21).EndInit();
            ResumeLayout(false);
        }
    }
}
