/*
 * Shows a live internet health view: a ping chart of round-trip times per endpoint, a grid of
 * per-endpoint statistics, an online-status indicator and a list of clock sources compared against
 * the local PC clock. On load it subscribes to heartbeat, online-status, health and ping events
 * from the WinFormsServiceProvider services, and Dispose unsubscribes them. Heartbeat ticks store
 * the latest oracle time under a lock. The timer's tick reads it back under the same lock and
 * creates or refreshes one TimeDataPanel per source. Ping and health events may arrive off the UI
 * thread, so the chart and grid updates marshal through Invoke and check IsClosing before and
 * after. Three stacked area series hold chart indices 0 to 2 as 300 ms coloured bands behind the
 * per-endpoint lines, which are appended after them.
 */
using HighCharts.UI.Controls;
using HighCharts.UI.Utilities;
using HighCharts.Wrapper.Core;
using HighCharts.Wrapper.Core.Data.Chart;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.UtilitiesModels;
using MITEVEX.Utilities;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using SkiaSharp;
using System.ComponentModel;

namespace Sandwich.PortfolioManager.Forms.HelperForms
{
    public partial class frmInternetHealth : Form
    {
        /// <summary>
        /// Set by FormClosing and checked by the heartbeat and monitor handlers, so late callbacks
        /// from those services stop touching controls once the form starts closing.
        /// </summary>
        private bool IsClosing = false;
        /// <summary>
        /// Last status received. lblOnlineStatus_Paint reads it to pick the indicator colour, and
        /// OnlineStatusChanged compares it to Unstable to choose the label text.
        /// </summary>
        private OnlineStatus _onlineStatus;
        #region DATE AND TIME

        /// <summary>
        /// Latest oracle time from the heartbeat. It is null until the first tick, and while it is
        /// null UpdateTimeLabels refreshes only the local panel.
        /// </summary>
        private SWOracleTime _oracleTime = null;
        /// <summary>
        /// Static, so one lock object is shared by all instances of this form; it guards the write
        /// in Heart_OnHeartbeatTick and the panel updates in UpdateTimeLabels.
        /// </summary>
        private readonly static object _oracleTimeLockObject = new object();
        /// <summary>
        /// Rebuilt on every timer tick with both the PC and server times set to the same current
        /// UTC instant.
        /// </summary>
        private MITEVEX.Engine.Time.TimeData _localTimeData = null;

        /// <summary>
        /// Sits at Top 10 in pnlTimeLabels; CreateTimeDataPanelFor places the oracle panels beneath
        /// it.
        /// </summary>
        private TimeDataPanel _localTimePanel = null;
        /// <summary>
        /// Keyed by TimeDataDTO.Source. A source gets a panel the first time it is seen and keeps
        /// it, since nothing here removes entries.
        /// </summary>
        private Dictionary<string, TimeDataPanel> _timeDataPanels = new Dictionary<string, TimeDataPanel>();

        #endregion DATE AND TIME

        /// <summary>
        /// One row of three auto-sized labels (source, adjusted time, delta) placed at x offsets 0,
        /// 100 and 210.
        /// </summary>
        private class TimeDataPanel : Panel
        {
            /// <summary>
            /// Creates the labels and fills them at once, so a new panel never shows its empty
            /// default text.
            /// </summary>
            public TimeDataPanel(DateTime currentPCTime, TimeDataDTO constituent)
            {
                this.BackColor = ThemeColors.DGV_BackColor;
                this.Height = 10;
                this.Source = SetupLabel("", 0);
                this.Time = SetupLabel("", 100);
                this.Delta = SetupLabel("", 210);
                this.UpdateLabels(currentPCTime, constituent);
            }

            private System.Windows.Forms.Label Source { get; }

            private System.Windows.Forms.Label Time { get; }

            private System.Windows.Forms.Label Delta { get; }

