/*
 * Converts amounts between currencies using one exchange's spot instruments as a graph of currency
 * pairs. Init loads the pairs and their 24-hour volumes into _exchangeRateNodes. ConvertCurrency
 * finds a path through that graph with a breadth-first search, caches the path, and multiplies the
 * live prices along it. Prices arrive through subscriptions on Bob and are held in
 * _currencyConverterPrices. If a currency is unknown to Bob, or no path reaches the target, the
 * conversion goes through DefaultCurrency instead. A one-minute timer unsubscribes from pairs no
 * conversion has used recently and drops the cached paths that depended on them.
 */
using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ConcurrentCollections;

namespace MITEVEX.Engine.Exchanges.CurrencyConverters
{
    public abstract class ExchangeCurrencyConverter : CurrencyConverterBase
    {
        /// <summary>
        /// Runs as a one-shot timer: it is created with an infinite period, and _timer_Tick re-arms
        /// it in its finally block. Setting it to null in Dispose stops the re-arming.
        /// </summary>
        protected System.Threading.Timer _timer;
        /// <summary>
        /// Holds the time the last tick finished while online. It stays default until the first
        /// such tick completes, and the ten-minute cache reset checks for that default.
        /// </summary>
        private DateTime _lastTimerCompletionTime;

        public Bob Bob { get; protected set; }

        /// <summary>
        /// Static, so every converter instance rents its temporary conversions from this one pool.
        /// A rented object has to be returned and must not be referenced after that.
        /// </summary>
        private static readonly CurrencyConversionPool _pool = new(100);

        /// <summary>
        /// Maps GetKey(base, quote) for each tradeable spot pair to its node. Only the listed
        /// direction is stored; GetPath infers the reverse direction as an inverse node.
        /// </summary>
        protected SWConcDictionary<string, ExchangeRateNode> _exchangeRateNodes = new SWConcDictionary<string, ExchangeRateNode>();
        /// <summary>
        /// Maps GetKey(from, to) to the node path last found. A null value means the search found
        /// no path, so later lookups return null at once until the entry is removed by the timer or
        /// by Dispose.
        /// </summary>
        protected SWConcDictionary<string, List<ExchangeRateNode>> _cachedPaths = new SWConcDictionary<string, List<ExchangeRateNode>>();
        /// <summary>
        /// Holds from/to keys already warned about as having no path, so ConvertCurrency returns
        /// early for them. Each timer tick clears it, which allows the next failing conversion to
        /// search and log again.
        /// </summary>
        protected ConcurrentHashSet<string> _alreadyReportedExchangeRatesHasNoPath = new ConcurrentHashSet<string>();

        /// <summary>
        /// Keyed by the concatenated base and quote symbol with no separator (see
        /// GetSymbolSWFromExchangeRateNode), not by GetKey. OnCurrencyConverterPrice fills it from
        /// subscriptions.
        /// </summary>
        protected SWConcDictionary<string, CurrencyConverterPrice> _currencyConverterPrices = new SWConcDictionary<string, CurrencyConverterPrice>();

        public ExchangeCurrencyConverter(Bob bob, MITEVEX.Engine.ServicePackages.ExchangeServicePackage exchangeServicePackage)
        {
            _exchangeServicePackage = exchangeServicePackage;
            _logger = exchangeServicePackage.Logger;
            Bob = bob;
            // The first tick is due one minute after construction. Because the period is
            // Timeout.Infinite, only the tick itself schedules the next one.
            _timer = new System.Threading.Timer(_timer_Tick, null, TimeUtils.MS_IN_MINUTE, Timeout.Infinite);
        }

        public override async System.Threading.Tasks.Task Init()
        {
            // Once the state is set here, CheckSWCurrencies and CheckSWInstruments can each wait
            // up to about ten seconds before the node map is built.
            CurrencyConverterState = CurrencyConverterState.Initialising;

            await CheckSWCurrencies();
            await CheckSWInstruments();

            // Only tradeable spot instruments become nodes here. TryAddSingleExchangeRateNode also
            // admits derivative underlyings later on.
            List<SWInstrument> swInstruments = Bob
                .GetSWInstrumentsInternal()
                .Where(i => i.InstrumentKind == InstrumentKind.Spot && i.SWInstrumentTradeable)
                .ToList();

            // The new map is built separately and then applied in one call, so concurrent GetPath
            // calls never see a half-filled node map.
            SWConcDictionary<string, ExchangeRateNode> newExchangeRateNodes = new SWConcDictionary<string, ExchangeRateNode>();
            foreach (SWInstrument instrument in swInstruments)
            {
                string key = GetKey(instrument.BaseCurrency, instrument.QuoteCurrency);
                newExchangeRateNodes.TryAdd(key, new ExchangeRateNode(instrument.BaseCurrency, instrument.QuoteCurrency, false));
            }
            _exchangeRateNodes.UpdateToOnly(newExchangeRateNodes); // 03jun2023: Replaced .Clear and .TryAdd because we probably didn't need to clear in the first place as new exchange rate nodes are only picked up from a full refresh of the SWInstruments.

            // A zero volume, or a pair with no node, leaves the node's volume unchanged. GetPath
            // then ranks nodes with null volume ahead of nodes with zero or negative volume.
            List<CurrencyConverterPriceDTO> currencyConverterPrices = await Bob.TryGetAllCurrencyConverterPricesForVolumeMapping();
            foreach(CurrencyConverterPriceDTO dto in currencyConverterPrices)
            {
                string key = GetKey(dto.BaseCurrency, dto.QuoteCurrency);
                ExchangeRateNode node;

                if (dto.BaseCurrency24HrVolume != 0 && _exchangeRateNodes.TryGetValue(key, out node) == true)
                {
                    node.BaseCurrency24HrVolume = dto.BaseCurrency24HrVolume;
                }
            }

            CurrencyConverterState = CurrencyConverterState.Initialised;
        }

