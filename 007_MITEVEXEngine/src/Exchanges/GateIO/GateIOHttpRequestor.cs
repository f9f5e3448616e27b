/*
 * Signs and sends Gate.io REST v4 requests. The constructor sets the test and live base addresses.
 * Request builds the standard message and attaches any JSON body and extra headers. For
 * authenticated queries it also adds Timestamp, KEY and SIGN headers, where SIGN is an HMAC-SHA512
 * over a newline-joined description of the request. The message is disposed only after the send
 * has completed.
 */
using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using System;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.GateIO
{
    internal class GateIOHttpRequestor : HttpRequestorBase
    {


        public GateIOHttpRequestor(ApiKey key, SyncContext syncContext, RestLogger restLogger, ExchangeServicePackage exchangeServicePackage) : base(key, syncContext, restLogger, exchangeServicePackage, true)
        {
            // Both base addresses end in /api/v4, and the signed path below repeats that prefix in
            // front of qp.EndPoint.
            URL_TEST = "https://fx-api-testnet.gateio.ws/api/v4";
            URL_LIVE = "https://api.gateio.ws/api/v4";

        }

        protected override async Task<HttpResponseMessage> Request(QueryParameters qp)
        {
            var request = CreateStandardRequestMessage(qp, false);


            try
            {

                if (qp.JsonToPost != null)
                    request.Content = new StringContent(qp.JsonToPost, Encoding.UTF8, "application/json");

                AddHeadersToRequestIfPresent(request, qp);

                if (qp.PerformAuthentication)
                {
                    // Unix seconds are computed once, because the header and the signed string
                    // must carry the same value.
                    var timestamp = new DateTimeOffset(Time.SWDateTime.Now).ToUnixTimeSeconds();

                    request.Headers.Add("Timestamp", timestamp.ToString());
                    request.Headers.Add("KEY", Key.Id);

                    var method = qp.Method.ToString().ToUpper();
                    // Parameters become key=value pairs joined with & in the dictionary's
                    // enumeration order, without URL encoding. When Parameters is null this is an
                    // empty string.
                    var queryString = qp.Parameters != null ? string.Join("&", qp.Parameters.Select(kvp => $"{kvp.Key}={kvp.Value}")) : "";
                    var payloadHash = "";

                    if (qp.JsonToPost != null)
                    {
                        using (SHA512 sha512Hash = SHA512.Create())
                        {
                            byte[] byteArray = Encoding.UTF8.GetBytes(qp.JsonToPost);
                            // BitConverter yields text such as "AB-CD"; removing the dashes and
                            // lowering the case turns it into "abcd".
                            payloadHash = BitConverter.ToString(sha512Hash.ComputeHash(byteArray)).Replace("-", "").ToLower();
                        }
                    }
                    else
                    {
                        // This fixed hex value is used as the payload hash whenever no JSON body
                        // is posted, such as for GET requests.
                        payloadHash = "cf83e1357eefb8bdf1542850d66d8007d620e4050b5715dc83f4a921d36ce9ce47d0d13c5d85f2b0ff8318d2877eec2f63b931bd47417a81a538327af927da3e"; // empty string
                    }

                    // The five parts are method, full path, query string, payload hash and
                    // timestamp, for example GET, /api/v4/spot/order_book,
                    // currency_pair=X&limit=100, the hash and the seconds value. Changing their
                    // order or the separator changes the signature.
                    string[] signatureBaseArray = [method, "/api/v4" + qp.EndPoint, queryString, payloadHash, timestamp.ToString()];
                    var signatureBase = string.Join("\n", signatureBaseArray);

                    using (var hmacsha512 = new HMACSHA512(Encoding.UTF8.GetBytes(Key.Secret)))
                    {
                        var signature = BitConverter.ToString(hmacsha512.ComputeHash(Encoding.UTF8.GetBytes(signatureBase))).Replace("-", "").ToLower();
                        request.Headers.Add("SIGN", signature);
                    }

                }

                return await _httpClient.SendAsync(request);

            }
            finally
            {
                // The finally block runs only after the awaited send returns, so the message stays
                // alive for the whole send.
                request?.Dispose();
            }
        }


        protected override void BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp)
        {
        }

        protected override void BuildExchangeErrorIfThereIsInformationInResultGivenNon2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp)
        {

        }
    }
}
