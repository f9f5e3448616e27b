using System.Security.Cryptography;
using System.Text;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.HTX
{
    /// <summary>
    /// Spot REST. An authenticated request carries AccessKeyId, SignatureMethod, SignatureVersion and
    /// Timestamp in its query, signed (HMAC-SHA256, Base64) over method, host, path and the sorted,
    /// escaped query, each on its own line.
    /// </summary>
    public class HTXHttpRequestor : HttpRequestorBase
    {
        public HTXHttpRequestor(ApiKey key, SyncContext syncContext, RestLogger restLogger, ExchangeServicePackage exchangeServicePackage) : base(key, syncContext, restLogger, exchangeServicePackage, true)
        {
            URL_TEST = "https://api.huobi.pro";
            URL_LIVE = "https://api.huobi.pro";
        }

        protected override Task<HttpResponseMessage> Request(QueryParameters qp)
        {
            if (qp.PerformAuthentication)
            {
                // Post parameters travel in the body, so only the signature fields go in the query.
                var signed = qp.Method == HttpMethod.Post ? new StringObjectPairCollection() : qp.Parameters;
                signed.AddOrOverride("AccessKeyId", Key.Id);
                signed.AddOrOverride("SignatureMethod", "HmacSHA256");
                signed.AddOrOverride("SignatureVersion", "2");
                signed.AddOrOverride("Timestamp", SWDateTime.UTCNow.ToString("s"));

                string queryString = string.Join("&", signed.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value?.ToString() ?? ""))
                    .OrderBy(p => p, StringComparer.Ordinal));
                string host = new Uri(BASE_URL).Host;
                string payload = qp.Method.ToString().ToUpper() + "\n" + host + "\n" + qp.EndPoint + "\n" + queryString;
                using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(Key.Secret)))
                    signed.AddOrOverride("Signature", Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(payload))));

                var request = CreateStandardRequestMessage(qp, true);
                if (qp.Method == HttpMethod.Post)
                    request.RequestUri = new Uri(CreateURL(BASE_URL, qp.EndPoint, signed));
                AddHeadersToRequestIfPresent(request, qp);
                AddJsonToPostIfNecessary(request, qp);
                WaitForSynchronizedSendOperationsIfNecessary(qp);
                return _httpClient.SendAsync(request);
            }
            return base.Request(qp);
        }
    }
}
