/*
 * Sends REST requests to the exchange, signs the private ones, and keeps per-endpoint rate-limit
 * models on a shared sync context. A request passes through Request in this order: authentication
 * headers and the signature are added, the parameters are sorted, and the message is built and
 * then sent after any synchronized wait. Rate-limit models are registered at construction and
 * keyed by the API key's unique id for a private requestor or by an empty string for a public one.
 * The same key is used later when reporting usage or an exceeded limit. Error bodies are parsed
 * into a message and a code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.DTO.Private;


namespace MITEVEX.Engine.Exchanges.Bitget;

public class BitgetHttpRequestor : HttpRequestorBase
{
    /// <summary>
    /// The base SyncContext is cast on every access, so the requestor must be built with a
    /// BitgetSyncContext; any other type throws InvalidCastException here.
    /// </summary>
    protected BitgetSyncContext _bitgetSyncContext => (BitgetSyncContext)SyncContext;

    /// <summary>
    /// Set once at construction; it decides which rate-limit models are set up and which identity
    /// key the rate-limit reports use.
    /// </summary>
    public bool IsPrivate { get; private set; }

    public BitgetHttpRequestor(
        ApiKey key,
        SyncContext syncContext,
        RestLogger restLogger,
        bool isPrivate,
        ExchangeServicePackage exchangeServicePackage
    )
        : base(key, syncContext, restLogger, exchangeServicePackage, true)
    {
        URL_LIVE = "https://api.bitget.com";
        URL_TEST = "https://api.bitget.com";
        IsPrivate = isPrivate;
        HttpRequestorId = "bitget-requestor";

        // Each requestor registers only one family of models: a private requestor gets no IP
        // models and a public one gets no key-based models.
        if (IsPrivate)
        {
            SetupPrivateUIDRateLimitModels();
        }
        else
        {
            SetupPublicRateLimitModels();
        }
    }

    protected override async Task<HttpResponseMessage> Request(QueryParameters qp)
    {
        // Authentication runs before SortParameters. The signature sorts its own copy of the
        // parameters, so it does not depend on that later step.
        if (qp.PerformAuthentication)
        {
            AddAuthenticationHeaders(qp);
        }

        // Puts the parameters in name order, the same order GenerateSignature signs, so the query
        // that is sent matches the signed one.
        SortParameters(qp);

        HttpRequestMessage request = CreateStandardRequestMessage(qp, false);

        try
        {
            AddHeadersToRequestIfPresent(request, qp);

            if (!string.IsNullOrEmpty(qp.JsonToPost))
            {
                request.Content = new StringContent(qp.JsonToPost, Encoding.UTF8, "application/json");
            }

            WaitForSynchronizedSendOperationsIfNecessary(qp);

            // ResponseHeadersRead lets the call return as soon as the headers arrive, and the body
            // is then read from the returned response.
            return await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
        }
        finally
        {
            // The request message is disposed once SendAsync completes or throws, while the
            // returned response stays with the caller.
            request?.Dispose();
        }
    }

    private void AddAuthenticationHeaders(QueryParameters qp)
    {
        // One timestamp string feeds both the signature and the ACCESS-TIMESTAMP header, so the
        // two always agree; it comes from the estimate of server time in milliseconds, not from
        // the local clock.
        string timestamp = GetServerUtcMillisecondsEstimate().ToString();
        qp.Headers.Add("ACCESS-KEY", Key.Id);
        qp.Headers.Add("ACCESS-SIGN", GenerateSignature(qp, timestamp));
        qp.Headers.Add("ACCESS-PASSPHRASE", Key.ThirdEntry);
        qp.Headers.Add("ACCESS-TIMESTAMP", timestamp);
        qp.Headers.Add("locale", "en-US");
        qp.Headers.Add("Content-Type", "application/json");
    }

    private void SortParameters(QueryParameters qp)
    {
        List<StringObjectPair> sortedParameters = qp.Parameters.ToList();
        sortedParameters.Sort((x, y) => x.Key.CompareTo(y.Key));
        qp.Parameters.Clear();
        foreach (StringObjectPair sortedParameter in sortedParameters)
        {
            qp.Parameters.Add(sortedParameter);
        }
    }

    private string GenerateQueryString(StringObjectPairCollection parameters)
    {
        // Parameters named "body" are left out. For example, symbol=X and limit=10 produce
        // "symbol=X&limit=10" in collection order.
        return string.Join("&", parameters.Where(kvp => kvp.Key != "body").Select(kvp => $"{kvp.Key}={kvp.Value}"));
    }

    private string GenerateSignature(QueryParameters qp, string timestamp)
    {
        // Build the string to sign:
        // timestamp + method + requestPath + "?" + queryString + body
        StringBuilder sb = new();
        sb.Append(timestamp);
        sb.Append(qp.Method.ToString().ToUpper());
        sb.Append(qp.EndPoint);

        string queryString = GenerateQueryString(qp.Parameters);

        if (!string.IsNullOrEmpty(queryString))
        {
            // Sorting by name turns "symbol=X&limit=10" into "limit=10&symbol=X", so the signature
            // does not depend on the order in which parameters were added.
            string sortedQueryString = string.Join(
                "&",
                queryString
                    .Split('&')
                    .Select(part => part.Split('='))
                    .OrderBy(x => x[0]) // Sort by parameter name
                    .Select(x => x[0] + "=" + x[1])
            ); // Reconstruct the query string

            sb.Append("?");
            sb.Append(sortedQueryString);
        }

        // The body is appended after the query, so a POST without query parameters signs the
        // timestamp, method, path and JSON body in that order.
        if (!string.IsNullOrEmpty(qp.JsonToPost))
        {
            sb.Append(qp.JsonToPost);
        }

        string stringToSign = sb.ToString();
        return ComputeHMACSHA256Signature(stringToSign, Key.Secret, SignatureFormat.Base64);
    }

    protected override void ModelRateLimitsExceededStatusCode(QueryParameters qp)
    {
        // The shared topic is removed from this request's topics first, so an exceeded limit is
        // recorded only against the endpoint's own topics.
        qp.RateLimitTopicsAndWeight = qp.RateLimitTopicsAndWeight.Where(x => x.Topic != SyncContext.SharedRateLimitTopic).ToList();

        // Only endpoints found in the UID, one-per-second or IP model sets are reported to the
        // sync context.
        if (
            _bitgetSyncContext.UIDRateLimitModels.Keys.Contains(qp.EndPoint)
            || _bitgetSyncContext.Private1PerSecRateLimitModels.Keys.Contains(qp.EndPoint)
            || _bitgetSyncContext.IPRateLimitModels.Keys.Contains(qp.EndPoint)
        )
        {
            _bitgetSyncContext.RateLimitsExceeded(IsPrivate ? Key.UniqueId.ToString() : "", HttpRequestorId, qp);
        }
    }

    private void SetupPrivateUIDRateLimitModels()
    {
        // A single model for the shared topic is created first, with fixed arguments and its flag
        // set to true, unlike the per-endpoint models created below with false.
        SyncContext.CreateTokenBucketRateLimitModel(
            Key.UniqueId.ToString(),
            HttpRequestorId,
            _bitgetSyncContext.SharedRateLimitTopic,
            true,
            1,
            6000,
            10,
            SyncContext.DefaultPercentageQueueLengthToNotify
        );

        foreach (KeyValuePair<string, BitgetRateLimitModel> kvp in _bitgetSyncContext.Private1PerSecRateLimitModels)
        {
            string topic = kvp.Key;
            BitgetRateLimitModel model = kvp.Value;
            // In each loop the interval is divided by the limit; for example, a model allowing 10
            // calls per 1000 ms passes 100.
            SyncContext.CreateTokenBucketRateLimitModel(
                Key.UniqueId.ToString(),
                HttpRequestorId,
                topic,
                false,
                1,
                model.LimitPerInterval,
                model.IntervalMilliseconds / model.LimitPerInterval,
                model.PercentageQueueLengthToNotify
            );
        }

        foreach (KeyValuePair<string, BitgetRateLimitModel> kvp in _bitgetSyncContext.UIDRateLimitModels)
        {
            string topic = kvp.Key;
            BitgetRateLimitModel model = kvp.Value;
            SyncContext.CreateTokenBucketRateLimitModel(
                Key.UniqueId.ToString(),
                HttpRequestorId,
                topic,
                false,
                1,
                model.LimitPerInterval,
                model.IntervalMilliseconds / model.LimitPerInterval,
                model.PercentageQueueLengthToNotify
            );
        }

        foreach (KeyValuePair<string, BitgetRateLimitModel> kvp in _bitgetSyncContext.PrivateIgnoreRateLimitModels)
        {
            string topic = kvp.Key;
            BitgetRateLimitModel model = kvp.Value;
            SyncContext.CreateTokenBucketRateLimitModel(
                Key.UniqueId.ToString(),
                HttpRequestorId,
                topic,
                false,
                1,
                model.LimitPerInterval,
                model.IntervalMilliseconds / model.LimitPerInterval,
                model.PercentageQueueLengthToNotify
            );
        }
    }

    private void SetupPublicRateLimitModels()
    {
        foreach (KeyValuePair<string, BitgetRateLimitModel> kvp in _bitgetSyncContext.IPRateLimitModels)
        {
            string topic = kvp.Key;
            BitgetRateLimitModel model = kvp.Value;
            // The empty identity key matches the one that ModelRateLimitsExceededStatusCode and
            // ParseRateLimitsAndSetOnSyncContext use for public requestors.
            SyncContext.CreateTokenBucketRateLimitModel(
                "",
                HttpRequestorId,
                topic,
                true,
                1,
                model.LimitPerInterval,
                model.IntervalMilliseconds / model.LimitPerInterval,
                SyncContext.DefaultPercentageQueueLengthToNotify
            );
        }
    }

    /// <summary>
    /// The response headers are not read here; the usage recorded is the weight configured for each
    /// of the request's topics.
    /// </summary>
    protected override async Task ParseRateLimitsAndSetOnSyncContext(Dictionary<string, string> headers, QueryParameters parms)
    {
        List<RateLimitUsed> rateLimitsUsed = new();
        if (parms.RateLimitTopicsAndWeight.Count > 0)
        {
            foreach (RateLimitTopicAndWeight rateLimitTopicAndWeight in parms.RateLimitTopicsAndWeight)
            {
                RateLimitUsed rateLimitUsed = new(
                    IsPrivate ? Key.UniqueId.ToString() : "",
                    HttpRequestorId,
                    rateLimitTopicAndWeight.Topic,
                    rateLimitTopicAndWeight.Weight
                );
                rateLimitsUsed.Add(rateLimitUsed);
            }
        }

        // UpdateRateLimits is called only when at least one topic was recorded, so a request
        // without topics does no sync-context work.
        if (rateLimitsUsed.Count > 0)
        {
            await SyncContext.UpdateRateLimits(rateLimitsUsed);
        }
    }

    protected override void BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode<T>(
        QueryResponseBase<T> qrb,
        QueryParameters qp
    )
    {
        if (!string.IsNullOrEmpty(qrb.ResultJson))
        {
            // This is a plain substring test: any occurrence of "success" anywhere in the body
            // counts as no error, and only bodies without it are parsed for one.
            if (!qrb.ResultJson.Contains("success"))
            {
                BuildExchangeErrorIfThereIsInformationInResult(qrb, qp);
            }
        }
    }

    protected override void BuildExchangeErrorIfThereIsInformationInResultGivenNon2xxStatusCode<T>(
        QueryResponseBase<T> qrb,
        QueryParameters qp
    )
    {
        // Non-2xx responses are always parsed, with no check of the body first.
        BuildExchangeErrorIfThereIsInformationInResult(qrb, qp);
    }

    private void BuildExchangeErrorIfThereIsInformationInResult<T>(QueryResponseBase<T> qrb, QueryParameters qp)
    {
        // The raw response string is kept as the error JSON even when the parsing below fails.
        qrb.ExchangeError.ExchangeErrorJson = qrb.ExchangeError.ExchangeErrorResponseString;
        if (!string.IsNullOrEmpty(qrb.ExchangeError.ExchangeErrorJson))
        {
            // A parse exception is caught and ignored, which leaves the raw JSON set but no
            // message or code.
            try
            {
                Bitget_Query_Response_Base<string> apiErrorResponse = DeserializeObject<Bitget_Query_Response_Base<string>>(
                    qrb.ExchangeError.ExchangeErrorJson,
                    qp,
                    nameof(BuildExchangeErrorIfThereIsInformationInResult)
                );

                if (apiErrorResponse != null)
                {
                    // The parsed msg and Code are passed along with the exchange name and the
                    // package's error helper.
                    qrb.ExchangeError.SetExchangeErrorMessageAndCode(
                        WebService.Models.ExchangeName.Bitget,
                        apiErrorResponse.msg,
                        apiErrorResponse.Code,
                        _exchangeServicePackage.ExchangeErrorHelper
                    );
                }
            }
            catch (Exception) { }
        }
    }
}