            /// <summary>
            /// A source is shown only when it is valid and its PC clock reading is within 2500 ms
            /// of currentPCTime; otherwise its row shows Not available in red. A shown source turns
            /// red when its timestamp delta exceeds 800 ms either way. For example, a delta of -900
            /// ms gives red and 500 ms gives grey.
            /// </summary>
            public void UpdateLabels(DateTime currentPCTime, TimeDataDTO timeDate)
            {
                this.Source.Text = $"{timeDate.Source}:";
                if (timeDate.Valid &&
                    Math.Abs((timeDate.PCClockTimeUTC.Value - currentPCTime).TotalMilliseconds) < (2500L))
                {
                    // The displayed time is the current PC time shifted by the source's delta. A
                    // delta of 250 ms shows a time 250 ms ahead of the PC clock.
                    this.Time.Text = $"{(currentPCTime.AddMilliseconds(timeDate.TimestampDeltaMilliseconds))}";
                    this.Delta.Text = $"(Delta: {timeDate.TimestampDeltaMilliseconds}ms)";
                    if (Math.Abs(timeDate.TimestampDeltaMilliseconds) > 800L || !timeDate.Valid)
                    {
                        this.Source.ForeColor = ThemeColors.Firebrick;
                        this.Time.ForeColor = ThemeColors.Firebrick;
                        this.Delta.ForeColor = ThemeColors.Firebrick;
                    }
                    else
                    {
                        this.Source.ForeColor = ThemeColors.PlainTextGray;
                        this.Time.ForeColor = ThemeColors.PlainTextGray;
                        this.Delta.ForeColor = ThemeColors.PlainTextGray;
                    }
                }
                else
                {
                    this.Source.ForeColor = ThemeColors.Firebrick;
                    this.Time.ForeColor = ThemeColors.Firebrick;
                    this.Delta.ForeColor = ThemeColors.Firebrick;
                    this.Time.Text = "Not available";
                    this.Delta.Text = $"";
                }
            }

            /// <summary>
            /// Setting Parent to this panel at creation is what adds the label to the panel's
            /// Controls, so the caller only keeps the reference.
            /// </summary>
            private System.Windows.Forms.Label SetupLabel(string defaultText, int left)
            {
                System.Windows.Forms.Label l = new System.Windows.Forms.Label()
                {
                    Left = left,
                    Top = 10,
                    AutoSize = true,
                    Parent = this,
                    Text = defaultText
                };
                return l;
            }
        }

        /// <summary>
        /// Line and grid-swatch colours by endpoint host. AddSeries looks them up with the ping
        /// dictionary key and dataGridView1_CellPainting with EndPointHealth.EndPoint, so keys must
        /// match those strings exactly, including case.
        /// </summary>
        Dictionary<string, Color> _endPointColors = new Dictionary<string, Color>
        {
            {"www.google.com",      Color.FromArgb(0,53,75)},
            {"www.microsoft.com",   Color.Green},

            {"api.binance.com",     Color.FromArgb(252,212,52)},
            {"www.bitmex.com",      Color.FromArgb(236,103,106)},
            {"www.bybit.com",       Color.FromArgb(232,138,16)},
            {"www.deribit.com",     Color.FromArgb(144,195,212)},
            {"api.HTX.pro",         Color.FromArgb(118,196,150)},
            {"api.kraken.com",      Color.FromArgb(251,150,67)},
            {"www.okx.com",         Color.FromArgb(184,193,120)},
            {"api.upbit.com",       Color.FromArgb(0,53,151)},
        };

        ILogger _logger = WinFormsServiceProvider.Logger;
        /// <summary>
        /// SetupChart replaces this instance, so it is only the initial value of the field.
        /// </summary>
        LineChart _chart = new LineChart();

