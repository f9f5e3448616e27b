namespace Sandwich.PortfolioManager.Forms.Debugging.Bots
{
    partial class frmBotFather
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 = new System.Windows.Forms.DataGridViewCellStyle();
            panel1 = new System.Windows.Forms.Panel();
            groupBoxSelected = new System.Windows.Forms.GroupBox();
            btnDelete = new System.Windows.Forms.Button();
            btnArchive = new System.Windows.Forms.Button();
            groupBoxNew = new System.Windows.Forms.GroupBox();
            cbxBots = new System.Windows.Forms.ComboBox();
            btnGo = new System.Windows.Forms.Button();
            btnStopAll = new System.Windows.Forms.Button();
            panel2 = new System.Windows.Forms.Panel();
            splitContainer1 = new System.Windows.Forms.SplitContainer();
            panel3 = new System.Windows.Forms.Panel();
            tabControlMain = new System.Windows.Forms.TabControl();
            tabPageBotFather = new System.Windows.Forms.TabPage();
            dgvDisplayedBots = new Sandwich.CustomControls.SortableBindingList.swSortableDGV();
            tabPageArchived = new System.Windows.Forms.TabPage();
            dgvArchivedBots = new Sandwich.CustomControls.SortableBindingList.swSortableDGV();
            panel4 = new System.Windows.Forms.Panel();
            tabControlDetail = new System.Windows.Forms.TabControl();
            tabPageLogs = new System.Windows.Forms.TabPage();
            dgvBotLog = new System.Windows.Forms.DataGridView();
            TimeUTC = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Date = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Level = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Message = new System.Windows.Forms.DataGridViewTextBoxColumn();
            tabPageOrders = new System.Windows.Forms.TabPage();
            dgvBotOrders = new System.Windows.Forms.DataGridView();
            dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColLegName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColExchangeName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colSymbolSW = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colPositionSide = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colQuantityExchange = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colDefaultCurrency = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colAveragePrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            tabPageOrderPlacementFeedback = new System.Windows.Forms.TabPage();
            txtTradeFeedback = new System.Windows.Forms.TextBox();
            tabPageFills = new System.Windows.Forms.TabPage();
            dgvBotFills = new System.Windows.Forms.DataGridView();
            panel1.SuspendLayout();
            groupBoxSelected.SuspendLayout();
            groupBoxNew.SuspendLayout();
            panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            panel3.SuspendLayout();
            tabControlMain.SuspendLayout();
            tabPageBotFather.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvDisplayedBots).BeginInit();
            tabPageArchived.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvArchivedBots).BeginInit();
            panel4.SuspendLayout();
            tabControlDetail.SuspendLayout();
            tabPageLogs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvBotLog).BeginInit();
            tabPageOrders.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvBotOrders).BeginInit();
            tabPageOrderPlacementFeedback.SuspendLayout();
            tabPageFills.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvBotFills).BeginInit();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.Controls.Add(groupBoxSelected);
            panel1.Controls.Add(groupBoxNew);
            panel1.Controls.Add(btnStopAll);
            panel1.Dock = System.Windows.Forms.DockStyle.Top;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(1332, 73);
            panel1.TabIndex = 0;
            // 
            // groupBoxSelected
            // 
            groupBoxSelected.Controls.Add(btnDelete);
            groupBoxSelected.Controls.Add(btnArchive);
            groupBoxSelected.Location = new System.Drawing.Point(468, 10);
            groupBoxSelected.Name = "groupBoxSelected";
            groupBoxSelected.Size = new System.Drawing.Size(282, 55);
            groupBoxSelected.TabIndex = 4;
            groupBoxSelected.TabStop = false;
            groupBoxSelected.Text = "Selected";
            // 
            // btnDelete
            // 
            btnDelete.Location = new System.Drawing.Point(167, 21);
            btnDelete.Name = "btnDelete";
            btnDelete.Size = new System.Drawing.Size(75, 23);
            btnDelete.TabIndex = 1;
            btnDelete.Text = "Delete";
            btnDelete.UseVisualStyleBackColor = true;
            btnDelete.Click += btnDelete_Click;
            // 
            // btnArchive
            // 
            btnArchive.Location = new System.Drawing.Point(41, 22);
            btnArchive.Name = "btnArchive";
            btnArchive.Size = new System.Drawing.Size(75, 23);
            btnArchive.TabIndex = 0;
            btnArchive.Text = "Archive";
            btnArchive.UseVisualStyleBackColor = true;
            btnArchive.Click += btnArchive_Click;
            // 
            // groupBoxNew
            // 
            groupBoxNew.Controls.Add(cbxBots);
            groupBoxNew.Controls.Add(btnGo);
            groupBoxNew.Location = new System.Drawing.Point(20, 10);
            groupBoxNew.Name = "groupBoxNew";
            groupBoxNew.Size = new System.Drawing.Size(270, 55);
            groupBoxNew.TabIndex = 3;
            groupBoxNew.TabStop = false;
            groupBoxNew.Text = "New";
            // 
            // cbxBots
            // 
            cbxBots.FormattingEnabled = true;
            cbxBots.Location = new System.Drawing.Point(6, 22);
            cbxBots.Name = "cbxBots";
            cbxBots.Size = new System.Drawing.Size(153, 23);
            cbxBots.TabIndex = 2;
            // 
            // btnGo
            // 
            btnGo.Location = new System.Drawing.Point(189, 21);
            btnGo.Name = "btnGo";
            btnGo.Size = new System.Drawing.Size(75, 23);
            btnGo.TabIndex = 0;
            btnGo.Text = "Go";
            btnGo.UseVisualStyleBackColor = true;
            // 
            // btnStopAll
            // 
            btnStopAll.Location = new System.Drawing.Point(340, 32);
            btnStopAll.Name = "btnStopAll";
            btnStopAll.Size = new System.Drawing.Size(75, 23);
            btnStopAll.TabIndex = 1;
            btnStopAll.Text = "Stop All";
            btnStopAll.UseVisualStyleBackColor = true;
            btnStopAll.Click += btnStopAll_Click;
            // 
            // panel2
            // 
            panel2.Controls.Add(splitContainer1);
            panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            panel2.Location = new System.Drawing.Point(0, 73);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(1332, 487);
            panel2.TabIndex = 1;
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer1.Location = new System.Drawing.Point(0, 0);
            splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(panel3);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(panel4);
            splitContainer1.Size = new System.Drawing.Size(1332, 487);
            splitContainer1.SplitterDistance = 754;
            splitContainer1.TabIndex = 0;
            // 
            // panel3
            // 
            panel3.Controls.Add(tabControlMain);
            panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            panel3.Location = new System.Drawing.Point(0, 0);
            panel3.Name = "panel3";
            panel3.Size = new System.Drawing.Size(754, 487);
            panel3.TabIndex = 0;
            // 
            // tabControlMain
            // 
            tabControlMain.Controls.Add(tabPageBotFather);
            tabControlMain.Controls.Add(tabPageArchived);
            tabControlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            tabControlMain.Location = new System.Drawing.Point(0, 0);
            tabControlMain.Name = "tabControlMain";
            tabControlMain.SelectedIndex = 0;
            tabControlMain.Size = new System.Drawing.Size(754, 487);
            tabControlMain.TabIndex = 0;
            // 
            // tabPageBotFather
            // 
            tabPageBotFather.Controls.Add(dgvDisplayedBots);
            tabPageBotFather.Location = new System.Drawing.Point(4, 24);
            tabPageBotFather.Name = "tabPageBotFather";
            tabPageBotFather.Padding = new System.Windows.Forms.Padding(3);
            tabPageBotFather.Size = new System.Drawing.Size(746, 459);
            tabPageBotFather.TabIndex = 0;
            tabPageBotFather.Text = "BotFather";
            tabPageBotFather.UseVisualStyleBackColor = true;
            // 
            // dgvDisplayedBots
            // 
            dgvDisplayedBots.AllowDrop = true;
            dgvDisplayedBots.AllowUserToAddRows = false;
            dgvDisplayedBots.AllowUserToOrderColumns = true;
            dgvDisplayedBots.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(11, 23, 25);
            dgvDisplayedBots.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            dgvDisplayedBots.BackgroundColor = System.Drawing.Color.FromArgb(11, 23, 25);
            dgvDisplayedBots.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dgvDisplayedBots.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dgvDisplayedBots.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(11, 23, 25);
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI Semibold", 8f);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(11, 23, 25);
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.ButtonShadow;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dgvDisplayedBots.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            dgvDisplayedBots.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(11, 23, 25);
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Segoe UI", 9f);
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Gainsboro;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(57, 56, 28);
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.Gainsboro;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            dgvDisplayedBots.DefaultCellStyle = dataGridViewCellStyle3;
            dgvDisplayedBots.Dock = System.Windows.Forms.DockStyle.Fill;
            dgvDisplayedBots.EnableHeadersVisualStyles = false;
            dgvDisplayedBots.GridColor = System.Drawing.Color.LightGray;
            dgvDisplayedBots.Location = new System.Drawing.Point(3, 3);
            dgvDisplayedBots.MultiSelect = false;
            dgvDisplayedBots.Name = "dgvDisplayedBots";
            dgvDisplayedBots.ReadOnly = true;
            dgvDisplayedBots.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dgvDisplayedBots.RowHeadersVisible = false;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Segoe UI", 9f);
            dataGridViewCellStyle4.ForeColor = System.Drawing.Color.Gainsboro;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.FromArgb(57, 56, 28);
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.Gainsboro;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            dgvDisplayedBots.RowsDefaultCellStyle = dataGridViewCellStyle4;
            dgvDisplayedBots.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(11, 23, 25);
            dgvDisplayedBots.RowTemplate.DefaultCellStyle.ForeColor = System.Drawing.Color.Gainsboro;
            dgvDisplayedBots.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(57, 56, 28);
            dgvDisplayedBots.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Gainsboro;
            dgvDisplayedBots.RowTemplate.Height = 30;
            dgvDisplayedBots.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dgvDisplayedBots.Size = new System.Drawing.Size(740, 453);
            dgvDisplayedBots.TabIndex = 0;
            dgvDisplayedBots.SelectionChanged += dgvDisplayedBots_SelectionChanged;
            // 
            // tabPageArchived
            // 
            tabPageArchived.Controls.Add(dgvArchivedBots);
            tabPageArchived.Location = new System.Drawing.Point(4, 24);
            tabPageArchived.Name = "tabPageArchived";
            tabPageArchived.Padding = new System.Windows.Forms.Padding(3);
            tabPageArchived.Size = new System.Drawing.Size(746, 459);
            tabPageArchived.TabIndex = 1;
            tabPageArchived.Text = "Archived";
            tabPageArchived.UseVisualStyleBackColor = true;
            // 
            // dgvArchivedBots
            // 
            dgvArchivedBots.AllowDrop = true;
            dgvArchivedBots.AllowUserToAddRows = false;
            dgvArchivedBots.AllowUserToOrderColumns = true;
            dgvArchivedBots.AllowUserToResizeRows = false;
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.FromArgb(11, 23, 25);
            dgvArchivedBots.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle5;
            dgvArchivedBots.BackgroundColor = System.Drawing.Color.FromArgb(11, 23, 25);
            dgvArchivedBots.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dgvArchivedBots.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dgvArchivedBots.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.Color.FromArgb(11, 23, 25);
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Segoe UI Semibold", 8f);
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.Color.FromArgb(11, 23, 25);
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.ButtonShadow;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dgvArchivedBots.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle6;
            dgvArchivedBots.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = System.Drawing.Color.FromArgb(11, 23, 25);
            dataGridViewCellStyle7.Font = new System.Drawing.Font("Segoe UI", 9f);
            dataGridViewCellStyle7.ForeColor = System.Drawing.Color.Gainsboro;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.Color.FromArgb(57, 56, 28);
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.Color.Gainsboro;
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            dgvArchivedBots.DefaultCellStyle = dataGridViewCellStyle7;
            dgvArchivedBots.Dock = System.Windows.Forms.DockStyle.Fill;
            dgvArchivedBots.EnableHeadersVisualStyles = false;
            dgvArchivedBots.GridColor = System.Drawing.Color.LightGray;
            dgvArchivedBots.Location = new System.Drawing.Point(3, 3);
            dgvArchivedBots.MultiSelect = false;
            dgvArchivedBots.Name = "dgvArchivedBots";
            dgvArchivedBots.ReadOnly = true;
            dgvArchivedBots.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dgvArchivedBots.RowHeadersVisible = false;
            dataGridViewCellStyle8.Font = new System.Drawing.Font("Segoe UI", 9f);
            dataGridViewCellStyle8.ForeColor = System.Drawing.Color.Gainsboro;
            dataGridViewCellStyle8.SelectionBackColor = System.Drawing.Color.FromArgb(57, 56, 28);
            dataGridViewCellStyle8.SelectionForeColor = System.Drawing.Color.Gainsboro;
            dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            dgvArchivedBots.RowsDefaultCellStyle = dataGridViewCellStyle8;
            dgvArchivedBots.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(11, 23, 25);
            dgvArchivedBots.RowTemplate.DefaultCellStyle.ForeColor = System.Drawing.Color.Gainsboro;
            dgvArchivedBots.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(57, 56, 28);
            dgvArchivedBots.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Gainsboro;
            dgvArchivedBots.RowTemplate.Height = 30;
            dgvArchivedBots.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dgvArchivedBots.Size = new System.Drawing.Size(740, 453);
            dgvArchivedBots.TabIndex = 0;
            dgvArchivedBots.SelectionChanged += dgvArchivedBots_SelectionChanged;
            // 
            // panel4
            // 
            panel4.Controls.Add(tabControlDetail);
            panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            panel4.Location = new System.Drawing.Point(0, 0);
            panel4.Name = "panel4";
            panel4.Size = new System.Drawing.Size(574, 487);
            panel4.TabIndex = 0;
            // 
            // tabControlDetail
            // 
            tabControlDetail.Controls.Add(tabPageLogs);
            tabControlDetail.Controls.Add(tabPageOrders);
            tabControlDetail.Controls.Add(tabPageOrderPlacementFeedback);
            tabControlDetail.Controls.Add(tabPageFills);
            tabControlDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            tabControlDetail.Location = new System.Drawing.Point(0, 0);
            tabControlDetail.Name = "tabControlDetail";
            tabControlDetail.SelectedIndex = 0;
            tabControlDetail.Size = new System.Drawing.Size(574, 487);
            tabControlDetail.TabIndex = 0;
            // 
            // tabPageLogs
            // 
            tabPageLogs.Controls.Add(dgvBotLog);
            tabPageLogs.Location = new System.Drawing.Point(4, 24);
            tabPageLogs.Name = "tabPageLogs";
            tabPageLogs.Size = new System.Drawing.Size(566, 459);
            tabPageLogs.TabIndex = 2;
            tabPageLogs.Text = "Logs";
            tabPageLogs.UseVisualStyleBackColor = true;
            // 
            // dgvBotLog
            // 
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle9.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle9.Font = new System.Drawing.Font("Segoe UI", 9f);
            dataGridViewCellStyle9.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle9.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle9.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle9.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dgvBotLog.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle9;
            dgvBotLog.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvBotLog.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { TimeUTC, Date, Level, Message });
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle10.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle10.Font = new System.Drawing.Font("Segoe UI", 9f);
            dataGridViewCellStyle10.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle10.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle10.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle10.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            dgvBotLog.DefaultCellStyle = dataGridViewCellStyle10;
            dgvBotLog.Dock = System.Windows.Forms.DockStyle.Fill;
            dgvBotLog.Location = new System.Drawing.Point(0, 0);
            dgvBotLog.Name = "dgvBotLog";
            dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle11.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle11.Font = new System.Drawing.Font("Segoe UI", 9f);
            dataGridViewCellStyle11.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle11.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle11.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle11.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dgvBotLog.RowHeadersDefaultCellStyle = dataGridViewCellStyle11;
            dgvBotLog.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dgvBotLog.Size = new System.Drawing.Size(566, 459);
            dgvBotLog.TabIndex = 7;
            // 
            // TimeUTC
            // 
            TimeUTC.DataPropertyName = "DateTimeUTC";
            TimeUTC.HeaderText = "TimeUTC";
            TimeUTC.Name = "TimeUTC";
            TimeUTC.Visible = false;
            TimeUTC.Width = 120;
            // 
            // Date
            // 
            Date.DataPropertyName = "DateTime";
            Date.HeaderText = "Time";
            Date.Name = "Date";
            Date.Width = 110;
            // 
            // Level
            // 
            Level.DataPropertyName = "BotLogEntryType";
            Level.HeaderText = "Level";
            Level.Name = "Level";
            // 
            // Message
            // 
            Message.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            Message.DataPropertyName = "Entry";
            Message.HeaderText = "Message";
            Message.Name = "Message";
            // 
            // tabPageOrders
            // 
            tabPageOrders.Controls.Add(dgvBotOrders);
            tabPageOrders.Location = new System.Drawing.Point(4, 24);
            tabPageOrders.Name = "tabPageOrders";
            tabPageOrders.Padding = new System.Windows.Forms.Padding(3);
            tabPageOrders.Size = new System.Drawing.Size(566, 459);
            tabPageOrders.TabIndex = 0;
            tabPageOrders.Text = "Orders";
            tabPageOrders.UseVisualStyleBackColor = true;
            // 
            // dgvBotOrders
            // 
            dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle12.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle12.Font = new System.Drawing.Font("Segoe UI", 9f);
            dataGridViewCellStyle12.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle12.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle12.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle12.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dgvBotOrders.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle12;
            dgvBotOrders.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvBotOrders.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { dataGridViewTextBoxColumn1, dataGridViewTextBoxColumn2, ColLegName, ColExchangeName, colSymbolSW, colPositionSide, colQuantityExchange, colDefaultCurrency, colAveragePrice });
            dataGridViewCellStyle13.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle13.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle13.Font = new System.Drawing.Font("Segoe UI", 9f);
            dataGridViewCellStyle13.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle13.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle13.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle13.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            dgvBotOrders.DefaultCellStyle = dataGridViewCellStyle13;
            dgvBotOrders.Dock = System.Windows.Forms.DockStyle.Fill;
            dgvBotOrders.Location = new System.Drawing.Point(3, 3);
            dgvBotOrders.Name = "dgvBotOrders";
            dataGridViewCellStyle14.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle14.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle14.Font = new System.Drawing.Font("Segoe UI", 9f);
            dataGridViewCellStyle14.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle14.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle14.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle14.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dgvBotOrders.RowHeadersDefaultCellStyle = dataGridViewCellStyle14;
            dgvBotOrders.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dgvBotOrders.Size = new System.Drawing.Size(560, 453);
            dgvBotOrders.TabIndex = 8;
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewTextBoxColumn1.DataPropertyName = "DateTimeUTC";
            dataGridViewTextBoxColumn1.HeaderText = "TimeUTC";
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.Visible = false;
            dataGridViewTextBoxColumn1.Width = 10;
            // 
            // dataGridViewTextBoxColumn2
            // 
            dataGridViewTextBoxColumn2.DataPropertyName = "DateTime";
            dataGridViewTextBoxColumn2.HeaderText = "Time";
            dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            dataGridViewTextBoxColumn2.Width = 50;
            // 
            // ColLegName
            // 
            ColLegName.DataPropertyName = "LegName";
            ColLegName.HeaderText = "Leg Name";
            ColLegName.Name = "ColLegName";
            ColLegName.Width = 60;
            // 
            // ColExchangeName
            // 
            ColExchangeName.DataPropertyName = "ExchangeName";
            ColExchangeName.HeaderText = "Exchange";
            ColExchangeName.Name = "ColExchangeName";
            ColExchangeName.Width = 60;
            // 
            // colSymbolSW
            // 
            colSymbolSW.DataPropertyName = "SymbolSW";
            colSymbolSW.HeaderText = "SymbolSW";
            colSymbolSW.Name = "colSymbolSW";
            colSymbolSW.Width = 70;
            // 
            // colPositionSide
            // 
            colPositionSide.DataPropertyName = "PositionSide";
            colPositionSide.HeaderText = "Side";
            colPositionSide.Name = "colPositionSide";
            colPositionSide.Width = 40;
            // 
            // colQuantityExchange
            // 
            colQuantityExchange.DataPropertyName = "QuantityExchange";
            colQuantityExchange.HeaderText = "Quantity Exchange";
            colQuantityExchange.Name = "colQuantityExchange";
            colQuantityExchange.Width = 70;
            // 
            // colDefaultCurrency
            // 
            colDefaultCurrency.DataPropertyName = "QuantityExchangeUnit";
            colDefaultCurrency.HeaderText = "Quantity Currency";
            colDefaultCurrency.Name = "colDefaultCurrency";
            colDefaultCurrency.Width = 70;
            // 
            // colAveragePrice
            // 
            colAveragePrice.DataPropertyName = "AveragePrice";
            colAveragePrice.FillWeight = 70f;
            colAveragePrice.HeaderText = "Average Price";
            colAveragePrice.Name = "colAveragePrice";
            // 
            // tabPageOrderPlacementFeedback
            // 
            tabPageOrderPlacementFeedback.Controls.Add(txtTradeFeedback);
            tabPageOrderPlacementFeedback.Location = new System.Drawing.Point(4, 24);
            tabPageOrderPlacementFeedback.Name = "tabPageOrderPlacementFeedback";
            tabPageOrderPlacementFeedback.Size = new System.Drawing.Size(566, 459);
            tabPageOrderPlacementFeedback.TabIndex = 3;
            tabPageOrderPlacementFeedback.Text = "Order Placement Feedback";
            tabPageOrderPlacementFeedback.UseVisualStyleBackColor = true;
            // 
            // txtTradeFeedback
            // 
            txtTradeFeedback.BackColor = System.Drawing.SystemColors.ControlLightLight;
            txtTradeFeedback.Dock = System.Windows.Forms.DockStyle.Fill;
            txtTradeFeedback.Location = new System.Drawing.Point(0, 0);
            txtTradeFeedback.Multiline = true;
            txtTradeFeedback.Name = "txtTradeFeedback";
            txtTradeFeedback.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            txtTradeFeedback.Size = new System.Drawing.Size(566, 459);
            txtTradeFeedback.TabIndex = 0;
            // 
            // tabPageFills
            // 
            tabPageFills.Controls.Add(dgvBotFills);
            tabPageFills.Location = new System.Drawing.Point(4, 24);
            tabPageFills.Name = "tabPageFills";
            tabPageFills.Size = new System.Drawing.Size(566, 459);
            tabPageFills.TabIndex = 4;
            tabPageFills.Text = "Fills";
            tabPageFills.UseVisualStyleBackColor = true;
            // 
            // dgvBotFills
            // 
            dgvBotFills.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvBotFills.Dock = System.Windows.Forms.DockStyle.Fill;
            dgvBotFills.Location = new System.Drawing.Point(0, 0);
            dgvBotFills.Name = "dgvBotFills";
            dgvBotFills.Size = new System.Drawing.Size(566, 459);
            dgvBotFills.TabIndex = 0;
            // 
            // frmBotFather
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7f, 15f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1332, 560);
            Controls.Add(panel2);
            Controls.Add(panel1);
            Name = "frmBotFather";
            Text = "BotFather";
            Load += frmBotFather_Load;
            panel1.ResumeLayout(false);
            groupBoxSelected.ResumeLayout(false);
            groupBoxNew.ResumeLayout(false);
            panel2.ResumeLayout(false);
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            panel3.ResumeLayout(false);
            tabControlMain.ResumeLayout(false);
            tabPageBotFather.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvDisplayedBots).EndInit();
            tabPageArchived.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvArchivedBots).EndInit();
            panel4.ResumeLayout(false);
            tabControlDetail.ResumeLayout(false);
            tabPageLogs.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvBotLog).EndInit();
            tabPageOrders.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvBotOrders).EndInit();
            tabPageOrderPlacementFeedback.ResumeLayout(false);
            tabPageOrderPlacementFeedback.PerformLayout();
            tabPageFills.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvBotFills).EndInit();
            ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Button btnStopAll;
        private System.Windows.Forms.Button btnGo;
        private System.Windows.Forms.ComboBox cbxBots;
        private System.Windows.Forms.TabControl tabControlDetail;
        private System.Windows.Forms.TabPage tabPageOrders;
        private System.Windows.Forms.TabPage tabPageLogs;
        private System.Windows.Forms.GroupBox groupBoxNew;
        private System.Windows.Forms.TabControl tabControlMain;
        private System.Windows.Forms.TabPage tabPageBotFather;
        private System.Windows.Forms.TabPage tabPageArchived;
        private System.Windows.Forms.GroupBox groupBoxSelected;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnArchive;
        private Sandwich.CustomControls.SortableBindingList.swSortableDGV dgvDisplayedBots;
        private Sandwich.CustomControls.SortableBindingList.swSortableDGV dgvArchivedBots;
        private System.Windows.Forms.DataGridView dgvBotLog;
        private System.Windows.Forms.DataGridViewTextBoxColumn TimeUTC;
        private System.Windows.Forms.DataGridViewTextBoxColumn Date;
        private System.Windows.Forms.DataGridViewTextBoxColumn Level;
        private System.Windows.Forms.DataGridViewTextBoxColumn Message;
        private System.Windows.Forms.DataGridView dgvBotOrders;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColLegName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColExchangeName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSymbolSW;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPositionSide;
        private System.Windows.Forms.DataGridViewTextBoxColumn colQuantityExchange;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDefaultCurrency;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAveragePrice;
        private System.Windows.Forms.TabPage tabPageOrderPlacementFeedback;
        private System.Windows.Forms.TextBox txtTradeFeedback;
        private System.Windows.Forms.TabPage tabPageFills;
        private System.Windows.Forms.DataGridView dgvBotFills;
    }
}
