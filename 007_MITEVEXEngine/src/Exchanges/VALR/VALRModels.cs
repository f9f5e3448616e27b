using MITEVEX.Engine.Time;
using MITEVEX.Models.EngineModels;
using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Text.Json.Serialization;
using ConcurrentCollections;

namespace MITEVEX.Engine.Exchanges.VALR
{
	/// <summary>
	/// Staking or earn balance for one currency. Every field is nullable, so anything absent from
	/// the reply stays null.
	/// </summary>
	public class VALR_Staking_Balance
	{
        /// <summary>
        /// The JSON name differs from the property name: currencySymbol fills Currency.
        /// </summary>
        [JsonPropertyName("currencySymbol")]
        public string? Currency { get; set; }
        [JsonPropertyName("amount")]
        public decimal? Amount { get; set; }
        [JsonPropertyName("earnType")]
        public string? EarnType { get; set; }
    }

    /// <summary>
    /// Type holds one of the codes listed beside it.
    /// </summary>
    public class VALR_TransactionType
    {
        [JsonPropertyName("type")]
        public string? Type { get; set; } //ACCESSCODE_REWARD, ASSETMATCH_REALIZED_PROFIT_AND_LOSS, ASSETMATCH_UNREALIZED_PROFIT_AND_LOSS, AUTOMATED_ORDER_SETTLEMENT, AUTOMATED_ORDER_PLACEMENT, AUTOMATED_ORDER_CANCELLATION, AUTOMATED_ORDER_EXPIRY, AUTOMATED_ORDER_EXECUTION, AUTOMATED_ORDER_CONDITIONAL_REJECTION, BINANCE_SECONDARY_BURN, BINANCE_SECONDARY_MINT, BINANCE_HOLDINGS_BURN, BINANCE_HOLDINGS_MINT, BLOCK_TRADE_POSTED, BLOCK_TRADE_ACCEPTED, BLOCK_TRADE_CANCELLED, INTERNAL_TRANSFER, EXTERNAL_TRANSFER, CASHLINK, DEPOSIT, WITHDRAW, DUSTED, FEE, FEE_REBATE_REWARD, FIAT_DEPOSIT, FIAT_WITHDRAW, GIFT_CARD, GIFT_CARD_REDEMPTION, GIFT_CARD_SALE, ISOLATED_MARGIN_ADD_COLLATERAL, ISOLATED_MARGIN_BORROWING, ISOLATED_MARGIN_DECREASE_POSITION, ISOLATED_MARGIN_EXIT_POSITION, ISOLATED_MARGIN_FUNDING_PAYMENT, ISOLATED_MARGIN_INCREASE_POSITION, ISOLATED_MARGIN_INTEREST, ISOLATED_MARGIN_TRANSFER_OUT, ISOLATED_MARGIN_REMOVE_COLLATERAL, ISOLATED_MARGIN_PLACE_ORDER, ISOLATED_MARGIN_TRANSFER_IN, ISOLATED_MARGIN_USDT_BORROW, ISOLATED_MARGIN_USDT_INTEREST, ISOLATED_MARGIN_USDT_REPAYMENT, LIQUIDITY_ADD, LIQUIDITY_BURN, LIQUIDITY_MINT, LIQUIDITY_REMOVE, LIQUIDITY_FEE_REWARD, MARGIN_ADD_COLLATERAL, MARGIN_BORROWING, MARGIN_FUNDING_PAYMENT, MARGIN_INTEREST, MARGIN_USDT_BORROW, MARGIN_USDT_INTEREST, MARGIN_USDT_REPAYMENT, NEW_TOKEN_ADDED, NEW_TOKEN_ADDED_INLINE_FEE_INVOICE, NEW_TOKEN_ADDED_INVOICE, NEW_TOKEN_ADDED_INVOICE_PAYMENT, ORDER_CANCELLED, ORDER_PLACED, SIMPLE_TRADE, SPEND_ACCOUNT_TRANSFER, MANAGED_SIMPLE_TRADE, REFERRAL_PAYOUT, MANAGED_USDT_BORROW, MANAGED_USDT_INTEREST, MANAGED_USDT_REPAYMENT, MANAGED_MARGIN_ADD_COLLATERAL, MANAGED_MARGIN_REMOVE_COLLATERAL, MANAGED_ISOLATED_MARGIN_ADD_COLLATERAL, MANAGED_ISOLATED_MARGIN_REMOVE_COLLATERAL, MANAGED_ISOLATED_MARGIN_DECREASE_POSITION, MANAGED_ISOLATED_MARGIN_EXIT_POSITION, MANAGED_ISOLATED_MARGIN_INCREASE_POSITION, PAY_APP, ORDER_MATCH, INSTANT_TRADE, PAY, PAY_BY_LINK, ACCOUNT_OPENING_FEE_CREDIT. TRADE_EARN_OPERATIONAL_SOURCE_TRANSFER, TRADE_EARN_TRADE_EARN_REWARD, LIQUIDITY_EARN_OPERATIONAL_SOURCE_TRANSFER, LIQUIDITY_EARN_LIQUIDITY_EARN_REWARD, REBATE_PROGRAM_TRADING_FEE_REBATE_REWARD, IN_TRADE_REWARD_IN_TRADE_REWARD
        [JsonPropertyName("description")]
        public string? Description { get; set; }
    }
	/// <summary>
	/// Extra details nested under a transaction. Any field may be null when the transaction type
	/// does not carry it.
	/// </summary>
	public class VALR_AdditionalInfo
	{
		[JsonPropertyName("costPerCoin")]
		public decimal? CostPerCoin { get; set; }

