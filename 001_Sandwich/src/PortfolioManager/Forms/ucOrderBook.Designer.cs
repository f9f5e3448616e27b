namespace Sandwich.PortfolioManager.Forms
{
    partial class ucOrderBook
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            pnlMid = new Panel();
            lblLoading = new Label();
            tlpMid = new TableLayoutPanel();
            lblLast = new Label();
            lblSpread = new Label();
            pnl1 = new Panel();
            pnlTitleBar = new Panel();
            btnShade = new Button();
            btnGrouping = new Button();
            label2 = new Label();
            label1 = new Label();
            btnViewDual = new Button();
            btnViewSingle = new Button();
            pnlHeader1 = new Panel();
            pnl2 = new Panel();
            pnlHeader2 = new Panel();
            tlp = new TableLayoutPanel();
            pnlMid.SuspendLayout();
            tlpMid.SuspendLayout();
            pnlTitleBar.SuspendLayout();
            tlp.SuspendLayout();
            SuspendLayout();
            // 
            // pnlMid
            // 
            pnlMid.Controls.Add(lblLoading);
            pnlMid.Controls.Add(tlpMid);
            pnlMid.Dock = DockStyle.Fill;
            pnlMid.Location = new Point(0, 184);
            pnlMid.Margin = new Padding(0);
            pnlMid.Name = "pnlMid";
            pnlMid.Size = new Size(344, 35);
            pnlMid.TabIndex = 3;
            // 
            // lblLoading
            // 
            lblLoading.Location = new Point(183, 7);
            lblLoading.Margin = new Padding(0);
            lblLoading.Name = "lblLoading";
            lblLoading.Size = new Size(37, 13);
            lblLoading.TabIndex = 2;
            lblLoading.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // tlpMid
            // 
            tlpMid.ColumnCount = 2;
            tlpMid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tlpMid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tlpMid.Controls.Add(lblLast, 0, 0);
            tlpMid.Controls.Add(lblSpread, 1, 0);
            tlpMid.Location = new Point(7, 7);
            tlpMid.Margin = new Padding(4, 3, 4, 3);
            tlpMid.Name = "tlpMid";
            tlpMid.RowCount = 1;
            tlpMid.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tlpMid.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tlpMid.Size = new Size(134, 20);
            tlpMid.TabIndex = 1;
            // 
            // lblLast
            // 
            lblLast.Dock = DockStyle.Fill;
            lblLast.Location = new Point(0, 0);
            lblLast.Margin = new Padding(0);
            lblLast.Name = "lblLast";
            lblLast.Size = new Size(67, 20);
            lblLast.TabIndex = 1;
            lblLast.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblSpread
            // 
            lblSpread.Dock = DockStyle.Fill;
            lblSpread.Location = new Point(67, 0);
            lblSpread.Margin = new Padding(0);
            lblSpread.Name = "lblSpread";
            lblSpread.Size = new Size(67, 20);
            lblSpread.TabIndex = 0;
            lblSpread.TextAlign = ContentAlignment.MiddleCenter;
            lblSpread.DoubleClick += lblSpread_DoubleClick;
            // 
            // pnl1
            // 
            pnl1.Dock = DockStyle.Fill;
            pnl1.Location = new Point(0, 23);
            pnl1.Margin = new Padding(0);
            pnl1.Name = "pnl1";
            pnl1.Size = new Size(344, 161);
            pnl1.TabIndex = 2;
            pnl1.Paint += pnl_Paint;
            pnl1.MouseDown += pnl_MouseDown;
            pnl1.MouseLeave += pnl_MouseLeave;
            pnl1.MouseMove += pnl_MouseMove;
            pnl1.MouseUp += pnl_MouseUp;
            pnl1.Resize += pnl_Resize;
            // 
            // pnlTitleBar
            // 
            pnlTitleBar.BackColor = SystemColors.Info;
            pnlTitleBar.Controls.Add(btnShade);
            pnlTitleBar.Controls.Add(btnGrouping);
            pnlTitleBar.Controls.Add(label2);
            pnlTitleBar.Controls.Add(label1);
            pnlTitleBar.Controls.Add(btnViewDual);
            pnlTitleBar.Controls.Add(btnViewSingle);
            pnlTitleBar.Dock = DockStyle.Top;
            pnlTitleBar.Location = new Point(0, 0);
            pnlTitleBar.Margin = new Padding(0);
            pnlTitleBar.Name = "pnlTitleBar";
            pnlTitleBar.Padding = new Padding(5);
            pnlTitleBar.Size = new Size(344, 32);
            pnlTitleBar.TabIndex = 1;
            pnlTitleBar.SizeChanged += pnlTitleBar_SizeChanged;
            // 
            // btnShade
            // 
            btnShade.BackColor = Color.FromArgb(128, 255, 255);
            btnShade.Dock = DockStyle.Left;
            btnShade.FlatAppearance.BorderSize = 0;
            btnShade.FlatAppearance.MouseOverBackColor = Color.Red;
            btnShade.FlatStyle = FlatStyle.Flat;
            btnShade.Location = new Point(49, 5);
            btnShade.Margin = new Padding(4, 3, 4, 3);
            btnShade.Name = "btnShade";
            btnShade.Size = new Size(39, 22);
            btnShade.TabIndex = 10;
            btnShade.Text = "#.0";
            btnShade.UseVisualStyleBackColor = false;
            btnShade.Click += btnShade_Click;
            btnShade.Paint += btnShade_Paint;
            // 
            // btnGrouping
            // 
            btnGrouping.Dock = DockStyle.Right;
            btnGrouping.FlatAppearance.BorderColor = Color.FromArgb(64, 64, 64);
            btnGrouping.FlatAppearance.MouseDownBackColor = Color.FromArgb(58, 59, 64);
            btnGrouping.FlatAppearance.MouseOverBackColor = Color.FromArgb(40, 41, 47);
            btnGrouping.FlatStyle = FlatStyle.Flat;
            btnGrouping.Font = new Font("IBM Plex Sans Medium", 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            btnGrouping.ForeColor = Color.Black;
            btnGrouping.Location = new Point(222, 5);
            btnGrouping.Margin = new Padding(4, 3, 4, 3);
            btnGrouping.Name = "btnGrouping";
            btnGrouping.Size = new Size(117, 22);
            btnGrouping.TabIndex = 9;
            btnGrouping.Text = "unspecified";
            btnGrouping.UseVisualStyleBackColor = false;
            btnGrouping.Click += btnGrouping_Click;
            btnGrouping.MouseLeave += btnGrouping_MouseLeave;
            // 
            // label2
            // 
            label2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label2.AutoSize = true;
            label2.Location = new Point(125, 5);
            label2.Margin = new Padding(4, 0, 4, 0);
            label2.Name = "label2";
            label2.Size = new Size(38, 15);
            label2.TabIndex = 8;
            label2.Text = "label2";
            label2.Visible = false;
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label1.AutoSize = true;
            label1.Location = new Point(171, 5);
            label1.Margin = new Padding(4, 0, 4, 0);
            label1.Name = "label1";
            label1.Size = new Size(38, 15);
            label1.TabIndex = 0;
            label1.Text = "label1";
            label1.Visible = false;
            // 
            // btnViewDual
            // 
            btnViewDual.BackColor = Color.FromArgb(128, 255, 255);
            btnViewDual.Dock = DockStyle.Left;
            btnViewDual.FlatAppearance.BorderSize = 0;
            btnViewDual.FlatAppearance.MouseOverBackColor = Color.Red;
            btnViewDual.FlatStyle = FlatStyle.Flat;
            btnViewDual.Location = new Point(27, 5);
            btnViewDual.Margin = new Padding(4, 3, 4, 3);
            btnViewDual.Name = "btnViewDual";
            btnViewDual.Size = new Size(22, 22);
            btnViewDual.TabIndex = 7;
            btnViewDual.Text = "||";
            btnViewDual.UseVisualStyleBackColor = false;
            btnViewDual.Click += btnFlat_Click;
            btnViewDual.Paint += btnLong_Paint;
            // 
            // btnViewSingle
            // 
            btnViewSingle.BackColor = Color.FromArgb(128, 255, 255);
            btnViewSingle.Dock = DockStyle.Left;
            btnViewSingle.FlatAppearance.BorderSize = 0;
            btnViewSingle.FlatStyle = FlatStyle.Flat;
            btnViewSingle.Location = new Point(5, 5);
            btnViewSingle.Margin = new Padding(4, 3, 4, 3);
            btnViewSingle.Name = "btnViewSingle";
            btnViewSingle.Size = new Size(22, 22);
            btnViewSingle.TabIndex = 7;
            btnViewSingle.Text = "=";
            btnViewSingle.UseVisualStyleBackColor = false;
            btnViewSingle.Click += btnLong_Click;
            btnViewSingle.Paint += btnLong_Paint;
            // 
            // pnlHeader1
            // 
            pnlHeader1.Dock = DockStyle.Fill;
            pnlHeader1.Location = new Point(0, 0);
            pnlHeader1.Margin = new Padding(0);
            pnlHeader1.Name = "pnlHeader1";
            pnlHeader1.Size = new Size(344, 23);
            pnlHeader1.TabIndex = 0;
            pnlHeader1.Paint += pnlHeader_Paint;
            pnlHeader1.MouseDown += pnlHeader_MouseDown;
            pnlHeader1.MouseLeave += pnlHeader_MouseLeave;
            pnlHeader1.MouseMove += pnlHeader_MouseMove;
            pnlHeader1.MouseUp += pnlHeader_MouseUp;
            // 
            // pnl2
            // 
            pnl2.Dock = DockStyle.Fill;
            pnl2.Location = new Point(0, 219);
            pnl2.Margin = new Padding(0);
            pnl2.Name = "pnl2";
            pnl2.Size = new Size(344, 162);
            pnl2.TabIndex = 4;
            pnl2.Paint += pnl_Paint;
            pnl2.MouseDown += pnl_MouseDown;
            pnl2.MouseLeave += pnl_MouseLeave;
            pnl2.MouseMove += pnl_MouseMove;
            pnl2.MouseUp += pnl_MouseUp;
            pnl2.Resize += pnl_Resize;
            // 
            // pnlHeader2
            // 
            pnlHeader2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            pnlHeader2.Location = new Point(4, 442);
            pnlHeader2.Margin = new Padding(0);
            pnlHeader2.Name = "pnlHeader2";
            pnlHeader2.Size = new Size(276, 30);
            pnlHeader2.TabIndex = 5;
            pnlHeader2.Visible = false;
            pnlHeader2.Paint += pnlHeader_Paint;
            pnlHeader2.MouseDown += pnlHeader_MouseDown;
            pnlHeader2.MouseLeave += pnlHeader_MouseLeave;
            pnlHeader2.MouseMove += pnlHeader_MouseMove;
            pnlHeader2.MouseUp += pnlHeader_MouseUp;
            // 
            // tlp
            // 
            tlp.ColumnCount = 1;
            tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlp.Controls.Add(pnl1, 0, 1);
            tlp.Controls.Add(pnlHeader1, 0, 0);
            tlp.Controls.Add(pnl2, 0, 3);
            tlp.Controls.Add(pnlMid, 0, 2);
            tlp.Dock = DockStyle.Fill;
            tlp.Location = new Point(0, 32);
            tlp.Margin = new Padding(4, 3, 4, 3);
            tlp.Name = "tlp";
            tlp.RowCount = 4;
            tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
            tlp.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
            tlp.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tlp.Size = new Size(344, 381);
            tlp.TabIndex = 8;
            // 
            // ucOrderBook
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BorderStyle = BorderStyle.FixedSingle;
            Controls.Add(tlp);
            Controls.Add(pnlTitleBar);
            Controls.Add(pnlHeader2);
            Margin = new Padding(4, 3, 4, 3);
            Name = "ucOrderBook";
            Size = new Size(344, 413);
            DockChanged += ucOrderBookTemp_DockChanged;
            SizeChanged += ucOrderBookTemp_SizeChanged;
            pnlMid.ResumeLayout(false);
            tlpMid.ResumeLayout(false);
            pnlTitleBar.ResumeLayout(false);
            pnlTitleBar.PerformLayout();
            tlp.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private Panel pnlMid;
        private Panel pnl1;
        private Panel pnlTitleBar;
        private Panel pnlHeader1;
        private Label label1;
        private Panel pnl2;
        private Panel pnlHeader2;
        private Button btnViewDual;
        private TableLayoutPanel tlp;
        private Label label2;
        private Label lblSpread;
        private Button btnViewSingle;
        private Button btnGrouping;
        private TableLayoutPanel tlpMid;
        private Label lblLast;
        private Label lblLoading;
        private Button btnShade;
    }
}
