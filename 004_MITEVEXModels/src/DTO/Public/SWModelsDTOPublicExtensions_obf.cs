/*
 * Holds per-instrument market and funding data in a mutable record, and copies instrument
 * definitions from one object onto another. SWTradeMetadatumDTO stores each value in a private
 * field behind a plain get/set property, with no validation or derived values. GetDTO hands out a
 * detached copy, so callers can change the copy without touching the original. The extension
 * Update overwrites an SWInstrumentDTO in place with every property of an ISWInstrument, so the
 * target ends up matching the source rather than merging with it.
 */
using System;
using MITEVEX.WebService.Models;
using System.ComponentModel.DataAnnotations;
namespace MITEVEX.Models.DTO.Public;

/// <summary>
/// Being a record, equality is by value over all twenty-two private fields, so two instances with
/// the same exchange, BobId, symbols and figures compare equal even when they are different
/// objects.
/// </summary>
public record SWTradeMetadatumDTO : ISWTradeMetaDatum, IGetDTO<SWTradeMetadatumDTO>
{
	/// <summary>
	/// Identity of the instrument: together with exchange name and site, this is the only data the
	/// three-argument constructor requires.
	/// </summary>
	private int _bobId;
	private ExchangeName _exchangeName;
	private ExchangeSite _exchangeSite;
	private string _symbolSW;
	private string _symbolExchange;
	/// <summary>
	/// Market figures are nullable, so null means no value was supplied; zero is a real value, not
	/// a missing one.
	/// </summary>
	private decimal? _change24Hr;
	private decimal? _high24Hr;
	private decimal? _low24Hr;
	private decimal? _volume24HrInDefaultCurrency;
	private decimal? _openInterestInDefaultCurrency;
	private decimal? _volume24HrInUserCurrency;
	private decimal? _openInterestInUserCurrency;
	private decimal? _predictedFundingRate;
	private decimal? _predictedFundingAPR;
	private decimal? _predictedFundingEIR;
	private DateTime? _predictedFundingTimeUTC;
	private decimal? _lastFundingRate;
	private decimal? _lastFundingAPR;
	private decimal? _lastFundingEIR;
	private DateTime? _lastFundingTimeUTC;
	private decimal? _continuouslyCompoundedImpliedFundingCostPerYear;
	private decimal? _impliedFundingCostEIR;

	/// <summary>
	/// Leaves BobId at 0, both enums at their default member, strings null and every market figure
	/// null, so callers must fill the identity fields themselves.
	/// </summary>
	public SWTradeMetadatumDTO()
	{
	}

	/// <summary>
	/// Sets only the identity triple; all market and funding values stay null until assigned, so a
	/// fresh instance reports nothing beyond which instrument it describes.
	/// </summary>
	public SWTradeMetadatumDTO(ExchangeName exchangeName,ExchangeSite exchangeSite,int bobId)
	{
		ExchangeName=exchangeName;
		ExchangeSite=exchangeSite;
		BobId=bobId;
	}
	public int BobId
	{
	    get { return _bobId; }
	    set { _bobId=value; }
	}

	public ExchangeName ExchangeName
	{
	    get { return _exchangeName; }
	    set { _exchangeName=value; }
	}

	public ExchangeSite ExchangeSite
	{
	    get { return _exchangeSite; }
	    set { _exchangeSite=value; }
	}

	/// <summary>
	/// Two symbol forms are kept side by side, and nothing here keeps them consistent with each
	/// other or with BobId.
	/// </summary>
	public string SymbolSW
	{
	    get { return _symbolSW; }
	    set { _symbolSW=value; }
	}

	public string SymbolExchange
	{
	    get { return _symbolExchange; }
	    set { _symbolExchange=value; }
	}

	/// <summary>
	/// Not available for some exchanges
	/// </summary>
	public decimal? Change24Hr
	{
	    get { return _change24Hr; }
	    set { _change24Hr=value; }
	}

	/// <summary>
	/// Not available for some exchanges
	/// </summary>
	public decimal? High24Hr
	{
	    get { return _high24Hr; }
	    set { _high24Hr=value; }
	}

	/// <summary>
	/// Not available for some exchanges
	/// </summary>
	public decimal? Low24Hr
	{
	    get { return _low24Hr; }
	    set { _low24Hr=value; }
	}


