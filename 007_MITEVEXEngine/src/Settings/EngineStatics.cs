using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;

namespace MITEVEX.Engine.Settings;
public static class EngineStatics
{
    public static bool ClientSide { get; set; } = false;
    /// <summary>
    /// Rather not host net.tcp and use named pipes for pair on the same machine.
    /// </summary>
    public static bool CanHostAPI { get; set; } = false;
    public static bool Avalonia { get; set; } = false;
    /// <summary>
    /// Codes here are lowercase, while StableCoins and LiquidBaseCurrencies are uppercase. All
    /// three compare strings case-sensitively, so lookups must match each list's case.
    /// </summary>
    public static readonly ConcurrentHashSet<string> FiatCurrencies = [
        // https://docs.coingecko.com/v3.0.1/reference/simple-supported-currencies
        "usd","eur","zar","nok","hkd","huf","idr","uah","bhd","myr","cny","czk","clp","sek","pln","pkr","inr","ils","sgd","dkk","aed","nzd","ngn","ars","bmd","mmk","vnd","twd","cad","sar","bdt","aud","thb","try","chf","xdr","vef","brl","php","jpy","mxn","krw","gbp","kwd","lkr","rub",
        ];
    public static List<string> LiquidBaseCurrencies = [
        "BTC",
        "ETH",
        "SOL",
        "BNB","XRP","PEPE","DOGE","WIF","AVAX","ORDI","ARB",
    ];
    public static readonly ConcurrentHashSet<string> StableCoins = [
        "USDT", "USDC", "USDS", "USDE", "DAI", "FDUSD", "PYUSD", "EURC",
        ];
    public static readonly HashSet<HttpStatusCode> PartiallyLoadedStatusCodes = new HashSet<HttpStatusCode>() { HttpStatusCode.ServiceUnavailable, HttpStatusCode.InternalServerError };
    /// <summary>
    /// The size of our standard receive buffer. Not to be confused with our Array Pool's Buffer size
    /// </summary>
    public static int SocketBufferSize = 4096;
    public static int NumberSocketOfReads = 4096;
    /// <summary>
    /// Adjust Liquid Quotes by prem or reference when they dont exist
    /// </summary>
    public static decimal CustomAdjustmentForUnknownPremiumOrReferencePrice = 0.95M;
}
