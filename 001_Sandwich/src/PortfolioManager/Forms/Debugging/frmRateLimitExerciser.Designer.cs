namespace Sandwich.PortfolioManager.Forms.Debugging
{
    partial class frmRateLimitExerciser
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
            this.components = new System.ComponentModel.Container();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.txtPrivateBybit = new System.Windows.Forms.TextBox();
            this.btnPrivateBurstBybit = new System.Windows.Forms.Button();
            this.btnPublicBurstBybit = new System.Windows.Forms.Button();
            this.txtPublicBybit = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnPublicBurstBinanceUsdtPerp = new System.Windows.Forms.Button();
            this.textBox7 = new System.Windows.Forms.TextBox();
            this.txtPrivateBurstBinanceUsdtPerp = new System.Windows.Forms.TextBox();
            this.btnPrivateBurstBinanceUsdtPerp = new System.Windows.Forms.Button();
            this.textBox8 = new System.Windows.Forms.TextBox();
            this.btnPublicBurstBinanceCoinmarginPerp = new System.Windows.Forms.Button();
            this.textBox9 = new System.Windows.Forms.TextBox();
            this.txtPrivateBurstBinanceCoinmarginPerp = new System.Windows.Forms.TextBox();
            this.btnPrivateBurstBinanceCoinmarginPerp = new System.Windows.Forms.Button();
            this.textBox10 = new System.Windows.Forms.TextBox();
            this.btnPublicBurstBinanceCoinmarginUsdq = new System.Windows.Forms.Button();
            this.textBox11 = new System.Windows.Forms.TextBox();
            this.txtPrivateBurstBinanceCoinmarginUsdq = new System.Windows.Forms.TextBox();
            this.btnPrivateBurstBinanceCoinmarginUsdq = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.textBox5 = new System.Windows.Forms.TextBox();
            this.btnPublicBurstDeribit = new System.Windows.Forms.Button();
            this.textBox6 = new System.Windows.Forms.TextBox();
            this.btnPrivateBurstDeribit = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox4.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.txtPrivateBybit);
            this.groupBox4.Controls.Add(this.btnPrivateBurstBybit);
            this.groupBox4.Controls.Add(this.btnPublicBurstBybit);
            this.groupBox4.Controls.Add(this.txtPublicBybit);
            this.groupBox4.Location = new System.Drawing.Point(9, 293);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(87, 85);
            this.groupBox4.TabIndex = 30;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Bybit";
            // 
            // txtPrivateBybit
            // 
            this.txtPrivateBybit.Location = new System.Drawing.Point(6, 54);
            this.txtPrivateBybit.Name = "txtPrivateBybit";
            this.txtPrivateBybit.Size = new System.Drawing.Size(73, 23);
            this.txtPrivateBybit.TabIndex = 1;
            this.txtPrivateBybit.Text = "100";
            // 
            // btnPrivateBurstBybit
            // 
            this.btnPrivateBurstBybit.Location = new System.Drawing.Point(6, 24);
            this.btnPrivateBurstBybit.Name = "btnPrivateBurstBybit";
            this.btnPrivateBurstBybit.Size = new System.Drawing.Size(73, 23);
            this.btnPrivateBurstBybit.TabIndex = 0;
            this.btnPrivateBurstBybit.Text = "Private";
            this.toolTip1.SetToolTip(this.btnPrivateBurstBybit, "Calls OpenOutTheMoneyLong on BTCUSD-Perp the specified number of times in parallel" +
        ".");
            this.btnPrivateBurstBybit.UseVisualStyleBackColor = true;
            this.btnPrivateBurstBybit.Click += new System.EventHandler(this.btnPrivateBurstBybit_Click);
            // 
            // btnPublicBurstBybit
            // 
            this.btnPublicBurstBybit.Location = new System.Drawing.Point(6, 24);
            this.btnPublicBurstBybit.Name = "btnPublicBurstBybit";
            this.btnPublicBurstBybit.Size = new System.Drawing.Size(73, 23);
            this.btnPublicBurstBybit.TabIndex = 0;
            this.btnPublicBurstBybit.Text = "Public";
            this.toolTip1.SetToolTip(this.btnPublicBurstBybit, "Calls GetLinearTickerInfo on BTCUSDT the specified number of times in parallel to" +
        " bybitprivate.");
            this.btnPublicBurstBybit.UseVisualStyleBackColor = true;
            this.btnPublicBurstBybit.Click += new System.EventHandler(this.btnPublicBurstBybit_Click);
            // 
            // txtPublicBybit
            // 
            this.txtPublicBybit.Location = new System.Drawing.Point(6, 24);
            this.txtPublicBybit.Name = "txtPublicBybit";
            this.txtPublicBybit.Size = new System.Drawing.Size(73, 23);
            this.txtPublicBybit.TabIndex = 1;
            this.txtPublicBybit.Text = "100";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 279);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(21, 15);
            this.label1.TabIndex = 31;
            this.label1.Text = "16";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(150, 279);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(21, 15);
            this.label2.TabIndex = 31;
            this.label2.Text = "34";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnPublicBurstBinanceUsdtPerp);
            this.groupBox1.Controls.Add(this.textBox7);
            this.groupBox1.Controls.Add(this.txtPrivateBurstBinanceUsdtPerp);
            this.groupBox1.Controls.Add(this.btnPrivateBurstBinanceUsdtPerp);
            this.groupBox1.Controls.Add(this.textBox8);
            this.groupBox1.Controls.Add(this.btnPublicBurstBinanceCoinmarginPerp);
            this.groupBox1.Controls.Add(this.textBox9);
            this.groupBox1.Controls.Add(this.txtPrivateBurstBinanceCoinmarginPerp);
            this.groupBox1.Controls.Add(this.btnPrivateBurstBinanceCoinmarginPerp);
            this.groupBox1.Controls.Add(this.textBox10);
            this.groupBox1.Controls.Add(this.btnPublicBurstBinanceCoinmarginUsdq);
            this.groupBox1.Controls.Add(this.textBox11);
            this.groupBox1.Controls.Add(this.txtPrivateBurstBinanceCoinmarginUsdq);
            this.groupBox1.Controls.Add(this.btnPrivateBurstBinanceCoinmarginUsdq);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Location = new System.Drawing.Point(102, 293);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(231, 85);
            this.groupBox1.TabIndex = 31;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Binance";
            // 
            // btnPublicBurstBinanceUsdtPerp
            // 
            this.btnPublicBurstBinanceUsdtPerp.Location = new System.Drawing.Point(86, 29);
            this.btnPublicBurstBinanceUsdtPerp.Name = "btnPublicBurstBinanceUsdtPerp";
            this.btnPublicBurstBinanceUsdtPerp.Size = new System.Drawing.Size(66, 23);
            this.btnPublicBurstBinanceUsdtPerp.TabIndex = 0;
            this.btnPublicBurstBinanceUsdtPerp.Text = "Public";
            this.toolTip1.SetToolTip(this.btnPublicBurstBinanceUsdtPerp, "Calls GetAllUSDTSymbolPriceTickers the specified number of times in parallel to a" +
        "ll the USDT exchange\'s grouped and ungrouped symbol tickers, for example BTCUSD" +
        "T-Perp and BTCUSDT.");
            this.btnPublicBurstBinanceUsdtPerp.UseVisualStyleBackColor = true;
            this.btnPublicBurstBinanceUsdtPerp.Click += new System.EventHandler(this.button15_Click);
            // 
            // textBox7
            // 
            this.textBox7.Location = new System.Drawing.Point(6, 29);
            this.textBox7.Name = "textBox7";
            this.textBox7.Size = new System.Drawing.Size(38, 23);
            this.textBox7.TabIndex = 1;
            this.textBox7.Text = "100";
            // 
            // txtPrivateBurstBinanceUsdtPerp
            // 
            this.txtPrivateBurstBinanceUsdtPerp.Location = new System.Drawing.Point(86, 58);
            this.txtPrivateBurstBinanceUsdtPerp.Name = "txtPrivateBurstBinanceUsdtPerp";
            this.txtPrivateBurstBinanceUsdtPerp.Size = new System.Drawing.Size(38, 23);
            this.txtPrivateBurstBinanceUsdtPerp.TabIndex = 1;
            this.txtPrivateBurstBinanceUsdtPerp.Text = "100";
            // 
            // btnPrivateBurstBinanceUsdtPerp
            // 
            this.btnPrivateBurstBinanceUsdtPerp.Location = new System.Drawing.Point(6, 58);
            this.btnPrivateBurstBinanceUsdtPerp.Name = "btnPrivateBurstBinanceUsdtPerp";
            this.btnPrivateBurstBinanceUsdtPerp.Size = new System.Drawing.Size(74, 23);
            this.btnPrivateBurstBinanceUsdtPerp.TabIndex = 0;
            this.btnPrivateBurstBinanceUsdtPerp.Text = "Private";
            this.toolTip1.SetToolTip(this.btnPrivateBurstBinanceUsdtPerp, "Calls OpenOutTheMoneyLong on BTCUSDT-Perp the specified number of times in paralle" +
        "l.");
            this.btnPrivateBurstBinanceUsdtPerp.UseVisualStyleBackColor = true;
            this.btnPrivateBurstBinanceUsdtPerp.Click += new System.EventHandler(this.button18_Click);
            // 
            // textBox8
            // 
            this.textBox8.Location = new System.Drawing.Point(174, 58);
            this.textBox8.Name = "textBox8";
            this.textBox8.Size = new System.Drawing.Size(38, 23);
            this.textBox8.TabIndex = 1;
            this.textBox8.Text = "100";
            // 
            // btnPublicBurstBinanceCoinmarginPerp
            // 
            this.btnPublicBurstBinanceCoinmarginPerp.Location = new System.Drawing.Point(86, 29);
            this.btnPublicBurstBinanceCoinmarginPerp.Name = "btnPublicBurstBinanceCoinmarginPerp";
            this.btnPublicBurstBinanceCoinmarginPerp.Size = new System.Drawing.Size(66, 23);
            this.btnPublicBurstBinanceCoinmarginPerp.TabIndex = 0;
            this.btnPublicBurstBinanceCoinmarginPerp.Text = "Public";
            this.toolTip1.SetToolTip(this.btnPublicBurstBinanceCoinmarginPerp, "Calls GetAllCoinMarginedSymbolPriceTickers the specified number of times in paral" +
        "lel to all the coin margin-based symbol tickers, for example BTCUSD and BTCUSD-P" +
        "erp.");
            this.btnPublicBurstBinanceCoinmarginPerp.UseVisualStyleBackColor = true;
            this.btnPublicBurstBinanceCoinmarginPerp.Click += new System.EventHandler(this.button23_Click);
            // 
            // textBox9
            // 
            this.textBox9.Location = new System.Drawing.Point(174, 29);
            this.textBox9.Name = "textBox9";
            this.textBox9.Size = new System.Drawing.Size(38, 23);
            this.textBox9.TabIndex = 1;
            this.textBox9.Text = "100";
            // 
            // txtPrivateBurstBinanceCoinmarginPerp
            // 
            this.txtPrivateBurstBinanceCoinmarginPerp.Location = new System.Drawing.Point(86, 29);
            this.txtPrivateBurstBinanceCoinmarginPerp.Name = "txtPrivateBurstBinanceCoinmarginPerp";
            this.txtPrivateBurstBinanceCoinmarginPerp.Size = new System.Drawing.Size(38, 23);
            this.txtPrivateBurstBinanceCoinmarginPerp.TabIndex = 1;
            this.txtPrivateBurstBinanceCoinmarginPerp.Text = "100";
            // 
            // btnPrivateBurstBinanceCoinmarginPerp
            // 
            this.btnPrivateBurstBinanceCoinmarginPerp.Location = new System.Drawing.Point(6, 29);
            this.btnPrivateBurstBinanceCoinmarginPerp.Name = "btnPrivateBurstBinanceCoinmarginPerp";
            this.btnPrivateBurstBinanceCoinmarginPerp.Size = new System.Drawing.Size(74, 23);
            this.btnPrivateBurstBinanceCoinmarginPerp.TabIndex = 0;
            this.btnPrivateBurstBinanceCoinmarginPerp.Text = "Private";
            this.toolTip1.SetToolTip(this.btnPrivateBurstBinanceCoinmarginPerp, "Calls OpenOutTheMoneyLong on BTCUSD-Perp the specified number of times in paralle" +
        "l.");
            this.btnPrivateBurstBinanceCoinmarginPerp.UseVisualStyleBackColor = true;
            this.btnPrivateBurstBinanceCoinmarginPerp.Click += new System.EventHandler(this.button21_Click);
            // 
            // textBox10
            // 
            this.textBox10.Location = new System.Drawing.Point(174, 29);
            this.textBox10.Name = "textBox10";
            this.textBox10.Size = new System.Drawing.Size(38, 23);
            this.textBox10.TabIndex = 1;
            this.textBox10.Text = "100";
            // 
            // btnPublicBurstBinanceCoinmarginUsdq
            // 
            this.btnPublicBurstBinanceCoinmarginUsdq.Location = new System.Drawing.Point(86, 29);
            this.btnPublicBurstBinanceCoinmarginUsdq.Name = "btnPublicBurstBinanceCoinmarginUsdq";
            this.btnPublicBurstBinanceCoinmarginUsdq.Size = new System.Drawing.Size(66, 23);
            this.btnPublicBurstBinanceCoinmarginUsdq.TabIndex = 0;
            this.btnPublicBurstBinanceCoinmarginUsdq.Text = "Public";
            this.toolTip1.SetToolTip(this.btnPublicBurstBinanceCoinmarginUsdq, "Calls GetAllCoinMarginedSymbolPriceTickers the specified number of times in paral" +
        "lel to all the coin margin-based symbol tickers, for example BTCUSD and BTCUSD-P" +
        "erp.");
            this.btnPublicBurstBinanceCoinmarginUsdq.UseVisualStyleBackColor = true;
            this.btnPublicBurstBinanceCoinmarginUsdq.Click += new System.EventHandler(this.button23_Click);
            // 
            // textBox11
            // 
            this.textBox11.Location = new System.Drawing.Point(86, 58);
            this.textBox11.Name = "textBox11";
            this.textBox11.Size = new System.Drawing.Size(38, 23);
            this.textBox11.TabIndex = 1;
            this.textBox11.Text = "100";
            // 
            // txtPrivateBurstBinanceCoinmarginUsdq
            // 
            this.txtPrivateBurstBinanceCoinmarginUsdq.Location = new System.Drawing.Point(86, 58);
            this.txtPrivateBurstBinanceCoinmarginUsdq.Name = "txtPrivateBurstBinanceCoinmarginUsdq";
            this.txtPrivateBurstBinanceCoinmarginUsdq.Size = new System.Drawing.Size(38, 23);
            this.txtPrivateBurstBinanceCoinmarginUsdq.TabIndex = 1;
            this.txtPrivateBurstBinanceCoinmarginUsdq.Text = "100";
            // 
            // btnPrivateBurstBinanceCoinmarginUsdq
            // 
            this.btnPrivateBurstBinanceCoinmarginUsdq.Location = new System.Drawing.Point(6, 58);
            this.btnPrivateBurstBinanceCoinmarginUsdq.Name = "btnPrivateBurstBinanceCoinmarginUsdq";
            this.btnPrivateBurstBinanceCoinmarginUsdq.Size = new System.Drawing.Size(74, 23);
            this.btnPrivateBurstBinanceCoinmarginUsdq.TabIndex = 0;
            this.btnPrivateBurstBinanceCoinmarginUsdq.Text = "Private";
            this.toolTip1.SetToolTip(this.btnPrivateBurstBinanceCoinmarginUsdq, "Calls OpenOutTheMoneyLong on BTCUSD the specified number of times in parallel.");
            this.btnPrivateBurstBinanceCoinmarginUsdq.UseVisualStyleBackColor = true;
            this.btnPrivateBurstBinanceCoinmarginUsdq.Click += new System.EventHandler(this.button26_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(21, 15);
            this.label3.TabIndex = 32;
            this.label3.Text = "17";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(129, 16);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(21, 15);
            this.label4.TabIndex = 33;
            this.label4.Text = "50";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(9, 45);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(15, 15);
            this.label5.TabIndex = 34;
            this.label5.Text = "5";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(129, 45);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(32, 15);
            this.label6.TabIndex = 35;
            this.label6.Text = "ист";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(8, 74);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(21, 15);
            this.label7.TabIndex = 36;
            this.label7.Text = "24";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(129, 74);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(32, 15);
            this.label8.TabIndex = 37;
            this.label8.Text = "595";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.textBox5);
            this.groupBox2.Controls.Add(this.btnPublicBurstDeribit);
            this.groupBox2.Controls.Add(this.textBox6);
            this.groupBox2.Controls.Add(this.btnPrivateBurstDeribit);
            this.groupBox2.Location = new System.Drawing.Point(339, 293);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(87, 85);
            this.groupBox2.TabIndex = 32;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Deribit";
            // 
            // textBox5
            // 
            this.textBox5.Location = new System.Drawing.Point(6, 24);
            this.textBox5.Name = "textBox5";
            this.textBox5.Size = new System.Drawing.Size(74, 23);
            this.textBox5.TabIndex = 1;
            this.textBox5.Text = "100";
            // 
            // btnPublicBurstDeribit
            // 
            this.btnPublicBurstDeribit.Location = new System.Drawing.Point(6, 24);
            this.btnPublicBurstDeribit.Name = "btnPublicBurstDeribit";
            this.btnPublicBurstDeribit.Size = new System.Drawing.Size(74, 23);
            this.btnPublicBurstDeribit.TabIndex = 0;
            this.btnPublicBurstDeribit.Text = "Public";
            this.toolTip1.SetToolTip(this.btnPublicBurstDeribit, "Calls GetTickerData on ADA_USDC the specified number of times in parallel.");
            this.btnPublicBurstDeribit.UseVisualStyleBackColor = true;
            this.btnPublicBurstDeribit.Click += new System.EventHandler(this.button11_Click);
            // 
            // textBox6
            // 
            this.textBox6.Location = new System.Drawing.Point(6, 54);
            this.textBox6.Name = "textBox6";
            this.textBox6.Size = new System.Drawing.Size(74, 23);
            this.textBox6.TabIndex = 1;
            this.textBox6.Text = "100";
            // 
            // btnPrivateBurstDeribit
            // 
            this.btnPrivateBurstDeribit.Location = new System.Drawing.Point(6, 54);
            this.btnPrivateBurstDeribit.Name = "btnPrivateBurstDeribit";
            this.btnPrivateBurstDeribit.Size = new System.Drawing.Size(74, 23);
            this.btnPrivateBurstDeribit.TabIndex = 0;
            this.btnPrivateBurstDeribit.Text = "Private";
            this.toolTip1.SetToolTip(this.btnPrivateBurstDeribit, "Calls GetAccountSummary on BTC_USDC the specified number of times in parallel.");
            this.btnPrivateBurstDeribit.UseVisualStyleBackColor = true;
            this.btnPrivateBurstDeribit.Click += new System.EventHandler(this.button13_Click);
            // 
            // frmRateLimitExerciser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(777, 401);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox4);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Name = "frmRateLimitExerciser";
            this.Text = "Rate Limit Exerciser";
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Button btnPrivateBurstBybit;
        private System.Windows.Forms.Button btnPublicBurstBybit;
        private System.Windows.Forms.TextBox txtPrivateBybit;
        private System.Windows.Forms.TextBox txtPublicBybit;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnPublicBurstBinanceUsdtPerp;
        private System.Windows.Forms.TextBox textBox7;
        private System.Windows.Forms.Button btnPrivateBurstBinanceUsdtPerp;
        private System.Windows.Forms.Button btnPublicBurstBinanceCoinmarginPerp;
        private System.Windows.Forms.TextBox textBox9;
        private System.Windows.Forms.Button btnPrivateBurstBinanceCoinmarginPerp;
        private System.Windows.Forms.Button btnPublicBurstBinanceCoinmarginUsdq;
        private System.Windows.Forms.TextBox textBox11;
        private System.Windows.Forms.Button btnPrivateBurstBinanceCoinmarginUsdq;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox textBox5;
        private System.Windows.Forms.Button btnPublicBurstDeribit;
        private System.Windows.Forms.TextBox textBox6;
        private System.Windows.Forms.Button btnPrivateBurstDeribit;
        private System.Windows.Forms.TextBox txtPrivateBurstBinanceUsdtPerp;
        private System.Windows.Forms.TextBox textBox8;
        private System.Windows.Forms.TextBox txtPrivateBurstBinanceCoinmarginPerp;
        private System.Windows.Forms.TextBox textBox10;
        private System.Windows.Forms.TextBox txtPrivateBurstBinanceCoinmarginUsdq;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
