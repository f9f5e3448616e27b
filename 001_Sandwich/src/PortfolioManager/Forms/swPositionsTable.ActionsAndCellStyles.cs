/*
 * Handles the position table's close and trade actions and supplies its grid cell callbacks. Menu
 * clicks read a ClosePositionAction from the clicked item's Tag and set its percentage from
 * _selectedPercentage. They then pass it to ClosePositions, which sends non-market closes to the
 * per-position ticket flow. Both close paths pick rows with GetPositionsToClose. They end either
 * in PlaceOrders, which sends one account's sized orders as a single or batch order while flagging
 * the rows as being traded, or in CreateAndStartAlgo. The remaining callbacks colour quantity and
 * liquidation cells and decide whether leverage can be edited.
 */
using Sandwich.Forms.ToastNotifications;
using Sandwich;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.PortfolioManager.Forms;
using Sandwich.ServiceProviders;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.UserInterface;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Models.UIModels;
using MITEVEX.Models.UtilitiesModels;
using MITEVEX.WebService.Models;
using Sandwich.Theming;
using MITEVEX.Models.UIModels.PositionHelperModels;
using MITEVEX.Utilities.PositionUtilities;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.Automation;

namespace Sandwich.PortfolioManager.Forms;
public partial class swPositionsTable : UserControl, IswTable
{
    /// <summary>
    /// Advanced options are offered only for a real data cell of a single position not already
    /// being traded. Header clicks report -1 for the row or column index, and group rows are
    /// excluded.
    /// </summary>
    private bool DisplayAdvancedOptions(DataGridViewCellMouseEventArgs dataGridViewCellMouseEventArgs, DisplayRow<DisplayPosition> displayRow)
    {
        if (displayRow == null) return false;
        if (dataGridViewCellMouseEventArgs.RowIndex == -1 || dataGridViewCellMouseEventArgs.ColumnIndex == -1) return false;
        if (displayRow == null) return false;
        if (displayRow.Row.IsBeingTraded) return false;
        if (displayRow.IsGroup) return false;
        return true;
    }
    
    /// <summary>
    /// This is an async void handler, so every exception must be caught here. Only items nested
    /// under a parent menu item with a ClosePositionAction in their Tag do anything.
    /// </summary>
    private async void miCloseAt_Click(object sender, EventArgs e)
    {
        try
        {
            if (sender is not ToolStripMenuItem tsmi) return;
            if (tsmi.OwnerItem is not ToolStripMenuItem) return;
            if (tsmi.Tag is not ClosePositionAction cp) return;

            // The percentage picked in the menu replaces whatever percentage the action carried.
            cp.ClosePercentage = _selectedPercentage;

            await ClosePositions(CloseType.Selected, cp);

        }
        catch (Exception exception)
        {
            try
            {
                // Logging can itself throw, so the inner catch keeps that exception from leaving
                // the async void handler.
                await WinFormsServiceProvider.Logger.Error_UI(exception, "miCloseAt_Click");
            }
            catch (Exception _) { }
        }
    }

