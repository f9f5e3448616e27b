/*
 * Shows the orders of one selected execution algo in an orders table. The constructor adds two
 * hidden grid filters: one keeps rows whose order Id is among the algo's exchange order ids, and
 * the other keeps rows whose account key equals the algo's. SelectAlgo sets both filters through
 * SetUpAlgoFilter and asks the grid to refilter. For session algos it also subscribes a buffer
 * whose callback, AlgoEventAction, refreshes the id filter when that algo reports an event; the
 * subscription is removed when another algo is selected or the control is disposed. Load picks the
 * visible columns, groups rows by state and sets the cancel column text.
 */
#region using...
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Theming;
using MITEVEX.Engine;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Helpers.Numerical;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Systems;
using MITEVEX.Engine.Worksheets;
using MITEVEX.Models.Utilities.Enums;
using System.Drawing.Drawing2D;
#endregion

namespace Sandwich.PortfolioManager.Forms.Algos
{
    public class ucAlgoOrders : UserControl, IAlgoInsight
    {
        /// <summary>
        /// Hidden filter on order Id with the In operator; it holds the selected algo's exchange
        /// order ids and is an empty list until an algo is selected.
        /// </summary>
        private FilterBy _algoOrderFilter;
        private FilterBy _algoAccountFilter;


        // Enforces a single algo
        private IExecutionAlgo _algo;
        /// <summary>
        /// Id returned by SubscribeToAlgoEvents, kept so that subscription can be removed later; it
        /// is set only for session algos.
        /// </summary>
        private Guid? _algoEventBufferId;

        private System.ComponentModel.IContainer components = null;
        private swTableComponentContainer swTableComponentContainer1;
        private swOrdersTable swAlgoDetailsOrders;

