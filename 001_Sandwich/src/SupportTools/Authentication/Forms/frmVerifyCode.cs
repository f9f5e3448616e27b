/*
 * Shows a borderless dialog that checks a typed code against one held in memory and reports the
 * outcome through DialogResult. The constructor takes the address, user name, code, expiry and the
 * owning authentication form. The resend link asks that form for a fresh code and expiry, replaces
 * the stored pair, and awaits sending the email. A one-second timer keeps the link disabled while
 * a label counts down from 15, then restores it. Each handler logs exceptions instead of letting
 * them escape.
 */
using MITEVEX.Engine.Logging;
using System;
using System.Windows.Forms;
using Sandwich.Theming;
namespace Sandwich.SupportTools.Authentication.Forms
{
    public partial class frmVerifyCode : Form
    {
        private string _emailAddress;
        private string _userName;
        private string _verificationCode;
        /// <summary>
        /// Compared with DateTime.Now, so it is treated as local time; it is replaced on each
        /// resend.
        /// </summary>
        private DateTime _expiryDateTime;
        private frmAuthentication _frmAuthentication;
        /// <summary>
        /// Seconds left before resend is allowed again; it drops by one per tick and goes back to
        /// 15 after reaching zero.
        /// </summary>
        int _countdown = 15;

        public frmVerifyCode(string emailAddress, string userName, string verificationCode, DateTime expiryDateTime, frmAuthentication frmAuthentication)
        {
            _emailAddress = emailAddress;
            _userName = userName;
            _verificationCode = verificationCode;
            _expiryDateTime = expiryDateTime;
            _frmAuthentication = frmAuthentication;

            InitializeComponent();

            SetColors();
            // Reapplies colors whenever the shared theme changes.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            // Runs after SetColors, so the one-pixel ring left by the form's Padding of 1 around
            // the docked panel takes the separator color.
            BackColor = ThemeColors.FTR_SeparatorLineColor;
            panel1.BackColor = ThemeColors.FRM_BackColor;
            btnVerify.Focus();
        }

        private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            SetColors();
        }

        private void SetColors()
        {
            BackColor = ThemeColors.FRM_BackColor;
        }

        private void btnVerify_Click(object sender, EventArgs e)
        {
            try
            {
                // Expiry is checked first, so an expired code is rejected even when typed
                // correctly.
                if (DateTime.Now > _expiryDateTime)
                {
                    MessageBox.Show("Verification code expired. Please resend and try again.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }


                // Exact, case-sensitive match; on a mismatch the text box shows its error state
                // and the dialog stays open.
                if (ucTxtVerificationCode.Text != _verificationCode)
                {
                    ucTxtVerificationCode.IsError = true;
                    return;
                }
                // Setting DialogResult on a modal form closes it and returns OK to the caller.
                DialogResult = DialogResult.OK;

            }
            catch (Exception ex)
            {
                Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(btnVerify_Click));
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
                Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(btnCancel_Click));
            }
        }

        private async void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The link is disabled before the send, so no second click can start another send
                // while this one is awaited.
                lblSendAgain.Visible = true;
                lblResend.Enabled = false;

                timer1.Enabled = true;
                timer1.Start();

                var verificationInfo = _frmAuthentication.GetMailVerificationData();
                // The new code and expiry replace the old ones, so the code sent earlier no longer
                // verifies.
                _verificationCode = verificationInfo.Item1;
                _expiryDateTime = verificationInfo.Item2;

                // Because the handler is async void, this catch is the only place where a failed
                // send is seen.
                await _frmAuthentication.SendVerificationEmail(_emailAddress, _userName, _verificationCode);
            }
            catch (Exception ex)
            {
                Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(linkLabel1_LinkClicked));
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                // Starting at 15, ticks 1 to 15 show "in 14s" down to "in 0s", and the 16th tick
                // takes the else branch.
                if (_countdown > 0)
                {
                    _countdown--;
                    lblResend.Enabled = false;
                    lblSendAgain.Text = $"in {_countdown}s";
                }
                else
                {
                    // Restores the starting state so the next resend gets a full 15-second wait.
                    _countdown = 15;
                    lblResend.Enabled = true;
                    lblSendAgain.Visible = false;
                    lblSendAgain.Text = "in 15s";

                    timer1.Stop();
                    timer1.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(timer1_Tick));
            }
        }
    }
}