        /// <summary>
        /// Order matters here. The chart is built before anything displays it, and the local time
        /// panel is created before any oracle panel, so CreateTimeDataPanelFor can place the oracle
        /// panels below it.
        /// </summary>
        public frmInternetHealth()
        {
            InitializeComponent();
            // The api.valr.com colour is added only when ExchangeName.VALR is among the
            // permissioned full-trade exchanges. Otherwise its grid swatch falls back to red and
            // its line gets no set colour.
            if (WinFormsServiceProvider.CredentialsManager.GetPermissionedFullTradeExchanges().Contains(MITEVEX.WebService.Models.ExchangeName.VALR))
            {
                _endPointColors.Add("api.valr.com", Color.FromArgb(92,166,213));                
            }

            SetupChart();
            Sandwich.Forms.Utils.SetDataGridDoubleBuffered(dataGridView1);

            // The same instant is used for both clock fields and for the panel's comparison, so
            // the local source's clock difference is zero.
            DateTime currentPcTime = DateTime.Now.ToUniversalTime();
            _localTimeData = new MITEVEX.Engine.Time.TimeData
            {
                Source = "Local PC time",
                PCClockTimeUTC = currentPcTime,
                ServerTimeUTC = currentPcTime
            };

            // Created while _localTimePanel is still null and the dictionary is empty, so
            // CreateTimeDataPanelFor gives it Top 0; it is then moved to 10.
            _localTimePanel = CreateTimeDataPanelFor(currentPcTime, _localTimeData.GetDTO());
            _localTimePanel.Top = 10;

            // Seeds the label text and the indicator status from the monitor's last check, because
            // the status-changed subscription only starts in Load.
            bool unstable = WinFormsServiceProvider.OnlineMonitor.StatusAtLastCheck == OnlineStatus.Unstable ? true : false;
            OnlineStatusChanged(new MITEVEX.Utilities.OnlineMonitorEventArgs(WinFormsServiceProvider.OnlineMonitor.OnlineAtLastCheck, unstable));

            // Removed again in Dispose.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        /// <summary>
        /// Async void event handler. Its caller cannot observe an exception, so any exception is
        /// caught and logged here, and a failure while logging is swallowed.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                await this.SetThemeColors();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Reapplies the grid, header and panel colours, sets the chart's background and data-label
        /// colours from the current theme, then redraws the chart. Called from Load and on each
        /// theme change.
        /// </summary>
        private async Task SetThemeColors()
        {

            ThemeDGV.ApplyColorSchemeToDGV(dataGridView1);
            ThemeHeaderPanel.ApplyColorSchemeToHeaderPanel(pnlHeader);

            this.BackColor = ThemeColors.DGV_BackColor;
            _localTimePanel.BackColor = ThemeColors.DGV_BackColor;
            foreach (TimeDataPanel tdp in _timeDataPanels.Values)
            {
                tdp.BackColor = ThemeColors.DGV_BackColor;
            }

            Color chartBackColor = ThemeColors.WB_BackColor;
            // Colours reach the chart as CSS rgb() strings. For example, R=30, G=30, B=30 gives
            // rgb(30,30,30).
            string backColor = $"rgb({chartBackColor.R},{chartBackColor.G},{chartBackColor.B})";
            this._chart.chart.Appearance.backgroundColor.stops.Add(new object[] { 0, backColor });
            _chart.chart.Appearance.backgroundColor.linearGradient = new int[4];

            Color datalabelsColor = ThemeColors.WB_HeaderForeColor;
            string desiredColor = $"rgb({datalabelsColor.R},{datalabelsColor.G},{datalabelsColor.B})";
            this._chart.chart.PlotOptions.dataLabels.style.color = desiredColor;

            _chart.chart.PlotOptions.dataLabels.style.textOutline = "none";

            await _chart.Display();
        }

        /// <summary>
        /// Builds a new LineChart with fixed appearance, the three band series, an x axis without
        /// labels and a y axis capped at 100 ms, then docks it in pnlPingChart. It runs in the
        /// constructor, before SetThemeColors and Load work on the new _chart.
        /// </summary>
        private void SetupChart()
        {
            _chart.BackColor = this.BackColor;

            _chart = new LineChart();

            Color chartBackColor = ThemeColors.WB_BackColor;
            string backColor = $"rgb({chartBackColor.R},{chartBackColor.G},{chartBackColor.B})";
            this._chart.chart.Appearance.backgroundColor.stops.Add(new object[] { 0, backColor });
            _chart.chart.Appearance.backgroundColor.linearGradient = new int[4];

            Color datalabelsColor = ThemeColors.WB_HeaderForeColor;
            string desiredColor = $"rgb({datalabelsColor.R},{datalabelsColor.G},{datalabelsColor.B})";
            this._chart.chart.PlotOptions.dataLabels.style.color = desiredColor;

            _chart.chart.PlotOptions.dataLabels.style.textOutline = "none";

            // The chart control is disabled and has no tooltip or legend, so it serves as a
            // display only.
            _chart.Enabled = false;
            _chart.chart.Appearance.width = "100%";
            _chart.chart.Appearance.height = "100%";
            _chart.chart.Legend.enabled = false;
            _chart.chart.Title.text = "";
            _chart.chart.PlotOptions.animation = false;
            _chart.chart.ChartTooltip.enabled = false;
            // Normal stacking piles the three band series into consecutive bands. The ping lines
            // avoid piling because AddSeries gives each one its own stack.
            _chart.chart.PlotOptions.stacking = Stacking.normal;
            SetupAreaSeries();

            Axis xAxis = new Axis();
            xAxis.labels.enabled = false;
            xAxis.tickLength = 0;
            _chart.chart.XAxis.Axes.Add(xAxis);

            #region Y Axis

            Axis yAxis = new Axis();
            // Starting ceiling. UpdatePingsChart only raises it, in steps of 100 ms, and never
            // lowers it.
            yAxis.max = 100;
            yAxis.title.text = "Round trip (ms)";
            this._chart.chart.YAxis.Axes.Add(yAxis);

            #endregion Y Axis

            this.pnlPingChart.Controls.Add(_chart);

            _chart.Dock = DockStyle.Fill;

        }

        /// <summary>
        /// Creates the Good, Int and Bad area series. They share stack 1 and start empty, and
        /// UpdateRangeSeries later fills each with 300 per point. Only Good starts visible.
        /// UpdatePingsChart toggles the series by index, so their positions 0 (Bad), 1 (Int) and 2
        /// (Good) must not change.
        /// </summary>
        private void SetupAreaSeries()
        {
            #region GOOD

            Serie goodData = new Serie();
            goodData.name = "Good";
            goodData.type = RenderType.area;
            goodData.data = new object[] { };
            goodData.color = HexConverter(Color.FromArgb(50, 0, 255, 0));
            goodData.showInLegend = false;
            goodData.marker.enabled = false;
            goodData.stack = 1;
            goodData.visible = true;

            #endregion

            #region INTERMEDIARY

            Serie intData = new Serie();
            intData.name = "Int";
            intData.type = RenderType.area;
            intData.data = new object[] { };
            intData.color = HexConverter(Color.FromArgb(50, 125, 125, 0));
            intData.showInLegend = false;
            intData.marker.enabled = false;
            intData.stack = 1;
            intData.visible = false;

            #endregion

            #region BAD

            Serie badData = new Serie();
            badData.name = "Bad";
            badData.type = RenderType.area;
            badData.data = new object[] { };
            badData.color = HexConverter(Color.FromArgb(50, 255, 0, 0));
            badData.showInLegend = false;
            badData.marker.enabled = false;
            badData.stack = 1;
            badData.visible = false;

            #endregion

            // order added to "Series" determines the stacking order
            this._chart.chart.Series.Add(badData);
            this._chart.chart.Series.Add(intData);
            this._chart.chart.Series.Add(goodData);
        }

        /// <summary>
        /// Formats the colour as #RRGGBBAA with alpha last. For example, FromArgb(50, 255, 0, 0)
        /// gives #FF000032, since 50 is 0x32.
        /// </summary>
        private string HexConverter(Color c)
        {
            return "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2") + c.A.ToString("X2");
        }

