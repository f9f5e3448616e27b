/*
 * Copies freshly received values onto existing engine model objects in place, with one extension
 * method for each pairing of model and incoming type and two for AccountInstrument. Each method is
 * a flat run of property assignments with no branching, lookups or return value, so the target
 * object keeps its identity and any property not assigned keeps its current value. Incoming values
 * win unconditionally, including default or empty ones, and nothing is validated or recomputed on
 * the way. The class holds no state, so the methods do not depend on each other or on call order.
 */
using MITEVEX.Utilities;
using MITEVEX.Models.EngineModels;
using System.Linq.Expressions;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.Private;

namespace MITEVEX.Engine.Models.Private
{
    /// <summary>
    /// Static holder for the Update extension methods, so callers write model.Update(dto) on an
    /// object they already hold instead of building a new model from the DTO.
    /// </summary>
    public static class SWEngineModelsPrivateExtensions
    {
        /// <summary>
        /// Refreshes only the instrument-level attributes of an AccountInstrument, leaving account
        /// settings such as hedge mode, margin mode, leverage and ApiKeyUniqueId as they were
        /// because none are assigned here. Overloads bind on the argument's compile-time type, so
        /// an argument typed as ISWInstrument always reaches this method and never the
        /// AccountInstrumentDTO one. A null instance or incoming throws NullReferenceException at
        /// the first assignment, before anything is changed.
        /// </summary>
        public static void Update(this AccountInstrument instance, ISWInstrument incoming)
        {
            //do not put any properties that are managed by html engine or others. Keep the updates to essential SWInstrument attributes only
            //BotId and EngineGuid are used during execution prepr so do not update them here

            //These 54 parent properties (not specific to Positions or Orders) are valid for Instruments. 
            //Not all brokers expose all 54 xx. 


            //SWInstrumentDTO Parent Class Properties that are Valid for Instruments BEGIN
            //from Bob
            instance.HashCode = incoming.HashCode;
            // Identity fields are overwritten along with HashCode and nothing compares old and
            // new, so if incoming describes a different instrument the instance is repointed to it
            // rather than rejected.
            instance.BobId = incoming.BobId;
            instance.ExchangeName = incoming.ExchangeName;
            instance.ExchangeSite = incoming.ExchangeSite;
            instance.SymbolExchange = incoming.SymbolExchange;

            //from MITEVEX Data - Generated
            instance.SymbolSW = incoming.SymbolSW;
            // The TradingView exchange and symbol are taken as given, not rebuilt from SymbolSW
            // here, so they match SymbolSW only when the source produced them together.
            instance.ExchangeTradingView = incoming.ExchangeTradingView;
            instance.SymbolTradingView = incoming.SymbolTradingView;

            //from Broker Data Parsed
            instance.ExchangeInstrumentKind = incoming.ExchangeInstrumentKind;
            instance.InstrumentKind = incoming.InstrumentKind;
            instance.BaseCurrency = incoming.BaseCurrency;
            instance.QuoteCurrency = incoming.QuoteCurrency;
            instance.SettlementCurrency = incoming.SettlementCurrency;
            instance.SWInstrumentTradeable = incoming.SWInstrumentTradeable;
            instance.DerivativeUnderlyingForCurrencyConversion = incoming.DerivativeUnderlyingForCurrencyConversion;

            instance.FuturePeriodicity = incoming.FuturePeriodicity;
            // ExpiryDateTime is stored exactly as delivered, with no time-zone or format
            // conversion in this method.
            instance.ExpiryDateTime = incoming.ExpiryDateTime;
            instance.Multiplier = incoming.Multiplier;
            instance.MultiplierCurrencyType = incoming.MultiplierCurrencyType;
            instance.FundingIntervalInMinutes = incoming.FundingIntervalInMinutes;

            instance.OptionKind = incoming.OptionKind;
            instance.StrikePrice = incoming.StrikePrice;

            instance.ExposureCurrencyType = incoming.ExposureCurrencyType;
            instance.DefaultQuantityCurrencyType = incoming.DefaultQuantityCurrencyType;
            // Quantity and value limits and step sizes are copied verbatim; nothing checks that
            // MinQuantity is below the max limits or that step sizes are positive, so a zero or
            // inconsistent value from incoming is stored as is.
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
            // The four price-limit multipliers are replaced as a set, each independently, with no
            // check that the up and down values bracket one.
            instance.BidPriceLimitMultiplierUp = incoming.BidPriceLimitMultiplierUp;
            instance.BidPriceLimitMultiplierDown = incoming.BidPriceLimitMultiplierDown;
            instance.AskPriceLimitMultiplierUp = incoming.AskPriceLimitMultiplierUp;
            instance.AskPriceLimitMultiplierDown = incoming.AskPriceLimitMultiplierDown;
            instance.MinValue = incoming.MinValue;

            instance.MinValueCurrency = incoming.MinValueCurrency;
            // Capability flags are replaced, so a feature that incoming reports as unsupported
            // becomes unsupported on the instance even if it was supported before.
            instance.SupportedTimeInForce = incoming.SupportedTimeInForce;
            instance.PostOnlySupported = incoming.PostOnlySupported;
            instance.MarketOrdersSupported = incoming.MarketOrdersSupported;
            instance.CanDoNativeAmendOrder = incoming.CanDoNativeAmendOrder;
            instance.CanCancelAdvancedOrder = incoming.CanCancelAdvancedOrder;
            instance.MarginModeRequired = incoming.MarginModeRequired;
            instance.NotifyBBOFromOrderBook = incoming.NotifyBBOFromOrderBook;
            instance.ExecutedQuantityMayDifferFromSubmittedQuantityBuy = incoming.ExecutedQuantityMayDifferFromSubmittedQuantityBuy;
            instance.ExecutedQuantityMayDifferFromSubmittedQuantitySell = incoming.ExecutedQuantityMayDifferFromSubmittedQuantitySell;
            instance.ReduceOnlyTIFSupported = incoming.ReduceOnlyTIFSupported;
            instance.ReduceOnlyMarketSupported = incoming.ReduceOnlyMarketSupported;

            //from MITEVEX Bob Data - MITEVEX Derived
            instance.SWDisplayBaseCurrency = incoming.SWDisplayBaseCurrency;
            // Display fields are copied from incoming, not derived here from BaseCurrency,
            // QuoteCurrency or Multiplier.
            instance.SWDisplayQuoteCurrency = incoming.SWDisplayQuoteCurrency;
            instance.SWDisplayMultiplier = incoming.SWDisplayMultiplier;


            //SWInstrumentDTO Parent Class Properties that are Valid for Instruments END

        }
        /// <summary>
        /// Full refresh of an AccountInstrument from one DTO: account-level settings first, then
        /// the instrument-level set, so after the call both layers come from the same source. The
        /// instrument block is written out again rather than delegated to the ISWInstrument
        /// overload, so a property added to one list has to be added to the other for the two paths
        /// to stay in step.
        /// </summary>
        public static void Update(this AccountInstrument instance, AccountInstrumentDTO incoming)
        {
            //do not put any properties that are managed by html engine or others. Keep the updates to essential AccountInstrument attributes only
            //BotId and EngineGuid are used during execution prepr so do not update them here

            //AccountInstrumentDTO Child Class Properties of Parent Class BEGIN

            instance.AccountInstrumentTradeable = incoming.AccountInstrumentTradeable;
            // Hedge and position mode and the permission to change hedge mode are copied
            // independently; no consistency between them is enforced here.
            instance.HedgeMode = incoming.HedgeMode;
            instance.PositionMode = incoming.PositionMode;
            instance.CanAdjustHedgeMode = incoming.CanAdjustHedgeMode;

            // ApiKeyUniqueId is replaced from the DTO, so the account settings below become tied
            // to whatever key the DTO carries.
            instance.ApiKeyUniqueId = incoming.ApiKeyUniqueId;
            instance.MaxPositionQuantity = incoming.MaxPositionQuantity;
            instance.MaxPositionValue = incoming.MaxPositionValue;
            instance.MaxPositionValueCurrency = incoming.MaxPositionValueCurrency;
            // Cross and isolated leverage are both stored whatever MarginMode is set, so each
            // value is kept even while the other mode is active.
            instance.MarginMode = incoming.MarginMode;
            instance.MarginModeAdjustmentLevel = incoming.MarginModeAdjustmentLevel;
            instance.CrossMarginLeverage = incoming.CrossMarginLeverage;
            instance.IsolatedMarginLeverage = incoming.IsolatedMarginLeverage;
            instance.CrossMarginLeverageAdjustmentLevel = incoming.CrossMarginLeverageAdjustmentLevel;
            instance.IsolatedMarginLeverageAdjustmentLevel = incoming.IsolatedMarginLeverageAdjustmentLevel;

            //AccountInstrumentDTO Child Class Properties of Parent Class END

            //SWInstrumentDTO Parent Class Properties BEGIN
            //from Bob
            instance.HashCode = incoming.HashCode;
            // From here down the assignments mirror the ISWInstrument overload property for
            // property and in the same order.
            instance.BobId = incoming.BobId;
            instance.ExchangeName = incoming.ExchangeName;
            instance.ExchangeSite = incoming.ExchangeSite;
            instance.SymbolExchange = incoming.SymbolExchange;

            //from MITEVEX Data - Generated
            instance.SymbolSW = incoming.SymbolSW;
            instance.ExchangeTradingView = incoming.ExchangeTradingView;
            instance.SymbolTradingView = incoming.SymbolTradingView;

            //from Broker Data Parsed
            instance.ExchangeInstrumentKind = incoming.ExchangeInstrumentKind;
            instance.InstrumentKind = incoming.InstrumentKind;
            instance.BaseCurrency = incoming.BaseCurrency;
            instance.QuoteCurrency = incoming.QuoteCurrency;
            instance.SettlementCurrency = incoming.SettlementCurrency;
            instance.SWInstrumentTradeable = incoming.SWInstrumentTradeable;
            instance.DerivativeUnderlyingForCurrencyConversion = incoming.DerivativeUnderlyingForCurrencyConversion;

            instance.FuturePeriodicity = incoming.FuturePeriodicity;
            instance.ExpiryDateTime = incoming.ExpiryDateTime;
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
            instance.MarginModeRequired = incoming.MarginModeRequired;
            instance.NotifyBBOFromOrderBook = incoming.NotifyBBOFromOrderBook;
            instance.ExecutedQuantityMayDifferFromSubmittedQuantityBuy = incoming.ExecutedQuantityMayDifferFromSubmittedQuantityBuy;
            instance.ExecutedQuantityMayDifferFromSubmittedQuantitySell = incoming.ExecutedQuantityMayDifferFromSubmittedQuantitySell;
            instance.ReduceOnlyTIFSupported = incoming.ReduceOnlyTIFSupported;
            instance.ReduceOnlyMarketSupported = incoming.ReduceOnlyMarketSupported;

            //from MITEVEX Bob Data - MITEVEX Derived
            instance.SWDisplayBaseCurrency = incoming.SWDisplayBaseCurrency;
            instance.SWDisplayQuoteCurrency = incoming.SWDisplayQuoteCurrency;
            instance.SWDisplayMultiplier = incoming.SWDisplayMultiplier;


            //SWInstrumentDTO Parent Class Properties END

        }



