/*
 * Order sides: plain buy and sell, plus open and close for long and short.
 */
namespace MITEVEX.Models.EngineModels;

public enum OrderSide
{
    None,
    Buy,
    Sell,
    OpenLong,
    CloseLong,
    OpenShort,
    CloseShort
}
