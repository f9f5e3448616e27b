/*
 * Copies state from one model object onto another of the same kind, in place, for balances, fills,
 * orders, positions, exposures and notional risk metrics. Each Update overload is an extension
 * method that assigns the incoming object's properties to the target one at a time and returns
 * nothing, so the target object stays the same object while its values become those of incoming.
 * The overloads share no state and none calls another; which one runs is fixed at compile time by
 * the static types of the two arguments, not by their runtime types. The interface overloads copy
 * a narrower set of members than the matching DTO overloads, and no overload checks either
 * argument for null or compares timestamps before overwriting.
 */
using System;
using System.Linq;

namespace MITEVEX.Models.DTO.Private
{
    /// <summary>
    /// The class is static with no fields, so it keeps nothing between calls; every Update works
    /// only on the two objects passed to it, and callers write target.Update(source) because each
    /// first parameter is marked with this.
    /// </summary>
    public static class SWModelsDTOPrivateExtensions
    {
        #region ISW

        /// <summary>
        /// Overwrites the balance members of instance with those of incoming, including UniqueId,
        /// ExchangeName and ExchangeBalanceKey, so afterwards the target describes the same
        /// account, currency and amounts as incoming. Amounts are replaced, not summed: a target
        /// BaseCurrency_WalletBalance of 2 and an incoming one of 1.5 leaves 1.5.
        /// PriceInUserCurrency and the currency-conversion flag and time, which the SWBalanceDTO
        /// overload copies, are not touched here.
        /// </summary>
        public static void Update(this ISWBalance instance, ISWBalance incoming)
        {
            // UniqueId is overwritten along with everything else, so if the two ids differ, any
            // lookup that still holds the target's old UniqueId will no longer match it after this
            // call.
            instance.UniqueId = incoming.UniqueId;
            instance.ExchangeName = incoming.ExchangeName;
            instance.ExchangeSite = incoming.ExchangeSite;
            instance.AccountName = incoming.AccountName;
            instance.ApiKeyUniqueId = incoming.ApiKeyUniqueId;
            instance.ExchangeInstrumentKind = incoming.ExchangeInstrumentKind;
            instance.DexName = incoming.DexName;
            instance.BaseCurrency = incoming.BaseCurrency;
            instance.SWDisplayBaseCurrency = incoming.SWDisplayBaseCurrency;
            // The base-currency figures are copied one by one from the same incoming snapshot;
            // nothing here derives NAV from wallet balance and unrealised PnL or checks that they
            // agree, so whatever relationship they have on incoming is carried over unchanged.
            instance.BaseCurrency_WalletBalance = incoming.BaseCurrency_WalletBalance;
            instance.BaseCurrency_UPnl = incoming.BaseCurrency_UPnl;
            instance.BaseCurrency_NAV = incoming.BaseCurrency_NAV;
            instance.BaseCurrency_Available = incoming.BaseCurrency_Available;
            instance.BaseCurrency_InitialMargin = incoming.BaseCurrency_InitialMargin;
            instance.BaseCurrency_VariationMargin = incoming.BaseCurrency_VariationMargin;
            instance.BaseCurrency_RPnl = incoming.BaseCurrency_RPnl;
            instance.BaseCurrency_TotalPnl = incoming.BaseCurrency_TotalPnl;
            // The BTC figures are taken as given rather than converted from the base-currency
            // amounts above, so they stay consistent with those amounts only if incoming was.
            instance.BTC_UPnl = incoming.BTC_UPnl;
            instance.BTC_NAV = incoming.BTC_NAV;
            // UserCurrency is copied with the four user-currency amounts so the amounts keep the
            // currency label they were computed in; a change that copied the amounts without it
            // could pair new numbers with the target's old currency code.
            instance.UserCurrency = incoming.UserCurrency;
            instance.UserCurrency_WalletBalance = incoming.UserCurrency_WalletBalance;
            instance.UserCurrency_UPnl = incoming.UserCurrency_UPnl;
            instance.UserCurrency_NAV = incoming.UserCurrency_NAV;
            instance.UserCurrency_Available = incoming.UserCurrency_Available;
            instance.Tag = incoming.Tag;
            instance.USD_NAV = incoming.USD_NAV;
            // The timestamp comes from incoming rather than the current clock, so the target
            // records when the incoming data was produced, not when this method ran.
            instance.LastUpdateTimeUTC = incoming.LastUpdateTimeUTC;
            instance.Classification = incoming.Classification;
            instance.Location = incoming.Location;
            // The CoinGecko, Protocol, Network, AppName and TokenId descriptors are plain
            // assignments, so a null or empty value on incoming clears whatever the target held
            // rather than leaving it in place.
            instance.CoinGeckoId = incoming.CoinGeckoId;
            instance.CoinGeckoSymbol = incoming.CoinGeckoSymbol;
            instance.CoinGeckoName = incoming.CoinGeckoName;
            instance.Protocol = incoming.Protocol;
            instance.Network = incoming.Network;
            instance.ExchangeBalanceKey = incoming.ExchangeBalanceKey;
            instance.AppName = incoming.AppName;
            instance.TokenId = incoming.TokenId;
            instance.ZapperLastUpdated = incoming.ZapperLastUpdated;
        }

        /// <summary>
        /// Replaces the target fill with incoming's, its identifying members (Id, OrderId,
        /// ClientOrderId, HashCode, SourceGuid) included. Quantities overwrite rather than
        /// accumulate: a target FilledQuantity of 0.5 and an incoming 0.8 leaves 0.8, not 1.3, so
        /// adding up partial fills is not done by this method.
        /// </summary>
        public static void Update(this ISWFill instance, ISWFill incoming)
        {
            instance.ExchangeName = incoming.ExchangeName;
            instance.ExchangeSite = incoming.ExchangeSite;
            instance.ExchangeInstrumentKind = incoming.ExchangeInstrumentKind;
            instance.SymbolExchange = incoming.SymbolExchange;
            // HashCode is a stored property copied like the others; this method computes nothing
            // from the symbol or exchange fields to produce it.
            instance.HashCode = incoming.HashCode;
            instance.AccountName = incoming.AccountName;
            instance.ApiKeyUniqueId = incoming.ApiKeyUniqueId;
            instance.Tag = incoming.Tag;
            instance.SourceGuid = incoming.SourceGuid;
            instance.Id = incoming.Id;
            instance.OrderId = incoming.OrderId;
            instance.ClientOrderId = incoming.ClientOrderId;
            instance.SymbolSW = incoming.SymbolSW;
            instance.BuySell = incoming.BuySell;
            instance.UserCurrency = incoming.UserCurrency;
            // The filled quantity in base, quote and user currency is copied as a set, with no
            // conversion between them, so the three agree with one another only as far as they did
            // on incoming.
            instance.FilledQuantity = incoming.FilledQuantity;
            instance.FilledQuantityQuote = incoming.FilledQuantityQuote;
            instance.FilledQuantityUserCurrency = incoming.FilledQuantityUserCurrency;
            instance.QuantityExchangeUnit = incoming.QuantityExchangeUnit;
            instance.Price = incoming.Price;
            // ExecutionTimeUTC is taken verbatim from incoming, so the target's execution time can
            // move earlier or later depending on what incoming carries.
            instance.ExecutionTimeUTC = incoming.ExecutionTimeUTC;
            // A false IsMaker on incoming replaces a true one on the target; booleans are
            // overwritten like every other member.
            instance.IsMaker = incoming.IsMaker;
        }

