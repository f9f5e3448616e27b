namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    partial class ucPreTradeMetrics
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
            if (disposing)
            {
                Sandwich.Theming.ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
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
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucPreTradeMetrics));
            tableLayoutPanel1 = new TableLayoutPanel();
            lblSellSlippage = new CustomControls.swLabel();
            lblBuySlippage = new CustomControls.swLabel();
            lblInfo24HVol = new CustomControls.swInfoLabel();
            lblSellSweep = new CustomControls.swLabel();
            lblBuySweep = new CustomControls.swLabel();
            lblInfoSweepPrice = new CustomControls.swInfoLabel();
            lblInfoSlippage = new CustomControls.swInfoLabel();
            lblPOV = new CustomControls.swLabel();
            toolTip1 = new ToolTip(components);
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 3;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.Controls.Add(lblSellSlippage, 2, 1);
            tableLayoutPanel1.Controls.Add(lblBuySlippage, 1, 1);
            tableLayoutPanel1.Controls.Add(lblInfo24HVol, 0, 2);
            tableLayoutPanel1.Controls.Add(lblSellSweep, 2, 0);
            tableLayoutPanel1.Controls.Add(lblBuySweep, 1, 0);
            tableLayoutPanel1.Controls.Add(lblInfoSweepPrice, 0, 0);
            tableLayoutPanel1.Controls.Add(lblInfoSlippage, 0, 1);
            tableLayoutPanel1.Controls.Add(lblPOV, 2, 2);
            tableLayoutPanel1.Dock = DockStyle.Top;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Margin = new Padding(4, 3, 4, 3);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 3;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
            tableLayoutPanel1.Size = new Size(317, 62);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // lblSellSlippage
            // 
            lblSellSlippage.AutoSize = true;
            lblSellSlippage.Dock = DockStyle.Fill;
            lblSellSlippage.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblSellSlippage.HideInPrivacyMode = false;
            lblSellSlippage.LabelType = CustomControls.swLabel.Type.DMATitle;
            lblSellSlippage.Location = new Point(212, 20);
            lblSellSlippage.Margin = new Padding(4, 0, 4, 0);
            lblSellSlippage.Name = "lblSellSlippage";
            lblSellSlippage.PrivacyModeReplacementText = "***";
            lblSellSlippage.Size = new Size(101, 20);
            lblSellSlippage.TabIndex = 3;
            lblSellSlippage.Text = "-";
            lblSellSlippage.TextAlign = ContentAlignment.MiddleRight;
            lblSellSlippage.WidgetLabelFontSize = 15F;
            // 
            // lblBuySlippage
            // 
            lblBuySlippage.AutoSize = true;
            lblBuySlippage.Dock = DockStyle.Fill;
            lblBuySlippage.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblBuySlippage.HideInPrivacyMode = false;
            lblBuySlippage.LabelType = CustomControls.swLabel.Type.DMATitle;
            lblBuySlippage.Location = new Point(104, 20);
            lblBuySlippage.Margin = new Padding(4, 0, 4, 0);
            lblBuySlippage.Name = "lblBuySlippage";
            lblBuySlippage.PrivacyModeReplacementText = "***";
            lblBuySlippage.Size = new Size(100, 20);
            lblBuySlippage.TabIndex = 2;
            lblBuySlippage.Text = "-";
            lblBuySlippage.TextAlign = ContentAlignment.MiddleRight;
            lblBuySlippage.WidgetLabelFontSize = 15F;
            // 
            // lblInfo24HVol
            // 
            lblInfo24HVol.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(lblInfo24HVol, 2);
            lblInfo24HVol.Dock = DockStyle.Fill;
            lblInfo24HVol.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblInfo24HVol.HideInPrivacyMode = false;
            lblInfo24HVol.InfoText = "This is the order quantity entered as a proportion of the current 24-hour trade volume in the instrument.";
            lblInfo24HVol.LabelType = CustomControls.swLabel.Type.DMASub;
            lblInfo24HVol.Location = new Point(4, 40);
            lblInfo24HVol.Margin = new Padding(4, 0, 4, 0);
            lblInfo24HVol.Name = "lblInfo24HVol";
            lblInfo24HVol.PrivacyModeReplacementText = "***";
            lblInfo24HVol.Size = new Size(200, 22);
            lblInfo24HVol.TabIndex = 5;
            lblInfo24HVol.Text = "% of 24H Vol";
            lblInfo24HVol.TextAlign = ContentAlignment.MiddleLeft;
            lblInfo24HVol.WidgetLabelFontSize = 15F;
            // 
            // lblSellSweep
            // 
            lblSellSweep.AutoSize = true;
            lblSellSweep.Dock = DockStyle.Fill;
            lblSellSweep.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblSellSweep.HideInPrivacyMode = false;
            lblSellSweep.LabelType = CustomControls.swLabel.Type.DMATitle;
            lblSellSweep.Location = new Point(212, 0);
            lblSellSweep.Margin = new Padding(4, 0, 4, 0);
            lblSellSweep.Name = "lblSellSweep";
            lblSellSweep.PrivacyModeReplacementText = "***";
            lblSellSweep.Size = new Size(101, 20);
            lblSellSweep.TabIndex = 2;
            lblSellSweep.Text = "-";
            lblSellSweep.TextAlign = ContentAlignment.MiddleRight;
            lblSellSweep.WidgetLabelFontSize = 15F;
            // 
            // lblBuySweep
            // 
            lblBuySweep.AutoSize = true;
            lblBuySweep.Dock = DockStyle.Fill;
            lblBuySweep.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblBuySweep.HideInPrivacyMode = false;
            lblBuySweep.LabelType = CustomControls.swLabel.Type.DMATitle;
            lblBuySweep.Location = new Point(104, 0);
            lblBuySweep.Margin = new Padding(4, 0, 4, 0);
            lblBuySweep.Name = "lblBuySweep";
            lblBuySweep.PrivacyModeReplacementText = "***";
            lblBuySweep.Size = new Size(100, 20);
            lblBuySweep.TabIndex = 1;
            lblBuySweep.Text = "-";
            lblBuySweep.TextAlign = ContentAlignment.MiddleRight;
            lblBuySweep.WidgetLabelFontSize = 15F;
            // 
            // lblInfoSweepPrice
            // 
            lblInfoSweepPrice.AutoSize = true;
            lblInfoSweepPrice.Dock = DockStyle.Fill;
            lblInfoSweepPrice.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblInfoSweepPrice.HideInPrivacyMode = false;
            lblInfoSweepPrice.InfoText = "This is the estimated order execution price, based on the quantity entered and the prevailing orderbook, if the order were to execute immediately in its entirety.";
            lblInfoSweepPrice.LabelType = CustomControls.swLabel.Type.DMASub;
            lblInfoSweepPrice.Location = new Point(4, 0);
            lblInfoSweepPrice.Margin = new Padding(4, 0, 4, 0);
            lblInfoSweepPrice.Name = "lblInfoSweepPrice";
            lblInfoSweepPrice.PrivacyModeReplacementText = "***";
            lblInfoSweepPrice.Size = new Size(92, 20);
            lblInfoSweepPrice.TabIndex = 0;
            lblInfoSweepPrice.Text = "Est. Sweep Price";
            lblInfoSweepPrice.TextAlign = ContentAlignment.MiddleLeft;
            lblInfoSweepPrice.WidgetLabelFontSize = 15F;
            // 
            // lblInfoSlippage
            // 
            lblInfoSlippage.AutoSize = true;
            lblInfoSlippage.Dock = DockStyle.Fill;
            lblInfoSlippage.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblInfoSlippage.HideInPrivacyMode = false;
            lblInfoSlippage.InfoText = resources.GetString("lblInfoSlippage.InfoText");
            lblInfoSlippage.LabelType = CustomControls.swLabel.Type.DMASub;
            lblInfoSlippage.Location = new Point(4, 20);
            lblInfoSlippage.Margin = new Padding(4, 0, 4, 0);
            lblInfoSlippage.Name = "lblInfoSlippage";
            lblInfoSlippage.PrivacyModeReplacementText = "***";
            lblInfoSlippage.Size = new Size(92, 20);
            lblInfoSlippage.TabIndex = 6;
            lblInfoSlippage.Text = "Est. Slippage";
            lblInfoSlippage.TextAlign = ContentAlignment.MiddleLeft;
            lblInfoSlippage.WidgetLabelFontSize = 15F;
            // 
            // lblPOV
            // 
            lblPOV.AutoSize = true;
            lblPOV.Dock = DockStyle.Fill;
            lblPOV.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblPOV.HideInPrivacyMode = false;
            lblPOV.LabelType = CustomControls.swLabel.Type.DMATitle;
            lblPOV.Location = new Point(212, 40);
            lblPOV.Margin = new Padding(4, 0, 4, 0);
            lblPOV.Name = "lblPOV";
            lblPOV.PrivacyModeReplacementText = "***";
            lblPOV.Size = new Size(101, 22);
            lblPOV.TabIndex = 3;
            lblPOV.Text = "-";
            lblPOV.TextAlign = ContentAlignment.MiddleRight;
            lblPOV.WidgetLabelFontSize = 15F;
            // 
            // toolTip1
            // 
            toolTip1.AutomaticDelay = 1000;
            toolTip1.ToolTipIcon = ToolTipIcon.Info;
            toolTip1.ToolTipTitle = "Pre-Trade Metric Info";
            // 
            // ucPreTradeMetrics
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Font = new Font("Segoe UI", 9F);
            Margin = new Padding(4, 3, 4, 3);
            Name = "ucPreTradeMetrics";
            Size = new Size(317, 84);
            Load += ucPreTradeMetrics_Load;
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
        private TableLayoutPanel tableLayoutPanel1;
        private CustomControls.swInfoLabel lblInfo24HVol;
        private CustomControls.swLabel lblPOV;
        private CustomControls.swLabel lblSellSweep;
        private CustomControls.swLabel lblBuySweep;
        private CustomControls.swInfoLabel lblInfoSweepPrice;
        private CustomControls.swLabel lblSellSlippage;
        private CustomControls.swLabel lblBuySlippage;
        private CustomControls.swInfoLabel lblInfoSlippage;
        private ToolTip toolTip1;
    }
}
