/*
 * Shows live metrics for one selected session algo: a price strip with a chart, and label/value
 * tables for performance, fees, participation, parameters, orders, running time and progress, plus
 * an editable notes box. SelectAlgo must run first: it stores the algo that every other method
 * reads, initializes both charts, builds each table from display lists made off the UI thread, and
 * starts the timer. Each timer tick then rebuilds those lists in the background and overwrites
 * only the value labels that changed. Exchange-load and theme events, subscribed in the
 * constructor and dropped in Dispose, refresh the disrupted-algo banner and the colours.
 */
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.Interfaces.Algos.Execution;
using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Forms.Algos.Charting;
using Sandwich.Theming;
using MITEVEX.Models.DTO.Algo.Execution;
using System.Collections.Generic;
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.DTO;
using MITEVEX.Models.DTO.Private;
using Sandwich.ServiceProviders;
using MITEVEX.Core.Utilities;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;

namespace Sandwich.PortfolioManager.Forms.Algos
{
    public partial class ucAlgoMetrics : UserControl, IAlgoInsight
    {
        /// <summary>
        /// Set by the notes Enter and Leave handlers; lblEditNotes_Click reads it to decide whether
        /// a click enters or leaves the notes box.
        /// </summary>
        private bool _ucTextNotesHasFocus = false;

        /// <summary>
        /// The algo shown. Null until SelectAlgo runs, and every handler returns early or does
        /// nothing while it stays null.
        /// </summary>
        private ISessionAlgo _algo = null;
        /// <summary>
        /// Holds the pending notes save. Each text change cancels it and replaces it, so only the
        /// last edit in a quiet spell is saved.
        /// </summary>
        private CancellationTokenSource _textChangedCts;
        public ucAlgoMetrics()
        {
            this.InitializeComponent();

            this.ucTextNotes.Leave += this.ucTextNotes_Leave;
            this.ucTextNotes.Enter += this.ucTextNotes_Enter;
            this.ucTextNotes.KeyPress += this.ucTextNotes_KeyPress;
            // Row 0 is the disrupted-algo banner; it stays collapsed until UpdateDisruptedAlgoText
            // finds a disrupted algo loaded from cache.
            this.tpnlMetrics.RowStyles[0].Height = 0;


            ThemeColors.ThemeChanged += this.ThemeColors_ThemeChanged;

            // Load progress can change whether the algo's account is loaded, which decides the
            // banner wording and the Load Account link. Dispose removes this subscription.
            WinFormsServiceProvider.SubWay.SubscribeToSWExchangeLoadProgress(SWSubscribeType.Subscribe, this.SandwichManager_OnSwExchangeLoadChanged);
        }

        private async Task SandwichManager_OnSwExchangeLoadChanged(SWExchangeLoadProgressDTO e)
        {
            try
            {
                // The callback may arrive off the UI thread; Invoke runs the label and row changes
                // on the UI thread and blocks until they finish.
                if (this.InvokeRequired)
                {
                    this.Invoke((MethodInvoker)(() => this.UpdateDisruptedAlgoText()));
                    return;
                }
                this.UpdateDisruptedAlgoText();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(this.SandwichManager_OnSwExchangeLoadChanged));
            }
        }

        /// <summary>
        /// Shows the 110-pixel banner only when the algo came from cache and its state is
        /// Disrupted; any other case collapses row 0 to zero height. A null algo leaves the row as
        /// it is.
        /// </summary>
        private void UpdateDisruptedAlgoText()
        {
            if (this._algo is null)
            {
                return;
            }

            if (!this._algo.WasLoadedFromCache())
            {
                this.tpnlMetrics.RowStyles[0].Height = 0;
                return;
            }
            AlgoInfoDTO algoDetail = this._algo.GetAlgoInfo();
            if (algoDetail.State != AlgorithmState.Disrupted)
            {
                this.tpnlMetrics.RowStyles[0].Height = 0;
                return;
            }

            this.tpnlMetrics.RowStyles[0].Height = 110;
            // Compares the algo's ApiKeyUniqueId with the key id of each loaded exchange. For
            // example, if the algo used key B and only key A is loaded, the result is false, so
            // the "not loaded" wording and the Load Account link appear.
            bool accountIsLoaded = WinFormsServiceProvider.SubWay.GetLoadedSWExchanges().Select(x => x.SWExchangeInfo.KeyDTO.UniqueId).ToList().Exists(x => x == algoDetail.ApiKeyUniqueId);
            if (accountIsLoaded)
            {
                this.lblHistoricalAlgo2.Text = "You can still manage any open orders from this algo and view detail.";
                this.lblHistoricalAlgo3.Text = $"The algo was started with account {algoDetail.AccountName}.";
                this.llblLoadAccount.Visible = false;
            }
            else
            {
                this.lblHistoricalAlgo2.Text = "You can still manage any open orders from this algo and view detail once the account is loaded.";
                this.lblHistoricalAlgo3.Text = $"The algo was started with account {algoDetail.AccountName} which is currently not loaded.";
                this.llblLoadAccount.Visible = true;

            }
        }

