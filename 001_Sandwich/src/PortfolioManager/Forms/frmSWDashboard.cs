/*
 * Shows a dockable portfolio dashboard. Widget boxes sit in a grid container and show balances,
 * risk metrics, general counts, exposure tables and two donut charts. The constructor sorts the
 * labels into groups used for colouring, shows a placeholder when WebView2 is missing and starts
 * polling for it. It also creates two buffers that pass data to CalculateAndSetCustomLeveragePOCO
 * and UpdateBPOBufferAction. Load applies the saved layout, subscribes to balance, position,
 * order, settings, exchange-load and risk-metric updates, builds the context menu from widget tags
 * and applies colours. After that, the refresh timer, visibility changes and theme changes keep
 * the view current.
 */
using HighCharts.UI.Controls;
using HighCharts.Wrapper;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities.Buffers;
using System.ComponentModel;
using WeifenLuo.WinFormsUI.Docking;
using Sandwich.PortfolioManager.Forms.HelperForms;
using Sandwich.SupportTools.Utilities;
namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSWDashboard : DockContent, IFormLayout, IIconProvider
    {
        /// <summary>
        /// Widget boxes keyed by their Tag string, filled only in Load and without
        /// ucEffectiveExposureCustom. If the theme changes before Load, SetThemeColors finds this
        /// empty and themes no widget box.
        /// </summary>
        private Dictionary<string, ucWidgetBox> _widgets = new Dictionary<string, ucWidgetBox>();
        /// <summary>
        /// Context-menu items, one per key in _widgets and keyed the same way. Because _widgets
        /// keys are already unique, the ContainsKey guard in Load never drops an item.
        /// </summary>
        private Dictionary<string, ToolStripItem> _items = new Dictionary<string, ToolStripItem>();
        private SemaphoreSlim _refreshSemaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Created in the constructor with CalculateAndSetCustomLeveragePOCO as its action, the 250
        /// argument and a name.
        /// </summary>
        private SWBuffer<NotionalRiskMetric> _exposuresBuffer;
        /// <summary>
        /// Its UserCurrency is taken from the user's base currency in the constructor, before
        /// InitializeComponent runs.
        /// </summary>
        private NotionalRiskMetric _customLeveragePOCO = new NotionalRiskMetric();
        /// <summary>
        /// Together with the next two fields, holds the id returned by a DOM_* subscription in
        /// Load. Each stays null until Load reaches that call.
        /// </summary>
        private Guid? _balancesBufferId = null;
        private Guid? _positionsBufferId = null;
        private Guid? _ordersBufferId = null;
        /// <summary>
        /// Items are split by GetBPOUpdateKey and handed to UpdateBPOBufferAction. VisibleChanged
        /// enqueues the position, balance and order update types.
        /// </summary>
        private SWBuffer<BPOUpdateType> _bpoBuffer;
        private bool _themeChangedBeforeLoad = false;
        /// <summary>
        /// Both charts are created only by CreateWebview2Controls, and only when WebView2 is
        /// installed. Each call builds new instances, and each theme change makes such a call.
        /// </summary>
        private DonutChart _exchangeBalanceChart;
        private DonutChart _coinBalanceChart;
        /// <summary>
        /// Polls for WebView2 once a second and is stopped and disposed as soon as WebView2 is
        /// found.
        /// </summary>
        private System.Windows.Forms.Timer _timerCheckWebview2Installation;
        /// <summary>
        /// Both placeholder controls exist only if WebView2 was missing when the form was built.
        /// CreateWebview2Controls removes them from their panels.
        /// </summary>
        private ucWebView2NotInstalledHelper _ucWv2NotInstalledHelper_CoinChart;
        private ucWebView2NotInstalledHelper _ucWv2NotInstalledHelper_ExchangeChart;
        /// <summary>
        /// Set at the very start of Load, before the layout config is awaited.
        /// </summary>
        private bool _loaded = false;
        private int _objectDisposedExceptionCounter = 0;

        /// <summary>
        /// Fallback layout in grid cells of widContainer. For example, ucBalance covers rows 0–8
        /// and columns 0–7. The displayed entries reach column 50 (37 + 13) and row 30
        /// (ucRiskMetrics at 23 + 7). ucEffectiveExposureCustom is listed but not displayed.
        /// </summary>
        private List<WidgetDetails> _defaultView = new List<WidgetDetails>()
        {
            new WidgetDetails() { Name = "ucBalance", Displayed = true, Row = 0, Col = 0, RowSpan = 9, ColSpan = 8 },
            new WidgetDetails() { Name = "ucNotionalRisk", Displayed = true, Row = 9, Col = 0, RowSpan = 13, ColSpan = 8 },
            new WidgetDetails() { Name = "ucGeneralInfo", Displayed = true, Row = 22, Col = 0, RowSpan = 7, ColSpan = 8 },
            new WidgetDetails() { Name = "ucEffectiveExposureByClassification", Displayed = true, Row = 0, Col = 8, RowSpan = 11, ColSpan = 29 },
            new WidgetDetails() { Name = "ucEffectiveExposureByExchange", Displayed = true, Row = 11, Col = 8, RowSpan = 11, ColSpan = 29 },
            new WidgetDetails() { Name = "ucRiskMetrics", Displayed = true, Row = 23, Col = 8, RowSpan = 7, ColSpan = 29 },
            new WidgetDetails() { Name = "ucEffectiveExposureCustom", Displayed = false, Row = 25, Col = 6, RowSpan = 10, ColSpan = 24 },
            new WidgetDetails() { Name = "ucWidgetBalanceChartExchange", Displayed = true, Row = 0, Col = 37, RowSpan = 14, ColSpan = 13 },
            new WidgetDetails() { Name = "ucWidgetBalanceChartCoin", Displayed = true, Row = 14, Col = 37, RowSpan = 15, ColSpan = 13 }
        };

        /// <summary>
        /// The constructor fills this list and the next two lists. A label may belong to several
        /// groups, such as lblWalletBalance_User, which is in both this list and _greenLabels.
        /// </summary>
        private List<Label> _smallBalanceLabels = new List<Label>();
        private List<Label> _smallRiskMetricLabels = new List<Label>();
        private List<Label> _generalInfoLabels = new List<Label>();
        /// <summary>
        /// SetThemeColors reads this list and the next two. Green labels get the title colour,
        /// currency labels get the grid currency colour, and grey labels get plain-text colour.
        /// </summary>
        private List<Label> _greenLabels = new List<Label>();
        private List<Label> _currencyLabels = new List<Label>();
        private List<Label> _greyLabels = new List<Label>();

        /// <summary>
        /// Designer controls assigned by InitializeComponent, so the constructor can use them only
        /// after that call.
        /// </summary>
        private IContainer components;
        private ucWidgetBox ucWidgetBalanceChartCoin;
        private Panel pnlBalanceCoin;
        private Panel pnlBalanceExchange;
        private ucWidgetBox ucWidgetBalanceChartExchange;
        private Panel panel1;
        private ContextMenuStrip cmsDashboard;
        private ToolStripSeparator toolStripSeparator1;
        private swToolStripMenuItem miDefaultView;
        private Label label7;
        private Label label6;
        private ucWidgetContainer widContainer;
        private System.Windows.Forms.Timer timerRefresh;
        private Label lblNoDataExchange;
        private Label lblNoDataCoin;
        private swToolStripMenuItem miDetail;
        private ToolStripSeparator popupSeperator1;
        private swToolStripMenuItem miShowCurrency;
        private ToolStripSeparator toolStripSeparator4;
        private swToolStripMenuItem miHideCurrentColumn;
        private swToolStripMenuItem miColumnView;
        private swToolStripMenuItem miChooseColumns;
        private swToolStripMenuItem miColumnFormat;
        private swToolStripMenuItem miColFormat_SigDig;
        private swToolStripMenuItem miColFormat_Magnitude;
        private ToolStripSeparator toolStripSeparator5;
        private swToolStripMenuItem miColFormat_0;
        private swToolStripMenuItem miColFormat_2;
        private swToolStripMenuItem miColFormat_4;
        private swToolStripMenuItem miColFormat_6;
        private swToolStripMenuItem miColFormat_8;
        private ToolStripSeparator toolStripSeparator2;
        private swToolStripMenuItem miColFormat_none;
        private Label lblPnlUserCurr;
        private swLabel lblUPnl_User;
        private ucWidgetBox ucGeneralInfo;
        private TableLayoutPanel tableLayoutPanel2;
        private Label lblNoAccounts_Value;
        private Label lblNoAccounts;
        private Label lblNoOrders_Value;
        private Label lblNoPositions_Value;
        private Label lblNoOrders;
        private Label lblNoPositions;
        private Label label5;
        private ucWidgetBox ucBalance;
        private Label lblBalanceUserCurr;
        private swLabel lblWalletBalance_User;
        private Label label4;
        private ToolTip ttipInfo;
        private swCheckBox cbGroupClassification;
        private Panel panel3;
        private Panel panel4;
        private ucWidgetBox ucNotionalRisk;
        private TableLayoutPanel tpnlRiskMetric;
        private Label label25;
        private Label label24;
        private Label label23;
        private Label label22;
        private swLabel lblStableBalance;
        private swLabel lblSpotBalance;
        private Label label19;
        private Label label17;
        private Label lblLeverage;
        private Label label10;
        private swLabel lblDerivativeValue;
        private Label label13;
        private Label label15;
        private swLabel lblUPnL;
        private Label label16;
        private Panel pnlSepRiskMetric;
        private Panel panel5;
        private Button btnRiskMetricInfo;
        private TableLayoutPanel tableLayoutPanel1;
        private Label lblNAV_Currency;
        private swLabel lblNAV_User;
        private Label label9;
        private Label label2;
        private Label label11;
        private Label label1;
        private swLabel lblFiatBalance;
        private Label label12;
        private Panel pnlSepBalance;
        private swLinkLabel lblRefreshCoin;
        private swLinkLabel lblRefreshExchange;
        private Panel panel2;
        private ucWidgetBox ucEffectiveExposureByClassification;
        private ucExposuresTable ucEEByClassificationTable;
        private Panel panel6;
        private Button btnEEByClassificationInfo;
        private Label lblEEByClassificationHeader;
        private ucWidgetBox ucEffectiveExposureCustom;
        private ucExposuresTable ucEECustomTable;
        private Panel panel7;
        private Button btnEECustomInfo;
        private Label lblEECustomHeader;
        private Button btnEECustomEdit;
        private ucWidgetBox ucEffectiveExposureByExchange;
        private ucExposuresTable ucEEByExchangeTable;
        private Button btnEEByExchangeInfo;
        private Label lblEEByExchangeHeader;
        private ucWidgetBox ucRiskMetrics;
        private Panel panel8;
        private swRiskMetricsTable swRiskMetricsTable1;
        private Panel panel9;
        private Button btnRiskInfo;
        private Label lblRiskMetricsTableHeading;
        private Button button1;
        private Button btnRiskMetrics2;

        public frmSWDashboard()
        {
            // The field initializer has already created _customLeveragePOCO, so only its currency
            // is set here.
            _customLeveragePOCO.UserCurrency = UserSettings.Instance.UserBaseCurrency;
            InitializeComponent();

            // An exception anywhere in this block is logged under ".ctor", and every later step is
            // skipped. For example, a failure while grouping labels leaves both buffers unset and
            // the theme event unsubscribed.
            try
            {
                // The label groups are filled before the theme event is subscribed at the end of
                // this block, so a theme change always sees full lists.
                _smallBalanceLabels.Add(lblWalletBalance_User);
                _smallBalanceLabels.Add(lblUPnl_User);

                _generalInfoLabels.Add(lblNoAccounts_Value);
                _generalInfoLabels.Add(lblNoOrders_Value);
                _generalInfoLabels.Add(lblNoPositions_Value);

                _smallRiskMetricLabels.Add(lblDerivativeValue);
                _smallRiskMetricLabels.Add(lblUPnL);
                _smallRiskMetricLabels.Add(lblSpotBalance);
                _smallRiskMetricLabels.Add(lblStableBalance);
                _smallRiskMetricLabels.Add(lblFiatBalance);

                _greenLabels.Add(lblWalletBalance_User);
                _greenLabels.Add(lblUPnl_User);
                _greenLabels.Add(lblNoAccounts_Value);
                _greenLabels.Add(lblNoOrders_Value);
                _greenLabels.Add(lblNoPositions_Value);
                _greenLabels.Add(lblNAV_User);
                _greenLabels.Add(lblFiatBalance);
                _greenLabels.Add(lblLeverage);
                _greenLabels.Add(lblUPnL);
                _greenLabels.Add(lblSpotBalance);
                _greenLabels.Add(lblStableBalance);
                _greenLabels.Add(lblDerivativeValue);
                _greenLabels.Add(label4);
                _greenLabels.Add(label5);
                _greenLabels.Add(label6);
                _greenLabels.Add(label7);
                _greenLabels.Add(label16);
                _greenLabels.Add(lblEEByClassificationHeader);
                _greenLabels.Add(lblEEByExchangeHeader);
                _greenLabels.Add(lblEECustomHeader);

                _currencyLabels.Add(lblBalanceUserCurr);
                _currencyLabels.Add(lblPnlUserCurr);
                _currencyLabels.Add(lblNAV_Currency);
                _currencyLabels.Add(label22);
                _currencyLabels.Add(label23);
                _currencyLabels.Add(label24);
                _currencyLabels.Add(label25);
                _currencyLabels.Add(label1);

                _greyLabels.Add(lblNoAccounts);
                _greyLabels.Add(lblNoOrders);
                _greyLabels.Add(lblNoPositions);
                _greyLabels.Add(lblNoDataExchange);
                _greyLabels.Add(lblNoDataCoin);
                _greyLabels.Add(label10);
                _greyLabels.Add(label13);
                _greyLabels.Add(label19);
                _greyLabels.Add(label15);
                _greyLabels.Add(label17);
                _greyLabels.Add(label9);
                _greyLabels.Add(label11);
                _greyLabels.Add(label2);
                _greyLabels.Add(label12);

                // Needed only as the out argument of the WebView2 check; its value is not read
                // here.
                string version = "";

                // When WebView2 is missing, each chart panel gets a placeholder that fills it. The
                // matching no-data label is hidden so it does not show over the placeholder.
                if (!Utils.IsWebview2Installed(out version))
                {
                    lblNoDataCoin.Visible = false;

                    _ucWv2NotInstalledHelper_CoinChart = new ucWebView2NotInstalledHelper();
                    _ucWv2NotInstalledHelper_CoinChart.Dock = DockStyle.Fill;

                    pnlBalanceCoin.Controls.Add(_ucWv2NotInstalledHelper_CoinChart);

                    lblNoDataExchange.Visible = false;

                    _ucWv2NotInstalledHelper_ExchangeChart = new ucWebView2NotInstalledHelper();
                    _ucWv2NotInstalledHelper_ExchangeChart.Dock = DockStyle.Fill;

                    pnlBalanceExchange.Controls.Add(_ucWv2NotInstalledHelper_ExchangeChart);
                }

                // Started whether or not WebView2 is installed. If it is already installed, the
                // first tick after about a second stops the timer and builds both charts. Until
                // that tick, the charts stay null.
                _timerCheckWebview2Installation = new System.Windows.Forms.Timer();
                _timerCheckWebview2Installation.Interval = 1000; // 1 second
                _timerCheckWebview2Installation.Tick += _timerCheckWebview2Installation_Tick;
                _timerCheckWebview2Installation.Start();

                // Placeholder values shown until real data arrives.
                lblWalletBalance_User.Text = "0";
                lblUPnl_User.Text = "0";
                lblLeverage.Text = "0";
                lblDerivativeValue.Text = "0";
                lblUPnL.Text = "0";
                lblSpotBalance.Text = "0";
                lblStableBalance.Text = "0";

                ttipInfo.SetToolTip(btnRiskMetricInfo, "More Information on Notional Risk Metric");

                // The risk-metric buffer is created here, and the BPO buffer on the next line,
                // both before Load can subscribe to updates. VisibleChanged calls Enqueue on the
                // BPO buffer without a null check.
                _exposuresBuffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<NotionalRiskMetric>(CalculateAndSetCustomLeveragePOCO, 250, "swDashboard|RiskMetric");
                _bpoBuffer = WinFormsServiceProvider.BufferManager.CreateChannelPerKeyBuffer<BPOUpdateType>(UpdateBPOBufferAction, 250, GetBPOUpdateKey, "swDashboard|BPOUpdates");

                // Themes the context menu once here; cms_Opening themes it again each time it
                // opens.
                ThemeCMS.ApplyToolstripTheme(cmsDashboard, ThemeStyleOption.StyleOptionOne);
                // Can fire before Load runs, so the handler must cope with _widgets still being
                // empty.
                ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            }
            catch (Exception ex)
            {
                WinFormsServiceProvider.Logger?.Error_UI(ex, ".ctor");
            }
        }

        public Icon GetTabIcon()
        {
            // Supplies the dock tab icon from an embedded image resource.
            return Utils.IconFromImage(Properties.Resources.pie_chart_12);
        }

        /// <summary>
        /// Exceptions are caught and logged here; any exception thrown by the logger is swallowed.
        /// An exception escaping an async void handler would be raised on the UI synchronization
        /// context. Colours are set first, and then the donut charts are rebuilt as new instances.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                SetThemeColors();
                await CreateWebview2Controls();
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
        /// Applies the current theme to widget boxes, the three label groups, separators,
        /// info-button borders, icons and the container, and ends by forcing a repaint.
        /// </summary>
        private void SetThemeColors()
        {
            // Covers only widgets registered in Load, so ucEffectiveExposureCustom is not
            // recoloured here.
            foreach (ucWidgetBox widget in _widgets.Values)
            {
                ThemeWidgetBox.ApplyColorSchemeToWidgetBox(widget);
            }

            foreach (Label label in _greenLabels)
            {
                Control control = label;
                control.BackColor = ThemeColors.Empty;
                control.ForeColor = ThemeColors.LBL_TitleColor;
            }

            foreach (Label label in _currencyLabels)
            {
                Control control = label;
                control.BackColor = ThemeColors.Empty;
                control.ForeColor = ThemeColors.DGV_ForeColorCurrency;
            }

            foreach (Label label in _greyLabels)
            {
                Control control = label;
                control.BackColor = ThemeColors.Empty;
                control.ForeColor = ThemeColors.LBL_PlainText;
            }

            pnlSepBalance.BackColor = ThemeColors.Gainsboro;
            pnlSepRiskMetric.BackColor = ThemeColors.Gainsboro;

            btnRiskMetricInfo.FlatAppearance.BorderColor = ThemeColors.WB_BackColor;
            btnEEByClassificationInfo.FlatAppearance.BorderColor = ThemeColors.WB_BackColor;
            btnEEByExchangeInfo.FlatAppearance.BorderColor = ThemeColors.WB_BackColor;
            btnEECustomInfo.FlatAppearance.BorderColor = ThemeColors.WB_BackColor;
            btnEECustomEdit.FlatAppearance.BorderColor = ThemeColors.WB_BackColor;

            // Because this is set inside the theming method, it is applied again on every theme
            // change and at the end of Load.
            ucEEByExchangeTable.Table.DataGrid.UseMinimalContextMenu = true;
            ucEEByClassificationTable.Table.DataGrid.UseMinimalContextMenu = true;

            // The false argument is passed through unchanged for every child control of the form.
            ThemeIcons.SetColours(this.Controls, false);

            this.BackColor = ThemeColors.FRM_BackColor_DMA;
            widContainer.BackColor = ThemeColors.FRM_BackColor_DMA;
            // The ghost colour is the container's highlight colour, kept separate from its back
            // colour.
            widContainer.GhostBackColor = ThemeColors.HoverLightGold;

            // Forces an immediate repaint so every recoloured control is redrawn together.
            this.Refresh();
        }
        /// <summary>
        /// Runs only when the form becomes visible, and then queues a position, balance and order
        /// refresh in that order. Hiding the form queues nothing.
        /// </summary>
        private async void frmSWDashboard_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.Visible)
                {
                    await _bpoBuffer.Enqueue(BPOUpdateType.Position);
                    await _bpoBuffer.Enqueue(BPOUpdateType.Balance);
                    await _bpoBuffer.Enqueue(BPOUpdateType.Order);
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

        #region Management

        private async void frmSWDashboard_Load(object sender, EventArgs e)
        {
            try
            {
                // Set before the first await, so other handlers see the form as loaded even while
                // the layout is still being applied.
                _loaded = true;
                // The layout is applied before labels are resized, so sizing uses the final widget
                // bounds.
                await LoadFormLayoutConfig();

                ResizeAllLabels();

                UpdateUserCurrencyInfo();

                // The refresh timer is enabled before the initial refresh is awaited, so a tick
                // can run while that refresh is still in progress.
                timerRefresh.Enabled = true;

                await RefreshAfterAccountsChangedOnCorrectThread();

                // Subscriptions start only after the first refresh, so updates are handled once
                // the initial state is in place.
                WinFormsServiceProvider.SubWay.SubscribeToSWExchangeLoadProgress(SWSubscribeType.Subscribe, Instance_OnSwExchangeLoadChanged);

                // subscribe to user settings changed
                UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;

                // The ids returned by these three subscriptions are kept in fields, with names
                // given per list.
                _balancesBufferId = DOM_Balances.Instance.CreateBufferAndSubscribeToDisplayListUpdated(Instance_OnBalances, "DOM_Balances-frmSWDashboard");
                _positionsBufferId = DOM_Positions.Instance.CreateBufferAndSubscribeToDisplayListUpdated(Instance_OnPositions, "DOM_Positions-frmSWDashboard");
                _ordersBufferId = DOM_Orders.Instance.CreateBufferAndSubscribeToDisplayListUpdated(Instance_OnOrders, "DOM_Orders-frmSWDashboard");

                WinFormsServiceProvider.SWFunnel.SubscribeToNotionalRiskMetric(SWSubscribeType.Subscribe, NotionalRiskMetricsUpdated);

                #region make menu

                // Registers every direct widget box except the custom exposure one, keyed by its
                // Tag. A widget with a null Tag makes ToString throw. The outer catch then logs
                // the error and skips the menu and theming steps that follow.
                foreach (ucWidgetBox w in GetAllWidgets())
                {
                    if (w != ucEffectiveExposureCustom)
                    {
                        string key = w.Tag.ToString();

                        if (!_widgets.ContainsKey(key))
                        {
                            _widgets.Add(key, w);
                        }
                    }
                }

                // Keys are sorted with the default string comparer. For example, ucBalance comes
                // before ucGeneralInfo. The new items are appended after the items already in
                // cmsDashboard.
                foreach (var kvp in _widgets.OrderBy(x => x.Key))
                {
                    swToolStripMenuItem ci = new swToolStripMenuItem();
                    // The check mark is the normal right text and the cross is the selected right
                    // text; Ci_RightTextClick handles clicks on it.
                    ci.RightTextSelected = "✕";
                    ci.RightText = "✓";

                    ci.Text = kvp.Key;

                    cmsDashboard.Items.Add(ci);

                    // Keys are already unique because they come from _widgets, so this guard only
                    // protects against a second run of this loop.
                    if (!_items.ContainsKey(kvp.Key))
                    {
                        _items.Add(kvp.Key, ci);
                    }

                    ci.Click += toolstripmenu_Click;
                    ci.RightTextClick += Ci_RightTextClick;

                    // The Tag holds the widget key, so click handlers can find the widget in
                    // _widgets.
                    ci.Tag = kvp.Key;
                }

                #endregion make menu

                // Runs after _widgets is filled, so this call is the first to theme the widget
                // boxes.
                SetThemeColors();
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
        /// Called from Load and on every refresh-timer tick. It resizes the balance, risk-metric
        /// and general-info labels in that order.
        /// </summary>
        private void ResizeAllLabels()
        {
            ResizeBalances();
            ResizeRiskMetrics();
            ResizeGeneralInfo();
        }

        /// <summary>
        /// Does nothing if WebView2 is missing. Otherwise it builds two new donut charts, removes
        /// any placeholders from both panels, and draws the exchange chart and then the coin chart
        /// from current balances. GetBalancesByExchange is called with true, and MakeDataPoints
        /// gets true for the exchange data and false for the coin data.
        /// </summary>
        private async Task CreateWebview2Controls()
        {
            string version;

            if (!Utils.IsWebview2Installed(out version))
            {
                return;
            }

            _exchangeBalanceChart = new DonutChart();
            _coinBalanceChart = new DonutChart();

            // The placeholder fields are not cleared after removal. On later calls Remove runs
            // again for controls that are no longer in the panel.
            if (_ucWv2NotInstalledHelper_CoinChart != null)
            {
                pnlBalanceCoin.Controls.Remove(_ucWv2NotInstalledHelper_CoinChart);
            }

            if (_ucWv2NotInstalledHelper_ExchangeChart != null)
            {
                pnlBalanceExchange.Controls.Remove(_ucWv2NotInstalledHelper_ExchangeChart);
            }

            await DrawDonutChart(_exchangeBalanceChart, MakeDataPoints(GetBalancesByExchange(true), true), pnlBalanceExchange);
            await DrawDonutChart(_coinBalanceChart, MakeDataPoints(GetBalancesByCoin(), false), pnlBalanceCoin);
        }

        #endregion Management

        /// <summary>
        /// Collects only the direct children of widContainer that are widget boxes; nested controls
        /// are not searched. The list follows the container's control order.
        /// </summary>
        private List<ucWidgetBox> GetAllWidgets()
        {
            List<ucWidgetBox> widgetBoxes = new List<ucWidgetBox>();

            foreach (var control in widContainer.Controls)
            {
                if (control is ucWidgetBox widgetBox)
                {
                    widgetBoxes.Add(widgetBox);
                }
            }

            return widgetBoxes;
        }

        /// <summary>
        /// When WebView2 is found, the timer stops and is disposed before the charts are built, so
        /// this tick cannot run again. Until then, each tick only checks again a second later.
        /// </summary>
        private async void _timerCheckWebview2Installation_Tick(object sender, EventArgs e)
        {
            try
            {
                string version;

                if (Utils.IsWebview2Installed(out version))
                {
                    _timerCheckWebview2Installation.Stop();
                    _timerCheckWebview2Installation.Dispose();

                    await CreateWebview2Controls();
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
        /// Each tick resizes labels, updates widget boxes and refreshes the charts, in that order.
        /// The interval comes from the designer. Errors go to the general logger, not the UI
        /// logger.
        /// </summary>
        private async void timerRefresh_Tick(object sender, EventArgs e)
        {
            try
            {
                ResizeAllLabels();
                UpdateWidgetBoxes();
                await RefreshChartsOnCorrectThread();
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
        /// Does the same work as a refresh tick but without resizing the labels.
        /// </summary>
        private async void btnRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                UpdateWidgetBoxes();
                await RefreshChartsOnCorrectThread();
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
        /// Applies the theme to the menu each time it opens, so items added after construction,
        /// such as those built in Load, are styled. The sender is cast with "as", so a sender that
        /// is not a ContextMenuStrip is passed on as null.
        /// </summary>
        private async void cms_Opening(object sender, CancelEventArgs e)
        {
            try
            {
                ThemeCMS.ApplyToolstripTheme(sender as ContextMenuStrip, ThemeStyleOption.StyleOptionOne);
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
    }
}
