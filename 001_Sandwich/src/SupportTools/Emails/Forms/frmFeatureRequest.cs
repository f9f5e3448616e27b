/*
 * Collects a feature request from the user and emails it to a configured group. The constructor
 * stores the signed-in user, fills the request-type dropdown from a fixed list and follows theme
 * changes for the back color. The footer's Accept event runs btnSend_Click, which builds a subject
 * and body from the user's email, the assembly version, the chosen type and the description, sends
 * them through the email service and closes the form. Its Cancel event runs btnCancel_Click, and
 * every handler logs its own errors and swallows any failure of the logging itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.WebService.Models;
using Sandwich.PortfolioManager.Forms;
using MITEVEX.Engine.Settings;
using Sandwich.SupportTools.Utilities;

namespace Sandwich.SupportTools.Emails.Forms
{
    public partial class frmFeatureRequest : Form
    {
        //settings
        private SandwichUser _signedInUser;

        /// <summary>
        /// Dropdown choices, added in this order by the constructor.
        /// </summary>
        private List<string> _requestType = new List<string>() { "New Exchange", "Algo Trading", "Trigger Orders", "Other" };
        //initialization
        public frmFeatureRequest(SandwichUser sandwichUser)
        {
            // May be null; btnSend_Click then uses "Dev-" plus Environment.UserName in place of an
            // email.
            _signedInUser = sandwichUser;
            InitializeComponent();
            BackColor = ThemeColors.FRM_BackColor;
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            foreach(var task in _requestType)
            {
                ucDropRequestType.Add(task);
            }
        }

        /// <summary>
        /// The inner catch drops logging failures so nothing escapes this async void handler onto
        /// the UI thread.
        /// </summary>
        async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                BackColor = ThemeColors.FRM_BackColor;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                { }
            }
        }

        // Cancel
        async void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // When the form is shown with ShowDialog, setting DialogResult closes it and
                // returns Cancel to the caller.
                DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception)
                { }
            }
        }

        // Send
        async void btnSend_Click(object sender, EventArgs e)
        {
            try
            {
                ucBusy busy = new ucBusy(this);
                busy.Show();
                
                
                string userEmail = _signedInUser == null ? $"Dev-{Environment.UserName}" : _signedInUser.Email;
                string AppVersion = typeof(frmSandwich).Assembly.GetName().Version.ToString();
                // SelectedItem is null until the user picks a choice, so requestType is null here
                // and becomes "Unselected" below.
                string requestType = ucDropRequestType.SelectedItem?.ToString();

                if (string.IsNullOrEmpty(requestType))
                {
                    requestType = "Unselected";
                }
                
                var requestDescription= ucText.Text;

                string subjectOverView = "Feature Request - Sandwich User: " + userEmail;
                // One recipient taken from settings, and no BCC addresses.
                List<string> mailGroup = new List<string> { ComSettings.Data.TheGroup };
                List<string> mailGroupBCC = new List<string>();
                // DateTime.Now is local time, and each \r\n\r\n leaves a blank line between the
                // parts of the body.
                string bodyOverView = $"Sandwich User: {userEmail} requested a new feature: {DateTime.Now}. They are running assembly version: {AppVersion}. " +
                    $"\r\n\r\nRequest Type: {requestType}. " +
                    $"\r\n\r\nUser description of the feature: " +
                    $"{requestDescription}";

                await WinFormsServiceProvider.EmailService.SendEmail(
                    mailGroup, mailGroupBCC, 
                    subjectOverView, bodyOverView);

                // Runs only after SendEmail completes; if sending throws, the catch below shows a
                // message, logs the error and still closes the form.
                Close();
            }
            catch (Exception ex)
            {
                try
                {
                    MessageBox.Show($"Feature Request not sent. Please send an email to support@helpdesk.example", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    await WinFormsServiceProvider.Logger.Error(ex);
                    Close();
                }
                catch (Exception)
                { }
            }
        }
    }
}
