using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.KrakenSpot;

/// <summary>
/// Shape of one pair's entry in the REST ticker response. Each JsonPropertyName maps a one-letter
/// key. "t" must hold JSON numbers that fit in int; the other arrays hold numeric strings, and "o"
/// is a single string.
/// </summary>
public class KrakenSpotTickerMessageRestDTO
{
    /// <summary>
    /// ask array(<price>, <whole lot volume>, <lot volume>)
    /// </summary>
    [JsonPropertyName("a")]
    public List<string> A { get; set; }

    /// <summary>
    /// bid array(<price>, <whole lot volume>, <lot volume>)
    /// </summary>
    [JsonPropertyName("b")]
    public List<string> B { get; set; }

    /// <summary>
    /// last trade closed array(<price>, <lot volume>)
    /// </summary>
    [JsonPropertyName("c")]
    public List<string> C { get; set; }

    /// <summary>
    /// volume array(<today>, <last 24 hours>)
    /// </summary>
    [JsonPropertyName("v")]
    public List<string> V { get; set; }

    /// <summary>
    /// volume weighted average price array(<today>, <last 24 hours>)
    /// </summary>
    [JsonPropertyName("p")]
    public List<string> P { get; set; }

    /// <summary>
    /// number of trades array(<today>, <last 24 hours>)
    /// </summary>
    [JsonPropertyName("t")]
    public List<int> T { get; set; }

    /// <summary>
    /// low array(<today>, <last 24 hours>)
    /// </summary>
    [JsonPropertyName("l")]
    public List<string> L { get; set; }

    /// <summary>
    /// high array(<today>, <last 24 hours>)
    /// </summary>
    [JsonPropertyName("h")]
    public List<string> H { get; set; }

    /// <summary>
    /// today's opening price
    /// </summary>
    [JsonPropertyName("o")]
    public string O { get; set; }
}

/// <summary>
/// Flattened, numeric form of the REST ticker entry, used to build the socket ticker and spread
/// objects. Array positions map in order. For example, "a": ["50000.1", "1", "1.000"] gives
/// AskBestPrice 50000.1, AskWholeLotVolume 1 and AskLotVolume 1.000. Trade counts are long here but
/// become int in the socket ticker, so values above int range throw there.
/// </summary>
public sealed class KrakenSpotTickerMessageRest
{
    /// <summary>
    /// Pair name
    /// </summary>
    public string Pair { get; set; }

    /// <summary>
    /// Ask array - Best Price - First element in the ask array in the rest message
    /// </summary>
    public decimal AskBestPrice { get; set; }

    /// <summary>
    /// Ask array - Whole Lot Volume - Second element in the ask array in the rest message
    /// </summary>
    public decimal AskWholeLotVolume { get; set; }

    /// <summary>
    /// Ask array - Lot Volume - Third element in the ask array in the rest message
    /// </summary>
    public decimal AskLotVolume { get; set; }

    /// <summary>
    /// Bid array - Best Price - First element in the bid array in the rest message
    /// </summary>
    public decimal BidBestPrice { get; set; }

    /// <summary>
    /// Bid array - Whole Lot Volume - Second element in the bid array in the rest message
    /// </summary>
    public decimal BidWholeLotVolume { get; set; }

    /// <summary>
    /// Bid array - Lot Volume - Third element in the bid array in the rest message
    /// </summary>
    public decimal BidLotVolume { get; set; }

    /// <summary>
    /// Last trade closed array - Price - First element in the last trade closed array in the rest message
    /// </summary>
    public decimal LastClosePrice { get; set; }

    /// <summary>
    /// Last trade closed array - Lot Volume - Second element in the last trade closed array in the rest message
    /// </summary>
    public decimal LastCloseLotVolume { get; set; }

    /// <summary>
    /// Volume array - Today - First element in the volume array in the rest message
    /// </summary>
    public decimal VolumeToday { get; set; }

    /// <summary>
    /// Volume array - Last 24 hours - Second element in the volume array in the rest message
    /// </summary>
    public decimal VolumeLast24Hours { get; set; }

    /// <summary>
    /// Volume Weighted Average Price - Today - First element in the volume weighted average price array in the rest message
    /// </summary>
    public decimal PriceToday { get; set; }

    /// <summary>
    /// Volume Weighted Average Price - Last 24 hours - Second element in the volume weighted average price array
    /// </summary>
    public decimal PriceLast24Hours { get; set; }

    /// <summary>
    /// Number of trades - Today - First element in the number of trades array in the rest message
    /// </summary>
    public long NumTradesToday { get; set; }

    /// <summary>
    /// Number of trades - Last 24 hours - Second element in the number of trades array in the rest message
    /// </summary>
    public long NumTradesLast24Hours { get; set; }

    /// <summary>
    /// Low array - Today - First element in the low array in the rest message
    /// </summary>
    public decimal LowToday { get; set; }

    /// <summary>
    /// Low array - Last 24 hours - Second element in the low array in the rest message
    /// </summary>
    public decimal LowLast24Hours { get; set; }

    /// <summary>
    /// High array - Today - First element in the high array in the rest message
    /// </summary>
    public decimal HighToday { get; set; }

    /// <summary>
    /// High array - Last 24 hours - Second element in the high array in the rest message
    /// </summary>
    public decimal HighLast24Hours { get; set; }

    /// <summary>
    /// Today's opening price
    /// </summary>
    public decimal OpenToday { get; set; }
}
