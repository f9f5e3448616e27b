/*
 * Event data carrying one algo Guid, set at construction and read-only to outside code.
 */
using System;

namespace Sandwich.PortfolioManager.Forms.Algos
{
    public class AlgoSummaryEventArgs : EventArgs
    {
        public Guid AlgoGuid { get; private set; }
        public AlgoSummaryEventArgs(Guid algoGuid) => AlgoGuid = algoGuid;
    }
}
