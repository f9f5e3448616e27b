/*
 * Loads the user settings form's controls from the UserSettings singleton and reacts to later
 * edits. SetupUserSettingsDefaults shows the user and IP, fills the currency list from Binance
 * live tickers, copies each stored setting into its control, builds the candle-interval and toast
 * lists, and adds one row per app-wide hotkey. It then disables the footer's accept button.
 * control_ValueChanged turns that button on and relabels the currency-bound inputs.
 * rbtn_CheckedChanged and DisplayCorrectPanel share _selectedView and _view to show one settings
 * panel at a time.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.PC;
using MITEVEX.Engine.TelegramBot;
using MITEVEX.WebService.Models;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.Theming;
using WeifenLuo.WinFormsUI.Docking;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmUserSettings : Form
    {
        private async Task SetupUserSettingsDefaults()
        {
            // Shows the signed-in user's email, or "Dev-" plus the OS user name when no user
            // object exists.
            lblCurrentUser.Text = _sandwichUser != null ? _sandwichUser.Email : "Dev-" + Environment.UserName;
            var resp = await HardwareUtils.GetIpInfo();
            // If the IP lookup fails, the label keeps whatever text it already had.
            if (resp.Successful)
            {
                lblCurrentIP.Text = $"{resp.Ip}\r\n({resp.City}, {resp.Country})";
            }

            var exchangeName = ExchangeName.Binance;
            var exchangeSite = ExchangeSite.Live;
            // Builds the currency choices from the live Binance ticker set, whatever exchange the
            // user trades on.
            var ticker = await SubWay.Instance.GetBob(exchangeName, exchangeSite, true);
            var currencies = ticker.GetSWCurrencies().Select(x => x.CurrencySW).ToList();
            // The list items are sorted alphabetically. The unsorted currencies list is used only
            // for the membership test below.
            swUserCurrency.Items = currencies.ConvertAll(new Converter<string, object>(x => x)).OrderBy(c => c).ToList();
            // The stored base currency is upper-cased before the lookup and falls back to "USD" if
            // it is not listed. For example, a stored "eur" becomes "EUR" when Binance lists EUR.
            var selectedCurrency = currencies.Contains(UserSettings.Instance.UserBaseCurrency.ToUpper()) ? UserSettings.Instance.UserBaseCurrency.ToUpper() : "USD";
            swUserCurrency.SelectedItem = selectedCurrency;

            tglDarkMode.Checked = UserSettings.Instance.SelectedTheme == Theme.Dark;
            tglPrivacyMode.Checked = UserSettings.Instance.PrivacyMode;
            tglHideDust.Checked = UserSettings.Instance.HideDust;
            nvcDustLimit.Value = UserSettings.Instance.DustLimit;
            // Money inputs are tagged as the user's base currency. Unit-only inputs such as "days"
            // and "%" pass false and get CurrencyType.sw instead.
            ResetNVCCurrency(nvcDustLimit, selectedCurrency);
            tglRemoveCompletedOrders.Checked = UserSettings.Instance.AcknowledgedOrdersOnCompletion;
            tglApiKeyExpiry.Checked = UserSettings.Instance.ShowKeyExpiryNotification;
            numWithinDays.Value = UserSettings.Instance.KeyExpiryNotificationWithinDays;
            ResetNVCCurrency(numWithinDays, "days", false);

            // Any stored value outside the three known options falls back to Any.
            switch (UserSettings.Instance.QuantityInputView)
            {
                case Sandwich.PortfolioManager.Forms.TradeDMA.Tickets.QuantityInputOption.Any:
                    rbtnAnyCurrency.Checked = true;
                    break;
                case Sandwich.PortfolioManager.Forms.TradeDMA.Tickets.QuantityInputOption.ExchangeCurrency:
                    rbtnExchangeCurrency.Checked = true;
                    break;
                case Sandwich.PortfolioManager.Forms.TradeDMA.Tickets.QuantityInputOption.UserCurrency:
                    rbtnUserCurrency.Checked = true;
                    break;
                default:
                    rbtnAnyCurrency.Checked = true;
                    break;
            }

            tglIncrementQuickFill.Checked = UserSettings.Instance.QuickFillButtonsIncrmement;

            // All four stored quantities are used only when at least four exist, and any beyond
            // the fourth are ignored. With fewer, all four fields get the 1000/5000/10000/100000
            // defaults, even if some values were stored.
            if (UserSettings.Instance.QuickTradeQuantities.Count >= 4)
            {
                nvcQuantity1.Value = UserSettings.Instance.QuickTradeQuantities[0];
                nvcQuantity2.Value = UserSettings.Instance.QuickTradeQuantities[1];
                nvcQuantity3.Value = UserSettings.Instance.QuickTradeQuantities[2];
                nvcQuantity4.Value = UserSettings.Instance.QuickTradeQuantities[3];
            }
            else
            {
                nvcQuantity1.Value = 1000;
                nvcQuantity2.Value = 5000;
                nvcQuantity3.Value = 10000;
                nvcQuantity4.Value = 100000;
            }

            // Only NumericValueControls that sit directly in the panel are relabeled, not nested
            // ones.
            foreach (var element in tpnlQuickFillIncrements.Controls)
            {
                if (element is HelperForms.NumericValueControl.NumericValueControl nvc)
                {
                    ResetNVCCurrency(nvc, selectedCurrency);
                }
            }

            // Price Widget Increments
            var priceWidgetIncrements = UserSettings.Instance.PricingWidgetIncrement.Where(x => x.PricingWidgetIncrementValue > 0).OrderByDescending(x => x.PricingWidgetIncrementValue).Select(x => x.PricingWidgetIncrementValue).ToList();
            // Non-positive increments are dropped and the rest sorted largest first. For example,
            // stored [0.2, 0, 1, 0.5] gives [1, 0.5, 0.2], which fills fields 1 to 3 and sets
            // fields 4 and 5 to 0. Entries beyond five are ignored.
            if (priceWidgetIncrements.Count > 0)
            {
                nudIncrement1.Value = priceWidgetIncrements[0];
                if (priceWidgetIncrements.Count > 1)
                {
                    nudIncrement2.Value = priceWidgetIncrements[1];
                }
                else
                {
                    nudIncrement2.Value = 0;
                }

                if (priceWidgetIncrements.Count > 2)
                {
                    nudIncrement3.Value = priceWidgetIncrements[2];
                }
                else
                {
                    nudIncrement3.Value = 0;
                }

                if (priceWidgetIncrements.Count > 3)
                {
                    nudIncrement4.Value = priceWidgetIncrements[3];
                }
                else
                {
                    nudIncrement4.Value = 0;
                }

                if (priceWidgetIncrements.Count > 4)
                {
                    nudIncrement5.Value = priceWidgetIncrements[4];
                }
                else
                {
                    nudIncrement5.Value = 0;
                }
            }
            else
            {
                // These defaults apply only when no positive increment is stored.
                nudIncrement1.Value = 1;
                nudIncrement2.Value = 0.5m;
                nudIncrement3.Value = 0.2m;
                nudIncrement4.Value = 0.1m;
                nudIncrement5.Value = 0;
            }

            foreach (var element in tpnlPriceWidgetIncrements.Controls)
            {
                if (element is HelperForms.NumericValueControl.NumericValueControl nvc)
                {
                    ResetNVCCurrency(nvc, "%", false);
                }
            }

            tglShowIncrementButtons.Checked = UserSettings.Instance.PriceSelectorShowIncrementButtons;
            tglShowSelectAndExecuteButtons.Checked = UserSettings.Instance.PricingWidgetShowSelectAndExecute;

            // The map is cleared before refilling so a repeat call does not add the same label
            // keys twice. Values are TradingView interval codes: minutes as numbers, plus "D" and
            // "W".
            _tradingViewCandleInterval.Clear();
            _tradingViewCandleInterval.Add("1 minute", "1");
            _tradingViewCandleInterval.Add("3 minutes", "3");
            _tradingViewCandleInterval.Add("5 minutes", "5");
            _tradingViewCandleInterval.Add("15 minutes", "15");
            _tradingViewCandleInterval.Add("30 minutes", "30");
            _tradingViewCandleInterval.Add("1 hour", "60");
            _tradingViewCandleInterval.Add("2 hours", "120");
            _tradingViewCandleInterval.Add("3 hours", "180");
            _tradingViewCandleInterval.Add("4 hours", "240");
            _tradingViewCandleInterval.Add("1 day", "D");
            _tradingViewCandleInterval.Add("1 week", "W"); 

            ddmCandleInterval.Clear();
            ddmCandleInterval.AddRange(_tradingViewCandleInterval.Keys.ToArray());
            // This is a reverse lookup from the stored code to its label. If no code matches,
            // FirstOrDefault returns a default pair whose Key is null.
            ddmCandleInterval.SelectedItem = _tradingViewCandleInterval.FirstOrDefault(x => x.Value == UserSettings.Instance.TradingViewCandleInterval).Key;

            ResetNVCCurrency(nvcMaxSlippage, "%", false);
            nvcMaxSlippage.IncrementSize = 0.01m;
            // Slippage is stored as a fraction and shown as a percent, so 0.005 displays as 0.5.
            // The step of 0.01 is in percentage points.
            nvcMaxSlippage.Value = UserSettings.Instance.DefaultMaxSlippageForMarketOrders * 100;
            rbtnSimpleView.Checked = UserSettings.Instance.IsSimpleQuickTradingView;
            // The two view radio buttons are always set to opposite states.
            rbtnExpandedView.Checked = !UserSettings.Instance.IsSimpleQuickTradingView;

            // A null limit means the check is off, and the input is emptied instead of taking a
            // value.
            if (UserSettings.Instance.FatFingerLimit != null)
            {
                tglFatFingerLimit.Checked = true;
                nvcFatFingerLimit.Value = (decimal)UserSettings.Instance.FatFingerLimit;
            }
            else
            {
                tglFatFingerLimit.Checked = false;
                nvcFatFingerLimit.ClearTextBox();
            }

            // Relabeling comes after the value is set or cleared, for both branches.
            ResetNVCCurrency(nvcFatFingerLimit, selectedCurrency);

            tglOrderPlacementConfirmation.Checked = UserSettings.Instance.ShowConfirmationDMA;
            tglMarketCloseConfirmation.Checked = UserSettings.Instance.ShowConfirmationCloseAtMarket;
            tglQuickTradeConfirmation.Checked = UserSettings.Instance.ShowConfirmationQuickTrade;
            tglOrderCancelConfirmation.Checked = UserSettings.Instance.ShowConfirmationCancelOrder;
            tglOrderAmendConfirmation.Checked = UserSettings.Instance.ShowConfirmationAmendOrder;

            numFillCount.Value = UserSettings.Instance.FillNotifationMaxCount;

            dropToastPosition.Clear();
            // Adds one entry per enum member, in declaration order.
            foreach (ToastPosition position in Enum.GetValues(typeof(ToastPosition)))
            {
                dropToastPosition.Add(position);
            }
            dropToastPosition.SelectedItem = UserSettings.Instance.ToastPosition;

            dropToastScreen.Clear();
            foreach (ToastScreen screen in Enum.GetValues(typeof(ToastScreen)))
            {
                dropToastScreen.Add(screen);
            }
            dropToastScreen.SelectedItem = UserSettings.Instance.ToastScreen;

            tglShowForFills.Checked = UserSettings.Instance.ShowFillNotifications;

            tglTelgramBotEnabled.Checked = UserSettings.Instance.TelegramSettings.Enabled;
            txtTelegramApiKey.Text = UserSettings.Instance.TelegramSecrets.BotToken;
            // Each authorized user gets its own panel.
            foreach (var item in UserSettings.Instance.TelegramSecrets.AuthorizedUsers)
            {
                TelegramAddAuthorizedUserPanel(item);
            }

            tglAutoPing.Checked = UserSettings.Instance.TelegramSettings.Ping_AutoPing;
            // An unrecognised metric leaves every ping radio button as it was.
            switch (UserSettings.Instance.TelegramSettings.Ping_MetricToShow)
            {
                case PingMetric.None:
                    rbtnTelegramPingDataNone.Checked = true;
                    break;
                case PingMetric.UnrealisedPnl:
                    rbtnTelegramPingDataNoneUPnL.Checked = true;
                    break;
                case PingMetric.NetAssetValue:
                    rbtnTelegramPingDataNoneNav.Checked = true;
                    break;
                case PingMetric.ClosestToLiquidation:
                    rbtnTelegramPingDataNoneClosestToLiq.Checked = true;
                    break;
                default:
                    break;
            }
            tglTelegramPrivacyMode.Checked = UserSettings.Instance.TelegramSettings.PrivacyMode;
            tglExcludeTestnet.Checked = UserSettings.Instance.TelegramSettings.ExcludeTestnets;

            tglHotKeysEnabled.Checked = UserSettings.Instance.HotKeysEnabled;

            // Each hotkey becomes one row showing a heading, a description and "Ctrl + key"
            // badges. i is the 1-based row position.
            var items = Statics.AppWideHotkeys;
            var i = 1;
            foreach (var item in items)
            {
                var pnl = new Panel();
                pnl.Height = 50;
                pnl.Parent = pnlHotKeys;
                pnl.Dock = DockStyle.Top;
                pnl.Padding = new Padding(0, 0, 0, 1);
                // All rows except the last get the pnl_Paint handler, so the last row (i ==
                // items.Count) is left without it.
                if (i != items.Count)
                {
                    pnl.Paint += pnl_Paint;
                }
                // Top-docked controls are laid out from the back of the z-order. Bringing each new
                // row to the front places it below the earlier rows, so rows appear in enumeration
                // order.
                pnl.BringToFront();
                // The heading is the hotkey value's name split at capital letters.
                new swLabel()
                {
                    LabelType = swLabel.Type.PlainText,
                    Parent = pnl,
                    AutoSize = false,
                    Dock = DockStyle.Top,
                    TextAlign = ContentAlignment.BottomLeft,
                    ForeColor = ThemeColors.LBL_HeaderColor,
                    FontWeighting = swLabel.FontWeight.Semibold,
                    Padding = new Padding(2, 0, 0, 0),
                    Height = 25,
                    Text = item.Value.ToString().SeparateStringOnCapitalLetters(),
                };

                var lblShdescr = new swLabel()
                {
                    LabelType = swLabel.Type.SubText,
                    AutoSize = false,
                    Parent = pnl,
                    Dock = DockStyle.Fill,
                    TextAlign = ContentAlignment.TopLeft,
                    Text = item.Value.GetDescription(),
                    Padding = new Padding(3, 0, 0, 0)
                };
                // The fill-docked description is brought to the front so it is laid out last and
                // takes only the width left by the right-docked badges.
                lblShdescr.BringToFront();
                var lblShcode2 = new swRoundedLabel()
                {
                    CornerRadius = 5,
                    AutoSize = false,
                    Parent = pnl,
                    Dock = DockStyle.Right,
                    Width = 100,
                    Padding = new Padding(70, 15, 0, 15),
                    ForeColor = ThemeColors.BTN_ForeColor5,
                    Font = new Font("Segoe UI", 9, FontStyle.Bold),
                    Text = "Ctrl"
                };
                // The right-docked badges are laid out from the back. The key label is sent back
                // last, so it sits at the far right, then "+", then "Ctrl", reading "Ctrl + key".
                lblShcode2.SendToBack();
                var lblplsSign = new swLabel()
                {
                    LabelType = swLabel.Type.PlainText,
                    FontWeighting = swLabel.FontWeight.Bold,
                    AutoSize = false,
                    Parent = pnl,
                    Dock = DockStyle.Right,
                    Width = 15,
                    Text = "+",
                    TextAlign = ContentAlignment.MiddleCenter,
                };
                lblplsSign.SendToBack();
                var lblShcode = new swRoundedLabel()
                {
                    CornerRadius = 5,
                    AutoSize = false,
                    Parent = pnl,
                    Dock = DockStyle.Right,
                    Width = 20,
                    Padding = new Padding(0, 15, 0, 15),
                    ForeColor = ThemeColors.BTN_ForeColor5,
                    Font = new Font("Segoe UI", 9, FontStyle.Bold),
                    Text = item.Key.ToString()
                };
                lblShcode.SendToBack();
                i++;
            }

            // Runs after every assignment above, so the form opens with the accept button disabled
            // until control_ValueChanged sees an edit.
            ucFooter.AcceptButtonEnabled = false;
        }

        private void control_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // A missing selection becomes an empty string, so the comparisons below never see
                // null.
                var baseCurrencySelected = swUserCurrency.SelectedItem?.ToString() ?? string.Empty;

                // Reselecting the saved base currency does not count as a change. The comparison
                // is case-sensitive, unlike the upper-cased lookup in setup.
                if (sender == swUserCurrency && baseCurrencySelected == UserSettings.Instance.UserBaseCurrency)
                {
                    return;
                }

                // Any other change from a control wired to this handler enables saving.
                ucFooter.AcceptButtonEnabled = true;

                // The toggle enables or disables the limit input, and switching it off also
                // empties the input.
                if (sender == tglFatFingerLimit)
                {
                    nvcFatFingerLimit.Enabled = tglFatFingerLimit.Checked;
                    if (!tglFatFingerLimit.Checked)
                    {
                        nvcFatFingerLimit.ClearTextBox();
                    }
                }

                // We need to update all quantity currency controls
                if (sender == swUserCurrency && baseCurrencySelected != UserSettings.Instance.UserBaseCurrency)
                {
                    // Only the dust limit and the quick-fill quantities are relabeled with the
                    // newly chosen currency here.
                    ResetNVCCurrency(nvcDustLimit, baseCurrencySelected);
                    foreach (var element in tpnlQuickFillIncrements.Controls)
                    {
                        if (element is HelperForms.NumericValueControl.NumericValueControl nvc)
                        {
                            ResetNVCCurrency(nvc, baseCurrencySelected);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown. If no logger exists, they are dropped silently.
                Loggers.Instance?.LoggerSync?.Error(ex, "control_ValueChanged");
            }
        }

        private void ResetNVCCurrency(HelperForms.NumericValueControl.NumericValueControl nvc, string currency, bool isUserCurrency = true)
        {
            // Clearing first leaves each control with a single currency entry rather than adding
            // to earlier ones.
            nvc.ClearCurrencyAndTypeDictionary();
            nvc.AddCurrencyAndTypeToDictionary(currency, isUserCurrency ? CurrencyType.SWBaseCurrency : CurrencyType.sw);
        }

        private void DisplayCorrectPanel(UserSettingsView view)
        {
            // Besides skipping redundant work, this return ends the re-entry caused below.
            // Checking a radio button raises rbtn_CheckedChanged, which calls back with the same
            // view.
            if (view == _selectedView)
            {
                return;
            }

            // The view is stored before the radio buttons are touched so that the re-entrant call
            // hits the early return.
            _selectedView = view;

            // Hide all panels first
            foreach (var panel in _view.Values)
            {
                // Every known panel is hidden before one is shown.
                panel.Visible = false;
            }

            // For a view with no registered panel, all panels stay hidden.
            if (_view.ContainsKey(view))
            {
                _view[view].Visible = true;
                _view[view].Dock = DockStyle.Fill;
            }

            // The matching radio button is checked so the selector agrees with the panel when this
            // is called from code rather than by a click.
            foreach (var control in pnlRadioButtons.Controls)
            {
                if (control is RadioButton rbtn)
                {
                    if (rbtn.Tag is UserSettingsView v)
                    {
                        if (_selectedView == v)
                        {
                            rbtn.Checked = true;
                        }
                    }
                }
            }
        }

        private void rbtn_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (sender is RadioButton rbtn)
                {
                    // CheckedChanged fires for both the button being unchecked and the one being
                    // checked. Only the newly checked one switches panels.
                    if (!rbtn.Checked)
                    {
                        return;
                    }

                    // Buttons whose Tag is not a UserSettingsView are ignored.
                    if (rbtn.Tag is UserSettingsView view)
                    {
                        DisplayCorrectPanel(view);
                    }
                    else
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown. If no logger exists, they are dropped silently.
                Loggers.Instance?.LoggerSync?.Error(ex, "rbtn_CheckedChanged");
            }
        }
    }
}
