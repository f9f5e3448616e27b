namespace Sandwich.PortfolioManager.Forms
{
    partial class frmSWCompletedOrders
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
            swTableController1 = new Sandwich.CustomControls.AdvancedDataGridView.swTableController();
            swCompletedOrdersMainCompletedOrdersTable = new swOrdersTable();
            swTableHeader1 = new Sandwich.CustomControls.AdvancedDataGridView.swTableHeader();
            btnClearAll = new Sandwich.CustomControls.swButton();
            btnClearSelected = new Sandwich.CustomControls.swButton();
            swCBShowAlgoOrders = new Sandwich.CustomControls.swCheckBox();
            swTableComponentContainer1 = new Sandwich.CustomControls.AdvancedDataGridView.swTableComponentContainer();
            swFilterCollectionPanel1 = new Sandwich.CustomControls.AdvancedDataGridView.swFilterCollectionPanel();
            swSidePanel = new Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel();
            swFilterSide1 = new UI_Prototypes.QuickFilters.Filters.swFilterSide();
            splitter2 = new System.Windows.Forms.Splitter();
            swCollapsablePanel4 = new Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel();
            swFilterCoin1 = new UI_Prototypes.QuickFilters.Filters.swFilterCoin();
            splitter1 = new System.Windows.Forms.Splitter();
            swCollapsablePanel1 = new Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel();
            swFilterAccount1 = new UI_Prototypes.QuickFilters.Filters.swFilterAccount();
            swTableHeader1.ContentsPanel.SuspendLayout();
            swTableHeader1.SuspendLayout();
            swTableComponentContainer1.SuspendLayout();
            swFilterCollectionPanel1.ContentsPanel.SuspendLayout();
            swFilterCollectionPanel1.SuspendLayout();
            swSidePanel.ContentsPanel.SuspendLayout();
            swSidePanel.SuspendLayout();
            swCollapsablePanel4.ContentsPanel.SuspendLayout();
            swCollapsablePanel4.SuspendLayout();
            swCollapsablePanel1.ContentsPanel.SuspendLayout();
            swCollapsablePanel1.SuspendLayout();
            SuspendLayout();
            // 
            // swTableController1
            // 
            // 
            // 
            // 
            swTableController1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            swTableController1.ContentsPanel.Enabled = true;
            swTableController1.ContentsPanel.Location = new System.Drawing.Point(0, 45);
            swTableController1.ContentsPanel.Name = "ContentsPanel";
            swTableController1.ContentsPanel.Size = new System.Drawing.Size(40, 329);
            swTableController1.ContentsPanel.TabIndex = 2;
            swTableController1.Location = new System.Drawing.Point(12, 22);
            swTableController1.Name = "swTableController1";
            swTableController1.Size = new System.Drawing.Size(183, 374);
            swTableController1.TabIndex = 0;
            // 
            // swCompletedOrdersMainCompletedOrdersTable
            // 
            swCompletedOrdersMainCompletedOrdersTable.ColumnHeaderHeight = -1;
            swCompletedOrdersMainCompletedOrdersTable.Location = new System.Drawing.Point(220, 119);
            swCompletedOrdersMainCompletedOrdersTable.Name = "swCompletedOrdersMainCompletedOrdersTable";
            swCompletedOrdersMainCompletedOrdersTable.RowHeight = -1;
            swCompletedOrdersMainCompletedOrdersTable.ShowCancelColumn = false;
            swCompletedOrdersMainCompletedOrdersTable.ShowCountOnGroupTitles = true;
            swCompletedOrdersMainCompletedOrdersTable.ShowGroupLinesHorizontal = true;
            swCompletedOrdersMainCompletedOrdersTable.ShowGroupLinesVertical = true;
            swCompletedOrdersMainCompletedOrdersTable.Size = new System.Drawing.Size(235, 171);
            swCompletedOrdersMainCompletedOrdersTable.TabIndex = 1;
            // 
            // swTableHeader1
            // 
            swTableHeader1.BackColor = System.Drawing.Color.FromArgb(37, 86, 95);
            // 
            // 
            // 
            swTableHeader1.ContentsPanel.Controls.Add(btnClearAll);
            swTableHeader1.ContentsPanel.Controls.Add(btnClearSelected);
            swTableHeader1.ContentsPanel.Controls.Add(swCBShowAlgoOrders);
            swTableHeader1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            swTableHeader1.ContentsPanel.Enabled = true;
            swTableHeader1.ContentsPanel.Location = new System.Drawing.Point(312, 0);
            swTableHeader1.ContentsPanel.Name = "ContentsPanel";
            swTableHeader1.ContentsPanel.Size = new System.Drawing.Size(681, 45);
            swTableHeader1.ContentsPanel.TabIndex = 2;
            swTableHeader1.GroupBoxBorderColor = System.Drawing.Color.Silver;
            swTableHeader1.GroupBoxPadding = 5;
            swTableHeader1.Location = new System.Drawing.Point(220, 22);
            swTableHeader1.Name = "swTableHeader1";
            swTableHeader1.Size = new System.Drawing.Size(993, 45);
            swTableHeader1.TabIndex = 2;
            // 
            // btnClearAll
            // 
            btnClearAll.BackColor = System.Drawing.Color.FromArgb(37, 86, 95);
            btnClearAll.Dock = System.Windows.Forms.DockStyle.Left;
            btnClearAll.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            btnClearAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnClearAll.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            btnClearAll.FontStyle = System.Drawing.FontStyle.Regular;
            btnClearAll.Image = Sandwich.Properties.Resources.Bin_White;
            btnClearAll.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnClearAll.ImageDisabled = null;
            btnClearAll.Location = new System.Drawing.Point(261, 0);
            btnClearAll.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnClearAll.Name = "btnClearAll";
            btnClearAll.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            btnClearAll.ShowBorder = false;
            btnClearAll.Size = new System.Drawing.Size(90, 45);
            btnClearAll.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            btnClearAll.TabIndex = 15;
            btnClearAll.Text = "Clear All";
            btnClearAll.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnClearAll.UseVisualStyleBackColor = false;
            btnClearAll.Click += btnClearAll_Click;
            // 
            // btnClearSelected
            // 
            btnClearSelected.BackColor = System.Drawing.Color.FromArgb(37, 86, 95);
            btnClearSelected.Dock = System.Windows.Forms.DockStyle.Left;
            btnClearSelected.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            btnClearSelected.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnClearSelected.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            btnClearSelected.FontStyle = System.Drawing.FontStyle.Regular;
            btnClearSelected.Image = Sandwich.Properties.Resources.Bin_White;
            btnClearSelected.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnClearSelected.ImageDisabled = null;
            btnClearSelected.Location = new System.Drawing.Point(144, 0);
            btnClearSelected.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnClearSelected.Name = "btnClearSelected";
            btnClearSelected.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            btnClearSelected.ShowBorder = false;
            btnClearSelected.Size = new System.Drawing.Size(117, 45);
            btnClearSelected.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            btnClearSelected.TabIndex = 14;
            btnClearSelected.Text = "Clear Selected";
            btnClearSelected.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnClearSelected.UseVisualStyleBackColor = false;
            btnClearSelected.Click += btnClearSelected_Click;
            // 
            // swCBShowAlgoOrders
            // 
            swCBShowAlgoOrders.Appearance = System.Windows.Forms.Appearance.Button;
            swCBShowAlgoOrders.BoldFontOnCheck = false;
            swCBShowAlgoOrders.CheckBoxText = "Show Algo Orders";
            swCBShowAlgoOrders.CheckStyle = Sandwich.CustomControls.swCheckBox.Style.Tick;
            swCBShowAlgoOrders.Dock = System.Windows.Forms.DockStyle.Left;
            swCBShowAlgoOrders.FlatAppearance.BorderSize = 0;
            swCBShowAlgoOrders.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 86, 95);
            swCBShowAlgoOrders.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(37, 86, 95);
            swCBShowAlgoOrders.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            swCBShowAlgoOrders.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            swCBShowAlgoOrders.HalfChecked = false;
            swCBShowAlgoOrders.LightColorFont = true;
            swCBShowAlgoOrders.Location = new System.Drawing.Point(0, 0);
            swCBShowAlgoOrders.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swCBShowAlgoOrders.Name = "swCBShowAlgoOrders";
            swCBShowAlgoOrders.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            swCBShowAlgoOrders.Size = new System.Drawing.Size(144, 45);
            swCBShowAlgoOrders.TabIndex = 19;
            swCBShowAlgoOrders.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            swCBShowAlgoOrders.UseVisualStyleBackColor = false;
            swCBShowAlgoOrders.CheckedChanged += swCBShowAlgoOrders_CheckedChanged;
            // 
            // swTableComponentContainer1
            // 
            tableProperties1.ActionItemBackColor = System.Drawing.Color.LightGray;
            tableProperties1.ActionItemFont = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            tableProperties1.ActionItemForeColor = System.Drawing.Color.FromArgb(37, 86, 95);
            tableProperties1.ActionItemHeight = 40;
            tableProperties1.ActionItemWidth = 40;
            tableProperties1.BodyColor = System.Drawing.Color.FromArgb(230, 230, 230);
            tableProperties1.BodyPadding = 5;
            tableProperties1.FilterVisible = true;
            tableProperties1.HeaderBackColor = System.Drawing.Color.FromArgb(37, 86, 95);
            tableProperties1.HeaderFont = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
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
            swTableComponentContainer1.Controls.Add(swTableHeader1);
            swTableComponentContainer1.Controls.Add(swCompletedOrdersMainCompletedOrdersTable);
            swTableComponentContainer1.Controls.Add(swTableController1);
            swTableComponentContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            swTableComponentContainer1.Location = new System.Drawing.Point(0, 0);
            swTableComponentContainer1.Name = "swTableComponentContainer1";
            swTableComponentContainer1.Size = new System.Drawing.Size(1202, 571);
            swTableComponentContainer1.TabIndex = 3;
            // 
            // swFilterCollectionPanel1
            // 
            // 
            // 
            // 
            swFilterCollectionPanel1.ContentsPanel.Controls.Add(swSidePanel);
            swFilterCollectionPanel1.ContentsPanel.Controls.Add(splitter2);
            swFilterCollectionPanel1.ContentsPanel.Controls.Add(swCollapsablePanel4);
            swFilterCollectionPanel1.ContentsPanel.Controls.Add(splitter1);
            swFilterCollectionPanel1.ContentsPanel.Controls.Add(swCollapsablePanel1);
            swFilterCollectionPanel1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            swFilterCollectionPanel1.ContentsPanel.Enabled = true;
            swFilterCollectionPanel1.ContentsPanel.Location = new System.Drawing.Point(0, 26);
            swFilterCollectionPanel1.ContentsPanel.Name = "ContentsPanel";
            swFilterCollectionPanel1.ContentsPanel.Size = new System.Drawing.Size(241, 385);
            swFilterCollectionPanel1.ContentsPanel.TabIndex = 1;
            swFilterCollectionPanel1.HeaderHeight = 26;
            swFilterCollectionPanel1.Location = new System.Drawing.Point(557, 119);
            swFilterCollectionPanel1.Name = "swFilterCollectionPanel1";
            swFilterCollectionPanel1.Size = new System.Drawing.Size(241, 411);
            swFilterCollectionPanel1.TabIndex = 20;
            // 
            // swSidePanel
            // 
            // 
            // 
            // 
            swSidePanel.ContentsPanel.Controls.Add(swFilterSide1);
            swSidePanel.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            swSidePanel.ContentsPanel.Enabled = true;
            swSidePanel.ContentsPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            swSidePanel.ContentsPanel.Location = new System.Drawing.Point(0, 26);
            swSidePanel.ContentsPanel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swSidePanel.ContentsPanel.Name = "ContentsPanel";
            swSidePanel.ContentsPanel.Size = new System.Drawing.Size(241, 51);
            swSidePanel.ContentsPanel.TabIndex = 2;
            swSidePanel.Dock = System.Windows.Forms.DockStyle.Top;
            swSidePanel.IsCollapsed = true;
            swSidePanel.Location = new System.Drawing.Point(0, 248);
            swSidePanel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swSidePanel.Name = "swSidePanel";
            swSidePanel.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            swSidePanel.Size = new System.Drawing.Size(241, 77);
            swSidePanel.Splitter = null;
            swSidePanel.T_HeaderClearButtonFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            swSidePanel.T_HeaderExpandCollapseFont = new System.Drawing.Font("Segoe UI Symbol", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            swSidePanel.T_HeaderTitleFont = new System.Drawing.Font("Segoe UI Semibold", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            swSidePanel.TabIndex = 7;
            swSidePanel.Title = "Side";
            // 
            // swFilterSide1
            // 
            swFilterSide1.Dock = System.Windows.Forms.DockStyle.Fill;
            swFilterSide1.Location = new System.Drawing.Point(0, 0);
            swFilterSide1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swFilterSide1.Name = "swFilterSide1";
            swFilterSide1.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            swFilterSide1.QuantityExchangePropName = "QuantityExchange";
            swFilterSide1.Size = new System.Drawing.Size(241, 51);
            swFilterSide1.TabIndex = 0;
            // 
            // splitter2
            // 
            splitter2.Dock = System.Windows.Forms.DockStyle.Top;
            splitter2.Location = new System.Drawing.Point(0, 245);
            splitter2.Name = "splitter2";
            splitter2.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            splitter2.Size = new System.Drawing.Size(241, 3);
            splitter2.TabIndex = 5;
            splitter2.TabStop = false;
            // 
            // swCollapsablePanel4
            // 
            // 
            // 
            // 
            swCollapsablePanel4.ContentsPanel.Controls.Add(swFilterCoin1);
            swCollapsablePanel4.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            swCollapsablePanel4.ContentsPanel.Enabled = true;
            swCollapsablePanel4.ContentsPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            swCollapsablePanel4.ContentsPanel.Location = new System.Drawing.Point(0, 26);
            swCollapsablePanel4.ContentsPanel.Name = "ContentsPanel";
            swCollapsablePanel4.ContentsPanel.Size = new System.Drawing.Size(241, 116);
            swCollapsablePanel4.ContentsPanel.TabIndex = 2;
            swCollapsablePanel4.Dock = System.Windows.Forms.DockStyle.Top;
            swCollapsablePanel4.IsCollapsed = true;
            swCollapsablePanel4.Location = new System.Drawing.Point(0, 103);
            swCollapsablePanel4.Name = "swCollapsablePanel4";
            swCollapsablePanel4.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            swCollapsablePanel4.Size = new System.Drawing.Size(241, 142);
            swCollapsablePanel4.Splitter = splitter2;
            swCollapsablePanel4.T_HeaderClearButtonFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            swCollapsablePanel4.T_HeaderExpandCollapseFont = new System.Drawing.Font("Segoe UI Symbol", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            swCollapsablePanel4.T_HeaderTitleFont = new System.Drawing.Font("Segoe UI Semibold", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            swCollapsablePanel4.TabIndex = 3;
            swCollapsablePanel4.Title = "Base Currency";
            // 
            // swFilterCoin1
            // 
            swFilterCoin1.CategoryPropertyName = "";
            swFilterCoin1.DataPropertyName = "BaseCurrency";
            swFilterCoin1.Dock = System.Windows.Forms.DockStyle.Fill;
            swFilterCoin1.Location = new System.Drawing.Point(0, 0);
            swFilterCoin1.Name = "swFilterCoin1";
            swFilterCoin1.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            swFilterCoin1.Size = new System.Drawing.Size(241, 116);
            swFilterCoin1.SortPropertyName = "QuantityExchange";
            swFilterCoin1.TabIndex = 0;
            // 
            // splitter1
            // 
            splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            splitter1.Location = new System.Drawing.Point(0, 100);
            splitter1.Name = "splitter1";
            splitter1.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            splitter1.Size = new System.Drawing.Size(241, 3);
            splitter1.TabIndex = 4;
            splitter1.TabStop = false;
            // 
            // swCollapsablePanel1
            // 
            // 
            // 
            // 
            swCollapsablePanel1.ContentsPanel.Controls.Add(swFilterAccount1);
            swCollapsablePanel1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            swCollapsablePanel1.ContentsPanel.Enabled = true;
            swCollapsablePanel1.ContentsPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            swCollapsablePanel1.ContentsPanel.Location = new System.Drawing.Point(0, 26);
            swCollapsablePanel1.ContentsPanel.Name = "ContentsPanel";
            swCollapsablePanel1.ContentsPanel.Size = new System.Drawing.Size(241, 74);
            swCollapsablePanel1.ContentsPanel.TabIndex = 2;
            swCollapsablePanel1.Dock = System.Windows.Forms.DockStyle.Top;
            swCollapsablePanel1.IsCollapsed = true;
            swCollapsablePanel1.Location = new System.Drawing.Point(0, 0);
            swCollapsablePanel1.Name = "swCollapsablePanel1";
            swCollapsablePanel1.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            swCollapsablePanel1.Size = new System.Drawing.Size(241, 100);
            swCollapsablePanel1.Splitter = splitter1;
            swCollapsablePanel1.T_HeaderClearButtonFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            swCollapsablePanel1.T_HeaderExpandCollapseFont = new System.Drawing.Font("Segoe UI Symbol", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            swCollapsablePanel1.T_HeaderTitleFont = new System.Drawing.Font("Segoe UI Semibold", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            swCollapsablePanel1.TabIndex = 0;
            swCollapsablePanel1.Title = "Accounts";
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
            swFilterAccount1.Size = new System.Drawing.Size(241, 74);
            swFilterAccount1.TabIndex = 0;
            // 
            // frmSWCompletedOrders
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1202, 571);
            Controls.Add(swTableComponentContainer1);
            Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            Name = "frmSWCompletedOrders";
            Text = "Completed Orders";
            FormClosing += frmSWOrders_FormClosing;
            Load += frmSWOrders_Load;
            swTableHeader1.ContentsPanel.ResumeLayout(false);
            swTableHeader1.ResumeLayout(false);
            swTableHeader1.PerformLayout();
            swTableComponentContainer1.ResumeLayout(false);
            swFilterCollectionPanel1.ContentsPanel.ResumeLayout(false);
            swFilterCollectionPanel1.ResumeLayout(false);
            swSidePanel.ContentsPanel.ResumeLayout(false);
            swSidePanel.ResumeLayout(false);
            swCollapsablePanel4.ContentsPanel.ResumeLayout(false);
            swCollapsablePanel4.ResumeLayout(false);
            swCollapsablePanel1.ContentsPanel.ResumeLayout(false);
            swCollapsablePanel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private Sandwich.CustomControls.AdvancedDataGridView.swTableController swTableController1;
        private swOrdersTable swCompletedOrdersMainCompletedOrdersTable;
        private Sandwich.CustomControls.AdvancedDataGridView.swTableHeader swTableHeader1;
        private Sandwich.CustomControls.AdvancedDataGridView.swTableComponentContainer swTableComponentContainer1;
        private Sandwich.CustomControls.swButton btnClearSelected;
        private Sandwich.CustomControls.AdvancedDataGridView.swFilterCollectionPanel swFilterCollectionPanel1;
        private System.Windows.Forms.Splitter splitter2;
        private Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel swCollapsablePanel4;
        private UI_Prototypes.QuickFilters.Filters.swFilterCoin swFilterCoin1;
        private System.Windows.Forms.Splitter splitter1;
        private Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel swCollapsablePanel1;
        private UI_Prototypes.QuickFilters.Filters.swFilterAccount swFilterAccount1;
        private Sandwich.CustomControls.swButton btnClearAll;
        private Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel swSidePanel;
        private UI_Prototypes.QuickFilters.Filters.swFilterSide swFilterSide1;
        private Sandwich.CustomControls.swCheckBox swCBShowAlgoOrders;
    }
}
