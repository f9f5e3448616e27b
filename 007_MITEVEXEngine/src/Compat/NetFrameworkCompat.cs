// Members of newer .NET that the engine calls and that net48 lacks.
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;

namespace System.Net.Http
{
    public enum HttpVersionPolicy
    {
        RequestVersionOrLower,
        RequestVersionOrHigher,
        RequestVersionExact,
    }

    /// <summary>
    /// On net48 pooled connections are managed by ServicePoint; the lifetimes are applied to the
    /// connection lease of each request's service point.
    /// </summary>
    public class SocketsHttpHandler : HttpClientHandler
    {
        public TimeSpan PooledConnectionLifetime { get; set; } = Timeout.InfiniteTimeSpan;
        public TimeSpan PooledConnectionIdleTimeout { get; set; } = TimeSpan.FromMinutes(1);

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var servicePoint = ServicePointManager.FindServicePoint(request.RequestUri);
            servicePoint.ConnectionLeaseTimeout = PooledConnectionLifetime == Timeout.InfiniteTimeSpan ? -1 : (int)PooledConnectionLifetime.TotalMilliseconds;
            servicePoint.MaxIdleTime = (int)PooledConnectionIdleTimeout.TotalMilliseconds;
            return base.SendAsync(request, cancellationToken);
        }
    }
}

namespace System.Security.Cryptography.X509Certificates
{
    public static class X509CertificateLoader
    {
        public static X509Certificate2 LoadCertificate(byte[] data) => new X509Certificate2(data);
    }
}

namespace MITEVEX.Engine
{
    public static class NetFrameworkCompat
    {
        extension(HttpStatusCode)
        {
            public static HttpStatusCode TooManyRequests => (HttpStatusCode)429;
            public static HttpStatusCode UnavailableForLegalReasons => (HttpStatusCode)451;
        }

        /// <summary>
        /// net48 sends HTTP/1.1 only, whatever the policy.
        /// </summary>
        extension(HttpRequestMessage request)
        {
            public HttpVersionPolicy VersionPolicy { get => HttpVersionPolicy.RequestVersionOrLower; set { } }
        }

        /// <summary>
        /// net48 sockets validate through ServicePointManager, so the callback applies process-wide.
        /// </summary>
        extension(System.Net.WebSockets.ClientWebSocketOptions options)
        {
            public System.Net.Security.RemoteCertificateValidationCallback RemoteCertificateValidationCallback
            {
                get => ServicePointManager.ServerCertificateValidationCallback;
                set => ServicePointManager.ServerCertificateValidationCallback = value;
            }
        }

        extension(DateTime)
        {
            public static DateTime UnixEpoch => new(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        }

        extension(Environment)
        {
            public static long TickCount64 => Environment.TickCount & int.MaxValue;
        }

        extension(Task task)
        {
            public bool IsCompletedSuccessfully => task.Status == TaskStatus.RanToCompletion;
        }
    }
}
