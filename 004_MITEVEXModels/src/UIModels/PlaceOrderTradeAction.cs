/*
 * Trade action wrapping one order: side, volume, reduce-only flag and symbol are read from that
 * order, and Update writes the new values back into the same order. The subclass adds a list of
 * correctly sized orders alongside the main one.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.UIModels;

public class PlaceOrderTradeAction : TradeAction
{
    public PlaceOrderTradeAction(ApiKeyDTO apiKeyDTO, AccountInstrumentDTO accountInstrument, SWPlaceOrder order)
    {
        ApiKeyDTO = apiKeyDTO;
        // Reads apiKeyDTO.ExchangeName, so a null key throws here.
        ExchangeName = apiKeyDTO.ExchangeName;
        AccountInstrument = accountInstrument;
        Order = order;
    }

    public TradeConfirmationKind TradeConfirmationKind { get; init; }
    public SWPlaceOrder Order { get; }
    public override TradeActionType ActionType => TradeActionType.PlaceOrderTradeAction;
    public override BuySell BuySell => Order.BuySell;
    public override OrderSide OrderSide => Order.OrderSide;
    public override decimal OrderVolume => Order.Quantity;
    public override bool ReduceOnly => Order.ReduceOnly;
    public override string SymbolSW => Order.SymbolSW;
    /// <summary>
    /// Labels the order by its runtime type, with the first matching case winning; any other order
    /// type shows as Unknown.
    /// </summary>
    public override string Type => Order switch
    {
        SWPlaceLimitOrder _ => "Limit",
        SWPlaceMarketOrder _ => "Market",
        SWPlaceMaxPercentSlippageIOCLimitOrder _ => "Limit IOC",
        _ => "Unknown"
    };

    public override void Update(UpdateTradeActionParameters updateTradeAction)
    {
        Order.OrderSide = updateTradeAction.GetOrderSide();
        // Reduce-only is cleared in hedge mode and otherwise copied from the update.
        Order.ReduceOnly = updateTradeAction is not null && !updateTradeAction.IsHedgeMode ? updateTradeAction.IsReduceOnly : false;
        Order.Quantity = updateTradeAction.GetOrderVolumeBasedOnBuySell();
    }
}


public class PlaceOrderTradeActionWithCorrectlySizedOrders : PlaceOrderTradeAction
{
    public PlaceOrderTradeActionWithCorrectlySizedOrders(ApiKeyDTO apiKeyDTO, AccountInstrumentDTO accountInstrument, SWPlaceOrder order, List<SWPlaceOrder> correctlySizedOrders) :
        base(apiKeyDTO, accountInstrument, order)
    {
        CorrectlySizedOrders = correctlySizedOrders;
    }

    public List<SWPlaceOrder> CorrectlySizedOrders { get; private set; }
    /// <summary>
    /// True only with two or more orders; an empty list or a single order counts as not multiple.
    /// </summary>
    public bool IsMultipleOrders => CorrectlySizedOrders.Count > 1;
}
