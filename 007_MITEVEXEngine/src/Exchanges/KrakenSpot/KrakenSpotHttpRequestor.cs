/*
 * Signs and sends REST requests. Request accepts only GET and POST, and routes every POST through
 * a one-slot semaphore so that time-based nonces go out in order. For authenticated calls,
 * ExecuteRequest adds a nonce, a form or JSON body, and API-Key/API-Sign headers before sending.
 * The signature is HMAC-SHA512, keyed with the base64-decoded secret, over the endpoint bytes
 * followed by SHA-256 of nonce plus body. The error overrides parse the exchange's "code:message"
 * error strings, log offline and nonce problems once, and report rate-limit messages to
 * SyncContext.
 */
using System.Net.Http;
using System.Buffers;
using System.Net;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Utilities;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.WebService.Models;
using HttpMethod = MITEVEX.Models.EngineModels.HttpMethod;

namespace MITEVEX.Engine.Exchanges.KrakenSpot;

public class KrakenSpotHttpRequestor : HttpRequestorBase
{
	/// <summary>
	/// One slot shared by all POSTs on this requestor; GET requests never take it.
	/// </summary>
	private SemaphoreSlim _nonceSemaphore = new SemaphoreSlim(1, 1);

	public KrakenSpotHttpRequestor(
		ApiKey key,
		SyncContext syncContext,
		RestLogger restLogger,
		ExchangeServicePackage exchangeServicePackage) : base(key, syncContext, restLogger, exchangeServicePackage, true)
	{
		URL_TEST = "https://api.kraken.com";
		URL_LIVE = "https://api.kraken.com";
	}

	/// <summary>We implement client-side locking to ensure nonces are not sent out of order.</summary>
	protected override async Task<HttpResponseMessage> Request(QueryParameters qp)
	{
		// Any other method throws before a nonce is created or anything is sent.
		if (qp.Method != HttpMethod.Get && qp.Method != HttpMethod.Post)
		{
			throw new NotImplementedException(
				"Only GET and POST requests have been implemented. Please submit logs and ask a developer to tend to this.");
		}

		if (qp.Method == HttpMethod.Post)
		{
			// The slot is held until SendAsync returns headers, so a later POST cannot carry a
			// newer nonce yet arrive first.
			await _nonceSemaphore.WaitAsync();
			try
			{
				return await ExecuteRequest(qp);
			}
			finally
			{
				_nonceSemaphore.Release();
			}
		}
		else
		{
			return await ExecuteRequest(qp);
		}
	}
	
	private async Task<HttpResponseMessage> ExecuteRequest(QueryParameters qp)
	{
		using var request = CreateStandardRequestMessage(qp, true);

		// Unauthenticated requests get no body and no nonce here.
		if (qp.PerformAuthentication)
		{
			string postData = AddAuthenticationHeadersAndReturnPostData(qp);
			// A body from JsonToPost is sent as JSON; otherwise the URL-encoded parameters are
			// sent as a form.
			var mediaType = string.IsNullOrEmpty(qp.JsonToPost) ? 
				"application/x-www-form-urlencoded" : "application/json";
			
			request.Content = new StringContent(postData, Encoding.UTF8, mediaType);
		}

		AddHeadersToRequestIfPresent(request, qp);
		WaitForSynchronizedSendOperationsIfNecessary(qp);

		return await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
	}

	private string AddAuthenticationHeadersAndReturnPostData(QueryParameters qp)
	{
		string timestamp = GetServerUtcMillisecondsEstimate().ToString();
		// The nonce is the estimated server time in milliseconds. It is added to Parameters before
		// the body is built, so the form body contains it.
		qp.Parameters.Add("nonce", timestamp);

		string postData = GetPostDataFromJsonOrParams(qp, timestamp);

		// The same timestamp string prefixes the hashed data; for GET the body is empty, so only
		// the nonce is hashed.
		byte[] hashedPostData = ComputeSHA256(timestamp + postData);
		string uriEncodedSignature = ComputeSignature(qp.EndPoint, hashedPostData);

		qp.Headers.Add("API-Key", Key.Id);
		qp.Headers.Add("API-Sign", uriEncodedSignature);

		return postData;
	}

