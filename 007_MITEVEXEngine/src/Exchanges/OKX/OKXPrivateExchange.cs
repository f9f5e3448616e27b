/*
 * Wraps the authenticated side of the OKX v5 API for one account key: REST calls for balances,
 * positions, orders, leverage, transfers and sub-accounts, plus two private websocket connections
 * whose messages are passed to registered callbacks. Init must run first. It builds and connects
 * both sockets, initializes the requestor, loads spot account instruments and then starts two
 * self-rescheduling one-shot timers. One timer refreshes the account configuration; the other
 * polls leverage and position-tier limits for every future and perpetual into shared dictionaries,
 * and both raise AccountInstrumentsUpdated on change. Every REST call goes through Requestor.Query
 * with a rate-limit topic, which is per endpoint or, for order calls, per endpoint and instrument.
 */
using Nethereum.Signer;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Extensions = MITEVEX.Core.Utilities.Extensions;
using HttpMethod = MITEVEX.Models.EngineModels.HttpMethod;

namespace MITEVEX.Engine.Exchanges.OKX
{
    /// <summary>
    /// Holds cached account state (configuration, mode, leverage and risk-limit dictionaries) that
    /// the timers rewrite in the background while callers read it, so values may change between two
    /// reads.
    /// </summary>
    public class OKXPrivateExchange : PrivateExchangeBase
    {
        #region Properties

        /// <summary>
        /// Re-raised from either private socket's own SWBPODone through _okexBosSocket_SWBPODone,
        /// with this exchange as the sender.
        /// </summary>
        public event EventHandler<SWDataType> SWBPODone;
        /// <summary>
        /// Casts the requestor's sync context on each access, so it only works when the requestor
        /// was built with an OKX sync context.
        /// </summary>
        protected OKXSyncContext _okxSyncContext => (OKXSyncContext)Requestor.SyncContext;
        /// <summary>
        /// Keyed by OKX instrument id and filled only with SPOT instruments by
        /// SetupOKXAccountInstrumentDictionary; entries are overwritten, never removed.
        /// </summary>
        public SWConcDictionary<string, OkxAccountInstrument> OKXInstrumentDic { get; private set; } = new ();

        /// <summary>
        /// One-shot timer that reschedules itself at the end of each run, so two account-config
        /// passes never overlap.
        /// </summary>
        private Timer _accountConfigsTimer;
        /// <summary>
        /// One-shot timer for the leverage and risk-limit poll; like the config timer it rearms
        /// itself in its finally block.
        /// </summary>
        private Timer _leverageTimer;
        private OKXPrivateBosSocket _okxPrivateBosSocket;
        private OKXPrivateBusinessBosSocket _okxPrivateBusinessBosSocket;
        /// <summary>
        /// Raised with a null sender when account mode, hedge mode, USD-margined settlement
        /// currency, leverage or risk limits change.
        /// </summary>
        internal event EventHandler AccountInstrumentsUpdated;

        /// <summary>
        /// Casts the base market data provider; GetPositionTiers is called through it for risk
        /// limits.
        /// </summary>
        private OKXMarketDataProvider OKXMarketDataProvider => (OKXMarketDataProvider)MarketDataProviderBase;

        /// <summary>
        /// Used as a set of callbacks: only the keys matter and the bool value is always false. The
        /// count decides when the socket channel is subscribed or dropped.
        /// </summary>
        private SWConcDictionary<Func<List<OKX_Account_Information>, Task>, bool> _accountChannelSubscribers = new ();
        /// <summary>
        /// Same set-of-callbacks pattern as the account subscribers, for the positions channel.
        /// </summary>
        private SWConcDictionary<Func<List<OKX_Position>, Task>, bool> _positionsChannelSubscribers = new ();
        /// <summary>
        /// Set of callbacks for order updates; one set serves the regular, algo and advanced-algo
        /// order channels.
        /// </summary>
        private SWConcDictionary<Func<List<OKX_Order>, Task>, bool> _ordersChannelSubscribers = new ();
        /// <summary>
        /// Replaced on each UpdateAccountConfigurations call with the first configuration returned,
        /// which may be null if the exchange returns none.
        /// </summary>
        public AccountConfiguration AccountConfiguration = new ();
        /// <summary>
        /// Maps exchange symbol to cross-margin leverage; rewritten by the leverage timer and by
        /// the local leverage setters.
        /// </summary>
        public SWConcDictionary<string, decimal?> CrossMarginLeverage = new SWConcDictionary<string, decimal?>();
        /// <summary>
        /// Maps exchange symbol to isolated-margin leverage, maintained in the same way as the
        /// cross dictionary.
        /// </summary>
        public SWConcDictionary<string, decimal?> IsolatedMarginLeverage = new SWConcDictionary<string, decimal?>();
        /// <summary>
        /// Maps exchange symbol to the maximum size (MaxSz) of the position tier that matches the
        /// symbol's current cross leverage.
        /// </summary>
        public SWConcDictionary<string, decimal?> CrossRiskLimits = new SWConcDictionary<string, decimal?>();
        /// <summary>
        /// Same as CrossRiskLimits, but looked up with each symbol's isolated leverage in isolated
        /// mode.
        /// </summary>
        public SWConcDictionary<string, decimal?> IsolatedRiskLimits = new SWConcDictionary<string, decimal?>();

