/*
 * Watches the full order books of one spot instrument on each of two exchange accounts. Whenever
 * either book updates, it searches for a pair of fill-or-kill limit orders that buys on one
 * account and sells on the other for a net gain. HandleOrderBook stores each incoming snapshot in
 * its slot and starts NewOrderBookArrived on a background task. That task rebuilds cumulative
 * depth for both books and runs up to four searches: one against bare taker fees in either
 * direction, one per fixed direction limited by balances and a profit threshold, and one limited
 * to each holding's surplus over half its account's total. Each search runs only while its
 * subscriber set is non-empty, and its result is enqueued into a buffer whose callback awaits
 * every subscriber in turn. The constructor validates the instruments, Init starts the order book
 * subscriptions, and Dispose removes them.
 */
using ConcurrentCollections;
using log4net;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.Buffers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MITEVEX.Engine.Exchanges.AltCoinTrader;
using MITEVEX.Models.EngineModels;
using MITEVEX.Engine.ServicePackages;

using System.Linq;
using MITEVEX.Engine.Time;
using MITEVEX.WebService.Models;
using MessagePack;
using Microsoft.IdentityModel.Tokens;

namespace MITEVEX.Engine.Algos.Bots.OLD
{
    /// <summary>
    /// Holds two accounts, the instrument code traded on each, their taker fees, the thresholds and
    /// the latest snapshot per account. The order book callbacks write the snapshot fields and the
    /// background calculation tasks read them without any locking, so NewOrderBookArrived copies
    /// the references into locals before using them.
    /// </summary>
    public class VanillaArbitrageAlgo : IDisposable
    {
        /// <summary>
        /// Used only to log exceptions caught in NewOrderBookArrived.
        /// </summary>
        private ILogger _logger;
        /// <summary>
        /// Supplies the buffer manager used in the constructor and the sleep helper used by both
        /// the constructor and Dispose.
        /// </summary>
        private readonly AlgosServicePackage _algosServicePackage;

        /// <summary>
        /// The order builders pick the symbol for an order by comparing its account reference with
        /// this field, so orders for this account always carry _swInstrumentCode1 and orders for
        /// the other account carry _swInstrumentCode2.
        /// </summary>
        private ISWExchange _account1;
        private ISWExchange _account2;
        
        /// <summary>
        /// Looked up in each account's bob at construction and compared with an incoming snapshot's
        /// SymbolSW to decide which slot it fills.
        /// </summary>
        private string _swInstrumentCode1;
        private string _swInstrumentCode2;
        
        /// <summary>
        /// Fees are fractions of notional and are applied multiplicatively in the fee-only search.
        /// A fee of 0.001 turns a sale at 100 into 99.9 and a purchase at 100 into 100.1.
        /// </summary>
        private decimal _account1TakerFee;
        private decimal _account2TakerFee;

        /// <summary>
        /// Resolved in the constructor. They supply the currencies used for balance lookups and the
        /// quantity currency type sent with the order book subscriptions.
        /// </summary>
        private SWInstrumentDTO _swInstrument1;
        private SWInstrumentDTO _swInstrument2;

        /// <summary>
        /// Direction 1 buys on account 1 and sells on account 2, and direction 2 does the reverse.
        /// Half of each threshold is added to each leg's fee. The value is read afresh on every
        /// recalculation, so a change made through the setter applies from the next snapshot.
        /// </summary>
        public decimal ProfitThresholdDirection1 { get; set; }
        public decimal ProfitThresholdDirection2 { get; set; }
        /// <summary>
        /// Margin for the rebalancing search, split in half across the two legs in the same way as
        /// the profit thresholds.
        /// </summary>
        private decimal _rebalanceThreshold;
        
        /// <summary>
        /// Each field stays null until a matching snapshot arrives, and no search runs until both
        /// are set.
        /// </summary>
        private OrderBookSnapshot _orderBook1Snapshot;
        private OrderBookSnapshot _orderBook2Snapshot;
        /// <summary>
        /// One buffer per result kind. NewOrderBookArrived enqueues into them, and each buffer's
        /// callback is the matching PassAlong method, so subscribers are reached only through a
        /// buffer.
        /// </summary>
        private SWBuffer<PlaceAccountLimitOrderEventArgs> _ordersThatExceedCostsBuffer;
        private SWBuffer<PlaceAccountLimitOrderEventArgs> _ordersThatAreProfitableDirection1Buffer;
        private SWBuffer<PlaceAccountLimitOrderEventArgs> _ordersThatAreProfitableDirection2Buffer;
        private SWBuffer<PlaceAccountLimitOrderEventArgs> _rebalanceOrdersBuffer;

        /// <summary>
        /// Subscriber callbacks per result kind, kept in concurrent sets. Whether a set is empty
        /// decides whether NewOrderBookArrived runs the matching search. Delegates compare equal by
        /// target and method, so registering the same handler twice keeps one entry, and an
        /// equivalent delegate removes it.
        /// </summary>
        private ConcurrentHashSet<Func<PlaceAccountLimitOrderEventArgs, Task>> _ordersThatExceedCostsSubscribers = new();
        private ConcurrentHashSet<Func<PlaceAccountLimitOrderEventArgs, Task>> _ordersThatAreProfitableDirection1Subscribers = new();
        private ConcurrentHashSet<Func<PlaceAccountLimitOrderEventArgs, Task>> _ordersThatAreProfitableDirection2Subscribers = new();
        private ConcurrentHashSet<Func<PlaceAccountLimitOrderEventArgs, Task>> _rebalanceOrdersSubscribers = new();

