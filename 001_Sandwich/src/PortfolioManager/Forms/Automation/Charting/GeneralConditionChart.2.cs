/*
 * Hosts a WebView2 page with a Highcharts chart that plots, for each condition of an automation,
 * its distance to being met over time, plus vertical markers for when actions fired and when the
 * automation was revised. Initialize hands a worker to a buffer whose callback,
 * CleanupAndInitialize, unsubscribes from the previous worker, reloads and empties the chart, then
 * replays the worker's stored snapshots and history before subscribing to live action and snapshot
 * events. Every chart change is a JavaScript string sent through RunJavascript, which runs one
 * script at a time on the UI thread. Series 0 and 1 are kept for fired actions and revisions, and
 * each condition gets the next index from 2 up, tracked in _seriesIndices, which must stay in step
 * with the chart's own series order.
 */
using log4net.Repository.Hierarchy;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.Tables;
using Sandwich.Shared.Tables;
using Sandwich.Shared.Trading;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using Sandwich.Trading;
using Sandwich.Utilities;
using MITEVEX.Engine.Automations;
using MITEVEX.Engine.Automations.Actions;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Utilities;
using System.Collections.Concurrent;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Sandwich.PortfolioManager.Forms.Automation.Charting;

public class GeneralConditionChart : UserControl
{
    //A buffer name must be unique, the first item or set before a buffer is created is what creates the name
    //So, when creating buffer, ensure only the workflow name is used.  Don't include the Id or anything that increments
    private const string _startingAutomationActionstBufferName = "GeneralConditionChart|StartingAutomationActionst";
    private const string _automationSnapshotAddedBufferName = "GeneralConditionChart|AutomationSnapshotAdded";
    /// <summary>
    /// Manifest resource name of the embedded chart page; the stream lookup in the Load handler
    /// must match this exact name.
    /// </summary>
    private const string _htmlFileName = "Sandwich.PortfolioManager.Forms.Automation.Charting.GeneralConditionChart.html";
    /// <summary>
    /// Highcharts series positions held by the page: 0 carries fired-action points and 1 carries
    /// revision points. ClearChart keeps only these two, and AddSeriesIfNotExists numbers
    /// conditions from 2.
    /// </summary>
    private const int _actionsFiredSeriesIndex = 0;
    private const int _automationRevisionsIndex = 1;
    /// <summary>
    /// Once a condition's plotted count passes this, the snapshot handler resamples every series
    /// from history instead of appending without limit.
    /// </summary>
    private const int _maxDataPointsPerSeries = 800;

    private Guid? _startingAutomationActionstBufferGuid = null;
    private Guid? _automationSnapshotAddedBufferGuid = null;
    /// <summary>
    /// Lowest and highest y values seen. Both start at zero and are written only by
    /// UpdateMinMaxValue, so the y-axis range it sets always includes zero.
    /// </summary>
    private decimal _minValue;
    private decimal _maxValue;
    /// <summary>
    /// Points currently plotted per series index, used to decide when to resample; reset to the
    /// sampled count on each history load.
    /// </summary>
    private ConcurrentDictionary<int, int> _seriesDataPointCount = new ConcurrentDictionary<int, int>();

    private Color _actionsFiredPlotLineColour = Color.FromArgb(71, 221, 115);
    private Color _revisionChangedPlotLineColour = ThemeColors.WarningOrange;