        /// <summary>
        /// True when the account's position mode is long_short_mode, set by
        /// UpdateAccountConfigurations.
        /// </summary>
        public bool HedgeMode { get; set; }
        /// <summary>
        /// Derived from the configuration's account level string, "1" to "4".
        /// </summary>
        public OKXAccountMode AccountMode { get ; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Only forwards to the base class; all sockets and timers are created later in Init.
        /// </summary>
        public OKXPrivateExchange(Bob bob, HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel)
            : base(bob, requestor, exchangeServicePackage, subWay, sWFunnel)
        {
        }

        #endregion Constructors

        #region Initialization

        /// <summary>
        /// Steps run in a fixed order. Both sockets get HandleSocketMessage as their message
        /// callback and have SWBPODone hooked before Init, so no event is missed. The requestor is
        /// initialized before any REST call is made. Then the two connects and the instrument load
        /// run concurrently. The timers start only after that, so their first passes find connected
        /// sockets.
        /// </summary>
        public override async Task Init()
        {
            // The private socket carries the account, positions and orders channels.
            _okxPrivateBosSocket = new OKXPrivateBosSocket(Requestor.Key, Logger, HandleSocketMessage, "OKX Private BosSocket", "OKX Private BosSocket", _exchangeServicePackage, _sWFunnel);
            _okxPrivateBosSocket.SWBPODone += _okexBosSocket_SWBPODone;
            await _okxPrivateBosSocket.Init();

            // The business socket carries the orders-algo and algo-advance channels, which
            // SubscribeToOrdersChannel adds next to the plain orders channel.
            _okxPrivateBusinessBosSocket = new OKXPrivateBusinessBosSocket(Requestor.Key, Logger, HandleSocketMessage, "OKX Business BosSocket", "OKX Business BosSocket", _exchangeServicePackage, _sWFunnel);
            _okxPrivateBusinessBosSocket.SWBPODone += _okexBosSocket_SWBPODone;
            await _okxPrivateBusinessBosSocket.Init();

            await Requestor.Init(false);

            // Faults from the three concurrent tasks are gathered by the aggregation helper.
            // SetupOKXAccountInstrumentDictionary logs its own errors, so in practice only
            // connection failures surface here.
            await Extensions.WithAggregatedExceptions(Task.WhenAll(_okxPrivateBosSocket.Connect(),
                                                                    _okxPrivateBusinessBosSocket.Connect(),
                                                                    SetupOKXAccountInstrumentDictionary()));

            // The timer is created without a schedule and started by Change, which keeps the field
            // assigned before the first callback can read it.
            _accountConfigsTimer = new Timer(AccountConfigsTimer_callBack);
            // A due time of 0 runs the first pass at once, and a period of -1 makes it one-shot;
            // each pass schedules the next one itself.
            _accountConfigsTimer.Change(0, -1);

            _leverageTimer = new Timer(LeverageTimer_callBack);
            _leverageTimer.Change(0, -1);
        }

        //Business
        //https://www.okx.com/docs-v5/log_en/#websocket-api-subscribe-order-channel
        #region Private Bos Funcs

        #region BackTimer

        public async void AccountConfigsTimer_callBack(object state)
        {
            try
            {
                // On success this may raise AccountInstrumentsUpdated. An unknown account level
                // throws and ends up in the catch below.
                await UpdateAccountConfigurations();
            }
            catch (Exception ex)
            {
                // Logging is wrapped in its own try so that a failing logger cannot stop the
                // finally block from rearming the timer.
                try
                {
                    await Logger.Error(ex, "AccountConfigsTimer_callBack");
                }
                catch (Exception ex2)
                {
                }
            }

            finally
            {
                // The next pass is scheduled 10 seconds after this one finishes, whatever the
                // outcome. The null check skips rearming once Dispose has cleared the field.
                _accountConfigsTimer?.Change(10000, -1);
            }
        }

        /// <summary>
        /// Set by local leverage changes so the next timer pass returns at once, before it can
        /// overwrite the cached values with exchange data fetched before the change took effect.
        /// </summary>
        private volatile bool _skipLeverageTimerUpdate = false;
        /// <summary>
        /// Checked after the leverage part of each pass; when it is true the risk-limit lookup is
        /// skipped for that pass.
        /// </summary>
        private volatile bool _skipRiskLimitTimerUpdate = false;
        /// <summary>
        /// Polls leverage for all futures and perpetuals, then position-tier limits for each
        /// distinct leverage. Results are built into fresh dictionaries and only then merged into
        /// the shared ones, so readers never see a half-filled map. Each pass reschedules itself: 1
        /// second after a normal pass, 5 seconds after an error.
        /// </summary>
        public async void LeverageTimer_callBack(object state)
        {
            // Base delay before the next pass; the catch multiplies it by 5.
            int dueTime = 1000;
            try
            {
                // An early return still runs the finally block, which clears the flag and rearms
                // the timer.
                if (_skipLeverageTimerUpdate)
                    return;

                bool leverageChanged = false;
                var newCrossMarginLeverage = new SWConcDictionary<string, decimal?>();
                var newIsolatedMarginLeverage = new SWConcDictionary<string, decimal?>();
                var newCrossRiskLimits = new SWConcDictionary<string, decimal?>();
                var newIsolatedRiskLimits = new SWConcDictionary<string, decimal?>();

                // Spot and margin instruments have no leverage-info entry, so only Future and Perp
                // kinds are queried.
                List<SWInstrument> derivatives = Bob.GetSWInstrumentsInternal()
                                                    .Where(x => x.InstrumentKind == InstrumentKind.Future || x.InstrumentKind == InstrumentKind.Perp)
                                                    .ToList();

                // Symbols are sent 20 per leverage-info request as a comma-joined instId. For
                // example, 45 derivatives give batches of 20, 20 and 5 at i = 0, 20 and 40, which
                // means six requests (cross and isolated each) and about 1.2 seconds of built-in
                // delay.
                for (int i = 0; i < derivatives.Count; i +=20)
                {
                    // The projection is rebuilt from the whole list on each pass of the loop and
                    // then sliced by Skip/Take.
                    List<string> symbolsExchange = derivatives.Select(d => d.SymbolExchange)
                                                                .Skip(i)
                                                                .Take(20)
                                                                .ToList();

                    (await GetLeverage(symbolsExchange, "cross")).ForEach(l => newCrossMarginLeverage.TryAdd(l.InstrumentId, l.Leverage));
                    // The 200 ms pauses space out consecutive leverage-info calls.
                    await Task.Delay(200);
                    (await GetLeverage(symbolsExchange, "isolated")).ForEach(l => newIsolatedMarginLeverage.TryAdd(l.InstrumentId, l.Leverage));
                    await Task.Delay(200);
                }

                // The non-short-circuit | makes sure both dictionaries are updated even when the
                // first one already reports a change.
                if (CrossMarginLeverage.UpdateToOnlyWithFeedback(newCrossMarginLeverage) | IsolatedMarginLeverage.UpdateToOnlyWithFeedback(newIsolatedMarginLeverage))
                {
                    leverageChanged = true;
                }

                if (leverageChanged)
                    AccountInstrumentsUpdated?.Invoke(null, new EventArgs());

                // Even when this returns, the leverage changes found above have already been
                // applied and announced.
                if (_skipRiskLimitTimerUpdate) 
                    return;

                //One leverage can represent multiple symbols
                //Multiple leverages can represent one symbol
                var groupedCrossLeverages = newCrossMarginLeverage.GroupBy(x => x.Value).ToList();
                // Grouping by leverage value lets every symbol that shares a leverage go into one
                // position-tier request, since that request takes a single leverage.
                var groupedIsolatedLeverages = newIsolatedMarginLeverage.GroupBy(x => x.Value).ToList();

                // Groups run one after another, each awaiting its own throttled batches, so a pass
                // with many distinct leverages takes noticeably longer.
                for (int i = 0; i < groupedCrossLeverages.Count; i += 1)
                {
                    var leverage = groupedCrossLeverages[i].Key;

                    var symbols = groupedCrossLeverages[i].Select(x => x.Key).ToList();

                    // Perpetual ids contain "SWAP" and are queried with instType SWAP. Every other
                    // derivative goes through the FUTURES path, which has to restore the expiry
                    // suffix.
                    var swapSymbols = symbols.Where(x => x.Contains("SWAP")).ToList();
                    var futuresSymbols = symbols.Where(x => !x.Contains("SWAP")).ToList();


                    // Each cross leverage group is queried in cross mode. Isolated groups are
                    // queried in the loop below. Results go into the dictionary for that mode.
                    await AddRiskLimitsForSymbolsWithTheSameLeverage(newCrossRiskLimits, leverage, swapSymbols, futuresSymbols, "cross");
                }

                for (int i = 0; i < groupedIsolatedLeverages.Count; i += 1)
                {
                    var leverage = groupedIsolatedLeverages[i].Key;

                    // The isolated groups come from the isolated leverage map, so one symbol can
                    // appear here with a different leverage than in its cross group.
                    var symbols = groupedIsolatedLeverages[i].Select(x => x.Key).ToList();

                    var swapSymbols = symbols.Where(x => x.Contains("SWAP")).ToList();
                    var futuresSymbols = symbols.Where(x => !x.Contains("SWAP")).ToList();

                    await AddRiskLimitsForSymbolsWithTheSameLeverage(newIsolatedRiskLimits, leverage, swapSymbols, futuresSymbols, "isolated");
                }

                bool riskLimitChanged = false;
                // Again the single | ensures both risk-limit maps are merged before the result is
                // checked.
                if (CrossRiskLimits.UpdateToOnlyWithFeedback(newCrossRiskLimits) | IsolatedRiskLimits.UpdateToOnlyWithFeedback(newIsolatedRiskLimits))
                {
                    riskLimitChanged = true;
                }
                
                if (riskLimitChanged)
                    AccountInstrumentsUpdated?.Invoke(null, new EventArgs());
            }
            catch (Exception ex)
            {
                try
                {
                    //no instruments loaded, massive backoff
                    dueTime = dueTime * 5;
                    await Logger.Error(ex, "LeverageTimer_callBack");
                }
                catch (Exception ex2)
                {
                }
            }

            finally
            {
                // The flag is cleared after each pass, so a skip requested by a local leverage
                // change lasts for one tick only.
                _skipLeverageTimerUpdate = false;
                // The pass is rearmed only after it has fully finished, so leverage polls never
                // overlap, and nothing is rearmed after Dispose has nulled the timer.
                _leverageTimer?.Change(dueTime, -1);
            }
        }

        /// <summary>
        /// Looks up the position tiers for one leverage value and stores each tier's MaxSz under a
        /// full instrument id in the dictionary passed in. The loop's caller decides whether that
        /// dictionary is the cross map or the isolated map, and marginMode has to match it. Both
        /// symbol lists are sent in batches of 5, with a 200 ms pause after each request.
        /// </summary>
        private async Task AddRiskLimitsForSymbolsWithTheSameLeverage(SWConcDictionary<string, decimal?> newCrossRiskLimits, decimal? leverage, List<string> swapSymbols, List<string> futuresSymbols, string marginMode)
        {
            // Batches of 5 ids per position-tier request, for example 12 swaps go as 5, 5 and 2.
            for (int i = 0; i < swapSymbols.Count; i += 5)
            {
                var symbols = swapSymbols.Select(d => d)
                                            .Skip(i)
                                            .Take(5)
                                            .ToList();

                //SWAP-BTC-USDT gives an error
                //BTC-USDT - SWAP / FUTURES give nothing
                //BTC-USDT-SWAP is correct
                symbols = symbols.Select(x =>
                {
                    // Takes the first two dash-separated parts as the instrument family, for
                    // example BTC-USDT-SWAP becomes BTC-USDT.
                    var split = x.Split("-");
                    return $"{split[0]}-{split[1]}";
                }).ToList();


                (await OKXMarketDataProvider.GetPositionTiers(symbols, leverage.Value, "SWAP", marginMode)).ForEach(l => newCrossRiskLimits.TryAdd(l.InstFamily + "-SWAP", l.MaxSz));
                await Task.Delay(200);
            }

            // Futures ids are family plus an expiry suffix. Several futures of one family can fall
            // into one batch, so a batch of 5 ids may become fewer than 5 families in the request.
            for (int i = 0; i < futuresSymbols.Count; i += 5)
            {
                // The set removes duplicate families so each family is requested only once per
                // batch.
                HashSet<string> symbols = new HashSet<string>();
                // Keeps the suffixes of each family in the order they were met, so tier results
                // can be mapped back to full ids.
                SWConcDictionary<string, List<string>> suffixesToAppend = new SWConcDictionary<string, List<string>>();

                foreach (var d in futuresSymbols
                                    .Skip(i)
                                    .Take(5))
                {
                    var split = d.Split("-");
                    string symbol = $"{split[0]}-{split[1]}";
                    symbols.Add(symbol);

                    if (suffixesToAppend.ContainsKey(symbol))
                    {
                        // A second contract of a family that is already listed only adds its
                        // suffix. For example, A-B-S1 then A-B-S2 leaves family A-B with suffixes
                        // [S1, S2].
                        suffixesToAppend[symbol].Add(split[2]);
                    }
                    else
                    {
                        suffixesToAppend.TryAdd(symbol, new List<string>() { split[2] });
                    }
                }

                var symbolsList = symbols.ToList();

                (await OKXMarketDataProvider.GetPositionTiers(symbolsList, leverage.Value, "FUTURES", marginMode)).ForEach(l =>
                {
                    // Each returned tier for a family takes the front suffix and removes it. With
                    // [S1, S2], the first A-B tier is stored under A-B-S1 and the second under
                    // A-B-S2, so the pairing depends on the order in which results come back.
                    if (suffixesToAppend.TryGetValue(l.InstFamily, out var suffix))
                    {
                        newCrossRiskLimits.TryAdd(l.InstFamily + "-" + suffix[0], l.MaxSz);
                        suffix.RemoveAt(0);
                    }
                });
                await Task.Delay(200);
            }
        }

        #endregion BackTimer

        /// <summary>
        /// Sends all ids in one comma-joined instId parameter with the given trade mode and returns
        /// the exchange's rows without changes.
        /// </summary>
        public async Task<List<OKX_AvailableBalance>> GetMaxAvailableBalances(List<string> intsIds, string tdMode)
        {
            //https://www.okx.com/docs-v5/en/#rest-api-account-get-maximum-available-tradable-amount
            QueryParameters qp = new();
            qp.Method = HttpMethod.GET;
            qp.EndPoint = "/api/v5/account/max-avail-size";
            qp.PerformAuthentication = true;
            qp.Parameters.Add("instId", string.Join(",", intsIds));
            qp.Parameters.Add("tdMode", tdMode);
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_AvailableBalance>>>(qp);
            var accountConfigs = queryResponse.Result;

            return accountConfigs.Data;
        }

        /// <summary>
        /// Takes snapshots of hedge mode, account mode and the USD-margined settlement currency,
        /// fetches the configuration, and raises AccountInstrumentsUpdated if any of the three
        /// changed. The configuration is assigned before the level is mapped, so an unknown level
        /// throws after AccountConfiguration has already been replaced but before HedgeMode is
        /// updated.
        /// </summary>
        public async Task UpdateAccountConfigurations()
        {
            //Detect if the account mode was changed, if so invoke AccountInstrumentsUpdated
            bool hedgeModeBefore = HedgeMode;
            OKXAccountMode accountModeBefore = AccountMode;
            // A null configuration or a null currency both count as an empty string, so a change
            // from null to empty is not reported.
            var usdMarginedSettleCurrBefore = AccountConfiguration?.SettlementCurrencyForUsdMarginedContracts ?? string.Empty;

            var configs = await GetAccountConfigurations();

            AccountConfiguration = configs.FirstOrDefault();
            // Only the first configuration is used; when there are more, the warning is logged
            // once instead of on every 10-second poll.
            if (configs.Count > 1)
            {
                await Logger.LogWarningMessageOnce("Detected more than one account config on OKX. Please ask a developer to look at this.");
            }


            // A null configuration also falls into the default case and throws.
            switch (AccountConfiguration?.AccountLevel)
            {
                case "1":
                    AccountMode = OKXAccountMode.Simple;
                    break;
                case "2":
                    AccountMode = OKXAccountMode.SingleCurrencyMargin;
                    break;
                case "3":
                    AccountMode = OKXAccountMode.MultiCurrencyMargin;
                    break;
                case "4":
                    AccountMode = OKXAccountMode.PortfolioMargin;
                    break;
                default:
                    throw new Exception("Unknown account mode detected on OKX. Please log a ticket with support for the the development team to attend to this.");
            }

            // Compared in lower case, so any casing of long_short_mode turns hedge mode on; any
            // other value, or null, turns it off.
            HedgeMode = AccountConfiguration?.PositionMode?.ToLower() == "long_short_mode";

            if (usdMarginedSettleCurrBefore != (AccountConfiguration?.SettlementCurrencyForUsdMarginedContracts ?? string.Empty) ||
                hedgeModeBefore != HedgeMode ||
                accountModeBefore != AccountMode)
            {
                AccountInstrumentsUpdated?.Invoke(null, new EventArgs());
            }
        }

        /// <summary>
        /// Also used by ValidateApiKey as a cheap authenticated call, because it fails when the key
        /// is not accepted.
        /// </summary>
        public async Task<List<AccountConfiguration>> GetAccountConfigurations()
        {
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/account/config";
            qp.PerformAuthentication = true;
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<AccountConfiguration>>>(qp);
            var accountConfigs = queryResponse.Result;

            return accountConfigs.Data;
        }
        /// <summary>
        /// Loads only SPOT account instruments. Errors are logged and swallowed, so a failure here
        /// does not fail the Task.WhenAll in Init and simply leaves the dictionary as it was.
        /// </summary>
        public async Task SetupOKXAccountInstrumentDictionary()
        {
            try
            {
                QueryParameters qp = new();
                qp.EndPoint = "/api/v5/account/instruments";
                qp.Parameters.Add("instType", "SPOT");
                qp.PerformAuthentication = true;
                qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });

                var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OkxAccountInstrument>>>(qp);
                var okxAccountInstruments = queryResponse.Result;

                foreach (var instrument in okxAccountInstruments.Data)
                {
                    // The indexer overwrites, so a repeated call refreshes existing entries and
                    // keeps ones the exchange no longer returns.
                    OKXInstrumentDic[instrument.InstId] = instrument;
                }
            }
            catch (Exception ex)
            {
                await Logger.Error(ex, "SetupOKXAccountInstrumentDictionary");
            }
        }

