/*
 * Handles part of the user settings dialog: cancelling it, applying a theme, custom painting of
 * separator panels and view-preview radio buttons, authorizing Telegram bot users, and editing
 * algo defaults, the close-position algo list and the max slippage presets. Settings hold clip
 * sizes and slippage as fractions, and the numeric controls show them multiplied by 100. Values
 * read back from the controls are divided by 100, and a blank box falls back to a default. Edits
 * that change the Telegram user list or the close-position algo list enable the footer's accept
 * button. Most event handlers wrap their work in try/catch, log the exception, and ignore any
 * failure of the logger itself.
 */
using Newtonsoft.Json.Linq;
using Sandwich.Forms;
using Sandwich.CustomControls;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Models.DTO.Settings;
using MITEVEX.Models.Enums;
using MITEVEX.Models.EngineModels;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Engine;
using MITEVEX.Engine.TelegramBot;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using Sandwich.PortfolioManager.Forms.HelperForms.ClosePositionAlgoSettings;

namespace Sandwich.PortfolioManager.Forms
{
	public partial class frmUserSettings : Form
	{
        /// <summary>
        /// Setting DialogResult on the modal form closes it with Cancel. This handler does not call
        /// ApplySettings, so nothing edited in the controls is applied here.
        /// </summary>
        private async void ucFooter_Cancel(object sender, EventArgs e)
        {
            try
            {
                DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                // The inner try stops a failure inside the logger from escaping an async void
                // handler, where it would be rethrown on the UI thread's synchronization context.
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// The theme is saved to UserSettings and the notice is shown only when
        /// ThemeManager.LoadTheme returns true. On false, nothing is stored and no message appears.
        /// </summary>
        private void ApplyTheme(Theme theme)
        {
            if (ThemeManager.LoadTheme(theme))
            {
                UserSettings.Instance.SelectedTheme = theme;
                swMessageBox.Show("A few minor elements will only be styled on the next launch of Sandwich.", "Theme Change", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        #region rbtn
        /// <summary>
        /// Draws a 1-pixel vertical line at the panel's left edge. It fades from the back color to
        /// the underline color over the upper half, then back again over the lower half.
        /// </summary>
        private async void pnlSep_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (!(sender is Panel pnl)) return;

                var g = e.Graphics;

                var r1 = new Rectangle(0, 0, 1, (pnl.Height - 1) / 2);
                using (var b = new LinearGradientBrush(new Point(r1.Left, r1.Top), new Point(r1.Right, r1.Bottom), pnl.BackColor, ThemeColors.TXT_UnderlineColor))
                {
                    g.FillRectangle(b, r1);
                }

                // The second half starts one row above the end of the first, so the halves overlap
                // by a pixel. Example with Height 21: each half is 10 rows tall, the first covers
                // y 0–9 and the second covers y 9–18.
                r1 = new Rectangle(r1.Left, r1.Bottom - 1, r1.Right, (pnl.Height - 1) / 2);
                using (var b = new LinearGradientBrush(new Point(r1.Left, r1.Top), new Point(r1.Right, r1.Bottom), ThemeColors.TXT_UnderlineColor, pnl.BackColor))
                {
                    g.FillRectangle(b, r1);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Draws an underline along the panel's bottom edge, inset by the left and right padding.
        /// It fades horizontally from the underline color at the left to the back color at the
        /// right.
        /// </summary>
        private async void pnl_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (!(sender is Panel pnl)) return;

                var g = e.Graphics;

                // The rectangle starts at y = Height - 1, so only the last pixel row lies inside
                // the panel and the visible result is a one-pixel line.
                var r1 = new Rectangle(pnl.Padding.Left, pnl.Height - 1, pnl.Width - (pnl.Padding.Left + pnl.Padding.Right), pnl.Height - 1);
                using (var b = new LinearGradientBrush(new Point(r1.Left, r1.Bottom), new Point(r1.Right, r1.Bottom), ThemeColors.TXT_UnderlineColor, pnl.BackColor))
                {
                    g.FillRectangle(b, r1);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Paints a miniature layout preview inside each view-choice radio button. Left cells use
        /// the positive green and right cells the negative red. When the button is unchecked, the
        /// colors are faded to alpha 70, and a checked button also gets a border.
        /// </summary>
        private async void rbtnQuickTradingView_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (!(sender is RadioButton rbtn)) return;

                var g = e.Graphics;

                int spacing = 4;
                // Insets the drawing area by the spacing on every side. Example: a 100×60 button
                // gives totalRect (4, 4, 91, 51).
                var totalRect = new Rectangle(spacing, spacing, rbtn.Width - ((2 * spacing) + 1), rbtn.Height - ((2 * spacing) + 1));

                if (rbtn == rbtnSimpleView)
                {
                    // Construct 3 rows and 2 columns
                    int rectHeight = (totalRect.Height - spacing * 3) / 3;
                    // Each cell size is what remains after reserving spacing gaps, split evenly.
                    // With totalRect 91×51 the cells are (91-12)/2 = 39 wide and (51-12)/3 = 13
                    // high. Column 0 then starts at x = 4+0+4 = 8 and column 1 at x = 4+39+8 = 51.
                    int rectWidth = (totalRect.Width - spacing * 3) / 2;

                    for (int row = 0; row < 3; row++)
                    {
                        for (int col = 0; col < 2; col++)
                        {
                            var col_color = (col == 0 ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed);
                            if (!rbtn.Checked)
                                col_color = Color.FromArgb(70, col_color);
                            
                            var gridRect = new Rectangle(
                                totalRect.Left + (rectWidth * col) + (spacing * (col + 1)),
                                totalRect.Top + (rectHeight * row) + (spacing * (row + 1)),
                                rectWidth,
                                rectHeight);

                            g.FillRectangle(new SolidBrush(col_color), gridRect);
                        }
                    }
                }
                else
                {
                    // The other view uses a 5-row by 6-column base grid. Some cells are skipped
                    // and others span several cells, giving each colored half a large block with
                    // two small cells beside it, a full-width bar, then another block with two
                    // small cells. With a width of 91, rectWidth is (91-24)/6 = 11.
                    int rectHeight = (totalRect.Height - spacing * 5) / 5;
                    int rectWidth = (totalRect.Width - spacing * 6) / 6;

                    for (int row = 0; row < 5; row++)
                    {
                        for (int col = 0; col < 6; col++)
                        {
                            var finalWidth = rectWidth;
                            var finalHeight = rectHeight;

                            // Rows 0 and 3 skip columns 1 and 4, because the 2×2 blocks drawn from
                            // columns 0 and 3 cover them.
                            if (row == 0 || row == 3)
                            {
                                switch (col)
                                {
                                    case 1:
                                    case 4:
                                        continue;
                                }
                            }

                            // Rows 1 and 4 draw only the small cells in columns 2 and 5; the other
                            // columns there are covered by the blocks above.
                            if (row == 1 || row == 4)
                            {
                                if (col != 2 && col != 5)
                                    continue;
                            }

                            // Row 2 draws only columns 0 and 3, which are then widened into one
                            // bar per half.
                            if (row == 2)
                            {
                                if (col != 0 && col != 3)
                                    continue;
                            }

                            // The skip checks above must run first, so only cells that are
                            // actually drawn get resized here. In rows 0 and 3, columns 0 and 3
                            // become blocks two cells wide and two rows high, plus the gap between
                            // them. Example: 11 wide gives 2*11+4 = 26.
                            if (row == 0 || row == 3)
                            {
                                switch (col)
                                {
                                    case 2:
                                    case 5:
                                        break;
                                    default:
                                        finalWidth = (rectWidth * 2) + spacing;
                                        finalHeight = (rectHeight * 2) + spacing;
                                        break;
                                }
                            }

                            if (row == 2)
                            {
                                // Spans three columns plus two gaps, so it fills its half of the
                                // row. Example: 3*11 + 8 = 41.
                                finalWidth = (rectWidth * 3) + (2 * spacing);
                            }


                            // Columns 0–2 form the green half and columns 3–5 the red half. A
                            // spanning cell takes its color from the column where it starts.
                            var col_color = (col < 3 ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed);
                            if (!rbtn.Checked)
                                col_color = Color.FromArgb(70, col_color);

                            // Position always comes from the base grid's column and row. Only the
                            // size comes from the spanning rules.
                            var gridRect = new Rectangle(
                                totalRect.Left + (rectWidth * col) + (spacing * (col + 1)),
                                totalRect.Top + (rectHeight * row) + (spacing * (row + 1)),
                                finalWidth,
                                finalHeight);

                            g.FillRectangle(new SolidBrush(col_color), gridRect);
                        }
                    }
                }

                // The border marks the selected preview. Unchecked buttons show only the faded
                // cells.
                if (rbtn.Checked)
                {
                    g.DrawRectangle(new Pen(ThemeColors.RBTN_CheckedColor), totalRect);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }
        #endregion
        /// <summary>
        /// Shell execute hands the help link to the operating system's default handler. Unlike the
        /// other handlers, failures here are logged with Logger.Error.
        /// </summary>
        private async void lnkWhatsThis_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo
                {
                    UseShellExecute = true,
                    FileName = Statics.TelegramHelpLink
                });
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Authorize new users to execute commands via telegram
        /// </summary>
        private async void btnTelegramAuthUser_Click(object sender, EventArgs e)
        {
            try
            {

                // Authorizing needs a running bot, so both the enabled toggle and a non-blank
                // token are checked before anything is applied.
                if (!tglTelgramBotEnabled.Checked)
                {
                    swMessageBox.Show("You need to have the bot enable in order to authorize telegram accounts");
                    return;
                }

                if (string.IsNullOrWhiteSpace(txtTelegramApiKey.Text))
                {
                    swMessageBox.Show("You need add your bot token before you can authorize users to use your bot");
                    return;
                }

                //We need to apply the token before we can authorize, so do this.
                ApplySettings();

                // Polls every 50 ms for up to 5 seconds (about 100 checks) for the bot to report
                // IsRunning. The await keeps the dialog responsive while it waits.
                var timeoutAfter = DateTime.UtcNow.AddSeconds(5);
                while (DateTime.UtcNow < timeoutAfter && !WinFormsServiceProvider.SWTelegramBot.IsRunning)
                {
                    await Task.Delay(50);
                }

                // Checks again after the loop, because the loop also ends when the deadline passes
                // while the bot is still not running.
                if (!WinFormsServiceProvider.SWTelegramBot.IsRunning)
                {
                    swMessageBox.Show("Failed to start the telegram bot. Please read the documentation in the link above.");
                    return;
                }

                //Now we start accepting users clicking hello to the bot. This can be cancelled. When canceled, we get out and cancel the update
                //loop. Otherwise we save etc.

                var dialogResult = false;
                // The list of new users is filled inside the using block, after ShowDialog returns
                // but before the auth form is disposed.
                var newUsers = new List<HelloMessageBufferArgs>();
                using (var frmAuth = new frmTelegramBotAuthUserForm())
                {
                    frmAuth.StartPosition = FormStartPosition.CenterParent;
                    // The users are collected whatever the dialog result is, but they are acted on
                    // only when the result is OK.
                    dialogResult = frmAuth.ShowDialog() == DialogResult.OK;
                    newUsers.AddRange(frmAuth.GetNewUsers());
                }
                if (dialogResult)
                {
                    foreach (var userBuf in newUsers)
                    {
                        //New user, add to UI, send confirmation, delete the /home message
                        TelegramAddAuthorizedUserPanel(userBuf.User);
                        // For each user, the initial message is deleted and then the confirmation
                        // is sent. The awaits run one after another, one user at a time.
                        await SWTelegramBot.StaticDeleteMessageAsync(userBuf.ChatId, userBuf.InitialMessageId, false, WinFormsServiceProvider.Logger);
                        await SWTelegramBot.StaticSendMessageAsync(userBuf.ChatId, $"Successfully authorized. Apply your new settings in Sandwich and then click /home to start", true, WinFormsServiceProvider.Logger);
                    }

                    //If we authorized new users then enable apply button
                    if (newUsers.Count > 0)
                    {
                        // Only a non-empty result enables accept. An OK result with no new users
                        // leaves the footer unchanged.
                        ucFooter.AcceptButtonEnabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Builds one row in the authorized-accounts panel: a filling label with the user's text
        /// and a right-docked "X" label that removes the row. The row panel and the remove label
        /// both carry the same TelegramUser in Tag.
        /// </summary>
        private void TelegramAddAuthorizedUserPanel(TelegramUser item)
        {
            //Controls
            var pnl = new Panel();
            var lblName = new swLabel
            {
                LabelType = swLabel.Type.PlainText,
                Text = item.ToString() ?? "",
                Dock = DockStyle.Fill,
                AutoSize = false,
                AutoEllipsis = true
            };

            var lblRemove = new swLabel
            {
                LabelType = swLabel.Type.PlainText,
                Text = "X",
                Dock = DockStyle.Right,
                AutoSize = true,
                AutoEllipsis = true,
                Tag = item
            };
            lblRemove.Click += TelegramRemoveAuthorizedUser_Click;

            //Panel
            pnl.Dock = DockStyle.Top;
            pnl.Margin = new Padding(5);

            //Normally we would use AutoSize, instead just set the size to the label because of a bug in AutoSize.
            pnl.Height = lblName.Height;
            // The remove handler finds this row by comparing its Tag with the remove label's Tag.
            pnl.Tag = item;

            // Docking is laid out in reverse z-order. Adding the Fill label first lets the
            // right-docked "X" claim its edge before the name label fills what is left.
            pnl.Controls.Add(lblName);
            pnl.Controls.Add(lblRemove);

            pnlTelegramAuthorizedAccounts.Controls.Add(pnl);
        }

        /// <summary>
        /// Finds the first row panel whose Tag equals, by ==, the user on the clicked label. If one
        /// is found, it removes that row, unhooks the click handler and enables accept. If the
        /// sender or its Tag has the wrong type, or no row matches, nothing changes.
        /// </summary>
        private void TelegramRemoveAuthorizedUser_Click(object sender, EventArgs e)
        {
            if (sender is swLabel lbl && lbl.Tag is TelegramUser tUser)
            {
                Panel removePnl = null;
                foreach (var control in pnlTelegramAuthorizedAccounts.Controls)
                {
                    if (control is Panel pnl && pnl.Tag is TelegramUser storedTUser && storedTUser == tUser)
                    {
                        removePnl = pnl;
                        break;
                    }
                }

                //If we can remove, show the apply the button
                if (removePnl is not null)
                {
                    pnlTelegramAuthorizedAccounts.Controls.Remove(removePnl);
                    lbl.Click -= TelegramRemoveAuthorizedUser_Click;
                    ucFooter.AcceptButtonEnabled = true;
                }   
            }
        }

        #region Portfolio Manager - Adaptive Chase
        /// <summary>
        /// Writes one aggression level's defaults into that level's three controls. The orderbook
        /// level in bps is copied unchanged, and the min and max order-size fractions are scaled by
        /// 100, so 0.05 shows as 5. Levels outside the four listed cases are ignored.
        /// </summary>
        private void SetAdaptiveChaseDefaults(AggressionLevel level, AdaptiveChaseDefaults defaults)
        {
            switch (level)
            {
                case AggressionLevel.Passive:
                    nvcOrderbookLevelPassive.Value = defaults.OrderbookLevelInBps;
                    nvcMinClipSizePassive.Value = defaults.MinOrderSizePercentageOfTotal * 100;
                    nvcMaxClipSizePassive.Value = defaults.MaxOrderSizePercentageOfTotal * 100;
                    break;
                case AggressionLevel.Neutral:
                    nvcOrderbookLevelNeutral.Value = defaults.OrderbookLevelInBps;
                    nvcMinClipSizeNeutral.Value = defaults.MinOrderSizePercentageOfTotal * 100;
                    nvcMaxClipSizeNeutral.Value = defaults.MaxOrderSizePercentageOfTotal * 100;
                    break;
                case AggressionLevel.Aggressive:
                    nvcOrderbookLevelAggressive.Value = defaults.OrderbookLevelInBps;
                    nvcMinClipSizeAggressive.Value = defaults.MinOrderSizePercentageOfTotal * 100;
                    nvcMaxClipSizeAggressive.Value = defaults.MaxOrderSizePercentageOfTotal * 100;
                    break;
                case AggressionLevel.Custom:
                    nvcOrderbookLevelCustom.Value = defaults.OrderbookLevelInBps;
                    nvcMinClipSizeCustom.Value = defaults.MinOrderSizePercentageOfTotal * 100;
                    nvcMaxClipSizeCustom.Value = defaults.MaxOrderSizePercentageOfTotal * 100;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Starts from the constructor defaults for the level and replaces each field with the
        /// matching control's current text value. A blank box yields null, which stays null through
        /// the division, so the constructor value is kept. Example: a max clip box of 25 gives
        /// 25/100 = 0.25. Unlisted levels return pure constructor defaults.
        /// </summary>
        private AdaptiveChaseDefaults GetAdaptiveChaseDefaults(AggressionLevel level)
        {
            int MULTIPLIER = 100;
            var defaults = new AdaptiveChaseDefaults(level);
            switch (level)
            {
                case AggressionLevel.Passive:
                    defaults.OrderbookLevelInBps = nvcOrderbookLevelPassive.CurrentTextBoxValue ?? defaults.OrderbookLevelInBps;
                    defaults.MinOrderSizePercentageOfTotal = (nvcMinClipSizePassive.CurrentTextBoxValue / MULTIPLIER) ?? defaults.MinOrderSizePercentageOfTotal;
                    defaults.MaxOrderSizePercentageOfTotal = (nvcMaxClipSizePassive.CurrentTextBoxValue / MULTIPLIER) ?? defaults.MaxOrderSizePercentageOfTotal;
                    break;
                case AggressionLevel.Neutral:
                    defaults.OrderbookLevelInBps = nvcOrderbookLevelNeutral.CurrentTextBoxValue ?? defaults.OrderbookLevelInBps;
                    defaults.MinOrderSizePercentageOfTotal = (nvcMinClipSizeNeutral.CurrentTextBoxValue / MULTIPLIER) ?? defaults.MinOrderSizePercentageOfTotal;
                    defaults.MaxOrderSizePercentageOfTotal = (nvcMaxClipSizeNeutral.CurrentTextBoxValue / MULTIPLIER) ?? defaults.MaxOrderSizePercentageOfTotal;
                    break;
                case AggressionLevel.Aggressive:
                    defaults.OrderbookLevelInBps = nvcOrderbookLevelAggressive.CurrentTextBoxValue ?? defaults.OrderbookLevelInBps;
                    defaults.MinOrderSizePercentageOfTotal = (nvcMinClipSizeAggressive.CurrentTextBoxValue / MULTIPLIER) ?? defaults.MinOrderSizePercentageOfTotal;
                    defaults.MaxOrderSizePercentageOfTotal = (nvcMaxClipSizeAggressive.CurrentTextBoxValue / MULTIPLIER) ?? defaults.MaxOrderSizePercentageOfTotal;
                    break;
                case AggressionLevel.Custom:
                    defaults.OrderbookLevelInBps = nvcOrderbookLevelCustom.CurrentTextBoxValue ?? defaults.OrderbookLevelInBps;
                    defaults.MinOrderSizePercentageOfTotal = (nvcMinClipSizeCustom.CurrentTextBoxValue / MULTIPLIER) ?? defaults.MinOrderSizePercentageOfTotal;
                    defaults.MaxOrderSizePercentageOfTotal = (nvcMaxClipSizeCustom.CurrentTextBoxValue / MULTIPLIER) ?? defaults.MaxOrderSizePercentageOfTotal;
                    break;
                default:
                    break;
            }
            return defaults;
        }

        private void ResetAdaptiveChaseDefaults()
        {
            // Only the levels returned by GetNonOverideValues are reset, each to a freshly
            // constructed AdaptiveChaseDefaults.
            var nonOverrideLevels = AggressionLevelExtensions.GetNonOverideValues();
            foreach(var level in nonOverrideLevels)
            {
                var defaults = new AdaptiveChaseDefaults(level);
                SetAdaptiveChaseDefaults(level, defaults);
            }
        }

        private async void btnResetAdaptiveChaseDefaults_Click(object sender, EventArgs e)
        {
            try
            {
                ResetAdaptiveChaseDefaults();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }
        #endregion

        #region Portfolio Manager - Limit Chase and Wick Catcher
        /// <summary>
        /// Loads the saved min and max clip sizes for both algos into their controls, scaled by 100
        /// from the stored fractions.
        /// </summary>
        private void SetLimitChaseAndWickCatcherDefaults()
        {
            nvcMinClipSizeLimitChase.Value = UserSettings.Instance.LimitChaseSettings.MinClipSize * 100;
            nvcMaxClipSizeLimitChase.Value = UserSettings.Instance.LimitChaseSettings.MaxClipSize * 100;
            nvcMinClipSizeWickCatcher.Value = UserSettings.Instance.WickCatcherSettings.MinClipSize * 100;
            nvcMaxClipSizeWickCatcher.Value = UserSettings.Instance.WickCatcherSettings.MaxClipSize * 100;
        }

        /// <summary>
        /// Both algos are reset to the same default min and max clip size, scaled by 100 for
        /// display.
        /// </summary>
        private void ResetLimitChaseAndWickCatcher()
        {
            var resetMinClipSize = AlgoDefaultClipSizeSettings.GetDefaultMinClipSize() * 100;
            var resetMaxClipSize = AlgoDefaultClipSizeSettings.GetDefaultMaxClipSize() * 100;
            nvcMinClipSizeLimitChase.Value = resetMinClipSize;
            nvcMaxClipSizeLimitChase.Value = resetMaxClipSize;
            nvcMinClipSizeWickCatcher.Value = resetMinClipSize;
            nvcMaxClipSizeWickCatcher.Value = resetMaxClipSize;
        }

        /// <summary>
        /// Converts a control's displayed value back to a fraction. A blank box falls back to the
        /// default max or min, depending on isMax. Example: 25 gives 0.25, and blank with isMax
        /// true gives GetDefaultMaxClipSize().
        /// </summary>
        private decimal GetAlgoClipSize(NumericValueControl nvc, bool isMax)
        {
            return (nvc.CurrentTextBoxValue / 100) ?? (isMax ? AlgoDefaultClipSizeSettings.GetDefaultMaxClipSize() : AlgoDefaultClipSizeSettings.GetDefaultMinClipSize());
        }

        private async void btnResetChaseWickDefaults_Click(object sender, EventArgs e)
        {
            try
            {
                ResetLimitChaseAndWickCatcher();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }
        #endregion
        private void LoadCloseWithAlgoOptions()
        {
            // Clearing first keeps repeated loads from duplicating entries. The list order then
            // follows how the saved ClosePositionAlgoParams.Values enumerate.
            lbClosePositionAlgos.Items.Clear();
            foreach (var algoparams in UserSettings.Instance.ClosePositionAlgoParams.Values)
            {
                var item = new DisplayClosingAlgo
                {
                    Prms = algoparams
                };

                lbClosePositionAlgos.Items.Add(item);
            }
        }

        private async void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // The add dialog receives the list box itself and null for the existing
                // parameters. This handler only enables accept when the dialog returns OK.
                using (var frmAddOpt = new frmAddOrEditClosePositionAlgo(lbClosePositionAlgos, null))
                {
                    var result = frmAddOpt.ShowDialog();
                    if (result == DialogResult.OK) ucFooter.AcceptButtonEnabled = true;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        private async void btnEdit_Click(object sender, EventArgs e)
        {
            try
            {
                // Editing needs a selected DisplayClosingAlgo that holds non-default parameters;
                // otherwise the handler returns without opening the dialog.
                if (!(lbClosePositionAlgos.SelectedItem is DisplayClosingAlgo disp_selected_prms)) return;
                if (disp_selected_prms.Prms == default) return;

                using (var frmAddOpt = new frmAddOrEditClosePositionAlgo(lbClosePositionAlgos, disp_selected_prms.Prms))
                {
                    var result = frmAddOpt.ShowDialog();
                    if (result == DialogResult.OK) ucFooter.AcceptButtonEnabled = true;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        private async void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (!(lbClosePositionAlgos.SelectedItem is DisplayClosingAlgo disp_selected_prms)) return;

                // Only the list box entry is removed, and the change is marked pending through the
                // accept button.
                lbClosePositionAlgos.Items.Remove(disp_selected_prms);
                ucFooter.AcceptButtonEnabled = true;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        private async void btnMoveUp_Click(object sender, EventArgs e)
        {
            try
            {
                var index = lbClosePositionAlgos.SelectedIndex;
                // Returns when nothing is selected (-1) or when the item is already first.
                if (index == -1) return;
                if (index == 0) return;

                var newIndex = index - 1;

                var selItem = lbClosePositionAlgos.Items[index];
                // Moves the item by removing it and reinserting it one slot earlier, then
                // reselects it so repeated clicks keep moving the same item. Example: index 2
                // moves to 1.
                lbClosePositionAlgos.Items.RemoveAt(index);
                lbClosePositionAlgos.Items.Insert(newIndex, selItem);
                lbClosePositionAlgos.SelectedIndex = newIndex;

                ucFooter.AcceptButtonEnabled = true;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        private async void btnMoveDown_Click(object sender, EventArgs e)
        {
            try
            {
                var index = lbClosePositionAlgos.SelectedIndex;
                if (index == -1) return;
                // Returns when nothing is selected or the item is already last. Otherwise it
                // mirrors move-up, so index 1 of 4 moves to 2.
                if (index == lbClosePositionAlgos.Items.Count - 1) return;

                var newIndex = index + 1;

                var selItem = lbClosePositionAlgos.Items[index];
                lbClosePositionAlgos.Items.RemoveAt(index);
                lbClosePositionAlgos.Items.Insert(newIndex, selItem);
                lbClosePositionAlgos.SelectedIndex = newIndex;

                ucFooter.AcceptButtonEnabled = true;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        private void btnResetMaxSlippageOptions_Click(object sender, EventArgs e)
        {
            ResetMaxSlippageOptions();
        }

        private void LoadMaxSlippageOptions()
        {
            // Reads the first four saved max-slippage entries, so the list must hold at least
            // four. Each is shown multiplied by 100.
            nvcMaxSlippageOption1.Value = UserSettings.Instance.MaxSlippageOptions[0] * 100;
            nvcMaxSlippageOption2.Value = UserSettings.Instance.MaxSlippageOptions[1] * 100;
            nvcMaxSlippageOption3.Value = UserSettings.Instance.MaxSlippageOptions[2] * 100;
            nvcMaxSlippageOption4.Value = UserSettings.Instance.MaxSlippageOptions[3] * 100;
        }

        private void ResetMaxSlippageOptions()
        {
            // These reset values are written directly in the ×100 display scale, so 0.5 here
            // matches 0.005 in the stored list.
            nvcMaxSlippageOption1.Value = 1m;
            nvcMaxSlippageOption2.Value = 0.5m;
            nvcMaxSlippageOption3.Value = 0.1m;
            nvcMaxSlippageOption4.Value = 0.01m;
        }
    }
}
