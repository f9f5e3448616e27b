using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.Properties;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using Sandwich.PortfolioManager.Forms.HelperForms;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmAbout : Form
    {
        public frmAbout()
        {
            this.InitializeComponent();
            // SetColours walks this.Controls, so it must run after InitializeComponent has added
            // the child controls.
            this.SetColours();

            FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

            // The theme event is static and holds a reference to this form; the Disposed handler
            // unsubscribes it so a closed dialog is neither kept alive nor recoloured.
            ThemeColors.ThemeChanged += this.ThemeColors_ThemeChanged;
            this.Disposed += (s, e) => ThemeColors.ThemeChanged -= this.ThemeColors_ThemeChanged;

            lblCurrentVersion.Text = "Version " + fvi.FileVersion;
            lblCopyWrite.Text = $"© {DateTime.Now.Year}, Example Markets LLC";
            pnlFooterSeparator.BackColor = ThemeColors.FTR_SeparatorLineColor;

            if (BuildConfigStatics.IsRC)
            {
                this.picSandwichLogo.Image = Resources.SandwichRC_64;
            }
        }

        private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            this.SetColours();
        }

        /// <summary>
        /// Sets form theme colours and images
        /// </summary>
        private void SetColours()
        {
            this.BackColor = ThemeColors.FRM_BackColor;

            // Passing the whole control collection lets one call restyle every child on each theme
            // change.
            ThemeIcons.SetColours(this.Controls, false);
        }

        private async void picWait_Click(object? sender, EventArgs e)
        {
            try
            {
                // On a form shown with ShowDialog, setting DialogResult closes it.
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                try
                {
                    // These handlers are async void, so the inner catch stops a logging failure
                    // from escaping into the UI thread.
                    await WinFormsServiceProvider.Logger.Error(ex, "picWait_Click");
                }
                catch (Exception) { }
            }
        }

        private async void lblReleaseNotes_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                ProcessStartInfo psInfo = new ProcessStartInfo
                {
                    UseShellExecute = true,
                    FileName = Statics.ReleaseNotesURL
                };

                // UseShellExecute makes the URL open in its default handler instead of being run
                // as an executable.
                Process.Start(psInfo);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "lblReleaseNotes_LinkClicked");
                }
                catch (Exception) { }
            }
        }

        private async void lblTermsOfService_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                using frmTermsOfService t = new frmTermsOfService(true);
                // The using declaration disposes the terms form once its modal loop returns.
                t.ShowDialog();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "lblTermsOfService_LinkClicked");
                }
                catch (Exception) { }
            }
        }

        private async void lblMailTo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The mailto: scheme hands the address to the default mail client through the
                // shell.
                ProcessStartInfo psInfo = new ProcessStartInfo
                {
                    UseShellExecute = true,
                    FileName = "mailto:" + "support@examplemarkets.example"
                };

                Process.Start(psInfo);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "lblMailTo_LinkClicked");
                }
                catch (Exception) { }
            }
        }
    }
}
