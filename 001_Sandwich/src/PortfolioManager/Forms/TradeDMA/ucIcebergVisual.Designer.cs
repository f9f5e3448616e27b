namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    partial class ucIcebergVisual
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
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
            this.Name = "ucIcebergVisual";
            this.Size = new System.Drawing.Size(287, 308);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
