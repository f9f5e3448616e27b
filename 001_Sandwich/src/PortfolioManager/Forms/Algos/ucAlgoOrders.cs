/*
 * Shows the orders of one selected session algo in a grouped order table and keeps the table up to
 * date as the algo's orders change. Two hidden filters built in the constructor narrow the shared
 * grid: one keeps orders whose Id is in the algo's exchange order ids, and the other keeps orders
 * whose ApiKeyUniqueId matches the algo's account. SelectAlgo moves the order-delta subscription
 * from the old algo to the new one, refills both filters and refreshes the grid. Each delta for
 * the current algo reloads the id list and refreshes again. Dispose detaches from theme changes
 * and drops the delta subscription on a background task.
 */
using Newtonsoft.Json.Linq;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces.Algos.Execution;
using System.Data;

namespace Sandwich.PortfolioManager.Forms.Algos
{
    public partial class ucAlgoOrders : UserControl, IAlgoInsight
    {
        /// <summary>
        /// Hidden In-filter on the Id column. Its value is the list of exchange order ids of the
        /// current algo.
        /// </summary>
        private FilterBy _algoOrderFilter;
        /// <summary>
        /// Hidden Equals-filter on ApiKeyUniqueId, so only orders from the algo's own account pass.
        /// </summary>
        private FilterBy _algoAccountFilter;

        /// <summary>
        /// The algo whose orders are shown, or null until SelectAlgo first runs.
        /// </summary>
        private ISessionAlgo _algo;


        public ucAlgoOrders()
        {
            InitializeComponent();

            _algoOrderFilter = new FilterBy();
            _algoOrderFilter.HiddenFilter = true;
            // SingleOrDefault gives null if no display column is bound to DisplayOrder.Id. The
            // value starts as an empty list until SetUpAlgoFilter fills it.
            _algoOrderFilter.FilterByColumn = swAlgoDetailsOrders.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty("Id"));
            _algoOrderFilter.FilterOperator = FilterOperator.In;
            _algoOrderFilter.Value = new List<string>();
            swAlgoDetailsOrders.DataGrid.Filters.Add(_algoOrderFilter);

            _algoAccountFilter = new FilterBy();
            _algoAccountFilter.HiddenFilter = true;
            _algoAccountFilter.FilterByColumn = swAlgoDetailsOrders.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty("ApiKeyUniqueId"));
            _algoAccountFilter.FilterOperator = FilterOperator.Equals;
            swAlgoDetailsOrders.DataGrid.Filters.Add(_algoAccountFilter);

