namespace Sandwich.Forms.TaskManager.Insights;

partial class ucRateLimits
{
    private System.ComponentModel.IContainer components = null;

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
        dgvRateLimitsShared = new Sandwich.CustomControls.SortableBindingList.swSortableDGV();
        StatusShared = new System.Windows.Forms.DataGridViewTextBoxColumn();
        dataGridViewImageColumn2 = new System.Windows.Forms.DataGridViewImageColumn();
        AccountNameShared = new System.Windows.Forms.DataGridViewTextBoxColumn();
        IDColShared = new System.Windows.Forms.DataGridViewTextBoxColumn();
        dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
        LimitShared = new System.Windows.Forms.DataGridViewTextBoxColumn();
        UsedShared = new System.Windows.Forms.DataGridViewTextBoxColumn();
        QueuedShared = new System.Windows.Forms.DataGridViewTextBoxColumn();
        dgvRateLimitsCaution = new Sandwich.CustomControls.SortableBindingList.swSortableDGV();
        StatusCaution = new System.Windows.Forms.DataGridViewTextBoxColumn();
        Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
        Column55 = new System.Windows.Forms.DataGridViewTextBoxColumn();
        dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
        IDColCaution = new System.Windows.Forms.DataGridViewTextBoxColumn();
        dataGridViewTextBoxColumn18 = new System.Windows.Forms.DataGridViewTextBoxColumn();
        LimitCaution = new System.Windows.Forms.DataGridViewTextBoxColumn();
        UsedCaution = new System.Windows.Forms.DataGridViewTextBoxColumn();
        QueuedCaution = new System.Windows.Forms.DataGridViewTextBoxColumn();
        Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
        pnlHeaderCaution = new System.Windows.Forms.Panel();
        lblCaution = new Sandwich.CustomControls.swLabel();
        pnlHeaderShared = new System.Windows.Forms.Panel();
        lblShared = new Sandwich.CustomControls.swLabel();
        dgvRateLimitsPrivate = new Sandwich.CustomControls.SortableBindingList.swSortableDGV();
        StatusPrivate = new System.Windows.Forms.DataGridViewTextBoxColumn();
        dataGridViewImageColumn3 = new System.Windows.Forms.DataGridViewImageColumn();
        AccountNamePrivate = new System.Windows.Forms.DataGridViewTextBoxColumn();
        IDColPrivate = new System.Windows.Forms.DataGridViewTextBoxColumn();
        dataGridViewTextBoxColumn8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
        LimitPrivate = new System.Windows.Forms.DataGridViewTextBoxColumn();
        UsedPrivate = new System.Windows.Forms.DataGridViewTextBoxColumn();
        QueuedPrivate = new System.Windows.Forms.DataGridViewTextBoxColumn();
        pnlHeaderPrivate = new System.Windows.Forms.Panel();
        lblPrivate = new Sandwich.CustomControls.swLabel();
        splitContainer1 = new System.Windows.Forms.SplitContainer();
        splitContainer2 = new System.Windows.Forms.SplitContainer();
        pnlHeader = new System.Windows.Forms.Panel();
        panel1 = new System.Windows.Forms.Panel();
        ((System.ComponentModel.ISupportInitialize)dgvRateLimitsShared).BeginInit();
        ((System.ComponentModel.ISupportInitialize)dgvRateLimitsCaution).BeginInit();
        pnlHeaderCaution.SuspendLayout();
        pnlHeaderShared.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)dgvRateLimitsPrivate).BeginInit();
        pnlHeaderPrivate.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
        splitContainer1.Panel1.SuspendLayout();
        splitContainer1.Panel2.SuspendLayout();
        splitContainer1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)splitContainer2).BeginInit();
        splitContainer2.Panel1.SuspendLayout();
        splitContainer2.Panel2.SuspendLayout();
        splitContainer2.SuspendLayout();
        panel1.SuspendLayout();
        SuspendLayout();
        // 
        // dgvRateLimitsShared
        // 
        dgvRateLimitsShared.AllowDrop = true;
        dgvRateLimitsShared.AllowUserToAddRows = false;
        dgvRateLimitsShared.AllowUserToOrderColumns = true;
        dgvRateLimitsShared.AllowUserToResizeRows = false;
        dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
        dgvRateLimitsShared.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
        dgvRateLimitsShared.BackgroundColor = System.Drawing.Color.FromArgb(15, 35, 38);
        dgvRateLimitsShared.BorderStyle = System.Windows.Forms.BorderStyle.None;
        dgvRateLimitsShared.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
        dgvRateLimitsShared.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
        dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
        dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
        dataGridViewCellStyle2.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
        dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(15, 35, 38);
        dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
        dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
        dgvRateLimitsShared.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
        dgvRateLimitsShared.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        dgvRateLimitsShared.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { StatusShared, dataGridViewImageColumn2, AccountNameShared, IDColShared, dataGridViewTextBoxColumn6, LimitShared, UsedShared, QueuedShared });
        dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
        dataGridViewCellStyle3.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        dataGridViewCellStyle3.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
        dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(57, 56, 28);
        dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
        dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
        dgvRateLimitsShared.DefaultCellStyle = dataGridViewCellStyle3;
        dgvRateLimitsShared.Dock = System.Windows.Forms.DockStyle.Fill;
        dgvRateLimitsShared.EnableHeadersVisualStyles = false;
        dgvRateLimitsShared.GridColor = System.Drawing.Color.LightGray;
        dgvRateLimitsShared.Location = new System.Drawing.Point(0, 25);
        dgvRateLimitsShared.MultiSelect = false;
        dgvRateLimitsShared.Name = "dgvRateLimitsShared";
        dgvRateLimitsShared.ReadOnly = true;
        dgvRateLimitsShared.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
        dgvRateLimitsShared.RowHeadersVisible = false;
        dgvRateLimitsShared.RowHeadersWidth = 62;
        dataGridViewCellStyle4.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        dataGridViewCellStyle4.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
        dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.FromArgb(57, 56, 28);
        dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
        dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
        dgvRateLimitsShared.RowsDefaultCellStyle = dataGridViewCellStyle4;
        dgvRateLimitsShared.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
        dgvRateLimitsShared.RowTemplate.DefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
        dgvRateLimitsShared.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(57, 56, 28);
        dgvRateLimitsShared.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
        dgvRateLimitsShared.RowTemplate.Height = 30;
        dgvRateLimitsShared.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
        dgvRateLimitsShared.ShowCellToolTips = false;
        dgvRateLimitsShared.ShowEditingIcon = false;
        dgvRateLimitsShared.Size = new System.Drawing.Size(708, 176);
        dgvRateLimitsShared.TabIndex = 78;
        // 
        // StatusShared
        // 
        StatusShared.DataPropertyName = "RateLimitStatus";
        StatusShared.HeaderText = "";
        StatusShared.MinimumWidth = 8;
        StatusShared.Name = "StatusShared";
        StatusShared.ReadOnly = true;
        StatusShared.Width = 25;
        // 
        // dataGridViewImageColumn2
        // 
        dataGridViewImageColumn2.DataPropertyName = "ExchangeIcon";
        dataGridViewImageColumn2.HeaderText = "";
        dataGridViewImageColumn2.MinimumWidth = 8;
        dataGridViewImageColumn2.Name = "dataGridViewImageColumn2";
        dataGridViewImageColumn2.ReadOnly = true;
        dataGridViewImageColumn2.Width = 25;
        // 
        // AccountNameShared
        // 
        AccountNameShared.DataPropertyName = "AccountName";
        AccountNameShared.HeaderText = "Account Name";
        AccountNameShared.Name = "AccountNameShared";
        AccountNameShared.ReadOnly = true;
        AccountNameShared.Width = 120;
        // 
        // IDColShared
        // 
        IDColShared.DataPropertyName = "RequestorId";
        IDColShared.HeaderText = "ID";
        IDColShared.MinimumWidth = 8;
        IDColShared.Name = "IDColShared";
        IDColShared.ReadOnly = true;
        // 
        // dataGridViewTextBoxColumn6
        // 
        dataGridViewTextBoxColumn6.DataPropertyName = "Topic";
        dataGridViewTextBoxColumn6.HeaderText = "Topic";
        dataGridViewTextBoxColumn6.MinimumWidth = 8;
        dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
        dataGridViewTextBoxColumn6.ReadOnly = true;
        dataGridViewTextBoxColumn6.Width = 150;
        // 
        // LimitShared
        // 
        LimitShared.DataPropertyName = "Limit";
        LimitShared.HeaderText = "Limit";
        LimitShared.MinimumWidth = 8;
        LimitShared.Name = "LimitShared";
        LimitShared.ReadOnly = true;
        LimitShared.Width = 50;
        // 
        // UsedShared
        // 
        UsedShared.DataPropertyName = "Used";
        UsedShared.HeaderText = "Used";
        UsedShared.MinimumWidth = 8;
        UsedShared.Name = "UsedShared";
        UsedShared.ReadOnly = true;
        UsedShared.Width = 50;
        // 
        // QueuedShared
        // 
        QueuedShared.DataPropertyName = "NumberOfMessagesInQueue";
        QueuedShared.HeaderText = "Queued";
        QueuedShared.MinimumWidth = 8;
        QueuedShared.Name = "QueuedShared";
        QueuedShared.ReadOnly = true;
        QueuedShared.Width = 65;
        // 
        // dgvRateLimitsCaution
        // 
        dgvRateLimitsCaution.AllowDrop = true;
        dgvRateLimitsCaution.AllowUserToAddRows = false;
        dgvRateLimitsCaution.AllowUserToOrderColumns = true;
        dgvRateLimitsCaution.AllowUserToResizeRows = false;
        dataGridViewCellStyle5.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
        dgvRateLimitsCaution.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle5;
        dgvRateLimitsCaution.BackgroundColor = System.Drawing.Color.FromArgb(15, 35, 38);
        dgvRateLimitsCaution.BorderStyle = System.Windows.Forms.BorderStyle.None;
        dgvRateLimitsCaution.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
        dgvRateLimitsCaution.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
        dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle6.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
        dataGridViewCellStyle6.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
        dataGridViewCellStyle6.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
        dataGridViewCellStyle6.SelectionBackColor = System.Drawing.Color.FromArgb(15, 35, 38);
        dataGridViewCellStyle6.SelectionForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
        dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
        dgvRateLimitsCaution.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle6;
        dgvRateLimitsCaution.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        dgvRateLimitsCaution.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { StatusCaution, Column2, Column55, dataGridViewImageColumn1, IDColCaution, dataGridViewTextBoxColumn18, LimitCaution, UsedCaution, QueuedCaution, Column1 });
        dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle7.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
        dataGridViewCellStyle7.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        dataGridViewCellStyle7.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
        dataGridViewCellStyle7.SelectionBackColor = System.Drawing.Color.FromArgb(57, 56, 28);
        dataGridViewCellStyle7.SelectionForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
        dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
        dgvRateLimitsCaution.DefaultCellStyle = dataGridViewCellStyle7;
        dgvRateLimitsCaution.Dock = System.Windows.Forms.DockStyle.Fill;
        dgvRateLimitsCaution.EnableHeadersVisualStyles = false;
        dgvRateLimitsCaution.GridColor = System.Drawing.Color.LightGray;
        dgvRateLimitsCaution.Location = new System.Drawing.Point(0, 25);
        dgvRateLimitsCaution.MultiSelect = false;
        dgvRateLimitsCaution.Name = "dgvRateLimitsCaution";
        dgvRateLimitsCaution.ReadOnly = true;
        dgvRateLimitsCaution.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
        dgvRateLimitsCaution.RowHeadersVisible = false;
        dgvRateLimitsCaution.RowHeadersWidth = 62;
        dataGridViewCellStyle8.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        dataGridViewCellStyle8.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
        dataGridViewCellStyle8.SelectionBackColor = System.Drawing.Color.FromArgb(57, 56, 28);
        dataGridViewCellStyle8.SelectionForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
        dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
        dgvRateLimitsCaution.RowsDefaultCellStyle = dataGridViewCellStyle8;
        dgvRateLimitsCaution.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
        dgvRateLimitsCaution.RowTemplate.DefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
        dgvRateLimitsCaution.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(57, 56, 28);
        dgvRateLimitsCaution.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
        dgvRateLimitsCaution.RowTemplate.Height = 30;
        dgvRateLimitsCaution.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
        dgvRateLimitsCaution.ShowCellToolTips = false;
        dgvRateLimitsCaution.ShowEditingIcon = false;
        dgvRateLimitsCaution.Size = new System.Drawing.Size(708, 151);
        dgvRateLimitsCaution.TabIndex = 79;
        // 
        // StatusCaution
        // 
        StatusCaution.DataPropertyName = "RateLimitStatus";
        StatusCaution.HeaderText = "";
        StatusCaution.MinimumWidth = 8;
        StatusCaution.Name = "StatusCaution";
        StatusCaution.ReadOnly = true;
        StatusCaution.Width = 25;
        // 
        // Column2
        // 
        Column2.DataPropertyName = "TimeAgo";
        Column2.HeaderText = "Last Alert";
        Column2.Name = "Column2";
        Column2.ReadOnly = true;
        // 
        // Column55
        // 
        Column55.DataPropertyName = "AccountName";
        Column55.HeaderText = "Account Name";
        Column55.Name = "Column55";
        Column55.ReadOnly = true;
        Column55.Width = 120;
        // 
        // dataGridViewImageColumn1
        // 
        dataGridViewImageColumn1.DataPropertyName = "ExchangeIcon";
        dataGridViewImageColumn1.HeaderText = "";
        dataGridViewImageColumn1.MinimumWidth = 8;
        dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
        dataGridViewImageColumn1.ReadOnly = true;
        dataGridViewImageColumn1.Width = 25;
        // 
        // IDColCaution
        // 
        IDColCaution.DataPropertyName = "RequestorId";
        IDColCaution.HeaderText = "ID";
        IDColCaution.MinimumWidth = 8;
        IDColCaution.Name = "IDColCaution";
        IDColCaution.ReadOnly = true;
        // 
        // dataGridViewTextBoxColumn18
        // 
        dataGridViewTextBoxColumn18.DataPropertyName = "Topic";
        dataGridViewTextBoxColumn18.HeaderText = "Topic";
        dataGridViewTextBoxColumn18.MinimumWidth = 8;
        dataGridViewTextBoxColumn18.Name = "dataGridViewTextBoxColumn18";
        dataGridViewTextBoxColumn18.ReadOnly = true;
        dataGridViewTextBoxColumn18.Width = 150;
        // 
        // LimitCaution
        // 
        LimitCaution.DataPropertyName = "Limit";
        LimitCaution.HeaderText = "Limit";
        LimitCaution.MinimumWidth = 8;
        LimitCaution.Name = "LimitCaution";
        LimitCaution.ReadOnly = true;
        LimitCaution.Width = 50;
        // 
        // UsedCaution
        // 
        UsedCaution.DataPropertyName = "Used";
        UsedCaution.HeaderText = "Used";
        UsedCaution.MinimumWidth = 8;
        UsedCaution.Name = "UsedCaution";
        UsedCaution.ReadOnly = true;
        UsedCaution.Width = 50;
        // 
        // QueuedCaution
        // 
        QueuedCaution.DataPropertyName = "NumberOfMessagesInQueue";
        QueuedCaution.HeaderText = "Queued";
        QueuedCaution.MinimumWidth = 8;
        QueuedCaution.Name = "QueuedCaution";
        QueuedCaution.ReadOnly = true;
        QueuedCaution.Width = 65;
        // 
        // Column1
        // 
        Column1.DataPropertyName = "Shared";
        Column1.HeaderText = "Shared";
        Column1.MinimumWidth = 8;
        Column1.Name = "Column1";
        Column1.ReadOnly = true;
        Column1.Width = 50;
        // 
        // pnlHeaderCaution
        // 
        pnlHeaderCaution.Controls.Add(lblCaution);
        pnlHeaderCaution.Dock = System.Windows.Forms.DockStyle.Top;
        pnlHeaderCaution.Location = new System.Drawing.Point(0, 0);
        pnlHeaderCaution.Name = "pnlHeaderCaution";
        pnlHeaderCaution.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
        pnlHeaderCaution.Size = new System.Drawing.Size(708, 25);
        pnlHeaderCaution.TabIndex = 80;
        // 
        // lblCaution
        // 
        lblCaution.Dock = System.Windows.Forms.DockStyle.Top;
        lblCaution.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
        lblCaution.HideInPrivacyMode = false;
        lblCaution.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
        lblCaution.Location = new System.Drawing.Point(0, 4);
        lblCaution.Name = "lblCaution";
        lblCaution.PrivacyModeReplacementText = "***";
        lblCaution.Size = new System.Drawing.Size(708, 29);
        lblCaution.TabIndex = 1;
        lblCaution.Text = "Cautionary Rate Limits";
        lblCaution.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        lblCaution.WidgetLabelFontSize = 15F;
        // 
        // pnlHeaderShared
        // 
        pnlHeaderShared.Controls.Add(lblShared);
        pnlHeaderShared.Dock = System.Windows.Forms.DockStyle.Top;
        pnlHeaderShared.Location = new System.Drawing.Point(0, 0);
        pnlHeaderShared.Name = "pnlHeaderShared";
        pnlHeaderShared.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
        pnlHeaderShared.Size = new System.Drawing.Size(708, 25);
        pnlHeaderShared.TabIndex = 79;
        // 
        // lblShared
        // 
        lblShared.Dock = System.Windows.Forms.DockStyle.Fill;
        lblShared.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
        lblShared.HideInPrivacyMode = false;
        lblShared.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
        lblShared.Location = new System.Drawing.Point(0, 4);
        lblShared.Name = "lblShared";
        lblShared.PrivacyModeReplacementText = "***";
        lblShared.Size = new System.Drawing.Size(708, 21);
        lblShared.TabIndex = 1;
        lblShared.Text = "Shared Rate Limits";
        lblShared.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        lblShared.WidgetLabelFontSize = 15F;
        // 
        // dgvRateLimitsPrivate
        // 
        dgvRateLimitsPrivate.AllowDrop = true;
        dgvRateLimitsPrivate.AllowUserToAddRows = false;
        dgvRateLimitsPrivate.AllowUserToOrderColumns = true;
        dgvRateLimitsPrivate.AllowUserToResizeRows = false;
        dataGridViewCellStyle9.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
        dgvRateLimitsPrivate.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle9;
        dgvRateLimitsPrivate.BackgroundColor = System.Drawing.Color.FromArgb(15, 35, 38);
        dgvRateLimitsPrivate.BorderStyle = System.Windows.Forms.BorderStyle.None;
        dgvRateLimitsPrivate.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
        dgvRateLimitsPrivate.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
        dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle10.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
        dataGridViewCellStyle10.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
        dataGridViewCellStyle10.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
        dataGridViewCellStyle10.SelectionBackColor = System.Drawing.Color.FromArgb(15, 35, 38);
        dataGridViewCellStyle10.SelectionForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
        dataGridViewCellStyle10.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
        dgvRateLimitsPrivate.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle10;
        dgvRateLimitsPrivate.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        dgvRateLimitsPrivate.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { StatusPrivate, dataGridViewImageColumn3, AccountNamePrivate, IDColPrivate, dataGridViewTextBoxColumn8, LimitPrivate, UsedPrivate, QueuedPrivate });
        dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle11.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
        dataGridViewCellStyle11.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        dataGridViewCellStyle11.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
        dataGridViewCellStyle11.SelectionBackColor = System.Drawing.Color.FromArgb(57, 56, 28);
        dataGridViewCellStyle11.SelectionForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
        dataGridViewCellStyle11.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
        dgvRateLimitsPrivate.DefaultCellStyle = dataGridViewCellStyle11;
        dgvRateLimitsPrivate.Dock = System.Windows.Forms.DockStyle.Fill;
        dgvRateLimitsPrivate.EnableHeadersVisualStyles = false;
        dgvRateLimitsPrivate.GridColor = System.Drawing.Color.LightGray;
        dgvRateLimitsPrivate.Location = new System.Drawing.Point(0, 25);
        dgvRateLimitsPrivate.MultiSelect = false;
        dgvRateLimitsPrivate.Name = "dgvRateLimitsPrivate";
        dgvRateLimitsPrivate.ReadOnly = true;
        dgvRateLimitsPrivate.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
        dgvRateLimitsPrivate.RowHeadersVisible = false;
        dgvRateLimitsPrivate.RowHeadersWidth = 62;
        dataGridViewCellStyle12.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        dataGridViewCellStyle12.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
        dataGridViewCellStyle12.SelectionBackColor = System.Drawing.Color.FromArgb(57, 56, 28);
        dataGridViewCellStyle12.SelectionForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
        dataGridViewCellStyle12.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
        dgvRateLimitsPrivate.RowsDefaultCellStyle = dataGridViewCellStyle12;
        dgvRateLimitsPrivate.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
        dgvRateLimitsPrivate.RowTemplate.DefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
        dgvRateLimitsPrivate.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(57, 56, 28);
        dgvRateLimitsPrivate.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
        dgvRateLimitsPrivate.RowTemplate.Height = 30;
        dgvRateLimitsPrivate.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
        dgvRateLimitsPrivate.ShowCellToolTips = false;
        dgvRateLimitsPrivate.ShowEditingIcon = false;
        dgvRateLimitsPrivate.Size = new System.Drawing.Size(708, 565);
        dgvRateLimitsPrivate.TabIndex = 80;
        dgvRateLimitsPrivate.CellMouseDown += dgvRateLimitsPrivate_CellMouseDown;
        dgvRateLimitsPrivate.Sorted += dgvRateLimitsPrivate_Sorted;
        // 
        // StatusPrivate
        // 
        StatusPrivate.DataPropertyName = "RateLimitStatus";
        StatusPrivate.HeaderText = "";
        StatusPrivate.MinimumWidth = 8;
        StatusPrivate.Name = "StatusPrivate";
        StatusPrivate.ReadOnly = true;
        StatusPrivate.Width = 25;
        // 
        // dataGridViewImageColumn3
        // 
        dataGridViewImageColumn3.DataPropertyName = "ExchangeIcon";
        dataGridViewImageColumn3.HeaderText = "";
        dataGridViewImageColumn3.MinimumWidth = 8;
        dataGridViewImageColumn3.Name = "dataGridViewImageColumn3";
        dataGridViewImageColumn3.ReadOnly = true;
        dataGridViewImageColumn3.Width = 25;
        // 
        // AccountNamePrivate
        // 
        AccountNamePrivate.DataPropertyName = "AccountName";
        AccountNamePrivate.HeaderText = "Account Name";
        AccountNamePrivate.Name = "AccountNamePrivate";
        AccountNamePrivate.ReadOnly = true;
        AccountNamePrivate.Width = 120;
        // 
        // IDColPrivate
        // 
        IDColPrivate.DataPropertyName = "RequestorId";
        IDColPrivate.HeaderText = "ID";
        IDColPrivate.MinimumWidth = 8;
        IDColPrivate.Name = "IDColPrivate";
        IDColPrivate.ReadOnly = true;
        // 
        // dataGridViewTextBoxColumn8
        // 
        dataGridViewTextBoxColumn8.DataPropertyName = "Topic";
        dataGridViewTextBoxColumn8.HeaderText = "Topic";
        dataGridViewTextBoxColumn8.MinimumWidth = 8;
        dataGridViewTextBoxColumn8.Name = "dataGridViewTextBoxColumn8";
        dataGridViewTextBoxColumn8.ReadOnly = true;
        dataGridViewTextBoxColumn8.Width = 150;
        // 
        // LimitPrivate
        // 
        LimitPrivate.DataPropertyName = "Limit";
        LimitPrivate.HeaderText = "Limit";
        LimitPrivate.MinimumWidth = 8;
        LimitPrivate.Name = "LimitPrivate";
        LimitPrivate.ReadOnly = true;
        LimitPrivate.Width = 50;
        // 
        // UsedPrivate
        // 
        UsedPrivate.DataPropertyName = "Used";
        UsedPrivate.HeaderText = "Used";
        UsedPrivate.MinimumWidth = 8;
        UsedPrivate.Name = "UsedPrivate";
        UsedPrivate.ReadOnly = true;
        UsedPrivate.Width = 50;
        // 
        // QueuedPrivate
        // 
        QueuedPrivate.DataPropertyName = "NumberOfMessagesInQueue";
        QueuedPrivate.HeaderText = "Queued";
        QueuedPrivate.MinimumWidth = 8;
        QueuedPrivate.Name = "QueuedPrivate";
        QueuedPrivate.ReadOnly = true;
        QueuedPrivate.Width = 65;
        // 
        // pnlHeaderPrivate
        // 
        pnlHeaderPrivate.Controls.Add(lblPrivate);
        pnlHeaderPrivate.Dock = System.Windows.Forms.DockStyle.Top;
        pnlHeaderPrivate.Location = new System.Drawing.Point(0, 0);
        pnlHeaderPrivate.Name = "pnlHeaderPrivate";
        pnlHeaderPrivate.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
        pnlHeaderPrivate.Size = new System.Drawing.Size(708, 25);
        pnlHeaderPrivate.TabIndex = 81;
        // 
        // lblPrivate
        // 
        lblPrivate.Dock = System.Windows.Forms.DockStyle.Fill;
        lblPrivate.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
        lblPrivate.HideInPrivacyMode = false;
        lblPrivate.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
        lblPrivate.Location = new System.Drawing.Point(0, 4);
        lblPrivate.Name = "lblPrivate";
        lblPrivate.PrivacyModeReplacementText = "***";
        lblPrivate.Size = new System.Drawing.Size(708, 21);
        lblPrivate.TabIndex = 0;
        lblPrivate.Text = "Private Rate Limits";
        lblPrivate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        lblPrivate.WidgetLabelFontSize = 15F;
        // 
        // splitContainer1
        // 
        splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
        splitContainer1.Location = new System.Drawing.Point(1, 1);
        splitContainer1.Name = "splitContainer1";
        splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
        splitContainer1.Panel1.Controls.Add(dgvRateLimitsCaution);
        splitContainer1.Panel1.Controls.Add(pnlHeaderCaution);
        splitContainer1.Panel2.Controls.Add(splitContainer2);
        splitContainer1.Size = new System.Drawing.Size(708, 983);
        splitContainer1.SplitterDistance = 176;
        splitContainer1.SplitterWidth = 8;
        splitContainer1.TabIndex = 82;
        // 
        // splitContainer2
        // 
        splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
        splitContainer2.Location = new System.Drawing.Point(0, 0);
        splitContainer2.Name = "splitContainer2";
        splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
        splitContainer2.Panel1.Controls.Add(dgvRateLimitsShared);
        splitContainer2.Panel1.Controls.Add(pnlHeaderShared);
        splitContainer2.Panel2.Controls.Add(dgvRateLimitsPrivate);
        splitContainer2.Panel2.Controls.Add(pnlHeaderPrivate);
        splitContainer2.Size = new System.Drawing.Size(708, 799);
        splitContainer2.SplitterDistance = 201;
        splitContainer2.SplitterWidth = 8;
        splitContainer2.TabIndex = 0;
        // 
        // pnlHeader
        // 
        pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
        pnlHeader.Location = new System.Drawing.Point(8, 0);
        pnlHeader.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        pnlHeader.Name = "pnlHeader";
        pnlHeader.Size = new System.Drawing.Size(710, 20);
        pnlHeader.TabIndex = 2;
        // 
        // panel1
        // 
        panel1.Controls.Add(splitContainer1);
        panel1.Dock = System.Windows.Forms.DockStyle.Fill;
        panel1.Location = new System.Drawing.Point(8, 20);
        panel1.Margin = new System.Windows.Forms.Padding(0);
        panel1.Name = "panel1";
        panel1.Padding = new System.Windows.Forms.Padding(1);
        panel1.Size = new System.Drawing.Size(710, 985);
        panel1.TabIndex = 83;
        // 
        // ucRateLimits
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        Controls.Add(panel1);
        Controls.Add(pnlHeader);
        Name = "ucRateLimits";
        Padding = new System.Windows.Forms.Padding(8, 0, 4, 0);
        Size = new System.Drawing.Size(722, 1005);
        Load += ucRateLimits_Load;
        ((System.ComponentModel.ISupportInitialize)dgvRateLimitsShared).EndInit();
        ((System.ComponentModel.ISupportInitialize)dgvRateLimitsCaution).EndInit();
        pnlHeaderCaution.ResumeLayout(false);
        pnlHeaderShared.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)dgvRateLimitsPrivate).EndInit();
        pnlHeaderPrivate.ResumeLayout(false);
        splitContainer1.Panel1.ResumeLayout(false);
        splitContainer1.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)splitContainer1).EndInit();
        splitContainer1.ResumeLayout(false);
        splitContainer2.Panel1.ResumeLayout(false);
        splitContainer2.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)splitContainer2).EndInit();
        splitContainer2.ResumeLayout(false);
        panel1.ResumeLayout(false);
        ResumeLayout(false);
    }

    private System.Windows.Forms.Panel pnlHeaderAccount;
    private System.Windows.Forms.Panel pnlLoading;
    private System.Windows.Forms.Label lblLoadingData;
    private System.Windows.Forms.DataGridViewTextBoxColumn dgvColPrivateLimit;
    private System.Windows.Forms.DataGridViewTextBoxColumn dgvColPrivateUsed;
    private System.Windows.Forms.Label lblCritical;
    private System.Windows.Forms.DataGridViewTextBoxColumn Column5;
    private Sandwich.CustomControls.SortableBindingList.swSortableDGV dgvRateLimitsShared;
    private Sandwich.CustomControls.SortableBindingList.swSortableDGV dgvRateLimitsCaution;
    private Sandwich.CustomControls.SortableBindingList.swSortableDGV dgvRateLimitsPrivate;
    private Sandwich.CustomControls.swLabel swLabel1;
    private Sandwich.CustomControls.swLabel swLabel2;
    private Sandwich.CustomControls.swLabel lblPrivate;
    private Sandwich.CustomControls.swLabel lblCaution;
    private Sandwich.CustomControls.swLabel lblShared;
    private System.Windows.Forms.Panel pnlHeaderShared;
    private System.Windows.Forms.Panel pnlHeaderPrivate;
    private System.Windows.Forms.Panel pnlHeaderCaution;
    private System.Windows.Forms.SplitContainer splitContainer1;
    private System.Windows.Forms.SplitContainer splitContainer2;
    private System.Windows.Forms.Panel pnlHeader;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn9;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn10;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn13;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn19;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn20;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn21;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn11;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn12;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn23;
    private System.Windows.Forms.DataGridViewTextBoxColumn StatusShared;
    private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn2;
    private System.Windows.Forms.DataGridViewTextBoxColumn AccountNameShared;
    private System.Windows.Forms.DataGridViewTextBoxColumn IDColShared;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
    private System.Windows.Forms.DataGridViewTextBoxColumn LimitShared;
    private System.Windows.Forms.DataGridViewTextBoxColumn UsedShared;
    private System.Windows.Forms.DataGridViewTextBoxColumn QueuedShared;
    private System.Windows.Forms.DataGridViewTextBoxColumn StatusCaution;
    private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
    private System.Windows.Forms.DataGridViewTextBoxColumn Column55;
    private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn1;
    private System.Windows.Forms.DataGridViewTextBoxColumn IDColCaution;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn18;
    private System.Windows.Forms.DataGridViewTextBoxColumn LimitCaution;
    private System.Windows.Forms.DataGridViewTextBoxColumn UsedCaution;
    private System.Windows.Forms.DataGridViewTextBoxColumn QueuedCaution;
    private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
    private System.Windows.Forms.DataGridViewTextBoxColumn StatusPrivate;
    private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn3;
    private System.Windows.Forms.DataGridViewTextBoxColumn AccountNamePrivate;
    private System.Windows.Forms.DataGridViewTextBoxColumn IDColPrivate;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
    private System.Windows.Forms.DataGridViewTextBoxColumn LimitPrivate;
    private System.Windows.Forms.DataGridViewTextBoxColumn UsedPrivate;
    private System.Windows.Forms.DataGridViewTextBoxColumn QueuedPrivate;
}
