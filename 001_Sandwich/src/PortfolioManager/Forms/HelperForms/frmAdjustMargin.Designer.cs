namespace Sandwich.PortfolioManager.Forms.HelperForms
{
    partial class frmAdjustMargin
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            _margin?.Dispose();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAdjustMargin));
            this.ucFooter = new Sandwich.CustomControls.swFormFooter();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pnlInner = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblCurrentLiqPrice = new Sandwich.CustomControls.swLabel();
            this.lblMax = new Sandwich.CustomControls.swLabel();
            this.lblCurrentMargin = new Sandwich.CustomControls.swLabel();
            this.lblMaxDescription = new Sandwich.CustomControls.swLabel();
            this.swLabel3 = new Sandwich.CustomControls.swLabel();
            this.swLabel2 = new Sandwich.CustomControls.swLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tpnlQuickQtys = new System.Windows.Forms.TableLayoutPanel();
            this.btn3 = new Sandwich.CustomControls.swButton();
            this.btn4 = new Sandwich.CustomControls.swButton();
            this.btn1 = new Sandwich.CustomControls.swButton();
            this.btn2 = new Sandwich.CustomControls.swButton();
            this.btn5 = new Sandwich.CustomControls.swButton();
            this.panel8 = new System.Windows.Forms.Panel();
            this.ucAmount = new NumericValueControl.NumericValueControl();
            this.lblDescription = new Sandwich.CustomControls.swLabel();
            this.pnlOuter = new System.Windows.Forms.Panel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.rbtnDecrease = new Sandwich.CustomControls.swRadioButton();
            this.rbtnIncrease = new Sandwich.CustomControls.swRadioButton();
            this.lblTitle = new Sandwich.CustomControls.swLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.swLabel8 = new Sandwich.CustomControls.swLabel();
            this.swLabel9 = new Sandwich.CustomControls.swLabel();
            this.pnlInner.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tpnlQuickQtys.SuspendLayout();
            this.panel8.SuspendLayout();
            this.pnlOuter.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // ucFooter
            // 
            this.ucFooter.AcceptButtonEnabled = true;
            this.ucFooter.AcceptButtonText = "Confirm";
            this.ucFooter.BackColor = System.Drawing.Color.White;
            this.ucFooter.CancelButtonEnabled = true;
            this.ucFooter.CancelButtonText = "Close";
            this.ucFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ucFooter.Location = new System.Drawing.Point(0, 361);
            this.ucFooter.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.ucFooter.Name = "ucFooter";
            this.ucFooter.ShowSideBorders = false;
            this.ucFooter.ShowTopBorder = false;
            this.ucFooter.Size = new System.Drawing.Size(399, 52);
            this.ucFooter.TabIndex = 2;
            this.ucFooter.Accept += new System.EventHandler(this.ucFooter_Accept);
            this.ucFooter.Cancel += new System.EventHandler(this.ucFooter_Cancel);
            // 
            // toolTip1
            // 
            this.toolTip1.BackColor = System.Drawing.SystemColors.Control;
            this.toolTip1.ToolTipTitle = "Transfers";
            // 
            // pnlInner
            // 
            this.pnlInner.Controls.Add(this.tableLayoutPanel1);
            this.pnlInner.Controls.Add(this.panel2);
            this.pnlInner.Controls.Add(this.tpnlQuickQtys);
            this.pnlInner.Controls.Add(this.panel8);
            this.pnlInner.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlInner.Location = new System.Drawing.Point(30, 138);
            this.pnlInner.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlInner.Name = "pnlInner";
            this.pnlInner.Size = new System.Drawing.Size(339, 203);
            this.pnlInner.TabIndex = 19;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.lblCurrentLiqPrice, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblMax, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblCurrentMargin, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblMaxDescription, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.swLabel3, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.swLabel2, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 112);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(339, 72);
            this.tableLayoutPanel1.TabIndex = 17;
            // 
            // lblCurrentLiqPrice
            // 
            this.lblCurrentLiqPrice.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblCurrentLiqPrice.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblCurrentLiqPrice.HideInPrivacyMode = false;
            this.lblCurrentLiqPrice.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblCurrentLiqPrice.Location = new System.Drawing.Point(170, 49);
            this.lblCurrentLiqPrice.Margin = new System.Windows.Forms.Padding(1);
            this.lblCurrentLiqPrice.Name = "lblCurrentLiqPrice";
            this.lblCurrentLiqPrice.PrivacyModeReplacementText = "***";
            this.lblCurrentLiqPrice.Size = new System.Drawing.Size(168, 21);
            this.lblCurrentLiqPrice.TabIndex = 22;
            this.lblCurrentLiqPrice.Text = "53,655.94 USDT";
            this.lblCurrentLiqPrice.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblCurrentLiqPrice.WidgetLabelFontSize = 15F;
            // 
            // lblMax
            // 
            this.lblMax.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblMax.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblMax.HideInPrivacyMode = false;
            this.lblMax.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblMax.Location = new System.Drawing.Point(170, 25);
            this.lblMax.Margin = new System.Windows.Forms.Padding(1);
            this.lblMax.Name = "lblMax";
            this.lblMax.PrivacyModeReplacementText = "***";
            this.lblMax.Size = new System.Drawing.Size(168, 21);
            this.lblMax.TabIndex = 21;
            this.lblMax.Text = "311.91 USDT";
            this.lblMax.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblMax.WidgetLabelFontSize = 15F;
            // 
            // lblCurrentMargin
            // 
            this.lblCurrentMargin.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblCurrentMargin.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblCurrentMargin.HideInPrivacyMode = false;
            this.lblCurrentMargin.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblCurrentMargin.Location = new System.Drawing.Point(170, 1);
            this.lblCurrentMargin.Margin = new System.Windows.Forms.Padding(1);
            this.lblCurrentMargin.Name = "lblCurrentMargin";
            this.lblCurrentMargin.PrivacyModeReplacementText = "***";
            this.lblCurrentMargin.Size = new System.Drawing.Size(168, 21);
            this.lblCurrentMargin.TabIndex = 20;
            this.lblCurrentMargin.Text = "26.73 USDT";
            this.lblCurrentMargin.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblCurrentMargin.WidgetLabelFontSize = 15F;
            // 
            // lblMaxDescription
            // 
            this.lblMaxDescription.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblMaxDescription.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblMaxDescription.HideInPrivacyMode = false;
            this.lblMaxDescription.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblMaxDescription.Location = new System.Drawing.Point(1, 25);
            this.lblMaxDescription.Margin = new System.Windows.Forms.Padding(1);
            this.lblMaxDescription.Name = "lblMaxDescription";
            this.lblMaxDescription.PrivacyModeReplacementText = "***";
            this.lblMaxDescription.Size = new System.Drawing.Size(167, 21);
            this.lblMaxDescription.TabIndex = 19;
            this.lblMaxDescription.Text = "Max. Increase";
            this.lblMaxDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblMaxDescription.WidgetLabelFontSize = 15F;
            // 
            // swLabel3
            // 
            this.swLabel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.swLabel3.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.swLabel3.HideInPrivacyMode = false;
            this.swLabel3.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel3.Location = new System.Drawing.Point(1, 49);
            this.swLabel3.Margin = new System.Windows.Forms.Padding(1);
            this.swLabel3.Name = "swLabel3";
            this.swLabel3.PrivacyModeReplacementText = "***";
            this.swLabel3.Size = new System.Drawing.Size(167, 22);
            this.swLabel3.TabIndex = 18;
            this.swLabel3.Text = "Current Liquidation Price";
            this.swLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel3.WidgetLabelFontSize = 15F;
            // 
            // swLabel2
            // 
            this.swLabel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.swLabel2.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.swLabel2.HideInPrivacyMode = false;
            this.swLabel2.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel2.Location = new System.Drawing.Point(1, 1);
            this.swLabel2.Margin = new System.Windows.Forms.Padding(1);
            this.swLabel2.Name = "swLabel2";
            this.swLabel2.PrivacyModeReplacementText = "***";
            this.swLabel2.Size = new System.Drawing.Size(167, 21);
            this.swLabel2.TabIndex = 17;
            this.swLabel2.Text = "Current Margin";
            this.swLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel2.WidgetLabelFontSize = 15F;
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 89);
            this.panel2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(339, 23);
            this.panel2.TabIndex = 19;
            // 
            // tpnlQuickQtys
            // 
            this.tpnlQuickQtys.ColumnCount = 5;
            this.tpnlQuickQtys.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tpnlQuickQtys.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tpnlQuickQtys.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tpnlQuickQtys.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tpnlQuickQtys.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tpnlQuickQtys.Controls.Add(this.btn3, 0, 0);
            this.tpnlQuickQtys.Controls.Add(this.btn4, 0, 0);
            this.tpnlQuickQtys.Controls.Add(this.btn1, 0, 0);
            this.tpnlQuickQtys.Controls.Add(this.btn2, 0, 0);
            this.tpnlQuickQtys.Controls.Add(this.btn5, 3, 0);
            this.tpnlQuickQtys.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlQuickQtys.Location = new System.Drawing.Point(0, 64);
            this.tpnlQuickQtys.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.tpnlQuickQtys.Name = "tpnlQuickQtys";
            this.tpnlQuickQtys.RowCount = 1;
            this.tpnlQuickQtys.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlQuickQtys.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tpnlQuickQtys.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tpnlQuickQtys.Size = new System.Drawing.Size(339, 25);
            this.tpnlQuickQtys.TabIndex = 18;
            this.tpnlQuickQtys.CellPaint += new System.Windows.Forms.TableLayoutCellPaintEventHandler(this.tpnlQuickQtys_CellPaint);
            this.tpnlQuickQtys.Paint += new System.Windows.Forms.PaintEventHandler(this.tpnlQuickQtys_Paint);
            // 
            // btn3
            // 
            this.btn3.AutoEllipsis = true;
            this.btn3.BackColor = System.Drawing.Color.FromArgb(21, 40, 43);
            this.btn3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btn3.FlatAppearance.BorderSize = 0;
            this.btn3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn3.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btn3.FontStyle = System.Drawing.FontStyle.Bold;
            this.btn3.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.btn3.Image = null;
            this.btn3.ImageDisabled = null;
            this.btn3.Location = new System.Drawing.Point(135, 1);
            this.btn3.Margin = new System.Windows.Forms.Padding(1);
            this.btn3.Name = "btn3";
            this.btn3.ShowBorder = false;
            this.btn3.Size = new System.Drawing.Size(65, 23);
            this.btn3.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionSix;
            this.btn3.TabIndex = 22;
            this.btn3.Text = "50%";
            this.btn3.UseVisualStyleBackColor = false;
            this.btn3.Click += new System.EventHandler(this.btnPercentage_Click);
            // 
            // btn4
            // 
            this.btn4.AutoEllipsis = true;
            this.btn4.BackColor = System.Drawing.Color.FromArgb(21, 40, 43);
            this.btn4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btn4.FlatAppearance.BorderSize = 0;
            this.btn4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn4.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btn4.FontStyle = System.Drawing.FontStyle.Bold;
            this.btn4.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.btn4.Image = null;
            this.btn4.ImageDisabled = null;
            this.btn4.Location = new System.Drawing.Point(202, 1);
            this.btn4.Margin = new System.Windows.Forms.Padding(1);
            this.btn4.Name = "btn4";
            this.btn4.ShowBorder = false;
            this.btn4.Size = new System.Drawing.Size(65, 23);
            this.btn4.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionSix;
            this.btn4.TabIndex = 21;
            this.btn4.Text = "80%";
            this.btn4.UseVisualStyleBackColor = false;
            this.btn4.Click += new System.EventHandler(this.btnPercentage_Click);
            // 
            // btn1
            // 
            this.btn1.AutoEllipsis = true;
            this.btn1.BackColor = System.Drawing.Color.FromArgb(21, 40, 43);
            this.btn1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btn1.FlatAppearance.BorderSize = 0;
            this.btn1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btn1.FontStyle = System.Drawing.FontStyle.Bold;
            this.btn1.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.btn1.Image = null;
            this.btn1.ImageDisabled = null;
            this.btn1.Location = new System.Drawing.Point(1, 1);
            this.btn1.Margin = new System.Windows.Forms.Padding(1);
            this.btn1.Name = "btn1";
            this.btn1.ShowBorder = false;
            this.btn1.Size = new System.Drawing.Size(65, 23);
            this.btn1.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionSix;
            this.btn1.TabIndex = 20;
            this.btn1.Tag = "";
            this.btn1.Text = "10%";
            this.btn1.UseVisualStyleBackColor = false;
            this.btn1.Click += new System.EventHandler(this.btnPercentage_Click);
            // 
            // btn2
            // 
            this.btn2.AutoEllipsis = true;
            this.btn2.BackColor = System.Drawing.Color.FromArgb(21, 40, 43);
            this.btn2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btn2.FlatAppearance.BorderSize = 0;
            this.btn2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btn2.FontStyle = System.Drawing.FontStyle.Bold;
            this.btn2.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.btn2.Image = null;
            this.btn2.ImageDisabled = null;
            this.btn2.Location = new System.Drawing.Point(68, 1);
            this.btn2.Margin = new System.Windows.Forms.Padding(1);
            this.btn2.Name = "btn2";
            this.btn2.ShowBorder = false;
            this.btn2.Size = new System.Drawing.Size(65, 23);
            this.btn2.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionSix;
            this.btn2.TabIndex = 19;
            this.btn2.Text = "20%";
            this.btn2.UseVisualStyleBackColor = false;
            this.btn2.Click += new System.EventHandler(this.btnPercentage_Click);
            // 
            // btn5
            // 
            this.btn5.AutoEllipsis = true;
            this.btn5.BackColor = System.Drawing.Color.FromArgb(21, 40, 43);
            this.btn5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btn5.FlatAppearance.BorderSize = 0;
            this.btn5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn5.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btn5.FontStyle = System.Drawing.FontStyle.Bold;
            this.btn5.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.btn5.Image = null;
            this.btn5.ImageDisabled = null;
            this.btn5.Location = new System.Drawing.Point(269, 1);
            this.btn5.Margin = new System.Windows.Forms.Padding(1);
            this.btn5.Name = "btn5";
            this.btn5.ShowBorder = false;
            this.btn5.Size = new System.Drawing.Size(69, 23);
            this.btn5.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionSix;
            this.btn5.TabIndex = 18;
            this.btn5.Text = "100%";
            this.btn5.UseVisualStyleBackColor = false;
            this.btn5.Click += new System.EventHandler(this.btnPercentage_Click);
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.ucAmount);
            this.panel8.Controls.Add(this.lblDescription);
            this.panel8.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel8.Location = new System.Drawing.Point(0, 0);
            this.panel8.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(339, 64);
            this.panel8.TabIndex = 16;
            // 
            // ucAmount
            // 
            this.ucAmount.AllowZeroValue = false;
            this.ucAmount.BackColor = System.Drawing.Color.White;
            this.ucAmount.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.ucAmount.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.ucAmount.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucAmount.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.ucAmount.HideOnMouseClickOffControl = false;
            this.ucAmount.HighlightCurrency = false;
            this.ucAmount.HighlightOnFocus = false;
            this.ucAmount.IncrementDecrementWidth = 39;
            this.ucAmount.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
            this.ucAmount.IsApproxomateValue = false;
            this.ucAmount.IsDefaultQuantityUnit = false;
            this.ucAmount.IsEditData = false;
            this.ucAmount.Location = new System.Drawing.Point(0, 23);
            this.ucAmount.Margin = new System.Windows.Forms.Padding(6, 4, 6, 4);
            this.ucAmount.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
            this.ucAmount.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.ucAmount.Name = "ucAmount";
            this.ucAmount.PaddingFillColour = System.Drawing.Color.FromArgb(37, 86, 95);
            this.ucAmount.PricingWidgetSelectAndExecuteSettings = NumericValueControl.PricingWidgetSelectAndExecuteSettings.ReadFromUserSettings;
            this.ucAmount.SelectedCurrency = "";
            this.ucAmount.ShowAcceptButton = false;
            this.ucAmount.ShowIncrementButtons = true;
            this.ucAmount.Size = new System.Drawing.Size(339, 35);
            this.ucAmount.TabIndex = 15;
            this.ucAmount.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.ucAmount.TextBoxFont = new System.Drawing.Font("Segoe UI Semibold", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.ucAmount.ValidateOnValueChange = true;
            this.ucAmount.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this.ucAmount.ValueSelectionWidgetEnabled = false;
            this.ucAmount.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
            // 
            // lblDescription
            // 
            this.lblDescription.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblDescription.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblDescription.HideInPrivacyMode = false;
            this.lblDescription.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblDescription.Location = new System.Drawing.Point(0, 0);
            this.lblDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.PrivacyModeReplacementText = "***";
            this.lblDescription.Size = new System.Drawing.Size(339, 23);
            this.lblDescription.TabIndex = 16;
            this.lblDescription.Text = "Increase Margin (ADA)";
            this.lblDescription.WidgetLabelFontSize = 15F;
            // 
            // pnlOuter
            // 
            this.pnlOuter.Controls.Add(this.pnlInner);
            this.pnlOuter.Controls.Add(this.tableLayoutPanel2);
            this.pnlOuter.Controls.Add(this.lblTitle);
            this.pnlOuter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlOuter.Location = new System.Drawing.Point(0, 0);
            this.pnlOuter.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlOuter.Name = "pnlOuter";
            this.pnlOuter.Padding = new System.Windows.Forms.Padding(30, 0, 30, 0);
            this.pnlOuter.Size = new System.Drawing.Size(399, 361);
            this.pnlOuter.TabIndex = 20;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Controls.Add(this.rbtnDecrease, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.rbtnIncrease, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(30, 80);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(339, 58);
            this.tableLayoutPanel2.TabIndex = 22;
            // 
            // rbtnDecrease
            // 
            this.rbtnDecrease.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnDecrease.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Line;
            this.rbtnDecrease.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbtnDecrease.FontBold = false;
            this.rbtnDecrease.FontSize = 9F;
            this.rbtnDecrease.Location = new System.Drawing.Point(183, 3);
            this.rbtnDecrease.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.rbtnDecrease.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnDecrease.Name = "rbtnDecrease";
            this.rbtnDecrease.OverrideTheme = true;
            this.rbtnDecrease.Size = new System.Drawing.Size(152, 29);
            this.rbtnDecrease.TabIndex = 0;
            this.rbtnDecrease.Text = "Decrease (-)";
            this.rbtnDecrease.UseVisualStyleBackColor = true;
            this.rbtnDecrease.CheckedChanged += new System.EventHandler(this.rbtnInDecrease_CheckedChanged);
            // 
            // rbtnIncrease
            // 
            this.rbtnIncrease.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnIncrease.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Line;
            this.rbtnIncrease.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbtnIncrease.FontBold = false;
            this.rbtnIncrease.FontSize = 9F;
            this.rbtnIncrease.Location = new System.Drawing.Point(4, 3);
            this.rbtnIncrease.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.rbtnIncrease.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnIncrease.Name = "rbtnIncrease";
            this.rbtnIncrease.OverrideTheme = true;
            this.rbtnIncrease.Size = new System.Drawing.Size(151, 29);
            this.rbtnIncrease.TabIndex = 1;
            this.rbtnIncrease.Text = "Increase (+)";
            this.rbtnIncrease.UseVisualStyleBackColor = true;
            this.rbtnIncrease.CheckedChanged += new System.EventHandler(this.rbtnInDecrease_CheckedChanged);
            // 
            // lblTitle
            // 
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitle.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblTitle.HideInPrivacyMode = false;
            this.lblTitle.LabelType = Sandwich.CustomControls.swLabel.Type.Title;
            this.lblTitle.Location = new System.Drawing.Point(30, 0);
            this.lblTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.PrivacyModeReplacementText = "***";
            this.lblTitle.Size = new System.Drawing.Size(339, 80);
            this.lblTitle.TabIndex = 20;
            this.lblTitle.Text = "Adjust Margin";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle.WidgetLabelFontSize = 15F;
            // 
            // panel1
            // 
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(200, 100);
            this.panel1.TabIndex = 0;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.Controls.Add(this.swLabel8, 1, 2);
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 3;
            this.tableLayoutPanel3.Size = new System.Drawing.Size(200, 100);
            this.tableLayoutPanel3.TabIndex = 0;
            // 
            // swLabel8
            // 
            this.swLabel8.Dock = System.Windows.Forms.DockStyle.Top;
            this.swLabel8.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.swLabel8.HideInPrivacyMode = false;
            this.swLabel8.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel8.Location = new System.Drawing.Point(101, 1);
            this.swLabel8.Margin = new System.Windows.Forms.Padding(1);
            this.swLabel8.Name = "swLabel8";
            this.swLabel8.PrivacyModeReplacementText = "***";
            this.swLabel8.Size = new System.Drawing.Size(98, 21);
            this.swLabel8.TabIndex = 22;
            this.swLabel8.Text = "53,655.94 USDT";
            this.swLabel8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.swLabel8.WidgetLabelFontSize = 15F;
            // 
            // swLabel9
            // 
            this.swLabel9.Dock = System.Windows.Forms.DockStyle.Top;
            this.swLabel9.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.swLabel9.HideInPrivacyMode = false;
            this.swLabel9.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel9.Location = new System.Drawing.Point(101, 1);
            this.swLabel9.Margin = new System.Windows.Forms.Padding(1);
            this.swLabel9.Name = "swLabel9";
            this.swLabel9.PrivacyModeReplacementText = "***";
            this.swLabel9.Size = new System.Drawing.Size(287, 21);
            this.swLabel9.TabIndex = 21;
            this.swLabel9.Text = "311.91 USDT";
            this.swLabel9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.swLabel9.WidgetLabelFontSize = 15F;
            // 
            // frmAdjustMargin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(399, 413);
            this.Controls.Add(this.pnlOuter);
            this.Controls.Add(this.ucFooter);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAdjustMargin";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Sandwich";
            this.Load += new System.EventHandler(this.frmAdjustMargin_Load);
            this.pnlInner.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tpnlQuickQtys.ResumeLayout(false);
            this.panel8.ResumeLayout(false);
            this.pnlOuter.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private Sandwich.CustomControls.swFormFooter ucFooter;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel pnlInner;
        private System.Windows.Forms.Panel pnlOuter;
        private Sandwich.CustomControls.swLabel lblTitle;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Sandwich.CustomControls.swLabel lblMaxDescription;
        private Sandwich.CustomControls.swLabel swLabel3;
        private Sandwich.CustomControls.swLabel swLabel2;
        private System.Windows.Forms.Panel panel8;
        private NumericValueControl.NumericValueControl ucAmount;
        private Sandwich.CustomControls.swLabel lblDescription;
        private Sandwich.CustomControls.swLabel lblCurrentLiqPrice;
        private Sandwich.CustomControls.swLabel lblMax;
        private Sandwich.CustomControls.swLabel lblCurrentMargin;
        private Sandwich.CustomControls.swRadioButton rbtnIncrease;
        private Sandwich.CustomControls.swRadioButton rbtnDecrease;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tpnlQuickQtys;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private Sandwich.CustomControls.swLabel swLabel8;
        private Sandwich.CustomControls.swLabel swLabel9;
        private System.Windows.Forms.Panel panel2;
        private Sandwich.CustomControls.swButton btn100;
        private Sandwich.CustomControls.swButton btn50;
        private Sandwich.CustomControls.swButton btn80;
        private Sandwich.CustomControls.swButton btn10;
        private Sandwich.CustomControls.swButton btn20;
        private Sandwich.CustomControls.swButton btn3;
        private Sandwich.CustomControls.swButton btn4;
        private Sandwich.CustomControls.swButton btn1;
        private Sandwich.CustomControls.swButton btn2;
        private Sandwich.CustomControls.swButton btn5;
    }
}
