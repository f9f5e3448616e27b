/*
 * Event data carrying an algo's Guid and a ForceShow flag, which stays true unless the
 * two-argument constructor sets it to false.
 */
using System;

namespace Sandwich.PortfolioManager.Forms.Algos;

public class AlgoGridEventArgs : EventArgs
{
    public Guid AlgoGuid
    {
        get;
        init;
    }

    public bool ForceShow
    {
        get;
        private set;
    } = true;

    public AlgoGridEventArgs(Guid algoGuid) => AlgoGuid = algoGuid;
    /// <summary>
    /// Chains to the one-argument constructor to set AlgoGuid, then replaces the default ForceShow
    /// value.
    /// </summary>
    public AlgoGridEventArgs(Guid algoGuid, bool forceShow)
        : this(algoGuid) => ForceShow = forceShow;
}
