namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmUserSettings
    {
private void InitializeComponentPart3()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmUserSettings));
            this.nudIncrement5.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.None;
            this.nudIncrement5.TextBoxTextChanged += new System.EventHandler(this.control_ValueChanged);
            this.nudIncrement2.AllowNegativeValues = false;
            this.nudIncrement2.AllowZeroValue = false;
            this.nudIncrement2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nudIncrement2.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.nudIncrement2.ButtonStyleOption = Theming.ThemeStyleOption.StyleOptionTwo;
            this.nudIncrement2.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F);
            this.nudIncrement2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nudIncrement2.HideOnMouseClickOffControl = false;
            this.nudIncrement2.HighlightCurrency = false;
            this.nudIncrement2.HighlightOnFocus = false;
            this.nudIncrement2.IncrementDecrementWidth = 20;
            this.nudIncrement2.IncrementSize = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.nudIncrement2.IsApproxomateValue = false;
            this.nudIncrement2.IsDefaultQuantityUnit = false;
            this.nudIncrement2.IsEditData = false;
            this.nudIncrement2.Location = new System.Drawing.Point(5, 3);
            this.nudIncrement2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.nudIncrement2.MaximumValue = new decimal(new int[] {
            999,
            0,
            0,
            65536});
            this.nudIncrement2.MinimumValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.nudIncrement2.Name = "nudIncrement2";
            this.nudIncrement2.Padding = new System.Windows.Forms.Padding(1);
            this.nudIncrement2.PaddingFillColour = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nudIncrement2.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nudIncrement2.SelectedCurrency = null;
            this.nudIncrement2.SetMinQuantityOnValidationFailed = false;
            this.nudIncrement2.ShowAcceptButton = false;
            this.nudIncrement2.ShowIncrementButtons = true;
            this.nudIncrement2.Size = new System.Drawing.Size(1, 30);
            this.nudIncrement2.TabIndex = 74;
            this.nudIncrement2.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nudIncrement2.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F);
            this.nudIncrement2.ValidateOnValueChange = true;
            this.nudIncrement2.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.nudIncrement2.ValueSelectionWidgetEnabled = false;
            this.nudIncrement2.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.None;
            this.nudIncrement2.TextBoxTextChanged += new System.EventHandler(this.control_ValueChanged);
            this.nudIncrement4.AllowNegativeValues = false;
            this.nudIncrement4.AllowZeroValue = false;
            this.nudIncrement4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nudIncrement4.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.nudIncrement4.ButtonStyleOption = Theming.ThemeStyleOption.StyleOptionTwo;
            this.nudIncrement4.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F);
            this.nudIncrement4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nudIncrement4.HideOnMouseClickOffControl = false;
            this.nudIncrement4.HighlightCurrency = false;
            this.nudIncrement4.HighlightOnFocus = false;
            this.nudIncrement4.IncrementDecrementWidth = 20;
            this.nudIncrement4.IncrementSize = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.nudIncrement4.IsApproxomateValue = false;
            this.nudIncrement4.IsDefaultQuantityUnit = false;
            this.nudIncrement4.IsEditData = false;
            this.nudIncrement4.Location = new System.Drawing.Point(7, 3);
            this.nudIncrement4.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.nudIncrement4.MaximumValue = new decimal(new int[] {
            999,
            0,
            0,
            65536});
            this.nudIncrement4.MinimumValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.nudIncrement4.Name = "nudIncrement4";
            this.nudIncrement4.Padding = new System.Windows.Forms.Padding(1);
            this.nudIncrement4.PaddingFillColour = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nudIncrement4.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nudIncrement4.SelectedCurrency = null;
            this.nudIncrement4.SetMinQuantityOnValidationFailed = false;
            this.nudIncrement4.ShowAcceptButton = false;
            this.nudIncrement4.ShowIncrementButtons = true;
            this.nudIncrement4.Size = new System.Drawing.Size(1, 30);
            this.nudIncrement4.TabIndex = 75;
            this.nudIncrement4.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nudIncrement4.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F);
            this.nudIncrement4.ValidateOnValueChange = true;
            this.nudIncrement4.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.nudIncrement4.ValueSelectionWidgetEnabled = false;
            this.nudIncrement4.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.None;
            this.nudIncrement4.TextBoxTextChanged += new System.EventHandler(this.control_ValueChanged);
            this.nudIncrement3.AllowNegativeValues = false;
            this.nudIncrement3.AllowZeroValue = false;
            this.nudIncrement3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nudIncrement3.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.nudIncrement3.ButtonStyleOption = Theming.ThemeStyleOption.StyleOptionTwo;
            this.nudIncrement3.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F);
            this.nudIncrement3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nudIncrement3.HideOnMouseClickOffControl = false;
            this.nudIncrement3.HighlightCurrency = false;
            this.nudIncrement3.HighlightOnFocus = false;
            this.nudIncrement3.IncrementDecrementWidth = 20;
            this.nudIncrement3.IncrementSize = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.nudIncrement3.IsApproxomateValue = false;
            this.nudIncrement3.IsDefaultQuantityUnit = false;
            this.nudIncrement3.IsEditData = false;
            this.nudIncrement3.Location = new System.Drawing.Point(6, 3);
            this.nudIncrement3.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.nudIncrement3.MaximumValue = new decimal(new int[] {
            999,
            0,
            0,
            65536});
            this.nudIncrement3.MinimumValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.nudIncrement3.Name = "nudIncrement3";
            this.nudIncrement3.Padding = new System.Windows.Forms.Padding(1);
            this.nudIncrement3.PaddingFillColour = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nudIncrement3.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nudIncrement3.SelectedCurrency = null;
            this.nudIncrement3.SetMinQuantityOnValidationFailed = false;
            this.nudIncrement3.ShowAcceptButton = false;
            this.nudIncrement3.ShowIncrementButtons = true;
            this.nudIncrement3.Size = new System.Drawing.Size(1, 30);
            this.nudIncrement3.TabIndex = 73;
            this.nudIncrement3.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nudIncrement3.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F);
            this.nudIncrement3.ValidateOnValueChange = true;
            this.nudIncrement3.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.nudIncrement3.ValueSelectionWidgetEnabled = false;
            this.nudIncrement3.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.None;
            this.nudIncrement3.TextBoxTextChanged += new System.EventHandler(this.control_ValueChanged);
            this.lblPriceWidgetIncrements.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblPriceWidgetIncrements.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblPriceWidgetIncrements.HideInPrivacyMode = false;
            this.lblPriceWidgetIncrements.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblPriceWidgetIncrements.Location = new System.Drawing.Point(0, 0);
            this.lblPriceWidgetIncrements.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblPriceWidgetIncrements.Name = "lblPriceWidgetIncrements";
            this.lblPriceWidgetIncrements.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblPriceWidgetIncrements.PrivacyModeReplacementText = "***";
            this.lblPriceWidgetIncrements.Size = new System.Drawing.Size(5, 32);
            this.lblPriceWidgetIncrements.TabIndex = 59;
            this.lblPriceWidgetIncrements.Text = "Price Widget Increments";
            this.lblPriceWidgetIncrements.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblPriceWidgetIncrements.WidgetLabelFontSize = 15F;
            this.pnlQuickFillIncrements.Controls.Add(this.lblQuickFillIncrementsDescription);
            this.pnlQuickFillIncrements.Controls.Add(this.tpnlQuickFillIncrements);
            this.pnlQuickFillIncrements.Controls.Add(this.lblQuickFillIncrements);
            this.pnlQuickFillIncrements.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlQuickFillIncrements.Location = new System.Drawing.Point(15, 230);
            this.pnlQuickFillIncrements.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlQuickFillIncrements.Name = "pnlQuickFillIncrements";
            this.pnlQuickFillIncrements.Padding = new System.Windows.Forms.Padding(0, 0, 0, 11);
            this.pnlQuickFillIncrements.Size = new System.Drawing.Size(5, 120);
            this.pnlQuickFillIncrements.TabIndex = 73;
            this.pnlQuickFillIncrements.Paint += new System.Windows.Forms.PaintEventHandler(this.pnl_Paint);
            this.lblQuickFillIncrementsDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblQuickFillIncrementsDescription.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblQuickFillIncrementsDescription.HideInPrivacyMode = false;
            this.lblQuickFillIncrementsDescription.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            this.lblQuickFillIncrementsDescription.Location = new System.Drawing.Point(0, 32);
            this.lblQuickFillIncrementsDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblQuickFillIncrementsDescription.Name = "lblQuickFillIncrementsDescription";
            this.lblQuickFillIncrementsDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblQuickFillIncrementsDescription.PrivacyModeReplacementText = "***";
            this.lblQuickFillIncrementsDescription.Size = new System.Drawing.Size(5, 41);
            this.lblQuickFillIncrementsDescription.TabIndex = 77;
            this.lblQuickFillIncrementsDescription.Text = "Quick fill increments for the quantity entry\r\nValues will be rounded to the neares" +
    "t thousand\r\nEnter values in selected user currency\r\n";
            this.lblQuickFillIncrementsDescription.WidgetLabelFontSize = 15F;
            this.tpnlQuickFillIncrements.ColumnCount = 4;
            this.tpnlQuickFillIncrements.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tpnlQuickFillIncrements.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tpnlQuickFillIncrements.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tpnlQuickFillIncrements.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tpnlQuickFillIncrements.Controls.Add(this.nvcQuantity1, 0, 0);
            this.tpnlQuickFillIncrements.Controls.Add(this.nvcQuantity2, 1, 0);
            this.tpnlQuickFillIncrements.Controls.Add(this.nvcQuantity4, 3, 0);
            this.tpnlQuickFillIncrements.Controls.Add(this.nvcQuantity3, 2, 0);
            this.tpnlQuickFillIncrements.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tpnlQuickFillIncrements.Location = new System.Drawing.Point(0, 73);
            this.tpnlQuickFillIncrements.Name = "tpnlQuickFillIncrements";
            this.tpnlQuickFillIncrements.RowCount = 1;
            this.tpnlQuickFillIncrements.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlQuickFillIncrements.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlQuickFillIncrements.Size = new System.Drawing.Size(5, 36);
            this.tpnlQuickFillIncrements.TabIndex = 78;
            this.nvcQuantity1.AllowNegativeValues = false;
            this.nvcQuantity1.AllowZeroValue = false;
            this.nvcQuantity1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcQuantity1.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.nvcQuantity1.ButtonStyleOption = Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcQuantity1.CurrencyFont = new System.Drawing.Font("Segoe UI", 9.75F);
            this.nvcQuantity1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcQuantity1.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.nvcQuantity1.HideOnMouseClickOffControl = false;
            this.nvcQuantity1.HighlightCurrency = false;
            this.nvcQuantity1.HighlightOnFocus = false;
            this.nvcQuantity1.IncrementDecrementWidth = 20;
            this.nvcQuantity1.IncrementSize = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nvcQuantity1.IsApproxomateValue = false;
            this.nvcQuantity1.IsDefaultQuantityUnit = false;
            this.nvcQuantity1.IsEditData = false;
            this.nvcQuantity1.Location = new System.Drawing.Point(4, 3);
            this.nvcQuantity1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.nvcQuantity1.MaximumValue = new decimal(new int[] {
            -727379968,
            232,
            0,
            0});
            this.nvcQuantity1.MinimumValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nvcQuantity1.Name = "nvcQuantity1";
            this.nvcQuantity1.Padding = new System.Windows.Forms.Padding(1);
            this.nvcQuantity1.PaddingFillColour = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcQuantity1.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcQuantity1.SelectedCurrency = null;
            this.nvcQuantity1.SetMinQuantityOnValidationFailed = false;
            this.nvcQuantity1.ShowAcceptButton = false;
            this.nvcQuantity1.ShowIncrementButtons = true;
            this.nvcQuantity1.Size = new System.Drawing.Size(1, 30);
            this.nvcQuantity1.TabIndex = 73;
            this.nvcQuantity1.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcQuantity1.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F);
            this.nvcQuantity1.ValidateOnValueChange = true;
            this.nvcQuantity1.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.nvcQuantity1.ValueSelectionWidgetEnabled = false;
            this.nvcQuantity1.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.None;
            this.nvcQuantity1.TextBoxTextChanged += new System.EventHandler(this.control_ValueChanged);
            this.nvcQuantity2.AllowNegativeValues = false;
            this.nvcQuantity2.AllowZeroValue = false;
            this.nvcQuantity2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcQuantity2.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.nvcQuantity2.ButtonStyleOption = Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcQuantity2.CurrencyFont = new System.Drawing.Font("Segoe UI", 9.75F);
            this.nvcQuantity2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcQuantity2.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.nvcQuantity2.HideOnMouseClickOffControl = false;
            this.nvcQuantity2.HighlightCurrency = false;
            this.nvcQuantity2.HighlightOnFocus = false;
            this.nvcQuantity2.IncrementDecrementWidth = 20;
            this.nvcQuantity2.IncrementSize = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nvcQuantity2.IsApproxomateValue = false;
            this.nvcQuantity2.IsDefaultQuantityUnit = false;
            this.nvcQuantity2.IsEditData = false;
            this.nvcQuantity2.Location = new System.Drawing.Point(5, 3);
            this.nvcQuantity2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.nvcQuantity2.MaximumValue = new decimal(new int[] {
            -727379968,
            232,
            0,
            0});
            this.nvcQuantity2.MinimumValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nvcQuantity2.Name = "nvcQuantity2";
            this.nvcQuantity2.Padding = new System.Windows.Forms.Padding(1);
            this.nvcQuantity2.PaddingFillColour = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcQuantity2.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcQuantity2.SelectedCurrency = null;
            this.nvcQuantity2.SetMinQuantityOnValidationFailed = false;
            this.nvcQuantity2.ShowAcceptButton = false;
            this.nvcQuantity2.ShowIncrementButtons = true;
            this.nvcQuantity2.Size = new System.Drawing.Size(1, 30);
            this.nvcQuantity2.TabIndex = 74;
            this.nvcQuantity2.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcQuantity2.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F);
            this.nvcQuantity2.ValidateOnValueChange = true;
            this.nvcQuantity2.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.nvcQuantity2.ValueSelectionWidgetEnabled = false;
            this.nvcQuantity2.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.None;
            this.nvcQuantity2.TextBoxTextChanged += new System.EventHandler(this.control_ValueChanged);
            this.nvcQuantity4.AllowNegativeValues = false;
            this.nvcQuantity4.AllowZeroValue = false;
            this.nvcQuantity4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcQuantity4.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.nvcQuantity4.ButtonStyleOption = Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcQuantity4.CurrencyFont = new System.Drawing.Font("Segoe UI", 9.75F);
            this.nvcQuantity4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcQuantity4.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.nvcQuantity4.HideOnMouseClickOffControl = false;
            this.nvcQuantity4.HighlightCurrency = false;
            this.nvcQuantity4.HighlightOnFocus = false;
            this.nvcQuantity4.IncrementDecrementWidth = 20;
            this.nvcQuantity4.IncrementSize = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nvcQuantity4.IsApproxomateValue = false;
            this.nvcQuantity4.IsDefaultQuantityUnit = false;
            this.nvcQuantity4.IsEditData = false;
            this.nvcQuantity4.Location = new System.Drawing.Point(7, 3);
            this.nvcQuantity4.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.nvcQuantity4.MaximumValue = new decimal(new int[] {
            -727379968,
            232,
            0,
            0});
            this.nvcQuantity4.MinimumValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nvcQuantity4.Name = "nvcQuantity4";
            this.nvcQuantity4.Padding = new System.Windows.Forms.Padding(1);
            this.nvcQuantity4.PaddingFillColour = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcQuantity4.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcQuantity4.SelectedCurrency = null;
            this.nvcQuantity4.SetMinQuantityOnValidationFailed = false;
            this.nvcQuantity4.ShowAcceptButton = false;
            this.nvcQuantity4.ShowIncrementButtons = true;
            this.nvcQuantity4.Size = new System.Drawing.Size(1, 30);
            this.nvcQuantity4.TabIndex = 76;
            this.nvcQuantity4.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcQuantity4.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F);
            this.nvcQuantity4.ValidateOnValueChange = true;
            this.nvcQuantity4.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.nvcQuantity4.ValueSelectionWidgetEnabled = false;
            this.nvcQuantity4.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.None;
            this.nvcQuantity4.TextBoxTextChanged += new System.EventHandler(this.control_ValueChanged);
            this.nvcQuantity3.AllowNegativeValues = false;
            this.nvcQuantity3.AllowZeroValue = false;
            this.nvcQuantity3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcQuantity3.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.nvcQuantity3.ButtonStyleOption = Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcQuantity3.CurrencyFont = new System.Drawing.Font("Segoe UI", 9.75F);
            this.nvcQuantity3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcQuantity3.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.nvcQuantity3.HideOnMouseClickOffControl = false;
            this.nvcQuantity3.HighlightCurrency = false;
            this.nvcQuantity3.HighlightOnFocus = false;
            this.nvcQuantity3.IncrementDecrementWidth = 20;
            this.nvcQuantity3.IncrementSize = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nvcQuantity3.IsApproxomateValue = false;
            this.nvcQuantity3.IsDefaultQuantityUnit = false;
            this.nvcQuantity3.IsEditData = false;
            this.nvcQuantity3.Location = new System.Drawing.Point(6, 3);
            this.nvcQuantity3.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.nvcQuantity3.MaximumValue = new decimal(new int[] {
            -727379968,
            232,
            0,
            0});
            this.nvcQuantity3.MinimumValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nvcQuantity3.Name = "nvcQuantity3";
            this.nvcQuantity3.Padding = new System.Windows.Forms.Padding(1);
            this.nvcQuantity3.PaddingFillColour = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcQuantity3.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcQuantity3.SelectedCurrency = null;
            this.nvcQuantity3.SetMinQuantityOnValidationFailed = false;
            this.nvcQuantity3.ShowAcceptButton = false;
            this.nvcQuantity3.ShowIncrementButtons = true;
            this.nvcQuantity3.Size = new System.Drawing.Size(1, 30);
            this.nvcQuantity3.TabIndex = 75;
            this.nvcQuantity3.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcQuantity3.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F);
            this.nvcQuantity3.ValidateOnValueChange = true;
            this.nvcQuantity3.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.nvcQuantity3.ValueSelectionWidgetEnabled = false;
            this.nvcQuantity3.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.None;
            this.nvcQuantity3.TextBoxTextChanged += new System.EventHandler(this.control_ValueChanged);
            this.lblQuickFillIncrements.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblQuickFillIncrements.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblQuickFillIncrements.HideInPrivacyMode = false;
            this.lblQuickFillIncrements.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblQuickFillIncrements.Location = new System.Drawing.Point(0, 0);
            this.lblQuickFillIncrements.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblQuickFillIncrements.Name = "lblQuickFillIncrements";
            this.lblQuickFillIncrements.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblQuickFillIncrements.PrivacyModeReplacementText = "***";
            this.lblQuickFillIncrements.Size = new System.Drawing.Size(5, 32);
            this.lblQuickFillIncrements.TabIndex = 60;
            this.lblQuickFillIncrements.Text = "Quick Fill Increments";
            this.lblQuickFillIncrements.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblQuickFillIncrements.WidgetLabelFontSize = 15F;
            this.pnlIncrementQuickFill.Controls.Add(this.lblIncrementQuickFillDescription);
            this.pnlIncrementQuickFill.Controls.Add(this.lblIncrementQuickFill);
            this.pnlIncrementQuickFill.Controls.Add(this.tglIncrementQuickFill);
            this.pnlIncrementQuickFill.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlIncrementQuickFill.Location = new System.Drawing.Point(15, 160);
            this.pnlIncrementQuickFill.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlIncrementQuickFill.Name = "pnlIncrementQuickFill";
            this.pnlIncrementQuickFill.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.pnlIncrementQuickFill.Size = new System.Drawing.Size(5, 70);
            this.pnlIncrementQuickFill.TabIndex = 78;
            this.pnlIncrementQuickFill.Paint += new System.Windows.Forms.PaintEventHandler(this.pnl_Paint);
            this.lblIncrementQuickFillDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblIncrementQuickFillDescription.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblIncrementQuickFillDescription.HideInPrivacyMode = false;
            this.lblIncrementQuickFillDescription.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            this.lblIncrementQuickFillDescription.Location = new System.Drawing.Point(0, 32);
            this.lblIncrementQuickFillDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblIncrementQuickFillDescription.Name = "lblIncrementQuickFillDescription";
            this.lblIncrementQuickFillDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblIncrementQuickFillDescription.PrivacyModeReplacementText = "***";
            this.lblIncrementQuickFillDescription.Size = new System.Drawing.Size(0, 37);
            this.lblIncrementQuickFillDescription.TabIndex = 72;
            this.lblIncrementQuickFillDescription.Text = "When checked the quick fill button will add the value to the current value\r\nWhen" +
    " unchecked the quick fill button will replace the current value ";
            this.lblIncrementQuickFillDescription.WidgetLabelFontSize = 15F;
            this.lblIncrementQuickFill.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblIncrementQuickFill.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblIncrementQuickFill.HideInPrivacyMode = false;
            this.lblIncrementQuickFill.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblIncrementQuickFill.Location = new System.Drawing.Point(0, 0);
            this.lblIncrementQuickFill.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblIncrementQuickFill.Name = "lblIncrementQuickFill";
            this.lblIncrementQuickFill.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblIncrementQuickFill.PrivacyModeReplacementText = "***";
            this.lblIncrementQuickFill.Size = new System.Drawing.Size(0, 32);
            this.lblIncrementQuickFill.TabIndex = 78;
            this.lblIncrementQuickFill.Text = "Increment on Quick Fill Button Click";
            this.lblIncrementQuickFill.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblIncrementQuickFill.WidgetLabelFontSize = 15F;
            this.tglIncrementQuickFill.Alignment = System.Drawing.ContentAlignment.MiddleRight;
            this.tglIncrementQuickFill.Checked = false;
            this.tglIncrementQuickFill.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglIncrementQuickFill.Location = new System.Drawing.Point(-165, 0);
            this.tglIncrementQuickFill.Name = "tglIncrementQuickFill";
            this.tglIncrementQuickFill.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.tglIncrementQuickFill.Size = new System.Drawing.Size(170, 69);
            this.tglIncrementQuickFill.TabIndex = 77;
            this.tglIncrementQuickFill.Text = null;
            this.tglIncrementQuickFill.CheckedChanged += new System.EventHandler(this.control_ValueChanged);
            this.pnlQuantityInputBox.Controls.Add(this.lblQuantityInputBoxDescription);
            this.pnlQuantityInputBox.Controls.Add(this.tpnlQuantityInputBoxes);
            this.pnlQuantityInputBox.Controls.Add(this.lblQuantityInputBox);
            this.pnlQuantityInputBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlQuantityInputBox.Location = new System.Drawing.Point(15, 0);
            this.pnlQuantityInputBox.Name = "pnlQuantityInputBox";
            this.pnlQuantityInputBox.Padding = new System.Windows.Forms.Padding(0, 0, 0, 11);
            this.pnlQuantityInputBox.Size = new System.Drawing.Size(5, 160);
            this.pnlQuantityInputBox.TabIndex = 75;
            this.pnlQuantityInputBox.Paint += new System.Windows.Forms.PaintEventHandler(this.pnl_Paint);
            this.lblQuantityInputBoxDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblQuantityInputBoxDescription.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblQuantityInputBoxDescription.HideInPrivacyMode = false;
            this.lblQuantityInputBoxDescription.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            this.lblQuantityInputBoxDescription.Location = new System.Drawing.Point(0, 32);
            this.lblQuantityInputBoxDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblQuantityInputBoxDescription.Name = "lblQuantityInputBoxDescription";
            this.lblQuantityInputBoxDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblQuantityInputBoxDescription.PrivacyModeReplacementText = "***";
            this.lblQuantityInputBoxDescription.Size = new System.Drawing.Size(5, 27);
            this.lblQuantityInputBoxDescription.TabIndex = 86;
            this.lblQuantityInputBoxDescription.Text = "Choose setting that will best suit your trading style\r\nLimit the risk of trading" +
    " the incorrect size\r\n\r\n\r\n\r\n\r\n";
            this.lblQuantityInputBoxDescription.WidgetLabelFontSize = 15F;
            this.tpnlQuantityInputBoxes.AutoSize = true;
            this.tpnlQuantityInputBoxes.ColumnCount = 2;
            this.tpnlQuantityInputBoxes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.tpnlQuantityInputBoxes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlQuantityInputBoxes.Controls.Add(this.rbtnAnyCurrency, 0, 0);
            this.tpnlQuantityInputBoxes.Controls.Add(this.rbtnExchangeCurrency, 0, 1);
            this.tpnlQuantityInputBoxes.Controls.Add(this.rbtnUserCurrency, 0, 2);
            this.tpnlQuantityInputBoxes.Controls.Add(this.lblExchangeCurrencyDescription, 1, 1);
            this.tpnlQuantityInputBoxes.Controls.Add(this.lblAnyCurrencyDescription, 1, 0);
            this.tpnlQuantityInputBoxes.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tpnlQuantityInputBoxes.Location = new System.Drawing.Point(0, 59);
            this.tpnlQuantityInputBoxes.Name = "tpnlQuantityInputBoxes";
            this.tpnlQuantityInputBoxes.RowCount = 3;
            this.tpnlQuantityInputBoxes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlQuantityInputBoxes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlQuantityInputBoxes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlQuantityInputBoxes.Size = new System.Drawing.Size(5, 90);
            this.tpnlQuantityInputBoxes.TabIndex = 87;
            this.rbtnAnyCurrency.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnAnyCurrency.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Standard;
            this.rbtnAnyCurrency.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbtnAnyCurrency.FontBold = false;
            this.rbtnAnyCurrency.FontSize = 9F;
            this.rbtnAnyCurrency.HoverColor = null;
            this.rbtnAnyCurrency.Location = new System.Drawing.Point(3, 3);
            this.rbtnAnyCurrency.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnAnyCurrency.Name = "rbtnAnyCurrency";
            this.rbtnAnyCurrency.OverrideTheme = false;
            this.rbtnAnyCurrency.Size = new System.Drawing.Size(194, 24);
            this.rbtnAnyCurrency.SlectionLineSide = null;
            this.rbtnAnyCurrency.TabIndex = 61;
            this.rbtnAnyCurrency.TabStop = true;
            this.rbtnAnyCurrency.Text = "Any Currency Input";
            this.rbtnAnyCurrency.UseVisualStyleBackColor = true;
            this.rbtnAnyCurrency.CheckedChanged += new System.EventHandler(this.control_ValueChanged);
            this.rbtnExchangeCurrency.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnExchangeCurrency.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Standard;
            this.rbtnExchangeCurrency.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbtnExchangeCurrency.FontBold = false;
            this.rbtnExchangeCurrency.FontSize = 9F;
            this.rbtnExchangeCurrency.HoverColor = null;
            this.rbtnExchangeCurrency.Location = new System.Drawing.Point(3, 33);
            this.rbtnExchangeCurrency.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnExchangeCurrency.Name = "rbtnExchangeCurrency";
            this.rbtnExchangeCurrency.OverrideTheme = false;
            this.rbtnExchangeCurrency.Size = new System.Drawing.Size(194, 24);
            this.rbtnExchangeCurrency.SlectionLineSide = null;
            this.rbtnExchangeCurrency.TabIndex = 62;
            this.rbtnExchangeCurrency.TabStop = true;
            this.rbtnExchangeCurrency.Text = "Only Default Exchange Currency";
            this.rbtnExchangeCurrency.UseVisualStyleBackColor = true;
            this.rbtnExchangeCurrency.CheckedChanged += new System.EventHandler(this.control_ValueChanged);
            this.rbtnUserCurrency.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnUserCurrency.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Standard;
            this.rbtnUserCurrency.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbtnUserCurrency.FontBold = false;
            this.rbtnUserCurrency.FontSize = 9F;
            this.rbtnUserCurrency.HoverColor = null;
            this.rbtnUserCurrency.Location = new System.Drawing.Point(3, 63);
            this.rbtnUserCurrency.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnUserCurrency.Name = "rbtnUserCurrency";
            this.rbtnUserCurrency.OverrideTheme = false;
            this.rbtnUserCurrency.Size = new System.Drawing.Size(194, 24);
            this.rbtnUserCurrency.SlectionLineSide = null;
            this.rbtnUserCurrency.TabIndex = 63;
            this.rbtnUserCurrency.TabStop = true;
            this.rbtnUserCurrency.Text = "Only User Currency";
            this.rbtnUserCurrency.UseVisualStyleBackColor = true;
            this.rbtnUserCurrency.CheckedChanged += new System.EventHandler(this.control_ValueChanged);
            this.lblExchangeCurrencyDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblExchangeCurrencyDescription.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblExchangeCurrencyDescription.HideInPrivacyMode = false;
            this.lblExchangeCurrencyDescription.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            this.lblExchangeCurrencyDescription.Location = new System.Drawing.Point(203, 30);
            this.lblExchangeCurrencyDescription.Name = "lblExchangeCurrencyDescription";
            this.lblExchangeCurrencyDescription.PrivacyModeReplacementText = "***";
            this.lblExchangeCurrencyDescription.Size = new System.Drawing.Size(1, 30);
            this.lblExchangeCurrencyDescription.TabIndex = 78;
            this.lblExchangeCurrencyDescription.Text = "(You will not be able to use the quick fill buttons)";
            this.lblExchangeCurrencyDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblExchangeCurrencyDescription.WidgetLabelFontSize = 15F;
            this.lblAnyCurrencyDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAnyCurrencyDescription.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblAnyCurrencyDescription.HideInPrivacyMode = false;
            this.lblAnyCurrencyDescription.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            this.lblAnyCurrencyDescription.Location = new System.Drawing.Point(203, 0);
            this.lblAnyCurrencyDescription.Name = "lblAnyCurrencyDescription";
            this.lblAnyCurrencyDescription.PrivacyModeReplacementText = "***";
            this.lblAnyCurrencyDescription.Size = new System.Drawing.Size(1, 30);
            this.lblAnyCurrencyDescription.TabIndex = 77;
            this.lblAnyCurrencyDescription.Text = "(Default)";
            this.lblAnyCurrencyDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblAnyCurrencyDescription.WidgetLabelFontSize = 15F;
            this.lblQuantityInputBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblQuantityInputBox.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblQuantityInputBox.HideInPrivacyMode = false;
            this.lblQuantityInputBox.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblQuantityInputBox.Location = new System.Drawing.Point(0, 0);
            this.lblQuantityInputBox.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblQuantityInputBox.Name = "lblQuantityInputBox";
            this.lblQuantityInputBox.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblQuantityInputBox.PrivacyModeReplacementText = "***";
            this.lblQuantityInputBox.Size = new System.Drawing.Size(5, 32);
            this.lblQuantityInputBox.TabIndex = 60;
            this.lblQuantityInputBox.Text = "Quantity Input Box";
            this.lblQuantityInputBox.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblQuantityInputBox.WidgetLabelFontSize = 15F;
            this.pnlDefaultMaxSlippage.Controls.Add(this.lblDefaultMaxSlippageDescription);
            this.pnlDefaultMaxSlippage.Controls.Add(this.lblDefaultMaxSlippage);
            this.pnlDefaultMaxSlippage.Controls.Add(this.pnlDefaultMaxSlippageHolder);
            this.pnlDefaultMaxSlippage.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlDefaultMaxSlippage.Location = new System.Drawing.Point(15, 70);
            this.pnlDefaultMaxSlippage.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlDefaultMaxSlippage.Name = "pnlDefaultMaxSlippage";
            this.pnlDefaultMaxSlippage.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.pnlDefaultMaxSlippage.Size = new System.Drawing.Size(24, 164);
            this.pnlDefaultMaxSlippage.TabIndex = 76;
            this.pnlDefaultMaxSlippage.Paint += new System.Windows.Forms.PaintEventHandler(this.pnl_Paint);
            this.lblDefaultMaxSlippageDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDefaultMaxSlippageDescription.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblDefaultMaxSlippageDescription.HideInPrivacyMode = false;
            this.lblDefaultMaxSlippageDescription.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            this.lblDefaultMaxSlippageDescription.Location = new System.Drawing.Point(0, 32);
            this.lblDefaultMaxSlippageDescription.Name = "lblDefaultMaxSlippageDescription";
            this.lblDefaultMaxSlippageDescription.Padding = new System.Windows.Forms.Padding(3, 0, 10, 0);
            this.lblDefaultMaxSlippageDescription.PrivacyModeReplacementText = "***";
            this.lblDefaultMaxSlippageDescription.Size = new System.Drawing.Size(0, 131);
            this.lblDefaultMaxSlippageDescription.TabIndex = 79;
            this.lblDefaultMaxSlippageDescription.Text = resources.GetString("lblDefaultMaxSlippageDescription.Text");
            this.lblDefaultMaxSlippageDescription.WidgetLabelFontSize = 15F;
            this.lblDefaultMaxSlippage.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblDefaultMaxSlippage.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblDefaultMaxSlippage.HideInPrivacyMode = false;
            this.lblDefaultMaxSlippage.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblDefaultMaxSlippage.Location = new System.Drawing.Point(0, 0);
            this.lblDefaultMaxSlippage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDefaultMaxSlippage.Name = "lblDefaultMaxSlippage";
            this.lblDefaultMaxSlippage.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblDefaultMaxSlippage.PrivacyModeReplacementText = "***";
            this.lblDefaultMaxSlippage.Size = new System.Drawing.Size(0, 32);
            this.lblDefaultMaxSlippage.TabIndex = 60;
            this.lblDefaultMaxSlippage.Text = "Default Max Slippage on Market Orders";
            this.lblDefaultMaxSlippage.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblDefaultMaxSlippage.WidgetLabelFontSize = 15F;
            this.pnlDefaultMaxSlippageHolder.Controls.Add(this.nvcMaxSlippage);
            this.pnlDefaultMaxSlippageHolder.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlDefaultMaxSlippageHolder.Location = new System.Drawing.Point(-126, 0);
            this.pnlDefaultMaxSlippageHolder.Name = "pnlDefaultMaxSlippageHolder";
            this.pnlDefaultMaxSlippageHolder.Padding = new System.Windows.Forms.Padding(30, 64, 0, 64);
            this.pnlDefaultMaxSlippageHolder.Size = new System.Drawing.Size(150, 163);
            this.pnlDefaultMaxSlippageHolder.TabIndex = 82;
            this.nvcMaxSlippage.AllowNegativeValues = false;
            this.nvcMaxSlippage.AllowZeroValue = false;
            this.nvcMaxSlippage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcMaxSlippage.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.nvcMaxSlippage.ButtonStyleOption = Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcMaxSlippage.CurrencyFont = new System.Drawing.Font("Segoe UI", 9.75F);
            this.nvcMaxSlippage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcMaxSlippage.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.nvcMaxSlippage.HideOnMouseClickOffControl = false;
            this.nvcMaxSlippage.HighlightCurrency = false;
            this.nvcMaxSlippage.HighlightOnFocus = false;
            this.nvcMaxSlippage.IncrementDecrementWidth = 20;
            this.nvcMaxSlippage.IncrementSize = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nvcMaxSlippage.IsApproxomateValue = false;
            this.nvcMaxSlippage.IsDefaultQuantityUnit = false;
            this.nvcMaxSlippage.IsEditData = false;
            this.nvcMaxSlippage.Location = new System.Drawing.Point(30, 64);
            this.nvcMaxSlippage.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.nvcMaxSlippage.MaximumValue = new decimal(new int[] {
            -727379968,
            232,
            0,
            0});
            this.nvcMaxSlippage.MinimumValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nvcMaxSlippage.Name = "nvcMaxSlippage";
            this.nvcMaxSlippage.Padding = new System.Windows.Forms.Padding(1);
            this.nvcMaxSlippage.PaddingFillColour = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcMaxSlippage.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcMaxSlippage.SelectedCurrency = null;
            this.nvcMaxSlippage.SetMinQuantityOnValidationFailed = false;
            this.nvcMaxSlippage.ShowAcceptButton = false;
            this.nvcMaxSlippage.ShowIncrementButtons = true;
            this.nvcMaxSlippage.Size = new System.Drawing.Size(120, 35);
            this.nvcMaxSlippage.TabIndex = 75;
            this.nvcMaxSlippage.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcMaxSlippage.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F);
            this.nvcMaxSlippage.ValidateOnValueChange = true;
            this.nvcMaxSlippage.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.nvcMaxSlippage.ValueSelectionWidgetEnabled = false;
            this.nvcMaxSlippage.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.None;
            this.nvcMaxSlippage.TextBoxTextChanged += new System.EventHandler(this.control_ValueChanged);
            this.pnlFatFinger.Controls.Add(this.lblFatFingerProtectionDescription);
            this.pnlFatFinger.Controls.Add(this.lblFatFingerProtection);
            this.pnlFatFinger.Controls.Add(this.pnlFatFingerProtectionHolder);
            this.pnlFatFinger.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlFatFinger.Location = new System.Drawing.Point(15, 0);
            this.pnlFatFinger.Name = "pnlFatFinger";
            this.pnlFatFinger.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.pnlFatFinger.Size = new System.Drawing.Size(3, 70);
            this.pnlFatFinger.TabIndex = 74;
            this.pnlFatFinger.Visible = false;
            this.pnlFatFinger.Paint += new System.Windows.Forms.PaintEventHandler(this.pnl_Paint);
            this.lblFatFingerProtectionDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblFatFingerProtectionDescription.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblFatFingerProtectionDescription.HideInPrivacyMode = false;
            this.lblFatFingerProtectionDescription.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            this.lblFatFingerProtectionDescription.Location = new System.Drawing.Point(0, 32);
            this.lblFatFingerProtectionDescription.Name = "lblFatFingerProtectionDescription";
            this.lblFatFingerProtectionDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblFatFingerProtectionDescription.PrivacyModeReplacementText = "***";
            this.lblFatFingerProtectionDescription.Size = new System.Drawing.Size(0, 37);
            this.lblFatFingerProtectionDescription.TabIndex = 76;
            this.lblFatFingerProtectionDescription.Text = "Show confirmation box for trade size larger than set value\r\nEditing orders will b" +
    "e disabled for extra protection";
            this.lblFatFingerProtectionDescription.WidgetLabelFontSize = 15F;
            this.lblFatFingerProtection.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblFatFingerProtection.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblFatFingerProtection.HideInPrivacyMode = false;
            this.lblFatFingerProtection.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblFatFingerProtection.Location = new System.Drawing.Point(0, 0);
            this.lblFatFingerProtection.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFatFingerProtection.Name = "lblFatFingerProtection";
            this.lblFatFingerProtection.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblFatFingerProtection.PrivacyModeReplacementText = "***";
            this.lblFatFingerProtection.Size = new System.Drawing.Size(0, 32);
            this.lblFatFingerProtection.TabIndex = 61;
            this.lblFatFingerProtection.Text = "Fat Finger Protection";
            this.lblFatFingerProtection.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblFatFingerProtection.WidgetLabelFontSize = 15F;
            this.pnlFatFingerProtectionHolder.Controls.Add(this.nvcFatFingerLimit);
            this.pnlFatFingerProtectionHolder.Controls.Add(this.tglFatFingerLimit);
            this.pnlFatFingerProtectionHolder.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlFatFingerProtectionHolder.Location = new System.Drawing.Point(-167, 0);
            this.pnlFatFingerProtectionHolder.Name = "pnlFatFingerProtectionHolder";
            this.pnlFatFingerProtectionHolder.Padding = new System.Windows.Forms.Padding(10, 17, 0, 17);
            this.pnlFatFingerProtectionHolder.Size = new System.Drawing.Size(170, 69);
            this.pnlFatFingerProtectionHolder.TabIndex = 84;
            this.nvcFatFingerLimit.AllowNegativeValues = false;
            this.nvcFatFingerLimit.AllowZeroValue = false;
            this.nvcFatFingerLimit.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcFatFingerLimit.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.nvcFatFingerLimit.ButtonStyleOption = Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcFatFingerLimit.CurrencyFont = new System.Drawing.Font("Segoe UI", 9.75F);
            this.nvcFatFingerLimit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcFatFingerLimit.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.nvcFatFingerLimit.HideOnMouseClickOffControl = false;
            this.nvcFatFingerLimit.HighlightCurrency = false;
            this.nvcFatFingerLimit.HighlightOnFocus = false;
            this.nvcFatFingerLimit.IncrementDecrementWidth = 20;
            this.nvcFatFingerLimit.IncrementSize = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nvcFatFingerLimit.IsApproxomateValue = false;
            this.nvcFatFingerLimit.IsDefaultQuantityUnit = false;
            this.nvcFatFingerLimit.IsEditData = false;
            this.nvcFatFingerLimit.Location = new System.Drawing.Point(10, 17);
            this.nvcFatFingerLimit.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.nvcFatFingerLimit.MaximumValue = new decimal(new int[] {
            -727379968,
            232,
            0,
            0});
            this.nvcFatFingerLimit.MinimumValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nvcFatFingerLimit.Name = "nvcFatFingerLimit";
            this.nvcFatFingerLimit.Padding = new System.Windows.Forms.Padding(1);
            this.nvcFatFingerLimit.PaddingFillColour = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcFatFingerLimit.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcFatFingerLimit.SelectedCurrency = null;
            this.nvcFatFingerLimit.SetMinQuantityOnValidationFailed = false;
            this.nvcFatFingerLimit.ShowAcceptButton = false;
            this.nvcFatFingerLimit.ShowIncrementButtons = true;
            this.nvcFatFingerLimit.Size = new System.Drawing.Size(120, 35);
            this.nvcFatFingerLimit.TabIndex = 74;
        }
    }
}
