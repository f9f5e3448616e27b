using System.Text.Json;
using System.Text.Json.Serialization;
using MessagePack;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Sockets;

namespace MITEVEX.Engine.Exchanges.HyperLiquid
{
    #region Socket envelopes and requests

    /// <summary>
    /// Every socket message is {"channel": ..., "data": ...}.
    /// </summary>
    public class HyperLiquidSocketMessageBase
    {
        [JsonPropertyName("channel")]
        public string Channel { get; set; }
    }

    public class HyperLiquidSocketMessageWithData<T> : HyperLiquidSocketMessageBase
    {
        [JsonPropertyName("data")]
        public T Data { get; set; }
    }

    public class HyperLiquidSocketMessageWithDataList<T> : HyperLiquidSocketMessageBase
    {
        [JsonPropertyName("data")]
        public List<T> Data { get; set; } = new List<T>();
    }

    /// <summary>
    /// The subscription object of a subscribe request, and of its confirmation.
    /// </summary>
    public class HyperLiquidWebsocketPayload
    {
        [JsonPropertyName("type")]
        public string Type { get; set; }

        [JsonPropertyName("coin")]
        public string Coin { get; set; }

        [JsonPropertyName("dex")]
        public string Dex { get; set; }

        [JsonPropertyName("user")]
        public string User { get; set; }

        [JsonPropertyName("nSigFigs")]
        public int? NSigFigs { get; set; }

        [JsonPropertyName("interval")]
        public string Interval { get; set; }

        /// <summary>
        /// The key the socket tracks the subscription under, the same one its messages are counted
        /// under: type, then coin, user, significant figures and interval where given, joined by '|'.
        /// </summary>
        public string GetSubKey()
        {
            var parts = new List<string> { Type };
            if (!string.IsNullOrEmpty(Coin)) parts.Add(Coin);
            if (!string.IsNullOrEmpty(User)) parts.Add(User);
            if (NSigFigs.HasValue) parts.Add(NSigFigs.Value.ToString());
            if (!string.IsNullOrEmpty(Interval)) parts.Add(Interval);
            return string.Join("|", parts);
        }
    }

    public class HyperLiquidWebSocketSubscriptionRequest : BosSocketRequestBase
    {
        public HyperLiquidWebSocketSubscriptionRequest(BosSocketRequestType requestType) : base(requestType)
        {
        }

        public HyperLiquidWebSocketSubscriptionRequest() : base(BosSocketRequestType.Other)
        {
        }

        [JsonPropertyName("method")]
        public string Method { get; set; }

        [JsonPropertyName("subscription")]
        public HyperLiquidWebsocketPayload Subscription { get; set; }

        [JsonIgnore]
        public override string Json => SWSerializer.SerializeIgnoreNull(this);
    }

    public class HyperLiquidPing : BosSocketRequestBase
    {
        public HyperLiquidPing(BosSocketRequestType requestType) : base(requestType)
        {
        }

        [JsonPropertyName("method")]
        public string Method { get; set; } = "ping";

        [JsonIgnore]
        public override string Json => SWSerializer.Serialize(this);
    }

    public class HyperLiquidRequest
    {
        [JsonPropertyName("type")]
        public string Type { get; set; }

        [JsonPropertyName("payload")]
        public HyperLiquidWebsocketPayload Payload { get; set; }
    }

    /// <summary>
    /// {"method": "post", "id": n, "request": {"type": "info"|"action", "payload": ...}}; the reply carries the same id.
    /// </summary>
    public class HyperLiquidWebSocketPostRequest : BosSocketRequestBase
    {
        public HyperLiquidWebSocketPostRequest(BosSocketRequestType requestType, long id) : base(requestType)
        {
            ID = id;
        }

        [JsonPropertyName("method")]
        public string Method { get; set; } = "post";

        [JsonPropertyName("id")]
        public long ID { get; set; }

        [JsonPropertyName("request")]
        public HyperLiquidRequest Request { get; set; }

        [JsonIgnore]
        public override string Json => SWSerializer.SerializeIgnoreNull(this);
    }

    public class HyperLiquidPostResponseJustId
    {
        [JsonPropertyName("id")]
        public long ID { get; set; }
    }

    public class HyperLiquidPostResponsePayload<T>
    {
        [JsonPropertyName("type")]
        public string Type { get; set; }

        [JsonPropertyName("data")]
        public T Data { get; set; }
    }

    public class HyperLiquidPostResponseBody<T>
    {
        [JsonPropertyName("type")]
        public string Type { get; set; }

        [JsonPropertyName("payload")]
        public HyperLiquidPostResponsePayload<T> Payload { get; set; }
    }