        /// <summary>
        /// Stores the settings, keeps the machine awake, creates the four result buffers and then
        /// validates both instruments. Any failed check throws, but only after PreventComputerSleep
        /// and the buffer creation have already run.
        /// </summary>
        public VanillaArbitrageAlgo(ISWExchange account1, ISWExchange account2, string swInstrumentCode1,
            string swInstrumentCode2, decimal account1TakerFee, decimal account2TakerFee, decimal profitThresholdDirection1, 
            decimal profitThresholdDirection2, decimal rebalanceThreshold, AlgosServicePackage algosServicePackage)
        {
            _logger = algosServicePackage.Logger;
            _algosServicePackage = algosServicePackage;
            _account1 = account1;
            _account2 = account2;
            _swInstrumentCode1 = swInstrumentCode1;
            _swInstrumentCode2 = swInstrumentCode2;
            _account1TakerFee = account1TakerFee;
            _account2TakerFee = account2TakerFee;
            ProfitThresholdDirection1 = profitThresholdDirection1;
            ProfitThresholdDirection2 = profitThresholdDirection2;
            _rebalanceThreshold = rebalanceThreshold;
            // Undone by AllowComputerSleep in Dispose.
            algosServicePackage.SleepHelper.PreventComputerSleep();
            
            // Each buffer gets the PassAlong method for its kind as callback. The numeric setting
            // is 250 for the cost and rebalance buffers and 20 for the two directional buffers,
            // and the string is a label passed to the buffer manager.
            _ordersThatExceedCostsBuffer = _algosServicePackage.BufferManager.CreateLastItemBuffer<PlaceAccountLimitOrderEventArgs>(
                PassAlongOrdersThatExceedCosts,
                250, "OrdersThatExceedCosts");
            
            _ordersThatAreProfitableDirection1Buffer = _algosServicePackage.BufferManager.CreateLastItemBuffer<PlaceAccountLimitOrderEventArgs>(
                PassAlongOrdersThatAreProfitableDirection1,
                20, "OrdersThatExceedCosts");

            _ordersThatAreProfitableDirection2Buffer = _algosServicePackage.BufferManager.CreateLastItemBuffer<PlaceAccountLimitOrderEventArgs>(
                PassAlongOrdersThatAreProfitableDirection2,
                20, "OrdersThatExceedCosts");

            _rebalanceOrdersBuffer = _algosServicePackage.BufferManager.CreateLastItemBuffer<PlaceAccountLimitOrderEventArgs>(
                PassAlongRebalanceOrders,
                250, "OrdersThatExceedCosts");
            
            // Both codes must resolve in their own account's bob. The lookups fill _swInstrument1
            // and _swInstrument2, which Init, GetAccountBalances, the balance lookups and Dispose
            // read.
            if (!_account1.IBob.TryGetSWInstrument(_swInstrumentCode1, out _swInstrument1))
            {
                throw new Exception("VanillaArbitrageAlgo could not find SWInstrumentCode " + _swInstrumentCode1 + " in Bob. Algo not initialized.");
            }

            if (!_account2.IBob.TryGetSWInstrument(_swInstrumentCode2, out _swInstrument2))
            {
                throw new Exception("VanillaArbitrageAlgo could not find SWInstrumentCode " + _swInstrumentCode2 + " in Bob. Algo not initialized.");
            }

            // Resolves the currency in which each instrument's quantities are counted, using the
            // instrument's DefaultQuantityCurrencyType. Any type other than base or quote currency
            // throws.
            string quantityUnit1;
            if (_swInstrument1.DefaultQuantityCurrencyType == CurrencyType.BaseCurrency)
            {
                quantityUnit1 = _swInstrument1.BaseCurrency;
            }
            else if (_swInstrument1.DefaultQuantityCurrencyType == CurrencyType.QuoteCurrency)
            {
                quantityUnit1 = _swInstrument1.QuoteCurrency;
            }
            else
            {
                throw new Exception("Unknown DefaultQuantityUnit for _swInstrument1 in VanillaArbitrageAlgo.");
            }

            string quantityUnit2;
            if (_swInstrument2.DefaultQuantityCurrencyType == CurrencyType.BaseCurrency)
            {
                quantityUnit2 = _swInstrument2.BaseCurrency;
            }
            else if (_swInstrument2.DefaultQuantityCurrencyType == CurrencyType.QuoteCurrency)
            {
                quantityUnit2 = _swInstrument2.QuoteCurrency;
            }
            else
            {
                throw new Exception("Unknown DefaultQuantityUnit for _swInstrument2 in VanillaArbitrageAlgo.");
            }
            
            // Sizes from both books are mixed in the same min, sum and average calculations and
            // placed unchanged on both order legs. Both instruments must therefore count quantity
            // in the same currency string.
            if (quantityUnit1 != quantityUnit2)
            {
                throw new Exception(
                    "Default QuantityUnit mismatch in VanillaArbitrageAlgo. This will result in incorrect quantities being traded. Ask a developer to write code to handle this quantity mismatch.");
            }

            // Both instruments must be spot. The balance caps treat an order size directly as an
            // amount of a held currency.
            if (_swInstrument1.InstrumentKind != InstrumentKind.Spot || _swInstrument2.InstrumentKind != InstrumentKind.Spot)
            {
                throw new Exception(
                    "VanillaArbitrageAlgo currently only caters for spot instruments. Trade quantity calculations will have to be done differently for levered instruments.");
            }
        }

        /// <summary>
        /// Callback of the rebalance buffer. It awaits each subscriber in turn with the same args,
        /// so a slow subscriber delays the rest. An exception from one subscriber propagates out,
        /// and the subscribers after it miss that event.
        /// </summary>
        private async Task PassAlongRebalanceOrders(PlaceAccountLimitOrderEventArgs args)
        {
            foreach (Func<PlaceAccountLimitOrderEventArgs, Task> func in _rebalanceOrdersSubscribers)
            {
                await func(args);
            }
        }

        /// <summary>
        /// Same sequential fan-out as PassAlongRebalanceOrders, for direction 2 results.
        /// </summary>
        private async Task PassAlongOrdersThatAreProfitableDirection2(PlaceAccountLimitOrderEventArgs args)
        {
            foreach (Func<PlaceAccountLimitOrderEventArgs, Task> func in _ordersThatAreProfitableDirection2Subscribers)
            {
                await func(args);
            }
        }

        /// <summary>
        /// Same sequential fan-out, for direction 1 results.
        /// </summary>
        private async Task PassAlongOrdersThatAreProfitableDirection1(PlaceAccountLimitOrderEventArgs args)
        {
            foreach (Func<PlaceAccountLimitOrderEventArgs, Task> func in _ordersThatAreProfitableDirection1Subscribers)
            {
                await func(args);
            }
        }
        
        /// <summary>
        /// Same sequential fan-out, for the fee-only search results.
        /// </summary>
        private async Task PassAlongOrdersThatExceedCosts(PlaceAccountLimitOrderEventArgs args)
        {
            foreach (Func<PlaceAccountLimitOrderEventArgs, Task> func in _ordersThatExceedCostsSubscribers)
            {
                await func(args);
            }
        }
        
        
        
        /// <summary>
        /// Subscribe adds the callback and any other SWSubscribeType value removes it; removing an
        /// absent callback does nothing. While this set is non-empty, every recalculation runs the
        /// rebalancing search.
        /// </summary>
        public void SubscribeToRebalanceOrders(SWSubscribeType subscribeType, Func<PlaceAccountLimitOrderEventArgs, Task> callback)
        {
            if (subscribeType==SWSubscribeType.Subscribe)
            {
                _rebalanceOrdersSubscribers.Add(callback);   
            }
            else
            {
                _rebalanceOrdersSubscribers.TryRemove(callback);
            }
        }
        
        /// <summary>
        /// Adds or removes a direction 1 callback. A non-empty set enables the direction 1 search,
        /// which needs balance rows for both accounts.
        /// </summary>
        public void SubscribeToOrdersProfitableDirection1(SWSubscribeType subscribeType, Func<PlaceAccountLimitOrderEventArgs, Task> callback)
        {
            if (subscribeType==SWSubscribeType.Subscribe)
            {
                _ordersThatAreProfitableDirection1Subscribers.Add(callback);   
            }
            else
            {
                _ordersThatAreProfitableDirection1Subscribers.TryRemove(callback);
            }
        }
        
        /// <summary>
        /// Adds or removes a direction 2 callback, enabling the mirror-image search.
        /// </summary>
        public void SubscribeToOrdersProfitableDirection2(SWSubscribeType subscribeType, Func<PlaceAccountLimitOrderEventArgs, Task> callback)
        {
            if (subscribeType==SWSubscribeType.Subscribe)
            {
                _ordersThatAreProfitableDirection2Subscribers.Add(callback);   
            }
            else
            {
                _ordersThatAreProfitableDirection2Subscribers.TryRemove(callback);
            }
        }

        /// <summary>
        /// Adds or removes a callback for the fee-only search, which uses no balances.
        /// </summary>
        public void SubscribeToOrdersThatExceedCost(SWSubscribeType subscribeType, Func<PlaceAccountLimitOrderEventArgs, Task> callback)
        {
            if (subscribeType==SWSubscribeType.Subscribe)
            {
                _ordersThatExceedCostsSubscribers.Add(callback);   
            }
            else
            {
                _ordersThatExceedCostsSubscribers.TryRemove(callback);
            }
        }

        /// <summary>
        /// Registers HandleOrderBook for full order book updates on both accounts, using the
        /// instruments resolved by the constructor. Nothing is calculated until this has been
        /// called. Any exception is caught and discarded, so the caller gets no sign of it, and a
        /// throw on the first subscription leaves the second account unsubscribed.
        /// </summary>
        public async Task Init()
        {
            try
            {
                if (_account1!=null)
                {
                    await _account1.IBob.SubscribeToSWFullOrderBook(SWSubscribeType.Subscribe, _swInstrumentCode1,
                        new SWOrderBookSubscription(HandleOrderBook, _swInstrument1, _swInstrument1.DefaultQuantityCurrencyType));
                }

                if (_account2!=null)
                {
                    await _account2.IBob.SubscribeToSWFullOrderBook(SWSubscribeType.Subscribe, _swInstrumentCode2,
                        new SWOrderBookSubscription(HandleOrderBook, _swInstrument2, _swInstrument2.DefaultQuantityCurrencyType));
                }
            }
            catch (Exception ex)
            {
            }
        }
        
