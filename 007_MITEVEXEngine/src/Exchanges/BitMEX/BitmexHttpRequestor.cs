/*
 * Sends BitMEX REST requests and keeps the shared rate-limit state in step with the exchange's
 * responses. For any method other than GET, Request moves the parameters out of the
 * QueryParameters into a form-encoded body. Authenticated calls are then signed with an
 * HMAC-SHA256 over verb, path, expiry and body. After each response, rate-limit headers become
 * token-bucket models and remaining counts on the sync context, and a non-2xx body is parsed for
 * an error name and message. Init must run first so that the key and the private token bucket are
 * registered.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using HttpMethod = MITEVEX.Models.EngineModels.HttpMethod;

namespace MITEVEX.Engine.Exchanges.BitMEX
{
	public class BitmexHttpRequestor : HttpRequestorBase
    {
        /// <summary>
        /// The cast expects the SyncContext given to the constructor to be a BitmexSyncContext and
        /// throws InvalidCastException otherwise.
        /// </summary>
        private BitmexSyncContext BitmexSyncContext => (BitmexSyncContext)SyncContext;

        /// <summary>
        /// Set only by the constructor, and it decides whether Init registers the API key's unique
        /// id for rate limiting.
        /// </summary>
        public bool IsPrivate { get; private set; }

        public BitmexHttpRequestor(ApiKey key, SyncContext syncContext, RestLogger restLogger, bool isPrivate, ExchangeServicePackage exchangeServicePackage) : 
            base(key, syncContext, restLogger, exchangeServicePackage, true)
        {
            URL_TEST = "https://testnet.bitmex.com";
            URL_LIVE = "https://www.bitmex.com/api/v1";
            IsPrivate = isPrivate;
        }

        public override async Task Init(bool writeFinalLogMessage = false)
        {
            await base.Init(writeFinalLogMessage);

            if (IsPrivate)
            {
                await SyncContext.RegisterPrivateApiKeyUniqueIdForRateLimits(Key.UniqueId);
            }

            // This allows 10 tokens per 1200 ms with a cap of 10, which is a burst of 10 and
            // roughly one request every 120 ms after that. It is registered whether or not
            // IsPrivate is set.
            var tokenBucket = new TokenBucketPrivateTopic
            {
                Topic = BitmexSyncContext.PrivateRateLimitTopic,
                HttpRequestorId = HttpRequestorId,
                TokensPerInterval = 10,
                TimeIntervalInMilliseconds = 1200,
                Limit = 10
            };

            await this.SyncContext.RegisterPrivateTokenBucketRateLimitTopic(tokenBucket);
        }

        protected override async Task<HttpResponseMessage> Request(QueryParameters qp)
        {
            // This runs before the message is built, so for non-GET calls qp.Parameters is already
            // empty when CreateStandardRequestMessage reads it. GET keeps its parameters and gets
            // an empty string back.
            string queryString = ClearPostDataParamsAndReturnQueryString(qp);

            using HttpRequestMessage request = CreateStandardRequestMessage(qp);
            if (qp.PerformAuthentication)
            {
                // The signature uses the same queryString that becomes the body, so it covers
                // exactly the bytes that are sent.
                AddAuthenticationHeaders(request, queryString);
            }
            AddHeadersToRequestIfPresent(request, qp);
            if (!string.IsNullOrEmpty(queryString))
            {
                // GET always yields an empty queryString, so in practice this branch runs only for
                // other methods and uses form-urlencoded.
                string mediaType = qp.Method == HttpMethod.GET ? "application/json" : "application/x-www-form-urlencoded";
                request.Content = new StringContent(queryString, Encoding.UTF8, mediaType);
            }
            WaitForSynchronizedSendOperationsIfNecessary(qp);
            // ResponseHeadersRead returns once the headers arrive, and the body is read later by
            // the caller.
            return await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
        }

        private long GetExpires()
        {
            // This is the current time in seconds from TimeUtils plus one hour; for example,
            // 1000000 gives 1003600.
            return TimeUtils.SecondsFromDateTimeUTC(SWDateTime.UTCNow) + 3600;
        }

        private string ClearPostDataParamsAndReturnQueryString(QueryParameters qp)
        {
            if (qp.Method == HttpMethod.GET)
            {
                return "";
            }
            StringObjectPairCollection qs = new StringObjectPairCollection();
            foreach (var pair in qp.Parameters)
            {
                qs.Add(pair.Key, pair.Value.ToString());
            }
            // This empties the caller's QueryParameters, so a second call on the same qp returns
            // an empty string.
            qp.Parameters.Clear();
            return WebRequestHelpers.GetEscapedQueryString(qs);
        }

        private void AddAuthenticationHeaders(HttpRequestMessage request, string postData)
        {
            string expiresString = GetExpires().ToString();
            // The signed text is the verb, the path with query, the expiry, and the body, for
            // example "POST" + "/api/v1/order" + "1003600" + the body.
            StringBuilder sb = new StringBuilder();
            sb.Append(request.Method.Method);
            sb.Append(request.RequestUri!.PathAndQuery);
            sb.Append(expiresString);
            sb.Append(postData);
            string message = sb.ToString();
            // Despite its name, secret holds the lowercase-hex HMAC-SHA256 signature computed with
            // Key.Secret.
            string secret = this.ComputeHMACSHA256Signature(message, Key.Secret, SignatureFormat.HexLowercase);
            request.Headers.Add("api-expires", expiresString);
            request.Headers.Add("api-key", Key.Id);
            request.Headers.Add("api-signature", secret);
        }

        protected override async Task ParseRateLimitsAndSetOnSyncContext(Dictionary<string, string> headers, QueryParameters parms)
        {
            var rateLimitAvailables = new List<RateLimitAvailable>();

            foreach (var header in headers)
			{
                // Header names are lower-cased before comparison, so the BitmexSyncContext name
                // constants only match if they are lowercase.
                string key = header.Key.ToLower();
                if (key == BitmexSyncContext.SharedRateLimitLimit)
                {
                    if (int.TryParse(header.Value, out int rateLimitLimit))
                    {
                        if (parms.PerformAuthentication)
                        {
                            // The refill interval is 60000 / limit ms in integer division; for
                            // example, a limit of 120 gives one token every 500 ms. Authenticated
                            // calls get a per-key bucket, while anonymous calls go to the shared
                            // topic with an empty key id.
                            this.SyncContext.CreateTokenBucketRateLimitModel(Key.UniqueId, HttpRequestorId, BitmexSyncContext.AuthenticatedCallsRateLimitTopic, false, 1, rateLimitLimit, TimeUtils.MS_IN_MINUTE / rateLimitLimit, BitmexSyncContext.DefaultPercentageQueueLengthToNotify);
                        }
                        else
                        {
                            this.SyncContext.CreateTokenBucketRateLimitModel("", HttpRequestorId, SyncContext.SharedRateLimitTopic, true, 1, rateLimitLimit, TimeUtils.MS_IN_MINUTE / rateLimitLimit, BitmexSyncContext.DefaultPercentageQueueLengthToNotify); ;
                        }
                    }
                }
                else if (key == BitmexSyncContext.SharedRateLimitRemaining)
                {
                    if (int.TryParse(header.Value, out int rateLimitRemaining))
                    {
                        if (parms.PerformAuthentication)
                        {
                            // Remaining counts are only collected here and are pushed together in
                            // one UpdateRateLimits call after the loop.
                            var rateLimitAvailable = new RateLimitAvailable(Key.UniqueId, HttpRequestorId, BitmexSyncContext.AuthenticatedCallsRateLimitTopic, rateLimitRemaining);
                            rateLimitAvailables.Add(rateLimitAvailable);
                        }
                        else
                        {
                            var rateLimitAvailable = new RateLimitAvailable("", HttpRequestorId, SyncContext.SharedRateLimitTopic, rateLimitRemaining);
                            rateLimitAvailables.Add(rateLimitAvailable);
                        }
                    }

                }
                else if (key == BitmexSyncContext.PrivateRateLimitRemaining)
                {
                    if (int.TryParse(header.Value, out int privateRateLimitRemaining))
                    {
                        var rateLimitAvailable = new RateLimitAvailable(Key.UniqueId, HttpRequestorId, BitmexSyncContext.PrivateRateLimitTopic, privateRateLimitRemaining);
                        rateLimitAvailables.Add(rateLimitAvailable);
                    }
                }
                else if (key == BitmexSyncContext.IPBannedHeaderString)
                {
                    // The header value is read as seconds, and the requestor pauses until now plus
                    // that many seconds.
                    if (int.TryParse(header.Value, out int seconds))
                    {
                        DateTime pauseUntil = SWDateTime.UTCNow.AddSeconds(seconds);
                        this.SyncContext.IPBanned(pauseUntil);                        
                    }                   
                }
            }
            // UpdateRateLimits is skipped when no remaining-count header parsed.
            if (rateLimitAvailables.Count > 0)
            {
                await SyncContext.UpdateRateLimits(rateLimitAvailables);
            }
        }

        /// <summary>
        /// Intentionally empty, so a 2xx response never yields an exchange error here.
        /// </summary>
        protected override void BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp){}

		protected override void BuildExchangeErrorIfThereIsInformationInResultGivenNon2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp)
		{
            if (!string.IsNullOrEmpty(qrb.ExchangeError.ExchangeErrorResponseString))
            {
                try
                {
                    qrb.ExchangeError.ExchangeErrorJson = qrb.ExchangeError.ExchangeErrorResponseString;
                    // The raw body is stored as both the error JSON and the result JSON before any
                    // parsing, so it survives even if parsing fails.
                    qrb.ResultJson = qrb.ExchangeError.ExchangeErrorResponseString;

                    // Deserialisation is attempted only when the text contains "error". If it
                    // fails, the empty catch leaves ExchangeErrorMessage unset.
                    if (qrb.ResultJson.Contains("error"))
                    {                        
                        var exchangeErrorResponse = SWSerializer.Deserialize<BitmexErrorResponse>(qrb.ResultJson);
                        qrb.ExchangeError.ExchangeErrorMessage = $"{exchangeErrorResponse.Error.Name}: {exchangeErrorResponse.Error.Message}";

                        if (exchangeErrorResponse.Error.Name == "RateLimitError")
                        {
                            // A RateLimitError reports this key, requestor and request to the sync
                            // context as an exceeded limit.
                            SyncContext.RateLimitsExceeded(Key.UniqueId, HttpRequestorId, qp);
                        }
                    }
                }
                catch (Exception) { }
            }
        }
    }
}
