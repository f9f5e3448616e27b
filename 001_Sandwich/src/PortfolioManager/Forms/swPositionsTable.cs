/*
 * Keeps a grid of the current positions in step with the DOM_Positions store and offers the
 * actions that act on them through the grid's context menu. DOM_Positions pushes display-list
 * updates into _positionsBuffer, which is subscribed on Load. The buffer runs action, and action
 * reloads the grid from DOM_Positions.GetDisplayList while the control is visible. The
 * context-menu handlers resolve the one selected row to a position and its loaded exchange through
 * TryGetPositionAndAccountForTrading before opening tickets, margin or PnL dialogs.
 * _selectedPercentage is shared by both close menus, so picking a percentage in one updates the
 * label on both.
 */
using Sandwich.Forms.ToastNotifications;
using System.ComponentModel;
using MITEVEX.Engine.UserInterface;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Models.UIModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.Utilities.PositionUtilities;
using MITEVEX.WebService.Models;
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.Theming;
using Sandwich.PortfolioManager.Forms.Automation;
using Sandwich.PortfolioManager.Forms.HelperForms;
using MITEVEX.Models.EngineModels;
namespace Sandwich.PortfolioManager.Forms
{
    public partial class swPositionsTable : UserControl, IswTable
    {
        public event EventHandler<TradeSymbolEventArgs> TradeSymbolRequested;

        /// <summary>
        /// Grid of DisplayPosition rows; each row's Tag holds a DisplayRow&lt;DisplayPosition&gt;,
        /// which may be a single position or a group.
        /// </summary>
        private swDataGridView<DisplayPosition> _dgv;
        private ILogger _logger;
        /// <summary>
        /// Update buffer whose callback is action; DOM_Positions signals it on list changes, and
        /// the designer Dispose unsubscribes and disposes it.
        /// </summary>
        private SWSingleActionBuffer<EmptyBufferType> _positionsBuffer;
        private swToolStripMenuItem _closePositionMenuItem;
        private swToolStripMenuItem _closePositionWithAutomationMenuItem;
        /// <summary>
        /// Set by the first hidden refresh; while it stays true, later hidden refreshes return at
        /// once. A visible refresh resets it.
        /// </summary>
        private bool _dataCleared = false;
        /// <summary>
        /// Counts ObjectDisposedExceptions caught in action; only every fifth one triggers a
        /// warning.
        /// </summary>
        private int _objectDisposedExceptionCounter = 0;
        /// <summary>
        /// Fraction of a position offered for closing, set by the percentage radio buttons; the
        /// default 1 shows as 100% in the menu text.
        /// </summary>
        private decimal _selectedPercentage = 1;

        public swPositionsTable()
        {
            // The grid and the buffer must exist before InitializeComponent, which sets _dgv's
            // cell styles and assigns this.Name. That assignment runs the Name setter below, which
            // writes to both _dgv and _positionsBuffer.
            _dgv = new swDataGridView<DisplayPosition>(this);
            _positionsBuffer = ServiceProviders.WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<EmptyBufferType>(action, 200, $"SWPositionDTOsTableBuffer");

            InitializeComponent();
            _logger = Sandwich.ServiceProviders.WinFormsServiceProvider.Logger;
            SetupDisplayColumns();

            _dgv.CellFormatting += _dgv_CellFormatting;
            _dgv.CellMouseDoubleClick += _dgv_CellMouseDoubleClick;
            SetupPositionsToolStripMenuItems();
            Sandwich.Forms.UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;
        }

        /// <summary>
        /// Rebuilds the close options of both close menu items when user settings change. The Show
        /// Order Ticket entry is added only to the plain close item, as in
        /// SetupPositionsToolStripMenuItems.
        /// </summary>
        private async void Instance_OnSettingsChanged(object sender, EventArgs e)
        {
            try
            {
                // Settings can change on another thread, so the rebuild is marshalled onto the UI
                // thread with a blocking Invoke before any menu item is touched.
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() =>
                    {
                        UpdateCloseOptions(_closePositionMenuItem, miCloseAt_Click, true);
                        UpdateCloseOptions(_closePositionWithAutomationMenuItem, miCloseWithAutomation_Click, false);
                    }));
                    return;
                }