        /// <summary>
        /// Overwrites a balance record with the DTO's identity, account and valuation fields.
        /// Figures in base, BTC, USD and user currency are copied, not recomputed, so they are only
        /// as consistent with each other as the DTO delivered them.
        /// </summary>
        public static void Update(this SWBalance instance, SWBalanceDTO incoming)
        {
            //Do not put any properties that are managed by bots or others - just the properties only present in this Model type

            instance.UniqueId = incoming.UniqueId;
            // Exchange, account and API key fields are replaced as well, so the record can be
            // moved to another account if the DTO says so.
            instance.ExchangeName = incoming.ExchangeName;
            instance.ExchangeSite = incoming.ExchangeSite;
            instance.AccountName = incoming.AccountName;
            instance.ApiKeyUniqueId = incoming.ApiKeyUniqueId;

            instance.ExchangeInstrumentKind = incoming.ExchangeInstrumentKind;
            instance.DexName = incoming.DexName;
            instance.BaseCurrency = incoming.BaseCurrency;
            instance.SWDisplayBaseCurrency = incoming.SWDisplayBaseCurrency;
            // Each balance figure is taken as delivered; for example BaseCurrency_NAV is not
            // rebuilt from WalletBalance plus UPnl, so incoming values of 10, 2 and 0 leave NAV at
            // 0 rather than 12.
            instance.BaseCurrency_WalletBalance = incoming.BaseCurrency_WalletBalance;
            instance.BaseCurrency_UPnl = incoming.BaseCurrency_UPnl;
            instance.BaseCurrency_NAV = incoming.BaseCurrency_NAV;
            instance.BaseCurrency_Available = incoming.BaseCurrency_Available;
            instance.BaseCurrency_InitialMargin = incoming.BaseCurrency_InitialMargin;
            instance.BaseCurrency_VariationMargin = incoming.BaseCurrency_VariationMargin;
            instance.BaseCurrency_RPnl = incoming.BaseCurrency_RPnl;
            instance.BaseCurrency_TotalPnl = incoming.BaseCurrency_TotalPnl;
            // BTC figures are copied alongside the base-currency ones, with no conversion from the
            // base amounts in this method.
            instance.BTC_UPnl = incoming.BTC_UPnl;
            instance.BTC_NAV = incoming.BTC_NAV;

            // UserCurrency is replaced together with its amounts, so the amounts and their
            // currency label always come from the same DTO.
            instance.UserCurrency = incoming.UserCurrency;
            instance.UserCurrency_WalletBalance = incoming.UserCurrency_WalletBalance;
            instance.UserCurrency_UPnl = incoming.UserCurrency_UPnl;
            instance.UserCurrency_NAV = incoming.UserCurrency_NAV;
            instance.UserCurrency_Available = incoming.UserCurrency_Available;
            instance.Tag = incoming.Tag;
            instance.USD_NAV = incoming.USD_NAV;
            // The timestamp is the DTO's own, not the time this method ran.
            instance.LastUpdateTimeUTC = incoming.LastUpdateTimeUTC;
            instance.Classification = incoming.Classification;
            instance.Location = incoming.Location;
            // CoinGecko identifiers travel with the balance and are overwritten with it, including
            // when incoming leaves them empty.
            instance.CoinGeckoId = incoming.CoinGeckoId;
            instance.CoinGeckoSymbol = incoming.CoinGeckoSymbol;
            instance.CoinGeckoName = incoming.CoinGeckoName;

            instance.Protocol = incoming.Protocol;
            instance.Network = incoming.Network;
            instance.ExchangeBalanceKey = incoming.ExchangeBalanceKey;
            instance.AppName = incoming.AppName;
            instance.TokenId = incoming.TokenId;
            instance.ZapperLastUpdated = incoming.ZapperLastUpdated;
            // The dirty flag and LastCurrencyConversionTime come from incoming, so a flag set on
            // the instance before this call is replaced by the DTO's value rather than kept or
            // combined with it.
            instance.IsDirtyForCurrencyConversion = incoming.IsDirtyForCurrencyConversion;
            instance.LastCurrencyConversionTime = incoming.LastCurrencyConversionTime;
        }

