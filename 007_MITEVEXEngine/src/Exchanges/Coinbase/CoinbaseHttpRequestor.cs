using System.Net.Http;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.Coinbase
{
    /// <summary>
    /// Advanced Trade REST. An authenticated request carries a Bearer JWT of the key whose "uri" claim
    /// is the method, host and path of that request.
    /// </summary>
    public class CoinbaseHttpRequestor : HttpRequestorBase
    {
        public CoinbaseHttpRequestor(ApiKey key, SyncContext syncContext, RestLogger restLogger, bool forPrivateExchange, ExchangeServicePackage exchangeServicePackage) : base(key, syncContext, restLogger, exchangeServicePackage, true)
        {
            URL_TEST = "https://api-sandbox.coinbase.com";
            URL_LIVE = "https://api.coinbase.com";
        }

        protected override Task<HttpResponseMessage> Request(QueryParameters qp)
        {
            var request = CreateStandardRequestMessage(qp);
            AddHeadersToRequestIfPresent(request, qp);
            AddJsonToPostIfNecessary(request, qp);

            if (qp.PerformAuthentication)
            {
                string uri = qp.Method.ToString().ToUpper() + " " + request.RequestUri.Host + request.RequestUri.AbsolutePath;
                request.Headers.Add("Authorization", "Bearer " + CoinbaseJwt.Create(Key.Id, Key.Secret, uri, GetServerUtcMillisecondsEstimate()));
            }

            WaitForSynchronizedSendOperationsIfNecessary(qp);
            return _httpClient.SendAsync(request);
        }
    }
}
