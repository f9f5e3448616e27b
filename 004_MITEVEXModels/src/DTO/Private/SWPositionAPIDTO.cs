/*
 * Holds the data for one position as a record that is sent and read as JSON through
 * System.Text.Json, with every property mapped to a short numbered key instead of its C# name.
 * Most numeric fields are nullable decimals, so "no value" stays apart from zero. GetDTO gives
 * callers a separate instance to work with, made by a with-expression, and ToString cuts the
 * record's usual property dump down to the symbol and the quantity.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.DTO.Private
{
    /// <summary>
    /// The record passes itself as the type argument of IGetDTO, so GetDTO returns this same record
    /// type and callers need no cast. Being a record, it compares by value, not by reference.
    /// </summary>
    public record SWPositionAPIDTO : CCUserRecord, ISWPositionAPI, IGetDTO<SWPositionAPIDTO>
    {
        #region Properties

        /// <summary>
        /// The JSON keys run from a1 to a69 in the order the properties are declared. Renaming a
        /// property leaves the wire format unchanged. Changing a key string breaks any data written
        /// or read with the old key. A new property needs a key that is not already used.
        /// </summary>
        [JsonPropertyName("a1")]
        public int UniqueId { get; set; }

        [JsonPropertyName("a2")]
        public DateTime LastUpdateTimeUTC { get; set; }

        [JsonPropertyName("a3")]
        public string? AccountName { get; set; }

        [JsonPropertyName("a4")]
        public string? ApiKeyUniqueId { get; set; }

        /// <summary>
        /// Tag is typed as object, so with default options System.Text.Json reads it back as a
        /// JsonElement, not as the type that was first stored in it.
        /// </summary>
        [JsonPropertyName("a5")]
        public object? Tag { get; set; }

        [JsonPropertyName("a6")]
        public string? Id { get; set; }

        [JsonPropertyName("a7")]
        public string? SymbolSW { get; set; }

        [JsonPropertyName("a8")]
        public string? UserCurrency { get; set; }

        /// <summary>
        /// With default serializer options an enum is written as its number, so reordering the
        /// members of PositionSide would change what stored or sent values mean.
        /// </summary>
        [JsonPropertyName("a9")]
        public PositionSide PositionSide { get; set; }

        /// <summary>
        /// The serializer builds the record with its parameterless constructor and then sets only
        /// the keys found in the JSON. If "a10" is missing, this initializer leaves the value at
        /// true rather than false.
        /// </summary>
        [JsonPropertyName("a10")]
        public bool CanCloseAtMarket { get; set; } = true;

        [JsonPropertyName("a11")]
        public decimal QuantityExchange { get; set; }

        [JsonPropertyName("a12")]
        public string? QuantityExchangeUnit { get; set; }

        [JsonPropertyName("a13")]
        public decimal EntryQuantityBaseCurrency { get; set; }

        [JsonPropertyName("a14")]
        public decimal EntryQuantityQuoteCurrency { get; set; }

        [JsonPropertyName("a15")]
        public decimal? EntryQuantityInCurrentUserCurrency { get; set; }

        [JsonPropertyName("a16")]
        public decimal? CurrentValueUserCurrency { get; set; }


        [JsonPropertyName("a17")]
        public string? ExposureCurrency { get; set; }

        [JsonPropertyName("a18")]
        public decimal? ExposureBaseCurrency { get; set; }

        [JsonPropertyName("a19")]
        public decimal? ExposureQuoteCurrency { get; set; }

        [JsonPropertyName("a20")]
        public decimal? ExposureUserCurrency { get; set; }

        [JsonPropertyName("a21")]
        public decimal Delta { get; set; }

        [JsonPropertyName("a22")]
        public MarginMode MarginMode { get; set; }

        [JsonPropertyName("a23")]
        public bool CanEditMarginMode { get; set; }

        [JsonPropertyName("a24")]
        public decimal? Leverage { get; set; }

        [JsonPropertyName("a25")]
        public bool CanEditLeverage { get; set; }

        [JsonPropertyName("a26")]
        public bool CanAdjustMargin { get; set; }

        [JsonPropertyName("a27")]
        public decimal? MaxMarginIncrease { get; set; }

        [JsonPropertyName("a28")]
        public decimal? MaxMarginDecrease { get; set; }

        [JsonPropertyName("a29")]
        public decimal EntryPriceQuoteCurrency { get; set; }

        [JsonPropertyName("a30")]
        public decimal? BreakEvenPriceQuoteCurrency { get; set; }

        [JsonPropertyName("a31")]
        public decimal? MarkPriceQuoteCurrency { get; set; }

        [JsonPropertyName("a32")]
        public decimal? LastPriceQuoteCurrency { get; set; }

        [JsonPropertyName("a33")]
        public decimal? LiquidationPriceQuoteCurrency { get; set; }

        [JsonPropertyName("a34")]
        public decimal? LiquidationPercentageFromMark { get; set; }

        [JsonPropertyName("a35")]
        public decimal? UnrealisedPnLQuoteCurrency { get; set; }

        [JsonPropertyName("a36")]
        public decimal? UnrealisedPnLBaseCurrency { get; set; }

        [JsonPropertyName("a37")]
        public decimal? UnrealisedPnLUserCurrency { get; set; }

        [JsonPropertyName("a38")]
        public decimal? UnrealisedPnLSettlementCurrency { get; set; }

        [JsonPropertyName("a39")]
        public decimal? RealisedPnLQuoteCurrency { get; set; }

        [JsonPropertyName("a40")]
        public decimal? RealisedPnLBaseCurrency { get; set; }

        [JsonPropertyName("a41")]
        public decimal? RealisedPnLUserCurrency { get; set; }

        [JsonPropertyName("a42")]
        public decimal? RealisedPnLSettlementCurrency { get; set; }

        [JsonPropertyName("a43")]
        public decimal? TotalPnLQuoteCurrency { get; set; }

        [JsonPropertyName("a44")]
        public decimal? TotalPnLBaseCurrency { get; set; }

        [JsonPropertyName("a45")]
        public decimal? TotalPnLUserCurrency { get; set; }

        [JsonPropertyName("a46")]
        public decimal? TotalPnLSettlementCurrency { get; set; }

        [JsonPropertyName("a47")]
        public decimal? MarginInitialQuoteCurrency { get; set; }

        [JsonPropertyName("a48")]
        public decimal? MarginInitialBaseCurrency { get; set; }

        [JsonPropertyName("a49")]
        public decimal? MarginInitialUserCurrency { get; set; }

        [JsonPropertyName("a50")]
        public decimal? MarginInitialSettlementCurrency { get; set; }

        [JsonPropertyName("a51")]
        public decimal? MarginMaintenanceQuoteCurrency { get; set; }

        [JsonPropertyName("a52")]
        public decimal? MarginMaintenanceBaseCurrency { get; set; }

        [JsonPropertyName("a53")]
        public decimal? MarginMaintenanceUserCurrency { get; set; }

        [JsonPropertyName("a54")]
        public decimal? MarginMaintenanceSettlementCurrency { get; set; }

        [JsonPropertyName("a55")]
        public decimal? MarginTotalQuoteCurrency { get; set; }

        [JsonPropertyName("a56")]
        public decimal? MarginTotalBaseCurrency { get; set; }

        [JsonPropertyName("a57")]
        public decimal? MarginTotalUserCurrency { get; set; }

        [JsonPropertyName("a58")]
        public decimal? MarginTotalSettlementCurrency { get; set; }

        [JsonPropertyName("a59")]
        public decimal? ROIExchange { get; set; }
        /// <summary>
        /// The attribute still applies to ROMSW below it, even with the blank line in between.
        /// </summary>
        [JsonPropertyName("a60")]

        public decimal? ROMSW { get; set; }
        /// <summary>
        /// The same holds here: "a61" binds to RON.
        /// </summary>
        [JsonPropertyName("a61")]

        public decimal? RON { get; set; }

        [JsonPropertyName("a62")]
        public decimal? AbsoluteEntryQuantityInCurrentUserCurrency { get; set; }

        [JsonPropertyName("a63")]
        public decimal? AbsoluteLiquidationPercentageFromMark { get; set; }

        [JsonPropertyName("a64")]
        public decimal? InstrumentOpenInterest { get; set; }

        [JsonPropertyName("a65")]
        public decimal? PercentageOfOpenInterest { get; set; }

        [JsonPropertyName("a66")]
        public decimal? EntryPriceImpliedVolatility { get; set; }

        [JsonPropertyName("a67")]
        public decimal? Gamma { get; set; }

        [JsonPropertyName("a68")]
        public decimal? Theta { get; set; }

        [JsonPropertyName("a69")]
        public decimal? Vega { get; set; }

        #endregion

        #region Methods

        public SWPositionAPIDTO GetDTO()
        {
            // The with-expression copies the properties declared here member by member. The
            // reference held in Tag is shared between the copy and the original, not cloned.
            return this with { };
        }

        public override string ToString()
        {
            // A null SymbolSW is joined in as empty text. QuantityExchange is formatted in the
            // current culture, so 1.5 shows as "1.5" or "1,5" depending on the machine; for
            // example "SymbolSW: X QuantityExchange: 1.5".
            return "SymbolSW: " + SymbolSW + " QuantityExchange: " + QuantityExchange.ToString();
        }

        #endregion
    }
}
