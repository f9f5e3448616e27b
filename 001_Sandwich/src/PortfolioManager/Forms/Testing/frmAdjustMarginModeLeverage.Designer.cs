namespace PortfolioManager.Forms.Testing
{
    partial class frmAdjustMarginModeLeverage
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
            // frmAdjustMarginModeLeverage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(673, 503);
            this.Controls.Add(this.lblLeverageInfo);
            this.Controls.Add(this.btnAdjustLeverage);
            this.Controls.Add(this.textBoxLeverage);
            this.Controls.Add(this.lblLeverage);
            this.Controls.Add(this.lblMarginModeInfo);
            this.Controls.Add(this.btnAdjustMarginMode);
            this.Controls.Add(this.groupBox1);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "frmAdjustMarginModeLeverage";
            this.Text = "Adjust MarginMode and Leverage";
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
    }
}
