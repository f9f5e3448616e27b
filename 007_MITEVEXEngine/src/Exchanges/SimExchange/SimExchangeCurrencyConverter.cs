/*
 * Builds the exchange-rate graph for the simulated exchange from the instrument list held by Bob.
 * Init first refreshes currencies and instruments. It then creates one node per spot base/quote
 * pair, adds a base/USD node for each pair quoted in USDT or USDC, and replaces the node set in
 * one call. Next it seeds fixed 1:1 prices for USDT and USDC against USD, and copies non-zero
 * 24-hour base volumes onto nodes that already exist. CurrencyConverterState reaches Initialised
 * only if every step completes; an exception leaves it at Initialising.
 */
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.SimExchange;

public class SimExchangeCurrencyConverter : ExchangeCurrencyConverter
{
    public SimExchangeCurrencyConverter(Bob bob, ExchangeServicePackage exchangeServicePackage)
        : base(bob, exchangeServicePackage)
    {
    }

    public override async Task Init()
    {
        CurrencyConverterState = CurrencyConverterState.Initialising;

        await CheckSWCurrencies();
        await CheckSWInstruments();

        var instruments = Bob
            .GetSWInstrumentsInternal()
            .Where(i => i.InstrumentKind == InstrumentKind.Spot && i.SWInstrumentTradeable).ToList();

        // Spot instruments that cannot be traded are still kept when they are flagged as
        // conversion underlyings, so their pairs can take part in rate paths.
        var unTradeableDerivatives = Bob
            .GetSWInstrumentsInternal()
            .Where(i => i.InstrumentKind == InstrumentKind.Spot &&
                        !i.SWInstrumentTradeable &&
                        i.DerivativeUnderlyingForCurrencyConversion).ToList();
        instruments.AddRange(unTradeableDerivatives);

        var exchangeRateNodesUpdate = new SWConcDictionary<string, ExchangeRateNode>();
        foreach (var instrument in instruments)
        {
            var key = GetKey(instrument.BaseCurrency, instrument.QuoteCurrency);
            // TryAdd keeps the first node for a key, so pairs that appear in both lists are
            // ignored the second time. Example: ETH/USDT adds an ETH/USDT node here and an ETH/USD
            // node below.
            exchangeRateNodesUpdate.TryAdd(key, new ExchangeRateNode(instrument.BaseCurrency,
                instrument.QuoteCurrency, false));
            
            if (instrument.QuoteCurrency == "USDT" ||
                instrument.QuoteCurrency == "USDC")
            {
                const string quoteCurrency = "USD";
                key = GetKey(instrument.BaseCurrency, quoteCurrency);
                exchangeRateNodesUpdate.TryAdd(key, new ExchangeRateNode(instrument.BaseCurrency, quoteCurrency, false));
            }
        }
        
        _exchangeRateNodes.UpdateToOnly(exchangeRateNodesUpdate);
        await SetupStableCoinPrices("USDT", "USD");
        await SetupStableCoinPrices("USDC", "USD");
        
        var cmcPrices = await Bob.TryGetAllCurrencyConverterPricesForVolumeMapping();
        foreach (var cmcPrice in cmcPrices)
        {
            var key = GetKey(cmcPrice.BaseCurrency, cmcPrice.QuoteCurrency);
            // Volumes for pairs with no node, and volumes equal to zero, are skipped, so such a
            // node keeps whatever volume it already had.
            if (_exchangeRateNodes.TryGetValue(key, out var node) &&
                (cmcPrice.BaseCurrency24HrVolume != 0m))
            {
                node.BaseCurrency24HrVolume = cmcPrice.BaseCurrency24HrVolume;
            }
        }
        
        CurrencyConverterState = CurrencyConverterState.Initialised;
    }

    private Task SetupStableCoinPrices(string b, string q)
    {
        var key = b + q;
        // An existing USDTUSD or USDCUSD price is left untouched; only a missing one is created,
        // with a last price of 1.
        if (!_currencyConverterPrices.TryGetValue(key, out _))
        {
            var ccp = new CurrencyConverterPrice();
            ccp.SymbolSW = key;
            ccp.BaseCurrency = b;
            ccp.QuoteCurrency = q;
            ccp.LastPrice = 1m;
            _currencyConverterPrices.TryAdd(key, ccp);
        }
        return Task.CompletedTask;
    }
}
