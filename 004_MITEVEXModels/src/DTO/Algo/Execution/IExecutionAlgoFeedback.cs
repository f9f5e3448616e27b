/*
 * Snapshot of an execution algo's progress: volumes to place, placed and filled, order counts by
 * outcome, unfilled active volume, reference and market prices, and participation and maker share.
 * Several members have only getters, so implementers derive them from the settable fields rather
 * than having them assigned.
 */
using MITEVEX.Models.UtilitiesModels;

namespace MITEVEX.Models.DTO.Algo.Execution;

public interface IExecutionAlgoFeedback
{
    DateTime FeedbackDateTimeUTC { get; set; }
    OnlineStatus OnlineStatus { get; set; }
    Guid AlgoGuid { get; set; }
    decimal TotalVolumeToPlace { get; set; }
    decimal VolumePlaced { get; set; }
    /// <summary>
    /// Getter-only, like PercentageofVolumeFilled, FilledVolumeInCurrentUserCurrency,
    /// TotalNumberOfOrdersPlaced, UnfilledActiveVolumePercentOfTotal and RealisedParticipationRate.
    /// </summary>
    decimal PercentageofVolumePlaced { get; }
    decimal FilledVolume { get; set; }
    decimal PercentageofVolumeFilled { get; }
    decimal? FilledVolumeInUserCurrency { get; set; }
    decimal TotalOrderQuantityInCurrentUserCurrency { get; set; }
    decimal FilledVolumeInCurrentUserCurrency { get; }
    string UserCurrencyAtTimeOfCreation { get; set; }
    decimal? AverageExecutionPrice { get; set; }
    decimal? ExchangeFeesPaidInUserCurrency { get; set; }
    decimal? ExchangeFeesPaidInBasisPoints { get; set; }
    int NumberOfSuccessfulOrders { get; set; }
    int NumberOfFailedOrders { get; set; }
    int NumberOfAcknowledgedFailedOrders { get; set; }
    int NumberOfUnknownOrders { get; set; }
    int NumberOfActiveOrders { get; set; }
    int TotalNumberOfOrdersPlaced { get; }
    decimal UnfilledActiveVolume { get; set; }
    decimal UnfilledActiveVolumePercentOfTotal { get; }
    decimal? LastPrice { get; set; }
    decimal? ArrivalPrice { get; set; }
    decimal? SweepPriceAtAlgoStart { get; set; }
    decimal? PeriodicSweepPrice { get; set; }
    decimal? PriceToSweepRemainder { get; set; }
    decimal? MarketTWAP { get; set; }
    decimal MarketVolume { get; set; }
    decimal MarketTurnover { get; set; }
    decimal? MarketVWAP { get; set; }
    decimal RealisedParticipationRate { get;  }
    decimal? MakerPercentage { get; set; }
}
