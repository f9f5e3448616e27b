using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Forms.DOMTrader;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    partial class frmSWTradeDMA_Base
    {
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmSWTradeDMA_Base));
            OBProperties obProperties1 = new OBProperties();
            cmsView = new ContextMenuStrip(components);
            miResetToDefault = new swToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            miDOM = new swToolStripMenuItem();
            miOrderBook = new swToolStripMenuItem();
            miPriceChart = new swToolStripMenuItem();
            miRecentTrades = new swToolStripMenuItem();
            miWatchlist = new swToolStripMenuItem();
            toolStripSeparator2 = new ToolStripSeparator();
            miNewDMA = new swToolStripMenuItem();
            ttipPriceHelp = new ToolTip(components);
            lblChartInfo = new swLabel();
            widContainer = new ucWidgetContainer();
            widDOM = new ucWidgetBox();
            btnSettings = new swButton();
            btnHideSidePanel = new swButton();
            btnLockMidPrice = new swButton();
            ucDomTrader1 = new ucDOMTrader();
            widTrading = new ucWidgetBox();
            ucTrading1 = new ucTrading();
            widWatchlist = new ucWidgetBox();
            ucWatchlist1 = new ucWatchListWidget();
            widRecentTrades = new ucWidgetBox();
            ucRecentTrades1 = new ucRecentTrades();
            widPositionsOrders = new ucWidgetBox();
            ucPositionsOrders1 = new ucPositionsOrders();
            widPriceChart = new ucWidgetBox();
            pnlChart = new Panel();
            widOrderbook = new ucWidgetBox();
            ucOrderBook1 = new ucOrderBook();
            ucHeaderPanel1 = new ucHeaderPanel();
            pnlHeader = new Panel();
            cmsView.SuspendLayout();
            widContainer.SuspendLayout();
            widDOM.SuspendLayout();
            widTrading.SuspendLayout();
            widWatchlist.SuspendLayout();
            widRecentTrades.SuspendLayout();
            widPositionsOrders.SuspendLayout();
            widPriceChart.SuspendLayout();
            widOrderbook.SuspendLayout();
            pnlHeader.SuspendLayout();
            SuspendLayout();
            // 
            // cmsView
            // 
            cmsView.Items.AddRange(new ToolStripItem[] { miResetToDefault, toolStripSeparator1, miDOM, miOrderBook, miPriceChart, miRecentTrades, miWatchlist, toolStripSeparator2, miNewDMA });
            cmsView.Name = "cmsView";
            cmsView.Size = new Size(187, 226);
            cmsView.Opening += cmsView_Opening;
            // 
            // miResetToDefault
            // 
            miResetToDefault.CentreImage = false;
            miResetToDefault.Image = null;
            miResetToDefault.ImageDisabled = null;
            miResetToDefault.Name = "miResetToDefault";
            miResetToDefault.Padding = new Padding(0, 5, 0, 5);
            miResetToDefault.RightText = null;
            miResetToDefault.RightTextSelected = null;
            miResetToDefault.Size = new Size(186, 30);
            miResetToDefault.Text = "Reset To Default View";
            miResetToDefault.TextAlign = ContentAlignment.MiddleLeft;
            miResetToDefault.Click += miResetToDefault_Click;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(183, 6);
            // 
            // miDOM
            // 
            miDOM.CentreImage = false;
            miDOM.Image = null;
            miDOM.ImageDisabled = null;
            miDOM.Name = "miDOM";
            miDOM.Padding = new Padding(0, 5, 0, 5);
            miDOM.RightText = "✓";
            miDOM.RightTextSelected = "✕";
            miDOM.Size = new Size(186, 30);
            miDOM.Text = "DOM";
            miDOM.TextAlign = ContentAlignment.MiddleLeft;
            miDOM.RightTextClick += miShowWidget_RightTextClick;
            miDOM.Click += miShowWidget_Click;
            // 
            // miOrderBook
            // 
            miOrderBook.CentreImage = false;
            miOrderBook.Image = null;
            miOrderBook.ImageDisabled = null;
            miOrderBook.Name = "miOrderBook";
            miOrderBook.Padding = new Padding(0, 5, 0, 5);
            miOrderBook.RightText = "✓";
            miOrderBook.RightTextSelected = "✕";
            miOrderBook.Size = new Size(186, 30);
            miOrderBook.Text = "Orderbook";
            miOrderBook.TextAlign = ContentAlignment.MiddleLeft;
            miOrderBook.RightTextClick += miShowWidget_RightTextClick;
            miOrderBook.Click += miShowWidget_Click;
            // 
            // miPriceChart
            // 
            miPriceChart.CentreImage = false;
            miPriceChart.Image = null;
            miPriceChart.ImageDisabled = null;
            miPriceChart.Name = "miPriceChart";
            miPriceChart.Padding = new Padding(0, 5, 0, 5);
            miPriceChart.RightText = "✓";
            miPriceChart.RightTextSelected = "✕";
            miPriceChart.Size = new Size(186, 30);
            miPriceChart.Text = "Price Chart";
            miPriceChart.TextAlign = ContentAlignment.MiddleLeft;
            miPriceChart.RightTextClick += miShowWidget_RightTextClick;
            miPriceChart.Click += miShowWidget_Click;
            // 
            // miRecentTrades
            // 
            miRecentTrades.CentreImage = false;
            miRecentTrades.Image = null;
            miRecentTrades.ImageDisabled = null;
            miRecentTrades.Name = "miRecentTrades";
            miRecentTrades.Padding = new Padding(0, 5, 0, 5);
            miRecentTrades.RightText = "✓";
            miRecentTrades.RightTextSelected = "✕";
            miRecentTrades.Size = new Size(186, 30);
            miRecentTrades.Text = "Recent Trades";
            miRecentTrades.TextAlign = ContentAlignment.MiddleLeft;
            miRecentTrades.RightTextClick += miShowWidget_RightTextClick;
            miRecentTrades.Click += miShowWidget_Click;
            // 
            // miWatchlist
            // 
            miWatchlist.CentreImage = false;
            miWatchlist.Image = null;
            miWatchlist.ImageDisabled = null;
            miWatchlist.Name = "miWatchlist";
            miWatchlist.Padding = new Padding(0, 5, 0, 5);
            miWatchlist.RightText = "✓";
            miWatchlist.RightTextSelected = "✕";
            miWatchlist.Size = new Size(186, 30);
            miWatchlist.Text = "Watchlist";
            miWatchlist.TextAlign = ContentAlignment.MiddleLeft;
            miWatchlist.RightTextClick += miShowWidget_RightTextClick;
            miWatchlist.Click += miShowWidget_Click;
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new Size(183, 6);
            // 
            // miNewDMA
            // 
            miNewDMA.CentreImage = false;
            miNewDMA.Image = null;
            miNewDMA.ImageDisabled = null;
            miNewDMA.Name = "miNewDMA";
            miNewDMA.Padding = new Padding(0, 5, 0, 5);
            miNewDMA.RightText = null;
            miNewDMA.RightTextSelected = null;
            miNewDMA.Size = new Size(186, 30);
            miNewDMA.Text = "New DMA Window ";
            miNewDMA.TextAlign = ContentAlignment.MiddleLeft;
            miNewDMA.Click += miNewDMA_Click;
            // 
            // ttipPriceHelp
            // 
            ttipPriceHelp.BackColor = SystemColors.Control;
            ttipPriceHelp.ToolTipIcon = ToolTipIcon.Info;
            ttipPriceHelp.ToolTipTitle = "Price Chart Info";
            // 
            // lblChartInfo
            // 
            lblChartInfo.Cursor = Cursors.Help;
            lblChartInfo.FontWeighting = swLabel.FontWeight.Default;
            lblChartInfo.HideInPrivacyMode = false;
            lblChartInfo.Image = (Image)resources.GetObject("lblChartInfo.Image");
            lblChartInfo.LabelType = swLabel.Type.SubHeading;
            lblChartInfo.Location = new Point(83, 4);
            lblChartInfo.Margin = new Padding(4, 0, 4, 0);
            lblChartInfo.Name = "lblChartInfo";
            lblChartInfo.PrivacyModeReplacementText = "***";
            lblChartInfo.Size = new Size(21, 19);
            lblChartInfo.TabIndex = 76;
            lblChartInfo.TextAlign = ContentAlignment.MiddleLeft;
            ttipPriceHelp.SetToolTip(lblChartInfo, "Price data for the chart is supplied by TradingView\r\n\r\nAs such it may differ from the information provided by the exchange");
            lblChartInfo.WidgetLabelFontSize = 15F;
            lblChartInfo.Click += lblChartInfo_Click;
            // 
            // widContainer
            // 
            widContainer.AutoScroll = true;
            widContainer.BackColor = Color.RosyBrown;
            widContainer.CellPadding = 2;
            widContainer.ColumnCount = 50;
            widContainer.Controls.Add(widDOM);
            widContainer.Controls.Add(widTrading);
            widContainer.Controls.Add(widWatchlist);
            widContainer.Controls.Add(widRecentTrades);
            widContainer.Controls.Add(widPositionsOrders);
            widContainer.Controls.Add(widPriceChart);
            widContainer.Controls.Add(widOrderbook);
            widContainer.Dock = DockStyle.Fill;
            widContainer.Font = new Font("Segoe UI", 9F);
            widContainer.GhostBackColor = Color.FromArgb(239, 228, 175);
            widContainer.GridColor = Color.Silver;
            widContainer.Location = new Point(2, 59);
            widContainer.Margin = new Padding(0);
            widContainer.MinimumSize = new Size(1000, 0);
            widContainer.Name = "widContainer";
            widContainer.RestoringLayout = false;
            widContainer.RowHeight = 30;
            widContainer.ShowGrid = false;
            widContainer.ShowLog = false;
            widContainer.Size = new Size(1171, 636);
            widContainer.TabIndex = 70;
            widContainer.MouseClick += widContainer_MouseClick;
            // 
            // widDOM
            // 
            widDOM.BackColor = Color.White;
            widDOM.BorderColour = Color.White;
            widDOM.BorderVisible = true;
            widDOM.CloseAllowed = true;
            widDOM.CloseForeColour = Color.FromArgb(37, 86, 95);
            widDOM.CloseHoverColour = Color.FromArgb(229, 229, 229);
            widDOM.Controls.Add(btnSettings);
            widDOM.Controls.Add(btnHideSidePanel);
            widDOM.Controls.Add(btnLockMidPrice);
            widDOM.Controls.Add(ucDomTrader1);
            widDOM.Displayed = true;
            widDOM.GripBackColour = Color.White;
            widDOM.GripForeColour = Color.FromArgb(37, 86, 95);
            widDOM.GripVisible = true;
            widDOM.HeaderBackColour = Color.Transparent;
            widDOM.HeaderFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
            widDOM.HeaderForeColour = Color.FromArgb(37, 86, 95);
            widDOM.HeaderHeight = 25;
            widDOM.HeaderLineColour = Color.LightSteelBlue;
            widDOM.HeaderLineVisible = false;
            widDOM.HeaderText = "    DOM";
            widDOM.Location = new Point(822, 213);
            widDOM.Margin = new Padding(10);
            widDOM.MoveControl = null;
            widDOM.Name = "widDOM";
            widDOM.Padding = new Padding(1, 26, 1, 14);
            widDOM.Size = new Size(300, 295);
            widDOM.TabIndex = 72;
            widDOM.CloseClicked += widget_CloseClicked;
            // 
            // btnSettings
            // 
            btnSettings.FlatAppearance.BorderColor = Color.FromArgb(210, 40, 210);
            btnSettings.FlatAppearance.BorderSize = 0;
            btnSettings.FlatStyle = FlatStyle.Flat;
            btnSettings.Font = new Font("Segoe UI", 9F);
            btnSettings.FontStyle = FontStyle.Regular;
            btnSettings.Image = (Image)resources.GetObject("btnSettings.Image");
            btnSettings.ImageDisabled = (Image)resources.GetObject("btnSettings.ImageDisabled");
            btnSettings.Location = new Point(155, 4);
            btnSettings.Margin = new Padding(0);
            btnSettings.Name = "btnSettings";
            btnSettings.ShowBorder = false;
            btnSettings.Size = new Size(24, 31);
            btnSettings.Style = ThemeStyleOption.StyleOptionOne;
            btnSettings.TabIndex = 22;
            btnSettings.UseVisualStyleBackColor = true;
            btnSettings.Click += btnSettings_Click;
            // 
            // btnHideSidePanel
            // 
            btnHideSidePanel.FlatAppearance.BorderColor = Color.FromArgb(210, 40, 210);
            btnHideSidePanel.FlatAppearance.BorderSize = 0;
            btnHideSidePanel.FlatStyle = FlatStyle.Flat;
            btnHideSidePanel.Font = new Font("Segoe UI", 9F);
            btnHideSidePanel.FontStyle = FontStyle.Regular;
            btnHideSidePanel.Image = (Image)resources.GetObject("btnHideSidePanel.Image");
            btnHideSidePanel.ImageDisabled = (Image)resources.GetObject("btnHideSidePanel.ImageDisabled");
            btnHideSidePanel.Location = new Point(190, -5);
            btnHideSidePanel.Margin = new Padding(0);
            btnHideSidePanel.Name = "btnHideSidePanel";
            btnHideSidePanel.ShowBorder = false;
            btnHideSidePanel.Size = new Size(24, 40);
            btnHideSidePanel.Style = ThemeStyleOption.StyleOptionOne;
            btnHideSidePanel.TabIndex = 24;
            btnHideSidePanel.UseVisualStyleBackColor = true;
            btnHideSidePanel.Click += btnHideSidePanel_Click;
            // 
            // btnLockMidPrice
            // 
            btnLockMidPrice.FlatAppearance.BorderColor = Color.FromArgb(210, 40, 210);
            btnLockMidPrice.FlatAppearance.BorderSize = 0;
            btnLockMidPrice.FlatStyle = FlatStyle.Flat;
            btnLockMidPrice.Font = new Font("Segoe UI", 9F);
            btnLockMidPrice.FontStyle = FontStyle.Regular;
            btnLockMidPrice.Image = (Image)resources.GetObject("btnLockMidPrice.Image");
            btnLockMidPrice.ImageDisabled = (Image)resources.GetObject("btnLockMidPrice.ImageDisabled");
            btnLockMidPrice.Location = new Point(233, -5);
            btnLockMidPrice.Margin = new Padding(0);
            btnLockMidPrice.Name = "btnLockMidPrice";
            btnLockMidPrice.ShowBorder = false;
            btnLockMidPrice.Size = new Size(24, 40);
            btnLockMidPrice.Style = ThemeStyleOption.StyleOptionOne;
            btnLockMidPrice.TabIndex = 23;
            btnLockMidPrice.UseVisualStyleBackColor = true;
            btnLockMidPrice.Click += btnLockMidPrice_Click;
            // 
            // ucDomTrader1
            // 
            ucDomTrader1.Dock = DockStyle.Fill;
            ucDomTrader1.Font = new Font("Segoe UI", 9F);
            ucDomTrader1.Location = new Point(1, 26);
            ucDomTrader1.LockMidPrice = true;
            ucDomTrader1.Name = "ucDomTrader1";
            ucDomTrader1.Padding = new Padding(1);
            ucDomTrader1.SidePanelVisible = true;
            ucDomTrader1.Size = new Size(298, 255);
            ucDomTrader1.TabIndex = 0;
            // 
            // widTrading
            // 
            widTrading.BackColor = Color.White;
            widTrading.BorderColour = Color.White;
            widTrading.BorderVisible = true;
            widTrading.CloseAllowed = false;
            widTrading.CloseForeColour = Color.FromArgb(37, 86, 95);
            widTrading.CloseHoverColour = Color.FromArgb(229, 229, 229);
            widTrading.ContextMenuStrip = cmsView;
            widTrading.Controls.Add(ucTrading1);
            widTrading.Displayed = true;
            widTrading.GripBackColour = Color.White;
            widTrading.GripForeColour = Color.FromArgb(37, 86, 95);
            widTrading.GripVisible = true;
            widTrading.HeaderBackColour = Color.Transparent;
            widTrading.HeaderFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
            widTrading.HeaderForeColour = Color.FromArgb(37, 86, 95);
            widTrading.HeaderHeight = 10;
            widTrading.HeaderLineColour = Color.LightSteelBlue;
            widTrading.HeaderLineVisible = false;
            widTrading.HeaderText = "";
            widTrading.Location = new Point(565, 213);
            widTrading.Margin = new Padding(10);
            widTrading.MoveControl = null;
            widTrading.Name = "widTrading";
            widTrading.Padding = new Padding(1, 11, 1, 14);
            widTrading.Size = new Size(205, 205);
            widTrading.TabIndex = 71;
            widTrading.CloseClicked += widget_CloseClicked;
            // 
            // ucTrading1
            // 
            ucTrading1.AutoScroll = true;
            ucTrading1.Dock = DockStyle.Fill;
            ucTrading1.Font = new Font("Segoe UI", 9F);
            ucTrading1.Location = new Point(1, 11);
            ucTrading1.Margin = new Padding(4, 3, 4, 3);
            ucTrading1.MinimumSize = new Size(300, 0);
            ucTrading1.Name = "ucTrading1";
            ucTrading1.Padding = new Padding(0, 0, 0, 10);
            ucTrading1.Size = new Size(300, 180);
            ucTrading1.TabIndex = 0;
            ucTrading1.SelectAccountButton_Clicked += TradingWidgets_SelectAccountButton_Clicked;
            // 
            // widWatchlist
            // 
            widWatchlist.BackColor = Color.White;
            widWatchlist.BorderColour = Color.White;
            widWatchlist.BorderVisible = true;
            widWatchlist.CloseAllowed = true;
            widWatchlist.CloseForeColour = Color.FromArgb(37, 86, 95);
            widWatchlist.CloseHoverColour = Color.FromArgb(229, 229, 229);
            widWatchlist.ContextMenuStrip = cmsView;
            widWatchlist.Controls.Add(ucWatchlist1);
            widWatchlist.Displayed = true;
            widWatchlist.GripBackColour = Color.White;
            widWatchlist.GripForeColour = Color.FromArgb(37, 86, 95);
            widWatchlist.GripVisible = true;
            widWatchlist.HeaderBackColour = Color.Transparent;
            widWatchlist.HeaderFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
            widWatchlist.HeaderForeColour = Color.FromArgb(37, 86, 95);
            widWatchlist.HeaderHeight = 25;
            widWatchlist.HeaderLineColour = Color.LightSteelBlue;
            widWatchlist.HeaderLineVisible = false;
            widWatchlist.HeaderText = "    Watchlist";
            widWatchlist.Location = new Point(565, 3);
            widWatchlist.Margin = new Padding(10);
            widWatchlist.MoveControl = null;
            widWatchlist.Name = "widWatchlist";
            widWatchlist.Padding = new Padding(1, 26, 1, 14);
            widWatchlist.Size = new Size(322, 205);
            widWatchlist.TabIndex = 70;
            widWatchlist.CloseClicked += widget_CloseClicked;
            // 
            // ucWatchlist1
            // 
            ucWatchlist1.BackColor = Color.FromArgb(15, 35, 38);
            ucWatchlist1.Dock = DockStyle.Fill;
            ucWatchlist1.Font = new Font("Segoe UI", 9F);
            ucWatchlist1.Location = new Point(1, 26);
            ucWatchlist1.Margin = new Padding(4, 3, 4, 3);
            ucWatchlist1.Name = "ucWatchlist1";
            ucWatchlist1.Size = new Size(320, 165);
            ucWatchlist1.TabIndex = 0;
            ucWatchlist1.InstrumentClicked += ucFavourites1_SelectedInstrumentChanged;
            // 
            // widRecentTrades
            // 
            widRecentTrades.BackColor = Color.White;
            widRecentTrades.BorderColour = Color.White;
            widRecentTrades.BorderVisible = true;
            widRecentTrades.CloseAllowed = true;
            widRecentTrades.CloseForeColour = Color.FromArgb(37, 86, 95);
            widRecentTrades.CloseHoverColour = Color.FromArgb(229, 229, 229);
            widRecentTrades.ContextMenuStrip = cmsView;
            widRecentTrades.Controls.Add(ucRecentTrades1);
            widRecentTrades.Displayed = true;
            widRecentTrades.GripBackColour = Color.White;
            widRecentTrades.GripForeColour = Color.FromArgb(37, 86, 95);
            widRecentTrades.GripVisible = true;
            widRecentTrades.HeaderBackColour = Color.Transparent;
            widRecentTrades.HeaderFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
            widRecentTrades.HeaderForeColour = Color.FromArgb(37, 86, 95);
            widRecentTrades.HeaderHeight = 25;
            widRecentTrades.HeaderLineColour = Color.LightSteelBlue;
            widRecentTrades.HeaderLineVisible = false;
            widRecentTrades.HeaderText = "    Recent Trades";
            widRecentTrades.Location = new Point(307, 213);
            widRecentTrades.Margin = new Padding(10);
            widRecentTrades.MoveControl = null;
            widRecentTrades.Name = "widRecentTrades";
            widRecentTrades.Padding = new Padding(1, 26, 1, 14);
            widRecentTrades.Size = new Size(229, 235);
            widRecentTrades.TabIndex = 69;
            widRecentTrades.CloseClicked += widget_CloseClicked;
            // 
            // ucRecentTrades1
            // 
            ucRecentTrades1.Dock = DockStyle.Fill;
            ucRecentTrades1.Location = new Point(1, 26);
            ucRecentTrades1.Margin = new Padding(4, 5, 4, 5);
            ucRecentTrades1.Name = "ucRecentTrades1";
            ucRecentTrades1.Size = new Size(227, 195);
            ucRecentTrades1.TabIndex = 0;
            // 
            // widPositionsOrders
            // 
            widPositionsOrders.AutoScroll = true;
            widPositionsOrders.AutoScrollMinSize = new Size(0, 170);
            widPositionsOrders.BackColor = Color.White;
            widPositionsOrders.BorderColour = Color.White;
            widPositionsOrders.BorderVisible = true;
            widPositionsOrders.CloseAllowed = true;
            widPositionsOrders.CloseForeColour = Color.FromArgb(37, 86, 95);
            widPositionsOrders.CloseHoverColour = Color.FromArgb(136, 174, 208);
            widPositionsOrders.Controls.Add(ucPositionsOrders1);
            widPositionsOrders.Displayed = true;
            widPositionsOrders.GripBackColour = Color.White;
            widPositionsOrders.GripForeColour = Color.FromArgb(37, 86, 95);
            widPositionsOrders.GripVisible = true;
            widPositionsOrders.HeaderBackColour = Color.Transparent;
            widPositionsOrders.HeaderFont = new Font("Segoe UI Semibold", 9F);
            widPositionsOrders.HeaderForeColour = Color.FromArgb(37, 86, 95);
            widPositionsOrders.HeaderHeight = 0;
            widPositionsOrders.HeaderLineColour = Color.LightSteelBlue;
            widPositionsOrders.HeaderLineVisible = false;
            widPositionsOrders.HeaderText = "";
            widPositionsOrders.Location = new Point(3, 3);
            widPositionsOrders.Margin = new Padding(10);
            widPositionsOrders.MoveControl = null;
            widPositionsOrders.Name = "widPositionsOrders";
            widPositionsOrders.Padding = new Padding(1, 1, 1, 14);
            widPositionsOrders.Size = new Size(463, 205);
            widPositionsOrders.TabIndex = 68;
            widPositionsOrders.CloseClicked += widget_CloseClicked;
            // 
            // ucPositionsOrders1
            // 
            ucPositionsOrders1.Dock = DockStyle.Fill;
            ucPositionsOrders1.Location = new Point(1, 1);
            ucPositionsOrders1.Name = "ucPositionsOrders1";
            ucPositionsOrders1.Size = new Size(461, 190);
            ucPositionsOrders1.TabIndex = 0;
            ucPositionsOrders1.WidgetContainer = widContainer;
            ucPositionsOrders1.NewInstrumentSelected += ucAccountManagement1_NewInstrumentSelected;
            // 
            // widPriceChart
            // 
            widPriceChart.BackColor = Color.White;
            widPriceChart.BorderColour = Color.White;
            widPriceChart.BorderVisible = true;
            widPriceChart.CloseAllowed = true;
            widPriceChart.CloseForeColour = Color.FromArgb(37, 86, 95);
            widPriceChart.CloseHoverColour = Color.FromArgb(229, 229, 229);
            widPriceChart.Controls.Add(lblChartInfo);
            widPriceChart.Controls.Add(pnlChart);
            widPriceChart.Displayed = true;
            widPriceChart.Font = new Font("Segoe UI", 9F);
            widPriceChart.GripBackColour = Color.White;
            widPriceChart.GripForeColour = Color.FromArgb(37, 86, 95);
            widPriceChart.GripVisible = true;
            widPriceChart.HeaderBackColour = Color.Transparent;
            widPriceChart.HeaderFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
            widPriceChart.HeaderForeColour = Color.FromArgb(37, 86, 95);
            widPriceChart.HeaderHeight = 25;
            widPriceChart.HeaderLineColour = Color.LightSteelBlue;
            widPriceChart.HeaderLineVisible = false;
            widPriceChart.HeaderText = "     Price Chart";
            widPriceChart.Location = new Point(3, 213);
            widPriceChart.Margin = new Padding(10);
            widPriceChart.MoveControl = null;
            widPriceChart.Name = "widPriceChart";
            widPriceChart.Padding = new Padding(1, 26, 1, 14);
            widPriceChart.Size = new Size(205, 115);
            widPriceChart.TabIndex = 58;
            widPriceChart.CloseClicked += widget_CloseClicked;
            // 
            // pnlChart
            // 
            pnlChart.Dock = DockStyle.Fill;
            pnlChart.Location = new Point(1, 26);
            pnlChart.Margin = new Padding(4, 3, 4, 3);
            pnlChart.Name = "pnlChart";
            pnlChart.Size = new Size(203, 75);
            pnlChart.TabIndex = 0;
            // 
            // widOrderbook
            // 
            widOrderbook.BackColor = Color.White;
            widOrderbook.BorderColour = Color.White;
            widOrderbook.BorderVisible = true;
            widOrderbook.CloseAllowed = true;
            widOrderbook.CloseForeColour = Color.FromArgb(37, 86, 95);
            widOrderbook.CloseHoverColour = Color.FromArgb(229, 229, 229);
            widOrderbook.ContextMenuStrip = cmsView;
            widOrderbook.Controls.Add(ucOrderBook1);
            widOrderbook.Displayed = true;
            widOrderbook.GripBackColour = Color.White;
            widOrderbook.GripForeColour = Color.FromArgb(37, 86, 95);
            widOrderbook.GripVisible = true;
            widOrderbook.HeaderBackColour = Color.Transparent;
            widOrderbook.HeaderFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
            widOrderbook.HeaderForeColour = Color.FromArgb(37, 86, 95);
            widOrderbook.HeaderHeight = 25;
            widOrderbook.HeaderLineColour = Color.LightSteelBlue;
            widOrderbook.HeaderLineVisible = false;
            widOrderbook.HeaderText = "    Orderbook";
            widOrderbook.Location = new Point(3, 333);
            widOrderbook.Margin = new Padding(10);
            widOrderbook.MoveControl = null;
            widOrderbook.Name = "widOrderbook";
            widOrderbook.Padding = new Padding(1, 26, 1, 14);
            widOrderbook.Size = new Size(205, 205);
            widOrderbook.TabIndex = 67;
            widOrderbook.CloseClicked += widget_CloseClicked;
            // 
            // ucOrderBook1
            // 
            obProperties1.BackColor = Color.Red;
            obProperties1.DefaultQtyCurrency = "USD";
            obProperties1.DotColor = Color.Goldenrod;
            obProperties1.GridColor = Color.Yellow;
            obProperties1.GroupBtnBorderColor = Color.LightGray;
            obProperties1.GroupBtnDownColor = Color.LightGray;
            obProperties1.GroupBtnFontColor = Color.FromArgb(120, 120, 120);
            obProperties1.GroupBtnHoverColor = Color.FromArgb(224, 224, 224);
            obProperties1.HeaderBackColor = Color.White;
            obProperties1.HeaderForeColor = Color.FromArgb(37, 86, 95);
            obProperties1.HeaderHeight = 28F;
            obProperties1.HoverBackColor = Color.FromArgb(224, 224, 224);
            obProperties1.LoadingImage = null;
            obProperties1.MidColor = Color.WhiteSmoke;
            obProperties1.MidFontSize = 10F;
            obProperties1.MidHeight = 36F;
            obProperties1.MouseDownColor = Color.FromArgb(235, 226, 189);
            obProperties1.PriceCurrency = "USD";
            obProperties1.PriceDecimals = 2;
            obProperties1.PriceIncrement = null;
            obProperties1.QtyCurrency = "USD";
            obProperties1.QtyDecimals = 2;
            obProperties1.Renderer = null;
            obProperties1.RowColor1 = Color.White;
            obProperties1.RowColor2 = Color.FromArgb(244, 244, 244);
            obProperties1.RowHeight = 24;
            obProperties1.ShowGrid = false;
            obProperties1.ShowTitleBar = true;
            obProperties1.SpreadFontColor = Color.FromArgb(37, 86, 95);
            obProperties1.TextBuyColor = Color.FromArgb(38, 166, 154);
            obProperties1.TextQtyColor = Color.FromArgb(37, 86, 95);
            obProperties1.TextSellColor = Color.FromArgb(239, 83, 80);
            obProperties1.TextTotalColor = Color.FromArgb(37, 86, 95);
            obProperties1.TitleBarColor = Color.White;
            obProperties1.TitleBarHeight = 30;
            obProperties1.TitleBarPadding = 3;
            obProperties1.View = OBView.Single;
            obProperties1.ViewMouseOverColor = Color.FromArgb(224, 224, 224);
            ucOrderBook1.Ats = obProperties1;
            ucOrderBook1.BorderStyle = BorderStyle.FixedSingle;
            ucOrderBook1.Dock = DockStyle.Fill;
            ucOrderBook1.Location = new Point(1, 26);
            ucOrderBook1.Margin = new Padding(9, 8, 9, 8);
            ucOrderBook1.Name = "ucOrderBook1";
            ucOrderBook1.Size = new Size(203, 165);
            ucOrderBook1.TabIndex = 0;
            // 
            // ucHeaderPanel1
            // 
            ucHeaderPanel1.ContextMenuStrip = cmsView;
            ucHeaderPanel1.Dock = DockStyle.Fill;
            ucHeaderPanel1.Location = new Point(2, 2);
            ucHeaderPanel1.Margin = new Padding(4, 5, 4, 5);
            ucHeaderPanel1.Name = "ucHeaderPanel1";
            ucHeaderPanel1.Padding = new Padding(0, 0, 0, 1);
            ucHeaderPanel1.Size = new Size(1167, 53);
            ucHeaderPanel1.TabIndex = 0;
            ucHeaderPanel1.CreateNewDMA += ucHeaderPanel1_CreateNewDMA;
            ucHeaderPanel1.LockDMA += ucHeaderPanel1_LockDMA;
            ucHeaderPanel1.ReloadClicked += ucHeaderPanel1_ReloadClicked;
            // 
            // pnlHeader
            // 
            pnlHeader.Controls.Add(ucHeaderPanel1);
            pnlHeader.Dock = DockStyle.Top;
            pnlHeader.Location = new Point(2, 2);
            pnlHeader.Margin = new Padding(4, 3, 4, 3);
            pnlHeader.Name = "pnlHeader";
            pnlHeader.Padding = new Padding(2);
            pnlHeader.Size = new Size(1171, 57);
            pnlHeader.TabIndex = 71;
            // 
            // frmSWTradeDMA_Base
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            BackColor = Color.LightGray;
            ClientSize = new Size(1175, 697);
            Controls.Add(widContainer);
            Controls.Add(pnlHeader);
            Font = new Font("Segoe UI", 9F);
            Margin = new Padding(4, 3, 4, 3);
            Name = "frmSWTradeDMA_Base";
            Padding = new Padding(2);
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "DMA";
            FormClosing += frmSWTradeDMA_FormClosing;
            Load += frmSWTradeDMA_Load;
            cmsView.ResumeLayout(false);
            widContainer.ResumeLayout(false);
            widDOM.ResumeLayout(false);
            widTrading.ResumeLayout(false);
            widWatchlist.ResumeLayout(false);
            widRecentTrades.ResumeLayout(false);
            widPositionsOrders.ResumeLayout(false);
            widPriceChart.ResumeLayout(false);
            widOrderbook.ResumeLayout(false);
            pnlHeader.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private ucWidgetBox widPriceChart;
        private Panel pnlChart;
        private ucWidgetBox widOrderbook;
        private ucOrderBook ucOrderBook1;
        private ucWidgetBox widPositionsOrders;
        private ContextMenuStrip cmsView;
        private swToolStripMenuItem miResetToDefault;
        private ToolStripSeparator toolStripSeparator1;
        private swToolStripMenuItem miOrderBook;
        private swToolStripMenuItem miPriceChart;
        private swToolStripMenuItem miRecentTrades;
        private ucWidgetContainer widContainer;
        private ToolTip ttipPriceHelp;
        private ToolStripSeparator toolStripSeparator2;
        private swToolStripMenuItem miNewDMA;
        private swLabel lblChartInfo;
        private ucTrading ucTrading1;
        private ucHeaderPanel ucHeaderPanel1;
        private ucPositionsOrders ucPositionsOrders1;
        private ucWidgetBox widRecentTrades;
        private ucRecentTrades ucRecentTrades1;
        private ucWidgetBox widWatchlist;
        private ucWatchListWidget ucWatchlist1;
        private swToolStripMenuItem miWatchlist;
        private ucWidgetBox widTrading;
        private Panel pnlHeader;
        private ucWidgetBox widDOM;
        private ucDOMTrader ucDomTrader1;
        private swToolStripMenuItem miDOM;
        private swButton btnSettings;
        private swButton btnHideSidePanel;
        private swButton btnLockMidPrice;
    }
}
