/*
 * Shows, every 100 ms, the local UTC clock next to MyDateTime.Now, the gap between them in
 * milliseconds, and the last fetched base time with its Difference value.
 */
using MITEVEX.Engine.Extensions;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Models.Beta;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Time.EXTs;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.Sandbox
{
    public class TimeTest : Form
    {
        /// <summary>
        /// Set by the Pause button. While true, the timer keeps ticking but UpdateLabels returns
        /// without touching any label.
        /// </summary>
        bool _paused = false;
        private IContainer components;
        private Label label1;
        private Label label2;
        private Button btnPause;
        private Label label3;
        private Label lblPcTime;
        private Label lblLastBase;
        private Label lblOracleTime;
        private Label lblDifference;
        private Label lblOracleDiff;

        public TimeTest()
        {
            InitializeComponent();

            this.lblPcTime.Text = DateTime.UtcNow.ToString("hh:mm:ss.fff");
            // The first use of MyDateTime.Now creates the singleton and starts its polling, so
            // this shows 12:00:00.000, the default DateTime, while no fetch has succeeded yet.
            this.lblOracleTime.Text = MyDateTime.Now.ToString("hh:mm:ss.fff");
            // A Forms timer ticks on the UI thread, so UpdateLabels can set label text directly.
            System.Windows.Forms.Timer timer = new () { Interval = 100 };
            timer.Tick += UpdateLabels;
            timer.Start();
        }

        private void UpdateLabels(Object sender, EventArgs e)
        {
            try
            {
                if (_paused)
                    return;

                var pc = DateTime.UtcNow;
                var oracle = MyDateTime.Now;
                // This is null until the first successful fetch, and until then the last-base
                // labels keep their initial dash.
                var bup = MyDateTime.LastBaseUpdate();

                this.lblPcTime.Text = pc.ToString("hh:mm:ss.fff");
                this.lblOracleTime.Text = oracle.ToString("hh:mm:ss.fff");
                // A positive value means the estimate is ahead of this PC. For example, oracle
                // 10:00:00.250 against pc 10:00:00.100 shows 150.
                this.lblOracleDiff.Text = Convert.ToInt64((oracle - pc).TotalMilliseconds).ToString();

                if (bup != null)
                {
                    // "hh" is a 12-hour format with no AM/PM marker, so 13:05 shows as 01:05 here
                    // and in the other time labels.
                    this.lblLastBase.Text = bup.ServerTimeUTC.Value.ToString("hh:mm:ss.fff");
                    this.lblDifference.Text = bup.Difference.ToString();
                }
            }
            catch(System.Exception ex)
            {
            }
        }

        private void btnPause_Click(object sender, EventArgs e)
        {
            _paused = !_paused;
        }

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
            label1 = new Label();
            label2 = new Label();
            btnPause = new Button();
            label3 = new Label();
            lblPcTime = new Label();
            lblLastBase = new Label();
            lblOracleTime = new Label();
            lblDifference = new Label();
            lblOracleDiff = new Label();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            label1.Location = new Point(134, 95);
            label1.Margin = new Padding(4, 0, 4, 0);
            label1.Name = "label1";
            label1.Size = new Size(51, 15);
            label1.TabIndex = 0;
            label1.Text = "PC Time";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            label2.Location = new Point(115, 123);
            label2.Margin = new Padding(4, 0, 4, 0);
            label2.Name = "label2";
            label2.Size = new Size(70, 15);
            label2.TabIndex = 2;
            label2.Text = "Oracle Time";
            // 
            // btnPause
            // 
            btnPause.Location = new Point(279, 228);
            btnPause.Margin = new Padding(4, 3, 4, 3);
            btnPause.Name = "btnPause";
            btnPause.Size = new Size(158, 23);
            btnPause.TabIndex = 4;
            btnPause.Text = "Pause";
            btnPause.UseVisualStyleBackColor = true;
            btnPause.Click += btnPause_Click;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            label3.Location = new Point(64, 153);
            label3.Margin = new Padding(4, 0, 4, 0);
            label3.Name = "label3";
            label3.Size = new Size(121, 15);
            label3.TabIndex = 5;
            label3.Text = "Last Base Oracle Time";
            // 
            // lblPcTime
            // 
            lblPcTime.AutoSize = true;
            lblPcTime.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            lblPcTime.Location = new Point(191, 95);
            lblPcTime.Margin = new Padding(4, 0, 4, 0);
            lblPcTime.Name = "lblPcTime";
            lblPcTime.Size = new Size(12, 15);
            lblPcTime.TabIndex = 7;
            lblPcTime.Text = "-";
            // 
            // lblLastBase
            // 
            lblLastBase.AutoSize = true;
            lblLastBase.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            lblLastBase.Location = new Point(191, 153);
            lblLastBase.Margin = new Padding(4, 0, 4, 0);
            lblLastBase.Name = "lblLastBase";
            lblLastBase.Size = new Size(12, 15);
            lblLastBase.TabIndex = 8;
            lblLastBase.Text = "-";
            // 
            // lblOracleTime
            // 
            lblOracleTime.AutoSize = true;
            lblOracleTime.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            lblOracleTime.Location = new Point(191, 123);
            lblOracleTime.Margin = new Padding(4, 0, 4, 0);
            lblOracleTime.Name = "lblOracleTime";
            lblOracleTime.Size = new Size(12, 15);
            lblOracleTime.TabIndex = 9;
            lblOracleTime.Text = "-";
            // 
            // lblDifference
            // 
            lblDifference.AutoSize = true;
            lblDifference.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            lblDifference.Location = new Point(341, 123);
            lblDifference.Margin = new Padding(4, 0, 4, 0);
            lblDifference.Name = "lblDifference";
            lblDifference.Size = new Size(12, 15);
            lblDifference.TabIndex = 10;
            lblDifference.Text = "-";
            // 
            // lblOracleDiff
            // 
            lblOracleDiff.AutoSize = true;
            lblOracleDiff.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            lblOracleDiff.Location = new Point(341, 153);
            lblOracleDiff.Margin = new Padding(4, 0, 4, 0);
            lblOracleDiff.Name = "lblOracleDiff";
            lblOracleDiff.Size = new Size(12, 15);
            lblOracleDiff.TabIndex = 11;
            lblOracleDiff.Text = "-";
            // 
            // TimeTest
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 450);
            Controls.Add(lblOracleDiff);
            Controls.Add(lblDifference);
            Controls.Add(lblOracleTime);
            Controls.Add(lblLastBase);
            Controls.Add(lblPcTime);
            Controls.Add(label3);
            Controls.Add(btnPause);
            Controls.Add(label2);
            Controls.Add(label1);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            Margin = new Padding(4, 3, 4, 3);
            Name = "TimeTest";
            Text = "TimeTest";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