        /// <summary>
        /// A null algo stops the timer and clears and disables the notes box, so ticks stop
        /// refreshing and notes cannot be edited. Any other algo rebuilds the whole view.
        /// </summary>
        public async Task SelectAlgo(ISessionAlgo algo)
        {
            this._algo = algo;
            if (this._algo is null)
            {
                this.timerMetrics.Stop();
                this.ucTextNotes.Text = "";
                this.ucTextNotes.Enabled = false;
                return;
            }
            this.UpdateDisruptedAlgoText();
            List<AlgoDetailDisplayPair> pricePairs = new List<AlgoDetailDisplayPair>();
            List<AlgoDetailDisplayPair> performancePairs = new List<AlgoDetailDisplayPair>();
            List<AlgoDetailDisplayPair> parameterPairs = new List<AlgoDetailDisplayPair>();
            List<AlgoDetailDisplayPair> exchangeFeePairs = new List<AlgoDetailDisplayPair>();
            List<AlgoDetailDisplayPair> participationPairs = new List<AlgoDetailDisplayPair>();
            List<AlgoDetailDisplayPair> orderPairs = new List<AlgoDetailDisplayPair>();
            List<AlgoDetailDisplayPair> runningTimePairs = new List<AlgoDetailDisplayPair>();
            List<AlgoDetailDisplayPair> progressPairs = new List<AlgoDetailDisplayPair>();

            // Yields so the caller continues before the chart setup and list building below.
            await Task.Yield();
            var algoInfo = algo.GetAlgoInfo();
            // Both chart initializations and the eight display-list builds run on a worker thread.
            // The lists are captured variables, so they are read only after this await completes.
            await Task.Run(async () =>
            {
                List<Task> charting = new();
                // The designer defaults ShowActiveOrdersOnly to true. Cost-limit algos plot all
                // their orders instead, and every other algo is given back the default.
                if (algoInfo.AlgoName == ExecutionAlgoName.LimitChase)
                {
                    this.generalAlgoChart1.ShowActiveOrdersOnly = false;
                }
                else
                {
                    this.generalAlgoChart1.ShowActiveOrdersOnly = true;
                }
                // SetAlgoChartColors returns at once while the chart is uninitialized, so the
                // colours are chained after Initialize instead of applied earlier.
                charting.Add(this.generalAlgoChart1.Initialize(algo, true)
                    .ContinueWith((Task) => this.SetAlgoChartColors()));
                charting.Add(this.twapAlgoChart1.Initialize(algo, true)
                    .ContinueWith((Task) => this.twapAlgoChart1.ThemeSetBackColour(ThemeColors.AlgoMetrics_BlockBackColor)));
                pricePairs = WinFormsAlgoUIHelper.CreatePricesDiplayList(this._algo);
                performancePairs = WinFormsAlgoUIHelper.CreatePerformanceDisplayList(this._algo);
                parameterPairs = WinFormsAlgoUIHelper.CreateParametersDisplayList(this._algo);
                exchangeFeePairs = WinFormsAlgoUIHelper.CreateExchangeFeesDisplayList(this._algo);
                participationPairs = WinFormsAlgoUIHelper.CreateParticipationDisplayList(this._algo);
                orderPairs = WinFormsAlgoUIHelper.CreateGroupedOrders(this._algo);
                runningTimePairs = WinFormsAlgoUIHelper.CreateDurationInfoDiplayList(this._algo);
                progressPairs = WinFormsAlgoUIHelper.CreateProgressUpdate(this._algo);
                await Task.WhenAll(charting).WithAggregatedExceptions();
            });

            // The TWAP chart is shown only for SmartTWAP algos.
            this.twapAlgoChart1.Visible = algoInfo.AlgoName == ExecutionAlgoName.SmartTWAP;

            // Row 3 holds pnlGeneralChart, which contains the TWAP chart. It is collapsed for
            // cost-limit algos and given back its designer height of 40% for every other algo.
            if(algoInfo.AlgoName == ExecutionAlgoName.LimitChase)
                this.tpnlMetrics.RowStyles[3].Height = 0;
            else
                this.tpnlMetrics.RowStyles[3].Height = 40;

            // Prices go into columns of a two-row grid; every other table keeps its header in row
            // 0 and gets one name/value row per pair.
            this.SetUpPricesTablePanel(this.tpnlPrices, pricePairs);
            this.SetUpTablePanel(this.tpnlPerformance, performancePairs);
            this.SetUpTablePanel(this.tpnlParameters, parameterPairs);
            this.SetUpTablePanel(this.tpnlExchangeFees, exchangeFeePairs);
            this.SetUpTablePanel(this.tpnlParticipation, participationPairs);
            this.SetUpTablePanel(this.tpnlOrders, orderPairs);
            this.SetUpTablePanel(this.tpnlRunningTime, runningTimePairs);
            this.SetUpTablePanel(this.tpnlProgress, progressPairs);

            // Starts the 1500 ms ticks that call UpdateAlgoMetrics. Parameters are built only
            // here, since the ticks do not rebuild that table.
            this.timerMetrics.Start();

            this.ucTextNotes.Text = this._algo.GetParamsBase().Notes;
            // Shows a vertical scroll bar only when the text has more lines than fit. If "W"
            // measures 15 pixels and the box is 327 high, 327 / 15 = 21 visible lines, so 22 lines
            // of text turn the bar on.
            int lineHeight = TextRenderer.MeasureText("W", this.ucTextNotes.Font).Height;
            int totalLines = (this.ucTextNotes.Text.Split('\n').Length);
            int visibleLines = this.ucTextNotes.Height / lineHeight;
            this.ucTextNotes.ScrollBars = (totalLines > visibleLines) ? ScrollBars.Vertical : ScrollBars.None;
            this.ucTextNotes.Enabled = true;
            // An algo loaded from cache shows its notes read-only with the edit pencil disabled;
            // the notes handlers below also ignore such algos.
            if (this._algo.WasLoadedFromCache())
            {
                this.ucTextNotes.ReadOnly = true;
                this.lblEditNotes.Enabled = false;
            }
            else
            {
                this.ucTextNotes.ReadOnly = false;
                this.lblEditNotes.Enabled = true;
            }
        }

