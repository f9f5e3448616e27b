/*
 * Converts amounts between currencies by trying up to three converters in a fixed order: the
 * converter of the exchange the amount came from, then a second-level converter from a preference
 * list, then the CoinGecko converter. Per-exchange converters are obtained from the Bobs held by
 * SubWay. Creation is serialised by one semaphore, and failures are remembered per exchange and
 * site so a failing exchange is not retried for an hour. Each stage works on a CurrencyConversion
 * rented from a shared static pool and returned in a finally block. When a stage does not reach
 * the target currency, the next stage carries on from DefaultCurrency with the partial result.
 */
using System.Threading;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.CurrencyConverters
{
    public class TheCurrencyConverter : CurrencyConverterBase, ITheCurrencyConverter
    {
        /// <summary>
        /// Static, so every instance of this class rents from and returns to the same pool of 100
        /// conversion objects.
        /// </summary>
        private static readonly CurrencyConversionPool _pool = new CurrencyConversionPool(100);
        private readonly SubWay _subWay;

        //Exchanges that do not have their own currency converters; the second level one is used for them
        private List<ExchangeName> _exchangesThatDontHaveTheirOwnCurrencyConverters = new List<ExchangeName>()
            {
            };

        /// <summary>
        /// Failure timestamps per exchange, kept separately for Live and TestNet, so a failure on
        /// one site does not block the other.
        /// </summary>
        private Utilities.SWConcDictionary<ExchangeName, DateTime> _failedLiveExchangeCurrencyConverters = new();
        private Utilities.SWConcDictionary<ExchangeName, DateTime> _failedTestNetExchangeCurrencyConverters = new();

        /// <summary>
        /// Order matters: second-level lookup tries Binance first and falls back to Bybit only when
        /// Binance yields no converter.
        /// </summary>
        private List<ExchangeName> _secondLevelConverterPreferenceList = new List<ExchangeName>()
        {
            ExchangeName.Binance,
            ExchangeName.Bybit,
        };

        /// <summary>
        /// A single permit, so only one converter creation runs at a time across all exchanges.
        /// </summary>
        private readonly SemaphoreSlim _creationSemaphore = new SemaphoreSlim(1, 1);
        private readonly SemaphoreSlim _debuggingSemaphore = new SemaphoreSlim(1, 1);

        public TheCurrencyConverter(ILogger logger, SubWay subWay)
        {
            _subWay = subWay;
            _logger = logger;
        }

        public override async Task Init()
        {
            CurrencyConverterState = CurrencyConverterState.Initialising;

            // Started with Task.Run and not awaited, so Init does not wait for the CoinGecko Bob
            // to start; any exception is logged, and a failure while logging is swallowed so the
            // background task itself never faults.
            Func<Task> updateCoinGeckoCoinsDelegate = async () =>
            {
                try
                {
                    await _subWay.GetBob(ExchangeName.CoinGecko, ExchangeSite.Live, true);
                }
                catch (Exception exception)
                {
                    try
                    {
                        await _logger.Error($"There was an exception whilst starting up the CoinGecko CurrencyConverter. " + $"ex.ToString(): {exception.ToString()}",
                                                                                "Init");
                    }
                    catch (Exception)
                    {
                    }
                }
            };
            _ = Task.Run(updateCoinGeckoCoinsDelegate);

            try
            {
                // None is not in the preference list, so no entry is skipped.
                // This starts the first second-level converter that can be created.
                var ec = await GetSecondLevelExchangeCurrencyConverter(ExchangeName.None);
                if (ec == null)
                {
                    await _logger.Warn("Sandwich could not start a Second Level CurrencyConverter from its list of converters. Please send in logs.");
                }
            }
            catch (Exception exception)
            {
                await _logger.Error($"There was an exception whilst starting up the Second Level CurrencyConverter. " +
                                    $"This will have a serious impact on the app - the CurrencyConverter is central to its operation. " +
                                    $"Please send in logs. " +
                                    $"e.ToString(): {exception.ToString()}", "Init");
            }
            finally
            {
                // Set in finally, so the state reaches Initialised even when no second-level
                // converter could be started or an exception was logged.
                CurrencyConverterState = CurrencyConverterState.Initialised;
            }
        }


        private async Task<ExchangeCurrencyConverter> GetExchangeCurrencyConverter(ExchangeName exchangeName, ExchangeSite site)
        {
            ExchangeCurrencyConverter exchangeConverter = null;

            // A listed exchange is served by a second-level converter in place of its own.
            if (_exchangesThatDontHaveTheirOwnCurrencyConverters.Contains(exchangeName))
            {//Getting the second level one for these exchanges
                return await GetSecondLevelExchangeCurrencyConverter(exchangeName);
            }

            // The failure map is chosen by site, so only Live failures affect Live requests.
            var failedExchangeCurrencyConverters = site == ExchangeSite.Live ? _failedLiveExchangeCurrencyConverters : _failedTestNetExchangeCurrencyConverters;

            if (failedExchangeCurrencyConverters.TryGetValue(exchangeName, out var failedDateTime))
            {
                // A recorded failure blocks retries for 60 minutes: a failure at 10:00 means a
                // request at 10:30 returns null, while one at 11:01 tries again.
                if (failedDateTime.AddMinutes(60) > SWDateTime.UTCNow)
                {
                    await _logger.LogDebugMessageOnce($"Got a request to create an ExchangeCurrencyConverter for {exchangeName.ToString()} " +
                                                      $"but could not create it recently at {failedDateTime.ToString("yyyy-MM-dd HH:mm:ss")} UTC, " +
                                                      $"so graciously skipping its creation for now.");
                    return exchangeConverter;
                }
            }

            await _creationSemaphore.WaitAsync();

            try
            {
                //After lock
                if (failedExchangeCurrencyConverters.TryGetValue(exchangeName, out failedDateTime))
                {
                    if (failedDateTime.AddMinutes(60) > SWDateTime.UTCNow)
                    {
                        await _logger.LogDebugMessageOnce($"Got a request to create an ExchangeCurrencyConverter for {exchangeName.ToString()} " +
                                                          $"but could not create it recently at {failedDateTime.ToString("yyyy-MM-dd HH:mm:ss")} UTC, " +
                                                          $"so graciously skipping its creation for now.");
                        return exchangeConverter;
                    }
                }

                try
                { //First try to create the ExchangeCurrencyConverter from the Bob, since this repository is used by numerous engine instances
                    // and a Bob might already have one implemented for this request
                    var bob = await _subWay.GetBobInternal(exchangeName, site, true);
                    exchangeConverter = bob.ExchangeCurrencyConverter;
                }
                catch (ExchangeException ee)
                {
                    failedExchangeCurrencyConverters[exchangeName] = SWDateTime.UTCNow;
                    exchangeConverter = null;
                    await LogExchangeExceptionElegantly(exchangeName, ee);
                }
                catch (AggregateException ae)
                {
                    failedExchangeCurrencyConverters[exchangeName] = SWDateTime.UTCNow;
                    exchangeConverter = null;
                    var isHandled = false;
                    // The first ExchangeException found among the flattened inner exceptions gets
                    // the tailored logging; if there is none, the whole AggregateException is
                    // logged as a general error.
                    foreach (var ie in ae.Flatten().InnerExceptions)
                    {
                        if (ie is ExchangeException ee)
                        {
                            await LogExchangeExceptionElegantly(exchangeName, ee);
                            isHandled = true;
                            break;
                        }
                    }
                    if (isHandled == false)
                    {
                        await LogGeneralException(exchangeName, ae);
                    }
                }
                catch (Exception ex)
                {
                    failedExchangeCurrencyConverters[exchangeName] = SWDateTime.UTCNow;
                    exchangeConverter = null;
                    await LogGeneralException(exchangeName, ex);
                }
            }
            finally
            {
                _creationSemaphore.Release();
            }

            return exchangeConverter;
        }

        private async Task LogExchangeExceptionElegantly(ExchangeName exchangeName, ExchangeException ee)
        {
            // Bybit answering with HTTP 451 is logged only at debug level; every other exchange
            // error is logged as an error.
            if (exchangeName == ExchangeName.Bybit && ee.ExchangeError.HttpStatusCode == System.Net.HttpStatusCode.UnavailableForLegalReasons)
            {
                await _logger.Debug($"The CurrencyConverter could not create the exchange specific converter for exchange {exchangeName.ToString()} " +
                                    $"due to legal reasons (probably geographic restrictions).");
            }
            else
            {
                await LogGeneralException(exchangeName, ee);
            }
        }

        private async Task LogGeneralException(ExchangeName exchangeName, Exception ex)
        {
            await _logger.Error($"The CurrencyConverter could not create the exchange specific converter for exchange {exchangeName.ToString()}. " +
                                $"Please send in logs to have this looked at.",
                                    ex.ToString());
        }

        private async Task<ExchangeCurrencyConverter> GetSecondLevelExchangeCurrencyConverter(ExchangeName firstLevelExchange)
        {
            ExchangeCurrencyConverter exchangeConverter = null;
            // Walks the preference list in order, skipping the exchange given as first level, and
            // returns the first converter that is not null. The Live site is always used, and null
            // means every candidate failed or is in its one-hour backoff.
            for (var i = 0; i < _secondLevelConverterPreferenceList.Count; i++)
            {
                var exchangeName = _secondLevelConverterPreferenceList[i];
                if (exchangeName != firstLevelExchange)
                {
                    exchangeConverter = await GetExchangeCurrencyConverter(exchangeName, ExchangeSite.Live);
                    if (exchangeConverter != null)
                    {
                        break;
                    }
                }
            }
            return exchangeConverter;
        }

        /// <summary>
        /// The sequence of logic for this is completely opaque to all callers except TheCurrencyConverter.
        /// 
        /// The sequence for the conversion of some CurrencyAmount is as follows:
        /// -First: If the same exchange that CurrencyAmount was passed in from contains a rate for from-to, that is used directly - no intermediary since 
        ///         exchanges experience the rate. Otherwise the amount is carried on in the default currency.
        /// -Second: If the exchange does not produce a from-to rate, a second level exchange currency converter is used to identify the rate.
        /// -Third:  If the second level exchange currency converter does not produce the rate either, the CoinGecko converter is used.
        /// </summary>
        public async Task<CurrencyConversion> ConvertCurrency(string fromCurrency, string toCurrency, decimal? value, ExchangeName exchangeName, ExchangeSite site, int recursionLevel = 0)
        {
            // Wraps the arguments in a fresh CurrencyConversion so the caller gets back an object
            // holding the result and its path.
            CurrencyConversion conversion = new CurrencyConversion();
            conversion.From = fromCurrency;
            conversion.To = toCurrency;
            conversion.Initialvalue = value;
            conversion.ExchangeName = exchangeName;
            conversion.ExchangeSite = site;

            await ConvertCurrency(conversion, recursionLevel);

            return conversion;
        }

        public async Task ConvertCurrency(CurrencyConversion conversion, int recursionLevel = 0)
        {
            var exchangeName = conversion.ExchangeName;
            var site = conversion.ExchangeSite;
            var fromCurrency = conversion.From;
            var toCurrency = conversion.To;
            var value = conversion.Initialvalue;

            // The counter is raised before the check and passed on to each exchange converter: a
            // top-level call runs at level 1, and any call that arrives with level 3 or more logs
            // once and returns.
            recursionLevel += 1;
            if (recursionLevel > 3)
            {
                await _logger.LogWarningMessageOnce($"The CurrencyConverter stopped a conversion from {fromCurrency} to {toCurrency} on exchange {exchangeName} due to recursion.");
                return;
            }

            // A null or empty currency or a null value returns with ReturnedValue untouched.
            if (string.IsNullOrEmpty(fromCurrency) || string.IsNullOrEmpty(toCurrency) || !value.HasValue)
            {
                return;
            }

            // Zero converts to zero, and currencies are compared after upper-casing, so "usd" to
            // "USD" returns the value unchanged without touching any converter.
            if (value.Value == 0) { conversion.ReturnedValue = 0; return; }
            fromCurrency = fromCurrency.ToUpper();
            toCurrency = toCurrency.ToUpper();
            if (fromCurrency == toCurrency) { conversion.ReturnedValue = value; return; }

            if (!await EnsureInitialised()) { return; }

            string adjustableFromCurrency = fromCurrency;
            decimal? adjustableValue = value;

            // Cleared so a reused conversion object does not keep path entries from an earlier
            // conversion.
            conversion.Path.Clear();

            //First, attempt to do the conversion directly on the ExchangeSpecificCurrencyConverter
            var ec = await GetExchangeCurrencyConverter(exchangeName, site);
            if (ec == null)
            {
                await _logger.LogDebugMessageOnce($"ExchangeCurrencyConverter for exchange {exchangeName.ToString()} and site {site.ToString()} " +
                                                  $"is null at " +
                                                  $"{SWDateTime.UTCNow.ToString("yyyy-MM-dd HH:mm")} UTC. Not using this ExchangeCurrencyConverter for conversion.");
            }
            else
            {
                // The rented object is returned in finally, so it goes back to the pool even when
                // the converter throws or the stage returns early.
                var conversion1 = _pool.Rent();
                try
                {
                    conversion1.From = adjustableFromCurrency;
                    conversion1.To = toCurrency;
                    conversion1.Initialvalue = adjustableValue;
                    conversion1.ExchangeName = exchangeName;
                    conversion1.ExchangeSite = site;
                    await ec.ConvertCurrency(conversion1, recursionLevel);
                    // An unchanged From and To on the rented object is read as a full conversion:
                    // its result and path are copied out and the method ends. Otherwise the result
                    // is taken as an amount in DefaultCurrency and handed to the next stage.
                    if (conversion1.From == fromCurrency && conversion1.To == toCurrency)
                    {
                        conversion.ReturnedValue = conversion1.ReturnedValue;
                        conversion.Path.Add(conversion1.Path);
                        return;
                    }

                    adjustableFromCurrency = DefaultCurrency;
                    adjustableValue = conversion1.ReturnedValue;
                }
                finally
                {
                    _pool.Return(conversion1);
                }
            }

            //Second, attempt to do the conversion on the second level converter
            var ecl = await GetSecondLevelExchangeCurrencyConverter(exchangeName);
            if (ecl == null)
            {
                await _logger.LogDebugMessageOnce($"Second Level ExchangeCurrencyConverter is null at " +
                                                  $"{SWDateTime.UTCNow.ToString("yyyy-MM-dd HH:mm")} UTC. " +
                                                  $"Not using this ExchangeCurrencyConverter for conversion.");
            }
            else
            {
                var conversion1 = _pool.Rent();
                try
                {
                    conversion1.From = adjustableFromCurrency;
                    conversion1.To = toCurrency;
                    conversion1.Initialvalue = adjustableValue;
                    // ExchangeName and ExchangeSite still carry the caller's exchange, even though
                    // the converter comes from a second-level exchange.
                    conversion1.ExchangeName = exchangeName;
                    conversion1.ExchangeSite = site;
                    await ecl.ConvertCurrency(conversion1, recursionLevel);
                    // Compared with adjustableFromCurrency, so a first stage that moved the amount
                    // into DefaultCurrency still counts as done when this stage finishes the
                    // DefaultCurrency-to-target step.
                    if (conversion1.From == adjustableFromCurrency && conversion1.To == toCurrency)
                    {
                        conversion.ReturnedValue = conversion1.ReturnedValue;
                        conversion.Path.Add(conversion1.Path);
                        return;
                    }

                    adjustableFromCurrency = DefaultCurrency;
                    adjustableValue = conversion1.ReturnedValue;

                }
                finally
                {
                    _pool.Return(conversion1);
                }
            }

            //Third, attempt to do the conversion on the first level/default/fallback exchange converter
            var fle_I_CG = await GetExchangeCurrencyConverter(ExchangeName.CoinGecko, ExchangeSite.Live);
            if (fle_I_CG == null)
            {
                await _logger.LogDebugMessageOnce($"ExchangeCurrencyConverter for exchange CoinGecko and site Live is null  at " +
                                                  $"{SWDateTime.UTCNow.ToString("yyyy-MM-dd HH:mm")} UTC. Not using this ExchangeCurrencyConverter for conversion.");
            }
            else
            {
                var conversion1 = _pool.Rent();
                try
                {
                    conversion1.From = adjustableFromCurrency;
                    conversion1.To = toCurrency;
                    conversion1.Initialvalue = adjustableValue;
                    conversion1.ExchangeName = exchangeName;
                    conversion1.ExchangeSite = site;
                    await fle_I_CG.ConvertCurrency(conversion1, recursionLevel);
                    if (conversion1.From == adjustableFromCurrency && conversion1.To == toCurrency)
                    {
                        conversion.ReturnedValue = conversion1.ReturnedValue;
                        conversion.Path.Add(conversion1.Path);
                        return;
                    }
                }
                finally
                {
                    _pool.Return(conversion1);
                }
            }
        }

        public override void Dispose()
        {
            // The state brackets base disposal, so anything reading it while base.Dispose runs
            // sees Disposing.
            CurrencyConverterState = CurrencyConverterState.Disposing;
            base.Dispose();
            CurrencyConverterState = CurrencyConverterState.Disposed;
        }
    }
}
