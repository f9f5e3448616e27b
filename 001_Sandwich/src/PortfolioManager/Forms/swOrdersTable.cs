/*
 * Shows orders from DOM_Orders.Instance in a grid and lets the user cancel, acknowledge, inspect
 * and amend them in place. The constructor builds the grid, a buffer whose consumer is action, and
 * two hidden numeric editors, then wires cell clicks, context menu items and column definitions.
 * Load fills the grid and subscribes the buffer to display-list updates, and becoming visible
 * enqueues a refresh. A pencil affix click records the cell in _editCellData, shows an editor
 * under it, and an accepted value goes through RunAmendOrderProcess, whose finally hides the
 * editor so its VisibleChanged handler ends the edit. Cancel and acknowledge paths gather
 * DisplayOrder rows from the selection or FilteredDataList, change or submit them, then ask the
 * grid to reprocess.
 */
using Sandwich.Forms.ToastNotifications;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using MITEVEX.Engine.UserInterface;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Logging;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;

namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// Implements IswTable by wrapping one swDataGridView&lt;DisplayOrder&gt;; most IswTable
    /// members forward straight to that grid or to its DisplaySettings.
    /// </summary>
    public class swOrdersTable : UserControl, IswTable
    {
        #region Construction

        /// <summary>
        /// Each grid row's Tag is a DisplayRow&lt;DisplayOrder&gt;, which the click, menu, cancel
        /// and acknowledge code casts back to reach either one order through Row or a group through
        /// Groups.
        /// </summary>
        public swDataGridView<DisplayOrder> _dgv;
        /// <summary>
        /// Static, so every swOrdersTable instance shares this one lock when the affix click
        /// handlers replace _editCellData and the VisibleChanged handlers read and reset it.
        /// </summary>
        private readonly static object _editCellDataLockObject = new object();

        /// <summary>
        /// Set by EditPrice or EditQuantity from GetBob for the order's exchange and site.
        /// RunAmendOrderProcess looks up the instrument on it, and the price editor's hide handler
        /// uses it to unsubscribe from BBO; both editors' hide handlers set it back to null.
        /// </summary>
        private IBob? _editOrderBobInstance = null;
        /// <summary>
        /// The order the open editor amends. The NewValueAccepted handlers and RunAmendOrderProcess
        /// read its Id, BuySell, Price, QuantityExchange and OrderCreationSource, so it must be set
        /// before an editor becomes visible; the hide handlers reset it to null.
        /// </summary>
        private DisplayOrder? _orderBeingEdited = null;
        /// <summary>
        /// Created in the constructor with action as its consumer. DOM_Orders pushes into it once
        /// Load subscribes it, and swOrdersTable_VisibleChanged enqueues into it, so every grid
        /// reload after the first goes through action.
        /// </summary>
        private SWSingleActionBuffer<EmptyBufferType> _ordersBuffer;
        public const string OrderSourceFilterKey = "OrderSourceFilter";
        /// <summary>
        /// Becomes true the first time action runs while the control is hidden; while it stays true
        /// and the control stays hidden, action returns at once. The next run while visible sets it
        /// back to false.
        /// </summary>
        private bool _dataCleared;
        private IContainer? components = null;

        /// <summary>
        /// Price editor, hidden until EditPrice places it under the clicked price cell. It is a
        /// child of this control, not of the grid, so it can sit over the grid's cells.
        /// </summary>
        private HelperForms.NumericValueControl.NumericValueControl _editPriceNumericValueControl = new HelperForms.NumericValueControl.NumericValueControl();
        /// <summary>
        /// Col and Row of -1 with IsEditing false mean no cell is being edited. An affix click
        /// replaces the whole object and sets IsEditing, which blocks a second edit until a hide
        /// handler or the click handler itself resets it.
        /// </summary>
        private EditCellData _editCellData = new EditCellData() { Col = -1, Row = -1, IsEditing = false };
        /// <summary>
        /// Quantity editor, hidden until EditQuantity places it under the clicked quantity cell;
        /// like the price editor it belongs to this control rather than to the grid.
        /// </summary>
        private HelperForms.NumericValueControl.NumericValueControl _editQuantityNumericValueControl = new HelperForms.NumericValueControl.NumericValueControl();

        /// <summary>
        /// Forwards to _cancelColumn, which starts hidden and cannot be shown by the user, so a
        /// host must set this to true for the Cancel/Clear column to appear.
        /// </summary>
        public bool ShowCancelColumn { 
            get { return _cancelColumn.IsVisible; }
            set { _cancelColumn.IsVisible = value; } 
        }

        /// <summary>
        /// Hides Control.Name. The getter returns the grid's name, and the setter renames this
        /// control, the grid and the buffer together; for example, setting Open gives a grid named
        /// Open_UnderlyingGrid and a buffer named swTable_Open_Orders.
        /// </summary>
        public new string Name
        {
            get { return this._dgv.Name; }
            // The setter touches _dgv and _ordersBuffer, so both must exist before any assignment
            // to Name, including the one in InitializeComponent.
            set { base.Name = value; _dgv.Name = value + "_UnderlyingGrid"; _ordersBuffer.Name = $"swTable_{value}_Orders"; }
        }

        /// <summary>
        /// Filter on the ExecutionAlgoOrder column that the constructor adds to the grid. Because
        /// it is marked HiddenFilter, the filtered-orders warning in CancelOrders does not count
        /// it.
        /// </summary>
        public FilterBy OrderSourceFilter { get; } = new FilterBy();
        /// <summary>
        /// Kept as a field so ShowCancelColumn can reach it. SetupDisplayColumns attaches
        /// FormatCancelCellValueText and adds it to the list; the initializer can name
        /// CancelClearStyling only because that method is static.
        /// </summary>
        private DisplayColumn _cancelColumn = new DisplayColumn()
        {
            DataBoundProperty = typeof(DisplayOrder).GetProperty("Cancel"),
            ColumnHeader = "Cancel",
            ConditionalCellStyle = CancelClearStyling,
            UseMouseOverFormatting = true,
            ColumnIndex = 32,
            IsVisible = false,
            AllowUserToChangeVisibility = false,
            ColumnWidth = 83,
            ColumnAlignment = DataGridViewContentAlignment.MiddleCenter,
            ToolTipText = "Cancel"
        };

        /// <summary>
        /// The order of steps matters. The grid and buffer are created before InitializeComponent
        /// because its Name assignment runs the Name setter, which uses both. The columns are set
        /// up before the filter lookup, which searches DisplayColumns for the ExecutionAlgoOrder
        /// column.
        /// </summary>
        public swOrdersTable()
        {           
            _dgv = new swDataGridView<DisplayOrder>(this);
            // action becomes the buffer's consumer here; the name given now is replaced once
            // InitializeComponent sets Name.
            _ordersBuffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<EmptyBufferType>(this.action, 200, $"swOrdersTable_Buffer");
            
            InitializeComponent();

            // Adds both hidden editors as child controls and hooks their VisibleChanged and
            // NewValueAccepted events, which start, end and submit edits.
            SetupNumericValueControls();

            // A single click drives the Cancel/Clear column, and a double-click on any data cell
            // opens Trade DMA for the selected order.
            this._dgv.CellClick += _dgv_CellClick;
            this._dgv.CellMouseDoubleClick += _dgv_CellMouseDoubleClick;

            SetupOrdersToolStripMenuItems();

            SetupDisplayColumns();

            // SingleOrDefault returns null when no column binds ExecutionAlgoOrder, and then no
            // order-source filter is installed. It throws if two columns bind it.
            var filterByColumn = DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty("ExecutionAlgoOrder"));
            if (filterByColumn != null)
            {
                OrderSourceFilter.FilterByColumn = filterByColumn;
                // The filter starts with Value true and FilterOperator.NoFilter. HiddenFilter
                // keeps it out of the count of user filters that CancelOrders checks before
                // warning that filtered orders stay untouched.
                OrderSourceFilter.Value = true;
                OrderSourceFilter.FilterOperator = FilterOperator.NoFilter;
                OrderSourceFilter.HiddenFilter = true;
                _dgv.Filters.Add(OrderSourceFilter);
            }
        }

        /// <summary>
        /// Counts ObjectDisposedExceptions caught in action over the lifetime of this control; its
        /// only use is to decide when to log the warning below.
        /// </summary>
        private int _objectDisposedExceptionCounter = 0;
        /// <summary>
        /// Buffer consumer with three cases. Hidden and already flagged: return at once. Hidden but
        /// not yet flagged: set _dataCleared and make no grid call. Visible: reset the flag and
        /// reload the grid from DOM_Orders.Instance.GetDisplayList(). After the first hidden run,
        /// updates that arrive while hidden cost nothing.
        /// </summary>
        private async Task action(EmptyBufferType empty)
        {
            try
            {
                if (!this.Visible && _dataCleared)
                    return;
                else if (!this.Visible && !_dataCleared)
                {
                    _dataCleared = true;
                }
                else
                {
                    _dataCleared = false;
                    // Hidden runs skip this reload, so swOrdersTable_VisibleChanged enqueues an
                    // item when the control becomes visible, and the grid is brought up to date
                    // then.
                    await _dgv.UpdateUnderlyingDataList(DOM_Orders.Instance.GetDisplayList());
                }
            }
            catch (ObjectDisposedException)
            {
                // The warning is requested on the 5th, 10th, 15th exception and so on; the other
                // exceptions are counted silently.
                _objectDisposedExceptionCounter++;
                if (_objectDisposedExceptionCounter % 5 == 0)
                    await WinFormsServiceProvider.Logger.LogWarningMessageOnce($"{Name} has encountered {_objectDisposedExceptionCounter} ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
            }
            catch (Exception error)
            {
                // Any other error goes to SWFunnel.AppFeedback at Error level instead of the
                // logger, and the buffer carries on with its next item.
                await WinFormsServiceProvider.SWFunnel.AppFeedback(error.Message, LoggerLevel.Error);
            }
        }

        /// <summary>
        /// Fills the grid once directly, then subscribes the buffer so later display-list updates
        /// reach the grid through action. Loading first means rows appear even before any update is
        /// published.
        /// </summary>
        private async void swOrdersTable_Load(object sender, EventArgs e)
        {
            try
            {
                await _dgv.UpdateUnderlyingDataList(DOM_Orders.Instance.GetDisplayList());

                DOM_Orders.Instance.SubscribeToDisplayListUpdated(this._ordersBuffer);
            }
            catch (Exception error)
            {
                // A failure while logging is swallowed, so no exception can leave this async void
                // handler; an exception thrown there could not be caught by any caller.
                try
                {
                    await WinFormsServiceProvider.Logger.Error(error);
                }
                catch (Exception)
                {
                }
                
            }
        }

        /// <summary>
        /// Both editors start hidden and are added to this control's Controls. The price editor
        /// uses NumericValueType.Price and the quantity editor CurrencyType.BaseCurrency, and
        /// IsApproxomateValue is false on both.
        /// </summary>
        private void SetupNumericValueControls()
        {
            _editPriceNumericValueControl.Visible = false;
            _editPriceNumericValueControl.MinimumSize = new Size(this.Width = 130, 0);
            _editPriceNumericValueControl.IsApproxomateValue = false;
            _editPriceNumericValueControl.NumericValueType = NumericValueType.Price;

            // VisibleChanged marks both the start and the end of an edit, so this handler is what
            // recolours the cell, disables or re-enables the grid, and drops the BBO subscription.
            _editPriceNumericValueControl.VisibleChanged += _editPriceNumericValueControl_VisibleChanged;
            _editPriceNumericValueControl.NewValueAccepted += _editPriceNumericValueControl_NewValueAccepted;

            this.Controls.Add(_editPriceNumericValueControl);

            _editQuantityNumericValueControl.Visible = false;
            _editQuantityNumericValueControl.MinimumSize = new Size(this.Width = 105, 0);
            _editQuantityNumericValueControl.IsApproxomateValue = false;
            _editQuantityNumericValueControl.CurrencyType = CurrencyType.BaseCurrency;

            // The quantity editor gets the same two handlers as the price editor, but its hide
            // handler has no BBO subscription to drop.
            _editQuantityNumericValueControl.VisibleChanged += _editQuantityNumericValueControl_VisibleChanged;
            _editQuantityNumericValueControl.NewValueAccepted += _editQuantityNumericValueControl_NewValueAccepted;

            this.Controls.Add(_editQuantityNumericValueControl);
        }

        /// <summary>
        /// Setting Name here runs the class's own Name setter, so the grid and buffer are renamed
        /// from swOrdersTable. The Load and VisibleChanged hooks are where data first enters the
        /// grid.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "swOrdersTable";
            Load += swOrdersTable_Load;
            VisibleChanged += swOrdersTable_VisibleChanged;
            ResumeLayout(false);
        }

        #endregion Construction

        #region IswTable
        /// <summary>
        /// Column definitions live on the grid; this property exposes that same list, so changes to
        /// it go straight to the grid's columns.
        /// </summary>
        public BindingList<DisplayColumn> DisplayColumns => _dgv.DisplayColumns;
        /// <summary>
        /// Table returns the control itself. These attributes hide it from the property grid and
        /// stop the designer from serializing it.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Control Table => this;
        public IswDataGridView DataGrid => _dgv;
        /// <summary>
        /// Row height, header height and the group display options below are stored in the grid's
        /// DisplaySettings; this control keeps no copies.
        /// </summary>
        public int RowHeight
        {
            get => _dgv.DisplaySettings.RowHeight;
            set => _dgv.DisplaySettings.RowHeight = value;
        }
        public int ColumnHeaderHeight
        {
            get => _dgv.DisplaySettings.ColumnHeaderHeight;
            set => _dgv.DisplaySettings.ColumnHeaderHeight = value;
        }
        public bool ShowCountOnGroupTitles
        {
            get => _dgv.DisplaySettings.ShowGroupCount;
            set => _dgv.DisplaySettings.ShowGroupCount = value;
        }
        public bool ShowGroupLinesVertical
        {
            get => _dgv.DisplaySettings.ShowVerticleLines;
            set => _dgv.DisplaySettings.ShowVerticleLines = value;
        }
        public bool ShowGroupLinesHorizontal
        {
            get => _dgv.DisplaySettings.ShowHorizontalLines;
            set => _dgv.DisplaySettings.ShowHorizontalLines = value;
        }
        /// <summary>
        /// Simulated orders go to DOM_Orders and this method makes no grid call; the grid picks up
        /// changes through the display-list subscription made on Load.
        /// </summary>
        public async Task NewDataFromSim(List<SWOrderDTO> data)
        {
            await DOM_Orders.Instance.PostSimData(data);
        } 
        #endregion IswTable

        #region Cell Click Handling

        /// <summary>
        /// Acts only on a data-row click in the column bound to Cancel, for an order that is not
        /// waiting for the exchange. For a group row, the cell's formatted text picks cancel or
        /// clear over the group's orders. For a single row, IsCompleted picks the action, which
        /// then applies to the whole current selection.
        /// </summary>
        private async void _dgv_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // A RowIndex of -1 is a column header click.
                if (e.RowIndex == -1) return;

                DataGridView dataGridView = (DataGridView)sender;

                // Rows whose Tag is not a DisplayRow<DisplayOrder> are ignored.
                if (dataGridView.Rows[e.RowIndex].Tag is not DisplayRow<DisplayOrder> displayRow) return;
                // An order already waiting for the exchange takes no further cancel or clear
                // clicks until that call finishes.
                if (displayRow.Row.WaitingForExchange) return;
                if (dataGridView.Columns[e.ColumnIndex].DataPropertyName != "Cancel") return;

                // The text comes from FormatCancelCellValueText. For groups only Cancel and Clear
                // trigger an action; Waiting... or any other text falls through to the return.
                string cellValue = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue.ToString();

                if (displayRow.IsGroup)
                {
                    // FlattenCollection with true gathers the orders beneath the group, and orders
                    // waiting for the exchange are dropped before the count goes into the message.
                    // For example, 5 orders with 2 waiting are reported and cancelled as 3.
                    var orders = displayRow.FlattenCollection(displayRow.Groups, true);
                    orders = orders.Where(x => !x.WaitingForExchange).ToList();

                    if (cellValue == "Cancel")
                    {
                        var message = "Cancel selected orders";
                        var details = $"You have a group selected\n{orders.Count} orders will be cancelled";
                        // The group's own order list goes directly to the private overload,
                        // skipping the CancelType selection logic.
                        await CancelOrders(orders, message, details);
                    }
                    else if (cellValue == "Clear")
                    {
                        // Every gathered order is acknowledged without rechecking IsCompleted; the
                        // group shows Clear only when FormatCancelCellValueText found none of its
                        // orders incomplete.
                        await AcknowledgedCompletedOrders(orders);
                    }
                    return;
                }
                else if (!displayRow.Row.IsCompleted)
                {
                    // This acts on every selected row, not only the clicked one, so with three
                    // active orders selected, clicking Cancel on any of them offers all three.
                    await CancelOrders(CancelType.Selected);
                }
                else if (displayRow.Row.IsCompleted)
                {
                    // Completed rows are acknowledged instead, again across the selection, limited
                    // to completed orders not yet acknowledged.
                    await AcknowledgedCompletedOrders(ClearCompletedOrderType.Selected);
                }
            }
            catch (Exception error)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(error);
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// A double-click on any column of a data row opens Trade DMA; a header double-click, row
        /// -1, is ignored.
        /// </summary>
        private async void _dgv_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1) return;

                await NavigateToTradeDMAForSelectedOrder();
            }
            catch (Exception error)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(error);
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Does nothing unless exactly one row is selected and it is not a group. A spot instrument
        /// or an account that is still loading gets an information box and no window. A missing
        /// order or account throws, and the caller logs it. Otherwise it returns the task from
        /// ShowTradeDMA for the account key, exchange symbol and instrument kind.
        /// </summary>
        private Task NavigateToTradeDMAForSelectedOrder()
        {
            DisplayOrder? order = null;
            if (_dgv.SelectedRows.Count == 1)
            {
                // The tag is cast rather than tested with is, so this path expects every selected
                // row to carry a DisplayRow<DisplayOrder>.
                if (((DisplayRow<DisplayOrder>)_dgv.SelectedRows[0].Tag).IsGroup)
                    return Task.CompletedTask;
                else
                    order = ((DisplayRow<DisplayOrder>)_dgv.SelectedRows[0].Tag).Row;

                if (order == null)
                    throw new Exception("Could not find order! Reload exchange and try again.");

                if (order.InstrumentKind == MITEVEX.Models.EngineModels.InstrumentKind.Spot)
                {
                    swMessageBox.Show("Unfortunately we are not yet catering for trading margin on spot instruments.", "Margin Trading", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return Task.CompletedTask;
                }

                // The account is found by the order's ApiKeyUniqueId, and its exchange must also
                // report IsFullyLoadedAndReady before the DMA window opens.
                if (!WinFormsServiceProvider.SubWay.TryGetSWExchange(order.ApiKeyUniqueId, out var exchange))
                    throw new Exception("Could not find account. Reload exchange and try again.");
                else
                {
                    if (!exchange.SWExchangeInfo.IsFullyLoadedAndReady)
                    {
                        swMessageBox.Show("The associated account has not finished loading yet.\r\n\r\nPlease try again when it is done loading.", "Trade DMA", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return Task.CompletedTask;
                    }
                }

                // The returned task goes back to the caller, which awaits it, so a failure in
                // ShowTradeDMA reaches the caller's catch and is logged there.
                return frmSandwich.RunningInstance.ShowTradeDMA(exchange.SWExchangeInfo.KeyDTO, order.SymbolExchange, order.InstrumentKind, true);
            }
            return Task.CompletedTask;
        }

        #endregion Cell Click Handling

        #region _dgv ToolStripMenuItem

        /// <summary>
        /// Registers swOrdersTable context menu items with the underlying custom DataGridView and attaches click handlers
        /// </summary>
        private void SetupOrdersToolStripMenuItems()
        {
            //CANCEL CONTEXT MENU ITEM
            swToolStripMenuItem miCancel = new swToolStripMenuItem();
            miCancel.Text = "Cancel Selected";
            miCancel.Image = Properties.Resources.Cancel_White;
            miCancel.Click += MiCancelSelected_Click;
            // Each entry goes in at a fixed index together with a predicate that decides, per
            // right-click, whether it shows. Indices 0 to 4 place Cancel, Trade DMA, a separator,
            // Detail and a second separator first, in that order.
            _dgv.InsertToolStripMenuItem(0, miCancel, DisplayCancelContextMenuItems);

            //TRADE CONTEXT MENU ITEM
            swToolStripMenuItem miTradeDMA = new swToolStripMenuItem();
            miTradeDMA.Text = "Trade DMA";
            miTradeDMA.Image = Properties.Resources.Candle_White;
            miTradeDMA.Click += MiTradeDMA_Click;
            _dgv.InsertToolStripMenuItem(1, miTradeDMA, DisplayTradeContextMenuItems);

            //SEPERATOR
            ToolStripSeparator tss1 = new ToolStripSeparator();
            // This separator shows whenever either item above it shows, as decided by
            // DisplayTradeCancelSeperator.
            _dgv.InsertToolStripMenuItem(2, tss1, DisplayTradeCancelSeperator);

            //DETAILS CONTEXT MENU ITEM
            swToolStripMenuItem miDetails = new swToolStripMenuItem();
            miDetails.Text = "Detail";
            miDetails.Image = Properties.Resources.Info_White;
            miDetails.Click += MiDetails_Click;
            // Detail uses the shared CustomDataGridViewCommon predicate rather than one from this
            // class.
            _dgv.InsertToolStripMenuItem(3, miDetails, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);

            // separator in between
            ToolStripSeparator tss2 = new ToolStripSeparator();
            // The second separator shares Detail's predicate, so the two always appear and
            // disappear together.
            _dgv.InsertToolStripMenuItem(4, tss2, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);
        }
        /// <summary>
        /// Same path as a double-click, but errors are sent to Logger.Error instead of Error_UI.
        /// </summary>
        private async void MiTradeDMA_Click(object? sender, EventArgs e)
        {
            try
            {
                await NavigateToTradeDMAForSelectedOrder();
            }
            catch (Exception error)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(error);
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Controls if the separator between the trade and cancel context menu items gets displayed
        /// </summary>
        private bool DisplayTradeCancelSeperator(DataGridViewCellMouseEventArgs dataGridViewCellMouseEventArgs, DisplayRow<DisplayOrder>? displayRow)
        {
            // Evaluates the trade predicate first and the cancel predicate only if that is false;
            // true if either item would be shown.
            if (this.DisplayTradeContextMenuItems(dataGridViewCellMouseEventArgs, displayRow) || this.DisplayCancelContextMenuItems(dataGridViewCellMouseEventArgs, displayRow))
                return true;
            return false;
        }
        /// <summary>
        /// Controls if the cancel context menu items get displayed
        /// </summary>
        private bool DisplayCancelContextMenuItems(DataGridViewCellMouseEventArgs dataGridViewCellMouseEventArgs, DisplayRow<DisplayOrder>? displayRow)
        {
            if (displayRow == null)
                return false;

            // A row or column index of -1 means the right-click landed on a header rather than a
            // cell.
            if (dataGridViewCellMouseEventArgs.RowIndex == -1 || dataGridViewCellMouseEventArgs.ColumnIndex == -1)
                return false;


            // An acknowledged order offers no cancel item.
            if (displayRow.Row.Acknowledged == true)
                return false;


            if (displayRow.Row.WaitingForExchange)
                return false;

            // For a group the item shows only if at least one flattened order is incomplete. For
            // example, a group of three filled orders hides it, while two filled and one open show
            // it.
            if (displayRow.IsGroup)
            {                
                var orders = displayRow.FlattenCollection(displayRow.Groups, true);
                if (orders.Where(x => !x.IsCompleted).Count() == 0)
                    return false;
            }

            return true;
        }
        /// <summary>
        /// Controls if the trade context menu items get displayed
        /// </summary>
        private bool DisplayTradeContextMenuItems(DataGridViewCellMouseEventArgs dataGridViewCellMouseEventArgs, DisplayRow<DisplayOrder>? displayRow)
        {
            // Trade DMA applies to one order, so group rows and clicks with no row both hide it.
            if (displayRow == null || displayRow.IsGroup)
                return false;

            if (dataGridViewCellMouseEventArgs.RowIndex == -1 || dataGridViewCellMouseEventArgs.ColumnIndex == -1)
                return false;

            
            // Requires CredentialsManager to allow trading on the order's exchange and no exchange
            // call pending for the order.
            if (WinFormsServiceProvider.CredentialsManager.UserCanTradeOnExchange(displayRow.Row.ExchangeName) && !displayRow.Row.WaitingForExchange)
                return true;

            return false;
        }
        /// <summary>
        /// Event handler for the cancel selected context menu item
        /// </summary>
        private async void MiCancelSelected_Click(object? sender, EventArgs e)
        {
            try
            {
                // Same Selected path as a Cancel cell click on a single row, so any group rows in
                // the selection expand to their orders.
                await this.CancelOrders(CancelType.Selected);
            }
            catch (Exception error)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(error);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Event handler for the Details context menu. Gets the DisplayOrder and presents entire json of underlying Tag object
        /// </summary>
        private async void MiDetails_Click(object? sender, EventArgs e)
        {
            try
            {
                // Details are shown only when exactly one row is selected.
                if (_dgv.SelectedRows.Count != 1)
                    return;

                DisplayOrder order = ((DisplayRow<DisplayOrder>)_dgv.SelectedRows[0].Tag).Row;
                // A Tag that is already a string is re-indented as JSON; any other Tag is
                // serialized with indented formatting, and a null Tag serializes to the text null.
                // Text that does not parse as JSON is shown unchanged, because the parse error is
                // swallowed.
                string json = order.Tag as string;
                if (json == null)
                    json = JsonConvert.SerializeObject(order.Tag, Formatting.Indented);
                else
                {
                    try
                    {
                        json = JToken.Parse(json).ToString(Formatting.Indented);
                    }
                    catch (Exception)
                    {
                    }
                }

                // The detail form is shown modally and disposed by the using block when it closes.
                using (frmJsonDetail frmJsonDetail = new frmJsonDetail(421))
                {
                    frmJsonDetail.Text = "Order Json Detail";
                    frmJsonDetail.Json = json;
                    frmJsonDetail.ShowDialog();
                }
            }
            catch (Exception error)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(error);
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion _dgv ToolStripMenuItem

        /// <summary>
        /// Sets grouping on the "State" column.
        /// </summary>
        public void GroupByState()
        {
            // Finds the column bound to OrderState, which SetupDisplayColumns creates, and sets
            // its GroupByIndex to 0. If no such column existed, SingleOrDefault would return null
            // and the assignment would throw NullReferenceException.
            _dgv.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty("OrderState")).GroupByIndex = 0;
        }

        /// <summary>
        /// Builds every column in one list and hands it to the grid with SetDisplayColumns at the
        /// end. Each column binds a DisplayOrder property by its name through reflection, and
        /// GetProperty returns null for a name that does not exist, so property names here must
        /// match DisplayOrder. Columns with IsVisible false start hidden.
        /// </summary>
        private void SetupDisplayColumns()
        {
            var displayColumns = new List<DisplayColumn>();

            //Exchange
            DisplayColumn exchangeDisplayColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("ExchangeName"),
                ColumnHeader = "Exchange",
                AllowGroupBy = true,
                ColumnIndex = 0,
                ColumnWidth = 98,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            // Prefixes the exchange name with an image that Theming.ImageUtils.GetExchangeImage
            // picks from ExchangeName.
            Affix.AddImageAffix(AffixType.Prefix, exchangeDisplayColumn, DisplayColumnAffixType.Image, typeof(DisplayOrder).GetProperty("ExchangeName"), true, Theming.ImageUtils.GetExchangeImage, "Icon", true);
            displayColumns.Add(exchangeDisplayColumn);

            //AccountName
            displayColumns.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("AccountName"),
                ColumnHeader = "Acc. Name",
                AllowGroupBy = true,
                ColumnIndex = 1,
                ColumnWidth = 168,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            });
            //ExchangeSite
            displayColumns.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("ExchangeSite"),
                ColumnHeader = "Site",
                AllowGroupBy = true,
                ColumnIndex = 2,
                IsVisible = false,
                ColumnWidth = 63,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            });
            //SymbolSW
            DisplayColumn symbolSWDisplayColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("SymbolSW"),
                ColumnHeader = "Symbol",
                AllowGroupBy = true,
                ToolTipText = "A generalised symbol in Sandwhich that has consistency across instruments and exchanges",
                ColumnIndex = 3,
                IsVisible = false,
                ColumnWidth = 183,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            // Both symbol columns prefix a coin image chosen from BaseCurrency, not from the
            // symbol text.
            Affix.AddImageAffix(AffixType.Prefix, symbolSWDisplayColumn, DisplayColumnAffixType.Image, typeof(DisplayOrder).GetProperty("BaseCurrency"), true, Theming.ImageUtils.GetCoinImage, "Icon", true);
            displayColumns.Add(symbolSWDisplayColumn);
            //SymbolExchange
            DisplayColumn symbolExchangeDisplayColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("SymbolExchange"),
                ColumnHeader = "Symbol (Exch)",
                AllowGroupBy = true,
                ToolTipText = "The symbol of the instrument as reported by the exchange",
                ColumnIndex = 4,
                ColumnWidth = 134,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            Affix.AddImageAffix(AffixType.Prefix, symbolExchangeDisplayColumn, DisplayColumnAffixType.Image, typeof(DisplayOrder).GetProperty("BaseCurrency"), true, Theming.ImageUtils.GetCoinImage, "Icon", true);
            displayColumns.Add(symbolExchangeDisplayColumn);
            //Id
            displayColumns.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("Id"),
                ColumnHeader = "Id",
                ToolTipText = "Order Id",
                ColumnIndex = 5,
                IsVisible = false,
                ColumnWidth = 114,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            });
            //InstrumentTypeSW
            DisplayColumn instrumentKindDisplayColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("InstrumentKind"),
                ColumnHeader = "Type",
                AllowGroupBy = true,
                ColumnIndex = 6,
                ColumnWidth = 85,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            // InstrumentKind.None shows as a blank cell rather than its enum name.
            instrumentKindDisplayColumn.DisplayEnumValuesAsBlank.Add(InstrumentKind.None);
            displayColumns.Add(instrumentKindDisplayColumn);
            //Trade Details
            displayColumns.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("BuySell"),
                ColumnHeader = "Buy Sell",
                ConditionalCellStyle = LongShortGreenRed,
                AllowGroupBy = true,
                ToolTipText = "The order side: Buy, Sell, OpenLong, CloseLong, OpenShort, CloseShort",
                ColumnIndex = 7,
                IsVisible = false,
                ColumnWidth = 85,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            });
            displayColumns.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("OrderSide"),
                ColumnHeader = "Order Side",
                ConditionalCellStyle = LongShortGreenRed,
                AllowGroupBy = true,
                ToolTipText = "The order side: Buy, Sell, OpenLong, CloseLong, OpenShort, CloseShort",
                ColumnIndex = 8,
                ColumnWidth = 101,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            });
            DisplayColumn positionSideDisplayColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("PositionSide"),
                ColumnHeader = "Position Side",
                ColumnIndex = 9,
                IsVisible = false,
                ColumnWidth = 122,
                ToolTipText = "Long / Short / Net",
                AllowGroupBy = true,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            // PositionSide.None shows as a blank cell.
            positionSideDisplayColumn.DisplayEnumValuesAsBlank.Add(PositionSide.None);
            displayColumns.Add(positionSideDisplayColumn);
            // Zero quantities show as a blank cell. The number gets two suffixes: the
            // QuantityExchangeUnit text, and a pencil icon that starts a quantity edit when
            // clicked.
            DisplayColumn quantityExchangeDisplayColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("QuantityExchange"),
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnHeader = "Qty (exch)",
                ConditionalCellStyle = LongShortGreenRed,
                DisplayZeroValuesAsBlank = true,
                ColumnIndex = 10,
                ColumnWidth = 105,
                DefaultFormat = "N",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ToolTipText = "Quantity as reported by the Exchange"
            };
            Affix.AddTextAffix(AffixType.Suffix, quantityExchangeDisplayColumn, DisplayColumnAffixType.Text, typeof(DisplayOrder).GetProperty("QuantityExchangeUnit"), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            // The pencil affix is not user-controllable; OverrideIsVisible hands the show or hide
            // decision to ShowEditColumnPrefix for each row.
            Affix qtyEditColumnPrefix = Affix.AddTextAffix(AffixType.Suffix, quantityExchangeDisplayColumn, DisplayColumnAffixType.Text, null, "✏️", true, GetEditSuffixFontColour, "Edit Qty", false);
            qtyEditColumnPrefix.PlaceHolderSize = 25;
            qtyEditColumnPrefix.AllowUserToChangeVisibility = false;
            qtyEditColumnPrefix.OverrideIsVisible = ShowEditColumnPrefix;
            // A click on the pencil, not on the cell as a whole, starts the quantity edit.
            qtyEditColumnPrefix.CellMouseClickEvent += QtyExchangeColumn_PrefixCellMouseClickEvent;
            displayColumns.Add(quantityExchangeDisplayColumn);
            // Price uses the same two-suffix layout as quantity: the QuoteCurrency text and a
            // pencil that starts a price edit.
            DisplayColumn priceDisplayColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("Price"),
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnHeader = "Price",
                ColumnIndex = 11,
                ColumnWidth = 113,
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude
            };
            Affix.AddTextAffix(AffixType.Suffix, priceDisplayColumn, DisplayColumnAffixType.Text, typeof(DisplayOrder).GetProperty("QuoteCurrency"), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            // Same pencil arrangement as the quantity column, wired to
            // PriceColumn_PrefixCellMouseClickEvent instead.
            Affix priceColumnEditPrefix = Affix.AddTextAffix(AffixType.Suffix, priceDisplayColumn, DisplayColumnAffixType.Text, null, "✏️", true, GetEditSuffixFontColour, "Edit Price", false);
            priceColumnEditPrefix.PlaceHolderSize = 25;
            priceColumnEditPrefix.AllowUserToChangeVisibility = false;
            priceColumnEditPrefix.OverrideIsVisible = ShowEditColumnPrefix;
            priceColumnEditPrefix.CellMouseClickEvent += PriceColumn_PrefixCellMouseClickEvent;
            displayColumns.Add(priceDisplayColumn);
            // Price-type columns take their currency suffix from QuoteCurrency, quantity columns
            // from QuantityExchangeUnit, and each fee column from the currency it is expressed in.
            DisplayColumn averagePriceDisplayColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("AveragePrice"),
                ColumnHeader = "Fill Price",
                ColumnIndex = 12,
                ColumnWidth = 107,
                DefaultFormat = "N2",
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude
            };
            Affix.AddTextAffix(AffixType.Suffix, averagePriceDisplayColumn, DisplayColumnAffixType.Text, typeof(DisplayOrder).GetProperty("QuoteCurrency"), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            displayColumns.Add(averagePriceDisplayColumn);
            DisplayColumn filledQuantityQuote = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("FilledQuantityQuote"),
                ColumnHeader = "Filled Quantity Quote",
                ColumnIndex = 12,
                ToolTipText = "Quantity filled in quote currency",
                ColumnWidth = 132,
                IsVisible = false,
                DefaultFormat = "N2",
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude
            };
            Affix.AddTextAffix(AffixType.Suffix, filledQuantityQuote, DisplayColumnAffixType.Text, typeof(DisplayOrder).GetProperty("QuoteCurrency"), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            displayColumns.Add(filledQuantityQuote);
            DisplayColumn filledQtyColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("FilledQuantity"),
                ColumnHeader = "Filled Quantity",
                ColumnIndex = 13,
                ToolTipText = "Quantity filled so far",
                ColumnWidth = 132,
                DefaultFormat = "N",
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude
            };
            Affix.AddTextAffix(AffixType.Suffix, filledQtyColumn, DisplayColumnAffixType.Text, typeof(DisplayOrder).GetProperty("QuantityExchangeUnit"), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            displayColumns.Add(filledQtyColumn);
            DisplayColumn exchangeInstrumentKindDisplayColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("ExchangeInstrumentKind"),
                ColumnHeader = "Type (Exch)",
                AllowGroupBy = true,
                ColumnIndex = 14,
                IsVisible = false,
                ColumnWidth = 103,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            // The exchange's own instrument kind shows a blank cell for InstrumentKind.None, like
            // the Type column.
            exchangeInstrumentKindDisplayColumn.DisplayEnumValuesAsBlank.Add(InstrumentKind.None);
            displayColumns.Add(exchangeInstrumentKindDisplayColumn);
            displayColumns.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("OrderType"),
                ColumnHeader = "Order Type",
                ToolTipText = "Market Order, Limit Order, etc.",
                AllowGroupBy = true,
                ColumnIndex = 15,
                IsVisible = false,
                ColumnWidth = 103,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            });
            DisplayColumn displayColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("OrderState"),
                ColumnHeader = "Order State",
                ToolTipText = "Received, PartFilled, Filled, Cancelled, etc.",
                AllowGroupBy = true,
                ColumnIndex = 16,
                IsVisible = false,
                ColumnWidth = 107,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(displayColumn);
            displayColumns.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("TimeInForce"),
                ColumnHeader = "Time in Force",
                ToolTipText = "GTC, FOK, IOC, etc.",
                AllowGroupBy = true,
                ColumnIndex = 17,
                IsVisible = false,
                ColumnWidth = 116,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            });
            // Boolean columns render as a tick or cross through FormatBoolAsTickCrossCellValueText
            // and are styled to match.
            displayColumns.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("PostOnly"),
                ColumnHeader = "Post Only",
                ToolTipText = "True / False",
                AllowGroupBy = true,
                ColumnIndex = 18,
                IsVisible = false,
                ColumnWidth = 105,
                ColumnAlignment = DataGridViewContentAlignment.MiddleCenter,
                FormatCellValueText = CustomDataGridViewCommon.FormatBoolAsTickCrossCellValueText,
                ConditionalCellStyle = CustomDataGridViewCommon.TickCellValueTextCellStyle
            });
            displayColumns.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("ReduceOnly"),
                ColumnHeader = "Reduce Only",
                ToolTipText = "True / False",
                AllowGroupBy = true,
                ColumnIndex = 19,
                IsVisible = false,
                ColumnWidth = 105,
                ColumnAlignment = DataGridViewContentAlignment.MiddleCenter,
                FormatCellValueText = CustomDataGridViewCommon.FormatBoolAsTickCrossCellValueText,
                ConditionalCellStyle = CustomDataGridViewCommon.TickCellValueTextCellStyle
            });
            // The constructor finds this column by its ExecutionAlgoOrder binding to attach
            // OrderSourceFilter, so the binding must stay. Data rows and group rows are both
            // styled by IsAlgoOrderCellStyle.
            displayColumns.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("ExecutionAlgoOrder"),
                ColumnHeader = "Algo Order",
                AllowGroupBy = true,
                ColumnIndex = 20,
                IsVisible = true,
                ColumnWidth = 130,
                ColumnAlignment = DataGridViewContentAlignment.MiddleCenter,
                FormatCellValueText = CustomDataGridViewCommon.FormatBoolAsTickCrossCellValueText,
                ConditionalCellStyle = IsAlgoOrderCellStyle,
                ConditionalGroupRowCellStyle = IsAlgoOrderCellStyle
            });
            displayColumns.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("BotOrder"),
                ColumnHeader = "Bot Order",
                AllowGroupBy = true,
                ColumnIndex = 21,
                IsVisible = true,
                ColumnWidth = 130,
                ColumnAlignment = DataGridViewContentAlignment.MiddleCenter,
                FormatCellValueText = CustomDataGridViewCommon.FormatBoolAsTickCrossCellValueText,
                ConditionalCellStyle = IsAlgoOrderCellStyle,
                ConditionalGroupRowCellStyle = IsAlgoOrderCellStyle
            });
            DisplayColumn displayColumn2 = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("TriggerPrice"),
                ColumnHeader = "Trigger Price",
                ColumnIndex = 22,
                IsVisible = false,
                ColumnWidth = 112,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ToolTipText = "Price at which the order will be triggered",
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude
            };
            Affix.AddTextAffix(AffixType.Suffix, displayColumn2, DisplayColumnAffixType.Text, typeof(DisplayOrder).GetProperty("QuoteCurrency"), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            displayColumns.Add(displayColumn2);
            displayColumns.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("TriggerReferencePrice"),
                ColumnHeader = "Trigger Reference Price",
                ColumnIndex = 23,
                IsVisible = false,
                ColumnWidth = 174,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
                ToolTipText = "Exchange typically uses this price to decide when to trigger",
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude
            });
            DisplayColumn displayColumn3 = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("TriggerOffsetPrice"),
                ColumnHeader = "Trigger Offset Price",
                ColumnIndex = 24,
                IsVisible = false,
                ColumnWidth = 151,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ToolTipText = "Typically used for trailing stop orders",
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude
            };
            Affix.AddTextAffix(AffixType.Suffix, displayColumn3, DisplayColumnAffixType.Text, typeof(DisplayOrder).GetProperty("QuoteCurrency"), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            displayColumns.Add(displayColumn3);
            // P2 turns a fraction into a percentage with two decimals; for example, 0.015 shows as
            // 1.50% under an en-US culture.
            displayColumns.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("TriggerOffsetPercentage"),
                ColumnHeader = "Trigger Offset Percentage",
                ColumnIndex = 25,
                IsVisible = false,
                ColumnWidth = 187,
                DefaultFormat = "P2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
            });
            DisplayColumn displayColumn4 = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("FeesQuoteCurrency"),
                ColumnHeader = "Fee (Quote)",
                ColumnIndex = 26,
                IsVisible = false,
                ColumnWidth = 134,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ToolTipText = "Fees in Quote Currency",
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude
            };
            Affix.AddTextAffix(AffixType.Suffix, displayColumn4, DisplayColumnAffixType.Text, typeof(DisplayOrder).GetProperty("QuoteCurrency"), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            displayColumns.Add(displayColumn4);
            DisplayColumn displayColumn5 = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("FeesBaseCurrency"),
                ColumnHeader = "Fee (Base)",
                ColumnIndex = 27,
                IsVisible = false,
                ColumnWidth = 134,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ToolTipText = "Fees in Base Currency",
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude
            };
            Affix.AddTextAffix(AffixType.Suffix, displayColumn5, DisplayColumnAffixType.Text, typeof(DisplayOrder).GetProperty("BaseCurrency"), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            displayColumns.Add(displayColumn5);
            DisplayColumn displayColumn6 = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("FeesUserCurrency"),
                ColumnHeader = "Fee (User)",
                ColumnIndex = 28,
                IsVisible = false,
                ColumnWidth = 134,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ToolTipText = "Fees in User Currency",
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude
            };
            Affix.AddTextAffix(AffixType.Suffix, displayColumn6, DisplayColumnAffixType.Text, typeof(DisplayOrder).GetProperty("UserCurrency"), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            displayColumns.Add(displayColumn6);
            displayColumns.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("QuantityExchangeUnit"),
                ColumnHeader = "Qty (Exch) Unit",
                ToolTipText = "This is the unit in which Qty (Exch) is measured. It can be a Contract or Currency (e.g. BTC)",
                AllowGroupBy = true,
                ColumnIndex = 29,
                IsVisible = false,
                ColumnWidth = 132
            });
            displayColumns.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("QuoteCurrency"),
                ColumnHeader = "Curr (Quote)",
                ToolTipText = "Quote Currency",
                AllowGroupBy = true,
                ColumnIndex = 30,
                IsVisible = false,
                ColumnWidth = 123
            });
            DisplayColumn displayColumn7 = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("BaseCurrency"),
                ColumnHeader = "Curr (Base)",
                ToolTipText = "Base Currency",
                AllowGroupBy = true,
                ColumnIndex = 31,
                IsVisible = false,
                ColumnWidth = 109
            };
            displayColumns.Add(displayColumn7);
            displayColumns.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("ClientOrderId"),
                ColumnHeader = "Order ID",
                ToolTipText = "Client generated order ID",
                ColumnIndex = 32,
                IsVisible = false,
                ColumnWidth = 114,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            });
            DisplayColumn displayColumn8 = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("Acknowledged"),
                ColumnHeader = "IsRecent",
                AllowGroupBy = true,
                ColumnIndex = 33,
                IsVisible = false,
                ColumnWidth = 98
            };
            displayColumns.Add(displayColumn8);
            DisplayColumn displayColumn9 = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("IsCompleted"),
                ColumnHeader = "IsCompleted",
                AllowGroupBy = true,
                ColumnIndex = 34,
                IsVisible = false,
                ColumnWidth = 116
            };
            displayColumns.Add(displayColumn9);
            DisplayColumn displayColumn10 = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("IsCleared"),
                ColumnHeader = "IsCleared",
                AllowGroupBy = true,
                ColumnIndex = 35,
                IsVisible = false,
                ColumnWidth = 97
            };
            displayColumns.Add(displayColumn10);
            // Set here rather than in the field initializer because FormatCancelCellValueText is
            // an instance method, and field initializers cannot refer to instance members.
            _cancelColumn.FormatCellValueText = FormatCancelCellValueText;
            displayColumns.Add(_cancelColumn);
            // Shown with a 24-hour clock and four fractional second digits; HideOnGroupedRows
            // leaves group rows blank in this column.
            displayColumns.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("UpdateDateTime"),
                ColumnHeader = "T-Stamp",
                HideOnGroupedRows = true,
                DefaultFormat = "yyyy-MM-dd HH:mm:ss.ffff",
                ColumnIndex = 36,
                IsVisible = false,
                ColumnWidth = 91
            });
            // Carries the account key used to find the exchange; hidden, and the user cannot make
            // it visible.
            DisplayColumn displayColumn11 = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("ApiKeyUniqueId"),
                ColumnHeader = "ApiKeyUniqueId",
                ColumnIndex = 37,
                IsVisible = false,
                AllowUserToChangeVisibility = false,
            };

            displayColumns.Add(displayColumn11);
            // Drawn as a progress bar through DataGridViewProgressColumn, coloured by the
            // QuantityExchange sign, and hidden on group rows.
            DisplayColumn displayColumn12 = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("FilledPercentage"),
                ColumnHeader = "Filled %",
                AllowGroupBy = false,
                DataGridViewColumnType = DataGridViewColumnType.DataGridViewProgressColumn, 
                ConditionalCellStyle = LongShortGreenRed,
                ColumnIndex = 38,
                ColumnWidth = 50,
                HideOnGroupedRows = true
            };
            displayColumns.Add(displayColumn12);
            displayColumns.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("ExchangeOrPOCOCreationTimeUTC"),
                ColumnHeader = "Creation Time UTC",
                HideOnGroupedRows = true,
                DefaultFormat = "yyyy-MM-dd HH:mm:ss.ffff",
                ColumnIndex = 39,
                IsVisible = false,
                ColumnWidth = 91
            });
            displayColumns.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayOrder).GetProperty("LastUpdateTimeUTC"),
                ColumnHeader = "Last Update Time UTC",
                HideOnGroupedRows = true,
                DefaultFormat = "yyyy-MM-dd HH:mm:ss.ffff",
                ColumnIndex = 40,
                IsVisible = false,
                ColumnWidth = 91
            });

            // The whole list is handed over at once; it must include _cancelColumn for
            // ShowCancelColumn to have any effect, and the ExecutionAlgoOrder column for the
            // constructor's filter lookup.
            _dgv.SetDisplayColumns(displayColumns);
        }

        #region Convert Values

        /// <summary>
        /// Returns a copy of the incoming style with the positive-quantity colour when
        /// ExecutionAlgoOrder is true, and an unchanged copy when it is false or null. Rows that
        /// are not a DisplayOrder, and any error, return the original style. Copying avoids
        /// changing a style object that other cells may share.
        /// </summary>
        private DataGridViewCellStyle IsAlgoOrderCellStyle(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
        {
            try
            {
                if (rowValue == null || !(rowValue is DisplayOrder order))
                    return cellStyle;

                DataGridViewCellStyle newCellStyle = new DataGridViewCellStyle(cellStyle);
                if (order.ExecutionAlgoOrder == true)
                { 
                    newCellStyle.ForeColor = Theming.ThemeColors.DGV_ForeColorQuantityPositive;
                    newCellStyle.SelectionForeColor = Theming.ThemeColors.DGV_ForeColorQuantityPositive;
                }

                return newCellStyle;
            }
            catch (Exception ex)
            {
                WinFormsServiceProvider.Logger?.Error(ex);
                return cellStyle;
            }
        }
        /// <summary>
        /// Chooses the Cancel column text in a fixed order: null when the exchange is not among the
        /// permissioned, catered-for exchanges, then Clear when completed, then Waiting... when
        /// waiting, else Cancel. A group runs the same tests over all its orders; for example,
        /// three orders on supported exchanges with one open and none waiting give Cancel.
        /// _dgv_CellClick reads this text back to choose its action.
        /// </summary>
        private object? FormatCancelCellValueText(object dataRow, object value, object displayValue, object formatCellValueSelectedOption)
        {
            if (dataRow == null || !(dataRow is DisplayRow<DisplayOrder> displayOrder))
                return displayValue;

            if (displayOrder.IsGroup)
            {
                var orders = displayOrder.FlattenCollection(displayOrder.Groups, true);

                // 2023-11-29 - Only show cancel in the grouped rows if
                // all the orders in the group are on exchanges that are supported
                // Otherwise the option of amending will then allow one to cancel an unsupported exchange
                if (orders.Where(x => !WinFormsServiceProvider.CredentialsManager.GetPermissionedCateredForExchanges().Contains(x.ExchangeName)).Count() > 0)
                    return null;
                else if (orders.Where(x => !x.IsCompleted).Count() == 0)
                    return "Clear";
                else if (orders.Where(x => x.WaitingForExchange).Count() > 0)
                    return "Waiting...";
                else
                    return "Cancel";
            }
            else
            {
                // For a single order, Clear takes priority over Waiting..., so a completed order
                // never shows Waiting....
                if (!WinFormsServiceProvider.CredentialsManager.GetPermissionedCateredForExchanges().Contains(displayOrder.Row.ExchangeName))
                    return null;
                else if (displayOrder.Row.IsCompleted)
                    return "Clear";
                else if (displayOrder.Row.WaitingForExchange)
                    return "Waiting...";
                else
                    return "Cancel";
            }
        }
        /// <summary>
        /// Static because the _cancelColumn field initializer refers to it. It greys out Clear and
        /// Waiting..., gives Cancel the cancel button colour, and returns any other text in an
        /// unchanged copy of the style.
        /// </summary>
        private static DataGridViewCellStyle CancelClearStyling(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
        {
            try
            {
                if (rowValue == null || !(rowValue is DisplayOrder order))
                    return cellStyle;

                DataGridViewCellStyle newCellStyle = new DataGridViewCellStyle(cellStyle);

                if (cellValue == "Clear" || cellValue == "Waiting...")
                {
                    newCellStyle.ForeColor = Theming.ThemeColors.CMS_ForeColorDisabled;
                    newCellStyle.SelectionForeColor = Theming.ThemeColors.CMS_ForeColorDisabled;
                }
                else if (cellValue == "Cancel")
                {
                    newCellStyle.ForeColor = Theming.ThemeColors.DGV_CancelButtonColour;
                    newCellStyle.SelectionForeColor = Theming.ThemeColors.DGV_CancelButtonColour;
                }

                return newCellStyle;
            }
            catch (Exception ex)
            {
                WinFormsServiceProvider.Logger?.Error(ex);
                return cellStyle;
            }
        }
        #endregion Convert Values

        #region EditPriceCell And EditQuantityCell

        /// <summary>
        /// Colours the pencil affix grey while the order is waiting for the exchange and in the
        /// edit icon colour otherwise, keeping the cell's font. A row that is not a
        /// DisplayRow&lt;DisplayOrder&gt; keeps the cell's own fore colour.
        /// </summary>
        private Theming.ThemeDGV.FontColour GetEditSuffixFontColour(object rowValue, object cellValue, DataGridViewCell? cell, DataGridViewCellStyle cellStyle)
        {
            try
            {
                var themeFontColour = new Theming.ThemeDGV.FontColour()
                {
                    Font = cellStyle.Font,
                    Colour = cellStyle.ForeColor
                };

                if (rowValue == null || !(rowValue is DisplayRow<DisplayOrder> displayRow))
                {
                    return themeFontColour;
                }

                var editFontIconFont = new Font("Segoe UI Symbol", 10);

                if (displayRow.Row.WaitingForExchange)
                    themeFontColour.Colour = Theming.ThemeColors.DisabledGray;
                else
                    themeFontColour.Colour = Theming.ThemeColors.DGV_EditValueTextIconColor;

                return themeFontColour;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The pencil shows only for an order that is incomplete, on an exchange the user may
        /// trade, not waiting for the exchange, not an execution algo order, and of a type that
        /// IsSupportedOrderType accepts; the first check that fails hides it.
        /// </summary>
        private bool ShowEditColumnPrefix(object dataRow, DataGridViewCell cell)
        {
            if (!(dataRow is DisplayRow<DisplayOrder> displayRow))
                return false;

            if (displayRow.Row.IsCompleted)
                return false;

            if (!WinFormsServiceProvider.CredentialsManager.UserCanTradeOnExchange(displayRow.Row.ExchangeName))
                return false;

            if (displayRow.Row.WaitingForExchange)
                return false;

            // A null ExecutionAlgoOrder counts as not an algo order, so the pencil can still show.
            if (displayRow.Row.ExecutionAlgoOrder.HasValue && displayRow.Row.ExecutionAlgoOrder == true)
                return false;

            if (!displayRow.Row.OrderType.IsSupportedOrderType())
                return false;

            return true;
        }
        /// <summary>
        /// Colours by the sign of QuantityExchange: negative gets the negative colour, positive the
        /// positive colour, and zero returns the original style. For example, -0.5 shows in the
        /// negative colour. The side, quantity and Filled % columns all use it.
        /// </summary>
        private System.Windows.Forms.DataGridViewCellStyle LongShortGreenRed(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
        {
            try
            {
                if (rowValue == null || !(rowValue is DisplayOrder order))
                    return cellStyle;

                DataGridViewCellStyle newCellStyle = new DataGridViewCellStyle(cellStyle);

                if (order.QuantityExchange < 0)
                {
                    newCellStyle.ForeColor = Theming.ThemeColors.DGV_ForeColorQuantityNegative;
                    newCellStyle.SelectionForeColor = Theming.ThemeColors.DGV_ForeColorQuantityNegative;
                }
                else if (order.QuantityExchange > 0)
                {
                    newCellStyle.ForeColor = Theming.ThemeColors.DGV_ForeColorQuantityPositive;
                    newCellStyle.SelectionForeColor = Theming.ThemeColors.DGV_ForeColorQuantityPositive;
                }
                else
                {
                    return cellStyle;
                }

                return newCellStyle;
            }
            catch (Exception ex)
            {
                WinFormsServiceProvider.Logger?.Error(ex);
                return cellStyle;
            }
        }      

        /// <summary>
        /// Starts a quantity edit, refused while another edit is open or the order is waiting for
        /// the exchange. It records the cell under the shared lock, turns the cell's grid position
        /// into this control's coordinates and opens the editor just below the cell. If
        /// EditQuantity did not show the editor, for example because the instrument was not found,
        /// IsEditing is reset so a later click can start again.
        /// </summary>
        private async void QtyExchangeColumn_PrefixCellMouseClickEvent(object? sender, CellAffixClickEventArgs e)
        {
            try
            {
                if (_editCellData.IsEditing)
                    return;

                if (!(e.DataBoundRowItem is DisplayRow<DisplayOrder> displayRow))
                    return;

                if (displayRow.Row.WaitingForExchange)
                    return;

                lock (_editCellDataLockObject)
                {
                    // The cell's current SelectionBackColor is saved so the hide handler can
                    // restore it after the edit colour has been applied.
                    _editCellData = new EditCellData()
                    {
                        Col = e.ColumnIndex,
                        Row = e.RowIndex,
                        OriginalBackColour = _dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.SelectionBackColor,
                        IsEditing = true
                    };
                }

                var dgvCellRectangle = _dgv.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
                // Converted from grid to screen and back to this control because the editor
                // belongs to this control, not the grid. Adding the height puts it under the cell;
                // for example, a cell at grid (200, 40), 22 high, in a grid placed at (0, 30),
                // gives (200, 92).
                Point UpdatedLocation = _dgv.PointToScreen(new Point(dgvCellRectangle.X, dgvCellRectangle.Y));
                Point ParentLocation = this.PointToClient(UpdatedLocation);
                await EditQuantity(displayRow.Row, new Point(ParentLocation.X, ParentLocation.Y + dgvCellRectangle.Height), dgvCellRectangle.Size);
                // The editor is still visible here while the user types, so IsEditing stays true
                // and the hide handler resets it later.
                if (!_editQuantityNumericValueControl.Visible)
                    _editCellData.IsEditing = false;
            }
            catch (Exception error)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(error);
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Same flow as the quantity pencil, but it opens the price editor through EditPrice and
        /// saves the price cell's colour.
        /// </summary>
        private async void PriceColumn_PrefixCellMouseClickEvent(object? sender, CellAffixClickEventArgs e)
        {
            try
            {
                if (_editCellData.IsEditing)
                    return;

                if (!(e.DataBoundRowItem is DisplayRow<DisplayOrder> displayRow))
                    return;

                if (displayRow.Row.WaitingForExchange)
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

                var dgvCellRectangle = _dgv.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
                Point UpdatedLocation = _dgv.PointToScreen(new Point(dgvCellRectangle.X, dgvCellRectangle.Y));
                Point ParentLocation = this.PointToClient(UpdatedLocation);

                // EditPrice also subscribes to BBO; the subscription is dropped only when the
                // price editor hides.
                await EditPrice(displayRow.Row, new Point(ParentLocation.X, ParentLocation.Y + dgvCellRectangle.Height), dgvCellRectangle.Size);
                if (!_editPriceNumericValueControl.Visible)
                    _editCellData.IsEditing = false;
            }
            catch (Exception error)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(error);
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Stores the order, fetches the IBob for its exchange and site, and shows the editor only
        /// if the instrument is found by SymbolSW. The editor is shifted by its 1-pixel padding so
        /// its content lines up with the cell, and widened by the same amount. It steps by
        /// QuantityStepSize and starts at QuantityExchange, which can be negative; a null step size
        /// throws InvalidOperationException, which is logged.
        /// </summary>
        private async Task EditQuantity(DisplayOrder order, Point location, Size size)
        {
            try
            {
                this._orderBeingEdited = order;
                _editOrderBobInstance = await WinFormsServiceProvider.SubWay.GetBob(order.ExchangeName, order.ExchangeSite, true);
                if (_editOrderBobInstance.TryGetSWInstrument(order.SymbolSW, out var instrument))
                {
                    _editQuantityNumericValueControl.Padding = new Padding(1);
                    _editQuantityNumericValueControl.Location = new Point(location.X - _editQuantityNumericValueControl.Padding.Left, location.Y - _editQuantityNumericValueControl.Padding.Top);
                    _editQuantityNumericValueControl.Width = size.Width + _editQuantityNumericValueControl.Padding.Left;
                    _editQuantityNumericValueControl.ClearCurrenyList();
                    _editQuantityNumericValueControl.IncrementSize = instrument.QuantityStepSize.Value;
                    _editQuantityNumericValueControl.Value = order.QuantityExchange;
                    _editQuantityNumericValueControl.BringToFront();
                    // Making the editor visible fires its VisibleChanged handler, which paints the
                    // cell with the edit colour and disables the grid.
                    _editQuantityNumericValueControl.Visible = true;
                    _editQuantityNumericValueControl.Focus();
                }
            }
            catch (Exception error)
            {
                await WinFormsServiceProvider.Logger.Error(error);
            }
        }
        private async Task EditPrice(DisplayOrder order, Point location, Size size)
        {
            try
            {
                // Best bid and offer are zeroed first so the editor does not show an earlier
                // instrument's prices before the first BBO update arrives.
                this._editPriceNumericValueControl.BestBid = 0.0M;
                this._editPriceNumericValueControl.BestOffer = 0.0M;
                this._orderBeingEdited = order;
                _editOrderBobInstance = await WinFormsServiceProvider.SubWay.GetBob(order.ExchangeName, order.ExchangeSite, true);
                if (_editOrderBobInstance.TryGetSWInstrument(order.SymbolSW, out var instrument))
                {
                    _editPriceNumericValueControl.Padding = new Padding(1);
                    _editPriceNumericValueControl.Location = new Point(location.X - _editPriceNumericValueControl.Padding.Left, location.Y - _editPriceNumericValueControl.Padding.Top);
                    _editPriceNumericValueControl.Width = size.Width + _editPriceNumericValueControl.Padding.Left;
                    _editPriceNumericValueControl.ClearCurrenyList();
                    _editPriceNumericValueControl.IncrementSize = instrument.PriceStepSize.Value;
                    // A null Price or PriceStepSize throws InvalidOperationException before the
                    // editor is shown; the catch logs it and no BBO subscription is made.
                    _editPriceNumericValueControl.Value = order.Price.Value;
                    _editPriceNumericValueControl.Visible = true;
                    _editPriceNumericValueControl.BringToFront();
                    _editPriceNumericValueControl.Focus();

                    // While the price editor is open, CallBack_BBO copies each BBO update for the
                    // symbol into the editor; the hide handler unsubscribes using the same IBob
                    // and symbol.
                    await _editOrderBobInstance.SubscribeToSWBBO(SWSubscribeType.Subscribe, this._orderBeingEdited.SymbolSW, CallBack_BBO);
                }
            }
            catch (Exception error)
            {
                await WinFormsServiceProvider.Logger.Error(error);
            }
        }
        #endregion EditPriceCell And EditQuantityCell

        #region event handlers

        /// <summary>
        /// Both the start and the end of a price edit come through here under the shared lock. On
        /// hide it restores the cell colour when the row still exists, drops the BBO subscription,
        /// clears the edit state and re-enables the grid. On show it paints the recorded cell with
        /// the edit colour and disables the grid so no other cell can be clicked meanwhile.
        /// </summary>
        private async void _editPriceNumericValueControl_VisibleChanged(object? sender, EventArgs e)
        {
            try
            {
                lock (_editCellDataLockObject)
                {
                    // Editing Ended
                    if (!_editPriceNumericValueControl.Visible) 
                    {
                        // Reset col coulour
                        if (_dgv.Rows.Count > _editCellData.Row)
                            _dgv.Rows[_editCellData.Row].Cells[_editCellData.Col].Style.SelectionBackColor = _editCellData.OriginalBackColour;

                        // The null-conditional call skips the unsubscribe, and the evaluation of
                        // its arguments, when no IBob was stored.
                        _editOrderBobInstance?.SubscribeToSWBBO(SWSubscribeType.UnSubscribe, _orderBeingEdited.SymbolSW, CallBack_BBO);
                        _orderBeingEdited = null;
                        _editOrderBobInstance = null;
                        _editCellData.IsEditing = false;
                        _dgv.Enabled = true;
                    }
                    // Starting To Edit
                    else 
                    {
                        // Uses the cell recorded by the click handler, which runs before EditPrice
                        // makes the editor visible.
                        _dgv.Rows[_editCellData.Row].Cells[_editCellData.Col].Style.SelectionBackColor = Theming.ThemeColors.DGV_CellEditBackColor;
                        _dgv.Enabled = false;
                    }
                }
            }
            catch (Exception error)
            {

                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(error);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Mirrors the price handler, but there is no BBO subscription to drop because EditQuantity
        /// never makes one.
        /// </summary>
        private async void _editQuantityNumericValueControl_VisibleChanged(object? sender, EventArgs e)
        {
            try
            {
                lock (_editCellDataLockObject)
                {
                    // Editing Ended
                    if (!_editQuantityNumericValueControl.Visible)
                    {
                        // Reset Col Colour
                        if (_dgv.Rows.Count > _editCellData.Row)
                            _dgv.Rows[_editCellData.Row].Cells[_editCellData.Col].Style.SelectionBackColor = _editCellData.OriginalBackColour;

                        _orderBeingEdited = null;
                        _editOrderBobInstance = null;
                        _editCellData.IsEditing = false;
                        _dgv.Enabled = true;
                    }
                    // Starting To Edit
                    else
                    {
                        _dgv.Rows[_editCellData.Row].Cells[_editCellData.Col].Style.SelectionBackColor = Theming.ThemeColors.DGV_CellEditBackColor;
                        _dgv.Enabled = false;
                    }
                }
            }
            catch (Exception error)
            {

                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(error);
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// The entered value is made positive and negated for sells, so it carries the same sign as
        /// QuantityExchange and can be compared with it in RunAmendOrderProcess. For example,
        /// entering 2 or -2 on a sell order gives -2.
        /// </summary>
        private async Task _editQuantityNumericValueControl_NewValueAccepted(object source, NumericValueEventArgs e)
        {
            try
            {
                decimal newQuantity = Math.Abs(e.GetValue());
                if (_orderBeingEdited.BuySell == BuySell.Sell)
                    newQuantity *= -1;

                var amendOrder = new SWAmendOrder()
                {
                    Quantity = newQuantity,
                    OrderId = _orderBeingEdited.Id
                };
                // The amend carries the order's creation source through, as cancels do in
                // CancelOrders.
                amendOrder.AddOrderCreationSource(_orderBeingEdited.OrderCreationSource);
                await this.RunAmendOrderProcess(amendOrder);
            }
            catch (Exception error)
            {
                await WinFormsServiceProvider.Logger.Error_UI(error);
            }
        }

        
        /// <summary>
        /// Only Price and OrderId are set here; Quantity is left as SWAmendOrder's default.
        /// </summary>
        private async Task _editPriceNumericValueControl_NewValueAccepted(object source, NumericValueEventArgs e)
        {
            try
            {
                var amendOrder = new SWAmendOrder()
                {
                    Price = e.GetValue(),
                    OrderId = _orderBeingEdited.Id
                };
                amendOrder.AddOrderCreationSource(_orderBeingEdited.OrderCreationSource);
                await this.RunAmendOrderProcess(amendOrder);
            }
            catch (Exception error)
            {
                await WinFormsServiceProvider.Logger.Error_UI(error);
            }
        }

        /// <summary>
        /// Drops fields that equal the current values, warns and stops when nothing is left, finds
        /// the account by ApiKeyUniqueId, optionally asks for confirmation, then sends AmendOrder
        /// while the order is flagged as waiting for the exchange. The outcome is shown as a toast.
        /// The finally hides both editors on every path, including the early returns, which ends
        /// the edit.
        /// </summary>
        private async Task RunAmendOrderProcess(SWAmendOrder swAmendOrder)
        {
            // The catch uses this local copy.
            var order = this._orderBeingEdited;
            try 
            {
                // remove the amending if the value is already what it is
                if (swAmendOrder.Price == _orderBeingEdited.Price)
                    swAmendOrder.Price = null;
                // For example, keeping the quantity at -2 on an order of -2 nulls the field here;
                // with no price change, the nothing-to-amend box follows.
                if (swAmendOrder.Quantity == _orderBeingEdited.QuantityExchange)
                    swAmendOrder.Quantity = null;

                if (swAmendOrder.Price == null && swAmendOrder.Quantity == null)
                {
                    swMessageBox.Show("Nothing to amend on this order", "Amend order error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (!WinFormsServiceProvider.SubWay.TryGetSWExchange(_orderBeingEdited.ApiKeyUniqueId, out var swExchange))
                    throw new Exception("Could not find account. Reload exchange and try again.");

                if (swExchange == null)
                    throw new Exception("Could not find SWExchange. Reload exchange and try again.");

                // Confirmation is asked only when the user setting is on and the instrument is
                // found on the stored IBob; if the instrument is not found, the amend is sent
                // without asking.
                if (UserSettings.Instance.ShowConfirmationAmendOrder && _editOrderBobInstance.TryGetSWInstrument(_orderBeingEdited.SymbolSW, out var instrument))
                {
                    string message = "";
                    // When the instrument cannot amend natively, the dialog warns that the order
                    // will be cancelled and replaced instead.
                    if (!instrument.CanDoNativeAmendOrder)
                        message += $"Please note, {instrument.ExchangeName} does not support amending orders. Therefore your order will be cancelled and replaced";
                   
                    using (var frmSWTradeConfirmation = new frmSWTradeConfirmation(TradeConfirmationKind.Amend, order.ExchangeName, order.AccountName, swAmendOrder, DOM_Orders.Instance.GetDisplayList(), message))
                    {
                        if (frmSWTradeConfirmation.ShowDialog() != DialogResult.OK)
                            return;
                    }
                }
               
                // While this is true, the pencil is greyed and hidden, new edits and cancel clicks
                // are refused, and the cancel cell reads Waiting...; it is reset after the call
                // returns, or in the catch if the call throws.
                order.WaitingForExchange = true;
                SWTradeFeedback tradeFeedback = await swExchange.AmendOrder(swAmendOrder);
                order.WaitingForExchange = false;

                string displayMessage = "";
                ToastType toastType = ToastType.Error;
                // Any TradeState other than Successful shows the feedback's ErrorMessage as an
                // error toast.
                if (tradeFeedback.TradeState == TradeState.Successful)
                {
                    displayMessage = "Order edited successfully";
                    toastType = ToastType.Success;
                }
                else
                {
                    displayMessage = tradeFeedback.ErrorMessage;
                }
                ToastManager.Instance.ShowToast(displayMessage, toastType);
            }
            catch (Exception error)
            {
                // The toast and the log are wrapped separately so a failure in one still lets the
                // other run; console output is the last fallback.
                if (order != null)
                    order.WaitingForExchange = false;
                try
                {
                    ToastManager.Instance.ShowToast(error.Message, ToastType.Error);
                }
                catch (Exception ex) { Console.WriteLine(ex.ToString()); }
                try
                {
                    await WinFormsServiceProvider.Logger.Error(error);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
            finally
            {
                try
                {
                    // Setting Visible to false raises VisibleChanged only on the editor that was
                    // showing, so only that editor's hide handler runs.
                    _editPriceNumericValueControl.Visible = false;
                    _editQuantityNumericValueControl.Visible = false;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Cannot close NumericValueControl!");
                    Console.WriteLine(ex.ToString());
                }
            }
        }
        #endregion event handlers

        /// <summary>
        /// Called with each BBO update while a price edit is open; it stores the bid and offer on
        /// the price editor and completes synchronously.
        /// </summary>
        private async Task CallBack_BBO(BBODTO bbo)
        {
            this._editPriceNumericValueControl.BestBid = bbo.Bid;
            this._editPriceNumericValueControl.BestOffer = bbo.Offer;
        }

        #region Cancel/Amend Order Methods
        /// <summary>
        /// Builds the order list for a cancel type and hands it, with a message and details, to the
        /// private overload. Selected expands groups and skips duplicates, while All, Buys and
        /// Sells draw from the grid's FilteredDataList. Only IsActive orders are kept, and the
        /// details end with their count; for example, a selected group of 4 with 1 inactive gives
        /// the group line followed by 3 orders will be cancelled.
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
                        // With nothing selected there is nothing to cancel, and no dialog is
                        // shown.
                        if (_dgv.SelectedRows.Count == 0)
                            return;

                        message = "Cancel Selected Order(s)";
                        foreach (DataGridViewRow row in _dgv.SelectedRows)
                        {
                            if (!(row.Tag is DisplayRow<DisplayOrder> displayRow))
                                continue;

                            if (displayRow.IsGroup)
                            {
                                var orderIdsInGroup = displayRow.FlattenCollection(displayRow.Groups, true);
                                message = "Cancel Selected Orders";
                                details = $"You have a group selected\n";
                                // Orders already gathered are not added again, so an order
                                // selected on its own and also inside a selected group is
                                // cancelled once.
                                orders.AddRange(orderIdsInGroup.Where(x => !orders.Contains(x)));
                            }
                            else
                            {
                                if (!orders.Contains(displayRow.Row))
                                    orders.Add(displayRow.Row);
                            }
                        }

                        break;
                    case CancelType.All:
                        // All takes the grid's filtered list itself; the Where and ToList below
                        // create a new list before anything else happens to it.
                        orders = _dgv.FilteredDataList;
                        message = "Cancel All Orders";
                        break;
                    case CancelType.Buys:
                        // Buys and Sells match on BuySell, not on OrderSide.
                        orders.AddRange(_dgv.FilteredDataList.Where(x => x.BuySell == BuySell.Buy));
                        message = "Cancel All Buy Orders";
                        break;
                    case CancelType.Sells:
                        orders.AddRange(_dgv.FilteredDataList.Where(x => x.BuySell == BuySell.Sell));
                        message = "Cancel All Sell Orders";
                        break;
                }

                // Only active orders go forward, and the count in the details text is taken after
                // this step.
                orders = orders.Where(x => x.IsActive).ToList();
                details += $"{orders.Count} orders will be cancelled";

                await CancelOrders(orders, message, details);
            }
            catch (Exception error)
            {
                await WinFormsServiceProvider.Logger.Error(error);
            }
        }
        /// <summary>
        /// Cancels through SWFunnel directly, without the filter warning or confirmation dialog
        /// that CancelOrders uses, then reprocesses the grid.
        /// </summary>
        internal async Task CancelAllOrders()
        {
            await WinFormsServiceProvider.SWFunnel.CancelAllOrders();
            await _dgv.ProcessUpdate();
        }
        /// <summary>
        /// Sets IsCleared on completed orders only: Selected among the selected rows, All among
        /// FilteredDataList. Unknown types throw and are logged.
        /// </summary>
        internal async Task ClearCompletedOrders(ClearCompletedOrderType clearCompletedOrderType)
        {
            try
            {
                List<DisplayOrder> ordersToClear;
                switch (clearCompletedOrderType)
                {
                    case ClearCompletedOrderType.Selected:

                        ordersToClear = new List<DisplayOrder>();
                        foreach (DataGridViewRow row in _dgv.SelectedRows)
                        {
                            if (row.Tag is DisplayRow<DisplayOrder> displayRow)
                                ordersToClear.Add(displayRow.Row);
                        }

                        // Only completed orders among the selection are marked; the rest of the
                        // selection is left untouched.
                        ordersToClear = ordersToClear.Where(x => x.IsCompleted).ToList();
                        ordersToClear.ForEach(x => x.IsCleared = true);
                        break;
                    case ClearCompletedOrderType.All:
                        // Orders in the filtered list are changed in place, so rows hidden by a
                        // filter are not cleared.
                        foreach (var item in _dgv.FilteredDataList.Where(x => x.IsCompleted))
                        {
                            item.IsCleared = true;
                        }
                        break;
                    default:
                        throw new Exception($"Unknow state {clearCompletedOrderType}");
                }

                // The grid is reprocessed after the flags are set, even when no order changed.
                await _dgv.ProcessUpdate(true, true);
            }
            catch (Exception error)
            {
                await WinFormsServiceProvider.Logger.Error(error);
            }
        }
        /// <summary>
        /// Final step for every cancel path. Drops completed and waiting orders, warns that orders
        /// hidden by a user filter stay untouched, optionally confirms, then sends one
        /// SWCancelOrder per order in a single SWFunnel call and reprocesses the grid. The finally
        /// resets WaitingForExchange on every order that passed the first filter, whether the
        /// cancel ran, was declined or failed.
        /// </summary>
        private async Task CancelOrders(List<DisplayOrder> orders, string message, string details)
        {
            try
            {
                // remove any completed orders. They are complete. No amount of amending will make them work again.
                orders = orders.Where(x => !x.IsCompleted && !x.WaitingForExchange).ToList();

                if (orders.Count == 0)
                    return;
                
                if (orders.Count >= 1)
                {
                    // Only filters with HiddenFilter false are counted, so OrderSourceFilter never
                    // triggers this warning; choosing Cancel in the box stops the whole operation.
                    if (_dgv.Filters.Where(x => x.HiddenFilter == false).Count() > 0 &&
                        swMessageBox.Show("Filtered orders will not be cancelled", "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                        return;
                }

                ExchangeName exchangeName = ExchangeName.None;
                string accountName = "";
                // Exchange and account are named only for a single order. For two or more, the
                // dialog gets ExchangeName.None and an empty account, since the orders may
                // span accounts.
                if (orders.Count == 1)
                {
                    exchangeName = orders.First().ExchangeName;
                    accountName = orders.First().AccountName;
                }

                bool proceedWithCancel = true;
                // When confirmation is off, the cancels go out straight away.
                if (UserSettings.Instance.ShowConfirmationCancelOrder)
                {
                    using (var frmSWTradeConfirmation = new frmSWTradeConfirmation(TradeConfirmationKind.Cancel, exchangeName, accountName, orders, message, details))
                        if (frmSWTradeConfirmation.ShowDialog() != DialogResult.OK)
                            proceedWithCancel = false;
                }

                if (!proceedWithCancel)
                    return;

                // Each cancel carries its own order's account key and creation source, so a single
                // batch can span several accounts.
                var cancels = new List<SWCancelOrder>();
                foreach (var order in orders)
                {
                   var cancelOrder =  new SWCancelOrder()
                    {
                        ApiKeyUniqueId = order.ApiKeyUniqueId,
                        OrderId = order.Id,
                    };
                    cancelOrder.AddOrderCreationSource(order.OrderCreationSource);
                    cancels.Add(cancelOrder);
                }
                    
                await WinFormsServiceProvider.SWFunnel.CancelOrders(cancels);
                await _dgv.ProcessUpdate();
            }
            catch (Exception error)
            {
                await WinFormsServiceProvider.Logger.Error(error);
            }
            finally
            {
                try
                {
                    // Runs after the catch as well, so an exception from SWFunnel still resets
                    // every order's waiting flag.
                    orders.ForEach(x => x.WaitingForExchange = false);
                }
                catch (Exception ex)
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }               
            }
        }

        #endregion Cancel/Amend Order Methods

        #region Acknowledging
        /// <summary>
        /// Marks completed orders that are not yet acknowledged, either among the selected rows or
        /// across FilteredDataList, then reprocesses the grid. Acknowledged orders no longer get
        /// the Cancel menu item. An unknown type throws and is logged.
        /// </summary>
        internal async Task AcknowledgedCompletedOrders(ClearCompletedOrderType clearCompletedOrderType)
        {
            try
            {
                List<DisplayOrder> ordersToAcknowledged;
                switch (clearCompletedOrderType)
                {
                    case ClearCompletedOrderType.Selected:

                        ordersToAcknowledged = new List<DisplayOrder>();
                        foreach (DataGridViewRow row in _dgv.SelectedRows)
                        {
                            // Rows without a DisplayRow<DisplayOrder> tag are skipped, and only
                            // completed, unacknowledged orders are collected.
                            if (row.Tag is DisplayRow<DisplayOrder> displayRow)
                                if (displayRow.Row.IsCompleted && !displayRow.Row.Acknowledged)
                                    ordersToAcknowledged.Add(displayRow.Row);
                        }

                        ordersToAcknowledged = ordersToAcknowledged.Where(x => x.IsCompleted).ToList();
                        ordersToAcknowledged.ForEach(x => x.Acknowledged = true);
                        break;
                    case ClearCompletedOrderType.All:
                        foreach (var item in _dgv.FilteredDataList.Where(x => x.IsCompleted && !x.Acknowledged))
                        {
                            item.Acknowledged = true;
                        }
                        break;
                    default:
                        throw new Exception($"Unknow state {clearCompletedOrderType}");
                }

                await _dgv.ProcessUpdate(true, true);
            }
            catch (Exception error)
            {
                await WinFormsServiceProvider.Logger.Error(error);
            }
        }

        /// <summary>
        /// Sets Acknowledged on every order given, with no IsCompleted check; the group Clear path
        /// calls it only after the cell text has shown Clear, meaning none of the group's orders
        /// were incomplete. A null list throws, and the exception is logged.
        /// </summary>
        internal async Task AcknowledgedCompletedOrders(List<DisplayOrder> orders)
        {
            try
            {
                orders.ForEach(x => x.Acknowledged = true);

                await _dgv.ProcessUpdate(true, true);
            }
            catch (Exception error)
            {
                await WinFormsServiceProvider.Logger.Error(error);
            }
        }
        #endregion Acknowledging

        /// <summary>
        /// After disposing components, passes the buffer's Id to
        /// DOM_Orders.Instance.UnSubscribeToAutomationReadyStateChanged and disposes the buffer
        /// through the BufferManager. These two calls run whether disposing is true or false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            DOM_Orders.Instance.UnSubscribeToAutomationReadyStateChanged(_ordersBuffer.Id);
            WinFormsServiceProvider.BufferManager.DisposeOfBuffer(_ordersBuffer);

            base.Dispose(disposing);
        }

        /// <summary>
        /// On becoming visible, enqueues an empty item so action reloads the grid. Becoming hidden
        /// enqueues nothing; action sees the hidden state on the next update that arrives.
        /// </summary>
        private async void swOrdersTable_VisibleChanged(object? sender, EventArgs e)
        {
            try
            {
                if (Visible)
                    await _ordersBuffer.Enqueue(EmptyBufferType.Empty);
            }
            catch (Exception error)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(error);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