        /// <summary>
        /// Order book callback for both subscriptions. It routes the snapshot to slot 1 or 2 by
        /// exchange name and SW symbol, then hands the recalculation to a background task and
        /// returns at once. A snapshot matching neither slot stores nothing but still triggers a
        /// recalculation on the stored snapshots. If both accounts share exchange name and symbol,
        /// slot 1 takes every snapshot.
        /// </summary>
        public Task HandleOrderBook(OrderBookSnapshot obs)
        {
            if (obs.ExchangeName == _account1.SWExchangeInfo.KeyDTO.ExchangeName
                && obs.SymbolSW == _swInstrumentCode1)
            {
                _orderBook1Snapshot = obs;
                if (_orderBook1Snapshot==null)
                    return Task.CompletedTask;
            }
            else if (obs.ExchangeName == _account2.SWExchangeInfo.KeyDTO.ExchangeName
                     && obs.SymbolSW == _swInstrumentCode2)
            {
                _orderBook2Snapshot = obs;
                if (_orderBook2Snapshot==null)
                    return Task.CompletedTask;
            }
            
            // CESE 
            AltCoinTraderBob bobCESE = null;
            // Looks for a bob of the exchange-specific type on either account. Account 1 is
            // checked by exchange name and cast directly; account 2 is type-tested, which yields
            // null when it is some other type.
            if (_account1.IBob.ExchangeName == ExchangeName.AltCoinTrader)
            {
                bobCESE = (AltCoinTraderBob)_account1.IBob;
            }
            else
            {
                bobCESE = _account2.IBob as AltCoinTraderBob;
            }

            // When that bob's market data provider records the last fetch for this exchange symbol
            // as unsuccessful, no recalculation is started; the snapshot has already been stored
            // by then. A symbol with no entry in the map, or no such bob at all, lets the
            // recalculation proceed.
            if ((bobCESE!=null) && 
                bobCESE.MarketDataProvider.SuccessfullLastOrderbookFetch.TryGetValue(obs.SymbolExchange, out var success)
                && !success)
            {
                return Task.CompletedTask;
            }
            
            // Do not await!
            _ = Task.Run(async () =>
            {
                await NewOrderBookArrived();
            });
            
            return Task.CompletedTask;
        }

