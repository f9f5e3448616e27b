/*
 * None is 0, so an unset BuySell reads as None rather than as a side.
 */
namespace MITEVEX.Models.EngineModels
{
    public enum BuySell
    {
        None,
        Buy,
        Sell,
    }
}