        /// <summary>
        /// Returns funding-account balances, each stamped with the request time recorded on the
        /// query parameters so callers can tell how fresh a REST snapshot is.
        /// </summary>
        public async Task<List<OKK_Funding_Balance>> GetFundingBalances()
        {
            //https://www.okx.com/docs-v5/en/#rest-api-funding-get-balance
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/asset/balances";
            qp.PerformAuthentication = true;
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKK_Funding_Balance>>>(qp);
            var balances = queryResponse.Result.Data;

            // The time is read from qp after the query, so it is whatever time the request
            // recorded for itself.
            balances.ForEach(r => r.RestRequestTimeUTC = qp.RequestTimeUTC);

            return balances;
        }

        public async Task<List<OKK_ETH_Staking_Balance>> GetETHStakingBalances()
        {
            //https://www.okx.com/docs-v5/en/#rest-api-staking-defi-eth-get-balance
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/finance/staking-defi/eth/balance";
            qp.PerformAuthentication = true;
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKK_ETH_Staking_Balance>>>(qp);
            var balances = queryResponse.Result;

            return balances.Data;
        }

        public async Task<List<OKK_Simple_Flexible_Earn_Balance>> GetFlexibleEarnBalances()
        {
            //https://www.okx.com/docs-v5/en/#financial-product-simple-earn-flexible-get-saving-balance
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/finance/savings/balance";
            qp.PerformAuthentication = true;
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKK_Simple_Flexible_Earn_Balance>>>(qp);
            var balances = queryResponse.Result;

            return balances.Data;
        }

