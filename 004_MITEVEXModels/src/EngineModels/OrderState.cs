namespace MITEVEX.Models.EngineModels;

/// <summary>
/// Values are implicit and positional, so inserting a member shifts the numeric value of every
/// later state.
/// </summary>
public enum OrderState
{
    Unknown,
    Received,
    Open,
    PartFilled,
    Filled,
    Untriggered, // This is to mark an order as placed but has not been sent to be executed for triggered orders
    Rejected, //The order was rejected
    Cancelling, // The user has requested to cancel the order. It is still onchain 
    Cancelled,
    Closed //This applies to position TP/SL orders that have been cancelled because the position is now closed or orders that are cancelled because TimeInForce.IOC has not been filled.
}
