/*
 * Names of data channels: reference data, market data, account data, bot and algo logs and
 * feedback, automation events, server health, and rate limits. The values are implicit, so
 * inserting a member in the middle shifts the number of every member after it.
 */
namespace MITEVEX.Models.EngineModels;

public enum SWChannel
{
    Currencies,
    Instruments,
    CurrencyConverterPrices,
    BBOs,
    FullOrderbookSnapshots,
    FullOrderbookDeltas,
    MarketCandles,
    Orderbooks,
    Prices,
    TradeMetadata,
    Trades,
    Balances,
    Positions,
    Orders,
    Fills,
    ReconFeedback,
    AccountInstruments,
    BotLogs,
    BotInfo,
    BotFeedback,
    BotOrders,
    BotOrderPlacementFeedback,
    BotFeedbackSnapshots,
    SpreadOrderbookSnapshots,
    SpreaderBotCandles,
    AlgoLogs,
    AlgoInfo,
    AlgoOrderPlacementFeedback,
    AlgoOrders,
    AlgoFeedback,
    AutomationAddUpdateRemove,
    AutomationFeedback,
    AutomationConditionUpdate,
    AutomationUpdate,
    AutomationReadyStateChanged,
    ServerHealth,
    RateLimits
}
