using System.Text.Json;
using System.Text.Json.Serialization;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Sockets;

namespace MITEVEX.Engine.Exchanges.KrakenSpot;

/// <summary>
/// Envelope of every REST reply: {"error": [...], "result": ...}.
/// </summary>
public class KrakenSpotResponse<T>
{
    [JsonPropertyName("error")]
    public List<string> Errors { get; set; } = new List<string>();

    [JsonPropertyName("result")]
    public T Result { get; set; }
}

/// <summary>
/// Result of GET /0/public/Time: {"unixtime": s, "rfc1123"}.
/// </summary>
public class KrakenSpotServerTime
{
    [JsonPropertyName("unixtime")]
    public long Unixtime { get; set; }
}

public class KrakenSpotSystemStatus
{
    [JsonPropertyName("status")]
    public string Status { get; set; }

    [JsonPropertyName("timestamp")]
    public string Timestamp { get; set; }
}

public class KrakenSpotAssetInfo
{
    [JsonPropertyName("aclass")]
    public string AssetClass { get; set; }

    [JsonPropertyName("altname")]
    public string AlternateName { get; set; }

    [JsonPropertyName("decimals")]
    public int Decimals { get; set; }

    [JsonPropertyName("display_decimals")]
    public int DisplayDecimals { get; set; }
}

public class KrakenSpotAsset : KrakenSpotAssetInfo
{
    public string AssetName { get; set; }
}

public class KrakenSpotTradeableAssetInfo
{
    [JsonPropertyName("altname")]
    public string AlternateName { get; set; }

    [JsonPropertyName("wsname")]
    public string WebSocketPairName { get; set; }

    [JsonPropertyName("aclass_base")]
    public string AssetClassBase { get; set; }

    [JsonPropertyName("base")]
    public string Base { get; set; }

    [JsonPropertyName("aclass_quote")]
    public string AssetClassQuote { get; set; }

    [JsonPropertyName("quote")]
    public string Quote { get; set; }

    [JsonPropertyName("pair_decimals")]
    public int PairDecimals { get; set; }

    [JsonPropertyName("lot_decimals")]
    public int LotDecimals { get; set; }

    [JsonPropertyName("lot_multiplier")]
    public int LotMultiplier { get; set; }

    [JsonPropertyName("leverage_buy")]
    public int[] LeverageBuy { get; set; } = [];

    [JsonPropertyName("leverage_sell")]
    public int[] LeverageSell { get; set; } = [];

    [JsonPropertyName("fee_volume_currency")]
    public string FeeVolumeCurrency { get; set; }

    [JsonPropertyName("margin_call")]
    public int MarginCall { get; set; }

    [JsonPropertyName("margin_stop")]
    public int MarginStop { get; set; }

    [JsonPropertyName("ordermin")]
    public decimal? OrderMin { get; set; }

    /// <summary>
    /// Taker fee schedule: [volume, percent fee] pairs.
    /// </summary>
    [JsonPropertyName("fees")]
    public List<List<decimal>> Fees { get; set; }

    [JsonPropertyName("fees_maker")]
    public List<List<decimal>> FeesMaker { get; set; }
}

public class KrakenSpotTradeableAsset : KrakenSpotTradeableAssetInfo
{
    public string AssetName { get; set; }
}

/// <summary>
/// One currency of /0/private/BalanceEx.
/// </summary>
public class KrakenSpotExtendedBalance
{
    [JsonPropertyName("balance")]
    public decimal? Balance { get; set; }

    [JsonPropertyName("hold_trade")]
    public decimal? HeldForTrading { get; set; }

    [JsonPropertyName("credit")]
    public decimal? Credit { get; set; }

    [JsonPropertyName("credit_used")]
    public decimal? CreditUsed { get; set; }
}

public class KrakenSpotBalance
{
    public string Coin { get; set; }
    public decimal WalletBalance { get; set; }
    public decimal? AvailableBalance { get; set; }
    public DateTime? RestRequestTimeUTC { get; set; }
}

/// <summary>
/// One position of /0/private/OpenPositions (docalcs=true); the position id is the key it came under.
/// </summary>
public class KrakenSpotPositionInfo
{
    [JsonIgnore]
    public string TradeID { get; set; }

    [JsonPropertyName("ordertxid")]
    public string OrderTxId { get; set; }

    [JsonPropertyName("posstatus")]
    public string PosStatus { get; set; }

    [JsonPropertyName("pair")]
    public string Pair { get; set; }

    [JsonPropertyName("time")]
    public decimal Time { get; set; }

    [JsonPropertyName("type")]
    public string Type { get; set; }

    [JsonPropertyName("ordertype")]
    public string OrderType { get; set; }

    [JsonPropertyName("cost")]
    public decimal Cost { get; set; }

    [JsonPropertyName("fee")]
    public decimal Fee { get; set; }