        /// <summary>
        /// Convenience overload that builds a CurrencyConversion from the arguments and returns it
        /// once filled. If conversion fails, ReturnedValue may still be null.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<CurrencyConversion> ConvertCurrency(string fromCurrency, string toCurrency, decimal? value, ExchangeName exchangeName, ExchangeSite site, int recursionLevel)
        {
            CurrencyConversion conversion = new CurrencyConversion();
            conversion.From = fromCurrency;
            conversion.To = toCurrency;
            conversion.Initialvalue = value;
            conversion.ExchangeName = exchangeName;
            conversion.ExchangeSite = site;
            await ConvertCurrency(conversion, recursionLevel);
            return conversion;
        }

        /// <summary>
        /// Fills conversion.ReturnedValue and conversion.Path in place. Every failure returns early
        /// with ReturnedValue left as it was. conversion.To may be changed to DefaultCurrency when
        /// only that target can be reached, and callers such as ConvertUsingUnknownFromCurrency
        /// compare To to detect it.
        /// </summary>
        public virtual async System.Threading.Tasks.Task ConvertCurrency(CurrencyConversion conversion, int recursionLevel)
        {
            #region Validation

            ExchangeName exchangeName = conversion.ExchangeName;
            ExchangeSite site = conversion.ExchangeSite;
            string fromCurrency = conversion.From;
            string toCurrency = conversion.To;
            decimal? value = conversion.Initialvalue;

            // Missing currencies or a null amount leave the conversion untouched.
            if (string.IsNullOrEmpty(fromCurrency) || string.IsNullOrEmpty(toCurrency) || value == null)
                return;

            if (value == decimal.Zero)
            {
                conversion.ReturnedValue = decimal.Zero;
                return;
            }

            // Node keys come from instrument currencies, so both sides are upper-cased before any
            // key is built; a lower-case "btc" would otherwise never match.
            fromCurrency = fromCurrency.ToUpper();
            toCurrency = toCurrency.ToUpper();

            // shouldn't happen but make sure we don't need to actaully do anything
            if (fromCurrency == toCurrency)
            {
                conversion.ReturnedValue = value;
                return;
            }

            // The initialisation check comes after the cheap shortcuts, so zero and same-currency
            // conversions never wait on it.
            await EnsureInitialised();

            // When Bob does not know the source currency, the conversion is tried indirectly. If
            // that returns false, the normal path search below still runs.
            if (!Bob.TryGetSWCurrency(fromCurrency, out _))
            {
                if (await ConvertUsingUnknownFromCurrency(conversion, exchangeName, site, recursionLevel))
                {
                    return;
                }
            }

            #endregion Validation

            #region GetPath

            string key = GetKey(fromCurrency, toCurrency);

            List<ExchangeRateNode> nodePath = await GetPath(fromCurrency, toCurrency);

            // With no direct path, the code retries toward DefaultCurrency and sets conversion.To
            // to match. For example, converting ABC to XYZ with no route, but a route ABC to
            // DefaultCurrency, returns the DefaultCurrency amount with To set to DefaultCurrency.
            if (nodePath == null || nodePath.Count == 0)
            {
                if (_alreadyReportedExchangeRatesHasNoPath.Contains(key))
                    return;

                // From here on, key refers to the DefaultCurrency pair, and it is this key that
                // the early return below checks.
                key = GetKey(fromCurrency, DefaultCurrency);
                if (fromCurrency == DefaultCurrency)
                {
                    conversion.To = DefaultCurrency;
                    conversion.ReturnedValue = conversion.Initialvalue;
                    return;
                }

                nodePath = await GetPath(fromCurrency, DefaultCurrency);
                if (nodePath == null || nodePath.Count == 0)
                {
                    if (_alreadyReportedExchangeRatesHasNoPath.Contains(key))
                        return;

                    await _logger.LogWarningMessageOnce($"{GetType().Name} could not find ExchangeRate to convert from {fromCurrency} to {toCurrency} from Exchange {exchangeName}. No path found.");
                    // The key recorded here is the original from/to pair, which the first check
                    // above consults on later calls until the timer clears the set.
                    _alreadyReportedExchangeRatesHasNoPath.Add(GetKey(fromCurrency, toCurrency));
                    return;
                }

                conversion.To = DefaultCurrency;
            }

            #endregion GetPath

            // The running product starts at the input amount and is multiplied by one rate per
            // hop.
            decimal? result = value.Value;

            foreach (ExchangeRateNode node in nodePath.ToList()) // ToList so that if _exchangeRateNodes changes from unsubscribing after 10 mins, we don't blow up nicely. Would rather skip this once and calculate a new path.
            {
                // The nodes in the list are the same objects held in _cachedPaths. This timestamp
                // is what UnsubscribeFromExchangeRateNodesNoLongerInUse reads to decide which
                // subscriptions are idle.
                node.LastUsedUTC = SWDateTime.UTCNow;

                string symbolSW = GetSymbolSWFromExchangeRateNode(node);
                if (Bob == null)
                {
                    await _logger.LogWarningMessageOnce($"{GetType().Name} could not find Bob to convert from {fromCurrency} to {toCurrency} from Exchange {exchangeName}.");
                    return;
                }

                CurrencyConverterPriceDTO ccPriceDTO = null;
                CurrencyConverterPrice ccPrice;
                // With no price pushed yet, the code subscribes so that later calls find one, then
                // reads Bob's copy or falls back to a request for this call. A failed subscription
                // is only logged, and the lookup still goes ahead.
                if (!TryGetCurrencyConverterPrice(symbolSW, out ccPrice))
                {
                    try
                    {
                        await Bob.SubscribeToCurrencyConverterPrice(SWSubscribeType.Subscribe, symbolSW, OnCurrencyConverterPrice);
                    }
                    catch (Exception ex)
                    {
                        await _logger.LogWarningMessageOnce($"{GetType().Name} caught an exception when subscribing to CurrencyConverterPrice for {symbolSW}. This CurrencyConverterPrice will most likely be stale. Please log a request with the Brightleaf support team. Exception Message: {ex.Message}");
                    }

                    try
                    {
                        if (!Bob.TryGetCurrencyConverterPrice(symbolSW, out ccPriceDTO))
                            ccPriceDTO = await Bob.GetCurrencyConverterPrice(symbolSW);
                    }
                    catch (Exception ex)
                    {
                        await _logger.LogWarningMessageOnce($"{GetType().Name} caught an exception when making a rest request for a CurrencyConverterPrice for {symbolSW}. This CurrencyConverterPrice might not be available. ex.Message: {ex.Message}");
                    }

                    if (ccPriceDTO == null)
                    {
                        await _logger.LogWarningMessageOnce($"{GetType().Name} could not find ExchangeRate to convert from {fromCurrency} to {toCurrency} from Exchange {exchangeName.ToString()}, missing price for {symbolSW}.");
                        return;
                    }
                }
                else
                {
                    ccPriceDTO = ccPrice.GetDTO();
                }

                // An inverse hop divides by the price, so a zero price stops the conversion with
                // no value. A zero price on a direct hop just gives a zero result.
                if (node.IsInverse && ccPriceDTO.LastPrice == 0)
                    return;

                // Worked example: a hop USD to BTC is stored as inverse of BTCUSD. With a
                // LastPrice of 50000, the rate is 1/50000, so 1000 USD becomes 0.02 BTC.
                decimal? rate = node.IsInverse ? ((1.0M / (ccPriceDTO.LastPrice))) : ccPriceDTO.LastPrice;
                result = result * rate;
                // Every hop taken here is recorded under Bob's exchange, creating the set for that
                // exchange on first use.
                if (!conversion.Path.TryGetValue(Bob.ExchangeName, out var rates))
                {
                    rates = new ConcurrentHashSet<ExchangeRate>();
                    conversion.Path.TryAdd(Bob.ExchangeName, rates);
                }

                rates.Add(new ExchangeRate(node.From, node.To, rate));
            }

            conversion.ReturnedValue = result;
        }

