/*
 * Hands out one functional tester per exchange, building it on the first request and caching it
 * for the life of the factory. GetFunctionalTester first checks the dictionary, then takes a
 * single-slot semaphore and checks again. Only then does it pick a concrete tester class by
 * exchange name and store the result. Later callers for a cached exchange get the stored instance,
 * so the logger, helper and converter they pass are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MITEVEX.Engine.Exchanges.Binance;
using MITEVEX.Engine.Exchanges.Bitget;
using MITEVEX.Engine.Exchanges.BitMEX;
using MITEVEX.Engine.Exchanges.Bybit;
using MITEVEX.Engine.Exchanges.Coinbase;
using MITEVEX.Engine.Exchanges.Deribit;
using MITEVEX.Engine.Exchanges.HTX;
using MITEVEX.Engine.Exchanges.HyperLiquid;
using MITEVEX.Engine.Exchanges.KrakenSpot;
using MITEVEX.Engine.Exchanges.OKX;
using MITEVEX.Engine.Exchanges.UPbit;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.TradeTesting
{
    public class FunctionalTesterFactory : IFunctionalTesterFactory
    {
        /// <summary>
        /// Cache of built testers keyed by exchange name, holding at most one tester per name. Only
        /// GetFunctionalTester writes to it, and only while holding the semaphore.
        /// </summary>
        private Dictionary<ExchangeName, FunctionalTesterBase> _functionalTesters = new();

        /// <summary>
        /// Initial and maximum count of one, so at most one caller at a time can be checking the
        /// cache and building a new tester.
        /// </summary>
        private SemaphoreSlim _singleCreationSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Returns a tester typed as the interface. The instance itself is a FunctionalTesterBase
        /// subclass, shared by every caller asking for the same exchange name.
        /// </summary>
        public async Task<IFunctionalTesterBase> GetFunctionalTester(
            ILogger logger,
            ISWExchange swExchange,
            IExecutionAlgoHelper executionAlgoHelper,
            ITheCurrencyConverter currencyConverter
        )
        {
            // first, try to get a functioning tester from cache
            FunctionalTesterBase? tester;
            // Fast path without awaiting the semaphore: once an exchange has a tester, later calls
            // return immediately.
            if (_functionalTesters.TryGetValue(swExchange.IBob.ExchangeName, out tester))
                return tester;

            // serialize calls to Get new testers (not cache)
            await _singleCreationSemaphore.WaitAsync();

            // Second lookup under the semaphore. If two callers both missed the fast path for the
            // same exchange, the one that enters second finds the tester the first one stored and
            // returns it instead of building another.
            try
            {
                // try to get a functioning tester from cache again
                if (_functionalTesters.TryGetValue(swExchange.IBob.ExchangeName, out tester))
                    return tester;

                // The tester class is chosen from the exchange name in the key info, while the
                // cache lookups and the insert use the name from IBob. Each case builds its tester
                // from the same four arguments, passed in a different order from this method's
                // parameters.
                switch (swExchange.SWExchangeInfo.KeyDTO.ExchangeName)
                {
                    case ExchangeName.Binance:
                        tester = new BinanceFunctionalTester(
                            swExchange,
                            logger,
                            executionAlgoHelper,
                            currencyConverter
                        );
                        break;
                    case ExchangeName.Bitget:
                        tester = new BitgetFunctionalTester(
                            swExchange,
                            logger,
                            executionAlgoHelper,
                            currencyConverter
                        );
                        break;
                    case ExchangeName.BitMEX:
                        tester = new BitmexFunctionalTester(
                            swExchange,
                            logger,
                            executionAlgoHelper,
                            currencyConverter
                        );
                        break;
                    case ExchangeName.Bybit:
                        tester = new BybitFunctionalTester(
                            swExchange,
                            logger,
                            executionAlgoHelper,
                            currencyConverter
                        );
                        break;
                    case ExchangeName.Coinbase:
                        tester = new CoinbaseFunctionalTester(
                            swExchange,
                            logger,
                            executionAlgoHelper,
                            currencyConverter
                        );
                        break;
                    case ExchangeName.Deribit:
                        tester = new DeribitFunctionalTester(
                            swExchange,
                            logger,
                            executionAlgoHelper,
                            currencyConverter
                        );
                        break;
                    case ExchangeName.Hyperliquid:
                        tester = new HyperLiquidFunctionalTester(
                            swExchange,
                            logger,
                            executionAlgoHelper,
                            currencyConverter
                        );
                        break;
                    case ExchangeName.HTX:
                        tester = new HTXFunctionalTester(
                            swExchange,
                            logger,
                            executionAlgoHelper,
                            currencyConverter
                        );
                        break;
                    case ExchangeName.KrakenSpot:
                        tester = new KrakenSpotFunctionalTester(
                            swExchange,
                            logger,
                            executionAlgoHelper,
                            currencyConverter
                        );
                        break;
                    case ExchangeName.OKX:
                        tester = new OKXFunctionalTester(
                            swExchange,
                            logger,
                            executionAlgoHelper,
                            currencyConverter
                        );
                        break;
                    case ExchangeName.UPbit:
                        tester = new UPbitFunctionalTester(
                            swExchange,
                            logger,
                            executionAlgoHelper,
                            currencyConverter
                        );
                        break;
                    // The Lighter tester is named through its namespace relative to the enclosing
                    // ones rather than through a using directive.
                    case ExchangeName.Lighter:
                        tester = new Lighter.LighterFunctionalTester(
                            swExchange,
                            logger,
                            executionAlgoHelper,
                            currencyConverter
                        );
                        break;
                    // An unlisted exchange throws before anything is cached, so every later
                    // request for it throws again. The finally block still releases the semaphore,
                    // so other callers are not blocked.
                    default:
                        throw new NotImplementedException(
                            "FunctionalTesterFactory does not know how to construct a Tester for Exchange "
                                + swExchange.SWExchangeInfo.KeyDTO.ExchangeName.ToString()
                                + ". Ask a developer to build this."
                        );
                }

                // The key was just confirmed absent while holding the semaphore, and no other path
                // writes to the dictionary, so this insert adds the new tester.
                _functionalTesters.TryAdd(swExchange.IBob.ExchangeName, tester);
            }
            finally
            {
                // Released on every exit: the early return of a cached tester, a normal build, or
                // an exception from a constructor or the default case.
                _singleCreationSemaphore.Release();
            }

            // Reached only after a successful build; the returned tester is the instance that was
            // just stored.
            return tester;
        }
    }
}
