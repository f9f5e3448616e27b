using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Controls.Automations;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    partial class frmAutomationStation
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAutomationStation));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.pnlHeaderDatagrid = new System.Windows.Forms.Panel();
            this.btnAddAutomation = new Sandwich.CustomControls.swButton();
            this.btnDeleteComplete = new Sandwich.CustomControls.swButton();
            this.lblTitle = new Sandwich.CustomControls.swLabel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.dgvAutomationStation = new System.Windows.Forms.DataGridView();
            this.colname = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colConditions = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colConditionDistance = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colRepetition = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colActions = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAlerts = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colEnable = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colExpiry = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colLastExecutionUTC = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colButton = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colOptions = new System.Windows.Forms.DataGridViewImageColumn();
            this.pnlDatagrid = new System.Windows.Forms.Panel();
            this.cmsOptions = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miDetail = new Sandwich.CustomControls.swToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.miEdit = new Sandwich.CustomControls.swToolStripMenuItem();
            this.miCloneAndEdit = new Sandwich.CustomControls.swToolStripMenuItem();
            this.miRemove = new Sandwich.CustomControls.swToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.miForceRun = new Sandwich.CustomControls.swToolStripMenuItem();
            this.miForceRunAndComplete = new Sandwich.CustomControls.swToolStripMenuItem();
            this.ucAutomationInsight1 = new ucAutomationInsight();
            this.pnlHeaderDatagrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAutomationStation)).BeginInit();
            this.pnlDatagrid.SuspendLayout();
            this.cmsOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlHeaderDatagrid
            // 
            this.pnlHeaderDatagrid.Controls.Add(this.btnAddAutomation);
            this.pnlHeaderDatagrid.Controls.Add(this.btnDeleteComplete);
            this.pnlHeaderDatagrid.Controls.Add(this.lblTitle);
            this.pnlHeaderDatagrid.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeaderDatagrid.Location = new System.Drawing.Point(0, 0);
            this.pnlHeaderDatagrid.Name = "pnlHeaderDatagrid";
            this.pnlHeaderDatagrid.Padding = new System.Windows.Forms.Padding(30, 0, 0, 0);
            this.pnlHeaderDatagrid.Size = new System.Drawing.Size(833, 45);
            this.pnlHeaderDatagrid.TabIndex = 0;
            // 
            // btnAddAutomation
            // 
            this.btnAddAutomation.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(19)))), ((int)(((byte)(54)))), ((int)(((byte)(59)))));
            this.btnAddAutomation.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnAddAutomation.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.btnAddAutomation.FlatAppearance.BorderSize = 0;
            this.btnAddAutomation.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddAutomation.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnAddAutomation.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnAddAutomation.Image = Sandwich.Properties.Resources.Add_White;
            this.btnAddAutomation.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAddAutomation.ImageDisabled = Sandwich.Properties.Resources.Add_Gray;
            this.btnAddAutomation.Location = new System.Drawing.Point(501, 0);
            this.btnAddAutomation.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnAddAutomation.Name = "btnAddAutomation";
            this.btnAddAutomation.Padding = new System.Windows.Forms.Padding(18, 0, 18, 0);
            this.btnAddAutomation.ShowBorder = false;
            this.btnAddAutomation.Size = new System.Drawing.Size(166, 45);
            this.btnAddAutomation.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.btnAddAutomation.TabIndex = 19;
            this.btnAddAutomation.Text = "Add Automation";
            this.btnAddAutomation.UseVisualStyleBackColor = false;
            this.btnAddAutomation.Click += new System.EventHandler(this.btnAddAutomation_Click);
            // 
            // btnDeleteComplete
            // 
            this.btnDeleteComplete.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(19)))), ((int)(((byte)(54)))), ((int)(((byte)(59)))));
            this.btnDeleteComplete.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnDeleteComplete.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.btnDeleteComplete.FlatAppearance.BorderSize = 0;
            this.btnDeleteComplete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteComplete.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnDeleteComplete.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnDeleteComplete.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteComplete.Image")));
            this.btnDeleteComplete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDeleteComplete.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("btnDeleteComplete.ImageDisabled")));
            this.btnDeleteComplete.Location = new System.Drawing.Point(667, 0);
            this.btnDeleteComplete.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnDeleteComplete.Name = "btnDeleteComplete";
            this.btnDeleteComplete.Padding = new System.Windows.Forms.Padding(18, 0, 18, 0);
            this.btnDeleteComplete.ShowBorder = false;
            this.btnDeleteComplete.Size = new System.Drawing.Size(166, 45);
            this.btnDeleteComplete.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.btnDeleteComplete.TabIndex = 20;
            this.btnDeleteComplete.Text = "Delete Complete";
            this.btnDeleteComplete.UseVisualStyleBackColor = false;
            this.btnDeleteComplete.Click += new System.EventHandler(this.btnDeleteComplete_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblTitle.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.lblTitle.HideInPrivacyMode = false;
            this.lblTitle.LabelType = Sandwich.CustomControls.swLabel.Type.WidgetLabel;
            this.lblTitle.Location = new System.Drawing.Point(30, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.PrivacyModeReplacementText = "***";
            this.lblTitle.Size = new System.Drawing.Size(195, 45);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Automation Station";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle.WidgetLabelFontSize = 11F;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Right;
            this.splitter1.Location = new System.Drawing.Point(833, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(4, 779);
            this.splitter1.TabIndex = 2;
            this.splitter1.TabStop = false;
            this.splitter1.Paint += new System.Windows.Forms.PaintEventHandler(this.splitter1_Paint);
            // 
            // dgvAutomationStation
            // 
            this.dgvAutomationStation.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvAutomationStation.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colname,
            this.colDescription,
            this.colConditions,
            this.colConditionDistance,
            this.colRepetition,
            this.colActions,
            this.colAlerts,
            this.colEnable,
            this.colExpiry,
            this.colLastExecutionUTC,
            this.colButton,
            this.colOptions});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvAutomationStation.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgvAutomationStation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvAutomationStation.Location = new System.Drawing.Point(0, 45);
            this.dgvAutomationStation.MultiSelect = false;
            this.dgvAutomationStation.Name = "dgvAutomationStation";
            this.dgvAutomationStation.RowTemplate.Height = 25;
            this.dgvAutomationStation.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvAutomationStation.Size = new System.Drawing.Size(833, 734);
            this.dgvAutomationStation.TabIndex = 3;
            this.dgvAutomationStation.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridView1_CellFormatting);
            this.dgvAutomationStation.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_CellMouseClick);
            this.dgvAutomationStation.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvAutomationStation_CellMouseDoubleClick);
            this.dgvAutomationStation.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellMouseLeave);
            this.dgvAutomationStation.CellMouseMove += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_CellMouseMove);
            this.dgvAutomationStation.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dataGridView1_CellPainting);
            this.dgvAutomationStation.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvAutomationStation_DataError);
            this.dgvAutomationStation.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.dataGridView1_RowPostPaint);
            this.dgvAutomationStation.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);
            // 
            // colname
            // 
            this.colname.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colname.DataPropertyName = "Name";
            this.colname.HeaderText = "Name";
            this.colname.Name = "colname";
            // 
            // colDescription
            // 
            this.colDescription.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colDescription.DataPropertyName = "Description";
            this.colDescription.HeaderText = "Description";
            this.colDescription.Name = "colDescription";
            this.colDescription.Visible = false;
            // 
            // colConditions
            // 
            this.colConditions.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colConditions.DataPropertyName = "Conditions";
            this.colConditions.FillWeight = 150F;
            this.colConditions.HeaderText = "Conditions";
            this.colConditions.Name = "colConditions";
            // 
            // colConditionDistance
            // 
            this.colConditionDistance.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colConditionDistance.DataPropertyName = "TriggerWorkerSnapshots";
            this.colConditionDistance.HeaderText = "Distance";
            this.colConditionDistance.Name = "colConditionDistance";
            // 
            // colRepetition
            // 
            this.colRepetition.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colRepetition.DataPropertyName = "Repetition";
            this.colRepetition.HeaderText = "Trigger";
            this.colRepetition.Name = "colRepetition";
            this.colRepetition.Visible = false;
            // 
            // colActions
            // 
            this.colActions.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colActions.DataPropertyName = "Actions";
            this.colActions.FillWeight = 150F;
            this.colActions.HeaderText = "Actions";
            this.colActions.Name = "colActions";
            // 
            // colAlerts
            // 
            this.colAlerts.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colAlerts.DataPropertyName = "Alerts";
            this.colAlerts.HeaderText = "Alerts";
            this.colAlerts.Name = "colAlerts";
            // 
            // colEnable
            // 
            this.colEnable.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colEnable.DataPropertyName = "Enabled";
            this.colEnable.HeaderText = "Enabled";
            this.colEnable.Name = "colEnable";
            this.colEnable.Visible = false;
            // 
            // colExpiry
            // 
            this.colExpiry.DataPropertyName = "ExpiryUTC";
            this.colExpiry.HeaderText = "Expiry";
            this.colExpiry.Name = "colExpiry";
            this.colExpiry.Visible = false;
            // 
            // colLastExecutionUTC
            // 
            this.colLastExecutionUTC.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colLastExecutionUTC.DataPropertyName = "LastExecutionUTC";
            this.colLastExecutionUTC.HeaderText = "Last Execution";
            this.colLastExecutionUTC.Name = "colLastExecutionUTC";
            this.colLastExecutionUTC.Visible = false;
            // 
            // colButton
            // 
            this.colButton.DataPropertyName = "Button";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.colButton.DefaultCellStyle = dataGridViewCellStyle2;
            this.colButton.HeaderText = "Button";
            this.colButton.Name = "colButton";
            this.colButton.Width = 75;
            // 
            // colOptions
            // 
            this.colOptions.HeaderText = "";
            this.colOptions.Name = "colOptions";
            this.colOptions.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colOptions.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.colOptions.Width = 50;
            // 
            // pnlDatagrid
            // 
            this.pnlDatagrid.Controls.Add(this.dgvAutomationStation);
            this.pnlDatagrid.Controls.Add(this.pnlHeaderDatagrid);
            this.pnlDatagrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDatagrid.Location = new System.Drawing.Point(0, 0);
            this.pnlDatagrid.Name = "pnlDatagrid";
            this.pnlDatagrid.Size = new System.Drawing.Size(833, 779);
            this.pnlDatagrid.TabIndex = 4;
            // 
            // cmsOptions
            // 
            this.cmsOptions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miDetail,
            this.toolStripSeparator2,
            this.miEdit,
            this.miCloneAndEdit,
            this.miRemove,
            this.toolStripSeparator1,
            this.miForceRun,
            this.miForceRunAndComplete});
            this.cmsOptions.Name = "cmsOptions";
            this.cmsOptions.Size = new System.Drawing.Size(241, 218);
            this.cmsOptions.Opening += new System.ComponentModel.CancelEventHandler(this.cmsOptions_Opening);
            // 
            // miDetail
            // 
            this.miDetail.CentreImage = false;
            this.miDetail.Image = ((System.Drawing.Image)(resources.GetObject("miDetail.Image")));
            this.miDetail.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("miDetail.ImageDisabled")));
            this.miDetail.Name = "miDetail";
            this.miDetail.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.miDetail.RightText = null;
            this.miDetail.RightTextSelected = null;
            this.miDetail.Size = new System.Drawing.Size(240, 30);
            this.miDetail.Text = "Detail";
            this.miDetail.Click += new System.EventHandler(this.miDetail_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(237, 6);
            // 
            // miEdit
            // 
            this.miEdit.CentreImage = false;
            this.miEdit.Image = ((System.Drawing.Image)(resources.GetObject("miEdit.Image")));
            this.miEdit.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("miEdit.ImageDisabled")));
            this.miEdit.Name = "miEdit";
            this.miEdit.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.miEdit.RightText = null;
            this.miEdit.RightTextSelected = null;
            this.miEdit.Size = new System.Drawing.Size(240, 30);
            this.miEdit.Text = "Edit";
            this.miEdit.Click += new System.EventHandler(this.miEdit_Click);
            // 
            // miCloneAndEdit
            // 
            this.miCloneAndEdit.CentreImage = false;
            this.miCloneAndEdit.Image = ((System.Drawing.Image)(resources.GetObject("miCloneAndEdit.Image")));
            this.miCloneAndEdit.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("miCloneAndEdit.ImageDisabled")));
            this.miCloneAndEdit.Name = "miCloneAndEdit";
            this.miCloneAndEdit.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.miCloneAndEdit.RightText = null;
            this.miCloneAndEdit.RightTextSelected = null;
            this.miCloneAndEdit.Size = new System.Drawing.Size(240, 30);
            this.miCloneAndEdit.Text = "Clone & Edit";
            this.miCloneAndEdit.Click += new System.EventHandler(this.miCloneAndEdit_Click);
            // 
            // miRemove
            // 
            this.miRemove.CentreImage = false;
            this.miRemove.Image = ((System.Drawing.Image)(resources.GetObject("miRemove.Image")));
            this.miRemove.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("miRemove.ImageDisabled")));
            this.miRemove.Name = "miRemove";
            this.miRemove.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.miRemove.RightText = null;
            this.miRemove.RightTextSelected = null;
            this.miRemove.Size = new System.Drawing.Size(240, 30);
            this.miRemove.Text = "Delete";
            this.miRemove.Click += new System.EventHandler(this.miRemove_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(237, 6);
            // 
            // miForceRun
            // 
            this.miForceRun.CentreImage = false;
            this.miForceRun.Image = ((System.Drawing.Image)(resources.GetObject("miForceRun.Image")));
            this.miForceRun.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("miForceRun.ImageDisabled")));
            this.miForceRun.Name = "miForceRun";
            this.miForceRun.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.miForceRun.RightText = null;
            this.miForceRun.RightTextSelected = null;
            this.miForceRun.Size = new System.Drawing.Size(240, 30);
            this.miForceRun.Text = "Run Actions";
            this.miForceRun.Click += new System.EventHandler(this.miForceRun_Click);
            // 
            // miForceRunAndComplete
            // 
            this.miForceRunAndComplete.CentreImage = false;
            this.miForceRunAndComplete.Image = ((System.Drawing.Image)(resources.GetObject("miForceRunAndComplete.Image")));
            this.miForceRunAndComplete.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("miForceRunAndComplete.ImageDisabled")));
            this.miForceRunAndComplete.Name = "miForceRunAndComplete";
            this.miForceRunAndComplete.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.miForceRunAndComplete.RightText = null;
            this.miForceRunAndComplete.RightTextSelected = null;
            this.miForceRunAndComplete.Size = new System.Drawing.Size(240, 30);
            this.miForceRunAndComplete.Text = "Run Actions & Mark as Complete";
            this.miForceRunAndComplete.Click += new System.EventHandler(this.miForceRunAndComplete_Click);
            // 
            // ucAutomationInsight1
            // 
            this.ucAutomationInsight1.Dock = System.Windows.Forms.DockStyle.Right;
            this.ucAutomationInsight1.Location = new System.Drawing.Point(837, 0);
            this.ucAutomationInsight1.Name = "ucAutomationInsight1";
            this.ucAutomationInsight1.ShowPopOut = true;
            this.ucAutomationInsight1.Size = new System.Drawing.Size(647, 779);
            this.ucAutomationInsight1.TabIndex = 4;
            // 
            // frmAutomationStation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1484, 779);
            this.Controls.Add(this.pnlDatagrid);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.ucAutomationInsight1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmAutomationStation";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Automation Station";
            this.Load += new System.EventHandler(this.frmAutomationStation_Load);
            this.pnlHeaderDatagrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvAutomationStation)).EndInit();
            this.pnlDatagrid.ResumeLayout(false);
            this.cmsOptions.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel pnlHeaderDatagrid;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.DataGridView dgvAutomationStation;
        private Sandwich.CustomControls.swLabel lblTitle;
        private Sandwich.CustomControls.swButton btnAddAutomation;
        private System.Windows.Forms.Panel pnlDatagrid;
        private System.Windows.Forms.ContextMenuStrip cmsOptions;
        private Sandwich.CustomControls.swToolStripMenuItem miDetail;
        private Sandwich.CustomControls.swToolStripMenuItem miRemove;
        private ucAutomationInsight ucAutomationInsight1;
        private Sandwich.CustomControls.swToolStripMenuItem miForceRun;
        private System.Windows.Forms.DataGridViewTextBoxColumn colname;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDescription;
        private System.Windows.Forms.DataGridViewTextBoxColumn colConditions;
        private System.Windows.Forms.DataGridViewTextBoxColumn colConditionDistance;
        private System.Windows.Forms.DataGridViewTextBoxColumn colRepetition;
        private System.Windows.Forms.DataGridViewTextBoxColumn colActions;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAlerts;
        private System.Windows.Forms.DataGridViewTextBoxColumn colEnable;
        private System.Windows.Forms.DataGridViewTextBoxColumn colExpiry;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLastExecutionUTC;
        private System.Windows.Forms.DataGridViewTextBoxColumn colButton;
        private System.Windows.Forms.DataGridViewImageColumn colOptions;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private Sandwich.CustomControls.swToolStripMenuItem miForceRunAndComplete;
        private Sandwich.CustomControls.swButton btnDeleteComplete;
        private Sandwich.CustomControls.swToolStripMenuItem miCloneAndEdit;
        private Sandwich.CustomControls.swToolStripMenuItem miEdit;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    }
}
