namespace Sandwich.PortfolioManager.Forms.HelperForms
{
    partial class frmInternetHealth
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInternetHealth));
            pnlMainContent = new System.Windows.Forms.Panel();
            pnlOutputStats = new System.Windows.Forms.Panel();
            pnlPingChart = new System.Windows.Forms.Panel();
            panel1 = new System.Windows.Forms.Panel();
            dataGridView1 = new System.Windows.Forms.DataGridView();
            pnlTimeLabels = new System.Windows.Forms.Panel();
            timer1 = new System.Windows.Forms.Timer(components);
            pnlHeader = new System.Windows.Forms.Panel();
            lblOnlineStatus = new Sandwich.CustomControls.swLabel();
            lblTitle = new Sandwich.CustomControls.swLabel();
            ColumnColor = new System.Windows.Forms.DataGridViewTextBoxColumn();
            EndPoint = new System.Windows.Forms.DataGridViewTextBoxColumn();
            RoundTrip = new System.Windows.Forms.DataGridViewTextBoxColumn();
            AverageRoundTrip = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Jitter = new System.Windows.Forms.DataGridViewTextBoxColumn();
            PacketLoss = new System.Windows.Forms.DataGridViewTextBoxColumn();
            pnlMainContent.SuspendLayout();
            pnlOutputStats.SuspendLayout();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            pnlHeader.SuspendLayout();
            SuspendLayout();
            // 
            // pnlMainContent
            // 
            pnlMainContent.Controls.Add(pnlOutputStats);
            pnlMainContent.Controls.Add(pnlTimeLabels);
            pnlMainContent.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlMainContent.Location = new System.Drawing.Point(0, 48);
            pnlMainContent.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlMainContent.Name = "pnlMainContent";
            pnlMainContent.Size = new System.Drawing.Size(1454, 624);
            pnlMainContent.TabIndex = 18;
            // 
            // pnlOutputStats
            // 
            pnlOutputStats.Controls.Add(pnlPingChart);
            pnlOutputStats.Controls.Add(panel1);
            pnlOutputStats.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlOutputStats.Location = new System.Drawing.Point(0, 242);
            pnlOutputStats.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlOutputStats.Name = "pnlOutputStats";
            pnlOutputStats.Size = new System.Drawing.Size(1454, 382);
            pnlOutputStats.TabIndex = 2;
            // 
            // pnlPingChart
            // 
            pnlPingChart.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlPingChart.Location = new System.Drawing.Point(0, 0);
            pnlPingChart.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlPingChart.Name = "pnlPingChart";
            pnlPingChart.Size = new System.Drawing.Size(809, 382);
            pnlPingChart.TabIndex = 22;
            // 
            // panel1
            // 
            panel1.Controls.Add(dataGridView1);
            panel1.Dock = System.Windows.Forms.DockStyle.Right;
            panel1.Location = new System.Drawing.Point(809, 0);
            panel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel1.Name = "panel1";
            panel1.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            panel1.Size = new System.Drawing.Size(645, 382);
            panel1.TabIndex = 21;
            // 
            // dataGridView1
            // 
            dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { ColumnColor, EndPoint, RoundTrip, AverageRoundTrip, Jitter, PacketLoss });
            dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            dataGridView1.Location = new System.Drawing.Point(12, 0);
            dataGridView1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            dataGridView1.Name = "dataGridView1";
            dataGridView1.ReadOnly = true;
            dataGridView1.Size = new System.Drawing.Size(633, 382);
            dataGridView1.TabIndex = 20;
            dataGridView1.CellPainting += dataGridView1_CellPainting;
            // 
            // pnlTimeLabels
            // 
            pnlTimeLabels.Dock = System.Windows.Forms.DockStyle.Top;
            pnlTimeLabels.Location = new System.Drawing.Point(0, 0);
            pnlTimeLabels.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlTimeLabels.Name = "pnlTimeLabels";
            pnlTimeLabels.Padding = new System.Windows.Forms.Padding(0, 115, 0, 0);
            pnlTimeLabels.Size = new System.Drawing.Size(1454, 242);
            pnlTimeLabels.TabIndex = 19;
            // 
            // timer1
            // 
            timer1.Tick += timer1_Tick;
            // 
            // pnlHeader
            // 
            pnlHeader.Controls.Add(lblOnlineStatus);
            pnlHeader.Controls.Add(lblTitle);
            pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            pnlHeader.Location = new System.Drawing.Point(0, 0);
            pnlHeader.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlHeader.Name = "pnlHeader";
            pnlHeader.Size = new System.Drawing.Size(1454, 48);
            pnlHeader.TabIndex = 19;
            // 
            // lblOnlineStatus
            // 
            lblOnlineStatus.Dock = System.Windows.Forms.DockStyle.Right;
            lblOnlineStatus.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblOnlineStatus.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblOnlineStatus.HideInPrivacyMode = false;
            lblOnlineStatus.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblOnlineStatus.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            lblOnlineStatus.Location = new System.Drawing.Point(1310, 0);
            lblOnlineStatus.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblOnlineStatus.Name = "lblOnlineStatus";
            lblOnlineStatus.Padding = new System.Windows.Forms.Padding(23, 0, 0, 0);
            lblOnlineStatus.PrivacyModeReplacementText = "***";
            lblOnlineStatus.Size = new System.Drawing.Size(144, 48);
            lblOnlineStatus.TabIndex = 18;
            lblOnlineStatus.Text = "Online";
            lblOnlineStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblOnlineStatus.WidgetLabelFontSize = 15F;
            lblOnlineStatus.Paint += lblOnlineStatus_Paint;
            // 
            // lblTitle
            // 
            lblTitle.Dock = System.Windows.Forms.DockStyle.Left;
            lblTitle.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblTitle.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblTitle.HideInPrivacyMode = false;
            lblTitle.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblTitle.LabelType = Sandwich.CustomControls.swLabel.Type.Heading;
            lblTitle.Location = new System.Drawing.Point(0, 0);
            lblTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblTitle.Name = "lblTitle";
            lblTitle.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            lblTitle.PrivacyModeReplacementText = "***";
            lblTitle.Size = new System.Drawing.Size(933, 48);
            lblTitle.TabIndex = 17;
            lblTitle.Text = "Internet Health Monitor";
            lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblTitle.WidgetLabelFontSize = 15F;
            // 
            // ColumnColor
            // 
            ColumnColor.HeaderText = "";
            ColumnColor.Name = "ColumnColor";
            ColumnColor.ReadOnly = true;
            ColumnColor.Width = 30;
            // 
            // EndPoint
            // 
            EndPoint.DataPropertyName = "EndPoint";
            EndPoint.HeaderText = "End Point";
            EndPoint.Name = "EndPoint";
            EndPoint.ReadOnly = true;
            EndPoint.Width = 135;
            // 
            // RoundTrip
            // 
            RoundTrip.DataPropertyName = "LastRoundTripTime";
            RoundTrip.HeaderText = "Last Round Trip (ms)";
            RoundTrip.Name = "RoundTrip";
            RoundTrip.ReadOnly = true;
            RoundTrip.Width = 95;
            // 
            // AverageRoundTrip
            // 
            AverageRoundTrip.DataPropertyName = "AvgRoundTripTime";
            AverageRoundTrip.HeaderText = "Avg Round Trip (ms)";
            AverageRoundTrip.Name = "AverageRoundTrip";
            AverageRoundTrip.ReadOnly = true;
            AverageRoundTrip.Width = 95;
            // 
            // Jitter
            // 
            Jitter.DataPropertyName = "Jitter";
            Jitter.HeaderText = "Jitter (ms)";
            Jitter.Name = "Jitter";
            Jitter.ReadOnly = true;
            Jitter.Width = 95;
            // 
            // PacketLoss
            // 
            PacketLoss.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            PacketLoss.DataPropertyName = "PacketLoss";
            PacketLoss.HeaderText = "Packet Loss (%)";
            PacketLoss.Name = "PacketLoss";
            PacketLoss.ReadOnly = true;
            // 
            // frmInternetHealth
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1454, 672);
            Controls.Add(pnlMainContent);
            Controls.Add(pnlHeader);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            Name = "frmInternetHealth";
            Text = "Sandwich - Internet Health Monitor";
            FormClosing += frmInternetHealth_FormClosing;
            Load += frmInternetHealth_Load;
            pnlMainContent.ResumeLayout(false);
            pnlOutputStats.ResumeLayout(false);
            panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            pnlHeader.ResumeLayout(false);
            ResumeLayout(false);
        }

        private Sandwich.CustomControls.swLabel lblTitle;
        private System.Windows.Forms.Panel pnlMainContent;
        private System.Windows.Forms.Panel pnlOutputStats;
        private System.Windows.Forms.Timer timer1;
        private Sandwich.CustomControls.swLabel lblOnlineStatus;
        private System.Windows.Forms.Panel pnlTimeLabels;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel pnlPingChart;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnColor;
        private System.Windows.Forms.DataGridViewTextBoxColumn EndPoint;
        private System.Windows.Forms.DataGridViewTextBoxColumn RoundTrip;
        private System.Windows.Forms.DataGridViewTextBoxColumn AverageRoundTrip;
        private System.Windows.Forms.DataGridViewTextBoxColumn Jitter;
        private System.Windows.Forms.DataGridViewTextBoxColumn PacketLoss;
    }
}
