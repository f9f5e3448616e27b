namespace PortfolioManager.Forms.Testing;

partial class frmAdjustPositionLevelMML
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

    private void InitializeComponent()
    {
        groupBox1 = new System.Windows.Forms.GroupBox();
        radioButtonIsolated = new System.Windows.Forms.RadioButton();
        radioButtonCross = new System.Windows.Forms.RadioButton();
        btnAdjustMarginMode = new System.Windows.Forms.Button();
        lblMarginModeInfo = new System.Windows.Forms.Label();
        lblLeverage = new System.Windows.Forms.Label();
        textBoxLeverage = new System.Windows.Forms.TextBox();
        btnAdjustLeverage = new System.Windows.Forms.Button();
        lblLeverageInfo = new Sandwich.CustomControls.swLabel();
        lblIsolatedmargin = new System.Windows.Forms.Label();
        textBoxIsolatedMargin = new System.Windows.Forms.TextBox();
        lblIsolatedMarginCurrency = new System.Windows.Forms.Label();
        btnAdjustIsolatedMarginAmount = new System.Windows.Forms.Button();
        lblIsolatedMarginInfo = new Sandwich.CustomControls.swLabel();
        lblSettleCurrency = new System.Windows.Forms.Label();
        groupBox1.SuspendLayout();
        SuspendLayout();
        // 
        // groupBox1
        // 
        groupBox1.Controls.Add(radioButtonIsolated);
        groupBox1.Controls.Add(radioButtonCross);
        groupBox1.Location = new System.Drawing.Point(76, 43);
        groupBox1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        groupBox1.Name = "groupBox1";
        groupBox1.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
        groupBox1.Size = new System.Drawing.Size(350, 145);
        groupBox1.TabIndex = 0;
        groupBox1.TabStop = false;
        groupBox1.Text = "MarginMode";
        // 
        // radioButtonIsolated
        // 
        radioButtonIsolated.AutoSize = true;
        radioButtonIsolated.Location = new System.Drawing.Point(174, 70);
        radioButtonIsolated.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        radioButtonIsolated.Name = "radioButtonIsolated";
        radioButtonIsolated.Size = new System.Drawing.Size(100, 29);
        radioButtonIsolated.TabIndex = 1;
        radioButtonIsolated.TabStop = true;
        radioButtonIsolated.Text = "Isolated";
        radioButtonIsolated.UseVisualStyleBackColor = true;
        // 
        // radioButtonCross
        // 
        radioButtonCross.AutoSize = true;
        radioButtonCross.Location = new System.Drawing.Point(33, 70);
        radioButtonCross.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        radioButtonCross.Name = "radioButtonCross";
        radioButtonCross.Size = new System.Drawing.Size(81, 29);
        radioButtonCross.TabIndex = 0;
        radioButtonCross.TabStop = true;
        radioButtonCross.Text = "Cross";
        radioButtonCross.UseVisualStyleBackColor = true;
        // 
        // btnAdjustMarginMode
        // 
        btnAdjustMarginMode.Location = new System.Drawing.Point(486, 108);
        btnAdjustMarginMode.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        btnAdjustMarginMode.Name = "btnAdjustMarginMode";
        btnAdjustMarginMode.Size = new System.Drawing.Size(107, 38);
        btnAdjustMarginMode.TabIndex = 1;
        btnAdjustMarginMode.Text = "Submit";
        btnAdjustMarginMode.UseVisualStyleBackColor = true;
        btnAdjustMarginMode.Click += btnAdjustMarginMode_Click;
        // 
        // lblMarginModeInfo
        // 
        lblMarginModeInfo.AutoSize = true;
        lblMarginModeInfo.Location = new System.Drawing.Point(74, 217);
        lblMarginModeInfo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblMarginModeInfo.MaximumSize = new System.Drawing.Size(550, 100);
        lblMarginModeInfo.Name = "lblMarginModeInfo";
        lblMarginModeInfo.Size = new System.Drawing.Size(19, 25);
        lblMarginModeInfo.TabIndex = 2;
        lblMarginModeInfo.Text = "-";
        // 
        // lblLeverage
        // 
        lblLeverage.AutoSize = true;
        lblLeverage.Location = new System.Drawing.Point(84, 333);
        lblLeverage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblLeverage.Name = "lblLeverage";
        lblLeverage.Size = new System.Drawing.Size(82, 25);
        lblLeverage.TabIndex = 3;
        lblLeverage.Text = "Leverage";
        // 
        // textBoxLeverage
        // 
        textBoxLeverage.Location = new System.Drawing.Point(237, 320);
        textBoxLeverage.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        textBoxLeverage.Name = "textBoxLeverage";
        textBoxLeverage.Size = new System.Drawing.Size(187, 31);
        textBoxLeverage.TabIndex = 4;
        // 
        // btnAdjustLeverage
        // 
        btnAdjustLeverage.Location = new System.Drawing.Point(486, 318);
        btnAdjustLeverage.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        btnAdjustLeverage.Name = "btnAdjustLeverage";
        btnAdjustLeverage.Size = new System.Drawing.Size(107, 38);
        btnAdjustLeverage.TabIndex = 5;
        btnAdjustLeverage.Text = "Submit";
        btnAdjustLeverage.UseVisualStyleBackColor = true;
        btnAdjustLeverage.Click += btnAdjustLeverage_Click;
        // 
        // lblLeverageInfo
        // 
        lblLeverageInfo.AutoSize = true;
        lblLeverageInfo.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
        lblLeverageInfo.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
        lblLeverageInfo.Location = new System.Drawing.Point(74, 382);
        lblLeverageInfo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblLeverageInfo.MaximumSize = new System.Drawing.Size(550, 100);
        lblLeverageInfo.Name = "lblLeverageInfo";
        lblLeverageInfo.Size = new System.Drawing.Size(19, 25);
        lblLeverageInfo.TabIndex = 6;
        lblLeverageInfo.Text = "-";
        // 
        // lblIsolatedmargin
        // 
        lblIsolatedmargin.AutoSize = true;
        lblIsolatedmargin.Location = new System.Drawing.Point(84, 510);
        lblIsolatedmargin.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblIsolatedmargin.Name = "lblIsolatedmargin";
        lblIsolatedmargin.Size = new System.Drawing.Size(136, 25);
        lblIsolatedmargin.TabIndex = 7;
        lblIsolatedmargin.Text = "Isolated Margin";
        // 
        // textBoxIsolatedMargin
        // 
        textBoxIsolatedMargin.Location = new System.Drawing.Point(237, 507);
        textBoxIsolatedMargin.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        textBoxIsolatedMargin.Name = "textBoxIsolatedMargin";
        textBoxIsolatedMargin.Size = new System.Drawing.Size(187, 31);
        textBoxIsolatedMargin.TabIndex = 8;
        // 
        // lblIsolatedMarginCurrency
        // 
        lblIsolatedMarginCurrency.AutoSize = true;
        lblIsolatedMarginCurrency.Location = new System.Drawing.Point(486, 513);
        lblIsolatedMarginCurrency.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblIsolatedMarginCurrency.Name = "lblIsolatedMarginCurrency";
        lblIsolatedMarginCurrency.Size = new System.Drawing.Size(55, 25);
        lblIsolatedMarginCurrency.TabIndex = 9;
        lblIsolatedMarginCurrency.Text = "blank";
        // 
        // btnAdjustIsolatedMarginAmount
        // 
        btnAdjustIsolatedMarginAmount.Location = new System.Drawing.Point(486, 573);
        btnAdjustIsolatedMarginAmount.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        btnAdjustIsolatedMarginAmount.Name = "btnAdjustIsolatedMarginAmount";
        btnAdjustIsolatedMarginAmount.Size = new System.Drawing.Size(107, 38);
        btnAdjustIsolatedMarginAmount.TabIndex = 10;
        btnAdjustIsolatedMarginAmount.Text = "Submit";
        btnAdjustIsolatedMarginAmount.UseVisualStyleBackColor = true;
        btnAdjustIsolatedMarginAmount.Click += btnAdjustIsolatedMarginAmount_Click;
        // 
        // lblIsolatedMarginInfo
        // 
        lblIsolatedMarginInfo.AutoSize = true;
        lblIsolatedMarginInfo.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
        lblIsolatedMarginInfo.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
        lblIsolatedMarginInfo.Location = new System.Drawing.Point(76, 617);
        lblIsolatedMarginInfo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblIsolatedMarginInfo.MaximumSize = new System.Drawing.Size(550, 100);
        lblIsolatedMarginInfo.Name = "lblIsolatedMarginInfo";
        lblIsolatedMarginInfo.Size = new System.Drawing.Size(19, 25);
        lblIsolatedMarginInfo.TabIndex = 11;
        lblIsolatedMarginInfo.Text = "-";
        // 
        // lblSettleCurrency
        // 
        lblSettleCurrency.AutoSize = true;
        lblSettleCurrency.Location = new System.Drawing.Point(486, 479);
        lblSettleCurrency.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblSettleCurrency.Name = "lblSettleCurrency";
        lblSettleCurrency.Size = new System.Drawing.Size(146, 25);
        lblSettleCurrency.TabIndex = 12;
        lblSettleCurrency.Text = "Margin Currency:";
        // 
        // frmAdjustPositionLevelMML
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(10F, 25F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        BackColor = System.Drawing.SystemColors.ControlLightLight;
        ClientSize = new System.Drawing.Size(713, 695);
        Controls.Add(lblSettleCurrency);
        Controls.Add(lblIsolatedMarginInfo);
        Controls.Add(btnAdjustIsolatedMarginAmount);
        Controls.Add(lblIsolatedMarginCurrency);
        Controls.Add(textBoxIsolatedMargin);
        Controls.Add(lblIsolatedmargin);
        Controls.Add(lblLeverageInfo);
        Controls.Add(btnAdjustLeverage);
        Controls.Add(textBoxLeverage);
        Controls.Add(lblLeverage);
        Controls.Add(lblMarginModeInfo);
        Controls.Add(btnAdjustMarginMode);
        Controls.Add(groupBox1);
        Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        Name = "frmAdjustPositionLevelMML";
        Text = "POSITION-level adjustments";
        FormClosing += frmAdjustMarginModeLeverage_FormClosing;
        Load += frmAdjustMarginModeLeverage_Load;
        groupBox1.ResumeLayout(false);
        groupBox1.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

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