        /// <summary>
        /// Recomputes every subscribed result from the current pair of snapshots and enqueues one
        /// event per result kind. A missing balance row makes the method return before anything is
        /// enqueued for this snapshot, including results already computed in this run. Every
        /// exception is caught and sent to _logger.
        /// </summary>
        private async Task NewOrderBookArrived()
        {
            try
            {
                if (_orderBook1Snapshot == null || _orderBook2Snapshot==null)  return;
                
                // Frozen variables to prevent them changing while we are doing calculations
                OrderBookSnapshot orderBook1Snapshot = _orderBook1Snapshot;
                OrderBookSnapshot orderBook2Snapshot = _orderBook2Snapshot;
                
                // The searches treat index 0 as the first level filled and each later index as the
                // next one. They therefore rely on the snapshot's entry order as the fill order,
                // which ConstructCumulativeOrderBook keeps.
                List<OrderBookEntryHelper> cumulativeBidsOrderBook1 = ConstructCumulativeOrderBook(orderBook1Snapshot.Bids);
                List<OrderBookEntryHelper> cumulativeOffersOrderBook1 = ConstructCumulativeOrderBook(orderBook1Snapshot.Offers);
                List<OrderBookEntryHelper> cumulativeBidsOrderBook2 = ConstructCumulativeOrderBook(orderBook2Snapshot.Bids);
                List<OrderBookEntryHelper> cumulativeOffersOrderBook2 = ConstructCumulativeOrderBook(orderBook2Snapshot.Offers);
                
                // Fee-only search. It first tries selling on account 1 into book 1's bids while
                // buying on account 2 from book 2's offers, and tries the reverse only if that
                // finds nothing profitable. Both calls assign a fresh list and PnL through their
                // out parameters, so the reverse attempt replaces the empty result of the first.
                // No balance or threshold limits this search.
                List<SWPlaceAccountLimitOrder> ordersThatExceedCosts = new List<SWPlaceAccountLimitOrder>();
                decimal ordersThatExceedCostsExpectedPnLBps = 0;
                if (!_ordersThatExceedCostsSubscribers.IsNullOrEmpty())
                {
                    if (!CompareOrderBooks(cumulativeBidsOrderBook1, cumulativeOffersOrderBook2,
                            _account1, _account2,
                            _account1TakerFee, _account2TakerFee,
                            out ordersThatExceedCosts, out ordersThatExceedCostsExpectedPnLBps))
                    {
                        CompareOrderBooks(cumulativeBidsOrderBook2, cumulativeOffersOrderBook1, _account2,
                            _account1,
                            _account2TakerFee, _account1TakerFee,
                            out ordersThatExceedCosts, out ordersThatExceedCostsExpectedPnLBps);
                    }
                }
                
                

                // Direction 1 buys on account 1 from book 1's offers and sells on account 2 into
                // book 2's bids. It therefore needs account 2's holding of instrument 2's base
                // currency and account 1's holding of instrument 1's quote currency.
                List<SWPlaceAccountLimitOrder> profitableOrdersDirection1 = new List<SWPlaceAccountLimitOrder>();
                decimal profitableOrdersDirection1ExpectedPnLBps = 0;
                if (!_ordersThatAreProfitableDirection1Subscribers.IsNullOrEmpty())
                {
                    // Balances are fetched separately for each search. SWBalanceDTO.BaseCurrency
                    // names the currency a row holds, as GetAccountBalances fills it, which is why
                    // quote currencies are matched against that field.
                    List<SWBalanceDTO> accountBalances = GetAccountBalances();
                         SWBalanceDTO balanceAvailableToSellOnAccount2 = accountBalances.Where(b =>
                            b.ApiKeyUniqueId == _account2.SWExchangeInfo.KeyDTO.UniqueId &&
                            b.BaseCurrency == _swInstrument2.BaseCurrency).FirstOrDefault();
                    // A missing row ends the whole recalculation, including the searches and
                    // enqueues that follow.
                    if (balanceAvailableToSellOnAccount2 == null)
                    {
                        return;
                    }
                    
                    SWBalanceDTO balanceAvailableToBuyOnAccount1 = accountBalances.Where(b =>
                            b.ApiKeyUniqueId == _account1.SWExchangeInfo.KeyDTO.UniqueId &&
                            b.BaseCurrency == _swInstrument1.QuoteCurrency).FirstOrDefault();
                    if (balanceAvailableToBuyOnAccount1 == null)
                    {
                        return;
                    }

                    // Each leg's threshold is its fee plus half the profit threshold. With fees of
                    // 0.001 and ProfitThresholdDirection1 of 0.002, each leg uses 0.002. A sale at
                    // 100.5 against a purchase at 100 then nets 100.5*0.998 - 100*1.002 = 100.299
                    // - 100.2 = 0.099 per unit, which qualifies.
                    CompareOrderBooksAndLimitOrderQuantitiesByBalances(cumulativeBidsOrderBook2, cumulativeOffersOrderBook1, 
                        balanceAvailableToSellOnAccount2, balanceAvailableToBuyOnAccount1,
                        _account2, _account1,
                        _account2TakerFee + (ProfitThresholdDirection1/2), _account1TakerFee + (ProfitThresholdDirection1/2),
                        out profitableOrdersDirection1, out profitableOrdersDirection1ExpectedPnLBps);
                }
                
                // Direction 2 is the mirror image: it buys on account 2 from book 2's offers with
                // account 2's quote holding and sells account 1's base holding into book 1's bids.
                List<SWPlaceAccountLimitOrder> profitableOrdersDirection2 = new List<SWPlaceAccountLimitOrder>();
                decimal profitableOrdersDirection2ExpectedPnLBps = 0;
                if (!_ordersThatAreProfitableDirection2Subscribers.IsNullOrEmpty())
                {
                    List<SWBalanceDTO> accountBalances = GetAccountBalances();
                    SWBalanceDTO balanceAvailableToSellOnAccount1 = accountBalances.Where(b =>
                        b.ApiKeyUniqueId == _account1.SWExchangeInfo.KeyDTO.UniqueId &&
                        b.BaseCurrency == _swInstrument1.BaseCurrency).FirstOrDefault();
                    if (balanceAvailableToSellOnAccount1 == null)
                    {
                        return;
                    }
                    
                    SWBalanceDTO balanceAvailableToBuyOnAccount2 = accountBalances.Where(b =>
                        b.ApiKeyUniqueId == _account2.SWExchangeInfo.KeyDTO.UniqueId &&
                        b.BaseCurrency == _swInstrument2.QuoteCurrency).FirstOrDefault();
                    if (balanceAvailableToBuyOnAccount2 == null)
                    {
                        return;
                    }

                    CompareOrderBooksAndLimitOrderQuantitiesByBalances(cumulativeBidsOrderBook1, cumulativeOffersOrderBook2, 
                        balanceAvailableToSellOnAccount1, balanceAvailableToBuyOnAccount2, 
                        _account1, _account2,
                        _account1TakerFee + (ProfitThresholdDirection2/2), _account2TakerFee + (ProfitThresholdDirection2/2),
                        out profitableOrdersDirection2, out profitableOrdersDirection2ExpectedPnLBps);
                }

                // Rebalancing search. Each leg is capped by the part of a holding whose
                // UserCurrency_WalletBalance exceeds half of the account's summed
                // UserCurrency_WalletBalance. It first tries selling base on account 1 and buying
                // on account 2, then the reverse.
                List<SWPlaceAccountLimitOrder> rebalanceOrders = new List<SWPlaceAccountLimitOrder>();
                decimal rebalanceOrdersExpectedPnLBps = 0;
                if (!_rebalanceOrdersSubscribers.IsNullOrEmpty())
                {
                    List<SWBalanceDTO> accountBalances = GetAccountBalances();

                    // Sums over this account's rows only, which cover just the instruments'
                    // currencies from GetAccountBalances. Sum over nullable decimals skips null
                    // values.
                    decimal? totalAvailableForTradingOnAccount1 = accountBalances
                        .Where(b => b.ApiKeyUniqueId == _account1.SWExchangeInfo.KeyDTO.UniqueId)
                        .Sum(b => b.UserCurrency_WalletBalance);

                    if (totalAvailableForTradingOnAccount1 == null)
                    {
                        return;
                    }

                    decimal totalAvailableForTradingOnAccount1To50pct = totalAvailableForTradingOnAccount1.Value / 2;
                    
                    SWBalanceDTO balanceAvailableToSellBase1OnAccount1 = accountBalances.Where(b =>
                        b.ApiKeyUniqueId == _account1.SWExchangeInfo.KeyDTO.UniqueId &&
                        b.BaseCurrency == _swInstrument1.BaseCurrency).FirstOrDefault();
                    if (balanceAvailableToSellBase1OnAccount1 == null)
                    {
                        return;
                    }

                    // Works on a copy so the scaling below leaves the row in accountBalances
                    // unchanged, since later lookups in this run read that list. Only the listed
                    // fields are copied, so BaseCurrency_Available, which the comparison prefers
                    // when it is set, is not carried over.
                    SWBalanceDTO balanceAvailableToSellBase1OnAccount1To50pct = new SWBalanceDTO()
                    {
                        ExchangeName = balanceAvailableToSellBase1OnAccount1.ExchangeName,
                        ExchangeSite = balanceAvailableToSellBase1OnAccount1.ExchangeSite,
                        AccountName = balanceAvailableToSellBase1OnAccount1.AccountName,
						ApiKeyUniqueId = balanceAvailableToSellBase1OnAccount1.ApiKeyUniqueId,
                        BaseCurrency = balanceAvailableToSellBase1OnAccount1.BaseCurrency,
                        BaseCurrency_WalletBalance = balanceAvailableToSellBase1OnAccount1.BaseCurrency_WalletBalance,
                        UserCurrency_WalletBalance = balanceAvailableToSellBase1OnAccount1.UserCurrency_WalletBalance,
                    };

                    // A missing user-currency value counts as zero. For a non-negative total, zero
                    // minus half is never positive, so the holding is then capped at zero units.
                    if (!balanceAvailableToSellBase1OnAccount1To50pct.UserCurrency_WalletBalance.HasValue)
                    {
                        balanceAvailableToSellBase1OnAccount1To50pct.UserCurrency_WalletBalance = 0;
                    }
                    
                    // Converts the holding's value above half the account total into a
                    // proportional base amount. With a total of 1000 (half 500) and a holding
                    // worth 700 with 7 units, the excess is 200 and 7*200/700 = 2 units may be
                    // sold. A holding worth 400 has no excess and yields 0.
                    decimal amountOfUserCurrencyToSubtract = balanceAvailableToSellBase1OnAccount1To50pct.UserCurrency_WalletBalance.Value 
                                                                    - totalAvailableForTradingOnAccount1To50pct;

                    if (amountOfUserCurrencyToSubtract > 0)
                    {
                        balanceAvailableToSellBase1OnAccount1To50pct.BaseCurrency_WalletBalance = 
                            balanceAvailableToSellBase1OnAccount1To50pct.BaseCurrency_WalletBalance * amountOfUserCurrencyToSubtract
                            / balanceAvailableToSellBase1OnAccount1To50pct.UserCurrency_WalletBalance.Value;
                    }
                    else
                    {
                        balanceAvailableToSellBase1OnAccount1To50pct.BaseCurrency_WalletBalance = 0;
                    }

                    // Same half-of-total step for account 2, whose quote holding caps the buy leg
                    // of the first rebalancing attempt.
                    decimal? totalAvailableForTradingOnAccount2 = accountBalances
                        .Where(b => b.ApiKeyUniqueId == _account2.SWExchangeInfo.KeyDTO.UniqueId)
                        .Sum(b => b.UserCurrency_WalletBalance);

                    if (totalAvailableForTradingOnAccount2 == null)
                    {
                        return;
                    }

                    decimal totalAvailableForTradingOnAccount2To50pct = totalAvailableForTradingOnAccount2.Value / 2;
                    
                    SWBalanceDTO balanceAvailableToBuyQuote2OnAccount2 = accountBalances.Where(b =>
                        b.ApiKeyUniqueId == _account2.SWExchangeInfo.KeyDTO.UniqueId &&
                        b.BaseCurrency == _swInstrument2.QuoteCurrency).FirstOrDefault();
                    if (balanceAvailableToBuyQuote2OnAccount2 == null)
                    {
                        return;
                    }

                    SWBalanceDTO balanceAvailableToBuyQuote2OnAccount2To50pct = new SWBalanceDTO()
                    {
                        ExchangeName = balanceAvailableToBuyQuote2OnAccount2.ExchangeName,
                        ExchangeSite = balanceAvailableToBuyQuote2OnAccount2.ExchangeSite,
                        AccountName = balanceAvailableToBuyQuote2OnAccount2.AccountName,
						ApiKeyUniqueId = balanceAvailableToBuyQuote2OnAccount2.ApiKeyUniqueId,
                        BaseCurrency = balanceAvailableToBuyQuote2OnAccount2.BaseCurrency,
                        BaseCurrency_WalletBalance = balanceAvailableToBuyQuote2OnAccount2.BaseCurrency_WalletBalance,
                        UserCurrency_WalletBalance = balanceAvailableToBuyQuote2OnAccount2.UserCurrency_WalletBalance,
                    };

                    if (!balanceAvailableToBuyQuote2OnAccount2To50pct.UserCurrency_WalletBalance.HasValue)
                    {
                        balanceAvailableToBuyQuote2OnAccount2To50pct.UserCurrency_WalletBalance = 0;
                    }
                    
                    // With an account 2 total of 2000 (half 1000) and a quote holding worth 1300
                    // that holds 26000 units, the excess is 300 and 26000*300/1300 = 6000 units
                    // may be spent.
                    decimal amount2OfUserCurrencyToSubtract = balanceAvailableToBuyQuote2OnAccount2To50pct.UserCurrency_WalletBalance.Value 
                                                                    - totalAvailableForTradingOnAccount2To50pct;

                    if (amount2OfUserCurrencyToSubtract > 0)
                    {
                        balanceAvailableToBuyQuote2OnAccount2To50pct.BaseCurrency_WalletBalance = 
                            balanceAvailableToBuyQuote2OnAccount2To50pct.BaseCurrency_WalletBalance * amount2OfUserCurrencyToSubtract
                            / balanceAvailableToBuyQuote2OnAccount2To50pct.UserCurrency_WalletBalance.Value;
                    }
                    else
                    {
                        balanceAvailableToBuyQuote2OnAccount2To50pct.BaseCurrency_WalletBalance = 0;
                    }
                    
                    // Sells account 1's surplus base into book 1's bids while buying on account 2
                    // with its surplus quote. The rebalance threshold is split across the legs
                    // like the profit thresholds. The reverse direction below is computed only
                    // when this attempt finds nothing.
                    if (!CompareOrderBooksAndLimitOrderQuantitiesByBalances(cumulativeBidsOrderBook1, cumulativeOffersOrderBook2, 
                            balanceAvailableToSellBase1OnAccount1To50pct, balanceAvailableToBuyQuote2OnAccount2To50pct, 
                            _account1, _account2,
                            _account1TakerFee + (_rebalanceThreshold/2), _account2TakerFee + (_rebalanceThreshold/2),
                            out rebalanceOrders, out rebalanceOrdersExpectedPnLBps))
                    {
                        
                        
                        // Reverse attempt: account 2's surplus base holding caps the sell leg.
                        SWBalanceDTO balanceAvailableToSellBase2OnAccount2 = accountBalances.Where(b =>
                            b.ApiKeyUniqueId == _account2.SWExchangeInfo.KeyDTO.UniqueId &&
                            b.BaseCurrency == _swInstrument2.BaseCurrency).FirstOrDefault();
                        if (balanceAvailableToSellBase2OnAccount2 == null)
                        {
                            return;
                        }

                        
                        
                        SWBalanceDTO balanceAvailableToSellBase2OnAccount2To50pct = new SWBalanceDTO()
                        {
                            ExchangeName = balanceAvailableToSellBase2OnAccount2.ExchangeName,
                            ExchangeSite = balanceAvailableToSellBase2OnAccount2.ExchangeSite,
                            AccountName = balanceAvailableToSellBase2OnAccount2.AccountName,
                            ApiKeyUniqueId = balanceAvailableToSellBase2OnAccount2.ApiKeyUniqueId,
                            BaseCurrency = balanceAvailableToSellBase2OnAccount2.BaseCurrency,
                            BaseCurrency_WalletBalance = balanceAvailableToSellBase2OnAccount2.BaseCurrency_WalletBalance,
                            UserCurrency_WalletBalance = balanceAvailableToSellBase2OnAccount2.UserCurrency_WalletBalance,
                        };

                        if (!balanceAvailableToSellBase2OnAccount2To50pct.UserCurrency_WalletBalance.HasValue)
                        {
                            balanceAvailableToSellBase2OnAccount2To50pct.UserCurrency_WalletBalance = 0;
                        }
                        
                        decimal amount3OfUserCurrencyToSubtract = balanceAvailableToSellBase2OnAccount2To50pct.UserCurrency_WalletBalance.Value 
                                                                  - totalAvailableForTradingOnAccount2To50pct;

                        if (amount3OfUserCurrencyToSubtract > 0)
                        {
                            balanceAvailableToSellBase2OnAccount2To50pct.BaseCurrency_WalletBalance = 
                                balanceAvailableToSellBase2OnAccount2To50pct.BaseCurrency_WalletBalance * amount3OfUserCurrencyToSubtract
                                / balanceAvailableToSellBase2OnAccount2To50pct.UserCurrency_WalletBalance.Value;
                        }
                        else
                        {
                            balanceAvailableToSellBase2OnAccount2To50pct.BaseCurrency_WalletBalance = 0;
                        }
                        


                        // Account 1's total and half are taken again from the same balance list,
                        // to cap its quote holding for the buy leg of the reverse attempt.
                        totalAvailableForTradingOnAccount1 = accountBalances
                            .Where(b => b.ApiKeyUniqueId == _account1.SWExchangeInfo.KeyDTO.UniqueId)
                            .Sum(b => b.UserCurrency_WalletBalance);

                        if (totalAvailableForTradingOnAccount1 == null)
                        {
                            return;
                        }

                        totalAvailableForTradingOnAccount1To50pct = totalAvailableForTradingOnAccount1.Value / 2;
                        
                        SWBalanceDTO balanceAvailableToBuyQuote1OnAccount1 = accountBalances.Where(b =>
                            b.ApiKeyUniqueId == _account1.SWExchangeInfo.KeyDTO.UniqueId &&
                            b.BaseCurrency == _swInstrument1.QuoteCurrency).FirstOrDefault();
                        if (balanceAvailableToBuyQuote1OnAccount1 == null)
                        {
                            return;
                        }

                        SWBalanceDTO balanceAvailableToBuyQuote1OnAccount1To50pct = new SWBalanceDTO()
                        {
                            ExchangeName = balanceAvailableToBuyQuote1OnAccount1.ExchangeName,
                            ExchangeSite = balanceAvailableToBuyQuote1OnAccount1.ExchangeSite,
                            AccountName = balanceAvailableToBuyQuote1OnAccount1.AccountName,
                            ApiKeyUniqueId = balanceAvailableToBuyQuote1OnAccount1.ApiKeyUniqueId,
                            BaseCurrency = balanceAvailableToBuyQuote1OnAccount1.BaseCurrency,
                            BaseCurrency_WalletBalance = balanceAvailableToBuyQuote1OnAccount1.BaseCurrency_WalletBalance,
                            UserCurrency_WalletBalance = balanceAvailableToBuyQuote1OnAccount1.UserCurrency_WalletBalance,
                        };

                        if (!balanceAvailableToBuyQuote1OnAccount1To50pct.UserCurrency_WalletBalance.HasValue)
                        {
                            balanceAvailableToBuyQuote1OnAccount1To50pct.UserCurrency_WalletBalance = 0;
                        }
                        
                        decimal amount4OfUserCurrencyToSubtract = balanceAvailableToBuyQuote1OnAccount1To50pct.UserCurrency_WalletBalance.Value 
                                                                  - totalAvailableForTradingOnAccount1To50pct;

                        if (amount4OfUserCurrencyToSubtract > 0)
                        {
                            balanceAvailableToBuyQuote1OnAccount1To50pct.BaseCurrency_WalletBalance = 
                                balanceAvailableToBuyQuote1OnAccount1To50pct.BaseCurrency_WalletBalance * amount4OfUserCurrencyToSubtract
                                / balanceAvailableToBuyQuote1OnAccount1To50pct.UserCurrency_WalletBalance.Value;
                        }
                        else
                        {
                            balanceAvailableToBuyQuote1OnAccount1To50pct.BaseCurrency_WalletBalance = 0;
                        }
                        
                        // Sells account 2's surplus base into book 2's bids and buys on account 1
                        // from book 1's offers. Its out values replace the empty result of the
                        // first attempt.
                        CompareOrderBooksAndLimitOrderQuantitiesByBalances(cumulativeBidsOrderBook2, cumulativeOffersOrderBook1, 
                            balanceAvailableToSellBase2OnAccount2To50pct, balanceAvailableToBuyQuote1OnAccount1To50pct, 
                            _account2, _account1,
                            _account2TakerFee + (_rebalanceThreshold/2), _account1TakerFee + (_rebalanceThreshold/2),
                            out rebalanceOrders, out rebalanceOrdersExpectedPnLBps);
                    }
                }
                
                // The searches always assign a new list, so every result list is non-null here. An
                // event is therefore enqueued for every kind, even one holding no orders; a kind
                // whose search was skipped carries an empty list and zero PnL.
                if (ordersThatExceedCosts!=null)
                {
                    await _ordersThatExceedCostsBuffer.Enqueue(new PlaceAccountLimitOrderEventArgs(ordersThatExceedCosts, ordersThatExceedCostsExpectedPnLBps));
                }

                if (profitableOrdersDirection1 != null)
                {
                    await _ordersThatAreProfitableDirection1Buffer.Enqueue(new PlaceAccountLimitOrderEventArgs(profitableOrdersDirection1, profitableOrdersDirection1ExpectedPnLBps));
                }
                
                if (profitableOrdersDirection2 != null)
                {
                    await _ordersThatAreProfitableDirection2Buffer.Enqueue(new PlaceAccountLimitOrderEventArgs(profitableOrdersDirection2, profitableOrdersDirection2ExpectedPnLBps));
                }
                
                if (rebalanceOrders != null)
                {
                    await _rebalanceOrdersBuffer.Enqueue(new PlaceAccountLimitOrderEventArgs(rebalanceOrders, rebalanceOrdersExpectedPnLBps));
                }
            }
            catch (Exception ex)
            {
                // A failure while logging is swallowed as well, so nothing escapes the background
                // task started by HandleOrderBook.
                try
                {
                    await _logger.Error(ex, nameof(NewOrderBookArrived));   
                }
                catch (Exception e) { }
                
            }
        }