		[JsonPropertyName("costPerCoinSymbol")]
		public string? CostPerCoinSymbol { get; set; }

		[JsonPropertyName("currencyPairSymbol")]
		public string? CurrencyPairSymbol { get; set; }

		[JsonPropertyName("orderId")]
		public string? OrderId { get; set; }
	}
	/// <summary>
	/// Flattens the nested transactionType and additionalInfo objects into top-level properties.
	/// When additionalInfo is absent, CostPerCoinSymbol and CurrencyPairSymbol return an empty
	/// string, while CostPerCoin and OrderId return null.
	/// </summary>
	public class VALR_TransactionHistory
    {
        [JsonPropertyName("transactionType")]
        [JsonInclude]
        private VALR_TransactionType _transactionType { get; set; }
		public string? Type => _transactionType.Type;
		public string? Description => _transactionType.Description;

		[JsonPropertyName("debitCurrency")]
		public string? DebitCurrency { get; set; }

		[JsonPropertyName("debitValue")]
		public decimal? DebitValue { get; set; }

		[JsonPropertyName("creditCurrency")]
		public string? CreditCurrency { get; set; }

		[JsonPropertyName("creditValue")]
		public decimal? CreditValue { get; set; }

		[JsonPropertyName("feeCurrency")]
		public string? FeeCurrency { get; set; }

		[JsonPropertyName("feeValue")]
		public decimal? FeeValue { get; set; }

		/// <summary>
		/// EventAt is not nullable, so a missing value leaves DateTime.MinValue rather than null.
		/// </summary>
		[JsonPropertyName("eventAt")]
		public DateTime EventAt { get; set; }

		[JsonPropertyName("additionalInfo")]
		[JsonInclude]
		private VALR_AdditionalInfo? _additionalInfo { get; set; }
		public decimal? CostPerCoin => _additionalInfo?.CostPerCoin;
		public string? CostPerCoinSymbol => _additionalInfo != null ? _additionalInfo.CostPerCoinSymbol : "";
		public string? CurrencyPairSymbol => _additionalInfo != null ? _additionalInfo.CurrencyPairSymbol : "";
		public string? OrderId => _additionalInfo?.OrderId;

