namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    partial class ucAdaptiveChase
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.tpnlAdaptiveChase = new System.Windows.Forms.TableLayoutPanel();
            this.lblLockoutPeriodEdit = new swEditLabel();
            this.pnlLockout = new System.Windows.Forms.Panel();
            this.lblLockoutPeriod = new Sandwich.CustomControls.swInfoLabel();
            this.tglLockout = new Sandwich.CustomControls.swToggle();
            this.nvcWouldFill = new Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl();
            this.cmbAlgoStategy = new Sandwich.CustomControls.swDropDownMenu();
            this.btnAdvanced = new Sandwich.CustomControls.swGradientButton();
            this.tpnlAdvanced = new System.Windows.Forms.TableLayoutPanel();
            this.lblMaxOrderSize = new swEditLabel();
            this.lblMinOrderSize = new swEditLabel();
            this.lblOrderbookLevel = new swEditLabel();
            this.cmbMaxClipSize = new Sandwich.CustomControls.swDropDownMenu();
            this.cmbMinClipSize = new Sandwich.CustomControls.swDropDownMenu();
            this.cmbOrderbookLevel = new Sandwich.CustomControls.swDropDownMenu();
            this.lblInfoMaxClipSize = new Sandwich.CustomControls.swInfoLabel();
            this.lblInfoMinClipSize = new Sandwich.CustomControls.swInfoLabel();
            this.lblInfoOrderbookLevel = new Sandwich.CustomControls.swInfoLabel();
            this.lblInfoAlgoStrategy = new Sandwich.CustomControls.swInfoLabel();
            this.pnlPriceLimit = new System.Windows.Forms.Panel();
            this.lblInfoPriceLimit = new Sandwich.CustomControls.swInfoLabel();
            this.tglPriceLimit = new Sandwich.CustomControls.swToggle();
            this.nvcPriceLimit = new Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl();
            this.pnlReduceOnly = new System.Windows.Forms.Panel();
            this.lblReduceOnly = new Sandwich.CustomControls.swInfoLabel();
            this.tglReduceOnly = new Sandwich.CustomControls.swToggle();
            this.pnlPostOnly = new System.Windows.Forms.Panel();
            this.lblInfoPostOnly = new Sandwich.CustomControls.swInfoLabel();
            this.tglPostOnly = new Sandwich.CustomControls.swToggle();
            this.pnlWouldFill = new System.Windows.Forms.Panel();
            this.lblInfoWouldFill = new Sandwich.CustomControls.swInfoLabel();
            this.tglWouldFill = new Sandwich.CustomControls.swToggle();
            this.tpnlAdaptiveChase.SuspendLayout();
            this.pnlLockout.SuspendLayout();
            this.tpnlAdvanced.SuspendLayout();
            this.pnlPriceLimit.SuspendLayout();
            this.pnlReduceOnly.SuspendLayout();
            this.pnlPostOnly.SuspendLayout();
            this.pnlWouldFill.SuspendLayout();
            this.SuspendLayout();
            // 
            // tpnlAdaptiveChase
            // 
            this.tpnlAdaptiveChase.ColumnCount = 2;
            this.tpnlAdaptiveChase.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlAdaptiveChase.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlAdaptiveChase.Controls.Add(this.lblLockoutPeriodEdit, 1, 3);
            this.tpnlAdaptiveChase.Controls.Add(this.pnlLockout, 0, 3);
            this.tpnlAdaptiveChase.Controls.Add(this.nvcWouldFill, 1, 2);
            this.tpnlAdaptiveChase.Controls.Add(this.cmbAlgoStategy, 1, 0);
            this.tpnlAdaptiveChase.Controls.Add(this.btnAdvanced, 0, 6);
            this.tpnlAdaptiveChase.Controls.Add(this.lblInfoAlgoStrategy, 0, 0);
            this.tpnlAdaptiveChase.Controls.Add(this.pnlPriceLimit, 0, 1);
            this.tpnlAdaptiveChase.Controls.Add(this.nvcPriceLimit, 1, 1);
            this.tpnlAdaptiveChase.Controls.Add(this.pnlReduceOnly, 0, 5);
            this.tpnlAdaptiveChase.Controls.Add(this.pnlPostOnly, 0, 4);
            this.tpnlAdaptiveChase.Controls.Add(this.pnlWouldFill, 0, 2);
            this.tpnlAdaptiveChase.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlAdaptiveChase.Location = new System.Drawing.Point(0, 0);
            this.tpnlAdaptiveChase.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.tpnlAdaptiveChase.Name = "tpnlAdaptiveChase";
            this.tpnlAdaptiveChase.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.tpnlAdaptiveChase.RowCount = 8;
            this.tpnlAdaptiveChase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tpnlAdaptiveChase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlAdaptiveChase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlAdaptiveChase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlAdaptiveChase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlAdaptiveChase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlAdaptiveChase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlAdaptiveChase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlAdaptiveChase.Size = new System.Drawing.Size(334, 215);
            this.tpnlAdaptiveChase.TabIndex = 112;
            // 
            // lblLockoutPeriodEdit
            // 
            this.lblLockoutPeriodEdit.AlwaysShowPencil = true;
            this.lblLockoutPeriodEdit.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblLockoutPeriodEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLockoutPeriodEdit.Enabled = false;
            this.lblLockoutPeriodEdit.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblLockoutPeriodEdit.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblLockoutPeriodEdit.HideInPrivacyMode = false;
            this.lblLockoutPeriodEdit.LabelType = Sandwich.CustomControls.swLabel.Type.DMATitle;
            this.lblLockoutPeriodEdit.Location = new System.Drawing.Point(171, 92);
            this.lblLockoutPeriodEdit.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLockoutPeriodEdit.Name = "lblLockoutPeriodEdit";
            this.lblLockoutPeriodEdit.PrivacyModeReplacementText = "***";
            this.lblLockoutPeriodEdit.Size = new System.Drawing.Size(139, 30);
            this.lblLockoutPeriodEdit.TabIndex = 135;
            this.lblLockoutPeriodEdit.Text = "5s";
            this.lblLockoutPeriodEdit.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblLockoutPeriodEdit.WidgetLabelFontSize = 15F;
            this.lblLockoutPeriodEdit.Click += new System.EventHandler(this.lblLockoutPeriodEdit_Click);
            // 
            // pnlLockout
            // 
            this.pnlLockout.Controls.Add(this.lblLockoutPeriod);
            this.pnlLockout.Controls.Add(this.tglLockout);
            this.pnlLockout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlLockout.Location = new System.Drawing.Point(24, 95);
            this.pnlLockout.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlLockout.Name = "pnlLockout";
            this.pnlLockout.Size = new System.Drawing.Size(139, 24);
            this.pnlLockout.TabIndex = 134;
            // 
            // lblLockoutPeriod
            // 
            this.lblLockoutPeriod.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLockoutPeriod.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblLockoutPeriod.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblLockoutPeriod.HideInPrivacyMode = false;
            this.lblLockoutPeriod.InfoText = null;
            this.lblLockoutPeriod.LabelType = Sandwich.CustomControls.swLabel.Type.DMASub;
            this.lblLockoutPeriod.Location = new System.Drawing.Point(0, 0);
            this.lblLockoutPeriod.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLockoutPeriod.Name = "lblLockoutPeriod";
            this.lblLockoutPeriod.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.lblLockoutPeriod.PrivacyModeReplacementText = "***";
            this.lblLockoutPeriod.Size = new System.Drawing.Size(101, 24);
            this.lblLockoutPeriod.TabIndex = 81;
            this.lblLockoutPeriod.Text = "Lockout Period";
            this.lblLockoutPeriod.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblLockoutPeriod.WidgetLabelFontSize = 15F;
            // 
            // tglLockout
            // 
            this.tglLockout.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.tglLockout.Checked = false;
            this.tglLockout.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglLockout.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.tglLockout.Location = new System.Drawing.Point(101, 0);
            this.tglLockout.Margin = new System.Windows.Forms.Padding(0);
            this.tglLockout.Name = "tglLockout";
            this.tglLockout.Size = new System.Drawing.Size(38, 24);
            this.tglLockout.TabIndex = 118;
            this.tglLockout.Text = null;
            this.tglLockout.CheckedChanged += new System.EventHandler(this.tglLockout_CheckedChanged);
            // 
            // nvcWouldFill
            // 
            this.nvcWouldFill.AllowZeroValue = false;
            this.nvcWouldFill.BackColor = System.Drawing.Color.Transparent;
            this.nvcWouldFill.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.nvcWouldFill.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.nvcWouldFill.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F);
            this.nvcWouldFill.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcWouldFill.Enabled = false;
            this.nvcWouldFill.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.nvcWouldFill.HideOnMouseClickOffControl = false;
            this.nvcWouldFill.HighlightCurrency = false;
            this.nvcWouldFill.HighlightOnFocus = true;
            this.nvcWouldFill.IncrementDecrementWidth = 20;
            this.nvcWouldFill.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
            this.nvcWouldFill.IsApproxomateValue = false;
            this.nvcWouldFill.IsDefaultQuantityUnit = false;
            this.nvcWouldFill.IsEditData = false;
            this.nvcWouldFill.Location = new System.Drawing.Point(171, 65);
            this.nvcWouldFill.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.nvcWouldFill.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
            this.nvcWouldFill.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcWouldFill.Name = "nvcWouldFill";
            this.nvcWouldFill.Padding = new System.Windows.Forms.Padding(1);
            this.nvcWouldFill.PaddingFillColour = System.Drawing.Color.Silver;
            this.nvcWouldFill.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcWouldFill.SelectedCurrency = null;
            this.nvcWouldFill.SetMinQuantityOnValidationFailed = false;
            this.nvcWouldFill.ShowAcceptButton = false;
            this.nvcWouldFill.ShowIncrementButtons = true;
            this.nvcWouldFill.Size = new System.Drawing.Size(139, 24);
            this.nvcWouldFill.TabIndex = 131;
            this.nvcWouldFill.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcWouldFill.TextBoxFont = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            this.nvcWouldFill.ValidateOnValueChange = false;
            this.nvcWouldFill.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcWouldFill.ValueSelectionWidgetEnabled = false;
            this.nvcWouldFill.NumericValueType = MITEVEX.Models.EngineModels.NumericValueType.Price;
            // 
            // cmbAlgoStategy
            // 
            this.cmbAlgoStategy.AllowEmptyDropDownOpen = false;
            this.cmbAlgoStategy.AllowSingleItemDrop = true;
            this.cmbAlgoStategy.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.cmbAlgoStategy.DisplayMember = null;
            this.cmbAlgoStategy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmbAlgoStategy.DropDownOpen = false;
            this.cmbAlgoStategy.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbAlgoStategy.ForeColor = System.Drawing.Color.Gainsboro;
            this.cmbAlgoStategy.HasSubItems = false;
            this.cmbAlgoStategy.HighlightSelectedItem = true;
            this.cmbAlgoStategy.IsError = false;
            this.cmbAlgoStategy.IsSelected = false;
            this.cmbAlgoStategy.Location = new System.Drawing.Point(171, 3);
            this.cmbAlgoStategy.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cmbAlgoStategy.Name = "cmbAlgoStategy";
            this.cmbAlgoStategy.Renderer = null;
            this.cmbAlgoStategy.SelectedItem = null;
            this.cmbAlgoStategy.Size = new System.Drawing.Size(139, 26);
            this.cmbAlgoStategy.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.cmbAlgoStategy.TabIndex = 129;
            this.cmbAlgoStategy.UseVisualStyleBackColor = false;
            this.cmbAlgoStategy.SelectedItemChanged += new System.EventHandler(this.cmbAlgoStategy_SelectedItemChanged);
            // 
            // btnAdvanced
            // 
            this.tpnlAdaptiveChase.SetColumnSpan(this.btnAdvanced, 2);
            this.btnAdvanced.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnAdvanced.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdvanced.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.btnAdvanced.FontStyle = System.Drawing.FontStyle.Bold;
            this.btnAdvanced.HideableControl = this.tpnlAdvanced;
            this.btnAdvanced.Image = null;
            this.btnAdvanced.ImageDisabled = null;
            this.btnAdvanced.LineAlignment = System.Windows.Forms.VisualStyles.VerticalAlignment.Bottom;
            this.btnAdvanced.Location = new System.Drawing.Point(24, 185);
            this.btnAdvanced.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnAdvanced.Name = "btnAdvanced";
            this.btnAdvanced.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.btnAdvanced.ShowBorder = false;
            this.btnAdvanced.Size = new System.Drawing.Size(286, 24);
            this.btnAdvanced.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.btnAdvanced.TabIndex = 128;
            this.btnAdvanced.Text = "Advanced Parameters";
            this.btnAdvanced.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAdvanced.UseVisualStyleBackColor = true;
            this.btnAdvanced.Click += new System.EventHandler(this.btnAdvanced_Click);
            // 
            // tpnlAdvanced
            // 
            this.tpnlAdvanced.ColumnCount = 2;
            this.tpnlAdvanced.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.tpnlAdvanced.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlAdvanced.Controls.Add(this.lblMaxOrderSize, 1, 5);
            this.tpnlAdvanced.Controls.Add(this.lblMinOrderSize, 1, 3);
            this.tpnlAdvanced.Controls.Add(this.lblOrderbookLevel, 1, 1);
            this.tpnlAdvanced.Controls.Add(this.cmbMaxClipSize, 0, 5);
            this.tpnlAdvanced.Controls.Add(this.cmbMinClipSize, 0, 3);
            this.tpnlAdvanced.Controls.Add(this.cmbOrderbookLevel, 0, 1);
            this.tpnlAdvanced.Controls.Add(this.lblInfoMaxClipSize, 0, 4);
            this.tpnlAdvanced.Controls.Add(this.lblInfoMinClipSize, 0, 2);
            this.tpnlAdvanced.Controls.Add(this.lblInfoOrderbookLevel, 0, 0);
            this.tpnlAdvanced.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlAdvanced.Location = new System.Drawing.Point(0, 215);
            this.tpnlAdvanced.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.tpnlAdvanced.Name = "tpnlAdvanced";
            this.tpnlAdvanced.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.tpnlAdvanced.RowCount = 7;
            this.tpnlAdvanced.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlAdvanced.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tpnlAdvanced.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlAdvanced.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tpnlAdvanced.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlAdvanced.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tpnlAdvanced.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tpnlAdvanced.Size = new System.Drawing.Size(334, 156);
            this.tpnlAdvanced.TabIndex = 113;
            this.tpnlAdvanced.Visible = false;
            // 
            // lblMaxOrderSize
            // 
            this.lblMaxOrderSize.AlwaysShowPencil = true;
            this.lblMaxOrderSize.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblMaxOrderSize.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMaxOrderSize.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblMaxOrderSize.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblMaxOrderSize.HideInPrivacyMode = false;
            this.lblMaxOrderSize.LabelType = Sandwich.CustomControls.swLabel.Type.DMATitle;
            this.lblMaxOrderSize.Location = new System.Drawing.Point(144, 124);
            this.lblMaxOrderSize.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblMaxOrderSize.Name = "lblMaxOrderSize";
            this.lblMaxOrderSize.PrivacyModeReplacementText = "***";
            this.lblMaxOrderSize.Size = new System.Drawing.Size(166, 32);
            this.lblMaxOrderSize.TabIndex = 135;
            this.lblMaxOrderSize.Text = "≈0USD";
            this.lblMaxOrderSize.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblMaxOrderSize.WidgetLabelFontSize = 15F;
            this.lblMaxOrderSize.Click += new System.EventHandler(this.lblMaxOrderSize_Click);
            // 
            // lblMinOrderSize
            // 
            this.lblMinOrderSize.AlwaysShowPencil = true;
            this.lblMinOrderSize.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblMinOrderSize.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMinOrderSize.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblMinOrderSize.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblMinOrderSize.HideInPrivacyMode = false;
            this.lblMinOrderSize.LabelType = Sandwich.CustomControls.swLabel.Type.DMATitle;
            this.lblMinOrderSize.Location = new System.Drawing.Point(144, 72);
            this.lblMinOrderSize.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblMinOrderSize.Name = "lblMinOrderSize";
            this.lblMinOrderSize.PrivacyModeReplacementText = "***";
            this.lblMinOrderSize.Size = new System.Drawing.Size(166, 32);
            this.lblMinOrderSize.TabIndex = 134;
            this.lblMinOrderSize.Text = "≈0USD";
            this.lblMinOrderSize.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblMinOrderSize.WidgetLabelFontSize = 15F;
            this.lblMinOrderSize.Click += new System.EventHandler(this.lblMinOrderSize_Click);
            // 
            // lblOrderbookLevel
            // 
            this.lblOrderbookLevel.AlwaysShowPencil = true;
            this.lblOrderbookLevel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblOrderbookLevel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblOrderbookLevel.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblOrderbookLevel.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblOrderbookLevel.HideInPrivacyMode = false;
            this.lblOrderbookLevel.LabelType = Sandwich.CustomControls.swLabel.Type.DMATitle;
            this.lblOrderbookLevel.Location = new System.Drawing.Point(144, 20);
            this.lblOrderbookLevel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblOrderbookLevel.Name = "lblOrderbookLevel";
            this.lblOrderbookLevel.PrivacyModeReplacementText = "***";
            this.lblOrderbookLevel.Size = new System.Drawing.Size(166, 32);
            this.lblOrderbookLevel.TabIndex = 133;
            this.lblOrderbookLevel.Text = "≈0USD";
            this.lblOrderbookLevel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblOrderbookLevel.WidgetLabelFontSize = 15F;
            this.lblOrderbookLevel.Click += new System.EventHandler(this.lblOrderbookLevel_Click);
            // 
            // cmbMaxClipSize
            // 
            this.cmbMaxClipSize.AllowEmptyDropDownOpen = false;
            this.cmbMaxClipSize.AllowSingleItemDrop = true;
            this.cmbMaxClipSize.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.cmbMaxClipSize.DisplayMember = null;
            this.cmbMaxClipSize.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmbMaxClipSize.DropDownOpen = false;
            this.cmbMaxClipSize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbMaxClipSize.ForeColor = System.Drawing.Color.Gainsboro;
            this.cmbMaxClipSize.HasSubItems = false;
            this.cmbMaxClipSize.HighlightSelectedItem = true;
            this.cmbMaxClipSize.IsError = false;
            this.cmbMaxClipSize.IsSelected = false;
            this.cmbMaxClipSize.Location = new System.Drawing.Point(24, 127);
            this.cmbMaxClipSize.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cmbMaxClipSize.Name = "cmbMaxClipSize";
            this.cmbMaxClipSize.Renderer = null;
            this.cmbMaxClipSize.SelectedItem = null;
            this.cmbMaxClipSize.Size = new System.Drawing.Size(112, 26);
            this.cmbMaxClipSize.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.cmbMaxClipSize.TabIndex = 132;
            this.cmbMaxClipSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cmbMaxClipSize.UseVisualStyleBackColor = false;
            this.cmbMaxClipSize.SelectedItemChanged += new System.EventHandler(this.cmbMaxClipSize_SelectedItemChanged);
            // 
            // cmbMinClipSize
            // 
            this.cmbMinClipSize.AllowEmptyDropDownOpen = false;
            this.cmbMinClipSize.AllowSingleItemDrop = true;
            this.cmbMinClipSize.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.cmbMinClipSize.DisplayMember = null;
            this.cmbMinClipSize.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmbMinClipSize.DropDownOpen = false;
            this.cmbMinClipSize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbMinClipSize.ForeColor = System.Drawing.Color.Gainsboro;
            this.cmbMinClipSize.HasSubItems = false;
            this.cmbMinClipSize.HighlightSelectedItem = true;
            this.cmbMinClipSize.IsError = false;
            this.cmbMinClipSize.IsSelected = false;
            this.cmbMinClipSize.Location = new System.Drawing.Point(24, 75);
            this.cmbMinClipSize.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cmbMinClipSize.Name = "cmbMinClipSize";
            this.cmbMinClipSize.Renderer = null;
            this.cmbMinClipSize.SelectedItem = null;
            this.cmbMinClipSize.Size = new System.Drawing.Size(112, 26);
            this.cmbMinClipSize.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.cmbMinClipSize.TabIndex = 131;
            this.cmbMinClipSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cmbMinClipSize.UseVisualStyleBackColor = false;
            this.cmbMinClipSize.SelectedItemChanged += new System.EventHandler(this.cmbMinClipSize_SelectedItemChanged);
            // 
            // cmbOrderbookLevel
            // 
            this.cmbOrderbookLevel.AllowEmptyDropDownOpen = false;
            this.cmbOrderbookLevel.AllowSingleItemDrop = true;
            this.cmbOrderbookLevel.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.cmbOrderbookLevel.DisplayMember = null;
            this.cmbOrderbookLevel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmbOrderbookLevel.DropDownOpen = false;
            this.cmbOrderbookLevel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbOrderbookLevel.ForeColor = System.Drawing.Color.Gainsboro;
            this.cmbOrderbookLevel.HasSubItems = false;
            this.cmbOrderbookLevel.HighlightSelectedItem = true;
            this.cmbOrderbookLevel.IsError = false;
            this.cmbOrderbookLevel.IsSelected = false;
            this.cmbOrderbookLevel.Location = new System.Drawing.Point(24, 23);
            this.cmbOrderbookLevel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cmbOrderbookLevel.Name = "cmbOrderbookLevel";
            this.cmbOrderbookLevel.Renderer = null;
            this.cmbOrderbookLevel.SelectedItem = null;
            this.cmbOrderbookLevel.Size = new System.Drawing.Size(112, 26);
            this.cmbOrderbookLevel.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.cmbOrderbookLevel.TabIndex = 130;
            this.cmbOrderbookLevel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cmbOrderbookLevel.UseVisualStyleBackColor = false;
            this.cmbOrderbookLevel.SelectedItemChanged += new System.EventHandler(this.cmbOrderbookLevel_SelectedItemChanged);
            // 
            // lblInfoMaxClipSize
            // 
            this.lblInfoMaxClipSize.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoMaxClipSize.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblInfoMaxClipSize.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoMaxClipSize.HideInPrivacyMode = false;
            this.lblInfoMaxClipSize.InfoText = null;
            this.lblInfoMaxClipSize.LabelType = Sandwich.CustomControls.swLabel.Type.DMASub;
            this.lblInfoMaxClipSize.Location = new System.Drawing.Point(20, 104);
            this.lblInfoMaxClipSize.Margin = new System.Windows.Forms.Padding(0);
            this.lblInfoMaxClipSize.Name = "lblInfoMaxClipSize";
            this.lblInfoMaxClipSize.PrivacyModeReplacementText = "***";
            this.lblInfoMaxClipSize.Size = new System.Drawing.Size(120, 20);
            this.lblInfoMaxClipSize.TabIndex = 110;
            this.lblInfoMaxClipSize.Text = "Max Clip Size";
            this.lblInfoMaxClipSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoMaxClipSize.WidgetLabelFontSize = 15F;
            // 
            // lblInfoMinClipSize
            // 
            this.lblInfoMinClipSize.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoMinClipSize.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblInfoMinClipSize.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoMinClipSize.HideInPrivacyMode = false;
            this.lblInfoMinClipSize.InfoText = null;
            this.lblInfoMinClipSize.LabelType = Sandwich.CustomControls.swLabel.Type.DMASub;
            this.lblInfoMinClipSize.Location = new System.Drawing.Point(20, 52);
            this.lblInfoMinClipSize.Margin = new System.Windows.Forms.Padding(0);
            this.lblInfoMinClipSize.Name = "lblInfoMinClipSize";
            this.lblInfoMinClipSize.PrivacyModeReplacementText = "***";
            this.lblInfoMinClipSize.Size = new System.Drawing.Size(120, 20);
            this.lblInfoMinClipSize.TabIndex = 109;
            this.lblInfoMinClipSize.Text = "Min Clip Size";
            this.lblInfoMinClipSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoMinClipSize.WidgetLabelFontSize = 15F;
            // 
            // lblInfoOrderbookLevel
            // 
            this.tpnlAdvanced.SetColumnSpan(this.lblInfoOrderbookLevel, 2);
            this.lblInfoOrderbookLevel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoOrderbookLevel.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblInfoOrderbookLevel.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoOrderbookLevel.HideInPrivacyMode = false;
            this.lblInfoOrderbookLevel.InfoText = null;
            this.lblInfoOrderbookLevel.LabelType = Sandwich.CustomControls.swLabel.Type.DMASub;
            this.lblInfoOrderbookLevel.Location = new System.Drawing.Point(20, 0);
            this.lblInfoOrderbookLevel.Margin = new System.Windows.Forms.Padding(0);
            this.lblInfoOrderbookLevel.Name = "lblInfoOrderbookLevel";
            this.lblInfoOrderbookLevel.PrivacyModeReplacementText = "***";
            this.lblInfoOrderbookLevel.Size = new System.Drawing.Size(294, 20);
            this.lblInfoOrderbookLevel.TabIndex = 108;
            this.lblInfoOrderbookLevel.Text = "Reference Price / Chase Distance";
            this.lblInfoOrderbookLevel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoOrderbookLevel.WidgetLabelFontSize = 15F;
            // 
            // lblInfoAlgoStrategy
            // 
            this.lblInfoAlgoStrategy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoAlgoStrategy.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblInfoAlgoStrategy.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoAlgoStrategy.HideInPrivacyMode = false;
            this.lblInfoAlgoStrategy.InfoText = null;
            this.lblInfoAlgoStrategy.LabelType = Sandwich.CustomControls.swLabel.Type.DMATitle;
            this.lblInfoAlgoStrategy.Location = new System.Drawing.Point(20, 0);
            this.lblInfoAlgoStrategy.Margin = new System.Windows.Forms.Padding(0);
            this.lblInfoAlgoStrategy.Name = "lblInfoAlgoStrategy";
            this.lblInfoAlgoStrategy.PrivacyModeReplacementText = "***";
            this.lblInfoAlgoStrategy.Size = new System.Drawing.Size(147, 32);
            this.lblInfoAlgoStrategy.TabIndex = 127;
            this.lblInfoAlgoStrategy.Text = "Algo Strategy";
            this.lblInfoAlgoStrategy.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoAlgoStrategy.WidgetLabelFontSize = 15F;
            // 
            // pnlPriceLimit
            // 
            this.pnlPriceLimit.Controls.Add(this.lblInfoPriceLimit);
            this.pnlPriceLimit.Controls.Add(this.tglPriceLimit);
            this.pnlPriceLimit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlPriceLimit.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.pnlPriceLimit.Location = new System.Drawing.Point(24, 35);
            this.pnlPriceLimit.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlPriceLimit.Name = "pnlPriceLimit";
            this.pnlPriceLimit.Size = new System.Drawing.Size(139, 24);
            this.pnlPriceLimit.TabIndex = 120;
            // 
            // lblInfoPriceLimit
            // 
            this.lblInfoPriceLimit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoPriceLimit.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblInfoPriceLimit.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoPriceLimit.HideInPrivacyMode = false;
            this.lblInfoPriceLimit.InfoText = null;
            this.lblInfoPriceLimit.LabelType = Sandwich.CustomControls.swLabel.Type.DMASub;
            this.lblInfoPriceLimit.Location = new System.Drawing.Point(0, 0);
            this.lblInfoPriceLimit.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInfoPriceLimit.Name = "lblInfoPriceLimit";
            this.lblInfoPriceLimit.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.lblInfoPriceLimit.PrivacyModeReplacementText = "***";
            this.lblInfoPriceLimit.Size = new System.Drawing.Size(101, 24);
            this.lblInfoPriceLimit.TabIndex = 80;
            this.lblInfoPriceLimit.Text = "Price Limit";
            this.lblInfoPriceLimit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoPriceLimit.WidgetLabelFontSize = 15F;
            // 
            // tglPriceLimit
            // 
            this.tglPriceLimit.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.tglPriceLimit.Checked = false;
            this.tglPriceLimit.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglPriceLimit.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.tglPriceLimit.Location = new System.Drawing.Point(101, 0);
            this.tglPriceLimit.Margin = new System.Windows.Forms.Padding(0);
            this.tglPriceLimit.Name = "tglPriceLimit";
            this.tglPriceLimit.Size = new System.Drawing.Size(38, 24);
            this.tglPriceLimit.TabIndex = 117;
            this.tglPriceLimit.Text = null;
            this.tglPriceLimit.CheckedChanged += new System.EventHandler(this.tglPriceLimit_CheckedChanged);
            // 
            // nvcPriceLimit
            // 
            this.nvcPriceLimit.AllowZeroValue = false;
            this.nvcPriceLimit.BackColor = System.Drawing.Color.Transparent;
            this.nvcPriceLimit.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.nvcPriceLimit.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.nvcPriceLimit.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F);
            this.nvcPriceLimit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcPriceLimit.Enabled = false;
            this.nvcPriceLimit.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.nvcPriceLimit.HideOnMouseClickOffControl = false;
            this.nvcPriceLimit.HighlightCurrency = false;
            this.nvcPriceLimit.HighlightOnFocus = true;
            this.nvcPriceLimit.IncrementDecrementWidth = 20;
            this.nvcPriceLimit.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
            this.nvcPriceLimit.IsApproxomateValue = false;
            this.nvcPriceLimit.IsDefaultQuantityUnit = false;
            this.nvcPriceLimit.IsEditData = false;
            this.nvcPriceLimit.Location = new System.Drawing.Point(171, 35);
            this.nvcPriceLimit.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.nvcPriceLimit.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
            this.nvcPriceLimit.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcPriceLimit.Name = "nvcPriceLimit";
            this.nvcPriceLimit.Padding = new System.Windows.Forms.Padding(1);
            this.nvcPriceLimit.PaddingFillColour = System.Drawing.Color.Silver;
            this.nvcPriceLimit.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcPriceLimit.SelectedCurrency = null;
            this.nvcPriceLimit.SetMinQuantityOnValidationFailed = false;
            this.nvcPriceLimit.ShowAcceptButton = false;
            this.nvcPriceLimit.ShowIncrementButtons = true;
            this.nvcPriceLimit.Size = new System.Drawing.Size(139, 24);
            this.nvcPriceLimit.TabIndex = 121;
            this.nvcPriceLimit.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcPriceLimit.TextBoxFont = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            this.nvcPriceLimit.ValidateOnValueChange = false;
            this.nvcPriceLimit.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcPriceLimit.ValueSelectionWidgetEnabled = false;
            this.nvcPriceLimit.NumericValueType = MITEVEX.Models.EngineModels.NumericValueType.Price;
            // 
            // pnlReduceOnly
            // 
            this.pnlReduceOnly.Controls.Add(this.lblReduceOnly);
            this.pnlReduceOnly.Controls.Add(this.tglReduceOnly);
            this.pnlReduceOnly.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlReduceOnly.Location = new System.Drawing.Point(24, 155);
            this.pnlReduceOnly.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlReduceOnly.Name = "pnlReduceOnly";
            this.pnlReduceOnly.Size = new System.Drawing.Size(139, 24);
            this.pnlReduceOnly.TabIndex = 126;
            // 
            // lblReduceOnly
            // 
            this.lblReduceOnly.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblReduceOnly.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblReduceOnly.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblReduceOnly.HideInPrivacyMode = false;
            this.lblReduceOnly.InfoText = null;
            this.lblReduceOnly.LabelType = Sandwich.CustomControls.swLabel.Type.DMASub;
            this.lblReduceOnly.Location = new System.Drawing.Point(0, 0);
            this.lblReduceOnly.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblReduceOnly.Name = "lblReduceOnly";
            this.lblReduceOnly.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.lblReduceOnly.PrivacyModeReplacementText = "***";
            this.lblReduceOnly.Size = new System.Drawing.Size(101, 24);
            this.lblReduceOnly.TabIndex = 80;
            this.lblReduceOnly.Text = "Reduce Only";
            this.lblReduceOnly.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblReduceOnly.WidgetLabelFontSize = 15F;
            // 
            // tglReduceOnly
            // 
            this.tglReduceOnly.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.tglReduceOnly.Checked = false;
            this.tglReduceOnly.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglReduceOnly.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.tglReduceOnly.Location = new System.Drawing.Point(101, 0);
            this.tglReduceOnly.Margin = new System.Windows.Forms.Padding(0);
            this.tglReduceOnly.Name = "tglReduceOnly";
            this.tglReduceOnly.Size = new System.Drawing.Size(38, 24);
            this.tglReduceOnly.TabIndex = 117;
            this.tglReduceOnly.Text = null;
            this.tglReduceOnly.CheckedChanged += new System.EventHandler(this.OnReduceOnlyChanged);
            // 
            // pnlPostOnly
            // 
            this.pnlPostOnly.Controls.Add(this.lblInfoPostOnly);
            this.pnlPostOnly.Controls.Add(this.tglPostOnly);
            this.pnlPostOnly.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlPostOnly.Location = new System.Drawing.Point(24, 125);
            this.pnlPostOnly.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlPostOnly.Name = "pnlPostOnly";
            this.pnlPostOnly.Size = new System.Drawing.Size(139, 24);
            this.pnlPostOnly.TabIndex = 122;
            // 
            // lblInfoPostOnly
            // 
            this.lblInfoPostOnly.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoPostOnly.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblInfoPostOnly.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoPostOnly.HideInPrivacyMode = false;
            this.lblInfoPostOnly.InfoText = null;
            this.lblInfoPostOnly.LabelType = Sandwich.CustomControls.swLabel.Type.DMASub;
            this.lblInfoPostOnly.Location = new System.Drawing.Point(0, 0);
            this.lblInfoPostOnly.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInfoPostOnly.Name = "lblInfoPostOnly";
            this.lblInfoPostOnly.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.lblInfoPostOnly.PrivacyModeReplacementText = "***";
            this.lblInfoPostOnly.Size = new System.Drawing.Size(101, 24);
            this.lblInfoPostOnly.TabIndex = 80;
            this.lblInfoPostOnly.Text = "Post Only";
            this.lblInfoPostOnly.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoPostOnly.WidgetLabelFontSize = 15F;
            // 
            // tglPostOnly
            // 
            this.tglPostOnly.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.tglPostOnly.Checked = false;
            this.tglPostOnly.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglPostOnly.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.tglPostOnly.Location = new System.Drawing.Point(101, 0);
            this.tglPostOnly.Margin = new System.Windows.Forms.Padding(0);
            this.tglPostOnly.Name = "tglPostOnly";
            this.tglPostOnly.Size = new System.Drawing.Size(38, 24);
            this.tglPostOnly.TabIndex = 117;
            this.tglPostOnly.Text = null;
            // 
            // pnlWouldFill
            // 
            this.pnlWouldFill.Controls.Add(this.lblInfoWouldFill);
            this.pnlWouldFill.Controls.Add(this.tglWouldFill);
            this.pnlWouldFill.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlWouldFill.Location = new System.Drawing.Point(24, 65);
            this.pnlWouldFill.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlWouldFill.Name = "pnlWouldFill";
            this.pnlWouldFill.Size = new System.Drawing.Size(139, 24);
            this.pnlWouldFill.TabIndex = 130;
            // 
            // lblInfoWouldFill
            // 
            this.lblInfoWouldFill.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfoWouldFill.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblInfoWouldFill.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoWouldFill.HideInPrivacyMode = false;
            this.lblInfoWouldFill.InfoText = null;
            this.lblInfoWouldFill.LabelType = Sandwich.CustomControls.swLabel.Type.DMASub;
            this.lblInfoWouldFill.Location = new System.Drawing.Point(0, 0);
            this.lblInfoWouldFill.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInfoWouldFill.Name = "lblInfoWouldFill";
            this.lblInfoWouldFill.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.lblInfoWouldFill.PrivacyModeReplacementText = "***";
            this.lblInfoWouldFill.Size = new System.Drawing.Size(101, 24);
            this.lblInfoWouldFill.TabIndex = 81;
            this.lblInfoWouldFill.Text = "Would Fill";
            this.lblInfoWouldFill.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoWouldFill.WidgetLabelFontSize = 15F;
            // 
            // tglWouldFill
            // 
            this.tglWouldFill.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.tglWouldFill.Checked = false;
            this.tglWouldFill.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglWouldFill.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.tglWouldFill.Location = new System.Drawing.Point(101, 0);
            this.tglWouldFill.Margin = new System.Windows.Forms.Padding(0);
            this.tglWouldFill.Name = "tglWouldFill";
            this.tglWouldFill.Size = new System.Drawing.Size(38, 24);
            this.tglWouldFill.TabIndex = 118;
            this.tglWouldFill.Text = null;
            this.tglWouldFill.CheckedChanged += new System.EventHandler(this.tglWouldFill_CheckedChanged);
            // 
            // ucAdaptiveChase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tpnlAdvanced);
            this.Controls.Add(this.tpnlAdaptiveChase);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "ucAdaptiveChase";
            this.Size = new System.Drawing.Size(334, 371);
            this.tpnlAdaptiveChase.ResumeLayout(false);
            this.pnlLockout.ResumeLayout(false);
            this.tpnlAdvanced.ResumeLayout(false);
            this.pnlPriceLimit.ResumeLayout(false);
            this.pnlReduceOnly.ResumeLayout(false);
            this.pnlPostOnly.ResumeLayout(false);
            this.pnlWouldFill.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tpnlAdaptiveChase;
        private Sandwich.CustomControls.swToggle tglPostOnly;
        private System.Windows.Forms.Panel pnlPriceLimit;
        private Sandwich.CustomControls.swInfoLabel lblInfoPriceLimit;
        private Sandwich.CustomControls.swToggle tglPriceLimit;
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl nvcPriceLimit;
        private System.Windows.Forms.Panel pnlPostOnly;
        private Sandwich.CustomControls.swInfoLabel lblInfoPostOnly;
        private System.Windows.Forms.Panel pnlReduceOnly;
        private Sandwich.CustomControls.swInfoLabel lblReduceOnly;
        private Sandwich.CustomControls.swToggle tglReduceOnly;
        private System.Windows.Forms.TableLayoutPanel tpnlAdvanced;
        private Sandwich.CustomControls.swInfoLabel lblInfoAlgoStrategy;
        private Sandwich.CustomControls.swInfoLabel lblInfoMaxClipSize;
        private Sandwich.CustomControls.swInfoLabel lblInfoMinClipSize;
        private Sandwich.CustomControls.swInfoLabel lblInfoOrderbookLevel;
        private Sandwich.CustomControls.swGradientButton btnAdvanced;
        private Sandwich.CustomControls.swDropDownMenu cmbAlgoStategy;
        private Sandwich.CustomControls.swDropDownMenu cmbMinClipSize;
        private Sandwich.CustomControls.swDropDownMenu cmbOrderbookLevel;
        private Sandwich.CustomControls.swDropDownMenu cmbMaxClipSize;
        private swEditLabel lblMaxOrderSize;
        private swEditLabel lblMinOrderSize;
        private swEditLabel lblOrderbookLevel;
        private System.Windows.Forms.Panel pnlWouldFill;
        private Sandwich.CustomControls.swInfoLabel lblInfoWouldFill;
        private Sandwich.CustomControls.swToggle tglWouldFill;
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl nvcWouldFill;
        private System.Windows.Forms.Panel pnlLockout;
        private Sandwich.CustomControls.swInfoLabel lblLockoutPeriod;
        private Sandwich.CustomControls.swToggle tglLockout;
        private swEditLabel lblLockoutPeriodEdit;
    }
}
