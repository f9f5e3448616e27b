using MITEVEX.Models.EngineModels;
using MITEVEX.Models.UtilitiesModels;

namespace MITEVEX.Models.Interfaces.Algos.Bots;

public interface IBotFeedback
{
    public Guid BotGuid { get; set; } //not System.Index because impossible to access IBot.UniqueIndex in all instances of NavBoxDTO

    public DateTime UpdatedDateTimeUTC { get; set; }

    public OnlineStatus OnlineStatus { get; set; }

    /// <summary>
    /// Keyed by Guid, the same key type as botLegGuid in IBot.PlaceManualMarketOrderOnBotLeg.
    /// </summary>
    public IDictionary<Guid, AvailableBalanceDTO> BotLegAvailableBalances { get; set; }
}
