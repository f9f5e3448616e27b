using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Lighter;

// ── REST responses ───────────────────────────────────────────────────────────

public class LighterRestResponseBase
{
    [JsonPropertyName("code")]
    public int Code { get; set; }

    [JsonPropertyName("message")]
    public string? Message { get; set; }
}

public class LighterError
{
    [JsonPropertyName("code")]
    public int Code { get; set; }

    [JsonPropertyName("message")]
    public string? Message { get; set; }
}

public class LighterMainetStatus
{
    [JsonPropertyName("status")]
    public int Status { get; set; }
}

public class LighterMarket
{
    [JsonPropertyName("symbol")]
    public string Symbol { get; set; } = string.Empty;

    [JsonPropertyName("market_index")]
    public int MarketIndex { get; set; }
}

internal class LighterBaseQuote
{
    public string BaseCurrency { get; set; } = string.Empty;
    public string QuoteCurrency { get; set; } = string.Empty;
}

public class LighterAssetDetails : LighterRestResponseBase
{
    [JsonPropertyName("asset_details")]
    public List<LighterAssetDetail> AssetDetails { get; set; } = new();
}

public class LighterAssetDetail
{
    [JsonPropertyName("asset_id")]
    public int AssetId { get; set; }

    [JsonPropertyName("symbol")]
    public string Symbol { get; set; } = string.Empty;

    [JsonPropertyName("decimals")]
    public int Decimals { get; set; }

    [JsonPropertyName("loan_to_value")]
    public decimal? LoanToValue { get; set; }
}

public class LighterOrderBookDetails : LighterRestResponseBase
{
    [JsonPropertyName("order_book_details")]
    public List<LighterPerpOrderbookDetail> PerpOrderBookDetails { get; set; } = new();

    [JsonPropertyName("spot_order_book_details")]
    public List<LighterOrderbookDetail> SpotOrderBookDetails { get; set; } = new();
}

public class LighterOrderbookDetail
{
    [JsonPropertyName("symbol")]
    public string Symbol { get; set; } = string.Empty;

    [JsonPropertyName("market_id")]
    public int MarketId { get; set; }

    [JsonPropertyName("status")]
    public string Status { get; set; } = string.Empty;

    [JsonPropertyName("min_base_amount")]
    public decimal MinBaseAmount { get; set; }

    [JsonPropertyName("min_quote_amount")]
    public decimal MinQuoteAmount { get; set; }

    [JsonPropertyName("order_quote_limit")]
    public decimal? OrderQuoteLimit { get; set; }

    [JsonPropertyName("size_decimals")]
    public int SizeDecimals { get; set; }

    [JsonPropertyName("price_decimals")]
    public int PriceDecimals { get; set; }

    [JsonPropertyName("last_trade_price")]
    public decimal LastTradePrice { get; set; }
}

public class LighterPerpOrderbookDetail : LighterOrderbookDetail
{
    [JsonPropertyName("default_initial_margin_fraction")]
    public int DefaultInitialMarginFraction { get; set; }

    [JsonPropertyName("maintenance_margin_fraction")]
    public int MaintenanceMarginFraction { get; set; }

    [JsonPropertyName("market_config")]
    public LighterMarketConfig? MarketConfig { get; set; }
}

public class LighterMarketConfig
{
    [JsonPropertyName("market_margin_mode")]
    public int MarketMarginMode { get; set; }
}

public class LighterRestTrades : LighterRestResponseBase
{
    [JsonPropertyName("trades")]
    internal List<LighterTrade> Trades { get; set; } = new();
}

public class LighterRestCandles : LighterRestResponseBase
{
    [JsonPropertyName("c")]
    public List<LighterRestCandle> Candles { get; set; } = new();
}

public class LighterRestCandle
{
    [JsonPropertyName("t")]
    public long Timestamp { get; set; }

    [JsonPropertyName("o")]
    public decimal? OpenPrice { get; set; }

    [JsonPropertyName("h")]
    public decimal? HighPrice { get; set; }

    [JsonPropertyName("l")]
    public decimal? LowPrice { get; set; }

