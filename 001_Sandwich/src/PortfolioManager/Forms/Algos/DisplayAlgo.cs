using System.Reflection;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities.Algos;
using MITEVEX.WebService.Models;
using Sandwich.CustomControls.AdvancedDataGridView;

namespace Sandwich.PortfolioManager.Forms.Algos;

/// <summary>
/// One row of the algo tables: the overview (info, parameters, feedback) of an algo of the
/// ExecutionAlgoManager, with the session algo itself while it is loaded.
/// </summary>
public class DisplayAlgo : IDisplayObject<AlgoOverview>, IAggregator<DisplayAlgo>
{
    public Guid ID { get; } = Guid.NewGuid();

    public List<string> LastUpdatedProperties { get; } = new List<string>();

    public DateTime UpdateDateTime { get; set; } = DateTime.Now;

    public AlgoOverview Overview { get; private set; } = new AlgoOverview();

    public ISessionAlgo? Algo { get; set; }

    public DisplayAlgo()
    {
    }

    public DisplayAlgo(ISessionAlgo algo) : this(new AlgoOverview(algo), algo)
    {
    }

    public DisplayAlgo(AlgoOverview overview) : this(overview, null)
    {
    }

    public DisplayAlgo(AlgoOverview overview, ISessionAlgo algo)
    {
        Algo = algo;
        Overview = overview;
        Feedback = overview.Feedback;
    }

    public AlgoInfoDTO Info => Overview.Info;

    public ExecutionAlgoParameters Params => Overview.Params;

    public ExecutionAlgoFeedbackDTO Feedback { get; private set; }

    public Guid AlgoGuid => Info.AlgoGuid;

    public ExchangeName Exchange => Info.ExchangeName;

    public ExchangeSite Site => Info.Site;

    public string AccountName => Info.AccountName;

    public string ApiKeyUniqueId => Info.ApiKeyUniqueId;

    public string SymbolEx => Info.SymbolExchange;

    public string SymbolSW => Info.SymbolSW;

    public string BaseCurrency => Params?.AccountInstrument?.BaseCurrency;

    public string QuoteCurrency => Params?.AccountInstrument?.QuoteCurrency;

    public InstrumentKind InstrumentKind => Params?.AccountInstrument?.InstrumentKind ?? default;

    public ExchangeInstrumentKind ExchangeInstrumentKind => Params?.AccountInstrument?.ExchangeInstrumentKind ?? default;

    public ExecutionAlgoName AlgoName => Info.AlgoName;

    public OrderCreationSource CreationSource => Info.CreationSource;

    public OrderSide Side => Params?.OrderSide ?? default;

    public bool IsBuy => Params?.BuySell == BuySell.Buy;

    public string QuantityExchangeUnit => Params?.AccountInstrument?.DefaultQuantityCurrencyType == CurrencyType.QuoteCurrency ? QuoteCurrency : BaseCurrency;

    public decimal? TotalOrderVolume => Feedback?.TotalVolumeToPlace;

    public decimal? TotalOrderVolumeUserCurrency => Feedback?.TotalOrderQuantityInCurrentUserCurrency;

    public string UserCurrencyAtTimeOfCreation => Feedback?.UserCurrencyAtTimeOfCreation;

    public string BasisPointsCurrency => "bps";

    public decimal? OrderVolumePlaced => Feedback?.VolumePlaced;

    public decimal? FilledQuantity => Feedback?.FilledVolume;

    public decimal? FilledQuantityUserCurrency => Feedback?.FilledVolumeInCurrentUserCurrency;

    public decimal? AverageExecutionPrice => Feedback?.AverageExecutionPrice;

    /// <summary>
    /// Whole percent, as the progress column paints it (the feedback holds a fraction: 0.5 is 50).
    /// </summary>
    public int? Progress => Feedback == null ? null : (int)Math.Round(Math.Abs(Feedback.PercentageofVolumeFilled * 100));

    public AlgorithmState State => Info.State;

    public AlgorithmStopReason StopReason => Info.AlgoStopReason;

    public DateTime? StartTime => Info.StartedUTC;

    public DateTime? EndTime => Info.EndedUTC;

    public AlgoButtonText Action => SharedDisplayAlgoUIHelper.GetButtonText(this);

    public bool IsArchived => Overview.IsArchived;

    public bool MayHaveUnfilledOrders => Info.HadUnfilledOrders;

    public bool IsCompleted => Info.HadCompleted;

    public decimal? ArrivalPriceSlippage => MITEVEX.Utilities.Algos.AlgoUIHelper.CalculateSlippageInBasisPoints(AverageExecutionPrice, Feedback?.ArrivalPrice, Params?.BuySell ?? BuySell.Buy);

    public decimal? SweepSlippage => MITEVEX.Utilities.Algos.AlgoUIHelper.CalculateSlippageInBasisPoints(AverageExecutionPrice, Feedback?.SweepPriceAtAlgoStart, Params?.BuySell ?? BuySell.Buy);

    public decimal? VWAPSlippage => MITEVEX.Utilities.Algos.AlgoUIHelper.CalculateSlippageInBasisPoints(AverageExecutionPrice, Feedback?.MarketVWAP, Params?.BuySell ?? BuySell.Buy);

    public decimal? TWAPSlippage => MITEVEX.Utilities.Algos.AlgoUIHelper.CalculateSlippageInBasisPoints(AverageExecutionPrice, Feedback?.MarketTWAP, Params?.BuySell ?? BuySell.Buy);

    public decimal? ExchangeFeeInUserCurrency => Feedback?.ExchangeFeesPaidInUserCurrency;

    public decimal? ExhcangeFeeInBasisPoints => Feedback?.ExchangeFeesPaidInBasisPoints;

    public decimal? MakerPercentage => Feedback?.MakerPercentage;

    public decimal? ParticipationRate => Feedback?.RealisedParticipationRate;

    /// <summary>
    /// Set once the user asked the algo to cancel its orders after it had ended.
    /// </summary>
    public bool AttemptedToCancelAllOrdersInTerminalState { get; set; }

    public void UpdateInfo(AlgoInfoDTO info)
    {
        Overview.Info = info;
        UpdateDateTime = DateTime.Now;
    }

    public void UpdateFeedback(ExecutionAlgoFeedbackDTO feedback)
    {
        Feedback = feedback;
        UpdateDateTime = DateTime.Now;
    }

    public bool Contains(AlgoOverview sw_object) => sw_object?.Info?.AlgoGuid == AlgoGuid;

    public void Update(AlgoOverview overview)
    {
        Overview = overview;
        Feedback = overview.Feedback ?? Feedback;
        UpdateDateTime = DateTime.Now;
    }

    public object? AggregateValuesForSingleProperty(PropertyInfo property, List<DisplayAlgo> values)
    {
        // Shown on a grouped row only when every algo of the group has the same value.
        var distinct = values.Select(x => property.GetValue(x)).Distinct().ToList();
        return distinct.Count == 1 ? distinct[0] : null;
    }
}
