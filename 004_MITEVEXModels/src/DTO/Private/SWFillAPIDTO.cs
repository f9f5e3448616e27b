/*
 * Holds one trade fill as a record whose properties System.Text.Json writes under the short keys
 * a1 to a18 instead of the property names, so any JSON reader or writer must use those keys.
 * GetDTO is the only method and returns a member-wise copy.
 */
using MITEVEX.Models.EngineModels;
using System;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.DTO.Private
{
    public record SWFillAPIDTO : IGetDTO<SWFillAPIDTO>, ISWFillAPI
    {
        /// <summary>
        /// As a record property this takes part in the generated value equality, alongside every
        /// other property.
        /// </summary>
        [JsonPropertyName("a1")]
        public int HashCode { get; set; }

        [JsonPropertyName("a2")]
        public string AccountName { get; set; } = default!;

        [JsonPropertyName("a3")]
        public string ApiKeyUniqueId { get; set; } = default!;

        /// <summary>
        /// Declared as object, so System.Text.Json writes the runtime value's contents but reads it
        /// back as a JsonElement, not the original type.
        /// </summary>
        [JsonPropertyName("a4")]
        public object Tag { get; set; } = default!;

        [JsonPropertyName("a5")]
        public Guid SourceGuid { get; set; }

        [JsonPropertyName("a6")]
        public string Id { get; set; } = default!;

        [JsonPropertyName("a7")]
        public string OrderId { get; set; } = default!;

        [JsonPropertyName("a8")]
        public string ClientOrderId { get; set; } = default!;

        [JsonPropertyName("a9")]
        public string SymbolSW { get; set; } = default!;

        [JsonPropertyName("a10")]
        public BuySell BuySell { get; set; }

        [JsonPropertyName("a11")]
        public string UserCurrency { get; set; } = default!;

        [JsonPropertyName("a12")]
        public decimal FilledQuantity { get; set; }

        [JsonPropertyName("a13")]
        public decimal FilledQuantityQuote { get; set; }

        [JsonPropertyName("a14")]
        public decimal? FilledQuantityUserCurrency { get; set; }

        [JsonPropertyName("a15")]
        public string QuantityExchangeUnit { get; set; } = default!;

        [JsonPropertyName("a16")]
        public decimal Price { get; set; }

        [JsonPropertyName("a17")]
        public DateTime ExecutionTimeUTC { get; set; }

        [JsonPropertyName("a18")]
        public bool? IsMaker { get; set; }

        /// <summary>
        /// The with-expression clones through the record's virtual copy, so reference-typed values
        /// such as Tag are shared with the original, not duplicated.
        /// </summary>
        public SWFillAPIDTO GetDTO() =>
        this with { };
    }
}
