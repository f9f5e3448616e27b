/*
 * Sends REST calls to Binance's spot, USDT-margined, coin-margined, portfolio-margined and options
 * APIs through one requestor class; the subclasses change only the base URLs and HttpRequestorId.
 * Request signs authenticated calls by adding timestamp and recvWindow, then a signature over the
 * resulting query string, and puts the key id in a header. Response headers feed per-key or shared
 * rate-limit counters on the shared SyncContext. Error bodies are parsed into ExchangeError, and
 * 429 and 418 responses are reported to SyncContext as rate-limit breaches and IP bans.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.GeneralFeedback;
using MITEVEX.Models.Logging;
using MITEVEX.WebService.Models;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;

namespace MITEVEX.Engine.Exchanges.Binance;

public class BinanceSpotHttpRequestor : HttpRequestorBase
{
    /// <summary>
    /// Sent as the recvWindow parameter on every signed request; subclasses inherit the same value.
    /// </summary>
    protected long _recvWindow;

    public BinanceSyncContext BinanceSyncContext
    {
        get { return (BinanceSyncContext)SyncContext; }
    }

    private bool _isPrivate;

    public BinanceSpotHttpRequestor(ApiKey key, SyncContext syncContext, RestLogger restLogger, ExchangeServicePackage exchangeServicePackage, bool isPrivate)
        : base(key, syncContext, restLogger, exchangeServicePackage, true)
    {
        URL_TEST = "https://testnet.binance.vision";
        URL_LIVE = "https://api.binance.com";
        _recvWindow = 10000;
        // HttpRequestorId tags each RateLimitUsed and RateLimitsExceeded report, so each subclass
        // overwrites it to keep its limits apart from the spot ones.
        HttpRequestorId = ExchangeInstrumentKind.Spot.ToString();
        _isPrivate = isPrivate;
        _httpClient.DefaultRequestHeaders.ExpectContinue = true;
    }

    public override async Task Init(bool writeFinalLogMessage = false)
    {
        await base.Init(writeFinalLogMessage);
        if (_isPrivate)
        {
            // Runs only after base Init, and only for private requestors, so that SyncContext
            // knows this key's UniqueId before per-key rate limits are reported against it.
            await SyncContext.RegisterPrivateApiKeyUniqueIdForRateLimits(Key.UniqueId);
        }
    }

    protected override async Task<HttpResponseMessage> Request(QueryParameters qp)
    {
        if (qp.PerformAuthentication)
        {
            // Must run before the message is built, because the signature and timestamp are added
            // to qp.Parameters, from which the request is created.
            AddAuthenticationHeaders(qp);
        }
        using HttpRequestMessage request = CreateStandardRequestMessage(qp);
        AddHeadersToRequestIfPresent(request, qp);
        WaitForSynchronizedSendOperationsIfNecessary(qp);
        // ResponseHeadersRead returns as soon as headers arrive, so the body is read later by the
        // caller.
        return await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
    }

    private void AddAuthenticationHeaders(QueryParameters qp)
    {
        // A missing id or secret throws before any parameter is changed, so an unsigned call never
        // goes out with a partial signature.
        if (string.IsNullOrEmpty(Key.Id) || string.IsNullOrEmpty(Key.Secret))
        {
            throw new Exception("API Key & Secret required for authenticated calls");
        }
        string timestamp = GetServerUtcMillisecondsEstimate().ToString();
        // AddOrOverride means a reused QueryParameters, such as on a retry, gets a fresh timestamp
        // rather than a duplicate key.
        qp.Parameters.AddOrOverride("timestamp", timestamp);
        qp.Parameters.AddOrOverride("recvWindow", _recvWindow);
        //remove any signature first
        qp.Parameters.RemovePairWithKey("signature");
        string queryString = GetQueryString(qp.Parameters);
        string signature;
        // The secret's format picks the scheme: an ED25519 private key gives a base64 signature,
        // escaped because it may hold characters such as '+' or '/'; any other secret is used as
        // an HMAC-SHA256 key with a hex result.
        if (SWCryptographyService.IsED25519PrivateKey(Key.Secret))
        {
            try
            {
                var privateKeyBytes = SWCryptographyService.ExtractED25519PrivateKeyBytes(Key.Secret);
                var dataBytes = Encoding.ASCII.GetBytes(queryString);
                // Sign and convert signature to base64, then URL encode
                byte[] signatureBytes = SWCryptographyService.SignED25519(privateKeyBytes, dataBytes);
                signature = Uri.EscapeDataString(Convert.ToBase64String(signatureBytes));
            }
            catch (Exception ex)
            {
                // Only the inner message is kept, so callers see one exception type for any
                // ED25519 key or signing failure.
                throw new Exception($"ED25519 signing failed: {ex.Message}");
            }
        }
        else
        {
            signature = ComputeHMACSHA256Signature(queryString, Key.Secret!, SignatureFormat.HexWithoutDashes);
        }

        // Added after signing, so the signature covers every other parameter but not itself.
        qp.Parameters.AddOrOverride("signature", signature);
        qp.Headers.AddOrOverride("X-MBX-APIKEY", Key.Id!);
    }

    protected override async Task ParseRateLimitsAndSetOnSyncContext(Dictionary<string, string> headers, QueryParameters parms)
    {
        List<RateLimitUsed> rates = new();
        foreach (KeyValuePair<string, string> header in headers)
        {
            var keyLower = header.Key.ToLower();
            // Only x-mbx headers with integer values count; x-mbx-used-weight is skipped. For
            // example, a header "X-MBX-ORDER-COUNT-10S: 3" becomes a RateLimitUsed with topic
            // "x-mbx-order-count-10s" and used 3.
            if (keyLower.StartsWith("x-mbx") && keyLower != "x-mbx-used-weight" && int.TryParse(header.Value, out int used))
            {
                string apiKeyUniqueId = "";
                // A header matching SharedRateLimitTopic is recorded with an empty key id, so it
                // counts toward a limit shared by all keys; every other topic is charged to this
                // key's UniqueId.
                if (keyLower != SyncContext.SharedRateLimitTopic)
                {
                    apiKeyUniqueId = Key.UniqueId;
                }
                var rate = new RateLimitUsed(apiKeyUniqueId, HttpRequestorId, keyLower, used);
                rates.Add(rate);
            }
        }
        // Skipping the update when nothing matched leaves existing counters untouched for
        // responses without rate-limit headers.
        if (rates.Count > 0)
        {
            await SyncContext.UpdateRateLimits(rates);
        }
    }

    public override void PopulateExchangeErrorFromQueryParameters(QueryParameters qp, QueryResponseBase qrb, [CallerMemberName] string callingMemberName = "")
    {
        if (qrb.ExchangeError == null)
        {
            // Callers may pass a response with no error yet, so one is created before fields are
            // filled in.
            qrb.ExchangeError = new ExchangeError();
        }
        qrb.ExchangeError.ApiKey = Key;
        qrb.ExchangeError.CallingMethodName = callingMemberName;
        qrb.ExchangeError.Base_URL = BASE_URL;
        if (qp != null)
        {
            qrb.ExchangeError.EndPoint = qp.EndPoint;
            qrb.ExchangeError.HttpMethod = qp.Method;
            qrb.ExchangeError.PerformAuthentication = qp.PerformAuthentication;
            qrb.ExchangeError.Parameters = qp.Parameters;
            qrb.ExchangeError.Headers = new StringObjectPairCollection();
            //make sure to not copy across the api key in error
            foreach (var header in qp.Headers ?? new StringObjectPairCollection())
            {
                // The key header is left out so stored or logged errors never carry the API key
                // id; other headers are copied as they are.
                if (header.Key == "X-MBX-APIKEY") continue;
                qrb.ExchangeError.Headers.Add(header);
            }
        }
    }

    /// <summary>
    /// Left empty because the spot and futures APIs are treated as successful whenever the status
    /// is 2xx; only the options subclass looks inside a 2xx body.
    /// </summary>
    protected override void BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp)
    {
    }

    protected override void BuildExchangeErrorIfThereIsInformationInResultGivenNon2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp)
    {
        //to prevent infinite recursion - when an exception occurs in this method it will end up back here
        if (!string.IsNullOrEmpty(qrb.ExchangeError!.ExchangeErrorResponseString))
        {
            // Any failure while parsing, including a body that is not the expected JSON, is
            // swallowed, leaving ExchangeError with whatever was set before the failure.
            try
            {
                //Binance puts error message info in Get Response
                qrb.ExchangeError.ExchangeErrorJson = qrb.ExchangeError.ExchangeErrorResponseString;
                Binance_ErrorPayload responsePayload = DeserializeObject<Binance_ErrorPayload>(qrb.ExchangeError.ExchangeErrorJson, qp, nameof(BuildExchangeErrorIfThereIsInformationInResultGivenNon2xxStatusCode));
                qrb.ExchangeError.SetExchangeErrorMessageAndCode(
                    ExchangeName.Binance,
                    responsePayload.Message,
                    responsePayload.Code.ToString(),
                    _exchangeServicePackage.ExchangeErrorHelper
                    );
                //If we exceed API rate limits we will get a TooManyRequests error
                if (qrb.ExchangeError.HttpStatusCode == HttpStatusCode.TooManyRequests)
                {
                    // Reports the breach against this key and requestor so SyncContext can hold
                    // back further sends.
                    SyncContext.RateLimitsExceeded(Key.UniqueId, HttpRequestorId, qp);
                }
                //check for Ip Ban
                if (qrb.ExchangeError.HttpStatusCode == (HttpStatusCode)418)
                {
                    //e.g. [{"code":-1003,"msg":"Way too many requests; IP banned until 1600878853516. Please use WebSocket Streams for live updates to avoid bans."}]
                    string msg = qrb.ExchangeError.ExchangeErrorMessage!;
                    // Cuts the ban time out of the message: from "until", up to the first ".",
                    // then "until " is removed. For a message "...banned until 123. Please..."
                    // this gives "123". If "until" is absent, Substring throws and the catch below
                    // ends the parsing.
                    msg = msg.Substring(msg.IndexOf("until"));
                    msg = msg.Substring(0, msg.IndexOf("."));
                    msg = msg.Replace("until ", "").Trim();
                    if (long.TryParse(msg, out var epoch))
                    {
                        // The parsed number is read as Unix milliseconds; a non-numeric result
                        // skips the ban notice.
                        DateTime banTimeUtc = TimeUtils.DateTimeFromMilliseconds(epoch);
                        SyncContext.IPBanned(banTimeUtc);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}

/// <summary>
/// Uses all signing, rate-limit and error handling of the spot requestor; only the endpoints and
/// requestor id differ.
/// </summary>
public class BinanceUSDTMarginedHttpRequestor : BinanceSpotHttpRequestor
{
    public BinanceUSDTMarginedHttpRequestor(ApiKey key, SyncContext syncContext, RestLogger restLogger, ExchangeServicePackage exchangeServicePackage, bool isPrivate)
        : base(key, syncContext, restLogger, exchangeServicePackage, isPrivate)
    {
        URL_TEST = "https://testnet.binancefuture.com";
        URL_LIVE = "https://fapi.binance.com";
        HttpRequestorId = ExchangeInstrumentKind.USDTMarginedFuture.ToString();
    }
}

public class BinanceCoinMarginedHttpRequestor : BinanceSpotHttpRequestor
{
    public BinanceCoinMarginedHttpRequestor(ApiKey key, SyncContext syncContext, RestLogger restLogger, ExchangeServicePackage exchangeServicePackage, bool isPrivate)
        : base(key, syncContext, restLogger, exchangeServicePackage, isPrivate)
    {
        URL_TEST = "https://testnet.binancefuture.com"; //Binance API developer tools
        URL_LIVE = "https://dapi.binance.com"; //Binance Api Developer Tools
        HttpRequestorId = ExchangeInstrumentKind.CoinMarginedFuture.ToString();
    }
}

public class BinancePortfolioMarginedHttpRequestor : BinanceSpotHttpRequestor
{
    public BinancePortfolioMarginedHttpRequestor(ApiKey key, SyncContext syncContext, RestLogger restLogger, ExchangeServicePackage exchangeServicePackage, bool isPrivate)
        : base(key, syncContext, restLogger, exchangeServicePackage, isPrivate)
    {
        URL_TEST = "https://testnet.binancefuture.com"; //Binance API developer tools
        URL_LIVE = "https://papi.binance.com"; //Binance Api Developer Tools
        // Gives this requestor a distinct id, since keeping the inherited spot id would make its
        // rate-limit reports collide with the spot requestor's.
        HttpRequestorId = "PortfolioMargined"; //this isnt used anywhere but is required to not overwrite another HttpRequestor (which is set in the base class)
    }
}

public class BinanceOptionsHttpRequestor : BinanceSpotHttpRequestor
{
    public BinanceOptionsHttpRequestor(ApiKey key, SyncContext syncContext, RestLogger restLogger, ExchangeServicePackage exchangeServicePackage, bool isPrivate)
        : base(key, syncContext, restLogger, exchangeServicePackage, isPrivate)
    {
        URL_TEST = "https://testnet.binanceops.com"; //as found on Binance's Api Developer tools - other urls exist but these work for our options endpoints
        URL_LIVE = "https://vapi.binance.com";
        HttpRequestorId = "Options"; //this isnt used anywhere but is required to not overwrite another HttpRequestor (which is set in the base class)
    }

    protected override void BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp)
    {
        // The options API can return a 2xx status whose body still holds a failure, so the body is
        // deserialised as a generic response and its message checked.
        Binance_Options_Response_Base<object> result = DeserializeObject<Binance_Options_Response_Base<object>>(qrb.ResultJson!, qp, nameof(BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode));
        // Any message other than exactly "success" is treated as an error, including a missing
        // message.
        if (result.Message != "success")
        {
            // Fills request details first, which also creates ExchangeError if it is null, so the
            // next line can set its message and code.
            PopulateExchangeErrorFromQueryParameters(qp, qrb, nameof(BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode));
            qrb.ExchangeError.SetExchangeErrorMessageAndCode(ExchangeName.Binance, result.Message, result.Code.ToString(), _exchangeServicePackage.ExchangeErrorHelper);
            qrb.ExchangeError.ExchangeErrorJson = qrb.ResultJson; //store exactly what came back from Binance
        }
    }
}
