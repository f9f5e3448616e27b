namespace Sandwich.PortfolioManager.Forms.LeverageAndMargin
{
    partial class frmAdjustLeverageMargin
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAdjustLeverageMargin));
            this.rbtnIsolated = new Sandwich.CustomControls.swRadioButton();
            this.rbtnCross = new Sandwich.CustomControls.swRadioButton();
            this.lblTitle = new Sandwich.CustomControls.swLabel();
            this.pnlRbtns = new System.Windows.Forms.Panel();
            this.swLabel5 = new Sandwich.CustomControls.swLabel();
            this.swLabel6 = new Sandwich.CustomControls.swLabel();
            this.btn5x = new Sandwich.CustomControls.swButton();
            this.btn10x = new Sandwich.CustomControls.swButton();
            this.btn100x = new Sandwich.CustomControls.swButton();
            this.numericValueControl1 = new Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl();
            this.lblInfoMargin = new Sandwich.CustomControls.swLabel();
            this.swLabel11 = new Sandwich.CustomControls.swLabel();
            this.rbtnHedge = new Sandwich.CustomControls.swRadioButton();
            this.rbtnOneway = new Sandwich.CustomControls.swRadioButton();
            this.lblWarning = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.swToggle1 = new Sandwich.CustomControls.swToggle();
            this.swFormFooter1 = new Sandwich.CustomControls.swFormFooter();
            this.panel2 = new System.Windows.Forms.Panel();
            this.pnlRbtns.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // rbtnIsolated
            // 
            this.rbtnIsolated.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnIsolated.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Standard;
            this.rbtnIsolated.Dock = System.Windows.Forms.DockStyle.Left;
            this.rbtnIsolated.FontBold = false;
            this.rbtnIsolated.FontSize = 9F;
            this.rbtnIsolated.HoverColor = null;
            this.rbtnIsolated.Location = new System.Drawing.Point(118, 0);
            this.rbtnIsolated.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.rbtnIsolated.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnIsolated.Name = "rbtnIsolated";
            this.rbtnIsolated.OverrideTheme = false;
            this.rbtnIsolated.Size = new System.Drawing.Size(118, 21);
            this.rbtnIsolated.SlectionLineSide = null;
            this.rbtnIsolated.TabIndex = 1;
            this.rbtnIsolated.TabStop = true;
            this.rbtnIsolated.Text = "Isolated";
            this.rbtnIsolated.UseVisualStyleBackColor = true;
            // 
            // rbtnCross
            // 
            this.rbtnCross.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnCross.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Standard;
            this.rbtnCross.Dock = System.Windows.Forms.DockStyle.Left;
            this.rbtnCross.FontBold = false;
            this.rbtnCross.FontSize = 9F;
            this.rbtnCross.HoverColor = null;
            this.rbtnCross.Location = new System.Drawing.Point(0, 0);
            this.rbtnCross.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.rbtnCross.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnCross.Name = "rbtnCross";
            this.rbtnCross.OverrideTheme = false;
            this.rbtnCross.Size = new System.Drawing.Size(118, 21);
            this.rbtnCross.SlectionLineSide = null;
            this.rbtnCross.TabIndex = 2;
            this.rbtnCross.TabStop = true;
            this.rbtnCross.Text = "Cross";
            this.rbtnCross.UseVisualStyleBackColor = true;
            this.rbtnCross.CheckedChanged += new System.EventHandler(this.rbtnCross_CheckedChanged);
            // 
            // lblTitle
            // 
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitle.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblTitle.HideInPrivacyMode = false;
            this.lblTitle.LabelType = Sandwich.CustomControls.swLabel.Type.Heading;
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.PrivacyModeReplacementText = "***";
            this.lblTitle.Size = new System.Drawing.Size(358, 62);
            this.lblTitle.TabIndex = 3;
            this.lblTitle.Text = "Trading Settings";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblTitle.WidgetLabelFontSize = 12F;
            // 
            // pnlRbtns
            // 
            this.pnlRbtns.Controls.Add(this.rbtnIsolated);
            this.pnlRbtns.Controls.Add(this.rbtnCross);
            this.pnlRbtns.Location = new System.Drawing.Point(65, 178);
            this.pnlRbtns.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlRbtns.Name = "pnlRbtns";
            this.pnlRbtns.Size = new System.Drawing.Size(202, 21);
            this.pnlRbtns.TabIndex = 5;
            // 
            // swLabel5
            // 
            this.swLabel5.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.swLabel5.HideInPrivacyMode = false;
            this.swLabel5.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            this.swLabel5.Location = new System.Drawing.Point(63, 144);
            this.swLabel5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.swLabel5.Name = "swLabel5";
            this.swLabel5.PrivacyModeReplacementText = "***";
            this.swLabel5.Size = new System.Drawing.Size(111, 28);
            this.swLabel5.TabIndex = 11;
            this.swLabel5.Text = "Margin Mode";
            this.swLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel5.WidgetLabelFontSize = 15F;
            // 
            // swLabel6
            // 
            this.swLabel6.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.swLabel6.HideInPrivacyMode = false;
            this.swLabel6.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            this.swLabel6.Location = new System.Drawing.Point(63, 229);
            this.swLabel6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.swLabel6.Name = "swLabel6";
            this.swLabel6.PrivacyModeReplacementText = "***";
            this.swLabel6.Size = new System.Drawing.Size(94, 22);
            this.swLabel6.TabIndex = 13;
            this.swLabel6.Text = "Leverage";
            this.swLabel6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel6.WidgetLabelFontSize = 15F;
            // 
            // btn5x
            // 
            this.btn5x.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.btn5x.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn5x.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.btn5x.FontStyle = System.Drawing.FontStyle.Bold;
            this.btn5x.Image = null;
            this.btn5x.ImageDisabled = null;
            this.btn5x.Location = new System.Drawing.Point(169, 265);
            this.btn5x.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btn5x.Name = "btn5x";
            this.btn5x.ShowBorder = true;
            this.btn5x.Size = new System.Drawing.Size(37, 37);
            this.btn5x.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.btn5x.TabIndex = 15;
            this.btn5x.Text = "x5";
            this.btn5x.UseVisualStyleBackColor = true;
            this.btn5x.Click += new System.EventHandler(this.btnXLeverage_Click);
            // 
            // btn10x
            // 
            this.btn10x.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.btn10x.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn10x.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.btn10x.FontStyle = System.Drawing.FontStyle.Bold;
            this.btn10x.Image = null;
            this.btn10x.ImageDisabled = null;
            this.btn10x.Location = new System.Drawing.Point(212, 265);
            this.btn10x.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btn10x.Name = "btn10x";
            this.btn10x.ShowBorder = true;
            this.btn10x.Size = new System.Drawing.Size(37, 37);
            this.btn10x.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.btn10x.TabIndex = 16;
            this.btn10x.Text = "x10";
            this.btn10x.UseVisualStyleBackColor = true;
            this.btn10x.Click += new System.EventHandler(this.btnXLeverage_Click);
            // 
            // btn100x
            // 
            this.btn100x.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(19)))), ((int)(((byte)(54)))), ((int)(((byte)(59)))));
            this.btn100x.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.btn100x.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn100x.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.btn100x.FontStyle = System.Drawing.FontStyle.Bold;
            this.btn100x.Image = null;
            this.btn100x.ImageDisabled = null;
            this.btn100x.Location = new System.Drawing.Point(256, 265);
            this.btn100x.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btn100x.Name = "btn100x";
            this.btn100x.ShowBorder = true;
            this.btn100x.Size = new System.Drawing.Size(37, 37);
            this.btn100x.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.btn100x.TabIndex = 17;
            this.btn100x.Text = "x100";
            this.btn100x.UseVisualStyleBackColor = false;
            this.btn100x.Click += new System.EventHandler(this.btnXLeverage_Click);
            // 
            // numericValueControl1
            // 
            this.numericValueControl1.AllowZeroValue = true;
            this.numericValueControl1.BackColor = System.Drawing.Color.White;
            this.numericValueControl1.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.numericValueControl1.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.numericValueControl1.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.numericValueControl1.HideOnMouseClickOffControl = false;
            this.numericValueControl1.HighlightCurrency = false;
            this.numericValueControl1.HighlightOnFocus = false;
            this.numericValueControl1.IncrementDecrementWidth = 20;
            this.numericValueControl1.IncrementSize = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericValueControl1.IsApproxomateValue = false;
            this.numericValueControl1.IsDefaultQuantityUnit = true;
            this.numericValueControl1.IsEditData = false;
            this.numericValueControl1.Location = new System.Drawing.Point(66, 265);
            this.numericValueControl1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.numericValueControl1.MaximumValue = new decimal(new int[] {
            -1,
            -1,
            -1,
            0});
            this.numericValueControl1.MinimumValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numericValueControl1.Name = "numericValueControl1";
            this.numericValueControl1.Padding = new System.Windows.Forms.Padding(1);
            this.numericValueControl1.PaddingFillColour = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.numericValueControl1.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.numericValueControl1.SelectedCurrency = null;
            this.numericValueControl1.ShowAcceptButton = false;
            this.numericValueControl1.ShowIncrementButtons = true;
            this.numericValueControl1.Size = new System.Drawing.Size(95, 37);
            this.numericValueControl1.TabIndex = 18;
            this.numericValueControl1.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.numericValueControl1.TextBoxFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.numericValueControl1.ValidateOnValueChange = false;
            this.numericValueControl1.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numericValueControl1.ValueSelectionWidgetEnabled = false;
            this.numericValueControl1.TextBoxTextChanged += new System.EventHandler(this.numericValueControl1_TextBoxTextChanged);
            // 
            // lblInfoMargin
            // 
            this.lblInfoMargin.Cursor = System.Windows.Forms.Cursors.Help;
            this.lblInfoMargin.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblInfoMargin.HideInPrivacyMode = false;
            this.lblInfoMargin.Image = ((System.Drawing.Image)(resources.GetObject("lblInfoMargin.Image")));
            this.lblInfoMargin.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            this.lblInfoMargin.Location = new System.Drawing.Point(317, 13);
            this.lblInfoMargin.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInfoMargin.Name = "lblInfoMargin";
            this.lblInfoMargin.PrivacyModeReplacementText = "***";
            this.lblInfoMargin.Size = new System.Drawing.Size(38, 38);
            this.lblInfoMargin.TabIndex = 76;
            this.lblInfoMargin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoMargin.WidgetLabelFontSize = 15F;
            this.lblInfoMargin.Click += new System.EventHandler(this.lblInfo_Click);
            // 
            // swLabel11
            // 
            this.swLabel11.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.swLabel11.HideInPrivacyMode = false;
            this.swLabel11.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            this.swLabel11.Location = new System.Drawing.Point(63, 64);
            this.swLabel11.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.swLabel11.Name = "swLabel11";
            this.swLabel11.PrivacyModeReplacementText = "***";
            this.swLabel11.Size = new System.Drawing.Size(111, 28);
            this.swLabel11.TabIndex = 79;
            this.swLabel11.Text = "Position Mode";
            this.swLabel11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel11.WidgetLabelFontSize = 15F;
            // 
            // rbtnHedge
            // 
            this.rbtnHedge.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnHedge.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Standard;
            this.rbtnHedge.FontBold = false;
            this.rbtnHedge.FontSize = 9F;
            this.rbtnHedge.HoverColor = null;
            this.rbtnHedge.Location = new System.Drawing.Point(183, 95);
            this.rbtnHedge.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.rbtnHedge.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnHedge.Name = "rbtnHedge";
            this.rbtnHedge.OverrideTheme = false;
            this.rbtnHedge.Size = new System.Drawing.Size(118, 21);
            this.rbtnHedge.SlectionLineSide = null;
            this.rbtnHedge.TabIndex = 77;
            this.rbtnHedge.TabStop = true;
            this.rbtnHedge.Text = "Hedge";
            this.rbtnHedge.UseVisualStyleBackColor = true;
            this.rbtnHedge.CheckedChanged += new System.EventHandler(this.rbtnHedge_CheckedChanged);
            // 
            // rbtnOneway
            // 
            this.rbtnOneway.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnOneway.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Standard;
            this.rbtnOneway.FontBold = false;
            this.rbtnOneway.FontSize = 9F;
            this.rbtnOneway.HoverColor = null;
            this.rbtnOneway.Location = new System.Drawing.Point(65, 95);
            this.rbtnOneway.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.rbtnOneway.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnOneway.Name = "rbtnOneway";
            this.rbtnOneway.OverrideTheme = false;
            this.rbtnOneway.Size = new System.Drawing.Size(118, 21);
            this.rbtnOneway.SlectionLineSide = null;
            this.rbtnOneway.TabIndex = 78;
            this.rbtnOneway.TabStop = true;
            this.rbtnOneway.Text = "One-Way";
            this.rbtnOneway.UseVisualStyleBackColor = true;
            this.rbtnOneway.CheckedChanged += new System.EventHandler(this.rbtnHedge_CheckedChanged);
            // 
            // lblWarning
            // 
            this.lblWarning.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblWarning.Location = new System.Drawing.Point(0, 316);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(358, 43);
            this.lblWarning.TabIndex = 80;
            this.lblWarning.Text = "You currently have open orders or positions. Position Mode\r\nmodifications may not" +
    " be allowed by the exchange.";
            this.lblWarning.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.swToggle1);
            this.panel1.Controls.Add(this.lblWarning);
            this.panel1.Controls.Add(this.swLabel11);
            this.panel1.Controls.Add(this.rbtnHedge);
            this.panel1.Controls.Add(this.lblTitle);
            this.panel1.Controls.Add(this.rbtnOneway);
            this.panel1.Controls.Add(this.lblInfoMargin);
            this.panel1.Controls.Add(this.numericValueControl1);
            this.panel1.Controls.Add(this.pnlRbtns);
            this.panel1.Controls.Add(this.btn100x);
            this.panel1.Controls.Add(this.swLabel5);
            this.panel1.Controls.Add(this.btn10x);
            this.panel1.Controls.Add(this.swLabel6);
            this.panel1.Controls.Add(this.btn5x);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(4, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(358, 359);
            this.panel1.TabIndex = 81;
            // 
            // swToggle1
            // 
            this.swToggle1.Checked = false;
            this.swToggle1.Location = new System.Drawing.Point(81, 122);
            this.swToggle1.Name = "swToggle1";
            this.swToggle1.Size = new System.Drawing.Size(186, 20);
            this.swToggle1.TabIndex = 82;
            this.swToggle1.Text = "swToggle1";
            // 
            // swFormFooter1
            // 
            this.swFormFooter1.AcceptButtonEnabled = true;
            this.swFormFooter1.AcceptButtonText = "Accept";
            this.swFormFooter1.BackColor = System.Drawing.Color.White;
            this.swFormFooter1.CancelButtonEnabled = true;
            this.swFormFooter1.CancelButtonText = "Close";
            this.swFormFooter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.swFormFooter1.Location = new System.Drawing.Point(0, 367);
            this.swFormFooter1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.swFormFooter1.Name = "swFormFooter1";
            this.swFormFooter1.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.swFormFooter1.ShowSideBorders = false;
            this.swFormFooter1.ShowTopBorder = true;
            this.swFormFooter1.Size = new System.Drawing.Size(366, 52);
            this.swFormFooter1.TabIndex = 0;
            this.swFormFooter1.Accept += new System.EventHandler(this.swFormFooter1_Accept);
            this.swFormFooter1.Cancel += new System.EventHandler(this.swFormFooter1_Cancel);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(4);
            this.panel2.Size = new System.Drawing.Size(366, 367);
            this.panel2.TabIndex = 82;
            // 
            // frmAdjustLeverageMargin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(366, 419);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.swFormFooter1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAdjustLeverageMargin";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Sandwich";
            this.pnlRbtns.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private Sandwich.CustomControls.swRadioButton rbtnIsolated;
        private Sandwich.CustomControls.swRadioButton rbtnCross;
        private Sandwich.CustomControls.swLabel lblTitle;
        private System.Windows.Forms.Panel pnlRbtns;
        private Sandwich.CustomControls.swLabel swLabel5;
        private Sandwich.CustomControls.swLabel swLabel6;
        private Sandwich.CustomControls.swButton btn5x;
        private Sandwich.CustomControls.swButton btn10x;
        private Sandwich.CustomControls.swButton btn100x;
        private HelperForms.NumericValueControl.NumericValueControl numericValueControl1;
        private CustomControls.swLabel lblInfoMargin;
        private CustomControls.swLabel swLabel11;
        private CustomControls.swRadioButton rbtnHedge;
        private CustomControls.swRadioButton rbtnOneway;
        private System.Windows.Forms.Label lblWarning;
        private System.Windows.Forms.Panel panel1;
        private CustomControls.swFormFooter swFormFooter1;
        private System.Windows.Forms.Panel panel2;
        private CustomControls.swToggle swToggle1;
    }
}
