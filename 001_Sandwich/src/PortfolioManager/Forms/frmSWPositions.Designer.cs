namespace Sandwich.PortfolioManager.Forms
{
    partial class frmSWPositions
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSWPositions));
            Sandwich.CustomControls.AdvancedDataGridView.TableProperties tableProperties1 = new Sandwich.CustomControls.AdvancedDataGridView.TableProperties();
            swTableController1 = new Sandwich.CustomControls.AdvancedDataGridView.swTableController();
            swPositionsMainPositionsTable = new swPositionsTable();
            swTableHeader1 = new Sandwich.CustomControls.AdvancedDataGridView.swTableHeader();
            btnCloseWithAutomations = new Sandwich.CustomControls.swButton();
            btnClose = new Sandwich.CustomControls.swButton();
            lblTotalUPnL = new Sandwich.CustomControls.swLabel();
            swTableComponentContainer1 = new Sandwich.CustomControls.AdvancedDataGridView.swTableComponentContainer();
            swFilterCollectionPanel1 = new Sandwich.CustomControls.AdvancedDataGridView.swFilterCollectionPanel();
            swPositionSizePanel = new Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel();
            swFilterBetween1 = new Sandwich.CustomControls.AdvancedDataGridView.swFilterBetween();
            swLiqPerPanel = new Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel();
            swFilterLiquidation1 = new UI_Prototypes.QuickFilters.Filters.swFilterLiquidation();
            swExpiryPanel = new Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel();
            swFilterExpiry1 = new UI_Prototypes.QuickFilters.Filters.swFilterExpiry();
            swSidePanel = new Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel();
            swFilterSide1 = new UI_Prototypes.QuickFilters.Filters.swFilterSide();
            splitterCurrency = new System.Windows.Forms.Splitter();
            swCurrencyPanel = new Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel();
            swFilterCoin1 = new UI_Prototypes.QuickFilters.Filters.swFilterCoin();
            splitterAccount = new System.Windows.Forms.Splitter();
            swAccountsPanel = new Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel();
            swFilterAccount1 = new UI_Prototypes.QuickFilters.Filters.swFilterAccount();
            cmsClose = new System.Windows.Forms.ContextMenuStrip(components);
            miCloseSelected = new Sandwich.CustomControls.swToolStripMenuItem();
            miCloseBuys = new Sandwich.CustomControls.swToolStripMenuItem();
            miCloseSells = new Sandwich.CustomControls.swToolStripMenuItem();
            miCloseAll = new Sandwich.CustomControls.swToolStripMenuItem();
            cmsCloseWithAutomation = new System.Windows.Forms.ContextMenuStrip(components);
            miCloseSelectedWithAutomation = new Sandwich.CustomControls.swToolStripMenuItem();
            miCloseLongsWithAutomation = new Sandwich.CustomControls.swToolStripMenuItem();
            miCloseShortsWithAutomation = new Sandwich.CustomControls.swToolStripMenuItem();
            miCloseAllWithAutomation = new Sandwich.CustomControls.swToolStripMenuItem();
            lblSelectedUPnL = new Sandwich.CustomControls.swLabel();
            swTableHeader1.ContentsPanel.SuspendLayout();
            swTableHeader1.SuspendLayout();
            swTableComponentContainer1.SuspendLayout();
            swFilterCollectionPanel1.ContentsPanel.SuspendLayout();
            swFilterCollectionPanel1.SuspendLayout();
            swPositionSizePanel.ContentsPanel.SuspendLayout();
            swPositionSizePanel.SuspendLayout();
            swLiqPerPanel.ContentsPanel.SuspendLayout();
            swLiqPerPanel.SuspendLayout();
            swExpiryPanel.ContentsPanel.SuspendLayout();
            swExpiryPanel.SuspendLayout();
            swSidePanel.ContentsPanel.SuspendLayout();
            swSidePanel.SuspendLayout();
            swCurrencyPanel.ContentsPanel.SuspendLayout();
            swCurrencyPanel.SuspendLayout();
            swAccountsPanel.ContentsPanel.SuspendLayout();
            swAccountsPanel.SuspendLayout();
            cmsClose.SuspendLayout();
            cmsCloseWithAutomation.SuspendLayout();
            SuspendLayout();
            // 
            // swTableController1
            // 
            swTableController1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            swTableController1.ContentsPanel.Enabled = true;
            swTableController1.ContentsPanel.Location = new System.Drawing.Point(0, 45);
            swTableController1.ContentsPanel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swTableController1.ContentsPanel.Name = "ContentsPanel";
            swTableController1.ContentsPanel.Size = new System.Drawing.Size(40, 405);
            swTableController1.ContentsPanel.TabIndex = 2;
            swTableController1.Location = new System.Drawing.Point(12, 12);
            swTableController1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swTableController1.Name = "swTableController1";
            swTableController1.Size = new System.Drawing.Size(164, 450);
            swTableController1.TabIndex = 0;
            // 
            // swPositionsMainPositionsTable
            // 
            swPositionsMainPositionsTable.Location = new System.Drawing.Point(184, 63);
            swPositionsMainPositionsTable.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swPositionsMainPositionsTable.Name = "swPositionsMainPositionsTable";
            swPositionsMainPositionsTable.Size = new System.Drawing.Size(192, 196);
            swPositionsMainPositionsTable.TabIndex = 1;
            // 
            // swTableHeader1
            // 
            swTableHeader1.BackColor = System.Drawing.Color.FromArgb(37, 86, 95);
            swTableHeader1.ContentsPanel.Controls.Add(lblSelectedUPnL);
            swTableHeader1.ContentsPanel.Controls.Add(btnCloseWithAutomations);
            swTableHeader1.ContentsPanel.Controls.Add(btnClose);
            swTableHeader1.ContentsPanel.Controls.Add(lblTotalUPnL);
            swTableHeader1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            swTableHeader1.ContentsPanel.Enabled = true;
            swTableHeader1.ContentsPanel.Location = new System.Drawing.Point(312, 0);
            swTableHeader1.ContentsPanel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swTableHeader1.ContentsPanel.Name = "ContentsPanel";
            swTableHeader1.ContentsPanel.Size = new System.Drawing.Size(643, 45);
            swTableHeader1.ContentsPanel.TabIndex = 2;
            swTableHeader1.Font = new System.Drawing.Font("Segoe UI", 9F);
            swTableHeader1.GroupBoxBorderColor = System.Drawing.Color.FromArgb(45, 106, 115);
            swTableHeader1.GroupBoxPadding = 5;
            swTableHeader1.Location = new System.Drawing.Point(184, 12);
            swTableHeader1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swTableHeader1.Name = "swTableHeader1";
            swTableHeader1.Size = new System.Drawing.Size(955, 45);
            swTableHeader1.TabIndex = 2;
            // 
            // btnCloseWithAutomations
            // 
            btnCloseWithAutomations.BackColor = System.Drawing.Color.FromArgb(19, 54, 59);
            btnCloseWithAutomations.Dock = System.Windows.Forms.DockStyle.Left;
            btnCloseWithAutomations.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            btnCloseWithAutomations.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnCloseWithAutomations.Font = new System.Drawing.Font("Segoe UI", 9F);
            btnCloseWithAutomations.FontStyle = System.Drawing.FontStyle.Regular;
            btnCloseWithAutomations.Image = Sandwich.Properties.Resources.Shuttle_White;
            btnCloseWithAutomations.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnCloseWithAutomations.ImageDisabled = Sandwich.Properties.Resources.Cancel_Gray;
            btnCloseWithAutomations.Location = new System.Drawing.Point(153, 0);
            btnCloseWithAutomations.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnCloseWithAutomations.Name = "btnCloseWithAutomations";
            btnCloseWithAutomations.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            btnCloseWithAutomations.ShowBorder = false;
            btnCloseWithAutomations.Size = new System.Drawing.Size(201, 45);
            btnCloseWithAutomations.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            btnCloseWithAutomations.TabIndex = 17;
            btnCloseWithAutomations.Text = "Close With Automation  ▼";
            btnCloseWithAutomations.UseVisualStyleBackColor = false;
            btnCloseWithAutomations.Paint += btnClose_Paint;
            btnCloseWithAutomations.Click += btnClose_Click;
            // 
            // btnClose
            // 
            btnClose.BackColor = System.Drawing.Color.FromArgb(19, 54, 59);
            btnClose.Dock = System.Windows.Forms.DockStyle.Left;
            btnClose.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnClose.Font = new System.Drawing.Font("Segoe UI", 9F);
            btnClose.FontStyle = System.Drawing.FontStyle.Regular;
            btnClose.Image = (System.Drawing.Image)resources.GetObject("btnClose.Image");
            btnClose.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnClose.ImageDisabled = Sandwich.Properties.Resources.Cancel_Gray;
            btnClose.Location = new System.Drawing.Point(0, 0);
            btnClose.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnClose.Name = "btnClose";
            btnClose.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            btnClose.ShowBorder = false;
            btnClose.Size = new System.Drawing.Size(153, 45);
            btnClose.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            btnClose.TabIndex = 16;
            btnClose.Text = "Close Positions  ▼";
            btnClose.UseVisualStyleBackColor = false;
            btnClose.Paint += btnClose_Paint;
            btnClose.Click += btnClose_Click;
            // 
            // lblTotalUPnL
            // 
            lblTotalUPnL.Dock = System.Windows.Forms.DockStyle.Right;
            lblTotalUPnL.Font = new System.Drawing.Font("Segoe UI", 12F);
            lblTotalUPnL.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblTotalUPnL.HideInPrivacyMode = true;
            lblTotalUPnL.LabelType = Sandwich.CustomControls.swLabel.Type.SummaryData;
            lblTotalUPnL.Location = new System.Drawing.Point(418, 0);
            lblTotalUPnL.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblTotalUPnL.Name = "lblTotalUPnL";
            lblTotalUPnL.PrivacyModeReplacementText = "Total UPnL ≈ ***";
            lblTotalUPnL.Size = new System.Drawing.Size(225, 45);
            lblTotalUPnL.TabIndex = 1;
            lblTotalUPnL.Text = "Total UPnL ≈";
            lblTotalUPnL.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblTotalUPnL.WidgetLabelFontSize = 15F;
            // 
            // swTableComponentContainer1
            // 
            tableProperties1.ActionItemBackColor = System.Drawing.Color.LightGray;
            tableProperties1.ActionItemFont = new System.Drawing.Font("Segoe UI Semibold", 12F);
            tableProperties1.ActionItemForeColor = System.Drawing.Color.FromArgb(37, 86, 95);
            tableProperties1.ActionItemHeight = 40;
            tableProperties1.ActionItemWidth = 40;
            tableProperties1.BodyColor = System.Drawing.Color.FromArgb(230, 230, 230);
            tableProperties1.BodyPadding = 5;
            tableProperties1.FilterVisible = true;
            tableProperties1.HeaderBackColor = System.Drawing.Color.FromArgb(37, 86, 95);
            tableProperties1.HeaderFont = new System.Drawing.Font("Segoe UI Semibold", 12F);
            tableProperties1.HeaderForeColor = System.Drawing.Color.White;
            tableProperties1.HeaderHeight = 45;
            tableProperties1.HeaderText = "Toolbox";
            tableProperties1.SplitterBodyColor = System.Drawing.Color.LightGray;
            tableProperties1.SplitterCollapseWidth = 1;
            tableProperties1.SplitterExpandWidth = 5;
            tableProperties1.SplitterHeaderColor = System.Drawing.Color.FromArgb(30, 71, 79);
            tableProperties1.SplitterMinSize = 250;
            swTableComponentContainer1.Ats = tableProperties1;
            swTableComponentContainer1.Controls.Add(swFilterCollectionPanel1);
            swTableComponentContainer1.Controls.Add(swTableController1);
            swTableComponentContainer1.Controls.Add(swTableHeader1);
            swTableComponentContainer1.Controls.Add(swPositionsMainPositionsTable);
            swTableComponentContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            swTableComponentContainer1.Location = new System.Drawing.Point(0, 0);
            swTableComponentContainer1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swTableComponentContainer1.Name = "swTableComponentContainer1";
            swTableComponentContainer1.Size = new System.Drawing.Size(1405, 915);
            swTableComponentContainer1.TabIndex = 3;
            // 
            // swFilterCollectionPanel1
            // 
            swFilterCollectionPanel1.ContentsPanel.AutoScroll = true;
            swFilterCollectionPanel1.ContentsPanel.Controls.Add(swPositionSizePanel);
            swFilterCollectionPanel1.ContentsPanel.Controls.Add(swLiqPerPanel);
            swFilterCollectionPanel1.ContentsPanel.Controls.Add(swExpiryPanel);
            swFilterCollectionPanel1.ContentsPanel.Controls.Add(swSidePanel);
            swFilterCollectionPanel1.ContentsPanel.Controls.Add(splitterCurrency);
            swFilterCollectionPanel1.ContentsPanel.Controls.Add(swCurrencyPanel);
            swFilterCollectionPanel1.ContentsPanel.Controls.Add(splitterAccount);
            swFilterCollectionPanel1.ContentsPanel.Controls.Add(swAccountsPanel);
            swFilterCollectionPanel1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            swFilterCollectionPanel1.ContentsPanel.Enabled = true;
            swFilterCollectionPanel1.ContentsPanel.Location = new System.Drawing.Point(0, 27);
            swFilterCollectionPanel1.ContentsPanel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swFilterCollectionPanel1.ContentsPanel.Name = "ContentsPanel";
            swFilterCollectionPanel1.ContentsPanel.Size = new System.Drawing.Size(244, 695);
            swFilterCollectionPanel1.ContentsPanel.TabIndex = 1;
            swFilterCollectionPanel1.HeaderHeight = 27;
            swFilterCollectionPanel1.Location = new System.Drawing.Point(673, 63);
            swFilterCollectionPanel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swFilterCollectionPanel1.Name = "swFilterCollectionPanel1";
            swFilterCollectionPanel1.Size = new System.Drawing.Size(244, 722);
            swFilterCollectionPanel1.TabIndex = 3;
            // 
            // swPositionSizePanel
            // 
            swPositionSizePanel.ContentsPanel.Controls.Add(swFilterBetween1);
            swPositionSizePanel.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            swPositionSizePanel.ContentsPanel.Enabled = true;
            swPositionSizePanel.ContentsPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            swPositionSizePanel.ContentsPanel.Location = new System.Drawing.Point(0, 26);
            swPositionSizePanel.ContentsPanel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swPositionSizePanel.ContentsPanel.Name = "ContentsPanel";
            swPositionSizePanel.ContentsPanel.Size = new System.Drawing.Size(244, 27);
            swPositionSizePanel.ContentsPanel.TabIndex = 2;
            swPositionSizePanel.Dock = System.Windows.Forms.DockStyle.Top;
            swPositionSizePanel.IsCollapsed = true;
            swPositionSizePanel.Location = new System.Drawing.Point(0, 574);
            swPositionSizePanel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swPositionSizePanel.Name = "swPositionSizePanel";
            swPositionSizePanel.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            swPositionSizePanel.Size = new System.Drawing.Size(244, 53);
            swPositionSizePanel.Splitter = null;
            swPositionSizePanel.T_HeaderClearButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            swPositionSizePanel.T_HeaderExpandCollapseFont = new System.Drawing.Font("Segoe UI Symbol", 10F);
            swPositionSizePanel.T_HeaderTitleFont = new System.Drawing.Font("Segoe UI Semibold", 10F);
            swPositionSizePanel.TabIndex = 5;
            swPositionSizePanel.Title = "Position Size";
            swPositionSizePanel.ContainerCollapsed += swCollapsablePanel_Collapsed;
            // 
            // swFilterBetween1
            // 
            swFilterBetween1.DataPropertyName = "AbsoluteEntryQuantityInCurrentUserCurrency";
            swFilterBetween1.Dock = System.Windows.Forms.DockStyle.Fill;
            swFilterBetween1.Location = new System.Drawing.Point(0, 0);
            swFilterBetween1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swFilterBetween1.Name = "swFilterBetween1";
            swFilterBetween1.Size = new System.Drawing.Size(244, 27);
            swFilterBetween1.TabIndex = 4;
            // 
            // swLiqPerPanel
            // 
            swLiqPerPanel.ContentsPanel.Controls.Add(swFilterLiquidation1);
            swLiqPerPanel.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            swLiqPerPanel.ContentsPanel.Enabled = true;
            swLiqPerPanel.ContentsPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            swLiqPerPanel.ContentsPanel.Location = new System.Drawing.Point(0, 26);
            swLiqPerPanel.ContentsPanel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swLiqPerPanel.ContentsPanel.Name = "ContentsPanel";
            swLiqPerPanel.ContentsPanel.Size = new System.Drawing.Size(244, 74);
            swLiqPerPanel.ContentsPanel.TabIndex = 2;
            swLiqPerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            swLiqPerPanel.IsCollapsed = true;
            swLiqPerPanel.Location = new System.Drawing.Point(0, 474);
            swLiqPerPanel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swLiqPerPanel.Name = "swLiqPerPanel";
            swLiqPerPanel.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            swLiqPerPanel.Size = new System.Drawing.Size(244, 100);
            swLiqPerPanel.Splitter = null;
            swLiqPerPanel.T_HeaderClearButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            swLiqPerPanel.T_HeaderExpandCollapseFont = new System.Drawing.Font("Segoe UI Symbol", 10F);
            swLiqPerPanel.T_HeaderTitleFont = new System.Drawing.Font("Segoe UI Semibold", 10F);
            swLiqPerPanel.TabIndex = 4;
            swLiqPerPanel.Title = "Liquidation %";
            swLiqPerPanel.ContainerCollapsed += swCollapsablePanel_Collapsed;
            // 
            // swFilterLiquidation1
            // 
            swFilterLiquidation1.Dock = System.Windows.Forms.DockStyle.Fill;
            swFilterLiquidation1.LiqPercentPropName = "AbsoluteLiquidationPercentageFromMark";
            swFilterLiquidation1.Location = new System.Drawing.Point(0, 0);
            swFilterLiquidation1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swFilterLiquidation1.Name = "swFilterLiquidation1";
            swFilterLiquidation1.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            swFilterLiquidation1.Size = new System.Drawing.Size(244, 74);
            swFilterLiquidation1.TabIndex = 0;
            // 
            // swExpiryPanel
            // 
            swExpiryPanel.ContentsPanel.Controls.Add(swFilterExpiry1);
            swExpiryPanel.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            swExpiryPanel.ContentsPanel.Enabled = true;
            swExpiryPanel.ContentsPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            swExpiryPanel.ContentsPanel.Location = new System.Drawing.Point(0, 26);
            swExpiryPanel.ContentsPanel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swExpiryPanel.ContentsPanel.Name = "ContentsPanel";
            swExpiryPanel.ContentsPanel.Size = new System.Drawing.Size(244, 101);
            swExpiryPanel.ContentsPanel.TabIndex = 2;
            swExpiryPanel.Dock = System.Windows.Forms.DockStyle.Top;
            swExpiryPanel.IsCollapsed = true;
            swExpiryPanel.Location = new System.Drawing.Point(0, 347);
            swExpiryPanel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swExpiryPanel.Name = "swExpiryPanel";
            swExpiryPanel.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            swExpiryPanel.Size = new System.Drawing.Size(244, 127);
            swExpiryPanel.Splitter = null;
            swExpiryPanel.T_HeaderClearButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            swExpiryPanel.T_HeaderExpandCollapseFont = new System.Drawing.Font("Segoe UI Symbol", 10F);
            swExpiryPanel.T_HeaderTitleFont = new System.Drawing.Font("Segoe UI Semibold", 10F);
            swExpiryPanel.TabIndex = 3;
            swExpiryPanel.Title = "Expiry";
            swExpiryPanel.ContainerCollapsed += swCollapsablePanel_Collapsed;
            // 
            // swFilterExpiry1
            // 
            swFilterExpiry1.Dock = System.Windows.Forms.DockStyle.Fill;
            swFilterExpiry1.ExpiryPropInfo = "ExpiryDateTime";
            swFilterExpiry1.Location = new System.Drawing.Point(0, 0);
            swFilterExpiry1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swFilterExpiry1.Name = "swFilterExpiry1";
            swFilterExpiry1.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            swFilterExpiry1.Size = new System.Drawing.Size(244, 101);
            swFilterExpiry1.TabIndex = 0;
            // 
            // swSidePanel
            // 
            swSidePanel.ContentsPanel.Controls.Add(swFilterSide1);
            swSidePanel.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            swSidePanel.ContentsPanel.Enabled = true;
            swSidePanel.ContentsPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            swSidePanel.ContentsPanel.Location = new System.Drawing.Point(0, 26);
            swSidePanel.ContentsPanel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swSidePanel.ContentsPanel.Name = "ContentsPanel";
            swSidePanel.ContentsPanel.Size = new System.Drawing.Size(244, 51);
            swSidePanel.ContentsPanel.TabIndex = 2;
            swSidePanel.Dock = System.Windows.Forms.DockStyle.Top;
            swSidePanel.IsCollapsed = true;
            swSidePanel.Location = new System.Drawing.Point(0, 270);
            swSidePanel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swSidePanel.Name = "swSidePanel";
            swSidePanel.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            swSidePanel.Size = new System.Drawing.Size(244, 77);
            swSidePanel.Splitter = null;
            swSidePanel.T_HeaderClearButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            swSidePanel.T_HeaderExpandCollapseFont = new System.Drawing.Font("Segoe UI Symbol", 10F);
            swSidePanel.T_HeaderTitleFont = new System.Drawing.Font("Segoe UI Semibold", 10F);
            swSidePanel.TabIndex = 2;
            swSidePanel.Title = "Side";
            swSidePanel.ContainerCollapsed += swCollapsablePanel_Collapsed;
            // 
            // swFilterSide1
            // 
            swFilterSide1.Dock = System.Windows.Forms.DockStyle.Fill;
            swFilterSide1.Location = new System.Drawing.Point(0, 0);
            swFilterSide1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swFilterSide1.Name = "swFilterSide1";
            swFilterSide1.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            swFilterSide1.QuantityExchangePropName = "QuantityExchange";
            swFilterSide1.Size = new System.Drawing.Size(244, 51);
            swFilterSide1.TabIndex = 0;
            // 
            // splitterCurrency
            // 
            splitterCurrency.Dock = System.Windows.Forms.DockStyle.Top;
            splitterCurrency.Location = new System.Drawing.Point(0, 267);
            splitterCurrency.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            splitterCurrency.Name = "splitterCurrency";
            splitterCurrency.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            splitterCurrency.Size = new System.Drawing.Size(244, 3);
            splitterCurrency.TabIndex = 7;
            splitterCurrency.TabStop = false;
            // 
            // swCurrencyPanel
            // 
            swCurrencyPanel.ContentsPanel.Controls.Add(swFilterCoin1);
            swCurrencyPanel.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            swCurrencyPanel.ContentsPanel.Enabled = true;
            swCurrencyPanel.ContentsPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            swCurrencyPanel.ContentsPanel.Location = new System.Drawing.Point(0, 26);
            swCurrencyPanel.ContentsPanel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swCurrencyPanel.ContentsPanel.Name = "ContentsPanel";
            swCurrencyPanel.ContentsPanel.Size = new System.Drawing.Size(244, 97);
            swCurrencyPanel.ContentsPanel.TabIndex = 2;
            swCurrencyPanel.Dock = System.Windows.Forms.DockStyle.Top;
            swCurrencyPanel.IsCollapsed = true;
            swCurrencyPanel.Location = new System.Drawing.Point(0, 144);
            swCurrencyPanel.Name = "swCurrencyPanel";
            swCurrencyPanel.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            swCurrencyPanel.Size = new System.Drawing.Size(244, 123);
            swCurrencyPanel.Splitter = splitterCurrency;
            swCurrencyPanel.T_HeaderClearButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            swCurrencyPanel.T_HeaderExpandCollapseFont = new System.Drawing.Font("Segoe UI Symbol", 10F);
            swCurrencyPanel.T_HeaderTitleFont = new System.Drawing.Font("Segoe UI Semibold", 10F);
            swCurrencyPanel.TabIndex = 1;
            swCurrencyPanel.Title = "Base Currency";
            swCurrencyPanel.ContainerCollapsed += swCollapsablePanel_Collapsed;
            // 
            // swFilterCoin1
            // 
            swFilterCoin1.CategoryPropertyName = "";
            swFilterCoin1.DataPropertyName = "BaseCurrency";
            swFilterCoin1.Dock = System.Windows.Forms.DockStyle.Fill;
            swFilterCoin1.Location = new System.Drawing.Point(0, 0);
            swFilterCoin1.Name = "swFilterCoin1";
            swFilterCoin1.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            swFilterCoin1.Size = new System.Drawing.Size(244, 97);
            swFilterCoin1.SortPropertyName = "EntryQuantityInCurrentUserCurrency";
            swFilterCoin1.TabIndex = 0;
            // 
            // splitterAccount
            // 
            splitterAccount.Dock = System.Windows.Forms.DockStyle.Top;
            splitterAccount.Location = new System.Drawing.Point(0, 141);
            splitterAccount.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            splitterAccount.Name = "splitterAccount";
            splitterAccount.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            splitterAccount.Size = new System.Drawing.Size(244, 3);
            splitterAccount.TabIndex = 6;
            splitterAccount.TabStop = false;
            // 
            // swAccountsPanel
            // 
            swAccountsPanel.ContentsPanel.Controls.Add(swFilterAccount1);
            swAccountsPanel.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            swAccountsPanel.ContentsPanel.Enabled = true;
            swAccountsPanel.ContentsPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            swAccountsPanel.ContentsPanel.Location = new System.Drawing.Point(0, 26);
            swAccountsPanel.ContentsPanel.Name = "ContentsPanel";
            swAccountsPanel.ContentsPanel.Size = new System.Drawing.Size(244, 115);
            swAccountsPanel.ContentsPanel.TabIndex = 2;
            swAccountsPanel.Dock = System.Windows.Forms.DockStyle.Top;
            swAccountsPanel.IsCollapsed = true;
            swAccountsPanel.Location = new System.Drawing.Point(0, 0);
            swAccountsPanel.Name = "swAccountsPanel";
            swAccountsPanel.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            swAccountsPanel.Size = new System.Drawing.Size(244, 141);
            swAccountsPanel.Splitter = splitterAccount;
            swAccountsPanel.T_HeaderClearButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            swAccountsPanel.T_HeaderExpandCollapseFont = new System.Drawing.Font("Segoe UI Symbol", 10F);
            swAccountsPanel.T_HeaderTitleFont = new System.Drawing.Font("Segoe UI Semibold", 10F);
            swAccountsPanel.TabIndex = 0;
            swAccountsPanel.Title = "Accounts";
            swAccountsPanel.ContainerCollapsed += swCollapsablePanel_Collapsed;
            // 
            // swFilterAccount1
            // 
            swFilterAccount1.AccountDataPropertyName = "AccountName";
            swFilterAccount1.Dock = System.Windows.Forms.DockStyle.Fill;
            swFilterAccount1.ExchangeDataPropertyName = "ExchangeName";
            swFilterAccount1.KeyDataPropertyName = "ApiKeyUniqueId";
            swFilterAccount1.Location = new System.Drawing.Point(0, 0);
            swFilterAccount1.Name = "swFilterAccount1";
            swFilterAccount1.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            swFilterAccount1.Size = new System.Drawing.Size(244, 115);
            swFilterAccount1.TabIndex = 1;
            // 
            // cmsClose
            // 
            cmsClose.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { miCloseSelected, miCloseBuys, miCloseSells, miCloseAll });
            cmsClose.Name = "cmsClose";
            cmsClose.Size = new System.Drawing.Size(119, 124);
            cmsClose.VisibleChanged += cmsClose_VisibleChanged;
            // 
            // miCloseSelected
            // 
            miCloseSelected.CentreImage = false;
            miCloseSelected.Image = (System.Drawing.Image)resources.GetObject("miCloseSelected.Image");
            miCloseSelected.ImageDisabled = null;
            miCloseSelected.Name = "miCloseSelected";
            miCloseSelected.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miCloseSelected.RightText = null;
            miCloseSelected.RightTextSelected = null;
            miCloseSelected.Size = new System.Drawing.Size(118, 30);
            miCloseSelected.Text = "Selected";
            miCloseSelected.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miCloseBuys
            // 
            miCloseBuys.CentreImage = false;
            miCloseBuys.Image = (System.Drawing.Image)resources.GetObject("miCloseBuys.Image");
            miCloseBuys.ImageDisabled = null;
            miCloseBuys.Name = "miCloseBuys";
            miCloseBuys.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miCloseBuys.RightText = null;
            miCloseBuys.RightTextSelected = null;
            miCloseBuys.Size = new System.Drawing.Size(118, 30);
            miCloseBuys.Text = "Longs";
            miCloseBuys.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miCloseSells
            // 
            miCloseSells.CentreImage = false;
            miCloseSells.Image = (System.Drawing.Image)resources.GetObject("miCloseSells.Image");
            miCloseSells.ImageDisabled = null;
            miCloseSells.Name = "miCloseSells";
            miCloseSells.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miCloseSells.RightText = null;
            miCloseSells.RightTextSelected = null;
            miCloseSells.Size = new System.Drawing.Size(118, 30);
            miCloseSells.Text = "Shorts";
            miCloseSells.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miCloseAll
            // 
            miCloseAll.CentreImage = false;
            miCloseAll.Image = (System.Drawing.Image)resources.GetObject("miCloseAll.Image");
            miCloseAll.ImageDisabled = null;
            miCloseAll.Name = "miCloseAll";
            miCloseAll.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miCloseAll.RightText = null;
            miCloseAll.RightTextSelected = null;
            miCloseAll.Size = new System.Drawing.Size(118, 30);
            miCloseAll.Text = "All";
            miCloseAll.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmsCloseWithAutomation
            // 
            cmsCloseWithAutomation.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { miCloseSelectedWithAutomation, miCloseLongsWithAutomation, miCloseShortsWithAutomation, miCloseAllWithAutomation });
            cmsCloseWithAutomation.Name = "cmsClose";
            cmsCloseWithAutomation.Size = new System.Drawing.Size(119, 124);
            cmsCloseWithAutomation.VisibleChanged += cmsClose_VisibleChanged;
            // 
            // miCloseSelectedWithAutomation
            // 
            miCloseSelectedWithAutomation.CentreImage = false;
            miCloseSelectedWithAutomation.Image = (System.Drawing.Image)resources.GetObject("miCloseSelectedWithAutomation.Image");
            miCloseSelectedWithAutomation.ImageDisabled = null;
            miCloseSelectedWithAutomation.Name = "miCloseSelectedWithAutomation";
            miCloseSelectedWithAutomation.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miCloseSelectedWithAutomation.RightText = null;
            miCloseSelectedWithAutomation.RightTextSelected = null;
            miCloseSelectedWithAutomation.Size = new System.Drawing.Size(118, 30);
            miCloseSelectedWithAutomation.Text = "Selected";
            miCloseSelectedWithAutomation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miCloseLongsWithAutomation
            // 
            miCloseLongsWithAutomation.CentreImage = false;
            miCloseLongsWithAutomation.Image = (System.Drawing.Image)resources.GetObject("miCloseLongsWithAutomation.Image");
            miCloseLongsWithAutomation.ImageDisabled = null;
            miCloseLongsWithAutomation.Name = "miCloseLongsWithAutomation";
            miCloseLongsWithAutomation.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miCloseLongsWithAutomation.RightText = null;
            miCloseLongsWithAutomation.RightTextSelected = null;
            miCloseLongsWithAutomation.Size = new System.Drawing.Size(118, 30);
            miCloseLongsWithAutomation.Text = "Longs";
            miCloseLongsWithAutomation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miCloseShortsWithAutomation
            // 
            miCloseShortsWithAutomation.CentreImage = false;
            miCloseShortsWithAutomation.Image = (System.Drawing.Image)resources.GetObject("miCloseShortsWithAutomation.Image");
            miCloseShortsWithAutomation.ImageDisabled = null;
            miCloseShortsWithAutomation.Name = "miCloseShortsWithAutomation";
            miCloseShortsWithAutomation.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miCloseShortsWithAutomation.RightText = null;
            miCloseShortsWithAutomation.RightTextSelected = null;
            miCloseShortsWithAutomation.Size = new System.Drawing.Size(118, 30);
            miCloseShortsWithAutomation.Text = "Shorts";
            miCloseShortsWithAutomation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miCloseAllWithAutomation
            // 
            miCloseAllWithAutomation.CentreImage = false;
            miCloseAllWithAutomation.Image = (System.Drawing.Image)resources.GetObject("miCloseAllWithAutomation.Image");
            miCloseAllWithAutomation.ImageDisabled = null;
            miCloseAllWithAutomation.Name = "miCloseAllWithAutomation";
            miCloseAllWithAutomation.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miCloseAllWithAutomation.RightText = null;
            miCloseAllWithAutomation.RightTextSelected = null;
            miCloseAllWithAutomation.Size = new System.Drawing.Size(118, 30);
            miCloseAllWithAutomation.Text = "All";
            miCloseAllWithAutomation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSelectedUPnL
            // 
            lblSelectedUPnL.Dock = System.Windows.Forms.DockStyle.Right;
            lblSelectedUPnL.Font = new System.Drawing.Font("Segoe UI", 12F);
            lblSelectedUPnL.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblSelectedUPnL.HideInPrivacyMode = true;
            lblSelectedUPnL.LabelType = Sandwich.CustomControls.swLabel.Type.SummaryData;
            lblSelectedUPnL.Location = new System.Drawing.Point(193, 0);
            lblSelectedUPnL.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblSelectedUPnL.Name = "lblSelectedUPnL";
            lblSelectedUPnL.PrivacyModeReplacementText = "Selected UPnL ≈ ***";
            lblSelectedUPnL.Size = new System.Drawing.Size(225, 45);
            lblSelectedUPnL.TabIndex = 18;
            lblSelectedUPnL.Text = "Selected UPnL ≈";
            lblSelectedUPnL.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblSelectedUPnL.WidgetLabelFontSize = 15F;
            // 
            // frmSWPositions
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1405, 915);
            Controls.Add(swTableComponentContainer1);
            Font = new System.Drawing.Font("Segoe UI", 9F);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            Name = "frmSWPositions";
            ShowIcon = false;
            Text = "Positions";
            FormClosing += frmSWPositions_FormClosing;
            Load += frmSWPositions_Load;
            swTableHeader1.ContentsPanel.ResumeLayout(false);
            swTableHeader1.ResumeLayout(false);
            swTableHeader1.PerformLayout();
            swTableComponentContainer1.ResumeLayout(false);
            swFilterCollectionPanel1.ContentsPanel.ResumeLayout(false);
            swFilterCollectionPanel1.ResumeLayout(false);
            swPositionSizePanel.ContentsPanel.ResumeLayout(false);
            swPositionSizePanel.ResumeLayout(false);
            swLiqPerPanel.ContentsPanel.ResumeLayout(false);
            swLiqPerPanel.ResumeLayout(false);
            swExpiryPanel.ContentsPanel.ResumeLayout(false);
            swExpiryPanel.ResumeLayout(false);
            swSidePanel.ContentsPanel.ResumeLayout(false);
            swSidePanel.ResumeLayout(false);
            swCurrencyPanel.ContentsPanel.ResumeLayout(false);
            swCurrencyPanel.ResumeLayout(false);
            swAccountsPanel.ContentsPanel.ResumeLayout(false);
            swAccountsPanel.ResumeLayout(false);
            cmsClose.ResumeLayout(false);
            cmsCloseWithAutomation.ResumeLayout(false);
            ResumeLayout(false);
        }

        private Sandwich.CustomControls.AdvancedDataGridView.swTableController swTableController1;
        private swPositionsTable swPositionsMainPositionsTable;
        private Sandwich.CustomControls.AdvancedDataGridView.swTableHeader swTableHeader1;
        private Sandwich.CustomControls.AdvancedDataGridView.swTableComponentContainer swTableComponentContainer1;
        private Sandwich.CustomControls.swLabel lblTotalUPnL;
        private Sandwich.CustomControls.AdvancedDataGridView.swFilterCollectionPanel swFilterCollectionPanel1;
        private Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel swSidePanel;
        private Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel swCollapsablePanel2;
        private UI_Prototypes.QuickFilters.Filters.swFilterCoin swFilterCoin1;
        private UI_Prototypes.QuickFilters.Filters.swFilterSide swFilterSide1;
        private Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel swCurrencyPanel;
        private Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel swAccountsPanel;
        private UI_Prototypes.QuickFilters.Filters.swFilterAccount swFilterAccount1;
        private Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel swExpiryPanel;
        private UI_Prototypes.QuickFilters.Filters.swFilterExpiry swFilterExpiry1;
        private Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel swLiqPerPanel;
        private UI_Prototypes.QuickFilters.Filters.swFilterLiquidation swFilterLiquidation1;
        private Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel swPositionSizePanel;
        private Sandwich.CustomControls.AdvancedDataGridView.swFilterBetween swFilterBetween1;
        private System.Windows.Forms.Splitter splitterAccount;
        private System.Windows.Forms.Splitter splitterCurrency;
        private Sandwich.CustomControls.swButton btnClose;
        private System.Windows.Forms.ContextMenuStrip cmsClose;
        private Sandwich.CustomControls.swToolStripMenuItem miCloseSelected;
        private Sandwich.CustomControls.swToolStripMenuItem miCloseAll;
        private Sandwich.CustomControls.swToolStripMenuItem miCloseBuys;
        private Sandwich.CustomControls.swToolStripMenuItem miCloseSells;
        private Sandwich.CustomControls.swButton btnCloseWithAutomations;
        private System.Windows.Forms.ContextMenuStrip cmsCloseWithAutomation;
        private Sandwich.CustomControls.swToolStripMenuItem miCloseSelectedWithAutomation;
        private Sandwich.CustomControls.swToolStripMenuItem miCloseLongsWithAutomation;
        private Sandwich.CustomControls.swToolStripMenuItem miCloseShortsWithAutomation;
        private Sandwich.CustomControls.swToolStripMenuItem miCloseAllWithAutomation;
        private Sandwich.CustomControls.swLabel lblSelectedUPnL;
    }
}
