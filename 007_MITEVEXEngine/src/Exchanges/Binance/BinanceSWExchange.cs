/*
 * Connects a Binance account to the engine's SW exchange layer. The constructor registers a
 * margin-adjustment buffer. Init_Internal runs the shared setup and the futures credit-mode check,
 * then starts four one-shot timers. GetSupportedInternalTransfers describes which wallet-to-wallet
 * transfer directions are offered and which coins can move in each. It chooses the
 * portfolio-margin or credit-mode variant first, and otherwise derives coin lists from the cached
 * _balances. The per-kind authentication flags gate which direction pairs are added.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Binance
{
    public partial class BinanceSWExchange : SWExchangeBase
    {

        /// <summary>
        /// Per-instrument-kind flags that start false. In GetSupportedInternalTransfers, a true
        /// coin-margined or USDT-margined flag removes the transfer pairs that depend on that kind.
        /// </summary>
        protected bool _spotAuthenticationFailed = false;
        protected bool _crossMarginAuthenticationFailed = false;
        protected bool _isolatedMarginAuthenticationFailed = false;
        protected bool _usdtMarginedFuturesAuthenticationFailed = false;
        protected bool _coinMarginedFuturesAuthenticationFailed = false;
        protected bool _optionsAuthenticationFailed = false;

        /// <summary>
        /// The timers are kept in fields so each one stays referenced after Init_Internal returns;
        /// otherwise it could be garbage-collected before it fires.
        /// </summary>
        protected Timer? _timerBPORecon;
        protected Timer? _timerMarginModeLeverage;
        protected Timer? _timerHedgeMode;
        protected Timer? _timerStakingBalances;

        protected List<string> _authenticationErrors = new List<string>() { "-1002", "-2000", "-2009", "-2014", "-2015", "-3003" };


        /// <summary>
        /// The item type is empty, so entries only act as triggers for
        /// ProcessPositionMarginAdjustments and carry no data of their own.
        /// </summary>
        protected SWBuffer<EmptyBufferType> _bufferMarginAdjustments;

        #region Extensions

        /// <summary>
        /// A hard cast, so it throws InvalidCastException if PrivateExchange is not a
        /// BinancePrivateExchange. BinanceMarketDataProvider below is reached through it as well.
        /// </summary>
        protected BinancePrivateExchange BinancePrivateExchange => (BinancePrivateExchange)PrivateExchange;
        protected BinanceMarketDataProvider BinanceMarketDataProvider => BinancePrivateExchange.BinanceMarketDataProvider;

        #endregion


        protected bool USDTMarginedInHedgeMode { get; set; }
        protected bool CoinMarginedInHedgeMode { get; set; }


        public BinanceSWExchange(PrivateExchangeBase privateExchangeBase, ExchangeServicePackage exchangeServicePackage, SubWay subWay, ClassificationHelper classificationHelper, SWFunnel sWFunnel)

            : base(privateExchangeBase, exchangeServicePackage, subWay, classificationHelper, sWFunnel)

        {

            // The buffer name ends with a substring of the API key's unique id, so buffers created
            // for different keys get distinct names.
            _bufferMarginAdjustments = _exchangeServicePackage.BufferManager.CreateLastItemBuffer<EmptyBufferType>(ProcessPositionMarginAdjustments, 1000, "SWExchange|Binance|MarginAdjustment|" + Key.GetAPIKeyUniqueIdSubString(), null);

        }



        protected override async Task Init_Internal()

        {

            // The shared initialisation is awaited first, and the credit-mode check is awaited
            // next, before any timer is scheduled.
            await Init_Internal_Common();

            await CheckIfBinanceFuturesCreditMode();
            SetupSlowChangingTimer();

            // Each timer is created with period Timeout.Infinite, so it fires once after its due
            // time. They are staggered: hedge mode after 4000 ms, margin mode and leverage after
            // 6000 ms, and reconciliation and staking balances after one minute.
            _timerBPORecon = new Timer(_timerBPORecon_Tick, null, MasterUtilities.MillisecondsInMinute, Timeout.Infinite);
            _timerMarginModeLeverage = new Timer(_timerMarginModeLeverage_Tick, null, 6000, Timeout.Infinite);
            _timerHedgeMode = new Timer(_timerHedgeMode_Tick, null, 4000, Timeout.Infinite);
            _timerStakingBalances = new Timer(_timerStakingBalances_Tick, null, MasterUtilities.MillisecondsInMinute, Timeout.Infinite);
            // Copies the main-account status from the private exchange into the SW exchange info.
            _swExchangeInfo.IsMainAccount = BinancePrivateExchange.IsMainAccount;
        }


        /// <summary>
        /// Returns a new list of six kinds on every call, so callers can modify it without
        /// affecting later results.
        /// </summary>
        public override List<ExchangeInstrumentKind> SupportedExchangeInstrumentKinds()
        {
            return new List<ExchangeInstrumentKind>() { ExchangeInstrumentKind.Spot, ExchangeInstrumentKind.CrossMargin, ExchangeInstrumentKind.IsolatedMargin, ExchangeInstrumentKind.USDTMarginedFuture, ExchangeInstrumentKind.CoinMarginedFuture, ExchangeInstrumentKind.Option };
        }

        public override bool SupportsInternalTransfers()
        {
            return true;
        }

        /// <summary>
        /// Portfolio margin is tested before credit mode, so an account with both properties true
        /// gets the portfolio-margin transfers. Only when neither holds are the pairs below built
        /// from balances.
        /// </summary>
        public override async Task<ConcurrentCollections.ConcurrentHashSet<SupportedInternalTransfer>> GetSupportedInternalTransfers()
        {
            if (BinancePrivateExchange.IsPortfolioMargin)
                return await LoadPMInternalTransfers();
            if (BinancePrivateExchange.IsBinanceFuturesCreditTradingMode)
                return await LoadBinanceFutureCreditsModeInternalTransfers();

            var supportedInternalTransfers = new ConcurrentCollections.ConcurrentHashSet<MITEVEX.Models.EngineModels.SupportedInternalTransfer>();

            // Any exception is logged and the set built so far is returned. A failure halfway, for
            // example in the asset-index call, yields only the pairs added before it, not an
            // error.
            try
            {
                // Fetched once; every pair below copies its PermitsUniversalTransfer into
                // HasApiKeyPermissions.
                var keyInfo = await BinancePrivateExchange.GetApiKeyRestrictions();

                // Base currencies of the coin-margined SW instruments. Inbound transfers to
                // coin-margined futures are limited to these coins.
                var spotToCoinMarginedAssets = Bob.GetSWInstruments().Where(i => i.ExchangeInstrumentKind == MITEVEX.WebService.Models.ExchangeInstrumentKind.CoinMarginedFuture).Select(c => c.BaseCurrency).ToList();

                #region Spot <---> CoinMargined

                if (_coinMarginedFuturesAuthenticationFailed == false)
                {
                    // Only spot balances whose coin is in the coin-margined list and whose
                    // available amount is strictly positive qualify. A zero balance leaves the
                    // coin out, and an empty result still adds the pair with an empty coin list.
                    var spotCoinMarginTransferableCoins = _balances.Values.Where(b => spotToCoinMarginedAssets.Contains(b.BaseCurrency) && b.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot && b.BaseCurrency_Available > decimal.Zero).Select(b => b.BaseCurrency).ToList();
                    supportedInternalTransfers.Add(new SupportedInternalTransfer() { FromExchangeInstrumentKind = ExchangeInstrumentKind.Spot, ToExchangeInstrumentKind = ExchangeInstrumentKind.CoinMarginedFuture, TransferableCoins = spotCoinMarginTransferableCoins, HasApiKeyPermissions = keyInfo.PermitsUniversalTransfer });

                    // The outbound direction is not filtered by the instrument list. Any
                    // coin-margined balance with positive available amount counts.
                    var coinMarginSpotTransferableCoins = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.CoinMarginedFuture && b.BaseCurrency_Available > decimal.Zero).Select(b => b.BaseCurrency).ToList();
                    supportedInternalTransfers.Add(new SupportedInternalTransfer() { FromExchangeInstrumentKind = ExchangeInstrumentKind.CoinMarginedFuture, ToExchangeInstrumentKind = ExchangeInstrumentKind.Spot, TransferableCoins = coinMarginSpotTransferableCoins, HasApiKeyPermissions = keyInfo.PermitsUniversalTransfer }); // only can transfer available balance
                }

                #endregion Spot <---> CoinMargined

                #region Spot <---> UsdtMargined

                if (_usdtMarginedFuturesAuthenticationFailed == false)
                {
                    var usdtMarginFuturesAssetIndexes = await BinancePrivateExchange.GetUSDTMarginedFuturesAssetIndex();
                    // Drops the last three characters of each symbol, e.g. "BTCUSD" becomes "BTC".
                    // A symbol shorter than three characters makes Substring throw, which falls
                    // into the catch block below.
                    var spotToUsdtMarginedAssets = usdtMarginFuturesAssetIndexes.Select(a => a.Symbol.Substring(0, a.Symbol.Length - 3)).ToList(); // asset index symbols are in the form of btcusd, so here we remove usd, to get btc

                    var spotUsdtMarginTransferableCoins = _balances.Values.Where(b => spotToUsdtMarginedAssets.Contains(b.BaseCurrency) && b.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot && b.BaseCurrency_Available > decimal.Zero).Select(b => b.BaseCurrency).ToList();
                    supportedInternalTransfers.Add(new SupportedInternalTransfer() { FromExchangeInstrumentKind = ExchangeInstrumentKind.Spot, ToExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture, TransferableCoins = spotUsdtMarginTransferableCoins, HasApiKeyPermissions = keyInfo.PermitsUniversalTransfer });

                    // Leaving USDT-margined futures requires both the available and the wallet
                    // balance to be positive, stricter than the other outbound filters.
                    var usdtMarginSpotTransferableCoins = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture && b.BaseCurrency_Available > decimal.Zero && b.BaseCurrency_WalletBalance > decimal.Zero).Select(b => b.BaseCurrency).ToList();
                    supportedInternalTransfers.Add(new SupportedInternalTransfer() { FromExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture, ToExchangeInstrumentKind = ExchangeInstrumentKind.Spot, TransferableCoins = usdtMarginSpotTransferableCoins, HasApiKeyPermissions = keyInfo.PermitsUniversalTransfer });
                }

                #endregion Spot <---> UsdtMargined

                #region Funding <---> CoinMargined

                // Same gate and same coin list as the spot pair, but the source balances are the
                // Funding kind instead of Spot.
                if (_coinMarginedFuturesAuthenticationFailed == false)
                {
                    var fundingCoinMarginTransferableCoins = _balances.Values.Where(b => spotToCoinMarginedAssets.Contains(b.BaseCurrency) && b.ExchangeInstrumentKind == ExchangeInstrumentKind.Funding && b.BaseCurrency_Available > decimal.Zero).Select(b => b.BaseCurrency).ToList();
                    supportedInternalTransfers.Add(new SupportedInternalTransfer() { FromExchangeInstrumentKind = ExchangeInstrumentKind.Funding, ToExchangeInstrumentKind = ExchangeInstrumentKind.CoinMarginedFuture, TransferableCoins = fundingCoinMarginTransferableCoins, HasApiKeyPermissions = keyInfo.PermitsUniversalTransfer });

                    var coinMarginFundingTransferableCoins = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.CoinMarginedFuture && b.BaseCurrency_Available > decimal.Zero).Select(b => b.BaseCurrency).ToList();
                    supportedInternalTransfers.Add(new SupportedInternalTransfer() { FromExchangeInstrumentKind = ExchangeInstrumentKind.CoinMarginedFuture, ToExchangeInstrumentKind = ExchangeInstrumentKind.Funding, TransferableCoins = coinMarginFundingTransferableCoins, HasApiKeyPermissions = keyInfo.PermitsUniversalTransfer });
                }

                #endregion Funding <---> CoinMargined

                #region Funding <---> UsdtMargined

                if (_usdtMarginedFuturesAuthenticationFailed == false)
                {
                    // The asset index is requested again here, not reused from the spot block,
                    // because that variable's scope ended with the earlier if block.
                    var usdtMarginFuturesAssetIndexes = await BinancePrivateExchange.GetUSDTMarginedFuturesAssetIndex();
                    var spotToUsdtMarginedAssets = usdtMarginFuturesAssetIndexes.Select(a => a.Symbol.Substring(0, a.Symbol.Length - 3)).ToList();

                    var fundingUsdtMarginTransferableCoins = _balances.Values.Where(b => spotToUsdtMarginedAssets.Contains(b.BaseCurrency) && b.ExchangeInstrumentKind == ExchangeInstrumentKind.Funding && b.BaseCurrency_Available > decimal.Zero).Select(b => b.BaseCurrency).ToList();
                    supportedInternalTransfers.Add(new SupportedInternalTransfer() { FromExchangeInstrumentKind = ExchangeInstrumentKind.Funding, ToExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture, TransferableCoins = fundingUsdtMarginTransferableCoins, HasApiKeyPermissions = keyInfo.PermitsUniversalTransfer });

                    // Same double positive-balance filter as the spot direction.
                    var usdtMarginFundingTransferableCoins = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture && b.BaseCurrency_Available > decimal.Zero && b.BaseCurrency_WalletBalance > decimal.Zero).Select(b => b.BaseCurrency).ToList();
                    supportedInternalTransfers.Add(new SupportedInternalTransfer() { FromExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture, ToExchangeInstrumentKind = ExchangeInstrumentKind.Funding, TransferableCoins = usdtMarginFundingTransferableCoins, HasApiKeyPermissions = keyInfo.PermitsUniversalTransfer });
                }

                #endregion Funding <---> UsdtMargined

                #region Funding <---> Spot

                // This Funding and Spot pair is gated on the USDT-margined flag, so it disappears
                // whenever that flag is true.
                if (_usdtMarginedFuturesAuthenticationFailed == false)
                {
                    // Any Funding balance with a positive available amount qualifies; no
                    // instrument list restricts it.
                    var fundingSpotTransferableCoins = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.Funding && b.BaseCurrency_Available > decimal.Zero).Select(b => b.BaseCurrency).ToList();
                    supportedInternalTransfers.Add(new SupportedInternalTransfer() { FromExchangeInstrumentKind = ExchangeInstrumentKind.Funding, ToExchangeInstrumentKind = ExchangeInstrumentKind.Spot, TransferableCoins = fundingSpotTransferableCoins, HasApiKeyPermissions = keyInfo.PermitsUniversalTransfer });

                    // Any Spot balance with a positive available amount qualifies.
                    var spotFundingTransferableCoins = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot && b.BaseCurrency_Available > decimal.Zero).Select(b => b.BaseCurrency).ToList();
                    supportedInternalTransfers.Add(new SupportedInternalTransfer() { FromExchangeInstrumentKind = ExchangeInstrumentKind.Spot, ToExchangeInstrumentKind = ExchangeInstrumentKind.Funding, TransferableCoins = spotFundingTransferableCoins, HasApiKeyPermissions = keyInfo.PermitsUniversalTransfer });
                }

                #endregion Funding <---> Spot

                // The set holds two entries for each enabled direction pair. With both futures
                // flags false that is ten entries, assuming ConcurrentHashSet keeps each newly
                // constructed object as a distinct entry.
                return supportedInternalTransfers;
            }
            catch (Exception e)
            {
                await Logger.Error(e, "GetSupportedInternalTransfers");

                // Returns whatever was collected before the exception, possibly an empty set.
                return supportedInternalTransfers;
            }
        }
    }
}