        /// <summary>
        /// Balance-limited form of CompareOrderBooks: it buys from offers on offersAccount and
        /// sells into bids on bidsAccount. Each candidate quantity is also capped by 98% of the
        /// sell-side base holding and by what 98% of the buy-side quote holding can pay for. It
        /// stores the best pairing per offer level on that entry's MaxPnL and returns a
        /// fill-or-kill buy and sell pair only if the best pairing nets above zero. Every offer
        /// entry's MaxPnL is overwritten before ranking, so lists shared between searches in one
        /// run carry nothing over.
        /// </summary>
        private bool CompareOrderBooksAndLimitOrderQuantitiesByBalances(
            List<OrderBookEntryHelper> bids, List<OrderBookEntryHelper> offers,
            SWBalanceDTO balanceAvailableToSell, SWBalanceDTO balanceAvailableToBuy,
            ISWExchange bidsAccount, ISWExchange offersAccount, decimal bidThreshold, decimal offerThreshold,
            out List<SWPlaceAccountLimitOrder> orders, out decimal expectedNetPnLBps)
        {
            orders = new List<SWPlaceAccountLimitOrder>();
            expectedNetPnLBps = 0;
            
            for (int offersIndex = 0; offersIndex < offers.Count; offersIndex++)
            {
                List<CalculationHelper> allCalculationHelpers = new List<CalculationHelper>(bids.Count);
                for (int bidsIndex = 0; bidsIndex < bids.Count; bidsIndex++)
                {
                    CalculationHelper calculationHelper = new CalculationHelper();
                    allCalculationHelpers.Add(calculationHelper);
                    
                    //---------------------------------------------------------
                    // Determine host side balance
                    //---------------------------------------------------------
                    decimal balanceAvailableToSellBaseCurrency = 0;
                    // BaseCurrency_Available is used when set, otherwise the wallet balance. The
                    // value does not depend on the loop indexes.
                    if (balanceAvailableToSell.BaseCurrency_Available!=null)
                    {
                        balanceAvailableToSellBaseCurrency = balanceAvailableToSell.BaseCurrency_Available.Value;
                    }
                    else
                    {
                        balanceAvailableToSellBaseCurrency = balanceAvailableToSell.BaseCurrency_WalletBalance;
                    }
                    
                    // Leave 2% space for trade fees
                    balanceAvailableToSellBaseCurrency = 0.98m*balanceAvailableToSellBaseCurrency;

                    //---------------------------------------------------------
                    // Process quantity
                    //---------------------------------------------------------
                    // Calculate what size the 'offered' trade would have on the opposite side so we know what's profitable
                    decimal quantity = Math.Min(bids[bidsIndex].CumulativeSize, offers[offersIndex].CumulativeSize);
                    // Quantity is the smallest of both depths and the sellable holding. Bid depth
                    // 5, offer depth 3 and a holding of 3 (2.94 after the 2% margin) give 2.94.
                    quantity = Math.Min(quantity, balanceAvailableToSellBaseCurrency);
                    
                    // Calculate cumulative size and average price for anything cheaper that we would also 'offer'
                    decimal offersCumulativeSizeBefore = 0;
                    if (offersIndex > 0)
                    {
                        offersCumulativeSizeBefore = offers[offersIndex-1].CumulativeSize;
                    }

                    decimal offersAveragePriceBefore = 0;
                    if (offersIndex > 0)
                    {
                        offersAveragePriceBefore = offers[offersIndex-1].AveragePrice;
                    }
                    
                    
                    //---------------------------------------------------------
                    // Process balance
                    //---------------------------------------------------------
                    decimal quoteBalance = balanceAvailableToBuy.BaseCurrency_Available!=null 
                        ? balanceAvailableToBuy.BaseCurrency_Available.Value : balanceAvailableToBuy.BaseCurrency_WalletBalance;
                    
                    // Leave 2% space for trade fees
                    quoteBalance = 0.98m*quoteBalance;

                    // Cash left for this offer level after paying for all earlier levels at their
                    // average price. A quote balance of 1000 leaves 980 after the margin; earlier
                    // levels of 2 units averaging 100 cost 200, leaving 780. At an offer price of
                    // 104 that buys 7.5 more units, capping quantity at 2 + 7.5 = 9.5.
                    decimal availableCash = quoteBalance - (offersAveragePriceBefore*offersCumulativeSizeBefore);

                    decimal availableQuantity;
                    
                    // A zero offer price or zero affordable quantity leaves this candidate unset.
                    // A negative cash remainder gives a cap below the earlier depth, and the
                    // earlier-depth check further down skips it.
                    if(offers[offersIndex].Price!=0)
                        availableQuantity = availableCash/offers[offersIndex].Price;
                    else
                        continue;
                    
                    if(availableQuantity!=0)
                        quantity = Math.Min(quantity, offersCumulativeSizeBefore + availableQuantity);
                    else
                        continue;
                    
                    //---------------------------------------------------------
                    // Do pnl calculations
                    //---------------------------------------------------------
                    // Calculate host costs
                    if(quantity==0)
                        continue;
                    
                    // Skips quantities that end before this offer level, which would make the
                    // share traded at this level negative.
                    if(offersCumulativeSizeBefore>quantity)
                        continue;

                    decimal quantityToTradeWithOffers = quantity-offersCumulativeSizeBefore;
                    // Volume-weighted average buy price over the quantity. For example, 2 units at
                    // 100 from earlier levels plus 1.5 at 104, over 3.5 units, gives (200 +
                    // 156)/3.5 ≈ 101.71.
                    decimal offersAverage = ((offersAveragePriceBefore*offersCumulativeSizeBefore)+(offers[offersIndex].Price*quantityToTradeWithOffers))/quantity;
                    
                    // Calculate offered trade size (opposite offer)
                    decimal bidsCumulativeSizeBefore = 0;
                    if (bidsIndex > 0)
                    {
                        bidsCumulativeSizeBefore = bids[bidsIndex-1].CumulativeSize;
                    }

                    // As in CompareOrderBooks, the break further down keeps this from going
                    // negative for the bid levels that reach this point.
                    decimal quantityOnBids = quantity-bidsCumulativeSizeBefore;
                    
                    decimal bidsAveragePriceBefore = 0;
                    if (bidsIndex > 0)
                    {
                        bidsAveragePriceBefore = bids[bidsIndex-1].AveragePrice;
                    }

                    decimal totalPrice = bidsAveragePriceBefore*bidsCumulativeSizeBefore + bids[bidsIndex].Price * (quantityOnBids);
                    decimal bidsAverage = totalPrice/quantity;

                    // Calculate transaction PNL
                    calculationHelper.GrossPnL = (bidsAverage - offersAverage) * quantity;
                    // Net PnL charges each leg its threshold: bidThreshold shrinks sale proceeds
                    // and offerThreshold raises purchase cost. With a sale average of 101, a
                    // purchase average of 100, thresholds of 0.001 and quantity 2, the result is
                    // (100.899 - 100.1)*2 = 1.598. The bps figure is 0.799/100*10000 = 79.9.
                    calculationHelper.NettPnL = (bidsAverage*(decimal.One-bidThreshold) - offersAverage*(decimal.One+offerThreshold)) * quantity;
                    // The bps value keeps CalculationHelper's initial value when the average buy
                    // price is zero.
                    if(offersAverage!=0)
                        calculationHelper.ExpectedNetPnLBps = (bidsAverage*(decimal.One-bidThreshold) - offersAverage*(decimal.One+offerThreshold)) / offersAverage * 10000;
                    
                    //---------------------------------------------------------
                    // Conclude
                    //---------------------------------------------------------
                    calculationHelper.LimitBidPrice = offers[offersIndex].Price;
                    calculationHelper.LimitBidSize = quantity;
                    calculationHelper.LimitOfferPrice = bids[bidsIndex].Price;
                    calculationHelper.LimitOfferSize = quantity;
                    
                    // Once this bid level's depth exceeds the quantity, deeper bid levels cannot
                    // add to it, because it is then set by the offer side or the balances.
                    if (bids[bidsIndex].CumulativeSize > quantity)
                    {
                        // exit bidsIndex loop
                        break;
                    }
                }
                
                // Highest net PnL among this offer level's candidates, including skipped ones that
                // kept CalculationHelper's initial values. The fallback covers an empty bids list.
                offers[offersIndex].MaxPnL = allCalculationHelpers.OrderByDescending(h => h.NettPnL).FirstOrDefault() ?? new CalculationHelper();
            }
            

            // Picks the offer level whose best pairing nets most. OrderByDescending is a stable
            // sort, so ties keep the earlier level.
            OrderBookEntryHelper bestOrderBookEntry =
                offers.OrderByDescending(b => b.MaxPnL.NettPnL).FirstOrDefault();
            
            // No orders are built for an empty offers list, a zero-size best pairing, or a net PnL
            // of zero or less. In those cases orders stays empty and expectedNetPnLBps stays 0.
            if (bestOrderBookEntry==null || bestOrderBookEntry.MaxPnL.LimitBidSize==0 || bestOrderBookEntry.MaxPnL.NettPnL <= 0)
                return false;
            
            // Construct limit orders
            SWPlaceAccountLimitOrder fillOrOffer = new SWPlaceAccountLimitOrder();
            fillOrOffer.Account = offersAccount;
            if (offersAccount == _account1)
            {
                fillOrOffer.SymbolSW = _swInstrumentCode1;
            }
            else
            {
                fillOrOffer.SymbolSW = _swInstrumentCode2;
            }

            fillOrOffer.Price = bestOrderBookEntry.MaxPnL.LimitBidPrice;
            fillOrOffer.Quantity = bestOrderBookEntry.MaxPnL.LimitBidSize;
            fillOrOffer.TimeInForce = TimeInForce.FOK;
            fillOrOffer.TimestampUtc = SWDateTime.UTCNow;
            orders.Add(fillOrOffer);
            
            
            SWPlaceAccountLimitOrder fillOrOfferOpposite = new SWPlaceAccountLimitOrder();
            fillOrOfferOpposite.Account = bidsAccount;
            if (bidsAccount == _account1)
            {
                fillOrOfferOpposite.SymbolSW = _swInstrumentCode1;
            }
            else
            {
                fillOrOfferOpposite.SymbolSW = _swInstrumentCode2;
            }

            fillOrOfferOpposite.Price = bestOrderBookEntry.MaxPnL.LimitOfferPrice;
            // The sell leg carries the same size negated, so the sign of Quantity marks each
            // order's side.
            fillOrOfferOpposite.Quantity = decimal.MinusOne*bestOrderBookEntry.MaxPnL.LimitOfferSize;
            fillOrOfferOpposite.TimeInForce = TimeInForce.FOK;
            fillOrOfferOpposite.TimestampUtc = SWDateTime.UTCNow;
            orders.Add(fillOrOfferOpposite);
            
            expectedNetPnLBps = bestOrderBookEntry.MaxPnL.ExpectedNetPnLBps;
            return true;
        }

