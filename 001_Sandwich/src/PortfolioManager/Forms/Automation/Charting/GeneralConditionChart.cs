/*
 * Hosts a Highcharts line chart inside a WebView2 control and plots an automation worker's
 * condition snapshots, action firings and revision changes over time. On load, the page is built
 * from embedded HTML and script resources. After that, chart changes are sent as JavaScript
 * strings through RunJavascript, which runs one script at a time on the UI thread. Initialize
 * hands a worker through a buffer to CleanupAndInitialize, which unsubscribes the previous worker,
 * clears the chart, replays the new worker's history and then subscribes to live action and
 * snapshot events. Series 0 and 1 are reserved for actions fired and revisions, and each condition
 * worker gets its own series index from 2 upward, held in _seriesIndices.
 */
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.SupportTools.Utilities;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Automations;
using MITEVEX.Engine.Automations.Actions;
using MITEVEX.Engine.Automations.Conditions;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Actions;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities.Buffers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using System.Linq;

namespace Sandwich.PortfolioManager.Forms.Automation.Charting
{
    /// <summary>
    /// WinForms user control whose only child is the WebView2 that renders the chart page. All
    /// chart state outside the C# fields lives in Highcharts.charts[0] inside that page.
    /// </summary>
    public class GeneralConditionChart : UserControl
    {
        /// <summary>
        /// Names given to the two all-items buffers created in PrivateInitialize, which feed live
        /// action and snapshot events into this control.
        /// </summary>
        private const string _startingAutomationActionstBufferName = "GeneralConditionChart|StartingAutomationActionst";
        private const string _automationSnapshotAddedBufferName = "GeneralConditionChart|AutomationSnapshotAdded";

        private const string _htmlFileName = "Sandwich.PortfolioManager.Forms.Automation.Charting.GeneralConditionChart.html";
        /// <summary>
        /// Fixed chart series positions: the HTML page's first two series are kept by ClearChart,
        /// and condition series are appended after them.
        /// </summary>
        private const int _actionsFiredSeriesIndex = 0;
        private const int _automationRevisionsIndex = 1;
        /// <summary>
        /// Cap on points in one condition series. History is thinned to about two thirds of this,
        /// and a series that grows past it through live additions is rebuilt from history.
        /// </summary>
        private const int _maxDataPointsPerSeries = 800;

        /// <summary>
        /// Subscription handles returned by the automation worker; Cleanup passes them back to
        /// unsubscribe.
        /// </summary>
        private Guid? _startingAutomationActionstBufferGuid = null;
        private Guid? _automationSnapshotAddedBufferGuid = null;
        /// <summary>
        /// Number of points currently plotted per series index. It is reset when history is
        /// replayed and incremented for each live snapshot.
        /// </summary>
        private SWConcDictionary<int, int> _seriesDataPointCount = new SWConcDictionary<int, int>();
        private Color _actionsFiredPlotLineColour = Color.FromArgb(71, 221, 115);
        private Color _revisionChangedPlotLineColour = Sandwich.Theming.ThemeColors.WarningOrange;
        /// <summary>
        /// Maps the condition worker to the chart series index
        /// </summary>
        private Dictionary<IConditionWorker, int> _seriesIndices = new Dictionary<IConditionWorker, int>();
        /// <summary>
        /// Guards the check-then-add on _seriesIndices so two concurrent snapshot events cannot
        /// create two chart series for the same condition worker.
        /// </summary>
        private SemaphoreSlim _seriesIndicesAddSemaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Serialises every ExecuteScriptAsync call made through RunJavascript.
        /// </summary>
        private SemaphoreSlim _webViewSemaphore = new SemaphoreSlim(1);

        /// <summary>
        /// Tracked y-axis bounds used by UpdateMinMaxValue. Both start at zero, so the range only
        /// widens outward from zero.
        /// </summary>
        private decimal _minValue;
        private decimal _maxValue;
        /// <summary>
        /// While true, the live action and snapshot handlers return early, so events arriving
        /// during a re-initialisation are dropped instead of being drawn on a chart that is being
        /// rebuilt.
        /// </summary>
        private bool isInitializing = false;

