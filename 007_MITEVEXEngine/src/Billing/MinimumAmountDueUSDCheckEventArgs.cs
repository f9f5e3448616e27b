/*
 * Event data that gives handlers one flag, fixed when the object is built, saying whether the
 * minimum amount due changed.
 */
using System;

namespace MITEVEX.Engine.Billing
{
    public class MinimumAmountDueUSDCheckEventArgs : EventArgs
    {
        public MinimumAmountDueUSDCheckEventArgs(bool minAmountChanged)
        {
            MinimumAmountDueChanged = minAmountChanged;
        }

        public bool MinimumAmountDueChanged { get; }
    }
}
