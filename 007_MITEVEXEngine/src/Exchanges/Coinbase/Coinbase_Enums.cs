/*
 * String constants for the Coinbase Advanced Trade API: REST paths, WebSocket channel names, and
 * order, portfolio and time-in-force codes, along with rate-limit topic keys. Each value mirrors a
 * wire string, and casing differs between groups, such as uppercase order sides against lowercase
 * order book sides. Request channel names and the names that come back in responses are kept in
 * separate classes because they do not always match.
 */
namespace MITEVEX.Engine.Exchanges.Coinbase
{
	public static class CoinbaseFailureCode
	{
		public const string Unkown = "UNKNOWN_FAILURE_REASON";
	}

    public static class CoinbaseGeneralSocketTopics
    {
        public const string Heartbeats = "heartbeats";
    }

	public static class CoinbaseMarginType
	{
		public const string Cross = "CROSS";
		public const string Isolated = "ISOLATED";
	}

	/// <summary>
	/// Lowercase, unlike CoinbaseOrderSide, so an order book side cannot be compared with an order
	/// side without mapping one to the other.
	/// </summary>
	public static class CoinbaseOrderbookSide
	{
		public const string Bid = "bid";
		public const string Offer = "offer";
	}

	public static class CoinbaseOrderSide
	{
		public const string Buy = "BUY";
		public const string Sell = "SELL";
    }


	public static class CoinbaseOrderState
	{
		public const string Cancelled = "CANCELLED";
		/// <summary>
		/// Cancelling maps to the wire value CANCEL_QUEUED, not to a CANCELLING string.
		/// </summary>
		public const string Cancelling = "CANCEL_QUEUED";
		public const string Expired = "EXPIRED";
		public const string Failed = "FAILED";
		public const string Filled = "FILLED";
		public const string Open = "OPEN";
		public const string Queued = "QUEUED";
		public const string Pending = "PENDING";
	}


	public static class CoinbasePortfolioType
	{
		public const string Consumer = "CONSUMER";
		public const string Default = "DEFAULT";
		public const string INTX = "INTX";
		public const string Undefined = "UNDEFINED";
	}

	public static class CoinbasePrivateEndpoints
	{
		public const string CancelOrders = "/api/v3/brokerage/orders/batch_cancel";
		public const string DeletePortfolios = "/api/v3/brokerage/portfolios";
		public const string EditOrder = "/api/v3/brokerage/orders/edit";
		/// <summary>
		/// GetProductInformation and GetInstruments resolve to the same path, as do
		/// DeletePortfolios and GetPortfolios, so the path alone does not tell these calls apart.
		/// </summary>
		public const string GetProductInformation = "/api/v3/brokerage/products";
		public const string GetAccounts = "/api/v3/brokerage/accounts";
		public const string GetAllOrders = "/api/v3/brokerage/orders/historical/batch";
		public const string GetInstruments = "/api/v3/brokerage/products";
		public const string GetKeyPermissions = "/api/v3/brokerage/key_permissions";
		public const string GetOrderFills = "/api/v3/brokerage/orders/historical/fills";
		public const string GetPortfolios = "/api/v3/brokerage/portfolios";
		public const string GetSpecificOrder = "/api/v3/brokerage/orders/historical";
		public const string MovePortfolioFunds = "/api/v3/brokerage/portfolios/move_funds";
		public const string PlaceOrder = "/api/v3/brokerage/orders";
        /// <summary>
        /// Same path as CoinbasePublicEndpoints.GetServerTime.
        /// </summary>
        public const string GetServerTime= "/api/v3/brokerage/time";
    }

	public static class CoinbasePrivateRequestSocketTopics
	{
		public const string Subscriptions = "subscriptions";
		public const string UserOrders = "user";
	}

    public static class CoinbasePublicEndpoints
    {
        /// <summary>
        /// Public paths sit under /market/, apart from the brokerage paths in
        /// CoinbasePrivateEndpoints that use the same resource names.
        /// </summary>
        public const string GetProductInformation = "/api/v3/brokerage/market/products";
        public const string GetProductOrderbook = "/api/v3/brokerage/market/product_book";
        /// <summary>
        /// Contains a {product_id} placeholder that has to be replaced with a product id before
        /// this path can be requested.
        /// </summary>
        public const string GetPublicMarketTrades = "/api/v3/brokerage/market/products/{product_id}/ticker";
        public const string GetServerTime = "/api/v3/brokerage/time";
    }

	public static class CoinbasePublicRequestSocketTopics
    {
        /// <summary>
        /// A level2 subscription delivers messages on the l2_data channel (OrderbookUpdateMessage),
        /// so request and response names are not interchangeable.
        /// </summary>
        public const string Level2Batch = "level2";
        public const string Trades = "market_trades";
        public const string Ticker = "ticker";
    }

	public static class CoinbaseResponseSocketTopics
	{
        public const string LastMatch ="last_match";
        /// <summary>
        /// OrderbookDelta and Update both equal "update"; together with Snapshot these are event
        /// types inside a message, not channel names.
        /// </summary>
        public const string OrderbookDelta = "update";
        /// <summary>
        /// OrderbookSubscription uses the same level2 string as the request topic Level2Batch.
        /// </summary>
        public const string OrderbookSubscription = "level2";
        public const string OrderbookUpdateMessage = "l2_data";
		public const string Snapshot = "snapshot";
        public const string Ticker = "ticker";
        public const string Trades = "market_trades";

        public const string Error = "error";
        public const string Heartbeats = "heartbeats";
        public const string Subscriptions = "subscriptions";
        public const string Update = "update";
        public const string UserOrders = "user";
    }

    public static class CoinbaseRestAdvancedOrderState
    {
        public const string Invalid = "INVALID_ORDER_TYPE";
        public const string Pending = "STOP_PENDING";
        public const string Triggered = "STOP_TRIGGERED";
        public const string Unknown = "UNKNOWN_TRIGGER_STATUS";
    }

    public static class CoinbaseRestInstrumentTypes
    {
        public const string Future = "FUTURE";
        public const string Spot = "SPOT";
    }

    public static class CoinbaseStopDirection
    {
        public const string Down = "STOP_DIRECTION_STOP_DOWN";
        public const string Up = "STOP_DIRECTION_STOP_UP";
    }

    public static class CoinbaseSubscriptionActions
    {
        public const string Subscribe = "subscribe";
        public const string Unsubscribe = "unsubscribe";
    }


    public static class CoinbaseSyncContextTopics
    {
        /// <summary>
        /// Order management has its own key, kept apart from the other private key, while public
        /// calls share a single key.
        /// </summary>
        public const string PrivateRateLimitTopic = "coinbase-private";
        public const string PrivateRateLimitTopicForOrderManagement = "coinbase-Manage-Orders";
        public const string SharedRateLimitTopic = "coinbase-public";
    }

    public static class CoinbaseTimeInForce
    {
        public const string FOK = "FILL_OR_KILL";
        public const string GTD = "GOOD_UNTIL_DATE_TIME";
        public const string GTC = "GOOD_UNTIL_CANCELLED";
        public const string IOC = "IMMEDIATE_OR_CANCEL";
        public const string Unknown = "UNKNOWN_TIME_IN_FORCE";
    }
}
