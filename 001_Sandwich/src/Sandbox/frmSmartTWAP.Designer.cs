namespace Sandwich.Sandbox;

partial class frmSmartTWAP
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
        this.swSlider1 = new Sandwich.CustomControls.swSlider();
        this.ucSmarttwapVisual1 = new Sandwich.PortfolioManager.Forms.TradeDMA.Tickets.ucSmartTWAPVisual();
        this.swSlider2 = new Sandwich.CustomControls.swSlider();
        this.ucExchangeQuantity = new Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl();
        this.SuspendLayout();
        // 
        // swSlider1
        // 
        this.swSlider1.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.swSlider1.FillSlider = true;
        this.swSlider1.GripDiameter = 12F;
        this.swSlider1.IncrementSize = 1;
        this.swSlider1.Location = new System.Drawing.Point(10, 291);
        this.swSlider1.MaxValue = 10;
        this.swSlider1.MinValue = 0;
        this.swSlider1.Name = "swSlider1";
        this.swSlider1.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
        this.swSlider1.ShowButtons = false;
        this.swSlider1.Size = new System.Drawing.Size(319, 45);
        this.swSlider1.SliderHeight = 4F;
        this.swSlider1.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
        this.swSlider1.TabIndex = 0;
        this.swSlider1.Value = 5;
        this.swSlider1.ValueChanged += new System.EventHandler<Sandwich.CustomControls.SliderEventArgs>(this.swSlider1_ValueChanged);
        // 
        // ucSmarttwapVisual1
        // 
        this.ucSmarttwapVisual1.Deviation = new decimal(new int[] { 0, 0, 0, 0 });
        this.ucSmarttwapVisual1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.ucSmarttwapVisual1.Location = new System.Drawing.Point(10, 40);
        this.ucSmarttwapVisual1.Name = "ucSmarttwapVisual1";
        this.ucSmarttwapVisual1.Quantity = new decimal(new int[] { 0, 0, 0, 0 });
        this.ucSmarttwapVisual1.Size = new System.Drawing.Size(319, 206);
        this.ucSmarttwapVisual1.TabIndex = 1;
        this.ucSmarttwapVisual1.TotalMinutes = 0;
        // 
        // swSlider2
        // 
        this.swSlider2.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.swSlider2.FillSlider = true;
        this.swSlider2.GripDiameter = 12F;
        this.swSlider2.IncrementSize = 5;
        this.swSlider2.Location = new System.Drawing.Point(10, 246);
        this.swSlider2.MaxValue = 720;
        this.swSlider2.MinValue = 5;
        this.swSlider2.Name = "swSlider2";
        this.swSlider2.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
        this.swSlider2.ShowButtons = false;
        this.swSlider2.Size = new System.Drawing.Size(319, 45);
        this.swSlider2.SliderHeight = 4F;
        this.swSlider2.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
        this.swSlider2.TabIndex = 2;
        this.swSlider2.Value = 5;
        this.swSlider2.ValueChanged += new System.EventHandler<Sandwich.CustomControls.SliderEventArgs>(this.swSlider2_ValueChanged);
        // 
        // ucExchangeQuantity
        // 
        this.ucExchangeQuantity.AllowZeroValue = false;
        this.ucExchangeQuantity.BackColor = System.Drawing.Color.Transparent;
        this.ucExchangeQuantity.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
        this.ucExchangeQuantity.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
        this.ucExchangeQuantity.Dock = System.Windows.Forms.DockStyle.Top;
        this.ucExchangeQuantity.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        this.ucExchangeQuantity.HideOnMouseClickOffControl = false;
        this.ucExchangeQuantity.HighlightCurrency = false;
        this.ucExchangeQuantity.HighlightOnFocus = true;
        this.ucExchangeQuantity.IncrementDecrementWidth = 20;
        this.ucExchangeQuantity.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
        this.ucExchangeQuantity.IsApproxomateValue = false;
        this.ucExchangeQuantity.IsDefaultQuantityUnit = true;
        this.ucExchangeQuantity.IsEditData = false;
        this.ucExchangeQuantity.Location = new System.Drawing.Point(10, 10);
        this.ucExchangeQuantity.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        this.ucExchangeQuantity.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
        this.ucExchangeQuantity.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
        this.ucExchangeQuantity.Name = "ucExchangeQuantity";
        this.ucExchangeQuantity.Padding = new System.Windows.Forms.Padding(1);
        this.ucExchangeQuantity.PaddingFillColour = System.Drawing.Color.Silver;
        this.ucExchangeQuantity.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
        this.ucExchangeQuantity.SelectedCurrency = null;
        this.ucExchangeQuantity.ShowAcceptButton = false;
        this.ucExchangeQuantity.ShowIncrementButtons = true;
        this.ucExchangeQuantity.Size = new System.Drawing.Size(319, 30);
        this.ucExchangeQuantity.TabIndex = 70;
        this.ucExchangeQuantity.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
        this.ucExchangeQuantity.TextBoxFont = new System.Drawing.Font("Segoe UI Semibold", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
        this.ucExchangeQuantity.ValidateOnValueChange = true;
        this.ucExchangeQuantity.Value = new decimal(new int[] { 0, 0, 0, 0 });
        this.ucExchangeQuantity.ValueSelectionWidgetEnabled = false;
        this.ucExchangeQuantity.ValueType = MITEVEX.Engine.Exchanges.CurrencyType.Quantity;
        this.ucExchangeQuantity.TextBoxTextChanged += new System.EventHandler(this.ucExchangeQuantity_TextBoxTextChanged);
        // 
        // frmSmartTWAP
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(339, 346);
        this.Controls.Add(this.ucSmarttwapVisual1);
        this.Controls.Add(this.ucExchangeQuantity);
        this.Controls.Add(this.swSlider2);
        this.Controls.Add(this.swSlider1);
        this.Name = "frmSmartTWAP";
        this.Padding = new System.Windows.Forms.Padding(10);
        this.Text = "frmSmartTWAP";
        this.ResumeLayout(false);
    }

    private Sandwich.CustomControls.swSlider swSlider1;
    private Sandwich.PortfolioManager.Forms.TradeDMA.Tickets.ucSmartTWAPVisual ucSmarttwapVisual1;
    private Sandwich.CustomControls.swSlider swSlider2;
    private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl ucExchangeQuantity;
}