        /// <summary>
        /// Converts when Bob does not know conversion.From, using the shared converter in
        /// _exchangeServicePackage, which may route to other exchanges. It returns true only after
        /// setting ReturnedValue and merging the sub-conversions' paths into conversion.Path.
        /// Returning false leaves ReturnedValue unset so the caller can try its own path.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> ConvertUsingUnknownFromCurrency(CurrencyConversion conversion, ExchangeName exchangeName, ExchangeSite site, int recursionLevel)
        {
            // When the target is known, the conversion is run backwards for one unit: if 1 USD = 4
            // ABC, then 10 ABC = 10 / 4 = 2.5 USD.
            if (Bob.TryGetSWCurrency(conversion.To, out _))
            {
                // First we try get the currency conversion if we only reverse the from and to
                CurrencyConversion currencyToCurrencyConversion = _pool.Rent();
                try
                {
                    currencyToCurrencyConversion.From = conversion.To;
                    currencyToCurrencyConversion.To = conversion.From;
                    currencyToCurrencyConversion.Initialvalue = 1.0M;
                    currencyToCurrencyConversion.ExchangeName = exchangeName;
                    currencyToCurrencyConversion.ExchangeSite = site;
                    await _exchangeServicePackage.TheCurrencyConverter.ConvertCurrency(currencyToCurrencyConversion, recursionLevel);
                    // A null or zero result cannot be divided by, and a changed To means the
                    // sub-conversion fell back to DefaultCurrency. Either way the result would be
                    // in the wrong unit.
                    if (currencyToCurrencyConversion.ReturnedValue == null || currencyToCurrencyConversion.ReturnedValue == decimal.Zero || currencyToCurrencyConversion.To != conversion.From)
                        return false;

                    conversion.ReturnedValue = conversion.Initialvalue / (currencyToCurrencyConversion.ReturnedValue.Value);

                    // add path from currencyToCurrencyConversion
                    foreach (ExchangeName e in currencyToCurrencyConversion.Path.Keys)
                    {
                        if (currencyToCurrencyConversion.Path.TryGetValue(e, out var r))
                        {
                            // The sub-conversion ran To to From, so each recorded rate is flipped
                            // to read in the caller's direction. New sets are built so nothing is
                            // shared with the pooled object.
                            var _rates = new ConcurrentHashSet<ExchangeRate>(r.Select(r => new ExchangeRate(r.To, r.From, 1.0M / (r.Rate))));
                            if (!conversion.Path.TryGetValue(e, out var rates))
                            {
                                conversion.Path.TryAdd(e, _rates);
                            }
                            else
                            {
                                rates.AddRange(_rates);
                            }
                        }
                    }

                    return true;
                }
                finally
                {
                    // Runs after the path has been copied out. The rented object is handed back
                    // even when the sub-conversion throws.
                    _pool.Return(currencyToCurrencyConversion);
                }
            }
            else
            {
                // Get both assets in to currencies and divide the result.

                CurrencyConversion currencyToToCurrencyConversion = _pool.Rent();
                // Neither currency is known here, so both are priced from one unit of
                // DefaultCurrency. If 1 unit = 2 XYZ and 1 unit = 4 ABC, then 10 ABC = 10 * 2 / 4
                // = 5 XYZ.
                CurrencyConversion currencyToFromCurrencyConversion = _pool.Rent();
                try
                {
                    currencyToToCurrencyConversion.From = DefaultCurrency;
                    currencyToToCurrencyConversion.To = conversion.To;
                    currencyToToCurrencyConversion.Initialvalue = 1.0M;
                    currencyToToCurrencyConversion.ExchangeName = exchangeName;
                    currencyToToCurrencyConversion.ExchangeSite = site;
                    await _exchangeServicePackage.TheCurrencyConverter.ConvertCurrency(currencyToToCurrencyConversion, recursionLevel);

                    // A changed To means the sub-conversion could only reach DefaultCurrency, so
                    // its value is not in the target unit.
                    if (currencyToToCurrencyConversion.ReturnedValue == null || currencyToToCurrencyConversion.To != conversion.To)
                        return false;

                    currencyToFromCurrencyConversion.From = DefaultCurrency;
                    currencyToFromCurrencyConversion.To = conversion.From;
                    currencyToFromCurrencyConversion.Initialvalue = 1.0M;
                    currencyToFromCurrencyConversion.ExchangeName = exchangeName;
                    currencyToFromCurrencyConversion.ExchangeSite = site;
                    await _exchangeServicePackage.TheCurrencyConverter.ConvertCurrency(currencyToFromCurrencyConversion, recursionLevel);

                    // This result is the divisor below, so zero is rejected along with null and a
                    // fallen-back target.
                    if (currencyToFromCurrencyConversion.ReturnedValue == null || currencyToFromCurrencyConversion.ReturnedValue == decimal.Zero || currencyToFromCurrencyConversion.To != conversion.From)
                        return false;

                    conversion.ReturnedValue = ((conversion.Initialvalue * currencyToToCurrencyConversion.ReturnedValue.Value) / currencyToFromCurrencyConversion.ReturnedValue.Value);

                    // add path from currencyToCurrencyConversion
                    foreach (ExchangeName e in currencyToToCurrencyConversion.Path.Keys)
                    {
                        if (currencyToToCurrencyConversion.Path.TryGetValue(e, out var r))
                        {
                            // This leg already runs from DefaultCurrency to the target, which is
                            // the caller's direction, so its rates are copied unchanged.
                            var _rates = new ConcurrentHashSet<ExchangeRate>(r.Select(r => new ExchangeRate(r.From, r.To, r.Rate)));
                            if (!conversion.Path.TryGetValue(e, out var rates))
                            {
                                conversion.Path.TryAdd(e, _rates);
                            }
                            else
                            {
                                rates.AddRange(_rates);
                            }
                        }
                    }

                    foreach (ExchangeName e in currencyToFromCurrencyConversion.Path.Keys)
                    {
                        if (currencyToFromCurrencyConversion.Path.TryGetValue(e, out var r))
                        {
                            // This leg ran DefaultCurrency to From; flipping its rates gives From
                            // to DefaultCurrency, matching the caller's direction.
                            var _rates = new ConcurrentHashSet<ExchangeRate>(r.Select(r => new ExchangeRate(r.To, r.From, 1.0M / (r.Rate))));
                            if (!conversion.Path.TryGetValue(e, out var rates))
                            {
                                conversion.Path.TryAdd(e, _rates);
                            }
                            else
                            {
                                rates.AddRange(_rates);
                            }
                        }
                    }

                    return true;
                }
                finally
                {
                    // Both rented objects go back to the pool even when either sub-conversion
                    // throws.
                    _pool.Return(currencyToToCurrencyConversion);
                    _pool.Return(currencyToFromCurrencyConversion);
                }
            }

        }

