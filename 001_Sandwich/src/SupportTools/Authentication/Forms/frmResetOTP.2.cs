/*
 * Lets the signed-in user set up a new one-time-password method by choosing between two setup
 * controls that share one panel. The constructor creates both controls and places them in
 * pnlNewOTPSetup. The radio buttons' Click handler shows one control and hides the other. Reset
 * awaits the checked control's setup routine and sets DialogResult to OK on success. The form also
 * re-applies its themed background whenever the theme changes.
 */
using Sandwich.CustomControls;
using Sandwich.SupportTools.Authentication.UserControls;
using Sandwich.SupportTools.Utilities;
using MITEVEX.Engine.Logging;
using MITEVEX.Models;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.WebService.Models;
using Sandwich.Theming;

namespace Sandwich.SupportTools.Authentication.Forms
{
    public partial class frmResetOTP : Form
    {
        private SandwichUser _signedInUser;
        ucSetupGA _ucGA;
        ucSetupYubikey _ucSetupYubikey;

        public frmResetOTP(SandwichUser signedInUser)
        {
            InitializeComponent();
            SetColors();
            // Keeps the form's BackColor in step with theme changes made while the dialog is open.
            Theming.ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            _signedInUser = signedInUser;

            if (signedInUser != null)
            {
                _ucGA = new ucSetupGA(signedInUser.Email, false);
            }
            else
            {
                // If we don't pass in a user, we have to use some test email
                _ucGA = new ucSetupGA("test@test.com", false);
            }

            _ucSetupYubikey = new ucSetupYubikey(false);

            // Both setup controls share this panel; btn_SwitchAuthenticatorPanel decides which one
            // fills it and is visible.
            _ucGA.Parent = pnlNewOTPSetup;
            _ucSetupYubikey.Parent = pnlNewOTPSetup;
        }

        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            SetColors();
        }

        private void SetColors()
        {
            BackColor = Theming.ThemeColors.FRM_BackColor;
        }

        #region Events

        /// <summary>
        /// Because this handler is async void, any exception that escapes Reset_OTP is logged here
        /// instead of propagating to the UI thread.
        /// </summary>
        private async void btnResetOTP_Click(object sender, EventArgs e)
        {
            try
            {
                await Reset_OTP();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "btnResetOTP_Click");
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "btnCancel_Click");
            }

        }

        private async Task Reset_OTP()
        {
            // The busy overlay is closed in finally. On the null-user path, Close is also called
            // early so the overlay is gone before the message box appears.
            Sandwich.SupportTools.Utilities.ucBusy busyControl = new ucBusy(this);
            try
            {
                busyControl.Show();

                SandwichUser user = _signedInUser;
                if (user == null)
                {
                    busyControl.Close();
                    MessageBox.Show("No user signed in.", "Error");
                    DialogResult = DialogResult.Cancel;
                    return;
                }

                bool success = false;
                // If neither radio button is checked, success stays false and the failure branch
                // runs.
                if (rbtnGA.Checked)
                {
                    success = await _ucGA.SetupGA();
                }
                else if (rbtnYubiKey.Checked)
                {
                    success = await _ucSetupYubikey.SetupYubikey(user.Email);
                }

                // On failure, DialogResult is left unchanged so the dialog stays open. The
                // exception path below sets it to Cancel instead.
                if (success == true)
                {
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    MessageBox.Show("Unable to reset OTP. Please try again", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Loggers.Instance?.LoggerSync?.Error("Unable to get authentication type or user Key on reset", "Reset_OTP");
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Caught exception when resetting OTP. Please try again.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Loggers.Instance?.LoggerSync?.Error(ex, "Reset_OTP");
                DialogResult = DialogResult.Cancel;
            }
            finally
            {
                busyControl.Close();
            }
        }

        /// <summary>
        /// Both radio buttons share this handler. Any state other than GA checked shows the Yubikey
        /// control. The hidden control's Dock is cleared so it takes no part in the Fill layout.
        /// </summary>
        private void btn_SwitchAuthenticatorPanel(object sender, EventArgs e)
        {
            try
            {
                if (rbtnGA.Checked)
                {
                    _ucGA.Dock = DockStyle.Fill;
                    _ucSetupYubikey.Dock = DockStyle.None;
                    _ucSetupYubikey.Visible = false;
                    _ucGA.Visible = true;
                }
                else
                {
                    _ucGA.Dock = DockStyle.None;
                    _ucSetupYubikey.Dock = DockStyle.Fill;
                    _ucSetupYubikey.Visible = true;
                    _ucGA.Visible = false;
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "btn_SwitchAuthenticatorPanel");
            }
        }

        #endregion
    }
}
