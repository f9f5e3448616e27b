/*
 * Holds one bot leg's trading feedback as a mutable record implementing IBotLegFeedback: fills,
 * average prices, finish flags, remaining quantities, PnL, fees and available balance. Nullable
 * amounts let a missing figure stay distinct from zero.
 */
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Models.DTO.Algo.Bots.Legs
{
    public record BotLegFeedbackDTO : IBotLegFeedback
    {
        /// <summary>
        /// Record equality compares every property, including UpdatedDateTimeUTC, so two snapshots
        /// differing only in timestamp are unequal.
        /// </summary>
        public Guid BotLegGuid { get; set; }
        public decimal FilledQuantityBuysUserCurrency { get; set; }
        public decimal FilledQuantitySellsUserCurrency { get; set; }
        public decimal FilledQuantityBuysDefaultCurrency { get; set; }          // denominated in token
        public decimal FilledQuantitySellsDefaultCurrency { get; set; }         // denominated in token
        public decimal AverageBuyPriceQuote { get; set; }
        public decimal AverageSellPriceQuote { get; set; }
        public bool IsFinishedBuying { get; set; }
        public bool IsFinishedSelling { get; set; }
        public decimal BuyQuantityRemainingUserCurrency { get; set; }
        public decimal SellQuantityRemainingUserCurrency { get; set; }

        /// <summary>
        /// Net open long/short position size in tokens. tokens bought - tokens sold so far. Denominated in the default currency token quantity.
        /// </summary>
        public decimal NetPositionSizeDefaultCurrency { get; set; }
        /// <summary>
        /// Net position average entry price.
        /// </summary>
        public decimal NetPositionAverageEntryPrice { get; set; }
        public decimal RPnLQuoteGrossOfFees { get; set; }
        /// <summary>
        /// Unlike the quote-currency figure above, this one is nullable, so an uncomputed value
        /// need not read as zero.
        /// </summary>
        public decimal? RPnLUserCurrencyGrossOfFees { get; set; }
        public decimal? UPnLQuoteCurrencyGrossOfFeesFromPosition { get; set; }
        /// <summary>
        /// Defaults to an empty string, so readers never see null unless a caller assigns it.
        /// </summary>
        public string PriceUsedForUPnLSource { get; set; } = string.Empty;
        public decimal? PriceUsedForUPnL { get; set; }
        public decimal? UPnLQuoteCurrencyGrossOfFees { get; set; }
        public decimal? UPnLUserCurrencyGrossOfFees { get; set; }
        public decimal? ExchangeFeesPaidInUserCurrency { get; set; }
        public decimal? ExchangeFeesPaidInBasisPoints { get; set; }
        public decimal? MakerPercentage { get; set; }
        public decimal ProfitUserCurrency { get; set; }
        public DateTime UpdatedDateTimeUTC { get; set; }
        /// <summary>
        /// Created at construction so callers can read balance fields without a null check.
        /// </summary>
        public AvailableBalanceDTO AvailableBalance { get; set; } = new();
    }
}