        /// <summary>
        /// Copies the same members as the ISWFill overload except ExchangeName, ExchangeSite,
        /// ExchangeInstrumentKind and SymbolExchange, so the target keeps its own exchange and
        /// instrument binding while account, identifiers, side, quantities, price and execution
        /// time come from incoming. For example, a target on one exchange symbol updated from an
        /// incoming fill on another keeps its SymbolExchange but takes incoming's SymbolSW.
        /// </summary>
        public static void Update(this ISWFillAPI instance, ISWFillAPI incoming)
        {
            // HashCode is still copied here even though the exchange and instrument members are
            // left as they were, so the target's HashCode need not match its own SymbolExchange
            // afterwards.
            instance.HashCode = incoming.HashCode;
            instance.AccountName = incoming.AccountName;
            instance.ApiKeyUniqueId = incoming.ApiKeyUniqueId;
            instance.Tag = incoming.Tag;
            instance.SourceGuid = incoming.SourceGuid;
            instance.Id = incoming.Id;
            instance.OrderId = incoming.OrderId;
            instance.ClientOrderId = incoming.ClientOrderId;
            instance.SymbolSW = incoming.SymbolSW;
            instance.BuySell = incoming.BuySell;
            instance.UserCurrency = incoming.UserCurrency;
            instance.FilledQuantity = incoming.FilledQuantity;
            instance.FilledQuantityQuote = incoming.FilledQuantityQuote;
            instance.FilledQuantityUserCurrency = incoming.FilledQuantityUserCurrency;
            instance.QuantityExchangeUnit = incoming.QuantityExchangeUnit;
            instance.Price = incoming.Price;
            instance.ExecutionTimeUTC = incoming.ExecutionTimeUTC;
            instance.IsMaker = incoming.IsMaker;
        }

        /// <summary>
        /// Copies order state, fills, fees and trigger settings from incoming, while ExchangeName
        /// is not among the assigned members, so the target keeps its own. No comparison of
        /// LastUpdateTimeUTC or OrderState is made, so whichever call runs last decides the stored
        /// state, even if its data is older than what the target held.
        /// </summary>
        public static void Update(this ISWOrder instance, ISWOrder incoming)
        {
            instance.ExchangeSite = incoming.ExchangeSite;
            instance.ExchangeInstrumentKind = incoming.ExchangeInstrumentKind;
            instance.SymbolExchange = incoming.SymbolExchange;
            instance.InstrumentHashCode = incoming.InstrumentHashCode;
            instance.AccountName = incoming.AccountName;
            instance.ApiKeyUniqueId = incoming.ApiKeyUniqueId;
            instance.Tag = incoming.Tag;
            // Both UniqueId and Id are overwritten, so the target takes on incoming's internal and
            // exchange-side identity together.
            instance.UniqueId = incoming.UniqueId;
            instance.Id = incoming.Id;
            instance.ClientOrderId = incoming.ClientOrderId;
            instance.SourceGuid = incoming.SourceGuid;
            instance.SymbolSW = incoming.SymbolSW;
            instance.PositionSide = incoming.PositionSide;
            instance.CanAmendOrder = incoming.CanAmendOrder;
            instance.UserCurrency = incoming.UserCurrency;
            // ExecutionAlgoOrder and BotOrder are assigned from incoming; whatever they hold on
            // the target is replaced, not merged.
            instance.ExecutionAlgoOrder = incoming.ExecutionAlgoOrder;
            instance.BotOrder = incoming.BotOrder;
            instance.QuantityExchange = incoming.QuantityExchange;
            instance.BuySell = incoming.BuySell;
            instance.OrderSide = incoming.OrderSide;
            instance.QuantityExchangeUnit = incoming.QuantityExchangeUnit;
            instance.Price = incoming.Price;
            // OrderStateString and OrderState are assigned independently, as are TimeInForceString
            // and TimeInForce further down; neither is parsed from the other here, so they agree
            // on the target only if they agreed on incoming.
            instance.OrderStateString = incoming.OrderStateString;
            instance.TimeInForceString = incoming.TimeInForceString;
            instance.OrderType = incoming.OrderType;
            instance.OrderState = incoming.OrderState;
            instance.LastUpdateTimeUTC = incoming.LastUpdateTimeUTC;
            instance.LastReconTimeUTC = incoming.LastReconTimeUTC;
            instance.OrderCompletionTimeSWUTC = incoming.OrderCompletionTimeSWUTC;
            instance.TimeReceivedAsReportedByExchange = incoming.TimeReceivedAsReportedByExchange;
            instance.ExchangeOrPOCOCreationTimeUTC = incoming.ExchangeOrPOCOCreationTimeUTC;
            // The refresh counter is replaced, not incremented or kept at its larger value: a
            // target count of 5 and an incoming count of 3 leaves 3.
            instance.NumberOfRefreshAttempts = incoming.NumberOfRefreshAttempts;
            instance.TimeInForce = incoming.TimeInForce;
            instance.PostOnly = incoming.PostOnly;
            instance.ReduceOnly = incoming.ReduceOnly;
            // FilledQuantity and AveragePrice are copied rather than recombined: a target filled 1
            // at 100 and an incoming filled 2 at 110 leaves 2 at 110, with no weighted average
            // computed here.
            instance.FilledQuantity = incoming.FilledQuantity;
            instance.FilledQuantityQuote = incoming.FilledQuantityQuote;
            instance.FilledQuantityUserCurrency = incoming.FilledQuantityUserCurrency;
            instance.AveragePrice = incoming.AveragePrice;
            // Fees are taken in the form incoming reports them; nothing converts ExchangeFee in
            // ExchangeFeeCurrency into the quote, base or user-currency fee members.
            instance.ExchangeFeeCurrency = incoming.ExchangeFeeCurrency;
            instance.ExchangeFee = incoming.ExchangeFee;
            instance.FeesQuoteCurrency = incoming.FeesQuoteCurrency;
            instance.FeesBaseCurrency = incoming.FeesBaseCurrency;
            instance.FeesUserCurrency = incoming.FeesUserCurrency;
            // The trigger price, reference price, offset price and offset percentage are copied as
            // four separate values; none is recomputed from the others.
            instance.TriggerPrice = incoming.TriggerPrice;
            instance.TriggerReferencePrice = incoming.TriggerReferencePrice;
            instance.TriggerOffsetPrice = incoming.TriggerOffsetPrice;
            instance.TriggerOffsetPercentage = incoming.TriggerOffsetPercentage;
            // IsActive comes from incoming, so a false there deactivates the target regardless of
            // its previous value.
            instance.IsActive = incoming.IsActive;
        }

