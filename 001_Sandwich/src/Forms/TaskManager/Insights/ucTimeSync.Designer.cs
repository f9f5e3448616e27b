namespace Sandwich.Forms.TaskManager.Insights
{
    partial class ucTimeSync
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
            pnlMainContent = new Panel();
            dgvTimeSync = new CustomControls.SortableBindingList.swSortableDGV();
            pnlHeader = new Panel();
            lblStatus = new CustomControls.swLabel();
            pnlSyncNow = new Panel();
            lblText = new CustomControls.swLabel();
            lblSyncStatus = new CustomControls.swLabel();
            btnSync = new CustomControls.swButton();
            splitContainer1 = new SplitContainer();
            panel2 = new Panel();
            TimeSyncStatusLight = new DataGridViewTextBoxColumn();
            Source = new DataGridViewTextBoxColumn();
            ServerTimeUTC = new DataGridViewTextBoxColumn();
            SparklineCol = new DataGridViewTextBoxColumn();
            Difference = new DataGridViewTextBoxColumn();
            Column2 = new DataGridViewTextBoxColumn();
            Column3 = new DataGridViewTextBoxColumn();
            pnlMainContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvTimeSync).BeginInit();
            pnlHeader.SuspendLayout();
            pnlSyncNow.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            panel2.SuspendLayout();
            SuspendLayout();
            // 
            // pnlMainContent
            // 
            pnlMainContent.Controls.Add(dgvTimeSync);
            pnlMainContent.Dock = DockStyle.Fill;
            pnlMainContent.Location = new Point(0, 0);
            pnlMainContent.Margin = new Padding(4, 3, 4, 3);
            pnlMainContent.Name = "pnlMainContent";
            pnlMainContent.Padding = new Padding(1);
            pnlMainContent.Size = new Size(945, 265);
            pnlMainContent.TabIndex = 20;
            // 
            // dgvTimeSync
            // 
            dgvTimeSync.AllowDrop = true;
            dgvTimeSync.AllowUserToAddRows = false;
            dgvTimeSync.AllowUserToOrderColumns = true;
            dgvTimeSync.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = Color.FromArgb(15, 35, 38);
            dgvTimeSync.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            dgvTimeSync.BackgroundColor = Color.FromArgb(15, 35, 38);
            dgvTimeSync.BorderStyle = BorderStyle.None;
            dgvTimeSync.CellBorderStyle = DataGridViewCellBorderStyle.None;
            dgvTimeSync.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = Color.FromArgb(15, 35, 38);
            dataGridViewCellStyle2.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            dataGridViewCellStyle2.ForeColor = Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle2.SelectionBackColor = Color.FromArgb(15, 35, 38);
            dataGridViewCellStyle2.SelectionForeColor = Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            dgvTimeSync.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            dgvTimeSync.ColumnHeadersHeight = 12;
            dgvTimeSync.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvTimeSync.Columns.AddRange(new DataGridViewColumn[] { TimeSyncStatusLight, Source, ServerTimeUTC, SparklineCol, Difference, Column2, Column3 });
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = Color.FromArgb(15, 35, 38);
            dataGridViewCellStyle3.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            dataGridViewCellStyle3.ForeColor = Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle3.SelectionBackColor = Color.FromArgb(57, 56, 28);
            dataGridViewCellStyle3.SelectionForeColor = Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.False;
            dgvTimeSync.DefaultCellStyle = dataGridViewCellStyle3;
            dgvTimeSync.Dock = DockStyle.Fill;
            dgvTimeSync.EnableHeadersVisualStyles = false;
            dgvTimeSync.GridColor = Color.LightGray;
            dgvTimeSync.Location = new Point(1, 1);
            dgvTimeSync.MultiSelect = false;
            dgvTimeSync.Name = "dgvTimeSync";
            dgvTimeSync.ReadOnly = true;
            dgvTimeSync.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dgvTimeSync.RowHeadersVisible = false;
            dataGridViewCellStyle4.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            dataGridViewCellStyle4.ForeColor = Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle4.SelectionBackColor = Color.FromArgb(57, 56, 28);
            dataGridViewCellStyle4.SelectionForeColor = Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle4.WrapMode = DataGridViewTriState.False;
            dgvTimeSync.RowsDefaultCellStyle = dataGridViewCellStyle4;
            dgvTimeSync.RowTemplate.DefaultCellStyle.BackColor = Color.FromArgb(15, 35, 38);
            dgvTimeSync.RowTemplate.DefaultCellStyle.ForeColor = Color.FromArgb(230, 230, 230);
            dgvTimeSync.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.FromArgb(57, 56, 28);
            dgvTimeSync.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.FromArgb(230, 230, 230);
            dgvTimeSync.RowTemplate.Height = 30;
            dgvTimeSync.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvTimeSync.ShowCellToolTips = false;
            dgvTimeSync.ShowEditingIcon = false;
            dgvTimeSync.Size = new Size(943, 263);
            dgvTimeSync.TabIndex = 0;
            dgvTimeSync.CellFormatting += dgvTimeSync_CellFormatting;
            dgvTimeSync.CellMouseDown += dgvTimeSync_CellMouseDown;
            dgvTimeSync.Sorted += dgvTimeSync_Sorted;
            // 
            // pnlHeader
            // 
            pnlHeader.Controls.Add(lblStatus);
            pnlHeader.Dock = DockStyle.Top;
            pnlHeader.Location = new Point(8, 0);
            pnlHeader.Margin = new Padding(4, 3, 4, 3);
            pnlHeader.Name = "pnlHeader";
            pnlHeader.Size = new Size(947, 20);
            pnlHeader.TabIndex = 21;
            // 
            // lblStatus
            // 
            lblStatus.Dock = DockStyle.Top;
            lblStatus.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            lblStatus.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblStatus.HideInPrivacyMode = false;
            lblStatus.ImageAlign = ContentAlignment.MiddleLeft;
            lblStatus.LabelType = CustomControls.swLabel.Type.PlainText;
            lblStatus.Location = new Point(0, 0);
            lblStatus.Margin = new Padding(4, 0, 4, 0);
            lblStatus.Name = "lblStatus";
            lblStatus.Padding = new Padding(25, 0, 0, 0);
            lblStatus.PrivacyModeReplacementText = "***";
            lblStatus.Size = new Size(947, 20);
            lblStatus.TabIndex = 17;
            lblStatus.Text = "TimeSync";
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            lblStatus.WidgetLabelFontSize = 15F;
            lblStatus.Paint += lblStatus_Paint;
            // 
            // pnlSyncNow
            // 
            pnlSyncNow.Controls.Add(lblText);
            pnlSyncNow.Controls.Add(lblSyncStatus);
            pnlSyncNow.Controls.Add(btnSync);
            pnlSyncNow.Dock = DockStyle.Fill;
            pnlSyncNow.Location = new Point(0, 0);
            pnlSyncNow.Name = "pnlSyncNow";
            pnlSyncNow.Size = new Size(945, 69);
            pnlSyncNow.TabIndex = 18;
            // 
            // lblText
            // 
            lblText.AutoSize = true;
            lblText.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblText.HideInPrivacyMode = false;
            lblText.LabelType = CustomControls.swLabel.Type.PlainText;
            lblText.Location = new Point(26, 33);
            lblText.Name = "lblText";
            lblText.PrivacyModeReplacementText = "***";
            lblText.Size = new Size(45, 15);
            lblText.TabIndex = 2;
            lblText.Text = "Synced";
            lblText.WidgetLabelFontSize = 15F;
            // 
            // lblSyncStatus
            // 
            lblSyncStatus.AutoSize = true;
            lblSyncStatus.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblSyncStatus.HideInPrivacyMode = false;
            lblSyncStatus.LabelType = CustomControls.swLabel.Type.PlainText;
            lblSyncStatus.Location = new Point(26, 11);
            lblSyncStatus.Name = "lblSyncStatus";
            lblSyncStatus.PrivacyModeReplacementText = "***";
            lblSyncStatus.Size = new Size(45, 15);
            lblSyncStatus.TabIndex = 1;
            lblSyncStatus.Text = "Synced";
            lblSyncStatus.WidgetLabelFontSize = 15F;
            // 
            // btnSync
            // 
            btnSync.FlatStyle = FlatStyle.Flat;
            btnSync.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnSync.FontStyle = FontStyle.Regular;
            btnSync.Image = null;
            btnSync.ImageDisabled = null;
            btnSync.Location = new Point(630, 29);
            btnSync.Name = "btnSync";
            btnSync.ShowBorder = true;
            btnSync.Size = new Size(107, 23);
            btnSync.Style = Theming.ThemeStyleOption.StyleOptionOne;
            btnSync.TabIndex = 0;
            btnSync.Text = "Sync Now";
            btnSync.UseVisualStyleBackColor = true;
            btnSync.Click += btnSync_Click;
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.FixedPanel = FixedPanel.Panel1;
            splitContainer1.Location = new Point(1, 1);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(pnlSyncNow);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(pnlMainContent);
            splitContainer1.Size = new Size(945, 338);
            splitContainer1.SplitterDistance = 69;
            splitContainer1.TabIndex = 0;
            // 
            // panel2
            // 
            panel2.Controls.Add(splitContainer1);
            panel2.Dock = DockStyle.Fill;
            panel2.Location = new Point(8, 20);
            panel2.Name = "panel2";
            panel2.Padding = new Padding(1);
            panel2.Size = new Size(947, 340);
            panel2.TabIndex = 1;
            // 
            // TimeSyncStatusLight
            // 
            TimeSyncStatusLight.DataPropertyName = "TimeSyncStatusLight";
            TimeSyncStatusLight.HeaderText = "";
            TimeSyncStatusLight.Name = "TimeSyncStatusLight";
            TimeSyncStatusLight.ReadOnly = true;
            TimeSyncStatusLight.Width = 25;
            // 
            // Source
            // 
            Source.DataPropertyName = "Source";
            Source.HeaderText = "Source";
            Source.MinimumWidth = 50;
            Source.Name = "Source";
            Source.ReadOnly = true;
            Source.Width = 120;
            // 
            // ServerTimeUTC
            // 
            ServerTimeUTC.DataPropertyName = "ServerTimeUTC";
            ServerTimeUTC.HeaderText = "Server Time";
            ServerTimeUTC.MinimumWidth = 50;
            ServerTimeUTC.Name = "ServerTimeUTC";
            ServerTimeUTC.ReadOnly = true;
            ServerTimeUTC.Width = 135;
            // 
            // SparklineCol
            // 
            SparklineCol.HeaderText = "Sparkline";
            SparklineCol.MinimumWidth = 50;
            SparklineCol.Name = "SparklineCol";
            SparklineCol.ReadOnly = true;
            SparklineCol.Width = 170;
            // 
            // Difference
            // 
            Difference.DataPropertyName = "TimestampDeltaMilliseconds";
            dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle5.Padding = new Padding(0, 0, 38, 0);
            Difference.DefaultCellStyle = dataGridViewCellStyle5;
            Difference.HeaderText = "Delta (ms)";
            Difference.MinimumWidth = 50;
            Difference.Name = "Difference";
            Difference.ReadOnly = true;
            // 
            // Column2
            // 
            Column2.DataPropertyName = "MaxValue";
            dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle6.Padding = new Padding(0, 0, 38, 0);
            Column2.DefaultCellStyle = dataGridViewCellStyle6;
            Column2.HeaderText = "Abs Max Value";
            Column2.MinimumWidth = 50;
            Column2.Name = "Column2";
            Column2.ReadOnly = true;
            // 
            // Column3
            // 
            Column3.DataPropertyName = "MinValue";
            dataGridViewCellStyle7.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle7.Padding = new Padding(0, 0, 38, 0);
            dataGridViewCellStyle7.WrapMode = DataGridViewTriState.False;
            Column3.DefaultCellStyle = dataGridViewCellStyle7;
            Column3.HeaderText = "Abs Min Value";
            Column3.MinimumWidth = 50;
            Column3.Name = "Column3";
            Column3.ReadOnly = true;
            // 
            // ucTimeSync
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panel2);
            Controls.Add(pnlHeader);
            Name = "ucTimeSync";
            Padding = new Padding(8, 0, 4, 0);
            Size = new Size(959, 360);
            Load += ucTimeSync_Load;
            pnlMainContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvTimeSync).EndInit();
            pnlHeader.ResumeLayout(false);
            pnlSyncNow.ResumeLayout(false);
            pnlSyncNow.PerformLayout();
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private Panel pnlMainContent;
        private Panel pnlHeader;
        private CustomControls.swLabel lblStatus;
        private CustomControls.SortableBindingList.swSortableDGV dgvTimeSync;
        private Panel pnlSyncNow;
        private CustomControls.swButton btnSync;
        private SplitContainer splitContainer1;
        private Panel panel2;
        private CustomControls.swLabel lblSyncStatus;
        private CustomControls.swLabel lblText;
        private DataGridViewTextBoxColumn TimeSyncStatusLight;
        private DataGridViewTextBoxColumn Source;
        private DataGridViewTextBoxColumn ServerTimeUTC;
        private DataGridViewTextBoxColumn SparklineCol;
        private DataGridViewTextBoxColumn Difference;
        private DataGridViewTextBoxColumn Column2;
        private DataGridViewTextBoxColumn Column3;
    }
}
