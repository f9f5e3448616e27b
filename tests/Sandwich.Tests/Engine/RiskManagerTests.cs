using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.SimExchange;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.RiskManagement;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using Sandwich.Tests.Automations;
using Sandwich.Tests.Exchanges;
using Xunit;

namespace Sandwich.Tests.Engine;

/// <summary>
/// A SimExchange account in the shared engine (user currency USDT) holding its 10,000,000 USDT
/// wallet and a 1 BTCUSDT position.
/// </summary>
public class RiskManagerTests
{
    private static async Task Account(Func<SWExchangeBase, Task> test, bool isBuy)
    {
        var engine = TestEngine.Services;
        var subWay = engine.GetRequiredService<SubWay>();
        var keys = engine.GetRequiredService<KeyFileManager>();
        var bob = (SimExchangeBob)await subWay.GetBob(ExchangeName.SimExchange, ExchangeSite.Live);
        Assert.True(await TestEngine.WaitUntil(() => bob.GetSWInstruments().Any(i => i.SymbolExchange == "BTCUSDT"), 60));
        string path = Path.Combine(Path.GetTempPath(), $"keys_{Guid.NewGuid():N}.swk");
        await keys.New(path);
        await keys.AddKey(new ApiKeyFullDTO { ExchangeName = ExchangeName.SimExchange, Site = ExchangeSite.Live, AccountName = "Risk", Id = "risk-id", Secret = "risk-secret" });
        var keyDTO = keys.GetKeys().Single().GetApiKeyDTO();
        try
        {
            // As SubWay.LoadKey loads an account once the signed-in plan lists its venue.
            var (valid, swExchange, _) = await (Task<(bool, SWExchangeBase, SWApiKeyValidationResultInfo)>)VenueTestHelpers.Invoke(subWay, "GetSWExchangeInternal", keyDTO);
            Assert.True(valid);
            foreach (var constructed in VenueTestHelpers.Field<IEnumerable<Func<ISWExchange, Task>>>(subWay, "_swExchangeConstructedSubscribers"))
                await constructed(swExchange);
            await (Task)VenueTestHelpers.Invoke(swExchange, "UpdateLoadingStatus", SWExchangeLoadingStatus.Done);

            // The account trades 1 BTCUSDT with the simulated market.
            await ((SimExchangePrivateExchange)swExchange.PrivateExchange).PlaceOrder(new SimExchangeOrder { Symbol = "BTCUSDT", UserId = 1, IsBuy = isBuy, Price = isBuy ? 1_000_000m : 1m, Quantity = 1m });
            Assert.True(await TestEngine.WaitUntil(() => swExchange.GetPositions().Any(p => p.QuantityExchange == (isBuy ? 1m : -1m)), 60));
            await test(swExchange);
        }
        finally
        {
            await subWay.UnloadKey(keyDTO);
            keys.CloseFile();
            File.Delete(path);
        }
    }

    [Fact]
    public Task Portfolio_risk_values_the_account_balance_and_position_in_the_user_currency_each_day() => Account(async swExchange =>
    {
        var position = swExchange.GetPositions().Single();
        var wallet = (double)swExchange.GetBalances().Single(b => b.BaseCurrency == "USDT").BaseCurrency_WalletBalance;

        var risk = await TestEngine.Services.GetRequiredService<RiskManager>().GetPortfolioRisk(0.95, 1);

        // Each day holds the USDT wallet at 1 and the long position at that day's close, both
        // already in the user currency.
        Assert.InRange(risk.PortfolioValues.Length, 170, 181);
        Assert.All(risk.PortfolioValues, v => Assert.True(v > wallet));
        Assert.InRange(risk.PortfolioValues.Last() - wallet, 0.5 * (double)position.EntryPriceQuoteCurrency, 2 * (double)position.EntryPriceQuoteCurrency);
        // Only the position moves, so it carries the whole VaR and the wallet none of it.
        Assert.True(risk.HistoricalVaR > 0);
        Assert.Equal(0d, risk.VaRContributions["USDT"]);
        Assert.Equal(risk.HistoricalVaR, risk.VaRContributions[position.SymbolSW], 6);
    }, isBuy: true);