        /// <summary>
        /// The endpoint returns a list of account summaries. Only the first summary's per-currency
        /// details are used, and an empty response gives an empty list rather than null.
        /// </summary>
        public async Task<List<OKX_Currency_Balance>> GetBalances()
        {
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/account/balance";
            qp.PerformAuthentication = true;
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_QueryBalance_Response>>>(qp);
            var balances = queryResponse.Result;

            return balances.Data.FirstOrDefault()?.BalanceDetails ?? new List<OKX_Currency_Balance>();
        }

        public async Task<List<OKX_Position>> GetPositions()
        {
            //https://www.okx.com/docs-v5/en/#rest-api-account-get-positions
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/account/positions";
            qp.PerformAuthentication = true;
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Position>>>(qp);
            var positions = queryResponse.Result;

            return positions.Data;
        }

        /// <summary>
        /// Runs the five pending-order queries concurrently and flattens them in list order:
        /// regular, conditional, trigger, move_order_stop and oco.
        /// </summary>
        public async Task<List<OKX_Order>> GetAllOpenOrders()
        {
            //https://www.okx.com/docs-v5/en/#rest-api-trade-get-order-list
            var orderTasks = new List<Task<List<OKX_Order>>>
            {
                GetOrders(),
                GetConditionalOrders(),
                GetTriggerOrders(),
                GetStopOrders(),
                GetOCOOrders()
            };

            // Reading t.Result below does not block, because every task has completed once this
            // await returns; a failure in any query throws here instead.
            await Task.WhenAll(orderTasks).WithAggregatedExceptions();

            return orderTasks.SelectMany(t => t.Result).ToList();
        }

        public async Task<List<OKX_Order>> GetOrders()
        {
            //https://www.okx.com/docs-v5/en/#rest-api-trade-get-order-list
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/trade/orders-pending";
            qp.PerformAuthentication = true;
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Order>>>(qp);
            var orders = queryResponse.Result;

            return orders.Data;
        }

        /// <summary>
        /// Conditional, trigger, move_order_stop and oco orders share one endpoint and differ only
        /// in the ordType parameter.
        /// </summary>
        public async Task<List<OKX_Order>> GetConditionalOrders()
        {
            //https://www.okx.com/docs-v5/en/#rest-api-trade-get-algo-order-list
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/trade/orders-algo-pending";
            qp.PerformAuthentication = true;
            qp.Parameters.Add("ordType", "conditional");
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Order>>>(qp);
            var orders = queryResponse.Result;

            return orders.Data;
        }

        public async Task<List<OKX_Order>> GetTriggerOrders()
        {
            //https://www.okx.com/docs-v5/en/#rest-api-trade-get-algo-order-list
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/trade/orders-algo-pending";
            qp.PerformAuthentication = true;
            qp.Parameters.Add("ordType", "trigger");
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Order>>>(qp);
            var orders = queryResponse.Result;

            return orders.Data;
        }

        public async Task<List<OKX_Order>> GetStopOrders()
        {
            //https://www.okx.com/docs-v5/en/#rest-api-trade-get-algo-order-list
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/trade/orders-algo-pending";
            qp.PerformAuthentication = true;
            qp.Parameters.Add("ordType", "move_order_stop");
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Order>>>(qp);
            var orders = queryResponse.Result;

            return orders.Data;
        }

        public async Task<List<OKX_Order>> GetOCOOrders()
        {
            //https://www.okx.com/docs-v5/en/#rest-api-trade-get-algo-order-list
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/trade/orders-algo-pending";
            qp.PerformAuthentication = true;
            qp.Parameters.Add("ordType", "oco");
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Order>>>(qp);
            var orders = queryResponse.Result;

            return orders.Data;
        }