    /// <summary>
    /// Uses the same guards as miCloseAt_Click, but always goes to the per-position ticket flow,
    /// whatever the action's close type.
    /// </summary>
    private async void miCloseWithAutomation_Click(object sender, EventArgs e)
    {
        try
        {
            if (sender is not ToolStripMenuItem tsmi) return;
            if (tsmi.OwnerItem is not ToolStripMenuItem) return;
            if (tsmi.Tag is not ClosePositionAction cp) return;

            cp.ClosePercentage = _selectedPercentage;

            await ClosePositionsWithAutomations(CloseType.Selected, cp);

        }
        catch (Exception exception)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(exception, "miCloseWithAutomation_Click");
            }
            catch (Exception _) { }
        }
    }

    /// <summary>
    /// Closes the selected positions, or all, the long (Buys) or short (Sells) positions in the
    /// table, by the chosen percentage. A market close asks for confirmation when the user setting
    /// says so, then sends the sized market orders account by account; an algo close opens the
    /// action ticket for each position.
    /// </summary>
    internal async Task ClosePositions(CloseType closeType, ClosePositionAction closePositionAction)
    {
        // Any close type other than Market goes to the ticket flow, so the confirmation dialog
        // below only guards market closes.
        if (closePositionAction.CloseActionType != ClosePositionActionType.Market)
        {
            await ClosePositionsWithAutomations(closeType, closePositionAction);
            return;
        }

        var positions = GetPositionsToClose(closeType);
        // When nothing is selected or nothing is left after filtering, no dialog is shown and no
        // orders are sent.
        if (positions.Count == 0)
            return;

        if (UserSettings.Instance.ShowConfirmationCloseAtMarket)
        {
            // The dialog shows the exchange and account only when all positions share them.
            // Otherwise it shows ExchangeName.All and "Multiple accounts". For example, two
            // positions on one exchange in two accounts show that exchange and "Multiple
            // accounts".
            var exchanges = positions.Select(x => x.ExchangeName).Distinct().ToList();
            var accounts = positions.Select(x => x.AccountName).Distinct().ToList();
            using var frm = new frmSWTradeConfirmation(TradeConfirmationKind.MarketClose, exchanges.Count == 1 ? exchanges[0] : ExchangeName.All,
                accounts.Count == 1 ? accounts[0] : "Multiple accounts", positions, percentToClose: closePositionAction.ClosePercentage);
            if (frm.ShowDialog() != DialogResult.OK)
                return;
        }

        // Grouping by ApiKeyUniqueId is needed because PlaceOrders rejects a list that spans more
        // than one account. For example, positions in accounts A, A and B give two batches: two
        // orders for A and one for B.
        foreach (var accountPositions in positions.GroupBy(x => x.ApiKeyUniqueId))
        {
            // An account that cannot be resolved is reported in a toast and skipped, and the
            // remaining accounts still close.
            if (!TryGetAccountFromPosition(accountPositions.First(), out var swExchange, out var message))
            {
                ToastManager.Instance.ShowToast(message, ToastType.Error);
                continue;
            }

            // Builds the sized close orders for the whole account group at once. An empty result
            // sends nothing.
            var actions = await PositionUtils.CreateCloseAtMarketActions(closePositionAction.ClosePercentage, accountPositions.Cast<SWPositionDTO>().ToList(),
                swExchange, OrderCreationSource.Positions, WinFormsServiceProvider.TheCurrencyConverter, swExchange.IBob);
            if (actions.Count > 0)
                await PlaceOrders(actions);
        }
    }

    /// <summary>
    /// Opens the action ticket for each position to close, prefilled with a market close of the
    /// chosen percentage; what the user confirms there is placed or started as an algo.
    /// </summary>
    internal async Task ClosePositionsWithAutomations(CloseType closeType, ClosePositionAction closePositionAction)
    {
        // Each position opens its own modal ticket in turn, so closing five positions shows five
        // dialogs. Cancelling one moves on to the next.
        foreach (var position in GetPositionsToClose(closeType))
        {
            if (!TryGetAccountFromPosition(position, out var swExchange, out var message))
            {
                ToastManager.Instance.ShowToast(message, ToastType.Error);
                continue;
            }
            // Without the account's instrument no ticket can be built, so the position is logged
            // and skipped rather than shown.
            if (!swExchange.TryGetAccountInstrument(position.SymbolSW, out var accountInstrument))
            {
                await WinFormsServiceProvider.Logger.Error($"Could not get AccountInstrument from SWExchange for {position.SymbolSW}! Reload exchange and try again.", nameof(ClosePositionsWithAutomations));
                continue;
            }

            // The prefilled market close only seeds the ticket. The user may change it or choose
            // another action type there.
            var action = await PositionUtils.CreateCloseAtMarketAction(position, swExchange.SWExchangeInfo.KeyDTO, accountInstrument, closePositionAction.ClosePercentage,
                OrderCreationSource.Positions, WinFormsServiceProvider.TheCurrencyConverter, swExchange.IBob);

            // frm.Action is read after the dialog closes and holds what the user confirmed.
            using var frm = new frmAddAction(accountInstrument, frmAddAction.AddActionType.ClosePosition, position.Id);
            await frm.SetAction(action);
            if (frm.ShowDialog() != DialogResult.OK)
                continue;

            // The confirmed order is re-sized against this position and wrapped in a one-item
            // list, so PlaceOrders always sees a single account here.
            if (frm.Action is PlaceOrderTradeAction placeOrderAction)
                await PlaceOrders(new List<ClosePositionPlaceOrderTradeAction>() { new ClosePositionPlaceOrderTradeAction(placeOrderAction,
                    await PositionUtils.GetCorrectlySizedOrders(placeOrderAction, position, WinFormsServiceProvider.TheCurrencyConverter, swExchange.IBob), position) });
            // Algo actions are instantiated and started instead of placing orders. Any other
            // action type is ignored.
            if (frm.Action is not PlaceOrderTradeAction && frm.Action is AlgoTradeAction algoAction)
                await CreateAndStartAlgo(algoAction);
        }
    }

    /// <summary>
    /// The cases other than Selected read _dgv.FilteredDataList, so rows hidden by the grid's
    /// filter are left out. Buys and Sells keep one side, and any other value takes every visible
    /// row.
    /// </summary>
    private List<DisplayPosition> GetPositionsToClose(CloseType closeType) => closeType switch
    {
        CloseType.Selected => SelectedPositions,
        CloseType.Buys => _dgv.FilteredDataList.Where(x => x.BuySell == BuySell.Buy).ToList(),
        CloseType.Sells => _dgv.FilteredDataList.Where(x => x.BuySell == BuySell.Sell).ToList(),
        _ => _dgv.FilteredDataList.ToList(),
    };

    private async Task RunAction(TradeAction action, DisplayPosition position)
    {
        
    }
    
    /// <summary>
    /// Runs in three steps and stops with an error toast at the first failure: instantiate the
    /// named algo for the action's account, create it with the action's parameters, then start it.
    /// </summary>
    private async Task CreateAndStartAlgo(AlgoTradeAction algoTradeAction)
    {
        var algoType = algoTradeAction.AlgoName;
        var parameters = algoTradeAction.Parameters;
        // niceName is used only for the toast text.
        var niceName = algoType.SeparateOnCapitalLetters();
        var instantiation = await WinFormsServiceProvider.ExecutionAlgoHelper
            .InstantiateSessionAlgo(algoType,algoTradeAction.Parameters.ApiKeyDTO.UniqueId);
        // Item1 reports whether instantiation succeeded, and Item2 carries the algo instance used
        // below.
        if (instantiation.Item1 == false)
        {
            ToastManager.Instance.ShowToast("Could not instantiate algo type " + niceName, ToastType.Error);
            return;
        }
        
        var algo = instantiation.Item2;
        // Create and Start run on the thread pool so their work does not block the UI thread.
        // Execution resumes here once each one finishes.
        var creation = await Task.Run(async () => await algo.Create(parameters!, OrderCreationSource.Positions));
        
        if (creation.Success == false)
        {
            ToastManager.Instance.ShowToast("Could not create " + niceName + " algo", ToastType.Error);
            await WinFormsServiceProvider.Logger.Error(creation.ErrorMessage ?? "Error", nameof(CreateAndStartAlgo));
            return;
        }

        // Being offline does not stop the start; it only adds a toast showing the last known
        // online status.
        if (WinFormsServiceProvider.OnlineMonitor.StatusAtLastCheck != OnlineStatus.Online)
        {
            frmSandwich.RunningInstance.CreateAndShowAlgoOnlineStatusToast(WinFormsServiceProvider.OnlineMonitor.StatusAtLastCheck);
        }
        
        await Task.Run(async () => await algo.Start());
        // Clicking the success toast opens the algo manager on this algo.
        ToastManager.Instance.ShowToast(niceName + " algo created && started successfully", ToastType.Success, async () =>
            await frmSandwich.RunningInstance.ShowAlgoManager(algo));
    }

    /// <summary>
    /// The precondition is that all actions belong to one account; a mixed list is logged and
    /// nothing is placed.
    /// </summary>
    private async Task PlaceOrders(List<ClosePositionPlaceOrderTradeAction> closePositionPlaceOrderTradeActions)
    {
        // An empty list gives a distinct count of 0, so it is rejected here as well.
        if (closePositionPlaceOrderTradeActions.Select(x => x.ApiKeyDTO.UniqueId).Distinct().Count() != 1)
        {
            await WinFormsServiceProvider.Logger.Error("Cannot place batch orders for different accounts", nameof(PlaceOrders));
            return;
        }

        // Resolves the exchange connection for the single account id checked above. If none is
        // found, nothing is placed.
        if (WinFormsServiceProvider.SubWay.TryGetSWExchange(
                closePositionPlaceOrderTradeActions.FirstOrDefault()?.ApiKeyDTO?.UniqueId,
                out var exchange) == false)
        {
            await WinFormsServiceProvider.Logger.Error("Cannot place batch orders for null account", nameof(PlaceOrders));
            return;
        }
        
        List<SWPlaceOrderFeedback>? orderFeedback = null;
        
        // Matching rows are found in the shared display list by UniqueId, so their IsBeingTraded
        // flags can be set now and cleared in the finally.
        var positions = DOM_Positions.Instance.GetDisplayList()
            .Where(x => closePositionPlaceOrderTradeActions.Any(y => y.Position.UniqueId == x.UniqueId))
            .ToList();
        
        try
        {
            closePositionPlaceOrderTradeActions.ForEach(x =>
            {
                // Only market orders mark a row as being traded. SingleOrDefault throws when two
                // rows share a UniqueId, which ends in the catch below.
                var p = positions.SingleOrDefault(y => y.UniqueId == x.Position.UniqueId);
                if (p != null)
                    p.IsBeingTraded = x.Order is SWPlaceMarketOrder;
            });

            // Each action can carry several sized orders, and these are flattened into one list.
            // For example, two actions with one and two orders give three orders and a batch call.
            List<SWPlaceOrder> correctlySizedOrders = new List<SWPlaceOrder>();
            foreach (var ca in closePositionPlaceOrderTradeActions)
            {
                correctlySizedOrders.AddRange(ca.CorrectlySizedOrders);
            }

            // A single order uses PlaceOrder and is wrapped in a one-item list, so the feedback
            // loop treats both paths the same way.
            if (correctlySizedOrders.Count == 1)
            {
                orderFeedback =
                    [
                        await exchange.PlaceOrder(correctlySizedOrders.First())
                    ];
            }
            else
            {
                orderFeedback = await exchange.PlaceBatchOrder(correctlySizedOrders);
            }

            var success = true;
            // Each failed feedback shows its error message if it has one. Any failure suppresses
            // the overall success toast.
            foreach (var order in orderFeedback)
            {
                if (order.TradeState == TradeState.Failed)
                {
                    success = false;
                    if (string.IsNullOrEmpty(order.ErrorMessage) == false)
                    {
                        ToastManager.Instance.ShowToast(order.ErrorMessage, ToastType.Error);
                    }
                }
            }

            if (success)
            {
                ToastManager.Instance.ShowToast("Successfully closed position(s)", ToastType.Success);
            }
        }
        catch (Exception e)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error(e, nameof(PlaceOrders));

                // Feedback received before the exception is still passed to SWFunnel.TradeFeedback
                // entry by entry.
                if (orderFeedback != null)
                {
                    foreach (var antEntry in orderFeedback)
                    {
                        await WinFormsServiceProvider.SWFunnel.TradeFeedback(antEntry);
                    }
                }
            }
            catch (Exception _)
            {
            }
        }
        finally
        {
            // The finally clears IsBeingTraded on the rows found above after success, failure or
            // exception, so no row keeps the flag after the attempt.
            try
            {
                foreach (var position in positions)
                {
                    position.IsBeingTraded = false;
                }
            }
            catch (Exception e)
            {
                await WinFormsServiceProvider.Logger.Error(e, nameof(PlaceOrders));
            }
        }
    }
    
    /// <summary>
    /// Opens the trade screen for the position and account that TryGetPositionAndAccountForTrading
    /// resolves. When it resolves none, nothing happens.
    /// </summary>
    private async void miTradeDMA_Click(object sender, EventArgs e)
    {
        try
        {
            var res = await TryGetPositionAndAccountForTrading();
            if (res.populated == false) return;

            var exchange = res.swExchange;
            var position = res.DisplayPosition;
            
            await frmSandwich.RunningInstance.ShowTradeDMA(
                exchange.SWExchangeInfo.KeyDTO, 
                position.SymbolExchange, 
                position.InstrumentKind, 
                true);

        }
        catch (Exception exception)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error(exception, nameof(miTradeDMA_Click));
            }
            catch (Exception _) { }
        }
    }

    #region DGV Cell style callbacks

    /// <summary>
    /// The "Trade" suffix opens the trade screen for the clicked position, as the menu item does.
    /// </summary>
    private void SymbolSWTradeAffix_CellMouseClickEvent(object? sender, CellAffixClickEventArgs e) => miTradeDMA_Click(sender, EventArgs.Empty);

    /// <summary>
    /// The suffix is drawn only while the cursor is over its cell.
    /// </summary>
    private bool ShowTradeSymbolSufix(object? dataRow, DataGridViewCell cell)
        => cell.RowIndex >= 0 && _dgv.GetCellDisplayRectangle(cell.ColumnIndex, cell.RowIndex, true).Contains(_dgv.PointToClient(Cursor.Position));

    /// <summary>
    /// No liquidation price shows as blank, not 0 %.
    /// </summary>
    private object? FormatLiquidationPercentageText(object dataRow, object value, object displayValue, object formatCellValueSelectedOption)
        => displayValue is decimal percentage ? percentage.ToString("P0") : null;

    /// <summary>
    /// Colours the quantity by sign: negative gets the negative quantity colour, positive gets the
    /// positive one, and zero keeps the incoming style. The selection colour is set too, so the
    /// colour stays on selected rows.
    /// </summary>
    private DataGridViewCellStyle LongShortGreenRed(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
    {
        try
        {
            if (rowValue == null || rowValue is not DisplayPosition p) return cellStyle;

            // A copy is changed, so the incoming cellStyle object passed to the callback stays
            // untouched.
            var style = new DataGridViewCellStyle(cellStyle);
            if (p.QuantityExchange < 0)
            {
                style.ForeColor = ThemeColors.DGV_ForeColorQuantityNegative;
                style.SelectionForeColor = ThemeColors.DGV_ForeColorQuantityNegative;
            }
            else if (p.QuantityExchange > 0)
            {
                style.ForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
                style.SelectionForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
            }
            else
            {
                return cellStyle;
            }
            return style;
        }
        catch (Exception ex)
        {
            WinFormsServiceProvider.Logger?.Error(ex, "LongShortGreenRed");
            return cellStyle;
        }
    }
    /// <summary>
    /// Any non-null liquidation value is drawn bold in warning orange on a copied style. Null cells
    /// keep the base style.
    /// </summary>
    private DataGridViewCellStyle LiquidationPriceColor(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
    {
        try
        {
            if (cellValue == null) return cellStyle;
            var style = new DataGridViewCellStyle(cellStyle);
            style.ForeColor = ThemeColors.WarningOrange;
            style.SelectionForeColor = ThemeColors.WarningOrange;
            style.Font = new Font(cellStyle.Font,FontStyle.Bold);
            return style;
        }
        catch (Exception ex)
        {
            WinFormsServiceProvider.Logger?.Error_UI(ex, "LiquidationPriceColor");
            return cellStyle;
        }
    }
    /// <summary>
    /// Leverage can be edited only for a DisplayRow of a position whose CanEditLeverage is true.
    /// Any other row object, including null, returns false.
    /// </summary>
    private bool CanEditLeverage(object displayRow)
    {
        if (displayRow == null || displayRow is not DisplayRow<DisplayPosition> p) return false;
        var r = p.Row;
        return r.CanEditLeverage;
    }

    #endregion DGV Cell style callbacks	
}
