/*
 * Supplies an Update extension that copies an incoming ISWInstrument's descriptive and
 * trading-rule properties onto an existing SWInstrument, one assignment at a time. This lets an
 * instance already held elsewhere be refreshed in place instead of replaced.
 */
using System;
using MITEVEX.Core;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Utilities;

namespace MITEVEX.Engine.Models.Public;

public static class SWEngineModelsPublicExtensions
{
	/// <summary>
	/// Assigns each listed property unconditionally through the target's setters, so any change
	/// detection happens inside those setters, not here. A null incoming or a null instance throws
	/// NullReferenceException at the first assignment, before anything is copied.
	/// </summary>
	public static void Update(this SWInstrument instance, ISWInstrument incoming)
	{
		// HashCode is copied like any other field and not recomputed, so after Update the instance
		// carries whatever hash the incoming object held.
		instance.HashCode = incoming.HashCode;
		instance.BobId = incoming.BobId;
		instance.ExchangeName = incoming.ExchangeName;
		instance.ExchangeSite = incoming.ExchangeSite;
		instance.SymbolExchange = incoming.SymbolExchange;
		instance.SymbolSW = incoming.SymbolSW;
		instance.ExchangeTradingView = incoming.ExchangeTradingView;
		instance.SymbolTradingView = incoming.SymbolTradingView;
		instance.ExchangeInstrumentKind = incoming.ExchangeInstrumentKind;
		instance.InstrumentKind = incoming.InstrumentKind;
		instance.BaseCurrency = incoming.BaseCurrency;
		instance.QuoteCurrency = incoming.QuoteCurrency;
		instance.SettlementCurrency = incoming.SettlementCurrency;
		instance.SWInstrumentTradeable = incoming.SWInstrumentTradeable;
		instance.DerivativeUnderlyingForCurrencyConversion = incoming.DerivativeUnderlyingForCurrencyConversion;
		instance.FuturePeriodicity = incoming.FuturePeriodicity;
		instance.ExpiryDateTime = incoming.ExpiryDateTime;
		// Multiplier and MultiplierCurrencyType are copied together, as are the max and min value
		// limits with their currency fields, so each amount arrives with its unit in the same
		// call.
		instance.Multiplier = incoming.Multiplier;
		instance.MultiplierCurrencyType = incoming.MultiplierCurrencyType;
		instance.FundingIntervalInMinutes = incoming.FundingIntervalInMinutes;
		instance.OptionKind = incoming.OptionKind;
		instance.StrikePrice = incoming.StrikePrice;
		instance.ExposureCurrencyType = incoming.ExposureCurrencyType;
		instance.DefaultQuantityCurrencyType = incoming.DefaultQuantityCurrencyType;
		instance.MinQuantity = incoming.MinQuantity;
		instance.MaxQuantityLimit = incoming.MaxQuantityLimit;
		instance.MaxQuantityMarket = incoming.MaxQuantityMarket;
		instance.MaxValueLimit = incoming.MaxValueLimit;
		instance.MaxValueMarket = incoming.MaxValueMarket;
		instance.MaxValueCurrency = incoming.MaxValueCurrency;
		instance.QuantityStepSize = incoming.QuantityStepSize;
		instance.ValueStepSize = incoming.ValueStepSize;
		instance.MarginAdjustmentIncrementSize = incoming.MarginAdjustmentIncrementSize;
		instance.PriceStepSize = incoming.PriceStepSize;
		instance.BidPriceLimitMultiplierUp = incoming.BidPriceLimitMultiplierUp;
		instance.BidPriceLimitMultiplierDown = incoming.BidPriceLimitMultiplierDown;
		instance.AskPriceLimitMultiplierUp = incoming.AskPriceLimitMultiplierUp;
		instance.AskPriceLimitMultiplierDown = incoming.AskPriceLimitMultiplierDown;
		instance.MinValue = incoming.MinValue;
		instance.MinValueCurrency = incoming.MinValueCurrency;
		instance.SupportedTimeInForce = incoming.SupportedTimeInForce;
		instance.PostOnlySupported = incoming.PostOnlySupported;
		instance.MarketOrdersSupported = incoming.MarketOrdersSupported;
		instance.CanDoNativeAmendOrder = incoming.CanDoNativeAmendOrder;
		instance.CanCancelAdvancedOrder = incoming.CanCancelAdvancedOrder;
		// Properties not listed here, such as the account-level settings of AccountInstrument, are
		// left untouched when the target is such a subclass.
		instance.MarginModeRequired = incoming.MarginModeRequired;
		instance.NotifyBBOFromOrderBook = incoming.NotifyBBOFromOrderBook;
		instance.ExecutedQuantityMayDifferFromSubmittedQuantityBuy = incoming.ExecutedQuantityMayDifferFromSubmittedQuantityBuy;
		instance.ExecutedQuantityMayDifferFromSubmittedQuantitySell = incoming.ExecutedQuantityMayDifferFromSubmittedQuantitySell;
		instance.ReduceOnlyTIFSupported = incoming.ReduceOnlyTIFSupported;
		instance.ReduceOnlyMarketSupported = incoming.ReduceOnlyMarketSupported;
		instance.SWDisplayBaseCurrency = incoming.SWDisplayBaseCurrency;
		instance.SWDisplayQuoteCurrency = incoming.SWDisplayQuoteCurrency;
		instance.SWDisplayMultiplier = incoming.SWDisplayMultiplier;
	}
}
