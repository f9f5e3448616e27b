/*
 * Sends Bybit REST requests and feeds the responses back into shared rate-limit state. Request
 * rejects unsupported methods and builds the message. For authenticated calls it signs either the
 * JSON body (POST) or the query string (GET) into HMAC-SHA256 headers, then waits on the sync
 * context and sends. Init decides the rate-limit setup: private requestors register per-user token
 * buckets for order-placement and static endpoints, while public ones share one 600-per-5-seconds
 * topic. After each authenticated response, header values refine those limits and report remaining
 * capacity, and a nonzero body retCode turns a 2xx reply into an exchange error.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System.Net.Http;
using System.Text;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Time;
using HttpMethod = MITEVEX.Models.EngineModels.HttpMethod;

namespace MITEVEX.Engine.Exchanges.Bybit;

public class BybitHttpRequestor : HttpRequestorBase
{
    /// <summary>
    /// The cast runs on every access, so a SyncContext that is not a BybitSyncContext throws
    /// InvalidCastException here.
    /// </summary>
    protected BybitSyncContext _bybitSync => (BybitSyncContext)SyncContext;
    /// <summary>
    /// Sent as recv_window in the signed header and, for POST, inside the body, and it is part of
    /// the signature string.
    /// </summary>
    protected int _recvWindow = 20000;
    private bool _isPrivate;

    public BybitHttpRequestor(ApiKey key, SyncContext syncContext, RestLogger restLogger, bool isPrivate, ExchangeServicePackage exchangeServicePackage) :
        base(key, syncContext, restLogger, exchangeServicePackage, true)
    {
        URL_TEST = "https://api-testnet.bybit.com";
        URL_LIVE = "https://api.bybit.com";
        // Disables the Expect: 100-continue handshake, so POST bodies go out with the headers
        // instead of waiting for an interim reply.
        _httpClient.DefaultRequestHeaders.ExpectContinue = false;
        _isPrivate = isPrivate;
    }

    public override async Task Init(bool writeFinalLogMessage = false)
    {
        await base.Init(false);
        if (_isPrivate)
        {
            // Records the key's UniqueId against its user id in the sync context; TryAdd leaves
            // any existing entry for the same key as it is.
            _bybitSync.BybitApiKeyToUserIdMapping.TryAdd(Key.UniqueId, Key.UserID.ToString());
            await SetupInitialRateLimitTopics();
        }
        else
        {
            // Public requestors register under an empty user id, and all of them use the same
            // SharedRateLimitTopic.
            SetupSharedRateLimitTopic();
        }
    }

    protected override async Task<HttpResponseMessage> Request(QueryParameters qp)
    {
        if (qp.PerformAuthentication)
        {
            if (Key.Id == "" || Key.Secret == "")
            {
                throw new Exception("API key required for private calls");
            }
        }

        if (qp.Method != HttpMethod.POST && qp.Method != HttpMethod.GET)
        {
            throw new NotImplementedException($"Unknown HttpMethod in {GetType().Name}");
        }

        // Parameters are sorted before the message is built, so the GET query string signed
        // further down is taken from the URI in that order.
        SortParameters(qp);
        using HttpRequestMessage request = CreateStandardRequestMessage(qp, false);
        if (qp.Method == HttpMethod.POST)
        {
            var payload = CreatePostRequestPayload(qp);
            var payloadJson = SWSerializer.Serialize(payload);

            request.Content = new StringContent(payloadJson, encoding: Encoding.UTF8, "application/json");

            if (qp.PerformAuthentication)
            {
                // Signs the exact JSON string placed in the body, using the timestamp and
                // recv_window written into that payload, so body and headers agree.
                AddAuthenticationHeaders(request, payloadJson, payload["timestamp"], payload["recv_window"]);
            }
        }
        else if (qp.Method == HttpMethod.GET && qp.PerformAuthentication) // GET statements
        {
            // For GET the signed content is the URI query without its leading '?', and the
            // timestamp is a fresh server-time estimate.
            var queryString = request.RequestUri.Query.TrimStart('?');
            var timestamp = GetServerUtcMillisecondsEstimate().ToString();
            AddAuthenticationHeaders(request, queryString, timestamp, _recvWindow.ToString());
        }

        AddHeadersToRequestIfPresent(request, qp);
        // Sending is held here when the query needs synchronised send operations, and the request
        // goes out only after that wait.
        WaitForSynchronizedSendOperationsIfNecessary(qp);
        // ResponseHeadersRead completes once headers arrive and leaves the body to be read from
        // the returned response.
        return await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
    }

    private void AddAuthenticationHeaders(HttpRequestMessage request, string messageContent, string timestamp, string recvWindow)
    {
        // The pre-sign string joins timestamp, key id, recv window and content with no separators:
        // timestamp T, key K, window 20000 and query a=1 give "TK20000a=1". It is signed with the
        // secret as lowercase hex, and the same inputs are sent as headers.
        var builder = new StringBuilder();
        builder.Append(timestamp);
        builder.Append(Key.Id);
        builder.Append(recvWindow);
        builder.Append(messageContent);
        var preMessage = builder.ToString();
        var signature = ComputeHMACSHA256Signature(preMessage, Key.Secret, SignatureFormat.HexLowercase);
        request.Headers.Add("X-BAPI-API-KEY", Key.Id);
        request.Headers.Add("X-BAPI-RECV-WINDOW", recvWindow);
        request.Headers.Add("X-BAPI-SIGN", signature);
        request.Headers.Add("X-BAPI-TIMESTAMP", timestamp);
    }

    protected Dictionary<string, string> CreatePostRequestPayload(QueryParameters qp)
    {
        // Builds the POST body from the query parameters plus api_key, recv_window and timestamp,
        // so these three are also inside the signed JSON.
        var payload = qp.Parameters.ToStringStringDictionary();
        var timestamp = GetServerUtcMillisecondsEstimate().ToString();
        payload.Add("api_key", Key.Id);
        payload.Add("recv_window", _recvWindow.ToString());
        payload.Add("timestamp", timestamp);

        // Entries are re-inserted in key order before serialization, so the body lists parameters
        // sorted by name.
        return payload.OrderBy(x => x.Key).ToDictionary(y => y.Key, z => z.Value);
    }

    protected override void ModelRateLimitsExceededStatusCode(QueryParameters qp)
    {
        // A rate-limit status code marks the whole IP as banned until 30 minutes from now,
        // whatever the endpoint.
        SyncContext.IPBanned(SWDateTime.UTCNow.AddMinutes(30));
    }

    private void SetupSharedRateLimitTopic()
    {
        // End-of-period token bucket allowing 600 requests per 5-second period, registered under
        // an empty user id.
        _bybitSync.CreateEndOfPeriodTokenBucketRateLimitModel("", HttpRequestorId, _bybitSync.SharedRateLimitTopic, isPublic: false, limit: 600, timeSpan: new TimeSpan(0, 0, 5), percQueueLengthToNotify: _bybitSync.DefaultPercentageQueueLengthToNotify);
    }

    private async Task SetupInitialRateLimitTopics()
    {
        foreach (var orderPlacementEndpoint in _bybitSync.OrderPlacementEndpoints)
        {
            // Endpoints containing "spot" get limit 20 and others get 10. The refill interval is
            // 1200 / limit, one token each time, so 20 gives 60 and 10 gives 120.
            var limit = orderPlacementEndpoint.Contains("spot") ? 20 : 10;
            SyncContext.CreateTokenBucketRateLimitModel(Key.UserID.ToString(), HttpRequestorId, orderPlacementEndpoint, false, 1, limit, 1200 / limit, _bybitSync.DefaultPercentageQueueLengthToNotify);
            var tbPrivateTopic = new TokenBucketPrivateTopic
            {
                Topic = orderPlacementEndpoint,
                HttpRequestorId = HttpRequestorId,
                Limit = limit,
                TimeIntervalInMilliseconds = 1200 / limit,
                TokensPerInterval = 1
            };
            // The same values used for the local model are also registered with the sync context,
            // once per order-placement endpoint.
            await SyncContext.RegisterPrivateTokenBucketRateLimitTopic(tbPrivateTopic);
        }

        foreach (var staticEndpoint in _bybitSync.StaticEndpoints)
        {
            var topic = staticEndpoint.Key;
            var limit = staticEndpoint.Value;
            // Static endpoints carry their own limits in the map. The interval uses integer
            // division, so limit 7 gives 1200 / 7 = 171.
            SyncContext.CreateTokenBucketRateLimitModel(Key.UserID.ToString(), HttpRequestorId, topic, false, 1, limit, 1200 / limit, _bybitSync.DefaultPercentageQueueLengthToNotify);
            var tbPrivateTopic = new TokenBucketPrivateTopic
            {
                Topic = topic,
                HttpRequestorId = HttpRequestorId,
                Limit = limit,
                TimeIntervalInMilliseconds = 1200 / limit,
                TokensPerInterval = 1
            };
            await SyncContext.RegisterPrivateTokenBucketRateLimitTopic(tbPrivateTopic);
        }
    }
    
    protected override async Task ParseRateLimitsAndSetOnSyncContext(Dictionary<string, string> headers, Dictionary<string, string> paramDict, QueryParameters queryParams)
    {
        // Only authenticated responses are used; public calls leave rate-limit state untouched.
        if (!queryParams.PerformAuthentication)
        {
            return;
        }
        var topic = queryParams.EndPoint;
        var rateLimitLimits = new List<RateLimitLimit>();
        if (headers.TryGetValue("X-Bapi-Limit", out var rateLimitLimitString))
        {
            if (paramDict.TryGetValue("category", out var category))
            {
                // The topic gets a "|category" suffix only when the limit header is present, so
                // endpoint E with category=c becomes "E|c". Without that header, the status below
                // is reported under the bare endpoint.
                topic += "|" + category;
            }

            var successfullyParsedXBapiLimit = int.TryParse(rateLimitLimitString, out var parsedXBapiLimit);
            if (successfullyParsedXBapiLimit)
            {
                var rateLimitLimit = new RateLimitLimit(Key.UserID.ToString(), HttpRequestorId, topic, parsedXBapiLimit);
                rateLimitLimits.Add(rateLimitLimit);

                // Endpoints in NotifyAt100Endpoints pass 1 as the notify percentage in place of
                // the default.
                var percentageQueueLengthToNotify = _bybitSync.NotifyAt100Endpoints.Contains(queryParams.EndPoint)
                    ? 1
                    : _bybitSync.DefaultPercentageQueueLengthToNotify;
                // One-minute endpoints get an end-of-period bucket of the header limit per minute.
                // All others get a token bucket refilling one token every 1200 / limit, so limit
                // 10 gives 120.
                if (_bybitSync.OneMinuteEndpoints.Contains(queryParams.EndPoint))
                {
                    var timeSpan = new TimeSpan(0, 1, 0);
                    SyncContext.CreateEndOfPeriodTokenBucketRateLimitModel(Key.UserID.ToString(), HttpRequestorId, topic, false, parsedXBapiLimit, timeSpan, percentageQueueLengthToNotify);
                    var topicModel = new EndOfPeriodTokenBucketPrivateTopic
                    {
                        Topic = topic,
                        HttpRequestorId = HttpRequestorId,
                        Limit = parsedXBapiLimit,
                        TimeSpan = timeSpan
                    };
                    await SyncContext.RegisterPrivateEndOfPeriodTokenBucketRateLimitTopic(topicModel);
                }
                else
                {
                    SyncContext.CreateTokenBucketRateLimitModel(Key.UserID.ToString(), HttpRequestorId, topic, false, 1, parsedXBapiLimit, 1200 / parsedXBapiLimit, percentageQueueLengthToNotify);
                    var topicModel = new TokenBucketPrivateTopic
                    {
                        Topic = topic,
                        HttpRequestorId = HttpRequestorId,
                        Limit = parsedXBapiLimit,
                        TimeIntervalInMilliseconds = 1200 / parsedXBapiLimit,
                        TokensPerInterval = 1
                    };
                    await SyncContext.RegisterPrivateTokenBucketRateLimitTopic(topicModel);
                }
            }
        }

        // Limits whose topic matches a StaticEndpoints key, category suffix included, are dropped
        // before the update.
        if (rateLimitLimits.Count > 0)
        {
            // These will be set at Module level, or during init.
            var updates = rateLimitLimits.Where(l => !_bybitSync.StaticEndpoints.ContainsKey(l.Topic)).ToList();
            await SyncContext.UpdateRateLimits(updates);
        }

        var rateLimitAvailables = new List<RateLimitAvailable>();
        // X-Bapi-Limit-Status is reported as remaining capacity for the same topic; a missing or
        // non-numeric value is skipped.
        if (headers.TryGetValue("X-Bapi-Limit-Status", out var xBapiLimitStatus) && int.TryParse(xBapiLimitStatus, out var parsedXBapiLimitStatus))
        {
            var rateLimitAvailable = new RateLimitAvailable(Key.UserID.ToString(), HttpRequestorId, topic, parsedXBapiLimitStatus);
            rateLimitAvailables.Add(rateLimitAvailable);
        }

        if (rateLimitAvailables.Count > 0)
        {
            await SyncContext.UpdateRateLimits(rateLimitAvailables);
        }
    }
    
    protected override void BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode<T>(QueryResponseBase<T> qr, QueryParameters qp)
    {
        // A 2xx reply can still carry a nonzero retCode, so the body is parsed to catch it; a null
        // or zero retCode counts as success.
        var parsedJson = DeserializeObject<Bybit_RestResponseJson<object>>(qr.ResultJson, qp, nameof(BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode));
        if (parsedJson.RetCode is not null && parsedJson.RetCode != 0)
        {
            PopulateExchangeErrorFromQueryParameters(qp, qr, nameof(BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode));
            qr.ExchangeError.ExchangeErrorJson = qr.ResultJson;
            qr.ExchangeError.SetExchangeErrorMessageAndCode(ExchangeName.Bybit, parsedJson.RetMsg, parsedJson.RetCode.Value.ToString(), _exchangeServicePackage.ExchangeErrorHelper);
            // A case-insensitive match on this error text flags this user's requestor as over its
            // rate limit for the query.
            if (qr.ExchangeError.ExchangeErrorMessage.ToLower().Contains("too many visits"))
            {
                SyncContext.RateLimitsExceeded(Key.UserID.ToString(), HttpRequestorId, qp);
            }
        }
    }
    
    protected override void BuildExchangeErrorIfThereIsInformationInResultGivenNon2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp)
    {
        // Non-2xx replies keep the raw response string as the error JSON, with no retCode parsing.
        qrb.ExchangeError.ExchangeErrorJson = qrb.ExchangeError.ExchangeErrorResponseString;
    }
}