        /// <summary>
        /// Copies the same members as the ISWOrder overload except ExchangeSite,
        /// ExchangeInstrumentKind, SymbolExchange and InstrumentHashCode, and, like it, leaves
        /// ExchangeName alone. The target therefore keeps its instrument binding while its
        /// identifiers, order state, quantities, fees and triggers are replaced by incoming's.
        /// </summary>
        public static void Update(this ISWOrderAPI instance, ISWOrderAPI incoming)
        {
            instance.AccountName = incoming.AccountName;
            instance.ApiKeyUniqueId = incoming.ApiKeyUniqueId;
            instance.Tag = incoming.Tag;
            // UniqueId is overwritten here too, so an order matched by some other key can take on
            // a different UniqueId after the call.
            instance.UniqueId = incoming.UniqueId;
            instance.Id = incoming.Id;
            instance.ClientOrderId = incoming.ClientOrderId;
            instance.SourceGuid = incoming.SourceGuid;
            instance.SymbolSW = incoming.SymbolSW;
            instance.PositionSide = incoming.PositionSide;
            instance.CanAmendOrder = incoming.CanAmendOrder;
            instance.UserCurrency = incoming.UserCurrency;
            instance.ExecutionAlgoOrder = incoming.ExecutionAlgoOrder;
            instance.BotOrder = incoming.BotOrder;
            instance.QuantityExchange = incoming.QuantityExchange;
            instance.BuySell = incoming.BuySell;
            instance.OrderSide = incoming.OrderSide;
            instance.QuantityExchangeUnit = incoming.QuantityExchangeUnit;
            instance.Price = incoming.Price;
            instance.OrderStateString = incoming.OrderStateString;
            instance.TimeInForceString = incoming.TimeInForceString;
            instance.OrderType = incoming.OrderType;
            instance.OrderState = incoming.OrderState;
            instance.LastUpdateTimeUTC = incoming.LastUpdateTimeUTC;
            instance.LastReconTimeUTC = incoming.LastReconTimeUTC;
            instance.OrderCompletionTimeSWUTC = incoming.OrderCompletionTimeSWUTC;
            instance.TimeReceivedAsReportedByExchange = incoming.TimeReceivedAsReportedByExchange;
            instance.ExchangeOrPOCOCreationTimeUTC = incoming.ExchangeOrPOCOCreationTimeUTC;
            // As in the ISWOrder overload, the refresh counter is replaced by incoming's value
            // rather than incremented.
            instance.NumberOfRefreshAttempts = incoming.NumberOfRefreshAttempts;
            instance.TimeInForce = incoming.TimeInForce;
            instance.PostOnly = incoming.PostOnly;
            instance.ReduceOnly = incoming.ReduceOnly;
            instance.FilledQuantity = incoming.FilledQuantity;
            instance.FilledQuantityQuote = incoming.FilledQuantityQuote;
            instance.FilledQuantityUserCurrency = incoming.FilledQuantityUserCurrency;
            instance.AveragePrice = incoming.AveragePrice;
            instance.ExchangeFeeCurrency = incoming.ExchangeFeeCurrency;
            instance.ExchangeFee = incoming.ExchangeFee;
            instance.FeesQuoteCurrency = incoming.FeesQuoteCurrency;
            instance.FeesBaseCurrency = incoming.FeesBaseCurrency;
            instance.FeesUserCurrency = incoming.FeesUserCurrency;
            instance.TriggerPrice = incoming.TriggerPrice;
            instance.TriggerReferencePrice = incoming.TriggerReferencePrice;
            instance.TriggerOffsetPrice = incoming.TriggerOffsetPrice;
            instance.TriggerOffsetPercentage = incoming.TriggerOffsetPercentage;
            instance.IsActive = incoming.IsActive;
        }


