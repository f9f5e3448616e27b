using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// Custom menu tool window for the Binance fee burn (pay fees in BNB). It shows itself, owned
    /// by the window that opens it.
    /// </summary>
    public class frmBinanceFeeBurn : Form
    {
        public frmBinanceFeeBurn(Form parent)
        {
            Text = "Binance Fee Burn";
            StartPosition = FormStartPosition.CenterParent;
            Show(parent);
        }

        /// <summary>
        /// Brings the open window back in front of its owner.
        /// </summary>
        public void ActivateFromParent()
        {
            if (WindowState == FormWindowState.Minimized)
                WindowState = FormWindowState.Normal;
            Activate();
        }
    }
}
