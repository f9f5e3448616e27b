namespace MITEVEX.Engine.Exchanges.UPbit;

/// <summary>
/// The raw text a socket message was parsed from.
/// </summary>
public interface IUPbitBaseMessageString
{
    string ReceivedMessageString { get; set; }
}

public interface IUPbitTickerSocketMessage
{
    string Code { get; set; }
    decimal? TradePrice { get; set; }
    decimal? AccTradeVolume24h { get; set; }
}

/// <summary>
/// A public trade, from the REST trade list or the trade socket.
/// </summary>
public interface IUPbitPublicTrade
{
    string Code { get; set; }
    long Timestamp { get; set; }
    decimal? TradePrice { get; set; }
    decimal? TradeVolume { get; set; }
    string AskBid { get; set; }
    long? SequentialId { get; set; }
}

public interface IUPbitTradeSocketMessage : IUPbitPublicTrade
{
    string StreamType { get; set; }
}

public interface IUPbitOrderbookSocketMessage
{
    string Code { get; set; }
    long Timestamp { get; set; }
    decimal? Level { get; set; }
    List<UPbitOrderbookUnit> OrderbookUnits { get; set; }
}

public interface IUPbitAsset
{
    DateTime? RestRequestTimeUTC { get; set; }
    string Currency { get; set; }
    decimal Balance { get; set; }
}

public interface IUPbitMyAssetSocketMessage
{
    List<UPbitAsset> Assets { get; set; }
    long Timestamp { get; set; }
}

public interface IUPbitMyOrderSocketMessage : IUPbitBaseMessageString
{
    string Code { get; set; }
    string UUID { get; set; }
    string Identifier { get; set; }
    string AskBid { get; set; }
    string OrderType { get; set; }
    string State { get; set; }
    string TimeInForce { get; set; }
    decimal? Price { get; set; }
    decimal? AvgPrice { get; set; }
    decimal? Volume { get; set; }
    decimal? RemainingVolume { get; set; }
    decimal? ExecutedVolume { get; set; }
    decimal? ExecutedFunds { get; set; }
    decimal? PaidFee { get; set; }
    int? TradesCount { get; set; }
    string TradeUUID { get; set; }
    bool? IsMaker { get; set; }
    long? OrderTimestamp { get; set; }
    long Timestamp { get; set; }
}

public interface IUPbitWebSocketSubscriptionField
{
}