        /// <summary>
        /// Adds one pair after Init, for a tradeable spot instrument or one marked as a derivative
        /// underlying for conversion. It returns false for non-spot instruments and for pairs
        /// already present. Paths that are already cached are not recalculated.
        /// </summary>
        public bool TryAddSingleExchangeRateNode(SWInstrument swInstrument)
        {
            if (swInstrument.InstrumentKind != InstrumentKind.Spot)
                return false;

            if (swInstrument.SWInstrumentTradeable || swInstrument.DerivativeUnderlyingForCurrencyConversion)
            {
                string key = GetKey(swInstrument.BaseCurrency, swInstrument.QuoteCurrency);
                return _exchangeRateNodes.TryAdd(key, new ExchangeRateNode(swInstrument.BaseCurrency, swInstrument.QuoteCurrency, false));
            }

            return false;
        }

        /// <summary>
        /// Breadth-first search over currencies, where any node touching a currency links it in
        /// both directions. It returns the path with the fewest hops; among equal-length paths,
        /// pairs with higher 24-hour volume are explored first. Results, including null for no
        /// path, are cached under GetKey(from, to). Each hop is also subscribed for prices.
        /// </summary>
        private async System.Threading.Tasks.Task<List<ExchangeRateNode>> GetPath(string from, string to)
        {
            string key = GetKey(from, to);
            List<ExchangeRateNode> cachedPath;
            if (_cachedPaths.TryGetValue(key, out cachedPath))
                return cachedPath;

            // track currencies found so we don't go in circles
            Dictionary<string, object> foundCurrencies = new Dictionary<string, object>();
            // The starting currency is marked first, so no path ever leads back to it.
            foundCurrencies.Add(from, null);

            // Works as a queue of partial currency paths. Index 0 is the path being expanded, and
            // new one-step extensions are appended at the end.
            List<List<string>> breadthTreeOfCurrencyPaths = new List<List<string>>();
            breadthTreeOfCurrencyPaths.Add(new List<string>() { from });

            bool needToLookForMoreCurrencies = true;

            while (needToLookForMoreCurrencies)
            {
                // start new breadth
                List<string> newCurrencies = new List<string>();

                // action taken for new found currency
                Action<string> actionForFoundCurrency = (c) =>
                {
                    if (!foundCurrencies.ContainsKey(c))
                    {
                        foundCurrencies.Add(c, null);
                        newCurrencies.Add(c);
                    }
                };

                // get last currency in the first path
                string curr = breadthTreeOfCurrencyPaths[0].Last();

                // get exchange rate nodes for that currency
                List<ExchangeRateNode> exchangeRateNodesContainingCurrency_ordered = _exchangeRateNodes.Values.Where(x => (x.From == curr || x.To == curr) && x.BaseCurrency24HrVolume != null && x.BaseCurrency24HrVolume > 0.0m).OrderByDescending(x => x.BaseCurrency24HrVolume).ToList();
                List<ExchangeRateNode> exchangeRateNodesContainingCurrency_zeroOrNull = _exchangeRateNodes.Values.Where(x => (x.From == curr || x.To == curr) && x.BaseCurrency24HrVolume != null && x.BaseCurrency24HrVolume <= 0.0m).OrderByDescending(x => x.BaseCurrency24HrVolume).ToList();
                List<ExchangeRateNode> exchangeRateNodesContainingCurrency_noVolume = _exchangeRateNodes.Values.Where(x => (x.From == curr || x.To == curr) && x.BaseCurrency24HrVolume == null).ToList();

                List<ExchangeRateNode> exchangeRateNodesContainingCurrencies = new List<ExchangeRateNode>();
                exchangeRateNodesContainingCurrencies.AddRange(exchangeRateNodesContainingCurrency_ordered);
                exchangeRateNodesContainingCurrencies.AddRange(exchangeRateNodesContainingCurrency_noVolume);
                exchangeRateNodesContainingCurrencies.AddRange(exchangeRateNodesContainingCurrency_zeroOrNull);

                foreach (ExchangeRateNode exchangeRateNode in exchangeRateNodesContainingCurrencies)
                {
                    // Both ends are passed because the current currency may be either side of the
                    // pair. Passing it again does nothing, as it is already marked as found.
                    actionForFoundCurrency(exchangeRateNode.From);
                    actionForFoundCurrency(exchangeRateNode.To);
                }

                // create new paths if there are new currencies to traverse
                foreach (string currencyNew in newCurrencies)
                {
                    List<string> newPath = breadthTreeOfCurrencyPaths[0].ToList();
                    newPath.Add(currencyNew);
                    breadthTreeOfCurrencyPaths.Add(newPath);

                    // Stopping at the target leaves the path ending in the target as the last
                    // entry in the queue. The removal below takes out only index 0, so the queue
                    // is never empty at that point.
                    if (currencyNew == to)
                    {
                        needToLookForMoreCurrencies = false;
                        break;
                    }
                }

                // remove the path for this breadth
                breadthTreeOfCurrencyPaths.RemoveAt(0);

                // An empty queue means every reachable currency was expanded without meeting the
                // target.
                if (breadthTreeOfCurrencyPaths.Count == 0)
                {
                    needToLookForMoreCurrencies = false;
                }
            }

            if (breadthTreeOfCurrencyPaths.Count == 0)
            {
                // Caching null makes repeated lookups for an unreachable pair skip the search
                // until the entry is removed.
                _cachedPaths.TryAdd(key, null);
                return null;
            }

            // Last path is our winning path between from and to
            List<string> currencyPath = breadthTreeOfCurrencyPaths.Last();
            List<ExchangeRateNode> nodePath = new List<ExchangeRateNode>();
            // get path of exchange rate nodes
            for (int i = 0; i < currencyPath.Count - 1; i++)
            {
                // A hop is inverse when only the reverse pair exists. For path [USD, BTC] with
                // node "BTC|USD", this gives isInverse true, rateKey "BTC|USD" and volumeKey
                // "BTCUSD".
                bool isInverse = !_exchangeRateNodes.ContainsKey(GetKey(currencyPath[i], currencyPath[i + 1]));
                string rateKey = isInverse ? GetKey(currencyPath[i + 1], currencyPath[i]) : GetKey(currencyPath[i], currencyPath[i + 1]);
                // Built without a separator, which matches the key GetSymbolSWFromExchangeRateNode
                // produces and the key used in _currencyConverterPrices.
                string volumeKey = isInverse ? currencyPath[i + 1] + currencyPath[i] : currencyPath[i] + currencyPath[i + 1];

                decimal? baseCurrency24HrVolume = null;
                ExchangeRateNode node;
                if (_exchangeRateNodes.TryGetValue(rateKey, out node))
                {
                    baseCurrency24HrVolume = node.BaseCurrency24HrVolume;
                }

                // A fresh node is built for the path, so LastUsedUTC stamps land on the cached
                // path's nodes, not on the nodes in _exchangeRateNodes.
                nodePath.Add(new ExchangeRateNode(currencyPath[i], currencyPath[i + 1], isInverse) { BaseCurrency24HrVolume = baseCurrency24HrVolume});
                // prefetch the currency converter prices so that we don't slow things down later
                _currencyConverterPrices.TryRemove(volumeKey, out var _);
                await Bob.SubscribeToCurrencyConverterPrice(SWSubscribeType.Subscribe, volumeKey, OnCurrencyConverterPrice);
            }

            // if there is a currency path add it to the cache and return it
           _cachedPaths.TryAdd(key, nodePath);
            return nodePath;
        }

