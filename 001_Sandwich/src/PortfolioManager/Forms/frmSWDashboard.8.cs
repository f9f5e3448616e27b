/*
 * Runs a dockable portfolio dashboard made of movable widget boxes, two donut charts of balances
 * (by exchange and by coin), and label groups that are recoloured when the theme changes. The
 * constructor sorts labels into theme lists, sets zeroed starting values, and creates two update
 * buffers whose callbacks carry later data into the form. If WebView2 is missing, the chart panels
 * show helper controls and a one-second timer polls until WebView2 appears, then draws the charts.
 * On load the form builds the charts, applies the layout, resizes labels, reapplies the theme if
 * needed, and only then subscribes to portfolio events. A right-click context menu lists the
 * widgets and toggles their visibility, and a default-view item moves every known widget back to
 * the grid in _defaultView.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WeifenLuo.WinFormsUI.Docking;
using MITEVEX.Engine;
using MITEVEX.Models;
using Sandwich.Forms;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using Sandwich.CustomControls;
using HighCharts.UI.Controls;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using HighCharts.Wrapper;
using Sandwich.Theming;
using MITEVEX.Utilities.Buffers;
using Sandwich.PortfolioManager.Forms.HelperForms;
using Sandwich.SupportTools.Utilities;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSWDashboard : DockContent, IFormLayout, IIconProvider
    {
        #region Buffers
        /// <summary>
        /// Created in the constructor with CalculateAndSetCustomLeveragePOCO as its callback, so
        /// items pushed here reach the form through that method.
        /// </summary>
        SWBuffer<CustomLeveragePOCO> _exposuresBuffer;
        /// <summary>
        /// Items are grouped by the key from GetBPOUpdateKey and handed to UpdateBPOBufferAction.
        /// </summary>
        SWBuffer<BPOUpdateType> _bpoBuffer; //bpo: balances, pnl, orders 
        /// <summary>
        /// When true, frmSWDashboard_Load runs SetThemeColors again after the charts and layout
        /// exist.
        /// </summary>
        private bool _themeChangedBeforeLoad = false;
        #endregion

        #region Varibales 
        /// <summary>
        /// Keyed by a string that Ci_RightTextClick looks up from a menu item's Tag; SetThemeColors
        /// applies the widget colour scheme to every value.
        /// </summary>
        private Dictionary<string, ucWidgetBox> _widgets = new Dictionary<string, ucWidgetBox>();
        /// <summary>
        /// Keyed by a widget's Tag text; the right-click handler uses it to find the menu entry
        /// whose check mark it syncs.
        /// </summary>
        private Dictionary<string, ToolStripItem> _items = new Dictionary<string, ToolStripItem>();
        /// <summary>
        /// Starts with a count of one, so at most one caller can hold it at a time.
        /// </summary>
        private SemaphoreSlim _refreshSemaphore = new SemaphoreSlim(1);

        #region Chartss
        /// <summary>
        /// Both charts stay null until CreateWebview2Controls runs with WebView2 installed.
        /// </summary>
        HighCharts.UI.Controls.DonutChart? _exchangeBalanceChart;
        HighCharts.UI.Controls.DonutChart? _coinBalanceChart;
        #endregion

        #region Exposures 
        CustomLeveragePOCO _customLeveragePOCO = new CustomLeveragePOCO();
        #endregion

        #region Default View

        /// <summary>
        /// Grid of 50 columns across three bands: ucBalance covers rows 0 to 8 and columns 0 to 7,
        /// the left band stacks at rows 0, 9 and 22 with spans 9, 13 and 7 to end at row 29, the
        /// middle band spans columns 8 to 36 and the right band columns 37 to 49.
        /// ucEffectiveExposureCustom starts hidden.
        /// </summary>
        List<WidgetDetails> _defaultView = new List<WidgetDetails>()
            { new WidgetDetails() { Name = "ucBalance", Displayed = true, Row = 0, Col = 0, RowSpan = 9, ColSpan = 8 },
              new WidgetDetails() { Name = "ucNotionalRisk", Displayed = true, Row = 9, Col = 0, RowSpan = 13, ColSpan = 8 },
              new WidgetDetails() { Name = "ucGeneralInfo", Displayed = true, Row = 22, Col = 0, RowSpan = 7, ColSpan = 8 },
              new WidgetDetails() { Name = "ucEffectiveExposureByClassification", Displayed = true, Row = 0, Col = 8, RowSpan = 14, ColSpan = 29 },
              new WidgetDetails() { Name = "ucEffectiveExposureByExchange", Displayed = true, Row = 14, Col = 8, RowSpan = 15, ColSpan = 29 },
              new WidgetDetails() { Name = "ucEffectiveExposureCustom", Displayed = false, Row = 25, Col = 6, RowSpan = 10, ColSpan = 24 },
              new WidgetDetails() { Name = "ucWidgetBalanceChartExchange", Displayed = true, Row = 0, Col = 37, RowSpan = 14, ColSpan = 13 },
              new WidgetDetails() { Name = "ucWidgetBalanceChartCoin", Displayed = true, Row = 14, Col = 37, RowSpan = 15, ColSpan = 13 },
        };
        #endregion

        #region Theme Elements
        /// <summary>
        /// SetThemeColors reads only the green, currency and grey lists; a label can sit in several
        /// lists, as lblUPnL does in both _smallRiskMetricLabels and _greenLabels.
        /// </summary>
        List<Label> _smallBalanceLabels = new List<Label>();
        List<Label> _smallRiskMetricLabels = new List<Label>();
        List<Label> _generalInfoLabels = new List<Label>();
        List<Label> _greenLabels = new List<Label>();
        List<Label> _currencyLabels = new List<Label>();
        List<Label> _greyLabels = new List<Label>();
        #endregion 

        #region Constructor Helpers
        /// <summary>
        /// Started only when the WebView2 helper controls were added, and stopped by its own tick
        /// once WebView2 is found.
        /// </summary>
        private System.Windows.Forms.Timer? _timerCheckWebview2Installation;
        private ucWebView2NotInstalledHelper? _ucWv2NotInstalledHelper_CoinChart;
        private ucWebView2NotInstalledHelper? _ucWv2NotInstalledHelper_ExchangeChart;      
        /// <summary>
        /// Set at the very end of load, after the portfolio event subscriptions.
        /// </summary>
        private bool _loaded = false;
        #endregion

        #endregion

        #region Designer Controls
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
        #endregion

        #region Constructor
        public frmSWDashboard()
        {
            // Must run first: every label and panel referenced below is created here.
            InitializeComponent();

            // Any exception is logged under ".ctor" and the form is still built, so the steps
            // after the failing line, including buffer creation and the theme subscription, are
            // skipped.
            try
            {
                #region Theme Collections
                // Each label is added by reference, so later recolouring of a list entry changes
                // the live control.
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

                // GREEN TEXT LABELS

                _greenLabels.Add(lblWalletBalance_User);
                // Labels in this list get the title colour in SetThemeColors.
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
                

                // CURRENCY TEXT LABELS

                _currencyLabels.Add(lblBalanceUserCurr);
                // Labels in this list get the currency colour in SetThemeColors.
                _currencyLabels.Add(lblPnlUserCurr);
                _currencyLabels.Add(lblNAV_Currency);
                _currencyLabels.Add(label22);
                _currencyLabels.Add(label23);
                _currencyLabels.Add(label24);
                _currencyLabels.Add(label25);
                _currencyLabels.Add(label1);

                // GREY TEXT LABELS
                _greyLabels.Add(lblNoAccounts);
                // Labels in this list get the plain-text colour in SetThemeColors.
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
                #endregion

                #region Check if Webview2 is installed

                // Without WebView2 the no-data labels are hidden and each chart panel is filled
                // with a helper control instead.
                if (!Utils.IsWebview2Installed(out string version))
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

                // The timer is created in every case, but since both helpers are created together,
                // checking the coin helper alone decides whether polling starts.
                _timerCheckWebview2Installation = new System.Windows.Forms.Timer();
                _timerCheckWebview2Installation.Interval = 1000;
                _timerCheckWebview2Installation.Tick += _timerCheckWebview2Installation_Tick;
                if (_ucWv2NotInstalledHelper_CoinChart != null) _timerCheckWebview2Installation.Start();
                #endregion

                // Starting values shown until the first data update.
                lblWalletBalance_User.Text = "0";
                lblUPnl_User.Text = "0";
                lblLeverage.Text = "0";
                lblDerivativeValue.Text = "0";
                lblUPnL.Text = "0";
                lblSpotBalance.Text = "0";
                lblStableBalance.Text = "0";
                ttipInfo.SetToolTip(btnRiskMetricInfo, $"More Information on Notional Risk Metric");

                #region Create Buffers

                // Both buffers carry a name string and route items to the methods passed in; the
                // numbers passed to these factories are used as given.
                _exposuresBuffer = BufferManager.Instance.CreateLastItemBuffer<CustomLeveragePOCO>(CalculateAndSetCustomLeveragePOCO, 150, "swDashboard|RiskMetric");
                _bpoBuffer = BufferManager.Instance.CreateChannelPerKeyBuffer<BPOUpdateType>(UpdateBPOBufferAction, 0, GetBPOUpdateKey, "swDashboard|BPOUpdates");

                #endregion

                // Theme Items
                ThemeCMS.ApplyToolstripTheme(cmsDashboard, ThemeStyleOption.StyleOptionOne);
                // The handler runs for the form's lifetime once subscribed here.
                ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, ".ctor");
            }
        }
        #endregion

        #region Theming 
        /// <summary>
        /// Converts the embedded pie chart image into the icon shown on the dock tab.
        /// </summary>
        public Icon GetTabIcon()
        {
            return Properties.Resources.pie_chart_12.IconFromImage();
        }
        private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            // SetThemeColors runs through InvokeAsync and is awaited, so Refresh below runs after
            // the recolouring has finished.
            await this.InvokeAsync(() =>
            {
                SetThemeColors();
            });
            this.Refresh();
        }

        private void SetThemeColors()
        {
            // Set Theme For General Widgets
            foreach (var wid in _widgets.Values)
            {
                // Applies the widget box colour scheme to each entry in _widgets; widgets not
                // stored there are not changed by this loop.
                ThemeWidgetBox.ApplyColorSchemeToWidgetBox(wid);
            }

            // Theme Labels 
            foreach (var item in _greenLabels)
            {
                // Background is cleared to ThemeColors.Empty so the label shows its parent's
                // colour and only the text colour changes.
                item.BackColor = ThemeColors.Empty;
                item.ForeColor = ThemeColors.LBL_TitleColor;
            }

            foreach (var item in _currencyLabels)
            {
                item.BackColor = ThemeColors.Empty;
                item.ForeColor = ThemeColors.DGV_ForeColorCurrency;
            }

            foreach (var item in _greyLabels)
            {
                item.BackColor = ThemeColors.Empty;
                item.ForeColor = ThemeColors.LBL_PlainText;
            }

            // Theme Panels
            pnlSepBalance.BackColor = ThemeColors.Gainsboro;
            // Separators and info button borders are reset on every theme pass so they follow the
            // current palette.
            pnlSepRiskMetric.BackColor = ThemeColors.Gainsboro;
            btnRiskMetricInfo.FlatAppearance.BorderColor = ThemeColors.WB_BackColor;
            btnEEByClassificationInfo.FlatAppearance.BorderColor = ThemeColors.WB_BackColor;
            btnEEByExchangeInfo.FlatAppearance.BorderColor = ThemeColors.WB_BackColor;
            btnEECustomInfo.FlatAppearance.BorderColor = ThemeColors.WB_BackColor;
            btnEECustomEdit.FlatAppearance.BorderColor = ThemeColors.WB_BackColor;
          
            // Theme Eff Exposure tables
            ucEEByExchangeTable.Table.DataGrid.UseMinimalContextMenu = true;
            // Set on every call, so it stays in force after a theme switch; ucEECustomTable is not
            // included here.
            ucEEByClassificationTable.Table.DataGrid.UseMinimalContextMenu = true;

            // Theme Icons on Form
            Theming.ThemeIcons.SetColours(this.Controls, false);

            // Theme Panels
            this.BackColor = ThemeColors.FRM_BackColor_DMA;
            // The ghost colour is what the container paints while a widget is being moved or
            // placed.
            widContainer.BackColor = ThemeColors.FRM_BackColor_DMA;
            widContainer.GhostBackColor = ThemeColors.HoverLightGold;
            this.Refresh();
        }
        #endregion

        #region ScreenLoad / Draw 

        private async void frmSWDashboard_Load(object sender, EventArgs e)
        {
            await CreateWebview2Controls();
            GetDefaultLayout();
            ResizeAllLabels();

            // To set the theme on the charts if theme changed before load. 
            if (_themeChangedBeforeLoad)
            {
                // Replays the theme on the newly built charts and layout when the theme changed
                // before load finished.
                await this.InvokeAsync(() =>
                {
                    SetThemeColors();
                });
            }          

            // Subscribed last, so portfolio changes raised before this point do not reach these
            // handlers.
            PortfolioManager.Instance.ActivePortfolioChanged += Instance_PortfolioChanged;
            PortfolioManager.Instance.PortfolioOpenOrClose += Instance_PortfolioOpenOrClose;
            // PortfolioOpenOrClose gets two separate handlers, both run on each raise.
            PortfolioManager.Instance.PortfolioOpenOrClose += Instance_PortfolioOpenOrClose_OrderSummary;
            _loaded = true;
        }
        private void ResizeAllLabels()
        {
            // Runs the three resize steps in a fixed order: balances, risk metrics, general info.
            ResizeBalances();
            ResizeRiskMetrics();
            ResizeGeneralInfo();
        }
        private async Task CreateWebview2Controls()
        {
             //Check if Webview2 is installed
            if (!Utils.IsWebview2Installed(out string version))
            {
                // Returns without creating charts, leaving both chart fields null.
                return;
            }

            // New chart objects are created on every call, including when the polling timer calls
            // this after install.
            _exchangeBalanceChart = new DonutChart();
            _coinBalanceChart = new DonutChart();

            // Removes the placeholder controls before the charts are drawn into the same panels.
            if (_ucWv2NotInstalledHelper_CoinChart != null) pnlBalanceCoin.Controls.Remove(_ucWv2NotInstalledHelper_CoinChart);
            if (_ucWv2NotInstalledHelper_ExchangeChart != null) pnlBalanceExchange.Controls.Remove(_ucWv2NotInstalledHelper_ExchangeChart);

            // The exchange chart gets MakeDataPoints with its default flag, the coin chart passes
            // false; drawing runs in sequence, exchange first.
            await DrawDonutChart(_exchangeBalanceChart, MakeDataPoints(GetBalancesByExchange(true)), pnlBalanceExchange);
            await DrawDonutChart(_coinBalanceChart, MakeDataPoints(GetBalancesByCoin(), false), pnlBalanceCoin);

        }
        

        #endregion

        #region Events 

        private List<ucWidgetBox> GetAllWidgets()
        {
            // Get All 
            List<ucWidgetBox> widgets = new List<ucWidgetBox>();
            // Only direct children of widContainer are collected, not boxes nested deeper.
            foreach (var item in this.widContainer.Controls)
            {
                if (item is ucWidgetBox wid) widgets.Add(wid);
            }
            return widgets;
        }

        private async void _timerCheckWebview2Installation_Tick(object? sender, EventArgs e)
        {
            // While WebView2 is missing this tick does nothing, so polling repeats every second.
            if (Sandwich.Forms.Utils.IsWebview2Installed(out string version))
            {
                // Disabled before the awaited work so a later tick cannot start a second chart
                // build.
                _timerCheckWebview2Installation.Enabled = false;

                await this.InvokeAsync(async () =>
                {
                    // Restores the no-data labels hidden in the constructor and drops each helper
                    // control, nulling its field so it is not removed again.
                    lblNoDataCoin.Visible = true;

                    if (_ucWv2NotInstalledHelper_CoinChart != null)
                    {
                        pnlBalanceCoin.Controls.Remove(_ucWv2NotInstalledHelper_CoinChart);
                        _ucWv2NotInstalledHelper_CoinChart = null;
                    }

                    lblNoDataExchange.Visible = true;
                    if (_ucWv2NotInstalledHelper_ExchangeChart != null)
                    {
                        pnlBalanceExchange.Controls.Remove(_ucWv2NotInstalledHelper_ExchangeChart);
                        _ucWv2NotInstalledHelper_ExchangeChart = null;
                    }

                    // Builds the charts now that WebView2 is present.
                    await CreateWebview2Controls();

                });
            }
        }

        private void cms_Opening(object sender, CancelEventArgs e)
        {
            try
            {
                // Reapplies the toolstrip theme each time a menu opens, so it follows theme
                // changes made since the last opening.
                ThemeCMS.ApplyToolstripTheme((ContextMenuStrip)sender, ThemeStyleOption.StyleOptionOne);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(cms_Opening));
            }
        }

        private void ucWidgetContainer1_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                // Right click
                if (e.Button == MouseButtons.Right)
                {
                    // For each widget, the matching menu entry is found through _items and its
                    // check mark set from the widget's Visible state.
                    foreach (Control c in widContainer.Controls)
                    {
                        if (c is ucWidgetBox wid)
                        {
                            // With an empty menu the handler returns and no menu is shown.
                            if (cmsDashboard.Items.Count == 0) return;
                            if (_items.TryGetValue(wid.Tag.ToString(), out ToolStripItem item))
                            {
                                int index = cmsDashboard.Items.IndexOf(item);

                                // Either return ends the whole handler, so one widget whose entry
                                // is not in the menu also stops the menu from opening.
                                if (index == -1) return;
                                if (!cmsDashboard.Items.Contains(item)) return;

                                // Display check mark next to name if widget is visable. 
                                if (wid.Visible)
                                {
                                    ((ToolStripMenuItem)cmsDashboard.Items[index]).Text = wid.Tag.ToString();
                                    ((ToolStripMenuItem)cmsDashboard.Items[index]).Checked = true;
                                }
                                else
                                {
                                        ((ToolStripMenuItem)cmsDashboard.Items[index]).Text = wid.Tag.ToString();
                                        ((ToolStripMenuItem)cmsDashboard.Items[index]).Checked = false;
                                }
                            }                          
                        }
                    }

                    // Shown at the cursor's screen position after all check marks are synced.
                    cmsDashboard.Show(Cursor.Position);
                }
            }
            catch (Exception ex)
            {
                // Errors go to the general logger here, unlike the UI logger used by cms_Opening.
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(ucWidgetContainer1_MouseClick));
            }

        }

        /// <summary>
        /// Event handler to toggle what widget is displayed. Called when toggle context menu items are clicked. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void toolstripmenu_Click(object sender, EventArgs e)
        {
            try
            {
                // The item's Tag names the widget control; Controls.Find searches nested controls,
                // and a null Tag throws on ToString, which is caught and logged below.
                if (sender is ToolStripMenuItem cms)
                {
                    string items = cms.Tag.ToString();
                    if (items == null) return;
                    Control? con = Controls.Find(items, true).FirstOrDefault();
                    if (con != null && con is ucWidgetBox wid)
                    {
                        // Reset min size for con. 
                        wid.MinimumSize = new Size(0, 0);

                        // Toggle visability/ 
                        wid.Displayed = !wid.Displayed;
                        // The check mark follows the new Displayed value, so the menu matches the
                        // widget after each toggle; the minimum size is cleared first so the
                        // toggled box is not held to its old size.
                        cms.Checked = wid.Displayed;

                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(toolstripmenu_Click));
            }

        }

        /// <summary>
        /// Only hides a displayed widget; a hidden widget is left hidden.
        /// </summary>
        private void Ci_RightTextClick(object sender, EventArgs e)
        {
            try
            {
                var cms = sender as ToolStripMenuItem;
                if (cms == null) return;
                int index = cmsDashboard.Items.IndexOf(cms);
                if (index == -1) return;
                // The lookup uses _widgets, so a Tag with no entry there ends the handler without
                // change.
                if (!_widgets.TryGetValue(cmsDashboard.Items[index].Tag.ToString(), out ucWidgetBox wid)) return;
                if (wid.Displayed)
                {
                    wid.Displayed = !wid.Displayed;
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(Ci_RightTextClick));
            }

        }

        /// <summary>
        /// Sets Layout of dashboard to the defualt layout. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void defaultViewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Layout is suspended and RestoringLayout is set around the moves, so the container
            // handles them as a restore and lays out once at ResumeLayout.
            try
            {
                // Get All Widgets 
                List<ucWidgetBox> widgets = GetAllWidgets();

              
                widContainer.SuspendLayout();
                widContainer.RestoringLayout = true;

               
                foreach (var wid in widgets)
                {
                    
                    // Matches on the control Name, unlike the Tag text used by the menu handlers;
                    // widgets with no entry keep their current place and visibility, and the
                    // unique names in _defaultView keep SingleOrDefault from throwing.
                    WidgetDetails widgetDetails = _defaultView.SingleOrDefault(x => x.Name == wid.Name);
                    if (widgetDetails != null)
                    {
                        wid.Displayed = widgetDetails.Displayed;
                        // Places the widget at its default row and column with its default spans,
                        // for example ucGeneralInfo at row 22, column 0, 7 rows by 8 columns.
                        this.widContainer.SetControlPosition(wid, widgetDetails.Row, widgetDetails.Col, widgetDetails.RowSpan, widgetDetails.ColSpan);
                    }
                }
                widContainer.RestoringLayout = false;
                widContainer.ResumeLayout();
            }
            catch (Exception ex)
            {
                // On failure the error is logged and the dashboard keeps whatever positions were
                // already applied.
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(defaultViewToolStripMenuItem_Click));
            }
        }

        #endregion
    }
}