            SetTheme();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        private async void ucAlgoOrders_Load(object sender, EventArgs e)
        {
            try
            {
                swTableComponentContainer1.SetAtsTheme();

                swAlgoDetailsOrders.DataGrid.CollapseGroupsOnCreation = false;
                // Groups the orders by state with the groups expanded, since
                // CollapseGroupsOnCreation is cleared first.
                swAlgoDetailsOrders.GroupByState();

                // Installs the formatter that sets the Cancel column's text per row.
                HideClearText();

                swTableComponentContainer1.DoLayout();


                List<DisplayColumn> displayColumns = new List<DisplayColumn>();

                displayColumns.Add(swAlgoDetailsOrders.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty("QuantityExchange")));
                displayColumns.Add(swAlgoDetailsOrders.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty("Price")));
                displayColumns.Add(swAlgoDetailsOrders.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty("AveragePrice")));
                displayColumns.Add(swAlgoDetailsOrders.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty("FilledQuantity")));
                displayColumns.Add(swAlgoDetailsOrders.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty("OrderType")));
                displayColumns.Add(swAlgoDetailsOrders.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty("OrderState")));
                displayColumns.Add(swAlgoDetailsOrders.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty("Cancel")));
                displayColumns.Add(swAlgoDetailsOrders.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty("UpdateDateTime")));

                // Shows only the eight columns gathered above and hides every other column of the
                // table.
                foreach (DisplayColumn displayColumn in swAlgoDetailsOrders.DisplayColumns)
                {
                    displayColumn.IsVisible = displayColumns.Contains(displayColumn);
                }

                // First refresh, so the grid reflects the column visibility and grouping set
                // above.
                await swAlgoDetailsOrders.DataGrid.ProcessUpdate(true, true, true);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "ucAlgoOrders_Load");
                }
                catch (Exception)
                {

                }
            }
        }

        private void SetTheme()
        {
            this.BackColor = ThemeColors.AlgoMetrics_BackColor;
        }
        private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                SetTheme();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "ThemeColors_ThemeChanged");
                }
                catch (Exception)
                {

                }
            }
        }
        
        public async Task SelectAlgo(ISessionAlgo algo)
        {
            // Reselecting the same algo, by reference or by AlgoGuid, keeps the current
            // subscription and filters. When both are null the guid check also returns.
            if (_algo == algo)
            {
                return;
            }
            if (_algo?.GetAlgoInfo().AlgoGuid == algo?.GetAlgoInfo().AlgoGuid)
            {
                return;
            }

            // Subscriptions are only made for algos not loaded from cache, so the unsubscribe
            // checks the same condition to stay paired with them.
            if (_algo != null && !_algo.WasLoadedFromCache())
            {
                await _algo.SubscribeToOrderDeltaNotifications(SWSubscribeType.UnSubscribe, OnAlgoOrderDeltas);
            }
            if (!algo.WasLoadedFromCache())
            {
                await algo.SubscribeToOrderDeltaNotifications(SWSubscribeType.Subscribe, OnAlgoOrderDeltas);
            }
            // Stored before the filters are set up, because UpdateAlgoOrders and OnAlgoOrderDeltas
            // both read _algo.
            _algo = algo;
            swAlgoDetailsOrders.Name = $"swAlgoDetailsOrders|{algo?.GetAlgoInfo().AlgoGuid}";
            SetUpAlgoFilter(_algo);
            await UpdateAlgoOrders();
        }

        public async Task CancelAllOrders()
        {
            await swAlgoDetailsOrders.CancelOrders(CancelType.All);
        }

        private void SetUpAlgoFilter(ISessionAlgo algo)
        {
            // Both filters are reset together, so orders from a previous algo or account no longer
            // pass.
            _algoOrderFilter.Value = algo.GetExchangeOrderIds();
            _algoAccountFilter.Value = algo.GetAlgoInfo().ApiKeyUniqueId;
        }
        private async Task UpdateAlgoOrders()
        {
            if (_algo != null)
            {
                // Reads the id list again on every update, so orders created after selection pass
                // the In filter.
                _algoOrderFilter.Value = _algo.GetExchangeOrderIds();
                await swAlgoDetailsOrders.DataGrid.ProcessUpdate(true, true, true);
            }
        }

        private void UnsubscribeFromAlgoOrderDeltas()
        {
            // Runs without being awaited, so Dispose returns at once. The task reads _algo when it
            // runs, and its errors are only logged.
            Task.Run(async () =>
            {
                try
                {
                    if (_algo != null && !_algo.WasLoadedFromCache())
                    {
                        await _algo.SubscribeToOrderDeltaNotifications(SWSubscribeType.UnSubscribe, OnAlgoOrderDeltas);
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        await WinFormsServiceProvider.Logger.Error_UI(ex, "UnsubscribeFromAlgoOrderDeltas");
                    }
                    catch (Exception)
                    {

                    }
                }
            });
        }
        
        private void HideClearText()
        {
            DisplayColumn cancelDisplayColumn = swAlgoDetailsOrders.DataGrid.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty("Cancel"));
            if (cancelDisplayColumn != null)
            {
                cancelDisplayColumn.FormatCellValueText = FormatHideClearCellValueText;
            }
        }
        private object FormatHideClearCellValueText(object dataRow, object value, object displayValue, object formatCellValueSelectedOption)
        {
            // Rows that are not order rows keep their default text.
            if (dataRow is not DisplayRow<DisplayOrder> displayOrder)
            {
                return displayValue;
            }

            // A group row sums up every order under it, including those in nested groups. The
            // checks run in a fixed order: no trading permission on any exchange gives null, all
            // orders completed gives an empty string, any order waiting gives "Waiting...", and
            // anything else gives "Cancel".
            if (displayOrder.IsGroup)
            {
                List<DisplayOrder> flTasks = displayOrder.FlattenCollection(displayOrder.Groups, true);

                int forbiddenCount = flTasks.Where(x => !WinFormsServiceProvider.CredentialsManager.UserCanTradeOnExchange(x.ExchangeName)).Count();
                if (forbiddenCount > 0)
                {
                    return null;
                }

                // Example: a group with three orders, two completed and one waiting for the
                // exchange, gives allCount 1 and waitingCount 1, so the cell shows "Waiting...".
                int allCount = flTasks.Where(x => !x.IsCompleted).Count();
                if (allCount == 0)
                {
                    return "";
                }

                int waitingCount = flTasks.Where(x => x.WaitingForExchange).Count();
                if (waitingCount > 0)
                {
                    return "Waiting...";
                }

                return "Cancel";
            }
            else
            {
                // A single order row follows the same order of checks as a group row: permission
                // first, then completed, then waiting.
                if (!WinFormsServiceProvider.CredentialsManager.UserCanTradeOnExchange(displayOrder.Row.ExchangeName))
                {
                    return null;
                }  

                if (displayOrder.Row.IsCompleted)
                {
                    return "";
                }

                if (displayOrder.Row.WaitingForExchange)
                {
                    return "Waiting...";
                }

                return "Cancel";
            }
        }

        private async Task OnAlgoOrderDeltas(AlgoOrders o)
        {
            try
            {
                // Deltas can arrive after the control is torn down; they are dropped rather than
                // touching the grid.
                if (this.IsDisposed || this.Disposing)
                {
                    return;
                }
                // Ignores deltas for any algo other than the one shown, which can happen after a
                // switch.
                if (_algo?.GetAlgoInfo().AlgoGuid != o?.AlgoGuid)
                {
                    return;
                }
                await UpdateAlgoOrders();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, "OnAlgoOrderDeltas");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
                // Detaches from the theme event and from order deltas so neither keeps calling
                // into a disposed control.
                UnsubscribeFromAlgoOrderDeltas();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
