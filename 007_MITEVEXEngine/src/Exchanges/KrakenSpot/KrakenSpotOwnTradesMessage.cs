/*
 * Parses a private own-trades message. Its first element is an array of objects, each expected to
 * hold an "items" object with a single trade-ID key mapped to that trade's fields, and its second
 * element is the channel name. Entries without "items", or whose "items" has zero or several
 * properties, are skipped silently. Each remaining entry becomes a KrakenSpotOwnTrade. Conversion
 * errors are not caught and propagate out of the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace MITEVEX.Engine.Exchanges.KrakenSpot;

public class KrakenSpotOwnTradesMessage
{
    public KrakenSpotOwnTradesMessage(JsonElement? tokenArray)
    {
        // A null tokenArray makes Value throw InvalidOperationException.
        var jsonArray = tokenArray.Value;
        var trades = jsonArray[0].EnumerateArray()
                       .Select(x =>
                       {
                           if (!x.TryGetProperty("items", out var itemsElement))
                               return null;
                           // Convert the items property into a dictionary.
                           return itemsElement.EnumerateObject().ToDictionary(p => p.Name, p => p.Value);
                       })
                       .Select(items =>
                       {
                           // Each trade’s items dictionary should have exactly one key–value pair where
                           // the key is the trade ID and the value is an object with the trade properties.
                           if (items == null || items.Count != 1)
                               return null;
                           // Count is already known to be 1, so both arrays hold the same single
                           // entry; e.g. {"T1": {...}} yields "T1" and its object.
                           var tradeId = items.Keys.ToArray()[0];
                           var tradeObject = items.Values.ToArray()[0];
                           return new { TradeId = tradeId, TradeObject = tradeObject };
                       })
                       .Where(x => x != null)
                       .Select(x => new KrakenSpotOwnTrade(x.TradeId, x.TradeObject))
                       .ToList();

        Trades = trades;
        ChannelName = jsonArray[1].GetString();
    }
    
    public string ChannelName { get; private set; }

    public List<KrakenSpotOwnTrade> Trades { get; private set; }
}

public class KrakenSpotOwnTrade
{
    /// <summary>
    /// Numeric fields use GetDecimal, so they must be JSON numbers. A numeric string such as "0.5"
    /// throws here, unlike KrakenSpotOrder's helper. Absent keys give null.
    /// </summary>
    public KrakenSpotOwnTrade(string tradeId, JsonElement tradeObject)
    {
        TradeId = tradeId;
        Cost = tradeObject.TryGetProperty("cost", out var costElement) ? costElement.GetDecimal() : null;
        Fee = tradeObject.TryGetProperty("fee", out var feeElement) ? feeElement.GetDecimal() : null;
        Margin = tradeObject.TryGetProperty("margin", out var marginElement) ? marginElement.GetDecimal() : null;
        OrderTxId = tradeObject.TryGetProperty("ordertxid", out var orderTxIdElement) ? orderTxIdElement.GetString() : null;
        OrderType = tradeObject.TryGetProperty("ordertype", out var orderTypeElement) ? orderTypeElement.GetString() : null;
        Pair = tradeObject.TryGetProperty("pair", out var pairElement) ? pairElement.GetString() : null;
        PostXId = tradeObject.TryGetProperty("postxid", out var postXIdElement) ? postXIdElement.GetString() : null;
        Price = tradeObject.TryGetProperty("price", out var priceElement) ? priceElement.GetDecimal() : null;
        Time = tradeObject.TryGetProperty("time", out var timeElement) ? timeElement.GetDecimal() : null;
        Type = tradeObject.TryGetProperty("type", out var typeElement) ? typeElement.GetString() : null;
        Volume = tradeObject.TryGetProperty("vol", out var volElement) ? volElement.GetDecimal() : null;
        // Read as a string, so a numeric userref throws InvalidOperationException, whereas
        // KrakenSpotOrder reads userref only as a number.
        UserRef = tradeObject.TryGetProperty("userref", out var userRefElement) ? userRefElement.GetString() : null;
    }

    public string TradeId { get; set; }
    public decimal? Cost { get; set; }
    public decimal? Fee { get; set; }
    public decimal? Margin { get; set; }
    public string OrderTxId { get; set; }
    public string OrderType { get; set; }
    public string Pair { get; set; }
    public string PostXId { get; set; }
    public decimal? Price { get; set; }
    public decimal? Time { get; set; }
    public string Type { get; set; }
    public decimal? Volume { get; set; }
    public string UserRef { get; set; }

}