        /// <summary>
        /// Takes the whole position snapshot from incoming, including Multiplier and
        /// InstrumentHashCode, while ExchangeName is not among the assigned members. Every figure
        /// is copied as given, so the target's position reflects exactly the last incoming snapshot
        /// passed in, with nothing recalculated from prices or quantities.
        /// </summary>
        public static void Update(this ISWPosition instance, ISWPosition incoming)
        {
            instance.ExchangeSite = incoming.ExchangeSite;
            instance.SymbolExchange = incoming.SymbolExchange;
            instance.ExchangeInstrumentKind = incoming.ExchangeInstrumentKind;
            // Multiplier is copied but nothing here rescales the quantity with it: a change from 1
            // to 100 leaves QuantityExchange at whatever incoming holds.
            instance.Multiplier = incoming.Multiplier;
            instance.InstrumentHashCode = incoming.InstrumentHashCode;
            instance.UniqueId = incoming.UniqueId;
            instance.LastUpdateTimeUTC = incoming.LastUpdateTimeUTC;
            instance.AccountName = incoming.AccountName;
            instance.ApiKeyUniqueId = incoming.ApiKeyUniqueId;
            instance.Tag = incoming.Tag;
            instance.Id = incoming.Id;
            instance.SymbolSW = incoming.SymbolSW;
            instance.UserCurrency = incoming.UserCurrency;
            instance.PositionSide = incoming.PositionSide;
            instance.CanCloseAtMarket = incoming.CanCloseAtMarket;
            instance.QuantityExchange = incoming.QuantityExchange;
            instance.QuantityExchangeUnit = incoming.QuantityExchangeUnit;
            // Entry quantities in base, quote and current user currency are copied as a set with
            // no conversion, so they agree only if incoming's did.
            instance.EntryQuantityBaseCurrency = incoming.EntryQuantityBaseCurrency;
            instance.EntryQuantityQuoteCurrency = incoming.EntryQuantityQuoteCurrency;
            instance.EntryQuantityInCurrentUserCurrency = incoming.EntryQuantityInCurrentUserCurrency;
            instance.CurrentValueUserCurrency = incoming.CurrentValueUserCurrency;
            // ExposureCurrency is copied with the three exposure amounts so the amounts keep their
            // label; copying one without the other would mismatch them.
            instance.ExposureCurrency = incoming.ExposureCurrency;
            instance.ExposureBaseCurrency = incoming.ExposureBaseCurrency;
            instance.ExposureQuoteCurrency = incoming.ExposureQuoteCurrency;
            instance.ExposureUserCurrency = incoming.ExposureUserCurrency;
            // Delta is copied here, and Gamma, Theta and Vega at the end; none is recomputed from
            // prices or volatility.
            instance.Delta = incoming.Delta;
            instance.MarginMode = incoming.MarginMode;
            // The permission flags (CanEditMarginMode, CanEditLeverage, CanAdjustMargin,
            // CanCloseAtMarket) are overwritten like values, so a false on incoming removes that
            // capability from the target.
            instance.CanEditMarginMode = incoming.CanEditMarginMode;
            instance.Leverage = incoming.Leverage;
            instance.CanEditLeverage = incoming.CanEditLeverage;
            instance.CanAdjustMargin = incoming.CanAdjustMargin;
            // The margin limits are copied with no check against the current margin members; a
            // MaxMarginDecrease of 0 on incoming replaces any larger value the target had.
            instance.MaxMarginIncrease = incoming.MaxMarginIncrease;
            instance.MaxMarginDecrease = incoming.MaxMarginDecrease;
            instance.EntryPriceQuoteCurrency = incoming.EntryPriceQuoteCurrency;
            instance.BreakEvenPriceQuoteCurrency = incoming.BreakEvenPriceQuoteCurrency;
            instance.MarkPriceQuoteCurrency = incoming.MarkPriceQuoteCurrency;
            instance.LastPriceQuoteCurrency = incoming.LastPriceQuoteCurrency;
            // LiquidationPercentageFromMark is not derived from MarkPriceQuoteCurrency and
            // LiquidationPriceQuoteCurrency here; with a mark of 100 and a liquidation price of 80
            // the stored percentage is whatever incoming carries.
            instance.LiquidationPriceQuoteCurrency = incoming.LiquidationPriceQuoteCurrency;
            instance.LiquidationPercentageFromMark = incoming.LiquidationPercentageFromMark;
            // Unrealised, realised and total PnL are each copied in four currencies; the total is
            // not summed here, so with unrealised 5 and realised 3 the stored total is incoming's
            // value, whether or not it is 8.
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
            // Initial, maintenance and total margin are copied per currency in the same way; the
            // total is not computed from the other two.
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
            // The return measures are copied from incoming and not recomputed from PnL and margin.
            instance.ROIExchange = incoming.ROIExchange;
            instance.ROMSW = incoming.ROMSW;
            instance.RON = incoming.RON;
            // The absolute-value members are copied rather than produced with Math.Abs from their
            // signed counterparts, so they match the signed values only if incoming's did.
            instance.AbsoluteEntryQuantityInCurrentUserCurrency = incoming.AbsoluteEntryQuantityInCurrentUserCurrency;
            instance.AbsoluteLiquidationPercentageFromMark = incoming.AbsoluteLiquidationPercentageFromMark;
            // Open interest and the position's share of it are assigned separately; the percentage
            // is not recalculated from QuantityExchange and InstrumentOpenInterest.
            instance.InstrumentOpenInterest = incoming.InstrumentOpenInterest;
            instance.PercentageOfOpenInterest = incoming.PercentageOfOpenInterest;
            instance.EntryPriceImpliedVolatility = incoming.EntryPriceImpliedVolatility;
            instance.Gamma = incoming.Gamma;
            instance.Theta = incoming.Theta;
            instance.Vega = incoming.Vega;
        }

        /// <summary>
        /// Copies the same members as the ISWPosition overload but starts at UniqueId, leaving
        /// ExchangeSite, SymbolExchange, ExchangeInstrumentKind, Multiplier and InstrumentHashCode
        /// as the target had them. Account, quantities, prices, PnL, margin, risk and Greek figures
        /// all come from incoming.
        /// </summary>
        public static void Update(this ISWPositionAPI instance, ISWPositionAPI incoming)
        {
            instance.UniqueId = incoming.UniqueId;
            instance.LastUpdateTimeUTC = incoming.LastUpdateTimeUTC;
            instance.AccountName = incoming.AccountName;
            instance.ApiKeyUniqueId = incoming.ApiKeyUniqueId;
            instance.Tag = incoming.Tag;
            instance.Id = incoming.Id;
            instance.SymbolSW = incoming.SymbolSW;
            instance.UserCurrency = incoming.UserCurrency;
            instance.PositionSide = incoming.PositionSide;
            instance.CanCloseAtMarket = incoming.CanCloseAtMarket;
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
            instance.Delta = incoming.Delta;
            instance.MarginMode = incoming.MarginMode;
            instance.CanEditMarginMode = incoming.CanEditMarginMode;
            instance.Leverage = incoming.Leverage;
            instance.CanEditLeverage = incoming.CanEditLeverage;
            instance.CanAdjustMargin = incoming.CanAdjustMargin;
            instance.MaxMarginIncrease = incoming.MaxMarginIncrease;
            instance.MaxMarginDecrease = incoming.MaxMarginDecrease;
            instance.EntryPriceQuoteCurrency = incoming.EntryPriceQuoteCurrency;
            instance.BreakEvenPriceQuoteCurrency = incoming.BreakEvenPriceQuoteCurrency;
            instance.MarkPriceQuoteCurrency = incoming.MarkPriceQuoteCurrency;
            instance.LastPriceQuoteCurrency = incoming.LastPriceQuoteCurrency;
            instance.LiquidationPriceQuoteCurrency = incoming.LiquidationPriceQuoteCurrency;
            instance.LiquidationPercentageFromMark = incoming.LiquidationPercentageFromMark;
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
            instance.ROIExchange = incoming.ROIExchange;
            instance.ROMSW = incoming.ROMSW;
            instance.RON = incoming.RON;
            instance.AbsoluteEntryQuantityInCurrentUserCurrency = incoming.AbsoluteEntryQuantityInCurrentUserCurrency;
            instance.AbsoluteLiquidationPercentageFromMark = incoming.AbsoluteLiquidationPercentageFromMark;
            instance.InstrumentOpenInterest = incoming.InstrumentOpenInterest;
            instance.PercentageOfOpenInterest = incoming.PercentageOfOpenInterest;
            instance.EntryPriceImpliedVolatility = incoming.EntryPriceImpliedVolatility;
            instance.Gamma = incoming.Gamma;
            instance.Theta = incoming.Theta;
            instance.Vega = incoming.Vega;
        }