	/// <summary>
	/// Volume and open interest are each stored in two currencies; this type does no conversion, so
	/// the default and user values are only as consistent as whoever sets both.
	/// </summary>
	public decimal? Volume24HrInDefaultCurrency
	{
	    get { return _volume24HrInDefaultCurrency; }
	    set { _volume24HrInDefaultCurrency=value; }
	}

	public decimal? OpenInterestInDefaultCurrency
	{
	    get { return _openInterestInDefaultCurrency; }
	    set { _openInterestInDefaultCurrency=value; }
	}

	public decimal? Volume24HrInUserCurrency
	{
	    get { return _volume24HrInUserCurrency; }
	    set { _volume24HrInUserCurrency=value; }
	}

	public decimal? OpenInterestInUserCurrency
	{
	    get { return _openInterestInUserCurrency; }
	    set { _openInterestInUserCurrency=value; }
	}

	/// <summary>
	/// Rate, APR and EIR are independent fields, and none is computed from another here, so setting
	/// the rate leaves the annualised values unchanged.
	/// </summary>
	public decimal? PredictedFundingRate
	{
	    get { return _predictedFundingRate; }
	    set { _predictedFundingRate=value; }
	}

	public decimal? PredictedFundingAPR
	{
	    get { return _predictedFundingAPR; }
	    set { _predictedFundingAPR=value; }
	}

	public decimal? PredictedFundingEIR
	{
	    get { return _predictedFundingEIR; }
	    set { _predictedFundingEIR=value; }
	}

	/// <summary>
	/// The setter accepts any DateTime and does not check or convert its Kind, so keeping the value
	/// in UTC is up to the caller.
	/// </summary>
	public DateTime? PredictedFundingTimeUTC
	{
	    get { return _predictedFundingTimeUTC; }
	    set { _predictedFundingTimeUTC=value; }
	}

	/// <summary>
	/// The last-funding group mirrors the predicted group, and the two groups are updated
	/// separately.
	/// </summary>
	public decimal? LastFundingRate
	{
	    get { return _lastFundingRate; }
	    set { _lastFundingRate=value; }
	}

	public decimal? LastFundingAPR
	{
	    get { return _lastFundingAPR; }
	    set { _lastFundingAPR=value; }
	}

	public decimal? LastFundingEIR
	{
	    get { return _lastFundingEIR; }
	    set { _lastFundingEIR=value; }
	}

	public DateTime? LastFundingTimeUTC
	{
	    get { return _lastFundingTimeUTC; }
	    set { _lastFundingTimeUTC=value; }
	}

	/// <summary>
	/// Stored as given, with no link to the funding-rate fields above; a caller that changes a
	/// funding rate must also update these if it wants them to agree.
	/// </summary>
	public decimal? ContinuouslyCompoundedImpliedFundingCostPerYear
	{
	    get { return _continuouslyCompoundedImpliedFundingCostPerYear; }
	    set { _continuouslyCompoundedImpliedFundingCostPerYear=value; }
	}

	public decimal? ImpliedFundingCostEIR
	{
	    get { return _impliedFundingCostEIR; }
	    set { _impliedFundingCostEIR=value; }
	}

