namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;

partial class ucScale
{
    private System.ComponentModel.IContainer components = null;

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

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucScale));
        tpnlScale = new System.Windows.Forms.TableLayoutPanel();
        panel2 = new System.Windows.Forms.Panel();
        ucScaleVisual1 = new ucScaleVisual();
        panel1 = new System.Windows.Forms.Panel();
        sldPriceDistribution = new Sandwich.CustomControls.swSlider();
        btnBarTop = new Sandwich.CustomControls.swButton();
        btnBarBottom = new Sandwich.CustomControls.swButton();
        lblInfoClipSize = new Sandwich.CustomControls.swInfoLabel();
        lblInfoNumClips = new Sandwich.CustomControls.swInfoLabel();
        sldNumOrders = new Sandwich.CustomControls.swSlider();
        lblOrderSize = new swEditLabel();
        lblNumOrders = new swEditLabel();
        lblInfoPriceDistribution = new Sandwich.CustomControls.swInfoLabel();
        nvcLowerBound = new Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl();
        nvcUpperBound = new Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl();
        lblInfoLowerPriceBound = new Sandwich.CustomControls.swInfoLabel();
        lblInfoUpperPriceBound = new Sandwich.CustomControls.swInfoLabel();
        pnlReduceOnly = new System.Windows.Forms.Panel();
        lblReduceOnly = new Sandwich.CustomControls.swInfoLabel();
        tglReduceOnly = new Sandwich.CustomControls.swToggle();
        pnlOffBook = new System.Windows.Forms.Panel();
        tglOffBook = new Sandwich.CustomControls.swToggle();
        lblOffBook = new Sandwich.CustomControls.swInfoLabel();
        tpnlScale.SuspendLayout();
        panel2.SuspendLayout();
        panel1.SuspendLayout();
        pnlReduceOnly.SuspendLayout();
        pnlOffBook.SuspendLayout();
        SuspendLayout();
        // 
        // tpnlScale
        // 
        tpnlScale.ColumnCount = 4;
        tpnlScale.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
        tpnlScale.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        tpnlScale.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        tpnlScale.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
        tpnlScale.Controls.Add(panel2, 0, 8);
        tpnlScale.Controls.Add(lblInfoClipSize, 0, 2);
        tpnlScale.Controls.Add(lblInfoNumClips, 0, 0);
        tpnlScale.Controls.Add(sldNumOrders, 0, 1);
        tpnlScale.Controls.Add(lblOrderSize, 1, 2);
        tpnlScale.Controls.Add(lblNumOrders, 2, 0);
        tpnlScale.Controls.Add(lblInfoPriceDistribution, 0, 7);
        tpnlScale.Controls.Add(nvcLowerBound, 0, 6);
        tpnlScale.Controls.Add(nvcUpperBound, 2, 6);
        tpnlScale.Controls.Add(lblInfoLowerPriceBound, 0, 5);
        tpnlScale.Controls.Add(lblInfoUpperPriceBound, 2, 5);
        tpnlScale.Controls.Add(pnlReduceOnly, 0, 4);
        tpnlScale.Controls.Add(pnlOffBook, 0, 3);
        tpnlScale.Dock = System.Windows.Forms.DockStyle.Fill;
        tpnlScale.Location = new System.Drawing.Point(0, 0);
        tpnlScale.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        tpnlScale.Name = "tpnlScale";
        tpnlScale.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
        tpnlScale.RowCount = 8;
        tpnlScale.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
        tpnlScale.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
        tpnlScale.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
        tpnlScale.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
        tpnlScale.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
        tpnlScale.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
        tpnlScale.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
        tpnlScale.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
        tpnlScale.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
        tpnlScale.Size = new System.Drawing.Size(334, 407);
        tpnlScale.TabIndex = 6;
        // 
        // panel2
        // 
        tpnlScale.SetColumnSpan(panel2, 4);
        panel2.Controls.Add(ucScaleVisual1);
        panel2.Controls.Add(panel1);
        panel2.Dock = System.Windows.Forms.DockStyle.Fill;
        panel2.Location = new System.Drawing.Point(24, 228);
        panel2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        panel2.Name = "panel2";
        panel2.Size = new System.Drawing.Size(286, 176);
        panel2.TabIndex = 7;
        // 
        // ucScaleVisual1
        // 
        ucScaleVisual1.BestBid = new decimal(new int[] { 0, 0, 0, 0 });
        ucScaleVisual1.BestOffer = new decimal(new int[] { 0, 0, 0, 0 });
        ucScaleVisual1.Dock = System.Windows.Forms.DockStyle.Fill;
        ucScaleVisual1.Location = new System.Drawing.Point(33, 0);
        ucScaleVisual1.LowerBound = new decimal(new int[] { 20000, 0, 0, 0 });
        ucScaleVisual1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        ucScaleVisual1.Name = "ucScaleVisual1";
        ucScaleVisual1.PriceStepSize = null;
        ucScaleVisual1.QtyDefaultCurrency = "USD";
        ucScaleVisual1.QuoteCurrency = "USD";
        ucScaleVisual1.Size = new System.Drawing.Size(253, 176);
        ucScaleVisual1.TabIndex = 7;
        ucScaleVisual1.UpperBound = new decimal(new int[] { 30000, 0, 0, 0 });
        // 
        // panel1
        // 
        panel1.Controls.Add(sldPriceDistribution);
        panel1.Controls.Add(btnBarTop);
        panel1.Controls.Add(btnBarBottom);
        panel1.Dock = System.Windows.Forms.DockStyle.Left;
        panel1.Location = new System.Drawing.Point(0, 0);
        panel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        panel1.Name = "panel1";
        panel1.Size = new System.Drawing.Size(33, 176);
        panel1.TabIndex = 7;
        // 
        // sldPriceDistribution
        // 
        sldPriceDistribution.Dock = System.Windows.Forms.DockStyle.Fill;
        sldPriceDistribution.FillSlider = false;
        sldPriceDistribution.GripDiameter = 12F;
        sldPriceDistribution.IncrementSize = 1;
        sldPriceDistribution.Location = new System.Drawing.Point(0, 24);
        sldPriceDistribution.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        sldPriceDistribution.MaxValue = 10;
        sldPriceDistribution.MinValue = -10;
        sldPriceDistribution.Name = "sldPriceDistribution";
        sldPriceDistribution.Orientation = Sandwich.CustomControls.Orientation.Vertical;
        sldPriceDistribution.ShowButtons = false;
        sldPriceDistribution.Size = new System.Drawing.Size(33, 128);
        sldPriceDistribution.SliderHeight = 4F;
        sldPriceDistribution.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
        sldPriceDistribution.TabIndex = 112;
        sldPriceDistribution.Value = 0;
        sldPriceDistribution.ValueChanged += sldPriceDistribution_ValueChanged;
        // 
        // btnBarTop
        // 
        btnBarTop.Dock = System.Windows.Forms.DockStyle.Top;
        btnBarTop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        btnBarTop.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
        btnBarTop.FontStyle = System.Drawing.FontStyle.Bold;
        btnBarTop.Image = (System.Drawing.Image)resources.GetObject("btnBarTop.Image");
        btnBarTop.ImageDisabled = (System.Drawing.Image)resources.GetObject("btnBarTop.ImageDisabled");
        btnBarTop.Location = new System.Drawing.Point(0, 0);
        btnBarTop.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        btnBarTop.Name = "btnBarTop";
        btnBarTop.ShowBorder = false;
        btnBarTop.Size = new System.Drawing.Size(33, 24);
        btnBarTop.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
        btnBarTop.TabIndex = 108;
        btnBarTop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        btnBarTop.UseVisualStyleBackColor = true;
        btnBarTop.Click += btnDistribution_Click;
        // 
        // btnBarBottom
        // 
        btnBarBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
        btnBarBottom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        btnBarBottom.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
        btnBarBottom.FontStyle = System.Drawing.FontStyle.Bold;
        btnBarBottom.Image = (System.Drawing.Image)resources.GetObject("btnBarBottom.Image");
        btnBarBottom.ImageDisabled = (System.Drawing.Image)resources.GetObject("btnBarBottom.ImageDisabled");
        btnBarBottom.Location = new System.Drawing.Point(0, 152);
        btnBarBottom.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        btnBarBottom.Name = "btnBarBottom";
        btnBarBottom.ShowBorder = false;
        btnBarBottom.Size = new System.Drawing.Size(33, 24);
        btnBarBottom.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
        btnBarBottom.TabIndex = 107;
        btnBarBottom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        btnBarBottom.UseVisualStyleBackColor = true;
        btnBarBottom.Click += btnDistribution_Click;
        // 
        // lblInfoClipSize
        // 
        lblInfoClipSize.Dock = System.Windows.Forms.DockStyle.Fill;
        lblInfoClipSize.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
        lblInfoClipSize.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
        lblInfoClipSize.HideInPrivacyMode = false;
        lblInfoClipSize.InfoText = null;
        lblInfoClipSize.LabelType = Sandwich.CustomControls.swLabel.Type.DMASub;
        lblInfoClipSize.Location = new System.Drawing.Point(24, 55);
        lblInfoClipSize.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblInfoClipSize.Name = "lblInfoClipSize";
        lblInfoClipSize.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
        lblInfoClipSize.PrivacyModeReplacementText = "***";
        lblInfoClipSize.Size = new System.Drawing.Size(67, 30);
        lblInfoClipSize.TabIndex = 90;
        lblInfoClipSize.Text = "Clip Size";
        lblInfoClipSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lblInfoClipSize.WidgetLabelFontSize = 15F;
        // 
        // lblInfoNumClips
        // 
        tpnlScale.SetColumnSpan(lblInfoNumClips, 2);
        lblInfoNumClips.Dock = System.Windows.Forms.DockStyle.Fill;
        lblInfoNumClips.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
        lblInfoNumClips.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
        lblInfoNumClips.HideInPrivacyMode = false;
        lblInfoNumClips.InfoText = null;
        lblInfoNumClips.LabelType = Sandwich.CustomControls.swLabel.Type.DMATitle;
        lblInfoNumClips.Location = new System.Drawing.Point(24, 0);
        lblInfoNumClips.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblInfoNumClips.Name = "lblInfoNumClips";
        lblInfoNumClips.PrivacyModeReplacementText = "***";
        lblInfoNumClips.Size = new System.Drawing.Size(139, 25);
        lblInfoNumClips.TabIndex = 85;
        lblInfoNumClips.Text = "Number of Clips";
        lblInfoNumClips.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lblInfoNumClips.WidgetLabelFontSize = 15F;
        // 
        // sldNumOrders
        // 
        tpnlScale.SetColumnSpan(sldNumOrders, 4);
        sldNumOrders.Dock = System.Windows.Forms.DockStyle.Fill;
        sldNumOrders.FillSlider = true;
        sldNumOrders.GripDiameter = 12F;
        sldNumOrders.IncrementSize = 1;
        sldNumOrders.Location = new System.Drawing.Point(24, 28);
        sldNumOrders.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        sldNumOrders.MaxValue = 100;
        sldNumOrders.MinValue = 5;
        sldNumOrders.Name = "sldNumOrders";
        sldNumOrders.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
        sldNumOrders.ShowButtons = true;
        sldNumOrders.Size = new System.Drawing.Size(286, 24);
        sldNumOrders.SliderHeight = 4F;
        sldNumOrders.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
        sldNumOrders.TabIndex = 89;
        sldNumOrders.Value = 10;
        sldNumOrders.ValueChanged += sldNumOrders_ValueChanged;
        // 
        // lblOrderSize
        // 
        lblOrderSize.AlwaysShowPencil = true;
        tpnlScale.SetColumnSpan(lblOrderSize, 3);
        lblOrderSize.Cursor = System.Windows.Forms.Cursors.Hand;
        lblOrderSize.Dock = System.Windows.Forms.DockStyle.Fill;
        lblOrderSize.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
        lblOrderSize.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
        lblOrderSize.HideInPrivacyMode = false;
        lblOrderSize.LabelType = Sandwich.CustomControls.swLabel.Type.DMATitle;
        lblOrderSize.Location = new System.Drawing.Point(98, 55);
        lblOrderSize.Name = "lblOrderSize";
        lblOrderSize.PrivacyModeReplacementText = "***";
        lblOrderSize.Size = new System.Drawing.Size(213, 30);
        lblOrderSize.TabIndex = 105;
        lblOrderSize.Text = "≈0USD";
        lblOrderSize.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        lblOrderSize.WidgetLabelFontSize = 15F;
        lblOrderSize.Click += lblOrderSize_Click;
        // 
        // lblNumOrders
        // 
        lblNumOrders.AlwaysShowPencil = true;
        tpnlScale.SetColumnSpan(lblNumOrders, 2);
        lblNumOrders.Cursor = System.Windows.Forms.Cursors.Hand;
        lblNumOrders.Dock = System.Windows.Forms.DockStyle.Fill;
        lblNumOrders.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
        lblNumOrders.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
        lblNumOrders.HideInPrivacyMode = false;
        lblNumOrders.LabelType = Sandwich.CustomControls.swLabel.Type.DMATitle;
        lblNumOrders.Location = new System.Drawing.Point(170, 0);
        lblNumOrders.Name = "lblNumOrders";
        lblNumOrders.PrivacyModeReplacementText = "***";
        lblNumOrders.Size = new System.Drawing.Size(141, 25);
        lblNumOrders.TabIndex = 87;
        lblNumOrders.Text = "10";
        lblNumOrders.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        lblNumOrders.WidgetLabelFontSize = 15F;
        lblNumOrders.Click += lblNumOrders_Click;
        // 
        // lblInfoPriceDistribution
        // 
        tpnlScale.SetColumnSpan(lblInfoPriceDistribution, 4);
        lblInfoPriceDistribution.Dock = System.Windows.Forms.DockStyle.Fill;
        lblInfoPriceDistribution.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
        lblInfoPriceDistribution.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
        lblInfoPriceDistribution.HideInPrivacyMode = false;
        lblInfoPriceDistribution.InfoText = null;
        lblInfoPriceDistribution.LabelType = Sandwich.CustomControls.swLabel.Type.DMATitle;
        lblInfoPriceDistribution.Location = new System.Drawing.Point(23, 200);
        lblInfoPriceDistribution.Name = "lblInfoPriceDistribution";
        lblInfoPriceDistribution.PrivacyModeReplacementText = "***";
        lblInfoPriceDistribution.Size = new System.Drawing.Size(288, 25);
        lblInfoPriceDistribution.TabIndex = 111;
        lblInfoPriceDistribution.Text = "Price Distribution";
        lblInfoPriceDistribution.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lblInfoPriceDistribution.WidgetLabelFontSize = 15F;
        // 
        // nvcLowerBound
        // 
        nvcLowerBound.AllowZeroValue = false;
        nvcLowerBound.BackColor = System.Drawing.Color.Transparent;
        nvcLowerBound.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
        nvcLowerBound.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
        tpnlScale.SetColumnSpan(nvcLowerBound, 2);
        nvcLowerBound.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F);
        nvcLowerBound.Dock = System.Windows.Forms.DockStyle.Fill;
        nvcLowerBound.Font = new System.Drawing.Font("Segoe UI", 9F);
        nvcLowerBound.HideOnMouseClickOffControl = false;
        nvcLowerBound.HighlightCurrency = false;
        nvcLowerBound.HighlightOnFocus = true;
        nvcLowerBound.IncrementDecrementWidth = 20;
        nvcLowerBound.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
        nvcLowerBound.IsApproxomateValue = false;
        nvcLowerBound.IsDefaultQuantityUnit = false;
        nvcLowerBound.IsEditData = false;
        nvcLowerBound.Location = new System.Drawing.Point(24, 173);
        nvcLowerBound.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        nvcLowerBound.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
        nvcLowerBound.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
        nvcLowerBound.Name = "nvcLowerBound";
        nvcLowerBound.Padding = new System.Windows.Forms.Padding(1);
        nvcLowerBound.PaddingFillColour = System.Drawing.Color.Silver;
        nvcLowerBound.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
        nvcLowerBound.SelectedCurrency = null;
        nvcLowerBound.SetMinQuantityOnValidationFailed = false;
        nvcLowerBound.ShowAcceptButton = false;
        nvcLowerBound.ShowIncrementButtons = true;
        nvcLowerBound.Size = new System.Drawing.Size(139, 24);
        nvcLowerBound.TabIndex = 109;
        nvcLowerBound.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
        nvcLowerBound.TextBoxFont = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
        nvcLowerBound.ValidateOnValueChange = false;
        nvcLowerBound.Value = new decimal(new int[] { 0, 0, 0, 0 });
        nvcLowerBound.ValueSelectionWidgetEnabled = false;
        nvcLowerBound.NumericValueType = MITEVEX.Models.EngineModels.NumericValueType.Price;
        nvcLowerBound.TextBoxTextChanged += nvcBound_TextChanged;
        // 
        // nvcUpperBound
        // 
        nvcUpperBound.AllowZeroValue = false;
        nvcUpperBound.BackColor = System.Drawing.Color.Transparent;
        nvcUpperBound.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
        nvcUpperBound.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
        tpnlScale.SetColumnSpan(nvcUpperBound, 2);
        nvcUpperBound.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F);
        nvcUpperBound.Dock = System.Windows.Forms.DockStyle.Fill;
        nvcUpperBound.Font = new System.Drawing.Font("Segoe UI", 9F);
        nvcUpperBound.HideOnMouseClickOffControl = false;
        nvcUpperBound.HighlightCurrency = false;
        nvcUpperBound.HighlightOnFocus = true;
        nvcUpperBound.IncrementDecrementWidth = 20;
        nvcUpperBound.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
        nvcUpperBound.IsApproxomateValue = false;
        nvcUpperBound.IsDefaultQuantityUnit = false;
        nvcUpperBound.IsEditData = false;
        nvcUpperBound.Location = new System.Drawing.Point(171, 173);
        nvcUpperBound.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        nvcUpperBound.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
        nvcUpperBound.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
        nvcUpperBound.Name = "nvcUpperBound";
        nvcUpperBound.Padding = new System.Windows.Forms.Padding(1);
        nvcUpperBound.PaddingFillColour = System.Drawing.Color.Silver;
        nvcUpperBound.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
        nvcUpperBound.SelectedCurrency = null;
        nvcUpperBound.SetMinQuantityOnValidationFailed = false;
        nvcUpperBound.ShowAcceptButton = false;
        nvcUpperBound.ShowIncrementButtons = true;
        nvcUpperBound.Size = new System.Drawing.Size(139, 24);
        nvcUpperBound.TabIndex = 110;
        nvcUpperBound.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
        nvcUpperBound.TextBoxFont = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
        nvcUpperBound.ValidateOnValueChange = false;
        nvcUpperBound.Value = new decimal(new int[] { 0, 0, 0, 0 });
        nvcUpperBound.ValueSelectionWidgetEnabled = false;
        nvcUpperBound.NumericValueType = MITEVEX.Models.EngineModels.NumericValueType.Price;
        nvcUpperBound.TextBoxTextChanged += nvcBound_TextChanged;
        // 
        // lblInfoLowerPriceBound
        // 
        tpnlScale.SetColumnSpan(lblInfoLowerPriceBound, 2);
        lblInfoLowerPriceBound.Dock = System.Windows.Forms.DockStyle.Fill;
        lblInfoLowerPriceBound.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
        lblInfoLowerPriceBound.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
        lblInfoLowerPriceBound.HideInPrivacyMode = false;
        lblInfoLowerPriceBound.InfoText = null;
        lblInfoLowerPriceBound.LabelType = Sandwich.CustomControls.swLabel.Type.DMATitle;
        lblInfoLowerPriceBound.Location = new System.Drawing.Point(23, 145);
        lblInfoLowerPriceBound.Name = "lblInfoLowerPriceBound";
        lblInfoLowerPriceBound.PrivacyModeReplacementText = "***";
        lblInfoLowerPriceBound.Size = new System.Drawing.Size(141, 25);
        lblInfoLowerPriceBound.TabIndex = 106;
        lblInfoLowerPriceBound.Text = "Lower Price Bound";
        lblInfoLowerPriceBound.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lblInfoLowerPriceBound.WidgetLabelFontSize = 15F;
        // 
        // lblInfoUpperPriceBound
        // 
        tpnlScale.SetColumnSpan(lblInfoUpperPriceBound, 2);
        lblInfoUpperPriceBound.Dock = System.Windows.Forms.DockStyle.Fill;
        lblInfoUpperPriceBound.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
        lblInfoUpperPriceBound.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
        lblInfoUpperPriceBound.HideInPrivacyMode = false;
        lblInfoUpperPriceBound.InfoText = null;
        lblInfoUpperPriceBound.LabelType = Sandwich.CustomControls.swLabel.Type.DMATitle;
        lblInfoUpperPriceBound.Location = new System.Drawing.Point(170, 145);
        lblInfoUpperPriceBound.Name = "lblInfoUpperPriceBound";
        lblInfoUpperPriceBound.PrivacyModeReplacementText = "***";
        lblInfoUpperPriceBound.Size = new System.Drawing.Size(141, 25);
        lblInfoUpperPriceBound.TabIndex = 107;
        lblInfoUpperPriceBound.Text = "Upper Price Bound";
        lblInfoUpperPriceBound.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lblInfoUpperPriceBound.WidgetLabelFontSize = 15F;
        // 
        // pnlReduceOnly
        // 
        tpnlScale.SetColumnSpan(pnlReduceOnly, 2);
        pnlReduceOnly.Controls.Add(lblReduceOnly);
        pnlReduceOnly.Controls.Add(tglReduceOnly);
        pnlReduceOnly.Dock = System.Windows.Forms.DockStyle.Fill;
        pnlReduceOnly.Location = new System.Drawing.Point(23, 118);
        pnlReduceOnly.Name = "pnlReduceOnly";
        pnlReduceOnly.Size = new System.Drawing.Size(141, 24);
        pnlReduceOnly.TabIndex = 128;
        // 
        // lblReduceOnly
        // 
        lblReduceOnly.Dock = System.Windows.Forms.DockStyle.Fill;
        lblReduceOnly.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
        lblReduceOnly.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
        lblReduceOnly.HideInPrivacyMode = false;
        lblReduceOnly.InfoText = null;
        lblReduceOnly.LabelType = Sandwich.CustomControls.swLabel.Type.DMASub;
        lblReduceOnly.Location = new System.Drawing.Point(0, 0);
        lblReduceOnly.Name = "lblReduceOnly";
        lblReduceOnly.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
        lblReduceOnly.PrivacyModeReplacementText = "***";
        lblReduceOnly.Size = new System.Drawing.Size(103, 24);
        lblReduceOnly.TabIndex = 80;
        lblReduceOnly.Text = "Reduce Only";
        lblReduceOnly.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lblReduceOnly.WidgetLabelFontSize = 15F;
        // 
        // tglReduceOnly
        // 
        tglReduceOnly.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
        tglReduceOnly.Checked = false;
        tglReduceOnly.Dock = System.Windows.Forms.DockStyle.Right;
        tglReduceOnly.Font = new System.Drawing.Font("Segoe UI", 9F);
        tglReduceOnly.Location = new System.Drawing.Point(103, 0);
        tglReduceOnly.Margin = new System.Windows.Forms.Padding(0);
        tglReduceOnly.Name = "tglReduceOnly";
        tglReduceOnly.Size = new System.Drawing.Size(38, 24);
        tglReduceOnly.TabIndex = 117;
        tglReduceOnly.Text = null;
        tglReduceOnly.CheckedChanged += OnReduceOnlyChanged;
        // 
        // pnlOffBook
        // 
        tpnlScale.SetColumnSpan(pnlOffBook, 2);
        pnlOffBook.Controls.Add(lblOffBook);
        pnlOffBook.Controls.Add(tglOffBook);
        pnlOffBook.Dock = System.Windows.Forms.DockStyle.Fill;
        pnlOffBook.Location = new System.Drawing.Point(23, 88);
        pnlOffBook.Name = "pnlOffBook";
        pnlOffBook.Size = new System.Drawing.Size(141, 24);
        pnlOffBook.TabIndex = 129;
        // 
        // tglOffBook
        // 
        tglOffBook.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
        tglOffBook.Checked = false;
        tglOffBook.Dock = System.Windows.Forms.DockStyle.Right;
        tglOffBook.Font = new System.Drawing.Font("Segoe UI", 9F);
        tglOffBook.Location = new System.Drawing.Point(103, 0);
        tglOffBook.Margin = new System.Windows.Forms.Padding(0);
        tglOffBook.Name = "tglOffBook";
        tglOffBook.Size = new System.Drawing.Size(38, 24);
        tglOffBook.TabIndex = 118;
        tglOffBook.Text = null;
        tglOffBook.CheckedChanged += tglOffBook_CheckedChanged;
        // 
        // lblOffBook
        // 
        lblOffBook.Dock = System.Windows.Forms.DockStyle.Fill;
        lblOffBook.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
        lblOffBook.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
        lblOffBook.HideInPrivacyMode = false;
        lblOffBook.InfoText = null;
        lblOffBook.LabelType = Sandwich.CustomControls.swLabel.Type.DMASub;
        lblOffBook.Location = new System.Drawing.Point(0, 0);
        lblOffBook.Name = "lblOffBook";
        lblOffBook.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
        lblOffBook.PrivacyModeReplacementText = "***";
        lblOffBook.Size = new System.Drawing.Size(103, 24);
        lblOffBook.TabIndex = 81;
        lblOffBook.Text = "Off Book";
        lblOffBook.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lblOffBook.WidgetLabelFontSize = 15F;
        // 
        // ucScale
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        Controls.Add(tpnlScale);
        Font = new System.Drawing.Font("Segoe UI", 9F);
        Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        Name = "ucScale";
        Size = new System.Drawing.Size(334, 407);
        tpnlScale.ResumeLayout(false);
        panel2.ResumeLayout(false);
        panel1.ResumeLayout(false);
        pnlReduceOnly.ResumeLayout(false);
        pnlOffBook.ResumeLayout(false);
        ResumeLayout(false);
    }

    private System.Windows.Forms.TableLayoutPanel tpnlScale;
    private swEditLabel lblOrderSize;
    private Sandwich.CustomControls.swInfoLabel lblInfoClipSize;
    private Sandwich.CustomControls.swInfoLabel lblInfoNumClips;
    private swEditLabel lblNumOrders;
    private Sandwich.CustomControls.swSlider sldNumOrders;
    private Sandwich.CustomControls.swInfoLabel lblInfoLowerPriceBound;
    private Sandwich.CustomControls.swInfoLabel lblInfoUpperPriceBound;
    private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl nvcLowerBound;
    private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl nvcUpperBound;
    private Sandwich.CustomControls.swInfoLabel lblInfoPriceDistribution;
    private Sandwich.CustomControls.swSlider sldPriceDistribution;
    private System.Windows.Forms.Panel panel1;
    private Sandwich.CustomControls.swButton btnBarBottom;
    private Sandwich.CustomControls.swButton btnBarTop;
    private ucScaleVisual ucScaleVisual1;
    private System.Windows.Forms.Panel panel2;
    private System.Windows.Forms.Panel pnlReduceOnly;
    private Sandwich.CustomControls.swInfoLabel lblReduceOnly;
    private Sandwich.CustomControls.swToggle tglReduceOnly;
    private System.Windows.Forms.Panel pnlOffBook;
    private Sandwich.CustomControls.swInfoLabel lblOffBook;
    private Sandwich.CustomControls.swToggle tglOffBook;
}
