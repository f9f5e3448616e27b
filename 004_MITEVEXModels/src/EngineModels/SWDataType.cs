/*
 * Account data kinds: balances, positions, or orders.
 */
namespace MITEVEX.Models.EngineModels;

public enum SWDataType
{
    Balances,
    Positions,
    Orders
}
