/*
 * Drives a trading dashboard's summary widgets and donut charts from account, balance, position,
 * order and risk data held by shared singletons. Balance, position and order events are queued
 * into _bpoBuffer under fixed keys, and UpdateBPOBufferAction turns each queued type into a widget
 * refresh. Risk metric events go into _exposuresBuffer as CustomLeveragePOCO values. Account and
 * settings changes refresh widgets and charts by marshalling onto the form's UI thread first.
 * Label text changes trigger ResizeLabels, which fits one shared font size to the widest label's
 * table cell. Closing the form unsubscribes every handler, disposes both buffers and saves the
 * layout.
 */
using HighCharts.UI.Controls;
using HighCharts.UI.DataBinders;
using HighCharts.Wrapper.Core.PlotOptions;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Sandwich.CustomControls;
using Sandwich.Theming;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Utilities;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using WebBrowser = Microsoft.Web.WebView2.WinForms.WebView2;
using Panel = System.Windows.Forms.Panel;
using Sandwich.Forms;
using Exchange = SW.Logging.Exchange;
using Label = System.Windows.Forms.Label;
using Point = HighCharts.UI.DataBinders.Point;
using MITEVEX.Models;
using Sandwich.CustomControls.AdvancedDataGridView;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSWDashboard : DockContent, IFormLayout, IIconProvider
    {

        #region Event Handlers
        /// <summary>
        /// Undoes every subscription to the singleton managers so they stop calling into a closed
        /// form, then disposes the refresh timer and both buffers and saves the layout. Any
        /// exception is logged rather than thrown, so a partial failure here never blocks closing.
        /// </summary>
        private void frmSWDashboard_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                timerRefresh?.Dispose();
                SandwichManager.Instance.OnAccountsChanged -= Instance_OnAccountsChanged;
                UserSettings.Instance.OnSettingsChanged -= Instance_OnSettingsChanged;
                DOM_Balances.Instance.DisplayListUpdated -= Instance_OnBalances;
                DOM_Positions.Instance.DisplayListUpdated -= Instance_OnPositions;
                DOM_Orders.Instance.DisplayListUpdated -= Instance_OnOrdersAsync;
                SandwichManager.Instance.OnNotionalRiskMetricChanged -= Instance_DisplayListUpdated;
                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;

                BufferManager.Instance.DisposeOfBuffer(_exposuresBuffer);
                BufferManager.Instance.DisposeOfBuffer(_bpoBuffer);
                SaveFormLayoutConfig();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(frmSWDashboard_FormClosing));
            }
        }

        #region DataManager Updates

        /// <summary>
        /// Each DOM event only queues a marker into _bpoBuffer on the owning data form's thread.
        /// The UI work itself happens later, when the entry is handled.
        /// </summary>
        private async void Instance_OnOrdersAsync(object sender, EventArgs a)
        {
            DOM_OrdersForm.FormInvoke(() =>
            {
                // The key is the enum name, e.g. "Order", so repeated order events all target the
                // same buffer entry rather than adding one per event.
                _bpoBuffer.AddOrUpdate(GetBPOUpdateKey(BPOUpdateType.Order), BPOUpdateType.Order);
            });
        }

        private async void Instance_OnPositions(object sender, EventArgs a)
        {
            DOM_PositionsForm.FormInvoke(() =>
            {
                _bpoBuffer.AddOrUpdate(GetBPOUpdateKey(BPOUpdateType.Position), BPOUpdateType.Position);
            });
        }

        private async void Instance_OnBalances(object sender, EventArgs a)
        {
            DOM_BalancesForm.FormInvoke(() =>
            {
                _bpoBuffer.AddOrUpdate(GetBPOUpdateKey(BPOUpdateType.Balance), BPOUpdateType.Balance);
            });
        }

        private string GetBPOUpdateKey(BPOUpdateType updateType)
        {
            return updateType.ToString();
        }

        /// <summary>
        /// Maps a queued update type to a widget refresh. A balance change refreshes all widget
        /// boxes, while a position or order change refreshes only the counts panel. The work is
        /// synchronous, so a completed task is returned.
        /// </summary>
        private Task UpdateBPOBufferAction(BPOUpdateType updateType)
        {
            try
            {
                switch (updateType)
                {
                    case BPOUpdateType.Balance:
                        UpdateWidgetBoxes();
                        break;
                    case BPOUpdateType.Position:
                        UpdateGeneralInfo();
                        break;
                    case BPOUpdateType.Order:
                        UpdateGeneralInfo();
                        break;
                    case BPOUpdateType.None:
                    default:
                        // no action
                        break;
                }
            }
            catch (ObjectDisposedException)
            {
                // Object was Disposed do not do anything
            }
            catch (Exception e)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(e, $"{nameof(UpdateBPOBufferAction)}");
            }
            return Task.CompletedTask;
        }

        #endregion

        #region Settings

        /// <summary>
        /// A base currency change alters number text, currency captions and chart tooltips, so all
        /// three are refreshed.
        /// </summary>
        private async void Instance_OnSettingsChanged(object sender, EventArgs e)
        {
            UpdateWidgetBoxes();
            UpdateUserCurrencyInfo();
            await Task.WhenAll(RefreshCharts());
        }

        #endregion

        #region Accounts
        private async void Instance_OnAccountsChanged(object sender, AccountEventArgs e)
        {
            await RefreshAfterAccountsChangedOnCorrectThread();
        }

        /// <summary>
        /// When WebView2 is not installed, the whole refresh is skipped, including the account
        /// count label.
        /// </summary>
        private async Task RefreshAfterAccountsChanged()
        {
            if (!Utils.IsWebview2Installed(out string e))
            {
                return;
            }

            int accounts = SandwichManager.Instance.GetAccounts().Count;
            lblNoAccounts_Value.Text = accounts.ToString();
            // With zero accounts the "no data" labels are shown, and the cached risk values are
            // zeroed so the risk widget shows zeros instead of stale figures.
            if (accounts > 0)
            {
                lblNoDataExchange.Visible = false;
                lblNoDataCoin.Visible = false;
            }
            else
            {
                lblNoDataExchange.Visible = true;
                lblNoDataCoin.Visible = true;
                _customLeveragePOCO.ResetToZero();
            }

            UpdateWidgetBoxes();
            await RefreshChartsOnCorrectThread();
        }

        /// <summary>
        /// Account events can arrive on a worker thread. Invoke on a disposed form would throw, so
        /// the disposed check comes first and the refresh is then run on the UI thread.
        /// </summary>
        private async Task RefreshAfterAccountsChangedOnCorrectThread()
        {
            if (InvokeRequired)
            {
                if (this.IsDisposed || this.Disposing)
                {
                    return;
                }
                Invoke(new Action(async () =>
                {
                    try
                    {
                        await RefreshAfterAccountsChanged();
                    }
                    catch (Exception ex)
                    {
                        Loggers.Instance?.LoggerSync?.Error(ex, nameof(RefreshAfterAccountsChangedOnCorrectThread));
                    }
                }));
            }
            else
            {
                await RefreshAfterAccountsChanged();
            }
        }
        #endregion
        #endregion

        #region UI Events

        #region UI Update


        /// <summary>
        /// Copies the user's base currency code into every currency caption label beside the
        /// balance and risk figures.
        /// </summary>
        private void UpdateUserCurrencyInfo()
        {
            var userCurr = UserSettings.Instance.UserBaseCurrency;

            lblBalanceUserCurr.Text = userCurr;
            lblPnlUserCurr.Text = userCurr;
            lblNAV_Currency.Text = userCurr;

            label22.Text = userCurr;
            label23.Text = userCurr;
            label24.Text = userCurr;
            label25.Text = userCurr;
            label1.Text = userCurr;
        }

        /// <summary>
        /// Marshals to the UI thread once, then runs the three widget updates in order.
        /// UpdateBalances and UpdateRiskMetric make no thread check of their own and rely on this.
        /// </summary>
        private void UpdateWidgetBoxes()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(UpdateWidgetBoxes));
                return;
            }
            UpdateBalances();
            UpdateGeneralInfo();
            UpdateRiskMetric();
        }

        /// <summary>
        /// Also called directly from the buffer action, so it does its own marshalling. A hidden
        /// widget is skipped entirely.
        /// </summary>
        private void UpdateGeneralInfo()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(UpdateGeneralInfo));
                return;
            }

            if (!ucGeneralInfo.Visible)
            {
                return;
            }

            // Each UpdateText result records whether a label changed, so the costly font fitting
            // runs only when some text actually differs.
            var resizeLabels = new List<bool>
            {
                UpdateText(lblNoAccounts_Value, SandwichManager.Instance.GetAccounts().Count.ToString()),
            };

            string numberOfPositons = "0";
            var positions = GetPositions();
            if (positions != null)
            {
                // Position and order counts are totals across the dictionary's values. A null
                // result leaves the count at "0".
                numberOfPositons = $"{positions.Values.Sum()}";
            }
            resizeLabels.Add(UpdateText(lblNoPositions_Value, numberOfPositons));
           

            var numberOfOrders = "0";
            var orders = GetOpenOrders();
            if (orders != null)
            {
                numberOfOrders = $"{orders.Values.Sum()}";
            }
            resizeLabels.Add(UpdateText(lblNoOrders_Value, numberOfOrders));
            if (resizeLabels.Any(x => x))
            {
                ResizeGeneralInfo();
            }
        }

        private void UpdateBalances()
        {
            if (!ucBalance.Visible)
            {
                return;
            }

            // A single number format is chosen for all three figures so they stay consistent. If
            // the largest signed value is 100 or more, "N0" is used, otherwise "N2". For example,
            // NAV 1234.5 gives "1,235" for every figure, while NAV 50 with uPnL -500 still uses
            // "N2".
            var balanceLength = new List<decimal>();
            var nav = SandwichManager.Instance.GetNAV();
            var walletBalance = SandwichManager.Instance.GetWalletBalance();
            var uPnl = SandwichManager.Instance.GetUpnl();

            balanceLength.Add(nav);
            balanceLength.Add(walletBalance);
            balanceLength.Add(uPnl);
            string navAndBalanceFormat = balanceLength.Max() >= 100 ? "N0" : "N2";

            var resizeLabels = new List<bool>();
            resizeLabels.Add(UpdateText(lblNAV_User, nav.ToString(navAndBalanceFormat)));
            resizeLabels.Add(UpdateText(lblWalletBalance_User, walletBalance.ToString(navAndBalanceFormat)));
            resizeLabels.Add(UpdateText(lblUPnl_User, uPnl.ToString(navAndBalanceFormat)));

            // Unrealised PnL is red when negative and green when zero or positive. ForeColor is
            // only set when it differs.
            var newColor = uPnl < 0 ? ThemeColors.NegativeRed : ThemeColors.PositiveGreen;
            if (lblUPnl_User.ForeColor != newColor)
            {
                lblUPnl_User.ForeColor = newColor;
            }
            if (resizeLabels.Any(x => x))
            {
                ResizeBalances();
            }
        }

        private void UpdateRiskMetric()
        {
            if (!ucNotionalRisk.Visible)
            {
                return;
            }

            // The same 100 threshold, taken from the POCO's MaxValue, picks whole numbers or two
            // decimals for all monetary risk figures.
            var numberOfdecimalPointsNeeded = _customLeveragePOCO.MaxValue() >= 100 ? "N0" : "N2";
            var resizeLabels = new List<bool>();
            // Leverage always gets two decimals, e.g. 1.5 shows as "1.50", except an exact zero,
            // which shows as "0".
            resizeLabels.Add(UpdateText(lblLeverage, _customLeveragePOCO.CustomLeverageNumber == 0 ? "0" : $"{_customLeveragePOCO.CustomLeverageNumber:N2}"));
            resizeLabels.Add(UpdateText(lblDerivativeValue, _customLeveragePOCO.DerivativeNotional.ToString(numberOfdecimalPointsNeeded)));
            resizeLabels.Add(UpdateText(lblUPnL, _customLeveragePOCO.UPnL.ToString(numberOfdecimalPointsNeeded)));
            resizeLabels.Add(UpdateText(lblSpotBalance, _customLeveragePOCO.SpotWalletBalance.ToString(numberOfdecimalPointsNeeded)));
            resizeLabels.Add(UpdateText(lblStableBalance, _customLeveragePOCO.StableCoinWalletBalance.ToString(numberOfdecimalPointsNeeded)));
            resizeLabels.Add(UpdateText(lblFiatBalance, _customLeveragePOCO.FiatWalletBalance.ToString(numberOfdecimalPointsNeeded)));

            var newColor = _customLeveragePOCO.UPnL < 0 ? ThemeColors.NegativeRed : ThemeColors.PositiveGreen;
            if (lblUPnL.ForeColor != newColor)
            {
                lblUPnL.ForeColor = newColor;
            }
            if (resizeLabels.Any(x => x))
            {
                ResizeRiskMetrics();
            }
        }

        /// <summary>
        /// Returns true only when the text was replaced, letting callers skip resizing when nothing
        /// changed.
        /// </summary>
        private bool UpdateText(Label lbl, string text)
        {
            if (lbl.Text == text)
            {
                return false;
            }

            lbl.Text = text;
            return true;
        }
        /// <summary>
        /// The headline NAV label gets its own fit with the default 6–20 pt range. The smaller
        /// balance labels share a separate fit capped at 14 pt.
        /// </summary>
        private void ResizeBalances()
        {
            ResizeLabels(new List<Label> { lblNAV_User }, tableLayoutPanel1);
            ResizeLabels(_smallBalanceLabels, tableLayoutPanel1, 6f, 14f);
        }

        private void ResizeRiskMetrics()
        {
            ResizeLabels(new List<Label> { lblLeverage }, tpnlRiskMetric);
            ResizeLabels(_smallRiskMetricLabels, tpnlRiskMetric, 6f, 14f);
        }
        private void ResizeGeneralInfo()
        {
            ResizeLabels(_generalInfoLabels, tableLayoutPanel2);
        }

   
        #endregion

        #region Resize
        /// <summary>
        /// Resizing a widget changes its cell sizes, so fonts are refitted. Errors are logged so a
        /// layout pass never throws out of the event.
        /// </summary>
        private void ucBalance_Resize(object sender, EventArgs e)
        {
            try
            {
               
                ResizeBalances();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, $"{nameof(ucBalance_Resize)}");
            }
        }

        private void ucGeneralInfo_Resize(object sender, EventArgs e)
        {
            try
            {
                ResizeGeneralInfo();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, $"{nameof(ucGeneralInfo_Resize)}");
            }
        }

        private void ucNotionalRisk_Resize(object sender, EventArgs e)
        {
            try
            {
                ResizeRiskMetrics();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, $"{nameof(ucNotionalRisk_Resize)}");
            }
        }

        /// <summary>
        /// Finds the label with the widest text at its current font and uses the size of that
        /// label's table cell as the limit. It then tries font sizes from lowerLimit upward in 0.5
        /// pt steps, keeping the last size whose single-line text stays strictly smaller than the
        /// cell in both width and height. With 6 and 14 that is up to 17 trial sizes. If even
        /// lowerLimit does not fit, lowerLimit is used anyway. The chosen size is applied to every
        /// label in the list.
        /// </summary>
        private void ResizeLabels(List<Label> labels, TableLayoutPanel tbpnl, float lowerLimit = 6f, float upperLimit = 20f)
        {
            var labelsLength = new Dictionary<Label, int>();
            // Calculate the text size of each label and store it in the dictionary
            foreach (var label in labels)
            {

                var currentSize = TextRenderer.MeasureText(label.Text, label.Font);
                // A label listed twice is measured only once.
                if (!labelsLength.ContainsKey(label))
                {
                    labelsLength.Add(label, currentSize.Width);
                }
            }

            // Find the label with the largest text size
            Label largestLabel = labelsLength.OrderByDescending(x => x.Value).ToDictionary(y => y.Key, z => z.Value).Keys.FirstOrDefault();
            // An empty label list leaves no largest label, so nothing is resized.
            if (largestLabel == null)
            {
                return;
            }
            TableLayoutPanelCellPosition position = tbpnl.GetCellPosition(largestLabel);
            // Calculate the desired font size based on the text size and the label width
            float desiredFontSize = lowerLimit;
            Font font = largestLabel.Font;
            // Define the maximum size
            Size maxSize = new Size(tbpnl.GetColumnWidths()[position.Column], tbpnl.GetRowHeights()[position.Row]);
            for (float fontSize = lowerLimit; fontSize <= upperLimit; fontSize += 0.5f)
            {
                Font newFont = new Font(font.FontFamily, fontSize);
                Size textSize = TextRenderer.MeasureText(largestLabel.Text, newFont, maxSize, TextFormatFlags.LeftAndRightPadding | TextFormatFlags.SingleLine);
                if (textSize.Width >= maxSize.Width || textSize.Height >= maxSize.Height)
                {
                    break;
                }
                desiredFontSize = fontSize;
            }

            // Update the font of the largest label
            font = new Font(largestLabel.Font.FontFamily, desiredFontSize);

            // Apply the same font to all labels
            foreach (var label in labels)
            {
                if (label.Font != font)
                {
                    label.Font = font;
                }
                // swLabel keeps its own record of the widget font size, which is kept in step with
                // the applied font.
                if (label is swLabel swl && swl.WidgetLabelFontSize != font.Size)
                {
                    swl.WidgetLabelFontSize = font.Size;
                }
            }
        }

        #endregion

        /// <summary>
        /// Closing a widget box only marks it as not displayed; the control itself stays on the
        /// form.
        /// </summary>
        private void widget_CloseClicked(object sender, EventArgs e)
        {
            if (sender is ucWidgetBox widgetBox)
            {
                widgetBox.Displayed = false;
            }
        }

        /// <summary>
        /// Opens the metric's help page in the default browser. UseShellExecute is needed for a web
        /// address to be handed to the shell instead of being started as an executable.
        /// </summary>
        private void btnRiskMetricInfo_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo
                {
                    UseShellExecute = true,
                    FileName = @"https://www.vendor.example/faqs/notional-risk-metric",
                });
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, $"{nameof(btnRiskMetricInfo_Click)}");
            }
        }

        /// <summary>
        /// Every risk metric event is stored under a fresh GUID key, so each snapshot becomes its
        /// own buffer entry instead of replacing an earlier one.
        /// </summary>
        private async void Instance_DisplayListUpdated(object sender, NotionalRiskMetricEventArgs e)
        {
            _exposuresBuffer.AddOrUpdate(Guid.NewGuid().ToString(),
                new CustomLeveragePOCO(e.NAV, e.WalletBalance, e.DerivativeNotional, e.UPnL, e.SpotWalletBalance, e.StableCoinWalletBalance, e.FiatWalletBalance, e.CustomLeverageNumber));
        }

        /// <summary>
        /// Opens the table configuration dialog modally for the custom effective-exposure widget
        /// and its table.
        /// </summary>
        private void btnEECustomEdit_Clicked(object sender, EventArgs e)
        {
            var frm = new frmSwTableConfigurationForm(ucEffectiveExposureCustom, ucEECustomTable);
            frm.ShowDialog();
        }

        private void btnEEInfo_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo
                {
                    UseShellExecute = true,
                    FileName = @"https://www.vendor.example/faqs/effective-exposure",
                });
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, $"{nameof(btnEEInfo_Click)}");
            }
        }

        /// <summary>
        /// Blocks the calling thread with Task.WaitAll until a full chart refresh completes.
        /// </summary>
        private async Task CalculateAndSetCustomLeveragePOCO(CustomLeveragePOCO customLeveragePOCO)
        {

            Task.WaitAll(RefreshCharts());
        }

        private async void cbGroupClassification_CheckedChanged(object sender, EventArgs e)
        {
            await RefreshCharts();
        }

        /// <summary>
        /// Fetches the three distributions and then draws each chart in two passes, awaiting one
        /// chart at a time. The first pass builds rounded, colour-coded points and sets up and
        /// fills the charts. The second pass sends unrounded values, with null treated as 0 and a
        /// blank tooltip, through UpdateDonutChart. The general info and balance labels are then
        /// refitted with the default 6–20 pt range.
        /// </summary>
        private async Task RefreshCharts()
        {
            var coinDistribution = SandwichManager.Instance.GetCoinDistribution();
            var groupCoinDistribution = SandwichManager.Instance.GetGroupCoinDistribution();
            var exchangeDistribution = SandwichManager.Instance.GetExchangeDistribution();

            // The exchange and group distributions are passed with isExchange true, so their keys
            // are coloured by exchange name. Coin keys use per-coin colours.
            var xchgDataPoints = MakeDataPoints(exchangeDistribution, true);
           

            var coinDataPoints = MakeDataPoints(coinDistribution, false);
            var groupCoinDataPoints = MakeDataPoints(groupCoinDistribution, true);

            await Task.Run(() => DrawDonutChart(this.ucCoinBreakdown, coinDataPoints, this.pnlCoinBreakdown));
            await Task.Run(() => DrawDonutChart(this.ucExchangeBreakDown, xchgDataPoints, this.pnlExchangeBreakDown));
            await Task.Run(() => DrawDonutChart(this.ucGroupCoinBreakdown, groupCoinDataPoints, this.pnlGroupCoinBreakdown));

            var cdp = coinDistribution.Select(x => new HighCharts.UI.DataBinders.Point(x.Key, x.Value ?? 0, $" {string.Empty}")).ToList();
            var gcdp = groupCoinDistribution.Select(x => new HighCharts.UI.DataBinders.Point(x.Key, x.Value ?? 0, $" {string.Empty}")).ToList();
            var edp = exchangeDistribution.Select(x => new HighCharts.UI.DataBinders.Point(x.Key, x.Value ?? 0, $" {string.Empty}")).ToList();

            await Task.Run(() => UpdateDonutChart(this.ucCoinBreakdown, cdp));
            await Task.Run(() => UpdateDonutChart(this.ucExchangeBreakDown, edp));
            await Task.Run(() => UpdateDonutChart(this.ucGroupCoinBreakdown, gcdp));

            ResizeLabels(_generalInfoLabels, tableLayoutPanel2);
            ResizeLabels(_smallBalanceLabels, tableLayoutPanel1);
        }

        /// <summary>
        /// Same disposed check and UI-thread marshalling as the account refresh, but for the charts
        /// alone.
        /// </summary>
        private async Task RefreshChartsOnCorrectThread()
        {
            if (InvokeRequired)
            {
                if (this.IsDisposed || this.Disposing)
                {
                    return;
                }
                Invoke(new Action(async () =>
                {
                    await RefreshCharts();
                }));
            }
            else
            {
                await RefreshCharts();
            }
        }

        /// <summary>
        /// Configures a visible donut chart's look, places it in its host panel and then loads the
        /// data on the chart's own thread.
        /// </summary>
        private async Task DrawDonutChart(DonutChart donutChart, List<Point> data, Panel pnl)
        {
            if (!donutChart.Visible)
            {
                return;
            }

            var userCurr = UserSettings.Instance.UserBaseCurrency;

            donutChart.ColorPallete = new List<Color>
            {
               Color.Navy  ,
               Color.SteelBlue ,
               Color.CornflowerBlue , Color.AliceBlue,
               Color.DodgerBlue , Color.DeepSkyBlue, Color.MidnightBlue
            };
            // The tooltip formatter is JavaScript text, and the currency code is concatenated into
            // it, so it is rebuilt on each draw.
            donutChart.chart.ChartTooltip.formatter = "'Value (" + userCurr + "): ' + (this.point.y).toLocaleString('en')  + '<br/>'";
            donutChart.chart.PlotOptions.dataLabels.formatter = "function() {if (this.point.y == 0){return;}}, '<b>' + this.point.name + '</b>' +' | '+ (this.point.percentage).toFixed(1) + '%'";
            donutChart.chart.Title.text = "";
            donutChart.chart.Exporting.enabled = false;
            donutChart.chart.PlotOptions.dataLabels.enabled = true;
            donutChart.chart.PlotOptions.animation = false;
            donutChart.chart.Legend.enabled = false;

            (donutChart.chart.PlotOptions as PlotOptionsPie).showInLegend = true;
            (donutChart.chart.PlotOptions as PlotOptionsPie).allowPointSelect = true;


            donutChart.chart.Appearance.plotShadow = true;
            donutChart.chart.Appearance.shadow = true;

            var colour = ThemeColors.WB_BackColor;
            // Theme colours are sent as CSS strings, e.g. R=30, G=30, B=30 becomes
            // "rgb(30,30,30)".
            var strColour = $"rgb({colour.R.ToString()},{colour.G.ToString()},{colour.B.ToString()})";
            donutChart.chart.Appearance.backgroundColor.stops.Add(new object[] { 0, strColour });
            // One gradient stop with an all-zero direction vector fills the background with the
            // single theme colour.
            donutChart.chart.Appearance.backgroundColor.linearGradient = new int[] { 0, 0, 0, 0 };


            var colour2 = ThemeColors.WB_HeaderForeColor;
            var strColour2 = $"rgb({colour2.R.ToString()},{colour2.G.ToString()},{colour2.B.ToString()})";
            donutChart.chart.PlotOptions.dataLabels.style.color = strColour2;
            donutChart.chart.PlotOptions.dataLabels.style.textOutline = "none";
            (donutChart.chart.PlotOptions as PlotOptionsPie).borderColor = strColour;

            (donutChart.chart.PlotOptions as PlotOptionsPie).innerSize = "50%";

            // Clearing the panel first ensures the chart is its only child before it is docked to
            // fill it.
            pnl.Controls.Clear();
            pnl.Controls.Add(donutChart);
            donutChart.Dock = DockStyle.Fill;

            if (donutChart.InvokeRequired)
            {
                if (this.IsDisposed || this.Disposing)
                {
                    return;
                }
                await donutChart.Invoke<Task>((() => ShowDataOnCorrectThread(donutChart, data)));
            }
            else
            {
                await ShowDataOnCorrectThread(donutChart, data); ;
            }
        }

        private async Task ShowDataOnCorrectThread(DonutChart donutChart, List<Point> data)
        {
            await donutChart.SetData(data);
        }

        /// <summary>
        /// Resets the tooltip formatter to the current base currency and pushes new points through
        /// UpdateData on the chart's thread, skipping hidden charts and a disposed form.
        /// </summary>
        private async Task UpdateDonutChart(DonutChart donutChart, List<Point> data)
        {
            if (!donutChart.Visible)
            {
                return;
            }

            donutChart.chart.ChartTooltip.formatter = "'Value (" + UserSettings.Instance.UserBaseCurrency + "): ' + this.point.y + '<br/>'";

            if (donutChart.InvokeRequired)
            {
                if (this.IsDisposed || this.Disposing)
                {
                    return;
                }
                await donutChart.Invoke<Task>((() => UpdateDataOnCorrectThread(donutChart, data)));
            }
            else
            {
                await UpdateDataOnCorrectThread(donutChart, data); ;
            }
        }

        private async Task UpdateDataOnCorrectThread(DonutChart donutChart, List<Point> data)
        {
            await donutChart.UpdateData(data);
        }

        /// <summary>
        /// Builds chart points from a label-to-value map. A null map gives an empty list, and
        /// entries with null values are left out, so a chart never gets a point for a missing
        /// value.
        /// </summary>
        private List<Point> MakeDataPoints(Dictionary<string, decimal?> info, bool isExchange)
        {
            List<Point> dataPoints = new List<Point>();
            if (info == null)
            {
                return dataPoints;
            }
            foreach (var item in info.Keys)
            {
                if (info[item] != null)
                {
                    Color clr;
                    if (isExchange)
                    {
                        // Parsing ignores letter case, so a key matches an ExchangeName member
                        // whatever its casing. Unmatched keys get the Unknown exchange colour.
                        bool exParse = Enum.TryParse(item, true, out ExchangeName name);
                        if (!exParse)
                        {
                            clr = ThemeColors.GetExchangeColor(ExchangeName.Unknown);
                        }
                        else
                        {
                            clr = ThemeColors.GetExchangeColor((ExchangeName)name);
                        }

                    }
                    else
                    {
                        clr = ThemeColors.GetCoinColor((string)item);
                    }
                    Point point = new Point
                    {
                        Label = item,
                        Number = Math.Round(info[item] ?? 0, 2),
                        ToolTip = "",
                        Colour = clr

                    };

                    dataPoints.Add(point);
                }

            }

            return dataPoints;
        }

        #endregion

    }



}
