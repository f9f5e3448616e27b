namespace Sandwich.PortfolioManager.Forms
{
    partial class frmUserSettings
    {
        private void InitializeComponentPart7()
        {
            this.nvcMinClipSizeWickCatcher.ShowIncrementButtons = true;
            this.nvcMinClipSizeWickCatcher.Size = new System.Drawing.Size(191, 30);
            this.nvcMinClipSizeWickCatcher.TabIndex = 80;
            this.nvcMinClipSizeWickCatcher.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcMinClipSizeWickCatcher.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcMinClipSizeWickCatcher.ValidateOnValueChange = true;
            this.nvcMinClipSizeWickCatcher.Value = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcMinClipSizeWickCatcher.ValueSelectionWidgetEnabled = false;
            this.nvcMinClipSizeWickCatcher.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
            this.nvcMinClipSizeWickCatcher.TextBoxTextChanged += new System.EventHandler(this.control_ValueChanged);
            // 
            // nvcMaxClipSizeLimitChase
            // 
            this.nvcMaxClipSizeLimitChase.AllowNegativeValues = false;
            this.nvcMaxClipSizeLimitChase.AllowZeroValue = false;
            this.nvcMaxClipSizeLimitChase.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcMaxClipSizeLimitChase.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.nvcMaxClipSizeLimitChase.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcMaxClipSizeLimitChase.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcMaxClipSizeLimitChase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcMaxClipSizeLimitChase.HideOnMouseClickOffControl = false;
            this.nvcMaxClipSizeLimitChase.HighlightCurrency = false;
            this.nvcMaxClipSizeLimitChase.HighlightOnFocus = false;
            this.nvcMaxClipSizeLimitChase.IncrementDecrementWidth = 20;
            this.nvcMaxClipSizeLimitChase.IncrementSize = new decimal(new int[] { 1, 0, 0, 65536});
            this.nvcMaxClipSizeLimitChase.IsApproxomateValue = false;
            this.nvcMaxClipSizeLimitChase.IsDefaultQuantityUnit = false;
            this.nvcMaxClipSizeLimitChase.IsEditData = false;
            this.nvcMaxClipSizeLimitChase.Location = new System.Drawing.Point(291, 20);
            this.nvcMaxClipSizeLimitChase.Margin = new System.Windows.Forms.Padding(0);
            this.nvcMaxClipSizeLimitChase.MaximumValue = new decimal(new int[] { 999, 0, 0, 65536});
            this.nvcMaxClipSizeLimitChase.MinimumValue = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcMaxClipSizeLimitChase.Name = "nvcMaxClipSizeLimitChase";
            this.nvcMaxClipSizeLimitChase.Padding = new System.Windows.Forms.Padding(1);
            this.nvcMaxClipSizeLimitChase.PaddingFillColour = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcMaxClipSizeLimitChase.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcMaxClipSizeLimitChase.SelectedCurrency = null;
            this.nvcMaxClipSizeLimitChase.SetMinQuantityOnValidationFailed = false;
            this.nvcMaxClipSizeLimitChase.ShowAcceptButton = false;
            this.nvcMaxClipSizeLimitChase.ShowIncrementButtons = true;
            this.nvcMaxClipSizeLimitChase.Size = new System.Drawing.Size(191, 30);
            this.nvcMaxClipSizeLimitChase.TabIndex = 79;
            this.nvcMaxClipSizeLimitChase.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcMaxClipSizeLimitChase.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcMaxClipSizeLimitChase.ValidateOnValueChange = true;
            this.nvcMaxClipSizeLimitChase.Value = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcMaxClipSizeLimitChase.ValueSelectionWidgetEnabled = false;
            this.nvcMaxClipSizeLimitChase.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
            this.nvcMaxClipSizeLimitChase.TextBoxTextChanged += new System.EventHandler(this.control_ValueChanged);
            // 
            // nvcMinClipSizeLimitChase
            // 
            this.nvcMinClipSizeLimitChase.AllowNegativeValues = false;
            this.nvcMinClipSizeLimitChase.AllowZeroValue = false;
            this.nvcMinClipSizeLimitChase.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcMinClipSizeLimitChase.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.nvcMinClipSizeLimitChase.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcMinClipSizeLimitChase.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcMinClipSizeLimitChase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcMinClipSizeLimitChase.HideOnMouseClickOffControl = false;
            this.nvcMinClipSizeLimitChase.HighlightCurrency = false;
            this.nvcMinClipSizeLimitChase.HighlightOnFocus = false;
            this.nvcMinClipSizeLimitChase.IncrementDecrementWidth = 20;
            this.nvcMinClipSizeLimitChase.IncrementSize = new decimal(new int[] { 1, 0, 0, 65536});
            this.nvcMinClipSizeLimitChase.IsApproxomateValue = false;
            this.nvcMinClipSizeLimitChase.IsDefaultQuantityUnit = false;
            this.nvcMinClipSizeLimitChase.IsEditData = false;
            this.nvcMinClipSizeLimitChase.Location = new System.Drawing.Point(100, 20);
            this.nvcMinClipSizeLimitChase.Margin = new System.Windows.Forms.Padding(0);
            this.nvcMinClipSizeLimitChase.MaximumValue = new decimal(new int[] { 999, 0, 0, 65536});
            this.nvcMinClipSizeLimitChase.MinimumValue = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcMinClipSizeLimitChase.Name = "nvcMinClipSizeLimitChase";
            this.nvcMinClipSizeLimitChase.Padding = new System.Windows.Forms.Padding(1);
            this.nvcMinClipSizeLimitChase.PaddingFillColour = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcMinClipSizeLimitChase.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcMinClipSizeLimitChase.SelectedCurrency = null;
            this.nvcMinClipSizeLimitChase.SetMinQuantityOnValidationFailed = false;
            this.nvcMinClipSizeLimitChase.ShowAcceptButton = false;
            this.nvcMinClipSizeLimitChase.ShowIncrementButtons = true;
            this.nvcMinClipSizeLimitChase.Size = new System.Drawing.Size(191, 30);
            this.nvcMinClipSizeLimitChase.TabIndex = 78;
            this.nvcMinClipSizeLimitChase.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcMinClipSizeLimitChase.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcMinClipSizeLimitChase.ValidateOnValueChange = true;
            this.nvcMinClipSizeLimitChase.Value = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcMinClipSizeLimitChase.ValueSelectionWidgetEnabled = false;
            this.nvcMinClipSizeLimitChase.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
            this.nvcMinClipSizeLimitChase.TextBoxTextChanged += new System.EventHandler(this.control_ValueChanged);
            // 
            // lblWickCatcher
            // 
            this.lblWickCatcher.AutoSize = true;
            this.lblWickCatcher.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblWickCatcher.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblWickCatcher.HideInPrivacyMode = false;
            this.lblWickCatcher.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            this.lblWickCatcher.Location = new System.Drawing.Point(33, 50);
            this.lblWickCatcher.Name = "lblWickCatcher";
            this.lblWickCatcher.PrivacyModeReplacementText = "***";
            this.lblWickCatcher.Size = new System.Drawing.Size(64, 30);
            this.lblWickCatcher.TabIndex = 9;
            this.lblWickCatcher.Text = "Wick Catcher";
            this.lblWickCatcher.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblWickCatcher.WidgetLabelFontSize = 15F;
            // 
            // lblLimitChase
            // 
            this.lblLimitChase.AutoSize = true;
            this.lblLimitChase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLimitChase.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblLimitChase.HideInPrivacyMode = false;
            this.lblLimitChase.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            this.lblLimitChase.Location = new System.Drawing.Point(33, 20);
            this.lblLimitChase.Name = "lblLimitChase";
            this.lblLimitChase.PrivacyModeReplacementText = "***";
            this.lblLimitChase.Size = new System.Drawing.Size(64, 30);
            this.lblLimitChase.TabIndex = 8;
            this.lblLimitChase.Text = "Limit Chase";
            this.lblLimitChase.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblLimitChase.WidgetLabelFontSize = 15F;
            // 
            // lblMaxClipSizeLimitWick
            // 
            this.lblMaxClipSizeLimitWick.AutoSize = true;
            this.lblMaxClipSizeLimitWick.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMaxClipSizeLimitWick.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblMaxClipSizeLimitWick.HideInPrivacyMode = false;
            this.lblMaxClipSizeLimitWick.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            this.lblMaxClipSizeLimitWick.Location = new System.Drawing.Point(294, 0);
            this.lblMaxClipSizeLimitWick.Name = "lblMaxClipSizeLimitWick";
            this.lblMaxClipSizeLimitWick.PrivacyModeReplacementText = "***";
            this.lblMaxClipSizeLimitWick.Size = new System.Drawing.Size(185, 20);
            this.lblMaxClipSizeLimitWick.TabIndex = 7;
            this.lblMaxClipSizeLimitWick.Text = "Max Clip Size";
            this.lblMaxClipSizeLimitWick.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblMaxClipSizeLimitWick.WidgetLabelFontSize = 15F;
            // 
            // lblMinClipSizeLimitWick
            // 
            this.lblMinClipSizeLimitWick.AutoSize = true;
            this.lblMinClipSizeLimitWick.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMinClipSizeLimitWick.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblMinClipSizeLimitWick.HideInPrivacyMode = false;
            this.lblMinClipSizeLimitWick.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            this.lblMinClipSizeLimitWick.Location = new System.Drawing.Point(103, 0);
            this.lblMinClipSizeLimitWick.Name = "lblMinClipSizeLimitWick";
            this.lblMinClipSizeLimitWick.PrivacyModeReplacementText = "***";
            this.lblMinClipSizeLimitWick.Size = new System.Drawing.Size(185, 20);
            this.lblMinClipSizeLimitWick.TabIndex = 6;
            this.lblMinClipSizeLimitWick.Text = "Min Clip Size";
            this.lblMinClipSizeLimitWick.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblMinClipSizeLimitWick.WidgetLabelFontSize = 15F;
            // 
            // lblChaseWickDefaultsDescription
            // 
            this.lblChaseWickDefaultsDescription.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblChaseWickDefaultsDescription.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblChaseWickDefaultsDescription.HideInPrivacyMode = false;
            this.lblChaseWickDefaultsDescription.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            this.lblChaseWickDefaultsDescription.Location = new System.Drawing.Point(0, 32);
            this.lblChaseWickDefaultsDescription.Name = "lblChaseWickDefaultsDescription";
            this.lblChaseWickDefaultsDescription.Padding = new System.Windows.Forms.Padding(3, 0, 10, 0);
            this.lblChaseWickDefaultsDescription.PrivacyModeReplacementText = "***";
            this.lblChaseWickDefaultsDescription.Size = new System.Drawing.Size(592, 24);
            this.lblChaseWickDefaultsDescription.TabIndex = 81;
            this.lblChaseWickDefaultsDescription.Text = "Choose your defaults for the limit chase and wick catcher\r\n";
            this.lblChaseWickDefaultsDescription.WidgetLabelFontSize = 15F;
            // 
            // lblChaseWickDefaults
            // 
            this.lblChaseWickDefaults.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblChaseWickDefaults.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblChaseWickDefaults.HideInPrivacyMode = false;
            this.lblChaseWickDefaults.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblChaseWickDefaults.Location = new System.Drawing.Point(0, 0);
            this.lblChaseWickDefaults.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblChaseWickDefaults.Name = "lblChaseWickDefaults";
            this.lblChaseWickDefaults.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblChaseWickDefaults.PrivacyModeReplacementText = "***";
            this.lblChaseWickDefaults.Size = new System.Drawing.Size(592, 32);
            this.lblChaseWickDefaults.TabIndex = 80;
            this.lblChaseWickDefaults.Text = "Limit Chase && Wick Catcher Defaults";
            this.lblChaseWickDefaults.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblChaseWickDefaults.WidgetLabelFontSize = 15F;
            // 
            // pnlAdaptiveChaseDefaults
            // 
            this.pnlAdaptiveChaseDefaults.Controls.Add(this.tpnlAdaptiveChaseDefaults);
            this.pnlAdaptiveChaseDefaults.Controls.Add(this.lblAdaptiveChaseDefaultsDescription);
            this.pnlAdaptiveChaseDefaults.Controls.Add(this.lblAdaptiveChaseDefaults);
            this.pnlAdaptiveChaseDefaults.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlAdaptiveChaseDefaults.Location = new System.Drawing.Point(15, 0);
            this.pnlAdaptiveChaseDefaults.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlAdaptiveChaseDefaults.Name = "pnlAdaptiveChaseDefaults";
            this.pnlAdaptiveChaseDefaults.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.pnlAdaptiveChaseDefaults.Size = new System.Drawing.Size(592, 213);
            this.pnlAdaptiveChaseDefaults.TabIndex = 78;
            this.pnlAdaptiveChaseDefaults.Paint += new System.Windows.Forms.PaintEventHandler(this.pnl_Paint);
            // 
            // tpnlAdaptiveChaseDefaults
            // 
            this.tpnlAdaptiveChaseDefaults.ColumnCount = 5;
            this.tpnlAdaptiveChaseDefaults.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.tpnlAdaptiveChaseDefaults.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tpnlAdaptiveChaseDefaults.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tpnlAdaptiveChaseDefaults.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tpnlAdaptiveChaseDefaults.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tpnlAdaptiveChaseDefaults.Controls.Add(this.btnResetAdaptiveChaseDefaults, 4, 2);
            this.tpnlAdaptiveChaseDefaults.Controls.Add(this.nvcMaxClipSizeCustom, 3, 4);
            this.tpnlAdaptiveChaseDefaults.Controls.Add(this.nvcMaxClipSizeAggressive, 3, 3);
            this.tpnlAdaptiveChaseDefaults.Controls.Add(this.nvcMaxClipSizeNeutral, 3, 2);
            this.tpnlAdaptiveChaseDefaults.Controls.Add(this.nvcMaxClipSizePassive, 3, 1);
            this.tpnlAdaptiveChaseDefaults.Controls.Add(this.nvcMinClipSizeCustom, 2, 4);
            this.tpnlAdaptiveChaseDefaults.Controls.Add(this.nvcMinClipSizeAggressive, 2, 3);
            this.tpnlAdaptiveChaseDefaults.Controls.Add(this.nvcMinClipSizeNeutral, 2, 2);
            this.tpnlAdaptiveChaseDefaults.Controls.Add(this.nvcMinClipSizePassive, 2, 1);
            this.tpnlAdaptiveChaseDefaults.Controls.Add(this.nvcOrderbookLevelCustom, 1, 4);
            this.tpnlAdaptiveChaseDefaults.Controls.Add(this.nvcOrderbookLevelAggressive, 1, 3);
            this.tpnlAdaptiveChaseDefaults.Controls.Add(this.nvcOrderbookLevelNeutral, 1, 2);
            this.tpnlAdaptiveChaseDefaults.Controls.Add(this.nvcOrderbookLevelPassive, 1, 1);
            this.tpnlAdaptiveChaseDefaults.Controls.Add(this.lblMaxClipSize, 3, 0);
            this.tpnlAdaptiveChaseDefaults.Controls.Add(this.lblMinClipSize, 2, 0);
            this.tpnlAdaptiveChaseDefaults.Controls.Add(this.lblOrderbookLevel, 1, 0);
            this.tpnlAdaptiveChaseDefaults.Controls.Add(this.lblCustom, 0, 4);
            this.tpnlAdaptiveChaseDefaults.Controls.Add(this.lblAggressive, 0, 3);
            this.tpnlAdaptiveChaseDefaults.Controls.Add(this.lblNeutral, 0, 2);
            this.tpnlAdaptiveChaseDefaults.Controls.Add(this.lblPassive, 0, 1);
            this.tpnlAdaptiveChaseDefaults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tpnlAdaptiveChaseDefaults.Location = new System.Drawing.Point(0, 56);
            this.tpnlAdaptiveChaseDefaults.Name = "tpnlAdaptiveChaseDefaults";
            this.tpnlAdaptiveChaseDefaults.Padding = new System.Windows.Forms.Padding(30, 0, 60, 0);
            this.tpnlAdaptiveChaseDefaults.RowCount = 6;
            this.tpnlAdaptiveChaseDefaults.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlAdaptiveChaseDefaults.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlAdaptiveChaseDefaults.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlAdaptiveChaseDefaults.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlAdaptiveChaseDefaults.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlAdaptiveChaseDefaults.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlAdaptiveChaseDefaults.Size = new System.Drawing.Size(592, 156);
            this.tpnlAdaptiveChaseDefaults.TabIndex = 80;
            // 
            // btnResetAdaptiveChaseDefaults
            // 
            this.btnResetAdaptiveChaseDefaults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnResetAdaptiveChaseDefaults.FlatAppearance.BorderSize = 0;
            this.btnResetAdaptiveChaseDefaults.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnResetAdaptiveChaseDefaults.Font = new System.Drawing.Font("Segoe UI Semibold", 9F);
            this.btnResetAdaptiveChaseDefaults.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnResetAdaptiveChaseDefaults.Image = null;
            this.btnResetAdaptiveChaseDefaults.ImageDisabled = null;
            this.btnResetAdaptiveChaseDefaults.Location = new System.Drawing.Point(485, 53);
            this.btnResetAdaptiveChaseDefaults.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnResetAdaptiveChaseDefaults.Name = "btnResetAdaptiveChaseDefaults";
            this.btnResetAdaptiveChaseDefaults.ShowBorder = false;
            this.btnResetAdaptiveChaseDefaults.Size = new System.Drawing.Size(43, 24);
            this.btnResetAdaptiveChaseDefaults.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.btnResetAdaptiveChaseDefaults.TabIndex = 85;
            this.btnResetAdaptiveChaseDefaults.Text = "Reset";
            this.btnResetAdaptiveChaseDefaults.UseVisualStyleBackColor = true;
            this.btnResetAdaptiveChaseDefaults.Click += new System.EventHandler(this.btnResetAdaptiveChaseDefaults_Click);
            // 
            // nvcMaxClipSizeCustom
            // 
            this.nvcMaxClipSizeCustom.AllowNegativeValues = false;
            this.nvcMaxClipSizeCustom.AllowZeroValue = false;
            this.nvcMaxClipSizeCustom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcMaxClipSizeCustom.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.nvcMaxClipSizeCustom.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcMaxClipSizeCustom.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcMaxClipSizeCustom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcMaxClipSizeCustom.HideOnMouseClickOffControl = false;
            this.nvcMaxClipSizeCustom.HighlightCurrency = false;
            this.nvcMaxClipSizeCustom.HighlightOnFocus = false;
            this.nvcMaxClipSizeCustom.IncrementDecrementWidth = 20;
            this.nvcMaxClipSizeCustom.IncrementSize = new decimal(new int[] { 1, 0, 0, 65536});
            this.nvcMaxClipSizeCustom.IsApproxomateValue = false;
            this.nvcMaxClipSizeCustom.IsDefaultQuantityUnit = false;
            this.nvcMaxClipSizeCustom.IsEditData = false;
            this.nvcMaxClipSizeCustom.Location = new System.Drawing.Point(354, 110);
            this.nvcMaxClipSizeCustom.Margin = new System.Windows.Forms.Padding(0);
            this.nvcMaxClipSizeCustom.MaximumValue = new decimal(new int[] { 999, 0, 0, 65536});
            this.nvcMaxClipSizeCustom.MinimumValue = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcMaxClipSizeCustom.Name = "nvcMaxClipSizeCustom";
            this.nvcMaxClipSizeCustom.Padding = new System.Windows.Forms.Padding(1);
            this.nvcMaxClipSizeCustom.PaddingFillColour = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcMaxClipSizeCustom.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcMaxClipSizeCustom.SelectedCurrency = null;
            this.nvcMaxClipSizeCustom.SetMinQuantityOnValidationFailed = false;
            this.nvcMaxClipSizeCustom.ShowAcceptButton = false;
            this.nvcMaxClipSizeCustom.ShowIncrementButtons = true;
            this.nvcMaxClipSizeCustom.Size = new System.Drawing.Size(127, 30);
            this.nvcMaxClipSizeCustom.TabIndex = 84;
            this.nvcMaxClipSizeCustom.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcMaxClipSizeCustom.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcMaxClipSizeCustom.ValidateOnValueChange = true;
            this.nvcMaxClipSizeCustom.Value = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcMaxClipSizeCustom.ValueSelectionWidgetEnabled = false;
            this.nvcMaxClipSizeCustom.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
            this.nvcMaxClipSizeCustom.TextBoxTextChanged += new System.EventHandler(this.control_ValueChanged);
            // 
            // nvcMaxClipSizeAggressive
            // 
            this.nvcMaxClipSizeAggressive.AllowNegativeValues = false;
            this.nvcMaxClipSizeAggressive.AllowZeroValue = false;
            this.nvcMaxClipSizeAggressive.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcMaxClipSizeAggressive.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.nvcMaxClipSizeAggressive.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcMaxClipSizeAggressive.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcMaxClipSizeAggressive.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcMaxClipSizeAggressive.HideOnMouseClickOffControl = false;
            this.nvcMaxClipSizeAggressive.HighlightCurrency = false;
            this.nvcMaxClipSizeAggressive.HighlightOnFocus = false;
            this.nvcMaxClipSizeAggressive.IncrementDecrementWidth = 20;
            this.nvcMaxClipSizeAggressive.IncrementSize = new decimal(new int[] { 1, 0, 0, 65536});
            this.nvcMaxClipSizeAggressive.IsApproxomateValue = false;
            this.nvcMaxClipSizeAggressive.IsDefaultQuantityUnit = false;
            this.nvcMaxClipSizeAggressive.IsEditData = false;
            this.nvcMaxClipSizeAggressive.Location = new System.Drawing.Point(354, 80);
            this.nvcMaxClipSizeAggressive.Margin = new System.Windows.Forms.Padding(0);
            this.nvcMaxClipSizeAggressive.MaximumValue = new decimal(new int[] { 999, 0, 0, 65536});
            this.nvcMaxClipSizeAggressive.MinimumValue = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcMaxClipSizeAggressive.Name = "nvcMaxClipSizeAggressive";
            this.nvcMaxClipSizeAggressive.Padding = new System.Windows.Forms.Padding(1);
            this.nvcMaxClipSizeAggressive.PaddingFillColour = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcMaxClipSizeAggressive.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcMaxClipSizeAggressive.SelectedCurrency = null;
            this.nvcMaxClipSizeAggressive.SetMinQuantityOnValidationFailed = false;
            this.nvcMaxClipSizeAggressive.ShowAcceptButton = false;
            this.nvcMaxClipSizeAggressive.ShowIncrementButtons = true;
            this.nvcMaxClipSizeAggressive.Size = new System.Drawing.Size(127, 30);
            this.nvcMaxClipSizeAggressive.TabIndex = 83;
            this.nvcMaxClipSizeAggressive.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcMaxClipSizeAggressive.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcMaxClipSizeAggressive.ValidateOnValueChange = true;
            this.nvcMaxClipSizeAggressive.Value = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcMaxClipSizeAggressive.ValueSelectionWidgetEnabled = false;
            this.nvcMaxClipSizeAggressive.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
            this.nvcMaxClipSizeAggressive.TextBoxTextChanged += new System.EventHandler(this.control_ValueChanged);
            // 
            // nvcMaxClipSizeNeutral
            // 
            this.nvcMaxClipSizeNeutral.AllowNegativeValues = false;
            this.nvcMaxClipSizeNeutral.AllowZeroValue = false;
            this.nvcMaxClipSizeNeutral.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcMaxClipSizeNeutral.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.nvcMaxClipSizeNeutral.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcMaxClipSizeNeutral.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcMaxClipSizeNeutral.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcMaxClipSizeNeutral.HideOnMouseClickOffControl = false;
            this.nvcMaxClipSizeNeutral.HighlightCurrency = false;
            this.nvcMaxClipSizeNeutral.HighlightOnFocus = false;
            this.nvcMaxClipSizeNeutral.IncrementDecrementWidth = 20;
            this.nvcMaxClipSizeNeutral.IncrementSize = new decimal(new int[] { 1, 0, 0, 65536});
            this.nvcMaxClipSizeNeutral.IsApproxomateValue = false;
            this.nvcMaxClipSizeNeutral.IsDefaultQuantityUnit = false;
            this.nvcMaxClipSizeNeutral.IsEditData = false;
            this.nvcMaxClipSizeNeutral.Location = new System.Drawing.Point(354, 50);
            this.nvcMaxClipSizeNeutral.Margin = new System.Windows.Forms.Padding(0);
            this.nvcMaxClipSizeNeutral.MaximumValue = new decimal(new int[] { 999, 0, 0, 65536});
            this.nvcMaxClipSizeNeutral.MinimumValue = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcMaxClipSizeNeutral.Name = "nvcMaxClipSizeNeutral";
            this.nvcMaxClipSizeNeutral.Padding = new System.Windows.Forms.Padding(1);
            this.nvcMaxClipSizeNeutral.PaddingFillColour = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcMaxClipSizeNeutral.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcMaxClipSizeNeutral.SelectedCurrency = null;
            this.nvcMaxClipSizeNeutral.SetMinQuantityOnValidationFailed = false;
            this.nvcMaxClipSizeNeutral.ShowAcceptButton = false;
            this.nvcMaxClipSizeNeutral.ShowIncrementButtons = true;
            this.nvcMaxClipSizeNeutral.Size = new System.Drawing.Size(127, 30);
            this.nvcMaxClipSizeNeutral.TabIndex = 82;
            this.nvcMaxClipSizeNeutral.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcMaxClipSizeNeutral.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcMaxClipSizeNeutral.ValidateOnValueChange = true;
            this.nvcMaxClipSizeNeutral.Value = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcMaxClipSizeNeutral.ValueSelectionWidgetEnabled = false;
            this.nvcMaxClipSizeNeutral.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
            this.nvcMaxClipSizeNeutral.TextBoxTextChanged += new System.EventHandler(this.control_ValueChanged);
            // 
            // nvcMaxClipSizePassive
            // 
            this.nvcMaxClipSizePassive.AllowNegativeValues = false;
            this.nvcMaxClipSizePassive.AllowZeroValue = false;
            this.nvcMaxClipSizePassive.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcMaxClipSizePassive.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.nvcMaxClipSizePassive.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcMaxClipSizePassive.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcMaxClipSizePassive.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcMaxClipSizePassive.HideOnMouseClickOffControl = false;
            this.nvcMaxClipSizePassive.HighlightCurrency = false;
            this.nvcMaxClipSizePassive.HighlightOnFocus = false;
            this.nvcMaxClipSizePassive.IncrementDecrementWidth = 20;
            this.nvcMaxClipSizePassive.IncrementSize = new decimal(new int[] { 1, 0, 0, 65536});
            this.nvcMaxClipSizePassive.IsApproxomateValue = false;
            this.nvcMaxClipSizePassive.IsDefaultQuantityUnit = false;
            this.nvcMaxClipSizePassive.IsEditData = false;
            this.nvcMaxClipSizePassive.Location = new System.Drawing.Point(354, 20);
            this.nvcMaxClipSizePassive.Margin = new System.Windows.Forms.Padding(0);
            this.nvcMaxClipSizePassive.MaximumValue = new decimal(new int[] { 999, 0, 0, 65536});
            this.nvcMaxClipSizePassive.MinimumValue = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcMaxClipSizePassive.Name = "nvcMaxClipSizePassive";
            this.nvcMaxClipSizePassive.Padding = new System.Windows.Forms.Padding(1);
            this.nvcMaxClipSizePassive.PaddingFillColour = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcMaxClipSizePassive.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcMaxClipSizePassive.SelectedCurrency = null;
            this.nvcMaxClipSizePassive.SetMinQuantityOnValidationFailed = false;
            this.nvcMaxClipSizePassive.ShowAcceptButton = false;
            this.nvcMaxClipSizePassive.ShowIncrementButtons = true;
            this.nvcMaxClipSizePassive.Size = new System.Drawing.Size(127, 30);
            this.nvcMaxClipSizePassive.TabIndex = 81;
            this.nvcMaxClipSizePassive.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcMaxClipSizePassive.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcMaxClipSizePassive.ValidateOnValueChange = true;
            this.nvcMaxClipSizePassive.Value = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcMaxClipSizePassive.ValueSelectionWidgetEnabled = false;
            this.nvcMaxClipSizePassive.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
            this.nvcMaxClipSizePassive.TextBoxTextChanged += new System.EventHandler(this.control_ValueChanged);
            // 
            // nvcMinClipSizeCustom
            // 
            this.nvcMinClipSizeCustom.AllowNegativeValues = false;
            this.nvcMinClipSizeCustom.AllowZeroValue = false;
            this.nvcMinClipSizeCustom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcMinClipSizeCustom.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.nvcMinClipSizeCustom.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcMinClipSizeCustom.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcMinClipSizeCustom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcMinClipSizeCustom.HideOnMouseClickOffControl = false;
            this.nvcMinClipSizeCustom.HighlightCurrency = false;
            this.nvcMinClipSizeCustom.HighlightOnFocus = false;
            this.nvcMinClipSizeCustom.IncrementDecrementWidth = 20;
            this.nvcMinClipSizeCustom.IncrementSize = new decimal(new int[] { 1, 0, 0, 65536});
            this.nvcMinClipSizeCustom.IsApproxomateValue = false;
            this.nvcMinClipSizeCustom.IsDefaultQuantityUnit = false;
            this.nvcMinClipSizeCustom.IsEditData = false;
            this.nvcMinClipSizeCustom.Location = new System.Drawing.Point(227, 110);
            this.nvcMinClipSizeCustom.Margin = new System.Windows.Forms.Padding(0);
            this.nvcMinClipSizeCustom.MaximumValue = new decimal(new int[] { 999, 0, 0, 65536});
            this.nvcMinClipSizeCustom.MinimumValue = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcMinClipSizeCustom.Name = "nvcMinClipSizeCustom";
            this.nvcMinClipSizeCustom.Padding = new System.Windows.Forms.Padding(1);
            this.nvcMinClipSizeCustom.PaddingFillColour = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcMinClipSizeCustom.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcMinClipSizeCustom.SelectedCurrency = null;
            this.nvcMinClipSizeCustom.SetMinQuantityOnValidationFailed = false;
            this.nvcMinClipSizeCustom.ShowAcceptButton = false;
            this.nvcMinClipSizeCustom.ShowIncrementButtons = true;
            this.nvcMinClipSizeCustom.Size = new System.Drawing.Size(127, 30);
            this.nvcMinClipSizeCustom.TabIndex = 80;
            this.nvcMinClipSizeCustom.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcMinClipSizeCustom.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcMinClipSizeCustom.ValidateOnValueChange = true;
            this.nvcMinClipSizeCustom.Value = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcMinClipSizeCustom.ValueSelectionWidgetEnabled = false;
            this.nvcMinClipSizeCustom.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
            this.nvcMinClipSizeCustom.TextBoxTextChanged += new System.EventHandler(this.control_ValueChanged);
            // 
            // nvcMinClipSizeAggressive
            // 
            this.nvcMinClipSizeAggressive.AllowNegativeValues = false;
            this.nvcMinClipSizeAggressive.AllowZeroValue = false;
            this.nvcMinClipSizeAggressive.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcMinClipSizeAggressive.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.nvcMinClipSizeAggressive.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcMinClipSizeAggressive.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcMinClipSizeAggressive.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcMinClipSizeAggressive.HideOnMouseClickOffControl = false;
            this.nvcMinClipSizeAggressive.HighlightCurrency = false;
            this.nvcMinClipSizeAggressive.HighlightOnFocus = false;
            this.nvcMinClipSizeAggressive.IncrementDecrementWidth = 20;
            this.nvcMinClipSizeAggressive.IncrementSize = new decimal(new int[] { 1, 0, 0, 65536});
            this.nvcMinClipSizeAggressive.IsApproxomateValue = false;
            this.nvcMinClipSizeAggressive.IsDefaultQuantityUnit = false;
            this.nvcMinClipSizeAggressive.IsEditData = false;
            this.nvcMinClipSizeAggressive.Location = new System.Drawing.Point(227, 80);
            this.nvcMinClipSizeAggressive.Margin = new System.Windows.Forms.Padding(0);
            this.nvcMinClipSizeAggressive.MaximumValue = new decimal(new int[] { 999, 0, 0, 65536});
            this.nvcMinClipSizeAggressive.MinimumValue = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcMinClipSizeAggressive.Name = "nvcMinClipSizeAggressive";
            this.nvcMinClipSizeAggressive.Padding = new System.Windows.Forms.Padding(1);
            this.nvcMinClipSizeAggressive.PaddingFillColour = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcMinClipSizeAggressive.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcMinClipSizeAggressive.SelectedCurrency = null;
            this.nvcMinClipSizeAggressive.SetMinQuantityOnValidationFailed = false;
            this.nvcMinClipSizeAggressive.ShowAcceptButton = false;
            this.nvcMinClipSizeAggressive.ShowIncrementButtons = true;
            this.nvcMinClipSizeAggressive.Size = new System.Drawing.Size(127, 30);
            this.nvcMinClipSizeAggressive.TabIndex = 79;
            this.nvcMinClipSizeAggressive.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcMinClipSizeAggressive.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcMinClipSizeAggressive.ValidateOnValueChange = true;
            this.nvcMinClipSizeAggressive.Value = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcMinClipSizeAggressive.ValueSelectionWidgetEnabled = false;
            this.nvcMinClipSizeAggressive.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
            this.nvcMinClipSizeAggressive.TextBoxTextChanged += new System.EventHandler(this.control_ValueChanged);
            // 
            // nvcMinClipSizeNeutral
            // 
            this.nvcMinClipSizeNeutral.AllowNegativeValues = false;
            this.nvcMinClipSizeNeutral.AllowZeroValue = false;
            this.nvcMinClipSizeNeutral.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcMinClipSizeNeutral.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.nvcMinClipSizeNeutral.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcMinClipSizeNeutral.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcMinClipSizeNeutral.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcMinClipSizeNeutral.HideOnMouseClickOffControl = false;
            this.nvcMinClipSizeNeutral.HighlightCurrency = false;
            this.nvcMinClipSizeNeutral.HighlightOnFocus = false;
            this.nvcMinClipSizeNeutral.IncrementDecrementWidth = 20;
            this.nvcMinClipSizeNeutral.IncrementSize = new decimal(new int[] { 1, 0, 0, 65536});
            this.nvcMinClipSizeNeutral.IsApproxomateValue = false;
            this.nvcMinClipSizeNeutral.IsDefaultQuantityUnit = false;
            this.nvcMinClipSizeNeutral.IsEditData = false;
            this.nvcMinClipSizeNeutral.Location = new System.Drawing.Point(227, 50);
            this.nvcMinClipSizeNeutral.Margin = new System.Windows.Forms.Padding(0);
            this.nvcMinClipSizeNeutral.MaximumValue = new decimal(new int[] { 999, 0, 0, 65536});
            this.nvcMinClipSizeNeutral.MinimumValue = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcMinClipSizeNeutral.Name = "nvcMinClipSizeNeutral";
            this.nvcMinClipSizeNeutral.Padding = new System.Windows.Forms.Padding(1);
            this.nvcMinClipSizeNeutral.PaddingFillColour = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcMinClipSizeNeutral.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcMinClipSizeNeutral.SelectedCurrency = null;
            this.nvcMinClipSizeNeutral.SetMinQuantityOnValidationFailed = false;
            this.nvcMinClipSizeNeutral.ShowAcceptButton = false;
            this.nvcMinClipSizeNeutral.ShowIncrementButtons = true;
            this.nvcMinClipSizeNeutral.Size = new System.Drawing.Size(127, 30);
            this.nvcMinClipSizeNeutral.TabIndex = 78;
            this.nvcMinClipSizeNeutral.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcMinClipSizeNeutral.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcMinClipSizeNeutral.ValidateOnValueChange = true;
            this.nvcMinClipSizeNeutral.Value = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcMinClipSizeNeutral.ValueSelectionWidgetEnabled = false;
            this.nvcMinClipSizeNeutral.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
            this.nvcMinClipSizeNeutral.TextBoxTextChanged += new System.EventHandler(this.control_ValueChanged);
            // 
            // nvcMinClipSizePassive
            // 
            this.nvcMinClipSizePassive.AllowNegativeValues = false;
            this.nvcMinClipSizePassive.AllowZeroValue = false;
            this.nvcMinClipSizePassive.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcMinClipSizePassive.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.nvcMinClipSizePassive.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcMinClipSizePassive.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcMinClipSizePassive.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcMinClipSizePassive.HideOnMouseClickOffControl = false;
            this.nvcMinClipSizePassive.HighlightCurrency = false;
            this.nvcMinClipSizePassive.HighlightOnFocus = false;
            this.nvcMinClipSizePassive.IncrementDecrementWidth = 20;
            this.nvcMinClipSizePassive.IncrementSize = new decimal(new int[] { 1, 0, 0, 65536});
            this.nvcMinClipSizePassive.IsApproxomateValue = false;
            this.nvcMinClipSizePassive.IsDefaultQuantityUnit = false;
            this.nvcMinClipSizePassive.IsEditData = false;
            this.nvcMinClipSizePassive.Location = new System.Drawing.Point(227, 20);
            this.nvcMinClipSizePassive.Margin = new System.Windows.Forms.Padding(0);
            this.nvcMinClipSizePassive.MaximumValue = new decimal(new int[] { 999, 0, 0, 65536});
            this.nvcMinClipSizePassive.MinimumValue = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcMinClipSizePassive.Name = "nvcMinClipSizePassive";
            this.nvcMinClipSizePassive.Padding = new System.Windows.Forms.Padding(1);
            this.nvcMinClipSizePassive.PaddingFillColour = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcMinClipSizePassive.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcMinClipSizePassive.SelectedCurrency = null;
            this.nvcMinClipSizePassive.SetMinQuantityOnValidationFailed = false;
            this.nvcMinClipSizePassive.ShowAcceptButton = false;
            this.nvcMinClipSizePassive.ShowIncrementButtons = true;
            this.nvcMinClipSizePassive.Size = new System.Drawing.Size(127, 30);
            this.nvcMinClipSizePassive.TabIndex = 77;
            this.nvcMinClipSizePassive.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcMinClipSizePassive.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcMinClipSizePassive.ValidateOnValueChange = true;
            this.nvcMinClipSizePassive.Value = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcMinClipSizePassive.ValueSelectionWidgetEnabled = false;
            this.nvcMinClipSizePassive.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
            this.nvcMinClipSizePassive.TextBoxTextChanged += new System.EventHandler(this.control_ValueChanged);
            // 
            // nvcOrderbookLevelCustom
            // 
            this.nvcOrderbookLevelCustom.AllowNegativeValues = false;
            this.nvcOrderbookLevelCustom.AllowZeroValue = false;
            this.nvcOrderbookLevelCustom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcOrderbookLevelCustom.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.nvcOrderbookLevelCustom.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcOrderbookLevelCustom.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcOrderbookLevelCustom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcOrderbookLevelCustom.HideOnMouseClickOffControl = false;
            this.nvcOrderbookLevelCustom.HighlightCurrency = false;
            this.nvcOrderbookLevelCustom.HighlightOnFocus = false;
            this.nvcOrderbookLevelCustom.IncrementDecrementWidth = 20;
            this.nvcOrderbookLevelCustom.IncrementSize = new decimal(new int[] { 1, 0, 0, 65536});
            this.nvcOrderbookLevelCustom.IsApproxomateValue = false;
            this.nvcOrderbookLevelCustom.IsDefaultQuantityUnit = false;
            this.nvcOrderbookLevelCustom.IsEditData = false;
            this.nvcOrderbookLevelCustom.Location = new System.Drawing.Point(100, 110);
            this.nvcOrderbookLevelCustom.Margin = new System.Windows.Forms.Padding(0);
            this.nvcOrderbookLevelCustom.MaximumValue = new decimal(new int[] { 999, 0, 0, 65536});
            this.nvcOrderbookLevelCustom.MinimumValue = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcOrderbookLevelCustom.Name = "nvcOrderbookLevelCustom";
            this.nvcOrderbookLevelCustom.Padding = new System.Windows.Forms.Padding(1);
            this.nvcOrderbookLevelCustom.PaddingFillColour = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcOrderbookLevelCustom.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcOrderbookLevelCustom.SelectedCurrency = null;
            this.nvcOrderbookLevelCustom.SetMinQuantityOnValidationFailed = false;
            this.nvcOrderbookLevelCustom.ShowAcceptButton = false;
            this.nvcOrderbookLevelCustom.ShowIncrementButtons = true;
            this.nvcOrderbookLevelCustom.Size = new System.Drawing.Size(127, 30);
            this.nvcOrderbookLevelCustom.TabIndex = 76;
            this.nvcOrderbookLevelCustom.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcOrderbookLevelCustom.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcOrderbookLevelCustom.ValidateOnValueChange = true;
            this.nvcOrderbookLevelCustom.Value = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcOrderbookLevelCustom.ValueSelectionWidgetEnabled = false;
            this.nvcOrderbookLevelCustom.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
            this.nvcOrderbookLevelCustom.TextBoxTextChanged += new System.EventHandler(this.control_ValueChanged);
            // 
            // nvcOrderbookLevelAggressive
            // 
            this.nvcOrderbookLevelAggressive.AllowNegativeValues = false;
            this.nvcOrderbookLevelAggressive.AllowZeroValue = false;
            this.nvcOrderbookLevelAggressive.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcOrderbookLevelAggressive.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.nvcOrderbookLevelAggressive.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcOrderbookLevelAggressive.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcOrderbookLevelAggressive.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcOrderbookLevelAggressive.HideOnMouseClickOffControl = false;
            this.nvcOrderbookLevelAggressive.HighlightCurrency = false;
            this.nvcOrderbookLevelAggressive.HighlightOnFocus = false;
            this.nvcOrderbookLevelAggressive.IncrementDecrementWidth = 20;
            this.nvcOrderbookLevelAggressive.IncrementSize = new decimal(new int[] { 1, 0, 0, 65536});
            this.nvcOrderbookLevelAggressive.IsApproxomateValue = false;
            this.nvcOrderbookLevelAggressive.IsDefaultQuantityUnit = false;
            this.nvcOrderbookLevelAggressive.IsEditData = false;
            this.nvcOrderbookLevelAggressive.Location = new System.Drawing.Point(100, 80);
            this.nvcOrderbookLevelAggressive.Margin = new System.Windows.Forms.Padding(0);
            this.nvcOrderbookLevelAggressive.MaximumValue = new decimal(new int[] { 999, 0, 0, 65536});
            this.nvcOrderbookLevelAggressive.MinimumValue = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcOrderbookLevelAggressive.Name = "nvcOrderbookLevelAggressive";
            this.nvcOrderbookLevelAggressive.Padding = new System.Windows.Forms.Padding(1);
            this.nvcOrderbookLevelAggressive.PaddingFillColour = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcOrderbookLevelAggressive.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcOrderbookLevelAggressive.SelectedCurrency = null;
            this.nvcOrderbookLevelAggressive.SetMinQuantityOnValidationFailed = false;
            this.nvcOrderbookLevelAggressive.ShowAcceptButton = false;
            this.nvcOrderbookLevelAggressive.ShowIncrementButtons = true;
            this.nvcOrderbookLevelAggressive.Size = new System.Drawing.Size(127, 30);
            this.nvcOrderbookLevelAggressive.TabIndex = 75;
            this.nvcOrderbookLevelAggressive.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcOrderbookLevelAggressive.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcOrderbookLevelAggressive.ValidateOnValueChange = true;
            this.nvcOrderbookLevelAggressive.Value = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcOrderbookLevelAggressive.ValueSelectionWidgetEnabled = false;
            this.nvcOrderbookLevelAggressive.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
            this.nvcOrderbookLevelAggressive.TextBoxTextChanged += new System.EventHandler(this.control_ValueChanged);
            // 
            // nvcOrderbookLevelNeutral
            // 
            this.nvcOrderbookLevelNeutral.AllowNegativeValues = false;
            this.nvcOrderbookLevelNeutral.AllowZeroValue = false;
            this.nvcOrderbookLevelNeutral.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcOrderbookLevelNeutral.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.nvcOrderbookLevelNeutral.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcOrderbookLevelNeutral.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcOrderbookLevelNeutral.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcOrderbookLevelNeutral.HideOnMouseClickOffControl = false;
            this.nvcOrderbookLevelNeutral.HighlightCurrency = false;
            this.nvcOrderbookLevelNeutral.HighlightOnFocus = false;
            this.nvcOrderbookLevelNeutral.IncrementDecrementWidth = 20;
            this.nvcOrderbookLevelNeutral.IncrementSize = new decimal(new int[] { 1, 0, 0, 65536});
            this.nvcOrderbookLevelNeutral.IsApproxomateValue = false;
            this.nvcOrderbookLevelNeutral.IsDefaultQuantityUnit = false;
            this.nvcOrderbookLevelNeutral.IsEditData = false;
            this.nvcOrderbookLevelNeutral.Location = new System.Drawing.Point(100, 50);
            this.nvcOrderbookLevelNeutral.Margin = new System.Windows.Forms.Padding(0);
            this.nvcOrderbookLevelNeutral.MaximumValue = new decimal(new int[] { 999, 0, 0, 65536});
            this.nvcOrderbookLevelNeutral.MinimumValue = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcOrderbookLevelNeutral.Name = "nvcOrderbookLevelNeutral";
            this.nvcOrderbookLevelNeutral.Padding = new System.Windows.Forms.Padding(1);
            this.nvcOrderbookLevelNeutral.PaddingFillColour = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcOrderbookLevelNeutral.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcOrderbookLevelNeutral.SelectedCurrency = null;
            this.nvcOrderbookLevelNeutral.SetMinQuantityOnValidationFailed = false;
            this.nvcOrderbookLevelNeutral.ShowAcceptButton = false;
            this.nvcOrderbookLevelNeutral.ShowIncrementButtons = true;
            this.nvcOrderbookLevelNeutral.Size = new System.Drawing.Size(127, 30);
            this.nvcOrderbookLevelNeutral.TabIndex = 74;
            this.nvcOrderbookLevelNeutral.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcOrderbookLevelNeutral.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcOrderbookLevelNeutral.ValidateOnValueChange = true;
            this.nvcOrderbookLevelNeutral.Value = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcOrderbookLevelNeutral.ValueSelectionWidgetEnabled = false;
            this.nvcOrderbookLevelNeutral.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
            this.nvcOrderbookLevelNeutral.TextBoxTextChanged += new System.EventHandler(this.control_ValueChanged);
            // 
            // nvcOrderbookLevelPassive
            // 
            this.nvcOrderbookLevelPassive.AllowNegativeValues = false;
            this.nvcOrderbookLevelPassive.AllowZeroValue = false;
            this.nvcOrderbookLevelPassive.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcOrderbookLevelPassive.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.nvcOrderbookLevelPassive.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcOrderbookLevelPassive.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcOrderbookLevelPassive.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcOrderbookLevelPassive.HideOnMouseClickOffControl = false;
            this.nvcOrderbookLevelPassive.HighlightCurrency = false;
            this.nvcOrderbookLevelPassive.HighlightOnFocus = false;
            this.nvcOrderbookLevelPassive.IncrementDecrementWidth = 20;
            this.nvcOrderbookLevelPassive.IncrementSize = new decimal(new int[] { 1, 0, 0, 65536});
            this.nvcOrderbookLevelPassive.IsApproxomateValue = false;
            this.nvcOrderbookLevelPassive.IsDefaultQuantityUnit = false;
            this.nvcOrderbookLevelPassive.IsEditData = false;
            this.nvcOrderbookLevelPassive.Location = new System.Drawing.Point(100, 20);
            this.nvcOrderbookLevelPassive.Margin = new System.Windows.Forms.Padding(0);
            this.nvcOrderbookLevelPassive.MaximumValue = new decimal(new int[] { 999, 0, 0, 65536});
            this.nvcOrderbookLevelPassive.MinimumValue = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcOrderbookLevelPassive.Name = "nvcOrderbookLevelPassive";
            this.nvcOrderbookLevelPassive.Padding = new System.Windows.Forms.Padding(1);
            this.nvcOrderbookLevelPassive.PaddingFillColour = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(40)))), ((int)(((byte)(210)))));
            this.nvcOrderbookLevelPassive.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcOrderbookLevelPassive.SelectedCurrency = null;
            this.nvcOrderbookLevelPassive.SetMinQuantityOnValidationFailed = false;
            this.nvcOrderbookLevelPassive.ShowAcceptButton = false;
            this.nvcOrderbookLevelPassive.ShowIncrementButtons = true;
            this.nvcOrderbookLevelPassive.Size = new System.Drawing.Size(127, 30);
            this.nvcOrderbookLevelPassive.TabIndex = 73;
            this.nvcOrderbookLevelPassive.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcOrderbookLevelPassive.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.nvcOrderbookLevelPassive.ValidateOnValueChange = true;
            this.nvcOrderbookLevelPassive.Value = new decimal(new int[] { 0, 0, 0, 0});
            this.nvcOrderbookLevelPassive.ValueSelectionWidgetEnabled = false;
            this.nvcOrderbookLevelPassive.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
            this.nvcOrderbookLevelPassive.TextBoxTextChanged += new System.EventHandler(this.control_ValueChanged);
            // 
            // lblMaxClipSize
            // 
            this.lblMaxClipSize.AutoSize = true;
            this.lblMaxClipSize.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMaxClipSize.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblMaxClipSize.HideInPrivacyMode = false;
            this.lblMaxClipSize.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            this.lblMaxClipSize.Location = new System.Drawing.Point(357, 0);
            this.lblMaxClipSize.Name = "lblMaxClipSize";
        }
    }
}
