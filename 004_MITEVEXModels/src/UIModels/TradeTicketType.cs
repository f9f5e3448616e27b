/*
 * Ticket kinds: None 0, plain Limit and Market, then algo types and QuickTrade.
 */
namespace MITEVEX.Models.UIModels;

public enum TradeTicketType
{
    None,
    Limit,
    Market,
    SmartTWAP,
    AdaptiveChase,
    LimitChase,
    WickCatcher,
    Iceberg,
    Scale,
    TimeSlice,
    POV,
    Swarm,
    QuickTrade,
}