        //CanceledSource
        //0	Order failed to be filled
        //1	Order is canceled due to risk adjustment
        //2	Derivatives positions risk adjustment involves clearing for margin and covering for liability
        //14	Order pricing restriction
        //27	Position closing price is not within the price limit range
        //3	Expiration of the order's specified time period in financial contracts
        //6	IOC order partially filled
        //5	Order partially filled & canceled due to insufficient assets
        //24	TP/SL orders exceeding current position limit
        //25	Reach the maximum number of TP/SL orders
        //26	Send the order with "TP/SL" due to "Position closing with market price", One-Cancel-Other (TP/SL orders) will be canceled
        //13	FOK order failed
        //15	Preset profit-taking or stop-loss order did not meet expectations (*Applicable to non-SPOT)
        //21	The minimum buy amount after the transaction fee was deducted is lower than the exchange's minimum buy amount limit, thus system cancel this order
        //31	When using a Post Only order to execute a taker order, the order will be cancelled
        //22	Futures contracts for the pending order will be delivered or expired
        //23	Conditional or oco order pending is canceled. (This applies only in the event of an expired API key and is only canceled by the backend cancellation logic.)
        public async Task<OKX_Order> QueryOrder(string symbolExchange, string orderId)
        {
            //https://www.okx.com/docs-v5/en/#rest-api-trade-get-order-details
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/trade/order";
            qp.PerformAuthentication = true;

            qp.Parameters.Add("instId", symbolExchange);
            qp.Parameters.Add("ordId", orderId);

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Order>>>(qp);
            var order = queryResponse.Result;

            var orderInfo = order.Data.FirstOrDefault();

            if (orderInfo == null)
            {
                orderInfo = new OKX_Order();
                orderInfo.OrdId = orderId;
                orderInfo.InstrumentId = symbolExchange;
                // An order the exchange no longer returns is treated as canceled; its other fields
                // stay at their defaults.
                orderInfo.State = "canceled";
            }

            return orderInfo;
        }

