/*
 * Sends HyperLiquid REST requests as JSON bodies and turns the exchange's error replies into
 * exchange errors. The constructor sets the live and test base addresses and registers a
 * token-bucket rate limit under this requestor's id and the shared topic. Request builds each
 * message, fills its body from the parameters when no JSON was supplied, waits on synchronised
 * sends and returns the response. Two hooks inspect replies: one treats a successful status whose
 * body starts with an error status as a failure, and the other parses non-2xx bodies and reports
 * 429 replies back to the rate-limit model.
 */
using System.Net.Http;
using System.Net;
using System.Text;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.DTO.Private;
using MITEVEX.WebService.Models;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace MITEVEX.Engine.Exchanges.HyperLiquid;

public class HyperLiquidHttpRequestor : HttpRequestorBase
{
    public static string HyperLiquidLiveUrl = "https://api.hyperliquid.xyz";
    public static string HyperLiquidTestUrl = "https://api.hyperliquid-testnet.xyz";
    
    public HyperLiquidHttpRequestor(ApiKey key,
        SyncContext syncContext,
        RestLogger restLogger,
        ExchangeServicePackage exchangeServicePackage)
        : base(key,
            syncContext,
            restLogger,
            exchangeServicePackage,
            true)
    {
        URL_LIVE = HyperLiquidLiveUrl;
        URL_TEST = HyperLiquidTestUrl;
        // The limit is registered once per requestor and keyed by HttpRequestorId, which is the
        // same id passed to RateLimitsExceeded when a 429 arrives.
        SyncContext.CreateTokenBucketRateLimitModel("",
            HttpRequestorId,
            SyncContext.SharedRateLimitTopic,
            true,
            20,
            1200,
            1000,
            SyncContext
                .DefaultPercentageQueueLengthToNotify);
    }

    protected override async Task<HttpResponseMessage> Request(QueryParameters qp)
    {
        var request = CreateStandardRequestMessage(qp);
        
        try
        {
            AddHeadersToRequestIfPresent(request, qp);
            
            // When no JSON was supplied, the query parameters become a JSON object. ToDictionary
            // throws on a duplicate key, so each parameter name must be unique.
            if (string.IsNullOrEmpty(qp.JsonToPost))
            {
                qp.JsonToPost = SWSerializer.Serialize(qp.Parameters.ToDictionary(p => p.Key, p => p.Value));
            }
            // This is checked again because serialising could still leave the string empty; only a
            // non-empty string gets a body.
            if(!string.IsNullOrEmpty(qp.JsonToPost))
            {
                request.Content = new StringContent(qp.JsonToPost, Encoding.UTF8, "application/json");
            }
            
            // Blocks until synchronised send operations let this request go; it runs after the
            // message is complete, so only the send itself is delayed.
            WaitForSynchronizedSendOperationsIfNecessary(qp);
            
            // ResponseHeadersRead returns as soon as the headers arrive and leaves the body to be
            // read by the caller.
            return await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
        }
        finally
        {
            // The request message is disposed whether sending succeeds or throws; the returned
            // response is a separate object left to the caller.
            request?.Dispose();
        }
    }

    protected override void BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode<T>(QueryResponseBase<T> qrb,
        QueryParameters qp)
    {
        // The match is on the exact prefix with no whitespace, so a body with a space after the
        // colon, or any other reply, is left as a success.
        if (qrb.ResultJson == null || !qrb.ResultJson.StartsWith("{\"status\":\"err\""))
        {
            return;
        }
        
        try
        {
            // The error is populated before parsing, so if deserialisation throws and the catch
            // swallows it, the error still carries the query details but no message.
            PopulateExchangeErrorFromQueryParameters(qp, qrb, nameof(BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode));
            var errorResponse = DeserializeObject<HyperLiquidErrorResponse>(qrb.ResultJson, qp, nameof(BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode));
            if (errorResponse.Status == "err")
            {
                qrb.ExchangeError.ExchangeErrorJson = qrb.ResultJson;
                qrb.ExchangeError.ExchangeErrorMessage = errorResponse.ErrorMessage;
            }
        }
        catch
        {
            // ignore
        }
    }

    protected override void BuildExchangeErrorIfThereIsInformationInResultGivenNon2xxStatusCode<T>(QueryResponseBase<T> qrb,
        QueryParameters qp)
    {
        // This runs only when there is a body to parse or the status is 429; any other non-2xx
        // reply with an empty body is left unchanged.
        if (!string.IsNullOrEmpty(qrb.ExchangeError.ExchangeErrorResponseString) || qrb.ExchangeError.HttpStatusCode == HttpStatusCode.TooManyRequests)
        {
            // A 429 reply takes the rate-limit branch below whatever its body holds.
            qrb.ExchangeError.ExchangeErrorJson = qrb.ExchangeError.ExchangeErrorResponseString;
            
            try
            {
                // A null body or the literal text null is skipped, since there is nothing to
                // deserialise. The parsed Response becomes the message, with an empty code.
                if (qrb.ExchangeError.HttpStatusCode != HttpStatusCode.TooManyRequests && qrb.ExchangeError?.ExchangeErrorJson != null && qrb.ExchangeError.ExchangeErrorJson != "null")
                {
                    var errorResponse = SWSerializer.Deserialize<HyperLiquidHTTPError>(qrb.ExchangeError.ExchangeErrorJson);
                    qrb.ExchangeError.ExchangeErrorMessage = errorResponse.Response;
                    qrb.ExchangeError.SetExchangeErrorMessageAndCode(ExchangeName.Hyperliquid,
                        errorResponse.Response,
                        "",
                        _exchangeServicePackage.ExchangeErrorHelper);
                }
                else if (qrb.ExchangeError.HttpStatusCode == HttpStatusCode.TooManyRequests)
                {
                    qrb.ExchangeError.SetExchangeErrorMessageAndCode(ExchangeName.Hyperliquid,
                        "Too many requests", 
                        ((int)HttpStatusCode.TooManyRequests).ToString(), 
                        _exchangeServicePackage.ExchangeErrorHelper);
                    
                    // Authenticated queries are reported under the key's user id, and public ones
                    // under an empty id.
                    var userId = qp.PerformAuthentication ? Key.UserID.ToString() : "";
                    
                    SyncContext.RateLimitsExceeded(userId, HttpRequestorId, qp);
                }
            }
            catch (Exception _)
            {
                // ignore
            }
        }
    }
}
