namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    partial class ucSmartTWAP
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tpnlSmartTWAP;
        private swEditLabel lblTotalTimespan;
        private CustomControls.swInfoLabel lblInfoTotalTimespan;
        private CustomControls.swSlider sldTotalTimespan;
        private CustomControls.swInfoLabel lblInfoDeviation;
        private CustomControls.swLabel lblDeviation;
        private CustomControls.swSlider sldDeviation;
        private System.Windows.Forms.Label label2;
        private CustomControls.swInfoLabel lblInfoMaxSlippage;
        private CustomControls.swDropDownMenu cmbMaxSlippage;
        private System.Windows.Forms.Panel panel1;
        private CustomControls.swInfoLabel lblInfoPriceLimit;
        private CustomControls.swToggle tglPriceLimit;
        private HelperForms.NumericValueControl.NumericValueControl nvcPriceLimit;
        private ucSmartTWAPVisual ucSmartTWAPVisual1;
        private System.Windows.Forms.Panel panel3;
        private CustomControls.swInfoLabel lblReduceOnly;
        private CustomControls.swToggle tglReduceOnly;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose ( bool disposing )
        {
            if ( disposing && ( components != null ) ) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent ( )
        {
            tpnlSmartTWAP = new System.Windows.Forms.TableLayoutPanel();
            panel3 = new System.Windows.Forms.Panel();
            lblReduceOnly = new CustomControls.swInfoLabel();
            tglReduceOnly = new CustomControls.swToggle();
            lblTotalTimespan = new swEditLabel();
            lblInfoTotalTimespan = new CustomControls.swInfoLabel();
            sldTotalTimespan = new CustomControls.swSlider();
            lblInfoDeviation = new CustomControls.swInfoLabel();
            lblDeviation = new CustomControls.swLabel();
            label2 = new System.Windows.Forms.Label();
            lblInfoMaxSlippage = new CustomControls.swInfoLabel();
            cmbMaxSlippage = new CustomControls.swDropDownMenu();
            panel1 = new System.Windows.Forms.Panel();
            lblInfoPriceLimit = new CustomControls.swInfoLabel();
            tglPriceLimit = new CustomControls.swToggle();
            nvcPriceLimit = new HelperForms.NumericValueControl.NumericValueControl();
            sldDeviation = new CustomControls.swSlider();
            ucSmartTWAPVisual1 = new ucSmartTWAPVisual();
            tpnlSmartTWAP.SuspendLayout();
            panel3.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // tpnlSmartTWAP
            // 
            tpnlSmartTWAP.ColumnCount = 4;
            tpnlSmartTWAP.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            tpnlSmartTWAP.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlSmartTWAP.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlSmartTWAP.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tpnlSmartTWAP.Controls.Add(panel3, 0, 8);
            tpnlSmartTWAP.Controls.Add(lblTotalTimespan, 2, 1);
            tpnlSmartTWAP.Controls.Add(lblInfoTotalTimespan, 0, 1);
            tpnlSmartTWAP.Controls.Add(sldTotalTimespan, 0, 2);
            tpnlSmartTWAP.Controls.Add(lblInfoDeviation, 0, 3);
            tpnlSmartTWAP.Controls.Add(lblDeviation, 3, 3);
            tpnlSmartTWAP.Controls.Add(label2, 0, 5);
            tpnlSmartTWAP.Controls.Add(lblInfoMaxSlippage, 0, 6);
            tpnlSmartTWAP.Controls.Add(cmbMaxSlippage, 3, 6);
            tpnlSmartTWAP.Controls.Add(panel1, 0, 7);
            tpnlSmartTWAP.Controls.Add(nvcPriceLimit, 3, 7);
            tpnlSmartTWAP.Controls.Add(sldDeviation, 0, 4);
            tpnlSmartTWAP.Controls.Add(ucSmartTWAPVisual1, 0, 0);
            tpnlSmartTWAP.Dock = System.Windows.Forms.DockStyle.Fill;
            tpnlSmartTWAP.Location = new System.Drawing.Point(0, 0);
            tpnlSmartTWAP.Margin = new System.Windows.Forms.Padding(0);
            tpnlSmartTWAP.Name = "tpnlSmartTWAP";
            tpnlSmartTWAP.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            tpnlSmartTWAP.RowCount = 9;
            tpnlSmartTWAP.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tpnlSmartTWAP.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            tpnlSmartTWAP.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlSmartTWAP.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            tpnlSmartTWAP.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlSmartTWAP.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlSmartTWAP.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            tpnlSmartTWAP.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            tpnlSmartTWAP.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlSmartTWAP.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tpnlSmartTWAP.Size = new System.Drawing.Size(334, 365);
            tpnlSmartTWAP.TabIndex = 4;
            // 
            // panel3
            // 
            tpnlSmartTWAP.SetColumnSpan(panel3, 3);
            panel3.Controls.Add(lblReduceOnly);
            panel3.Controls.Add(tglReduceOnly);
            panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            panel3.Location = new System.Drawing.Point(23, 338);
            panel3.Name = "panel3";
            panel3.Size = new System.Drawing.Size(129, 24);
            panel3.TabIndex = 130;
            // 
            // lblReduceOnly
            // 
            lblReduceOnly.Dock = System.Windows.Forms.DockStyle.Fill;
            lblReduceOnly.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblReduceOnly.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblReduceOnly.HideInPrivacyMode = false;
            lblReduceOnly.InfoText = null;
            lblReduceOnly.LabelType = CustomControls.swLabel.Type.PlainText;
            lblReduceOnly.Location = new System.Drawing.Point(0, 0);
            lblReduceOnly.Name = "lblReduceOnly";
            lblReduceOnly.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            lblReduceOnly.PrivacyModeReplacementText = "***";
            lblReduceOnly.Size = new System.Drawing.Size(91, 24);
            lblReduceOnly.TabIndex = 80;
            lblReduceOnly.Text = "Reduce Only";
            lblReduceOnly.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblReduceOnly.WidgetLabelFontSize = 15F;
            // 
            // tglReduceOnly
            // 
            tglReduceOnly.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            tglReduceOnly.Checked = false;
            tglReduceOnly.Dock = System.Windows.Forms.DockStyle.Right;
            tglReduceOnly.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            tglReduceOnly.Location = new System.Drawing.Point(91, 0);
            tglReduceOnly.Margin = new System.Windows.Forms.Padding(0);
            tglReduceOnly.Name = "tglReduceOnly";
            tglReduceOnly.Size = new System.Drawing.Size(38, 24);
            tglReduceOnly.TabIndex = 117;
            tglReduceOnly.Text = null;
            // 
            // lblTotalTimespan
            // 
            lblTotalTimespan.AlwaysShowPencil = true;
            tpnlSmartTWAP.SetColumnSpan(lblTotalTimespan, 2);
            lblTotalTimespan.Cursor = System.Windows.Forms.Cursors.Hand;
            lblTotalTimespan.Dock = System.Windows.Forms.DockStyle.Fill;
            lblTotalTimespan.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            lblTotalTimespan.FontWeighting = CustomControls.swLabel.FontWeight.Bold;
            lblTotalTimespan.HideInPrivacyMode = false;
            lblTotalTimespan.LabelType = CustomControls.swLabel.Type.PlainText;
            lblTotalTimespan.Location = new System.Drawing.Point(128, 125);
            lblTotalTimespan.Name = "lblTotalTimespan";
            lblTotalTimespan.PrivacyModeReplacementText = "***";
            lblTotalTimespan.Size = new System.Drawing.Size(183, 25);
            lblTotalTimespan.TabIndex = 3;
            lblTotalTimespan.Text = "5m";
            lblTotalTimespan.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblTotalTimespan.WidgetLabelFontSize = 15F;
            lblTotalTimespan.Click += lblTotalTimespan_Click;
            // 
            // lblInfoTotalTimespan
            // 
            tpnlSmartTWAP.SetColumnSpan(lblInfoTotalTimespan, 2);
            lblInfoTotalTimespan.Dock = System.Windows.Forms.DockStyle.Fill;
            lblInfoTotalTimespan.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            lblInfoTotalTimespan.FontWeighting = CustomControls.swLabel.FontWeight.Bold;
            lblInfoTotalTimespan.HideInPrivacyMode = false;
            lblInfoTotalTimespan.InfoText = null;
            lblInfoTotalTimespan.LabelType = CustomControls.swLabel.Type.PlainText;
            lblInfoTotalTimespan.Location = new System.Drawing.Point(23, 125);
            lblInfoTotalTimespan.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            lblInfoTotalTimespan.Name = "lblInfoTotalTimespan";
            lblInfoTotalTimespan.PrivacyModeReplacementText = "***";
            lblInfoTotalTimespan.Size = new System.Drawing.Size(99, 22);
            lblInfoTotalTimespan.TabIndex = 1;
            lblInfoTotalTimespan.Text = "Total Timespan";
            lblInfoTotalTimespan.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblInfoTotalTimespan.WidgetLabelFontSize = 15F;
            // 
            // sldTotalTimespan
            // 
            tpnlSmartTWAP.SetColumnSpan(sldTotalTimespan, 4);
            sldTotalTimespan.Dock = System.Windows.Forms.DockStyle.Fill;
            sldTotalTimespan.FillSlider = true;
            sldTotalTimespan.GripDiameter = 12F;
            sldTotalTimespan.IncrementSize = 5;
            sldTotalTimespan.Location = new System.Drawing.Point(23, 153);
            sldTotalTimespan.MaxValue = 720;
            sldTotalTimespan.MinValue = 5;
            sldTotalTimespan.Name = "sldTotalTimespan";
            sldTotalTimespan.Orientation = CustomControls.Orientation.Horizontal;
            sldTotalTimespan.ShowButtons = true;
            sldTotalTimespan.Size = new System.Drawing.Size(288, 24);
            sldTotalTimespan.SliderHeight = 4F;
            sldTotalTimespan.Style = Theming.ThemeStyleOption.StyleOptionFour;
            sldTotalTimespan.TabIndex = 2;
            sldTotalTimespan.Value = 5;
            sldTotalTimespan.ValueChanged += sldTotalTimespan_ValueChanged;
            // 
            // lblInfoDeviation
            // 
            tpnlSmartTWAP.SetColumnSpan(lblInfoDeviation, 3);
            lblInfoDeviation.Dock = System.Windows.Forms.DockStyle.Fill;
            lblInfoDeviation.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            lblInfoDeviation.FontWeighting = CustomControls.swLabel.FontWeight.Bold;
            lblInfoDeviation.HideInPrivacyMode = false;
            lblInfoDeviation.InfoText = null;
            lblInfoDeviation.LabelType = CustomControls.swLabel.Type.PlainText;
            lblInfoDeviation.Location = new System.Drawing.Point(23, 180);
            lblInfoDeviation.Name = "lblInfoDeviation";
            lblInfoDeviation.PrivacyModeReplacementText = "***";
            lblInfoDeviation.Size = new System.Drawing.Size(129, 25);
            lblInfoDeviation.TabIndex = 85;
            lblInfoDeviation.Text = "Deviation";
            lblInfoDeviation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblInfoDeviation.WidgetLabelFontSize = 15F;
            lblInfoDeviation.Paint += lblInfoDeviation_Paint;
            // 
            // lblDeviation
            // 
            lblDeviation.Dock = System.Windows.Forms.DockStyle.Fill;
            lblDeviation.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            lblDeviation.FontWeighting = CustomControls.swLabel.FontWeight.Bold;
            lblDeviation.HideInPrivacyMode = false;
            lblDeviation.LabelType = CustomControls.swLabel.Type.PlainText;
            lblDeviation.Location = new System.Drawing.Point(158, 180);
            lblDeviation.Name = "lblDeviation";
            lblDeviation.PrivacyModeReplacementText = "***";
            lblDeviation.Size = new System.Drawing.Size(153, 25);
            lblDeviation.TabIndex = 87;
            lblDeviation.Text = "5%";
            lblDeviation.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblDeviation.WidgetLabelFontSize = 15F;
            // 
            // label2
            // 
            tpnlSmartTWAP.SetColumnSpan(label2, 4);
            label2.Dock = System.Windows.Forms.DockStyle.Fill;
            label2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            label2.Location = new System.Drawing.Point(23, 235);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(288, 30);
            label2.TabIndex = 90;
            label2.Text = "Optional Parameters";
            label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblInfoMaxSlippage
            // 
            tpnlSmartTWAP.SetColumnSpan(lblInfoMaxSlippage, 3);
            lblInfoMaxSlippage.Dock = System.Windows.Forms.DockStyle.Fill;
            lblInfoMaxSlippage.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblInfoMaxSlippage.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblInfoMaxSlippage.HideInPrivacyMode = false;
            lblInfoMaxSlippage.InfoText = null;
            lblInfoMaxSlippage.LabelType = CustomControls.swLabel.Type.PlainText;
            lblInfoMaxSlippage.Location = new System.Drawing.Point(23, 265);
            lblInfoMaxSlippage.Name = "lblInfoMaxSlippage";
            lblInfoMaxSlippage.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            lblInfoMaxSlippage.PrivacyModeReplacementText = "***";
            lblInfoMaxSlippage.Size = new System.Drawing.Size(129, 35);
            lblInfoMaxSlippage.TabIndex = 91;
            lblInfoMaxSlippage.Text = "Max Slippage";
            lblInfoMaxSlippage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblInfoMaxSlippage.WidgetLabelFontSize = 15F;
            // 
            // cmbMaxSlippage
            // 
            cmbMaxSlippage.AllowEmptyDropDownOpen = false;
            cmbMaxSlippage.AllowSingleItemDrop = true;
            cmbMaxSlippage.BorderStyle = CustomControls.swBorderStyle.Gradient;
            cmbMaxSlippage.DisplayMember = null;
            cmbMaxSlippage.Dock = System.Windows.Forms.DockStyle.Fill;
            cmbMaxSlippage.DropDownOpen = false;
            cmbMaxSlippage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            cmbMaxSlippage.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            cmbMaxSlippage.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            cmbMaxSlippage.HasSubItems = false;
            cmbMaxSlippage.HighlightSelectedItem = true;
            cmbMaxSlippage.IsError = false;
            cmbMaxSlippage.IsSelected = false;
            cmbMaxSlippage.Location = new System.Drawing.Point(158, 268);
            cmbMaxSlippage.Name = "cmbMaxSlippage";
            cmbMaxSlippage.Renderer = null;
            cmbMaxSlippage.SelectedItem = null;
            cmbMaxSlippage.Size = new System.Drawing.Size(153, 29);
            cmbMaxSlippage.StyleOption = Theming.ThemeStyleOption.StyleOptionFour;
            cmbMaxSlippage.TabIndex = 92;
            cmbMaxSlippage.UseVisualStyleBackColor = false;
            // 
            // panel1
            // 
            tpnlSmartTWAP.SetColumnSpan(panel1, 3);
            panel1.Controls.Add(lblInfoPriceLimit);
            panel1.Controls.Add(tglPriceLimit);
            panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(23, 303);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(129, 29);
            panel1.TabIndex = 103;
            // 
            // lblInfoPriceLimit
            // 
            lblInfoPriceLimit.Dock = System.Windows.Forms.DockStyle.Fill;
            lblInfoPriceLimit.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblInfoPriceLimit.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblInfoPriceLimit.HideInPrivacyMode = false;
            lblInfoPriceLimit.InfoText = null;
            lblInfoPriceLimit.LabelType = CustomControls.swLabel.Type.PlainText;
            lblInfoPriceLimit.Location = new System.Drawing.Point(0, 0);
            lblInfoPriceLimit.Name = "lblInfoPriceLimit";
            lblInfoPriceLimit.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            lblInfoPriceLimit.PrivacyModeReplacementText = "***";
            lblInfoPriceLimit.Size = new System.Drawing.Size(91, 29);
            lblInfoPriceLimit.TabIndex = 80;
            lblInfoPriceLimit.Text = "Price Limit";
            lblInfoPriceLimit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblInfoPriceLimit.WidgetLabelFontSize = 15F;
            // 
            // tglPriceLimit
            // 
            tglPriceLimit.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            tglPriceLimit.Checked = false;
            tglPriceLimit.Dock = System.Windows.Forms.DockStyle.Right;
            tglPriceLimit.Location = new System.Drawing.Point(91, 0);
            tglPriceLimit.Name = "tglPriceLimit";
            tglPriceLimit.Size = new System.Drawing.Size(38, 29);
            tglPriceLimit.TabIndex = 81;
            tglPriceLimit.Text = null;
            tglPriceLimit.CheckedChanged += tglPriceLimit_CheckedChanged;
            // 
            // nvcPriceLimit
            // 
            nvcPriceLimit.AllowZeroValue = false;
            nvcPriceLimit.BackColor = System.Drawing.Color.Transparent;
            nvcPriceLimit.BorderStyle = CustomControls.swBorderStyle.Gradient;
            nvcPriceLimit.ButtonStyleOption = Theming.ThemeStyleOption.StyleOptionTwo;
            nvcPriceLimit.Dock = System.Windows.Forms.DockStyle.Fill;
            nvcPriceLimit.Enabled = false;
            nvcPriceLimit.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            nvcPriceLimit.HideOnMouseClickOffControl = false;
            nvcPriceLimit.HighlightCurrency = false;
            nvcPriceLimit.HighlightOnFocus = true;
            nvcPriceLimit.IncrementDecrementWidth = 20;
            nvcPriceLimit.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
            nvcPriceLimit.IsApproxomateValue = false;
            nvcPriceLimit.IsDefaultQuantityUnit = false;
            nvcPriceLimit.IsEditData = false;
            nvcPriceLimit.Location = new System.Drawing.Point(159, 303);
            nvcPriceLimit.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            nvcPriceLimit.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
            nvcPriceLimit.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            nvcPriceLimit.Name = "nvcPriceLimit";
            nvcPriceLimit.Padding = new System.Windows.Forms.Padding(1);
            nvcPriceLimit.PaddingFillColour = System.Drawing.Color.Silver;
            nvcPriceLimit.PricingWidgetSelectAndExecuteSettings = HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            nvcPriceLimit.SelectedCurrency = null;
            nvcPriceLimit.ShowAcceptButton = false;
            nvcPriceLimit.ShowIncrementButtons = true;
            nvcPriceLimit.Size = new System.Drawing.Size(151, 29);
            nvcPriceLimit.TabIndex = 104;
            nvcPriceLimit.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            nvcPriceLimit.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            nvcPriceLimit.ValidateOnValueChange = false;
            nvcPriceLimit.Value = new decimal(new int[] { 0, 0, 0, 0 });
            nvcPriceLimit.ValueSelectionWidgetEnabled = false;
            nvcPriceLimit.ValueType = MITEVEX.Engine.Exchanges.CurrencyType.Prix;
            // 
            // sldDeviation
            // 
            tpnlSmartTWAP.SetColumnSpan(sldDeviation, 4);
            sldDeviation.Dock = System.Windows.Forms.DockStyle.Fill;
            sldDeviation.FillSlider = true;
            sldDeviation.GripDiameter = 12F;
            sldDeviation.IncrementSize = 1;
            sldDeviation.Location = new System.Drawing.Point(23, 208);
            sldDeviation.MaxValue = 10;
            sldDeviation.MinValue = 0;
            sldDeviation.Name = "sldDeviation";
            sldDeviation.Orientation = CustomControls.Orientation.Horizontal;
            sldDeviation.ShowButtons = true;
            sldDeviation.Size = new System.Drawing.Size(288, 24);
            sldDeviation.SliderHeight = 4F;
            sldDeviation.Style = Theming.ThemeStyleOption.StyleOptionFour;
            sldDeviation.TabIndex = 89;
            sldDeviation.Value = 5;
            sldDeviation.ValueChanged += sldAggression_ValueChanged;
            // 
            // ucSmartTWAPVisual1
            // 
            tpnlSmartTWAP.SetColumnSpan(ucSmartTWAPVisual1, 4);
            ucSmartTWAPVisual1.Deviation = new decimal(new int[] { 5, 0, 0, 131072 });
            ucSmartTWAPVisual1.Dock = System.Windows.Forms.DockStyle.Fill;
            ucSmartTWAPVisual1.Location = new System.Drawing.Point(23, 3);
            ucSmartTWAPVisual1.Margin = new System.Windows.Forms.Padding(3, 3, 3, 7);
            ucSmartTWAPVisual1.Name = "ucSmartTWAPVisual1";
            ucSmartTWAPVisual1.Quantity = new decimal(new int[] { 0, 0, 0, 0 });
            ucSmartTWAPVisual1.Size = new System.Drawing.Size(288, 115);
            ucSmartTWAPVisual1.TabIndex = 105;
            ucSmartTWAPVisual1.TotalMinutes = 5;
            // 
            // ucSmartTWAP
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tpnlSmartTWAP);
            Name = "ucSmartTWAP";
            Size = new System.Drawing.Size(334, 365);
            tpnlSmartTWAP.ResumeLayout(false);
            panel3.ResumeLayout(false);
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

    }
}
