namespace Sandwich.PortfolioManager.Forms.Automation
{
    partial class ucAutomationFeedback
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            swLogFilters = new UI_Prototypes.swGroupedCheckListBox();
            pnlFilters = new System.Windows.Forms.Panel();
            swLabel1 = new Sandwich.CustomControls.swLabel();
            dgvLog = new System.Windows.Forms.DataGridView();
            TimeUTC = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Level = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Message = new System.Windows.Forms.DataGridViewTextBoxColumn();
            pnlHeader = new System.Windows.Forms.Panel();
            ucAutomationHeader1 = new ucAutomationHeader();
            splitter1 = new System.Windows.Forms.Splitter();
            pnlFilters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvLog).BeginInit();
            pnlHeader.SuspendLayout();
            SuspendLayout();
            // 
            // swLogFilters
            // 
            swLogFilters.AutoScroll = true;
            swLogFilters.CategoryItemHeight = 25;
            swLogFilters.CollapseSingleItemCategories = false;
            swLogFilters.Dock = System.Windows.Forms.DockStyle.Fill;
            swLogFilters.ExpandSingleCategory = false;
            swLogFilters.HideSeparaterLineForLastItem = true;
            swLogFilters.IndentSubItems = true;
            swLogFilters.LineLeftPadding = 0;
            swLogFilters.LineRightPadding = 0;
            swLogFilters.Location = new System.Drawing.Point(10, 28);
            swLogFilters.MoveCheckedItemsToTop = false;
            swLogFilters.Name = "swLogFilters";
            swLogFilters.ShowSeparatorLine = false;
            swLogFilters.Size = new System.Drawing.Size(185, 474);
            swLogFilters.SubItemHeight = 25;
            swLogFilters.SubItemIndent = 15;
            swLogFilters.TabIndex = 0;
            swLogFilters.FilterListChanged += swFilters_FilterListChanged;
            // 
            // pnlFilters
            // 
            pnlFilters.Controls.Add(swLogFilters);
            pnlFilters.Controls.Add(swLabel1);
            pnlFilters.Dock = System.Windows.Forms.DockStyle.Left;
            pnlFilters.Location = new System.Drawing.Point(0, 46);
            pnlFilters.Name = "pnlFilters";
            pnlFilters.Padding = new System.Windows.Forms.Padding(10, 5, 5, 0);
            pnlFilters.Size = new System.Drawing.Size(200, 502);
            pnlFilters.TabIndex = 1;
            // 
            // swLabel1
            // 
            swLabel1.Dock = System.Windows.Forms.DockStyle.Top;
            swLabel1.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            swLabel1.HideInPrivacyMode = false;
            swLabel1.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            swLabel1.Location = new System.Drawing.Point(10, 5);
            swLabel1.Name = "swLabel1";
            swLabel1.PrivacyModeReplacementText = "***";
            swLabel1.Size = new System.Drawing.Size(185, 23);
            swLabel1.TabIndex = 2;
            swLabel1.Text = "FILTERS";
            swLabel1.WidgetLabelFontSize = 15F;
            // 
            // dgvLog
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dgvLog.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dgvLog.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvLog.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { TimeUTC, Level, Message });
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            dgvLog.DefaultCellStyle = dataGridViewCellStyle2;
            dgvLog.Dock = System.Windows.Forms.DockStyle.Fill;
            dgvLog.Location = new System.Drawing.Point(204, 46);
            dgvLog.Name = "dgvLog";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dgvLog.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            dgvLog.RowTemplate.Height = 25;
            dgvLog.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dgvLog.Size = new System.Drawing.Size(400, 502);
            dgvLog.TabIndex = 6;
            dgvLog.CellMouseDoubleClick += dgvLog_CellMouseDoubleClick;
            // 
            // TimeUTC
            // 
            TimeUTC.DataPropertyName = "LogEntryUtc";
            TimeUTC.HeaderText = "Time UTC";
            TimeUTC.Name = "TimeUTC";
            TimeUTC.Width = 120;
            // 
            // Level
            // 
            Level.DataPropertyName = "LogLevel";
            Level.HeaderText = "Level";
            Level.Name = "Level";
            // 
            // Message
            // 
            Message.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            Message.DataPropertyName = "Message";
            Message.HeaderText = "Message";
            Message.Name = "Message";
            // 
            // pnlHeader
            // 
            pnlHeader.Controls.Add(ucAutomationHeader1);
            pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            pnlHeader.Location = new System.Drawing.Point(0, 0);
            pnlHeader.Name = "pnlHeader";
            pnlHeader.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
            pnlHeader.Size = new System.Drawing.Size(604, 46);
            pnlHeader.TabIndex = 7;
            // 
            // ucAutomationHeader1
            // 
            ucAutomationHeader1.AutomationDescription = "";
            ucAutomationHeader1.AutomationName = "";
            ucAutomationHeader1.Dock = System.Windows.Forms.DockStyle.Fill;
            ucAutomationHeader1.Enabled = false;
            ucAutomationHeader1.Location = new System.Drawing.Point(0, 0);
            ucAutomationHeader1.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
            ucAutomationHeader1.Name = "ucAutomationHeader1";
            ucAutomationHeader1.Size = new System.Drawing.Size(604, 42);
            ucAutomationHeader1.TabIndex = 8;
            // 
            // splitter1
            // 
            splitter1.Location = new System.Drawing.Point(200, 46);
            splitter1.Name = "splitter1";
            splitter1.Size = new System.Drawing.Size(4, 502);
            splitter1.TabIndex = 8;
            splitter1.TabStop = false;
            // 
            // ucAutomationFeedback
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(dgvLog);
            Controls.Add(splitter1);
            Controls.Add(pnlFilters);
            Controls.Add(pnlHeader);
            Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            Name = "ucAutomationFeedback";
            Size = new System.Drawing.Size(604, 548);
            pnlFilters.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvLog).EndInit();
            pnlHeader.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private UI_Prototypes.swGroupedCheckListBox swLogFilters;
        private System.Windows.Forms.Panel pnlFilters;
        private System.Windows.Forms.DataGridView dgvLog;
        private System.Windows.Forms.DataGridViewTextBoxColumn TimeUTC;
        private System.Windows.Forms.DataGridViewTextBoxColumn Level;
        private System.Windows.Forms.DataGridViewTextBoxColumn Message;
        private System.Windows.Forms.Panel pnlHeader;
        private ucAutomationHeader ucAutomationHeader1;
        private Sandwich.CustomControls.swLabel swLabel1;
        private System.Windows.Forms.Splitter splitter1;
    }
}
