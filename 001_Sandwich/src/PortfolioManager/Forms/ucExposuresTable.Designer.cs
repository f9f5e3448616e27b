using System.Windows.Forms;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.CustomControls.AdvancedDataGridView.Filters;
using Sandwich.Forms;
using Sandwich.Properties;
using UI_Prototypes.QuickFilters.Filters;

namespace Sandwich.PortfolioManager.Forms
{
    partial class ucExposuresTable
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
            if (disposing)
            {
                UserSettings.Instance.OnSettingsChanged -= Instance_OnSettingsChanged;
                UserSettings.Instance.PropertyChanged -= Instance_PropertyChanged;
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            TableProperties tableProperties1 = new TableProperties();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucExposuresTable));
            swTableComponentContainer1 = new swTableComponentContainer();
            swTableViewSelector1 = new swTableViewSelector();
            swExposuresTable1 = new swExposuresTable();
            swFilterCollectionPanel1 = new swFilterCollectionPanel();
            swCollapsablePanel1 = new swCollapsablePanel();
            swFilterBalancePosition1 = new swFilterBalancePosition();
            swCollapsablePanel2 = new swCollapsablePanel();
            swFilterClassification1 = new swFilterClassification();
            swSidePanel = new swCollapsablePanel();
            swFilterSide1 = new swFilterSide();
            splitterCurrency = new Splitter();
            swCurrencyPanel = new swCollapsablePanel();
            swFilterCoin1 = new swFilterCoin();
            splitterAccount = new Splitter();
            swAccountsPanel = new swCollapsablePanel();
            swFilterAccount1 = new swFilterAccount();
            pnlHideDust = new Panel();
            swFilter_HideDust1 = new swFilter_HideDust();
            swTableHeader1 = new swTableHeader();
            ucCBHideDust = new CustomControls.swCheckBox();
            swTableController1 = new swTableController();
            swBtnExposureInfo = new swTableControllerButton();
            swBtnView = new swTableControllerButton();
            swTableComponentContainer1.SuspendLayout();
            swFilterCollectionPanel1.ContentsPanel.SuspendLayout();
            swFilterCollectionPanel1.SuspendLayout();
            swCollapsablePanel1.ContentsPanel.SuspendLayout();
            swCollapsablePanel1.SuspendLayout();
            swCollapsablePanel2.ContentsPanel.SuspendLayout();
            swCollapsablePanel2.SuspendLayout();
            swSidePanel.ContentsPanel.SuspendLayout();
            swSidePanel.SuspendLayout();
            swCurrencyPanel.ContentsPanel.SuspendLayout();
            swCurrencyPanel.SuspendLayout();
            swAccountsPanel.ContentsPanel.SuspendLayout();
            swAccountsPanel.SuspendLayout();
            pnlHideDust.SuspendLayout();
            swTableHeader1.ContentsPanel.SuspendLayout();
            swTableHeader1.SuspendLayout();
            swTableController1.ContentsPanel.SuspendLayout();
            SuspendLayout();
            // 
            // swTableComponentContainer1
            // 
            tableProperties1.ActionItemBackColor = System.Drawing.Color.FromArgb(210, 40, 210);
            tableProperties1.ActionItemFont = new System.Drawing.Font("Segoe UI Semibold", 12F);
            tableProperties1.ActionItemForeColor = System.Drawing.Color.FromArgb(210, 40, 210);
            tableProperties1.ActionItemHeight = 40;
            tableProperties1.ActionItemWidth = 40;
            tableProperties1.BodyColor = System.Drawing.Color.FromArgb(210, 40, 210);
            tableProperties1.BodyPadding = 5;
            tableProperties1.FilterVisible = true;
            tableProperties1.HeaderBackColor = System.Drawing.Color.FromArgb(210, 40, 210);
            tableProperties1.HeaderFont = new System.Drawing.Font("Segoe UI Semibold", 12F);
            tableProperties1.HeaderForeColor = System.Drawing.Color.FromArgb(210, 40, 210);
            tableProperties1.HeaderHeight = 45;
            tableProperties1.HeaderText = "Toolbox";
            tableProperties1.SplitterBodyColor = System.Drawing.Color.FromArgb(210, 40, 210);
            tableProperties1.SplitterCollapseWidth = 1;
            tableProperties1.SplitterExpandWidth = 5;
            tableProperties1.SplitterHeaderColor = System.Drawing.Color.FromArgb(210, 40, 210);
            tableProperties1.SplitterMinSize = 250;
            swTableComponentContainer1.Ats = tableProperties1;
            swTableComponentContainer1.Controls.Add(swTableViewSelector1);
            swTableComponentContainer1.Controls.Add(swExposuresTable1);
            swTableComponentContainer1.Controls.Add(swFilterCollectionPanel1);
            swTableComponentContainer1.Controls.Add(swTableHeader1);
            swTableComponentContainer1.Controls.Add(swTableController1);
            swTableComponentContainer1.Dock = DockStyle.Fill;
            swTableComponentContainer1.Location = new System.Drawing.Point(0, 0);
            swTableComponentContainer1.Margin = new Padding(4, 3, 4, 3);
            swTableComponentContainer1.Name = "swTableComponentContainer1";
            swTableComponentContainer1.Size = new System.Drawing.Size(1066, 603);
            swTableComponentContainer1.TabIndex = 1;
            // 
            // swTableViewSelector1
            // 
            swTableViewSelector1.Location = new System.Drawing.Point(255, 337);
            swTableViewSelector1.Margin = new Padding(4, 3, 4, 3);
            swTableViewSelector1.Name = "swTableViewSelector1";
            swTableViewSelector1.Size = new System.Drawing.Size(210, 223);
            swTableViewSelector1.TabIndex = 5;
            // 
            // swExposuresTable1
            // 
            swExposuresTable1.Location = new System.Drawing.Point(255, 118);
            swExposuresTable1.Margin = new Padding(4, 3, 4, 3);
            swExposuresTable1.Name = "swExposuresTable1";
            swExposuresTable1.Size = new System.Drawing.Size(150, 150);
            swExposuresTable1.TabIndex = 4;
            // 
            // swFilterCollectionPanel1
            // 
            // 
            // swFilterCollectionPanel1.ContentsPanel
            // 
            swFilterCollectionPanel1.ContentsPanel.AutoScroll = true;
            swFilterCollectionPanel1.ContentsPanel.Controls.Add(swCollapsablePanel1);
            swFilterCollectionPanel1.ContentsPanel.Controls.Add(swCollapsablePanel2);
            swFilterCollectionPanel1.ContentsPanel.Controls.Add(swSidePanel);
            swFilterCollectionPanel1.ContentsPanel.Controls.Add(splitterCurrency);
            swFilterCollectionPanel1.ContentsPanel.Controls.Add(swCurrencyPanel);
            swFilterCollectionPanel1.ContentsPanel.Controls.Add(splitterAccount);
            swFilterCollectionPanel1.ContentsPanel.Controls.Add(swAccountsPanel);
            swFilterCollectionPanel1.ContentsPanel.Controls.Add(pnlHideDust);
            swFilterCollectionPanel1.ContentsPanel.Dock = DockStyle.Fill;
            swFilterCollectionPanel1.ContentsPanel.Enabled = true;
            swFilterCollectionPanel1.ContentsPanel.Location = new System.Drawing.Point(0, 27);
            swFilterCollectionPanel1.ContentsPanel.Margin = new Padding(4, 3, 4, 3);
            swFilterCollectionPanel1.ContentsPanel.Name = "ContentsPanel";
            swFilterCollectionPanel1.ContentsPanel.Size = new System.Drawing.Size(244, 623);
            swFilterCollectionPanel1.ContentsPanel.TabIndex = 1;
            swFilterCollectionPanel1.HeaderHeight = 27;
            swFilterCollectionPanel1.Location = new System.Drawing.Point(507, 92);
            swFilterCollectionPanel1.Margin = new Padding(4, 3, 4, 3);
            swFilterCollectionPanel1.Name = "swFilterCollectionPanel1";
            swFilterCollectionPanel1.Size = new System.Drawing.Size(244, 650);
            swFilterCollectionPanel1.TabIndex = 3;
            // 
            // swCollapsablePanel1
            // 
            // 
            // swCollapsablePanel1.ContentsPanel
            // 
            swCollapsablePanel1.ContentsPanel.Controls.Add(swFilterBalancePosition1);
            swCollapsablePanel1.ContentsPanel.Dock = DockStyle.Fill;
            swCollapsablePanel1.ContentsPanel.Enabled = true;
            swCollapsablePanel1.ContentsPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            swCollapsablePanel1.ContentsPanel.Location = new System.Drawing.Point(0, 26);
            swCollapsablePanel1.ContentsPanel.Margin = new Padding(4, 3, 4, 3);
            swCollapsablePanel1.ContentsPanel.Name = "ContentsPanel";
            swCollapsablePanel1.ContentsPanel.Size = new System.Drawing.Size(244, 51);
            swCollapsablePanel1.ContentsPanel.TabIndex = 2;
            swCollapsablePanel1.Dock = DockStyle.Top;
            swCollapsablePanel1.IsCollapsed = true;
            swCollapsablePanel1.Location = new System.Drawing.Point(0, 465);
            swCollapsablePanel1.Margin = new Padding(4, 3, 4, 3);
            swCollapsablePanel1.Name = "swCollapsablePanel1";
            swCollapsablePanel1.Padding = new Padding(0, 1, 0, 0);
            swCollapsablePanel1.Size = new System.Drawing.Size(244, 77);
            swCollapsablePanel1.Splitter = null;
            swCollapsablePanel1.T_HeaderClearButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            swCollapsablePanel1.T_HeaderExpandCollapseFont = new System.Drawing.Font("Segoe UI Symbol", 10F);
            swCollapsablePanel1.T_HeaderTitleFont = new System.Drawing.Font("Segoe UI Semibold", 10F);
            swCollapsablePanel1.TabIndex = 10;
            swCollapsablePanel1.Title = "Balance/Position";
            // 
            // swFilterBalancePosition1
            // 
            swFilterBalancePosition1.Dock = DockStyle.Fill;
            swFilterBalancePosition1.Location = new System.Drawing.Point(0, 0);
            swFilterBalancePosition1.Margin = new Padding(4, 3, 4, 3);
            swFilterBalancePosition1.Name = "swFilterBalancePosition1";
            swFilterBalancePosition1.PropertyName = "DataType";
            swFilterBalancePosition1.Size = new System.Drawing.Size(244, 51);
            swFilterBalancePosition1.TabIndex = 0;
            // 
            // swCollapsablePanel2
            // 
            // 
            // swCollapsablePanel2.ContentsPanel
            // 
            swCollapsablePanel2.ContentsPanel.Controls.Add(swFilterClassification1);
            swCollapsablePanel2.ContentsPanel.Dock = DockStyle.Fill;
            swCollapsablePanel2.ContentsPanel.Enabled = true;
            swCollapsablePanel2.ContentsPanel.Location = new System.Drawing.Point(0, 26);
            swCollapsablePanel2.ContentsPanel.Margin = new Padding(4, 3, 4, 3);
            swCollapsablePanel2.ContentsPanel.Name = "ContentsPanel";
            swCollapsablePanel2.ContentsPanel.Size = new System.Drawing.Size(244, 154);
            swCollapsablePanel2.ContentsPanel.TabIndex = 2;
            swCollapsablePanel2.Dock = DockStyle.Top;
            swCollapsablePanel2.IsCollapsed = true;
            swCollapsablePanel2.Location = new System.Drawing.Point(0, 285);
            swCollapsablePanel2.Margin = new Padding(4, 3, 4, 3);
            swCollapsablePanel2.Name = "swCollapsablePanel2";
            swCollapsablePanel2.Padding = new Padding(0, 1, 0, 0);
            swCollapsablePanel2.Size = new System.Drawing.Size(244, 180);
            swCollapsablePanel2.Splitter = null;
            swCollapsablePanel2.T_HeaderClearButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            swCollapsablePanel2.T_HeaderExpandCollapseFont = new System.Drawing.Font("Segoe UI Symbol", 10F);
            swCollapsablePanel2.T_HeaderTitleFont = new System.Drawing.Font("Segoe UI Semibold", 10F);
            swCollapsablePanel2.TabIndex = 11;
            swCollapsablePanel2.Title = "Classification";
            // 
            // swFilterClassification1
            // 
            swFilterClassification1.DataPropertyName = "Classification";
            swFilterClassification1.Dock = DockStyle.Fill;
            swFilterClassification1.Location = new System.Drawing.Point(0, 0);
            swFilterClassification1.Margin = new Padding(4, 3, 4, 3);
            swFilterClassification1.Name = "swFilterClassification1";
            swFilterClassification1.Size = new System.Drawing.Size(244, 154);
            swFilterClassification1.TabIndex = 0;
            // 
            // swSidePanel
            // 
            // 
            // swSidePanel.ContentsPanel
            // 
            swSidePanel.ContentsPanel.Controls.Add(swFilterSide1);
            swSidePanel.ContentsPanel.Dock = DockStyle.Fill;
            swSidePanel.ContentsPanel.Enabled = true;
            swSidePanel.ContentsPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            swSidePanel.ContentsPanel.Location = new System.Drawing.Point(0, 26);
            swSidePanel.ContentsPanel.Margin = new Padding(4, 3, 4, 3);
            swSidePanel.ContentsPanel.Name = "ContentsPanel";
            swSidePanel.ContentsPanel.Size = new System.Drawing.Size(244, 51);
            swSidePanel.ContentsPanel.TabIndex = 2;
            swSidePanel.Dock = DockStyle.Top;
            swSidePanel.IsCollapsed = true;
            swSidePanel.Location = new System.Drawing.Point(0, 208);
            swSidePanel.Margin = new Padding(4, 3, 4, 3);
            swSidePanel.Name = "swSidePanel";
            swSidePanel.Padding = new Padding(0, 1, 0, 0);
            swSidePanel.Size = new System.Drawing.Size(244, 77);
            swSidePanel.Splitter = null;
            swSidePanel.TabIndex = 5;
            swSidePanel.Title = "Position Side";
            swSidePanel.T_HeaderClearButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            swSidePanel.T_HeaderExpandCollapseFont = new System.Drawing.Font("Segoe UI Symbol", 10F);
            swSidePanel.T_HeaderTitleFont = new System.Drawing.Font("Segoe UI Semibold", 10F);
            // 
            // swFilterSide1
            // 
            swFilterSide1.Dock = DockStyle.Fill;
            swFilterSide1.Location = new System.Drawing.Point(0, 0);
            swFilterSide1.Margin = new Padding(4, 3, 4, 3);
            swFilterSide1.Name = "swFilterSide1";
            swFilterSide1.QuantityExchangePropName = "EE_FromPositions";
            swFilterSide1.Size = new System.Drawing.Size(244, 51);
            swFilterSide1.TabIndex = 0;
            // 
            // splitterCurrency
            // 
            splitterCurrency.Dock = DockStyle.Top;
            splitterCurrency.Location = new System.Drawing.Point(0, 205);
            splitterCurrency.Margin = new Padding(4, 3, 4, 3);
            splitterCurrency.Name = "splitterCurrency";
            splitterCurrency.Padding = new Padding(10, 0, 10, 0);
            splitterCurrency.Size = new System.Drawing.Size(244, 3);
            splitterCurrency.TabIndex = 8;
            splitterCurrency.TabStop = false;
            // 
            // swCurrencyPanel
            // 
            // 
            // swCurrencyPanel.ContentsPanel
            // 
            swCurrencyPanel.ContentsPanel.Controls.Add(swFilterCoin1);
            swCurrencyPanel.ContentsPanel.Dock = DockStyle.Fill;
            swCurrencyPanel.ContentsPanel.Enabled = true;
            swCurrencyPanel.ContentsPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            swCurrencyPanel.ContentsPanel.Location = new System.Drawing.Point(0, 26);
            swCurrencyPanel.ContentsPanel.Margin = new Padding(4, 3, 4, 3);
            swCurrencyPanel.ContentsPanel.Name = "ContentsPanel";
            swCurrencyPanel.ContentsPanel.Size = new System.Drawing.Size(244, 55);
            swCurrencyPanel.ContentsPanel.TabIndex = 2;
            swCurrencyPanel.Dock = DockStyle.Top;
            swCurrencyPanel.IsCollapsed = true;
            swCurrencyPanel.Location = new System.Drawing.Point(0, 124);
            swCurrencyPanel.Margin = new Padding(4, 3, 4, 3);
            swCurrencyPanel.Name = "swCurrencyPanel";
            swCurrencyPanel.Padding = new Padding(0, 1, 0, 0);
            swCurrencyPanel.Size = new System.Drawing.Size(244, 81);
            swCurrencyPanel.Splitter = splitterCurrency;
            swCurrencyPanel.TabIndex = 4;
            swCurrencyPanel.Title = "Coin";
            swCurrencyPanel.T_HeaderClearButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            swCurrencyPanel.T_HeaderExpandCollapseFont = new System.Drawing.Font("Segoe UI Symbol", 10F);
            swCurrencyPanel.T_HeaderTitleFont = new System.Drawing.Font("Segoe UI Semibold", 10F);
            swCurrencyPanel.ContainerCollapsed += swCollapsablePanel_Collapsed;
            // 
            // swFilterCoin1
            // 
            swFilterCoin1.CategoryPropertyName = "Classification";
            swFilterCoin1.DataPropertyName = "Coin";
            swFilterCoin1.Dock = DockStyle.Fill;
            swFilterCoin1.Location = new System.Drawing.Point(0, 0);
            swFilterCoin1.Margin = new Padding(4, 3, 4, 3);
            swFilterCoin1.Name = "swFilterCoin1";
            swFilterCoin1.Size = new System.Drawing.Size(244, 55);
            swFilterCoin1.SortPropertyName = "Effective_Exposure_UC";
            swFilterCoin1.TabIndex = 0;
            // 
            // splitterAccount
            // 
            splitterAccount.Dock = DockStyle.Top;
            splitterAccount.Location = new System.Drawing.Point(0, 121);
            splitterAccount.Margin = new Padding(4, 3, 4, 3);
            splitterAccount.Name = "splitterAccount";
            splitterAccount.Padding = new Padding(10, 0, 10, 0);
            splitterAccount.Size = new System.Drawing.Size(244, 3);
            splitterAccount.TabIndex = 7;
            splitterAccount.TabStop = false;
            // 
            // swAccountsPanel
            // 
            // 
            // swAccountsPanel.ContentsPanel
            // 
            swAccountsPanel.ContentsPanel.Controls.Add(swFilterAccount1);
            swAccountsPanel.ContentsPanel.Dock = DockStyle.Fill;
            swAccountsPanel.ContentsPanel.Enabled = true;
            swAccountsPanel.ContentsPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            swAccountsPanel.ContentsPanel.Location = new System.Drawing.Point(0, 26);
            swAccountsPanel.ContentsPanel.Margin = new Padding(4, 3, 4, 3);
            swAccountsPanel.ContentsPanel.Name = "ContentsPanel";
            swAccountsPanel.ContentsPanel.Size = new System.Drawing.Size(244, 71);
            swAccountsPanel.ContentsPanel.TabIndex = 2;
            swAccountsPanel.Dock = DockStyle.Top;
            swAccountsPanel.IsCollapsed = true;
            swAccountsPanel.Location = new System.Drawing.Point(0, 24);
            swAccountsPanel.Margin = new Padding(4, 3, 4, 3);
            swAccountsPanel.Name = "swAccountsPanel";
            swAccountsPanel.Padding = new Padding(0, 1, 0, 0);
            swAccountsPanel.Size = new System.Drawing.Size(244, 97);
            swAccountsPanel.Splitter = splitterAccount;
            swAccountsPanel.TabIndex = 3;
            swAccountsPanel.Title = "Accounts";
            swAccountsPanel.T_HeaderClearButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            swAccountsPanel.T_HeaderExpandCollapseFont = new System.Drawing.Font("Segoe UI Symbol", 10F);
            swAccountsPanel.T_HeaderTitleFont = new System.Drawing.Font("Segoe UI Semibold", 10F);
            swAccountsPanel.ContainerCollapsed += swCollapsablePanel_Collapsed;
            // 
            // swFilterAccount1
            // 
            swFilterAccount1.AccountDataPropertyName = "AccountName";
            swFilterAccount1.Dock = DockStyle.Fill;
            swFilterAccount1.ExchangeDataPropertyName = "ExchangeName";
            swFilterAccount1.KeyDataPropertyName = "ApiKeyUniqueId";
            swFilterAccount1.Location = new System.Drawing.Point(0, 0);
            swFilterAccount1.Margin = new Padding(4, 3, 4, 3);
            swFilterAccount1.Name = "swFilterAccount1";
            swFilterAccount1.Size = new System.Drawing.Size(244, 71);
            swFilterAccount1.TabIndex = 1;
            // 
            // pnlHideDust
            // 
            pnlHideDust.Controls.Add(swFilter_HideDust1);
            pnlHideDust.Dock = DockStyle.Top;
            pnlHideDust.Location = new System.Drawing.Point(0, 0);
            pnlHideDust.Margin = new Padding(4, 3, 4, 3);
            pnlHideDust.Name = "pnlHideDust";
            pnlHideDust.Padding = new Padding(0, 1, 0, 0);
            pnlHideDust.Size = new System.Drawing.Size(244, 24);
            pnlHideDust.TabIndex = 8;
            // 
            // swFilter_HideDust1
            // 
            swFilter_HideDust1.Dock = DockStyle.Fill;
            swFilter_HideDust1.Location = new System.Drawing.Point(0, 1);
            swFilter_HideDust1.Margin = new Padding(4, 3, 4, 3);
            swFilter_HideDust1.Name = "swFilter_HideDust1";
            swFilter_HideDust1.Size = new System.Drawing.Size(244, 23);
            swFilter_HideDust1.TabIndex = 12;
            swFilter_HideDust1.Visible = false;
            // 
            // swTableHeader1
            // 
            swTableHeader1.BackColor = System.Drawing.Color.FromArgb(210, 40, 210);
            // 
            // swTableHeader1.ContentsPanel
            // 
            swTableHeader1.ContentsPanel.Controls.Add(ucCBHideDust);
            swTableHeader1.ContentsPanel.Dock = DockStyle.Fill;
            swTableHeader1.ContentsPanel.Enabled = true;
            swTableHeader1.ContentsPanel.Location = new System.Drawing.Point(312, 0);
            swTableHeader1.ContentsPanel.Margin = new Padding(4, 3, 4, 3);
            swTableHeader1.ContentsPanel.Name = "ContentsPanel";
            swTableHeader1.ContentsPanel.Size = new System.Drawing.Size(281, 45);
            swTableHeader1.ContentsPanel.TabIndex = 2;
            swTableHeader1.Font = new System.Drawing.Font("Segoe UI", 9F);
            swTableHeader1.GroupBoxBorderColor = System.Drawing.Color.FromArgb(45, 106, 115);
            swTableHeader1.GroupBoxPadding = 5;
            swTableHeader1.Location = new System.Drawing.Point(104, 12);
            swTableHeader1.Margin = new Padding(4, 3, 4, 3);
            swTableHeader1.Name = "swTableHeader1";
            swTableHeader1.Size = new System.Drawing.Size(593, 45);
            swTableHeader1.TabIndex = 2;
            // 
            // ucCBHideDust
            // 
            ucCBHideDust.Appearance = Appearance.Button;
            ucCBHideDust.BoldFontOnCheck = false;
            ucCBHideDust.CheckBoxText = "Hide Dust";
            ucCBHideDust.CheckStyle = CustomControls.swCheckBox.Style.Tick;
            ucCBHideDust.Dock = DockStyle.Left;
            ucCBHideDust.FlatAppearance.BorderSize = 0;
            ucCBHideDust.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(210, 40, 210);
            ucCBHideDust.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(210, 40, 210);
            ucCBHideDust.FlatStyle = FlatStyle.Flat;
            ucCBHideDust.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            ucCBHideDust.HalfChecked = false;
            ucCBHideDust.LightColorFont = true;
            ucCBHideDust.Location = new System.Drawing.Point(0, 0);
            ucCBHideDust.Margin = new Padding(4, 3, 4, 3);
            ucCBHideDust.Name = "ucCBHideDust";
            ucCBHideDust.Padding = new Padding(10, 0, 0, 0);
            ucCBHideDust.Size = new System.Drawing.Size(102, 45);
            ucCBHideDust.TabIndex = 13;
            ucCBHideDust.UseVisualStyleBackColor = false;
            ucCBHideDust.CheckedChanged += ucCBHideDust_CheckedChanged;
            // 
            // swTableController1
            // 
            // 
            // swTableController1.ContentsPanel
            // 
            swTableController1.ContentsPanel.Controls.Add(swBtnExposureInfo);
            swTableController1.ContentsPanel.Controls.Add(swBtnView);
            swTableController1.ContentsPanel.Dock = DockStyle.Fill;
            swTableController1.ContentsPanel.Enabled = true;
            swTableController1.ContentsPanel.Location = new System.Drawing.Point(0, 45);
            swTableController1.ContentsPanel.Margin = new Padding(4, 3, 4, 3);
            swTableController1.ContentsPanel.Name = "ContentsPanel";
            swTableController1.ContentsPanel.Size = new System.Drawing.Size(40, 291);
            swTableController1.ContentsPanel.TabIndex = 2;
            swTableController1.Location = new System.Drawing.Point(24, 92);
            swTableController1.Margin = new Padding(4, 3, 4, 3);
            swTableController1.Name = "swTableController1";
            swTableController1.Size = new System.Drawing.Size(191, 336);
            swTableController1.TabIndex = 1;
            // 
            // swBtnExposureInfo
            // 
            swBtnExposureInfo.A_ImageNormal = (System.Drawing.Image)resources.GetObject("swBtnExposureInfo.A_ImageNormal");
            swBtnExposureInfo.Cursor = Cursors.Help;
            swBtnExposureInfo.Dock = DockStyle.Top;
            swBtnExposureInfo.FlatAppearance.BorderSize = 0;
            swBtnExposureInfo.FlatStyle = FlatStyle.Flat;
            swBtnExposureInfo.Image = (System.Drawing.Image)resources.GetObject("swBtnExposureInfo.Image");
            swBtnExposureInfo.LinkedControl = null;
            swBtnExposureInfo.Location = new System.Drawing.Point(0, 200);
            swBtnExposureInfo.Margin = new Padding(4, 3, 4, 3);
            swBtnExposureInfo.Name = "swBtnExposureInfo";
            swBtnExposureInfo.Selected = false;
            swBtnExposureInfo.Size = new System.Drawing.Size(40, 40);
            swBtnExposureInfo.TabIndex = 13;
            swBtnExposureInfo.Title = "Views";
            swBtnExposureInfo.UseVisualStyleBackColor = true;
            swBtnExposureInfo.Click += swBtnExposureInfo_Click;
            // 
            // swBtnView
            // 
            swBtnView.A_ImageNormal = Resources.Columns_Green;
            swBtnView.Dock = DockStyle.Top;
            swBtnView.FlatAppearance.BorderSize = 0;
            swBtnView.FlatStyle = FlatStyle.Flat;
            swBtnView.Image = Resources.Columns_Green;
            swBtnView.LinkedControl = swTableViewSelector1;
            swBtnView.Location = new System.Drawing.Point(0, 160);
            swBtnView.Margin = new Padding(4, 3, 4, 3);
            swBtnView.Name = "swBtnView";
            swBtnView.Selected = false;
            swBtnView.Size = new System.Drawing.Size(40, 40);
            swBtnView.TabIndex = 14;
            swBtnView.Title = "Quick View By";
            swBtnView.UseVisualStyleBackColor = true;
            // 
            // ucExposuresTable
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(swTableComponentContainer1);
            Font = new System.Drawing.Font("Segoe UI", 9F);
            Margin = new Padding(4, 3, 4, 3);
            Name = "ucExposuresTable";
            Size = new System.Drawing.Size(1066, 603);
            Load += ucExposuresTable_Load;
            swTableComponentContainer1.ResumeLayout(false);
            swFilterCollectionPanel1.ContentsPanel.ResumeLayout(false);
            swFilterCollectionPanel1.ResumeLayout(false);
            swCollapsablePanel1.ContentsPanel.ResumeLayout(false);
            swCollapsablePanel1.ResumeLayout(false);
            swCollapsablePanel2.ContentsPanel.ResumeLayout(false);
            swCollapsablePanel2.ResumeLayout(false);
            swSidePanel.ContentsPanel.ResumeLayout(false);
            swSidePanel.ResumeLayout(false);
            swCurrencyPanel.ContentsPanel.ResumeLayout(false);
            swCurrencyPanel.ResumeLayout(false);
            swAccountsPanel.ContentsPanel.ResumeLayout(false);
            swAccountsPanel.ResumeLayout(false);
            pnlHideDust.ResumeLayout(false);
            swTableHeader1.ContentsPanel.ResumeLayout(false);
            swTableHeader1.ResumeLayout(false);
            swTableHeader1.PerformLayout();
            swTableController1.ContentsPanel.ResumeLayout(false);
            swTableController1.ContentsPanel.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private swTableComponentContainer swTableComponentContainer1;
        private swTableViewSelector swTableViewSelector1;
        private swExposuresTable swExposuresTable1;
        private swTableControllerButton swBtnView;
        private swTableControllerButton swBtnExposureInfo;
        private swTableController swTableController1;
        private swFilterCollectionPanel swFilterCollectionPanel1;
        private swCollapsablePanel swCollapsablePanel1;
        private swFilterBalancePosition swFilterBalancePosition1;
        private swCollapsablePanel swCollapsablePanel2;
        private swFilterClassification swFilterClassification1;
        private swCollapsablePanel swSidePanel;
        private swFilterSide swFilterSide1;
        private Splitter splitterCurrency;
        private swCollapsablePanel swCurrencyPanel;
        private swFilterCoin swFilterCoin1;
        private Splitter splitterAccount;
        private swCollapsablePanel swAccountsPanel;
        private swFilterAccount swFilterAccount1;
        private swFilter_HideDust swFilter_HideDust1;
        private Panel pnlHideDust;
        private swTableHeader swTableHeader1;
        private CustomControls.swCheckBox ucCBHideDust;
    }
}
