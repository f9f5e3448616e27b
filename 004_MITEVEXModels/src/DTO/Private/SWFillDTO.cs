/*
 * Adds exchange identification to the base fill record, with its keys b1 to b4 kept apart from the
 * base's a-keys in the same JSON object.
 */
using Newtonsoft.Json;
using MITEVEX.WebService.Models;
using System.Text.Json.Serialization;


namespace MITEVEX.Models.DTO.Private
{
    [GenerateUpdateMethod(typeof(SWFillDTO))]
    public record SWFillDTO : SWFillAPIDTO, ISWFill, ISWFillAPI, IGetDTO<SWFillDTO>
    {
        [JsonPropertyName("b1")]
        public ExchangeName ExchangeName { get; set; }

        [JsonPropertyName("b2")]
        public ExchangeSite ExchangeSite { get; set; }

        [JsonPropertyName("b3")]
        public ExchangeInstrumentKind ExchangeInstrumentKind { get; set; }

        [JsonPropertyName("b4")]
        public string SymbolExchange { get; set; } = default!;

        /// <summary>
        /// This hides the base GetDTO, but both clone through the record's virtual copy, so either
        /// one returns an SWFillDTO at run time.
        /// </summary>
        public new SWFillDTO GetDTO() =>
        this with { };
    }
}
