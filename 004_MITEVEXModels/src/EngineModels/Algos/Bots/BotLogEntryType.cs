/*
 * Categories of bot log entries, covering info, feedback, warnings, exceptions and fills.
 */
namespace MITEVEX.Models.EngineModels.Algos.Bots;

public enum BotLogEntryType
{
    BotInfo,
    BotFeedback,
    TradeFeedback,
    Info,
    Warning,
    Exception,
    NewFill,
    UpdatedFill,
    BotLegFeedback
}
