/*
 * Holds one Bitget order-book push, each bid or ask level a decimal array, with checksum,
 * timestamp, seq and pseq, plus a small per-book state of last sequence and a first-update flag.
 */
using MITEVEX.Models;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public class Bitget_OrderBook_Message
    {
        public ExchangeInstrumentKind InstrumentType;

        /// <summary>
        /// Action and Symbol carry no JsonPropertyName, and InstrumentType is a field, which
        /// System.Text.Json skips by default.
        /// </summary>
        public string Action { get; set; }

        public string Symbol { get; set; }

        [JsonPropertyName("bids")]
        public List<decimal[]> Bids { get; set; }

        [JsonPropertyName("asks")]
        public List<decimal[]> Asks { get; set; }

        [JsonPropertyName("checksum")]
        public long Checksum { get; set; }

        [JsonPropertyName("ts")]
        public long Timestamp { get; set; }

        [JsonPropertyName("seq")]
        public long Seq { get; set; }

        [JsonPropertyName("pseq")]
        public long PSeq { get; set; }
    }

    /// <summary>
    /// Starts with LastSeq 0 and the flag false until a caller updates them.
    /// </summary>
    public class OrderBookSeqState
    {
        public long LastSeq { get; set; } = 0;
        public bool IsFirstUpdateAfterSnapshot { get; set; } = false;
    }
}