        private AutomationWorker? _automationWorker = null;
        private SWBuffer<AutomationWorker> _buffer;
        private DateTime _lastPricePointTimeStamp = new DateTime();
        private ucBusy? _busyControl = null;
        /// <summary>
        /// Set to true only after PrivateInitialize has replayed history and subscribed, and reset
        /// to false by Cleanup.
        /// </summary>
        public bool Initialized = false;
        /// <summary>
        /// Counts ObjectDisposedExceptions caught in RunJavascript so that only every fifth one is
        /// logged.
        /// </summary>
        private int _objectDisposedExceptionCounter = 0;

        private System.ComponentModel.IContainer? components = null;
        private WebView2 webView21;

        public GeneralConditionChart()
        {
            InitializeComponent();
            // Workers passed to Initialize go through this buffer, which calls
            // CleanupAndInitialize with them. Its Name is changed later to include the automation
            // name.
            _buffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<AutomationWorker>(CleanupAndInitialize, 150, "AutomationChartInitialize");
            webView21.DefaultBackgroundColor = Color.Transparent;
        }

        /// <summary>
        /// Builds the chart page and loads it into the WebView2. Any failure, including a missing
        /// script resource or the load timeout in ClearChart, is logged and swallowed, leaving the
        /// chart empty.
        /// </summary>
        private async void GeneralConditionChart_Load(object sender, EventArgs e)
        {
            try
            {
                string htmlContent = "";
                var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                using (Stream? stream = assembly.GetManifestResourceStream(_htmlFileName))
                using (StreamReader reader = new StreamReader(stream))
                {
                    htmlContent = reader.ReadToEnd();
                }

                // Embedded Highcharts modules and underscore, inlined as script blocks so the
                // navigated HTML string does not have to load these libraries from elsewhere.
                var scriptTagsToAdd = new[]
                {
                    "Sandwich.Resources.Charting.highcharts.js",
                    "Sandwich.Resources.Charting.boost.js",
                    "Sandwich.Resources.Charting.highcharts-more.js",
                    "Sandwich.Resources.Charting.export-data.js",
                    "Sandwich.Resources.Charting.underscore-min.js"
                };

                string scriptTags = "";
                foreach (var incluce in scriptTagsToAdd)
                {
                    using (Stream? stream = assembly.GetManifestResourceStream(incluce))
                    {
                        if (stream == null)
                        {
                            throw new FileNotFoundException($"Resource {incluce} not found.");
                        }

                        using (StreamReader reader = new StreamReader(stream))
                        {
                            string scriptContent = reader.ReadToEnd();
                            scriptTags += "<script>\n" + scriptContent + "\n</script>\n";
                        }
                    }
                }
                // The scripts are inserted directly before the container div, so they appear in
                // the page ahead of the chart element.
                htmlContent = htmlContent.Replace("<div id=\"container\"", scriptTags + "<div id=\"container\"");

                // Remove any set data as defined in the html, we undoubtly have redefined series and ecludid some. led to NPEs when looking after dwm bridge
                htmlContent = Regex.Replace(htmlContent, @"data:\s*\[.*", "data: [],", RegexOptions.Multiline);

                await webView21.EnsureCoreWebView2Async();

                // Browser shortcut keys stay enabled in debug builds, where reload and the
                // developer console are useful.
                if (!BuildConfigStatics.IsDebug)
                {
                    // Disable F5 - RELOAD, Ctrl+R - RELOAD, Ctrl+Plus/Minus/0 - ZOOM, Ctrl+F/G - FIND, Ctrl+P - PRINT, Ctrl+U/+K - VIEW SOURCE, F7 - Caret browsing, Ctrl+Shift+C/I/J - Console
                    webView21.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
                }
                webView21.NavigateToString(htmlContent);

                // Reloads the page and strips any remaining data, so the chart starts with only
                // the two reserved, empty series.
                await ClearChart();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception exe) { }
            }
        }

