/*
 * Handles two events of the user settings form: authorizing Telegram accounts and loading
 * defaults. Authorization refuses to start unless the bot toggle is on and a token is entered,
 * applies the settings, and waits briefly for the bot to report it is running. It then shows a
 * modal dialog and registers each account the dialog returns. Both handlers are async void, so
 * they catch and log exceptions themselves.
 */
using Sandwich.CustomControls;
using MITEVEX.Engine;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.TelegramBot;
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmUserSettings
    {
        private async void btnTelegramAuthUser_Click(object sender, EventArgs e)
        {
            try
            {
                if (!tglTelgramBotEnabled.Checked)
                {
                    swMessageBox.Show("You need to have the bot enable in order to authorize telegram accounts");
                    return;
                }

                if(String.IsNullOrWhiteSpace(txtTelegramApiKey.Text))
                {
                    swMessageBox.Show("You need add your bot token before you can authorize users to use your bot");
                    return;
                }

                // Settings are applied before the wait; the loop below only polls the bot's state
                // and does not start it itself.
                ApplySettings();

                // Checks every 50 ms for up to 5 seconds, about 100 checks, and stops early once
                // IsRunning becomes true.
                var dTimeOut = DateTime.UtcNow.AddSeconds(5);
                while (DateTime.UtcNow < dTimeOut && !SWTelegramBot.Instance.IsRunning)
                    await Task.Delay(50);

                if (!SWTelegramBot.Instance.IsRunning)
                {
                    swMessageBox.Show("Failed to start the telegram bot. Please read the documentation in the link above.");
                    return;
                }

                var dialogResult = false;
                var newUsers = new List<HelloMessageArgs>();
                using (var frmAuthUser = new frmTelegramBotAuthUserForm())
                {
                    frmAuthUser.StartPosition = FormStartPosition.CenterScreen;
                    dialogResult = frmAuthUser.ShowDialog() == DialogResult.OK;
                    // New users are copied out before the dialog is disposed. They are collected
                    // even when the dialog is cancelled, but only used when the result is OK.
                    newUsers.AddRange(frmAuthUser.GetNewUsers());
                }

                if(dialogResult)
                {
                    foreach(var newUser in newUsers)
                    {
                        TelegramAddAuthorizedUserPanel(newUser.User);
                        // Users are handled one at a time; if a delete or send throws, the
                        // remaining users are skipped and the catch logs the error.
                        await SWTelegramBot.DeleteMessageAsync(newUser.ChatId, newUser.InitialMessageId, false);
                        await SWTelegramBot.SendMessageAsync(newUser.ChatId, "Successfully authorized. Apply your new settings in Sandwich and then click /home to start", true);
                    }

                    // The accept button is enabled only when at least one user was added.
                    if(newUsers.Count > 0)
                        ucFooter.AcceptButtonEnabled = true;
                }

                newUsers = null;
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "btnTelegramAuthUser_Click");
            }
        }

        private async void frmUserSettings_Load(object sender, EventArgs e)
        {
            try
            {
                await SetupUserSettingsDefaults();
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, "frmUserSettings_Load");
            }
        }
    }
}
