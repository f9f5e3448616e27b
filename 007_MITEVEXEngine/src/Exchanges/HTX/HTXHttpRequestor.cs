using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Models.EngineModels;
using HttpMethod = MITEVEX.Models.EngineModels.HttpMethod;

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
            if (!qp.PerformAuthentication)
                return base.Request(qp);

            // Post parameters travel in the body, so only the signature fields go in its query.
            var signed = new StringObjectPairCollection();
            if (qp.Method != HttpMethod.Post)
                signed.AddRange(qp.Parameters);
            signed.Add("AccessKeyId", Key.Id);
            signed.Add("SignatureMethod", "HmacSHA256");
            signed.Add("SignatureVersion", "2");
            signed.Add("Timestamp", SWDateTime.UTCNow.ToString("s"));

            string queryString = string.Join("&", signed.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value?.ToString() ?? ""))
                .OrderBy(p => p, StringComparer.Ordinal));
            string payload = qp.Method.ToString().ToUpper() + "\n" + new Uri(BASE_URL).Host + "\n" + qp.EndPoint + "\n" + queryString;
            string signature;
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(Key.Secret)))
                signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(payload)));

            var request = CreateStandardRequestMessage(qp, true);
            request.RequestUri = new Uri(BASE_URL + qp.EndPoint + "?" + queryString + "&Signature=" + Uri.EscapeDataString(signature));
            AddHeadersToRequestIfPresent(request, qp);
            AddJsonToPostIfNecessary(request, qp);
            WaitForSynchronizedSendOperationsIfNecessary(qp);
            return _httpClient.SendAsync(request);
        }
    }
}
