/*
 * Resets the signed-in user's OTP by running the setup routine of one of two hosted controls: the
 * GA setup control or the Yubikey setup control. The constructor builds both and places them in
 * the same panel, and the radio buttons' click handler chooses which one is docked and visible.
 * Reset runs the setup of the checked option and closes the dialog with OK on success; failures
 * show a message and are logged. Theme changes reapply the form's back color through a static
 * event.
 */
using Sandwich.ServiceProviders;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using MITEVEX.WebService.Models;
using System.Threading.Tasks;
using System.Windows.Forms;
namespace Sandwich.SupportTools.Authentication.Forms
{
    public partial class frmResetOTP : Form
    {

        SandwichUser _signedInUser = null;
        ucSetupGA _ucGA;
        ucSetupYubikey _ucSetupYubikey;
        public frmResetOTP(SandwichUser signedInUser)
        {
            InitializeComponent();
            
            SetColors();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            _signedInUser = signedInUser;
            if (signedInUser != null)
            {
                _ucGA = new ucSetupGA(signedInUser.Email, false);
            }
            else
            {
                // With no user, the GA control gets a placeholder address so the form can still be
                // built; Reset_OTP refuses to go on while _signedInUser is null.
                _ucGA = new ucSetupGA("test@test.example", false);
            }
            _ucSetupYubikey = new ucSetupYubikey(false);

            // Both controls share one parent panel. The shown code sets their docking and
            // visibility only in btn_SwitchAuthenticatorPanel.
            _ucGA.Parent = this.pnlNewOTPSetup;
            _ucSetupYubikey.Parent = this.pnlNewOTPSetup;



        }

        private void ThemeColors_ThemeChanged(object sender, System.EventArgs e)
        {
            SetColors();
        }

        private void SetColors()
        {
            this.BackColor=ThemeColors.FRM_BackColor;
        }

        /// <summary>
        /// An async void handler can't hand exceptions to a caller, so they are caught and logged
        /// here; a failure in the logger itself is swallowed so nothing escapes to the UI thread.
        /// </summary>
        private async void btnResetOTP_Click(object sender, System.EventArgs e)
        {
            try
            {
                await Reset_OTP();
            }
            catch (System.Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "btnResetOTP_Click");
                }
                catch (System.Exception exLog)
                {
                }
            }
        }

        private async void btnCancel_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Setting DialogResult on a modal form closes it.
                DialogResult = DialogResult.Cancel;
            }
            catch (System.Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "btnCancel_Click");
                }
                catch (System.Exception exLog)
                {
                }
            }
        }

        private async Task Reset_OTP()
        {
            // The finally block closes the busy overlay on every path, so the null-user path,
            // which closes it early to show its message, closes it twice.
            ucBusy busy = new ucBusy(this);
            try
            {
                busy.Show();
                if (_signedInUser == null)
                {
                    busy.Close();
                    System.Windows.Forms.MessageBox.Show("No user signed in.", "Error");
                    DialogResult = DialogResult.Cancel;
                    return;
                }
                bool success = false;
                // Only the checked option's setup runs. If neither option is checked, success
                // stays false and the error path follows. For example, with GA checked and SetupGA
                // returning false, a message is shown, the failure is logged and the dialog stays
                // open for another try.
                if (rbtnGA.Checked)
                {
                    if (await _ucGA.SetupGA())
                    {
                        success = true;
                    }
                }
                else if (rbtnYubiKey.Checked)
                {
                    if (await _ucSetupYubikey.SetupYubikey(_signedInUser.Email))
                    {
                        success = true;
                    }
                }

                if (success)
                {
                    DialogResult = DialogResult.OK;
                    return;
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Unable to reset OTP. Please try again", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    await WinFormsServiceProvider.Logger.Error("Unable to get authentication type or user Key on reset", "Reset_OTP");

                    return;
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Caught exception when resetting OTP. Please try again.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                await WinFormsServiceProvider.Logger.Error(ex, "Reset_OTP");
                // Unlike a false result, an exception cancels and closes the dialog.
                DialogResult = DialogResult.Cancel;
            }
            finally
            {
                busy.Close();
            }
        }

        private async void btn_SwitchAuthenticatorPanel(object sender, System.EventArgs e)
        {
            try
            {
                // Only one control is Fill at a time; docking the hidden one to None keeps it out
                // of the shared panel's layout.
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
            catch (System.Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "btn_SwitchAuthenticatorPanel");
                }
                catch (System.Exception exLog)
                {
                }
            }
        }
    }
}
