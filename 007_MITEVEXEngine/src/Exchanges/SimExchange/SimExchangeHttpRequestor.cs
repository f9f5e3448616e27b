/*
 * Sends HTTP requests for the simulated exchange to a local endpoint through one HttpClient
 * created in the constructor. Request turns POST into a UTF-8 JSON body, and GET and DELETE into a
 * URL-escaped query string appended to the endpoint; any other method throws
 * NotImplementedException. Successful responses are never turned into exchange errors. For failed
 * responses, the raw response text becomes the error JSON and is logged once.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels;
using System.Net.Http;
using HttpMethod = MITEVEX.Models.EngineModels.HttpMethod;

namespace MITEVEX.Engine.Exchanges.SimExchange;

public class SimExchangeHttpRequestor : HttpRequestorBase
{
    public SimExchangeHttpRequestor(ApiKey key, SyncContext syncContext, RestLogger restLogger, ExchangeServicePackage exchangeServicePackage)
        : base(key, syncContext, restLogger, exchangeServicePackage, true)
    {
        URL_TEST = "http://localhost:5000/api/";
        URL_LIVE = "http://localhost:5000/api/";
        
        // Both URL fields are assigned before BASE_URL is read to build the client's base address.
        _httpClient = new HttpClient
        {
            BaseAddress = new Uri(BASE_URL)
        };
    }

    protected override async Task<HttpResponseMessage> Request(QueryParameters parms)
    {
        if (parms.Method == HttpMethod.POST)
        {
            var content = new StringContent(parms.JsonToPost, System.Text.Encoding.UTF8, "application/json");
            return await _httpClient.PostAsync(parms.EndPoint, content);
        }
        else if (parms.Method == HttpMethod.GET)
        {
            var queryString = BuildQueryString(parms.Parameters.ToStringStringDictionary());
            return await _httpClient.GetAsync(parms.EndPoint + queryString);
        }
        else if (parms.Method == HttpMethod.DELETE)
        {
            var queryString = BuildQueryString(parms.Parameters.ToStringStringDictionary());
            return await _httpClient.DeleteAsync(parms.EndPoint + queryString);
        }
        else
        {
            throw new NotImplementedException("Unknown HttpMethod in " + GetType().Name);
        }
    }
    
    /// <summary>
    /// Escapes each key and value with Uri.EscapeDataString and joins the pairs with '&amp;'.
    /// Example: {a: "1", b: "x y"} gives "?a=1&amp;b=x%20y". An empty dictionary still yields "?",
    /// so the endpoint gets a bare trailing question mark.
    /// </summary>
    private static string BuildQueryString(Dictionary<string, string> parameters)
    {
        var sb = new System.Text.StringBuilder();
        foreach (var parameter in parameters)
        {
            var key = Uri.EscapeDataString(parameter.Key);
            var value = Uri.EscapeDataString(parameter.Value);
            if (sb.Length > 0)
            {
                sb.Append("&");
            }

            sb.Append(key);
            sb.Append("=");
            sb.Append(value);
        }

        return "?" + sb.ToString();
    }

    protected override void BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode<T>(
        QueryResponseBase<T> qrb, QueryParameters qp)
    {
    }

    protected override void BuildExchangeErrorIfThereIsInformationInResultGivenNon2xxStatusCode<T>(
        QueryResponseBase<T> qrb, QueryParameters qp)
    {
        // Exceptions raised inside this block are caught, so building the error does not throw to
        // the caller.
        try
        {
            qrb.ExchangeError.ExchangeErrorJson = qrb.ExchangeError.ExchangeErrorResponseString;
            if (!string.IsNullOrEmpty(qrb.ExchangeError.ExchangeErrorJson))
            {
                Logger.LogWarningMessageOnce(
                    $"SimExchange encountered a WebException - Please send logs so that the development team can handle this.",
                    qrb.ExchangeError.ExchangeErrorJson);
            }
        }
        catch (Exception)
        {
        }
    }
}
