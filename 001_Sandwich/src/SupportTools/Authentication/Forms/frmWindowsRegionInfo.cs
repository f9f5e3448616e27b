/*
 * Explains that a period decimal separator is required and shows the separator the current culture
 * actually uses. The form follows the shared theme's color and opens the instructions in the
 * default browser.
 */
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;
using Sandwich.Theming;

namespace Sandwich.SupportTools.Authentication.Forms
{
    public partial class frmWindowsRegionInfo : Form
    {
        public frmWindowsRegionInfo()
        {
            InitializeComponent();
            SetColors();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            // Read only once, at construction, so later changes to the regional settings are not
            // shown.
            var decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            var info = $"Currently \"{decimalSeparator}\" is set as the decimal seperator.";
            // Replaces the designer text, which assumes a comma.
            lblSeparator.Text = info;
        }

        private void ThemeColors_ThemeChanged(object? sender, System.EventArgs e)
        {
            SetColors();
        }

        private void SetColors()
        {
            BackColor = ThemeColors.FRM_BackColor;
        }

        private void llblRegionalSettings_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // UseShellExecute lets the shell open the address in the default browser; any
                // failure is logged, not shown.
                Process.Start(new ProcessStartInfo("https://support.microsoft.com/en-us/office/change-the-windows-regional-settings-to-modify-the-appearance-of-some-data-types-edf41006-f6e2-4360-bc1b-30e9e8a54989") { UseShellExecute = true });
            }
            catch (System.Exception ex)
            {
                Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(llblRegionalSettings_LinkClicked));
            }
        }
    }
}
