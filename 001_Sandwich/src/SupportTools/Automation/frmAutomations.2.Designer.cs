namespace Sandwich.SupportTools.Automation {
    partial class frmAutomations {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            pgActions = new System.Windows.Forms.PropertyGrid();
            pgTriggers = new System.Windows.Forms.PropertyGrid();
            pnlProperties = new System.Windows.Forms.Panel();
            pgNotifications = new System.Windows.Forms.PropertyGrid();
            cmbNotifications = new System.Windows.Forms.ComboBox();
            lblNotifications = new System.Windows.Forms.Label();
            splitActionsNotifications = new System.Windows.Forms.Splitter();
            cmbActions = new System.Windows.Forms.ComboBox();
            lblActions = new System.Windows.Forms.Label();
            splitTriggersActions = new System.Windows.Forms.Splitter();
            cmbTriggers = new System.Windows.Forms.ComboBox();
            lblTriggers = new System.Windows.Forms.Label();
            splitMainModelTriggers = new System.Windows.Forms.Splitter();
            pgMainModel = new System.Windows.Forms.PropertyGrid();
            splitMainWorkerTriggers = new System.Windows.Forms.Splitter();
            pgMainWorker = new System.Windows.Forms.PropertyGrid();
            listBox1 = new System.Windows.Forms.ListBox();
            splitAutomationsProperties = new System.Windows.Forms.Splitter();
            splitContainer1 = new System.Windows.Forms.SplitContainer();
            generalConditionChart1 = new Sandwich.PortfolioManager.Forms.Automation.Charting.GeneralConditionChart();
            pnlProperties.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            SuspendLayout();
            // 
            // pgActions
            // 
            pgActions.Dock = System.Windows.Forms.DockStyle.Top;
            pgActions.HelpVisible = false;
            pgActions.Location = new System.Drawing.Point(0, 597);
            pgActions.Name = "pgActions";
            pgActions.Size = new System.Drawing.Size(540, 177);
            pgActions.TabIndex = 0;
            pgActions.ToolbarVisible = false;
            // 
            // pgTriggers
            // 
            pgTriggers.Dock = System.Windows.Forms.DockStyle.Top;
            pgTriggers.HelpVisible = false;
            pgTriggers.Location = new System.Drawing.Point(0, 374);
            pgTriggers.Name = "pgTriggers";
            pgTriggers.Size = new System.Drawing.Size(540, 173);
            pgTriggers.TabIndex = 1;
            pgTriggers.ToolbarVisible = false;
            // 
            // pnlProperties
            // 
            pnlProperties.Controls.Add(pgNotifications);
            pnlProperties.Controls.Add(cmbNotifications);
            pnlProperties.Controls.Add(lblNotifications);
            pnlProperties.Controls.Add(splitActionsNotifications);
            pnlProperties.Controls.Add(pgActions);
            pnlProperties.Controls.Add(cmbActions);
            pnlProperties.Controls.Add(lblActions);
            pnlProperties.Controls.Add(splitTriggersActions);
            pnlProperties.Controls.Add(pgTriggers);
            pnlProperties.Controls.Add(cmbTriggers);
            pnlProperties.Controls.Add(lblTriggers);
            pnlProperties.Controls.Add(splitMainModelTriggers);
            pnlProperties.Controls.Add(pgMainModel);
            pnlProperties.Controls.Add(splitMainWorkerTriggers);
            pnlProperties.Controls.Add(pgMainWorker);
            pnlProperties.Dock = System.Windows.Forms.DockStyle.Right;
            pnlProperties.Location = new System.Drawing.Point(487, 0);
            pnlProperties.Name = "pnlProperties";
            pnlProperties.Size = new System.Drawing.Size(540, 721);
            pnlProperties.TabIndex = 2;
            // 
            // pgNotifications
            // 
            pgNotifications.Dock = System.Windows.Forms.DockStyle.Top;
            pgNotifications.HelpVisible = false;
            pgNotifications.Location = new System.Drawing.Point(0, 824);
            pgNotifications.Name = "pgNotifications";
            pgNotifications.Size = new System.Drawing.Size(540, 156);
            pgNotifications.TabIndex = 4;
            pgNotifications.ToolbarVisible = false;
            // 
            // cmbNotifications
            // 
            cmbNotifications.Dock = System.Windows.Forms.DockStyle.Top;
            cmbNotifications.FormattingEnabled = true;
            cmbNotifications.Location = new System.Drawing.Point(0, 801);
            cmbNotifications.Name = "cmbNotifications";
            cmbNotifications.Size = new System.Drawing.Size(540, 23);
            cmbNotifications.TabIndex = 10;
            cmbNotifications.SelectedIndexChanged += cmbNotifications_SelectedIndexChanged;
            // 
            // lblNotifications
            // 
            lblNotifications.AutoSize = true;
            lblNotifications.Dock = System.Windows.Forms.DockStyle.Top;
            lblNotifications.Location = new System.Drawing.Point(0, 786);
            lblNotifications.Name = "lblNotifications";
            lblNotifications.Size = new System.Drawing.Size(75, 15);
            lblNotifications.TabIndex = 5;
            lblNotifications.Text = "Notifications";
            // 
            // splitActionsNotifications
            // 
            splitActionsNotifications.Dock = System.Windows.Forms.DockStyle.Top;
            splitActionsNotifications.Location = new System.Drawing.Point(0, 774);
            splitActionsNotifications.Name = "splitActionsNotifications";
            splitActionsNotifications.Size = new System.Drawing.Size(540, 12);
            splitActionsNotifications.TabIndex = 7;
            splitActionsNotifications.TabStop = false;
            // 
            // cmbActions
            // 
            cmbActions.Dock = System.Windows.Forms.DockStyle.Top;
            cmbActions.FormattingEnabled = true;
            cmbActions.Location = new System.Drawing.Point(0, 574);
            cmbActions.Name = "cmbActions";
            cmbActions.Size = new System.Drawing.Size(540, 23);
            cmbActions.TabIndex = 9;
            cmbActions.SelectedIndexChanged += cmbActions_SelectedIndexChanged;
            // 
            // lblActions
            // 
            lblActions.AutoSize = true;
            lblActions.Dock = System.Windows.Forms.DockStyle.Top;
            lblActions.Location = new System.Drawing.Point(0, 559);
            lblActions.Name = "lblActions";
            lblActions.Size = new System.Drawing.Size(47, 15);
            lblActions.TabIndex = 3;
            lblActions.Text = "Actions";
            // 
            // splitTriggersActions
            // 
            splitTriggersActions.Dock = System.Windows.Forms.DockStyle.Top;
            splitTriggersActions.Location = new System.Drawing.Point(0, 547);
            splitTriggersActions.Name = "splitTriggersActions";
            splitTriggersActions.Size = new System.Drawing.Size(540, 12);
            splitTriggersActions.TabIndex = 6;
            splitTriggersActions.TabStop = false;
            // 
            // cmbTriggers
            // 
            cmbTriggers.Dock = System.Windows.Forms.DockStyle.Top;
            cmbTriggers.FormattingEnabled = true;
            cmbTriggers.Location = new System.Drawing.Point(0, 351);
            cmbTriggers.Name = "cmbTriggers";
            cmbTriggers.Size = new System.Drawing.Size(540, 23);
            cmbTriggers.TabIndex = 8;
            cmbTriggers.SelectedIndexChanged += cmbTriggers_SelectedIndexChanged;
            // 
            // lblTriggers
            // 
            lblTriggers.AutoSize = true;
            lblTriggers.Dock = System.Windows.Forms.DockStyle.Top;
            lblTriggers.Location = new System.Drawing.Point(0, 336);
            lblTriggers.Name = "lblTriggers";
            lblTriggers.Size = new System.Drawing.Size(48, 15);
            lblTriggers.TabIndex = 2;
            lblTriggers.Text = "Triggers";
            // 
            // splitMainModelTriggers
            // 
            splitMainModelTriggers.Dock = System.Windows.Forms.DockStyle.Top;
            splitMainModelTriggers.Location = new System.Drawing.Point(0, 324);
            splitMainModelTriggers.Name = "splitMainModelTriggers";
            splitMainModelTriggers.Size = new System.Drawing.Size(540, 12);
            splitMainModelTriggers.TabIndex = 11;
            splitMainModelTriggers.TabStop = false;
            // 
            // pgMainModel
            // 
            pgMainModel.Dock = System.Windows.Forms.DockStyle.Top;
            pgMainModel.HelpVisible = false;
            pgMainModel.Location = new System.Drawing.Point(0, 168);
            pgMainModel.Name = "pgMainModel";
            pgMainModel.Size = new System.Drawing.Size(540, 156);
            pgMainModel.TabIndex = 12;
            pgMainModel.ToolbarVisible = false;
            // 
            // splitMainWorkerTriggers
            // 
            splitMainWorkerTriggers.Dock = System.Windows.Forms.DockStyle.Top;
            splitMainWorkerTriggers.Location = new System.Drawing.Point(0, 156);
            splitMainWorkerTriggers.Name = "splitMainWorkerTriggers";
            splitMainWorkerTriggers.Size = new System.Drawing.Size(540, 12);
            splitMainWorkerTriggers.TabIndex = 13;
            splitMainWorkerTriggers.TabStop = false;
            // 
            // pgMainWorker
            // 
            pgMainWorker.Dock = System.Windows.Forms.DockStyle.Top;
            pgMainWorker.HelpVisible = false;
            pgMainWorker.Location = new System.Drawing.Point(0, 0);
            pgMainWorker.Name = "pgMainWorker";
            pgMainWorker.Size = new System.Drawing.Size(540, 156);
            pgMainWorker.TabIndex = 14;
            pgMainWorker.ToolbarVisible = false;
            // 
            // listBox1
            // 
            listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            listBox1.FormattingEnabled = true;
            listBox1.ItemHeight = 15;
            listBox1.Location = new System.Drawing.Point(0, 0);
            listBox1.Name = "listBox1";
            listBox1.Size = new System.Drawing.Size(475, 336);
            listBox1.TabIndex = 3;
            listBox1.SelectedIndexChanged += listBox1_SelectedIndexChanged;
            // 
            // splitAutomationsProperties
            // 
            splitAutomationsProperties.Dock = System.Windows.Forms.DockStyle.Right;
            splitAutomationsProperties.Location = new System.Drawing.Point(475, 0);
            splitAutomationsProperties.Name = "splitAutomationsProperties";
            splitAutomationsProperties.Size = new System.Drawing.Size(12, 721);
            splitAutomationsProperties.TabIndex = 7;
            splitAutomationsProperties.TabStop = false;
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer1.Location = new System.Drawing.Point(0, 0);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(listBox1);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(generalConditionChart1);
            splitContainer1.Size = new System.Drawing.Size(475, 721);
            splitContainer1.SplitterDistance = 336;
            splitContainer1.TabIndex = 8;
            splitContainer1.SizeChanged += splitContainer1_SizeChanged;
            // 
            // generalConditionChart1
            // 
            generalConditionChart1.Dock = System.Windows.Forms.DockStyle.Fill;
            generalConditionChart1.Location = new System.Drawing.Point(0, 0);
            generalConditionChart1.Name = "generalConditionChart1";
            generalConditionChart1.Size = new System.Drawing.Size(475, 381);
            generalConditionChart1.TabIndex = 0;
            // 
            // frmAutomations
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1027, 721);
            Controls.Add(splitContainer1);
            Controls.Add(splitAutomationsProperties);
            Controls.Add(pnlProperties);
            Name = "frmAutomations";
            Text = "frmAutomations";
            Load += frmAutomations_Load;
            pnlProperties.ResumeLayout(false);
            pnlProperties.PerformLayout();
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            ResumeLayout(false);
        }

        private System.Windows.Forms.PropertyGrid pgActions;
        private System.Windows.Forms.PropertyGrid pgTriggers;
        private System.Windows.Forms.Panel pnlProperties;
        private System.Windows.Forms.Label lblNotifications;
        private System.Windows.Forms.PropertyGrid pgNotifications;
        private System.Windows.Forms.Label lblActions;
        private System.Windows.Forms.Label lblTriggers;
        private System.Windows.Forms.Splitter splitActionsNotifications;
        private System.Windows.Forms.Splitter splitTriggersActions;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.Splitter splitAutomationsProperties;
        private System.Windows.Forms.ComboBox cmbNotifications;
        private System.Windows.Forms.ComboBox cmbActions;
        private System.Windows.Forms.ComboBox cmbTriggers;
        private System.Windows.Forms.Splitter splitMainModelTriggers;
        private System.Windows.Forms.PropertyGrid pgMainModel;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private Sandwich.PortfolioManager.Forms.Automation.Charting.GeneralConditionChart generalConditionChart1;
        private System.Windows.Forms.Splitter splitMainWorkerTriggers;
        private System.Windows.Forms.PropertyGrid pgMainWorker;
    }
}
