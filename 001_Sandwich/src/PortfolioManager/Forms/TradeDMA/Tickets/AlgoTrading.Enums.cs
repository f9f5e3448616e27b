/*
 * Algo ticket choices: how much randomness to apply, and whether orders are taker, maker or a mix.
 */
using System.Windows.Forms;
using Sandwich.Forms;
using MITEVEX.Models;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    public enum RandomnessLevel
    {
        None,
        Little,
        Moderate,
        Significant
    }

    public enum AlgoOrderType
    {
        Taker,
        Maker,
        Mix,
    }
}
