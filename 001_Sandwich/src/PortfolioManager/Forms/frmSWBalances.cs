using Sandwich.Forms;
using Sandwich.Theming;
using WeifenLuo.WinFormsUI.Docking;

namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// The Balances window of the Portfolio menu: the balances table docked in a tab. The table
    /// follows DOM_Balances itself.
    /// </summary>
    public class frmSWBalances : DockContent, IIconProvider
    {
        private readonly swBalancesTable swBalancesTable1;

        public frmSWBalances()
        {
            swBalancesTable1 = new swBalancesTable { Dock = DockStyle.Fill, Name = "swBalancesTable" };
            Controls.Add(swBalancesTable1);
            Name = "frmSWBalances";
            Text = "Balances";
            BackColor = ThemeColors.FRM_BackColor_DMA;
        }

        public Icon GetTabIcon()
        {
            return Sandwich.Properties.Resources.Wallet_Green.IconFromImage();
        }
    }
}