                UpdateCloseOptions(_closePositionMenuItem, miCloseAt_Click, true);
                UpdateCloseOptions(_closePositionWithAutomationMenuItem, miCloseWithAutomation_Click, false);
            }
            catch (Exception ex)
            {
                try
                {
                    // Logging is wrapped in its own try so that a logger failure cannot escape an
                    // async void handler.
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(Instance_OnSettingsChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Buffer callback: it reads the whole display list from DOM_Positions and hands it to the
        /// grid, rather than applying a delta.
        /// </summary>
        async Task action(EmptyBufferType empty)
        {
            try
            {
                // Neither hidden branch refreshes the grid; they differ only in whether
                // _dataCleared is flipped first.
                if (!Visible && _dataCleared)
                    return;

                if (!Visible && !_dataCleared)
                {
                    _dataCleared = true;
                }
                else
                {
                    _dataCleared = false;

                    await _dgv.UpdateUnderlyingDataList(DOM_Positions.Instance.GetDisplayList());
                }
            }
            catch (ObjectDisposedException)
            {
                ++_objectDisposedExceptionCounter;
                // With the count going 1, 2, 3…, the warning is attempted at 5, 10, 15 and so on.
                if (_objectDisposedExceptionCounter % 5 == 0)
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.LogWarningMessageOnce($"{Name} has encountered {_objectDisposedExceptionCounter} ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
                }
            }
            catch (Exception ex)
            {
                // Any other failure is reported to the user as app feedback at Error level, rather
                // than written only to the log.
                await ServiceProviders.WinFormsServiceProvider.SWFunnel.AppFeedback(ex.Message, MITEVEX.Models.Logging.LoggerLevel.Error);
            }
        }
        public BindingList<DisplayColumn> DisplayColumns => _dgv.DisplayColumns;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Control Table => this;
        public IswDataGridView DataGrid => _dgv;

        /// <summary>
        /// Hides Control.Name. Setting "Main" names the control "Main", the grid
        /// "Main_UnderlyingGrid" and the buffer "swTable_Main_Positions". Reading back returns the
        /// grid's name, so it gives "Main_UnderlyingGrid".
        /// </summary>
        public new string Name
        {
            get { return _dgv.Name; }
            set
            {
                base.Name = value;
                _dgv.Name = value + "_UnderlyingGrid";
                _positionsBuffer.Name = $"swTable_{value}_Positions";
            }
        }

        /// <summary>
        /// Expands the selected rows into distinct positions. A group row contributes every
        /// position in its flattened subgroups. Selecting a group holding A and B together with the
        /// leaf row A yields [A, B], because both paths skip positions already collected.
        /// </summary>
        public List<DisplayPosition> SelectedPositions
        {
            get
            {
                List<DisplayPosition> positions = new List<DisplayPosition>();
                if (_dgv.SelectedRows.Count == 0)
                {
                    return positions;
                }

                // SelectedRows is iterated untyped, so each entry is pattern-matched before its
                // Tag is read; rows without a DisplayRow tag are skipped.
                foreach (var selectedRow in _dgv.SelectedRows)
                {
                    if (selectedRow is DataGridViewRow row)
                    {
                        if (row.Tag is DisplayRow<DisplayPosition> displayRow)
                        {
                            if (displayRow.IsGroup)
                            {
                                var flattenedRows = displayRow.FlattenCollection(displayRow.Groups, true);
                                positions.AddRange(flattenedRows.Where(x => !positions.Contains(x)));
                            }
                            else if (!positions.Contains(displayRow.Row))
                            {
                                positions.Add(displayRow.Row);
                            }
                        }
                    }
                }

                return positions;
            }
        }

        #region Event Handlers
        /// <summary>
        /// Subscription happens on Load rather than in the constructor, so updates start only once
        /// the control is loaded.
        /// </summary>
        private async void swPositionsTable_Load(object sender, EventArgs e)
        {
            try
            {
                DOM_Positions.Instance.SubscribeToDisplayListUpdated(_positionsBuffer);
            }
            catch (Exception ex)
            {
                try { await _logger.Error(ex, nameof(swPositionsTable_Load)); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Greys out positions that are being traded, in both normal and selected states.
        /// </summary>
        private async void _dgv_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // RowIndex -1 is the column header row; rows without a Tag have no position to
                // check.
                if (e.RowIndex == -1)
                {
                    return;
                }

                if (_dgv.Rows[e.RowIndex].Tag == null)
                {
                    return;
                }

                // A Tag of any other type makes this cast throw; the exception is caught and
                // logged below.
                var displayRow = (DisplayRow<DisplayPosition>)_dgv.Rows[e.RowIndex].Tag;
                if (displayRow.Row.IsBeingTraded)
                {
                    e.CellStyle.ForeColor = ThemeColors.DisabledGray;
                    e.CellStyle.SelectionForeColor = ThemeColors.DisabledGray;
                }
            }
            catch (Exception ex)
            {
                try { await _logger.Error(ex, nameof(_dgv_CellFormatting)); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Opens the DMA trade ticket for a single non-group position. It acts on the selected row,
        /// not on e.RowIndex, and only when exactly one row is selected.
        /// </summary>
        private async void _dgv_CellMouseDoubleClick(object? sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1)
                {
                    return;
                }

                if (_dgv.SelectedRows.Count != 1)
                {
                    return;
                }

                var summarisedRow = (DisplayRow<DisplayPosition>)_dgv.SelectedRows[0].Tag;
                if (summarisedRow.IsGroup)
                {
                    return;
                }

                // This shows a toast and logs the reason on failure, for example a spot instrument
                // or an account that is not yet loaded, so the handler just returns.
                var validTradeResult = await TryGetPositionAndAccountForTrading();
                if (!validTradeResult.populated)
                {
                    return;
                }

                await frmSandwich.RunningInstance.ShowTradeDMA(validTradeResult.swExchange.SWExchangeInfo.KeyDTO, validTradeResult.DisplayPosition.SymbolExchange, validTradeResult.DisplayPosition.InstrumentKind, true);
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(_dgv_CellMouseDoubleClick));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Handles the percentage radio buttons added by ClosePositionMenuItemUtils. The Tag must
        /// be a boxed decimal; an int or string Tag leaves _selectedPercentage unchanged.
        /// </summary>
        private void PerecentageRbtn_Click(object sender, EventArgs e)
        {
            // Attempt to cast the sender object (which triggered the event) to a RadioButton
            if (sender is not RadioButton button)
            { return; }

            // Try to cast the Tag property of the RadioButton to a decimal
            // The Tag property allows you to attach additional data to the control (like a number)
            // 'is decimal percentage' will return true if the conversion succeeds and assign the value to 'percentage'
            decimal percentage; if (button.Tag is decimal p) { percentage = p; } else { return; }

            _selectedPercentage = percentage;
            // Moves focus to the button's grandparent; the null-conditional chain makes this a
            // no-op when either parent is missing.
            button?.Parent?.Parent?.Focus();

            // Both labels are updated because both close menus read the same _selectedPercentage.
            UpdateClosePercentageRightText(_closePositionMenuItem);
            UpdateClosePercentageRightText(_closePositionWithAutomationMenuItem);
        }
        #endregion

        #region ContextMenu Buttons
        /// <summary>
        /// Builds the context menu at fixed indices 0 to 8, pairing each item with the predicate
        /// that decides when it is visible. The two close items get no direct Click; their handlers
        /// are passed to UpdateCloseOptions and attached to the drop-down options built there.
        /// </summary>
        private void SetupPositionsToolStripMenuItems()
        {
            _closePositionMenuItem = new swToolStripMenuItem()
            {
                Text = "Close Position(s)",
                Image = Properties.Resources.Skull_White
            };
            _dgv.InsertToolStripMenuItem(0, _closePositionMenuItem, DisplayCloseContextMenu);
            UpdateCloseOptions(_closePositionMenuItem, miCloseAt_Click);

            _closePositionWithAutomationMenuItem = new swToolStripMenuItem()
            {
                Text = "Close with Automation",
                Image = Properties.Resources.Shuttle_White
            };
            _dgv.InsertToolStripMenuItem(1, _closePositionWithAutomationMenuItem, DisplayCloseContextMenu);
            UpdateCloseOptions(_closePositionWithAutomationMenuItem, miCloseWithAutomation_Click, false);

            swToolStripMenuItem miTradeDMA = new swToolStripMenuItem()
            {
                Text = "Trade DMA",
                Image = Properties.Resources.Candle_White,
            };
            miTradeDMA.Click += miTradeDMA_Click;
            // Trade DMA, Adjust Margin and their separator share DisplayTradeContextMenuItems, so
            // they appear and disappear together.
            _dgv.InsertToolStripMenuItem(2, miTradeDMA, DisplayTradeContextMenuItems);

            swToolStripMenuItem miAdjustMargin = new swToolStripMenuItem()
            {
                Text = "Adjust Margin",
                Image = Properties.Resources.PlusMinus_White,
            };
            miAdjustMargin.Click += miAdjustMargin_Click;
            _dgv.InsertToolStripMenuItem(3, miAdjustMargin, DisplayTradeContextMenuItems);

            ToolStripSeparator tradeSeparator = new ToolStripSeparator();
            _dgv.InsertToolStripMenuItem(4, tradeSeparator, DisplayTradeContextMenuItems);

            swToolStripMenuItem miDetails = new swToolStripMenuItem()
            {
                Text = "Detail",
                Image = Properties.Resources.Info_White,
            };
            miDetails.Click += MiDetails_Click;
            _dgv.InsertToolStripMenuItem(5, miDetails, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);

            swToolStripMenuItem miCurrencyConversions = new swToolStripMenuItem()
            {
                Text = "Currency Conversions",
                Image = Properties.Resources.CurrencyConversion_White
            };
            miCurrencyConversions.Click += MiCurrencyConversions_Click;
            _dgv.InsertToolStripMenuItem(6, miCurrencyConversions, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);

            ToolStripSeparator detailsSeparator = new ToolStripSeparator();
            _dgv.InsertToolStripMenuItem(7, detailsSeparator, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);

            swToolStripMenuItem miPnlCard = new swToolStripMenuItem()
            {
                Text = "PnL Card",
                Image = Properties.Resources.PopOut_White
            };
            miPnlCard.Click += PnlCard_Click;
            _dgv.InsertToolStripMenuItem(8, miPnlCard, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);
        }

        /// <summary>
        /// Fills closeItem's drop-down through ClosePositionMenuItemUtils, with close_Click as the
        /// action and PerecentageRbtn_Click as the percentage callback. When asked, it also appends
        /// the Show Order Ticket entry and a separator, both shown only when DisplayAdvancedOptions
        /// allows.
        /// </summary>
        private void UpdateCloseOptions(swToolStripMenuItem closeItem, EventHandler close_Click, bool addShowDialogOption = true)
        {
            // Uses the ClosePositionMenuItemUtils static class to run AddClosePositionOptionsToMenuItem with two delegates attached
            // and the _selectedPercentage field
            ClosePositionMenuItemUtils.AddClosePositionOptionsToMenuItem(
                mi: closeItem,
                miCloseAt_Click: close_Click,
                closePercentageCallback: new EventHandler(this.PerecentageRbtn_Click),
                currentlySelectedPercentage: _selectedPercentage);
            // Refreshes the right-hand text right away, so a rebuilt item shows the current
            // percentage and not a stale one.
            UpdateClosePercentageRightText(closeItem);

            if (addShowDialogOption)
            {
                // Add the advanced option
                var dropDownShowDialog = new swToolStripMenuItem { Text = "Show Order Ticket",  Image = ThemeIcons.ChangeColor(Properties.Resources.PopOut, ThemeColors.CMS_ForeColor) };
                dropDownShowDialog.Click += MiCloseDialog_Click;

#pragma warning disable CS8604 // Possible null reference argument.
                closeItem.DropDownItems.Add(dropDownShowDialog);

                // The ticket entry has just been added last, so Count-1 is its index. Both helper
                // calls use Count-1 to target the slot it occupies at that moment.
                _dgv.InsertToolStripItemToParentItem(
                    index: closeItem.DropDownItems.Count - 1,
                    ownerItem: closeItem,
                    childItem: dropDownShowDialog,
                    isVisible: DisplayAdvancedOptions);

                // Add a separator line before the advanced option
                _dgv.InsertToolStripItemToParentItem(
                    index: closeItem.DropDownItems.Count - 1,
                    ownerItem: closeItem,
                    childItem: new ToolStripSeparator(),
                    isVisible: DisplayAdvancedOptions);
#pragma warning restore CS8604 // Possible null reference argument.
            }
        }

        /// <summary>
        /// Updates the right-hand side text of the close menu item to show the selected percentage.
        /// </summary>
        /// <param name="tsmi">The ToolStripMenuItem whose right-hand text will be updated.</param>
        private void UpdateClosePercentageRightText(swToolStripMenuItem tsmi)
        {
            // P0 formats the fraction with no decimals in the current culture, so 0.25 shows as
            // 25% and 1 as 100%, with spacing and sign placement set by the culture.
            ClosePositionMenuItemUtils.SetHoverRightText(tsmi, _selectedPercentage.ToString("P0"));
        }

        /// <summary>
        /// Shows the PnL card for the selected position as a modal dialog. The using declaration
        /// disposes the form once ShowDialog returns.
        /// </summary>
        private async void PnlCard_Click(object sender, EventArgs e)
        {
            try
            {
                var validTradeResult = await TryGetPositionAndAccountForTrading();
                if (!validTradeResult.populated)
                {
                    return;
                }

                using var form = new Sandwich.Forms.PnLCard.frmPnLCard(validTradeResult.DisplayPosition);
                form.ShowDialog();
                form.BringToFront();
            }
            catch (Exception ex)
            {
                try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(PnlCard_Click)); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Opens the order ticket prefilled with a close-at-market action for the whole position,
        /// passing 1m rather than _selectedPercentage. It then dispatches whatever action the user
        /// confirms.
        /// </summary>
        private async void MiCloseDialog_Click(object? sender, EventArgs e)
        {
            try
            {
                var validTradeResult = await TryGetPositionAndAccountForTrading();
                if (!validTradeResult.populated)
                {
                    return;
                }

                var swExchange = validTradeResult.swExchange;
                if (swExchange == null)
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error("Could not get SWExchange! Reload exchange and try again.", nameof(MiCloseDialog_Click));
                    return;
                }

                var position = validTradeResult.DisplayPosition;
                // The close action needs the account's instrument for the position's symbol;
                // without it no order can be built, so the handler logs and stops.
                if (!swExchange.TryGetAccountInstrument(position.SymbolSW, out var accountInstrument))
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error($"Could not get AccountInstrument from SWExchange for {position.SymbolSW}! Reload exchange and try again.", nameof(MiCloseDialog_Click));
                    return;
                }

                var action = await PositionUtils.CreateCloseAtMarketAction(position, swExchange.SWExchangeInfo.KeyDTO, accountInstrument, 1m, OrderCreationSource.Positions, ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter, swExchange.IBob);

                using (frmAddAction frm = new frmAddAction(accountInstrument, frmAddAction.AddActionType.ClosePosition, position.Id))
                {
                    // The prefilled action must be set before ShowDialog, so the ticket opens
                    // already populated.
                    await frm.SetAction(action);

                    // EXECUTE
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        var tradeAction = frm.Action;

                        if (tradeAction is PlaceOrderTradeAction placeOrderAction)
                        {
                            // The ticket's order is sized for the position and wrapped with it, so
                            // PlaceOrders knows which position it closes.
                            var correctlySizedOrders = await PositionUtils.GetCorrectlySizedOrders(placeOrderAction, position, ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter, swExchange.IBob);
                            var actionWithCorrectlySizedOrders = new ClosePositionPlaceOrderTradeAction(placeOrderAction, correctlySizedOrders, position);
                            await PlaceOrders(new List<ClosePositionPlaceOrderTradeAction>() { actionWithCorrectlySizedOrders });
                        }
                        // The extra `is not PlaceOrderTradeAction` test makes the order path and
                        // the algo path exclusive; an action matching both types takes only the
                        // order path.
                        if (tradeAction is not PlaceOrderTradeAction && tradeAction is AlgoTradeAction algoAction)
                        {
                            await CreateAndStartAlgo(algoAction);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                try { await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(MiCloseDialog_Click)); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Shows the position's Tag as indented JSON in a modal viewer, and only when exactly one
        /// row is selected.
        /// </summary>
        private async void MiDetails_Click(object sender, EventArgs e)
        {
            try
            {
                if (_dgv.SelectedRows.Count != 1)
                {
                    return;
                }
                var row = _dgv.SelectedRows[0].Tag as DisplayRow<DisplayPosition>;

                var position = row.Row;
                // A string Tag is parsed and re-indented; if it is not valid JSON the parse
                // throws, is swallowed, and the raw text is shown as is. Any other Tag is
                // serialized with Newtonsoft, so a null Tag shows as "null".
                var positionDetail = position.Tag as string;
                if (positionDetail == null) { positionDetail = Newtonsoft.Json.JsonConvert.SerializeObject(position.Tag, Newtonsoft.Json.Formatting.Indented); }
                else
                {
                    try
                    {
                        positionDetail = Newtonsoft.Json.Linq.JToken.Parse(positionDetail).ToString(Newtonsoft.Json.Formatting.Indented);
                    }
                    catch (Exception) { }
                }

                using (frmJsonDetail jsonDetail = new frmJsonDetail(900))
                {
                    jsonDetail.Text = "Position Json Detail";
                    jsonDetail.Json = positionDetail;
                    jsonDetail.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(MiDetails_Click)); } catch (Exception) { }
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Attempts to retrieve the selected position and its associated trading account
        /// for eventual execution of trading actions.
        /// </summary>
        /// <returns>
        /// A tuple containing:
        /// - populated: Whether both the position and account were successfully retrieved.
        /// - DisplayPosition: The position object representing the selected trading position.
        /// - swExchange: The <see cref="ISWExchange"/> instance associated with the position’s exchange.
        /// </returns>
        private async Task<(bool populated, DisplayPosition DisplayPosition, ISWExchange swExchange)> TryGetPositionAndAccountForTrading()
        {
            ISWExchange swExchange = null;
            if (!TryGetPosition(out var position, out var message))
            {
                ToastManager.Instance.ShowToast(message, ToastType.Error);
                await ServiceProviders.WinFormsServiceProvider.Logger.Error(message, nameof(TryGetPositionAndAccountForTrading));
                return (false, position, swExchange);
            }

            if (!TryGetAccountFromPosition(position, out swExchange, out message))
            {
                ToastManager.Instance.ShowToast(message, ToastType.Error);
                await ServiceProviders.WinFormsServiceProvider.Logger.Error(message, nameof(TryGetPositionAndAccountForTrading));
                return (false, position, swExchange);
            }

            return (true, position, swExchange);
        }

        /// <summary>
        /// Accepts only a single selected row whose position exists, whose exchange the user can
        /// trade on, and whose instrument kind is not Spot. Each rejection returns false with the
        /// message for the user.
        /// </summary>
        private bool TryGetPosition(out DisplayPosition position, out string message)
        {
            position = null;
            message = "";
            if (_dgv.SelectedRows.Count != 1)
            {
                message = "Could not find position! Reload exchange and try again.";
                return false;
            }

            var row = _dgv.SelectedRows[0].Tag as DisplayRow<DisplayPosition>;

            position = row.Row;
            if (position == null)
            {
                message = "Could not find position! Reload exchange and try again.";
                return false;
            }

            if (!ServiceProviders.WinFormsServiceProvider.CredentialsManager.UserCanTradeOnExchange(position.ExchangeName))
            {
                message = "Trading on this exchange is not supported yet. Please send a feature request if you'd find this helpful. Help -> Feature Request.";
                return false;
            }

            if (position.InstrumentKind == InstrumentKind.Spot)
            {
                message = "Unfortunately Sandwich does not support margin trading on spot instruments yet. Please send a feature request if you'd find this useful. Help -> Feature Request.";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks up the loaded exchange by the position's ApiKeyUniqueId and requires it to be
        /// fully loaded. On the lookup failure, swExchange is whatever TryGetSWExchange left in it.
        /// </summary>
        private bool TryGetAccountFromPosition(DisplayPosition position, out ISWExchange swExchange, out string message)
        {
            message = "";
            if (!ServiceProviders.WinFormsServiceProvider.SubWay.TryGetSWExchange(position.ApiKeyUniqueId, out swExchange))
            {
                message = "It would seem that this account is no longer loaded. Please reload it and try again.";
                return false;
            }

            if (!swExchange.SWExchangeInfo.IsFullyLoadedAndReady)
            {
                message = "The associated account has not finished loading yet.\r\n\r\nPlease try again when it is done loading.";
                return false;
            }

            return true;
        }
        #endregion

        private async void miAdjustMargin_Click(object sender, EventArgs e)
        {
            try
            {
                var validTradeResult = await TryGetPositionAndAccountForTrading();
                if (!validTradeResult.populated)
                {
                    return;
                }

                var swExchange = validTradeResult.swExchange;
                var position = validTradeResult.DisplayPosition;

                // && binds tighter than ||, so the message appears when the exchange is neither
                // Binance nor Bybit, or when the position uses Cross margin. The dialog opens only
                // for Binance or Bybit positions not in Cross mode.
                if (swExchange.SWExchangeInfo.KeyDTO.ExchangeName != ExchangeName.Binance && swExchange.SWExchangeInfo.KeyDTO.ExchangeName != ExchangeName.Bybit && swExchange.SWExchangeInfo.KeyDTO.ExchangeName != ExchangeName.Bybit || position.MarginMode == MarginMode.Cross)
                {
                    swMessageBox.Show("Margin transfers on positions are currently only available for positions in Isolated Margin mode on Binance and Bybit.\r\n\r\nIf support for other exchanges is required please get in touch with us at: support@helpdesk.example", "Adjust Margin", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                using (var frmMargin = new frmAdjustMargin(swExchange, position))
                {
                    frmMargin.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(miAdjustMargin_Click)); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Visibility predicate for the trade items: hidden for missing or group rows, for clicks
        /// on headers (index -1), and for positions already being traded or on exchanges the user
        /// cannot trade on.
        /// </summary>
        private bool DisplayTradeContextMenuItems(DataGridViewCellMouseEventArgs dataGridViewCellMouseEventArgs, DisplayRow<DisplayPosition> displayRow)
        {
            if (displayRow == null)
            {
                return false;
            }

            if (displayRow.IsGroup)
            {
                return false;
            }

            if (dataGridViewCellMouseEventArgs.RowIndex == -1 || dataGridViewCellMouseEventArgs.ColumnIndex == -1)
            {
                return false;
            }

            if (ServiceProviders.WinFormsServiceProvider.CredentialsManager.UserCanTradeOnExchange(displayRow.Row.ExchangeName) && !displayRow.Row.IsBeingTraded)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Visibility predicate for both close items. Unlike the trade predicate it allows group
        /// rows, as long as at least one flattened position in the group is not being traded.
        /// </summary>
        private bool DisplayCloseContextMenu(DataGridViewCellMouseEventArgs dataGridViewCellMouseEventArgs, DisplayRow<DisplayPosition> displayRow)
        {
            if (displayRow == null)
            {
                return false;
            }

            if (dataGridViewCellMouseEventArgs.RowIndex == -1 || dataGridViewCellMouseEventArgs.ColumnIndex == -1)
            {
                return false;
            }
            if (displayRow.Row.IsBeingTraded) { return false; }

            // For a group of three positions that are all being traded, the count is 0 and the
            // menu is hidden; if one of them is free, the menu is shown.
            if (displayRow.IsGroup)
            {
                var flattenedRows = displayRow.FlattenCollection(displayRow.Groups, true);
                if (flattenedRows.Where(x => !x.IsBeingTraded).Count() == 0) { return false; }
            }
            return true;
        }
    }
}