        //Asset Transfer
        public async Task<List<OKX_Transfer>> AssetTransfer(OKX_Transfer transfer)
        {
            //https://www.okx.com/docs-v5/en/#rest-api-funding-funds-transfer
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/asset/transfer";
            qp.Method = HttpMethod.POST;
            qp.PerformAuthentication = true;

            qp.JsonToPost = transfer.SerializeIgnoreNull();
            // The rate-limit topic includes the currency, so transfers are throttled per currency
            // and not per endpoint.
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint + ":" + transfer.Currency, Shared = false, Weight = 1 });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Transfer>>>(qp);
            var transferResult = queryResponse.Result;

            return transferResult.Data;
        }

        //https://www.okx.com/docs-v5/en/#sub-account-rest-api-get-sub-account-list
        public async Task<OKX_QueryResponse_Base<List<OKX_SubAccount>>> GetSubAccountList()
        {
            //https://www.okx.com/docs-v5/en/#sub-account-rest-api-get-sub-account-list
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/users/subaccount/list";
            qp.Method = HttpMethod.GET;
            qp.PerformAuthentication = true;

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });

            // Unlike the other getters, this returns the whole response wrapper rather than only
            // its Data list.
            return (await Requestor.Query<OKX_QueryResponse_Base<List<OKX_SubAccount>>>(qp)).Result;
        }

        public async Task<List<OKX_SubAccount_Balances>> GetSubAccountBalances(string subAcct)
        {
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/account/subaccount/balances";
            qp.Method = HttpMethod.GET;
            qp.PerformAuthentication = true;

            qp.Parameters.Add("subAcct", subAcct);

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_SubAccount_Balances>>>(qp);

            var balances = queryResponse.Result;


            return balances.Data;
        }

        public async Task<List<OKK_Funding_Balance>> GetSubAccountFundingBalances(string subAcct)
        {
            //https://www.okx.com/docs-v5/en/#rest-api-funding-get-balance
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/asset/subaccount/balances";
            qp.Method = HttpMethod.GET;
            qp.PerformAuthentication = true;
            qp.Parameters.Add("subAcct", subAcct);

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKK_Funding_Balance>>>(qp);
            return queryResponse.Result.Data;
        }

        /// <summary>
        /// Queries leverage for several instruments in one request by comma-joining their ids. The
        /// leverage timer relies on this when it sends 20 at a time.
        /// </summary>
        public async Task<List<OKX_Leverage>> GetLeverage(List<string> symbolsExchange, string marginMode)
        {
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/account/leverage-info";
            qp.PerformAuthentication = true;
            qp.Parameters.Add("instId", string.Join(",", symbolsExchange));
            qp.Parameters.Add("mgnMode", marginMode);

            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Leverage>>>(qp);
            var infos = queryResponse.Result;

            return infos.Data;
        }

        /// <summary>
        /// After the POST succeeds, the local cache is updated with the requested leverage rather
        /// than the response. Returns the first response row, or null if there is none. A failed
        /// query throws before the cache is touched.
        /// </summary>
        public async Task<OKX_Leverage> SetLeverage(OKX_Leverage leverage)
        {
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/account/set-leverage";
            qp.Method = HttpMethod.POST;
            qp.PerformAuthentication = true;

            qp.JsonToPost = leverage.SerializeIgnoreNull();
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Leverage>>>(qp);
            var infos = queryResponse.Result;

            // Writing the cache right away lets callers see the new leverage before the next poll,
            // and the skip flag set there keeps that poll from overwriting it.
            UpdateLeverageOnAccountInstrument(leverage.InstrumentId, leverage.MarginMode,leverage.Leverage);

            return infos.Data.FirstOrDefault();
        }

        public async Task<OKX_Margin> AdjustMarginBalance(OKX_Margin margin)
        {
            //https://www.okx.com/docs-v5/en/#rest-api-account-increase-decrease-margin
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/account/position/margin-balance";
            qp.Method = HttpMethod.POST;
            qp.PerformAuthentication = true;

            qp.JsonToPost = margin.SerializeIgnoreNull();
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Margin>>>(qp);
            var infos = queryResponse.Result;

            return infos.Data.FirstOrDefault();
        }

        /// <summary>
        /// Writes the given leverage into the cache for its margin mode and tells the Bob object
        /// that instruments changed. Any margin mode other than cross or isolated changes no
        /// dictionary, but still sends the notification.
        /// </summary>
        public void UpdateLeverageOnAccountInstrument(string symbolExchange, string marginMode, decimal? leverage)
        {
            //Can lock up if no one called init for this exchange
            _skipLeverageTimerUpdate = true;
            _skipRiskLimitTimerUpdate = false;

            if (marginMode == "cross")
            {
                CrossMarginLeverage[symbolExchange] = leverage;
            }
            else if (marginMode == "isolated")
            {
                IsolatedMarginLeverage[symbolExchange] = leverage;
            }

            //This was used to update the instruments in the bob object from the engine
            Bob.InvokeSWInstrumentsUpdated();
        }

        /// <summary>
        /// Fetches the current leverage for one instrument and caches it like
        /// UpdateLeverageOnAccountInstrument. If the exchange returns no row, null is stored for
        /// that symbol.
        /// </summary>
        public async Task QueryInstrumentLeverageAndUpdateAccountInstruments(string symbolExchange, string marginMode)
        {
            _skipLeverageTimerUpdate = true;
            _skipRiskLimitTimerUpdate = false;

            if (marginMode == "cross")
            {
                var leverage = await GetLeverage(new List<string>{symbolExchange}, "cross");
                CrossMarginLeverage[symbolExchange] = leverage.FirstOrDefault()?.Leverage;
                
            }
            else if (marginMode == "isolated")
            {
                var leverage = await GetLeverage(new List<string> { symbolExchange }, "isolated");

                IsolatedMarginLeverage[symbolExchange] = leverage.FirstOrDefault()?.Leverage;
            }


            //This was used to update the instruments in the bob object from the engine
            Bob.InvokeSWInstrumentsUpdated();
        }

        /// <summary>
        /// Posts the position-mode change and returns the first echoed row or null. HedgeMode is
        /// not updated here; it follows on the next account-config poll.
        /// </summary>
        public async Task<OXK_Position_Mode_Change> SetPositionMode(OXK_Position_Mode_Change changePosition)
        {
            // https://www.okx.com/docs-v5/en/#rest-api-account-set-position-mode
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/account/set-position-mode";
            qp.Method = HttpMethod.POST;
            qp.PerformAuthentication = true;

            qp.JsonToPost = changePosition.SerializeIgnoreNull();
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OXK_Position_Mode_Change>>>(qp);
            var positionChange = queryResponse.Result;

            return positionChange.Data.FirstOrDefault();
        }

        /// <summary>
        /// Reference-counts subscribers on one socket channel: the socket subscribes only when the
        /// first callback is added and unsubscribes only when the last one is removed. Adding a
        /// delegate that is already present, or removing one that is absent, does nothing.
        /// </summary>
        public async Task SubscribeToAccountChannel(SWSubscribeType subscribeType, Func<List<OKX_Account_Information>, Task> callBack)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                if (_accountChannelSubscribers.TryAdd(callBack, false) && _accountChannelSubscribers.Count == 1)
                {
                    await _okxPrivateBosSocket.SubscribeToAccountChannel(subscribeType);
                }
            }
            else
            {
                if (_accountChannelSubscribers.TryRemove(callBack, out bool value) && _accountChannelSubscribers.Count == 0)
                {
                    await _okxPrivateBosSocket.SubscribeToAccountChannel(subscribeType);
                }
            }
        }

        /// <summary>
        /// Same first-in/last-out reference counting as the account channel, applied to positions.
        /// </summary>
        public async Task SubscribeToPositionsChannel(SWSubscribeType subscribeType, Func<List<OKX_Position>, Task> callBack)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                if (_positionsChannelSubscribers.TryAdd(callBack, false) && _positionsChannelSubscribers.Count == 1)
                {
                    await _okxPrivateBosSocket.SubscribeToPositionsChannel(subscribeType);
                }
            }
            else
            {
                if (_positionsChannelSubscribers.TryRemove(callBack, out bool value) && _positionsChannelSubscribers.Count == 0)
                {
                    await _okxPrivateBosSocket.SubscribeToPositionsChannel(subscribeType);
                }
            }
        }

        /// <summary>
        /// Like the other channels, except that the first subscriber opens three socket channels
        /// (orders on the private socket, and orders-algo and algo-advance on the business socket),
        /// and each new subscriber triggers a REST snapshot of all open orders.
        /// </summary>
        public async Task SubscribeToOrdersChannel(SWSubscribeType subscribeType, Func<List<OKX_Order>, Task> callBack)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                if (_ordersChannelSubscribers.TryAdd(callBack, false))
                {
                    //If we used the OrdersChannel, order updates specific to an order ids are lost.
                    //If all orders are requested, we get everything we need
                    if (_ordersChannelSubscribers.Count == 1)
                    {
                        await _okxPrivateBosSocket.SubscribeToOrdersChannel(subscribeType);
                        await _okxPrivateBusinessBosSocket.SubscribeToAlgoOrdersChannel(subscribeType);
                        await _okxPrivateBusinessBosSocket.SubscribeToAdvancedAlgoOrdersChannel(subscribeType);
                    }
                    // The snapshot is sent to every current subscriber, not just the new one, so
                    // existing subscribers also receive the full open-order list again.
                    var orders = await this.GetAllOpenOrders();
                    await NotifyChanges(_ordersChannelSubscribers.Keys.ToList(), orders);
                }
            }
            else
            {
                if (_ordersChannelSubscribers.TryRemove(callBack, out bool value) && _ordersChannelSubscribers.Count == 0)
                {
                    await _okxPrivateBosSocket.SubscribeToOrdersChannel(subscribeType);
                    await _okxPrivateBusinessBosSocket.SubscribeToAlgoOrdersChannel(subscribeType);
                    await _okxPrivateBusinessBosSocket.SubscribeToAdvancedAlgoOrdersChannel(subscribeType);
                }
            }
        }

        /// <summary>
        /// Called by both sockets with the channel name. Each payload is deserialized through the
        /// private socket's deserializer and passed to a snapshot of the matching subscriber keys,
        /// so callbacks added or removed during delivery do not affect this message.
        /// </summary>
        public async Task HandleSocketMessage(string channel, string message)
        {
            switch (channel)
            {
                case "account":
                    {
                        OKX_WebSocket_Response_Base_WithData<List<OKX_Account_Information>> response = _okxPrivateBosSocket.DeserializeObject<OKX_WebSocket_Response_Base_WithData<List<OKX_Account_Information>>>(message, "HandleSocketMessage");

                        await NotifyChanges(_accountChannelSubscribers.Keys.ToList(), response.Data);

                        break;
                    }
                case "positions":
                    {
                        OKX_WebSocket_Response_Base_WithData<List<OKX_Position>> response = _okxPrivateBosSocket.DeserializeObject<OKX_WebSocket_Response_Base_WithData<List<OKX_Position>>>(message, "HandleSocketMessage");

                        await NotifyChanges(_positionsChannelSubscribers.Keys.ToList(), response.Data);

                        break;
                    }
                // Regular, algo and advanced-algo order pushes all become OKX_Order lists and go
                // to the same order subscribers.
                case "orders":
                case "orders-algo":
                case "algo-advance":
                    {
                        OKX_WebSocket_Response_Base_WithData<List<OKX_Order>> response = _okxPrivateBosSocket.DeserializeObject<OKX_WebSocket_Response_Base_WithData<List<OKX_Order>>>(message, "HandleSocketMessage");

                        await NotifyChanges(_ordersChannelSubscribers.Keys.ToList(), response.Data);
                        break;
                    }
                // Unknown channels are logged once at debug level and otherwise ignored.
                default:
                    {
                        await Logger.LogDebugMessageOnce($"{ExchangeName} received message with channel: '{channel}' and message: {message}");
                        break;
                    }
            }
        }

        /// <summary>
        /// Shared by both sockets, so listeners cannot tell from the sender which socket finished.
        /// </summary>
        private void _okexBosSocket_SWBPODone(object sender, SWDataType e)
        {
            SWBPODone?.Invoke(this, e);
        }

        /// <summary>
        /// Sets the broker tag and passes on the caller's SyncHelper before serializing. An empty
        /// Data list gives an empty feedback object rather than null or an exception.
        /// </summary>
        public async Task<OKX_Order_Amendment_Feedback> PlaceOrder(OKX_PlaceOrder placeOrder)
        {
            //https://www.okx.com/docs-v5/en/#rest-api-trade-place-order
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/trade/order";
            qp.Method = HttpMethod.POST;
            qp.PerformAuthentication = true;
            qp.SyncHelper = placeOrder.SyncHelper;

            // The tag is written onto the caller's object, so the change is visible after the call
            // returns.
            placeOrder.Tag = "BROKER_TAG_PLACEHOLDER";

            //Websocket can be used for sending orders, faster
            qp.JsonToPost = placeOrder.SerializeIgnoreNull();
            // Order placement is throttled per endpoint and instrument, so orders on different
            // instruments do not share a rate-limit bucket.
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint + ":" + placeOrder.InstrumentId, Shared = false, Weight = 1 });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Order_Amendment_Feedback>>>(qp);
            var orderResponse = queryResponse.Result;

            if (orderResponse.Data.Count < 1)
                return new OKX_Order_Amendment_Feedback();

            return orderResponse.Data[0];
        }

        /// <summary>
        /// Tags every order in place and posts them as one JSON array. The rate-limit weight equals
        /// the number of orders, for example 4 orders count as 4 against the topic.
        /// </summary>
        public async Task<List<OKX_Order_Amendment_Feedback>> PlaceBatchOrder(List<OKX_PlaceOrder> placeOrders)
        {
            //https://www.okx.com/docs-v5/en/#rest-api-trade-place-multiple-orders
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/trade/batch-orders";
            qp.Method = HttpMethod.POST;
            qp.PerformAuthentication = true;

            foreach (var order in placeOrders)
            {
                order.Tag = "BROKER_TAG_PLACEHOLDER";
            }

            qp.JsonToPost = placeOrders.SerializeIgnoreNull();
            // The topic uses only the first order's instrument, so a mixed-instrument batch is
            // counted against that one instrument; an empty list uses "0".
            var instrumentId = placeOrders.FirstOrDefault()?.InstrumentId ?? "0";
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint + ":" + instrumentId, Shared = false, Weight = placeOrders.Count });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Order_Amendment_Feedback>>>(qp);
            var orderResponse = queryResponse.Result;

            if (orderResponse.Data.Count < 1)
                return new List<OKX_Order_Amendment_Feedback>();

            return orderResponse.Data;
        }

        /// <summary>
        /// Posts the amendment and returns the first feedback row, or an empty feedback object when
        /// none comes back.
        /// </summary>
        public async Task<OKX_Order_Amendment_Feedback> AmendOrder(OKX_Amend_Order amendOrder)
        {
            //https://www.okx.com/docs-v5/en/#rest-api-trade-amend-order
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/trade/amend-order";
            qp.Method = HttpMethod.POST;
            qp.PerformAuthentication = true;

            qp.JsonToPost = amendOrder.SerializeIgnoreNull();
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint + ":" + amendOrder.InstrumentId, Shared = false, Weight = 1 });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Order_Amendment_Feedback>>>(qp);
            var orderResponse = queryResponse.Result;

            if (orderResponse.Data.Count < 1)
                return new OKX_Order_Amendment_Feedback();

            return orderResponse.Data[0];
        }

        /// <summary>
        /// Sends a single cancel and discards the response body, so callers only see an outcome if
        /// the query throws.
        /// </summary>
        public async Task CancelOrder(OKX_Cancel_Order cancelOrder)
        {
            //https://www.okx.com/docs-v5/en/#rest-api-trade-cancel-order
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/trade/cancel-order";
            qp.Method = HttpMethod.POST;
            qp.PerformAuthentication = true;

            qp.JsonToPost = cancelOrder.SerializeIgnoreNull();
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint + ":" + cancelOrder.InstrumentId, Shared = false, Weight = 1 });

            await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Order_Amendment_Feedback>>>(qp);
        }

        /// <summary>
        /// Posts the cancels as one array, weighted by the number of orders and keyed on the first
        /// order's instrument, and returns the feedback rows unchanged.
        /// </summary>
        public async Task<List<OKX_Order_Amendment_Feedback>> CancelOrders(List<OKX_Cancel_Order> cancelOrders)
        {
            //https://www.okx.com/docs-v5/en/#rest-api-trade-cancel-multiple-orders
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/trade/cancel-batch-orders";
            qp.Method = HttpMethod.POST;
            qp.PerformAuthentication = true;

            qp.JsonToPost = cancelOrders.SerializeIgnoreNull();
            var instrumentId = cancelOrders.FirstOrDefault()?.InstrumentId ?? "0";
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint + ":" + instrumentId, Shared = false, Weight = cancelOrders.Count });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Order_Amendment_Feedback>>>(qp);
            var orderResponse = queryResponse.Result;

            return orderResponse.Data;
        }

        /// <summary>
        /// Unlike CancelOrders, the weight here is fixed at 1 whatever the batch size.
        /// </summary>
        public async Task<List<OKX_Order_Amendment_Feedback>> CancelAlgoOrders(List<OKX_Cancel_Order> algoOrders)
        {
            //https://www.okx.com/docs-v5/en/#rest-api-trade-cancel-algo-order
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/trade/cancel-algos";
            qp.Method = HttpMethod.POST;
            qp.PerformAuthentication = true;

            qp.JsonToPost = algoOrders.SerializeIgnoreNull();
            var instrumentId = algoOrders.FirstOrDefault()?.InstrumentId ?? "0";
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint + ":" + instrumentId, Shared = false, Weight = 1 });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Order_Amendment_Feedback>>>(qp);
            var orderResponse = queryResponse.Result;

            return orderResponse.Data;
        }

        /// <summary>
        /// Same shape as CancelAlgoOrders, aimed at the advanced-algo cancel endpoint.
        /// </summary>
        public async Task<List<OKX_Order_Amendment_Feedback>> CancelAdvancedAlgoOrders(List<OKX_Cancel_Order> advancedAlgoOrders)
        {
            //https://www.okx.com/docs-v5/en/#rest-api-trade-cancel-advance-algo-order
            QueryParameters qp = new();
            qp.EndPoint = "/api/v5/trade/cancel-advance-algos";
            qp.Method = HttpMethod.POST;
            qp.PerformAuthentication = true;

            qp.JsonToPost = advancedAlgoOrders.SerializeIgnoreNull();
            var instrumentId = advancedAlgoOrders.FirstOrDefault()?.InstrumentId ?? "0";
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint + ":" + instrumentId, Shared = false, Weight = 1 });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Order_Amendment_Feedback>>>(qp);
            var orderResponse = queryResponse.Result;

            return orderResponse.Data;
        }

        #endregion Private Bos Funcs

        #region General Trading Funcs

        /// <summary>
        /// Collects fills for each requested instrument kind into one list under the key "All".
        /// Only fills strictly between StartDate and EndDate are kept; both bounds are excluded.
        /// Progress is reported through Feedback as a step count, for example "(2/3)" on the second
        /// of three kinds.
        /// </summary>
        public override async Task<Dictionary<string, List<object>>> GetHistoricalTrades(HistoricalTradesParams historicalTradesParams)
        {
            Dictionary<string, List<object>> tradesByType = new();

            List<OKX_Transaction_History> transactions = new List<OKX_Transaction_History>();

            int count = 0;
            var total = historicalTradesParams.InstrumentKinds.Count;
            foreach (var kind in historicalTradesParams.InstrumentKinds)
            {
                count++;

                historicalTradesParams.Feedback("Getting " + kind.ToString() + " trades", $"({count}/{total})");


                var fullTransactions = await GetOKXTransactions(kind, historicalTradesParams);


                // An empty first page means there is nothing to page through for this kind.
                if (fullTransactions?.Count == 0)
                    continue;

                transactions.AddRange(fullTransactions.Where(t => t.TimeStamp > historicalTradesParams.StartDate && t.TimeStamp < historicalTradesParams.EndDate));
                //if not all transactions were loaded, we have miss an exact date
                //load all missing values
                if (fullTransactions.Min(t => t.TimeStamp) >= historicalTradesParams.StartDate)
                {
                    do
                    {
                        // The BillId of the oldest fill seen so far is passed as the "after"
                        // cursor for the next, older page.
                        var lastId = fullTransactions.OrderBy(t => t.TimeStamp).FirstOrDefault().BillId;
                        fullTransactions = await GetOKXTransactions(kind, historicalTradesParams, lastId);

                        if (fullTransactions?.Count > 0)
                        {
                            //break on higher times
                            transactions.AddRange(fullTransactions.Where(t => t.TimeStamp > historicalTradesParams.StartDate && t.TimeStamp < historicalTradesParams.EndDate));

                            // Once a page goes back past StartDate, older pages cannot add
                            // anything that passes the filter.
                            if (fullTransactions.Min(t => t.TimeStamp) < historicalTradesParams.StartDate)
                                break;
                        }

                    } while (fullTransactions?.Count > 0);
                }
            }

            var trades = new List<object>();
            transactions.ForEach(x => trades.Add(x));
            tradesByType.Add("All", trades);

            return tradesByType;
        }

        /// <summary>
        /// Fetches one page of up to 100 fills for a kind, optionally older than the given bill id.
        /// It checks the cancellation token first, so a cancelled history load stops before the
        /// next request.
        /// </summary>
        private async Task<List<OKX_Transaction_History>> GetOKXTransactions(ExchangeInstrumentKind kind, HistoricalTradesParams historicalTradesParams, string after = "")
        {
            if (historicalTradesParams.CancellationTokenSource.Token.IsCancellationRequested)
            {
                historicalTradesParams.CancellationTokenSource.Token.ThrowIfCancellationRequested();
            }

            string instType = "";

            // Kinds with no case here leave instType empty, so the request is sent without a
            // usable instrument type.
            switch (kind)
            {
                case ExchangeInstrumentKind.Swap:
                    instType = "SWAP";
                    break;
                case ExchangeInstrumentKind.Future:
                    instType = "FUTURES";
                    break;
                case ExchangeInstrumentKind.Margin:
                    instType = "MARGIN";
                    break;
                case ExchangeInstrumentKind.Option:
                    instType = "OPTION";
                    break;
                case ExchangeInstrumentKind.Spot:
                    instType = "SPOT";
                    break;
            }


            var query = new QueryParameters();
            query.PerformAuthentication = true;
            query.EndPoint = $"/api/v5/trade/fills-history";
            query.Method = HttpMethod.GET;
            query.Parameters.Add("instType", instType.ToUpper());
            query.Parameters.Add("limit", 100);

            // The empty default means "first page"; the after cursor is added only when paging.
            if (after != "")
            {
                query.Parameters.Add("after", after);
            }

            query.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = query.EndPoint, Shared = false, Weight = 1 });

            var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Transaction_History>>>(query);

            var balances = queryResponse.Result;

            return balances.Data;
        }
        
        /// <summary>
        /// Pages forward from startTime by moving "begin" to the newest timestamp of each page. It
        /// stops as soon as a page has fewer than 100 fills, since a short page is taken as the
        /// last one.
        /// </summary>
        public async Task<List<OKX_Historical_Fill>> GetAllOKXTransactions(DateTime startTime, string instType)
        {
            QueryParameters qp = new();
            qp.PerformAuthentication = true;
            qp.EndPoint = "/api/v5/trade/fills-history";
            qp.Method = HttpMethod.GET;
            qp.Parameters.Add("instType", instType);
            qp.Parameters.Add("limit", 100);
            // begin is sent as milliseconds since the Unix epoch in UTC.
            qp.Parameters.Add("begin", startTime.MillisecondsFromDateTimeUTC());
            qp.RateLimitTopicsAndWeight.Add(new RateLimitTopicAndWeight { Topic = qp.EndPoint, Shared = false, Weight = 1 });

            var fills = new List<OKX_Historical_Fill>();
            List<OKX_Historical_Fill> hf = new List<OKX_Historical_Fill>();
            do
            {
                var queryResponse = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Historical_Fill>>>(qp);
                hf = queryResponse.Result.Data;
                if (hf.Count > 0)
                {
                    fills.AddRange(hf);
                    var latestTimeStamp = hf.Select(f => f.TimeStamp).Max();
                    // AddOrOverride replaces the existing begin value, so the same query object
                    // can be reused for the next page.
                    qp.Parameters.AddOrOverride("begin", latestTimeStamp);
                }
            } while (hf?.Count == 100);

            return fills;
        }

        #endregion General Trading Funcs

        #region API Key Validation

        /// <summary>
        /// Treats any successful account-config call that returns at least one row as a valid key.
        /// The account id is copied into both the result and the requestor's key. Any exception,
        /// including an account id that cannot convert to Int64, marks the key invalid and keeps
        /// the exception message.
        /// </summary>
        internal override async Task<SWApiKeyValidationResultInfo> ValidateApiKey(ValidationParameters validationParameter)
        {
            SWApiKeyValidationResultInfo apiKeyInfo = new SWApiKeyValidationResultInfo();

            //See error codes here: https://www.okx.com/docs-v5/en/?python#error-code-parameter-sof-account-related-errors

            try
            {
                //Outdated API key 50111
                //Invalid Sign 50113
                // IP based security not setup 50011 works, does not appear to be IP related
                var accountConfigs = await GetAccountConfigurations();

                if (accountConfigs?.Count > 0)
                {
                    apiKeyInfo.Valid = true;

                    var config = accountConfigs.FirstOrDefault();
                    if (config != null)
                    {
                        apiKeyInfo.UserID = Convert.ToInt64(config.AccountId);

                        // Storing the id on the shared key makes it available to later requests
                        // that use this requestor.
                        Requestor.Key.UserID = apiKeyInfo.UserID;
                    }
                }
            }
            catch (Exception ex)
            {
                apiKeyInfo.Valid = false;
                apiKeyInfo.Error = ex.Message;
            }

            return apiKeyInfo;
        }

        #endregion API Key Validation

        /// <summary>
        /// Disposes both timers and nulls the fields, so a callback that is still running sees null
        /// in its finally block and does not rearm. It then clears two subscriber sets, disposes
        /// both sockets and lets the base class release the rest.
        /// </summary>
        public override void Dispose()
        {
            _accountConfigsTimer?.Dispose();
            _accountConfigsTimer = null;

            _leverageTimer?.Dispose();
            _leverageTimer = null;

            _accountChannelSubscribers?.Clear();
            _positionsChannelSubscribers?.Clear();


            _okxPrivateBosSocket?.Dispose();
            _okxPrivateBusinessBosSocket?.Dispose();

            base.Dispose();
        }


        #endregion Initialization
    }
}
