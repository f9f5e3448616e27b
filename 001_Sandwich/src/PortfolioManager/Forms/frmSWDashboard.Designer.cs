using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.Properties;
using Sandwich.Theming;
using System;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Sandwich.SupportTools.Utilities;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSWDashboard : DockContent, IFormLayout, IIconProvider
    {
        #region Designer

        /// <summary>
        /// Builds the dashboard widgets; the refresh timer starts enabled and ticks every 60000 ms
        /// (one minute), even before the form loads.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSWDashboard));
            this.timerRefresh = new System.Windows.Forms.Timer(this.components);
            this.cmsDashboard = new ContextMenuStrip(this.components);
            this.miDefaultView = new swToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.ttipInfo = new ToolTip(this.components);
            this.widContainer = new ucWidgetContainer();
            this.ucEffectiveExposureCustom = new ucWidgetBox();
            this.ucEECustomTable = new ucExposuresTable();
            this.panel7 = new Panel();
            this.btnEECustomEdit = new Button();
            this.btnEECustomInfo = new Button();
            this.lblEECustomHeader = new Label();
            this.ucEffectiveExposureByExchange = new ucWidgetBox();
            this.ucEEByExchangeTable = new ucExposuresTable();
            this.panel2 = new Panel();
            this.btnEEByExchangeInfo = new Button();
            this.lblEEByExchangeHeader = new Label();
            this.ucEffectiveExposureByClassification = new ucWidgetBox();
            this.ucEEByClassificationTable = new ucExposuresTable();
            this.panel6 = new Panel();
            this.btnEEByClassificationInfo = new Button();
            this.lblEEByClassificationHeader = new Label();
            this.ucNotionalRisk = new ucWidgetBox();
            this.tpnlRiskMetric = new TableLayoutPanel();
            this.label1 = new Label();
            this.label25 = new Label();
            this.lblFiatBalance = new swLabel();
            this.label24 = new Label();
            this.label12 = new Label();
            this.label23 = new Label();
            this.label22 = new Label();
            this.lblStableBalance = new swLabel();
            this.lblSpotBalance = new swLabel();
            this.label19 = new Label();
            this.label17 = new Label();
            this.lblLeverage = new Label();
            this.label10 = new Label();
            this.lblDerivativeValue = new swLabel();
            this.label13 = new Label();
            this.label15 = new Label();
            this.lblUPnL = new swLabel();
            this.pnlSepRiskMetric = new Panel();
            this.panel5 = new Panel();
            this.btnRiskMetricInfo = new Button();
            this.label16 = new Label();
            this.ucGeneralInfo = new ucWidgetBox();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.lblNoAccounts_Value = new Label();
            this.lblNoAccounts = new Label();
            this.lblNoOrders_Value = new Label();
            this.lblNoPositions_Value = new Label();
            this.lblNoOrders = new Label();
            this.lblNoPositions = new Label();
            this.label5 = new Label();
            this.ucBalance = new ucWidgetBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.pnlSepBalance = new Panel();
            this.lblNAV_Currency = new Label();
            this.lblNAV_User = new swLabel();
            this.label9 = new Label();
            this.lblUPnl_User = new swLabel();
            this.lblPnlUserCurr = new Label();
            this.label2 = new Label();
            this.lblWalletBalance_User = new swLabel();
            this.lblBalanceUserCurr = new Label();
            this.label11 = new Label();
            this.label4 = new Label();
            this.ucWidgetBalanceChartCoin = new ucWidgetBox();
            this.pnlBalanceCoin = new Panel();
            this.panel1 = new Panel();
            this.cbGroupClassification = new swCheckBox();
            this.lblNoDataCoin = new Label();
            this.panel3 = new Panel();
            this.lblRefreshCoin = new swLinkLabel();
            this.label7 = new Label();
            this.ucWidgetBalanceChartExchange = new ucWidgetBox();
            this.pnlBalanceExchange = new Panel();
            this.lblNoDataExchange = new Label();
            this.panel4 = new Panel();
            this.lblRefreshExchange = new swLinkLabel();
            this.label6 = new Label();
            this.cmsDashboard.SuspendLayout();
            this.widContainer.SuspendLayout();
            this.ucEffectiveExposureCustom.SuspendLayout();
            this.panel7.SuspendLayout();
            this.ucEffectiveExposureByExchange.SuspendLayout();
            this.panel2.SuspendLayout();
            this.ucEffectiveExposureByClassification.SuspendLayout();
            this.panel6.SuspendLayout();
            this.ucNotionalRisk.SuspendLayout();
            this.tpnlRiskMetric.SuspendLayout();
            this.panel5.SuspendLayout();
            this.ucGeneralInfo.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.ucBalance.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.ucWidgetBalanceChartCoin.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.ucWidgetBalanceChartExchange.SuspendLayout();
            this.panel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // timerRefresh
            // 
            this.timerRefresh.Enabled = true;
            this.timerRefresh.Interval = 60000;
            this.timerRefresh.Tick += new EventHandler(this.timerRefresh_Tick);
            // 
            // cmsDashboard
            // 
            this.cmsDashboard.ImageScalingSize = new Size(40, 40);
            this.cmsDashboard.ImeMode = ImeMode.Off;
            this.cmsDashboard.Items.AddRange(new ToolStripItem[] {
            this.miDefaultView,
            this.toolStripSeparator1});
            this.cmsDashboard.Name = "cmsDashboard";
            this.cmsDashboard.ShowCheckMargin = true;
            this.cmsDashboard.ShowImageMargin = false;
            this.cmsDashboard.Size = new Size(186, 40);
            this.cmsDashboard.Opening += new System.ComponentModel.CancelEventHandler(this.cms_Opening);
            // 
            // miDefaultView
            // 
            this.miDefaultView.CentreImage = false;
            this.miDefaultView.Image = null;
            this.miDefaultView.ImageDisabled = null;
            this.miDefaultView.Name = "miDefaultView";
            this.miDefaultView.Padding = new Padding(0, 5, 0, 5);
            this.miDefaultView.RightText = null;
            this.miDefaultView.RightTextSelected = null;
            this.miDefaultView.Size = new Size(185, 30);
            this.miDefaultView.Text = "Reset to Default View";
            this.miDefaultView.Click += new EventHandler(this.defaultViewToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(182, 6);
            // 
            // ttipInfo
            // 
            this.ttipInfo.AutomaticDelay = 200;
            this.ttipInfo.BackColor = SystemColors.Control;
            // 
            // widContainer
            // 
            this.widContainer.AutoScroll = true;
            this.widContainer.BackColor = Color.LightGray;
            this.widContainer.CellPadding = 2;
            this.widContainer.ColumnCount = 50;
            this.widContainer.Controls.Add(this.ucEffectiveExposureCustom);
            this.widContainer.Controls.Add(this.ucEffectiveExposureByExchange);
            this.widContainer.Controls.Add(this.ucEffectiveExposureByClassification);
            this.widContainer.Controls.Add(this.ucNotionalRisk);
            this.widContainer.Controls.Add(this.ucGeneralInfo);
            this.widContainer.Controls.Add(this.ucBalance);
            this.widContainer.Controls.Add(this.ucWidgetBalanceChartCoin);
            this.widContainer.Controls.Add(this.ucWidgetBalanceChartExchange);
            this.widContainer.Dock = DockStyle.Fill;
            this.widContainer.GhostBackColor = Color.FromArgb(239, 228, 175);
            this.widContainer.GridColor = Color.Black;
            this.widContainer.Location = new Point(2, 2);
            this.widContainer.Margin = new Padding(0);
            this.widContainer.MinimumSize = new Size(1000, 0);
            this.widContainer.Name = "widContainer";
            this.widContainer.RestoringLayout = false;
            this.widContainer.RowHeight = 30;
            this.widContainer.ShowGrid = false;
            this.widContainer.ShowLog = false;
            this.widContainer.Size = new Size(1306, 703);
            this.widContainer.TabIndex = 1;
            this.widContainer.MouseClick += new MouseEventHandler(this.ucWidgetContainer1_MouseClick);
            // 
            // ucEffectiveExposureCustom
            // 
            this.ucEffectiveExposureCustom.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ucEffectiveExposureCustom.BackColor = Color.White;
            this.ucEffectiveExposureCustom.BorderColour = Color.White;
            this.ucEffectiveExposureCustom.BorderVisible = true;
            this.ucEffectiveExposureCustom.CheckBoxChecked = false;
            this.ucEffectiveExposureCustom.CheckBoxFont = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.ucEffectiveExposureCustom.CheckBoxText = "Show All";
            this.ucEffectiveExposureCustom.CloseAllowed = true;
            this.ucEffectiveExposureCustom.CloseForeColour = Color.FromArgb(37, 86, 95);
            this.ucEffectiveExposureCustom.CloseHoverColour = Color.FromArgb(136, 174, 208);
            this.ucEffectiveExposureCustom.Controls.Add(this.ucEECustomTable);
            this.ucEffectiveExposureCustom.Controls.Add(this.panel7);
            this.ucEffectiveExposureCustom.Displayed = true;
            this.ucEffectiveExposureCustom.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.ucEffectiveExposureCustom.ForeColor = Color.FromArgb(49, 91, 125);
            this.ucEffectiveExposureCustom.GripBackColour = Color.White;
            this.ucEffectiveExposureCustom.GripForeColour = Color.FromArgb(37, 86, 95);
            this.ucEffectiveExposureCustom.GripVisible = true;
            this.ucEffectiveExposureCustom.HeaderBackColour = Color.White;
            this.ucEffectiveExposureCustom.HeaderFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold, GraphicsUnit.Point);
            this.ucEffectiveExposureCustom.HeaderForeColour = Color.FromArgb(49, 91, 125);
            this.ucEffectiveExposureCustom.HeaderHeight = 19;
            this.ucEffectiveExposureCustom.HeaderLineColour = Color.LightSteelBlue;
            this.ucEffectiveExposureCustom.HeaderLineVisible = false;
            this.ucEffectiveExposureCustom.HeaderText = "";
            this.ucEffectiveExposureCustom.Location = new Point(3, 963);
            this.ucEffectiveExposureCustom.Margin = new Padding(10);
            this.ucEffectiveExposureCustom.MoveControl = null;
            this.ucEffectiveExposureCustom.Name = "ucEffectiveExposureCustom";
            this.ucEffectiveExposureCustom.Padding = new Padding(1, 20, 1, 14);
            this.ucEffectiveExposureCustom.ShowCheckBox = false;
            this.ucEffectiveExposureCustom.ShowGear = false;
            this.ucEffectiveExposureCustom.Size = new Size(459, 145);
            this.ucEffectiveExposureCustom.TabIndex = 1;
            this.ucEffectiveExposureCustom.Tag = "Effective Exposure Custom";
            this.ucEffectiveExposureCustom.CloseClicked += new EventHandler<EventArgs>(this.widget_CloseClicked);
            // 
            // ucEECustomTable
            // 
            this.ucEECustomTable.Dock = DockStyle.Fill;
            this.ucEECustomTable.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.ucEECustomTable.Location = new Point(1, 42);
            this.ucEECustomTable.Margin = new Padding(4, 3, 4, 3);
            this.ucEECustomTable.Name = "ucEECustomTable";
            this.ucEECustomTable.Padding = new Padding(11, 0, 10, 0);
            this.ucEECustomTable.ShowTableControls = false;
            this.ucEECustomTable.Size = new Size(457, 89);
            this.ucEECustomTable.TabIndex = 0;
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.btnEECustomEdit);
            this.panel7.Controls.Add(this.btnEECustomInfo);
            this.panel7.Controls.Add(this.lblEECustomHeader);
            this.panel7.Dock = DockStyle.Top;
            this.panel7.Location = new Point(1, 20);
            this.panel7.Name = "panel7";
            this.panel7.Size = new Size(457, 22);
            this.panel7.TabIndex = 34;
            // 
            // btnEECustomEdit
            // 
            this.btnEECustomEdit.Dock = DockStyle.Right;
            this.btnEECustomEdit.FlatAppearance.BorderColor = Color.White;
            this.btnEECustomEdit.FlatStyle = FlatStyle.Flat;
            this.btnEECustomEdit.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.btnEECustomEdit.Image = Resources.gear;
            this.btnEECustomEdit.Location = new Point(425, 0);
            this.btnEECustomEdit.Margin = new Padding(9, 3, 9, 3);
            this.btnEECustomEdit.Name = "btnEECustomEdit";
            this.btnEECustomEdit.Size = new Size(32, 22);
            this.btnEECustomEdit.TabIndex = 34;
            this.btnEECustomEdit.TextAlign = ContentAlignment.TopCenter;
            this.btnEECustomEdit.UseVisualStyleBackColor = true;
            this.btnEECustomEdit.Click += new EventHandler(this.btnEECustomEdit_Clicked);
            // 
            // btnEECustomInfo
            // 
            this.btnEECustomInfo.Cursor = Cursors.Help;
            this.btnEECustomInfo.Dock = DockStyle.Left;
            this.btnEECustomInfo.FlatAppearance.BorderColor = Color.White;
            this.btnEECustomInfo.FlatStyle = FlatStyle.Flat;
            this.btnEECustomInfo.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.btnEECustomInfo.Image = ((Image)(resources.GetObject("btnEECustomInfo.Image")));
            this.btnEECustomInfo.Location = new Point(175, 0);
            this.btnEECustomInfo.Margin = new Padding(9, 3, 9, 3);
            this.btnEECustomInfo.Name = "btnEECustomInfo";
            this.btnEECustomInfo.Size = new Size(32, 22);
            this.btnEECustomInfo.TabIndex = 33;
            this.btnEECustomInfo.TextAlign = ContentAlignment.TopCenter;
            this.btnEECustomInfo.UseVisualStyleBackColor = true;
            this.btnEECustomInfo.Click += new EventHandler(this.btnEEInfo_Click);
            // 
            // lblEECustomHeader
            // 
            this.lblEECustomHeader.Dock = DockStyle.Left;
            this.lblEECustomHeader.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblEECustomHeader.ForeColor = Color.FromArgb(37, 86, 95);
            this.lblEECustomHeader.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblEECustomHeader.Location = new Point(0, 0);
            this.lblEECustomHeader.Name = "lblEECustomHeader";
            this.lblEECustomHeader.Padding = new Padding(10, 0, 0, 0);
            this.lblEECustomHeader.Size = new Size(175, 22);
            this.lblEECustomHeader.TabIndex = 31;
            this.lblEECustomHeader.Text = "Effective Exposure - Custom";
            this.lblEECustomHeader.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ucEffectiveExposureByExchange
            // 
            this.ucEffectiveExposureByExchange.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ucEffectiveExposureByExchange.BackColor = Color.White;
            this.ucEffectiveExposureByExchange.BorderColour = Color.White;
            this.ucEffectiveExposureByExchange.BorderVisible = true;
            this.ucEffectiveExposureByExchange.CheckBoxChecked = false;
            this.ucEffectiveExposureByExchange.CheckBoxFont = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.ucEffectiveExposureByExchange.CheckBoxText = "Show All";
            this.ucEffectiveExposureByExchange.CloseAllowed = true;
            this.ucEffectiveExposureByExchange.CloseForeColour = Color.FromArgb(37, 86, 95);
            this.ucEffectiveExposureByExchange.CloseHoverColour = Color.FromArgb(136, 174, 208);
            this.ucEffectiveExposureByExchange.Controls.Add(this.ucEEByExchangeTable);
            this.ucEffectiveExposureByExchange.Controls.Add(this.panel2);
            this.ucEffectiveExposureByExchange.Displayed = true;
            this.ucEffectiveExposureByExchange.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.ucEffectiveExposureByExchange.ForeColor = Color.FromArgb(49, 91, 125);
            this.ucEffectiveExposureByExchange.GripBackColour = Color.White;
            this.ucEffectiveExposureByExchange.GripForeColour = Color.FromArgb(37, 86, 95);
            this.ucEffectiveExposureByExchange.GripVisible = true;
            this.ucEffectiveExposureByExchange.HeaderBackColour = Color.White;
            this.ucEffectiveExposureByExchange.HeaderFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold, GraphicsUnit.Point);
            this.ucEffectiveExposureByExchange.HeaderForeColour = Color.FromArgb(49, 91, 125);
            this.ucEffectiveExposureByExchange.HeaderHeight = 19;
            this.ucEffectiveExposureByExchange.HeaderLineColour = Color.LightSteelBlue;
            this.ucEffectiveExposureByExchange.HeaderLineVisible = false;
            this.ucEffectiveExposureByExchange.HeaderText = "";
            this.ucEffectiveExposureByExchange.Location = new Point(3, 273);
            this.ucEffectiveExposureByExchange.Margin = new Padding(10);
            this.ucEffectiveExposureByExchange.MoveControl = null;
            this.ucEffectiveExposureByExchange.Name = "ucEffectiveExposureByExchange";
            this.ucEffectiveExposureByExchange.Padding = new Padding(1, 20, 1, 14);
            this.ucEffectiveExposureByExchange.ShowCheckBox = false;
            this.ucEffectiveExposureByExchange.ShowGear = false;
            this.ucEffectiveExposureByExchange.Size = new Size(433, 145);
            this.ucEffectiveExposureByExchange.TabIndex = 2;
            this.ucEffectiveExposureByExchange.Tag = "Effective Exposure By Exchange";
            this.ucEffectiveExposureByExchange.CloseClicked += new EventHandler<EventArgs>(this.widget_CloseClicked);
            // 
            // ucEEByExchangeTable
            // 
            this.ucEEByExchangeTable.Dock = DockStyle.Fill;
            this.ucEEByExchangeTable.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.ucEEByExchangeTable.Location = new Point(1, 42);
            this.ucEEByExchangeTable.Margin = new Padding(4, 3, 4, 3);
            this.ucEEByExchangeTable.Name = "ucEEByExchangeTable";
            this.ucEEByExchangeTable.Padding = new Padding(11, 0, 10, 0);
            this.ucEEByExchangeTable.ShowTableControls = false;
            this.ucEEByExchangeTable.Size = new Size(431, 89);
            this.ucEEByExchangeTable.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnEEByExchangeInfo);
            this.panel2.Controls.Add(this.lblEEByExchangeHeader);
            this.panel2.Dock = DockStyle.Top;
            this.panel2.Location = new Point(1, 20);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(431, 22);
            this.panel2.TabIndex = 34;
            // 
            // btnEEByExchangeInfo
            // 
            this.btnEEByExchangeInfo.Cursor = Cursors.Help;
            this.btnEEByExchangeInfo.Dock = DockStyle.Left;
            this.btnEEByExchangeInfo.FlatAppearance.BorderColor = Color.White;
            this.btnEEByExchangeInfo.FlatStyle = FlatStyle.Flat;
            this.btnEEByExchangeInfo.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.btnEEByExchangeInfo.Image = ((Image)(resources.GetObject("btnEEByExchangeInfo.Image")));
            this.btnEEByExchangeInfo.Location = new Point(186, 0);
            this.btnEEByExchangeInfo.Margin = new Padding(9, 3, 9, 3);
            this.btnEEByExchangeInfo.Name = "btnEEByExchangeInfo";
            this.btnEEByExchangeInfo.Size = new Size(32, 22);
            this.btnEEByExchangeInfo.TabIndex = 33;
            this.btnEEByExchangeInfo.TextAlign = ContentAlignment.TopCenter;
            this.btnEEByExchangeInfo.UseVisualStyleBackColor = true;
            this.btnEEByExchangeInfo.Click += new EventHandler(this.btnEEInfo_Click);
            // 
            // lblEEByExchangeHeader
            // 
            this.lblEEByExchangeHeader.Dock = DockStyle.Left;
            this.lblEEByExchangeHeader.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblEEByExchangeHeader.ForeColor = Color.FromArgb(37, 86, 95);
            this.lblEEByExchangeHeader.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblEEByExchangeHeader.Location = new Point(0, 0);
            this.lblEEByExchangeHeader.Name = "lblEEByExchangeHeader";
            this.lblEEByExchangeHeader.Padding = new Padding(10, 0, 0, 0);
            this.lblEEByExchangeHeader.Size = new Size(186, 22);
            this.lblEEByExchangeHeader.TabIndex = 31;
            this.lblEEByExchangeHeader.Text = "Effective Exposure By Exchange";
            this.lblEEByExchangeHeader.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ucEffectiveExposureByClassification
            // 
            this.ucEffectiveExposureByClassification.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ucEffectiveExposureByClassification.BackColor = Color.White;
            this.ucEffectiveExposureByClassification.BorderColour = Color.White;
            this.ucEffectiveExposureByClassification.BorderVisible = true;
            this.ucEffectiveExposureByClassification.CheckBoxChecked = false;
            this.ucEffectiveExposureByClassification.CheckBoxFont = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.ucEffectiveExposureByClassification.CheckBoxText = "Show All";
            this.ucEffectiveExposureByClassification.CloseAllowed = true;
            this.ucEffectiveExposureByClassification.CloseForeColour = Color.FromArgb(37, 86, 95);
            this.ucEffectiveExposureByClassification.CloseHoverColour = Color.FromArgb(136, 174, 208);
            this.ucEffectiveExposureByClassification.Controls.Add(this.ucEEByClassificationTable);
            this.ucEffectiveExposureByClassification.Controls.Add(this.panel6);
            this.ucEffectiveExposureByClassification.Displayed = true;
            this.ucEffectiveExposureByClassification.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.ucEffectiveExposureByClassification.ForeColor = Color.FromArgb(49, 91, 125);
            this.ucEffectiveExposureByClassification.GripBackColour = Color.White;
            this.ucEffectiveExposureByClassification.GripForeColour = Color.FromArgb(37, 86, 95);
            this.ucEffectiveExposureByClassification.GripVisible = true;
            this.ucEffectiveExposureByClassification.HeaderBackColour = Color.White;
            this.ucEffectiveExposureByClassification.HeaderFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold, GraphicsUnit.Point);
            this.ucEffectiveExposureByClassification.HeaderForeColour = Color.FromArgb(49, 91, 125);
            this.ucEffectiveExposureByClassification.HeaderHeight = 19;
            this.ucEffectiveExposureByClassification.HeaderLineColour = Color.LightSteelBlue;
            this.ucEffectiveExposureByClassification.HeaderLineVisible = false;
            this.ucEffectiveExposureByClassification.HeaderText = "";
            this.ucEffectiveExposureByClassification.Location = new Point(3, 3);
            this.ucEffectiveExposureByClassification.Margin = new Padding(10);
            this.ucEffectiveExposureByClassification.MoveControl = null;
            this.ucEffectiveExposureByClassification.Name = "ucEffectiveExposureByClassification";
            this.ucEffectiveExposureByClassification.Padding = new Padding(1, 20, 1, 14);
            this.ucEffectiveExposureByClassification.ShowCheckBox = false;
            this.ucEffectiveExposureByClassification.ShowGear = false;
            this.ucEffectiveExposureByClassification.Size = new Size(433, 175);
            this.ucEffectiveExposureByClassification.TabIndex = 3;
            this.ucEffectiveExposureByClassification.Tag = "Effective Exposure By Classification";
            this.ucEffectiveExposureByClassification.CloseClicked += new EventHandler<EventArgs>(this.widget_CloseClicked);
            // 
            // ucEEByClassificationTable
            // 
            this.ucEEByClassificationTable.Dock = DockStyle.Fill;
            this.ucEEByClassificationTable.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.ucEEByClassificationTable.Location = new Point(1, 42);
            this.ucEEByClassificationTable.Margin = new Padding(4, 3, 4, 3);
            this.ucEEByClassificationTable.Name = "ucEEByClassificationTable";
            this.ucEEByClassificationTable.Padding = new Padding(11, 0, 10, 0);
            this.ucEEByClassificationTable.ShowTableControls = false;
            this.ucEEByClassificationTable.Size = new Size(431, 119);
            this.ucEEByClassificationTable.TabIndex = 0;
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.btnEEByClassificationInfo);
            this.panel6.Controls.Add(this.lblEEByClassificationHeader);
            this.panel6.Dock = DockStyle.Top;
            this.panel6.Location = new Point(1, 20);
            this.panel6.Name = "panel6";
            this.panel6.Size = new Size(431, 22);
            this.panel6.TabIndex = 34;
            // 
            // btnEEByClassificationInfo
            // 
            this.btnEEByClassificationInfo.Cursor = Cursors.Help;
            this.btnEEByClassificationInfo.Dock = DockStyle.Left;
            this.btnEEByClassificationInfo.FlatAppearance.BorderColor = Color.White;
            this.btnEEByClassificationInfo.FlatStyle = FlatStyle.Flat;
            this.btnEEByClassificationInfo.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.btnEEByClassificationInfo.Image = ((Image)(resources.GetObject("btnEEByClassificationInfo.Image")));
            this.btnEEByClassificationInfo.Location = new Point(208, 0);
            this.btnEEByClassificationInfo.Margin = new Padding(9, 3, 9, 3);
            this.btnEEByClassificationInfo.Name = "btnEEByClassificationInfo";
            this.btnEEByClassificationInfo.Size = new Size(32, 22);
            this.btnEEByClassificationInfo.TabIndex = 33;
            this.btnEEByClassificationInfo.TextAlign = ContentAlignment.TopCenter;
            this.btnEEByClassificationInfo.UseVisualStyleBackColor = true;
            this.btnEEByClassificationInfo.Click += new EventHandler(this.btnEEInfo_Click);
            // 
            // lblEEByClassificationHeader
            // 
            this.lblEEByClassificationHeader.Dock = DockStyle.Left;
            this.lblEEByClassificationHeader.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblEEByClassificationHeader.ForeColor = Color.FromArgb(37, 86, 95);
            this.lblEEByClassificationHeader.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblEEByClassificationHeader.Location = new Point(0, 0);
            this.lblEEByClassificationHeader.Name = "lblEEByClassificationHeader";
            this.lblEEByClassificationHeader.Padding = new Padding(10, 0, 0, 0);
            this.lblEEByClassificationHeader.Size = new Size(208, 22);
            this.lblEEByClassificationHeader.TabIndex = 31;
            this.lblEEByClassificationHeader.Text = "Effective Exposure By Classification";
            this.lblEEByClassificationHeader.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ucNotionalRisk
            // 
            this.ucNotionalRisk.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ucNotionalRisk.BackColor = Color.White;
            this.ucNotionalRisk.BorderColour = Color.White;
            this.ucNotionalRisk.BorderVisible = true;
            this.ucNotionalRisk.CheckBoxChecked = false;
            this.ucNotionalRisk.CheckBoxFont = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.ucNotionalRisk.CheckBoxText = "Show All";
            this.ucNotionalRisk.CloseAllowed = true;
            this.ucNotionalRisk.CloseForeColour = Color.FromArgb(37, 86, 95);
            this.ucNotionalRisk.CloseHoverColour = Color.FromArgb(136, 174, 208);
            this.ucNotionalRisk.Controls.Add(this.tpnlRiskMetric);
            this.ucNotionalRisk.Controls.Add(this.panel5);
            this.ucNotionalRisk.Displayed = true;
            this.ucNotionalRisk.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            this.ucNotionalRisk.ForeColor = Color.FromArgb(49, 91, 125);
            this.ucNotionalRisk.GripBackColour = Color.White;
            this.ucNotionalRisk.GripForeColour = Color.FromArgb(37, 86, 95);
            this.ucNotionalRisk.GripVisible = true;
            this.ucNotionalRisk.HeaderBackColour = Color.White;
            this.ucNotionalRisk.HeaderFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold, GraphicsUnit.Point);
            this.ucNotionalRisk.HeaderForeColour = Color.FromArgb(49, 91, 125);
            this.ucNotionalRisk.HeaderHeight = 19;
            this.ucNotionalRisk.HeaderLineColour = Color.LightSteelBlue;
            this.ucNotionalRisk.HeaderLineVisible = false;
            this.ucNotionalRisk.HeaderText = "";
            this.ucNotionalRisk.Location = new Point(209, 1113);
            this.ucNotionalRisk.Margin = new Padding(10);
            this.ucNotionalRisk.MinimumSize = new Size(167, 109);
            this.ucNotionalRisk.MoveControl = null;
            this.ucNotionalRisk.Name = "ucNotionalRisk";
            this.ucNotionalRisk.Padding = new Padding(1, 20, 1, 14);
            this.ucNotionalRisk.ShowCheckBox = false;
            this.ucNotionalRisk.ShowGear = false;
            this.ucNotionalRisk.Size = new Size(742, 265);
            this.ucNotionalRisk.TabIndex = 4;
            this.ucNotionalRisk.Tag = "Notional Risk Metric";
            this.ucNotionalRisk.Resize += new EventHandler(this.ucNotionalRisk_Resize);
            // 
            // tpnlRiskMetric
            // 
            this.tpnlRiskMetric.ColumnCount = 3;
            this.tpnlRiskMetric.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tpnlRiskMetric.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tpnlRiskMetric.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40F));
            this.tpnlRiskMetric.Controls.Add(this.label1, 2, 6);
            this.tpnlRiskMetric.Controls.Add(this.label25, 2, 5);
            this.tpnlRiskMetric.Controls.Add(this.lblFiatBalance, 1, 6);
            this.tpnlRiskMetric.Controls.Add(this.label24, 2, 4);
            this.tpnlRiskMetric.Controls.Add(this.label12, 0, 6);
            this.tpnlRiskMetric.Controls.Add(this.label23, 2, 3);
            this.tpnlRiskMetric.Controls.Add(this.label22, 2, 2);
            this.tpnlRiskMetric.Controls.Add(this.lblStableBalance, 1, 5);
            this.tpnlRiskMetric.Controls.Add(this.lblSpotBalance, 1, 4);
            this.tpnlRiskMetric.Controls.Add(this.label19, 0, 3);
            this.tpnlRiskMetric.Controls.Add(this.label17, 0, 5);
            this.tpnlRiskMetric.Controls.Add(this.lblLeverage, 1, 0);
            this.tpnlRiskMetric.Controls.Add(this.label10, 0, 0);
            this.tpnlRiskMetric.Controls.Add(this.lblDerivativeValue, 1, 2);
            this.tpnlRiskMetric.Controls.Add(this.label13, 0, 2);
            this.tpnlRiskMetric.Controls.Add(this.label15, 0, 4);
            this.tpnlRiskMetric.Controls.Add(this.lblUPnL, 1, 3);
            this.tpnlRiskMetric.Controls.Add(this.pnlSepRiskMetric, 0, 1);
            this.tpnlRiskMetric.Dock = DockStyle.Fill;
            this.tpnlRiskMetric.Location = new Point(1, 42);
            this.tpnlRiskMetric.Name = "tpnlRiskMetric";
            this.tpnlRiskMetric.RowCount = 7;
            this.tpnlRiskMetric.RowStyles.Add(new RowStyle(SizeType.Percent, 23.52941F));
            this.tpnlRiskMetric.RowStyles.Add(new RowStyle(SizeType.Absolute, 1F));
            this.tpnlRiskMetric.RowStyles.Add(new RowStyle(SizeType.Percent, 15.29412F));
            this.tpnlRiskMetric.RowStyles.Add(new RowStyle(SizeType.Percent, 15.29412F));
            this.tpnlRiskMetric.RowStyles.Add(new RowStyle(SizeType.Percent, 15.29412F));
            this.tpnlRiskMetric.RowStyles.Add(new RowStyle(SizeType.Percent, 15.29412F));
            this.tpnlRiskMetric.RowStyles.Add(new RowStyle(SizeType.Percent, 15.29412F));
            this.tpnlRiskMetric.Size = new Size(740, 209);
            this.tpnlRiskMetric.TabIndex = 32;
            // 
            // label1
            // 
            this.label1.Dock = DockStyle.Fill;
            this.label1.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            this.label1.ForeColor = Color.Gray;
            this.label1.ImageAlign = ContentAlignment.MiddleLeft;
            this.label1.Location = new Point(700, 173);
            this.label1.Margin = new Padding(0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(40, 36);
            this.label1.TabIndex = 37;
            this.label1.Text = "USD";
            this.label1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label25
            // 
            this.label25.Dock = DockStyle.Fill;
            this.label25.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            this.label25.ForeColor = Color.Gray;
            this.label25.ImageAlign = ContentAlignment.MiddleLeft;
            this.label25.Location = new Point(700, 142);
            this.label25.Margin = new Padding(0);
            this.label25.Name = "label25";
            this.label25.Size = new Size(40, 31);
            this.label25.TabIndex = 34;
            this.label25.Text = "USD";
            this.label25.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblFiatBalance
            // 
            this.lblFiatBalance.AutoSize = true;
            this.lblFiatBalance.Dock = DockStyle.Fill;
            this.lblFiatBalance.Font = new Font("Segoe UI", 15F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblFiatBalance.FontWeighting = swLabel.FontWeight.Default;
            this.lblFiatBalance.HideInPrivacyMode = true;
            this.lblFiatBalance.LabelType = swLabel.Type.WidgetLabel;
            this.lblFiatBalance.Location = new Point(353, 173);
            this.lblFiatBalance.Name = "lblFiatBalance";
            this.lblFiatBalance.PrivacyModeReplacementText = "***";
            this.lblFiatBalance.Size = new Size(344, 36);
            this.lblFiatBalance.TabIndex = 35;
            this.lblFiatBalance.Text = "-";
            this.lblFiatBalance.TextAlign = ContentAlignment.MiddleRight;
            this.lblFiatBalance.WidgetLabelFontSize = 15F;
            // 
            // label24
            // 
            this.label24.Dock = DockStyle.Fill;
            this.label24.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            this.label24.ForeColor = Color.Gray;
            this.label24.ImageAlign = ContentAlignment.MiddleLeft;
            this.label24.Location = new Point(700, 111);
            this.label24.Margin = new Padding(0);
            this.label24.Name = "label24";
            this.label24.Size = new Size(40, 31);
            this.label24.TabIndex = 33;
            this.label24.Text = "USD";
            this.label24.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Dock = DockStyle.Fill;
            this.label12.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.label12.ForeColor = Color.FromArgb(50, 50, 50);
            this.label12.ImageAlign = ContentAlignment.MiddleLeft;
            this.label12.Location = new Point(3, 173);
            this.label12.Name = "label12";
            this.label12.Padding = new Padding(10, 0, 0, 0);
            this.label12.Size = new Size(344, 36);
            this.label12.TabIndex = 36;
            this.label12.Text = "Fiat Balance:";
            this.label12.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label23
            // 
            this.label23.Dock = DockStyle.Fill;
            this.label23.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            this.label23.ForeColor = Color.Gray;
            this.label23.ImageAlign = ContentAlignment.MiddleLeft;
            this.label23.Location = new Point(700, 80);
            this.label23.Margin = new Padding(0);
            this.label23.Name = "label23";
            this.label23.Size = new Size(40, 31);
            this.label23.TabIndex = 32;
            this.label23.Text = "USD";
            this.label23.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label22
            // 
            this.label22.Dock = DockStyle.Fill;
            this.label22.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            this.label22.ForeColor = Color.Gray;
            this.label22.ImageAlign = ContentAlignment.MiddleLeft;
            this.label22.Location = new Point(700, 49);
            this.label22.Margin = new Padding(0);
            this.label22.Name = "label22";
            this.label22.Size = new Size(40, 31);
            this.label22.TabIndex = 31;
            this.label22.Text = "USD";
            this.label22.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblStableBalance
            // 
            this.lblStableBalance.AutoSize = true;
            this.lblStableBalance.Dock = DockStyle.Fill;
            this.lblStableBalance.Font = new Font("Segoe UI", 15F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblStableBalance.FontWeighting = swLabel.FontWeight.Default;
            this.lblStableBalance.HideInPrivacyMode = true;
            this.lblStableBalance.LabelType = swLabel.Type.WidgetLabel;
            this.lblStableBalance.Location = new Point(353, 142);
            this.lblStableBalance.Name = "lblStableBalance";
            this.lblStableBalance.PrivacyModeReplacementText = "***";
            this.lblStableBalance.Size = new Size(344, 31);
            this.lblStableBalance.TabIndex = 26;
            this.lblStableBalance.Text = "-";
            this.lblStableBalance.TextAlign = ContentAlignment.MiddleRight;
            this.lblStableBalance.WidgetLabelFontSize = 15F;
            // 
            // lblSpotBalance
            // 
            this.lblSpotBalance.AutoSize = true;
            this.lblSpotBalance.Dock = DockStyle.Fill;
            this.lblSpotBalance.Font = new Font("Segoe UI", 15F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblSpotBalance.FontWeighting = swLabel.FontWeight.Default;
            this.lblSpotBalance.HideInPrivacyMode = true;
            this.lblSpotBalance.LabelType = swLabel.Type.WidgetLabel;
            this.lblSpotBalance.Location = new Point(353, 111);
            this.lblSpotBalance.Name = "lblSpotBalance";
            this.lblSpotBalance.PrivacyModeReplacementText = "***";
            this.lblSpotBalance.Size = new Size(344, 31);
            this.lblSpotBalance.TabIndex = 30;
            this.lblSpotBalance.Text = "-";
            this.lblSpotBalance.TextAlign = ContentAlignment.MiddleRight;
            this.lblSpotBalance.WidgetLabelFontSize = 15F;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Dock = DockStyle.Fill;
            this.label19.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.label19.ForeColor = Color.FromArgb(50, 50, 50);
            this.label19.ImageAlign = ContentAlignment.MiddleLeft;
            this.label19.Location = new Point(3, 80);
            this.label19.Name = "label19";
            this.label19.Padding = new Padding(10, 0, 0, 0);
            this.label19.Size = new Size(344, 31);
            this.label19.TabIndex = 30;
            this.label19.Text = "UPnL:";
            this.label19.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Dock = DockStyle.Fill;
            this.label17.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.label17.ForeColor = Color.FromArgb(50, 50, 50);
            this.label17.ImageAlign = ContentAlignment.MiddleLeft;
            this.label17.Location = new Point(3, 142);
            this.label17.Name = "label17";
            this.label17.Padding = new Padding(10, 0, 0, 0);
            this.label17.Size = new Size(344, 31);
            this.label17.TabIndex = 29;
            this.label17.Text = "Stable Balance:";
            this.label17.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblLeverage
            // 
            this.lblLeverage.AutoSize = true;
            this.tpnlRiskMetric.SetColumnSpan(this.lblLeverage, 2);
            this.lblLeverage.Dock = DockStyle.Fill;
            this.lblLeverage.Font = new Font("Segoe UI", 15F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblLeverage.ForeColor = Color.FromArgb(27, 86, 95);
            this.lblLeverage.Location = new Point(353, 0);
            this.lblLeverage.Margin = new Padding(3, 0, 3, 2);
            this.lblLeverage.Name = "lblLeverage";
            this.lblLeverage.Size = new Size(384, 46);
            this.lblLeverage.TabIndex = 28;
            this.lblLeverage.Text = "-";
            this.lblLeverage.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Dock = DockStyle.Fill;
            this.label10.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.label10.ForeColor = Color.FromArgb(50, 50, 50);
            this.label10.ImageAlign = ContentAlignment.MiddleLeft;
            this.label10.Location = new Point(3, 0);
            this.label10.Margin = new Padding(3, 0, 3, 2);
            this.label10.Name = "label10";
            this.label10.Padding = new Padding(10, 0, 0, 0);
            this.label10.Size = new Size(344, 46);
            this.label10.TabIndex = 27;
            this.label10.Text = "Leverage:";
            this.label10.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblDerivativeValue
            // 
            this.lblDerivativeValue.AutoSize = true;
            this.lblDerivativeValue.Dock = DockStyle.Fill;
            this.lblDerivativeValue.FontWeighting = swLabel.FontWeight.Default;
            this.lblDerivativeValue.HideInPrivacyMode = true;
            this.lblDerivativeValue.LabelType = swLabel.Type.WidgetLabel;
            this.lblDerivativeValue.Location = new Point(353, 49);
            this.lblDerivativeValue.Name = "lblDerivativeValue";
            this.lblDerivativeValue.PrivacyModeReplacementText = "***";
            this.lblDerivativeValue.Size = new Size(344, 31);
            this.lblDerivativeValue.TabIndex = 26;
            this.lblDerivativeValue.Text = "-";
            this.lblDerivativeValue.TextAlign = ContentAlignment.MiddleRight;
            this.lblDerivativeValue.WidgetLabelFontSize = 15F;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Dock = DockStyle.Fill;
            this.label13.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.label13.ForeColor = Color.FromArgb(50, 50, 50);
            this.label13.ImageAlign = ContentAlignment.MiddleLeft;
            this.label13.Location = new Point(3, 49);
            this.label13.Name = "label13";
            this.label13.Padding = new Padding(10, 0, 0, 0);
            this.label13.Size = new Size(344, 31);
            this.label13.TabIndex = 23;
            this.label13.Text = "Derivative Value:";
            this.label13.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Dock = DockStyle.Fill;
            this.label15.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.label15.ForeColor = Color.FromArgb(50, 50, 50);
            this.label15.ImageAlign = ContentAlignment.MiddleLeft;
            this.label15.Location = new Point(3, 111);
            this.label15.Name = "label15";
            this.label15.Padding = new Padding(10, 0, 0, 0);
            this.label15.Size = new Size(344, 31);
            this.label15.TabIndex = 22;
            this.label15.Text = "Spot Balance:";
            this.label15.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblUPnL
            // 
            this.lblUPnL.AutoSize = true;
            this.lblUPnL.Dock = DockStyle.Fill;
            this.lblUPnL.Font = new Font("Segoe UI", 15F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblUPnL.FontWeighting = swLabel.FontWeight.Default;
            this.lblUPnL.HideInPrivacyMode = true;
            this.lblUPnL.LabelType = swLabel.Type.WidgetLabel;
            this.lblUPnL.Location = new Point(353, 80);
            this.lblUPnL.Name = "lblUPnL";
            this.lblUPnL.PrivacyModeReplacementText = "***";
            this.lblUPnL.Size = new Size(344, 31);
            this.lblUPnL.TabIndex = 25;
            this.lblUPnL.Text = "-";
            this.lblUPnL.TextAlign = ContentAlignment.MiddleRight;
            this.lblUPnL.WidgetLabelFontSize = 15F;
            // 
            // pnlSepRiskMetric
            // 
            this.pnlSepRiskMetric.BackColor = Color.Gainsboro;
            this.tpnlRiskMetric.SetColumnSpan(this.pnlSepRiskMetric, 3);
            this.pnlSepRiskMetric.Dock = DockStyle.Fill;
            this.pnlSepRiskMetric.Location = new Point(10, 48);
            this.pnlSepRiskMetric.Margin = new Padding(10, 0, 10, 0);
            this.pnlSepRiskMetric.Name = "pnlSepRiskMetric";
            this.pnlSepRiskMetric.Size = new Size(720, 1);
            this.pnlSepRiskMetric.TabIndex = 35;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.btnRiskMetricInfo);
            this.panel5.Controls.Add(this.label16);
            this.panel5.Dock = DockStyle.Top;
            this.panel5.Location = new Point(1, 20);
            this.panel5.Name = "panel5";
            this.panel5.Size = new Size(740, 22);
            this.panel5.TabIndex = 33;
            // 
            // btnRiskMetricInfo
            // 
            this.btnRiskMetricInfo.Cursor = Cursors.Help;
            this.btnRiskMetricInfo.Dock = DockStyle.Left;
            this.btnRiskMetricInfo.FlatAppearance.BorderColor = Color.White;
            this.btnRiskMetricInfo.FlatStyle = FlatStyle.Flat;
            this.btnRiskMetricInfo.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.btnRiskMetricInfo.Image = ((Image)(resources.GetObject("btnRiskMetricInfo.Image")));
            this.btnRiskMetricInfo.Location = new Point(124, 0);
            this.btnRiskMetricInfo.Margin = new Padding(9, 3, 9, 3);
            this.btnRiskMetricInfo.Name = "btnRiskMetricInfo";
            this.btnRiskMetricInfo.Size = new Size(32, 22);
            this.btnRiskMetricInfo.TabIndex = 33;
            this.btnRiskMetricInfo.TextAlign = ContentAlignment.TopCenter;
            this.btnRiskMetricInfo.UseVisualStyleBackColor = true;
            this.btnRiskMetricInfo.Click += new EventHandler(this.btnRiskMetricInfo_Click);
            // 
            // label16
            // 
            this.label16.Dock = DockStyle.Left;
            this.label16.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.label16.ForeColor = Color.FromArgb(37, 86, 95);
            this.label16.ImageAlign = ContentAlignment.MiddleLeft;
            this.label16.Location = new Point(0, 0);
            this.label16.Name = "label16";
            this.label16.Padding = new Padding(10, 0, 0, 0);
            this.label16.Size = new Size(124, 22);
            this.label16.TabIndex = 31;
            this.label16.Text = "Notional Risk Metric";
            this.label16.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ucGeneralInfo
            // 
            this.ucGeneralInfo.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ucGeneralInfo.BackColor = Color.White;
            this.ucGeneralInfo.BorderColour = Color.White;
            this.ucGeneralInfo.BorderVisible = true;
            this.ucGeneralInfo.CheckBoxChecked = false;
            this.ucGeneralInfo.CheckBoxFont = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.ucGeneralInfo.CheckBoxText = "Show All";
            this.ucGeneralInfo.CloseAllowed = true;
            this.ucGeneralInfo.CloseForeColour = Color.FromArgb(37, 86, 95);
            this.ucGeneralInfo.CloseHoverColour = Color.FromArgb(136, 174, 208);
            this.ucGeneralInfo.Controls.Add(this.tableLayoutPanel2);
            this.ucGeneralInfo.Controls.Add(this.label5);
            this.ucGeneralInfo.Displayed = true;
            this.ucGeneralInfo.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            this.ucGeneralInfo.ForeColor = Color.FromArgb(49, 91, 125);
            this.ucGeneralInfo.GripBackColour = Color.White;
            this.ucGeneralInfo.GripForeColour = Color.FromArgb(37, 86, 95);
            this.ucGeneralInfo.GripVisible = true;
            this.ucGeneralInfo.HeaderBackColour = Color.White;
            this.ucGeneralInfo.HeaderFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold, GraphicsUnit.Point);
            this.ucGeneralInfo.HeaderForeColour = Color.FromArgb(49, 91, 125);
            this.ucGeneralInfo.HeaderHeight = 19;
            this.ucGeneralInfo.HeaderLineColour = Color.LightSteelBlue;
            this.ucGeneralInfo.HeaderLineVisible = false;
            this.ucGeneralInfo.HeaderText = "";
            this.ucGeneralInfo.Location = new Point(209, 783);
            this.ucGeneralInfo.Margin = new Padding(10);
            this.ucGeneralInfo.MinimumSize = new Size(167, 109);
            this.ucGeneralInfo.MoveControl = null;
            this.ucGeneralInfo.Name = "ucGeneralInfo";
            this.ucGeneralInfo.Padding = new Padding(1, 20, 1, 14);
            this.ucGeneralInfo.ShowCheckBox = false;
            this.ucGeneralInfo.ShowGear = false;
            this.ucGeneralInfo.Size = new Size(562, 175);
            this.ucGeneralInfo.TabIndex = 5;
            this.ucGeneralInfo.Tag = "General Information";
            this.ucGeneralInfo.CloseClicked += new EventHandler<EventArgs>(this.widget_CloseClicked);
            this.ucGeneralInfo.Resize += new EventHandler(this.ucGeneralInfo_Resize);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 65F));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 35F));
            this.tableLayoutPanel2.Controls.Add(this.lblNoAccounts_Value, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblNoAccounts, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblNoOrders_Value, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.lblNoPositions_Value, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.lblNoOrders, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.lblNoPositions, 0, 2);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Location = new Point(1, 35);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
            this.tableLayoutPanel2.Size = new Size(560, 126);
            this.tableLayoutPanel2.TabIndex = 32;
            // 
            // lblNoAccounts_Value
            // 
            this.lblNoAccounts_Value.AutoSize = true;
            this.lblNoAccounts_Value.Dock = DockStyle.Fill;
            this.lblNoAccounts_Value.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblNoAccounts_Value.ForeColor = Color.FromArgb(27, 86, 95);
            this.lblNoAccounts_Value.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblNoAccounts_Value.Location = new Point(367, 0);
            this.lblNoAccounts_Value.Name = "lblNoAccounts_Value";
            this.lblNoAccounts_Value.Size = new Size(190, 42);
            this.lblNoAccounts_Value.TabIndex = 28;
            this.lblNoAccounts_Value.Text = "100";
            this.lblNoAccounts_Value.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblNoAccounts
            // 
            this.lblNoAccounts.AutoSize = true;
            this.lblNoAccounts.Dock = DockStyle.Fill;
            this.lblNoAccounts.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblNoAccounts.ForeColor = Color.FromArgb(50, 50, 50);
            this.lblNoAccounts.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblNoAccounts.Location = new Point(3, 0);
            this.lblNoAccounts.Name = "lblNoAccounts";
            this.lblNoAccounts.Padding = new Padding(10, 0, 0, 0);
            this.lblNoAccounts.Size = new Size(358, 42);
            this.lblNoAccounts.TabIndex = 27;
            this.lblNoAccounts.Text = "Loaded Accounts:";
            this.lblNoAccounts.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblNoOrders_Value
            // 
            this.lblNoOrders_Value.AutoSize = true;
            this.lblNoOrders_Value.Dock = DockStyle.Fill;
            this.lblNoOrders_Value.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblNoOrders_Value.ForeColor = Color.FromArgb(27, 86, 95);
            this.lblNoOrders_Value.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblNoOrders_Value.Location = new Point(367, 42);
            this.lblNoOrders_Value.Name = "lblNoOrders_Value";
            this.lblNoOrders_Value.Size = new Size(190, 42);
            this.lblNoOrders_Value.TabIndex = 26;
            this.lblNoOrders_Value.Text = "9999";
            this.lblNoOrders_Value.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblNoPositions_Value
            // 
            this.lblNoPositions_Value.AutoSize = true;
            this.lblNoPositions_Value.Dock = DockStyle.Fill;
            this.lblNoPositions_Value.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblNoPositions_Value.ForeColor = Color.FromArgb(27, 86, 95);
            this.lblNoPositions_Value.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblNoPositions_Value.Location = new Point(367, 84);
            this.lblNoPositions_Value.Name = "lblNoPositions_Value";
            this.lblNoPositions_Value.Size = new Size(190, 42);
            this.lblNoPositions_Value.TabIndex = 25;
            this.lblNoPositions_Value.Text = "900";
            this.lblNoPositions_Value.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblNoOrders
            // 
            this.lblNoOrders.AutoSize = true;
            this.lblNoOrders.Dock = DockStyle.Fill;
            this.lblNoOrders.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblNoOrders.ForeColor = Color.FromArgb(50, 50, 50);
            this.lblNoOrders.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblNoOrders.Location = new Point(3, 42);
            this.lblNoOrders.Name = "lblNoOrders";
            this.lblNoOrders.Padding = new Padding(10, 0, 0, 0);
            this.lblNoOrders.Size = new Size(358, 42);
            this.lblNoOrders.TabIndex = 23;
            this.lblNoOrders.Text = "Open Orders:";
            this.lblNoOrders.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblNoPositions
            // 
            this.lblNoPositions.AutoSize = true;
            this.lblNoPositions.Dock = DockStyle.Fill;
            this.lblNoPositions.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblNoPositions.ForeColor = Color.FromArgb(50, 50, 50);
            this.lblNoPositions.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblNoPositions.Location = new Point(3, 84);
            this.lblNoPositions.Name = "lblNoPositions";
            this.lblNoPositions.Padding = new Padding(10, 0, 0, 0);
            this.lblNoPositions.Size = new Size(358, 42);
            this.lblNoPositions.TabIndex = 22;
            this.lblNoPositions.Text = "Positions:";
            this.lblNoPositions.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Dock = DockStyle.Top;
            this.label5.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.label5.ForeColor = Color.FromArgb(37, 86, 95);
            this.label5.ImageAlign = ContentAlignment.MiddleLeft;
            this.label5.Location = new Point(1, 20);
            this.label5.Name = "label5";
            this.label5.Padding = new Padding(10, 0, 0, 0);
            this.label5.Size = new Size(124, 15);
            this.label5.TabIndex = 31;
            this.label5.Text = "General Information";
            this.label5.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ucBalance
            // 
            this.ucBalance.BackColor = Color.White;
            this.ucBalance.BorderColour = Color.White;
            this.ucBalance.BorderVisible = true;
            this.ucBalance.CheckBoxChecked = false;
            this.ucBalance.CheckBoxFont = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.ucBalance.CheckBoxText = "Show All";
            this.ucBalance.CloseAllowed = true;
            this.ucBalance.CloseForeColour = Color.FromArgb(37, 86, 95);
            this.ucBalance.CloseHoverColour = Color.FromArgb(136, 174, 208);
            this.ucBalance.Controls.Add(this.tableLayoutPanel1);
            this.ucBalance.Controls.Add(this.label4);
            this.ucBalance.Displayed = true;
            this.ucBalance.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            this.ucBalance.ForeColor = Color.FromArgb(49, 91, 125);
            this.ucBalance.GripBackColour = Color.White;
            this.ucBalance.GripForeColour = Color.FromArgb(37, 86, 95);
            this.ucBalance.GripVisible = true;
            this.ucBalance.HeaderBackColour = Color.White;
            this.ucBalance.HeaderFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold, GraphicsUnit.Point);
            this.ucBalance.HeaderForeColour = Color.FromArgb(49, 91, 125);
            this.ucBalance.HeaderHeight = 19;
            this.ucBalance.HeaderLineColour = Color.LightSteelBlue;
            this.ucBalance.HeaderLineVisible = false;
            this.ucBalance.HeaderText = "";
            this.ucBalance.Location = new Point(209, 423);
            this.ucBalance.Margin = new Padding(10);
            this.ucBalance.MinimumSize = new Size(145, 109);
            this.ucBalance.MoveControl = null;
            this.ucBalance.Name = "ucBalance";
            this.ucBalance.Padding = new Padding(1, 20, 1, 14);
            this.ucBalance.ShowCheckBox = false;
            this.ucBalance.ShowGear = false;
            this.ucBalance.Size = new Size(1078, 265);
            this.ucBalance.TabIndex = 6;
            this.ucBalance.Tag = "Total Balance";
            this.ucBalance.CloseClicked += new EventHandler<EventArgs>(this.widget_CloseClicked);
            this.ucBalance.Resize += new EventHandler(this.ucBalance_Resize);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 48.61631F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 51.38369F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40F));
            this.tableLayoutPanel1.Controls.Add(this.pnlSepBalance, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblNAV_Currency, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblNAV_User, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label9, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblUPnl_User, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblPnlUserCurr, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblWalletBalance_User, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblBalanceUserCurr, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.label11, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(1, 45);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 46.71995F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 1F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 26.64003F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 26.64003F));
            this.tableLayoutPanel1.Size = new Size(1076, 206);
            this.tableLayoutPanel1.TabIndex = 33;
            // 
            // pnlSepBalance
            // 
            this.pnlSepBalance.BackColor = Color.Gainsboro;
            this.tableLayoutPanel1.SetColumnSpan(this.pnlSepBalance, 3);
            this.pnlSepBalance.Dock = DockStyle.Fill;
            this.pnlSepBalance.Location = new Point(10, 95);
            this.pnlSepBalance.Margin = new Padding(10, 0, 10, 0);
            this.pnlSepBalance.Name = "pnlSepBalance";
            this.pnlSepBalance.Size = new Size(1056, 1);
            this.pnlSepBalance.TabIndex = 36;
            // 
            // lblNAV_Currency
            // 
            this.lblNAV_Currency.Dock = DockStyle.Fill;
            this.lblNAV_Currency.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            this.lblNAV_Currency.ForeColor = Color.Gray;
            this.lblNAV_Currency.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblNAV_Currency.Location = new Point(1035, 150);
            this.lblNAV_Currency.Margin = new Padding(0);
            this.lblNAV_Currency.Name = "lblNAV_Currency";
            this.lblNAV_Currency.Size = new Size(41, 56);
            this.lblNAV_Currency.TabIndex = 35;
            this.lblNAV_Currency.Text = "USD";
            this.lblNAV_Currency.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblNAV_User
            // 
            this.lblNAV_User.AutoSize = true;
            this.lblNAV_User.Dock = DockStyle.Fill;
            this.lblNAV_User.Font = new Font("Segoe UI", 15F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblNAV_User.FontWeighting = swLabel.FontWeight.Default;
            this.lblNAV_User.HideInPrivacyMode = true;
            this.lblNAV_User.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblNAV_User.LabelType = swLabel.Type.WidgetLabel;
            this.lblNAV_User.Location = new Point(504, 0);
            this.lblNAV_User.Margin = new Padding(1, 0, 1, 0);
            this.lblNAV_User.Name = "lblNAV_User";
            this.lblNAV_User.PrivacyModeReplacementText = "***";
            this.lblNAV_User.Size = new Size(530, 95);
            this.lblNAV_User.TabIndex = 34;
            this.lblNAV_User.Text = "123456789";
            this.lblNAV_User.TextAlign = ContentAlignment.MiddleRight;
            this.lblNAV_User.WidgetLabelFontSize = 15F;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Dock = DockStyle.Fill;
            this.label9.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.label9.ForeColor = Color.FromArgb(50, 50, 50);
            this.label9.ImageAlign = ContentAlignment.MiddleLeft;
            this.label9.Location = new Point(3, 96);
            this.label9.Name = "label9";
            this.label9.Padding = new Padding(10, 0, 0, 0);
            this.label9.Size = new Size(497, 54);
            this.label9.TabIndex = 32;
            this.label9.Text = "UPnL:";
            this.label9.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblUPnl_User
            // 
            this.lblUPnl_User.AutoSize = true;
            this.lblUPnl_User.Dock = DockStyle.Fill;
            this.lblUPnl_User.Font = new Font("Segoe UI", 15F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblUPnl_User.FontWeighting = swLabel.FontWeight.Default;
            this.lblUPnl_User.HideInPrivacyMode = true;
            this.lblUPnl_User.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblUPnl_User.LabelType = swLabel.Type.WidgetLabel;
            this.lblUPnl_User.Location = new Point(504, 96);
            this.lblUPnl_User.Margin = new Padding(1, 0, 1, 0);
            this.lblUPnl_User.Name = "lblUPnl_User";
            this.lblUPnl_User.PrivacyModeReplacementText = "***";
            this.lblUPnl_User.Size = new Size(530, 54);
            this.lblUPnl_User.TabIndex = 24;
            this.lblUPnl_User.Text = "123456789";
            this.lblUPnl_User.TextAlign = ContentAlignment.MiddleRight;
            this.lblUPnl_User.WidgetLabelFontSize = 15F;
            this.lblUPnl_User.ForeColorChanged += new EventHandler(this.lblUPnl_User_ForeColorChanged);
            // 
            // lblPnlUserCurr
            // 
            this.lblPnlUserCurr.Dock = DockStyle.Fill;
            this.lblPnlUserCurr.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            this.lblPnlUserCurr.ForeColor = Color.Gray;
            this.lblPnlUserCurr.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblPnlUserCurr.Location = new Point(1035, 96);
            this.lblPnlUserCurr.Margin = new Padding(0);
            this.lblPnlUserCurr.Name = "lblPnlUserCurr";
            this.lblPnlUserCurr.Size = new Size(41, 54);
            this.lblPnlUserCurr.TabIndex = 28;
            this.lblPnlUserCurr.Text = "USD";
            this.lblPnlUserCurr.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = DockStyle.Fill;
            this.label2.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.label2.ForeColor = Color.FromArgb(50, 50, 50);
            this.label2.ImageAlign = ContentAlignment.MiddleLeft;
            this.label2.Location = new Point(3, 150);
            this.label2.Name = "label2";
            this.label2.Padding = new Padding(10, 0, 0, 0);
            this.label2.Size = new Size(497, 56);
            this.label2.TabIndex = 31;
            this.label2.Text = "Wallet Balance:";
            this.label2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblWalletBalance_User
            // 
            this.lblWalletBalance_User.AutoSize = true;
            this.lblWalletBalance_User.Dock = DockStyle.Fill;
            this.lblWalletBalance_User.Font = new Font("Segoe UI", 15F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblWalletBalance_User.FontWeighting = swLabel.FontWeight.Default;
            this.lblWalletBalance_User.HideInPrivacyMode = true;
            this.lblWalletBalance_User.LabelType = swLabel.Type.WidgetLabel;
            this.lblWalletBalance_User.Location = new Point(503, 150);
            this.lblWalletBalance_User.Margin = new Padding(0);
            this.lblWalletBalance_User.Name = "lblWalletBalance_User";
            this.lblWalletBalance_User.PrivacyModeReplacementText = "***";
            this.lblWalletBalance_User.Size = new Size(532, 56);
            this.lblWalletBalance_User.TabIndex = 2;
            this.lblWalletBalance_User.Text = "14352345235";
            this.lblWalletBalance_User.TextAlign = ContentAlignment.MiddleRight;
            this.lblWalletBalance_User.WidgetLabelFontSize = 15F;
            // 
            // lblBalanceUserCurr
            // 
            this.lblBalanceUserCurr.Dock = DockStyle.Fill;
            this.lblBalanceUserCurr.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            this.lblBalanceUserCurr.ForeColor = Color.Gray;
            this.lblBalanceUserCurr.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblBalanceUserCurr.Location = new Point(1035, 0);
            this.lblBalanceUserCurr.Margin = new Padding(0);
            this.lblBalanceUserCurr.Name = "lblBalanceUserCurr";
            this.lblBalanceUserCurr.Size = new Size(41, 95);
            this.lblBalanceUserCurr.TabIndex = 30;
            this.lblBalanceUserCurr.Text = "USD";
            this.lblBalanceUserCurr.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Dock = DockStyle.Fill;
            this.label11.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.label11.ForeColor = Color.FromArgb(50, 50, 50);
            this.label11.ImageAlign = ContentAlignment.MiddleLeft;
            this.label11.Location = new Point(3, 0);
            this.label11.Name = "label11";
            this.label11.Padding = new Padding(10, 0, 0, 0);
            this.label11.Size = new Size(497, 95);
            this.label11.TabIndex = 33;
            this.label11.Text = "NAV:";
            this.label11.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Dock = DockStyle.Top;
            this.label4.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.label4.ForeColor = Color.FromArgb(37, 86, 95);
            this.label4.ImageAlign = ContentAlignment.MiddleLeft;
            this.label4.Location = new Point(1, 20);
            this.label4.Name = "label4";
            this.label4.Padding = new Padding(10, 0, 0, 10);
            this.label4.Size = new Size(92, 25);
            this.label4.TabIndex = 31;
            this.label4.Text = "Total Balances";
            this.label4.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ucWidgetBalanceChartCoin
            // 
            this.ucWidgetBalanceChartCoin.BackColor = Color.White;
            this.ucWidgetBalanceChartCoin.BorderColour = Color.White;
            this.ucWidgetBalanceChartCoin.BorderVisible = true;
            this.ucWidgetBalanceChartCoin.CheckBoxChecked = false;
            this.ucWidgetBalanceChartCoin.CheckBoxFont = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.ucWidgetBalanceChartCoin.CheckBoxText = "Show All";
            this.ucWidgetBalanceChartCoin.CloseAllowed = true;
            this.ucWidgetBalanceChartCoin.CloseForeColour = Color.FromArgb(37, 86, 95);
            this.ucWidgetBalanceChartCoin.CloseHoverColour = Color.FromArgb(136, 174, 208);
            this.ucWidgetBalanceChartCoin.Controls.Add(this.pnlBalanceCoin);
            this.ucWidgetBalanceChartCoin.Controls.Add(this.panel1);
            this.ucWidgetBalanceChartCoin.Controls.Add(this.lblNoDataCoin);
            this.ucWidgetBalanceChartCoin.Controls.Add(this.panel3);
            this.ucWidgetBalanceChartCoin.Displayed = true;
            this.ucWidgetBalanceChartCoin.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            this.ucWidgetBalanceChartCoin.ForeColor = Color.FromArgb(49, 91, 125);
            this.ucWidgetBalanceChartCoin.GripBackColour = Color.White;
            this.ucWidgetBalanceChartCoin.GripForeColour = Color.FromArgb(37, 86, 95);
            this.ucWidgetBalanceChartCoin.GripVisible = true;
            this.ucWidgetBalanceChartCoin.HeaderBackColour = Color.White;
            this.ucWidgetBalanceChartCoin.HeaderFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold, GraphicsUnit.Point);
            this.ucWidgetBalanceChartCoin.HeaderForeColour = Color.FromArgb(49, 91, 125);
            this.ucWidgetBalanceChartCoin.HeaderHeight = 19;
            this.ucWidgetBalanceChartCoin.HeaderLineColour = Color.White;
            this.ucWidgetBalanceChartCoin.HeaderLineVisible = true;
            this.ucWidgetBalanceChartCoin.HeaderText = "";
            this.ucWidgetBalanceChartCoin.Location = new Point(209, 693);
            this.ucWidgetBalanceChartCoin.Margin = new Padding(10);
            this.ucWidgetBalanceChartCoin.MoveControl = null;
            this.ucWidgetBalanceChartCoin.Name = "ucWidgetBalanceChartCoin";
            this.ucWidgetBalanceChartCoin.Padding = new Padding(1, 20, 1, 14);
            this.ucWidgetBalanceChartCoin.ShowCheckBox = false;
            this.ucWidgetBalanceChartCoin.ShowGear = false;
            this.ucWidgetBalanceChartCoin.Size = new Size(742, 85);
            this.ucWidgetBalanceChartCoin.TabIndex = 7;
            this.ucWidgetBalanceChartCoin.Tag = "Coin Distribution";
            this.ucWidgetBalanceChartCoin.CloseClicked += new EventHandler<EventArgs>(this.widget_CloseClicked);
            // 
            // pnlBalanceCoin
            // 
            this.pnlBalanceCoin.Dock = DockStyle.Fill;
            this.pnlBalanceCoin.Location = new Point(1, 76);
            this.pnlBalanceCoin.Name = "pnlBalanceCoin";
            this.pnlBalanceCoin.Size = new Size(740, 0);
            this.pnlBalanceCoin.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cbGroupClassification);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Location = new Point(1, 43);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new Padding(26, 0, 0, 0);
            this.panel1.Size = new Size(740, 28);
            this.panel1.TabIndex = 2;
            // 
            // cbGroupClassification
            // 
            this.cbGroupClassification.Appearance = Appearance.Button;
            this.cbGroupClassification.BoldFontOnCheck = false;
            this.cbGroupClassification.CheckBoxText = "Group Classification";
            this.cbGroupClassification.CheckStyle = swCheckBox.Style.Box;
            this.cbGroupClassification.Dock = DockStyle.Left;
            this.cbGroupClassification.FlatAppearance.BorderSize = 0;
            this.cbGroupClassification.FlatAppearance.CheckedBackColor = Color.White;
            this.cbGroupClassification.FlatAppearance.MouseDownBackColor = Color.White;
            this.cbGroupClassification.FlatStyle = FlatStyle.Flat;
            this.cbGroupClassification.HalfChecked = false;
            this.cbGroupClassification.LightColorFont = false;
            this.cbGroupClassification.Location = new Point(26, 0);
            this.cbGroupClassification.Name = "cbGroupClassification";
            this.cbGroupClassification.Size = new Size(151, 28);
            this.cbGroupClassification.TabIndex = 1;
            this.cbGroupClassification.UseVisualStyleBackColor = false;
            this.cbGroupClassification.CheckedChanged += new EventHandler(this.cbGroupClassification_CheckedChanged);
            // 
            // lblNoDataCoin
            // 
            this.lblNoDataCoin.Dock = DockStyle.Top;
            this.lblNoDataCoin.Font = new Font("Segoe UI", 14.25F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblNoDataCoin.ForeColor = Color.FromArgb(64, 64, 64);
            this.lblNoDataCoin.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblNoDataCoin.Location = new Point(1, 45);
            this.lblNoDataCoin.Name = "lblNoDataCoin";
            this.lblNoDataCoin.Size = new Size(740, 31);
            this.lblNoDataCoin.TabIndex = 34;
            this.lblNoDataCoin.Text = "Load account(s) to see data";
            this.lblNoDataCoin.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.lblRefreshCoin);
            this.panel3.Controls.Add(this.label7);
            this.panel3.Dock = DockStyle.Top;
            this.panel3.Location = new Point(1, 20);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(740, 25);
            this.panel3.TabIndex = 35;
            // 
            // lblRefreshCoin
            // 
            this.lblRefreshCoin.DisabledLinkColor = Color.DimGray;
            this.lblRefreshCoin.Dock = DockStyle.Right;
            this.lblRefreshCoin.HideInPrivacyMode = false;
            this.lblRefreshCoin.Image = ((Image)(resources.GetObject("lblRefreshCoin.Image")));
            this.lblRefreshCoin.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblRefreshCoin.LinkBehavior = LinkBehavior.HoverUnderline;
            this.lblRefreshCoin.Location = new Point(622, 0);
            this.lblRefreshCoin.Name = "lblRefreshCoin";
            this.lblRefreshCoin.PrivacyModeReplacementText = "***";
            this.lblRefreshCoin.Size = new Size(118, 25);
            this.lblRefreshCoin.TabIndex = 35;
            this.lblRefreshCoin.TabStop = true;
            this.lblRefreshCoin.Text = "Force Refresh";
            this.lblRefreshCoin.TextAlign = ContentAlignment.MiddleCenter;
            this.lblRefreshCoin.Click += new EventHandler(this.btnRefresh_Click);
            // 
            // label7
            // 
            this.label7.Dock = DockStyle.Left;
            this.label7.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.label7.ForeColor = Color.FromArgb(37, 86, 95);
            this.label7.ImageAlign = ContentAlignment.MiddleLeft;
            this.label7.Location = new Point(0, 0);
            this.label7.Name = "label7";
            this.label7.Padding = new Padding(10, 0, 0, 0);
            this.label7.Size = new Size(107, 25);
            this.label7.TabIndex = 32;
            this.label7.Text = "Coin Distribution";
            this.label7.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ucWidgetBalanceChartExchange
            // 
            this.ucWidgetBalanceChartExchange.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ucWidgetBalanceChartExchange.BackColor = Color.White;
            this.ucWidgetBalanceChartExchange.BorderColour = Color.White;
            this.ucWidgetBalanceChartExchange.BorderVisible = true;
            this.ucWidgetBalanceChartExchange.CheckBoxChecked = false;
            this.ucWidgetBalanceChartExchange.CheckBoxFont = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.ucWidgetBalanceChartExchange.CheckBoxText = "Show All";
            this.ucWidgetBalanceChartExchange.CloseAllowed = true;
            this.ucWidgetBalanceChartExchange.CloseForeColour = Color.FromArgb(37, 86, 95);
            this.ucWidgetBalanceChartExchange.CloseHoverColour = Color.FromArgb(136, 174, 208);
            this.ucWidgetBalanceChartExchange.Controls.Add(this.pnlBalanceExchange);
            this.ucWidgetBalanceChartExchange.Controls.Add(this.lblNoDataExchange);
            this.ucWidgetBalanceChartExchange.Controls.Add(this.panel4);
            this.ucWidgetBalanceChartExchange.Displayed = true;
            this.ucWidgetBalanceChartExchange.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            this.ucWidgetBalanceChartExchange.GripBackColour = Color.White;
            this.ucWidgetBalanceChartExchange.GripForeColour = Color.FromArgb(37, 86, 95);
            this.ucWidgetBalanceChartExchange.GripVisible = true;
            this.ucWidgetBalanceChartExchange.HeaderBackColour = Color.White;
            this.ucWidgetBalanceChartExchange.HeaderFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold, GraphicsUnit.Point);
            this.ucWidgetBalanceChartExchange.HeaderForeColour = Color.FromArgb(49, 91, 125);
            this.ucWidgetBalanceChartExchange.HeaderHeight = 19;
            this.ucWidgetBalanceChartExchange.HeaderLineColour = Color.White;
            this.ucWidgetBalanceChartExchange.HeaderLineVisible = true;
            this.ucWidgetBalanceChartExchange.HeaderText = "";
            this.ucWidgetBalanceChartExchange.Location = new Point(209, 183);
            this.ucWidgetBalanceChartExchange.Margin = new Padding(10);
            this.ucWidgetBalanceChartExchange.MoveControl = null;
            this.ucWidgetBalanceChartExchange.Name = "ucWidgetBalanceChartExchange";
            this.ucWidgetBalanceChartExchange.Padding = new Padding(1, 20, 1, 14);
            this.ucWidgetBalanceChartExchange.ShowCheckBox = false;
            this.ucWidgetBalanceChartExchange.ShowGear = false;
            this.ucWidgetBalanceChartExchange.Size = new Size(742, 85);
            this.ucWidgetBalanceChartExchange.TabIndex = 8;
            this.ucWidgetBalanceChartExchange.Tag = "Exchange Distribution";
            this.ucWidgetBalanceChartExchange.CloseClicked += new EventHandler<EventArgs>(this.widget_CloseClicked);
            // 
            // pnlBalanceExchange
            // 
            this.pnlBalanceExchange.Dock = DockStyle.Fill;
            this.pnlBalanceExchange.Location = new Point(1, 76);
            this.pnlBalanceExchange.Name = "pnlBalanceExchange";
            this.pnlBalanceExchange.Size = new Size(740, 0);
            this.pnlBalanceExchange.TabIndex = 0;
            // 
            // lblNoDataExchange
            // 
            this.lblNoDataExchange.Dock = DockStyle.Top;
            this.lblNoDataExchange.Font = new Font("Segoe UI", 14.25F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblNoDataExchange.ForeColor = Color.FromArgb(64, 64, 64);
            this.lblNoDataExchange.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblNoDataExchange.Location = new Point(1, 45);
            this.lblNoDataExchange.Name = "lblNoDataExchange";
            this.lblNoDataExchange.Size = new Size(740, 31);
            this.lblNoDataExchange.TabIndex = 33;
            this.lblNoDataExchange.Text = "Load account(s) to see data";
            this.lblNoDataExchange.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.lblRefreshExchange);
            this.panel4.Controls.Add(this.label6);
            this.panel4.Dock = DockStyle.Top;
            this.panel4.Location = new Point(1, 20);
            this.panel4.Name = "panel4";
            this.panel4.Size = new Size(740, 25);
            this.panel4.TabIndex = 36;
            // 
            // lblRefreshExchange
            // 
            this.lblRefreshExchange.DisabledLinkColor = Color.DimGray;
            this.lblRefreshExchange.Dock = DockStyle.Right;
            this.lblRefreshExchange.HideInPrivacyMode = false;
            this.lblRefreshExchange.Image = ((Image)(resources.GetObject("lblRefreshExchange.Image")));
            this.lblRefreshExchange.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblRefreshExchange.LinkBehavior = LinkBehavior.HoverUnderline;
            this.lblRefreshExchange.Location = new Point(622, 0);
            this.lblRefreshExchange.Name = "lblRefreshExchange";
            this.lblRefreshExchange.PrivacyModeReplacementText = "***";
            this.lblRefreshExchange.Size = new Size(118, 25);
            this.lblRefreshExchange.TabIndex = 34;
            this.lblRefreshExchange.TabStop = true;
            this.lblRefreshExchange.Text = "Force Refresh";
            this.lblRefreshExchange.TextAlign = ContentAlignment.MiddleCenter;
            this.lblRefreshExchange.Click += new EventHandler(this.btnRefresh_Click);
            // 
            // label6
            // 
            this.label6.Dock = DockStyle.Left;
            this.label6.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.label6.ForeColor = Color.FromArgb(37, 86, 95);
            this.label6.ImageAlign = ContentAlignment.MiddleLeft;
            this.label6.Location = new Point(0, 0);
            this.label6.Name = "label6";
            this.label6.Padding = new Padding(10, 0, 0, 0);
            this.label6.Size = new Size(134, 25);
            this.label6.TabIndex = 32;
            this.label6.Text = "Exchange Distribution";
            this.label6.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // frmSWDashboard
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.LightGray;
            this.ClientSize = new Size(1310, 707);
            this.Controls.Add(this.widContainer);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmSWDashboard";
            this.Padding = new Padding(2);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Portfolio Dashboard";
            this.Activated += new EventHandler(this.frmSWDashboard_Activated);
            this.FormClosing += new FormClosingEventHandler(this.frmSWDashboard_FormClosing);
            this.Load += new EventHandler(this.frmSWDashboard_Load);
            this.Enter += new EventHandler(this.frmSWDashboard_Enter);
            this.cmsDashboard.ResumeLayout(false);
            this.widContainer.ResumeLayout(false);
            this.ucEffectiveExposureCustom.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.ucEffectiveExposureByExchange.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ucEffectiveExposureByClassification.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.ucNotionalRisk.ResumeLayout(false);
            this.tpnlRiskMetric.ResumeLayout(false);
            this.tpnlRiskMetric.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.ucGeneralInfo.ResumeLayout(false);
            this.ucGeneralInfo.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ucBalance.ResumeLayout(false);
            this.ucBalance.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ucWidgetBalanceChartCoin.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.ucWidgetBalanceChartExchange.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion Designer
    }
}