        /// <summary>
        /// Subscription callback that keeps the latest price per symbol. Prices that arrive during
        /// or after Dispose are ignored, so the cleared dictionary is not refilled.
        /// </summary>
        protected System.Threading.Tasks.Task OnCurrencyConverterPrice(CurrencyConverterPrice ccp)
        {
            if (CurrencyConverterState == CurrencyConverterState.Disposing || CurrencyConverterState == CurrencyConverterState.Disposed)
                return System.Threading.Tasks.Task.CompletedTask;

            _currencyConverterPrices[ccp.SymbolSW] = ccp;
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Reads only prices pushed through subscriptions. ConvertCurrency falls back to Bob when
        /// this returns false.
        /// </summary>
        protected bool TryGetCurrencyConverterPrice(string symbolSW, out CurrencyConverterPrice ccPrice)
        {
            return _currencyConverterPrices.TryGetValue(symbolSW, out ccPrice);
        }

        /// <summary>
        /// Timer callback. An exception escaping an async void method reaches no caller, so every
        /// exception is caught here, including any thrown by the logger itself.
        /// </summary>
        private async void _timer_Tick(object state)
        {
            try
            {
                // only bother cleaning cache and unsubscribing if online, otherwise the cache will be cleared and then any currencies will not be subscribed to. Meaning that the next conversion will perform a ton of rest calls.
                if (_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck == false)
                    return;

                await ClearStaleCacheAndUnsubscribeIfNecessary();

                // Stamped only after an online pass completes, so ticks spent offline leave it
                // unchanged.
                _lastTimerCompletionTime = SWDateTime.UTCNow;
            }
            catch (Exception ex)
            {
                try
                {
                    await _logger.Error(ex, nameof(_timer_Tick));
                }
                catch (Exception)
                {
                    // Dont let any exception throw from this catch block.
                }
            }
            finally
            {
                // Re-arms the one-shot timer whether the pass succeeded, failed or returned early
                // because the exchange was offline.
                if (_timer != null)
                    _timer.Change(TimeUtils.MS_IN_MINUTE, Timeout.Infinite); // schedule again in 1 minute.
            }
        }

        private async System.Threading.Tasks.Task ClearStaleCacheAndUnsubscribeIfNecessary()
        {
            // Clearing the reported set each tick means a pair with no path is searched and warned
            // about again at most about once a minute.
            if (_alreadyReportedExchangeRatesHasNoPath.Count > 0)
            {
                _alreadyReportedExchangeRatesHasNoPath.Clear();
            }

            await UnsubscribeFromExchangeRateNodesNoLongerInUse();

            // clear cache after 10 minutes to avoid any further cost with having to recalculate all the currency paths
            if (_lastTimerCompletionTime != default(DateTime) && SWDateTime.UTCNow >= _lastTimerCompletionTime.AddMinutes(10))
            {
                _cachedPaths.Clear();
            }
        }


        /// <summary>
        /// Groups every cached path's nodes by price symbol, keeping the latest LastUsedUTC across
        /// all paths that share that symbol. A symbol unused for over a minute is unsubscribed.
        /// Every cached path that uses it and its stored price are then removed, so the next
        /// conversion searches again and resubscribes.
        /// </summary>
        private async System.Threading.Tasks.Task UnsubscribeFromExchangeRateNodesNoLongerInUse()
        {
            Dictionary<string, (DateTime lastConversionUTC, HashSet<string> keysToRemoveIfUnsubRequired)> nodesUsedInCachedConversions = new Dictionary<string, (DateTime lastConversionUTC, HashSet<string> keysToRemoveIfUnsubRequired)>();

            foreach (KeyValuePair<string, List<ExchangeRateNode>> pathKvp in _cachedPaths)
            {
                // Null entries are cached no-path results, with no nodes to check.
                if (pathKvp.Value == null)
                    continue;

                foreach (ExchangeRateNode node in pathKvp.Value)
                {
                    string symbolSW = GetSymbolSWFromExchangeRateNode(node);

                    if (nodesUsedInCachedConversions.TryGetValue(symbolSW, out var cachedNodeInfo) == false)
                    {
                        nodesUsedInCachedConversions.TryAdd(symbolSW, (node.LastUsedUTC, new HashSet<string>() { pathKvp.Key }));
                    }
                    else
                    {
                        // The tuple is a value type, so the updated copy has to be written back to
                        // the dictionary below.
                        if (node.LastUsedUTC > cachedNodeInfo.lastConversionUTC)
                            cachedNodeInfo.lastConversionUTC = node.LastUsedUTC;

                        cachedNodeInfo.keysToRemoveIfUnsubRequired.Add(pathKvp.Key);
                        nodesUsedInCachedConversions[symbolSW] = cachedNodeInfo;
                    }
                }
            }

            foreach (KeyValuePair<string, (DateTime lastConversionUTC, HashSet<string> keysToRemoveIfUnsubRequired)> kvp in nodesUsedInCachedConversions)
            {
                // For example, a symbol last used at 10:00:00 is unsubscribed by the first tick
                // after 10:01:00, even if paths cached for other pairs still hold it.
                if (SWDateTime.UTCNow > kvp.Value.lastConversionUTC.AddMinutes(1))
                {
                    try
                    {
                        // If unsubscribing throws, the paths and price are kept, and the next tick
                        // tries again.
                        await Bob.SubscribeToCurrencyConverterPrice(SWSubscribeType.UnSubscribe, kvp.Key, OnCurrencyConverterPrice);

                        foreach (var keyToRemove in kvp.Value.keysToRemoveIfUnsubRequired)
                        {
                            _cachedPaths.TryRemove(keyToRemove, out _);
                            _currencyConverterPrices.TryRemove(kvp.Key, out _);
                        }
                    }
                    catch (Exception ex)
                    {
                        await _logger.LogWarningMessageOnce(GetType().Name + " caught an exception when unsubscribing to CurrencyConverterPrice for " + kvp.Key + ". Please log a request with the Brightleaf support team. Exception Message: " + ex.Message);
                    }
                }
            }
        }

        #region Debug

        /// <summary>
        /// Returns a snapshot list, so callers can iterate it while prices keep updating.
        /// </summary>
        public List<CurrencyConverterPriceDTO> GetCurrencyConverterPricesFromInternalDictionaryForDebuggingOnly()
        {
            return _currencyConverterPrices.Values.Select(x => x.GetDTO()).ToList();
        }

        public List<ExchangeRateNode> GetCurrencyConverterExchangeRateNodesFromInternalDictionaryForDebuggingOnly()
        {
            return _exchangeRateNodes.Values.ToList();
        }

        /// <summary>
        /// Null cache entries (pairs with no path) are left out.
        /// </summary>
        public List<DisplayExchangeRateNode> GetCurrencyConverterDisplayExchangeRateNodesForDebuggingOnly()
        {
            List<DisplayExchangeRateNode> nodes = new List<DisplayExchangeRateNode>();
            foreach (var kvp in _cachedPaths)
            {
                if (kvp.Value != null)
                {
                    nodes.Add(new DisplayExchangeRateNode(kvp.Key, kvp.Value));
                }
            }
            return nodes;
        }

        public List<string> GetCurrencyConverterAlreadyReportedExchangeRatesAsNotFoundForDebuggingOnly()
        {
            return _alreadyReportedExchangeRatesHasNoPath.ToList();
        }

        #endregion

        /// <summary>
        /// Key format for nodes and cached paths, for example "BTC|USD". It is different from the
        /// symbol format used for prices.
        /// </summary>
        protected string GetKey(string from, string to)
        {
            return from + "|" + to;
        }

        /// <summary>
        /// Turns a node back into the listed pair's symbol by swapping ends for inverse hops. From
        /// USD, To BTC, inverse gives "BTCUSD", the same symbol as the direct BTC to USD node.
        /// </summary>
        protected string GetSymbolSWFromExchangeRateNode(ExchangeRateNode node)
        {
            var baseCurrency = node.IsInverse ? node.To : node.From;
            var quoteCurrency = node.IsInverse ? node.From : node.To;

            return baseCurrency + quoteCurrency;
        }

        /// <summary>
        /// Polls up to 100 times at 100 ms, about ten seconds, and continues with only a warning if
        /// no currencies appear.
        /// </summary>
        protected async System.Threading.Tasks.Task CheckSWCurrencies()
        {
            // wait for currencies to be initialised before trying to initialise instruments
            for (int i = 0; i < 100; i++)
            {
                if (Bob.GetSWCurrencies().Count() != 0)
                    break;

                await System.Threading.Tasks.Task.Delay(100);
            }

            if (Bob.GetSWCurrencies().Count() == 0)
            {
                await _logger.LogWarningMessageOnce(Bob.GetType().Name + " does not have any SWCurrencies set up. The base implementation of this ExchangeCurrencyConverter will not work optimally.");
            }
        }

        /// <summary>
        /// Same wait as CheckSWCurrencies. Without instruments, Init builds no nodes, so every path
        /// search finds nothing.
        /// </summary>
        protected async System.Threading.Tasks.Task CheckSWInstruments()
        {
            // wait for instruments to be initialised before trying to initialise
            for (int i = 0; i < 100; i++)
            {
                if (Bob.GetSWInstruments().Count() != 0)
                    break;

                await System.Threading.Tasks.Task.Delay(100);
            }

            if (Bob.GetSWInstruments().Count() == 0)
            {
                await _logger.LogWarningMessageOnce(Bob.GetType().Name + " does not have any SWInstruments set up. The base implementation of this ExchangeCurrencyConverter will not work.");
            }
        }

        /// <summary>
        /// The state is set to Disposing first, so price callbacks arriving during cleanup are
        /// ignored. Setting _timer to null stops a running tick from re-arming it, and clearing Bob
        /// makes ConvertCurrency stop at its Bob check.
        /// </summary>
        public override void Dispose()
        {
            CurrencyConverterState = CurrencyConverterState.Disposing;

            _exchangeRateNodes.Clear();

            _cachedPaths.Clear();
            _alreadyReportedExchangeRatesHasNoPath.Clear();
            _currencyConverterPrices.Clear();

            _timer?.Dispose();
            _timer = null;

            Bob = null;

            CurrencyConverterState = CurrencyConverterState.Disposed;

            base.Dispose();
        }
    }
}
