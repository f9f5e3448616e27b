/*
 * Maps each BitMEX REST call to the rate-limit topics it uses. An authenticated call takes one
 * unit from the per-minute authenticated topic, and an unauthenticated call takes one unit from
 * the shared unauthenticated topic. A call that matches one of the listed order or position
 * method-and-path pairs also takes one unit from the per-second topic. The constructor fills that
 * list and turns on ShouldConsumeRateLimitsAndWait for the base SyncContext.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
namespace MITEVEX.Engine.Exchanges.BitMEX;

/// <summary>
/// https://blog.bitmex.com/api_announcement/57231/
/// 120 requests per minute, allows burst of 10 quick calls
/// 10 per second PLUS 120 per minute (unauthenticated)
/// </summary>
public class BitmexSyncContext : SyncContext
{
    public string SharedRateLimitRemaining = "x-ratelimit-remaining";
    public string SharedRateLimitLimit = "x-ratelimit-limit";
    public string PrivateRateLimitTopic = "x-ratelimit-1s";
    public string PrivateRateLimitRemaining = "x-ratelimit-remaining-1s";

    public string IPBannedHeaderString = "retry-after";
    public string AuthenticatedCallsRateLimitTopic = "x-ratelimit-1m-auth";
    /// <summary>
    /// Method-and-path pairs charged against the per-second topic. Matching is exact string
    /// equality, so "/order/all" needs its own entry beside "/order".
    /// </summary>
    List<BitMexPrivateCall> PrivateRateLimitCalls = new List<BitMexPrivateCall>();
    public BitmexSyncContext(ExchangeName exchangeName, ILogger logger, RateLimitMonitor rateLimitMonitor) : base(exchangeName, logger, rateLimitMonitor)
    {
        // Sets the base-class SharedRateLimitTopic, which the unauthenticated branch of
        // GetRateLimitTopicsAndWeights reads.
        SharedRateLimitTopic = "x-ratelimit-1m-unauth";
        PrivateRateLimitCalls.Add(new BitMexPrivateCall(HttpMethod.POST, "/order"));
        PrivateRateLimitCalls.Add(new BitMexPrivateCall(HttpMethod.PUT, "/order"));
        PrivateRateLimitCalls.Add(new BitMexPrivateCall(HttpMethod.DELETE, "/order"));
        PrivateRateLimitCalls.Add(new BitMexPrivateCall(HttpMethod.DELETE, "/order/all"));

        PrivateRateLimitCalls.Add(new BitMexPrivateCall(HttpMethod.POST, "/position/isolate"));
        PrivateRateLimitCalls.Add(new BitMexPrivateCall(HttpMethod.POST, "/position/leverage"));
        PrivateRateLimitCalls.Add(new BitMexPrivateCall(HttpMethod.POST, "/position/transferMargin"));
        ShouldConsumeRateLimitsAndWait = true;
    }

    protected override Task<List<RateLimitTopicAndWeight>> GetRateLimitTopicsAndWeights(QueryParameters qp)
    {
        List<RateLimitTopicAndWeight> topicsAndWeights = new List<RateLimitTopicAndWeight>();

        // Exactly one of the two per-minute topics is charged, chosen by whether the call is
        // authenticated.
        if (qp.PerformAuthentication)
        {
            topicsAndWeights.Add(new RateLimitTopicAndWeight()
            {
                Topic = AuthenticatedCallsRateLimitTopic,
                Weight = 1,
                Shared = false
            });
        }
        else
        {
            topicsAndWeights.Add(new RateLimitTopicAndWeight()
            {
                Topic = SharedRateLimitTopic,
                Weight = 1,
                Shared = true
            });
        }

        // Adds a second entry on top of the per-minute one. For example, an authenticated DELETE
        // to "/order" yields the authenticated per-minute entry plus the per-second entry, while a
        // GET to "/order" yields only the first.
        if (PrivateRateLimitCalls.Any(x => qp.Method == x.Method && qp.EndPoint == x.EndPoint))
        {
            // Shared is left at its default here, unlike the two per-minute entries, which set it
            // explicitly.
            topicsAndWeights.Add(new RateLimitTopicAndWeight()
            {
                Topic = PrivateRateLimitTopic,
                Weight = 1
            });
        }

        return Task.FromResult(topicsAndWeights);
    }
}

/// <summary>
/// Plain pair of HTTP method and endpoint path, compared field by field against QueryParameters in
/// GetRateLimitTopicsAndWeights.
/// </summary>
public class BitMexPrivateCall
{
    public BitMexPrivateCall(HttpMethod method, string endPoint)
    {
        Method = method;
        EndPoint = endPoint;
    }

    public HttpMethod Method { get; set; }
    public string EndPoint { get; set; }
}