        /// <summary>
        /// Builds one balance row per account for each distinct currency of the two instruments,
        /// reading each account's GetBalances. Where an account has no row for a currency, a
        /// placeholder carrying only exchange, site, account name, key id and currency is added.
        /// The list therefore holds two rows per distinct currency; instruments X/Y and X/Z, for
        /// example, give three currencies and six rows.
        /// </summary>
        private List<SWBalanceDTO> GetAccountBalances()
        {
            List<SWBalanceDTO> balances = new List<SWBalanceDTO>();
            HashSet<string> currencies = new HashSet<string>() { _swInstrument1.BaseCurrency, _swInstrument1.QuoteCurrency, _swInstrument2.BaseCurrency, _swInstrument2.QuoteCurrency };
            foreach (string currency in currencies)
            {
                SWBalanceDTO account1Balance = _account1.GetBalances().Where(x => x.BaseCurrency == currency).FirstOrDefault();
                if (account1Balance == null)
                    account1Balance = new SWBalanceDTO()
                    {
                        ExchangeName = _account1.SWExchangeInfo.KeyDTO.ExchangeName,
                        ExchangeSite = _account1.SWExchangeInfo.KeyDTO.Site,
                        AccountName = _account1.SWExchangeInfo.KeyDTO.AccountName,
                        ApiKeyUniqueId = _account1.SWExchangeInfo.KeyDTO.UniqueId,
                        BaseCurrency = currency,
                    };
                balances.Add(account1Balance);
                
                SWBalanceDTO account2Balance = _account2.GetBalances().Where(x => x.BaseCurrency == currency).FirstOrDefault();;
                if (account2Balance == null)
                    account2Balance = new SWBalanceDTO()
                    {
                        ExchangeName = _account2.SWExchangeInfo.KeyDTO.ExchangeName,
                        ExchangeSite = _account2.SWExchangeInfo.KeyDTO.Site,
                        AccountName = _account2.SWExchangeInfo.KeyDTO.AccountName,
                        ApiKeyUniqueId = _account2.SWExchangeInfo.KeyDTO.UniqueId,
                        BaseCurrency = currency,
                    };
                balances.Add(account2Balance);
            }

            return balances;
        }


