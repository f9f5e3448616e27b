/*
 * Sends requests to the CoinGecko pro API. Request builds the URI from the endpoint and the query
 * parameters, adds the API key from settings as one more query parameter, and sends it.
 * HandleWebException lets the base class fill in the error first, then also stores the raw error
 * text as JSON when it mentions "error". The two empty overrides replace the base hooks that build
 * exchange errors from response bodies, so no extra error is built here for either 2xx or non-2xx
 * status codes.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using System.Net.Http;
using MITEVEX.Models.EngineModels;
using System.Text.Json;
using MITEVEX.Engine.Logging;
using HttpMethod = System.Net.Http.HttpMethod;
using System.Runtime.CompilerServices;

namespace MITEVEX.Engine.Exchanges.CoinGecko
{
    public class CoinGeckoHttpRequestor : HttpRequestorBase
    {      
        /// <summary>
        /// The test and live roots are identical, so both modes call the same API root.
        /// </summary>
        public CoinGeckoHttpRequestor(Credentials.ApiKey key, SyncContext syncContext, RestLogger restLogger, ServicePackages.ExchangeServicePackage exchangeServicePackage) : base(key, syncContext, restLogger, exchangeServicePackage, true)
        {
            URL_TEST = "https://pro-api.coingecko.com/api/v3";
            URL_LIVE = "https://pro-api.coingecko.com/api/v3";
        }


        protected override async Task<HttpResponseMessage> Request(QueryParameters qp)
        {
            var formedUri = new Uri(BASE_URL + qp.EndPoint);

            foreach (var item in qp.Parameters)
            {
                // Each value goes through ToString, so non-string values such as the integer day
                // count become query text.
                formedUri = formedUri.AddParameter(item.Key, item.Value.ToString());
            }

            // The key is appended after the caller's parameters on every request.
            formedUri = formedUri.AddParameter("x_cg_pro_api_key", Settings.ComSettings.Data.CoinGeckoId);

            // The request is disposed when the method returns; only the response goes back to the
            // caller.
            using var request = new HttpRequestMessage
            {
                Method = WebRequestHelpers.ConvertToHttpMethod(qp.Method),
                RequestUri = formedUri
            };

            // ResponseHeadersRead completes once the headers arrive, so the body is read later by
            // whoever consumes the response.
            return await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
        }

        protected override void HandleWebException(Exception e, QueryParameters qp, QueryResponseBase qrb, [CallerMemberName] string callingMemberName = "")
        {
            base.HandleWebException(e, qp, qrb, callingMemberName);

            // With ?. and == true, a null error string is skipped instead of throwing.
            if(qrb.ExchangeError.ExchangeErrorResponseString?.Contains("error") == true)
            {
                qrb.ExchangeError.ExchangeErrorJson = qrb.ExchangeError.ExchangeErrorResponseString;
            }
        }

        protected override void BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp) { }


        protected override void BuildExchangeErrorIfThereIsInformationInResultGivenNon2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp) { }
    }
}
