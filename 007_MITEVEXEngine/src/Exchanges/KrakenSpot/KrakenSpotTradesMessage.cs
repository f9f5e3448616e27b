/*
 * Parses a public trades message shaped as [channel ID, array of trades, channel name, pair]. Each
 * trade becomes a KrakenSpotTradeValues read from fixed positions.
 */
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace MITEVEX.Engine.Exchanges.KrakenSpot;

public class KrakenSpotTradesMessage
{
    public KrakenSpotTradesMessage(JsonElement? tokenArray)
    {
        var jsonArray = tokenArray.Value;
        // ToString stores the ID as text, so 337 becomes "337" and any JSON kind is accepted.
        ChannelID = jsonArray[0].ToString();
        Trades = jsonArray[1]
            .EnumerateArray()
            .Select(tradeJArray => new KrakenSpotTradeValues(tradeJArray))
            .ToArray();
        ChannelName = jsonArray[2].GetString();
        Pair = jsonArray[3].GetString();
    }

    public KrakenSpotTradesMessage() { }

    public string ChannelID { get; set; }
    public KrakenSpotTradeValues[] Trades { get; set; }
    public string ChannelName { get; set; }
    public string Pair { get; set; }

}

public class KrakenSpotTradeValues
{
    /// <summary>
    /// Expects at least six JSON strings: price, volume, time, side, order type and misc. A numeric
    /// value makes GetString throw, and TradeId is not set here.
    /// </summary>
    public KrakenSpotTradeValues(JsonElement tradeValueTokens)
    {
        Price = decimal.Parse(tradeValueTokens[0].GetString(), CultureInfo.InvariantCulture);
        Volume = decimal.Parse(tradeValueTokens[1].GetString(), CultureInfo.InvariantCulture);
        Time = decimal.Parse(tradeValueTokens[2].GetString(), CultureInfo.InvariantCulture);
        Side = tradeValueTokens[3].GetString();
        OrderType = tradeValueTokens[4].GetString();
        Misc = tradeValueTokens[5].GetString();
    }

    public KrakenSpotTradeValues()
    {
    }

    public decimal Price { get; set; }
    public decimal Volume { get; set; }
    public decimal Time { get; set; }
    public string Side { get; set; }
    public string OrderType { get; set; }
    public string Misc { get; set; }
    public string TradeId { get; set; }
}
