#pragma warning disable IDE1006 // Styling

#region Preprocessor directives

#region SANDWICH

#if SANDWICH_TELEGRAM_BOT
using Sandwich.Structs;
#endif

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.Enums;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models.Enums;
using Exchange = MITEVEX.WebService.Models.ExchangeName;
using System.Net.Http.Json;
using Google.Authenticator;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using MITEVEX.WebService.Models;



#if SANDWICH_TELEGRAM_BOT
using Telegram.BotAPI.GettingUpdates;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using MITEVEX.WebService.Models;
#endif
#if SANDWICH_ACMEBLOCK || SANDWICH_STROWGER
using Swap = MITEVEX.Models.Swap;
using static Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PriceWidgetModels;
#endif



#endregion

#endregion

namespace Sandwich.PortfolioManager.Forms;

public partial class frmUserSettings : Form
{
    private void SetColors()
    {
        Action<NumericValueControl> setNVC = (NumericValueControl nvc) =>
        {
            nvc.BackColor = ThemeColors.NVC_BackColor;
            nvc.ForeColor = ThemeColors.NVC_NumbrColor;
            nvc.PaddingFillColour = ThemeColors.BTN_BorderColor4;
        };

        BackColor = ThemeColors.FRM_BackColor;

        foreach (var control in pnlRadioButtons.Controls)
        {
            if (control is RadioButton)
            {
                var rb = (RadioButton)control;
                rb.FlatAppearance.CheckedBackColor = ThemeColors.HoverLightGold;
                rb.ForeColor = ThemeColors.PlainTextGray;
            }

        }



        Action<Label> setLabel = (Label lbl) =>
        {
            lbl.ForeColor = ThemeColors.LBL_HeaderColor;
        };

        setLabel(lblAccount);
        setLabel(lblIP);
        setLabel(lblUserCurrency);
        setLabel(lblPrivacyMode);
        setLabel(lblDarkTheme);
        setLabel(lblRemoveCompletedOrders);
        setLabel(lblHideDust);
        setNVC(nvcDustLimit);
        setLabel(lblApiKeyExpiry);
        setNVC(numWithinDays);
        setLabel(lblQuantityInputBox);
        setLabel(lblQuickFillIncrements);
        foreach (var control in tpnlQuickFillIncrements.Controls)
        {
            if (control is NumericValueControl)
            {
                setNVC((NumericValueControl)control);
            }
        }
        setLabel(lblPriceWidgetIncrements);
        foreach (var control in tpnlPriceWidgetIncrements.Controls)
        {
            if (control is NumericValueControl)
            {
                setNVC((NumericValueControl)control);
            }
        }



        setLabel(lblShowIncrementButtons);
        setLabel(lblShowSelectAndExecuteButtons);

        setLabel(lblChart);
        setLabel(lblDefaultMaxSlippage);

        setNVC(nvcMaxSlippage);
        setLabel(lblQuickTrading);

        rbtnSimpleView.FlatAppearance.CheckedBackColor = ThemeColors.FRM_BackColor;
        rbtnSimpleView.FlatAppearance.MouseDownBackColor = ThemeColors.FRM_BackColor;

        rbtnExpandedView.FlatAppearance.CheckedBackColor = ThemeColors.FRM_BackColor;
        rbtnExpandedView.FlatAppearance.MouseDownBackColor = ThemeColors.FRM_BackColor;

        setLabel(lblFatFingerProtection);
        setLabel(lblOrderPlacementConfirmation);
        setLabel(lblMarketCloseConfirmation);
        setLabel(lblQuickTradeConfirmation);
        setLabel(lblQuickTradeConfirmation);
        setLabel(lblOrderCancelConfirmation);
        setLabel(lblOrderAmendConfirmation);

        setLabel(lblMaxNotificationCount);
        setNVC(numFillCount);
        setLabel(lblNotificationPosition);
        setLabel(lblNotificationScreen);
        setLabel(lblDoNotDisturb);
        setLabel(lblShowForFills);

        setLabel(lblTelegramSetup);
        lblTelgramBotEnabledDescription2.ForeColor = ThemeColors.WarningOrange;
        setLabel(lblTelegramBotEnabled);
        setLabel(lblTelegramAPIToken);
        setLabel(lblAuthoriseTelegramAccount);
        pnlTGAuthAccountBorder.BackColor = ThemeColors.TXT_UnderlineColor;
        pnlTelegramAuthorizedAccounts.BackColor = ThemeColors.FRM_BackColor;
        setLabel(lblAutoPing);
        setLabel(lblTelegramPrivacyMode);
        setLabel(lblExcludeTestnet);

        setLabel(lblHotKeysEnabled);

        pnlCloseDefaultsBorder.BackColor = ThemeColors.BTN_BorderColor4;

        setLabel(lblAdaptiveChaseDefaults);
        foreach (var control in tpnlAdaptiveChaseDefaults.Controls)
        {
            if (control is NumericValueControl)
            {
                setNVC((NumericValueControl)control);
            }
        }

        foreach (var control in tpnlChaseWickDefaults.Controls)
        {
            if (control is NumericValueControl)
            {
                setNVC((NumericValueControl)control);
            }
        }
        foreach (var control in tpnlMaxSlippageOptions.Controls)
        {
            if (control is NumericValueControl)
            {
                setNVC((NumericValueControl)control);
            }
        }
        btnResetSetting.ForeColor = ThemeColors.LBL_SubHeaderColor;

        pnlFooterLine.BackColor = ThemeColors.FTR_SeparatorLineColor;
        this.Refresh();
    }

