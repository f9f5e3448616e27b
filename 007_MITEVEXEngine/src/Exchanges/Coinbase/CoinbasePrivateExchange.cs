/*
 * Wraps the authenticated Coinbase Advanced Trade REST API and a private websocket for one API
 * key, together with the JSON request and response shapes those calls use. Init creates and
 * connects the socket. Its message handler passes order events to the callbacks registered through
 * SubscribeToOrders. Key validation loads the key's permissions and portfolio list. The
 * CurrentKeyInfo.PortfolioId stored by that step is what QueryBalancesAndNotifyCallbacks later
 * reads to fetch a balance snapshot for its subscribers. Each REST method builds a fresh
 * QueryParameters, tags most with rate-limit topics, and returns the deserialized Result from
 * Requestor.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using System.Text;
using System.Text.Json.Serialization;
using System.Web;

namespace MITEVEX.Engine.Exchanges.Coinbase
{
    /// <summary>
    /// Request body for an order's configuration, with one nullable property per order style. Each
    /// property is bound by JsonPropertyName to its snake_case key, so a caller fills the property
    /// for the style it wants.
    /// </summary>
    public class CoinbaseOrderConfigurationPlace
    {
        [JsonPropertyName("market_market_ioc")]
        public CoinbaseMarketMarketIocPlace? MarketMarketIoc { get; set; }

        [JsonPropertyName("sor_limit_ioc")]
        public CoinbaseSorLimitIocPlace? SorLimitIoc { get; set; }

        [JsonPropertyName("limit_limit_gtc")]
        public CoinbaseLimitLimitGtcPlace? LimitLimitGtc { get; set; }

        [JsonPropertyName("limit_limit_gtd")]
        public CoinbaseLimitLimitGtdPlace? LimitLimitGtd { get; set; }

        [JsonPropertyName("limit_limit_fok")]
        public CoinbaseLimitLimitFokPlace? LimitLimitFok { get; set; }

        [JsonPropertyName("stop_limit_stop_limit_gtc")]
        public CoinbaseStopLimitStopLimitGtcPlace? StopLimitStopLimitGtc { get; set; }

        [JsonPropertyName("stop_limit_stop_limit_gtd")]
        public CoinbaseStopLimitStopLimitGtdPlace? StopLimitStopLimitGtd { get; set; }
    }

    /// <summary>
    /// Market order that executes immediately or cancels. Size can be given in quote currency or
    /// base currency, and each is a separate string property.
    /// </summary>
    public class CoinbaseMarketMarketIocPlace
    {
        /// <summary>
        /// Amounts are strings rather than decimals, so the caller decides the exact decimal text
        /// placed in the JSON.
        /// </summary>
        [JsonPropertyName("quote_size")]
        public string? QuoteSize { get; set; }

        [JsonPropertyName("base_size")]
        public string? BaseSize { get; set; }
    }

    /// <summary>
    /// Limit order with immediate-or-cancel timing. It carries only a base size and a limit price.
    /// </summary>
    public class CoinbaseSorLimitIocPlace
    {
        [JsonPropertyName("base_size")]
        public string? BaseSize { get; set; }

        [JsonPropertyName("limit_price")]
        public string? LimitPrice { get; set; }
    }

    /// <summary>
    /// Good-till-cancelled limit order. PostOnly is a plain bool, so it is always present on the
    /// object with a default of false.
    /// </summary>
    public class CoinbaseLimitLimitGtcPlace
    {
        [JsonPropertyName("base_size")]
        public string? BaseSize { get; set; }

        [JsonPropertyName("limit_price")]
        public string? LimitPrice { get; set; }

        [JsonPropertyName("post_only")]
        public bool PostOnly { get; set; }
    }

    /// <summary>
    /// Fill-or-kill limit order, with the same two fields as the immediate-or-cancel limit order.
    /// </summary>
    public class CoinbaseLimitLimitFokPlace
    {
        [JsonPropertyName("base_size")]
        public string? BaseSize { get; set; }

        [JsonPropertyName("limit_price")]
        public string? LimitPrice { get; set; }
    }

    /// <summary>
    /// Good-till-date limit order. EndTime is a string, so the caller supplies the timestamp text
    /// already formatted.
    /// </summary>
    public class CoinbaseLimitLimitGtdPlace
    {
        [JsonPropertyName("base_size")]
        public string? BaseSize { get; set; }

        [JsonPropertyName("limit_price")]
        public string? LimitPrice { get; set; }

        [JsonPropertyName("end_time")]
        public string? EndTime { get; set; }

        [JsonPropertyName("post_only")]
        public bool PostOnly { get; set; }
    }

    /// <summary>
    /// Good-till-cancelled stop-limit order. StopDirection defaults to an empty string rather than
    /// null, so it is never null on a new instance.
    /// </summary>
    public class CoinbaseStopLimitStopLimitGtcPlace
    {
        [JsonPropertyName("base_size")]
        public string? BaseSize { get; set; }

        [JsonPropertyName("limit_price")]
        public string? LimitPrice { get; set; }

        [JsonPropertyName("stop_price")]
        public string? StopPrice { get; set; }

        [JsonPropertyName("stop_direction")]
        public string StopDirection { get; set; } = string.Empty;
    }

    /// <summary>
    /// Good-till-date stop-limit order. EndTime and StopDirection both default to empty strings,
    /// while sizes and prices stay nullable.
    /// </summary>
    public class CoinbaseStopLimitStopLimitGtdPlace
    {
        [JsonPropertyName("base_size")]
        public string? BaseSize { get; set; }

        [JsonPropertyName("limit_price")]
        public string? LimitPrice { get; set; }

        [JsonPropertyName("stop_price")]
        public string? StopPrice { get; set; }

        [JsonPropertyName("end_time")]
        public string EndTime { get; set; } = string.Empty;

        [JsonPropertyName("stop_direction")]
        public string StopDirection { get; set; } = string.Empty;
    }

    /// <summary>
    /// Body posted by AmendOrder. OrderId selects the order, and Price and Size are nullable so
    /// either can be left unset.
    /// </summary>
    public class CoinbaseAmendOrder
    {
        [JsonPropertyName("price")]
        public string? Price { get; set; }

        [JsonPropertyName("size")]
        public string? Size { get; set; }

        [JsonPropertyName("order_id")]
        public string OrderId { get; set; } = string.Empty;
    }

    /// <summary>
    /// Reply from the edit endpoint. Success reports the outcome, and Errors, when present, lists
    /// reasons split into edit and preview failures.
    /// </summary>
    public class CoinbaseAmendOrderFeedback
    {
        [JsonPropertyName("success")]
        public bool Success { get; set; }

        [JsonPropertyName("errors")]
        public List<CoinbaseAmendOrderError>? Errors { get; set; }
    }

    public class CoinbaseAmendOrderError
    {
        [JsonPropertyName("edit_failure_reason")]
        public string EditFailureReason { get; set; } = string.Empty;

        [JsonPropertyName("preview_failure_reason")]
        public string PreviewFailureReason { get; set; } = string.Empty;
    }

    /// <summary>
    /// One page of the historical fills endpoint. GetHistoricalTrades keeps requesting pages while
    /// Cursor is non-empty and stops when Fills is null.
    /// </summary>
    public class CoinbaseRestOrderFills
    {
        [JsonPropertyName("fills")]
        public List<CoinbaseOrderFill>? Fills { get; set; }

        [JsonPropertyName("cursor")]
        public string? Cursor { get; set; }
    }

    /// <summary>
    /// A single fill. Numeric values such as price, size and commission stay as strings, while the
    /// two time fields are parsed into DateTime during deserialization.
    /// </summary>
    public class CoinbaseOrderFill
    {
        [JsonPropertyName("entry_id")]
        public string EntryId { get; set; } = string.Empty;

        [JsonPropertyName("trade_id")]
        public string TradeId { get; set; } = string.Empty;

        [JsonPropertyName("order_id")]
        public string OrderId { get; set; } = string.Empty;

        [JsonPropertyName("trade_type")]
        public string TradeType { get; set; } = string.Empty;

        [JsonPropertyName("price")]
        public string Price { get; set; } = string.Empty;

        [JsonPropertyName("size")]
        public string Size { get; set; } = string.Empty;

        [JsonPropertyName("commission")]
        public string Commission { get; set; } = string.Empty;

        [JsonPropertyName("product_id")]
        public string ProductId { get; set; } = string.Empty;

        [JsonPropertyName("liquidity_indicator")]
        public string LiquidityIndicator { get; set; } = string.Empty;

        [JsonPropertyName("user_id")]
        public string UserId { get; set; } = string.Empty;

        [JsonPropertyName("side")]
        public string Side { get; set; } = string.Empty;

        [JsonPropertyName("trade_time")]
        public DateTime TradeTime { get; set; }

        /// <summary>
        /// Bound to the sequence timestamp that GetHistoricalTrades filters on through its
        /// start_sequence_timestamp and end_sequence_timestamp parameters.
        /// </summary>
        [JsonPropertyName("sequence_timestamp")]
        public DateTime Sequence_Timestamp { get; set; }

        [JsonPropertyName("size_in_quote")]
        public bool SizeInQuote { get; set; }
    }

    /// <summary>
    /// Private exchange for one Coinbase key. It holds the socket, the key's permissions and
    /// portfolios, and two callback sets that are used as sets, since their bool values are always
    /// false.
    /// </summary>
    public class CoinbasePrivateExchange : PrivateExchangeBase
    {
        /// <summary>
        /// Created in Init. SubscribeToOrders uses it without a null check, so Init must run before
        /// any order subscription.
        /// </summary>
        private CoinbasePrivateBosSocket _privateSocket;
        public CoinbasePortfolios Portfolios { get; private set; }
        public bool IsPerpetualsPortfolio { get; private set; }
        /// <summary>
        /// Set by GetAccountPortfolioInformation. QueryBalancesAndNotifyCallbacks reads its
        /// PortfolioId, so that method must have run first.
        /// </summary>
        public CoinbaseAPIKeyInfo CurrentKeyInfo { get; private set; }
        private SWConcDictionary<Func<List<CoinbasePortfolioBreakdown>, Task>, bool> _balancesSubscribers = new SWConcDictionary<Func<List<CoinbasePortfolioBreakdown>, Task>, bool>();
        private SWConcDictionary<Func<List<CoinbaseSocketOrder>, Task>, bool> _ordersSubscribers = new SWConcDictionary<Func<List<CoinbaseSocketOrder>, Task>, bool>();
        /// <summary>
        /// Starts at MinValue, so the elapsed time for the first balance query is huge and the
        /// throttle loop does not wait.
        /// </summary>
        private DateTime _lastBalanceQueryTime = DateTime.MinValue;
        /// <summary>
        /// A single-slot semaphore, so only one balance query runs at a time. Later callers wait on
        /// it unless they see the busy flag first.
        /// </summary>
        private SemaphoreSlim _balancesSem = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Volatile so that a caller on another thread sees the flag at once. When it is set, a new
        /// balance request returns instead of queuing.
        /// </summary>
        private volatile bool _busyQueryingBalances = false;

        public CoinbasePrivateExchange(Bob bob, HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(bob, requestor, exchangeServicePackage, subWay, sWFunnel)
        {
        }

        /// <summary>
        /// Builds the socket with the handler below, connects it, runs its Coinbase setup, and only
        /// then initializes the requestor, in that order.
        /// </summary>
        public override async Task Init()
        {
            _privateSocket = new CoinbasePrivateBosSocket(CoinbasePrivateSocketMessageHandler, Requestor.Key, Logger, "Coinbase Private Socket", "This socket provides private data for Coinbase Advanced Trade spot accounts.", Requestor, _exchangeServicePackage, _sWFunnel);
            await _privateSocket.Connect();
            await _privateSocket.SetupCoinbasePrivateSocket();
            await Requestor.Init(false);
        }

        /// <summary>
        /// Validity follows the key's view permission. Missing trade or transfer permission only
        /// logs a warning, while a perpetuals portfolio always marks the key invalid.
        /// </summary>
        internal override async Task<SWApiKeyValidationResultInfo> ValidateApiKey(ValidationParameters validationParameter)
        {
            SWApiKeyValidationResultInfo keyInfo = new SWApiKeyValidationResultInfo();
            keyInfo.Valid = false;

            try
            {
                // Fills CurrentKeyInfo and Portfolios. If the permissions call returns null, the
                // result stays invalid with no Error text, because that case is only logged.
                await GetAccountPortfolioInformation();

                if (CurrentKeyInfo != null)
                {
                    StringBuilder s = new StringBuilder();
                    s.Append("View: " + CurrentKeyInfo.CanView.ToString() + "; ");
                    s.Append("Trade: " + CurrentKeyInfo.CanTrade.ToString() + "; ");
                    s.Append("Transfer: " + CurrentKeyInfo.CanTransfer.ToString() + ";");
                    keyInfo.Permissions = s.ToString();
                    // Only view permission decides validity here. Trade and transfer permissions
                    // only shape the Permissions text and the warnings below.
                    keyInfo.Valid = CurrentKeyInfo.CanView;
                    if (CurrentKeyInfo.CanTrade == false)
                        await Logger.LogWarningMessageOnce("API key (" + Requestor.Key.AccountName + ") does not have trade permissions. Trading on this account may be restricted.");
                    if (CurrentKeyInfo.CanTransfer == false)
                        await Logger.LogWarningMessageOnce("API key (" + Requestor.Key.AccountName + ") does not have transfer permissions on Coinbase. This account will be excluded as a source in wallet transfers.");
                    // This check runs after the view check and overrides it, so even a key with
                    // full permissions is rejected for an INTX portfolio.
                    if (this.IsPerpetualsPortfolio)
                    {
                        keyInfo.Valid = false;
                        keyInfo.Error = "Perpetuals portfolios are not currently supported. Please send a feature request if you'd find this helpful. Help -> Feature Request.";
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the queries becomes an invalid result carrying the exception
                // message instead of propagating to the caller.
                keyInfo.Valid = false;
                keyInfo.Error = ex.Message;
            }
            return keyInfo;
        }

        /// <summary>
        /// Subscribing registers the callback and then immediately queries balances, so every
        /// current subscriber gets a fresh snapshot. Unsubscribing only removes the callback.
        /// </summary>
        public async Task SubscribeToBalanceSnapshots(SWSubscribeType subscribeType, Func<List<CoinbasePortfolioBreakdown>, Task> callBack)
        {
            if (subscribeType is SWSubscribeType.Subscribe)
            {
                // TryAdd fails when the same delegate is already registered. A warning is logged,
                // but the balance query below still runs.
                if (!_balancesSubscribers.TryAdd(callBack, false))
                    await Logger.LogWarningMessageOnce("Unable to subscribe to Coinbase user balances. Please reload the account or contact support.");
                await QueryBalancesAndNotifyCallbacks();
            }
            else
                _balancesSubscribers.TryRemove(callBack, out _);
        }

        /// <summary>
        /// The socket is asked to subscribe only when the callback is newly added. Unsubscribing
        /// removes the callback and leaves the socket subscription unchanged.
        /// </summary>
        public async Task SubscribeToOrders(SWSubscribeType subscribeType, Func<List<CoinbaseSocketOrder>, Task> callBack)
        {
            if (subscribeType is SWSubscribeType.Subscribe)
            {
                if (_ordersSubscribers.TryAdd(callBack, false))
                    await _privateSocket.SubscribeToOrders(subscribeType);
            }
            else
                _ordersSubscribers.TryRemove(callBack, out _);
        }

        /// <summary>
        /// Receives every private socket event. Errors are logged once, and orders from snapshot
        /// and update events are passed to all order subscribers.
        /// </summary>
        private async Task CoinbasePrivateSocketMessageHandler(CoinbaseSocketEvent eventItem)
        {
            if (eventItem.Type == "error")
                await Logger.LogWarningMessageOnce($"An error occurred in processing message: {eventItem}.");

            else
            {
                // Stamps each order with its event's timestamp, so callbacks can tell how fresh
                // socket data is, much as REST results carry RestRequestTimeUTC.
                if (eventItem.Orders.Count > 0)
                    eventItem.Orders.ForEach(x => x.SocketMessageTimeUTC = eventItem.EventTimestamp);
                // Event types other than snapshot and update still get their orders stamped, but
                // they are not delivered. The Keys list is copied so subscribers can change during
                // notification.
                if (eventItem.Type == "snapshot" || eventItem.Type == "update")
                    await this.NotifyChanged<List<CoinbaseSocketOrder>>(_ordersSubscribers.Keys.ToList(), eventItem.Orders);
            }
        }

        /// <summary>
        /// Fetches the portfolio breakdown and sends it to all balance subscribers, spacing queries
        /// at least 5 seconds apart where possible.
        /// </summary>
        public async Task QueryBalancesAndNotifyCallbacks()
        {
            // A caller that arrives while a query holds the semaphore returns immediately, relying
            // on that query's notification instead of starting another.
            if (_busyQueryingBalances)
                return;

            try
            {
                await _balancesSem.WaitAsync();
                _busyQueryingBalances = true;
                int attempts = 0;
                // Waits in 200 ms steps until 5000 ms have passed since the last query, for at
                // most 50 steps, which is about 10 seconds. For example, a query 1200 ms after the
                // previous one loops about 19 times, since 1200 + 19 × 200 = 5000.
                while (SWDateTime.UTCNow.Subtract(_lastBalanceQueryTime).TotalMilliseconds < 5000 && attempts < 50)
                {
                    await Task.Delay(200);
                    attempts++;
                }
                // The time is recorded before the request is sent, so the next caller's spacing is
                // measured from the start of this query.
                _lastBalanceQueryTime = SWDateTime.UTCNow;
                CoinbasePortfolioBreakdown balances = await GetCoinbasePortfolioBreakdown(CurrentKeyInfo.PortfolioId);
                // Subscribers receive a one-element list holding this snapshot, which carries the
                // request time set in GetCoinbasePortfolioBreakdown.
                await this.NotifyChanges<CoinbasePortfolioBreakdown>(_balancesSubscribers.Keys.ToList(), new List<CoinbasePortfolioBreakdown> { balances });
            }
            finally
            {
                // Clearing the flag and releasing the semaphore in finally means a failed request
                // does not block later balance queries.
                _busyQueryingBalances = false;
                _balancesSem?.Release();
            }
        }

        public async Task<CoinbaseAPIKeyInfo?> GetAPIKeyPermissions()
        {
            var query = new QueryParameters();
            query.EndPoint = $"/api/v3/brokerage/key_permissions";
            query.Method = HttpMethod.Get;
            query.PerformAuthentication = true;
            // Every private call in this class that has a rate limit counts weight 1 against the
            // shared coinbase-private topic.
            query.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = "coinbase-private", Shared = true, Weight = 1 });
            var r = await Requestor.Query<CoinbaseAPIKeyInfo>(query);
            return r.Result;
        }

        /// <summary>
        /// Collects all accounts across pages by reusing one QueryParameters with a page size of
        /// 250.
        /// </summary>
        public async Task<List<CoinbaseAccountBalances>?> GetCoinbaseAccountsAndBalances()
        {
            var qp = new QueryParameters();
            qp.EndPoint = $"/api/v3/brokerage/accounts";
            qp.Parameters.Add("limit", 250);
            qp.Method = HttpMethod.Get;
            qp.PerformAuthentication = true;
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = "coinbase-private", Shared = true, Weight = 1 });
            List<CoinbaseAccountBalances> balances = new List<CoinbaseAccountBalances>();
            int accountCount = 0;
            string cursor = "";
            do
            {
                // The first request goes out without a cursor. Later pages replace the cursor
                // value instead of adding a second one.
                if (cursor != "")
                    qp.Parameters.AddOrOverride("cursor", cursor);
                var r = await Requestor.Query<CoinbaseAccountsAndBalances>(qp);
                balances.AddRange(r.Result.Accounts);
                accountCount = r.Result.Size;
                cursor = r.Result.Cursor;
            } while (accountCount == 250);
            return balances;
        }

        public async Task<CoinbasePortfolios?> GetCoinbasePortfolios()
        {
            var query = new QueryParameters();
            query.EndPoint = $"/api/v3/brokerage/portfolios";
            query.Method = HttpMethod.Get;
            query.PerformAuthentication = true;
            query.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = "coinbase-private", Shared = true, Weight = 1 });
            var r = await Requestor.Query<CoinbasePortfolios>(query);
            return r.Result;
        }

        /// <summary>
        /// Lists products of the given type. The get_tradability_status parameter is added only
        /// when queryViewOnly is true, and no rate-limit topic is attached.
        /// </summary>
        public async Task<CoinbaseInstruments?> GetPortfolioInstruments(string instrumentType, bool queryViewOnly)
        {
            var query = new QueryParameters();
            query.EndPoint = $"/api/v3/brokerage/products";
            query.Method = HttpMethod.Get;
            query.PerformAuthentication = true;
            query.Parameters.Add("product_type", instrumentType);
            if (queryViewOnly)
                query.Parameters.Add("get_tradability_status", true);
            var r = await Requestor.Query<CoinbaseInstruments>(query);
            return r.Result;
        }

        /// <summary>
        /// Posts the transfer object as JSON to move funds between portfolios and returns the
        /// parsed result.
        /// </summary>
        public async Task<CoinbaseTransferResult?> PortfolioTransfer(CoinbaseTransfer transfer)
        {
            var query = new QueryParameters();
            query.EndPoint = $"/api/v3/brokerage/portfolios/move_funds";
            query.Method = HttpMethod.Post;
            query.PerformAuthentication = true;
            query.JsonToPost = SWSerializer.SerializeIgnoreNull(transfer);
            query.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = "coinbase-private", Shared = true, Weight = 1 });
            var r = await Requestor.Query<CoinbaseTransferResult>(query);
            return r.Result;
        }

        /// <summary>
        /// Fetches one portfolio by appending its id to the path, then stamps the result with the
        /// time recorded for this request.
        /// </summary>
        public async Task<CoinbasePortfolioBreakdown?> GetCoinbasePortfolioBreakdown(string portfolioUuid)
        {
            var qp = new QueryParameters();
            qp.EndPoint = $"/api/v3/brokerage/portfolios/" + portfolioUuid;
            qp.Method = HttpMethod.Get;
            qp.PerformAuthentication = true;
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = "coinbase-private", Shared = true, Weight = 1 });
            var r = await Requestor.Query<CoinbasePortfolioBreakdown>(qp);
            r.Result.RestRequestTimeUTC = qp.RequestTimeUTC;
            return r.Result;
        }

        #region Coinbase Portfolio Management
        /// <summary>
        /// Creates a portfolio by posting an anonymous object whose only field is name.
        /// </summary>
        public async Task<CoinbasePortfolios> CreatePortfolio(string name)
        {
            var query = new QueryParameters();
            query.EndPoint = $"/api/v3/brokerage/portfolios";
            query.Method = HttpMethod.Post;
            query.PerformAuthentication = true;
            query.JsonToPost = SWSerializer.SerializeIgnoreNull(new { name = name });
            query.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = "coinbase-private", Shared = true, Weight = 1 });
            var r = await Requestor.Query<CoinbasePortfolios>(query);
            return r.Result;
        }

        /// <summary>
        /// The reply is deserialized as a plain object, so callers get no typed fields back.
        /// </summary>
        public async Task<object?> DeletePortfolio(string portfolioUuid)
        {
            var query = new QueryParameters();
            query.EndPoint = $"/api/v3/brokerage/portfolios/{portfolioUuid}";
            query.Method = HttpMethod.Delete;
            query.PerformAuthentication = true;
            query.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = "coinbase-private", Shared = true, Weight = 1 });
            var r = await Requestor.Query<object>(query);
            return r.Result;
        }
        #endregion

        /// <summary>
        /// Returns fills in the requested time window, paging by cursor, and puts every fill from
        /// every page under the single key All.
        /// </summary>
        public override async Task<Dictionary<string, List<object>>> GetHistoricalTrades(HistoricalTradesParams historicalTradesParams)
        {
            var qp = new QueryParameters();
            qp.EndPoint = $"/api/v3/brokerage/orders/historical/fills";
            qp.Method = HttpMethod.Get;
            qp.PerformAuthentication = true;
            var historicalTrades = new Dictionary<string, List<object>>();
            // The pattern writes two fractional-second digits with escaped colons, and a literal Z
            // is appended to the text. No rate-limit topic is attached to this request.
            string startDateTime = historicalTradesParams.StartDate.ToString(@"yyyy-MM-ddTHH\:mm\:ss.ff") + "Z";
            string endDateTime = historicalTradesParams.EndDate.ToString(@"yyyy-MM-ddTHH\:mm\:ss.ff") + "Z";
            qp.Parameters.Add("start_sequence_timestamp", startDateTime);
            qp.Parameters.Add("end_sequence_timestamp", endDateTime);

            var trades = new List<object>();
            bool anyFills = false;
            string? cursor = null;
            // When Fills is null the dictionary is returned empty. Otherwise it holds the fills
            // of every page under the single key All.
            do
            {
                // Each page after the first reuses the same parameters, with the cursor replaced
                // by the one from the previous page.
                if (!string.IsNullOrEmpty(cursor))
                    qp.Parameters.AddOrOverride("cursor", cursor);
                var r = await Requestor.Query<CoinbaseRestOrderFills>(qp);
                if (r.Result.Fills == null)
                    break;
                r.Result.Fills.ForEach(x => trades.Add(x));
                anyFills = true;
                cursor = r.Result.Cursor;
            } while (!string.IsNullOrEmpty(cursor));
            // Adding the key only when some page had fills keeps an empty result as an empty
            // dictionary rather than one with an empty list.
            if (anyFills)
                historicalTrades.Add("All", trades);
            return historicalTrades;
        }

        /// <summary>
        /// Every filter is optional and is added only when supplied. Each status in orderStatus is
        /// added under the same name, order_status.
        /// </summary>
        public async Task<List<CoinbaseRestOrder>> GetCoinbaseOrders(List<string>? orderStatus = null, string? retailPortfolioId = null, DateTime? startDate = null)
        {
            var qp = new QueryParameters();
            qp.EndPoint = $"/api/v3/brokerage/orders/historical/batch";
            qp.Method = HttpMethod.Get;
            qp.PerformAuthentication = true;
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = "coinbase-private", Shared = true, Weight = 1 });

            if (orderStatus != null)
            {
                foreach (string status in orderStatus)
                    qp.Parameters.Add("order_status", status);
            }
            if (retailPortfolioId != null)
                qp.Parameters.Add("retail_portfolio_id", retailPortfolioId);
            if (startDate != null)
                qp.Parameters.Add("start_date", startDate.Value.ToString(@"yyyy-MM-ddTHH\:mm\:ss.ff") + "Z");

            var r = await Requestor.Query<CoinbaseRestOrders>(qp);
            // Each returned order is stamped with this request's time, matching how socket orders
            // carry their event time.
            r.Result.Orders.ForEach(x => x.RestRequestTimeUTC = qp.RequestTimeUTC);
            return r.Result.Orders;
        }

        /// <summary>
        /// Returns null when the response has no result. Otherwise it stamps the inner order with
        /// the request time before returning it.
        /// </summary>
        public async Task<CoinbaseRestOrder?> QueryOrder(string OrderId)
        {
            var qp = new QueryParameters();
            qp.EndPoint = $"/api/v3/brokerage/orders/historical/" + OrderId;
            qp.Method = HttpMethod.Get;
            qp.PerformAuthentication = true;
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = "coinbase-private", Shared = true, Weight = 1 });

            var r = await Requestor.Query<CoinbaseRestSingleOrder>(qp);
            if (r.Result != null)
                r.Result.Order.RestRequestTimeUTC = qp.RequestTimeUTC;
            return r.Result?.Order;
        }

        /// <summary>
        /// Cancels all given orders in one batch request. Only the OrderId of each SWCancelOrder is
        /// sent.
        /// </summary>
        public async Task<CoinbaseCancelOrderResults?> CancelCoinbaseOrders(List<SWCancelOrder> orderIds)
        {
            var query = new QueryParameters();
            query.EndPoint = $"/api/v3/brokerage/orders/batch_cancel";
            query.Method = HttpMethod.Post;
            query.PerformAuthentication = true;
            // Order-changing calls count against both the coinbase-Manage-Orders topic and the
            // general coinbase-private topic.
            query.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = "coinbase-Manage-Orders", Shared = true, Weight = 1 });
            query.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = "coinbase-private", Shared = true, Weight = 1 });
            var orderIdList = orderIds.Select(x => x.OrderId).ToList();
            query.JsonToPost = SWSerializer.SerializeIgnoreNull(new CoinbaseOrderCancellation { OrderIds = orderIdList });
            var r = await Requestor.Query<CoinbaseCancelOrderResults>(query);
            return r.Result;
        }

        /// <summary>
        /// Serializes the caller's order object as the body and returns Coinbase's feedback without
        /// checking it.
        /// </summary>
        public async Task<CoinbasePlaceOrderFeedback?> PlaceOrder(CoinbasePlaceOrder placeOrder)
        {
            var query = new QueryParameters();
            query.EndPoint = $"/api/v3/brokerage/orders";
            query.Method = HttpMethod.Post;
            query.PerformAuthentication = true;
            query.JsonToPost = SWSerializer.SerializeIgnoreNull(placeOrder);
            query.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = "coinbase-Manage-Orders", Shared = true, Weight = 1 });
            query.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = "coinbase-private", Shared = true, Weight = 1 });

            var r = await Requestor.Query<CoinbasePlaceOrderFeedback>(query);
            return r.Result;
        }

        /// <summary>
        /// Posts the amendment and returns the feedback. Callers must inspect Success and Errors
        /// themselves.
        /// </summary>
        public async Task<CoinbaseAmendOrderFeedback?> AmendOrder(CoinbaseAmendOrder amendOrder)
        {
            var query = new QueryParameters();
            query.EndPoint = $"/api/v3/brokerage/orders/edit";
            query.Method = HttpMethod.Post;
            query.PerformAuthentication = true;
            query.JsonToPost = SWSerializer.SerializeIgnoreNull(amendOrder);
            query.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = "coinbase-Manage-Orders", Shared = true, Weight = 1 });
            query.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = "coinbase-private", Shared = true, Weight = 1 });
            var r = await Requestor.Query<CoinbaseAmendOrderFeedback>(query);
            return r.Result;
        }

        public async Task UpdatePortfolioList()
        {
            Portfolios = await GetCoinbasePortfolios();
        }

        /// <summary>
        /// Loads the key's permissions and then always refreshes the portfolio list.
        /// IsPerpetualsPortfolio is updated only when permissions come back, and otherwise it keeps
        /// its previous value.
        /// </summary>
        public async Task GetAccountPortfolioInformation()
        {
            CurrentKeyInfo = await GetAPIKeyPermissions();
            await UpdatePortfolioList();
            if (CurrentKeyInfo != null)
                IsPerpetualsPortfolio = CurrentKeyInfo.PortfolioType == "INTX";
            else
                await Logger.LogWarningMessageOnce("Unable to retrieve information for the Coinbase key loaded. Please check that this key is valid and try again.");
        }

        /// <summary>
        /// Copies the accounts into a new list, and returns an empty list when the response or its
        /// Accounts list is null.
        /// </summary>
        public List<CoinbaseAccountBalances> GetAccountsFromResponse(CoinbaseAccountsAndBalances accounts)
        {
            List<CoinbaseAccountBalances> accountsAndBalances = new List<CoinbaseAccountBalances>();
            if (accounts != null)
            {
                if (accounts.Accounts != null)
                {
                    foreach (var account in accounts.Accounts)
                    {
                        accountsAndBalances.Add(account);
                    }
                }
            }

            return accountsAndBalances;
        }

        /// <summary>
        /// Disposes the base first, then drops both subscriber sets and the socket. The
        /// null-conditional calls tolerate a socket that Init never created.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _balancesSubscribers?.Clear();
            _ordersSubscribers?.Clear();
            _privateSocket?.Dispose();
        }
    }
}
