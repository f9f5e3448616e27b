/*
 * Converts amounts between currencies for custom-balance accounts, using prices held by the
 * associated CustomBalanceBob. When the source is one of Bob's from-coins, ConvertCurrency applies
 * a direct price. When it is only listed among Bob's to-currencies, it computes a cross rate
 * through DefaultCurrency with two recursive ConvertCurrency calls on pooled request objects.
 * Failed conversions leave ReturnedValue unset, with warnings logged for unknown currencies or
 * missing prices. Each rate applied is recorded in the request's Path, grouped by exchange.
 */
using MITEVEX.Engine.Exchanges.CoinGecko;
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using ExtensionMethods = MITEVEX.Engine.Models.Public.ExtensionMethods;

namespace MITEVEX.Engine.Exchanges.CustomBalance
{
    public class CustomBalanceCurrencyConverter : ExchangeCurrencyConverter
    {
        /// <summary>
        /// Shared by every instance of this converter; the two cross-rate helpers rent their
        /// intermediate requests here and give them back in finally blocks.
        /// </summary>
        private static readonly CurrencyConversionPool _pool = new(100);
        /// <summary>
        /// Bob must be a CustomBalanceBob, or this cast throws InvalidCastException; FromCoins,
        /// ToCurrencies and the price subscription are all reached through it.
        /// </summary>
        private CustomBalanceBob CustomBalanceBob => (CustomBalanceBob)Bob;

        public CustomBalanceCurrencyConverter(Bob bob, ExchangeServicePackage exchangeServicePackage) : base(bob, exchangeServicePackage)
        {
        }

        /// <summary>
        /// Pivot for the cross-rate helpers, which convert one unit of this currency into both the
        /// target and the source currency.
        /// </summary>
        protected override string DefaultCurrency => "BITCOIN";

