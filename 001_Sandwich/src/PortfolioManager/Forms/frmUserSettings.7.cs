/*
 * Builds a paged settings dialog for the user passed in, and keeps its colors in step with the
 * current theme. The constructor first creates the designer controls and paints them. It then
 * gives each navigation radio button a Tag holding a UserSettingsView value and registers that
 * same value in _view against the panel for that page, so a button can be matched to its page
 * through the dictionary. It opens on General through DisplayCorrectPanel, and the second
 * constructor switches afterwards to a requested page. SetColors repaints the form, the navigation
 * buttons, the section header labels and the numeric inputs from ThemeColors; it runs once during
 * construction and again on each ThemeChanged event, where any exception is logged instead of
 * thrown.
 */
using MITEVEX.Engine;
using MITEVEX.Engine.Logging;
using MITEVEX.WebService;
using MITEVEX.WebService.Models;
using MITEVEX.Models;

namespace Sandwich.PortfolioManager.Forms
{
    using Sandwich.Theming;
    using System.ComponentModel;
    using static Sandwich.Theming.ThemeColors;

    public partial class frmUserSettings : System.Windows.Forms.Form
    {
        /// <summary>
        /// Settings owner handed to the constructor; it is assigned only after InitializeComponent
        /// and SetColors have run, so neither of them can read it.
        /// </summary>
        private MITEVEX.WebService.Models.SandwichUser _sandwichUser;

