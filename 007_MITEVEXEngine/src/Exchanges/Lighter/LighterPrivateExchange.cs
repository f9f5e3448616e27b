/*
 * Connects one exchange account, identified by an account index parsed from the API key record, to
 * the exchange's REST and private websocket feeds. It signs and sends order, cancel, amend,
 * leverage and transfer transactions, and keeps per-account rate-limit models. Init has to run
 * first: it resolves the L1 address and API key index, initialises the signing auth manager, seeds
 * the nonce, subscribes to the account transaction channel and builds rate-limit buckets from the
 * account tier. Transaction methods share one nonce counter behind a semaphore. Their results
 * arrive later on the account_tx channel and are cached by transaction hash for the TryGet
 * methods, with REST lookups by hash as a fallback.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.ApiKeyHelpers;
using MITEVEX.Engine.Exchanges.Lighter.LighterSigning;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ApiKeyDTO = MITEVEX.Models.DTO.Private.ApiKeyDTO;

namespace MITEVEX.Engine.Exchanges.Lighter
{
    /// <summary>
    /// One instance is created per API key. The constructor only parses the key and wires objects
    /// together, and the transaction methods depend on state that Init fills in.
    /// </summary>
    public class LighterPrivateExchange : PrivateExchangeBase
    {
        /// <summary>
        /// Tier of the account, chosen from the tier name returned by accountLimits. It decides
        /// which tier-specific topics CreateRateLimitModel builds, and whether order transactions
        /// are charged to VolumeQuota or to TxDefault.
        /// </summary>
        private enum LighterAccountType
        {
            Standard = 0,
            Plus = 1,
            Premium = 2
        }

        /// <summary>
        /// Chain id given to the auth manager in Init and to the stand-alone signer in
        /// ValidateApiKey when their signing clients are created.
        /// </summary>
        internal const int MainNetChainId = 304;

        /// <summary>
        /// Account index that approved-integrator entries are matched against, and the integrator
        /// that RevokeIntegrator signs a zero approval for.
        /// </summary>
        internal const long IntegratorAccountIndex = 732858;
        /// <summary>
        /// Minimum fee ceiling, in hundredths of a basis point, that each of the four
        /// approved-integrator fee fields must reach; 100 means 1 bps.
        /// </summary>
        internal const int IntegratorMaxFeeInHundredthsOfBps = 100;
        internal const int IntegratorExpireyYears = 5;

        /// <summary>
        /// Upper bound for the nonce: GetNextNonce throws rather than return a value above it, so
        /// the key can send no further transactions once it is passed.
        /// </summary>
        private const long _maxLighterSkipNonceValue = 140_737_488_355_326;

        /// <summary>
        /// Copied from the account record during Init; it stays 0 until then.
        /// </summary>
        internal int InitialAccountTradingMode = 0;
        /// <summary>
        /// Parsed from the key's ThirdEntry in the constructor; every REST query and websocket
        /// subscription in this class is scoped by it.
        /// </summary>
        internal long AccountIndex { get; init; }
        internal bool IsMainAccount { get; private set; }
        /// <summary>
        /// Set only from a non-null answer of the builder-code check in Init; it stays false if
        /// that check returns null or throws.
        /// </summary>
        internal bool HasApprovedIntegrator { get; private set; }

        private LighterMainnetHttpRequestor _mainNetRequestor;
        private LighterPrivateDataWebSocket _lighterPrivateDataWebSocket;

        /// <summary>
        /// Each set holds the callbacks for one private websocket channel, and its size decides
        /// when that channel is opened or closed. Notification works on a ToList copy, so callbacks
        /// can be added or removed while a fan-out is running.
        /// </summary>
        private ConcurrentHashSet<Func<List<LighterAccountAssets>, Task>> _accountAllAssetsSubscribers = new ConcurrentHashSet<Func<List<LighterAccountAssets>, Task>>();
        private ConcurrentHashSet<Func<List<LighterUserStats>, Task>> _userStatsSubscribers = new ConcurrentHashSet<Func<List<LighterUserStats>, Task>>();
        private ConcurrentHashSet<Func<List<LighterPosition>, Task>> _accountAllPositionsSubscribers = new ConcurrentHashSet<Func<List<LighterPosition>, Task>>();
        private ConcurrentHashSet<Func<List<LighterUserOrder>, Task>> _accountAllOrdersSubscribers = new ConcurrentHashSet<Func<List<LighterUserOrder>, Task>>();
        private ConcurrentHashSet<Func<List<LighterUserTrade>, Task>> _accountAllTradesSubscribers = new ConcurrentHashSet<Func<List<LighterUserTrade>, Task>>();

        /// <summary>
        /// Place-order results keyed by transaction hash, filled by HandleTxUpdate and read by
        /// TryGetPlaceOrderFeedback. The tuple holds the order id, which is null when the exchange
        /// reported an error, and the placement feedback.
        /// </summary>
        private SWConcDictionary<string, (string, LighterOrderPlacementFeedback)> _accountOrderHashToOrderId = new SWConcDictionary<string, (string, LighterOrderPlacementFeedback)>();
        /// <summary>
        /// Amend results (here) and cancel results (next map) are keyed by transaction hash. An
        /// empty string means the transaction succeeded and any other text is its error message; a
        /// missing key means no account_tx event for that hash has been seen.
        /// </summary>
        private SWConcDictionary<string, string> _accountAmendOrderHashToErrorMessage = new SWConcDictionary<string, string>();
        private SWConcDictionary<string, string> _accountCancelOrderHashToErrorMessage = new SWConcDictionary<string, string>();

        /// <summary>
        /// Holds the signing client and the auth token provider. The websocket receives its token
        /// provider in the constructor, and Init configures the manager with the URL, secret, chain
        /// id, key index and account index before Init makes any token-based request.
        /// </summary>
        private LighterAuthenticationManager _lighterAuthManager = new LighterAuthenticationManager();

        /// <summary>
        /// One-shot timer that its own callback re-arms every five minutes. Dispose clears the
        /// field, so a tick that is still running does not re-arm it.
        /// </summary>
        private Timer _rateLimitUpdateTimer;
        private LighterAccountType _lighterAccountType;

        private string _l1Address;
        /// <summary>
        /// Index of this key among the account's API keys, found by public key in Init. It is used
        /// for signing and for the nonce query, and it filters account_tx events down to those sent
        /// with this key.
        /// </summary>
        private short _apiKeyIndex;

        /// <summary>
        /// Serialises nonce assignment together with signing and sending, so transactions sent
        /// through these methods leave in the order of their nonces.
        /// </summary>
        private SemaphoreSlim _nonceSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Holds -1 until Init seeds it; GetNextNonce only ever moves it forward.
        /// </summary>
        private long _nonce = -1; // Using the last known nonce helps us keep calls to zero for transactions.
        
        /// <summary>
        /// Casts the shared sync context to its exchange-specific type; the cast throws
        /// InvalidCastException if the requestor carries a different context type.
        /// </summary>
        private LighterSyncContext _syncContext => (LighterSyncContext)Requestor.SyncContext;

        /// <summary>
        /// Throws at once when the key's third entry is not a whole number, so no instance exists
        /// without an account index.
        /// </summary>
        public LighterPrivateExchange(Bob bob, HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel)
            : base(bob, requestor, exchangeServicePackage, subWay, sWFunnel)
        {
            if (long.TryParse(Requestor.Key.ThirdEntry, out long accountIndex))
            {
                this.AccountIndex = accountIndex;
            }
            else
            {
                throw new Exception($"Could not parse account index {Requestor.Key.ThirdEntry} on Exchange {Bob.ExchangeName}. Account will not be loaded.");
            }

            _mainNetRequestor = new LighterMainnetHttpRequestor(Requestor.Key, Requestor.SyncContext, Requestor.RestLogger, _exchangeServicePackage);
            // The websocket routes every incoming message to ProcessWebSocketMessage and
            // authenticates through the auth manager's token provider, which Init configures
            // later.
            _lighterPrivateDataWebSocket = new LighterPrivateDataWebSocket(ProcessWebSocketMessage, _lighterAuthManager.AuthTokenProvider, Requestor.Key, this.Logger, _exchangeServicePackage, _sWFunnel);
        }

        /// <summary>
        /// The order of steps matters. The account record must supply the L1 address, and the key
        /// index must be known, before the auth manager is initialised. The auth manager must be
        /// initialised before the token-based accountLimits call. The tier must be stored before
        /// CreateRateLimitModel switches on it. Any failure other than in the builder-code check
        /// propagates to the caller.
        /// </summary>
        public override async Task Init()
        {
            LighterAccountsInfo accountsInfo = await GetLighterAccountsInfo();
            // GetLighterAccount returns null when the account list is missing or has no entry with
            // this index; Init treats that as fatal.
            LighterAccount lighterAccount = GetLighterAccount(accountsInfo, this.AccountIndex) ?? throw new Exception("LighterAccount not found");
            _l1Address = lighterAccount.L1Address;
            this.IsMainAccount = lighterAccount.AccountType == 0; // 0 = Main Account, 1 = Sub account
            _mainNetRequestor.SetL1Address(_l1Address);

            // The key's public id must appear in the account's apikeys list, because its index is
            // needed for signing, for the nonce query and for filtering transaction events.
            _apiKeyIndex = await GetApiKeyIndex() ?? throw new Exception("Lighter Api Key Index not found");
            this.InitialAccountTradingMode = lighterAccount.AccountTradingMode;

            // A non-empty validation error from the auth manager stops Init before the manager's
            // own Init is called.
            string validationError = _lighterAuthManager.GetValidationError();
            if (!string.IsNullOrEmpty(validationError))
            {
                throw new Exception($"Encountered auth manager validation error on Exchange {Requestor.Key.ExchangeName}. Validation Error: {validationError}");
            }

            _lighterAuthManager.Init(_mainNetRequestor.URL_LIVE, this.Requestor.Key.Secret, MainNetChainId, _apiKeyIndex, this.AccountIndex);

            // Errors from the builder-code check are logged and swallowed, so initialisation
            // continues and HasApprovedIntegrator keeps its previous value.
            try
            {
                bool? hasSignedBuilderCode = await BranTheBuilder.HasSignedBuilderCodeInternal(Requestor.Key.Site, Requestor.Key.ExchangeName, AccountIndex.ToString());
                if (hasSignedBuilderCode.HasValue)
                {
                    HasApprovedIntegrator = hasSignedBuilderCode.Value;
                }
            }
            catch (Exception ex)
            {
                await this.Logger.Error(ex, "Init");
            }

            // Seeds the nonce from the server. If the server returns no nonce, GetNextNonce runs
            // while _nonce is still -1, so it yields Math.Max(current ms, 0), which is the current
            // time in milliseconds.
            LighterNextNonce nextNonce = await GetNextLighterNonce();
            _nonce = nextNonce.Nonce ?? this.GetNextNonce();

            // The account_tx channel is opened unconditionally, because HandleTxUpdate fills the
            // place, amend and cancel feedback maps from it.
            await _lighterPrivateDataWebSocket.SubscribeToAccountAllTxs(SWSubscribeType.Subscribe, this.AccountIndex.ToString());

            // The tier has to be stored before CreateRateLimitModel, which switches on
            // _lighterAccountType. The effective staked LIT sets the size of the Premium send-tx
            // bucket.
            LighterAccountLimit lighterAccountLimits = await GetLighterAccountLimits();
            this._lighterAccountType = GetLighterAccountType(lighterAccountLimits.UserTierName);
            await CreateRateLimitModel(lighterAccountLimits.EffectiveLitStakes);

            // The timer is created unarmed and then armed for a single run. Each tick re-arms it
            // in its finally block, so ticks cannot overlap.
            this._rateLimitUpdateTimer = new Timer(_rateLimitUpdateTimerTick);
            this._rateLimitUpdateTimer.Change(5 * TimeUtils.MS_IN_MINUTE, Timeout.Infinite);
        }

        /// <summary>
        /// Returns true if any approved-integrator entry names IntegratorAccountIndex, has an
        /// expiry later than now in milliseconds, and allows at least
        /// IntegratorMaxFeeInHundredthsOfBps on all four maker and taker fee fields; a null list
        /// gives false. For example, an entry whose perps taker ceiling is 50 fails even when the
        /// other three ceilings are 100.
        /// </summary>
        internal static bool HasApprovedSandwichAsIntegrator(LighterAccount lighterAccount)
        {
            if (lighterAccount.ApprovedIntegrators == null)
            {
                return false;
            }

            long currentTimeMs = TimeUtils.MillisecondsFromDateTimeUTC(SWDateTime.UTCNow);

            bool aprovedSandwich(LighterApprovedIntegrator x)
            {
                return x.AccountIndex == IntegratorAccountIndex
                    && x.ApprovalExpiry > currentTimeMs
                    && x.MaxPerpsMakerFee >= IntegratorMaxFeeInHundredthsOfBps
                    && x.MaxPerpsTakerFee >= IntegratorMaxFeeInHundredthsOfBps
                    && x.MaxSpotMakerFee >= IntegratorMaxFeeInHundredthsOfBps
                    && x.MaxSpotTakerFee >= IntegratorMaxFeeInHundredthsOfBps;
            }

            if (lighterAccount.ApprovedIntegrators.Any(x => aprovedSandwich(x)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The Standard tier gets two one-minute buckets: one sized by StandardMainNetLimit and a
        /// weighted one fixed at 24000. In both, the two size arguments are given the same value.
        /// </summary>
        private void CreateStandardAccountRateLimits()
        {
            Requestor.SyncContext.CreateTokenBucketRateLimitModel(Requestor.Key.UniqueId, _mainNetRequestor.HttpRequestorId, "MainNetStandardTopic", true, LighterSyncContext.StandardMainNetLimit, LighterSyncContext.StandardMainNetLimit, TimeUtils.MS_IN_MINUTE, _syncContext.DefaultPercentageQueueLengthToNotify);
            Requestor.SyncContext.CreateTokenBucketRateLimitModel(Requestor.Key.UniqueId, _mainNetRequestor.HttpRequestorId, "MainNetWeightedTopic", true, 24000, 24000, TimeUtils.MS_IN_MINUTE, _syncContext.DefaultPercentageQueueLengthToNotify);
        }

        /// <summary>
        /// The Plus tier gets one-minute weighted and send-tx buckets, plus a basic VolumeQuota
        /// model capped at MaxVolumeQuota. SendTransaction later overwrites that model with the
        /// quota remaining after each response.
        /// </summary>
        private async Task CreatePlusAccountRateLimits()
        {
            Requestor.SyncContext.CreateTokenBucketRateLimitModel(Requestor.Key.UniqueId, _mainNetRequestor.HttpRequestorId, "MainNetWeightedTopic", true, LighterSyncContext.PlusMainNetWeightedLimit, LighterSyncContext.PlusMainNetWeightedLimit, TimeUtils.MS_IN_MINUTE, _syncContext.DefaultPercentageQueueLengthToNotify);
            Requestor.SyncContext.CreateTokenBucketRateLimitModel(Requestor.Key.UniqueId, _mainNetRequestor.HttpRequestorId, "MainNetSendTxTopic", true, LighterSyncContext.PlusMainNetSendTxLimit, LighterSyncContext.PlusMainNetSendTxLimit, TimeUtils.MS_IN_MINUTE, _syncContext.DefaultPercentageQueueLengthToNotify);
            await Requestor.SyncContext.CreateBasicRateLimitModel(Requestor.Key.UniqueId, _mainNetRequestor.HttpRequestorId, "VolumeQuota", true, LighterSyncContext.MaxVolumeQuota, LighterSyncContext.VolumeQuotaPercentageToNotify);
        }

        /// <summary>
        /// Same as Plus, except that the size of the send-tx bucket comes from staked LIT through
        /// GetTxRequestsPerMinFromStakedLIT.
        /// </summary>
        private async Task CreatePremiumAccountRateLimits(int mainNetSendTxReqsPerMin)
        {
            Requestor.SyncContext.CreateTokenBucketRateLimitModel(Requestor.Key.UniqueId, _mainNetRequestor.HttpRequestorId, "MainNetWeightedTopic", true, LighterSyncContext.PremiumMainNetWeightedLimit, LighterSyncContext.PremiumMainNetWeightedLimit, TimeUtils.MS_IN_MINUTE, _syncContext.DefaultPercentageQueueLengthToNotify);
            Requestor.SyncContext.CreateTokenBucketRateLimitModel(Requestor.Key.UniqueId, _mainNetRequestor.HttpRequestorId, "MainNetSendTxTopic", true, mainNetSendTxReqsPerMin, mainNetSendTxReqsPerMin, TimeUtils.MS_IN_MINUTE, _syncContext.DefaultPercentageQueueLengthToNotify);
            await Requestor.SyncContext.CreateBasicRateLimitModel(Requestor.Key.UniqueId, _mainNetRequestor.HttpRequestorId, "VolumeQuota", true, LighterSyncContext.MaxVolumeQuota, LighterSyncContext.VolumeQuotaPercentageToNotify);
        }

        /// <summary>
        /// Builds the per-transaction-type buckets shared by every tier, then the tier-specific
        /// ones. The topic strings have to match those chosen in GetSendTxRateLimitTopicAndWeights,
        /// because sends are charged by topic name. Most buckets refill over one minute, mint
        /// shares and unstake over 15 seconds, and fast withdrawal over an hour. An unknown tier
        /// throws, although GetLighterAccountType only returns the three listed values.
        /// </summary>
        private async Task CreateRateLimitModel(decimal? effectiveLitStakes)
        {
            Requestor.SyncContext.CreateTokenBucketRateLimitModel(Requestor.Key.UniqueId, _mainNetRequestor.HttpRequestorId, "TxDefault", true, LighterSyncContext.TxDefaultLimit, LighterSyncContext.TxDefaultLimit, TimeUtils.MS_IN_MINUTE, _syncContext.DefaultPercentageQueueLengthToNotify);
            Requestor.SyncContext.CreateTokenBucketRateLimitModel(Requestor.Key.UniqueId, _mainNetRequestor.HttpRequestorId, "TxL2Withdraw", true, LighterSyncContext.TxL2WithdrawLimit, LighterSyncContext.TxL2WithdrawLimit, TimeUtils.MS_IN_MINUTE, _syncContext.DefaultPercentageQueueLengthToNotify);
            Requestor.SyncContext.CreateTokenBucketRateLimitModel(Requestor.Key.UniqueId, _mainNetRequestor.HttpRequestorId, "TxL2CreateSubAccount", true, LighterSyncContext.TxL2CreateSubAccountLimit, LighterSyncContext.TxL2CreateSubAccountLimit, TimeUtils.MS_IN_MINUTE, _syncContext.DefaultPercentageQueueLengthToNotify);
            Requestor.SyncContext.CreateTokenBucketRateLimitModel(Requestor.Key.UniqueId, _mainNetRequestor.HttpRequestorId, "TxL2CreatePublicPool", true, LighterSyncContext.TxL2CreatePublicPoolLimit, LighterSyncContext.TxL2CreatePublicPoolLimit, TimeUtils.MS_IN_MINUTE, _syncContext.DefaultPercentageQueueLengthToNotify);
            Requestor.SyncContext.CreateTokenBucketRateLimitModel(Requestor.Key.UniqueId, _mainNetRequestor.HttpRequestorId, "TxL2UpdateLeverage", true, LighterSyncContext.TxL2UpdateLeverageLimit, LighterSyncContext.TxL2UpdateLeverageLimit, TimeUtils.MS_IN_MINUTE, _syncContext.DefaultPercentageQueueLengthToNotify);
            Requestor.SyncContext.CreateTokenBucketRateLimitModel(Requestor.Key.UniqueId, _mainNetRequestor.HttpRequestorId, "TxL2ChangePubKey", true, LighterSyncContext.TxL2ChangePubKeyLimit, LighterSyncContext.TxL2ChangePubKeyLimit, TimeUtils.MS_IN_MINUTE, _syncContext.DefaultPercentageQueueLengthToNotify);
            Requestor.SyncContext.CreateTokenBucketRateLimitModel(Requestor.Key.UniqueId, _mainNetRequestor.HttpRequestorId, "TxL2Transfer", true, LighterSyncContext.TxL2TransferLimit, LighterSyncContext.TxL2TransferLimit, TimeUtils.MS_IN_MINUTE, _syncContext.DefaultPercentageQueueLengthToNotify);
            Requestor.SyncContext.CreateTokenBucketRateLimitModel(Requestor.Key.UniqueId, _mainNetRequestor.HttpRequestorId, "TxL2MintShares", true, LighterSyncContext.TxL2MintSharesLimit, LighterSyncContext.TxL2MintSharesLimit, 15 * TimeUtils.MS_IN_SECOND, _syncContext.DefaultPercentageQueueLengthToNotify);
            Requestor.SyncContext.CreateTokenBucketRateLimitModel(Requestor.Key.UniqueId, _mainNetRequestor.HttpRequestorId, "TxL2UnstakeAssets", true, LighterSyncContext.TxL2UnstakeAssetsLimit, LighterSyncContext.TxL2UnstakeAssetsLimit, 15 * TimeUtils.MS_IN_SECOND, _syncContext.DefaultPercentageQueueLengthToNotify);
            Requestor.SyncContext.CreateTokenBucketRateLimitModel(Requestor.Key.UniqueId, _mainNetRequestor.HttpRequestorId, "FastWithdrawal", true, LighterSyncContext.FastWithdrawalLimit, LighterSyncContext.FastWithdrawalLimit, TimeUtils.MS_IN_HOUR, _syncContext.DefaultPercentageQueueLengthToNotify);

            switch (_lighterAccountType)
            {
                case LighterAccountType.Standard:
                    CreateStandardAccountRateLimits();
                    break;
                case LighterAccountType.Plus:
                    await CreatePlusAccountRateLimits();
                    break;
                case LighterAccountType.Premium:
                    int txRequestsPerMin = GetTxRequestsPerMinFromStakedLIT(effectiveLitStakes);
                    await CreatePremiumAccountRateLimits(txRequestsPerMin);
                    break;
                default:
                    throw new Exception($"Unexpected LighterAccountType {_lighterAccountType} on Exchange {Bob.ExchangeName}. Please ask a devolper to look into this.");
            }
        }

        /// <summary>
        /// Timer callback declared async void, so no caller can await or catch its exceptions.
        /// Everything is therefore caught here, including failures of the logger itself. A tier
        /// change only produces a one-time warning; the rate-limit models stay as Init built them.
        /// </summary>
        private async void _rateLimitUpdateTimerTick(object? state)
        {
            try
            {
                LighterAccountLimit res = await GetLighterAccountLimits();
                if (GetLighterAccountType(res.UserTierName) != this._lighterAccountType)
                {
                    await Logger.LogWarningMessageOnce($"Detected account type change on Exchange {Requestor.Key.ExchangeName} for account {Requestor.Key.AccountName}. Rate limit models may no longer be accuarate for this account. Please reload account to refresh rate limit models.");
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error(ex, nameof(_rateLimitUpdateTimerTick));
                }
                catch (Exception) { }
            }
            finally
            {
                // Re-arms the timer for one more run in five minutes; the null-conditional skips
                // this once Dispose has cleared the field.
                this._rateLimitUpdateTimer?.Change(5 * TimeUtils.MS_IN_MINUTE, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Drops the request time returned by GetLighterAccountsInfoWithReqTime.
        /// </summary>
        internal async Task<LighterAccountsInfo> GetLighterAccountsInfo()
        {
            (LighterAccountsInfo accountsInfo, _) = await GetLighterAccountsInfoWithReqTime();
            return accountsInfo;
        }

        /// <summary>
        /// Looks the account up by index. It returns the result together with the RequestTimeUTC
        /// read from the query parameters after the query has completed.
        /// </summary>
        internal async Task<(LighterAccountsInfo, DateTime)> GetLighterAccountsInfoWithReqTime()
        {
            var queryParams = new QueryParameters()
            {
                Method = HttpMethod.Get,
                EndPoint = "/api/v1/account",
                Parameters =
                {
                    { "by", "index" },
                    { "value", this.AccountIndex }
                }
            };

            var response = await _mainNetRequestor.Query<LighterAccountsInfo>(queryParams);

            return (response.Result, queryParams.RequestTimeUTC);
        }

        /// <summary>
        /// Queries every account linked to the stored L1 address; before Init sets _l1Address, the
        /// value sent is null.
        /// </summary>
        internal async Task<LighterAccountsInfo> GetLighterAccountsByL1Address()
        {
            var queryParams = new QueryParameters()
            {
                Method = HttpMethod.Get,
                EndPoint = "/api/v1/account",
                Parameters =
                {
                    { "by", "l1_address" },
                    { "value", _l1Address }
                }
            };

            var response = await _mainNetRequestor.Query<LighterAccountsInfo>(queryParams);

            return response.Result;
        }

        /// <summary>
        /// Sends a fresh auth token from the auth manager. Init calls this only after initialising
        /// that manager, and the timer that also calls it starts later still.
        /// </summary>
        internal async Task<LighterAccountLimit> GetLighterAccountLimits()
        {
            string authToken = await _lighterAuthManager.AuthTokenProvider.RequestAuthToken();

            var queryParams = new QueryParameters()
            {
                Method = HttpMethod.Get,
                EndPoint = "/api/v1/accountLimits",
                Parameters =
                {
                    { "account_index", this.AccountIndex }
                },
                Headers =
                {
                    { "authorization", authToken }
                }
            };

            var response = await _mainNetRequestor.Query<LighterAccountLimit>(queryParams);

            return response.Result;
        }

        /// <summary>
        /// Linear scan that returns the first account with a matching index; it returns null when
        /// Accounts is null or nothing matches.
        /// </summary>
        internal static LighterAccount? GetLighterAccount(LighterAccountsInfo accountsInfo, long accountIndex)
        {
            if (accountsInfo.Accounts == null)
            {
                return null;
            }

            foreach (LighterAccount lighterAccount in accountsInfo.Accounts)
            {
                if (lighterAccount.AccountIndex == accountIndex)
                {
                    return lighterAccount;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds this key's slot by matching Requestor.Key.Id against the public keys listed for
        /// the account.
        /// </summary>
        private async Task<short?> GetApiKeyIndex()
        {
            LighterApiKeysInfo accountApiKeyInfo = await GetApiKeys();

            return FindApiKeyIndex(accountApiKeyInfo, Requestor.Key.Id);
        }

        private async Task<LighterApiKeysInfo> GetApiKeys()
        {
            var queryParams = new QueryParameters()
            {
                Method = HttpMethod.Get,
                EndPoint = "/api/v1/apikeys",
                Parameters =
                {
                    { "account_index", this.AccountIndex }
                }
            };

            var response = await _mainNetRequestor.Query<LighterApiKeysInfo>(queryParams);

            return response.Result;
        }

        /// <summary>
        /// The first entry whose public key equals the given string wins; C# string equality here
        /// is ordinal and case-sensitive. Returns null if nothing matches; a null ApiKeys
        /// collection makes the foreach throw NullReferenceException.
        /// </summary>
        internal static short? FindApiKeyIndex(LighterApiKeysInfo lighterApiKeysInfo, string publicKey)
        {
            foreach (LighterApiKeyInfo lighterApiKeyInfo in lighterApiKeysInfo.ApiKeys)
            {
                if (lighterApiKeyInfo.PublicKey == publicKey)
                {
                    return lighterApiKeyInfo.ApiKeyIndex;
                }
            }

            return null;
        }

        /// <summary>
        /// Takes the token from its caller instead of from the auth manager; ValidateApiKey passes
        /// one made by its own signer.
        /// </summary>
        private async Task<LighterMakerOnlyApiKeys> GetMakerOnlyApiKeys(string authToken)
        {
            var queryParams = new QueryParameters()
            {
                Method = HttpMethod.Get,
                EndPoint = "/api/v1/getMakerOnlyApiKeys",
                Parameters =
                {
                    { "account_index", this.AccountIndex }
                },
                Headers =
                {
                    { "authorization", authToken }
                }
            };

            var response = await _mainNetRequestor.Query<LighterMakerOnlyApiKeys>(queryParams);

            return response.Result;
        }

        /// <summary>
        /// Each check returns an invalid result with its own message: signer library check, account
        /// lookup, key-to-account match, rejection of maker-only keys and, if requested,
        /// builder-code approval. Any other exception yields a generic message and is logged. A
        /// separate LighterSigner is used, so the shared auth manager is neither used nor changed
        /// here.
        /// </summary>
        internal override async Task<SWApiKeyValidationResultInfo> ValidateApiKey(ValidationParameters validationParameter)
        {
            SWApiKeyValidationResultInfo validationResult = new SWApiKeyValidationResultInfo { Valid = true };
            try
            {
                LighterSigner lighterSigner = new LighterSigner();
                string validationError = lighterSigner.GetValidationError();
                if (!string.IsNullOrEmpty(validationError))
                {
                    validationResult.Valid = false;
                    validationResult.Error = validationError;
                    return validationResult;
                }

                // A failed account query is reported to the user as a likely wrong account index;
                // the exception itself only goes to the log.
                LighterAccountsInfo accountsInfo;
                try
                {
                    accountsInfo = await GetLighterAccountsInfo();
                }
                catch (Exception ex)
                {
                    await Logger.Error(ex, nameof(ValidateApiKey));
                    validationResult.Valid = false;
                    validationResult.Error = "Failed to query Lighter account. Please ensure account index is correct.";
                    return validationResult;
                }

                LighterAccount lighterAccount = GetLighterAccount(accountsInfo, this.AccountIndex);
                if (lighterAccount == null)
                {
                    validationResult.Valid = false;
                    validationResult.Error = $"Did not find an account associated with account index.";
                    return validationResult;
                }

                short? keyIndex = await this.GetApiKeyIndex();
                if (!keyIndex.HasValue)
                {
                    validationResult.Valid = false;
                    validationResult.Error = $"Api public key is not associated with account index.";
                    return validationResult;
                }

                // The signer gets the resolved key index so that it can sign an auth token valid
                // for 30 minutes, which the maker-only keys query sends.
                lighterSigner.CreateClient(_mainNetRequestor.URL_LIVE, this.Requestor.Key.Secret, MainNetChainId, keyIndex.Value, this.AccountIndex);

                long expiry = TimeUtils.SecondsFromDateTimeUTC(SWDateTime.UTCNow.AddMinutes(30));
                string authToken = lighterSigner.CreateAuthToken(expiry, keyIndex.Value, this.AccountIndex);

                LighterMakerOnlyApiKeys accountMakerOnlyApiKeyInfo = await GetMakerOnlyApiKeys(authToken);

                // A null index list counts as having no maker-only keys.
                if (accountMakerOnlyApiKeyInfo.ApiKeyIndexes != null && accountMakerOnlyApiKeyInfo.ApiKeyIndexes.Contains(keyIndex.Value))
                {
                    validationResult.Valid = false;
                    validationResult.Error = $"Sandwich does not support Lighter maker only keys.";
                    return validationResult;
                }

                // Only a definite false fails validation; a null answer lets the key pass.
                if (validationParameter.IsRequiredToSignBuilderCodes)
                {
                    bool? hasSignedBuilderCode = await BranTheBuilder.HasSignedBuilderCodeInternal(Requestor.Key.Site, Requestor.Key.ExchangeName, AccountIndex.ToString());
                    if (hasSignedBuilderCode.HasValue && !hasSignedBuilderCode.Value)
                    {
                        validationResult.Valid = false;
                        validationResult.Error = $"Integrator has not been approved. Please approve Integrator.";
                        return validationResult;
                    }
                }
            }
            catch (Exception ex)
            {
                validationResult.Valid = false;
                validationResult.Error = $"Encountered exception when attempting to validate API key";
                await Logger.Error(ex.ToString(), nameof(ValidateApiKey));
            }

            return validationResult;
        }

        /// <summary>
        /// Reference-counted subscription. The callback is added only once, and the channel is
        /// subscribed when the set holds exactly one callback. On unsubscribe the channel is closed
        /// only if a callback was actually removed and the set is now empty, so removing an unknown
        /// callback does nothing.
        /// </summary>
        internal async Task SubscribeToAccountAllAssets(SWSubscribeType subscribeType, Func<List<LighterAccountAssets>, Task> callback)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                if (!_accountAllAssetsSubscribers.Contains(callback))
                {
                    this._accountAllAssetsSubscribers.Add(callback);
                }

                if (this._accountAllAssetsSubscribers.Count == 1)
                {
                    await this._lighterPrivateDataWebSocket.SubscribeToAccountAllAssets(subscribeType, AccountIndex.ToString());
                }
            }
            else
            {
                if (this._accountAllAssetsSubscribers.TryRemove(callback) && this._accountAllAssetsSubscribers.Count == 0)
                {
                    await this._lighterPrivateDataWebSocket.SubscribeToAccountAllAssets(subscribeType, AccountIndex.ToString());
                }
            }
        }

        /// <summary>
        /// Same reference-counted pattern as SubscribeToAccountAllAssets, applied to the user stats
        /// channel.
        /// </summary>
        internal async Task SubscribeToUserStats(SWSubscribeType subscribeType, Func<List<LighterUserStats>, Task> callback)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                if (!_userStatsSubscribers.Contains(callback))
                {
                    this._userStatsSubscribers.Add(callback);
                }

                if (this._userStatsSubscribers.Count == 1)
                {
                    await this._lighterPrivateDataWebSocket.SubscribeToUserStats(subscribeType, AccountIndex.ToString());
                }
            }
            else
            {
                if (this._userStatsSubscribers.TryRemove(callback) && this._userStatsSubscribers.Count == 0)
                {
                    await this._lighterPrivateDataWebSocket.SubscribeToUserStats(subscribeType, AccountIndex.ToString());
                }
            }
        }

        /// <summary>
        /// Same reference-counted pattern, applied to the positions channel.
        /// </summary>
        internal async Task SubscribeToAccountAllPositions(SWSubscribeType subscribeType, Func<List<LighterPosition>, Task> callback)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                if (!_accountAllPositionsSubscribers.Contains(callback))
                {
                    this._accountAllPositionsSubscribers.Add(callback);
                }

                if (this._accountAllPositionsSubscribers.Count == 1)
                {
                    await this._lighterPrivateDataWebSocket.SubscribeToAccountAllPositions(subscribeType, AccountIndex.ToString());
                }
            }
            else
            {
                if (this._accountAllPositionsSubscribers.TryRemove(callback) && this._accountAllPositionsSubscribers.Count == 0)
                {
                    await this._lighterPrivateDataWebSocket.SubscribeToAccountAllPositions(subscribeType, AccountIndex.ToString());
                }
            }
        }

        /// <summary>
        /// Same reference-counted pattern, applied to the orders channel.
        /// </summary>
        internal async Task SubscribeToAccountAllOrders(SWSubscribeType subscribeType, Func<List<LighterUserOrder>, Task> callback)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                if (!_accountAllOrdersSubscribers.Contains(callback))
                {
                    this._accountAllOrdersSubscribers.Add(callback);
                }

                if (this._accountAllOrdersSubscribers.Count == 1)
                {
                    await this._lighterPrivateDataWebSocket.SubscribeToAccountAllOrders(subscribeType, AccountIndex.ToString());
                }
            }
            else
            {
                if (this._accountAllOrdersSubscribers.TryRemove(callback) && this._accountAllOrdersSubscribers.Count == 0)
                {
                    await this._lighterPrivateDataWebSocket.SubscribeToAccountAllOrders(subscribeType, AccountIndex.ToString());
                }
            }
        }

        /// <summary>
        /// Same reference-counted pattern, applied to the trades channel.
        /// </summary>
        internal async Task SubscribeToAccountAllTrades(SWSubscribeType subscribeType, Func<List<LighterUserTrade>, Task> callback)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                if (!_accountAllTradesSubscribers.Contains(callback))
                {
                    this._accountAllTradesSubscribers.Add(callback);
                }

                if (this._accountAllTradesSubscribers.Count == 1)
                {
                    await this._lighterPrivateDataWebSocket.SubscribeToAccountAllTrades(subscribeType, AccountIndex.ToString());
                }
            }
            else
            {
                if (this._accountAllTradesSubscribers.TryRemove(callback) && this._accountAllTradesSubscribers.Count == 0)
                {
                    await this._lighterPrivateDataWebSocket.SubscribeToAccountAllTrades(subscribeType, AccountIndex.ToString());
                }
            }
        }

        /// <summary>
        /// Dispatches on the channel name. Each branch deserialises the raw message into its own
        /// type; when that yields null it logs a one-time warning and drops the message, otherwise
        /// it passes the message to the matching Handle method. Unknown channels only produce a
        /// warning.
        /// </summary>
        private async Task ProcessWebSocketMessage(string pureChannel, string message, LighterWebSocketMessageBase lwb)
        {
            switch (pureChannel)
            {
                case "account_all_assets":
                    LighterAccountAssets? accountAllAssets = SWSerializer.Deserialize<LighterAccountAssets>(message);
                    if (accountAllAssets == null)
                    {
                        await Logger.LogWarningMessageOnce("LighterBosSocket deserialized an Account All Assets message to null. Please ask a developer to follow up on this: " + message.ToString());
                        return;
                    }

                    await HandleBalanceUpdate(accountAllAssets);
                    break;
                case "user_stats":
                    LighterUserStatsMessage? userStatsMessage = SWSerializer.Deserialize<LighterUserStatsMessage>(message);
                    if (userStatsMessage == null)
                    {
                        await Logger.LogWarningMessageOnce("LighterBosSocket deserialized a User Stats message to null. Please ask a developer to follow up on this: " + message.ToString());
                        return;
                    }

                    // Only the Stats part of the message reaches subscribers.
                    await HandleUserStatsUpdate(userStatsMessage.Stats);
                    break;
                case "account_all_positions":
                    LighterAccountPositions? accountAllPositions = SWSerializer.Deserialize<LighterAccountPositions>(message);
                    if (accountAllPositions == null)
                    {
                        await Logger.LogWarningMessageOnce("LighterBosSocket deserialized an Account Positions message to null. Please ask a developer to follow up on this: " + message.ToString());
                        return;
                    }

                    await HandlePositionsUpdate(accountAllPositions);
                    break;
                case "account_all_orders":
                    LighterUserOrders? accountOrderUpdate = SWSerializer.Deserialize<LighterUserOrders>(message);
                    if (accountOrderUpdate == null)
                    {
                        await Logger.LogWarningMessageOnce("LighterBosSocket deserialized a User Orders message to null. Please ask a developer to follow up on this: " + message.ToString());
                        return;
                    }

                    await HandleOrdersUpdate(accountOrderUpdate);
                    break;
                case "account_all_trades":
                    LighterUserTrades? accountTradesUpdate = SWSerializer.Deserialize<LighterUserTrades>(message);
                    if (accountTradesUpdate == null)
                    {
                        await Logger.LogWarningMessageOnce("LighterBosSocket deserialized a User Trades message to null. Please ask a developer to follow up on this: " + message.ToString());
                        return;
                    }

                    await HandleTradesUpdate(accountTradesUpdate);
                    break;
                case "account_tx":
                    LighterTxMessage? accountTxUpdate = SWSerializer.Deserialize<LighterTxMessage>(message);
                    if (accountTxUpdate == null)
                    {
                        await Logger.LogWarningMessageOnce("LighterBosSocket deserialized an Account Tx message to null. Please ask a developer to follow up on this: " + message.ToString());
                        return;
                    }

                    await HandleTxUpdate(accountTxUpdate);
                    break;
                default:
                    await Logger.LogWarningMessageOnce("LighterPrivateExchange does not know how to process a websocket message from channel " + pureChannel + " yet. Please log a request for a developer to fix this.");
                    break;
            }
        }

        /// <summary>
        /// Wraps the single asset snapshot in a one-element list, because subscribers take lists.
        /// </summary>
        private async Task HandleBalanceUpdate(LighterAccountAssets lighterAccountAssets)
        {
            await NotifyChanges(_accountAllAssetsSubscribers.ToList(), new List<LighterAccountAssets>() { lighterAccountAssets });
        }

        private async Task HandleUserStatsUpdate(LighterUserStats lighterUserStats)
        {
            await NotifyChanges(_userStatsSubscribers.ToList(), new List<LighterUserStats>() { lighterUserStats });
        }

        /// <summary>
        /// Subscribers receive the values of the positions dictionary; its keys are dropped.
        /// </summary>
        private async Task HandlePositionsUpdate(LighterAccountPositions lighterAccountPositions)
        {
            await NotifyChanges(_accountAllPositionsSubscribers.ToList(), lighterAccountPositions.Positions.Values.ToList());
        }

        /// <summary>
        /// Orders arrive as a list per key, and Aggregate with Concat flattens them into one list;
        /// for example, {a:[o1,o2], b:[o3]} becomes [o1,o2,o3]. The Count &gt; 0 guard matters
        /// because Aggregate without a seed throws on an empty sequence.
        /// </summary>
        private async Task HandleOrdersUpdate(LighterUserOrders lighterUserOrders)
        {
            if (lighterUserOrders.Orders != null && lighterUserOrders.Orders.Count > 0)
            {
                await NotifyChanges(_accountAllOrdersSubscribers.ToList(), lighterUserOrders.Orders.Values.Cast<IEnumerable<LighterUserOrder>>().Aggregate((x, y) => x.Concat(y)).ToList());
            }
        }

        /// <summary>
        /// Same flattening applied to trades; here the guard checks Values.Count.
        /// </summary>
        private async Task HandleTradesUpdate(LighterUserTrades lighterUserTrades)
        {
            if (lighterUserTrades.Trades != null && lighterUserTrades.Trades.Values.Count > 0)
            {
                await NotifyChanges(_accountAllTradesSubscribers.ToList(), lighterUserTrades.Trades.Values.Cast<IEnumerable<LighterUserTrade>>().Aggregate((x, y) => x.Concat(y)).ToList());
            }
        }

        /// <summary>
        /// Only transactions whose ApiKeyIndex equals this key's index are handled, so transactions
        /// sent with other keys on the account never reach the feedback maps. Results of
        /// CreateOrder, ModifyOrder and CancelOrder are stored by hash, overwriting any earlier
        /// entry for that hash. A failed EventInfo deserialisation skips only that transaction.
        /// </summary>
        private async Task HandleTxUpdate(LighterTxMessage lighterTxMessage)
        {
            if (lighterTxMessage.Transactions == null)
            {
                return;
            }

            foreach (LighterAccountTx accountTx in lighterTxMessage.Transactions)
            {
                if (accountTx.ApiKeyIndex != this._apiKeyIndex)
                {
                    continue;
                }

                // The numeric Type is cast directly to LighterTxType; values without a case here
                // fall to default and are ignored.
                switch ((LighterTxType)accountTx.Type)
                {
                    case LighterTxType.ChangePubKey:
                    case LighterTxType.CreateSubAccount:
                    case LighterTxType.CreatePublicPool:
                    case LighterTxType.UpdatePublicPool:
                    case LighterTxType.Transfer:
                    case LighterTxType.Withdraw:
                    case LighterTxType.MintShares:
                    case LighterTxType.BurnShares:
                    case LighterTxType.UpdateLeverage:
                    case LighterTxType.DeleverageTrade:
                    case LighterTxType.CreateOrderTxReq:
                    case LighterTxType.InternalDeleverage:
                    case LighterTxType.L1CreateOrder:
                    case LighterTxType.L1Deposit:
                    case LighterTxType.L1ChangePubKey:
                    case LighterTxType.L1Transfer:
                    case LighterTxType.L1Withdraw:
                    case LighterTxType.L1CreateSubAccount:
                    case LighterTxType.CreateGroupedOrders:
                    case LighterTxType.UpdateMargin:
                    case LighterTxType.L1BurnShares:
                        break;
                    case LighterTxType.CreateOrder:
                        LighterOrderExecutionEventInfo? placeOrder = SWSerializer.Deserialize<LighterOrderExecutionEventInfo>(accountTx.EventInfo);
                        if (placeOrder == null)
                        {
                            await Logger.LogWarningMessageOnce($"{Bob.ExchangeName} deserialized an LighterOrderExecutionEventInfo to null. Please ask a developer to follow up on this: {accountTx.EventInfo}");
                            continue;
                        }
                        (string?, LighterOrderPlacementFeedback) orderIdAndFeedback = GetOrderIdAndOrderPlacementFeedbackFromOrderExecutionEventInfo(placeOrder);
                        // Stored even when the order was rejected; in that case the id is null and
                        // feedback.Error holds the parsed error.
                        _accountOrderHashToOrderId[accountTx.Hash] = orderIdAndFeedback;
                        break;
                    case LighterTxType.ModifyOrder:
                        LighterModifyOrderEventInfo? modifyOrder = SWSerializer.Deserialize<LighterModifyOrderEventInfo>(accountTx.EventInfo);
                        if (modifyOrder == null)
                        {
                            await Logger.LogWarningMessageOnce($"{Bob.ExchangeName} deserialized an LighterModifyOrderEventInfo to null. Please ask a developer to follow up on this: {accountTx.EventInfo}");
                            continue;
                        }

                        // AppError is itself JSON: its Message is used when it parses, and
                        // otherwise the raw text. Success is stored as an empty string, so
                        // TryGetAmendOrderFeedback can tell it apart from no event yet, which
                        // returns null.
                        if (!string.IsNullOrEmpty(modifyOrder.AppError))
                        {
                            LighterError? error = SWSerializer.Deserialize<LighterError>(modifyOrder.AppError);
                            _accountAmendOrderHashToErrorMessage[accountTx.Hash] = error?.Message ?? modifyOrder.AppError;
                        }
                        else
                        {
                            _accountAmendOrderHashToErrorMessage[accountTx.Hash] = string.Empty;
                        }

                        break;
                    case LighterTxType.CancelOrder:
                        LighterCancelOrderEventInfo? cancelOrder = SWSerializer.Deserialize<LighterCancelOrderEventInfo>(accountTx.EventInfo);
                        if (cancelOrder == null)
                        {
                            await Logger.LogWarningMessageOnce($"{Bob.ExchangeName} deserialized an LighterCancelOrderEventInfo to null. Please ask a developer to follow up on this: {accountTx.EventInfo}");
                            continue;
                        }

                        // Same error-or-empty convention as for amends, read by
                        // TryGetCancelOrderFeedback.
                        if (!string.IsNullOrEmpty(cancelOrder.AppError))
                        {
                            LighterError? error = SWSerializer.Deserialize<LighterError>(cancelOrder.AppError);
                            _accountCancelOrderHashToErrorMessage[accountTx.Hash] = error?.Message ?? cancelOrder.AppError;
                        }
                        else
                        {
                            _accountCancelOrderHashToErrorMessage[accountTx.Hash] = string.Empty;
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Holds the semaphore across nonce assignment, signing and sending, so no other locked
        /// call can take a higher nonce and send first. If signing or sending throws, that nonce is
        /// already used up and the next call takes a higher one.
        /// </summary>
        internal async Task<LighterTxResponse> PlaceOrder(LighterPlaceOrderInfo lighterPlaceOrderInfo)
        {
            await _nonceSemaphore.WaitAsync();
            try
            {
                lighterPlaceOrderInfo.Nonce = GetNextNonce();
                LighterSignedTx lighterSignedTx = _lighterAuthManager.CreateOrder(lighterPlaceOrderInfo, true);
                return await SendTransaction(lighterSignedTx);
            }
            finally
            {
                _nonceSemaphore.Release();
            }
        }

        /// <summary>
        /// All orders get their nonces first, consecutive and increasing in list order; each is
        /// then signed and the whole batch goes in one request.
        /// </summary>
        internal async Task<LighterBatchTxResponse> PlaceGroupedOrders(List<LighterPlaceOrderInfo> lighterPlaceOrderInfos)
        {
            await _nonceSemaphore.WaitAsync();
            try
            {
                List<LighterSignedTx> signedTxs = new List<LighterSignedTx>();
                lighterPlaceOrderInfos.ForEach(x => x.Nonce = GetNextNonce());
                lighterPlaceOrderInfos.ForEach(x => signedTxs.Add(_lighterAuthManager.CreateOrder(x, false)));
                return await SendBatchTransaction(signedTxs);
            }
            finally
            {
                _nonceSemaphore.Release();
            }
        }

        /// <summary>
        /// Uses the same locked nonce, sign and send sequence as PlaceOrder, but for an amend.
        /// </summary>
        internal async Task<LighterTxResponse> AmendOrder(LighterAmendOrderInfo lighterAmendOrderInfo)
        {
            await _nonceSemaphore.WaitAsync();
            try
            {
                lighterAmendOrderInfo.Nonce = GetNextNonce();
                LighterSignedTx lighterSignedTx = _lighterAuthManager.AmendOrder(lighterAmendOrderInfo);
                return await SendTransaction(lighterSignedTx);
            }
            finally
            {
                _nonceSemaphore.Release();
            }
        }

        /// <summary>
        /// Uses the same locked nonce, sign and send sequence, but for a single cancel.
        /// </summary>
        internal async Task<LighterTxResponse> CancelOrder(LighterOrderInfo lighterOrderInfo)
        {
            await _nonceSemaphore.WaitAsync();
            try
            {
                lighterOrderInfo.Nonce = GetNextNonce();
                LighterSignedTx lighterSignedTx = _lighterAuthManager.CreateCancelOrder(lighterOrderInfo, true);
                return await SendTransaction(lighterSignedTx);
            }
            finally
            {
                _nonceSemaphore.Release();
            }
        }

        /// <summary>
        /// Batch cancel that assigns nonces first and then signs, as PlaceGroupedOrders does.
        /// </summary>
        internal async Task<LighterBatchTxResponse> CancelGroupedOrders(List<LighterOrderInfo> lighterCancelOrderInfos)
        {
            await _nonceSemaphore.WaitAsync();
            try
            {
                List<LighterSignedTx> signedTxs = new List<LighterSignedTx>();
                lighterCancelOrderInfos.ForEach(x => x.Nonce = GetNextNonce());
                lighterCancelOrderInfos.ForEach(x => signedTxs.Add(_lighterAuthManager.CreateCancelOrder(x, false)));
                return await SendBatchTransaction(signedTxs);
            }
            finally
            {
                _nonceSemaphore.Release();
            }
        }

        /// <summary>
        /// Posts one signed transaction as the tx_type and tx_info form values and charges the
        /// rate-limit topics chosen for its type.
        /// </summary>
        private async Task<LighterTxResponse> SendTransaction(LighterSignedTx signedTx)
        {
            var queryParams = new QueryParameters()
            {
                Method = HttpMethod.Post,
                EndPoint = "/api/v1/sendTx",
                Parameters =
                {
                    { "tx_type", signedTx.TxType },
                    { "tx_info", signedTx.TxInfo },
                },
                RateLimitTopicsAndWeight = GetSendTxRateLimitTopicAndWeights(new List<LighterTxType>() { (LighterTxType)signedTx.TxType }),
                PerformAuthentication = true
            };

            QueryResponseBase<LighterTxResponse> response = await _mainNetRequestor.Query<LighterTxResponse>(queryParams);
            // If the response message says the volume quota was not used, the VolumeQuota model is
            // left alone; otherwise its available amount is overwritten with VolumeQuotaRemaining.
            if (!response.Result.Message.Contains("didn't use volume quota"))
            {
                await _syncContext.UpdateRateLimits(new List<RateLimitAvailable>() { new RateLimitAvailable(string.Empty, this._mainNetRequestor.HttpRequestorId, "VolumeQuota", response.Result.VolumeQuotaRemaining) });
            }

            return response.Result;
        }

        /// <summary>
        /// Sends several signed transactions in one request. tx_types becomes a bracketed comma
        /// list, so types 1 and 2 give [1,2]. tx_infos becomes a bracketed list of quoted strings
        /// with inner double quotes backslash-escaped, so {"a":1} becomes "{\"a\":1}". The list
        /// must not be empty, because Aggregate without a seed throws on an empty sequence.
        /// Rate-limit weights are summed across every transaction in the batch.
        /// </summary>
        private async Task<LighterBatchTxResponse> SendBatchTransaction(List<LighterSignedTx> signedTxs)
        {
            var queryParams = new QueryParameters()
            {
                Method = HttpMethod.Post,
                EndPoint = "/api/v1/sendTxBatch",
                Parameters =
                {
                    { "tx_types", "[" + signedTxs.Select(x => x.TxType.ToString()).Aggregate((x, y) => x + "," + y) + "]" },
                    { "tx_infos", "[" + signedTxs.Select(x => "\"" + x.TxInfo.Replace("\"", "\\\"") + "\"").Aggregate((x, y) => x + "," + y) + "]" },
                },
                Headers =
                {
                    LighterExplorerHttpRequestor.MultipartFormDataHeader
                },
                RateLimitTopicsAndWeight = GetSendTxRateLimitTopicAndWeights(signedTxs.Select(x => (LighterTxType)x.TxType)),
                PerformAuthentication = true
            };

            QueryResponseBase<LighterBatchTxResponse> response = await _mainNetRequestor.Query<LighterBatchTxResponse>(queryParams);
            if (!response.Result.Message.Contains("didn't use volume quota"))
            {
                await _syncContext.UpdateRateLimits(new List<RateLimitAvailable>() { new RateLimitAvailable(string.Empty, this._mainNetRequestor.HttpRequestorId, "VolumeQuota", response.Result.VolumeQuotaRemaining) });
            }
            
            return response.Result;
        }

        /// <summary>
        /// Collapses transaction types into one entry per topic, with the count as its weight. On a
        /// Standard account, two CreateOrder and one Withdraw give TxDefault weight 2 and
        /// TxL2Withdraw weight 1; on Premium, the two orders go to VolumeQuota with weight 2
        /// instead. Types without a case, such as L1Deposit, add no topic and log a warning. Every
        /// entry is marked shared.
        /// </summary>
        private List<RateLimitTopicAndWeight> GetSendTxRateLimitTopicAndWeights(IEnumerable<LighterTxType> txTypes)
        {
            Dictionary<string, RateLimitTopicAndWeight> rateLimitTopicAndWeights = new Dictionary<string, RateLimitTopicAndWeight>();
            foreach (LighterTxType txType in txTypes)
            {
                switch (txType)
                {
                    case LighterTxType.Withdraw:
                        if (rateLimitTopicAndWeights.TryGetValue("TxL2Withdraw", out RateLimitTopicAndWeight? withdrawTopicAndWeight))
                        {
                            withdrawTopicAndWeight.Weight++;
                        }
                        else
                        {
                            rateLimitTopicAndWeights.Add("TxL2Withdraw", new RateLimitTopicAndWeight() { Topic = "TxL2Withdraw", Weight = 1, Shared = true });
                        }
                        break;
                    case LighterTxType.CreateSubAccount:
                        if (rateLimitTopicAndWeights.TryGetValue("TxL2CreateSubAccount", out RateLimitTopicAndWeight? subAccountTopicAndWeight))
                        {
                            subAccountTopicAndWeight.Weight++;
                        }
                        else
                        {
                            rateLimitTopicAndWeights.Add("TxL2CreateSubAccount", new RateLimitTopicAndWeight() { Topic = "TxL2CreateSubAccount", Weight = 1, Shared = true });
                        }
                        break;
                    case LighterTxType.CreatePublicPool:
                        if (rateLimitTopicAndWeights.TryGetValue("TxL2CreatePublicPool", out RateLimitTopicAndWeight? createPublicPoolTopicAndWeight))
                        {
                            createPublicPoolTopicAndWeight.Weight++;
                        }
                        else
                        {
                            rateLimitTopicAndWeights.Add("TxL2CreatePublicPool", new RateLimitTopicAndWeight() { Topic = "TxL2CreatePublicPool", Weight = 1, Shared = true });
                        }
                        break;
                    case LighterTxType.UpdateLeverage:
                        if (rateLimitTopicAndWeights.TryGetValue("TxL2UpdateLeverage", out RateLimitTopicAndWeight? updateLeverageTopicAndWeight))
                        {
                            updateLeverageTopicAndWeight.Weight++;
                        }
                        else
                        {
                            rateLimitTopicAndWeights.Add("TxL2UpdateLeverage", new RateLimitTopicAndWeight() { Topic = "TxL2UpdateLeverage", Weight = 1, Shared = true });
                        }
                        break;
                    case LighterTxType.ChangePubKey:
                        if (rateLimitTopicAndWeights.TryGetValue("TxL2ChangePubKey", out RateLimitTopicAndWeight? changePubKeyTopicAndWeight))
                        {
                            changePubKeyTopicAndWeight.Weight++;
                        }
                        else
                        {
                            rateLimitTopicAndWeights.Add("TxL2ChangePubKey", new RateLimitTopicAndWeight() { Topic = "TxL2ChangePubKey", Weight = 1, Shared = true });
                        }
                        break;
                    case LighterTxType.Transfer:
                        if (rateLimitTopicAndWeights.TryGetValue("TxL2Transfer", out RateLimitTopicAndWeight? transferTopicAndWeight))
                        {
                            transferTopicAndWeight.Weight++;
                        }
                        else
                        {
                            rateLimitTopicAndWeights.Add("TxL2Transfer", new RateLimitTopicAndWeight() { Topic = "TxL2Transfer", Weight = 1, Shared = true });
                        }
                        break;
                    case LighterTxType.MintShares:
                        if (rateLimitTopicAndWeights.TryGetValue("TxL2MintShares", out RateLimitTopicAndWeight? mintSharesTopicAndWeight))
                        {
                            mintSharesTopicAndWeight.Weight++;
                        }
                        else
                        {
                            rateLimitTopicAndWeights.Add("TxL2MintShares", new RateLimitTopicAndWeight() { Topic = "TxL2MintShares", Weight = 1, Shared = true });
                        }
                        break;
                    case LighterTxType.UpdatePublicPool:
                    case LighterTxType.BurnShares:
                    case LighterTxType.UpdateMargin:
                    case LighterTxType.L1BurnShares:
                        if (rateLimitTopicAndWeights.TryGetValue("TxDefault", out RateLimitTopicAndWeight? txDefaultTopicAndWeight))
                        {
                            txDefaultTopicAndWeight.Weight++;
                        }
                        else
                        {
                            rateLimitTopicAndWeights.Add("TxDefault", new RateLimitTopicAndWeight() { Topic = "TxDefault", Weight = 1, Shared = true });
                        }
                        break;
                    case LighterTxType.CreateOrder:
                    case LighterTxType.CancelOrder:
                    case LighterTxType.CancelAllOrders:
                    case LighterTxType.ModifyOrder:
                    case LighterTxType.CreateGroupedOrders:
                        // On Premium accounts, order traffic is counted against the VolumeQuota
                        // model; on every other tier it is counted against TxDefault.
                        if (this._lighterAccountType == LighterAccountType.Premium)
                        {
                            if (rateLimitTopicAndWeights.TryGetValue("VolumeQuota", out RateLimitTopicAndWeight? volumeQuotaTopicAndWeight))
                            {
                                volumeQuotaTopicAndWeight.Weight++;
                            }
                            else
                            {
                                rateLimitTopicAndWeights.Add("VolumeQuota", new RateLimitTopicAndWeight() { Topic = "VolumeQuota", Weight = 1, Shared = true });
                            }
                        }
                        else
                        {
                            if (rateLimitTopicAndWeights.TryGetValue("TxDefault", out RateLimitTopicAndWeight? txDefaultTopicAndWeightTwo))
                            {
                                txDefaultTopicAndWeightTwo.Weight++;
                            }
                            else
                            {
                                rateLimitTopicAndWeights.Add("TxDefault", new RateLimitTopicAndWeight() { Topic = "TxDefault", Weight = 1, Shared = true });
                            }
                        }
                        break;
                    default:
                        Logger.Warn($"Unexpected LighterTxType {txType} on Exchange {Requestor.Key.ExchangeName}. Could not set rate rate limit topic and weights for this transaction.");
                        break;
                }
            }

            return rateLimitTopicAndWeights.Values.ToList();
        }

        /// <summary>
        /// Margin-mode and leverage updates use the same locked nonce, sign and send path.
        /// </summary>
        internal async Task<LighterTxResponse> AdjustAccountInstrumentMarginModeAndLeverage(LighterUpdateMarginAndLeverage lighterUpdateMarginAndLeverage)
        {
            await _nonceSemaphore.WaitAsync();
            try
            {
                lighterUpdateMarginAndLeverage.Nonce = GetNextNonce();
                LighterSignedTx lighterSignedTx = _lighterAuthManager.CreateUpdateMarginAndLeverage(lighterUpdateMarginAndLeverage);
                return await SendTransaction(lighterSignedTx);
            }
            finally
            {
                _nonceSemaphore.Release();
            }
        }

        /// <summary>
        /// Transfers use the same locked nonce, sign and send path.
        /// </summary>
        internal async Task<LighterTxResponse> Transfer(LighterTransfer lighterTransfer)
        {
            await _nonceSemaphore.WaitAsync();
            try
            {
                lighterTransfer.Nonce = GetNextNonce();
                LighterSignedTx lighterSignedTx = _lighterAuthManager.CreateTransfer(lighterTransfer);
                return await SendTransaction(lighterSignedTx);
            }
            finally
            {
                _nonceSemaphore.Release();
            }
        }

        /// <summary>
        /// Returns the larger of the current time in milliseconds and the last nonce plus one, so
        /// nonces strictly increase even within one millisecond or when the clock steps back. With
        /// last 5000 and a clock of 4990 it returns 5001; with last 5000 and a clock of 7000 it
        /// returns 7000. The field is already advanced when the range check throws.
        /// </summary>
        private long GetNextNonce()
        {
            long currentTimeMS = TimeUtils.MillisecondsFromDateTimeUTC(SWDateTime.UTCNow);
            _nonce = Math.Max(currentTimeMS, _nonce + 1);

            if (_nonce > _maxLighterSkipNonceValue)
            {
                throw new Exception("Api key has exceeded the range of valid nonces. Please create a new api key.");
            }

            return _nonce;
        }

        /// <summary>
        /// Asks the server for the next nonce for this account and key. It needs _apiKeyIndex,
        /// which is why Init calls it only after resolving the key.
        /// </summary>
        private async Task<LighterNextNonce> GetNextLighterNonce()
        {
            var queryParams = new QueryParameters()
            {
                Method = HttpMethod.Get,
                EndPoint = "/api/v1/nextNonce",
                Parameters =
                {
                    { "account_index", this.AccountIndex },
                    { "api_key_index", this._apiKeyIndex }
                }
            };

            var response = await _mainNetRequestor.Query<LighterNextNonce>(queryParams);

            return response.Result;
        }

        /// <summary>
        /// Returns the active orders list straight from the authenticated REST response.
        /// </summary>
        internal async Task<List<LighterUserOrder>> GetOpenOrders()
        {
            string authToken = await this._lighterAuthManager.AuthTokenProvider.RequestAuthToken();

            var queryParams = new QueryParameters()
            {
                Method = HttpMethod.Get,
                EndPoint = "/api/v1/accountActiveOrders",
                Parameters =
                {
                    { "account_index", this.AccountIndex }
                },
                Headers =
                {
                    { "authorization", authToken }
                },
                PerformAuthentication = true
            };

            var response = await _mainNetRequestor.Query<LighterUserOrdersRestResponse>(queryParams);

            return response.Result.Orders;
        }

        /// <summary>
        /// Searches orders that became inactive between fromTimeUTC and now, sent as a seconds
        /// range "from-to" with 100 per page. It follows NextCursor until the order id is found or
        /// no cursor is left, and returns null if no page contains the id. Every later page
        /// re-sends the original parameters plus the latest cursor.
        /// </summary>
        internal async Task<LighterUserOrder?> TryFindInactiveOrder(DateTime fromTimeUTC, string orderId)
        {
            LighterUserOrder? order = null;

            string authToken = await this._lighterAuthManager.AuthTokenProvider.RequestAuthToken();

            var qp = new QueryParameters()
            {
                Method = HttpMethod.Get,
                EndPoint = "/api/v1/accountInactiveOrders",
                Parameters =
                {
                    { "account_index", this.AccountIndex },
                    { "limit", 100 },
                    { "between_timestamps", $"{TimeUtils.SecondsFromDateTimeUTC(fromTimeUTC)}-{TimeUtils.SecondsFromDateTimeUTC(SWDateTime.UTCNow)}" }
                },
                Headers =
                {
                    { "authorization", authToken }
                },
                PerformAuthentication = true
            };

            QueryResponseBase<LighterUserOrdersRestResponse> response = await _mainNetRequestor.Query<LighterUserOrdersRestResponse>(qp);
            // Page entries may be null; the ?. stops the comparison from throwing on them.
            order = response.Result.Orders.FirstOrDefault(x => x?.OrderId == orderId, null);
            if (order != null)
            {
                return order;
            }

            while (!string.IsNullOrEmpty(response.Result.NextCursor))
            {
                qp.Parameters.AddOrOverride("cursor", response.Result.NextCursor);
                response = await _mainNetRequestor.Query<LighterUserOrdersRestResponse>(qp);
                order = response.Result.Orders.FirstOrDefault(x => x?.OrderId == orderId, null);
                if (order != null) 
                {
                    return order;
                }
            }

            return order;
        }

        /// <summary>
        /// Pages through the account's trades newest first, 100 per request. It stops when there is
        /// no cursor, when the list is empty, or when the oldest trade collected so far is older
        /// than fromTimeUTC. For example, with a bound of 1000 ms, a first page ending at 1200
        /// fetches another page; a page ending at 900 stops the loop.
        /// </summary>
        internal async Task<List<LighterUserTrade>> GetTrades(DateTime fromTimeUTC)
        {
            long fromTimeMS = TimeUtils.MillisecondsFromDateTimeUTC(fromTimeUTC);
            string authToken = await this._lighterAuthManager.AuthTokenProvider.RequestAuthToken();

            var qp = new QueryParameters()
            {
                Method = HttpMethod.Get,
                EndPoint = "/api/v1/trades",
                Parameters =
                {
                    { "account_index", this.AccountIndex },
                    { "sort_by", "timestamp" },
                    { "limit", 100 },
                    { "sort_dir", "desc" }
                },
                Headers =
                {
                    { "authorization", authToken }
                },
                PerformAuthentication = true
            };

            QueryResponseBase<LighterTradesRestResponse> response = await _mainNetRequestor.Query<LighterTradesRestResponse>(qp);

            List<LighterUserTrade> userTrades = response.Result.Trades;

            // The check uses the last element, the oldest, because results are sorted by timestamp
            // in descending order.
            while (!string.IsNullOrEmpty(response.Result.NextCursor) && userTrades.Count > 0)
            {
                if (userTrades[userTrades.Count - 1].Timestamp < fromTimeMS)
                {
                    break;
                }

                qp.Parameters.AddOrOverride("cursor", response.Result.NextCursor);
                response = await _mainNetRequestor.Query<LighterTradesRestResponse>(qp);
                userTrades.AddRange(response.Result.Trades);
            }

            // The final filter removes older trades that arrived with the last page; in the
            // example above, only trades at or after 1000 ms are kept.
            return userTrades.Where(x => x.Timestamp >= fromTimeMS).ToList();
        }

        /// <summary>
        /// REST fallback for place-order feedback. It looks the transaction up by hash and decodes
        /// it as HandleTxUpdate does, returning (null, null) when the event info does not
        /// deserialise.
        /// </summary>
        internal async Task<(string?, LighterOrderPlacementFeedback)> GetOrderIdAndOrderFeedbackRest(string hash)
        {
            LighterAccountTx txInfo = await GetTxFromHash(hash);
            LighterOrderExecutionEventInfo? placeOrder = SWSerializer.Deserialize<LighterOrderExecutionEventInfo>(txInfo.EventInfo);
            if (placeOrder == null)
            {
                await Logger.LogWarningMessageOnce($"{Bob.ExchangeName} deserialized an LighterOrderExecutionEventInfo to null. Please ask a developer to follow up on this: {txInfo.EventInfo}");
                return (null, null);
            }

            return GetOrderIdAndOrderPlacementFeedbackFromOrderExecutionEventInfo(placeOrder);
        }

        /// <summary>
        /// REST fallback for amend feedback: null means the event could not be read, an empty
        /// string means success, and anything else is the error message.
        /// </summary>
        internal async Task<string?> GetModifyOrderErrorRest(string hash)
        {
            LighterAccountTx txInfo = await GetTxFromHash(hash);
            LighterModifyOrderEventInfo? modifyOrder = SWSerializer.Deserialize<LighterModifyOrderEventInfo>(txInfo.EventInfo);
            if (modifyOrder == null)
            {
                await Logger.LogWarningMessageOnce($"{Bob.ExchangeName} deserialized an LighterModifyOrderEventInfo to null. Please ask a developer to follow up on this: {txInfo.EventInfo}");
                return null;
            }

            if (!string.IsNullOrEmpty(modifyOrder.AppError))
            {
                LighterError? error = SWSerializer.Deserialize<LighterError>(modifyOrder.AppError);
                return error?.Message ?? modifyOrder.AppError;
            }

            return string.Empty;
        }

        /// <summary>
        /// REST fallback for cancel feedback, using the same null, empty or message convention as
        /// for amends.
        /// </summary>
        internal async Task<string?> GetCancelOrderErrorRest(string hash)
        {
            LighterAccountTx txInfo = await GetTxFromHash(hash);
            LighterCancelOrderEventInfo? cancelOrder = SWSerializer.Deserialize<LighterCancelOrderEventInfo>(txInfo.EventInfo);
            if (cancelOrder == null)
            {
                await Logger.LogWarningMessageOnce($"{Bob.ExchangeName} deserialized an LighterCancelOrderEventInfo to null. Please ask a developer to follow up on this: {txInfo.EventInfo}");
                return null;
            }

            if (!string.IsNullOrEmpty(cancelOrder.AppError))
            {
                LighterError? error = SWSerializer.Deserialize<LighterError>(cancelOrder.AppError);
                return error?.Message ?? cancelOrder.AppError;
            }

            return string.Empty;
        }

        /// <summary>
        /// Fetches one transaction by hash, sending a fresh auth token.
        /// </summary>
        private async Task<LighterAccountTx> GetTxFromHash(string hash)
        {
            string authToken = await this._lighterAuthManager.AuthTokenProvider.RequestAuthToken();

            var queryParams = new QueryParameters()
            {
                Method = HttpMethod.Get,
                EndPoint = "/api/v1/tx",
                Parameters =
                {
                    { "by", "hash" },
                    { "value", hash }
                },
                Headers =
                {
                    { "authorization", authToken }
                },
                PerformAuthentication = true
            };

            var response = await _mainNetRequestor.Query<LighterAccountTx>(queryParams);

            return response.Result;
        }

        /// <summary>
        /// Non-blocking read of the cache that the websocket fills. (null, null) means no
        /// account_tx event for this hash has arrived yet; GetOrderIdAndOrderFeedbackRest gives the
        /// same answer over REST.
        /// </summary>
        internal (string? orderId, LighterOrderPlacementFeedback placeOrderFeedback) TryGetPlaceOrderFeedback(string txHash)
        {
            if (this._accountOrderHashToOrderId.TryGetValue(txHash, out (string, LighterOrderPlacementFeedback) orderFeedback))
            {
                return orderFeedback;
            }

            return (null, null);
        }

        /// <summary>
        /// Returns null when no event has arrived yet and an empty string when the amend succeeded.
        /// </summary>
        internal string? TryGetAmendOrderFeedback(string txHash)
        {
            if (this._accountAmendOrderHashToErrorMessage.TryGetValue(txHash, out string? errorMessage))
            {
                return errorMessage;
            }

            return null;
        }

        /// <summary>
        /// Returns null when no event has arrived yet and an empty string when the cancel
        /// succeeded.
        /// </summary>
        internal string? TryGetCancelOrderFeedback(string txHash)
        {
            if (this._accountCancelOrderHashToErrorMessage.TryGetValue(txHash, out string? errorMessage))
            {
                return errorMessage;
            }

            return null;
        }

        /// <summary>
        /// Maps effective staked LIT to the per-minute size of the Premium send-tx bucket by
        /// checking thresholds in ascending order. For example, 2500 is not below 1000 but is below
        /// 3000, giving 5000. 150000 gives 12000, null or anything under 1000 gives 4000, and
        /// 500000 or more gives 40000.
        /// </summary>
        private int GetTxRequestsPerMinFromStakedLIT(decimal? stakedLIT)
        {
            decimal standardStakedLit = 1000;
            decimal premiumStakedLit = 3000;
            decimal premiumProStakedLit = 10000;
            decimal premiumProSoloMarginalStakedLit = 30000;
            decimal premiumProSoloStoreStakedLit = 100000;
            decimal premiumProProStakedLit = 300000;
            decimal premiumProUltimateStakedLit = 500000;

            if (!stakedLIT.HasValue || stakedLIT < standardStakedLit)
            {
                return 4000;
            }
            if (stakedLIT < premiumStakedLit)
            {
                return 5000;
            }
            if (stakedLIT < premiumProStakedLit)
            {
                return 6000;
            }
            if (stakedLIT < premiumProSoloMarginalStakedLit)
            {
                return 7000;
            }
            if (stakedLIT < premiumProSoloStoreStakedLit)
            {
                return 8000;
            }
            if (stakedLIT < premiumProProStakedLit)
            {
                return 12000;
            }
            if (stakedLIT < premiumProUltimateStakedLit)
            {
                return 24000;
            }
            return 40000;
        }

        /// <summary>
        /// Exact, case-sensitive match on the tier name; any other value, including null, falls to
        /// Standard.
        /// </summary>
        private LighterAccountType GetLighterAccountType(string userTierName)
        {
            return userTierName switch
            {
                "premium" => LighterAccountType.Premium,
                "plus" => LighterAccountType.Plus,
                "standard" => LighterAccountType.Standard,
                _ => LighterAccountType.Standard
            };
        }

        /// <summary>
        /// A non-empty AppError yields feedback holding the parsed error and no id. Otherwise the
        /// side owned by this account supplies the order index as id and the status. If neither
        /// side belongs to this account, a one-time warning is logged and the feedback carries no
        /// status.
        /// </summary>
        private (string?, LighterOrderPlacementFeedback) GetOrderIdAndOrderPlacementFeedbackFromOrderExecutionEventInfo(LighterOrderExecutionEventInfo placeOrderEventInfo)
        {
            LighterOrderPlacementFeedback feedback = new LighterOrderPlacementFeedback();
            if (!string.IsNullOrEmpty(placeOrderEventInfo.AppError))
            {
                feedback.Error = SWSerializer.Deserialize<LighterError>(placeOrderEventInfo.AppError);
                return (null, feedback);
            }

            long? orderIndex = null;
            // The maker side is checked first, so if both sides belonged to this account, the
            // maker's order index and status would be used.
            if (placeOrderEventInfo.MakerOrder.OwnerAccountId == this.AccountIndex)
            {
                orderIndex = placeOrderEventInfo.MakerOrder.OrderIndex;
                feedback.Status = placeOrderEventInfo.MakerOrder.Status;
            }
            else if (placeOrderEventInfo.TakerOrder.OwnerAccountId == this.AccountIndex)
            {
                orderIndex = placeOrderEventInfo.TakerOrder.OrderIndex;
                feedback.Status = placeOrderEventInfo.TakerOrder.Status;
            }
            else
            {
                Logger.LogWarningMessageOnce("LighterOrderExecutionEventInfo OwnerAccountIds did not match user account index.");
            }

            return (orderIndex.ToString(), feedback);
        }

        /// <summary>
        /// Signs an approval for the same integrator index with all four fee ceilings and the
        /// expiry set to zero. An entry like that fails the static integrator check above, which
        /// needs a future expiry and ceilings of at least 100.
        /// </summary>
        internal async Task RevokeIntegrator()
        {
            LighterApproveIntegrator approveIntegrator = new LighterApproveIntegrator()
            {
                IntegratorIndex = IntegratorAccountIndex,
                MaxPerpsTakerFee = 0, // Fees in basis points * 100. So 0 is 0 bps
                MaxPerpsMakerFee = 0, // Fees in basis points * 100. So 0 is 0 bps
                MaxSpotTakerFee = 0, // Fees in basis points * 100. So 0 is 0 bps
                MaxSpotMakerFee = 0, // Fees in basis points * 100. So 0 is 0 bps
                ApprovalExpiry = 0,
                ApiKeyIndex = this._apiKeyIndex,
                AccountIndex = this.AccountIndex
            };

            approveIntegrator.Nonce = this.GetNextNonce();
            LighterSignedTx lighterSignedTx = this._lighterAuthManager.CreateSignApproveIntegrator(approveIntegrator);
            // Percent-encodes each plus sign in the signed payload as %2B; in URL-encoded form
            // data an unescaped plus is read as a space.
            lighterSignedTx.TxInfo = lighterSignedTx.TxInfo.Replace("+", "%2B");
            await this.SendTransaction(lighterSignedTx);
        }

        /// <summary>
        /// Disposes and clears the timer before the base dispose. Clearing the field turns the
        /// tick's re-arm in its finally block into a no-op.
        /// </summary>
        public override void Dispose()
        {
            _rateLimitUpdateTimer?.Dispose();
            _rateLimitUpdateTimer = null;

            base.Dispose();
        }
    }
}
