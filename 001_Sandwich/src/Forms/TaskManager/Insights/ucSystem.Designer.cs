namespace Sandwich.Forms.TaskManager.Insights
{
    partial class ucSystem
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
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
            this.dgvMemory = new Sandwich.CustomControls.SortableBindingList.swSortableDGV();
            this.colStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSparkLines = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pnlDGV = new System.Windows.Forms.Panel();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.lblStatus = new Sandwich.CustomControls.swLabel();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMemory)).BeginInit();
            this.pnlDGV.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvMemory
            // 
            this.dgvMemory.AllowDrop = true;
            this.dgvMemory.AllowUserToAddRows = false;
            this.dgvMemory.AllowUserToDeleteRows = false;
            this.dgvMemory.AllowUserToOrderColumns = true;
            this.dgvMemory.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
            this.dgvMemory.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvMemory.BackgroundColor = System.Drawing.Color.FromArgb(15, 35, 38);
            this.dgvMemory.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvMemory.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgvMemory.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(15, 35, 38);
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvMemory.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dgvMemory.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvMemory.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colStatus,
            this.Column4,
            this.Column5,
            this.colSparkLines,
            this.Column7,
            this.Column3,
            this.Column1,
            this.Column2});
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(57, 56, 28);
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvMemory.DefaultCellStyle = dataGridViewCellStyle3;
            this.dgvMemory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvMemory.EnableHeadersVisualStyles = false;
            this.dgvMemory.GridColor = System.Drawing.Color.LightGray;
            this.dgvMemory.Location = new System.Drawing.Point(1, 1);
            this.dgvMemory.Margin = new System.Windows.Forms.Padding(0);
            this.dgvMemory.MultiSelect = false;
            this.dgvMemory.Name = "dgvMemory";
            this.dgvMemory.ReadOnly = true;
            this.dgvMemory.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgvMemory.RowHeadersVisible = false;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            dataGridViewCellStyle4.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.FromArgb(57, 56, 28);
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvMemory.RowsDefaultCellStyle = dataGridViewCellStyle4;
            this.dgvMemory.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
            this.dgvMemory.RowTemplate.DefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.dgvMemory.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(57, 56, 28);
            this.dgvMemory.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.dgvMemory.RowTemplate.Height = 30;
            this.dgvMemory.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvMemory.ShowCellToolTips = false;
            this.dgvMemory.ShowEditingIcon = false;
            this.dgvMemory.Size = new System.Drawing.Size(1055, 539);
            this.dgvMemory.TabIndex = 81;
            this.dgvMemory.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvMemory_CellMouseDown);
            this.dgvMemory.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.OnDgvMemoryCellPaint);
            this.dgvMemory.Sorted += new System.EventHandler(this.dgvMemory_Sorted);
            // 
            // colStatus
            // 
            this.colStatus.DataPropertyName = "PerformanceStatus";
            this.colStatus.HeaderText = "";
            this.colStatus.Name = "colStatus";
            this.colStatus.ReadOnly = true;
            this.colStatus.Width = 25;
            // 
            // Column4
            // 
            this.Column4.DataPropertyName = "PerformanceMetric";
            this.Column4.HeaderText = "Metric";
            this.Column4.Name = "Column4";
            this.Column4.ReadOnly = true;
            this.Column4.Width = 350;
            // 
            // Column5
            // 
            this.Column5.DataPropertyName = "TimeReceived";
            this.Column5.HeaderText = "Time UTC";
            this.Column5.Name = "Column5";
            this.Column5.ReadOnly = true;
            // 
            // colSparkLines
            // 
            this.colSparkLines.HeaderText = "Sparkline";
            this.colSparkLines.Name = "colSparkLines";
            this.colSparkLines.ReadOnly = true;
            this.colSparkLines.Width = 170;
            // 
            // Column7
            // 
            this.Column7.DataPropertyName = "LastValue";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle5.Padding = new System.Windows.Forms.Padding(0, 0, 30, 0);
            this.Column7.DefaultCellStyle = dataGridViewCellStyle5;
            this.Column7.HeaderText = "Last Value";
            this.Column7.Name = "Column7";
            this.Column7.ReadOnly = true;
            this.Column7.Width = 80;
            // 
            // Column3
            // 
            this.Column3.DataPropertyName = "AvgValue";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle6.Padding = new System.Windows.Forms.Padding(0, 0, 30, 0);
            this.Column3.DefaultCellStyle = dataGridViewCellStyle6;
            this.Column3.HeaderText = "Average Value";
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            this.Column3.Width = 120;
            // 
            // Column1
            // 
            this.Column1.DataPropertyName = "MaxValue";
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle7.Padding = new System.Windows.Forms.Padding(0, 0, 30, 0);
            this.Column1.DefaultCellStyle = dataGridViewCellStyle7;
            this.Column1.HeaderText = "Max Value";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.Width = 80;
            // 
            // Column2
            // 
            this.Column2.DataPropertyName = "MinValue";
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle8.Padding = new System.Windows.Forms.Padding(0, 0, 30, 0);
            this.Column2.DefaultCellStyle = dataGridViewCellStyle8;
            this.Column2.HeaderText = "Min Value";
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            this.Column2.Width = 80;
            // 
            // pnlDGV
            // 
            this.pnlDGV.Controls.Add(this.dgvMemory);
            this.pnlDGV.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDGV.Location = new System.Drawing.Point(8, 20);
            this.pnlDGV.Margin = new System.Windows.Forms.Padding(0);
            this.pnlDGV.Name = "pnlDGV";
            this.pnlDGV.Padding = new System.Windows.Forms.Padding(1);
            this.pnlDGV.Size = new System.Drawing.Size(1057, 541);
            this.pnlDGV.TabIndex = 83;
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.lblStatus);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeader.Location = new System.Drawing.Point(8, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(1057, 20);
            this.pnlHeader.TabIndex = 84;
            // 
            // lblStatus
            // 
            this.lblStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblStatus.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblStatus.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblStatus.HideInPrivacyMode = false;
            this.lblStatus.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblStatus.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblStatus.Location = new System.Drawing.Point(0, 0);
            this.lblStatus.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
            this.lblStatus.PrivacyModeReplacementText = "***";
            this.lblStatus.Size = new System.Drawing.Size(1057, 20);
            this.lblStatus.TabIndex = 26;
            this.lblStatus.Text = "System";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblStatus.WidgetLabelFontSize = 15F;
            this.lblStatus.Paint += new System.Windows.Forms.PaintEventHandler(this.PaintlblStatus);
            // 
            // ucSystem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlDGV);
            this.Controls.Add(this.pnlHeader);
            this.Name = "ucSystem";
            this.Padding = new System.Windows.Forms.Padding(8, 0, 4, 0);
            this.Size = new System.Drawing.Size(1069, 561);
            this.Load += new System.EventHandler(this.ucSystem_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvMemory)).EndInit();
            this.pnlDGV.ResumeLayout(false);
            this.pnlHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Sandwich.CustomControls.swTextBox textBox1;
        private Sandwich.CustomControls.swButton swButton1;
        private Sandwich.CustomControls.SortableBindingList.swSortableDGV dgvMemory;
        private System.Windows.Forms.Panel pnlDGV;
        private System.Windows.Forms.Panel pnlHeader;
        private CustomControls.swLabel lblStatus;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStatus;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column5;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSparkLines;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column7;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
    }
}
