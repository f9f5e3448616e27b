using System.Net;

namespace MITEVEX.Engine.Exchanges
{
    /// <summary>
    /// A reply with a non-2xx status, with the body the server sent.
    /// </summary>
    public class HttpResponseException : Exception
    {
        public HttpStatusCode StatusCode { get; }
        public string ResponseContent { get; }

        public HttpResponseException(HttpStatusCode statusCode, string responseContent)
            : base($"The server answered {(int)statusCode} {statusCode}: {responseContent}")
        {
            StatusCode = statusCode;
            ResponseContent = responseContent;
        }
    }
}
