/*
 * Shows the shared DOM_Orders order list in a grouped, filterable grid where the user can cancel,
 * acknowledge, clear, inspect and amend orders. DisplayListUpdated events, and the control
 * becoming visible, enqueue an empty marker into _ordersBuffer. The buffer's callback, action,
 * reloads the full list, but only while the control is visible. Cancel and acknowledge requests
 * come from Cancel-column clicks or the context menu; they are narrowed to eligible orders,
 * optionally confirmed, then sent to SandwichManager. Price and quantity amends start from a
 * pencil suffix: a floating NumericValueControl opens under the cell, shared fields track the
 * edit, and hiding the editor restores the grid.
 */
using Sandwich.CustomControls.AdvancedDataGridView;
using MITEVEX.Engine.Exchanges;
using System.ComponentModel;
using System.Windows.Forms;
using Sandwich.Forms;
using Sandwich.Forms.HelperForms;
using Sandwich.Properties;
using MITEVEX.Models.UserSettingsModels.SettingModelTypes;
using Sandwich.SupportTools.OrderAudits;
using Sandwich.Theming;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;
using MITEVEX.WebService.Models;
using MITEVEX.Engine.UserInterface;
using MITEVEX.Models.UserSettingsModels;

using Newtonsoft.Json;

using Sandwich.Forms.ToastNotifications;
using Sandwich.PortfolioManager.Models;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using System.Drawing;
using Sandwich.PortfolioManager.Forms.DisplayLog;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class swOrdersTable : UserControl, IswTable
    {
        /// <summary>
        /// The wrapped grid. It is created first in the constructor because the Name setter, the
        /// context menu setup and the column setup all go through it.
        /// </summary>
        private readonly swDataGridView<DisplayOrder> _dgv;

        /// <summary>
        /// Floating editor for the Price column. It stays hidden until a pencil click, is placed
        /// under the edited cell, and receives the live best bid and offer while open.
        /// </summary>
        private readonly NumericValueControl _editPriceNumericValueControl = new NumericValueControl();
        /// <summary>
        /// Exchange-side instance for the order being edited. EditQuantity or EditPrice fetch it;
        /// it is used for the instrument lookup and, for price edits, the BBO subscription. It is
        /// cleared when either editor hides.
        /// </summary>
        private IBob? _editOrderBobInstance;
        /// <summary>
        /// The order an open editor amends. It is set when editing starts, read by the
        /// NewValueAccepted handlers and RunAmendOrderProcess, and set to null when the editor
        /// hides.
        /// </summary>
        private DisplayOrder? _orderBeingEdited;

        /// <summary>
        /// Floating editor for the Qty (exch) column, set up like the price editor but stepping by
        /// the instrument's quantity step.
        /// </summary>
        private readonly NumericValueControl _editQuantityNumericValueControl = new NumericValueControl();
        /// <summary>
        /// Static, so every swOrdersTable instance shares this one lock. It guards replacing
        /// _editCellData and the show/hide handling of both editors.
        /// </summary>
        private static readonly object _editCellDataLockObject = new object();
        /// <summary>
        /// The cell under edit. Row and Col of -1 with IsEditing false mean no edit. While
        /// IsEditing is true, further pencil clicks are ignored, so only one edit runs at a time.
        /// </summary>
        private EditCellData _editCellData = new EditCellData() { Col = -1, Row = -1, IsEditing = false };

        /// <summary>
        /// Carries only empty markers. action always reads the current list itself, so a marker
        /// needs no payload.
        /// </summary>
        private readonly SWBuffer<EmptyBufferType> _ordersBuffer;

        /// <summary>
        /// Hidden filter on the Algo Order column. The constructor adds it to the grid, and it is
        /// exposed with a key constant.
        /// </summary>
        public FilterBy OrderSourceFilter { get; } = new FilterBy();
        public const string OrderSourceFilterKey = "OrderSourceFilter";

        public swOrdersTable()
        {
            // Must come before InitializeComponent. The designer assigns this.Name, which resolves
            // to this class's Name property (it hides Control.Name), and that setter writes to
            // _dgv.Name and _ordersBuffer.Name.
            _dgv = new swDataGridView<DisplayOrder>(this);
            // Given a default name here. The Name setter renames it once the designer sets the
            // control name, giving "swTable_swOrdersTable_Buffer".
            _ordersBuffer = BufferManager.Instance.CreateLastItemBuffer<EmptyBufferType>(action, 200, "swOrdersTable_Buffer");
            InitializeComponent();
            // Both editors are added to this control's Controls so they can float above the grid.
            SetupNumericValueControls();
            _dgv.CellClick += _dgv_CellClick;
            SetupOrdersToolStripMenuItems();
            // The Algo Order filter lookup below searches DisplayColumns, so the columns must
            // exist first.
            SetupDisplayColumns();

            //Order source filter is just to check we are not showing algo child's on the order list
            var luOrderSource = DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.ExecutionAlgoOrder)));
            // If no Algo Order column is found, no source filter is added.
            if (luOrderSource != null)
            {
                OrderSourceFilter.FilterByColumn = luOrderSource;
                OrderSourceFilter.Value = true;
                OrderSourceFilter.FilterOperator = FilterOperator.NoFilter;
                // HiddenFilter keeps this filter out of the warning in CancelOrders about
                // filtered-out orders, which counts only filters whose HiddenFilter is false.
                OrderSourceFilter.HiddenFilter = true;
                _dgv.Filters.Add(OrderSourceFilter);
            }
        }

        /// <summary>
        /// Buffer callback that refreshes the grid from DOM_Orders. While the control is hidden,
        /// the first call sets _dataCleared and every later hidden call returns at once; neither
        /// path touches the grid. Once visible, the flag is reset and the whole display list goes
        /// to the grid. Example: two updates arrive while hidden, then the control is shown. The
        /// first update sets the flag, the second returns, and the enqueue from VisibleChanged
        /// triggers one reload.
        /// </summary>
        private async Task action(EmptyBufferType empty)
        {
            try
            {
                if (!Visible && _dataCleared)
                    return;

                if (!Visible && !_dataCleared)
                {
                    _dataCleared = true;
                    return;
                }

                _dataCleared = false;
                await _dgv.UpdateUnderlyingDataList(DOM_Orders.Instance.GetDisplayList());
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception ex)
            {
                // ObjectDisposedException is ignored above. Any other failure is reported through
                // AppFeedback at error level and not rethrown into the buffer.
                Loggers.Instance?.LoggerSync?.AppFeedback(ex.Message, LoggerLevel.Error);
            }
        }

        /// <summary>
        /// Fills the grid once on load, then subscribes to DisplayListUpdated so later updates
        /// arrive through the buffer. Dispose removes this subscription.
        /// </summary>
        private async void swOrdersTable_Load(object sender, EventArgs e)
        {
            try
            {
                await _dgv.UpdateUnderlyingDataList(DOM_Orders.Instance.GetDisplayList());
                DOM_Orders.Instance.DisplayListUpdated += Instance_DisplayListUpdated;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        /// <summary>
        /// Set by action when it skips a refresh because the control is hidden, and reset by the
        /// next visible refresh.
        /// </summary>
        private bool _dataCleared = false;
        private async void swOrdersTable_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                // Hiding needs no work here, because action itself skips refreshes while hidden.
                if (!Visible)
                    return;

                // Becoming visible enqueues a refresh so the grid catches up on updates skipped
                // while hidden.
                await _ordersBuffer.Enqueue(EmptyBufferType.Empty);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// Each list update only enqueues a marker; the reload itself happens in action.
        /// </summary>
        private async void Instance_DisplayListUpdated(object? sender, EventArgs a)
        {
            try
            {
                await _ordersBuffer.Enqueue(EmptyBufferType.Empty);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// Sets up both floating editors. Visible is set false before the VisibleChanged handlers
        /// are attached, so their hide branch does not run during setup while _editCellData still
        /// holds -1 indexes.
        /// </summary>
        private void SetupNumericValueControls()
        {
            //
            // _editPriceNumericValueControl
            //
            _editPriceNumericValueControl.Visible = false;
            _editPriceNumericValueControl.MinimumSize = new Size(130, 0);
            this.Width = 130;
            _editPriceNumericValueControl.IsApproxomateValue = false;
            _editPriceNumericValueControl.ValueType = CurrencyType.Price;
            _editPriceNumericValueControl.VisibleChanged += _editPriceNumericValueControl_VisibleChanged;
            // The NewValueAccepted handlers build the amend request. The VisibleChanged handlers
            // highlight the edited cell and disable the grid on show, and undo both on hide.
            _editPriceNumericValueControl.NewValueAccepted += _editPriceNumericValueControl_NewValueAccepted;
            Controls.Add(_editPriceNumericValueControl);

            //
            // _editQuantityNumericValueControl
            //
            _editQuantityNumericValueControl.Visible = false;
            _editQuantityNumericValueControl.MinimumSize = new Size(105, 0);
            this.Width = 105;
            _editQuantityNumericValueControl.IsApproxomateValue = false;
            _editQuantityNumericValueControl.ValueType = CurrencyType.CryptoQuanity;
            _editQuantityNumericValueControl.VisibleChanged += _editQuantityNumericValueControl_VisibleChanged;
            _editQuantityNumericValueControl.NewValueAccepted += _editQuantityNumericValueControl_NewValueAccepted;
            Controls.Add(_editQuantityNumericValueControl);
        }

        #region Implement IswDataGridView Interface

        /// <summary>
        /// These interface members pass straight through to the wrapped grid and its
        /// DisplaySettings.
        /// </summary>
        public BindingList<DisplayColumn> DisplayColumns => _dgv.DisplayColumns;

        /// <summary>
        /// These attributes keep Table out of the designer's property grid and out of
        /// designer-generated code, since it only returns this control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Control Table => this;

        public IswDataGridView DataGrid => _dgv;

        public int RowHeight { get => _dgv.DisplaySettings.RowHeight; set => _dgv.DisplaySettings.RowHeight = value; }
        public int ColumnHeaderHeight { get => _dgv.DisplaySettings.ColumnHeaderHeight; set => _dgv.DisplaySettings.ColumnHeaderHeight = value; }
        public bool ShowCountOnGroupTitles { get => _dgv.DisplaySettings.ShowGroupCount; set => _dgv.DisplaySettings.ShowGroupCount = value; }
        public bool ShowGroupLinesVertical { get => _dgv.DisplaySettings.ShowVerticleLines; set => _dgv.DisplaySettings.ShowVerticleLines = value; }
        public bool ShowGroupLinesHorizontal { get => _dgv.DisplaySettings.ShowHorizontalLines; set => _dgv.DisplaySettings.ShowHorizontalLines = value; }

        /// <summary>
        /// Reads and writes the cancel column's IsVisible, reading as false if the column is
        /// absent. The column starts hidden.
        /// </summary>
        public bool ShowCancelColumn
        {
            get
            {
                bool? visible = _cancelColumn?.IsVisible;
                return visible != null ? (bool)visible : false;
            }
            set
            {
                if (_cancelColumn != null)
                    _cancelColumn.IsVisible = value;
            }
        }

        /// <summary>
        /// Hides Control.Name. Setting it renames the control, the grid and the buffer together,
        /// while the getter returns the grid's name. Example: setting "Orders" gives base name
        /// "Orders", grid name "Orders_UnderlyingGrid" (also what the getter returns) and buffer
        /// name "swTable_Orders_Buffer".
        /// </summary>
        public string Name { 
            get => _dgv.Name; 
            set { 
                base.Name = value;
                _dgv.Name = value + "_UnderlyingGrid";
                _ordersBuffer.Name = $"swTable_{value}_Buffer";
            }
        }

        #endregion Implement IswDataGridView Interface

        #region Button Actions

        /// <summary>
        /// Handles clicks on the Cancel column. Header clicks (row -1), rows without a DisplayRow
        /// tag, waiting orders and other columns are ignored. For a group row, the text from
        /// FormatCancelCellValueText decides the action: "Cancel" cancels the group's non-waiting
        /// orders, "Clear" acknowledges them, and "Waiting..." or a blank cell does nothing. For a
        /// single row, an incomplete order goes to CancelOrders and a completed one is
        /// acknowledged.
        /// </summary>
        private async void _dgv_CellClick(object? sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1)
                    return;

                var c = (DataGridView)sender!;
                if (!(c.Rows[e.RowIndex].Tag is DisplayRow<DisplayOrder> row))
                    return;

                if (row.Row.WaitingForExchange == true)
                    return; //can't cancel or clear a waiting order

                if (c.Columns[e.ColumnIndex].DataPropertyName != nameof(DisplayOrder.Cancel))
                    return;

                // The displayed text, not the bound value, decides what a group click does.
                var cancelColumnValue = c.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue.ToString();

                if (row.IsGroup == true)
                {
                    // Gathers every order beneath the group, including those in nested groups.
                    List<DisplayOrder> orders = row.FlattenCollection(row.Groups, true);
                    // Waiting orders are dropped before the count in the confirmation message is
                    // taken.
                    orders = orders.Where(x => x.WaitingForExchange != true).ToList(); //can't cancel or clear a waiting order

                    if (cancelColumnValue == "Cancel")
                        await CancelOrders(orders, "Cancel selected orders", $"You have a group selected\n{orders.Count} orders will be cancelled");
                    else if (cancelColumnValue == "Clear")
                        await AcknowledgedCompletedOrders(orders);
                }
                else
                {
                    // These calls act on the grid's selected rows, not only on the clicked row.
                    if (row.Row.IsCompleted == false)
                        await CancelOrders(CancelType.Selected);
                    else
                        await AcknowledgedCompletedOrders(ClearCompletedOrderType.Selected);
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        #region Context Menu Items

        /// <summary>
        /// Inserts the custom items at positions 0 to 5 of the grid's context menu. Each is paired
        /// with a function of the mouse event and the row that returns whether the item applies.
        /// Detail, Audit Detail and the separator after them share the grid's common details test;
        /// the separator between trade and cancel shows when either neighbour does.
        /// </summary>
        private void SetupOrdersToolStripMenuItems()
        {
            var miCancelSelected = new swToolStripMenuItem();
            miCancelSelected.Text = "Cancel Selected";
            miCancelSelected.Image = Resources.Cancel_White;
            miCancelSelected.Click += MiCancelSelected_Click;
            _dgv.InsertToolStripMenuItem(0, miCancelSelected, DisplayCancelContextMenuItems);

            var miTradeDMA = new swToolStripMenuItem();
            miTradeDMA.Text = "Trade DMA";
            miTradeDMA.Image = Resources.Candle_White;
            miTradeDMA.Click += MiTradeDMA_Click;
            _dgv.InsertToolStripMenuItem(1, miTradeDMA, DisplayTradeContextMenuItems);

            var miTradeCancelSeperator = new ToolStripSeparator();
            _dgv.InsertToolStripMenuItem(2, miTradeCancelSeperator, DisplayTradeCancelSeperator);

            var miDetails = new swToolStripMenuItem();
            miDetails.Text = "Detail";
            miDetails.Image = Resources.Info_White;
            miDetails.Click += MiDetails_Click;
            _dgv.InsertToolStripMenuItem(3, miDetails, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);

            var miAuditDetail = new swToolStripMenuItem();
            miAuditDetail.Text = "Audit Detail";
            miAuditDetail.Image = Resources.Audit_White;
            miAuditDetail.Click += miAuditDetail_Click;
            _dgv.InsertToolStripMenuItem(4, miAuditDetail, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);

            var miDetailsSeperator = new ToolStripSeparator();
            _dgv.InsertToolStripMenuItem(5, miDetailsSeperator, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);
        }

        /// <summary>
        /// Opens the audit detail form for the one selected order. Anything other than exactly one
        /// selected row raises an exception that the catch logs. The audit is matched on
        /// ClientOrderId. SingleOrDefault throws if two audits share that id, which is also logged,
        /// while no match shows an error box.
        /// </summary>
        private void miAuditDetail_Click(object? sender, EventArgs e)
        {
            try
            {
                DisplayOrder? order = null;
                if (_dgv.SelectedRows.Count != 1)
                {
                    throw new Exception("Could not find order! Reload exchange and try again.");
                }
                else
                    order = ((DisplayRow<DisplayOrder>)_dgv.SelectedRows[0].Tag).Row;

                if (order == null)
                {
                    throw new Exception("Could not find order! Reload exchange and try again.");
                }

                OrderAudit? orderAudit = SWOrderAuditor.Instance.GetOrderAuditSummaries().SingleOrDefault(x => x.ClientOrderId == order.ClientOrderId);
                if (orderAudit == null)
                {
                    swMessageBox.Show("Could not find Order Audit with Client Order ID: " + order.ClientOrderId, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                ChildFormManager.Instance.ShowChildForm(orderAudit.Id, typeof(frmOrderAuditDetail), orderAudit);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// Opens the trade view for the selected order's account and exchange symbol. It needs
        /// exactly one selected row, a non-spot instrument, and an account found by ApiKeyUniqueId
        /// whose status is LoadedSuccessfully. A missing account throws and is logged; an account
        /// that is still loading gets an information box.
        /// </summary>
        private async void MiTradeDMA_Click(object? sender, EventArgs e)
        {
            try
            {
                DisplayOrder? order = null;
                if (_dgv.SelectedRows.Count != 1)
                {
                    throw new Exception("Could not find order! Reload exchange and try again.");
                }
                else
                    order = ((DisplayRow<DisplayOrder>)_dgv.SelectedRows[0].Tag).Row;

                if (order == null)
                {
                    throw new Exception("Could not find order! Reload exchange and try again.");
                }

                // Spot orders stop here with an information box, before any account lookup.
                if (order.InstrumentKind == InstrumentKind.Spot)
                {
                    swMessageBox.Show("Unfortunately we are not yet catering for trading margin on spot instruments.", "Margin Trading", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                if (!SandwichManager.Instance.TryGetLoadedAccount(order.ApiKeyUniqueId, out SandwichManager_Account? account))
                {
                    throw new Exception("Could not find account. Reload exchange and try again.");
                }

                if (account == null || account.Status != SandwichManager_Account_Status.LoadedSuccessfully)
                {
                    swMessageBox.Show("The associated account has not finished loading yet.\r\n\r\nPlease try again when it is done loading.", "Trade DMA", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                await frmSandwich.RunningInstance.TradeDMA(account.Key, order.SymbolExchange, order.InstrumentKind, true);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        /// <summary>
        /// Separator between the trade and cancel items, shown when either of them applies.
        /// </summary>
        private bool DisplayTradeCancelSeperator(DataGridViewCellMouseEventArgs dataGridViewCellMouseEventArgs, DisplayRow<DisplayOrder> displayRow)
        {
            if (DisplayTradeContextMenuItems(dataGridViewCellMouseEventArgs, displayRow) || DisplayCancelContextMenuItems(dataGridViewCellMouseEventArgs, displayRow))
                return true;

            return false;
        }

        /// <summary>
        /// Cancel Selected applies only to a data cell (row and column not -1) of an
        /// unacknowledged, non-waiting order. A group row also needs at least one incomplete order
        /// among its orders; otherwise there is nothing to cancel.
        /// </summary>
        private bool DisplayCancelContextMenuItems(DataGridViewCellMouseEventArgs dataGridViewCellMouseEventArgs, DisplayRow<DisplayOrder> displayRow)
        {
            if (displayRow == null)
                return false;

            if (dataGridViewCellMouseEventArgs.RowIndex == -1 || dataGridViewCellMouseEventArgs.ColumnIndex == -1)
                return false;

            if (displayRow.Row.Acknowledged == true) //already cancelled
                return false;

            if (displayRow.Row.WaitingForExchange == true)
                return false; //can't cancel or clear a waiting order

            if (displayRow.IsGroup == true)
            {
                List<DisplayOrder> orders = displayRow.FlattenCollection(displayRow.Groups, true);
                var ordersToHave = orders.Where(x => x.IsCompleted == false).ToList();
                if (ordersToHave.Count() == 0)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Trade DMA applies only to a single order row, clicked on a data cell, on an exchange the
        /// user can trade on, and not while the order waits for the exchange. Group rows never show
        /// it.
        /// </summary>
        private bool DisplayTradeContextMenuItems(DataGridViewCellMouseEventArgs dataGridViewCellMouseEventArgs, DisplayRow<DisplayOrder> displayRow)
        {
            if (displayRow == null || displayRow.IsGroup == true)
                return false;

            if (dataGridViewCellMouseEventArgs.RowIndex == -1 || dataGridViewCellMouseEventArgs.ColumnIndex == -1)
                return false;

            if (CredentialsManager.Instance.UserCanTradeOnExchange(displayRow.Row.ExchangeName) == false)
                return false;

            if (displayRow.Row.WaitingForExchange == true)
                return false; //can't cancel or clear a waiting order

            return true;
        }

        /// <summary>
        /// Cancels the selected rows, expanding any selected groups, through the same path as the
        /// cancel button.
        /// </summary>
        private async void MiCancelSelected_Click(object? sender, EventArgs e)
        {
            try
            {
                await CancelOrders(CancelType.Selected);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        /// <summary>
        /// Shows the selected order's Tag, not the DisplayOrder itself, as indented JSON in a modal
        /// dialog. If anything other than one row is selected, nothing happens. The using
        /// declaration disposes the form when the dialog closes.
        /// </summary>
        private void MiDetails_Click(object? sender, EventArgs e)
        {
            try
            {
                if (_dgv.SelectedRows.Count != 1)
                    return;
                var selectedOrders = ((DisplayRow<DisplayOrder>)_dgv.SelectedRows[0].Tag).Row;
                // Formatting.Indented puts each property on its own line.
                string json = JsonConvert.SerializeObject(selectedOrders.Tag, Formatting.Indented);

                using var form = new frmJsonDetail(421) { Text = "Order Json Detail" };
                form.Json = json;
                form.ShowDialog();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        #endregion Context Menu Items

        #endregion Button Actions

        #region Cancel and Clear Orders
        /// <summary>
        /// Builds the candidate list for a cancel request and hands it to the list-based
        /// CancelOrders overload. Selected expands group rows into their orders and skips any order
        /// already added, so an order in a selected group that is also selected on its own is
        /// cancelled once. All, Buys and Sells take the grid's filtered list. Only orders whose
        /// IsActive() returns true are kept, and the details text ends with their count.
        /// </summary>
        internal async Task CancelOrders(CancelType cancelType)
        {
            try
            {
                List<DisplayOrder> orders = new List<DisplayOrder>();
                string message = "";
                string details = "";
                switch (cancelType)
                {
                    case CancelType.Selected:
                        // With nothing selected, there is no prompt and no request.
                        if (_dgv.SelectedRows.Count == 0)
                            return;
                        message = $"Cancel Selected Order(s)";
                        foreach (DataGridViewRow row in _dgv.SelectedRows)
                        {
                            var drw = row.Tag as DisplayRow<DisplayOrder>;
                            if (drw != null)
                            {
                                if (drw.IsGroup == true)
                                {
                                    List<DisplayOrder> ordersInGroup = drw.FlattenCollection(drw.Groups, true);
                                    // The wording switches to plural once a group is among the
                                    // selection.
                                    message = "Cancel Selected Orders";
                                    details = "You have a group selected\n";
                                    // Example: a selected group holding A and B plus a selected
                                    // row A gives A, B in either processing order.
                                    orders.AddRange(ordersInGroup.Where(x => !orders.Contains(x)));
                                }
                                else if (!orders.Contains(drw.Row))
                                    orders.Add(drw.Row);
                            }
                        }
                        break;

                    case CancelType.All:
                        // This assigns the grid's own list. The filter at the end of the method
                        // replaces it with a new list before anything else uses it.
                        orders = _dgv.FilteredDataList;
                        message = "Cancel All Orders";
                        break;

                    case CancelType.Buys:
                        orders.AddRange(_dgv.FilteredDataList.Where(x => x.BuySell == BuySell.Buy));
                        message = "Cancel All Buy Orders";
                        break;

                    case CancelType.Sells:
                        orders.AddRange(_dgv.FilteredDataList.Where(x => x.BuySell == BuySell.Sell));
                        message = "Cancel All Sell Orders";
                        break;
                }
                // Example: a group of three orders where one is not active yields the details "You
                // have a group selected\n2 orders will be cancelled".
                orders = orders.Where(x => x.IsActive()).ToList();
                details += $"{orders.Count} orders will be cancelled";
                await CancelOrders(orders, message, details);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        /// <summary>
        /// Marks completed orders as cleared, either among the selected rows or across the grid's
        /// filtered list, then reprocesses the grid. Incomplete orders are never marked. An unknown
        /// type throws and is logged, and the grid is then not reprocessed.
        /// </summary>
        internal async Task ClearCompletedOrders(ClearCompletedOrderType clearCompletedOrderType)
        {
            try
            {
                List<DisplayOrder> orders = new List<DisplayOrder>();

                switch (clearCompletedOrderType)
                {
                    case ClearCompletedOrderType.Selected:
                        orders = new List<DisplayOrder>();
                        foreach (DataGridViewRow row in _dgv.SelectedRows)
                        {
                            var drw = row.Tag as DisplayRow<DisplayOrder>;
                            if (drw != null)
                            {
                                orders.Add(drw.Row);
                            }
                        }
                        orders = orders.Where(x => x.IsCompleted == true).ToList();
                        orders.ForEach(x => x.IsCleared = true);
                        break;

                    case ClearCompletedOrderType.All:
                        // Only completed orders in the filtered list are marked cleared. Open ones
                        // are left untouched.
                        foreach (var order in _dgv.FilteredDataList.Where(x => x.IsCompleted == true))
                            order.IsCleared = true;
                        break;

                    default:
                        throw new Exception($"Unknow state {clearCompletedOrderType}");
                }
                await _dgv.ProcessUpdate(true, true, true);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        /// <summary>
        /// Final cancel step shared by every cancel path. It drops completed and waiting orders,
        /// and warns when more than one order is involved and a visible filter may hide further
        /// orders. It asks for confirmation when the user setting requires it, then sends one
        /// SWCancelOrder per order. Failures are logged, not thrown. The finally block clears
        /// WaitingForExchange on the remaining orders on every exit, including an early return or a
        /// declined dialog.
        /// </summary>
        private async Task CancelOrders(List<DisplayOrder> orders, string message, string details)
        {
            try
            {
                orders = orders.Where(x => x.IsCompleted == false && x.WaitingForExchange != true).ToList();
                // If nothing is left after filtering, there is no dialog and no request.
                if (orders.Count == 0)
                    return;

                if (orders.Count > 1)
                {
                    // Hidden filters, such as the algo source filter, are not counted.
                    if (_dgv.Filters.Where(x => x.HiddenFilter == false).Count() > 0)
                    {
                        var result = swMessageBox.Show("You have filtered orders, these will not be canceled", "Filtered orders won't cancel", MessageBoxButtons.OKCancel);
                        if (result == DialogResult.Cancel)
                            return; //cancelled
                    }
                }

                // Exchange and account are named in the confirmation only for a single order. For
                // several orders the exchange stays at the enum's zero value and the account text
                // is empty.
                ExchangeName exchangeName = 0;
                string accountName = "";
                if (orders.Count == 1)
                {
                    exchangeName = orders.First().ExchangeName;
                    accountName = orders.First().AccountName;
                }

                // Starts as true, so with confirmation turned off the cancel goes ahead.
                bool? continueResult = true;

                if (UserSettings.Instance.ShowConfirmationCancelOrder == true)
                {
                    using (var frmConfirm = new frmSWTradeConfirmation(TradeConfirmationKind.CancelOrders, exchangeName, accountName, orders, message, details))
                    {
                        if (frmConfirm.ShowDialog() != DialogResult.OK)
                        {
                            continueResult = false;
                        }
                    }
                }

                if (continueResult != true)
                {
                    return;
                }

                // Each request carries the order's ApiKeyUniqueId and Id and is marked with
                // OrderActionSource.UserUI.
                var cancelOrders = orders.Select(o => new SWCancelOrder()
                {
                    ApiKeyUniqueId = o.ApiKeyUniqueId,
                    OrderId = o.Id,
                    OrderActionSource = OrderActionSource.UserUI
                }).ToList();

                await SandwichManager.Instance.CancelOrders(cancelOrders);
                // The grid is reprocessed only after the cancel call has returned.
                await _dgv.ProcessUpdate(true, false, true);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
            finally
            {
                try
                {
                    // Runs on the filtered list, because the parameter was reassigned at the top
                    // of the method.
                    orders.ForEach(x => x.WaitingForExchange = false);
                }
                catch (Exception ex)
                {
                    Loggers.Instance?.LoggerSync?.Error(ex);
                }
            }
        }

        /// <summary>
        /// Sets Acknowledged on completed orders that are not yet acknowledged, taken from the
        /// selected rows or from the grid's filtered list, then reprocesses the grid. The Cancel
        /// column's "Clear" action on a single row lands here. An unknown type throws and is logged
        /// without reprocessing.
        /// </summary>
        internal async Task AcknowledgedCompletedOrders(ClearCompletedOrderType clearCompletedOrderType)
        {
            try
            {
                List<DisplayOrder> orders = new List<DisplayOrder>();

                switch (clearCompletedOrderType)
                {
                    case ClearCompletedOrderType.Selected:
                        orders = new List<DisplayOrder>();
                        foreach (DataGridViewRow row in _dgv.SelectedRows)
                        {
                            var drw = row.Tag as DisplayRow<DisplayOrder>;
                            if (drw != null && drw.Row.IsCompleted == true && drw.Row.Acknowledged == false)
                            {
                                orders.Add(drw.Row);
                            }
                        }
                        orders = orders.Where(x => x.IsCompleted == true).ToList();
                        orders.ForEach(x => x.Acknowledged = true);
                        break;

                    case ClearCompletedOrderType.All:
                        foreach (var order in _dgv.FilteredDataList.Where(x => x.IsCompleted == true && x.Acknowledged == false))
                            order.Acknowledged = true;
                        break;

                    default:
                        throw new Exception($"Unknow state {clearCompletedOrderType}");
                }
                await _dgv.ProcessUpdate(true, true, true);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        /// <summary>
        /// Acknowledges every order it is given without checking IsCompleted. The group "Clear"
        /// path reaches it only when FormatCancelCellValueText found no incomplete order in the
        /// group.
        /// </summary>
        internal async Task AcknowledgedCompletedOrders(List<DisplayOrder> orders)
        {
            try
            {
                orders.ForEach(x => x.Acknowledged = true);
                await _dgv.ProcessUpdate(true, true, true);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        #endregion Cancel and Clear Orders

        /// <summary>
        /// Puts the Order State column at group-by index 0. SetupDisplayColumns always adds that
        /// column, so the lookup finds it once setup has run.
        /// </summary>
        public void GroupByState()
        {
            var luOrderState = _dgv.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.OrderState)));
            luOrderState.GroupByIndex = 0;
        }

        /// <summary>
        /// Builds every column definition, binding each one to a DisplayOrder property through
        /// reflection, and passes the whole list to the grid in one SetDisplayColumns call. Columns
        /// with IsVisible false start hidden; AllowGroupBy marks those usable for grouping. Prefix
        /// affixes draw exchange or coin images, and suffix affixes append a currency or unit read
        /// from another property. The two pencil suffixes open the editors.
        /// </summary>
        private void SetupDisplayColumns()
        {
            List<DisplayColumn> displayColumns = new List<DisplayColumn>();

            DisplayColumn miExchangeName = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.ExchangeName)),
                ColumnHeader = "Exchange",
                AllowGroupBy = true,
                ColumnIndex = 0,
                ColumnWidth = 98,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            // The exchange icon comes from ImageUtils.GetExchangeImage, using the row's
            // ExchangeName.
            Affix.AddImageAffix(AffixType.Prefix, miExchangeName, DisplayColumnAffixType.Image, typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.ExchangeName)), true, ImageUtils.GetExchangeImage, "Icon");
            displayColumns.Add(miExchangeName);

            DisplayColumn clAccountName = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.AccountName)),
                ColumnHeader = "Acc. Name",
                AllowGroupBy = true,
                ColumnIndex = 1,
                ColumnWidth = 168,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(clAccountName);

            DisplayColumn clExchangeSite = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.ExchangeSite)),
                ColumnHeader = "Site",
                AllowGroupBy = true,
                ColumnIndex = 2,
                IsVisible = false,
                ColumnWidth = 63,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(clExchangeSite);

            DisplayColumn miSymbolSW = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.SymbolSW)),
                ColumnHeader = "Symbol",
                AllowGroupBy = true,
                ToolTipText = "A generalised symbol in Sandwhich that has consistency across instruments and exchanges",
                ColumnIndex = 3,
                IsVisible = false,
                ColumnWidth = 183,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            // Both symbol columns show the base currency's coin image, so both take BaseCurrency
            // rather than the symbol itself.
            Affix.AddImageAffix(AffixType.Prefix, miSymbolSW, DisplayColumnAffixType.Image, typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.BaseCurrency)), true, ImageUtils.GetCoinImage, "Icon");
            displayColumns.Add(miSymbolSW);

            DisplayColumn clSymbolExchange = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.SymbolExchange)),
                ColumnHeader = "Symbol (Exch)",
                AllowGroupBy = true,
                ToolTipText = "The symbol of the instrument as reported by the exchange",
                ColumnIndex = 4,
                ColumnWidth = 134,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            Affix.AddImageAffix(AffixType.Prefix, clSymbolExchange, DisplayColumnAffixType.Image, typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.BaseCurrency)), true, ImageUtils.GetCoinImage, "Icon");
            displayColumns.Add(clSymbolExchange);

            DisplayColumn clId = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.Id)),
                ColumnHeader = "Id",
                ToolTipText = "Order Id",
                ColumnIndex = 5,
                IsVisible = false,
                ColumnWidth = 114,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(clId);

            DisplayColumn clMarketType = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.InstrumentKind)),
                ColumnHeader = "Type",
                AllowGroupBy = true,
                ColumnIndex = 6,
                ColumnWidth = 85,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            // InstrumentKind.None shows as an empty cell.
            clMarketType.DisplayEnumValuesAsBlank.Add(InstrumentKind.None);
            displayColumns.Add(clMarketType);

            // The BuySell and OrderSide columns use LongShortGreenRed, which colours by the sign
            // of QuantityExchange, not by the cell's own value.
            displayColumns.Add(new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.BuySell)),
                ColumnHeader = "Buy Sell",
                ConditionalCellStyle = LongShortGreenRed,
                AllowGroupBy = true,
                ToolTipText = "The order side: Buy, Sell, OpenLong, CloseLong, OpenShort, CloseShort",
                ColumnIndex = 7,
                IsVisible = false,
                ColumnWidth = 85,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            });

            displayColumns.Add(new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.OrderSide)),
                ColumnHeader = "Order Side",
                ConditionalCellStyle = LongShortGreenRed,
                AllowGroupBy = true,
                ToolTipText = "The order side: Buy, Sell, OpenLong, CloseLong, OpenShort, CloseShort",
                ColumnIndex = 8,
                ColumnWidth = 101,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            });

            DisplayColumn clPositionSide = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.PositionSide)),
                ColumnHeader = "Position Side",
                ColumnIndex = 9,
                IsVisible = false,
                ColumnWidth = 122,
                ToolTipText = "Long / Short / Net",
                AllowGroupBy = true,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            clPositionSide.DisplayEnumValuesAsBlank.Add(PositionSide.None);
            displayColumns.Add(clPositionSide);

            // DisplayZeroValuesAsBlank shows a zero quantity as empty. "N" is the .NET number
            // format with group separators and the culture's default number of decimals.
            DisplayColumn clQuantityExchange = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.QuantityExchange)),
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnHeader = "Qty (exch)",
                ConditionalCellStyle = LongShortGreenRed,
                DisplayZeroValuesAsBlank = true,
                ColumnIndex = 10,
                ColumnWidth = 105,
                DefaultFormat = "N",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude,
                ToolTipText = "Quantity as reported by the Exchange"
            };

            //DO NOT CAHNGE THIS NAME, ITS BEING USED AS A KEY
            Affix.AddTextAffix(AffixType.Suffix, clQuantityExchange, DisplayColumnAffixType.Text, typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.QuantityExchangeUnit)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");

            // Pencil suffix with a placeholder size of 25 that users cannot toggle.
            // ShowEditColumnPrefix decides per row whether it shows, and clicking it opens the
            // quantity editor.
            var editPrefix = Affix.AddTextAffix(AffixType.Suffix, clQuantityExchange, DisplayColumnAffixType.Text, null, "✏️", true, GetEditSuffixFontColour, "Edit Qty", false);
            editPrefix.PlaceHolderSize = 25;
            editPrefix.AllowUserToChangeVisibility = false;
            editPrefix.OverrideIsVisible = ShowEditColumnPrefix;
            editPrefix.CellMouseClickEvent += QtyExchangeColumn_PrefixCellMouseClickEvent;

            displayColumns.Add(clQuantityExchange);

            // "N2" shows two decimal places, e.g. 1234.5 as 1,234.50 in an English culture.
            DisplayColumn clPriceAsPlacedReported = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.Price)),
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnHeader = "Price",
                ColumnIndex = 11,
                ColumnWidth = 113,
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude
            };

            //DO NOT CAHNGE THIS NAME, ITS BEING USED AS A KEY
            Affix.AddTextAffix(AffixType.Suffix, clPriceAsPlacedReported, DisplayColumnAffixType.Text, typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.QuoteCurrency)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");

            // Same pencil suffix as the quantity column, but it opens the price editor.
            var editPricePrefix = Affix.AddTextAffix(AffixType.Suffix, clPriceAsPlacedReported, DisplayColumnAffixType.Text, null, "✏️", true, GetEditSuffixFontColour, "Edit Price", false);
            editPricePrefix.PlaceHolderSize = 25;
            editPricePrefix.AllowUserToChangeVisibility = false;
            editPricePrefix.OverrideIsVisible = ShowEditColumnPrefix;
            editPricePrefix.CellMouseClickEvent += PriceColumn_PrefixCellMouseClickEvent;

            displayColumns.Add(clPriceAsPlacedReported);

            // The fill price column shows AveragePrice with the quote currency suffix.
            DisplayColumn clExecutionPrice = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.AveragePrice)),
                ColumnHeader = "Fill Price",
                ColumnIndex = 12,
                ColumnWidth = 107,
                DefaultFormat = "N2",
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude
            };

            Affix.AddTextAffix(AffixType.Suffix, clExecutionPrice, DisplayColumnAffixType.Text, typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.QuoteCurrency)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            displayColumns.Add(clExecutionPrice);

            DisplayColumn clFilledQuantityQuote = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.FilledQuantityQuote)),
                ColumnHeader = "Filled Quantity Quote",
                ColumnIndex = 12,
                ToolTipText = "Quantity filled in quote currency",
                ColumnWidth = 132,
                IsVisible = false,
                DefaultFormat = "N2",
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude
            };

            Affix.AddTextAffix(AffixType.Suffix, clFilledQuantityQuote, DisplayColumnAffixType.Text, typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.QuoteCurrency)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            displayColumns.Add(clFilledQuantityQuote);

            // FilledQuantity takes the QuantityExchangeUnit suffix, matching Qty (exch).
            DisplayColumn clFilledQuantity = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.FilledQuantity)),
                ColumnHeader = "Filled Quantity",
                ColumnIndex = 13,
                ToolTipText = "Quantity filled so far",
                ColumnWidth = 132,
                DefaultFormat = "N",
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude
            };

            Affix.AddTextAffix(AffixType.Suffix, clFilledQuantity, DisplayColumnAffixType.Text, typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.QuantityExchangeUnit)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            displayColumns.Add(clFilledQuantity);

            DisplayColumn clMarketTypeReportedByExchange = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.ExchangeInstrumentKind)),
                ColumnHeader = "Type (Exch)",
                AllowGroupBy = true,
                ColumnIndex = 14,
                IsVisible = false,
                ColumnWidth = 103,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            clMarketTypeReportedByExchange.DisplayEnumValuesAsBlank.Add(InstrumentKind.None);
            displayColumns.Add(clMarketTypeReportedByExchange);

            displayColumns.Add(new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.OrderType)),
                ColumnHeader = "Order Type",
                ToolTipText = "Market Order, Limit Order, etc.",
                AllowGroupBy = true,
                ColumnIndex = 15,
                IsVisible = false,
                ColumnWidth = 103,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            });

            displayColumns.Add(new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.OrderState)),
                ColumnHeader = "Order State",
                ToolTipText = "Received, PartFilled, Filled, Cancelled, etc.",
                AllowGroupBy = true,
                ColumnIndex = 16,
                IsVisible = false,
                ColumnWidth = 107,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            });

            displayColumns.Add(new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.TimeInForce)),
                ColumnHeader = "Time in Force",
                ToolTipText = "GTC, FOK, IOC, etc.",
                AllowGroupBy = true,
                ColumnIndex = 17,
                IsVisible = false,
                ColumnWidth = 116,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            });

            // Boolean columns render through FormatBoolAsTickCellValueText and its matching tick
            // style.
            displayColumns.Add(new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.PostOnly)),
                ColumnHeader = "Post Only",
                ToolTipText = "True / False",
                AllowGroupBy = true,
                ColumnIndex = 18,
                IsVisible = false,
                ColumnWidth = 105,
                ColumnAlignment = DataGridViewContentAlignment.MiddleCenter,
                FormatCellValueText = CustomDataGridViewCommon.FormatBoolAsTickCellValueText,
                ConditionalCellStyle = CustomDataGridViewCommon.TickCellValueTextCellStyle
            });

            displayColumns.Add(new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.ReduceOnly)),
                ColumnHeader = "Reduce Only",
                ToolTipText = "True / False",
                AllowGroupBy = true,
                ColumnIndex = 19,
                IsVisible = false,
                ColumnWidth = 105,
                ColumnAlignment = DataGridViewContentAlignment.MiddleCenter,
                FormatCellValueText = CustomDataGridViewCommon.FormatBoolAsTickCellValueText,
                ConditionalCellStyle = CustomDataGridViewCommon.TickCellValueTextCellStyle
            });

            // The Algo Order column is visible, drawn as a tick and tinted by
            // IsAlgoOrderCellStyle. The constructor attaches OrderSourceFilter to it.
            displayColumns.Add(new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.ExecutionAlgoOrder)),
                ColumnHeader = "Algo Order",
                AllowGroupBy = true,
                ColumnIndex = 20,
                IsVisible = true,
                ColumnWidth = 130,
                ColumnAlignment = DataGridViewContentAlignment.MiddleCenter,
                FormatCellValueText = CustomDataGridViewCommon.FormatBoolAsTickCellValueText,
                ConditionalCellStyle = IsAlgoOrderCellStyle
            });

            DisplayColumn clTriggerPrice = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.TriggerPrice)),
                ColumnHeader = "Trigger Price",
                ColumnIndex = 21,
                IsVisible = false,
                ColumnWidth = 112,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ToolTipText = "Price at which the order will be triggered",
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude
            };

            Affix.AddTextAffix(AffixType.Suffix, clTriggerPrice, DisplayColumnAffixType.Text, typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.QuoteCurrency)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            displayColumns.Add(clTriggerPrice);

            displayColumns.Add(new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.TriggerReferencePrice)),
                ColumnHeader = "Trigger Reference Price",
                ColumnIndex = 22,
                IsVisible = false,
                ColumnWidth = 174,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
                ToolTipText = "Exchange typically uses this price to decide when to trigger",
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude
            });

            DisplayColumn clTriggerOffsetPrice = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.TriggerOffsetPrice)),
                ColumnHeader = "Trigger Offset Price",
                ColumnIndex = 23,
                IsVisible = false,
                ColumnWidth = 151,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ToolTipText = "Typically used for trailing stop orders",
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude
            };

            Affix.AddTextAffix(AffixType.Suffix, clTriggerOffsetPrice, DisplayColumnAffixType.Text, typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.QuoteCurrency)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            displayColumns.Add(clTriggerOffsetPrice);

            // "P2" multiplies by 100 and shows two decimals, e.g. 0.0125 as 1.25 %. The spacing of
            // the percent sign depends on the culture.
            displayColumns.Add(new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.TriggerOffsetPercentage)),
                ColumnHeader = "Trigger Offset Percentage",
                ColumnIndex = 24,
                IsVisible = false,
                ColumnWidth = 187,
                DefaultFormat = "P2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight
            });

            DisplayColumn clFeesReportedByQuoteCurrency = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.FeesQuoteCurrency)),
                ColumnHeader = "Fee (Quote)",
                ColumnIndex = 25,
                IsVisible = false,
                ColumnWidth = 134,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ToolTipText = "Fees in Quote Currency",
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude
            };

            Affix.AddTextAffix(AffixType.Suffix, clFeesReportedByQuoteCurrency, DisplayColumnAffixType.Text, typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.QuoteCurrency)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            displayColumns.Add(clFeesReportedByQuoteCurrency);

            DisplayColumn clFeesReportedByBaseCurrency = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.FeesBaseCurrency)),
                ColumnHeader = "Fee (Base)",
                ColumnIndex = 26,
                IsVisible = false,
                ColumnWidth = 134,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ToolTipText = "Fees in Base Currency",
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude
            };

            Affix.AddTextAffix(AffixType.Suffix, clFeesReportedByBaseCurrency, DisplayColumnAffixType.Text, typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.BaseCurrency)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            displayColumns.Add(clFeesReportedByBaseCurrency);

            DisplayColumn clFeesReportedByUserCurrency = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.FeesUserCurrency)),
                ColumnHeader = "Fee (User)",
                ColumnIndex = 27,
                IsVisible = false,
                ColumnWidth = 134,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ToolTipText = "Fees in User Currency",
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude
            };

            Affix.AddTextAffix(AffixType.Suffix, clFeesReportedByUserCurrency, DisplayColumnAffixType.Text, typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.UserCurrency)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            displayColumns.Add(clFeesReportedByUserCurrency);

            displayColumns.Add(new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.QuantityExchangeUnit)),
                ColumnHeader = "Qty (Exch) Unit",
                ToolTipText = "This is the unit in which Qty (Exch) is measured. It can be a Contract or Currency (e.g. BTC)",
                AllowGroupBy = true,
                ColumnIndex = 28,
                IsVisible = false,
                ColumnWidth = 132
            });

            displayColumns.Add(new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.QuoteCurrency)),
                ColumnHeader = "Curr (Quote)",
                ToolTipText = "Quote Currency",
                AllowGroupBy = true,
                ColumnIndex = 29,
                IsVisible = false,
                ColumnWidth = 123
            });

            DisplayColumn clBaseCurrency = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.BaseCurrency)),
                ColumnHeader = "Curr (Base)",
                ToolTipText = "Base Currency",
                AllowGroupBy = true,
                ColumnIndex = 30,
                IsVisible = false,
                ColumnWidth = 109
            };
            displayColumns.Add(clBaseCurrency);

            displayColumns.Add(new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.ClientOrderId)),
                ColumnHeader = "Order ID",
                ToolTipText = "Client generated order ID",
                ColumnIndex = 31,
                IsVisible = false,
                ColumnWidth = 114,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            });

            DisplayColumn clIsRecent = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.Acknowledged)),
                ColumnHeader = "IsRecent",
                AllowGroupBy = true,
                ColumnIndex = 32,
                IsVisible = false,
                ColumnWidth = 98
            };
            displayColumns.Add(clIsRecent);

            DisplayColumn clIsCompleted = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.IsCompleted)),
                ColumnHeader = "IsCompleted",
                AllowGroupBy = true,
                ColumnIndex = 33,
                IsVisible = false,
                ColumnWidth = 116
            };
            displayColumns.Add(clIsCompleted);

            DisplayColumn clIsCleared = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.IsCleared)),
                ColumnHeader = "IsCleared",
                AllowGroupBy = true,
                ColumnIndex = 34,
                IsVisible = false,
                ColumnWidth = 97
            };
            displayColumns.Add(clIsCleared);

            // The formatter is attached here, not in the field initializer, because an instance
            // field initializer cannot refer to the instance method FormatCancelCellValueText. The
            // static CancelClearStyling can be referenced there.
            _cancelColumn.FormatCellValueText = FormatCancelCellValueText;
            displayColumns.Add(_cancelColumn);

            // "HH:mm:ss.ffff" gives 24-hour time with four fractional-second digits, e.g.
            // 14:03:07.1234.
            displayColumns.Add(new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.UpdateDateTime)),
                ColumnHeader = "T-Stamp",
                HideOnGroupedRows = true,
                DefaultFormat = "HH:mm:ss.ffff",
                ColumnIndex = 35,
                IsVisible = false,
                ColumnWidth = 91
            });

            // ApiKeyUniqueId stays hidden, and users cannot turn it on.
            DisplayColumn clApiKeyUniqueId = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.ApiKeyUniqueId)),
                ColumnHeader = "ApiKeyUniqueId",
                ColumnIndex = 36,
                IsVisible = false,
                AllowUserToChangeVisibility = false
            };
            displayColumns.Add(clApiKeyUniqueId);

            _dgv.SetDisplayColumns(displayColumns);
        }

        /// <summary>
        /// Tints the Algo Order cell with the positive-quantity colour when ExecutionAlgoOrder is
        /// true; other rows keep the incoming look. Changes go to a copy, so the passed style
        /// object is left untouched. Errors are logged and the original style is returned.
        /// </summary>
        private DataGridViewCellStyle IsAlgoOrderCellStyle(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
        {
            try
            {
                if (rowValue == null || !(rowValue is DisplayOrder clRow))
                    return cellStyle;

                var cs = new DataGridViewCellStyle(cellStyle);

                if (clRow.ExecutionAlgoOrder == true)
                {
                    cs.ForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
                    cs.SelectionForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
                }

                return cs;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
                return cellStyle;
            }
        }

        /// <summary>
        /// Cancel button column, created by a field initializer so it exists before the constructor
        /// body runs SetupDisplayColumns and is ready for ShowCancelColumn. It starts hidden, and
        /// AllowUserToChangeVisibility is false.
        /// </summary>
        DisplayColumn _cancelColumn = new DisplayColumn
        {
            DataBoundProperty = typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.Cancel)),
            ColumnHeader = "Cancel",
            ConditionalCellStyle = CancelClearStyling,
            UseMouseOverFormatting = true,
            ColumnIndex = 32,
            IsVisible = false,
            AllowUserToChangeVisibility = false,
            ColumnWidth = 83,
            ColumnAlignment = DataGridViewContentAlignment.MiddleCenter,
            ToolTipText = "Cancel",
        };

        /// <summary>
        /// Produces the Cancel column's button text: null for exchanges the user is not
        /// permissioned on, "Clear" for completed orders, "Waiting..." while the exchange handles
        /// an order, otherwise "Cancel". For a group these checks run in that order across all its
        /// orders, so one unpermissioned order blanks the group. Example: one complete order and
        /// one incomplete waiting order give "Waiting..."; two complete orders give "Clear". Values
        /// that are not DisplayRow pass through unchanged.
        /// </summary>
        private object FormatCancelCellValueText(object dataRow, object value, object displayValue, object formatCellValueSelectedOption)
        {
            if (dataRow == null || !(dataRow is DisplayRow<DisplayOrder> drw))
                return displayValue;

            string clearActionText = "Clear";

            if (drw.IsGroup == true)
            {
                List<DisplayOrder> items = drw.FlattenCollection(drw.Groups, true);

                /*This group has exchanges that I am not a permissioned user for*/
                if (items.Where(x => CredentialsManager.Instance.GetPermissionedCateredForExchanges().Contains(x.ExchangeName) == false).Count() > 0)
                    return null;

                /*All the orders are complete, so show the CLEAR button*/
                if (items.Where(x => x.IsCompleted == false).Count() == 0)
                    return clearActionText;

                /*is any of these orders we are processing? if so don't allow the cancel/clear button*/
                if (items.Where(x => x.WaitingForExchange == true).Count() > 0)
                    return "Waiting...";

                /*Otherwise show the CANCEL button*/
                return "Cancel";
            }

            /*Exchange of this order is not one I am permissioned to trade on*/
            if (CredentialsManager.Instance.GetPermissionedCateredForExchanges().Contains(drw.Row.ExchangeName) == false)
                return null;

            /*This order is already completed, so we should show the CLEAR button*/
            if (drw.Row.IsCompleted == true)
                return clearActionText;

            /*is this an order we are processing? if so don't allow the cancel/clear button*/
            if (drw.Row.WaitingForExchange == true)
                return "Waiting...";

            /*Otherwise show the CANCEL button*/
            return "Cancel";
        }

        /// <summary>
        /// Greys out "Clear" and "Waiting..." with the disabled colour and paints "Cancel" in the
        /// cancel button colour, working on a copy of the style. Rows that are not DisplayOrder
        /// values keep the incoming style.
        /// </summary>
        private static DataGridViewCellStyle CancelClearStyling(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
        {
            try
            {
                if (rowValue == null || !(rowValue is DisplayOrder cRow))
                    return cellStyle;

                var cs = new DataGridViewCellStyle(cellStyle);

                if (cellValue == "Clear" || cellValue == "Waiting...")
                {
                    cs.ForeColor = ThemeColors.CMS_ForeColorDisabled;
                    cs.SelectionForeColor = ThemeColors.CMS_ForeColorDisabled;
                }
                else if (cellValue == "Cancel")
                {
                    cs.ForeColor = ThemeColors.DGV_CancelButtonColour;
                    cs.SelectionForeColor = ThemeColors.DGV_CancelButtonColour;
                }

                return cs;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
                return cellStyle;
            }
        }

        /// <summary>
        /// Sets the colour of the pencil suffix. The cell's font is kept, and the colour becomes
        /// the disabled grey while the order waits for the exchange, otherwise the edit icon
        /// colour. Rows that are not DisplayRow values get the cell's own fore colour.
        /// </summary>
        private ThemeDGV.FontColour GetEditSuffixFontColour(object rowValue, object cellValue, DataGridViewCell cell, DataGridViewCellStyle cellStyle)
        {

            try
            {
                ThemeDGV.FontColour fc = new ThemeDGV.FontColour() { Font = cellStyle.Font, Colour = cellStyle.ForeColor };

                if (rowValue == null || !(rowValue is DisplayRow<DisplayOrder> drw))
                    return fc;

                Color disabledColor = ThemeColors.DisabledGray;
                Color enabledColor = ThemeColors.DGV_EditValueTextIconColor;

                fc.Colour = drw.Row.WaitingForExchange == true ? disabledColor : enabledColor;
                return fc;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Shows the pencil only on incomplete orders the user can trade on that are not waiting
        /// for the exchange and are not execution algo orders. Anything that is not a DisplayRow
        /// gets no pencil.
        /// </summary>
        private bool ShowEditColumnPrefix(object dataRow, DataGridViewCell cell)
        {
            if (dataRow == null || !(dataRow is DisplayRow<DisplayOrder> drw) || drw.Row.IsCompleted == true)
                return false;

            if (CredentialsManager.Instance.UserCanTradeOnExchange(drw.Row.ExchangeName) == false)
                return false;

            if (drw.Row.WaitingForExchange == true)
                return false; //can't cancel or clear a waiting order

            if (drw.Row.ExecutionAlgoOrder != null && drw.Row.ExecutionAlgoOrder == true)
                return false; //can't edit execution algo orders

            return true;
        }

        /// <summary>
        /// Colours a cell by the sign of the row's QuantityExchange. Negative takes the
        /// negative-quantity colour and positive the positive one; zero returns the incoming style
        /// unchanged. Example: -0.5 uses the negative colour. Errors are logged and the incoming
        /// style is returned.
        /// </summary>
        private DataGridViewCellStyle LongShortGreenRed(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
        {
            try
            {
                if (rowValue == null || !(rowValue is DisplayOrder clRow))
                    return cellStyle;

                var cs = new DataGridViewCellStyle(cellStyle);

                if (clRow.QuantityExchange < 0) //Short
                {
                    cs.ForeColor = ThemeColors.DGV_ForeColorQuantityNegative;
                    cs.SelectionForeColor = ThemeColors.DGV_ForeColorQuantityNegative;
                }
                else if (clRow.QuantityExchange > 0) //Long
                {
                    cs.ForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
                    cs.SelectionForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
                }
                else
                    return cellStyle;

                return cs;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
                return cellStyle;
            }
        }

        /// <summary>
        /// Opens the quantity editor from a pencil click; a running edit or a waiting order ignores
        /// the click. The cell and its current selection back colour are stored under the lock so
        /// the hide handler can restore it. The cell rectangle is converted from grid to screen to
        /// this control's coordinates, and the editor is placed just below it. Example: a 105 by 22
        /// cell whose top-left maps to (200, 70) puts the editor at (199, 91), width 106, after the
        /// one-pixel padding.
        /// </summary>
        private async void QtyExchangeColumn_PrefixCellMouseClickEvent(object? sender, CellAffixClickEventArgs e)
        {
            try
            {
                // This is the click-time check. ShowEditColumnPrefix already hides the pencil on
                // waiting orders, but the state can change between drawing and clicking.
                if (_editCellData.IsEditing == true)
                    return;

                if (!(e.DataBoundRowItem is DisplayRow<DisplayOrder> drw))
                    return;

                if (drw.Row.WaitingForExchange == true)
                    return;

                lock (_editCellDataLockObject)
                {
                    _editCellData = new EditCellData()
                    {
                        Col = e.ColumnIndex,
                        Row = e.RowIndex,
                        OriginalBackColour = _dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.SelectionBackColor,
                        IsEditing = true
                    };
                }

                // With cutOverflow true, GetCellDisplayRectangle returns only the visible part of
                // the cell, in grid coordinates.
                var rec = _dgv.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
                Point p = _dgv.PointToScreen(new Point(rec.X, rec.Y));
                Point cordinatesInForm = PointToClient(p);
                await EditQuantity(drw.Row, new Point(cordinatesInForm.X, cordinatesInForm.Y + rec.Height), rec.Size);
            }
            catch (Exception ex)
            {
                // If the editor is already showing, its hide handler clears IsEditing later.
                // Otherwise the flag is cleared here so later clicks are not blocked.
                if (!_editQuantityNumericValueControl.Visible)
                    _editCellData.IsEditing = false;
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        /// <summary>
        /// Same flow as the quantity click, but it opens the price editor.
        /// </summary>
        private async void PriceColumn_PrefixCellMouseClickEvent(object? sender, CellAffixClickEventArgs e)
        {
            try
            {
                if (_editCellData.IsEditing == true)
                    return;

                if (!(e.DataBoundRowItem is DisplayRow<DisplayOrder> drw))
                    return;

                if (drw.Row.WaitingForExchange == true)
                    return;

                lock (_editCellDataLockObject)
                {
                    _editCellData = new EditCellData()
                    {
                        Col = e.ColumnIndex,
                        Row = e.RowIndex,
                        OriginalBackColour = _dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.SelectionBackColor,
                        IsEditing = true
                    };
                }

                var rec = _dgv.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
                Point p = _dgv.PointToScreen(new Point(rec.X, rec.Y));
                Point cordinatesInForm = PointToClient(p);
                await EditPrice(drw.Row, new Point(cordinatesInForm.X, cordinatesInForm.Y + rec.Height), rec.Size);
            }
            catch (Exception ex)
            {
                if (!_editPriceNumericValueControl.Visible)
                    _editCellData.IsEditing = false;
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        /// <summary>
        /// Loads the exchange instance and instrument for the order, then shows the quantity editor
        /// at the given point. It steps by the instrument's quantity step and starts from the
        /// order's signed QuantityExchange. If the instrument is not found, the editor stays hidden
        /// and IsEditing is cleared. A missing QuantityStepSize throws from .Value before the
        /// editor shows, so the caller's catch clears IsEditing.
        /// </summary>
        private async Task EditQuantity(DisplayOrder order, Point location, Size size)
        {
            _orderBeingEdited = order;
            _editOrderBobInstance = await SubWay.Instance.GetBob(order.ExchangeName, order.ExchangeSite, true);

            if (!_editOrderBobInstance.TryGetSWInstrument(order.SymbolSW, out SWInstrument instrument))
            {
                _editCellData.IsEditing = false;
                return;
            }

            _editQuantityNumericValueControl.Padding = new Padding(1);
            _editQuantityNumericValueControl.Location = new Point(location.X - _editQuantityNumericValueControl.Padding.Left, location.Y - _editQuantityNumericValueControl.Padding.Top);
            _editQuantityNumericValueControl.Width = size.Width + _editQuantityNumericValueControl.Padding.Left;

            _editQuantityNumericValueControl.ClearCurrenyList();
            _editQuantityNumericValueControl.IncrementSize = instrument.QuantityStepSize!.Value;
            _editQuantityNumericValueControl.Value = order.QuantityExchange;
            _editQuantityNumericValueControl.BringToFront();
            // Showing the editor fires its VisibleChanged handler, which highlights the cell and
            // disables the grid.
            _editQuantityNumericValueControl.Visible = true;
            _editQuantityNumericValueControl.Focus();
        }

        /// <summary>
        /// Works like EditQuantity but uses the price step and the order's Price, and subscribes to
        /// BBO so the editor can show the best bid and offer. An order without a Price throws from
        /// .Value before the editor shows, and the caller then clears IsEditing.
        /// </summary>
        private async Task EditPrice(DisplayOrder order, Point location, Size size)
        {
            // Reset first so quotes from an earlier edit do not show before the first callback
            // arrives.
            _editPriceNumericValueControl.BestBid = 0;
            _editPriceNumericValueControl.BestOffer = 0;
            _orderBeingEdited = order;
            _editOrderBobInstance = await SubWay.Instance.GetBob(order.ExchangeName, order.ExchangeSite, true);

            if (!_editOrderBobInstance.TryGetSWInstrument(order.SymbolSW, out SWInstrument instrument))
            {
                _editCellData.IsEditing = false;
                return;
            }

            _editPriceNumericValueControl.Padding = new Padding(1);
            _editPriceNumericValueControl.Location = new Point(location.X - _editPriceNumericValueControl.Padding.Left, location.Y - _editPriceNumericValueControl.Padding.Top);
            _editPriceNumericValueControl.Width = size.Width + _editPriceNumericValueControl.Padding.Left;

            _editPriceNumericValueControl.ClearCurrenyList();
            _editPriceNumericValueControl.IncrementSize = instrument.PriceStepSize!.Value;
            _editPriceNumericValueControl.Value = order.Price!.Value;
            _editPriceNumericValueControl.Visible = true;
            _editPriceNumericValueControl.BringToFront();
            _editPriceNumericValueControl.Focus();

            // The subscription starts after the editor is shown; the price editor's hide handler
            // unsubscribes with the same callback.
            await _editOrderBobInstance.SubscribeToSWBBO(SWSubscribeType.Subscribe, order.SymbolSW, CallBack_BBO);
        }

        /// <summary>
        /// Show branch: paints the edited cell with the edit colour and disables the grid while
        /// editing. Hide branch: restores the stored colour if the row still exists, unsubscribes
        /// the BBO feed, drops the edit state and re-enables the grid. Example: a stored Row 7 when
        /// the grid now has 5 rows skips the restore.
        /// </summary>
        private void _editPriceNumericValueControl_VisibleChanged(object? sender, EventArgs e)
        {
            try
            {
                lock (_editCellDataLockObject)
                {
                    if (_editPriceNumericValueControl.Visible == false)
                    {
                        if (_dgv.Rows.Count > _editCellData.Row)
                        {
                            _dgv.Rows[_editCellData.Row].Cells[_editCellData.Col].Style.SelectionBackColor = _editCellData.OriginalBackColour;
                        }
                        _editOrderBobInstance?.SubscribeToSWBBO(SWSubscribeType.UnSubscribe, _orderBeingEdited!.SymbolSW, CallBack_BBO);
                        _orderBeingEdited = null;
                        _editOrderBobInstance = null;
                        _editCellData.IsEditing = false;
                        _dgv.Enabled = true;
                    }
                    else
                    {
                        _dgv.Rows[_editCellData.Row].Cells[_editCellData.Col].Style.SelectionBackColor = ThemeColors.DGV_CellEditBackColor;
                        _dgv.Enabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// Same as the price handler, except there is no BBO feed to drop.
        /// </summary>
        private void _editQuantityNumericValueControl_VisibleChanged(object? sender, EventArgs e)
        {
            try
            {
                lock (_editCellDataLockObject)
                {
                    if (_editQuantityNumericValueControl.Visible == false)
                    {
                        if (_dgv.Rows.Count > _editCellData.Row)
                        {
                            _dgv.Rows[_editCellData.Row].Cells[_editCellData.Col].Style.SelectionBackColor = _editCellData.OriginalBackColour;
                        }
                        _orderBeingEdited = null;
                        _editOrderBobInstance = null;
                        _editCellData.IsEditing = false;
                        _dgv.Enabled = true;
                    }
                    else
                    {
                        _dgv.Rows[_editCellData.Row].Cells[_editCellData.Col].Style.SelectionBackColor = ThemeColors.DGV_CellEditBackColor;
                        _dgv.Enabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// The editor may show a signed quantity, so the typed value is made positive and then
        /// negated for sell orders to match QuantityExchange. Example: 5 on a sell order becomes
        /// -5; on a buy it stays 5. Only Quantity is set, and RunAmendOrderProcess drops it if
        /// unchanged.
        /// </summary>
        private async Task _editQuantityNumericValueControl_NewValueAccepted(object source, NumericValueEventArgs e)
        {
            try
            {
                decimal newQuantity = Math.Abs(e.GetValue());

                if (_orderBeingEdited!.BuySell == BuySell.Sell)
                    newQuantity = newQuantity * -1m;

                var swAmendOrder = new SWAmendOrder()
                {
                    Quantity = newQuantity,
                    OrderId = _orderBeingEdited.Id,
                    OrderActionSource = OrderActionSource.UserUI
                };

                await RunAmendOrderProcess(swAmendOrder);
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex); }
        }

        /// <summary>
        /// Only Price is set, and RunAmendOrderProcess drops it if it equals the current price.
        /// </summary>
        private async Task _editPriceNumericValueControl_NewValueAccepted(object source, NumericValueEventArgs e)
        {
            try
            {
                var swAmendOrder = new SWAmendOrder()
                {
                    Price = e.GetValue(),
                    OrderId = _orderBeingEdited!.Id,
                    OrderActionSource = OrderActionSource.UserUI
                };

                await RunAmendOrderProcess(swAmendOrder);
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex); }
        }

        /// <summary>
        /// Sends one amend and reports the outcome in a toast. Fields equal to the order's current
        /// values are set to null, and if none remain the user is told there is nothing to amend.
        /// The account comes from ApiKeyUniqueId and must have an SWExchange. With confirmation on
        /// and the instrument found, a dialog must be accepted; without the instrument, the amend
        /// goes ahead unconfirmed. The finally hides both editors on every path, so their hide
        /// handlers clear the edit state.
        /// </summary>
        private async Task RunAmendOrderProcess(SWAmendOrder swAmendOrder)
        {
            // Local copy, so the catch can reset WaitingForExchange on this order whatever the
            // shared field holds by then.
            DisplayOrder? order = _orderBeingEdited;

            try
            {
                // Example: a current price of 100 and a new price of 100 set Price to null. With
                // no quantity change either, the warning box shows and the editors close.
                if (swAmendOrder.Price == _orderBeingEdited!.Price)
                    swAmendOrder.Price = null;

                if (swAmendOrder.Quantity == _orderBeingEdited.QuantityExchange)
                    swAmendOrder.Quantity = null;

                if (swAmendOrder.Price == null && swAmendOrder.Quantity == null)
                {
                    swMessageBox.Show("Nothing to amend on this order", "Amend order error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (!SandwichManager.Instance.TryGetLoadedAccount(_orderBeingEdited!.ApiKeyUniqueId, out SandwichManager_Account? account))
                {
                    throw new Exception("Could not find account. Reload exchange and try again.");
                }

                if (account!.SWExchange == null)
                {
                    throw new Exception("Could not find SWExchange. Reload exchange and try again.");
                }

                var exeId = account!.SWExchange!;

                if (UserSettings.Instance.ShowConfirmationAmendOrder == true)
                {
                    if (_editOrderBobInstance!.TryGetSWInstrument(_orderBeingEdited.SymbolSW, out SWInstrument instrument))
                    {
                        string details = "";
                        if (instrument.CanDoNativeAmendOrder == false)
                            details += $"Please note, {instrument.ExchangeName} does not support amending orders. Therefore your order will be cancelled and re placed";

                        using (var frmConfirm = new frmSWTradeConfirmation(TradeConfirmationKind.AmendOrder, _orderBeingEdited.ExchangeName, _orderBeingEdited.AccountName, swAmendOrder, DOM_Orders.Instance.GetDisplayList(), details))
                        {
                            if (frmConfirm.ShowDialog() != DialogResult.OK)
                                return;
                        }
                    }
                }
                // While the amend is pending, the Cancel column shows "Waiting...",
                // ShowEditColumnPrefix hides the pencil, and the cancel paths skip the order.
                order.WaitingForExchange = true;
                var r = await exeId.AmendOrder(swAmendOrder);

                order.WaitingForExchange = false;
                string msg = "";
                ToastType tt = ToastType.Error;
                // Any TradeState other than Sent counts as a failure, and the toast shows the
                // response's ErrorMessage.
                if (r.TradeState == TradeState.Sent)
                {
                    msg = "Order edited successfully";
                    tt = ToastType.SysMessage;
                }
                else
                {
                    msg = r.ErrorMessage;
                }
                ToastManager.Instance.ShowToast(msg, tt);
            }
            catch (Exception e)
            {
                // Exceptions, including those from the account checks above, clear the waiting
                // flag and become an error toast; a failing toast is only logged.
                if (order != null)
                    order.WaitingForExchange = false;
                try
                {
                    ToastManager.Instance.ShowToast(e.Message, ToastType.Error);
                }
                catch (Exception ex)
                {
                    Loggers.Instance?.LoggerSync?.Error(ex);
                }
            }
            finally
            {
                _editPriceNumericValueControl.Visible = false;
                _editQuantityNumericValueControl.Visible = false;
            }
        }

        /// <summary>
        /// Pushes each BBO update into the price editor while the subscription is active.
        /// </summary>
        private async Task CallBack_BBO(BBO bbo)
        {
            _editPriceNumericValueControl.BestBid = bbo.Bid;
            _editPriceNumericValueControl.BestOffer = bbo.Offer;
        }

        /// <summary>
        /// Besides disposing the designer components, this removes the DisplayListUpdated handler
        /// so DOM_Orders no longer references or calls this control, and disposes the buffer
        /// through BufferManager.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            DOM_Orders.Instance.DisplayListUpdated -= Instance_DisplayListUpdated;
            BufferManager.Instance.DisposeOfBuffer(_ordersBuffer);
            base.Dispose(disposing);
        }
    }
}
