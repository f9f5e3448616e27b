using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Serialization;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Sockets;

namespace MITEVEX.Engine.Exchanges.Deribit {
	/// <summary>
	/// JSON-RPC request sent over the socket; Id is the request id the reply echoes.
	/// </summary>
	public class Deribit_Subscription_Request_Base : BosSocketRequestBase {
		[JsonPropertyName("jsonrpc")]
		public string JsonRPC { get; set; }

		[JsonPropertyName("id")]
		public int? Id { get; set; }

		[JsonPropertyName("method")]
		public string Method { get; set; }

		public Deribit_Subscription_Request_Base(int id, BosSocketRequestType requestType) : base(requestType) {
			Id = id;
		}

		[JsonIgnore]
		public override string Json => SWSerializer.Serialize<object>(this);
	}

	public class Deribit_Subscription_Request_Base_WithParams<T> : Deribit_Subscription_Request_Base {
		[JsonPropertyName("params")]
		public T Params { get; set; }

		public Deribit_Subscription_Request_Base_WithParams(int id, BosSocketRequestType requestType) : base(id, requestType) {
		}
	}

	public class Deribit_Subscription_Channels {
		[JsonPropertyName("channels")]
		public List<string> Channels { get; set; }
	}

	public class Deribit_Auth_Request {
		[JsonPropertyName("grant_type")]
		public string Grant_Type { get; set; }
		[JsonPropertyName("client_id")]
		public string Client_Id { get; set; }
		[JsonPropertyName("timestamp")]
		public string Timestamp { get; set; }
		[JsonPropertyName("signature")]
		public string Signature { get; set; }
		[JsonPropertyName("nonce")]
		public string Nonce { get; set; }
		[JsonPropertyName("data")]
		public string Data { get; set; }
	}

	public class Deribit_AuthenticationPackage {
		[JsonPropertyName("access_token")]
		public string Access_Token { get; set; }
		[JsonPropertyName("expires_in")]
		public int Expires_In { get; set; }
		[JsonPropertyName("refresh_token")]
		public string Refresh_Token { get; set; }
		[JsonPropertyName("scope")]
		public string Scope { get; set; }
		[JsonPropertyName("token_type")]
		public string Token_Type { get; set; }
	}

	/// <summary>
	/// Client signature of the client_signature grant: lower-case hex HMAC-SHA256 of the data with the secret.
	/// </summary>
	public static class DeribitSigning {
		public static string GenerateNonce(int length) {
			const string chars = "abcdefghijklmnopqrstuvwxyz0123456789";
			var bytes = new byte[length];
			using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(bytes);
			return new string(bytes.Select(b => chars[b % chars.Length]).ToArray());
		}

