/*
 * Holds the spread snapshot type and the small value types shared with the ticker message. The
 * socket constructor reads [channel ID, [bid, ask, timestamp, bid volume, ask volume], channel
 * name, pair], with every inner value a numeric string. The second constructor builds the same
 * shape from a REST ticker and stamps the local current time. BestPriceVolume, ClosePriceVolume
 * and TodayAnd24HourValue parse fixed positions of small JSON arrays, and their parameterless
 * constructors allow filling them from REST data.
 */
using System.Globalization;
using System.Text.Json;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Time;

namespace MITEVEX.Engine.Exchanges.KrakenSpot;

/// <summary>
/// Models the Kraken Spread message from the Docs https://docs.kraken.com/api/docs/websocket-v2/spread
/// </summary>
public sealed class KrakenSpotSpreadMessageSocket
{
    public KrakenSpotSpreadMessageSocket(JsonElement? tokenArray)
    {
        var jsonArray = tokenArray.Value;
        var restTickerMessageJsonElement = jsonArray[1];

        // Index 2, the channel name, is never read.
        ChannelId = jsonArray[0].GetInt32();
        Pair = jsonArray[3].GetString();
        Bid = decimal.Parse(restTickerMessageJsonElement[0].GetString(), CultureInfo.InvariantCulture);
        Ask = decimal.Parse(restTickerMessageJsonElement[1].GetString(), CultureInfo.InvariantCulture);
        Timestamp = decimal.Parse(restTickerMessageJsonElement[2].GetString(), CultureInfo.InvariantCulture);
        BidVolume = decimal.Parse(restTickerMessageJsonElement[3].GetString(), CultureInfo.InvariantCulture);
        AskVolume = decimal.Parse(restTickerMessageJsonElement[4].GetString(), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// ChannelId stays 0 because the REST data carries no channel.
    /// </summary>
    public KrakenSpotSpreadMessageSocket(KrakenSpotTickerMessageRest restMessage)
    {
        Pair = restMessage.Pair;
        Bid = restMessage.BidBestPrice;
        Ask = restMessage.AskBestPrice;
        // Seconds since the Unix epoch from SWDateTime.UTCNow, with the fraction kept through the
        // double-to-decimal cast. It records when this conversion ran, not when the quote was
        // made.
        Timestamp = (decimal)(SWDateTime.UTCNow - DateTime.UnixEpoch).TotalSeconds;
        BidVolume = restMessage.BidLotVolume;
        AskVolume = restMessage.AskLotVolume;
    }

    public int ChannelId { get; set; }
    public string Pair { get; set; }
    public decimal Bid { get; set; }
    public decimal Ask { get; set; }
    public decimal Timestamp { get; set; }
    public decimal BidVolume { get; set; }
    public decimal AskVolume { get; set; }
}

public class BestPriceVolume
{
    /// <summary>
    /// Positions 0 and 2 must be strings, but position 1 must be a JSON number because it is read
    /// with GetDecimal. For example, ["5525.40000", 1, "1.000"] gives 5525.40000, 1 and 1.000.
    /// </summary>
    public BestPriceVolume(JsonElement tokenArray)
    {
        BestPrice = decimal.Parse(tokenArray[0].GetString(), CultureInfo.InvariantCulture);
        WholeLotVolume = tokenArray[1].GetDecimal();
        LotVolume = decimal.Parse(tokenArray[2].GetString(), CultureInfo.InvariantCulture);
    }

    public BestPriceVolume() { }

    public decimal BestPrice { get; set; }
    public decimal WholeLotVolume { get; set; }
    public decimal LotVolume { get; set; }
}

public class ClosePriceVolume
{
    public ClosePriceVolume(JsonElement tokenArray)
    {
        Price = decimal.Parse(tokenArray[0].GetString(), CultureInfo.InvariantCulture);
        LotVolume = decimal.Parse(tokenArray[1].GetString(), CultureInfo.InvariantCulture);
    }

    public ClosePriceVolume() { }

    public decimal Price { get; set; }
    public decimal LotVolume { get; set; }
}

public class TodayAnd24HourValue<TValue>
{
    /// <summary>
    /// Only elements 0 and 1 are read. ToString yields a JSON string's unquoted text, e.g. 5541.2
    /// rather than "5541.2" with quotes, and that text is what SWSerializer.Deserialize receives.
    /// </summary>
    public TodayAnd24HourValue(JsonElement tokenArray)
    {
        Today = ConvertToken(tokenArray[0].ToString());
        Last24Hours = ConvertToken(tokenArray[1].ToString());
    }

    public TodayAnd24HourValue() { }

    public TValue Today { get; set; }
    public TValue Last24Hours { get; set; }

    private TValue ConvertToken(string token)
    {
        return SWSerializer.Deserialize<TValue>(token);
    }
}