    [JsonPropertyName("c")]
    public decimal? ClosePrice { get; set; }

    [JsonPropertyName("O")]
    public decimal? OpenPriceRaw { get; set; }

    [JsonPropertyName("H")]
    public decimal? HighPriceRaw { get; set; }

    [JsonPropertyName("L")]
    public decimal? LowPriceRaw { get; set; }

    [JsonPropertyName("C")]
    public decimal? ClosePriceRaw { get; set; }

    [JsonPropertyName("V")]
    public decimal? QuoteVolume { get; set; }
}

public class LighterRestOrderBookResponse : LighterRestResponseBase
{
    [JsonPropertyName("asks")]
    public List<LighterRestOrderBookOrder> Asks { get; set; } = new();

    [JsonPropertyName("bids")]
    public List<LighterRestOrderBookOrder> Bids { get; set; } = new();
}

public class LighterRestOrderBookOrder
{
    [JsonPropertyName("price")]
    public decimal Price { get; set; }

    [JsonPropertyName("remaining_base_amount")]
    public decimal RemainingBaseAmount { get; set; }
}

public class LighterHistoricalFundingResponse : LighterRestResponseBase
{
    [JsonPropertyName("fundings")]
    public List<LighterHistoricalFundingRate> Fundings { get; set; } = new();
}

public class LighterHistoricalFundingRate
{
    [JsonPropertyName("timestamp")]
    public long Timestamp { get; set; }

    [JsonPropertyName("rate")]
    public decimal? Rate { get; set; }

    [JsonPropertyName("direction")]
    public string? Direction { get; set; }
}

public class LighterAccountsInfo : LighterRestResponseBase
{
    [JsonPropertyName("accounts")]
    public List<LighterAccount>? Accounts { get; set; }
}

public class LighterAccount
{
    [JsonPropertyName("account_index")]
    public long AccountIndex { get; set; }

    [JsonPropertyName("account_type")]
    public int AccountType { get; set; }

    [JsonPropertyName("account_trading_mode")]
    public int AccountTradingMode { get; set; }

    [JsonPropertyName("l1_address")]
    public string L1Address { get; set; } = string.Empty;

    [JsonPropertyName("approved_integrators")]
    public List<LighterApprovedIntegrator>? ApprovedIntegrators { get; set; }

    [JsonPropertyName("assets")]
    public List<LighterAccountAsset> Assets { get; set; } = new();

    [JsonPropertyName("positions")]
    public List<LighterPosition> Positions { get; set; } = new();
}

public class LighterApprovedIntegrator
{
    [JsonPropertyName("account_index")]
    public long AccountIndex { get; set; }

    [JsonPropertyName("max_perps_taker_fee")]
    public long MaxPerpsTakerFee { get; set; }

    [JsonPropertyName("max_perps_maker_fee")]
    public long MaxPerpsMakerFee { get; set; }

    [JsonPropertyName("max_spot_taker_fee")]
    public long MaxSpotTakerFee { get; set; }

    [JsonPropertyName("max_spot_maker_fee")]
    public long MaxSpotMakerFee { get; set; }

    [JsonPropertyName("approval_expiry")]
    public long ApprovalExpiry { get; set; }
}

public class LighterAccountAsset
{
    [JsonPropertyName("symbol")]
    public string Symbol { get; set; } = string.Empty;

    [JsonPropertyName("asset_id")]
    public int AssetId { get; set; }

    [JsonPropertyName("balance")]
    public decimal? Balance { get; set; }

    [JsonPropertyName("locked_balance")]
    public decimal? LockedBalance { get; set; }

    [JsonPropertyName("margin_balance")]
    public decimal? MarginBalance { get; set; }

    [JsonPropertyName("margin_mode")]
    public string? MarginMode { get; set; }
}

public class LighterPosition
{
    [JsonPropertyName("market_id")]
    public int MarketId { get; set; }

    [JsonPropertyName("symbol")]
    public string Symbol { get; set; } = string.Empty;

    [JsonPropertyName("initial_margin_fraction")]
    public decimal? InitialMarginFraction { get; set; }