    /// <summary>
    /// Set for the whole of CleanupAndInitialize so the live event handlers drop events while the
    /// chart is being wiped and rebuilt.
    /// </summary>
    private bool isInitializing = false;
    private AutomationWorker? _automationWorker;
    /// <summary>
    /// Maps each condition worker to its Highcharts series index; cleared in Cleanup so numbering
    /// restarts at 2 to match ClearChart removing all condition series.
    /// </summary>
    private Dictionary<IConditionWorker, int> _seriesIndices = new();
    /// <summary>
    /// Serialises index allocation in AddSeriesIfNotExists so two concurrent events for new
    /// conditions can't take the same index.
    /// </summary>
    private SemaphoreSlim _seriesIndicesAddSemaphore = new SemaphoreSlim(1);
    /// <summary>
    /// Held by RunJavascript around each script, so scripts reach the WebView one at a time.
    /// </summary>
    private SemaphoreSlim _webViewSemaphore = new SemaphoreSlim(1);
    private SWBuffer<AutomationWorker> _buffer;
    private DateTime _lastPricePointTimeStamp = DateTime.MinValue;
    private ucBusy? _busyControl;
    /// <summary>
    /// Becomes true only after PrivateInitialize has loaded history and subscribed, and false again
    /// in Cleanup.
    /// </summary>
    public bool Initialized = false;
    private System.ComponentModel.IContainer components = null;
    private Microsoft.Web.WebView2.WinForms.WebView2 webView21;
    public GeneralConditionChart()
    {
        InitializeComponent();
        // Initialize goes through this buffer; its callback CleanupAndInitialize does the actual
        // work, under the name given here until PrivateInitialize appends the automation name.
        _buffer = BufferManager.Instance.CreateLastItemBuffer<AutomationWorker>(CleanupAndInitialize, 150, "AutomationChartInitialize");
        // Set after InitializeComponent, replacing the white background the designer code gives
        // the WebView.
        webView21.DefaultBackgroundColor = Color.Transparent;
    }

