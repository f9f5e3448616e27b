    /*
     * Holds static helpers for order placement and market data: checking a candle series for time
     * gaps, mapping between trade directions, position sides and order sides, capping and
     * splitting orders against an instrument's limits, listing registered callbacks as
     * SWSubscription records, and checksumming the top of an order book. GetCorrectlySizedOrders
     * is the sizing entry point. It reads type and time in force from the order, picks a price to
     * value it at, gets a quantity cap from InstrumentHelper and hands the order to
     * SplitOrderIntoMultipleOrdersIfMaxQuantityIsExceeded. Shared lookup tables are handed out as
     * the same instances, not copies.
     */
    using System.Net.NetworkInformation;
using System.Security.Cryptography;
using Force.Crc32;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Core.Utilities;
using System.Text.Json;
using System.Text;
using MITEVEX.Utilities.Buffers;

using InstrumentHelper = MITEVEX.Utilities.InstrumentHelper;
using MITEVEX.WebService.Models;
using MITEVEX.Models.SubscriptionModels;
using ConcurrentCollections;

namespace MITEVEX.Utilities
{
    /// <summary>
    /// All members are static; the only state is the lookup tables below and the per-thread CRC
    /// hasher.
    /// </summary>
    public static class ExchangeUtils
    {
        /// <summary>
        /// Length of each candle interval. Interval values not listed here have no entry, so
        /// indexing the dictionary with them throws. IntervalLookups returns this same instance.
        /// </summary>
        private static Dictionary<Interval, TimeSpan> _intervalLookups = new() {
            { Interval.OneMinute, TimeSpan.FromMinutes(1) },
            { Interval.TenMinute, TimeSpan.FromMinutes(10) },
            { Interval.OneHour, TimeSpan.FromHours(1) },
            { Interval.FourHours, TimeSpan.FromHours(4) },
            { Interval.OneDay, TimeSpan.FromDays(1) }
        };
        /// <summary>
        /// One CRC-32 hasher per thread, because a hash algorithm object keeps running state inside
        /// ComputeHash and is not meant for concurrent use; GetSWChecksum reaches it through Value.
        /// </summary>
        private static readonly ThreadLocal<Crc32Algorithm> Crc32 = new(() => new Crc32Algorithm());
        /// <summary>
        /// Exchanges that have a test network, kept as a HashSet so a membership check is a single
        /// lookup.
        /// </summary>
        public static HashSet<ExchangeName> ExchangesWithTestNets = new HashSet<ExchangeName>()
        {
           ExchangeName.Binance,
           ExchangeName.Coinbase,
           ExchangeName.FTX,
           ExchangeName.Hyperliquid,
           ExchangeName.Bitfinex,
           ExchangeName.GateIO,
           ExchangeName.VirtualVault
        };

