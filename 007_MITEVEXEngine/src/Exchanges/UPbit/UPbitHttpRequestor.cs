/*
 * Sends REST requests to the UPbit live API and keeps its rate-limit buckets in step with the
 * exchange. For an authenticated request, the parameters are joined into a query string and hashed
 * with SHA-512. The hash is then placed in a bearer JWT that is signed with the key secret. Token
 * buckets are created at construction: shared per-topic buckets when the key has no id, per-key
 * buckets otherwise. After each response, the Remaining-Req header refreshes the bucket counts. A
 * 429 reply or a UPbit throttle error code marks the limits as exceeded.
 */
namespace MITEVEX.Engine.Exchanges.UPbit;

using MITEVEX.Engine.Credentials;
using Logging;
using Microsoft.IdentityModel.Tokens;
using ServicePackages;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.WebService.Models;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Data;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public class UPbitHttpRequestor : HttpRequestorBase
{
    public UPbitHttpRequestor(
        ApiKey key,
        SyncContext syncContext,
        RestLogger restLogger,
        ExchangeServicePackage exchangeServicePackage) : base(key, syncContext, restLogger, exchangeServicePackage, true)
    {
        // No test endpoint exists, so only the live URL is usable.
        URL_TEST = "No Testnet";
        URL_LIVE = "https://api.upbit.com";
        // Sends Expect: 100-continue, so a request body is held back until the server answers with
        // an interim 100 response.
        _httpClient.DefaultRequestHeaders.ExpectContinue = true;
        // Reads Key.Id, so it has to run after the base constructor has stored the key.
        SetupRateLimits();
    }

    protected override async Task<HttpResponseMessage> Request(QueryParameters qp)
    {
        if (qp.PerformAuthentication)
        {
            // The authentication headers go into qp first, because the next two steps build the
            // message and copy qp's headers onto it.
            AddAuthenticationHeaders(qp);
        }

        using var request = CreateStandardRequestMessage(qp, false);

        AddHeadersToRequestIfPresent(request, qp);
        WaitForSynchronizedSendOperationsIfNecessary(qp);

        // Returns as soon as the response headers arrive, leaving the body to be read as a stream
        // afterwards.
        return await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
    }

    private void AddAuthenticationHeaders(QueryParameters qp)
    {
        StringBuilder queryBuilder = new StringBuilder();

        // The parameters are joined in enumeration order with no URL-encoding. For example,
        // market=KRW-BTC and state=wait give "market=KRW-BTC&state=wait". The hash is only valid
        // if this string matches the query the server rebuilds.
        foreach (var param in qp.Parameters)
        {
            if (queryBuilder.Length > 0)
            {
                queryBuilder.Append('&');
            }

            queryBuilder.Append(param.Key).Append('=').Append(param.Value);
        }

        string queryString = queryBuilder.ToString();
        string queryHash = ComputeQueryHash(queryString);

        qp.Headers.Add("Content-Type", "application/json");
        qp.Headers.Add("Authorization", GetAuthToken(queryHash));
    }


    private string ComputeQueryHash(string queryString)
    {
        int byteCount = Encoding.UTF8.GetByteCount(queryString);
        // The rented buffer can be longer than byteCount, so only the first byteCount bytes are
        // hashed.
        byte[] bytes = ArrayPool<byte>.Shared.Rent(byteCount);

        try
        {
            Encoding.UTF8.GetBytes(queryString, 0, queryString.Length, bytes, 0);
            using SHA512 sHA512 = SHA512.Create();

            byte[] hash = sHA512.ComputeHash(bytes, 0, byteCount);
            StringBuilder sb = new StringBuilder(hash.Length * 2);

            foreach (var b in hash)
            {
                // Writes each byte as two lowercase hex digits, so the 64-byte SHA-512 digest
                // becomes a 128-character string.
                sb.AppendFormat("{0:x2}", b);
            }

            return sb.ToString();
        }
        finally
        {
            // Clears the buffer before returning it to the pool, so the query bytes are not left
            // behind for the next renter.
            ArrayPool<byte>.Shared.Return(bytes, true);
        }
    }

    /// <summary>
    /// The argument is the hex hash from ComputeQueryHash, not a raw query, despite its name.
    /// </summary>
    private string GetAuthToken(string queryString)
    {
        var payload = new JwtPayload
        {
            { "access_key", Key.Id},
            { "nonce", Guid.NewGuid().ToString() },
            { "query_hash", queryString },
            { "query_hash_alg", "SHA512"},
        };

        var securityKey = new SymmetricSecurityKey(Encoding.Default.GetBytes(Key.Secret));

        var credentials = new SigningCredentials(securityKey, SecurityAlgorithms.HmacSha256);

        var header = new JwtHeader(credentials);

        var token = new JwtSecurityToken(header, payload);

        var jwtToken = new JwtSecurityTokenHandler().WriteToken(token);

        return "Bearer " + jwtToken;
    }

    private void SetupRateLimits()
    {
        // With no key id, requests are unauthenticated. Four shared buckets keyed by an empty id
        // allow 10 requests per 1000 ms for each public topic.
        if (Key.Id == null)
        {
            SyncContext.CreateTokenBucketRateLimitModel(
               "",
               HttpRequestorId,
               "crix-trades",
               shared: true,
               rate: 10,
               burst: 10,
               timeIntervalInMilliseconds: 1000,
               percQueueLengthToNotify: 0.8M);

            SyncContext.CreateTokenBucketRateLimitModel(
                "",
               HttpRequestorId,
               "orderbook",
               shared: true,
               rate: 10,
               burst: 10,
               timeIntervalInMilliseconds: 1000,
               percQueueLengthToNotify: 0.8M);

            SyncContext.CreateTokenBucketRateLimitModel(
                "",
               HttpRequestorId,
               "market",
               shared: true,
               rate: 10,
               burst: 10,
               timeIntervalInMilliseconds: 1000,
               percQueueLengthToNotify: 0.8M);

            SyncContext.CreateTokenBucketRateLimitModel(
                "",
               HttpRequestorId,
               "ticker",
               shared: true,
               rate: 10,
               burst: 10,
               timeIntervalInMilliseconds: 1000,
               percQueueLengthToNotify: 0.8M);
        }
        else
        {
            // With a key, the buckets belong to that key only: 30 per second for general calls and
            // 8 per second for orders.
            SyncContext.CreateTokenBucketRateLimitModel(
                Key.UniqueId,
                HttpRequestorId,
                "default",
                shared: false,
                rate: 30,
                burst: 30,
                timeIntervalInMilliseconds: 1000,
                percQueueLengthToNotify: 0.8M);

            SyncContext.CreateTokenBucketRateLimitModel(
                Key.UniqueId,
                HttpRequestorId,
                "order",
                shared: false,
                rate: 8,
                burst: 8,
                timeIntervalInMilliseconds: 1000,
                percQueueLengthToNotify: 0.8M);
        }
    }

    /// <summary>
    /// Adds nothing to the base behaviour and only forwards the call.
    /// </summary>
    protected override async Task ParseRateLimitsAndSetOnSyncContext(Dictionary<string, string> headers, Dictionary<string, string> paramDict, QueryParameters queryParams)
    {
        await base.ParseRateLimitsAndSetOnSyncContext(headers, paramDict, queryParams);
    }

    protected override async Task ParseRateLimitsAndSetOnSyncContext(Dictionary<string, string> headers, QueryParameters parms)
    {
        List<RateLimitAvailable> rateLimitsAvl = new List<RateLimitAvailable>();

        // The header is split on ';' and must have exactly three parts. A header whose first part
        // is "group=order" and third part is " sec=7" gives topic "order" with 7 requests left.
        // The middle part is never read.
        if (headers.TryGetValue("Remaining-Req", out var rateLimitHeader))
        {
            var splits = rateLimitHeader
                .Split(";");

            if (splits.Count() == 3)
            {
                var topic = splits[0].Replace("group=", "").Trim();

                if (int.TryParse(splits[2].Replace("sec=", "").Trim(), out var first))
                {
                    var rl = new RateLimitAvailable(
                        parms.PerformAuthentication ? Key.UniqueId : "",
                        HttpRequestorId,
                        topic,
                        first);

                    rateLimitsAvl.Add(rl);
                }

                // This runs even when the sec value fails to parse. The cast assumes the sync
                // context is a UPbitSyncContext; any other type throws InvalidCastException here.
                if (!((UPbitSyncContext)SyncContext).KnownTopic(topic))
                {
                    if (!headers.TryGetValue("Limit-By-Ip", out var limitByIp))
                    {
                        limitByIp = "NotSpecified";
                    }

                    await Logger.LogErrorMessageOnce($"Rate limits not applied {parms.EndPoint}. Group: {topic}. rateLimitHeader: {rateLimitHeader}. LimitByIp: {limitByIp}", nameof(ParseRateLimitsAndSetOnSyncContext));
                }
            }
        }

        // Skips the sync-context update when the header was absent or malformed.
        if (rateLimitsAvl.Count > 0)
        {
            await SyncContext.UpdateRateLimits(rateLimitsAvl);
        }
    }

    /// <summary>
    /// A 2xx body is never checked for error information.
    /// </summary>
    protected override void BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp) { }

    protected override void BuildExchangeErrorIfThereIsInformationInResultGivenNon2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp)
    {
        try
        {
            if (qrb.ExchangeError.HttpStatusCode == HttpStatusCode.TooManyRequests)
            {
                // A 429 reply marks the bucket exceeded under the same id scheme as
                // SetupRateLimits.
                SyncContext.RateLimitsExceeded(qp.PerformAuthentication ? Key.UniqueId.ToString() : "", HttpRequestorId, qp);
            }

            var errorDeserialized = SWSerializer.Deserialize<UPbitErrorMessage>(qrb.ExchangeError.ExchangeErrorResponseString);

            // UPbit errors arrive in two shapes. If the body has no nested detail object, the
            // whole body is read again as a flat detail.
            if (errorDeserialized != null && errorDeserialized.ErrorDetail == null) // variant two
            {
                errorDeserialized.ErrorDetail = SWSerializer.Deserialize<UPbitErrorDetail>(qrb.ExchangeError.ExchangeErrorResponseString);
            }

            if (errorDeserialized?.ErrorDetail != null)
            {
                // The message becomes "Name: Message" and the code becomes the error name.
                qrb.ExchangeError.SetExchangeErrorMessageAndCode(ExchangeName.UPbit, errorDeserialized.ErrorDetail.Name + ": " + errorDeserialized.ErrorDetail.Message, errorDeserialized.ErrorDetail.Name, _exchangeServicePackage.ExchangeErrorHelper);
            }
            else if (!string.IsNullOrEmpty(qrb.ExchangeError.ExchangeErrorJson))
            {
                Logger.LogWarningMessageOnce("UPbit encountered a WebException with JSON - Please send logs so that the development team can handle this.", qrb.ExchangeError.ExchangeErrorJson);
            }

            // Runs after the warning check, so that check sees the earlier JSON value and not the
            // response string.
            qrb.ExchangeError.ExchangeErrorJson = qrb.ExchangeError.ExchangeErrorResponseString;
        }
        catch (Exception) { }
    }

    protected override async Task PerformLoggingAndCheckRateLimitsExceededOnExchangeException<T>(QueryResponseBase<T> qrb, QueryParameters qp)
    {
        // Treats UPbit code 50011, or any message containing "too many requests" in any letter
        // case, as throttling.
        if ((!string.IsNullOrEmpty(qrb.ExchangeError?.ExchangeErrorCode) && qrb.ExchangeError.ExchangeErrorCode == "50011")
            || (!string.IsNullOrEmpty(qrb.ExchangeError?.ExchangeErrorMessage) && qrb.ExchangeError.ExchangeErrorMessage.ToLower().Contains("too many requests")))
        {
            // Marks the limits under Key.UserID, whether or not the request was authenticated.
            SyncContext.RateLimitsExceeded(Key.UserID.ToString(), HttpRequestorId, qp);
        }
    }
}
