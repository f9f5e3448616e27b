namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    partial class ucPriceInput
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
            this.ucLimitPrice = new Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl();
            this.lblHeader = new System.Windows.Forms.Label();
            this.pnlTimeInForce = new System.Windows.Forms.Panel();
            this.ucTIF = new Sandwich.CustomControls.swDropDownMenu();
            this.lblDropDownHeader = new System.Windows.Forms.Label();
            this.pnlTimeInForce.SuspendLayout();
            this.SuspendLayout();
            // 
            // ucLimitPrice
            // 
            this.ucLimitPrice.AllowZeroValue = false;
            this.ucLimitPrice.BackColor = System.Drawing.Color.Transparent;
            this.ucLimitPrice.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.ucLimitPrice.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.ucLimitPrice.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucLimitPrice.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.ucLimitPrice.HideOnMouseClickOffControl = false;
            this.ucLimitPrice.HighlightCurrency = false;
            this.ucLimitPrice.HighlightOnFocus = true;
            this.ucLimitPrice.IncrementDecrementWidth = 20;
            this.ucLimitPrice.IncrementSize = 1M;
            this.ucLimitPrice.IsApproxomateValue = false;
            this.ucLimitPrice.IsDefaultQuantityUnit = false;
            this.ucLimitPrice.IsEditData = false;
            this.ucLimitPrice.Location = new System.Drawing.Point(0, 17);
            this.ucLimitPrice.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.ucLimitPrice.MaximumValue = decimal.MaxValue;
            this.ucLimitPrice.MinimumValue = 0M;
            this.ucLimitPrice.Name = "ucLimitPrice";
            this.ucLimitPrice.Padding = new System.Windows.Forms.Padding(1);
            this.ucLimitPrice.PaddingFillColour = System.Drawing.Color.Silver;
            this.ucLimitPrice.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.ucLimitPrice.SelectedCurrency = null;
            this.ucLimitPrice.ShowAcceptButton = false;
            this.ucLimitPrice.ShowIncrementButtons = true;
            this.ucLimitPrice.Size = new System.Drawing.Size(313, 35);
            this.ucLimitPrice.TabIndex = 74;
            this.ucLimitPrice.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.ucLimitPrice.TextBoxFont = new System.Drawing.Font("Segoe UI Semibold", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.ucLimitPrice.ValidateOnValueChange = false;
            this.ucLimitPrice.Value = 0M;
            this.ucLimitPrice.ValueSelectionWidgetEnabled = true;
            this.ucLimitPrice.ValueType = MITEVEX.Engine.Exchanges.CurrencyType.Price;
            this.ucLimitPrice.TextBoxTextChanged += new System.EventHandler(this.UcLimitPrice_TextBoxTextChanged);
            // 
            // lblHeader
            // 
            this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblHeader.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblHeader.ForeColor = System.Drawing.Color.FromArgb(120, 120, 120);
            this.lblHeader.Location = new System.Drawing.Point(0, 0);
            this.lblHeader.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(313, 17);
            this.lblHeader.TabIndex = 73;
            this.lblHeader.Text = "Limit Price:";
            this.lblHeader.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // pnlTimeInForce
            // 
            this.pnlTimeInForce.Controls.Add(this.ucTIF);
            this.pnlTimeInForce.Controls.Add(this.lblDropDownHeader);
            this.pnlTimeInForce.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlTimeInForce.Location = new System.Drawing.Point(313, 0);
            this.pnlTimeInForce.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlTimeInForce.Name = "pnlTimeInForce";
            this.pnlTimeInForce.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.pnlTimeInForce.Size = new System.Drawing.Size(111, 59);
            this.pnlTimeInForce.TabIndex = 72;
            // 
            // ucTIF
            // 
            this.ucTIF.AllowEmptyDropDownOpen = false;
            this.ucTIF.AllowSingleItemDrop = true;
            this.ucTIF.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.ucTIF.DisplayMember = null;
            this.ucTIF.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucTIF.DropDownOpen = false;
            this.ucTIF.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ucTIF.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.ucTIF.HasSubItems = false;
            this.ucTIF.HighlightSelectedItem = true;
            this.ucTIF.IsError = false;
            this.ucTIF.IsSelected = false;
            this.ucTIF.Location = new System.Drawing.Point(10, 17);
            this.ucTIF.Margin = new System.Windows.Forms.Padding(0);
            this.ucTIF.Name = "ucTIF";
            this.ucTIF.Renderer = null;
            this.ucTIF.SelectedItem = null;
            this.ucTIF.Size = new System.Drawing.Size(101, 35);
            this.ucTIF.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.ucTIF.TabIndex = 12;
            this.ucTIF.UseVisualStyleBackColor = false;
            this.ucTIF.SelectedItemChanged += new System.EventHandler(this.ucTIF_SelectedItemChanged);
            // 
            // lblDropDownHeader
            // 
            this.lblDropDownHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblDropDownHeader.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblDropDownHeader.ForeColor = System.Drawing.Color.FromArgb(120, 120, 120);
            this.lblDropDownHeader.Location = new System.Drawing.Point(10, 0);
            this.lblDropDownHeader.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDropDownHeader.Name = "lblDropDownHeader";
            this.lblDropDownHeader.Size = new System.Drawing.Size(101, 17);
            this.lblDropDownHeader.TabIndex = 11;
            this.lblDropDownHeader.Text = "Time in Force:";
            this.lblDropDownHeader.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // ucPriceInput
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ucLimitPrice);
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.pnlTimeInForce);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Name = "ucPriceInput";
            this.Size = new System.Drawing.Size(424, 59);
            this.pnlTimeInForce.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl ucLimitPrice;
        private System.Windows.Forms.Label lblHeader;
        private System.Windows.Forms.Panel pnlTimeInForce;
        private Sandwich.CustomControls.swDropDownMenu ucTIF;
        private System.Windows.Forms.Label lblDropDownHeader;
    }
}
