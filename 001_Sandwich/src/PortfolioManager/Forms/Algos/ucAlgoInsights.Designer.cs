namespace Sandwich.PortfolioManager.Forms.Algos
{
    partial class ucAlgoInsights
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucAlgoInsights));
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.rbtnFeedback = new Sandwich.CustomControls.swRadioButton();
            this.rbtnOrderAudit = new Sandwich.CustomControls.swRadioButton();
            this.rbtnOrders = new Sandwich.CustomControls.swRadioButton();
            this.btnPopOut = new Sandwich.CustomControls.swButton();
            this.rbtnMetrics = new Sandwich.CustomControls.swRadioButton();
            this.pnlSelectedAlgo = new System.Windows.Forms.Panel();
            this.ucAlgoSummary1 = new Sandwich.PortfolioManager.Forms.Algos.ucAlgoSummary();
            this.pnlHeader.SuspendLayout();
            this.pnlSelectedAlgo.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.rbtnFeedback);
            this.pnlHeader.Controls.Add(this.rbtnOrderAudit);
            this.pnlHeader.Controls.Add(this.rbtnOrders);
            this.pnlHeader.Controls.Add(this.btnPopOut);
            this.pnlHeader.Controls.Add(this.rbtnMetrics);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlHeader.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.pnlHeader.Size = new System.Drawing.Size(836, 45);
            this.pnlHeader.TabIndex = 0;
            // 
            // rbtnFeedback
            // 
            this.rbtnFeedback.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnFeedback.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Line;
            this.rbtnFeedback.Dock = System.Windows.Forms.DockStyle.Left;
            this.rbtnFeedback.FontBold = false;
            this.rbtnFeedback.FontSize = 9F;
            this.rbtnFeedback.Location = new System.Drawing.Point(330, 0);
            this.rbtnFeedback.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.rbtnFeedback.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnFeedback.Name = "rbtnFeedback";
            this.rbtnFeedback.OverrideTheme = true;
            this.rbtnFeedback.Size = new System.Drawing.Size(103, 45);
            this.rbtnFeedback.TabIndex = 3;
            this.rbtnFeedback.Text = "Feedback";
            this.rbtnFeedback.UseVisualStyleBackColor = true;
            this.rbtnFeedback.CheckedChanged += new System.EventHandler(this.rbtnView_CheckedChanged);
            // 
            // rbtnOrderAudit
            // 
            this.rbtnOrderAudit.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnOrderAudit.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Line;
            this.rbtnOrderAudit.Dock = System.Windows.Forms.DockStyle.Left;
            this.rbtnOrderAudit.FontBold = false;
            this.rbtnOrderAudit.FontSize = 9F;
            this.rbtnOrderAudit.Location = new System.Drawing.Point(227, 0);
            this.rbtnOrderAudit.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.rbtnOrderAudit.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnOrderAudit.Name = "rbtnOrderAudit";
            this.rbtnOrderAudit.OverrideTheme = true;
            this.rbtnOrderAudit.Size = new System.Drawing.Size(103, 45);
            this.rbtnOrderAudit.TabIndex = 2;
            this.rbtnOrderAudit.Text = "Order Audit";
            this.rbtnOrderAudit.UseVisualStyleBackColor = true;
            this.rbtnOrderAudit.CheckedChanged += new System.EventHandler(this.rbtnView_CheckedChanged);
            // 
            // rbtnOrders
            // 
            this.rbtnOrders.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnOrders.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Line;
            this.rbtnOrders.Dock = System.Windows.Forms.DockStyle.Left;
            this.rbtnOrders.FontBold = false;
            this.rbtnOrders.FontSize = 9F;
            this.rbtnOrders.Location = new System.Drawing.Point(124, 0);
            this.rbtnOrders.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.rbtnOrders.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnOrders.Name = "rbtnOrders";
            this.rbtnOrders.OverrideTheme = true;
            this.rbtnOrders.Size = new System.Drawing.Size(103, 45);
            this.rbtnOrders.TabIndex = 1;
            this.rbtnOrders.Text = "Orders";
            this.rbtnOrders.UseVisualStyleBackColor = true;
            this.rbtnOrders.CheckedChanged += new System.EventHandler(this.rbtnView_CheckedChanged);
            // 
            // btnPopOut
            // 
            this.btnPopOut.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnPopOut.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPopOut.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.btnPopOut.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnPopOut.Image = ((System.Drawing.Image)(resources.GetObject("btnPopOut.Image")));
            this.btnPopOut.ImageDisabled = null;
            this.btnPopOut.Location = new System.Drawing.Point(792, 0);
            this.btnPopOut.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnPopOut.Name = "btnPopOut";
            this.btnPopOut.ShowBorder = false;
            this.btnPopOut.Size = new System.Drawing.Size(44, 45);
            this.btnPopOut.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.btnPopOut.TabIndex = 4;
            this.btnPopOut.UseVisualStyleBackColor = true;
            this.btnPopOut.Click += new System.EventHandler(this.btnPopOut_Click);
            // 
            // rbtnMetrics
            // 
            this.rbtnMetrics.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnMetrics.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Line;
            this.rbtnMetrics.Checked = true;
            this.rbtnMetrics.Dock = System.Windows.Forms.DockStyle.Left;
            this.rbtnMetrics.FontBold = false;
            this.rbtnMetrics.FontSize = 9F;
            this.rbtnMetrics.Location = new System.Drawing.Point(20, 0);
            this.rbtnMetrics.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.rbtnMetrics.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnMetrics.Name = "rbtnMetrics";
            this.rbtnMetrics.OverrideTheme = true;
            this.rbtnMetrics.Size = new System.Drawing.Size(104, 45);
            this.rbtnMetrics.TabIndex = 0;
            this.rbtnMetrics.TabStop = true;
            this.rbtnMetrics.Text = "Metrics";
            this.rbtnMetrics.UseVisualStyleBackColor = true;
            this.rbtnMetrics.CheckedChanged += new System.EventHandler(this.rbtnView_CheckedChanged);
            // 
            // pnlSelectedAlgo
            // 
            this.pnlSelectedAlgo.Controls.Add(this.ucAlgoSummary1);
            this.pnlSelectedAlgo.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSelectedAlgo.Location = new System.Drawing.Point(0, 45);
            this.pnlSelectedAlgo.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlSelectedAlgo.Name = "pnlSelectedAlgo";
            this.pnlSelectedAlgo.Size = new System.Drawing.Size(836, 46);
            this.pnlSelectedAlgo.TabIndex = 8;
            // 
            // ucAlgoSummary1
            // 
            this.ucAlgoSummary1.AlgoGuid = new System.Guid("00000000-0000-0000-0000-000000000000");
            this.ucAlgoSummary1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(35)))), ((int)(((byte)(38)))));
            this.ucAlgoSummary1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucAlgoSummary1.Location = new System.Drawing.Point(0, 0);
            this.ucAlgoSummary1.Name = "ucAlgoSummary1";
            this.ucAlgoSummary1.ShowHeader = false;
            this.ucAlgoSummary1.SingleAlgoOnly = true;
            this.ucAlgoSummary1.Size = new System.Drawing.Size(836, 46);
            this.ucAlgoSummary1.TabIndex = 0;
            // 
            // ucAlgoInsights
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(35)))), ((int)(((byte)(38)))));
            this.Controls.Add(this.pnlSelectedAlgo);
            this.Controls.Add(this.pnlHeader);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "ucAlgoInsights";
            this.Size = new System.Drawing.Size(836, 702);
            this.Load += new System.EventHandler(this.ucAlgoMetrics_Load);
            this.pnlHeader.ResumeLayout(false);
            this.pnlSelectedAlgo.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlHeader;
        private CustomControls.swRadioButton rbtnFeedback;
        private CustomControls.swRadioButton rbtnOrderAudit;
        private CustomControls.swRadioButton rbtnMetrics;
        private CustomControls.swButton btnPopOut;
        private System.Windows.Forms.Panel pnlSelectedAlgo;
        private ucAlgoSummary ucAlgoSummary1;
        private CustomControls.swRadioButton rbtnOrders;
    }
}