	private string GetPostDataFromJsonOrParams(QueryParameters qp, string timestamp)
	{
		if (qp.Method == HttpMethod.Get)
		{
			// GET sends no body.
			return "";
		}

		if (!string.IsNullOrEmpty(qp.JsonToPost))
		{
			return AddNonceAndReturnJsonToPost(qp, timestamp);
		}

		return GetQueryString(qp.Parameters);
	}

	private byte[] ComputeSHA256(string data)
	{
		int dataByteCount = Encoding.UTF8.GetByteCount(data);
		// Rent can return a larger array, so hashing is limited to dataByteCount. The buffer is
		// cleared on return so signed content is not left in the pool.
		byte[] dataBuffer = ArrayPool<byte>.Shared.Rent(dataByteCount);

		try
		{
			Encoding.UTF8.GetBytes(data, 0, data.Length, dataBuffer, 0);

			using (var sha256 = SHA256.Create())
			{
				return sha256.ComputeHash(dataBuffer, 0, dataByteCount);
			}
		}
		finally
		{
			ArrayPool<byte>.Shared.Return(dataBuffer, true);
		}
	}

	private string ComputeSignature(string endpoint, byte[] sha256Hash)
	{
		int endpointByteCount = Encoding.UTF8.GetByteCount(endpoint);
		// For example, a 20-byte endpoint plus the 32-byte SHA-256 hash gives 52 bytes to sign.
		int totalBufferSize = endpointByteCount + sha256Hash.Length;

		byte[] concatenatedBuffer = ArrayPool<byte>.Shared.Rent(totalBufferSize);

		try
		{
			Encoding.UTF8.GetBytes(endpoint, 0, endpoint.Length, concatenatedBuffer, 0);
			// The hash is placed directly after the endpoint bytes, at offset endpointByteCount.
			Buffer.BlockCopy(sha256Hash, 0, concatenatedBuffer, endpointByteCount, sha256Hash.Length);

			// A secret that is not valid base64 makes Convert.FromBase64String throw
			// FormatException.
			using (var hmac = new HMACSHA512(Convert.FromBase64String(Key.Secret)))
			{
				return Convert.ToBase64String(hmac.ComputeHash(concatenatedBuffer, 0, totalBufferSize));
			}
		}
		finally
		{
			ArrayPool<byte>.Shared.Return(concatenatedBuffer, true);
		}
	}

	private string AddNonceAndReturnJsonToPost(QueryParameters qp, string nonce)
	{
		// Handle batch operations with nonce injection
		if (qp.EndPoint.EndsWith("AddOrderBatch"))
		{
			var batchPlacement = DeserializeObject<KrakenSpotBatchPlacement>(
				qp.JsonToPost, qp, nameof(AddNonceAndReturnJsonToPost));
			batchPlacement.Nonce = nonce;
			return SWSerializer.SerializeIgnoreNull(batchPlacement);
		}

		if (qp.EndPoint.EndsWith("CancelOrderBatch"))
		{
			var batchCancel = DeserializeObject<KrakenSpotBatchOrderCancel>(
				qp.JsonToPost, qp, nameof(AddNonceAndReturnJsonToPost));
			batchCancel.Nonce = nonce;
			return SWSerializer.SerializeIgnoreNull(batchCancel);
		}

		throw new NotImplementedException(
			"Unknown batch order type in KrakenSpotHttpRequestor. Please submit logs and ask a developer to tend to this.");
	}
	