        /// <summary>
        /// Designer container for non-visual components created by InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Host of the page navigation buttons; SetColors restyles every RadioButton that is a
        /// direct child of this panel, so a navigation button placed anywhere else will not take
        /// theme colors.
        /// </summary>
        private System.Windows.Forms.Panel pnlRadioButtons;
        /// <summary>
        /// Despite its name, the constructor tags this button with
        /// UserSettingsView.TradeConfirmations and pairs it with pnlTradeConfirmations.
        /// </summary>
        private System.Windows.Forms.RadioButton rbtnNotifications;
        private System.Windows.Forms.RadioButton rbtnInputBoxes;
        private System.Windows.Forms.RadioButton rbtnGeneral;
        private System.Windows.Forms.Panel pnlSep;
        private System.Windows.Forms.Panel pnlFooter;
        private System.Windows.Forms.Panel pnlGeneral;
        private System.Windows.Forms.Panel pnlInputBoxes;
        private System.Windows.Forms.Panel pnlTradeConfirmations;
        /// <summary>
        /// Tagged UserSettingsView.ToastNotifications and paired with pnlToastNotifications, a page
        /// separate from General.
        /// </summary>
        private System.Windows.Forms.RadioButton rbtnToastNotifications;
        private System.Windows.Forms.Panel pnlChart;
        private Sandwich.CustomControls.swLabel lblTitle;
        private Sandwich.CustomControls.swFormFooter ucFooter;
        private System.Windows.Forms.Panel pnlHideDust;
        private Sandwich.CustomControls.swLabel lblHideDust;
        private System.Windows.Forms.Panel pnlRemoveCompletedOrders;
        private Sandwich.CustomControls.swLabel lblRemoveCompletedOrders;
        private System.Windows.Forms.Panel pnlPrivacyMode;
        private Sandwich.CustomControls.swLabel lblPrivacyMode;
        private System.Windows.Forms.Panel pnlAccount;
        private Sandwich.CustomControls.swLabel lblCurrentIP;
        private Sandwich.CustomControls.swLabel lblCurrentUser;
        private Sandwich.CustomControls.swLabel lblIPDescription;
        private Sandwich.CustomControls.swLabel lblAccountDescription;
        private Sandwich.CustomControls.swLabel lblAccount;
        private System.Windows.Forms.Panel pnlPriceWidgetIncrements;
        private Sandwich.CustomControls.swLabel lblPriceWidgetIncrements;
        private System.Windows.Forms.Panel pnlShowIncrementButtons;
        private Sandwich.CustomControls.swLabel lblChart;
        private Sandwich.CustomControls.swDropDownMenu ddmCandleInterval;
        private System.Windows.Forms.Button btnResetSetting;
        private Sandwich.CustomControls.swLabel lblPriceWidgetIncrementsDescription;
        private Sandwich.CustomControls.swLabel lblChartDescription;
        private Sandwich.CustomControls.swLabel lblUserCurrencyDescription;
        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.Panel pnlFooterLine;
        private System.Windows.Forms.Panel pnlToastNotifications;
        /// <summary>
        /// Numeric input in the maximum notification count section; SetColors styles it next to
        /// lblMaxNotificationCount.
        /// </summary>
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl numFillCount;
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl nudIncrement5;
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl nudIncrement4;
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl nudIncrement2;
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl nudIncrement3;
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl nudIncrement1;
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl numWithinDays;
        private System.Windows.Forms.RadioButton rbtnTrading;
        private System.Windows.Forms.Panel pnlTrading;
        private System.Windows.Forms.Panel pnlQuickTrading;
        private Sandwich.CustomControls.swLabel lblQuickTrading;
        private System.Windows.Forms.RadioButton rbtnExpandedView;
        private System.Windows.Forms.RadioButton rbtnSimpleView;
        private Sandwich.CustomControls.swLabel lblQuickTradingExtended;
        private Sandwich.CustomControls.swLabel lblQuickTradingSimple;
        private System.Windows.Forms.Panel pnlQuickFillIncrements;
        private Sandwich.CustomControls.swLabel lblQuickFillIncrementsDescription;
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl nvcQuantity4;
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl nvcQuantity3;
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl nvcQuantity2;
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl nvcQuantity1;
        private Sandwich.CustomControls.swLabel lblQuickFillIncrements;
        private Sandwich.CustomControls.swDropDownMenu dropToastPosition;
        private Sandwich.CustomControls.swDropDownMenu dropToastScreen;
        private Sandwich.CustomControls.swSearchableDropDown swUserCurrency;
        private System.Windows.Forms.Panel pnlTelegram;
        private System.Windows.Forms.Panel pnlAuthoriseTelegramAccount;
        private Sandwich.CustomControls.swTextBox txtTelegramApiKey;
        private Sandwich.CustomControls.swLabel lblAuthoriseTelegramAccount;
        private System.Windows.Forms.RadioButton rbtnTelegram;
        private Sandwich.CustomControls.swRadioButton rbtnTelegramPingDataNoneClosestToLiq;
        private Sandwich.CustomControls.swRadioButton rbtnTelegramPingDataNoneUPnL;
        private Sandwich.CustomControls.swRadioButton rbtnTelegramPingDataNone;
        private Sandwich.CustomControls.swRadioButton rbtnTelegramPingDataNoneNav;
        private System.Windows.Forms.Panel pnlTelegramAuthorizedAccounts;
        private Sandwich.CustomControls.swButton btnTelegramAuthUser;
        private Sandwich.CustomControls.swLabel lblTelgramBotEnabledDescription2;
        private Sandwich.CustomControls.swLinkLabel lnkTelegramBlerb3;
        private System.Windows.Forms.Panel pnlTGAuthAccountBorder;
        private System.Windows.Forms.Panel pnlFatFinger;
        /// <summary>
        /// Numeric input in the fat finger section; SetColors styles only that section's header
        /// label, so this control keeps its designer colors.
        /// </summary>
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl nvcFatFingerLimit;
        private Sandwich.CustomControls.swLabel lblFatFingerProtection;
        private System.Windows.Forms.Panel pnlQuantityInputBox;
        private Sandwich.CustomControls.swLabel lblFatFingerProtectionDescription;
        private Sandwich.CustomControls.swToggle tglFatFingerLimit;
        private Sandwich.CustomControls.swLabel lblQuantityInputBox;
        private Sandwich.CustomControls.swRadioButton rbtnUserCurrency;
        private Sandwich.CustomControls.swRadioButton rbtnExchangeCurrency;
        private Sandwich.CustomControls.swRadioButton rbtnAnyCurrency;
        private Sandwich.CustomControls.swLabel lblExchangeCurrencyDescription;
        private Sandwich.CustomControls.swLabel lblAnyCurrencyDescription;
        private System.Windows.Forms.Panel pnlDefaultMaxSlippage;
        private Sandwich.CustomControls.swLabel lblDefaultMaxSlippage;
        private Sandwich.CustomControls.swLabel lblDefaultMaxSlippageDescription;
        /// <summary>
        /// Default maximum slippage input; SetColors styles it next to lblDefaultMaxSlippage.
        /// </summary>
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl nvcMaxSlippage;
        private System.Windows.Forms.Panel pnlIP;
        private Sandwich.CustomControls.swLabel lblIP;
        private System.Windows.Forms.Panel pnlUserCurrency;
        private Sandwich.CustomControls.swLabel lblUserCurrency;
        private System.Windows.Forms.Panel pnlUserCurrencyHolder;
        private System.Windows.Forms.Panel pnlDarkTheme;
        private Sandwich.CustomControls.swLabel lblDarkThemeDescription;
        private Sandwich.CustomControls.swLabel lblDarkTheme;
        private Sandwich.CustomControls.swToggle tglDarkMode;
        private System.Windows.Forms.Panel pnlCandleChartHolder;
        private Sandwich.CustomControls.swToggle tglPrivacyMode;
        private Sandwich.CustomControls.swLabel lblPrivacyModeDescription;
        private System.Windows.Forms.Panel pnlHideDustHolder;
        private Sandwich.CustomControls.swToggle tglHideDust;
        private Sandwich.CustomControls.swLabel lblHideDustDescription;
        private Sandwich.CustomControls.swToggle tglRemoveCompletedOrders;
        private Sandwich.CustomControls.swLabel lblRemoveCompletedOrdersDescription;
        /// <summary>
        /// Numeric input for the hide dust setting; SetColors styles it right after lblHideDust.
        /// </summary>
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl nvcDustLimit;
        /// <summary>
        /// Grid for the quantity input box options; SetColors does not walk its children, so any
        /// numeric control inside it keeps designer colors.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tpnlQuantityInputBoxes;
        private Sandwich.CustomControls.swLabel lblQuantityInputBoxDescription;
        /// <summary>
        /// SetColors styles every NumericValueControl that is a direct child of this grid; Controls
        /// lists direct children only, so a control nested inside another container here is
        /// skipped.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tpnlQuickFillIncrements;
        /// <summary>
        /// Same rule as the quick fill grid: only NumericValueControl instances placed directly in
        /// this grid are recolored.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tpnlPriceWidgetIncrements;
        private Sandwich.CustomControls.swLabel lblShowIncrementButtonsDescription;
        private Sandwich.CustomControls.swToggle tglShowIncrementButtons;
        private Sandwich.CustomControls.swLabel lblShowIncrementButtons;
        private System.Windows.Forms.Panel pnlShowSelectAndExecute;
        private Sandwich.CustomControls.swLabel lblShowSelectAndExecuteButtonsDescription;
        private Sandwich.CustomControls.swLabel lblShowSelectAndExecuteButtons;
        private Sandwich.CustomControls.swToggle tglShowSelectAndExecuteButtons;
        private System.Windows.Forms.Panel pnlDefaultMaxSlippageHolder;
        private System.Windows.Forms.TableLayoutPanel tpnlQuickTrading;
        private Sandwich.CustomControls.swLabel lblQuickTradingDescription;
        private System.Windows.Forms.Panel pnlFatFingerProtectionHolder;
        private System.Windows.Forms.Panel pnlOrderPlacementConfirmation;
        private Sandwich.CustomControls.swLabel lblOrderPlacementConfirmationDescription;
        private Sandwich.CustomControls.swLabel lblOrderPlacementConfirmation;
        private Sandwich.CustomControls.swToggle tglOrderPlacementConfirmation;
        private System.Windows.Forms.Panel pnlMarketCloseConfirmation;
        private Sandwich.CustomControls.swLabel lblMarketCloseConfirmationDescription;
        private Sandwich.CustomControls.swLabel lblMarketCloseConfirmation;
        private Sandwich.CustomControls.swToggle tglMarketCloseConfirmation;
        private System.Windows.Forms.Panel pnlOrderAmendConfirmation;
        private Sandwich.CustomControls.swLabel lblOrderAmendConfirmationDescription;
        private Sandwich.CustomControls.swLabel lblOrderAmendConfirmation;
        private Sandwich.CustomControls.swToggle tglOrderAmendConfirmation;
        private System.Windows.Forms.Panel pnlOrderCancelConfirmation;
        private Sandwich.CustomControls.swLabel lblOrderCancelConfirmationDescription;
        private Sandwich.CustomControls.swLabel lblOrderCancelConfirmation;
        private Sandwich.CustomControls.swToggle tglOrderCancelConfirmation;
        private System.Windows.Forms.Panel pnlQuickTradeConfirmation;
        private Sandwich.CustomControls.swLabel lblQuickTradeConfirmationDescription;
        private Sandwich.CustomControls.swLabel lblQuickTradeConfirmation;
        private Sandwich.CustomControls.swToggle tglQuickTradeConfirmation;
        private System.Windows.Forms.Panel pnlMaxNotificationCount;
        private Sandwich.CustomControls.swLabel lblMaxNotificationCountDescription;
        private Sandwich.CustomControls.swLabel lblMaxNotificationCount;
        private System.Windows.Forms.Panel pnlMaxNotificationCountHolder;
        private System.Windows.Forms.Panel pnlNotificationPosition;
        private Sandwich.CustomControls.swLabel lblNotificationPositionDescription;
        private Sandwich.CustomControls.swLabel lblNotificationPosition;
        private System.Windows.Forms.Panel pnlNotificationPositionHolder;
        private System.Windows.Forms.Panel pnlNotificationScreen;
        private Sandwich.CustomControls.swLabel lblNotificationScreenDescription;
        private Sandwich.CustomControls.swLabel lblNotificationScreen;
        private System.Windows.Forms.Panel pnlNotificationScreenHolder;
        private System.Windows.Forms.Panel pnlShowForFills;
        private Sandwich.CustomControls.swLabel lblShowForFillsDescription;
        private Sandwich.CustomControls.swLabel lblShowForFills;
        private Sandwich.CustomControls.swToggle tglShowForFills;
        private System.Windows.Forms.Panel pnlApiKeyExpiry;
        private Sandwich.CustomControls.swLabel lblApiKeyExpiryDescription;
        private Sandwich.CustomControls.swLabel lblApiKeyExpiry;
        private System.Windows.Forms.Panel pnlApiKeyExpiryHolder;
        private Sandwich.CustomControls.swToggle tglApiKeyExpiry;
        private System.Windows.Forms.Panel pnlTelegramSetup;
        private Sandwich.CustomControls.swLabel lblTelegramSetup;
        private System.Windows.Forms.Panel pnlTelegramAPIToken;
        private Sandwich.CustomControls.swLabel lblTelegramAPITokenDescription;
        private Sandwich.CustomControls.swLabel lblTelegramAPIToken;
        private System.Windows.Forms.Panel pnlTelegramAPITokenHolder;
        private System.Windows.Forms.Panel pnlTelgramBotEnabled;
        private Sandwich.CustomControls.swLabel lblTelgramBotEnabledDescription;
        private Sandwich.CustomControls.swLabel lblTelegramBotEnabled;
        private Sandwich.CustomControls.swToggle tglTelgramBotEnabled;
        private Sandwich.CustomControls.swLabel lblAuthoriseTelegramAccountDescription;
        private System.Windows.Forms.TableLayoutPanel tpnlAuthoriseTelegramAccount;
        private System.Windows.Forms.Panel pnlTelegramPrivacyMode;
        private Sandwich.CustomControls.swLabel lblTelegramPrivacyModeDescription;
        private Sandwich.CustomControls.swLabel lblTelegramPrivacyMode;
        private Sandwich.CustomControls.swToggle tglTelegramPrivacyMode;
        private System.Windows.Forms.Panel pnlAutoPing;
        private Sandwich.CustomControls.swLabel lblAutoPingDescription;
        private Sandwich.CustomControls.swLabel lblAutoPing;
        private Sandwich.CustomControls.swToggle tglAutoPing;
        private System.Windows.Forms.TableLayoutPanel tpnlAutoPing;
        private System.Windows.Forms.Panel pnlExcludeTestnet;
        private Sandwich.CustomControls.swLabel lblExcludeTestnetDescription;
        private Sandwich.CustomControls.swLabel lblExcludeTestnet;
        private Sandwich.CustomControls.swToggle tglExcludeTestnet;
        private System.Windows.Forms.RadioButton rbtnHotKeys;
        private System.Windows.Forms.Panel pnlHotKeys;
        private System.Windows.Forms.Panel pnlHotKeysEnabled;
        private Sandwich.CustomControls.swLabel lblHotKeysEnabledDescription;
        private Sandwich.CustomControls.swLabel lblHotKeysEnabled;
        private Sandwich.CustomControls.swToggle tglHotKeysEnabled;
        private System.Windows.Forms.Panel pnlIncrementQuickFill;
        private Sandwich.CustomControls.swLabel lblIncrementQuickFillDescription;
        private Sandwich.CustomControls.swLabel lblIncrementQuickFill;
        private Sandwich.CustomControls.swToggle tglIncrementQuickFill;

