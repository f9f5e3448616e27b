/*
 * Drives the dashboard's widget panels: showing and hiding them through a right-click menu,
 * restoring a default arrangement, and refreshing the balance, general-info and notional-risk
 * figures. Balance, position and order notifications are queued as BPOUpdateType values in
 * _bpoBuffer, and UpdateBPOBufferAction turns each one into a widget refresh. Risk metrics arrive
 * through _exposuresBuffer and are stored in _customLeveragePOCO before the risk widget is
 * redrawn. Refresh methods move themselves onto the UI thread with Invoke and skip work while the
 * form or widget is hidden. Changed label text triggers ResizeLabels, which picks one font size
 * per label group that fits the widest label's table cell. Closing the form unsubscribes every
 * feed, disposes both buffers and saves the layout.
 */
using Sandwich.SupportTools.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.DTO.Private;
using WeifenLuo.WinFormsUI.Docking;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using LinkLabel = System.Windows.Forms.LinkLabel;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSWDashboard : DockContent, IFormLayout, IIconProvider
    {
        /// <summary>
        /// On right-click, syncs each widget's menu entry with the widget's visibility before
        /// showing the menu at the cursor. Each entry is found in _items by the widget's Tag text,
        /// and its label is reset to that text. An empty menu, or an item that is not in the menu,
        /// exits the whole handler, so the menu is not shown at all.
        /// </summary>
        private async void ucWidgetContainer1_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Right)
                {
                    foreach (Control item in widContainer.Controls)
                    {
                        if (item is ucWidgetBox widget)
                        {

                            if (cmsDashboard.Items.Count == 0)
                            {
                                return;
                            }

                            if (_items.TryGetValue(widget.Tag.ToString(), out ToolStripItem item1))
                            {
                                var index = cmsDashboard.Items.IndexOf(item1);
                                if (index == -1)
                                {
                                    return;
                                }

                                if (!cmsDashboard.Items.Contains(item1))
                                {
                                    return;
                                }


                                // A checked entry means the widget is currently visible, so
                                // choosing it brings the widget forward instead of reopening it.
                                if (item.Visible)
                                {
                                    (cmsDashboard.Items[index] as ToolStripMenuItem).Text = widget.Tag.ToString();
                                    ((ToolStripMenuItem)cmsDashboard.Items[index]).Checked = true;
                                }
                                else
                                {
                                    (cmsDashboard.Items[index] as ToolStripMenuItem).Text = widget.Tag.ToString();
                                    ((ToolStripMenuItem)cmsDashboard.Items[index]).Checked = false;
                                }
                            }
                        }
                    }

                    cmsDashboard.Show(Cursor.Position);
                }
            }
            catch (Exception ex)
            {
                // Logger failures are swallowed here so that nothing escapes this async void
                // handler onto the UI thread's message loop.
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception e2)
                {
                }
            }
        }

        /// <summary>
        /// Opens the widget tied to the clicked menu entry, looked up in _widgets by the entry's
        /// Tag. A widget that is already visible only gets focus. A hidden one is marked Displayed
        /// and brought to the front.
        /// </summary>
        private async void toolstripmenu_Click(object sender, EventArgs e)
        {
            try
            {
                if (sender is ToolStripMenuItem menuItem1)
                {
                    var index = cmsDashboard.Items.IndexOf(menuItem1);
                    if (index == -1)
                    {
                        return;
                    }

                    if (_widgets.TryGetValue(cmsDashboard.Items[index].Tag.ToString(), out ucWidgetBox widgetBox))
                    {
                        if (widgetBox.Visible)
                        {
                            widgetBox.Focus();
                            return;
                        }

                        widgetBox.Displayed = true;
                        widgetBox.BringToFront();

                        // The balance donut charts are redrawn only when both chart objects exist.
                        // The chart is picked by the widget's Name, so the exchange widget redraws
                        // the exchange chart and the coin widget redraws the coin chart.
                        if (_exchangeBalanceChart != null && _coinBalanceChart != null)
                        {
                            if (widgetBox.Name == "ucWidgetBalanceChartExchange")
                            {
                                await DrawDonutChart(_exchangeBalanceChart, MakeDataPoints(GetBalancesByExchange(true), true), pnlBalanceExchange);
                            }
                            if (widgetBox.Name == "ucWidgetBalanceChartCoin")
                            {
                                await DrawDonutChart(_coinBalanceChart, MakeDataPoints(GetBalancesByCoin(), false), pnlBalanceCoin);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception e2)
                {
                }
            }
        }

        /// <summary>
        /// Hides the widget matched to the menu entry through its Tag. Entries not in the menu, or
        /// with no matching widget, are ignored. Displayed is only cleared when it is currently
        /// set.
        /// </summary>
        private async void Ci_RightTextClick(object sender, EventArgs e)
        {
            try
            {
                if (!(sender is ToolStripMenuItem menuItem))
                {
                    return;
                }

                var index = cmsDashboard.Items.IndexOf(menuItem);
                if (index == -1)
                {
                    return;
                }

                if (!_widgets.TryGetValue(cmsDashboard.Items[index].Tag.ToString(), out ucWidgetBox widgetBox))
                {
                    return;
                }

                if (widgetBox.Displayed)
                {
                    widgetBox.Displayed = false;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception e2)
                {
                }
            }
        }

        /// <summary>
        /// Resets every widget to the visibility and grid cell recorded in _defaultView, matched by
        /// control Name. Widgets without an entry keep their current state. SingleOrDefault throws
        /// if two entries share a name, and the outer catch then logs it.
        /// </summary>
        private async void defaultViewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                var allWidgets = GetAllWidgets();

                // Layout is suspended and RestoringLayout is raised for the whole loop, so each
                // widget is repositioned before the container lays itself out again.
                widContainer.SuspendLayout();
                widContainer.RestoringLayout = true;

                foreach (var wid in allWidgets)
                {
                    var defaultPosition = _defaultView.SingleOrDefault(x => x.Name == wid.Name);
                    if (defaultPosition != null)
                    {
                        wid.Displayed = defaultPosition.Displayed;
                        widContainer.SetControlPosition(wid, defaultPosition.Row, defaultPosition.Col, defaultPosition.RowSpan, defaultPosition.ColSpan);
                    }
                }

                widContainer.RestoringLayout = false;
                widContainer.ResumeLayout();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception e2)
                {
                }
            }
        }

        /// <summary>
        /// Tears the form down in this order: stop the refresh timer, drop event and feed
        /// subscriptions, release both buffers, then persist the widget layout.
        /// </summary>
        private async void frmSWDashboard_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                timerRefresh?.Dispose();

                WinFormsServiceProvider.SubWay.SubscribeToSWExchangeLoadProgress(SWSubscribeType.UnSubscribe, Instance_OnSwExchangeLoadChanged);
                UserSettings.Instance.OnSettingsChanged -= Instance_OnSettingsChanged;

                // A buffer id is only set once a subscription has been made, so only existing
                // subscriptions are removed.
                if (_balancesBufferId.HasValue)
                {
                    DOM_Balances.Instance.UnSubscribeToAutomationReadyStateChanged(_balancesBufferId.Value);
                }

                if (_positionsBufferId.HasValue)
                {
                    DOM_Positions.Instance.UnSubscribeToAutomationReadyStateChanged(_positionsBufferId.Value);
                }

                if (_ordersBufferId.HasValue)
                {
                    DOM_Orders.Instance.UnSubscribeToAutomationReadyStateChanged(_ordersBufferId.Value);
                }

                WinFormsServiceProvider.SWFunnel.SubscribeToNotionalRiskMetric(
                    SWSubscribeType.UnSubscribe,
                    NotionalRiskMetricsUpdated);

                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;

                WinFormsServiceProvider.BufferManager.DisposeOfBuffer(_exposuresBuffer);
                WinFormsServiceProvider.BufferManager.DisposeOfBuffer(_bpoBuffer);

                SaveFormLayoutConfig();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception e2)
                {
                }
            }
        }

        /// <summary>
        /// The three handlers below turn a balance, position or order notification into a single
        /// enum value queued in _bpoBuffer. No refresh work happens on the notifying thread.
        /// </summary>
        private async Task Instance_OnBalances(EmptyBufferType a)
        {
            try
            {
                await _bpoBuffer.Enqueue(BPOUpdateType.Balance);
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex);
            }
        }

        private async Task Instance_OnPositions(EmptyBufferType a)
        {
            try
            {
                await _bpoBuffer.Enqueue(BPOUpdateType.Position);
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex);
            }
        }

        private async Task Instance_OnOrders(EmptyBufferType a)
        {
            try
            {
                await _bpoBuffer.Enqueue(BPOUpdateType.Order);
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex);
            }
        }

        /// <summary>
        /// Returns the enum member name, so each BPOUpdateType maps to its own distinct string key.
        /// </summary>
        string GetBPOUpdateKey(BPOUpdateType updateType)
        {
            return updateType.ToString();
        }

        /// <summary>
        /// Turns a queued BPO update into a widget refresh, doing nothing while the form is hidden.
        /// A balance update refreshes all three widgets through UpdateWidgetBoxes. A position or
        /// order update only recounts the general-info labels.
        /// </summary>
        async Task UpdateBPOBufferAction(BPOUpdateType updateType)
        {
            try
            {
                if (!Visible)
                {
                    return;
                }

                switch (updateType)
                {
                    case BPOUpdateType.Balance:
                        UpdateWidgetBoxes();
                        break;
                    case BPOUpdateType.Position:
                    case BPOUpdateType.Order:
                        UpdateGeneralInfo();
                        break;
                    case BPOUpdateType.None:
                        break;
                }
            }
            catch (ObjectDisposedException)
            {
                _objectDisposedExceptionCounter++;

                if (_objectDisposedExceptionCounter % 5 == 0)
                {
                    await WinFormsServiceProvider.Logger.LogWarningMessageOnce($"{Name} has encountered {_objectDisposedExceptionCounter} ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        /// <summary>
        /// Updates the currency labels at once. When at least one exchange is loaded, it then waits
        /// seven seconds before redrawing the charts. With no exchanges loaded, it stops after the
        /// label update.
        /// </summary>
        private async void Instance_OnSettingsChanged(object sender, EventArgs e)
        {
            try
            {
                if (IsDisposed || Disposing)
                {
                    return;
                }

                UpdateUserCurrencyInfo();
                if (WinFormsServiceProvider.SubWay.GetLoadedSWExchanges().Count() == 0)
                {
                    return;
                }

                await Task.Delay(7000);
                await RefreshChartsOnCorrectThread();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception e2)
                {
                }
            }
        }

        /// <summary>
        /// Called on exchange load progress. Skips a disposed or disposing form and hands the rest
        /// of the work to the UI-thread wrapper.
        /// </summary>
        private async Task Instance_OnSwExchangeLoadChanged(SWExchangeLoadProgressDTO e)
        {
            try
            {
                if (IsDisposed || Disposing)
                {
                    return;
                }

                await RefreshAfterAccountsChangedOnCorrectThread();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex);
            }
        }

        /// <summary>
        /// Rebuilds the account-dependent parts of the dashboard. It returns before touching
        /// anything when Utils.IsWebview2Installed reports false.
        /// </summary>
        private async Task RefreshAfterAccountsChanged()
        {
            //if we don't have webview2 we cant refresh
            string WebView2Version = "";
            if (!Sandwich.Forms.Utils.IsWebview2Installed(out WebView2Version))
            {
                return;
            }


            var accs = WinFormsServiceProvider.SubWay.GetLoadedSWExchanges();
            var count = accs.Count;
            lblNoAccounts_Value.Text = count.ToString();

            // With zero loaded exchanges, both no-data labels are shown and the stored risk
            // figures are zeroed. The risk widget then shows zeros instead of figures from the
            // last metric.
            if (count == 0)
            {
                lblNoDataExchange.Visible = true;
                lblNoDataCoin.Visible = true;

                _customLeveragePOCO.ResetToZero();
            }
            else
            {
                lblNoDataExchange.Visible = false;
                lblNoDataCoin.Visible = false;
            }

            // Widget values are refreshed before the charts are redrawn.
            UpdateWidgetBoxes();
            await RefreshChartsOnCorrectThread();
        }

        /// <summary>
        /// Runs RefreshAfterAccountsChanged on the UI thread. From another thread, the async lambda
        /// is passed to Invoke as an Action, so Invoke returns at the lambda's first await and not
        /// when the refresh ends. For that reason the lambda catches and logs its own errors.
        /// </summary>
        private async Task RefreshAfterAccountsChangedOnCorrectThread()
        {
            if (InvokeRequired)
            {
                if (IsDisposed || Disposing)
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
                        await WinFormsServiceProvider.Logger.Error(ex);
                    }
                }));
            }
            else
            {
                await RefreshAfterAccountsChanged();
            }
        }

        /// <summary>
        /// Writes UserSettings.Instance.UserBaseCurrency into every currency caption. When called
        /// from a background thread, it re-enters itself through Invoke.
        /// </summary>
        private void UpdateUserCurrencyInfo()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(UpdateUserCurrencyInfo));
                return;
            }

            var currency = UserSettings.Instance.UserBaseCurrency;
            lblBalanceUserCurr.Text = currency;
            lblPnlUserCurr.Text = currency;
            lblNAV_Currency.Text = currency;
            label22.Text = currency;
            label23.Text = currency;
            label24.Text = currency;
            label25.Text = currency;
            label1.Text = currency;
        }

        /// <summary>
        /// Refreshes the balance, general-info and risk widgets in one UI-thread pass. It is the
        /// only path shown that calls UpdateBalances, which does no thread marshalling of its own.
        /// </summary>
        private void UpdateWidgetBoxes()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(UpdateWidgetBoxes));
                return;
            }

            UpdateBalances();
            UpdateGeneralInfo();
            UpdateRiskMetric();
        }

        /// <summary>
        /// Shows the counts of loaded exchanges, positions and open orders, then refits the label
        /// fonts if any text changed.
        /// </summary>
        private void UpdateGeneralInfo()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(UpdateGeneralInfo));
                return;
            }

            if (!Visible)
            {
                return;
            }

            if (!ucGeneralInfo.Visible)
            {
                return;
            }

            var changes = new List<bool>();

            changes.Add(UpdateText(lblNoAccounts_Value, WinFormsServiceProvider.SubWay.GetLoadedSWExchanges().Count.ToString()));

            var positionsString = "0";
            // GetPositions returns counts keyed by some grouping, and the label shows their total.
            // For example, values 3 and 2 display "5". A null result displays "0".
            var positions = GetPositions();
            if (positions != null)
            {
                positionsString = $"{positions.Values.Sum()}";
            }

            changes.Add(UpdateText(lblNoPositions_Value, positionsString));

            var openOrders = GetOpenOrders();
            var noOpenOrdersString = "0";
            if (openOrders != null)
            {
                noOpenOrdersString = $"{openOrders.Values.Sum()}";
            }

            changes.Add(UpdateText(lblNoOrders_Value, noOpenOrdersString));

            // A resize only happens when at least one label's text actually changed. This keeps
            // repeated identical updates from re-measuring fonts.
            if (changes.Any(x => x))
            {
                ResizeGeneralInfo();
            }
        }

        /// <summary>
        /// Shows NAV, wallet balance and unrealised PnL in the user's currency. All three share one
        /// number format.
        /// </summary>
        private void UpdateBalances()
        {
            if (!Visible)
            {
                return;
            }

            if (!ucBalance.Visible)
            {
                return;
            }

            List<decimal> values = new List<decimal>();

            var totalNAV = WinFormsServiceProvider.SWFunnel.GetNAVInUserCurrency();
            var totalBalanceUpnl = WinFormsServiceProvider.SWFunnel.GetWalletBalanceInUserCurrency();
            var totalUpnl = WinFormsServiceProvider.SWFunnel.GetUpnlInUserCurrency();

            values.Add(totalNAV);
            values.Add(totalBalanceUpnl);
            values.Add(totalUpnl);

            // The format follows the largest of the three values. For example, NAV 1234.5 gives
            // "N0", so every label shows whole numbers such as "1,235". If the values are 50, 40
            // and -500, the max is 50, so all use "N2", such as "50.00".
            var max = values.Max();
            var format = max >= 100 ? "N0" : "N2";

            var changes = new List<bool>();

            changes.Add(UpdateText(lblNAV_User, totalNAV.ToString(format)));
            changes.Add(UpdateText(lblWalletBalance_User, totalBalanceUpnl.ToString(format)));
            changes.Add(UpdateText(lblUPnl_User, totalUpnl.ToString(format)));

            // Unrealised PnL below zero is drawn in NegativeRed. Zero or above is drawn in
            // PositiveGreen. The colour is only assigned when it differs.
            var positiveColor = totalUpnl < 0 ? ThemeColors.NegativeRed : ThemeColors.PositiveGreen;
            if (lblUPnl_User.ForeColor != positiveColor)
            {
                lblUPnl_User.ForeColor = positiveColor;
            }

            if (changes.Any(x => x))
            {
                ResizeBalances();
            }
        }

        /// <summary>
        /// Fills the risk widget from _customLeveragePOCO. It has no Invoke of its own, so callers
        /// must already be on the UI thread, as UpdateWidgetBoxes and
        /// CalculateAndSetCustomLeveragePOCO ensure.
        /// </summary>
        private void UpdateRiskMetric()
        {
            if (!Visible)
            {
                return;
            }

            if (!ucNotionalRisk.Visible)
            {
                return;
            }

            // MaxValue chooses the format the same way as in UpdateBalances: at 100 or more, "N0"
            // is used for every amount.
            var max = _customLeveragePOCO.MaxValue();
            var format = max >= 100 ? "N0" : "N2";

            var changes = new List<bool>();

            // Leverage is always shown with two decimals, except exactly zero, which is shown as
            // "0".
            changes.Add(UpdateText(lblLeverage, _customLeveragePOCO.CustomLeverageNumber == 0 ? "0" : _customLeveragePOCO.CustomLeverageNumber.ToString("N2")));
            changes.Add(UpdateText(lblDerivativeValue, _customLeveragePOCO.DerivativeNotional.ToString(format)));
            changes.Add(UpdateText(lblUPnL, _customLeveragePOCO.UPnL.ToString(format)));
            changes.Add(UpdateText(lblSpotBalance, _customLeveragePOCO.SpotWalletBalance.ToString(format)));
            changes.Add(UpdateText(lblStableBalance, _customLeveragePOCO.StableCoinWalletBalance.ToString(format)));
            changes.Add(UpdateText(lblFiatBalance, _customLeveragePOCO.FiatWalletBalance.ToString(format)));

            var positiveColor = _customLeveragePOCO.UPnL < 0 ? ThemeColors.NegativeRed : ThemeColors.PositiveGreen;
            if (lblUPnL.ForeColor != positiveColor)
            {
                lblUPnL.ForeColor = positiveColor;
            }

            if (changes.Any(x => x))
            {
                ResizeRiskMetrics();
            }
        }

        /// <summary>
        /// Sets a label's text and reports whether anything changed. It returns false for a hidden
        /// label, which is left untouched, and false when the text is already equal. Callers use
        /// the result to decide whether to resize.
        /// </summary>
        private bool UpdateText(Label lbl, string text)
        {
            if (!lbl.Visible)
            {
                return false;
            }

            if (lbl.Text == text)
            {
                return false;
            }
            lbl.Text = text;

            return true;
        }

        /// <summary>
        /// The headline NAV label is fitted alone with the default range of 6 to 20 points. The
        /// smaller balance labels share one size capped at 14, so the headline can stay larger.
        /// </summary>
        private void ResizeBalances()
        {
            ResizeLabels(new List<Label>() { lblNAV_User }, tableLayoutPanel1);
            ResizeLabels(_smallBalanceLabels, tableLayoutPanel1, lowerLimit: 6, upperLimit: 14);
        }

        /// <summary>
        /// Same split as ResizeBalances: leverage is sized alone, and the other risk labels share a
        /// size between 6 and 14.
        /// </summary>
        private void ResizeRiskMetrics()
        {
            ResizeLabels(new List<Label>() { lblLeverage }, tpnlRiskMetric);
            ResizeLabels(_smallRiskMetricLabels, tpnlRiskMetric, lowerLimit: 6, upperLimit: 14);
        }

        private void ResizeGeneralInfo()
        {
            ResizeLabels(_generalInfoLabels, tableLayoutPanel2);
        }

        /// <summary>
        /// The resize handlers refit fonts whenever a widget's size changes. This is the same work
        /// that text changes trigger.
        /// </summary>
        private async void ucBalance_Resize(object sender, EventArgs e)
        {
            try
            {
                ResizeBalances();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception e2)
                {
                }
            }
        }

        private async void ucGeneralInfo_Resize(object sender, EventArgs e)
        {
            try
            {
                ResizeGeneralInfo();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception e2)
                {
                }
            }
        }

        private async void ucNotionalRisk_Resize(object sender, EventArgs e)
        {
            try
            {
                ResizeRiskMetrics();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception e2)
                {
                }
            }
        }

        /// <summary>
        /// Gives every label in the group the largest font size, in 0.5-point steps between
        /// lowerLimit and upperLimit, at which the widest label still fits inside its own table
        /// cell.
        /// </summary>
        private void ResizeLabels(List<Label> labels, TableLayoutPanel tbpnl, float lowerLimit = 6, float upperLimit = 20)
        {
            Dictionary<Label, int> widths = new Dictionary<Label, int>();
            // Widths are measured with each label's current font. A label listed twice is measured
            // once, because the dictionary key is the label itself.
            foreach (var label in labels)
            {
                var labelMeasurement = TextRenderer.MeasureText(label.Text, label.Font);
                if (!widths.ContainsKey(label))
                {
                    widths.Add(label, labelMeasurement.Width);
                }
            }

            var lblLongest = widths.OrderByDescending(x => x.Value).ToDictionary(y => y.Key, z => z.Value).Keys.FirstOrDefault();

            var cellPosition = tbpnl.GetCellPosition(lblLongest);

            if (lblLongest == null)
            {
                return;
            }

            float fontSize = lowerLimit;
            Font font = lblLongest.Font;
            // The available space is the width of the widest label's column and the height of its
            // row, not the label's own bounds.
            Size cellSize = new Size(tbpnl.GetColumnWidths()[cellPosition.Column], tbpnl.GetRowHeights()[cellPosition.Row]);

            // The loop stops at the first size whose single-line text reaches the cell's width or
            // height. For example, with limits 6 and 14, if 9.5 is the first size that no longer
            // fits, fontSize stays 9.0. If even 6 does not fit, the result is still lowerLimit.
            for (float size = lowerLimit; size <= upperLimit; size += 0.5f)
            {
                Font testFont = new Font(font.FontFamily, size);
                Size textSize = TextRenderer.MeasureText(lblLongest.Text, testFont, cellSize, TextFormatFlags.LeftAndRightPadding | TextFormatFlags.SingleLine);
                if (textSize.Width >= cellSize.Width || textSize.Height >= cellSize.Height)
                {
                    break;
                }
                fontSize = size;
            }

            font = new Font(lblLongest.Font.FontFamily, fontSize);

            // All labels get the same family and size so the group looks uniform. An swLabel also
            // has its WidgetLabelFontSize set to match.
            foreach (var lbl in labels)
            {
                if (lbl.Font != font)
                {
                    lbl.Font = font;
                }
                if (lbl is swLabel swlbl)
                {
                    if (swlbl.WidgetLabelFontSize != font.Size)
                    {
                        swlbl.WidgetLabelFontSize = font.Size;
                    }
                }
            }
        }

        /// <summary>
        /// The widget's close button hides it by clearing Displayed, the same as unticking its menu
        /// entry.
        /// </summary>
        private void widget_CloseClicked(object sender, EventArgs e)
        {
            if (sender is ucWidgetBox widget)
            {
                widget.Displayed = false;
            }
        }

        /// <summary>
        /// Opens the notional-risk help page with the shell, so the user's default browser handles
        /// the address.
        /// </summary>
        private async void btnRiskMetricInfo_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
                {
                    UseShellExecute = true,
                    FileName = "https://www.vendor.example/faqs/notional-risk-metric",
                });
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception e2)
                {
                }
            }
        }

        /// <summary>
        /// Receives the full metric list and forwards at most one entry to _exposuresBuffer: the
        /// first whose ApiKeyUniqueId equals the literal in the filter. A null list or null entries
        /// are passed over through the null-conditional chain, and nothing is queued when no entry
        /// matches.
        /// </summary>
        private async Task NotionalRiskMetricsUpdated(List<NotionalRiskMetric> e)
        {
            try
            {
                if (IsDisposed || Disposing)
                {
                    return;
                }

                var customLeveragePOCO = e?.Where(x => x?.ApiKeyUniqueId == "")?.FirstOrDefault();

                if (customLeveragePOCO != null)
                {
                    await _exposuresBuffer.Enqueue(customLeveragePOCO);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception e2)
                {
                }
            }
        }

        /// <summary>
        /// Opens the table configuration dialog for the custom effective-exposure widget and its
        /// table. ShowDialog blocks until the user closes it.
        /// </summary>
        private void btnEECustomEdit_Clicked(object sender, EventArgs e)
        {
            var frmConfig = new frmSwTableConfigurationForm(ucEffectiveExposureCustom, ucEECustomTable);
            frmConfig.ShowDialog();
        }

        /// <summary>
        /// Opens the effective-exposure help page in the default browser, in the same way as the
        /// risk-metric info button.
        /// </summary>
        private async void btnEEInfo_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
                {
                    UseShellExecute = true,
                    FileName = "https://www.vendor.example/faqs/effective-exposure",
                });
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception e2)
                {
                }
            }
        }

        /// <summary>
        /// Stores the new metric first, so every later risk-widget refresh reads it, and then
        /// redraws the widget on the UI thread. On a disposed or disposing form, the value is still
        /// stored but no redraw is attempted.
        /// </summary>
        private async Task CalculateAndSetCustomLeveragePOCO(NotionalRiskMetric customLeveragePOCO)
        {
            try
            {
                _customLeveragePOCO = customLeveragePOCO;
                if (InvokeRequired)
                {
                    if (IsDisposed || Disposing)
                    {
                        return;
                    }

                    Invoke(new Action(UpdateRiskMetric));
                }
                else
                {
                    UpdateRiskMetric();
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex);
            }
        }

        /// <summary>
        /// Redraws the coin donut chart, grouped by classification when the box is checked and by
        /// individual coin otherwise.
        /// </summary>
        private async void cbGroupClassification_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (cbGroupClassification.Checked)
                {
                    await UpdateDonutChart(_coinBalanceChart, MakeDataPoints(GetBalancesByClass(), false));
                }
                else
                {
                    await UpdateDonutChart(_coinBalanceChart, MakeDataPoints(GetBalancesByCoin(), false));
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception e2)
                {
                }
            }
        }
    }
}
