/*
 * Builds the user settings window as a set of category panels, each switched in by a radio button.
 * The constructor creates the controls, applies theme colours, subscribes to theme changes, fixes
 * the window size and stores the user. It then ties each category radio button to a
 * UserSettingsView value through its Tag and registers that value's panel in _view. After that it
 * shows the General view and sizes the footer to match. The second constructor does all of this
 * first, then switches to a requested view. The theme handler re-applies colours whenever the
 * theme changes and logs any failure without letting it escape.
 */
using Sandwich.CustomControls;
using Sandwich.ServiceProviders;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MITEVEX.WebService.Models;
using System.Drawing;
using Sandwich.Theming;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmUserSettings : Form
    {
        /// <summary>
        /// The user passed to the constructor is stored here unchanged. Nothing in the constructor
        /// checks it for null.
        /// </summary>
        private SandwichUser _sandwichUser;

        /// <summary>
        /// The constructor reads rbtnGeneral, rbtnToastNotifications, rbtnInputBoxes, rbtnTrading,
        /// rbtnNotifications, rbtnTelegram, rbtnHotKeys, rbtnAlgoDefaults, their panels and
        /// ucFooter right after InitializeComponent. That call must therefore have created these
        /// controls, or construction throws a NullReferenceException.
        /// </summary>
        private Panel pnlRadioButtons;
        /// <summary>
        /// This button selects the TradeConfirmations view and pnlTradeConfirmations, not the toast
        /// notification panel. Toast notifications belong to rbtnToastNotifications.
        /// </summary>
        private RadioButton rbtnNotifications;
        private RadioButton rbtnInputBoxes;
        private RadioButton rbtnGeneral;
        private Panel pnlSep;
        private Panel pnlFooter;
        private Panel pnlGeneral;
        private Panel pnlInputBoxes;
        private Panel pnlTradeConfirmations;
        private RadioButton rbtnToastNotifications;
        private Panel pnlChart;
        private swLabel lblTitle;
        /// <summary>
        /// The constructor sets its width from pnlGeneral after the General view is displayed, so
        /// the footer spans the content panel's width.
        /// </summary>
        private swFormFooter ucFooter;
        private Panel pnlHideDust;
        private swLabel lblHideDust;
        private Panel pnlRemoveCompletedOrders;
        private swLabel lblRemoveCompletedOrders;
        private Panel pnlPrivacyMode;
        private swLabel lblPrivacyMode;
        private Panel pnlAccount;
        private swLabel lblCurrentIP;
        private swLabel lblCurrentUser;
        private swLabel lblIPDescription;
        private swLabel lblAccountDescription;
        private swLabel lblAccount;
        private Panel pnlPriceWidgetIncrements;
        private swLabel lblPriceWidgetIncrements;
        private Panel pnlShowIncrementButtons;
        private swLabel lblChart;
        private swDropDownMenu ddmCandleInterval;
        private Button btnResetSetting;
        private swLabel lblPriceWidgetIncrementsDescription;
        private swLabel lblChartDescription;
        private swLabel lblUserCurrencyDescription;
        private Panel pnlHeader;
        private Panel pnlFooterLine;
        private Panel pnlToastNotifications;
        private NumericValueControl numFillCount;
        private NumericValueControl nudIncrement5;
        private NumericValueControl nudIncrement4;
        private NumericValueControl nudIncrement2;
        private NumericValueControl nudIncrement3;
        private NumericValueControl nudIncrement1;
        private NumericValueControl numWithinDays;
        private RadioButton rbtnTrading;
        private Panel pnlTrading;
        private Panel pnlQuickTrading;
        private swLabel lblQuickTrading;
        private RadioButton rbtnExpandedView;
        private RadioButton rbtnSimpleView;
        private swLabel lblQuickTradingExtended;
        private swLabel lblQuickTradingSimple;
        private Panel pnlQuickFillIncrements;
        private swLabel lblQuickFillIncrementsDescription;
        private NumericValueControl nvcQuantity4;
        private NumericValueControl nvcQuantity3;
        private NumericValueControl nvcQuantity2;
        private NumericValueControl nvcQuantity1;
        private swLabel lblQuickFillIncrements;
        private swDropDownMenu dropToastPosition;
        private swDropDownMenu dropToastScreen;
        private swSearchableDropDown swUserCurrency;
        private Panel pnlTelegram;
        private Panel pnlAuthoriseTelegramAccount;
        private swTextBox txtTelegramApiKey;
        private swLabel lblAuthoriseTelegramAccount;
        private RadioButton rbtnTelegram;
        private swRadioButton rbtnTelegramPingDataNoneClosestToLiq;
        private swRadioButton rbtnTelegramPingDataNoneUPnL;
        private swRadioButton rbtnTelegramPingDataNone;
        private swRadioButton rbtnTelegramPingDataNoneNav;
        private Panel pnlTelegramAuthorizedAccounts;
        private swButton btnTelegramAuthUser;
        private swLabel lblTelgramBotEnabledDescription2;
        private swLinkLabel lnkTelegramBlerb3;
        private Panel pnlTGAuthAccountBorder;
        private Panel pnlFatFinger;
        private NumericValueControl nvcFatFingerLimit;
        private swLabel lblFatFingerProtection;
        private Panel pnlQuantityInputBox;
        private swLabel lblFatFingerProtectionDescription;
        private swToggle tglFatFingerLimit;
        private swLabel lblQuantityInputBox;
        private swRadioButton rbtnUserCurrency;
        private swRadioButton rbtnExchangeCurrency;
        private swRadioButton rbtnAnyCurrency;
        private swLabel lblExchangeCurrencyDescription;
        private swLabel lblAnyCurrencyDescription;
        private Panel pnlDefaultMaxSlippage;
        private swLabel lblDefaultMaxSlippage;
        private swLabel lblDefaultMaxSlippageDescription;
        private NumericValueControl nvcMaxSlippage;
        private Panel pnlIP;
        private swLabel lblIP;
        private Panel pnlUserCurrency;
        private swLabel lblUserCurrency;
        private Panel pnlUserCurrencyHolder;
        private Panel pnlDarkTheme;
        private swLabel lblDarkThemeDescription;
        private swLabel lblDarkTheme;
        private swToggle tglDarkMode;
        private Panel pnlCandleChartHolder;
        private swToggle tglPrivacyMode;
        private swLabel lblPrivacyModeDescription;
        private Panel pnlHideDustHolder;
        private swToggle tglHideDust;
        private swLabel lblHideDustDescription;
        private swToggle tglRemoveCompletedOrders;
        private swLabel lblRemoveCompletedOrdersDescription;
        private NumericValueControl nvcDustLimit;
        private TableLayoutPanel tpnlQuantityInputBoxes;
        private swLabel lblQuantityInputBoxDescription;
        private TableLayoutPanel tpnlQuickFillIncrements;
        private TableLayoutPanel tpnlPriceWidgetIncrements;
        private swLabel lblShowIncrementButtonsDescription;
        private swToggle tglShowIncrementButtons;
        private swLabel lblShowIncrementButtons;
        private Panel pnlShowSelectAndExecute;
        private swLabel lblShowSelectAndExecuteButtonsDescription;
        private swLabel lblShowSelectAndExecuteButtons;
        private swToggle tglShowSelectAndExecuteButtons;
        private Panel pnlDefaultMaxSlippageHolder;
        private TableLayoutPanel tpnlQuickTrading;
        private swLabel lblQuickTradingDescription;
        private Panel pnlFatFingerProtectionHolder;
        private Panel pnlOrderPlacementConfirmation;
        private swLabel lblOrderPlacementConfirmationDescription;
        private swLabel lblOrderPlacementConfirmation;
        private swToggle tglOrderPlacementConfirmation;
        private Panel pnlMarketCloseConfirmation;
        private swLabel lblMarketCloseConfirmationDescription;
        private swLabel lblMarketCloseConfirmation;
        private swToggle tglMarketCloseConfirmation;
        private Panel pnlOrderAmendConfirmation;
        private swLabel lblOrderAmendConfirmationDescription;
        private swLabel lblOrderAmendConfirmation;
        private swToggle tglOrderAmendConfirmation;
        private Panel pnlOrderCancelConfirmation;
        private swLabel lblOrderCancelConfirmationDescription;
        private swLabel lblOrderCancelConfirmation;
        private swToggle tglOrderCancelConfirmation;
        private Panel pnlQuickTradeConfirmation;
        private swLabel lblQuickTradeConfirmationDescription;
        private swLabel lblQuickTradeConfirmation;
        private swToggle tglQuickTradeConfirmation;
        private Panel pnlMaxNotificationCount;
        private swLabel lblMaxNotificationCountDescription;
        private swLabel lblMaxNotificationCount;
        private Panel pnlMaxNotificationCountHolder;
        private Panel pnlNotificationPosition;
        private swLabel lblNotificationPositionDescription;
        private swLabel lblNotificationPosition;
        private Panel pnlNotificationPositionHolder;
        private Panel pnlNotificationScreen;
        private swLabel lblNotificationScreenDescription;
        private swLabel lblNotificationScreen;
        private Panel pnlNotificationScreenHolder;
        private Panel pnlShowForFills;
        private swLabel lblShowForFillsDescription;
        private swLabel lblShowForFills;
        private swToggle tglShowForFills;
        private Panel pnlApiKeyExpiry;
        private swLabel lblApiKeyExpiryDescription;
        private swLabel lblApiKeyExpiry;
        private Panel pnlApiKeyExpiryHolder;
        private swToggle tglApiKeyExpiry;
        private Panel pnlTelegramSetup;
        private swLabel lblTelegramSetup;
        private Panel pnlTelegramAPIToken;
        private swLabel lblTelegramAPITokenDescription;
        private swLabel lblTelegramAPIToken;
        private Panel pnlTelegramAPITokenHolder;
        private Panel pnlTelgramBotEnabled;
        private swLabel lblTelgramBotEnabledDescription;
        private swLabel lblTelegramBotEnabled;
        private swToggle tglTelgramBotEnabled;
        private swLabel lblAuthoriseTelegramAccountDescription;
        private TableLayoutPanel tpnlAuthoriseTelegramAccount;
        private Panel pnlTelegramPrivacyMode;
        private swLabel lblTelegramPrivacyModeDescription;
        private swLabel lblTelegramPrivacyMode;
        private swToggle tglTelegramPrivacyMode;
        private Panel pnlAutoPing;
        private swLabel lblAutoPingDescription;
        private swLabel lblAutoPing;
        private swToggle tglAutoPing;
        private TableLayoutPanel tpnlAutoPing;
        private Panel pnlExcludeTestnet;
        private swLabel lblExcludeTestnetDescription;
        private swLabel lblExcludeTestnet;
        private swToggle tglExcludeTestnet;
        private RadioButton rbtnHotKeys;
        private Panel pnlHotKeys;
        private Panel pnlHotKeysEnabled;
        private swLabel lblHotKeysEnabledDescription;
        private swLabel lblHotKeysEnabled;
        private swToggle tglHotKeysEnabled;
        private Panel pnlIncrementQuickFill;
        private swLabel lblIncrementQuickFillDescription;
        private swLabel lblIncrementQuickFill;
        private swToggle tglIncrementQuickFill;
        private Panel pnlDoNotDisturb;
        private swLabel lblDoNotDisturbDescription;
        private swLabel lblDoNotDisturb;
        private swToggle tglDoNotDisturb;
        private RadioButton rbtnAlgoDefaults;
        private Panel pnlAlgoDefaults;
        private Panel pnlAdaptiveChaseDefaults;
        private TableLayoutPanel tpnlAdaptiveChaseDefaults;
        private swButton btnResetAdaptiveChaseDefaults;
        private NumericValueControl nvcMaxClipSizeCustom;
        private NumericValueControl nvcMaxClipSizeAggressive;
        private NumericValueControl nvcMaxClipSizeNeutral;
        private NumericValueControl nvcMaxClipSizePassive;
        private NumericValueControl nvcMinClipSizeCustom;
        private NumericValueControl nvcMinClipSizeAggressive;
        private NumericValueControl nvcMinClipSizeNeutral;
        private NumericValueControl nvcMinClipSizePassive;
        private NumericValueControl nvcOrderbookLevelCustom;
        private NumericValueControl nvcOrderbookLevelAggressive;
        private NumericValueControl nvcOrderbookLevelNeutral;
        private NumericValueControl nvcOrderbookLevelPassive;
        private swLabel lblMaxClipSize;
        private swLabel lblMinClipSize;
        private swLabel lblOrderbookLevel;
        private swLabel lblCustom;
        private swLabel lblAggressive;
        private swLabel lblNeutral;
        private swLabel lblPassive;
        private swLabel lblAdaptiveChaseDefaultsDescription;
        private swLabel lblAdaptiveChaseDefaults;
        private Panel pnlCloseDefaults;
        private swLabel lblCloseDefaultsDescription;
        private swLabel lblCloseDefaults;
        private swButton btnDelete;
        private swButton btnEdit;
        private swButton btnAdd;
        private TableLayoutPanel tpnlCloseDefaults;
        private Panel pnlUpDownButton;
        private swButton btnMoveUp;
        private swButton btnMoveDown;
        private Panel pnlChaseWickDefaults;
        private swLabel lblChaseWickDefaultsDescription;
        private swLabel lblChaseWickDefaults;
        private TableLayoutPanel tpnlChaseWickDefaults;
        private swLabel lblMaxClipSizeLimitWick;
        private swLabel lblMinClipSizeLimitWick;
        private swLabel lblWickCatcher;
        private swLabel lblLimitChase;
        private NumericValueControl nvcMaxClipSizeWickCatcher;
        private NumericValueControl nvcMinClipSizeWickCatcher;
        private NumericValueControl nvcMaxClipSizeLimitChase;
        private NumericValueControl nvcMinClipSizeLimitChase;
        private swButton btnResetChaseWickDefaults;
        private Panel pnlMaxSlippageOptions;
        private swLabel swLabel1;
        private swLabel swLabel2;
        private TableLayoutPanel tpnlMaxSlippageOptions;
        private swLabel lblMaxSlippageOption3;
        private swLabel lblMaxSlippageOption2;
        private swLabel lblMaxSlippageOption1;
        private NumericValueControl nvcMaxSlippageOption4;
        private NumericValueControl nvcMaxSlippageOption3;
        private NumericValueControl nvcMaxSlippageOption2;
        private NumericValueControl nvcMaxSlippageOption1;
        private swButton btnResetMaxSlippageOptions;
        private swLabel lblMaxSlippageOption4;
        private Panel pnlCloseDefaultsBorder;
        private swListBox lbClosePositionAlgos;

        /// <summary>
        /// Starts as an empty string-to-string map through a target-typed new, and nothing in the
        /// code here adds entries to it.
        /// </summary>
        private Dictionary<String, String> _tradingViewCandleInterval = new();

        /// <summary>
        /// Pairs each UserSettingsView with the panel that shows it, and the constructor fills it
        /// with eight entries. Dictionary.Add throws ArgumentException on a duplicate key, so each
        /// view can be registered only once.
        /// </summary>
        private Dictionary<UserSettingsView, Panel> _view = new Dictionary<UserSettingsView, Panel>();

        /// <summary>
        /// Starts at None, a value distinct from any of the eight registered views, before the
        /// constructor asks for the General view.
        /// </summary>
        private UserSettingsView _selectedView = UserSettingsView.None;

        /// <summary>
        /// Takes the user whose settings are shown and opens on the General view. The steps run in
        /// order: create controls, colour them, subscribe to theme changes, size the window, store
        /// the user, register views, display General, then size the footer.
        /// </summary>
        public frmUserSettings(SandwichUser sandwichUser)
        {
            // Must come first, because SetColors and every Tag and dictionary assignment below
            // work on controls this call creates.
            InitializeComponent();
            // Applies the current theme once now, and the ThemeChanged subscription on the next
            // line repeats it on later theme switches.
            SetColors();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            // Set after InitializeComponent, so this 800 by 900 pixel size replaces whatever size
            // that call gave the form.
            base.Size = new Size(800, 900);
            _sandwichUser = sandwichUser;

            // Each radio button carries its view in Tag, and the same value keys its panel in
            // _view. That value is the link between a button and the panel it selects.
            rbtnGeneral.Tag = UserSettingsView.General;
            _view.Add(UserSettingsView.General, pnlGeneral);
            rbtnToastNotifications.Tag = UserSettingsView.ToastNotifications;
            _view.Add(UserSettingsView.ToastNotifications, pnlToastNotifications);
            rbtnInputBoxes.Tag = UserSettingsView.InputBoxes;
            _view.Add(UserSettingsView.InputBoxes, pnlInputBoxes);
            rbtnTrading.Tag = UserSettingsView.Trading;
            _view.Add(UserSettingsView.Trading, pnlTrading);
            // rbtnNotifications carries TradeConfirmations, so its Tag and its panel both refer to
            // trade confirmations.
            rbtnNotifications.Tag = UserSettingsView.TradeConfirmations;
            _view.Add(UserSettingsView.TradeConfirmations, pnlTradeConfirmations);
            // The Telegram button carries TelegramBot and maps to pnlTelegram.
            rbtnTelegram.Tag = UserSettingsView.TelegramBot;
            _view.Add(UserSettingsView.TelegramBot, pnlTelegram);
            rbtnHotKeys.Tag = UserSettingsView.HotKeys;
            _view.Add(UserSettingsView.HotKeys, pnlHotKeys);
            rbtnAlgoDefaults.Tag = UserSettingsView.AlgoDefaults;
            _view.Add(UserSettingsView.AlgoDefaults, pnlAlgoDefaults);
            
            // Called only after all eight views are in _view, so the lookup for any registered
            // view has its panel available.
            DisplayCorrectPanel(UserSettingsView.General);

            // Runs after the General view is displayed, so the width comes from pnlGeneral as it
            // stands once shown.
            ucFooter.Width = pnlGeneral.Width;
        }

        /// <summary>
        /// Opens the window on a chosen view. Because of the this(sandwichUser) chain, the whole
        /// first constructor runs before this body, General included.
        /// </summary>
        public frmUserSettings(SandwichUser sandwichUser, UserSettingsView view) : this(sandwichUser)
        {
            // A second display call follows the one made in the chained constructor. For example,
            // new frmUserSettings(user, UserSettingsView.TelegramBot) displays General and then
            // TelegramBot.
            DisplayCorrectPanel(view);
        }

        /// <summary>
        /// Field initializers run before any constructor body, so this value is already 0.01 during
        /// construction even though it is declared after the constructors.
        /// </summary>
        private Decimal _defaultMaxSlippage = 0.01M;

        /// <summary>
        /// Re-applies colours when the theme changes. It is async void so it can await the logger
        /// inside an event handler. Because exceptions leaving an async void method are not
        /// returned to any caller, everything is caught here.
        /// </summary>
        private async void ThemeColors_ThemeChanged(Object? sender, EventArgs e)
        {
            try
            {
                // A failure here is caught by the catch block below, which logs it instead of
                // letting it leave the handler.
                SetColors();
                
            }
            catch (Exception ex)
            {
                // Logging is awaited inside its own empty catch, so a failure in the logger itself
                // is swallowed rather than escaping the async void handler. nameof supplies the
                // text "ThemeColors_ThemeChanged" as the source.
                try{await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged));} catch (Exception) { }
            }
        }
    }
}
