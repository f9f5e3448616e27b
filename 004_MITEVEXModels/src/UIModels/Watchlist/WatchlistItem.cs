/*
 * A watchlist row that merges several sources into one object: a favourite, an instrument DTO with
 * the user's currency, trade metadata, and prices. Each Update overload copies only its own fields
 * and returns true if any field changed. The favourite and instrument overloads both route the
 * shared display fields through one private overload. The price overload keeps the previous
 * distinct last price alongside the current one.
 */
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.UIModels.Watchlist
{
    public class WatchlistItem : IHasUniqueIdentifier, IRequiredInstrumentPropertiesForSymbolDisplay
    {
        /// <summary>
        /// Private setters mean only the Update overloads change state; InstrumentKind is the one
        /// publicly settable property.
        /// </summary>
        public int UniqueId { get; private set; }
        public ExchangeName ExchangeName { get; private set; }
        public ExchangeSite ExchangeSite { get; private set; }
        /// <summary>
        /// Stays None until an instrument DTO update supplies a kind.
        /// </summary>
        public ExchangeInstrumentKind ExchangeInstrumentKind { get; private set; } = ExchangeInstrumentKind.None;
        public string? SymbolSW { get; private set; }
        public string? SymbolExchange { get; private set; }
        public InstrumentKind InstrumentKind { get; set; }
        public string? UserCurrency { get; private set; }
        public string? BaseCurrency { get; private set; }
        public string? SWDisplayBaseCurrency { get; private set; }
        public string? DefaultQuantityCurrency { get; private set; }
        public string? QuoteCurrency { get; private set; }
        public string? SettlementCurrency { get; private set; }
        public DateTime? ExpiryDateTime { get; private set; }
        public OptionKind OptionKind { get; private set; }
        public decimal? StrikePrice { get; private set; }
        public decimal? LastPrice { get; private set; }
        public decimal? PreviousLastPrice { get; private set; }
        public decimal? MarkPrice { get; private set; }
        public decimal? IndexPrice { get; private set; }
        public decimal? Change24Hr { get; private set; }
        public decimal? High24Hr { get; private set; }
        public decimal? Low24Hr { get; private set; }
        public decimal? Volume24HrInDefaultCurrency { get; private set; }
        public decimal? OpenInterestInDefaultCurrency { get; private set; }
        public decimal? Volume24HrInUserCurrency { get; private set; }
        public decimal? OpenInterestInUserCurrency { get; private set; }
        public decimal? FundingRate { get; private set; }
        public decimal? FundingAPR { get; private set; }
        public DateTime? FundingTime { get; private set; }
        public decimal? ContinuouslyCompoundedImpliedFundingCostPerYear { get; private set; }
        public decimal? ImpliedFundingCostEIR { get; private set; }

        public WatchlistItem() { }

        public WatchlistItem(FavouriteItem favouriteItem) : this()
        {
            Update(favouriteItem);
        }

        /// <summary>
        /// Only this overload sets UniqueId, ExchangeSite, SymbolSW and SymbolExchange. The
        /// favourite's Site maps to ExchangeSite, and currency and market data are left untouched.
        /// </summary>
        public bool Update(FavouriteItem favouriteItem)
        {
            // The cast selects the private shared overload; without it, overload resolution would
            // pick this same method and recurse endlessly.
            bool isChanged = Update(favouriteItem as IRequiredInstrumentPropertiesForSymbolDisplay);

            if (UniqueId != favouriteItem.UniqueId)
            {
                UniqueId = favouriteItem.UniqueId;
                isChanged = true;
            }

            if (ExchangeSite != favouriteItem.Site)
            {
                ExchangeSite = favouriteItem.Site;
                isChanged = true;
            }

            if (SymbolSW != favouriteItem.SymbolSW)
            {
                SymbolSW = favouriteItem.SymbolSW;
                isChanged = true;
            }

            if (SymbolExchange != favouriteItem.SymbolExchange)
            {
                SymbolExchange = favouriteItem.SymbolExchange;
                isChanged = true;
            }
            return isChanged;
        }

        /// <summary>
        /// Fills the fields a favourite lacks: exchange instrument kind, user currency and default
        /// quantity currency. Identity and symbol fields are not touched here.
        /// </summary>
        public bool Update(SWInstrumentDTO dto, string newUserCurrency)
        {
            bool isChanged = Update(dto as IRequiredInstrumentPropertiesForSymbolDisplay);

            if (ExchangeInstrumentKind != dto.ExchangeInstrumentKind)
            {
                ExchangeInstrumentKind = dto.ExchangeInstrumentKind;
                isChanged = true;
            }

            if (UserCurrency != newUserCurrency)
            {
                UserCurrency = newUserCurrency;
                isChanged = true;
            }

            // Recomputed from the DTO on every call and compared like the stored fields.
            string newDefaultQuantityCurrency = dto.GetDefaultQuantityCurrency();

            if (DefaultQuantityCurrency != newDefaultQuantityCurrency)
            {
                DefaultQuantityCurrency = newDefaultQuantityCurrency;
                isChanged = true;
            }
            return isChanged;
        }

        /// <summary>
        /// Copies 24-hour statistics and funding figures. The funding properties take the DTO's
        /// predicted values, and FundingTime holds the predicted funding time in UTC.
        /// </summary>
        public bool Update(SWTradeMetadatumDTO dto)
        {
            bool isChanged = false;
            if (Change24Hr != dto.Change24Hr)
            {
                Change24Hr = dto.Change24Hr;
                isChanged = true;
            }

            if (High24Hr != dto.High24Hr)
            {
                High24Hr = dto.High24Hr;
                isChanged = true;
            }

            if (Low24Hr != dto.Low24Hr)
            {
                Low24Hr = dto.Low24Hr;
                isChanged = true;
            }

            if (Volume24HrInDefaultCurrency != dto.Volume24HrInDefaultCurrency)
            {
                Volume24HrInDefaultCurrency = dto.Volume24HrInDefaultCurrency;
                isChanged = true;
            }

            if (OpenInterestInDefaultCurrency != dto.OpenInterestInDefaultCurrency)
            {
                OpenInterestInDefaultCurrency = dto.OpenInterestInDefaultCurrency;
                isChanged = true;
            }

            if (Volume24HrInUserCurrency != dto.Volume24HrInUserCurrency)
            {
                Volume24HrInUserCurrency = dto.Volume24HrInUserCurrency;
                isChanged = true;
            }

            if (OpenInterestInUserCurrency != dto.OpenInterestInUserCurrency)
            {
                OpenInterestInUserCurrency = dto.OpenInterestInUserCurrency;
                isChanged = true;
            }

            if (FundingRate != dto.PredictedFundingRate)
            {
                FundingRate = dto.PredictedFundingRate;
                isChanged = true;
            }

            if (FundingAPR != dto.PredictedFundingAPR)
            {
                FundingAPR = dto.PredictedFundingAPR;
                isChanged = true;
            }

            if (FundingTime != dto.PredictedFundingTimeUTC)
            {
                FundingTime = dto.PredictedFundingTimeUTC;
                isChanged = true;
            }

            if (ContinuouslyCompoundedImpliedFundingCostPerYear != dto.ContinuouslyCompoundedImpliedFundingCostPerYear)
            {
                ContinuouslyCompoundedImpliedFundingCostPerYear = dto.ContinuouslyCompoundedImpliedFundingCostPerYear;
                isChanged = true;
            }

            if (ImpliedFundingCostEIR != dto.ImpliedFundingCostEIR)
            {
                ImpliedFundingCostEIR = dto.ImpliedFundingCostEIR;
                isChanged = true;
            }
            return isChanged;
        }

        /// <summary>
        /// Mark and index prices are copied directly. Only LastPrice keeps history.
        /// </summary>
        public bool Update(SWPriceDTO dto)
        {
            bool isChanged = false;
            // On a change, the old last price shifts into PreviousLastPrice before being
            // overwritten. For example, from null a price of 100 leaves the previous value null,
            // then a price of 101 sets previous to 100. A repeated 101 changes nothing, so
            // PreviousLastPrice holds the last distinct price rather than the last tick.
            if (LastPrice != dto.LastPrice)
            {
                if (PreviousLastPrice != LastPrice)
                {
                    PreviousLastPrice = LastPrice;
                }
                LastPrice = dto.LastPrice;
                isChanged = true;
            }

            if (MarkPrice != dto.MarkPrice)
            {
                MarkPrice = dto.MarkPrice;
                isChanged = true;
            }

            if (IndexPrice != dto.IndexPrice)
            {
                IndexPrice = dto.IndexPrice;
                isChanged = true;
            }
            return isChanged;
        }

        /// <summary>
        /// Copies nine display fields common to favourites and instrument DTOs and reports whether
        /// any differed. Symbols and UniqueId are left to the calling overloads.
        /// </summary>
        private bool Update(IRequiredInstrumentPropertiesForSymbolDisplay symbolDisplay)
        {
            bool isChanged = false;
            if (ExchangeName != symbolDisplay.ExchangeName)
            {
                ExchangeName = symbolDisplay.ExchangeName;
                isChanged = true;
            }

            if (InstrumentKind != symbolDisplay.InstrumentKind)
            {
                InstrumentKind = symbolDisplay.InstrumentKind;
                isChanged = true;
            }

            if (BaseCurrency != symbolDisplay.BaseCurrency)
            {
                BaseCurrency = symbolDisplay.BaseCurrency;
                isChanged = true;
            }

            if (SWDisplayBaseCurrency != symbolDisplay.SWDisplayBaseCurrency)
            {
                SWDisplayBaseCurrency = symbolDisplay.SWDisplayBaseCurrency;
                isChanged = true;
            }

            if (QuoteCurrency != symbolDisplay.QuoteCurrency)
            {
                QuoteCurrency = symbolDisplay.QuoteCurrency;
                isChanged = true;
            }

            if (SettlementCurrency != symbolDisplay.SettlementCurrency)
            {
                SettlementCurrency = symbolDisplay.SettlementCurrency;
                isChanged = true;
            }

            if (ExpiryDateTime != symbolDisplay.ExpiryDateTime)
            {
                ExpiryDateTime = symbolDisplay.ExpiryDateTime;
                isChanged = true;
            }

            if (OptionKind != symbolDisplay.OptionKind)
            {
                OptionKind = symbolDisplay.OptionKind;
                isChanged = true;
            }

            if (StrikePrice != symbolDisplay.StrikePrice)
            {
                StrikePrice = symbolDisplay.StrikePrice;
                isChanged = true;
            }
            return isChanged;
        }
    }
}
