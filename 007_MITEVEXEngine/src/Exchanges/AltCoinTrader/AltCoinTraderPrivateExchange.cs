/*
 * Drives an exchange account whose data comes from page objects registered from outside: one
 * balances page and one coin page per base currency. Callers subscribe callbacks for balances or
 * open orders, and each subscription (re)starts a one-shot timer that reschedules itself after
 * every tick. A tick asks the balances page for balances and, while SignedIn is true, collects
 * open orders from every coin page and passes them to the order subscribers. Every 600 to 899
 * ticks, or on request, a tick forces the pages to refresh and clears SignedIn. Order placement
 * and cancellation are routed to the coin page for the symbol's base currency.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;

namespace MITEVEX.Engine.Exchanges.AltCoinTrader
{
    public class AltCoinTraderPrivateExchange : PrivateExchangeBase
    {
        #region FIELDS

        private readonly Random _random = new Random();
        /// <summary>
        /// Used as a set of callbacks; the bool value is never read. Delegate keys compare by
        /// target and method, so adding the same callback twice keeps one entry.
        /// </summary>
        private readonly SWConcDictionary<Func<List<AltCoinTraderBalance>, Task>, bool> _balanceSubscribers = new();
        /// <summary>
        /// Keyed by base currency, e.g. "BTC". TryAdd keeps the first page registered for a
        /// currency and ignores later ones.
        /// </summary>
        private readonly SWConcDictionary<string, IAltCoinTraderCoinPage> _coinPages = new();
        private readonly SWConcDictionary<Func<List<AltCoinTraderOpenOrder>, Task>, bool> _orderSubscribers = new();

        /// <summary>
        /// One-shot timer: it is always armed with period Timeout.Infinite, and OnTimer re-arms it
        /// at the end of each tick.
        /// </summary>
        private Timer _oneSecondTimer;
        private long _tickCount;
        /// <summary>
        /// Tick count at which the next forced refresh happens; moved forward by 600 to 899 ticks
        /// each time it is reached.
        /// </summary>
        private long _forceRefreshNumber;

        private IBalancesPage _balancesPage;

        /// <summary>
        /// Copied to a new list on each tick and handed to every coin page's GetOrders.
        /// </summary>
        public HashSet<string> CoinsToGetOrdersFor { get; set; } = new();

        /// <summary>
        /// Serialises EnsureTimerIsSetUp so concurrent subscribers cannot each create a timer.
        /// </summary>
        private SemaphoreSlim _setupSemaphore = new SemaphoreSlim(1, 1);

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Cast of the base provider; throws InvalidCastException if the base holds another
        /// provider type.
        /// </summary>
        public AltCoinTraderMarketDataProvider AltCoinTraderMarketDataProvider => (AltCoinTraderMarketDataProvider)MarketDataProviderBase;
        public Uri HomePageAddress { get; private set; }
        public Uri BalancesPageAddress { get; private set; }
        /// <summary>
        /// Set from outside to force a refresh on the next tick; the tick clears it.
        /// </summary>
        public bool ForceRefreshAtTheNextTimerIteration { get; set; }
        public bool SignedIn { get; set; }

        #endregion

        #region CONSTRUCTOR

        public AltCoinTraderPrivateExchange(Bob bob, HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(bob, requestor, exchangeServicePackage, subWay, sWFunnel)
        {
            // The first forced refresh lands between tick 600 and 899.
            _forceRefreshNumber = GetRandomRefreshNumber();
        }

        #endregion

        #region PUBLIC

        public override async Task Init()
        {
            HomePageAddress = new Uri("https://www.altcointrader.co.za/");
            BalancesPageAddress = new Uri("https://www.altcointrader.co.za/balances");

            // Addresses are set before the requestor is initialised, so they are available once
            // Init completes.
            await Requestor.Init(false);
        }

        public void SetBalancesPage(IBalancesPage balancesPage)
        {
            _balancesPage = balancesPage;
        }

        public void SetCoinPage(string currency, IAltCoinTraderCoinPage coinPage)
        {
            _coinPages.TryAdd(currency, coinPage);
        }

        public async Task<bool> HandlePotentialCloudFlareErrorAndReturnIfErrorWasEncountered()
        {
            // Without a BTC coin page registered this is false, so no fix is attempted.
            var hasCloudFlareError = await HasCloudFlareError();
            if (hasCloudFlareError)
            {
                await Logger.Warn("Encountered Cloudflare error and tried to fix it");
                await FixCloudFlareError();
            }
            return hasCloudFlareError;
        }

        private async Task<bool> HasCloudFlareError()
        {
            return _coinPages.TryGetValue("BTC", out var btcCoinPage) && await btcCoinPage.HasCloudFlareError();
        }

        private async Task FixCloudFlareError()
        {
            if (_coinPages.TryGetValue("BTC", out var btcCoinPage))
            {
                await btcCoinPage.FixCloudFlareError();
            }
        }

        public async Task SubscribeToBalances(SWSubscribeType subscribeType, Func<List<AltCoinTraderBalance>, Task> callBack)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                // Starting the timer on every subscribe also triggers an immediate tick, even if
                // the timer was already running.
                _balanceSubscribers.TryAdd(callBack, false);
                await EnsureTimerIsSetUp();
            }
            else
            {
                // Unsubscribing does not stop the timer; ticks keep running but skip work that
                // needs subscribers.
                _balanceSubscribers.TryRemove(callBack, out _);
            }
        }

        public async Task SubscribeToOrders(SWSubscribeType subscribeType, Func<List<AltCoinTraderOpenOrder>, Task> callBack)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                _orderSubscribers.TryAdd(callBack, false);
                await EnsureTimerIsSetUp();
            }
            else
            {
                _orderSubscribers.TryRemove(callBack, out _);
            }
        }

        public async Task OnBalances(List<AltCoinTraderBalance> balances)
        {
            // Snapshot of the keys, so callbacks that subscribe or unsubscribe during notification
            // do not change the list being notified.
            var subscribers = _balanceSubscribers.Keys.ToList();
            await NotifyChanges(subscribers, balances);
        }

        public async Task OnOrders(List<AltCoinTraderOpenOrder> orders)
        {
            var subscribers = _orderSubscribers.Keys.ToList();
            await NotifyChanges(subscribers, orders);
        }

        public async Task CancelOrder(string orderId, string baseCurrency)
        {
            // An unknown currency makes the cancel a silent no-op.
            if (!_coinPages.TryGetValue(baseCurrency, out var coinPage))
            {
                return;
            }

            await coinPage.CancelOrder(orderId);
        }

        public async Task PlaceOrder(SWPlaceLimitOrder order, SWTradeFeedback tf)
        {
            // Only quote currency ZAR is accepted; other symbols are marked failed in the
            // feedback, not thrown.
            if (!order.SymbolSW.Contains("ZAR"))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = $"Unhandled Quote Currency for {order.SymbolSW}";
                return;
            }

            // Strips the quote part, e.g. "BTCZAR" becomes "BTC".
            var baseCurrency = order.SymbolSW.Replace("ZAR", "");
            if (!_coinPages.TryGetValue(baseCurrency, out var coinPage))
            {
                // Unlike the quote check, a missing coin page throws to the caller instead of
                // setting the feedback.
                throw new Exception("CoinPage for this symbol does not exist.");
            }

            try
            {
                // A false result or any exception from the page both end as TradeState.Failed;
                // only exceptions fill ErrorMessage.
                var placeResult = await coinPage.PlaceOrder(baseCurrency, order.Quantity, order.Price);
                if (placeResult)
                {
                    tf.TradeState = TradeState.Successful;
                }
                else
                {
                    tf.TradeState = TradeState.Failed;
                }
            }
            catch (Exception e)
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = e.ToString();
            }
        }

        public async Task RefreshBalances()
        {
            if (await IsBalancesPageSet() && _balanceSubscribers.Count > 0)
            {
                // Always forces a refresh, unlike the timer, which forces only on its refresh
                // schedule.
                await _balancesPage.GetBalances(true);
            }
        }

        public async Task EnsureTimerIsSetUp()
        {
            try
            {
                await _setupSemaphore.WaitAsync();

                if (_oneSecondTimer == null)
                {
                    // Due time 0 runs OnTimer at once on a thread-pool thread.
                    _oneSecondTimer = new Timer(OnTimer, null, 0, Timeout.Infinite);
                }
                else
                {
                    // An existing timer is pulled forward to fire now, replacing its pending due
                    // time.
                    _oneSecondTimer.Change(0, Timeout.Infinite);
                }
            }
            finally
            {
                _setupSemaphore.Release();
            }
        }

        #endregion

        #region PRIVATE

        private async Task<bool> IsBalancesPageSet()
        {
            if (_balancesPage == null)
            {
                // Both branches log a warning on every call; the balances page state is checked on
                // each tick.
                await Logger.LogWarningMessageOnce("BalancesPage has not been set yet. Please create form and set it on the Private Exchange.");
                return false;
            }

            await Logger.LogWarningMessageOnce("BalancesPage has been set on the Private Exchange.");
            return true;
        }

        /// <summary>
        /// async void: exceptions are caught inside, since none can propagate to the timer.
        /// </summary>
        private async void OnTimer(object state)
        {
            try
            {
                _tickCount++;

                var force = false;
                // Forcing clears SignedIn, so order polling pauses until SignedIn is set true
                // again from outside this method.
                if (_tickCount >= _forceRefreshNumber || ForceRefreshAtTheNextTimerIteration)
                {
                    _forceRefreshNumber = _tickCount + GetRandomRefreshNumber();

                    SignedIn = false;
                    force = true;
                    ForceRefreshAtTheNextTimerIteration = false;
                    await Logger.Info("AltCoinTraderPrivateExchange is forcing a refresh on its pages");
                }

                if (await IsBalancesPageSet() && _balanceSubscribers.Count > 0)
                {
                    await _balancesPage.GetBalances(force);
                }

                if (!SignedIn)
                {
                    // With ticks roughly 25 to 35 seconds apart, this reminder is logged about
                    // every 10 ticks.
                    if (_tickCount % 10 == 0)
                    {
                        await Logger.Info("AltCoinTrader Balances page not signed in yet... Please sign in.");
                    }
                }
                else
                {
                    if (_orderSubscribers.Count > 0)
                    {
                        var openOrders = new List<AltCoinTraderOpenOrder>();
                        foreach(var coinPage in _coinPages)
                        {
                            // Registered pages can be null; those currencies are skipped.
                            if (coinPage.Value == null)
                            {
                                continue;
                            }

                            var orders = await coinPage.Value.GetOrders(force, CoinsToGetOrdersFor.ToList());
                            openOrders.AddRange(orders);
                        }

                        // Subscribers receive one combined list across all coin pages, possibly
                        // empty.
                        await OnOrders(openOrders);
                    }
                }
            }
            catch (Exception e)
            {
                try
                {
                    await Logger.Error(e, "OnTimer");
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                try
                {
                    // Next due time is 25 to 35 seconds after the current whole second. Example:
                    // at 12:00:00.400 with NextDouble 0.5, truncated is 12:00:00 and the target is
                    // 12:00:30, giving 29600 ms.
                    var random = new Random();
                    var local = SWDateTime.UTCNow;
                    var truncated = new DateTime(local.Year, local.Month, local.Day, local.Hour, local.Minute, local.Second);
                    var diff = truncated.AddSeconds(25 + random.NextDouble() * 10) - local;
                    var ms = diff.TotalMilliseconds;
                    if (ms < 500)
                    {
                        ms += 1000;
                    }
                    // Null-conditional because Dispose may have cleared the timer while the tick
                    // was running; any failure here leaves the timer unarmed until the next
                    // subscribe.
                    _oneSecondTimer?.Change(Convert.ToInt32(Math.Abs(ms)), Timeout.Infinite);
                }
                catch (Exception)
                {
                }
            }
        }

        private long GetRandomRefreshNumber()
        {
            // Upper bound is exclusive, so the result is 600 to 899.
            return _random.Next(600, 900);
        }

        #endregion

        #region OVERRIDES

        internal override Task<SWApiKeyValidationResultInfo> ValidateApiKey(ValidationParameters validationParameter)
        {
            // Always reports the key as valid without any request.
            return Task.FromResult(new SWApiKeyValidationResultInfo { Valid = true });
        }

        public override Task<Dictionary<string, List<object>>> GetHistoricalTrades(HistoricalTradesParams historicalTradesParams)
        {
            throw new NotImplementedException("Please request this information from the website.");
        }

        public override void Dispose()
        {
            // The timer is disposed and nulled first, so a tick that is still running does not
            // re-arm it.
            _oneSecondTimer?.Dispose();
            _oneSecondTimer = null;

            _balanceSubscribers.Clear();
            _orderSubscribers.Clear();

            base.Dispose();

            _balancesPage = null;
            // Pages are cleared after base disposal; they are dropped here, not disposed.
            _coinPages.Clear();
        }
        #endregion
    }
}