        /// <summary>
        /// Overwrites a fill record field by field from SWFillDTO. Id, OrderId and ClientOrderId
        /// are replaced like the rest and nothing compares them with the current values, so the
        /// object takes on whatever execution the DTO describes.
        /// </summary>
        public static void Update(this SWFill instance, SWFillDTO incoming)
        {
            //Do not put any properties that are managed by bots or others - just the properties only present in this Model type
            instance.ExchangeName = incoming.ExchangeName;
            instance.ExchangeSite = incoming.ExchangeSite;
            instance.ExchangeInstrumentKind = incoming.ExchangeInstrumentKind;
            instance.HashCode = incoming.HashCode;
            instance.AccountName = incoming.AccountName;
            instance.ApiKeyUniqueId = incoming.ApiKeyUniqueId;
            instance.Tag = incoming.Tag;
            instance.SourceGuid = incoming.SourceGuid;
            instance.Id = incoming.Id;
            instance.OrderId = incoming.OrderId;
            instance.ClientOrderId = incoming.ClientOrderId;
            instance.SymbolExchange = incoming.SymbolExchange;
            instance.SymbolSW = incoming.SymbolSW;
            instance.BuySell = incoming.BuySell;
            instance.UserCurrency = incoming.UserCurrency;
            // Filled quantity is copied in all three units as delivered; none is derived here from
            // another via Price.
            instance.FilledQuantity = incoming.FilledQuantity;
            instance.FilledQuantityQuote = incoming.FilledQuantityQuote;
            instance.FilledQuantityUserCurrency = incoming.FilledQuantityUserCurrency;
            instance.QuantityExchangeUnit = incoming.QuantityExchangeUnit;
            instance.Price = incoming.Price;
            // ExecutionTimeUTC and IsMaker are stored as reported, without adjustment.
            instance.ExecutionTimeUTC = incoming.ExecutionTimeUTC;
            instance.IsMaker = incoming.IsMaker;

        }

