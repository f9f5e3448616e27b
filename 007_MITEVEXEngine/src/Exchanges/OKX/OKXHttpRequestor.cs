/*
 * Sends OKX REST requests, signing private ones and tying them to token-bucket rate limits held in
 * the shared OKX sync context. A public requestor creates one shared public bucket. A private one
 * starts a background task that waits for the key's user ID, then records the key-to-user mapping
 * and builds per-user buckets. For authenticated calls, Request first creates a per-instrument
 * bucket where the endpoint's rule needs one, then signs the call and sends it. Error handling
 * parses OKX error bodies and reports rate-limit hits to the sync context under the same bucket
 * key used when the buckets were created.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace MITEVEX.Engine.Exchanges.OKX
{
    public class OKXHttpRequestor : HttpRequestorBase
    {
        /// <summary>
        /// The cast throws if the base SyncContext is not an OKXSyncContext.
        /// </summary>
        protected OKXSyncContext _okxSyncContext => (OKXSyncContext)SyncContext;

        public bool IsPrivate { get; private set; }

        public OKXHttpRequestor(ApiKey key, SyncContext syncContext, RestLogger restLogger, bool isPrivate, ExchangeServicePackage exchangeServicePackage) : base(key, syncContext, restLogger, exchangeServicePackage)
        {
            // Test and live use the same host; demo trading is told apart by the header added in
            // Request.
            URL_TEST = "https://www.okx.com";
            URL_LIVE = "https://www.okx.com";
            this.IsPrivate = isPrivate;

            if (this.IsPrivate) this.SetupPrivateNonTradingRateLimitModelsAndUserIdMapping();
            else SetupPublicRateLimitModel();
        }

        protected override async Task<HttpResponseMessage> Request(QueryParameters qp)
        {
            using HttpRequestMessage request = CreateStandardRequestMessage(qp, false);

            if (Key.Site == WebService.Models.ExchangeSite.Test)
            {
                // Marks the call as simulated trading for keys on the test site.
                request.Headers.Add("x-simulated-trading", "1");
            }

            if (qp.PerformAuthentication)
            {
                // Awaited before the request is built further, so the bucket for this endpoint's
                // topic exists before the send.
                await SetupPrivateRateLimitModelIfNecessary(qp);
                this.AddAuthenticationHeaders(qp, request);
            }

            this.AddHeadersToRequestIfPresent(request, qp);
            this.AddJsonToPostIfNecessary(request, qp);
            this.WaitForSynchronizedSendOperationsIfNecessary(qp);

            return await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
        }

        private void AddAuthenticationHeaders(QueryParameters qp, HttpRequestMessage request)
        {
            // The same timestamp string goes into both the signed text and the timestamp header,
            // so the two must match.
            string timestamp = SWDateTime.UTCNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"); //2020-12-08T09:08:57.715Z

            StringBuilder sigSB = new StringBuilder();
            sigSB.Append(timestamp);
            // The signed text is timestamp, then method name, then path with query, then body. For
            // a GET with timestamp T and path P, it is just T + "GET" + P.
            sigSB.Append(qp.Method.ToString());
            string urlMethodAndParameters = this.CreateURLMethodAndParameters(qp.EndPoint, qp.Parameters);
            sigSB.Append(urlMethodAndParameters);

            // Only POST bodies are signed; a GET never adds JSON even when JsonToPost is set.
            if (qp.JsonToPost != null && qp.Method == MITEVEX.Models.EngineModels.HttpMethod.POST) sigSB.Append(qp.JsonToPost);

            // The signed text is hashed with HMAC-SHA256 under the key secret and sent in Base64.
            var signature = ComputeHMACSHA256Signature(sigSB.ToString(), Key.Secret, SignatureFormat.Base64);

            request.Headers.Add("OK-ACCESS-KEY", this.Key.Id);
            request.Headers.Add("OK-ACCESS-SIGN", signature);
            request.Headers.Add("OK-ACCESS-TIMESTAMP", timestamp);
            request.Headers.Add("OK-ACCESS-PASSPHRASE", this.Key.ThirdEntry);
            // An empty passphrase throws here, so the request is never sent.
            if (string.IsNullOrEmpty(Key.ThirdEntry)) throw new Exception("The OKX key you are using requires a passphrase. Please ensure you validate this key again and save it.");
        }

        private void SetupPrivateNonTradingRateLimitModelsAndUserIdMapping()
        {
            // Runs in the background, so the constructor returns before any private buckets exist.
            Task.Run(async () =>
            {
                try
                {
                    // Polls up to 50 times at 200 ms, about 10 seconds, waiting for a non-zero
                    // user ID.
                    for (int i = 0; i < 50; i++)
                    {
                        if (Key.UserID != 0) break;
                        await Task.Delay(200);
                    }

                    // Both the unique ID and a non-zero user ID are required; otherwise a single
                    // warning is logged.
                    if (!string.IsNullOrEmpty(Key.UniqueId) && Key.UserID != 0)
                    {
                        // TryAdd keeps any mapping already stored for this key's unique ID.
                        _okxSyncContext.OKXApiKeyToUserIdMapping.TryAdd(Key.UniqueId, Key.UserID.ToString());
                        foreach (var kvp in _okxSyncContext.PrivateRateLimitModels)
                        {
                            var endPoint = kvp.Key;
                            var rateLimitModel = kvp.Value;

                            // Only endpoints with the UserID rule get a bucket here;
                            // UserID_InstrumentID endpoints get theirs per request.
                            if (rateLimitModel.Rule == OKXRateLimitRule.UserID)
                            {
                                // Passes the limit and the spacing per request, which is the
                                // interval divided by the limit: 20 requests per 2000 ms gives
                                // 100.
                                SyncContext.CreateTokenBucketRateLimitModel(Key.UserID.ToString(), HttpRequestorId, 
                                    endPoint, false,
                                    1, rateLimitModel.LimitPerInterval, rateLimitModel.IntervalMilliseconds / rateLimitModel.LimitPerInterval, 0.7M);
                            }
                        }
                    }
                    else
                    {
                        await Logger.LogWarningMessageOnce($"Unable to populate OKX private rate limit models due to missing user ID after trying for 10 seconds.");
                    }
                }
                catch (Exception e)
                {
                    // A failure while logging is swallowed too, so the background task never ends
                    // in an exception.
                    try
                    {
                        await Logger.Error(e, nameof(this.SetupPrivateNonTradingRateLimitModelsAndUserIdMapping));
                    }
                    catch (Exception) { }
                }
            });
        }

        private void SetupPublicRateLimitModel()
        {
            // The public bucket uses an empty key, the same key the rate-limit handler uses for
            // unauthenticated calls.
            _okxSyncContext.CreateTokenBucketRateLimitModel("", HttpRequestorId, _okxSyncContext.SharedRateLimitTopic, true, 
                    1, 20, 110, SyncContext.DefaultPercentageQueueLengthToNotify);
        }

        private async Task SetupPrivateRateLimitModelIfNecessary(QueryParameters qp)
        {
            if (qp.PerformAuthentication)
            {
                if (_okxSyncContext.PrivateRateLimitModels.TryGetValue(qp.EndPoint, out var rateLimitModel))
                {
                    // Only the per-instrument rule creates a bucket at request time, keyed by user
                    // ID and the request's first topic.
                    if (rateLimitModel.Rule == OKXRateLimitRule.UserID_InstrumentID)
                    {
                        if (qp.RateLimitTopicsAndWeight.Count > 0)
                        {
                            string topic = qp.RateLimitTopicsAndWeight[0].Topic;
                            SyncContext.CreateTokenBucketRateLimitModel(Key.UserID.ToString(), HttpRequestorId, 
                                    topic, false,
                                    1, rateLimitModel.LimitPerInterval, rateLimitModel.IntervalMilliseconds / rateLimitModel.LimitPerInterval, 0.7M);
                        }
                        else
                        {
                            // Without a topic, no bucket is created; the warning is logged once
                            // and the request still goes out.
                            await Logger.LogWarningMessageOnce($"RateLimitTopicsAndWeight not found in OKXHttpRequestor with endpoint {qp.EndPoint}. Please log a feature request with a developer.");
                        }
                    }
                }
                else
                {
                    // An endpoint with no known model is warned about once and is still sent.
                    await Logger.LogWarningMessageOnce($"Unknown rate limit model inside OKXHttpRequestor with endpoint {qp.EndPoint}. Please log a feature request with a developer.");
                }
            }
        }

        protected override Task PerformLoggingAndCheckRateLimitsExceededOnExchangeException<T>(QueryResponseBase<T> qrb, QueryParameters qp)
        {
            // Because && binds tighter than ||, either error code 50011 or a message containing
            // "too many requests" in any case counts as a rate-limit hit.
            if ((!string.IsNullOrEmpty(qrb.ExchangeError?.ExchangeErrorCode) && qrb.ExchangeError.ExchangeErrorCode == "50011") || !string.IsNullOrEmpty(qrb.ExchangeError?.ExchangeErrorMessage) && qrb.ExchangeError.ExchangeErrorMessage.ToLower().Contains("too many requests"))
            {
                // The key matches the one used when the buckets were built: the user ID for
                // private calls, empty for public ones.
                string tokenBucketKey = qp.PerformAuthentication ? Key.UserID.ToString() : "";
                SyncContext.RateLimitsExceeded(tokenBucketKey, HttpRequestorId, qp);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Left empty, so 2xx responses are never turned into exchange errors here.
        /// </summary>
        protected override void BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp)
        {
        }

        protected override void BuildExchangeErrorIfThereIsInformationInResultGivenNon2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp)
        {
            try
            {
                // The raw response text is kept as the error JSON even when parsing below fails.
                qrb.ExchangeError.ExchangeErrorJson = qrb.ExchangeError.ExchangeErrorResponseString;

                if (!string.IsNullOrEmpty(qrb.ExchangeError.ExchangeErrorJson))
                {
                    OKX_QueryResponse_Base<object> okx_queryResponse_Base = DeserializeObject<OKX_QueryResponse_Base<object>>(qrb.ExchangeError.ExchangeErrorJson, qp, nameof(BuildExchangeErrorIfThereIsInformationInResultGivenNon2xxStatusCode));

                    // A missing OKX code becomes an empty string rather than a number.
                    qrb.ExchangeError.SetExchangeErrorMessageAndCode(WebService.Models.ExchangeName.OKX, okx_queryResponse_Base.Message, okx_queryResponse_Base.Code.HasValue ? okx_queryResponse_Base.Code.Value.ToString() : "", _exchangeServicePackage.ExchangeErrorHelper);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