	/// <summary>
	/// The empty with expression runs the record's copy constructor, giving a new instance with
	/// every field copied. For example, setting High24Hr to 5 on the result leaves this instance's
	/// High24Hr unchanged.
	/// </summary>
	public SWTradeMetadatumDTO GetDTO()
	{
		return this with
		{};
	}
}
/// <summary>
/// Holds in-place update helpers for DTOs, used when a newer definition of an instrument arrives.
/// </summary>
public static class SWModelsDTOPublicExtensions
{
	/// <summary>
	/// Assigns each property of incoming to the matching property of instance and returns nothing;
	/// the caller keeps the same object. A null instance or incoming throws NullReferenceException
	/// on the first assignment.
	/// </summary>
	public static void Update(this SWInstrumentDTO instance,ISWInstrument incoming)
	{
		// The hash code is taken from incoming, not recomputed, so instance carries whatever hash
		// the source reported.
		instance.HashCode=incoming.HashCode;
		// Identity fields are overwritten too: after the call instance describes incoming's
		// instrument even if it started as a different one, so callers that match by key must
		// check the match beforehand.
		instance.BobId=incoming.BobId;
		instance.ExchangeName=incoming.ExchangeName;
		instance.ExchangeSite=incoming.ExchangeSite;
		instance.SymbolExchange=incoming.SymbolExchange;
		instance.SymbolSW=incoming.SymbolSW;
		instance.ExchangeTradingView=incoming.ExchangeTradingView;
		instance.SymbolTradingView=incoming.SymbolTradingView;
		instance.ExchangeInstrumentKind=incoming.ExchangeInstrumentKind;
		instance.InstrumentKind=incoming.InstrumentKind;
		// The base, quote and settlement currencies are replaced together, which keeps the
		// currency fields describing one instrument.
		instance.BaseCurrency=incoming.BaseCurrency;
		instance.QuoteCurrency=incoming.QuoteCurrency;
		instance.SettlementCurrency=incoming.SettlementCurrency;
		instance.SWInstrumentTradeable=incoming.SWInstrumentTradeable;
		instance.DerivativeUnderlyingForCurrencyConversion=incoming.DerivativeUnderlyingForCurrencyConversion;
		instance.FuturePeriodicity=incoming.FuturePeriodicity;
		instance.ExpiryDateTime=incoming.ExpiryDateTime;
		// Contract size and funding interval are copied verbatim; a zero or missing value from
		// incoming is stored as is.
		instance.Multiplier=incoming.Multiplier;
		instance.MultiplierCurrencyType=incoming.MultiplierCurrencyType;
		instance.FundingIntervalInMinutes=incoming.FundingIntervalInMinutes;
		instance.OptionKind=incoming.OptionKind;
		instance.StrikePrice=incoming.StrikePrice;
		instance.ExposureCurrencyType=incoming.ExposureCurrencyType;
		instance.DefaultQuantityCurrencyType=incoming.DefaultQuantityCurrencyType;
		// Quantity, value and price limits and step sizes are copied without range checks, so a
		// minimum above a maximum would pass through unchanged.
		instance.MinQuantity=incoming.MinQuantity;
		instance.MaxQuantityLimit=incoming.MaxQuantityLimit;
		instance.MaxQuantityMarket=incoming.MaxQuantityMarket;
		instance.MaxValueLimit=incoming.MaxValueLimit;
		instance.MaxValueMarket=incoming.MaxValueMarket;
		instance.MaxValueCurrency=incoming.MaxValueCurrency;
		instance.QuantityStepSize=incoming.QuantityStepSize;
		instance.ValueStepSize=incoming.ValueStepSize;
		instance.MarginAdjustmentIncrementSize=incoming.MarginAdjustmentIncrementSize;
		instance.PriceStepSize=incoming.PriceStepSize;
		instance.BidPriceLimitMultiplierUp=incoming.BidPriceLimitMultiplierUp;
		instance.BidPriceLimitMultiplierDown=incoming.BidPriceLimitMultiplierDown;
		instance.AskPriceLimitMultiplierUp=incoming.AskPriceLimitMultiplierUp;
		instance.AskPriceLimitMultiplierDown=incoming.AskPriceLimitMultiplierDown;
		instance.MinValue=incoming.MinValue;
		instance.MinValueCurrency=incoming.MinValueCurrency;
		// Order capability flags come over in full, so a capability removed in incoming is also
		// removed from instance.
		instance.SupportedTimeInForce=incoming.SupportedTimeInForce;
		instance.PostOnlySupported=incoming.PostOnlySupported;
		instance.MarketOrdersSupported=incoming.MarketOrdersSupported;
		instance.CanDoNativeAmendOrder=incoming.CanDoNativeAmendOrder;
		instance.CanCancelAdvancedOrder=incoming.CanCancelAdvancedOrder;
		instance.MarginModeRequired=incoming.MarginModeRequired;
		instance.NotifyBBOFromOrderBook=incoming.NotifyBBOFromOrderBook;
		instance.ExecutedQuantityMayDifferFromSubmittedQuantityBuy=incoming.ExecutedQuantityMayDifferFromSubmittedQuantityBuy;
		instance.ExecutedQuantityMayDifferFromSubmittedQuantitySell=incoming.ExecutedQuantityMayDifferFromSubmittedQuantitySell;
		instance.ReduceOnlyTIFSupported=incoming.ReduceOnlyTIFSupported;
		instance.ReduceOnlyMarketSupported=incoming.ReduceOnlyMarketSupported;
		// Display fields are copied from incoming, not derived here from the base, quote and
		// multiplier values above.
		instance.SWDisplayBaseCurrency=incoming.SWDisplayBaseCurrency;
		instance.SWDisplayQuoteCurrency=incoming.SWDisplayQuoteCurrency;
		instance.SWDisplayMultiplier=incoming.SWDisplayMultiplier;
		instance.HashCode=incoming.HashCode;
		instance.BobId=incoming.BobId;
		instance.ExchangeName=incoming.ExchangeName;
		instance.ExchangeSite=incoming.ExchangeSite;
		instance.SymbolExchange=incoming.SymbolExchange;
		instance.SymbolSW=incoming.SymbolSW;
		instance.ExchangeTradingView=incoming.ExchangeTradingView;
		instance.SymbolTradingView=incoming.SymbolTradingView;
		instance.ExchangeInstrumentKind=incoming.ExchangeInstrumentKind;
		instance.InstrumentKind=incoming.InstrumentKind;
		instance.BaseCurrency=incoming.BaseCurrency;
		instance.QuoteCurrency=incoming.QuoteCurrency;
		instance.SettlementCurrency=incoming.SettlementCurrency;
		instance.SWInstrumentTradeable=incoming.SWInstrumentTradeable;
		instance.DerivativeUnderlyingForCurrencyConversion=incoming.DerivativeUnderlyingForCurrencyConversion;
		instance.FuturePeriodicity=incoming.FuturePeriodicity;
		instance.ExpiryDateTime=incoming.ExpiryDateTime;
		instance.Multiplier=incoming.Multiplier;
		instance.MultiplierCurrencyType=incoming.MultiplierCurrencyType;
		instance.FundingIntervalInMinutes=incoming.FundingIntervalInMinutes;
		instance.OptionKind=incoming.OptionKind;
		instance.StrikePrice=incoming.StrikePrice;
		instance.ExposureCurrencyType=incoming.ExposureCurrencyType;
		instance.DefaultQuantityCurrencyType=incoming.DefaultQuantityCurrencyType;
		instance.MinQuantity=incoming.MinQuantity;
		instance.MaxQuantityLimit=incoming.MaxQuantityLimit;
		instance.MaxQuantityMarket=incoming.MaxQuantityMarket;
		instance.MaxValueLimit=incoming.MaxValueLimit;
		instance.MaxValueMarket=incoming.MaxValueMarket;
		instance.MaxValueCurrency=incoming.MaxValueCurrency;
		instance.QuantityStepSize=incoming.QuantityStepSize;
		instance.ValueStepSize=incoming.ValueStepSize;
		instance.MarginAdjustmentIncrementSize=incoming.MarginAdjustmentIncrementSize;
		instance.PriceStepSize=incoming.PriceStepSize;
		instance.BidPriceLimitMultiplierUp=incoming.BidPriceLimitMultiplierUp;
		instance.BidPriceLimitMultiplierDown=incoming.BidPriceLimitMultiplierDown;
		instance.AskPriceLimitMultiplierUp=incoming.AskPriceLimitMultiplierUp;
		instance.AskPriceLimitMultiplierDown=incoming.AskPriceLimitMultiplierDown;
		instance.MinValue=incoming.MinValue;
		instance.MinValueCurrency=incoming.MinValueCurrency;
		instance.SupportedTimeInForce=incoming.SupportedTimeInForce;
		instance.PostOnlySupported=incoming.PostOnlySupported;
		instance.MarketOrdersSupported=incoming.MarketOrdersSupported;
		instance.CanDoNativeAmendOrder=incoming.CanDoNativeAmendOrder;
		instance.CanCancelAdvancedOrder=incoming.CanCancelAdvancedOrder;
		instance.MarginModeRequired=incoming.MarginModeRequired;
		instance.NotifyBBOFromOrderBook=incoming.NotifyBBOFromOrderBook;
		instance.ExecutedQuantityMayDifferFromSubmittedQuantityBuy=incoming.ExecutedQuantityMayDifferFromSubmittedQuantityBuy;
		instance.ExecutedQuantityMayDifferFromSubmittedQuantitySell=incoming.ExecutedQuantityMayDifferFromSubmittedQuantitySell;
		instance.ReduceOnlyTIFSupported=incoming.ReduceOnlyTIFSupported;
		instance.ReduceOnlyMarketSupported=incoming.ReduceOnlyMarketSupported;
		instance.SWDisplayBaseCurrency=incoming.SWDisplayBaseCurrency;
		instance.SWDisplayQuoteCurrency=incoming.SWDisplayQuoteCurrency;
		instance.SWDisplayMultiplier=incoming.SWDisplayMultiplier;
	}
}
