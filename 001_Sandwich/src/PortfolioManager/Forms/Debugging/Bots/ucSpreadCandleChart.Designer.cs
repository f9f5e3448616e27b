namespace Sandwich.PortfolioManager.Forms.Debugging.Bots
{
    partial class ucSpreadCandleChart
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.tglBids = new Sandwich.CustomControls.swToggle();
            this.tglOffers = new Sandwich.CustomControls.swToggle();
            this.lblSpreadInstrument = new Sandwich.CustomControls.swLabel();
            this.pnlChart = new System.Windows.Forms.Panel();
            this.btnAutoScale = new Sandwich.CustomControls.swButton();
            this.cartesianChart = new LiveChartsCore.SkiaSharpView.WinForms.CartesianChart();
            this.pnlHeader.SuspendLayout();
            this.pnlChart.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.tglBids);
            this.pnlHeader.Controls.Add(this.tglOffers);
            this.pnlHeader.Controls.Add(this.lblSpreadInstrument);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(700, 37);
            this.pnlHeader.TabIndex = 0;
            // 
            // tglBids
            // 
            this.tglBids.Alignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.tglBids.Checked = true;
            this.tglBids.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglBids.Location = new System.Drawing.Point(480, 0);
            this.tglBids.Name = "tglBids";
            this.tglBids.Size = new System.Drawing.Size(110, 37);
            this.tglBids.TabIndex = 2;
            this.tglBids.Text = "Bid Spread";
            this.tglBids.CheckedChanged += new System.EventHandler(this.tglBids_CheckedChanged);
            // 
            // tglOffers
            // 
            this.tglOffers.Alignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.tglOffers.Checked = true;
            this.tglOffers.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglOffers.Location = new System.Drawing.Point(590, 0);
            this.tglOffers.Name = "tglOffers";
            this.tglOffers.Size = new System.Drawing.Size(110, 37);
            this.tglOffers.TabIndex = 1;
            this.tglOffers.Text = "Offer Spread";
            this.tglOffers.CheckedChanged += new System.EventHandler(this.tglOffers_CheckedChanged);
            // 
            // lblSpreadInstrument
            // 
            this.lblSpreadInstrument.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblSpreadInstrument.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblSpreadInstrument.HideInPrivacyMode = false;
            this.lblSpreadInstrument.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblSpreadInstrument.Location = new System.Drawing.Point(0, 0);
            this.lblSpreadInstrument.Name = "lblSpreadInstrument";
            this.lblSpreadInstrument.PrivacyModeReplacementText = "***";
            this.lblSpreadInstrument.Size = new System.Drawing.Size(55, 37);
            this.lblSpreadInstrument.TabIndex = 0;
            this.lblSpreadInstrument.Text = "SpreadInstrument";
            this.lblSpreadInstrument.WidgetLabelFontSize = 15F;
            // 
            // pnlChart
            // 
            this.pnlChart.Controls.Add(this.btnAutoScale);
            this.pnlChart.Controls.Add(this.cartesianChart);
            this.pnlChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlChart.Location = new System.Drawing.Point(0, 37);
            this.pnlChart.Name = "pnlChart";
            this.pnlChart.Padding = new System.Windows.Forms.Padding(5);
            this.pnlChart.Size = new System.Drawing.Size(700, 359);
            this.pnlChart.TabIndex = 1;
            // 
            // btnAutoScale
            // 
            this.btnAutoScale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAutoScale.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAutoScale.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.btnAutoScale.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnAutoScale.Image = null;
            this.btnAutoScale.ImageDisabled = null;
            this.btnAutoScale.Location = new System.Drawing.Point(669, 328);
            this.btnAutoScale.Name = "btnAutoScale";
            this.btnAutoScale.ShowBorder = true;
            this.btnAutoScale.Size = new System.Drawing.Size(23, 23);
            this.btnAutoScale.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.btnAutoScale.TabIndex = 2;
            this.btnAutoScale.Text = "A";
            this.btnAutoScale.UseVisualStyleBackColor = true;
            this.btnAutoScale.Click += new System.EventHandler(this.btnAutoScale_Click);
            // 
            // cartesianChart
            // 
            this.cartesianChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cartesianChart.Location = new System.Drawing.Point(5, 5);
            this.cartesianChart.Name = "cartesianChart";
            this.cartesianChart.Size = new System.Drawing.Size(690, 349);
            this.cartesianChart.TabIndex = 0;
            this.cartesianChart.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.CartesianChart_MouseWheel);
            // 
            // ucSpreadCandleChart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlChart);
            this.Controls.Add(this.pnlHeader);
            this.Name = "ucSpreadCandleChart";
            this.Size = new System.Drawing.Size(700, 396);
            this.pnlHeader.ResumeLayout(false);
            this.pnlChart.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private CustomControls.swButton btnLogScale;
        private LiveChartsCore.SkiaSharpView.WinForms.CartesianChart cartesianChart;
        private Panel pnlHeader;
        private Panel pnlChart;
        private CustomControls.swButton btnAutoScale;
        private CustomControls.swLabel lblSpreadInstrument;
        private CustomControls.swToggle tglBids;
        private CustomControls.swToggle tglOffers;
    }
}