        /// <summary>
        /// Overwrites an order's identifiers, instrument descriptors, state, fill, fee and trigger
        /// fields from SWOrderDTO, replacing the whole set in one pass.
        /// </summary>
        public static void Update(this SWOrder instance, SWOrderDTO incoming)
        {
            //Do not put any properties that are managed by bots or others - just the properties only present in this Model type

            instance.ExchangeName = incoming.ExchangeName;
            instance.ExchangeSite = incoming.ExchangeSite;
            instance.UniqueId = incoming.UniqueId;
            // InstrumentHashCode is the order's link to its instrument and is replaced like the
            // other identifiers, with no check against the current value.
            instance.InstrumentHashCode = incoming.InstrumentHashCode;
            instance.AccountName = incoming.AccountName;
            instance.ApiKeyUniqueId = incoming.ApiKeyUniqueId;
            instance.Tag = incoming.Tag;
            instance.Id = incoming.Id;
            instance.ClientOrderId = incoming.ClientOrderId;
            instance.SourceGuid = incoming.SourceGuid;
            instance.OrderCreationSource = incoming.OrderCreationSource;
            instance.SymbolExchange = incoming.SymbolExchange;
            instance.SymbolSW = incoming.SymbolSW;
            instance.PositionSide = incoming.PositionSide;

            instance.InstrumentKind = incoming.InstrumentKind;
            instance.ExchangeInstrumentKind = incoming.ExchangeInstrumentKind;
            instance.CanAmendOrder = incoming.CanAmendOrder;
            instance.BaseCurrency = incoming.BaseCurrency;
            instance.QuoteCurrency = incoming.QuoteCurrency;
            instance.UserCurrency = incoming.UserCurrency;
            instance.SWDisplayBaseCurrency = incoming.SWDisplayBaseCurrency;
            instance.SettlementCurrency = incoming.SettlementCurrency;
            instance.ExpiryDateTime = incoming.ExpiryDateTime;
            instance.OptionKind = incoming.OptionKind;
            instance.StrikePrice = incoming.StrikePrice;
            // The two order-origin markers are taken from incoming, so whatever the DTO holds
            // replaces the instance's values.
            instance.ExecutionAlgoOrder = incoming.ExecutionAlgoOrder;
            instance.BotOrder = incoming.BotOrder;
            instance.QuantityExchange = incoming.QuantityExchange;
            instance.BuySell = incoming.BuySell;
            instance.OrderSide = incoming.OrderSide;
            instance.QuantityExchangeUnit = incoming.QuantityExchangeUnit;
            instance.Price = incoming.Price;
            // State and time in force are each copied in both string and typed form, and neither
            // form is derived from the other here, so they agree only if they agree in the DTO.
            instance.OrderStateString = incoming.OrderStateString;
            instance.TimeInForceString = incoming.TimeInForceString;
            instance.OrderType = incoming.OrderType;
            instance.OrderState = incoming.OrderState;
            instance.LastUpdateTimeUTC = incoming.LastUpdateTimeUTC;
            // Recon and completion times come from the DTO as well, so an order marked complete on
            // the instance loses that time if the DTO carries none.
            instance.LastReconTimeUTC = incoming.LastReconTimeUTC;
            instance.OrderCompletionTimeSWUTC = incoming.OrderCompletionTimeSWUTC;
            instance.TimeReceivedAsReportedByExchange = incoming.TimeReceivedAsReportedByExchange;
            instance.ExchangeOrPOCOCreationTimeUTC = incoming.ExchangeOrPOCOCreationTimeUTC;
            // The refresh-attempt counter is replaced, not incremented, so the instance reports
            // the DTO's count.
            instance.NumberOfRefreshAttempts = incoming.NumberOfRefreshAttempts;
            instance.TimeInForce = incoming.TimeInForce;
            instance.PostOnly = incoming.PostOnly;
            instance.ReduceOnly = incoming.ReduceOnly;
            // AveragePrice is not recomputed from FilledQuantity and FilledQuantityQuote; for
            // example quote 200 over quantity 2 would give 100, but the instance takes whatever
            // AveragePrice the DTO carries.
            instance.FilledQuantity = incoming.FilledQuantity;
            instance.FilledQuantityQuote = incoming.FilledQuantityQuote;
            instance.FilledQuantityUserCurrency = incoming.FilledQuantityUserCurrency;
            instance.AveragePrice = incoming.AveragePrice;
            // Fees are copied in every listed currency without conversion between them.
            instance.ExchangeFeeCurrency = incoming.ExchangeFeeCurrency;
            instance.ExchangeFee = incoming.ExchangeFee;
            instance.FeesQuoteCurrency = incoming.FeesQuoteCurrency;
            instance.FeesBaseCurrency = incoming.FeesBaseCurrency;
            instance.FeesUserCurrency = incoming.FeesUserCurrency;
            // Trigger price, reference, offset and percentage are copied as a group, with no check
            // that they are consistent.
            instance.TriggerPrice = incoming.TriggerPrice;
            instance.TriggerReferencePrice = incoming.TriggerReferencePrice;
            instance.TriggerOffsetPrice = incoming.TriggerOffsetPrice;
            instance.TriggerOffsetPercentage = incoming.TriggerOffsetPercentage;
            // IsActive follows the DTO, so an order reported inactive becomes inactive here.
            instance.IsActive = incoming.IsActive;
            instance.IsDirtyForCurrencyConversion = incoming.IsDirtyForCurrencyConversion;
            instance.LastCurrencyConversionTime = incoming.LastCurrencyConversionTime;
        }


