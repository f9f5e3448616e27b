using System.Net.Http;
using MITEVEX.Engine.Logging;

namespace MITEVEX.Engine.Exchanges.Zapper;

/// <summary>
/// Posts GraphQL queries to Zapper's public API. Key.Id is the tracked wallet address; the Zapper
/// API key, when the account has one, travels in Key.Secret.
/// </summary>
public class ZapperHttpRequestor : HttpRequestorBase
{
	public ZapperHttpRequestor(Credentials.ApiKey key, SyncContext syncContext, RestLogger restLogger, ServicePackages.ExchangeServicePackage exchangeServicePackage) : base(key, syncContext, restLogger, exchangeServicePackage)
	{
		URL_LIVE = "https://public.zapper.xyz";
		URL_TEST = URL_LIVE;
	}

	protected override Task<HttpResponseMessage> Request(QueryParameters qp)
	{
		var request = CreateStandardRequestMessage(qp);
		if (!string.IsNullOrEmpty(Key.Secret))
		{
			request.Headers.Add("x-zapper-api-key", Key.Secret);
		}
		AddHeadersToRequestIfPresent(request, qp);
		AddJsonToPostIfNecessary(request, qp);
		return _httpClient.SendAsync(request);
	}

	protected override void BuildExchangeErrorIfThereIsInformationInResultGivenNon2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp)
	{
		qrb.ExchangeError.ExchangeErrorMessage = qrb.ExchangeError.ExchangeErrorResponseString;
	}
}