        public ucAlgoOrders()
        {
            InitializeComponent();

            _algoOrderFilter = new FilterBy();
            _algoOrderFilter.HiddenFilter = true;
            // Columns are found by comparing DisplayOrder PropertyInfo objects; if no column is
            // bound to Id, the filter column stays null.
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

        /// <summary>
        /// Every display column not in the wanted list is hidden. A lookup that finds no column
        /// adds null, which matches no column.
        /// </summary>
        private async void ucAlgoOrders_Load(object sender, EventArgs e)
        {
            try
            {
                swTableComponentContainer1.SetAtsTheme();

                swAlgoDetailsOrders.DataGrid.CollapseGroupsOnCreation = false;
                swAlgoDetailsOrders.GroupByState();
                HideClearText();


                swTableComponentContainer1.DoLayout();

                var wantedColumns = new List<DisplayColumn>();

                wantedColumns.Add(swAlgoDetailsOrders.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty("QuantityExchange")));
                wantedColumns.Add(swAlgoDetailsOrders.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty("Price")));
                wantedColumns.Add(swAlgoDetailsOrders.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty("AveragePrice")));
                wantedColumns.Add(swAlgoDetailsOrders.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty("FilledQuantity")));
                wantedColumns.Add(swAlgoDetailsOrders.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty("OrderType")));
                wantedColumns.Add(swAlgoDetailsOrders.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty("OrderState")));
                wantedColumns.Add(swAlgoDetailsOrders.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty("Cancel")));
                wantedColumns.Add(swAlgoDetailsOrders.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty("UpdateDateTime")));

                foreach (var displayColum in swAlgoDetailsOrders.DisplayColumns)
                {
                    displayColum.IsVisible = wantedColumns.Contains(displayColum);
                }

                // Awaited with the same three flags that UpdateAlgoOrders passes by name, so the
                // new column set and grouping are applied.
                await swAlgoDetailsOrders.DataGrid.ProcessUpdate(true, true, true);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "ucAlgoOrders_Load");
            }
        }
        private void SetTheme()
        {
            BackColor = ThemeColors.AlgoMetrics_BackColor;
        }

        private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                SetTheme();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "ThemeColors_ThemeChanged");
            }
        }

        /// <summary>
        /// Returns early for the same instance or the same Guid, and also for two null algos, since
        /// both Guid values are then null. Otherwise the old subscription is dropped before the new
        /// one is made. A null algo clears the account filter and empties the id list.
        /// </summary>
        public async Task SelectAlgo(IExecutionAlgo algo)
        {
            if (_algo == algo)
            {
                return;
            }

            if (_algo?.Guid == algo?.Guid)
            {
                return;
            }

            UnsubscribeFromAlgoEvents();

            if (algo is ISessionAlgo sessionAlgo)
            {
                // Only session algos get event updates; for any other algo the filter is set once
                // here and not refreshed.
                var buffer = BufferManager.Instance.CreateLastItemBuffer<AlgoEventArgs>(AlgoEventAction, 200, $"ucAlgoOrders_AlgoEvent|{algo.Guid}", null);
                // The id is kept so that UnsubscribeFromAlgoEvents removes this subscription and
                // no other.
                _algoEventBufferId = sessionAlgo.SubscribeToAlgoEvents(buffer);
            }

            _algo = algo;
            swAlgoDetailsOrders.Name = $"swAlgoDetailsOrders|{algo?.Guid}";
            SetUpAlgoFilter(_algo);
        }

        public async Task CancelAllOrders()
        {
            await swAlgoDetailsOrders.CancelOrders(CancelType.All);
        }

        private void SetUpAlgoFilter(IExecutionAlgo algo)
        {
            // The account filter is set before the grid update in UpdateAlgoOrders is requested.
            _algoAccountFilter.Value = algo?.ApiKeyUniqueId;
            UpdateAlgoOrders(algo);
        }
        private void UpdateAlgoOrders(IExecutionAlgo algo)
        {
            // A null algo or a null id list falls back to an empty list, the same value the
            // constructor starts with.
            _algoOrderFilter.Value = (object?)algo?.ExchangeOrderIds ?? new List<string>();
            // The update is started without await, so this method returns before the grid finishes
            // filtering.
            swAlgoDetailsOrders.DataGrid.ProcessUpdate(updateAll: true, updatePresentationBufferAfterFiltering: true, updateDisplayer: true);
        }


        private void UnsubscribeFromAlgoEvents()
        {
            if (_algo is ISessionAlgo sessionAlgo && _algoEventBufferId.HasValue)
            {
                sessionAlgo.UnSubscribeFromAlgoEvents(_algoEventBufferId.Value);
            }
        }

        private void HideClearText()
        {
            var cancelColumn = swAlgoDetailsOrders.DataGrid.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty("Cancel"));
            if (cancelColumn != null)
                cancelColumn.FormatCellValueText = FormatHideClearCellValueText;
        }

        /// <summary>
        /// Sets the text of the cancel column; values that are not order rows pass through
        /// unchanged. For a group, the checks run over all its flattened orders in this order: any
        /// order on an exchange the user cannot trade gives null, all completed gives an empty
        /// string, any order waiting for the exchange gives "Waiting...", otherwise "Cancel".
        /// Example: a group with one completed, one waiting and one open order shows "Waiting...".
        /// A single row goes through the same checks in the same order.
        /// </summary>
        private object FormatHideClearCellValueText(object dataRow, object value, object? displayValue, object formatCellValueSelectedOption)
        {
            if (dataRow == null || dataRow is not DisplayRow<DisplayOrder> displayOrder)
            {
                return displayValue;
            }

            if (displayOrder.IsGroup)
            {
                var flattend = displayOrder.FlattenCollection(displayOrder.Groups, true);

                if (flattend.Where(x => !CredentialsManager.Instance.UserCanTradeOnExchange(x.ExchangeName)).Count() > 0)
                {
                    // 1 || more of the grouped orders exchange won't allow user to trade, so return null
                    return null;
                }

                if (flattend.Where(x => !x.IsCompleted).Count() == 0)
                {
                    // all of the orders are in a completed state
                    return "";
                }
                if (flattend.Where(x => x.WaitingForExchange).Count() > 0)
                {
                    // 1 || more of the grouped orders are currently waiting for repsonse from exchange, so return waiting
                    return "Waiting...";
                }

                return "Cancel";
            }

            if (!CredentialsManager.Instance.UserCanTradeOnExchange(displayOrder.Row.ExchangeName))
            {
                return null;
            }

            if (displayOrder.Row.IsCompleted)
            {
                return "";
            }
            else if (displayOrder.Row.WaitingForExchange)
            {
                return "Waiting...";
            }
            else
            {
                return "Cancel";
            }
        }


        private async Task AlgoEventAction(AlgoEventArgs e)
        {
            try
            {
                // The buffer callback can run after the control is disposed, so it returns without
                // touching the grid.
                if (this.IsDisposed || this.Disposing)
                {
                    return;
                }

                // Events whose algo Guid differs from the selected one are ignored, so they cannot
                // put another algo's order ids into the filter.
                if (_algo?.Guid != ((IExecutionAlgo)e.Algo).Guid)
                {
                    return;
                }

                UpdateAlgoOrders(e.Algo);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "AlgoEventAction");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // ThemeChanged is a static event, so the handler is removed here; otherwise the
                // event would keep referencing this control after disposal.
                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
                UnsubscribeFromAlgoEvents();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the container that fills the control and hosts the orders table, and attaches
        /// ucAlgoOrders_Load to Load.
        /// </summary>
        private void InitializeComponent()
        {
            TableProperties tableProperties1 = new TableProperties();
            swTableComponentContainer1 = new swTableComponentContainer();
            swAlgoDetailsOrders = new swOrdersTable();
            swTableComponentContainer1.SuspendLayout();
            SuspendLayout();
            // 
            // swTableComponentContainer1
            // 
            tableProperties1.ActionItemBackColor = Color.LightGray;
            tableProperties1.ActionItemFont = new Font("Segoe UI Semibold", 12F, FontStyle.Regular, GraphicsUnit.Point);
            tableProperties1.ActionItemForeColor = Color.FromArgb(37, 86, 95);
            tableProperties1.ActionItemHeight = 40;
            tableProperties1.ActionItemWidth = 40;
            tableProperties1.BodyColor = Color.FromArgb(230, 230, 230);
            tableProperties1.BodyPadding = 5;
            tableProperties1.FilterVisible = true;
            tableProperties1.HeaderBackColor = Color.FromArgb(37, 86, 95);
            tableProperties1.HeaderFont = new Font("Segoe UI Semibold", 12F, FontStyle.Regular, GraphicsUnit.Point);
            tableProperties1.HeaderForeColor = Color.White;
            tableProperties1.HeaderHeight = 45;
            tableProperties1.HeaderText = "Toolbox";
            tableProperties1.SplitterBodyColor = Color.LightGray;
            tableProperties1.SplitterCollapseWidth = 1;
            tableProperties1.SplitterExpandWidth = 5;
            tableProperties1.SplitterHeaderColor = Color.FromArgb(30, 71, 79);
            tableProperties1.SplitterMinSize = 250;
            swTableComponentContainer1.Ats = tableProperties1;
            swTableComponentContainer1.Controls.Add(swAlgoDetailsOrders);
            swTableComponentContainer1.Dock = DockStyle.Fill;
            swTableComponentContainer1.Location = new Point(0, 0);
            swTableComponentContainer1.Name = "swTableComponentContainer1";
            swTableComponentContainer1.Size = new Size(563, 558);
            swTableComponentContainer1.TabIndex = 0;
            // 
            // swAlgoDetailsOrders
            // 
            swAlgoDetailsOrders.ColumnHeaderHeight = -1;
            swAlgoDetailsOrders.Location = new Point(81, 181);
            swAlgoDetailsOrders.Name = "swAlgoDetailsOrders";
            swAlgoDetailsOrders.RowHeight = -1;
            swAlgoDetailsOrders.ShowCancelColumn = false;
            swAlgoDetailsOrders.ShowCountOnGroupTitles = true;
            swAlgoDetailsOrders.ShowGroupLinesHorizontal = true;
            swAlgoDetailsOrders.ShowGroupLinesVertical = true;
            swAlgoDetailsOrders.Size = new Size(343, 270);
            swAlgoDetailsOrders.TabIndex = 2;
            // 
            // ucAlgoOrders
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(swTableComponentContainer1);
            Name = "ucAlgoOrders";
            Size = new Size(563, 558);
            Load += ucAlgoOrders_Load;
            swTableComponentContainer1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
