using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms
{
    partial class frmSWOrders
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
            Sandwich.CustomControls.AdvancedDataGridView.TableProperties tableProperties1 = new Sandwich.CustomControls.AdvancedDataGridView.TableProperties();
            this.swTableController1 = new Sandwich.CustomControls.AdvancedDataGridView.swTableController();
            this.swOrdersMainOrdersTable = new Sandwich.PortfolioManager.Forms.swOrdersTable();
            this.swTableHeader1 = new Sandwich.CustomControls.AdvancedDataGridView.swTableHeader();
            this.btnOpenOTMOrders = new Sandwich.CustomControls.swButton();
            this.btnCancelAll = new Sandwich.CustomControls.swButton();
            this.btnCancelSelected = new Sandwich.CustomControls.swButton();
            this.btnClearCompleted = new Sandwich.CustomControls.swButton();
            this.ucCBClearOnCompleted = new Sandwich.CustomControls.swCheckBox();
            this.swTableComponentContainer1 = new Sandwich.CustomControls.AdvancedDataGridView.swTableComponentContainer();
            this.swFilterCollectionPanel1 = new Sandwich.CustomControls.AdvancedDataGridView.swFilterCollectionPanel();
            this.swStatePanel = new Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel();
            this.swFilterOrderState1 = new Sandwich.CustomControls.AdvancedDataGridView.Filters.swFilterOrderState();
            this.splitter3 = new System.Windows.Forms.Splitter();
            this.swSidePanel = new Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel();
            this.swFilterSide1 = new UI_Prototypes.QuickFilters.Filters.swFilterSide();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.swCollapsablePanel4 = new Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel();
            this.swFilterCoin1 = new UI_Prototypes.QuickFilters.Filters.swFilterCoin();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.swCollapsablePanel1 = new Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel();
            this.swFilterAccount1 = new UI_Prototypes.QuickFilters.Filters.swFilterAccount();
            this.swCBShowAlgoOrders = new Sandwich.CustomControls.swCheckBox();
            this.swTableHeader1.ContentsPanel.SuspendLayout();
            this.swTableHeader1.SuspendLayout();
            this.swTableComponentContainer1.SuspendLayout();
            this.swFilterCollectionPanel1.ContentsPanel.SuspendLayout();
            this.swFilterCollectionPanel1.SuspendLayout();
            this.swStatePanel.ContentsPanel.SuspendLayout();
            this.swStatePanel.SuspendLayout();
            this.swSidePanel.ContentsPanel.SuspendLayout();
            this.swSidePanel.SuspendLayout();
            this.swCollapsablePanel4.ContentsPanel.SuspendLayout();
            this.swCollapsablePanel4.SuspendLayout();
            this.swCollapsablePanel1.ContentsPanel.SuspendLayout();
            this.swCollapsablePanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // swTableController1
            // 
            this.swTableController1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swTableController1.ContentsPanel.Enabled = true;
            this.swTableController1.ContentsPanel.Location = new System.Drawing.Point(0, 45);
            this.swTableController1.ContentsPanel.Name = "ContentsPanel";
            this.swTableController1.ContentsPanel.Size = new System.Drawing.Size(40, 329);
            this.swTableController1.ContentsPanel.TabIndex = 2;
            this.swTableController1.Location = new System.Drawing.Point(12, 22);
            this.swTableController1.Name = "swTableController1";
            this.swTableController1.Size = new System.Drawing.Size(183, 374);
            this.swTableController1.TabIndex = 0;
            // 
            // swOrdersMainOrdersTable
            // 
            this.swOrdersMainOrdersTable.ColumnHeaderHeight = -1;
            this.swOrdersMainOrdersTable.Location = new System.Drawing.Point(220, 119);
            this.swOrdersMainOrdersTable.Name = "swOrdersMainOrdersTable";
            this.swOrdersMainOrdersTable.RowHeight = -1;
            this.swOrdersMainOrdersTable.ShowCancelColumn = false;
            this.swOrdersMainOrdersTable.ShowCountOnGroupTitles = true;
            this.swOrdersMainOrdersTable.ShowGroupLinesHorizontal = true;
            this.swOrdersMainOrdersTable.ShowGroupLinesVertical = true;
            this.swOrdersMainOrdersTable.Size = new System.Drawing.Size(235, 171);
            this.swOrdersMainOrdersTable.TabIndex = 1;
            // 
            // swTableHeader1
            // 
            this.swTableHeader1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.swTableHeader1.ContentsPanel.Controls.Add(this.btnOpenOTMOrders);
            this.swTableHeader1.ContentsPanel.Controls.Add(this.btnCancelAll);
            this.swTableHeader1.ContentsPanel.Controls.Add(this.btnCancelSelected);
            this.swTableHeader1.ContentsPanel.Controls.Add(this.btnClearCompleted);
            this.swTableHeader1.ContentsPanel.Controls.Add(this.ucCBClearOnCompleted);
            this.swTableHeader1.ContentsPanel.Controls.Add(this.swCBShowAlgoOrders);
            this.swTableHeader1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swTableHeader1.ContentsPanel.Enabled = true;
            this.swTableHeader1.ContentsPanel.Location = new System.Drawing.Point(312, 0);
            this.swTableHeader1.ContentsPanel.Name = "ContentsPanel";
            this.swTableHeader1.ContentsPanel.Size = new System.Drawing.Size(681, 45);
            this.swTableHeader1.ContentsPanel.TabIndex = 2;
            this.swTableHeader1.GroupBoxBorderColor = System.Drawing.Color.Silver;
            this.swTableHeader1.GroupBoxPadding = 5;
            this.swTableHeader1.Location = new System.Drawing.Point(220, 22);
            this.swTableHeader1.Name = "swTableHeader1";
            this.swTableHeader1.Size = new System.Drawing.Size(993, 45);
            this.swTableHeader1.TabIndex = 2;
            // 
            // btnOpenOTMOrders
            // 
            this.btnOpenOTMOrders.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.btnOpenOTMOrders.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnOpenOTMOrders.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.btnOpenOTMOrders.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOpenOTMOrders.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.btnOpenOTMOrders.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnOpenOTMOrders.Image = null;
            this.btnOpenOTMOrders.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOpenOTMOrders.ImageDisabled = null;
            this.btnOpenOTMOrders.Location = new System.Drawing.Point(564, 0);
            this.btnOpenOTMOrders.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnOpenOTMOrders.Name = "btnOpenOTMOrders";
            this.btnOpenOTMOrders.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.btnOpenOTMOrders.ShowBorder = false;
            this.btnOpenOTMOrders.Size = new System.Drawing.Size(117, 45);
            this.btnOpenOTMOrders.Style = ThemeStyleOption.StyleOptionTwo;
            this.btnOpenOTMOrders.TabIndex = 17;
            this.btnOpenOTMOrders.Text = "Open OTM Orders";
            this.btnOpenOTMOrders.UseVisualStyleBackColor = false;
            this.btnOpenOTMOrders.Click += new System.EventHandler(this.btnOpenOTMOrders_Click);
            // 
            // btnCancelAll
            // 
            this.btnCancelAll.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.btnCancelAll.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnCancelAll.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.btnCancelAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancelAll.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.btnCancelAll.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnCancelAll.Image = global::Sandwich.Properties.Resources.Cancel_White;
            this.btnCancelAll.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelAll.ImageDisabled = global::Sandwich.Properties.Resources.Cancel_Gray;
            this.btnCancelAll.Location = new System.Drawing.Point(556, 0);
            this.btnCancelAll.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnCancelAll.Name = "btnCancelAll";
            this.btnCancelAll.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.btnCancelAll.ShowBorder = false;
            this.btnCancelAll.Size = new System.Drawing.Size(101, 45);
            this.btnCancelAll.Style = ThemeStyleOption.StyleOptionTwo;
            this.btnCancelAll.TabIndex = 16;
            this.btnCancelAll.Text = "Cancel All";
            this.btnCancelAll.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelAll.UseVisualStyleBackColor = false;
            this.btnCancelAll.Click += new System.EventHandler(this.btnCancelAll_Click);
            // 
            // btnCancelSelected
            // 
            this.btnCancelSelected.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.btnCancelSelected.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnCancelSelected.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.btnCancelSelected.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancelSelected.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.btnCancelSelected.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnCancelSelected.Image = global::Sandwich.Properties.Resources.Cancel_White;
            this.btnCancelSelected.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelSelected.ImageDisabled = global::Sandwich.Properties.Resources.Cancel_Gray;
            this.btnCancelSelected.Location = new System.Drawing.Point(428, 0);
            this.btnCancelSelected.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnCancelSelected.Name = "btnCancelSelected";
            this.btnCancelSelected.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.btnCancelSelected.ShowBorder = false;
            this.btnCancelSelected.Size = new System.Drawing.Size(128, 45);
            this.btnCancelSelected.Style = ThemeStyleOption.StyleOptionTwo;
            this.btnCancelSelected.TabIndex = 15;
            this.btnCancelSelected.Text = "Cancel Selected";
            this.btnCancelSelected.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelSelected.UseVisualStyleBackColor = false;
            this.btnCancelSelected.Click += new System.EventHandler(this.btnCancelSelected_Click);
            // 
            // btnClearCompleted
            // 
            this.btnClearCompleted.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.btnClearCompleted.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnClearCompleted.Enabled = false;
            this.btnClearCompleted.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.btnClearCompleted.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClearCompleted.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.btnClearCompleted.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnClearCompleted.Image = global::Sandwich.Properties.Resources.Broom_White;
            this.btnClearCompleted.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnClearCompleted.ImageDisabled = global::Sandwich.Properties.Resources.Broom_Gray;
            this.btnClearCompleted.Location = new System.Drawing.Point(296, 0);
            this.btnClearCompleted.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnClearCompleted.Name = "btnClearCompleted";
            this.btnClearCompleted.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.btnClearCompleted.ShowBorder = false;
            this.btnClearCompleted.Size = new System.Drawing.Size(132, 45);
            this.btnClearCompleted.Style = ThemeStyleOption.StyleOptionTwo;
            this.btnClearCompleted.TabIndex = 14;
            this.btnClearCompleted.Text = "Clear Completed";
            this.btnClearCompleted.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnClearCompleted.UseVisualStyleBackColor = false;
            this.btnClearCompleted.Click += new System.EventHandler(this.btnClearCompleted_Click);
            // 
            // ucCBClearOnCompleted
            // 
            this.ucCBClearOnCompleted.Appearance = System.Windows.Forms.Appearance.Button;
            this.ucCBClearOnCompleted.BoldFontOnCheck = false;
            this.ucCBClearOnCompleted.CheckBoxText = "Clear On Completion";
            this.ucCBClearOnCompleted.CheckStyle = Sandwich.CustomControls.swCheckBox.Style.Tick;
            this.ucCBClearOnCompleted.Dock = System.Windows.Forms.DockStyle.Left;
            this.ucCBClearOnCompleted.FlatAppearance.BorderSize = 0;
            this.ucCBClearOnCompleted.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.ucCBClearOnCompleted.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.ucCBClearOnCompleted.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ucCBClearOnCompleted.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            this.ucCBClearOnCompleted.HalfChecked = false;
            this.ucCBClearOnCompleted.LightColorFont = true;
            this.ucCBClearOnCompleted.Location = new System.Drawing.Point(144, 0);
            this.ucCBClearOnCompleted.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.ucCBClearOnCompleted.Name = "ucCBClearOnCompleted";
            this.ucCBClearOnCompleted.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.ucCBClearOnCompleted.Size = new System.Drawing.Size(152, 45);
            this.ucCBClearOnCompleted.TabIndex = 13;
            this.ucCBClearOnCompleted.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ucCBClearOnCompleted.UseVisualStyleBackColor = false;
            this.ucCBClearOnCompleted.CheckedChanged += new System.EventHandler(this.ucCBClearOnCompleted_CheckedChanged);
            // 
            // swTableComponentContainer1
            // 
            tableProperties1.ActionItemBackColor = System.Drawing.Color.LightGray;
            tableProperties1.ActionItemFont = new System.Drawing.Font("Segoe UI Semibold", 12F);
            tableProperties1.ActionItemForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            tableProperties1.ActionItemHeight = 40;
            tableProperties1.ActionItemWidth = 40;
            tableProperties1.BodyColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            tableProperties1.BodyPadding = 5;
            tableProperties1.FilterVisible = true;
            tableProperties1.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            tableProperties1.HeaderFont = new System.Drawing.Font("Segoe UI Semibold", 12F);
            tableProperties1.HeaderForeColor = System.Drawing.Color.White;
            tableProperties1.HeaderHeight = 45;
            tableProperties1.HeaderText = "Toolbox";
            tableProperties1.SplitterBodyColor = System.Drawing.Color.LightGray;
            tableProperties1.SplitterCollapseWidth = 1;
            tableProperties1.SplitterExpandWidth = 5;
            tableProperties1.SplitterHeaderColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(71)))), ((int)(((byte)(79)))));
            tableProperties1.SplitterMinSize = 250;
            this.swTableComponentContainer1.Ats = tableProperties1;
            this.swTableComponentContainer1.Controls.Add(this.swFilterCollectionPanel1);
            this.swTableComponentContainer1.Controls.Add(this.swTableHeader1);
            this.swTableComponentContainer1.Controls.Add(this.swOrdersMainOrdersTable);
            this.swTableComponentContainer1.Controls.Add(this.swTableController1);
            this.swTableComponentContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swTableComponentContainer1.Location = new System.Drawing.Point(0, 0);
            this.swTableComponentContainer1.Name = "swTableComponentContainer1";
            this.swTableComponentContainer1.Size = new System.Drawing.Size(1202, 631);
            this.swTableComponentContainer1.TabIndex = 3;
            // 
            // swFilterCollectionPanel1
            // 
            // 
            // swFilterCollectionPanel1.ContentsPanel
            // 
            this.swFilterCollectionPanel1.ContentsPanel.Controls.Add(this.swStatePanel);
            this.swFilterCollectionPanel1.ContentsPanel.Controls.Add(this.splitter3);
            this.swFilterCollectionPanel1.ContentsPanel.Controls.Add(this.swSidePanel);
            this.swFilterCollectionPanel1.ContentsPanel.Controls.Add(this.splitter2);
            this.swFilterCollectionPanel1.ContentsPanel.Controls.Add(this.swCollapsablePanel4);
            this.swFilterCollectionPanel1.ContentsPanel.Controls.Add(this.splitter1);
            this.swFilterCollectionPanel1.ContentsPanel.Controls.Add(this.swCollapsablePanel1);
            this.swFilterCollectionPanel1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swFilterCollectionPanel1.ContentsPanel.Enabled = true;
            this.swFilterCollectionPanel1.ContentsPanel.Location = new System.Drawing.Point(0, 26);
            this.swFilterCollectionPanel1.ContentsPanel.Name = "ContentsPanel";
            this.swFilterCollectionPanel1.ContentsPanel.Size = new System.Drawing.Size(241, 461);
            this.swFilterCollectionPanel1.ContentsPanel.TabIndex = 1;
            this.swFilterCollectionPanel1.HeaderHeight = 26;
            this.swFilterCollectionPanel1.Location = new System.Drawing.Point(557, 119);
            this.swFilterCollectionPanel1.Name = "swFilterCollectionPanel1";
            this.swFilterCollectionPanel1.Size = new System.Drawing.Size(241, 487);
            this.swFilterCollectionPanel1.TabIndex = 20;
            // 
            // swStatePanel
            // 
            // 
            // swStatePanel.ContentsPanel
            // 
            this.swStatePanel.ContentsPanel.Controls.Add(this.swFilterOrderState1);
            this.swStatePanel.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swStatePanel.ContentsPanel.Enabled = true;
            this.swStatePanel.ContentsPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.swStatePanel.ContentsPanel.Location = new System.Drawing.Point(0, 26);
            this.swStatePanel.ContentsPanel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.swStatePanel.ContentsPanel.Name = "ContentsPanel";
            this.swStatePanel.ContentsPanel.Size = new System.Drawing.Size(241, 94);
            this.swStatePanel.ContentsPanel.TabIndex = 2;
            this.swStatePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.swStatePanel.IsCollapsed = true;
            this.swStatePanel.Location = new System.Drawing.Point(0, 328);
            this.swStatePanel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.swStatePanel.Name = "swStatePanel";
            this.swStatePanel.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.swStatePanel.Size = new System.Drawing.Size(241, 120);
            this.swStatePanel.Splitter = null;
            this.swStatePanel.T_HeaderClearButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            this.swStatePanel.T_HeaderExpandCollapseFont = new System.Drawing.Font("Segoe UI Symbol", 10F);
            this.swStatePanel.T_HeaderTitleFont = new System.Drawing.Font("Segoe UI Semibold", 10F);
            this.swStatePanel.TabIndex = 7;
            this.swStatePanel.Title = "Order State";
            // 
            // swFilterOrderState1
            // 
            this.swFilterOrderState1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swFilterOrderState1.Location = new System.Drawing.Point(0, 0);
            this.swFilterOrderState1.Name = "swFilterOrderState1";
            this.swFilterOrderState1.Size = new System.Drawing.Size(241, 94);
            this.swFilterOrderState1.TabIndex = 0;
            // 
            // splitter3
            // 
            this.splitter3.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter3.Location = new System.Drawing.Point(0, 325);
            this.splitter3.Name = "splitter3";
            this.splitter3.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.splitter3.Size = new System.Drawing.Size(241, 3);
            this.splitter3.TabIndex = 8;
            this.splitter3.TabStop = false;
            // 
            // swSidePanel
            // 
            // 
            // swSidePanel.ContentsPanel
            // 
            this.swSidePanel.ContentsPanel.Controls.Add(this.swFilterSide1);
            this.swSidePanel.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swSidePanel.ContentsPanel.Enabled = true;
            this.swSidePanel.ContentsPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.swSidePanel.ContentsPanel.Location = new System.Drawing.Point(0, 26);
            this.swSidePanel.ContentsPanel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.swSidePanel.ContentsPanel.Name = "ContentsPanel";
            this.swSidePanel.ContentsPanel.Size = new System.Drawing.Size(241, 51);
            this.swSidePanel.ContentsPanel.TabIndex = 2;
            this.swSidePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.swSidePanel.IsCollapsed = true;
            this.swSidePanel.Location = new System.Drawing.Point(0, 248);
            this.swSidePanel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.swSidePanel.Name = "swSidePanel";
            this.swSidePanel.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.swSidePanel.Size = new System.Drawing.Size(241, 77);
            this.swSidePanel.Splitter = this.splitter3;
            this.swSidePanel.T_HeaderClearButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            this.swSidePanel.T_HeaderExpandCollapseFont = new System.Drawing.Font("Segoe UI Symbol", 10F);
            this.swSidePanel.T_HeaderTitleFont = new System.Drawing.Font("Segoe UI Semibold", 10F);
            this.swSidePanel.TabIndex = 6;
            this.swSidePanel.Title = "Side";
            // 
            // swFilterSide1
            // 
            this.swFilterSide1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swFilterSide1.Location = new System.Drawing.Point(0, 0);
            this.swFilterSide1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.swFilterSide1.Name = "swFilterSide1";
            this.swFilterSide1.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.swFilterSide1.QuantityExchangePropName = "QuantityExchange";
            this.swFilterSide1.Size = new System.Drawing.Size(241, 51);
            this.swFilterSide1.TabIndex = 0;
            // 
            // splitter2
            // 
            this.splitter2.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter2.Location = new System.Drawing.Point(0, 245);
            this.splitter2.Name = "splitter2";
            this.splitter2.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.splitter2.Size = new System.Drawing.Size(241, 3);
            this.splitter2.TabIndex = 5;
            this.splitter2.TabStop = false;
            // 
            // swCollapsablePanel4
            // 
            // 
            // swCollapsablePanel4.ContentsPanel
            // 
            this.swCollapsablePanel4.ContentsPanel.Controls.Add(this.swFilterCoin1);
            this.swCollapsablePanel4.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swCollapsablePanel4.ContentsPanel.Enabled = true;
            this.swCollapsablePanel4.ContentsPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.swCollapsablePanel4.ContentsPanel.Location = new System.Drawing.Point(0, 26);
            this.swCollapsablePanel4.ContentsPanel.Name = "ContentsPanel";
            this.swCollapsablePanel4.ContentsPanel.Size = new System.Drawing.Size(241, 116);
            this.swCollapsablePanel4.ContentsPanel.TabIndex = 2;
            this.swCollapsablePanel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.swCollapsablePanel4.IsCollapsed = true;
            this.swCollapsablePanel4.Location = new System.Drawing.Point(0, 103);
            this.swCollapsablePanel4.Name = "swCollapsablePanel4";
            this.swCollapsablePanel4.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.swCollapsablePanel4.Size = new System.Drawing.Size(241, 142);
            this.swCollapsablePanel4.Splitter = this.splitter2;
            this.swCollapsablePanel4.T_HeaderClearButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            this.swCollapsablePanel4.T_HeaderExpandCollapseFont = new System.Drawing.Font("Segoe UI Symbol", 10F);
            this.swCollapsablePanel4.T_HeaderTitleFont = new System.Drawing.Font("Segoe UI Semibold", 10F);
            this.swCollapsablePanel4.TabIndex = 3;
            this.swCollapsablePanel4.Title = "Base Currency";
            // 
            // swFilterCoin1
            // 
            this.swFilterCoin1.CategoryPropertyName = "";
            this.swFilterCoin1.DataPropertyName = "BaseCurrency";
            this.swFilterCoin1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swFilterCoin1.Location = new System.Drawing.Point(0, 0);
            this.swFilterCoin1.Name = "swFilterCoin1";
            this.swFilterCoin1.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.swFilterCoin1.Size = new System.Drawing.Size(241, 116);
            this.swFilterCoin1.SortPropertyName = "QuantityExchange";
            this.swFilterCoin1.TabIndex = 0;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(0, 100);
            this.splitter1.Name = "splitter1";
            this.splitter1.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.splitter1.Size = new System.Drawing.Size(241, 3);
            this.splitter1.TabIndex = 4;
            this.splitter1.TabStop = false;
            // 
            // swCollapsablePanel1
            // 
            // 
            // swCollapsablePanel1.ContentsPanel
            // 
            this.swCollapsablePanel1.ContentsPanel.Controls.Add(this.swFilterAccount1);
            this.swCollapsablePanel1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swCollapsablePanel1.ContentsPanel.Enabled = true;
            this.swCollapsablePanel1.ContentsPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.swCollapsablePanel1.ContentsPanel.Location = new System.Drawing.Point(0, 26);
            this.swCollapsablePanel1.ContentsPanel.Name = "ContentsPanel";
            this.swCollapsablePanel1.ContentsPanel.Size = new System.Drawing.Size(241, 74);
            this.swCollapsablePanel1.ContentsPanel.TabIndex = 2;
            this.swCollapsablePanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.swCollapsablePanel1.IsCollapsed = true;
            this.swCollapsablePanel1.Location = new System.Drawing.Point(0, 0);
            this.swCollapsablePanel1.Name = "swCollapsablePanel1";
            this.swCollapsablePanel1.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.swCollapsablePanel1.Size = new System.Drawing.Size(241, 100);
            this.swCollapsablePanel1.Splitter = this.splitter1;
            this.swCollapsablePanel1.T_HeaderClearButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            this.swCollapsablePanel1.T_HeaderExpandCollapseFont = new System.Drawing.Font("Segoe UI Symbol", 10F);
            this.swCollapsablePanel1.T_HeaderTitleFont = new System.Drawing.Font("Segoe UI Semibold", 10F);
            this.swCollapsablePanel1.TabIndex = 0;
            this.swCollapsablePanel1.Title = "Accounts";
            // 
            // swFilterAccount1
            // 
            this.swFilterAccount1.AccountDataPropertyName = "AccountName";
            this.swFilterAccount1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swFilterAccount1.ExchangeDataPropertyName = "ExchangeName";
            this.swFilterAccount1.KeyDataPropertyName = "ApiKeyUniqueId";
            this.swFilterAccount1.Location = new System.Drawing.Point(0, 0);
            this.swFilterAccount1.Name = "swFilterAccount1";
            this.swFilterAccount1.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.swFilterAccount1.Size = new System.Drawing.Size(241, 74);
            this.swFilterAccount1.TabIndex = 0;
            // 
            // swCBShowAlgoOrders
            // 
            this.swCBShowAlgoOrders.Appearance = System.Windows.Forms.Appearance.Button;
            this.swCBShowAlgoOrders.BoldFontOnCheck = false;
            this.swCBShowAlgoOrders.CheckBoxText = "Show Algo Orders";
            this.swCBShowAlgoOrders.CheckStyle = Sandwich.CustomControls.swCheckBox.Style.Tick;
            this.swCBShowAlgoOrders.Dock = System.Windows.Forms.DockStyle.Left;
            this.swCBShowAlgoOrders.FlatAppearance.BorderSize = 0;
            this.swCBShowAlgoOrders.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.swCBShowAlgoOrders.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.swCBShowAlgoOrders.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.swCBShowAlgoOrders.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            this.swCBShowAlgoOrders.HalfChecked = false;
            this.swCBShowAlgoOrders.LightColorFont = true;
            this.swCBShowAlgoOrders.Location = new System.Drawing.Point(0, 0);
            this.swCBShowAlgoOrders.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.swCBShowAlgoOrders.Name = "swCBShowAlgoOrders";
            this.swCBShowAlgoOrders.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.swCBShowAlgoOrders.Size = new System.Drawing.Size(144, 45);
            this.swCBShowAlgoOrders.TabIndex = 18;
            this.swCBShowAlgoOrders.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.swCBShowAlgoOrders.UseVisualStyleBackColor = false;
            this.swCBShowAlgoOrders.CheckedChanged += new System.EventHandler(this.swCBShowAlgoOrders_CheckedChanged);
            // 
            // frmSWOrders
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1202, 631);
            this.Controls.Add(this.swTableComponentContainer1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Name = "frmSWOrders";
            this.Text = "Orders";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmSWOrders_FormClosing);
            this.Load += new System.EventHandler(this.frmSWOrders_Load);
            this.swTableHeader1.ContentsPanel.ResumeLayout(false);
            this.swTableHeader1.ResumeLayout(false);
            this.swTableHeader1.PerformLayout();
            this.swTableComponentContainer1.ResumeLayout(false);
            this.swFilterCollectionPanel1.ContentsPanel.ResumeLayout(false);
            this.swFilterCollectionPanel1.ResumeLayout(false);
            this.swStatePanel.ContentsPanel.ResumeLayout(false);
            this.swStatePanel.ResumeLayout(false);
            this.swSidePanel.ContentsPanel.ResumeLayout(false);
            this.swSidePanel.ResumeLayout(false);
            this.swCollapsablePanel4.ContentsPanel.ResumeLayout(false);
            this.swCollapsablePanel4.ResumeLayout(false);
            this.swCollapsablePanel1.ContentsPanel.ResumeLayout(false);
            this.swCollapsablePanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private Sandwich.CustomControls.AdvancedDataGridView.swTableController swTableController1;
        private Sandwich.CustomControls.AdvancedDataGridView.swTableHeader swTableHeader1;
        private Sandwich.CustomControls.AdvancedDataGridView.swTableComponentContainer swTableComponentContainer1;
        private CustomControls.swCheckBox ucCBClearOnCompleted;
        private CustomControls.swButton btnCancelAll;
        private CustomControls.swButton btnCancelSelected;
        private CustomControls.swButton btnClearCompleted;
        private CustomControls.swButton btnOpenOTMOrders;
        private CustomControls.AdvancedDataGridView.swFilterCollectionPanel swFilterCollectionPanel1;
        private swOrdersTable swOrdersMainOrdersTable;
        private System.Windows.Forms.Splitter splitter2;
        private CustomControls.AdvancedDataGridView.swCollapsablePanel swCollapsablePanel4;
        private UI_Prototypes.QuickFilters.Filters.swFilterCoin swFilterCoin1;
        private System.Windows.Forms.Splitter splitter1;
        private CustomControls.AdvancedDataGridView.swCollapsablePanel swCollapsablePanel1;
        private UI_Prototypes.QuickFilters.Filters.swFilterAccount swFilterAccount1;
        private CustomControls.AdvancedDataGridView.swCollapsablePanel swSidePanel;
        private UI_Prototypes.QuickFilters.Filters.swFilterSide swFilterSide1;
        private CustomControls.AdvancedDataGridView.swCollapsablePanel swStatePanel;
        private CustomControls.AdvancedDataGridView.Filters.swFilterOrderState swFilterOrderState1;
        private System.Windows.Forms.Splitter splitter3;
        private CustomControls.swCheckBox swCBShowAlgoOrders;
    }
}