		///<summary>Unique ID of the original transaction. This can be cross-referenced against IDs of transactions in the Balances API</summary>
		[JsonPropertyName("id")]
		public string? ID { get; set; }
	}
	/// <summary>
	/// Fields shared by the limit and market order request bodies.
	/// </summary>
	public abstract class VALR_PlaceOrderBase
	{
		[JsonPropertyName("side")]
		public string? Side { get; set; }

		///<summary>Currency symbol. e.g. input BTCZAR for BTC/ZAR pair and BTCUST for BTC/USDT</summary>
		[JsonPropertyName("pair")]
		public string? Pair { get; set; }

		///<summary>An optional ID that can be added to an order to be recognised in an order status notification on the Account stream.</summary>
		[JsonPropertyName("customerOrderId")]
		public string? CustomerOrderId { get; set; }
	}
    /// <summary>
    /// Quantity and price are strings, so the caller controls their text form and number of decimal
    /// places before sending.
    /// </summary>
    public class VALR_PlaceLimitOrder : VALR_PlaceOrderBase
    {
		[JsonPropertyName("quantity")]
		public string? Quantity { get; set; }

		[JsonPropertyName("price")]
		public string? Price { get; set; }

		///<summary>If true this will ensure that the limit order only receives liquidity at the quoted price and does not result in an immediate trade.</summary>
		[JsonPropertyName("postOnly")]
		public bool? PostOnly { get; set; }

		///<summary>If timeInForce is set to FOK or IOC, An immediate block trade will attempt to be executed in the specified amount and currency.
		///If the user doesn't have the amount available in their account the order will be handled based on the timeInForce strategy.
		///For FOK orders, an immediate block trade will only attempt to be executed if available in its entirety. For IOC orders, the block trade is executed without the unfilled portion rather than cancelling the entire order</summary>
		[JsonPropertyName("timeInForce")]
        public string? TimeInForce { get; set; }

		[JsonPropertyName("baseAmount")]
		public string? baseAmount { get; set; }
	}
	/// <summary>
	/// A market order body carries only a base amount and no price.
	/// </summary>
	public class VALR_PlaceMarketOrder : VALR_PlaceOrderBase
	{
		[JsonPropertyName("baseAmount")]
		public string? BaseAmount { get; set; }
	}
    /// <summary>
    /// Request body for cancelling one order on a pair.
    /// </summary>
    public class VALR_Cancel_Order
    {
		[JsonPropertyName("orderId")]
		public string OrderId { get; set; }

        ///<summary>currency symbol e.g. BTCZAR</summary>
		[JsonPropertyName("pair")]
		public string Pair { get; set; }

        ///<summary>the customer supplied ID of the order you wish to cancel</summary>
		[JsonPropertyName("customerOrderId")]
		public string CustomerOrderId { get; set; }
	}
	/// <summary>
	/// Reply to a single order placement, holding the exchange's id for the new order.
	/// </summary>
	public class VALR_Order_Placement_Feedback
	{
		[JsonPropertyName("id")]
		public string? Id { get; set; }
	}
	/// <summary>
	/// Reply to a batch placement, holding the per-order outcomes and the batch id.
	/// </summary>
	public class VALR_Batch_Order_Placement_Result
	{
		[JsonPropertyName("outcomes")]
		public List<VALR_Batch_Order_Placement_Feedback>? Outcomes { get; set; }

		[JsonPropertyName("batchId")]
		public string? BatchId { get; set; }
	}
	/// <summary>
	/// Balance for one currency. Amounts are nullable decimals, so a field missing from the reply
	/// reads as null rather than zero.
	/// </summary>
	public class VALR_Balance
	{
		[JsonPropertyName("currency")]
		public string? Currency { get; set; }

		[JsonPropertyName("available")]
		public decimal? Available { get; set; }

		[JsonPropertyName("reserved")]
		public decimal? Reserved { get; set; }

		[JsonPropertyName("total")]
		public decimal? Total { get; set; }

