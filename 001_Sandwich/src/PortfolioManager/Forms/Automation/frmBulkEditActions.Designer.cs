namespace Sandwich.PortfolioManager.Forms.Automation
{
    partial class frmBulkEditActions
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmBulkEditActions));
            this.nvcTotalOrderVolume = new Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl();
            this.tpnlQuickQuantityTotal = new System.Windows.Forms.TableLayoutPanel();
            this.btnClear = new Sandwich.CustomControls.swButton();
            this.btnQuantity4 = new Sandwich.CustomControls.swButton();
            this.btnQuantity3 = new Sandwich.CustomControls.swButton();
            this.btnQuantity2 = new Sandwich.CustomControls.swButton();
            this.btnQuantity1 = new Sandwich.CustomControls.swButton();
            this.lblUserCurrencyTV = new Sandwich.CustomControls.swLabel();
            this.swFormFooter1 = new Sandwich.CustomControls.swFormFooter();
            this.tglTotalOrderVolume = new Sandwich.CustomControls.swToggle();
            this.lblTitle = new Sandwich.CustomControls.swLabel();
            this.tpnlIndividualOrderQuantity = new System.Windows.Forms.TableLayoutPanel();
            this.btnClearIOQ = new Sandwich.CustomControls.swButton();
            this.btnQ4IOQ = new Sandwich.CustomControls.swButton();
            this.btnQ3IOQ = new Sandwich.CustomControls.swButton();
            this.btnQ2IOQ = new Sandwich.CustomControls.swButton();
            this.btnQ1IOQ = new Sandwich.CustomControls.swButton();
            this.lblUserCurrencyIOQ = new Sandwich.CustomControls.swLabel();
            this.nvcIndividualOrderQuantity = new Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl();
            this.tglIndividualOrderQuantity = new Sandwich.CustomControls.swToggle();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.cmbOrderSide = new Sandwich.CustomControls.swDropDownMenu();
            this.cmbOrderType = new Sandwich.CustomControls.swDropDownMenu();
            this.tglChangeOrderSide = new Sandwich.CustomControls.swToggle();
            this.tglChangeOrderType = new Sandwich.CustomControls.swToggle();
            this.pnlOuter = new System.Windows.Forms.Panel();
            this.pnlInner = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tglReduceOnly = new Sandwich.CustomControls.swToggle();
            this.lblInfoReduceOnly = new Sandwich.CustomControls.swLabel();
            this.tglChangeOptionalParameters = new Sandwich.CustomControls.swToggle();
            this.lblWarningIndividualOrderQuantity = new Sandwich.CustomControls.swLabel();
            this.lblWarningTotalOrderVolume = new Sandwich.CustomControls.swLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblTotalOrderVolume = new Sandwich.CustomControls.swLabel();
            this.tpnlTotalOrderVolume = new System.Windows.Forms.TableLayoutPanel();
            this.lblSellVolume = new Sandwich.CustomControls.swLabel();
            this.lblBuyVolume = new Sandwich.CustomControls.swLabel();
            this.pnlLoading = new System.Windows.Forms.Panel();
            this.lblLoading = new Sandwich.CustomControls.swLabel();
            this.tpnlQuickQuantityTotal.SuspendLayout();
            this.tpnlIndividualOrderQuantity.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.pnlOuter.SuspendLayout();
            this.pnlInner.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tpnlTotalOrderVolume.SuspendLayout();
            this.pnlLoading.SuspendLayout();
            this.SuspendLayout();
            // 
            // nvcTotalOrderVolume
            // 
            this.nvcTotalOrderVolume.AllowNegativeValues = false;
            this.nvcTotalOrderVolume.AllowZeroValue = false;
            this.nvcTotalOrderVolume.BackColor = System.Drawing.Color.Transparent;
            this.nvcTotalOrderVolume.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.nvcTotalOrderVolume.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.nvcTotalOrderVolume.CurrencyFont = new System.Drawing.Font("Segoe UI Semibold", 9F);
            this.nvcTotalOrderVolume.Dock = System.Windows.Forms.DockStyle.Top;
            this.nvcTotalOrderVolume.Enabled = false;
            this.nvcTotalOrderVolume.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.nvcTotalOrderVolume.HideOnMouseClickOffControl = false;
            this.nvcTotalOrderVolume.HighlightCurrency = false;
            this.nvcTotalOrderVolume.HighlightOnFocus = true;
            this.nvcTotalOrderVolume.IncrementDecrementWidth = 20;
            this.nvcTotalOrderVolume.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
            this.nvcTotalOrderVolume.IsApproxomateValue = true;
            this.nvcTotalOrderVolume.IsDefaultQuantityUnit = false;
            this.nvcTotalOrderVolume.IsEditData = false;
            this.nvcTotalOrderVolume.Location = new System.Drawing.Point(20, 141);
            this.nvcTotalOrderVolume.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.nvcTotalOrderVolume.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
            this.nvcTotalOrderVolume.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcTotalOrderVolume.Name = "nvcTotalOrderVolume";
            this.nvcTotalOrderVolume.Padding = new System.Windows.Forms.Padding(1);
            this.nvcTotalOrderVolume.PaddingFillColour = System.Drawing.Color.Silver;
            this.nvcTotalOrderVolume.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcTotalOrderVolume.SelectedCurrency = null;
            this.nvcTotalOrderVolume.SetMinQuantityOnValidationFailed = false;
            this.nvcTotalOrderVolume.ShowAcceptButton = false;
            this.nvcTotalOrderVolume.ShowIncrementButtons = true;
            this.nvcTotalOrderVolume.Size = new System.Drawing.Size(377, 30);
            this.nvcTotalOrderVolume.TabIndex = 71;
            this.nvcTotalOrderVolume.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcTotalOrderVolume.TextBoxFont = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold);
            this.nvcTotalOrderVolume.ValidateOnValueChange = false;
            this.nvcTotalOrderVolume.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcTotalOrderVolume.ValueSelectionWidgetEnabled = false;
            this.nvcTotalOrderVolume.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.QuoteCurrency;
            this.nvcTotalOrderVolume.TextBoxTextChanged += new System.EventHandler(this.nvcTotalOrderVolume_TextBoxTextChanged);
            // 
            // tpnlQuickQuantityTotal
            // 
            this.tpnlQuickQuantityTotal.ColumnCount = 6;
            this.tpnlQuickQuantityTotal.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 37F));
            this.tpnlQuickQuantityTotal.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tpnlQuickQuantityTotal.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tpnlQuickQuantityTotal.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tpnlQuickQuantityTotal.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tpnlQuickQuantityTotal.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tpnlQuickQuantityTotal.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlQuickQuantityTotal.Controls.Add(this.btnClear, 5, 0);
            this.tpnlQuickQuantityTotal.Controls.Add(this.btnQuantity4, 4, 0);
            this.tpnlQuickQuantityTotal.Controls.Add(this.btnQuantity3, 3, 0);
            this.tpnlQuickQuantityTotal.Controls.Add(this.btnQuantity2, 2, 0);
            this.tpnlQuickQuantityTotal.Controls.Add(this.btnQuantity1, 1, 0);
            this.tpnlQuickQuantityTotal.Controls.Add(this.lblUserCurrencyTV, 0, 0);
            this.tpnlQuickQuantityTotal.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlQuickQuantityTotal.Enabled = false;
            this.tpnlQuickQuantityTotal.Location = new System.Drawing.Point(20, 189);
            this.tpnlQuickQuantityTotal.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.tpnlQuickQuantityTotal.Name = "tpnlQuickQuantityTotal";
            this.tpnlQuickQuantityTotal.RowCount = 1;
            this.tpnlQuickQuantityTotal.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlQuickQuantityTotal.Size = new System.Drawing.Size(377, 30);
            this.tpnlQuickQuantityTotal.TabIndex = 72;
            this.tpnlQuickQuantityTotal.Paint += new System.Windows.Forms.PaintEventHandler(this.tpnlQuickQuantity_Paint);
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
            this.btnClear.Location = new System.Drawing.Point(310, 1);
            this.btnClear.Margin = new System.Windows.Forms.Padding(1);
            this.btnClear.Name = "btnClear";
            this.btnClear.ShowBorder = false;
            this.btnClear.Size = new System.Drawing.Size(66, 28);
            this.btnClear.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionSix;
            this.btnClear.TabIndex = 17;
            this.btnClear.Text = "CE";
            this.btnClear.UseVisualStyleBackColor = false;
            this.btnClear.Click += new System.EventHandler(this.btnClearTV_Click);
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
            this.btnQuantity4.Location = new System.Drawing.Point(242, 1);
            this.btnQuantity4.Margin = new System.Windows.Forms.Padding(1);
            this.btnQuantity4.Name = "btnQuantity4";
            this.btnQuantity4.ShowBorder = false;
            this.btnQuantity4.Size = new System.Drawing.Size(66, 28);
            this.btnQuantity4.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionSix;
            this.btnQuantity4.TabIndex = 16;
            this.btnQuantity4.Text = "100k";
            this.btnQuantity4.UseVisualStyleBackColor = false;
            this.btnQuantity4.Click += new System.EventHandler(this.btnQuickFillTV_Click);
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
            this.btnQuantity3.Location = new System.Drawing.Point(174, 1);
            this.btnQuantity3.Margin = new System.Windows.Forms.Padding(1);
            this.btnQuantity3.Name = "btnQuantity3";
            this.btnQuantity3.ShowBorder = false;
            this.btnQuantity3.Size = new System.Drawing.Size(66, 28);
            this.btnQuantity3.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionSix;
            this.btnQuantity3.TabIndex = 15;
            this.btnQuantity3.Text = "50k";
            this.btnQuantity3.UseVisualStyleBackColor = false;
            this.btnQuantity3.Click += new System.EventHandler(this.btnQuickFillTV_Click);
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
            this.btnQuantity2.Location = new System.Drawing.Point(106, 1);
            this.btnQuantity2.Margin = new System.Windows.Forms.Padding(1);
            this.btnQuantity2.Name = "btnQuantity2";
            this.btnQuantity2.ShowBorder = false;
            this.btnQuantity2.Size = new System.Drawing.Size(66, 28);
            this.btnQuantity2.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionSix;
            this.btnQuantity2.TabIndex = 14;
            this.btnQuantity2.Text = "10k";
            this.btnQuantity2.UseVisualStyleBackColor = false;
            this.btnQuantity2.Click += new System.EventHandler(this.btnQuickFillTV_Click);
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
            this.btnQuantity1.Size = new System.Drawing.Size(66, 28);
            this.btnQuantity1.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionSix;
            this.btnQuantity1.TabIndex = 13;
            this.btnQuantity1.Text = "1k";
            this.btnQuantity1.UseVisualStyleBackColor = false;
            this.btnQuantity1.Click += new System.EventHandler(this.btnQuickFillTV_Click);
            // 
            // lblUserCurrencyTV
            // 
            this.lblUserCurrencyTV.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblUserCurrencyTV.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblUserCurrencyTV.HideInPrivacyMode = false;
            this.lblUserCurrencyTV.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblUserCurrencyTV.Location = new System.Drawing.Point(1, 1);
            this.lblUserCurrencyTV.Margin = new System.Windows.Forms.Padding(1);
            this.lblUserCurrencyTV.Name = "lblUserCurrencyTV";
            this.lblUserCurrencyTV.PrivacyModeReplacementText = "***";
            this.lblUserCurrencyTV.Size = new System.Drawing.Size(35, 28);
            this.lblUserCurrencyTV.TabIndex = 10;
            this.lblUserCurrencyTV.Text = "USD";
            this.lblUserCurrencyTV.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblUserCurrencyTV.WidgetLabelFontSize = 15F;
            // 
            // swFormFooter1
            // 
            this.swFormFooter1.AcceptButtonEnabled = true;
            this.swFormFooter1.AcceptButtonText = "Proceed";
            this.swFormFooter1.BackColor = System.Drawing.Color.White;
            this.swFormFooter1.CancelButtonEnabled = true;
            this.swFormFooter1.CancelButtonText = "Cancel";
            this.swFormFooter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.swFormFooter1.Location = new System.Drawing.Point(0, 410);
            this.swFormFooter1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.swFormFooter1.Name = "swFormFooter1";
            this.swFormFooter1.ShowSideBorders = false;
            this.swFormFooter1.ShowTopBorder = false;
            this.swFormFooter1.Size = new System.Drawing.Size(427, 50);
            this.swFormFooter1.TabIndex = 74;
            this.swFormFooter1.Accept += new System.EventHandler(this.swFormFooter1_Accept);
            this.swFormFooter1.Cancel += new System.EventHandler(this.swFormFooter1_Cancel);
            // 
            // tglTotalOrderVolume
            // 
            this.tglTotalOrderVolume.Checked = false;
            this.tglTotalOrderVolume.Dock = System.Windows.Forms.DockStyle.Top;
            this.tglTotalOrderVolume.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.tglTotalOrderVolume.Location = new System.Drawing.Point(20, 111);
            this.tglTotalOrderVolume.Name = "tglTotalOrderVolume";
            this.tglTotalOrderVolume.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.tglTotalOrderVolume.Size = new System.Drawing.Size(377, 30);
            this.tglTotalOrderVolume.TabIndex = 75;
            this.tglTotalOrderVolume.Text = "Edit Total Order Volume";
            this.tglTotalOrderVolume.CheckedChanged += new System.EventHandler(this.tglTotalOrderVolume_CheckedChanged);
            // 
            // lblTitle
            // 
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTitle.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblTitle.HideInPrivacyMode = false;
            this.lblTitle.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.PrivacyModeReplacementText = "***";
            this.lblTitle.Size = new System.Drawing.Size(271, 35);
            this.lblTitle.TabIndex = 76;
            this.lblTitle.Text = "swLabel1";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle.WidgetLabelFontSize = 15F;
            // 
            // tpnlIndividualOrderQuantity
            // 
            this.tpnlIndividualOrderQuantity.ColumnCount = 6;
            this.tpnlIndividualOrderQuantity.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 37F));
            this.tpnlIndividualOrderQuantity.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tpnlIndividualOrderQuantity.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tpnlIndividualOrderQuantity.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tpnlIndividualOrderQuantity.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tpnlIndividualOrderQuantity.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tpnlIndividualOrderQuantity.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlIndividualOrderQuantity.Controls.Add(this.btnClearIOQ, 5, 0);
            this.tpnlIndividualOrderQuantity.Controls.Add(this.btnQ4IOQ, 4, 0);
            this.tpnlIndividualOrderQuantity.Controls.Add(this.btnQ3IOQ, 3, 0);
            this.tpnlIndividualOrderQuantity.Controls.Add(this.btnQ2IOQ, 2, 0);
            this.tpnlIndividualOrderQuantity.Controls.Add(this.btnQ1IOQ, 1, 0);
            this.tpnlIndividualOrderQuantity.Controls.Add(this.lblUserCurrencyIOQ, 0, 0);
            this.tpnlIndividualOrderQuantity.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlIndividualOrderQuantity.Enabled = false;
            this.tpnlIndividualOrderQuantity.Location = new System.Drawing.Point(20, 297);
            this.tpnlIndividualOrderQuantity.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.tpnlIndividualOrderQuantity.Name = "tpnlIndividualOrderQuantity";
            this.tpnlIndividualOrderQuantity.RowCount = 1;
            this.tpnlIndividualOrderQuantity.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlIndividualOrderQuantity.Size = new System.Drawing.Size(377, 30);
            this.tpnlIndividualOrderQuantity.TabIndex = 78;
            this.tpnlIndividualOrderQuantity.Paint += new System.Windows.Forms.PaintEventHandler(this.tpnlQuickQuantity_Paint);
            // 
            // btnClearIOQ
            // 
            this.btnClearIOQ.AutoEllipsis = true;
            this.btnClearIOQ.BackColor = System.Drawing.Color.FromArgb(15, 30, 33);
            this.btnClearIOQ.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnClearIOQ.FlatAppearance.BorderSize = 0;
            this.btnClearIOQ.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClearIOQ.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnClearIOQ.FontStyle = System.Drawing.FontStyle.Bold;
            this.btnClearIOQ.ForeColor = System.Drawing.Color.Gainsboro;
            this.btnClearIOQ.Image = null;
            this.btnClearIOQ.ImageDisabled = null;
            this.btnClearIOQ.Location = new System.Drawing.Point(310, 1);
            this.btnClearIOQ.Margin = new System.Windows.Forms.Padding(1);
            this.btnClearIOQ.Name = "btnClearIOQ";
            this.btnClearIOQ.ShowBorder = false;
            this.btnClearIOQ.Size = new System.Drawing.Size(66, 28);
            this.btnClearIOQ.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionSix;
            this.btnClearIOQ.TabIndex = 17;
            this.btnClearIOQ.Text = "CE";
            this.btnClearIOQ.UseVisualStyleBackColor = false;
            this.btnClearIOQ.Click += new System.EventHandler(this.btnClearIOQ_Click);
            // 
            // btnQ4IOQ
            // 
            this.btnQ4IOQ.AutoEllipsis = true;
            this.btnQ4IOQ.BackColor = System.Drawing.Color.FromArgb(15, 30, 33);
            this.btnQ4IOQ.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnQ4IOQ.FlatAppearance.BorderSize = 0;
            this.btnQ4IOQ.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnQ4IOQ.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnQ4IOQ.FontStyle = System.Drawing.FontStyle.Bold;
            this.btnQ4IOQ.ForeColor = System.Drawing.Color.Gainsboro;
            this.btnQ4IOQ.Image = null;
            this.btnQ4IOQ.ImageDisabled = null;
            this.btnQ4IOQ.Location = new System.Drawing.Point(242, 1);
            this.btnQ4IOQ.Margin = new System.Windows.Forms.Padding(1);
            this.btnQ4IOQ.Name = "btnQ4IOQ";
            this.btnQ4IOQ.ShowBorder = false;
            this.btnQ4IOQ.Size = new System.Drawing.Size(66, 28);
            this.btnQ4IOQ.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionSix;
            this.btnQ4IOQ.TabIndex = 16;
            this.btnQ4IOQ.Text = "100k";
            this.btnQ4IOQ.UseVisualStyleBackColor = false;
            this.btnQ4IOQ.Click += new System.EventHandler(this.btnQuickFillIOQ_Click);
            // 
            // btnQ3IOQ
            // 
            this.btnQ3IOQ.AutoEllipsis = true;
            this.btnQ3IOQ.BackColor = System.Drawing.Color.FromArgb(15, 30, 33);
            this.btnQ3IOQ.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnQ3IOQ.FlatAppearance.BorderSize = 0;
            this.btnQ3IOQ.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnQ3IOQ.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnQ3IOQ.FontStyle = System.Drawing.FontStyle.Bold;
            this.btnQ3IOQ.ForeColor = System.Drawing.Color.Gainsboro;
            this.btnQ3IOQ.Image = null;
            this.btnQ3IOQ.ImageDisabled = null;
            this.btnQ3IOQ.Location = new System.Drawing.Point(174, 1);
            this.btnQ3IOQ.Margin = new System.Windows.Forms.Padding(1);
            this.btnQ3IOQ.Name = "btnQ3IOQ";
            this.btnQ3IOQ.ShowBorder = false;
            this.btnQ3IOQ.Size = new System.Drawing.Size(66, 28);
            this.btnQ3IOQ.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionSix;
            this.btnQ3IOQ.TabIndex = 15;
            this.btnQ3IOQ.Text = "50k";
            this.btnQ3IOQ.UseVisualStyleBackColor = false;
            this.btnQ3IOQ.Click += new System.EventHandler(this.btnQuickFillIOQ_Click);
            // 
            // btnQ2IOQ
            // 
            this.btnQ2IOQ.AutoEllipsis = true;
            this.btnQ2IOQ.BackColor = System.Drawing.Color.FromArgb(15, 30, 33);
            this.btnQ2IOQ.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnQ2IOQ.FlatAppearance.BorderSize = 0;
            this.btnQ2IOQ.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnQ2IOQ.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnQ2IOQ.FontStyle = System.Drawing.FontStyle.Bold;
            this.btnQ2IOQ.ForeColor = System.Drawing.Color.Gainsboro;
            this.btnQ2IOQ.Image = null;
            this.btnQ2IOQ.ImageDisabled = null;
            this.btnQ2IOQ.Location = new System.Drawing.Point(106, 1);
            this.btnQ2IOQ.Margin = new System.Windows.Forms.Padding(1);
            this.btnQ2IOQ.Name = "btnQ2IOQ";
            this.btnQ2IOQ.ShowBorder = false;
            this.btnQ2IOQ.Size = new System.Drawing.Size(66, 28);
            this.btnQ2IOQ.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionSix;
            this.btnQ2IOQ.TabIndex = 14;
            this.btnQ2IOQ.Text = "10k";
            this.btnQ2IOQ.UseVisualStyleBackColor = false;
            this.btnQ2IOQ.Click += new System.EventHandler(this.btnQuickFillIOQ_Click);
            // 
            // btnQ1IOQ
            // 
            this.btnQ1IOQ.AutoEllipsis = true;
            this.btnQ1IOQ.BackColor = System.Drawing.Color.FromArgb(15, 30, 33);
            this.btnQ1IOQ.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnQ1IOQ.FlatAppearance.BorderSize = 0;
            this.btnQ1IOQ.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnQ1IOQ.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnQ1IOQ.FontStyle = System.Drawing.FontStyle.Bold;
            this.btnQ1IOQ.ForeColor = System.Drawing.Color.Gainsboro;
            this.btnQ1IOQ.Image = null;
            this.btnQ1IOQ.ImageDisabled = null;
            this.btnQ1IOQ.Location = new System.Drawing.Point(38, 1);
            this.btnQ1IOQ.Margin = new System.Windows.Forms.Padding(1);
            this.btnQ1IOQ.Name = "btnQ1IOQ";
            this.btnQ1IOQ.ShowBorder = false;
            this.btnQ1IOQ.Size = new System.Drawing.Size(66, 28);
            this.btnQ1IOQ.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionSix;
            this.btnQ1IOQ.TabIndex = 13;
            this.btnQ1IOQ.Text = "1k";
            this.btnQ1IOQ.UseVisualStyleBackColor = false;
            this.btnQ1IOQ.Click += new System.EventHandler(this.btnQuickFillIOQ_Click);
            // 
            // lblUserCurrencyIOQ
            // 
            this.lblUserCurrencyIOQ.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblUserCurrencyIOQ.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblUserCurrencyIOQ.HideInPrivacyMode = false;
            this.lblUserCurrencyIOQ.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblUserCurrencyIOQ.Location = new System.Drawing.Point(1, 1);
            this.lblUserCurrencyIOQ.Margin = new System.Windows.Forms.Padding(1);
            this.lblUserCurrencyIOQ.Name = "lblUserCurrencyIOQ";
            this.lblUserCurrencyIOQ.PrivacyModeReplacementText = "***";
            this.lblUserCurrencyIOQ.Size = new System.Drawing.Size(35, 28);
            this.lblUserCurrencyIOQ.TabIndex = 10;
            this.lblUserCurrencyIOQ.Text = "USD";
            this.lblUserCurrencyIOQ.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblUserCurrencyIOQ.WidgetLabelFontSize = 15F;
            // 
            // nvcIndividualOrderQuantity
            // 
            this.nvcIndividualOrderQuantity.AllowNegativeValues = false;
            this.nvcIndividualOrderQuantity.AllowZeroValue = false;
            this.nvcIndividualOrderQuantity.BackColor = System.Drawing.Color.Transparent;
            this.nvcIndividualOrderQuantity.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.nvcIndividualOrderQuantity.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.nvcIndividualOrderQuantity.CurrencyFont = new System.Drawing.Font("Segoe UI Semibold", 9F);
            this.nvcIndividualOrderQuantity.Dock = System.Windows.Forms.DockStyle.Top;
            this.nvcIndividualOrderQuantity.Enabled = false;
            this.nvcIndividualOrderQuantity.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.nvcIndividualOrderQuantity.HideOnMouseClickOffControl = false;
            this.nvcIndividualOrderQuantity.HighlightCurrency = false;
            this.nvcIndividualOrderQuantity.HighlightOnFocus = true;
            this.nvcIndividualOrderQuantity.IncrementDecrementWidth = 20;
            this.nvcIndividualOrderQuantity.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
            this.nvcIndividualOrderQuantity.IsApproxomateValue = true;
            this.nvcIndividualOrderQuantity.IsDefaultQuantityUnit = false;
            this.nvcIndividualOrderQuantity.IsEditData = false;
            this.nvcIndividualOrderQuantity.Location = new System.Drawing.Point(20, 249);
            this.nvcIndividualOrderQuantity.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.nvcIndividualOrderQuantity.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
            this.nvcIndividualOrderQuantity.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcIndividualOrderQuantity.Name = "nvcIndividualOrderQuantity";
            this.nvcIndividualOrderQuantity.Padding = new System.Windows.Forms.Padding(1);
            this.nvcIndividualOrderQuantity.PaddingFillColour = System.Drawing.Color.Silver;
            this.nvcIndividualOrderQuantity.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcIndividualOrderQuantity.SelectedCurrency = null;
            this.nvcIndividualOrderQuantity.SetMinQuantityOnValidationFailed = false;
            this.nvcIndividualOrderQuantity.ShowAcceptButton = false;
            this.nvcIndividualOrderQuantity.ShowIncrementButtons = true;
            this.nvcIndividualOrderQuantity.Size = new System.Drawing.Size(377, 30);
            this.nvcIndividualOrderQuantity.TabIndex = 77;
            this.nvcIndividualOrderQuantity.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcIndividualOrderQuantity.TextBoxFont = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold);
            this.nvcIndividualOrderQuantity.ValidateOnValueChange = false;
            this.nvcIndividualOrderQuantity.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcIndividualOrderQuantity.ValueSelectionWidgetEnabled = false;
            this.nvcIndividualOrderQuantity.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.QuoteCurrency;
            this.nvcIndividualOrderQuantity.TextBoxTextChanged += new System.EventHandler(this.nvcIndividualOrderQuantity_TextBoxTextChanged);
            // 
            // tglIndividualOrderQuantity
            // 
            this.tglIndividualOrderQuantity.Checked = false;
            this.tglIndividualOrderQuantity.Dock = System.Windows.Forms.DockStyle.Top;
            this.tglIndividualOrderQuantity.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.tglIndividualOrderQuantity.Location = new System.Drawing.Point(20, 219);
            this.tglIndividualOrderQuantity.Name = "tglIndividualOrderQuantity";
            this.tglIndividualOrderQuantity.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.tglIndividualOrderQuantity.Size = new System.Drawing.Size(377, 30);
            this.tglIndividualOrderQuantity.TabIndex = 79;
            this.tglIndividualOrderQuantity.Text = "Edit Individual Order Quantity";
            this.tglIndividualOrderQuantity.CheckedChanged += new System.EventHandler(this.tglIndividualOrderQuantity_CheckedChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.cmbOrderSide, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.cmbOrderType, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tglChangeOrderSide, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.tglChangeOrderType, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(20, 55);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(377, 56);
            this.tableLayoutPanel1.TabIndex = 80;
            // 
            // cmbOrderSide
            // 
            this.cmbOrderSide.AllowEmptyDropDownOpen = false;
            this.cmbOrderSide.AllowSingleItemDrop = true;
            this.cmbOrderSide.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.cmbOrderSide.DisplayMember = null;
            this.cmbOrderSide.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbOrderSide.DropDownOpen = false;
            this.cmbOrderSide.Enabled = false;
            this.cmbOrderSide.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbOrderSide.ForeColor = System.Drawing.Color.Gainsboro;
            this.cmbOrderSide.HasSubItems = false;
            this.cmbOrderSide.HighlightSelectedItem = true;
            this.cmbOrderSide.IsError = false;
            this.cmbOrderSide.IsSelected = false;
            this.cmbOrderSide.Location = new System.Drawing.Point(190, 26);
            this.cmbOrderSide.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.cmbOrderSide.Name = "cmbOrderSide";
            this.cmbOrderSide.Renderer = null;
            this.cmbOrderSide.SelectedItem = null;
            this.cmbOrderSide.Size = new System.Drawing.Size(187, 30);
            this.cmbOrderSide.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.cmbOrderSide.TabIndex = 79;
            this.cmbOrderSide.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cmbOrderSide.UseVisualStyleBackColor = false;
            // 
            // cmbOrderType
            // 
            this.cmbOrderType.AllowEmptyDropDownOpen = false;
            this.cmbOrderType.AllowSingleItemDrop = true;
            this.cmbOrderType.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.cmbOrderType.DisplayMember = null;
            this.cmbOrderType.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbOrderType.DropDownOpen = false;
            this.cmbOrderType.Enabled = false;
            this.cmbOrderType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbOrderType.ForeColor = System.Drawing.Color.Gainsboro;
            this.cmbOrderType.HasSubItems = false;
            this.cmbOrderType.HighlightSelectedItem = true;
            this.cmbOrderType.IsError = false;
            this.cmbOrderType.IsSelected = false;
            this.cmbOrderType.Location = new System.Drawing.Point(0, 26);
            this.cmbOrderType.Margin = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.cmbOrderType.Name = "cmbOrderType";
            this.cmbOrderType.Renderer = null;
            this.cmbOrderType.SelectedItem = null;
            this.cmbOrderType.Size = new System.Drawing.Size(186, 30);
            this.cmbOrderType.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.cmbOrderType.TabIndex = 78;
            this.cmbOrderType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cmbOrderType.UseVisualStyleBackColor = false;
            // 
            // tglChangeOrderSide
            // 
            this.tglChangeOrderSide.Checked = false;
            this.tglChangeOrderSide.Dock = System.Windows.Forms.DockStyle.Top;
            this.tglChangeOrderSide.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.tglChangeOrderSide.Location = new System.Drawing.Point(191, 3);
            this.tglChangeOrderSide.Name = "tglChangeOrderSide";
            this.tglChangeOrderSide.Size = new System.Drawing.Size(183, 20);
            this.tglChangeOrderSide.TabIndex = 77;
            this.tglChangeOrderSide.Text = "Edit Order Side";
            this.tglChangeOrderSide.CheckedChanged += new System.EventHandler(this.tglChangeOrderSide_CheckedChanged);
            // 
            // tglChangeOrderType
            // 
            this.tglChangeOrderType.Checked = false;
            this.tglChangeOrderType.Dock = System.Windows.Forms.DockStyle.Top;
            this.tglChangeOrderType.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.tglChangeOrderType.Location = new System.Drawing.Point(3, 3);
            this.tglChangeOrderType.Name = "tglChangeOrderType";
            this.tglChangeOrderType.Size = new System.Drawing.Size(182, 20);
            this.tglChangeOrderType.TabIndex = 76;
            this.tglChangeOrderType.Text = "Edit Order Type";
            this.tglChangeOrderType.CheckedChanged += new System.EventHandler(this.tglChangeOrderType_CheckedChanged);
            // 
            // pnlOuter
            // 
            this.pnlOuter.Controls.Add(this.pnlInner);
            this.pnlOuter.Controls.Add(this.pnlLoading);
            this.pnlOuter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlOuter.Location = new System.Drawing.Point(0, 0);
            this.pnlOuter.Name = "pnlOuter";
            this.pnlOuter.Padding = new System.Windows.Forms.Padding(5);
            this.pnlOuter.Size = new System.Drawing.Size(427, 410);
            this.pnlOuter.TabIndex = 81;
            // 
            // pnlInner
            // 
            this.pnlInner.Controls.Add(this.panel2);
            this.pnlInner.Controls.Add(this.tglChangeOptionalParameters);
            this.pnlInner.Controls.Add(this.tpnlIndividualOrderQuantity);
            this.pnlInner.Controls.Add(this.lblWarningIndividualOrderQuantity);
            this.pnlInner.Controls.Add(this.nvcIndividualOrderQuantity);
            this.pnlInner.Controls.Add(this.tglIndividualOrderQuantity);
            this.pnlInner.Controls.Add(this.tpnlQuickQuantityTotal);
            this.pnlInner.Controls.Add(this.lblWarningTotalOrderVolume);
            this.pnlInner.Controls.Add(this.nvcTotalOrderVolume);
            this.pnlInner.Controls.Add(this.tglTotalOrderVolume);
            this.pnlInner.Controls.Add(this.tableLayoutPanel1);
            this.pnlInner.Controls.Add(this.panel1);
            this.pnlInner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlInner.Location = new System.Drawing.Point(5, 5);
            this.pnlInner.Name = "pnlInner";
            this.pnlInner.Padding = new System.Windows.Forms.Padding(20, 10, 20, 10);
            this.pnlInner.Size = new System.Drawing.Size(417, 400);
            this.pnlInner.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.tglReduceOnly);
            this.panel2.Controls.Add(this.lblInfoReduceOnly);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(20, 357);
            this.panel2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(377, 19);
            this.panel2.TabIndex = 82;
            // 
            // tglReduceOnly
            // 
            this.tglReduceOnly.Alignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.tglReduceOnly.Checked = false;
            this.tglReduceOnly.Dock = System.Windows.Forms.DockStyle.Left;
            this.tglReduceOnly.Enabled = false;
            this.tglReduceOnly.Location = new System.Drawing.Point(126, 0);
            this.tglReduceOnly.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.tglReduceOnly.Name = "tglReduceOnly";
            this.tglReduceOnly.Size = new System.Drawing.Size(38, 19);
            this.tglReduceOnly.TabIndex = 4;
            this.tglReduceOnly.Text = null;
            // 
            // lblInfoReduceOnly
            // 
            this.lblInfoReduceOnly.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblInfoReduceOnly.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblInfoReduceOnly.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblInfoReduceOnly.HideInPrivacyMode = false;
            this.lblInfoReduceOnly.LabelType = Sandwich.CustomControls.swLabel.Type.DMASub;
            this.lblInfoReduceOnly.Location = new System.Drawing.Point(0, 0);
            this.lblInfoReduceOnly.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInfoReduceOnly.Name = "lblInfoReduceOnly";
            this.lblInfoReduceOnly.Padding = new System.Windows.Forms.Padding(30, 0, 0, 0);
            this.lblInfoReduceOnly.PrivacyModeReplacementText = "***";
            this.lblInfoReduceOnly.Size = new System.Drawing.Size(126, 19);
            this.lblInfoReduceOnly.TabIndex = 81;
            this.lblInfoReduceOnly.Text = "Reduce Only";
            this.lblInfoReduceOnly.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoReduceOnly.WidgetLabelFontSize = 15F;
            // 
            // tglChangeOptionalParameters
            // 
            this.tglChangeOptionalParameters.Checked = false;
            this.tglChangeOptionalParameters.Dock = System.Windows.Forms.DockStyle.Top;
            this.tglChangeOptionalParameters.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.tglChangeOptionalParameters.Location = new System.Drawing.Point(20, 327);
            this.tglChangeOptionalParameters.Name = "tglChangeOptionalParameters";
            this.tglChangeOptionalParameters.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.tglChangeOptionalParameters.Size = new System.Drawing.Size(377, 30);
            this.tglChangeOptionalParameters.TabIndex = 81;
            this.tglChangeOptionalParameters.Text = "Edit Optional Parameters";
            this.tglChangeOptionalParameters.CheckedChanged += new System.EventHandler(this.tglChangeOptionalParameters_CheckedChanged);
            // 
            // lblWarningIndividualOrderQuantity
            // 
            this.lblWarningIndividualOrderQuantity.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblWarningIndividualOrderQuantity.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblWarningIndividualOrderQuantity.HideInPrivacyMode = false;
            this.lblWarningIndividualOrderQuantity.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblWarningIndividualOrderQuantity.Location = new System.Drawing.Point(20, 279);
            this.lblWarningIndividualOrderQuantity.Name = "lblWarningIndividualOrderQuantity";
            this.lblWarningIndividualOrderQuantity.PrivacyModeReplacementText = "***";
            this.lblWarningIndividualOrderQuantity.Size = new System.Drawing.Size(377, 18);
            this.lblWarningIndividualOrderQuantity.TabIndex = 84;
            this.lblWarningIndividualOrderQuantity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblWarningIndividualOrderQuantity.WidgetLabelFontSize = 15F;
            // 
            // lblWarningTotalOrderVolume
            // 
            this.lblWarningTotalOrderVolume.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblWarningTotalOrderVolume.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblWarningTotalOrderVolume.HideInPrivacyMode = false;
            this.lblWarningTotalOrderVolume.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblWarningTotalOrderVolume.Location = new System.Drawing.Point(20, 171);
            this.lblWarningTotalOrderVolume.Name = "lblWarningTotalOrderVolume";
            this.lblWarningTotalOrderVolume.PrivacyModeReplacementText = "***";
            this.lblWarningTotalOrderVolume.Size = new System.Drawing.Size(377, 18);
            this.lblWarningTotalOrderVolume.TabIndex = 83;
            this.lblWarningTotalOrderVolume.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblWarningTotalOrderVolume.WidgetLabelFontSize = 15F;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblTitle);
            this.panel1.Controls.Add(this.lblTotalOrderVolume);
            this.panel1.Controls.Add(this.tpnlTotalOrderVolume);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(20, 10);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
            this.panel1.Size = new System.Drawing.Size(377, 45);
            this.panel1.TabIndex = 85;
            // 
            // lblTotalOrderVolume
            // 
            this.lblTotalOrderVolume.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblTotalOrderVolume.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblTotalOrderVolume.HideInPrivacyMode = false;
            this.lblTotalOrderVolume.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblTotalOrderVolume.Location = new System.Drawing.Point(271, 0);
            this.lblTotalOrderVolume.Name = "lblTotalOrderVolume";
            this.lblTotalOrderVolume.PrivacyModeReplacementText = "***";
            this.lblTotalOrderVolume.Size = new System.Drawing.Size(85, 35);
            this.lblTotalOrderVolume.TabIndex = 77;
            this.lblTotalOrderVolume.Text = "Total Volume:";
            this.lblTotalOrderVolume.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTotalOrderVolume.WidgetLabelFontSize = 15F;
            // 
            // tpnlTotalOrderVolume
            // 
            this.tpnlTotalOrderVolume.AutoSize = true;
            this.tpnlTotalOrderVolume.ColumnCount = 1;
            this.tpnlTotalOrderVolume.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlTotalOrderVolume.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlTotalOrderVolume.Controls.Add(this.lblSellVolume, 0, 1);
            this.tpnlTotalOrderVolume.Controls.Add(this.lblBuyVolume, 0, 0);
            this.tpnlTotalOrderVolume.Dock = System.Windows.Forms.DockStyle.Right;
            this.tpnlTotalOrderVolume.Location = new System.Drawing.Point(356, 0);
            this.tpnlTotalOrderVolume.Name = "tpnlTotalOrderVolume";
            this.tpnlTotalOrderVolume.RowCount = 2;
            this.tpnlTotalOrderVolume.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlTotalOrderVolume.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlTotalOrderVolume.Size = new System.Drawing.Size(21, 35);
            this.tpnlTotalOrderVolume.TabIndex = 80;
            // 
            // lblSellVolume
            // 
            this.lblSellVolume.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSellVolume.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblSellVolume.HideInPrivacyMode = false;
            this.lblSellVolume.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblSellVolume.Location = new System.Drawing.Point(0, 17);
            this.lblSellVolume.Margin = new System.Windows.Forms.Padding(0);
            this.lblSellVolume.Name = "lblSellVolume";
            this.lblSellVolume.PrivacyModeReplacementText = "***";
            this.lblSellVolume.Size = new System.Drawing.Size(21, 18);
            this.lblSellVolume.TabIndex = 79;
            this.lblSellVolume.Text = "=0";
            this.lblSellVolume.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSellVolume.WidgetLabelFontSize = 15F;
            // 
            // lblBuyVolume
            // 
            this.lblBuyVolume.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblBuyVolume.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblBuyVolume.HideInPrivacyMode = false;
            this.lblBuyVolume.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblBuyVolume.Location = new System.Drawing.Point(0, 0);
            this.lblBuyVolume.Margin = new System.Windows.Forms.Padding(0);
            this.lblBuyVolume.Name = "lblBuyVolume";
            this.lblBuyVolume.PrivacyModeReplacementText = "***";
            this.lblBuyVolume.Size = new System.Drawing.Size(21, 17);
            this.lblBuyVolume.TabIndex = 78;
            this.lblBuyVolume.Text = "=0";
            this.lblBuyVolume.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBuyVolume.WidgetLabelFontSize = 15F;
            // 
            // pnlLoading
            // 
            this.pnlLoading.Controls.Add(this.lblLoading);
            this.pnlLoading.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlLoading.Location = new System.Drawing.Point(5, 5);
            this.pnlLoading.Name = "pnlLoading";
            this.pnlLoading.Size = new System.Drawing.Size(417, 400);
            this.pnlLoading.TabIndex = 1;
            // 
            // lblLoading
            // 
            this.lblLoading.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLoading.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblLoading.HideInPrivacyMode = false;
            this.lblLoading.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblLoading.Location = new System.Drawing.Point(0, 0);
            this.lblLoading.Name = "lblLoading";
            this.lblLoading.PrivacyModeReplacementText = "***";
            this.lblLoading.Size = new System.Drawing.Size(417, 400);
            this.lblLoading.TabIndex = 0;
            this.lblLoading.Text = "swLabel1";
            this.lblLoading.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblLoading.WidgetLabelFontSize = 15F;
            // 
            // frmBulkEditActions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(427, 460);
            this.Controls.Add(this.pnlOuter);
            this.Controls.Add(this.swFormFooter1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmBulkEditActions";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Bulk Edit Actions";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmBulkEditActions_FormClosing);
            this.Load += new System.EventHandler(this.frmBulkEditActions_Load);
            this.tpnlQuickQuantityTotal.ResumeLayout(false);
            this.tpnlIndividualOrderQuantity.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.pnlOuter.ResumeLayout(false);
            this.pnlInner.ResumeLayout(false);
            this.pnlInner.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tpnlTotalOrderVolume.ResumeLayout(false);
            this.pnlLoading.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl nvcTotalOrderVolume;
        private System.Windows.Forms.TableLayoutPanel tpnlQuickQuantityTotal;
        private Sandwich.CustomControls.swButton btnClear;
        private Sandwich.CustomControls.swButton btnQuantity4;
        private Sandwich.CustomControls.swButton btnQuantity3;
        private Sandwich.CustomControls.swButton btnQuantity2;
        private Sandwich.CustomControls.swButton btnQuantity1;
        private Sandwich.CustomControls.swLabel lblUserCurrencyTV;
        private Sandwich.CustomControls.swFormFooter swFormFooter1;
        private Sandwich.CustomControls.swToggle tglTotalOrderVolume;
        private Sandwich.CustomControls.swLabel lblTitle;
        private System.Windows.Forms.TableLayoutPanel tpnlIndividualOrderQuantity;
        private Sandwich.CustomControls.swButton btnClearIOQ;
        private Sandwich.CustomControls.swButton btnQ4IOQ;
        private Sandwich.CustomControls.swButton btnQ3IOQ;
        private Sandwich.CustomControls.swButton btnQ2IOQ;
        private Sandwich.CustomControls.swButton btnQ1IOQ;
        private Sandwich.CustomControls.swLabel lblUserCurrencyIOQ;
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl nvcIndividualOrderQuantity;
        private Sandwich.CustomControls.swToggle tglIndividualOrderQuantity;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Sandwich.CustomControls.swToggle tglChangeOrderSide;
        private Sandwich.CustomControls.swToggle tglChangeOrderType;
        private Sandwich.CustomControls.swDropDownMenu cmbOrderSide;
        private Sandwich.CustomControls.swDropDownMenu cmbOrderType;
        private System.Windows.Forms.Panel pnlOuter;
        private System.Windows.Forms.Panel pnlInner;
        private Sandwich.CustomControls.swToggle tglChangeOptionalParameters;
        private System.Windows.Forms.Panel panel2;
        private Sandwich.CustomControls.swToggle tglReduceOnly;
        private Sandwich.CustomControls.swLabel lblInfoReduceOnly;
        private Sandwich.CustomControls.swLabel lblWarningIndividualOrderQuantity;
        private Sandwich.CustomControls.swLabel lblWarningTotalOrderVolume;
        private System.Windows.Forms.Panel pnlLoading;
        private Sandwich.CustomControls.swLabel lblLoading;
        private System.Windows.Forms.Panel panel1;
        private Sandwich.CustomControls.swLabel lblTotalOrderVolume;
        private Sandwich.CustomControls.swLabel lblBuyVolume;
        private Sandwich.CustomControls.swLabel lblSellVolume;
        private System.Windows.Forms.TableLayoutPanel tpnlTotalOrderVolume;
    }
}
