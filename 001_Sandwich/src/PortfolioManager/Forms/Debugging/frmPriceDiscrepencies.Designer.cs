namespace Sandwich.PortfolioManager.Forms.Debugging
{
    partial class frmPriceDiscrepencies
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
            btnRun = new Sandwich.CustomControls.swButton();
            lbExchanges = new Sandwich.CustomControls.swListBox();
            swLabel1 = new Sandwich.CustomControls.swLabel();
            swLabel2 = new Sandwich.CustomControls.swLabel();
            swLabel3 = new Sandwich.CustomControls.swLabel();
            tbProgress = new Sandwich.CustomControls.swTextBox();
            swLabel4 = new Sandwich.CustomControls.swLabel();
            tbDiscrpencies = new Sandwich.CustomControls.swTextBox();
            btnStop = new Sandwich.CustomControls.swButton();
            splitContainer1 = new System.Windows.Forms.SplitContainer();
            splitContainer3 = new System.Windows.Forms.SplitContainer();
            lbInstrumentKinds = new Sandwich.CustomControls.swListBox();
            splitContainer2 = new System.Windows.Forms.SplitContainer();
            nudThreshold = new System.Windows.Forms.NumericUpDown();
            swLabel5 = new Sandwich.CustomControls.swLabel();
            panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer3).BeginInit();
            splitContainer3.Panel1.SuspendLayout();
            splitContainer3.Panel2.SuspendLayout();
            splitContainer3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer2).BeginInit();
            splitContainer2.Panel1.SuspendLayout();
            splitContainer2.Panel2.SuspendLayout();
            splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)nudThreshold).BeginInit();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // btnRun
            // 
            btnRun.Dock = System.Windows.Forms.DockStyle.Right;
            btnRun.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnRun.Font = new System.Drawing.Font("Segoe UI", 9F);
            btnRun.FontStyle = System.Drawing.FontStyle.Regular;
            btnRun.Image = null;
            btnRun.ImageDisabled = null;
            btnRun.Location = new System.Drawing.Point(1067, 612);
            btnRun.Name = "btnRun";
            btnRun.ShowBorder = true;
            btnRun.Size = new System.Drawing.Size(75, 72);
            btnRun.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            btnRun.TabIndex = 0;
            btnRun.Text = "Run";
            btnRun.UseVisualStyleBackColor = true;
            btnRun.Click += btnRun_Click;
            // 
            // lbExchanges
            // 
            lbExchanges.Dock = System.Windows.Forms.DockStyle.Fill;
            lbExchanges.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            lbExchanges.FormattingEnabled = true;
            lbExchanges.Location = new System.Drawing.Point(0, 15);
            lbExchanges.Name = "lbExchanges";
            lbExchanges.ShowBorder = false;
            lbExchanges.Size = new System.Drawing.Size(134, 597);
            lbExchanges.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            lbExchanges.TabIndex = 1;
            lbExchanges.MouseDoubleClick += lbExchanges_MouseDoubleClick;
            // 
            // swLabel1
            // 
            swLabel1.AutoSize = true;
            swLabel1.Dock = System.Windows.Forms.DockStyle.Top;
            swLabel1.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            swLabel1.HideInPrivacyMode = false;
            swLabel1.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            swLabel1.Location = new System.Drawing.Point(0, 0);
            swLabel1.Name = "swLabel1";
            swLabel1.PrivacyModeReplacementText = "***";
            swLabel1.Size = new System.Drawing.Size(110, 15);
            swLabel1.TabIndex = 3;
            swLabel1.Text = "Exchanges to check";
            swLabel1.WidgetLabelFontSize = 15F;
            // 
            // swLabel2
            // 
            swLabel2.AutoSize = true;
            swLabel2.Dock = System.Windows.Forms.DockStyle.Top;
            swLabel2.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            swLabel2.HideInPrivacyMode = false;
            swLabel2.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            swLabel2.Location = new System.Drawing.Point(0, 0);
            swLabel2.Name = "swLabel2";
            swLabel2.PrivacyModeReplacementText = "***";
            swLabel2.Size = new System.Drawing.Size(94, 15);
            swLabel2.TabIndex = 4;
            swLabel2.Text = "InstrumentKinds";
            swLabel2.WidgetLabelFontSize = 15F;
            // 
            // swLabel3
            // 
            swLabel3.AutoSize = true;
            swLabel3.Dock = System.Windows.Forms.DockStyle.Top;
            swLabel3.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            swLabel3.HideInPrivacyMode = false;
            swLabel3.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            swLabel3.Location = new System.Drawing.Point(0, 0);
            swLabel3.Name = "swLabel3";
            swLabel3.PrivacyModeReplacementText = "***";
            swLabel3.Size = new System.Drawing.Size(52, 15);
            swLabel3.TabIndex = 5;
            swLabel3.Text = "Progress";
            swLabel3.WidgetLabelFontSize = 15F;
            // 
            // tbProgress
            // 
            tbProgress.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            tbProgress.Dock = System.Windows.Forms.DockStyle.Fill;
            tbProgress.Icon = "💎";
            tbProgress.IsError = false;
            tbProgress.Location = new System.Drawing.Point(0, 15);
            tbProgress.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            tbProgress.MaxLength = 32767;
            tbProgress.MultiLine = true;
            tbProgress.Name = "tbProgress";
            tbProgress.Padding = new System.Windows.Forms.Padding(7, 7, 1, 1);
            tbProgress.PlaceHolderText = "Placeholder";
            tbProgress.ReadOnly = false;
            tbProgress.ScrollBars = System.Windows.Forms.ScrollBars.None;
            tbProgress.SelectionStart = 0;
            tbProgress.ShowFocusColor = true;
            tbProgress.ShowIcon = false;
            tbProgress.ShowPlaceHolderText = false;
            tbProgress.ShowTextAbove = true;
            tbProgress.ShowTextWhenDisabled = false;
            tbProgress.Size = new System.Drawing.Size(270, 597);
            tbProgress.TabIndex = 6;
            tbProgress.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            tbProgress.UsePasswordChar = false;
            // 
            // swLabel4
            // 
            swLabel4.AutoSize = true;
            swLabel4.Dock = System.Windows.Forms.DockStyle.Top;
            swLabel4.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            swLabel4.HideInPrivacyMode = false;
            swLabel4.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            swLabel4.Location = new System.Drawing.Point(0, 0);
            swLabel4.Name = "swLabel4";
            swLabel4.PrivacyModeReplacementText = "***";
            swLabel4.Size = new System.Drawing.Size(79, 15);
            swLabel4.TabIndex = 8;
            swLabel4.Text = "Discrepencies";
            swLabel4.WidgetLabelFontSize = 15F;
            // 
            // tbDiscrpencies
            // 
            tbDiscrpencies.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            tbDiscrpencies.Dock = System.Windows.Forms.DockStyle.Fill;
            tbDiscrpencies.Icon = "💎";
            tbDiscrpencies.IsError = false;
            tbDiscrpencies.Location = new System.Drawing.Point(0, 15);
            tbDiscrpencies.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            tbDiscrpencies.MaxLength = 32767;
            tbDiscrpencies.MultiLine = true;
            tbDiscrpencies.Name = "tbDiscrpencies";
            tbDiscrpencies.Padding = new System.Windows.Forms.Padding(7, 7, 1, 1);
            tbDiscrpencies.PlaceHolderText = "Placeholder";
            tbDiscrpencies.ReadOnly = false;
            tbDiscrpencies.ScrollBars = System.Windows.Forms.ScrollBars.None;
            tbDiscrpencies.SelectionStart = 0;
            tbDiscrpencies.ShowFocusColor = true;
            tbDiscrpencies.ShowIcon = false;
            tbDiscrpencies.ShowPlaceHolderText = false;
            tbDiscrpencies.ShowTextAbove = true;
            tbDiscrpencies.ShowTextWhenDisabled = false;
            tbDiscrpencies.Size = new System.Drawing.Size(537, 597);
            tbDiscrpencies.TabIndex = 9;
            tbDiscrpencies.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            tbDiscrpencies.UsePasswordChar = false;
            // 
            // btnStop
            // 
            btnStop.Dock = System.Windows.Forms.DockStyle.Right;
            btnStop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnStop.Font = new System.Drawing.Font("Segoe UI", 9F);
            btnStop.FontStyle = System.Drawing.FontStyle.Regular;
            btnStop.Image = null;
            btnStop.ImageDisabled = null;
            btnStop.Location = new System.Drawing.Point(1142, 612);
            btnStop.Name = "btnStop";
            btnStop.ShowBorder = true;
            btnStop.Size = new System.Drawing.Size(75, 72);
            btnStop.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            btnStop.TabIndex = 10;
            btnStop.Text = "Stop";
            btnStop.UseVisualStyleBackColor = true;
            btnStop.Click += btnStop_Click;
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = System.Windows.Forms.DockStyle.Top;
            splitContainer1.Location = new System.Drawing.Point(0, 0);
            splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(splitContainer3);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(splitContainer2);
            splitContainer1.Size = new System.Drawing.Size(1217, 612);
            splitContainer1.SplitterDistance = 402;
            splitContainer1.TabIndex = 11;
            // 
            // splitContainer3
            // 
            splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer3.Location = new System.Drawing.Point(0, 0);
            splitContainer3.Name = "splitContainer3";
            // 
            // splitContainer3.Panel1
            // 
            splitContainer3.Panel1.Controls.Add(lbExchanges);
            splitContainer3.Panel1.Controls.Add(swLabel1);
            // 
            // splitContainer3.Panel2
            // 
            splitContainer3.Panel2.Controls.Add(lbInstrumentKinds);
            splitContainer3.Panel2.Controls.Add(swLabel2);
            splitContainer3.Size = new System.Drawing.Size(402, 612);
            splitContainer3.SplitterDistance = 134;
            splitContainer3.TabIndex = 5;
            // 
            // lbInstrumentKinds
            // 
            lbInstrumentKinds.Dock = System.Windows.Forms.DockStyle.Fill;
            lbInstrumentKinds.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            lbInstrumentKinds.FormattingEnabled = true;
            lbInstrumentKinds.Location = new System.Drawing.Point(0, 15);
            lbInstrumentKinds.Name = "lbInstrumentKinds";
            lbInstrumentKinds.ShowBorder = false;
            lbInstrumentKinds.Size = new System.Drawing.Size(264, 597);
            lbInstrumentKinds.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            lbInstrumentKinds.TabIndex = 2;
            lbInstrumentKinds.MouseDoubleClick += lbInstrumentKinds_MouseDoubleClick;
            // 
            // splitContainer2
            // 
            splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer2.Location = new System.Drawing.Point(0, 0);
            splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            splitContainer2.Panel1.Controls.Add(tbProgress);
            splitContainer2.Panel1.Controls.Add(swLabel3);
            // 
            // splitContainer2.Panel2
            // 
            splitContainer2.Panel2.Controls.Add(tbDiscrpencies);
            splitContainer2.Panel2.Controls.Add(swLabel4);
            splitContainer2.Size = new System.Drawing.Size(811, 612);
            splitContainer2.SplitterDistance = 270;
            splitContainer2.TabIndex = 0;
            // 
            // nudThreshold
            // 
            nudThreshold.Increment = new decimal(new int[] { 10, 0, 0, 0 });
            nudThreshold.Location = new System.Drawing.Point(11, 37);
            nudThreshold.Name = "nudThreshold";
            nudThreshold.Size = new System.Drawing.Size(120, 23);
            nudThreshold.TabIndex = 12;
            nudThreshold.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            // swLabel5
            // 
            swLabel5.AutoSize = true;
            swLabel5.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            swLabel5.HideInPrivacyMode = false;
            swLabel5.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            swLabel5.Location = new System.Drawing.Point(11, 19);
            swLabel5.Name = "swLabel5";
            swLabel5.PrivacyModeReplacementText = "***";
            swLabel5.Size = new System.Drawing.Size(68, 15);
            swLabel5.TabIndex = 13;
            swLabel5.Text = "Basis in BPs";
            swLabel5.WidgetLabelFontSize = 15F;
            // 
            // panel1
            // 
            panel1.Controls.Add(nudThreshold);
            panel1.Controls.Add(swLabel5);
            panel1.Dock = System.Windows.Forms.DockStyle.Right;
            panel1.Location = new System.Drawing.Point(930, 612);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(137, 72);
            panel1.TabIndex = 14;
            // 
            // frmPriceDiscrepencies
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1217, 684);
            Controls.Add(panel1);
            Controls.Add(btnRun);
            Controls.Add(btnStop);
            Controls.Add(splitContainer1);
            Name = "frmPriceDiscrepencies";
            Text = "frmPriceDiscrepencies";
            Load += frmPriceDiscrepencies_Load;
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            splitContainer3.Panel1.ResumeLayout(false);
            splitContainer3.Panel1.PerformLayout();
            splitContainer3.Panel2.ResumeLayout(false);
            splitContainer3.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer3).EndInit();
            splitContainer3.ResumeLayout(false);
            splitContainer2.Panel1.ResumeLayout(false);
            splitContainer2.Panel1.PerformLayout();
            splitContainer2.Panel2.ResumeLayout(false);
            splitContainer2.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer2).EndInit();
            splitContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)nudThreshold).EndInit();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }

        private Sandwich.CustomControls.swButton btnRun;
        private Sandwich.CustomControls.swListBox lbExchanges;
        private Sandwich.CustomControls.swLabel swLabel1;
        private Sandwich.CustomControls.swLabel swLabel2;
        private Sandwich.CustomControls.swLabel swLabel3;
        private Sandwich.CustomControls.swTextBox tbProgress;
        private Sandwich.CustomControls.swLabel swLabel4;
        private Sandwich.CustomControls.swTextBox tbDiscrpencies;
        private Sandwich.CustomControls.swButton btnStop;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.SplitContainer splitContainer3;
        private Sandwich.CustomControls.swListBox lbInstrumentKinds;
        private System.Windows.Forms.NumericUpDown nudThreshold;
        private Sandwich.CustomControls.swLabel swLabel5;
        private System.Windows.Forms.Panel panel1;
    }
}
