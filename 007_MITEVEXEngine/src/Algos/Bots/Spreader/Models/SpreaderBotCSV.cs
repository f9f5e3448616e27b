/*
 * A flat record of one bot snapshot: a timestamp and online status, per-side balances, buying and
 * selling power for an anchor and a contra instrument, spread quotes in basis points, fill and
 * remaining quantities, PnL and fees, and a set of single-leg fields. It holds only data and has
 * no behaviour. Nullable members can be left unset, while non-nullable numbers and flags default
 * to zero or false.
 */
using System;
using MITEVEX.Models.UtilitiesModels;

namespace MITEVEX.Engine.Algos.Bots.Spreader.Models
{
    /// <summary>
    /// Every member is independently settable, and nothing here keeps the anchor, contra and
    /// combined figures consistent with each other. Whoever fills an instance must compute and set
    /// each group itself.
    /// </summary>
    public class SpreaderBotCSV
    {
        public DateTime DateTimeUTC { get; set; }
        public OnlineStatus? OnlineStatus { get; set; }
        /// <summary>
        /// Explicitly null by default, so an unset update time stays distinguishable from a real
        /// one. DateTimeUTC, being non-nullable, defaults to DateTime.MinValue instead.
        /// </summary>
        public DateTime? UpdatedDateTimeUTC { get; set; } = null;
        public string AnchorSymbolSW { get; set; }
        public decimal? AnchorAvailableBalance1 { get; set; }
        public decimal? AnchorAvailableBalance1InUserCurrency { get; set; }
        /// <summary>
        /// Currency labels start as empty strings rather than null. Symbol and user-currency
        /// strings have no initializer and stay null until assigned.
        /// </summary>
        public string AnchorAvailableBalance1Currency { get; set; } = "";

        public decimal? AnchorAvailableBalance2 { get; set; }
        public decimal? AnchorAvailableBalance2InUserCurrency { get; set; }
        /// <summary>
        /// Declared as a public field, not a property, unlike its neighbours. Code that enumerates
        /// only properties through reflection will not see it; the same holds for
        /// ContraAvailableBalance2Currency.
        /// </summary>
        public string AnchorAvailableBalance2Currency = "";
        public string UserCurrency { get; set; }

        /// <summary>
        /// Buying and selling power are expressed only in the user currency, while balances carry
        /// both a native amount and a converted amount.
        /// </summary>
        public decimal? AnchorSpotAndNetModeBuyingPowerInUserCurrency { get; set; }
        public decimal? AnchorSpotAndNetModeSellingPowerInUserCurrency { get; set; }

        public string ContraSymbolSW { get; set; }

        public decimal? ContraAvailableBalance1 { get; set; }
        public decimal? ContraAvailableBalance1InUserCurrency { get; set; }
        public string ContraAvailableBalance1Currency { get; set; } = "";

        public decimal? ContraAvailableBalance2 { get; set; }
        public decimal? ContraAvailableBalance2InUserCurrency { get; set; }
        public string ContraAvailableBalance2Currency = "";

        public decimal? ContraSpotAndNetModeBuyingPowerInUserCurrency { get; set; }
        public decimal? ContraSpotAndNetModeSellingPowerInUserCurrency { get; set; }

        /// <summary>
        /// Non-nullable, so zero cannot tell "no pair trades" apart from "never set".
        /// </summary>
        public int NumberOfPairTrades { get; set; }

        /// <summary>
        /// Bid and offer are given as a spread in basis points with a size in user currency. They
        /// are not absolute prices.
        /// </summary>
        public decimal? SpreadBidPriceInBps { get; set; }
        public decimal? SpreadBidSizeInUserCurrency { get; set; }
        public decimal? SpreadOfferPriceInBps { get; set; }
        public decimal? SpreadOfferSizeInUserCurrency { get; set; }

        public decimal? SpreadAtWhichToBuyTakerTaker { get; set; }
        public decimal? SpreadAtWhichToSellTakerTaker { get; set; }