        /// <summary>
        /// Themes and displays the chart and starts the timer before subscribing, so handler
        /// callbacks find a chart that is already displayed.
        /// </summary>
        private async void frmInternetHealth_Load(object sender, EventArgs e)
        {
            try
            {
                base.CenterToParent();

                await SetThemeColors();

                // Columns are bound only through the designer's DataPropertyName values; with auto
                // generation on, the grid could add extra columns from EndPointHealth.
                this.dataGridView1.AutoGenerateColumns = false;

                this.dataGridView1.AllowUserToOrderColumns = false;
                this.dataGridView1.AllowUserToResizeColumns = false;
                this.dataGridView1.ClearSelection();
                this.dataGridView1.ReadOnly = true;
                // A null round-trip value shows as a blank cell instead of the grid's default null
                // text.
                this.RoundTrip.DefaultCellStyle.NullValue = "";
                this.AverageRoundTrip.DefaultCellStyle.NullValue = "";
                await _chart.Display();

                this.timer1.Start();

                // Each Subscribe here is paired with an UnSubscribe in Dispose, using the same
                // handler.
                WinFormsServiceProvider.Heart.SubscribeToHeartbeatTick(MITEVEX.Models.EngineModels.SWSubscribeType.Subscribe, Heart_OnHeartbeatTick);
                WinFormsServiceProvider.OnlineMonitor.SubscribeToOnlineStatusChanged(MITEVEX.Models.EngineModels.SWSubscribeType.Subscribe, OnlineMonitor_OnlineStatusChanged);
                WinFormsServiceProvider.OnlineMonitor.SubscribeToInternetHealthUpdated(MITEVEX.Models.EngineModels.SWSubscribeType.Subscribe, OnlineMonitor_InternetHealthUpdated);
                WinFormsServiceProvider.OnlineMonitor.SubscribeToPings(MITEVEX.Models.EngineModels.SWSubscribeType.Subscribe, OnlineMonitor_PingsCompleted);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, nameof(frmInternetHealth_Load));
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Shared by all three monitor handlers. A warning is logged on every fifth
        /// ObjectDisposedException, for example at counts 5, 10 and 15.
        /// </summary>
        private int _objectDisposedExceptionCounter = 0;
        /// <summary>
        /// Returns early once the form is disposed or closing; otherwise it passes the list
        /// straight to UpdateTable.
        /// </summary>
        private async Task OnlineMonitor_InternetHealthUpdated(List<EndPointHealth> e)
        {
            try
            {
                if (this.IsDisposed)
                {
                    return;
                }

                if (IsClosing)
                {
                    return;
                }

                UpdateTable(e);
            }
            catch (ObjectDisposedException ode)
            {
                // The exception object itself is discarded; only the count is kept.
                _ = ode;
                _objectDisposedExceptionCounter++;
                if (_objectDisposedExceptionCounter % 5 == 0)
                {
                    await WinFormsServiceProvider.Logger.LogWarningMessageOnce($"{this.Name} has encountered {_objectDisposedExceptionCounter} ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
                }
            }
            catch (Exception ex)
            {
                await _logger.Error(ex, nameof(OnlineMonitor_InternetHealthUpdated));
            }
        }

        /// <summary>
        /// Called from another thread, it re-enters itself on the UI thread through Invoke.
        /// IsClosing is checked again after the hop because the form may start closing while the
        /// call waits.
        /// </summary>
        private void UpdateTable(List<EndPointHealth> endPointHealth)
        {
            if (IsClosing)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                dataGridView1.Invoke(
                    new Action(() =>
                    {
                        UpdateTable(endPointHealth);
                    }));
                return;
            }

            if (IsClosing)
            {
                return;
            }

            // Binding the list replaces the whole grid content on each update. The rows'
            // DataBoundItem values are the EndPointHealth objects that CellPainting reads.
            dataGridView1.DataSource = endPointHealth;
        }

        /// <summary>
        /// Same guards and exception handling as the health handler; it forwards the ping replies
        /// to UpdatePingsChart.
        /// </summary>
        private async Task OnlineMonitor_PingsCompleted(Dictionary<string, List<SWPingReply>> e)
        {
            try
            {
                if (this.IsDisposed)
                {
                    return;
                }

                if (IsClosing)
                {
                    return;
                }

                UpdatePingsChart(e);
            }
            catch (ObjectDisposedException ode)
            {
                _ = ode;
                _objectDisposedExceptionCounter++;
                if (_objectDisposedExceptionCounter % 5 == 0)
                {
                    await WinFormsServiceProvider.Logger.LogWarningMessageOnce($"{this.Name} has encountered {_objectDisposedExceptionCounter} ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
                }
            }
            catch (Exception ex)
            {
                await _logger.Error(ex, nameof(OnlineMonitor_PingsCompleted));
            }
        }

        /// <summary>
        /// Rescales the y axis, shows as many band series as the worst ping needs, adds a line
        /// series for each new endpoint and pushes each endpoint's round-trip times as that series'
        /// data.
        /// </summary>
        private void UpdatePingsChart(Dictionary<string, List<SWPingReply>> pingReplies)
        {
            if (IsClosing)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                _chart.Invoke(
                    new Action(() =>
                    {
                        UpdatePingsChart(pingReplies);
                    }));
                return;
            }

            if (IsClosing)
            {
                return;
            }

            // A null reply counts as 300 ms, so any lost ping shows at least the Good and Int
            // bands. An empty dictionary or an empty reply list makes Max throw, and the caller's
            // general catch logs it.
            decimal maxPing = pingReplies.Max(x => x.Value.Max(y => y?.RoundTripTime ?? 300));

            // Rounds up to the next hundred: 432 ms gives 500, and 300 gives 300. The axis is
            // redrawn only when this exceeds the current max.
            double newMaxPing = Math.Ceiling(Convert.ToDouble(maxPing) / 100.0) * 100.0;
            if (newMaxPing > _chart.chart.YAxis.Axes[0].max)
            {
                _chart.chart.YAxis.Axes[0].max = newMaxPing;
                _chart.Display();
            }
            // Visibility is set by index: 2 is Good, 1 is Int and 0 is Bad. For example, a maxPing
            // of 450 shows Good and Int, and 650 shows all three.
            if (maxPing < 300)
            {
                _chart.SetSeriesVisibility(2, true);
                _chart.SetSeriesVisibility(1, false);
                _chart.SetSeriesVisibility(0, false);
            }
            else if (maxPing < 600)
            {
                _chart.SetSeriesVisibility(2, true);
                _chart.SetSeriesVisibility(1, true);
                _chart.SetSeriesVisibility(0, false);
            }
            else
            {
                _chart.SetSeriesVisibility(2, true);
                _chart.SetSeriesVisibility(1, true);
                _chart.SetSeriesVisibility(0, true);
            }

            foreach (var pingResult in pingReplies)
            {
                // Series are matched by name, which is the ping dictionary key; a key not seen
                // before gets a new line series first.
                int countOfSeries = _chart.chart.Series.Count(x => x.name == pingResult.Key);
                if (countOfSeries == 0)
                {
                    this.AddSeries(pingResult.Key, pingResult.Key);
                }

                Serie serie = _chart.chart.Series.SingleOrDefault(x => x.name == pingResult.Key);
                // Each reply becomes one point, and a null reply becomes a null point in the line.
                List<object> dataSet = pingResult.Value.Select(x => (object)(x?.RoundTripTime)).ToList();
                serie.data = dataSet.ToArray();
                _chart.UpdateSeriesData(_chart.chart.Series.IndexOf(serie), serie.data);
            }

            // The bands are sized to the longest reply list so they span the widest line.
            UpdateRangeSeries(pingReplies.Max(x => x.Value.Count));
        }

        /// <summary>
        /// Rebuilds the three band series only when the point count changes, checking series 0
        /// alone. One array filled with 300 is shared by all three, so each stacked band is 300 ms
        /// tall, matching the 300 and 600 ms thresholds in UpdatePingsChart.
        /// </summary>
        private void UpdateRangeSeries(int count)
        {
            if (_chart.chart.Series[0].data.Count() == count)
            {
                return;
            }

            object[] objs = new object[count];
            objs.AsSpan().Fill(300);
            _chart.chart.Series[0].data = objs;
            _chart.chart.Series[1].data = objs;
            _chart.chart.Series[2].data = objs;
            _chart.UpdateSeriesData(0, objs);
            _chart.UpdateSeriesData(1, objs);
            _chart.UpdateSeriesData(2, objs);
        }

        /// <summary>
        /// Called off the UI thread, it reruns itself through Invoke and returns the series built
        /// there. Each new line gets a stack equal to the current series count, which is at least 3
        /// because of the bands. Lines therefore stack neither on the bands nor on each other. Each
        /// added series triggers a full chart redraw.
        /// </summary>
        private Serie AddSeries(string address, string legendText)
        {
            Serie newSeries = new Serie();
            newSeries.name = address;

            if (this.InvokeRequired)
            {
                _chart.Invoke(new MethodInvoker(delegate ()
                {
                    newSeries = AddSeries(address, legendText);
                }));
            }
            else
            {
                newSeries.stack = _chart.chart.Series.Count;
                newSeries.marker.enabled = false;
                newSeries.type = RenderType.line;
                if (_endPointColors.ContainsKey(legendText))
                {
                    newSeries.color = StaticUtilities.HexConverter(_endPointColors[legendText]);
                }
                
                _chart.chart.Series.Add(newSeries);
                _chart.Display();
            }

            return newSeries;
        }

        /// <summary>
        /// Only sets the flag. The unsubscriptions happen in Dispose, so handlers can still be
        /// called between closing and disposal and rely on this flag.
        /// </summary>
        private void frmInternetHealth_FormClosing(object sender, FormClosingEventArgs e)
        {
            IsClosing = true;
        }

        /// <summary>
        /// Marshals to the UI thread through Invoke; IsClosing is checked once, before the hop.
        /// </summary>
        private async Task OnlineMonitor_OnlineStatusChanged(OnlineMonitorEventArgs e)
        {
            try
            {
                if (IsClosing)
                {
                    return;
                }

                if (this.InvokeRequired)
                {
                    this.Invoke(
                        new Action(() =>
                        {
                            OnlineStatusChanged(e);
                        }));
                    return;
                }

                OnlineStatusChanged(e);
            }
            catch (ObjectDisposedException ode)
            {
                _ = ode;
                _objectDisposedExceptionCounter++;
                if (_objectDisposedExceptionCounter % 5 == 0)
                {
                    await WinFormsServiceProvider.Logger.LogWarningMessageOnce($"{this.Name} has encountered {_objectDisposedExceptionCounter} ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
                }
            }
            catch (Exception ex)
            {
                await _logger.Error(ex, nameof(OnlineMonitor_OnlineStatusChanged));
            }
        }

        /// <summary>
        /// The label text follows e.IsOnline, while the indicator colour follows e.Status through
        /// _onlineStatus. Going online restarts the timer. Going offline stops it, after refreshing
        /// every oracle panel once with the DTO of a new, empty TimeData.
        /// </summary>
        private void OnlineStatusChanged(OnlineMonitorEventArgs e)
        {
            _onlineStatus = e.Status;
            if (e.IsOnline)
            {
                string status = "Online";
                if(_onlineStatus == OnlineStatus.Unstable)
                {
                    status = "Unstable";
                }

                this.lblOnlineStatus.Text = status;
                this.timer1.Start();
            }
            else
            {
                DateTime currentPcTime = DateTime.Now.ToUniversalTime();
                MITEVEX.Engine.Time.TimeData timeData = new MITEVEX.Engine.Time.TimeData();

                this.lblOnlineStatus.Text = "Offline";
                this.timer1.Stop();

                foreach (KeyValuePair<string, TimeDataPanel> kvp in _timeDataPanels)
                {
                    kvp.Value.UpdateLabels(currentPcTime, timeData.GetDTO());
                }
            }
        }

        /// <summary>
        /// Refreshes the clock panels on each tick. Because this is async void, exceptions are
        /// caught and logged here.
        /// </summary>
        private async void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                UpdateTimeLabels();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(timer1_Tick));
                }
                catch (Exception)
                {
                }
            }    
        }

        /// <summary>
        /// Refreshes the local panel on every tick, but the oracle panels only once a heartbeat has
        /// delivered an oracle time. Under the lock it creates or refreshes a panel for the oracle
        /// result and for each constituent. Invalid times only refresh panels that already exist,
        /// so a source first seen as invalid gets no row.
        /// </summary>
        private void UpdateTimeLabels()
        {
            DateTime currentPcTime = DateTime.Now.ToUniversalTime();

            this._localTimeData = new MITEVEX.Engine.Time.TimeData
            {
                Source = "Local PC time",
                PCClockTimeUTC = currentPcTime,
                ServerTimeUTC = currentPcTime
            };

            this._localTimePanel.UpdateLabels(currentPcTime, this._localTimeData.GetDTO());

            if (this._oracleTime == null)
            {
                return;
            }

            lock (_oracleTimeLockObject)
            {
                #region RESOLVE OR CREATE TIME DATA PANEL

                if (!_timeDataPanels.TryGetValue(_oracleTime.OracleTime.Source, out TimeDataPanel tdp))
                {
                    tdp = CreateTimeDataPanelFor(currentPcTime, _oracleTime.OracleTime);
                    _timeDataPanels.Add(_oracleTime.OracleTime.Source, tdp);
                }
                else
                {
                    tdp.UpdateLabels(currentPcTime, _oracleTime.OracleTime);
                }

                foreach (TimeDataDTO constituent in _oracleTime.Constituents)
                {
                    if (!_timeDataPanels.TryGetValue(constituent.Source, out tdp))
                    {
                        tdp = CreateTimeDataPanelFor(currentPcTime, constituent);
                        _timeDataPanels.Add(constituent.Source, tdp);
                    }
                    else
                    {
                        tdp.UpdateLabels(currentPcTime, constituent);
                    }
                }

                foreach (TimeDataDTO constituent in _oracleTime.InvalidTimes)
                {
                    if (_timeDataPanels.TryGetValue(constituent.Source, out tdp))
                    {
                        tdp.UpdateLabels(currentPcTime, constituent);
                    }
                }

                #endregion RESOLVE OR CREATE TIME DATA PANEL
            }
        }

        #region EVENT HANDLERS

        /// <summary>
        /// Only stores the oracle time and awaits nothing; the timer applies it to the UI later, so
        /// this touches no controls.
        /// </summary>
        private async Task Heart_OnHeartbeatTick(HeartbeatTick e)
        {
            if (IsClosing)
            {
                return;
            }

            lock (_oracleTimeLockObject)
            {
                _oracleTime = e.OracleTime;
            }
        }

        #endregion EVENT HANDLERS

        /// <summary>
        /// Draws a 13 px status circle at x 2, centred vertically; the label's 23 px left padding
        /// keeps the text clear of it. With a 48 px label, the bounds height is 47 and the circle
        /// top is (47 - 13) / 2 = 17. Loading and any other status use OM_Loading.
        /// </summary>
        private async void lblOnlineStatus_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Graphics gfx = e.Graphics;
                gfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                var bounds = new Rectangle(0, 0, this.lblOnlineStatus.Width - 1, this.lblOnlineStatus.Height - 1);
                int circleSize = 13;
                var circleBounds = new Rectangle(2, (bounds.Height - circleSize) / 2, circleSize, circleSize);

                Color circleColor;
                switch (_onlineStatus)
                {
                    case OnlineStatus.Online:
                        circleColor = ThemeColors.OM_Online;
                        break;
                    case OnlineStatus.Unstable:
                        circleColor = ThemeColors.OM_Unstable;
                        break;
                    case OnlineStatus.Offline:
                        circleColor = ThemeColors.OM_Offline;
                        break;
                    case OnlineStatus.Loading:
                    default:
                        circleColor = ThemeColors.OM_Loading;
                        break;
                }

                gfx.FillEllipse(new SolidBrush(circleColor), circleBounds);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(lblOnlineStatus_Paint));
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Places each new panel 20 px below the lowest existing oracle panel, or 20 px below the
        /// local panel for the first one. The local panel is at 10, then the rows follow at 30, 50
        /// and so on.
        /// </summary>
        private TimeDataPanel CreateTimeDataPanelFor(DateTime currentPCTime, TimeDataDTO constituent)
        {
            TimeDataPanel tdp = new TimeDataPanel(currentPCTime, constituent);
            int topValue = _localTimePanel == null ? 0 : _localTimePanel.Top + 20;
            if (_timeDataPanels.Count > 0)
            {
                topValue = _timeDataPanels.Values.Max(x => x.Top) + 20;
            }

            tdp.Left = 12;
            tdp.AutoSize = true;
            tdp.Parent = pnlTimeLabels;
            tdp.Top = topValue;
            return tdp;
        }

        /// <summary>
        /// Unsubscribes from the theme event and all four services before base disposal, so they no
        /// longer hold or call this form's handlers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this.timer1.Stop();
            this.timer1.Dispose();
            ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;

            WinFormsServiceProvider.Heart.SubscribeToHeartbeatTick(MITEVEX.Models.EngineModels.SWSubscribeType.UnSubscribe, Heart_OnHeartbeatTick);
            WinFormsServiceProvider.OnlineMonitor.SubscribeToOnlineStatusChanged(MITEVEX.Models.EngineModels.SWSubscribeType.UnSubscribe, OnlineMonitor_OnlineStatusChanged);
            WinFormsServiceProvider.OnlineMonitor.SubscribeToInternetHealthUpdated(MITEVEX.Models.EngineModels.SWSubscribeType.UnSubscribe, OnlineMonitor_InternetHealthUpdated);
            WinFormsServiceProvider.OnlineMonitor.SubscribeToPings(MITEVEX.Models.EngineModels.SWSubscribeType.UnSubscribe, OnlineMonitor_PingsCompleted);

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Custom-draws only the colour column, found by its empty header text, and only in data
        /// rows; header cells and row-header cells return early and keep the default painting.
        /// </summary>
        private async void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                DataGridView dataGridView = (DataGridView)sender;
                if (e.ColumnIndex < 0) return;
                DataGridViewColumn column = dataGridView.Columns[e.ColumnIndex];
                if (e.RowIndex < 0) return;
                if (column.HeaderText != "") return;

                Graphics gfx = e.Graphics;
                // Insets the cell by one pixel on each side; only its size feeds the line position
                // below.
                Rectangle bounds = new Rectangle(e.CellBounds.X + 1, e.CellBounds.Y + 1, e.CellBounds.Width - 2, e.CellBounds.Height - 2);
                e.PaintBackground(e.ClipBounds, false);


                EndPointHealth health = (EndPointHealth)dataGridView.Rows[e.RowIndex].DataBoundItem;

                int lineHeight = 2;
                // For example, a 30 x 22 cell gives bounds of 28 x 20, so the line is 18 px long
                // starting at x+5, at a y offset of (20 - 2) / 2 + 2 = 11.
                Rectangle lineBounds = new Rectangle(e.CellBounds.X + 5, e.CellBounds.Y + ((bounds.Height - lineHeight) / 2) + lineHeight, bounds.Width - 10, lineHeight);

                // Endpoints without an entry in _endPointColors get ThemeColors.Red.
                var lineColor = ThemeColors.Red;
                if (_endPointColors.ContainsKey(health.EndPoint))
                {
                    lineColor = _endPointColors[health.EndPoint];
                }
                gfx.DrawLine(new Pen(lineColor, lineHeight), new Point(lineBounds.X, lineBounds.Y), new Point(lineBounds.X + lineBounds.Width, lineBounds.Y));

                // Marks the cell as painted, so the grid does not draw its own content over the
                // line.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(dataGridView1_CellPainting));
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
