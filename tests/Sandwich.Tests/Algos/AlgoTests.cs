using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.SimExchange;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.WebService.Models;
using Sandwich.Tests.Automations;
using Sandwich.Tests.Exchanges;
using Xunit;

namespace Sandwich.Tests.Algos;

public class AlgoTests
{
    // A sandbox (test site) account, as the order tickets hand it in with the chosen instrument.
    private static readonly ApiKeyDTO _account = new() { ExchangeName = ExchangeName.SimExchange, Site = ExchangeSite.Test, UniqueId = "sim-test", AccountName = "sim" };

    private static readonly AccountInstrumentDTO _instrument = new()
    {
        ExchangeName = ExchangeName.SimExchange, ExchangeSite = ExchangeSite.Test, SymbolSW = "BTCUSDT", SymbolExchange = "BTCUSDT",
        BaseCurrency = "BTC", QuoteCurrency = "USDT", DefaultQuantityCurrencyType = CurrencyType.BaseCurrency,
        QuantityStepSize = 0.001m, PriceStepSize = 0.01m, MinQuantity = 0.001m, MaxQuantityLimit = 1000m, MaxQuantityMarket = 1000m,
        MarketOrdersSupported = true
    };

    private static async Task<ISessionAlgo> Create(ExecutionAlgoName name, Action<ExecutionAlgoParameters> setup)
    {
        var helper = TestEngine.Services.GetRequiredService<ExecutionAlgoManager>().ExecutionAlgoHelper;
        var (instantiated, algo, prms) = await helper.InstantiateSessionAlgo(name, _account.UniqueId);
        Assert.True(instantiated);
        prms.ApiKeyDTO = _account;
        prms.AccountInstrument = _instrument;
        prms.SymbolSW = _instrument.SymbolSW;
        prms.OrderSide = OrderSide.Buy;
        setup(prms);

        var creation = await algo.Create(prms, OrderCreationSource.AlgoManager);
        Assert.True(creation.Success, creation.ErrorMessage);
        Assert.Equal(AlgorithmState.Ready, algo.GetAlgoInfo().State);
        return algo;
    }

    [Fact]
    public async Task A_twap_splits_its_quantity_over_its_slices_and_its_time_span()
    {
        var algo = await Create(ExecutionAlgoName.TimeSlice, p =>
        {
            var twap = (TimeSliceParams)p;
            twap.TotalOrderQuantity = 10m;
            twap.IndividualOrderQuantity = 2m;
            twap.TotalTimeSpanInSeconds = 100;
        });

        var feedback = (TimeSliceFeedbackDTO)algo.GetFeedbackBase();
        Assert.Equal(5, feedback.TotalNumberOfOrdersToPlace);
        Assert.Equal(10m, feedback.TotalVolumeToPlace);
    }

    [Fact]
    public void A_scale_ladder_without_a_quantity_step_adds_up_to_its_total()
    {
        var instrument = new AccountInstrumentDTO { SymbolSW = "BTCUSDT", QuantityStepSize = null, MinQuantity = null };

        var ladder = Scale.GetTradeQuantitiesAndPrices(instrument, 1m, 0.3m, 100m, 110m);

        Assert.Equal(3, ladder[0].Length);
        Assert.Equal(1m, ladder[0].Sum());
    }

    [Fact]
    public async Task A_twap_tick_in_the_two_seconds_after_a_would_fill_sweep_still_schedules_the_next_tick()
    {
        var subWay = TestEngine.Services.GetRequiredService<SubWay>();
        var keys = TestEngine.Services.GetRequiredService<KeyFileManager>();
        var bob = (SimExchangeBob)await subWay.GetBob(ExchangeName.SimExchange, ExchangeSite.Live);
        Assert.True(await TestEngine.WaitUntil(() => bob.GetSWInstruments().Any(i => i.SymbolExchange == "BTCUSDT"), 60));
        string path = Path.Combine(Path.GetTempPath(), $"keys_{Guid.NewGuid():N}.swk");
        await keys.New(path);
        await keys.AddKey(new ApiKeyFullDTO { ExchangeName = ExchangeName.SimExchange, Site = ExchangeSite.Live, AccountName = "Twap", Id = "twap-id", Secret = "twap-secret" });
        var keyDTO = keys.GetKeys().Single().GetApiKeyDTO();
        ISessionAlgo? algo = null;
        try
        {
            var (_, swExchange, _) = await (Task<(bool, SWExchangeBase, SWApiKeyValidationResultInfo)>)VenueTestHelpers.Invoke(subWay, "GetSWExchangeInternal", keyDTO);
            await (Task)VenueTestHelpers.Invoke(swExchange, "UpdateLoadingStatus", SWExchangeLoadingStatus.Done);
            swExchange.TryGetAccountInstrument(bob.GetSWInstruments().First(i => i.SymbolExchange == "BTCUSDT" && i.SWInstrumentTradeable).SymbolSW, out var instrument);
            algo = await Create(ExecutionAlgoName.TimeSlice, p =>
            {
                var twap = (TimeSliceParams)p;
                (twap.ApiKeyDTO, twap.AccountInstrument, twap.SymbolSW) = (keyDTO, instrument, instrument.SymbolSW);
                // Five clips a second apart; a limit of 1 keeps every clip from being sent.
                (twap.TotalOrderQuantity, twap.IndividualOrderQuantity, twap.TotalTimeSpanInSeconds, twap.LimitPrice) = (0.01m, 0.002m, 5, 1m);
            });
            var feedback = () => (TimeSliceFeedbackDTO)algo.GetFeedbackBase();
            await algo.Start();
            // A sweep has just been sent, so the first tick, a second later, places nothing.
            VenueTestHelpers.SetField(algo, "_lastWouldFillAttempt", SWDateTime.UTCNow);
            var firstClipTime = feedback().NextOrderPlacementTimeUTC;

            Assert.True(await TestEngine.WaitUntil(() => feedback().NextOrderPlacementTimeUTC > firstClipTime, 8));
        }
        finally
        {
            if (algo != null) await algo.Stop(AlgorithmStopReason.Manually);
            await subWay.UnloadKey(keyDTO);
            keys.CloseFile();
            File.Delete(path);
        }
    }
}