        #endregion

        #region WithAccountImp

        /// <summary>
        /// Copies the exchange and account identity first, then the risk figures, including
        /// ExchangeName, which several other overloads leave alone. UniqueId is not among the
        /// copied members, so the target keeps its own.
        /// </summary>
        public static void Update(this NotionalRiskMetric instance, NotionalRiskMetric incoming)
        {
            instance.ExchangeName = incoming.ExchangeName;
            instance.ApiKeyUniqueId = incoming.ApiKeyUniqueId;
            instance.AccountName = incoming.AccountName;

            // The wallet balance is kept in three separate parts (spot, stable coin, fiat); each
            // is copied on its own and no total is formed here.
            instance.DerivativeNotional = incoming.DerivativeNotional;
            instance.SpotWalletBalance = incoming.SpotWalletBalance;
            instance.StableCoinWalletBalance = incoming.StableCoinWalletBalance;
            instance.FiatWalletBalance = incoming.FiatWalletBalance;
            instance.UPnL = incoming.UPnL;
            // The leverage and cross-margin figures are taken as given rather than computed from
            // DerivativeNotional and the wallet balances, so they agree with those values only if
            // they did on incoming.
            instance.CustomLeverageNumber = incoming.CustomLeverageNumber;
            instance.CrossMarginRatio = incoming.CrossMarginRatio;
            instance.CrossMaintenanceMargin = incoming.CrossMaintenanceMargin;
            instance.CrossAccountLeverage = incoming.CrossAccountLeverage;
            // UserCurrency is copied with the amounts above so they keep the currency label they
            // were computed in.
            instance.UserCurrency = incoming.UserCurrency;

        }

        #endregion
        #region SWBalances

        /// <summary>
        /// Update Balance.
        /// incoming.UniqueId will over-write instance's UniqueId (avoid use readonly such as ExchangeName)
        /// </summary>
        public static void Update(this SWBalanceDTO instance, SWBalanceDTO incoming)
        {
            // With two variables typed SWBalanceDTO, C# picks this overload over an interface one,
            // as the exact type match is the better conversion. Compared with the ISWBalance
            // overload it also copies PriceInUserCurrency, IsDirtyForCurrencyConversion and
            // LastCurrencyConversionTime.
            instance.UniqueId = incoming.UniqueId;
            instance.ExchangeBalanceKey = incoming.ExchangeBalanceKey;
            instance.ExchangeName = incoming.ExchangeName;
            instance.ExchangeSite = incoming.ExchangeSite;
            instance.AccountName = incoming.AccountName;
            instance.ApiKeyUniqueId = incoming.ApiKeyUniqueId;
            instance.ExchangeInstrumentKind = incoming.ExchangeInstrumentKind;
            instance.DexName = incoming.DexName;
            // Like the other amounts, the base-currency members are replaced wholesale, so a
            // target holding BTC takes on an ETH balance if incoming holds ETH.
            instance.BaseCurrency = incoming.BaseCurrency;//the currency in which this balance is reported. Eg BTC, USDC, ETH.... +/- balance from account
            instance.SWDisplayBaseCurrency = incoming.SWDisplayBaseCurrency;//used for display - in the same way that the symbol is displayed. Eg for Kraken this could be XBT instead of BTC
            instance.BaseCurrency_WalletBalance = incoming.BaseCurrency_WalletBalance;
            instance.BaseCurrency_UPnl = incoming.BaseCurrency_UPnl;
            instance.BaseCurrency_NAV = incoming.BaseCurrency_NAV;
            instance.BaseCurrency_Available = incoming.BaseCurrency_Available;
            instance.BaseCurrency_InitialMargin = incoming.BaseCurrency_InitialMargin;
            instance.BaseCurrency_VariationMargin = incoming.BaseCurrency_VariationMargin;
            instance.BaseCurrency_RPnl = incoming.BaseCurrency_RPnl;
            instance.BaseCurrency_TotalPnl = incoming.BaseCurrency_TotalPnl;
            instance.BTC_UPnl = incoming.BTC_UPnl;
            instance.BTC_NAV = incoming.BTC_NAV;
            instance.UserCurrency = incoming.UserCurrency;
            instance.UserCurrency_WalletBalance = incoming.UserCurrency_WalletBalance;
            instance.UserCurrency_UPnl = incoming.UserCurrency_UPnl;
            instance.UserCurrency_NAV = incoming.UserCurrency_NAV;
            instance.UserCurrency_Available = incoming.UserCurrency_Available;
            // PriceInUserCurrency is copied, but the user-currency amounts are not recomputed from
            // it: with a wallet of 2 and a price of 30000, the target's UserCurrency_WalletBalance
            // is incoming's value, not a freshly computed 60000.
            instance.PriceInUserCurrency = incoming.PriceInUserCurrency;
            instance.Tag = incoming.Tag;
            instance.USD_NAV = incoming.USD_NAV;
            // The update time comes from incoming; this method does not stamp the current time, so
            // a caller wanting a fresh time must set it on incoming.
            instance.LastUpdateTimeUTC = incoming.LastUpdateTimeUTC;
            instance.Classification = incoming.Classification;
            instance.Location = incoming.Location;
            instance.CoinGeckoId = incoming.CoinGeckoId;
            instance.CoinGeckoSymbol = incoming.CoinGeckoSymbol;
            instance.CoinGeckoName = incoming.CoinGeckoName;
            instance.Protocol = incoming.Protocol;
            instance.Network = incoming.Network;    
            instance.AppName = incoming.AppName;
            instance.TokenId = incoming.TokenId;
            instance.ZapperLastUpdated = incoming.ZapperLastUpdated;
            // The currency-conversion flag and time are taken from incoming, so a target marked
            // dirty becomes clean if incoming is clean; this method does not set the flag itself
            // when amounts change.
            instance.IsDirtyForCurrencyConversion = incoming.IsDirtyForCurrencyConversion;
            instance.LastCurrencyConversionTime = incoming.LastCurrencyConversionTime;

            instance.UniqueId = incoming.UniqueId;
            instance.ExchangeName = incoming.ExchangeName;
            instance.ExchangeSite = incoming.ExchangeSite;
            instance.AccountName = incoming.AccountName;
            instance.ApiKeyUniqueId = incoming.ApiKeyUniqueId;
            instance.ExchangeInstrumentKind = incoming.ExchangeInstrumentKind;
            instance.DexName = incoming.DexName;
            instance.BaseCurrency = incoming.BaseCurrency;//the currency in which this balance is reported. Eg BTC, USDC, ETH.... +/- balance from account
            instance.SWDisplayBaseCurrency = incoming.SWDisplayBaseCurrency;//used for display - in the same way that the symbol is displayed. Eg for Kraken this could be XBT instead of BTC
            instance.BaseCurrency_WalletBalance = incoming.BaseCurrency_WalletBalance;
            instance.BaseCurrency_UPnl = incoming.BaseCurrency_UPnl;
            instance.BaseCurrency_NAV = incoming.BaseCurrency_NAV;
            instance.BaseCurrency_Available = incoming.BaseCurrency_Available;
            instance.BaseCurrency_InitialMargin = incoming.BaseCurrency_InitialMargin;
            instance.BaseCurrency_VariationMargin = incoming.BaseCurrency_VariationMargin;
            instance.BaseCurrency_RPnl = incoming.BaseCurrency_RPnl;
            instance.BaseCurrency_TotalPnl = incoming.BaseCurrency_TotalPnl;
            instance.BTC_UPnl = incoming.BTC_UPnl;
            instance.BTC_NAV = incoming.BTC_NAV;
            instance.UserCurrency = incoming.UserCurrency;
            instance.UserCurrency_WalletBalance = incoming.UserCurrency_WalletBalance;
            instance.UserCurrency_UPnl = incoming.UserCurrency_UPnl;
            instance.UserCurrency_NAV = incoming.UserCurrency_NAV;
            instance.UserCurrency_Available = incoming.UserCurrency_Available;
            instance.Tag = incoming.Tag;
            instance.USD_NAV = incoming.USD_NAV;
            instance.LastUpdateTimeUTC = incoming.LastUpdateTimeUTC;
            instance.Classification = incoming.Classification;
            instance.Location = incoming.Location;
            instance.CoinGeckoId = incoming.CoinGeckoId;
            instance.CoinGeckoSymbol = incoming.CoinGeckoSymbol;
            instance.CoinGeckoName = incoming.CoinGeckoName;
            instance.Protocol = incoming.Protocol;
            instance.Network = incoming.Network;
            instance.ExchangeBalanceKey = incoming.ExchangeBalanceKey;
            instance.AppName = incoming.AppName;
            instance.TokenId = incoming.TokenId;
            instance.ZapperLastUpdated = incoming.ZapperLastUpdated;
        }
        #endregion


