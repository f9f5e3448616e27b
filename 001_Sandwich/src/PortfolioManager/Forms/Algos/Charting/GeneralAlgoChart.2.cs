/*
 * A WinForms user control that hosts a Highcharts page in a WebView2 and plots one execution
 * algo's progress: market TWAP/VWAP, arrival, average, sweep and limit prices, last trade price,
 * active orders, and shaded bands where the algo was not online. On Load the embedded HTML is
 * read, its inline data arrays are blanked and the page is navigated; Initialize then cleans up
 * the previous algo and PrivateInitialize waits for the page's isLoaded(), clears every series,
 * plots downsampled history and, for session algos, subscribes to algo events and the trade feed.
 * Live trades, order-list changes and algo events arrive through BufferManager buffers and end in
 * small scripts that append points. Every script goes through RunJavascript, which runs one at a
 * time under a semaphore and on the UI thread.
 */
using HighCharts.UI;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using Sandwich.Forms;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.OnlineMonitors;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Sandwich.PortfolioManager.Forms.Algos.Charting;



public class GeneralAlgoChart : UserControl
{

    /// <summary>
    /// When false, Initialize stops right after cleanup and leaves _algo null, so no data is
    /// plotted and every buffered handler returns early through ShouldProcessEvent or its own null
    /// check.
    /// </summary>
    public static bool EnableCharting { get; set; } = true;
    /// <summary>
    /// When true, Initialize shows a modal property grid with the timings gathered in
    /// _chartLoadTimes after each initialization.
    /// </summary>
    public static bool ShowChartLoadingTimes { get; set; } = false;

    /// <summary>
    /// Point budget for history. SetChartDataFromHistory aims at this many snapshots for historic
    /// algos and at Math.Round(800 / 1.5) = 533 for others; AddAlgoDataPoint replots the whole
    /// history once the running count passes it.
    /// </summary>
    const int _maxAlgoFeedbackSnapshotsToPlot = 800;

    /// <summary>
    /// Positions in Highcharts.charts[0].series. Every script addresses series only by these
    /// numbers, so they must match the order in which the embedded page declares its series.
    /// </summary>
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


    /// <summary>
    /// Snapshots on the chart since the last full history load; SetChartDataFromHistory resets it
    /// and each live point from AddAlgoDataPoint adds one.
    /// </summary>
    private int _algoFeedbackSnapshotsCurrentlyPlotted;

    /// <summary>
    /// Serialized by Json.NET straight into the x-axis plotBands option, so the lower-case property
    /// names act as Highcharts keys. from and to are millisecond x-values; to stays null while a
    /// band is still open.
    /// </summary>
    private class PlotBands
    {
        public double from { get; set; }
        public double? to { get; set; }
        public string color { get; set; } = "rgba(255, 0, 0,.25)";


        public PlotBands()
        {

        }
    }

    /// <summary>
    /// Routes trade callbacks to TradesBufferMethod; renamed per algo in PrivateInitialize and
    /// handed back to BufferManager in Dispose.
    /// </summary>
    private SWBuffer<SWTrade> _tradesBuffer;
    /// <summary>
    /// Carries only a change signal from the order display list to UpdateOrdersAction, which
    /// rebuilds the whole Orders series.
    /// </summary>
    private SWBuffer<EmptyBufferType> _ordersBuffer;
    /// <summary>
    /// Id returned by SubscribeToAlgoEvents, kept so Cleanup can unsubscribe the same buffer.
    /// </summary>
    private Guid? _algoEventBufferId;


    /// <summary>
    /// Once a trade is later than the algo start plus this many minutes, TradesBufferMethod
    /// subscribes again with SWSubscribeType.Ongoing.
    /// </summary>
    private const int _minutesToPlotTrades = 1;
    /// <summary>
    /// Trade source from SubWay for the algo's exchange and site; stays null for algos that are not
    /// ISessionAlgo or when GetBob returns null.
    /// </summary>
    private IBob? _bob;
    private IExecutionAlgo _algo;
    /// <summary>
    /// UTC time of the newest point on the Price series. Trades and feedback LastPrice values only
    /// add a point strictly later than this, which keeps that series in time order.
    /// </summary>
    private DateTime _lastPricePointTimeStamp;
    private ChartLoadTimes _chartLoadTimes = new ChartLoadTimes();

    /// <summary>
    /// Offline-band state shared by SetChartDataFromHistory, which rebuilds it, and
    /// UpdateOnlineBands, which extends it live.
    /// </summary>
    private List<PlotBands> _unstableBands = new List<PlotBands>();
    private bool _lastStateOnline = true;
    private List<FillNotification> _plottedFills = new List<FillNotification>();
    /// <summary>
    /// Set true at the end of a successful PrivateInitialize and false by Cleanup.
    /// </summary>
    public bool Initialized;

    private System.ComponentModel.IContainer components;
    private WebView2 webView21;

    /// <summary>
    /// Count of one, so scripts never overlap in the WebView.
    /// </summary>
    private SemaphoreSlim _webViewSemaphore = new SemaphoreSlim(1);
    public GeneralAlgoChart()
    {
        InitializeComponent();
        // Overrides the White background set in InitializeComponent.
        this.webView21.DefaultBackgroundColor = Color.Transparent;
        _tradesBuffer = BufferManager.Instance.CreateLastItemBuffer<SWTrade>(TradesBufferMethod, 150, "AlgoChartGeneral_Trades");
        _ordersBuffer = BufferManager.Instance.CreateLastItemBuffer<EmptyBufferType>(UpdateOrdersAction, 150, "AlgoChartGeneral_Orders");
        // Any change to the order display list triggers an Orders refresh; unsubscribed in
        // Dispose.
        DOM_Orders.Instance.DisplayListUpdated += Instance_DisplayListUpdated;
    }


