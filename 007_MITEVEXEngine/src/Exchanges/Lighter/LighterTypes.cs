/*
 * JSON shapes for Lighter exchange messages, mapped to short wire keys through JsonPropertyName.
 * Execution, cancel and modify event infos nest LighterOrderEventInfo and LighterTradeEventInfo
 * values, and each carries an optional AppError string. Two subscription request classes, a public
 * one and a private one that adds Auth, build their own outgoing text in Json through
 * SWSerializer.SerializeIgnoreNull. LighterTrade holds a trade record with snake_case keys.
 */
using System.Text.Json.Serialization;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Sockets;

namespace MITEVEX.Engine.Exchanges.Lighter;

// ── Event Info types ─────────────────────────────────────────────────────────

public class LighterTradeEventInfo
{
    /// <summary>
    /// Price is a uint and Size a long, so event trades carry whole-number values, unlike
    /// LighterTrade below, which uses decimal? for its price and size.
    /// </summary>
    [JsonPropertyName("p")]
    public uint Price { get; set; }

    [JsonPropertyName("s")]
    public long Size { get; set; }

    [JsonPropertyName("tf")]
    public int TakerFee { get; set; }

    [JsonPropertyName("mf")]
    public int MakerFee { get; set; }
}

public class LighterOrderExecutionEventInfo
{
    [JsonPropertyName("m")]
    public short MarketId { get; set; }

    /// <summary>
    /// Trade, MakerOrder and TakerOrder are nullable, so a payload without "t", "mo" or "to" leaves
    /// them null; callers must check before reading them.
    /// </summary>
    [JsonPropertyName("t")]
    public LighterTradeEventInfo? Trade { get; set; }

    [JsonPropertyName("mo")]
    public LighterOrderEventInfo? MakerOrder { get; set; }

    [JsonPropertyName("to")]
    public LighterOrderEventInfo? TakerOrder { get; set; }

    [JsonPropertyName("ae")]
    public string? AppError { get; set; }
}

public class LighterCancelOrderEventInfo
{
    [JsonPropertyName("a")]
    public long AccountId { get; set; }

    [JsonPropertyName("i")]
    public long OrderIndex { get; set; }

    /// <summary>
    /// ClientOrderIndex comes from key "u" and is a different value from OrderIndex, which comes
    /// from "i".
    /// </summary>
    [JsonPropertyName("u")]
    public long ClientOrderIndex { get; set; }

    [JsonPropertyName("ae")]
    public string? AppError { get; set; }
}

public class LighterModifyOrderEventInfo
{
    [JsonPropertyName("m")]
    public short MarketId { get; set; }

    [JsonPropertyName("oo")]
    public LighterOrderEventInfo? OldOrder { get; set; }

    [JsonPropertyName("no")]
    public LighterOrderEventInfo? NewOrder { get; set; }

    [JsonPropertyName("ae")]
    public string? AppError { get; set; }
}

// ── Client subscription requests ──────────────────────────────────────────────

internal class LighterWebSocketSubscriptionRequest : BosSocketRequestBase
{
    /// <summary>
    /// SubscribeType and Channel start as string.Empty rather than null, so they are never null
    /// when Json is built.
    /// </summary>
    [JsonPropertyName("type")]
    public string SubscribeType { get; set; } = string.Empty;

    [JsonPropertyName("channel")]
    public string Channel { get; set; } = string.Empty;

    public LighterWebSocketSubscriptionRequest(BosSocketRequestType requestType) : base(requestType) { }

    [JsonIgnore]
    public override string Json => SWSerializer.SerializeIgnoreNull(this);
}

internal class LighterPrivateWebSocketSubscriptionRequest : LighterWebSocketSubscriptionRequest
{
    [JsonPropertyName("auth")]
    public string Auth { get; set; } = string.Empty;

    public LighterPrivateWebSocketSubscriptionRequest(BosSocketRequestType requestType) : base(requestType) { }

    /// <summary>
    /// Repeating the base override here makes this typed as the derived class at the call, so a
    /// serializer that uses the argument's static type still sees Auth.
    /// </summary>
    [JsonIgnore]
    public override string Json => SWSerializer.SerializeIgnoreNull(this);
}


internal class LighterTrade
{
    [JsonPropertyName("trade_id")]
    public long TradeId { get; set; }

    [JsonPropertyName("tx_hash")]
    public string? TxHash { get; set; }

    [JsonPropertyName("type")]
    public string? Type { get; set; }

    [JsonPropertyName("market_id")]
    public int MarketId { get; set; }

    /// <summary>
    /// Size, Price and UsdAmount are nullable decimals, so a missing or null value stays null
    /// instead of becoming zero.
    /// </summary>
    [JsonPropertyName("size")]
    public decimal? Size { get; set; }

    [JsonPropertyName("price")]
    public decimal? Price { get; set; }

    [JsonPropertyName("usd_amount")]
    public decimal? UsdAmount { get; set; }

    [JsonPropertyName("ask_id")]
    public long AskId { get; set; }

    [JsonPropertyName("bid_id")]
    public long BidId { get; set; }

    [JsonPropertyName("ask_account_id")]
    public long AskAccountId { get; set; }

    [JsonPropertyName("bid_account_id")]
    public long BidAccountId { get; set; }

    [JsonPropertyName("is_maker_ask")]
    public bool IsMakerAsk { get; set; }

    [JsonPropertyName("block_height")]
    public long BlockHeight { get; set; }

    /// <summary>
    /// TimeStamp is kept as a raw long; no unit conversion happens in this type.
    /// </summary>
    [JsonPropertyName("timestamp")]
    public long TimeStamp { get; set; }
}
