/*
 * Sits between the loaded exchange connections and the rest of the engine. It wires itself to each
 * exchange and bot that SubWay reports as constructed, queues incoming balance, position, order
 * and fill deltas into per-kind buffers, and fans each buffered item out to that kind's subscriber
 * callbacks. Every balance or position delta also queues a data-less marker that triggers a full
 * rebuild of exposure rows from the exchanges' current balances and positions; the rebuild keeps
 * rows in _exposures across passes and pushes added, updated and deleted rows plus per-account
 * notional risk metrics to subscribers. Feedback messages follow the same enqueue-then-dispatch
 * path through their own buffers. PopulateServices must run after construction for classifications
 * and risk metrics to be produced.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.GeneralFeedback;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Logging;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges
{
    /// <summary>
    /// State is shared between buffer handlers and public getters: the totals, _exposures and
    /// _lastCalculatedNotionalRiskMetrics are written by the calculation pass and read by the
    /// getters with no lock taken in this class.
    /// </summary>
    public class SWFunnel : ISWFunnel
    {
        /// <summary>
        /// Source of loaded exchanges for every snapshot, calculation and cancellation, and the
        /// object the constructor registers with for construction events.
        /// </summary>
        private SubWay _subWay;
        /// <summary>
        /// Set only through PopulateServices, so it is null right after construction; the exposure
        /// pass checks it for null, but CreateNotionalRiskMetric uses it directly.
        /// </summary>
        private IClassificationHelper _classificationHelper;
        private ILogger _logger;
        private readonly IEngineSettingsService _engineSettingsService;
        private readonly ITheCurrencyConverter _theCurrencyConverter;
        /// <summary>
        /// Only balances of these instrument kinds add their positive user-currency NAV to the
        /// margin balance in the Binance branch of CreateNotionalRiskMetric.
        /// </summary>
        private readonly HashSet<ExchangeInstrumentKind> _perpsExchangeInstrumentKinds = new HashSet<ExchangeInstrumentKind>()
        {
            ExchangeInstrumentKind.Swap,
            ExchangeInstrumentKind.InversePerpetual,
            ExchangeInstrumentKind.USDTPerpetual,
            ExchangeInstrumentKind.USDCPerpetual,
        };

        #region Subscribers

        /// <summary>
        /// Each notification kind has a callback set and a buffer: incoming deltas go into the
        /// buffer, and the buffer's handler walks the set. ConcurrentHashSet allows callbacks to be
        /// added or removed while another thread is enumerating the set.
        /// </summary>
        private ConcurrentHashSet<Func<SWBalanceNotification, Task>>
            _balancesSubscribers = new ConcurrentHashSet<Func<SWBalanceNotification, Task>>();
        private readonly SWBuffer<SWBalanceNotification> _balancesNotificationBuffer;

        private ConcurrentHashSet<Func<SWPositionNotification, Task>>
            _positionsSubscribers = new ConcurrentHashSet<Func<SWPositionNotification, Task>>();
        private readonly SWBuffer<SWPositionNotification> _positionsNotificationBuffer;

        private ConcurrentHashSet<Func<SWOrderNotification, Task>>
            _ordersSubscribers = new ConcurrentHashSet<Func<SWOrderNotification, Task>>();
        private readonly SWBuffer<SWOrderNotification> _ordersNotificationBuffer;

        private ConcurrentHashSet<Func<SWFillNotification, Task>>
            _fillsSubscribers = new ConcurrentHashSet<Func<SWFillNotification, Task>>();
        private readonly SWBuffer<SWFillNotification> _fillsNotificationBuffer;


        /// <summary>
        /// Exchange-info and bot-info updates have no buffer; IncomingSWExchangeInfo and
        /// IncomingBobInfo call these callbacks directly on the caller's path.
        /// </summary>
        private ConcurrentHashSet<Func<SWExchangeInfoDTO, Task>>
            _swExchangeInfoSubscribers = new ConcurrentHashSet<Func<SWExchangeInfoDTO, Task>>();

        private ConcurrentHashSet<Func<BobInfoDTO, Task>>
            _bobInfoSubscribers = new ConcurrentHashSet<Func<BobInfoDTO, Task>>();

        private readonly IBufferManager _bufferManager;

        private ConcurrentHashSet<Func<SWExposureNotification, Task>>
            _exposureSubscribers = new ConcurrentHashSet<Func<SWExposureNotification, Task>>();

        private ConcurrentHashSet<Func<List<NotionalRiskMetric>, Task>>
            _notionalRiskMetricSubscribers = new ConcurrentHashSet<Func<List<NotionalRiskMetric>, Task>>();

        /// <summary>
        /// Carries only a data-less marker: each enqueue asks for one recalculation of exposures
        /// and risk metrics rather than delivering any data.
        /// </summary>
        private readonly SWBuffer<EmptyBufferType> _calculationAndNotificationBuffer;

        /// <summary>
        /// Exposure rows keyed by a hash of identifying strings. Rows persist between passes and
        /// are updated in place, so any field a pass does not assign keeps the value an earlier
        /// pass gave it.
        /// </summary>
        private SWConcDictionary<int, SWExposure> _exposures = new SWConcDictionary<int, SWExposure>();

        /// <summary>
        /// Totals from the last completed pass, assigned together at the end of the pass and read
        /// by the Get...InUserCurrency methods; they stay 0 until the first pass finishes.
        /// </summary>
        private decimal _totalWalletBalanceInUserCurrency = 0m;
        private decimal _navInUserCurrency = 0m;
        private decimal _upnlInUserCurrency = 0m;

        /// <summary>
        /// Holds the list most recently built by CalculateNotionalRiskMetrics;
        /// GetNotionalRiskMetrics returns this same object.
        /// </summary>
        private List<NotionalRiskMetric> _lastCalculatedNotionalRiskMetrics = new List<NotionalRiskMetric>();

        /// <summary>
        /// Feedback events each pass through their own buffer, so OnAppFeedback and its siblings
        /// only hand the item over, and delivery to subscribers runs from the buffer's registered
        /// handler.
        /// </summary>
        private readonly SWSingleActionBuffer<SWAppFeedback> _appFeedbackBuffer;
        private readonly SWSingleActionBuffer<SWTradeFeedback> _tradeFeedbackBuffer;
        private readonly SWSingleActionBuffer<SWTransferFeedback> _transferFeedbackBuffer;
        private readonly SWSingleActionBuffer<SWMarginAndLeverageFeedback> _marginAndLeverageFeedbackBuffer;
        private readonly SWSingleActionBuffer<SWPositionModeFeedback> _positionModeFeedbackBuffer;
        private ConcurrentHashSet<Func<SWAppFeedback, Task>> _appFeedbackSubscribers = new ConcurrentHashSet<Func<SWAppFeedback, Task>>();
        private ConcurrentHashSet<Func<SWTradeFeedback, Task>> _tradeFeedbackSubscribers = new ConcurrentHashSet<Func<SWTradeFeedback, Task>>();
        private ConcurrentHashSet<Func<SWTransferFeedback, Task>> _transferFeedbackSubscribers = new ConcurrentHashSet<Func<SWTransferFeedback, Task>>();
        private ConcurrentHashSet<Func<SWMarginAndLeverageFeedback, Task>> _marginAndLeverageFeedbackSubscribers = new ConcurrentHashSet<Func<SWMarginAndLeverageFeedback, Task>>();
        private ConcurrentHashSet<Func<SWPositionModeFeedback, Task>> _positionModeFeedbackSubscribers = new ConcurrentHashSet<Func<SWPositionModeFeedback, Task>>();

        #endregion

        #region Starter Methods

        public SWFunnel(SubWay subWay, ILogger logger, IEngineSettingsService enginSettingsService, ITheCurrencyConverter theCurrencyConverter,
            IBufferManager bufferManager)

        {
            _bufferManager = bufferManager;
            // The recalculation buffer is built with CreateLastItemBuffer and an argument of 500,
            // while every other buffer here uses CreateAllItemsBuffer; each buffer's handler is a
            // private method of this class that receives the dequeued item.
            _calculationAndNotificationBuffer = _bufferManager.CreateLastItemBuffer<EmptyBufferType>(CalculateExposuresAndNotionalRiskMetricBehindBuffer, 500, "SWFunnel|CalculateExposuresNotionalRiskMetricAndNotify");
            // Each feedback buffer hands its items to the matching Dispatch method.
            _appFeedbackBuffer = _bufferManager.CreateAllItemsBuffer<SWAppFeedback>(DispatchAppFeedback, "SWFunnel|AppFeedback");
            _tradeFeedbackBuffer = _bufferManager.CreateAllItemsBuffer<SWTradeFeedback>(DispatchTradeFeedback, "SWFunnel|TradeFeedback");
            _transferFeedbackBuffer = _bufferManager.CreateAllItemsBuffer<SWTransferFeedback>(DispatchTransferFeedback, "SWFunnel|TransferFeedback");
            _marginAndLeverageFeedbackBuffer = _bufferManager.CreateAllItemsBuffer<SWMarginAndLeverageFeedback>(DispatchMarginAndLeverageFeedback, "SWFunnel|MarginAndLeverageFeedback");
            _positionModeFeedbackBuffer = _bufferManager.CreateAllItemsBuffer<SWPositionModeFeedback>(DispatchPositionModeFeedback, "SWFunnel|PositionModeFeedback");

            // Each notification buffer hands its items to the matching Notify...BehindBuffer
            // method, which passes them to that kind's callbacks.
            _balancesNotificationBuffer = _bufferManager.CreateAllItemsBuffer<SWBalanceNotification>(NotifyBalancesBehindBuffer, "SWFunnel|Balances");
            _positionsNotificationBuffer = _bufferManager.CreateAllItemsBuffer<SWPositionNotification>(NotifyPositionsBehindBuffer, "SWFunnel|Positions");
            _ordersNotificationBuffer = _bufferManager.CreateAllItemsBuffer<SWOrderNotification>(NotifyOrdersBehindBuffer, "SWFunnel|Orders");
            _fillsNotificationBuffer = _bufferManager.CreateAllItemsBuffer<SWFillNotification>(NotifyFillsBehindBuffer, "SWFunnel|Fills");

            _subWay = subWay;
            _logger = logger;
            _engineSettingsService = enginSettingsService;
            _theCurrencyConverter = theCurrencyConverter;
            // From here on, every bot or exchange that SubWay reports as constructed gets wired to
            // this funnel; the buffers are assigned above first, so those callbacks find them
            // already in place.
            _subWay.SubscribeToBobConstructed(BobConstructed);
            _subWay.SubscribeToSWExchangeConstructed(SWExchangeConstructed);
        }

        public void PopulateServices(IClassificationHelper classificationHelper)
        {
            // Throws ArgumentNullException on null, so a successful call always leaves a non-null
            // helper; calling again replaces it.
            _classificationHelper = classificationHelper ?? throw new ArgumentNullException("classificationHelper");
        }

        private async Task BobConstructed(IBob bob)
        {
            // Bot info goes straight to IncomingBobInfo, which has no buffer.
            await bob.SubscribeToBobInfo(SWSubscribeType.Subscribe, IncomingBobInfo);
        }

        private async Task SWExchangeConstructed(ISWExchange swExchange)
        {
            // The four delta subscriptions are started together and awaited as a group below; each
            // hands its deltas to an Incoming method that buffers them.
            var bSubBalances = swExchange.SubscribeToBalanceDeltas(SWSubscribeType.Subscribe, IncomingBalances);
            var bSubPositions = swExchange.SubscribeToPositionsDeltas(SWSubscribeType.Subscribe, IncomingPositions);
            var bSubOrders = swExchange.SubscribeToOrderDeltas(SWSubscribeType.Subscribe, IncomingOrders);
            var bSubFills = swExchange.SubscribeToFillDeltas(SWSubscribeType.Subscribe, IncomingFills);
            // The result of the exchange-info subscription is not kept, so it is not part of the
            // group awaited below.
            swExchange.SubscribeToSWExchangeInfo(SWSubscribeType.Subscribe, IncomingSWExchangeInfo);
            // Completes only after all four delta subscriptions have completed.
            await Task.WhenAll(bSubBalances, bSubPositions, bSubOrders, bSubFills).WithAggregatedExceptions();
        }
        #endregion



        #region Balances

        /// <summary>
        /// Any value other than Subscribe removes the callback. Add returns false if an equal
        /// delegate is already present and TryRemove returns false if none is; delegates are equal
        /// when they refer to the same method on the same target, so a lambda must be kept in order
        /// to unsubscribe it later.
        /// </summary>
        public bool SubscribeToBalances(SWSubscribeType subscribe, Func<SWBalanceNotification, Task> callback)
        {
            if (subscribe != SWSubscribeType.Subscribe)
            {
                return _balancesSubscribers.TryRemove(callback);
            }
            else
            {
                return _balancesSubscribers.Add(callback);
            }
        }

        #endregion

        #region Positions

        /// <summary>
        /// Same add/remove rule as SubscribeToBalances, for callbacks fed by
        /// _positionsNotificationBuffer.
        /// </summary>
        public bool SubscribeToPositions(SWSubscribeType subscribe, Func<SWPositionNotification, Task> callback)
        {
            if (subscribe != SWSubscribeType.Subscribe)
            {
                return _positionsSubscribers.TryRemove(callback);
            }
            else
            {
                return _positionsSubscribers.Add(callback);
            }
        }

        #endregion

        #region Orders

        /// <summary>
        /// Same add/remove rule, for callbacks fed by _ordersNotificationBuffer.
        /// </summary>
        public bool SubscribeToOrders(SWSubscribeType subscribe, Func<SWOrderNotification, Task> callback)
        {
            if (subscribe != SWSubscribeType.Subscribe)
            {
                return _ordersSubscribers.TryRemove(callback);
            }
            else
            {
                return _ordersSubscribers.Add(callback);
            }
        }

        #endregion

        #region Fills
        /// <summary>
        /// Same add/remove rule, for callbacks fed by _fillsNotificationBuffer.
        /// </summary>
        public bool SubscribeToFills(SWSubscribeType subscribe, Func<SWFillNotification, Task> callback)
        {
            if (subscribe != SWSubscribeType.Subscribe)
            {
                return _fillsSubscribers.TryRemove(callback);
            }
            else
            {
                return _fillsSubscribers.Add(callback);
            }
        }

        #endregion

        #region ExchangeInfos

        /// <summary>
        /// Same add/remove rule; these callbacks are called directly by IncomingSWExchangeInfo with
        /// no buffer in between.
        /// </summary>
        public bool SubscribeToWExchangeInfo(SWSubscribeType subscribe, Func<SWExchangeInfoDTO, Task> callback)
        {
            if (subscribe != SWSubscribeType.Subscribe)
            {
                return _swExchangeInfoSubscribers.TryRemove(callback);
            }
            else
            {
                return _swExchangeInfoSubscribers.Add(callback);
            }
        }

        #endregion

        #region BobInfos

        /// <summary>
        /// Same add/remove rule; these callbacks are called directly by IncomingBobInfo.
        /// </summary>
        public bool SubscribeToBobInfo(SWSubscribeType subscribe, Func<BobInfoDTO, Task> callback)
        {
            if (subscribe != SWSubscribeType.Subscribe)
            {
                return _bobInfoSubscribers.TryRemove(callback);
            }
            else
            {
                return _bobInfoSubscribers.Add(callback);
            }
        }
        #endregion

        #region Incoming

        /// <summary>
        /// A balance delta is queued for balance subscribers and then also requests a
        /// recalculation; the recalculation reads the exchanges' current balances, not this delta.
        /// </summary>
        private async Task IncomingBalances(SWBalanceNotification balances)
        {
            await _balancesNotificationBuffer.Enqueue(balances);
            await NotifyBufferToCalculateExposuresAndNotionalRiskMetrics();
        }

        /// <summary>
        /// Same two steps as IncomingBalances: queue the position delta, then request a
        /// recalculation from current state.
        /// </summary>
        private async Task IncomingPositions(SWPositionNotification positions)
        {
            await _positionsNotificationBuffer.Enqueue(positions);
            await NotifyBufferToCalculateExposuresAndNotionalRiskMetrics();
        }

        /// <summary>
        /// Orders and fills are only forwarded; they take no part in exposures, so no recalculation
        /// is requested.
        /// </summary>
        private async Task IncomingOrders(SWOrderNotification orders)
        {
            await _ordersNotificationBuffer.Enqueue(orders);
        }

        private async Task IncomingFills(SWFillNotification fills)
        {
            await _fillsNotificationBuffer.Enqueue(fills);
        }

        /// <summary>
        /// Subscribers are awaited one at a time, so a slow callback delays the next, and an
        /// exception from one ends the loop and propagates to whoever raised the update.
        /// </summary>
        private async Task IncomingSWExchangeInfo(SWExchangeInfoDTO dto)
        {
            foreach (var function in _swExchangeInfoSubscribers)
            {
                await function(dto);
            }
        }

        /// <summary>
        /// Same direct, sequential dispatch as IncomingSWExchangeInfo.
        /// </summary>
        private async Task IncomingBobInfo(BobInfoDTO dto)
        {
            foreach (var function in _bobInfoSubscribers)
            {
                await function(dto);
            }
        }

        /// <summary>
        /// Handler of _balancesNotificationBuffer: awaits each balance subscriber in turn with the
        /// dequeued item; a throwing callback ends the loop for that item.
        /// </summary>
        private async Task NotifyBalancesBehindBuffer(SWBalanceNotification data)
        {
            foreach (var function in _balancesSubscribers)
            {
                await function(data);
            }
        }

        /// <summary>
        /// Handler of _positionsNotificationBuffer, with the same sequential loop.
        /// </summary>
        private async Task NotifyPositionsBehindBuffer(SWPositionNotification data)
        {
            foreach (var function in _positionsSubscribers)
            {
                await function(data);
            }
        }

        /// <summary>
        /// Handler of _ordersNotificationBuffer, with the same sequential loop.
        /// </summary>
        private async Task NotifyOrdersBehindBuffer(SWOrderNotification data)
        {
            foreach (var function in _ordersSubscribers)
            {
                await function(data);
            }
        }

        /// <summary>
        /// Handler of _fillsNotificationBuffer, with the same sequential loop.
        /// </summary>
        private async Task NotifyFillsBehindBuffer(SWFillNotification data)
        {
            foreach (var function in _fillsSubscribers)
            {
                await function(data);
            }
        }

        #endregion

        #region Get Raw Data Table Methods
        /// <summary>
        /// Builds a snapshot rather than a delta: one notification per loaded exchange, with
        /// AddedOrUpdated holding that exchange's full balance list and Deleted left unset. With no
        /// loaded exchanges the list is empty.
        /// </summary>
        public List<SWBalanceNotification> GetBalances()
        {
            List<SWBalanceNotification> returnList = new List<SWBalanceNotification>();
            foreach (var swe in _subWay.GetLoadedSWExchanges())
            {
                returnList.Add(new SWBalanceNotification()
                {
                    ApiKeyUniqueId = swe.SWExchangeInfo.KeyDTO.UniqueId,
                    AddedOrUpdated = swe.GetBalances()
                });
            }

            return returnList;
        }

        /// <summary>
        /// Same per-exchange snapshot shape as GetBalances, for positions.
        /// </summary>
        public List<SWPositionNotification> GetPositions()
        {
            List<SWPositionNotification> returnList = new List<SWPositionNotification>();
            foreach (var swe in _subWay.GetLoadedSWExchanges())
            {
                returnList.Add(new SWPositionNotification()
                {
                    ApiKeyUniqueId = swe.SWExchangeInfo.KeyDTO.UniqueId,
                    AddedOrUpdated = swe.GetPositions()
                });
            }

            return returnList;
        }

        /// <summary>
        /// Same per-exchange snapshot shape, for orders.
        /// </summary>
        public List<SWOrderNotification> GetOrders()
        {
            List<SWOrderNotification> returnList = new List<SWOrderNotification>();
            foreach (var swe in _subWay.GetLoadedSWExchanges())
            {
                returnList.Add(new SWOrderNotification()
                {
                    ApiKeyUniqueId = swe.SWExchangeInfo.KeyDTO.UniqueId,
                    AddedOrUpdated = swe.GetOrders()
                });
            }

            return returnList;
        }

        public int GetRemovedCompletedOrdersCount()
        {
            // Sums RemovedCompletedOrdersCount over loaded exchanges; gives 0 when none are
            // loaded.
            return _subWay.GetLoadedSWExchanges().Sum(swe => swe.SWExchangeInfo.RemovedCompletedOrdersCount);
        }

        /// <summary>
        /// Same per-exchange snapshot shape, for fills.
        /// </summary>
        public List<SWFillNotification> GetFills()
        {
            List<SWFillNotification> returnList = new List<SWFillNotification>();
            foreach (var swe in _subWay.GetLoadedSWExchanges())
            {
                returnList.Add(new SWFillNotification()
                {
                    ApiKeyUniqueId = swe.SWExchangeInfo.KeyDTO.UniqueId,
                    AddedOrUpdated = swe.GetFills()
                });
            }

            return returnList;
        }

        #endregion


        #region Exposures


        /// <summary>
        /// Same add/remove rule as the other subscriptions; callbacks receive the notification
        /// built at the end of each calculation pass.
        /// </summary>
        public bool SubscribeToExposures(SWSubscribeType subscribe, Func<SWExposureNotification, Task> callback)
        {
            if (subscribe != SWSubscribeType.Subscribe)
            {
                return _exposureSubscribers.TryRemove(callback);
            }
            else
            {
                return _exposureSubscribers.Add(callback);
            }
        }

        /// <summary>
        /// Same add/remove rule; callbacks receive the metric list from each calculation pass,
        /// including an empty list when metric calculation failed.
        /// </summary>
        public bool SubscribeToNotionalRiskMetric(SWSubscribeType subscribe, Func<List<NotionalRiskMetric>, Task> callback)
        {
            if (subscribe != SWSubscribeType.Subscribe)
            {
                return _notionalRiskMetricSubscribers.TryRemove(callback);
            }
            else
            {
                return _notionalRiskMetricSubscribers.Add(callback);
            }
        }

        /// <summary>
        /// Awaits each exposure subscriber in turn with the same notification object.
        /// </summary>
        private async Task NotifyExposures(SWExposureNotification data)
        {
            foreach (var function in _exposureSubscribers)
            {
                await function(data);
            }
        }

        /// <summary>
        /// Awaits each metrics subscriber in turn with the same list object.
        /// </summary>
        private async Task NotifyNotionalRiskMetrics(List<NotionalRiskMetric> data)
        {
            foreach (var function in _notionalRiskMetricSubscribers)
            {
                await function(data);
            }
        }

        /// <summary>
        /// Enqueues the data-less marker; the handler below ignores its argument and always
        /// rebuilds from the exchanges' current state.
        /// </summary>
        private Task NotifyBufferToCalculateExposuresAndNotionalRiskMetrics()
        {
            return _calculationAndNotificationBuffer.Enqueue(EmptyBufferType.Empty);
        }

        /// <summary>
        /// One pass rebuilds every exposure row from all loaded exchanges. Each balance gives one
        /// row. Each open position gives a base-currency row, plus a quote-currency row unless it
        /// is an option, plus a settlement-currency row when settlement matches neither. Every key
        /// produced is recorded, and rows in _exposures that were not produced are removed and
        /// reported as deleted. Shares of total exposure are then set, position exposures converted
        /// to the user currency, and exposures and metrics pushed to subscribers.
        /// </summary>
        private async Task CalculateExposuresAndNotionalRiskMetricBehindBuffer(EmptyBufferType sometimesIFeelIgnoredToo)
        {
            // Keys produced in this pass; used to detect colliding keys and, at the end, to find
            // rows no longer backed by any balance or position.
            var exposuresInUpdate = new HashSet<int>();
            // Totals are accumulated in locals and copied to the fields after the loops, so the
            // fields keep the previous pass's totals until this pass has summed everything.
            decimal tempWalletBalanceInUserCurrency = 0m;
            decimal tempNAVInUserCurrency = 0m;
            decimal tempPnlInUserCurrency = 0m;
            var exchanges = _subWay.GetLoadedSWExchangesInternal();
            foreach (var swe in exchanges)
            {
                string apiKeyUniqueId = swe.SWExchangeInfo.KeyDTO.UniqueId;
                foreach (var b in swe.GetBalancesInternal())
                {
                    //hashCodes do not guarantee uniqueness, so we want to check for duplicates.
                    //we add salt until we get a unique hash, and log that this has occured. We shouldn't be getting duplicates.
                    int uniqueId = $"{apiKeyUniqueId}|{b.ExchangeInstrumentKind}|{b.ExchangeBalanceKey}|{b.CoinGeckoId}|{b.CoinGeckoName}|{b.CoinGeckoSymbol}|{b.Location}|{b.Protocol}|{b.Network}|{b.BaseCurrency}|{b.TokenId}".GetHashCode();
                    // On a collision the loop adds the hash of "|0", then "|1", up to "|5", to the
                    // key, stopping at the first value not yet used; the int addition wraps on
                    // overflow in the default unchecked context. If all six tries collide, the
                    // last value is used anyway and the two balances share one row, the later one
                    // overwriting it.
                    if (exposuresInUpdate.Contains(uniqueId))
                    {
                        await _logger.LogWarningMessageOnce("Encountered a duplicate balance key when calculating exposures. This is not expected and exposure calculations could be affected.");
                        for (int i = 0; i <= 5; i++)
                        {
                            uniqueId += $"|{i}".GetHashCode();
                            if (!exposuresInUpdate.Contains(uniqueId))
                                break;
                        }
                    }
                    exposuresInUpdate.Add(uniqueId);
                    // An existing row is looked up and updated in place, keeping its identity
                    // across passes; a missing one is created and inserted.
                    SWExposure? block = null;
                    var success = _exposures.TryGetValue(uniqueId, out block);
                    if (!success)
                    {
                        // The row is inserted before its fields are set; the dictionary holds the
                        // same object, so the assignments below land in the stored row.
                        block = new SWExposure();
                        _exposures.TryAdd(uniqueId, block);
                        block.UniqueId = uniqueId;
                    }
                    // The CoinGecko symbol is preferred; a null or empty symbol falls back to the
                    // base currency.
                    var coin = !string.IsNullOrEmpty(b.CoinGeckoSymbol) ? b.CoinGeckoSymbol : b.BaseCurrency;
                    block.ExchangeName = b.ExchangeName;   
                    block.ExchangeSite = b.ExchangeSite;   
                    block.AccountName = b.AccountName;
                    block.ApiKeyUniqueId = b.ApiKeyUniqueId;
                    block.ExchangeInstrumentKind = b.ExchangeInstrumentKind;
                    block.DataType = SWDataType.Balances;
                    block.Coin = coin;
                    block.UserCurrency = b.UserCurrency;
                    block.Underlying = b.SWDisplayBaseCurrency;
                    // Balance rows carry no unrealised PnL, so NAV exposure equals the wallet
                    // balance, in the coin and in the user currency. Example: a wallet of 2 BTC
                    // valued at 60000 in the user currency gives Effective_Exposure 2 and
                    // Effective_Exposure_UC 60000.
                    block.EE_FromWalletBalance = b.BaseCurrency_WalletBalance;
                    block.EE_FromUPnL = 0m;
                    block.EE_FromNAV = block.EE_FromWalletBalance + block.EE_FromUPnL;
                    block.Effective_Exposure = block.EE_FromNAV;
                    // A missing user-currency value counts as 0 on the row, and separately is left
                    // out of the wallet total below.
                    block.EE_FromWalletBalance_UC = b.UserCurrency_WalletBalance ?? 0m;
                    block.EE_FromUPnL_UC = 0m;
                    block.EE_FromNAV_UC = block.EE_FromWalletBalance_UC + block.EE_FromUPnL_UC;
                    block.EE_FromPositions_UC = 0m;
                    block.Effective_Exposure_UC = block.EE_FromNAV_UC;
                    block.Classification = b.Classification;
                    // Only balances with a user-currency value add to the totals; NAV comes from
                    // UserCurrency_NAV, not from the row's own figures.
                    if (b.UserCurrency_WalletBalance != null)
                    {
                        tempWalletBalanceInUserCurrency += b.UserCurrency_WalletBalance.Value;
                    }
                    if (b.UserCurrency_NAV != null)
                    {
                        tempNAVInUserCurrency += b.UserCurrency_NAV.Value;
                    }
                }

                // Zero-quantity positions are skipped, so a closed position produces no rows and
                // its earlier rows are removed at the end of the pass.
                var positionList = swe.GetPositionsInternal().Where(x => x.QuantityExchange != 0m).ToList();
                foreach (var p in positionList)
                {
                    //hashCodes do not guarantee uniqueness, so we want to check for duplicates.
                    int uniqueId = $"{apiKeyUniqueId}|{p.InstrumentKind}|{p.SymbolExchange}|{p.Id}|{p.BaseCurrency}".GetHashCode();
                    // Unlike balances there is no salting step here: a colliding key is only
                    // logged, and the second position writes into the same row as the first.
                    if (exposuresInUpdate.Contains(uniqueId))
                    {
                        await _logger.LogWarningMessageOnce("Encountered a duplicate position when calculating exposures. This is not expected and exposure calculations will be affected.");
                    }
                    exposuresInUpdate.Add(uniqueId);
                    SWExposure? positionExp = null;
                    var success = _exposures.TryGetValue(uniqueId, out positionExp);
                    if (!success)
                    {
                        positionExp = new SWExposure();
                        _exposures.TryAdd(uniqueId, positionExp);
                        positionExp.UniqueId = uniqueId;
                    }
                    positionExp.ExchangeName = p.ExchangeName;   
                    positionExp.ExchangeSite = p.ExchangeSite;   
                    positionExp.AccountName = p.AccountName;
                    positionExp.ApiKeyUniqueId = p.ApiKeyUniqueId;
                    positionExp.ExchangeInstrumentKind = p.ExchangeInstrumentKind;
                    positionExp.PositionSide = p.PositionSide;
                    positionExp.DataType = SWDataType.Positions;
                    positionExp.SymbolSW = p.SymbolSW;
                    positionExp.SymbolExchange = p.SymbolExchange;
                    positionExp.Coin = p.BaseCurrency;
                    positionExp.Underlying = p.SWDisplayBaseCurrency;
                    positionExp.UserCurrency = p.UserCurrency;
                    // When no base-currency exposure is reported, EE_FromPositions keeps whatever
                    // value the reused row already held.
                    if (p.ExposureBaseCurrency != null)
                    {
                        positionExp.EE_FromPositions = p.ExposureBaseCurrency.Value;
                    }
                    positionExp.Effective_Exposure = positionExp.EE_FromPositions;
                    positionExp.EE_FromWalletBalance_UC = 0m;
                    // UPnL is attached to whichever leg is in the settlement currency. Example: a
                    // linear perpetual with base BTC, quote USDT and settlement USDT puts UPnL on
                    // the USDT row, while a contract settled in BTC puts it on the BTC row. When
                    // not assigned, EE_FromUPnL_UC keeps its earlier value.
                    if (p.SettlementCurrency == p.BaseCurrency)
                    {
                        positionExp.EE_FromUPnL_UC = p.UnrealisedPnLUserCurrency;
                    }
                    positionExp.EE_FromNAV_UC = 0m;
                    // Classification is filled only once PopulateServices has supplied the helper.
                    if(_classificationHelper != null)
                    {
                        positionExp.Classification = _classificationHelper.GetCoinClassification(p.BaseCurrency);
                    }

                    //Margin
                    if (p.InstrumentKind == InstrumentKind.Option)
                    {
                        // Options get only the base-currency row; a non-zero quote exposure is
                        // logged once and otherwise ignored, and their UPnL does not reach the PnL
                        // total, which is added only in the else branch.
                        if(p.ExposureQuoteCurrency != null)
                        {
                            if (p.ExposureQuoteCurrency.Value != 0m)
                            {
                                await _logger.LogWarningMessageOnce("Options should not have quote currency exposure. Please ask a developer to look at this.");
                            }
                        }
                    }
                    else
                    {
                        //CEXes assume margin is quoted in USD(T/C).
                        //DeFi has different margin currencies, which are not USD(T/C).
                        uniqueId = $"{apiKeyUniqueId}|{p.InstrumentKind}|{p.SymbolExchange}|{p.Id}|{p.QuoteCurrency}".GetHashCode();
                        // The quote row's key matches the base row's pattern with QuoteCurrency in
                        // place of BaseCurrency, so the two collide only when both currencies are
                        // equal.
                        if (exposuresInUpdate.Contains(uniqueId))
                        {
                            await _logger.LogWarningMessageOnce("Encountered a duplicate position when calculating exposures. This is not expected and exposure calculations will be affected.");
                        }
                        exposuresInUpdate.Add(uniqueId);
                        SWExposure? positionExp2 = null;
                        success = _exposures.TryGetValue(uniqueId, out positionExp2);
                        if (!success)
                        {
                            positionExp2 = new SWExposure();
                            _exposures.TryAdd(uniqueId, positionExp2);
                            positionExp2.UniqueId = uniqueId;
                        }
                        positionExp2.ExchangeName = p.ExchangeName;   
                        positionExp2.ExchangeSite = p.ExchangeSite;   
                        positionExp2.AccountName = p.AccountName;
                        positionExp2.ApiKeyUniqueId = p.ApiKeyUniqueId;
                        positionExp2.ExchangeInstrumentKind = p.ExchangeInstrumentKind;
                        positionExp2.PositionSide = p.PositionSide;
                        positionExp2.DataType = SWDataType.Positions;
                        positionExp2.SymbolSW = p.SymbolSW;
                        positionExp2.SymbolExchange = p.SymbolExchange;
                        // Both Coin and Underlying are the quote currency here, whereas the base
                        // row takes Underlying from SWDisplayBaseCurrency.
                        positionExp2.Coin = p.QuoteCurrency;
                        positionExp2.Underlying = p.QuoteCurrency;
                        positionExp2.UserCurrency = p.UserCurrency;
                        if (p.ExposureQuoteCurrency != null)
                        {
                            positionExp2.EE_FromPositions = p.ExposureQuoteCurrency.Value;
                        }
                        positionExp2.Effective_Exposure = positionExp2.EE_FromPositions;
                        positionExp2.EE_FromWalletBalance_UC = 0m;
                        if (p.SettlementCurrency == p.QuoteCurrency)
                        {
                            positionExp2.EE_FromUPnL_UC = p.UnrealisedPnLUserCurrency;
                        }
                        positionExp2.EE_FromNAV_UC = 0m;
                        if (_classificationHelper != null)
                        {
                            positionExp2.Classification = _classificationHelper.GetCoinClassification(p.QuoteCurrency);
                        }

                        //PnL
                        if (p.SettlementCurrency != p.BaseCurrency && p.SettlementCurrency != p.QuoteCurrency)
                        {
                            // This third row appears only when settlement differs from both base
                            // and quote, for example a contract quoted in USD but settled in USDC.
                            // It carries no position exposure, only the unrealised PnL in
                            // settlement and user currency.
                            uniqueId = $"{apiKeyUniqueId}|{p.InstrumentKind}|{p.SymbolExchange}|{p.Id}|{p.SettlementCurrency}".GetHashCode();
                            if (exposuresInUpdate.Contains(uniqueId))
                            {
                                await _logger.LogWarningMessageOnce("Encountered a duplicate position when calculating exposures. This is not expected and exposure calculations will be affected.");
                            }
                            exposuresInUpdate.Add(uniqueId);
                            SWExposure? positionExp3 = null;
                            success = _exposures.TryGetValue(uniqueId, out positionExp3);
                            if (!success)
                            {
                                positionExp3 = new SWExposure();
                                _exposures.TryAdd(uniqueId, positionExp3);
                                positionExp3.UniqueId = uniqueId;
                            }
                            positionExp3.ExchangeName = p.ExchangeName;   
                            positionExp3.ExchangeSite = p.ExchangeSite;   
                            positionExp3.AccountName = p.AccountName;
                            positionExp3.ApiKeyUniqueId = p.ApiKeyUniqueId;
                            positionExp3.ExchangeInstrumentKind = p.ExchangeInstrumentKind;
                            // The settlement entry always uses PositionSide.Net.
                            positionExp3.PositionSide = PositionSide.Net;
                            positionExp3.DataType = SWDataType.Positions;
                            positionExp3.SymbolSW = p.SymbolSW;
                            positionExp3.SymbolExchange = p.SymbolExchange;
                            positionExp3.Coin = p.SettlementCurrency;
                            positionExp3.UserCurrency = p.UserCurrency;
                            positionExp3.EE_FromPositions = 0m;
                            positionExp3.Effective_Exposure = positionExp3.EE_FromPositions;
                            positionExp3.EE_FromWalletBalance_UC = 0m;
                            // Among position rows, only this one sets EE_FromUPnL, which lets it
                            // pass the non-zero filter used for AddedOrUpdated.
                            if (p.UnrealisedPnLSettlementCurrency != null)
                            {
                                positionExp3.EE_FromUPnL = p.UnrealisedPnLSettlementCurrency.Value;
                            }
                            positionExp3.EE_FromUPnL_UC = p.UnrealisedPnLUserCurrency;
                            positionExp3.EE_FromNAV_UC = 0m;
                            if (_classificationHelper != null)
                            {
                                positionExp3.Classification = _classificationHelper.GetCoinClassification(p.SettlementCurrency);
                            }
                        }

                        // Added once per non-option position, whichever row holds the PnL; a null
                        // value adds nothing.
                        if (p.UnrealisedPnLUserCurrency != null)
                        {
                            tempPnlInUserCurrency += p.UnrealisedPnLUserCurrency.Value;
                        }
                    }
                }
            }

            // Published only after every exchange has been walked.
            _totalWalletBalanceInUserCurrency = tempWalletBalanceInUserCurrency;
            _navInUserCurrency = tempNAVInUserCurrency;
            _upnlInUserCurrency = tempPnlInUserCurrency;

            // AddedOrUpdated is first filled with dirty rows whose wallet balance or UPnL is
            // non-zero; dirty balance rows where both are zero go to the deleted list but stay in
            // _exposures. Each Select clears IsDirty as a side effect and ToList runs it at once,
            // so a row taken by one query is not taken by the next query or by the conversion loop
            // below.
            var exposuresToNotify = new SWExposureNotification();

            //New logic to avoid sending an exposure with balance = 0.
            exposuresToNotify.AddedOrUpdated = _exposures.Values
                .Where(b => b.IsDirty && (b.EE_FromWalletBalance != decimal.Zero || b.EE_FromUPnL != decimal.Zero))
                .Select(x => { x.IsDirty = false; return x.GetDTO(); })
                .ToList();

            // Balance entries that changed to zero are reported as deleted.
            var zeroedBalanceDtos = _exposures.Values
                .Where(b => b.IsDirty && b.DataType == SWDataType.Balances && b.EE_FromWalletBalance == decimal.Zero && b.EE_FromUPnL == decimal.Zero)
                .Select(x => { x.IsDirty = false; return x.GetDTO(); })
                .ToList();

            // Sum over nullable decimals skips nulls and returns 0 rather than null. Each row's
            // share is its user-currency exposure over that total, rounded to four places with
            // banker's rounding; for example 600 and 400 give 0.6 and 0.4, and a total of 0 gives
            // null. Shares use Effective_Exposure_UC as it stands before the loop below refreshes
            // position rows, so position rows count with their value from the previous conversion.
            decimal? totalEE_UC = _exposures.ValuesList.Sum(x => x.Effective_Exposure_UC);
            foreach (var exp in _exposures.ValuesList)
            {
                if(exp.Effective_Exposure_UC != null)
                {
                    decimal eeValue = exp.Effective_Exposure_UC ?? 0m;
                    if(totalEE_UC != null)
                    {
                        decimal totalEE_UC_Value = totalEE_UC ?? 0m;
                        if (totalEE_UC_Value != 0m)
                        {
                            exp.Perc_EE = Math.Round(eeValue / totalEE_UC_Value, 4);
                        }
                        else
                        {
                            exp.Perc_EE = null;
                        }
                    }
                    else
                    {
                        exp.Perc_EE = null;
                    }
                    
                }
                else
                {
                    exp.Perc_EE = null;
                }
            }

            // Rows still dirty with non-zero position exposure are converted one awaited call at a
            // time; the result becomes both EE_FromPositions_UC and Effective_Exposure_UC, and the
            // DTO is taken afterwards so it carries the new value.
            foreach (var pe in _exposures.Values.Where(p => p.IsDirty && p.EE_FromPositions != 0m))
            {
                var conversion = await _theCurrencyConverter.ConvertCurrency(pe.Coin, pe.UserCurrency, pe.EE_FromPositions, pe.ExchangeName, pe.ExchangeSite, 0);
                pe.EE_FromPositions_UC = conversion.ReturnedValue;
                pe.Effective_Exposure_UC = pe.EE_FromPositions_UC;
                exposuresToNotify.AddedOrUpdated.Add(pe.GetDTO());
                pe.IsDirty = false;
            }

            // Rows whose key was not produced in this pass, such as those of a closed position or
            // of an exchange no longer loaded, are removed; Except is evaluated lazily when the
            // loop below enumerates it.
            var ex = _exposures.Keys
                .Except(exposuresInUpdate);

            //sendToUI
            List<SWExposureDTO> deletedDtos = new List<SWExposureDTO>(zeroedBalanceDtos);
            // Only rows actually removed here are reported, after the zeroed balance rows.
            foreach (int uniqueId in ex)
            {
                SWExposure exp;
                if (_exposures.TryRemove(uniqueId, out exp))
                {
                    deletedDtos.Add(exp.GetDTO());
                }
            }
            exposuresToNotify.Deleted = deletedDtos;

            // Metrics are computed from the rows left after removal.
            var nrms = CalculateNotionalRiskMetrics(_exposures.ValuesList);

            // Exposures are pushed before metrics; if an exposure subscriber throws, the metrics
            // push for this pass does not happen.
            await NotifyExposures(exposuresToNotify);
            await NotifyNotionalRiskMetrics(nrms);
        }

        /// <summary>
        /// Builds an all-accounts metric over every row, with an empty key and ExchangeName.All,
        /// then one metric per API key. Any exception, for instance from a helper not yet set by
        /// PopulateServices once rows exist, is logged and an empty list is returned.
        /// </summary>
        private List<NotionalRiskMetric> CalculateNotionalRiskMetrics(List<SWExposure> exposures)
        {
            try
            {
                List<NotionalRiskMetric> metrics = new List<NotionalRiskMetric>();
                var allAccountsGroupMetric = CreateNotionalRiskMetric(exposures, "", ExchangeName.All, "All Accounts");
                metrics.Add(allAccountsGroupMetric);

                var exposureGrouping = exposures.GroupBy(x => x.ApiKeyUniqueId).ToDictionary(g => g.Key, g => g.ToList());
                // The field and the returned list are the same object, so the per-account metrics
                // added below also appear through GetNotionalRiskMetrics.
                _lastCalculatedNotionalRiskMetrics = metrics;

                foreach (var kvp in exposureGrouping)
                {
                    var exposuresList = kvp.Value;
                    if (exposuresList == null || exposuresList.Count == 0) continue;
                    // The exchange and account names of a group come from its first row.
                    var nrm = CreateNotionalRiskMetric(kvp.Value, kvp.Key, exposuresList.FirstOrDefault().ExchangeName, exposuresList.FirstOrDefault().AccountName);
                    metrics.Add(nrm);
                }

                return metrics;
            }
            catch (Exception e)
            {
                _logger?.Error(e, "CalculateNotionalRiskMetrics");
                return new List<NotionalRiskMetric>();
            }
        }

        /// <summary>
        /// Sums user-currency figures by coin classification: BTC, ETH and Alts rows give
        /// derivative notional from position exposure and spot balance from wallet balance, Stable
        /// and Fiat rows give their own wallet balances, and UPnL sums over all rows.
        /// CustomLeverageNumber is (derivative notional + spot) / (UPnL + stable + spot). Example:
        /// 5000 notional, 3000 spot, 2000 stable and 0 UPnL give 8000 / 5000 = 1.6; a zero
        /// denominator leaves it unset.
        /// </summary>
        private NotionalRiskMetric CreateNotionalRiskMetric(List<SWExposure> exposures, string apiKeyUniqueId, ExchangeName exchangeName, string accountName)
        {
            NotionalRiskMetric metric = new NotionalRiskMetric()
            {
                ApiKeyUniqueId = apiKeyUniqueId,
                AccountName = accountName,
            ExchangeName = exchangeName,
                UserCurrency = _engineSettingsService.GetUserBaseCurrency()
            };
            HashSet<CoinClassification> derivativeNotionalHashset = new HashSet<CoinClassification>()
            {
                CoinClassification.BTC,
                CoinClassification.ETH,
                CoinClassification.Alts
            };

            // Each row's Coin is classified once here and reused by every sum below; this step
            // requires _classificationHelper to be set.
            var exposureClassifications = exposures
                .Select(x => (x, _classificationHelper.GetCoinClassification(x.Coin)))
                .ToList();

            metric.DerivativeNotional = exposureClassifications
                .Where(x => derivativeNotionalHashset.Contains(x.Item2))
                .Sum(x => x.Item1.EE_FromPositions_UC) ?? 0m;

            metric.SpotWalletBalance = exposureClassifications
                .Where(x => derivativeNotionalHashset.Contains(x.Item2))
                .Sum(x => x.Item1.EE_FromWalletBalance_UC) ?? 0m;

            metric.StableCoinWalletBalance = exposureClassifications
                .Where(x => x.Item2 == CoinClassification.Stable)
                .Sum(x => x.Item1.EE_FromWalletBalance_UC) ?? 0m;

            metric.FiatWalletBalance = exposureClassifications
                .Where(x => x.Item2 == CoinClassification.Fiat)
                .Sum(x => x.Item1.EE_FromWalletBalance_UC) ?? 0m;

            metric.UPnL = exposureClassifications
                .Sum(x => x.Item1.EE_FromUPnL_UC) ?? 0m;

            // Cross-margin figures are computed only for Binance accounts that SubWay still has
            // loaded; the all-accounts metric passes an empty key and ExchangeName.All, so it
            // never enters this branch.
            if (exchangeName == ExchangeName.Binance)
            {
                if (_subWay.TryGetSWExchange(apiKeyUniqueId, out ISWExchange swExchange))
                {
                    // These read the exchange's public GetPositions and GetBalances, not the
                    // internal lists used by the exposure pass.
                    var positions = swExchange.GetPositions();
                    var balances = swExchange.GetBalances();
                    decimal crossMarginCollateral = 0m;
                    decimal crossMarginNotional = 0m;
                    decimal totalMaintenanceMargin = 0m;

                    // For cross-margin positions, crossMarginCollateral sums
                    // MarginMaintenanceUserCurrency and totalMaintenanceMargin sums the absolute
                    // CurrentValueUserCurrency; for isolated positions, crossMarginNotional sums
                    // MarginTotalUserCurrency. Missing values count as 0, and other margin modes
                    // are skipped.
                    foreach (var p in positions)
                    {
                        if (p.MarginMode == MarginMode.Cross)
                        {
                            crossMarginCollateral += p.MarginMaintenanceUserCurrency ?? 0m;
                            totalMaintenanceMargin += Math.Abs(p.CurrentValueUserCurrency ?? 0m);
                        }
                        else if (p.MarginMode == MarginMode.Isolated)
                        {
                            crossMarginNotional += p.MarginTotalUserCurrency ?? 0m;
                        }
                    }
                    metric.CrossMaintenanceMargin = crossMarginCollateral;

                    decimal marginBalance = 0m;
                    // Margin balance is the sum of positive user-currency NAV over balances whose
                    // kind is in _perpsExchangeInstrumentKinds; a null NAV fails the > 0 test and
                    // is skipped.
                    foreach (var b in balances)
                    {
                        if (_perpsExchangeInstrumentKinds.Contains(b.ExchangeInstrumentKind))
                        {
                            if (b.UserCurrency_NAV > 0m && b.UserCurrency_NAV != null)
                            {
                                marginBalance += b.UserCurrency_NAV ?? 0m;
                            }
                        }
                    }
                    // Isolated margin is taken out of the margin balance before dividing. Example:
                    // margin balance 10000 and isolated margin 2000 give 8000; then 400 of
                    // maintenance gives a ratio of 0.05, and 16000 of cross position value gives
                    // leverage 2. A zero denominator leaves both unset.
                    var denominator = marginBalance - crossMarginNotional;
                    if (denominator != 0m)
                    {
                        metric.CrossMarginRatio = crossMarginCollateral / denominator;
                        metric.CrossAccountLeverage = totalMaintenanceMargin / denominator;
                    }
                }
            }

            decimal denom = (metric.UPnL + metric.StableCoinWalletBalance + metric.SpotWalletBalance);
            if (denom != 0m)
            {
                metric.CustomLeverageNumber = (metric.DerivativeNotional + metric.SpotWalletBalance) / denom;
            }

            return metric;
        }

        #endregion

        /// <summary>
        /// Returns fresh DTOs for every current row, including zero-balance rows that were reported
        /// as deleted but kept.
        /// </summary>
        public List<SWExposureDTO> GetExposures()
        {
            return _exposures.ValuesList.Select(x => x.GetDTO()).ToList();
        }

        /// <summary>
        /// Returns the stored list itself, empty before the first successful pass; each later pass
        /// assigns a new list to the field.
        /// </summary>
        public List<NotionalRiskMetric> GetNotionalRiskMetrics()
        {
            return _lastCalculatedNotionalRiskMetrics;
        }

        #region Feedback Subscribers
        // Specific callback for AppFeedback
        public bool SubscribeToAppFeedback(SWSubscribeType subscribe, Func<SWAppFeedback, Task> callback)
        {
            // Same add/remove rule as the notification subscriptions; these callbacks are invoked
            // by DispatchAppFeedback.
            if (subscribe != SWSubscribeType.Subscribe)
            {
                return _appFeedbackSubscribers.TryRemove(callback);
            }
            else
            {
                return _appFeedbackSubscribers.Add(callback);
            }
        }

        // Specific callback for TradeFeedback
        public bool SubscribeToTradeFeedback(SWSubscribeType subscribe, Func<SWTradeFeedback, Task> callback)
        {
            // Same rule; callbacks are invoked by DispatchTradeFeedback.
            if (subscribe != SWSubscribeType.Subscribe)
            {
                return _tradeFeedbackSubscribers.TryRemove(callback);
            }
            else
            {
                return _tradeFeedbackSubscribers.Add(callback);
            }
        }

        // Specific callback for TransferFeedback
        public bool SubscribeToTransferFeedback(SWSubscribeType subscribe, Func<SWTransferFeedback, Task> callback)
        {
            // Same rule; callbacks are invoked by DispatchTransferFeedback.
            if (subscribe != SWSubscribeType.Subscribe)
            {
                return _transferFeedbackSubscribers.TryRemove(callback);
            }
            else
            {
                return _transferFeedbackSubscribers.Add(callback);
            }
        }

        // Specific callback for MarginAndLeverageFeedback
        public bool SubscribeToMarginAndLeverageFeedback(SWSubscribeType subscribe, Func<SWMarginAndLeverageFeedback, Task> callback)
        {
            // Same rule; callbacks are invoked by DispatchMarginAndLeverageFeedback.
            if (subscribe != SWSubscribeType.Subscribe)
            {
                return _marginAndLeverageFeedbackSubscribers.TryRemove(callback);
            }
            else
            {
                return _marginAndLeverageFeedbackSubscribers.Add(callback);
            }
        }

        // Specific callback for PositionModeFeedback
        public bool SubscribeToPositionModeFeedback(SWSubscribeType subscribe, Func<SWPositionModeFeedback, Task> callback)
        {
            // Same rule; callbacks are invoked by DispatchPositionModeFeedback.
            if (subscribe != SWSubscribeType.Subscribe)
            {
                return _positionModeFeedbackSubscribers.TryRemove(callback);
            }
            else
            {
                return _positionModeFeedbackSubscribers.Add(callback);
            }
        }
        #endregion

        #region Event Triggers (Contribute Feedback)
        // Event trigger for AppFeedback with specific callback
        public Task OnAppFeedback(SWAppFeedback appFeedbackEventArgs)
        {
           // Returns the enqueue task without awaiting it; subscribers are reached through
           // DispatchAppFeedback, the handler registered for this buffer.
           return _appFeedbackBuffer.Enqueue(appFeedbackEventArgs);
        }

        // Event trigger for TradeFeedback with specific callback
        public Task OnTradeFeedback(SWTradeFeedback tradeFeedbackEventArgs)
        {
            // Same hand-off into the trade feedback buffer.
            return _tradeFeedbackBuffer.Enqueue(tradeFeedbackEventArgs);
        }

        // Event trigger for TransferFeedback with specific callback
        public Task OnTransferFeedback(SWTransferFeedback transferFeedbackEventArgs)
        {
            // Same hand-off into the transfer feedback buffer.
            return _transferFeedbackBuffer.Enqueue(transferFeedbackEventArgs);
        }

        // Event trigger for MarginAndLeverageFeedback with specific callback
        public Task OnMarginAndLeverageFeedback(SWMarginAndLeverageFeedback marginAndLeverageFeedbackEventArgs)
        {
            // Same hand-off into the margin and leverage feedback buffer.
            return _marginAndLeverageFeedbackBuffer.Enqueue(marginAndLeverageFeedbackEventArgs);
        }

        // Event trigger for PositionModeFeedback with specific callback
        public Task OnPositionModeFeedback(SWPositionModeFeedback positionModeFeedbackEventArgs)
        {
            // Same hand-off into the position mode feedback buffer.
            return _positionModeFeedbackBuffer.Enqueue(positionModeFeedbackEventArgs);
        }
        #endregion

        #region Put Feedback in Buffer
        private async Task DispatchAppFeedback(SWAppFeedback appFeedbackEventArgs)
        {
            // Each subscriber is awaited in turn with the same feedback object; an exception from
            // one ends the loop for that item.
            foreach (var callback in _appFeedbackSubscribers)
            {
                await callback(appFeedbackEventArgs); // Directly invoke the callback
            }
        }

        private async Task DispatchTradeFeedback(SWTradeFeedback tradeFeedbackEventArgs)
        {
            // Same sequential delivery for trade feedback.
            foreach (var callback in _tradeFeedbackSubscribers)
            {
                await callback(tradeFeedbackEventArgs); // Directly invoke the callback
            }
        }

        private async Task DispatchTransferFeedback(SWTransferFeedback transferFeedbackEventArgs)
        {
            // Same sequential delivery for transfer feedback.
            foreach (var callback in _transferFeedbackSubscribers)
            {
                await callback(transferFeedbackEventArgs); // Directly invoke the callback
            }
        }

        private async Task DispatchMarginAndLeverageFeedback(SWMarginAndLeverageFeedback marginAndLeverageFeedbackEventArgs)
        {
            // Same sequential delivery for margin and leverage feedback.
            foreach (var callback in _marginAndLeverageFeedbackSubscribers)
            {
                await callback(marginAndLeverageFeedbackEventArgs); // Directly invoke the callback
            }
        }

        private async Task DispatchPositionModeFeedback(SWPositionModeFeedback positionModeFeedbackEventArgs)
        {
            // Same sequential delivery for position mode feedback.
            foreach (var callback in _positionModeFeedbackSubscribers)
            {
                await callback(positionModeFeedbackEventArgs); // Directly invoke the callback
            }
        }
        #endregion

        #region Feedback Generators
        public async Task AppFeedback(string message, 
            LoggerLevel logLevel, 
            ExchangeName exchangeName = ExchangeName.None, 
            object sender = null)
        {
            // Exceptions from building or enqueueing the feedback are logged under "AppFeedback"
            // rather than passed to the caller.
            try
            {
                SWAppFeedback feedback = new SWAppFeedback(message, logLevel, exchangeName, sender);
                await OnAppFeedback(feedback);
                
            }
            catch (Exception ex)
            {
                await _logger.Error(ex, "AppFeedback");
            }
        }

        public async Task AppFeedback(ExchangeError exchangeError)
        {
            try
            {
                // An exception on the error takes priority and only its message is used; otherwise
                // the text is built from the error code and message. The level is always Debug,
                // and a missing ApiKey gives ExchangeName.None.
                SWAppFeedback feedback = new SWAppFeedback(exchangeError.Exception != null ? 
                    "Exception: " + exchangeError.Exception.Message : 
                    "Code: " + exchangeError.ExchangeErrorCode + ", Message: " + exchangeError.ExchangeErrorMessage,
                    LoggerLevel.Debug, exchangeError.ApiKey?.ExchangeName ?? ExchangeName.None, null);
                await OnAppFeedback(feedback);

            }
            catch (Exception ex)
            {
                await _logger.Error(ex, "AppFeedback");
            }
        }

        public async Task TradeFeedback(SWTradeFeedback swTradeFeedback)
        {
            // Same pattern for each remaining feedback kind: the item is queued as given, and an
            // enqueue failure is logged under the method's name.
            try
            {
                await OnTradeFeedback(swTradeFeedback);

            }
            catch (Exception ex)
            {
                await _logger.Error(ex, "TradeFeedback");
            }
        }

        public async Task TransferFeedback(SWTransferFeedback swTransferFeedback)
        {
            // Queues transfer feedback with the same logging of failures.
            try
            {
                await OnTransferFeedback(swTransferFeedback);

            }
            catch (Exception ex)
            {
                await _logger.Error(ex, "TransferFeedback");
            }
        }

        public async Task MarginAndLeverageFeedback(SWMarginAndLeverageFeedback swMarginAndLeverageFeedback)
        {
            // Queues margin and leverage feedback with the same logging of failures.
            try
            {
                await OnMarginAndLeverageFeedback(swMarginAndLeverageFeedback);

            }
            catch (Exception ex)
            {
                await _logger.Error(ex, "MarginAndLeverageFeedback");
            }
        }

        public async Task PositionModeFeedback(SWPositionModeFeedback swPositionModeFeedback)
        {
            // Queues position mode feedback with the same logging of failures.
            try
            {
                await OnPositionModeFeedback(swPositionModeFeedback);

            }
            catch (Exception ex)
            {
                await _logger.Error(ex, "PositionModeFeedback");
            }
        }

        #endregion

        #region Statistics

        public decimal GetWalletBalanceInUserCurrency()
        {
                // Wallet total from the last finished exposure pass; 0 before the first pass.
                return _totalWalletBalanceInUserCurrency;
        }

        public decimal GetNAVInUserCurrency()
        {
                // NAV total from the last finished pass, summed from balances' UserCurrency_NAV.
                return _navInUserCurrency;
        }

        public decimal GetUpnlInUserCurrency()
        {
                // UPnL total from the last finished pass, covering non-option positions only.
                return _upnlInUserCurrency;
        }
        #endregion

        #region Order Methods

        public async Task<List<SWTradeFeedback>> CancelOrders(List<SWCancelOrder> orders)
        {
            // Groups cancellations by API key so each exchange receives one batch. Batches for
            // keys that SubWay cannot resolve become failure feedback without contacting any
            // exchange; the rest run concurrently.
            List<SWTradeFeedback> couldntPlaceWithExchangeFeedback = new List<SWTradeFeedback>();
            var dis = orders
                .GroupBy(x => x.ApiKeyUniqueId)
                .ToDictionary(g => g.Key, g => g.ToList()); ;
            List<Task<List<SWTradeFeedback>>> cancelOrderTasks = new List<Task<List<SWTradeFeedback>>>();
            foreach (var kvp in dis)
            {
                if (!_subWay.TryGetSWExchange(kvp.Key, out ISWExchange swExchange))
                {
                    couldntPlaceWithExchangeFeedback.AddRange(CreateCancellationFailureFeedback(kvp.Value.ToList()));
                    continue;
                }
                // A null exchange from a successful lookup is handled the same way as a failed
                // lookup.
                if (swExchange == null)
                {
                    couldntPlaceWithExchangeFeedback.AddRange(CreateCancellationFailureFeedback(kvp.Value.ToList()));
                    continue;
                }
                cancelOrderTasks.Add(swExchange.CancelOrders(kvp.Value.ToList()));
            }
            // The feedback is collected only after every batch has finished, so reading Result
            // does not block.
            await Task.WhenAll(cancelOrderTasks).WithAggregatedExceptions();
            var feedback = cancelOrderTasks
                .Select(t => t.Result)
                .SelectMany(t => t)
                .ToList();

            // Failures for unresolved keys come first, followed by exchange feedback in grouping
            // order; an empty input gives an empty list.
            var returnList = couldntPlaceWithExchangeFeedback.ToList();
            returnList.AddRange(feedback);
            return returnList;
        }

        public async Task<List<SWTradeFeedback>> CancelAllOrders()
        {
            // Nothing is added to this list in this method, so the result holds only the
            // exchanges' own feedback.
            List<SWTradeFeedback> couldntPlaceWithExchangeFeedback = new List<SWTradeFeedback>();
            var exchanges = _subWay.GetLoadedSWExchanges();
            List<Task<List<SWTradeFeedback>>> cancelOrderTasks = new List<Task<List<SWTradeFeedback>>>();
            foreach (var swExchange in exchanges)
            {
                if(swExchange != null)
                {
                    // Every loaded exchange is asked to cancel all its orders, and these requests
                    // run concurrently.
                    cancelOrderTasks.Add(swExchange.CancelAllOrders());
                }
            }
            await Task.WhenAll(cancelOrderTasks).WithAggregatedExceptions();
            var feedback = cancelOrderTasks
                .Select(t => t.Result)
                .SelectMany(t => t)
                .ToList();
            var returnList = couldntPlaceWithExchangeFeedback.ToList();
            returnList.AddRange(feedback);
            return returnList;
        }


        private List<SWTradeFeedback> CreateCancellationFailureFeedback(List<SWCancelOrder> swCancelOrders)
        {
            List<SWTradeFeedback> feedbackList = new List<SWTradeFeedback>();
            foreach (var cancelOrder in swCancelOrders)
            {
                // One failed SWCancelOrderFeedback per order, with ExchangeName.None,
                // ExchangeSite.Live and a message asking the user to load the account.
                SWTradeFeedback swTradeFeedback = new SWCancelOrderFeedback(cancelOrder, ExchangeName.None, ExchangeSite.Live)
                {
                    TradeState = TradeState.Failed,
                    ErrorMessage = "Account not loaded. Please load account and try again."
                };
                feedbackList.Add(swTradeFeedback);
            }
            return feedbackList;
        }

        #endregion
    }
}
