/*
 * Sends REST requests to an exchange API and turns each response into a typed result or an
 * ExchangeException. HttpRequestorBase.Query drives every call. It can wait on SyncContext rate
 * limits, then builds and sends the message through the overridable Request. It hands the response
 * headers to a rate-limit parser on a detached task and records any failure in an ExchangeError
 * before deserializing the body. One RestRequestFeedbackDTO, numbered from a counter shared across
 * the process, is raised through OnRestRequestFeedback at each stage and written to the RestLogger
 * at the end. WebRequestHelpers builds URLs and query strings, and FileDownloadingWebRequestor
 * downloads a file with progress callbacks.
 */
#nullable disable warnings

using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Logging;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges
{
    /// <summary>
    /// Base for per-exchange requestors: derived classes supply URL_TEST/URL_LIVE and override
    /// Request, the rate-limit parsers and the error-building hooks, all of which default to doing
    /// nothing beyond a plain unauthenticated send.
    /// </summary>
    public abstract class HttpRequestorBase
    {
        /// <summary>
        /// Left null when the constructor is called with initialiseHttpClient false, so a derived
        /// class must assign it before Request runs; Dispose tolerates the null.
        /// </summary>
        protected HttpClient _httpClient;
        protected readonly ExchangeServicePackage _exchangeServicePackage;
        protected ILogger Logger { get; }
        internal RestLogger RestLogger { get; private set; }

        public ApiKey Key { get; private set; }
        public SyncContext SyncContext { get; private set; }

        public string URL_TEST { get; protected set; }
        public string URL_LIVE { get; protected set; }
        /// <summary>
        /// Any site other than Live resolves to URL_TEST, so a new ExchangeSite value would
        /// silently use the test endpoint.
        /// </summary>
        public string BASE_URL { get { return Key.Site != MITEVEX.WebService.Models.ExchangeSite.Live ? URL_TEST : URL_LIVE; } }
        public string HttpRequestorId { get; protected set; } = "";
        /// <summary>
        /// Static, so ids keep increasing across all requestor instances in the process rather than
        /// per exchange or per key.
        /// </summary>
        private static long _id = 0;
        /// <summary>
        /// Raised synchronously up to three times per Query with the same feedback instance, which
        /// is mutated between raises (StartTime, StatusCode, EndTime), so handlers that keep the
        /// reference see later changes.
        /// </summary>
        internal EventHandler<RestRequestFeedbackDTO> OnRestRequestFeedback;
        private static SemaphoreSlim _restRequestIdSemaphore = new SemaphoreSlim(1);

        public HttpRequestorBase(ApiKey key, SyncContext syncContext, RestLogger restLogger,
            ExchangeServicePackage exchangeServicePackage, bool initialiseHttpClient = true)
        {
            _exchangeServicePackage = exchangeServicePackage;
            // Passing false lets a derived class build its own client, for example with a
            // different handler, instead of the default pooled one.
            if (initialiseHttpClient)
                _httpClient = CreateDefaultHttpClient();
            Logger = exchangeServicePackage.Logger;
            Key = key;
            SyncContext = syncContext;
            RestLogger = restLogger;
        }

        public virtual async Task Init(bool writeFinalLogMessage = false)
        {
            // Only logs; the base Init does no other setup, so overrides that need async
            // initialisation add it here.
            if (writeFinalLogMessage == true)
                await Logger.Debug("Initialized HttpRequestor for " + Key.ExchangeName + " " + Key.Site + " " + Key.AccountName);
        }

        /// <summary>
        /// PooledConnectionLifetime recycles connections after 10 minutes so long-lived clients
        /// pick up DNS changes; idle connections close after 5 minutes.
        /// </summary>
        protected HttpClient CreateDefaultHttpClient() => new HttpClient(new SocketsHttpHandler
        {
            PooledConnectionLifetime = TimeSpan.FromMinutes(10),
            PooledConnectionIdleTimeout = TimeSpan.FromMinutes(5),
            
        });
        /// <summary>
        /// The semaphore serialises the increment so concurrent Query calls never share an id; the
        /// first id returned is 1.
        /// </summary>
        private static async Task<long> GetNextId()
        {
            try
            {
                await _restRequestIdSemaphore.WaitAsync();
                _id++;
                return _id;
            }
            finally { _restRequestIdSemaphore.Release(); }
        }
        public static async Task<RestRequestFeedbackDTO> NewRestRequestFeedback(string message, string httpRequestorId = "")
        {
            return new RestRequestFeedbackDTO(await GetNextId(), message, httpRequestorId);
        }

        /// <summary>
        /// Main verb of class. Handles rate-limit consumption, performs request with given request type and optional postJson and marshals it into its response 
        /// Output object.
        /// </summary>
        public async Task<QueryResponseBase<T>> Query<T>(QueryParameters qp, CancellationToken cancellationToken = default)
        {
            // Cancellation is observed only here, before an id is consumed; the token is not
            // passed to the rate-limit wait or to Request, so a started request runs to
            // completion.
            cancellationToken.ThrowIfCancellationRequested();
            var feedback = await NewRestRequestFeedback(qp.ToString(), HttpRequestorId);
            feedback.Exchange = Key.ExchangeName;
            var qrb = new QueryResponseBase<T>();
            try
            {
                // The first raise, before waiting, lets listeners see a request queued behind rate
                // limits; StartTime is still unset at that point.
                if (SyncContext.ShouldConsumeRateLimitsAndWait)
                {
                    await SendRestRequestFeedback(feedback);
                    await SyncContext.WaitIfNecessaryAndConsumeRateLimits(Key, HttpRequestorId, qp);
                }

                feedback.StartTime = SWDateTime.UTCNow;
                // The request time recorded on qp is the moment after any rate-limit wait, not
                // when Query was called.
                qp.RequestTimeUTC = (DateTime)feedback.StartTime;
                await SendRestRequestFeedback(feedback);
                using (HttpResponseMessage response = await Request(qp))
                {
                    // Runs for every response, success or failure, so header-based limits stay
                    // current even on errors; parsing happens detached and may finish after Query
                    // returns.
                    ExtractWebHeadersAndParseIntoRateLimits(response, qp);
                    // 429 and 403 both go to the rate-limit-exceeded hook, which is a no-op unless
                    // overridden.
                    if (response.StatusCode == HttpStatusCode.TooManyRequests || response.StatusCode == HttpStatusCode.Forbidden)
                        ModelRateLimitsExceededStatusCode(qp);
                    feedback.StatusCode = response.StatusCode;
                    string responseString = await response.Content.ReadAsStringAsync();
                    qrb.ResultJson = responseString;

                    // Check and set exchange error if response if it exists, independent of status code
                    if (!response.IsSuccessStatusCode)
                    {
                        SetExchangeErrorIfNot2xxStatusCode(response, responseString, qp, qrb, feedback);
                        BuildExchangeErrorIfThereIsInformationInResultGivenNon2xxStatusCode(qrb, qp);
                    }
                    qrb.ResultJson = responseString;
                }
            }
            catch (Exception ex)
            {
                // Transport failures, timeouts and exceptions from an overridden Request all land
                // here and become an ExchangeError, so they surface as ExchangeException below
                // rather than propagating raw.
                HandleWebException(ex, qp, qrb);
            }
            finally
            {
                // Runs even on failure, so every request produces a final feedback raise and a log
                // line with its duration.
                feedback.EndTime = SWDateTime.UTCNow;
                await SendRestRequestFeedback(feedback);
                await WriteToRestLog(Key.ExchangeName, feedback, qp.EndPoint);
            }

            // This hook runs whenever a body exists, including after a non-2xx response, so
            // overrides must not assume the status was successful.
            if (!string.IsNullOrEmpty(qrb.ResultJson))
                BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode(qrb, qp);

            // Either path ends one way: a populated ExchangeError is logged through the hook and
            // thrown, otherwise the body is deserialized, and deserialization failures throw
            // ExchangeException too.
            if (qrb.ExchangeError != null)
            {
                await PerformLoggingAndCheckRateLimitsExceededOnExchangeException(qrb, qp);
                throw new ExchangeException(qrb.ExchangeError);
            }
            else
                qrb.Result = DeserializeObject<T>(qrb.ResultJson, qp);

            return qrb;
        }

        /// <summary>
        /// Parsing the rate limits given in rate-limit specific web headers and store it in the class's rate limit store.  There is a default implementation
        /// that assumes that no rate limits come in the headers.  The default operation is to exit silently.  If the assembly (Exchange) that is being created
        /// does have rate limits in its headers, this method must be overridden.
        /// NOTE:  In this version, this method does not actually parse any headers.
        /// </summary>
        protected virtual Task ParseRateLimitsAndSetOnSyncContext(Dictionary<string, string> headers, QueryParameters parms)
        {
            // Not called by Query; ExtractWebHeadersAndParseIntoRateLimits invokes only the
            // three-argument overload below.
            return Task.CompletedTask;
        }
        protected virtual Task ParseRateLimitsAndSetOnSyncContext(
            Dictionary<string, string> headers, Dictionary<string, string> paramDict, QueryParameters queryParams)
        {
            // Called on a thread-pool task with copies of the headers and parameters, so overrides
            // run concurrently with the rest of Query and must write to SyncContext in a
            // thread-safe way.
            return Task.CompletedTask;
        }

        /// <summary>
        /// The complement of ParseRateLimits is to extract the rate limits from the web response headers and then call ParseRateLimits from a detached task to
        /// prepare to consume API call hits.
        /// </summary>
        protected void ExtractWebHeadersAndParseIntoRateLimits(HttpResponseMessage webResponse, QueryParameters queryParams)
        {
            var headers = new Dictionary<string, string>();
            foreach (var kvp in webResponse.Headers)
            {
                // Only the first value of each header is kept, and headers whose first value is
                // empty are dropped; for example two Set-Cookie values keep only the first.
                var value = kvp.Value.FirstOrDefault();
                if (!string.IsNullOrEmpty(value))
                    headers.TryAdd(kvp.Key, value);
            }
            // The parameters are copied to a dictionary before the task starts, so later changes
            // to qp.Parameters (such as SortParameters) do not race with the parser.
            var paramDict = queryParams.Parameters.ToStringStringDictionary();
            // Not awaited: Query continues immediately. Parser exceptions are logged, and a
            // failure while logging is swallowed so the detached task never faults unobserved.
            Task.Run(async () =>
            {
                try
                {
                    await ParseRateLimitsAndSetOnSyncContext(headers, paramDict, queryParams);
                }
                catch (Exception ex)
                {
                    try
                    {
                        await Logger.Error(ex, "ExtractWebHeadersAndParseIntoRateLimits");
                    }
                    catch (Exception){}
                }
            });
        }

        /// <summary>
        /// Hook invoked for 429 and 403 responses before the body is read; the base does nothing.
        /// </summary>
        protected virtual void ModelRateLimitsExceededStatusCode(QueryParameters qp)
        {
            
        }

        private async Task SendRestRequestFeedback(RestRequestFeedbackDTO feedback)
        {
            try
            {
                // Copying the delegate to a local avoids a race where the last subscriber
                // unsubscribes between the null check and the call.
                var handler = OnRestRequestFeedback;
                if (handler == null) return;
                handler(this, feedback);
            }
            catch (Exception ex)
            {
                await Logger.Error(ex, "SendRestRequestFeedback");
            }
        }

        private async Task WriteToRestLog(ExchangeName exchangeName, RestRequestFeedbackDTO feedback, string endPoint)
        {
            if (feedback == null)
                return;
            if (RestLogger == null)
                return;
            // The Error column reads True only when SetExchangeErrorIfNot2xxStatusCode linked the
            // error into feedback; errors caught in HandleWebException leave it blank.
            var didFail  = feedback.ExchangeError == null ? "" : "True";
            await RestLogger.AddEntry(
                $"Exch: {exchangeName,15}, StartUTC: {feedback.StartTime,19}, EndUTC: {feedback.EndTime,19}, Dur: {feedback.DurationInMilliseconds(),7:N0}, Error: {didFail,4}, Endpoint: {endPoint}"
            );
        }

        /// <summary>
        /// Request is the central method of this class.  Derived classes override it to add authentication; the base sends the standard request.  Request handles making the HTTP call for the
        /// given query parameters, including any authentication requirements, and returns the HTTP response.
        /// </summary>
        protected virtual Task<HttpResponseMessage> Request(QueryParameters qp)
        {
            // Order matters: the URL and method are set first, then headers and body, and the
            // synchronized-send wait is last so the send happens as soon as the group is released.
            var request = CreateStandardRequestMessage(qp);
            AddHeadersToRequestIfPresent(request, qp);
            AddJsonToPostIfNecessary(request, qp);
            // This can block the calling thread synchronously, not asynchronously, until the
            // coordinated group is ready.
            WaitForSynchronizedSendOperationsIfNecessary(qp);
            return _httpClient.SendAsync(request);
        }

        // This is used to build an exchange error given the response of Request isn't null i.e. it is able to parse into the EXPECTED object.
        // It can get the responseString from qrb.ResultJson. Should only need overridden if there IS still useful error information in the responseString from the exchange.
        protected virtual void BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp) { }

        // This is used to build an exchange error if there is "useful" information in the responseString given a non-2xx status code.
        // It can get the responseString from qrb.ResultJson. You can assume the responseString is valid and can parse into the expected object.
        // Should only need overridden if there IS still useful error information in the responseString from the exchange.
        protected virtual void BuildExchangeErrorIfThereIsInformationInResultGivenNon2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp) { }

        public long GetServerUtcMillisecondsEstimate()
        {
            // Converts SWDateTime.UTCNow to milliseconds through TimeUtils; nothing here queries
            // the server.
            return MITEVEX.Core.Utilities.TimeUtils.MillisecondsFromDateTimeUTC(SWDateTime.UTCNow);
        }

        protected HttpRequestMessage CreateStandardRequestMessage(QueryParameters qp, bool excludePostParams = false)
        {
            // Asks for HTTP/2 but RequestVersionOrLower allows falling back to HTTP/1.1 when the
            // server does not negotiate it.
            HttpRequestMessage requestMessage = new HttpRequestMessage() { Version = new Version(2, 0), VersionPolicy = HttpVersionPolicy.RequestVersionOrLower};
            // Parameters are left out of the Uri for a Post when excludePostParams is set
            var excludeParams = qp.Method == MITEVEX.Models.EngineModels.HttpMethod.Post & excludePostParams;
            // With an empty collection GetQueryString returns "", so a Post with excludePostParams
            // true gets only BASE_URL plus the endpoint and no question mark.
            string url = CreateURL(BASE_URL, qp.EndPoint, excludeParams ? new StringObjectPairCollection() : qp.Parameters);
            requestMessage.RequestUri = new Uri(url);
            requestMessage.Method = WebRequestHelpers.ConvertToHttpMethod(qp.Method);
            return requestMessage;
        }

        protected void WaitForSynchronizedSendOperationsIfNecessary(QueryParameters qp)
        {
            // Does nothing unless qp carries a SyncHelper whose Guid is registered with the
            // SyncSendCoordinator.
            if (qp.SyncHelper != null && _exchangeServicePackage.SyncSendCoordinator.TryGetSWSyncSendInfo(qp.SyncHelper.Guid, out var info))
            {
                // Signals this request's event before blocking, so other requests in the group
                // waiting on it are not held up by this one.
                qp.SyncHelper.ManualResetEvent.Set();
                WaitHandle.WaitAll(info.WaitHandles);
                // Records when this request was released, indexed by its Id, after all handles
                // were set.
                info.DateTimeUTCs[qp.SyncHelper.Id] = SWDateTime.UTCNow;
            }
        }

        protected void AddHeadersToRequestIfPresent(HttpRequestMessage request, QueryParameters qp)
        {
            if (qp.Headers != null)
            {
                for (int i = 0; i < qp.Headers.Count; i++)
                {
                    var headerKey = qp.Headers[i].Key;
                    var headerValue = qp.Headers[i].Value.ToString();
                    // TryAddWithoutValidation accepts values the typed header parsers would reject
                    // (such as custom signature headers); a rejected name is skipped silently, and
                    // values are formatted with ToString.
                    request.Headers.TryAddWithoutValidation(headerKey, headerValue);
                }
            }
        }

        protected void AddJsonToPostIfNecessary(HttpRequestMessage request, QueryParameters qp)
        {
            // Only Post gets a body; Put or Delete with JsonToPost set send no content from this
            // method.
            if (qp.Method == MITEVEX.Models.EngineModels.HttpMethod.Post && !string.IsNullOrEmpty(qp.JsonToPost))
            {
                request.Content = new StringContent(qp.JsonToPost, Encoding.UTF8, "application/json");
            }
        }

        protected virtual string CreateURL(string restURL, string apiMethod, StringObjectPairCollection parameters)
        {
            return WebRequestHelpers.CreateURL(restURL, apiMethod, parameters);
        }
        protected virtual string CreateURLMethodAndParameters(string apiMethod, StringObjectPairCollection parameters)
        {
            return WebRequestHelpers.CreateURLMethodAndParameters(apiMethod, parameters);
        }
        protected virtual string GetQueryString(StringObjectPairCollection parameters)
        {
            return WebRequestHelpers.GetQueryString(parameters);
        }

        /// <summary>
        /// With one parameter "k"="v" and endPoint "/x" the result is "/x?k=v"; with no parameters
        /// a null endPoint becomes an empty relative Uri.
        /// </summary>
        protected virtual Uri GetRelativeUri(string endPoint, StringObjectPairCollection parameters)
        {
            var queryString = GetQueryString(parameters);
            if (parameters.Count > 0)
                return new Uri($"{endPoint}?{queryString}", UriKind.Relative);
            return new Uri(endPoint ?? "", UriKind.Relative);
        }

        /// <summary>
        /// callingMemberName is filled by the compiler, so when called from Query the error records
        /// "Query" as the calling method.
        /// </summary>
        protected virtual void HandleWebException(Exception e, QueryParameters qp, QueryResponseBase qrb,
            [CallerMemberName] string callingMemberName = "")
        {
            PopulateExchangeErrorFromQueryParameters(qp, qrb, callingMemberName);
            qrb.ExchangeError.Exception = e;

            if (qrb.ExchangeError.Exception is HttpRequestException webEx)
                qrb.ExchangeError.ExchangeErrorResponseString = webEx.InnerException?.Message ?? webEx.Message;
        }

        protected void SetExchangeErrorIfNot2xxStatusCode(HttpResponseMessage response,
            string responseString, QueryParameters qp, QueryResponseBase qrb, RestRequestFeedbackDTO feedback,
            [CallerMemberName] string callingMemberName = "")
        {
            PopulateExchangeErrorFromQueryParameters(qp, qrb, callingMemberName);
            // The raw body is stored both as the response string and as the error JSON, so hooks
            // can parse either.
            qrb.ExchangeError.Exception = new HttpResponseException(response.StatusCode, responseString);
            qrb.ExchangeError.HttpStatusCode = response.StatusCode;
            qrb.ExchangeError.WebHeaderCollection = ConvertHeaders(response.Headers);
            qrb.ExchangeError.ExchangeErrorResponseString = responseString;
            qrb.ExchangeError.ExchangeErrorJson = responseString;
            // Linking the error into feedback is what makes WriteToRestLog mark the entry as
            // failed.
            feedback.ExchangeError = qrb.ExchangeError;
        }

        public virtual void PopulateExchangeErrorFromQueryParameters(QueryParameters qp, QueryResponseBase qrb, 
            [CallerMemberName] string callingMemberName = "")
        {
            // An existing error is reused and its fields overwritten, so calling this twice for
            // one response keeps one ExchangeError object.
            if (qrb.ExchangeError == null)
                qrb.ExchangeError = new ExchangeError();
            qrb.ExchangeError.ApiKey = Key;
            qrb.ExchangeError.CallingMethodName = callingMemberName;
            qrb.ExchangeError.Base_URL = BASE_URL;
            // With a null qp only the key, calling method and base URL are filled.
            if (qp != null)
            {
                qrb.ExchangeError.EndPoint = qp.EndPoint;
                qrb.ExchangeError.HttpMethod = qp.Method;
                qrb.ExchangeError.PerformAuthentication = qp.PerformAuthentication;
                qrb.ExchangeError.Parameters = qp.Parameters;
                qrb.ExchangeError.Headers = qp.Headers;
            }
        }

        private WebHeaderCollection ConvertHeaders(System.Net.Http.Headers.HttpResponseHeaders headers)
        {
            var webHeaders = new WebHeaderCollection();
            foreach (var header in headers)
            {
                // Every value of a multi-valued header is added, unlike
                // ExtractWebHeadersAndParseIntoRateLimits, which keeps only the first.
                foreach (var value in header.Value)
                {
                    webHeaders.Add(header.Key, value);
                }
            }
            return webHeaders;
        }
        /// <summary>
        /// Wrapper around the JSON serializer.
        /// </summary>
        public virtual T DeserializeObject<T>(string json, QueryParameters qp, [CallerMemberName] string callerMemberName = "")
        {
            try
            {
                // A null or empty body yields default(T) rather than an error, for example null
                // for a reference type.
                if (!string.IsNullOrEmpty(json))
                    return SWSerializer.Deserialize<T>(json, null);
                else
                    return default(T);
            }
            catch (Exception deserializeEx)
            {
                // The failing JSON is recorded under this key's UniqueId before the exception is
                // thrown, so it can be inspected later.
                _exchangeServicePackage.JsonErrors.AddError(Key.UniqueId, json, deserializeEx, qp);
                // A throwaway QueryResponseBase exists only to reuse
                // PopulateExchangeErrorFromQueryParameters for building the error.
                QueryResponseBase qrb = new QueryResponseBase();
                PopulateExchangeErrorFromQueryParameters(qp, qrb, callerMemberName);
                qrb.ExchangeError.Exception = deserializeEx;
                qrb.ExchangeError.ExchangeErrorJson = json;
                qrb.ExchangeError.ExchangeErrorMessage = $"Error deserializing JSON to {typeof(T)}. Source JSON in ExchangeErrorJson parameter.";
                throw new ExchangeException(qrb.ExchangeError);
            }
        }

        /// <summary>
        /// Called just before an ExchangeException is thrown from Query; overrides can log or
        /// update rate limits, and an exception they throw replaces the ExchangeException.
        /// </summary>
        protected virtual Task PerformLoggingAndCheckRateLimitsExceededOnExchangeException<T>(
            QueryResponseBase<T> qrb, QueryParameters qp)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns the HMAC-SHA256 of the UTF-8 message keyed by the UTF-8 secret, encoded per
        /// format.
        /// </summary>
        protected string ComputeHMACSHA256Signature(string message, string secret, SignatureFormat format = SignatureFormat.Base64)
        {
            // Get the byte count needed to encode the message
            int byteCount = Encoding.UTF8.GetByteCount(message);

            // Rent a byte array from the shared pool
            byte[] pooledContent = ArrayPool<byte>.Shared.Rent(byteCount);

            try
            {
                // Convert the secret to a byte array
                byte[] key = Encoding.UTF8.GetBytes(secret);

                // The rented array can be longer than byteCount, so only the first byteCount bytes
                // are written and hashed below.
                Encoding.UTF8.GetBytes(message, 0, message.Length, pooledContent, 0);
                // Create an HMACSHA256 instance with the provided secret key
                using (var hmac = new HMACSHA256(key))
                {
                    // Compute the hash of the message content
                    byte[] hash = hmac.ComputeHash(pooledContent, 0, byteCount);

                    // Convert the hash to the requested format & return
                    switch (format)
                    {
                        case SignatureFormat.Base64:
                            return Convert.ToBase64String(hash);
                        // Both hex formats give the same 64-character lowercase string; they
                        // differ only in how it is produced.
                        case SignatureFormat.HexLowercase:
                            return Convert.ToHexString(hash).ToLower();
                        case SignatureFormat.HexWithoutDashes:
                            // With dashes FF-E4-42-..., without becomes FFE442...
                            return BitConverter.ToString(hash).Replace("-", "").ToLower();
                        default:
                            // Any SignatureFormat value not listed above is rejected.
                            throw new ArgumentException($"Unsupported format: {format}");
                    }
                }
            }
            finally
            {
                // Return the rented byte array back to the pool
                ArrayPool<byte>.Shared.Return(pooledContent, clearArray: true);
            }
        }
        /// <summary>
        /// Rebuilds the same collection instance in key order, so references held by qp see the
        /// sorted order; keys "symbol","amount" become "amount","symbol".
        /// </summary>
        protected void SortParameters(QueryParameters qp)
        {
            var list = qp.Parameters.ToList();
            // string.CompareTo is culture-sensitive, and List.Sort is not stable, so duplicate
            // keys may swap places.
            list.Sort((x, y) => x.Key.CompareTo(y.Key));
            qp.Parameters.Clear();
            foreach (var pair in list)
            {
                qp.Parameters.Add(pair);
            }
        }

        public virtual void Dispose()
        {
            // Null-conditional because the constructor may have skipped creating the client.
            _httpClient?.Dispose();
        }
    }

    /// <summary>
    /// Downloads with WebClient; the client is not disposed here.
    /// </summary>
    public class FileDownloadingWebRequestor
    {
        public FileDownloadingWebRequestor() { }
        public async System.Threading.Tasks.Task DownloadFile(string webUrl, string fileNameAndPath, 
            Action<long, long> UpdateProgress)
        {
            var client = new WebClient();
            client.DownloadProgressChanged += (s, e) =>
            {
                // UpdateProgress is optional; each progress event passes bytes received and the
                // total expected.
                if (UpdateProgress != null)
                {
                    UpdateProgress(e.BytesReceived, e.TotalBytesToReceive);
                }
            };
            await client.DownloadFileTaskAsync(webUrl, fileNameAndPath);
        }
    }


    public static class WebRequestHelpers
    {
        public static string CreateURL(string restURL, string apiMethod, StringObjectPairCollection parameters)
        {
            // Plain concatenation with no separator handling: "base" + "/orders" + "?id=5" gives
            // "base/orders?id=5", so slashes must already be on one side.
            if (string.IsNullOrEmpty(restURL))
                throw new Exception("Need to have a baseURL to create a URL");
            var methodAndParameters = CreateURLMethodAndParameters(apiMethod, parameters);
            return restURL + methodAndParameters;
        }
        public static string CreateURLMethodAndParameters(string apiMethod, StringObjectPairCollection parameters)
        {
            if (string.IsNullOrEmpty(apiMethod))
                throw new Exception("Need to have a method to create a URL");
            string resultURL = apiMethod;
            string queryString = GetQueryString(parameters);
            if (!string.IsNullOrEmpty(queryString))
                resultURL += "?" + queryString;
            return resultURL;
        }

        /// <summary>
        /// Values are not URL-escaped; {a=1, b=x} gives "a=1&amp;b=x", and a null Value throws from
        /// ToString.
        /// </summary>
        public static string GetQueryString(StringObjectPairCollection parameters)
        {
            if (parameters == null || parameters.Count == 0)
                return "";
            StringBuilder builder = new StringBuilder();
            var madeFirstParameter = false;
            foreach (var kvp in parameters)
            {
                builder.Append(madeFirstParameter ? "&" : "")
                    .Append(kvp.Key).Append("=").Append(kvp.Value.ToString());
                if (madeFirstParameter == false)
                    madeFirstParameter = true;
            }
            return builder.ToString();
        }

        /// <summary>
        /// Unlike GetQueryString, keys and values are percent-escaped, so "a b"="c&amp;d" becomes
        /// "a%20b=c%26d"; empty keys or values stay as they are.
        /// </summary>
        public static string GetEscapedQueryString(StringObjectPairCollection parameters)
        {
            string queryPart = "";
            if (parameters != null)
            {
                for (var i = 0; i < parameters.Count; i++)
                {
                    string key = parameters[i].Key;
                    if (!string.IsNullOrEmpty(key))
                        key = Uri.EscapeDataString(key);
                    var value = parameters[i].Value.ToString();
                    if (!string.IsNullOrEmpty(value))
                        value = Uri.EscapeDataString(value);

                    if (i > 0)
                        queryPart += "&";
                    queryPart += key + "=" + value;
                }
            }
            return queryPart;
        }

        /// <summary>
        /// Maps the four engine verbs to HttpClient methods; any other value throws.
        /// </summary>
        public static System.Net.Http.HttpMethod ConvertToHttpMethod(MITEVEX.Models.EngineModels.HttpMethod method)
        {
            switch (method)
            {
                case MITEVEX.Models.EngineModels.HttpMethod.Get:
                    return System.Net.Http.HttpMethod.Get;
                case MITEVEX.Models.EngineModels.HttpMethod.Post:
                    return System.Net.Http.HttpMethod.Post;
                case MITEVEX.Models.EngineModels.HttpMethod.Put:
                    return System.Net.Http.HttpMethod.Put;
                case MITEVEX.Models.EngineModels.HttpMethod.Delete:
                    return System.Net.Http.HttpMethod.Delete;
                default:
                    throw new Exception("HttpMethod not supported");
            }
        }
    }
}
