/*
 * A dialog that lists Telegram users who messaged the bot and lets the user check which ones to
 * authorize. Load checks that the bot is running and subscribes to hello messages. Each message
 * from a user not already in AuthorizedUsers is added to the checklist, marshalled to the UI
 * thread when needed. Accept and Cancel only set DialogResult, and the caller then reads the
 * checked entries through GetNewUsers. Dispose removes the hello-message subscription.
 * ThemeChanged repaints the form's colors.
 */
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Models.EngineModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.CustomControls
{
    public partial class frmTelegramBotAuthUserForm : Form
    {
        public frmTelegramBotAuthUserForm()
        {
            InitializeComponent();

            SetColors();

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        /// <summary>
        /// Returns only checked items that are HelloMessageBufferArgs, in the order the list
        /// reports them.
        /// </summary>
        public List<HelloMessageBufferArgs> GetNewUsers()
        {
            var newUsers = new List<HelloMessageBufferArgs>();

            foreach (var user in clbUsers.CheckedItems)
            {
                if (user is not HelloMessageBufferArgs helloMessage) continue;
                newUsers.Add(helloMessage);
            }

            return newUsers;
        }

        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetColors();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
                }
                catch (Exception) { }
            }
        }

        private void SetColors()
        {
            BackColor = ThemeColors.FRM_BackColor;

            // panel2 has 1-pixel padding around the list, so its back color shows as the list's
            // border. This replaces the designer's red.
            panel2.BackColor = ThemeColors.TXT_UnderlineColor;

            Refresh();
        }

        private async void swFormFooter1_Accept(object sender, EventArgs e)
        {
            try
            {
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(swFormFooter1_Accept));
                }
                catch (Exception) { }
            }
        }

        private async void swFormFooter1_Cancel(object sender, EventArgs e)
        {
            try
            {
                DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(swFormFooter1_Cancel));
                }
                catch (Exception) { }
            }
        }

        private async void frmTelegramBotAuthUserForm_Load(object sender, EventArgs e)
        {
            try
            {
                if (!WinFormsServiceProvider.SWTelegramBot.IsRunning)
                {
                    swMessageBox.Show("The bot needs to be running before you can authorize new users",
                        "Bot not running", MessageBoxButtons.OK);

                    // On a modal form, setting DialogResult closes the dialog.
                    DialogResult = DialogResult.Cancel;
                }

                // Paired with the unsubscribe in Dispose, which uses the same handler.
                WinFormsServiceProvider.SWTelegramBot.SubscribeToHelloMessageRecived(SWSubscribeType.Subscribe, Instance_HelloMessageReceived);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(frmTelegramBotAuthUserForm_Load));
                }
                catch (Exception) { }
            }
        }

        private async Task Instance_HelloMessageReceived(HelloMessageBufferArgs e)
        {
            try
            {
                // Users are filtered by UserId against those already authorized, so they never
                // appear in the list.
                if (UserSettings.Instance.TelegramSecrets.AuthorizedUsers.Any(x => x.UserId == e.User.UserId))
                {
                    return;
                }

                // The bot can raise this from another thread. Invoke runs the add on the UI thread
                // and waits for it to finish.
                if (InvokeRequired)
                {
                    Invoke(() =>
                    {
                        clbUsers.Items.Add(e);
                    });

                    return;
                }

                clbUsers.Items.Add(e);
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, a logger failure here is not caught, so it faults the
                // returned Task.
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(Instance_HelloMessageReceived));
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribes before the controls are disposed, so no later hello message tries to
            // add to a disposed list.
            WinFormsServiceProvider.SWTelegramBot.SubscribeToHelloMessageRecived(SWSubscribeType.UnSubscribe, Instance_HelloMessageReceived);

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
