/*
 * Carries an account and the exchange chosen with it as event data; both values are set once by
 * the constructor and are read-only afterwards.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.WebService.Models;
using System;


namespace Sandwich.PortfolioManager.Forms
{
    public class ExchangeAccountSelectedEventArgs : EventArgs
    {
        public SandwichManager_Account SelectedAccount { get; private set; }
        public ExchangeName SelectedExchange { get; private set; }

        /// <summary>
        /// Stores both arguments unchanged, so a null account reaches handlers as null.
        /// </summary>
        public ExchangeAccountSelectedEventArgs(SandwichManager_Account account, ExchangeName exchange)
        {
            SelectedAccount = account;
            SelectedExchange = exchange;
        }
    }
    
}
