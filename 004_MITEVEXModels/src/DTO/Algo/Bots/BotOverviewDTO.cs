namespace MITEVEX.Models.DTO.Algo.Bots;

/// <summary>
/// Pairs a bot's info with its parameters; the item type of every BotsChangedDTO overview list.
/// </summary>
public class BotOverviewDTO
{
    public BotInfoDTO BotInfo { get; set; }
    public BotParametersDTO BotParameters { get; set; }

    /// <summary>
    /// Default value is 0, used on server as an indicator of whether the object has been serialised, this property value should not be used in clients
    /// </summary>
    public int SerialisedHash { get; set; }
}
