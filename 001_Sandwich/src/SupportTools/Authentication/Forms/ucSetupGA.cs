using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using OtpNet;
using Sandwich.CustomControls;
using Sandwich.ServiceProviders;
using Sandwich.Theming;

namespace Sandwich.SupportTools.Authentication.Forms
{
    /// <summary>
    /// Google Authenticator setup: shows a new secret for the user to add to the app, checks the
    /// code the app then shows, and stores the secret for the user at the web service (a first
    /// setup at sign-in, or a reset of the one set before).
    /// </summary>
    public class ucSetupGA : UserControl
    {
        private readonly string _email;
        private readonly bool _firstSetup;
        private readonly byte[] _secretKey = KeyGeneration.GenerateRandomKey(20);
        private readonly swTextBox txtSecret = new swTextBox();
        private readonly swTextBox txtCode = new swTextBox();
        private readonly swLabel lblMessage = new swLabel();

        public ucSetupGA(string email, bool firstSetup)
        {
            _email = email;
            _firstSetup = firstSetup;
            Secret = Base32Encoding.ToString(_secretKey);

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 5, Padding = new Padding(10) };
            layout.Controls.Add(new swLabel { Text = "Set up Google Authenticator", AutoSize = true });
            layout.Controls.Add(new swLabel { Text = $"In Google Authenticator add an account for {email} with this key, then enter the 6-digit code it shows.", AutoSize = true, MaximumSize = new Size(380, 0) });
            txtSecret.Text = Secret;
            txtSecret.ReadOnly = true;
            txtSecret.Dock = DockStyle.Top;
            layout.Controls.Add(txtSecret);
            txtCode.PlaceHolderText = "6-digit code";
            txtCode.MaxLength = 6;
            txtCode.Dock = DockStyle.Top;
            layout.Controls.Add(txtCode);
            lblMessage.AutoSize = true;
            lblMessage.ForeColor = Color.Firebrick;
            layout.Controls.Add(lblMessage);
            Controls.Add(layout);
            BackColor = ThemeColors.FRM_BackColor;
        }

        /// <summary>
        /// The key the user adds to the authenticator app, in Base32.
        /// </summary>
        public string Secret { get; }

        /// <summary>
        /// False, with a message on the control, when the code does not match the secret or the
        /// web service does not take it.
        /// </summary>
        public async Task<bool> SetupGA()
        {
            string code = txtCode.Text?.Replace(" ", "") ?? "";
            if (!new Totp(_secretKey).VerifyTotp(code, out _, VerificationWindow.RfcSpecifiedNetworkDelay))
            {
                txtCode.IsError = true;
                lblMessage.Text = "The code does not match. Enter the code Google Authenticator shows now.";
                return false;
            }
            txtCode.IsError = false;
            bool stored = _firstSetup
                ? await WinFormsServiceProvider.SW_WebService.SetUserOTPGA(_email, code, Secret)
                : await WinFormsServiceProvider.SW_WebService.UpdateUserOTPGA(_email, code, Secret);
            lblMessage.Text = stored ? "" : "Google Authenticator could not be set up. Please try again.";
            return stored;
        }
    }
}
