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

namespace Sandwich.PortfolioManager.Forms;
public partial class swPositionsTable : UserControl, IswTable
{
    private bool DisplayAdvancedOptions(DataGridViewCellMouseEventArgs dataGridViewCellMouseEventArgs, DisplayRow<DisplayPosition> displayRow)
    {
        if (displayRow == null) return false;
        // An index of -1 means the header row or row-header column was clicked.
        if (dataGridViewCellMouseEventArgs.RowIndex == -1 || dataGridViewCellMouseEventArgs.ColumnIndex == -1) return false;
        if (displayRow == null) return false;
        // Rows with an order in flight and group rows get no advanced options.
        if (displayRow.Row.IsBeingTraded) return false;
        if (displayRow.IsGroup) return false;
        return true;
    }
    
    private async void miCloseAt_Click(object sender, EventArgs e)
    {
        try
        {
            if (sender is not ToolStripMenuItem tsmi) return;
            // Only items nested under a parent menu item are handled.
            if (tsmi.OwnerItem is not ToolStripMenuItem) return;
            if (tsmi.Tag is not ClosePositionAction cp) return;

            // This overwrites the percentage on the action object held in the menu item's Tag, so
            // the tagged action carries the latest chosen value.
            cp.ClosePercentage = _selectedPercentage;

            await ClosePositions(CloseType.Selected, cp);

        }
        catch (Exception exception)
        {
            // Errors from the logger are swallowed because an exception escaping an async void
            // handler would reach the UI thread unhandled.
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(exception, "miCloseAt_Click");
            }
            catch (Exception _) { }
        }
    }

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

    private async Task RunAction(TradeAction action, DisplayPosition position)
    {
        
    }
    
    private async Task CreateAndStartAlgo(AlgoTradeAction algoTradeAction)
    {
        var algoType = algoTradeAction.AlgoName;
        var parameters = algoTradeAction.Parameters;
        var niceName = algoType.SeparateOnCapitalLetters();
        var instantiation = await WinFormsServiceProvider.ExecutionAlgoHelper
            .InstantiateSessionAlgo(algoType,algoTradeAction.Parameters.ApiKeyDTO.UniqueId);
        if (instantiation.Success == false)
        {
            ToastManager.Instance.ShowToast("Could not instantiate algo type " + niceName, ToastType.Error);
            return;
        }
        
        var algo = instantiation.SessionAlgo;
        // Create and Start run on the thread pool, and each await resumes on the UI context so the
        // toasts are raised from the UI thread.
        var creation = await Task.Run(async () => await algo.Create(parameters!, OrderCreationSource.Positions));
        
        if (creation.Success == false)
        {
            ToastManager.Instance.ShowToast("Could not create " + niceName + " algo", ToastType.Error);
            await WinFormsServiceProvider.Logger.Error(creation.ErrorMessage ?? "Error", nameof(CreateAndStartAlgo));
            return;
        }

        // Not being online does not stop the algo. The user is warned and it is still started
        // below.
        if (WinFormsServiceProvider.OnlineMonitor.StatusAtLastCheck != OnlineStatus.Online)
        {
            frmSandwich.RunningInstance.CreateAndShowAlgoOnlineStatusToast(WinFormsServiceProvider.OnlineMonitor.StatusAtLastCheck);
        }
        
        await Task.Run(async () => await algo.Start());
        ToastManager.Instance.ShowToast(niceName + " algo created && started successfully", ToastType.Success, async () =>
            await frmSandwich.RunningInstance.ShowAlgoManager(algo));
    }

    private async Task PlaceOrders(List<ClosePositionPlaceOrderTradeAction> closePositionPlaceOrderTradeActions)
    {
        // Every action must belong to the same account, because the orders go to one exchange
        // connection. An empty list gives a distinct count of 0, so it is logged and rejected here
        // as well.
        if (closePositionPlaceOrderTradeActions.Select(x => x.ApiKeyDTO.UniqueId).Distinct().Count() != 1)
        {
            await WinFormsServiceProvider.Logger.Error("Cannot place batch orders for different accounts", nameof(PlaceOrders));
            return;
        }

        if (WinFormsServiceProvider.SubWay.TryGetSWExchange(
                closePositionPlaceOrderTradeActions.FirstOrDefault()?.ApiKeyDTO?.UniqueId,
                out var exchange) == false)
        {
            await WinFormsServiceProvider.Logger.Error("Cannot place batch orders for null account", nameof(PlaceOrders));
            return;
        }
        
        List<SWPlaceOrderFeedback>? orderFeedback = null;
        
        var positions = DOM_Positions.Instance.GetDisplayList()
            .Where(x => closePositionPlaceOrderTradeActions.Any(y => y.Position.UniqueId == x.UniqueId))
            .ToList();
        
        try
        {
            // Only market orders mark their row as being traded, which hides the advanced options
            // menu for that row until the finally block clears it. A UniqueId appearing twice in
            // the display list makes SingleOrDefault throw. That case is logged below.
            closePositionPlaceOrderTradeActions.ForEach(x =>
            {
                var p = positions.SingleOrDefault(y => y.UniqueId == x.Position.UniqueId);
                if (p != null)
                    p.IsBeingTraded = x.Order is SWPlaceMarketOrder;
            });

            List<SWPlaceOrder> correctlySizedOrders = new List<SWPlaceOrder>();
            foreach (var ca in closePositionPlaceOrderTradeActions)
            {
                correctlySizedOrders.AddRange(ca.CorrectlySizedOrders);
            }

            // A single order uses the plain endpoint and anything else goes through the batch
            // call. For example, two actions with two sized orders each send one batch of 4.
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

            // The success toast appears only when no feedback entry is in the Error state. Each
            // error that has a message gets its own toast.
            var success = true;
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

                // Feedback is forwarded to the funnel only when an exception occurs after the
                // exchange has returned results. Otherwise it is handled by the toast loop above.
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
            // The flag is cleared on every matched position whether placement succeeded, failed or
            // threw, so rows never stay locked. This also covers limit orders that never set the
            // flag.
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
    
    private async void miTradeDMA_Click(object sender, EventArgs e)
    {
        try
        {
            var res = await TryGetPositionAndAccountForTrading();
            if (res.Success == false) return;

            var exchange = res.Account;
            var position = res.Position;
            
            await frmSandwich.RunningInstance.TradeDMA(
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

    private DataGridViewCellStyle LongShortGreenRed(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
    {
        try
        {
            if (rowValue == null || rowValue is not DisplayPosition p) return cellStyle;

            // The style is copied so the grid's shared style object is not modified.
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
                // A flat (zero) quantity keeps the default colours.
                return cellStyle;
            }
            return style;
        }
        catch (Exception ex)
        {
            // Not awaited because this callback is synchronous.
            WinFormsServiceProvider.Logger?.Error(ex, "LongShortGreenRed");
            return cellStyle;
        }
    }
    private DataGridViewCellStyle LiquidationPriceColor(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
    {
        try
        {
            // A null liquidation price keeps the default style. Any non-null value is shown in
            // bold orange.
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
    private bool CanEditLeverage(object displayRow)
    {
        // Anything other than a position display row is not editable.
        if (displayRow == null || displayRow is not DisplayRow<DisplayPosition> p) return false;
        var r = p.Row;
        return r.CanEditLeverage;
    }

    #endregion DGV Cell style callbacks	
}