    [JsonPropertyName("sign")]
    public int Sign { get; set; }

    [JsonPropertyName("position")]
    public decimal? Position { get; set; }

    [JsonPropertyName("avg_entry_price")]
    public decimal? AvgEntryPrice { get; set; }

    [JsonPropertyName("position_value")]
    public decimal? PositionValue { get; set; }

    [JsonPropertyName("unrealized_pnl")]
    public decimal? UnrealizedPnl { get; set; }

    [JsonPropertyName("realized_pnl")]
    public decimal? RealizedPnl { get; set; }

    [JsonPropertyName("liquidation_price")]
    public decimal? LiquidationPrice { get; set; }

    [JsonPropertyName("total_funding_paid_out")]
    public decimal? TotalFundingPaidOut { get; set; }

    [JsonPropertyName("margin_mode")]
    public int MarginMode { get; set; }

    [JsonPropertyName("allocated_margin")]
    public decimal? AllocatedMargin { get; set; }
}

public class LighterAccountLimit : LighterRestResponseBase
{
    [JsonPropertyName("user_tier")]
    public string? UserTierName { get; set; }

    [JsonPropertyName("effective_lit_stakes")]
    public decimal EffectiveLitStakes { get; set; }
}

public class LighterApiKeysInfo : LighterRestResponseBase
{
    [JsonPropertyName("api_keys")]
    public List<LighterApiKeyInfo> ApiKeys { get; set; } = new();
}

public class LighterApiKeyInfo
{
    [JsonPropertyName("api_key_index")]
    public short ApiKeyIndex { get; set; }

    [JsonPropertyName("public_key")]
    public string? PublicKey { get; set; }
}

public class LighterMakerOnlyApiKeys : LighterRestResponseBase
{
    [JsonPropertyName("api_key_indexes")]
    public List<short>? ApiKeyIndexes { get; set; }
}

public class LighterNextNonce : LighterRestResponseBase
{
    [JsonPropertyName("nonce")]
    public long? Nonce { get; set; }
}

public class LighterTxResponse : LighterRestResponseBase
{
    [JsonPropertyName("tx_hash")]
    public string TxHash { get; set; } = string.Empty;

    [JsonPropertyName("volume_quota_remaining")]
    public int VolumeQuotaRemaining { get; set; }
}

public class LighterBatchTxResponse : LighterRestResponseBase
{
    [JsonPropertyName("tx_hash")]
    public List<string> TxHashes { get; set; } = new();

    [JsonPropertyName("volume_quota_remaining")]
    public int VolumeQuotaRemaining { get; set; }
}

public class LighterUserOrdersRestResponse : LighterRestResponseBase
{
    [JsonPropertyName("next_cursor")]
    public string? NextCursor { get; set; }

    [JsonPropertyName("orders")]
    public List<LighterUserOrder> Orders { get; set; } = new();
}

public class LighterTradesRestResponse : LighterRestResponseBase
{
    [JsonPropertyName("next_cursor")]
    public string? NextCursor { get; set; }

    [JsonPropertyName("trades")]
    public List<LighterUserTrade> Trades { get; set; } = new();
}

public class LighterUserOrder
{
    [JsonPropertyName("order_id")]
    public string OrderId { get; set; } = string.Empty;

    [JsonPropertyName("client_order_id")]
    public string ClientOrderId { get; set; } = string.Empty;

    [JsonPropertyName("market_index")]
    public int MarketIndex { get; set; }

    [JsonPropertyName("initial_base_amount")]
    public decimal InitialBaseAmount { get; set; }

    [JsonPropertyName("price")]
    public decimal Price { get; set; }

    [JsonPropertyName("is_ask")]
    public bool IsAsk { get; set; }

    [JsonPropertyName("filled_base_amount")]
    public decimal FilledBaseAmount { get; set; }

    [JsonPropertyName("filled_quote_amount")]
    public decimal FilledQuoteAmount { get; set; }

    [JsonPropertyName("type")]
    public string Type { get; set; } = string.Empty;

