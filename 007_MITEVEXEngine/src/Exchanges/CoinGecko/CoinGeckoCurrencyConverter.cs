/*
 * Builds the exchange rate graph for the CoinGecko Bob: after checking currencies, every spot
 * instrument the Bob holds becomes one direct, non-inverse base-to-quote node, and the whole node
 * set replaces the previous one in a single UpdateToOnly call. The state moves from Initialising
 * to Initialised around this work.
 */
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.CoinGecko
{
    public class CoinGeckoCurrencyConverter : ExchangeCurrencyConverter
    {
        public CoinGeckoCurrencyConverter(Bob bob,
                                          ExchangeServicePackage exchangeServicePackage)
            : base(bob, exchangeServicePackage)
        {
        }

        public override async Task Init()
        {
            CurrencyConverterState = CurrencyConverterState.Initialising;

            await CheckSWCurrencies();

            // Only spot instruments become nodes; each gets a GetKey(base, quote) key, and a
            // repeated key keeps the first node because TryAdd ignores the rest.
            var swInstruments = Bob.GetSWInstrumentsInternal().Where(i => i.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot).ToList();
            SWConcDictionary<string, ExchangeRateNode> newNodes = new SWConcDictionary<string, ExchangeRateNode>();
            foreach (SWInstrument si in swInstruments)
            {
                var key = GetKey(si.BaseCurrency, si.QuoteCurrency);
                newNodes.TryAdd(key, new ExchangeRateNode(si.BaseCurrency, si.QuoteCurrency, isInverse: false));
            }

            _exchangeRateNodes.UpdateToOnly(newNodes);

            CurrencyConverterState = CurrencyConverterState.Initialised;
        }
    }
}
