/*
 * Hosts one trading window built from widget boxes (order entry, chart, order book, recent trades,
 * watchlist, positions/orders and a DOM ladder), all kept on one selected account and instrument.
 * Every selection path goes through the change helper, whose Changed event carries a token.
 * ChangeInstrument and ChangeExchangeAccount push the selection into each IDMASelection control,
 * swap the trade helper whose market-data events feed the widgets, and stop early once the
 * helper's Token moves on. Balance, position and order updates arrive through three buffers
 * created in the constructor and subscribed in Load. The widget layout and selection are read and
 * written through IFormLayout, and the price chart lives in a WebView2 created on first use. The
 * lifecycle is constructor, Load (theme, subscriptions, stored layout), Shown (reveal the grid),
 * then FormClosing (return the helper, unsubscribe, save the layout).
 */
using MITEVEX.Engine.Models.Public;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.DOMTrader;
using Sandwich.PortfolioManager.Forms.HelperForms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using WeifenLuo.WinFormsUI.Docking;
using System.Linq;
using System.Drawing;
using System.IO;
using Sandwich.SupportTools.Utilities;
using Microsoft.Web.WebView2.WinForms;
using Microsoft.Web.WebView2.Core;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public partial class frmSWTradeDMA_Base : DockContent, IFormLayout, IIconProvider
    {
        /// <summary>
        /// Set once at construction. It decides which default layout ResetToDefault uses, whether
        /// the DOM menu item shows, the "DMA"/"DOM" title prefix, and which kind of window
        /// CreateNew opens.
        /// </summary>
        public DMAPurpose Purpose => _purpose;

        /// <summary>
        /// Chains to the parameterless constructor first, so all controls, buffers and the change
        /// helper exist before the purpose is stored. Until this line runs, _purpose holds the
        /// enum's default value.
        /// </summary>
        protected frmSWTradeDMA_Base(DMAPurpose purpose = DMAPurpose.Default) : this()
        {
            _purpose = purpose;
        }

        /// <summary>
        /// Links each widget-toggle menu item to the widget box it shows or hides.
        /// miShowWidget_Click, miShowWidget_RightTextClick and cmsView_Opening all look items up
        /// here. The trading and positions widgets have no entry, so the context menu cannot toggle
        /// them.
        /// </summary>
        private Dictionary<ToolStripMenuItem, ucWidgetBox> _menuItems = new Dictionary<ToolStripMenuItem, ucWidgetBox>();

        private ILogger _logger = WinFormsServiceProvider.Logger;
        /// <summary>
        /// Read in Load. The online-status, display-list and settings subscriptions are made only
        /// while this is true.
        /// </summary>
        private bool _attachToEvents = true;
        /// <summary>
        /// A count of one lets only one ChangeInstrument run at a time attach handlers to a new
        /// trade helper, initialise it and install it as _tradeHelper. The slot is taken after the
        /// helper is acquired and released in that method's finally block.
        /// </summary>
        private SemaphoreSlim _changeTradeHelperSemaphore = new SemaphoreSlim(1);

        #region Default WidgetLayout (for resetting)

        /// <summary>
        /// Default cells for a non-DOM window, in widContainer's 50-column grid. Columns add up to
        /// the full width: trading spans columns 0–10, the chart 11–30, the order book and recent
        /// trades share 31–39, and the watchlist takes 40–49 (40 + 10 = 50). Positions sits under
        /// the chart at row 20, spanning 29 columns to end at 40. Also used by SetWidgetLayout for
        /// widgets that a saved layout does not mention.
        /// </summary>
        private List<WidgetDetails> _defaultViewNew = new()
        {
            new WidgetDetails(){Name = "widTrading", Displayed = true, Row = 0, Col = 0, RowSpan = 29, ColSpan = 11},
            new WidgetDetails(){Name = "widPriceChart", Displayed = true, Row = 0, Col = 11, RowSpan = 20, ColSpan = 20},
            new WidgetDetails(){Name = "widOrderbook", Displayed = true, Row = 0, Col = 31, RowSpan = 13, ColSpan = 9},
            new WidgetDetails(){Name = "widRecentTrades", Displayed = true, Row = 13, Col = 31, RowSpan = 7, ColSpan = 9},
            new WidgetDetails(){Name = "widWatchlist", Displayed = true, Row = 0, Col = 40, RowSpan = 29, ColSpan = 10},
            new WidgetDetails(){Name = "widPositionsOrders", Displayed = true, Row = 20, Col = 11, RowSpan = 9, ColSpan = 29},
            new WidgetDetails(){Name = "widDOM", Displayed = false, Row = 20, Col = 11, RowSpan = 29, ColSpan = 11}, //DOM widget shouldn't be viewable so these values don't matter.
        };

        /// <summary>
        /// Written into every saved WidgetLayout and compared in SetWidgetLayout. A saved layout
        /// with a different stamp is thrown away and replaced by ResetToDefault, so changing this
        /// string sends every older saved layout back to the defaults.
        /// </summary>
        private string _widgetDefaultViewVersion = "0";

        #endregion

        #region Default WidgetLayout frmDMADOMBase (for resetting)

        /// <summary>
        /// Defaults for a DOM-purpose window. The DOM widget takes the trading widget's place at
        /// rows 0–28, columns 0–12, and trading is hidden. The chart widens to columns 13–39,
        /// positions sits under it, and the order book and recent trades are hidden. Only
        /// GetDefaultLayout returns this list.
        /// </summary>
        private List<WidgetDetails> _domDefaultViewNew = new()
        {
            new WidgetDetails(){Name = "widTrading", Displayed = false, Row = 0, Col = 0, RowSpan = 29, ColSpan = 13},
            new WidgetDetails(){Name = "widPriceChart", Displayed = true, Row = 0, Col = 13, RowSpan = 20, ColSpan = 27},
            new WidgetDetails(){Name = "widOrderbook", Displayed = false, Row = 0, Col = 31, RowSpan = 13, ColSpan = 9},
            new WidgetDetails(){Name = "widRecentTrades", Displayed = false, Row = 13, Col = 31, RowSpan = 7, ColSpan = 9},
            new WidgetDetails(){Name = "widWatchlist", Displayed = true, Row = 0, Col = 40, RowSpan = 29, ColSpan = 10},
            new WidgetDetails(){Name = "widPositionsOrders", Displayed = true, Row = 20, Col = 13, RowSpan = 9, ColSpan = 27},
            new WidgetDetails(){Name = "widDOM", Displayed = true, Row = 0, Col = 0, RowSpan = 29, ColSpan = 13},
        };

        private string _domWidgetDefaultViewVersion = "0";

        #endregion

        #region var

        /// <summary>
        /// Every widget control that must follow account and instrument changes.
        /// ChangeExchangeAccount and ChangeInstrument walk it in the order the constructor adds
        /// them, checking the change token after each control.
        /// </summary>
        private List<IDMASelection> _controls = new List<IDMASelection>();

        #endregion

        #region Orderbook

        /// <summary>
        /// Snapshots of the order book's own open buy and sell prices, taken each time the orders
        /// buffer fires. OnOrdersBufferAction replaces these lists with new ones instead of
        /// changing the old ones in place.
        /// </summary>
        private List<decimal> _lastOrderUpdateBuyOrderPrices = new List<decimal>();
        private List<decimal> _lastOrderUpdateSellOrderPrices = new List<decimal>();

        #endregion

        public frmSWTradeDMA_Base()
        {
            _time = DateTime.Now;
            InitializeComponent();

            // The three buffers must exist before Load passes them to the DOM_Balances,
            // DOM_Positions and DOM_Orders singletons. The payload is EmptyBufferType, so each
            // enqueue is just a signal to run the matching action. ChangeInstrument later adds
            // exchange and symbol to their names.
            _onBalancesBuffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<EmptyBufferType>(OnBalancesBufferAction, 200, $"{_onBalancesBufferNameBase}");
            _onPositionsBuffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<EmptyBufferType>(OnPositionsBufferAction, 200, $"{_onPositionsBufferNameBase}");
            _onOrdersBuffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<EmptyBufferType>(OnOrdersBufferAction, 200, $"{_onOrdersBufferNameBase}");

            // BringToFront puts the grid at the front of the form's z-order. Docking then places
            // the top-docked header first, and the grid fills the space left below it.
            widContainer.Dock = DockStyle.Fill;
            widContainer.BringToFront();
            widPositionsOrders.AutoScroll = false;
            // The positions widget's scrolling is turned off here even though the designer enabled
            // it. The widget box takes its MoveControl from the inner positions control.
            widPositionsOrders.MoveControl = ucPositionsOrders1.MoveControl;
            ///////////////////////////////
            /// Orderbook
            ucOrderBook1.Ats.PriceIncrement = null;
            // The order book starts cleared and in its loading state with no price increment. It
            // stays that way until the first snapshot arrives through
            // _tradeHelper_OnOBSelectedCurrencyChanged.
            ucOrderBook1.Clear();
            ucOrderBook1.BusyLoading();
            ucOrderBook1.Dock = DockStyle.Fill;
            ucOrderBook1.BorderStyle = BorderStyle.None;
            // A quantity-currency change is forwarded to the trade helper, and a click on a book
            // row fills price and quantity in the trading widget (see the Orderbook region).
            ucOrderBook1.OnQtyCurrencyChanged += UcOrderBook1_OnQtyCurrencyChanged;
            ucOrderBook1.OnOrderBookEntryClicked += UcOrderBook1_OnOrderBookEntryClicked;

            ///////////////////////////////////////////////
            /// User Settings
            _userCurrency = UserSettings.Instance.UserBaseCurrency;

            ///Control Dictionaries for UI
            _menuItems.Add(miOrderBook, widOrderbook);
            // miDOM is mapped like the others, but cmsView_Opening hides it unless the purpose is
            // DOM.
            _menuItems.Add(miPriceChart, widPriceChart);
            _menuItems.Add(miRecentTrades, widRecentTrades);
            _menuItems.Add(miWatchlist, widWatchlist);
            _menuItems.Add(miDOM, widDOM);


            ///////////////////////////////////////////////
            /// DMA Controls
            _controls.Add(ucOrderBook1);
            // The header panel is included because it needs the selected account and instrument as
            // well, even though it is not inside a widget box.
            _controls.Add(ucHeaderPanel1);
            _controls.Add(ucPositionsOrders1);
            _controls.Add(ucTrading1);
            _controls.Add(ucRecentTrades1);
            _controls.Add(ucWatchlist1);
            _controls.Add(ucDomTrader1);

            // The three DOM buttons were added as plain children in the designer. Here they are
            // registered with widDOM through its own AddControl; each button's click handler
            // toggles a setting on ucDomTrader1.
            widDOM.AddControl(btnHideSidePanel, false, false);
            widDOM.AddControl(btnSettings, false, false);
            widDOM.AddControl(btnLockMidPrice, false, false);

            ///////////////////////////////////////////////
            /// THIS CONTROLS WHOLE PAGE AND GIVES US DEVELOPER AND TRADER FLEXIBILITY WITH PORTFOLIO MANAGERS
            _changeHelper = new SWChangeHelperDMA();
            // Created here rather than in Load, so that SetTheme, the selection properties and
            // every handler can read _changeHelper without a null check. Changed carries a token
            // that ChangeInstrument and ChangeExchangeAccount compare against Token to drop stale
            // work.
            _changeHelper.Initialise();
            _changeHelper.Changed += _changeHelper_Changed;
            _changeHelper.InstrumentsUpdated += _changeHelper_InstrumentsUpdated;
            _changeHelper.InstrumentMarginLeverageChanged += _changeHelper_InstrumentMarginLeverageChanged;
            ///////////////////////////////////////////////

            ucHeaderPanel1.InstrumentSelection.InstrumentSelectionChanged += InstrumentSelection_InstrumentSelectionChanged;
            // Header selections are routed into _changeHelper.Change instead of updating controls
            // directly. Every selection source then ends in the same token-checked Changed path.
            ucHeaderPanel1.AccountSelection.AccountSelectionChanged += ExchangeAccountSelection_AccountSelectionChanged;

            //Hide widContainer until it's finished loaded
            widContainer.Visible = false;
            // FrmSWTradeDMA_Shown turns the grid back on.
            this.Shown += FrmSWTradeDMA_Shown;
        }

        /// <summary>
        /// Holds the selected exchange name, account and instrument, plus the Token that marks the
        /// newest change. Every selection method in this form reads or writes through it.
        /// </summary>
        private SWChangeHelperDMA _changeHelper;
        /// <summary>
        /// The live trade helper for the selected instrument, taken from SWTradeHelperManager and
        /// handed back through ReturnHelper. It is null between instruments, and the trade-helper
        /// event handlers ignore any sender that is not this object.
        /// </summary>
        private SWTradeHelper _tradeHelper;
        private string _userCurrency;

        /// <summary>
        /// Set at the end of Load. Until then GetFormLayout returns the stored layout unchanged and
        /// SaveFormLayoutConfig does nothing, so a form closed early cannot overwrite its saved
        /// layout with a half-built one.
        /// </summary>
        private bool _loaded = false;
        /// <summary>
        /// Set when SetFormLayout completes without error. If a layout was applied through
        /// SetFormLayout before Load ran, Load does not load the stored one again.
        /// </summary>
        private bool _configHasBeenSet = false;

        private SWSingleActionBuffer<EmptyBufferType> _onBalancesBuffer;
        private SWSingleActionBuffer<EmptyBufferType> _onPositionsBuffer;
        private SWSingleActionBuffer<EmptyBufferType> _onOrdersBuffer;
        /// <summary>
        /// Created by CreateWebview2Controls only when the WebView2 runtime is found. While it is
        /// null, chart navigation is skipped.
        /// </summary>
        private WebView2 _wv2PriceChart;
        private System.Windows.Forms.Timer _timerCheckWebview2Installation;
        /// <summary>
        /// If one has been placed in pnlChart, CreateWebview2Controls removes it when the WebView2
        /// control is added.
        /// </summary>
        private ucWebView2NotInstalledHelper _ucWv2NotInstalledHelper;
        private DateTime _time;
        /// <summary>
        /// Base buffer names. ChangeInstrument appends "|exchange|key prefix|symbol" to them, so
        /// each form's buffers can be told apart by instrument.
        /// </summary>
        private const string _onBalancesBufferNameBase = "TradeDMA|OnBalances";
        private const string _onPositionsBufferNameBase = "TradeDMA|OnPositions";
        private const string _onOrdersBufferNameBase = "TradeDMA|OnOrders";
        private DMAPurpose _purpose;
        /// <summary>
        /// Shared by all three buffer actions. A warning is logged when the count reaches 5, 10, 15
        /// and so on; other counts are swallowed silently.
        /// </summary>
        private int _objectDisposedExceptionCounter;

        #region Events

        /// <summary>
        /// Runs the theme first so colours are in place before data arrives. It then subscribes to
        /// feeds, restores the layout, and finally marks the form loaded. The layout restore ends
        /// in _changeHelper.Change, which starts the first ChangeInstrument or
        /// ChangeExchangeAccount.
        /// </summary>
        private async void frmSWTradeDMA_Load(object sender, EventArgs e)
        {
            try
            {
                await SetTheme();

                ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

                if (_attachToEvents)
                {
                    WinFormsServiceProvider.OnlineMonitor.SubscribeToOnlineStatusChanged(SWSubscribeType.Subscribe, OnlineMonitor_OnlineStatusChanged);
                    // The singletons receive the buffers themselves. Their list updates reach this
                    // form through OnBalancesBufferAction, OnPositionsBufferAction and
                    // OnOrdersBufferAction.
                    DOM_Balances.Instance.SubscribeToDisplayListUpdated(_onBalancesBuffer);
                    DOM_Positions.Instance.SubscribeToDisplayListUpdated(_onPositionsBuffer);
                    DOM_Orders.Instance.SubscribeToDisplayListUpdated(_onOrdersBuffer);
                    UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;
                }

                if (!_configHasBeenSet)
                {
                    await LoadFormLayoutConfig();
                }

                // Set only after the layout restore has been awaited, so GetFormLayout and
                // SaveFormLayoutConfig see the restored state.
                _loaded = true;

                // Shows the positions control's no-account view when the restored selection has no
                // exchange account.
                ucPositionsOrders1.SetNoAccountView(_changeHelper.SelectedSWExchange == null);
            }
            catch (Exception ex)
            {
                // An exception leaving an async void handler is rethrown on the UI synchronisation
                // context. The error is therefore logged here, and a failure of the logger itself
                // is swallowed.
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Only reveals the grid that the constructor hid.
        /// </summary>
        private async void FrmSWTradeDMA_Shown(object sender, EventArgs e)
        {
            try
            {
                widContainer.Visible = true;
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
        /// The trade helper is returned first and the change helper disposed next, so no more
        /// selection changes or market events reach the widgets. The feeds are then unsubscribed,
        /// the buffers disposed, and the layout saved last. The handler is async void, so the
        /// form's close goes ahead once the first await yields.
        /// </summary>
        private async void frmSWTradeDMA_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                await ReturnHelper();
                _changeHelper.Dispose();

                DOM_Orders.Instance.UnSubscribeToAutomationReadyStateChanged(_onOrdersBuffer.Id);
                DOM_Balances.Instance.UnSubscribeToAutomationReadyStateChanged(_onBalancesBuffer.Id);
                DOM_Positions.Instance.UnSubscribeToAutomationReadyStateChanged(_onPositionsBuffer.Id);

                UserSettings.Instance.OnSettingsChanged -= Instance_OnSettingsChanged;
                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
                WinFormsServiceProvider.OnlineMonitor.SubscribeToOnlineStatusChanged(SWSubscribeType.UnSubscribe, OnlineMonitor_OnlineStatusChanged);

                WinFormsServiceProvider.BufferManager.DisposeOfBuffer(_onBalancesBuffer);
                WinFormsServiceProvider.BufferManager.DisposeOfBuffer(_onPositionsBuffer);
                WinFormsServiceProvider.BufferManager.DisposeOfBuffer(_onOrdersBuffer);

                _tradeHelper = null;
                // Skipped inside SaveFormLayoutConfig when Load never completed.
                SaveFormLayoutConfig();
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
        /// Re-applies theme colours to the menu, icons, every widget box, the grid, the form and
        /// each colour on the order book's Ats properties. It then re-navigates the chart, because
        /// the chart HTML bakes in theme colours, and recolours the DOM buttons. Errors are logged
        /// here and not rethrown, so callers never see them.
        /// </summary>
        private async Task SetTheme()
        {
            try
            {
                ThemeCMS.ApplyToolstripTheme(cmsView, ThemeStyleOption.StyleOptionOne);
                ThemeIcons.SetColours(Controls, false);

                List<ucWidgetBox> widgets = widContainer.GetAllWidgetBoxes();
                foreach (var item in widgets)
                {
                    ThemeWidgetBox.ApplyColorSchemeToWidgetBox(item);
                }

                widContainer.BackColor = ThemeColors.FRM_BackColor_DMA;
                widContainer.GhostBackColor = ThemeColors.HoverLightGold;

                this.BackColor = ThemeColors.FRM_BackColor_DMA;

                #region Ats.OrderBook

                // A new renderer is created on every theme change.
                ucOrderBook1.Ats.Renderer = new OrderbookRenderer();

                ucOrderBook1.Ats.DotColor = ThemeColors.OB_DotColor;
                ucOrderBook1.Ats.GroupBtnBorderColor = ThemeColors.OB_GroupBtnBorderColor;
                ucOrderBook1.Ats.GroupBtnDownColor = ThemeColors.OB_GroupBtnDownColor;
                ucOrderBook1.Ats.GroupBtnFontColor = ThemeColors.OB_GroupBtnFontColor;
                ucOrderBook1.Ats.GroupBtnHoverColor = ThemeColors.OB_GroupBtnHoverColor;
                ucOrderBook1.Ats.HeaderBackColor = ThemeColors.OB_HeaderBackColor;
                ucOrderBook1.Ats.HeaderForeColor = ThemeColors.OB_HeaderForeColor;
                ucOrderBook1.Ats.HoverBackColor = ThemeColors.OB_HoverBackColor;
                ucOrderBook1.Ats.LoadingImage = ThemeIcons.GetGif(ThemeGifTypes.LoadingOption1_128);
                ucOrderBook1.Ats.MidColor = ThemeColors.OB_MidColor;
                ucOrderBook1.Ats.MouseDownColor = ThemeColors.OB_MouseDownColor;
                ucOrderBook1.Ats.RowColor1 = ThemeColors.OB_RowColor1;
                ucOrderBook1.Ats.RowColor2 = ThemeColors.OB_RowColor2;
                ucOrderBook1.Ats.SpreadFontColor = ThemeColors.OB_SpreadFontColor;
                ucOrderBook1.Ats.TextBuyColor = ThemeColors.OB_TextBuyColor;
                ucOrderBook1.Ats.TextSellColor = ThemeColors.OB_TextSellColor;
                ucOrderBook1.Ats.TextTotalColor = ThemeColors.OB_TextTotalColor;
                ucOrderBook1.Ats.TextQtyColor = ThemeColors.OB_TextQtyColor;
                ucOrderBook1.Ats.TitleBarColor = ThemeColors.OB_TitleBarColor;
                ucOrderBook1.Ats.ViewMouseOverColor = ThemeColors.OB_GroupBtnHoverColor;

                #endregion

                // Rebuilds the chart page so GetBlankHtml, the no-data page and the light/dark
                // swap pick up the new background colour.
                if (_changeHelper.SelectedInstrument != null)
                    await PriceChartNavigateToInstrument(_changeHelper.SelectedInstrument);

                HashSet<swButton> swButtons = new HashSet<swButton>
                {
                    btnLockMidPrice,
                    btnSettings,
                    btnHideSidePanel
                };

                foreach (var btn in swButtons)
                {
                    // Buttons without a Bitmap image, including a null Image, are left unchanged.
                    if (btn.Image is not Bitmap bmp)
                        continue;

                    // The current image is replaced by a recoloured copy in the enabled-button
                    // colour. SetLockImage does the same for the lock button whenever its state
                    // changes.
                    btn.Image = ThemeIcons.ChangeColor(bmp, ThemeIcons.GetColor(ThemeIconTypes.ButtonOption1Enabled));
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex);
            }
        }

        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                await SetTheme();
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
        /// Suspends grid layout and clicks the Button held in any widget's Tag. It then sets the
        /// Displayed flag and cell of every widget that has an entry in the purpose's default list.
        /// Widgets with no entry keep their current state. SingleOrDefault requires unique names in
        /// the default list, which both lists satisfy.
        /// </summary>
        private async Task ResetToDefault()
        {
            List<WidgetDetails> defaultLayout = GetDefaultLayout();
            List<ucWidgetBox> widgets = widContainer.GetAllWidgetBoxes();
            widContainer.SuspendLayout();
            foreach (var widget in widgets)
            {
                if (widget.Tag is Button btn)
                    btn.PerformClick();
            }
            widContainer.RestoringLayout = true;
            foreach (var widget in widgets)
            {
                // Example for a DOM window: widDOM's entry has Displayed true at row 0, column 0,
                // 29 rows by 13 columns, so a hidden DOM widget is shown and placed there.
                var def = defaultLayout.SingleOrDefault(x => x.Name == widget.Name);
                if (def != null)
                {
                    // Recorded before Displayed changes: true when the widget started hidden. If
                    // the chart started hidden it was showing a blank page, so it must be
                    // re-navigated. PriceChartNavigateToInstrument still loads the blank page if
                    // the default keeps it hidden.
                    bool openPriceChart = !widget.Displayed;

                    if (widget.Displayed != def.Displayed)
                    {
                        widget.Displayed = def.Displayed;
                    }

                    widContainer.SetControlPosition(widget, def.Row, def.Col, def.RowSpan, def.ColSpan);

                    if (openPriceChart && widget == widPriceChart)
                        await PriceChartNavigateToInstrument(_changeHelper.SelectedInstrument);
                }
            }
            // The flag is cleared before ResumeLayout, so the single relayout at the end runs with
            // RestoringLayout false.
            widContainer.RestoringLayout = false;
            widContainer.ResumeLayout();
        }

        private List<WidgetDetails> GetDefaultLayout()
        {
            // The list itself is returned, not a copy, so callers must not change it.
            if (_purpose == DMAPurpose.DOM)
                return _domDefaultViewNew;

            return _defaultViewNew;
        }

        #region Menu Strip

        /// <summary>
        /// For a visible widget this only moves focus to it. For a hidden one it sets Displayed and
        /// then focuses it. For the chart it then loads the instrument page or, if the widget is
        /// not displayed, the blank page.
        /// </summary>
        private async void miShowWidget_Click(object sender, EventArgs e)
        {
            try
            {
                if (sender is not ToolStripMenuItem toolStripMenuItem)
                    return;

                if (!_menuItems.TryGetValue(toolStripMenuItem, out var widget))
                    return;

                if (widget.Visible)
                {
                    // When the widget already has focus, focus goes to the form first, so the
                    // Focus call that follows moves it onto the widget again.
                    if (widget.Focused)
                        this.Focus();

                    widget.Focus();
                }
                else
                {
                    widget.Displayed = true;
                    widget.Focus();
                }

                if (widget == widPriceChart)
                {
                    if (widget.Displayed)
                        await PriceChartNavigateToInstrument(_changeHelper.SelectedInstrument);
                    else
                        await PriceChartNavigateToInstrument(null);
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
        /// Fired by the ✕ that the designer sets as RightTextSelected. It only clears Displayed.
        /// The sender is cast directly, so a sender of any other type throws InvalidCastException,
        /// which is caught and logged.
        /// </summary>
        private async void miShowWidget_RightTextClick(object sender, EventArgs e)
        {
            try
            {
                ToolStripMenuItem toolStripMenuItem = (ToolStripMenuItem)sender;

                if (!_menuItems.ContainsKey(toolStripMenuItem))
                    return;

                _menuItems[toolStripMenuItem].Displayed = false;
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

        private async void miResetToDefault_Click(object sender, EventArgs e)
        {
            try
            {
                await ResetToDefault();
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
        /// Refreshes the menu each time it opens. Check marks follow the widgets' current Visible
        /// state, and the DOM item and window wording follow the purpose. For a DOM window the last
        /// item reads "New DOM Window".
        /// </summary>
        private async void cmsView_Opening(object sender, CancelEventArgs e)
        {
            try
            {
                foreach (var menu in _menuItems.Keys)
                {
                    menu.Checked = _menuItems[menu].Visible;
                }

                bool isDOM = _purpose == DMAPurpose.DOM;

                miDOM.Visible = isDOM;

                string isDomText = isDOM ? "DOM" : "DMA";
                miNewDMA.Text = $"New {isDomText} Window";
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
        /// Raised at the end of ChangeInstrument both when the instrument is cleared and when a new
        /// helper has been installed. It is not raised when the current helper is reused for the
        /// same instrument.
        /// </summary>
        public event EventHandler SelectedInstrumentChanged;

        /// <summary>
        /// Both read the change helper's current selection, which is also the target
        /// ChangeInstrument is working toward.
        /// </summary>
        public SWInstrumentDTO SelectedInstrumnet => _changeHelper?.SelectedInstrument;
        public ISWExchange SelectedAccount => _changeHelper.SelectedSWExchange;

        /// <summary>
        /// Very specialised function which I use for selecting quotes when I click on them in a notification
        /// </summary>
        /// <param name="key"></param>
        /// <param name="symbolExchange"></param>
        /// <param name="instrumentKind"></param>
        /// <returns></returns>
        public async Task SelectAccountAndInstrument(ApiKeyDTO key, string symbolExchange, InstrumentKind instrumentKind)
        {
            try
            {
                // An unknown key returns without a message, unlike SelectAccount. Otherwise the
                // first account instrument matching both SymbolExchange and InstrumentKind is
                // selected, with its own ExchangeName.
                if (!WinFormsServiceProvider.SubWay.TryGetSWExchange(key.UniqueId, out var exchange))
                    return;

                var account = exchange.GetAccountInstruments().FirstOrDefault(x => x.SymbolExchange == symbolExchange && x.InstrumentKind == instrumentKind);
                if (account != null)
                    await _changeHelper.Change(exchange, account, account.ExchangeName);
                else
                    swMessageBox.Show($"Could not determine selected instrument", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        /// <summary>
        /// Very specialised function which I use for selecting quotes when I click on them in a notification
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public async Task SelectAccount(ApiKeyDTO key)
        {
            try
            {
                if (!WinFormsServiceProvider.SubWay.TryGetSWExchange(key.UniqueId, out var exchange))
                {
                    swMessageBox.Show($"Could not find a loaded account for key: {key.AccountName}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // An account that exists but has not finished loading is refused with a message,
                // and the selection stays as it is.
                if (!exchange.SWExchangeInfo.IsFullyLoadedAndReady)
                {
                    swMessageBox.Show($"Account {key.ExchangeName}-{key.AccountName} not done loading yet", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Keeps the current instrument and passes ExchangeName.None as the exchange
                // argument.
                await _changeHelper.Change(exchange, _changeHelper.SelectedInstrument, ExchangeName.None);
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        /// <summary>
        /// Calls SelectNewAccount on each control in turn. After each await it compares the token
        /// it was started with against _changeHelper.Token. Example: run 7 is on the second control
        /// when the user picks another account and Token becomes 8; run 7 then stops, and run 8
        /// covers every control itself.
        /// </summary>
        private async Task ChangeExchangeAccount(int token)
        {
            if (InvokeRequired)
            {
                // Invoke returns the delegate's result, which is the Task of the async lambda.
                // Casting it to Task and awaiting it waits for the whole nested call on the UI
                // thread, not just its first synchronous part.
                await (Task)Invoke(new Func<Task>(async () =>
                {
                    await ChangeExchangeAccount(token);
                }));
                return;
            }
            foreach (var control in _controls)
            {
                await control.SelectNewAccount(_changeHelper.SelectedSWExchange, _changeHelper.SelectedExchange);
                if (token != _changeHelper.Token)
                    return;
            }
        }

        /// <summary>
        /// Takes one of three paths. With no instrument it hands the helper back and clears every
        /// control. When the current helper already serves the instrument it resets it and
        /// refreshes only the trading and DOM controls. Otherwise it returns the old helper,
        /// updates every control and the chart, and acquires, wires and initialises a new helper.
        /// Each await is followed by a token check, and a helper acquired by a run that is no
        /// longer current is handed back with disposeImmediately false.
        /// </summary>
        private async Task ChangeInstrument(int token)
        {
            try
            {
                if (InvokeRequired)
                {
                    await (Task)Invoke(new Func<Task>(async () =>
                    {
                        await ChangeInstrument(token);
                    }));
                    return;
                }

                // Tracks whether finally must release the semaphore. The early returns before
                // WaitAsync must not release a slot they never took.
                bool semaphoreTaken = false;

                try
                {
                    if (_changeHelper.SelectedInstrument == null)
                    {
                        // After ReturnHelper, _tradeHelper is null, so late events from the old
                        // helper fail the handlers' null check and are dropped.
                        await ReturnHelper();

                        foreach (var control in _controls)
                        {
                            await control.SelectNewInstrument(null);

                            if (token != _changeHelper.Token)
                                return;
                        }

                        await PriceChartNavigateToInstrument(null);

                        UpdateFormNameAndText();

                        SelectedInstrumentChanged?.Invoke(this, new EventArgs());

                        return;
                    }

                    // The reuse path skips the chart, the buffers and SelectedInstrumentChanged.
                    // Only the helper's instrument state and the two controls that trade through
                    // it are refreshed.
                    if (_tradeHelper != null && _tradeHelper.IsCorrectInstrument(_changeHelper.SelectedInstrument))
                    {
                        _tradeHelper.ResetInstrument(_changeHelper.SelectedInstrument);
                        await ucTrading1.SelectNewInstrument(_changeHelper.SelectedInstrument);
                        await ucDomTrader1.SelectNewInstrument(_changeHelper.SelectedInstrument);
                        return;
                    }


                    // The old helper is released before the new one is acquired. While the swap
                    // runs, _tradeHelper stays null and the event handlers ignore everything.
                    await ReturnHelper();

                    if (token != _changeHelper.Token)
                        return;

                    foreach (var control in _controls)
                    {
                        await control.SelectNewInstrument(_changeHelper.SelectedInstrument);
                        if (token != _changeHelper.Token)
                            return;
                    }

                    await PriceChartNavigateToInstrument(_changeHelper.SelectedInstrument);


                    // The selection can change during the awaits above. A null here is thrown and
                    // ends in the inner catch, which logs it.
                    if (_changeHelper.SelectedInstrument == null)
                        throw new Exception("Change helper intstrument is null. We are not expecting this");

                    // One signal each makes the positions and orders actions re-run for the new
                    // instrument right away, without waiting for the next list update. The
                    // balances buffer is not signalled here.
                    await _onOrdersBuffer.Enqueue(EmptyBufferType.Empty);
                    await _onPositionsBuffer.Enqueue(EmptyBufferType.Empty);

                    if (token != _changeHelper.Token)
                        return;

                    // Uses the first six characters of the key id plus "...|", or an empty string
                    // when there is no id. Example: id "abcdef1234" with symbol S on exchange E
                    // names the balances buffer "TradeDMA|OnBalances|E|abcdef...|S". An id shorter
                    // than six characters makes the range throw, and the inner catch logs it.
                    string apikeyName = string.IsNullOrEmpty(_changeHelper.SelectedInstrument.ApiKeyUniqueId) ? "" : _changeHelper.SelectedInstrument.ApiKeyUniqueId?.ToString()[..6] + "...|";
                    _onBalancesBuffer.Name = _onBalancesBufferNameBase + $"|{_changeHelper.SelectedInstrument.ExchangeName}|{apikeyName}{_changeHelper.SelectedInstrument.SymbolSW}";
                    _onPositionsBuffer.Name = _onPositionsBufferNameBase + $"|{_changeHelper.SelectedInstrument.ExchangeName}|{apikeyName}{_changeHelper.SelectedInstrument.SymbolSW}";
                    _onOrdersBuffer.Name = _onOrdersBufferNameBase + $"|{_changeHelper.SelectedInstrument.ExchangeName}|{apikeyName}{_changeHelper.SelectedInstrument.SymbolSW}";

                    // The string passed to GetHelper identifies the caller. Every later abandon
                    // path returns this helper before leaving.
                    var temphelper = await SWTradeHelperManager.GetHelper(_changeHelper.SelectedInstrument, "ChangeInstrument");
                    if (token != _changeHelper.Token)
                    {
                        await SWTradeHelperManager.ReturnHelper(temphelper, false);
                        return;
                    }

                    // Taken only after the acquisition await, so a run that was already abandoned
                    // never waits on the semaphore.
                    await _changeTradeHelperSemaphore.WaitAsync();
                    semaphoreTaken = true;

                    // Handlers are attached before Init, so events raised during initialisation
                    // reach this form. They are filtered in the handlers until _tradeHelper points
                    // at this helper.
                    temphelper.OnBBOChanged += _tradeHelper_OnBBOChanged;
                    temphelper.OnPricesChanged += _tradeHelper_OnPricesChanged;
                    temphelper.OnDefaultCurrencyOBChanged += _tradeHelper_OnDefaultCurrencyOBChanged;
                    temphelper.OnSelectedCurrencyOBChanged += _tradeHelper_OnOBSelectedCurrencyChanged;
                    temphelper.OnRecentTrade += _tradeHelper_OnRecentTrade;
                    temphelper.OnPreTradeMetricsChanged += _tradeHelper_OnPreTradeMetricsChanged;
                    // The trading, header and DOM controls get the helper directly, because they
                    // trade or show data through it rather than through this form.
                    ucTrading1.SetTradeHelper(temphelper);
                    ucHeaderPanel1.SetTradeHelper(temphelper);
                    ucDomTrader1.SetTradeHelper(temphelper);

                    if (token != _changeHelper.Token)
                    {
                        await SWTradeHelperManager.ReturnHelper(temphelper, false);
                        return;
                    }

                    temphelper.RefreshEvents();
                    await temphelper.Init();

                    if (token != _changeHelper.Token)
                    {
                        await SWTradeHelperManager.ReturnHelper(temphelper, false);
                        return;
                    }

                    // The helper becomes current only after Init finished and the token still
                    // matched. From here on the trade-helper event handlers accept its events.
                    _tradeHelper = temphelper;

                    // If the form closed during the awaits, the newly installed helper is handed
                    // back at once instead of being left attached to a disposed form.
                    if (Disposing || IsDisposed)
                    {
                        await SWTradeHelperManager.ReturnHelper(_tradeHelper, false);
                        return;
                    }

                    _tradeHelper.RefreshEvents();

                    // Favourites for the same exchange and SymbolSW that have no instrument object
                    // yet get this one.
                    UpdateWatchListInstruments(_changeHelper.SelectedInstrument);

                    UpdateFormNameAndText();

                    if (token != _changeHelper.Token)
                        return;

                    SelectedInstrumentChanged?.Invoke(this, EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                finally
                {
                    // Runs on every exit after WaitAsync, including the token-mismatch returns and
                    // exceptions.
                    if (semaphoreTaken)
                        _changeTradeHelperSemaphore.Release();
                }
            }
            catch (Exception ex)
            {
                // Catches failures from the Invoke marshalling path, which lies outside the inner
                // try.
                await _logger.Error(ex);
            }
        }

        private void UpdateInstruments()
        {
            if (InvokeRequired)
            {
                // A plain synchronous Invoke is enough here because SetInstruments is not awaited.
                Invoke(new Action(UpdateInstruments));
                return;
            }
            // Passes a new list built with ToList, not the change helper's own collection.
            ucHeaderPanel1.SetInstruments(_changeHelper.Instruments.ToList());
        }

        /// <summary>
        /// Refreshes account figures only when the form is alive, an instrument and account are
        /// selected, and the current helper already serves that instrument. A leverage or margin
        /// change that arrives during a helper swap is therefore skipped.
        /// </summary>
        private async Task UpdateLeverageAndMarginMode()
        {
            if (InvokeRequired)
            {
                await (Task)Invoke(new Func<Task>(async () => {
                    await UpdateLeverageAndMarginMode();
                }));
                return;
            }

            if (Disposing || IsDisposed)
                return;

            if (_changeHelper.SelectedInstrument == null)
                return;

            if (_changeHelper.SelectedSWExchange == null)
                return;

            if (_tradeHelper == null)
                return;

            if (!_tradeHelper.IsCorrectInstrument(_changeHelper.SelectedInstrument))
                return;

            await ucTrading1.UpdateAccountInformation();
            await ucDomTrader1.UpdateAccountInstrument();
        }

        #region ChangeHelper Events
        private async void _changeHelper_Changed(object sender, ChangeEventArgs e)
        {
            try
            {
                // Account and exchange changes share one path. Change types not listed here are
                // ignored.
                switch (e.Type)
                {
                    case ChangeType.Instrument:
                        await ChangeInstrument(e.Token);
                        break;
                    case ChangeType.Account:
                    case ChangeType.Exchange:
                        await ChangeExchangeAccount(e.Token);
                        break;
                    default:
                        return;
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

        private async void _changeHelper_InstrumentsUpdated(object sender, EventArgs e)
        {
            try
            {
                UpdateInstruments();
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

        private async void _changeHelper_InstrumentMarginLeverageChanged(object sender, EventArgs e)
        {
            try
            {
                await UpdateLeverageAndMarginMode();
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

        #region System Events
        /// <summary>
        /// Coming back online with a helper waits, checking every 200 ms, until the helper reports
        /// either Initialised or InitialisationError. The loop only ends with one of those flags
        /// set, so the check below rebuilds only after an initialisation error: the helper is
        /// returned and the instrument reloaded. Coming online with no helper reloads the whole
        /// selection.
        /// </summary>
        private async Task OnlineMonitor_OnlineStatusChanged(OnlineMonitorEventArgs e)
        {
            try
            {
                //If we are online and we have a trade helper and it isn't initialised.
                //We have probably gone online and then offline and then back online.
                //This means async calls took too long and we need to resubscribe to
                //signal to the exchange that we want certain values returned when they
                //ready but we are online so not help has been set an we need to rebuild
                if (_tradeHelper != null && e.IsOnline)
                {
                    while (_tradeHelper.Initialised == false && _tradeHelper.InitialisationError == false)
                    {
                        await Task.Delay(200);
                    }

                    if (_tradeHelper.Initialised == false || _tradeHelper.InitialisationError)
                    {
                        await ReturnHelper();
                        await _changeHelper.ReloadInstrument(_changeHelper.SelectedInstrument);
                    }
                }
                else if (_tradeHelper == null && e.IsOnline)
                {
                    await _changeHelper.Reload();
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        private async void Instance_OnSettingsChanged(object sender, EventArgs e)
        {
            try
            {
                if (Disposing || IsDisposed)
                    return;

                // The stored base currency is refreshed before the trading widget re-reads the
                // user settings.
                _userCurrency = UserSettings.Instance.UserBaseCurrency;

                ucTrading1.UpdateUserSettings();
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

        #region Order/Position/Balance updates
        /// <summary>
        /// Triggered by the balances buffer, not the UI. ObjectDisposedException from a form torn
        /// down mid-update is counted and reported only on every fifth occurrence; any other error
        /// is logged.
        /// </summary>
        private async Task OnBalancesBufferAction(EmptyBufferType empty)
        {
            try
            {
                if (Disposing || IsDisposed)
                    return;

                await ucDomTrader1.UpdateBalances();

                await ucTrading1.UpdateAvailableBalances();
            }
            catch (ObjectDisposedException ex)
            {
                _objectDisposedExceptionCounter++;

                if (_objectDisposedExceptionCounter % 5 == 0)
                {
                    await WinFormsServiceProvider.Logger.LogWarningMessageOnce(this.Name + " has encountered " + _objectDisposedExceptionCounter+ " ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex);
            }
        }

        private async Task OnPositionsBufferAction(EmptyBufferType empty)
        {
            try
            {
                if (Disposing || IsDisposed)
                    return;

                // Keeps positions with the same SymbolSW, a non-zero exchange quantity and the
                // same MarginMode as the selected instrument. Example: a long of 2 and a flat
                // position of 0 on that symbol leave only the long. With no account selected, the
                // collection expression gives an empty list, so both widgets are cleared.
                var positions = _changeHelper.SelectedSWExchange?.GetPositions().Where(x => x.SymbolSW == _changeHelper.SelectedInstrument?.SymbolSW).Where(y => Math.Abs(y.QuantityExchange) > 0).Where(z => z.MarginMode == _changeHelper.SelectedInstrument?.MarginMode).ToList() ?? [];

                ucTrading1.UpdatePositionQuantities(positions);

                await ucDomTrader1.UpdatePostions(positions);
            }
            catch (ObjectDisposedException ex)
            {
                _objectDisposedExceptionCounter++;

                if (_objectDisposedExceptionCounter % 5 == 0)
                {
                    await WinFormsServiceProvider.Logger.LogWarningMessageOnce(this.Name + " has encountered " + _objectDisposedExceptionCounter + " ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        private async Task OnOrdersBufferAction(EmptyBufferType empty)
        {
            try
            {
                List<decimal> buyOrderPrices = new List<decimal>();
                List<decimal> sellOrderPrices = new List<decimal>();

                // The book's open-order prices are read on the order book's UI thread into local
                // lists. The lists are swapped into the fields only after that read has finished.
                await ucOrderBook1.InvokeAsync(() =>
                {
                    ucOrderBook1.CurrentOpenBuyOrderPrices(buyOrderPrices);
                    ucOrderBook1.CurrentOpenSellOrderPrices(sellOrderPrices);
                });

                _lastOrderUpdateBuyOrderPrices = buyOrderPrices;
                _lastOrderUpdateSellOrderPrices = sellOrderPrices;
            }
            catch (ObjectDisposedException ex)
            {
                _objectDisposedExceptionCounter++;

                if (_objectDisposedExceptionCounter % 5 == 0)
                {
                    await WinFormsServiceProvider.Logger.LogWarningMessageOnce(this.Name + " has encountered " + _objectDisposedExceptionCounter + " ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }
        #endregion

        #region ucPositionsOrders/Trading Events

        private async void ExchangeAccountSelection_AccountSelectionChanged(object sender, ExchangeAccountSelectedEventArgs e)
        {
            try
            {
                ucHeaderPanel1.HideDropDowns();

                // A real account keeps the current instrument. With no account, both account and
                // instrument are cleared and only the chosen exchange name is kept.
                if (e.SelectedSwExchange != null)
                    await _changeHelper.Change(e.SelectedSwExchange, _changeHelper.SelectedInstrument);
                else
                    await _changeHelper.Change(null, null, e.SelectedExchange);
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

        private async void InstrumentSelection_InstrumentSelectionChanged(object sender, Sandwich.PortfolioManager.InstrumentSelectedEventArgs e)
        {
            try
            {
                ucHeaderPanel1.HideDropDowns();

                // Pairs the new instrument with whatever account the header currently shows.
                await _changeHelper.Change(ucHeaderPanel1.SelectedAccount, e.SelectedInstrument);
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

        private async void ucHeaderPanel1_CreateNewDMA(object sender, EventArgs e)
        {
            try
            {
                await CreateNew();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        #region Webview2 TradingView

        /// <summary>
        /// Picks one of three pages. The blank page is used when there is no instrument or the
        /// chart widget is not displayed. A message page is used when the instrument has no
        /// TradingView symbol. Otherwise the embedded template is filled in: for
        /// ExchangeTradingView "EX" and SymbolTradingView "ABCUSD", {symbol} becomes "EX:ABCUSD",
        /// and {interval} comes from user settings.
        /// </summary>
        private async Task PriceChartNavigateToInstrument(SWInstrument_Display instrument)
        {
            try
            {
                if (instrument == null || !widPriceChart.Displayed)
                {
                    string blankHtml = GetBlankHtml();
                    await PriceChartNavigateToString(blankHtml);
                    return;
                }

                if (string.IsNullOrEmpty(instrument.SymbolTradingView))
                {
                    string htmlNoDataForSymbol = GetHtmlNoDataForSymbol(instrument.ExchangeName);
                    await PriceChartNavigateToString(htmlNoDataForSymbol);
                    return;
                }

                string html = GetTradingViewHtml();
                html = html.Replace("{symbol}", $"{instrument.ExchangeTradingView}:{instrument.SymbolTradingView}");
                html = html.Replace("{interval}", UserSettings.Instance.TradingViewCandleInterval);

                // Any theme whose chart background is not white gets the dark variant. Replace
                // swaps every "light" in the template text, not only the theme setting.
                if (ThemeColors.WB_BackColor != Color.White)
                    html = html.Replace("light", "dark");

                await PriceChartNavigateToString(html);
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        /// <summary>
        /// Creates the WebView2 control on first use. CreateWebview2Controls returns at once if it
        /// already exists. Navigation is skipped when the runtime is missing or the control is
        /// disposed, and otherwise runs on the control's own thread.
        /// </summary>
        private async Task PriceChartNavigateToString(string html)
        {
            if (Utils.IsWebview2Installed(out string _))
                await CreateWebview2Controls();

            if (_wv2PriceChart == null)
                return;

            if (_wv2PriceChart.IsDisposed)
                return;

            // The async lambda behind MethodInvoker is async void. Invoke returns once it reaches
            // its first await, so navigation finishes later, and its errors are caught inside the
            // lambda.
            var methodInvoker = new MethodInvoker(async () =>
            {
                try
                {
                    await _wv2PriceChart.EnsureCoreWebView2Async();
                    _wv2PriceChart.CoreWebView2.Settings.IsStatusBarEnabled = false;
                    _wv2PriceChart.NavigateToString(html);
                }
                catch (Exception ex)
                {
                    try
                    {
                        await WinFormsServiceProvider.Logger.Error_UI(ex);
                    }
                    catch (Exception) { }
                }
            });

            if (_wv2PriceChart.InvokeRequired)
                _wv2PriceChart.Invoke(methodInvoker);
            else
                methodInvoker();
        }

        /// <summary>
        /// Only the background colour is set, so a hidden or empty chart matches the theme instead
        /// of showing white.
        /// </summary>
        private string GetBlankHtml()
        {
            string html = "<html style=\"background-color: ";
            html += Utils.RGBtoHEX(ThemeColors.WB_BackColor);
            html += ";\"></html>";

            return html;
        }

        private string GetTradingViewHtml()
        {
            // GetType() gives the runtime type, so a subclass in another namespace or assembly
            // looks for the resource under its own namespace. A missing resource gives a null
            // stream, the StreamReader constructor throws, and PriceChartNavigateToInstrument logs
            // the error.
            using (var stream = GetType().Assembly.GetManifestResourceStream($"{GetType().Namespace}.TradingViewChart.html"))
            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        private string GetHtmlNoDataForSymbol(ExchangeName exchangeName)
        {
            // One exchange gets its own wording; every other exchange gets the generic no-data
            // message. Both pages use the theme background and title colours.
            if (exchangeName == ExchangeName.Hyperliquid)
            {
                return @$"<html style=""background-color: {Utils.RGBtoHEX(ThemeColors.WB_BackColor)};""><br><br><br><br><br><br><br><br><br><center><font face = 'Segoe UI' size = '4px' color = '{Utils.RGBtoHEX(ThemeColors.LBL_TitleColor)}' >TradingView does not currently support Hyperliquid instruments, therefore Sandwich does not display charts for Hyperliquid instruments.</font></center><br><br><center><font face = 'Segoe UI' size = '16px' color = '{Utils.RGBtoHEX(ThemeColors.LBL_TitleColor)}' >☹</font></center></html>";
            }

            return @$"<html style=""background-color: {Utils.RGBtoHEX(ThemeColors.WB_BackColor)};""><br><br><br><br><br><br><br><br><br><center><font face = 'Segoe UI' size = '4px' color = '{Utils.RGBtoHEX(ThemeColors.LBL_TitleColor)}' >TradingView does not have data for this symbol.</font></center><br><br><center><font face = 'Segoe UI' size = '16px' color = '{Utils.RGBtoHEX(ThemeColors.LBL_TitleColor)}' >☹</font></center></html>";
        }

        /// <summary>
        /// Runs its body at most once per form, because a non-null _wv2PriceChart returns early. It
        /// replaces any not-installed notice in pnlChart and then navigates to the current
        /// instrument. A caller that navigates right after this call overrides that page with its
        /// own HTML.
        /// </summary>
        private async Task CreateWebview2Controls()
        {
            if (!Utils.IsWebview2Installed(out _))
                return;

            if (_wv2PriceChart != null)
                return;

            _wv2PriceChart = new WebView2();
            await _wv2PriceChart.EnsureCoreWebView2Async();
            _wv2PriceChart.CoreWebView2.NavigationCompleted += CoreWebView2_NavigationCompleted;
            _wv2PriceChart.Dock = DockStyle.Fill;
            _wv2PriceChart.GotFocus += _wv2PriceChart_GotFocus;
            _wv2PriceChart.LostFocus += _wv2PriceChart_LostFocus;

            if (_ucWv2NotInstalledHelper != null)
                pnlChart.Controls.Remove(_ucWv2NotInstalledHelper);

            pnlChart.Controls.Add(_wv2PriceChart);

            if (_changeHelper.SelectedInstrument != null)
                await PriceChartNavigateToInstrument(_changeHelper.SelectedInstrument);
        }

        /// <summary>
        /// Hopefully this captures "This isn't the page you are looking for error" from Tradingview causing blank price chart
        /// This typically happen when websites are unresponsive to requests
        /// We retry when this happens.
        /// </summary>
        private async void CoreWebView2_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            try
            {
                // Only failed navigations are handled; a successful one needs nothing further.
                if (e.IsSuccess == false)
                {
                    await WinFormsServiceProvider.Logger.Info("There was an issue loading the trading view chart. Retrying...");
                    await Task.Delay(100);
                    await CreateWebview2Controls();
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        private void _wv2PriceChart_LostFocus(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Each focus gain disables the chart and starts a new 500 ms WinForms timer. On its first
        /// tick the timer stops itself and re-enables the chart.
        /// </summary>
        private void _wv2PriceChart_GotFocus(object sender, EventArgs e)
        {
            if (_wv2PriceChart != null)
            {
                System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
                t.Interval = 500;
                t.Tick += async (x, y) =>
                {
                    try
                    {
                        t?.Stop();
                        if (_wv2PriceChart != null)
                            _wv2PriceChart.Enabled = true;
                    }
                    catch (Exception ex)
                    {
                        try { await WinFormsServiceProvider.Logger.Error(ex); } catch (Exception) { }
                    }
                };

                _wv2PriceChart.Enabled = false;
                t.Start();
            }
        }

        private async void lblChartInfo_Click(object sender, EventArgs e)
        {
            try
            {
                // A sender that is not a Label does nothing. Otherwise the tooltip text set in the
                // designer is shown again in a message box.
                if (sender is not Label lbl)
                    return;

                swMessageBox.Show(ttipPriceHelp.GetToolTip(lbl), "Price Chart Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        #endregion

        #region Widget Events

        private async void TradingWidgets_SelectAccountButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Lets the trading widget's account button open the header's account dropdown
                // instead of having its own picker.
                ucHeaderPanel1.ShowExchangeAccountSelectionDropDown();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        private void UpdateWatchListInstruments(SWInstrument_Display instrument)
        {
            // Only favourites with no instrument yet are filled; ones already set are left as they
            // are.
            foreach (var fav in UserSettings.Instance.TradeSettings.Favourites.Where(x => x.ExchangeName == instrument.ExchangeName && x.SymbolSW == instrument.SymbolSW))
            {
                if (fav.Instrument == null)
                    fav.Instrument = instrument;
            }
        }

        private async void ucFavourites1_SelectedInstrumentChanged(object sender, DisplayWatchListItem e)
        {
            try
            {
                // Goes through TrySelectInstrument, so a watchlist entry from another exchange can
                // switch the account as well.
                await TrySelectInstrument(e.Instrument.GetDTO());
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        /// <summary>
        /// This lets you select from another form.
        /// Can be used to select a specific instrument from the widget or another form
        /// Needs to check all existing connections to see if any are loaded to the same exchange and then prompt you to choose if more than one
        /// </summary>
        /// <param name="instrument"></param>
        /// <returns></returns>
        public async Task TrySelectInstrument(SWInstrumentDTO instrument)
        {
            try
            {
                ISWExchange account = null;

                if (_changeHelper.SelectedSWExchange != null && _changeHelper.SelectedSWExchange.SWExchangeInfo.KeyDTO.ExchangeName == instrument.ExchangeName)
                {
                    account = _changeHelper.SelectedSWExchange;
                }
                else
                {
                    List<ISWExchange> loadedAccounts = _changeHelper.GetLoadedAccounts(instrument.ExchangeName);
                    if (loadedAccounts.Count() == 1)
                    {
                        account = loadedAccounts.FirstOrDefault();
                    }
                    else if (loadedAccounts.Count() > 1)
                    {
                        using frmSelectAccount frmSelectAccount = new frmSelectAccount(loadedAccounts);
                        if (frmSelectAccount.ShowDialog() != DialogResult.OK)
                            return;

                        account = frmSelectAccount.SelectedAccount;
                    }
                }
                await _changeHelper.Change(account, instrument);
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

#endregion

        /// <summary>
        /// The field is cleared before the await, so events raised while the helper is being
        /// returned fail the handlers' checks. With no helper held, null is passed on to the
        /// manager.
        /// </summary>
        private async Task ReturnHelper(bool disposeImmediately = false)
        {
            var temp = _tradeHelper;
            _tradeHelper = null;
            await SWTradeHelperManager.ReturnHelper(temp, disposeImmediately);
        }

        #region SWTradeHelper Events

        /// <summary>
        /// The trade-helper handlers share one filter. Events are dropped while the form is
        /// disposing, when they come from a helper other than the current one, when no helper is
        /// current, or when the current helper does not serve the selected instrument. This one
        /// updates the DOM ladder only while the DOM widget is visible.
        /// </summary>
        private async void _tradeHelper_OnDefaultCurrencyOBChanged(object sender, OrderBookSnapshot orderBookSnapshot)
        {
            try
            {
                if (Disposing || IsDisposed)
                    return;

                if (_tradeHelper != null && sender != _tradeHelper)
                    return;

                if (_tradeHelper == null)
                    return;

                if (!_tradeHelper.IsCorrectInstrument(_changeHelper.SelectedInstrument))
                    return;

                if (widDOM.Visible)
                    await ucDomTrader1.UpdateOrderBookSnapshot(orderBookSnapshot);
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Has no sender filter. It acts only until the order book reports an initial snapshot, and
        /// only while its widget is visible. The snapshot's currency type picks the quantity label:
        /// base or quote currency of the instrument, "cont" for contracts, or the user's base
        /// currency.
        /// </summary>
        private async void _tradeHelper_OnOBSelectedCurrencyChanged(object sender, OrderBookSnapshot orderBookSnapshot)
        {
            try
            {
                if (ucOrderBook1.InitialSnapShotSet == false)
                {
                    if (widOrderbook.Visible)
                    {
                        string qtyCurrency = "";
                        switch (orderBookSnapshot.CurrencyType)
                        {
                            case CurrencyType.BaseCurrency:
                                qtyCurrency = _changeHelper.SelectedInstrument?.BaseCurrency;
                                break;
                            case CurrencyType.QuoteCurrency:
                                qtyCurrency = _changeHelper.SelectedInstrument?.QuoteCurrency;
                                break;
                            case CurrencyType.Contracts:
                                qtyCurrency = "cont";
                                break;
                            case CurrencyType.UserCurrency:
                                qtyCurrency = UserSettings.Instance.UserBaseCurrency;
                                break;
                        }

                        // The label is assigned only when it differs, so the book's properties are
                        // left alone when nothing changed.
                        if (ucOrderBook1.Ats.QtyCurrency != qtyCurrency)
                            ucOrderBook1.Ats.QtyCurrency = qtyCurrency;

                        ucOrderBook1.SetOrderBookSnapshot(orderBookSnapshot);
                    }
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        private async void _tradeHelper_OnBBOChanged(object sender, EventArgs e)
        {
            try
            {
                if (Disposing || IsDisposed)
                    return;

                if (_tradeHelper != null && sender != _tradeHelper)
                    return;

                if (_tradeHelper == null)
                    return;

                if (!_tradeHelper.IsCorrectInstrument(_changeHelper.SelectedInstrument))
                    return;

                await ucTrading1.SetPriceOnBBOChanged();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        private async void _tradeHelper_OnPricesChanged(object sender, EventArgs e)
        {
            try
            {
                if (Disposing || IsDisposed)
                    return;

                if (_tradeHelper != null && sender != _tradeHelper)
                    return;

                if (_tradeHelper == null)
                    return;

                if (!_tradeHelper.IsCorrectInstrument(_changeHelper.SelectedInstrument))
                    return;


                // A helper with no last price leaves the order book's last price unchanged.
                if (_tradeHelper.LastPrice.HasValue)
                {
                    ucOrderBook1.SetLast(_tradeHelper.LastPrice);
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        private async void _tradeHelper_OnRecentTrade(object sender, MITEVEX.Models.DTO.Public.SWTradeDTO trade)
        {
            try
            {
                if (Disposing || IsDisposed)
                    return;

                if (_tradeHelper != null && sender != _tradeHelper)
                    return;

                if (_tradeHelper == null)
                    return;

                if (!_tradeHelper.IsCorrectInstrument(_changeHelper.SelectedInstrument))
                    return;


                // Recent trades is updated before the DOM ladder. Each await finishes before the
                // next starts.
                await ucRecentTrades1.OnRecentTrade(trade);

                await ucDomTrader1.UpdateTrades(trade);
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        private async void _tradeHelper_OnPreTradeMetricsChanged(object sender, EventArgs e)
        {
            try
            {
                if (Disposing || IsDisposed)
                    return;

                if (_tradeHelper != null && sender != _tradeHelper)
                    return;

                if (_tradeHelper == null)
                    return;

                if (!_tradeHelper.IsCorrectInstrument(_changeHelper.SelectedInstrument))
                    return;

                await ucTrading1.UpdatePreTradeMetrics();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        #endregion

        #region Orderbook

        private async void UcOrderBook1_OnOrderBookEntryClicked(object sender, OrderBookEntryEventArgs e)
        {
            try
            {
                await ucTrading1.SetPriceQuantityOnOrderbookClick(e);
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        private async void UcOrderBook1_OnQtyCurrencyChanged(object sender, OrderBookQtyCurrencyChangedEventArgs e)
        {
            try
            {
                // Waits up to 250 × 20 ms, about 5 seconds, for a trade helper to appear, then
                // forwards the change once. If none appears, the change is dropped without a
                // message.
                for (int i = 0; i < 250; i++)
                {
                    if (_tradeHelper != null)
                    {
                        await _tradeHelper.ChangeOrderbookQtyCurrency(e.SelectedCurrencyType);
                        break;
                    }

                    await Task.Delay(20);
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        #endregion

        /// <summary>
        /// Use this to allow the user to click on an exchange instrument and automatically load it in here
        /// </summary>
        private async void ucAccountManagement1_NewInstrumentSelected(object sender, InstrumentSelectedEventArgs e)
        {
            try
            {
                if (e.SelectedInstrument == null)
                {
                    if (string.IsNullOrEmpty(e.SymbolExchange) || (int)e.ExchangeInstrumentKind == -1)
                        return;
                }

                if (_changeHelper.SelectedSWExchange == null)
                    return;

                if (e.SelectedInstrument != null)
                {
                    await _changeHelper.Change(_changeHelper.SelectedSWExchange, e.SelectedInstrument, e.SelectedInstrument.ExchangeName);
                }
                else
                {
                    var instrument = _changeHelper.SelectedSWExchange.GetAccountInstruments().FirstOrDefault(x => x.SymbolExchange == e.SymbolExchange && x.ExchangeInstrumentKind == e.ExchangeInstrumentKind);

                    if (instrument != null)
                    {
                        await _changeHelper.Change(_changeHelper.SelectedSWExchange, instrument, e.Exchange);
                    }
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        #region Widget Events

        private void widContainer_MouseClick(object sender, MouseEventArgs e)
        {
            // Only right clicks open the view menu, placed at the click point in screen
            // coordinates.
            if (e.Button == MouseButtons.Right)
                cmsView.Show(widContainer.PointToScreen(e.Location));
        }

        /// <summary>
        /// Focus moves to the header before the widget is hidden. Closing the chart also blanks its
        /// page, so PriceChartNavigateToInstrument reloads it when it is shown again.
        /// </summary>
        private async void widget_CloseClicked(object sender, EventArgs e)
        {
            try
            {
                if (sender is ucWidgetBox widget)
                {
                    ucHeaderPanel1.Focus();

                    widget.Displayed = false;

                    if (widget == widPriceChart)
                        await PriceChartNavigateToInstrument(null);
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }
        #endregion

        #region IFormLayout

        /// <summary>
        /// Before Load completes, the stored layout is returned untouched. Afterwards a fresh
        /// layout is built with at most one entry per config type, except data-grid settings. The
        /// selection is saved only when an instrument is chosen, the widget layout is stamped with
        /// _widgetDefaultViewVersion, and table, watchlist grid, order-book view and DOM settings
        /// follow.
        /// </summary>
        public FormLayout GetFormLayout()
        {
            if (!_loaded)
                return ApplicationLayoutManager.Instance.GetFormLayout(Name);

            FormLayout formLayout = new FormLayout();
            formLayout.FormName = Name;
            formLayout.FormLayoutConfigs = new List<FormLayoutConfig>();

            var configs = formLayout.FormLayoutConfigs;

            if (_changeHelper.SelectedInstrument != null)
            {
                configs.Add(new DMASelection() { SelectedInstrument = _changeHelper.SelectedInstrument, SelectedAccount = _changeHelper.SelectedSWExchange });
            }

            WidgetLayout widgetLayout = new WidgetLayout();
            widgetLayout.ConfigVersion = _widgetDefaultViewVersion;
            widgetLayout.SaveWidgets(widContainer, _defaultViewNew);
            configs.Add(widgetLayout);

            configs.AddRange(ucPositionsOrders1.GetTableSettings());

            configs.Add(ucWatchlist1.GetDataGridViewSettings());

            OrderbookSettings orderbookSettings = new OrderbookSettings();
            orderbookSettings.View = ucOrderBook1.Ats.View;
            configs.Add(orderbookSettings);

            DOMTraderSettings domSettings = ucDomTrader1.GetSettings();
            configs.Add(domSettings);

            return formLayout;
        }

        /// <summary>
        /// The widget layout is applied before the selection, so the chart's Displayed flag is
        /// already correct when the instrument change navigates it. Without a saved selection, the
        /// change helper's default exchange is selected. SingleOrDefault throws if a config type
        /// appears twice; the error is logged and _configHasBeenSet stays false.
        /// </summary>
        public async Task SetFormLayout(FormLayout layout)
        {
            try
            {
                var layoutConfigs = layout.FormLayoutConfigs;

                var config = layoutConfigs.SingleOrDefault(x => x.LayoutConfigType == FormLayoutConfigType.WidgetLayout);
                await SetWidgetLayout(config);

                config = layoutConfigs.SingleOrDefault(x => x.LayoutConfigType == FormLayoutConfigType.DMASelection);
                if (config is DMASelection dmaSelection)
                {
                    await _changeHelper.Change(dmaSelection.SelectedAccount, dmaSelection.SelectedInstrument, dmaSelection.SelectedInstrument.ExchangeName);
                }
                else
                    await _changeHelper.Change(null, null, _changeHelper.DefaultExchange);

                var dataGridLayouts = layoutConfigs.Where(x => x.LayoutConfigType == FormLayoutConfigType.DataGridViewSettings).ToList();
                await ucPositionsOrders1.SetTableSettings(dataGridLayouts);
                // Only the first data-grid entry whose DataGridName equals the watchlist's Name is
                // applied to the watchlist.
                foreach (var item in dataGridLayouts)
                {
                    if (item is DataGridViewSettings dgvsettings && dgvsettings.DataGridName == ucWatchlist1.Name)
                    {
                        await ucWatchlist1.SetDataGridViewSettings(dgvsettings, true);
                        break;
                    }
                }

                var orderBookLayout = layoutConfigs.SingleOrDefault(x => x.LayoutConfigType == FormLayoutConfigType.OrderBookSettings);
                if (orderBookLayout is OrderbookSettings orderbookSettings)
                {
                    ucOrderBook1.Ats.View = orderbookSettings.View;
                }

                var domLayout = layoutConfigs.SingleOrDefault(x => x.LayoutConfigType == FormLayoutConfigType.DOMTraderSettings);
                if (domLayout is DOMTraderSettings domSettings)
                {
                    ucDomTrader1.ApplySettings(domSettings);
                    SetLockImage();
                }

                _configHasBeenSet = true;
            }
            catch (Exception ex)
            {
                await _logger.Error(ex);
            }
        }

        /// <summary>
        /// A missing layout, a wrong config type or a version mismatch falls back to
        /// ResetToDefault. Otherwise each saved entry is applied in turn. A hidden entry is hidden
        /// and positioned, a displayed entry with no matching widget box goes to the positions
        /// control's PopOutFromDetail, and a displayed entry with a matching box is positioned.
        /// Default entries that no saved entry named are applied last. Example: a saved layout with
        /// no widDOM entry puts widDOM at its default cell with Displayed false.
        /// </summary>
        private async Task SetWidgetLayout(FormLayoutConfig layoutConfig)
        {
            List<ucWidgetBox> widgets = new List<ucWidgetBox>();
            // A copy, so removing the used entries leaves _defaultViewNew intact for later resets.
            List<WidgetDetails> defaultUnused = _defaultViewNew.ToList();

            foreach (var item in widContainer.Controls)
            {
                if (item is ucWidgetBox widget)
                    widgets.Add(widget);
            }

            widContainer.RestoringLayout = true;
            if (layoutConfig == null)
            {
                await ResetToDefault();
                widContainer.RestoringLayout = false;
                return;
            }

            if (layoutConfig is not WidgetLayout widLayout)
            {
                await ResetToDefault();
                widContainer.RestoringLayout = false;
                return;
            }

            if (widLayout.ConfigVersion != _widgetDefaultViewVersion)
            {
                await ResetToDefault();
                widContainer.RestoringLayout = false;
                return;
            }

            foreach (var detail in widLayout.Details)
            {
                var widget = widgets.SingleOrDefault(x => x.Name == detail.Name);
                var def = defaultUnused.SingleOrDefault(x => x.Name == detail.Name);
                if (def != null)
                    defaultUnused.Remove(def);

                if (!detail.Displayed)
                {
                    if (widget != null)
                    {
                        widget.Displayed = false;
                        widContainer.SetControlPosition(widget, detail.Row, detail.Col, detail.RowSpan, detail.ColSpan);
                    }
                }
                else if (widget == null)
                {
                    ucPositionsOrders1.PopOutFromDetail(detail);
                }
                else
                {
                    widContainer.SetControlPosition(widget, detail.Row, detail.Col, detail.RowSpan, detail.ColSpan);
                }
            }

            foreach (var def in defaultUnused)
            {
                var widget = widgets.SingleOrDefault(x => x.Name == def.Name);
                if (widget != null)
                {
                    widContainer.SetControlPosition(widget, def.Row, def.Col, def.RowSpan, def.ColSpan);
                    widget.Displayed = def.Displayed;
                }
            }

            widContainer.RestoringLayout = false;
    }

        #endregion IFormLayout

        #region IIconProvider

        /// <summary>
        /// Uses the current exchange's image when one is selected. Otherwise it falls back to the
        /// exchange of the instrument in the stored layout. Returns null when neither exists or on
        /// any error.
        /// </summary>
        public Icon GetTabIcon()
        {
            try
            {
                if (_changeHelper.SelectedExchange != ExchangeName.None)
                    return _changeHelper.SelectedExchange.GetExchangeImage().IconFromImage();

                var layout = ApplicationLayoutManager.Instance.GetFormLayout(Name);
                var selection = layout.FormLayoutConfigs.SingleOrDefault(x => x.LayoutConfigType == FormLayoutConfigType.DMASelection);
                if (selection != null)
                {
                    if (selection is DMASelection dmaLayout)
                    {
                        if (dmaLayout.SelectedInstrument?.ExchangeName != ExchangeName.None)
                            return dmaLayout.SelectedInstrument.ExchangeName.GetExchangeImage().IconFromImage();
                     }
                }

                return null;
            }
            catch (Exception ex)
            {
                // The logging Task is not awaited, so the icon is returned without waiting for the
                // log write.
                _logger?.Error(ex);
                return null;
            }
        }

        public void SaveFormLayoutConfig()
        {
            if (!_loaded)
                return;
            
            FormLayout layout = GetFormLayout();
            ApplicationLayoutManager.Instance.SaveFormLayout(layout);
        }

        #endregion IIconProvider

        /// <summary>
        /// Update the tab name when an instrument is selected to contain the symbol
        /// </summary>
        private void UpdateFormNameAndText()
        {
            string dmaString = _purpose == DMAPurpose.DOM ? "DOM" : "DMA";

            if (_changeHelper.SelectedInstrument != null)
            {
                string formTitleText = $"{dmaString}: {_changeHelper.SelectedInstrument.SymbolExchange.ToUpper()}";
                string formNamePrefix = $"{dmaString}|{_changeHelper.SelectedInstrument.ExchangeName}|{_changeHelper.SelectedInstrument.SymbolExchange.ToUpper()}|";
                string formName = $"{formNamePrefix}{Guid.NewGuid()}";

                //Setting the text alters the tab caption not the window title
                Text = formTitleText;

                if (!Name.StartsWith(formNamePrefix))
                {
                    Name = formName;
                }
            }
            else
            {
                Text = $"{dmaString}: loading...";
            }
        }

        /// <summary>
        /// SetFormLayout logs its own errors. Only a failure in reading the stored layout reaches
        /// this catch, which resets the grid before logging.
        /// </summary>
        private async Task LoadFormLayoutConfig()
        {
            try
            {
                var layout = ApplicationLayoutManager.Instance.GetFormLayout(Name);
                await SetFormLayout(layout);
            }
            catch (Exception ex)
            {
                try
                {
                    await ResetToDefault();
                }
                catch (Exception new_ex)
                {
                    await _logger.Error_UI(new_ex);
                }
                await _logger.Error_UI(ex);
            }
        }

        /// <summary>
        /// The new window is offset 20 pixels right and down from this form, or from its parent
        /// form when there is one. It receives this window's current layout and dock state. A
        /// purpose other than Default or DOM opens nothing.
        /// </summary>
        public async Task CreateNew()
        {
            Point location = this.Location;
            Size size = this.Size;
            if (ParentForm != null)
            {
                location = ParentForm.Location;
                size = ParentForm.Size;
            }

            if (_purpose == DMAPurpose.Default)
                await frmSandwich.RunningInstance.CreateNewDMAWindow(GetFormLayout(), DockState, Point.Add(location, new Size(20, 20)), size);
            else if (_purpose == DMAPurpose.DOM)
                await frmSandwich.RunningInstance.CreateNewDOMWindow(GetFormLayout(), DockState, Point.Add(location, new Size(20, 20)), size);
        }

        private async void miNewDMA_Click(object sender, EventArgs e)
        {
            try
            {
                await CreateNew();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        private async void ucHeaderPanel1_LockDMA(object sender, EventArgs e)
        {
            try
            {
                // Only the watchlist widget's Locked flag is toggled.
                widWatchlist.Locked = !widWatchlist.Locked;
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        /// <summary>
        /// The instrument is captured before reloading. The helper is disposed immediately, and
        /// then the same account, instrument and exchange are selected again. Because _tradeHelper
        /// is now null, ChangeInstrument skips the reuse path and acquires a new helper.
        /// </summary>
        private async void ucHeaderPanel1_ReloadClicked(object sender, EventArgs e)
        {
            try
            {
                var instr = _changeHelper.SelectedInstrument;
                await _changeHelper.ReloadInstrument(instr);
                await ReturnHelper(true);
                await _changeHelper.Change(_changeHelper.SelectedSWExchange, instr, _changeHelper.SelectedExchange);
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        #region DOM

        private async void btnSettings_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog works on the current settings and price increments, and is applied
                // only on OK.
                using (var frm = new frmDOMTraderSettings(ucDomTrader1.GetSettings(), ucDomTrader1.PriceIncrements.ToList()))
                {
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        ucDomTrader1.ApplySettings(frm.Settings);
                        // The lock image is redrawn from LockMidPrice after the settings are
                        // applied.
                        SetLockImage();
                    }
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        private async void btnHideSidePanel_Click(object sender, EventArgs e)
        {
            try
            {
                // The designer starts the side panel visible; each click flips it.
                ucDomTrader1.SidePanelVisible = !ucDomTrader1.SidePanelVisible;
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        private async void btnLockMidPrice_Click(object sender, EventArgs e)
        {
            try
            {
                ucDomTrader1.LockMidPrice = !ucDomTrader1.LockMidPrice;

                SetLockImage();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        private void SetLockImage()
        {
            // A null resource leaves the current image unchanged. Otherwise the lock or unlock
            // bitmap is recoloured like the other DOM buttons in SetTheme.
            Bitmap lockBmp = ucDomTrader1.LockMidPrice ? Properties.Resources.Lock_White : Properties.Resources.Unlock_White;
            if (lockBmp == null)
                return;
            btnLockMidPrice.Image = ThemeIcons.ChangeColor(lockBmp, ThemeIcons.GetColor(ThemeIconTypes.ButtonOption1Enabled));
        }

        #endregion
    }
}