        /// <summary>
        /// Fee-only search with no balance limits. For each offer level and bid level, quantity is
        /// the smaller cumulative depth, the average buy and sell prices over it come from the
        /// cumulative entries, and net PnL applies each leg's taker fee. The best pairing per offer
        /// level goes onto that entry's MaxPnL. A fill-or-kill buy on offersAccount and sell on
        /// bidsAccount are returned when the best offer entry nets above zero.
        /// </summary>
        private bool CompareOrderBooks(
            List<OrderBookEntryHelper> bids, List<OrderBookEntryHelper> offers,
            ISWExchange bidsAccount, ISWExchange offersAccount, decimal bidTakerFee, decimal offerTakerFee,
            out List<SWPlaceAccountLimitOrder> orders, out decimal expectedNetPnLBps)
        {
            orders = new List<SWPlaceAccountLimitOrder>();
            expectedNetPnLBps = 0;
            
            for (int offersIndex = 0; offersIndex < offers.Count; offersIndex++)
            {
                List<CalculationHelper> allCalculationHelpers = new List<CalculationHelper>(bids.Count);
                for (int bidsIndex = 0; bidsIndex < bids.Count; bidsIndex++)
                {
                    CalculationHelper calculationHelper = new CalculationHelper();
                    allCalculationHelpers.Add(calculationHelper);
                    
                    //---------------------------------------------------------
                    // Process quantity
                    //---------------------------------------------------------
                    // Calculate what size the 'offered' trade would have on the opposite side so we know what's profitable
                    decimal quantity = Math.Min(bids[bidsIndex].CumulativeSize, offers[offersIndex].CumulativeSize);

                    // Nothing to process, continue
                    if (quantity == decimal.Zero)
                        continue;
                    
                    // Calculate cumulative size and average price for anything cheaper that we would also 'offer'
                    decimal offersCumulativeSizeBefore = 0;
                    if (offersIndex > 0)
                    {
                        offersCumulativeSizeBefore = offers[offersIndex-1].CumulativeSize;
                    }

                    // With offers of cumulative sizes 2 then 5 and a bid depth of 1.5, the second
                    // offer level yields no candidate, since 1.5 < 2.
                    if (offersCumulativeSizeBefore>quantity)
                        continue;

                    decimal quantityToTradeWithOffers = quantity-offersCumulativeSizeBefore;

                    decimal offersAveragePriceBefore = 0;
                    if (offersIndex > 0)
                    {
                        offersAveragePriceBefore = offers[offersIndex-1].AveragePrice;
                    }

                    decimal offersAverage = (offersAveragePriceBefore*offersCumulativeSizeBefore + offers[offersIndex].Price*quantityToTradeWithOffers)/quantity;
                    
                    // Calculate offered trade size (opposite offer)
                    decimal bidsCumulativeSizeBefore = 0;
                    if (bidsIndex > 0)
                    {
                        bidsCumulativeSizeBefore = bids[bidsIndex-1].CumulativeSize;
                    }

                    // Never negative here. A bid level is visited only while every earlier one has
                    // a cumulative size no larger than the quantity, because the loop breaks at
                    // the first level whose depth exceeds it.
                    decimal quantityOnBids = quantity-bidsCumulativeSizeBefore;
                    
                    decimal bidsAveragePriceBefore = 0;
                    if (bidsIndex > 0)
                    {
                        bidsAveragePriceBefore = bids[bidsIndex-1].AveragePrice;
                    }

                    // For example, earlier bids of 1 unit averaging 102 plus this level at 101,
                    // with quantity 3, give (102*1 + 101*2)/3 ≈ 101.33.
                    decimal bidsAverage = (bidsAveragePriceBefore*bidsCumulativeSizeBefore + bids[bidsIndex].Price*(quantityOnBids))/quantity;

                    // Calculate transaction PNL
                    calculationHelper.GrossPnL = (bidsAverage - offersAverage) * quantity;
                    // Uses the raw taker fees, unlike the balance-limited search, which adds
                    // threshold margins to them.
                    calculationHelper.NettPnL = (bidsAverage*(decimal.One-bidTakerFee) - offersAverage*(decimal.One+offerTakerFee)) * quantity;
                    if(offersAverage!=0)
                        calculationHelper.ExpectedNetPnLBps = (bidsAverage*(decimal.One-bidTakerFee) - offersAverage*(decimal.One+offerTakerFee))/offersAverage * 10000;
                    
                    //---------------------------------------------------------
                    // Conclude
                    //---------------------------------------------------------
                    calculationHelper.LimitBidPrice = offers[offersIndex].Price;
                    calculationHelper.LimitBidSize = quantity;
                    calculationHelper.LimitOfferPrice = bids[bidsIndex].Price;
                    calculationHelper.LimitOfferSize = quantity;
                    
                    if (bids[bidsIndex].CumulativeSize > quantity)
                    {
                        // exit bidsIndex loop
                        break;
                    }
                }
                
                // Candidates skipped by continue keep CalculationHelper's initial values but still
                // take part in this ranking.
                offers[offersIndex].MaxPnL = allCalculationHelpers.OrderByDescending(h => h.NettPnL).FirstOrDefault() ?? new CalculationHelper();
            }
            

            OrderBookEntryHelper bestOrderBookEntry =
                offers.OrderByDescending(b => b.MaxPnL.NettPnL).FirstOrDefault();
            
            if (bestOrderBookEntry==null || bestOrderBookEntry.MaxPnL.LimitBidSize==0 || bestOrderBookEntry.MaxPnL.NettPnL <= 0)
                return false;
            
            // Construct limit orders
            SWPlaceAccountLimitOrder fillOrOffer = new SWPlaceAccountLimitOrder();
            fillOrOffer.Account = offersAccount;
            if (offersAccount == _account1)
            {
                fillOrOffer.SymbolSW = _swInstrumentCode1;
            }
            else
            {
                fillOrOffer.SymbolSW = _swInstrumentCode2;
            }

            fillOrOffer.Price = bestOrderBookEntry.MaxPnL.LimitBidPrice;
            fillOrOffer.Quantity = bestOrderBookEntry.MaxPnL.LimitBidSize;
            fillOrOffer.TimeInForce = TimeInForce.FOK;
            fillOrOffer.TimestampUtc = SWDateTime.UTCNow;
            orders.Add(fillOrOffer);
            
            
            SWPlaceAccountLimitOrder fillOrOfferOpposite = new SWPlaceAccountLimitOrder();
            fillOrOfferOpposite.Account = bidsAccount;
            if (bidsAccount == _account1)
            {
                fillOrOfferOpposite.SymbolSW = _swInstrumentCode1;
            }
            else
            {
                fillOrOfferOpposite.SymbolSW = _swInstrumentCode2;
            }

            fillOrOfferOpposite.Price = bestOrderBookEntry.MaxPnL.LimitOfferPrice;
            fillOrOfferOpposite.Quantity = decimal.MinusOne*bestOrderBookEntry.MaxPnL.LimitOfferSize;
            fillOrOfferOpposite.TimeInForce = TimeInForce.FOK;
            fillOrOfferOpposite.TimestampUtc = SWDateTime.UTCNow;
            orders.Add(fillOrOfferOpposite);
            
            expectedNetPnLBps = bestOrderBookEntry.MaxPnL.ExpectedNetPnLBps;
            return true;
        }
        