        #region SWExposure

        /// <summary>
        /// Update Exposure.
        /// incoming.UniqueId will over-write instance's UniqueId (avoid use readonly such as ExchangeName)
        /// </summary>
        public static void Update(this SWExposureDTO instance, SWExposureDTO incoming)
        {
            // With two variables typed SWExposureDTO, this overload is picked as the exact type
            // match. It replaces identity, instrument and exposure figures, with no check that
            // incoming describes the same account or coin as the target.
            instance.ExchangeName = incoming.ExchangeName;
            instance.ExchangeSite = incoming.ExchangeSite;
            instance.AccountName = incoming.AccountName;
            instance.ApiKeyUniqueId = incoming.ApiKeyUniqueId;
            instance.ExchangeInstrumentKind = incoming.ExchangeInstrumentKind;
            instance.PositionSide = incoming.PositionSide;
            // DataType and PositionSide are copied with the figures, so the target takes on
            // incoming's classification of what kind of exposure it holds.
            instance.DataType = incoming.DataType;
            instance.SymbolSW = incoming.SymbolSW;
            instance.SymbolExchange = incoming.SymbolExchange;
            instance.Coin = incoming.Coin;
            instance.Underlying = incoming.Underlying;
            // The exposure components and Effective_Exposure are copied independently;
            // Effective_Exposure is not summed from the parts here, so it matches them only if
            // incoming's did.
            instance.EE_FromWalletBalance = incoming.EE_FromWalletBalance;
            instance.EE_FromUPnL = incoming.EE_FromUPnL;
            instance.EE_FromNAV = incoming.EE_FromNAV;
            instance.EE_FromPositions = incoming.EE_FromPositions;
            instance.Effective_Exposure = incoming.Effective_Exposure;
            instance.UserCurrency = incoming.UserCurrency;
            // The _UC members are the same figures in UserCurrency, copied with UserCurrency so
            // the amounts and their label stay paired, with no conversion from the native-currency
            // figures above.
            instance.EE_FromWalletBalance_UC = incoming.EE_FromWalletBalance_UC;
            instance.EE_FromUPnL_UC = incoming.EE_FromUPnL_UC;
            instance.EE_FromNAV_UC = incoming.EE_FromNAV_UC;
            instance.EE_FromPositions_UC = incoming.EE_FromPositions_UC;
            instance.Effective_Exposure_UC = incoming.Effective_Exposure_UC;
            instance.Classification = incoming.Classification;
            // Perc_EE is taken from incoming and not recomputed from Effective_Exposure against
            // any total.
            instance.Perc_EE = incoming.Perc_EE;


            instance.UniqueId = incoming.UniqueId;
            instance.ExchangeName = incoming.ExchangeName;
            instance.ExchangeSite = incoming.ExchangeSite;
            instance.AccountName = incoming.AccountName;
            instance.ApiKeyUniqueId = incoming.ApiKeyUniqueId;
            instance.ExchangeInstrumentKind = incoming.ExchangeInstrumentKind;
            instance.PositionSide = incoming.PositionSide;
            instance.DataType = incoming.DataType;
            instance.SymbolSW = incoming.SymbolSW;
            instance.SymbolExchange = incoming.SymbolExchange;
            instance.Coin = incoming.Coin;
            instance.Underlying = incoming.Underlying;
            instance.EE_FromWalletBalance = incoming.EE_FromWalletBalance;
            instance.EE_FromUPnL = incoming.EE_FromUPnL;
            instance.EE_FromNAV = incoming.EE_FromNAV;
            instance.EE_FromPositions = incoming.EE_FromPositions;
            instance.Effective_Exposure = incoming.Effective_Exposure;
            instance.UserCurrency = incoming.UserCurrency;
            instance.EE_FromWalletBalance_UC = incoming.EE_FromWalletBalance_UC;
            instance.EE_FromUPnL_UC = incoming.EE_FromUPnL_UC;
            instance.EE_FromNAV_UC = incoming.EE_FromNAV_UC;
            instance.EE_FromPositions_UC = incoming.EE_FromPositions_UC;
            instance.Effective_Exposure_UC = incoming.Effective_Exposure_UC;
            instance.Classification = incoming.Classification;
            instance.Perc_EE = incoming.Perc_EE;
        }
        #endregion


