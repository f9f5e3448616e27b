/*
 * Sends HTTP requests to the explorer endpoint, setting JSON accept and browser-like headers on
 * every request. When a query's headers contain the multipart Content-Type pair, each parameter is
 * sent as a UTF-8 JSON-typed form part named by its key. Responses are returned once headers
 * arrive, before the body is read. For non-2xx replies it tries to fill the error message and code
 * from the error JSON; 2xx bodies are never checked for errors.
 */
using System.Net.Http;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;

namespace MITEVEX.Engine.Exchanges.Lighter;

internal class LighterExplorerHttpRequestor : HttpRequestorBase
{
    /// <summary>
    /// Callers add this exact pair to a query's headers to switch the request body to multipart
    /// form data.
    /// </summary>
    internal static StringObjectPair MultipartFormDataHeader = new StringObjectPair("Content-Type", "multipart/form-data");


    public LighterExplorerHttpRequestor(ApiKey key, SyncContext syncContext,
        RestLogger restLogger, ExchangeServicePackage exchangeServicePackage) : base(key, syncContext, restLogger, exchangeServicePackage, true)
    {
        URL_LIVE = "https://explorer.elliot.ai/";
    }

    protected override async Task<HttpResponseMessage> Request(QueryParameters qp)
    {
        qp.Headers.AddOrOverride("accept", "application/json");
        qp.Headers.AddOrOverride("Accept", "application/json");
        qp.Headers.AddOrOverride("user-agent", "Mozilla/5.0");
        qp.Headers.AddOrOverride("accept-language", "en-US,en;q=0.9");

        // Detection needs both the header name and the value to match this pair.
        var isMultipartFormDataQuery = qp.Headers.Contains(MultipartFormDataHeader);

        using var request = CreateStandardRequestMessage(qp, isMultipartFormDataQuery);

        if (isMultipartFormDataQuery)
        {
            var content = new MultipartFormDataContent();
            foreach (var p in qp.Parameters)
                content.Add(new StringContent(p.Value?.ToString() ?? string.Empty, global::System.Text.Encoding.UTF8, "application/json"), p.Key);

            request.Content = content;
        }

        // Set additional headers
        AddHeadersToRequestIfPresent(request, qp);

        // Send the request
        return await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
    }


    #region QueryReply

    /// <summary>
    /// Empty, so a 2xx reply never becomes an exchange error here.
    /// </summary>
    protected override void BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode<T>(QueryResponseBase<T> qrb,
        QueryParameters? qp)
    {
    }
    

    protected override void BuildExchangeErrorIfThereIsInformationInResultGivenNon2xxStatusCode<T>(
        QueryResponseBase<T> qrb, QueryParameters? qp)
    {
        try
        {
            // If the error JSON cannot be parsed, the exception is caught and ignored, and the
            // message and code stay as they were.
            var result = SWSerializer.Deserialize<LighterRestResponseBase>(qrb.ExchangeError.ExchangeErrorJson);
            if (result != null)
            {
                qrb.ExchangeError.ExchangeErrorMessage = result.Message;
                qrb.ExchangeError.ExchangeErrorCode = result.Code.ToString();
            }
        }
        catch (Exception)
        {
        }
    }

    #endregion
}