        /// <summary>
        /// Turns raw levels into running totals. Each kept entry records its own price and size
        /// plus the cumulative size and volume-weighted average price of itself and all earlier
        /// kept entries. Levels (100, 2) and (101, 3) give a cumulative 2 at average 100, then 5 at
        /// (200 + 303)/5 = 100.6.
        /// </summary>
        public List<OrderBookEntryHelper> ConstructCumulativeOrderBook(List<OrderBookEntry> orderBookEntries)
        {
            List<OrderBookEntryHelper> result = new List<OrderBookEntryHelper>();
            decimal cumulativeSize = 0;
            decimal averagePrice = 0;
            decimal t = 0;
            for (int i = 0; i < orderBookEntries.Count; i++)
            {
                // Entries without a price are dropped entirely and do not affect the running
                // totals.
                if (!orderBookEntries[i].Price.HasValue)
                    continue;
                OrderBookEntryHelper newEntryHelper = new OrderBookEntryHelper();
                newEntryHelper.Price = orderBookEntries[i].Price.Value;
                newEntryHelper.Size = orderBookEntries[i].Size;
                // Total value of all kept levels so far, rebuilt from the previous average times
                // the previous cumulative size.
                t = (averagePrice * cumulativeSize) + (newEntryHelper.Price * newEntryHelper.Size);
                cumulativeSize += newEntryHelper.Size;
                // Guards the division below. An entry that leaves the running size at zero is
                // dropped, though its size has already been added.
                if (cumulativeSize == 0)
                {
                    continue;
                }

                averagePrice = t / cumulativeSize;
                newEntryHelper.CumulativeSize = cumulativeSize;
                newEntryHelper.AveragePrice = averagePrice;
                result.Add(newEntryHelper);
            }

            return result;
        }
        
        /// <summary>
        /// Unsubscribes both order book feeds on a background task and returns without waiting for
        /// it, then allows sleep again, undoing the constructor's PreventComputerSleep. Each
        /// unsubscribe has its own try, so a failure on account 1 does not stop account 2's, and
        /// all failures are discarded. A snapshot arriving before the unsubscribes finish can still
        /// start a recalculation.
        /// </summary>
        public void Dispose()
        {
            Task.Run(async () =>
            {
                try
                {
                    if (_account1!=null)
                    {
                        await _account1.IBob.SubscribeToSWFullOrderBook(SWSubscribeType.UnSubscribe, _swInstrumentCode1,
                            new SWOrderBookSubscription(HandleOrderBook, _swInstrument1, _swInstrument1.DefaultQuantityCurrencyType));
                    }
                }
                catch (Exception ex)
                {
                }

                try
                {
                    if (_account2!=null)
                    {
                        await _account2.IBob.SubscribeToSWFullOrderBook(SWSubscribeType.UnSubscribe, _swInstrumentCode2,
                            new SWOrderBookSubscription(HandleOrderBook, _swInstrument2, _swInstrument2.DefaultQuantityCurrencyType));
                    }
                }
                catch (Exception ex)
                {
                }
            });

            _algosServicePackage.SleepHelper.AllowComputerSleep();
        }
    }
    
}
