/*
 * Checks whether a wallet or account has approved the builder or integrator fee on Lighter or
 * Hyperliquid, and builds a portal URL where the user can sign that approval.
 * HasSignedSandwichBuilderCode and GenerateSignBuilderCodeUrl dispatch by exchange and return null
 * for any other exchange. Lighter paths query the mainnet REST API for account, API key and nonce
 * data. The Lighter URL generator then signs an approve-integrator transaction with the user's
 * secret and embeds it in the query string. Request is the shared GET helper, which the derived
 * ApiKeyEntryHelper reuses with one HttpClient per instance.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Threading.Tasks;

using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.HyperLiquid;
using MITEVEX.Engine.Exchanges.Lighter;
using MITEVEX.Engine.Exchanges.Lighter.LighterSigning;
using MITEVEX.Engine.Time;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using Version = System.Version;

namespace MITEVEX.Engine.Exchanges.ApiKeyHelpers
{
    public class BranTheBuilder : IBranTheBuilder
    {
        private readonly ILogger _logger;

        /// <summary>
        /// 
        /// This only really works for mainnet.
        /// 
        /// </summary>
        public Task<bool?> HasSignedSandwichBuilderCode(ExchangeSite site, ExchangeName exchange, string walletAddressOrAccountNumber)
        {
            // Instance entry point for the interface; all the work is in the static version.
            return HasSignedBuilderCodeInternal(site, exchange, walletAddressOrAccountNumber);
        }

        /// <summary>
        /// Static so it can run without an instance; null means unknown or unsupported, which
        /// callers can tell apart from a false answer.
        /// </summary>
        internal static Task<bool?> HasSignedBuilderCodeInternal(ExchangeSite site, ExchangeName exchange, string walletAddressOrAccountNumber)
        {
            switch (exchange)
            {
                case ExchangeName.Lighter:
                    return HasApprovedLighterIntegrator(site, walletAddressOrAccountNumber);
                case ExchangeName.Hyperliquid:
                    return HasSignedHyperLiquidBuilderCode(site, walletAddressOrAccountNumber);
            }

            return Task.FromResult<bool?>(null);
        }

        private static async Task<bool?> HasApprovedLighterIntegrator(ExchangeSite site, string walletAddressOrAccountNumber)
        {
            // Test sites return null because the queries below only go to mainnet.
            if (site == ExchangeSite.Test)
                return null;

            // If the Lighter signer cannot be loaded, the check returns null rather than false.
            LighterSigner signer = new LighterSigner();
            if (!string.IsNullOrEmpty(signer.GetValidationError()))
                return null;

            if (!long.TryParse(walletAddressOrAccountNumber, out long accountIndex))
                return null;

            // Uses its own client because a static method cannot reach the instance _httpClient.
            using var httpClient = new HttpClient();
            StringObjectPairCollection parameters = new StringObjectPairCollection();
            parameters.Add("by", "index");
            parameters.Add("value", accountIndex);
            string url = WebRequestHelpers.CreateURL(LighterMainnetHttpRequestor.LighterMainNetLiveURL, "/api/v1/account", parameters);

            // Asks for HTTP/2 but allows the connection to negotiate a lower version.
            using var request = new HttpRequestMessage
            {
                Version = new Version(2, 0),
                VersionPolicy = HttpVersionPolicy.RequestVersionOrLower
            };

            // Execute the request normally (may fall back to HTTP/1.1 if HTTP/2 not supported)
            request.RequestUri = new Uri(url);
            request.Method = HttpMethod.Get;

            var response = await httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
            LighterAccountsInfo info = SWSerializer.Deserialize<LighterAccountsInfo>(await response.Content.ReadAsStringAsync());

            if (info == null)
                return null;

            LighterAccount account = LighterPrivateExchange.GetLighterAccount(info, accountIndex);
            if (account == null)
                return null;

            // The approval decision is delegated once the matching account has been found by
            // index.
            return LighterPrivateExchange.HasApprovedSandwichAsIntegrator(account);
        }

        private static async Task<bool?> HasSignedHyperLiquidBuilderCode(ExchangeSite site, string walletAddressOrAccountNumber)
        {
            if (site == ExchangeSite.Test)
                return null;

            using var httpClient = new HttpClient();

            string baseUrl = "";


            // Test was already rejected above, so any site other than Live gets the test URL.
            if (site == ExchangeSite.Live)
            {
                baseUrl = HyperLiquidHttpRequestor.HyperLiquidLiveUrl;
            }
            else
            {
                baseUrl = HyperLiquidHttpRequestor.HyperLiquidTestUrl;
            }

            StringObjectPairCollection parameters = new StringObjectPairCollection();
            parameters.Add("type", "maxBuilderFee");
            // Both addresses are lowercased before being sent.
            parameters.Add("user", walletAddressOrAccountNumber.ToLower());
            parameters.Add("builder", HyperLiquidPrivateExchange.BuilderAddress.ToLower());
            string url = WebRequestHelpers.CreateURL(baseUrl, "/info", parameters);

            var request = new HttpRequestMessage
            {
                Version = new Version(2, 0),
                VersionPolicy = HttpVersionPolicy.RequestVersionOrLower
            };
            request.RequestUri = new Uri(url);
            request.Method = HttpMethod.Post;
            // The same parameters also go into a JSON body as string values, besides the query
            // string already built into url.
            request.Content = new StringContent(SWSerializer.Serialize(parameters.ToStringStringDictionary()), Encoding.UTF8, "application/json");

            var response = await httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
            var strVal = await response.Content.ReadAsStringAsync();
            // The body is parsed as a nullable decimal.
            decimal? result = SWSerializer.Deserialize<decimal?>(strVal);

            // A value of 10 or more counts as signed, and anything else returns false. For
            // example, "12" gives true, while "5" or a null body gives false. This path never
            // returns null once the request completes.
            if (result.HasValue && result.Value >= 10)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        // for now I am going to hardcode the URL because as part of the UI we don't want to send API keys and secreats around probably.
        // also creating a service for this seems excessive given the UI part blah blah.
        public Task<string> GenerateSignBuilderCodeUrl(ExchangeName exchangeName, string key, string secret = "", string thirdEntry = "")
        {
            switch (exchangeName)
            {
                case ExchangeName.Lighter:
                    // thirdEntry carries the Lighter account index. A null is mapped to empty,
                    // which then fails parsing and gives a null URL.
                    return GenerateLighterSignBuilderCodeUrl(exchangeName, key, secret, thirdEntry ?? string.Empty);
                case ExchangeName.Hyperliquid:
                    // Hyperliquid needs only the wallet address, so the secret and thirdEntry are
                    // ignored.
                    return GenerateHyperLiquidSignBuilderCodeUrl(key);
            }

            return Task.FromResult<string>(null);
        }

        private Task<string> GenerateHyperLiquidSignBuilderCodeUrl(string apiKey)
        {
            // The key is appended as given, without escaping, as the expectedAddress query value.
            return Task.FromResult(
                string.Concat(
                    "https://trading-portal.example/hyperliquid-builder-code?expectedAddress=", apiKey));
        }

        private async Task<string> GenerateLighterSignBuilderCodeUrl(ExchangeName exchangeName, string apiKey, string secret, string accountId)
        {
            string url = null;

            // An empty or non-numeric account id returns null before any request is made.
            if (!long.TryParse(accountId, out long accountIndex))
            {
                return null;
            }

            // apiKey is ApiPublicKey - fetch API Key index from Lighter
            StringObjectPairCollection parameters = new StringObjectPairCollection();
            parameters.Add("account_index", accountIndex);
            // apiKey is the public key. Its slot index from this call is needed both for the nonce
            // query and for signing.
            var apiKeysResponse = await Request(LighterMainnetHttpRequestor.LighterMainNetLiveURL, "/api/v1/apikeys", parameters);
            LighterApiKeysInfo apiKeysInfo = SWSerializer.Deserialize<LighterApiKeysInfo>(await apiKeysResponse.Content.ReadAsStringAsync());

            if (apiKeysInfo == null)
                return null;

            short? apiIndex = LighterPrivateExchange.FindApiKeyIndex(apiKeysInfo, apiKey);
            // The key is not registered on this account, so nothing can be signed.
            if (!apiIndex.HasValue)
                return null;

            parameters = new StringObjectPairCollection();
            parameters.Add("by", "index");
            parameters.Add("value", accountIndex);
            // The account is fetched only for its L1 address, which becomes expectedAddress in the
            // URL.
            var accountsResponse = await Request(LighterMainnetHttpRequestor.LighterMainNetLiveURL, "/api/v1/account", parameters);
            LighterAccountsInfo info = SWSerializer.Deserialize<LighterAccountsInfo>(await accountsResponse.Content.ReadAsStringAsync());

            if (info == null)
                return null;

            LighterAccount account = LighterPrivateExchange.GetLighterAccount(info, accountIndex);
            if (account == null)
                return null;

            parameters = new StringObjectPairCollection();
            parameters.Add("account_index", accountIndex);
            parameters.Add("api_key_index", apiIndex.Value);
            // Nonces are tracked per account and key slot, so this call must come after the slot
            // lookup.
            var nonceResponse = await Request(LighterMainnetHttpRequestor.LighterMainNetLiveURL, "/api/v1/nextNonce", parameters);
            LighterNextNonce nextNonceInfo = SWSerializer.Deserialize<LighterNextNonce>(await nonceResponse.Content.ReadAsStringAsync());

            // Without a nonce the transaction cannot be signed, so null is returned.
            if (nextNonceInfo == null || !nextNonceInfo.Nonce.HasValue)
                return null;

            // The approval expires five years from now, stored as UTC milliseconds; all other
            // values are fixed.
            LighterApproveIntegrator request = new LighterApproveIntegrator
            {
                IntegratorIndex = 732858L,
                MaxPerpsTakerFee = 100,
                MaxPerpsMakerFee = 100,
                MaxSpotTakerFee = 100,
                MaxSpotMakerFee = 100,
                ApprovalExpiry = TimeUtils.MillisecondsFromDateTimeUTC(SWDateTime.UTCNow.AddYears(5)),
                ApiKeyIndex = apiIndex.Value,
                AccountIndex = accountIndex,
                Nonce = nextNonceInfo.Nonce.Value
            };

            // The signer is validated before Init, and a load failure gives null rather than an
            // exception.
            LighterAuthenticationManager signer = new LighterAuthenticationManager();
            if (!string.IsNullOrEmpty(signer.GetValidationError()))
            {
                return null;
            }

            // Init takes the user's secret and the found key slot. The signed result supplies both
            // the transaction body and the message the wallet must sign.
            signer.Init(LighterMainnetHttpRequestor.LighterMainNetLiveURL, secret, 304, apiIndex.Value, accountIndex);
            LighterSignedTx signedApproval = signer.CreateSignApproveIntegrator(request);

            // Each payload goes UTF-8, then Base64, then percent-escaped, because Base64's '+',
            // '/' and '=' would otherwise be misread in a query string.
            string txInfo = Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(signedApproval.TxInfo)));
            string txMessageToSign = Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(signedApproval.MessageToSign)));
            url = $"https://trading-portal.example/lighter-integrator?expectedAddress={account.L1Address}&accountIndex={accountIndex}&txInfo={txInfo}&txMessageToSign={txMessageToSign}";

            return url;
        }

        /// <summary>
        /// One client per instance, reused by every Request call, including those from
        /// ApiKeyEntryHelper.
        /// </summary>
        private readonly HttpClient _httpClient = new HttpClient();

        /// <summary>
        /// Turns the parameters into a query string and sends a GET. It returns as soon as the
        /// headers arrive, without checking the status code. Callers read and deserialize the body
        /// themselves and own the returned response.
        /// </summary>
        protected async Task<HttpResponseMessage> Request(string restUrl, string endpoint, StringObjectPairCollection parameters)
        {
            string url = WebRequestHelpers.CreateURL(restUrl, endpoint, parameters);
            var request = new HttpRequestMessage
            {
                Version = new Version(2, 0),
                VersionPolicy = HttpVersionPolicy.RequestVersionOrLower
            };
            request.RequestUri = new Uri(url);
            request.Method = HttpMethod.Get;

            var response = await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);

            return response;
        }

    }
}
