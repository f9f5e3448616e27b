using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmUserSettings : Form
    {
        private void InitializeComponentPart6()
        {
            this.tglTelgramBotEnabled.Text = null;
            this.tglTelgramBotEnabled.CheckedChanged += this.control_ValueChanged;
            this.pnlTelegramSetup.Controls.Add(this.lnkTelegramBlerb3);
            this.pnlTelegramSetup.Controls.Add(this.lblTelegramSetup);
            this.pnlTelegramSetup.Dock = DockStyle.Top;
            this.pnlTelegramSetup.Location = new Point(15, 0);
            this.pnlTelegramSetup.Margin = new Padding(4, 3, 4, 3);
            this.pnlTelegramSetup.Name = "pnlTelegramSetup";
            this.pnlTelegramSetup.Padding = new Padding(0, 0, 0, 1);
            this.pnlTelegramSetup.Size = new Size(2, 70);
            this.pnlTelegramSetup.TabIndex = 77;
            this.pnlTelegramSetup.Paint += this.pnl_Paint;
            //
            // lnkTelegramBlerb3
            //
            this.lnkTelegramBlerb3.DisabledLinkColor = Color.DimGray;
            this.lnkTelegramBlerb3.Dock = DockStyle.Fill;
            this.lnkTelegramBlerb3.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            this.lnkTelegramBlerb3.HideInPrivacyMode = false;
            this.lnkTelegramBlerb3.LabelType = CustomControls.swLabel.Type.PlainText;
            this.lnkTelegramBlerb3.LinkArea = new LinkArea(0, 50);
            this.lnkTelegramBlerb3.LinkBehavior = LinkBehavior.AlwaysUnderline;
            this.lnkTelegramBlerb3.Location = new Point(0, 35);
            this.lnkTelegramBlerb3.Name = "lnkTelegramBlerb3";
            this.lnkTelegramBlerb3.Padding = new Padding(3, 0, 0, 0);
            this.lnkTelegramBlerb3.PrivacyModeReplacementText = "***";
            this.lnkTelegramBlerb3.Size = new Size(2, 34);
            this.lnkTelegramBlerb3.TabIndex = 74;
            this.lnkTelegramBlerb3.TabStop = true;
            this.lnkTelegramBlerb3.Text = "Click here for setup instructions";
            this.lnkTelegramBlerb3.UseCompatibleTextRendering = true;
            this.lnkTelegramBlerb3.LinkClicked += this.lnkWhatsThis_LinkClicked;
            //
            // lblTelegramSetup
            //
            this.lblTelegramSetup.Dock = DockStyle.Top;
            this.lblTelegramSetup.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            this.lblTelegramSetup.HideInPrivacyMode = false;
            this.lblTelegramSetup.LabelType = CustomControls.swLabel.Type.PlainText;
            this.lblTelegramSetup.Location = new Point(0, 0);
            this.lblTelegramSetup.Margin = new Padding(4, 0, 4, 0);
            this.lblTelegramSetup.Name = "lblTelegramSetup";
            this.lblTelegramSetup.Padding = new Padding(2, 0, 0, 0);
            this.lblTelegramSetup.PrivacyModeReplacementText = "***";
            this.lblTelegramSetup.Size = new Size(2, 35);
            this.lblTelegramSetup.TabIndex = 67;
            this.lblTelegramSetup.Text = "Create and Authorize A Telegram Bot to interact with Sandwich";
            this.lblTelegramSetup.TextAlign = ContentAlignment.BottomLeft;
            this.lblTelegramSetup.WidgetLabelFontSize = 15F;
            //
            // pnlHotKeys
            //
            this.pnlHotKeys.Controls.Add(this.pnlHotKeysEnabled);
            this.pnlHotKeys.Location = new Point(1096, 559);
            this.pnlHotKeys.Name = "pnlHotKeys";
            this.pnlHotKeys.Padding = new Padding(15, 0, 30, 0);
            this.pnlHotKeys.Size = new Size(84, 55);
            this.pnlHotKeys.TabIndex = 73;
            //
            // pnlHotKeysEnabled
            //
            this.pnlHotKeysEnabled.Controls.Add(this.lblHotKeysEnabledDescription);
            this.pnlHotKeysEnabled.Controls.Add(this.lblHotKeysEnabled);
            this.pnlHotKeysEnabled.Controls.Add(this.tglHotKeysEnabled);
            this.pnlHotKeysEnabled.Dock = DockStyle.Top;
            this.pnlHotKeysEnabled.Location = new Point(15, 0);
            this.pnlHotKeysEnabled.Margin = new Padding(4, 3, 4, 3);
            this.pnlHotKeysEnabled.Name = "pnlHotKeysEnabled";
            this.pnlHotKeysEnabled.Padding = new Padding(0, 0, 0, 1);
            this.pnlHotKeysEnabled.Size = new Size(39, 50);
            this.pnlHotKeysEnabled.TabIndex = 79;
            this.pnlHotKeysEnabled.Paint += this.pnl_Paint;
            //
            // lblHotKeysEnabledDescription
            //
            this.lblHotKeysEnabledDescription.Dock = DockStyle.Fill;
            this.lblHotKeysEnabledDescription.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            this.lblHotKeysEnabledDescription.HideInPrivacyMode = false;
            this.lblHotKeysEnabledDescription.LabelType = CustomControls.swLabel.Type.SubText;
            this.lblHotKeysEnabledDescription.Location = new Point(0, 25);
            this.lblHotKeysEnabledDescription.Margin = new Padding(4, 0, 4, 0);
            this.lblHotKeysEnabledDescription.Name = "lblHotKeysEnabledDescription";
            this.lblHotKeysEnabledDescription.Padding = new Padding(3, 0, 0, 0);
            this.lblHotKeysEnabledDescription.PrivacyModeReplacementText = "***";
            this.lblHotKeysEnabledDescription.Size = new Size(0, 24);
            this.lblHotKeysEnabledDescription.TabIndex = 69;
            this.lblHotKeysEnabledDescription.Text = "Enable use of Hot Keys to navigate between windows in Sandwich";
            this.lblHotKeysEnabledDescription.WidgetLabelFontSize = 15F;
            //
            // lblHotKeysEnabled
            //
            this.lblHotKeysEnabled.Dock = DockStyle.Top;
            this.lblHotKeysEnabled.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            this.lblHotKeysEnabled.HideInPrivacyMode = false;
            this.lblHotKeysEnabled.LabelType = CustomControls.swLabel.Type.PlainText;
            this.lblHotKeysEnabled.Location = new Point(0, 0);
            this.lblHotKeysEnabled.Margin = new Padding(4, 0, 4, 0);
            this.lblHotKeysEnabled.Name = "lblHotKeysEnabled";
            this.lblHotKeysEnabled.Padding = new Padding(2, 0, 0, 0);
            this.lblHotKeysEnabled.PrivacyModeReplacementText = "***";
            this.lblHotKeysEnabled.Size = new Size(0, 25);
            this.lblHotKeysEnabled.TabIndex = 67;
            this.lblHotKeysEnabled.Text = "Enabled";
            this.lblHotKeysEnabled.TextAlign = ContentAlignment.BottomLeft;
            this.lblHotKeysEnabled.WidgetLabelFontSize = 15F;
            //
            // tglHotKeysEnabled
            //
            this.tglHotKeysEnabled.Alignment = ContentAlignment.MiddleRight;
            this.tglHotKeysEnabled.Checked = false;
            this.tglHotKeysEnabled.Dock = DockStyle.Right;
            this.tglHotKeysEnabled.Location = new Point(-111, 0);
            this.tglHotKeysEnabled.Name = "tglHotKeysEnabled";
            this.tglHotKeysEnabled.Padding = new Padding(0, 0, 2, 0);
            this.tglHotKeysEnabled.Size = new Size(150, 49);
            this.tglHotKeysEnabled.TabIndex = 78;
            this.tglHotKeysEnabled.Text = null;
            this.tglHotKeysEnabled.CheckedChanged += this.control_ValueChanged;
            //
            // pnlAlgoDefaults
            //
            this.pnlAlgoDefaults.Controls.Add(this.pnlMaxSlippageOptions);
            this.pnlAlgoDefaults.Controls.Add(this.pnlCloseDefaults);
            this.pnlAlgoDefaults.Controls.Add(this.pnlChaseWickDefaults);
            this.pnlAlgoDefaults.Controls.Add(this.pnlAdaptiveChaseDefaults);
            this.pnlAlgoDefaults.Location = new Point(307, 83);
            this.pnlAlgoDefaults.Name = "pnlAlgoDefaults";
            this.pnlAlgoDefaults.Padding = new Padding(15, 0, 30, 0);
            this.pnlAlgoDefaults.Size = new Size(637, 715);
            this.pnlAlgoDefaults.TabIndex = 74;
            //
            // pnlMaxSlippageOptions
            //
            this.pnlMaxSlippageOptions.Controls.Add(this.tpnlMaxSlippageOptions);
            this.pnlMaxSlippageOptions.Controls.Add(this.swLabel1);
            this.pnlMaxSlippageOptions.Controls.Add(this.swLabel2);
            this.pnlMaxSlippageOptions.Dock = DockStyle.Top;
            this.pnlMaxSlippageOptions.Location = new Point(15, 588);
            this.pnlMaxSlippageOptions.Margin = new Padding(4, 3, 4, 3);
            this.pnlMaxSlippageOptions.Name = "pnlMaxSlippageOptions";
            this.pnlMaxSlippageOptions.Padding = new Padding(0, 0, 0, 1);
            this.pnlMaxSlippageOptions.Size = new Size(592, 114);
            this.pnlMaxSlippageOptions.TabIndex = 81;
            //
            // tpnlMaxSlippageOptions
            //
            this.tpnlMaxSlippageOptions.ColumnCount = 6;
            this.tpnlMaxSlippageOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70F));
            this.tpnlMaxSlippageOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            this.tpnlMaxSlippageOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            this.tpnlMaxSlippageOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            this.tpnlMaxSlippageOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            this.tpnlMaxSlippageOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 50F));
            this.tpnlMaxSlippageOptions.Controls.Add(this.nvcMaxSlippageOption4, 4, 1);
            this.tpnlMaxSlippageOptions.Controls.Add(this.nvcMaxSlippageOption3, 3, 1);
            this.tpnlMaxSlippageOptions.Controls.Add(this.nvcMaxSlippageOption2, 2, 1);
            this.tpnlMaxSlippageOptions.Controls.Add(this.nvcMaxSlippageOption1, 1, 1);
            this.tpnlMaxSlippageOptions.Controls.Add(this.btnResetMaxSlippageOptions, 5, 1);
            this.tpnlMaxSlippageOptions.Controls.Add(this.lblMaxSlippageOption4, 4, 0);
            this.tpnlMaxSlippageOptions.Controls.Add(this.lblMaxSlippageOption3, 3, 0);
            this.tpnlMaxSlippageOptions.Controls.Add(this.lblMaxSlippageOption2, 2, 0);
            this.tpnlMaxSlippageOptions.Controls.Add(this.lblMaxSlippageOption1, 1, 0);
            this.tpnlMaxSlippageOptions.Dock = DockStyle.Fill;
            this.tpnlMaxSlippageOptions.Location = new Point(0, 56);
            this.tpnlMaxSlippageOptions.Name = "tpnlMaxSlippageOptions";
            this.tpnlMaxSlippageOptions.Padding = new Padding(30, 0, 60, 0);
            this.tpnlMaxSlippageOptions.RowCount = 3;
            this.tpnlMaxSlippageOptions.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tpnlMaxSlippageOptions.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tpnlMaxSlippageOptions.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tpnlMaxSlippageOptions.Size = new Size(592, 57);
            this.tpnlMaxSlippageOptions.TabIndex = 81;
            //
            // nvcMaxSlippageOption4
            //
            this.nvcMaxSlippageOption4.AllowNegativeValues = false;
            this.nvcMaxSlippageOption4.AllowZeroValue = false;
            this.nvcMaxSlippageOption4.BackColor = Color.FromArgb(210, 40, 210);
            this.nvcMaxSlippageOption4.BorderStyle = CustomControls.swBorderStyle.Line;
            this.nvcMaxSlippageOption4.ButtonStyleOption = Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcMaxSlippageOption4.CurrencyFont = new Font("Segoe UI", 9F);
            this.nvcMaxSlippageOption4.Dock = DockStyle.Fill;
            this.nvcMaxSlippageOption4.HideOnMouseClickOffControl = false;
            this.nvcMaxSlippageOption4.HighlightCurrency = false;
            this.nvcMaxSlippageOption4.HighlightOnFocus = false;
            this.nvcMaxSlippageOption4.IncrementDecrementWidth = 14;
            this.nvcMaxSlippageOption4.IncrementSize = new decimal(new int[] { 1, 0, 0, 131072 });
            this.nvcMaxSlippageOption4.IsApproxomateValue = false;
            this.nvcMaxSlippageOption4.IsDefaultQuantityUnit = false;
            this.nvcMaxSlippageOption4.IsEditData = false;
            this.nvcMaxSlippageOption4.Location = new Point(385, 20);
            this.nvcMaxSlippageOption4.Margin = new Padding(0);
            this.nvcMaxSlippageOption4.MaximumValue = new decimal(new int[] { 999, 0, 0, 65536 });
            this.nvcMaxSlippageOption4.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcMaxSlippageOption4.Name = "nvcMaxSlippageOption4";
            this.nvcMaxSlippageOption4.Padding = new Padding(1);
            this.nvcMaxSlippageOption4.PaddingFillColour = Color.FromArgb(210, 40, 210);
            this.nvcMaxSlippageOption4.PricingWidgetSelectAndExecuteSettings = PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcMaxSlippageOption4.SelectedCurrency = null;
            this.nvcMaxSlippageOption4.SetMinQuantityOnValidationFailed = false;
            this.nvcMaxSlippageOption4.ShowAcceptButton = false;
            this.nvcMaxSlippageOption4.ShowIncrementButtons = true;
            this.nvcMaxSlippageOption4.Size = new Size(95, 30);
            this.nvcMaxSlippageOption4.TabIndex = 105;
            this.nvcMaxSlippageOption4.TextAlignment = HorizontalAlignment.Left;
            this.nvcMaxSlippageOption4.TextBoxFont = new Font("Segoe UI", 9F);
            this.nvcMaxSlippageOption4.ValidateOnValueChange = true;
            this.nvcMaxSlippageOption4.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcMaxSlippageOption4.ValueSelectionWidgetEnabled = false;
            this.nvcMaxSlippageOption4.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
            this.nvcMaxSlippageOption4.TextBoxTextChanged += this.control_ValueChanged;
            //
            // nvcMaxSlippageOption3
            //
            this.nvcMaxSlippageOption3.AllowNegativeValues = false;
            this.nvcMaxSlippageOption3.AllowZeroValue = false;
            this.nvcMaxSlippageOption3.BackColor = Color.FromArgb(210, 40, 210);
            this.nvcMaxSlippageOption3.BorderStyle = CustomControls.swBorderStyle.Line;
            this.nvcMaxSlippageOption3.ButtonStyleOption = Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcMaxSlippageOption3.CurrencyFont = new Font("Segoe UI", 9F);
            this.nvcMaxSlippageOption3.Dock = DockStyle.Fill;
            this.nvcMaxSlippageOption3.HideOnMouseClickOffControl = false;
            this.nvcMaxSlippageOption3.HighlightCurrency = false;
            this.nvcMaxSlippageOption3.HighlightOnFocus = false;
            this.nvcMaxSlippageOption3.IncrementDecrementWidth = 14;
            this.nvcMaxSlippageOption3.IncrementSize = new decimal(new int[] { 1, 0, 0, 131072 });
            this.nvcMaxSlippageOption3.IsApproxomateValue = false;
            this.nvcMaxSlippageOption3.IsDefaultQuantityUnit = false;
            this.nvcMaxSlippageOption3.IsEditData = false;
            this.nvcMaxSlippageOption3.Location = new Point(290, 20);
            this.nvcMaxSlippageOption3.Margin = new Padding(0);
            this.nvcMaxSlippageOption3.MaximumValue = new decimal(new int[] { 999, 0, 0, 65536 });
            this.nvcMaxSlippageOption3.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcMaxSlippageOption3.Name = "nvcMaxSlippageOption3";
            this.nvcMaxSlippageOption3.Padding = new Padding(1);
            this.nvcMaxSlippageOption3.PaddingFillColour = Color.FromArgb(210, 40, 210);
            this.nvcMaxSlippageOption3.PricingWidgetSelectAndExecuteSettings = PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcMaxSlippageOption3.SelectedCurrency = null;
            this.nvcMaxSlippageOption3.SetMinQuantityOnValidationFailed = false;
            this.nvcMaxSlippageOption3.ShowAcceptButton = false;
            this.nvcMaxSlippageOption3.ShowIncrementButtons = true;
            this.nvcMaxSlippageOption3.Size = new Size(95, 30);
            this.nvcMaxSlippageOption3.TabIndex = 104;
            this.nvcMaxSlippageOption3.TextAlignment = HorizontalAlignment.Left;
            this.nvcMaxSlippageOption3.TextBoxFont = new Font("Segoe UI", 9F);
            this.nvcMaxSlippageOption3.ValidateOnValueChange = true;
            this.nvcMaxSlippageOption3.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcMaxSlippageOption3.ValueSelectionWidgetEnabled = false;
            this.nvcMaxSlippageOption3.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
            this.nvcMaxSlippageOption3.TextBoxTextChanged += this.control_ValueChanged;
            //
            // nvcMaxSlippageOption2
            //
            this.nvcMaxSlippageOption2.AllowNegativeValues = false;
            this.nvcMaxSlippageOption2.AllowZeroValue = false;
            this.nvcMaxSlippageOption2.BackColor = Color.FromArgb(210, 40, 210);
            this.nvcMaxSlippageOption2.BorderStyle = CustomControls.swBorderStyle.Line;
            this.nvcMaxSlippageOption2.ButtonStyleOption = Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcMaxSlippageOption2.CurrencyFont = new Font("Segoe UI", 9F);
            this.nvcMaxSlippageOption2.Dock = DockStyle.Fill;
            this.nvcMaxSlippageOption2.HideOnMouseClickOffControl = false;
            this.nvcMaxSlippageOption2.HighlightCurrency = false;
            this.nvcMaxSlippageOption2.HighlightOnFocus = false;
            this.nvcMaxSlippageOption2.IncrementDecrementWidth = 14;
            this.nvcMaxSlippageOption2.IncrementSize = new decimal(new int[] { 1, 0, 0, 131072 });
            this.nvcMaxSlippageOption2.IsApproxomateValue = false;
            this.nvcMaxSlippageOption2.IsDefaultQuantityUnit = false;
            this.nvcMaxSlippageOption2.IsEditData = false;
            this.nvcMaxSlippageOption2.Location = new Point(195, 20);
            this.nvcMaxSlippageOption2.Margin = new Padding(0);
            this.nvcMaxSlippageOption2.MaximumValue = new decimal(new int[] { 999, 0, 0, 65536 });
            this.nvcMaxSlippageOption2.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcMaxSlippageOption2.Name = "nvcMaxSlippageOption2";
            this.nvcMaxSlippageOption2.Padding = new Padding(1);
            this.nvcMaxSlippageOption2.PaddingFillColour = Color.FromArgb(210, 40, 210);
            this.nvcMaxSlippageOption2.PricingWidgetSelectAndExecuteSettings = PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcMaxSlippageOption2.SelectedCurrency = null;
            this.nvcMaxSlippageOption2.SetMinQuantityOnValidationFailed = false;
            this.nvcMaxSlippageOption2.ShowAcceptButton = false;
            this.nvcMaxSlippageOption2.ShowIncrementButtons = true;
            this.nvcMaxSlippageOption2.Size = new Size(95, 30);
            this.nvcMaxSlippageOption2.TabIndex = 103;
            this.nvcMaxSlippageOption2.TextAlignment = HorizontalAlignment.Left;
            this.nvcMaxSlippageOption2.TextBoxFont = new Font("Segoe UI", 9F);
            this.nvcMaxSlippageOption2.ValidateOnValueChange = true;
            this.nvcMaxSlippageOption2.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcMaxSlippageOption2.ValueSelectionWidgetEnabled = false;
            this.nvcMaxSlippageOption2.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
            this.nvcMaxSlippageOption2.TextBoxTextChanged += this.control_ValueChanged;
            //
            // nvcMaxSlippageOption1
            //
            this.nvcMaxSlippageOption1.AllowNegativeValues = false;
            this.nvcMaxSlippageOption1.AllowZeroValue = false;
            this.nvcMaxSlippageOption1.BackColor = Color.FromArgb(210, 40, 210);
            this.nvcMaxSlippageOption1.BorderStyle = CustomControls.swBorderStyle.Line;
            this.nvcMaxSlippageOption1.ButtonStyleOption = Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcMaxSlippageOption1.CurrencyFont = new Font("Segoe UI", 9F);
            this.nvcMaxSlippageOption1.Dock = DockStyle.Fill;
            this.nvcMaxSlippageOption1.HideOnMouseClickOffControl = false;
            this.nvcMaxSlippageOption1.HighlightCurrency = false;
            this.nvcMaxSlippageOption1.HighlightOnFocus = false;
            this.nvcMaxSlippageOption1.IncrementDecrementWidth = 14;
            this.nvcMaxSlippageOption1.IncrementSize = new decimal(new int[] { 1, 0, 0, 131072 });
            this.nvcMaxSlippageOption1.IsApproxomateValue = false;
            this.nvcMaxSlippageOption1.IsDefaultQuantityUnit = false;
            this.nvcMaxSlippageOption1.IsEditData = false;
            this.nvcMaxSlippageOption1.Location = new Point(100, 20);
            this.nvcMaxSlippageOption1.Margin = new Padding(0);
            this.nvcMaxSlippageOption1.MaximumValue = new decimal(new int[] { 999, 0, 0, 65536 });
            this.nvcMaxSlippageOption1.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcMaxSlippageOption1.Name = "nvcMaxSlippageOption1";
            this.nvcMaxSlippageOption1.Padding = new Padding(1);
            this.nvcMaxSlippageOption1.PaddingFillColour = Color.FromArgb(210, 40, 210);
            this.nvcMaxSlippageOption1.PricingWidgetSelectAndExecuteSettings = PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcMaxSlippageOption1.SelectedCurrency = null;
            this.nvcMaxSlippageOption1.SetMinQuantityOnValidationFailed = false;
            this.nvcMaxSlippageOption1.ShowAcceptButton = false;
            this.nvcMaxSlippageOption1.ShowIncrementButtons = true;
            this.nvcMaxSlippageOption1.Size = new Size(95, 30);
            this.nvcMaxSlippageOption1.TabIndex = 102;
            this.nvcMaxSlippageOption1.TextAlignment = HorizontalAlignment.Left;
            this.nvcMaxSlippageOption1.TextBoxFont = new Font("Segoe UI", 9F);
            this.nvcMaxSlippageOption1.ValidateOnValueChange = true;
            this.nvcMaxSlippageOption1.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcMaxSlippageOption1.ValueSelectionWidgetEnabled = false;
            this.nvcMaxSlippageOption1.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
            this.nvcMaxSlippageOption1.TextBoxTextChanged += this.control_ValueChanged;
            //
            // btnResetMaxSlippageOptions
            //
            this.btnResetMaxSlippageOptions.Dock = DockStyle.Fill;
            this.btnResetMaxSlippageOptions.FlatAppearance.BorderSize = 0;
            this.btnResetMaxSlippageOptions.FlatStyle = FlatStyle.Flat;
            this.btnResetMaxSlippageOptions.Font = new Font("Segoe UI Semibold", 9F);
            this.btnResetMaxSlippageOptions.FontStyle = FontStyle.Regular;
            this.btnResetMaxSlippageOptions.Image = null;
            this.btnResetMaxSlippageOptions.ImageDisabled = null;
            this.btnResetMaxSlippageOptions.Location = new Point(484, 23);
            this.btnResetMaxSlippageOptions.Margin = new Padding(4, 3, 4, 3);
            this.btnResetMaxSlippageOptions.Name = "btnResetMaxSlippageOptions";
            this.btnResetMaxSlippageOptions.ShowBorder = false;
            this.btnResetMaxSlippageOptions.Size = new Size(44, 24);
            this.btnResetMaxSlippageOptions.Style = Theming.ThemeStyleOption.StyleOptionOne;
            this.btnResetMaxSlippageOptions.TabIndex = 98;
            this.btnResetMaxSlippageOptions.Text = "Reset";
            this.btnResetMaxSlippageOptions.UseVisualStyleBackColor = true;
            this.btnResetMaxSlippageOptions.Click += this.btnResetMaxSlippageOptions_Click;
            //
            // lblMaxSlippageOption4
            //
            this.lblMaxSlippageOption4.AutoSize = true;
            this.lblMaxSlippageOption4.Dock = DockStyle.Fill;
            this.lblMaxSlippageOption4.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            this.lblMaxSlippageOption4.HideInPrivacyMode = false;
            this.lblMaxSlippageOption4.LabelType = CustomControls.swLabel.Type.SubText;
            this.lblMaxSlippageOption4.Location = new Point(388, 0);
            this.lblMaxSlippageOption4.Name = "lblMaxSlippageOption4";
            this.lblMaxSlippageOption4.PrivacyModeReplacementText = "***";
            this.lblMaxSlippageOption4.Size = new Size(89, 20);
            this.lblMaxSlippageOption4.TabIndex = 94;
            this.lblMaxSlippageOption4.Text = "Option 4";
            this.lblMaxSlippageOption4.TextAlign = ContentAlignment.MiddleLeft;
            this.lblMaxSlippageOption4.WidgetLabelFontSize = 15F;
            //
            // lblMaxSlippageOption3
            //
            this.lblMaxSlippageOption3.AutoSize = true;
            this.lblMaxSlippageOption3.Dock = DockStyle.Fill;
            this.lblMaxSlippageOption3.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            this.lblMaxSlippageOption3.HideInPrivacyMode = false;
            this.lblMaxSlippageOption3.LabelType = CustomControls.swLabel.Type.SubText;
            this.lblMaxSlippageOption3.Location = new Point(293, 0);
            this.lblMaxSlippageOption3.Name = "lblMaxSlippageOption3";
            this.lblMaxSlippageOption3.PrivacyModeReplacementText = "***";
            this.lblMaxSlippageOption3.Size = new Size(89, 20);
            this.lblMaxSlippageOption3.TabIndex = 6;
            this.lblMaxSlippageOption3.Text = "Option 3";
            this.lblMaxSlippageOption3.TextAlign = ContentAlignment.MiddleLeft;
            this.lblMaxSlippageOption3.WidgetLabelFontSize = 15F;
            //
            // lblMaxSlippageOption2
            //
            this.lblMaxSlippageOption2.AutoSize = true;
            this.lblMaxSlippageOption2.Dock = DockStyle.Fill;
            this.lblMaxSlippageOption2.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            this.lblMaxSlippageOption2.HideInPrivacyMode = false;
            this.lblMaxSlippageOption2.LabelType = CustomControls.swLabel.Type.SubText;
            this.lblMaxSlippageOption2.Location = new Point(198, 0);
            this.lblMaxSlippageOption2.Name = "lblMaxSlippageOption2";
            this.lblMaxSlippageOption2.PrivacyModeReplacementText = "***";
            this.lblMaxSlippageOption2.Size = new Size(89, 20);
            this.lblMaxSlippageOption2.TabIndex = 5;
            this.lblMaxSlippageOption2.Text = "Option 2";
            this.lblMaxSlippageOption2.TextAlign = ContentAlignment.MiddleLeft;
            this.lblMaxSlippageOption2.WidgetLabelFontSize = 15F;
            //
            // lblMaxSlippageOption1
            //
            this.lblMaxSlippageOption1.AutoSize = true;
            this.lblMaxSlippageOption1.Dock = DockStyle.Fill;
            this.lblMaxSlippageOption1.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            this.lblMaxSlippageOption1.HideInPrivacyMode = false;
            this.lblMaxSlippageOption1.LabelType = CustomControls.swLabel.Type.SubText;
            this.lblMaxSlippageOption1.Location = new Point(103, 0);
            this.lblMaxSlippageOption1.Name = "lblMaxSlippageOption1";
            this.lblMaxSlippageOption1.PrivacyModeReplacementText = "***";
            this.lblMaxSlippageOption1.Size = new Size(89, 20);
            this.lblMaxSlippageOption1.TabIndex = 4;
            this.lblMaxSlippageOption1.Text = "Option 1";
            this.lblMaxSlippageOption1.TextAlign = ContentAlignment.MiddleLeft;
            this.lblMaxSlippageOption1.WidgetLabelFontSize = 15F;
            //
            // swLabel1
            //
            this.swLabel1.Dock = DockStyle.Top;
            this.swLabel1.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            this.swLabel1.HideInPrivacyMode = false;
            this.swLabel1.LabelType = CustomControls.swLabel.Type.SubText;
            this.swLabel1.Location = new Point(0, 32);
            this.swLabel1.Name = "swLabel1";
            this.swLabel1.Padding = new Padding(3, 0, 10, 0);
            this.swLabel1.PrivacyModeReplacementText = "***";
            this.swLabel1.Size = new Size(592, 24);
            this.swLabel1.TabIndex = 79;
            this.swLabel1.Text = "Adjust the max slippage dropdown options";
            this.swLabel1.WidgetLabelFontSize = 15F;
            //
            // swLabel2
            //
            this.swLabel2.Dock = DockStyle.Top;
            this.swLabel2.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            this.swLabel2.HideInPrivacyMode = false;
            this.swLabel2.LabelType = CustomControls.swLabel.Type.PlainText;
            this.swLabel2.Location = new Point(0, 0);
            this.swLabel2.Margin = new Padding(4, 0, 4, 0);
            this.swLabel2.Name = "swLabel2";
            this.swLabel2.Padding = new Padding(2, 0, 0, 0);
            this.swLabel2.PrivacyModeReplacementText = "***";
            this.swLabel2.Size = new Size(592, 32);
            this.swLabel2.TabIndex = 60;
            this.swLabel2.Text = "Algo Max Slippage Options";
            this.swLabel2.TextAlign = ContentAlignment.BottomLeft;
            this.swLabel2.WidgetLabelFontSize = 15F;
            //
            // pnlCloseDefaults
            //
            this.pnlCloseDefaults.Controls.Add(this.tpnlCloseDefaults);
            this.pnlCloseDefaults.Controls.Add(this.lblCloseDefaultsDescription);
            this.pnlCloseDefaults.Controls.Add(this.lblCloseDefaults);
            this.pnlCloseDefaults.Dock = DockStyle.Top;
            this.pnlCloseDefaults.Location = new Point(15, 364);
            this.pnlCloseDefaults.Margin = new Padding(4, 3, 4, 3);
            this.pnlCloseDefaults.Name = "pnlCloseDefaults";
            this.pnlCloseDefaults.Padding = new Padding(0, 0, 0, 1);
            this.pnlCloseDefaults.Size = new Size(592, 224);
            this.pnlCloseDefaults.TabIndex = 79;
            this.pnlCloseDefaults.Paint += this.pnl_Paint;
            //
            // tpnlCloseDefaults
            //
            this.tpnlCloseDefaults.ColumnCount = 3;
            this.tpnlCloseDefaults.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70F));
            this.tpnlCloseDefaults.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tpnlCloseDefaults.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 50F));
            this.tpnlCloseDefaults.Controls.Add(this.pnlUpDownButton, 2, 0);
            this.tpnlCloseDefaults.Controls.Add(this.btnAdd, 0, 0);
            this.tpnlCloseDefaults.Controls.Add(this.btnDelete, 0, 2);
            this.tpnlCloseDefaults.Controls.Add(this.btnEdit, 0, 1);
            this.tpnlCloseDefaults.Controls.Add(this.pnlCloseDefaultsBorder, 1, 0);
            this.tpnlCloseDefaults.Dock = DockStyle.Fill;
            this.tpnlCloseDefaults.Location = new Point(0, 56);
            this.tpnlCloseDefaults.Name = "tpnlCloseDefaults";
            this.tpnlCloseDefaults.Padding = new Padding(30, 0, 60, 0);
            this.tpnlCloseDefaults.RowCount = 5;
            this.tpnlCloseDefaults.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tpnlCloseDefaults.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tpnlCloseDefaults.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tpnlCloseDefaults.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tpnlCloseDefaults.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tpnlCloseDefaults.Size = new Size(592, 167);
            this.tpnlCloseDefaults.TabIndex = 85;
            //
            // pnlUpDownButton
            //
            this.pnlUpDownButton.Controls.Add(this.btnMoveUp);
            this.pnlUpDownButton.Controls.Add(this.btnMoveDown);
            this.pnlUpDownButton.Dock = DockStyle.Fill;
            this.pnlUpDownButton.Location = new Point(485, 3);
            this.pnlUpDownButton.Name = "pnlUpDownButton";
            this.tpnlCloseDefaults.SetRowSpan(this.pnlUpDownButton, 4);
            this.pnlUpDownButton.Size = new Size(44, 141);
            this.pnlUpDownButton.TabIndex = 86;
            //
            // btnMoveUp
            //
            this.btnMoveUp.BackColor = Color.FromArgb(11, 23, 25);
            this.btnMoveUp.FlatAppearance.BorderColor = Color.FromArgb(210, 40, 210);
            this.btnMoveUp.FlatStyle = FlatStyle.Flat;
            this.btnMoveUp.Font = new Font("Segoe UI", 9F);
            this.btnMoveUp.FontStyle = FontStyle.Regular;
            this.btnMoveUp.Image = null;
            this.btnMoveUp.ImageDisabled = null;
            this.btnMoveUp.Location = new Point(4, 3);
            this.btnMoveUp.Margin = new Padding(4, 3, 4, 3);
            this.btnMoveUp.Name = "btnMoveUp";
            this.btnMoveUp.ShowBorder = true;
            this.btnMoveUp.Size = new Size(33, 33);
            this.btnMoveUp.Style = Theming.ThemeStyleOption.StyleOptionOne;
            this.btnMoveUp.TabIndex = 18;
            this.btnMoveUp.Text = "∧";
            this.btnMoveUp.UseVisualStyleBackColor = false;
            this.btnMoveUp.Click += this.btnMoveUp_Click;
            //
            // btnMoveDown
            //
            this.btnMoveDown.BackColor = Color.FromArgb(11, 23, 25);
            this.btnMoveDown.FlatAppearance.BorderColor = Color.FromArgb(210, 40, 210);
            this.btnMoveDown.FlatStyle = FlatStyle.Flat;
            this.btnMoveDown.Font = new Font("Segoe UI", 9F);
            this.btnMoveDown.FontStyle = FontStyle.Regular;
            this.btnMoveDown.Image = null;
            this.btnMoveDown.ImageDisabled = null;
            this.btnMoveDown.Location = new Point(4, 42);
            this.btnMoveDown.Margin = new Padding(4, 3, 4, 3);
            this.btnMoveDown.Name = "btnMoveDown";
            this.btnMoveDown.ShowBorder = true;
            this.btnMoveDown.Size = new Size(33, 33);
            this.btnMoveDown.Style = Theming.ThemeStyleOption.StyleOptionOne;
            this.btnMoveDown.TabIndex = 19;
            this.btnMoveDown.Text = "∨";
            this.btnMoveDown.UseVisualStyleBackColor = false;
            this.btnMoveDown.Click += this.btnMoveDown_Click;
            //
            // btnAdd
            //
            this.btnAdd.FlatStyle = FlatStyle.Flat;
            this.btnAdd.Font = new Font("Segoe UI", 9F);
            this.btnAdd.FontStyle = FontStyle.Regular;
            this.btnAdd.Image = null;
            this.btnAdd.ImageDisabled = null;
            this.btnAdd.Location = new Point(33, 3);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.ShowBorder = true;
            this.btnAdd.Size = new Size(53, 23);
            this.btnAdd.Style = Theming.ThemeStyleOption.StyleOptionOne;
            this.btnAdd.TabIndex = 82;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += this.btnAdd_Click;
            //
            // btnDelete
            //
            this.btnDelete.FlatStyle = FlatStyle.Flat;
            this.btnDelete.Font = new Font("Segoe UI", 9F);
            this.btnDelete.FontStyle = FontStyle.Regular;
            this.btnDelete.Image = null;
            this.btnDelete.ImageDisabled = null;
            this.btnDelete.Location = new Point(33, 63);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.ShowBorder = true;
            this.btnDelete.Size = new Size(53, 23);
            this.btnDelete.Style = Theming.ThemeStyleOption.StyleOptionOne;
            this.btnDelete.TabIndex = 84;
            this.btnDelete.Text = "Delete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += this.btnDelete_Click;
            //
            // btnEdit
            //
            this.btnEdit.FlatStyle = FlatStyle.Flat;
            this.btnEdit.Font = new Font("Segoe UI", 9F);
            this.btnEdit.FontStyle = FontStyle.Regular;
            this.btnEdit.Image = null;
            this.btnEdit.ImageDisabled = null;
            this.btnEdit.Location = new Point(33, 33);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.ShowBorder = true;
            this.btnEdit.Size = new Size(53, 23);
            this.btnEdit.Style = Theming.ThemeStyleOption.StyleOptionOne;
            this.btnEdit.TabIndex = 83;
            this.btnEdit.Text = "Edit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += this.btnEdit_Click;
            //
            // pnlCloseDefaultsBorder
            //
            this.pnlCloseDefaultsBorder.Controls.Add(this.lbClosePositionAlgos);
            this.pnlCloseDefaultsBorder.Dock = DockStyle.Fill;
            this.pnlCloseDefaultsBorder.Location = new Point(103, 3);
            this.pnlCloseDefaultsBorder.Name = "pnlCloseDefaultsBorder";
            this.pnlCloseDefaultsBorder.Padding = new Padding(1);
            this.tpnlCloseDefaults.SetRowSpan(this.pnlCloseDefaultsBorder, 4);
            this.pnlCloseDefaultsBorder.Size = new Size(376, 141);
            this.pnlCloseDefaultsBorder.TabIndex = 87;
            //
            // lbClosePositionAlgos
            //
            this.lbClosePositionAlgos.BorderStyle = BorderStyle.None;
            this.lbClosePositionAlgos.Dock = DockStyle.Fill;
            this.lbClosePositionAlgos.DrawMode = DrawMode.OwnerDrawFixed;
            this.lbClosePositionAlgos.FormattingEnabled = true;
            this.lbClosePositionAlgos.ItemHeight = 15;
            this.lbClosePositionAlgos.Location = new Point(1, 1);
            this.lbClosePositionAlgos.Name = "lbClosePositionAlgos";
            this.lbClosePositionAlgos.ShowBorder = false;
            this.lbClosePositionAlgos.Size = new Size(374, 139);
            this.lbClosePositionAlgos.Style = Theming.ThemeStyleOption.StyleOptionOne;
            this.lbClosePositionAlgos.TabIndex = 88;
            //
            // lblCloseDefaultsDescription
            //
            this.lblCloseDefaultsDescription.Dock = DockStyle.Top;
            this.lblCloseDefaultsDescription.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            this.lblCloseDefaultsDescription.HideInPrivacyMode = false;
            this.lblCloseDefaultsDescription.LabelType = CustomControls.swLabel.Type.SubText;
            this.lblCloseDefaultsDescription.Location = new Point(0, 32);
            this.lblCloseDefaultsDescription.Name = "lblCloseDefaultsDescription";
            this.lblCloseDefaultsDescription.Padding = new Padding(3, 0, 10, 0);
            this.lblCloseDefaultsDescription.PrivacyModeReplacementText = "***";
            this.lblCloseDefaultsDescription.Size = new Size(592, 24);
            this.lblCloseDefaultsDescription.TabIndex = 79;
            this.lblCloseDefaultsDescription.Text = "Manage algo templates for closing positions";
            this.lblCloseDefaultsDescription.WidgetLabelFontSize = 15F;
            //
            // lblCloseDefaults
            //
            this.lblCloseDefaults.Dock = DockStyle.Top;
            this.lblCloseDefaults.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            this.lblCloseDefaults.HideInPrivacyMode = false;
            this.lblCloseDefaults.LabelType = CustomControls.swLabel.Type.PlainText;
            this.lblCloseDefaults.Location = new Point(0, 0);
            this.lblCloseDefaults.Margin = new Padding(4, 0, 4, 0);
            this.lblCloseDefaults.Name = "lblCloseDefaults";
            this.lblCloseDefaults.Padding = new Padding(2, 0, 0, 0);
            this.lblCloseDefaults.PrivacyModeReplacementText = "***";
            this.lblCloseDefaults.Size = new Size(592, 32);
            this.lblCloseDefaults.TabIndex = 60;
            this.lblCloseDefaults.Text = "Close Positions with Algos";
            this.lblCloseDefaults.TextAlign = ContentAlignment.BottomLeft;
            this.lblCloseDefaults.WidgetLabelFontSize = 15F;
            //
            // pnlChaseWickDefaults
            //
            this.pnlChaseWickDefaults.Controls.Add(this.tpnlChaseWickDefaults);
            this.pnlChaseWickDefaults.Controls.Add(this.lblChaseWickDefaultsDescription);
            this.pnlChaseWickDefaults.Controls.Add(this.lblChaseWickDefaults);
            this.pnlChaseWickDefaults.Dock = DockStyle.Top;
            this.pnlChaseWickDefaults.Location = new Point(15, 213);
            this.pnlChaseWickDefaults.Name = "pnlChaseWickDefaults";
            this.pnlChaseWickDefaults.Padding = new Padding(0, 0, 0, 1);
            this.pnlChaseWickDefaults.Size = new Size(592, 151);
            this.pnlChaseWickDefaults.TabIndex = 80;
            this.pnlChaseWickDefaults.Paint += this.pnl_Paint;
            //
            // tpnlChaseWickDefaults
            //
            this.tpnlChaseWickDefaults.ColumnCount = 4;
            this.tpnlChaseWickDefaults.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70F));
            this.tpnlChaseWickDefaults.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tpnlChaseWickDefaults.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tpnlChaseWickDefaults.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 50F));
            this.tpnlChaseWickDefaults.Controls.Add(this.btnResetChaseWickDefaults, 3, 1);
            this.tpnlChaseWickDefaults.Controls.Add(this.nvcMaxClipSizeWickCatcher, 2, 2);
            this.tpnlChaseWickDefaults.Controls.Add(this.nvcMinClipSizeWickCatcher, 1, 2);
            this.tpnlChaseWickDefaults.Controls.Add(this.nvcMaxClipSizeLimitChase, 2, 1);
            this.tpnlChaseWickDefaults.Controls.Add(this.nvcMinClipSizeLimitChase, 1, 1);
            this.tpnlChaseWickDefaults.Controls.Add(this.lblWickCatcher, 0, 2);
            this.tpnlChaseWickDefaults.Controls.Add(this.lblLimitChase, 0, 1);
            this.tpnlChaseWickDefaults.Controls.Add(this.lblMaxClipSizeLimitWick, 2, 0);
            this.tpnlChaseWickDefaults.Controls.Add(this.lblMinClipSizeLimitWick, 1, 0);
            this.tpnlChaseWickDefaults.Dock = DockStyle.Fill;
            this.tpnlChaseWickDefaults.Location = new Point(0, 56);
            this.tpnlChaseWickDefaults.Name = "tpnlChaseWickDefaults";
            this.tpnlChaseWickDefaults.Padding = new Padding(30, 0, 60, 0);
            this.tpnlChaseWickDefaults.RowCount = 4;
            this.tpnlChaseWickDefaults.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tpnlChaseWickDefaults.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tpnlChaseWickDefaults.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tpnlChaseWickDefaults.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tpnlChaseWickDefaults.Size = new Size(592, 94);
            this.tpnlChaseWickDefaults.TabIndex = 82;
            //
            // btnResetChaseWickDefaults
            //
            this.btnResetChaseWickDefaults.Dock = DockStyle.Fill;
            this.btnResetChaseWickDefaults.FlatAppearance.BorderSize = 0;
            this.btnResetChaseWickDefaults.FlatStyle = FlatStyle.Flat;
            this.btnResetChaseWickDefaults.Font = new Font("Segoe UI Semibold", 9F);
            this.btnResetChaseWickDefaults.FontStyle = FontStyle.Regular;
            this.btnResetChaseWickDefaults.Image = null;
            this.btnResetChaseWickDefaults.ImageDisabled = null;
            this.btnResetChaseWickDefaults.Location = new Point(486, 23);
            this.btnResetChaseWickDefaults.Margin = new Padding(4, 3, 4, 3);
            this.btnResetChaseWickDefaults.Name = "btnResetChaseWickDefaults";
            this.btnResetChaseWickDefaults.ShowBorder = false;
            this.btnResetChaseWickDefaults.Size = new Size(42, 24);
            this.btnResetChaseWickDefaults.Style = Theming.ThemeStyleOption.StyleOptionOne;
            this.btnResetChaseWickDefaults.TabIndex = 86;
            this.btnResetChaseWickDefaults.Text = "Reset";
            this.btnResetChaseWickDefaults.UseVisualStyleBackColor = true;
            this.btnResetChaseWickDefaults.Click += this.btnResetChaseWickDefaults_Click;
            //
            // nvcMaxClipSizeWickCatcher
            //
            this.nvcMaxClipSizeWickCatcher.AllowNegativeValues = false;
            this.nvcMaxClipSizeWickCatcher.AllowZeroValue = false;
            this.nvcMaxClipSizeWickCatcher.BackColor = Color.FromArgb(210, 40, 210);
            this.nvcMaxClipSizeWickCatcher.BorderStyle = CustomControls.swBorderStyle.Line;
            this.nvcMaxClipSizeWickCatcher.ButtonStyleOption = Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcMaxClipSizeWickCatcher.CurrencyFont = new Font("Segoe UI", 9F);
            this.nvcMaxClipSizeWickCatcher.Dock = DockStyle.Fill;
            this.nvcMaxClipSizeWickCatcher.HideOnMouseClickOffControl = false;
            this.nvcMaxClipSizeWickCatcher.HighlightCurrency = false;
            this.nvcMaxClipSizeWickCatcher.HighlightOnFocus = false;
            this.nvcMaxClipSizeWickCatcher.IncrementDecrementWidth = 20;
            this.nvcMaxClipSizeWickCatcher.IncrementSize = new decimal(new int[] { 1, 0, 0, 65536 });
            this.nvcMaxClipSizeWickCatcher.IsApproxomateValue = false;
            this.nvcMaxClipSizeWickCatcher.IsDefaultQuantityUnit = false;
            this.nvcMaxClipSizeWickCatcher.IsEditData = false;
            this.nvcMaxClipSizeWickCatcher.Location = new Point(291, 50);
            this.nvcMaxClipSizeWickCatcher.Margin = new Padding(0);
            this.nvcMaxClipSizeWickCatcher.MaximumValue = new decimal(new int[] { 999, 0, 0, 65536 });
            this.nvcMaxClipSizeWickCatcher.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcMaxClipSizeWickCatcher.Name = "nvcMaxClipSizeWickCatcher";
            this.nvcMaxClipSizeWickCatcher.Padding = new Padding(1);
            this.nvcMaxClipSizeWickCatcher.PaddingFillColour = Color.FromArgb(210, 40, 210);
            this.nvcMaxClipSizeWickCatcher.PricingWidgetSelectAndExecuteSettings = PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcMaxClipSizeWickCatcher.SelectedCurrency = null;
            this.nvcMaxClipSizeWickCatcher.SetMinQuantityOnValidationFailed = false;
            this.nvcMaxClipSizeWickCatcher.ShowAcceptButton = false;
            this.nvcMaxClipSizeWickCatcher.ShowIncrementButtons = true;
            this.nvcMaxClipSizeWickCatcher.Size = new Size(191, 30);
            this.nvcMaxClipSizeWickCatcher.TabIndex = 81;
            this.nvcMaxClipSizeWickCatcher.TextAlignment = HorizontalAlignment.Left;
            this.nvcMaxClipSizeWickCatcher.TextBoxFont = new Font("Segoe UI", 9F);
            this.nvcMaxClipSizeWickCatcher.ValidateOnValueChange = true;
            this.nvcMaxClipSizeWickCatcher.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcMaxClipSizeWickCatcher.ValueSelectionWidgetEnabled = false;
            this.nvcMaxClipSizeWickCatcher.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
            this.nvcMaxClipSizeWickCatcher.TextBoxTextChanged += this.control_ValueChanged;
            //
            // nvcMinClipSizeWickCatcher
            //
            this.nvcMinClipSizeWickCatcher.AllowNegativeValues = false;
            this.nvcMinClipSizeWickCatcher.AllowZeroValue = false;
            this.nvcMinClipSizeWickCatcher.BackColor = Color.FromArgb(210, 40, 210);
            this.nvcMinClipSizeWickCatcher.BorderStyle = CustomControls.swBorderStyle.Line;
            this.nvcMinClipSizeWickCatcher.ButtonStyleOption = Theming.ThemeStyleOption.StyleOptionTwo;
            this.nvcMinClipSizeWickCatcher.CurrencyFont = new Font("Segoe UI", 9F);
            this.nvcMinClipSizeWickCatcher.Dock = DockStyle.Fill;
            this.nvcMinClipSizeWickCatcher.HideOnMouseClickOffControl = false;
            this.nvcMinClipSizeWickCatcher.HighlightCurrency = false;
            this.nvcMinClipSizeWickCatcher.HighlightOnFocus = false;
            this.nvcMinClipSizeWickCatcher.IncrementDecrementWidth = 20;
            this.nvcMinClipSizeWickCatcher.IncrementSize = new decimal(new int[] { 1, 0, 0, 65536 });
            this.nvcMinClipSizeWickCatcher.IsApproxomateValue = false;
            this.nvcMinClipSizeWickCatcher.IsDefaultQuantityUnit = false;
            this.nvcMinClipSizeWickCatcher.IsEditData = false;
            this.nvcMinClipSizeWickCatcher.Location = new Point(100, 50);
            this.nvcMinClipSizeWickCatcher.Margin = new Padding(0);
            this.nvcMinClipSizeWickCatcher.MaximumValue = new decimal(new int[] { 999, 0, 0, 65536 });
            this.nvcMinClipSizeWickCatcher.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcMinClipSizeWickCatcher.Name = "nvcMinClipSizeWickCatcher";
            this.nvcMinClipSizeWickCatcher.Padding = new Padding(1);
            this.nvcMinClipSizeWickCatcher.PaddingFillColour = Color.FromArgb(210, 40, 210);
            this.nvcMinClipSizeWickCatcher.PricingWidgetSelectAndExecuteSettings = PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcMinClipSizeWickCatcher.SelectedCurrency = null;
            this.nvcMinClipSizeWickCatcher.SetMinQuantityOnValidationFailed = false;
            this.nvcMinClipSizeWickCatcher.ShowAcceptButton = false;
        }
    }
}
