namespace Sandwich.PortfolioManager.Forms.Automation
{
    partial class ucAutomationFeedback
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
            System.Windows.Forms.DataGridViewCellStyle columnHeadersStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle defaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle rowHeadersStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.swLogFilters = new UI_Prototypes.swGroupedCheckListBox();
            this.pnlFilters = new System.Windows.Forms.Panel();
            this.swLabel1 = new Sandwich.CustomControls.swLabel();
            this.dgvLog = new System.Windows.Forms.DataGridView();
            this.TimeUTC = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Level = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Message = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.ucAutomationHeader1 = new ucAutomationHeader();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.pnlFilters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvLog)).BeginInit();
            this.pnlHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // swLogFilters
            // 
            this.swLogFilters.AutoScroll = true;
            this.swLogFilters.CategoryItemHeight = 25;
            this.swLogFilters.CollapseSingleItemCategories = false;
            this.swLogFilters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swLogFilters.ExpandSingleCategory = false;
            this.swLogFilters.HideSeparaterLineForLastItem = true;
            this.swLogFilters.IndentSubItems = true;
            this.swLogFilters.LineLeftPadding = 0;
            this.swLogFilters.LineRightPadding = 0;
            this.swLogFilters.Location = new System.Drawing.Point(10, 28);
            this.swLogFilters.MoveCheckedItemsToTop = false;
            this.swLogFilters.Name = "swLogFilters";
            this.swLogFilters.ShowSeparatorLine = false;
            this.swLogFilters.Size = new System.Drawing.Size(185, 474);
            this.swLogFilters.SubItemHeight = 25;
            this.swLogFilters.SubItemIndent = 15;
            this.swLogFilters.TabIndex = 0;
            this.swLogFilters.FilterListChanged += new System.EventHandler(this.swFilters_FilterListChanged);
            // 
            // pnlFilters
            // 
            this.pnlFilters.Controls.Add(this.swLogFilters);
            this.pnlFilters.Controls.Add(this.swLabel1);
            this.pnlFilters.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlFilters.Location = new System.Drawing.Point(0, 46);
            this.pnlFilters.Name = "pnlFilters";
            this.pnlFilters.Padding = new System.Windows.Forms.Padding(10, 5, 5, 0);
            this.pnlFilters.Size = new System.Drawing.Size(200, 502);
            this.pnlFilters.TabIndex = 1;
            // 
            // swLabel1
            // 
            this.swLabel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.swLabel1.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.swLabel1.HideInPrivacyMode = false;
            this.swLabel1.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel1.Location = new System.Drawing.Point(10, 5);
            this.swLabel1.Name = "swLabel1";
            this.swLabel1.PrivacyModeReplacementText = "***";
            this.swLabel1.Size = new System.Drawing.Size(185, 23);
            this.swLabel1.TabIndex = 2;
            this.swLabel1.Text = "FILTERS";
            this.swLabel1.WidgetLabelFontSize = 15F;
            // 
            // dgvLog
            // 
            columnHeadersStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            columnHeadersStyle.BackColor = System.Drawing.SystemColors.Control;
            columnHeadersStyle.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            columnHeadersStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            columnHeadersStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            columnHeadersStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            columnHeadersStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvLog.ColumnHeadersDefaultCellStyle = columnHeadersStyle;
            this.dgvLog.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvLog.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.TimeUTC,
            this.Level,
            this.Message});
            defaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
            defaultCellStyle.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            defaultCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
            defaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            defaultCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            defaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvLog.DefaultCellStyle = defaultCellStyle;
            this.dgvLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvLog.Location = new System.Drawing.Point(204, 46);
            this.dgvLog.Name = "dgvLog";
            rowHeadersStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            rowHeadersStyle.BackColor = System.Drawing.SystemColors.Control;
            rowHeadersStyle.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            rowHeadersStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            rowHeadersStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            rowHeadersStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            rowHeadersStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvLog.RowHeadersDefaultCellStyle = rowHeadersStyle;
            this.dgvLog.RowTemplate.Height = 25;
            this.dgvLog.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvLog.Size = new System.Drawing.Size(400, 502);
            this.dgvLog.TabIndex = 6;
            this.dgvLog.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvLog_CellMouseDoubleClick);
            // 
            // TimeUTC
            // 
            this.TimeUTC.DataPropertyName = "LogEntryUtc";
            this.TimeUTC.HeaderText = "Time UTC";
            this.TimeUTC.Name = "TimeUTC";
            this.TimeUTC.Width = 120;
            // 
            // Level
            // 
            this.Level.DataPropertyName = "LogLevel";
            this.Level.HeaderText = "Level";
            this.Level.Name = "Level";
            // 
            // Message
            // 
            this.Message.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Message.DataPropertyName = "Message";
            this.Message.HeaderText = "Message";
            this.Message.Name = "Message";
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.ucAutomationHeader1);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
            this.pnlHeader.Size = new System.Drawing.Size(604, 46);
            this.pnlHeader.TabIndex = 7;
            // 
            // ucAutomationHeader1
            // 
            this.ucAutomationHeader1.AutomationDescription = "";
            this.ucAutomationHeader1.AutomationName = "";
            this.ucAutomationHeader1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucAutomationHeader1.Enabled = false;
            this.ucAutomationHeader1.Location = new System.Drawing.Point(0, 0);
            this.ucAutomationHeader1.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
            this.ucAutomationHeader1.Name = "ucAutomationHeader1";
            this.ucAutomationHeader1.Size = new System.Drawing.Size(604, 42);
            this.ucAutomationHeader1.TabIndex = 8;
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(200, 46);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(4, 502);
            this.splitter1.TabIndex = 8;
            this.splitter1.TabStop = false;
            // 
            // ucAutomationFeedback
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgvLog);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.pnlFilters);
            this.Controls.Add(this.pnlHeader);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Name = "ucAutomationFeedback";
            this.Size = new System.Drawing.Size(604, 548);
            this.pnlFilters.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvLog)).EndInit();
            this.pnlHeader.ResumeLayout(false);
            this.ResumeLayout(false);
        }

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