        public static void Update(this SWPosition instance, SWPositionDTO incoming)
        {
            //NOTE: if you add a new property here you should add it also to SWPosition ApplyMarketDataAndCalcExpensiveMetadata()

            //Do not put any properties that are managed by bots or others - just the properties only present in this Model type
            instance.LastUpdateTimeUTC = incoming.LastUpdateTimeUTC;
            // LastUpdateTimeUTC is the DTO's timestamp, applied before any other field.
            instance.ExchangeName = incoming.ExchangeName;
            instance.ExchangeSite = incoming.ExchangeSite;
            instance.UniqueId = incoming.UniqueId;
            instance.InstrumentHashCode = incoming.InstrumentHashCode;
            instance.AccountName = incoming.AccountName;
            instance.ApiKeyUniqueId = incoming.ApiKeyUniqueId;
            instance.Tag = incoming.Tag;
            instance.Id = incoming.Id;
            instance.ExchangeInstrumentKind = incoming.ExchangeInstrumentKind;
            instance.SymbolExchange = incoming.SymbolExchange;
            instance.SymbolSW = incoming.SymbolSW;
            instance.InstrumentKind = incoming.InstrumentKind;
            instance.BaseCurrency = incoming.BaseCurrency;
            instance.QuoteCurrency = incoming.QuoteCurrency;
            instance.UserCurrency = incoming.UserCurrency;
            instance.SettlementCurrency = incoming.SettlementCurrency;
            instance.SWDisplayBaseCurrency = incoming.SWDisplayBaseCurrency;
            instance.PositionSide = incoming.PositionSide;
            instance.CanCloseAtMarket = incoming.CanCloseAtMarket;
            // Position size is copied in exchange units and in each entry-quantity currency; none
            // is derived from another here.
            instance.QuantityExchange = incoming.QuantityExchange;
            instance.QuantityExchangeUnit = incoming.QuantityExchangeUnit;
            instance.EntryQuantityBaseCurrency = incoming.EntryQuantityBaseCurrency;
            instance.EntryQuantityQuoteCurrency = incoming.EntryQuantityQuoteCurrency;
            instance.EntryQuantityInCurrentUserCurrency = incoming.EntryQuantityInCurrentUserCurrency;
            instance.CurrentValueUserCurrency = incoming.CurrentValueUserCurrency;
            instance.ExposureCurrency = incoming.ExposureCurrency;
            instance.ExposureBaseCurrency = incoming.ExposureBaseCurrency;
            instance.ExposureQuoteCurrency = incoming.ExposureQuoteCurrency;
            instance.ExposureUserCurrency = incoming.ExposureUserCurrency;
            instance.Multiplier = incoming.Multiplier;
            // Delta is copied as delivered, like the other sensitivities further down.
            instance.Delta = incoming.Delta;
            instance.ExpiryDateTime = incoming.ExpiryDateTime;
            instance.MarginMode = incoming.MarginMode;
            instance.CanEditMarginMode = incoming.CanEditMarginMode;
            // Leverage and the flags for editing leverage and margin are copied together, so the
            // permissions match the DTO rather than the instance's earlier state.
            instance.Leverage = incoming.Leverage;
            instance.CanEditLeverage = incoming.CanEditLeverage;
            instance.CanAdjustMargin = incoming.CanAdjustMargin;
            instance.MaxMarginIncrease = incoming.MaxMarginIncrease;
            instance.MaxMarginDecrease = incoming.MaxMarginDecrease;
            instance.EntryPriceQuoteCurrency = incoming.EntryPriceQuoteCurrency;
            instance.BreakEvenPriceQuoteCurrency = incoming.BreakEvenPriceQuoteCurrency;
            instance.MarkPriceQuoteCurrency = incoming.MarkPriceQuoteCurrency;
            instance.LastPriceQuoteCurrency = incoming.LastPriceQuoteCurrency;
            // Liquidation price and its distance from mark are both taken from incoming, not
            // recomputed from MarkPriceQuoteCurrency.
            instance.LiquidationPriceQuoteCurrency = incoming.LiquidationPriceQuoteCurrency;
            instance.LiquidationPercentageFromMark = incoming.LiquidationPercentageFromMark;
            // PnL is copied per kind and per currency; TotalPnL is not summed from unrealised and
            // realised, so unrealised 5 and realised 3 with total 0 in incoming leave total at 0.
            instance.UnrealisedPnLQuoteCurrency = incoming.UnrealisedPnLQuoteCurrency;
            instance.UnrealisedPnLBaseCurrency = incoming.UnrealisedPnLBaseCurrency;
            instance.UnrealisedPnLUserCurrency = incoming.UnrealisedPnLUserCurrency;
            instance.UnrealisedPnLSettlementCurrency = incoming.UnrealisedPnLSettlementCurrency;
            instance.RealisedPnLQuoteCurrency = incoming.RealisedPnLQuoteCurrency;
            instance.RealisedPnLBaseCurrency = incoming.RealisedPnLBaseCurrency;
            instance.RealisedPnLUserCurrency = incoming.RealisedPnLUserCurrency;
            instance.RealisedPnLSettlementCurrency = incoming.RealisedPnLSettlementCurrency;
            instance.TotalPnLQuoteCurrency = incoming.TotalPnLQuoteCurrency;
            instance.TotalPnLBaseCurrency = incoming.TotalPnLBaseCurrency;
            instance.TotalPnLUserCurrency = incoming.TotalPnLUserCurrency;
            instance.TotalPnLSettlementCurrency = incoming.TotalPnLSettlementCurrency;
            // Initial, maintenance and total margin are copied in all four currencies, with no
            // check that total covers the other two.
            instance.MarginInitialQuoteCurrency = incoming.MarginInitialQuoteCurrency;
            instance.MarginInitialBaseCurrency = incoming.MarginInitialBaseCurrency;
            instance.MarginInitialUserCurrency = incoming.MarginInitialUserCurrency;
            instance.MarginInitialSettlementCurrency = incoming.MarginInitialSettlementCurrency;
            instance.MarginMaintenanceQuoteCurrency = incoming.MarginMaintenanceQuoteCurrency;
            instance.MarginMaintenanceBaseCurrency = incoming.MarginMaintenanceBaseCurrency;
            instance.MarginMaintenanceUserCurrency = incoming.MarginMaintenanceUserCurrency;
            instance.MarginMaintenanceSettlementCurrency = incoming.MarginMaintenanceSettlementCurrency;
            instance.MarginTotalQuoteCurrency = incoming.MarginTotalQuoteCurrency;
            instance.MarginTotalBaseCurrency = incoming.MarginTotalBaseCurrency;
            instance.MarginTotalUserCurrency = incoming.MarginTotalUserCurrency;
            instance.MarginTotalSettlementCurrency = incoming.MarginTotalSettlementCurrency;
            // Open interest and the position's share of it are copied, not derived from each
            // other.
            instance.InstrumentOpenInterest = incoming.InstrumentOpenInterest;
            instance.PercentageOfOpenInterest = incoming.PercentageOfOpenInterest;
            instance.StrikePrice = incoming.StrikePrice;
            instance.OptionKind = incoming.OptionKind;
            // Implied volatility and the remaining sensitivities are taken as delivered.
            instance.EntryPriceImpliedVolatility = incoming.EntryPriceImpliedVolatility;
            instance.Gamma = incoming.Gamma;
            instance.Theta = incoming.Theta;
            instance.Vega = incoming.Vega;

            //computed properties
            instance.ROIExchange = incoming.ROIExchange;
            // Return ratios and absolute values are copied from incoming rather than recalculated,
            // so they are only correct if the DTO computed them.
            instance.ROMSW = incoming.ROMSW;
            instance.AbsoluteEntryQuantityInCurrentUserCurrency = incoming.AbsoluteEntryQuantityInCurrentUserCurrency;
            instance.AbsoluteLiquidationPercentageFromMark = incoming.AbsoluteLiquidationPercentageFromMark;
            instance.RON = incoming.RON;

            // The dirty flag and LastCurrencyConversionTime are replaced from incoming, so
            // conversion status follows the DTO rather than what the instance held.
            instance.IsDirtyForCurrencyConversion = incoming.IsDirtyForCurrencyConversion;
            instance.LastCurrencyConversionTime = incoming.LastCurrencyConversionTime;

        }




    }
}
