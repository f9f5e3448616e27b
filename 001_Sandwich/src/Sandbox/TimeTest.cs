/*
 * Shows a window that compares the machine's UTC clock with `SWDateTime.UTCNow`. A timer reads
 * both clocks every 100 ms, shows each one, and shows the gap between them in milliseconds. The
 * Pause button toggles a flag that makes each tick skip its update.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using MITEVEX.Engine.Time;

namespace Sandwich.Sandbox
{
    public class TimeTest : Form
    {
        private bool _paused = false;

        private IContainer? components = null;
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
            // The format "hh" is the 12-hour clock, so 13:05 UTC shows as 01:05.
            lblPcTime.Text = DateTime.UtcNow.ToString("hh:mm:ss.fff");
           
            lblOracleTime.Text = SWDateTime.UTCNow.ToString("hh:mm:ss.fff");
            // This timer raises Tick on the UI thread, so the handler can set label text directly.
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 100 };
            t.Tick += UpdateLabels;
            t.Start();
        }
        
        private void UpdateLabels(object? sender, EventArgs e)
        {
            try
            {
                // While paused, the timer keeps firing but returns before reading either clock, so
                // the labels stay on their last values.
                if (_paused)
                    return;
                var pcTime = DateTime.UtcNow;
                var oracleTime = SWDateTime.UTCNow;
                lblPcTime.Text = pcTime.ToString("hh:mm:ss.fff");
                lblOracleTime.Text = oracleTime.ToString("hh:mm:ss.fff");
                // Oracle time minus PC time, rounded to whole milliseconds. For example, .250
                // minus .100 gives 150, and a positive value means the oracle clock is ahead.
                lblOracleDiff.Text = Convert.ToInt64((oracleTime - pcTime).TotalMilliseconds).ToString();
            }
            catch (Exception)
            {}
        }
        
        private void btnPause_Click(object sender, EventArgs e)
        {
            _paused = !_paused;
        }

        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit Dispose and only if it
            // exists.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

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
    }
}
