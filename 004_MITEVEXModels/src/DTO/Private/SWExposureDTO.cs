/*
 * Holds one exposure row as a mutable record: the exchange, account, instrument and symbols it
 * belongs to, four source-specific exposure figures beside an overall one, the same figures in a
 * user currency, a classification, a percentage and an integer identifier.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Private
{
    [GenerateUpdateMethod(typeof(SWExposureDTO))]
    public record SWExposureDTO : ISWExposure, IHasUniqueIdentifier
    {
        public ExchangeName ExchangeName { get; set; }
        public ExchangeSite ExchangeSite { get; set; }
        public string AccountName { get; set; }
        public string ApiKeyUniqueId { get; set; }
        public ExchangeInstrumentKind ExchangeInstrumentKind { get; set; }
        public PositionSide PositionSide { get; set; }
        public SWDataType DataType { get; set; }
        public string SymbolSW { get; set; }
        public string SymbolExchange { get; set; }

        public string Coin { get; set; }

        public string Underlying { get; set; }
        public decimal EE_FromWalletBalance { get; set; }
        public decimal EE_FromUPnL { get; set; }
        public decimal EE_FromNAV { get; set; }
        public decimal EE_FromPositions { get; set; }
        public decimal Effective_Exposure { get; set; }
        public string UserCurrency { get; set; }
        /// <summary>
        /// These user-currency figures are nullable, unlike the base figures above, so a row can
        /// exist without any converted value.
        /// </summary>
        public decimal? EE_FromWalletBalance_UC { get; set; }
        public decimal? EE_FromUPnL_UC { get; set; }
        public decimal? EE_FromNAV_UC { get; set; }
        public decimal? EE_FromPositions_UC { get; set; }
        public decimal? Effective_Exposure_UC { get; set; }
        public CoinClassification Classification { get; set; }
        public decimal? Perc_EE { get; set; }
        /// <summary>
        /// This is settable like every other property, so nothing here keeps it unique, and record
        /// equality compares it along with all the other values.
        /// </summary>
        public int UniqueId { get; set; }
    }
}
