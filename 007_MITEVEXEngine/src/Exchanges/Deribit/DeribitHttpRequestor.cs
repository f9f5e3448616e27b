/*
 * Sends HTTP requests to the Deribit v2 REST API and turns non-2xx error bodies into exchange
 * errors. Request builds a standard message, adds a bearer token when the query asks for
 * authentication, adds any extra headers and returns once response headers arrive. Error handling
 * parses the body as a Deribit response and merges the error message with any error data. It hands
 * the result to the shared error helper, and code 10028 is also reported to SyncContext as a
 * rate-limit hit.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Authentication;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.DTO.Private;
using static MITEVEX.Core.Utilities.Extensions;
using MITEVEX.Engine.Models.Private;
using System.Net.WebSockets;
using MITEVEX.WebService.Models;
using static MITEVEX.Engine.Models.Private.SWPocoExtensions;

namespace MITEVEX.Engine.Exchanges.Deribit;





public class DeribitHttpRequestor : HttpRequestorBase 
{
    
    /// <summary>
    /// Must hold a token before any query with PerformAuthentication is sent, since Request reads
    /// Access_Token from it.
    /// </summary>
    public Deribit_AuthenticationPackage RestAuthenticationPackage { get; set; }

    public DeribitHttpRequestor(ApiKey key, SyncContext syncContext, RestLogger restLogger, ExchangeServicePackage exchangeServicePackage) : base(key, syncContext, restLogger, exchangeServicePackage, true)
    {
        // The base class chooses between the test and live root URLs.
        URL_TEST = "https://test.deribit.com/api/v2";
        URL_LIVE = "https://www.deribit.com/api/v2";
    }

    protected override async Task<HttpResponseMessage> Request(QueryParameters qp)
    {
        using HttpRequestMessage request = CreateStandardRequestMessage(qp, false);
        if (qp.PerformAuthentication)
        {

            request.Headers.Add("Authorization", "Bearer " + RestAuthenticationPackage.Access_Token);
        }
        // Extra headers are added after Authorization, so the bearer token is already on the
        // request at this point.
        AddHeadersToRequestIfPresent(request, qp);

        // ResponseHeadersRead returns as soon as headers arrive, leaving the body to be read later
        // by the caller.
        return await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
    }
    /// <summary>
    /// A 2xx response is never inspected for an embedded Deribit error here.
    /// </summary>
    protected override void BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp)
    {
        // nothing to do here
    }
    protected override void BuildExchangeErrorIfThereIsInformationInResultGivenNon2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp)
    {
        // Any failure while parsing or mapping is swallowed. qrb then keeps whatever was set
        // before it, for example ExchangeErrorJson without a message or code.
        try
        {
            qrb.ExchangeError.ExchangeErrorJson = qrb.ExchangeError.ExchangeErrorResponseString;

            if (!string.IsNullOrEmpty(qrb.ExchangeError.ExchangeErrorJson))
            {
                var errorResult = DeserializeObject<Deribit_QueryResponse<T>>(qrb.ExchangeError.ExchangeErrorJson, qp, nameof(BuildExchangeErrorIfThereIsInformationInResultGivenNon2xxStatusCode));

                string message = errorResult.Error.Message;

                // For example, message "bad" with Data present becomes "bad " followed by
                // Data.ToString().
                if (errorResult.Error.Data != null)
                {
                    message += " " + errorResult.Error.Data.ToString();
                }

                qrb.ExchangeError.SetExchangeErrorMessageAndCode(ExchangeName.Deribit, message, errorResult.Error.Code, _exchangeServicePackage.ExchangeErrorHelper);

                // The comparison runs after SetExchangeErrorMessageAndCode, which sets the code it
                // reads.
                if (qrb.ExchangeError.ExchangeErrorCode == "10028")
                {
                    SyncContext.RateLimitsExceeded(Key.UniqueId, HttpRequestorId, qp);
                }
            }
        }
        catch (Exception)
        {
            // empty catch intentional
        }
    }
}