        /// <summary>
        /// Nothing is loaded here; the converter only marks itself initialised and gets every price
        /// from Bob on demand.
        /// </summary>
        public override Task Init()
        {
            CurrencyConverterState = CurrencyConverterState.Initialised;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Wraps the arguments in a new CurrencyConversion and returns it after the in-place
        /// overload has run; callers check ReturnedValue, as the cross-rate helpers do, to see
        /// whether a price was found.
        /// </summary>
        public override async Task<CurrencyConversion> ConvertCurrency(string fromCurrency, string toCurrency, decimal? value, ExchangeName exchangeName, ExchangeSite site, int recursionLevel)
        {
            var conversion = new CurrencyConversion
            {
                From = fromCurrency,
                To = toCurrency,
                Initialvalue = value,
                ExchangeName = exchangeName,
                ExchangeSite = site
            };
            await ConvertCurrency(conversion, recursionLevel);
            return conversion;
        }

        /// <summary>
        /// Fills conversion.ReturnedValue and conversion.Path in place; recursionLevel is passed on
        /// unchanged to the cross-rate helpers.
        /// </summary>
        public override async Task ConvertCurrency(CurrencyConversion conversion, int recursionLevel = 0)
        {
            var fromCurrency = conversion.From;
            var toCurrency = conversion.To;
            var value = conversion.Initialvalue;

            // Incomplete requests return without touching ReturnedValue and without logging.
            if (string.IsNullOrEmpty(fromCurrency) || string.IsNullOrEmpty(toCurrency) || value == null) return;
            // Zero converts to zero for any pair, before initialisation or any price lookup.
            if (value.Value == 0m)
            {
                conversion.ReturnedValue = 0m;
                return;
            }
            // The comparison is case-sensitive, so "btc" and "BTC" fall through to a price lookup
            // instead of returning the value unchanged.
            if (fromCurrency == toCurrency)
            {
                conversion.ReturnedValue = value;
                return;
            }
            if(await EnsureInitialised()== false)
                return;

           // FromCoins decides whether a direct price can be used; ToCurrencies decides whether
           // the target is kept or replaced by BTC.
           var fromCoinFound = CustomBalanceBob.FromCoins.TryGetValue(fromCurrency, out var fromCoin);
           var toCoinKnown = CustomBalanceBob.ToCurrencies.TryGetValue(toCurrency, out var toCurrencyFound);

            // A source that is not a from-coin can still be converted if it appears among the
            // to-currencies, via a cross rate through DefaultCurrency.
            if (fromCoinFound == false)
            {
                if(!CustomBalanceBob.ToCurrencies.TryGetValue(fromCurrency, out var toCoinFound))
                {
                    await _logger.LogWarningMessageOnce($"{GetType().Name} could not find FromCurrency to convert from {fromCurrency} on Exchange {conversion.ExchangeName.ToString()}. Unknown FromCurrency in {GetType().Name}.");
                    return;
                }
                else
                {
                    // Both branches compute a cross rate through DefaultCurrency; see the helpers
                    // below.
                    if (toCoinKnown)
                    {
                        await ConvertUsingFiatFromCurrencyAndKnownToCurrency(conversion, conversion.ExchangeName, conversion.ExchangeSite, recursionLevel);
                    }
                    else 
                    {
                        await ConvertUsingFiatFromCurrencyAndUnknownToCurrency(conversion, conversion.ExchangeName, conversion.ExchangeSite, recursionLevel);
                    }
                }
            }
            else 
            {
                // An unknown target is replaced by BTC, so the result is in BTC and callers must
                // read conversion.To for the unit; for example ETH to XYZ becomes ETH to BTC.
                if (!toCoinKnown) 
                {
                    conversion.To = "BTC";
                    toCurrencyFound = "btc";
                }
                // The price symbol is the two codes joined, for example From ETH and To BTC give
                // ETHBTC.
                var symbolSW = conversion.From + conversion.To;
                CurrencyConverterPriceDTO? ccp = null;
                // Lookup order: the converter's cached price, then a subscription request to Bob,
                // then Bob's cache, then a request through Bob.GetCurrencyConverterPrice.
                if (!TryGetCurrencyConverterPrice(symbolSW, out var cp))
                {
                    try
                    {
                        // A failed subscription is logged, but the one-off lookup below still
                        // runs.
                        await CustomBalanceBob.SubscribeToCustomBalancePrice(fromCurrency, toCurrency);
                    }
                    catch (Exception ex)
                    {
                        await _logger.LogWarningMessageOnce($"{GetType().Name} caught an exception when subscribing to CurrencyConverterPrice for {symbolSW}. This CurrencyConverterPrice will most likely be stale. Please log a request with the Fabrikam support team. Exception Message: {ex.Message}");
                    }

                    // This will attempt to retrieve the exchange rate from bob
                    try
                    {
                        // Bob's cached price is tried before a request is made; any exception here
                        // leaves ccp null.
                        if (!Bob.TryGetCurrencyConverterPrice(symbolSW, out ccp))
                            ccp = await Bob.GetCurrencyConverterPrice(symbolSW);
                    }
                    catch (Exception ex)
                    {
                        await _logger.LogWarningMessageOnce($"{GetType().Name} caught an exception when making a rest request for a CurrencyConverterPrice for {symbolSW}. This CurrencyConverterPrice might not be available. ex.Message: {ex.Message}");                       
                    }

                    // Without a price the conversion ends with ReturnedValue unset.
                    if (ccp == null)
                    {
                        await _logger.LogWarningMessageOnce($"{GetType().Name} could not find ExchangeRate to convert from {fromCurrency} to {toCurrency} from Exchange {conversion.ExchangeName.ToString()}, missing price for {symbolSW}.");
                        return;
                    }
                }
                else ccp = cp.GetDTO();

                // Amount times last price, for example 2 ETH at 0.05 gives 0.1 BTC.
                conversion.ReturnedValue = conversion.Initialvalue * ccp.LastPrice;
                // Path holds one set of rates per exchange, so the rate used here is added to the
                // set for this exchange, creating the set first if needed.
                if (!conversion.Path.TryGetValue(Bob.ExchangeName, out var ccpList))
                {
                    ccpList = new ConcurrentCollections.ConcurrentHashSet<ExchangeRate>();
                    conversion.Path.TryAdd(ExchangeName.CustomBalance, ccpList);
                }
                // The rate is recorded with conversion.To, which is BTC when the target was
                // substituted above.
                ccpList.Add(new ExchangeRate(fromCurrency, conversion.To, ccp.LastPrice));
            }
        }

        /// <summary>
        /// Converts one unit of DefaultCurrency into the target (conversion1) and into the source
        /// (conversion2), then scales the amount by their ratio. With 1 BITCOIN = 50,000 EUR and 1
        /// BITCOIN = 60,000 USD, 120 USD becomes 120 × 50,000 / 60,000 = 100 EUR. If either leg
        /// fails, or the source leg returns zero, ReturnedValue stays unset.
        /// </summary>
        private async Task ConvertUsingFiatFromCurrencyAndKnownToCurrency(CurrencyConversion conversion, ExchangeName exchangeName, ExchangeSite site, int recursionLevel)
        {
            var conversion1 = _pool.Rent();
            var conversion2 = _pool.Rent();
            try
            {
                conversion1.From = DefaultCurrency;
                conversion1.To = conversion.To;
                conversion1.Initialvalue = 1.0m;
                conversion1.ExchangeName = exchangeName;
                conversion1.ExchangeSite = site;
                await ConvertCurrency(conversion1, recursionLevel);
                // Stops before the second lookup when the target leg has no price.
                if (conversion1.ReturnedValue is null)
                    return;
                conversion2.From = DefaultCurrency;
                conversion2.To = conversion.From;
                conversion2.Initialvalue = 1.0m;
                conversion2.ExchangeName = exchangeName;
                conversion2.ExchangeSite = site;
                await ConvertCurrency(conversion2, recursionLevel);
                // The zero check keeps the division below from throwing DivideByZeroException.
                if (conversion2.ReturnedValue is null || conversion2.ReturnedValue.Value == 0)
                    return;
                conversion.ReturnedValue = conversion.Initialvalue * conversion1.ReturnedValue.Value / conversion2.ReturnedValue.Value;
                // The target leg's rates are copied into new sets because the rented requests go
                // back to the pool in the finally block.
                foreach (var exchangeKvp in conversion1.Path.Keys)
                {
                    if (conversion1.Path.TryGetValue(exchangeKvp, out var exchangeRates))
                    {
                        var newLtD = new ConcurrentCollections.ConcurrentHashSet<ExchangeRate>(exchangeRates.Select(r => new ExchangeRate(r.From, r.To, r.Rate)));
                        if (!conversion.Path.TryGetValue(exchangeKvp, out var mePath))
                        {
                            conversion.Path.TryAdd(exchangeKvp, newLtD);
                        }
                        else
                        {
                            ExtensionMethods.AddRange(mePath, newLtD);
                        }
                    }
                }
                foreach (var exchangeKvp in conversion2.Path.Keys)
                {
                    if (conversion2.Path.TryGetValue(exchangeKvp, out var exchangeRates))
                    {
                        // Source-leg rates are inverted, with From and To swapped and the rate set
                        // to 1/r, so the path reads from the source toward DefaultCurrency;
                        // BITCOIN→USD at 60,000 becomes USD→BITCOIN at 1/60,000.
                        var newLD = new ConcurrentCollections.ConcurrentHashSet<ExchangeRate>(exchangeRates.Select(r => new ExchangeRate(r.To, r.From, 1.0m / r.Rate)));
                        if (!conversion.Path.TryGetValue(exchangeKvp, out var mePath))
                        {
                            conversion.Path.TryAdd(exchangeKvp, newLD);
                        }
                        else
                        {
                            ExtensionMethods.AddRange(mePath, newLD);
                        }
                    }
                }
                return;
            }
            finally
            {
                // Both requests are returned on every exit, including early returns, exceptions,
                // and cases where the second leg never ran.
                _pool.Return(conversion1);
                _pool.Return(conversion2);
            }
            
        }

        /// <summary>
        /// Runs the same steps as the known-target helper above: the same two legs, the same ratio
        /// formula and the same path merging.
        /// </summary>
        private async Task ConvertUsingFiatFromCurrencyAndUnknownToCurrency(CurrencyConversion conversion, ExchangeName exchangeName, ExchangeSite site, int recursionLevel)
        {
            var conversion1 = _pool.Rent();
            var conversion2 = _pool.Rent();
            try
            {
                conversion1.From = DefaultCurrency;
                conversion1.To = conversion.To;
                conversion1.Initialvalue = 1.0m;
                conversion1.ExchangeName = exchangeName;
                conversion1.ExchangeSite = site;
                await ConvertCurrency(conversion1, recursionLevel);
                if (conversion1.ReturnedValue is null)
                    return;
                conversion2.From = DefaultCurrency;
                conversion2.To = conversion.From;
                conversion2.Initialvalue = 1.0m;
                conversion2.ExchangeName = exchangeName;
                conversion2.ExchangeSite = site;
                await ConvertCurrency(conversion2, recursionLevel);
                if (conversion2.ReturnedValue is null || conversion2.ReturnedValue.Value == 0)
                    return;
                conversion.ReturnedValue = conversion.Initialvalue * conversion1.ReturnedValue.Value / conversion2.ReturnedValue.Value;
                foreach (var exchangeKvp in conversion1.Path.Keys)
                {
                    if (conversion1.Path.TryGetValue(exchangeKvp, out var exchangeRates))
                    {
                        var newLtD = new ConcurrentCollections.ConcurrentHashSet<ExchangeRate>(exchangeRates.Select(r => new ExchangeRate(r.From, r.To, r.Rate)));
                        if (!conversion.Path.TryGetValue(exchangeKvp, out var mePath))
                        {
                            conversion.Path.TryAdd(exchangeKvp, newLtD);
                        }
                        else
                        {
                            ExtensionMethods.AddRange(mePath, newLtD);
                        }
                    }
                }
                foreach (var exchangeKvp in conversion2.Path.Keys)
                {
                    if (conversion2.Path.TryGetValue(exchangeKvp, out var exchangeRates))
                    {
                        var newLD = new ConcurrentCollections.ConcurrentHashSet<ExchangeRate>(exchangeRates.Select(r => new ExchangeRate(r.To, r.From, 1.0m / r.Rate)));
                        if (!conversion.Path.TryGetValue(exchangeKvp, out var mePath))
                        {
                            conversion.Path.TryAdd(exchangeKvp, newLD);
                        }
                        else
                        {
                            ExtensionMethods.AddRange(mePath, newLD);
                        }
                    }
                }
                return;
            }
            finally
            {
                _pool.Return(conversion1);
                _pool.Return(conversion2);
            }
        }
    }
}
