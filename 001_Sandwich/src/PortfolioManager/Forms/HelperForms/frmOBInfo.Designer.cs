namespace Sandwich.PortfolioManager.Forms.HelperForms
{
    partial class frmOBInfo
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
            label1 = new System.Windows.Forms.Label();
            lblSSprocessed = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            lblSSreceived = new System.Windows.Forms.Label();
            lblQueueCount = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            lblDropped = new System.Windows.Forms.Label();
            label5 = new System.Windows.Forms.Label();
            lblProcessTime = new System.Windows.Forms.Label();
            label6 = new System.Windows.Forms.Label();
            lblAveReceiveDelay = new System.Windows.Forms.Label();
            label7 = new System.Windows.Forms.Label();
            button1 = new System.Windows.Forms.Button();
            lblDisplayTimerInterval = new System.Windows.Forms.Label();
            label8 = new System.Windows.Forms.Label();
            lblDisplayTimerDate = new System.Windows.Forms.Label();
            label10 = new System.Windows.Forms.Label();
            lblNothingToProcess = new System.Windows.Forms.Label();
            label9 = new System.Windows.Forms.Label();
            lblDisplayProcessTime = new System.Windows.Forms.Label();
            label11 = new System.Windows.Forms.Label();
            lblDisplayTimerActualInterval = new System.Windows.Forms.Label();
            label12 = new System.Windows.Forms.Label();
            lblThisTimer = new System.Windows.Forms.Label();
            label13 = new System.Windows.Forms.Label();
            numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            label2 = new System.Windows.Forms.Label();
            lblThisTimerPeriod = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)numericUpDown1).BeginInit();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(14, 10);
            label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(114, 15);
            label1.TabIndex = 0;
            label1.Text = "Snapshots Received:";
            // 
            // lblSSprocessed
            // 
            lblSSprocessed.AutoSize = true;
            lblSSprocessed.Location = new System.Drawing.Point(153, 25);
            lblSSprocessed.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblSSprocessed.Name = "lblSSprocessed";
            lblSSprocessed.Size = new System.Drawing.Size(12, 15);
            lblSSprocessed.TabIndex = 1;
            lblSSprocessed.Text = "-";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(14, 25);
            label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(120, 15);
            label3.TabIndex = 2;
            label3.Text = "Snapshots Processed:";
            // 
            // lblSSreceived
            // 
            lblSSreceived.AutoSize = true;
            lblSSreceived.Location = new System.Drawing.Point(153, 10);
            lblSSreceived.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblSSreceived.Name = "lblSSreceived";
            lblSSreceived.Size = new System.Drawing.Size(12, 15);
            lblSSreceived.TabIndex = 3;
            lblSSreceived.Text = "-";
            // 
            // lblQueueCount
            // 
            lblQueueCount.AutoSize = true;
            lblQueueCount.Location = new System.Drawing.Point(153, 40);
            lblQueueCount.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblQueueCount.Name = "lblQueueCount";
            lblQueueCount.Size = new System.Drawing.Size(12, 15);
            lblQueueCount.TabIndex = 1;
            lblQueueCount.Text = "-";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(14, 40);
            label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(81, 15);
            label4.TabIndex = 2;
            label4.Text = "Queue Count:";
            // 
            // lblDropped
            // 
            lblDropped.AutoSize = true;
            lblDropped.Location = new System.Drawing.Point(153, 55);
            lblDropped.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblDropped.Name = "lblDropped";
            lblDropped.Size = new System.Drawing.Size(12, 15);
            lblDropped.TabIndex = 1;
            lblDropped.Text = "-";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(14, 55);
            label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(92, 15);
            label5.TabIndex = 2;
            label5.Text = "Dropped Count:";
            // 
            // lblProcessTime
            // 
            lblProcessTime.AutoSize = true;
            lblProcessTime.Location = new System.Drawing.Point(153, 69);
            lblProcessTime.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblProcessTime.Name = "lblProcessTime";
            lblProcessTime.Size = new System.Drawing.Size(12, 15);
            lblProcessTime.TabIndex = 1;
            lblProcessTime.Text = "-";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(14, 69);
            label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(79, 15);
            label6.TabIndex = 2;
            label6.Text = "Process Time:";
            // 
            // lblAveReceiveDelay
            // 
            lblAveReceiveDelay.AutoSize = true;
            lblAveReceiveDelay.Location = new System.Drawing.Point(153, 84);
            lblAveReceiveDelay.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblAveReceiveDelay.Name = "lblAveReceiveDelay";
            lblAveReceiveDelay.Size = new System.Drawing.Size(12, 15);
            lblAveReceiveDelay.TabIndex = 1;
            lblAveReceiveDelay.Text = "-";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(14, 84);
            label7.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(105, 15);
            label7.TabIndex = 2;
            label7.Text = "Ave Receive Delay:";
            // 
            // button1
            // 
            button1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            button1.Location = new System.Drawing.Point(317, 10);
            button1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(63, 27);
            button1.TabIndex = 4;
            button1.Text = "Reset";
            button1.UseVisualStyleBackColor = true;
            button1.Click += button1_Click;
            // 
            // lblDisplayTimerInterval
            // 
            lblDisplayTimerInterval.AutoSize = true;
            lblDisplayTimerInterval.Location = new System.Drawing.Point(153, 99);
            lblDisplayTimerInterval.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblDisplayTimerInterval.Name = "lblDisplayTimerInterval";
            lblDisplayTimerInterval.Size = new System.Drawing.Size(12, 15);
            lblDisplayTimerInterval.TabIndex = 1;
            lblDisplayTimerInterval.Text = "-";
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new System.Drawing.Point(14, 99);
            label8.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(123, 15);
            label8.TabIndex = 2;
            label8.Text = "Display Timer Interval:";
            // 
            // lblDisplayTimerDate
            // 
            lblDisplayTimerDate.AutoSize = true;
            lblDisplayTimerDate.Location = new System.Drawing.Point(153, 129);
            lblDisplayTimerDate.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblDisplayTimerDate.Name = "lblDisplayTimerDate";
            lblDisplayTimerDate.Size = new System.Drawing.Size(12, 15);
            lblDisplayTimerDate.TabIndex = 1;
            lblDisplayTimerDate.Text = "-";
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Location = new System.Drawing.Point(14, 129);
            label10.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(108, 15);
            label10.TabIndex = 2;
            label10.Text = "Display Timer Date:";
            // 
            // lblNothingToProcess
            // 
            lblNothingToProcess.AutoSize = true;
            lblNothingToProcess.Location = new System.Drawing.Point(153, 144);
            lblNothingToProcess.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblNothingToProcess.Name = "lblNothingToProcess";
            lblNothingToProcess.Size = new System.Drawing.Size(12, 15);
            lblNothingToProcess.TabIndex = 1;
            lblNothingToProcess.Text = "-";
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new System.Drawing.Point(14, 144);
            label9.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(112, 15);
            label9.TabIndex = 2;
            label9.Text = "Nothing To Process:";
            // 
            // lblDisplayProcessTime
            // 
            lblDisplayProcessTime.AutoSize = true;
            lblDisplayProcessTime.Location = new System.Drawing.Point(153, 159);
            lblDisplayProcessTime.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblDisplayProcessTime.Name = "lblDisplayProcessTime";
            lblDisplayProcessTime.Size = new System.Drawing.Size(12, 15);
            lblDisplayProcessTime.TabIndex = 1;
            lblDisplayProcessTime.Text = "-";
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Location = new System.Drawing.Point(14, 159);
            label11.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(120, 15);
            label11.TabIndex = 2;
            label11.Text = "Display Process Time:";
            // 
            // lblDisplayTimerActualInterval
            // 
            lblDisplayTimerActualInterval.AutoSize = true;
            lblDisplayTimerActualInterval.Location = new System.Drawing.Point(153, 114);
            lblDisplayTimerActualInterval.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblDisplayTimerActualInterval.Name = "lblDisplayTimerActualInterval";
            lblDisplayTimerActualInterval.Size = new System.Drawing.Size(12, 15);
            lblDisplayTimerActualInterval.TabIndex = 1;
            lblDisplayTimerActualInterval.Text = "-";
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Location = new System.Drawing.Point(14, 114);
            label12.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(119, 15);
            label12.TabIndex = 2;
            label12.Text = "Timer Actual Interval:";
            // 
            // lblThisTimer
            // 
            lblThisTimer.AutoSize = true;
            lblThisTimer.Location = new System.Drawing.Point(153, 174);
            lblThisTimer.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblThisTimer.Name = "lblThisTimer";
            lblThisTimer.Size = new System.Drawing.Size(12, 15);
            lblThisTimer.TabIndex = 1;
            lblThisTimer.Text = "-";
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Location = new System.Drawing.Point(14, 174);
            label13.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size(111, 15);
            label13.TabIndex = 2;
            label13.Text = "This.Tmer vs Actual:";
            // 
            // numericUpDown1
            // 
            numericUpDown1.Location = new System.Drawing.Point(317, 50);
            numericUpDown1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            numericUpDown1.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            numericUpDown1.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            numericUpDown1.Name = "numericUpDown1";
            numericUpDown1.Size = new System.Drawing.Size(63, 23);
            numericUpDown1.TabIndex = 5;
            numericUpDown1.Value = new decimal(new int[] { 1, 0, 0, 0 });
            numericUpDown1.ValueChanged += numericUpDown1_ValueChanged;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(14, 189);
            label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(128, 15);
            label2.TabIndex = 7;
            label2.Text = "This.PerTmer vs Actual:";
            // 
            // lblThisTimerPeriod
            // 
            lblThisTimerPeriod.AutoSize = true;
            lblThisTimerPeriod.Location = new System.Drawing.Point(153, 189);
            lblThisTimerPeriod.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblThisTimerPeriod.Name = "lblThisTimerPeriod";
            lblThisTimerPeriod.Size = new System.Drawing.Size(12, 15);
            lblThisTimerPeriod.TabIndex = 6;
            lblThisTimerPeriod.Text = "-";
            // 
            // frmOBInfo
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(394, 232);
            Controls.Add(label2);
            Controls.Add(lblThisTimerPeriod);
            Controls.Add(numericUpDown1);
            Controls.Add(button1);
            Controls.Add(lblSSreceived);
            Controls.Add(label13);
            Controls.Add(lblThisTimer);
            Controls.Add(label11);
            Controls.Add(lblDisplayProcessTime);
            Controls.Add(label9);
            Controls.Add(lblNothingToProcess);
            Controls.Add(label10);
            Controls.Add(lblDisplayTimerDate);
            Controls.Add(label12);
            Controls.Add(lblDisplayTimerActualInterval);
            Controls.Add(label8);
            Controls.Add(lblDisplayTimerInterval);
            Controls.Add(label7);
            Controls.Add(lblAveReceiveDelay);
            Controls.Add(label6);
            Controls.Add(lblProcessTime);
            Controls.Add(label5);
            Controls.Add(lblDropped);
            Controls.Add(label4);
            Controls.Add(lblQueueCount);
            Controls.Add(label3);
            Controls.Add(lblSSprocessed);
            Controls.Add(label1);
            Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            Name = "frmOBInfo";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "frmOBInfo";
            ((System.ComponentModel.ISupportInitialize)numericUpDown1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblSSprocessed;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblSSreceived;
        private System.Windows.Forms.Label lblQueueCount;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblDropped;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblProcessTime;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label lblAveReceiveDelay;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label lblDisplayTimerInterval;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label lblDisplayTimerDate;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label lblNothingToProcess;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label lblDisplayProcessTime;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label lblDisplayTimerActualInterval;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label lblThisTimer;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblThisTimerPeriod;
    }
}
