/*
 * Parses order-book messages shaped as [channel ID, payload object, channel name, pair] into the
 * shared KrakenSpotOrderBookUpdate shape. PriceLevel reads each level from three numeric strings.
 * The snapshot form requires both "as" and "bs" arrays and throws otherwise. The update form
 * treats a missing "a" or "b" as empty and reads an optional checksum from "c". Both constructors
 * throw on malformed input rather than returning partial objects.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace MITEVEX.Engine.Exchanges.KrakenSpot;

/// <summary>
/// Only KrakenSpotBookUpdateMessage sets Checksum, so snapshots leave it 0.
/// </summary>
public abstract class KrakenSpotOrderBookUpdate
{
    public string Pair { get; set; }
    public long ChannelId { get; set; }
    public PriceLevel[] Asks { get; set; }
    public PriceLevel[] Bids { get; set; }
    public uint Checksum { get; set; }
    public string ChannelName { get; set; }
}

public class PriceLevel
{
    /// <summary>
    /// Index 0 is price, 1 is volume and 2 is timestamp, each a JSON string. For example,
    /// ["5541.30000","2.50700000","1534614248.123678"] gives Price 5541.30000m, Volume 2.50700000m
    /// and Timestamp 1534614248.123678m. Elements after index 2 are ignored, and numeric JSON
    /// values make GetString throw.
    /// </summary>
    public PriceLevel(JsonElement priceLevelTokens)
    {
        Price = decimal.Parse(priceLevelTokens[0].GetString(), CultureInfo.InvariantCulture);
        Volume = decimal.Parse(priceLevelTokens[1].GetString(), CultureInfo.InvariantCulture);
        Timestamp = decimal.Parse(priceLevelTokens[2].GetString(), CultureInfo.InvariantCulture);
    }

    public decimal Price { get; set; }
    public decimal Volume { get; set; }
    public decimal Timestamp { get; set; }
}

public class KrakenSpotBookSnapshotMessage : KrakenSpotOrderBookUpdate
{
    public KrakenSpotBookSnapshotMessage(JsonElement? tokenArray)
    {
        if (tokenArray == null)
        {
            throw new ArgumentNullException(nameof(tokenArray));
        }

        var jsonArray = tokenArray.Value;

        // Validate and extract asks
        if (jsonArray[1].TryGetProperty("as", out var askArray) && askArray.ValueKind == JsonValueKind.Array)
        {
            Asks = askArray
                .EnumerateArray()
                .Select(level => new PriceLevel(level))
                .ToArray();
        }
        else
        {
            throw new InvalidOperationException("Expected 'as' property to be an array.");
        }

        // Validate and extract bids
        if (jsonArray[1].TryGetProperty("bs", out var bidArray) && bidArray.ValueKind == JsonValueKind.Array)
        {
            Bids = bidArray
                .EnumerateArray()
                .Select(level => new PriceLevel(level))
                .ToArray();
        }
        else
        {
            throw new InvalidOperationException("Expected 'bs' property to be an array.");
        }

        // Must be a JSON number within long range, or GetInt64 throws.
        ChannelId = jsonArray[0].GetInt64();
        ChannelName = jsonArray[2].GetString();
        Pair = jsonArray[3].GetString();
    }
}


public class KrakenSpotBookUpdateMessage : KrakenSpotOrderBookUpdate
{
    public KrakenSpotBookUpdateMessage(JsonElement? tokenArray)
    {
        if (tokenArray == null)
        {
            throw new ArgumentNullException(nameof(tokenArray));
        }

        var jsonArray = tokenArray.Value;

        // Validate the overall payload is an array with the expected number of elements.
        if (jsonArray.ValueKind != JsonValueKind.Array || jsonArray.GetArrayLength() < 4)
        {
            throw new InvalidOperationException("Expected 'value' to be an array with at least 4 elements.");
        }

        // The second element should be an object (e.g., { "a": [...], "b": [...], "c": "..." })
        var updateObject = jsonArray[1];
        if (updateObject.ValueKind != JsonValueKind.Object)
        {
            throw new InvalidOperationException("Expected the second element to be an object.");
        }

        // Extract asks if present.
        if (updateObject.TryGetProperty("a", out var askArray) && askArray.ValueKind == JsonValueKind.Array)
        {
            Asks = askArray.EnumerateArray()
                .Select(level => new PriceLevel(level))
                .ToArray();
        }
        else
        {
            // An update that carries only bid changes still gets a non-null empty Asks, so callers
            // can iterate both sides without null checks.
            Asks = Array.Empty<PriceLevel>();
        }

        // Extract bids if present.
        if (updateObject.TryGetProperty("b", out var bidArray) && bidArray.ValueKind == JsonValueKind.Array)
        {
            Bids = bidArray.EnumerateArray()
                .Select(level => new PriceLevel(level))
                .ToArray();
        }
        else
        {
            Bids = Array.Empty<PriceLevel>();
        }

        // Extract channel ID, checksum (if available), channel name, and pair.
        ChannelId = jsonArray[0].GetInt64();
        // Same element as updateObject. If "c" is absent, Checksum stays 0. If present, it must be
        // a digit string that fits uint, e.g. "974942666" gives 974942666, or uint.Parse throws.
        if (jsonArray[1].TryGetProperty("c", out var checksumElement))
        {
            Checksum = uint.Parse(checksumElement.GetString());
        }

        // ToString keeps a non-string channel name as text, where GetString in the snapshot
        // constructor would throw.
        ChannelName = jsonArray[2].ToString();
        Pair = jsonArray[3].GetString();
    }
}
