/*
 * Routes account, settings, balance, order, position and notional-risk events from the engine into
 * either buffered queues or UI-thread refreshes, redraws the two donut charts, and restores
 * dashboard widget geometry and grid templates from a saved layout. Every event handler is async
 * void and catches and logs its own exceptions, so nothing propagates back to the event source.
 * Balance, order and position events only enqueue an update kind into _bpoBuffer, while risk
 * events enqueue the POCO into _exposuresBuffer. Chart refreshes are serialized by
 * _refreshSemaphore.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using HighCharts;
using Newtonsoft.Json;
using Sandwich.Forms;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using WeifenLuo.WinFormsUI.Docking;
using SandwichSettings = MITEVEX.Engine.Preferences.Settings;

namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// Handling the dashboard window
    /// </summary>
    /// <seealso cref="WeifenLuo.WinFormsUI.Docking.DockContent" />
    public partial class frmSWDashboard : DockContent, IFormLayout, Theming.IIconProvider
    {
        /// <summary>
        /// Accepts a template only when both the grid name and the fixed template name match, so
        /// templates stored for other grids are rejected. The default-template predicate below
        /// applies the identical test.
        /// </summary>
        private bool ucEEByClassificationTable_UserTemplateRequested(AdvancedGridViewTemplate x)
        {
            return x.DataGridName == ucEEByClassificationTable.Name && x.TemplateName == "Dash_EE_Classification";
        }

        private bool ucEEByClassificationTable_DefaultTemplateRequested(AdvancedGridViewTemplate x)
        {
            return x.DataGridName == ucEEByClassificationTable.Name && x.TemplateName == "Dash_EE_Classification";
        }


        /// <summary>
        /// Same two-part match as the classification predicates, but for the exchange grid and its
        /// own template name.
        /// </summary>
        private bool ucEEByExchangeTable_UserTemplateRequested(AdvancedGridViewTemplate x)
        {
            return x.DataGridName == ucEEByExchangeTable.Name && x.TemplateName == "Dash_EE_Exchange";
        }

        private bool ucEEByExchangeTable_DefaultTemplateRequested(AdvancedGridViewTemplate x)
        {
            return x.DataGridName == ucEEByExchangeTable.Name && x.TemplateName == "Dash_EE_Exchange";
        }

        /// <summary>
        /// Updates the risk metric.
        /// </summary>
        private async Task CalculateAndSetCustomLeveragePOCO(CustomLeveragePOCO customLeveragePOCO)
        {
            try
            {
                // The field is assigned before marshalling so that UpdateRiskMetric reads this
                // POCO when it runs on the UI thread.
                _customLeveragePOCO = customLeveragePOCO;

                // Invoke blocks the caller until UpdateRiskMetric finishes on the UI thread. The
                // dispose checks avoid invoking on a destroyed handle. With no await in the body,
                // the method runs synchronously and returns an already completed task.
                if (InvokeRequired)
                {
                    if (!IsDisposed && !Disposing)
                        Invoke(new Action(UpdateRiskMetric));
                }
                else
                    UpdateRiskMetric();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "CalculateAndSetCustomLeveragePOCO");
            }
        }

        private async void UpdateNotionalRisk(object sender, NotionalRiskMetricEventArgs e)
        {
            try
            {
                // Events arriving after the form starts disposing are dropped rather than queued.
                if (IsDisposed || Disposing)
                    return;

                // Awaiting the enqueue routes any failure into the catch below instead of letting
                // it escape the async void handler.
                await _exposuresBuffer.Enqueue(e.CustomLeveragePOCO);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "Instance_DisplayListUpdated");
            }
        }

        /// <summary>
        /// Handles the OnAccountsChanged event of the Instance control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="AccountsChangedEventArgs"/> instance containing the event data.</param>
        private async void Instance_OnAccountsChanged(object sender, AccountsChangedEventArgs e) 
        {
            try
            {
                if (IsDisposed || Disposing)
                    return;

                // The dispose check above prevents a refresh from being started on a form that is
                // being torn down.
                await RefreshAfterAccountsChangedOnCorrectThread();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "Instance_OnAccountsChanged");
            }
        }

        /// <summary>
        /// Handles the OnBalances event of the Instance control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="BalancesEventArgs"/> instance containing the event data.</param>
        private async void Instance_OnBalances(object sender, BalancesEventArgs e)
        {
            try
            {
                // Only the kind of update is queued; nothing from the event arguments is passed
                // on. Orders and positions below follow the same pattern with their own tag.
                await _bpoBuffer.Enqueue(BPOUpdateType.Balance);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "Instance_OnBalances");
            }
        }

        /// <summary>
        /// Handles the OnOrdersAsync event of the Instance control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="OrdersEventArgs"/> instance containing the event data.</param>
        private async void Instance_OnOrdersAsync(object sender, OrdersEventArgs e)
        {
            try
            {
                await _bpoBuffer.Enqueue(BPOUpdateType.Order);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "Instance_OnOrdersAsync");
            }
        }

        /// <summary>
        /// Handles the OnPositions event of the Instance control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PositionsEventArgs"/> instance containing the event data.</param>
        private async void Instance_OnPositions(object sender, PositionsEventArgs e)
        {
            try
            {
                await _bpoBuffer.Enqueue(BPOUpdateType.Position);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "Instance_OnPositions");
            }
        }

        /// <summary>
        /// Handles the OnSettingsChanged event of the Instance control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="SettingsChangedEventArgs"/> instance containing the event data.</param>
        private async void Instance_OnSettingsChanged(object sender, SettingsChangedEventArgs args)
        {
            try
            {
                if (!IsDisposed && !Disposing)
                {
                    UpdateUserCurrencyInfo();

                    // Charts are refreshed only when at least one account exists. Currency info is
                    // updated in every case while the form is alive.
                    if (SandwichManager.Instance.GetAccounts().Count() != 0)
                    {
                        // A fixed 7000 ms delay precedes the chart refresh. Because the handler
                        // yields at this await, the thread that raised the event is not held for
                        // that time.
                        await Task.Delay(7000);
                        await RefreshChartsOnCorrectThread();
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "Instance_OnSettingsChanged");
            }
        }

        /// <summary>
        /// Loads the charts.
        /// </summary>
        private async Task RefreshChartsOnCorrectThread()
        {
            // Returns before taking the semaphore when WebView2 is missing, so neither the no-data
            // labels nor the charts are touched.
            if (!Utils.IsWebview2Installed(out _))
                return;

            // Only one refresh runs at a time. Overlapping callers wait here, and the Release in
            // finally lets the next caller proceed even if a chart update throws.
            await _refreshSemaphore.WaitAsync();

            try
            {
                // Both no-data labels follow the account count: hidden when there is at least one
                // account, shown when there are none.
                if (SandwichManager.Instance.GetAccounts().Count != 0)
                {
                    lblNoDataCoin.Visible = false;
                    lblNoDataExchange.Visible = false;
                }
                else                
                {
                    lblNoDataCoin.Visible = true;
                    lblNoDataExchange.Visible = true;

                }

                // Both charts must exist before either is redrawn. The exchange chart always uses
                // per-exchange balances. The coin chart shows classification groups or individual
                // coins depending on the checkbox.
                if (_exchangeBalanceChart != null && _coinBalanceChart != null)
                {
                    await UpdateDonutChart(_exchangeBalanceChart, MakeDataPoints(GetBalancesByExchange(true), true));

                    if (cbGroupClassification.Checked)
                        await UpdateDonutChart(_coinBalanceChart, MakeDataPoints(GetBalancesByClass(), false));
                    else
                        await UpdateDonutChart(_coinBalanceChart, MakeDataPoints(GetBalancesByCoin(), false));
                }

            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "RefreshCharts");
            }
            finally
            {
                _refreshSemaphore.Release();
            }

        }

        public async Task LoadFormLayoutWithDockingValues(FormLayout layout)
        {

            List<ucWidgetBox> widgetPanels = new();

            // Only default widgets of the Dashboard group are visited. Widgets present in the
            // saved layout but absent from the defaults get no panel settings here.
            List<WidgetDetails> list = DefaultWidgetLayout.Defaults.Widgets.Where(x => x.GroupType == WidgetGroupType.Dashboard).ToList();
            WidgetLayout widget;

            foreach (WidgetDetails defw in list)
            {
                try
                {
                    // The widget is looked up first in the supplied layout and then in the global
                    // settings layout. If neither has it, the default details are added to the
                    // supplied layout, which mutates it, and then read back.
                    widget = layout.DashboardWidgets.Widgets.FirstOrDefault(x => x.Name == defw.Name) ?? SWSettings.Instance.FormLayout.DashboardWidgets.Widgets.FirstOrDefault(x => x.Name == defw.Name)!;

                    if (widget == null)
                    {
                        layout.DashboardWidgets.Widgets.Add(defw);

                        widget = layout.DashboardWidgets.Widgets.FirstOrDefault(x => x.Name == defw.Name)!;
                    }

                    ucWidgetBox panel = GetPanelByName(defw.Name).Value;

                    // A floating widget keeps its saved position but takes the panel's current
                    // size with 25 added to the width. For example, a 300-wide panel last at
                    // (40,60) gets Rectangle(40,60,325,height). A docked widget gets
                    // Rectangle.Empty.
                    panel.FloatingRectangle = defw.Floating ? new Rectangle(widget!.LastLocation.X, widget.LastLocation.Y, panel!.Width + 25, panel.Height)
                        : Rectangle.Empty;

                    // Height and width come from the defaults plus fixed margins. For example, a
                    // default of 200 by 400 becomes a height of 207 and a width of 415.
                    panel.WidgetHeight = defw.Height + 7;

                    panel.WidgetWidth = defw.Width + 15;

                    widgetPanels.Add(panel);

                }
                catch (Exception ex)
                {
                    // A failure for one widget is logged and the loop continues with the next
                    // default.
                    Loggers.Instance?.LoggerSync?.Error(ex);
                }
            }

            // The performance breakdown template is applied only when loading returns one;
            // otherwise the grid keeps its current template.
            AdvancedGridViewTemplate? dag = await FormLayout.LoadSetDefaultCarbonTemplateAsync("Performance Breakdown", @performanceBreakdownTable.FindForm());

            if (dag != null)
            {
                performanceBreakdownTable.AdvancedViewImp.CurrentTemplate = dag;
                performanceBreakdownTable.SelectDefault();
            }

            FormLayoutConfig? formSetting;

            // Two template configs are built, one per exposure grid. Each maps the shared symbol
            // column names plus one extra column to header text: BalanceTotal labelled as the
            // exchange balance, or Exchange. The shared numeric column names are passed to both.
            foreach (AdvancedGridViewTemplate t in new List<AdvancedGridViewTemplate>()
                .AddTemplates(new FormLayoutConfig(@Resources.Language.Dash_EE_Classification, ucEEByClassificationTable, 170, 28, Variables.Instance.SymbolColumnNames
                    .Concat(new[] { new { Key = "BalanceTotal", Value = (object)@Resources.Language.BALANCE + " (Exchange)" } })
                    .ToDictionary(x => x.Key, x => x.Value),
                        Variables.Instance.NumericColumnNames)
                , new FormLayoutConfig(@Resources.Language.Dash_EE_Exchange,
                    ucEEByExchangeTable, 165, 28, Variables.Instance.SymbolColumnNames.Concat(new[] { new { Key = "Exchange", Value = (object)@Resources.Language.EXCHANGE } }).ToDictionary(x => x.Key, x => x.Value),
                        Variables.Instance.NumericColumnNames)))
            {
                // The config passed into AddTemplates is read back from UserParameters; the
                // null-forgiving use below assumes the cast succeeds.
                formSetting = t.UserParameters as FormLayoutConfig;
                // Each template is styled with white text, the form's background for cells and row
                // headers, zero cell padding and hidden row headers.
                t.GridForeColor = Color.White;

                t.OverrideDefaultPadding = true;
                t.PageColor = BackColor;
                t.DefaultCellPadding = new Padding(0);
                t.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                t.DefaultCellStyle.BackColor = BackColor;
                t.RowHeadersVisible = false;

                t.DefaultRowHeadersStyle.BackColor = BackColor;
                t.DefaultRowHeadersStyle.SelectionBackColor = BackColor;
                t.DefaultRowHeadersStyle.SelectionForeColor = Color.White;

                // The template actually applied to the grid is the one loaded by name for the
                // grid's form. It replaces the current template only when that load returns
                // non-null.
                AdvancedGridViewTemplate gridViewTemplate = await FormLayout.LoadSetDefaultCarbonTemplateAsync(t.TemplateName, formSetting!.LayoutGridControl.FindForm());

                if (gridViewTemplate != null)
                {
                    formSetting.LayoutGridControl.AdvancedViewImp.CurrentTemplate = gridViewTemplate;
                    formSetting.LayoutGridControl.SelectDefault();
                }
            }
        }
    }
}