        //for candle chart dropdown
        Dictionary<string, string> _tradingViewCandleInterval = new Dictionary<string, string>();

        // radio button list
        System.Collections.Generic.Dictionary<UserSettingsView, System.Windows.Forms.Panel> _view = new System.Collections.Generic.Dictionary<UserSettingsView, System.Windows.Forms.Panel>();

        /// <summary>
        /// Starts as None, a value the constructor never registers in _view; it registers seven
        /// other views, one per navigation button.
        /// </summary>
        UserSettingsView _selectedView = UserSettingsView.None;

        // default settings.
        decimal _defaultMaxSlippage = 0.01m;

        /// <summary>
        /// Ctor to load settings form.
        /// </summary>
        /// <param name="sandwichUser"></param>
        public frmUserSettings(MITEVEX.WebService.Models.SandwichUser sandwichUser) : base()
        {
            // Must run first: the Tag assignments, the _view entries and SetColors all dereference
            // designer fields, which stay null until this call creates them.
            this.InitializeComponent();
            // Paints the controls with the current theme straight away; the ThemeChanged
            // subscription on the next line only covers later theme switches.
            this.SetColors();
            // From here on, each raised ThemeChanged event repaints this form through
            // ThemeColors_ThemeChanged.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            // Set after InitializeComponent, so 800 by 900 replaces whatever size the designer
            // assigned.
            this.Size = new System.Drawing.Size(800, 900);

            _sandwichUser = sandwichUser;
            // now all tags can be set since the form will force load them all
            rbtnGeneral.Tag = UserSettingsView.General;
            // Dictionary.Add throws ArgumentException on a duplicate key, so each view value can
            // be registered only once; the button's Tag and this entry must use the same value for
            // a button to find its panel.
            _view.Add(UserSettingsView.General, pnlGeneral);

            //Broke out on its own radio button
            rbtnToastNotifications.Tag = UserSettingsView.ToastNotifications;
            // The toast notification page gets its own button and dictionary entry, like the other
            // pages.
            _view.Add(UserSettingsView.ToastNotifications, pnlToastNotifications);

            rbtnInputBoxes.Tag = UserSettingsView.InputBoxes;
            _view.Add(UserSettingsView.InputBoxes, pnlInputBoxes);

            rbtnTrading.Tag = UserSettingsView.Trading;
            _view.Add(UserSettingsView.Trading, pnlTrading);

            // The Notifications button leads to the trade confirmations page; the Tag and the key
            // both use TradeConfirmations.
            rbtnNotifications.Tag = UserSettingsView.TradeConfirmations;
            _view.Add(UserSettingsView.TradeConfirmations, pnlTradeConfirmations);

            // The Telegram button leads to pnlTelegram, which holds the bot token, account
            // authorisation and auto ping sections.
            rbtnTelegram.Tag = UserSettingsView.TelegramBot;
            _view.Add(UserSettingsView.TelegramBot, pnlTelegram);

            // The last of the seven registrations; after this line _view holds General,
            // ToastNotifications, InputBoxes, Trading, TradeConfirmations, TelegramBot and
            // HotKeys.
            rbtnHotKeys.Tag = UserSettingsView.HotKeys;
            _view.Add(UserSettingsView.HotKeys, pnlHotKeys);

            // Runs only after all seven pages are registered, so the lookup for General can
            // succeed whichever way DisplayCorrectPanel resolves the page.
            this.DisplayCorrectPanel(UserSettingsView.General);

            // The footer takes the General panel's width, read after the form was resized to 800
            // by 900 and after General was shown.
            this.ucFooter.Width = this.pnlGeneral.Width;
        }

