/*
 * Moves the settings form's controls into the shared UserSettings instance, resets those controls
 * to defaults, and switches between the form's setting panels. Radio buttons tagged with a
 * UserSettingsView drive DisplayCorrectPanel, which also re-checks the matching button. The Apply
 * handler runs ApplySettings, which copies each control into UserSettings.Instance, saves once at
 * the end, and then disables the footer's accept button. The Reset handler changes only the
 * controls, so nothing is stored until Apply runs again. The event handlers are async void and log
 * any exception instead of letting it escape.
 */
using Sandwich.Forms;
using Sandwich.CustomControls;
using Sandwich.ServiceProviders;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models;
using MITEVEX.Models.DTO.Settings;
using MITEVEX.Models.Enums;
using MITEVEX.Models.EngineModels;
using System.Net.Mail;
using System.Windows.Forms;
using MITEVEX.WebService.Models.Enums;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using Image = System.Drawing.Image;
using static Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PriceWidgetModels;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmUserSettings : Form
    {
        /// <summary>
        /// Replaces every currency mapping on the control with a single entry, typed as the user
        /// currency by default or as the quote currency when isUserCurrency is false.
        /// </summary>
        private void ResetNVCCurrency(NumericValueControl nvc, string currency, bool isUserCurrency = true)
        {
            nvc.ClearCurrencyAndTypeDictionary();
            nvc.AddCurrencyAndTypeToDictionary(currency, isUserCurrency ? CurrencyType.UserCurrency : CurrencyType.QuoteCurrency);
        }

        /// <summary>
        /// Shows the panel registered for the given view and hides all the others. Setting
        /// rbtn.Checked below raises rbtn_CheckedChanged, which calls back into this method. The
        /// early return for an unchanged view stops that loop after one pass.
        /// </summary>
        private void DisplayCorrectPanel(UserSettingsView view)
        {
            if (view == _selectedView)
            {
                return;
            }

            _selectedView = view;

            // Every registered panel is hidden first, so at most one panel stays visible even if
            // the view has no entry in _view.
            foreach (var panel in _view.Values)
            {
                panel.Visible = false;
            }
            if (_view.ContainsKey(view))
            {
                _view[view].Visible = true;
                _view[view].Dock = DockStyle.Fill;
            }

            // Keeps the radio buttons in step when the view is changed from code rather than by a
            // click. Buttons whose Tag is not a UserSettingsView are skipped.
            foreach (var item in pnlRadioButtons.Controls)
            {
                if (item is RadioButton rbtn && rbtn.Tag is UserSettingsView buttonView)
                {
                    if (_selectedView == buttonView)
                    {
                        rbtn.Checked = true;
                    }
                }
            }
        }


        /// <summary>
        /// CheckedChanged fires both for the button that loses its check and for the one that gains
        /// it. Only the newly checked button with a UserSettingsView tag leads to a panel switch.
        /// </summary>
        private async void rbtn_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (sender is not RadioButton rbtn)
                {
                    return;
                }

                //if checked then make the corresponding panel true.
                if (!rbtn.Checked)
                {
                    return;
                }

                //otherwise
                if (rbtn.Tag is UserSettingsView view)
                {
                }
                else
                {
                    return;
                }

                DisplayCorrectPanel(view);


            }
            catch (Exception ex)
            {
                // The logging call has its own try so that a failure while logging cannot escape
                // this async void handler.
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, nameof(rbtn_CheckedChanged));
                }
                catch (Exception ignore)
                {

                }
            }
        }

        /// <summary>
        /// Copies the controls into UserSettings.Instance in sequence and persists them with a
        /// single Save call. If any step throws, Save is not reached and the accept button stays
        /// enabled, because the exception goes to btnApply_Click.
        /// </summary>
        private void ApplySettings()
        {
            
            UserSettings.Instance.UserBaseCurrency = swUserCurrency.SelectedItem.ToString();
            UserSettings.Instance.PrivacyMode = tglPrivacyMode.Checked;

            // ApplyTheme runs only when the toggle differs from the stored theme, so pressing
            // Apply with no change does not re-theme the form.
            var currentTheme = UserSettings.Instance.SelectedTheme;
            if (tglDarkMode.Checked && currentTheme != Theming.Theme.Dark)
            {
                ApplyTheme(Theming.Theme.Dark);
            }
            else if (!tglDarkMode.Checked && currentTheme != Theming.Theme.Light)
            {
                ApplyTheme(Theming.Theme.Light);
            }
            UserSettings.Instance.AcknowledgedOrdersOnCompletion = tglRemoveCompletedOrders.Checked;
            UserSettings.Instance.DustLimit = nvcDustLimit.CurrentTextBoxValue ?? 0;
            UserSettings.Instance.HideDust = tglHideDust.Checked;
            UserSettings.Instance.ShowKeyExpiryNotification = tglApiKeyExpiry.Checked;
            // The cast truncates, so an entry of 14.9 is stored as 14 days. An empty box is stored
            // as 0.
            UserSettings.Instance.KeyExpiryNotificationWithinDays = (int)(numWithinDays.CurrentTextBoxValue ?? 0);

            // Any is used when neither the exchange-currency nor the user-currency button is
            // checked.
            var selectedOption = QuantityInputOption.Any;
            if (rbtnExchangeCurrency.Checked)
            {
                selectedOption = QuantityInputOption.ExchangeCurrency;
            }
            else if (rbtnUserCurrency.Checked)
            {
                selectedOption = QuantityInputOption.UserCurrency;
            }
            UserSettings.Instance.QuantityInputView = selectedOption;
            UserSettings.Instance.QuickFillButtonsIncrmement = tglIncrementQuickFill.Checked;
            // Empty quantity boxes count as 0. Each value is rounded with a step of one before
            // sorting.
            var filledValues = new List<decimal>()
                {
                    nvcQuantity1.CurrentTextBoxValue.GetValueOrDefault().RoundToNearestValue(decimal.One),
                    nvcQuantity2.CurrentTextBoxValue.GetValueOrDefault().RoundToNearestValue(decimal.One),
                    nvcQuantity3.CurrentTextBoxValue.GetValueOrDefault().RoundToNearestValue(decimal.One),
                    nvcQuantity4.CurrentTextBoxValue.GetValueOrDefault().RoundToNearestValue(decimal.One)
                };

            // Values are stored in ascending order whatever the box order. For example, 50000,
            // 1000, 100000, 10000 become 1000, 10000, 50000, 100000.
            var sortedFilled = filledValues.OrderBy(x => x).ToList();

            UserSettings.Instance.QuickTradeQuantities = sortedFilled;

            // The stored increment list is rebuilt only when at least one increment control's
            // Value is non-zero. If all five are zero, the previously saved increments remain.
            if ((nudIncrement1.Value != decimal.Zero) ||
                nudIncrement2.Value != decimal.Zero ||
                nudIncrement3.Value != decimal.Zero ||
                nudIncrement4.Value != decimal.Zero ||
                nudIncrement5.Value != decimal.Zero)
            {
                UserSettings.Instance.PricingWidgetIncrement.Clear();

                // Each non-zero increment is stored as a pair, the percentage and its negation.
                // For example, 0.5 adds 0.5 and -0.5. The first increment is added without a
                // duplicate check because the list was just cleared.
                if (nudIncrement1.CurrentTextBoxValue != decimal.Zero)
                {
                    UserSettings.Instance.PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                    {
                        PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                        PricingWidgetIncrementValue = nudIncrement1.CurrentTextBoxValue ?? decimal.Zero
                    });

                    UserSettings.Instance.PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                    {
                        PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                        PricingWidgetIncrementValue = (nudIncrement1.CurrentTextBoxValue ?? decimal.Zero) * decimal.MinusOne
                    });
                }

                // Increments two to five are skipped when their positive value is already in the
                // list. For example, with increment 1 and increment 2 both set to 1, the list
                // holds only 1 and -1.
                if (nudIncrement2.CurrentTextBoxValue != decimal.Zero && UserSettings.Instance.PricingWidgetIncrement.Count(x => x.PricingWidgetIncrementValue == nudIncrement2.CurrentTextBoxValue) == 0)
                {
                    UserSettings.Instance.PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                    {
                        PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                        PricingWidgetIncrementValue = nudIncrement2.CurrentTextBoxValue ?? decimal.Zero
                    });

                    UserSettings.Instance.PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                    {
                        PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                        PricingWidgetIncrementValue = (nudIncrement2.CurrentTextBoxValue ?? decimal.Zero) * decimal.MinusOne
                    });
                }

                if (nudIncrement3.CurrentTextBoxValue != decimal.Zero && UserSettings.Instance.PricingWidgetIncrement.Count(x => x.PricingWidgetIncrementValue == nudIncrement3.CurrentTextBoxValue) == 0)
                {
                    UserSettings.Instance.PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                    {
                        PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                        PricingWidgetIncrementValue = nudIncrement3.CurrentTextBoxValue ?? decimal.Zero
                    });

                    UserSettings.Instance.PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                    {
                        PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                        PricingWidgetIncrementValue = (nudIncrement3.CurrentTextBoxValue ?? decimal.Zero) * decimal.MinusOne
                    });
                }

                if (nudIncrement4.CurrentTextBoxValue != decimal.Zero && UserSettings.Instance.PricingWidgetIncrement.Count(x => x.PricingWidgetIncrementValue == nudIncrement4.CurrentTextBoxValue) == 0)
                {
                    UserSettings.Instance.PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                    {
                        PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                        PricingWidgetIncrementValue = nudIncrement4.CurrentTextBoxValue ?? decimal.Zero
                    });

                    UserSettings.Instance.PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                    {
                        PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                        PricingWidgetIncrementValue = (nudIncrement4.CurrentTextBoxValue ?? decimal.Zero) * decimal.MinusOne
                    });
                }

                if (nudIncrement5.CurrentTextBoxValue != decimal.Zero && UserSettings.Instance.PricingWidgetIncrement.Count(x => x.PricingWidgetIncrementValue == nudIncrement5.CurrentTextBoxValue) == 0)
                {
                    UserSettings.Instance.PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                    {
                        PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                        PricingWidgetIncrementValue = nudIncrement5.CurrentTextBoxValue ?? decimal.Zero
                    });

                    UserSettings.Instance.PricingWidgetIncrement.Add(new PricingWidgetIncrement()
                    {
                        PricingWidgetIncrementType = PricingWidgetIncrementType.Percentage,
                        PricingWidgetIncrementValue = (nudIncrement5.CurrentTextBoxValue ?? decimal.Zero) * decimal.MinusOne
                    });
                }
            }

            UserSettings.Instance.PriceSelectorShowIncrementButtons = tglShowIncrementButtons.Checked;
            UserSettings.Instance.PricingWidgetShowSelectAndExecute = tglShowSelectAndExecuteButtons.Checked;

            // The interval is updated only when the displayed name maps to a TradingView interval
            // string. Otherwise the previous interval stays.
            var candleDisplayName = ddmCandleInterval.SelectedItem as string;
            if (candleDisplayName != null && _tradingViewCandleInterval.TryGetValue(candleDisplayName, out var candleString))
            {
                UserSettings.Instance.TradingViewCandleInterval = candleString;
            }

            // The box holds a percentage and the setting holds a fraction, so 0.5 becomes 0.005.
            // An empty box makes the division null, and _defaultMaxSlippage is used instead.
            UserSettings.Instance.DefaultMaxSlippageForMarketOrders = (nvcMaxSlippage.CurrentTextBoxValue / 100) ?? _defaultMaxSlippage;
            UserSettings.Instance.IsSimpleQuickTradingView = rbtnSimpleView.Checked;
            // A null limit means the fat-finger check is off. When the toggle is on, the box value
            // is stored even if it is empty.
            UserSettings.Instance.FatFingerLimit = tglFatFingerLimit.Checked ? nvcFatFingerLimit.CurrentTextBoxValue : null;

            UserSettings.Instance.ShowConfirmationDMA = tglOrderPlacementConfirmation.Checked;
            UserSettings.Instance.ShowConfirmationCloseAtMarket = tglMarketCloseConfirmation.Checked;
            UserSettings.Instance.ShowConfirmationQuickTrade = tglQuickTradeConfirmation.Checked;
            UserSettings.Instance.ShowConfirmationCancelOrder = tglOrderCancelConfirmation.Checked;
            UserSettings.Instance.ShowConfirmationAmendOrder = tglOrderAmendConfirmation.Checked;

            // This reads the stored flag before tglShowForFills is copied into it further down, so
            // the queue is cleared according to the value from the previous save.
            if (!UserSettings.Instance.ShowFillNotifications)
            {
                Sandwich.Forms.ToastNotifications.ToastManager.Instance.ClearFillQueue();
            }

            // Convert.ToInt32 treats a null value as 0 and rounds other values to the nearest
            // integer, with halves going to the even number.
            UserSettings.Instance.FillNotifationMaxCount = Convert.ToInt32(numFillCount.CurrentTextBoxValue);
            // A drop-down selection that is not a ToastPosition or ToastScreen falls back to
            // bottom right on the primary monitor.
            UserSettings.Instance.ToastPosition = (dropToastPosition.SelectedItem is ToastPosition toastPosition ? toastPosition : ToastPosition.BottomRight);
            UserSettings.Instance.ToastScreen = (dropToastScreen.SelectedItem is ToastScreen toastScreen ? toastScreen : ToastScreen.PrimaryMonitor);
            UserSettings.Instance.ToastNotificationDoNotDisturb = tglDoNotDisturb.Checked;
            UserSettings.Instance.ShowFillNotifications = tglShowForFills.Checked;

            // The toggle is switched off before TelegramSettings is built below, so an enabled bot
            // with a blank token is saved as disabled. The token text is saved either way.
            if (string.IsNullOrWhiteSpace(txtTelegramApiKey.Text) && tglTelgramBotEnabled.Checked)
            {
                swMessageBox.Show("You cannot enable the telegram bot without entering your Telegram Bot API Token");
                tglTelgramBotEnabled.Checked = false;
            }

            UserSettings.Instance.TelegramSecrets.BotToken = txtTelegramApiKey.Text;

            // Authorized users are taken only from child panels whose Tag holds a TelegramUser.
            // Other controls in the container are ignored.
            var authUsers = new List<TelegramUser>();
            foreach (var ctl in pnlTelegramAuthorizedAccounts.Controls)
            {
                if(ctl is Panel panel)
                {
                    if(panel.Tag is TelegramUser user)
                    {
                        authUsers.Add(user);
                    }
                }
            }

            UserSettings.Instance.TelegramSecrets.AuthorizedUsers = authUsers;

            // None is kept when no ping-data button is checked.
            var pingDataToShow = PingMetric.None;
            if (rbtnTelegramPingDataNone.Checked)
            {
                pingDataToShow = PingMetric.None;
            }
            else if (rbtnTelegramPingDataNoneUPnL.Checked)
            {
                pingDataToShow = PingMetric.UPnL;
            }
            else if (rbtnTelegramPingDataNoneNav.Checked)
            {
                pingDataToShow = PingMetric.NAV;
            }
            else if (rbtnTelegramPingDataNoneClosestToLiq.Checked)
            {
                pingDataToShow = PingMetric.ClosestToLiq;
            }

            UserSettings.Instance.TelegramSettings = new TelegramSettings
            {
                Enabled = tglTelgramBotEnabled.Checked,
                Ping_AutoPing = tglAutoPing.Checked,
                Ping_MetricToShow = pingDataToShow,
                PrivacyMode = tglTelegramPrivacyMode.Checked,
                ExcludeTestnets = tglExcludeTestnet.Checked
            };

            UserSettings.Instance.HotKeysEnabled = tglHotKeysEnabled.Checked;

            // The adaptive chase defaults from GetAdaptiveChaseDefaults are stored for every level
            // in GetNonOverideValues.
            var validAggressionLevelValues = AggressionLevelExtensions.GetNonOverideValues();
            foreach (var item in validAggressionLevelValues)
            {
                var defaults = GetAdaptiveChaseDefaults(item);
                UserSettings.Instance.AdaptiveChaseSettings.SetDefault(item, defaults);
            }

            // The closing-algo collection is replaced rather than merged, so algos removed from
            // the list box disappear from the settings. Each entry is keyed by its parameters'
            // Guid.
            UserSettings.Instance.ClosePositionAlgoParams = new();
            foreach (var item in lbClosePositionAlgos.Items)
            {
                if(item is DisplayClosingAlgo displayClosingAlgo)
                {
                    UserSettings.Instance.ClosePositionAlgoParams.Add(displayClosingAlgo.Prms.Guid, displayClosingAlgo.Prms);
                }
            }

            UserSettings.Instance.WickCatcherSettings = new AlgoDefaultClipSizeSettings
            {
                MaxClipSize = GetAlgoClipSize(nvcMaxClipSizeWickCatcher, true),
                MinClipSize = GetAlgoClipSize(nvcMinClipSizeWickCatcher, false),
            };

            UserSettings.Instance.LimitChaseSettings = new AlgoDefaultClipSizeSettings
            {
                MaxClipSize = GetAlgoClipSize(nvcMaxClipSizeLimitChase, true),
                MinClipSize = GetAlgoClipSize(nvcMinClipSizeLimitChase, false),
            };

            // Exactly four options are required. A stored list of any other length is replaced by
            // four zeros before filling. A list that already has four entries is overwritten in
            // place.
            var maxSlippageOptions = UserSettings.Instance.MaxSlippageOptions;

            if(maxSlippageOptions.Count != 4)
            {
                maxSlippageOptions = new List<decimal>(new decimal[4]);
            }

            // Entries are percentages converted to fractions. An empty box uses the per-slot
            // default, so option 1 left empty becomes 0.01 / 100 = 0.0001.
            maxSlippageOptions[0] = (nvcMaxSlippageOption1.CurrentTextBoxValue ?? 0.01m) / 100M;
            maxSlippageOptions[1] = (nvcMaxSlippageOption2.CurrentTextBoxValue ?? 0.005m) / 100M;
            maxSlippageOptions[2] = (nvcMaxSlippageOption3.CurrentTextBoxValue ?? 0.001m) / 100M;
            maxSlippageOptions[3] = (nvcMaxSlippageOption4.CurrentTextBoxValue ?? 0.0001m) / 100M;

            UserSettings.Instance.MaxSlippageOptions = maxSlippageOptions;
            UserSettings.Instance.Save();

            // The accept button stays disabled until something else re-enables it, which signals
            // that the controls now match the saved settings.
            ucFooter.AcceptButtonEnabled = false;
        }

        /// <summary>
        /// Restores default values in the controls only. Nothing is written to UserSettings until
        /// Apply is pressed. Some of these assignments may raise the controls' change events.
        /// </summary>
        private async void btnResetSetting_Click(object sender, EventArgs e)
        {
            try
            {
                string defaultUserSelect = "USD";
                swUserCurrency.SelectedItem = defaultUserSelect;
                tglPrivacyMode.Checked = false;
                tglRemoveCompletedOrders.Checked = false;
                // The dust limit control's currency mappings are reset to USD before its default
                // value is set.
                ResetNVCCurrency(nvcDustLimit, defaultUserSelect);
                nvcDustLimit.Value = 0.0001M;
                tglHideDust.Checked = false;
                tglApiKeyExpiry.Checked = true;
                numWithinDays.Value = 14;
                rbtnAnyCurrency.Checked = true;
                tglIncrementQuickFill.Checked = true;
                nvcQuantity1.Value = 1000;
                nvcQuantity2.Value = 10000;
                nvcQuantity3.Value = 50000;
                nvcQuantity4.Value = 100000;
                // nudIncrement5 is reset to 0, so the next Apply stores only the pairs for 1, 0.5,
                // 0.2 and 0.1.
                nudIncrement1.Value = 1;
                nudIncrement2.Value = 0.5m;
                nudIncrement3.Value = 0.2m;
                nudIncrement4.Value = 0.1m;
                nudIncrement5.Value = 0;
                tglShowIncrementButtons.Checked = true;
                tglShowSelectAndExecuteButtons.Checked = false;
                ddmCandleInterval.SelectedItem = "30 minutes";
                // The stored default slippage is a fraction and the box shows a percentage, which
                // is why it is multiplied by 100 here and divided by 100 in ApplySettings.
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
                dropToastScreen.SelectedItem = ToastScreen.PrimaryMonitor;
                tglDoNotDisturb.Checked = false;
                tglShowForFills.Checked = true;
                tglTelgramBotEnabled.Checked = false;
                txtTelegramApiKey.ResetText();
                // Removing the user panels means the next Apply saves an empty authorized-user
                // list.
                pnlTelegramAuthorizedAccounts.Controls.Clear();
                tglAutoPing.Checked = false;
                rbtnTelegramPingDataNone.Checked = true;
                rbtnTelegramPingDataNoneUPnL.Checked = false;
                rbtnTelegramPingDataNoneNav.Checked = false;
                rbtnTelegramPingDataNoneClosestToLiq.Checked = false;
                tglTelegramPrivacyMode.Checked = false;
                tglExcludeTestnet.Checked = false;
                ResetAdaptiveChaseDefaults();
                ResetLimitChaseAndWickCatcher();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, nameof(btnResetSetting_Click));
                }
                catch (Exception ignore)
                {

                }
            }
        }

        /// <summary>
        /// ApplySettings runs on the UI thread. Any exception is logged, and the accept button
        /// keeps its current state because Save was not reached.
        /// </summary>
        private async void btnApply_Click(object sender, EventArgs e)
        {
            try
            {
                ApplySettings();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, nameof(btnApply_Click));
                }
                catch (Exception ignore)
                {

                }
            }
        }
    }
}
