/*
 * Full settable description of one tradable instrument from one source. It covers identity and
 * symbols, kind, currencies, expiry and option terms, and order size, value and price limits with
 * their step sizes. It also holds flags for which order features are supported. Limits and step
 * sizes are nullable, so an absent rule can stay null instead of 0. Some display fields mirror
 * those in IRequiredInstrumentPropertiesForSymbolDisplay, which this interface does not implement.
 */
using System;
using System.Collections.Generic;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Public
{
    public interface ISWInstrument
    {
        int HashCode { get; set; }
        int BobId { get; set; }
        ExchangeName ExchangeName { get; set; }
        ExchangeSite ExchangeSite { get; set; }
        string SymbolExchange { get; set; }
        string SymbolSW { get; set; }
        string ExchangeTradingView { get; set; }
        string SymbolTradingView { get; set; }
        ExchangeInstrumentKind ExchangeInstrumentKind { get; set; }
        InstrumentKind InstrumentKind { get; set; }
        string BaseCurrency { get; set; }
        string QuoteCurrency { get; set; }
        string SettlementCurrency { get; set; }
        bool SWInstrumentTradeable { get; set; }
        bool DerivativeUnderlyingForCurrencyConversion { get; set; }
        FuturePeriodicity FuturePeriodicity { get; set; }
        DateTime? ExpiryDateTime { get; set; }
        /// <summary>
        /// Nullable here but a plain decimal on ISWPosition, so copying from an instrument to a
        /// position must pick a value for null.
        /// </summary>
        decimal? Multiplier { get; set; }
        CurrencyType MultiplierCurrencyType { get; set; }
        decimal? FundingIntervalInMinutes { get; set; }
        OptionKind OptionKind { get; set; }
        decimal? StrikePrice { get; set; }
        CurrencyType ExposureCurrencyType { get; set; }
        CurrencyType DefaultQuantityCurrencyType { get; set; }
        decimal? MinQuantity { get; set; }
        decimal? MaxQuantityLimit { get; set; }
        decimal? MaxQuantityMarket { get; set; }
        decimal? MaxValueLimit { get; set; }
        decimal? MaxValueMarket { get; set; }
        string MaxValueCurrency { get; set; }
        decimal? QuantityStepSize { get; set; }
        decimal? ValueStepSize { get; set; }
        decimal? MarginAdjustmentIncrementSize { get; set; }
        decimal? PriceStepSize { get; set; }
        /// <summary>
        /// Four separate multipliers cover limit prices up and down, for bids and for asks. Each is
        /// nullable, and none is derived from another.
        /// </summary>
        decimal? BidPriceLimitMultiplierUp { get; set; }
        decimal? BidPriceLimitMultiplierDown { get; set; }
        decimal? AskPriceLimitMultiplierUp { get; set; }
        decimal? AskPriceLimitMultiplierDown { get; set; }
        decimal? MinValue { get; set; }
        string MinValueCurrency { get; set; }
        /// <summary>
        /// Both time-in-force lists are mutable List references. A setter swaps in a whole new
        /// list, and callers holding the old one keep it.
        /// </summary>
        List<TimeInForce> SupportedTimeInForce { get; set; }
        bool PostOnlySupported { get; set; }
        bool MarketOrdersSupported { get; set; }
        bool CanDoNativeAmendOrder { get; set; }
        bool CanCancelAdvancedOrder { get; set; }
        bool MarginModeRequired { get; set; }
        bool NotifyBBOFromOrderBook { get; set; }
        bool ExecutedQuantityMayDifferFromSubmittedQuantityBuy { get; set; }
        bool ExecutedQuantityMayDifferFromSubmittedQuantitySell { get; set; }
        List<TimeInForce> ReduceOnlyTIFSupported { get; set; }
        bool ReduceOnlyMarketSupported { get; set; }
        string SWDisplayBaseCurrency { get; set; }
        string SWDisplayQuoteCurrency { get; set; }
        int? SWDisplayMultiplier { get; set; }
    }
}