        /// <summary>
        /// Logging errors are swallowed so a failing logger cannot escape this async void handler.
        /// </summary>
        private async void ucAlgoMetrics_Load(object sender, EventArgs e)
        {
            try
            {
                await this.SetColors();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(this.ucAlgoMetrics_Load));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Also reached from ThemeChanged, so every colour here is read again from ThemeColors on
        /// each theme switch.
        /// </summary>
        private async Task SetColors()
        {
            this.llblLoadAccount.ForeColor = ThemeColors.LoadingBlue;
            this.pnlHistoricalAlgo.BackColor = Color.Red;
            this.BackColor = ThemeColors.AlgoMetrics_BackColor;
            // Only direct children of tpnlMetrics are recoloured; TableLayoutPanel derives from
            // Panel, so the Panel test covers both kinds.
            foreach (Control control in this.tpnlMetrics.Controls)
            {
                if (control is TableLayoutPanel || control is Panel)
                {
                    control.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
                }
            }
            await this.SetAlgoChartColors();
        }

        private async Task SetAlgoChartColors()
        {
            // Before Initialize has finished the chart has nothing to recolour; SelectAlgo applies
            // the colours again after initialization.
            if (!this.generalAlgoChart1.Initialized)
                return;
            await this.generalAlgoChart1.ThemeSetAveragePriceColour(ThemeColors.AlgoMetrics_AverageExecutionPriceForeColor);
            await this.generalAlgoChart1.ThemeSetArrivalPriceColour(ThemeColors.AlgoMetrics_ArrivalPriceForeColor);
            await this.generalAlgoChart1.ThemeSetLastPriceColour(ThemeColors.AlgoMetrics_LastPriceForeColor);
            await this.generalAlgoChart1.ThemeSetSweepPriceColour(ThemeColors.AlgoMetrics_SweepPriceForeColor);
            await this.generalAlgoChart1.ThemeSetSweepRemainingPriceColour(ThemeColors.AlgoMetrics_SweepRemainingPriceForeColor);
            await this.generalAlgoChart1.ThemeSetMarketVWAPColour(ThemeColors.AlgoMetrics_MarketVWAPForeColor);
            await this.generalAlgoChart1.ThemeSetMarketTWAPColour(ThemeColors.AlgoMetrics_MarketTWAPForeColor);
            // Order points take the buy or sell text colour from the algo's side. With no algo
            // they use the dot colour, and a side that is neither leaves the order colour
            // unchanged.
            if (this._algo is not null)
            {
                if (this._algo.GetParamsBase().BuySell == BuySell.Buy)
                {
                    await this.generalAlgoChart1.ThemeSetOrdersColour(ThemeColors.OB_TextBuyColor);
                }
                else if (this._algo.GetParamsBase().BuySell == BuySell.Sell)
                {
                    await this.generalAlgoChart1.ThemeSetOrdersColour(ThemeColors.OB_TextSellColor);
                }
            }
            else
            {
                await this.generalAlgoChart1.ThemeSetOrdersColour(ThemeColors.OB_DotColor);
            }
            await this.generalAlgoChart1.ThemeSetBackColour(ThemeColors.AlgoMetrics_BlockBackColor);
        }

        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                await this.SetColors();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(this.ThemeColors_ThemeChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Called on each timer tick. Lists are rebuilt on a worker thread, then the continuation
        /// returns to the UI thread to change labels. A list that stays null leaves its table as it
        /// was.
        /// </summary>
        private async void UpdateAlgoMetrics()
        {
            try
            {
                if (this._algo is null)
                {
                    return;
                }

                List<AlgoDetailDisplayPair> prices = null;
                List<AlgoDetailDisplayPair> performance = null;
                List<AlgoDetailDisplayPair> fees = null;
                List<AlgoDetailDisplayPair> participation = null;
                List<AlgoDetailDisplayPair> orders = null;
                List<AlgoDetailDisplayPair> duration = null;
                List<AlgoDetailDisplayPair> executionUpdate = null;
                // Parameters are not rebuilt here, so that table keeps the values set by
                // SelectAlgo.
                await Task.Run(() =>
                {
                    prices = WinFormsAlgoUIHelper.CreatePricesDiplayList(this._algo);
                    performance = WinFormsAlgoUIHelper.CreatePerformanceDisplayList(this._algo);
                    fees = WinFormsAlgoUIHelper.CreateExchangeFeesDisplayList(this._algo);
                    participation = WinFormsAlgoUIHelper.CreateParticipationDisplayList(this._algo);
                    orders = WinFormsAlgoUIHelper.CreateGroupedOrders(this._algo);
                    duration = WinFormsAlgoUIHelper.CreateDurationInfoDiplayList(this._algo);
                    executionUpdate = WinFormsAlgoUIHelper.CreateProgressUpdate(this._algo);
                });
                if (prices is not null)
                {
                    this.UpdatePricesTablePanel(this.tpnlPrices, prices);
                }
                if (orders is not null)
                {
                    this.UpdateTablePanel(this.tpnlOrders, orders);
                }
                if (performance is not null)
                {
                    this.UpdateTablePanel(this.tpnlPerformance, performance);
                }
                if (fees is not null)
                {
                    this.UpdateTablePanel(this.tpnlExchangeFees, fees);
                }
                if (participation is not null)
                {
                    this.UpdateTablePanel(this.tpnlParticipation, participation);
                }
                if (duration is not null)
                {
                    this.UpdateTablePanel(this.tpnlRunningTime, duration);
                }
                if (executionUpdate is not null)
                {
                    this.UpdateTablePanel(this.tpnlProgress, executionUpdate);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, nameof(this.UpdateAlgoMetrics));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Clears every row under the header, then adds one 20-pixel row per pair with the name in
        /// column 0 and the value in column 1. With three pairs, rows 1 to 3 are filled and
        /// RowCount ends at 4.
        /// </summary>
        private void SetUpTablePanel(TableLayoutPanel tpnl, List<AlgoDetailDisplayPair> pairs)
        {
            this.ResetRows(tpnl);

            for (int row = 0; row < pairs.Count; row++)
            {
                AlgoDetailDisplayPair pair = pairs[row];

                // Rows are offset by one because row 0 holds the section header that ResetRows
                // keeps.
                tpnl.RowCount += 1;
                tpnl.RowStyles.Add(new RowStyle(SizeType.Absolute, 20));

                Label lblName = new Label();
                lblName.AutoEllipsis = true;
                lblName.Text = pair.Name;
                lblName.ForeColor = ThemeColors.AlgoMetrics_PlainLabelNameForeColor;
                lblName.Font = new Font("Segoe UI", 9);
                lblName.Dock = DockStyle.Fill;
                lblName.TextAlign = ContentAlignment.MiddleLeft;
                lblName.Padding = new Padding(10, 0, 0, 0); // this sets hspace
                tpnl.Controls.Add(lblName, 0, row + 1);

                Label lblValue = new Label();
                lblValue.Text = pair.Value;
                lblValue.ForeColor = pair.ValueLabelColor;
                lblValue.Font = new Font("Segoe UI Semibold", 9);
                lblValue.Dock = DockStyle.Fill;
                lblValue.TextAlign = ContentAlignment.MiddleRight;
                lblValue.Padding = new Padding(0, 0, 10, 0); // this sets hspace
                tpnl.Controls.Add(lblValue, 1, row + 1);
            }
        }

        /// <summary>
        /// Replaces every control, so each pair becomes one column: a coloured key label in row 0
        /// and its value in row 1. Both labels carry IsBest in Tag for the paint handler.
        /// </summary>
        private void SetUpPricesTablePanel(TableLayoutPanel tpnl, List<AlgoDetailDisplayPair> pairs)
        {
            foreach (Control control in tpnl.Controls.Cast<Control>().ToList())
            {
                tpnl.Controls.Remove(control);
                control.Dispose();
            }

            for (int col = 0; col < pairs.Count; col++)
            {
                AlgoDetailDisplayPair pair = pairs[col];

                // The key label drives the chart: hovering highlights its series and enabling or
                // disabling it toggles the series, matched by its text in HighlightSeries and
                // EnableSeries.
                swHoverLabel lblName = new swHoverLabel();
                lblName.AutoEllipsis = true;
                lblName.Text = pair.Name;
                lblName.ForeColor = pair.ValueLabelColor;
                lblName.Font = new Font("Segoe UI Semibold", 9, FontStyle.Regular);
                lblName.Dock = DockStyle.Fill;
                lblName.TextAlign = ContentAlignment.MiddleCenter;
                lblName.Tag = pair.IsBest;
                lblName.MouseHover += this.LblPerformanceKey_MouseHover;
                lblName.MouseLeave += this.LblPerformanceKey_MouseLeave;
                lblName.EnabledChanged += this.LblPerformanceKey_EnabledChanged;
                tpnl.Controls.Add(lblName, col, 0);

                swLabel lblValue = new swLabel();
                lblValue.Text = pair.Value;
                lblValue.ForeColor = ThemeColors.AlgoMetrics_PlainLabelValueForeColor;
                lblValue.FontWeighting = swLabel.FontWeight.Semibold;
                lblValue.Dock = DockStyle.Fill;
                lblValue.TextAlign = ContentAlignment.TopCenter;
                lblValue.Tag = pair.IsBest;
                lblValue.Paint += this.LblPerformanceValue_Paint;
                tpnl.Controls.Add(lblValue, col, 1);
            }

        }

        /// <summary>
        /// Rebuilds the table only when there are fewer data rows than pairs. Otherwise only value
        /// labels change; for example, RowCount 4 holds three data rows, so five pairs force a
        /// rebuild while two pairs update rows 1 and 2 and leave row 3 unchanged.
        /// </summary>
        private void UpdateTablePanel(TableLayoutPanel tpnl, List<AlgoDetailDisplayPair> pairs)
        {
            if (tpnl.RowCount - 1 < pairs.Count)
            {
                this.SetUpTablePanel(tpnl, pairs);
                return;
            }

            for (int row = 0; row < pairs.Count; row++)
            {
                var lblValue = tpnl.GetControlFromPosition(1, row + 1) as Label;
                if (lblValue is not null)
                {
                    this.UpdateLabelIfRequired(lblValue, pairs[row].Value, pairs[row].ValueLabelColor, pairs[row]);
                }
            }
        }

        /// <summary>
        /// The price strip is built once, when it has no controls; after that only the value labels
        /// in row 1 of each column are updated, with the plain value colour and IsBest as the tag.
        /// </summary>
        private void UpdatePricesTablePanel(TableLayoutPanel tpnl, List<AlgoDetailDisplayPair> pairs)
        {

            if (tpnl.Controls.Count == 0)
            {
                this.SetUpPricesTablePanel(tpnl, pairs);
                return;
            }

            for (int col = 0; col < pairs.Count; col++)
            {
                var lblValue = tpnl.GetControlFromPosition(col, 1) as Label;
                if (lblValue is not null)
                {
                    this.UpdateLabelIfRequired(lblValue, pairs[col].Value, ThemeColors.AlgoMetrics_PlainLabelValueForeColor, pairs[col].IsBest);
                }
            }
        }

        /// <summary>
        /// Writes only the properties that differ. Invalidate repaints the label so
        /// LblPerformanceValue_Paint redraws or drops the best-value dot after a change.
        /// </summary>
        private void UpdateLabelIfRequired(Label lbl, string newText, Color color, object tag)
        {
            bool invalidate = false;
            if (lbl.Text != newText)
            {
                lbl.Text = newText;
                invalidate = true;
            }
            if (lbl.ForeColor != color)
            {
                lbl.ForeColor = color;
                invalidate = true;
            }
            if (lbl.Tag != tag)
            {
                lbl.Tag = tag;
                invalidate = true;
            }
            if (invalidate)
            {
                lbl.Invalidate();
            }
        }

        /// <summary>
        /// Removes and disposes every control outside row 0 and trims the row count down to 1, so
        /// the header row stays.
        /// </summary>
        private void ResetRows(TableLayoutPanel tpnl)
        {
            // The controls are copied to a list first, because removing them while looping over
            // the live collection would change it.
            foreach (Control control in tpnl.Controls.Cast<Control>().ToList())
            {
                if (tpnl.GetRow(control) != 0)
                {

                    tpnl.Controls.Remove(control);
                    control.Dispose();

                }
            }

            for (int i = tpnl.RowCount - 1; i >= 1; i--)
            {
                tpnl.RowStyles.RemoveAt(i);
                tpnl.RowCount -= 1;
            }
        }

        private async void timerMetrics_Tick(object sender, EventArgs e)
        {
            try
            {
                // UpdateAlgoMetrics is async void and logs its own errors; this handler only
                // starts it and does not wait for it.
                this.UpdateAlgoMetrics();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(this.timerMetrics_Tick));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Matches a price key's text to a chart series, so the text, with its leading line glyph,
        /// must equal the names the display lists produce. Unknown names are ignored.
        /// </summary>
        private async Task HighlightSeries(string name)
        {
            switch (name)
            {
                case "━Avg Exec Px":
                    {
                        await this.generalAlgoChart1.HighlighSeries_AveragePrice();
                        break;
                    }
                case "┉Arrival Px":
                    {
                        await this.generalAlgoChart1.HighlighSeries_ArrivalPrice();
                        break;
                    }
                case "┉Sweep Px":
                    {
                        await this.generalAlgoChart1.HighlighSeries_SweepPrice();
                        break;
                    }
                case "━Sweep Remaining":
                    {
                        await this.generalAlgoChart1.HighlighSeries_SweepRemaining();
                        break;
                    }
                case "━Market TWAP":
                    {
                        await this.generalAlgoChart1.HighlighSeries_MarketTWAP();
                        break;
                    }
                case "━Market VWAP":
                    {
                        await this.generalAlgoChart1.HighlighSeries_MarketVWAP();
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Each call flips the series on or off rather than setting a state, so it must run exactly
        /// once per Enabled change of the key label.
        /// </summary>
        private async Task EnableSeries(string name)
        {
            switch (name)
            {
                case "━Avg Exec Px":
                    {
                        await this.generalAlgoChart1.ToggleSeriesEnabled_AveragePrice();
                        break;
                    }
                case "┉Arrival Px":
                    {
                        await this.generalAlgoChart1.ToggleSeriesEnabled_ArrivalPrice();
                        break;
                    }
                case "┉Sweep Px":
                    {
                        await this.generalAlgoChart1.ToggleSeriesEnabled_SweepPrice();
                        break;
                    }
                case "━Sweep Remaining":
                    {
                        await this.generalAlgoChart1.ToggleSeriesEnabled_SweepRemainingPrice();
                        break;
                    }
                case "━Market TWAP":
                    {
                        await this.generalAlgoChart1.ToggleSeriesEnabled_MarketTWAP();
                        break;
                    }
                case "━Market VWAP":
                    {
                        await this.generalAlgoChart1.ToggleSeriesEnabled_MarketVWAP();
                        break;
                    }
                default:
                    break;
            }
        }

        private async void LblPerformanceKey_EnabledChanged(object sender, EventArgs e)
        {
            try
            {
                swHoverLabel lblKey = sender as swHoverLabel;
                if (lblKey is null)
                {
                    return;
                }
                // The value label sits directly under its key in the same column, in the next row.
                var position = this.tpnlPrices.GetCellPosition(lblKey);
                var lblPriceCtrl = this.tpnlPrices.GetControlFromPosition(position.Column, position.Row + 1);
                swLabel lblPrice = lblPriceCtrl as swLabel;
                if (lblPrice is null)
                {
                    return;
                }
                lblPrice.Enabled = lblKey.Enabled;
                // The chart series follows the key's new Enabled state; a disabled series also
                // loses any highlight it had.
                await this.EnableSeries(lblKey.Text);
                if (!lblPrice.Enabled)
                {
                    await this.generalAlgoChart1.ClearHighlighting();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(this.LblPerformanceKey_EnabledChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Draws a dot on the value labels whose Tag is true; labels with no bool tag are left as
        /// they are.
        /// </summary>
        private async void LblPerformanceValue_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Label lblValue = sender as Label;
                if (lblValue is null)
                {
                    return;
                }
                bool isBest;
                if (lblValue.Tag is bool ibest)
                    isBest = ibest;
                else
                    return;

                if (!isBest)
                    return;

                int textSize = TextRenderer.MeasureText(lblValue.Text, lblValue.Font).Width;
                int circleSize = 8;
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                // Places an 8-pixel dot 10 pixels left of the centred text and 3 pixels down. A
                // 120-pixel label with 40-pixel text gives x = (120 - 40) / 2 - 10 = 30; text
                // wider than the label clamps x to 0.
                e.Graphics.FillEllipse(new SolidBrush(lblValue.ForeColor), new Rectangle(Math.Max(((lblValue.Width - textSize) / 2) - 10, 0), 3, circleSize, circleSize));
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(this.LblPerformanceValue_Paint));
                }
                catch (Exception) { }
            }
        }

        private async void LblPerformanceKey_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                await this.generalAlgoChart1.ClearHighlighting();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(this.LblPerformanceKey_MouseLeave));
                }
                catch (Exception) { }
            }
        }

        private async void LblPerformanceKey_MouseHover(object sender, EventArgs e)
        {
            try
            {
                swHoverLabel lblKey = sender as swHoverLabel;
                if (lblKey is null)
                {
                    return;
                }
                // Disabled keys do not highlight, matching the series that EnableSeries turned
                // off.
                if (!lblKey.Enabled)
                {
                    return;
                }
                await this.HighlightSeries(lblKey.Text);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(this.LblPerformanceKey_MouseHover));
                }
                catch (Exception) { }
            }
        }

        private async void llblLoadAccount_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Asks to load only the account the algo was started with. Once its load progress
                // is reported, the subscription reruns UpdateDisruptedAlgoText, which rewrites the
                // banner and can hide this link.
                await WinFormsAlgoUIHelper.LoadAccounts(new() { this._algo.GetAlgoInfo().ApiKeyUniqueId });
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error("Caught an exception when loading keys: " + ex.ToString(), nameof(this.llblLoadAccount_LinkClicked));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Shared by lblInfoChart and the exchange fees header, so the same tooltip text can also
        /// be read in a message box on click.
        /// </summary>
        private async void lblInfoChart_Click(object sender, EventArgs e)
        {

            try
            {
                Label lblAsLabel = sender as Label;
                if (lblAsLabel is null)
                    return;

                swMessageBox.Show(this.toolTip1.GetToolTip(lblAsLabel), "Algo Metrics Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(lblInfoChart_Click));
                }
                catch (Exception) { }
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // Both subscriptions are removed first so neither source keeps calling this
                // control after it is disposed.
                ThemeColors.ThemeChanged -= this.ThemeColors_ThemeChanged;
                WinFormsServiceProvider.SubWay.SubscribeToSWExchangeLoadProgress(SWSubscribeType.UnSubscribe, this.SandwichManager_OnSwExchangeLoadChanged);

                if (disposing && (this.components != null))
                {
                    this.components.Dispose();
                }
                base.Dispose(disposing);
            }
            catch (Exception ex)
            {
                WinFormsServiceProvider.Logger?.Error_UI(ex, nameof(this.Dispose));
            }
        }

        /// <summary>
        /// Ignored for algos loaded from cache, which are read-only. Otherwise it updates the
        /// scroll bar and counter, then saves the notes after a 500 ms pause in typing.
        /// </summary>
        private async void ucTextNotes_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (this._algo is null)
                {
                    return;
                }

                if (this._algo.WasLoadedFromCache())
                {
                    return;
                }

                // Scroll bars doesnt work for multiLine TextBox, must do manually
                int lineHeight = TextRenderer.MeasureText("W", this.ucTextNotes.Font).Height;
                // Lines are counted as newline characters plus one, so text with two newlines
                // counts three lines.
                int totalLines = (this.ucTextNotes.Text.Split('\n').Length);
                int visibleLines = this.ucTextNotes.Height / lineHeight;
                this.ucTextNotes.ScrollBars = (totalLines > visibleLines) ? ScrollBars.Vertical : ScrollBars.None;

                // MaxLength is 350 in the designer, so 120 typed characters shows 230 remaining.
                this.lblCharactersRemaining.Text = $" Remaining Characters: {this.ucTextNotes.MaxLength - this.ucTextNotes.Text.Length}...";

                // Cancelling the earlier delay makes it throw TaskCanceledException, which is
                // caught below, so typing three characters within 500 ms ends in one save.
                this._textChangedCts?.Cancel();
                this._textChangedCts = new CancellationTokenSource();
                var token = this._textChangedCts.Token;
                await Task.Delay(500, token);

                await WinFormsServiceProvider.ExecutionAlgoManager.SaveAlgoWithNotesChanges(this._algo.GetAlgoInfo().AlgoGuid, this.ucTextNotes.Text);

            }
            catch (TaskCanceledException) { }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(this.ucTextNotes_TextChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Shows the editing look and the counter only for live algos; Leave undoes the same three
        /// changes.
        /// </summary>
        private void ucTextNotes_Enter(object sender, EventArgs e)
        {
            if (this._algo is null)
            {
                return;
            }

            if (this._algo.WasLoadedFromCache())
            {
                return;
            }

            this.ucTextNotes.BorderStyle = swBorderStyle.Line;
            this._ucTextNotesHasFocus = true;
            this.lblCharactersRemaining.Visible = true;
        }

        private void ucTextNotes_Leave(object sender, EventArgs e)
        {
            if (this._algo is null)
            {
                return;
            }

            if (this._algo.WasLoadedFromCache())
            {
                return;
            }

            this.ucTextNotes.BorderStyle = swBorderStyle.None;
            this._ucTextNotesHasFocus = false;
            this.lblCharactersRemaining.Visible = false;
        }

        /// <summary>
        /// Enter alone commits: focus goes to the parent, which raises Leave, and the notes are
        /// saved at once. Only Shift with no other modifier inserts a line break instead.
        /// </summary>
        private async void ucTextNotes_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                if (e.KeyChar == '\r')
                {
                    if (Control.ModifierKeys == Keys.Shift)
                    {
                        e.Handled = true;
                        this.ucTextNotes.AppendText(Environment.NewLine);
                    }
                    else
                    {
                        e.Handled = true;
                        this.ucTextNotes.Parent.Focus();
                        await WinFormsServiceProvider.ExecutionAlgoManager.SaveAlgoWithNotesChanges(this._algo.GetAlgoInfo().AlgoGuid, this.ucTextNotes.Text);
                    }
                }

                // Escape only moves focus away; it starts no save, but a pending debounced save
                // from earlier typing still runs.
                if (e.KeyChar == 27) // ESC key
                {
                    e.Handled = true;
                    this.ucTextNotes.Parent.Focus();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(this.ucTextNotes_KeyPress));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Works as a toggle: while the notes box has focus the pencil gives the focus back to the
        /// parent, otherwise it focuses the box and shows the counter.
        /// </summary>
        private void lblEditNotes_Click(object sender, EventArgs e)
        {
            if (this._algo is null)
            {
                return;
            }

            if (this._algo.WasLoadedFromCache())
            {
                return;
            }

            if (this._ucTextNotesHasFocus)
            {
                this.ucTextNotes.Parent.Focus();
                this.lblCharactersRemaining.Visible = false;
            }
            else
            {
                this.ucTextNotes.Focus();
                this.lblCharactersRemaining.Visible = true;
            }
        }
    }
}
