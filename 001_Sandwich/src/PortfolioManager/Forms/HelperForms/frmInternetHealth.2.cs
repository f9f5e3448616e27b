/*
 * Shows network health in one window: a grid of per-endpoint ping statistics, a line chart of
 * recent round trip times over coloured latency bands, rows of clock readings comparing the local
 * PC time with other time sources, and a status label with a coloured dot. Data arrives through
 * events from the OnlineMonitor and Heart singletons, and a WinForms timer redraws the clock rows.
 * The events are subscribed in the Load handler and removed in Dispose. Monitor handlers may run
 * off the UI thread, so they marshal through Invoke and check IsClosing both before and after the
 * hop. Heartbeat ticks only store the latest oracle snapshot under a lock; the timer reads it and
 * builds or refreshes one TimeDataPanel per source.
 */
using HighCharts.UI.Controls;
using HighCharts.UI.Utilities;
using HighCharts.Wrapper.Core;
using HighCharts.Wrapper.Core.Data.Chart;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.OnlineMonitors;
using MITEVEX.Engine.Time;
using MITEVEX.WebService.Models;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms.HelperForms
{
	/// <summary>
	/// The constructor builds the chart and the local clock row. Load applies the theme, starts the
	/// timer and subscribes to events. FormClosing raises IsClosing, and Dispose unsubscribes.
	/// </summary>
	public class frmInternetHealth : Form
    {
        #region fields
        /// <summary>
        /// Set once in FormClosing and never cleared; every event path returns early when it is
        /// true, so no update lands on a closing form.
        /// </summary>
        private bool IsClosing;
        private Logger? _logger = Loggers.Instance.LoggerSync;
        /// <summary>
        /// One panel per time source name, stacked vertically under the local-time panel; the local
        /// panel itself is not stored here.
        /// </summary>
        private Dictionary<string, TimeDataPanel> _timeDataPanels = new Dictionary<string, TimeDataPanel>();
		/// <summary>
		/// Last status seen by OnlineStatusChanged; the status label's paint handler reads it to
		/// pick the dot colour.
		/// </summary>
		private OnlineStatus _onlineStatus;
        /// <summary>
        /// Latest oracle snapshot from the heartbeat; it is null until the first tick, and it is
        /// written and read under _oracleTimeLockObject.
        /// </summary>
        private SWOracleTime? _oracleTime;
        private TimeData _localTimeData;
        private TimeDataPanel _localTimePanel;
        /// <summary>
        /// Line colours keyed by endpoint host, used both for the chart series and for the swatch
        /// cell in the grid; the constructor may add one more entry.
        /// </summary>
        private readonly Dictionary<string, Color> _endPointColors = new Dictionary<string, Color>
        {
            { "www.google.com", Color.Blue },
            { "www.microsoft.com", Color.Green },
            { "api.binance.com", Color.FromArgb(252, 212, 52) },
            { "www.bitmex.com", Color.FromArgb(236, 103, 106) },
            { "www.bybit.com", Color.FromArgb(232, 138, 16) },
            { "www.deribit.com", Color.FromArgb(144, 195, 212) },
            { "api.dydx.exchange", Color.FromArgb(191, 219, 74) },
            { "api.huobi.pro", Color.FromArgb(118, 196, 150) },
            { "api.kraken.com", Color.FromArgb(251, 150, 67) },
            { "www.okx.com", Color.FromArgb(184, 193, 120) },
        };
        private LineChart _chart = new LineChart();

        private System.ComponentModel.IContainer components = null;
        private Sandwich.CustomControls.swLabel lblTitle;
        private Panel pnlMainContent;
        private Panel pnlOutputStats;
        private System.Windows.Forms.Timer timer1;
        private Sandwich.CustomControls.swLabel lblOnlineStatus;
        private Panel pnlTimeLabels;
        private DataGridView dataGridView1;
        private Panel pnlHeader;
        private Panel panel1;
        private Panel pnlPingChart;
        private DataGridViewTextBoxColumn ColumnColor;
        private DataGridViewTextBoxColumn EndPoint;
        private DataGridViewTextBoxColumn RoundTrip;
        private DataGridViewTextBoxColumn AverageRoundTrip;
        private DataGridViewTextBoxColumn Jitter;
        private DataGridViewTextBoxColumn PacketLoss;
        #endregion

        #region Constructors and Twin Destructors
        public frmInternetHealth()
		{
			InitializeComponent();

			//if entitled, show valr line
			if (CredentialsManager.Instance.GetPermissionedFullTradeExchanges().Contains(ExchangeName.Valr))
			{
				// The key must match the endpoint string the monitor reports for the colour to
				// apply; unmatched endpoints get the chart's default line colour and a red swatch.
				_endPointColors.Add("api.valr.com", Color.FromArgb(92, 166, 213));
			}

            SetupChart();
            Sandwich.Forms.Utils.SetDataGridDoubleBuffered(dataGridView1);
            var now = DateTime.Now.ToUniversalTime();
			_localTimeData = new TimeData()
			{
				Source = "Local PC time",
				Difference = 0,
				PCClockTimeUTC = now,
				ServerTimeUTC = now
			};
			// At this point _timeDataPanels is empty and _localTimePanel is still null, so the
			// helper places the panel at 0; it is moved to 10 on the next line.
			_localTimePanel = CreateTimeDataPanelFor(now, _localTimeData);
			_localTimePanel.Top = 10;

            bool unstable = OnlineMonitor.Instance.StatusAtLastCheck == OnlineStatus.Unstable;
            // Seeds the label text, status dot and timer from the monitor's last check, because no
            // status event may arrive for some time after the form opens.
            OnlineStatusChanged(new OnlineMonitorEventArgs(OnlineMonitor.Instance.OnlineAtLastCheck, unstable));
            // Subscribed here rather than in Load, and removed in Dispose.
            Theming.ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        /// <summary>
        /// Async void handler: an exception from SetThemeColors would have no caller to reach, so
        /// it is logged here.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                await SetThemeColors();
            }
            catch (Exception x)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(x);
            }
        }

        /// <summary>
        /// Reapplies theme colours to the grid, the header, every time panel and the chart, then
        /// redraws the chart. Each call appends one more background stop to the chart's stop list.
        /// </summary>
        private async Task SetThemeColors()
        {
            ThemeDGV.ApplyColorSchemeToDGV(dataGridView1);
            ThemeHeaderPanel.ApplyColorSchemeToHeaderPanel(pnlHeader);

            this.BackColor = ThemeColors.DGV_BackColor;
            _localTimePanel.BackColor = ThemeColors.DGV_BackColor;
            foreach (TimeDataPanel panel in _timeDataPanels.Values)
            {
                panel.BackColor = ThemeColors.DGV_BackColor;
            }

            var chartBkgd = ThemeColors.WB_BackColor;
            // Chart colours are passed as CSS-style strings; for example, a back colour of
            // (30,30,30) becomes "rgb(30,30,30)".
            string chartBkgdStr = $"rgb({chartBkgd.R.ToString()},{chartBkgd.G.ToString()},{chartBkgd.B.ToString()})";

            _chart.chart.Appearance.backgroundColor.stops.Add(new object[] { 0, chartBkgdStr });
            _chart.chart.Appearance.backgroundColor.linearGradient = new int[] { 0, 0, 0, 0 };

            var chartFore = ThemeColors.WB_HeaderForeColor;
            string chartForeStr = $"rgb({chartFore.R.ToString()},{chartFore.G.ToString()},{chartFore.B.ToString()})";

            _chart.chart.PlotOptions.dataLabels.style.color = chartForeStr;
            _chart.chart.PlotOptions.dataLabels.style.textOutline = "none";

            await _chart.Display();
        }

        /// <summary>
        /// Builds the chart with theme colours, a fixed layout, three stacked background areas, a
        /// hidden x axis and a y axis starting at 100 ms, then docks it into pnlPingChart.
        /// </summary>
        private void SetupChart()
        {
            //chart
            _chart.BackColor = this.BackColor;

            _chart = new();
            var chartBkgd = ThemeColors.WB_BackColor;
            string chartBkgdStr = $"rgb({chartBkgd.R.ToString()},{chartBkgd.G.ToString()},{chartBkgd.B.ToString()})";

            _chart.chart.Appearance.backgroundColor.stops.Add(new object[] { 0, chartBkgdStr });
            _chart.chart.Appearance.backgroundColor.linearGradient = new int[] { 0, 0, 0, 0 };

            var chartFore = ThemeColors.WB_HeaderForeColor;
            string chartForeStr = $"rgb({chartFore.R.ToString()},{chartFore.G.ToString()},{chartFore.B.ToString()})";

            _chart.chart.PlotOptions.dataLabels.style.color = chartForeStr;
            _chart.chart.PlotOptions.dataLabels.style.textOutline = "none";

            _chart.Enabled = false;
            _chart.chart.Appearance.width = "100%";
            _chart.chart.Appearance.height = "100%";
            _chart.chart.Legend.enabled = false;
            _chart.chart.Title.text = "";
            _chart.chart.PlotOptions.animation = false;
            _chart.chart.ChartTooltip.enabled = false;
            // Normal stacking makes the three area series, which all use stack 1, pile on top of
            // each other to form consecutive latency bands.
            _chart.chart.PlotOptions.stacking = Stacking.Normal;

            SetupAreaSeries();

            Axis x_axis = new Axis();
            x_axis.labels.enabled = false;
            x_axis.tickLength = 0;
            _chart.chart.XAxis.Axes.Add(x_axis);

            Axis y_axis = new Axis();
            // Starting ceiling; UpdatePingsChart only ever raises it.
            y_axis.max = 100;
            y_axis.title.text = "Round trip (ms)";
            _chart.chart.YAxis.Axes.Add(y_axis);

            this.pnlPingChart.Controls.Add(_chart);

            _chart.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Adds the bands in the order Bad, Int, Good so they sit at indexes 0, 1 and 2, the
        /// indexes that UpdatePingsChart and UpdateRangeSeries rely on. Once each holds 300 per
        /// point, stacking forms three 300 ms bands that match the 300 and 600 ms thresholds used
        /// for visibility.
        /// </summary>
        private void SetupAreaSeries()
        {
            Serie serie4 = new Serie();
            serie4.name = "Good";
            serie4.type = RenderType.Area;
            serie4.data = new object[0];
            // Alpha 50 makes the band translucent; HexConverter turns this colour into
            // "#00FF0032".
            serie4.color = HexConverter(Color.FromArgb(50, 0, 255, 0));
            serie4.showInLegend = false;
            serie4.marker.enabled = false;
            serie4.stack = 1;
            serie4.visible = true;

            Serie serie3 = new Serie();
            serie3.name = "Int";
            serie3.type = RenderType.Area;
            serie3.data = new object[0];
            serie3.color = HexConverter(Color.FromArgb(50, 125,125,0));
            serie3.showInLegend = false;
            serie3.marker.enabled = false;
            serie3.stack = 1;
            serie3.visible = false;

            Serie serie2 = new Serie();
            serie2.name = "Bad";
            serie2.type = RenderType.Area;
            serie2.data = new object[0];
            serie2.color = HexConverter(Color.FromArgb(50, 255, 0, 0));
            serie2.showInLegend = false;
            serie2.marker.enabled = false;
            serie2.stack = 1;
            serie2.visible = false;

            _chart.chart.Series.Add(serie2);
            _chart.chart.Series.Add(serie3);
            _chart.chart.Series.Add(serie4);
        }

        /// <summary>
        /// Formats the colour as #RRGGBBAA with alpha last; for example, ARGB (50,255,0,0) gives
        /// "#FF000032".
        /// </summary>
        private string HexConverter(System.Drawing.Color c)
        {
            return "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2") + c.A.ToString("X2");
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Static, so one lock is shared by every open instance of this form; it guards _oracleTime
        /// between the heartbeat handler and the timer.
        /// </summary>
        private static readonly object _oracleTimeLockObject = new object();

        private async void frmInternetHealth_Load(object sender, EventArgs e)
		{
            try
            {
                this.CenterToParent();
                await SetThemeColors();

                dataGridView1.AutoGenerateColumns = false;
                dataGridView1.AllowUserToOrderColumns = false;
                dataGridView1.AllowUserToResizeColumns = false;
                dataGridView1.ClearSelection();
                dataGridView1.ReadOnly = true;
                // Null round trip values show as blank cells instead of the grid's default null
                // text.
                RoundTrip.DefaultCellStyle.NullValue = "";
                AverageRoundTrip.DefaultCellStyle.NullValue = "";

                await this._chart.Display();

                timer1.Start();

                // Subscriptions come last, so no monitor event reaches the grid or chart before
                // both are configured and displayed.
                Heart.Instance.OnHeartbeatTick += Heart_OnHeartbeatTick;
                OnlineMonitor.Instance.OnlineStatusChanged += OnlineMonitor_OnlineStatusChanged;
                OnlineMonitor.Instance.InternetHealthUpdated += OnlineMonitor_InternetHealthUpdated;
                OnlineMonitor.Instance.PingsCompleted += OnlineMonitor_PingsCompleted;
            }
            catch (Exception x)
            {
                Loggers.Instance?.LoggerSync?.Error(x);
            }
        }

        /// <summary>
        /// Binding happens in UpdateTable. An ObjectDisposedException from a form torn down
        /// mid-update is swallowed, and other errors are logged.
        /// </summary>
        private void OnlineMonitor_InternetHealthUpdated(object? sender, List<EndPointHealth> e)
        {
            try
            {
                if (this.IsDisposed)
                {
                    return;
                }

                if (this.IsClosing)
                {
                    return;
                }

                UpdateTable(e);
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception x)
            {
                _logger.Error(x);
            }
        }

        /// <summary>
        /// Rebinds the grid to the new list on every call; when called off the UI thread, it
        /// re-enters itself through Invoke.
        /// </summary>
        private void UpdateTable(List<EndPointHealth> endPointHealth)
        {
            if (this.IsClosing)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                dataGridView1.Invoke(new Action(() =>
                {
                    UpdateTable(endPointHealth);
                })); //CLOSEDISPOSED
                return;
            }

            // Checked again after the Invoke hop, because closing may have begun while the call
            // waited for the UI thread.
            if (this.IsClosing)
            {
                return;
            }

            // Each column reads its value through its DataPropertyName (EndPoint,
            // LastRoundTripTime, AvgRoundTripTime, Jitter, PacketLoss). AutoGenerateColumns is
            // off, so no other properties appear.
            dataGridView1.DataSource = endPointHealth;
        }

        private void OnlineMonitor_PingsCompleted(object? sender, Dictionary<string, List<SWPingReply>?> e)
        {
            try
            {
                if (this.IsDisposed)
                {
                    return;
                }

                if (this.IsClosing)
                {
                    return;
                }

                UpdatePingsChart(e);
            }
            catch (ObjectDisposedException)
            {
            } 
            catch (Exception x)
            {
                _logger.Error(x);
            }
		}

		/// <summary>
		/// Redraws the chart from a map of endpoint to its recent replies, in this order: grow the
		/// y axis, choose the visible bands, push one line series per endpoint, then resize the
		/// band data.
		/// </summary>
		private void UpdatePingsChart(Dictionary<string, List<SWPingReply>?> pingReplies)
		{
			if (this.IsClosing)
			{
				return;
			}

			if (this.InvokeRequired)
            {
                _chart.Invoke(new Action(() =>
				{
					UpdatePingsChart(pingReplies);
				})); //CLOSEDISPOSED
				return;
            }

            if (this.IsClosing)
            {
                return;
            }

            // A null reply counts as 300 ms, so a single missing reply makes the slowest time at
            // least 300 and reveals the middle band.
            decimal maxTime = pingReplies.Max(x => x.Value.Max(y => y?.RoundTripTime ?? 300));
			// Rounds up to the next hundred: a maxTime of 237 gives 2.37, ceiling 3, so y_max is
			// 300. The axis only grows, so later faster pings keep the larger scale.
			double y_max = Math.Ceiling((Convert.ToDouble(maxTime) / 100)) * 100;
            if (y_max > _chart.chart.YAxis.Axes[0].max)
			{
                _chart.chart.YAxis.Axes[0].max = y_max;
				_chart.Display();
			}

			// Index 2 is always shown; index 1 joins from 300 ms and index 0 from 600 ms. For
			// example, a maxTime of 450 shows indexes 2 and 1.
			if (maxTime < 300)
			{
				_chart.SetSeriesVisibility(2, true);
				_chart.SetSeriesVisibility(1, false);
				_chart.SetSeriesVisibility(0, false);
			}
			else if (maxTime < 600)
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
				// An endpoint's series is created the first time its key is seen and is named
				// after the key, so the lookup below finds it.
				if (_chart.chart.Series.Count(x => x.name == pingResult.Key) == 0)
				{
					AddSeries(pingResult.Key, pingResult.Key);
				}

				Serie? series = _chart.chart.Series.SingleOrDefault(x => x.name == pingResult.Key);
				// A zero round trip or a null reply becomes a null point, which leaves a gap in
				// the line instead of plotting 0.
				List<object> data = pingResult.Value.Select(x => x?.RoundTripTime == 0 ? null : (object?)x?.RoundTripTime).ToList();
				series!.data = data.ToArray();

				// Pushes the new data to the rendered chart by the series' position in the list.
				_chart.UpdateSeriesData(_chart.chart.Series.IndexOf(series), (object[])series.data);
			}

			// The bands get as many points as the longest reply list, so they span the full width
			// of the lines.
			UpdateRangeSeries(pingReplies.Max(x => x.Value.Count));
		}

		/// <summary>
		/// Does nothing when the band length already matches. Otherwise all three bands share one
		/// array of count entries, each 300; for example, a count of 4 gives {300,300,300,300}.
		/// </summary>
		private void UpdateRangeSeries(int count)
		{
			if (((object[])_chart.chart.Series[0].data).Count() == count)
			{
				return;
			}

			object[] data = new object[count];
			Array.Fill(data, 300);

			_chart.chart.Series[0].data = data; //bad
			_chart.chart.Series[1].data = data; //int
			_chart.chart.Series[2].data = data; //good

            _chart.UpdateSeriesData(0, data); //bad
            _chart.UpdateSeriesData(1, data); //int
            _chart.UpdateSeriesData(2, data); //good
        }

        /// <summary>
        /// Creates and displays a line series for one endpoint. Off the UI thread, it reruns itself
        /// through Invoke and returns the series built there.
        /// </summary>
        private Serie AddSeries(string address, string legendText)
		{
			Serie newSeries = new Serie();
			newSeries.name = address;

			if (this.InvokeRequired)
			{ //CLOSEDISPOSED checked
				_chart.Invoke(new MethodInvoker(() =>
				{
					newSeries = AddSeries(address, legendText);
				}));

				return newSeries;
			}

            // Using the current series count as the stack gives each line its own stack of at
            // least 3, so lines are never summed with each other or with the bands on stack 1.
            newSeries.stack = _chart.chart.Series.Count;
            newSeries.marker.enabled = false;
            newSeries.type = RenderType.Line;

            // Endpoints without an entry keep the chart's default colour.
            if (_endPointColors.ContainsKey(legendText))
			{
				newSeries.color = StaticUtilities.HexConverter(_endPointColors[legendText]);
			}

            _chart.chart.Series.Add(newSeries);
            _chart.Display(); //CLOSEDISPOSED

            return newSeries;
        }
        #endregion

        #region Event Handlers

        private void frmInternetHealth_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Set before the form closes, so events in flight and queued Invoke callbacks stop
			// touching controls.
			IsClosing = true;
        }

        /// <summary>
        /// Monitor events may arrive on another thread. OnlineStatusChanged touches controls and
        /// the timer, so the call is marshalled to the UI thread.
        /// </summary>
        private void OnlineMonitor_OnlineStatusChanged(object? sender, OnlineMonitorEventArgs e)
        {
            try
            {
                if (this.IsClosing)
                {
                    return;
                }

                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() =>
                    {
                        OnlineStatusChanged(e);
                    })); //CLOSEDISPOSED
                    return;
                }
                else
                {
                    OnlineStatusChanged(e);
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception x)
            {
                _logger.Error(x);
            }
        }

        /// <summary>
        /// Shared by the constructor and the event handler. When online, it shows "Online" or
        /// "Unstable" and restarts the clock timer. When offline, it stops the timer and feeds each
        /// stored time panel an empty TimeData, replacing its readings.
        /// </summary>
        private void OnlineStatusChanged(OnlineMonitorEventArgs e)
        {
            _onlineStatus = e.Status;
            if (e.IsOnline)
            {
                lblOnlineStatus.Text = "Online";
                if (_onlineStatus == OnlineStatus.Unstable)
                {
                    lblOnlineStatus.Text = "Unstable";
                }
                timer1.Start();
            }
            else
            {
                var now = DateTime.Now.ToUniversalTime();
                var timeData = new TimeData();
                lblOnlineStatus.Text = "Offline";
                timer1.Stop();
                foreach (KeyValuePair<string, TimeDataPanel> kvp in _timeDataPanels)
                {
                    kvp.Value.UpdateLabels(now, timeData);
                }
            }
        }
		#endregion

		#region All The Timeheart Stuff
		/// <summary>
		/// The tick runs on the UI thread, so labels are updated directly; errors are logged rather
		/// than thrown out of the handler.
		/// </summary>
		private void timer1_Tick(object sender, EventArgs e)
		{
            try
            {
                this.UpdateTimeLabels();
            }
            catch (Exception x)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(x);
            }
        }

		/// <summary>
		/// Refreshes the local-time row first. Once a heartbeat has supplied a snapshot, it also
		/// refreshes the oracle row and one row per constituent source.
		/// </summary>
		private void UpdateTimeLabels()
		{
            var now = DateTime.Now.ToUniversalTime();
			// The local row always shows a Difference of 0 with both clocks set to now, so it
			// passes the 2500 ms freshness check in UpdateLabels.
			_localTimeData = new TimeData()
			{
				Source = "Local PC time",
				Difference = 0,
				PCClockTimeUTC = now,
				ServerTimeUTC = now
			};
			_localTimePanel.UpdateLabels(now, _localTimeData);

			if (_oracleTime == null)
			{
				return;
			}

			// Holds the lock for the whole pass, so the heartbeat cannot swap _oracleTime while
			// its parts are being read.
			lock (_oracleTimeLockObject)
			{
				TimeDataPanel oracleTimeData;
				// Rows are keyed by Source, so two readings with the same source share one panel.
				if (!_timeDataPanels.TryGetValue(_oracleTime.OracleTime.Source, out oracleTimeData))
				{
					oracleTimeData = CreateTimeDataPanelFor(now, _oracleTime.OracleTime);
					_timeDataPanels.Add(_oracleTime.OracleTime.Source, oracleTimeData);
				}
				else
				{
					oracleTimeData.UpdateLabels(now, _oracleTime.OracleTime);
				}

				foreach (TimeData timeData in _oracleTime.Constituents)
				{
					if (!_timeDataPanels.TryGetValue(timeData.Source, out oracleTimeData))
					{
						oracleTimeData = CreateTimeDataPanelFor(now, timeData);
						_timeDataPanels.Add(timeData.Source, oracleTimeData);
					}
					else
					{
						oracleTimeData.UpdateLabels(now, timeData);
					}
				}

				// Invalid times only refresh rows that already exist; a source first seen as
				// invalid gets no row.
				foreach (TimeData timeData in _oracleTime.InvalidTimes)
				{
					if (_timeDataPanels.TryGetValue(timeData.Source, out oracleTimeData))
					{
						oracleTimeData.UpdateLabels(now, timeData);
					}
				}
			}
		}

		/// <summary>
		/// Only stores the snapshot and leaves drawing to the timer on the UI thread, so this
		/// handler needs no Invoke.
		/// </summary>
		private void Heart_OnHeartbeatTick(object sender, HeartbeatTick e)
		{
			if (this.IsClosing)
			{
				return;
			}

			lock (_oracleTimeLockObject)
			{
				_oracleTime = e.OracleTime;
			}
		}

		/// <summary>
		/// Draws the status dot into the label's 23 px left padding: a 13 px circle at x 2, centred
		/// vertically. For a 48 px label, (47-13)/2 puts it at y 17.
		/// </summary>
		private void lblOnlineStatus_Paint(object sender, PaintEventArgs e)
		{
			try
			{
                var g = e.Graphics;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                var rectangle = new Rectangle(0, 0, lblOnlineStatus.Width - 1, lblOnlineStatus.Height - 1);
                var eclipseSize = 13;
                Rectangle eclipseContainer = new Rectangle(2, (rectangle.Height - eclipseSize) / 2, eclipseSize, eclipseSize);
                
                // Any status other than the three listed uses the loading colour.
                Color eclipseColor = _onlineStatus switch
                {
                    OnlineStatus.Online => ThemeColors.OM_Online,
                    OnlineStatus.Unstable => ThemeColors.OM_Unstable,
                    OnlineStatus.Offline => ThemeColors.OM_Offline,
                    _ => ThemeColors.OM_Loading
                };
                g.FillEllipse(new SolidBrush(eclipseColor), eclipseContainer);
            }
			catch (Exception x)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(x);
            }
        }

        /// <summary>
        /// Creates a row inside pnlTimeLabels 20 px below the lowest stored row. The first stored
        /// row goes 20 px under the local panel, for example at 30 when the local panel sits at 10,
        /// or at 0 while the local panel does not exist yet.
        /// </summary>
        private TimeDataPanel CreateTimeDataPanelFor(DateTime currentPCTime, TimeData constituent)
        {
            var panel = new TimeDataPanel(currentPCTime, constituent);

            // Calculate the Top position for the new panel
            int top;
            if (_timeDataPanels.Count == 0)
            {
                top = _localTimePanel is null ? 0 : _localTimePanel.Top + 20;
            }
            else
            {
                top = _timeDataPanels.Values.Max(x => x.Top) + 20;
            }

            panel.Left = 12;
            panel.AutoSize = true;
            panel.Parent = pnlTimeLabels;
            panel.Top = top;

            return panel;
        }
        #endregion

        //Handling closing the window
        //---------------------------
        #region Handling closing the window
        protected override void Dispose(bool disposing)
        {
            // Stops the clock timer and unhooks every singleton and theme handler before base
            // disposal, so those publishers no longer call into this form.
            timer1.Stop();
            timer1.Dispose();

            Heart.Instance.OnHeartbeatTick -= Heart_OnHeartbeatTick;
            OnlineMonitor.Instance.OnlineStatusChanged -= OnlineMonitor_OnlineStatusChanged;
            OnlineMonitor.Instance.InternetHealthUpdated -= OnlineMonitor_InternetHealthUpdated;
            OnlineMonitor.Instance.PingsCompleted -= OnlineMonitor_PingsCompleted;
            Theming.ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Custom-paints only data cells in the column with an empty header (the swatch column). It
        /// fills the background, then draws a 2 px horizontal line in the endpoint's colour, or red
        /// when the endpoint has no entry.
        /// </summary>
        private void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                var dgv = (DataGridView)sender;
                if (e.ColumnIndex < 0) return;
                var column = dgv.Columns[e.ColumnIndex];

                if (e.RowIndex < 0) return;
                if (column.HeaderText != "") return;

                var g = e.Graphics;
                var cellInflated = new Rectangle(e.CellBounds.X + 1, e.CellBounds.Y + 1, e.CellBounds.Width - 2, e.CellBounds.Height - 2);

                e.PaintBackground(e.ClipBounds, false);

                // Depends on UpdateTable having bound the grid to EndPointHealth items.
                EndPointHealth rowData = (EndPointHealth)dgv.Rows[e.RowIndex].DataBoundItem;

                var thickness = 2;
                // The line runs from 5 px inside the left edge to 7 px short of the right edge; in
                // a 30 px column it spans 18 px.
                Rectangle rectangleToFill = new Rectangle(e.CellBounds.X + 5, e.CellBounds.Y + (cellInflated.Height - thickness) / 2 + thickness, cellInflated.Width - 10, thickness);

                Color color = Sandwich.Theming.ThemeColors.Red;
                if (_endPointColors.ContainsKey(rowData.EndPoint)) 
                { 
                    color = _endPointColors[rowData.EndPoint];
                }

                g.DrawLine(new Pen(color, thickness), new Point(rectangleToFill.X, rectangleToFill.Y), new Point(rectangleToFill.X + rectangleToFill.Width, rectangleToFill.Y)); // Draw a line using the created pen.

                // Marks the cell as painted, so the grid skips its own drawing of it.
                e.Handled = true;
            }
            catch (Exception x)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(x);
            }
        }

        /// <summary>
        /// Builds the layout: a header holding the title and status label, a strip for the time
        /// rows at the top of the content, and below it the chart filling the left side with the
        /// grid docked right. It also creates the timer and attaches the Load, FormClosing and
        /// painting hooks.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInternetHealth));
            this.pnlMainContent = new Panel();
            this.pnlOutputStats = new Panel();
            this.pnlPingChart = new Panel();
            this.panel1 = new Panel();
            this.dataGridView1 = new DataGridView();
            this.pnlTimeLabels = new Panel();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.pnlHeader = new Panel();
            this.lblOnlineStatus = new Sandwich.CustomControls.swLabel();
            this.lblTitle = new Sandwich.CustomControls.swLabel();
            this.ColumnColor = new DataGridViewTextBoxColumn();
            this.EndPoint = new DataGridViewTextBoxColumn();
            this.RoundTrip = new DataGridViewTextBoxColumn();
            this.AverageRoundTrip = new DataGridViewTextBoxColumn();
            this.Jitter = new DataGridViewTextBoxColumn();
            this.PacketLoss = new DataGridViewTextBoxColumn();
            this.pnlMainContent.SuspendLayout();
            this.pnlOutputStats.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.pnlHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMainContent
            // 
            this.pnlMainContent.Controls.Add(this.pnlOutputStats);
            this.pnlMainContent.Controls.Add(this.pnlTimeLabels);
            this.pnlMainContent.Dock = DockStyle.Fill;
            this.pnlMainContent.Location = new Point(0, 48);
            this.pnlMainContent.Margin = new Padding(4, 3, 4, 3);
            this.pnlMainContent.Name = "pnlMainContent";
            this.pnlMainContent.Size = new Size(1454, 624);
            this.pnlMainContent.TabIndex = 18;
            // 
            // pnlOutputStats
            // 
            this.pnlOutputStats.Controls.Add(this.pnlPingChart);
            this.pnlOutputStats.Controls.Add(this.panel1);
            this.pnlOutputStats.Dock = DockStyle.Fill;
            this.pnlOutputStats.Location = new Point(0, 242);
            this.pnlOutputStats.Margin = new Padding(4, 3, 4, 3);
            this.pnlOutputStats.Name = "pnlOutputStats";
            this.pnlOutputStats.Size = new Size(1454, 382);
            this.pnlOutputStats.TabIndex = 2;
            // 
            // pnlPingChart
            // 
            this.pnlPingChart.Dock = DockStyle.Fill;
            this.pnlPingChart.Location = new Point(0, 0);
            this.pnlPingChart.Margin = new Padding(4, 3, 4, 3);
            this.pnlPingChart.Name = "pnlPingChart";
            this.pnlPingChart.Size = new Size(809, 382);
            this.pnlPingChart.TabIndex = 22;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.dataGridView1);
            this.panel1.Dock = DockStyle.Right;
            this.panel1.Location = new Point(809, 0);
            this.panel1.Margin = new Padding(4, 3, 4, 3);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new Padding(12, 0, 0, 0);
            this.panel1.Size = new Size(645, 382);
            this.panel1.TabIndex = 21;
            // 
            // dataGridView1
            // 
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
            this.ColumnColor,
            this.EndPoint,
            this.RoundTrip,
            this.AverageRoundTrip,
            this.Jitter,
            this.PacketLoss});
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.Location = new Point(12, 0);
            this.dataGridView1.Margin = new Padding(4, 3, 4, 3);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.Size = new Size(633, 382);
            this.dataGridView1.TabIndex = 20;
            this.dataGridView1.CellPainting += new DataGridViewCellPaintingEventHandler(this.dataGridView1_CellPainting);
            // 
            // pnlTimeLabels
            // 
            this.pnlTimeLabels.Dock = DockStyle.Top;
            this.pnlTimeLabels.Location = new Point(0, 0);
            this.pnlTimeLabels.Margin = new Padding(4, 3, 4, 3);
            this.pnlTimeLabels.Name = "pnlTimeLabels";
            this.pnlTimeLabels.Padding = new Padding(0, 115, 0, 0);
            this.pnlTimeLabels.Size = new Size(1454, 242);
            this.pnlTimeLabels.TabIndex = 19;
            // 
            // timer1
            // 
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.lblOnlineStatus);
            this.pnlHeader.Controls.Add(this.lblTitle);
            this.pnlHeader.Dock = DockStyle.Top;
            this.pnlHeader.Location = new Point(0, 0);
            this.pnlHeader.Margin = new Padding(4, 3, 4, 3);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new Size(1454, 48);
            this.pnlHeader.TabIndex = 19;
            // 
            // lblOnlineStatus
            // 
            this.lblOnlineStatus.Dock = DockStyle.Right;
            this.lblOnlineStatus.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblOnlineStatus.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblOnlineStatus.HideInPrivacyMode = false;
            this.lblOnlineStatus.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblOnlineStatus.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            this.lblOnlineStatus.Location = new Point(1310, 0);
            this.lblOnlineStatus.Margin = new Padding(4, 0, 4, 0);
            this.lblOnlineStatus.Name = "lblOnlineStatus";
            this.lblOnlineStatus.Padding = new Padding(23, 0, 0, 0);
            this.lblOnlineStatus.PrivacyModeReplacementText = "***";
            this.lblOnlineStatus.Size = new Size(144, 48);
            this.lblOnlineStatus.TabIndex = 18;
            this.lblOnlineStatus.Text = "Online";
            this.lblOnlineStatus.TextAlign = ContentAlignment.MiddleLeft;
            this.lblOnlineStatus.WidgetLabelFontSize = 15F;
            this.lblOnlineStatus.Paint += new PaintEventHandler(this.lblOnlineStatus_Paint);
            // 
            // lblTitle
            // 
            this.lblTitle.Dock = DockStyle.Left;
            this.lblTitle.Font = new Font("Segoe UI", 14F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblTitle.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblTitle.HideInPrivacyMode = false;
            this.lblTitle.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblTitle.LabelType = Sandwich.CustomControls.swLabel.Type.Heading;
            this.lblTitle.Location = new Point(0, 0);
            this.lblTitle.Margin = new Padding(4, 0, 4, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Padding = new Padding(12, 0, 0, 0);
            this.lblTitle.PrivacyModeReplacementText = "***";
            this.lblTitle.Size = new Size(933, 48);
            this.lblTitle.TabIndex = 17;
            this.lblTitle.Text = "Internet Health Monitor";
            this.lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            this.lblTitle.WidgetLabelFontSize = 15F;
            // 
            // ColumnColor
            // 
            this.ColumnColor.HeaderText = "";
            this.ColumnColor.Name = "ColumnColor";
            this.ColumnColor.ReadOnly = true;
            this.ColumnColor.Width = 30;
            // 
            // EndPoint
            // 
            this.EndPoint.DataPropertyName = "EndPoint";
            this.EndPoint.HeaderText = "End Point";
            this.EndPoint.Name = "EndPoint";
            this.EndPoint.ReadOnly = true;
            this.EndPoint.Width = 135;
            // 
            // RoundTrip
            // 
            this.RoundTrip.DataPropertyName = "LastRoundTripTime";
            this.RoundTrip.HeaderText = "Last Round Trip (ms)";
            this.RoundTrip.Name = "RoundTrip";
            this.RoundTrip.ReadOnly = true;
            this.RoundTrip.Width = 95;
            // 
            // AverageRoundTrip
            // 
            this.AverageRoundTrip.DataPropertyName = "AvgRoundTripTime";
            this.AverageRoundTrip.HeaderText = "Avg Round Trip (ms)";
            this.AverageRoundTrip.Name = "AverageRoundTrip";
            this.AverageRoundTrip.ReadOnly = true;
            this.AverageRoundTrip.Width = 95;
            // 
            // Jitter
            // 
            this.Jitter.DataPropertyName = "Jitter";
            this.Jitter.HeaderText = "Jitter (ms)";
            this.Jitter.Name = "Jitter";
            this.Jitter.ReadOnly = true;
            this.Jitter.Width = 95;
            // 
            // PacketLoss
            // 
            this.PacketLoss.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.PacketLoss.DataPropertyName = "PacketLoss";
            this.PacketLoss.HeaderText = "Packet Loss (%)";
            this.PacketLoss.Name = "PacketLoss";
            this.PacketLoss.ReadOnly = true;
            // 
            // frmInternetHealth
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1454, 672);
            this.Controls.Add(this.pnlMainContent);
            this.Controls.Add(this.pnlHeader);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(4, 3, 4, 3);
            this.Name = "frmInternetHealth";
            this.Text = "Sandwich - Internet Health Monitor";
            this.FormClosing += new FormClosingEventHandler(this.frmInternetHealth_FormClosing);
            this.Load += new EventHandler(this.frmInternetHealth_Load);
            this.pnlMainContent.ResumeLayout(false);
            this.pnlOutputStats.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.pnlHeader.ResumeLayout(false);
            this.ResumeLayout(false);
        }

		/// <summary>
		/// One row of the clock display: source name, adjusted time and delta, shown in three
		/// auto-sized labels at x 0, 100 and 210.
		/// </summary>
		private class TimeDataPanel : Panel
		{
			public TimeDataPanel(DateTime currentPCTime, TimeData constituent)
			{
				this.BackColor = Sandwich.Theming.ThemeColors.DGV_BackColor;

				Height = 10;

				Source = SetupLabel("", 0);               
				Time = SetupLabel("", 100);
				Delta = SetupLabel("", 210);

                UpdateLabels(currentPCTime, constituent);
			}

			private Label Source { get; }
			private Label Time { get; }
			private Label Delta { get; }

			/// <summary>
			/// Shows a reading only when it is valid and its PC clock stamp is within 2500 ms of
			/// now; otherwise it shows "Not available" in red. A shown time is now plus Difference;
			/// for example, a Difference of 950 adds 950 ms and turns the row red because it
			/// exceeds 800.
			/// </summary>
			public void UpdateLabels(DateTime currentPCTime, TimeData timeDate)
			{
				Source.Text = timeDate.Source + ":";
                // Valid is tested first, so PCClockTimeUTC is read only for valid readings, which
                // must carry a value.
                if (timeDate.Valid && Math.Abs((timeDate.PCClockTimeUTC!.Value - currentPCTime).TotalMilliseconds) < 2500)
				{
					Time.Text = $"{currentPCTime.AddMilliseconds(timeDate.Difference)}";
					Delta.Text = $"(Delta: {timeDate.Difference}ms)";

					if (Math.Abs(timeDate.Difference) > 800 || !timeDate.Valid)
					{
						Source.ForeColor = Theming.ThemeColors.Firebrick;
						Time.ForeColor = Theming.ThemeColors.Firebrick;
						Delta.ForeColor = Theming.ThemeColors.Firebrick;
					}
					else
					{
						Source.ForeColor = ThemeColors.PlainTextGray;
						Time.ForeColor = ThemeColors.PlainTextGray;
						Delta.ForeColor = ThemeColors.PlainTextGray;
					}
				}
				else
				{
					Source.ForeColor = Theming.ThemeColors.Firebrick;
					Time.ForeColor = Theming.ThemeColors.Firebrick;
					Delta.ForeColor = Theming.ThemeColors.Firebrick;

					Time.Text = "Not available";
					Delta.Text = "";
				}
			}

			/// <summary>
			/// Creates a label parented to this panel at the given x with a fixed top of 10.
			/// </summary>
			private Label SetupLabel(string defaultText, int left)
			{
				Label src = new Label()
				{
					Left = left,
					Top = 10,
					AutoSize = true,
					Parent = this
				};
				src.Text = defaultText;
				return src;
			}
		}
	}
}
