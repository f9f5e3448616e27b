/*
 * Describes a bot's identity, origin, lifecycle timestamps, state and trade flags as settable
 * properties, so implementations can be filled and read as plain data records.
 */
using MITEVEX.Models.EngineModels.Algos.Bots;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.Interfaces.Algos.Bots;

public interface IBotInfo
{
    public DateTime InfoDateTimeUTC { get; set; }
    public Guid BotGuid { get; set; }
    public OrderCreationSource CreationSource { get; set; }
    public BotName BotName { get; set; }
    public DateTime ConstructedUTC { get; set; }
    /// <summary>
    /// Nullable, unlike ConstructedUTC, so a bot can report no value for these three timestamps.
    /// </summary>
    public DateTime? CreatedUTC { get; set; }
    public DateTime? StartedUTC { get; set; }
    public DateTime? EndedUTC { get; set; }
    public BotState State { get; set; }
    public BotStopReason BotStopReason { get; set; }
    public BotDisplayState DisplayState { get; set; }
    public int MaxNumberOfItemsInFeedbackSnapshots { get; set; }
    public bool ThereWereManualTrades { get; set; }
    public bool ThereWereRebalancingTrades { get; set; }
}
