namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    partial class ucPositionsOrders
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucPositionsOrders));
            this.pnlPosOrdMain = new System.Windows.Forms.Panel();
            this.swPositionsDMA = new swPositionsTable();
            this.swCompletedOrdersDMA = new swOrdersTable();
            this.swOrdersDMA = new swOrdersTable();
            this.pnlProfSelectionTabs = new System.Windows.Forms.Panel();
            this.rbtnCompletedOrders = new Sandwich.CustomControls.swRadioButton();
            this.rbtnOrders = new Sandwich.CustomControls.swRadioButton();
            this.rbtnPositions = new Sandwich.CustomControls.swRadioButton();
            this.cbxShowAll = new Sandwich.CustomControls.swCheckBox();
            this.pnlOrdersControls = new System.Windows.Forms.Panel();
            this.btnCancelAllOrders = new Sandwich.CustomControls.swButton();
            this.cbxShowAllOrders = new Sandwich.CustomControls.swCheckBox();
            this.cbxShowAllCompletedOrders = new Sandwich.CustomControls.swCheckBox();
            this.pnlPosOrdMain.SuspendLayout();
            this.pnlProfSelectionTabs.SuspendLayout();
            this.pnlOrdersControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlPosOrdMain
            // 
            this.pnlPosOrdMain.Controls.Add(this.swPositionsDMA);
            this.pnlPosOrdMain.Controls.Add(this.swCompletedOrdersDMA);
            this.pnlPosOrdMain.Controls.Add(this.swOrdersDMA);
            this.pnlPosOrdMain.Controls.Add(this.pnlProfSelectionTabs);
            this.pnlPosOrdMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlPosOrdMain.Location = new System.Drawing.Point(0, 0);
            this.pnlPosOrdMain.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlPosOrdMain.Name = "pnlPosOrdMain";
            this.pnlPosOrdMain.Size = new System.Drawing.Size(1172, 479);
            this.pnlPosOrdMain.TabIndex = 4;
            // 
            // swPositionsDMA
            // 
            this.swPositionsDMA.Location = new System.Drawing.Point(358, 100);
            this.swPositionsDMA.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.swPositionsDMA.Name = "swPositionsDMA";
            this.swPositionsDMA.Size = new System.Drawing.Size(300, 213);
            this.swPositionsDMA.TabIndex = 125;
            // 
            // swCompletedOrdersDMA
            // 
            this.swCompletedOrdersDMA.ColumnHeaderHeight = -1;
            this.swCompletedOrdersDMA.Location = new System.Drawing.Point(726, 85);
            this.swCompletedOrdersDMA.Name = "swOrdersRecentDMA";
            this.swCompletedOrdersDMA.RowHeight = -1;
            this.swCompletedOrdersDMA.ShowCancelColumn = false;
            this.swCompletedOrdersDMA.ShowCountOnGroupTitles = true;
            this.swCompletedOrdersDMA.ShowGroupLinesHorizontal = true;
            this.swCompletedOrdersDMA.ShowGroupLinesVertical = true;
            this.swCompletedOrdersDMA.Size = new System.Drawing.Size(238, 228);
            this.swCompletedOrdersDMA.TabIndex = 124;
            // 
            // swOrdersDMA
            // 
            this.swOrdersDMA.ColumnHeaderHeight = -1;
            this.swOrdersDMA.Location = new System.Drawing.Point(63, 100);
            this.swOrdersDMA.Name = "swOrdersDMA";
            this.swOrdersDMA.RowHeight = -1;
            this.swOrdersDMA.ShowCancelColumn = false;
            this.swOrdersDMA.ShowCountOnGroupTitles = true;
            this.swOrdersDMA.ShowGroupLinesHorizontal = true;
            this.swOrdersDMA.ShowGroupLinesVertical = true;
            this.swOrdersDMA.Size = new System.Drawing.Size(238, 228);
            this.swOrdersDMA.TabIndex = 123;
            // 
            // pnlProfSelectionTabs
            // 
            this.pnlProfSelectionTabs.Controls.Add(this.rbtnCompletedOrders);
            this.pnlProfSelectionTabs.Controls.Add(this.rbtnOrders);
            this.pnlProfSelectionTabs.Controls.Add(this.rbtnPositions);
            this.pnlProfSelectionTabs.Controls.Add(this.cbxShowAll);
            this.pnlProfSelectionTabs.Controls.Add(this.pnlOrdersControls);
            this.pnlProfSelectionTabs.Controls.Add(this.cbxShowAllCompletedOrders);
            this.pnlProfSelectionTabs.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlProfSelectionTabs.Location = new System.Drawing.Point(0, 0);
            this.pnlProfSelectionTabs.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlProfSelectionTabs.Name = "pnlProfSelectionTabs";
            this.pnlProfSelectionTabs.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            this.pnlProfSelectionTabs.Size = new System.Drawing.Size(1172, 29);
            this.pnlProfSelectionTabs.TabIndex = 115;
            // 
            // rbtnCompletedOrders
            // 
            this.rbtnCompletedOrders.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnCompletedOrders.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Underline;
            this.rbtnCompletedOrders.Dock = System.Windows.Forms.DockStyle.Left;
            this.rbtnCompletedOrders.FontBold = false;
            this.rbtnCompletedOrders.FontSize = 9F;
            this.rbtnCompletedOrders.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.rbtnCompletedOrders.Location = new System.Drawing.Point(252, 0);
            this.rbtnCompletedOrders.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnCompletedOrders.Name = "rbtnRecentOrders";
            this.rbtnCompletedOrders.OverrideTheme = true;
            this.rbtnCompletedOrders.Size = new System.Drawing.Size(170, 29);
            this.rbtnCompletedOrders.TabIndex = 13;
            this.rbtnCompletedOrders.Text = "Completed Orders (111)";
            this.rbtnCompletedOrders.UseVisualStyleBackColor = true;
            this.rbtnCompletedOrders.CheckedChanged += new System.EventHandler(this.rbtnTab_CheckChanged);
            this.rbtnCompletedOrders.Click += new System.EventHandler(this.rbtnTab_Click);
            this.rbtnCompletedOrders.MouseEnter += new System.EventHandler(this.rbtnTab_Enter);
            this.rbtnCompletedOrders.MouseLeave += new System.EventHandler(this.rbtnTab_Leave);
            // 
            // rbtnOrders
            // 
            this.rbtnOrders.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnOrders.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Underline;
            this.rbtnOrders.Dock = System.Windows.Forms.DockStyle.Left;
            this.rbtnOrders.FontBold = false;
            this.rbtnOrders.FontSize = 9F;
            this.rbtnOrders.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.rbtnOrders.Location = new System.Drawing.Point(132, 0);
            this.rbtnOrders.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnOrders.Name = "rbtnOrders";
            this.rbtnOrders.OverrideTheme = true;
            this.rbtnOrders.Size = new System.Drawing.Size(120, 29);
            this.rbtnOrders.TabIndex = 12;
            this.rbtnOrders.Text = "Orders";
            this.rbtnOrders.UseVisualStyleBackColor = true;
            this.rbtnOrders.CheckedChanged += new System.EventHandler(this.rbtnTab_CheckChanged);
            this.rbtnOrders.Click += new System.EventHandler(this.rbtnTab_Click);
            this.rbtnOrders.MouseEnter += new System.EventHandler(this.rbtnTab_Enter);
            this.rbtnOrders.MouseLeave += new System.EventHandler(this.rbtnTab_Leave);
            // 
            // rbtnPositions
            // 
            this.rbtnPositions.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnPositions.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Underline;
            this.rbtnPositions.Checked = true;
            this.rbtnPositions.Dock = System.Windows.Forms.DockStyle.Left;
            this.rbtnPositions.FontBold = false;
            this.rbtnPositions.FontSize = 9F;
            this.rbtnPositions.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.rbtnPositions.Location = new System.Drawing.Point(12, 0);
            this.rbtnPositions.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnPositions.Name = "rbtnPositions";
            this.rbtnPositions.OverrideTheme = true;
            this.rbtnPositions.Size = new System.Drawing.Size(120, 29);
            this.rbtnPositions.TabIndex = 11;
            this.rbtnPositions.TabStop = true;
            this.rbtnPositions.Text = "Positions";
            this.rbtnPositions.UseVisualStyleBackColor = true;
            this.rbtnPositions.CheckedChanged += new System.EventHandler(this.rbtnTab_CheckChanged);
            this.rbtnPositions.Click += new System.EventHandler(this.rbtnTab_Click);
            this.rbtnPositions.MouseEnter += new System.EventHandler(this.rbtnTab_Enter);
            this.rbtnPositions.MouseLeave += new System.EventHandler(this.rbtnTab_Leave);
            // 
            // cbxShowAll
            // 
            this.cbxShowAll.Appearance = System.Windows.Forms.Appearance.Button;
            this.cbxShowAll.BoldFontOnCheck = false;
            this.cbxShowAll.CheckBoxText = "Show All From Account";
            this.cbxShowAll.CheckStyle = Sandwich.CustomControls.swCheckBox.Style.Box;
            this.cbxShowAll.Dock = System.Windows.Forms.DockStyle.Right;
            this.cbxShowAll.FlatAppearance.BorderSize = 0;
            this.cbxShowAll.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.cbxShowAll.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.cbxShowAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbxShowAll.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.cbxShowAll.HalfChecked = false;
            this.cbxShowAll.LightColorFont = false;
            this.cbxShowAll.Location = new System.Drawing.Point(588, 0);
            this.cbxShowAll.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cbxShowAll.Name = "cbxShowAll";
            this.cbxShowAll.Size = new System.Drawing.Size(162, 29);
            this.cbxShowAll.TabIndex = 10;
            this.cbxShowAll.UseVisualStyleBackColor = false;
            this.cbxShowAll.CheckedChanged += new System.EventHandler(this.cbInstrumentFilter_CheckedChanged);
            // 
            // pnlOrdersControls
            // 
            this.pnlOrdersControls.AutoSize = true;
            this.pnlOrdersControls.Controls.Add(this.btnCancelAllOrders);
            this.pnlOrdersControls.Controls.Add(this.cbxShowAllOrders);
            this.pnlOrdersControls.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlOrdersControls.Location = new System.Drawing.Point(750, 0);
            this.pnlOrdersControls.Name = "pnlOrdersControls";
            this.pnlOrdersControls.Size = new System.Drawing.Size(260, 29);
            this.pnlOrdersControls.TabIndex = 126;
            // 
            // btnCancelAllOrders
            // 
            this.btnCancelAllOrders.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnCancelAllOrders.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancelAllOrders.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnCancelAllOrders.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnCancelAllOrders.Image = (System.Drawing.Image)resources.GetObject("btnCancelAllOrders.Image");
            this.btnCancelAllOrders.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelAllOrders.ImageDisabled = (System.Drawing.Image)resources.GetObject("btnCancelAllOrders.ImageDisabled");
            this.btnCancelAllOrders.Location = new System.Drawing.Point(0, 0);
            this.btnCancelAllOrders.Name = "btnCancelAllOrders";
            this.btnCancelAllOrders.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnCancelAllOrders.ShowBorder = false;
            this.btnCancelAllOrders.Size = new System.Drawing.Size(98, 29);
            this.btnCancelAllOrders.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.btnCancelAllOrders.TabIndex = 0;
            this.btnCancelAllOrders.Text = "Cancel All";
            this.btnCancelAllOrders.UseVisualStyleBackColor = true;
            this.btnCancelAllOrders.Click += new System.EventHandler(this.btnCancelAllOrders_Click);
            // 
            // cbxShowAllOrders
            // 
            this.cbxShowAllOrders.Appearance = System.Windows.Forms.Appearance.Button;
            this.cbxShowAllOrders.BoldFontOnCheck = false;
            this.cbxShowAllOrders.CheckBoxText = "Show All From Account";
            this.cbxShowAllOrders.CheckStyle = Sandwich.CustomControls.swCheckBox.Style.Box;
            this.cbxShowAllOrders.Dock = System.Windows.Forms.DockStyle.Right;
            this.cbxShowAllOrders.FlatAppearance.BorderSize = 0;
            this.cbxShowAllOrders.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.cbxShowAllOrders.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.cbxShowAllOrders.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbxShowAllOrders.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.cbxShowAllOrders.HalfChecked = false;
            this.cbxShowAllOrders.LightColorFont = false;
            this.cbxShowAllOrders.Location = new System.Drawing.Point(98, 0);
            this.cbxShowAllOrders.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cbxShowAllOrders.Name = "cbxShowAllOrders";
            this.cbxShowAllOrders.Size = new System.Drawing.Size(162, 29);
            this.cbxShowAllOrders.TabIndex = 9;
            this.cbxShowAllOrders.UseVisualStyleBackColor = false;
            this.cbxShowAllOrders.CheckedChanged += new System.EventHandler(this.cbInstrumentFilter_CheckedChanged);
            // 
            // cbxShowAllCompletedOrders
            // 
            this.cbxShowAllCompletedOrders.Appearance = System.Windows.Forms.Appearance.Button;
            this.cbxShowAllCompletedOrders.BoldFontOnCheck = false;
            this.cbxShowAllCompletedOrders.CheckBoxText = "Show All From Account";
            this.cbxShowAllCompletedOrders.CheckStyle = Sandwich.CustomControls.swCheckBox.Style.Box;
            this.cbxShowAllCompletedOrders.Dock = System.Windows.Forms.DockStyle.Right;
            this.cbxShowAllCompletedOrders.FlatAppearance.BorderSize = 0;
            this.cbxShowAllCompletedOrders.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.cbxShowAllCompletedOrders.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.cbxShowAllCompletedOrders.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbxShowAllCompletedOrders.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.cbxShowAllCompletedOrders.HalfChecked = false;
            this.cbxShowAllCompletedOrders.LightColorFont = false;
            this.cbxShowAllCompletedOrders.Location = new System.Drawing.Point(1010, 0);
            this.cbxShowAllCompletedOrders.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cbxShowAllCompletedOrders.Name = "cbxShowAllRecentOrders";
            this.cbxShowAllCompletedOrders.Size = new System.Drawing.Size(162, 29);
            this.cbxShowAllCompletedOrders.TabIndex = 8;
            this.cbxShowAllCompletedOrders.UseVisualStyleBackColor = false;
            this.cbxShowAllCompletedOrders.CheckedChanged += new System.EventHandler(this.cbInstrumentFilter_CheckedChanged);
            // 
            // ucPositionsOrders
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlPosOrdMain);
            this.Name = "ucPositionsOrders";
            this.Size = new System.Drawing.Size(1172, 479);
            this.pnlPosOrdMain.ResumeLayout(false);
            this.pnlProfSelectionTabs.ResumeLayout(false);
            this.pnlProfSelectionTabs.PerformLayout();
            this.pnlOrdersControls.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel pnlPosOrdMain;
        private System.Windows.Forms.Panel pnlProfSelectionTabs;
        private Sandwich.CustomControls.swCheckBox cbxShowAll;
        private Sandwich.CustomControls.swCheckBox cbxShowAllOrders;
        private Sandwich.CustomControls.swCheckBox cbxShowAllCompletedOrders;
        private Sandwich.CustomControls.swRadioButton rbtnCompletedOrders;
        private Sandwich.CustomControls.swRadioButton rbtnOrders;
        private Sandwich.CustomControls.swRadioButton rbtnPositions;
        private swOrdersTable swOrdersDMA;
        private swOrdersTable swCompletedOrdersDMA;
        private swPositionsTable swPositionsDMA;
        private System.Windows.Forms.Panel pnlOrdersControls;
        private Sandwich.CustomControls.swButton btnCancelAllOrders;
    }
}
