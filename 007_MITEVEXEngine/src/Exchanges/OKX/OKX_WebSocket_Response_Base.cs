/*
 * Models websocket replies with a base class holding event, code, message, the channel argument
 * and the action, plus a generic subclass that adds the data payload typed per channel. The
 * subscription class serves as the arg object.
 */
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.OKX
{
	//{"id":"1","op":"subscribe","args":[{"channel":"SPOT/MARKET:TICKERS","instId":"AKT-USD"}]}
	/*{
	  "id": "1512010635942",
	  "op": "subscribe",
	  "args": [
		{
		  "channel": "ORDERS",
		  "instId": "BTC-USD-200329",
		  "account": [
			{
			  "account": "1617915022207589377"
			}
		  ]
		},
		{
		  "channel":"BALANCE_AND_POSITION"
		}
	  ]
	}	  */
	
	public class OKX_WebSocket_Subscription
	{
		[JsonPropertyName("channel")]
		public string? Channel { get; set; }

		[JsonPropertyName("instType")]
		public string? InstrumentType { get; set; }

		[JsonPropertyName("uly")]
		public string? Underlying { get; set; }

		[JsonPropertyName("instId")]
		public string? InstrumentId { get; set; }

		[JsonPropertyName("ccy")]
		public string? Currency { get; set; }
	}

	public class OKX_WebSocket_Response_Base
	{
		[JsonPropertyName("event"     )] public string? Event   { get; set; } 
		/// <summary>
		/// This is nullable, so replies that carry no code leave it null.
		/// </summary>
		[JsonPropertyName("code"      )] public int?    Code    { get; set; }
		[JsonPropertyName("msg"       )] public string? Message { get; set; }
		[JsonPropertyName("arg"       )] public OKX_WebSocket_Subscription? Argument  { get; set; }
		[JsonPropertyName("action"    )] public string? Action  { get; set; }
	}

	/// <summary>
	/// T is the payload shape, for instance a list of OKX_OrderBook_Message whose InstrumentId and
	/// Action would come from Argument and Action here.
	/// </summary>
	public class OKX_WebSocket_Response_Base_WithData<T> : OKX_WebSocket_Response_Base
	{
		[JsonPropertyName("data"      )] public T? Data  { get; set; }
	}
}