        /// <summary>
        /// Chains to the main constructor, so all registration and the switch to General finish
        /// before this body runs; the requested view then replaces General.
        /// </summary>
        public frmUserSettings(MITEVEX.WebService.Models.SandwichUser sandwichUser, UserSettingsView view) : this(sandwichUser)
        {
            // The view passed in is handed on unchanged; whether it matches a page depends on it
            // being one of the seven keys registered in _view.
            this.DisplayCorrectPanel(view);
        }

        #region Theming

        /// <summary>
        /// Theme change handler. A failure while repainting is caught and logged so that a theme
        /// switch cannot bring down the UI thread; the form stays open with any colors applied
        /// before the failure.
        /// </summary>
        private void ThemeColors_ThemeChanged(object sender, System.EventArgs e)
        {
            try
            {
                this.SetColors();
            }
            catch (Exception ex)
            {
                // Both null-conditional operators mean that if Loggers.Instance or its LoggerSync
                // is null, the exception is dropped without being recorded.
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "ThemeColors_ThemeChanged");
            }
        }

        /// <summary>
        /// Applies the current ThemeColors values to the form and its sections, page by page in the
        /// order the constructor registers them, then forces a repaint. It reads the static colors
        /// on each call, so calling it again after a theme switch fully restyles the controls it
        /// touches.
        /// </summary>
        private void SetColors()
        {
            // Local helper for numeric inputs: background, digit color and padding fill are always
            // set together, so every numeric control it touches matches the others.
            Action<NumericValueControl> SetNVCColors = new Action<NumericValueControl>((nvc) =>
            {
                nvc.BackColor = NVC_BackColor;
                nvc.ForeColor = NVC_NumbrColor;
                nvc.PaddingFillColour = BTN_BorderColor4;
            });

            // The form background is set first; the simple and expanded view buttons later reuse
            // this same FRM_BackColor value.
            this.BackColor = FRM_BackColor;

            // The pattern test skips non-radio children such as labels or panels; because `is`
            // also matches derived types, a subclass of RadioButton placed here would be restyled
            // too.
            foreach (var ctrl in this.pnlRadioButtons.Controls)
            {
                if (ctrl is RadioButton rb)
                {
                    // The checked fill marks the current page's navigation button; unchecked
                    // buttons keep their designer back color and only get the gray text.
                    rb.FlatAppearance.CheckedBackColor = HoverLightGold;
                    rb.ForeColor = PlainTextGray;
                }
            }

            // Helper for section headers; swLabel fields are passed in directly, so each one must
            // convert to System.Windows.Forms.Label for this to compile.
            var setHeaderLabtelColor = new Action<System.Windows.Forms.Label>(lbl =>
            {
                lbl.ForeColor = LBL_HeaderColor;
            }
            );

            setHeaderLabtelColor(this.lblAccount);
            setHeaderLabtelColor(this.lblIP);
            setHeaderLabtelColor(this.lblUserCurrency);
            setHeaderLabtelColor(this.lblPrivacyMode);
            setHeaderLabtelColor(this.lblDarkTheme);
            setHeaderLabtelColor(this.lblRemoveCompletedOrders);
            setHeaderLabtelColor(this.lblHideDust);
            // Numeric inputs are styled next to the header of the section they belong to:
            // nvcDustLimit for hide dust, numWithinDays for API key expiry.
            SetNVCColors(this.nvcDustLimit);
            setHeaderLabtelColor(this.lblApiKeyExpiry);
            SetNVCColors(this.numWithinDays);
            
            setHeaderLabtelColor(this.lblQuantityInputBox);

            // The quick fill increment inputs are reached through the grid's child collection
            // rather than one by one, so adding another input directly to the grid needs no change
            // here.
            setHeaderLabtelColor(this.lblQuickFillIncrements);
            foreach (var ctrl in this.tpnlQuickFillIncrements.Controls)
            {
                if (ctrl is NumericValueControl nvc)
                {
                    SetNVCColors(nvc);
                }
            }

            // Same walk over the price widget increment grid, covering its numeric inputs without
            // listing them.
            setHeaderLabtelColor(this.lblPriceWidgetIncrements);
            foreach (var ctrl in this.tpnlPriceWidgetIncrements.Controls)
            {
                if (ctrl is NumericValueControl nvc)
                {
                    SetNVCColors(nvc);
                }
            }

            setHeaderLabtelColor(this.lblShowIncrementButtons);
            setHeaderLabtelColor(this.lblShowSelectAndExecuteButtons);

            setHeaderLabtelColor(this.lblChart);

            setHeaderLabtelColor(this.lblDefaultMaxSlippage);
            // Slippage input styled next to its header, on the trading page.
            SetNVCColors(this.nvcMaxSlippage);

            setHeaderLabtelColor(this.lblQuickTrading);

            // Giving the simple and expanded view choices the form background for both the checked
            // and mouse-down states keeps those states from showing a separate fill color.
            this.rbtnSimpleView.FlatAppearance.CheckedBackColor = FRM_BackColor;
            this.rbtnSimpleView.FlatAppearance.MouseDownBackColor = FRM_BackColor;
            this.rbtnExpandedView.FlatAppearance.CheckedBackColor = FRM_BackColor;
            this.rbtnExpandedView.FlatAppearance.MouseDownBackColor = FRM_BackColor;

            setHeaderLabtelColor(this.lblFatFingerProtection);

            setHeaderLabtelColor(this.lblOrderPlacementConfirmation);
            setHeaderLabtelColor(this.lblMarketCloseConfirmation);
            setHeaderLabtelColor(this.lblQuickTradeConfirmation);
            setHeaderLabtelColor(this.lblQuickTradeConfirmation);
            setHeaderLabtelColor(this.lblOrderCancelConfirmation);
            setHeaderLabtelColor(this.lblOrderAmendConfirmation);

            setHeaderLabtelColor(this.lblMaxNotificationCount);
            SetNVCColors(this.numFillCount);
            setHeaderLabtelColor(this.lblNotificationPosition);
            setHeaderLabtelColor(this.lblNotificationScreen);
            setHeaderLabtelColor(this.lblShowForFills);

            setHeaderLabtelColor(this.lblTelegramSetup);
            // This second bot description is given WarningOrange instead of a header or
            // description color, which sets it apart from the surrounding text.
            this.lblTelgramBotEnabledDescription2.ForeColor = WarningOrange;
            setHeaderLabtelColor(this.lblTelegramBotEnabled);
            setHeaderLabtelColor(this.lblTelegramAPIToken);
            setHeaderLabtelColor(this.lblAuthoriseTelegramAccount);
            // The border panel and the authorised accounts panel inside the Telegram section get
            // separate colors: the underline color for the border and the form background for the
            // accounts area.
            this.pnlTGAuthAccountBorder.BackColor = TXT_UnderlineColor;
            this.pnlTelegramAuthorizedAccounts.BackColor = FRM_BackColor;
            setHeaderLabtelColor(this.lblAutoPing);
            setHeaderLabtelColor(this.lblTelegramPrivacyMode);
            setHeaderLabtelColor(this.lblExcludeTestnet);

            // The hot keys page has a single styled header, the one for enabling hot keys.
            setHeaderLabtelColor(this.lblHotKeysEnabled);

            // The reset button's text uses the sub-header color, not the header color used for
            // section titles.
            this.btnResetSetting.ForeColor = ThemeColors.LBL_SubHeaderColor;
            // The footer separator line has its own theme color, so it can be restyled separately
            // from the form background.
            this.pnlFooterLine.BackColor = FTR_SeparatorLineColor;
            // Forces an immediate redraw of the form and its children, so new colors appear at
            // once, including when SetColors runs from the theme change handler.
            this.Refresh();
        }
        #endregion
    }
}
