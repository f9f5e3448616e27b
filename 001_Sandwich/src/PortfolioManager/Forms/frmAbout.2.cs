namespace Sandwich.PortfolioManager.Forms
{
    #region Usings
    using MITEVEX.Engine.Logging;

    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Windows.Forms;

    using Sandwich.CustomControls;
    using Sandwich.Theming;
    #endregion

    public partial class frmAbout : Form
    {
        public frmAbout()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it walks the controls that method creates.
            SetColours();

            var fvi = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            // ThemeChanged is static, so its subscription would keep this form reachable after
            // closing; removing the handler on Disposed lets it be collected.
            this.Disposed += (s, e) => ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            this.lblCurrentVersion.Text = $"Version {fvi.FileVersion}";
            this.lblCopyWrite.Text = $"© {DateTime.Now.Year}, Bluefield Partners Inc";

            this.pnlFooterSeparator.BackColor = ThemeColors.FTR_SeparatorLineColor;
        }

        private void ThemeColors_ThemeChanged(object sender, EventArgs e) => SetColours();

        private void SetColours()
        {
            this.BackColor = ThemeColors.FRM_BackColor;

            ThemeIcons.SetColours(Controls);
        }

        #region Functions
        private void picWait_Click(object sender, EventArgs e)
        {
            try
            {
                // On a form shown with ShowDialog, setting DialogResult closes it and makes
                // ShowDialog return OK.
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        private void lblReleaseNotes_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // With UseShellExecute set, the operating system opens the string with its
                // registered handler instead of trying to run it as a program file.
                var procInfo = new ProcessStartInfo
                {
                    UseShellExecute = true,
                    FileName = Sandwich.Forms.Statics.ReleaseNotesURL
                };
                Process.Start(procInfo);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        private void lblTermsOfService_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The using block disposes the modal form after ShowDialog returns, since closing
                // a modal form does not dispose it.
                using (var frm = new HelperForms.frmTermsOfService(true))
                {
                    frm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        private void lblMailTo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                var procInfo = new ProcessStartInfo
                {
                    UseShellExecute = true,
                    FileName = "mailto:support@bluefield.example"
                };
                Process.Start(procInfo);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }
        #endregion
    }
}
