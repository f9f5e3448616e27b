/*
 * Event data carrying an integer token and a ChangeType, both set once in the constructor and
 * read-only afterwards.
 */
using System;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public class ChangeEventArgs : EventArgs
    {
        public ChangeEventArgs(int token, ChangeType type)
        {
            this.Token = token;
            this.Type = type;
        }

        public int Token { get; private set; }
        public ChangeType Type { get; private set; }
    }
}
