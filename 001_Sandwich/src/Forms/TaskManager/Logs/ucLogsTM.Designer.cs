namespace Sandwich.Forms.TaskManager.Logs
{
    partial class ucLogsTM
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            dgvLog = new DataGridView();
            TimeColumn = new DataGridViewTextBoxColumn();
            MessageColumn = new DataGridViewTextBoxColumn();
            pnlHeader = new Panel();
            swLabel1 = new CustomControls.swLabel();
            panel2 = new Panel();
            ((System.ComponentModel.ISupportInitialize)dgvLog).BeginInit();
            pnlHeader.SuspendLayout();
            panel2.SuspendLayout();
            SuspendLayout();
            // 
            // dgvLog
            // 
            dgvLog.AllowUserToAddRows = false;
            dgvLog.AllowUserToResizeRows = false;
            dgvLog.BackgroundColor = SystemColors.Window;
            dgvLog.CellBorderStyle = DataGridViewCellBorderStyle.None;
            dgvLog.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvLog.Columns.AddRange(new DataGridViewColumn[] { TimeColumn, MessageColumn });
            dgvLog.Dock = DockStyle.Fill;
            dgvLog.Location = new Point(1, 1);
            dgvLog.Margin = new Padding(4, 3, 4, 3);
            dgvLog.Name = "dgvLog";
            dgvLog.ReadOnly = true;
            dgvLog.RowHeadersVisible = false;
            dgvLog.RowTemplate.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dgvLog.RowTemplate.Height = 20;
            dgvLog.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvLog.Size = new Size(647, 430);
            dgvLog.TabIndex = 64;
            dgvLog.CellContentDoubleClick += dgvLog_CellDoubleClick;
            // 
            // TimeColumn
            // 
            TimeColumn.HeaderText = "TimeStamp";
            TimeColumn.Name = "TimeColumn";
            TimeColumn.ReadOnly = true;
            // 
            // MessageColumn
            // 
            MessageColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            MessageColumn.HeaderText = "Message";
            MessageColumn.Name = "MessageColumn";
            MessageColumn.ReadOnly = true;
            // 
            // pnlHeader
            // 
            pnlHeader.Controls.Add(swLabel1);
            pnlHeader.Dock = DockStyle.Top;
            pnlHeader.Location = new Point(4, 4);
            pnlHeader.Name = "pnlHeader";
            pnlHeader.Size = new Size(649, 20);
            pnlHeader.TabIndex = 65;
            // 
            // swLabel1
            // 
            swLabel1.Dock = DockStyle.Fill;
            swLabel1.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            swLabel1.HideInPrivacyMode = false;
            swLabel1.LabelType = CustomControls.swLabel.Type.PlainText;
            swLabel1.Location = new Point(0, 0);
            swLabel1.Name = "swLabel1";
            swLabel1.PrivacyModeReplacementText = "***";
            swLabel1.Size = new Size(649, 20);
            swLabel1.TabIndex = 0;
            swLabel1.Text = "App Logs";
            swLabel1.TextAlign = ContentAlignment.MiddleCenter;
            swLabel1.WidgetLabelFontSize = 15F;
            // 
            // panel2
            // 
            panel2.Controls.Add(dgvLog);
            panel2.Dock = DockStyle.Fill;
            panel2.Location = new Point(4, 24);
            panel2.Name = "panel2";
            panel2.Padding = new Padding(1);
            panel2.Size = new Size(649, 432);
            panel2.TabIndex = 66;
            // 
            // ucLogsTM
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panel2);
            Controls.Add(pnlHeader);
            Name = "ucLogsTM";
            Padding = new Padding(4);
            Size = new Size(657, 460);
            Load += ucLogsTM_Load;
            ((System.ComponentModel.ISupportInitialize)dgvLog).EndInit();
            pnlHeader.ResumeLayout(false);
            panel2.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private DataGridView dgvLog;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn17;
        private Panel pnlHeader;
        private CustomControls.swLabel swLabel1;
        private Panel panel2;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn TimeColumn;
        private DataGridViewTextBoxColumn MessageColumn;
        private Panel panel1;
        private CustomControls.swFormFooter ucFooter;
    }
}
