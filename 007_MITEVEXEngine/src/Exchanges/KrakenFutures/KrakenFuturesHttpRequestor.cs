/*
 * Futures HTTP requestor that forwards the API key, sync context, REST logger and service package
 * to HttpRequestorBase, always passing true as its final argument.
 */
using System.Net.Http.Headers;
using System.Security.Cryptography;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.ServicePackages;

namespace MITEVEX.Engine.Exchanges.KrakenFutures;

public class KrakenFuturesHttpRequestor : HttpRequestorBase
{
    public KrakenFuturesHttpRequestor(ApiKey key, SyncContext syncContext,
        Logging.RestLogger restLogger, ExchangeServicePackage exchangeServicePackage) : base(key,
        syncContext, restLogger, exchangeServicePackage, true)
    {
    }
}
