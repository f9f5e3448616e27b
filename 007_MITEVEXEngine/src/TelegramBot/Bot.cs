/*
 * Defines data-only types used by the Telegram bot: an account key, a favourite symbol mapping,
 * and balance, position and order records. None has methods or validation, so every property holds
 * whatever value is assigned, and non-nullable strings still start as null until set.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;


namespace MITEVEX.Engine.TelegramBot
{
    public class TelegramSandwichKey
    {
        public string AccountID { get; set; }
        public string AccountName { get; set; }
        public ExchangeName Exchange { get; set; }
    }

    public class TelegramFavourite
    {
        public ExchangeName Exchange { get; set; }
        public string SymbolSW { get; set; }
        public string SymbolExchange { get; set; }     
    }

    public class TelegramBalance
    {
        public ExchangeInstrumentKind ExchangeInstrumentKind { get; set; }
        public ExchangeName ExchangeName { get; set; }
        public ExchangeSite ExchangeSite { get; set; }
        public string AccountName { get; set; }
        public string ApiKeyUniqueId { get; set; }
        public string BaseCurrency { get; set; }
        /// <summary>
        /// Non-nullable, unlike UserCurrency_NAV, so an unassigned value reads as zero rather than
        /// null, and the two cannot be told apart.
        /// </summary>
        public decimal BaseCurrency_NAV { get; set; }
        public decimal? UserCurrency_NAV { get; set; }
        public string CoinGeckoSymbol { get; set; }
        public string Network { get; set; }
        public string AppName { get; set; }

        /// <summary>
        /// Declared nullable, unlike BaseCurrency beside it, so readers should handle it being
        /// unset.
        /// </summary>
        public string? BaseCurrencyToDisplay { get; set; }        
        public string ExchangeInstrumentKindToDisplay { get; set; }        
    }

    public class TelegramPosition
    {
        public ExchangeSite ExchangeSite { get; set; }
        public ExchangeName ExchangeName { get; set; }
        public string SymbolExchange { get; set; }
        public string QuoteCurrency { get; set; }
        /// <summary>
        /// A value type, so it defaults to zero when not assigned, while the entry and mark figures
        /// below use null for absent values.
        /// </summary>
        public decimal QuantityExchange { get; set; }
        public string QuantityExchangeUnit { get; set; }
        public decimal? EntryQuantityInCurrentUserCurrency { get; set; }
        public decimal EntryPriceQuoteCurrency { get; set; }
        public decimal? MarkPriceQuoteCurrency { get; set; }
        public decimal? LiquidationPercentageFromMark { get; set; }
        public decimal? UnrealisedPnLUserCurrency { get; set; }
        public decimal? AbsoluteLiquidationPercentageFromMark { get; set; }
        public decimal? AbsoluteEntryQuantityInCurrentUserCurrency { get; set; }
    }
    
    public class TelegramOrder
    {
        public ExchangeName ExchangeName { get; set; }
        public ExchangeSite ExchangeSite { get; set; }
        public string SymbolExchange { get; set; }
        public string QuoteCurrency { get; set; }
        public decimal QuantityExchange { get; set; }
        public string QuantityExchangeUnit { get; set; }
        public decimal? Price { get; set; }
        /// <summary>
        /// Nullable, unlike QuantityExchange, so null marks an unknown fill as distinct from a zero
        /// fill.
        /// </summary>
        public decimal? FilledQuantity { get; set; }       
        public BuySell BuySell { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Three states: true, false, or null when it was never set.
        /// </summary>
        public bool? ExecutionAlgoOrder { get; set; }
    }   
}
