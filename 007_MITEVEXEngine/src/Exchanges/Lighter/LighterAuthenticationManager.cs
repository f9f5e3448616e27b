/*
 * Builds signed Lighter exchange requests and cached auth tokens around one LighterSigner that
 * both classes share. LighterAuthenticationManager.Init must run first: it sets up the signer
 * client and copies the API key and account indexes into the token provider, which refuses to
 * issue tokens until then. RequestAuthToken builds a token string only when none is cached or the
 * cached one is close to expiry, and hands out the cached string otherwise. Each Create/Amend
 * method maps a request object onto a signer call and, in most paths, escapes '+' in the returned
 * TxInfo.
 */
using MITEVEX.Utilities;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.Lighter
{
    /// <summary>
    /// Hands out one cached auth token and replaces it when it is missing or about to expire;
    /// AccountIndex, ApiKeyIndex and Initialized are set by LighterAuthenticationManager.Init.
    /// </summary>
    internal class LighterAuthTokenProvider
    {
        private const int _authCreationTimeBufferMins = 10;
        private const int _authTokenxpiryTimeBufferMins = 30;

        /// <summary>
        /// Allows one caller at a time, so concurrent requests cannot each build a new token or
        /// overwrite the cached one.
        /// </summary>
        private readonly SemaphoreSlim _authTokenSemaphore = new SemaphoreSlim(1);
        private readonly LighterSigning.LighterSigner _signer;

        private LighterAuthToken _authToken;

        internal long AccountIndex;
        internal short ApiKeyIndex;
        internal bool Initialized;

        internal LighterAuthTokenProvider(LighterSigning.LighterSigner signer)
        {
            _signer = signer;
        }

        internal async Task<string> RequestAuthToken()
        {
            await _authTokenSemaphore.WaitAsync();

            try
            {
                // Checked inside the lock, so a call racing Init either sees the flag or throws.
                if (!Initialized)
                {
                    throw new Exception("Lighter Auth Token requested before LighterAuthTokenProvider was initialized.");
                }

                if (_authToken == null || _authToken.IsExpired())
                {

                    var dt = MITEVEX.Engine.Time.SWDateTime.UTCNow;
                    dt = dt.AddHours(8); // Lighter uses UTC 8 for some reason.
                    
                    // The deadline is 10 minutes earlier than the shifted time: for a UTC now of
                    // 12:00, dt is 20:00 and the deadline is the second count for 19:50.
                    var deadlineSec = MITEVEX.Core.Utilities.TimeUtils.SecondsFromDateTimeUTC(dt.AddMinutes(-_authCreationTimeBufferMins));
                    var createdAuthToken = _signer.CreateAuthToken(deadlineSec, ApiKeyIndex, AccountIndex);
                    // The new token is parsed here, so a string without four colon-separated
                    // fields throws and the previous token stays cached.
                    _authToken = new LighterAuthToken(createdAuthToken, _authTokenxpiryTimeBufferMins);
                }

                return _authToken.ToString();
            }
            finally
            {
                // In finally, so a throw from the init check, the signer or parsing still frees
                // the lock for later callers.
                _authTokenSemaphore.Release();
            }
        }

        /// <summary>
        /// Parsed form of a token string "expiry:account:apiKey:hash"; ToString rebuilds that same
        /// layout.
        /// </summary>
        private class LighterAuthToken
        {
            public long Expirey { get; }
            public long AccountIndex { get; }
            public short ApiKeyIndex { get; }
            public string Hash { get; }

            private int _expiryTimeBufferMins;

            internal LighterAuthToken(string authString, int expiryTimeBufferMins = 0)
            {
                // Exactly three colons means exactly four fields after Split; long.Parse or
                // short.Parse still throws if the first three are not whole numbers.
                if (authString.Count(x => x == ':') != 3)
                {
                    throw new Exception("Unexpected format for Lighter Auth Token.");
                }

                var splitVals = authString.Split(':');

                Expirey = long.Parse(splitVals[0]);
                AccountIndex = long.Parse(splitVals[1]);
                ApiKeyIndex = short.Parse(splitVals[2]);
                Hash = splitVals[3];

                _expiryTimeBufferMins = expiryTimeBufferMins;
            }

            public override string ToString()
            {
                return $"{Expirey}:{AccountIndex}:{ApiKeyIndex}:{Hash}";
            }

            internal bool IsExpired()
            {
                // Counts the token as expired once now plus the buffer passes Expirey; with the
                // 30-minute buffer, a token expiring at 19:50 is replaced from 19:20 on.
                var comparisonTime = MITEVEX.Core.Utilities.TimeUtils.SecondsFromDateTimeUTC(MITEVEX.Engine.Time.SWDateTime.UTCNow.AddMinutes(_expiryTimeBufferMins));
                return Expirey < comparisonTime;
            }
        }
    }

    /// <summary>
    /// Owns the signer and the token provider; all signing methods use the indexes stored by Init,
    /// except CreateSignApproveIntegrator.
    /// </summary>
    internal class LighterAuthenticationManager
    {
        internal long _accountIndex { get; private set; }
        internal short _apiKeyIndex { get; private set; }

        internal LighterAuthTokenProvider AuthTokenProvider { get; set; }

        private readonly LighterSigning.LighterSigner _signer;

        internal LighterAuthenticationManager()
        {
            _signer = new LighterSigning.LighterSigner();
            AuthTokenProvider = new LighterAuthTokenProvider(_signer);
        }

        /// <summary>
        /// Call before any signing or token request; the provider's Initialized flag is set only
        /// after the signer client is created, so a throw from CreateClient leaves it false.
        /// </summary>
        internal void Init(string url, string keySecret, int chainId, short apiKeyIndex, long accountIndex)
        {
            _apiKeyIndex = apiKeyIndex;
            _accountIndex = accountIndex;
            _signer.CreateClient(url, keySecret, chainId, _apiKeyIndex, _accountIndex);

            AuthTokenProvider.ApiKeyIndex = _apiKeyIndex;
            AuthTokenProvider.AccountIndex = _accountIndex;
            AuthTokenProvider.Initialized = true;
        }

        /// <summary>
        /// With updateEncoding false, TxInfo is returned exactly as the signer produced it.
        /// </summary>
        internal LighterSigning.LighterSignedTx CreateOrder(LighterPlaceOrderInfo lPOI, bool updateEncoding = true)
        {
            var signedTx = _signer.SignCreateOrder(lPOI.MarketIndex, lPOI.ClientOrderIndex, lPOI.BaseAmount, lPOI.Price, lPOI.IsAsk,
                lPOI.OrderType, lPOI.TimeInForce, lPOI.ReduceOnly, lPOI.TriggerPrice, lPOI.OrderExpiry, lPOI.IntegratorAccountIndex,
                lPOI.IntegratorFeeInHundredthsOfBps, lPOI.IntegratorFeeInHundredthsOfBps, lPOI.SkipNonce, lPOI.Nonce, _apiKeyIndex, _accountIndex);

            if (updateEncoding)
            {
                UpdateTxInfoEncoding(signedTx);
            }

            return signedTx;
        }

        internal LighterSigning.LighterSignedTx AmendOrder(LighterAmendOrderInfo lAOI)
        {
            var signedTx = _signer.SignModifyOrder(lAOI.MarketIndex, lAOI.orderIndex, lAOI.BaseAmount, lAOI.Price, lAOI.TriggerPrice,
                lAOI.IntegratorAccountIndex, lAOI.IntegratorFeeInHundredthsOfBps, lAOI.IntegratorFeeInHundredthsOfBps,
                lAOI.SkipNonce, lAOI.Nonce, _apiKeyIndex, _accountIndex);

            UpdateTxInfoEncoding(signedTx);

            return signedTx;
        }

        internal LighterSigning.LighterSignedTx CreateCancelOrder(LighterOrderInfo lOI, bool updateEncoding = true)
        {
            var signedTx = _signer.SignCancelOrder(lOI.MarketIndex, lOI.OrderIndex,
                lOI.SkipNonce, lOI.Nonce, _apiKeyIndex, _accountIndex);

            if (updateEncoding)
            {
                UpdateTxInfoEncoding(signedTx);
            }

            return signedTx;
        }

        internal LighterSigning.LighterSignedTx CreateUpdateMarginAndLeverage(LighterUpdateMarginAndLeverage lUML)
        {
            var signedTx = _signer.SignUpdateLeverage(lUML.MarketIndex, lUML.InitialMarginFraction, lUML.MarginMode,
                lUML.SkipNonce, lUML.Nonce, _apiKeyIndex, _accountIndex); ;

            UpdateTxInfoEncoding(signedTx);

            return signedTx;
        }

        /// <summary>
        /// Uses the ApiKeyIndex and AccountIndex carried by the request, not the ones from Init,
        /// and leaves TxInfo unescaped.
        /// </summary>
        internal LighterSigning.LighterSignedTx CreateSignApproveIntegrator(LighterApproveIntegrator lAI)
        {
            return _signer.SignApproveIntegrator(lAI.IntegratorIndex, lAI.MaxPerpsTakerFee, lAI.MaxPerpsMakerFee,
                lAI.MaxSpotTakerFee, lAI.MaxSpotMakerFee, lAI.ApprovalExpiry, lAI.SkipNonce, lAI.Nonce, lAI.ApiKeyIndex, lAI.AccountIndex);
        }

        internal LighterSigning.LighterSignedTx CreateTransfer(LighterTransfer lT)
        {
            long assetRouteFrom = 0; // zero if transfering regular assetes to another regular assets.
            var usersAuthKey = "0x" + new string('0', 64); // Std wants 40 bytes of users auth password, but LTR docs says use 32 byte string of zeros.
            var signedTx = _signer.SignTransfer(lT.ToAccountIndex, lT.AssetIndex, lT.FromAssetType, lT.ToAssetType, lT.Amount, assetRouteFrom, usersAuthKey,
                lT.SkipNonce, lT.Nonce, _apiKeyIndex, _accountIndex);

            UpdateTxInfoEncoding(signedTx);

            return signedTx;
        }

        /// <summary>
        /// In URL and form encoding a raw '+' reads as a space, so it is written as %2B so the
        /// value arrives unchanged.
        /// </summary>
        private void UpdateTxInfoEncoding(LighterSigning.LighterSignedTx signedTx)
        {
            signedTx.TxInfo = signedTx.TxInfo.Replace("+", "%2B");
        }

        internal string GetValidationError()
        {
            return _signer.GetValidationError();
        }
    }
}
