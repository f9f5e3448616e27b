/*
 * Carries a decimal value and a flag to event handlers; both are set once in the constructor and
 * read-only afterwards.
 */
using System;

namespace Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl
{
    public class NumericValueEventArgs : EventArgs
    {
        public decimal GetValue() { return _value; }
        /// <summary>
        /// The private setter leaves handlers able to read the flag but not change it.
        /// </summary>
        public bool ExecuteWithNewValue { get; private set; }

        public NumericValueEventArgs(decimal value, bool executeWithNewValue)
        {
            _value = value;
            ExecuteWithNewValue = executeWithNewValue;
        }

        decimal _value;
    }
}
