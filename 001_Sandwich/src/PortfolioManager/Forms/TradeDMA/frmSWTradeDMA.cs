/*
 * Opens the shared base form with DMAPurpose.Default, then runs its designer layout.
 */
namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public partial class frmSWTradeDMA : frmSWTradeDMA_Base
    {
        public frmSWTradeDMA() : base(DMAPurpose.Default)
        {
            InitializeComponent();
        }
    }
}