    #region Form Events

    private async void frmUserSettings_Load(object sender, EventArgs e)
    {
        try
        {

            await SetupUserSettingsDefaults();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error(ex, "frmUserSettings_Load");
            }
            catch (Exception)
            {
            }
        }
    }


    // SET SETTINGS ##################################################################################################

    private async Task SetupUserSettingsDefaults()
    {
        lblCurrentUser.Text = _sandwichUser == null ? "Dev-" + Environment.UserName : _sandwichUser.Email;
        var ipinfo = await MITEVEX.Engine.PC.HardwareUtils.GetIpInfo();
        if (ipinfo.Successful)
        {
            lblCurrentIP.Text = $"{ipinfo.Ip}\r\n({ipinfo.City}, {ipinfo.Country})";
        }

        var swCurrency = await WinFormsServiceProvider.SubWay.GetBob(Exchange.Binance, ExchangeSite.Live);
        List<string> tickers = swCurrency.GetSWCurrencies().Select(x => x.CurrencySW).ToList();
        swUserCurrency.Items = tickers.ConvertAll(x => (object)x).OrderBy(c => c).ToList();
        string ticker = tickers.Contains(Sandwich.Forms.UserSettings.Instance.UserBaseCurrency.ToUpper()) ? Sandwich.Forms.UserSettings.Instance.UserBaseCurrency.ToUpper() : "USD";
        swUserCurrency.SelectedItem = ticker;

        tglDarkMode.Checked = Sandwich.Forms.UserSettings.Instance.SelectedTheme == Theme.Dark;
        tglPrivacyMode.Checked = Sandwich.Forms.UserSettings.Instance.PrivacyMode;
        tglRemoveCompletedOrders.Checked = Sandwich.Forms.UserSettings.Instance.AcknowledgedOrdersOnCompletion;

        tglHideDust.Checked = Sandwich.Forms.UserSettings.Instance.HideDust;
        nvcDustLimit.Value = Sandwich.Forms.UserSettings.Instance.DustLimit;
        ResetNVCCurrency(nvcDustLimit, ticker, true);

        tglApiKeyExpiry.Checked = Sandwich.Forms.UserSettings.Instance.ShowKeyExpiryNotification;
        numWithinDays.Value = Sandwich.Forms.UserSettings.Instance.KeyExpiryNotificationWithinDays;
        ResetNVCCurrency(numWithinDays, "days", false);


        //QUICK TRADING ###########################################################################

        switch (Sandwich.Forms.UserSettings.Instance.QuantityInputView)
        {
            case QuantityInputOption.Any:
                rbtnAnyCurrency.Checked = true;
                break;
            case QuantityInputOption.ExchangeCurrency:
                rbtnExchangeCurrency.Checked = true;
                break;
            case QuantityInputOption.UserCurrency:
                rbtnUserCurrency.Checked = true;
                break;
            default:
                rbtnAnyCurrency.Checked = true;
                break;
        }

        tglIncrementQuickFill.Checked = Sandwich.Forms.UserSettings.Instance.QuickFillButtonsIncrmement;

        if (Sandwich.Forms.UserSettings.Instance.QuickTradeQuantities.Count >= 4)
        {
            nvcQuantity1.Value = Sandwich.Forms.UserSettings.Instance.QuickTradeQuantities[0];
            nvcQuantity2.Value = Sandwich.Forms.UserSettings.Instance.QuickTradeQuantities[1];
            nvcQuantity3.Value = Sandwich.Forms.UserSettings.Instance.QuickTradeQuantities[2];
            nvcQuantity4.Value = Sandwich.Forms.UserSettings.Instance.QuickTradeQuantities[3];
        }
        else
        {
            nvcQuantity1.Value = 1000;
            nvcQuantity2.Value = 5000;
            nvcQuantity3.Value = 10000;
            nvcQuantity4.Value = 100000;
        }

        foreach (var control in tpnlQuickFillIncrements.Controls)
        {
            if (control is NumericValueControl)
            {
                ResetNVCCurrency((NumericValueControl)control, ticker, true);
            }
        }

        var PricingWidgetIncrement = Sandwich.Forms.UserSettings.Instance.PricingWidgetIncrement.Where(x => x.PricingWidgetIncrementValue > 0)
                                   .OrderByDescending(x => x.PricingWidgetIncrementValue).ToList();

        if (PricingWidgetIncrement.Count > 0)
        {
            nudIncrement1.Value = PricingWidgetIncrement[0].PricingWidgetIncrementValue;

            if (PricingWidgetIncrement.Count > 1)
            {
                nudIncrement2.Value = PricingWidgetIncrement[1].PricingWidgetIncrementValue;
            }
            else
            {
                nudIncrement2.Value = 0;
            }

            if (PricingWidgetIncrement.Count > 2)
            {
                nudIncrement3.Value = PricingWidgetIncrement[2].PricingWidgetIncrementValue;
            }
            else
            {
                nudIncrement3.Value = 0;
            }

            if (PricingWidgetIncrement.Count > 3)
            {
                nudIncrement4.Value = PricingWidgetIncrement[3].PricingWidgetIncrementValue;
            }
            else
            {
                nudIncrement4.Value = 0;
            }

            if (PricingWidgetIncrement.Count > 4)
            {
                nudIncrement5.Value = PricingWidgetIncrement[4].PricingWidgetIncrementValue;
            }
            else
            {
                nudIncrement5.Value = 0;
            }
        }
        else
        {
            nudIncrement1.Value = 1;
            nudIncrement2.Value = 0.5m;
            nudIncrement3.Value = 0.2m;
            nudIncrement4.Value = 0.1m;
            nudIncrement5.Value = 0m;
        }

        foreach (var control in tpnlPriceWidgetIncrements.Controls)
        {
            if (control is NumericValueControl)
            {
                ResetNVCCurrency((NumericValueControl)control, "%", false);
            }
        }

        tglShowIncrementButtons.Checked = Sandwich.Forms.UserSettings.Instance.PriceSelectorShowIncrementButtons;
        tglShowSelectAndExecuteButtons.Checked = Sandwich.Forms.UserSettings.Instance.PricingWidgetShowSelectAndExecute;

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

        ddmCandleInterval.SelectedItem = _tradingViewCandleInterval.FirstOrDefault(x => x.Value == Sandwich.Forms.UserSettings.Instance.TradingViewCandleInterval).Key;

        #region Max Slippage

        ResetNVCCurrency(nvcMaxSlippage, "%", false);
        nvcMaxSlippage.IncrementSize = 0.01m;
        nvcMaxSlippage.Value = Sandwich.Forms.UserSettings.Instance.DefaultMaxSlippageForMarketOrders * 100;

        rbtnSimpleView.Checked = Sandwich.Forms.UserSettings.Instance.IsSimpleQuickTradingView;
        rbtnExpandedView.Checked = !Sandwich.Forms.UserSettings.Instance.IsSimpleQuickTradingView;

        if (Sandwich.Forms.UserSettings.Instance.FatFingerLimit != null)
        {
            tglFatFingerLimit.Checked = true;
            nvcFatFingerLimit.Value = Sandwich.Forms.UserSettings.Instance.FatFingerLimit.Value;
        }
        else
        {
            tglFatFingerLimit.Checked = false;
            nvcFatFingerLimit.ClearTextBox();
        }
        ResetNVCCurrency(nvcFatFingerLimit, ticker, true);

        tglOrderPlacementConfirmation.Checked = Sandwich.Forms.UserSettings.Instance.ShowConfirmationDMA;
        tglMarketCloseConfirmation.Checked = Sandwich.Forms.UserSettings.Instance.ShowConfirmationCloseAtMarket;
        tglQuickTradeConfirmation.Checked = Sandwich.Forms.UserSettings.Instance.ShowConfirmationQuickTrade;
        tglOrderCancelConfirmation.Checked = Sandwich.Forms.UserSettings.Instance.ShowConfirmationCancelOrder;
        tglOrderAmendConfirmation.Checked = Sandwich.Forms.UserSettings.Instance.ShowConfirmationAmendOrder;
        #endregion

        #region NOTIFICATIONS
        numFillCount.Value = Sandwich.Forms.UserSettings.Instance.FillNotifationMaxCount;

        dropToastPosition.Clear();
        foreach (var t in Enum.GetValues(typeof(ToastPosition)))
        {
            dropToastPosition.Add(t);
        }
        dropToastPosition.SelectedItem = Sandwich.Forms.UserSettings.Instance.ToastPosition;

        dropToastScreen.Clear();
        foreach (var s in Enum.GetValues(typeof(ToastScreen)))
        {
            dropToastScreen.Add(s);
        }
        dropToastScreen.SelectedItem = Sandwich.Forms.UserSettings.Instance.ToastScreen;

        tglDoNotDisturb.Checked = Sandwich.Forms.UserSettings.Instance.ToastNotificationDoNotDisturb;
        tglShowForFills.Checked = Sandwich.Forms.UserSettings.Instance.ShowFillNotifications;
        #endregion NOTIFICATIONS

        // TELEGRAM SETTINGS ***************
        tglTelgramBotEnabled.Checked = Sandwich.Forms.UserSettings.Instance.TelegramSettings.Enabled;
        txtTelegramApiKey.Text = Sandwich.Forms.UserSettings.Instance.TelegramSecrets.BotToken;

        #region "Telegram Authorized Accounts"
        foreach (var user in Sandwich.Forms.UserSettings.Instance.TelegramSecrets.AuthorizedUsers)
        {
            TelegramAddAuthorizedUserPanel(user);
        }
        #endregion

        #region "Telegram Ping Responses Options"
        tglAutoPing.Checked = Sandwich.Forms.UserSettings.Instance.TelegramSettings.Ping_AutoPing;
        switch (Sandwich.Forms.UserSettings.Instance.TelegramSettings.Ping_MetricToShow)
        {
            case PingMetric.None:
                rbtnTelegramPingDataNone.Checked = true;
                break;
            case PingMetric.UPnL:
                rbtnTelegramPingDataNoneUPnL.Checked = true;
                break;
            case PingMetric.NAV:
                rbtnTelegramPingDataNoneNav.Checked = true;
                break;
            case PingMetric.ClosestToLiq:
                rbtnTelegramPingDataNoneClosestToLiq.Checked = true;
                break;
        }
        tglTelegramPrivacyMode.Checked = Sandwich.Forms.UserSettings.Instance.TelegramSettings.PrivacyMode;
        tglExcludeTestnet.Checked = Sandwich.Forms.UserSettings.Instance.TelegramSettings.ExcludeTestnets;
        #endregion

        #region Hot Keys

        tglHotKeysEnabled.Checked = Sandwich.Forms.UserSettings.Instance.HotKeysEnabled;

        var hotkeys = Statics.AppWideHotkeys;

        int hotkeyIndex = 1;

        foreach (var hotkey in hotkeys)
        {
            var MainPanel = new Panel()
            {
                Height = 50,
                Parent = pnlHotKeys,
                Dock = DockStyle.Top,
                Padding = new Padding(0, 0, 0, 1)
            };

            if (hotkeyIndex != hotkeys.Count) // Skip Last Panel
                MainPanel.Paint += pnl_Paint;

            MainPanel.BringToFront();

            // Hotkey functionality description
            var lbl = new swLabel()
            {
                LabelType = swLabel.Type.PlainText,
                Parent = MainPanel,
                AutoSize = false,
                Dock = DockStyle.Top,
                TextAlign = ContentAlignment.BottomLeft,
                ForeColor = ThemeColors.LBL_HeaderColor,
                FontWeighting = swLabel.FontWeight.Semibold,
                Padding = new Padding(2, 0, 0, 0),
                Height = 25,
                Text = hotkey.Value.SeparateOnCapitalLetters()
            };

            //Hotkey subdetails
            var lblDetails = new swLabel()
            {
                LabelType = swLabel.Type.SubText,
                AutoSize = false,
                Parent = MainPanel,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.TopLeft,
                Padding = new Padding(3, 0, 0, 0),
                Text = hotkey.Value.GetDescription(),
            };

            lblDetails.BringToFront();

            //HotKey
            var hotKeyLabel = new swRoundedLabel()
            {
                CornerRadius = 5,
                AutoSize = false,
                Parent = MainPanel,
                Dock = DockStyle.Right,
                Width = 100,
                Padding = new Padding(70, 15, 0, 15),
                ForeColor = ThemeColors.BTN_ForeColor5,
                Font = new Font("Segoe UI", 9, FontStyle.Bold),
                Text = "Ctrl"
            };
            hotKeyLabel.SendToBack();

            var plusLabel = new swLabel()
            {
                LabelType = swLabel.Type.PlainText,
                FontWeighting = swLabel.FontWeight.Bold,
                AutoSize = false,
                Parent = MainPanel,
                Dock = DockStyle.Right,
                Width = 15,
                Text = "+",
                TextAlign = ContentAlignment.MiddleCenter
            };
            plusLabel.SendToBack();

            var captialLetterHotkey = new swRoundedLabel()
            {
                CornerRadius = 5,
                AutoSize = false,
                Parent = MainPanel,
                Dock = DockStyle.Right,
                Width = 20,
                Padding = new Padding(0, 15, 0, 15),
                ForeColor = ThemeColors.BTN_ForeColor5,
                Font = new Font("Segoe UI", 9, FontStyle.Bold),
                Text = hotkey.Key.ToString()
            };
            captialLetterHotkey.SendToBack();

            hotkeyIndex++;
        }
        #endregion Hot Keys
        #region Trade Operations

        #region Adaptive Chase Defaults

        decimal btnNVCDefaultUpdateRate = 0.1m;

        foreach (var control in tpnlAdaptiveChaseDefaults.Controls)
        {
            if (control is not NumericValueControl nvc) continue;

            TableLayoutPanelCellPosition posInTableLayout = tpnlAdaptiveChaseDefaults.GetCellPosition(nvc);
            string ccy = posInTableLayout.Column == 1 ? "bps" : "%";

            ResetNVCCurrency(nvc, ccy, false);

            nvc.IncrementSize = btnNVCDefaultUpdateRate;
        }

        foreach (AggressionLevel level in AggressionLevelExtensions.GetNonOverideValues())
        {
            AdaptiveChaseDefaults dflt = Sandwich.Forms.UserSettings.Instance.AdaptiveChaseSettings.GetDefault(level);

            SetAdaptiveChaseDefaults(level, dflt);
        }
        #endregion Adaptive Chase Defaults

        #region Chase Wick Defaults

        foreach (var control in tpnlChaseWickDefaults.Controls)
        {
            if (control is not NumericValueControl nvc) continue;

            ResetNVCCurrency(nvc, "%", false);
            nvc.IncrementSize = btnNVCDefaultUpdateRate;
        }

        #endregion Chase Wick Defaults

        #region Limit Chase and Wick Catcher

        SetLimitChaseAndWickCatcherDefaults();

        #endregion

        #region Close As Algo dropdown
        LoadCloseWithAlgoOptions();
        #endregion


        #region Max Slippage
        LoadMaxSlippageOptions();
        foreach (var control in tpnlMaxSlippageOptions.Controls)
        {
            if (control is NumericValueControl)
            {
                var nvc = (NumericValueControl)control;
                ResetNVCCurrency(nvc, "%", false);
            }
        }
        #endregion //Max Slippage
        #endregion Trade Operations



        ucFooter.AcceptButtonEnabled = false;
    }

    #region UI Value Changed

    private async void control_ValueChanged(object sender, EventArgs e)
    {
        try
        {
            if (sender == swUserCurrency)
            {
                var ticker = swUserCurrency.SelectedItem?.ToString() ?? "";
                ResetNVCCurrency(nvcDustLimit, ticker, true);
                foreach (var control in tpnlQuickFillIncrements.Controls)
                {
                    if (control is NumericValueControl)
                    {
                        ResetNVCCurrency((NumericValueControl)control, ticker, true);
                    }
                }

            }
            else if (sender == tglFatFingerLimit)
            {
                nvcFatFingerLimit.Enabled = tglFatFingerLimit.Checked;
                if (!tglFatFingerLimit.Checked)
                {
                    nvcFatFingerLimit.ClearTextBox();
                }
            }
            else if (sender == tglDoNotDisturb)
            {
                tglShowForFills.Enabled = !tglDoNotDisturb.Checked;
                if (tglDoNotDisturb.Checked)
                {
                    tglShowForFills.Checked = false;
                }
            }

            ucFooter.AcceptButtonEnabled = true;
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error(ex, "control_ValueChanged");
            }
            catch (Exception)
            {
            }
        }
    }

    #endregion

    #endregion Form Events
}
