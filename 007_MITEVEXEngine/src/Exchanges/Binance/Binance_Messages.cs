using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.Binance
{
    // Market data streams and REST snapshots

    /// <summary>
    /// Reads the venue's [["price","qty"],...] levels into a [level, 0 price | 1 quantity] array.
    /// </summary>
    public class Binance_OrderBookLevelsConverter : JsonConverter<decimal?[,]>
    {
        public override decimal?[,] Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.Null)
                return null;

            using var document = JsonDocument.ParseValue(ref reader);
            var levels = document.RootElement;
            var result = new decimal?[levels.GetArrayLength(), 2];
            int i = 0;
            foreach (var level in levels.EnumerateArray())
            {
                int j = 0;
                foreach (var value in level.EnumerateArray())
                {
                    if (j > 1) break;
                    if (value.ValueKind == JsonValueKind.Number)
                        result[i, j] = value.GetDecimal();
                    else if (value.ValueKind == JsonValueKind.String && decimal.TryParse(value.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out var d))
                        result[i, j] = d;
                    j++;
                }
                i++;
            }
            return result;
        }

        public override void Write(Utf8JsonWriter writer, decimal?[,] value, JsonSerializerOptions options)
        {
            writer.WriteStartArray();
            for (int i = 0; i < value.GetLength(0); i++)
            {
                writer.WriteStartArray();
                writer.WriteStringValue(value[i, 0]?.ToString(CultureInfo.InvariantCulture));
                writer.WriteStringValue(value[i, 1]?.ToString(CultureInfo.InvariantCulture));
                writer.WriteEndArray();
            }
            writer.WriteEndArray();
        }
    }

    public class Binance_Diff_Depth_OrderBook
    {
        [JsonPropertyName("e")]
        public string? EventType { get; set; }
        [JsonPropertyName("E")]
        public long EventTime { get; set; }
        [JsonPropertyName("T")]
        public long TransactionTime { get; set; }
        [JsonPropertyName("s")]
        public string? Symbol { get; set; }
        [JsonPropertyName("U")]
        public long FirstUpdateId { get; set; }
        [JsonPropertyName("u")]
        public long FinalUpdateId { get; set; }
        [JsonPropertyName("pu")]
        public long PreviousFinalUpdateId { get; set; }
        [JsonPropertyName("b")]
        [JsonConverter(typeof(Binance_OrderBookLevelsConverter))]
        public decimal?[,]? Bids { get; set; }
        [JsonPropertyName("a")]
        [JsonConverter(typeof(Binance_OrderBookLevelsConverter))]
        public decimal?[,]? Asks { get; set; }
    }

    public class Binance_OrderBook
    {
        [JsonIgnore]
        public string? Symbol { get; set; }
        [JsonPropertyName("lastUpdateId")]
        public long LastUpdateId { get; set; }
        [JsonPropertyName("E")]
        public long EventTime { get; set; }
        [JsonPropertyName("T")]
        public long TransactionTime { get; set; }
        [JsonPropertyName("bids")]
        [JsonConverter(typeof(Binance_OrderBookLevelsConverter))]
        public decimal?[,]? Bids { get; set; }
        [JsonPropertyName("asks")]
        [JsonConverter(typeof(Binance_OrderBookLevelsConverter))]
        public decimal?[,]? Asks { get; set; }
    }

    public class Binance_Socket_Identifier
    {
        [JsonPropertyName("e")]
        public string? EventType { get; set; }
        [JsonPropertyName("s")]
        public string? Symbol { get; set; }
    }

    public class Binance_Subscription_Confirmation
    {
        [JsonPropertyName("id")]
        public int? Id { get; set; }
        [JsonPropertyName("result")]
        public List<string>? Result { get; set; }
    }

    public class Binance_Spot_Trade
    {
        [JsonPropertyName("e")]
        public string? EventType { get; set; }
        [JsonPropertyName("E")]
        public long EventTime { get; set; }
        [JsonPropertyName("s")]
        public string? Symbol { get; set; }
        [JsonPropertyName("t")]
        public long TradeId { get; set; }
        [JsonPropertyName("p")]
        public decimal? Price { get; set; }
        [JsonPropertyName("q")]
        public decimal? Quantity { get; set; }
        [JsonPropertyName("T")]
        public long TradeTime { get; set; }
        [JsonPropertyName("m")]
        public bool BuyerMarketMaker { get; set; }
    }

    /// <summary>
    /// GET /api/v3/trades: the stream trade's fields under the REST names. The symbol is set by the
    /// caller.
    /// </summary>
    public class Binance_Rest_Spot_Trade : Binance_Spot_Trade
    {
        [JsonIgnore]
        public new string? Symbol { get => base.Symbol; set => base.Symbol = value; }
        [JsonPropertyName("id")]
        public new long TradeId { get => base.TradeId; set => base.TradeId = value; }
        [JsonPropertyName("price")]
        public new decimal? Price { get => base.Price; set => base.Price = value; }
        [JsonPropertyName("qty")]
        public new decimal? Quantity { get => base.Quantity; set => base.Quantity = value; }
        [JsonPropertyName("time")]
        public new long TradeTime { get => base.TradeTime; set => base.TradeTime = value; }
        [JsonPropertyName("isBuyerMaker")]
        public new bool BuyerMarketMaker { get => base.BuyerMarketMaker; set => base.BuyerMarketMaker = value; }
    }

    public class Binance_Socket_Kline_Carrier
    {
        [JsonPropertyName("e")]
        public string? EventType { get; set; }
        [JsonPropertyName("E")]
        public long EventTime { get; set; }
        [JsonPropertyName("s")]
        public string? Symbol { get; set; }
        [JsonPropertyName("k")]
        public Binance_Kline? Kline { get; set; }
    }

    public class Binance_Kline
    {
        [JsonPropertyName("t")]
        public long StartTime { get; set; }
        [JsonPropertyName("T")]
        public long CloseTime { get; set; }
        [JsonPropertyName("s")]
        public string? Symbol { get; set; }
        [JsonPropertyName("i")]
        public string? Interval { get; set; }
        [JsonPropertyName("o")]
        public decimal Open { get; set; }
        [JsonPropertyName("c")]
        public decimal Close { get; set; }
        [JsonPropertyName("h")]
        public decimal High { get; set; }
        [JsonPropertyName("l")]
        public decimal Low { get; set; }
        [JsonPropertyName("v")]
        public decimal BaseAssetVolume { get; set; }
        [JsonPropertyName("q")]
        public decimal QuoteAssetVolume { get; set; }
        [JsonPropertyName("x")]
        public bool IsClosed { get; set; }
    }

    public class Binance_Symbol_Mini_Ticker
    {
        [JsonPropertyName("e")]
        public string? EventType { get; set; }
        [JsonPropertyName("E")]
        public long EventTime { get; set; }
        [JsonPropertyName("s")]
        public string? Symbol { get; set; }
        [JsonPropertyName("c")]
        public decimal? Close { get; set; }
        [JsonPropertyName("o")]
        public decimal? Open { get; set; }
        [JsonPropertyName("h")]
        public decimal? High { get; set; }
        [JsonPropertyName("l")]
        public decimal? Low { get; set; }
        [JsonPropertyName("v")]
        public decimal? BaseAssetVolume { get; set; }
        [JsonPropertyName("q")]
        public decimal? QuoteAssetVolume { get; set; }
    }

    /// <summary>
    /// GET /api/v3/ticker/24hr. EventTime is set by the caller for REST results.
    /// </summary>
    public class Binance_Spot_24Hr_Ticker
    {
        [JsonIgnore]
        public long EventTime { get; set; }
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }
        [JsonPropertyName("priceChange")]
        public decimal? PriceChange { get; set; }
        [JsonPropertyName("priceChangePercent")]
        public decimal? PriceChangePct { get; set; }
        [JsonPropertyName("weightedAvgPrice")]
        public decimal? WeightedAvgPrice { get; set; }
        [JsonPropertyName("prevClosePrice")]
        public decimal? PrevClosePrice { get; set; }
        [JsonPropertyName("lastPrice")]
        public decimal? Close { get; set; }
        [JsonPropertyName("lastQty")]
        public decimal? LastQuantity { get; set; }
        [JsonPropertyName("bidPrice")]
        public decimal? BestBidPrice { get; set; }
        [JsonPropertyName("bidQty")]
        public decimal? BestBidQuantity { get; set; }
        [JsonPropertyName("askPrice")]
        public decimal? BestAskPrice { get; set; }
        [JsonPropertyName("askQty")]
        public decimal? BestAskQuantity { get; set; }
        [JsonPropertyName("openPrice")]
        public decimal? Open { get; set; }
        [JsonPropertyName("highPrice")]
        public decimal? High { get; set; }
        [JsonPropertyName("lowPrice")]
        public decimal? Low { get; set; }
        [JsonPropertyName("volume")]
        public decimal? TotalTradedBaseAssetVolume { get; set; }
        [JsonPropertyName("quoteVolume")]
        public decimal? TotalTradedQuoteAssetVolume { get; set; }
        [JsonPropertyName("openTime")]
        public long StatsOpenTime { get; set; }
        [JsonPropertyName("closeTime")]
        public long StatsCloseTime { get; set; }
        [JsonPropertyName("firstId")]
        public long FirstTradeId { get; set; }
        [JsonPropertyName("lastId")]
        public long LastTradeId { get; set; }
        [JsonPropertyName("count")]
        public long NumTrades { get; set; }
    }

    /// <summary>
    /// The &lt;symbol&gt;@ticker stream: the REST ticker's fields under the stream's one-letter keys.
    /// </summary>
    public class Binance_Spot_24Hr_Ticker_Socket : Binance_Spot_24Hr_Ticker
    {
        [JsonPropertyName("E")]
        public new long EventTime { get => base.EventTime; set => base.EventTime = value; }
        [JsonPropertyName("s")]
        public new string? Symbol { get => base.Symbol; set => base.Symbol = value; }
        [JsonPropertyName("p")]
        public new decimal? PriceChange { get => base.PriceChange; set => base.PriceChange = value; }
        [JsonPropertyName("P")]
        public new decimal? PriceChangePct { get => base.PriceChangePct; set => base.PriceChangePct = value; }
        [JsonPropertyName("w")]
        public new decimal? WeightedAvgPrice { get => base.WeightedAvgPrice; set => base.WeightedAvgPrice = value; }
        [JsonPropertyName("x")]
        public new decimal? PrevClosePrice { get => base.PrevClosePrice; set => base.PrevClosePrice = value; }
        [JsonPropertyName("c")]
        public new decimal? Close { get => base.Close; set => base.Close = value; }
        [JsonPropertyName("Q")]
        public new decimal? LastQuantity { get => base.LastQuantity; set => base.LastQuantity = value; }
        [JsonPropertyName("b")]
        public new decimal? BestBidPrice { get => base.BestBidPrice; set => base.BestBidPrice = value; }
        [JsonPropertyName("B")]
        public new decimal? BestBidQuantity { get => base.BestBidQuantity; set => base.BestBidQuantity = value; }
        [JsonPropertyName("a")]
        public new decimal? BestAskPrice { get => base.BestAskPrice; set => base.BestAskPrice = value; }
        [JsonPropertyName("A")]
        public new decimal? BestAskQuantity { get => base.BestAskQuantity; set => base.BestAskQuantity = value; }
        [JsonPropertyName("o")]
        public new decimal? Open { get => base.Open; set => base.Open = value; }
        [JsonPropertyName("h")]
        public new decimal? High { get => base.High; set => base.High = value; }
        [JsonPropertyName("l")]
        public new decimal? Low { get => base.Low; set => base.Low = value; }
        [JsonPropertyName("v")]
        public new decimal? TotalTradedBaseAssetVolume { get => base.TotalTradedBaseAssetVolume; set => base.TotalTradedBaseAssetVolume = value; }
        [JsonPropertyName("q")]
        public new decimal? TotalTradedQuoteAssetVolume { get => base.TotalTradedQuoteAssetVolume; set => base.TotalTradedQuoteAssetVolume = value; }
        [JsonPropertyName("O")]
        public new long StatsOpenTime { get => base.StatsOpenTime; set => base.StatsOpenTime = value; }
        [JsonPropertyName("C")]
        public new long StatsCloseTime { get => base.StatsCloseTime; set => base.StatsCloseTime = value; }
        [JsonPropertyName("F")]
        public new long FirstTradeId { get => base.FirstTradeId; set => base.FirstTradeId = value; }
        [JsonPropertyName("L")]
        public new long LastTradeId { get => base.LastTradeId; set => base.LastTradeId = value; }
        [JsonPropertyName("n")]
        public new long NumTrades { get => base.NumTrades; set => base.NumTrades = value; }
    }

    /// <summary>
    /// GET /fapi/v1/ticker/24hr and /dapi/v1/ticker/24hr. EventTime is set by the caller for REST
    /// results.
    /// </summary>
    public class Binance_Futures_24Hr_Ticker
    {
        [JsonIgnore]
        public long EventTime { get; set; }
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }
        [JsonPropertyName("pair")]
        public string? Pair { get; set; }
        [JsonPropertyName("priceChange")]
        public decimal? PriceChange { get; set; }
        [JsonPropertyName("priceChangePercent")]
        public decimal? PriceChangePct { get; set; }
        [JsonPropertyName("weightedAvgPrice")]
        public decimal? WeightedAvgPrice { get; set; }
        [JsonPropertyName("lastPrice")]
        public decimal? Close { get; set; }
        [JsonPropertyName("lastQty")]
        public decimal? LastQuantity { get; set; }
        [JsonPropertyName("openPrice")]
        public decimal? Open { get; set; }
        [JsonPropertyName("highPrice")]
        public decimal? High { get; set; }
        [JsonPropertyName("lowPrice")]
        public decimal? Low { get; set; }
        [JsonPropertyName("volume")]
        public decimal? TotalTradedBaseAssetVolume { get; set; }
        [JsonPropertyName("quoteVolume")]
        public decimal? TotalTradedQuoteAssetVolume { get; set; }
        [JsonPropertyName("openTime")]
        public long StatsOpenTime { get; set; }
        [JsonPropertyName("closeTime")]
        public long StatsCloseTime { get; set; }
        [JsonPropertyName("firstId")]
        public long FirstTradeId { get; set; }
        [JsonPropertyName("lastId")]
        public long LastTradeId { get; set; }
        [JsonPropertyName("count")]
        public long NumTrades { get; set; }
    }

    /// <summary>
    /// GET /dapi/v1/ticker/24hr: volume is in contracts and baseVolume in the base asset.
    /// </summary>
    public class Binance_Futures_24Hr_Ticker_CoinMargined : Binance_Futures_24Hr_Ticker
    {
        [JsonPropertyName("baseVolume")]
        public new decimal? TotalTradedQuoteAssetVolume { get => base.TotalTradedQuoteAssetVolume; set => base.TotalTradedQuoteAssetVolume = value; }
    }

    /// <summary>
    /// The &lt;symbol&gt;@ticker futures stream: the REST ticker's fields under the stream's keys.
    /// </summary>
    public class Binance_Futures_24Hr_Ticker_Socket : Binance_Futures_24Hr_Ticker
    {
        [JsonPropertyName("E")]
        public new long EventTime { get => base.EventTime; set => base.EventTime = value; }
        [JsonPropertyName("s")]
        public new string? Symbol { get => base.Symbol; set => base.Symbol = value; }
        [JsonPropertyName("p")]
        public new decimal? PriceChange { get => base.PriceChange; set => base.PriceChange = value; }
        [JsonPropertyName("P")]
        public new decimal? PriceChangePct { get => base.PriceChangePct; set => base.PriceChangePct = value; }
        [JsonPropertyName("w")]
        public new decimal? WeightedAvgPrice { get => base.WeightedAvgPrice; set => base.WeightedAvgPrice = value; }
        [JsonPropertyName("c")]
        public new decimal? Close { get => base.Close; set => base.Close = value; }
        [JsonPropertyName("Q")]
        public new decimal? LastQuantity { get => base.LastQuantity; set => base.LastQuantity = value; }
        [JsonPropertyName("o")]
        public new decimal? Open { get => base.Open; set => base.Open = value; }
        [JsonPropertyName("h")]
        public new decimal? High { get => base.High; set => base.High = value; }
        [JsonPropertyName("l")]
        public new decimal? Low { get => base.Low; set => base.Low = value; }
        [JsonPropertyName("v")]
        public new decimal? TotalTradedBaseAssetVolume { get => base.TotalTradedBaseAssetVolume; set => base.TotalTradedBaseAssetVolume = value; }
        [JsonPropertyName("q")]
        public new decimal? TotalTradedQuoteAssetVolume { get => base.TotalTradedQuoteAssetVolume; set => base.TotalTradedQuoteAssetVolume = value; }
        [JsonPropertyName("O")]
        public new long StatsOpenTime { get => base.StatsOpenTime; set => base.StatsOpenTime = value; }
        [JsonPropertyName("C")]
        public new long StatsCloseTime { get => base.StatsCloseTime; set => base.StatsCloseTime = value; }
        [JsonPropertyName("F")]
        public new long FirstTradeId { get => base.FirstTradeId; set => base.FirstTradeId = value; }
        [JsonPropertyName("L")]
        public new long LastTradeId { get => base.LastTradeId; set => base.LastTradeId = value; }
        [JsonPropertyName("n")]
        public new long NumTrades { get => base.NumTrades; set => base.NumTrades = value; }
    }

    /// <summary>
    /// The coin-margined stream adds the pair ("ps"); "v" is in contracts and "q" in the base asset.
    /// </summary>
    public class Binance_Futures_24Hr_Ticker_Socket_CoinMargined : Binance_Futures_24Hr_Ticker_Socket
    {
        [JsonPropertyName("ps")]
        public new string? Pair { get => base.Pair; set => base.Pair = value; }
    }

    /// <summary>
    /// GET /fapi/v1/ticker/bookTicker and /dapi/v1/ticker/bookTicker.
    /// </summary>
    public class Binance_Book_Ticker
    {
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }
        [JsonPropertyName("bidPrice")]
        public decimal? BestBidPrice { get; set; }
        [JsonPropertyName("bidQty")]
        public decimal? BestBidQuantity { get; set; }
        [JsonPropertyName("askPrice")]
        public decimal? BestAskPrice { get; set; }
        [JsonPropertyName("askQty")]
        public decimal? BestAskQuantity { get; set; }
        [JsonPropertyName("time")]
        public long TransactionTime { get; set; }
    }

    /// <summary>
    /// The &lt;symbol&gt;@bookTicker futures stream.
    /// </summary>
    public class Binance_Book_Ticker_Socket : Binance_Book_Ticker
    {
        [JsonPropertyName("u")]
        public long UpdateId { get; set; }
        [JsonPropertyName("E")]
        public long EventTime { get; set; }
        [JsonPropertyName("T")]
        public new long TransactionTime { get => base.TransactionTime; set => base.TransactionTime = value; }
        [JsonPropertyName("s")]
        public new string? Symbol { get => base.Symbol; set => base.Symbol = value; }
        [JsonPropertyName("b")]
        public new decimal? BestBidPrice { get => base.BestBidPrice; set => base.BestBidPrice = value; }
        [JsonPropertyName("B")]
        public new decimal? BestBidQuantity { get => base.BestBidQuantity; set => base.BestBidQuantity = value; }
        [JsonPropertyName("a")]
        public new decimal? BestAskPrice { get => base.BestAskPrice; set => base.BestAskPrice = value; }
        [JsonPropertyName("A")]
        public new decimal? BestAskQuantity { get => base.BestAskQuantity; set => base.BestAskQuantity = value; }
    }

    public class Binance_Futures_Open_Interest
    {
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }
        [JsonPropertyName("openInterest")]
        public decimal? OpenInterest { get; set; }
        [JsonPropertyName("time")]
        public long Time { get; set; }
    }

    public class Binance_Ticker_Base
    {
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }
    }

    public class Binance_Spot_PriceTicker : Binance_Ticker_Base
    {
        [JsonPropertyName("price")]
        public decimal Price { get; set; }
    }

    public class Binance_Coin_Margined_PriceTicker : Binance_Ticker_Base
    {
        [JsonPropertyName("ps")]
        public string? Pair { get; set; }
        [JsonPropertyName("price")]
        public decimal Price { get; set; }
        [JsonPropertyName("time")]
        public long Time { get; set; }
    }

    public class Binance_Options_Mark_Price : Binance_Ticker_Base
    {
        [JsonPropertyName("markPrice")]
        public decimal? MarkPrice { get; set; }
        [JsonPropertyName("delta")]
        public decimal Delta { get; set; }
        [JsonPropertyName("gamma")]
        public decimal Gamma { get; set; }
        [JsonPropertyName("theta")]
        public decimal Theta { get; set; }
        [JsonPropertyName("vega")]
        public decimal Vega { get; set; }
        [JsonPropertyName("markIV")]
        public decimal? MarkIV { get; set; }
    }

    public class Binance_ExchangeInfo
    {
        [JsonPropertyName("rateLimits")]
        public List<Binance_RateLimit>? RateLimits { get; set; }
        [JsonPropertyName("symbols")]
        public List<Binance_Symbol>? Symbols { get; set; }
        [JsonPropertyName("optionSymbols")]
        public List<Binance_Option_Information>? OptionSymbols { get; set; }
    }

    public class Binance_RateLimit
    {
        [JsonPropertyName("rateLimitType")]
        public string? RateLimitType { get; set; }
        [JsonPropertyName("interval")]
        public string? Interval { get; set; }
        [JsonPropertyName("intervalNum")]
        public int IntervalNum { get; set; }
        [JsonPropertyName("limit")]
        public int Limit { get; set; }
    }

    public class Binance_Symbol
    {
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }
        [JsonPropertyName("pair")]
        public string? Pair { get; set; }
        [JsonPropertyName("status")]
        public string? Status { get; set; }
        [JsonPropertyName("contractStatus")]
        public string? ContractStatus { get; set; }
        [JsonPropertyName("contractType")]
        public string? ContractType { get; set; }
        [JsonPropertyName("contractSize")]
        public decimal? ContractSize { get; set; }
        [JsonPropertyName("deliveryDate")]
        public long DeliveryDate { get; set; }
        [JsonPropertyName("baseAsset")]
        public string? BaseAsset { get; set; }
        [JsonPropertyName("quoteAsset")]
        public string? QuoteAsset { get; set; }
        [JsonPropertyName("orderTypes")]
        public List<string>? OrderTypes { get; set; }
        [JsonPropertyName("timeInForce")]
        public List<string>? TimeInForce { get; set; }
        [JsonPropertyName("filters")]
        public List<Binance_Symbol_Filter>? Filters { get; set; }
        /// <summary>
        /// From GET /fapi/v1/fundingInfo, copied in by the caller.
        /// </summary>
        [JsonIgnore]
        public int? FundingIntervalHours { get; set; }
    }

    public class Binance_Symbol_Filter
    {
        [JsonPropertyName("filterType")]
        public string? FilterType { get; set; }
        [JsonPropertyName("minPrice")]
        public decimal? MinPrice { get; set; }
        [JsonPropertyName("maxPrice")]
        public decimal? MaxPrice { get; set; }
        [JsonPropertyName("tickSize")]
        public decimal? TickSize { get; set; }
        [JsonPropertyName("minQty")]
        public decimal? MinQty { get; set; }
        [JsonPropertyName("maxQty")]
        public decimal? MaxQty { get; set; }
        [JsonPropertyName("stepSize")]
        public decimal? StepSize { get; set; }
        [JsonPropertyName("minNotional")]
        public decimal? MinNotional { get; set; }
        [JsonPropertyName("notional")]
        public decimal? Notional { get; set; }
        [JsonPropertyName("maxNotional")]
        public decimal? MaxNotional { get; set; }
        [JsonPropertyName("applyMaxToMarket")]
        public bool ApplyMaxToMarket { get; set; }
        [JsonPropertyName("multiplierUp")]
        public decimal? MultiplierUp { get; set; }
        [JsonPropertyName("multiplierDown")]
        public decimal? MultiplierDown { get; set; }
        [JsonPropertyName("bidMultiplierUp")]
        public decimal? BidMultiplierUp { get; set; }
        [JsonPropertyName("bidMultiplierDown")]
        public decimal? BidMultiplierDown { get; set; }
        [JsonPropertyName("askMultiplierUp")]
        public decimal? AskMultiplierUp { get; set; }
        [JsonPropertyName("askMultiplierDown")]
        public decimal? AskMultiplierDown { get; set; }
    }

    public class Binance_FundingInfo
    {
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }
        [JsonPropertyName("fundingIntervalHours")]
        public int? FundingIntervalHours { get; set; }
    }

    public class Binance_Option_Information
    {
        [JsonPropertyName("id")]
        public long Id { get; set; }
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }
        [JsonPropertyName("side")]
        public string? Side { get; set; }
        [JsonPropertyName("underlying")]
        public string? Underlying { get; set; }
        [JsonPropertyName("quoteAsset")]
        public string? QuoteAsset { get; set; }
        [JsonPropertyName("strikePrice")]
        public decimal? StrikePrice { get; set; }
        [JsonPropertyName("unit")]
        public decimal? Unit { get; set; }
        [JsonPropertyName("expiryDate")]
        public long ExpiryDate { get; set; }
    }

    // Socket requests and responses

    public class Binance_Socket_UserData_Subscription_ApiKeyParams
    {
        [JsonPropertyName("apiKey")]
        public string? Apikey { get; set; }
        [JsonPropertyName("signature")]
        public string? Signature { get; set; }
        [JsonPropertyName("timestamp")]
        public long Timestamp { get; set; }
    }

    public class Binance_Socket_UserData_Subscription_ListenTokenParams
    {
        [JsonPropertyName("listenToken")]
        public string? ListenToken { get; set; }
    }

    /// <summary>
    /// A WebSocket API answer ("result", a list of the live subscriptions for a list request) or
    /// a user data event wrapped as {"subscriptionId":..,"event":{..}}.
    /// </summary>
    public class BinanceUserDataWebSocketSubscriptionResponse
    {
        [JsonPropertyName("id")]
        public string? Id { get; set; }
        [JsonPropertyName("status")]
        public int? Status { get; set; }
        [JsonPropertyName("result")]
        public List<JsonElement>? Result { get; set; }
        [JsonPropertyName("subscriptionId")]
        public int? SubscriptionId { get; set; }
        [JsonPropertyName("event")]
        public JsonElement? Event { get; set; }
    }

    public class Binance_Socket_ListenKey
    {
        [JsonPropertyName("listenKey")]
        public string? ListenKey { get; set; }
    }

    public class Binance_ListenToken
    {
        [JsonPropertyName("token")]
        public string? Token { get; set; }
        [JsonPropertyName("expirationTime")]
        public long ExpirationTime { get; set; }
    }

    public class Binance_ListenKey_Management_POCO
    {
        public string? ListenKey { get; set; }
        public DateTime CreateDateTimeUTC { get; set; }
        public DateTime LastRefreshDateTimeUTC { get; set; }
    }

    // User data streams

    public class Binance_Spot_User_Data_Event_Type
    {
        [JsonPropertyName("e")]
        public string? EventType { get; set; }
    }

    /// <summary>
    /// The executionReport event.
    /// </summary>
    public class Binance_Spot_Order_Update
    {
        [JsonPropertyName("e")]
        public string? EventType { get; set; }
        [JsonPropertyName("E")]
        public long EventTime { get; set; }
        [JsonPropertyName("s")]
        public string? Symbol { get; set; }
        [JsonPropertyName("c")]
        public string? ClientOrderId { get; set; }
        [JsonPropertyName("S")]
        public string? Side { get; set; }
        [JsonPropertyName("o")]
        public string? OrderType { get; set; }
        [JsonPropertyName("f")]
        public string? TimeInForce { get; set; }
        [JsonPropertyName("q")]
        public decimal? OrderQuantity { get; set; }
        [JsonPropertyName("p")]
        public decimal? OrderPrice { get; set; }
        [JsonPropertyName("P")]
        public decimal? StopPrice { get; set; }
        [JsonPropertyName("x")]
        public string? ExecutionType { get; set; }
        [JsonPropertyName("X")]
        public string? ExecutionStatus { get; set; }
        [JsonPropertyName("i")]
        public long OrderId { get; set; }
        [JsonPropertyName("l")]
        public decimal? OrderLastFilledQuantity { get; set; }
        [JsonPropertyName("z")]
        public decimal? CumulativeFilledQuantity { get; set; }
        [JsonPropertyName("L")]
        public decimal? LastFilledPrice { get; set; }
        [JsonPropertyName("n")]
        public decimal? Commission { get; set; }
        [JsonPropertyName("N")]
        public string? CommissionAsset { get; set; }
        [JsonPropertyName("T")]
        public long TransactionTime { get; set; }
        [JsonPropertyName("t")]
        public long TradeId { get; set; }
        [JsonPropertyName("m")]
        public bool Maker { get; set; }
        [JsonPropertyName("O")]
        public long OrderCreationTime { get; set; }
        [JsonPropertyName("Z")]
        public decimal? CumulativeQuoteAssetFilledQuantity { get; set; }
        [JsonPropertyName("AP")]
        public decimal? ActivationPrice { get; set; }
        [JsonPropertyName("cr")]
        public decimal? CallbackRate { get; set; }
    }

    /// <summary>
    /// The outboundAccountPosition event.
    /// </summary>
    public class Binance_Spot_Account_Update
    {
        [JsonPropertyName("e")]
        public string? EventType { get; set; }
        [JsonPropertyName("E")]
        public long EventTime { get; set; }
        [JsonPropertyName("u")]
        public long LastAccountUpdateTime { get; set; }
        [JsonPropertyName("B")]
        public List<Binance_Spot_Account_Update_Balance>? Balances { get; set; }
    }

    public class Binance_Spot_Account_Update_Balance
    {
        [JsonPropertyName("a")]
        public string? Asset { get; set; }
        [JsonPropertyName("f")]
        public decimal? Free { get; set; }
        [JsonPropertyName("l")]
        public decimal? Locked { get; set; }
    }

    public class Binance_Coin_Margined_User_Data_Update
    {
        [JsonPropertyName("e")]
        public string? EventType { get; set; }
        [JsonPropertyName("T")]
        public long TransactionTime { get; set; }
        [JsonPropertyName("E")]
        public long EventTime { get; set; }
        [JsonPropertyName("a")]
        public Binance_Futures_Balance_And_Position_Update? BalanceAndPositionUpdate { get; set; }
        [JsonPropertyName("o")]
        public Binance_Futures_Order_Update? OrderUpdate { get; set; }
    }

    // Spot and margin REST

    public class Binance_Spot_Balance
    {
        [JsonPropertyName("asset")]
        public string? Asset { get; set; }
        [JsonPropertyName("free")]
        public decimal? Free { get; set; }
        [JsonPropertyName("locked")]
        public decimal? Locked { get; set; }
    }

    public class Binance_Spot_Account_Information
    {
        [JsonPropertyName("updateTime")]
        public long UpdateTime { get; set; }
        [JsonPropertyName("balances")]
        public List<Binance_Spot_Balance>? Balances { get; set; }
    }

    public class Binance_Funding_Balance
    {
        [JsonPropertyName("asset")]
        public string? Asset { get; set; }
        [JsonPropertyName("free")]
        public decimal? Free { get; set; }
        [JsonPropertyName("locked")]
        public decimal? Locked { get; set; }
        [JsonPropertyName("freeze")]
        public decimal? Freeze { get; set; }
    }

    public class Binance_Spot_Order
    {
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }
        [JsonPropertyName("orderId")]
        public long OrderId { get; set; }
        [JsonPropertyName("clientOrderId")]
        public string? ClientOrderId { get; set; }
        [JsonPropertyName("price")]
        public decimal? Price { get; set; }
        [JsonPropertyName("origQty")]
        public decimal? OrigQty { get; set; }
        [JsonPropertyName("executedQty")]
        public decimal? ExecutedQty { get; set; }
        [JsonPropertyName("cummulativeQuoteQty")]
        public decimal? CummulativeQuoteQty { get; set; }
        [JsonPropertyName("status")]
        public string? Status { get; set; }
        [JsonPropertyName("timeInForce")]
        public string? TimeInForce { get; set; }
        [JsonPropertyName("type")]
        public string? Type { get; set; }
        [JsonPropertyName("side")]
        public string? Side { get; set; }
        [JsonPropertyName("stopPrice")]
        public decimal? StopPrice { get; set; }
        [JsonPropertyName("activatePrice")]
        public decimal? ActivatePrice { get; set; }
        [JsonPropertyName("priceRate")]
        public decimal? PriceRate { get; set; }
        [JsonPropertyName("time")]
        public long Time { get; set; }
        [JsonPropertyName("updateTime")]
        public long UpdateTime { get; set; }
    }

    public class Binance_Margin_Order : Binance_Spot_Order
    {
        [JsonPropertyName("isIsolated")]
        public bool IsIsolated { get; set; }
    }

    public class Binance_Spot_PlaceOrder
    {
        [JsonIgnore]
        public SWSyncHelper? SyncHelper { get; set; }
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }
        [JsonPropertyName("side")]
        public string? Side { get; set; }
        [JsonPropertyName("type")]
        public string? Type { get; set; }
        [JsonPropertyName("timeInForce")]
        public string? TimeInForce { get; set; }
        [JsonPropertyName("quantity")]
        public decimal? Quantity { get; set; }
        [JsonPropertyName("price")]
        public decimal? Price { get; set; }
        [JsonPropertyName("newClientOrderId")]
        public string? NewClientOrderId { get; set; }
    }

    public class Binance_Margin_PlaceOrder : Binance_Spot_PlaceOrder
    {
        [JsonPropertyName("isIsolated")]
        public string? IsIsolated { get; set; }
    }

    public class Binance_Spot_PlaceOrder_Response
    {
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }
        [JsonPropertyName("orderId")]
        public long OrderId { get; set; }
        [JsonPropertyName("clientOrderId")]
        public string? ClientOrderId { get; set; }
        [JsonPropertyName("transactTime")]
        public long TransactTime { get; set; }
        [JsonPropertyName("status")]
        public string? Status { get; set; }
    }

    public class Binance_Spot_CancelReplace
    {
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }
        [JsonPropertyName("side")]
        public string? Side { get; set; }
        [JsonPropertyName("type")]
        public string? Type { get; set; }
        [JsonPropertyName("cancelReplaceMode")]
        public string? CancelReplaceMode { get; set; }
        [JsonPropertyName("timeInForce")]
        public string? TimeInForce { get; set; }
        [JsonPropertyName("quantity")]
        public decimal? Quantity { get; set; }
        [JsonPropertyName("price")]
        public decimal? Price { get; set; }
        [JsonPropertyName("cancelOrderId")]
        public long? CancelOrderId { get; set; }
        [JsonPropertyName("newClientOrderId")]
        public string? NewClientOrderId { get; set; }
    }

    public class Binance_Spot_CancelOrder_Response
    {
        [JsonPropertyName("cancelResult")]
        public string? CancelResult { get; set; }
        [JsonPropertyName("newOrderResult")]
        public string? NewOrderResult { get; set; }
        [JsonPropertyName("newOrderResponse")]
        public Binance_Spot_PlaceOrder_Response? NewOrderResponse { get; set; }
    }

    public class Binance_Cross_Margin_Account_Information
    {
        [JsonIgnore]
        public DateTime? RestRequestTimeUTC { get; set; }
        [JsonPropertyName("marginLevel")]
        public decimal? MarginLevel { get; set; }
        [JsonPropertyName("totalAssetOfBtc")]
        public decimal? TotalAssetOfBtc { get; set; }
        [JsonPropertyName("totalLiabilityOfBtc")]
        public decimal? TotalLiabilityOfBtc { get; set; }
        [JsonPropertyName("totalNetAssetOfBtc")]
        public decimal? TotalNetAssetOfBtc { get; set; }
        [JsonPropertyName("userAssets")]
        public List<Binance_Margin_Asset>? UserAssets { get; set; }
    }

    public class Binance_Margin_Asset
    {
        [JsonPropertyName("asset")]
        public string? Asset { get; set; }
        [JsonPropertyName("borrowed")]
        public decimal? Borrowed { get; set; }
        [JsonPropertyName("free")]
        public decimal? Free { get; set; }
        [JsonPropertyName("interest")]
        public decimal? Interest { get; set; }
        [JsonPropertyName("locked")]
        public decimal? Locked { get; set; }
        [JsonPropertyName("netAsset")]
        public decimal? NetAsset { get; set; }
    }

    public class Binance_Isolated_Margin_Account_Information
    {
        [JsonPropertyName("assets")]
        public List<Binance_Isolated_Margin_Asset>? Assets { get; set; }
    }

    public class Binance_HistoricalTrades_Base
    {
        [JsonPropertyName("orderId")]
        public string? OrderId { get; set; }
        [JsonPropertyName("time")]
        public long TimeMilliseconds { get; set; }
        [JsonIgnore]
        public DateTime Time => TimeUtils.DateTimeFromMilliseconds(TimeMilliseconds);
    }

    public class Binance_HistoricalTrades_Spot : Binance_HistoricalTrades_Base
    {
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }
        [JsonPropertyName("id")]
        public string? Id { get; set; }
        [JsonPropertyName("price")]
        public decimal Price { get; set; }
        [JsonPropertyName("qty")]
        public decimal Quantity { get; set; }
        [JsonPropertyName("quoteQty")]
        public decimal QuoteQuantity { get; set; }
        [JsonPropertyName("commission")]
        public decimal Commission { get; set; }
        [JsonPropertyName("commissionAsset")]
        public string? CommissionAsset { get; set; }
        [JsonPropertyName("isBuyer")]
        public bool IsBuyer { get; set; }
        [JsonPropertyName("isMaker")]
        public bool IsMaker { get; set; }
    }

    public class Binance_HistoricalTrades_Margin : Binance_HistoricalTrades_Spot
    {
        [JsonPropertyName("isIsolated")]
        public bool IsIsolated { get; set; }
    }

    public class Binance_HistoricalTrades_Futures : Binance_HistoricalTrades_Base
    {
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }
        [JsonPropertyName("id")]
        public string? Id { get; set; }
        [JsonPropertyName("side")]
        public string? Side { get; set; }
        [JsonPropertyName("price")]
        public decimal Price { get; set; }
        [JsonPropertyName("qty")]
        public decimal Quantity { get; set; }
        [JsonPropertyName("realizedPnl")]
        public decimal RealizedPnl { get; set; }
        [JsonPropertyName("commission")]
        public decimal Commission { get; set; }
        [JsonPropertyName("commissionAsset")]
        public string? CommissionAsset { get; set; }
        [JsonPropertyName("buyer")]
        public bool Buyer { get; set; }
        [JsonPropertyName("maker")]
        public bool Maker { get; set; }
        [JsonPropertyName("positionSide")]
        public string? PositionSide { get; set; }
    }

    // Futures REST

    public class Binance_Futures_PlaceBatchOrder
    {
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }
        [JsonPropertyName("side")]
        public string? Side { get; set; }
        [JsonPropertyName("positionSide")]
        public string? PositionSide { get; set; }
        [JsonPropertyName("type")]
        public string? Type { get; set; }
        [JsonPropertyName("timeInForce")]
        public string? TimeInForce { get; set; }
        [JsonPropertyName("quantity")]
        public decimal? Quantity { get; set; }
        [JsonPropertyName("price")]
        public decimal? Price { get; set; }
        [JsonPropertyName("reduceOnly")]
        public bool? ReduceOnly { get; set; }
        [JsonPropertyName("newClientOrderId")]
        public string? NewClientOrderId { get; set; }
    }

    public class Binance_Futures_PlaceOrder : Binance_Futures_PlaceBatchOrder
    {
        [JsonIgnore]
        public SWSyncHelper? SyncHelper { get; set; }
    }

    public class Binance_Futures_PlaceOrder_Response
    {
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }
        [JsonPropertyName("orderId")]
        public long OrderId { get; set; }
        [JsonPropertyName("clientOrderId")]
        public string? ClientOrderId { get; set; }
        [JsonPropertyName("status")]
        public string? Status { get; set; }
        [JsonPropertyName("updateTime")]
        public long UpdateTime { get; set; }
        [JsonPropertyName("code")]
        public int? Code { get; set; }
        [JsonPropertyName("msg")]
        public string? Message { get; set; }
    }

    public class Binance_Futures_AmendOrder
    {
        [JsonPropertyName("orderId")]
        public long? OrderId { get; set; }
        [JsonPropertyName("origClientOrderId")]
        public string? OrigClientOrderId { get; set; }
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }
        [JsonPropertyName("side")]
        public string? Side { get; set; }
        [JsonPropertyName("quantity")]
        public decimal? Quantity { get; set; }
        [JsonPropertyName("price")]
        public decimal? Price { get; set; }
    }

    public class Binance_Futures_AmendOrder_Response : Binance_Futures_PlaceOrder_Response
    {
    }

    public class Binance_Initial_Leverage
    {
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }
        [JsonPropertyName("leverage")]
        public int Leverage { get; set; }
        [JsonPropertyName("maxNotionalValue")]
        public string? MaxNotionalValue { get; set; }
    }

    public enum Binance_Margin_Type
    {
        ISOLATED,
        CROSSED,
    }

    public class Binance_Margin_Change
    {
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }
        [JsonPropertyName("marginType")]
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public Binance_Margin_Type MarginType { get; set; }
    }

    /// <summary>
    /// The venue's "type": 1 adds margin to a position, 2 reduces it.
    /// </summary>
    public enum Binance_Margin_ChangeType
    {
        Add = 1,
        Remove = 2,
    }

    public class Binance_Margin_Transfer
    {
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }
        [JsonPropertyName("positionSide")]
        public string? PositionSide { get; set; }
        [JsonPropertyName("amount")]
        public decimal Amount { get; set; }
        [JsonPropertyName("type")]
        public Binance_Margin_ChangeType Type { get; set; }
    }

    public class Binance_Position_Mode
    {
        [JsonPropertyName("dualSidePosition")]
        public bool DualSidePosition { get; set; }
    }

    public class Binance_Coin_Margined_Account_Information
    {
        [JsonPropertyName("assets")]
        public List<Binance_USDT_Margined_Asset>? Assets { get; set; }
        [JsonPropertyName("positions")]
        public List<Binance_USDT_Margined_Position>? Positions { get; set; }
        [JsonPropertyName("canTrade")]
        public bool CanTrade { get; set; }
        [JsonPropertyName("updateTime")]
        public long UpdateTime { get; set; }
    }

    public class Binance_USDTMargined_Futures_Asset
    {
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }
        [JsonPropertyName("time")]
        public long Time { get; set; }
        [JsonPropertyName("index")]
        public decimal? Index { get; set; }
        [JsonPropertyName("bidBuffer")]
        public decimal? BidBuffer { get; set; }
        [JsonPropertyName("askBuffer")]
        public decimal? AskBuffer { get; set; }
        [JsonPropertyName("bidRate")]
        public decimal? BidRate { get; set; }
        [JsonPropertyName("askRate")]
        public decimal? AskRate { get; set; }
    }

    public class Binance_Futures_WillGetRebate_Response
    {
        [JsonPropertyName("rebate")]
        public bool Rebate { get; set; }
    }

    public class Binance_Spot_WillGetRebate_Response
    {
        [JsonPropertyName("rebate")]
        public bool Rebate { get; set; }
    }

    public class Binance_Futures_Enabled
    {
        [JsonPropertyName("email")]
        public string? Email { get; set; }
        [JsonPropertyName("isFuturesEnabled")]
        public bool IsFuturesEnabled { get; set; }
    }

    // Options REST

    public class Binance_Options_Rest_Position
    {
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }
        [JsonPropertyName("side")]
        public string? Side { get; set; }
        [JsonPropertyName("quantity")]
        public decimal Quantity { get; set; }
        [JsonPropertyName("reducibleQty")]
        public decimal? ReducibleQty { get; set; }
        [JsonPropertyName("entryPrice")]
        public decimal EntryPrice { get; set; }
        [JsonPropertyName("markPrice")]
        public decimal? MarkPrice { get; set; }
        [JsonPropertyName("markValue")]
        public decimal? MarkValue { get; set; }
        [JsonPropertyName("unrealizedPNL")]
        public decimal? UnrealizedPNL { get; set; }
        [JsonPropertyName("leverage")]
        public decimal? Leverage { get; set; }
        [JsonPropertyName("strikePrice")]
        public decimal? StrikePrice { get; set; }
        [JsonPropertyName("optionSide")]
        public string? OptionSide { get; set; }
        [JsonPropertyName("quoteAsset")]
        public string? QuoteAsset { get; set; }
        [JsonPropertyName("expiryDate")]
        public long ExpiryDate { get; set; }
        [JsonPropertyName("time")]
        public long Time { get; set; }
    }

    public class Binance_Options_Order
    {
        [JsonPropertyName("orderId")]
        public string? Id { get; set; }
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }
        [JsonPropertyName("price")]
        public decimal? Price { get; set; }
        [JsonPropertyName("quantity")]
        public decimal? Quantity { get; set; }
        [JsonPropertyName("executedQty")]
        public decimal? ExecutedQuantity { get; set; }
        [JsonPropertyName("fee")]
        public decimal Fee { get; set; }
        [JsonPropertyName("side")]
        public string? Side { get; set; }
        [JsonPropertyName("type")]
        public string? Type { get; set; }
        [JsonPropertyName("timeInForce")]
        public string? TimeInForce { get; set; }
        [JsonPropertyName("reduceOnly")]
        public bool ReduceOnly { get; set; }
        [JsonPropertyName("postOnly")]
        public bool PostOnly { get; set; }
        [JsonPropertyName("createTime")]
        public long CreateDate { get; set; }
        [JsonPropertyName("updateTime")]
        public long UpdateTime { get; set; }
        [JsonPropertyName("status")]
        public string? Status { get; set; }
        [JsonPropertyName("avgPrice")]
        public decimal? AvgPrice { get; set; }
        [JsonPropertyName("clientOrderId")]
        public string? ClientOrderId { get; set; }
        [JsonPropertyName("quoteAsset")]
        public string? QuoteAsset { get; set; }
    }

    // Wallet, earn and transfers

    public class Binance_Simple_Earn_Base
    {
        [JsonPropertyName("asset")]
        public string? Asset { get; set; }
    }

    public class Binance_Simple_Earn_Flexible_Balance : Binance_Simple_Earn_Base
    {
        [JsonPropertyName("totalAmount")]
        public decimal TotalAmount { get; set; }
        [JsonPropertyName("productId")]
        public string? ProductId { get; set; }
    }

    public class Binance_Simple_Earn_Locked_Balance : Binance_Simple_Earn_Base
    {
        [JsonPropertyName("amount")]
        public decimal Amount { get; set; }
        [JsonPropertyName("positionId")]
        public long PositionId { get; set; }
    }

    public class Binance_Simple_Earn_Balances<T>
    {
        [JsonPropertyName("rows")]
        public List<T>? Balances { get; set; }
        [JsonPropertyName("total")]
        public int Total { get; set; }
    }

    public class Binance_Staking_Balance
    {
        [JsonPropertyName("wbethAmount")]
        public decimal WbethAmount { get; set; }
        [JsonPropertyName("holdingInETH")]
        public decimal HoldingInEth { get; set; }
    }

    public class Binance_ErrorPayload
    {
        [JsonPropertyName("code")]
        public int Code { get; set; }
        [JsonPropertyName("msg")]
        public string? Message { get; set; }
    }

    public class Binance_SpotFeeBurnResponse
    {
        [JsonPropertyName("spotBNBBurn")]
        public bool SpotBNBBurn { get; set; }
        [JsonPropertyName("interestBNBBurn")]
        public bool InterestBNBBurn { get; set; }
    }

    public class Binance_USDTFeeBurnResponse
    {
        [JsonPropertyName("feeBurn")]
        public bool FeeBurn { get; set; }
    }

    public class Binance_Api_Key_Restrictions
    {
        [JsonPropertyName("ipRestrict")]
        public bool IpRestrict { get; set; }
        [JsonPropertyName("enableReading")]
        public bool EnableReading { get; set; }
        [JsonPropertyName("enableSpotAndMarginTrading")]
        public bool EnableSpotAndMarginTrading { get; set; }
        [JsonPropertyName("enableFutures")]
        public bool EnableFutures { get; set; }
        [JsonPropertyName("enableMargin")]
        public bool EnableMargin { get; set; }
        [JsonPropertyName("enableWithdrawals")]
        public bool EnableWithdrawals { get; set; }
        [JsonPropertyName("enableInternalTransfer")]
        public bool EnableInternalTransfer { get; set; }
        [JsonPropertyName("permitsUniversalTransfer")]
        public bool PermitsUniversalTransfer { get; set; }
        [JsonPropertyName("enablePortfolioMarginTrading")]
        public bool EnablePortfolioMarginTrading { get; set; }
    }

    public enum Binance_Transfer_Types
    {
        MAIN_UMFUTURE,
        MAIN_CMFUTURE,
        MAIN_FUNDING,
        MAIN_PORTFOLIO_MARGIN,
        UMFUTURE_MAIN,
        UMFUTURE_FUNDING,
        CMFUTURE_MAIN,
        CMFUTURE_FUNDING,
        FUNDING_MAIN,
        FUNDING_UMFUTURE,
        FUNDING_CMFUTURE,
        PORTFOLIO_MARGIN_MAIN,
    }

    public class Binance_Internal_Transfer
    {
        [JsonPropertyName("type")]
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public Binance_Transfer_Types TransferType { get; set; }
        [JsonPropertyName("asset")]
        public string? Asset { get; set; }
        [JsonPropertyName("amount")]
        public decimal Amount { get; set; }
        [JsonPropertyName("timestamp")]
        public long Timestamp { get; set; }
    }

    public class Binance_Transfer_Response
    {
        [JsonPropertyName("tranId")]
        public long? TranId { get; set; }
        [JsonPropertyName("txnId")]
        public long? TxnId { get; set; }
    }

    public enum Binance_Account_Type
    {
        SPOT,
        USDT_FUTURE,
        COIN_FUTURE,
        MARGIN,
        ISOLATED_MARGIN,
    }

    public class Binance_SubAccount
    {
        [JsonPropertyName("email")]
        public string? Email { get; set; }
        [JsonPropertyName("isFreeze")]
        public bool IsFreeze { get; set; }
        [JsonPropertyName("createTime")]
        public long CreateTime { get; set; }
    }

    public class Binance_SubAccount_Response
    {
        [JsonPropertyName("subAccounts")]
        public List<Binance_SubAccount>? SubAccounts { get; set; }
    }

    public class Binance_SubAccount_Balances_Response
    {
        [JsonPropertyName("balances")]
        public List<Binance_Spot_Balance>? Balances { get; set; }
    }

    public class Binance_SubAccount_Futures_Assets
    {
        [JsonPropertyName("email")]
        public string? Email { get; set; }
        [JsonPropertyName("assets")]
        public List<Binance_SubAccount_Futures_Asset>? Assets { get; set; }
    }

    public class Binance_SubAccount_Futures_Asset
    {
        [JsonPropertyName("asset")]
        public string? Asset { get; set; }
        [JsonPropertyName("walletBalance")]
        public decimal? WalletBalance { get; set; }
        [JsonPropertyName("initialMargin")]
        public decimal? InitialMargin { get; set; }
        [JsonPropertyName("unrealizedProfit")]
        public decimal? UnrealizedProfit { get; set; }
        [JsonPropertyName("maxWithdrawAmount")]
        public decimal? MaxWithdrawAmount { get; set; }
    }

    public class Binance_SubAccount_Transfer
    {
        [JsonPropertyName("fromEmail")]
        public string? FromEmail { get; set; }
        [JsonPropertyName("toEmail")]
        public string? ToEmail { get; set; }
        [JsonPropertyName("fromAccountType")]
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public Binance_Account_Type FromAccountType { get; set; }
        [JsonPropertyName("toAccountType")]
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public Binance_Account_Type ToAccountType { get; set; }
        [JsonPropertyName("asset")]
        public string? Asset { get; set; }
        [JsonPropertyName("amount")]
        public decimal Amount { get; set; }
    }

    public class Binance_SubAccount_Transfer_History
    {
        [JsonPropertyName("tranId")]
        public long TranId { get; set; }
        [JsonPropertyName("fromEmail")]
        public string? FromEmail { get; set; }
        [JsonPropertyName("toEmail")]
        public string? ToEmail { get; set; }
        [JsonPropertyName("fromAccountType")]
        public string? FromAccountType { get; set; }
        [JsonPropertyName("toAccountType")]
        public string? ToAccountType { get; set; }
        [JsonPropertyName("asset")]
        public string? Asset { get; set; }
        [JsonPropertyName("amount")]
        public decimal Amount { get; set; }
        [JsonPropertyName("status")]
        public string? Status { get; set; }
        [JsonPropertyName("createTimeStamp")]
        public long CreateTimeStamp { get; set; }
    }

    /// <summary>
    /// Reply of GET /api/v3/time (and the futures /time endpoints): {"serverTime": ms}.
    /// </summary>
    public class Binance_Timestamp
    {
        [JsonPropertyName("serverTime")]
        public long ServerTime { get; set; }
    }
}
