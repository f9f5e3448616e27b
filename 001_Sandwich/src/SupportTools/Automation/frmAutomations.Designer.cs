namespace Sandwich.SupportTools.Automation
{
    partial class frmAutomations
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            pgActions = new PropertyGrid();
            pgTriggers = new PropertyGrid();
            pnlProperties = new Panel();
            pgNotifications = new PropertyGrid();
            cmbNotifications = new ComboBox();
            lblNotifications = new Label();
            splitActionsNotifications = new Splitter();
            cmbActions = new ComboBox();
            lblActions = new Label();
            splitTriggersActions = new Splitter();
            cmbTriggers = new ComboBox();
            lblTriggers = new Label();
            splitMainModelTriggers = new Splitter();
            pgMainModel = new PropertyGrid();
            splitMainWorkerTriggers = new Splitter();
            pgMainWorker = new PropertyGrid();
            listBox1 = new ListBox();
            splitAutomationsProperties = new Splitter();
            splitContainer1 = new SplitContainer();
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
            pgActions.Dock = DockStyle.Top;
            pgActions.HelpVisible = false;
            pgActions.Location = new Point(0, 597);
            pgActions.Name = "pgActions";
            pgActions.Size = new Size(540, 177);
            pgActions.TabIndex = 0;
            pgActions.ToolbarVisible = false;
            // 
            // pgTriggers
            // 
            pgTriggers.Dock = DockStyle.Top;
            pgTriggers.HelpVisible = false;
            pgTriggers.Location = new Point(0, 374);
            pgTriggers.Name = "pgTriggers";
            pgTriggers.Size = new Size(540, 173);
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
            pnlProperties.Dock = DockStyle.Right;
            pnlProperties.Location = new Point(487, 0);
            pnlProperties.Name = "pnlProperties";
            pnlProperties.Size = new Size(540, 721);
            pnlProperties.TabIndex = 2;
            // 
            // pgNotifications
            // 
            pgNotifications.Dock = DockStyle.Top;
            pgNotifications.HelpVisible = false;
            pgNotifications.Location = new Point(0, 824);
            pgNotifications.Name = "pgNotifications";
            pgNotifications.Size = new Size(540, 156);
            pgNotifications.TabIndex = 4;
            pgNotifications.ToolbarVisible = false;
            // 
            // cmbNotifications
            // 
            cmbNotifications.Dock = DockStyle.Top;
            cmbNotifications.FormattingEnabled = true;
            cmbNotifications.Location = new Point(0, 801);
            cmbNotifications.Name = "cmbNotifications";
            cmbNotifications.Size = new Size(540, 23);
            cmbNotifications.TabIndex = 10;
            cmbNotifications.SelectedIndexChanged += cmbNotifications_SelectedIndexChanged;
            // 
            // lblNotifications
            // 
            lblNotifications.AutoSize = true;
            lblNotifications.Dock = DockStyle.Top;
            lblNotifications.Location = new Point(0, 786);
            lblNotifications.Name = "lblNotifications";
            lblNotifications.Size = new Size(75, 15);
            lblNotifications.TabIndex = 5;
            lblNotifications.Text = "Notifications";
            // 
            // splitActionsNotifications
            // 
            splitActionsNotifications.Dock = DockStyle.Top;
            splitActionsNotifications.Location = new Point(0, 774);
            splitActionsNotifications.Name = "splitActionsNotifications";
            splitActionsNotifications.Size = new Size(540, 12);
            splitActionsNotifications.TabIndex = 7;
            splitActionsNotifications.TabStop = false;
            // 
            // cmbActions
            // 
            cmbActions.Dock = DockStyle.Top;
            cmbActions.FormattingEnabled = true;
            cmbActions.Location = new Point(0, 574);
            cmbActions.Name = "cmbActions";
            cmbActions.Size = new Size(540, 23);
            cmbActions.TabIndex = 9;
            cmbActions.SelectedIndexChanged += cmbActions_SelectedIndexChanged;
            // 
            // lblActions
            // 
            lblActions.AutoSize = true;
            lblActions.Dock = DockStyle.Top;
            lblActions.Location = new Point(0, 559);
            lblActions.Name = "lblActions";
            lblActions.Size = new Size(47, 15);
            lblActions.TabIndex = 3;
            lblActions.Text = "Actions";
            // 
            // splitTriggersActions
            // 
            splitTriggersActions.Dock = DockStyle.Top;
            splitTriggersActions.Location = new Point(0, 547);
            splitTriggersActions.Name = "splitTriggersActions";
            splitTriggersActions.Size = new Size(540, 12);
            splitTriggersActions.TabIndex = 6;
            splitTriggersActions.TabStop = false;
            // 
            // cmbTriggers
            // 
            cmbTriggers.Dock = DockStyle.Top;
            cmbTriggers.FormattingEnabled = true;
            cmbTriggers.Location = new Point(0, 351);
            cmbTriggers.Name = "cmbTriggers";
            cmbTriggers.Size = new Size(540, 23);
            cmbTriggers.TabIndex = 8;
            cmbTriggers.SelectedIndexChanged += cmbTriggers_SelectedIndexChanged;
            // 
            // lblTriggers
            // 
            lblTriggers.AutoSize = true;
            lblTriggers.Dock = DockStyle.Top;
            lblTriggers.Location = new Point(0, 336);
            lblTriggers.Name = "lblTriggers";
            lblTriggers.Size = new Size(48, 15);
            lblTriggers.TabIndex = 2;
            lblTriggers.Text = "Triggers";
            // 
            // splitMainModelTriggers
            // 
            splitMainModelTriggers.Dock = DockStyle.Top;
            splitMainModelTriggers.Location = new Point(0, 324);
            splitMainModelTriggers.Name = "splitMainModelTriggers";
            splitMainModelTriggers.Size = new Size(540, 12);
            splitMainModelTriggers.TabIndex = 11;
            splitMainModelTriggers.TabStop = false;
            // 
            // pgMainModel
            // 
            pgMainModel.Dock = DockStyle.Top;
            pgMainModel.HelpVisible = false;
            pgMainModel.Location = new Point(0, 168);
            pgMainModel.Name = "pgMainModel";
            pgMainModel.Size = new Size(540, 156);
            pgMainModel.TabIndex = 12;
            pgMainModel.ToolbarVisible = false;
            // 
            // splitMainWorkerTriggers
            // 
            splitMainWorkerTriggers.Dock = DockStyle.Top;
            splitMainWorkerTriggers.Location = new Point(0, 156);
            splitMainWorkerTriggers.Name = "splitMainWorkerTriggers";
            splitMainWorkerTriggers.Size = new Size(540, 12);
            splitMainWorkerTriggers.TabIndex = 13;
            splitMainWorkerTriggers.TabStop = false;
            // 
            // pgMainWorker
            // 
            pgMainWorker.Dock = DockStyle.Top;
            pgMainWorker.HelpVisible = false;
            pgMainWorker.Location = new Point(0, 0);
            pgMainWorker.Name = "pgMainWorker";
            pgMainWorker.Size = new Size(540, 156);
            pgMainWorker.TabIndex = 14;
            pgMainWorker.ToolbarVisible = false;
            // 
            // listBox1
            // 
            listBox1.Dock = DockStyle.Fill;
            listBox1.FormattingEnabled = true;
            listBox1.ItemHeight = 15;
            listBox1.Location = new Point(0, 0);
            listBox1.Name = "listBox1";
            listBox1.Size = new Size(475, 336);
            listBox1.TabIndex = 3;
            listBox1.SelectedIndexChanged += listBox1_SelectedIndexChanged;
            // 
            // splitAutomationsProperties
            // 
            splitAutomationsProperties.Dock = DockStyle.Right;
            splitAutomationsProperties.Location = new Point(475, 0);
            splitAutomationsProperties.Name = "splitAutomationsProperties";
            splitAutomationsProperties.Size = new Size(12, 721);
            splitAutomationsProperties.TabIndex = 7;
            splitAutomationsProperties.TabStop = false;
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Location = new Point(0, 0);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(listBox1);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(generalConditionChart1);
            splitContainer1.Size = new Size(475, 721);
            splitContainer1.SplitterDistance = 336;
            splitContainer1.TabIndex = 8;
            splitContainer1.SizeChanged += splitContainer1_SizeChanged;
            // 
            // generalConditionChart1
            // 
            generalConditionChart1.Dock = DockStyle.Fill;
            generalConditionChart1.Location = new Point(0, 0);
            generalConditionChart1.Name = "generalConditionChart1";
            generalConditionChart1.Size = new Size(475, 381);
            generalConditionChart1.TabIndex = 0;
            // 
            // frmAutomations
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1027, 721);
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

        #endregion

        private PropertyGrid pgActions;
        private PropertyGrid pgTriggers;
        private Panel pnlProperties;
        private Label lblNotifications;
        private PropertyGrid pgNotifications;
        private Label lblActions;
        private Label lblTriggers;
        private Splitter splitActionsNotifications;
        private Splitter splitTriggersActions;
        private ListBox listBox1;
        private Splitter splitAutomationsProperties;
        private ComboBox cmbNotifications;
        private ComboBox cmbActions;
        private ComboBox cmbTriggers;
        private Splitter splitMainModelTriggers;
        private PropertyGrid pgMainModel;
        private SplitContainer splitContainer1;
        private Sandwich.PortfolioManager.Forms.Automation.Charting.GeneralConditionChart generalConditionChart1;
        private Splitter splitMainWorkerTriggers;
        private PropertyGrid pgMainWorker;
    }
}
