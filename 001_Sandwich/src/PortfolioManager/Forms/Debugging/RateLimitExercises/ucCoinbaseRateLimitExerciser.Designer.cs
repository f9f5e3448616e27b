namespace Sandwich.PortfolioManager.Forms.Debugging.RateLimitExercises
{
    partial class ucCoinbaseRateLimitExerciser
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            label33 = new System.Windows.Forms.Label();
            label32 = new System.Windows.Forms.Label();
            btnPublicBurstCoinbaseAdv = new System.Windows.Forms.Button();
            btnPlaceOneCoinbaseAdv = new System.Windows.Forms.Button();
            txtPublicBurstCoinbaseAdv = new System.Windows.Forms.TextBox();
            txtPrivateBurstCoinbaseAdv = new System.Windows.Forms.TextBox();
            btnPublicOneCoinbaseAdv = new System.Windows.Forms.Button();
            btnPrivateBurstCoinbaseAdv = new System.Windows.Forms.Button();
            label35 = new System.Windows.Forms.Label();
            btnCancelAllCoinbase = new System.Windows.Forms.Button();
            label34 = new System.Windows.Forms.Label();
            cbCoinbaseEnableRateLimitConsumption = new System.Windows.Forms.CheckBox();
            btnCoinbaseAdvTmrStart = new System.Windows.Forms.Button();
            btnCoinbaseAdvTmrEnd = new System.Windows.Forms.Button();
            label36 = new System.Windows.Forms.Label();
            nudBurstInterval = new System.Windows.Forms.NumericUpDown();
            btnPrivateBurstOrdersCoinbaseAdv = new System.Windows.Forms.Button();
            txtPrivateBurstOrdersCoinbaseAdv = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            nudBurstOrderInterval = new System.Windows.Forms.NumericUpDown();
            label2 = new System.Windows.Forms.Label();
            btnCoinbaseAdvOrderTmrEnd = new System.Windows.Forms.Button();
            btnCoinbaseAdvOrderTmrStart = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)nudBurstInterval).BeginInit();
            ((System.ComponentModel.ISupportInitialize)nudBurstOrderInterval).BeginInit();
            SuspendLayout();
            // 
            // label33
            // 
            label33.AutoSize = true;
            label33.Location = new System.Drawing.Point(337, 76);
            label33.Name = "label33";
            label33.Size = new System.Drawing.Size(34, 15);
            label33.TabIndex = 38;
            label33.Text = "Burst";
            // 
            // label32
            // 
            label32.AutoSize = true;
            label32.Location = new System.Drawing.Point(35, 166);
            label32.Name = "label32";
            label32.Size = new System.Drawing.Size(69, 15);
            label32.TabIndex = 39;
            label32.Text = "Private calls";
            // 
            // btnPublicBurstCoinbaseAdv
            // 
            btnPublicBurstCoinbaseAdv.Location = new System.Drawing.Point(387, 121);
            btnPublicBurstCoinbaseAdv.Name = "btnPublicBurstCoinbaseAdv";
            btnPublicBurstCoinbaseAdv.Size = new System.Drawing.Size(86, 23);
            btnPublicBurstCoinbaseAdv.TabIndex = 36;
            btnPublicBurstCoinbaseAdv.Text = "Burst";
            btnPublicBurstCoinbaseAdv.UseVisualStyleBackColor = true;
            btnPublicBurstCoinbaseAdv.Click += btnPublicBurstCoinbaseAdv_Click;
            // 
            // btnPlaceOneCoinbaseAdv
            // 
            btnPlaceOneCoinbaseAdv.Location = new System.Drawing.Point(132, 166);
            btnPlaceOneCoinbaseAdv.Name = "btnPlaceOneCoinbaseAdv";
            btnPlaceOneCoinbaseAdv.Size = new System.Drawing.Size(86, 23);
            btnPlaceOneCoinbaseAdv.TabIndex = 40;
            btnPlaceOneCoinbaseAdv.Text = "One";
            btnPlaceOneCoinbaseAdv.UseVisualStyleBackColor = true;
            btnPlaceOneCoinbaseAdv.Click += btnPlaceOneCoinbaseAdv_Click;
            // 
            // txtPublicBurstCoinbaseAdv
            // 
            txtPublicBurstCoinbaseAdv.Location = new System.Drawing.Point(271, 122);
            txtPublicBurstCoinbaseAdv.Name = "txtPublicBurstCoinbaseAdv";
            txtPublicBurstCoinbaseAdv.Size = new System.Drawing.Size(100, 23);
            txtPublicBurstCoinbaseAdv.TabIndex = 35;
            txtPublicBurstCoinbaseAdv.Text = "50";
            // 
            // txtPrivateBurstCoinbaseAdv
            // 
            txtPrivateBurstCoinbaseAdv.Location = new System.Drawing.Point(271, 166);
            txtPrivateBurstCoinbaseAdv.Name = "txtPrivateBurstCoinbaseAdv";
            txtPrivateBurstCoinbaseAdv.Size = new System.Drawing.Size(100, 23);
            txtPrivateBurstCoinbaseAdv.TabIndex = 41;
            txtPrivateBurstCoinbaseAdv.Text = "50";
            // 
            // btnPublicOneCoinbaseAdv
            // 
            btnPublicOneCoinbaseAdv.Location = new System.Drawing.Point(132, 122);
            btnPublicOneCoinbaseAdv.Name = "btnPublicOneCoinbaseAdv";
            btnPublicOneCoinbaseAdv.Size = new System.Drawing.Size(86, 23);
            btnPublicOneCoinbaseAdv.TabIndex = 34;
            btnPublicOneCoinbaseAdv.Text = "One";
            btnPublicOneCoinbaseAdv.UseVisualStyleBackColor = true;
            btnPublicOneCoinbaseAdv.Click += btnPublicOneCoinbaseAdv_Click;
            // 
            // btnPrivateBurstCoinbaseAdv
            // 
            btnPrivateBurstCoinbaseAdv.Location = new System.Drawing.Point(387, 165);
            btnPrivateBurstCoinbaseAdv.Name = "btnPrivateBurstCoinbaseAdv";
            btnPrivateBurstCoinbaseAdv.Size = new System.Drawing.Size(86, 23);
            btnPrivateBurstCoinbaseAdv.TabIndex = 42;
            btnPrivateBurstCoinbaseAdv.Text = "Burst";
            btnPrivateBurstCoinbaseAdv.UseVisualStyleBackColor = true;
            btnPrivateBurstCoinbaseAdv.Click += btnPrivateBurstCoinbaseAdv_Click;
            // 
            // label35
            // 
            label35.AutoSize = true;
            label35.Location = new System.Drawing.Point(35, 125);
            label35.Name = "label35";
            label35.Size = new System.Drawing.Size(66, 15);
            label35.TabIndex = 33;
            label35.Text = "Public calls";
            // 
            // btnCancelAllCoinbase
            // 
            btnCancelAllCoinbase.Location = new System.Drawing.Point(132, 257);
            btnCancelAllCoinbase.Name = "btnCancelAllCoinbase";
            btnCancelAllCoinbase.Size = new System.Drawing.Size(86, 23);
            btnCancelAllCoinbase.TabIndex = 43;
            btnCancelAllCoinbase.Text = "Cancel All";
            btnCancelAllCoinbase.UseVisualStyleBackColor = true;
            btnCancelAllCoinbase.Click += btnCancelAllCoinbase_Click;
            // 
            // label34
            // 
            label34.AutoSize = true;
            label34.Location = new System.Drawing.Point(92, 76);
            label34.Name = "label34";
            label34.Size = new System.Drawing.Size(39, 15);
            label34.TabIndex = 37;
            label34.Text = "Single";
            // 
            // cbCoinbaseEnableRateLimitConsumption
            // 
            cbCoinbaseEnableRateLimitConsumption.AutoSize = true;
            cbCoinbaseEnableRateLimitConsumption.Checked = true;
            cbCoinbaseEnableRateLimitConsumption.CheckState = System.Windows.Forms.CheckState.Checked;
            cbCoinbaseEnableRateLimitConsumption.Location = new System.Drawing.Point(17, 36);
            cbCoinbaseEnableRateLimitConsumption.Name = "cbCoinbaseEnableRateLimitConsumption";
            cbCoinbaseEnableRateLimitConsumption.Size = new System.Drawing.Size(261, 19);
            cbCoinbaseEnableRateLimitConsumption.TabIndex = 44;
            cbCoinbaseEnableRateLimitConsumption.Text = "Enable (ShouldConsumeRateLimitsAndWait)";
            cbCoinbaseEnableRateLimitConsumption.UseVisualStyleBackColor = true;
            // 
            // btnCoinbaseAdvTmrStart
            // 
            btnCoinbaseAdvTmrStart.Location = new System.Drawing.Point(585, 166);
            btnCoinbaseAdvTmrStart.Name = "btnCoinbaseAdvTmrStart";
            btnCoinbaseAdvTmrStart.Size = new System.Drawing.Size(130, 23);
            btnCoinbaseAdvTmrStart.TabIndex = 45;
            btnCoinbaseAdvTmrStart.Text = "Start Burst Timer";
            btnCoinbaseAdvTmrStart.UseVisualStyleBackColor = true;
            btnCoinbaseAdvTmrStart.Click += btnCoinbaseAdvTmrStart_Click;
            // 
            // btnCoinbaseAdvTmrEnd
            // 
            btnCoinbaseAdvTmrEnd.Location = new System.Drawing.Point(721, 166);
            btnCoinbaseAdvTmrEnd.Name = "btnCoinbaseAdvTmrEnd";
            btnCoinbaseAdvTmrEnd.Size = new System.Drawing.Size(130, 23);
            btnCoinbaseAdvTmrEnd.TabIndex = 46;
            btnCoinbaseAdvTmrEnd.Text = "Stop Burst Timer";
            btnCoinbaseAdvTmrEnd.UseVisualStyleBackColor = true;
            btnCoinbaseAdvTmrEnd.Click += btnCoinbaseAdvTmrEnd_Click;
            // 
            // label36
            // 
            label36.AutoSize = true;
            label36.Location = new System.Drawing.Point(548, 174);
            label36.Name = "label36";
            label36.Size = new System.Drawing.Size(31, 15);
            label36.TabIndex = 47;
            label36.Text = "(ms)";
            // 
            // nudBurstInterval
            // 
            nudBurstInterval.Increment = new decimal(new int[] { 250, 0, 0, 0 });
            nudBurstInterval.Location = new System.Drawing.Point(484, 166);
            nudBurstInterval.Maximum = new decimal(new int[] { 20000, 0, 0, 0 });
            nudBurstInterval.Name = "nudBurstInterval";
            nudBurstInterval.Size = new System.Drawing.Size(60, 23);
            nudBurstInterval.TabIndex = 48;
            nudBurstInterval.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            // 
            // btnPrivateBurstOrdersCoinbaseAdv
            // 
            btnPrivateBurstOrdersCoinbaseAdv.Location = new System.Drawing.Point(387, 210);
            btnPrivateBurstOrdersCoinbaseAdv.Name = "btnPrivateBurstOrdersCoinbaseAdv";
            btnPrivateBurstOrdersCoinbaseAdv.Size = new System.Drawing.Size(86, 23);
            btnPrivateBurstOrdersCoinbaseAdv.TabIndex = 50;
            btnPrivateBurstOrdersCoinbaseAdv.Text = "Burst";
            btnPrivateBurstOrdersCoinbaseAdv.UseVisualStyleBackColor = true;
            btnPrivateBurstOrdersCoinbaseAdv.Click += btnPrivateBurstOrdersCoinbaseAdv_Click;
            // 
            // txtPrivateBurstOrdersCoinbaseAdv
            // 
            txtPrivateBurstOrdersCoinbaseAdv.Location = new System.Drawing.Point(271, 211);
            txtPrivateBurstOrdersCoinbaseAdv.Name = "txtPrivateBurstOrdersCoinbaseAdv";
            txtPrivateBurstOrdersCoinbaseAdv.Size = new System.Drawing.Size(100, 23);
            txtPrivateBurstOrdersCoinbaseAdv.TabIndex = 49;
            txtPrivateBurstOrdersCoinbaseAdv.Text = "50";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(35, 211);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(102, 15);
            label1.TabIndex = 51;
            label1.Text = "Private Order calls";
            // 
            // nudBurstOrderInterval
            // 
            nudBurstOrderInterval.Increment = new decimal(new int[] { 250, 0, 0, 0 });
            nudBurstOrderInterval.Location = new System.Drawing.Point(484, 207);
            nudBurstOrderInterval.Maximum = new decimal(new int[] { 20000, 0, 0, 0 });
            nudBurstOrderInterval.Name = "nudBurstOrderInterval";
            nudBurstOrderInterval.Size = new System.Drawing.Size(60, 23);
            nudBurstOrderInterval.TabIndex = 55;
            nudBurstOrderInterval.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(548, 215);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(31, 15);
            label2.TabIndex = 54;
            label2.Text = "(ms)";
            // 
            // btnCoinbaseAdvOrderTmrEnd
            // 
            btnCoinbaseAdvOrderTmrEnd.Location = new System.Drawing.Point(721, 207);
            btnCoinbaseAdvOrderTmrEnd.Name = "btnCoinbaseAdvOrderTmrEnd";
            btnCoinbaseAdvOrderTmrEnd.Size = new System.Drawing.Size(130, 23);
            btnCoinbaseAdvOrderTmrEnd.TabIndex = 53;
            btnCoinbaseAdvOrderTmrEnd.Text = "Stop Burst Timer";
            btnCoinbaseAdvOrderTmrEnd.UseVisualStyleBackColor = true;
            btnCoinbaseAdvOrderTmrEnd.Click += btnCoinbaseAdvOrderTmrEnd_Click;
            // 
            // btnCoinbaseAdvOrderTmrStart
            // 
            btnCoinbaseAdvOrderTmrStart.Location = new System.Drawing.Point(585, 207);
            btnCoinbaseAdvOrderTmrStart.Name = "btnCoinbaseAdvOrderTmrStart";
            btnCoinbaseAdvOrderTmrStart.Size = new System.Drawing.Size(130, 23);
            btnCoinbaseAdvOrderTmrStart.TabIndex = 52;
            btnCoinbaseAdvOrderTmrStart.Text = "Start Burst Timer";
            btnCoinbaseAdvOrderTmrStart.UseVisualStyleBackColor = true;
            btnCoinbaseAdvOrderTmrStart.Click += btnCoinbaseAdvOrderTmrStart_Click;
            // 
            // ucCoinbaseRateLimitExerciser
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(nudBurstOrderInterval);
            Controls.Add(label2);
            Controls.Add(btnCoinbaseAdvOrderTmrEnd);
            Controls.Add(btnCoinbaseAdvOrderTmrStart);
            Controls.Add(label1);
            Controls.Add(btnPrivateBurstOrdersCoinbaseAdv);
            Controls.Add(txtPrivateBurstOrdersCoinbaseAdv);
            Controls.Add(nudBurstInterval);
            Controls.Add(label36);
            Controls.Add(btnCoinbaseAdvTmrEnd);
            Controls.Add(btnCoinbaseAdvTmrStart);
            Controls.Add(cbCoinbaseEnableRateLimitConsumption);
            Controls.Add(label34);
            Controls.Add(btnCancelAllCoinbase);
            Controls.Add(label35);
            Controls.Add(btnPrivateBurstCoinbaseAdv);
            Controls.Add(btnPublicOneCoinbaseAdv);
            Controls.Add(txtPrivateBurstCoinbaseAdv);
            Controls.Add(txtPublicBurstCoinbaseAdv);
            Controls.Add(btnPlaceOneCoinbaseAdv);
            Controls.Add(btnPublicBurstCoinbaseAdv);
            Controls.Add(label32);
            Controls.Add(label33);
            Name = "ucCoinbaseRateLimitExerciser";
            Size = new System.Drawing.Size(1008, 613);
            ((System.ComponentModel.ISupportInitialize)nudBurstInterval).EndInit();
            ((System.ComponentModel.ISupportInitialize)nudBurstOrderInterval).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.Button btnPublicBurstCoinbaseAdv;
        private System.Windows.Forms.Button btnPlaceOneCoinbaseAdv;
        private System.Windows.Forms.TextBox txtPublicBurstCoinbaseAdv;
        private System.Windows.Forms.TextBox txtPrivateBurstCoinbaseAdv;
        private System.Windows.Forms.Button btnPublicOneCoinbaseAdv;
        private System.Windows.Forms.Button btnPrivateBurstCoinbaseAdv;
        private System.Windows.Forms.Label label35;
        private System.Windows.Forms.Button btnCancelAllCoinbase;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.CheckBox cbCoinbaseEnableRateLimitConsumption;
        private System.Windows.Forms.Button btnCoinbaseAdvTmrStart;
        private System.Windows.Forms.Button btnCoinbaseAdvTmrEnd;
        private System.Windows.Forms.Label label36;
        private System.Windows.Forms.NumericUpDown nudBurstInterval;
        private System.Windows.Forms.Button btnPrivateBurstOrdersCoinbaseAdv;
        private System.Windows.Forms.TextBox txtPrivateBurstOrdersCoinbaseAdv;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown nudBurstOrderInterval;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnCoinbaseAdvOrderTmrEnd;
        private System.Windows.Forms.Button btnCoinbaseAdvOrderTmrStart;
    }
}
