/*
 * Runs functional checks against one exchange, for both public market data and private order
 * placement. The public-data path picks random tradeable symbols and loads one BBO, price,
 * trade-metadata, trade and order-book value for each. Each load briefly subscribes to a feed,
 * waits for the first callback, unsubscribes, and keeps the value in a per-symbol cache for one
 * minute. All these loads share one semaphore, so only one subscription-based load runs at a time
 * across every cache. The private-data path places small orders on a symbol: post-only
 * out-of-the-money, market, IOC into-the-book, or a SmartTWAP algo. Each order is sized by
 * GetMinQuantity from the instrument and the last price. Subclasses pick the symbols by overriding
 * the virtual and abstract entry points.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.TradeTesting
{
    /// <summary>
    ///  Base class for testing functionality on an exchange.
    /// </summary>
    public abstract class FunctionalTesterBase : IDisposable, IFunctionalTesterBase
    {
        protected ILogger _logger;
        protected ISWExchange _swExchange;
        protected IExecutionAlgoHelper _executionAlgoHelper;
        private readonly ITheCurrencyConverter _currencyConverter;
        /// <summary>
        /// Longest time, in milliseconds, that a load waits for the first callback after
        /// subscribing before it throws. It is protected, so a subclass can change it.
        /// </summary>
        protected int _dataTimeoutMilliseconds = 2000;

        /// <summary>
        /// Per-symbol caches keyed by symbolSW. Each entry is added by a load method and removed by
        /// a background task one minute after the load.
        /// </summary>
        private SWConcDictionary<string, BBODTO> _bbos = new SWConcDictionary<string, BBODTO>();
        private SWConcDictionary<string, SWPriceDTO> _swPrices = new SWConcDictionary<string, SWPriceDTO>();
        private SWConcDictionary<string, SWTradeMetadatumDTO> _swTradeMetadata = new SWConcDictionary<string, SWTradeMetadatumDTO>();
        private SWConcDictionary<string, SWTradeDTO> _swTrades = new SWConcDictionary<string, SWTradeDTO>();
        private SWConcDictionary<string, OrderBookSnapshot> _orderbookSnapshots = new SWConcDictionary<string, OrderBookSnapshot>();
        /// <summary>
        /// Taken by every subscription-based load, whatever its data type, so
        /// subscribe/wait/unsubscribe sequences never overlap. It starts with one free slot and
        /// allows at most one.
        /// </summary>
        private SemaphoreSlim _singleDTOLoaderSemaphore = new SemaphoreSlim(1, 1);

        public FunctionalTesterBase(ILogger logger, ISWExchange swExchange, IExecutionAlgoHelper executionAlgoHelper, ITheCurrencyConverter currencyConverter)
        {
            _logger = logger;
            _swExchange = swExchange;
            _currencyConverter = currencyConverter;
            _executionAlgoHelper = executionAlgoHelper;
        }

        #region Preparation work
        /// <summary>
        /// Logs each distinct ExchangeInstrumentKind that has at least one tradeable instrument,
        /// separated by spaces.
        /// </summary>
        public async Task ListTradeableExchangeInstrumentKindsFromSWInstruments()
        {
            List<ExchangeInstrumentKind> tradeableExchngInstrmntKnds = GetTradeableExchangeInstrumentKindsFromSWInstruments();
            await _logger.Info($"ExchangeInstrumentKinds in SWInstruments on exchange {_swExchange.IBob.ExchangeName.ToString()}: {string.Join(" ", tradeableExchngInstrmntKnds)}");
        }
        public async Task ListTradeablePerpsWithTheSmallestMinValue()
        {
            // Keeps only tradeable perps that have a MinValue, sorted ascending by MinValue with
            // ties broken by symbol. Each entry is a tuple of symbol, MinValue and
            // MinValueCurrency.
            List<(string, decimal?, string)> smallestMinValuePerp = _swExchange.IBob.GetSWInstruments().Where(x => x.SWInstrumentTradeable && x.InstrumentKind == InstrumentKind.Perp && x.MinValue.HasValue).OrderBy(y => y.MinValue).ThenBy(a => a.SymbolSW).Select(z => (z.SymbolSW, z.MinValue, z.MinValueCurrency)).ToList();
            string SymbolsWithMinValue = "";
            foreach (var kvp in smallestMinValuePerp)
            {
                // Every entry, the last one included, is followed by " | ", so the logged text
                // ends with a separator.
                SymbolsWithMinValue += $"{kvp.Item1} {kvp.Item2} {kvp.Item3} | ";
            }
            await _logger.Info($"Minvalue Perp Symbols on {_swExchange.IBob.ExchangeName.ToString()}: {SymbolsWithMinValue}");

        }
        #endregion


        #region Testing public data
        /// <summary>
        /// The base version only logs that the test is not implemented. A subclass overrides it to
        /// run real checks, for example by calling TestPublicDataByExchangeInstrumentKind.
        /// </summary>
        public virtual async Task TestPublicData()
        {
            await _logger.Info($"Method TestPublicData still needs to be implemented on Exchange {_swExchange.IBob.ExchangeName.ToString()}");
        }
        /// <summary>
        /// Tests each instrument kind on its own. An exception for one kind is logged as a warning
        /// plus an error, and the loop goes on to the next kind.
        /// </summary>
        public async Task TestPublicDataByExchangeInstrumentKind(List<ExchangeInstrumentKind> eiks)
        {
            foreach (ExchangeInstrumentKind eik in eiks)
            {
                try
                {
                    // Picks five symbols at random with replacement, so the same symbol can appear
                    // more than once. If the kind has no tradeable instruments, the indexing
                    // inside GetRandomInstruments throws, and that exception lands in the catch
                    // below.
                    List<String> symbolsForEik = GetRandomInstruments(5, eik);
                    await TestPublicDataOnSymbols(symbolsForEik);
                    await _logger.Info($"No exceptions encountered when retrieving public data for ExchangeInstrumentKind {eik.ToString()} on exchange {_swExchange.IBob.ExchangeName.ToString()}.");
                }
                catch (Exception ex)
                {
                    await _logger.Warn($"Encountered exception when retrieving public data for ExchangeInstrumentKind {eik.ToString()} on exchange {_swExchange.IBob.ExchangeName.ToString()}.");
                    await _logger.Error(ex, nameof(TestPublicDataByExchangeInstrumentKind));
                }
            }
        }
        /// <summary>
        /// Needs at least five entries: index 0 feeds BBO, 1 price, 2 trade metadata, 3 trades and
        /// 4 the order book. A shorter list throws on indexing. Results are not inspected; passing
        /// means no exception.
        /// </summary>
        protected async Task TestPublicDataOnSymbols(List<String> symbolSWs)
        {
            BBODTO bbo = await GetBBO(symbolSWs[0]);
            SWPriceDTO swprice = await GetSWPrice(symbolSWs[1]);
            SWTradeMetadatumDTO swTradeMetadatum = await GetSWTradeMetaDatum(symbolSWs[2]);
            SWTradeDTO swTrade = await GetSWTrade(symbolSWs[3]);
            OrderBookSnapshot obs = await GetOrderbookSnapshot(symbolSWs[4]);
        }

        /// <summary>
        /// Signature1 subscriptions take an extra int argument, which the helper always passes as
        /// 0. A null result is turned into an exception, so callers never receive null.
        /// </summary>
        private async Task<BBODTO> GetBBO(string symbolSW)
        {
            BBODTO bbo = await GetDTOWithSubscriptionSignature1(symbolSW, _bbos, _swExchange.IBob.SubscribeToSWBBO);
            if (bbo == null)
            {
                throw new Exception($"Unable to retrive BBO for symbolSW {symbolSW} on exchange {_swExchange.SWExchangeInfo.KeyDTO.ExchangeName.ToString()}");
            }
            return bbo;
        }
        private async Task<SWPriceDTO> GetSWPrice(string symbolSW)
        {
            SWPriceDTO swPrice = await GetDTOWithSubscriptionSignature1(symbolSW, _swPrices, _swExchange.IBob.SubscribeToSWPrices);
            if (swPrice == null)
            {
                throw new Exception($"Unable to retrive SWprice for symbolSW {symbolSW} on exchange {_swExchange.SWExchangeInfo.KeyDTO.ExchangeName.ToString()}");
            }
            return swPrice;
        }
        /// <summary>
        /// Used to price and size every order below. It throws when the price feed delivers a DTO
        /// whose LastPrice is null, instead of returning zero.
        /// </summary>
        protected async Task<decimal> GetLastPrice(string symbolSW)
        {
            SWPriceDTO swprice = await GetSWPrice(symbolSW);
            if (!swprice.LastPrice.HasValue)
            {
                throw new Exception($"Last Price on SWPriceDTO for symbolSW {symbolSW} on exchange {_swExchange.SWExchangeInfo.KeyDTO.ExchangeName.ToString()} is null.");
            }
            return swprice.LastPrice.Value;
        }
        private async Task<SWTradeMetadatumDTO> GetSWTradeMetaDatum(string symbolSW)
        {
            SWTradeMetadatumDTO swTradeMetadatum = await GetDTOWithSubscriptionSignature1(symbolSW, _swTradeMetadata, _swExchange.IBob.SubscribeToSWTradeMetadata);
            if (swTradeMetadatum == null)
            {
                throw new Exception($"Unable to retrive SWTradeMetadatum for symbolSW {symbolSW} on exchange {_swExchange.SWExchangeInfo.KeyDTO.ExchangeName.ToString()}");
            }
            return swTradeMetadatum;
        }
        /// <summary>
        /// Trade subscriptions have no int argument, so this uses the Signature2 helper.
        /// </summary>
        private async Task<SWTradeDTO> GetSWTrade(string symbolSW)
        {
            SWTradeDTO swTrade = await GetDTOWithSubscriptionSignature2(symbolSW, _swTrades, _swExchange.IBob.SubscribeToSWTrades);
            if (swTrade == null)
            {
                throw new Exception($"Unable to retrive SWTrade for symbolSW {symbolSW} on exchange {_swExchange.SWExchangeInfo.KeyDTO.ExchangeName.ToString()}");
            }
            return swTrade;
        }
        /// <summary>
        /// Loads the order book the same way as GetDTOWithSubscriptionSignature1, but builds a
        /// subscription object by hand. That object needs the instrument DTO, so an unknown symbol
        /// throws before any semaphore is taken.
        /// </summary>
        private async Task<OrderBookSnapshot> GetOrderbookSnapshot(string symbolSW)
        {
            SWInstrumentDTO? instrumentDTO;
            if (!_swExchange.IBob.TryGetSWInstrument(symbolSW, out instrumentDTO))
            {
                throw new Exception($"Unable to retrieve symbolSW {symbolSW} on exchange {_swExchange.SWExchangeInfo.KeyDTO.ExchangeName.ToString()}");
            }
            OrderBookSnapshot? obs = null;
            // Fast path without the semaphore. A cached snapshot is returned as is, even if it is
            // close to a minute old.
            if (_orderbookSnapshots.TryGetValue(symbolSW, out obs))
            {
                return obs;
            }
            //Into semaphore
            await _singleDTOLoaderSemaphore.WaitAsync();

            #region Structured try finally to ensure that the _singleDTOLoaderSemaphore is released in the case of an exception
            try
            {
                //Check again if it exists in the dictionary
                if (_orderbookSnapshots.TryGetValue(symbolSW, out obs))
                {
                    return obs;
                }
                // Every callback overwrites obs with the latest snapshot. The value returned and
                // cached is whatever obs holds at that moment, which may be newer than the
                // snapshot that released the wait.
                Func<OrderBookSnapshot, Task> callback = null;
                SemaphoreSlim signallingSemaphore = new SemaphoreSlim(1, 1);
                callback = new Func<OrderBookSnapshot, Task>(async (x) =>
                {
                    obs = x;
                    // Releases only when the count is 0. A SemaphoreSlim built with a maximum of 1
                    // throws if released past that, and later snapshots would otherwise do so.
                    if (signallingSemaphore.CurrentCount <= 0)
                    {
                        signallingSemaphore.Release();
                    }
                });
                // The instrument's default quantity currency type is cast to the order-book enum,
                // so both enums must share the same underlying values.
                SWOrderBookSubscription subscription = new SWOrderBookSubscription(callback, instrumentDTO, (OrderbookQuantityCurrencyType)instrumentDTO.DefaultQuantityCurrencyType);
                // Takes the only slot before subscribing. The timed wait below then blocks until a
                // callback releases it, so a callback that fires during the subscribe call is not
                // missed.
                await signallingSemaphore.WaitAsync();
                // If this call throws, the inner try is never entered. No unsubscribe is sent, and
                // only the outer finally runs to release the loader semaphore.
                await _swExchange.IBob.SubscribeToSWFullOrderBook(SWSubscribeType.Subscribe, symbolSW, subscription);
                try
                {
                    if (!await signallingSemaphore.WaitAsync(_dataTimeoutMilliseconds))
                    {
                        throw new Exception($"Timed out waiting for orderbook data after {_dataTimeoutMilliseconds.ToString()} milliseconds on {_swExchange.SWExchangeInfo.KeyDTO.ExchangeName.ToString()} for symbolSW {symbolSW}.");
                    }
                    try
                    {
                        // TryAdd leaves an existing entry in place. Under the loader semaphore,
                        // after the second check, an entry can only appear here if added outside
                        // these methods.
                        _orderbookSnapshots.TryAdd(symbolSW, obs);
                        // Fire-and-forget eviction: after TimeUtils.MS_IN_MINUTE milliseconds the
                        // entry for this symbol is removed, so the next call resubscribes. It
                        // removes whatever entry the key holds at that time.
                        _ = Task.Run(async () =>
                        {
                            await Task.Delay(TimeUtils.MS_IN_MINUTE);
                            OrderBookSnapshot? removed;
                            _orderbookSnapshots?.TryRemove(symbolSW, out removed);
                        });
                        return obs;
                    }
                    finally
                    {
                        if (signallingSemaphore.CurrentCount <= 0)
                        {
                            signallingSemaphore.Release();
                        }
                    }
                }
                finally
                {
                    // Runs on success, on timeout and on any exception after subscribing, so the
                    // feed is always dropped before the loader semaphore is released.
                    await _swExchange.IBob.SubscribeToSWFullOrderBook(SWSubscribeType.UnSubscribe, symbolSW, subscription);
                }
            }
            finally
            {
                //Leave semaphore
                _singleDTOLoaderSemaphore.Release();
            }
            #endregion

        }

        /// <summary>
        /// This helper function first checks the ConcDictionary. Part of double check lock mechnanism. If that yields no result then :
        /// 1. It sets a callback Func
        /// 2. It subscribes to the DTO by calling methodToMakeSubscription
        /// 3. If retrieving the DTO was successfull it returns the DTO after adding the DTO to the ConcDictionary
        /// 4. If retrieving the DTO timed out it throws an exception
        /// </summary>
        protected async Task<TDTO> GetDTOWithSubscriptionSignature1<TDTO>(string symbolSW, SWConcDictionary<string, TDTO> dataDictionary, Func<SWSubscribeType, string, Func<TDTO, Task>, int, Task> methodToMakeSubscription)
        {
            // Same double-checked sequence as GetOrderbookSnapshot, for feeds whose subscribe
            // method takes a DTO callback and an int. The captured dto is the value written by the
            // callback and returned.
            TDTO? dto = default(TDTO);
            if (dataDictionary.TryGetValue(symbolSW, out dto))
            {
                return dto;
            }
            //Into semaphore
            await _singleDTOLoaderSemaphore.WaitAsync();

            #region Structured try finally to ensure that the _singleDTOLoaderSemaphore is released in the case of an exception
            try
            {
                //Check again if it exists in the dictionary
                if (dataDictionary.TryGetValue(symbolSW, out dto))
                {
                    return dto;
                }
                SemaphoreSlim signallingSemaphore = new SemaphoreSlim(1, 1);
                Func<TDTO, Task> callback = null;
                // May run on a feed thread while the method is waiting. Each call overwrites dto,
                // and it releases the signal only when no slot is free, so the count never goes
                // past its maximum of 1.
                callback = new Func<TDTO, Task>(async (x) =>
                {
                    dto = x;
                    if (signallingSemaphore.CurrentCount <= 0)
                    {
                        signallingSemaphore.Release();
                    }
                });
                // Takes the only slot so that the timed wait below succeeds only after the
                // callback has released it at least once.
                await signallingSemaphore.WaitAsync();
                // The trailing 0 is the fourth argument of the subscription signature and is
                // passed unchanged on both subscribe and unsubscribe.
                await methodToMakeSubscription(SWSubscribeType.Subscribe, symbolSW, callback, 0);
                try
                {
                    // Returns false once _dataTimeoutMilliseconds pass with no callback. For
                    // example, with the default 2000 a feed that first delivers after 2500 ms
                    // causes this exception, and the finally below still unsubscribes.
                    if (!await signallingSemaphore.WaitAsync(_dataTimeoutMilliseconds))
                    {
                        throw new Exception($"Timed out waiting for {typeof(TDTO).Name} data after {_dataTimeoutMilliseconds.ToString()} milliseconds on {_swExchange.SWExchangeInfo.KeyDTO.ExchangeName.ToString()} for symbolSW {symbolSW}.");
                    }
                    try
                    {
                        // Caches the value for later callers. The Task.Run below removes it one
                        // minute later, so stale data is reloaded rather than kept.
                        dataDictionary.TryAdd(symbolSW, dto);
                        _ = Task.Run(async () =>
                        {
                            await Task.Delay(TimeUtils.MS_IN_MINUTE);
                            TDTO? removed;
                            dataDictionary?.TryRemove(symbolSW, out removed);
                        });
                        return dto;
                    }
                    finally
                    {
                        if (signallingSemaphore.CurrentCount <= 0)
                        {
                            signallingSemaphore.Release();
                        }
                    }
                }
                finally
                {
                    // Must pass the same callback instance as the subscribe call, so the feed can
                    // match and remove this particular callback.
                    await methodToMakeSubscription(SWSubscribeType.UnSubscribe, symbolSW, callback, 0);
                }
            }
            finally
            {
                //Leave semaphore
                _singleDTOLoaderSemaphore.Release();
            }
            #endregion

        }
        /// <summary>
        /// This helper function first checks the ConcDictionary. Part of double check lock mechnanism. If that yields no result then :
        /// 1. It sets a callback Func
        /// 2. It subscribes to the DTO by calling methodToMakeSubscription
        /// 3. If retrieving the DTO was successfull it returns the DTO after adding the DTO to the ConcDictionary
        /// 4. If retrieving the DTO timed out it throws an exception
        /// </summary>

        protected async Task<TDTO> GetDTOWithSubscriptionSignature2<TDTO>(string symbolSW, SWConcDictionary<string, TDTO> dataDictionary, Func<SWSubscribeType, string, Func<TDTO, Task>, Task> methodToMakeSubscription)
        {
            // Same algorithm as GetDTOWithSubscriptionSignature1, for subscribe methods that take
            // only the subscribe type, the symbol and the callback.
            TDTO? dto = default(TDTO);
            if (dataDictionary.TryGetValue(symbolSW, out dto))
            {
                return dto;
            }
            //Into semaphore
            await _singleDTOLoaderSemaphore.WaitAsync();

            #region Structured try finally to ensure that the _singleDTOLoaderSemaphore is released in the case of an exception
            try
            {
                //Check again if it exists in the dictionary
                if (dataDictionary.TryGetValue(symbolSW, out dto))
                {
                    return dto;
                }
                SemaphoreSlim signallingSemaphore = new SemaphoreSlim(1, 1);
                Func<TDTO, Task> callback = null;
                callback = new Func<TDTO, Task>(async (x) =>
                {
                    dto = x;
                    if (signallingSemaphore.CurrentCount <= 0)
                    {
                        signallingSemaphore.Release();
                    }
                });
                await signallingSemaphore.WaitAsync();
                await methodToMakeSubscription(SWSubscribeType.Subscribe, symbolSW, callback);
                try
                {
                    if (!await signallingSemaphore.WaitAsync(_dataTimeoutMilliseconds))
                    {
                        throw new Exception($"Timed out waiting for {typeof(TDTO).Name} data after {_dataTimeoutMilliseconds.ToString()} milliseconds on {_swExchange.SWExchangeInfo.KeyDTO.ExchangeName.ToString()} for symbolSW {symbolSW}.");
                    }
                    try
                    {
                        dataDictionary.TryAdd(symbolSW, dto);
                        _ = Task.Run(async () =>
                        {
                            await Task.Delay(TimeUtils.MS_IN_MINUTE);
                            TDTO? removed;
                            dataDictionary?.TryRemove(symbolSW, out removed);
                        });
                        return dto;
                    }
                    finally
                    {
                        if (signallingSemaphore.CurrentCount <= 0)
                        {
                            signallingSemaphore.Release();
                        }
                    }
                }
                finally
                {
                    await methodToMakeSubscription(SWSubscribeType.UnSubscribe, symbolSW, callback);
                }
            }
            finally
            {
                //Leave semaphore
                _singleDTOLoaderSemaphore.Release();
            }
            #endregion

        }

        /// <summary>
        /// Follows the same sequence and signature as GetDTOWithSubscriptionSignature2:
        /// double-checked cache read, one-at-a-time subscribe, timed wait for the first callback,
        /// one-minute cache entry, then unsubscribe.
        /// </summary>
        protected async Task<TDTO> GetDTOWithSubscriptionSignature3<TDTO>(string symbolSW, SWConcDictionary<string, TDTO> dataDictionary, Func<SWSubscribeType, string, Func<TDTO, Task>, Task> methodToMakeSubscription)
        {
            TDTO? dto = default(TDTO);
            if (dataDictionary.TryGetValue(symbolSW, out dto))
            {
                return dto;
            }
            //Into semaphore
            await _singleDTOLoaderSemaphore.WaitAsync();

            #region Structured try finally to ensure that the _singleDTOLoaderSemaphore is released in the case of an exception
            try
            {
                //Check again if it exists in the dictionary
                if (dataDictionary.TryGetValue(symbolSW, out dto))
                {
                    return dto;
                }
                SemaphoreSlim signallingSemaphore = new SemaphoreSlim(1, 1);
                Func<TDTO, Task> callback = null;
                callback = new Func<TDTO, Task>(async (x) =>
                {
                    dto = x;
                    if (signallingSemaphore.CurrentCount <= 0)
                    {
                        signallingSemaphore.Release();
                    }
                });
                await signallingSemaphore.WaitAsync();
                await methodToMakeSubscription(SWSubscribeType.Subscribe, symbolSW, callback);
                try
                {
                    if (!await signallingSemaphore.WaitAsync(_dataTimeoutMilliseconds))
                    {
                        throw new Exception($"Timed out waiting for {typeof(TDTO).Name} data after {_dataTimeoutMilliseconds.ToString()} milliseconds on {_swExchange.SWExchangeInfo.KeyDTO.ExchangeName.ToString()} for symbolSW {symbolSW}.");
                    }
                    try
                    {
                        dataDictionary.TryAdd(symbolSW, dto);
                        _ = Task.Run(async () =>
                        {
                            await Task.Delay(TimeUtils.MS_IN_MINUTE);
                            TDTO? removed;
                            dataDictionary?.TryRemove(symbolSW, out removed);
                        });
                        return dto;
                    }
                    finally
                    {
                        if (signallingSemaphore.CurrentCount <= 0)
                        {
                            signallingSemaphore.Release();
                        }
                    }
                }
                finally
                {
                    await methodToMakeSubscription(SWSubscribeType.UnSubscribe, symbolSW, callback);
                }
            }
            finally
            {
                //Leave semaphore
                _singleDTOLoaderSemaphore.Release();
            }
            #endregion

        }
        #endregion


        #region # Testing private data

        /// <summary>
        /// Does nothing in the base class. A subclass has to override it for an exchange that can
        /// switch modes.
        /// </summary>
        public virtual async Task SwitchPositionModeToOneWay()
        {
            // Some exchanges do not have one-way position mode like hyperliquid, so we should not have the base method throw an exception.

            await Task.CompletedTask;
        }

        public virtual async Task SwitchPositionModeToHedgeMode()
        {
            // Some exchanges do not have hedge mode, so we should not have the base method throw an exception.

            await Task.CompletedTask;
        }

        /// <summary>
        /// Each exchange subclass chooses the symbols, typically by calling
        /// OpenTwoOutTheMoneyOrders.
        /// </summary>
        public abstract Task OpenOutTheMoneyOrders();

        /// <summary>
        /// Places a resting buy and then a resting sell on one symbol. The sell is placed only
        /// after the buy call finishes, and a failed buy stops the sell.
        /// </summary>
        protected async Task OpenTwoOutTheMoneyOrders(string symbolSW)
        {
            await OpenOutTheMoneyLong(symbolSW);

            await OpenOutTheMoneyShort(symbolSW);
        }

        /// <summary>
        /// Prices the buy through InstrumentHelper.GetLowestOutTheMoneyBuyPrice from the last
        /// price, and sizes it at that price. The minimum-value check then uses the order price,
        /// not the market price.
        /// </summary>
        public virtual async Task OpenOutTheMoneyLong(string symbolSW)
        {
            AccountInstrumentDTO accountInstrument;
            if (!_swExchange.TryGetAccountInstrument(symbolSW, out accountInstrument))
            {
                throw new Exception($"Could not find AccountInstrument {symbolSW} on Exchange {_swExchange.IBob.ExchangeName.ToString()}");
            }
            decimal lastPrice = await GetLastPrice(symbolSW);

            SWPlaceLimitOrder longOrder = new SWPlaceLimitOrder
            {
                SymbolSW = symbolSW,
                Price = InstrumentHelper.GetLowestOutTheMoneyBuyPrice(accountInstrument, lastPrice),
                Quantity = await GetMinQuantity(accountInstrument, InstrumentHelper.GetLowestOutTheMoneyBuyPrice(accountInstrument, lastPrice))
            };
            // In hedge mode the order has to name the long position side. In one-way mode it
            // targets the single net position.
            if (accountInstrument.HedgeMode)
            {
                longOrder.OrderSide = longOrder.BuySell.GetOrderSide(PositionSide.Long);
            }
            else
            {
                longOrder.OrderSide = longOrder.BuySell.GetOrderSide(PositionSide.Net);
            }
            // Post-only with good-till-cancelled keeps the order resting on the book instead of
            // trading against it.
            longOrder.PostOnly = true;
            longOrder.TimeInForce = TimeInForce.GTC;
            longOrder.AddOrderCreationSource(OrderCreationSource.Tester);
            await _swExchange.PlaceOrder(longOrder);
        }

        /// <summary>
        /// Mirror of OpenOutTheMoneyLong. The quantity is negated, so the short is carried as a
        /// negative amount, and it is priced with GetHighestOutTheMoneySellPrice.
        /// </summary>
        protected virtual async Task OpenOutTheMoneyShort(string symbolSW)
        {
            AccountInstrumentDTO accountInstrument;
            if (!_swExchange.TryGetAccountInstrument(symbolSW, out accountInstrument))
            {
                throw new Exception($"Could not find AccountInstrument {symbolSW} on Exchange {_swExchange.IBob.ExchangeName.ToString()}");
            }
            decimal lastPrice = await GetLastPrice(symbolSW);
            SWPlaceLimitOrder shortOrder = new SWPlaceLimitOrder
            {
                SymbolSW = symbolSW,
                Price = InstrumentHelper.GetHighestOutTheMoneySellPrice(accountInstrument, lastPrice),
                Quantity = Decimal.MinusOne * await GetMinQuantity(accountInstrument, InstrumentHelper.GetHighestOutTheMoneySellPrice(accountInstrument, lastPrice))
            };
            // Hedge mode targets the short side. One-way mode targets the net position, as for the
            // long.
            if (accountInstrument.HedgeMode)
            {
                shortOrder.OrderSide = shortOrder.BuySell.GetOrderSide(PositionSide.Short);
            }
            else
            {
                shortOrder.OrderSide = shortOrder.BuySell.GetOrderSide(PositionSide.Net);
            }
            shortOrder.PostOnly = true;
            shortOrder.TimeInForce = TimeInForce.GTC;
            shortOrder.AddOrderCreationSource(OrderCreationSource.Tester);
            await _swExchange.PlaceOrder(shortOrder);
        }

        /// <summary>
        /// The base version only logs that the test is not implemented. Subclasses override it and
        /// call the protected overload with a symbol.
        /// </summary>
        public virtual async Task OpenSmallPositionsUsingMarketOrders()
        {
            await _logger.Info($"Method OpenSmallPositionsUsingMarketOrders still needs to be implemented on Exchange {_swExchange.IBob.ExchangeName.ToString()}");
        }
        protected async Task OpenSmallPositionsUsingMarketOrders(string symbolSW)
        {
            AccountInstrumentDTO accountInstrument;
            if (!_swExchange.TryGetAccountInstrument(symbolSW, out accountInstrument))
            {
                throw new Exception($"Could not find AccountInstrument {symbolSW} on Exchange {_swExchange.IBob.ExchangeName.ToString()}");
            }
            decimal lastPrice = await GetLastPrice(symbolSW);
            // The quantity is sized at the last price, since a market order has no price of its
            // own.
            decimal quantity = await GetMinQuantity(accountInstrument, lastPrice);

            // In one-way mode only a buy is sent. In hedge mode a buy and a sell of equal size are
            // sent, so both a long and a short position open.
            if (!accountInstrument.HedgeMode)
            {
                SWPlaceMarketOrder longOrder = new SWPlaceMarketOrder
                {
                    SymbolSW = symbolSW,
                    Quantity = quantity,
                    OrderSide = BuySell.Buy.GetOrderSide(accountInstrument.HedgeMode)
                };
                longOrder.AddOrderCreationSource(OrderCreationSource.Tester);
                await _swExchange.PlaceOrder(longOrder);
            }
            else
            {
                SWPlaceMarketOrder longOrder = new SWPlaceMarketOrder
                {
                    SymbolSW = symbolSW,
                    Quantity = quantity,
                    OrderSide = BuySell.Buy.GetOrderSide(accountInstrument.HedgeMode)
                };
                longOrder.AddOrderCreationSource(OrderCreationSource.Tester);

                await _swExchange.PlaceOrder(longOrder);
                SWPlaceMarketOrder shortOrder = new SWPlaceMarketOrder
                {
                    SymbolSW = symbolSW,
                    Quantity = -quantity,
                    OrderSide = BuySell.Sell.GetOrderSide(accountInstrument.HedgeMode)
                };
                shortOrder.AddOrderCreationSource(OrderCreationSource.Tester);
                await _swExchange.PlaceOrder(shortOrder);
            }
        }
        /// <summary>
        /// The base version only logs that the test is not implemented. Subclasses supply the
        /// symbol through the protected overload.
        /// </summary>
        public virtual async Task OpenSmallPositionsUsingIntoTheMoneyIOCLimitOrders()
        {
            await _logger.Info($"Method OpenSmallPositionsUsingIntoTheMoneyIOCLimitOrders still needs to be implemented on Exchange {_swExchange.IBob.ExchangeName.ToString()}");
        }
        protected async Task OpenSmallPositionsUsingIntoTheMoneyIOCLimitOrders(string symbolSW)
        {
            AccountInstrumentDTO accountInstrument;
            if (!_swExchange.TryGetAccountInstrument(symbolSW, out accountInstrument))
            {
                throw new Exception($"Could not find AccountInstrument {symbolSW} on Exchange {_swExchange.IBob.ExchangeName.ToString()}");
            }
            decimal lastPrice = await GetLastPrice(symbolSW);
            decimal quantity = await GetMinQuantity(accountInstrument, lastPrice);

            if (!accountInstrument.HedgeMode)
            {
                // Priced into the book with immediate-or-cancel, and PostOnly off, so it can trade
                // at once. Any part that does not fill is not left resting.
                SWPlaceLimitOrder longOrder = new SWPlaceLimitOrder
                {
                    SymbolSW = symbolSW,
                    Quantity = quantity,
                    OrderSide = BuySell.Buy.GetOrderSide(accountInstrument.HedgeMode),
                    Price = InstrumentHelper.GetHighestIntoTheBookBuyPrice(accountInstrument, lastPrice),
                    TimeInForce = TimeInForce.IOC,
                    PostOnly = false
                };
                longOrder.AddOrderCreationSource(OrderCreationSource.Tester);
                await _swExchange.PlaceOrder(longOrder);
            }
            else
            {
                SWPlaceLimitOrder longOrder = new SWPlaceLimitOrder
                {
                    SymbolSW = symbolSW,
                    Quantity = quantity,
                    OrderSide = BuySell.Buy.GetOrderSide(accountInstrument.HedgeMode),
                    Price = InstrumentHelper.GetHighestIntoTheBookBuyPrice(accountInstrument, lastPrice),
                    TimeInForce = TimeInForce.IOC,
                    PostOnly = false
                };
                longOrder.AddOrderCreationSource(OrderCreationSource.Tester);
                await _swExchange.PlaceOrder(longOrder);

                // Sell leg for hedge mode, priced with GetLowestIntoTheBookSellPrice, with a
                // negative quantity like the other shorts.
                SWPlaceLimitOrder shortOrder = new SWPlaceLimitOrder
                {
                    SymbolSW = symbolSW,
                    Quantity = -quantity,
                    OrderSide = BuySell.Sell.GetOrderSide(accountInstrument.HedgeMode),
                    Price = InstrumentHelper.GetLowestIntoTheBookSellPrice(accountInstrument, lastPrice),
                    TimeInForce = TimeInForce.IOC,
                    PostOnly = false
                };
                shortOrder.AddOrderCreationSource(OrderCreationSource.Tester);
                await _swExchange.PlaceOrder(shortOrder);
            }
        }

        /// <summary>
        /// The base version only logs that the test is not implemented. Subclasses call the
        /// protected overload with a symbol.
        /// </summary>
        public virtual async Task TradeIntoSmallPositionUsingSmartTWAP()
        {
            await _logger.Info($"Method TradeIntoSmallPositionUsingSmartTWAP still needs to be implemented on Exchange {_swExchange.IBob.ExchangeName.ToString()}");
        }
        protected async Task TradeIntoSmallPositionUsingSmartTWAP(string symbolSW)
        {
            AccountInstrumentDTO accountInstrument;
            if (!_swExchange.TryGetAccountInstrument(symbolSW, out accountInstrument))
            {
                throw new Exception($"Could not find AccountInstrument {symbolSW} on Exchange {_swExchange.IBob.ExchangeName.ToString()}");
            }
            ApiKeyDTO apiKeyDTO = _swExchange.SWExchangeInfo.KeyDTO;
            ExecutionAlgoName algoName = ExecutionAlgoName.SmartTWAP;
            (bool success, ISessionAlgo algo, ExecutionAlgoParameters prms) = await _executionAlgoHelper.InstantiateSessionAlgo(algoName, apiKeyDTO.UniqueId);

            var lastPrice = await GetLastPrice(symbolSW);
            decimal? algoMinQuantityInDefaultQuantityCurrency = _executionAlgoHelper.GetMinQuantityForAlgoInDefaultQuantityCurrency(algoName, accountInstrument);
            decimal? instrumentMinValueInDefaultQuantityCurrency = await InstrumentHelper.GetMinimumValueInDefaultQuantityCurrency(_currencyConverter, accountInstrument, lastPrice);
            decimal? algoMinVallueInDefualtQuantityCurrency = _executionAlgoHelper.GetMinValueForAlgoInDefaultQuantityCurrency(algoName, instrumentMinValueInDefaultQuantityCurrency);
            // The order quantity is the larger of the algo's minimum quantity and its minimum
            // value, or 0 when both are null. For example, 0.01 and 0.02 give 0.02, while null and
            // 0.02 also give 0.02.
            decimal minValueInDefaultQuantityCurrency = default(decimal);
            if (algoMinQuantityInDefaultQuantityCurrency.HasValue)
            {
                minValueInDefaultQuantityCurrency = algoMinQuantityInDefaultQuantityCurrency.Value;
            }
            if (algoMinVallueInDefualtQuantityCurrency.HasValue)
            {
                if (algoMinVallueInDefualtQuantityCurrency.Value > minValueInDefaultQuantityCurrency)
                {
                    minValueInDefaultQuantityCurrency = algoMinVallueInDefualtQuantityCurrency.Value;
                }
            }

            // Instantiate the ExecutionAlgoParameters according to the name of the Algo
            _executionAlgoHelper.CreateAlgoParameters(ExecutionAlgoName.SmartTWAP, out prms);

            // Handle algo specific logic namely: setting paramaters, validation and instantiation
            if (prms is SmartTWAPParams)
            {
                // Buys over 300 seconds with a deviation of 0.05. The instrument's own minimum
                // value is passed separately, with 0 when it could not be computed.
                SmartTWAPParams smartTWAPParams = prms as SmartTWAPParams;

                // Set implementation specific parameters

                smartTWAPParams.OrderSide = BuySell.Buy.GetOrderSide(accountInstrument.HedgeMode);
                smartTWAPParams.ApiKeyDTO = apiKeyDTO;
                smartTWAPParams.TotalTimeSpanInSeconds = 300;
                smartTWAPParams.SymbolSW = accountInstrument.SymbolSW;
                smartTWAPParams.AccountInstrument = accountInstrument;
                smartTWAPParams.DeviationPercent = 0.05M;
                smartTWAPParams.ApiKeyDTO = _swExchange.SWExchangeInfo.KeyDTO;
                smartTWAPParams.TotalOrderQuantity = minValueInDefaultQuantityCurrency;
                smartTWAPParams.MinValueInDefaultQuantityCurrency = instrumentMinValueInDefaultQuantityCurrency.HasValue ? instrumentMinValueInDefaultQuantityCurrency.Value : decimal.Zero;
            }

            var ocs = OrderCreationSource.Tester;

            // The helper is cast to its concrete Engine type, so any other IExecutionAlgoHelper
            // implementation makes this cast throw.
            var result = await MITEVEX.Engine.Algos.Execution.SmartTWAP.Validate(prms, (Engine.Algos.Execution.ExecutionAlgoHelper)_executionAlgoHelper, ocs);
            // The first validation item that is more than a warning stops the run with its
            // message. The algo is created and started only when there is none.
            var retVal = result.Where(x => x.ValidationFeedbackType != MITEVEX.Models.EngineModels.Algos.Execution.ValidationFeedbackType.Warning).Select(x => x).FirstOrDefault();

            if (retVal != null)
            {
                throw new Exception(retVal.Message);
            }

            // Create must finish before Start, and both run only after validation returned no
            // blocking item.
            await algo.Create(prms, ocs);
            await algo.Start();
        }

        /// <summary>
        /// Returns the largest of three values: a floor of 0.00000001, the instrument's
        /// MinQuantity, and its MinValue converted to a quantity at orderPrice. For example,
        /// MinQuantity 0.001 and a converted MinValue of 0.0025 give 0.0025.
        /// </summary>
        protected async Task<decimal> GetMinQuantity(ISWInstrument instrument, decimal orderPrice)
        {
            decimal minQty = 0.00000001M; //Default minimum quantity that can be used to open a position on any exchange

            // One first object is the MinQuantity
            if (instrument.MinQuantity.HasValue)
            {
                minQty = instrument.MinQuantity.Value;
            }
            // Second object is the MinValue (Translated into the MinQuantity)
            decimal? minValueInQuantity = default(decimal?);
            // The conversion runs only when the instrument has a MinValue. Its result can still be
            // null, and then the MinQuantity or the floor is kept.
            if (instrument.MinValue.HasValue)
            {
                minValueInQuantity = await InstrumentHelper.GetMinimumValueInDefaultQuantityCurrency(_currencyConverter, instrument, orderPrice);
            }
            if (minValueInQuantity.HasValue)
            {
                if (minValueInQuantity.Value > minQty)
                {
                    minQty = minValueInQuantity.Value;
                }
            }

            return minQty;
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// Each kind appears once, however many tradeable instruments share it.
        /// </summary>
        protected List<ExchangeInstrumentKind> GetTradeableExchangeInstrumentKindsFromSWInstruments()
        {
            return _swExchange.IBob.GetSWInstruments().Where(x => x.SWInstrumentTradeable).Select(y => y.ExchangeInstrumentKind).Distinct().ToList();
        }

        /// <summary>
        /// Samples with replacement over all tradeable symbols, so duplicates are possible. With no
        /// tradeable symbols, Next(0) returns 0 and indexing the empty list throws
        /// ArgumentOutOfRangeException. Passing 0 returns an empty list.
        /// </summary>
        protected List<string> GetRandomInstruments(int numberOfInstruments)
        {
            List<string> retVal = new List<string>();
            List<string> tradeableSWInstruments = _swExchange.IBob.GetSWInstruments().Where(x => x.SWInstrumentTradeable).Select(y => y.SymbolSW).ToList();
            for (int i = 0; i < numberOfInstruments; i++)
            {
                retVal.Add(tradeableSWInstruments[Random.Shared.Next(tradeableSWInstruments.Count)]);
            }
            return retVal;
        }

        /// <summary>
        /// Same sampling as the other overload, limited to one ExchangeInstrumentKind. It throws
        /// the same way when that kind has no tradeable symbols.
        /// </summary>
        protected List<string> GetRandomInstruments(int numberOfInstruments, ExchangeInstrumentKind eik)
        {
            List<string> retVal = new List<string>();
            List<string> tradeableSWInstruments = _swExchange.IBob.GetSWInstruments().Where(x => x.SWInstrumentTradeable && x.ExchangeInstrumentKind == eik).Select(y => y.SymbolSW).ToList();
            for (int i = 0; i < numberOfInstruments; i++)
            {
                retVal.Add(tradeableSWInstruments[Random.Shared.Next(tradeableSWInstruments.Count)]);
            }
            return retVal;
        }
        #endregion

        #region Disposal methods
        /// <summary>
        /// Subclasses decide what to release. The base class itself does not dispose its semaphore.
        /// </summary>
        public abstract void Dispose();
        #endregion
    }
}
