/*
 * Whether an order book message is a full snapshot or an incremental update.
 */
namespace MITEVEX.Models.EngineModels;

public enum OrderbookUpdateType
{
    Snapshot,
    Update,
}
