namespace Sandwich.PortfolioManager.Forms
{
    partial class frmSWAlgoDetail
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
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
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSWAlgoDetail));
            this.ucAlgoDetail1 = new TradeDMA.ucAlgoDetail();
            this.pnlOrders = new System.Windows.Forms.Panel();
            this.ucAlgoOrders1 = new Algos.ucAlgoOrders();
            this.pnlOrderHeader = new System.Windows.Forms.Panel();
            this.btnCancelAllOrders = new CustomControls.swButton();
            this.swLabel1 = new CustomControls.swLabel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.ucAlgoFeedback1 = new Algos.ucAlgoFeedback();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pnlOrders.SuspendLayout();
            this.pnlOrderHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ucAlgoDetail1
            // 
            this.ucAlgoDetail1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucAlgoDetail1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.ucAlgoDetail1.Location = new System.Drawing.Point(10, 10);
            this.ucAlgoDetail1.Margin = new System.Windows.Forms.Padding(10, 10, 5, 10);
            this.ucAlgoDetail1.Name = "ucAlgoDetail1";
            this.ucAlgoDetail1.Padding = new System.Windows.Forms.Padding(1);
            this.ucAlgoDetail1.ShowCloseButton = false;
            this.ucAlgoDetail1.ShowPopOutButton = false;
            this.ucAlgoDetail1.Size = new System.Drawing.Size(330, 814);
            this.ucAlgoDetail1.TabIndex = 1;
            this.ucAlgoDetail1.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlBorder_Paint);
            this.ucAlgoDetail1.Resize += new System.EventHandler(this.ucAlgoDetail1_Resize);
            // 
            // pnlOrders
            // 
            this.pnlOrders.Controls.Add(this.ucAlgoOrders1);
            this.pnlOrders.Controls.Add(this.pnlOrderHeader);
            this.pnlOrders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlOrders.Location = new System.Drawing.Point(5, 10);
            this.pnlOrders.Margin = new System.Windows.Forms.Padding(5, 10, 5, 10);
            this.pnlOrders.Name = "pnlOrders";
            this.pnlOrders.Padding = new System.Windows.Forms.Padding(1);
            this.pnlOrders.Size = new System.Drawing.Size(537, 814);
            this.pnlOrders.TabIndex = 2;
            this.pnlOrders.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlBorder_Paint);
            // 
            // ucAlgoOrders1
            // 
            this.ucAlgoOrders1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(27)))), ((int)(((byte)(64)))), ((int)(((byte)(69)))));
            this.ucAlgoOrders1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucAlgoOrders1.Location = new System.Drawing.Point(1, 46);
            this.ucAlgoOrders1.Name = "ucAlgoOrders1";
            this.ucAlgoOrders1.Size = new System.Drawing.Size(535, 767);
            this.ucAlgoOrders1.TabIndex = 2;
            // 
            // pnlOrderHeader
            // 
            this.pnlOrderHeader.Controls.Add(this.btnCancelAllOrders);
            this.pnlOrderHeader.Controls.Add(this.swLabel1);
            this.pnlOrderHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlOrderHeader.Location = new System.Drawing.Point(1, 1);
            this.pnlOrderHeader.Name = "pnlOrderHeader";
            this.pnlOrderHeader.Padding = new System.Windows.Forms.Padding(5);
            this.pnlOrderHeader.Size = new System.Drawing.Size(535, 45);
            this.pnlOrderHeader.TabIndex = 1;
            // 
            // btnCancelAllOrders
            // 
            this.btnCancelAllOrders.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnCancelAllOrders.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancelAllOrders.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnCancelAllOrders.FontStyle = System.Drawing.FontStyle.Bold;
            this.btnCancelAllOrders.Image = null;
            this.btnCancelAllOrders.ImageDisabled = null;
            this.btnCancelAllOrders.Location = new System.Drawing.Point(386, 5);
            this.btnCancelAllOrders.Name = "btnCancelAllOrders";
            this.btnCancelAllOrders.ShowBorder = true;
            this.btnCancelAllOrders.Size = new System.Drawing.Size(144, 35);
            this.btnCancelAllOrders.Style = Theming.ThemeStyleOption.StyleOptionOne;
            this.btnCancelAllOrders.TabIndex = 1;
            this.btnCancelAllOrders.Text = "Cancel Active Orders";
            this.btnCancelAllOrders.UseVisualStyleBackColor = true;
            this.btnCancelAllOrders.Click += new System.EventHandler(this.btnCancelAllOrders_Click);
            // 
            // swLabel1
            // 
            this.swLabel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.swLabel1.FontWeighting = CustomControls.swLabel.FontWeight.Bold;
            this.swLabel1.HideInPrivacyMode = false;
            this.swLabel1.LabelType = CustomControls.swLabel.Type.SubHeading;
            this.swLabel1.Location = new System.Drawing.Point(5, 5);
            this.swLabel1.Name = "swLabel1";
            this.swLabel1.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.swLabel1.PrivacyModeReplacementText = "***";
            this.swLabel1.Size = new System.Drawing.Size(136, 35);
            this.swLabel1.TabIndex = 0;
            this.swLabel1.Text = "Orders";
            this.swLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel1.WidgetLabelFontSize = 15F;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(345, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.pnlOrders);
            this.splitContainer1.Panel1.Padding = new System.Windows.Forms.Padding(5, 10, 3, 10);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.ucAlgoFeedback1);
            this.splitContainer1.Panel2.Padding = new System.Windows.Forms.Padding(3, 10, 10, 10);
            this.splitContainer1.Size = new System.Drawing.Size(1116, 834);
            this.splitContainer1.SplitterDistance = 545;
            this.splitContainer1.TabIndex = 4;
            // 
            // ucAlgoFeedback1
            // 
            this.ucAlgoFeedback1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(35)))), ((int)(((byte)(38)))));
            this.ucAlgoFeedback1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucAlgoFeedback1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.ucAlgoFeedback1.Location = new System.Drawing.Point(3, 10);
            this.ucAlgoFeedback1.Name = "ucAlgoFeedback1";
            this.ucAlgoFeedback1.Padding = new System.Windows.Forms.Padding(1);
            this.ucAlgoFeedback1.ShowTitle = true;
            this.ucAlgoFeedback1.Size = new System.Drawing.Size(554, 814);
            this.ucAlgoFeedback1.StyleOption = Theming.ThemeStyleOption.StyleOptionOne;
            this.ucAlgoFeedback1.TabIndex = 0;
            this.ucAlgoFeedback1.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlBorder_Paint);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.ucAlgoDetail1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(10, 10, 5, 10);
            this.panel1.Size = new System.Drawing.Size(345, 834);
            this.panel1.TabIndex = 5;
            // 
            // frmSWAlgoDetail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1461, 834);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmSWAlgoDetail";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Algo Detail";
            this.pnlOrders.ResumeLayout(false);
            this.pnlOrderHeader.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private TradeDMA.ucAlgoDetail ucAlgoDetail1;
        private System.Windows.Forms.Panel pnlOrders;
        private System.Windows.Forms.Panel pnlOrderHeader;
        private CustomControls.swButton btnCancelAllOrders;
        private CustomControls.swLabel swLabel1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel pnlAlgoWithOpenOrders;
        private Algos.ucAlgoFeedback ucAlgoFeedback1;
        private Algos.ucAlgoOrders ucAlgoOrders1;
    }
}
