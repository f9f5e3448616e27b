/*
 * Shows live and stored metrics for one execution algo: a strip of prices over a chart, several
 * two-column key/value tables, and a banner for algos whose saved state says they were still
 * running. SelectAlgo is the entry point; it builds every table from AlgoUIHelper lists made on a
 * worker thread, initializes both charts, then starts timerMetrics. Each timer tick (every 1500
 * ms, as the designer sets it) rebuilds the lists in the background and updates label text and
 * colour in place, rebuilding a table only when it has too few rows. Hovering or disabling a price
 * key highlights or toggles the matching chart series, and theme or account events recolour the
 * control or refresh the banner.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Helpers;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Utilities;
using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Forms.Algos.Charting;
using Sandwich.Theming;
using static MITEVEX.Engine.Algos.Execution.IHistoricAlgo;

namespace Sandwich.PortfolioManager.Forms.Algos
{
    public partial class ucAlgoMetrics : UserControl, IAlgoInsight
    {
        #region Fields
        /// <summary>
        /// The algo on show; null until SelectAlgo runs. The timer path and the banner read it, so
        /// replacing it changes what the next tick reports.
        /// </summary>
        IExecutionAlgo _algo;
        #endregion

        #region Constructor
        public ucAlgoMetrics()
        {
            InitializeComponent();

            // Row 0 of tpnlMetrics holds the disruption banner; height 0 keeps it hidden until
            // UpdateDisruptedAlgoText decides to show it.
            tpnlMetrics.RowStyles[0].Height = 0;

            // Both subscriptions are made once per instance, so every theme or account change
            // reaches this control for its whole lifetime.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            SandwichManager.Instance.OnAccountsChanged += SandwichManager_OnAccountsChanged;
        }

        /// <summary>
        /// Account events may arrive off the UI thread, so the banner update is marshalled through
        /// Invoke when needed; any failure is logged rather than thrown back to the sender.
        /// </summary>
        private void SandwichManager_OnAccountsChanged(object sender, AccountEventArgs e)
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new Action(UpdateDisruptedAlgoText));
                }
                else
                {
                    UpdateDisruptedAlgoText();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance.LoggerSync.Error_UI(ex);
            }
        }

        /// <summary>
        /// Shows the 110-pixel banner only when the current algo is an IHistoricAlgo whose
        /// LastKnownState is RUNNING; every other case, including no algo, collapses the row to 0.
        /// The wording then depends on whether the algo's key is among the loaded accounts.
        /// </summary>
        void UpdateDisruptedAlgoText()
        {
            var histAlgo = _algo as IHistoricAlgo;

            if (histAlgo == null)
            {
                tpnlMetrics.RowStyles[0].Height = 0;
                return;
            }

            if (histAlgo.LastKnownState != AlgorithmState.RUNNING)
            {
                tpnlMetrics.RowStyles[0].Height = 0;
                return;
            }

            tpnlMetrics.RowStyles[0].Height = 110;

            // Loaded accounts are matched by their key's UniqueId against the algo's
            // ApiKeyUniqueId; the account name shown comes from the historic record, not from the
            // loaded list.
            var apiKeys = SandwichManager.Instance.GetAccounts().Select(x => x.Key.UniqueId).ToList();
            var accountLoaded = apiKeys.Exists(x => x == _algo.ApiKeyUniqueId);

            if (accountLoaded)
            {
                lblHistoricalAlgo2.Text = "You can still manage any open orders from this algo and view detail.";
                lblHistoricalAlgo3.Text = "The algo was started with account " + histAlgo.AccountName + ".";
                // The load link only appears when the account is missing, because loading an
                // account that is already loaded has nothing to do.
                llblLoadAccount.Visible = false;

            }
            else
            {
                lblHistoricalAlgo2.Text = "You can still manage any open orders from this algo and view detail once the account is loaded.";
                lblHistoricalAlgo3.Text = "The algo was started with account " + histAlgo.AccountName + " which is currently not loaded.";
                llblLoadAccount.Visible = true;
            }
        }

        /// <summary>
        /// Entry point for showing an algo. Passing null stops the refresh timer and leaves the
        /// tables as they were; otherwise the banner is set first, data is gathered off the UI
        /// thread, and the tables are rebuilt before the timer starts, so a tick never updates a
        /// table that was not set up yet.
        /// </summary>
        public async Task SelectAlgo(IExecutionAlgo algo)
        {
            _algo = algo;
            if (_algo == null)
            {
                timerMetrics.Stop();
                return;
            }

            UpdateDisruptedAlgoText();

            List<AlgoDetailDisplayPair> pricePairs = new List<AlgoDetailDisplayPair>();
            List<AlgoDetailDisplayPair> performancePairs = new List<AlgoDetailDisplayPair>();
            List<AlgoDetailDisplayPair> parameterPairs = new List<AlgoDetailDisplayPair>();
            List<AlgoDetailDisplayPair> exchangeFeePairs = new List<AlgoDetailDisplayPair>();
            List<AlgoDetailDisplayPair> participationPairs = new List<AlgoDetailDisplayPair>();
            List<AlgoDetailDisplayPair> orderPairs = new List<AlgoDetailDisplayPair> ();
            List<AlgoDetailDisplayPair> runningTimePairs = new List<AlgoDetailDisplayPair>();
            List<AlgoDetailDisplayPair> progressPairs = new List<AlgoDetailDisplayPair>();
            bool isSmartTWAP = algo.ExecutionAlgoName == ExecutionAlgoName.SMART_TWAP;


            // Yielding lets the caller continue before the heavier work below is started.
            await System.Threading.Tasks.Task.Yield();

            // Both charts initialize concurrently with the list building; each continuation
            // applies colours only after its chart finished initializing, which SetAlgoChartColors
            // needs because it returns early on an uninitialized chart.
            await Task.Run(async () => {
                List<Task> tasks = new List<Task>(){
                     generalAlgoChart1.Initialize(algo, true).ContinueWith(task => SetAlgoChartColors()),
                     twapAlgoChart1.Initialize(algo, true).ContinueWith(task => twapAlgoChart1.ThemeSetBackColour(ThemeColors.AlgoMetrics_BlockBackColor))
                };

                pricePairs = AlgoUIHelper.CreatePricesDiplayList(_algo);
                performancePairs = AlgoUIHelper.CreatePerformanceDisplayList(_algo);
                parameterPairs = AlgoUIHelper.CreateParametersDisplayList(_algo);
                exchangeFeePairs = AlgoUIHelper.CreateExchangeFeesDisplayList(_algo);
                participationPairs = AlgoUIHelper.CreateParticipationDisplayList(_algo);
                orderPairs = AlgoUIHelper.CreateGroupedOrders(_algo);
                runningTimePairs = AlgoUIHelper.CreateDurationInfoDiplayList(_algo);
                progressPairs = AlgoUIHelper.CreateProgressUpdate(_algo);

                // WhenAll waits for both chart initializations, and WithAggregatedExceptions is
                // applied to the combined task before it is awaited.
                await Task.WhenAll(tasks).WithAggregatedExceptions();
            });

            // The TWAP chart panel is only visible for SMART_TWAP algos; the general chart is
            // shown for every algo.
            twapAlgoChart1.Visible = isSmartTWAP;

            // The Set* calls recreate each table from scratch, so switching to another algo drops
            // all rows left by the previous one.
            SetUpPricesTablePanel(tpnlPrices, pricePairs);
            SetUpTablePanel(tpnlPerformance, performancePairs);
            SetUpTablePanel(tpnlParameters, parameterPairs);
            SetUpTablePanel(tpnlExchangeFees, exchangeFeePairs);
            SetUpTablePanel(tpnlParticipation, participationPairs);
            SetUpTablePanel(tpnlOrders, orderPairs);
            SetUpTablePanel(tpnlRunningTime, runningTimePairs);
            SetUpTablePanel(tpnlProgress, progressPairs);

            timerMetrics.Start();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Colours are applied on Load and again on each theme change; errors are logged because an
        /// async void handler cannot pass them to the caller.
        /// </summary>
        async void ucAlgoMetrics_Load(object sender, EventArgs e)
        {
            try
            {
                await SetColors();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// Only direct Panel or TableLayoutPanel children of tpnlMetrics get the block colour;
        /// nested tables such as tpnlOrders keep whatever colour they already have.
        /// </summary>
        async Task SetColors()
        {
            llblLoadAccount.ForeColor = ThemeColors.LoadingBlue;
            pnlHistoricalAlgo.BackColor = Color.Red;
            BackColor = ThemeColors.AlgoMetrics_BackColor;

            foreach (Control ctrl in tpnlMetrics.Controls)
            {
                if (ctrl is TableLayoutPanel || ctrl is Panel)
                    ctrl.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
            }

            await SetAlgoChartColors();
        }

        /// <summary>
        /// The chart has no colours to set before Initialize completes, so it is skipped here;
        /// SelectAlgo's continuation calls this again once the chart is ready.
        /// </summary>
        async Task SetAlgoChartColors()
        {
            if (!generalAlgoChart1.Initialized)
                return;

            await generalAlgoChart1.ThemeSetBackColour(ThemeColors.AlgoMetrics_BlockBackColor);
            await generalAlgoChart1.ThemeSetAveragePriceColour(ThemeColors.AlgoMetrics_AverageExecutionPriceForeColor);
            await generalAlgoChart1.ThemeSetArrivalPriceColour(ThemeColors.AlgoMetrics_ArrivalPriceForeColor);
            await generalAlgoChart1.ThemeSetSweepPriceColour(ThemeColors.AlgoMetrics_SweepPriceForeColor);
            await generalAlgoChart1.ThemeSetSweepRemainingPriceColour(ThemeColors.AlgoMetrics_SweepRemainingPriceForeColor);
            await generalAlgoChart1.ThemeSetMarketVWAPColour(ThemeColors.AlgoMetrics_MarketVWAPForeColor);
            await generalAlgoChart1.ThemeSetMarketTWAPColour(ThemeColors.AlgoMetrics_MarketTWAPForeColor);
            await generalAlgoChart1.ThemeSetOrdersColour(ThemeColors.OB_DotColor);
        }

        async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                await SetColors();
            }
            catch (Exception ex)
            {
                Loggers.Instance.LoggerSync.Error_UI(ex);
            }
        }

        /// <summary>
        /// Called from each timer tick. All seven lists are built on a worker thread; if any
        /// builder throws, the error is logged and the whole update is skipped, leaving the
        /// previous values on screen. The parameter table is not refreshed here, since only
        /// SelectAlgo fills it.
        /// </summary>
        async void UpdateAlgoMetrics()
        {
            if (_algo == null)
                return;

            List<AlgoDetailDisplayPair> prices = null;
            List<AlgoDetailDisplayPair> performance = null;
            List<AlgoDetailDisplayPair> fees = null;
            List<AlgoDetailDisplayPair> participation = null;
            List<AlgoDetailDisplayPair> orders = null;
            List<AlgoDetailDisplayPair> duration = null;
            List<AlgoDetailDisplayPair> executionUpdate = null;

            try
            {
                await Task.Run(() => {
                    prices = AlgoUIHelper.CreatePricesDiplayList(_algo);
                    performance = AlgoUIHelper.CreatePerformanceDisplayList(_algo);
                    fees = AlgoUIHelper.CreateExchangeFeesDisplayList(_algo);
                    participation = AlgoUIHelper.CreateParticipationDisplayList(_algo);
                    orders = AlgoUIHelper.CreateGroupedOrders(_algo);
                    duration = AlgoUIHelper.CreateDurationInfoDiplayList(_algo);
                    executionUpdate = AlgoUIHelper.CreateProgressUpdate(_algo);
                });
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(UpdateAlgoMetrics));
                return;
            }

            // Each table is updated only when its list was produced, so a null list leaves that
            // table untouched.
            if (prices != null) { UpdatePricesTablePanel(tpnlPrices, prices); }
            if (orders != null) { UpdateTablePanel(tpnlOrders, orders); }
            if (performance != null) { UpdateTablePanel(tpnlPerformance, performance); }
            if (fees != null) { UpdateTablePanel(tpnlExchangeFees, fees); }
            if (participation != null) { UpdateTablePanel(tpnlParticipation, participation); }
            if (duration != null) { UpdateTablePanel(tpnlRunningTime, duration); }
            if (executionUpdate != null) { UpdateTablePanel(tpnlProgress, executionUpdate); }
        }

        /// <summary>
        /// Rebuilds a table below its header row: pair i goes to row i + 1, with the name in column
        /// 0 and the value in column 1. With 3 pairs, ResetRows leaves RowCount at 1 and the loop
        /// raises it to 4, filling rows 1 to 3.
        /// </summary>
        void SetUpTablePanel(TableLayoutPanel tpnl, List<AlgoDetailDisplayPair> pairs)
        {
            ResetRows(tpnl);

            for (int i = 0; i < pairs.Count; i++)
            {
                //Add row
                tpnl.RowCount++;
                // Each data row is fixed at 20 pixels, matching the designer's data rows under the
                // 30-pixel header.
                tpnl.RowStyles.Add(new RowStyle(SizeType.Absolute, 20));

                //Add key
                var lblKey = new Label();
                lblKey.AutoEllipsis = true;
                lblKey.Text = pairs[i].Name;
                lblKey.ForeColor = ThemeColors.AlgoMetrics_PlainLabelNameForeColor;
                lblKey.Font = new Font("Segoe UI", 9f, FontStyle.Regular);
                lblKey.Dock = DockStyle.Fill;
                lblKey.TextAlign = ContentAlignment.MiddleLeft;
                lblKey.Padding = new Padding(10, 0, 0, 0);
                tpnl.Controls.Add(lblKey, 0, i + 1);

                //Add value
                Label lblValue = new Label();
                lblValue.Text = pairs[i].Value;
                // Value colour comes from the pair, so a metric can be shown in its own colour,
                // while the key always uses the theme's plain name colour.
                lblValue.ForeColor = pairs[i].ValueLabelColor;
                lblValue.Font = new Font("Segoe UI Semibold", 9f, FontStyle.Regular);
                lblValue.Dock = DockStyle.Fill;
                lblValue.TextAlign = ContentAlignment.MiddleRight;
                lblValue.Padding = new Padding(0, 0, 10, 0);
                tpnl.Controls.Add(lblValue, 1, i + 1);

            }
        }

        /// <summary>
        /// Price strip layout: column i holds pair i, with the key in row 0 and the value in row 1.
        /// Unlike SetUpTablePanel there is no header row to keep, so every existing control is
        /// removed and disposed first.
        /// </summary>
        void SetUpPricesTablePanel(TableLayoutPanel tpnl, List<AlgoDetailDisplayPair> pairs)
        {
            foreach (Control ctrl in tpnl.Controls.Cast<Control>().ToList())
            {
                tpnl.Controls.Remove(ctrl); 
                ctrl.Dispose();
            }

            for (int i = 0; i < pairs.Count; i++)
            {
                //Add key
                var lblKey = new swHoverLabel();
                lblKey.AutoEllipsis = true;
                lblKey.Text = pairs[i].Name;
                lblKey.ForeColor = pairs[i].ValueLabelColor;
                lblKey.Font = new Font("Segoe UI", 9f, FontStyle.Bold);
                lblKey.Dock = DockStyle.Fill;
                lblKey.TextAlign = ContentAlignment.MiddleCenter;
                // IsBest is stored in Tag on both labels; the value label's Paint handler reads it
                // to draw the marker dot.
                lblKey.Tag = pairs[i].IsBest;
                // Hover and enabled events link each key to its chart series by the label text,
                // which must match the names in HighlightSeries and EnableSeries.
                lblKey.MouseHover += LblPerformanceKey_MouseHover;
                lblKey.MouseLeave += LblPerformanceKey_MouseLeave;
                lblKey.EnabledChanged += LblPerformanceKey_EnabledChanged;
                tpnl.Controls.Add(lblKey, i, 0);

                //Add value
                swLabel lblValue = new swLabel();
                lblValue.Text = pairs[i].Value;
                lblValue.ForeColor = ThemeColors.AlgoMetrics_PlainLabelValueForeColor;
                lblValue.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
                lblValue.Dock = DockStyle.Fill;
                lblValue.TextAlign = ContentAlignment.TopCenter;
                lblValue.Tag = pairs[i].IsBest;
                lblValue.Paint += LblPerformanceValue_Paint;
                tpnl.Controls.Add(lblValue, i, 1);

            }
        }

        /// <summary>
        /// When a price key is enabled or disabled, the value label one row below in the same
        /// column is given the same state and the series named by the key is toggled; a disabled
        /// key also clears any chart highlighting.
        /// </summary>
        async void LblPerformanceKey_EnabledChanged(object sender, EventArgs e)
        {
            try
            {
                if (sender is swHoverLabel lbl)
                {
                    var cellPos = tpnlPrices.GetCellPosition(lbl);
                    var swLabelVal = tpnlPrices.GetControlFromPosition(cellPos.Column, cellPos.Row + 1) as Sandwich.CustomControls.swLabel;
                    if (swLabelVal != null)
                    {
                        swLabelVal.Enabled = lbl.Enabled;
                        await EnableSeries(lbl.Text);

                        if (!swLabelVal.Enabled)
                            await generalAlgoChart1.ClearHighlighting();
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// Draws an 8-pixel dot in the value label's colour to the left of centred text for pairs
        /// flagged IsBest. For a label 128 wide with text 60 wide, x = (128 - 60) / 2 - 10 = 24;
        /// Math.Max keeps x at 0 or more when the text fills the label.
        /// </summary>
        void LblPerformanceValue_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (sender is not Label lbl)
                    return;

                if (lbl.Tag is not bool isBest)
                    return;

                if (!isBest)
                    return;

                var txtSize = TextRenderer.MeasureText(lbl.Text, lbl.Font);
                var diameter = 8;

                e.Graphics.SmoothingMode = SmoothingMode.HighQuality; //Smooth out the edges of the circle
                e.Graphics.FillEllipse(new SolidBrush(lbl.ForeColor), new Rectangle(Math.Max(((lbl.Width - txtSize.Width) / 2) - 10, 0), 3, diameter, diameter));

            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// Leaving any price key clears the highlight, whatever series the hover had selected.
        /// </summary>
        async void LblPerformanceKey_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                await generalAlgoChart1.ClearHighlighting();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// Disabled keys do not highlight, so a hidden series is not emphasised by a hover.
        /// </summary>
        async void LblPerformanceKey_MouseHover(object sender, EventArgs e)
        {
            try
            {

                if (sender is swHoverLabel lbl)
                {

                    if (lbl.Enabled)
                        await HighlightSeries(lbl.Text);
                }

            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// Updates the rows if the displaying keys. Otherwise recreates the table.
        /// </summary>
        void UpdateTablePanel(TableLayoutPanel tpnl, List<AlgoDetailDisplayPair> pairs)
        {
            //The amount of rows displayed is fewer than the incoming info. (RowCount includes header)
            if (tpnl.RowCount - 1 < pairs.Count)
            {
                SetUpTablePanel(tpnl, pairs);

            }
            else
            { //Update the data already displayed

                for (int i = 0; i < pairs.Count; i++)
                {
                    var lbl = tpnl.GetControlFromPosition(1, i + 1) as Label;
                    if (lbl != null)
                        UpdateLabelIfRequired(lbl, pairs[i].Value, pairs[i].ValueLabelColor, pairs[i]);
                }
            }
        }

        /// <summary>
        /// An empty price table is built from scratch; otherwise only the value row is updated in
        /// place, in theme value colour with IsBest as the new tag, and the key labels in row 0
        /// keep their text.
        /// </summary>
        void UpdatePricesTablePanel(TableLayoutPanel tpnl, List<AlgoDetailDisplayPair> pairs)
        {
            //Just got rebuilt
            if (tpnl.Controls.Count == 0)
            {
                SetUpPricesTablePanel(tpnl, pairs);
            }
            else
            { //Update the data already displayed

                for (int i = 0; i < pairs.Count; i++)
                {
                    var lbl = tpnl.GetControlFromPosition(i, 1) as Label;
                    if (lbl != null)
                        UpdateLabelIfRequired(lbl, pairs[i].Value, ThemeColors.AlgoMetrics_PlainLabelValueForeColor, pairs[i].IsBest);
                }
            }
        }


        /// <summary>
        /// Assigns only what differs, and redraws the label only when something changed, so the
        /// Paint handler can redraw the best-price dot after the tag or text moves.
        /// </summary>
        void UpdateLabelIfRequired(Label lbl, string newText, Color color, object tag)
        {
            bool changed = false;

            if (lbl.Text != newText)
            {
                lbl.Text = newText;
                changed = true;
            }

            if (lbl.ForeColor != color)
            {
                lbl.ForeColor = color;
                changed = true;
            }

            if(lbl.Tag != tag)
            {
                lbl.Tag = tag;
                changed = true;
            }

            if (changed)
                lbl.Invalidate();

        }

        /// <summary>
        /// Keeps the controls in row 0 (the header) and disposes all others, then removes row
        /// styles from index RowCount - 1 down to 1, leaving RowCount at 1 for SetUpTablePanel to
        /// grow again.
        /// </summary>
        void ResetRows(TableLayoutPanel tpnl)
        {
            foreach (Control ctrl in tpnl.Controls.Cast<Control>().ToList())
            {
                //keep headers
                if (tpnl.GetRow(ctrl) != 0)
                {
                    tpnl.Controls.Remove(ctrl);
                    ctrl.Dispose();
                }
            }

            for (int i = tpnl.RowCount - 1; i > 0; i--)
            {
                tpnl.RowStyles.RemoveAt(i);
                tpnl.RowCount--;
            }
        }
        #endregion

        #region Timers

        /// <summary>
        /// Fires every 1500 ms once SelectAlgo started it and stops only when SelectAlgo receives
        /// null.
        /// </summary>
        void timerMetrics_Tick(object sender, EventArgs e)
        {
            try
            {
                UpdateAlgoMetrics();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(timerMetrics_Tick));
            }
        }

        #endregion

        #region Interface
        /// <summary>
        /// Names must equal the price key texts exactly; any other text, including Sweep Remaining,
        /// leaves the chart unchanged.
        /// </summary>
        async Task HighlightSeries(string name)
        {
            switch (name)
            {
                case "Arrival Price":
                    await generalAlgoChart1.HighlighSeries_ArrivalPrice();
                    break;
                case "Sweep Price":
                    await generalAlgoChart1.HighlighSeries_SweepPrice();
                    break;
                case "Avg Exec Price":
                    await generalAlgoChart1.HighlighSeries_AveragePrice();
                    break;
                case "Market TWAP":
                    await generalAlgoChart1.HighlighSeries_MarketTWAP();
                    break;
                case "Market VWAP":
                    await generalAlgoChart1.HighlighSeries_MarketVWAP();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Each call toggles the named series rather than setting a state, so it relies on being
        /// called once per enabled change of the matching key.
        /// </summary>
        async Task EnableSeries(string name)
        {
            switch (name)
            {
                case "Arrival Price":
                    await generalAlgoChart1.ToggleSeriesEnabled_ArrivalPrice();
                    break;
                case "Sweep Price":
                    await generalAlgoChart1.ToggleSeriesEnabled_SweepPrice();
                    break;
                case "Sweep Remaining":
                    await generalAlgoChart1.ToggleSeriesEnabled_SweepRemainingPrice();
                    break;
                case "Avg Exec Price":
                    await generalAlgoChart1.ToggleSeriesEnabled_AveragePrice();
                    break;
                case "Market TWAP":
                    await generalAlgoChart1.ToggleSeriesEnabled_MarketTWAP();
                    break;
                case "Market VWAP":
                    await generalAlgoChart1.ToggleSeriesEnabled_MarketVWAP();
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Load Account

        /// <summary>
        /// Requests loading of the single account whose key started this algo; errors are logged
        /// with their full text instead of being shown.
        /// </summary>
        async void llblLoadAccount_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                await AlgoUIHelper.LoadAccounts(new List<string>() { _algo.ApiKeyUniqueId });
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error("Caught an exception when loading keys: " + ex.ToString(), nameof(llblLoadAccount_LinkClicked));
            }
        }
        #endregion

        #region Additional Info

        /// <summary>
        /// Clicking the info icon shows the same text as its tooltip in a message box, so the note
        /// is also reachable without hovering.
        /// </summary>
        void lblInfoChart_Click(object sender, EventArgs e)
        {
            try
            {
                if (sender is not Label lbl)
                    return;

                swMessageBox.Show(toolTip1.GetToolTip(lbl), "Chart Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }
        #endregion
    }
}