    /// <summary>
    /// Runs once when the control loads: reads the embedded HTML, blanks any sample data, starts
    /// WebView2 and shows the page before ClearChart empties it. Exceptions are logged rather than
    /// thrown, since an async void handler has no caller to receive them.
    /// </summary>
    private async void GeneralConditionChart_Load(object sender, EventArgs e)
    {
        try
        {
            string html = "";
            using (Stream? stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(_htmlFileName))
            using (StreamReader reader = new StreamReader(stream))
            {
                html = reader.ReadToEnd();
            }
            // Trim the html file and remove any datapoints that might have been set in the development environment
            html = Regex.Replace(html, @"data:\s*\[.*", "data: [],", RegexOptions.Multiline);

            await webView21.EnsureCoreWebView2Async(null);
            // Turns off the browser's own keyboard shortcuts inside the chart page.
            webView21.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
            webView21.NavigateToString(html);
            await ClearChart();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex);
        }
    }

    /// <summary>
    /// Waits for the page, reloads it, then waits again because the reload restarts loading. It
    /// then removes every series except 0 and 1, empties those two and redraws. The Reload is
    /// marshalled to the UI thread when called from another thread.
    /// </summary>
    public async Task ClearChart()
    {
        await WaitForLoad();

        if (this.InvokeRequired)
        {
            this.Invoke(webView21.Reload);
        }
        else
        {
            webView21.Reload();
        }
        await WaitForLoad();

        await Task.Delay(50);

        // Series are collected first and removed afterward, because removing inside forEach would
        // shrink the array being walked and skip entries.
        string ClearJS = @$"var seriesToRemove = []; Highcharts.charts[0].xAxis[0].removePlotBand(); Highcharts.charts[0].series.forEach(series => {{if (series.index != {_actionsFiredSeriesIndex} && series.index != {_automationRevisionsIndex}) {{seriesToRemove.push(series)}}}}); seriesToRemove.forEach(x=>x.remove());Highcharts.charts[0].series[{_actionsFiredSeriesIndex}].setData();Highcharts.charts[0].series[{_automationRevisionsIndex}].setData();Highcharts.charts[0].redraw();";
        await RunJavascript(ClearJS);
    }

    /// <summary>
    /// Only enqueues the worker on the buffer created in the constructor, whose callback is
    /// CleanupAndInitialize.
    /// </summary>
    public async Task Initialize(AutomationWorker automationWorker)
    {
        await _buffer.Enqueue(automationWorker);
    }

    /// <summary>
    /// Order matters: detach from the old worker and clear the series map, then wipe the chart,
    /// then rebuild. The flag stays set throughout and is reset in finally even on failure, so
    /// stray live events are skipped.
    /// </summary>
    private async Task CleanupAndInitialize(AutomationWorker automationWorker)
    {
        try
        {

            isInitializing = true;
            Cleanup();
            await ClearChart();
            await PrivateInitialize(automationWorker);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex);
        }
        finally
        {
            isInitializing = false;
        }
    }

    private async Task PrivateInitialize(AutomationWorker automationWorker)
    {
        // A null worker leaves the chart cleared and Initialized false.
        if (automationWorker == null) { return; }
        try
        {
            if (this.InvokeRequired)
            {
                //The control was already created before the UI thread was assigned and this is on a different thread
                this.Invoke(() => _busyControl = new ucBusy(this, "", true));
            }
            else
            {
                _busyControl = new ucBusy(this, "", true);
            }
            await WaitForLoad();
            _automationWorker = automationWorker;
            _buffer.Name = "AutomationChartInitialize|" + _automationWorker.AutomationModel.Name;
            // History is drawn before subscribing, so the live handlers only ever append to a
            // chart that is already built.
            await SetChartDataFromHistory();
            var AutomationWorker_StartingAutomationActionsBuffer = BufferManager.Instance.CreateAllItemsBuffer<EmptyBufferType>(AutomationWorker_StartingAutomationActionsBufferAction, _startingAutomationActionstBufferName);
            // The returned ids are kept so Cleanup can unsubscribe these exact buffers from this
            // worker.
            _startingAutomationActionstBufferGuid = _automationWorker.SubscribeToStartingAutomationActions(AutomationWorker_StartingAutomationActionsBuffer);
            var ConditionWorker_SnapshotAddedBuffer = BufferManager.Instance.CreateAllItemsBuffer<SnapshotAddedEventArgs>(ConditionWorker_SnapshotAddedBufferAction, _automationSnapshotAddedBufferName);
            _automationSnapshotAddedBufferGuid = _automationWorker.SubscribeToAutomationSnapshotAdded(ConditionWorker_SnapshotAddedBuffer);
            // Re-asserts animation for live updates once the history is in place.
            string AllowChartAnimationJS = @$"Highcharts.setOptions({{plotOptions: {{series: {{animation: true}}}}}});";
            await RunJavascript(AllowChartAnimationJS);
            Initialized = true;
        }
        catch (Exception ex)
        {
            Loggers.Instance.LoggerAsync.Error_UI(ex);
        }
        finally
        {
            // The busy overlay is closed whether initialization succeeded or failed.
            _busyControl?.Close();
        }
    }

    /// <summary>
    /// Rebuilds all series from the worker's stored data in one script. Each condition gets its
    /// sampled snapshots, then series 0 and 1 get null-valued points at action and revision times,
    /// with a coloured x-axis plot line for each. The snapshot handler also calls this to resample
    /// when a series grows past the limit.
    /// </summary>
    private async Task SetChartDataFromHistory()
    {
        List<string> updates = new();
        //Disable chart animation - it's tooo slow
        updates.Add(@$"Highcharts.setOptions({{plotOptions: {{series: {{animation: false}}}}}});");

        //When an automation is loaded from settings, it doesn't load all of its logs since they can get huge.
        //If enough records were written for the graph, just start sampling the records so the number of data points stays limited
        foreach (var condition in _automationWorker.GetConditionWorkers())
        {
            var snapShotSeriesData = new List<List<object?>>();
            var seriesId = await AddSeriesIfNotExists(condition);
            // target is 8,000,000 / 15,000 = 533.33, rounded to 533 points per series.
            var target = Math.Round(8_000_000m / 15_000);
            // Rounding toward positive infinity keeps the sampled count at or below the target.
            // Example: 2,000 snapshots gives 2000 / 533 ≈ 3.75, so every = 4 and 500 points are
            // plotted; 100 snapshots gives about 0.19, which rounds up to 1.
            var every = Math.Round(condition.Snapshots.Count / target, MidpointRounding.ToPositiveInfinity);

            // Only an empty snapshot list gives 0 here, and it is raised to 1 so every stays a
            // valid step.
            if (every < 1)
            {
                every = 1;
            }

            _seriesDataPointCount[seriesId] = 0;

            int i = 0;
            foreach (var snapshot in condition.Snapshots)
            {
                // Keeps snapshots at positions 0, every, 2 × every and so on; with every = 4,
                // positions 0, 4, 8 and onward are plotted.
                if (i++ % every != 0) { continue; }
                _seriesDataPointCount[seriesId]++;
                var univTime = snapshot.SnapshotTimeStamp_UTC.ToLocalTime();
                // Local wall-clock time as milliseconds from the Unix epoch, the x format
                // Highcharts takes. This follows the local-time note above the actions handler.
                double timeStampJSTicksString = (univTime - DateTime.UnixEpoch).TotalMilliseconds;
                snapShotSeriesData.Add(new List<object?>() { timeStampJSTicksString, snapshot.DistanceToConditionMet });
            }
            updates.Add($"Highcharts.charts[0].series[{seriesId}].setData({JsonConvert.SerializeObject(snapShotSeriesData)});");
        }


        //Add all of the action run history
        //Add all of the action result to the actions fired series
        List<List<object?>> actionsFiredSeriesData = new();
        foreach (var runTime in _automationWorker.AutomationModel.ActionsExecutionTimes_Utc)
        {
            var univTime = runTime.Key.ToLocalTime();
            double timeStampJSTicksString = (univTime - DateTime.UnixEpoch).TotalMilliseconds;
            // A null y gives the series an entry at this time without drawing a value; the visible
            // marker is the plot line added next.
            actionsFiredSeriesData.Add(new List<object?>() { timeStampJSTicksString, null });
            updates.Add($"Highcharts.charts[0].xAxis[0].addPlotLine({{color: '{_actionsFiredPlotLineColour.HexCode()}', width: 2, value: {timeStampJSTicksString}}});");
        }
        updates.Add($"Highcharts.charts[0].series[{_actionsFiredSeriesIndex}].setData({JsonConvert.SerializeObject(actionsFiredSeriesData)});");


        //Add all of the automation revision history
        actionsFiredSeriesData = new();
        foreach (var historyItem in _automationWorker.AutomationModel.HistoricalRevisions)
        {
            var univTime = historyItem.Key.ToLocalTime();
            double timeStampJSTicksString = (univTime - DateTime.UnixEpoch).TotalMilliseconds;
            actionsFiredSeriesData.Add(new List<object?>() { timeStampJSTicksString, null });
            updates.Add($"Highcharts.charts[0].xAxis[0].addPlotLine({{color: '{_revisionChangedPlotLineColour.HexCode()}', width: 2, value: {timeStampJSTicksString}}});");
        }
        updates.Add($"Highcharts.charts[0].series[{_automationRevisionsIndex}].setData({JsonConvert.SerializeObject(actionsFiredSeriesData)});");
        // we disabled the chart animation for when we were appending data
        // re-enable animation!
        updates.Add(@$"Highcharts.setOptions({{plotOptions: {{series: {{animation: true}}}}}});");

        // All statements go in one ExecuteScriptAsync call, separated by spaces, which relies on
        // each statement ending in a semicolon.
        string setChartJS = string.Join(' ', updates.ToArray());
        await RunJavascript(setChartJS);
    }

    //Why use ToLocal because highcharts will just display them as UTC anyways - the local time is what the user expects to see
    private async Task AutomationWorker_StartingAutomationActionsBufferAction(object e)
    {
        try
        {
            // Runs when the worker starts its actions and marks the current moment with a plot
            // line and a null point in series 0. It is skipped while reinitializing.
            if (isInitializing) { return; }
            var updates = new List<string>();
            // UtcNow converted to local time, so it uses the same x convention as the history
            // load.
            var univTime = DateTime.UtcNow.ToLocalTime();
            double timeStamp = (univTime - DateTime.UnixEpoch).TotalMilliseconds;

            updates.Add($"Highcharts.charts[0].xAxis[0].addPlotLine({{color: '{_actionsFiredPlotLineColour.HexCode()}', width: 2, value: {timeStamp}}});");
            updates.Add($"Highcharts.charts[0].series[{_actionsFiredSeriesIndex}].addPoint([{timeStamp},null]);");
            var addAutomationRevisionsJS = string.Join(' ', updates.ToArray());
            await RunJavascript(addAutomationRevisionsJS);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerAsync?.Error(ex);
        }
    }

    /// <summary>
    /// Appends a new snapshot to its condition's series, first creating the series for a condition
    /// not seen yet. Example: after a history load of 500 points, the 301st live point lifts the
    /// count to 801, which is over 800, so every series is resampled from history and its count
    /// reset before this point is added.
    /// </summary>
    private async Task ConditionWorker_SnapshotAddedBufferAction(SnapshotAddedEventArgs e)
    {
        try
        {
            if (isInitializing) { return; }
            var seriesId = await AddSeriesIfNotExists(e.ConditionWorker);
            // TryAdd starts the count at zero for a series first created by a live event.
            _seriesDataPointCount.TryAdd(seriesId, 0);
            //Resample the series from the history each time the size is exceeded
            _seriesDataPointCount[seriesId]++;  
            if (_seriesDataPointCount[seriesId] > _maxDataPointsPerSeries)
            {
                await SetChartDataFromHistory();
            }
            await AddDataPoint(seriesId, e.LatestSnapshot.DistanceToConditionMet, e.LatestSnapshot.SnapshotTimeStamp_UTC);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerAsync?.Error(ex);
        }
    }

    /// <summary>
    /// Returns the condition's series index, adding a line series to the chart when needed. The
    /// first check skips the semaphore for known conditions; the second, under the semaphore, stops
    /// two callers from both adding the same condition.
    /// </summary>
    private async Task<int> AddSeriesIfNotExists(IConditionWorker conditionWorker)
    {
        if (_seriesIndices.ContainsKey(conditionWorker))
        {
            return _seriesIndices[conditionWorker];
        }
        try
        {
            await _seriesIndicesAddSemaphore.WaitAsync();
            //Check again in case it was added while waiting for the sempahore
            if (_seriesIndices.ContainsKey(conditionWorker))
            {
                return _seriesIndices[conditionWorker];
            }
            //Start at 2 since indexes 0,1 are reserved for _actionsFiredSeriesIndex,_automationRevisionsIndex
            int seriesIndex= _seriesIndices.Values.Count == 0 ? 1 : _seriesIndices.Values.Max();
            seriesIndex++;

            // Recorded before the script runs, so a caller that arrives after the release already
            // finds the index.
            _seriesIndices[conditionWorker] = seriesIndex;
            string addSeriesJS = @$"Highcharts.charts[0].addSeries({{" +
                $"keys: ['x', 'y']," +
                $"name: {JsonConvert.SerializeObject(conditionWorker.ConditionModel.Name)}," +
                $"type: 'line'," +
                $"animation: false, " +
                $"showInLegend: true,}});";
            await RunJavascript(addSeriesJS);
            return _seriesIndices[conditionWorker];
        }
        finally
        {
            _seriesIndicesAddSemaphore.Release();
        }
    }

    /// <summary>
    /// Converts the UTC time as the history load does and appends [x, y]. JSON serialisation writes
    /// a null value as null, which keeps the array valid.
    /// </summary>
    private async Task AddDataPoint(int seriesId, decimal? point, DateTime timeUtc)
    {
        try
        {
            var univTime = timeUtc.ToLocalTime();
            double timeStampJSTicksString = (univTime - DateTime.UnixEpoch).TotalMilliseconds;
            var addDataJS = $"Highcharts.charts[0].series[{seriesId}].addPoint([{JsonConvert.SerializeObject(timeStampJSTicksString)},{JsonConvert.SerializeObject(point)}]);";
            await RunJavascript(addDataJS);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex);
        }
    }

    /// <summary>
    /// Polls the page's isLoaded() about every 20 ms for up to 15 seconds. ExecuteScriptAsync
    /// returns its result as JSON, so a true result arrives as the text "true". A timeout throws,
    /// except once the control is disposed; RunJavascript then returns other text and the wait runs
    /// out quietly.
    /// </summary>
    private async Task WaitForLoad()
    {
        int secondsToWait = 15;
        var timeoutEndTime = DateTime.UtcNow.AddSeconds(secondsToWait);
        string response = "";
        while (timeoutEndTime > DateTime.UtcNow && response != "true")
        {
            response = await RunJavascript($"isLoaded()");
            await Task.Delay(20);
        }
        if (response != "true" && !this.IsDisposed)
        {
            throw new TimeoutException("Time out waiting for automation chart to load");
        }
    }

    /// <summary>
    /// Restores opacity 1, undoing the dimming from HighlighSeries; the highlight, toggle and theme
    /// methods call this first.
    /// </summary>
    public async Task ClearHighlighting()
    {
        string clearSeriesJS = @"
            Highcharts.charts[0].series.forEach(series => {
            if (series.index !== this.index) {
              series.update({
                opacity: 1
              })
            }
          });";
        await RunJavascript(clearSeriesJS);
    }
    /// <summary>
    /// Dims every other series to 0.2 opacity so the chosen condition stands out. A condition
    /// without a series leaves everything cleared.
    /// </summary>
    public async Task HighlighSeries(IConditionWorker conditionWorker)
    {
        await ClearHighlighting();
        if (!_seriesIndices.ContainsKey(conditionWorker))
        {
            return;
        }
        string dimSeriesJS = @$"Highcharts.charts[0].series.forEach(series => {{
            if (series.index !== {_seriesIndices[conditionWorker]}) {{
              series.update({{
                opacity: 0.2
              }})
            }}
          }});";
        await RunJavascript(dimSeriesJS);
    }

    /// <summary>
    /// Flips the visibility of that condition's series only; unknown conditions are ignored after
    /// highlights are cleared.
    /// </summary>
    public async Task ToggleSeriesEnabled(IConditionWorker conditionWorker)
    {
        await ClearHighlighting();
        if (!_seriesIndices.ContainsKey(conditionWorker))
        {
            return;
        }
        string toggleSeriesJS = @$"Highcharts.charts[0].series.forEach(series => {{
            if (series.index === {_seriesIndices[conditionWorker]}) {{
              series.setVisible(!series.visible);
            }}
          }});";
        await RunJavascript(toggleSeriesJS);
    }

    public async Task ThemeSetBackColour(Color color)
    {
        await WaitForLoad();
        string setColorJS = "Highcharts.charts[0].update({chart: {backgroundColor: '" + color.HexCode() + "'}});";
        await RunJavascript(setColorJS);
    }

    /// <summary>
    /// Colours points whose y is below 0.00001, meaning a distance of zero or less, on every
    /// series, because a Highcharts zone applies to values below its value.
    /// </summary>
    public async Task ThemeSetConditionMetColour(Color color)
    {
        await WaitForLoad();
        await ClearHighlighting();
        string updateJS = "Highcharts.charts[0].series.forEach(series => series.update({zones: [{value: 0.00001,color: '" + color.HexCode() + "'}]}))";
        await RunJavascript(updateJS);
    }

    /// <summary>
    /// Stores the new colour and builds one script covering both marker sets: action plot lines
    /// from each action worker's results, then series 0 data, then revision plot lines in their
    /// current colour, and finally the series 0 colour. It returns early when no worker is set.
    /// </summary>
    public async Task ThemeSetActionsFiredSeriesColour(Color color)
    {
        if (_automationWorker == null)
        {
            return;
        }
        await WaitForLoad();
        await ClearHighlighting();
        _actionsFiredPlotLineColour = color;
        List<string> updates = new();

        updates.Add(@$"Highcharts.charts[0].xAxis[0].removePlotBand();");

        //Add all of the belsow
        List<List<object?>> actionsFiredSeriesData = new();
        foreach (var actionWorker in _automationWorker?.GetActionWorkers())
        {
            foreach (var runResult in actionWorker.ActionModel.ActionResults)
            {
                var univTime = runResult.ResultCreated.ToLocalTime();
                double timeStampJSTicksString = (univTime - DateTime.UnixEpoch).TotalMilliseconds;
                actionsFiredSeriesData.Add(new List<object?>() { timeStampJSTicksString, null });
                updates.Add($"Highcharts.charts[0].xAxis[0].addPlotLine({{color: '{_actionsFiredPlotLineColour.HexCode()}', width: 2, value: {timeStampJSTicksString}}});");
            }
        }
        updates.Add($"Highcharts.charts[0].series[{_actionsFiredSeriesIndex}].setData({JsonConvert.SerializeObject(actionsFiredSeriesData)});");

        foreach (var historyItem in _automationWorker.AutomationModel.HistoricalRevisions)
        {
            double timeStampJSTicksString = (historyItem.Key.ToLocalTime() - DateTime.UnixEpoch).TotalMilliseconds;
            updates.Add($"Highcharts.charts[0].xAxis[0].addPlotLine({{color: '{_revisionChangedPlotLineColour.HexCode()}', width: 2, value: {timeStampJSTicksString}}});");
        }

        updates.Add($"Highcharts.charts[0].series[{_actionsFiredSeriesIndex}].update({{color: '{_actionsFiredPlotLineColour.HexCode()}'}});");
        string setColorJS = string.Join(' ', updates.ToArray());
        await RunJavascript(setColorJS);
    }

    /// <summary>
    /// Counterpart for revisions: action plot lines are re-added in their current colour, the
    /// revision lines and series 1 data are rebuilt, then series 1 takes the new colour.
    /// </summary>
    public async Task ThemeSetAutomationRevisionsSeriesColour(Color color)
    {
        if (_automationWorker == null)
        {
            return;
        }
        await WaitForLoad();
        await ClearHighlighting();
        _revisionChangedPlotLineColour = color;
        List<string> updates = new();
        updates.Add(@$"Highcharts.charts[0].xAxis[0].removePlotBand();");

        foreach (var actionWorker in _automationWorker?.GetActionWorkers())
        {
            foreach (var runResult in actionWorker.ActionModel.ActionResults)
            {
                double timeStampJSTicksString = (runResult.ResultCreated.ToLocalTime() - DateTime.UnixEpoch).TotalMilliseconds;
                updates.Add($"Highcharts.charts[0].xAxis[0].addPlotLine({{color: '{_actionsFiredPlotLineColour.HexCode()}', width: 2, value: {timeStampJSTicksString}}});");
            }
        }

        List<List<object?>> actionsFiredSeriesData = new();
        foreach (var historyItem in _automationWorker.AutomationModel.HistoricalRevisions)
        {
            var univTime = historyItem.Key.ToLocalTime();
            double timeStampJSTicksString = (univTime - DateTime.UnixEpoch).TotalMilliseconds;
            actionsFiredSeriesData.Add(new List<object?>() { timeStampJSTicksString, null });
            updates.Add($"Highcharts.charts[0].xAxis[0].addPlotLine({{color: '{_revisionChangedPlotLineColour.HexCode()}', width: 2, value: {timeStampJSTicksString}}});");
        }
        updates.Add($"Highcharts.charts[0].series[{_automationRevisionsIndex}].setData({JsonConvert.SerializeObject(actionsFiredSeriesData)});");

        updates.Add($"Highcharts.charts[0].series[{_automationRevisionsIndex}].update({{color: '{_revisionChangedPlotLineColour.HexCode()}'}});");
        string setColorJS = string.Join(' ', updates.ToArray());
        await RunJavascript(setColorJS);
    }

    /// <summary>
    /// Recolours one condition's series and does nothing for a condition that has none.
    /// </summary>
    public async Task ThemeSetSeriesColour(IConditionWorker conditionWorker, Color color)
    {
        await WaitForLoad();
        await ClearHighlighting();
        if (!_seriesIndices.ContainsKey(conditionWorker))
        {
            return;
        }
        string updateJS = $"Highcharts.charts[0].series[{_seriesIndices[conditionWorker]}].update({{color: '{color.HexCode()}'}});";
        await RunJavascript(updateJS);
    }

    /// <summary>
    /// Applies one colour to grid lines, axis lines and ticks on both axes, with one update call
    /// each.
    /// </summary>
    public async Task SetChartAxisColour(Color color)
    {
        await WaitForLoad();
        string updatesJS = @$"Highcharts.charts[0].update({{yAxis: {{gridLineColor: '{color.HexCode()}'}}}});
            Highcharts.charts[0].update({{xAxis: {{gridLineColor: '{color.HexCode()}'}}}});
            Highcharts.charts[0].update({{yAxis: {{lineColor: '{color.HexCode()}'}}}});
            Highcharts.charts[0].update({{xAxis: {{lineColor: '{color.HexCode()}'}}}});
            Highcharts.charts[0].update({{yAxis: {{tickColor: '{color.HexCode()}'}}}});
            Highcharts.charts[0].update({{xAxis: {{tickColor: '{color.HexCode()}'}}}});
";
        await RunJavascript(updatesJS);
    }

    /// <summary>
    /// Applies the colour to legend items and to both axes' labels.
    /// </summary>
    public async Task SetChartGeneralTextColour(Color color)
    {
        await WaitForLoad();
        string updatesJS = @$"Highcharts.charts[0].update({{legend: {{itemStyle: {{color: '{color.HexCode()}'}}}}}});
            Highcharts.charts[0].update({{yAxis: {{labels: {{style:{{color: '{color.HexCode()}'}}}}}}}});
            Highcharts.charts[0].update({{xAxis: {{labels: {{style:{{color: '{color.HexCode()}'}}}}}}}});
";
        await RunJavascript(updatesJS);
    }

    //Keep track of the min/max value - only update the axis when new vaslues are recieved - that way the chart isn't always just showing the min/max data bounds
    private async Task UpdateMinMaxValue(decimal newValue)
    {
        if (_minValue > newValue)
        {
            _minValue = newValue;
            await RunJavascript($"Highcharts.charts[0].yAxis[0].update({{min: {_minValue}}})");
        }
        if (_maxValue < newValue)
        {
            _maxValue = newValue;
            await RunJavascript($"Highcharts.charts[0].yAxis[0].update({{max: {_maxValue}}})");
        }
    }

    /// <summary>
    /// Runs a script under _webViewSemaphore, on the UI thread when called from another thread, and
    /// returns the JSON result text. It returns an empty string when the WebView is being disposed
    /// or the script fails, with the error logged, and "Disposed" if an ObjectDisposedException
    /// escapes.
    /// </summary>
    private async Task<string> RunJavascript(string JS)
    {
        try
        {
            //The chart control will occassionally hang on executescriptasync - need to make sure only 1 is run at a time
            await _webViewSemaphore.WaitAsync();
            try
            {
                if (this.webView21.IsDisposed || this.webView21.Disposing) { return ""; }
                string result = "";
                // A local function, so the same code can run directly or through Invoke; it writes
                // into result through the closure.
                async Task InvokeScriptAsync()
                {
                    try
                    {
                        await webView21.EnsureCoreWebView2Async();
                        result = await webView21.ExecuteScriptAsync(JS);
                    }
                    catch (Exception ex)
                    {
                        Loggers.Instance?.LoggerSync?.Error_UI(ex, "RunJavascript");
                        result = "";
                    }
                }
                if (this.InvokeRequired)
                {
                    // Invoke hands back the Task from the local function, and awaiting it keeps
                    // the semaphore held until the script finishes.
                    await Invoke(InvokeScriptAsync);
                }
                else
                {
                    await InvokeScriptAsync();
                }
                return result;
            }
            finally
            {
                // Released in finally, so the next script can still run after a failure or an
                // early return.
                _webViewSemaphore.Release();
            }
        }
        catch (ObjectDisposedException)
        {

        }
        return "Disposed";
    }

    /// <summary>
    /// Unsubscribes from the worker and disposes the initialize buffer before the base disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        Cleanup();
        BufferManager.Instance.DisposeOfBuffer(_buffer);
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Detaches from the current worker and forgets the series indices, but leaves the chart alone,
    /// since ClearChart empties that separately. Errors are logged so disposal and reinitialization
    /// carry on.
    /// </summary>
    private void Cleanup()
    {
        try
        {
            Initialized = false;
            _buffer.Name = "AutomationChartInitialize";
            _seriesIndices.Clear();
            if (_automationWorker != null)
            {
                if (_startingAutomationActionstBufferGuid.HasValue)
                {
                    _automationWorker.UnSubscribeToStartingAutomationActions(_startingAutomationActionstBufferGuid.Value);
                }
                if (_automationSnapshotAddedBufferGuid.HasValue)
                {
                    _automationWorker.UnSubscribeToAutomationSnapshotAdded(_automationSnapshotAddedBufferGuid.Value);
                }
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex);
        }
    }

    /// <summary>
    /// Designer-style setup: one WebView2 filling the control, plus the Load handler that loads the
    /// chart page.
    /// </summary>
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
        // GeneralConditionChart
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(webView21);
        Name = "GeneralAlgoChart";
        Size = new Size(454, 262);
        Load += GeneralConditionChart_Load;
        ((System.ComponentModel.ISupportInitialize)webView21).EndInit();
        ResumeLayout(false);
    }
}
