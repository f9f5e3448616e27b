/*
 * Trade action that runs an execution algorithm, with side, volume, reduce-only flag and symbol
 * all read live from the ExecutionAlgoParameters object rather than stored separately. Update
 * writes a new side, total quantity and reduce-only flag into those parameters. For the four
 * clip-based parameter types it first rescales the per-clip size through
 * CalculateNewIndividualOrderOrderQuantity.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.UIModels;

public class AlgoTradeAction : TradeAction
{
    #region Constructors

    public AlgoTradeAction(ExecutionAlgoName algoName, ExecutionAlgoParameters parameters)
    {
        AccountInstrument = parameters.AccountInstrument;
        ApiKeyDTO = parameters.ApiKeyDTO;

        // The exchange name is only taken when the parameters carry a key; otherwise it keeps its
        // default.
        if (parameters.ApiKeyDTO is not null)
            ExchangeName = parameters.ApiKeyDTO.ExchangeName;

        Parameters = parameters;
        AlgoName = algoName;
    }

    public AlgoTradeAction(ExecutionAlgoName algoName, ExecutionAlgoParameters parameters, ApiKeyDTO account, AccountInstrumentDTO accountinstrument)
    {
        AccountInstrument = accountinstrument;
        // Reads account.ExchangeName directly, so this overload needs a non-null account.
        ExchangeName = account.ExchangeName;
        ApiKeyDTO = account;
        Parameters = parameters;
        AlgoName = algoName;
    }

    public AlgoTradeAction(ExecutionAlgoName algoName, ExecutionAlgoParameters parameters, ISWExchange account, AccountInstrumentDTO accountinstrument)
    {
        AccountInstrument = accountinstrument;
        // A null account leaves both ExchangeName and ApiKeyDTO unset, unlike the overload above.
        if (account is not null)
        {
            ExchangeName = account.SWExchangeInfo.KeyDTO.ExchangeName;
            ApiKeyDTO = account.SWExchangeInfo.KeyDTO;
        }
        Parameters = parameters;
        AlgoName = algoName;
    }
    #endregion

    #region Properties
    public ExecutionAlgoName AlgoName { get; private set; }
    public ExecutionAlgoParameters Parameters { get; private set; }
    public override TradeActionType ActionType => TradeActionType.AlgoTradeAction;
    public override BuySell BuySell => Parameters.BuySell;
    public override OrderSide OrderSide => Parameters.OrderSide;
    public override decimal OrderVolume => Parameters.TotalOrderQuantity;
    public override bool ReduceOnly => Parameters.ReduceOnly;
    public override string Type => AlgoName.SeparateOnCapitalLetters();
    public override string SymbolSW => Parameters.SymbolSW;
    #endregion

    public override void Update(UpdateTradeActionParameters updateTradeAction)
    {
        // Computed before the switch so the clip sizes come from the same new total that is stored
        // afterwards.
        decimal newOrderQuantity = updateTradeAction.GetOrderVolumeBasedOnBuySell();

        // Parameter types other than these four keep their clip settings and only receive the
        // side, total and reduce-only changes below.
        switch (Parameters)
        {
            case TimeSliceParams timeSliceParams:
                timeSliceParams.IndividualOrderQuantity = CalculateNewIndividualOrderOrderQuantity(timeSliceParams.IndividualOrderQuantity, timeSliceParams.NumberOfClips, newOrderQuantity);
                break;
            case IcebergParams icebergParams:
                icebergParams.IndividualOrderQuantity = CalculateNewIndividualOrderOrderQuantity(icebergParams.IndividualOrderQuantity, icebergParams.NumberOfClips, newOrderQuantity);
                break;
            case SwarmParams swarmParams:
                swarmParams.IndividualOrderQuantity = CalculateNewIndividualOrderOrderQuantity(swarmParams.IndividualOrderQuantity, swarmParams.NumberOfClips, newOrderQuantity);
                break;
            case ScaleParams scaleParams:
                scaleParams.IndividualOrderQuantity = CalculateNewIndividualOrderOrderQuantity(scaleParams.IndividualOrderQuantity, scaleParams.NumberOfClips, newOrderQuantity);
                break;
        }

        OrderSide newOrderSide = updateTradeAction.GetOrderSide();
        Parameters.OrderSide = newOrderSide;
        Parameters.TotalOrderQuantity = newOrderQuantity;
        // Reduce-only is forced off in hedge mode, whatever the update requests.
        Parameters.ReduceOnly = !updateTradeAction.IsHedgeMode && updateTradeAction.IsReduceOnly;
    }

    private decimal CalculateNewIndividualOrderOrderQuantity(decimal oldClipSize, int oldNumberOfClips, decimal newTotalQty)
    {
        if (oldClipSize == 0)
            throw new Exception("oldClipSize was 0 in CalculateNewIndividualOrderOrderQuantity");

        // The clip count never drops below the old one. Old clip 10 with 5 clips and a new total
        // of 80 gives 8 clips of 10; a new total of 20 gives Round(2) = 2, so 5 clips of 4 remain.
        // Math.Round uses banker's rounding, so a ratio of 2.5 becomes 2.
        int newNumberOfClips = Math.Max(oldNumberOfClips, (int)Math.Round(Math.Abs(newTotalQty) / Math.Abs(oldClipSize)));

        // Reached only when the old clip count is zero or less and the ratio also rounds to zero.
        if (newNumberOfClips == 0)
            throw new Exception("newNumberOfClips was 0 in CalculateNewIndividualOrderOrderQuantity");

        // The result keeps the sign of newTotalQty, since only the clip count uses absolute
        // values.
        return newTotalQty / newNumberOfClips;
    }
}