    [JsonPropertyName("time_in_force")]
    public string TimeInForce { get; set; } = string.Empty;

    [JsonPropertyName("reduce_only")]
    public bool ReduceOnly { get; set; }

    [JsonPropertyName("trigger_price")]
    public decimal? TriggerPrice { get; set; }

    [JsonPropertyName("status")]
    public string Status { get; set; } = string.Empty;

    [JsonPropertyName("created_at")]
    public long CreatedAt { get; set; }

    [JsonPropertyName("updated_at")]
    public long UpdatedAt { get; set; }
}

public class LighterUserTrade
{
    [JsonPropertyName("trade_id")]
    public long TradeId { get; set; }

    [JsonPropertyName("trade_id_str")]
    public string TradeIdStr { get; set; } = string.Empty;

    [JsonPropertyName("ask_id_str")]
    public string AskIdStr { get; set; } = string.Empty;

    [JsonPropertyName("bid_id_str")]
    public string BidIdStr { get; set; } = string.Empty;

    [JsonPropertyName("size")]
    public decimal? Size { get; set; }

    [JsonPropertyName("price")]
    public decimal? Price { get; set; }

    [JsonPropertyName("is_maker_ask")]
    public bool IsMakerAsk { get; set; }

    [JsonPropertyName("timestamp")]
    public long Timestamp { get; set; }
}

public class LighterAccountTx
{
    [JsonPropertyName("hash")]
    public string Hash { get; set; } = string.Empty;

    [JsonPropertyName("type")]
    public int Type { get; set; }

    [JsonPropertyName("event_info")]
    public string EventInfo { get; set; } = string.Empty;

    [JsonPropertyName("api_key_index")]
    public short ApiKeyIndex { get; set; }
}

public class LighterOrderEventInfo
{
    [JsonPropertyName("a")]
    public long OwnerAccountId { get; set; }

    [JsonPropertyName("i")]
    public long OrderIndex { get; set; }

    [JsonPropertyName("u")]
    public long ClientOrderIndex { get; set; }

    [JsonPropertyName("st")]
    public short Status { get; set; }
}

public class LighterOrderPlacementFeedback
{
    public LighterError? Error { get; set; }
    public short? Status { get; set; }
}

// ── Websocket messages ───────────────────────────────────────────────────────

public class LighterWebSocketMessageBase
{
    [JsonPropertyName("type")]
    public string Type { get; set; } = string.Empty;

    [JsonPropertyName("channel")]
    public string Channel { get; set; } = string.Empty;

    /// <summary>
    /// Channel split on ':', set by the socket after parsing.
    /// </summary>
    [JsonIgnore]
    public string[]? SplitChannel { get; set; }
}

public class LighterOrderBookMessage : LighterWebSocketMessageBase
{
    [JsonPropertyName("timestamp")]
    public long Timestamp { get; set; }

    [JsonPropertyName("order_book")]
    public LighterOrderBook? OrderBook { get; set; }
}

public class LighterOrderBook
{
    [JsonPropertyName("asks")]
    public List<LighterOrderBookLevel> Asks { get; set; } = new();

    [JsonPropertyName("bids")]
    public List<LighterOrderBookLevel> Bids { get; set; } = new();
}

public class LighterOrderBookLevel
{
    [JsonPropertyName("price")]
    public decimal Price { get; set; }

    [JsonPropertyName("size")]
    public decimal? Size { get; set; }
}

public class LighterBBO : LighterWebSocketMessageBase
{
    [JsonPropertyName("nonce")]
    public long Nonce { get; set; }

    [JsonPropertyName("ticker")]
    public LighterTicker Ticker { get; set; } = new();
}

public class LighterTicker
{
    [JsonPropertyName("s")]
    public string Symbol { get; set; } = string.Empty;

    [JsonPropertyName("a")]
    public LighterTickerOrder Ask { get; set; } = new();

    [JsonPropertyName("b")]
    public LighterTickerOrder Bid { get; set; } = new();
}

public class LighterTickerOrder
{
    [JsonPropertyName("price")]
    public decimal? Price { get; set; }

