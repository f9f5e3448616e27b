namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    partial class ucAccountInfo
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucAccountInfo));
            this.tpnl = new System.Windows.Forms.TableLayoutPanel();
            this.lblMinPriceIncr_Value = new System.Windows.Forms.Label();
            this.lblMaxOrderSize_Value = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblMarginMode_Value = new Sandwich.CustomControls.swLinkLabel();
            this.lblAvailableBalance_Value2 = new Sandwich.CustomControls.swLinkLabel();
            this.lblLeverage = new System.Windows.Forms.Label();
            this.lblAvailableBalance_Value1 = new Sandwich.CustomControls.swLinkLabel();
            this.lblAvailableBalance = new System.Windows.Forms.Label();
            this.lblLeverage_Value = new Sandwich.CustomControls.swLinkLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblMarginInfo = new System.Windows.Forms.Label();
            this.lblMarginMode = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tpnl.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tpnl
            // 
            this.tpnl.ColumnCount = 2;
            this.tpnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnl.Controls.Add(this.lblMinPriceIncr_Value, 1, 7);
            this.tpnl.Location = new System.Drawing.Point(0, 0);
            this.tpnl.Name = "tpnl";
            this.tpnl.RowCount = 8;
            this.tpnl.Size = new System.Drawing.Size(200, 100);
            this.tpnl.TabIndex = 0;
            // 
            // lblMinPriceIncr_Value
            // 
            this.lblMinPriceIncr_Value.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMinPriceIncr_Value.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblMinPriceIncr_Value.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.lblMinPriceIncr_Value.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblMinPriceIncr_Value.Location = new System.Drawing.Point(104, 3);
            this.lblMinPriceIncr_Value.Margin = new System.Windows.Forms.Padding(4, 3, 15, 3);
            this.lblMinPriceIncr_Value.Name = "lblMinPriceIncr_Value";
            this.lblMinPriceIncr_Value.Size = new System.Drawing.Size(81, 94);
            this.lblMinPriceIncr_Value.TabIndex = 71;
            this.lblMinPriceIncr_Value.Text = "price inc";
            this.lblMinPriceIncr_Value.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblMaxOrderSize_Value
            // 
            this.lblMaxOrderSize_Value.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMaxOrderSize_Value.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblMaxOrderSize_Value.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.lblMaxOrderSize_Value.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblMaxOrderSize_Value.Location = new System.Drawing.Point(104, 3);
            this.lblMaxOrderSize_Value.Margin = new System.Windows.Forms.Padding(4, 3, 15, 3);
            this.lblMaxOrderSize_Value.Name = "lblMaxOrderSize_Value";
            this.lblMaxOrderSize_Value.Size = new System.Drawing.Size(165, 24);
            this.lblMaxOrderSize_Value.TabIndex = 71;
            this.lblMaxOrderSize_Value.Text = "max order size";
            this.lblMaxOrderSize_Value.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.panel2, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblLeverage, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblAvailableBalance_Value1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblAvailableBalance, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblLeverage_Value, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(368, 109);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lblMarginMode_Value);
            this.panel2.Controls.Add(this.lblAvailableBalance_Value2);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(188, 39);
            this.panel2.Margin = new System.Windows.Forms.Padding(4, 3, 15, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(165, 30);
            this.panel2.TabIndex = 76;
            // 
            // lblMarginMode_Value
            // 
            this.lblMarginMode_Value.DisabledLinkColor = System.Drawing.Color.DimGray;
            this.lblMarginMode_Value.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMarginMode_Value.HideInPrivacyMode = false;
            this.lblMarginMode_Value.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblMarginMode_Value.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.lblMarginMode_Value.Location = new System.Drawing.Point(42, 0);
            this.lblMarginMode_Value.Margin = new System.Windows.Forms.Padding(4, 3, 15, 3);
            this.lblMarginMode_Value.Name = "lblMarginMode_Value";
            this.lblMarginMode_Value.PrivacyModeReplacementText = "***";
            this.lblMarginMode_Value.Size = new System.Drawing.Size(123, 30);
            this.lblMarginMode_Value.TabIndex = 71;
            this.lblMarginMode_Value.TabStop = true;
            this.lblMarginMode_Value.Text = "Cross";
            this.lblMarginMode_Value.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblMarginMode_Value.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblLeverageMargin_LinkClicked);
            // 
            // lblAvailableBalance_Value2
            // 
            this.lblAvailableBalance_Value2.DisabledLinkColor = System.Drawing.Color.DimGray;
            this.lblAvailableBalance_Value2.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblAvailableBalance_Value2.HideInPrivacyMode = true;
            this.lblAvailableBalance_Value2.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblAvailableBalance_Value2.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.lblAvailableBalance_Value2.Location = new System.Drawing.Point(0, 0);
            this.lblAvailableBalance_Value2.Margin = new System.Windows.Forms.Padding(4, 3, 15, 3);
            this.lblAvailableBalance_Value2.Name = "lblAvailableBalance_Value2";
            this.lblAvailableBalance_Value2.PrivacyModeReplacementText = "***";
            this.lblAvailableBalance_Value2.Size = new System.Drawing.Size(42, 30);
            this.lblAvailableBalance_Value2.TabIndex = 75;
            this.lblAvailableBalance_Value2.TabStop = true;
            this.lblAvailableBalance_Value2.Text = "3 BTC";
            this.lblAvailableBalance_Value2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblAvailableBalance_Value2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblAvailableBalance_LinkClicked);
            // 
            // lblLeverage
            // 
            this.lblLeverage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLeverage.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblLeverage.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.lblLeverage.Location = new System.Drawing.Point(4, 72);
            this.lblLeverage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLeverage.Name = "lblLeverage";
            this.lblLeverage.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            this.lblLeverage.Size = new System.Drawing.Size(176, 37);
            this.lblLeverage.TabIndex = 71;
            this.lblLeverage.Text = "Leverage:";
            this.lblLeverage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAvailableBalance_Value1
            // 
            this.lblAvailableBalance_Value1.DisabledLinkColor = System.Drawing.Color.DimGray;
            this.lblAvailableBalance_Value1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAvailableBalance_Value1.HideInPrivacyMode = true;
            this.lblAvailableBalance_Value1.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblAvailableBalance_Value1.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.lblAvailableBalance_Value1.Location = new System.Drawing.Point(188, 3);
            this.lblAvailableBalance_Value1.Margin = new System.Windows.Forms.Padding(4, 3, 15, 3);
            this.lblAvailableBalance_Value1.Name = "lblAvailableBalance_Value1";
            this.lblAvailableBalance_Value1.PrivacyModeReplacementText = "***";
            this.lblAvailableBalance_Value1.Size = new System.Drawing.Size(165, 30);
            this.lblAvailableBalance_Value1.TabIndex = 73;
            this.lblAvailableBalance_Value1.TabStop = true;
            this.lblAvailableBalance_Value1.Text = "10 USD";
            this.lblAvailableBalance_Value1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblAvailableBalance_Value1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblAvailableBalance_LinkClicked);
            // 
            // lblAvailableBalance
            // 
            this.lblAvailableBalance.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAvailableBalance.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblAvailableBalance.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.lblAvailableBalance.Location = new System.Drawing.Point(4, 0);
            this.lblAvailableBalance.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAvailableBalance.Name = "lblAvailableBalance";
            this.lblAvailableBalance.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            this.lblAvailableBalance.Size = new System.Drawing.Size(176, 36);
            this.lblAvailableBalance.TabIndex = 72;
            this.lblAvailableBalance.Text = "Available Balance:";
            this.lblAvailableBalance.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblLeverage_Value
            // 
            this.lblLeverage_Value.DisabledLinkColor = System.Drawing.Color.DimGray;
            this.lblLeverage_Value.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLeverage_Value.HideInPrivacyMode = false;
            this.lblLeverage_Value.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblLeverage_Value.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.lblLeverage_Value.Location = new System.Drawing.Point(188, 75);
            this.lblLeverage_Value.Margin = new System.Windows.Forms.Padding(4, 3, 15, 3);
            this.lblLeverage_Value.Name = "lblLeverage_Value";
            this.lblLeverage_Value.PrivacyModeReplacementText = "***";
            this.lblLeverage_Value.Size = new System.Drawing.Size(165, 31);
            this.lblLeverage_Value.TabIndex = 76;
            this.lblLeverage_Value.TabStop = true;
            this.lblLeverage_Value.Text = "x10";
            this.lblLeverage_Value.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblLeverage_Value.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblLeverageMargin_LinkClicked);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblMarginInfo);
            this.panel1.Controls.Add(this.lblMarginMode);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 39);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(178, 30);
            this.panel1.TabIndex = 77;
            // 
            // lblMarginInfo
            // 
            this.lblMarginInfo.Cursor = System.Windows.Forms.Cursors.Help;
            this.lblMarginInfo.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblMarginInfo.Image = (System.Drawing.Image)resources.GetObject("lblMarginInfo.Image");
            this.lblMarginInfo.Location = new System.Drawing.Point(97, 0);
            this.lblMarginInfo.Name = "lblMarginInfo";
            this.lblMarginInfo.Size = new System.Drawing.Size(25, 30);
            this.lblMarginInfo.TabIndex = 72;
            this.lblMarginInfo.Click += new System.EventHandler(this.lblMarginInfo_Click);
            // 
            // lblMarginMode
            // 
            this.lblMarginMode.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblMarginMode.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblMarginMode.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.lblMarginMode.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblMarginMode.Location = new System.Drawing.Point(0, 0);
            this.lblMarginMode.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblMarginMode.Name = "lblMarginMode";
            this.lblMarginMode.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            this.lblMarginMode.Size = new System.Drawing.Size(97, 30);
            this.lblMarginMode.TabIndex = 71;
            this.lblMarginMode.Text = "Margin Mode:";
            this.lblMarginMode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ucAccountInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ucAccountInfo";
            this.Size = new System.Drawing.Size(368, 109);
            this.tpnl.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tpnl;
        private System.Windows.Forms.Label lblMinPriceIncr_Value;
        private System.Windows.Forms.Label lblMaxOrderSize_Value;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label lblLeverage;
        private System.Windows.Forms.Label lblMarginMode;
        private Sandwich.CustomControls.swLinkLabel lblMarginMode_Value;
        private System.Windows.Forms.Label lblAvailableBalance;
        private Sandwich.CustomControls.swLinkLabel lblAvailableBalance_Value1;
        private Sandwich.CustomControls.swLinkLabel lblAvailableBalance_Value2;
        private Sandwich.CustomControls.swLinkLabel lblLeverage_Value;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblMarginInfo;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