    public class HyperLiquidPostResponse<T> : HyperLiquidPostResponseJustId
    {
        [JsonPropertyName("response")]
        public HyperLiquidPostResponseBody<T> Response { get; set; }
    }

    /// <summary>
    /// {"channel": "error", "data": "Already subscribed: {...}"}; the subscription is the JSON after the first colon.
    /// </summary>
    public class HyperLiquidAlreadySubscribedMessage : HyperLiquidSocketMessageBase
    {
        [JsonPropertyName("data")]
        public string Data { get; set; }

        [JsonIgnore]
        public HyperLiquidWebsocketPayload SubscriptionPayload
        {
            get
            {
                int start = Data?.IndexOf('{') ?? -1;
                return start < 0 ? null : SWSerializer.Deserialize<HyperLiquidWebsocketPayload>(Data.Substring(start));
            }
        }
    }

    #endregion

    #region Market data

    public class HyperliquidDex
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("fullName")]
        public string FullName { get; set; }

        [JsonPropertyName("deployer")]
        public string Deployer { get; set; }

        /// <summary>
        /// Position in the perpDexs reply, set by the provider.
        /// </summary>
        [JsonIgnore]
        public int Index { get; set; }
    }

    public class HyperLiquidTrade
    {
        [JsonPropertyName("coin")]
        public string Coin { get; set; }

        [JsonPropertyName("side")]
        public string Side { get; set; }

        [JsonPropertyName("px")]
        public decimal Price { get; set; }

        [JsonPropertyName("sz")]
        public decimal Size { get; set; }

        [JsonPropertyName("time")]
        public long Time { get; set; }

        [JsonPropertyName("hash")]
        public string Hash { get; set; }

        [JsonPropertyName("tid")]
        public long TradeId { get; set; }
    }

    public class HyperLiquidOrderbookLevel
    {
        [JsonPropertyName("px")]
        public decimal Price { get; set; }

        [JsonPropertyName("sz")]
        public decimal Size { get; set; }

        [JsonPropertyName("n")]
        public int NumberOfOrders { get; set; }
    }

    /// <summary>
    /// l2Book: levels[0] are bids, levels[1] asks, best first.
    /// </summary>
    public class HyperLiquidOrderbookMessage
    {
        [JsonPropertyName("coin")]
        public string Coin { get; set; }

        [JsonPropertyName("time")]
        public long Time { get; set; }

        [JsonPropertyName("levels")]
        public List<List<HyperLiquidOrderbookLevel>> Levels { get; set; } = new List<List<HyperLiquidOrderbookLevel>>();

        /// <summary>
        /// The aggregation of the book, worked out by the socket from its prices.
        /// </summary>
        [JsonIgnore]
        public int SignificantFigures { get; set; }
    }

    /// <summary>
    /// bbo: [best bid, best ask], either may be null.
    /// </summary>
    public class HyperLiquidBBO
    {
        [JsonPropertyName("coin")]
        public string Coin { get; set; }

        [JsonPropertyName("time")]
        public long Time { get; set; }

        [JsonPropertyName("bbo")]
        public List<HyperLiquidOrderbookLevel> Levels { get; set; } = new List<HyperLiquidOrderbookLevel>();
    }

    public class HyperLiquidAssetContext
    {
        [JsonPropertyName("coin")]
        public string Coin { get; set; }

        [JsonPropertyName("funding")]
        public decimal? Funding { get; set; }

        [JsonPropertyName("openInterest")]
        public decimal? OpenInterest { get; set; }

        [JsonPropertyName("prevDayPx")]
        public decimal PreviousDayPrice { get; set; }

        [JsonPropertyName("dayNtlVlm")]
        public decimal DayNotionalVolume { get; set; }

        [JsonPropertyName("premium")]
        public decimal? Premium { get; set; }

        [JsonPropertyName("oraclePx")]
        public decimal? OraclePrice { get; set; }

        [JsonPropertyName("markPx")]
        public decimal MarkPrice { get; set; }

        [JsonPropertyName("midPx")]
        public decimal? MidPrice { get; set; }

        [JsonPropertyName("dayBaseVlm")]
        public decimal? DayBaseVolume { get; set; }
    }

    /// <summary>
    /// activeAssetCtx and activeSpotAssetCtx: {"coin", "ctx"}.
    /// </summary>
    public class HyperLiquidAssetContextMessage
    {
        [JsonPropertyName("coin")]
        public string Coin { get; set; }

        [JsonPropertyName("ctx")]
        public HyperLiquidAssetContext AssetContext { get; set; }
    }

    public class HyperliquidCandleData
    {
        [JsonPropertyName("t")]
        public long OpenTime { get; set; }

        [JsonPropertyName("T")]
        public long CloseTime { get; set; }

        [JsonPropertyName("s")]
        public string Symbol { get; set; }

        [JsonPropertyName("i")]
        public string Interval { get; set; }

        [JsonPropertyName("o")]
        public decimal? OpenPrice { get; set; }

        [JsonPropertyName("c")]
        public decimal? ClosePrice { get; set; }

        [JsonPropertyName("h")]
        public decimal? HighPrice { get; set; }

        [JsonPropertyName("l")]
        public decimal? LowPrice { get; set; }

        [JsonPropertyName("v")]
        public decimal? Volume { get; set; }

        [JsonPropertyName("n")]
        public long TradeCount { get; set; }
    }

    public class HyperliquidCandleRequest
    {
        [JsonPropertyName("coin")]
        public string Coin { get; set; }

        [JsonPropertyName("interval")]
        public string Interval { get; set; }

        [JsonPropertyName("startTime")]
        public long StartTime { get; set; }

        [JsonPropertyName("endTime")]
        public long EndTime { get; set; }
    }

    public class HyperLiquidHistoricalFunding
    {
        [JsonPropertyName("coin")]
        public string Coin { get; set; }

        [JsonPropertyName("fundingRate")]
        public decimal FundingRate { get; set; }

        [JsonPropertyName("premium")]
        public decimal Premium { get; set; }

        [JsonPropertyName("time")]
        public long Time { get; set; }
    }

    public class HyperLiquidToken
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("szDecimals")]
        public int SzDecimals { get; set; }

        [JsonPropertyName("weiDecimals")]
        public int WeiDecimals { get; set; }

        [JsonPropertyName("index")]
        public int Index { get; set; }

        [JsonPropertyName("tokenId")]
        public string TokenId { get; set; }

        [JsonPropertyName("isCanonical")]
        public bool IsCanonical { get; set; }
    }

    public class HyperLiquidSpotUniverse
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("tokens")]
        public List<int> Tokens { get; set; } = new List<int>();

        [JsonPropertyName("index")]
        public int Index { get; set; }

        [JsonPropertyName("isCanonical")]
        public bool IsCanonical { get; set; }
    }

    public class HyperLiquidSpotInstrumentResponse
    {
        [JsonPropertyName("universe")]
        public List<HyperLiquidSpotUniverse> Universe { get; set; } = new List<HyperLiquidSpotUniverse>();

        [JsonPropertyName("tokens")]
        public List<HyperLiquidToken> Tokens { get; set; } = new List<HyperLiquidToken>();
    }

    public class HyperLiquidPerpUniverse
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("szDecimals")]
        public int SzDecimals { get; set; }

        [JsonPropertyName("maxLeverage")]
        public decimal MaxLeverage { get; set; }

        [JsonPropertyName("marginTableId")]
        public int MarginTableId { get; set; }

        [JsonPropertyName("onlyIsolated")]
        public bool? OnlyIsolated { get; set; }

        [JsonPropertyName("isDelisted")]
        public bool? IsDelisted { get; set; }

        /// <summary>
        /// Set by the provider: the collateral token of the dex and the asset's position in its universe.
        /// </summary>
        [JsonIgnore]
        public int? CollateralToken { get; set; }

        [JsonIgnore]
        public int Index { get; set; }
    }

    public class HyperLiquidMarginTier
    {
        [JsonPropertyName("lowerBound")]
        public decimal? LowerBound { get; set; }

        [JsonPropertyName("maxLeverage")]
        public decimal MaxLeverage { get; set; }
    }

    public class MarginTableDetails
    {
        [JsonPropertyName("description")]
        public string Description { get; set; }

        [JsonPropertyName("marginTiers")]
        public List<HyperLiquidMarginTier> MarginTiers { get; set; } = new List<HyperLiquidMarginTier>();
    }

    /// <summary>
    /// Reads marginTables, a list of [id, table] pairs, as a dictionary by id.
    /// </summary>
    public class HyperLiquidMarginTablesConverter : JsonConverter<Dictionary<int, MarginTableDetails>>
    {
        public override Dictionary<int, MarginTableDetails> Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var result = new Dictionary<int, MarginTableDetails>();
            using var document = JsonDocument.ParseValue(ref reader);
            if (document.RootElement.ValueKind != JsonValueKind.Array)
                return result;
            foreach (var pair in document.RootElement.EnumerateArray())
                result[pair[0].GetInt32()] = pair[1].Deserialize<MarginTableDetails>(options);
            return result;
        }

        public override void Write(Utf8JsonWriter writer, Dictionary<int, MarginTableDetails> value, JsonSerializerOptions options)
        {
            writer.WriteStartArray();
            foreach (var pair in value)
            {
                writer.WriteStartArray();
                writer.WriteNumberValue(pair.Key);
                JsonSerializer.Serialize(writer, pair.Value, options);
                writer.WriteEndArray();
            }
            writer.WriteEndArray();
        }
    }

    public class HyperLiquidPerpInstrumentResponse
    {
        [JsonPropertyName("universe")]
        public List<HyperLiquidPerpUniverse> Universe { get; set; } = new List<HyperLiquidPerpUniverse>();

        [JsonPropertyName("marginTables")]
        [JsonConverter(typeof(HyperLiquidMarginTablesConverter))]
        public Dictionary<int, MarginTableDetails> MarginTables { get; set; } = new Dictionary<int, MarginTableDetails>();

        [JsonPropertyName("collateralToken")]
        public int? CollateralToken { get; set; }
    }

    public class HyperliquidStatus
    {
        [JsonPropertyName("statuses")]
        public List<object> Statuses { get; set; }

        [JsonPropertyName("time")]
        public long Time { get; set; }
    }

    #endregion

    #region Account

    public class HyperLiquidErrorResponse
    {
        [JsonPropertyName("status")]
        public string Status { get; set; }

        [JsonPropertyName("response")]
        public string ErrorMessage { get; set; }
    }

    public class HyperLiquidHTTPError
    {
        [JsonPropertyName("status")]
        public string Status { get; set; }

        [JsonPropertyName("response")]
        public string Response { get; set; }
    }

    public class HyperLiquidMarginSummary
    {
        [JsonPropertyName("accountValue")]
        public decimal? AccountValue { get; set; }

        [JsonPropertyName("totalNtlPos")]
        public decimal TotalNtlPos { get; set; }

        [JsonPropertyName("totalRawUsd")]
        public decimal TotalRawUsd { get; set; }

        [JsonPropertyName("totalMarginUsed")]
        public decimal TotalMarginUsed { get; set; }
    }

    public class HyperLiquidLeverage
    {
        [JsonPropertyName("type")]
        public string Type { get; set; }

        [JsonPropertyName("value")]
        public decimal Value { get; set; }

        [JsonPropertyName("rawUsd")]
        public decimal? RawUsd { get; set; }
    }

    public class HyperLiquidCumFunding
    {
        [JsonPropertyName("allTime")]
        public decimal AllTime { get; set; }

        [JsonPropertyName("sinceOpen")]
        public decimal SinceOpen { get; set; }

        [JsonPropertyName("sinceChange")]
        public decimal SinceChange { get; set; }
    }

    public class HyperLiquidPosition
    {
        [JsonPropertyName("coin")]
        public string Coin { get; set; }

        [JsonPropertyName("szi")]
        public decimal? Szi { get; set; }

        [JsonPropertyName("leverage")]
        public HyperLiquidLeverage Leverage { get; set; }

        [JsonPropertyName("entryPx")]
        public decimal? EntryPx { get; set; }

        [JsonPropertyName("positionValue")]
        public decimal? PositionValue { get; set; }

        [JsonPropertyName("unrealizedPnl")]
        public decimal? UnrealizedPnl { get; set; }

        [JsonPropertyName("returnOnEquity")]
        public decimal? ReturnOnEquity { get; set; }

        [JsonPropertyName("liquidationPx")]
        public decimal? LiquidationPx { get; set; }

        [JsonPropertyName("marginUsed")]
        public decimal? MarginUsed { get; set; }

        [JsonPropertyName("maxLeverage")]
        public decimal? MaxLeverage { get; set; }

        [JsonPropertyName("cumFunding")]
        public HyperLiquidCumFunding CumFunding { get; set; }
    }

    public class HyperLiquidAssetPosition
    {
        [JsonPropertyName("type")]
        public string Type { get; set; }

        [JsonPropertyName("position")]
        public HyperLiquidPosition Position { get; set; }
    }

    public class ClearinghouseState
    {
        [JsonPropertyName("marginSummary")]
        public HyperLiquidMarginSummary MarginSummary { get; set; }

        [JsonPropertyName("crossMarginSummary")]
        public HyperLiquidMarginSummary CrossMarginSummary { get; set; }

        [JsonPropertyName("crossMaintenanceMarginUsed")]
        public decimal? CrossMaintenanceMarginUsed { get; set; }

        [JsonPropertyName("withdrawable")]
        public decimal Withdrawable { get; set; }

        [JsonPropertyName("assetPositions")]
        public List<HyperLiquidAssetPosition> AssetPositions { get; set; } = new List<HyperLiquidAssetPosition>();

        [JsonPropertyName("time")]
        public long Time { get; set; }
    }

    /// <summary>
    /// A clearinghouse state with the dex and user it belongs to: the clearinghouseState channel
    /// sends it so; for REST the exchange fills them.
    /// </summary>
    public class ClearinghouseStateWrapper
    {
        [JsonPropertyName("dex")]
        public string Dex { get; set; } = "";

        [JsonPropertyName("user")]
        public string User { get; set; }

        [JsonPropertyName("clearinghouseState")]
        public ClearinghouseState ClearinghouseState { get; set; }

        [JsonIgnore]
        public DateTime SWDateTimeReceived { get; set; } = MITEVEX.Engine.Time.SWDateTime.UTCNow;
    }

    public class HyperLiquidBalance
    {
        [JsonPropertyName("coin")]
        public string Coin { get; set; }

        [JsonPropertyName("token")]
        public int Token { get; set; }

        [JsonPropertyName("hold")]
        public decimal Hold { get; set; }

        [JsonPropertyName("total")]
        public decimal Total { get; set; }

        [JsonPropertyName("entryNtl")]
        public decimal? EntryNotional { get; set; }
    }

    public class HyperLiquidBalancesResponse
    {
        [JsonPropertyName("balances")]
        public List<HyperLiquidBalance> Balances { get; set; } = new List<HyperLiquidBalance>();

        [JsonIgnore]
        public DateTime SWTimeReceived { get; set; } = MITEVEX.Engine.Time.SWDateTime.UTCNow;
    }

    /// <summary>
    /// spotState channel: {"user", "spotState": {"balances": [...]}}.
    /// </summary>
    public class HyperliquidSpotState
    {
        [JsonPropertyName("user")]
        public string User { get; set; }

        [JsonPropertyName("spotState")]
        public HyperLiquidBalancesResponse SpotState { get; set; }
    }

    public class HyperLiquidVaultEquity
    {
        [JsonPropertyName("vaultAddress")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string VaultAddress { get; set; }

        [JsonPropertyName("equity")]
        public decimal? Equity { get; set; }

        [JsonIgnore]
        public DateTime SWDateTimeReceived { get; set; } = MITEVEX.Engine.Time.SWDateTime.UTCNow;
    }

    public class HyperliquidStakingInfo
    {
        [JsonPropertyName("delegated")]
        public decimal Delegated { get; set; }

        [JsonPropertyName("undelegated")]
        public decimal Undelegated { get; set; }

        [JsonPropertyName("totalPendingWithdrawal")]
        public decimal TotalPendingWithdrawal { get; set; }

        [JsonPropertyName("nPendingWithdrawals")]
        public int NPendingWithdrawals { get; set; }
    }

    public class HyperLiquidUserRateLimits
    {
        [JsonPropertyName("cumVlm")]
        public decimal CumVlm { get; set; }

        [JsonPropertyName("nRequestsUsed")]
        public int NRequestsUsed { get; set; }

        [JsonPropertyName("nRequestsCap")]
        public int NRequestsCap { get; set; }
    }

    public class HyperLiquidWsActiveAssetData
    {
        [JsonPropertyName("user")]
        public string User { get; set; }

        [JsonPropertyName("coin")]
        public string Coin { get; set; }

        [JsonPropertyName("leverage")]
        public HyperLiquidLeverage Leverage { get; set; }

        [JsonPropertyName("maxTradeSzs")]
        public List<decimal> MaxTradeSzs { get; set; }

        [JsonPropertyName("availableToTrade")]
        public List<decimal> AvailableToTrade { get; set; }

        [JsonPropertyName("markPx")]
        public decimal? MarkPrice { get; set; }
    }

    public class HyperLiquidWallet
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("address")]
        public string Address { get; set; }

        [JsonPropertyName("validUntil")]
        public long? ValidUntil { get; set; }
    }

    public class HyperLiquidAccountState
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("subAccountUser")]
        public string SubAccountUser { get; set; }

        [JsonPropertyName("master")]
        public string Master { get; set; }
    }

    public class HyperLiquidPerpDexState
    {
        [JsonPropertyName("leadingVaults")]
        public List<HyperLiquidWallet> LeadingVaults { get; set; }

        [JsonPropertyName("clearinghouseState")]
        public ClearinghouseState ClearinghouseState { get; set; }
    }

    public class HyperLiquidWebData3
    {
        [JsonPropertyName("perpDexStates")]
        public List<HyperLiquidPerpDexState> PerpDexStates { get; set; }
    }

    #endregion

    #region Orders and fills

    public class HyperLiquidBasicOrder
    {
        [JsonPropertyName("coin")]
        public string Coin { get; set; }

        [JsonPropertyName("side")]
        public string Side { get; set; }

        [JsonPropertyName("limitPx")]
        public decimal? LimitPx { get; set; }

        [JsonPropertyName("sz")]
        public decimal? Size { get; set; }

        [JsonPropertyName("origSz")]
        public decimal? OriginalSize { get; set; }

        [JsonPropertyName("oid")]
        public string OrderId { get; set; }

        [JsonPropertyName("cloid")]
        public string ClientOrderId { get; set; }

        [JsonPropertyName("timestamp")]
        public long Timestamp { get; set; }

        [JsonPropertyName("triggerPx")]
        public decimal? TriggerPx { get; set; }

        [JsonPropertyName("isTrigger")]
        public bool? IsTrigger { get; set; }

        [JsonPropertyName("orderType")]
        public string OrderType { get; set; }

        [JsonPropertyName("tif")]
        public string TimeInForce { get; set; }

        [JsonPropertyName("reduceOnly")]
        public bool ReduceOnly { get; set; }
    }

    /// <summary>
    /// orderUpdates entry and orderStatus order: {"order", "status", "statusTimestamp"}.
    /// </summary>
    public class HyperLiquidOrderWrapper
    {
        [JsonPropertyName("order")]
        public HyperLiquidBasicOrder Order { get; set; }

        [JsonPropertyName("status")]
        public string Status { get; set; }

        [JsonPropertyName("statusTimestamp")]
        public long StatusTimestamp { get; set; }
    }

    public class HyperLiquidQueryOrderResponse
    {
        [JsonPropertyName("status")]
        public string Status { get; set; }

        [JsonPropertyName("order")]
        public HyperLiquidOrderWrapper Order { get; set; }
    }

    public class HyperLiquidFill
    {
        [JsonPropertyName("coin")]
        public string Coin { get; set; }

        [JsonPropertyName("px")]
        public decimal Price { get; set; }

        [JsonPropertyName("sz")]
        public decimal Size { get; set; }

        [JsonPropertyName("side")]
        public string Side { get; set; }

        [JsonPropertyName("time")]
        public long Time { get; set; }

        [JsonPropertyName("dir")]
        public string Direction { get; set; }

        [JsonPropertyName("closedPnl")]
        public decimal? ClosedPnl { get; set; }

        [JsonPropertyName("oid")]
        public string OrderId { get; set; }

        [JsonPropertyName("tid")]
        public string TradeId { get; set; }

        [JsonPropertyName("crossed")]
        public bool Crossed { get; set; }

        [JsonPropertyName("fee")]
        public decimal Fee { get; set; }

        [JsonPropertyName("feeToken")]
        public string FeeToken { get; set; }
    }

    public class HyperLiquidWsUserFills
    {
        [JsonPropertyName("isSnapshot")]
        public bool? IsSnapshot { get; set; }

        [JsonPropertyName("user")]
        public string User { get; set; }

        [JsonPropertyName("fills")]
        public List<HyperLiquidFill> Fills { get; set; } = new List<HyperLiquidFill>();
    }

    public class HyperLiquidRestingStatus
    {
        [JsonPropertyName("oid")]
        public long OrderID { get; set; }

        [JsonPropertyName("cloid")]
        public string ClientOrderID { get; set; }
    }

    public class HyperLiquidFilledStatus
    {
        [JsonPropertyName("oid")]
        public long OrderID { get; set; }

        [JsonPropertyName("cloid")]
        public string ClientOrderID { get; set; }

        [JsonPropertyName("totalSz")]
        public decimal TotalSize { get; set; }

        [JsonPropertyName("avgPx")]
        public decimal AveragePrice { get; set; }
    }

    public class HyperLiquidOrderStatus
    {
        [JsonPropertyName("resting")]
        public HyperLiquidRestingStatus Resting { get; set; }

        [JsonPropertyName("filled")]
        public HyperLiquidFilledStatus Filled { get; set; }

        [JsonPropertyName("error")]
        public string Error { get; set; }
    }

    public class HyperLiquidOrderStatuses
    {
        [JsonPropertyName("statuses")]
        public List<HyperLiquidOrderStatus> Statuses { get; set; }
    }

    public class HyperLiquidOrderResponseBody
    {
        [JsonPropertyName("type")]
        public string Type { get; set; }

        [JsonPropertyName("data")]
        public HyperLiquidOrderStatuses Data { get; set; }
    }

    /// <summary>
    /// Reply of /exchange: {"status": "ok", "response": {"type", "data": {"statuses": [...]}}}.
    /// </summary>
    public class HyperLiquidOrderPlacementResponse
    {
        [JsonPropertyName("status")]
        public string Status { get; set; }

        [JsonPropertyName("response")]
        public HyperLiquidOrderResponseBody Response { get; set; }
    }

    /// <summary>
    /// A cancel status: "success", or {"error": ...}.
    /// </summary>
    public class StatusItem
    {
        public string Value { get; set; }
        public string Error { get; set; }
    }

    public class HyperLiquidCancelStatuses
    {
        [JsonPropertyName("statuses")]
        [JsonConverter(typeof(StatusesConverter))]
        public List<StatusItem> Statuses { get; set; }
    }

    public class HyperLiquidCancelResponseBody
    {
        [JsonPropertyName("type")]
        public string Type { get; set; }

        [JsonPropertyName("data")]
        public HyperLiquidCancelStatuses Data { get; set; }
    }

    public class HyperLiquidOrderCancellationResponse
    {
        [JsonPropertyName("status")]
        public string Status { get; set; }

        [JsonPropertyName("response")]
        public HyperLiquidCancelResponseBody Response { get; set; }
    }

    #endregion

    #region Signed actions

    /// <summary>
    /// r, s and v of the EIP-712 signature of an action.
    /// </summary>
    public class HyperLiquidSignatureResult
    {
        [JsonPropertyName("r")]
        public string R { get; set; }

        [JsonPropertyName("s")]
        public string S { get; set; }

        [JsonPropertyName("v")]
        public byte V { get; set; }
    }

    /// <summary>
    /// Body of /exchange: {"action", "nonce", "signature", "vaultAddress"}. The action is hashed with
    /// msgpack under the same short keys it is posted with.
    /// </summary>
    public class HyperLiquidOrderAction<TDetails> where TDetails : HyperLiquidOrderActionDetailsBase
    {
        [JsonPropertyName("action")]
        public TDetails Action { get; set; }

        [JsonPropertyName("nonce")]
        public ulong Nonce { get; set; }

        [JsonPropertyName("signature")]
        public HyperLiquidSignatureResult Signature { get; set; }

        [JsonPropertyName("vaultAddress")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string VaultAddress { get; set; }
    }

    [MessagePackObject]
    public abstract class HyperLiquidOrderActionDetailsBase
    {
        [Key("type")]
        [JsonPropertyName("type")]
        public string Type { get; set; }
    }

    [MessagePackObject]
    public class HyperLiquidLimitOrderType
    {
        [Key("tif")]
        [JsonPropertyName("tif")]
        public string TimeInForce { get; set; }
    }

    [MessagePackObject]
    public class HyperLiquidOrderType
    {
        [Key("limit")]
        [JsonPropertyName("limit")]
        public HyperLiquidLimitOrderType LimitType { get; set; }
    }

    /// <summary>
    /// Order wire: a asset, b is buy, p price, s size, r reduce only, t type, c client order id.
    /// </summary>
    [MessagePackObject]
    public class HyperLiquidOrder
    {
        [Key("a")]
        [JsonPropertyName("a")]
        public int Asset { get; set; }

        [Key("b")]
        [JsonPropertyName("b")]
        public bool IsBuy { get; set; }

        [Key("p")]
        [JsonPropertyName("p")]
        public string LimitPrice { get; set; }

        [Key("s")]
        [JsonPropertyName("s")]
        public string Size { get; set; }

        [Key("r")]
        [JsonPropertyName("r")]
        public bool ReduceOnly { get; set; }

        [Key("t")]
        [JsonPropertyName("t")]
        public HyperLiquidOrderType Type { get; set; }

        [Key("c")]
        [JsonPropertyName("c")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string ClientOrderId { get; set; }
    }

    [MessagePackObject]
    public class HyperliquidBuilder
    {
        [Key("b")]
        [JsonPropertyName("b")]
        public string Builder { get; set; }

        [Key("f")]
        [JsonPropertyName("f")]
        public int Fee { get; set; }
    }

    [MessagePackObject]
    public class HyperLiquidPlaceOrderActionDetails : HyperLiquidOrderActionDetailsBase
    {
        [Key("orders")]
        [JsonPropertyName("orders")]
        public List<HyperLiquidOrder> Orders { get; set; }

        [Key("grouping")]
        [JsonPropertyName("grouping")]
        public string Grouping { get; set; }
    }

    [MessagePackObject]
    public class HyperLiquidPlaceOrderActionWithBuilderDetails : HyperLiquidOrderActionDetailsBase
    {
        [Key("orders")]
        [JsonPropertyName("orders")]
        public List<HyperLiquidOrder> Orders { get; set; }

        [Key("grouping")]
        [JsonPropertyName("grouping")]
        public string Grouping { get; set; }

        [Key("builder")]
        [JsonPropertyName("builder")]
        public int Builder { get; set; }
    }

    [MessagePackObject]
    public class HyperLiquidPlaceOrderActionDetailsWithBuilderFee : HyperLiquidOrderActionDetailsBase
    {
        [Key("orders")]
        [JsonPropertyName("orders")]
        public List<HyperLiquidOrder> Orders { get; set; }

        [Key("grouping")]
        [JsonPropertyName("grouping")]
        public string Grouping { get; set; }

        [Key("builder")]
        [JsonPropertyName("builder")]
        public HyperliquidBuilder Builder { get; set; }
    }

    [MessagePackObject]
    public class HyperLiquidCancelOrder
    {
        [Key("a")]
        [JsonPropertyName("a")]
        public int Asset { get; set; }

        [Key("o")]
        [JsonPropertyName("o")]
        public long OrderID { get; set; }
    }

    [MessagePackObject]
    public class HyperLiquidCancelOrderActionDetails : HyperLiquidOrderActionDetailsBase
    {
        [Key("cancels")]
        [JsonPropertyName("cancels")]
        public List<HyperLiquidCancelOrder> Cancels { get; set; }
    }

    [MessagePackObject]
    public class HyperLiquidAmendOrderActionDetails : HyperLiquidOrderActionDetailsBase
    {
        [Key("oid")]
        [JsonPropertyName("oid")]
        public ulong OrderID { get; set; }

        [Key("order")]
        [JsonPropertyName("order")]
        public HyperLiquidOrder Order { get; set; }
    }

    [MessagePackObject]
    public class HyperLiquidApproveAgentActionDetails : HyperLiquidOrderActionDetailsBase
    {
        [Key("hyperliquidChain")]
        [JsonPropertyName("hyperliquidChain")]
        public string HyperliquidChain { get; set; }

        [Key("signatureChainId")]
        [JsonPropertyName("signatureChainId")]
        public string SignatureChainId { get; set; }

        [Key("agentAddress")]
        [JsonPropertyName("agentAddress")]
        public string AgentAddress { get; set; }

        [Key("agentName")]
        [JsonPropertyName("agentName")]
        public string AgentName { get; set; }

        [Key("nonce")]
        [JsonPropertyName("nonce")]
        public ulong Nonce { get; set; }
    }

    [MessagePackObject]
    public class HyperLiquidUpdateLeverageActionDetails : HyperLiquidOrderActionDetailsBase
    {
        [Key("asset")]
        [JsonPropertyName("asset")]
        public int Asset { get; set; }

        [Key("isCross")]
        [JsonPropertyName("isCross")]
        public bool IsCross { get; set; }

        [Key("leverage")]
        [JsonPropertyName("leverage")]
        public int Leverage { get; set; }
    }

    [MessagePackObject]
    public class HyperLiquidUpdateIsolatedMarginActionDetails : HyperLiquidOrderActionDetailsBase
    {
        [Key("asset")]
        [JsonPropertyName("asset")]
        public int Asset { get; set; }

        [Key("isBuy")]
        [JsonPropertyName("isBuy")]
        public bool IsBuy { get; set; }

        [Key("ntli")]
        [JsonPropertyName("ntli")]
        public int Notional { get; set; }
    }

    [MessagePackObject]
    public class HyperLiquidDexAbstractionActionDetails : HyperLiquidOrderActionDetailsBase
    {
    }

    [MessagePackObject]
    public class HyperLiquidUserAbstractionAgentActionDetails : HyperLiquidOrderActionDetailsBase
    {
        [Key("abstraction")]
        [JsonPropertyName("abstraction")]
        public string Abstraction { get; set; }
    }

    public class HyperLiquidPlaceOrderAction : HyperLiquidOrderAction<HyperLiquidPlaceOrderActionDetails> { }

    public class HyperLiquidPlaceOrderWithBuilderFeeAction : HyperLiquidOrderAction<HyperLiquidPlaceOrderActionDetailsWithBuilderFee> { }

    public class HyperLiquidCancelOrderAction : HyperLiquidOrderAction<HyperLiquidCancelOrderActionDetails> { }

    public class HyperLiquidUpdateLeverageAction : HyperLiquidOrderAction<HyperLiquidUpdateLeverageActionDetails> { }

    public class HyperLiquidUpdateIsolatedMarginAction : HyperLiquidOrderAction<HyperLiquidUpdateIsolatedMarginActionDetails> { }

    public class HyperLiquidDexAbstractionAction : HyperLiquidOrderAction<HyperLiquidDexAbstractionActionDetails> { }

    public class HyperLiquidUserAbstractionAction : HyperLiquidOrderAction<HyperLiquidUserAbstractionAgentActionDetails> { }

    #endregion
}
