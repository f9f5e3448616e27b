/*
 * Contract for basic bot leg status, keyed by the leg's Guid.
 */
namespace MITEVEX.Models.DTO.Algo.Bots.Legs;

public interface IBotLegInfo
{
    Guid BotLegGuid { get; set; }
    DateTime UpdatedDateTimeUTC { get; set;}
    bool HasUnfilledOrders { get; set; }
    string UserCurrencyAtCreation { get; set; }
}
