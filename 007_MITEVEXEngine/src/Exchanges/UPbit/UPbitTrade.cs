/*
 * Holds one trade read from JSON and exposes it through IUPbitPublicTrade, the same interface the
 * socket message type implements, so trades from either source can be handled alike.
 */
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.UPbit;

public class UPbitTrade : IUPbitPublicTrade
{
    /// <summary>
    /// The JSON key here is market, while the socket message fills Code from code, and the date and
    /// time keys carry a _utc suffix here but not there.
    /// </summary>
    [JsonPropertyName("market")]
    public string Code { get; set; }

    [JsonPropertyName("trade_date_utc")]
    public string TradeDateUTC { get; set; }

    [JsonPropertyName("trade_time_utc")]
    public string TradeTimeUTC { get; set; }

    [JsonPropertyName("timestamp")]
    public long Timestamp { get; set; }

    [JsonPropertyName("trade_price")]
    public decimal? TradePrice { get; set; }

    [JsonPropertyName("trade_volume")]
    public decimal? TradeVolume { get; set; }

    [JsonPropertyName("prev_closing_price")]
    public decimal? PrevClosingPrice { get; set; }

    [JsonPropertyName("change_price")]
    public decimal? ChangePrice { get; set; }

    [JsonPropertyName("ask_bid")]
    public string AskBid { get; set; } // BID or ASK

    [JsonPropertyName("sequential_id")]
    public long? SequentialId { get; set; }
}
