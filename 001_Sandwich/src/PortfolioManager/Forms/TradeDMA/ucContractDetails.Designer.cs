namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    partial class ucContractDetails
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.LinkLabel lblMinOrderSize_Value;
        private System.Windows.Forms.Label lblMinSizeIncr_Value;
        private System.Windows.Forms.Label lblQuantityLimits;
        private System.Windows.Forms.Label lblMinOrderSize;
        private System.Windows.Forms.Label lblMinSizeIncr;
        private System.Windows.Forms.Label lblMinValue;
        private System.Windows.Forms.Label lblContractValue;
        private System.Windows.Forms.Label lblMaxOrderSize;
        private System.Windows.Forms.Label lblPriceLimits;
        private System.Windows.Forms.Label lblMinPriceIncr;
        private System.Windows.Forms.LinkLabel lblMinValue_Value;
        private System.Windows.Forms.Label lblContractValue_Value;
        private System.Windows.Forms.Label lblMaxOrderSize_Value;
        private System.Windows.Forms.Label lblMinPriceIncr_Value;
        private System.Windows.Forms.TableLayoutPanel tpnl;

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
            lblMinOrderSize_Value = new System.Windows.Forms.LinkLabel();
            lblMinSizeIncr_Value = new System.Windows.Forms.Label();
            lblQuantityLimits = new System.Windows.Forms.Label();
            lblMinOrderSize = new System.Windows.Forms.Label();
            lblMinSizeIncr = new System.Windows.Forms.Label();
            lblMinValue = new System.Windows.Forms.Label();
            lblContractValue = new System.Windows.Forms.Label();
            lblMaxOrderSize = new System.Windows.Forms.Label();
            lblPriceLimits = new System.Windows.Forms.Label();
            lblMinPriceIncr = new System.Windows.Forms.Label();
            lblMinValue_Value = new System.Windows.Forms.LinkLabel();
            lblContractValue_Value = new System.Windows.Forms.Label();
            lblMaxOrderSize_Value = new System.Windows.Forms.Label();
            lblMinPriceIncr_Value = new System.Windows.Forms.Label();
            tpnl = new System.Windows.Forms.TableLayoutPanel();
            tpnl.SuspendLayout();
            SuspendLayout();
            // 
            // lblMinOrderSize_Value
            // 
            lblMinOrderSize_Value.Dock = System.Windows.Forms.DockStyle.Fill;
            lblMinOrderSize_Value.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblMinOrderSize_Value.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblMinOrderSize_Value.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblMinOrderSize_Value.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            lblMinOrderSize_Value.LinkColor = System.Drawing.Color.RoyalBlue;
            lblMinOrderSize_Value.Location = new System.Drawing.Point(224, 33);
            lblMinOrderSize_Value.Margin = new System.Windows.Forms.Padding(4, 3, 15, 3);
            lblMinOrderSize_Value.Name = "lblMinOrderSize_Value";
            lblMinOrderSize_Value.Size = new System.Drawing.Size(129, 24);
            lblMinOrderSize_Value.TabIndex = 71;
            lblMinOrderSize_Value.TabStop = true;
            lblMinOrderSize_Value.Text = "min order size";
            lblMinOrderSize_Value.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblMinOrderSize_Value.VisitedLinkColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblMinOrderSize_Value.LinkClicked += lblMinOrderSize_Value_LinkClicked;
            // 
            // lblMinSizeIncr_Value
            // 
            lblMinSizeIncr_Value.Dock = System.Windows.Forms.DockStyle.Fill;
            lblMinSizeIncr_Value.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblMinSizeIncr_Value.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblMinSizeIncr_Value.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblMinSizeIncr_Value.Location = new System.Drawing.Point(224, 63);
            lblMinSizeIncr_Value.Margin = new System.Windows.Forms.Padding(4, 3, 15, 3);
            lblMinSizeIncr_Value.Name = "lblMinSizeIncr_Value";
            lblMinSizeIncr_Value.Size = new System.Drawing.Size(129, 24);
            lblMinSizeIncr_Value.TabIndex = 71;
            lblMinSizeIncr_Value.Text = "size inc";
            lblMinSizeIncr_Value.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblQuantityLimits
            // 
            lblQuantityLimits.Dock = System.Windows.Forms.DockStyle.Fill;
            lblQuantityLimits.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point);
            lblQuantityLimits.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblQuantityLimits.Location = new System.Drawing.Point(4, 0);
            lblQuantityLimits.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblQuantityLimits.Name = "lblQuantityLimits";
            lblQuantityLimits.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            lblQuantityLimits.Size = new System.Drawing.Size(212, 30);
            lblQuantityLimits.TabIndex = 16;
            lblQuantityLimits.Text = "Quantity Limits";
            lblQuantityLimits.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMinOrderSize
            // 
            lblMinOrderSize.Dock = System.Windows.Forms.DockStyle.Fill;
            lblMinOrderSize.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblMinOrderSize.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblMinOrderSize.Location = new System.Drawing.Point(4, 30);
            lblMinOrderSize.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblMinOrderSize.Name = "lblMinOrderSize";
            lblMinOrderSize.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            lblMinOrderSize.Size = new System.Drawing.Size(212, 30);
            lblMinOrderSize.TabIndex = 71;
            lblMinOrderSize.Text = "Minimum order size:";
            lblMinOrderSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMinSizeIncr
            // 
            lblMinSizeIncr.Dock = System.Windows.Forms.DockStyle.Fill;
            lblMinSizeIncr.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblMinSizeIncr.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblMinSizeIncr.Location = new System.Drawing.Point(4, 60);
            lblMinSizeIncr.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblMinSizeIncr.Name = "lblMinSizeIncr";
            lblMinSizeIncr.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            lblMinSizeIncr.Size = new System.Drawing.Size(212, 30);
            lblMinSizeIncr.TabIndex = 71;
            lblMinSizeIncr.Text = "Minimum size increment:";
            lblMinSizeIncr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMinValue
            // 
            lblMinValue.Dock = System.Windows.Forms.DockStyle.Fill;
            lblMinValue.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblMinValue.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblMinValue.Location = new System.Drawing.Point(4, 90);
            lblMinValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblMinValue.Name = "lblMinValue";
            lblMinValue.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            lblMinValue.Size = new System.Drawing.Size(212, 30);
            lblMinValue.TabIndex = 71;
            lblMinValue.Text = "Minimum value:";
            lblMinValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblContractValue
            // 
            lblContractValue.Dock = System.Windows.Forms.DockStyle.Fill;
            lblContractValue.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblContractValue.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblContractValue.Location = new System.Drawing.Point(4, 120);
            lblContractValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblContractValue.Name = "lblContractValue";
            lblContractValue.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            lblContractValue.Size = new System.Drawing.Size(212, 30);
            lblContractValue.TabIndex = 71;
            lblContractValue.Text = "Contract value:";
            lblContractValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMaxOrderSize
            // 
            lblMaxOrderSize.Dock = System.Windows.Forms.DockStyle.Fill;
            lblMaxOrderSize.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblMaxOrderSize.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblMaxOrderSize.Location = new System.Drawing.Point(4, 150);
            lblMaxOrderSize.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblMaxOrderSize.Name = "lblMaxOrderSize";
            lblMaxOrderSize.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            lblMaxOrderSize.Size = new System.Drawing.Size(212, 30);
            lblMaxOrderSize.TabIndex = 71;
            lblMaxOrderSize.Text = "Maximum order size:";
            lblMaxOrderSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPriceLimits
            // 
            lblPriceLimits.Dock = System.Windows.Forms.DockStyle.Fill;
            lblPriceLimits.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point);
            lblPriceLimits.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblPriceLimits.Location = new System.Drawing.Point(4, 180);
            lblPriceLimits.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblPriceLimits.Name = "lblPriceLimits";
            lblPriceLimits.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            lblPriceLimits.Size = new System.Drawing.Size(212, 30);
            lblPriceLimits.TabIndex = 71;
            lblPriceLimits.Text = "Price Limits";
            lblPriceLimits.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMinPriceIncr
            // 
            lblMinPriceIncr.Dock = System.Windows.Forms.DockStyle.Fill;
            lblMinPriceIncr.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblMinPriceIncr.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblMinPriceIncr.Location = new System.Drawing.Point(4, 210);
            lblMinPriceIncr.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblMinPriceIncr.Name = "lblMinPriceIncr";
            lblMinPriceIncr.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            lblMinPriceIncr.Size = new System.Drawing.Size(212, 32);
            lblMinPriceIncr.TabIndex = 71;
            lblMinPriceIncr.Text = "Minimum price increment:";
            lblMinPriceIncr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMinValue_Value
            // 
            lblMinValue_Value.Dock = System.Windows.Forms.DockStyle.Fill;
            lblMinValue_Value.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblMinValue_Value.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblMinValue_Value.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblMinValue_Value.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            lblMinValue_Value.LinkColor = System.Drawing.Color.RoyalBlue;
            lblMinValue_Value.Location = new System.Drawing.Point(224, 93);
            lblMinValue_Value.Margin = new System.Windows.Forms.Padding(4, 3, 15, 3);
            lblMinValue_Value.Name = "lblMinValue_Value";
            lblMinValue_Value.Size = new System.Drawing.Size(129, 24);
            lblMinValue_Value.TabIndex = 71;
            lblMinValue_Value.TabStop = true;
            lblMinValue_Value.Text = "min value";
            lblMinValue_Value.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblMinValue_Value.VisitedLinkColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblMinValue_Value.LinkClicked += lblMinValue_Value_LinkClicked;
            // 
            // lblContractValue_Value
            // 
            lblContractValue_Value.Dock = System.Windows.Forms.DockStyle.Fill;
            lblContractValue_Value.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblContractValue_Value.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblContractValue_Value.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblContractValue_Value.Location = new System.Drawing.Point(224, 123);
            lblContractValue_Value.Margin = new System.Windows.Forms.Padding(4, 3, 15, 3);
            lblContractValue_Value.Name = "lblContractValue_Value";
            lblContractValue_Value.Size = new System.Drawing.Size(129, 24);
            lblContractValue_Value.TabIndex = 71;
            lblContractValue_Value.Text = "cont value";
            lblContractValue_Value.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblMaxOrderSize_Value
            // 
            lblMaxOrderSize_Value.Dock = System.Windows.Forms.DockStyle.Fill;
            lblMaxOrderSize_Value.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblMaxOrderSize_Value.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblMaxOrderSize_Value.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblMaxOrderSize_Value.Location = new System.Drawing.Point(224, 153);
            lblMaxOrderSize_Value.Margin = new System.Windows.Forms.Padding(4, 3, 15, 3);
            lblMaxOrderSize_Value.Name = "lblMaxOrderSize_Value";
            lblMaxOrderSize_Value.Size = new System.Drawing.Size(129, 24);
            lblMaxOrderSize_Value.TabIndex = 71;
            lblMaxOrderSize_Value.Text = "max order size";
            lblMaxOrderSize_Value.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblMinPriceIncr_Value
            // 
            lblMinPriceIncr_Value.Dock = System.Windows.Forms.DockStyle.Fill;
            lblMinPriceIncr_Value.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblMinPriceIncr_Value.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblMinPriceIncr_Value.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblMinPriceIncr_Value.Location = new System.Drawing.Point(224, 213);
            lblMinPriceIncr_Value.Margin = new System.Windows.Forms.Padding(4, 3, 15, 3);
            lblMinPriceIncr_Value.Name = "lblMinPriceIncr_Value";
            lblMinPriceIncr_Value.Size = new System.Drawing.Size(129, 26);
            lblMinPriceIncr_Value.TabIndex = 71;
            lblMinPriceIncr_Value.Text = "price inc";
            lblMinPriceIncr_Value.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tpnl
            // 
            tpnl.ColumnCount = 2;
            tpnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            tpnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            tpnl.Controls.Add(lblMinPriceIncr_Value, 1, 7);
            tpnl.Controls.Add(lblMaxOrderSize_Value, 1, 5);
            tpnl.Controls.Add(lblContractValue_Value, 1, 4);
            tpnl.Controls.Add(lblMinValue_Value, 1, 3);
            tpnl.Controls.Add(lblMinPriceIncr, 0, 7);
            tpnl.Controls.Add(lblPriceLimits, 0, 6);
            tpnl.Controls.Add(lblMaxOrderSize, 0, 5);
            tpnl.Controls.Add(lblContractValue, 0, 4);
            tpnl.Controls.Add(lblMinValue, 0, 3);
            tpnl.Controls.Add(lblMinSizeIncr, 0, 2);
            tpnl.Controls.Add(lblMinOrderSize, 0, 1);
            tpnl.Controls.Add(lblQuantityLimits, 0, 0);
            tpnl.Controls.Add(lblMinSizeIncr_Value, 1, 2);
            tpnl.Controls.Add(lblMinOrderSize_Value, 1, 1);
            tpnl.Dock = System.Windows.Forms.DockStyle.Fill;
            tpnl.Location = new System.Drawing.Point(0, 0);
            tpnl.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            tpnl.Name = "tpnl";
            tpnl.RowCount = 8;
            tpnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            tpnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            tpnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            tpnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            tpnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            tpnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            tpnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            tpnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            tpnl.Size = new System.Drawing.Size(368, 242);
            tpnl.TabIndex = 1;
            // 
            // ucContractDetails
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tpnl);
            Name = "ucContractDetails";
            Size = new System.Drawing.Size(368, 242);
            tpnl.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
