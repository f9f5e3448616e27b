using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.WebService.Models;
using Sandwich.Tests.Automations;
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
}
