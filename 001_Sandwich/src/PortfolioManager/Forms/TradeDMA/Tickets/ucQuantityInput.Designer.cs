namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    partial class ucQuantityInput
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
            this.components = new System.ComponentModel.Container();
            this.lblQuantityErrorUser = new Sandwich.CustomControls.swLabel();
            this.ucUserQuantity = new Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl();
            this.lblQtyErrorExchange = new Sandwich.CustomControls.swLabel();
            this.ucExchangeQuantity = new Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl();
            this.lblHeader = new Sandwich.CustomControls.swInfoLabel();
            this.tpnlQuickQuantity = new System.Windows.Forms.TableLayoutPanel();
            this.btnClear = new Sandwich.CustomControls.swButton();
            this.btnQuantity4 = new Sandwich.CustomControls.swButton();
            this.btnQuantity3 = new Sandwich.CustomControls.swButton();
            this.btnQuantity2 = new Sandwich.CustomControls.swButton();
            this.btnQuantity1 = new Sandwich.CustomControls.swButton();
            this.lblUserCurrency = new Sandwich.CustomControls.swLabel();
            this.pnlQtyErrorExchange = new System.Windows.Forms.Panel();
            this.pnlQtyErrorUser = new System.Windows.Forms.Panel();
            this.pnlExchangeQuantity = new System.Windows.Forms.Panel();
            this.pnlFillPosition = new System.Windows.Forms.Panel();
            this.lblPos2 = new System.Windows.Forms.LinkLabel();
            this.lblPos1 = new System.Windows.Forms.LinkLabel();
            this.lblOpenPosition = new Sandwich.CustomControls.swLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tpnlQuickQuantity.SuspendLayout();
            this.pnlQtyErrorExchange.SuspendLayout();
            this.pnlQtyErrorUser.SuspendLayout();
            this.pnlExchangeQuantity.SuspendLayout();
            this.pnlFillPosition.SuspendLayout();
            this.SuspendLayout();
            //
            // lblQuantityErrorUser
            //
            this.lblQuantityErrorUser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblQuantityErrorUser.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblQuantityErrorUser.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblQuantityErrorUser.HideInPrivacyMode = false;
            this.lblQuantityErrorUser.LabelType = Sandwich.CustomControls.swLabel.Type.DMASub;
            this.lblQuantityErrorUser.Location = new System.Drawing.Point(0, 0);
            this.lblQuantityErrorUser.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblQuantityErrorUser.Name = "lblQuantityErrorUser";
            this.lblQuantityErrorUser.PrivacyModeReplacementText = "***";
            this.lblQuantityErrorUser.Size = new System.Drawing.Size(350, 18);
            this.lblQuantityErrorUser.TabIndex = 21;
            this.lblQuantityErrorUser.Text = "Quantity:";
            this.lblQuantityErrorUser.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblQuantityErrorUser.Visible = false;
            this.lblQuantityErrorUser.WidgetLabelFontSize = 15F;
            //
            // ucUserQuantity
            //
            this.ucUserQuantity.AllowZeroValue = false;
            this.ucUserQuantity.BackColor = System.Drawing.Color.Transparent;
            this.ucUserQuantity.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.ucUserQuantity.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.ucUserQuantity.CurrencyFont = new System.Drawing.Font("Segoe UI Semibold", 9F);
            this.ucUserQuantity.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucUserQuantity.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.ucUserQuantity.HideOnMouseClickOffControl = false;
            this.ucUserQuantity.HighlightCurrency = false;
            this.ucUserQuantity.HighlightOnFocus = true;
            this.ucUserQuantity.IncrementDecrementWidth = 20;
            this.ucUserQuantity.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
            this.ucUserQuantity.IsApproxomateValue = true;
            this.ucUserQuantity.IsDefaultQuantityUnit = false;
            this.ucUserQuantity.IsEditData = false;
            this.ucUserQuantity.Location = new System.Drawing.Point(0, 66);
            this.ucUserQuantity.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.ucUserQuantity.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
            this.ucUserQuantity.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.ucUserQuantity.Name = "ucUserQuantity";
            this.ucUserQuantity.Padding = new System.Windows.Forms.Padding(1);
            this.ucUserQuantity.PaddingFillColour = System.Drawing.Color.Silver;
            this.ucUserQuantity.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.ucUserQuantity.SelectedCurrency = null;
            this.ucUserQuantity.SetMinQuantityOnValidationFailed = false;
            this.ucUserQuantity.ShowAcceptButton = false;
            this.ucUserQuantity.ShowIncrementButtons = true;
            this.ucUserQuantity.Size = new System.Drawing.Size(350, 30);
            this.ucUserQuantity.TabIndex = 70;
            this.ucUserQuantity.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.ucUserQuantity.TextBoxFont = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold);
            this.ucUserQuantity.ValidateOnValueChange = false;
            this.ucUserQuantity.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this.ucUserQuantity.ValueSelectionWidgetEnabled = false;
            this.ucUserQuantity.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.UserCurrency;
            this.ucUserQuantity.CurrencySelectionChanged += new System.EventHandler(this.UcUserQuantity_CurrencySelectionChanged);
            this.ucUserQuantity.TextBoxTextChanged += new System.EventHandler(this.UcUserQuantity_TextBoxTextChanged);
            this.ucUserQuantity.TextBoxEnter += new System.EventHandler(this.ucUserQuantity_TextBoxEnter);
            this.ucUserQuantity.Leave += new System.EventHandler(this.ucUserQuantity_Leave);
            //
            // lblQtyErrorExchange
            //
            this.lblQtyErrorExchange.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblQtyErrorExchange.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblQtyErrorExchange.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblQtyErrorExchange.HideInPrivacyMode = false;
            this.lblQtyErrorExchange.LabelType = Sandwich.CustomControls.swLabel.Type.DMASub;
            this.lblQtyErrorExchange.Location = new System.Drawing.Point(0, 0);
            this.lblQtyErrorExchange.Margin = new System.Windows.Forms.Padding(0);
            this.lblQtyErrorExchange.Name = "lblQtyErrorExchange";
            this.lblQtyErrorExchange.PrivacyModeReplacementText = "***";
            this.lblQtyErrorExchange.Size = new System.Drawing.Size(350, 18);
            this.lblQtyErrorExchange.TabIndex = 21;
            this.lblQtyErrorExchange.Text = "Quantity:";
            this.lblQtyErrorExchange.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblQtyErrorExchange.Visible = false;
            this.lblQtyErrorExchange.WidgetLabelFontSize = 15F;
            //
            // ucExchangeQuantity
            //
            this.ucExchangeQuantity.AllowZeroValue = false;
            this.ucExchangeQuantity.BackColor = System.Drawing.Color.Transparent;
            this.ucExchangeQuantity.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.ucExchangeQuantity.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.ucExchangeQuantity.CurrencyFont = new System.Drawing.Font("Segoe UI Semibold", 9F);
            this.ucExchangeQuantity.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucExchangeQuantity.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.ucExchangeQuantity.HideOnMouseClickOffControl = false;
            this.ucExchangeQuantity.HighlightCurrency = false;
            this.ucExchangeQuantity.HighlightOnFocus = true;
            this.ucExchangeQuantity.IncrementDecrementWidth = 20;
            this.ucExchangeQuantity.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
            this.ucExchangeQuantity.IsApproxomateValue = false;
            this.ucExchangeQuantity.IsDefaultQuantityUnit = true;
            this.ucExchangeQuantity.IsEditData = false;
            this.ucExchangeQuantity.Location = new System.Drawing.Point(0, 18);
            this.ucExchangeQuantity.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.ucExchangeQuantity.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
            this.ucExchangeQuantity.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.ucExchangeQuantity.Name = "ucExchangeQuantity";
            this.ucExchangeQuantity.Padding = new System.Windows.Forms.Padding(1);
            this.ucExchangeQuantity.PaddingFillColour = System.Drawing.Color.Silver;
            this.ucExchangeQuantity.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.ucExchangeQuantity.SelectedCurrency = null;
            this.ucExchangeQuantity.SetMinQuantityOnValidationFailed = false;
            this.ucExchangeQuantity.ShowAcceptButton = false;
            this.ucExchangeQuantity.ShowIncrementButtons = true;
            this.ucExchangeQuantity.Size = new System.Drawing.Size(239, 30);
            this.ucExchangeQuantity.TabIndex = 69;
            this.ucExchangeQuantity.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.ucExchangeQuantity.TextBoxFont = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold);
            this.ucExchangeQuantity.ValidateOnValueChange = false;
            this.ucExchangeQuantity.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this.ucExchangeQuantity.ValueSelectionWidgetEnabled = false;
            this.ucExchangeQuantity.TextBoxTextChanged += new System.EventHandler(this.UcExchangeQuantity_TextBoxTextChanged);
            this.ucExchangeQuantity.TextBoxEnter += new System.EventHandler(this.ucExchangeQuantity_TextBoxEnter);
            //
            // lblHeader
            //
            this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblHeader.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblHeader.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblHeader.HideInPrivacyMode = false;
            this.lblHeader.InfoText = null;
            this.lblHeader.LabelType = Sandwich.CustomControls.swLabel.Type.DMATitle;
            this.lblHeader.Location = new System.Drawing.Point(0, 0);
            this.lblHeader.Margin = new System.Windows.Forms.Padding(0);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.PrivacyModeReplacementText = "***";
            this.lblHeader.Size = new System.Drawing.Size(239, 18);
            this.lblHeader.TabIndex = 10;
            this.lblHeader.Text = "Quantity:";
            this.lblHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblHeader.WidgetLabelFontSize = 15F;
            //
            // tpnlQuickQuantity
            //
            this.tpnlQuickQuantity.ColumnCount = 6;
            this.tpnlQuickQuantity.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 37F));
            this.tpnlQuickQuantity.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tpnlQuickQuantity.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tpnlQuickQuantity.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tpnlQuickQuantity.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tpnlQuickQuantity.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tpnlQuickQuantity.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlQuickQuantity.Controls.Add(this.btnClear, 5, 0);
            this.tpnlQuickQuantity.Controls.Add(this.btnQuantity4, 4, 0);
            this.tpnlQuickQuantity.Controls.Add(this.btnQuantity3, 3, 0);
            this.tpnlQuickQuantity.Controls.Add(this.btnQuantity2, 2, 0);
            this.tpnlQuickQuantity.Controls.Add(this.btnQuantity1, 1, 0);
            this.tpnlQuickQuantity.Controls.Add(this.lblUserCurrency, 0, 0);
            this.tpnlQuickQuantity.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlQuickQuantity.Location = new System.Drawing.Point(0, 114);
            this.tpnlQuickQuantity.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.tpnlQuickQuantity.Name = "tpnlQuickQuantity";
            this.tpnlQuickQuantity.RowCount = 1;
            this.tpnlQuickQuantity.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlQuickQuantity.Size = new System.Drawing.Size(350, 30);
            this.tpnlQuickQuantity.TabIndex = 0;
            this.tpnlQuickQuantity.CellPaint += new System.Windows.Forms.TableLayoutCellPaintEventHandler(this.tpnlQuickQuantity_CellPaint);
            this.tpnlQuickQuantity.Paint += new System.Windows.Forms.PaintEventHandler(this.pnl_Paint);
            //
            // btnClear
            //
            this.btnClear.AutoEllipsis = true;
            this.btnClear.BackColor = System.Drawing.Color.FromArgb(15, 30, 33);
            this.btnClear.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnClear.FlatAppearance.BorderSize = 0;
            this.btnClear.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClear.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnClear.FontStyle = System.Drawing.FontStyle.Bold;
            this.btnClear.ForeColor = System.Drawing.Color.Gainsboro;
            this.btnClear.Image = null;
            this.btnClear.ImageDisabled = null;
            this.btnClear.Location = new System.Drawing.Point(286, 1);
            this.btnClear.Margin = new System.Windows.Forms.Padding(1);
            this.btnClear.Name = "btnClear";
            this.btnClear.ShowBorder = false;
            this.btnClear.Size = new System.Drawing.Size(63, 28);
            this.btnClear.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionSix;
            this.btnClear.TabIndex = 17;
            this.btnClear.Text = "CE";
            this.btnClear.UseVisualStyleBackColor = false;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            //
            // btnQuantity4
            //
            this.btnQuantity4.AutoEllipsis = true;
            this.btnQuantity4.BackColor = System.Drawing.Color.FromArgb(15, 30, 33);
            this.btnQuantity4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnQuantity4.FlatAppearance.BorderSize = 0;
            this.btnQuantity4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnQuantity4.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnQuantity4.FontStyle = System.Drawing.FontStyle.Bold;
            this.btnQuantity4.ForeColor = System.Drawing.Color.Gainsboro;
            this.btnQuantity4.Image = null;
            this.btnQuantity4.ImageDisabled = null;
            this.btnQuantity4.Location = new System.Drawing.Point(224, 1);
            this.btnQuantity4.Margin = new System.Windows.Forms.Padding(1);
            this.btnQuantity4.Name = "btnQuantity4";
            this.btnQuantity4.ShowBorder = false;
            this.btnQuantity4.Size = new System.Drawing.Size(60, 28);
            this.btnQuantity4.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionSix;
            this.btnQuantity4.TabIndex = 16;
            this.btnQuantity4.Text = "100k";
            this.btnQuantity4.UseVisualStyleBackColor = false;
            this.btnQuantity4.Click += new System.EventHandler(this.btnQuickFillQuantity_Click);
            //
            // btnQuantity3
            //
            this.btnQuantity3.AutoEllipsis = true;
            this.btnQuantity3.BackColor = System.Drawing.Color.FromArgb(15, 30, 33);
            this.btnQuantity3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnQuantity3.FlatAppearance.BorderSize = 0;
            this.btnQuantity3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnQuantity3.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnQuantity3.FontStyle = System.Drawing.FontStyle.Bold;
            this.btnQuantity3.ForeColor = System.Drawing.Color.Gainsboro;
            this.btnQuantity3.Image = null;
            this.btnQuantity3.ImageDisabled = null;
            this.btnQuantity3.Location = new System.Drawing.Point(162, 1);
            this.btnQuantity3.Margin = new System.Windows.Forms.Padding(1);
            this.btnQuantity3.Name = "btnQuantity3";
            this.btnQuantity3.ShowBorder = false;
            this.btnQuantity3.Size = new System.Drawing.Size(60, 28);
            this.btnQuantity3.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionSix;
            this.btnQuantity3.TabIndex = 15;
            this.btnQuantity3.Text = "50k";
            this.btnQuantity3.UseVisualStyleBackColor = false;
            this.btnQuantity3.Click += new System.EventHandler(this.btnQuickFillQuantity_Click);
            //
            // btnQuantity2
            //
            this.btnQuantity2.AutoEllipsis = true;
            this.btnQuantity2.BackColor = System.Drawing.Color.FromArgb(15, 30, 33);
            this.btnQuantity2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnQuantity2.FlatAppearance.BorderSize = 0;
            this.btnQuantity2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnQuantity2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnQuantity2.FontStyle = System.Drawing.FontStyle.Bold;
            this.btnQuantity2.ForeColor = System.Drawing.Color.Gainsboro;
            this.btnQuantity2.Image = null;
            this.btnQuantity2.ImageDisabled = null;
            this.btnQuantity2.Location = new System.Drawing.Point(100, 1);
            this.btnQuantity2.Margin = new System.Windows.Forms.Padding(1);
            this.btnQuantity2.Name = "btnQuantity2";
            this.btnQuantity2.ShowBorder = false;
            this.btnQuantity2.Size = new System.Drawing.Size(60, 28);
            this.btnQuantity2.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionSix;
            this.btnQuantity2.TabIndex = 14;
            this.btnQuantity2.Text = "10k";
            this.btnQuantity2.UseVisualStyleBackColor = false;
            this.btnQuantity2.Click += new System.EventHandler(this.btnQuickFillQuantity_Click);
            //
            // btnQuantity1
            //
            this.btnQuantity1.AutoEllipsis = true;
            this.btnQuantity1.BackColor = System.Drawing.Color.FromArgb(15, 30, 33);
            this.btnQuantity1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnQuantity1.FlatAppearance.BorderSize = 0;
            this.btnQuantity1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnQuantity1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnQuantity1.FontStyle = System.Drawing.FontStyle.Bold;
            this.btnQuantity1.ForeColor = System.Drawing.Color.Gainsboro;
            this.btnQuantity1.Image = null;
            this.btnQuantity1.ImageDisabled = null;
            this.btnQuantity1.Location = new System.Drawing.Point(38, 1);
            this.btnQuantity1.Margin = new System.Windows.Forms.Padding(1);
            this.btnQuantity1.Name = "btnQuantity1";
            this.btnQuantity1.ShowBorder = false;
            this.btnQuantity1.Size = new System.Drawing.Size(60, 28);
            this.btnQuantity1.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionSix;
            this.btnQuantity1.TabIndex = 13;
            this.btnQuantity1.Text = "1k";
            this.btnQuantity1.UseVisualStyleBackColor = false;
            this.btnQuantity1.Click += new System.EventHandler(this.btnQuickFillQuantity_Click);
            //
            // lblUserCurrency
            //
            this.lblUserCurrency.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblUserCurrency.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblUserCurrency.HideInPrivacyMode = false;
            this.lblUserCurrency.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblUserCurrency.Location = new System.Drawing.Point(1, 1);
            this.lblUserCurrency.Margin = new System.Windows.Forms.Padding(1);
            this.lblUserCurrency.Name = "lblUserCurrency";
            this.lblUserCurrency.PrivacyModeReplacementText = "***";
            this.lblUserCurrency.Size = new System.Drawing.Size(35, 28);
            this.lblUserCurrency.TabIndex = 10;
            this.lblUserCurrency.Text = "USD";
            this.lblUserCurrency.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblUserCurrency.WidgetLabelFontSize = 15F;
            //
            // pnlQtyErrorExchange
            //
            this.pnlQtyErrorExchange.Controls.Add(this.lblQtyErrorExchange);
            this.pnlQtyErrorExchange.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlQtyErrorExchange.Location = new System.Drawing.Point(0, 48);
            this.pnlQtyErrorExchange.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlQtyErrorExchange.Name = "pnlQtyErrorExchange";
            this.pnlQtyErrorExchange.Size = new System.Drawing.Size(350, 18);
            this.pnlQtyErrorExchange.TabIndex = 71;
            //
            // pnlQtyErrorUser
            //
            this.pnlQtyErrorUser.Controls.Add(this.lblQuantityErrorUser);
            this.pnlQtyErrorUser.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlQtyErrorUser.Location = new System.Drawing.Point(0, 96);
            this.pnlQtyErrorUser.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlQtyErrorUser.Name = "pnlQtyErrorUser";
            this.pnlQtyErrorUser.Size = new System.Drawing.Size(350, 18);
            this.pnlQtyErrorUser.TabIndex = 72;
            //
            // pnlExchangeQuantity
            //
            this.pnlExchangeQuantity.Controls.Add(this.ucExchangeQuantity);
            this.pnlExchangeQuantity.Controls.Add(this.lblHeader);
            this.pnlExchangeQuantity.Controls.Add(this.pnlFillPosition);
            this.pnlExchangeQuantity.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlExchangeQuantity.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.pnlExchangeQuantity.Location = new System.Drawing.Point(0, 0);
            this.pnlExchangeQuantity.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlExchangeQuantity.Name = "pnlExchangeQuantity";
            this.pnlExchangeQuantity.Size = new System.Drawing.Size(350, 48);
            this.pnlExchangeQuantity.TabIndex = 73;
            //
            // pnlFillPosition
            //
            this.pnlFillPosition.Controls.Add(this.lblPos2);
            this.pnlFillPosition.Controls.Add(this.lblPos1);
            this.pnlFillPosition.Controls.Add(this.lblOpenPosition);
            this.pnlFillPosition.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlFillPosition.Location = new System.Drawing.Point(239, 0);
            this.pnlFillPosition.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlFillPosition.Name = "pnlFillPosition";
            this.pnlFillPosition.Size = new System.Drawing.Size(111, 48);
            this.pnlFillPosition.TabIndex = 0;
            this.pnlFillPosition.Visible = false;
            //
            // lblPos2
            //
            this.lblPos2.ActiveLinkColor = System.Drawing.Color.White;
            this.lblPos2.AutoEllipsis = true;
            this.lblPos2.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblPos2.Font = new System.Drawing.Font("Segoe UI Semibold", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblPos2.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.lblPos2.Location = new System.Drawing.Point(0, 33);
            this.lblPos2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblPos2.Name = "lblPos2";
            this.lblPos2.Size = new System.Drawing.Size(111, 15);
            this.lblPos2.TabIndex = 18;
            this.lblPos2.TabStop = true;
            this.lblPos2.Text = "0 USD";
            this.lblPos2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblPos2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblFillPos_LinkClicked);
            //
            // lblPos1
            //
            this.lblPos1.ActiveLinkColor = System.Drawing.Color.White;
            this.lblPos1.AutoEllipsis = true;
            this.lblPos1.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblPos1.Font = new System.Drawing.Font("Segoe UI Semibold", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblPos1.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.lblPos1.Location = new System.Drawing.Point(0, 18);
            this.lblPos1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblPos1.Name = "lblPos1";
            this.lblPos1.Size = new System.Drawing.Size(111, 15);
            this.lblPos1.TabIndex = 17;
            this.lblPos1.TabStop = true;
            this.lblPos1.Text = "0 USD";
            this.lblPos1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblPos1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblFillPos_LinkClicked);
            //
            // lblOpenPosition
            //
            this.lblOpenPosition.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblOpenPosition.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblOpenPosition.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblOpenPosition.HideInPrivacyMode = false;
            this.lblOpenPosition.LabelType = Sandwich.CustomControls.swLabel.Type.DMATitle;
            this.lblOpenPosition.Location = new System.Drawing.Point(0, 0);
            this.lblOpenPosition.Margin = new System.Windows.Forms.Padding(0);
            this.lblOpenPosition.Name = "lblOpenPosition";
            this.lblOpenPosition.PrivacyModeReplacementText = "***";
            this.lblOpenPosition.Size = new System.Drawing.Size(111, 18);
            this.lblOpenPosition.TabIndex = 16;
            this.lblOpenPosition.Text = "Position:";
            this.lblOpenPosition.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblOpenPosition.WidgetLabelFontSize = 15F;
            //
            // toolTip1
            //
            this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.toolTip1.ToolTipTitle = "Quantity Input";
            //
            // ucQuantityInput
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tpnlQuickQuantity);
            this.Controls.Add(this.pnlQtyErrorUser);
            this.Controls.Add(this.ucUserQuantity);
            this.Controls.Add(this.pnlQtyErrorExchange);
            this.Controls.Add(this.pnlExchangeQuantity);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "ucQuantityInput";
            this.Size = new System.Drawing.Size(350, 144);
            this.tpnlQuickQuantity.ResumeLayout(false);
            this.pnlQtyErrorExchange.ResumeLayout(false);
            this.pnlQtyErrorUser.ResumeLayout(false);
            this.pnlExchangeQuantity.ResumeLayout(false);
            this.pnlFillPosition.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Sandwich.CustomControls.swLabel lblQuantityErrorUser;
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl ucUserQuantity;
        private Sandwich.CustomControls.swLabel lblQtyErrorExchange;
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl ucExchangeQuantity;
        private Sandwich.CustomControls.swInfoLabel lblHeader;
        private System.Windows.Forms.TableLayoutPanel tpnlQuickQuantity;
        private Sandwich.CustomControls.swButton btnClear;
        private Sandwich.CustomControls.swButton btnQuantity4;
        private Sandwich.CustomControls.swButton btnQuantity3;
        private Sandwich.CustomControls.swButton btnQuantity2;
        private Sandwich.CustomControls.swButton btnQuantity1;
        private Sandwich.CustomControls.swLabel lblUserCurrency;
        private System.Windows.Forms.Panel pnlQtyErrorExchange;
        private System.Windows.Forms.Panel pnlQtyErrorUser;
        private System.Windows.Forms.Panel pnlExchangeQuantity;
        private System.Windows.Forms.Panel pnlFillPosition;
        private Sandwich.CustomControls.swLabel lblOpenPosition;
        private System.Windows.Forms.LinkLabel lblPos2;
        private System.Windows.Forms.LinkLabel lblPos1;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
