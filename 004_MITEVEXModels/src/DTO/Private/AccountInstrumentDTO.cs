using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Private
{
    /// <summary>
    /// Symboldatas that are account-linked. Supplements core Symboldatas, which are exchange-wide
    /// </summary>
    public record AccountInstrumentDTO : Public.SWInstrumentDTO, IAccountInstrument, IGetDTO<AccountInstrumentDTO>
    {
        #region Symboldata fields
        /// <summary>
        /// Can this Symbol be traded by this account?
        /// </summary>
        public bool AccountInstrumentTradeable { get; set; } = true;
        #region HedgeMode Stuff
        /// <summary>
        /// Is this account in Hedge (one-way)
        /// </summary>
        public bool HedgeMode { get; set; } = false;
        /// <summary>
        /// Raw one-way mode might only let the order go through as a buy to open, or sell to close.
        /// </summary>
        public PositionMode PositionMode { get; set; } = PositionMode.Hedge;
        /// <summary>
        /// This symbol can have its HedgeMode userDefined, or can only be used in one mode
        /// </summary>
        public bool CanAdjustHedgeMode { get; set; } = false;
        #endregion

        /// <summary>
        /// The account that this Symboldata is linked to (we don't use user because users can have multiple ApiKeys)
        /// </summary>
        public string ApiKeyUniqueId { get; set; }
        /// <summary>
        /// The maximum order size in base asset
        /// </summary>
        public decimal? MaxPositionQuantity { get; set; } = null;
        /// <summary>
        /// the maximum order size in quote asset
        /// </summary>
        public decimal? MaxPositionValue { get; set; } = null;
        public string MaxPositionValueCurrency { get; set; }
        public MarginMode MarginMode { get; set; }
        /// <summary>
        /// Unlike the two leverage levels, which default to AccountInstrument, margin mode starts
        /// as None.
        /// </summary>
        public AdjustmentLevel MarginModeAdjustmentLevel { get; set; } = AdjustmentLevel.None;
        public decimal? CrossMarginLeverage { get; set; }
        /// <summary>
        /// If this is a crossMarginOnlySymbod, you only need the first (one number). Furthermore you only need step adjustment.
        /// </summary>
        public decimal? IsolatedMarginLeverage { get; set; }
        public AdjustmentLevel CrossMarginLeverageAdjustmentLevel { get; set; } = AdjustmentLevel.AccountInstrument;
        /// <summary>
        /// If this is a crossMarginOnlySymbol, you only need the first (one number). Furthermore you only need step adjustment.
        /// </summary>
        public AdjustmentLevel IsolatedMarginLeverageAdjustmentLevel { get; set; } = AdjustmentLevel.AccountInstrument;

        #endregion

        #region MemberFunctions

        /// <summary>
        /// Explicit interface member, so it is reachable only through an
        /// IGetDTO&lt;AccountInstrumentDTO&gt; reference, not on the record itself.
        /// </summary>
        AccountInstrumentDTO IGetDTO<AccountInstrumentDTO>.GetDTO()
        {
            // with { } makes a shallow copy: value fields are duplicated, but reference-type
            // members of the base still point to the same objects.
            AccountInstrumentDTO newSymbol = this with { };
            return newSymbol;
        }
        #endregion
        /// <summary>
        /// Replaces the record's default ToString, which would list every property, so logs and
        /// displays show only SymbolSW.
        /// </summary>
        public override string ToString() => SymbolSW;
    }

}
