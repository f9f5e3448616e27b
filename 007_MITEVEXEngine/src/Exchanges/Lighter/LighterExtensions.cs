/*
 * Helpers for market symbols and websocket channels. A market is spot when its symbol ends in
 * "/USDC", and its base and quote come from splitting the symbol on "/". Any other symbol is a
 * perp whose base is the whole symbol and whose quote is the fixed perp quote currency. Channel
 * parameters are read by position from the split channel, giving an empty string when a position
 * is missing.
 */
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Lighter;

internal static class LighterExtensions
{
    /// <summary>
    /// A source read back from a client order id is valid when it is one of the named sources.
    /// </summary>
    internal static bool IsValidOrderCreationSource(this OrderCreationSource orderCreationSource)
    {
        // None is excluded explicitly, and IsDefined rejects integers cast to the enum that match
        // no member.
        return orderCreationSource != OrderCreationSource.None && Enum.IsDefined(typeof(OrderCreationSource), orderCreationSource);
    }

    internal static bool IsSpotMarket(this LighterMarket lighterMarket)
    {
        return lighterMarket.Symbol.EndsWith("/USDC");
    }
    
    internal static LighterBaseQuote? GetBaseAndQuoteCurrencies(this LighterMarket lighterMarket)
    {
        if (IsSpotMarket(lighterMarket))
        {
            var splitSymbols = lighterMarket.Symbol.Split("/");
            // Example: "ETH/USDC" gives base "ETH" and quote "USDC"; extra segments after a second
            // slash are dropped.
            if (splitSymbols.Length < 2 || splitSymbols[0] is null || splitSymbols[1] is null) return null;
            //spot market split gives base currency split[0], quote currency split[1]
            return new LighterBaseQuote{BaseCurrency = splitSymbols[0], QuoteCurrency = splitSymbols[1]};
        }
        
        // Example: "BTC" gives base "BTC" with LighterBob.LighterPerpQuoteCurrency as quote.
        return new LighterBaseQuote { BaseCurrency = lighterMarket.Symbol, QuoteCurrency = LighterBob.LighterPerpQuoteCurrency };
    }

    internal static string TryGetParameterAtIndex(this LighterWebSocketMessageBase webSocketMessage, int index)
    {
        if (webSocketMessage.SplitChannel != null && webSocketMessage.SplitChannel.Length > index) return webSocketMessage.SplitChannel[index];
        return string.Empty;
    }
    
    internal static (string MarketId, string Resolution) TryGetCandleParameters(this LighterWebSocketMessageBase lWSMB)
    {
        // The market id is the second channel segment and the resolution the third; either is
        // empty if the channel is too short.
        var theMarketId = lWSMB.TryGetParameterAtIndex(1);
        var resolution = lWSMB.TryGetParameterAtIndex(2);
        return (theMarketId, resolution);
    }

}