        /// <summary>
        /// Reports whether the candles form one unbroken series: a single symbol, a single
        /// interval, and, once sorted by start time, each start exactly one interval after the one
        /// before. An empty list returns true with an empty message and no gaps. Only OneMinute and
        /// TenMinute series are walked; any other interval returns false. Every gap found adds a
        /// line to message and an entry to gaps, and the result is false whenever message ends up
        /// non-empty.
        /// </summary>
        public static bool CheckIntegrity(List<MarketCandleDTO> candles, out string message, out List<DateTimeGap> gaps)
        {
            // Both out values are assigned before any return, so every exit path leaves them set.
            message = "";
            gaps = new List<DateTimeGap>();
            if (candles.Count == 0) return true;
            // The list is non-empty here, and the first candle's symbol becomes the reference that
            // every other candle must match.
            var symbol = candles.FirstOrDefault().SymbolSW;
            // Mixed symbols fail at once, before sorting or gap checks, and leave gaps empty.
            if (candles.Any(x => x.SymbolSW != symbol))
            {
                message = symbol + ": Not same symbol";
                return false;
            }

            var interval = candles.FirstOrDefault().Interval;
            // Mixed intervals fail the same way, since one step size must apply to the whole
            // series.
            if (candles.Any(x => x.Interval != interval))
            {
                message = symbol + ": Not same interval";
                return false;
            }

            // Sorting by start time lets the loops compare each candle only with its predecessor;
            // the caller's list keeps its own order.
            var orderedCandles = candles.OrderBy(x => x.StartDateTimeUTC).ToList();
            int duration;
            switch (interval)
            {
                case Interval.OneMinute:
                    {
                        duration = 1;
                        // The previous start is seeded one interval before the first candle, so
                        // the first comparison always matches and only real gaps are reported.
                        // Example: candles at 10:00, 10:01 and 10:04 give one gap with Start 10:01
                        // and End 10:04; the missing candles lie strictly between.
                        var previousCandleStartDateTime = orderedCandles[0].StartDateTimeUTC.AddMinutes(-duration);
                        for (int i = 0; i < orderedCandles.Count; i++)
                        {
                            // Any start that is not exactly the previous start plus one minute
                            // counts as a gap. That includes misaligned times and duplicates: two
                            // candles both at 10:01 give a gap from 10:01 to 10:01.
                            if (previousCandleStartDateTime.AddMinutes(duration) != orderedCandles[i].StartDateTimeUTC)
                            {
                                message += symbol + ": Gap in time between "
                                    + previousCandleStartDateTime.ToString() + " and "
                                    + orderedCandles[i].StartDateTimeUTC.ToString() + Environment.NewLine;
                                gaps.Add(new DateTimeGap
                                {
                                    Start = previousCandleStartDateTime,
                                    End = orderedCandles[i].StartDateTimeUTC
                                });
                            }

                            // The reference moves to this candle whether or not a gap was found,
                            // so each gap is measured from the last candle actually present.
                            previousCandleStartDateTime = orderedCandles[i].StartDateTimeUTC;
                        }
                        break;
                    }

                case Interval.TenMinute:
                    {
                        duration = 10;
                        // Same walk as the one-minute case with a ten-minute step: starts 09:00,
                        // 09:10 and 09:40 give one gap from 09:10 to 09:40.
                        var previousCandleStartDateTime = orderedCandles[0].StartDateTimeUTC.AddMinutes(-duration);
                        for (int i = 0; i < orderedCandles.Count; i++)
                        {
                            if (previousCandleStartDateTime.AddMinutes(duration) != orderedCandles[i].StartDateTimeUTC)
                            {
                                message += symbol + ": Gap in time between "
                                    + previousCandleStartDateTime.ToString() + " and "
                                    + orderedCandles[i].StartDateTimeUTC.ToString() + Environment.NewLine;
                                gaps.Add(new DateTimeGap
                                {
                                    Start = previousCandleStartDateTime,
                                    End = orderedCandles[i].StartDateTimeUTC
                                });
                            }

                            previousCandleStartDateTime = orderedCandles[i].StartDateTimeUTC;
                        }
                        break;
                    }
                // Hourly, four-hour, daily and any other interval are not walked at all. They
                // return false with only this message and an empty gaps list.
                default:
                    message = symbol + ": Come write code for interval " + interval.ToString();
                    return false;
            }

            // On the paths that reach here, only gaps write to message, so an empty message means
            // no gap was found.
            if (string.IsNullOrEmpty(message))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the shared dictionary itself, so a change made through it is seen by every
        /// caller.
        /// </summary>
        public static Dictionary<Interval, TimeSpan> IntervalLookups => _intervalLookups;

        /// <summary>
        /// Gives the order side for opening a new position. With hedge mode on, Buy becomes
        /// OpenLong and Sell becomes OpenShort; with it off, Buy and Sell stay Buy and Sell.
        /// </summary>
        public static OrderSide GetOrderSide(this BuySell orderBuySell, bool hedgeMode)
        {
            return GetOrderSide(orderBuySell, GetPositionSideForNewEntry(orderBuySell, hedgeMode));
        }

        /// <summary>
        /// Chooses the position side a new entry would use: Net without hedge mode, otherwise Long
        /// for Buy and Short for Sell.
        /// </summary>
        public static PositionSide GetPositionSideForNewEntry(BuySell orderBuySell, bool hedgeMode)
        {
            // With hedge mode off, orderBuySell is not checked, so even BuySell.None gets the net
            // side. GetOrderSide then turns that into OrderSide.None.
            if (!hedgeMode) return PositionSide.Net;
            if (orderBuySell == BuySell.Buy) return PositionSide.Long;
            if (orderBuySell == BuySell.Sell) return PositionSide.Short;
            return PositionSide.None;
        }

        /// <summary>
        /// Any pair not listed, including PositionSide.None, maps to OrderSide.None.
        /// </summary>
        public static OrderSide GetOrderSide(this BuySell orderBuySell, PositionSide positionSide)
        {
            // A net position uses plain Buy and Sell, while long and short sides tell opening from
            // closing. For example, Buy on Short gives CloseShort and Sell on Long gives
            // CloseLong.
            switch (positionSide)
            {
                case PositionSide.Net:
                    if (orderBuySell == BuySell.Buy) return OrderSide.Buy;
                    if (orderBuySell == BuySell.Sell) return OrderSide.Sell;
                    return OrderSide.None;

                case PositionSide.Long:
                    if (orderBuySell == BuySell.Buy) return OrderSide.OpenLong;
                    if (orderBuySell == BuySell.Sell) return OrderSide.CloseLong;
                    return OrderSide.None;

                case PositionSide.Short:
                    if (orderBuySell == BuySell.Buy) return OrderSide.CloseShort;
                    if (orderBuySell == BuySell.Sell) return OrderSide.OpenShort;
                    return OrderSide.None;

                default:
                    return OrderSide.None;
            }
        }

        /// <summary>
        /// Reverses GetOrderSide as to direction only. Every side that buys (Buy, OpenLong,
        /// CloseShort) gives Buy and every side that sells gives Sell, so the position side is
        /// lost; None and unlisted values give BuySell.None.
        /// </summary>
        public static BuySell GetBuySellFromOrderSide(OrderSide orderSide)
        {
            switch (orderSide)
            {
                case OrderSide.Buy:
                case OrderSide.OpenLong:
                case OrderSide.CloseShort:
                    return BuySell.Buy;

                case OrderSide.Sell:
                case OrderSide.CloseLong:
                case OrderSide.OpenShort:
                    return BuySell.Sell;

                default:
                    return BuySell.None;
            }
        }

        /// <summary>
        /// This should be used for all exchanges except if we have a special
        /// case for an exchange where we need to work the orderbook!
        /// </summary>
        public static List<SWPlaceOrder> SplitOrderIntoMultipleOrdersIfMaxQuantityIsExceeded(SWPlaceOrder swPlaceOrder, decimal? maxQuantity)
        {
            // NOTE: Define spec: We do not adjust orders for shortability or againstmoneyavailable here!
            // That is only at a higher level don't go lower here.
            if (maxQuantity == null || maxQuantity.Value > Math.Abs(swPlaceOrder.Quantity))
            {
                // A null cap, or a cap strictly above the absolute quantity, returns the original
                // order as the only element. A quantity exactly equal to the cap takes the split
                // path and comes back as one new order.
                return new List<SWPlaceOrder> { swPlaceOrder };
            }

            // Splitting works on the absolute quantity and restores the sign on each piece, so
            // negative quantities split the same way as positive ones.
            var orders = new List<SWPlaceOrder>();
            var isNegative = swPlaceOrder.Quantity < 0;
            // Example with quantity -25 and cap 10: pieces take 10, 10 and 5 from the leftover,
            // each is negated to -10, -10 and -5, and their sum of -25 passes the check after the
            // loop.
            var thisLeftover = Math.Abs(swPlaceOrder.Quantity);
            do
            {
                // Unfortunately we can't auto generate type of order so we have to do it manually, we could use reflection and generics as it's not run often
                SWPlaceOrder outputOrder;
                // Each piece comes from serializing the original and deserializing it as a
                // concrete type. The tests run in this order and the first match decides that
                // type; any other SWPlaceOrder subtype throws before any piece is returned.
                if (swPlaceOrder is SWPlaceBacktestingLimitOrder)
                {
                    outputOrder = SWSerializer.Deserialize<SWPlaceBacktestingLimitOrder>(SWSerializer.Serialize(swPlaceOrder));
                }
                else if (swPlaceOrder is SWPlaceBacktestingMarketOrder)
                {
                    outputOrder = SWSerializer.Deserialize<SWPlaceBacktestingMarketOrder>(SWSerializer.Serialize(swPlaceOrder));
                }
                else if (swPlaceOrder is SWPlaceLimitOrder)
                {
                    outputOrder = SWSerializer.Deserialize<SWPlaceLimitOrder>(SWSerializer.Serialize(swPlaceOrder));
                }
                else if (swPlaceOrder is SWPlaceMarketOrder)
                {
                    outputOrder = SWSerializer.Deserialize<SWPlaceMarketOrder>(SWSerializer.Serialize(swPlaceOrder));
                }
                else if (swPlaceOrder is SWPlaceMaxPercentSlippageIOCLimitOrder)
                {
                    outputOrder = SWSerializer.Deserialize<SWPlaceMaxPercentSlippageIOCLimitOrder>(SWSerializer.Serialize(swPlaceOrder));
                }
                else
                {
                    throw new Exception("Unknown order type! Please send logs and ask a developer to fix this!");
                }
                // Every piece takes the full cap except the last, which takes whatever remains.
                outputOrder.Quantity = Math.Min(thisLeftover, maxQuantity.Value);
                thisLeftover -= outputOrder.Quantity;
                if (isNegative)
                {
                    outputOrder.Quantity = -1 * outputOrder.Quantity;
                }

                /* We haven't set this but we need it to trace orders back
                 * to their source. We don't do it earlier as it's not the responsibility
                 * of the engine to set random defaults.
                 */
                outputOrder.SourceGuid = swPlaceOrder.SourceGuid;
                // Pieces are added in the order they are cut, so the smaller remainder piece, if
                // any, comes last.
                orders.Add(outputOrder);
            }
            while (thisLeftover > 0);

            // Ensure we have distributed the original order quantity correctly
            if (orders.Sum(o => o.Quantity) != swPlaceOrder.Quantity)
            {
                // Throws rather than return pieces whose signed quantities do not add back to the
                // original, so no partial set of orders leaves this method.
                throw new Exception("Error splitting order into multiple orders for symbol " + swPlaceOrder.SymbolSW);
            }

            return orders;
        }

        /// <summary>
        /// Maps the concrete order class to its order type. The is tests also match subclasses and
        /// run in this order; a type matching none of the three gives OrderType.Unknown.
        /// </summary>
        public static OrderType GetOrderTypeFromPlaceOrder(SWPlaceOrder placeOrder)
        {
            if (placeOrder is SWPlaceMarketOrder) return OrderType.Market;
            if (placeOrder is SWPlaceLimitOrder) return OrderType.Limit;
            if (placeOrder is SWPlaceMaxPercentSlippageIOCLimitOrder) return OrderType.Limit; // this creates a IOC into limit which provides execution protection
            return OrderType.Unknown; //force correct order setup
        }

        /// <summary>
        /// Market orders report no time in force, plain limit orders report their own, and
        /// slippage-capped IOC limit orders always report IOC. Anything else gives Unknown.
        /// </summary>
        public static TimeInForce GetTimeInForceFromPlaceOrder(SWPlaceOrder placeOrder)
        {
            if (placeOrder is SWPlaceMarketOrder) return TimeInForce.Unknown;
            if (placeOrder is SWPlaceLimitOrder) return ((SWPlaceLimitOrder)placeOrder).TimeInForce;
            if (placeOrder is SWPlaceMaxPercentSlippageIOCLimitOrder) return TimeInForce.IOC; // we assume here the order will always be placed as an IOC
            return TimeInForce.Unknown; //force correct order setup
        }

        /// <summary>
        /// Gets the correct sizing for a given order based on the swinstrument.
        /// We may need to cut a large order into more tranches to achieve execution.
        /// </summary>
        public static async Task<List<SWPlaceOrder>> GetCorrectlySizedOrders(MITEVEX.Models.Interfaces.ITheCurrencyConverter currencyConverter, SWInstrumentDTO swInstrument, SWPlaceOrder originalOrder,
            Func<Task<decimal?>> getPrice,
            Func<Task<decimal?>> getOrderQuantityInQuoteForProxyCheck,
            Func<Task<OrderBookSnapshot>> getOrderbookSnapshot)
        {
            // Order type and time in force decide which safety margin InstrumentHelper applies,
            // both to the value cap and to every quantity cap below.
            var orderType = GetOrderTypeFromPlaceOrder(originalOrder);
            var timeInforce = GetTimeInForceFromPlaceOrder(originalOrder);

            // Value cap in the instrument's max value currency. Null means the instrument has no
            // value limit, and sizing uses the plain quantity cap instead.
            var maxValueMMC = InstrumentHelper.GetMaxValueWithSafetyMarginBasedOnOrderTypeInMaxValueCurrency(
                    swInstrument,
                    orderType,
                    timeInforce
                   );

            // 1) MaxValue -> convert MITEVEX.MaxValue into SymbolQuote (no-exec = SourcePrice).
            // 2) GetOrderQtyInQuote = originalOrder.Quantity normalised to SymbolQuote.  (If we have least one fill we should not use source, use NetAvgPrice. if we have only one fill we should use leaves at it's price ).
            // 3) If MaxValue (in SymbolQuote) < GetOrderQtyInQuote and original order has no limitPrice we cannot do any mapping for it... so let's remap the quantity to stay within MITEVEX.MaxValue under normal variation of last price.
            //    E.g. a 5 BTC SOL order will become 1000BTC and also to keep within MITEVEX.MaxValue being 1000USD it will also reduce quantity to 0.5 on exchanges with MaxValue=1000USD

            if (maxValueMMC == null)
            {
                // Without a value cap only the quantity limit applies, and none of the three
                // callbacks is called.
                var maxQty = InstrumentHelper.GetMaxQuantityWithSafetyMarginBasedOnOrderTypeInDefaultQuantityCurrency(swInstrument, orderType, timeInforce);

                return SplitOrderIntoMultipleOrdersIfMaxQuantityIsExceeded(originalOrder, maxQty);
            }
            else
            {
                // Orders that are SWPlaceLimitOrder, including subclasses, are valued at their own
                // limit price, again without calling any callback.
                var limitOrder = originalOrder as SWPlaceLimitOrder;

                if (limitOrder != null)
                {
                    decimal? maxQty = await InstrumentHelper.GetMaximumQuantityWithSafetyMarginInDefaultQuantityCurrency(currencyConverter, swInstrument, orderType, timeInforce, limitOrder.Price);

                    return SplitOrderIntoMultipleOrdersIfMaxQuantityIsExceeded(limitOrder, maxQty);

                }
                else
                {
                    // Every other order fetches a price first, whatever its direction; both
                    // branches below use it.
                    decimal? price = await getPrice();

                    // Sells are capped at the current price, or by quantity alone when no price is
                    // available. Neither the quote conversion, the quantity estimate nor the order
                    // book is consulted for them.
                    if (originalOrder.BuySell == BuySell.Sell)
                    {
                        if (price == null)
                        {
                            var maxQty = InstrumentHelper.GetMaxQuantityWithSafetyMarginBasedOnOrderTypeInDefaultQuantityCurrency(swInstrument, orderType, timeInforce);
                            return SplitOrderIntoMultipleOrdersIfMaxQuantityIsExceeded(originalOrder, maxQty);
                        }
                        else
                        {
                            decimal? maxQty = await InstrumentHelper.GetMaximumQuantityWithSafetyMarginInDefaultQuantityCurrency(currencyConverter, swInstrument, orderType, timeInforce, price.Value);

                            return SplitOrderIntoMultipleOrdersIfMaxQuantityIsExceeded(originalOrder, maxQty);
                        }

                    }
                    else
                    {
                        // Non-sell orders (Buy or None) first compare the estimated order value
                        // with the value cap, both in the symbol's quote currency.
                        var symbolQuoteMaxValue = (await currencyConverter.ConvertCurrency(swInstrument.MaxValueCurrency, swInstrument.QuoteCurrency, maxValueMMC, swInstrument.ExchangeName, swInstrument.ExchangeSite)).ReturnedValue;
                        var estimatedOrderQuantityInQuoteCurrency = await getOrderQuantityInQuoteForProxyCheck();

                        // An estimate under 80% of the cap gets only the quantity cap. Example:
                        // with a cap of 1000 in quote currency, an estimate of 700 is under 800
                        // and returns here, while 850 goes on to the order book. A null conversion
                        // or a null estimate also goes on.
                        if (symbolQuoteMaxValue != null && estimatedOrderQuantityInQuoteCurrency != null && estimatedOrderQuantityInQuoteCurrency.Value < 0.8M * symbolQuoteMaxValue.Value)
                        {
                            var maxQty = InstrumentHelper.GetMaxQuantityWithSafetyMarginBasedOnOrderTypeInDefaultQuantityCurrency(swInstrument, orderType, timeInforce);
                            return SplitOrderIntoMultipleOrdersIfMaxQuantityIsExceeded(originalOrder, maxQty);
                        }

                        // The book is asked how the whole signed quantity would fill; a null
                        // snapshot leaves the estimate null and skips to the price fallback.
                        EstimatedMarketFill? estimatedMarketFill = (await getOrderbookSnapshot())?.EstimateMarketFill(originalOrder.Quantity);

                        if (estimatedMarketFill != null)
                        {
                            if (estimatedMarketFill.AveragePrice != null)
                            {
                                // The average fill price is used only when the book could absorb
                                // the entire quantity. A partial fill, or a missing average price,
                                // falls through to the last price.
                                if (estimatedMarketFill.FilledSize == originalOrder.Quantity)
                                {
                                    decimal? maxQty = await InstrumentHelper.GetMaximumQuantityWithSafetyMarginInDefaultQuantityCurrency(currencyConverter, swInstrument, orderType, timeInforce, estimatedMarketFill.AveragePrice.Value);

                                    return SplitOrderIntoMultipleOrdersIfMaxQuantityIsExceeded(originalOrder, maxQty);

                                }
                            }
                        }


                        if (price != null)
                        {
                            // Without a full-fill estimate, the last price is raised by 10% before
                            // the order is valued, so 200 becomes 220.
                            price *= 1.1M;
                            decimal? maxQty = await InstrumentHelper.GetMaximumQuantityWithSafetyMarginInDefaultQuantityCurrency(currencyConverter, swInstrument, orderType, timeInforce, price.Value);

                            return SplitOrderIntoMultipleOrdersIfMaxQuantityIsExceeded(originalOrder, maxQty);
                        }
                        else
                        {
                            // With no price at all, only the quantity cap remains.
                            var maxQty = InstrumentHelper.GetMaxQuantityWithSafetyMarginBasedOnOrderTypeInDefaultQuantityCurrency(swInstrument, orderType, timeInforce);
                            return SplitOrderIntoMultipleOrdersIfMaxQuantityIsExceeded(originalOrder, maxQty);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Describes each callback in the set as a subscription on the given channel with an empty
        /// symbol. The class name is the runtime type of the delegate's target, or the text null
        /// for a delegate without a target, such as one bound to a static method; the method name
        /// comes from the delegate's Method.
        /// </summary>
        public static List<SWSubscription> GetBasicSWSubscriptions<T>(string channelName,
                                                                      ConcurrentHashSet<Func<T, Task>> funcSet)
        {
            List<SWSubscription> swSubFullList = new();
            foreach(var del in funcSet)
            {
                var swSub = new SWSubscription() { Channel = channelName,
                                                   SymbolSW = "",
                                                   InvocationTargetClassName = del.Target?.GetType().Name ?? "null",
                                                   InvocationTargetMethodName = del.Method.Name };
                swSubFullList.Add(swSub);
            }

            return swSubFullList;
        }

        /// <summary>
        /// Builds the same record as the generic overload for an array of untyped delegates, one
        /// record per element in array order.
        /// </summary>
        public static List<SWSubscription> GetBasicSWSubscriptions(string channelName,
                                                                   Delegate[] delegates)
        {
            List<SWSubscription> swSubFullList = new();
            foreach (var del in delegates)
            {
                var swSub = new SWSubscription();
                swSub.Channel = channelName;
                swSub.SymbolSW = "";
                swSub.InvocationTargetClassName = del.Target?.GetType().Name ?? "null";
                swSub.InvocationTargetMethodName = del.Method.Name;
                swSubFullList.Add(swSub);
            }

            return swSubFullList;
        }

        /// <summary>
        /// Walks a per-symbol dictionary whose inner keys are the callbacks. It gives one record
        /// per callback per symbol, with the symbol taken from the outer key; the buffers stored as
        /// inner values are never read.
        /// </summary>
        public static List<SWSubscription> GetSimpleSWSubscriptions<T>(string channelName,
                                                                       Engine.Utilities.SWConcDictionary<string, Engine.Utilities.SWConcDictionary<Func<T, Task>,
                                                                       SWBuffer<T>>> subscriberDictionary)
        {
            List<SWSubscription> swSubFullList = new();            
            foreach (var symPair in subscriberDictionary)
            {
                foreach (var delKey in symPair.Value.Keys)
                {
                    var swSub = new SWSubscription();                    
                    swSub.Channel = channelName;
                    swSub.SymbolSW = symPair.Key;
                    swSub.InvocationTargetClassName = delKey.Target?.GetType().Name ?? "null";
                    swSub.InvocationTargetMethodName = delKey.Method.Name;
                    swSubFullList.Add(swSub);
                }
            }

            return swSubFullList;
        }

        /// <summary>
        /// Same walk as GetSimpleSWSubscriptions for a dictionary whose values are plain callback
        /// sets without buffers.
        /// </summary>
        public static List<SWSubscription> GetSimpleSWSubscriptionsWithoutBuffers<T>(string channelName,
                                                                       Engine.Utilities.SWConcDictionary<string, ConcurrentHashSet<Func<T, Task>>> subscriberDictionary)
        {
            List<SWSubscription> swSubFullList = new();
            foreach (var symPair in subscriberDictionary)
            {
                foreach (var delKey in symPair.Value)
                {
                    var swSub = new SWSubscription();
                    swSub.Channel = channelName;
                    swSub.SymbolSW = symPair.Key;
                    swSub.InvocationTargetClassName = delKey.Target?.GetType().Name ?? "null";
                    swSub.InvocationTargetMethodName = delKey.Method.Name;
                    swSubFullList.Add(swSub);
                }
            }

            return swSubFullList;
        }

        /// <summary>
        /// Lists only callbacks whose target is the very object passed in, compared by reference.
        /// Passing null selects callbacks with no target, whose class name is then the text null.
        /// </summary>
        public static List<SWSubscription> GetBasicSWSubscriptions<T>(string channelName,
                                                                      ConcurrentHashSet<Func<T, Task>> funcSet,
                                                                      object invocationTargetClass)
        {
            List<SWSubscription> swSubFullList = new();
            foreach (var del in funcSet)
            {
                if (del.Target == invocationTargetClass)
                {
                    var swSub = new SWSubscription()
                    {
                        Channel = channelName,
                        SymbolSW = "",
                        InvocationTargetClassName = del.Target?.GetType().Name ?? "null",
                        InvocationTargetMethodName = del.Method.Name
                    };
                    swSubFullList.Add(swSub);
                }                
            }

            return swSubFullList;
        }

        /// <summary>
        /// Reference-filtered form of the Delegate array overload. Delegates bound to other
        /// objects, or to none when a non-null object is passed, are skipped.
        /// </summary>
        public static List<SWSubscription> GetBasicSWSubscriptions(string channelName,
                                                                   Delegate[] delegates,
                                                                   object invocationTargetClass)
        {
            List<SWSubscription> swSubFullList = new();
            foreach (var del in delegates)
            {
                if (del.Target == invocationTargetClass)
                {
                    var swSub = new SWSubscription();
                    swSub.Channel = channelName;
                    swSub.SymbolSW = "";
                    swSub.InvocationTargetClassName = del.Target?.GetType().Name ?? "null";
                    swSub.InvocationTargetMethodName = del.Method.Name;
                    swSubFullList.Add(swSub);
                }                
            }

            return swSubFullList;
        }

        /// <summary>
        /// Reference-filtered form of GetSimpleSWSubscriptions; a symbol with no matching callback
        /// adds no record.
        /// </summary>
        public static List<SWSubscription> GetSimpleSWSubscriptions<T>(string channelName,
                                                                       Engine.Utilities.SWConcDictionary<string, Engine.Utilities.SWConcDictionary<Func<T, Task>,
                                                                       SWBuffer<T>>> subscriberDictionary,
                                                                       object invocationTargetClass)
        {
            List<SWSubscription> swSubFullList = new();
            foreach (var symPair in subscriberDictionary)
            {
                foreach (var delKey in symPair.Value.Keys)
                {
                    if (delKey.Target == invocationTargetClass)
                    {
                        var swSub = new SWSubscription();                        
                        swSub.Channel = channelName;
                        swSub.SymbolSW = symPair.Key;
                        swSub.InvocationTargetClassName = delKey.Target?.GetType().Name ?? "null";
                        swSub.InvocationTargetMethodName = delKey.Method.Name;
                        swSubFullList.Add(swSub);
                    }                    
                }
            }

            return swSubFullList;
        }

        /// <summary>
        /// Reference-filtered form of GetSimpleSWSubscriptionsWithoutBuffers, with the same
        /// per-symbol records.
        /// </summary>
        public static List<SWSubscription> GetSimpleSWSubscriptionsWithoutBuffers<T>(string channelName,
                                                                       Engine.Utilities.SWConcDictionary<string, ConcurrentHashSet<Func<T, Task>>> subscriberDictionary,
                                                                       object invocationTargetClass)
        {
            List<SWSubscription> swSubFullList = new();
            foreach (var symPair in subscriberDictionary)
            {
                foreach (var delKey in symPair.Value)
                {
                    if (delKey.Target == invocationTargetClass)
                    {
                        var swSub = new SWSubscription();
                        swSub.Channel = channelName;
                        swSub.SymbolSW = symPair.Key;
                        swSub.InvocationTargetClassName = delKey.Target?.GetType().Name ?? "null";
                        swSub.InvocationTargetMethodName = delKey.Method.Name;
                        swSubFullList.Add(swSub);
                    }
                }
            }

            return swSubFullList;
        }

        /// <summary>
        /// Builds text from the first 25 levels of both sides, bid before offer at each depth. Each
        /// level is written as price, colon, size, with no separator between levels, and the result
        /// is the CRC-32 of the ASCII bytes read as a signed int. Example: one bid at 100.5 size 2
        /// and one offer at 101 size 3 give the text 100.5:2101:3. Levels past 25 never affect the
        /// result.
        /// </summary>
        public static int GetSWChecksum(OrderBookSnapshot obs)
        {
            if (obs == null) throw new ArgumentNullException(nameof(obs));

            // With both sides null the result is 0 without any hashing; a single null side just
            // adds nothing.
            if(obs.Bids == null && obs.Offers == null) return 0; // Cannot checksum without some form of data, even if it was empty!

            var sb = new StringBuilder();
            for (int i = 0; i < 25; i++) //Generic checksum for all exchanges / all depths
            {
                if (obs.Bids != null && i < obs.Bids.Count)
                {
                    var bid = obs.Bids[i];
                    // A level with a null price adds no text at all, so its size is ignored as
                    // well.
                    if (bid.Price != null)
                    {
                        sb.Append(bid.Price.Value).Append(':').Append(bid.Size);
                    }
                    // if we have null price, we may have a bid provided with no price, which is odd, but we will still checksum
                }

                if (obs.Offers != null && i < obs.Offers.Count)
                {
                    var ask = obs.Offers[i];
                    if (ask.Price != null)
                    {
                        sb.Append(ask.Price.Value).Append(':').Append(ask.Size);
                    }
                }
            }

            var checksumBytes = Encoding.ASCII.GetBytes(sb.ToString());              
            // ComputeHash returns the four CRC bytes, and BitConverter reads them in the machine's
            // byte order to form the int.
            return BitConverter.ToInt32(Crc32.Value.ComputeHash(checksumBytes), 0);
        }

        /// <summary>
        /// Recomputes the checksum from the snapshot and compares it with the given value. A null
        /// snapshot throws rather than returning false, and a snapshot with both sides null matches
        /// only 0.
        /// </summary>
        public static bool CheckSWOrderBookStateValid(OrderBookSnapshot obs, int checksum)
        {
            int swChecksum = MITEVEX.Utilities.ExchangeUtils.GetSWChecksum(obs);
            if (swChecksum != checksum)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// One entry per exchange: the exchange, three text labels, a flag, a second flag, a
        /// further label and five more flags, all in the order ExchangeDetail's constructor takes
        /// them. Only FTX, OKX, VirtualVault and ZKSync set the second flag, and they are the only
        /// entries whose further label is non-empty.
        /// </summary>
        private static List<ExchangeDetail> _allExchangesDetails = new List<ExchangeDetail>()
        {
            new ExchangeDetail(ExchangeName.Deribit , "Password", "UserName", "Name", true, false, ""                   , false, false, false, false, false),
            new ExchangeDetail(ExchangeName.Bitfinex, "Secret Key", "API Key", "Label", true, false, ""                  , false, false, false, false, false),
            new ExchangeDetail(ExchangeName.Bitget , "API Key Secret", "API Key", "Label", true, false, ""                , false, true, false, false, false),
            new ExchangeDetail(ExchangeName.Binance , "Secret", "ID", "Name", true, false, ""                            , false, true, true, true, false),
            new ExchangeDetail(ExchangeName.Hyperliquid , "Private Key", "API Key", "Name", true, false, ""              , false, true, true, true, true),
            new ExchangeDetail(ExchangeName.Bybit , "Private Key", "API Key", "Name", true, false, ""                     , false, false, false, false, false),
            new ExchangeDetail(ExchangeName.Ig , "", "Auto generated ID", "Label", false, false, ""                       , false, false, false, false, false),
            new ExchangeDetail(ExchangeName.Coinbase , "Client Secret", "Client ID", "Name", true, false, ""              , true, true, true, true, true),
            new ExchangeDetail(ExchangeName.dYdX , "Signature for 'dYdX Stark Key'", "Signature for 'dYdX Onboarding'", "Name", true, false, "", true, false, false, false, false),
            new ExchangeDetail(ExchangeName.KrakenSpot , "", "Address", "Label", false, false, ""                                              , false, false, false, false, false),
            new ExchangeDetail(ExchangeName.Bitstamp , "API Secret", "API Key", "Name", true, false, ""                                     , true, false, false, false, false),
            new ExchangeDetail(ExchangeName.StarkWareSpot , "API Secret", "API Key", "Name", true, false, ""                                , true, false, false, false, false),
            new ExchangeDetail(ExchangeName.GateIO , "API Secret", "API Key", "Name", true, false, ""                                       , false, false, false, false, false),
            new ExchangeDetail(ExchangeName.Gemini , "Secret Key", "Access Key", "Notes", true, false, ""                                   , false, true, true, true, true),
            new ExchangeDetail(ExchangeName.DigitalOcean , "Private Key", "Public Key", "Name", true, false, ""                             , false, false, false, false, false),
            new ExchangeDetail(ExchangeName.Delta , "Secret", "Key ID", "Name", true, false, ""                                               , false, false, false, false, false),
            new ExchangeDetail(ExchangeName.FTX , "Secret Key", "API Key", "Label", true, true, "Passphrase"                                , false, false, false, false, false),
            new ExchangeDetail(ExchangeName.Trezor , "", "xPub, yPub, zPub", "Label", false, false, ""                              , false, false, false, false, false),
            new ExchangeDetail(ExchangeName.Hitbtc3 , "Secret", "API Key", "Name", true, false, ""                                          , false, true, true, true, false),
            new ExchangeDetail(ExchangeName.OKX , "Secret", "API Key", "Name", true, true, "Passphrase"                                      , false, true, true, true, false),
            new ExchangeDetail(ExchangeName.Phemex , "Secret Key", "Access Key", "Label", true, false, ""                                   , false, false, false, false, false),
            new ExchangeDetail(ExchangeName.VirtualVault , "API Wallet Private Key", "Main Wallet Address (this is not the API wallet address)", "Name", true, true, "Vault or Sub-Account Address (optional)", false, false, false, false, false),
            new ExchangeDetail(ExchangeName.ZKSync , "Private Key", "Public Key", "Name", true, true, "Account Index", false, false, false, false, false),
            new ExchangeDetail(ExchangeName.Paradex , "Secret Key", "public key", "Name", false, false, ""                                   , false, false, false, false, false)
        };

        /// <summary>
        /// Returns the shared list itself, so callers see and share any change made to it.
        /// </summary>
        public static List<ExchangeDetail> AllExchangesDetails => _allExchangesDetails;

    }
}