        /// <summary>
        /// Resets the chart to its two reserved series. It waits for the current page, reloads it
        /// on the UI thread, and waits again for the reloaded page's isLoaded() before running the
        /// removal script. Throws TimeoutException if either wait exceeds 15 seconds.
        /// </summary>
        public async Task ClearChart()
        {
            await WaitForLoad();

            // Need to check if we're reloading the chart
            if (InvokeRequired)
            {
                Invoke(webView21.Reload);
            }
            else
            {
                webView21.Reload();
            }
            
            await WaitForLoad();

            // Add some tiny delay between the navigate and the rest of the calls to help the values we get clearing back from the WebView2 control... jesus.
            await Task.Delay(50);

            // Remove all series except Actions fired and Revision plotlines so we dont loose the reference
            string jsRemoveAllSeries = $"var seriesToRemove = []; Highcharts.charts[0].xAxis[0].removePlotBand(); Highcharts.charts[0].series.forEach(series => {{if (series.index != {_actionsFiredSeriesIndex} && series.index != {_automationRevisionsIndex}) {{seriesToRemove.push(series)}}}}); seriesToRemove.forEach(x=>x.remove());Highcharts.charts[0].series[{_actionsFiredSeriesIndex}].setData();Highcharts.charts[0].series[{_automationRevisionsIndex}].setData();Highcharts.charts[0].redraw();";
            await RunJavascript(jsRemoveAllSeries);
        }

        /// <summary>
        /// Public entry point. It only enqueues the worker, and the actual rebuild happens later in
        /// CleanupAndInitialize.
        /// </summary>
        public async Task Initialize(AutomationWorker automationWorker)
        {
            await this._buffer.Enqueue(automationWorker);
        }

