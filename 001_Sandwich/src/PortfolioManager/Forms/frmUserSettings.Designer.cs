namespace Sandwich.PortfolioManager.Forms
{
    partial class frmUserSettings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

         /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            pnlRadioButtons = new Panel();
            rbtnHotKeys = new RadioButton();
            rbtnTelegram = new RadioButton();
            rbtnToastNotifications = new RadioButton();
            rbtnNotifications = new RadioButton();
            rbtnAlgoDefaults = new RadioButton();
            rbtnTrading = new RadioButton();
            rbtnInputBoxes = new RadioButton();
            rbtnGeneral = new RadioButton();
            pnlSep = new Panel();
            pnlGeneral = new Panel();
            pnlApiKeyExpiry = new Panel();
            lblApiKeyExpiryDescription = new CustomControls.swLabel();
            lblApiKeyExpiry = new CustomControls.swLabel();
            pnlApiKeyExpiryHolder = new Panel();
            numWithinDays = new HelperForms.NumericValueControl.NumericValueControl();
            tglApiKeyExpiry = new CustomControls.swToggle();
            pnlHideDust = new Panel();
            lblHideDustDescription = new CustomControls.swLabel();
            lblHideDust = new CustomControls.swLabel();
            pnlHideDustHolder = new Panel();
            nvcDustLimit = new HelperForms.NumericValueControl.NumericValueControl();
            tglHideDust = new CustomControls.swToggle();
            pnlRemoveCompletedOrders = new Panel();
            lblRemoveCompletedOrdersDescription = new CustomControls.swLabel();
            lblRemoveCompletedOrders = new CustomControls.swLabel();
            tglRemoveCompletedOrders = new CustomControls.swToggle();
            pnlDarkTheme = new Panel();
            lblDarkThemeDescription = new CustomControls.swLabel();
            lblDarkTheme = new CustomControls.swLabel();
            tglDarkMode = new CustomControls.swToggle();
            pnlPrivacyMode = new Panel();
            lblPrivacyModeDescription = new CustomControls.swLabel();
            lblPrivacyMode = new CustomControls.swLabel();
            tglPrivacyMode = new CustomControls.swToggle();
            pnlUserCurrency = new Panel();
            lblUserCurrencyDescription = new CustomControls.swLabel();
            lblUserCurrency = new CustomControls.swLabel();
            pnlUserCurrencyHolder = new Panel();
            swUserCurrency = new CustomControls.swSearchableDropDown();
            pnlIP = new Panel();
            lblIPDescription = new CustomControls.swLabel();
            lblIP = new CustomControls.swLabel();
            lblCurrentIP = new CustomControls.swLabel();
            pnlAccount = new Panel();
            lblAccountDescription = new CustomControls.swLabel();
            lblAccount = new CustomControls.swLabel();
            lblCurrentUser = new CustomControls.swLabel();
            pnlChart = new Panel();
            lblChartDescription = new CustomControls.swLabel();
            lblChart = new CustomControls.swLabel();
            pnlCandleChartHolder = new Panel();
            ddmCandleInterval = new CustomControls.swDropDownMenu();
            pnlFooter = new Panel();
            ucFooter = new CustomControls.swFormFooter();
            pnlFooterLine = new Panel();
            pnlInputBoxes = new Panel();
            pnlShowSelectAndExecute = new Panel();
            lblShowSelectAndExecuteButtonsDescription = new CustomControls.swLabel();
            lblShowSelectAndExecuteButtons = new CustomControls.swLabel();
            tglShowSelectAndExecuteButtons = new CustomControls.swToggle();
            pnlShowIncrementButtons = new Panel();
            lblShowIncrementButtonsDescription = new CustomControls.swLabel();
            lblShowIncrementButtons = new CustomControls.swLabel();
            tglShowIncrementButtons = new CustomControls.swToggle();
            pnlPriceWidgetIncrements = new Panel();
            lblPriceWidgetIncrementsDescription = new CustomControls.swLabel();
            tpnlPriceWidgetIncrements = new TableLayoutPanel();
            nudIncrement1 = new HelperForms.NumericValueControl.NumericValueControl();
            nudIncrement5 = new HelperForms.NumericValueControl.NumericValueControl();
            nudIncrement2 = new HelperForms.NumericValueControl.NumericValueControl();
            nudIncrement4 = new HelperForms.NumericValueControl.NumericValueControl();
            nudIncrement3 = new HelperForms.NumericValueControl.NumericValueControl();
            lblPriceWidgetIncrements = new CustomControls.swLabel();
            pnlQuickFillIncrements = new Panel();
            lblQuickFillIncrementsDescription = new CustomControls.swLabel();
            tpnlQuickFillIncrements = new TableLayoutPanel();
            nvcQuantity1 = new HelperForms.NumericValueControl.NumericValueControl();
            nvcQuantity2 = new HelperForms.NumericValueControl.NumericValueControl();
            nvcQuantity4 = new HelperForms.NumericValueControl.NumericValueControl();
            nvcQuantity3 = new HelperForms.NumericValueControl.NumericValueControl();
            lblQuickFillIncrements = new CustomControls.swLabel();
            pnlIncrementQuickFill = new Panel();
            lblIncrementQuickFillDescription = new CustomControls.swLabel();
            lblIncrementQuickFill = new CustomControls.swLabel();
            tglIncrementQuickFill = new CustomControls.swToggle();
            pnlQuantityInputBox = new Panel();
            lblQuantityInputBoxDescription = new CustomControls.swLabel();
            tpnlQuantityInputBoxes = new TableLayoutPanel();
            rbtnAnyCurrency = new CustomControls.swRadioButton();
            rbtnExchangeCurrency = new CustomControls.swRadioButton();
            rbtnUserCurrency = new CustomControls.swRadioButton();
            lblExchangeCurrencyDescription = new CustomControls.swLabel();
            lblAnyCurrencyDescription = new CustomControls.swLabel();
            lblQuantityInputBox = new CustomControls.swLabel();
            pnlDefaultMaxSlippage = new Panel();
            lblDefaultMaxSlippageDescription = new CustomControls.swLabel();
            lblDefaultMaxSlippage = new CustomControls.swLabel();
            pnlDefaultMaxSlippageHolder = new Panel();
            nvcMaxSlippage = new HelperForms.NumericValueControl.NumericValueControl();
            pnlFatFinger = new Panel();
            lblFatFingerProtectionDescription = new CustomControls.swLabel();
            lblFatFingerProtection = new CustomControls.swLabel();
            pnlFatFingerProtectionHolder = new Panel();
            nvcFatFingerLimit = new HelperForms.NumericValueControl.NumericValueControl();
            tglFatFingerLimit = new CustomControls.swToggle();
            pnlTradeConfirmations = new Panel();
            pnlOrderAmendConfirmation = new Panel();
            lblOrderAmendConfirmationDescription = new CustomControls.swLabel();
            lblOrderAmendConfirmation = new CustomControls.swLabel();
            tglOrderAmendConfirmation = new CustomControls.swToggle();
            pnlOrderCancelConfirmation = new Panel();
            lblOrderCancelConfirmationDescription = new CustomControls.swLabel();
            lblOrderCancelConfirmation = new CustomControls.swLabel();
            tglOrderCancelConfirmation = new CustomControls.swToggle();
            pnlQuickTradeConfirmation = new Panel();
            lblQuickTradeConfirmationDescription = new CustomControls.swLabel();
            lblQuickTradeConfirmation = new CustomControls.swLabel();
            tglQuickTradeConfirmation = new CustomControls.swToggle();
            pnlMarketCloseConfirmation = new Panel();
            lblMarketCloseConfirmationDescription = new CustomControls.swLabel();
            lblMarketCloseConfirmation = new CustomControls.swLabel();
            tglMarketCloseConfirmation = new CustomControls.swToggle();
            pnlOrderPlacementConfirmation = new Panel();
            lblOrderPlacementConfirmationDescription = new CustomControls.swLabel();
            lblOrderPlacementConfirmation = new CustomControls.swLabel();
            tglOrderPlacementConfirmation = new CustomControls.swToggle();
            pnlToastNotifications = new Panel();
            pnlShowForFills = new Panel();
            lblShowForFillsDescription = new CustomControls.swLabel();
            lblShowForFills = new CustomControls.swLabel();
            tglShowForFills = new CustomControls.swToggle();
            pnlDoNotDisturb = new Panel();
            lblDoNotDisturbDescription = new CustomControls.swLabel();
            lblDoNotDisturb = new CustomControls.swLabel();
            tglDoNotDisturb = new CustomControls.swToggle();
            pnlNotificationScreen = new Panel();
            lblNotificationScreenDescription = new CustomControls.swLabel();
            lblNotificationScreen = new CustomControls.swLabel();
            pnlNotificationScreenHolder = new Panel();
            dropToastScreen = new CustomControls.swDropDownMenu();
            pnlNotificationPosition = new Panel();
            lblNotificationPositionDescription = new CustomControls.swLabel();
            lblNotificationPosition = new CustomControls.swLabel();
            pnlNotificationPositionHolder = new Panel();
            dropToastPosition = new CustomControls.swDropDownMenu();
            pnlMaxNotificationCount = new Panel();
            lblMaxNotificationCountDescription = new CustomControls.swLabel();
            lblMaxNotificationCount = new CustomControls.swLabel();
            pnlMaxNotificationCountHolder = new Panel();
            numFillCount = new HelperForms.NumericValueControl.NumericValueControl();
            btnResetSetting = new Button();
            pnlHeader = new Panel();
            lblTitle = new CustomControls.swLabel();
            pnlTrading = new Panel();
            pnlQuickTrading = new Panel();
            tpnlQuickTrading = new TableLayoutPanel();
            lblQuickTradingSimple = new CustomControls.swLabel();
            lblQuickTradingExtended = new CustomControls.swLabel();
            rbtnSimpleView = new RadioButton();
            rbtnExpandedView = new RadioButton();
            lblQuickTradingDescription = new CustomControls.swLabel();
            lblQuickTrading = new CustomControls.swLabel();
            pnlTelegram = new Panel();
            pnlExcludeTestnet = new Panel();
            lblExcludeTestnetDescription = new CustomControls.swLabel();
            lblExcludeTestnet = new CustomControls.swLabel();
            tglExcludeTestnet = new CustomControls.swToggle();
            pnlTelegramPrivacyMode = new Panel();
            lblTelegramPrivacyModeDescription = new CustomControls.swLabel();
            lblTelegramPrivacyMode = new CustomControls.swLabel();
            tglTelegramPrivacyMode = new CustomControls.swToggle();
            pnlAutoPing = new Panel();
            lblAutoPingDescription = new CustomControls.swLabel();
            tpnlAutoPing = new TableLayoutPanel();
            rbtnTelegramPingDataNone = new CustomControls.swRadioButton();
            rbtnTelegramPingDataNoneUPnL = new CustomControls.swRadioButton();
            rbtnTelegramPingDataNoneNav = new CustomControls.swRadioButton();
            rbtnTelegramPingDataNoneClosestToLiq = new CustomControls.swRadioButton();
            lblAutoPing = new CustomControls.swLabel();
            tglAutoPing = new CustomControls.swToggle();
            pnlAuthoriseTelegramAccount = new Panel();
            lblAuthoriseTelegramAccountDescription = new CustomControls.swLabel();
            lblAuthoriseTelegramAccount = new CustomControls.swLabel();
            tpnlAuthoriseTelegramAccount = new TableLayoutPanel();
            btnTelegramAuthUser = new CustomControls.swButton();
            pnlTGAuthAccountBorder = new Panel();
            pnlTelegramAuthorizedAccounts = new Panel();
            pnlTelegramAPIToken = new Panel();
            lblTelegramAPITokenDescription = new CustomControls.swLabel();
            lblTelegramAPIToken = new CustomControls.swLabel();
            pnlTelegramAPITokenHolder = new Panel();
            txtTelegramApiKey = new CustomControls.swTextBox();
            pnlTelgramBotEnabled = new Panel();
            lblTelgramBotEnabledDescription2 = new CustomControls.swLabel();
            lblTelgramBotEnabledDescription = new CustomControls.swLabel();
            lblTelegramBotEnabled = new CustomControls.swLabel();
            tglTelgramBotEnabled = new CustomControls.swToggle();
            pnlTelegramSetup = new Panel();
            lnkTelegramBlerb3 = new CustomControls.swLinkLabel();
            lblTelegramSetup = new CustomControls.swLabel();
            pnlHotKeys = new Panel();
            pnlHotKeysEnabled = new Panel();
            lblHotKeysEnabledDescription = new CustomControls.swLabel();
            lblHotKeysEnabled = new CustomControls.swLabel();
            tglHotKeysEnabled = new CustomControls.swToggle();
            pnlAlgoDefaults = new Panel();
            pnlMaxSlippageOptions = new Panel();
            tpnlMaxSlippageOptions = new TableLayoutPanel();
            nvcMaxSlippageOption4 = new HelperForms.NumericValueControl.NumericValueControl();
            nvcMaxSlippageOption3 = new HelperForms.NumericValueControl.NumericValueControl();
            nvcMaxSlippageOption2 = new HelperForms.NumericValueControl.NumericValueControl();
            nvcMaxSlippageOption1 = new HelperForms.NumericValueControl.NumericValueControl();
            btnResetMaxSlippageOptions = new CustomControls.swButton();
            lblMaxSlippageOption4 = new CustomControls.swLabel();
            lblMaxSlippageOption3 = new CustomControls.swLabel();
            lblMaxSlippageOption2 = new CustomControls.swLabel();
            lblMaxSlippageOption1 = new CustomControls.swLabel();
            swLabel1 = new CustomControls.swLabel();
            swLabel2 = new CustomControls.swLabel();
            pnlCloseDefaults = new Panel();
            tpnlCloseDefaults = new TableLayoutPanel();
            pnlUpDownButton = new Panel();
            btnMoveUp = new CustomControls.swButton();
            btnMoveDown = new CustomControls.swButton();
            btnAdd = new CustomControls.swButton();
            btnDelete = new CustomControls.swButton();
            btnEdit = new CustomControls.swButton();
            pnlCloseDefaultsBorder = new Panel();
            lbClosePositionAlgos = new CustomControls.swListBox();
            lblCloseDefaultsDescription = new CustomControls.swLabel();
            lblCloseDefaults = new CustomControls.swLabel();
            pnlChaseWickDefaults = new Panel();
            tpnlChaseWickDefaults = new TableLayoutPanel();
            btnResetChaseWickDefaults = new CustomControls.swButton();
            nvcMaxClipSizeWickCatcher = new HelperForms.NumericValueControl.NumericValueControl();
            nvcMinClipSizeWickCatcher = new HelperForms.NumericValueControl.NumericValueControl();
            nvcMaxClipSizeLimitChase = new HelperForms.NumericValueControl.NumericValueControl();
            nvcMinClipSizeLimitChase = new HelperForms.NumericValueControl.NumericValueControl();
            lblWickCatcher = new CustomControls.swLabel();
            lblLimitChase = new CustomControls.swLabel();
            lblMaxClipSizeLimitWick = new CustomControls.swLabel();
            lblMinClipSizeLimitWick = new CustomControls.swLabel();
            lblChaseWickDefaultsDescription = new CustomControls.swLabel();
            lblChaseWickDefaults = new CustomControls.swLabel();
            pnlAdaptiveChaseDefaults = new Panel();
            tpnlAdaptiveChaseDefaults = new TableLayoutPanel();
            btnResetAdaptiveChaseDefaults = new CustomControls.swButton();
            nvcMaxClipSizeCustom = new HelperForms.NumericValueControl.NumericValueControl();
            nvcMaxClipSizeAggressive = new HelperForms.NumericValueControl.NumericValueControl();
            nvcMaxClipSizeNeutral = new HelperForms.NumericValueControl.NumericValueControl();
            nvcMaxClipSizePassive = new HelperForms.NumericValueControl.NumericValueControl();
            nvcMinClipSizeCustom = new HelperForms.NumericValueControl.NumericValueControl();
            nvcMinClipSizeAggressive = new HelperForms.NumericValueControl.NumericValueControl();
            nvcMinClipSizeNeutral = new HelperForms.NumericValueControl.NumericValueControl();
            nvcMinClipSizePassive = new HelperForms.NumericValueControl.NumericValueControl();
            nvcOrderbookLevelCustom = new HelperForms.NumericValueControl.NumericValueControl();
            nvcOrderbookLevelAggressive = new HelperForms.NumericValueControl.NumericValueControl();
            nvcOrderbookLevelNeutral = new HelperForms.NumericValueControl.NumericValueControl();
            nvcOrderbookLevelPassive = new HelperForms.NumericValueControl.NumericValueControl();
            lblMaxClipSize = new CustomControls.swLabel();
            lblMinClipSize = new CustomControls.swLabel();
            lblOrderbookLevel = new CustomControls.swLabel();
            lblCustom = new CustomControls.swLabel();
            lblAggressive = new CustomControls.swLabel();
            lblNeutral = new CustomControls.swLabel();
            lblPassive = new CustomControls.swLabel();
            lblAdaptiveChaseDefaultsDescription = new CustomControls.swLabel();
            lblAdaptiveChaseDefaults = new CustomControls.swLabel();
            pnlRadioButtons.SuspendLayout();
            pnlGeneral.SuspendLayout();
            pnlApiKeyExpiry.SuspendLayout();
            pnlApiKeyExpiryHolder.SuspendLayout();
            pnlHideDust.SuspendLayout();
            pnlHideDustHolder.SuspendLayout();
            pnlRemoveCompletedOrders.SuspendLayout();
            pnlDarkTheme.SuspendLayout();
            pnlPrivacyMode.SuspendLayout();
            pnlUserCurrency.SuspendLayout();
            pnlUserCurrencyHolder.SuspendLayout();
            pnlIP.SuspendLayout();
            pnlAccount.SuspendLayout();
            pnlChart.SuspendLayout();
            pnlCandleChartHolder.SuspendLayout();
            pnlFooter.SuspendLayout();
            pnlInputBoxes.SuspendLayout();
            pnlShowSelectAndExecute.SuspendLayout();
            pnlShowIncrementButtons.SuspendLayout();
            pnlPriceWidgetIncrements.SuspendLayout();
            tpnlPriceWidgetIncrements.SuspendLayout();
            pnlQuickFillIncrements.SuspendLayout();
            tpnlQuickFillIncrements.SuspendLayout();
            pnlIncrementQuickFill.SuspendLayout();
            pnlQuantityInputBox.SuspendLayout();
            tpnlQuantityInputBoxes.SuspendLayout();
            pnlDefaultMaxSlippage.SuspendLayout();
            pnlDefaultMaxSlippageHolder.SuspendLayout();
            pnlFatFinger.SuspendLayout();
            pnlFatFingerProtectionHolder.SuspendLayout();
            pnlTradeConfirmations.SuspendLayout();
            pnlOrderAmendConfirmation.SuspendLayout();
            pnlOrderCancelConfirmation.SuspendLayout();
            pnlQuickTradeConfirmation.SuspendLayout();
            pnlMarketCloseConfirmation.SuspendLayout();
            pnlOrderPlacementConfirmation.SuspendLayout();
            pnlToastNotifications.SuspendLayout();
            pnlShowForFills.SuspendLayout();
            pnlDoNotDisturb.SuspendLayout();
            pnlNotificationScreen.SuspendLayout();
            pnlNotificationScreenHolder.SuspendLayout();
            pnlNotificationPosition.SuspendLayout();
            pnlNotificationPositionHolder.SuspendLayout();
            pnlMaxNotificationCount.SuspendLayout();
            pnlMaxNotificationCountHolder.SuspendLayout();
            pnlHeader.SuspendLayout();
            pnlTrading.SuspendLayout();
            pnlQuickTrading.SuspendLayout();
            tpnlQuickTrading.SuspendLayout();
            pnlTelegram.SuspendLayout();
            pnlExcludeTestnet.SuspendLayout();
            pnlTelegramPrivacyMode.SuspendLayout();
            pnlAutoPing.SuspendLayout();
            tpnlAutoPing.SuspendLayout();
            pnlAuthoriseTelegramAccount.SuspendLayout();
            tpnlAuthoriseTelegramAccount.SuspendLayout();
            pnlTGAuthAccountBorder.SuspendLayout();
            pnlTelegramAPIToken.SuspendLayout();
            pnlTelegramAPITokenHolder.SuspendLayout();
            pnlTelgramBotEnabled.SuspendLayout();
            pnlTelegramSetup.SuspendLayout();
            pnlHotKeys.SuspendLayout();
            pnlHotKeysEnabled.SuspendLayout();
            pnlAlgoDefaults.SuspendLayout();
            pnlMaxSlippageOptions.SuspendLayout();
            tpnlMaxSlippageOptions.SuspendLayout();
            pnlCloseDefaults.SuspendLayout();
            tpnlCloseDefaults.SuspendLayout();
            pnlUpDownButton.SuspendLayout();
            pnlCloseDefaultsBorder.SuspendLayout();
            pnlChaseWickDefaults.SuspendLayout();
            tpnlChaseWickDefaults.SuspendLayout();
            pnlAdaptiveChaseDefaults.SuspendLayout();
            tpnlAdaptiveChaseDefaults.SuspendLayout();
            SuspendLayout();
            // 
            // pnlRadioButtons
            // 
            pnlRadioButtons.Controls.Add(rbtnHotKeys);
            pnlRadioButtons.Controls.Add(rbtnTelegram);
            pnlRadioButtons.Controls.Add(rbtnToastNotifications);
            pnlRadioButtons.Controls.Add(rbtnNotifications);
            pnlRadioButtons.Controls.Add(rbtnAlgoDefaults);
            pnlRadioButtons.Controls.Add(rbtnTrading);
            pnlRadioButtons.Controls.Add(rbtnInputBoxes);
            pnlRadioButtons.Controls.Add(rbtnGeneral);
            pnlRadioButtons.Controls.Add(pnlSep);
            pnlRadioButtons.Dock = DockStyle.Left;
            pnlRadioButtons.Location = new Point(0, 58);
            pnlRadioButtons.Margin = new Padding(4, 3, 4, 3);
            pnlRadioButtons.Name = "pnlRadioButtons";
            pnlRadioButtons.Padding = new Padding(23, 0, 0, 35);
            pnlRadioButtons.Size = new Size(230, 745);
            pnlRadioButtons.TabIndex = 61;
            // 
            // rbtnHotKeys
            // 
            rbtnHotKeys.Appearance = Appearance.Button;
            rbtnHotKeys.Dock = DockStyle.Top;
            rbtnHotKeys.FlatAppearance.BorderSize = 0;
            rbtnHotKeys.FlatStyle = FlatStyle.Flat;
            rbtnHotKeys.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
            rbtnHotKeys.ImageAlign = ContentAlignment.MiddleLeft;
            rbtnHotKeys.Location = new Point(23, 322);
            rbtnHotKeys.Margin = new Padding(4, 3, 4, 3);
            rbtnHotKeys.Name = "rbtnHotKeys";
            rbtnHotKeys.Size = new Size(206, 46);
            rbtnHotKeys.TabIndex = 7;
            rbtnHotKeys.TabStop = true;
            rbtnHotKeys.Tag = "";
            rbtnHotKeys.Text = "Hot Keys";
            rbtnHotKeys.UseVisualStyleBackColor = true;
            rbtnHotKeys.CheckedChanged += rbtn_CheckedChanged;
            // 
            // rbtnTelegram
            // 
            rbtnTelegram.Appearance = Appearance.Button;
            rbtnTelegram.Dock = DockStyle.Top;
            rbtnTelegram.FlatAppearance.BorderSize = 0;
            rbtnTelegram.FlatStyle = FlatStyle.Flat;
            rbtnTelegram.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
            rbtnTelegram.ImageAlign = ContentAlignment.MiddleLeft;
            rbtnTelegram.Location = new Point(23, 276);
            rbtnTelegram.Margin = new Padding(4, 3, 4, 3);
            rbtnTelegram.Name = "rbtnTelegram";
            rbtnTelegram.Size = new Size(206, 46);
            rbtnTelegram.TabIndex = 6;
            rbtnTelegram.TabStop = true;
            rbtnTelegram.Tag = "";
            rbtnTelegram.Text = "Telegram Bot";
            rbtnTelegram.UseVisualStyleBackColor = true;
            rbtnTelegram.CheckedChanged += rbtn_CheckedChanged;
            // 
            // rbtnToastNotifications
            // 
            rbtnToastNotifications.Appearance = Appearance.Button;
            rbtnToastNotifications.Dock = DockStyle.Top;
            rbtnToastNotifications.FlatAppearance.BorderSize = 0;
            rbtnToastNotifications.FlatStyle = FlatStyle.Flat;
            rbtnToastNotifications.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
            rbtnToastNotifications.ImageAlign = ContentAlignment.MiddleLeft;
            rbtnToastNotifications.Location = new Point(23, 230);
            rbtnToastNotifications.Margin = new Padding(4, 3, 4, 3);
            rbtnToastNotifications.Name = "rbtnToastNotifications";
            rbtnToastNotifications.Size = new Size(206, 46);
            rbtnToastNotifications.TabIndex = 4;
            rbtnToastNotifications.TabStop = true;
            rbtnToastNotifications.Tag = "";
            rbtnToastNotifications.Text = "Toast Notifications";
            rbtnToastNotifications.UseVisualStyleBackColor = true;
            rbtnToastNotifications.CheckedChanged += rbtn_CheckedChanged;
            // 
            // rbtnNotifications
            // 
            rbtnNotifications.Appearance = Appearance.Button;
            rbtnNotifications.Dock = DockStyle.Top;
            rbtnNotifications.FlatAppearance.BorderSize = 0;
            rbtnNotifications.FlatStyle = FlatStyle.Flat;
            rbtnNotifications.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
            rbtnNotifications.ImageAlign = ContentAlignment.MiddleLeft;
            rbtnNotifications.Location = new Point(23, 184);
            rbtnNotifications.Margin = new Padding(4, 3, 4, 3);
            rbtnNotifications.Name = "rbtnNotifications";
            rbtnNotifications.Size = new Size(206, 46);
            rbtnNotifications.TabIndex = 3;
            rbtnNotifications.TabStop = true;
            rbtnNotifications.Tag = "";
            rbtnNotifications.Text = "Trade Confirmations";
            rbtnNotifications.UseVisualStyleBackColor = true;
            rbtnNotifications.CheckedChanged += rbtn_CheckedChanged;
            // 
            // rbtnAlgoDefaults
            // 
            rbtnAlgoDefaults.Appearance = Appearance.Button;
            rbtnAlgoDefaults.Dock = DockStyle.Top;
            rbtnAlgoDefaults.FlatAppearance.BorderSize = 0;
            rbtnAlgoDefaults.FlatStyle = FlatStyle.Flat;
            rbtnAlgoDefaults.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
            rbtnAlgoDefaults.ImageAlign = ContentAlignment.MiddleLeft;
            rbtnAlgoDefaults.Location = new Point(23, 138);
            rbtnAlgoDefaults.Margin = new Padding(4, 3, 4, 3);
            rbtnAlgoDefaults.Name = "rbtnAlgoDefaults";
            rbtnAlgoDefaults.Size = new Size(206, 46);
            rbtnAlgoDefaults.TabIndex = 8;
            rbtnAlgoDefaults.TabStop = true;
            rbtnAlgoDefaults.Tag = "";
            rbtnAlgoDefaults.Text = "Algo Defaults";
            rbtnAlgoDefaults.UseVisualStyleBackColor = true;
            rbtnAlgoDefaults.CheckedChanged += rbtn_CheckedChanged;
            // 
            // rbtnTrading
            // 
            rbtnTrading.Appearance = Appearance.Button;
            rbtnTrading.Dock = DockStyle.Top;
            rbtnTrading.FlatAppearance.BorderSize = 0;
            rbtnTrading.FlatStyle = FlatStyle.Flat;
            rbtnTrading.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
            rbtnTrading.ImageAlign = ContentAlignment.MiddleLeft;
            rbtnTrading.Location = new Point(23, 92);
            rbtnTrading.Margin = new Padding(4, 3, 4, 3);
            rbtnTrading.Name = "rbtnTrading";
            rbtnTrading.Size = new Size(206, 46);
            rbtnTrading.TabIndex = 5;
            rbtnTrading.TabStop = true;
            rbtnTrading.Tag = "";
            rbtnTrading.Text = "Trading";
            rbtnTrading.UseVisualStyleBackColor = true;
            rbtnTrading.CheckedChanged += rbtn_CheckedChanged;
            // 
            // rbtnInputBoxes
            // 
            rbtnInputBoxes.Appearance = Appearance.Button;
            rbtnInputBoxes.Dock = DockStyle.Top;
            rbtnInputBoxes.FlatAppearance.BorderSize = 0;
            rbtnInputBoxes.FlatStyle = FlatStyle.Flat;
            rbtnInputBoxes.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
            rbtnInputBoxes.ImageAlign = ContentAlignment.MiddleLeft;
            rbtnInputBoxes.Location = new Point(23, 46);
            rbtnInputBoxes.Margin = new Padding(4, 3, 4, 3);
            rbtnInputBoxes.Name = "rbtnInputBoxes";
            rbtnInputBoxes.Size = new Size(206, 46);
            rbtnInputBoxes.TabIndex = 2;
            rbtnInputBoxes.TabStop = true;
            rbtnInputBoxes.Tag = "";
            rbtnInputBoxes.Text = "Input Boxes";
            rbtnInputBoxes.UseVisualStyleBackColor = true;
            rbtnInputBoxes.CheckedChanged += rbtn_CheckedChanged;
            // 
            // rbtnGeneral
            // 
            rbtnGeneral.Appearance = Appearance.Button;
            rbtnGeneral.Dock = DockStyle.Top;
            rbtnGeneral.FlatAppearance.BorderSize = 0;
            rbtnGeneral.FlatStyle = FlatStyle.Flat;
            rbtnGeneral.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
            rbtnGeneral.ImageAlign = ContentAlignment.MiddleLeft;
            rbtnGeneral.Location = new Point(23, 0);
            rbtnGeneral.Margin = new Padding(4, 3, 4, 3);
            rbtnGeneral.Name = "rbtnGeneral";
            rbtnGeneral.Size = new Size(206, 46);
            rbtnGeneral.TabIndex = 1;
            rbtnGeneral.TabStop = true;
            rbtnGeneral.Tag = "";
            rbtnGeneral.Text = "General";
            rbtnGeneral.UseVisualStyleBackColor = true;
            rbtnGeneral.CheckedChanged += rbtn_CheckedChanged;
            // 
            // pnlSep
            // 
            pnlSep.Dock = DockStyle.Right;
            pnlSep.Location = new Point(229, 0);
            pnlSep.Margin = new Padding(4, 3, 4, 3);
            pnlSep.Name = "pnlSep";
            pnlSep.Size = new Size(1, 710);
            pnlSep.TabIndex = 0;
            pnlSep.Paint += pnlSep_Paint;
            // 
            // pnlGeneral
            // 
            pnlGeneral.Controls.Add(pnlApiKeyExpiry);
            pnlGeneral.Controls.Add(pnlHideDust);
            pnlGeneral.Controls.Add(pnlRemoveCompletedOrders);
            pnlGeneral.Controls.Add(pnlDarkTheme);
            pnlGeneral.Controls.Add(pnlPrivacyMode);
            pnlGeneral.Controls.Add(pnlUserCurrency);
            pnlGeneral.Controls.Add(pnlIP);
            pnlGeneral.Controls.Add(pnlAccount);
            pnlGeneral.Location = new Point(1097, 137);
            pnlGeneral.Margin = new Padding(4, 3, 4, 3);
            pnlGeneral.Name = "pnlGeneral";
            pnlGeneral.Padding = new Padding(15, 0, 30, 0);
            pnlGeneral.Size = new Size(38, 42);
            pnlGeneral.TabIndex = 63;
            // 
            // pnlApiKeyExpiry
            // 
            pnlApiKeyExpiry.Controls.Add(lblApiKeyExpiryDescription);
            pnlApiKeyExpiry.Controls.Add(lblApiKeyExpiry);
            pnlApiKeyExpiry.Controls.Add(pnlApiKeyExpiryHolder);
            pnlApiKeyExpiry.Dock = DockStyle.Top;
            pnlApiKeyExpiry.Location = new Point(15, 560);
            pnlApiKeyExpiry.Margin = new Padding(4, 3, 4, 3);
            pnlApiKeyExpiry.Name = "pnlApiKeyExpiry";
            pnlApiKeyExpiry.Padding = new Padding(0, 0, 0, 1);
            pnlApiKeyExpiry.Size = new Size(0, 70);
            pnlApiKeyExpiry.TabIndex = 74;
            // 
            // lblApiKeyExpiryDescription
            // 
            lblApiKeyExpiryDescription.Dock = DockStyle.Fill;
            lblApiKeyExpiryDescription.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblApiKeyExpiryDescription.HideInPrivacyMode = false;
            lblApiKeyExpiryDescription.LabelType = CustomControls.swLabel.Type.SubText;
            lblApiKeyExpiryDescription.Location = new Point(0, 32);
            lblApiKeyExpiryDescription.Margin = new Padding(4, 0, 4, 0);
            lblApiKeyExpiryDescription.Name = "lblApiKeyExpiryDescription";
            lblApiKeyExpiryDescription.Padding = new Padding(3, 0, 0, 0);
            lblApiKeyExpiryDescription.PrivacyModeReplacementText = "***";
            lblApiKeyExpiryDescription.Size = new Size(0, 37);
            lblApiKeyExpiryDescription.TabIndex = 84;
            lblApiKeyExpiryDescription.Text = "Get notified when your API keys are set to expire within set value of days\r\n\r\n\r\n\r\n";
            lblApiKeyExpiryDescription.WidgetLabelFontSize = 15F;
            // 
            // lblApiKeyExpiry
            // 
            lblApiKeyExpiry.Dock = DockStyle.Top;
            lblApiKeyExpiry.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblApiKeyExpiry.HideInPrivacyMode = false;
            lblApiKeyExpiry.LabelType = CustomControls.swLabel.Type.PlainText;
            lblApiKeyExpiry.Location = new Point(0, 0);
            lblApiKeyExpiry.Margin = new Padding(4, 0, 4, 0);
            lblApiKeyExpiry.Name = "lblApiKeyExpiry";
            lblApiKeyExpiry.Padding = new Padding(2, 0, 0, 0);
            lblApiKeyExpiry.PrivacyModeReplacementText = "***";
            lblApiKeyExpiry.Size = new Size(0, 32);
            lblApiKeyExpiry.TabIndex = 56;
            lblApiKeyExpiry.Text = "API Key Expiry Notification";
            lblApiKeyExpiry.TextAlign = ContentAlignment.BottomLeft;
            lblApiKeyExpiry.WidgetLabelFontSize = 15F;
            // 
            // pnlApiKeyExpiryHolder
            // 
            pnlApiKeyExpiryHolder.Controls.Add(numWithinDays);
            pnlApiKeyExpiryHolder.Controls.Add(tglApiKeyExpiry);
            pnlApiKeyExpiryHolder.Dock = DockStyle.Right;
            pnlApiKeyExpiryHolder.Location = new Point(-170, 0);
            pnlApiKeyExpiryHolder.Name = "pnlApiKeyExpiryHolder";
            pnlApiKeyExpiryHolder.Padding = new Padding(10, 17, 0, 17);
            pnlApiKeyExpiryHolder.Size = new Size(170, 69);
            pnlApiKeyExpiryHolder.TabIndex = 83;
            // 
            // numWithinDays
            // 
            numWithinDays.AllowNegativeValues = false;
            numWithinDays.AllowZeroValue = false;
            numWithinDays.BackColor = Color.FromArgb(210, 40, 210);
            numWithinDays.BorderStyle = CustomControls.swBorderStyle.Line;
            numWithinDays.ButtonStyleOption = Theming.ThemeStyleOption.StyleOptionTwo;
            numWithinDays.CurrencyFont = new Font("Segoe UI", 9F);
            numWithinDays.Dock = DockStyle.Fill;
            numWithinDays.HideOnMouseClickOffControl = false;
            numWithinDays.HighlightCurrency = false;
            numWithinDays.HighlightOnFocus = false;
            numWithinDays.IncrementDecrementWidth = 20;
            numWithinDays.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
            numWithinDays.IsApproxomateValue = false;
            numWithinDays.IsDefaultQuantityUnit = false;
            numWithinDays.IsEditData = false;
            numWithinDays.Location = new Point(10, 17);
            numWithinDays.Margin = new Padding(4, 3, 4, 3);
            numWithinDays.MaximumValue = new decimal(new int[] { 30, 0, 0, 0 });
            numWithinDays.MinimumValue = new decimal(new int[] { 1, 0, 0, 0 });
            numWithinDays.Name = "numWithinDays";
            numWithinDays.Padding = new Padding(1);
            numWithinDays.PaddingFillColour = Color.FromArgb(210, 40, 210);
            numWithinDays.PricingWidgetSelectAndExecuteSettings = HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            numWithinDays.SelectedCurrency = null;
            numWithinDays.SetMinQuantityOnValidationFailed = false;
            numWithinDays.ShowAcceptButton = false;
            numWithinDays.ShowIncrementButtons = true;
            numWithinDays.Size = new Size(120, 35);
            numWithinDays.TabIndex = 71;
            numWithinDays.TextAlignment = HorizontalAlignment.Left;
            numWithinDays.TextBoxFont = new Font("Segoe UI", 9F);
            numWithinDays.ValidateOnValueChange = true;
            numWithinDays.Value = new decimal(new int[] { 0, 0, 0, 0 });
            numWithinDays.ValueSelectionWidgetEnabled = false;
            numWithinDays.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.UserCurrency;
            numWithinDays.TextBoxTextChanged += control_ValueChanged;
            // 
            // tglApiKeyExpiry
            // 
            tglApiKeyExpiry.Alignment = ContentAlignment.MiddleRight;
            tglApiKeyExpiry.Checked = false;
            tglApiKeyExpiry.Dock = DockStyle.Right;
            tglApiKeyExpiry.Location = new Point(130, 17);
            tglApiKeyExpiry.Name = "tglApiKeyExpiry";
            tglApiKeyExpiry.Padding = new Padding(0, 0, 2, 0);
            tglApiKeyExpiry.Size = new Size(40, 35);
            tglApiKeyExpiry.TabIndex = 77;
            tglApiKeyExpiry.Text = null;
            tglApiKeyExpiry.CheckedChanged += control_ValueChanged;
            // 
            // pnlHideDust
            // 
            pnlHideDust.Controls.Add(lblHideDustDescription);
            pnlHideDust.Controls.Add(lblHideDust);
            pnlHideDust.Controls.Add(pnlHideDustHolder);
            pnlHideDust.Dock = DockStyle.Top;
            pnlHideDust.Location = new Point(15, 490);
            pnlHideDust.Margin = new Padding(4, 3, 4, 3);
            pnlHideDust.Name = "pnlHideDust";
            pnlHideDust.Padding = new Padding(0, 0, 0, 1);
            pnlHideDust.Size = new Size(0, 70);
            pnlHideDust.TabIndex = 57;
            pnlHideDust.Paint += pnl_Paint;
            // 
            // lblHideDustDescription
            // 
            lblHideDustDescription.Dock = DockStyle.Fill;
            lblHideDustDescription.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblHideDustDescription.HideInPrivacyMode = false;
            lblHideDustDescription.LabelType = CustomControls.swLabel.Type.SubText;
            lblHideDustDescription.Location = new Point(0, 35);
            lblHideDustDescription.Margin = new Padding(4, 0, 4, 0);
            lblHideDustDescription.Name = "lblHideDustDescription";
            lblHideDustDescription.Padding = new Padding(3, 0, 0, 0);
            lblHideDustDescription.PrivacyModeReplacementText = "***";
            lblHideDustDescription.Size = new Size(0, 34);
            lblHideDustDescription.TabIndex = 84;
            lblHideDustDescription.Text = "Hide balances of value less than specified level\r\n\r\n\r\n";
            lblHideDustDescription.WidgetLabelFontSize = 15F;
            // 
            // lblHideDust
            // 
            lblHideDust.Dock = DockStyle.Top;
            lblHideDust.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblHideDust.HideInPrivacyMode = false;
            lblHideDust.LabelType = CustomControls.swLabel.Type.PlainText;
            lblHideDust.Location = new Point(0, 0);
            lblHideDust.Margin = new Padding(4, 0, 4, 0);
            lblHideDust.Name = "lblHideDust";
            lblHideDust.Padding = new Padding(2, 0, 0, 0);
            lblHideDust.PrivacyModeReplacementText = "***";
            lblHideDust.Size = new Size(0, 35);
            lblHideDust.TabIndex = 56;
            lblHideDust.Text = "Hide Dust";
            lblHideDust.TextAlign = ContentAlignment.BottomLeft;
            lblHideDust.WidgetLabelFontSize = 15F;
            // 
            // pnlHideDustHolder
            // 
            pnlHideDustHolder.Controls.Add(nvcDustLimit);
            pnlHideDustHolder.Controls.Add(tglHideDust);
            pnlHideDustHolder.Dock = DockStyle.Right;
            pnlHideDustHolder.Location = new Point(-170, 0);
            pnlHideDustHolder.Name = "pnlHideDustHolder";
            pnlHideDustHolder.Padding = new Padding(10, 17, 0, 17);
            pnlHideDustHolder.Size = new Size(170, 69);
            pnlHideDustHolder.TabIndex = 83;
            // 
            // nvcDustLimit
            // 
            nvcDustLimit.AllowNegativeValues = false;
            nvcDustLimit.AllowZeroValue = false;
            nvcDustLimit.BackColor = Color.FromArgb(210, 40, 210);
            nvcDustLimit.BorderStyle = CustomControls.swBorderStyle.Line;
            nvcDustLimit.ButtonStyleOption = Theming.ThemeStyleOption.StyleOptionTwo;
            nvcDustLimit.CurrencyFont = new Font("Segoe UI", 9.75F);
            nvcDustLimit.Dock = DockStyle.Fill;
            nvcDustLimit.Font = new Font("Segoe UI", 9.75F);
            nvcDustLimit.HideOnMouseClickOffControl = false;
            nvcDustLimit.HighlightCurrency = false;
            nvcDustLimit.HighlightOnFocus = false;
            nvcDustLimit.IncrementDecrementWidth = 20;
            nvcDustLimit.IncrementSize = new decimal(new int[] { 1, 0, 0, 262144 });
            nvcDustLimit.IsApproxomateValue = false;
            nvcDustLimit.IsDefaultQuantityUnit = false;
            nvcDustLimit.IsEditData = false;
            nvcDustLimit.Location = new Point(10, 17);
            nvcDustLimit.Margin = new Padding(4, 3, 4, 3);
            nvcDustLimit.MaximumValue = new decimal(new int[] { -727379968, 232, 0, 0 });
            nvcDustLimit.MinimumValue = new decimal(new int[] { 1, 0, 0, 262144 });
            nvcDustLimit.Name = "nvcDustLimit";
            nvcDustLimit.Padding = new Padding(1);
            nvcDustLimit.PaddingFillColour = Color.FromArgb(210, 40, 210);
            nvcDustLimit.PricingWidgetSelectAndExecuteSettings = HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            nvcDustLimit.SelectedCurrency = null;
            nvcDustLimit.SetMinQuantityOnValidationFailed = false;
            nvcDustLimit.ShowAcceptButton = false;
            nvcDustLimit.ShowIncrementButtons = true;
            nvcDustLimit.Size = new Size(120, 35);
            nvcDustLimit.TabIndex = 78;
            nvcDustLimit.TextAlignment = HorizontalAlignment.Left;
            nvcDustLimit.TextBoxFont = new Font("Segoe UI", 9F);
            nvcDustLimit.ValidateOnValueChange = true;
            nvcDustLimit.Value = new decimal(new int[] { 0, 0, 0, 0 });
            nvcDustLimit.ValueSelectionWidgetEnabled = false;
            nvcDustLimit.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.UserCurrency;
            nvcDustLimit.TextBoxTextChanged += control_ValueChanged;
            // 
            // tglHideDust
            // 
            tglHideDust.Alignment = ContentAlignment.MiddleRight;
            tglHideDust.Checked = false;
            tglHideDust.Dock = DockStyle.Right;
            tglHideDust.Location = new Point(130, 17);
            tglHideDust.Name = "tglHideDust";
            tglHideDust.Padding = new Padding(0, 0, 2, 0);
            tglHideDust.Size = new Size(40, 35);
            tglHideDust.TabIndex = 77;
            tglHideDust.Text = null;
            tglHideDust.CheckedChanged += control_ValueChanged;
            InitializeComponentPart2();
            InitializeComponentPart3();
            InitializeComponentPart4();
            InitializeComponentPart5();
            InitializeComponentPart6();
            InitializeComponentPart7();
            InitializeComponentPart8();
        }
        #endregion
    }
}
