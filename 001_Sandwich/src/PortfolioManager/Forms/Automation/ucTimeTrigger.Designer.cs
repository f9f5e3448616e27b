namespace Sandwich.PortfolioManager.Forms.Automation
{
    partial class ucTimeTrigger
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tpnlTimetrigger = new System.Windows.Forms.TableLayoutPanel();
            this.ucDateTime1 = new Sandwich.PortfolioManager.Forms.Automation.ucDateTime();
            this.rbtnStartAt = new Sandwich.CustomControls.swRadioButton();
            this.rbtnStartIn = new Sandwich.CustomControls.swRadioButton();
            this.nvcStartIn = new Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl();
            this.tpnlTimetrigger.SuspendLayout();
            this.SuspendLayout();
            // 
            // tpnlTimetrigger
            // 
            this.tpnlTimetrigger.ColumnCount = 3;
            this.tpnlTimetrigger.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.tpnlTimetrigger.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.tpnlTimetrigger.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlTimetrigger.Controls.Add(this.ucDateTime1, 1, 1);
            this.tpnlTimetrigger.Controls.Add(this.rbtnStartAt, 0, 1);
            this.tpnlTimetrigger.Controls.Add(this.rbtnStartIn, 0, 0);
            this.tpnlTimetrigger.Controls.Add(this.nvcStartIn, 1, 0);
            this.tpnlTimetrigger.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlTimetrigger.Location = new System.Drawing.Point(0, 30);
            this.tpnlTimetrigger.Margin = new System.Windows.Forms.Padding(2);
            this.tpnlTimetrigger.Name = "tpnlTimetrigger";
            this.tpnlTimetrigger.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.tpnlTimetrigger.RowCount = 3;
            this.tpnlTimetrigger.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.tpnlTimetrigger.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlTimetrigger.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlTimetrigger.Size = new System.Drawing.Size(550, 122);
            this.tpnlTimetrigger.TabIndex = 114;
            // 
            // ucDateTime1
            // 
            this.tpnlTimetrigger.SetColumnSpan(this.ucDateTime1, 2);
            this.ucDateTime1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucDateTime1.Enabled = false;
            this.ucDateTime1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.ucDateTime1.Location = new System.Drawing.Point(98, 48);
            this.ucDateTime1.Name = "ucDateTime1";
            this.ucDateTime1.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.ucDateTime1.ShowValuesWhenDisabled = true;
            this.ucDateTime1.Size = new System.Drawing.Size(429, 51);
            this.ucDateTime1.TabIndex = 3;
            // 
            // rbtnStartAt
            // 
            this.rbtnStartAt.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnStartAt.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Standard;
            this.rbtnStartAt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbtnStartAt.FontBold = false;
            this.rbtnStartAt.FontSize = 9F;
            this.rbtnStartAt.Location = new System.Drawing.Point(23, 48);
            this.rbtnStartAt.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnStartAt.Name = "rbtnStartAt";
            this.rbtnStartAt.OverrideTheme = false;
            this.rbtnStartAt.Padding = new System.Windows.Forms.Padding(0, 0, 0, 14);
            this.rbtnStartAt.Size = new System.Drawing.Size(69, 51);
            this.rbtnStartAt.TabIndex = 2;
            this.rbtnStartAt.Text = "Start at";
            this.rbtnStartAt.UseVisualStyleBackColor = true;
            this.rbtnStartAt.CheckedChanged += new System.EventHandler(this.rbtnStartAt_CheckedChanged);
            // 
            // rbtnStartIn
            // 
            this.rbtnStartIn.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnStartIn.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Standard;
            this.rbtnStartIn.Checked = true;
            this.rbtnStartIn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbtnStartIn.FontBold = false;
            this.rbtnStartIn.FontSize = 9F;
            this.rbtnStartIn.Location = new System.Drawing.Point(23, 3);
            this.rbtnStartIn.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnStartIn.Name = "rbtnStartIn";
            this.rbtnStartIn.OverrideTheme = false;
            this.rbtnStartIn.Size = new System.Drawing.Size(69, 39);
            this.rbtnStartIn.TabIndex = 1;
            this.rbtnStartIn.TabStop = true;
            this.rbtnStartIn.Text = "Start in";
            this.rbtnStartIn.UseVisualStyleBackColor = true;
            // 
            // nvcStartIn
            // 
            this.nvcStartIn.AllowZeroValue = false;
            this.nvcStartIn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(35)))), ((int)(((byte)(38)))));
            this.nvcStartIn.BorderStyle = Sandwich.CustomControls.swBorderStyle.Gradient;
            this.nvcStartIn.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.nvcStartIn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvcStartIn.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.nvcStartIn.HideOnMouseClickOffControl = false;
            this.nvcStartIn.HighlightCurrency = false;
            this.nvcStartIn.HighlightOnFocus = false;
            this.nvcStartIn.IncrementDecrementWidth = 20;
            this.nvcStartIn.IncrementSize = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nvcStartIn.IsApproxomateValue = false;
            this.nvcStartIn.IsDefaultQuantityUnit = false;
            this.nvcStartIn.IsEditData = false;
            this.nvcStartIn.Location = new System.Drawing.Point(99, 2);
            this.nvcStartIn.Margin = new System.Windows.Forms.Padding(4, 2, 5, 2);
            this.nvcStartIn.MaximumValue = new decimal(new int[] {
            -1,
            -1,
            -1,
            0});
            this.nvcStartIn.MinimumValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.nvcStartIn.Name = "nvcStartIn";
            this.nvcStartIn.Padding = new System.Windows.Forms.Padding(1);
            this.nvcStartIn.PaddingFillColour = System.Drawing.Color.FromArgb(((int)(((byte)(19)))), ((int)(((byte)(54)))), ((int)(((byte)(59)))));
            this.nvcStartIn.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.ReadFromUserSettings;
            this.nvcStartIn.SelectedCurrency = null;
            this.nvcStartIn.ShowAcceptButton = false;
            this.nvcStartIn.ShowIncrementButtons = true;
            this.nvcStartIn.Size = new System.Drawing.Size(141, 41);
            this.nvcStartIn.TabIndex = 4;
            this.nvcStartIn.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.nvcStartIn.TextBoxFont = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.nvcStartIn.ValidateOnValueChange = true;
            this.nvcStartIn.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.nvcStartIn.ValueSelectionWidgetEnabled = false;
            this.nvcStartIn.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.UserCurrency;
            // 
            // ucTimeTrigger
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.tpnlTimetrigger);
            this.Name = "ucTimeTrigger";
            this.Padding = new System.Windows.Forms.Padding(0, 30, 0, 0);
            this.Size = new System.Drawing.Size(550, 170);
            this.tpnlTimetrigger.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tpnlTimetrigger;
        private ucDateTime ucDateTime1;
        private CustomControls.swRadioButton rbtnStartAt;
        private CustomControls.swRadioButton rbtnStartIn;
        private PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl nvcStartIn;
    }
}
