/*
 * Collects a feature request from the user and emails it to the support group. The constructor
 * fills the request-type drop-down from a fixed list and keeps the form's background in step with
 * theme changes. The footer's Accept and Cancel events route to btnSend_Click and btnCancel_Click.
 * Sending builds a subject and body from the user's email, the assembly version, the chosen type
 * and the description, awaits the send, then closes the form; on any failure it shows an error
 * box, logs, and closes anyway.
 */
using MITEVEX.Engine.Logging;
using Sandwich.PortfolioManager.Forms;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using MITEVEX.Engine.Emails;
using MITEVEX.Engine.Settings;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace Sandwich.SupportTools.Emails.Forms
{
    public partial class frmFeatureRequest : Form
    {
        /// <summary>
        /// The list order is the order shown in the drop-down.
        /// </summary>
        private List<string> _requestType = new List<string>() { "New Exchange", "Algo Trading", "Trigger Orders", "Other" };
        private MITEVEX.WebService.Models.SandwichUser _signedInUser;
        private EmailService _emailService = new EmailService();
        public frmFeatureRequest(MITEVEX.WebService.Models.SandwichUser sandwichUser)
        {
            // The user may be null; btnSend_Click then uses a "Dev-" name built from the OS user
            // name instead of an email.
            _signedInUser = sandwichUser;
            InitializeComponent();
            BackColor = ThemeColors.FRM_BackColor;
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            foreach (string i in _requestType)
            {
                this.ucDropRequestType.Add(i);
            }
        }

        private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                BackColor = ThemeColors.FRM_BackColor;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
            }
        }
        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Setting DialogResult closes a form that was shown with ShowDialog.
                DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(btnCancel_Click));
            }
        }
        private async void btnSend_Click(object sender, EventArgs e)
        {
            try
            {
                ucBusy busy = new ucBusy(this);
                busy.Show();

                // Inputs
                string loggedInUsername = _signedInUser == null ? "Dev-" + Environment.UserName : _signedInUser.Email;
                string version = typeof(frmSandwich).Assembly.GetName().Version!.ToString();
                string? requestType = this.ucDropRequestType.SelectedItem?.ToString();
                // A missing or empty selection is sent as "Unselected" rather than blocking the
                // send.
                if (string.IsNullOrEmpty(requestType)) { requestType = "Unselected"; }
                string description = ucText.Text;

                // Email
                string subject = "Feature Request - Sandwich User: " + loggedInUsername;
                // The only recipient is the group address from ComSettings; the bcc list stays
                // empty.
                List<string> toEmailAddresses = new List<string> { ComSettings.Data.TheGroup };
                List<string> bccEmailAddresses = new List<string> { };
                string body = $@"Sandwich User: {loggedInUsername} requested a new feature: {DateTime.Now}. They are running assembly version: {version}. 

Request Type: {requestType}. 

User description of the feature: " + description;
                // Close runs only if the awaited send finishes without throwing; otherwise the
                // catch block closes the form.
                await _emailService.SendEmail(toEmailAddresses, bccEmailAddresses, subject, body);
                Close();
            }
            catch (Exception ex)
            {
                // Errors from the message box or the logger are swallowed so nothing escapes this
                // async void handler.
                try
                {
                    MessageBox.Show("Feature Request not sent. Please send an email to support@helpdesk.example", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Loggers.Instance?.LoggerSync?.Error(ex, nameof(btnSend_Click));
                    Close();
                }
                catch (Exception) { }
            }
        }
    }
}
