/*
 * Supplies AltCoinTrader's HTTP requestor. It sets one site address as both the test and live base
 * URL and forwards the API key, sync context, REST logger and service package to
 * HttpRequestorBase.
 */
using System.Net.Http;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;

namespace MITEVEX.Engine.Exchanges.AltCoinTrader;

public class AltCoinTraderHttpRequestor : HttpRequestorBase
{
    /// <summary>
    /// The trailing true goes to a HttpRequestorBase parameter whose meaning is defined in that
    /// class.
    /// </summary>
    public AltCoinTraderHttpRequestor(ApiKey key, SyncContext syncContext, RestLogger restLogger, ExchangeServicePackage exchangeServicePackage) : base(key, syncContext, restLogger, exchangeServicePackage, true)
    {
        // Check each Exchange's Documentation to confirm witch URL are used where
        URL_TEST = @"https://www.altcointrader.co.za/";
        // Test and live use the same address, so switching environment does not change where
        // requests go.
        URL_LIVE = @"https://www.altcointrader.co.za/";
    }

    protected override Task<HttpResponseMessage> Request(QueryParameters qp)
    {
        throw new NotImplementedException();
    }

    protected override void BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp)
    {
        throw new NotImplementedException();
    }

    protected override void BuildExchangeErrorIfThereIsInformationInResultGivenNon2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp)
    {
        throw new NotImplementedException();
    }
}
