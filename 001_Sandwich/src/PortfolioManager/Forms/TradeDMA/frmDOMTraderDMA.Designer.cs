namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    partial class frmDOMTraderDMA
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

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // frmDOMTraderDMA
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1375, 812);
            this.Name = "frmDOMTraderDMA";
            this.Text = "DMA: BTCUSDT";
            this.ResumeLayout(false);
        }
    }
}