		public static string CreateSign(string secret, string data) {
			using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret));
			return string.Concat(hmac.ComputeHash(Encoding.UTF8.GetBytes(data)).Select(b => b.ToString("x2")));
		}
	}

	/// <summary>
	/// A notification of a subscribed channel: params of a "subscription" message.
	/// </summary>
	public class Deribit_Subscription_Results {
		[JsonPropertyName("channel")]
		public string Channel { get; set; }
		[JsonPropertyName("data")]
		public object Data { get; set; }
	}

	public class Deribit_Currencies {
		[JsonPropertyName("currency")]
		public string Currency { get; set; }
		[JsonPropertyName("currency_long")]
		public string Currency_Long { get; set; }
		[JsonPropertyName("fee_precision")]
		public int? Fee_Precision { get; set; }
		[JsonPropertyName("min_confirmations")]
		public int? Min_Confirmations { get; set; }
		[JsonPropertyName("withdrawal_fee")]
		public decimal? Withdrawal_Fee { get; set; }
	}

	public class Deribit_Instrument {
		[JsonPropertyName("instrument_name")]
		public string Instrument_Name { get; set; }
		[JsonPropertyName("kind")]
		public string Kind { get; set; }
		[JsonPropertyName("base_currency")]
		public string Base_Currency { get; set; }
		[JsonPropertyName("quote_currency")]
		public string Quote_Currency { get; set; }
		[JsonPropertyName("settlement_currency")]
		public string Settlement_Currency { get; set; }
		[JsonPropertyName("expiration_timestamp")]
		public long Expiration_Timestamp { get; set; }
		[JsonPropertyName("option_type")]
		public string Option_Type { get; set; }
		[JsonPropertyName("strike")]
		public decimal? Strike { get; set; }
		[JsonPropertyName("settlement_period")]
		public string Settlement_Period { get; set; }
		[JsonPropertyName("future_type")]
		public string Future_Type { get; set; }
		[JsonPropertyName("is_active")]
		public bool Is_Active { get; set; }
		[JsonPropertyName("min_trade_amount")]
		public decimal? Min_Trade_Amount { get; set; }
		[JsonPropertyName("tick_size")]
		public decimal? Tick_Size { get; set; }
		[JsonPropertyName("contract_size")]
		public decimal? Contract_Size { get; set; }
	}

	/// <summary>
	/// Reply of public/get_index_price, read as the index price notification it stands for.
	/// </summary>
	public class Deribit_Index_Price : Deribit_Socket_Index_Price {
		[JsonPropertyName("index_price")]
		public decimal Index_Price { get => Price; set => Price = value; }
		[JsonPropertyName("estimated_delivery_price")]
		public decimal? Estimated_Delivery_Price { get; set; }
	}

	/// <summary>
	/// Notification of the deribit_price_index.{index_name} channel.
	/// </summary>
	public class Deribit_Socket_Index_Price {
		[JsonPropertyName("index_name")]
		public string Index_Name { get; set; }
		[JsonPropertyName("price")]
		public decimal Price { get; set; }
		[JsonPropertyName("timestamp")]
		public long Timestamp { get; set; }
	}

	public class Deribit_Trade {
		[JsonPropertyName("trade_id")]
		public string TradeId { get; set; }
		[JsonPropertyName("instrument_name")]
		public string InstrumentName { get; set; }
		[JsonPropertyName("timestamp")]
		public long Timestamp { get; set; }
		[JsonPropertyName("price")]
		public decimal Price { get; set; }
		[JsonPropertyName("amount")]
		public decimal Amount { get; set; }
		[JsonPropertyName("direction")]
		public string Direction { get; set; }
		[JsonPropertyName("trade_seq")]
		public long? TradeSeq { get; set; }
	}

	public class Deribit_Trade_Result {
		[JsonPropertyName("trades")]
		public List<Deribit_Trade> Trades { get; set; } = new List<Deribit_Trade>();
		[JsonPropertyName("has_more")]
		public bool Has_More { get; set; }
	}

	/// <summary>
	/// Notification of the chart.trades.{instrument_name}.{resolution} channel. The instrument and
	/// resolution come from the channel name, not the data.
	/// </summary>
	public class Deribit_Chart_Trade {
		[JsonIgnore]
		public string InstrumentName { get; set; }
		[JsonIgnore]
		public string Interval { get; set; }
		[JsonPropertyName("tick")]
		public long Tick { get; set; }
		[JsonPropertyName("open")]
		public decimal Open { get; set; }
		[JsonPropertyName("high")]
		public decimal High { get; set; }
		[JsonPropertyName("low")]
		public decimal Low { get; set; }
		[JsonPropertyName("close")]
		public decimal Close { get; set; }
		[JsonPropertyName("volume")]
		public decimal Volume { get; set; }
		[JsonPropertyName("cost")]
		public decimal Cost { get; set; }
	}

	public class Deribit_FundingRateHistory {
		[JsonPropertyName("timestamp")]
		public long Timestamp { get; set; }
		[JsonPropertyName("interest_8h")]
		public decimal Interest_8h { get; set; }
		[JsonPropertyName("interest_1h")]
		public decimal Interest_1h { get; set; }
		[JsonPropertyName("index_price")]
		public decimal Index_Price { get; set; }
		[JsonPropertyName("prev_index_price")]
		public decimal Prev_Index_Price { get; set; }
	}

	public class Deribit_Ticker_Stats {
		[JsonPropertyName("high")]
		public decimal? High { get; set; }
		[JsonPropertyName("low")]
		public decimal? Low { get; set; }
		[JsonPropertyName("price_change")]
		public decimal? PriceChange { get; set; }
		[JsonPropertyName("volume")]
		public decimal? VolumeBase { get; set; }
		[JsonPropertyName("volume_usd")]
		public decimal? VolumeUsd { get; set; }
	}

	public class Deribit_Greeks {
		[JsonPropertyName("delta")]
		public decimal? Delta { get; set; }
		[JsonPropertyName("gamma")]
		public decimal? Gamma { get; set; }
		[JsonPropertyName("rho")]
		public decimal? Rho { get; set; }
		[JsonPropertyName("theta")]
		public decimal? Theta { get; set; }
		[JsonPropertyName("vega")]
		public decimal? Vega { get; set; }
	}

	/// <summary>
	/// Notification of the ticker.{instrument_name}.{interval} channel; fields a message leaves out stay null.
	/// </summary>
	public class Deribit_Ticker_Interval {
		[JsonPropertyName("instrument_name")]
		public string InstrumentName { get; set; }
		[JsonPropertyName("timestamp")]
		public long Timestamp { get; set; }
		[JsonPropertyName("stats")]
		public Deribit_Ticker_Stats Stats { get; set; }
		[JsonPropertyName("state")]
		public string State { get; set; }
		[JsonPropertyName("settlement_price")]
		public decimal? SettlementPrice { get; set; }
		[JsonPropertyName("open_interest")]
		public decimal? OpenInterest { get; set; }
		[JsonPropertyName("min_price")]
		public decimal? MinPrice { get; set; }
		[JsonPropertyName("max_price")]
		public decimal? MaxPrice { get; set; }
		[JsonPropertyName("mark_price")]
		public decimal? MarkPrice { get; set; }
		[JsonPropertyName("last_price")]
		public decimal? LastPrice { get; set; }
		[JsonPropertyName("index_price")]
		public decimal? IndexPrice { get; set; }
		[JsonPropertyName("funding_8h")]
		public decimal? Funding8h { get; set; }
		[JsonPropertyName("delivery_price")]
		public decimal? DeliveryPrice { get; set; }
		[JsonPropertyName("estimated_delivery_price")]
		public decimal? EstimatedDeliveryPrice { get; set; }
		[JsonPropertyName("current_funding")]
		public decimal? CurrentFunding { get; set; }
		[JsonPropertyName("best_bid_price")]
		public decimal? BestBidPrice { get; set; }
		[JsonPropertyName("best_bid_amount")]
		public decimal? BestBidAmount { get; set; }
		[JsonPropertyName("best_ask_price")]
		public decimal? BestAskPrice { get; set; }
		[JsonPropertyName("best_ask_amount")]
		public decimal? BestAskAmount { get; set; }
		[JsonPropertyName("underlying_price")]
		public decimal? UnderlyingPrice { get; set; }
		[JsonPropertyName("underlying_index")]
		public string UnderlyingIndex { get; set; }
		[JsonPropertyName("mark_iv")]
		public decimal? MarkIv { get; set; }
		[JsonPropertyName("interest_rate")]
		public decimal? InterestRate { get; set; }
		[JsonPropertyName("greeks")]
		public Deribit_Greeks Greeks { get; set; }
		[JsonPropertyName("bid_iv")]
		public decimal? BidIv { get; set; }
		[JsonPropertyName("ask_iv")]
		public decimal? AskIv { get; set; }
	}

	/// <summary>
	/// Grouped book (book.{instrument}.{group}.{depth}.{interval}): every level is [price, amount].
	/// </summary>
	public class Deribit_OrderBook_Snapshot {
		[JsonPropertyName("instrument_name")]
		public string InstrumentName { get; set; }
		[JsonPropertyName("timestamp")]
		public long Timestamp { get; set; }
		[JsonPropertyName("change_id")]
		public long ChangeId { get; set; }
		[JsonPropertyName("bids")]
		public List<List<decimal>> Bids { get; set; } = new List<List<decimal>>();
		[JsonPropertyName("asks")]
		public List<List<decimal>> Asks { get; set; } = new List<List<decimal>>();
	}

	/// <summary>
	/// Full book (book.{instrument}.{interval}): a "snapshot" then "change" messages, each level
	/// ["new"|"change"|"delete", price, amount].
	/// </summary>
	public class Deribit_OrderBook_Snapshot_or_Delta {
		[JsonPropertyName("type")]
		public string Type { get; set; }
		[JsonPropertyName("instrument_name")]
		public string InstrumentName { get; set; }
		[JsonPropertyName("timestamp")]
		public long Timestamp { get; set; }
		[JsonPropertyName("change_id")]
		public long ChangeId { get; set; }
		[JsonPropertyName("prev_change_id")]
		public long? PrevChangeId { get; set; }
		[JsonPropertyName("bids")]
		public List<List<object>> Bids { get; set; } = new List<List<object>>();
		[JsonPropertyName("asks")]
		public List<List<object>> Asks { get; set; } = new List<List<object>>();
	}

	public class DeribitOrderBookEntry {
		public string Action { get; set; }
		public decimal Price { get; set; }
		public decimal Size { get; set; }
	}

	public class Deribit_Limit {
		[JsonPropertyName("rate")]
		public int Rate { get; set; }
		[JsonPropertyName("burst")]
		public int Burst { get; set; }
	}

	public class Deribit_Trading_Limit {
		[JsonPropertyName("total")]
		public Deribit_Limit Total { get; set; }
	}

	public class Deribit_Matching_Engine_Limit {
		[JsonPropertyName("trading")]
		public Deribit_Trading_Limit Trading { get; set; }
	}

	public class Deribit_Limits {
		[JsonPropertyName("limits_per_currency")]
		public bool Limits_Per_Currency { get; set; }
		[JsonPropertyName("matching_engine")]
		public Deribit_Matching_Engine_Limit Matching_Engine_Limit { get; set; }
		[JsonPropertyName("non_matching_engine")]
		public Deribit_Limit Non_Matching_Engine_Limit { get; set; }
	}

	/// <summary>
	/// Reply of private/get_account_summary; the user.portfolio notification has the same fields.
	/// </summary>
	public class Deribit_AccountSummary : Deribit_Subscription_Account_Summary {
		[JsonPropertyName("id")]
		public long Id { get; set; }
		[JsonPropertyName("email")]
		public string Email { get; set; }
		[JsonPropertyName("system_name")]
		public string System_Name { get; set; }
		[JsonPropertyName("type")]
		public string Type { get; set; }
		[JsonPropertyName("username")]
		public string Username { get; set; }
		[JsonPropertyName("limits")]
		public Deribit_Limits Limits { get; set; }
		[JsonIgnore]
		public DateTime? RestRequestTimeUTC { get; set; }
	}

	public class Deribit_SubAccount_Portfolio {
		[JsonPropertyName("currency")]
		public string Currency { get; set; }
		[JsonPropertyName("balance")]
		public decimal Balance { get; set; }
		[JsonPropertyName("equity")]
		public decimal Equity { get; set; }
		[JsonPropertyName("available_funds")]
		public decimal AvailableFunds { get; set; }
		[JsonPropertyName("available_withdrawal_funds")]
		public decimal AvailableWithdrawalFunds { get; set; }
		[JsonPropertyName("initial_margin")]
		public decimal InitialMargin { get; set; }
		[JsonPropertyName("maintenance_margin")]
		public decimal MaintenanceMargin { get; set; }
		[JsonPropertyName("margin_balance")]
		public decimal MarginBalance { get; set; }
	}

	public class Deribit_SubAccount {
		[JsonPropertyName("id")]
		public long Id { get; set; }
		[JsonPropertyName("email")]
		public string Email { get; set; }
		[JsonPropertyName("system_name")]
		public string SystemName { get; set; }
		[JsonPropertyName("username")]
		public string Username { get; set; }
		[JsonPropertyName("type")]
		public string Type { get; set; }
		/// <summary>
		/// Keyed by lower-case currency, only when asked with_portfolio.
		/// </summary>
		[JsonPropertyName("portfolio")]
		public Dictionary<string, Deribit_SubAccount_Portfolio> Portfolio { get; set; }
	}

	public class Deribit_Subaccount_Transfer {
		[JsonPropertyName("currency")]
		public string Currency { get; set; }
		[JsonPropertyName("amount")]
		public decimal? Amount { get; set; }
		[JsonPropertyName("destination")]
		public int? Destination { get; set; }
	}

	public class Deribit_Transfer_Response {
		[JsonPropertyName("id")]
		public long Id { get; set; }
		[JsonPropertyName("state")]
		public string State { get; set; }
		[JsonPropertyName("amount")]
		public decimal Amount { get; set; }
		[JsonPropertyName("currency")]
		public string Currency { get; set; }
		[JsonPropertyName("direction")]
		public string Direction { get; set; }
		[JsonPropertyName("other_side")]
		public string Other_Side { get; set; }
		[JsonPropertyName("type")]
		public string Type { get; set; }
	}

	public class Deribit_APIKeyInfo {
		[JsonPropertyName("id")]
		public long Id { get; set; }
		[JsonPropertyName("client_id")]
		public string Client_Id { get; set; }
		[JsonPropertyName("max_scope")]
		public string Max_Scope { get; set; }
		[JsonPropertyName("enabled")]
		public bool Enabled { get; set; }
		[JsonPropertyName("name")]
		public string Name { get; set; }
		[JsonPropertyName("timestamp")]
		public long Timestamp { get; set; }
		/// <summary>
		/// Set when the reply is a security key challenge instead of the key list.
		/// </summary>
		[JsonPropertyName("security_key_authorization_required")]
		public bool? SecurityKeyAuthorizationRequired { get; set; }
		[JsonPropertyName("challenge")]
		public string Challenge { get; set; }
	}

	public class Deribit_Position {
		[JsonPropertyName("instrument_name")]
		public string Instrument_Name { get; set; }
		[JsonPropertyName("kind")]
		public string Kind { get; set; }
		[JsonPropertyName("direction")]
		public string Direction { get; set; }
		[JsonPropertyName("size")]
		public decimal Size { get; set; }
		[JsonPropertyName("size_currency")]
		public decimal? Size_Currency { get; set; }
		[JsonPropertyName("average_price")]
		public decimal Average_Price { get; set; }
		[JsonPropertyName("mark_price")]
		public decimal? Mark_Price { get; set; }
		[JsonPropertyName("estimated_liquidation_price")]
		public decimal? Estimated_Liquidation_Price { get; set; }
		[JsonPropertyName("floating_profit_loss")]
		public decimal? Floating_Profit_Loss { get; set; }
		[JsonPropertyName("realized_profit_loss")]
		public decimal? Realized_Profit_Loss { get; set; }
		[JsonPropertyName("total_profit_loss")]
		public decimal? Total_Profit_Loss { get; set; }
		[JsonPropertyName("initial_margin")]
		public decimal? Initial_Margin { get; set; }
		[JsonPropertyName("maintenance_margin")]
		public decimal? Maintenance_Margin { get; set; }
		[JsonPropertyName("leverage")]
		public decimal? Leverage { get; set; }
		[JsonPropertyName("delta")]
		public decimal Delta { get; set; }
		[JsonPropertyName("gamma")]
		public decimal? Gamma { get; set; }
		[JsonPropertyName("theta")]
		public decimal? Theta { get; set; }
		[JsonPropertyName("vega")]
		public decimal? Vega { get; set; }
		[JsonIgnore]
		public DateTime? RestRequestTimeUTC { get; set; }
	}

	public class Deribit_Order {
		[JsonPropertyName("order_id")]
		public string Order_Id { get; set; }
		[JsonPropertyName("instrument_name")]
		public string Instrument_Name { get; set; }
		[JsonPropertyName("label")]
		public string Label { get; set; }
		[JsonPropertyName("direction")]
		public string Direction { get; set; }
		[JsonPropertyName("order_state")]
		public string Order_State { get; set; }
		[JsonPropertyName("order_type")]
		public string Order_Type { get; set; }
		[JsonPropertyName("time_in_force")]
		public string Time_In_Force { get; set; }
		[JsonPropertyName("post_only")]
		public bool Post_Only { get; set; }
		[JsonPropertyName("reduce_only")]
		public bool Reduce_Only { get; set; }
		/// <summary>
		/// A number, or "market_price" for market orders.
		/// </summary>
		[JsonPropertyName("price")]
		public string Price { get; set; }
		[JsonPropertyName("amount")]
		public decimal? Amount { get; set; }
		[JsonPropertyName("filled_amount")]
		public decimal? Filled_Amount { get; set; }
		[JsonPropertyName("average_price")]
		public decimal? Average_Price { get; set; }
		[JsonPropertyName("trigger")]
		public string Trigger { get; set; }
		[JsonPropertyName("trigger_price")]
		public string Trigger_Price { get; set; }
		[JsonPropertyName("trigger_offset")]
		public decimal? Trigger_Offset { get; set; }
		[JsonPropertyName("creation_timestamp")]
		public long Creation_Timestamp { get; set; }
		[JsonPropertyName("last_update_timestamp")]
		public long? Last_Update_Timestamp { get; set; }
	}

	public class Deribit_User_Trade {
		[JsonPropertyName("trade_id")]
		public string TradeId { get; set; }
		[JsonPropertyName("order_id")]
		public string OrderId { get; set; }
		[JsonPropertyName("instrument_name")]
		public string InstrumentName { get; set; }
		[JsonPropertyName("label")]
		public string Label { get; set; }
		[JsonPropertyName("timestamp")]
		public long Timestamp { get; set; }
		[JsonPropertyName("price")]
		public decimal Price { get; set; }
		[JsonPropertyName("amount")]
		public decimal Amount { get; set; }
		[JsonPropertyName("direction")]
		public string Direction { get; set; }
		/// <summary>
		/// "M" for maker, "T" for taker.
		/// </summary>
		[JsonPropertyName("liquidity")]
		public string Liquidity { get; set; }
		[JsonPropertyName("fee")]
		public decimal Fee { get; set; }
		[JsonPropertyName("fee_currency")]
		public string FeeCurrency { get; set; }
	}

	public class Deribit_Order_Placement_Feedback {
		[JsonPropertyName("order")]
		public Deribit_Order Order { get; set; }
		[JsonPropertyName("trades")]
		public List<Deribit_User_Trade> Trades { get; set; }
	}

	/// <summary>
	/// Query parameters of private/buy and private/sell; Buy picks the endpoint and is not sent.
	/// </summary>
	public class Deribit_PlaceOrder {
		[JsonIgnore]
		public bool Buy { get; set; }
		[JsonPropertyName("instrument_name")]
		public string InstrumentName { get; set; }
		[JsonPropertyName("amount")]
		public decimal? Amount { get; set; }
		[JsonPropertyName("type")]
		public string Type { get; set; }
		[JsonPropertyName("label")]
		public string Label { get; set; }
		[JsonPropertyName("price")]
		public decimal? Price { get; set; }
		[JsonPropertyName("time_in_force")]
		public string TimeInForce { get; set; }
		[JsonPropertyName("post_only")]
		public bool? PostOnly { get; set; }
		[JsonPropertyName("reject_post_only")]
		public bool? RejectPostOnly { get; set; }
		[JsonPropertyName("reduce_only")]
		public bool? ReduceOnly { get; set; }
	}

	public class Deribit_EditOrder {
		[JsonPropertyName("order_id")]
		public string OrderId { get; set; }
		[JsonPropertyName("amount")]
		public decimal? Amount { get; set; }
		[JsonPropertyName("price")]
		public decimal? Price { get; set; }
	}

	public class Deribit_Cancelled_Order {
		[JsonPropertyName("order_id")]
		public string OrderId { get; set; }
		[JsonPropertyName("instrument_name")]
		public string InstrumentName { get; set; }
		[JsonPropertyName("order_state")]
		public string OrderState { get; set; }
	}

	/// <summary>
	/// One element of the detailed reply of private/cancel_all.
	/// </summary>
	public class Deribit_Execution_Report {
		[JsonPropertyName("currency")]
		public string Currency { get; set; }
		[JsonPropertyName("instrument_name")]
		public string InstrumentName { get; set; }
		[JsonPropertyName("type")]
		public string Type { get; set; }
		[JsonPropertyName("result")]
		public List<Deribit_Cancelled_Order> Result { get; set; } = new List<Deribit_Cancelled_Order>();
	}

	/// <summary>
	/// One entry of private/get_transaction_log.
	/// </summary>
	public class Deribit_HistoricalTrades {
		[JsonPropertyName("id")]
		public long Id { get; set; }
		[JsonPropertyName("type")]
		public string Type { get; set; }
		[JsonPropertyName("timestamp")]
		public long TimestampMilliseconds { get; set; }
		[JsonIgnore]
		public DateTime TimeStamp => TimeUtils.DateTimeFromMilliseconds(TimestampMilliseconds);
		[JsonPropertyName("trade_id")]
		public string TradeId { get; set; }
		[JsonPropertyName("order_id")]
		public string OrderId { get; set; }
		[JsonPropertyName("instrument_name")]
		public string InstrumentName { get; set; }
		[JsonPropertyName("side")]
		public string Side { get; set; }
		[JsonPropertyName("user_role")]
		public string UserRole { get; set; }
		[JsonPropertyName("price")]
		public decimal? Price { get; set; }
		[JsonPropertyName("amount")]
		public decimal? Amount { get; set; }
		[JsonPropertyName("currency")]
		public string Currency { get; set; }
		[JsonPropertyName("commission")]
		public decimal? Commission { get; set; }
	}

	public class Deribit_HistoricalTrades_Wrap {
		[JsonPropertyName("logs")]
		public List<Deribit_HistoricalTrades> Logs { get; set; } = new List<Deribit_HistoricalTrades>();
		[JsonPropertyName("continuation")]
		public long? Continuation { get; set; }
	}
}
