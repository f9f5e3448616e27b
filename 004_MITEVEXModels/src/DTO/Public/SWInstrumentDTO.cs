/*
 * Mutable record carrying one instrument's exchange identity, symbols, currencies, derivative
 * terms, order size and price limits, supported order features and display overrides. It is a
 * plain property bag: the only behavior is GetDTO, which returns a shallow copy, and ToString,
 * which returns the symbol.
 */
using MITEVEX.Models.EngineModels;
namespace MITEVEX.Models.DTO.Public;

[GenerateUpdateMethod(typeof(ISWInstrument))]
public record SWInstrumentDTO() : ISWInstrument, IRequiredInstrumentPropertiesForSymbolDisplay, IGetDTO<SWInstrumentDTO>
{
    /// <summary>
    /// An ordinary settable value, unrelated to GetHashCode, and it takes part in record equality
    /// like any other property.
    /// </summary>
    public int HashCode { get; set; }
    public int BobId { get; set; }
    public WebService.Models.ExchangeName ExchangeName { get; set; }
    public WebService.Models.ExchangeSite ExchangeSite { get; set; }
    public string SymbolExchange { get; set; }
    public string SymbolSW { get; set; }
    public string ExchangeTradingView { get; set; }
    public string SymbolTradingView { get; set; }
    public WebService.Models.ExchangeInstrumentKind ExchangeInstrumentKind { get; set; }
    public InstrumentKind InstrumentKind { get; set; }
    public string BaseCurrency { get; set; }
    public string QuoteCurrency { get; set; }
    public string SettlementCurrency { get; set; }
    public bool SWInstrumentTradeable { get; set; }
    public bool DerivativeUnderlyingForCurrencyConversion { get; set; }
    public FuturePeriodicity FuturePeriodicity { get; set; }
    public DateTime? ExpiryDateTime { get; set; }
    public decimal? Multiplier { get; set; }
    public CurrencyType MultiplierCurrencyType { get; set; }
    public decimal? FundingIntervalInMinutes { get; set; }
    public OptionKind OptionKind { get; set; }
    public decimal? StrikePrice { get; set; }
    public CurrencyType ExposureCurrencyType { get; set; }
    public CurrencyType DefaultQuantityCurrencyType { get; set; }
    public decimal? MinQuantity { get; set; }
    public decimal? MaxQuantityLimit { get; set; }
    public decimal? MaxQuantityMarket { get; set; }
    public decimal? MaxValueLimit { get; set; }
    public decimal? MaxValueMarket { get; set; }
    public string MaxValueCurrency { get; set; }
    public decimal? QuantityStepSize { get; set; }
    public decimal? ValueStepSize { get; set; }
    public decimal? MarginAdjustmentIncrementSize { get; set; }
    public decimal? PriceStepSize { get; set; }
    public decimal? BidPriceLimitMultiplierUp { get; set; }
    public decimal? BidPriceLimitMultiplierDown { get; set; }
    public decimal? AskPriceLimitMultiplierUp { get; set; }
    public decimal? AskPriceLimitMultiplierDown { get; set; }
    public decimal? MinValue { get; set; }
    public string MinValueCurrency { get; set; }
    /// <summary>
    /// Starts as an empty list, so it is null only if a caller assigns null.
    /// </summary>
    public List<TimeInForce> SupportedTimeInForce { get; set; } = new();
    public bool PostOnlySupported { get; set; }
    public bool MarketOrdersSupported { get; set; }
    /// <summary>
    /// These two flags default to true, unlike every other bool here, which defaults to false.
    /// </summary>
    public bool CanDoNativeAmendOrder { get; set; } = true;
    public bool CanCancelAdvancedOrder { get; set; } = true;
    public bool MarginModeRequired { get; set; }
    public bool NotifyBBOFromOrderBook { get; set; }
    public bool ExecutedQuantityMayDifferFromSubmittedQuantityBuy { get; set; }
    public bool ExecutedQuantityMayDifferFromSubmittedQuantitySell { get; set; }
    /// <summary>
    /// Starts empty rather than null, like SupportedTimeInForce.
    /// </summary>
    public List<TimeInForce> ReduceOnlyTIFSupported { get; set; } = new();
    public bool ReduceOnlyMarketSupported { get; set; }
    public string SWDisplayBaseCurrency { get; set; }
    public string SWDisplayQuoteCurrency { get; set; }
    public int? SWDisplayMultiplier { get; set; }
    /// <summary>
    /// The copy gets its own scalar properties, but both list properties still point at the same
    /// List instances as the original, so adding to one copy's list changes the other's.
    /// </summary>
    public SWInstrumentDTO GetDTO() => this with { };
    /// <summary>
    /// Replaces the record's generated ToString, which would list every property, with just
    /// SymbolSW, so the result is null when SymbolSW is unset.
    /// </summary>
    public override string ToString() => SymbolSW;
}
