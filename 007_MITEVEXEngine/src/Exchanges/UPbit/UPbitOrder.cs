using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.UPbit;

public enum UPbitMarkets
{
    None,
    KRW,
    BTC,
    USDT
}

public class UPbitMarket
{
    [JsonPropertyName("market")]
    public string Market { get; set; }

    [JsonPropertyName("english_name")]
    public string EnglishName { get; set; }
}

public class UPbitTickerRest
{
    [JsonPropertyName("market")]
    public string Market { get; set; }

    [JsonPropertyName("trade_price")]
    public decimal? TradePrice { get; set; }

    [JsonPropertyName("acc_trade_volume_24h")]
    public decimal? AccTradeVolume24h { get; set; }

    [JsonPropertyName("timestamp")]
    public long Timestamp { get; set; }
}

/// <summary>
/// Order as returned by the REST order endpoints; Trades is filled only by the single-order query.
/// </summary>
public class UPbitOrder
{
    [JsonIgnore]
    public DateTime? RestRequestTimeUTC { get; set; }

    [JsonPropertyName("uuid")]
    public string UUID { get; set; }

    [JsonPropertyName("side")]
    public string Side { get; set; }

    [JsonPropertyName("ord_type")]
    public string OrderType { get; set; }

    [JsonPropertyName("price")]
    public decimal? Price { get; set; }

    [JsonPropertyName("state")]
    public string State { get; set; }

    [JsonPropertyName("market")]
    public string Market { get; set; }

    [JsonPropertyName("created_at")]
    public DateTime CreatedAt { get; set; }

    [JsonPropertyName("volume")]
    public decimal? Volume { get; set; }

    [JsonPropertyName("executed_volume")]
    public decimal? ExecutedVolume { get; set; }

    [JsonPropertyName("paid_fee")]
    public decimal PaidFee { get; set; }

    [JsonPropertyName("trades_count")]
    public int TradesCount { get; set; }

    [JsonPropertyName("time_in_force")]
    public string TimeInForce { get; set; }

    [JsonPropertyName("identifier")]
    public string Identifier { get; set; }

    [JsonPropertyName("trades")]
    public List<UPbitOrderTrade> Trades { get; set; } = [];
}

public class UPbitOrderTrade
{
    [JsonPropertyName("uuid")]
    public string UUID { get; set; }

    [JsonPropertyName("price")]
    public decimal Price { get; set; }

    [JsonPropertyName("volume")]
    public decimal Volume { get; set; }

    [JsonPropertyName("created_at")]
    public DateTime CreatedAt { get; set; }
}

/// <summary>
/// Reply of the order-chance endpoint: what a market accepts.
/// </summary>
public class UPbitAvailableOrderInformation
{
    [JsonPropertyName("market")]
    public UPbitOrderChanceMarket Market { get; set; }
}

public class UPbitOrderChanceMarket
{
    [JsonPropertyName("id")]
    public string Id { get; set; }

    [JsonPropertyName("ask_types")]
    public List<string> AskTypes { get; set; } = [];

    [JsonPropertyName("bid_types")]
    public List<string> BidTypes { get; set; } = [];

    [JsonPropertyName("bid")]
    public UPbitOrderChanceSide Bid { get; set; }

    [JsonPropertyName("ask")]
    public UPbitOrderChanceSide Ask { get; set; }
}

public class UPbitOrderChanceSide
{
    [JsonPropertyName("currency")]
    public string Currency { get; set; }

    [JsonPropertyName("min_total")]
    public decimal MinTotal { get; set; }
}
