using Sandwich.Forms;
using Sandwich.Theming;
using WeifenLuo.WinFormsUI.Docking;

namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// The Exposures window of the Portfolio menu: the exposures table with its filters, docked in
    /// a tab. The table follows DOM_Exposures itself.
    /// </summary>
    public class frmSWExposures : DockContent, IIconProvider
    {
        private readonly ucExposuresTable ucExposuresTable1;

        public frmSWExposures()
        {
            ucExposuresTable1 = new ucExposuresTable { Dock = DockStyle.Fill, Name = "ucExposuresTable" };
            Controls.Add(ucExposuresTable1);
            Name = "frmSWExposures";
            Text = "Exposures";
            BackColor = ThemeColors.FRM_BackColor_DMA;
        }

        public Icon GetTabIcon()
        {
            return Sandwich.Properties.Resources.Exposure_Green.IconFromImage();
        }
    }
}
