/*
 * Asks the user to confirm an automation in a fixed-size modal dialog whose Continue and Cancel
 * footer buttons map to DialogResult OK and Cancel. Theme colors are applied once at construction
 * and again whenever ThemeColors raises ThemeChanged, so the dialog follows a theme switch while
 * open. Each handler logs any exception through the UI logger and ignores failures of the logging
 * itself, so nothing escapes an async void handler.
 */
namespace Sandwich.PortfolioManager.Forms.Automation
{
    using Sandwich.CustomControls;
    using Sandwich.Theming;
    using System.Windows.Forms;

    public partial class frmAutomationConfirmation
        : Form
    {
        public frmAutomationConfirmation()
        {
            this.InitializeComponent();
            this.SetColors();
            // Subscribes after the first SetColors, so later theme switches repaint through the
            // same method.
            ThemeColors.ThemeChanged += this.ThemeColors_ThemeChanged;
        }
        private void SetColors()
        {
            this.BackColor = ThemeColors.AlgoMetrics_BackColor;
            this.pnlMain.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
            this.lblMessage.ForeColor = ThemeColors.PlainTextGray;

            // The font is set here rather than in the designer, so it is reassigned on every theme
            // change as well.
            this.swLinkLabel1.Font = new System.Drawing.Font("Segoe UI", 10);
        }

        private async void ThemeColors_ThemeChanged(object sender, System.EventArgs e)
        {
            try
            {
                this.SetColors();
            }
            catch (System.Exception ex0)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex0, "ThemeColors_ThemeChanged");
                }
                catch (System.Exception) { }
            }
        }

        private async void swFormFooter1_Cancel(object sender, System.EventArgs e)
        {
            try
            {
                DialogResult = DialogResult.Cancel;
            }
            catch (System.Exception ex0)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex0, "swFormFooter1_Cancel");
                }
                catch (System.Exception) { }
            }
        }

        private async void swFormFooter1_Accept(object sender, System.EventArgs e)
        {
            try
            {
                // Setting DialogResult on a modal form closes it, and the value becomes what
                // ShowDialog returns.
                DialogResult = DialogResult.OK;
            }
            catch (System.Exception ex0)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex0, "swFormFooter1_Accept");
                }
                catch (System.Exception) { }
            }
        }

        private async void swLinkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        }
    }
}
