/*
 * Settable snapshot of one open position: size, entry and current prices, margin settings and
 * limits, PnL, margin, return figures and option greeks. Most money figures come in parallel
 * Quote, Base, User and Settlement currency variants. No shared field ties these variants
 * together, so each must be set on its own and they can disagree. Nearly every derived figure is
 * nullable and can stay unset. Quantities, entry price and Delta are plain decimals that read 0
 * when unset.
 */
using System;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Models.DTO.Private
{
    [GenerateUpdateMethod(typeof(ISWPositionAPI))]
    public interface ISWPositionAPI
    {
        int UniqueId { get; set; }
        DateTime LastUpdateTimeUTC { get; set; }
        string AccountName { get; set; }
        string? ApiKeyUniqueId { get; set; }
        object? Tag { get; set; }
        string Id { get; set; }
        /// <summary>
        /// Nullable here, unlike the required SymbolSW on ISWOrderAPI.
        /// </summary>
        string? SymbolSW { get; set; }
        string UserCurrency { get; set; }
        PositionSide PositionSide { get; set; }
        bool CanCloseAtMarket { get; set; }
        decimal QuantityExchange { get; set; }
        string? QuantityExchangeUnit { get; set; }
        decimal EntryQuantityBaseCurrency { get; set; }
        decimal EntryQuantityQuoteCurrency { get; set; }
        decimal? EntryQuantityInCurrentUserCurrency { get; set; }
        decimal? CurrentValueUserCurrency { get; set; }
        string? ExposureCurrency { get; set; }
        decimal? ExposureBaseCurrency { get; set; }
        decimal? ExposureQuoteCurrency { get; set; }
        decimal? ExposureUserCurrency { get; set; }
        decimal Delta { get; set; }
        MarginMode MarginMode { get; set; }
        /// <summary>
        /// Each editable setting has its own Can flag (CanEditMarginMode, CanEditLeverage,
        /// CanAdjustMargin). The margin change limits MaxMarginIncrease and MaxMarginDecrease are
        /// nullable.
        /// </summary>
        bool CanEditMarginMode { get; set; }
        decimal? Leverage { get; set; }
        bool CanEditLeverage { get; set; }
        bool CanAdjustMargin { get; set; }
        decimal? MaxMarginIncrease { get; set; }
        decimal? MaxMarginDecrease { get; set; }
        decimal EntryPriceQuoteCurrency { get; set; }
        decimal? BreakEvenPriceQuoteCurrency { get; set; }
        decimal? MarkPriceQuoteCurrency { get; set; }
        decimal? LastPriceQuoteCurrency { get; set; }
        decimal? LiquidationPriceQuoteCurrency { get; set; }
        /// <summary>
        /// A signed form and an absolute form are stored as separate fields, both for this value
        /// and for the entry quantity in user currency, so a writer must update both.
        /// </summary>
        decimal? LiquidationPercentageFromMark { get; set; }
        decimal? UnrealisedPnLQuoteCurrency { get; set; }
        decimal? UnrealisedPnLBaseCurrency { get; set; }
        decimal? UnrealisedPnLUserCurrency { get; set; }
        decimal? UnrealisedPnLSettlementCurrency { get; set; }
        decimal? RealisedPnLQuoteCurrency { get; set; }
        decimal? RealisedPnLBaseCurrency { get; set; }
        decimal? RealisedPnLUserCurrency { get; set; }
        decimal? RealisedPnLSettlementCurrency { get; set; }
        /// <summary>
        /// Total PnL has its own fields per currency rather than being derived here from the
        /// realised and unrealised fields.
        /// </summary>
        decimal? TotalPnLQuoteCurrency { get; set; }
        decimal? TotalPnLBaseCurrency { get; set; }
        decimal? TotalPnLUserCurrency { get; set; }
        decimal? TotalPnLSettlementCurrency { get; set; }
        decimal? MarginInitialQuoteCurrency { get; set; }
        decimal? MarginInitialBaseCurrency { get; set; }
        decimal? MarginInitialUserCurrency { get; set; }
        decimal? MarginInitialSettlementCurrency { get; set; }
        decimal? MarginMaintenanceQuoteCurrency { get; set; }
        decimal? MarginMaintenanceBaseCurrency { get; set; }
        decimal? MarginMaintenanceUserCurrency { get; set; }
        decimal? MarginMaintenanceSettlementCurrency { get; set; }
        decimal? MarginTotalQuoteCurrency { get; set; }
        decimal? MarginTotalBaseCurrency { get; set; }
        decimal? MarginTotalUserCurrency { get; set; }
        decimal? MarginTotalSettlementCurrency { get; set; }
        decimal? ROIExchange { get; set; }
        decimal? ROMSW { get; set; }
        decimal? RON { get; set; }
        decimal? AbsoluteEntryQuantityInCurrentUserCurrency { get; set; }
        decimal? AbsoluteLiquidationPercentageFromMark { get; set; }
        decimal? InstrumentOpenInterest { get; set; }
        decimal? PercentageOfOpenInterest { get; set; }
        decimal? EntryPriceImpliedVolatility { get; set; }
        decimal? Gamma { get; set; }
        decimal? Theta { get; set; }
        decimal? Vega { get; set; }
    }
}
