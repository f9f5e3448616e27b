/*
 * Event data carrying only the Guid of one algo, set by the constructor and read-only to callers.
 */
using MITEVEX.Engine.Managers;
using System.Collections.Concurrent;
using static System.Security.Cryptography.ECDsa;

namespace Sandwich.PortfolioManager.Forms.Algos;

public class AlgoSummaryEventArgs : EventArgs
{
    public Guid AlgoGuid { get; private set; }

    public AlgoSummaryEventArgs(Guid algoGuid)
    {
        AlgoGuid = algoGuid;
    }
}
