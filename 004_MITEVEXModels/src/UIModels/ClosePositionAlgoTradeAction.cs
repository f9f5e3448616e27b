/*
 * Algo trade action tied to the position it closes, reporting its own action type.
 */
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels.Algos.Execution;

namespace MITEVEX.Models.UIModels;

public class ClosePositionAlgoTradeAction : AlgoTradeAction
{
    #region Constructors
    public ClosePositionAlgoTradeAction(ExecutionAlgoName algoName, ExecutionAlgoParameters parameters, SWPositionDTO position) : base(algoName, parameters)
    {
        Position = position;
    }

    /// <summary>
    /// Rebuilds from the source action's AlgoName and Parameters only, so the key and exchange come
    /// from those parameters rather than from the source action's own fields.
    /// </summary>
    public ClosePositionAlgoTradeAction(AlgoTradeAction algoTradeAction, SWPositionDTO position) : this(algoTradeAction.AlgoName, algoTradeAction.Parameters, position)
    {
    }
    #endregion
    public override TradeActionType ActionType => TradeActionType.ClosePositionAlgoTradeAction;
    public SWPositionDTO Position { get; private set; }
}
