/*
 * Records a bot leg's update time, unfilled-order flag and creation-time user currency.
 */
namespace MITEVEX.Models.DTO.Algo.Bots.Legs
{
    public record BotLegInfoDTO : IBotLegInfo
    {
        public Guid BotLegGuid { get; set; }
        public DateTime UpdatedDateTimeUTC { get; set; }
        public bool HasUnfilledOrders { get; set; }
        public string UserCurrencyAtCreation { get; set; }
    }
}