    [JsonPropertyName("vol")]
    public decimal Volume { get; set; }

    [JsonPropertyName("vol_closed")]
    public decimal VolumeClosed { get; set; }

    [JsonPropertyName("margin")]
    public decimal Margin { get; set; }

    [JsonPropertyName("value")]
    public decimal Value { get; set; }

    [JsonPropertyName("net")]
    public decimal Net { get; set; }
}

/// <summary>
/// /0/private/OpenOrders: orders keyed by txid, each read by KrakenSpotOrder.
/// </summary>
public class KrakenSpotOpenOrdersResult
{
    [JsonPropertyName("open")]
    public Dictionary<string, object> OpenOrders { get; set; } = new Dictionary<string, object>();
}

/// <summary>
/// One trade of /0/private/TradesHistory; the trade id is the key it came under.
/// </summary>
public class KrakenSpotTradeObject
{
    [JsonIgnore]
    public string TradeID { get; set; }

    [JsonPropertyName("ordertxid")]
    public string OrderTxId { get; set; }

    [JsonPropertyName("postxid")]
    public string PosTxId { get; set; }

    [JsonPropertyName("pair")]
    public string Pair { get; set; }

    [JsonPropertyName("time")]
    public decimal Time { get; set; }

    [JsonPropertyName("type")]
    public string Type { get; set; }

    [JsonPropertyName("ordertype")]
    public string OrderType { get; set; }

    [JsonPropertyName("price")]
    public decimal Price { get; set; }

    [JsonPropertyName("cost")]
    public decimal Cost { get; set; }

    [JsonPropertyName("fee")]
    public decimal Fee { get; set; }

    [JsonPropertyName("vol")]
    public decimal Volume { get; set; }

    [JsonPropertyName("margin")]
    public decimal Margin { get; set; }

    [JsonPropertyName("maker")]
    public bool Maker { get; set; }
}

public class KrakenSpotHistoricalTrades
{
    [JsonPropertyName("trades")]
    public Dictionary<string, KrakenSpotTradeObject> Trades { get; set; } = new Dictionary<string, KrakenSpotTradeObject>();

    [JsonPropertyName("count")]
    public int Count { get; set; }
}

public class KrakenSpotAuthToken
{
    [JsonPropertyName("token")]
    public string Token { get; set; }

    [JsonPropertyName("expires")]
    public int? Expires { get; set; }
}

/// <summary>
/// Parameters of /0/private/AddOrder, and one order of AddOrderBatch.
/// </summary>
public class KrakenSpotPlaceOrder
{
    [JsonPropertyName("userref")]
    public string UserRef { get; set; }

    [JsonPropertyName("pair")]
    public string Pair { get; set; }

    [JsonPropertyName("ordertype")]
    public string OrderType { get; set; }

    [JsonPropertyName("type")]
    public string Type { get; set; }

    [JsonPropertyName("volume")]
    public decimal? Volume { get; set; }

    [JsonPropertyName("price")]
    public decimal? Price { get; set; }

    [JsonPropertyName("oflags")]
    public string OFlags { get; set; }

    [JsonPropertyName("timeinforce")]
    public string TimeInForce { get; set; }
}

public class KrakenSpotOrderPlacementFeedback
{
    [JsonPropertyName("txid")]
    public string[] TradeID { get; set; } = [];

    [JsonPropertyName("descr")]
    public KrakenSpotOrderPlacementDescription Description { get; set; }

    [JsonPropertyName("error")]
    public string Error { get; set; }
}

public class KrakenSpotOrderPlacementDescription
{
    [JsonPropertyName("order")]
    public string Order { get; set; }

    [JsonPropertyName("close")]
    public string Close { get; set; }
}

public class KrakenSpotBatchPlacement
{
    [JsonPropertyName("nonce")]
    public string Nonce { get; set; }

    [JsonPropertyName("pair")]
    public string Pair { get; set; }

    [JsonPropertyName("deadline")]
    public DateTime? Deadline { get; set; }

    [JsonPropertyName("orders")]
    public List<KrakenSpotPlaceOrder> Orders { get; set; } = new List<KrakenSpotPlaceOrder>();
}

public class KrakenSpotBatchOrderResult
{
    [JsonPropertyName("txid")]
    public string TradeID { get; set; }

    [JsonPropertyName("descr")]
    public KrakenSpotOrderPlacementDescription Description { get; set; }

    [JsonPropertyName("error")]
    public string Error { get; set; }
}

public class KrakenSpotBatchOrderPlacementFeedback
{
    [JsonPropertyName("orders")]
    public List<KrakenSpotBatchOrderResult> Orders { get; set; } = new List<KrakenSpotBatchOrderResult>();
}

public class KrakenSpotBatchOrderCancel
{
    [JsonPropertyName("nonce")]
    public string Nonce { get; set; }

