using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms
{
    partial class frmPMAccounts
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
            SandwichManager.Instance.OnAccountsChanged -= OnAccountsChanged;
            KeyFileManager.Instance.OnKeyFileChanged -= Instance_OnKeyFileChanged;
            ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPMAccounts));
            this.dgvAccounts = new System.Windows.Forms.DataGridView();
            this.colExchange = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSite = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAccountName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colLoad = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colRpm = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colOrders = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPositions = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cmsAccounts = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miUnloadSelectedCMS = new Sandwich.CustomControls.swToolStripMenuItem();
            this.miReloadSelectedCMS = new Sandwich.CustomControls.swToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.miEditKey = new Sandwich.CustomControls.swToolStripMenuItem();
            this.miTradeDMA = new Sandwich.CustomControls.swToolStripMenuItem();
            this.miRestRequestDetails = new Sandwich.CustomControls.swToolStripMenuItem();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.loadToolStripMenuItem = new Sandwich.CustomControls.swToolStripMenuItem();
            this.miLoadAll = new Sandwich.CustomControls.swToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.miLoadFromDialog = new Sandwich.CustomControls.swToolStripMenuItem();
            this.miLoadTag = new Sandwich.CustomControls.swToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.miLoadLast = new Sandwich.CustomControls.swToolStripMenuItem();
            this.miUnload = new Sandwich.CustomControls.swToolStripMenuItem();
            this.miUnloadAll = new Sandwich.CustomControls.swToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.miUnloadSelected = new Sandwich.CustomControls.swToolStripMenuItem();
            this.miReload = new Sandwich.CustomControls.swToolStripMenuItem();
            this.miReloadAll = new Sandwich.CustomControls.swToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.miReloadSelected = new Sandwich.CustomControls.swToolStripMenuItem();
            this.pnlError = new System.Windows.Forms.Panel();
            this.pnlPassword = new System.Windows.Forms.Panel();
            this.btnPassword = new Sandwich.CustomControls.swButton();
            this.txtPassword = new Sandwich.CustomControls.swTextBox();
            this.pnlNoKeys = new System.Windows.Forms.Panel();
            this.llblNoKeysYet = new Sandwich.CustomControls.swLinkLabel();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAccounts)).BeginInit();
            this.cmsAccounts.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.pnlError.SuspendLayout();
            this.pnlPassword.SuspendLayout();
            this.pnlNoKeys.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvAccounts
            // 
            this.dgvAccounts.AllowUserToAddRows = false;
            this.dgvAccounts.AllowUserToDeleteRows = false;
            this.dgvAccounts.AllowUserToResizeRows = false;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.FromArgb(235, 239, 245);
            this.dgvAccounts.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle4;
            this.dgvAccounts.BackgroundColor = System.Drawing.Color.White;
            this.dgvAccounts.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvAccounts.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
            this.dgvAccounts.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvAccounts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvAccounts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colExchange,
            this.colSite,
            this.colStatus,
            this.colAccountName,
            this.colLoad,
            this.colRpm,
            this.colOrders,
            this.colPositions});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvAccounts.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgvAccounts.EnableHeadersVisualStyles = false;
            this.dgvAccounts.GridColor = System.Drawing.Color.LightGray;
            this.dgvAccounts.Location = new System.Drawing.Point(276, 49);
            this.dgvAccounts.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.dgvAccounts.Name = "dgvAccounts";
            this.dgvAccounts.ReadOnly = true;
            this.dgvAccounts.RowHeadersVisible = false;
            this.dgvAccounts.RowTemplate.ReadOnly = true;
            this.dgvAccounts.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvAccounts.Size = new System.Drawing.Size(252, 168);
            this.dgvAccounts.TabIndex = 43;
            this.dgvAccounts.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvAccounts_CellDoubleClick);
            this.dgvAccounts.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvAccounts_CellFormatting);
            this.dgvAccounts.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvAccounts_CellMouseClick);
            this.dgvAccounts.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgvAccounts_CellPainting);
            this.dgvAccounts.ColumnDividerDoubleClick += new System.Windows.Forms.DataGridViewColumnDividerDoubleClickEventHandler(this.dgvAccounts_ColumnDividerDoubleClick);
            this.dgvAccounts.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvAccounts_ColumnHeaderMouseClick);
            this.dgvAccounts.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvAccounts_DataError);
            this.dgvAccounts.Resize += new System.EventHandler(this.dgvAccounts_Resize);
            // 
            // colExchange
            // 
            this.colExchange.DataPropertyName = "ExchangeName";
            this.colExchange.HeaderText = "Exchange";
            this.colExchange.Name = "colExchange";
            this.colExchange.ReadOnly = true;
            this.colExchange.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colExchange.Width = 81;
            // 
            // colSite
            // 
            this.colSite.DataPropertyName = "Site";
            this.colSite.HeaderText = "Site";
            this.colSite.Name = "colSite";
            this.colSite.ReadOnly = true;
            this.colSite.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colSite.Width = 40;
            // 
            // colStatus
            // 
            this.colStatus.DataPropertyName = "Status";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.colStatus.DefaultCellStyle = dataGridViewCellStyle3;
            this.colStatus.HeaderText = "Status";
            this.colStatus.Name = "colStatus";
            this.colStatus.ReadOnly = true;
            this.colStatus.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colStatus.Width = 85;
            // 
            // colAccountName
            // 
            this.colAccountName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colAccountName.DataPropertyName = "AccountName";
            this.colAccountName.HeaderText = "Account Name";
            this.colAccountName.Name = "colAccountName";
            this.colAccountName.ReadOnly = true;
            this.colAccountName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // colLoad
            // 
            this.colLoad.DataPropertyName = "Load";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colLoad.DefaultCellStyle = dataGridViewCellStyle5;
            this.colLoad.HeaderText = "Load";
            this.colLoad.Name = "colLoad";
            this.colLoad.ReadOnly = true;
            this.colLoad.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colLoad.ToolTipText = "The load on the server";
            this.colLoad.Width = 40;
            // 
            // colRpm
            // 
            this.colRpm.DataPropertyName = "Rpm";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colRpm.DefaultCellStyle = dataGridViewCellStyle6;
            this.colRpm.HeaderText = "RPM";
            this.colRpm.Name = "colRpm";
            this.colRpm.ReadOnly = true;
            this.colRpm.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colRpm.ToolTipText = "Requests Per Minute. The number of rest requests made in the last minute.";
            this.colRpm.Width = 40;
            // 
            // colOrders
            // 
            this.colOrders.DataPropertyName = "Orders_Count";
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colOrders.DefaultCellStyle = dataGridViewCellStyle7;
            this.colOrders.HeaderText = "#O";
            this.colOrders.Name = "colOrders";
            this.colOrders.ReadOnly = true;
            this.colOrders.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colOrders.ToolTipText = "Number of Open Orders";
            this.colOrders.Width = 40;
            // 
            // colPositions
            // 
            this.colPositions.DataPropertyName = "Positions_Count";
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colPositions.DefaultCellStyle = dataGridViewCellStyle8;
            this.colPositions.HeaderText = "#P";
            this.colPositions.Name = "colPositions";
            this.colPositions.ReadOnly = true;
            this.colPositions.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colPositions.ToolTipText = "Number of Positions";
            this.colPositions.Width = 40;
            // 
            // cmsAccounts
            // 
            this.cmsAccounts.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miUnloadSelectedCMS,
            this.miReloadSelectedCMS,
            this.toolStripSeparator1,
            this.miEditKey,
            this.miTradeDMA,
            this.miRestRequestDetails});
            this.cmsAccounts.Name = "cmsAccounts";
            this.cmsAccounts.Size = new System.Drawing.Size(180, 160);
            this.cmsAccounts.Opening += new System.ComponentModel.CancelEventHandler(this.cmsAccounts_Opening);
            // 
            // miUnloadSelectedCMS
            // 
            this.miUnloadSelectedCMS.CentreImage = false;
            this.miUnloadSelectedCMS.Image = null;
            this.miUnloadSelectedCMS.ImageDisabled = null;
            this.miUnloadSelectedCMS.Name = "miUnloadSelectedCMS";
            this.miUnloadSelectedCMS.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.miUnloadSelectedCMS.RightText = null;
            this.miUnloadSelectedCMS.RightTextSelected = null;
            this.miUnloadSelectedCMS.Size = new System.Drawing.Size(179, 30);
            this.miUnloadSelectedCMS.Text = "Unload Selected";
            this.miUnloadSelectedCMS.Click += new System.EventHandler(this.miUnloadSelected_Click);
            // 
            // miReloadSelectedCMS
            // 
            this.miReloadSelectedCMS.CentreImage = false;
            this.miReloadSelectedCMS.Image = null;
            this.miReloadSelectedCMS.ImageDisabled = null;
            this.miReloadSelectedCMS.Name = "miReloadSelectedCMS";
            this.miReloadSelectedCMS.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.miReloadSelectedCMS.RightText = null;
            this.miReloadSelectedCMS.RightTextSelected = null;
            this.miReloadSelectedCMS.Size = new System.Drawing.Size(179, 30);
            this.miReloadSelectedCMS.Text = "Reload Selected";
            this.miReloadSelectedCMS.Click += new System.EventHandler(this.miReloadSelectedCMS_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(176, 6);
            // 
            // miEditKey
            // 
            this.miEditKey.CentreImage = false;
            this.miEditKey.Image = null;
            this.miEditKey.ImageDisabled = null;
            this.miEditKey.Name = "miEditKey";
            this.miEditKey.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.miEditKey.RightText = null;
            this.miEditKey.RightTextSelected = null;
            this.miEditKey.Size = new System.Drawing.Size(179, 30);
            this.miEditKey.Text = "Edit Key";
            this.miEditKey.Click += new System.EventHandler(this.miEditKey_Click);
            // 
            // miTradeDMA
            // 
            this.miTradeDMA.CentreImage = false;
            this.miTradeDMA.Image = null;
            this.miTradeDMA.ImageDisabled = null;
            this.miTradeDMA.Name = "miTradeDMA";
            this.miTradeDMA.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.miTradeDMA.RightText = null;
            this.miTradeDMA.RightTextSelected = null;
            this.miTradeDMA.Size = new System.Drawing.Size(179, 30);
            this.miTradeDMA.Text = "Trade DMA";
            this.miTradeDMA.Click += new System.EventHandler(this.miTradeDMA_Click);
            // 
            // miRestRequestDetails
            // 
            this.miRestRequestDetails.CentreImage = false;
            this.miRestRequestDetails.Image = null;
            this.miRestRequestDetails.ImageDisabled = null;
            this.miRestRequestDetails.Name = "miRestRequestDetails";
            this.miRestRequestDetails.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.miRestRequestDetails.RightText = null;
            this.miRestRequestDetails.RightTextSelected = null;
            this.miRestRequestDetails.Size = new System.Drawing.Size(179, 30);
            this.miRestRequestDetails.Text = "Rest Request Details";
            this.miRestRequestDetails.Click += new System.EventHandler(this.miRestRequestDetails_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.AutoSize = false;
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loadToolStripMenuItem,
            this.miUnload,
            this.miReload});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Padding = new System.Windows.Forms.Padding(7, 0, 0, 0);
            this.menuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.menuStrip1.Size = new System.Drawing.Size(608, 37);
            this.menuStrip1.TabIndex = 45;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // loadToolStripMenuItem
            // 
            this.loadToolStripMenuItem.CentreImage = false;
            this.loadToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miLoadAll,
            this.toolStripMenuItem2,
            this.miLoadFromDialog,
            this.miLoadTag,
            this.toolStripMenuItem3,
            this.miLoadLast});
            this.loadToolStripMenuItem.Image = null;
            this.loadToolStripMenuItem.ImageDisabled = null;
            this.loadToolStripMenuItem.Name = "loadToolStripMenuItem";
            this.loadToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.loadToolStripMenuItem.RightText = null;
            this.loadToolStripMenuItem.RightTextSelected = null;
            this.loadToolStripMenuItem.Size = new System.Drawing.Size(53, 37);
            this.loadToolStripMenuItem.Text = "Load  ▼";
            this.loadToolStripMenuItem.DropDownOpening += new System.EventHandler(this.miLoad_DropDownOpening);
            // 
            // miLoadAll
            // 
            this.miLoadAll.CentreImage = false;
            this.miLoadAll.Image = ((System.Drawing.Image)(resources.GetObject("miLoadAll.Image")));
            this.miLoadAll.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("miLoadAll.ImageDisabled")));
            this.miLoadAll.Name = "miLoadAll";
            this.miLoadAll.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.miLoadAll.RightText = null;
            this.miLoadAll.RightTextSelected = null;
            this.miLoadAll.Size = new System.Drawing.Size(190, 30);
            this.miLoadAll.Text = "Load All";
            this.miLoadAll.Click += new System.EventHandler(this.miLoadAll_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(187, 6);
            // 
            // miLoadFromDialog
            // 
            this.miLoadFromDialog.CentreImage = false;
            this.miLoadFromDialog.Image = ((System.Drawing.Image)(resources.GetObject("miLoadFromDialog.Image")));
            this.miLoadFromDialog.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("miLoadFromDialog.ImageDisabled")));
            this.miLoadFromDialog.Name = "miLoadFromDialog";
            this.miLoadFromDialog.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.miLoadFromDialog.RightText = null;
            this.miLoadFromDialog.RightTextSelected = null;
            this.miLoadFromDialog.Size = new System.Drawing.Size(190, 30);
            this.miLoadFromDialog.Text = "From Selection Dialog";
            this.miLoadFromDialog.Click += new System.EventHandler(this.miLoadFromDialog_Click);
            // 
            // miLoadTag
            // 
            this.miLoadTag.CentreImage = false;
            this.miLoadTag.Image = ((System.Drawing.Image)(resources.GetObject("miLoadTag.Image")));
            this.miLoadTag.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("miLoadTag.ImageDisabled")));
            this.miLoadTag.Name = "miLoadTag";
            this.miLoadTag.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.miLoadTag.RightText = null;
            this.miLoadTag.RightTextSelected = null;
            this.miLoadTag.Size = new System.Drawing.Size(190, 30);
            this.miLoadTag.Text = "From Tag";
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(187, 6);
            // 
            // miLoadLast
            // 
            this.miLoadLast.CentreImage = false;
            this.miLoadLast.Image = ((System.Drawing.Image)(resources.GetObject("miLoadLast.Image")));
            this.miLoadLast.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("miLoadLast.ImageDisabled")));
            this.miLoadLast.Name = "miLoadLast";
            this.miLoadLast.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.miLoadLast.RightText = null;
            this.miLoadLast.RightTextSelected = null;
            this.miLoadLast.Size = new System.Drawing.Size(190, 30);
            this.miLoadLast.Text = "Last Loaded";
            // 
            // miUnload
            // 
            this.miUnload.CentreImage = false;
            this.miUnload.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miUnloadAll,
            this.toolStripMenuItem5,
            this.miUnloadSelected});
            this.miUnload.Image = null;
            this.miUnload.ImageDisabled = null;
            this.miUnload.Name = "miUnload";
            this.miUnload.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.miUnload.RightText = null;
            this.miUnload.RightTextSelected = null;
            this.miUnload.Size = new System.Drawing.Size(65, 37);
            this.miUnload.Text = "Unload  ▼";
            // 
            // miUnloadAll
            // 
            this.miUnloadAll.CentreImage = false;
            this.miUnloadAll.Image = ((System.Drawing.Image)(resources.GetObject("miUnloadAll.Image")));
            this.miUnloadAll.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("miUnloadAll.ImageDisabled")));
            this.miUnloadAll.Name = "miUnloadAll";
            this.miUnloadAll.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.miUnloadAll.RightText = null;
            this.miUnloadAll.RightTextSelected = null;
            this.miUnloadAll.Size = new System.Drawing.Size(159, 30);
            this.miUnloadAll.Text = "Unload All";
            this.miUnloadAll.Click += new System.EventHandler(this.miUnloadAll_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(156, 6);
            // 
            // miUnloadSelected
            // 
            this.miUnloadSelected.CentreImage = false;
            this.miUnloadSelected.Image = null;
            this.miUnloadSelected.ImageDisabled = null;
            this.miUnloadSelected.Name = "miUnloadSelected";
            this.miUnloadSelected.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.miUnloadSelected.RightText = null;
            this.miUnloadSelected.RightTextSelected = null;
            this.miUnloadSelected.Size = new System.Drawing.Size(159, 30);
            this.miUnloadSelected.Text = "Unload Selected";
            this.miUnloadSelected.Click += new System.EventHandler(this.miUnloadSelected_Click);
            // 
            // miReload
            // 
            this.miReload.CentreImage = false;
            this.miReload.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miReloadAll,
            this.toolStripMenuItem4,
            this.miReloadSelected});
            this.miReload.Image = null;
            this.miReload.ImageDisabled = null;
            this.miReload.Name = "miReload";
            this.miReload.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.miReload.RightText = null;
            this.miReload.RightTextSelected = null;
            this.miReload.Size = new System.Drawing.Size(63, 37);
            this.miReload.Text = "Reload  ▼";
            // 
            // miReloadAll
            // 
            this.miReloadAll.CentreImage = false;
            this.miReloadAll.Image = ((System.Drawing.Image)(resources.GetObject("miReloadAll.Image")));
            this.miReloadAll.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("miReloadAll.ImageDisabled")));
            this.miReloadAll.Name = "miReloadAll";
            this.miReloadAll.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.miReloadAll.RightText = null;
            this.miReloadAll.RightTextSelected = null;
            this.miReloadAll.Size = new System.Drawing.Size(157, 30);
            this.miReloadAll.Text = "Reload All";
            this.miReloadAll.Click += new System.EventHandler(this.miReload_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(154, 6);
            // 
            // miReloadSelected
            // 
            this.miReloadSelected.CentreImage = false;
            this.miReloadSelected.Image = null;
            this.miReloadSelected.ImageDisabled = null;
            this.miReloadSelected.Name = "miReloadSelected";
            this.miReloadSelected.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.miReloadSelected.RightText = null;
            this.miReloadSelected.RightTextSelected = null;
            this.miReloadSelected.Size = new System.Drawing.Size(157, 30);
            this.miReloadSelected.Text = "Reload Selected";
            this.miReloadSelected.Click += new System.EventHandler(this.miReloadSelectedCMS_Click);
            // 
            // pnlError
            // 
            this.pnlError.Controls.Add(this.pnlPassword);
            this.pnlError.Controls.Add(this.pnlNoKeys);
            this.pnlError.Location = new System.Drawing.Point(13, 40);
            this.pnlError.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlError.Name = "pnlError";
            this.pnlError.Size = new System.Drawing.Size(210, 194);
            this.pnlError.TabIndex = 117;
            this.pnlError.Visible = false;
            // 
            // pnlPassword
            // 
            this.pnlPassword.Controls.Add(this.btnPassword);
            this.pnlPassword.Controls.Add(this.txtPassword);
            this.pnlPassword.Location = new System.Drawing.Point(5, 100);
            this.pnlPassword.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlPassword.Name = "pnlPassword";
            this.pnlPassword.Size = new System.Drawing.Size(200, 90);
            this.pnlPassword.TabIndex = 112;
            // 
            // btnPassword
            // 
            this.btnPassword.BackColor = System.Drawing.Color.FromArgb(37, 86, 95);
            this.btnPassword.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            this.btnPassword.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPassword.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnPassword.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnPassword.Image = null;
            this.btnPassword.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnPassword.ImageDisabled = null;
            this.btnPassword.Location = new System.Drawing.Point(7, 54);
            this.btnPassword.Name = "btnPassword";
            this.btnPassword.ShowBorder = true;
            this.btnPassword.Size = new System.Drawing.Size(91, 27);
            this.btnPassword.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.btnPassword.TabIndex = 72;
            this.btnPassword.Text = "OK";
            this.btnPassword.UseVisualStyleBackColor = false;
            this.btnPassword.Click += new System.EventHandler(this.btnPassword_Click);
            // 
            // txtPassword
            // 
            this.txtPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPassword.Icon = "🔒";
            this.txtPassword.IsError = false;
            this.txtPassword.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
            this.txtPassword.Location = new System.Drawing.Point(7, 7);
            this.txtPassword.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.txtPassword.MultiLine = false;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Padding = new System.Windows.Forms.Padding(31, 19, 7, 3);
            this.txtPassword.PlaceHolderText = "API Keys Password";
            this.txtPassword.ReadOnly = false;
            this.txtPassword.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtPassword.ShowFocusColor = true;
            this.txtPassword.ShowIcon = true;
            this.txtPassword.ShowPlaceHolderText = true;
            this.txtPassword.ShowTextAbove = true;
            this.txtPassword.ShowTextWhenDisabled = true;
            this.txtPassword.Size = new System.Drawing.Size(186, 38);
            this.txtPassword.TabIndex = 71;
            this.txtPassword.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.txtPassword.UsePasswordChar = true;
            this.txtPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPassword_KeyPress);
            // 
            // pnlNoKeys
            // 
            this.pnlNoKeys.Controls.Add(this.llblNoKeysYet);
            this.pnlNoKeys.Controls.Add(this.label2);
            this.pnlNoKeys.Location = new System.Drawing.Point(5, 4);
            this.pnlNoKeys.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlNoKeys.Name = "pnlNoKeys";
            this.pnlNoKeys.Size = new System.Drawing.Size(200, 90);
            this.pnlNoKeys.TabIndex = 115;
            // 
            // llblNoKeysYet
            // 
            this.llblNoKeysYet.AutoSize = true;
            this.llblNoKeysYet.DisabledLinkColor = System.Drawing.Color.DimGray;
            this.llblNoKeysYet.HideInPrivacyMode = false;
            this.llblNoKeysYet.LinkArea = new System.Windows.Forms.LinkArea(21, 7);
            this.llblNoKeysYet.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.llblNoKeysYet.Location = new System.Drawing.Point(16, 48);
            this.llblNoKeysYet.Name = "llblNoKeysYet";
            this.llblNoKeysYet.PrivacyModeReplacementText = "***";
            this.llblNoKeysYet.Size = new System.Drawing.Size(136, 21);
            this.llblNoKeysYet.TabIndex = 114;
            this.llblNoKeysYet.TabStop = true;
            this.llblNoKeysYet.Text = "To get started click Here";
            this.llblNoKeysYet.UseCompatibleTextRendering = true;
            this.llblNoKeysYet.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llblNoKeysYet_LinkClicked);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.label2.ForeColor = System.Drawing.Color.FromArgb(44, 75, 133);
            this.label2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label2.Location = new System.Drawing.Point(16, 14);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 15);
            this.label2.TabIndex = 113;
            this.label2.Text = "No Keys Yet!";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // frmPMAccounts
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(608, 685);
            this.CloseButton = false;
            this.CloseButtonVisible = false;
            this.Controls.Add(this.pnlError);
            this.Controls.Add(this.dgvAccounts);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "frmPMAccounts";
            this.Opacity = 0.5D;
            this.ShowIcon = false;
            this.Text = "Loaded Accounts";
            this.Load += new System.EventHandler(this.frmPMAccounts_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvAccounts)).EndInit();
            this.cmsAccounts.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.pnlError.ResumeLayout(false);
            this.pnlPassword.ResumeLayout(false);
            this.pnlNoKeys.ResumeLayout(false);
            this.pnlNoKeys.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dgvAccounts;
        private System.Windows.Forms.ContextMenuStrip cmsAccounts;
        private Sandwich.CustomControls.swToolStripMenuItem miUnloadSelectedCMS;
        private Sandwich.CustomControls.swToolStripMenuItem miReloadSelectedCMS;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private Sandwich.CustomControls.swToolStripMenuItem loadToolStripMenuItem;
        private Sandwich.CustomControls.swToolStripMenuItem miLoadAll;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private Sandwich.CustomControls.swToolStripMenuItem miLoadFromDialog;
        private Sandwich.CustomControls.swToolStripMenuItem miLoadTag;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private Sandwich.CustomControls.swToolStripMenuItem miLoadLast;
        private Sandwich.CustomControls.swToolStripMenuItem miUnload;
        private Sandwich.CustomControls.swToolStripMenuItem miUnloadAll;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        private Sandwich.CustomControls.swToolStripMenuItem miUnloadSelected;
        private Sandwich.CustomControls.swToolStripMenuItem miReload;
        private Sandwich.CustomControls.swToolStripMenuItem miReloadAll;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private Sandwich.CustomControls.swToolStripMenuItem miReloadSelected;
        private System.Windows.Forms.Panel pnlError;
        private System.Windows.Forms.Panel pnlPassword;
        private Sandwich.CustomControls.swButton btnPassword;
        private Sandwich.CustomControls.swTextBox txtPassword;
        private System.Windows.Forms.Panel pnlNoKeys;
        private Sandwich.CustomControls.swLinkLabel llblNoKeysYet;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private Sandwich.CustomControls.swToolStripMenuItem miEditKey;
        private Sandwich.CustomControls.swToolStripMenuItem miTradeDMA;
        private Sandwich.CustomControls.swToolStripMenuItem miRestRequestDetails;
        private System.Windows.Forms.DataGridViewTextBoxColumn colExchange;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSite;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStatus;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAccountName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLoad;
        private System.Windows.Forms.DataGridViewTextBoxColumn colRpm;
        private System.Windows.Forms.DataGridViewTextBoxColumn colOrders;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPositions;
    }
}
