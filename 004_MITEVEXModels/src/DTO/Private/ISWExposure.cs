using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Private
{
    // these are instrument specific. Exchanges like Binance calculate margin and cash at account level, so we need to allocate to each to be clear on target margin and allocate sensibly
    public interface ISWExposure 
    {

        #region key identifiers

        // where the instrument is located
        public ExchangeName ExchangeName { get; set; }
        public ExchangeSite ExchangeSite { get; set; }
        public string AccountName { get; set; }
        public string ApiKeyUniqueId { get; set; }

        public ExchangeInstrumentKind ExchangeInstrumentKind { get; set; }    // what type of instrument
        /// <summary>
        /// These sit inside the key identifiers, so one symbol can have several exposures that
        /// differ by side or data type.
        /// </summary>
        public PositionSide PositionSide { get; set; }
        public SWDataType DataType { get; set; }

        // Symbol
        public string SymbolSW { get; set; }
        public string SymbolExchange { get; set; }

        public string Coin { get; set; }
        public string Underlying { get; set; }
        #endregion

        /// <summary>
        /// Component figures from wallet balance, UPnL, NAV and positions, next to
        /// Effective_Exposure. They are non-nullable and default to 0.
        /// </summary>
        public decimal EE_FromWalletBalance { get; set; }
        public decimal EE_FromUPnL { get; set; }
        public decimal EE_FromNAV { get; set; }
        public decimal EE_FromPositions { get; set; }
        public decimal Effective_Exposure { get; set; }



        // User Currency Values
        public string UserCurrency { get; set; }
        /// <summary>
        /// The _UC values are nullable versions in UserCurrency. They can be null while the plain
        /// values above still hold numbers.
        /// </summary>
        public decimal? EE_FromWalletBalance_UC { get; set; }
        public decimal? EE_FromUPnL_UC { get; set; }
        public decimal? EE_FromNAV_UC { get; set; }
        public decimal? EE_FromPositions_UC { get; set; }
        public decimal? Effective_Exposure_UC { get; set; }


        public CoinClassification Classification { get; set; }
        /// <summary>
        /// Nullable, so it may be unset even when Effective_Exposure has a value.
        /// </summary>
        public decimal? Perc_EE { get; set; }
    }
}
