/*
 * Base parameter record for a bot leg, naming the leg and the API key, exchange, site and symbol
 * it trades on.
 */
using System.Text.Json.Serialization;
using MITEVEX.Models.DTO.Algo.Bots.Spreader.Legs;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Algo.Bots.Legs
{
    /// <summary>
    /// With System.Text.Json polymorphism, an AnchorLegParameterDTO serialized as this base type
    /// carries the "AnchorLegParameter" discriminator, so it deserializes back as the derived type.
    /// </summary>
    [JsonDerivedType(typeof(AnchorLegParameterDTO), typeDiscriminator: "AnchorLegParameter")]
    public record BotLegParameterDTO
    {
        public Guid BotLegGuid { get; set; }
        public string ApiKeyUniqueId { get; set; }
        public ExchangeName ExchangeName { get; set; }
        public ExchangeSite ExchangeSite { get; set; }
        public string SymbolSW { get; set; }
        public string LegName { get; set; } = "";
    }
}
