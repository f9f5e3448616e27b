/*
 * Lets the user edit their settings in this dialog: ApplySettings copies the form's control values
 * into the shared UserSettings.Instance and then saves it, while btnResetSetting_Click only puts
 * the controls back to fixed defaults, so a reset takes effect only after a later apply.
 * btnApply_Click runs ApplySettings and logs any exception instead of letting it escape.
 * ApplyTheme is called from ApplySettings only when the dark-mode toggle disagrees with the stored
 * theme. The two paint handlers draw gradient separator lines using the panel's back colour and
 * the theme's underline colour.
 */
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.Theming;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.TelegramBot;
using MITEVEX.Engine.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using Telegram.BotAPI.AvailableTypes;

namespace Sandwich.PortfolioManager.Forms;

public partial class frmUserSettings : Form
{
    private void ApplySettings()
    {

        // If no currency is selected, SelectedItem is null and this line throws before anything
        // else is written, so btnApply_Click logs the error and Save is never reached.
        UserSettings.Instance.UserBaseCurrency = swUserCurrency.SelectedItem.ToString();
        UserSettings.Instance.PrivacyMode = tglPrivacyMode.Checked;

        //App Theme
        var currentTheme = UserSettings.Instance.SelectedTheme;

        // The theme is reloaded only when the toggle differs from the stored theme, so ApplyTheme
        // and its message box do not run on an apply where the theme did not change.
        if (tglDarkMode.Checked && currentTheme != Theme.Dark)
        {
            ApplyTheme(Theme.Dark);
        }
        else if (!tglDarkMode.Checked && currentTheme != Theme.Light)
        {
            ApplyTheme(Theme.Light);
        }

        // Portfolio section
        UserSettings.Instance.DustLimit = nvcDustLimit.CurrentTextBoxValue.GetValueOrDefault();
        UserSettings.Instance.HideDust = tglHideDust.Checked;

        // Orderbook section
        UserSettings.Instance.AcknowledgedOrdersOnCompletion = tglRemoveCompletedOrders.Checked;

        //API Key section
        UserSettings.Instance.ShowKeyExpiryNotification = tglApiKeyExpiry.Checked;
        // The cast drops any fractional part, so a box value of 14.7 is stored as 14 days; an
        // empty box stores 0.
        UserSettings.Instance.KeyExpiryNotificationWithinDays = (int)numWithinDays.CurrentTextBoxValue.GetValueOrDefault();

        //Quick Action Tickets Settings
        QuantityInputOption quantityInputOption = QuantityInputOption.Any;
        // Only the exchange and user currency buttons are read; if neither is checked the option
        // stays Any, which is what the reset's rbtnAnyCurrency selection produces.
        if (rbtnExchangeCurrency.Checked)
        {
            quantityInputOption = QuantityInputOption.ExchangeCurrency;
        }
        else if (rbtnUserCurrency.Checked)
        {
            quantityInputOption = QuantityInputOption.UserCurrency;
        }
        UserSettings.Instance.QuantityInputView = quantityInputOption;
        UserSettings.Instance.QuickFillButtonsIncrmement = tglIncrementQuickFill.Checked;

        // The four values are sorted ascending before saving, so the stored order does not depend
        // on which box held which amount, e.g. boxes 50000, 1000, 100000, 10000 are stored as
        // 1000, 10000, 50000, 100000.
        var quicktradeQty = new List<decimal>
            {
                nvcQuantity1.CurrentTextBoxValue.RoundToNearestValue(decimal.One),
                nvcQuantity2.CurrentTextBoxValue.RoundToNearestValue(decimal.One),
                nvcQuantity3.CurrentTextBoxValue.RoundToNearestValue(decimal.One),
                nvcQuantity4.CurrentTextBoxValue.RoundToNearestValue(decimal.One),
            }.OrderBy(x => x).ToList();

        UserSettings.Instance.QuickTradeQuantities = quicktradeQty;

        // When all five increments are zero the existing increment list is left as it was rather
        // than emptied; otherwise it is cleared and rebuilt below.
        if (!(nudIncrement1.Value == 0 && nudIncrement2.Value == 0 && nudIncrement3.Value == 0 && nudIncrement4.Value == 0 && nudIncrement5.Value == 0))
        {
            UserSettings.Instance.PricingWidgetIncrement.Clear();

            // Each non-zero increment is stored as a pair of percentage entries, the value and its
            // negative; the reset defaults 1, 0.5, 0.2, 0.1, 0 give eight entries: 1, -1, 0.5,
            // -0.5, 0.2, -0.2, 0.1, -0.1.
            if (nudIncrement1.CurrentTextBoxValue != 0)
            {
                UserSettings.Instance.PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                {
                    PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                    PricingWidgetIncrementValue = nudIncrement1.CurrentTextBoxValue.GetValueOrDefault()
                });
                UserSettings.Instance.PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                {
                    PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                    PricingWidgetIncrementValue = nudIncrement1.CurrentTextBoxValue.GetValueOrDefault() * -1
                });
            }
            if (nudIncrement2.CurrentTextBoxValue != 0)
            {
                // A value already present in the list is skipped together with its negative, so
                // entering 1 in both the first and second boxes yields only the single pair 1 and
                // -1.
                if (UserSettings.Instance.PricingWidgetIncrement.Count(x => x.PricingWidgetIncrementValue == nudIncrement2.CurrentTextBoxValue) == 0)
                {
                    UserSettings.Instance.PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                    {
                        PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                        PricingWidgetIncrementValue = nudIncrement2.CurrentTextBoxValue.GetValueOrDefault()
                    });
                    UserSettings.Instance.PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                    {
                        PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                        PricingWidgetIncrementValue = nudIncrement2.CurrentTextBoxValue.GetValueOrDefault() * -1
                    });
                }
            }
            if (nudIncrement3.CurrentTextBoxValue != 0)
            {
                if (UserSettings.Instance.PricingWidgetIncrement.Count(x => x.PricingWidgetIncrementValue == nudIncrement3.CurrentTextBoxValue) == 0)
                {
                    UserSettings.Instance.PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                    {
                        PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                        PricingWidgetIncrementValue = nudIncrement3.CurrentTextBoxValue.GetValueOrDefault()
                    });
                    UserSettings.Instance.PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                    {
                        PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                        PricingWidgetIncrementValue = nudIncrement3.CurrentTextBoxValue.GetValueOrDefault() * -1
                    });
                }
            }
            if (nudIncrement4.CurrentTextBoxValue != 0)
            {
                if (UserSettings.Instance.PricingWidgetIncrement.Count(x => x.PricingWidgetIncrementValue == nudIncrement4.CurrentTextBoxValue) == 0)
                {
                    UserSettings.Instance.PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                    {
                        PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                        PricingWidgetIncrementValue = nudIncrement4.CurrentTextBoxValue.GetValueOrDefault()
                    });
                    UserSettings.Instance.PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                    {
                        PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                        PricingWidgetIncrementValue = nudIncrement4.CurrentTextBoxValue.GetValueOrDefault() * -1
                    });
                }
            }
            if (nudIncrement5.CurrentTextBoxValue != 0)
            {
                if (UserSettings.Instance.PricingWidgetIncrement.Count(x => x.PricingWidgetIncrementValue == nudIncrement5.CurrentTextBoxValue) == 0)
                {
                    UserSettings.Instance.PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                    {
                        PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                        PricingWidgetIncrementValue = nudIncrement5.CurrentTextBoxValue.GetValueOrDefault()
                    });
                    UserSettings.Instance.PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                    {
                        PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                        PricingWidgetIncrementValue = nudIncrement5.CurrentTextBoxValue.GetValueOrDefault() * -1
                    });
                }
            }
        }

        UserSettings.Instance.PriceSelectorShowIncrementButtons = tglShowIncrementButtons.Checked;
        UserSettings.Instance.PricingWidgetShowSelectAndExecute = tglShowSelectAndExecuteButtons.Checked;


        // If the selected text has no entry in _tradingViewCandleInterval, the previously saved
        // candle interval is kept.
        if (ddmCandleInterval.SelectedItem is string candleIntervalString)
        {
            if (_tradingViewCandleInterval.TryGetValue(candleIntervalString, out var v))
            {
                UserSettings.Instance.TradingViewCandleInterval = v;
            }
        }

        // The box holds a percentage and the setting a fraction, so 0.5 in the box is stored as
        // 0.005; an empty box gives null and falls back to _defaultMaxSlippage.
        UserSettings.Instance.DefaultMaxSlippageForMarketOrders = (nvcMaxSlippage.CurrentTextBoxValue / 100) ?? _defaultMaxSlippage;
        UserSettings.Instance.IsSimpleQuickTradingView = rbtnSimpleView.Checked;

        // The limit is stored as null when the toggle is off; when on, the box value is stored as
        // is, which is also null if the box is empty.
        decimal? fatFingerSetting = null;
        if (tglFatFingerLimit.Checked)
        {
            fatFingerSetting = nvcFatFingerLimit.CurrentTextBoxValue;
        }
        UserSettings.Instance.FatFingerLimit = fatFingerSetting;
        UserSettings.Instance.ShowConfirmationDMA = tglOrderPlacementConfirmation.Checked;
        UserSettings.Instance.ShowConfirmationCloseAtMarket = tglMarketCloseConfirmation.Checked;
        UserSettings.Instance.ShowConfirmationQuickTrade = tglQuickTradeConfirmation.Checked;
        UserSettings.Instance.ShowConfirmationCancelOrder = tglOrderCancelConfirmation.Checked;
        UserSettings.Instance.ShowConfirmationAmendOrder = tglOrderAmendConfirmation.Checked;
        // This reads the value saved by the previous apply, because the new toggle state is only
        // written a few lines below, so the fill queue is cleared when notifications were already
        // off.
        if (!UserSettings.Instance.ShowFillNotifications)
        {
            ToastManager.Instance.ClearFillQueue();
        }
        // Convert.ToInt32 turns an empty (null) box into 0 and rounds a fraction to the nearest
        // even integer, e.g. 2.5 becomes 2 and 3.5 becomes 4.
        UserSettings.Instance.FillNotifationMaxCount = Convert.ToInt32(numFillCount.CurrentTextBoxValue);
        // Falls back to BottomRight whenever the selected item is not a ToastPosition value; the
        // screen selection below falls back the same way.
        UserSettings.Instance.ToastPosition = dropToastPosition.SelectedItem is ToastPosition newToastPosition ? newToastPosition : ToastPosition.BottomRight;
        UserSettings.Instance.ToastScreen = dropToastScreen.SelectedItem is ToastScreen newToastScreen ? newToastScreen : ToastScreen.MainSandwichScreen;
        UserSettings.Instance.ShowFillNotifications = tglShowForFills.Checked;

        // Enabling the bot without a token does not abort the apply: the user is told, the toggle
        // is switched off, and the rest is saved with the bot disabled.
        if (string.IsNullOrWhiteSpace(txtTelegramApiKey.Text) && tglTelgramBotEnabled.Checked)
        {
            swMessageBox.Show("You cannot enable the telegram bot without entering your Telegram Bot API Token");
            tglTelgramBotEnabled.Checked = false;
        }
        UserSettings.Instance.TelegramSettings.Enabled = tglTelgramBotEnabled.Checked;
        UserSettings.Instance.TelegramSecrets.BotToken = txtTelegramApiKey.Text;
        List<TelegramUser> authorizedAccounts = new List<TelegramUser>();
        // Authorized users are read back from the Tag of each Panel in the accounts container;
        // other controls and panels without a TelegramUser tag are skipped, and the resulting list
        // replaces the stored one.
        foreach (var g in pnlTelegramAuthorizedAccounts.Controls)
        {
            if (g is Panel panel)
            {
                var x = panel.Tag as TelegramUser;
                if (x != null)
                {
                    authorizedAccounts.Add(x);
                }
            }
        }
        UserSettings.Instance.TelegramSecrets.AuthorizedUsers = authorizedAccounts;
        UserSettings.Instance.TelegramSettings.Ping_AutoPing = tglAutoPing.Checked;
        var selectedPingMetric = PingMetric.None;

        // If no ping radio button is checked the metric stays None.
        if (rbtnTelegramPingDataNone.Checked)
            selectedPingMetric = PingMetric.None;
        else if (rbtnTelegramPingDataNoneUPnL.Checked)
            selectedPingMetric = PingMetric.uPnL;
        else if (rbtnTelegramPingDataNoneNav.Checked)
            selectedPingMetric = PingMetric.NAV;
        else if (rbtnTelegramPingDataNoneClosestToLiq.Checked)
            selectedPingMetric = PingMetric.ClosestToLiq;

        UserSettings.Instance.TelegramSettings.Ping_MetricToShow = selectedPingMetric;
        UserSettings.Instance.TelegramSettings.PrivacyMode = tglTelegramPrivacyMode.Checked;
        UserSettings.Instance.TelegramSettings.ExcludeTestnets = tglExcludeTestnet.Checked;

        UserSettings.Instance.HotKeysEnabled = tglHotKeysEnabled.Checked;
        // Save comes after every assignment above, so an exception part way through leaves the
        // in-memory settings partly updated but not persisted.
        UserSettings.Instance.Save();
        ucFooter.AcceptButtonEnabled = false;
    }

    /// <summary>
    /// Only the controls are changed here; nothing reaches UserSettings until ApplySettings runs,
    /// and any exception is logged and swallowed.
    /// </summary>
    private void btnResetSetting_Click(object sender, EventArgs e)
    {
        try
        {
            var code = "USD";
            swUserCurrency.SelectedItem = code;
            this.tglPrivacyMode.Checked = false;
            ResetNVCCurrency(nvcDustLimit, code, true);
            nvcDustLimit.Value = (decimal)0.0001;
            tglHideDust.Checked = false;

            tglRemoveCompletedOrders.Checked = false;

            tglApiKeyExpiry.Checked = true;
            numWithinDays.Value = (decimal)14;

            rbtnAnyCurrency.Checked = true;
            this.tglIncrementQuickFill.Checked = true;
            nvcQuantity1.Value = 1_000;
            nvcQuantity2.Value = 10_000;
            nvcQuantity3.Value = 50_000;
            nvcQuantity4.Value = 100_000;

            nudIncrement1.Value = 1;
            nudIncrement2.Value = 0.5m;
            nudIncrement3.Value = 0.2m;
            nudIncrement4.Value = 0.1m;
            nudIncrement5.Value = 0;
            tglShowIncrementButtons.Checked = true;
            tglShowSelectAndExecuteButtons.Checked = false;

            ddmCandleInterval.SelectedItem = "30 minutes";
            // The slippage box shows a percentage, so the default fraction is multiplied by 100
            // here to match the division by 100 in ApplySettings.
            nvcMaxSlippage.Value = _defaultMaxSlippage * 100;

            rbtnSimpleView.Checked = true;
            rbtnExpandedView.Checked = false;
            tglFatFingerLimit.Checked = false;
            nvcFatFingerLimit.ClearTextBox();
            tglOrderPlacementConfirmation.Checked = true;
            tglMarketCloseConfirmation.Checked = true;
            tglQuickTradeConfirmation.Checked = true;
            tglOrderAmendConfirmation.Checked = true;
            tglOrderCancelConfirmation.Checked = true;

            numFillCount.Value = 3;
            dropToastPosition.SelectedItem = ToastPosition.BottomRight;
            dropToastScreen.SelectedItem = ToastScreen.MainSandwichScreen;
            tglShowForFills.Checked = true;

            tglTelgramBotEnabled.Checked = false;
            txtTelegramApiKey.ResetText();
            // Removing the account panels means the next apply stores an empty authorized user
            // list.
            pnlTelegramAuthorizedAccounts.Controls.Clear();
            tglAutoPing.Checked = false;
            this.rbtnTelegramPingDataNone.Checked = true;
            this.rbtnTelegramPingDataNoneUPnL.Checked = false;
            this.rbtnTelegramPingDataNoneNav.Checked = false;
            this.rbtnTelegramPingDataNoneClosestToLiq.Checked = false;
            this.tglTelegramPrivacyMode.Checked = false;
            this.tglExcludeTestnet.Checked = false;
        }
        catch (Exception x)
        {
            Loggers.Instance?.LoggerSync?.Error(x, "btnResetSetting_Click");
        }
    }

    /// <summary>
    /// Exceptions from ApplySettings are logged and not rethrown, so a failed apply leaves the
    /// dialog open with no error shown by this handler.
    /// </summary>
    private void btnApply_Click(object sender, EventArgs e)
    {
        try
        {
            ApplySettings();
        }
        catch (Exception x)
        {
            Loggers.Instance?.LoggerSync?.Error(x, "btnApply_Click");
        }
    }

    /// <summary>
    /// Setting DialogResult on a form shown modally closes it, so cancelling discards any control
    /// changes that were not applied.
    /// </summary>
    private void ucFooter_Cancel(object sender, EventArgs e)
    {
        try
        {
            this.DialogResult = DialogResult.Cancel;
        }
        catch (Exception x)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(x, "ucFooter_Cancel");
        }
    }

    #region Settings Misc

    //Actions on Apply

    private void ApplyTheme(Theme theme)
    {
        // The stored theme is updated only when LoadTheme reports success; after a failed load the
        // toggle still differs from the stored theme, so the next apply tries again.
        var success = ThemeManager.LoadTheme(theme);
        if (success)
        {
            // Apply at next launch to prevent colors that are not in the currently applied palette from causing issues
            // Custom splitter colors can be updated but parent containers colors update will still be visible from dialog,
            // which will not be closed during apply.
            UserSettings.Instance.SelectedTheme = theme;
            swMessageBox.Show("A few minor elements will only be styled on the next launch of Sandwich.", "Theme Change", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }

    // Event Handler for Background Border for Panels
    private void pnlSep_Paint(object sender, PaintEventArgs e)
    {
        try
        {
            if (sender is not Panel pnl) return;

            // Draws a 1-pixel-wide vertical line at the panel's left edge that fades from the back
            // colour into the underline colour over the top half, then back out over the bottom
            // half.
            var graphics = e.Graphics;

            // Top half
            Rectangle gradientRect = new Rectangle(
                0,
                0,
                1,
                (pnl.Height - 1) / 2
            );

            // The gradient runs from the rectangle's top-left to its bottom-right corner; with a
            // panel height of 41 the top half is the rectangle (0, 0, 1, 20).
            using (var bgGradientBrush = new LinearGradientBrush(
                new Point(gradientRect.Left, gradientRect.Top),
                new Point(gradientRect.Right, gradientRect.Bottom),
                pnl.BackColor,
                ThemeColors.TXT_UnderlineColor))
            {
                graphics.FillRectangle(bgGradientBrush, gradientRect);
            }

            // Bottom half
            gradientRect = new Rectangle(
                gradientRect.Left,
                gradientRect.Bottom - 1,
                gradientRect.Right,
                (pnl.Height - 1) / 2
            );

            using (var bgGradientBrush = new LinearGradientBrush(
                new Point(gradientRect.Left, gradientRect.Top),
                new Point(gradientRect.Right, gradientRect.Bottom),
                ThemeColors.TXT_UnderlineColor,
                pnl.BackColor))
            {
                graphics.FillRectangle(bgGradientBrush, gradientRect);
            }
        }
        catch (Exception x)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(x, "pnlSep_Paint");
        }
    }

    // Event Handler for Background Border for Panels
    private void pnl_Paint(object sender, PaintEventArgs e)
    {
        try
        {
            if (sender is not Panel pnl) return;

            var graphics = e.Graphics;

            // The rectangle starts at the panel's last pixel row, so only that single row is
            // visible, and it spans the width inside the left and right padding, e.g. width 300
            // with padding 10 and 10 gives x 10 and width 280.
            Rectangle gradientRect = new Rectangle(
                pnl.Padding.Left,
                pnl.Height - 1,
                pnl.Width - (pnl.Padding.Left + pnl.Padding.Right),
                pnl.Height - 1 // Resizing uses smaller height for UX purposes
            );

            // The gradient is horizontal, going from the underline colour at the left padding edge
            // to the panel's back colour at the right.
            using (var bgGradientBrush = new LinearGradientBrush(
                new Point(gradientRect.Left, gradientRect.Bottom),
                new Point(gradientRect.Right, gradientRect.Bottom),
                ThemeColors.TXT_UnderlineColor,
                pnl.BackColor))
            {
                graphics.FillRectangle(bgGradientBrush, gradientRect);
            }
        }
        catch (Exception x)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(x, "pnl_Paint");
        }
    }
    #endregion

}
