/*
 * Sends REST requests about one wallet address to the balance service. Every request appends the
 * key's Id, URL-escaped, as the addr query parameter. When the query asks for authentication, a
 * bearer header carrying the key from settings is added. Keys for the Test site are refused at
 * construction, so only the live URL is ever set. A non-2xx response keeps its raw body text as
 * the error message.
 */
using System.Net.Http;
using MITEVEX.Engine.Logging;

namespace MITEVEX.Engine.Exchanges.Trezor
{
	public class TrezorHttpRequestor : HttpRequestorBase
	{
		private readonly string _blockonomics_Api = Settings.ComSettings.Data.Blockonomics_Key;
		public TrezorHttpRequestor(Credentials.ApiKey key, SyncContext syncContext, RestLogger restLogger, MITEVEX.Engine.ServicePackages.ExchangeServicePackage exchangeServicePackage) : base(key, syncContext, restLogger, exchangeServicePackage, initialiseHttpClient: true)
		{
			if (Key.Site == WebService.Models.ExchangeSite.Test)
			{
				throw new Exception("Trezor accounts does not support a Test site");
			}

			URL_LIVE = "https://www.blockonomics.co/api";
		}

		protected override async Task<HttpResponseMessage> Request(QueryParameters qp)
		{
			// Key.Id is sent as the address; escaping keeps characters such as '+' or '/' from
			// breaking the query string.
			var assetToEscape = Uri.EscapeDataString(Key.Id);

			var request = new HttpRequestMessage
			{
				Method = WebRequestHelpers.ConvertToHttpMethod(qp.Method),
				RequestUri = new Uri(BASE_URL + qp.EndPoint + "?addr=" + assetToEscape)
			};

			try
			{
				// Only queries flagged for authentication carry the settings key; other queries go
				// out with no Authorization header.
				if (qp.PerformAuthentication)
				{
					request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", _blockonomics_Api);
				}

				// ResponseHeadersRead returns once the headers arrive, so the caller reads the
				// body from the returned message.
				var successResponse = await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
				return successResponse;
			}
			finally
			{
				request?.Dispose();
			}
		}

		protected override void BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp)
		{
		}

		protected override void BuildExchangeErrorIfThereIsInformationInResultGivenNon2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp)
		{
			// The raw response text is copied as-is into the message shown for the error.
			qrb.ExchangeError.ExchangeErrorMessage = qrb.ExchangeError.ExchangeErrorResponseString;
		}
	}
}
