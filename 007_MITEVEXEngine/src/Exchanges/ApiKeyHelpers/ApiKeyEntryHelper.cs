/*
 * Looks up Lighter mainnet account data during API key entry. It resolves an account index to its
 * L1 address and finds which key slot holds a given public key. It also reports whether a Lighter
 * signer can be loaded. Both lookups parse the id, send a GET through the inherited Request helper
 * and deserialize the body. They return null when the id is not numeric or the account or key is
 * absent.
 */
using System;
using System.Net.Http;
using System.Security;
using System.Threading.Tasks;
using Nethereum.Signer;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.HyperLiquid;
using MITEVEX.Engine.Exchanges.Lighter;
using MITEVEX.Engine.Exchanges.Lighter.LighterSigning;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using MITEVEX.Engine.Time;
using System.Net.Http.Json;

namespace MITEVEX.Engine.Exchanges.ApiKeyHelpers
{
    public class ApiKeyEntryHelper : BranTheBuilder, IApiKeyEntryHelper
    {
        /// <summary>
        /// Built once per helper instance; its validation error is the text returned by
        /// GetLighterSignerValidationErrors.
        /// </summary>
        private LighterSigner _validationSigner = new LighterSigner();

        public async Task<string> TryGetLighterL1Address(string accountId)
        {
            // A non-numeric id such as "abc" returns null before any network call, while "42"
            // queries account index 42.
            if (!long.TryParse(accountId, out long accountIndex))
            {
                return null;
            }

            StringObjectPairCollection parameters = new StringObjectPairCollection();
            parameters.Add("by", "index");
            parameters.Add("value", accountIndex);

            var response = await Request(LighterMainnetHttpRequestor.LighterMainNetLiveURL, "/api/v1/account", parameters);
            LighterAccountsInfo info = SWSerializer.Deserialize<LighterAccountsInfo>(await response.Content.ReadAsStringAsync());

            if (info == null)
                return null;
            // The response can hold several accounts, so the one matching the parsed index is
            // picked out; no match gives null.
            LighterAccount account = LighterPrivateExchange.GetLighterAccount(info, accountIndex);
            if (account == null)
                return null;

            return account.L1Address;
        }

        public async Task<string> TryGetLighterKeyIndex(string accountId, string apiKey)
        {
            if (!long.TryParse(accountId, out long accountIndex))
                return null;

            StringObjectPairCollection parameters = new StringObjectPairCollection();
            parameters.Add("account_index", accountIndex);

            var response = await Request(LighterMainnetHttpRequestor.LighterMainNetLiveURL, "/api/v1/apikeys", parameters);
            LighterApiKeysInfo info = SWSerializer.Deserialize<LighterApiKeysInfo>(await response.Content.ReadAsStringAsync());

            if (info == null)
                return null;

            short? index = LighterPrivateExchange.FindApiKeyIndex(info, apiKey);

            // Null when no key matches apiKey; otherwise the slot number as text, so slot 3
            // becomes "3".
            return index?.ToString();
        }

        public string GetLighterSignerValidationErrors()
        {
            return _validationSigner.GetValidationError();
        }
    }
}
