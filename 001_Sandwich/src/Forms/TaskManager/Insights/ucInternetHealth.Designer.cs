namespace Sandwich.Forms.TaskManager.Insights
{
	partial class ucInternetHealth
	{
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
			timer1 = new System.Windows.Forms.Timer(components);
			lblOnlineStatus = new Sandwich.CustomControls.swLabel();
			pnlHeader = new System.Windows.Forms.Panel();
			splitContainer1 = new System.Windows.Forms.SplitContainer();
			panel2 = new System.Windows.Forms.Panel();
			swDownTimeBar1 = new Sandwich.CustomControls.swDownTimeBar();
			dataGridView1 = new Sandwich.CustomControls.SortableBindingList.swSortableDGV();
			StatusLight = new System.Windows.Forms.DataGridViewTextBoxColumn();
			EndPoint = new System.Windows.Forms.DataGridViewTextBoxColumn();
			colSparkLines = new System.Windows.Forms.DataGridViewTextBoxColumn();
			Column111 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			PacketLoss = new System.Windows.Forms.DataGridViewTextBoxColumn();
			Jitter = new System.Windows.Forms.DataGridViewTextBoxColumn();
			RoundTrip = new System.Windows.Forms.DataGridViewTextBoxColumn();
			AverageRoundTrip = new System.Windows.Forms.DataGridViewTextBoxColumn();
			Column11 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			panel4 = new System.Windows.Forms.Panel();
			lblEndpointPings = new Sandwich.CustomControls.swLabel();
			panel1 = new System.Windows.Forms.Panel();
			panel3 = new System.Windows.Forms.Panel();
			lblUptime = new Sandwich.CustomControls.swLabel();
			pnlHeader.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
			splitContainer1.Panel1.SuspendLayout();
			splitContainer1.Panel2.SuspendLayout();
			splitContainer1.SuspendLayout();
			panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
			panel4.SuspendLayout();
			panel1.SuspendLayout();
			panel3.SuspendLayout();
			SuspendLayout();
			// 
			// lblOnlineStatus
			// 
			lblOnlineStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			lblOnlineStatus.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			lblOnlineStatus.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
			lblOnlineStatus.HideInPrivacyMode = false;
			lblOnlineStatus.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			lblOnlineStatus.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
			lblOnlineStatus.Location = new System.Drawing.Point(0, 0);
			lblOnlineStatus.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			lblOnlineStatus.Name = "lblOnlineStatus";
			lblOnlineStatus.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
			lblOnlineStatus.PrivacyModeReplacementText = "***";
			lblOnlineStatus.Size = new System.Drawing.Size(1024, 20);
			lblOnlineStatus.TabIndex = 25;
			lblOnlineStatus.Text = "Internet Health";
			lblOnlineStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			lblOnlineStatus.WidgetLabelFontSize = 9F;
			lblOnlineStatus.Paint += lblOnlineStatus_Paint;
			// 
			// pnlHeader
			// 
			pnlHeader.Controls.Add(lblOnlineStatus);
			pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
			pnlHeader.Location = new System.Drawing.Point(8, 0);
			pnlHeader.Name = "pnlHeader";
			pnlHeader.Size = new System.Drawing.Size(1024, 20);
			pnlHeader.TabIndex = 26;
			// 
			// splitContainer1
			// 
			splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			splitContainer1.IsSplitterFixed = true;
			splitContainer1.Location = new System.Drawing.Point(1, 29);
			splitContainer1.Name = "splitContainer1";
			splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer1.Panel1
			// 
			splitContainer1.Panel1.Controls.Add(panel2);
			// 
			// splitContainer1.Panel2
			// 
			splitContainer1.Panel2.Controls.Add(dataGridView1);
			splitContainer1.Panel2.Controls.Add(panel4);
			splitContainer1.Size = new System.Drawing.Size(1022, 702);
			splitContainer1.SplitterDistance = 130;
			splitContainer1.TabIndex = 28;
			// 
			// panel2
			// 
			panel2.Controls.Add(swDownTimeBar1);
			panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			panel2.Location = new System.Drawing.Point(0, 0);
			panel2.Name = "panel2";
			panel2.Size = new System.Drawing.Size(1022, 130);
			panel2.TabIndex = 4;
			// 
			// swDownTimeBar1
			// 
			swDownTimeBar1.Dock = System.Windows.Forms.DockStyle.Fill;
			swDownTimeBar1.Location = new System.Drawing.Point(0, 0);
			swDownTimeBar1.Name = "swDownTimeBar1";
			swDownTimeBar1.Padding = new System.Windows.Forms.Padding(10);
			swDownTimeBar1.Size = new System.Drawing.Size(1022, 130);
			swDownTimeBar1.TabIndex = 4;
			swDownTimeBar1.ToolTipHeight = 75;
			swDownTimeBar1.ToolTipWidth = 300;
			// 
			// dataGridView1
			// 
			dataGridView1.AllowDrop = true;
			dataGridView1.AllowUserToAddRows = false;
			dataGridView1.AllowUserToDeleteRows = false;
			dataGridView1.AllowUserToOrderColumns = true;
			dataGridView1.AllowUserToResizeRows = false;
			dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
			dataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			dataGridView1.BackgroundColor = System.Drawing.Color.FromArgb(15, 35, 38);
			dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			dataGridView1.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
			dataGridView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
			dataGridViewCellStyle2.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(15, 35, 38);
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
			dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { StatusLight, EndPoint, colSparkLines, Column111, PacketLoss, Jitter, RoundTrip, AverageRoundTrip, Column11 });
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			dataGridViewCellStyle3.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(57, 56, 28);
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			dataGridView1.DefaultCellStyle = dataGridViewCellStyle3;
			dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
			dataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
			dataGridView1.EnableHeadersVisualStyles = false;
			dataGridView1.GridColor = System.Drawing.Color.LightGray;
			dataGridView1.Location = new System.Drawing.Point(0, 28);
			dataGridView1.MultiSelect = false;
			dataGridView1.Name = "dataGridView1";
			dataGridView1.ReadOnly = true;
			dataGridView1.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			dataGridView1.RowHeadersVisible = false;
			dataGridViewCellStyle4.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			dataGridViewCellStyle4.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
			dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.FromArgb(57, 56, 28);
			dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
			dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			dataGridView1.RowsDefaultCellStyle = dataGridViewCellStyle4;
			dataGridView1.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
			dataGridView1.RowTemplate.DefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
			dataGridView1.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(57, 56, 28);
			dataGridView1.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
			dataGridView1.RowTemplate.Height = 60;
			dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			dataGridView1.ShowCellToolTips = false;
			dataGridView1.ShowEditingIcon = false;
			dataGridView1.Size = new System.Drawing.Size(1022, 540);
			dataGridView1.TabIndex = 83;
			dataGridView1.CellMouseDown += dataGridView1_CellMouseDown;
			dataGridView1.Sorted += dataGridView1_Sorted;
			// 
			// StatusLight
			// 
			StatusLight.HeaderText = "";
			StatusLight.Name = "StatusLight";
			StatusLight.ReadOnly = true;
			StatusLight.Width = 25;
			// 
			// EndPoint
			// 
			EndPoint.DataPropertyName = "EndPoint";
			EndPoint.HeaderText = "Endpoint";
			EndPoint.Name = "EndPoint";
			EndPoint.ReadOnly = true;
			EndPoint.Width = 125;
			// 
			// colSparkLines
			// 
			colSparkLines.HeaderText = "Ping Chart";
			colSparkLines.Name = "colSparkLines";
			colSparkLines.ReadOnly = true;
			colSparkLines.Width = 175;
			// 
			// Column111
			// 
			Column111.DataPropertyName = "LastStatus";
			Column111.HeaderText = "Last Status";
			Column111.Name = "Column111";
			Column111.ReadOnly = true;
			// 
			// PacketLoss
			// 
			PacketLoss.DataPropertyName = "PacketLoss";
			dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle5.Padding = new System.Windows.Forms.Padding(0, 0, 30, 0);
			PacketLoss.DefaultCellStyle = dataGridViewCellStyle5;
			PacketLoss.HeaderText = "Packet Loss (%)";
			PacketLoss.MinimumWidth = 50;
			PacketLoss.Name = "PacketLoss";
			PacketLoss.ReadOnly = true;
			PacketLoss.Width = 120;
			// 
			// Jitter
			// 
			Jitter.DataPropertyName = "Jitter";
			dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle6.Padding = new System.Windows.Forms.Padding(0, 0, 30, 0);
			Jitter.DefaultCellStyle = dataGridViewCellStyle6;
			Jitter.HeaderText = "Jitter (ms)";
			Jitter.Name = "Jitter";
			Jitter.ReadOnly = true;
			// 
			// RoundTrip
			// 
			RoundTrip.DataPropertyName = "LastRoundTripTime";
			dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle7.Padding = new System.Windows.Forms.Padding(0, 0, 30, 0);
			RoundTrip.DefaultCellStyle = dataGridViewCellStyle7;
			RoundTrip.HeaderText = "Last Round Trip (ms)";
			RoundTrip.Name = "RoundTrip";
			RoundTrip.ReadOnly = true;
			RoundTrip.Width = 150;
			// 
			// AverageRoundTrip
			// 
			AverageRoundTrip.DataPropertyName = "AvgRoundTripTime";
			dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle8.Padding = new System.Windows.Forms.Padding(0, 0, 30, 0);
			AverageRoundTrip.DefaultCellStyle = dataGridViewCellStyle8;
			AverageRoundTrip.HeaderText = "Avg Round Trip (ms)";
			AverageRoundTrip.Name = "AverageRoundTrip";
			AverageRoundTrip.ReadOnly = true;
			AverageRoundTrip.Width = 150;
			// 
			// Column11
			// 
			Column11.DataPropertyName = "WorstRoundTrip";
			dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle9.Padding = new System.Windows.Forms.Padding(0, 0, 30, 0);
			Column11.DefaultCellStyle = dataGridViewCellStyle9;
			Column11.HeaderText = "Worst Round Trip (ms)";
			Column11.Name = "Column11";
			Column11.ReadOnly = true;
			Column11.Width = 160;
			// 
			// panel4
			// 
			panel4.Controls.Add(lblEndpointPings);
			panel4.Dock = System.Windows.Forms.DockStyle.Top;
			panel4.Location = new System.Drawing.Point(0, 0);
			panel4.Name = "panel4";
			panel4.Size = new System.Drawing.Size(1022, 28);
			panel4.TabIndex = 84;
			// 
			// lblEndpointPings
			// 
			lblEndpointPings.Dock = System.Windows.Forms.DockStyle.Fill;
			lblEndpointPings.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
			lblEndpointPings.HideInPrivacyMode = false;
			lblEndpointPings.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
			lblEndpointPings.Location = new System.Drawing.Point(0, 0);
			lblEndpointPings.Name = "lblEndpointPings";
			lblEndpointPings.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
			lblEndpointPings.PrivacyModeReplacementText = "***";
			lblEndpointPings.Size = new System.Drawing.Size(1022, 28);
			lblEndpointPings.TabIndex = 0;
			lblEndpointPings.Text = "Endpoint Ping Data";
			lblEndpointPings.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblEndpointPings.WidgetLabelFontSize = 15F;
			// 
			// panel1
			// 
			panel1.Controls.Add(splitContainer1);
			panel1.Controls.Add(panel3);
			panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			panel1.Location = new System.Drawing.Point(8, 20);
			panel1.Name = "panel1";
			panel1.Padding = new System.Windows.Forms.Padding(1);
			panel1.Size = new System.Drawing.Size(1024, 732);
			panel1.TabIndex = 29;
			// 
			// panel3
			// 
			panel3.Controls.Add(lblUptime);
			panel3.Dock = System.Windows.Forms.DockStyle.Top;
			panel3.Location = new System.Drawing.Point(1, 1);
			panel3.Name = "panel3";
			panel3.Size = new System.Drawing.Size(1022, 28);
			panel3.TabIndex = 29;
			// 
			// lblUptime
			// 
			lblUptime.Dock = System.Windows.Forms.DockStyle.Fill;
			lblUptime.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
			lblUptime.HideInPrivacyMode = false;
			lblUptime.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
			lblUptime.Location = new System.Drawing.Point(0, 0);
			lblUptime.Name = "lblUptime";
			lblUptime.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
			lblUptime.PrivacyModeReplacementText = "***";
			lblUptime.Size = new System.Drawing.Size(1022, 28);
			lblUptime.TabIndex = 0;
			lblUptime.Text = "Connection over the past 90 minutes";
			lblUptime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblUptime.WidgetLabelFontSize = 15F;
			// 
			// ucInternetHealth
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			BackColor = System.Drawing.SystemColors.Control;
			Controls.Add(panel1);
			Controls.Add(pnlHeader);
			Name = "ucInternetHealth";
			Padding = new System.Windows.Forms.Padding(8, 0, 4, 0);
			Size = new System.Drawing.Size(1036, 752);
			Load += ucInternetHealth_Load;
			pnlHeader.ResumeLayout(false);
			splitContainer1.Panel1.ResumeLayout(false);
			splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)splitContainer1).EndInit();
			splitContainer1.ResumeLayout(false);
			panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
			panel4.ResumeLayout(false);
			panel1.ResumeLayout(false);
			panel3.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Panel pnlHeader;
		private System.Windows.Forms.Panel pnlTimeLabels;
		private Sandwich.CustomControls.swLabel lblOnlineStatus;
		private Sandwich.CustomControls.swLabel swLabel1;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column5;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column6;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private Sandwich.CustomControls.SortableBindingList.swSortableDGV dataGridView1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private Sandwich.CustomControls.swDownTimeBar swDownTimeBar1;
		private System.Windows.Forms.Panel panel3;
		private Sandwich.CustomControls.swLabel lblUptime;
		private System.Windows.Forms.Panel panel4;
		private Sandwich.CustomControls.swLabel lblEndpointPings;
		private System.Windows.Forms.DataGridViewTextBoxColumn StatusLight;
		private System.Windows.Forms.DataGridViewTextBoxColumn EndPoint;
		private System.Windows.Forms.DataGridViewTextBoxColumn colSparkLines;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column111;
		private System.Windows.Forms.DataGridViewTextBoxColumn PacketLoss;
		private System.Windows.Forms.DataGridViewTextBoxColumn Jitter;
		private System.Windows.Forms.DataGridViewTextBoxColumn RoundTrip;
		private System.Windows.Forms.DataGridViewTextBoxColumn AverageRoundTrip;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column11;
	}
}
