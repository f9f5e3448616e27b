/*
 * Algo ticket contract that adds the algo name and a per-side parameter builder. The builder
 * returns success with the parameters or an error message.
 */
using MITEVEX.Models;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public interface IAlgoTrading : ITradingBase , IDMASelection
    {
        ExecutionAlgoName AlgoName { get; }
        bool ConstructExecutionAlgoParameters(OrderSide side , out ExecutionAlgoParameters prms , out string errorMessage);
    }
}