    [JsonPropertyName("size")]
    public decimal? Size { get; set; }
}

internal class LighterWebSocketTrades : LighterWebSocketMessageBase
{
    [JsonPropertyName("trades")]
    public List<LighterTrade> Trades { get; set; } = new();
}

public class LighterWebSocketCandleMessage : LighterWebSocketMessageBase
{
    [JsonPropertyName("c")]
    public List<LighterRestCandle> Candles { get; set; } = new();
}

public abstract class LighterMarketStatBase
{
    [JsonPropertyName("symbol")]
    public string Symbol { get; set; } = string.Empty;

    [JsonPropertyName("index_price")]
    public decimal? IndexPrice { get; set; }

    [JsonPropertyName("last_trade_price")]
    public decimal? LastTradePrice { get; set; }

    [JsonPropertyName("daily_base_token_volume")]
    public decimal? DailyBaseTokenVolume { get; set; }

    [JsonPropertyName("daily_price_low")]
    public decimal? DailyPriceLow { get; set; }

    [JsonPropertyName("daily_price_high")]
    public decimal? DailyPriceHigh { get; set; }

    [JsonPropertyName("daily_price_change")]
    public decimal? DailyPriceChange { get; set; }
}

public class LighterPerpMarketStat : LighterMarketStatBase
{
    [JsonPropertyName("mark_price")]
    public decimal? MarkPrice { get; set; }

    [JsonPropertyName("open_interest")]
    public decimal? OpenInterest { get; set; }

    [JsonPropertyName("current_funding_rate")]
    public decimal? CurrentFundingRate { get; set; }

    [JsonPropertyName("funding_rate")]
    public decimal? FundingRate { get; set; }

    [JsonPropertyName("funding_timestamp")]
    public long FundingTimestamp { get; set; }
}

public class LighterSpotMarketStat : LighterMarketStatBase
{
    [JsonPropertyName("mid_price")]
    public decimal? MidPrice { get; set; }
}

public class LighterPerpMarketStats : LighterWebSocketMessageBase
{
    [JsonPropertyName("market_stats")]
    public Dictionary<string, LighterPerpMarketStat> PerpMarketStats { get; set; } = new();
}

public class LighterSpotMarketStats : LighterWebSocketMessageBase
{
    [JsonPropertyName("spot_market_stats")]
    public Dictionary<string, LighterSpotMarketStat> SpotMarketStats { get; set; } = new();
}

public class LighterAccountAssets : LighterWebSocketMessageBase
{
    [JsonPropertyName("assets")]
    public Dictionary<string, LighterAccountAsset> Assets { get; set; } = new();

    [JsonPropertyName("timestamp")]
    public long TimeStamp { get; set; }
}

public class LighterUserStatsMessage : LighterWebSocketMessageBase
{
    [JsonPropertyName("stats")]
    public LighterUserStats Stats { get; set; } = new();
}

public class LighterUserStats
{
    [JsonPropertyName("account_trading_mode")]
    public int AccountTradingMode { get; set; }

    [JsonPropertyName("cross_stats")]
    public LighterUserCrossStats CrossStats { get; set; } = new();
}

public class LighterUserCrossStats
{
    [JsonPropertyName("collateral")]
    public decimal? Collateral { get; set; }

    [JsonPropertyName("available_balance")]
    public decimal? AvailableBalance { get; set; }
}

public class LighterAccountPositions : LighterWebSocketMessageBase
{
    [JsonPropertyName("positions")]
    public Dictionary<string, LighterPosition> Positions { get; set; } = new();
}

public class LighterUserOrders : LighterWebSocketMessageBase
{
    [JsonPropertyName("orders")]
    public Dictionary<string, List<LighterUserOrder>>? Orders { get; set; }
}

public class LighterUserTrades : LighterWebSocketMessageBase
{
    [JsonPropertyName("trades")]
    public Dictionary<string, List<LighterUserTrade>>? Trades { get; set; }
}

public class LighterTxMessage : LighterWebSocketMessageBase
{
    [JsonPropertyName("txs")]
    public List<LighterAccountTx>? Transactions { get; set; }
}
