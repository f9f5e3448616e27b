using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Credentials;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using Xunit;

namespace Sandwich.Tests.Exchanges;

public class KrakenFuturesTests
{
    [Fact]
    public async Task Checking_a_KrakenFutures_key_builds_its_exchange_and_reports_the_key_as_not_valid()
    {
        // The key screen checks a key through the one KeyFileManager of the program, which has
        // SubWay build the venue's requestor, market data provider, Bob, private exchange and
        // SWExchange. KrakenFutures has no key check yet, so the answer says so instead of SubWay
        // refusing the venue.
        var manager = global::Sandwich.Tests.Automations.TestEngine.Services.GetRequiredService<KeyFileManager>();
        var result = await manager.ValidateApiKey(new ApiKey { ExchangeName = ExchangeName.KrakenFutures, Site = ExchangeSite.Live, AccountName = "Futures", Id = "kf-id", Secret = "a2Ytc2VjcmV0" }, new ValidationParameters());

        Assert.False(result.Valid);
        Assert.StartsWith("KrakenFuturesPrivateExchange does not implement the method ValidateApiKey", result.Error);
    }
}
