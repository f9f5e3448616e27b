/*
 * Whether a position close uses a market order or an algo.
 */
namespace MITEVEX.Models.UIModels.PositionHelperModels;

public enum ClosePositionActionType
{
    Market,
    Algo,
}
