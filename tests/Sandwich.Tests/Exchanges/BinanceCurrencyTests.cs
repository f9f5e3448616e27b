using MITEVEX.Engine.Exchanges.Binance;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using Xunit;
using static Sandwich.Tests.Exchanges.VenueSocketHarness;

namespace Sandwich.Tests.Exchanges;

public class BinanceCurrencyTests
{
    [Fact]
    public async Task The_user_currency_list_comes_from_the_trading_spot_symbols_of_exchangeInfo()
    {
        var logger = Logger();
        var services = Services(logger);
        var requestor = new BinanceSpotHttpRequestor(Key(ExchangeName.Binance), null, null, services, false);
        var provider = new BinanceMarketDataProvider(requestor, services, null, null);
        using var bob = new BinanceBob(1, provider, services);

        // GET /api/v3/exchangeInfo in Binance's documented shape: ETHBTC trades, LUNAUSDT is halted.
        var info = requestor.DeserializeObject<Binance_ExchangeInfo>("""
            {"timezone":"UTC","serverTime":1565246363776,"rateLimits":[{"rateLimitType":"REQUEST_WEIGHT","interval":"MINUTE","intervalNum":1,"limit":6000}],
            "symbols":[{"symbol":"ETHBTC","status":"TRADING","baseAsset":"ETH","quoteAsset":"BTC","orderTypes":["LIMIT","LIMIT_MAKER","MARKET"],
            "filters":[{"filterType":"PRICE_FILTER","minPrice":"0.00001000","maxPrice":"922327.00000000","tickSize":"0.00001000"},
            {"filterType":"LOT_SIZE","minQty":"0.00010000","maxQty":"100000.00000000","stepSize":"0.00010000"}]},
            {"symbol":"LUNAUSDT","status":"BREAK","baseAsset":"LUNA","quoteAsset":"USDT","orderTypes":["LIMIT"],"filters":[]}]}
            """, null);
        info.Symbols!.ForEach(s => provider.SpotSymbols.TryAdd(s.Symbol!, s));

        // The buffers Init would create; the refresh hands its notifications to them.
        VenueTestHelpers.SetField(bob, "_swInstrumentsUpdatedBuffer", services.BufferManager.CreateAllItemsBuffer<SWInstrumentsNotification>(_ => Task.CompletedTask, "instruments"));
        VenueTestHelpers.SetField(bob, "_swCurrenciesUpdatedBuffer", services.BufferManager.CreateAllItemsBuffer<SWCurrencyNotification>(_ => Task.CompletedTask, "currencies"));
        await VenueTestHelpers.Call(bob, "UpdateSWInstruments");
        await VenueTestHelpers.Call(bob, "UpdateSWCurrencies");

        // BNFCR and BFUSD come from the Bob's own conversion pairs against USDT; LUNA is left out.
        Assert.Equal(["BFUSD", "BNFCR", "BTC", "ETH", "USDT"], bob.GetSWCurrencies().Select(c => c.CurrencySW).OrderBy(c => c).ToList());
    }
}