	protected override async Task PerformLoggingAndCheckRateLimitsExceededOnExchangeException<T>(
		QueryResponseBase<T> qrb, QueryParameters qp)
	{
		// Matching is by lowercase substring. Because of the branch order, nonce and offline
		// messages are only logged and never counted as rate-limit hits.
		if (qrb.ExchangeError.ExchangeErrorMessage != null &&
		    qrb.ExchangeError.ExchangeErrorMessage.ToLower().Contains("invalid nonce"))
		{
			await Logger.LogWarningMessageOnce(
				message:
				"KrakenSpot API Error: Invalid nonce. For more information visit: https://support.kraken.com/hc/en-us/articles/360001148063.",
				o: null);
		}
		else if (qrb.ExchangeError.ExchangeErrorMessage != null &&
		         qrb.ExchangeError.ExchangeErrorMessage.ToLower().Contains("service unavailable"))
		{
			await Logger.LogWarningMessageOnce(
				message:
				$"The KrakenSpot matching engine or API is currently offline.",
				o: null);
		}
		else if (qrb.ExchangeError.ExchangeErrorMessage != null)
		{
			if (qrb.ExchangeError.ExchangeErrorMessage.ToLower().Contains("rate limit exceeded") ||
			    qrb.ExchangeError.ExchangeErrorMessage.ToLower().Contains("throttled"))
			{
				// Only messages containing "rate limit exceeded" or "throttled" notify
				// SyncContext, passing the key and requestor ids.
				SyncContext.RateLimitsExceeded(Key.UniqueId, HttpRequestorId, qp);
			}
		}
	}

	protected override void BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp)
	{
		var kFormat =
			DeserializeObject<KrakenSpotResponse<object>>(qrb.ResultJson, qp,
				nameof(BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode));
		// A 2xx response can still carry a non-empty error array, and that array is treated as a
		// failure.
		if (kFormat.Errors.Count() != 0)
		{
			PopulateExchangeErrorFromQueryParameters(qp, qrb,
				nameof(BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode));
			// All errors are kept joined by "|", but only the first one is parsed below.
			qrb.ExchangeError.ExchangeErrorJson = string.Join("|", kFormat.Errors);
			// For example, "EOrder:Insufficient funds" splits into "EOrder" and "Insufficient
			// funds", and SetExchangeErrorMessageAndCode receives the second segment before the
			// first.
			var jsonArray2 = kFormat.Errors[0].Split(':');
			if (jsonArray2.Count() < 2)
			{
				// With no colon, the error keeps only its joined JSON, with no message or code
				// set.
				return;
			}
			qrb.ExchangeError
				.SetExchangeErrorMessageAndCode(ExchangeName.KrakenSpot, jsonArray2[1], jsonArray2[0],
					_exchangeServicePackage.ExchangeErrorHelper);
			if (jsonArray2.Length > 2)
			{
				// A third segment is appended, so "EGeneral:Invalid arguments:volume" gives
				// "Invalid arguments: volume"; any further segments are dropped.
				qrb.ExchangeError.ExchangeErrorMessage += ": " + jsonArray2[2];
			}
		}
	}

	protected override void BuildExchangeErrorIfThereIsInformationInResultGivenNon2xxStatusCode<T>(
		QueryResponseBase<T> qrb, QueryParameters qp)
	{
		try
		{
			// For non-2xx responses the raw body is copied as the error JSON and nothing is parsed
			// into a message or code.
			qrb.ExchangeError.ExchangeErrorJson = qrb.ExchangeError.ExchangeErrorResponseString;
			if (!string.IsNullOrEmpty(qrb.ExchangeError.ExchangeErrorJson))
			{
				if (qrb.ExchangeError.ExchangeErrorJson?.ToLower().Contains("service unavailable") ?? false)
				{
					Logger.LogWarningMessageOnce(
						message:
						$"The KrakenSpot matching engine or API is currently offline.",
						o: null);
				}
				else
				{
					// Any non-empty body that is not an offline notice is logged once with the
					// body attached.
					Logger.LogWarningMessageOnce(
						message:
						$"KrakenSpot encountered a WebException with JSON - Please send logs so that the development team can handle this.",
						o: qrb.ExchangeError.ExchangeErrorJson);
				}
			}
		}
		catch (Exception)
		{
			
		}
	}
}
