using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.EngineModels.Public;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.BacktestingExchange;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using Sandwich.Tests.Utilities;
using Xunit;

namespace Sandwich.Tests.Engine;

public class CurrencyConverterTests
{
    /// <summary>Announces the venue's currencies and instruments when it starts.</summary>
    private class PairsMarketDataProvider(HttpRequestorBase requestor, ExchangeServicePackage services) : MarketDataProviderBase(requestor, services, null, null)
    {
        public override Task Init()
        {
            InvokeExchangeCurrenciesUpdated();
            InvokeExchangeInstrumentsUpdated();
            return Task.CompletedTask;
        }
    }

    /// <summary>A spot venue listing SOLETH at 0.1, ETHUSDT at 2000, ETHBTC at 0.05 and BTCUSDT at 50000.</summary>
    private class PairsBob(MarketDataProviderBase marketDataProvider, ExchangeServicePackage services) : Bob(1, marketDataProvider, services)
    {
        protected override Task UpdateSWCurrencies()
        {
            var currencies = new SWConcDictionary<string, SWCurrency>();
            foreach (var currency in new[] { "BTC", "ETH", "SOL", "USDT" })
                currencies[currency] = new SWCurrency { CurrencySW = currency, CurrencyExchange = currency };
            return UpdateSWCurrenciesToOnlyAndNotify(currencies);
        }

        protected override Task UpdateSWInstruments()
        {
            var instruments = new SWConcDictionary<string, SWInstrument>();
            foreach (var (baseCurrency, quoteCurrency, price) in new[] { ("SOL", "ETH", 0.1m), ("ETH", "USDT", 2000m), ("ETH", "BTC", 0.05m), ("BTC", "USDT", 50000m) })
            {
                var symbol = baseCurrency + quoteCurrency;
                instruments[symbol] = new SWInstrument { SymbolSW = symbol, SymbolExchange = symbol, BaseCurrency = baseCurrency, QuoteCurrency = quoteCurrency, InstrumentKind = InstrumentKind.Spot, ExchangeInstrumentKind = ExchangeInstrumentKind.Spot, SWInstrumentTradeable = true };
                _currencyConverterPrices[symbol] = new CurrencyConverterPrice { SymbolSW = symbol, BaseCurrency = baseCurrency, QuoteCurrency = quoteCurrency, LastPrice = price };
            }
            return UpdateSWInstrumentsToOnlyAndNotify(instruments);
        }

        public override Task<List<CurrencyConverterPriceDTO>> TryGetAllCurrencyConverterPricesForVolumeMapping() => Task.FromResult(new List<CurrencyConverterPriceDTO>());

        protected override Task ForceBBOUpdateViaRest_Internal(SWInstrument swInstrument) => Task.CompletedTask;
    }

    [Fact]
    public async Task Conversions_take_the_fewest_hops_invert_reversed_pairs_and_fall_back_to_btc()
    {
        var logger = new TestLogger();
        var services = new ExchangeServicePackage(logger, null, null, null, new BufferManager(logger), null, null, null, null, new TestEngineSettings(), null, null, null, null, null);
        var key = new ApiKey { ExchangeName = ExchangeName.Backtesting, Site = ExchangeSite.Live };
        using var bob = new PairsBob(new PairsMarketDataProvider(new BacktestingHttpRequestor(key, null, null, services), services), services);
        await bob.Init();
        var converter = bob.ExchangeCurrencyConverter;

        // SOL -> ETH -> USDT, not the longer way through BTC (which would give 2500).
        var solToUsdt = await converter.ConvertCurrency("sol", "USDT", 10m, ExchangeName.Backtesting, ExchangeSite.Live, 0);
        Assert.Equal(2000m, solToUsdt.ReturnedValue);
        Assert.Equal(2, solToUsdt.Path[ExchangeName.Backtesting].Count);

        var usdtToSol = await converter.ConvertCurrency("USDT", "SOL", 2000m, ExchangeName.Backtesting, ExchangeSite.Live, 0);
        Assert.Equal(10m, usdtToSol.ReturnedValue);

        var ethToZar = await converter.ConvertCurrency("ETH", "ZAR", 2m, ExchangeName.Backtesting, ExchangeSite.Live, 0);
        Assert.Equal("BTC", ethToZar.To);
        Assert.Equal(0.1m, ethToZar.ReturnedValue);
    }
}