        /// <summary>
        /// Per-leg fill and remaining quantities are non-nullable decimals that default to 0. The
        /// UPnL values that follow are nullable, so they can be absent when no price is available.
        /// </summary>
        public decimal AnchorFilledQuantityBuysUserCurrency { get; set; }
        public decimal AnchorFilledQuantitySellsUserCurrency { get; set; }
        public decimal AnchorBuyQuantityRemainingUserCurrency { get; set; }
        public decimal AnchorSellQuantityRemainingUserCurrency { get; set; }
        public decimal AnchorNetFilledQuantityUserCurrency { get; set; }
        public decimal? AnchorUPnLQuoteGrossOfFees { get; set; }
        public decimal? AnchorUPnLUserCurrencyGrossOfFees { get; set; }

        public decimal ContraFilledQuantityBuysUserCurrency { get; set; }
        public decimal ContraFilledQuantitySellsUserCurrency { get; set; }
        public decimal ContraBuyQuantityRemainingUserCurrency { get; set; }
        public decimal ContraSellQuantityRemainingUserCurrency { get; set; }
        public decimal ContraNetFilledQuantityUserCurrency { get; set; }
        public decimal? ContraUPnLQuoteGrossOfFees { get; set; }
        public decimal? ContraUPnLUserCurrencyGrossOfFees { get; set; }

        /// <summary>
        /// Combined figures across both legs, with PnL and fees kept gross of fees and fees
        /// reported separately.
        /// </summary>
        public decimal? AverageSpreadPurchasePriceInBps { get; set; }
        public decimal? AverageSpreadSalePriceInBps { get; set; }
        public decimal? NetFilledQuantityUserCurrency { get; set; }
        public decimal? RPnLUserCurrencyGrossOfFees { get; set; }
        public decimal? UPnLUserCurrencyGrossOfFees { get; set; }
        public decimal? ExchangeFeesPaidInUserCurrency { get; set; }
        public decimal? ExchangeFeesPaidInBasisPoints { get; set; }
        public decimal? MakerPercentage { get; set; }
        /// <summary>
        /// Unlike the other PnL members, profit is non-nullable and reads 0 when unset.
        /// </summary>
        public decimal ProfitUserCurrency { get; set; }
        /// <summary>
        /// Log entry type and contents default to empty strings, so a row without a log entry still
        /// has non-null text.
        /// </summary>
        public string BotLogEntryType { get; set; } = string.Empty;
        public string Contents { get; set; } = string.Empty;
        public bool FinalBuyTradeHasBeenPlaced { get; set; }
        public bool FinalSellTradeHasBeenPlaced { get; set; }
        /// <summary>
        /// From here the members describe a single leg: fills in user and default currency, average
        /// prices, finish flags, the net position and its UPnL.
        /// </summary>
        public string LegName { get; set; }
        public Guid BotLegGuid { get; set; }
        public decimal FilledQuantityBuysUserCurrency { get; set; }
        public decimal FilledQuantitySellsUserCurrency { get; set; }
        public decimal FilledQuantityBuysDefaultCurrency { get; set; }
        public decimal FilledQuantitySellsDefaultCurrency { get; set; }
        public decimal AverageBuyPriceQuote { get; set; }
        public decimal AverageSellPriceQuote { get; set; }
        public bool IsFinishedBuying { get; set; }
        public bool IsFinishedSelling { get; set; }
        public decimal BuyQuantityRemainingUserCurrency { get; set; }
        public decimal SellQuantityRemainingUserCurrency { get; set; }
        public decimal NetPositionSizeDefaultCurrency { get; set; }
        public decimal NetPositionAverageEntryPrice { get; set; }
        public decimal RPnLQuoteGrossOfFees { get; set; }
        public decimal? UPnLQuoteCurrencyGrossOfFeesFromPosition { get; set; }
        public decimal? PriceUsedForUPnL { get; set; }
        /// <summary>
        /// Holds the name of the price source used for UPnL, or an empty string when none was
        /// found.
        /// </summary>
        public string PriceUsedForUPnLSource { get; set; } = string.Empty;
        public decimal? UPnLQuoteCurrencyGrossOfFees { get; set; }
    }
}
