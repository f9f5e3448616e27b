namespace Sandwich.Forms.TaskManager.Insights
{
    partial class ucBuffers
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle8 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle9 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle10 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle11 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle12 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle13 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle14 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle15 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle16 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle17 = new DataGridViewCellStyle();
            dgvAlertBuffers = new Sandwich.CustomControls.SortableBindingList.swSortableDGV();
            AlertStatus = new DataGridViewTextBoxColumn();
            AlertId = new DataGridViewTextBoxColumn();
            alertName = new DataGridViewTextBoxColumn();
            alertConfiguration = new DataGridViewTextBoxColumn();
            alertLength = new DataGridViewTextBoxColumn();
            alertAvgRuntime = new DataGridViewTextBoxColumn();
            alertThroughput = new DataGridViewTextBoxColumn();
            PercentUsedAlerts = new DataGridViewTextBoxColumn();
            lblAlerts = new Sandwich.CustomControls.swLabel();
            lblBuffersStatus = new Sandwich.CustomControls.swLabel();
            lblAllBuffers = new Sandwich.CustomControls.swLabel();
            dgvAllBuffers = new Sandwich.CustomControls.SortableBindingList.swSortableDGV();
            Status = new DataGridViewTextBoxColumn();
            Id = new DataGridViewTextBoxColumn();
            NameBuffers = new DataGridViewTextBoxColumn();
            Configuration = new DataGridViewTextBoxColumn();
            Length = new DataGridViewTextBoxColumn();
            AvgRuntime = new DataGridViewTextBoxColumn();
            ThroughputInLastMinute = new DataGridViewTextBoxColumn();
            PercentUsed = new DataGridViewTextBoxColumn();
            DiscardWork = new DataGridViewCheckBoxColumn();
            pnlBuffersHeader = new Panel();
            pnlAllHeader = new Panel();
            pnlAlertsHeader = new Panel();
            splitContainer1 = new SplitContainer();
            pnlBlueFrame = new Panel();
            ((System.ComponentModel.ISupportInitialize)dgvAlertBuffers).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dgvAllBuffers).BeginInit();
            pnlBuffersHeader.SuspendLayout();
            pnlAllHeader.SuspendLayout();
            pnlAlertsHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            pnlBlueFrame.SuspendLayout();
            SuspendLayout();
            // 
            // dgvAlertBuffers
            // 
            dgvAlertBuffers.AllowDrop = true;
            dgvAlertBuffers.AllowUserToAddRows = false;
            dgvAlertBuffers.AllowUserToOrderColumns = true;
            dgvAlertBuffers.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = Color.FromArgb(15, 35, 38);
            dgvAlertBuffers.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            dgvAlertBuffers.BackgroundColor = Color.FromArgb(15, 35, 38);
            dgvAlertBuffers.BorderStyle = BorderStyle.None;
            dgvAlertBuffers.CellBorderStyle = DataGridViewCellBorderStyle.None;
            dgvAlertBuffers.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = Color.FromArgb(15, 35, 38);
            dataGridViewCellStyle2.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            dataGridViewCellStyle2.ForeColor = Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle2.SelectionBackColor = Color.FromArgb(15, 35, 38);
            dataGridViewCellStyle2.SelectionForeColor = Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            dgvAlertBuffers.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            dgvAlertBuffers.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvAlertBuffers.Columns.AddRange(new DataGridViewColumn[] { AlertStatus, AlertId, alertName, alertConfiguration, alertLength, alertAvgRuntime, alertThroughput, PercentUsedAlerts });
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = Color.FromArgb(15, 35, 38);
            dataGridViewCellStyle3.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            dataGridViewCellStyle3.ForeColor = Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle3.SelectionBackColor = Color.FromArgb(57, 56, 28);
            dataGridViewCellStyle3.SelectionForeColor = Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.False;
            dgvAlertBuffers.DefaultCellStyle = dataGridViewCellStyle3;
            dgvAlertBuffers.Dock = DockStyle.Fill;
            dgvAlertBuffers.EnableHeadersVisualStyles = false;
            dgvAlertBuffers.GridColor = Color.LightGray;
            dgvAlertBuffers.Location = new Point(1, 22);
            dgvAlertBuffers.MultiSelect = false;
            dgvAlertBuffers.Name = "dgvAlertBuffers";
            dgvAlertBuffers.ReadOnly = true;
            dgvAlertBuffers.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dgvAlertBuffers.RowHeadersVisible = false;
            dgvAlertBuffers.RowHeadersWidth = 62;
            dataGridViewCellStyle4.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            dataGridViewCellStyle4.ForeColor = Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle4.SelectionBackColor = Color.FromArgb(57, 56, 28);
            dataGridViewCellStyle4.SelectionForeColor = Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle4.WrapMode = DataGridViewTriState.False;
            dgvAlertBuffers.RowsDefaultCellStyle = dataGridViewCellStyle4;
            dgvAlertBuffers.RowTemplate.DefaultCellStyle.BackColor = Color.FromArgb(15, 35, 38);
            dgvAlertBuffers.RowTemplate.DefaultCellStyle.ForeColor = Color.FromArgb(230, 230, 230);
            dgvAlertBuffers.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.FromArgb(57, 56, 28);
            dgvAlertBuffers.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.FromArgb(230, 230, 230);
            dgvAlertBuffers.RowTemplate.Height = 25;
            dgvAlertBuffers.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvAlertBuffers.ShowCellToolTips = false;
            dgvAlertBuffers.ShowEditingIcon = false;
            dgvAlertBuffers.Size = new Size(1124, 78);
            dgvAlertBuffers.TabIndex = 0;
            // 
            // AlertStatus
            // 
            AlertStatus.DataPropertyName = "BufferStatusLight";
            AlertStatus.HeaderText = "";
            AlertStatus.Name = "AlertStatus";
            AlertStatus.ReadOnly = true;
            AlertStatus.Width = 25;
            // 
            // AlertId
            // 
            AlertId.DataPropertyName = "Id";
            AlertId.HeaderText = "Id";
            AlertId.Name = "AlertId";
            AlertId.ReadOnly = true;
            AlertId.Visible = false;
            AlertId.Width = 22;
            // 
            // alertName
            // 
            alertName.DataPropertyName = "Name";
            alertName.HeaderText = "Name";
            alertName.MinimumWidth = 50;
            alertName.Name = "alertName";
            alertName.ReadOnly = true;
            alertName.Width = 300;
            // 
            // alertConfiguration
            // 
            alertConfiguration.DataPropertyName = "Configuration";
            alertConfiguration.HeaderText = "Configuration";
            alertConfiguration.MinimumWidth = 50;
            alertConfiguration.Name = "alertConfiguration";
            alertConfiguration.ReadOnly = true;
            alertConfiguration.Width = 110;
            // 
            // alertLength
            // 
            alertLength.DataPropertyName = "Length";
            dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle5.Padding = new Padding(0, 0, 30, 0);
            alertLength.DefaultCellStyle = dataGridViewCellStyle5;
            alertLength.HeaderText = "Length";
            alertLength.MinimumWidth = 50;
            alertLength.Name = "alertLength";
            alertLength.ReadOnly = true;
            alertLength.Width = 80;
            // 
            // alertAvgRuntime
            // 
            alertAvgRuntime.DataPropertyName = "AvgRuntime";
            dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle6.Padding = new Padding(0, 0, 30, 0);
            alertAvgRuntime.DefaultCellStyle = dataGridViewCellStyle6;
            alertAvgRuntime.HeaderText = "Avg Runtime";
            alertAvgRuntime.MinimumWidth = 50;
            alertAvgRuntime.Name = "alertAvgRuntime";
            alertAvgRuntime.ReadOnly = true;
            alertAvgRuntime.Width = 105;
            // 
            // alertThroughput
            // 
            alertThroughput.DataPropertyName = "ThroughputInLastMinute";
            dataGridViewCellStyle7.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle7.Padding = new Padding(0, 0, 30, 0);
            alertThroughput.DefaultCellStyle = dataGridViewCellStyle7;
            alertThroughput.HeaderText = "Throughput (Min)";
            alertThroughput.MinimumWidth = 50;
            alertThroughput.Name = "alertThroughput";
            alertThroughput.ReadOnly = true;
            alertThroughput.Width = 130;
            // 
            // PercentUsedAlerts
            // 
            PercentUsedAlerts.DataPropertyName = "PercentUsed";
            dataGridViewCellStyle8.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle8.Padding = new Padding(0, 0, 30, 0);
            PercentUsedAlerts.DefaultCellStyle = dataGridViewCellStyle8;
            PercentUsedAlerts.HeaderText = "Percent Used";
            PercentUsedAlerts.MinimumWidth = 50;
            PercentUsedAlerts.Name = "PercentUsedAlerts";
            PercentUsedAlerts.ReadOnly = true;
            PercentUsedAlerts.Width = 105;
            // 
            // lblAlerts
            // 
            lblAlerts.Dock = DockStyle.Top;
            lblAlerts.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblAlerts.HideInPrivacyMode = false;
            lblAlerts.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            lblAlerts.Location = new Point(0, 0);
            lblAlerts.Name = "lblAlerts";
            lblAlerts.PrivacyModeReplacementText = "***";
            lblAlerts.Size = new Size(1124, 30);
            lblAlerts.TabIndex = 27;
            lblAlerts.Text = "Alert Buffers";
            lblAlerts.TextAlign = ContentAlignment.MiddleCenter;
            lblAlerts.WidgetLabelFontSize = 15F;
            // 
            // lblBuffersStatus
            // 
            lblBuffersStatus.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            lblBuffersStatus.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblBuffersStatus.HideInPrivacyMode = false;
            lblBuffersStatus.ImageAlign = ContentAlignment.MiddleLeft;
            lblBuffersStatus.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            lblBuffersStatus.Location = new Point(0, 0);
            lblBuffersStatus.Margin = new Padding(4, 0, 4, 0);
            lblBuffersStatus.Name = "lblBuffersStatus";
            lblBuffersStatus.Padding = new Padding(25, 0, 0, 0);
            lblBuffersStatus.PrivacyModeReplacementText = "***";
            lblBuffersStatus.Size = new Size(1140, 20);
            lblBuffersStatus.TabIndex = 26;
            lblBuffersStatus.Text = "Buffers";
            lblBuffersStatus.TextAlign = ContentAlignment.MiddleLeft;
            lblBuffersStatus.WidgetLabelFontSize = 15F;
            lblBuffersStatus.Paint += lblBuffersStatus_Paint;
            // 
            // lblAllBuffers
            // 
            lblAllBuffers.Dock = DockStyle.Top;
            lblAllBuffers.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblAllBuffers.HideInPrivacyMode = false;
            lblAllBuffers.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            lblAllBuffers.Location = new Point(0, 0);
            lblAllBuffers.Name = "lblAllBuffers";
            lblAllBuffers.PrivacyModeReplacementText = "***";
            lblAllBuffers.Size = new Size(1124, 30);
            lblAllBuffers.TabIndex = 2;
            lblAllBuffers.Text = "All Buffers";
            lblAllBuffers.TextAlign = ContentAlignment.MiddleCenter;
            lblAllBuffers.WidgetLabelFontSize = 15F;
            // 
            // dgvAllBuffers
            // 
            dgvAllBuffers.AllowDrop = true;
            dgvAllBuffers.AllowUserToAddRows = false;
            dgvAllBuffers.AllowUserToOrderColumns = true;
            dgvAllBuffers.AllowUserToResizeRows = false;
            dataGridViewCellStyle9.BackColor = Color.FromArgb(15, 35, 38);
            dgvAllBuffers.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle9;
            dgvAllBuffers.BackgroundColor = Color.FromArgb(15, 35, 38);
            dgvAllBuffers.BorderStyle = BorderStyle.None;
            dgvAllBuffers.CellBorderStyle = DataGridViewCellBorderStyle.None;
            dgvAllBuffers.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle10.BackColor = Color.FromArgb(15, 35, 38);
            dataGridViewCellStyle10.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            dataGridViewCellStyle10.ForeColor = Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle10.SelectionBackColor = Color.FromArgb(15, 35, 38);
            dataGridViewCellStyle10.SelectionForeColor = Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle10.WrapMode = DataGridViewTriState.False;
            dgvAllBuffers.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle10;
            dgvAllBuffers.ColumnHeadersHeight = 20;
            dgvAllBuffers.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvAllBuffers.Columns.AddRange(new DataGridViewColumn[] { Status, Id, NameBuffers, Configuration, Length, AvgRuntime, ThroughputInLastMinute, PercentUsed, DiscardWork });
            dataGridViewCellStyle11.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle11.BackColor = Color.FromArgb(15, 35, 38);
            dataGridViewCellStyle11.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            dataGridViewCellStyle11.ForeColor = Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle11.SelectionBackColor = Color.FromArgb(57, 56, 28);
            dataGridViewCellStyle11.SelectionForeColor = Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle11.WrapMode = DataGridViewTriState.False;
            dgvAllBuffers.DefaultCellStyle = dataGridViewCellStyle11;
            dgvAllBuffers.Dock = DockStyle.Fill;
            dgvAllBuffers.EnableHeadersVisualStyles = false;
            dgvAllBuffers.GridColor = Color.LightGray;
            dgvAllBuffers.Location = new Point(1, 22);
            dgvAllBuffers.Margin = new Padding(3, 3, 3, 0);
            dgvAllBuffers.MultiSelect = false;
            dgvAllBuffers.Name = "dgvAllBuffers";
            dgvAllBuffers.ReadOnly = true;
            dgvAllBuffers.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dgvAllBuffers.RowHeadersVisible = false;
            dgvAllBuffers.RowHeadersWidth = 62;
            dataGridViewCellStyle12.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            dataGridViewCellStyle12.ForeColor = Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle12.SelectionBackColor = Color.FromArgb(57, 56, 28);
            dataGridViewCellStyle12.SelectionForeColor = Color.FromArgb(230, 230, 230);
            dgvAllBuffers.RowsDefaultCellStyle = dataGridViewCellStyle12;
            dgvAllBuffers.RowTemplate.DefaultCellStyle.BackColor = Color.FromArgb(15, 35, 38);
            dgvAllBuffers.RowTemplate.DefaultCellStyle.ForeColor = Color.FromArgb(230, 230, 230);
            dgvAllBuffers.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.FromArgb(57, 56, 28);
            dgvAllBuffers.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.FromArgb(230, 230, 230);
            dgvAllBuffers.RowTemplate.Height = 25;
            dgvAllBuffers.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvAllBuffers.ShowCellToolTips = false;
            dgvAllBuffers.ShowEditingIcon = false;
            dgvAllBuffers.Size = new Size(1124, 418);
            dgvAllBuffers.TabIndex = 1;
            dgvAllBuffers.CellMouseDown += dgvAllBuffers_CellMouseDown;
            dgvAllBuffers.CellValueChanged += dgvAllBuffers_CellValueChanged;
            dgvAllBuffers.CurrentCellDirtyStateChanged += dgvAllBuffers_CurrentCellDirtyStateChanged;
            dgvAllBuffers.Sorted += dgvAllBuffers_Sorted;
            // 
            // Status
            // 
            Status.DataPropertyName = "BufferStatusLight";
            Status.HeaderText = " ";
            Status.Name = "Status";
            Status.ReadOnly = true;
            Status.Width = 25;
            // 
            // Id
            // 
            Id.DataPropertyName = "Id";
            Id.HeaderText = "ID";
            Id.MinimumWidth = 8;
            Id.Name = "Id";
            Id.ReadOnly = true;
            Id.Visible = false;
            Id.Width = 50;
            // 
            // NameBuffers
            // 
            NameBuffers.DataPropertyName = "Name";
            NameBuffers.HeaderText = "Name";
            NameBuffers.MinimumWidth = 50;
            NameBuffers.Name = "NameBuffers";
            NameBuffers.ReadOnly = true;
            NameBuffers.Width = 300;
            // 
            // Configuration
            // 
            Configuration.DataPropertyName = "Configuration";
            Configuration.HeaderText = "Configuration";
            Configuration.MinimumWidth = 50;
            Configuration.Name = "Configuration";
            Configuration.ReadOnly = true;
            Configuration.Width = 110;
            // 
            // Length
            // 
            Length.DataPropertyName = "Length";
            dataGridViewCellStyle13.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle13.Padding = new Padding(0, 0, 30, 0);
            Length.DefaultCellStyle = dataGridViewCellStyle13;
            Length.HeaderText = "Length";
            Length.MinimumWidth = 50;
            Length.Name = "Length";
            Length.ReadOnly = true;
            Length.Width = 80;
            // 
            // AvgRuntime
            // 
            AvgRuntime.DataPropertyName = "AvgRuntime";
            dataGridViewCellStyle14.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle14.Padding = new Padding(0, 0, 30, 0);
            AvgRuntime.DefaultCellStyle = dataGridViewCellStyle14;
            AvgRuntime.HeaderText = "Avg Runtime";
            AvgRuntime.MinimumWidth = 50;
            AvgRuntime.Name = "AvgRuntime";
            AvgRuntime.ReadOnly = true;
            AvgRuntime.Width = 105;
            // 
            // ThroughputInLastMinute
            // 
            ThroughputInLastMinute.DataPropertyName = "ThroughputInLastMinute";
            dataGridViewCellStyle15.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle15.Padding = new Padding(0, 0, 30, 0);
            ThroughputInLastMinute.DefaultCellStyle = dataGridViewCellStyle15;
            ThroughputInLastMinute.HeaderText = "Throughput (Min)";
            ThroughputInLastMinute.MinimumWidth = 50;
            ThroughputInLastMinute.Name = "ThroughputInLastMinute";
            ThroughputInLastMinute.ReadOnly = true;
            ThroughputInLastMinute.Width = 130;
            // 
            // PercentUsed
            // 
            PercentUsed.DataPropertyName = "PercentUsed";
            dataGridViewCellStyle16.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle16.Padding = new Padding(0, 0, 30, 0);
            PercentUsed.DefaultCellStyle = dataGridViewCellStyle16;
            PercentUsed.HeaderText = "Percent Used";
            PercentUsed.MinimumWidth = 50;
            PercentUsed.Name = "PercentUsed";
            PercentUsed.ReadOnly = true;
            PercentUsed.Width = 105;
            // 
            // DiscardWork
            // 
            DiscardWork.DataPropertyName = "DiscardWork";
            dataGridViewCellStyle17.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle17.NullValue = false;
            dataGridViewCellStyle17.Padding = new Padding(0, 0, 30, 0);
            DiscardWork.DefaultCellStyle = dataGridViewCellStyle17;
            DiscardWork.HeaderText = "Discard Work";
            DiscardWork.MinimumWidth = 50;
            DiscardWork.Name = "DiscardWork";
            DiscardWork.ReadOnly = true;
            DiscardWork.Resizable = DataGridViewTriState.True;
            DiscardWork.SortMode = DataGridViewColumnSortMode.Automatic;
            DiscardWork.Width = 105;
            // 
            // pnlBuffersHeader
            // 
            pnlBuffersHeader.Controls.Add(lblBuffersStatus);
            pnlBuffersHeader.Dock = DockStyle.Top;
            pnlBuffersHeader.Location = new Point(8, 0);
            pnlBuffersHeader.Name = "pnlBuffersHeader";
            pnlBuffersHeader.Size = new Size(1128, 20);
            pnlBuffersHeader.TabIndex = 2;
            // 
            // pnlAllHeader
            // 
            pnlAllHeader.Controls.Add(lblAllBuffers);
            pnlAllHeader.Dock = DockStyle.Top;
            pnlAllHeader.Location = new Point(1, 1);
            pnlAllHeader.Name = "pnlAllHeader";
            pnlAllHeader.Size = new Size(1124, 21);
            pnlAllHeader.TabIndex = 27;
            // 
            // pnlAlertsHeader
            // 
            pnlAlertsHeader.Controls.Add(lblAlerts);
            pnlAlertsHeader.Dock = DockStyle.Top;
            pnlAlertsHeader.Location = new Point(1, 1);
            pnlAlertsHeader.Name = "pnlAlertsHeader";
            pnlAlertsHeader.Size = new Size(1124, 21);
            pnlAlertsHeader.TabIndex = 27;
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Location = new Point(1, 1);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(dgvAlertBuffers);
            splitContainer1.Panel1.Controls.Add(pnlAlertsHeader);
            splitContainer1.Panel1.Padding = new Padding(1);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(dgvAllBuffers);
            splitContainer1.Panel2.Controls.Add(pnlAllHeader);
            splitContainer1.Panel2.Padding = new Padding(1);
            splitContainer1.Size = new Size(1126, 546);
            splitContainer1.SplitterDistance = 101;
            splitContainer1.TabIndex = 27;
            // 
            // pnlBlueFrame
            // 
            pnlBlueFrame.Controls.Add(splitContainer1);
            pnlBlueFrame.Dock = DockStyle.Fill;
            pnlBlueFrame.Location = new Point(8, 20);
            pnlBlueFrame.Margin = new Padding(0);
            pnlBlueFrame.Name = "pnlBlueFrame";
            pnlBlueFrame.Padding = new Padding(1);
            pnlBlueFrame.Size = new Size(1128, 548);
            pnlBlueFrame.TabIndex = 28;
            // 
            // ucBuffers
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(pnlBlueFrame);
            Controls.Add(pnlBuffersHeader);
            Name = "ucBuffers";
            Padding = new Padding(8, 0, 4, 0);
            Size = new Size(1140, 568);
            Load += ucBuffers_Load;
            ((System.ComponentModel.ISupportInitialize)dgvAlertBuffers).EndInit();
            ((System.ComponentModel.ISupportInitialize)dgvAllBuffers).EndInit();
            pnlBuffersHeader.ResumeLayout(false);
            pnlAllHeader.ResumeLayout(false);
            pnlAlertsHeader.ResumeLayout(false);
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            pnlBlueFrame.ResumeLayout(false);
            ResumeLayout(false);
        }

        private Sandwich.CustomControls.SortableBindingList.swSortableDGV dgvAlertBuffers;
        private Sandwich.CustomControls.SortableBindingList.swSortableDGV dgvAllBuffers;
        private Sandwich.CustomControls.swLabel lblBuffersStatus;
        private Sandwich.CustomControls.swLabel lblAlerts;
        private Sandwich.CustomControls.swLabel lblAllBuffers;
        private Panel pnlBuffersHeader;
        private Panel pnlAllHeader;
        private Panel pnlAlertsHeader;
        private SplitContainer splitContainer1;
        private Panel pnlBlueFrame;
        private DataGridViewTextBoxColumn Status;
        private DataGridViewTextBoxColumn Id;
        private DataGridViewTextBoxColumn NameBuffers;
        private DataGridViewTextBoxColumn Configuration;
        private DataGridViewTextBoxColumn Length;
        private DataGridViewTextBoxColumn AvgRuntime;
        private DataGridViewTextBoxColumn ThroughputInLastMinute;
        private DataGridViewTextBoxColumn PercentUsed;
        private DataGridViewCheckBoxColumn DiscardWork;
        private DataGridViewTextBoxColumn AlertStatus;
        private DataGridViewTextBoxColumn AlertId;
        private DataGridViewTextBoxColumn alertName;
        private DataGridViewTextBoxColumn alertConfiguration;
        private DataGridViewTextBoxColumn alertLength;
        private DataGridViewTextBoxColumn alertAvgRuntime;
        private DataGridViewTextBoxColumn alertThroughput;
        private DataGridViewTextBoxColumn PercentUsedAlerts;
    }
}
