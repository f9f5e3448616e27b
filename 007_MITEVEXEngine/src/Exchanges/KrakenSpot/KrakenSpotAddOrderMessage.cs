/*
 * Turns a JSON order object, keyed by an order ID passed in separately, into a KrakenSpotOrder,
 * with KrakenSpotOrderDescription parsing the nested "descr" object. Numeric fields go through the
 * GetDecimal helper, which accepts a JSON number or a numeric string. Any exception in the
 * constructor is swallowed, so a partly filled order comes back instead of an error. Which fields
 * survive depends on the assignment order.
 */
using System;
using System.Globalization;
using System.Text.Json;

namespace MITEVEX.Engine.Exchanges.KrakenSpot;

public class KrakenSpotOrder
{
    public KrakenSpotOrder(string orderId, JsonElement orderObject)
    {
        // Properties are assigned in the order written. A failure stops the rest, so order decides
        // what survives. Updates may carry only some fields, e.g. a status alone without "userref".
        try
        {
            OrderId = orderId;
            // ToString rather than GetString, so a refid of any JSON kind is kept as text instead
            // of throwing.
            RefId = orderObject.TryGetProperty("refid", out var refIdProperty) ? refIdProperty.ToString() : null;
            // A string userref such as "42" also ends as 0, because only the Number kind is read.
            // A number that is not a whole value within long range makes GetInt64 throw, which
            // leaves Status and every later field unset.
            UserRef = orderObject.TryGetProperty("userref", out var userRefProperty) && userRefProperty.ValueKind == JsonValueKind.Number ? userRefProperty.GetInt64() : 0;
            // GetString returns null for a JSON null but throws for numbers or objects, which
            // abandons every assignment below.
            Status = orderObject.TryGetProperty("status", out var statusProperty) ? statusProperty.GetString() : null;

            // Both "1688665899.5699" and 1688665899.5699 yield 1688665899.5699m, and absence
            // yields null.
            OpenTimestamp = GetDecimal(orderObject, "opentm");
            StartTimestamp = GetDecimal(orderObject, "starttm");
            ExpireTimestamp = GetDecimal(orderObject, "expiretm");

            // KrakenSpotOrderDescription has no error handling of its own. If its price parsing
            // throws, Description stays null and Volume through CancelReason are never assigned.
            Description = orderObject.TryGetProperty("descr", out var descriptionElement)
                ? new KrakenSpotOrderDescription(descriptionElement)
                : null;

            Volume = GetDecimal(orderObject, "vol");
            VolumeExecuted = GetDecimal(orderObject, "vol_exec");
            Cost = GetDecimal(orderObject, "cost");
            Fee = GetDecimal(orderObject, "fee");
            AveragePrice = GetDecimal(orderObject, "avg_price");
            StopPrice = GetDecimal(orderObject, "stopprice");
            LimitPrice = GetDecimal(orderObject, "limitprice");

            // Read with GetString, so each of these four must be a JSON string or null; any other
            // kind stops parsing here.
            Miscellaneous = orderObject.TryGetProperty("misc", out var miscElement) ? miscElement.GetString() : null;
            OrderFlags = orderObject.TryGetProperty("oflags", out var orderFlagsElement) ? orderFlagsElement.GetString() : null;

            TimeInForce = orderObject.TryGetProperty("timeinforce", out var timeInForceElement) ? timeInForceElement.GetString() : null;
            CancelReason = orderObject.TryGetProperty("cancel_reason", out var cancelReasonElement) ? cancelReasonElement.GetString() : null;
        }
        catch (Exception)
        {
            // Don't throw; the properties parsed so far are kept.
        }
    }