    /// <summary>
    /// Ignores signals that arrive before an algo has been assigned or after Initialize has cleared
    /// it.
    /// </summary>
    private async Task UpdateOrdersAction(EmptyBufferType empty)
    {
        try
        {
            if (_algo == null)
                return;
            await UpdateOrderSeries();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "UpdateOrdersAction");
        }
    }

    /// <summary>
    /// Runs once when the control loads; errors, including a missing resource that leaves stream
    /// null, are only logged.
    /// </summary>
    private async void GeneralAlgoChart_Load(object sender, EventArgs e)
    {
        try
        {
            string html = "";
            var assembly = Assembly.GetExecutingAssembly();
            var resourceName = "Sandwich.PortfolioManager.Forms.Algos.Charting.GeneralAlgoChart.html";

            using var stream = assembly.GetManifestResourceStream(resourceName);
            using var reader = new StreamReader(stream);

            html = reader.ReadToEnd();
            // Replaces everything from each "data:" plus optional whitespace and "[" to the end of
            // that line with "data: [],", so every series starts empty. For example "data:
            // [1,2,3]," becomes "data: [],"; an array spread over several lines is only cut on its
            // first line.
            html = Regex.Replace(html, @"data:\s*\[.*", "data: [],", RegexOptions.Multiline);

            bool invoke = InvokeRequired;
            // The CoreWebView2 object exists only after this completes, so settings must come
            // after it.
            await webView21.EnsureCoreWebView2Async();

            webView21.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
            // Navigation finishes asynchronously; WaitForLoad detects the ready page by polling
            // isLoaded().
            webView21.NavigateToString(html);
            html = null;
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "GeneralAlgoChart_Load");
        }
    }


    /// <summary>
    /// Entry point for switching the chart to a new algo. With waitForInitialization false,
    /// PrivateInitialize is started without awaiting and runs on past its first await, so
    /// A_FullLoadTime then covers only the part before that point.
    /// </summary>
    public async Task Initialize(IExecutionAlgo algo, bool waitForInitialization = false)
    {
        _chartLoadTimes = new ChartLoadTimes();
        DateTime start = DateTime.UtcNow;
        Cleanup();
        DateTime end = DateTime.UtcNow;
        _chartLoadTimes.B_Cleanup = (end - start).TotalMilliseconds;

        // Clearing _algo makes every buffered handler ignore events for the old algo until
        // PrivateInitialize assigns the new one after the page is ready.
        _algo = null;
        if (!EnableCharting)
            return;

        if (waitForInitialization)
            await PrivateInitialize(algo);
        else
            PrivateInitialize(algo);

        end = DateTime.UtcNow;
        _chartLoadTimes.A_FullLoadTime = (end - start).TotalMilliseconds;

        if (ShowChartLoadingTimes)
        {
            try
            {

                // Diagnostic window; the Refresh button re-selects the timings so the grid shows
                // values that PrivateInitialize and RunJavascript keep adding after the form
                // opens.
                var form = new Form() { Width = 640, Height = 430 };
                PropertyGrid pg = new PropertyGrid();
                pg.Dock = DockStyle.Fill;
                Button refresh = new Button();
                refresh.Text = "Refresh";
                refresh.Click += (s, e) =>
                {
                    pg.SelectedObject = _chartLoadTimes;
                };
                refresh.Dock = DockStyle.Bottom;
                form.Controls.Add(pg);
                form.Controls.Add(refresh);
                form.StartPosition = FormStartPosition.CenterParent;

                pg.SelectedObject = _chartLoadTimes;
                form.ShowDialog();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "Initialize");
            }
        }
    }

    /// <summary>
    /// Loads one algo onto the chart. The order matters: page ready, algo assigned, series cleared,
    /// axis range, orders, history, limit series, then live subscriptions; any failure is logged
    /// and leaves Initialized false.
    /// </summary>
    private async Task PrivateInitialize(IExecutionAlgo algo)
    {
        if (algo == null)
            return;
        try
        {
            DateTime start = DateTime.UtcNow;
            DateTime initializeStart = start;

            // Throws TimeoutException after 15 seconds; the catch below then leaves _algo null, so
            // no events are processed for this algo.
            await WaitForLoad();
            DateTime end = DateTime.UtcNow;
            _chartLoadTimes.D_WaitForLoad = (end - start).TotalMilliseconds;


            _algo = algo;
            _tradesBuffer.Name = $"AlgoChartGeneral_Trades|{_algo.Guid}";
            _ordersBuffer.Name = $"AlgoChartGeneral_Orders|{_algo.Guid}";

            start = DateTime.UtcNow;

            // Empties every series by calling setData with no data before the new algo is plotted.
            string js = @"Highcharts.charts[0].series.forEach(series => series.setData()); Highcharts.charts[0].xAxis[0].removePlotBand()";
            await RunJavascript(js);
            end = DateTime.UtcNow;
            _chartLoadTimes.E_ClearAllData = (end - start).TotalMilliseconds;


            // A SmartTWAP gets a fixed x-axis from its start to start plus its total time span,
            // for example a 10:00 start with 3600 seconds gives 10:00 to 11:00 local time. When
            // StartedUTC is still null here, AlgoEventAction sets the range on a later StartOrder
            // event.
            if (_algo is SmartTWAP twap)
            {
                if (_algo.StartedUTC != null)
                {
                    await SetXAxisRange(_algo.StartedUTC?.ToLocalTime(), _algo.StartedUTC?.ToLocalTime().AddSeconds(twap.Params.TotalTimeSpanInSeconds));
                }
            }
            start = DateTime.UtcNow;

            await UpdateOrderSeries();

            end = DateTime.UtcNow;
            _chartLoadTimes.F_UpdateOrderSeries = (end - start).TotalMilliseconds;

            start = DateTime.UtcNow;

            await SetChartDataFromHistory(algo);
            end = DateTime.UtcNow;

            _chartLoadTimes.G_SetChartDataFromHistory = (end - start).TotalMilliseconds;

            await SetupLimitSeries(algo);
            // Only ISessionAlgo instances get live algo events and a trade feed; other algos show
            // history only.
            if (_algo is ISessionAlgo ale)
            {
                // All-items buffer, so each algo event reaches AlgoEventAction.
                var algoEventSubscription = BufferManager.Instance.CreateAllItemsBuffer<AlgoEventArgs>(AlgoEventAction, $"AlgoChartGeneral_AlgoEvent|{algo.Guid}");

                _algoEventBufferId = ale.SubscribeToAlgoEvents(algoEventSubscription);
                _bob = await SubWay.Instance.GetBob(_algo.ExchangeName, _algo.Site, true);
                if (_bob != null)
                    _bob.SubscribeToSWTrades(SWSubscribeType.FullHistoryThenOngoing, _algo.SymbolSW, OnTrades);
            }

            // Turns series animation on after the bulk data is loaded.
            string jsToRunAfterInit = @"Highcharts.setOptions({plotOptions: {series: {animation: true}}});";
            await RunJavascript(jsToRunAfterInit);
            Initialized = true;
            end = DateTime.UtcNow;
            _chartLoadTimes.C_PrivateInitialize = (end - initializeStart).TotalMilliseconds;
        }
        catch (Exception ex)
        {
            Loggers.Instance.LoggerAsync.Error_UI(ex, "PrivateInitialize");
        }
    }

    /// <summary>
    /// Shows the limit series and its legend entry only when the parameters report a limit price,
    /// and hides both otherwise.
    /// </summary>
    private async Task SetupLimitSeries(IExecutionAlgo algo)
    {
        if (algo.ParamsBase.TryGetLimitPrice(out _))
        {
            string js = $"Highcharts.charts[0].series[{_seriesIndex_LimitPrice}].update({{showInLegend: true}});" + " " +
            $"Highcharts.charts[0].series[{_seriesIndex_LimitPrice}].setVisible(true);";

            await RunJavascript(js);
        }
        else
        {
            string js = $"Highcharts.charts[0].series[{_seriesIndex_LimitPrice}].update({{showInLegend: false}});" + " " +
            $"Highcharts.charts[0].series[{_seriesIndex_LimitPrice}].setVisible(false);";

            await RunJavascript(js);
        }
    }

    /// <summary>
    /// Rebuilds every history-based series from the algo's feedback snapshots, downsampled to the
    /// point budget, and sends all of them in one script. Also rebuilds the offline bands and
    /// resets the live point count.
    /// </summary>
    private async Task SetChartDataFromHistory(IExecutionAlgo algo)
    {
        DateTime start = DateTime.UtcNow; //To test timing

        List<List<object>> marketTWAPList = new List<List<object>>();
        List<List<object>> marketVWAPList = new List<List<object>>();
        List<List<object>> arrivalPriceList = new List<List<object>>();
        List<List<object>> averagePriceList = new List<List<object>>();
        List<List<object>> sweepPriceList = new List<List<object>>();
        List<List<object>> priceToSweepRemainderList = new List<List<object>>();
        Dictionary<DateTime, decimal> tradePriceList = new Dictionary<DateTime, decimal>();
        List<string> jsList = new List<string>();
        List<List<object>> limitList = new List<List<object>>();


        // The return value is ignored here; limit points are added per snapshot only when
        // limitPrice has a value.
        algo.ParamsBase.TryGetLimitPrice(out decimal? limitPrice);


        if (algo is ISessionAlgo sa)
        {
            // Trades from the first two minutes seed the price dictionary keyed by UTC time; a
            // snapshot LastPrice with the same time overwrites the trade price.
            foreach (var trade in sa.SWTradesInTheFirstTwoMinutesFromStartTime)
            {
                tradePriceList[trade.DateTimeUTC] = trade.Price;
            }
        }

        bool includeOfflinePlots = true;

        // When every snapshot reports Unknown, no offline bands are drawn at all. With no
        // snapshots Count is zero and bands stay enabled, though none are made.
        var onlineStatuses = algo.FeedbackSnapshotBases.Select(x => x.FeedbackBase.OnlineStatus).Distinct();
        if (onlineStatuses.Count() == 1 && onlineStatuses.First() == OnlineStatus.Unknown)
            includeOfflinePlots = false;

        decimal historyTargetPointsCount = (algo is IHistoricAlgo ? _maxAlgoFeedbackSnapshotsToPlot : Math.Round(_maxAlgoFeedbackSnapshotsToPlot / 1.5m));
        // The ratio is rounded up to a whole step. Example: 2000 snapshots of a historic algo give
        // 2000 / 800 = 2.5, so 3, and every third snapshot (0, 3, 6 and so on) is plotted, 667
        // points. With 100 snapshots, 0.125 rounds up to 1.
        decimal divisor = Math.Round((decimal)algo.FeedbackSnapshotBases.Count / historyTargetPointsCount, MidpointRounding.ToPositiveInfinity);
        // Covers zero snapshots, where the ratio is 0, so the modulo below never divides by zero.
        if (divisor < decimal.One)
            divisor = decimal.One;

        // Reset because this method also runs again from AddAlgoDataPoint; without it bands and
        // counts would pile up on every replot.
        _algoFeedbackSnapshotsCurrentlyPlotted = 0;
        _unstableBands.Clear();
        _lastStateOnline = true;
        var counter = 0;
        foreach (var feedback in algo.FeedbackSnapshotBases)
        {
            // The counter starts at 0, so the first snapshot is always plotted.
            if (counter++ % divisor != decimal.Zero)
                continue;

            _algoFeedbackSnapshotsCurrentlyPlotted++;

            // The x-value is the milliseconds of local wall-clock time counted from the Unix
            // epoch, so the chart shows local times. Every series uses this same conversion so
            // their points line up.
            var timeStamp = feedback.SnapshotDateTimeUTC.ToLocalTime().Subtract(DateTime.UnixEpoch);
            var seconds = timeStamp.TotalMilliseconds;

            // A band opens at the first non-online snapshot, each later non-online snapshot moves
            // its end, and the first online snapshot closes it only if no end was set. Example:
            // offline at t1 and t2, online at t3 gives a band t1 to t2; offline only at t1, then
            // online at t3, gives t1 to t3.
            if (includeOfflinePlots && feedback.FeedbackBase.OnlineStatus != OnlineStatus.Online)
            {
                if (_lastStateOnline)
                {
                    _unstableBands.Add(new PlotBands()
                    {
                        from = seconds,
                    });

                    _lastStateOnline = false;
                }
                else
                {
                    _unstableBands.Last().to = seconds;
                }
            }
            else
            {
                if (_unstableBands.Count > 0 && _unstableBands.Last().to == null)
                {
                    _unstableBands.Last().to = seconds;
                }
                _lastStateOnline = true;
            }


            // Each series gets a point only where its value is present, so series may have gaps
            // and different lengths.
            if (feedback.FeedbackBase.MarketTWAP != null)
                marketTWAPList.Add(new List<object> { seconds, feedback.FeedbackBase.MarketTWAP });

            if (feedback.FeedbackBase.MarketVWAP != null)
                marketVWAPList.Add(new List<object> { seconds, feedback.FeedbackBase.MarketVWAP });

            if (feedback.FeedbackBase.ArrivalPrice != null)
                arrivalPriceList.Add(new List<object> { seconds, feedback.FeedbackBase.ArrivalPrice });

            if (feedback.FeedbackBase.AverageExecutionPrice != null)
                averagePriceList.Add(new List<object> { seconds, feedback.FeedbackBase.AverageExecutionPrice });

            if (feedback.FeedbackBase.SweepPriceAtAlgoStart != null)
                sweepPriceList.Add(new List<object> { seconds, feedback.FeedbackBase.SweepPriceAtAlgoStart });

            if (feedback.FeedbackBase.PriceToSweepRemainder != null)
                priceToSweepRemainderList.Add(new List<object> { seconds, feedback.FeedbackBase.PriceToSweepRemainder });

            if (feedback.FeedbackBase.LastPrice != null)
                tradePriceList[feedback.SnapshotDateTimeUTC] = feedback.FeedbackBase.LastPrice.Value;

            if (limitPrice.HasValue)
                limitList.Add(new List<object> { seconds, limitPrice.Value });


        }

        // Replaces all x-axis plot bands with the rebuilt list.
        jsList.Add($"Highcharts.charts[0].xAxis[0].update({{plotBands: {JsonConvert.SerializeObject(_unstableBands)}}});");

        if (tradePriceList.Count > 0)
        {
            var plotList = new List<List<object>>();
            decimal? last = null;

            // After sorting by time, a point is kept only when the price differs from the previous
            // one, so prices 10, 10, 11, 10 become 10, 11, 10.
            foreach (var point in tradePriceList.OrderBy(x => x.Key))
            {
                if (last != point.Value)
                {
                    var seconds = point.Key.ToLocalTime().Subtract(DateTime.UnixEpoch).TotalMilliseconds;
                    last = point.Value;
                    plotList.Add(new List<object> { seconds, last });
                }
            }

            var priceSetStatement = $"Highcharts.charts[0].series[{_seriesIndex_Price}].setData({JsonConvert.SerializeObject(plotList)});";

            jsList.Add(priceSetStatement);
        }

        // Historic algos drop Orders from the legend, and also Price when no trade prices were
        // found.
        if (algo is IHistoricAlgo)
        {
            var setOrdersToNotInLegend = $"Highcharts.charts[0].series[{_seriesIndex_Orders}].update({{showInLegend: false}});";
            jsList.Add(setOrdersToNotInLegend);

            //When it's a historic algo, no point in giving enable option for this
            if (tradePriceList.Count == 0)
            {
                var setPriceSeriesToNotInLegend = $"Highcharts.charts[0].series[{_seriesIndex_Price}].update({{showInLegend: false}});";
                jsList.Add(setPriceSeriesToNotInLegend);
            }
        }

        // An empty list still goes through setData, which leaves that series empty.
        string setSeriesData_Market_TWAP = $"Highcharts.charts[0].series[{_seriesIndex_MarketTWAP}].setData({JsonConvert.SerializeObject(marketTWAPList)});";
        string setSeriesData_Market_VWAP = $"Highcharts.charts[0].series[{_seriesIndex_MarketVWAP}].setData({JsonConvert.SerializeObject(marketVWAPList)});";
        string setSeriesData_ArrivalPrice = $"Highcharts.charts[0].series[{_seriesIndex_ArrivalPrice}].setData({JsonConvert.SerializeObject(arrivalPriceList)});";
        string setSeriesData_AveragePrice = $"Highcharts.charts[0].series[{_seriesIndex_AveragePrice}].setData({JsonConvert.SerializeObject(averagePriceList)});";
        string setSeriesData_SweepPrice = $"Highcharts.charts[0].series[{_seriesIndex_SweepPrice}].setData({JsonConvert.SerializeObject(sweepPriceList)});";
        string setSeriesData_PriceToSweepRemainder = $"Highcharts.charts[0].series[{_seriesIndex_PriceToSweepRemainder}].setData({JsonConvert.SerializeObject(priceToSweepRemainderList)});";
        string setSeriesData_LimitPrice = $"Highcharts.charts[0].series[{_seriesIndex_LimitPrice}].setData({JsonConvert.SerializeObject(limitList)});";

        jsList.Add(setSeriesData_Market_TWAP);
        jsList.Add(setSeriesData_Market_VWAP);
        jsList.Add(setSeriesData_ArrivalPrice);
        jsList.Add(setSeriesData_AveragePrice);
        jsList.Add(setSeriesData_SweepPrice);
        jsList.Add(setSeriesData_PriceToSweepRemainder);
        jsList.Add(setSeriesData_LimitPrice);

        // One combined script means one WebView call for the whole history.
        string js = string.Join(' ', jsList.ToArray());

        var end = DateTime.UtcNow;
        // Both timings count from the same start, so I_HistoryCallingJS includes
        // H_History_Prepping.
        _chartLoadTimes.H_History_Prepping = (end - start).TotalMilliseconds;
        await RunJavascript(js);

        end = DateTime.UtcNow;
        _chartLoadTimes.I_HistoryCallingJS = (end - start).TotalMilliseconds;
    }

    /// <summary>
    /// Polls the page's isLoaded() every 20 ms for up to 15 seconds. ExecuteScriptAsync returns
    /// JSON, so a JavaScript true arrives as the text "true"; the "" or "Disposed" that
    /// RunJavascript returns on failure keeps the loop going. No exception is thrown once the
    /// control is disposed.
    /// </summary>
    private async Task WaitForLoad()
    {
        int timeoutSeconds = 15;
        var timeoutEndTime = DateTime.UtcNow.AddSeconds(timeoutSeconds);
        string result = "";
        while (timeoutEndTime > DateTime.UtcNow && result != "true")
        {
            result = await RunJavascript("isLoaded()");
            await Task.Delay(20);
        }

        if (result != "true" && !this.IsDisposed)
        {
            throw new TimeoutException($"Time out waiting for algo chart to load");
        }
    }

    /// <summary>
    /// Handles events from the session algo's buffer while ShouldProcessEvent allows it; errors are
    /// logged.
    /// </summary>
    private async Task AlgoEventAction(AlgoEventArgs e)
    {
        try
        {
            if (!ShouldProcessEvent())
                return;

            if (e.AlgoEvent == AlgoEventType.StartOrder && _algo.State == AlgorithmState.Working)
            {
                if (_algo is SmartTWAP twap)
                {
                    if (_algo.StartedUTC != null)
                        await SetXAxisRange(_algo.StartedUTC?.ToLocalTime(), _algo.StartedUTC?.ToLocalTime().AddSeconds(twap.Params.TotalTimeSpanInSeconds));
                }
            }

            // Extras_UI appends the newest snapshot to every series and updates the offline bands.
            // Last() throws on an empty snapshot list, which ends up in the log.
            if (e.AlgoEvent == AlgoEventType.Extras_UI)
            {
                await AddAlgoDataPoint(_algo.FeedbackSnapshotBases.Last(), _algo.ParamsBase);
                await UpdateOnlineBands(_algo.FeedbackSnapshotBases.Last());

            }

            // Non-session algos, and session algos that have completed, are unsubscribed through
            // Cleanup.
            if (_algo is not ISessionAlgo sessionAlgo)
            {
                Cleanup();
            }
            else if (sessionAlgo.Completed)
            {
                Cleanup();
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "AlgoEventAction");
        }
    }

    /// <summary>
    /// True when an algo is set and it is either Working or a session algo that has not completed.
    /// </summary>
    private bool ShouldProcessEvent()
    {
        if (_algo == null)
            return false;

        if (_algo.State == AlgorithmState.Working)
            return true;

        if (_algo is ISessionAlgo ss)
        {
            if (!ss.Completed)
                return true;
        }

        return false;
    }


    /// <summary>
    /// Resets series opacity to 1 so an earlier highlight is undone.
    /// </summary>
    public async Task ClearHighlighting()
    {
        string js = @"
Highcharts.charts[0].series.forEach(series => {
            if (series.index !== this.index) {
              series.update({
                opacity: 1
              })
            }
          });";
        await RunJavascript(js);
    }
    /// <summary>
    /// Each highlight clears first, so only the chosen series keeps full opacity and the rest drop
    /// to 0.2.
    /// </summary>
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
    public async Task HighlighSeries_Price()
    {
        await ClearHighlighting();
        await HighlightSeries(_seriesIndex_Price);
    }


    /// <summary>
    /// Dims every series except the one at seriesIndex to opacity 0.2.
    /// </summary>
    private async Task HighlightSeries(int seriesIndex)
    {
        string js = $@"Highcharts.charts[0].series.forEach(series => {{
            if (series.index !== {seriesIndex}) {{
              series.update({{
                opacity: 0.2
              }})
            }}
          }});";
        await RunJavascript(js);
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
    public async Task ToggleSeriesEnabled_Price()
    {
        await ToggleSeriesEnabled(_seriesIndex_Price);
    }


    /// <summary>
    /// Flips visibility of the series whose index matches, leaving the others untouched.
    /// </summary>
    private async Task ToggleSeriesEnabled(int seriesIndex)
    {
        string js = $@"Highcharts.charts[0].series.forEach(series => {{
            if (series.index === {seriesIndex}) {{
              series.setVisible(!series.visible);
            }}
          }});";
        await RunJavascript(js);
    }

    /// <summary>
    /// Each theme setter first waits for the page, so it throws TimeoutException if the page is not
    /// ready within 15 seconds, unlike RunJavascript, which only logs. The colour text comes from
    /// HexCode.
    /// </summary>
    public async Task ThemeSetBackColour(Color color)
    {
        await WaitForLoad();
        var js = "Highcharts.charts[0].update({chart: {backgroundColor: '" + color.HexCode() + "'}});";
        await RunJavascript(js);
    }

    public async Task ThemeSetOrdersColour(Color color)
    {
        await WaitForLoad();
        var js = $"Highcharts.charts[0].series[{_seriesIndex_Orders}].update({{color: '{color.HexCode()}'}});";
        await RunJavascript(js);
    }

    public async Task ThemeSetFillsColour(Color color)
    {
        await WaitForLoad();
        var js = $"Highcharts.charts[0].series[{_seriesIndex_Fills}].update({{color: '{color.HexCode()}'}});";
        await RunJavascript(js);
    }

    public async Task ThemeSetMarketVWAPColour(Color color)
    {
        await WaitForLoad();
        var js = $"Highcharts.charts[0].series[{_seriesIndex_MarketVWAP}].update({{color: '{color.HexCode()}'}});";
        await RunJavascript(js);
    }

    public async Task ThemeSetAveragePriceColour(Color color)
    {
        await WaitForLoad();
        var js = $"Highcharts.charts[0].series[{_seriesIndex_AveragePrice}].update({{color: '{color.HexCode()}'}});";
        await RunJavascript(js);
    }

    public async Task ThemeSetMarketTWAPColour(Color color)
    {
        await WaitForLoad();
        var js = $"Highcharts.charts[0].series[{_seriesIndex_MarketTWAP}].update({{color: '{color.HexCode()}'}});";
        await RunJavascript(js);
    }

    public async Task ThemeSetArrivalPriceColour(Color color)
    {
        await WaitForLoad();
        var js = $"Highcharts.charts[0].series[{_seriesIndex_ArrivalPrice}].update({{color: '{color.HexCode()}'}});";
        await RunJavascript(js);
    }

    public async Task ThemeSetSweepPriceColour(Color color)
    {
        await WaitForLoad();
        var js = $"Highcharts.charts[0].series[{_seriesIndex_SweepPrice}].update({{color: '{color.HexCode()}'}});";
        await RunJavascript(js);
    }
    public async Task ThemeSetSweepRemainingPriceColour(Color color)
    {
        await WaitForLoad();
        var js = $"Highcharts.charts[0].series[{_seriesIndex_PriceToSweepRemainder}].update({{color: '{color.HexCode()}'}});";
        await RunJavascript(js);
    }

    /// <summary>
    /// Price colour is applied to both the line and its data label background, in two separate
    /// scripts.
    /// </summary>
    public async Task ThemeSetPriceColour(Color color)
    {
        await WaitForLoad();
        var js = $"Highcharts.charts[0].series[{_seriesIndex_Price}].update({{color: '{color.HexCode()}'}});";
        await RunJavascript(js);

        js = $"Highcharts.charts[0].series[{_seriesIndex_Price}].update({{dataLabels: {{backgroundColor: '{color.HexCode()}'}}}});";
        await RunJavascript(js);
    }

    /// <summary>
    /// Sets grid line, axis line and tick colours of both axes to the same colour.
    /// </summary>
    public async Task SetChartAxisColour(Color color)
    {
        await WaitForLoad();
        var js = $@"Highcharts.charts[0].update({{yAxis: {{gridLineColor: '{color.HexCode()}'}}}});
            Highcharts.charts[0].update({{xAxis: {{gridLineColor: '{color.HexCode()}'}}}});
            Highcharts.charts[0].update({{yAxis: {{lineColor: '{color.HexCode()}'}}}});
            Highcharts.charts[0].update({{xAxis: {{lineColor: '{color.HexCode()}'}}}});
            Highcharts.charts[0].update({{yAxis: {{tickColor: '{color.HexCode()}'}}}});
            Highcharts.charts[0].update({{xAxis: {{tickColor: '{color.HexCode()}'}}}});
";
        await RunJavascript(js);
    }


    /// <summary>
    /// Sets the colour of legend items and of both axes' labels.
    /// </summary>
    public async Task SetChartGeneralTextColour(Color color)
    {
        await WaitForLoad();
        var js = $@"Highcharts.charts[0].update({{legend: {{itemStyle: {{color: '{color.HexCode()}'}}}}}});
            Highcharts.charts[0].update({{yAxis: {{labels: {{style: {{color: '{color.HexCode()}'}}}}}}}});
            Highcharts.charts[0].update({{xAxis: {{labels: {{style: {{color: '{color.HexCode()}'}}}}}}}});
";
        await RunJavascript(js);
    }

    /// <summary>
    /// Enqueues only a marker; the orders buffer does the refresh. Errors are caught here because
    /// an async void handler has no Task to carry them.
    /// </summary>
    private async void Instance_DisplayListUpdated(object? sender, EventArgs e)
    {
        try
        {
            await _ordersBuffer.Enqueue(EmptyBufferType.Empty);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "Instance_DisplayListUpdated");
        }
    }

    /// <summary>
    /// Rebuilds the Orders series as an array literal. Historic algos take active orders from the
    /// DOM_Orders display list whose Id is in the algo's exchange order ids; session algos take
    /// GetActiveOrders; any other algo sends an empty array. Two orders give "[[t1,p1],[t2,p2],]",
    /// and JavaScript accepts the trailing comma in an array.
    /// </summary>
    private async Task UpdateOrderSeries()
    {
        try
        {
            string s = "";
            var exchangeOrderIds = _algo.ExchangeOrderIds;
            if (_algo is IHistoricAlgo)
            {
                foreach (var order in DOM_Orders.Instance.GetDisplayList().Where(x => x.IsActive() && exchangeOrderIds.Contains(x.Id)))
                {
                    var timeStamp = order.ExchangeOrPOCOCreationTimeUTC.ToLocalTime().Subtract(DateTime.UnixEpoch).TotalMilliseconds;
                    s += $"[{timeStamp},{order.Price}],";
                }

            }
            else if (_algo is ISessionAlgo sessionAlgo)
            {
                foreach (var order in sessionAlgo.GetActiveOrders())
                {
                    var timeStamp = order.ExchangeOrPOCOCreationTimeUTC.ToLocalTime().Subtract(DateTime.UnixEpoch).TotalMilliseconds;
                    s += $"[{timeStamp},{order.Price}],";
                }
            }



            string js = "[" + s + "]";

            var orderSetData = $"Highcharts.charts[0].series[{_seriesIndex_Orders}].setData({js});";
            await RunJavascript(orderSetData);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "UpdateOrderSeries");
        }
    }

    private async void Instance_OnFillNotifications(object? sender, FillNotificationsEventArgs e)
    {
    }

    /// <summary>
    /// Sets the x-axis minimum, maximum or both from whichever dates are given, using the same
    /// local-time milliseconds as the data points; both null does nothing.
    /// </summary>
    private async Task SetXAxisRange(DateTime? startDate, DateTime? endDate)
    {
        if (startDate == null && endDate == null)
            return;

        if (startDate != null && endDate != null)
        {
            double totalMillisecondsMin = startDate.Value.Subtract(DateTime.UnixEpoch).TotalMilliseconds;
            double totalMillisecondsMax = endDate.Value.Subtract(DateTime.UnixEpoch).TotalMilliseconds;

            var js = $"Highcharts.charts[0].update({{xAxis: {{min: {totalMillisecondsMin}, max: {totalMillisecondsMax}}}}});";
            await RunJavascript(js);
        }
        else if (startDate != null && endDate == null)
        {
            double totalMillisecondsMin = startDate.Value.Subtract(DateTime.UnixEpoch).TotalMilliseconds;

            var js = $"Highcharts.charts[0].update({{xAxis: {{min: {totalMillisecondsMin}}}}});";
            await RunJavascript(js);
        }
        else if (startDate == null && endDate != null)
        {
            double totalMillisecondsMax = endDate.Value.Subtract(DateTime.UnixEpoch).TotalMilliseconds;

            var js = $"Highcharts.charts[0].update({{xAxis: {{max: {totalMillisecondsMax}}}}});";
            await RunJavascript(js);
        }
    }

    /// <summary>
    /// Trade callback from the feed; it only enqueues, and TradesBufferMethod does the work.
    /// </summary>
    private async Task OnTrades(SWTrade trade)
    {
        await _tradesBuffer.Enqueue(trade);
    }

    private async Task TradesBufferMethod(SWTrade trade)
    {
        if (!ShouldProcessEvent())
            return;

        // A lifted comparison with a null StartedUTC is false, so no trade is plotted before the
        // algo has started. Trades at or before the last plotted time are skipped as well.
        if (trade.DateTimeUTC > _lastPricePointTimeStamp && trade.DateTimeUTC > _algo.StartedUTC)
        {
            _lastPricePointTimeStamp = trade.DateTimeUTC;
            await AddPricePoint(trade.Price, trade.DateTimeUTC);
        }

        if (_algo.StartedUTC != null)
        {
            // Re-subscribes with Ongoing on every trade that arrives more than a minute after the
            // algo start.
            if (_algo.StartedUTC!.Value.AddMinutes(_minutesToPlotTrades) < trade.DateTimeUTC)
            {
                if (_bob != null && _algo != null)
                {
                    await _bob.SubscribeToSWTrades(SWSubscribeType.Ongoing, _algo.SymbolSW, OnTrades);
                }
            }
        }
    }

    private async Task AddPricePoint(decimal price, DateTime timeUtc)
    {
        try
        {
            var timeStamp = timeUtc.ToLocalTime().Subtract(DateTime.UnixEpoch);
            var seconds = timeStamp.TotalMilliseconds;
            // FormattableString.Invariant keeps '.' as the decimal separator whatever the current
            // culture.
            string js = FormattableString.Invariant($"Highcharts.charts[0].series[{_seriesIndex_Price}].addPoint([{seconds},{price}]);");
            await RunJavascript(js);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "AddPricePoint");
        }
    }

    /// <summary>
    /// Appends one snapshot to the history-based series. When the running count passes 800, the
    /// whole history is replotted and downsampled first, which resets the count to the number of
    /// points replotted, and then the new point is still appended.
    /// </summary>
    public async Task AddAlgoDataPoint(FeedbackSnapshotBase newDataPoint, ExecutionAlgoParameters paramsBase)
    {
        try
        {
            _algoFeedbackSnapshotsCurrentlyPlotted++;
            if (_algoFeedbackSnapshotsCurrentlyPlotted > _maxAlgoFeedbackSnapshotsToPlot)
                await SetChartDataFromHistory(_algo);

            List<string> jsList = new List<string>();

            var timeStamp = newDataPoint.SnapshotDateTimeUTC.ToLocalTime().Subtract(DateTime.UnixEpoch);
            var seconds = timeStamp.TotalMilliseconds;

            if (newDataPoint.FeedbackBase.MarketTWAP != null)
                jsList.Add($"Highcharts.charts[0].series[{_seriesIndex_MarketTWAP}].addPoint([{seconds},{newDataPoint.FeedbackBase.MarketTWAP}]);");
            if (newDataPoint.FeedbackBase.MarketVWAP != null)
                jsList.Add($"Highcharts.charts[0].series[{_seriesIndex_MarketVWAP}].addPoint([{seconds},{newDataPoint.FeedbackBase.MarketVWAP}]);");
            if (newDataPoint.FeedbackBase.ArrivalPrice != null)
                jsList.Add($"Highcharts.charts[0].series[{_seriesIndex_ArrivalPrice}].addPoint([{seconds},{newDataPoint.FeedbackBase.ArrivalPrice}]);");
            if (newDataPoint.FeedbackBase.AverageExecutionPrice != null)
                jsList.Add($"Highcharts.charts[0].series[{_seriesIndex_AveragePrice}].addPoint([{seconds},{newDataPoint.FeedbackBase.AverageExecutionPrice}]);");
            if (newDataPoint.FeedbackBase.SweepPriceAtAlgoStart != null)
                jsList.Add($"Highcharts.charts[0].series[{_seriesIndex_SweepPrice}].addPoint([{seconds},{newDataPoint.FeedbackBase.SweepPriceAtAlgoStart}]);");
            if (newDataPoint.FeedbackBase.PriceToSweepRemainder != null)
                jsList.Add($"Highcharts.charts[0].series[{_seriesIndex_PriceToSweepRemainder}].addPoint([{seconds},{newDataPoint.FeedbackBase.PriceToSweepRemainder}]);");

            // A limit point is added only when the parameters report a limit and it has a value.
            if (paramsBase.TryGetLimitPrice(out decimal? limitPrice) && limitPrice.HasValue)
            {
                jsList.Add($"Highcharts.charts[0].series[{_seriesIndex_LimitPrice}].addPoint([{seconds},{limitPrice.Value}]);");
            }

            // Shares _lastPricePointTimeStamp with the trade feed, so a LastPrice at or before the
            // newest plotted trade is skipped.
            if (newDataPoint.FeedbackBase.LastPrice.HasValue)
            {
                if (newDataPoint.SnapshotDateTimeUTC > _lastPricePointTimeStamp)
                {
                    _lastPricePointTimeStamp = newDataPoint.SnapshotDateTimeUTC;
                    await AddPricePoint(newDataPoint.FeedbackBase.LastPrice.Value, newDataPoint.SnapshotDateTimeUTC);
                }
            }

            // All additions go in one script; with no values present an empty script is run.
            string js = string.Join(' ', jsList.ToArray());
            await RunJavascript(js);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "AddAlgoDataPoint");
        }
    }

    /// <summary>
    /// Live version of the band logic in SetChartDataFromHistory, but without the all-Unknown
    /// check. Opening a band alone does not redraw; the chart is updated only when a band's end
    /// changes. Example: offline at t1 opens a band with no redraw, offline at t2 sets its end and
    /// redraws, online at t3 leaves the band as it is.
    /// </summary>
    private async Task UpdateOnlineBands(FeedbackSnapshotBase feedbackSnapshotBase)
    {
        try
        {
            bool redraw = false;

            var timeStamp = feedbackSnapshotBase.SnapshotDateTimeUTC.ToLocalTime().Subtract(DateTime.UnixEpoch);
            var seconds = timeStamp.TotalMilliseconds;

            if (feedbackSnapshotBase.FeedbackBase.OnlineStatus != OnlineStatus.Online)
            {
                if (_lastStateOnline)
                {
                    _unstableBands.Add(new PlotBands()
                    {
                        from = seconds,
                    });

                    _lastStateOnline = false;
                }
                else
                {
                    redraw = true;
                    _unstableBands.Last().to = seconds;
                }
            }
            else
            {
                if (_unstableBands.Count > 0 && _unstableBands.Last().to == null)
                {
                    redraw = true;
                    _unstableBands.Last().to = seconds;
                }
                _lastStateOnline = true;
            }

            if (redraw)
            {
                string statement = "Highcharts.charts[0].xAxis[0].update({plotBands: " + JsonConvert.SerializeObject(_unstableBands) + "});";
                await RunJavascript(statement);
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "UpdateOnlineBands");
        }
    }

    /// <summary>
    /// Runs a script under the semaphore and returns its JSON result. It returns "" when the
    /// WebView is disposed or the script fails, after logging the failure, and "Disposed" when an
    /// ObjectDisposedException escapes. Calls from other threads are started on the UI thread
    /// through Invoke, and the returned task is awaited.
    /// </summary>
    private async Task<string> RunJavascript(string JS)
    {
        try
        {
            await _webViewSemaphore.WaitAsync();
            try
            {
                if (webView21.IsDisposed || webView21.Disposing)
                    return "";

                string result = "";
                Func<Task> runScript = async () =>
                {
                    try
                    {
                        DateTime start = DateTime.UtcNow;

                        await webView21.EnsureCoreWebView2Async();
                        result = await webView21.ExecuteScriptAsync(JS);
                        DateTime end = DateTime.UtcNow;
                        // Adds up the time spent in every script run since the last Initialize.
                        _chartLoadTimes.Z_TotalTimeRunningJS += (end - start).TotalMilliseconds;
                    }
                    catch (Exception ex)
                    {
                        Loggers.Instance?.LoggerSync?.Error_UI(ex, "RunJavascript");
                        result = "";
                    }
                };
                if (InvokeRequired)
                    await Invoke(runScript);
                else
                    await runScript();

                return result;
            }
            finally
            {
                _webViewSemaphore.Release();
            }
        }
        catch (ObjectDisposedException)
        {

        }
        return "Disposed";
    }

    /// <summary>
    /// Stops the algo subscriptions, the order-list event and both buffers before the designer
    /// components and the base control are disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        this.Cleanup();
        DOM_Orders.Instance.DisplayListUpdated -= Instance_DisplayListUpdated;
        BufferManager.Instance.DisposeOfBuffer(_tradesBuffer);
        BufferManager.Instance.DisposeOfBuffer(_ordersBuffer);
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Unsubscribes from the current algo's events and stops its trade feed. Errors
    /// are logged, so disposal and re-initialization continue.
    /// </summary>
    private void Cleanup()
    {
        try
        {
            // Cleared first so callers see the chart as uninitialized even if an unsubscribe below
            // throws.
            Initialized = false;
            if (_algo != null)
            {
                if (_algo is ISessionAlgo sessionAlgo)
                {
                    if (_algoEventBufferId != null)
                        sessionAlgo.UnSubscribeFromAlgoEvents(_algoEventBufferId.Value);
                }
            }

            // Stops the trade feed for the current symbol by sending UnSubscribe with the same
            // callback. _algo and _bob are left set; Initialize clears _algo right after calling
            // this.
            if (_bob != null && _algo != null)
                _bob.SubscribeToSWTrades(SWSubscribeType.UnSubscribe, _algo.SymbolSW, OnTrades);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, "Cleanup");
        }
    }

    /// <summary>
    /// Designer layout: a WebView2 filling the control, with Load wired to GeneralAlgoChart_Load.
    /// </summary>
    private void InitializeComponent()
    {
        webView21 = new WebView2();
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
        ((System.ComponentModel.ISupportInitialize)webView21).EndInit();
        ResumeLayout(false);
    }
}