    [JsonPropertyName("orders")]
    public List<string> OrderIds { get; set; } = new List<string>();
}

/// <summary>
/// Parameters of /0/private/EditOrder, sent under their lower-cased property names.
/// </summary>
public class KrakenSpotEditOrder
{
    public string Txid { get; set; }
    public string Pair { get; set; }
    public decimal? Volume { get; set; }
    public decimal? Price { get; set; }
}

public class KrakenSpotEditOrderFeedback
{
    [JsonPropertyName("status")]
    public string Status { get; set; }

    [JsonPropertyName("txid")]
    public string TxId { get; set; }

    [JsonPropertyName("originaltxid")]
    public string OriginalTxId { get; set; }

    [JsonPropertyName("volume")]
    public decimal? Volume { get; set; }

    [JsonPropertyName("price")]
    public decimal? Price { get; set; }

    [JsonPropertyName("orders_cancelled")]
    public int? OrdersCancelled { get; set; }
}

/// <summary>
/// {"event": "systemStatus"} sent on connection.
/// </summary>
public class KrakenSpotSystemStatusMessage
{
    [JsonPropertyName("event")]
    public string Event { get; set; }

    [JsonPropertyName("connectionID")]
    public string ConnectionId { get; set; }

    [JsonPropertyName("status")]
    public string Status { get; set; }

    [JsonPropertyName("version")]
    public string Version { get; set; }
}

public class KrakenSpotSocketSubscription
{
    [JsonPropertyName("name")]
    public string Name { get; set; }

    [JsonPropertyName("depth")]
    public string Depth { get; set; }

    [JsonPropertyName("maxratecount")]
    public int MaxRateCount { get; set; }
}

/// <summary>
/// {"event": "subscriptionStatus"}: the reply to a subscribe or unsubscribe.
/// </summary>
public class KrakenSpotSocketEvent
{
    [JsonPropertyName("event")]
    public string Event { get; set; }

    [JsonPropertyName("channelID")]
    public string ChannelID { get; set; }

    [JsonPropertyName("channelName")]
    public string ChannelName { get; set; }

    [JsonPropertyName("pair")]
    public string Pair { get; set; }

    [JsonPropertyName("status")]
    public string Status { get; set; }

    [JsonPropertyName("errorMessage")]
    public string ErrorMessage { get; set; }

    [JsonPropertyName("subscription")]
    public KrakenSpotSocketSubscription Subscription { get; set; }
}

/// <summary>
/// {"event": "subscribe"|"unsubscribe", "pair": [...], "subscription": {...}}.
/// </summary>
public class KrakenSpotPublicSubscriptionRequest : BosSocketRequestBase
{
    public KrakenSpotPublicSubscriptionRequest(BosSocketRequestType requestType) : base(requestType)
    {
    }

    [JsonPropertyName("event")]
    public string Event { get; set; }

    [JsonPropertyName("pair")]
    public List<string> Pair { get; set; } = new List<string>();

    [JsonPropertyName("subscription")]
    public Dictionary<string, object> Params { get; set; } = new Dictionary<string, object>();

    [JsonIgnore]
    public override string Json => SWSerializer.Serialize(this);
}

/// <summary>
/// {"event": "subscribe"|"unsubscribe", "subscription": {"name", "token", ...}}.
/// </summary>
public class KrakenSpotPrivateSubscriptionRequest : BosSocketRequestBase
{
    public KrakenSpotPrivateSubscriptionRequest(BosSocketRequestType requestType) : base(requestType)
    {
    }

    [JsonPropertyName("event")]
    public string Event { get; set; }

    [JsonPropertyName("subscription")]
    public Dictionary<string, object> Params { get; set; } = new Dictionary<string, object>();

    [JsonIgnore]
    public override string Json => SWSerializer.Serialize(this);
}

/// <summary>
/// A socket subscription with the channel id the exchange gave it, by which its data arrives.
/// </summary>
public class KrakenSpotPublicSocketSubscription : BosSocketSubscriptionBase
{
    public int ChannelID { get; set; }
    public string ChannelName { get; set; }
}

/// <summary>
/// Layout is [[{txid: {order}}, ...], "openOrders", {"sequence": n}]; each order is read by KrakenSpotOrder.
/// </summary>
public class KrakenSpotOpenOrdersMessage
{
    public KrakenSpotOpenOrdersMessage(JsonElement? tokenArray)
    {
        var jsonArray = tokenArray.Value;
        Orders = jsonArray[0].EnumerateArray()
            .SelectMany(x => x.EnumerateObject())
            .Select(p => new KrakenSpotOrder(p.Name, p.Value))
            .ToList();
        ChannelName = jsonArray[1].GetString();
    }

    public string ChannelName { get; private set; }

    public List<KrakenSpotOrder> Orders { get; private set; }
}