    [Fact]
    public Task Exposures_show_the_wallet_and_a_short_as_negative_base_and_positive_quote_in_the_user_currency()
    {
        var exposures = new Dictionary<int, SWExposureDTO>();
        Task Collect(SWExposureNotification n)
        {
            lock (exposures) foreach (var e in n.AddedOrUpdated) exposures[e.UniqueId] = e;
            return Task.CompletedTask;
        }
        var funnel = TestEngine.Services.GetRequiredService<SWFunnel>();
        funnel.SubscribeToExposures(SWSubscribeType.Subscribe, Collect);
        return Account(async swExchange =>
        {
            try
            {
                var position = swExchange.GetPositions().Single();
                var entryPrice = position.EntryPriceQuoteCurrency;
                SWExposureDTO Exposure(SWDataType type, string coin) =>
                    exposures.Values.LastOrDefault(e => e.ApiKeyUniqueId == swExchange.SWExchangeInfo.KeyDTO.UniqueId && e.DataType == type && e.Coin == coin && e.Effective_Exposure_UC != null);
                // Each fill of the order is recalculated in turn; the figures settle on the whole position.
                Assert.True(await TestEngine.WaitUntil(() => { lock (exposures) return Exposure(SWDataType.Positions, "BTC")?.Effective_Exposure == -1m && Exposure(SWDataType.Positions, "USDT") != null; }));

                var wallet = Exposure(SWDataType.Balances, "USDT");
                Assert.Equal(swExchange.GetBalances().Single().BaseCurrency_WalletBalance, wallet.Effective_Exposure);
                Assert.Equal(wallet.Effective_Exposure, wallet.Effective_Exposure_UC);

                var btc = Exposure(SWDataType.Positions, "BTC");
                Assert.InRange(btc.Effective_Exposure_UC.Value, -2 * entryPrice, -entryPrice / 2);

                // The quote side mirrors the base side at the current price.
                var usdt = Exposure(SWDataType.Positions, "USDT");
                Assert.InRange(usdt.Effective_Exposure, entryPrice / 2, 2 * entryPrice);
                Assert.Equal(usdt.Effective_Exposure, usdt.Effective_Exposure_UC);
            }
            finally
            {
                funnel.SubscribeToExposures(SWSubscribeType.UnSubscribe, Collect);
            }
        }, isBuy: false);
    }

    [Fact]
    public Task A_balance_set_to_zero_is_taken_off_the_exposures()
    {
        var deleted = new List<SWExposureDTO>();
        Task Collect(SWExposureNotification n)
        {
            lock (deleted) deleted.AddRange(n.Deleted);
            return Task.CompletedTask;
        }
        var funnel = TestEngine.Services.GetRequiredService<SWFunnel>();
        funnel.SubscribeToExposures(SWSubscribeType.Subscribe, Collect);
        return Account(async swExchange =>
        {
            try
            {
                // As reconciliation does for a coin the exchange no longer lists.
                var wallet = ((List<SWBalance>)VenueTestHelpers.Invoke(swExchange, "GetBalancesInternal")).Single(b => b.BaseCurrency == "USDT");
                wallet.SetToZero();
                await VenueTestHelpers.Call(swExchange, "NotifyBalancesChanged");

                Assert.Equal(0m, wallet.BaseCurrency_WalletBalance);
                Assert.True(await TestEngine.WaitUntil(() => { lock (deleted) return deleted.Any(e => e.ApiKeyUniqueId == swExchange.SWExchangeInfo.KeyDTO.UniqueId && e.DataType == SWDataType.Balances && e.Coin == "USDT"); }));
            }
            finally
            {
                funnel.SubscribeToExposures(SWSubscribeType.UnSubscribe, Collect);
            }
        }, isBuy: false);
    }
}
