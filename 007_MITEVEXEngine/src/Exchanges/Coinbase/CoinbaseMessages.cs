using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Crypto;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Coinbase
{
    /// <summary>
    /// Subscribe or unsubscribe command of the Advanced Trade socket. With a key, each command carries
    /// its own ES256 JWT signed with the key's EC private key.
    /// </summary>
    public class CoinbaseSocketRequest : BosSocketRequestBase
    {
        private readonly ApiKey? _key;
        private readonly HttpRequestorBase? _httpRequestor;

        public CoinbaseSocketRequest(BosSocketRequestType requestType, ApiKey? key, HttpRequestorBase? httpRequestor) : base(requestType)
        {
            _key = key;
            _httpRequestor = httpRequestor;
        }

        [JsonPropertyName("type")]
        public string Type { get; set; } = string.Empty;

        [JsonPropertyName("product_ids")]
        public List<string> ProductIds { get; set; } = new List<string>();

        [JsonPropertyName("channel")]
        public string Channel { get; set; } = string.Empty;

        [JsonPropertyName("timestamp")]
        public string? Timestamp { get; set; }

        [JsonPropertyName("jwt")]
        public string? Jwt { get; set; }

        /// <summary>
        /// The token lives two minutes, so it is made anew each time the command is sent.
        /// </summary>
        [JsonIgnore]
        public override string Json
        {
            get
            {
                if (_key != null)
                    Jwt = CoinbaseJwt.Create(_key.Id, _key.Secret, null, _httpRequestor?.GetServerUtcMillisecondsEstimate());
                return SWSerializer.SerializeIgnoreNull(this);
            }
        }
    }

    /// <summary>
    /// CDP API key token: header {alg ES256, kid, nonce}, claims {iss "cdp", sub, nbf, exp} and, for
    /// REST, the "uri" of the request ("GET api.coinbase.com/api/v3/...").
    /// </summary>
    public static class CoinbaseJwt
    {
        public static string Create(string keyName, string privateKeyPem, string? uri, long? nowMilliseconds = null)
        {
            long now = (nowMilliseconds ?? DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()) / 1000;
            var nonceBytes = new byte[16];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(nonceBytes);

            var header = new Dictionary<string, object> { { "alg", "ES256" }, { "kid", keyName }, { "nonce", string.Concat(nonceBytes.Select(b => b.ToString("x2"))) }, { "typ", "JWT" } };
            var claims = new Dictionary<string, object> { { "iss", "cdp" }, { "sub", keyName }, { "nbf", now }, { "exp", now + 120 } };
            if (uri != null)
                claims.Add("uri", uri);

            string signingInput = Base64Url(Encoding.UTF8.GetBytes(SWSerializer.Serialize(header))) + "." + Base64Url(Encoding.UTF8.GetBytes(SWSerializer.Serialize(claims)));

            var pemObject = new PemReader(new StringReader(privateKeyPem.Replace("\\n", "\n"))).ReadObject();
            var privateKey = pemObject is AsymmetricCipherKeyPair pair ? (ECPrivateKeyParameters)pair.Private : (ECPrivateKeyParameters)pemObject;
            var signer = new ECDsaSigner(new HMacDsaKCalculator(new Org.BouncyCastle.Crypto.Digests.Sha256Digest()));
            signer.Init(true, privateKey);
            byte[] hash;
            using (var sha = SHA256.Create()) hash = sha.ComputeHash(Encoding.ASCII.GetBytes(signingInput));
            var rs = signer.GenerateSignature(hash);
            var signature = new byte[64];
            var r = rs[0].ToByteArrayUnsigned();
            var s = rs[1].ToByteArrayUnsigned();
            Buffer.BlockCopy(r, 0, signature, 32 - r.Length, r.Length);
            Buffer.BlockCopy(s, 0, signature, 64 - s.Length, s.Length);
            return signingInput + "." + Base64Url(signature);
        }

        private static string Base64Url(byte[] bytes) => Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
    }

    public class CoinbaseSocketMessage
    {
        [JsonPropertyName("channel")]
        public string Channel { get; set; } = string.Empty;

        [JsonPropertyName("type")]
        public string? Type { get; set; }

        [JsonPropertyName("message")]
        public string? Message { get; set; }

        [JsonPropertyName("client_id")]
        public string? ClientId { get; set; }

        [JsonPropertyName("timestamp")]
        public DateTime? Timestamp { get; set; }

        [JsonPropertyName("sequence_num")]
        public long SequenceNum { get; set; }

        [JsonPropertyName("events")]
        public List<CoinbaseSocketEvent> Events { get; set; } = new List<CoinbaseSocketEvent>();
    }

    /// <summary>
    /// One event of a socket message; which lists are filled depends on the channel.
    /// </summary>
    public class CoinbaseSocketEvent
    {
        [JsonPropertyName("type")]
        public string? Type { get; set; }

        [JsonPropertyName("product_id")]
        public string? ProductId { get; set; }

        [JsonPropertyName("updates")]
        public List<CoinbaseOrderBookUpdate> OrderbookUpdate { get; set; } = new List<CoinbaseOrderBookUpdate>();

        [JsonPropertyName("tickers")]
        public List<CoinbaseSocketTicker> Tickers { get; set; } = new List<CoinbaseSocketTicker>();

        [JsonPropertyName("trades")]
        public List<CoinbaseSocketTrade> Trades { get; set; } = new List<CoinbaseSocketTrade>();

        [JsonPropertyName("orders")]
        public List<CoinbaseSocketOrder> Orders { get; set; } = new List<CoinbaseSocketOrder>();

        [JsonPropertyName("subscriptions")]
        public CoinbasePrivateSocketSubscription Subscription { get; set; } = new CoinbasePrivateSocketSubscription();

        /// <summary>
        /// Timestamp of the message the event came in, set on receipt.
        /// </summary>
        [JsonIgnore]
        public DateTime? EventTimestamp { get; set; }
    }

    /// <summary>
    /// Channels and products the exchange holds for this connection, from a "subscriptions" message.
    /// </summary>
    public class CoinbasePrivateSocketSubscription
    {
        [JsonPropertyName("user")]
        public List<string> User { get; set; } = new List<string>();

        [JsonPropertyName("heartbeats")]
        public List<string> Heartbeats { get; set; } = new List<string>();

        [JsonPropertyName("ticker")]
        public List<string> Tickers { get; set; } = new List<string>();

        [JsonPropertyName("market_trades")]
        public List<string> Trades { get; set; } = new List<string>();

        [JsonPropertyName("level2")]
        public List<string> Orderbook { get; set; } = new List<string>();
    }

    public class CoinbaseOrderBookUpdate
    {
        [JsonPropertyName("side")]
        public string Side { get; set; } = string.Empty;

        [JsonPropertyName("event_time")]
        public DateTime EventTime { get; set; }

        [JsonPropertyName("price_level")]
        public decimal? PriceLevel { get; set; }

        [JsonPropertyName("new_quantity")]
        public decimal? NewQuantity { get; set; }
    }

    public class CoinbaseOrderBookDelta
    {
        public decimal Price { get; set; }
        public decimal Size { get; set; }
        public string Side { get; set; } = string.Empty;
        public DateTime EventTime { get; set; }
    }

    public class CoinbaseSocketTicker
    {
        [JsonPropertyName("type")]
        public string? Type { get; set; }

        [JsonPropertyName("product_id")]
        public string ProductId { get; set; } = string.Empty;

        [JsonPropertyName("price")]
        public decimal? Price { get; set; }

        [JsonPropertyName("volume_24_h")]
        public decimal? Volume24h { get; set; }

        [JsonPropertyName("low_24_h")]
        public decimal? Low24h { get; set; }

        [JsonPropertyName("high_24_h")]
        public decimal? High24h { get; set; }

        [JsonPropertyName("price_percent_chg_24_h")]
        public decimal? PercentageChg24h { get; set; }

        [JsonPropertyName("best_bid")]
        public decimal? BestBid { get; set; }

        [JsonPropertyName("best_bid_quantity")]
        public decimal? BestBidQuantity { get; set; }

        [JsonPropertyName("best_ask")]
        public decimal? BestAsk { get; set; }

        [JsonPropertyName("best_ask_quantity")]
        public decimal? BestAskQuantity { get; set; }

        [JsonIgnore]
        public DateTime? EventDateTimeUTC { get; set; }
    }

    public class CoinbaseSocketTrade
    {
        [JsonPropertyName("trade_id")]
        public string TradeId { get; set; } = string.Empty;

        [JsonPropertyName("product_id")]
        public string ProductId { get; set; } = string.Empty;

        [JsonPropertyName("price")]
        public decimal? Price { get; set; }

        [JsonPropertyName("size")]
        public decimal? Size { get; set; }

        [JsonPropertyName("side")]
        public string Side { get; set; } = string.Empty;

        [JsonPropertyName("time")]
        public DateTime Time { get; set; }
    }

    /// <summary>
    /// An order of the "user" channel.
    /// </summary>
    public class CoinbaseSocketOrder
    {
        [JsonPropertyName("order_id")]
        public string OrderId { get; set; } = string.Empty;

        [JsonPropertyName("client_order_id")]
        public string? ClientOrderId { get; set; }

        [JsonPropertyName("product_id")]
        public string ProductId { get; set; } = string.Empty;

        [JsonPropertyName("order_side")]
        public string OrderSide { get; set; } = string.Empty;

        [JsonPropertyName("order_type")]
        public string? OrderType { get; set; }

        [JsonPropertyName("status")]
        public string Status { get; set; } = string.Empty;

        [JsonPropertyName("time_in_force")]
        public string? TimeInForce { get; set; }

        [JsonPropertyName("post_only")]
        public bool? PostOnly { get; set; }

        [JsonPropertyName("limit_price")]
        public decimal? LimitPrice { get; set; }

        [JsonPropertyName("stop_price")]
        public decimal? StopPrice { get; set; }

        [JsonPropertyName("avg_price")]
        public decimal? AverageFilledPrice { get; set; }

        [JsonPropertyName("cumulative_quantity")]
        public decimal? CumulativeQuantity { get; set; }

        [JsonPropertyName("leaves_quantity")]
        public decimal? LeavesQuantity { get; set; }

        [JsonPropertyName("total_fees")]
        public decimal? TotalFees { get; set; }

        [JsonPropertyName("creation_time")]
        public DateTime CreationTime { get; set; }

        [JsonIgnore]
        public DateTime? SocketMessageTimeUTC { get; set; }
    }

    public class CoinbaseSocketEventOrderConfiguration
    {
        [JsonPropertyName("base_size")]
        public decimal? BaseSize { get; set; }

        [JsonPropertyName("quote_size")]
        public decimal? QuoteSize { get; set; }

        [JsonPropertyName("limit_price")]
        public decimal? LimitPrice { get; set; }

        [JsonPropertyName("stop_price")]
        public decimal? StopPrice { get; set; }

        [JsonPropertyName("stop_direction")]
        public string? StopDirection { get; set; }

        [JsonPropertyName("end_time")]
        public DateTime? EndTime { get; set; }

        [JsonPropertyName("post_only")]
        public bool PostOnly { get; set; }
    }

    /// <summary>
    /// The order_configuration of an order read back: one member is set, by order type.
    /// </summary>
    public class CoinbaseOrderConfiguration
    {
        [JsonPropertyName("market_market_ioc")]
        public CoinbaseSocketEventOrderConfiguration? MarketMarketIoc { get; set; }

        [JsonPropertyName("sor_limit_ioc")]
        public CoinbaseSocketEventOrderConfiguration? SorLimitIoc { get; set; }

        [JsonPropertyName("limit_limit_gtc")]
        public CoinbaseSocketEventOrderConfiguration? LimitLimitGtc { get; set; }

        [JsonPropertyName("limit_limit_gtd")]
        public CoinbaseSocketEventOrderConfiguration? LimitLimitGtd { get; set; }

        [JsonPropertyName("limit_limit_fok")]
        public CoinbaseSocketEventOrderConfiguration? LimitLimitFok { get; set; }

        [JsonPropertyName("stop_limit_stop_limit_gtc")]
        public CoinbaseSocketEventOrderConfiguration? StopLimitStopLimitGtc { get; set; }

        [JsonPropertyName("stop_limit_stop_limit_gtd")]
        public CoinbaseSocketEventOrderConfiguration? StopLimitStopLimitGtd { get; set; }
    }

    public class CoinbaseRestOrder
    {
        [JsonPropertyName("order_id")]
        public string OrderId { get; set; } = string.Empty;

        [JsonPropertyName("product_id")]
        public string ProductId { get; set; } = string.Empty;

        [JsonPropertyName("client_order_id")]
        public string? ClientOrderId { get; set; }

        [JsonPropertyName("side")]
        public string Side { get; set; } = string.Empty;

        [JsonPropertyName("status")]
        public string Status { get; set; } = string.Empty;

        [JsonPropertyName("time_in_force")]
        public string? TimeInForce { get; set; }

        [JsonPropertyName("trigger_status")]
        public string? TriggerStatus { get; set; }

        [JsonPropertyName("order_type")]
        public string? OrderType { get; set; }

        [JsonPropertyName("created_time")]
        public DateTime CreatedTime { get; set; }

        [JsonPropertyName("filled_size")]
        public decimal? FilledSize { get; set; }

        [JsonPropertyName("filled_value")]
        public decimal? FilledValue { get; set; }

        [JsonPropertyName("average_filled_price")]
        public decimal? AverageFilledPrice { get; set; }

        [JsonPropertyName("total_fees")]
        public decimal? TotalFees { get; set; }

        [JsonPropertyName("order_configuration")]
        public CoinbaseOrderConfiguration OrderConfiguration { get; set; } = new CoinbaseOrderConfiguration();

        [JsonIgnore]
        public DateTime? RestRequestTimeUTC { get; set; }
    }

    public class CoinbaseRestOrders
    {
        [JsonPropertyName("orders")]
        public List<CoinbaseRestOrder> Orders { get; set; } = new List<CoinbaseRestOrder>();

        [JsonPropertyName("has_next")]
        public bool HasNext { get; set; }

        [JsonPropertyName("cursor")]
        public string? Cursor { get; set; }
    }

    public class CoinbaseRestSingleOrder
    {
        [JsonPropertyName("order")]
        public CoinbaseRestOrder Order { get; set; } = new CoinbaseRestOrder();
    }

    public class CoinbasePlaceOrder
    {
        [JsonPropertyName("client_order_id")]
        public string ClientOrderId { get; set; } = string.Empty;

        [JsonPropertyName("product_id")]
        public string ProductId { get; set; } = string.Empty;

        [JsonPropertyName("side")]
        public string Side { get; set; } = string.Empty;

        [JsonPropertyName("order_configuration")]
        public CoinbaseOrderConfigurationPlace OrderConfiguration { get; set; } = new CoinbaseOrderConfigurationPlace();

        [JsonPropertyName("margin_type")]
        public string? MarginType { get; set; }
    }

    public class CoinbasePlaceOrderSuccess
    {
        [JsonPropertyName("order_id")]
        public string OrderId { get; set; } = string.Empty;

        [JsonPropertyName("product_id")]
        public string? ProductId { get; set; }

        [JsonPropertyName("side")]
        public string? Side { get; set; }

        [JsonPropertyName("client_order_id")]
        public string ClientOrderId { get; set; } = string.Empty;
    }

    public class CoinbasePlaceOrderError
    {
        [JsonPropertyName("error")]
        public string? Error { get; set; }

        [JsonPropertyName("message")]
        public string? Message { get; set; }

        [JsonPropertyName("error_details")]
        public string? ErrorDetails { get; set; }

        [JsonPropertyName("preview_failure_reason")]
        public string? PreviewFailureReason { get; set; }

        [JsonPropertyName("new_order_failure_reason")]
        public string? NewOrderFailureReason { get; set; }
    }

    public class CoinbasePlaceOrderFeedback
    {
        [JsonPropertyName("success")]
        public bool Success { get; set; }

        [JsonPropertyName("failure_reason")]
        public string? FailureReason { get; set; }

        [JsonPropertyName("order_id")]
        public string? OrderId { get; set; }

        [JsonPropertyName("success_response")]
        public CoinbasePlaceOrderSuccess SuccessResponse { get; set; } = new CoinbasePlaceOrderSuccess();

        [JsonPropertyName("error_response")]
        public CoinbasePlaceOrderError? ErrorResponse { get; set; }
    }

    public class CoinbaseOrderCancellation
    {
        [JsonPropertyName("order_ids")]
        public List<string> OrderIds { get; set; } = new List<string>();
    }

    public class CoinbaseCancelOrderResult
    {
        [JsonPropertyName("success")]
        public bool Success { get; set; }

        [JsonPropertyName("failure_reason")]
        public string? FailureReason { get; set; }

        [JsonPropertyName("order_id")]
        public string OrderId { get; set; } = string.Empty;
    }

    public class CoinbaseCancelOrderResults
    {
        [JsonPropertyName("results")]
        public List<CoinbaseCancelOrderResult> Results { get; set; } = new List<CoinbaseCancelOrderResult>();
    }

    public class CoinbaseInstrument
    {
        [JsonPropertyName("product_id")]
        public string ProductId { get; set; } = string.Empty;

        [JsonPropertyName("price")]
        public string? Price { get; set; }

        [JsonPropertyName("volume_24h")]
        public string? Volume24h { get; set; }

        [JsonPropertyName("base_increment")]
        public decimal BaseIncrement { get; set; }

        [JsonPropertyName("quote_increment")]
        public decimal QuoteIncrement { get; set; }

        [JsonPropertyName("price_increment")]
        public decimal? PriceIncrement { get; set; }

        [JsonPropertyName("quote_min_size")]
        public decimal QuoteMinSize { get; set; }

        [JsonPropertyName("quote_max_size")]
        public decimal? QuoteMaxSize { get; set; }

        [JsonPropertyName("base_min_size")]
        public decimal? BaseMinSize { get; set; }

        [JsonPropertyName("base_max_size")]
        public decimal BaseMaxSize { get; set; }

        [JsonPropertyName("base_display_symbol")]
        public string? BaseDisplaySymbol { get; set; }

        [JsonPropertyName("quote_display_symbol")]
        public string? QuoteDisplaySymbol { get; set; }

        [JsonPropertyName("base_currency_id")]
        public string BaseCurrencyId { get; set; } = string.Empty;

        [JsonPropertyName("quote_currency_id")]
        public string QuoteCurrencyId { get; set; } = string.Empty;

        [JsonPropertyName("status")]
        public string? Status { get; set; }

        [JsonPropertyName("trading_disabled")]
        public bool TradingDisabled { get; set; }

        [JsonPropertyName("view_only")]
        public bool ViewOnly { get; set; }

        [JsonPropertyName("limit_only")]
        public bool LimitOnly { get; set; }

        [JsonPropertyName("alias")]
        public string? Alias { get; set; }

        [JsonPropertyName("alias_to")]
        public List<string> AliasTo { get; set; } = new List<string>();

        [JsonPropertyName("product_type")]
        public string? ProductType { get; set; }
    }

    public class CoinbaseInstruments
    {
        [JsonPropertyName("products")]
        public List<CoinbaseInstrument> Products { get; set; } = new List<CoinbaseInstrument>();

        [JsonPropertyName("num_products")]
        public int NumProducts { get; set; }
    }

    /// <summary>
    /// Which socket product a product id is subscribed under, and which instrument its messages belong to.
    /// </summary>
    public class CoinbaseLookup
    {
        public string AliasSymbolExchange { get; set; } = string.Empty;
        public string UnderlyingSymbolExchange { get; set; } = string.Empty;
        public string? CoinbaseSymbolForInternalWebsocketSubscriptions { get; set; }
    }

    public class CoinbasePriceBookLevel
    {
        [JsonPropertyName("price")]
        public decimal? Price { get; set; }

        [JsonPropertyName("size")]
        public decimal? Size { get; set; }
    }

    public class PriceBook
    {
        [JsonPropertyName("product_id")]
        public string ProductId { get; set; } = string.Empty;

        [JsonPropertyName("bids")]
        public List<CoinbasePriceBookLevel> Bids { get; set; } = new List<CoinbasePriceBookLevel>();

        [JsonPropertyName("asks")]
        public List<CoinbasePriceBookLevel> Asks { get; set; } = new List<CoinbasePriceBookLevel>();

        [JsonPropertyName("time")]
        public DateTime Time { get; set; }
    }

    public class CoinbaseOrderbookRest
    {
        [JsonPropertyName("pricebook")]
        public PriceBook PriceBook { get; set; } = new PriceBook();
    }

    public class CoinbaseTrade
    {
        [JsonPropertyName("trade_id")]
        public string TradeId { get; set; } = string.Empty;

        [JsonPropertyName("product_id")]
        public string ProductId { get; set; } = string.Empty;

        [JsonPropertyName("price")]
        public decimal? Price { get; set; }

        [JsonPropertyName("size")]
        public decimal? Size { get; set; }

        [JsonPropertyName("time")]
        public DateTime Time { get; set; }

        [JsonPropertyName("side")]
        public string? Side { get; set; }
    }

    public class CoinbasePublicTrades
    {
        [JsonPropertyName("trades")]
        public List<CoinbaseTrade> Trades { get; set; } = new List<CoinbaseTrade>();

        [JsonPropertyName("best_bid")]
        public decimal? BestBid { get; set; }

        [JsonPropertyName("best_ask")]
        public decimal? BestAsk { get; set; }
    }

    public class CoinbaseAPIKeyInfo
    {
        [JsonPropertyName("can_view")]
        public bool CanView { get; set; }

        [JsonPropertyName("can_trade")]
        public bool CanTrade { get; set; }

        [JsonPropertyName("can_transfer")]
        public bool CanTransfer { get; set; }

        [JsonPropertyName("portfolio_uuid")]
        public string PortfolioId { get; set; } = string.Empty;

        [JsonPropertyName("portfolio_type")]
        public string? PortfolioType { get; set; }
    }

    public class CoinbaseValueCurrencyPost
    {
        [JsonPropertyName("value")]
        public string Value { get; set; } = string.Empty;

        [JsonPropertyName("currency")]
        public string Currency { get; set; } = string.Empty;
    }

    public class CoinbaseAccountBalances
    {
        [JsonPropertyName("uuid")]
        public string Uuid { get; set; } = string.Empty;

        [JsonPropertyName("name")]
        public string? Name { get; set; }

        [JsonPropertyName("currency")]
        public string Currency { get; set; } = string.Empty;

        [JsonPropertyName("available_balance")]
        public CoinbaseValueCurrencyPost? AvailableBalance { get; set; }

        [JsonPropertyName("hold")]
        public CoinbaseValueCurrencyPost? Hold { get; set; }

        [JsonPropertyName("retail_portfolio_id")]
        public string? RetailPortfolioId { get; set; }
    }

    public class CoinbaseAccountsAndBalances
    {
        [JsonPropertyName("accounts")]
        public List<CoinbaseAccountBalances>? Accounts { get; set; }

        [JsonPropertyName("has_next")]
        public bool HasNext { get; set; }

        [JsonPropertyName("cursor")]
        public string Cursor { get; set; } = string.Empty;

        [JsonPropertyName("size")]
        public int Size { get; set; }
    }

    public class CoinbasePortfolio
    {
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("uuid")]
        public string Uuid { get; set; } = string.Empty;

        [JsonPropertyName("type")]
        public string Type { get; set; } = string.Empty;

        [JsonPropertyName("deleted")]
        public bool Deleted { get; set; }
    }

    public class CoinbasePortfolios
    {
        [JsonPropertyName("portfolios")]
        public List<CoinbasePortfolio> Portfolios { get; set; } = new List<CoinbasePortfolio>();
    }

    public class CoinbaseSpotPosition
    {
        [JsonPropertyName("asset")]
        public string Asset { get; set; } = string.Empty;

        [JsonPropertyName("account_uuid")]
        public string AccountUuid { get; set; } = string.Empty;

        [JsonPropertyName("total_balance_fiat")]
        public decimal? TotalBalanceFiat { get; set; }

        [JsonPropertyName("total_balance_crypto")]
        public decimal? TotalBalanceCrypto { get; set; }

        [JsonPropertyName("available_to_trade_fiat")]
        public decimal? AvailableToTradeFiat { get; set; }

        [JsonPropertyName("available_to_trade_crypto")]
        public decimal? AvailableToTradeCrypto { get; set; }

        [JsonPropertyName("is_cash")]
        public bool IsCash { get; set; }
    }

    public class CoinbaseBreakdown
    {
        [JsonPropertyName("portfolio")]
        public CoinbasePortfolio? Portfolio { get; set; }

        [JsonPropertyName("spot_positions")]
        public List<CoinbaseSpotPosition> SpotPositions { get; set; } = new List<CoinbaseSpotPosition>();
    }

    public class CoinbasePortfolioBreakdown
    {
        [JsonPropertyName("breakdown")]
        public CoinbaseBreakdown Breakdown { get; set; } = new CoinbaseBreakdown();

        [JsonIgnore]
        public DateTime? RestRequestTimeUTC { get; set; }
    }

    public class CoinbaseTransfer
    {
        [JsonPropertyName("funds")]
        public CoinbaseValueCurrencyPost Funds { get; set; } = new CoinbaseValueCurrencyPost();

        [JsonPropertyName("source_portfolio_uuid")]
        public string SourcePortfolioUuid { get; set; } = string.Empty;

        [JsonPropertyName("target_portfolio_uuid")]
        public string TargetPortfolioUuid { get; set; } = string.Empty;
    }

    public class CoinbaseTransferResult
    {
        [JsonPropertyName("source_portfolio_uuid")]
        public string? SourcePortfolioId { get; set; }

        [JsonPropertyName("target_portfolio_uuid")]
        public string? TargetPortfolioId { get; set; }
    }

    /// <summary>
    /// Reply of GET /api/v3/brokerage/time: {"iso", "epochSeconds", "epochMillis"}.
    /// </summary>
    public class CoinbaseServerTime
    {
        [JsonPropertyName("epochMillis")]
        public long? epochMilliseconds { get; set; }
    }
}
