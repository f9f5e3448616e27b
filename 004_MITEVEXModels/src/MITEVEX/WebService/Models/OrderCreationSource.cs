/*
 * Bit flags recording where an order came from, stored as ulong so that sources can be combined.
 */
namespace MITEVEX.WebService.Models;

[Flags]
public enum OrderCreationSource : ulong
{
    None = 0UL,

    /// <summary>
    /// Each member owns one bit, so values combine with |; for example AlgoManager | Scale is 8 +
    /// 65536 = 65544.
    /// </summary>
    Tester = 1UL << 0,
    DMA = 1UL << 1,
    QuickTrade = 1UL << 2,
    AlgoManager = 1UL << 3,
    HistoricAlgo = 1UL << 4,
    Cli = 1UL << 5,
    Automations = 1UL << 6,
    Orders = 1UL << 7,
    Positions = 1UL << 8,
    API = 1UL << 9,
    BotFather = 1UL << 10,
    DOM = 1UL << 11,

    // Algos
    AdaptiveChase = 1UL << 12,
    Iceberg = 1UL << 13,
    LimitChase = 1UL << 14,
    POV = 1UL << 15,
    Scale = 1UL << 16,
    SmartTWAP = 1UL << 17,
    Swarm = 1UL << 18,
    TheBusyBastard = 1UL << 19,
    TimeSlice = 1UL << 20,
    WickCatcher = 1UL << 21,

    Spreader = 1UL << 22,
    BasketTrader = 1UL << 23,
    Desktop = 1UL << 24,
    Sandwich = 1UL << 25,
}
