/*
 * Represents one order-book push element: price levels on each side plus a timestamp, checksum and
 * sequence numbers. The instrument and the snapshot-or-update action sit in the message envelope,
 * so they are not bound here and must be set separately.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.OKX
{
	/*
	{
		"arg": {
			"channel": "books",
			"instId": "BTC-USDT"
		},
		"action": "snapshot",
		"data": [
			{
		  		"asks": [
		    		[ "41006.8", "0.60038921", "1" ],
		    		[ "41006.9", "0.01", "1" ],
		    		[ "41016.6", "0.01", "1" ],
		    		[ "41036.8", "0.01", "1" ],
		    		[ "41037.3", "0.01", "1" ]
		  		],
		  		"bids": [
		    		[ "41006.7", "0.79022956", "1" ],
		    		[ "41005.6", "0.0195", "1" ],
		    		[ "41004.3", "0.0195", "1" ],
		    		[ "41002.4", "0.0195", "1" ],
		    		[ "41002.3", "0.0195", "1" ]
				],
		  		"channel": "books", 
		  		"instId": "BTC-USDT-SWAP",
		  		"ts": "1670324386802",
				"checksum": -855196043,
				"seqId": 3356693377,
				"prevSeqId": 3356693101
			}
		]
}*/

	public class OKX_OrderBook_Message
	{
		[JsonIgnore]
		public string? InstrumentId { get; set; }
		[JsonIgnore]
		public string? Action { get; set; }	// snapshot update
		/// <summary>
		/// Each level is a decimal array read by position; the sample levels carry three quoted
		/// values each.
		/// </summary>
		[JsonPropertyName("asks")		] public List<decimal[]>? Asks{ get; set; } // Format: [["price","size", "liquidated orders", "orders"]]
		[JsonPropertyName("bids")		] public List<decimal[]>? Bids { get; set; }
		[JsonPropertyName("ts"			)] public long Timestamp { get; set; }
		[JsonPropertyName("checksum"	)] public int Checksum { get; set; }
		/// <summary>
		/// Sequence ids exceed int range, for example 3356693377 &gt; 2147483647, so they are long;
		/// the checksum, -855196043 in the sample, fits in int.
		/// </summary>
		[JsonPropertyName("seqId"		)] public long SequenceId { get; set; }
		[JsonPropertyName("prevSeqId"	)] public long PreviousSequenceId { get; set; }

	}
}
