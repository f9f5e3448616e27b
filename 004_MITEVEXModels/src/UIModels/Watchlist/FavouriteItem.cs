/*
 * Holds the instrument fields a watchlist favourite needs for symbol display, copied from an
 * SWInstrumentDTO. Update compares each field with the DTO, overwrites the ones that differ and
 * reports whether any of the thirteen fields changed. UniqueId is taken from the DTO's HashCode,
 * and Site from its ExchangeSite. The parameterless constructor leaves every property at its
 * default.
 */
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.UIModels.Watchlist
{
    public class FavouriteItem : IHasUniqueIdentifier, IRequiredInstrumentPropertiesForSymbolDisplay
    {
        public FavouriteItem() { }

        public FavouriteItem(SWInstrumentDTO instrumentDTO)
        {
            // A freshly built item has nothing to compare against, so the change flag is
            // discarded.
            _ = Update(instrumentDTO);
        }

        public int UniqueId { get; set; }
        public string? SymbolSW { get; set; }
        public string? SymbolExchange { get; set; }
        public ExchangeName ExchangeName { get; set; }
        public ExchangeSite Site { get; set; }
        public string? BaseCurrency { get; set; }
        public string? SWDisplayBaseCurrency { get; set; }
        public string? QuoteCurrency { get; set; }
        public InstrumentKind InstrumentKind { get; set; }
        public string? SettlementCurrency { get; set; }
        public DateTime? ExpiryDateTime { get; set; }
        public OptionKind OptionKind { get; set; }
        public decimal? StrikePrice { get; set; }

        /// <summary>
        /// Comparisons use !=, so strings compare by value, and nullable fields count a switch
        /// between null and a value as a change. Calling Update twice with the same DTO returns
        /// true and then false.
        /// </summary>
        public bool Update(SWInstrumentDTO instrumentDTO)
        {
            bool isChanged = false;
            // Identity follows the DTO: UniqueId is overwritten like any other field whenever
            // HashCode differs.
            if (UniqueId != instrumentDTO.HashCode)
            {
                UniqueId = instrumentDTO.HashCode;
                isChanged = true;
            }

            if (SymbolSW != instrumentDTO.SymbolSW)
            {
                SymbolSW = instrumentDTO.SymbolSW;
                isChanged = true;
            }

            if (SymbolExchange != instrumentDTO.SymbolExchange)
            {
                SymbolExchange = instrumentDTO.SymbolExchange;
                isChanged = true;
            }

            if (ExchangeName != instrumentDTO.ExchangeName)
            {
                ExchangeName = instrumentDTO.ExchangeName;
                isChanged = true;
            }

            if (Site != instrumentDTO.ExchangeSite)
            {
                Site = instrumentDTO.ExchangeSite;
                isChanged = true;
            }

            if (BaseCurrency != instrumentDTO.BaseCurrency)
            {
                BaseCurrency = instrumentDTO.BaseCurrency;
                isChanged = true;
            }

            if (SWDisplayBaseCurrency != instrumentDTO.SWDisplayBaseCurrency)
            {
                SWDisplayBaseCurrency = instrumentDTO.SWDisplayBaseCurrency;
                isChanged = true;
            }

            if (QuoteCurrency != instrumentDTO.QuoteCurrency)
            {
                QuoteCurrency = instrumentDTO.QuoteCurrency;
                isChanged = true;
            }

            if (InstrumentKind != instrumentDTO.InstrumentKind)
            {
                InstrumentKind = instrumentDTO.InstrumentKind;
                isChanged = true;
            }

            if (SettlementCurrency != instrumentDTO.SettlementCurrency)
            {
                SettlementCurrency = instrumentDTO.SettlementCurrency;
                isChanged = true;
            }

            if (ExpiryDateTime != instrumentDTO.ExpiryDateTime)
            {
                ExpiryDateTime = instrumentDTO.ExpiryDateTime;
                isChanged = true;
            }

            if (OptionKind != instrumentDTO.OptionKind)
            {
                OptionKind = instrumentDTO.OptionKind;
                isChanged = true;
            }

            // Decimal equality ignores scale, so a strike moving from 1.0 to 1.00 is neither
            // copied nor reported as a change.
            if (StrikePrice != instrumentDTO.StrikePrice)
            {
                StrikePrice = instrumentDTO.StrikePrice;
                isChanged = true;
            }
            return isChanged;
        }
    }
}
