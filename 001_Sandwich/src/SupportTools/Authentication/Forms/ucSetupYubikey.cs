using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.CustomControls;
using Sandwich.ServiceProviders;
using Sandwich.Theming;

namespace Sandwich.SupportTools.Authentication.Forms
{
    /// <summary>
    /// YubiKey setup: takes the one-time password the key types when touched, has the web service
    /// check it, and stores it as the user's key (a first setup at sign-in, or a reset).
    /// </summary>
    public class ucSetupYubikey : UserControl
    {
        private readonly bool _firstSetup;
        private readonly swTextBox txtOTP = new swTextBox();
        private readonly swLabel lblMessage = new swLabel();

        public ucSetupYubikey(bool firstSetup)
        {
            _firstSetup = firstSetup;
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 4, Padding = new Padding(10) };
            layout.Controls.Add(new swLabel { Text = "Set up YubiKey", AutoSize = true });
            layout.Controls.Add(new swLabel { Text = "Click the box below and touch your YubiKey.", AutoSize = true });
            txtOTP.PlaceHolderText = "YubiKey OTP";
            txtOTP.Dock = DockStyle.Top;
            layout.Controls.Add(txtOTP);
            lblMessage.AutoSize = true;
            lblMessage.ForeColor = Color.Firebrick;
            layout.Controls.Add(lblMessage);
            Controls.Add(layout);
            BackColor = ThemeColors.FRM_BackColor;
        }

        public async Task<bool> SetupYubikey(string email)
        {
            string otp = txtOTP.Text?.Trim() ?? "";
            var webService = WinFormsServiceProvider.SW_WebService;
            if (!await webService.ValidateYubikey(otp))
            {
                txtOTP.IsError = true;
                lblMessage.Text = "The YubiKey code was not accepted. Touch your YubiKey again.";
                return false;
            }
            txtOTP.IsError = false;
            bool stored = _firstSetup ? await webService.SetUserOTPYB(email, otp) : await webService.UpdateUserOTPYB(email, otp);
            lblMessage.Text = stored ? "" : "YubiKey could not be set up. Please try again.";
            return stored;
        }
    }
}
