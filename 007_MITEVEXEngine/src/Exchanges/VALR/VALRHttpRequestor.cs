/*
 * Sends REST calls to the VALR API and signs the private ones. Request builds a standard message
 * from the query parameters. When authentication is wanted, AddAuthenticationHeaders first puts a
 * timestamp, the key id and an HMAC-SHA512 signature into qp.Headers, so the next header-copy step
 * carries them onto the message. SignRequest is public so the market data provider can sign its
 * web socket handshake the same way. Credentials come from valr.json through
 * InitPublicHttpRequestor, and non-2xx bodies are parsed into the exchange error when they match
 * VALR's error shape.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System;
using System.Buffers;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using HttpMethod = MITEVEX.Models.EngineModels.HttpMethod;

namespace MITEVEX.Engine.Exchanges.VALR
{
	public class VALRHttpRequestor : HttpRequestorBase
	{
		public VALRHttpRequestor(
			ApiKey key,
			SyncContext syncContext, 
			RestLogger restLogger,
			ExchangeServicePackage exchangeServicePackage)
			: base(key, syncContext, restLogger, exchangeServicePackage, true)
		{
			URL_TEST = "";
			// All requests are built against this base address.
			URL_LIVE = "https://api.valr.com";
		}

		/// <summary>
		/// Loads the key id and secret from valr.json in the application base directory into the
		/// shared Key. Authenticated REST calls and the socket headers both read Key later, so this
		/// must run before them.
		/// </summary>
		public void InitPublicHttpRequestor()
		{
			var target = Path.Combine(AppContext.BaseDirectory, "valr.json");
			try
			{
				// The full path is resolved before the read so that the warning below can show the
				// user the exact location.
				target = Path.GetFullPath(target);
				var valrKey = SWSerializer.Deserialize<VALR_Key>(File.ReadAllText(target), null);
				Key.Id = valrKey.Id;
				Key.Secret = valrKey.Secret;
			}
			catch (Exception e)
			{
				Logger.Warn($"VALR requires a private key to connect to the web socket. Please populate a valr.json file at {target} with \"Id\" and \"Secret\" properties");
				// After logging the hint, the original exception is rethrown so the caller still
				// sees the failure.
				throw;
			}
		}

		protected override async Task<HttpResponseMessage> Request(QueryParameters qp)
        {
            // The second argument is false here, and the body is attached below only for POST and
            // PUT.
            HttpRequestMessage? request = CreateStandardRequestMessage(qp,false);
            try
            {
                if (qp.PerformAuthentication)
                {
                    // This must run before AddHeadersToRequestIfPresent, because it writes into
                    // qp.Headers and not into the message itself.
                    AddAuthenticationHeaders(qp);
                }

                AddHeadersToRequestIfPresent(request, qp);
                if (qp.Method == HttpMethod.POST || qp.Method == HttpMethod.PUT)
                {
                    // An empty or null JsonToPost sends no content at all, which matches
                    // SignRequest leaving the body out of the signature in that case.
                    if (!string.IsNullOrEmpty(qp.JsonToPost))
                        request.Content = new StringContent(qp.JsonToPost, Encoding.UTF8, "application/json");
                }
                WaitForSynchronizedSendOperationsIfNecessary(qp);
                // With ResponseHeadersRead the call returns once the headers arrive. The finally
                // block runs only after this await completes, so the message is not disposed while
                // it is still being sent.
                return await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
            }
            finally
            {
                request?.Dispose();
            }
        }

        private void AddAuthenticationHeaders(QueryParameters qp)
		{
			// Both parts of the key are needed: the id goes into a header and the secret is the
			// HMAC key.
			if (string.IsNullOrEmpty(Key.Id) || string.IsNullOrEmpty(Key.Secret))
				throw new Exception("API Key & Secret required for authenticated calls");

			// API Timestamp
			string timestamp = TimeUtils.MillisecondsFromDateTimeUTC(SWDateTime.UTCNow).ToString();
			// The same path and query string that is sent is also signed, so the server can
			// rebuild the same pre-hash.
			string urlMethodAndParameters = CreateURLMethodAndParameters(qp.EndPoint, qp.Parameters);
			// The timestamp used here is the same one sent in X-VALR-TIMESTAMP. Signing and
			// sending different values would make the signature fail to match.
			string signed = SignRequest(Key.Secret, timestamp, qp.Method.ToString(), urlMethodAndParameters, qp.JsonToPost);

			// append authentication headers to the request parameters
			qp.Headers.AddOrOverride("X-VALR-API-KEY", Key.Id);
			// AddOrOverride replaces any values left from an earlier attempt with the same
			// QueryParameters, so a retry gets fresh signature and timestamp headers.
			qp.Headers.AddOrOverride("X-VALR-SIGNATURE", signed);
			qp.Headers.AddOrOverride("X-VALR-TIMESTAMP", timestamp);
		}

		/// <summary>
		/// The pre-hash is timestamp, then upper-cased verb, then path, then body. For example,
		/// timestamp "123", verb "get" and path "/v1/public/pairs" give "123GET/v1/public/pairs".
		/// </summary>
		public string SignRequest(string apiKeySecret, string timestamp, string verb, string path, string body = "")
		{
			// create pre-hash variable from which we will create hashed address
			var sbPrehash = new StringBuilder();
			sbPrehash.Append(timestamp);
			// Upper-casing means callers can pass the verb in any case and still produce the same
			// signature.
			sbPrehash.Append(verb.ToUpper());
			sbPrehash.Append(path);

			// include body in pre-hash calc only if body has data, ensures we dont partake in placebo body behavior when body is null
			if (!string.IsNullOrEmpty(body)) sbPrehash.Append(body);

			var prehash = sbPrehash.ToString();

			// hash pre-hash variable using HMAC with apiKeySecret as signature key
			return ComputeHMACSHA512Signature(prehash, apiKeySecret);
		}

		/// <summary>
		/// Hashes the UTF-8 bytes of payload with the UTF-8 bytes of secret as the key, and returns
		/// the digest as lowercase hex.
		/// </summary>
		private string ComputeHMACSHA512Signature(string payload, string secret)
		{
			// Calculate the required buffer size
			int secretSizeInBytes = Encoding.UTF8.GetByteCount(secret);
			int payloadSizeInBytes = Encoding.UTF8.GetByteCount(payload);

			// Rent buffer from the pool
			var payloadBytes = ArrayPool<byte>.Shared.Rent(payloadSizeInBytes);
			try
			{
				// Allocate secret bytes (stackalloc can be used only for small buffers)
				var secretBytes = Encoding.UTF8.GetBytes(secret);

				// Encode the payload directly into the rented buffer
				Encoding.UTF8.GetBytes(payload, 0, payload.Length, payloadBytes, 0);

				// Perform HMAC-SHA512 hashing
				using (var hmac = new HMACSHA512(secretBytes))
				{
					// The offset and length limit the hash to exactly the encoded payload,
					// whatever the rented array's size.
					var hash = hmac.ComputeHash(payloadBytes, 0, payloadSizeInBytes);
					return ToHexString(hash);
				}
			}
			finally
			{
				// Return the buffer to the pool
				ArrayPool<byte>.Shared.Return(payloadBytes, clearArray: true);
			}
		}

		/// <summary>
		/// Each byte becomes two lowercase hex characters, so the 64-byte SHA-512 digest becomes a
		/// 128-character string. For example, byte 10 gives "0a".
		/// </summary>
		private string ToHexString(byte[] hash)
		{
			var hex = new StringBuilder(hash.Length * 2);
			foreach (var b in hash)
			{
				hex.Append(b.ToString("x2")); // "x2" converts each byte to a two-character hex string.
			}
			return hex.ToString();
		}

		/// <summary>
		/// For this exchange, a 2xx response is never turned into an exchange error.
		/// </summary>
		protected override void BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp)
		{
			//do nothing
		}
		protected override void BuildExchangeErrorIfThereIsInformationInResultGivenNon2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp)
		{
			// The raw response text is kept as the error JSON even when it cannot be parsed below.
			qrb.ExchangeError.ExchangeErrorJson = qrb.ExchangeError.ExchangeErrorResponseString;
			if (!string.IsNullOrEmpty(qrb.ExchangeError.ExchangeErrorResponseString))
			{
				try
				{
					// VALR's error body is read for its message and numeric code. The code is
					// passed on as a string together with the exchange name.
					var error = DeserializeObject<VALR_Error_Payload>(qrb.ExchangeError.ExchangeErrorJson, qp);
					qrb.ExchangeError.SetExchangeErrorMessageAndCode(ExchangeName.VALR, error.Message, error.Code.ToString(), _exchangeServicePackage.ExchangeErrorHelper);
				}
				catch (Exception e)
				{					
					//do nothing
				}
			}		
		}

		/// <summary>
		/// Deserialization target for valr.json, whose two properties are copied into Key.
		/// </summary>
		private class VALR_Key
		{
			public string Id { get; set; }
			public string Secret { get; set; }
		}
    }
}
