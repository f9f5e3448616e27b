namespace PortfolioManager.Forms.Testing
{
    partial class frmAdjustPositionLevelMML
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButtonIsolated = new System.Windows.Forms.RadioButton();
            this.radioButtonCross = new System.Windows.Forms.RadioButton();
            this.btnAdjustMarginMode = new System.Windows.Forms.Button();
            this.lblMarginModeInfo = new System.Windows.Forms.Label();
            this.lblLeverage = new System.Windows.Forms.Label();
            this.textBoxLeverage = new System.Windows.Forms.TextBox();
            this.btnAdjustLeverage = new System.Windows.Forms.Button();
            this.lblLeverageInfo = new Sandwich.CustomControls.swLabel();
            this.lblIsolatedmargin = new System.Windows.Forms.Label();
            this.textBoxIsolatedMargin = new System.Windows.Forms.TextBox();
            this.lblIsolatedMarginCurrency = new System.Windows.Forms.Label();
            this.btnAdjustIsolatedMarginAmount = new System.Windows.Forms.Button();
            this.lblIsolatedMarginInfo = new Sandwich.CustomControls.swLabel();
            this.lblSettleCurrency = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioButtonIsolated);
            this.groupBox1.Controls.Add(this.radioButtonCross);
            this.groupBox1.Location = new System.Drawing.Point(76, 43);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBox1.Size = new System.Drawing.Size(350, 145);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "MarginMode";
            // 
            // radioButtonIsolated
            // 
            this.radioButtonIsolated.AutoSize = true;
            this.radioButtonIsolated.Location = new System.Drawing.Point(174, 70);
            this.radioButtonIsolated.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.radioButtonIsolated.Name = "radioButtonIsolated";
            this.radioButtonIsolated.Size = new System.Drawing.Size(100, 29);
            this.radioButtonIsolated.TabIndex = 1;
            this.radioButtonIsolated.TabStop = true;
            this.radioButtonIsolated.Text = "Isolated";
            this.radioButtonIsolated.UseVisualStyleBackColor = true;
            // 
            // radioButtonCross
            // 
            this.radioButtonCross.AutoSize = true;
            this.radioButtonCross.Location = new System.Drawing.Point(33, 70);
            this.radioButtonCross.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.radioButtonCross.Name = "radioButtonCross";
            this.radioButtonCross.Size = new System.Drawing.Size(81, 29);
            this.radioButtonCross.TabIndex = 0;
            this.radioButtonCross.TabStop = true;
            this.radioButtonCross.Text = "Cross";
            this.radioButtonCross.UseVisualStyleBackColor = true;
            // 
            // btnAdjustMarginMode
            // 
            this.btnAdjustMarginMode.Location = new System.Drawing.Point(486, 108);
            this.btnAdjustMarginMode.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnAdjustMarginMode.Name = "btnAdjustMarginMode";
            this.btnAdjustMarginMode.Size = new System.Drawing.Size(107, 38);
            this.btnAdjustMarginMode.TabIndex = 1;
            this.btnAdjustMarginMode.Text = "Submit";
            this.btnAdjustMarginMode.UseVisualStyleBackColor = true;
            this.btnAdjustMarginMode.Click += new System.EventHandler(this.btnAdjustMarginMode_Click);
            // 
            // lblMarginModeInfo
            // 
            this.lblMarginModeInfo.AutoSize = true;
            this.lblMarginModeInfo.Location = new System.Drawing.Point(74, 217);
            this.lblMarginModeInfo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblMarginModeInfo.MaximumSize = new System.Drawing.Size(550, 100);
            this.lblMarginModeInfo.Name = "lblMarginModeInfo";
            this.lblMarginModeInfo.Size = new System.Drawing.Size(19, 25);
            this.lblMarginModeInfo.TabIndex = 2;
            this.lblMarginModeInfo.Text = "-";
            // 
            // lblLeverage
            // 
            this.lblLeverage.AutoSize = true;
            this.lblLeverage.Location = new System.Drawing.Point(84, 333);
            this.lblLeverage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLeverage.Name = "lblLeverage";
            this.lblLeverage.Size = new System.Drawing.Size(82, 25);
            this.lblLeverage.TabIndex = 3;
            this.lblLeverage.Text = "Leverage";
            // 
            // textBoxLeverage
            // 
            this.textBoxLeverage.Location = new System.Drawing.Point(237, 320);
            this.textBoxLeverage.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.textBoxLeverage.Name = "textBoxLeverage";
            this.textBoxLeverage.Size = new System.Drawing.Size(187, 31);
            this.textBoxLeverage.TabIndex = 4;
            // 
            // btnAdjustLeverage
            // 
            this.btnAdjustLeverage.Location = new System.Drawing.Point(486, 318);
            this.btnAdjustLeverage.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnAdjustLeverage.Name = "btnAdjustLeverage";
            this.btnAdjustLeverage.Size = new System.Drawing.Size(107, 38);
            this.btnAdjustLeverage.TabIndex = 5;
            this.btnAdjustLeverage.Text = "Submit";
            this.btnAdjustLeverage.UseVisualStyleBackColor = true;
            this.btnAdjustLeverage.Click += new System.EventHandler(this.btnAdjustLeverage_Click);
            // 
            // lblLeverageInfo
            // 
            this.lblLeverageInfo.AutoSize = true;
            this.lblLeverageInfo.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblLeverageInfo.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblLeverageInfo.Location = new System.Drawing.Point(74, 382);
            this.lblLeverageInfo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLeverageInfo.MaximumSize = new System.Drawing.Size(550, 100);
            this.lblLeverageInfo.Name = "lblLeverageInfo";
            this.lblLeverageInfo.Size = new System.Drawing.Size(19, 25);
            this.lblLeverageInfo.TabIndex = 6;
            this.lblLeverageInfo.Text = "-";
            // 
            // lblIsolatedmargin
            // 
            this.lblIsolatedmargin.AutoSize = true;
            this.lblIsolatedmargin.Location = new System.Drawing.Point(84, 510);
            this.lblIsolatedmargin.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblIsolatedmargin.Name = "lblIsolatedmargin";
            this.lblIsolatedmargin.Size = new System.Drawing.Size(136, 25);
            this.lblIsolatedmargin.TabIndex = 7;
            this.lblIsolatedmargin.Text = "Isolated Margin";
            // 
            // textBoxIsolatedMargin
            // 
            this.textBoxIsolatedMargin.Location = new System.Drawing.Point(237, 507);
            this.textBoxIsolatedMargin.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.textBoxIsolatedMargin.Name = "textBoxIsolatedMargin";
            this.textBoxIsolatedMargin.Size = new System.Drawing.Size(187, 31);
            this.textBoxIsolatedMargin.TabIndex = 8;
            // 
            // lblIsolatedMarginCurrency
            // 
            this.lblIsolatedMarginCurrency.AutoSize = true;
            this.lblIsolatedMarginCurrency.Location = new System.Drawing.Point(486, 513);
            this.lblIsolatedMarginCurrency.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblIsolatedMarginCurrency.Name = "lblIsolatedMarginCurrency";
            this.lblIsolatedMarginCurrency.Size = new System.Drawing.Size(55, 25);
            this.lblIsolatedMarginCurrency.TabIndex = 9;
            this.lblIsolatedMarginCurrency.Text = "blank";
            // 
            // btnAdjustIsolatedMarginAmount
            // 
            this.btnAdjustIsolatedMarginAmount.Location = new System.Drawing.Point(486, 573);
            this.btnAdjustIsolatedMarginAmount.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnAdjustIsolatedMarginAmount.Name = "btnAdjustIsolatedMarginAmount";
            this.btnAdjustIsolatedMarginAmount.Size = new System.Drawing.Size(107, 38);
            this.btnAdjustIsolatedMarginAmount.TabIndex = 10;
            this.btnAdjustIsolatedMarginAmount.Text = "Submit";
            this.btnAdjustIsolatedMarginAmount.UseVisualStyleBackColor = true;
            this.btnAdjustIsolatedMarginAmount.Click += new System.EventHandler(this.btnAdjustIsolatedMarginAmount_Click);
            // 
            // lblIsolatedMarginInfo
            // 
            this.lblIsolatedMarginInfo.AutoSize = true;
            this.lblIsolatedMarginInfo.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblIsolatedMarginInfo.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblIsolatedMarginInfo.Location = new System.Drawing.Point(76, 617);
            this.lblIsolatedMarginInfo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblIsolatedMarginInfo.MaximumSize = new System.Drawing.Size(550, 100);
            this.lblIsolatedMarginInfo.Name = "lblIsolatedMarginInfo";
            this.lblIsolatedMarginInfo.Size = new System.Drawing.Size(19, 25);
            this.lblIsolatedMarginInfo.TabIndex = 11;
            this.lblIsolatedMarginInfo.Text = "-";
            // 
            // lblSettleCurrency
            // 
            this.lblSettleCurrency.AutoSize = true;
            this.lblSettleCurrency.Location = new System.Drawing.Point(486, 479);
            this.lblSettleCurrency.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblSettleCurrency.Name = "lblSettleCurrency";
            this.lblSettleCurrency.Size = new System.Drawing.Size(146, 25);
            this.lblSettleCurrency.TabIndex = 12;
            this.lblSettleCurrency.Text = "Margin Currency:";
            // 
            // frmAdjustPositionLevelMML
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(713, 695);
            this.Controls.Add(this.lblSettleCurrency);
            this.Controls.Add(this.lblIsolatedMarginInfo);
            this.Controls.Add(this.btnAdjustIsolatedMarginAmount);
            this.Controls.Add(this.lblIsolatedMarginCurrency);
            this.Controls.Add(this.textBoxIsolatedMargin);
            this.Controls.Add(this.lblIsolatedmargin);
            this.Controls.Add(this.lblLeverageInfo);
            this.Controls.Add(this.btnAdjustLeverage);
            this.Controls.Add(this.textBoxLeverage);
            this.Controls.Add(this.lblLeverage);
            this.Controls.Add(this.lblMarginModeInfo);
            this.Controls.Add(this.btnAdjustMarginMode);
            this.Controls.Add(this.groupBox1);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "frmAdjustPositionLevelMML";
            this.Text = "POSITION-level adjustments";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmAdjustMarginModeLeverage_FormClosing);
            this.Load += new System.EventHandler(this.frmAdjustMarginModeLeverage_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioButtonIsolated;
        private System.Windows.Forms.RadioButton radioButtonCross;
        private System.Windows.Forms.Button btnAdjustMarginMode;
        private System.Windows.Forms.Label lblMarginModeInfo;
        private System.Windows.Forms.Label lblLeverage;
        private System.Windows.Forms.TextBox textBoxLeverage;
        private System.Windows.Forms.Button btnAdjustLeverage;
        private Sandwich.CustomControls.swLabel lblLeverageInfo;
        private System.Windows.Forms.Label lblIsolatedmargin;
        private System.Windows.Forms.TextBox textBoxIsolatedMargin;
        private System.Windows.Forms.Label lblIsolatedMarginCurrency;
        private System.Windows.Forms.Button btnAdjustIsolatedMarginAmount;
        private Sandwich.CustomControls.swLabel lblIsolatedMarginInfo;
        private System.Windows.Forms.Label lblSettleCurrency;
    }
}