		/// <summary>
		/// Kept as the raw string from the reply; it is not parsed into a date.
		/// </summary>
		[JsonPropertyName("updatedAt")]
		public string? UpdatedAt { get; set; }

		///<summary>description: Amount reserved for open lend requests</summary>
		[JsonPropertyName("lendReserved")]
		public decimal? LendReserved { get; set; }

		///<summary>description: Amount reserved for open borrow requests</summary>
		[JsonPropertyName("borrowReserved")]
		public decimal? BorrowReserved { get; set; }

		///<summary>Amount currently borrowed</summary>
		[JsonPropertyName("borrowedAmount")]
		public decimal? BorrowedAmount { get; set; }

		///<summary>Up to date total balance converted into the user's reference currency, or zero if this conversion is not available (the query conversionToken=1 must be supplied)</summary>
		[JsonPropertyName("totalInReference")]
		public decimal? TotalInReference { get; set; }

		///<summary>Up to date total balance converted into the user's reference currency at a discounted rate, or zero if this conversion is not available (the query conversionToken=1 must be supplied)</summary>
		[JsonPropertyName("totalInReferenceWeighted")]
		public decimal? TotalInReferenceWeighted { get; set; }

		///<summary>Description:The user's current reference currency (e.g. ZAR or USDT) or 'NONE'. This is the currency which total values will be converted into.</summary>
		[JsonPropertyName("referenceCurrency")]
		public string? ReferenceCurrency { get; set; }
	}

    /// <summary>
    /// Trading pair as returned by /v1/public/pairs; CurrencyPairs keys entries by Symbol. Active
    /// and MarginTradingAllowed are not nullable, so a missing flag reads as false. The amount and
    /// precision fields are nullable and stay null when absent.
    /// </summary>
    public class VALR_CurrencyPair
	{
		///<summary>currency symbol e.g BTCZAR</summary>
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }

		///<summary>The Base currency</summary>
        [JsonPropertyName("baseCurrency")]
        public string? BaseCurrency { get; set; }

		///<summary>The Quote currency</summary>
		[JsonPropertyName("quoteCurrency")]
		public string? QuoteCurrency { get; set; }

		///<summary>Short name notation</summary>
		[JsonPropertyName("shortName")]
		public string? ShortName { get; set; }

		///<summary>Boolean determining if this currency pair is active or not</summary>
		[JsonPropertyName("active")]
		public bool Active { get; set; }

		///<summary>Minimum amount that can be traded on the Base currency of this currency pair</summary>
		[JsonPropertyName("minBaseAmount")]
		public decimal? MinBaseAmount { get; set; }

		///<summary>Maximum amount that can be traded on the Base currency of this currency pair</summary>
		[JsonPropertyName("maxBaseAmount")]
		public decimal? MaxBaseAmount { get; set; }

		///<summary>Minimum amount that can be traded on the Quote currency of this currency pair</summary>
		[JsonPropertyName("minQuoteAmount")]
		public decimal? MinQuoteAmount { get; set; }

		///<summary>reserved for future use and will always be return zero</summary>
		[JsonPropertyName("maxQuoteAmount")]
		public decimal? MaxQuoteAmount { get; set; }

		///<summary>amount by which variance is allowed on the price in terms of the quote currency for this currency pair</summary>
		[JsonPropertyName("tickSize")]
		public decimal? TickSize { get; set; }

		///<summary>Rounding for currency conversion into real values</summary>
		[JsonPropertyName("baseDecimalPlaces")]
		public int? BaseDecimalPlaces { get; set; }

		///<summary>Boolean determining is this currency pair can be traded with margin</summary>
		[JsonPropertyName("marginTradingAllowed")]
		public bool MarginTradingAllowed { get; set; }

		///<summary>Whether this is a spot or futures pair</summary>
		[JsonPropertyName("currencyPairType")]
		public string? CurrencyPairType { get; set; }
	}
}
