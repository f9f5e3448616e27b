/*
 * Links an exchange's leverage-margin helper to the radio button that represents it.
 */
using MITEVEX.WebService.Models;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms
{
    public class LeverageMarginHelper_Ext : MITEVEX.Engine.Exchanges.LeverageMarginHelper
    {
        /// <summary>
        /// The base gets the exchange; the button is only stored.
        /// </summary>
        public LeverageMarginHelper_Ext(RadioButton rbtn, ExchangeName exchangeName) : base(exchangeName)
        {
            RadioButton = rbtn;
        }

        public RadioButton RadioButton { get; private set; }
    }
}