        #region SWFill

        /// <summary>
        /// Update Fill.
        /// </summary>
        public static void Update(this SWFillDTO instance, SWFillDTO incoming)
        {
            // With two variables typed SWFillDTO, this overload is picked as the exact type match;
            // it assigns the same members the ISWFill overload does, so quantities and identifiers
            // are replaced, not combined.
            instance.ExchangeName = incoming.ExchangeName;
            instance.ExchangeSite = incoming.ExchangeSite;
            instance.ExchangeInstrumentKind = incoming.ExchangeInstrumentKind;
            instance.SymbolExchange = incoming.SymbolExchange;
            instance.HashCode = incoming.HashCode;
            instance.AccountName = incoming.AccountName;
            instance.ApiKeyUniqueId = incoming.ApiKeyUniqueId;
            instance.Tag = incoming.Tag;
            // SourceGuid is overwritten, so the target takes incoming's source identifier along
            // with its data.
            instance.SourceGuid = incoming.SourceGuid;
            instance.Id = incoming.Id;
            instance.OrderId = incoming.OrderId;
            instance.ClientOrderId = incoming.ClientOrderId;
            instance.SymbolSW = incoming.SymbolSW;
            instance.BuySell = incoming.BuySell;
            instance.UserCurrency = incoming.UserCurrency;
            // As with the interface overload, a target FilledQuantity of 0.5 and an incoming 0.8
            // leaves 0.8.
            instance.FilledQuantity = incoming.FilledQuantity;
            instance.FilledQuantityQuote = incoming.FilledQuantityQuote;
            instance.FilledQuantityUserCurrency = incoming.FilledQuantityUserCurrency;
            instance.QuantityExchangeUnit = incoming.QuantityExchangeUnit;
            instance.Price = incoming.Price;
            instance.ExecutionTimeUTC = incoming.ExecutionTimeUTC;
            instance.IsMaker = incoming.IsMaker;


            instance.ExchangeName = incoming.ExchangeName;
            instance.ExchangeSite = incoming.ExchangeSite;
            instance.ExchangeInstrumentKind = incoming.ExchangeInstrumentKind;
            instance.SymbolExchange = incoming.SymbolExchange;
            instance.HashCode = incoming.HashCode;
            instance.AccountName = incoming.AccountName;
            instance.ApiKeyUniqueId = incoming.ApiKeyUniqueId;
            instance.Tag = incoming.Tag;
            instance.SourceGuid = incoming.SourceGuid;
            instance.Id = incoming.Id;
            instance.OrderId = incoming.OrderId;
            instance.ClientOrderId = incoming.ClientOrderId;
            instance.SymbolSW = incoming.SymbolSW;
            instance.BuySell = incoming.BuySell;
            instance.UserCurrency = incoming.UserCurrency;
            instance.FilledQuantity = incoming.FilledQuantity;
            instance.FilledQuantityQuote = incoming.FilledQuantityQuote;
            instance.FilledQuantityUserCurrency = incoming.FilledQuantityUserCurrency;
            instance.QuantityExchangeUnit = incoming.QuantityExchangeUnit;
            instance.Price = incoming.Price;
            instance.ExecutionTimeUTC = incoming.ExecutionTimeUTC;
            instance.IsMaker = incoming.IsMaker;
        }
        #endregion

        #region SWOrder

