/*
 * Issues a new random authorization key for the signed-in computer, stores it through the web
 * service, emails it to the computer's address, then polls until the computer is reported
 * authorized or a one-minute deadline passes. The Shown handler runs this whole flow and closes
 * the form when it ends. The resend link stores and emails a replacement key and moves the shared
 * timeout field forward, which the running loop reads again on each pass. Theme changes repaint
 * the background.
 */
using Sandwich.CustomControls;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Engine.Emails;
using MITEVEX.WebService.Models;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.Forms.Authentication
{
    public partial class frmDeviceAuthorization : Form
    {
        private Computer _signedInComputer;
        private EmailService _emailService;
        /// <summary>
        /// Null until Shown starts the countdown; the resend handler also writes it, which extends
        /// the deadline of the loop already running in Shown.
        /// </summary>
        private DateTime? timeout = null;

        public frmDeviceAuthorization(Computer signedInComputer, EmailService emailService)
        {
            InitializeComponent();
            _signedInComputer = signedInComputer;
            _emailService = emailService;

            // Applies the current theme once at construction; the ThemeChanged subscription below
            // reapplies it later.
            SetColors();

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            SetColors();
        }

        private void SetColors()
        {
            this.BackColor = ThemeColors.FRM_BackColor;
        }

        private async void frmDeviceAuthorization_Shown(object sender, EventArgs e)
        {
            try
            {
                bool pcIsAuthorized = false;

                var authKey = Guid.NewGuid();

                await WinFormsServiceProvider.Logger.Debug("Update authKey and send email start");
                // The key is stored before the email goes out, so the key in the email matches the
                // one the service holds by the time the user can use it.
                await WinFormsServiceProvider.SW_WebService.SetComputerAuthorizationKey(_signedInComputer.ComputerId, authKey);

                await _emailService.SendComputerAuthorizationEmail(_signedInComputer.Email, _signedInComputer.Name, authKey);
                await WinFormsServiceProvider.Logger.Debug("Update authKey and send email end");

                lblMainText.Text = $"An authorization email has been sent to{Environment.NewLine}" +
                                   $"{_signedInComputer.Email}.";

                timeout = DateTime.UtcNow.AddMinutes(1);
                // The loop ticks every 500 ms and flips this flag each pass, so the web service is
                // queried only on every second tick (tick 1 skips, tick 2 calls, tick 3 skips),
                // about once a second, while the countdown updates on every tick.
                bool makeWebCall = false;
                do
                {
                    await Task.Delay(500);

                    // The cast truncates toward zero, so 59.7 s remaining shows as "59s".
                    lblRemaining.Text = $"{(int)(timeout.Value - DateTime.UtcNow).TotalSeconds}s";

                    if (makeWebCall)
                    {
                        pcIsAuthorized = await WinFormsServiceProvider.SW_WebService.IsComputerAuthorized(_signedInComputer.ComputerId);
                    }

                    makeWebCall = !makeWebCall;

                    if (pcIsAuthorized)
                    {
                        break;
                    }
                }
                while (timeout > DateTime.UtcNow);

                // Authorize runs only after a positive reply; when the deadline passes, the code
                // falls through to Close without authorizing.
                if (pcIsAuthorized)
                {
                    _signedInComputer.Authorize();
                }
            }
            catch (Exception ex)
            {
                // A failure while logging is swallowed so that Close below still runs.
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, nameof(frmDeviceAuthorization_Shown));
                }
                catch (Exception)
                {
                }
            }

            // Reached on success, on timeout and after an error, so the dialog never stays open
            // once the flow ends.
            this.Close();
        }

        private void swFormFooter1_Cancel(object sender, EventArgs e)
        {
            this.Close();
        }

        private async void lnkResendEmail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                WinFormsServiceProvider.Logger?.Debug("Resending device auth email");

                var authKey = Guid.NewGuid();

                await WinFormsServiceProvider.SW_WebService.SetComputerAuthorizationKey(_signedInComputer.ComputerId, authKey);

                await _emailService.SendComputerAuthorizationEmail(_signedInComputer.Email, _signedInComputer.Name, authKey);

                // Gives the polling loop in Shown a fresh minute, because its while condition
                // reads this field on every pass.
                timeout = DateTime.UtcNow.AddMinutes(1);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, nameof(lnkResendEmail_LinkClicked));
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
