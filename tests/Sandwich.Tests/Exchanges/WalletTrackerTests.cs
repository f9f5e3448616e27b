using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.Trezor;
using MITEVEX.Engine.Exchanges.Zapper;
using MITEVEX.WebService.Models;
using Sandwich.Tests.Utilities;
using Xunit;

namespace Sandwich.Tests.Exchanges;

/// <summary>Trezor and Zapper track wallets: what they parse are balances.</summary>
public class WalletTrackerTests
{
    [Fact]
    public async Task Trezor_address_balances_in_satoshis_become_one_btc_balance()
    {
        var logger = new TestLogger();
        var services = VenueTestHelpers.Services(logger, "BTC");
        var key = new ApiKey { ExchangeName = ExchangeName.Trezor, Site = ExchangeSite.Live, Id = "bc1qwallet" };
        var requestor = new TrezorHttpRequestor(key, new EmptySyncContext(ExchangeName.Trezor, logger), null, services);
        var bob = VenueTestHelpers.Create<Bob>("MITEVEX.Engine.Exchanges.Trezor.TrezorBob", 1, VenueTestHelpers.Create<MarketDataProviderBase>("MITEVEX.Engine.Exchanges.Trezor.TrezorMarketDataProvider", requestor, services, null, null), services);
        var swExchange = new TrezorSWExchange(new TrezorPrivateExchange(bob, requestor, services, null, null), services, null, new ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);

        var response = SWSerializer.Deserialize<Trezor_Balance_Response>("""{"response":[{"addr":"bc1qwallet","confirmed":150000000,"unconfirmed":-50000000},{"addr":"bc1qother","confirmed":25000000,"unconfirmed":0}]}""");
        await VenueTestHelpers.Call(swExchange, "OnBalanceUpdate", response.Balances);

        var balance = Assert.Single(swExchange.GetBalances());
        Assert.Equal("BTC", balance.BaseCurrency);
        Assert.Equal(1.25m, balance.BaseCurrency_WalletBalance);
    }

    [Fact]
    public async Task Zapper_portfolio_apps_and_tokens_become_balances()
    {
        var logger = new TestLogger();
        var services = VenueTestHelpers.Services(logger);
        var key = new ApiKey { ExchangeName = ExchangeName.Zapper, Site = ExchangeSite.Live, Id = "0xwallet" };
        var requestor = new ZapperHttpRequestor(key, new EmptySyncContext(ExchangeName.Zapper, logger), null, services);
        var bob = VenueTestHelpers.Create<Bob>("MITEVEX.Engine.Exchanges.Zapper.ZapperBob", 1, VenueTestHelpers.Create<MarketDataProviderBase>("MITEVEX.Engine.Exchanges.Zapper.ZapperMarketDataProvider", requestor, services, null, null), services);
        var swExchange = new ZapperSWExchange(new ZapperPrivateExchange(null, requestor, services, null, null), services, null, new ClassificationHelper(), null);
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);

        var result = SWSerializer.Deserialize<Zapper_Result<Zapper_Portfolio_Data>>("""
            {"data":{"portfolio":{
              "appBalances":[{"appName":"Uniswap V3","balanceUSD":1520.5,"appId":"uniswap-v3","network":"ETHEREUM_MAINNET","updatedAt":1735000000000}],
              "tokenBalances":[{"address":"0xwallet","network":"BASE_MAINNET","updatedAt":1735000000000,"token":{"balanceUSD":3400.0,"balance":1.0,"baseToken":{"symbol":"ETH","network":"BASE_MAINNET","imgUrl":"","price":3400.0}}}]}}}
            """);
        await VenueTestHelpers.Call(swExchange, "OnPortfolioUpdate", result.Data.Portfolio);

        var balances = swExchange.GetBalances();
        var app = Assert.Single(balances, x => x.AppName == "Uniswap V3");
        Assert.Equal(1520.5m, app.USD_NAV);
        var token = Assert.Single(balances, x => x.BaseCurrency == "ETH");
        Assert.Equal(1.0m, token.BaseCurrency_WalletBalance);
        Assert.Equal(3400.0m, token.USD_NAV);
    }
}
