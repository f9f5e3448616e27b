/*
 * Correctly sized place-order action bound to the position it is meant to close, with its own
 * action type.
 */
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Models.UIModels;

public class ClosePositionPlaceOrderTradeAction : PlaceOrderTradeActionWithCorrectlySizedOrders
{
    public ClosePositionPlaceOrderTradeAction(ApiKeyDTO apiKeyDTO, AccountInstrumentDTO instrument, SWPlaceOrder order, List<SWPlaceOrder> correctlySizedOrders, SWPositionDTO position)
        : base(apiKeyDTO, instrument, order, correctlySizedOrders)
    {
        Position = position;
    }

    /// <summary>
    /// Takes the key, instrument and Order from an existing action; TradeConfirmationKind is
    /// init-only and is not passed along, so it stays at its default.
    /// </summary>
    public ClosePositionPlaceOrderTradeAction(PlaceOrderTradeAction placeOrderTradeAction, List<SWPlaceOrder> correctlySizedOrders, SWPositionDTO position)
        : this(placeOrderTradeAction.ApiKeyDTO, placeOrderTradeAction.AccountInstrument, placeOrderTradeAction.Order, correctlySizedOrders, position)
    {
    }

    public override TradeActionType ActionType => TradeActionType.ClosePositionPlaceOrderTradeAction;
    public SWPositionDTO Position { get; private set; }
}
