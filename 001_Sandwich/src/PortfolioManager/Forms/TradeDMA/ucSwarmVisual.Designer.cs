namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    partial class ucSwarmVisual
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
            SuspendLayout();
            // 
            // ucIcebergVisual
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(15, 35, 38);
            Name = "ucIcebergVisual";
            Size = new Size(287, 308);
            ResumeLayout(false);
        }

        #endregion
    }
}
