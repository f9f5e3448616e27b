/*
 * Trade feedback text for one bot leg at a UTC time; text defaults to empty.
 */
namespace MITEVEX.Models.DTO.Algo.Bots;

public record BotTradeFeedbackDTO
{
    public Guid BotGuid { get; set; }
    public Guid BotLegGuid { get; set; }
    public DateTime DateTimeUTC { get; set; }
    public string TradeFeedback { get; set; } = string.Empty;
}
