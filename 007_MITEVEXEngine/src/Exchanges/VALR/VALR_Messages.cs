using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Sockets;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.VALR
{
	/// <summary>
	/// Envelope of every socket message. Data is left unparsed (a JsonElement for object) and read
	/// into the type that Type names.
	/// </summary>
	public class VALR_Base_Socket_Message<T>
	{
		[JsonPropertyName("type")]
		public string? Type { get; set; }

		[JsonPropertyName("currencyPairSymbol")]
		public string? CurrencyPairSymbol { get; set; }

		[JsonPropertyName("message")]
		public string? Message { get; set; }

		[JsonPropertyName("payload")]
		public string? Payload { get; set; }

		[JsonPropertyName("data")]
		public T? Data { get; set; }
	}

	public class VALR_Ping_Request : BosSocketRequestBase
	{
		[JsonPropertyName("type")]
		public string Type { get; set; } = "PING";

		public VALR_Ping_Request(BosSocketRequestType requestType) : base(requestType) { }

		[JsonIgnore]
		public override string Json => SWSerializer.Serialize(this);
	}

	/// <summary>
	/// VALR keeps one pair list per event, so every request carries all pairs still wanted for the
	/// event: those of the socket plus the one added, less the one removed. The list is read when
	/// the request is sent.
	/// </summary>
	public class VALR_Subscription
	{
		private readonly VALRTradeBosSocket _socket;
		private readonly string? _symbolToAdd;
		private readonly string? _symbolToRemove;

		[JsonPropertyName("event")]
		public string Event { get; set; } = string.Empty;

		[JsonPropertyName("pairs")]
		public List<string> Pairs => _socket.GetAllEventSubscribers(Event, _symbolToAdd, _symbolToRemove);

		public VALR_Subscription(VALRTradeBosSocket socket, string? symbolToAdd, string? symbolToRemove)
		{
			_socket = socket;
			_symbolToAdd = symbolToAdd;
			_symbolToRemove = symbolToRemove;
		}
	}

	public class VALR_Subscription_Request : BosSocketRequestBase
	{
		[JsonPropertyName("type")]
		public string Type { get; set; } = string.Empty;

		[JsonPropertyName("subscriptions")]
		public List<VALR_Subscription> Subscriptions { get; set; } = new List<VALR_Subscription>();

		public VALR_Subscription_Request(BosSocketRequestType requestType) : base(requestType) { }

		[JsonIgnore]
		public override string Json => SWSerializer.Serialize(this);
	}

	public class VALR_Error_Payload
	{
		[JsonPropertyName("code")]
		public int Code { get; set; }

		[JsonPropertyName("message")]
		public string? Message { get; set; }
	}

	public class VALR_Currency
	{
		[JsonPropertyName("symbol")]
		public string? Symbol { get; set; }

		[JsonPropertyName("shortName")]
		public string? ShortName { get; set; }
	}

	public class VALR_ApiKeyInfo
	{
		[JsonPropertyName("label")]
		public string? Label { get; set; }

		[JsonPropertyName("permissions")]
		public List<string> Permissions { get; set; } = new List<string>();

		[JsonPropertyName("addedAt")]
		public string? AddatedAt { get; set; }
	}

	public class VALR_Batch_Order_Placement_Feedback
	{
		[JsonPropertyName("accepted")]
		public bool Accepted { get; set; }

		[JsonPropertyName("orderId")]
		public string? OrderId { get; set; }
	}

	/// <summary>
	/// The fields that the REST and socket market summaries share.
	/// </summary>
	public abstract class VALR_Market_Summary_Base
	{
		[JsonPropertyName("askPrice")]
		public decimal? AskPrice { get; set; }

		[JsonPropertyName("bidPrice")]
		public decimal? BidPrice { get; set; }

		[JsonPropertyName("lastTradedPrice")]
		public decimal? LastTradedPrice { get; set; }

		[JsonPropertyName("baseVolume")]
		public decimal? BaseVolume { get; set; }

		[JsonPropertyName("created")]
		public DateTime Created { get; set; }
	}

	public class VALR_Market_Summary_Rest : VALR_Market_Summary_Base
	{
		[JsonPropertyName("currencyPair")]
		public string? CurrencyPair { get; set; }
	}

	public class VALR_Market_Summary_Update : VALR_Market_Summary_Base
	{
		[JsonPropertyName("currencyPairSymbol")]
		public string? CurrencyPairSymbol { get; set; }
	}

	public class VALR_Aggregated_Orderbook_Update
	{
		[JsonPropertyName("Asks")]
		public List<VALR_Aggregated_Orderbook_Entry> Asks { get; set; } = new List<VALR_Aggregated_Orderbook_Entry>();

		[JsonPropertyName("Bids")]
		public List<VALR_Aggregated_Orderbook_Entry> Bids { get; set; } = new List<VALR_Aggregated_Orderbook_Entry>();

		[JsonPropertyName("LastChange")]
		public DateTime LastChange { get; set; }
	}

	public class VALR_Aggregated_Orderbook_Entry
	{
		[JsonPropertyName("side")]
		public string? Side { get; set; }

		[JsonPropertyName("quantity")]
		public decimal Quantity { get; set; }

		[JsonPropertyName("price")]
		public decimal Price { get; set; }

		[JsonPropertyName("currencyPair")]
		public string? CurrencyPair { get; set; }
	}

	public class VALR_Trade_Bucket
	{
		[JsonPropertyName("currencyPairSymbol")]
		public string? CurrencyPairSymbol { get; set; }

		[JsonPropertyName("bucketPeriodInSeconds")]
		public int BucketPeriodInSeconds { get; set; }

		[JsonPropertyName("startTime")]
		public DateTime StartTime { get; set; }

		[JsonPropertyName("open")]
		public decimal? Open { get; set; }

		[JsonPropertyName("high")]
		public decimal? High { get; set; }

		[JsonPropertyName("low")]
		public decimal? Low { get; set; }

		[JsonPropertyName("close")]
		public decimal? Close { get; set; }

		[JsonPropertyName("volume")]
		public decimal? Volume { get; set; }
	}

	public class VALR_Trade
	{
		[JsonPropertyName("price")]
		public decimal? Price { get; set; }

		[JsonPropertyName("quantity")]
		public decimal? Quantity { get; set; }

		[JsonPropertyName("currencyPair")]
		public string? CurrencyPair { get; set; }

		[JsonPropertyName("tradedAt")]
		public DateTime TradedAt { get; set; }

		[JsonPropertyName("takerSide")]
		public string? TakerSide { get; set; }
	}

	public class VALR_Balance_Update
	{
		[JsonPropertyName("currency")]
		public VALR_Currency? Currency { get; set; }

		[JsonPropertyName("available")]
		public decimal? Available { get; set; }

		[JsonPropertyName("total")]
		public decimal? Total { get; set; }

		[JsonPropertyName("updatedAt")]
		public string? UpdatedAt { get; set; }
	}

	public class VALR_Open_Orders_Update
	{
		[JsonPropertyName("orderId")]
		public string? OrderId { get; set; }

		[JsonPropertyName("side")]
		public string? Side { get; set; }

		[JsonPropertyName("price")]
		public decimal? Price { get; set; }

		[JsonPropertyName("currencyPair")]
		public string? CurrencyPair { get; set; }

		[JsonPropertyName("originalQuantity")]
		public decimal? OriginalQuantity { get; set; }

		[JsonPropertyName("filledPercentage")]
		public decimal? FilledPercentage { get; set; }

		[JsonPropertyName("stopPrice")]
		public decimal? StopPrice { get; set; }

		[JsonPropertyName("updatedAt")]
		public DateTime? UpdatedAt { get; set; }

		[JsonPropertyName("status")]
		public string? Status { get; set; }

		[JsonPropertyName("type")]
		public string? Type { get; set; }

		[JsonPropertyName("timeInForce")]
		public string? TimeInForce { get; set; }

		[JsonPropertyName("customerOrderId")]
		public string? CustomerOrderId { get; set; }
	}

	public class VALR_Order_Status_Update
	{
		[JsonPropertyName("orderId")]
		public string? OrderId { get; set; }

		[JsonPropertyName("orderStatusType")]
		public string? OrderStatusType { get; set; }

		[JsonPropertyName("originalPrice")]
		public decimal? OriginalPrice { get; set; }

		[JsonPropertyName("originalQuantity")]
		public decimal? OriginalQuantity { get; set; }

		[JsonPropertyName("executedQuantity")]
		public decimal? ExecutedQuantity { get; set; }

		[JsonPropertyName("executedPrice")]
		public decimal? ExecutedPrice { get; set; }

		[JsonPropertyName("orderCreatedAt")]
		public DateTime OrderCreatedAt { get; set; }
	}

	public class VALR_Order_Status_Rest
	{
		[JsonPropertyName("orderId")]
		public string? OrderId { get; set; }

		[JsonPropertyName("orderStatusType")]
		public string? OrderStatusType { get; set; }

		[JsonPropertyName("failedReason")]
		public string? FailedReason { get; set; }

		[JsonPropertyName("customerOrderId")]
		public string? CustomerOrderId { get; set; }
	}

	public class VALR_Trade_Update
	{
		[JsonPropertyName("id")]
		public string? Id { get; set; }

		[JsonPropertyName("orderId")]
		public string? OrderId { get; set; }

		[JsonPropertyName("price")]
		public decimal? Price { get; set; }

		[JsonPropertyName("quantity")]
		public decimal? Quantity { get; set; }

		[JsonPropertyName("currencyPair")]
		public string? CurrencyPair { get; set; }

		[JsonPropertyName("tradedAt")]
		public DateTime? TradedAt { get; set; }

		[JsonPropertyName("side")]
		public string? Side { get; set; }
	}
}