        /// <summary>
        /// Order matters here. Cleanup drops the old subscriptions and the index map, ClearChart
        /// removes the old condition series so new indices start again at 2, and only then is the
        /// new worker's history drawn. Errors are logged, and the flag is always cleared.
        /// </summary>
        private async Task CleanupAndInitialize(AutomationWorker automationWorker)
        {
            try
            {
                this.isInitializing = true;
                await Cleanup();
                await ClearChart();
                await PrivateInitialize(automationWorker);
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex);
            }
            finally
            {
                this.isInitializing = false;
            }
        }

        /// <summary>
        /// Loads one worker into the cleared chart behind a busy overlay. It records the worker,
        /// draws its full history, and subscribes to live events only after that, so live points
        /// are appended after the history. A null worker leaves the chart empty and Initialized
        /// false.
        /// </summary>
        private async Task PrivateInitialize(AutomationWorker automationWorker)
        {
            if (automationWorker == null)
            {
                return;
            }

            try
            {
                if (InvokeRequired)
                {
                    Invoke(() =>
                    {
                        // The busy overlay is a control, so it is created on the UI thread.
                        _busyControl = new ucBusy(this, "");
                    });
                }
                else
                {
                    _busyControl = new ucBusy(this, "");
                }

                await WaitForLoad();

                this._automationWorker = automationWorker;
                // Includes the automation name in the buffer's Name. Cleanup resets it.
                this._buffer.Name = "AutomationChartInitialize|" + _automationWorker.AutomationModel.Name;

                await SetChartDataFromHistory();

                // Each subscription gets its own buffer, and the returned GUIDs are kept for
                // Cleanup.
                var actionsTimestampsInChartCache = WinFormsServiceProvider.BufferManager.CreateAllItemsBuffer<EmptyBufferType>(AutomationWorker_StartingAutomationActionsBufferAction, _startingAutomationActionstBufferName);
                _startingAutomationActionstBufferGuid = _automationWorker.SubscribeToStartingAutomationActions(actionsTimestampsInChartCache);

                var automationSnapshotAddedBuffer = WinFormsServiceProvider.BufferManager.CreateAllItemsBuffer<ConditionStateSnapshotAddedEventArgs>(ConditionWorker_SnapshotAddedBufferAction, _automationSnapshotAddedBufferName);
                _automationSnapshotAddedBufferGuid = _automationWorker.SubscribeToAutomationSnapshotAdded(automationSnapshotAddedBuffer);

                // Restores series animation, in case SetChartDataFromHistory failed before its own
                // final re-enable.
                var jsUpdateValueAxis = $"Highcharts.setOptions({{plotOptions: {{series: {{animation: true}}}}}});";
                await RunJavascript(jsUpdateValueAxis);

                Initialized = true;
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            finally
            {
                _busyControl?.Close();
            }
        }

        /// <summary>
        /// Replaces all chart data with the worker's stored history in one script. It covers
        /// thinned snapshot lines for every condition worker, the actions-fired markers and plot
        /// lines, and the revision markers and plot lines. Animation is off for the bulk load and
        /// turned back on at the end. It also resets _seriesDataPointCount for each condition
        /// series, which is why the snapshot handler calls it when a series exceeds its cap.
        /// </summary>
        private async Task SetChartDataFromHistory()
        {
            List<string> updates = new List<string>();
            updates.Add("Highcharts.setOptions({plotOptions: {series: {animation: false}}});");


            // Update condition Snapshot series
            foreach (var conditionWorker in _automationWorker.GetConditionWorkers())
            {
                var snapShotSeriesData = new List<List<object?>>();

                // Creates the chart series for a condition seen for the first time, so the setData
                // call below has a series to fill.
                var seriesId = await AddSeriesIfNotExists(conditionWorker);

                // Step size for thinning. 800 / 1.5 rounds to 533, so 2,000 snapshots give a step
                // of ceiling(2000 / 533) = 4, and every fourth snapshot is kept, for 500 points.
                // Fewer than 534 snapshots give a step of 1 or less.
                var decimalCount = Math.Ceiling(conditionWorker.Snapshots.Count / Math.Round(_maxDataPointsPerSeries / 1.5m));
                if (decimalCount < 1)
                {
                    decimalCount = 1;
                } 

                _seriesDataPointCount[seriesId] = 0;
                var counter = 0;
                foreach (var snapshot in conditionWorker.Snapshots)
                {
                    // Keeps the snapshots at positions 0, step, 2×step, and so on, counting each
                    // kept point toward the series cap.
                    if ((counter++ % decimalCount) == 0)
                    {
                        _seriesDataPointCount[seriesId]++;

                        // Local wall-clock time expressed as milliseconds since the epoch. For
                        // example, 12:00 UTC on a machine at UTC+2 is plotted as the value for
                        // 14:00.
                        var timestamp = snapshot.SnapshotTimeStampUtc.ToLocalTime().Subtract(DateTime.UnixEpoch).TotalMilliseconds;

                        snapShotSeriesData.Add(new List<object?>() { timestamp, snapshot.DistanceToConditionMet });
                    }
                    
                }

                updates.Add($"Highcharts.charts[0].series[{seriesId}].setData({JsonConvert.SerializeObject(snapShotSeriesData)});");
            }


            // Update the Actions fired series
            var actionsFiredSeriesData = new List<List<object?>>();
            foreach (var actionRun in this._automationWorker.AutomationModel.ActionsExecutionTimesUtc)
            {
                var timestamp = actionRun.Key.ToLocalTime().Subtract(DateTime.UnixEpoch).TotalMilliseconds;
                // Markers have a null y-value, so they carry only a time. The visible marker is
                // the vertical plot line added alongside each one.
                actionsFiredSeriesData.Add(new List<object?>() { timestamp, null });
                updates.Add($"Highcharts.charts[0].xAxis[0].addPlotLine({{color: '{_actionsFiredPlotLineColour.HexCode()}', width: 2, value: {timestamp}}});");
            }

            updates.Add($"Highcharts.charts[0].series[{_actionsFiredSeriesIndex}].setData({JsonConvert.SerializeObject(actionsFiredSeriesData)});");


            // Update the Revision changes series
            var revisionsSeriesData = new List<List<object?>>();
            foreach (var revision in _automationWorker.AutomationModel.HistoricalRevisions)
            {
                var timestamp = revision.Key.ToLocalTime().Subtract(DateTime.UnixEpoch).TotalMilliseconds;
                revisionsSeriesData.Add(new List<object?>() { timestamp, null });
                updates.Add($"Highcharts.charts[0].xAxis[0].addPlotLine({{color: '{_revisionChangedPlotLineColour.HexCode()}', width: 2, value: {timestamp}}});");
            }

            updates.Add($"Highcharts.charts[0].series[{_automationRevisionsIndex}].setData({JsonConvert.SerializeObject(revisionsSeriesData)});");

            updates.Add($"Highcharts.setOptions({{plotOptions: {{series: {{animation: true}}}}}});");
            // All statements are joined into one script, so history is applied in a single
            // ExecuteScriptAsync call.
            var action = String.Join(' ', updates.ToArray());
            await RunJavascript(action);
        }

        /// <summary>
        /// Live handler for an action run starting. It stamps the current time as a green plot line
        /// plus a null-valued point in the actions-fired series. Errors are logged without
        /// awaiting.
        /// </summary>
        private async Task AutomationWorker_StartingAutomationActionsBufferAction(EmptyBufferType emptyBufferType)
        {
            try
            {
                if (isInitializing) { return; }

                var updates = new List<string>();
                var timestamp = DateTime.UtcNow.ToLocalTime().Subtract(DateTime.UnixEpoch).TotalMilliseconds;
                updates.Add($"Highcharts.charts[0].xAxis[0].addPlotLine({{color: '{_actionsFiredPlotLineColour.HexCode()}', width: 2, value: {timestamp}}});");
                updates.Add($"Highcharts.charts[0].series[{_actionsFiredSeriesIndex}].addPoint([{timestamp},null]);");
                var action = String.Join(' ', updates.ToArray());
                await RunJavascript(action);
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger?.Error(ex);
            }
        }

        /// <summary>
        /// Live handler for a new condition snapshot. It ensures the condition has a series, bumps
        /// its point count, and appends the point. When the count passes 800, the whole chart is
        /// first rebuilt from history, which thins every series again and resets the counts, and
        /// the new point is then added on top.
        /// </summary>
        private async Task ConditionWorker_SnapshotAddedBufferAction(ConditionStateSnapshotAddedEventArgs snapShotAddedArgs)
        {
            try
            {
                if (isInitializing) { return; }

                int seriesId = await AddSeriesIfNotExists(snapShotAddedArgs.ConditionWorker);
                // Creates a zero count for a series created by the line above, so the increment
                // below cannot miss the key.
                _seriesDataPointCount.TryAdd(seriesId, 0);

                var count = ++_seriesDataPointCount[seriesId];
                if (count > _maxDataPointsPerSeries)
                {
                    await SetChartDataFromHistory();
                }

                await AddDataPoint(seriesId, snapShotAddedArgs.LatestSnapshot.DistanceToConditionMet, snapShotAddedArgs.LatestSnapshot.SnapshotTimeStampUtc);
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger?.Error(ex);
            }
        }

        /// <summary>
        /// Returns the chart series index for a condition worker, adding a Highcharts line series
        /// when the worker is new. The first lookup runs without the lock for the common case. The
        /// repeat lookup under the semaphore stops a concurrent caller from adding the same worker
        /// twice. Returns -1 if adding fails.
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

                if (_seriesIndices.ContainsKey(conditionWorker))
                {
                    return _seriesIndices[conditionWorker];
                }

                // With an empty map this yields 1 and then 2 after the increment, the first slot
                // after the reserved series. Otherwise it is max+1, so existing indices {2, 3}
                // give 4.
                int nextSeriesIndex = _seriesIndices.Values.Count == 0 ? 1 : _seriesIndices.Values.Max();
                nextSeriesIndex++;
                _seriesIndices[conditionWorker] = nextSeriesIndex;

                // Add this line series, done this way to keep series index counter consistent
                var newLineCommand = "Highcharts.charts[0].addSeries({keys: ['x', 'y'],name: " + JsonConvert.SerializeObject(conditionWorker.ConditionModelBase.Name) + ",type: 'line',animation: false, showInLegend: true,});";
                await RunJavascript(newLineCommand);
                
                return _seriesIndices[conditionWorker];
            }
            catch (Exception ex)
            {
                return -1;
            }
            finally
            {
                _seriesIndicesAddSemaphore.Release();
            }
        }

        /// <summary>
        /// Polls the page's isLoaded() function about every 20 ms until it reports true.
        /// ExecuteScriptAsync returns JSON, so a boolean true arrives as the string "true". After
        /// 15 seconds without it, a TimeoutException is thrown, unless the control has been
        /// disposed, in which case the method returns quietly.
        /// </summary>
        private async Task WaitForLoad()
        {
            // Give it a 15 seconds or fail it and throw a timeout
            var timeOutSeconds = 15;
            var timeoutEndTime = DateTime.UtcNow.AddSeconds(timeOutSeconds);

            var loadCheck = "";
            while (timeoutEndTime > DateTime.UtcNow && loadCheck != "true")
            {
                loadCheck = await RunJavascript("isLoaded()");

                await Task.Delay(20);
            }

            if (loadCheck != "true" && !IsDisposed)
            {
                throw new TimeoutException("Time out waiting for automation chart to load");
            }
        }

        /// <summary>
        /// Sets opacity back to 1 on the chart's series. Highlight, toggle and theme methods call
        /// it first, so each starts from an undimmed chart.
        /// </summary>
        public async Task ClearHighlighting()
        {
            var js = $@"
            Highcharts.charts[0].series.forEach(series => {{
            if (series.index !== this.index) {{
              series.update({{
                opacity: 1
              }})
            }}
          }});";

            await RunJavascript(js);
        }

        /// <summary>
        /// Dims every series except the one mapped to this condition worker to 20% opacity. A
        /// worker with no series only clears the highlighting.
        /// </summary>
        public async Task HighlighSeries(IConditionWorker conditionWorker)
        {
            await ClearHighlighting();

            if (!_seriesIndices.ContainsKey(conditionWorker)) { return; }
            var js = $@"Highcharts.charts[0].series.forEach(series => {{
            if (series.index !== {_seriesIndices[conditionWorker]}) {{
              series.update({{
                opacity: 0.2
              }})
            }}
          }});";

            await RunJavascript(js);
        }

        /// <summary>
        /// Flips the visibility of the series mapped to this condition worker. Unknown workers are
        /// ignored after the highlighting is cleared.
        /// </summary>
        public async Task ToggleSeriesEnabled(IConditionWorker conditionWorker)
        {
            await ClearHighlighting();
            if (!_seriesIndices.ContainsKey(conditionWorker)) { return; }
            var js = $@"Highcharts.charts[0].series.forEach(series => {{
            if (series.index === {_seriesIndices[conditionWorker]}) {{
              series.setVisible(!series.visible);
            }}
          }});";

            await RunJavascript(js);
        }

        /// <summary>
        /// Applies the theme background colour to the chart once the page has loaded.
        /// </summary>
        public async Task ThemeSetBackColour(System.Drawing.Color color)
        {
            await WaitForLoad();
            string jsUpdateBackgroundColour = $"Highcharts.charts[0].update({{chart: {{backgroundColor: '{color.HexCode()}'}}}});";
            await RunJavascript(jsUpdateBackgroundColour);
        }

        /// <summary>
        /// Adds a zone to every series that draws points below 0.00001 in the given colour. In
        /// practice, snapshots with a zero distance to the condition being met use this colour,
        /// while other points keep the series colour.
        /// </summary>
        public async Task ThemeSetConditionMetColour(Color color)
        {
            await WaitForLoad();
            await ClearHighlighting();
            var jsUpdateSnapShotSeriesColour = $"Highcharts.charts[0].series.forEach(series => series.update({{zones: [{{value: 0.00001,color: '{color.HexCode()}'}}]}}))";
            await RunJavascript(jsUpdateSnapShotSeriesColour);
        }

        /// <summary>
        /// Records the new actions-fired colour, so later live plot lines use it too, and redraws
        /// the action plot lines from each action worker's results. Revision plot lines are added
        /// again in their current colour, and the actions-fired series colour is set. Does nothing
        /// before a worker is loaded.
        /// </summary>
        public async Task ThemeSetActionsFiredSeriesColour(Color color)
        {
            if (_automationWorker == null) { return; }

            await WaitForLoad();

            await ClearHighlighting();

            _actionsFiredPlotLineColour = color;

            var updates = new List<string>();
            // Removes the existing band before the lines are added again, followed by the full set
            // of action and revision plot lines.
            updates.Add("Highcharts.charts[0].xAxis[0].removePlotBand();");

            var revisionSeriesData = new List<List<object?>>();
            foreach (var action in _automationWorker?.GetActionWorkers())
            {
                foreach (var actionResult in action.ActionModel.ActionResults)
                {
                    var timestamp = actionResult.ResultCreated.ToLocalTime().Subtract(DateTime.UnixEpoch).TotalMilliseconds;
                    revisionSeriesData.Add(new List<object?>() { timestamp, null });
                    updates.Add($"Highcharts.charts[0].xAxis[0].addPlotLine({{color: '{_actionsFiredPlotLineColour.HexCode()}', width: 2, value: {timestamp}}});");
                }
            }
            updates.Add($"Highcharts.charts[0].series[{_actionsFiredSeriesIndex}].setData({JsonConvert.SerializeObject(revisionSeriesData)});");

            foreach (var revision in _automationWorker.AutomationModel.HistoricalRevisions)
            {
                var timestamp = revision.Key.ToLocalTime().Subtract(DateTime.UnixEpoch).TotalMilliseconds;
                updates.Add($"Highcharts.charts[0].xAxis[0].addPlotLine({{color: '{_revisionChangedPlotLineColour.HexCode()}', width: 2, value: {timestamp}}});");
            }

            updates.Add($"Highcharts.charts[0].series[{_actionsFiredSeriesIndex}].update({{color: '{_actionsFiredPlotLineColour.HexCode()}'}});");

            var jsUpdateActionsFiredSeriesColour = String.Join(' ', updates.ToArray());
            await RunJavascript(jsUpdateActionsFiredSeriesColour);
        }

        /// <summary>
        /// Mirror of ThemeSetActionsFiredSeriesColour for revisions. It stores the new revision
        /// colour, re-adds action plot lines in their current colour, and resets the revision
        /// series data, plot lines and colour. Does nothing before a worker is loaded.
        /// </summary>
        public async Task ThemeSetAutomationRevisionsSeriesColour(Color color)
        {
            if (_automationWorker == null) { return; }

            await WaitForLoad();

            await ClearHighlighting();

            _revisionChangedPlotLineColour = color;

            var updates = new List<string>();
            updates.Add("Highcharts.charts[0].xAxis[0].removePlotBand();");

            foreach (var action in _automationWorker?.GetActionWorkers())
            {
                foreach (var actionResult in action.ActionModel.ActionResults)
                {
                    var timestamp = actionResult.ResultCreated.ToLocalTime().Subtract(DateTime.UnixEpoch).TotalMilliseconds;
                    updates.Add($"Highcharts.charts[0].xAxis[0].addPlotLine({{color: '{_actionsFiredPlotLineColour.HexCode()}', width: 2, value: {timestamp}}});");
                }
            }

            var revisionSeriesData = new List<List<object?>>();
            foreach (var revision in _automationWorker.AutomationModel.HistoricalRevisions)
            {
                var timestamp = revision.Key.ToLocalTime().Subtract(DateTime.UnixEpoch).TotalMilliseconds;
                revisionSeriesData.Add(new List<object?>() { timestamp, null });
                updates.Add($"Highcharts.charts[0].xAxis[0].addPlotLine({{color: '{_revisionChangedPlotLineColour.HexCode()}', width: 2, value: {timestamp}}});");
            }
            updates.Add($"Highcharts.charts[0].series[{_automationRevisionsIndex}].setData({JsonConvert.SerializeObject(revisionSeriesData)});");

            updates.Add($"Highcharts.charts[0].series[{_automationRevisionsIndex}].update({{color: '{_revisionChangedPlotLineColour.HexCode()}'}});");

            var jsUpdateActionsFiredSeriesColour = String.Join(' ', updates.ToArray());
            await RunJavascript(jsUpdateActionsFiredSeriesColour);
        }

        /// <summary>
        /// Recolours the line for one condition worker. Workers without a series are ignored.
        /// </summary>
        public async Task ThemeSetSeriesColour(IConditionWorker conditionWorker, Color color)
        {
            await WaitForLoad();

            // Unhighlight anything
            await ClearHighlighting();

            if (_seriesIndices.ContainsKey(conditionWorker)) 
            {
                var changeSeriesColour = $"Highcharts.charts[0].series[{_seriesIndices[conditionWorker]}].update({{color: '{color.HexCode()}'}});";
                await RunJavascript(changeSeriesColour);
            }
        }

        /// <summary>
        /// Sets grid line, axis line and tick colour on both axes, using one chart update call for
        /// each property.
        /// </summary>
        public async Task SetChartAxisColour(System.Drawing.Color color)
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
        /// Sets legend item text and both axes' label text to the given colour.
        /// </summary>
        public async Task SetChartGeneralTextColour(System.Drawing.Color color)
        {
            await WaitForLoad();
            var js = $@"Highcharts.charts[0].update({{legend: {{itemStyle: {{color: '{color.HexCode()}'}}}}}});
            Highcharts.charts[0].update({{yAxis: {{labels: {{style:{{color: '{color.HexCode()}'}}}}}}}});
            Highcharts.charts[0].update({{xAxis: {{labels: {{style:{{color: '{color.HexCode()}'}}}}}}}});
";
            await RunJavascript(js);
        }

        /// <summary>
        /// Appends one snapshot point to a series, converting the UTC time in the same way as the
        /// history load so live and historical points share a time base. A null value is serialised
        /// as JSON null. Failures are logged instead of being thrown.
        /// </summary>
        private async Task AddDataPoint(int seriesId, decimal? point, DateTime timeUtc)
        {
            try
            {
                var timestamp = timeUtc.ToLocalTime().Subtract(DateTime.UnixEpoch).TotalMilliseconds;
                var addPoint = $"Highcharts.charts[0].series[{seriesId}].addPoint({JsonConvert.SerializeObject(new List<object?>() { timestamp, point })});";
                await RunJavascript(addPoint);
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        /// <summary>
        /// Widens the y-axis range when a value falls outside the tracked bounds. With the starting
        /// bounds of zero, a first value of 5 raises max to 5 and leaves min at 0.
        /// </summary>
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
        /// Single gateway to the page's JavaScript. It holds the semaphore so only one script runs
        /// at a time and runs the script on the UI thread. It returns the JSON-encoded result, ""
        /// if the view is disposed or the script fails, or "Disposed" if an ObjectDisposedException
        /// escapes.
        /// </summary>
        private async Task<string> RunJavascript(string JS)
        {
            try
            {
                // Stop multiple calls to ExecuteScriptAsync as we get intermittent freezes suggesting we should only be calling this 1 at a time.
                // If this becomes an issue on UI thread, we will surpress this inner method to run in a task.
                await _webViewSemaphore.WaitAsync();
                try
                {
                    if (webView21.IsDisposed || webView21.Disposing) { return ""; }

                    string returnValue = "";

                    // Local function so that the same steps can be run directly or marshalled with
                    // Invoke. Its own failures are logged and turned into an empty result.
                    async Task invoke()
                    {
                        try
                        {
                            await webView21.EnsureCoreWebView2Async(); // Ensure web2View is loaded
                            returnValue = await this.webView21.ExecuteScriptAsync(JS);
                        }
                        catch (Exception ex)
                        {
                            try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception exe) { }
                            returnValue = "";
                        }
                    }

                    if (InvokeRequired)
                    {
                        // Invoke returns the local function's Task, which is awaited so that the
                        // semaphore is held until the script finishes.
                        await (Task)Invoke(invoke);
                    }
                    else
                    {
                        await invoke();
                    }

                    return returnValue;
                }
                finally
                {
                    _webViewSemaphore.Release();
                }
            }
            catch (ObjectDisposedException ex)
            {
                // Logged only on every fifth occurrence, for example the 5th and 10th, through a
                // once-only warning.
                _objectDisposedExceptionCounter++;
                if (_objectDisposedExceptionCounter % 5 == 0)
                {
                    await WinFormsServiceProvider.Logger.LogWarningMessageOnce(Name + " has encountered " + _objectDisposedExceptionCounter + " ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
                }
                return "Disposed";
            }
        }

        /// <summary>
        /// Tears down the subscriptions and the initialisation buffer before the usual WinForms
        /// disposal. Cleanup is started but not awaited.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Cleanup();
            WinFormsServiceProvider.BufferManager.DisposeOfBuffer(_buffer);
            if (disposing && components is not null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Forgets the current worker's chart state. It marks the chart uninitialised, resets the
        /// buffer name, clears the condition-to-series map under its semaphore, and unsubscribes
        /// from the stored GUIDs. Errors are logged.
        /// </summary>
        private async Task Cleanup()
        {
            try
            {
                Initialized = false;
                this._buffer.Name = "AutomationChartInitialize";
                try
                {
                    await this._seriesIndicesAddSemaphore.WaitAsync();
                    _seriesIndices.Clear();
                }
                finally
                {
                    _seriesIndicesAddSemaphore.Release();
                }

                if (_automationWorker != null)
                {
                    if (_startingAutomationActionstBufferGuid != null)
                    {
                        this._automationWorker.UnSubscribeToStartingAutomationActions(_startingAutomationActionstBufferGuid.Value);
                    }

                    if (_automationSnapshotAddedBufferGuid != null)
                    {
                        this._automationWorker.UnSubscribeToAutomationSnapshotAdded(_automationSnapshotAddedBufferGuid.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex);
            }
        }

        /// <summary>
        /// Designer-style layout: one WebView2 filling the control, with the Load handler that
        /// builds the chart page.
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
}
