using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Forms.HelperForms;
using Sandwich.Theming;
using System.ComponentModel;


namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    public partial class ucPOV : ucAlgoControlBase, IAlgoTrading
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TableLayoutPanel tpnlPOV;
        private System.Windows.Forms.TableLayoutPanel tpnlOptions;
        private swEditLabel lblParticipationRate;
        private swInfoLabel lblInfoParticipationRate;
        private swSlider sldParticipationRate;
        private HelperForms.NumericValueControl.NumericValueControl nvcPriceLimit;
        private swInfoLabel lblInfoInterval;
        private swEditLabel lblInterval;
        private swSlider sldInterval;
        private System.Windows.Forms.Panel panel1;
        private swInfoLabel lblInfoPriceLimit;
        private swToggle tglPriceLimit;
        private swDropDownMenu cmbTimeRandomness;
        private swInfoLabel lblInfoTimeRandomness;
        private swGradientButton btnOptions;
        private swDropDownMenu cmbOrderType;
        private swDropDownMenu cmbMaxSlippage;
        private swInfoLabel lblInfoMaxSlippage;
        private swInfoLabel lblInfoOrderType;
        private System.Windows.Forms.Panel panel3;
        private swInfoLabel lblReduceOnly;
        private swToggle tglReduceOnly;
        private System.Windows.Forms.Panel pnlWouldFill;
        private swInfoLabel lblInfoWouldFill;
        private swToggle tglWouldFill;
        private HelperForms.NumericValueControl.NumericValueControl nvcWouldFill;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            tpnlPOV = new System.Windows.Forms.TableLayoutPanel();
            lblParticipationRate = new swEditLabel();
            lblInfoParticipationRate = new swInfoLabel();
            sldParticipationRate = new swSlider();
            lblInfoInterval = new swInfoLabel();
            lblInterval = new swEditLabel();
            sldInterval = new swSlider();
            btnOptions = new swGradientButton();
            tpnlOptions = new System.Windows.Forms.TableLayoutPanel();
            nvcWouldFill = new PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl();
            panel3 = new System.Windows.Forms.Panel();
            lblReduceOnly = new swInfoLabel();
            tglReduceOnly = new swToggle();
            nvcPriceLimit = new PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl();
            panel1 = new System.Windows.Forms.Panel();
            lblInfoPriceLimit = new swInfoLabel();
            tglPriceLimit = new swToggle();
            cmbTimeRandomness = new swDropDownMenu();
            lblInfoTimeRandomness = new swInfoLabel();
            cmbOrderType = new swDropDownMenu();
            cmbMaxSlippage = new swDropDownMenu();
            lblInfoMaxSlippage = new swInfoLabel();
            lblInfoOrderType = new swInfoLabel();
            pnlWouldFill = new System.Windows.Forms.Panel();
            lblInfoWouldFill = new swInfoLabel();
            tglWouldFill = new swToggle();
            tpnlPOV.SuspendLayout();
            tpnlOptions.SuspendLayout();
            panel3.SuspendLayout();
            panel1.SuspendLayout();
            pnlWouldFill.SuspendLayout();
            SuspendLayout();
            // 
            // tpnlPOV
            // 
            tpnlPOV.ColumnCount = 2;
            tpnlPOV.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 45F));
            tpnlPOV.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 55F));
            tpnlPOV.Controls.Add(lblParticipationRate, 1, 0);
            tpnlPOV.Controls.Add(lblInfoParticipationRate, 0, 0);
            tpnlPOV.Controls.Add(sldParticipationRate, 0, 1);
            tpnlPOV.Controls.Add(lblInfoInterval, 0, 2);
            tpnlPOV.Controls.Add(lblInterval, 1, 2);
            tpnlPOV.Controls.Add(sldInterval, 0, 3);
            tpnlPOV.Controls.Add(btnOptions, 0, 4);
            tpnlPOV.Cursor = System.Windows.Forms.Cursors.Hand;
            tpnlPOV.Dock = System.Windows.Forms.DockStyle.Top;
            tpnlPOV.Location = new System.Drawing.Point(0, 0);
            tpnlPOV.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            tpnlPOV.Name = "tpnlPOV";
            tpnlPOV.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            tpnlPOV.RowCount = 6;
            tpnlPOV.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            tpnlPOV.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlPOV.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            tpnlPOV.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlPOV.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlPOV.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tpnlPOV.Size = new System.Drawing.Size(334, 140);
            tpnlPOV.TabIndex = 5;
            // 
            // lblParticipationRate
            // 
            lblParticipationRate.AlwaysShowPencil = true;
            lblParticipationRate.Dock = System.Windows.Forms.DockStyle.Fill;
            lblParticipationRate.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblParticipationRate.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblParticipationRate.HideInPrivacyMode = false;
            lblParticipationRate.LabelType = CustomControls.swLabel.Type.DMATitle;
            lblParticipationRate.Location = new System.Drawing.Point(156, 0);
            lblParticipationRate.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblParticipationRate.Name = "lblParticipationRate";
            lblParticipationRate.PrivacyModeReplacementText = "***";
            lblParticipationRate.Size = new System.Drawing.Size(154, 25);
            lblParticipationRate.TabIndex = 3;
            lblParticipationRate.Text = "0.1%";
            lblParticipationRate.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            lblParticipationRate.WidgetLabelFontSize = 15F;
            lblParticipationRate.Click += lblParticipationRate_Click;
            // 
            // lblInfoParticipationRate
            // 
            lblInfoParticipationRate.Dock = System.Windows.Forms.DockStyle.Fill;
            lblInfoParticipationRate.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblInfoParticipationRate.FontWeighting = swLabel.FontWeight.Semibold;
            lblInfoParticipationRate.HideInPrivacyMode = false;
            lblInfoParticipationRate.InfoText = null;
            lblInfoParticipationRate.LabelType = CustomControls.swLabel.Type.DMATitle;
            lblInfoParticipationRate.Location = new System.Drawing.Point(24, 0);
            lblInfoParticipationRate.Margin = new System.Windows.Forms.Padding(4, 0, 4, 3);
            lblInfoParticipationRate.Name = "lblInfoParticipationRate";
            lblInfoParticipationRate.PrivacyModeReplacementText = "***";
            lblInfoParticipationRate.Size = new System.Drawing.Size(124, 22);
            lblInfoParticipationRate.TabIndex = 1;
            lblInfoParticipationRate.Text = "Participation Rate";
            lblInfoParticipationRate.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            lblInfoParticipationRate.WidgetLabelFontSize = 15F;
            // 
            // sldParticipationRate
            // 
            tpnlPOV.SetColumnSpan(sldParticipationRate, 2);
            sldParticipationRate.Dock = System.Windows.Forms.DockStyle.Fill;
            sldParticipationRate.FillSlider = true;
            sldParticipationRate.GripDiameter = 12F;
            sldParticipationRate.IncrementSize = 10;
            sldParticipationRate.Location = new System.Drawing.Point(24, 28);
            sldParticipationRate.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            sldParticipationRate.MaxValue = 2500;
            sldParticipationRate.MinValue = 10;
            sldParticipationRate.Name = "sldParticipationRate";
            sldParticipationRate.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
            sldParticipationRate.ShowButtons = true;
            sldParticipationRate.Size = new System.Drawing.Size(286, 24);
            sldParticipationRate.SliderHeight = 4F;
            sldParticipationRate.Style = ThemeStyleOption.StyleOptionFour;
            sldParticipationRate.TabIndex = 2;
            sldParticipationRate.Value = 10;
            sldParticipationRate.ValueChanged += sldParticipationRate_ValueChanged;
            // 
            // lblInfoInterval
            // 
            lblInfoInterval.Dock = System.Windows.Forms.DockStyle.Fill;
            lblInfoInterval.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblInfoInterval.FontWeighting = swLabel.FontWeight.Semibold;
            lblInfoInterval.HideInPrivacyMode = false;
            lblInfoInterval.InfoText = null;
            lblInfoInterval.LabelType = CustomControls.swLabel.Type.DMATitle;
            lblInfoInterval.Location = new System.Drawing.Point(24, 55);
            lblInfoInterval.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblInfoInterval.Name = "lblInfoInterval";
            lblInfoInterval.PrivacyModeReplacementText = "***";
            lblInfoInterval.Size = new System.Drawing.Size(124, 25);
            lblInfoInterval.TabIndex = 85;
            lblInfoInterval.Text = "Interval/Cadence";
            lblInfoInterval.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            lblInfoInterval.WidgetLabelFontSize = 15F;
            // 
            // lblInterval
            // 
            lblInterval.AlwaysShowPencil = true;
            lblInterval.Dock = System.Windows.Forms.DockStyle.Fill;
            lblInterval.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblInterval.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblInterval.HideInPrivacyMode = false;
            lblInterval.LabelType = CustomControls.swLabel.Type.DMATitle;
            lblInterval.Location = new System.Drawing.Point(156, 55);
            lblInterval.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblInterval.Name = "lblInterval";
            lblInterval.PrivacyModeReplacementText = "***";
            lblInterval.Size = new System.Drawing.Size(154, 25);
            lblInterval.TabIndex = 87;
            lblInterval.Text = "5s";
            lblInterval.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            lblInterval.WidgetLabelFontSize = 15F;
            lblInterval.Click += lblInterval_Click;
            // 
            // sldInterval
            // 
            tpnlPOV.SetColumnSpan(sldInterval, 2);
            sldInterval.Dock = System.Windows.Forms.DockStyle.Fill;
            sldInterval.FillSlider = true;
            sldInterval.GripDiameter = 12F;
            sldInterval.IncrementSize = 5;
            sldInterval.Location = new System.Drawing.Point(24, 83);
            sldInterval.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            sldInterval.MaxValue = 600;
            sldInterval.MinValue = 5;
            sldInterval.Name = "sldInterval";
            sldInterval.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
            sldInterval.ShowButtons = true;
            sldInterval.Size = new System.Drawing.Size(286, 24);
            sldInterval.SliderHeight = 4F;
            sldInterval.Style = ThemeStyleOption.StyleOptionFour;
            sldInterval.TabIndex = 89;
            sldInterval.Value = 5;
            sldInterval.ValueChanged += sldInterval_ValueChanged;
            // 
            // btnOptions
            // 
            tpnlPOV.SetColumnSpan(btnOptions, 2);
            btnOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            btnOptions.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnOptions.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            btnOptions.FontStyle = System.Drawing.FontStyle.Bold;
            btnOptions.HideableControl = tpnlOptions;
            btnOptions.Image = null;
            btnOptions.ImageDisabled = null;
            btnOptions.LineAlignment = System.Windows.Forms.VisualStyles.VerticalAlignment.Bottom;
            btnOptions.Location = new System.Drawing.Point(24, 113);
            btnOptions.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnOptions.Name = "btnOptions";
            btnOptions.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            btnOptions.ShowBorder = false;
            btnOptions.Size = new System.Drawing.Size(286, 24);
            btnOptions.Style = ThemeStyleOption.StyleOptionOne;
            btnOptions.TabIndex = 106;
            btnOptions.Text = "Optional Parameters";
            btnOptions.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            btnOptions.UseVisualStyleBackColor = true;
            btnOptions.Click += btnOptions_Click;
            // 
            // tpnlOptions
            // 
            tpnlOptions.ColumnCount = 2;
            tpnlOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 55F));
            tpnlOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 45F));
            tpnlOptions.Controls.Add(nvcWouldFill, 1, 4);
            tpnlOptions.Controls.Add(panel3, 0, 5);
            tpnlOptions.Controls.Add(nvcPriceLimit, 1, 3);
            tpnlOptions.Controls.Add(panel1, 0, 3);
            tpnlOptions.Controls.Add(cmbTimeRandomness, 1, 0);
            tpnlOptions.Controls.Add(lblInfoTimeRandomness, 0, 0);
            tpnlOptions.Controls.Add(cmbOrderType, 1, 1);
            tpnlOptions.Controls.Add(cmbMaxSlippage, 1, 2);
            tpnlOptions.Controls.Add(lblInfoMaxSlippage, 0, 2);
            tpnlOptions.Controls.Add(lblInfoOrderType, 0, 1);
            tpnlOptions.Controls.Add(pnlWouldFill, 0, 4);
            tpnlOptions.Dock = System.Windows.Forms.DockStyle.Top;
            tpnlOptions.Location = new System.Drawing.Point(0, 140);
            tpnlOptions.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            tpnlOptions.Name = "tpnlOptions";
            tpnlOptions.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            tpnlOptions.RowCount = 6;
            tpnlOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlOptions.Size = new System.Drawing.Size(334, 185);
            tpnlOptions.TabIndex = 107;
            tpnlOptions.Visible = false;
            // 
            // nvcWouldFill
            // 
            nvcWouldFill.AllowZeroValue = false;
            nvcWouldFill.BackColor = System.Drawing.Color.Transparent;
            nvcWouldFill.BorderStyle = swBorderStyle.Gradient;
            nvcWouldFill.ButtonStyleOption = ThemeStyleOption.StyleOptionTwo;
            nvcWouldFill.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F);
            nvcWouldFill.Dock = System.Windows.Forms.DockStyle.Fill;
            nvcWouldFill.Enabled = false;
            nvcWouldFill.Font = new System.Drawing.Font("Segoe UI", 9F);
            nvcWouldFill.HideOnMouseClickOffControl = false;
            nvcWouldFill.HighlightCurrency = false;
            nvcWouldFill.HighlightOnFocus = true;
            nvcWouldFill.IncrementDecrementWidth = 20;
            nvcWouldFill.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
            nvcWouldFill.IsApproxomateValue = false;
            nvcWouldFill.IsDefaultQuantityUnit = false;
            nvcWouldFill.IsEditData = false;
            nvcWouldFill.Location = new System.Drawing.Point(185, 123);
            nvcWouldFill.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            nvcWouldFill.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
            nvcWouldFill.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            nvcWouldFill.Name = "nvcWouldFill";
            nvcWouldFill.Padding = new System.Windows.Forms.Padding(1);
            nvcWouldFill.PaddingFillColour = System.Drawing.Color.Silver;
            nvcWouldFill.PricingWidgetSelectAndExecuteSettings = HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            nvcWouldFill.SelectedCurrency = null;
            nvcWouldFill.SetMinQuantityOnValidationFailed = false;
            nvcWouldFill.ShowAcceptButton = false;
            nvcWouldFill.ShowIncrementButtons = true;
            nvcWouldFill.Size = new System.Drawing.Size(125, 24);
            nvcWouldFill.TabIndex = 130;
            nvcWouldFill.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            nvcWouldFill.TextBoxFont = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            nvcWouldFill.ValidateOnValueChange = false;
            nvcWouldFill.Value = new decimal(new int[] { 0, 0, 0, 0 });
            nvcWouldFill.ValueSelectionWidgetEnabled = false;
            nvcWouldFill.NumericValueType = MITEVEX.Models.EngineModels.NumericValueType.Price;
            // 
            // panel3
            // 
            panel3.Controls.Add(lblReduceOnly);
            panel3.Controls.Add(tglReduceOnly);
            panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            panel3.Location = new System.Drawing.Point(24, 153);
            panel3.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel3.Name = "panel3";
            panel3.Size = new System.Drawing.Size(153, 29);
            panel3.TabIndex = 128;
            // 
            // lblReduceOnly
            // 
            lblReduceOnly.Dock = System.Windows.Forms.DockStyle.Fill;
            lblReduceOnly.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblReduceOnly.FontWeighting = swLabel.FontWeight.Semibold;
            lblReduceOnly.HideInPrivacyMode = false;
            lblReduceOnly.InfoText = null;
            lblReduceOnly.LabelType = CustomControls.swLabel.Type.DMASub;
            lblReduceOnly.Location = new System.Drawing.Point(0, 0);
            lblReduceOnly.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblReduceOnly.Name = "lblReduceOnly";
            lblReduceOnly.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            lblReduceOnly.PrivacyModeReplacementText = "***";
            lblReduceOnly.Size = new System.Drawing.Size(115, 29);
            lblReduceOnly.TabIndex = 80;
            lblReduceOnly.Text = "Reduce Only";
            lblReduceOnly.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            lblReduceOnly.WidgetLabelFontSize = 15F;
            // 
            // tglReduceOnly
            // 
            tglReduceOnly.Alignment = System.Drawing.ContentAlignment.MiddleRight;
            tglReduceOnly.Checked = false;
            tglReduceOnly.Dock = System.Windows.Forms.DockStyle.Right;
            tglReduceOnly.Font = new System.Drawing.Font("Segoe UI", 9F);
            tglReduceOnly.Location = new System.Drawing.Point(115, 0);
            tglReduceOnly.Margin = new System.Windows.Forms.Padding(0);
            tglReduceOnly.Name = "tglReduceOnly";
            tglReduceOnly.Size = new System.Drawing.Size(38, 29);
            tglReduceOnly.TabIndex = 117;
            tglReduceOnly.Text = null;
            tglReduceOnly.CheckedChanged += OnReduceOnlyChanged;
            // 
            // nvcPriceLimit
            // 
            nvcPriceLimit.AllowZeroValue = false;
            nvcPriceLimit.BackColor = System.Drawing.Color.Transparent;
            nvcPriceLimit.BorderStyle = swBorderStyle.Gradient;
            nvcPriceLimit.ButtonStyleOption = ThemeStyleOption.StyleOptionTwo;
            nvcPriceLimit.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F);
            nvcPriceLimit.Dock = System.Windows.Forms.DockStyle.Fill;
            nvcPriceLimit.Enabled = false;
            nvcPriceLimit.Font = new System.Drawing.Font("Segoe UI", 9F);
            nvcPriceLimit.HideOnMouseClickOffControl = false;
            nvcPriceLimit.HighlightCurrency = false;
            nvcPriceLimit.HighlightOnFocus = true;
            nvcPriceLimit.IncrementDecrementWidth = 20;
            nvcPriceLimit.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
            nvcPriceLimit.IsApproxomateValue = false;
            nvcPriceLimit.IsDefaultQuantityUnit = false;
            nvcPriceLimit.IsEditData = false;
            nvcPriceLimit.Location = new System.Drawing.Point(185, 93);
            nvcPriceLimit.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            nvcPriceLimit.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
            nvcPriceLimit.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            nvcPriceLimit.Name = "nvcPriceLimit";
            nvcPriceLimit.Padding = new System.Windows.Forms.Padding(1);
            nvcPriceLimit.PaddingFillColour = System.Drawing.Color.Silver;
            nvcPriceLimit.PricingWidgetSelectAndExecuteSettings = HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            nvcPriceLimit.SelectedCurrency = null;
            nvcPriceLimit.SetMinQuantityOnValidationFailed = false;
            nvcPriceLimit.ShowAcceptButton = false;
            nvcPriceLimit.ShowIncrementButtons = true;
            nvcPriceLimit.Size = new System.Drawing.Size(125, 24);
            nvcPriceLimit.TabIndex = 103;
            nvcPriceLimit.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            nvcPriceLimit.TextBoxFont = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            nvcPriceLimit.ValidateOnValueChange = false;
            nvcPriceLimit.Value = new decimal(new int[] { 0, 0, 0, 0 });
            nvcPriceLimit.ValueSelectionWidgetEnabled = false;
            nvcPriceLimit.NumericValueType = MITEVEX.Models.EngineModels.NumericValueType.Price;
            // 
            // panel1
            // 
            panel1.Controls.Add(lblInfoPriceLimit);
            panel1.Controls.Add(tglPriceLimit);
            panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(24, 93);
            panel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(153, 24);
            panel1.TabIndex = 102;
            // 
            // lblInfoPriceLimit
            // 
            lblInfoPriceLimit.Dock = System.Windows.Forms.DockStyle.Fill;
            lblInfoPriceLimit.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblInfoPriceLimit.FontWeighting = swLabel.FontWeight.Semibold;
            lblInfoPriceLimit.HideInPrivacyMode = false;
            lblInfoPriceLimit.InfoText = null;
            lblInfoPriceLimit.LabelType = CustomControls.swLabel.Type.DMASub;
            lblInfoPriceLimit.Location = new System.Drawing.Point(0, 0);
            lblInfoPriceLimit.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblInfoPriceLimit.Name = "lblInfoPriceLimit";
            lblInfoPriceLimit.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            lblInfoPriceLimit.PrivacyModeReplacementText = "***";
            lblInfoPriceLimit.Size = new System.Drawing.Size(115, 24);
            lblInfoPriceLimit.TabIndex = 80;
            lblInfoPriceLimit.Text = "Price Limit";
            lblInfoPriceLimit.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            lblInfoPriceLimit.WidgetLabelFontSize = 15F;
            // 
            // tglPriceLimit
            // 
            tglPriceLimit.Alignment = System.Drawing.ContentAlignment.MiddleRight;
            tglPriceLimit.Checked = false;
            tglPriceLimit.Dock = System.Windows.Forms.DockStyle.Right;
            tglPriceLimit.Location = new System.Drawing.Point(115, 0);
            tglPriceLimit.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            tglPriceLimit.Name = "tglPriceLimit";
            tglPriceLimit.Size = new System.Drawing.Size(38, 24);
            tglPriceLimit.TabIndex = 81;
            tglPriceLimit.Text = null;
            tglPriceLimit.CheckedChanged += tglPriceLimit_CheckedChanged;
            // 
            // cmbTimeRandomness
            // 
            cmbTimeRandomness.AllowEmptyDropDownOpen = false;
            cmbTimeRandomness.AllowSingleItemDrop = true;
            cmbTimeRandomness.BorderStyle = swBorderStyle.Gradient;
            cmbTimeRandomness.DisplayMember = null;
            cmbTimeRandomness.Dock = System.Windows.Forms.DockStyle.Fill;
            cmbTimeRandomness.DropDownOpen = false;
            cmbTimeRandomness.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            cmbTimeRandomness.ForeColor = System.Drawing.Color.Gainsboro;
            cmbTimeRandomness.HasSubItems = false;
            cmbTimeRandomness.HighlightSelectedItem = true;
            cmbTimeRandomness.IsError = false;
            cmbTimeRandomness.IsSelected = false;
            cmbTimeRandomness.Location = new System.Drawing.Point(185, 3);
            cmbTimeRandomness.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            cmbTimeRandomness.Name = "cmbTimeRandomness";
            cmbTimeRandomness.Renderer = null;
            cmbTimeRandomness.SelectedItem = null;
            cmbTimeRandomness.Size = new System.Drawing.Size(125, 24);
            cmbTimeRandomness.StyleOption = ThemeStyleOption.StyleOptionFour;
            cmbTimeRandomness.TabIndex = 99;
            cmbTimeRandomness.UseVisualStyleBackColor = false;
            // 
            // lblInfoTimeRandomness
            // 
            lblInfoTimeRandomness.Dock = System.Windows.Forms.DockStyle.Fill;
            lblInfoTimeRandomness.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblInfoTimeRandomness.FontWeighting = swLabel.FontWeight.Semibold;
            lblInfoTimeRandomness.HideInPrivacyMode = false;
            lblInfoTimeRandomness.InfoText = null;
            lblInfoTimeRandomness.LabelType = CustomControls.swLabel.Type.DMASub;
            lblInfoTimeRandomness.Location = new System.Drawing.Point(24, 0);
            lblInfoTimeRandomness.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblInfoTimeRandomness.Name = "lblInfoTimeRandomness";
            lblInfoTimeRandomness.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            lblInfoTimeRandomness.PrivacyModeReplacementText = "***";
            lblInfoTimeRandomness.Size = new System.Drawing.Size(153, 30);
            lblInfoTimeRandomness.TabIndex = 98;
            lblInfoTimeRandomness.Text = "Interval Randomness";
            lblInfoTimeRandomness.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            lblInfoTimeRandomness.WidgetLabelFontSize = 15F;
            // 
            // cmbOrderType
            // 
            cmbOrderType.AllowEmptyDropDownOpen = false;
            cmbOrderType.AllowSingleItemDrop = true;
            cmbOrderType.BorderStyle = swBorderStyle.Gradient;
            cmbOrderType.DisplayMember = null;
            cmbOrderType.Dock = System.Windows.Forms.DockStyle.Fill;
            cmbOrderType.DropDownOpen = false;
            cmbOrderType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            cmbOrderType.Font = new System.Drawing.Font("Segoe UI", 9F);
            cmbOrderType.ForeColor = System.Drawing.Color.Gainsboro;
            cmbOrderType.HasSubItems = false;
            cmbOrderType.HighlightSelectedItem = true;
            cmbOrderType.IsError = false;
            cmbOrderType.IsSelected = false;
            cmbOrderType.Location = new System.Drawing.Point(185, 33);
            cmbOrderType.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            cmbOrderType.Name = "cmbOrderType";
            cmbOrderType.Renderer = null;
            cmbOrderType.SelectedItem = null;
            cmbOrderType.Size = new System.Drawing.Size(125, 24);
            cmbOrderType.StyleOption = ThemeStyleOption.StyleOptionFour;
            cmbOrderType.TabIndex = 83;
            cmbOrderType.UseVisualStyleBackColor = false;
            cmbOrderType.SelectedItemChanged += cmbOrderType_SelectedItemChanged;
            // 
            // cmbMaxSlippage
            // 
            cmbMaxSlippage.AllowEmptyDropDownOpen = false;
            cmbMaxSlippage.AllowSingleItemDrop = true;
            cmbMaxSlippage.BorderStyle = swBorderStyle.Gradient;
            cmbMaxSlippage.DisplayMember = null;
            cmbMaxSlippage.Dock = System.Windows.Forms.DockStyle.Fill;
            cmbMaxSlippage.DropDownOpen = false;
            cmbMaxSlippage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            cmbMaxSlippage.ForeColor = System.Drawing.Color.Gainsboro;
            cmbMaxSlippage.HasSubItems = false;
            cmbMaxSlippage.HighlightSelectedItem = true;
            cmbMaxSlippage.IsError = false;
            cmbMaxSlippage.IsSelected = false;
            cmbMaxSlippage.Location = new System.Drawing.Point(185, 63);
            cmbMaxSlippage.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            cmbMaxSlippage.Name = "cmbMaxSlippage";
            cmbMaxSlippage.Renderer = null;
            cmbMaxSlippage.SelectedItem = null;
            cmbMaxSlippage.Size = new System.Drawing.Size(125, 24);
            cmbMaxSlippage.StyleOption = ThemeStyleOption.StyleOptionFour;
            cmbMaxSlippage.TabIndex = 84;
            cmbMaxSlippage.UseVisualStyleBackColor = false;
            // 
            // lblInfoMaxSlippage
            // 
            lblInfoMaxSlippage.Dock = System.Windows.Forms.DockStyle.Fill;
            lblInfoMaxSlippage.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblInfoMaxSlippage.FontWeighting = swLabel.FontWeight.Semibold;
            lblInfoMaxSlippage.HideInPrivacyMode = false;
            lblInfoMaxSlippage.InfoText = null;
            lblInfoMaxSlippage.LabelType = CustomControls.swLabel.Type.DMASub;
            lblInfoMaxSlippage.Location = new System.Drawing.Point(24, 60);
            lblInfoMaxSlippage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblInfoMaxSlippage.Name = "lblInfoMaxSlippage";
            lblInfoMaxSlippage.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            lblInfoMaxSlippage.PrivacyModeReplacementText = "***";
            lblInfoMaxSlippage.Size = new System.Drawing.Size(153, 30);
            lblInfoMaxSlippage.TabIndex = 80;
            lblInfoMaxSlippage.Text = "Max Slippage";
            lblInfoMaxSlippage.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            lblInfoMaxSlippage.WidgetLabelFontSize = 15F;
            // 
            // lblInfoOrderType
            // 
            lblInfoOrderType.Dock = System.Windows.Forms.DockStyle.Fill;
            lblInfoOrderType.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblInfoOrderType.FontWeighting = swLabel.FontWeight.Semibold;
            lblInfoOrderType.HideInPrivacyMode = false;
            lblInfoOrderType.InfoText = null;
            lblInfoOrderType.LabelType = CustomControls.swLabel.Type.DMASub;
            lblInfoOrderType.Location = new System.Drawing.Point(24, 30);
            lblInfoOrderType.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblInfoOrderType.Name = "lblInfoOrderType";
            lblInfoOrderType.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            lblInfoOrderType.PrivacyModeReplacementText = "***";
            lblInfoOrderType.Size = new System.Drawing.Size(153, 30);
            lblInfoOrderType.TabIndex = 79;
            lblInfoOrderType.Text = "Order Type";
            lblInfoOrderType.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            lblInfoOrderType.WidgetLabelFontSize = 15F;
            // 
            // pnlWouldFill
            // 
            pnlWouldFill.Controls.Add(lblInfoWouldFill);
            pnlWouldFill.Controls.Add(tglWouldFill);
            pnlWouldFill.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlWouldFill.Location = new System.Drawing.Point(24, 123);
            pnlWouldFill.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlWouldFill.Name = "pnlWouldFill";
            pnlWouldFill.Size = new System.Drawing.Size(153, 24);
            pnlWouldFill.TabIndex = 129;
            // 
            // lblInfoWouldFill
            // 
            lblInfoWouldFill.Dock = System.Windows.Forms.DockStyle.Fill;
            lblInfoWouldFill.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            lblInfoWouldFill.FontWeighting = swLabel.FontWeight.Semibold;
            lblInfoWouldFill.HideInPrivacyMode = false;
            lblInfoWouldFill.InfoText = null;
            lblInfoWouldFill.LabelType = CustomControls.swLabel.Type.DMASub;
            lblInfoWouldFill.Location = new System.Drawing.Point(0, 0);
            lblInfoWouldFill.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblInfoWouldFill.Name = "lblInfoWouldFill";
            lblInfoWouldFill.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            lblInfoWouldFill.PrivacyModeReplacementText = "***";
            lblInfoWouldFill.Size = new System.Drawing.Size(115, 24);
            lblInfoWouldFill.TabIndex = 81;
            lblInfoWouldFill.Text = "Would Fill";
            lblInfoWouldFill.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            lblInfoWouldFill.WidgetLabelFontSize = 15F;
            // 
            // tglWouldFill
            // 
            tglWouldFill.Alignment = System.Drawing.ContentAlignment.MiddleRight;
            tglWouldFill.Checked = false;
            tglWouldFill.Dock = System.Windows.Forms.DockStyle.Right;
            tglWouldFill.Location = new System.Drawing.Point(115, 0);
            tglWouldFill.Name = "tglWouldFill";
            tglWouldFill.Size = new System.Drawing.Size(38, 24);
            tglWouldFill.TabIndex = 82;
            tglWouldFill.Text = null;
            tglWouldFill.CheckedChanged += tglWouldFill_CheckedChanged;
            // 
            // ucPOV
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tpnlOptions);
            Controls.Add(tpnlPOV);
            Font = new System.Drawing.Font("Segoe UI", 9F);
            Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            Name = "ucPOV";
            Size = new System.Drawing.Size(334, 325);
            tpnlPOV.ResumeLayout(false);
            tpnlOptions.ResumeLayout(false);
            panel3.ResumeLayout(false);
            panel1.ResumeLayout(false);
            pnlWouldFill.ResumeLayout(false);
            ResumeLayout(false);

        }
    }
}
