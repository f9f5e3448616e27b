/*
 * Shows a modal warning before closing with automation, where the user can proceed or cancel and
 * opt out of future warnings. The footer's Accept copies the checkbox into DontShowAgain and sets
 * DialogResult to OK, which closes the dialog. Cancel sets only DialogResult, so callers should
 * read DontShowAgain after ShowDialog returns OK.
 */
namespace Sandwich.PortfolioManager.Forms.Automation
{
    using Sandwich.CustomControls;
    using Sandwich.Theming;
    using System;
    using System.Windows.Forms;

    public partial class frmAutomateCloseWarning
        : Form
    {
        public frmAutomateCloseWarning()
        {
            InitializeComponent();
            // Must follow InitializeComponent, since the panels and title it colors are created
            // there.
            this.SetColors();
        }
        public bool DontShowAgain { get; set; }
        private void SetColors()
        {
            // The outer panel's 4-pixel padding lets this color show as a border around the inner
            // panel.
            this.pnlOuter.BackColor = ThemeColors.FRM_BackColor_DMA;
            this.pnlInner.BackColor = ThemeColors.FRM_BackColor;
            this.lblTitle.ForeColor = ThemeColors.WarningOrange;
        }
        private async void swFormFooter1_Accept(object sender, EventArgs e)
        {
            try
            {
                // Captured only on accept; a cancel leaves the property at its previous value,
                // false by default.
                DontShowAgain = cbDontShowAgain.Checked;
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex0)
            {
                try
                {
                    // A logging failure is swallowed so no exception escapes this async void
                    // handler.
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex0, "swFormFooter1_Accept");
                }
                catch (Exception) { }
            }
        }

        private async void swFormFooter1_Cancel(object sender, EventArgs e)
        {
            try
            {
                DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex0)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex0, "swFormFooter1_Cancel");
                }
                catch (Exception) { }
            }
        }
    }
}
