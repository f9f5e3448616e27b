/*
 * Settable record for one account's order on an exchange, holding identity, instrument, side,
 * quantity, price, state, timing, fill, fee and trigger data. Some facts are kept twice, once as
 * an enum and once as a raw string: OrderState with OrderStateString, and TimeInForce with
 * TimeInForceString. Nothing in the interface links each pair, so both must be set for them to
 * agree.
 */
using System;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Models.DTO.Private
{
    /// <summary>
    /// The attribute takes this interface's own type, and the position interfaces follow the same
    /// pattern with their own types.
    /// </summary>
    [GenerateUpdateMethod(typeof(ISWOrderAPI))]
    public interface ISWOrderAPI
    {
        string AccountName { get; set; }
        string? ApiKeyUniqueId { get; set; }
        object? Tag { get; set; }
        /// <summary>
        /// Three identifiers sit side by side: an int UniqueId, a required string Id and an
        /// optional ClientOrderId, so null is allowed only for the last.
        /// </summary>
        int UniqueId { get; set; }
        string Id { get; set; }
        string? ClientOrderId { get; set; }
        Guid SourceGuid { get; set; }
        string SymbolSW { get; set; }
        PositionSide PositionSide { get; set; }
        bool CanAmendOrder { get; set; }
        string UserCurrency { get; set; }
        bool? ExecutionAlgoOrder { get; set; }
        bool? BotOrder { get; set; }
        decimal QuantityExchange { get; set; }
        BuySell BuySell { get; set; }
        OrderSide OrderSide { get; set; }
        string? QuantityExchangeUnit { get; set; }
        decimal? Price { get; set; }
        string? OrderStateString { get; set; }
        string? TimeInForceString { get; set; }
        OrderType OrderType { get; set; }
        OrderState OrderState { get; set; }
        DateTime LastUpdateTimeUTC { get; set; }
        DateTime LastReconTimeUTC { get; set; }
        DateTime? OrderCompletionTimeSWUTC { get; set; }
        DateTime TimeReceivedAsReportedByExchange { get; set; }
        DateTime ExchangeOrPOCOCreationTimeUTC { get; set; }
        int NumberOfRefreshAttempts { get; set; }
        TimeInForce TimeInForce { get; set; }
        bool PostOnly { get; set; }
        bool ReduceOnly { get; set; }
        /// <summary>
        /// Fill amounts, average price and the per-currency fees are nullable, so they can stay
        /// unset. ExchangeFee is a plain decimal and reads 0 when unset.
        /// </summary>
        decimal? FilledQuantity { get; set; }
        decimal? FilledQuantityQuote { get; set; }
        decimal? FilledQuantityUserCurrency { get; set; }
        decimal? AveragePrice { get; set; }
        string? ExchangeFeeCurrency { get; set; }
        decimal ExchangeFee { get; set; }
        decimal? FeesQuoteCurrency { get; set; }
        decimal? FeesBaseCurrency { get; set; }
        decimal? FeesUserCurrency { get; set; }
        decimal? TriggerPrice { get; set; }
        TriggerReferencePrice TriggerReferencePrice { get; set; }
        decimal? TriggerOffsetPrice { get; set; }
        decimal? TriggerOffsetPercentage { get; set; }
        bool IsActive { get; set; }
    }
}
