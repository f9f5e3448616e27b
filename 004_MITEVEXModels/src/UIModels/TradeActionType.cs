/*
 * Kinds of trade action, split by algo versus direct order and by position closing.
 */
namespace MITEVEX.Models.UIModels;

public enum TradeActionType
{
    AlgoTradeAction,
    ClosePositionAlgoTradeAction,
    ClosePositionPlaceOrderTradeAction,
    PlaceOrderTradeAction,
}