        /// <summary>
        /// Update Order.
        /// incoming.UniqueId will over-write instance's UniqueId (avoid use readonly such as ExchangeName)
        /// </summary>
        public static void Update(this SWOrderDTO instance, SWOrderDTO incoming)
        {
            // With two variables typed SWOrderDTO, this overload is picked as the exact type
            // match. Unlike the ISWOrder and ISWOrderAPI overloads it copies ExchangeName, plus
            // the instrument description (kind, currencies, expiry, option kind, strike),
            // OrderCreationSource and the currency-conversion flag and time.
            instance.ExchangeName = incoming.ExchangeName;
            instance.ExchangeSite = incoming.ExchangeSite;
            instance.InstrumentKind = incoming.InstrumentKind;
            instance.ExchangeInstrumentKind = incoming.ExchangeInstrumentKind;
            instance.SymbolExchange = incoming.SymbolExchange;
            // The base, quote, display and settlement currencies are replaced together, so the
            // target's instrument description follows incoming wholesale rather than one currency
            // at a time.
            instance.BaseCurrency = incoming.BaseCurrency;
            instance.QuoteCurrency = incoming.QuoteCurrency;
            instance.SWDisplayBaseCurrency = incoming.SWDisplayBaseCurrency;
            instance.SettlementCurrency = incoming.SettlementCurrency;
            // Expiry, option kind and strike are copied even for instruments that may not use
            // them, so default or null values on incoming replace whatever the target held.
            instance.ExpiryDateTime = incoming.ExpiryDateTime;
            instance.OptionKind = incoming.OptionKind;
            instance.StrikePrice = incoming.StrikePrice;
            instance.InstrumentHashCode = incoming.InstrumentHashCode;
            instance.AccountName = incoming.AccountName;
            instance.ApiKeyUniqueId = incoming.ApiKeyUniqueId;
            instance.Tag = incoming.Tag;
            instance.UniqueId = incoming.UniqueId;
            instance.Id = incoming.Id;
            instance.ClientOrderId = incoming.ClientOrderId;
            instance.SourceGuid = incoming.SourceGuid;
            // OrderCreationSource is copied here only; the interface overloads do not touch it.
            instance.OrderCreationSource = incoming.OrderCreationSource;
            instance.SymbolSW = incoming.SymbolSW;
            instance.PositionSide = incoming.PositionSide;
            instance.CanAmendOrder = incoming.CanAmendOrder;
            instance.UserCurrency = incoming.UserCurrency;
            instance.ExecutionAlgoOrder = incoming.ExecutionAlgoOrder;
            instance.BotOrder = incoming.BotOrder;
            instance.QuantityExchange = incoming.QuantityExchange;
            instance.BuySell = incoming.BuySell;
            instance.OrderSide = incoming.OrderSide;
            instance.QuantityExchangeUnit = incoming.QuantityExchangeUnit;
            instance.Price = incoming.Price;
            instance.OrderStateString = incoming.OrderStateString;
            instance.TimeInForceString = incoming.TimeInForceString;
            instance.OrderType = incoming.OrderType;
            // OrderState comes from incoming with no ordering check, so whichever call runs last
            // sets the stored state.
            instance.OrderState = incoming.OrderState;
            instance.LastUpdateTimeUTC = incoming.LastUpdateTimeUTC;
            instance.LastReconTimeUTC = incoming.LastReconTimeUTC;
            instance.OrderCompletionTimeSWUTC = incoming.OrderCompletionTimeSWUTC;
            instance.TimeReceivedAsReportedByExchange = incoming.TimeReceivedAsReportedByExchange;
            instance.ExchangeOrPOCOCreationTimeUTC = incoming.ExchangeOrPOCOCreationTimeUTC;
            // The refresh counter is replaced, not incremented: 5 on the target and 3 on incoming
            // leaves 3.
            instance.NumberOfRefreshAttempts = incoming.NumberOfRefreshAttempts;
            instance.TimeInForce = incoming.TimeInForce;
            instance.PostOnly = incoming.PostOnly;
            instance.ReduceOnly = incoming.ReduceOnly;
            // Fill quantities and AveragePrice are taken together from incoming; no weighted
            // average is recomputed here.
            instance.FilledQuantity = incoming.FilledQuantity;
            instance.FilledQuantityQuote = incoming.FilledQuantityQuote;
            instance.FilledQuantityUserCurrency = incoming.FilledQuantityUserCurrency;
            instance.AveragePrice = incoming.AveragePrice;
            instance.ExchangeFeeCurrency = incoming.ExchangeFeeCurrency;
            instance.ExchangeFee = incoming.ExchangeFee;
            instance.FeesQuoteCurrency = incoming.FeesQuoteCurrency;
            instance.FeesBaseCurrency = incoming.FeesBaseCurrency;
            instance.FeesUserCurrency = incoming.FeesUserCurrency;
            // The four trigger values are copied separately; none is derived from another.
            instance.TriggerPrice = incoming.TriggerPrice;
            instance.TriggerReferencePrice = incoming.TriggerReferencePrice;
            instance.TriggerOffsetPrice = incoming.TriggerOffsetPrice;
            instance.TriggerOffsetPercentage = incoming.TriggerOffsetPercentage;
            // IsActive false on incoming deactivates the target whatever it held.
            instance.IsActive = incoming.IsActive;
            // The currency-conversion flag and time come from incoming, so this method does not
            // itself mark the order as needing conversion when its amounts change.
            instance.IsDirtyForCurrencyConversion = incoming.IsDirtyForCurrencyConversion;
            instance.LastCurrencyConversionTime = incoming.LastCurrencyConversionTime;


            instance.ExchangeSite = incoming.ExchangeSite;
            instance.ExchangeInstrumentKind = incoming.ExchangeInstrumentKind;
            instance.SymbolExchange = incoming.SymbolExchange;
            instance.InstrumentHashCode = incoming.InstrumentHashCode;
            instance.AccountName = incoming.AccountName;
            instance.ApiKeyUniqueId = incoming.ApiKeyUniqueId;
            instance.Tag = incoming.Tag;
            instance.UniqueId = incoming.UniqueId;
            instance.Id = incoming.Id;
            instance.ClientOrderId = incoming.ClientOrderId;
            instance.SourceGuid = incoming.SourceGuid;
            instance.SymbolSW = incoming.SymbolSW;
            instance.PositionSide = incoming.PositionSide;
            instance.CanAmendOrder = incoming.CanAmendOrder;
            instance.UserCurrency = incoming.UserCurrency;
            instance.ExecutionAlgoOrder = incoming.ExecutionAlgoOrder;
            instance.BotOrder = incoming.BotOrder;
            instance.QuantityExchange = incoming.QuantityExchange;
            instance.BuySell = incoming.BuySell;
            instance.OrderSide = incoming.OrderSide;
            instance.QuantityExchangeUnit = incoming.QuantityExchangeUnit;
            instance.Price = incoming.Price;
            instance.OrderStateString = incoming.OrderStateString;
            instance.TimeInForceString = incoming.TimeInForceString;
            instance.OrderType = incoming.OrderType;
            instance.OrderState = incoming.OrderState;
            instance.LastUpdateTimeUTC = incoming.LastUpdateTimeUTC;
            instance.LastReconTimeUTC = incoming.LastReconTimeUTC;
            instance.OrderCompletionTimeSWUTC = incoming.OrderCompletionTimeSWUTC;
            instance.TimeReceivedAsReportedByExchange = incoming.TimeReceivedAsReportedByExchange;
            instance.ExchangeOrPOCOCreationTimeUTC = incoming.ExchangeOrPOCOCreationTimeUTC;
            instance.NumberOfRefreshAttempts = incoming.NumberOfRefreshAttempts;
            instance.TimeInForce = incoming.TimeInForce;
            instance.PostOnly = incoming.PostOnly;
            instance.ReduceOnly = incoming.ReduceOnly;
            instance.FilledQuantity = incoming.FilledQuantity;
            instance.FilledQuantityQuote = incoming.FilledQuantityQuote;
            instance.FilledQuantityUserCurrency = incoming.FilledQuantityUserCurrency;
            instance.AveragePrice = incoming.AveragePrice;
            instance.ExchangeFeeCurrency = incoming.ExchangeFeeCurrency;
            instance.ExchangeFee = incoming.ExchangeFee;
            instance.FeesQuoteCurrency = incoming.FeesQuoteCurrency;
            instance.FeesBaseCurrency = incoming.FeesBaseCurrency;
            instance.FeesUserCurrency = incoming.FeesUserCurrency;
            instance.TriggerPrice = incoming.TriggerPrice;
            instance.TriggerReferencePrice = incoming.TriggerReferencePrice;
            instance.TriggerOffsetPrice = incoming.TriggerOffsetPrice;
            instance.TriggerOffsetPercentage = incoming.TriggerOffsetPercentage;
            instance.IsActive = incoming.IsActive;
        }
        #endregion
    }
}