    /// <summary>
    /// Returns null when the property is missing, and also when it is neither a JSON number that
    /// fits in decimal nor a string that parses as an invariant-culture decimal. It never throws,
    /// so it cannot end the constructor early.
    /// </summary>
    private decimal? GetDecimal(JsonElement orderObject, string propertyName)
    {
        if (orderObject.TryGetProperty(propertyName, out var element))
        {
            try
            {
                return element.GetDecimal();
            }
            catch
            {
                // The value may be sent as a string; if that fails too, return null.
                try
                {
                    // Handles string values, e.g. "0.00050000" gives 0.00050000m. A JSON null
                    // makes decimal.Parse throw, and the empty catch then leads to null.
                    return decimal.Parse(element.GetString(), CultureInfo.InvariantCulture);
                }
                catch { }
            }
        }
        return null;
    }

    /// <summary>
    /// TryGetDecimal succeeds only for JSON numbers that fit in decimal. Anything else is parsed as
    /// an invariant-culture string, and unlike the overload above, a non-string or non-numeric
    /// value throws.
    /// </summary>
    private decimal GetDecimal(JsonElement element)
    {
        if (element.TryGetDecimal(out var dec))
        {
            return dec;
        }

        return decimal.Parse(element.GetString(), CultureInfo.InvariantCulture);
    }

    public KrakenSpotOrder() { }

    public DateTime? RestRequestTimeUTC { get; set; }

    public string OrderId { get; set; }

    public string RefId { get; set; }

    /// <summary>
    /// Not nullable, so it is 0 when "userref" is absent or null.
    /// </summary>
    public long UserRef { get; set; }

    public string Status { get; set; }

    public decimal? OpenTimestamp { get; set; }

    public decimal? StartTimestamp { get; set; }

    public decimal? ExpireTimestamp { get; set; }

    public KrakenSpotOrderDescription Description { get; set; }

    public decimal? Volume { get; set; }

    public decimal? VolumeExecuted { get; set; }

    public decimal? Cost { get; set; }

    public decimal? Fee { get; set; }

    public decimal? AveragePrice { get; set; }

    public decimal? StopPrice { get; set; }

    public decimal? LimitPrice { get; set; }

    public string Miscellaneous { get; set; }

    public string OrderFlags { get; set; }

    public string TimeInForce { get; set; }

    public string CancelReason { get; set; }

    public int RateCount { get; set; }
}

/// <summary>
/// Parses the "descr" object by copying the text fields and reading "price" and "price2" from
/// invariant-culture strings. Missing keys give null, but a present price that is not a numeric
/// string throws.
/// </summary>
public class KrakenSpotOrderDescription
{
    public KrakenSpotOrderDescription(JsonElement descriptionElement)
    {
        Pair = descriptionElement.TryGetProperty("pair", out var pairElement) ? pairElement.GetString() : null;
        Position = descriptionElement.TryGetProperty("position", out var positionElement) ? positionElement.GetString() : null;
        Type = descriptionElement.TryGetProperty("type", out var typeElement) ? typeElement.GetString() : null;
        OrderType = descriptionElement.TryGetProperty("ordertype", out var orderTypeElement) ? orderTypeElement.GetString() : null;

        Price = descriptionElement.TryGetProperty("price", out var priceElement) ? decimal.Parse(priceElement.GetString(), CultureInfo.InvariantCulture) : null;
        SecondPrice = descriptionElement.TryGetProperty("price2", out var price2Element) ? decimal.Parse(price2Element.GetString(), CultureInfo.InvariantCulture) : null;

        Leverage = descriptionElement.TryGetProperty("leverage", out var leverageElement) ? leverageElement.GetString() : null;
        Order = descriptionElement.TryGetProperty("order", out var orderElement) ? orderElement.GetString() : null;
        Close = descriptionElement.TryGetProperty("close", out var closeElement) ? closeElement.GetString() : null;
    }

    public string Pair { get; set; }
    public string Position { get; set; }
    public string Type { get; set; }
    public string OrderType { get; set; }
    public decimal? Price { get; set; }
    public decimal? SecondPrice { get; set; }
    public string Leverage { get; set; }
    public string Order { get; set; }
    public string Close { get; set; }
}
