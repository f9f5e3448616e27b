using System.Net;
using System.Net.Http;
using System.Text;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.CoinGecko;
using MITEVEX.WebService.Models;
using Sandwich.Tests.Utilities;
using Xunit;

namespace Sandwich.Tests.Exchanges;

public class CoinGeckoTests
{
    /// <summary>Answers every request with one body and keeps the address asked for.</summary>
    private class OneAnswer(string json) : HttpMessageHandler
    {
        public Uri Asked { get; private set; }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Asked = request.RequestUri;
            return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(json, Encoding.UTF8, "application/json") });
        }
    }

    [Fact]
    public async Task Simple_price_answer_becomes_a_price_per_coin_and_currency()
    {
        var logger = new TestLogger();
        var services = VenueTestHelpers.Services(logger);
        var key = new ApiKey { ExchangeName = ExchangeName.CoinGecko, Site = ExchangeSite.Live };
        var requestor = new CoinGeckoHttpRequestor(key, new EmptySyncContext(ExchangeName.CoinGecko, logger), null, services);
        var answer = new OneAnswer("""{"bitcoin":{"usd":97012.5,"zar":1790000}}""");
        VenueTestHelpers.SetField(requestor, "_httpClient", new HttpClient(answer));
        var provider = new CoinGeckoMarketDataProvider(requestor, services, null, null);
        provider.Coins["bitcoin"] = new CoinGecko_Coin { Id = "bitcoin", Symbol = "btc", Name = "Bitcoin" };

        var prices = await provider.GetSimplePrices(new List<string> { "bitcoin" }, new List<string> { "usd", "zar" });

        Assert.Equal(97012.5m, prices.Single(x => x.QuoteCurrencySymbol == "usd").Price);
        Assert.Equal(1790000m, prices.Single(x => x.QuoteCurrencySymbol == "zar").Price);
        Assert.All(prices, x => Assert.Equal("btc", x.BaseCurrencySymbol));
        Assert.Contains("ids=bitcoin", answer.Asked.Query);
        Assert.Contains("vs_currencies=usd%2Czar", answer.Asked.Query);
    }
}
