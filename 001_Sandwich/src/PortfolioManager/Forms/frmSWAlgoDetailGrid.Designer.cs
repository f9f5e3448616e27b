using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;

namespace Sandwich.PortfolioManager.Forms
{
    partial class frmSWAlgoDetailGrid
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Sandwich.CustomControls.AdvancedDataGridView.TableProperties tableProperties1 = new Sandwich.CustomControls.AdvancedDataGridView.TableProperties();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSWAlgoDetailGrid));
            this.swTableComponentContainer1 = new Sandwich.CustomControls.AdvancedDataGridView.swTableComponentContainer();
            this.swFilterCollectionPanel1 = new Sandwich.CustomControls.AdvancedDataGridView.swFilterCollectionPanel();
            this.swSidePanel = new Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel();
            this.swFilterSide1 = new UI_Prototypes.QuickFilters.Filters.swFilterSide();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.swCollapsablePanel4 = new Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel();
            this.swFilterCoin1 = new UI_Prototypes.QuickFilters.Filters.swFilterCoin();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.swCollapsablePanel1 = new Sandwich.CustomControls.AdvancedDataGridView.swCollapsablePanel();
            this.swFilterAccount1 = new UI_Prototypes.QuickFilters.Filters.swFilterAccount();
            this.swFilterHideArchived1 = new Sandwich.CustomControls.AdvancedDataGridView.swFilterHideArchived();
            this.swTableController1 = new Sandwich.CustomControls.AdvancedDataGridView.swTableController();
            this.swAlgosTable1 = new Sandwich.PortfolioManager.Forms.Algos.swAlgosTable();
            this.swTableHeader1 = new Sandwich.CustomControls.AdvancedDataGridView.swTableHeader();
            this.ucCBHideArchived = new Sandwich.CustomControls.swCheckBox();
            this.btnDeleteArchived = new Sandwich.CustomControls.swButton();
            this.btnArchiveCompleted = new Sandwich.CustomControls.swButton();
            this.btnStopAll = new Sandwich.CustomControls.swButton();
            this.btnStopSelected = new Sandwich.CustomControls.swButton();
            this.btnStartAll = new Sandwich.CustomControls.swButton();
            this.btnStartSelected = new Sandwich.CustomControls.swButton();
            this.swTableComponentContainer1.SuspendLayout();
            this.swFilterCollectionPanel1.ContentsPanel.SuspendLayout();
            this.swFilterCollectionPanel1.SuspendLayout();
            this.swSidePanel.ContentsPanel.SuspendLayout();
            this.swSidePanel.SuspendLayout();
            this.swCollapsablePanel4.ContentsPanel.SuspendLayout();
            this.swCollapsablePanel4.SuspendLayout();
            this.swCollapsablePanel1.ContentsPanel.SuspendLayout();
            this.swCollapsablePanel1.SuspendLayout();
            this.swTableHeader1.ContentsPanel.SuspendLayout();
            this.swTableHeader1.SuspendLayout();
            this.SuspendLayout();
            // 
            // swTableComponentContainer1
            // 
            tableProperties1.ActionItemBackColor = System.Drawing.Color.LightGray;
            tableProperties1.ActionItemFont = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Bold);
            tableProperties1.ActionItemForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            tableProperties1.ActionItemHeight = 40;
            tableProperties1.ActionItemWidth = 40;
            tableProperties1.BodyColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            tableProperties1.BodyPadding = 5;
            tableProperties1.FilterVisible = true;
            tableProperties1.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            tableProperties1.HeaderFont = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Bold);
            tableProperties1.HeaderForeColor = System.Drawing.Color.White;
            tableProperties1.HeaderHeight = 45;
            tableProperties1.HeaderText = null;
            tableProperties1.SplitterBodyColor = System.Drawing.Color.LightGray;
            tableProperties1.SplitterCollapseWidth = 1;
            tableProperties1.SplitterExpandWidth = 5;
            tableProperties1.SplitterHeaderColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(71)))), ((int)(((byte)(79)))));
            tableProperties1.SplitterMinSize = 250;
            this.swTableComponentContainer1.Ats = tableProperties1;
            this.swTableComponentContainer1.Controls.Add(this.swFilterCollectionPanel1);
            this.swTableComponentContainer1.Controls.Add(this.swTableController1);
            this.swTableComponentContainer1.Controls.Add(this.swAlgosTable1);
            this.swTableComponentContainer1.Controls.Add(this.swTableHeader1);
            this.swTableComponentContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swTableComponentContainer1.Location = new System.Drawing.Point(0, 0);
            this.swTableComponentContainer1.Name = "swTableComponentContainer1";
            this.swTableComponentContainer1.Size = new System.Drawing.Size(1365, 783);
            this.swTableComponentContainer1.TabIndex = 1;
            // 
            // swFilterCollectionPanel1
            // 
            // 
            // swFilterCollectionPanel1.ContentsPanel
            // 
            this.swFilterCollectionPanel1.ContentsPanel.Controls.Add(this.swSidePanel);
            this.swFilterCollectionPanel1.ContentsPanel.Controls.Add(this.splitter2);
            this.swFilterCollectionPanel1.ContentsPanel.Controls.Add(this.swCollapsablePanel4);
            this.swFilterCollectionPanel1.ContentsPanel.Controls.Add(this.splitter1);
            this.swFilterCollectionPanel1.ContentsPanel.Controls.Add(this.swCollapsablePanel1);
            this.swFilterCollectionPanel1.ContentsPanel.Controls.Add(this.swFilterHideArchived1);
            this.swFilterCollectionPanel1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swFilterCollectionPanel1.ContentsPanel.Enabled = false;
            this.swFilterCollectionPanel1.ContentsPanel.Location = new System.Drawing.Point(0, 26);
            this.swFilterCollectionPanel1.ContentsPanel.Name = "ContentsPanel";
            this.swFilterCollectionPanel1.ContentsPanel.Size = new System.Drawing.Size(241, 461);
            this.swFilterCollectionPanel1.ContentsPanel.TabIndex = 1;
            this.swFilterCollectionPanel1.HeaderHeight = 26;
            this.swFilterCollectionPanel1.Location = new System.Drawing.Point(990, 170);
            this.swFilterCollectionPanel1.Name = "swFilterCollectionPanel1";
            this.swFilterCollectionPanel1.Size = new System.Drawing.Size(241, 487);
            this.swFilterCollectionPanel1.TabIndex = 21;
            this.swFilterCollectionPanel1.Title = "Filters";
            // 
            // swSidePanel
            // 
            // 
            // swSidePanel.ContentsPanel
            // 
            this.swSidePanel.ContentsPanel.Controls.Add(this.swFilterSide1);
            this.swSidePanel.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swSidePanel.ContentsPanel.Enabled = false;
            this.swSidePanel.ContentsPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.swSidePanel.ContentsPanel.Location = new System.Drawing.Point(0, 26);
            this.swSidePanel.ContentsPanel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.swSidePanel.ContentsPanel.Name = "ContentsPanel";
            this.swSidePanel.ContentsPanel.Size = new System.Drawing.Size(241, 51);
            this.swSidePanel.ContentsPanel.TabIndex = 2;
            this.swSidePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.swSidePanel.IsCollapsed = true;
            this.swSidePanel.Location = new System.Drawing.Point(0, 342);
            this.swSidePanel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.swSidePanel.Name = "swSidePanel";
            this.swSidePanel.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.swSidePanel.Size = new System.Drawing.Size(241, 77);
            this.swSidePanel.Splitter = this.splitter2;
            this.swSidePanel.T_HeaderClearButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            this.swSidePanel.T_HeaderExpandCollapseFont = new System.Drawing.Font("Segoe UI Symbol", 10F);
            this.swSidePanel.T_HeaderTitleFont = new System.Drawing.Font("Segoe UI Semibold", 10F);
            this.swSidePanel.TabIndex = 7;
            this.swSidePanel.Title = "Algo Side";
            // 
            // swFilterSide1
            // 
            this.swFilterSide1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swFilterSide1.Location = new System.Drawing.Point(0, 0);
            this.swFilterSide1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.swFilterSide1.Name = "swFilterSide1";
            this.swFilterSide1.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.swFilterSide1.QuantityExchangePropName = "TotalOrderVolume";
            this.swFilterSide1.Size = new System.Drawing.Size(241, 51);
            this.swFilterSide1.TabIndex = 0;
            // 
            // splitter2
            // 
            this.splitter2.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter2.Location = new System.Drawing.Point(0, 339);
            this.splitter2.Name = "splitter2";
            this.splitter2.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.splitter2.Size = new System.Drawing.Size(241, 3);
            this.splitter2.TabIndex = 8;
            this.splitter2.TabStop = false;
            // 
            // swCollapsablePanel4
            // 
            // 
            // swCollapsablePanel4.ContentsPanel
            // 
            this.swCollapsablePanel4.ContentsPanel.Controls.Add(this.swFilterCoin1);
            this.swCollapsablePanel4.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swCollapsablePanel4.ContentsPanel.Enabled = false;
            this.swCollapsablePanel4.ContentsPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.swCollapsablePanel4.ContentsPanel.Location = new System.Drawing.Point(0, 26);
            this.swCollapsablePanel4.ContentsPanel.Name = "ContentsPanel";
            this.swCollapsablePanel4.ContentsPanel.Size = new System.Drawing.Size(241, 116);
            this.swCollapsablePanel4.ContentsPanel.TabIndex = 2;
            this.swCollapsablePanel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.swCollapsablePanel4.IsCollapsed = true;
            this.swCollapsablePanel4.Location = new System.Drawing.Point(0, 197);
            this.swCollapsablePanel4.Name = "swCollapsablePanel4";
            this.swCollapsablePanel4.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.swCollapsablePanel4.Size = new System.Drawing.Size(241, 142);
            this.swCollapsablePanel4.Splitter = null;
            this.swCollapsablePanel4.T_HeaderClearButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            this.swCollapsablePanel4.T_HeaderExpandCollapseFont = new System.Drawing.Font("Segoe UI Symbol", 10F);
            this.swCollapsablePanel4.T_HeaderTitleFont = new System.Drawing.Font("Segoe UI Semibold", 10F);
            this.swCollapsablePanel4.TabIndex = 3;
            this.swCollapsablePanel4.Title = "Base Currency";
            // 
            // swFilterCoin1
            // 
            this.swFilterCoin1.CategoryPropertyName = "";
            this.swFilterCoin1.DataPropertyName = "BaseCurrency";
            this.swFilterCoin1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swFilterCoin1.Location = new System.Drawing.Point(0, 0);
            this.swFilterCoin1.Name = "swFilterCoin1";
            this.swFilterCoin1.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.swFilterCoin1.Size = new System.Drawing.Size(241, 116);
            this.swFilterCoin1.SortPropertyName = "TotalOrderVolume";
            this.swFilterCoin1.TabIndex = 0;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(0, 194);
            this.splitter1.Name = "splitter1";
            this.splitter1.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.splitter1.Size = new System.Drawing.Size(241, 3);
            this.splitter1.TabIndex = 4;
            this.splitter1.TabStop = false;
            // 
            // swCollapsablePanel1
            // 
            // 
            // swCollapsablePanel1.ContentsPanel
            // 
            this.swCollapsablePanel1.ContentsPanel.Controls.Add(this.swFilterAccount1);
            this.swCollapsablePanel1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swCollapsablePanel1.ContentsPanel.Enabled = false;
            this.swCollapsablePanel1.ContentsPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.swCollapsablePanel1.ContentsPanel.Location = new System.Drawing.Point(0, 26);
            this.swCollapsablePanel1.ContentsPanel.Name = "ContentsPanel";
            this.swCollapsablePanel1.ContentsPanel.Size = new System.Drawing.Size(241, 74);
            this.swCollapsablePanel1.ContentsPanel.TabIndex = 2;
            this.swCollapsablePanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.swCollapsablePanel1.IsCollapsed = true;
            this.swCollapsablePanel1.Location = new System.Drawing.Point(0, 23);
            this.swCollapsablePanel1.Name = "swCollapsablePanel1";
            this.swCollapsablePanel1.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.swCollapsablePanel1.Size = new System.Drawing.Size(241, 100);
            this.swCollapsablePanel1.Splitter = this.splitter1;
            this.swCollapsablePanel1.T_HeaderClearButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            this.swCollapsablePanel1.T_HeaderExpandCollapseFont = new System.Drawing.Font("Segoe UI Symbol", 10F);
            this.swCollapsablePanel1.T_HeaderTitleFont = new System.Drawing.Font("Segoe UI Semibold", 10F);
            this.swCollapsablePanel1.TabIndex = 0;
            this.swCollapsablePanel1.Title = "Accounts";
            // 
            // swFilterAccount1
            // 
            this.swFilterAccount1.AccountDataPropertyName = "AccountName";
            this.swFilterAccount1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swFilterAccount1.ExchangeDataPropertyName = "Exchange";
            this.swFilterAccount1.KeyDataPropertyName = "ApiKeyUniqueId";
            this.swFilterAccount1.Location = new System.Drawing.Point(0, 0);
            this.swFilterAccount1.Name = "swFilterAccount1";
            this.swFilterAccount1.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.swFilterAccount1.Size = new System.Drawing.Size(241, 74);
            this.swFilterAccount1.TabIndex = 0;
            // 
            // swFilterHideArchived1
            // 
            this.swFilterHideArchived1.Dock = System.Windows.Forms.DockStyle.Top;
            this.swFilterHideArchived1.Location = new System.Drawing.Point(0, 0);
            this.swFilterHideArchived1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.swFilterHideArchived1.Name = "swFilterHideArchived1";
            this.swFilterHideArchived1.Size = new System.Drawing.Size(241, 23);
            this.swFilterHideArchived1.TabIndex = 9;
            this.swFilterHideArchived1.Visible = false;
            // 
            // swTableController1
            // 
            // 
            // swTableController1.ContentsPanel
            // 
            this.swTableController1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swTableController1.ContentsPanel.Enabled = false;
            this.swTableController1.ContentsPanel.Location = new System.Drawing.Point(0, 45);
            this.swTableController1.ContentsPanel.Name = "ContentsPanel";
            this.swTableController1.ContentsPanel.Size = new System.Drawing.Size(40, 329);
            this.swTableController1.ContentsPanel.TabIndex = 2;
            this.swTableController1.Location = new System.Drawing.Point(91, 170);
            this.swTableController1.Name = "swTableController1";
            this.swTableController1.Size = new System.Drawing.Size(183, 374);
            this.swTableController1.TabIndex = 3;
            this.swTableController1.Text = "swTableController1";
            // 
            // swAlgosTable1
            // 
            this.swAlgosTable1.Location = new System.Drawing.Point(544, 208);
            this.swAlgosTable1.Name = "swAlgosTable1";
            this.swAlgosTable1.Size = new System.Drawing.Size(384, 211);
            this.swAlgosTable1.TabIndex = 2;
            // 
            // swTableHeader1
            // 
            this.swTableHeader1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.swTableHeader1.Collapsable = false;
            // 
            // swTableHeader1.ContentsPanel
            // 
            this.swTableHeader1.ContentsPanel.Controls.Add(this.ucCBHideArchived);
            this.swTableHeader1.ContentsPanel.Controls.Add(this.btnDeleteArchived);
            this.swTableHeader1.ContentsPanel.Controls.Add(this.btnArchiveCompleted);
            this.swTableHeader1.ContentsPanel.Controls.Add(this.btnStopAll);
            this.swTableHeader1.ContentsPanel.Controls.Add(this.btnStopSelected);
            this.swTableHeader1.ContentsPanel.Controls.Add(this.btnStartAll);
            this.swTableHeader1.ContentsPanel.Controls.Add(this.btnStartSelected);
            this.swTableHeader1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swTableHeader1.ContentsPanel.Enabled = false;
            this.swTableHeader1.ContentsPanel.Location = new System.Drawing.Point(312, 0);
            this.swTableHeader1.ContentsPanel.Name = "ContentsPanel";
            this.swTableHeader1.ContentsPanel.Size = new System.Drawing.Size(832, 45);
            this.swTableHeader1.ContentsPanel.TabIndex = 2;
            this.swTableHeader1.DataBindingComplete = false;
            this.swTableHeader1.DisableRowSelectColumn = false;
            this.swTableHeader1.Expanded = true;
            this.swTableHeader1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.swTableHeader1.GroupBoxBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(106)))), ((int)(((byte)(115)))));
            this.swTableHeader1.GroupBoxPadding = 5;
            this.swTableHeader1.HeaderText = null;
            this.swTableHeader1.Location = new System.Drawing.Point(26, 40);
            this.swTableHeader1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.swTableHeader1.Name = "swTableHeader1";
            this.swTableHeader1.Selected = null;
            this.swTableHeader1.Size = new System.Drawing.Size(1144, 45);
            this.swTableHeader1.TabIndex = 0;
            // 
            // ucCBHideArchived
            // 
            this.ucCBHideArchived.Appearance = System.Windows.Forms.Appearance.Button;
            this.ucCBHideArchived.BoldFontOnCheck = false;
            this.ucCBHideArchived.CheckBoxText = "Hide Archived";
            this.ucCBHideArchived.CheckStyle = Sandwich.CustomControls.swCheckBox.Style.Tick;
            this.ucCBHideArchived.Dock = System.Windows.Forms.DockStyle.Right;
            this.ucCBHideArchived.FlatAppearance.BorderSize = 0;
            this.ucCBHideArchived.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.ucCBHideArchived.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.ucCBHideArchived.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ucCBHideArchived.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            this.ucCBHideArchived.HalfChecked = false;
            this.ucCBHideArchived.LightColorFont = true;
            this.ucCBHideArchived.Location = new System.Drawing.Point(687, 0);
            this.ucCBHideArchived.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.ucCBHideArchived.Name = "ucCBHideArchived";
            this.ucCBHideArchived.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.ucCBHideArchived.Size = new System.Drawing.Size(113, 45);
            this.ucCBHideArchived.TabIndex = 23;
            this.ucCBHideArchived.UseVisualStyleBackColor = false;
            this.ucCBHideArchived.CheckedChanged += new System.EventHandler(this.ucCBShowArchived_CheckedChanged);
            // 
            // btnDeleteArchived
            // 
            this.btnDeleteArchived.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(19)))), ((int)(((byte)(54)))), ((int)(((byte)(59)))));
            this.btnDeleteArchived.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnDeleteArchived.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.btnDeleteArchived.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteArchived.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.btnDeleteArchived.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnDeleteArchived.Image = global::Sandwich.Properties.Resources.Broom_White;
            this.btnDeleteArchived.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.btnDeleteArchived.ImageDisabled = global::Sandwich.Properties.Resources.Broom_Gray;
            this.btnDeleteArchived.Location = new System.Drawing.Point(557, 0);
            this.btnDeleteArchived.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnDeleteArchived.Name = "btnDeleteArchived";
            this.btnDeleteArchived.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.btnDeleteArchived.ShowBorder = false;
            this.btnDeleteArchived.Size = new System.Drawing.Size(130, 45);
            this.btnDeleteArchived.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.btnDeleteArchived.TabIndex = 22;
            this.btnDeleteArchived.Text = "Delete Archived";
            this.btnDeleteArchived.UseVisualStyleBackColor = false;
            this.btnDeleteArchived.Click += new System.EventHandler(this.btnDeleteArchived_Click);
            // 
            // btnArchiveCompleted
            // 
            this.btnArchiveCompleted.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(19)))), ((int)(((byte)(54)))), ((int)(((byte)(59)))));
            this.btnArchiveCompleted.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnArchiveCompleted.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.btnArchiveCompleted.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnArchiveCompleted.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.btnArchiveCompleted.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnArchiveCompleted.Image = global::Sandwich.Properties.Resources.Broom_White;
            this.btnArchiveCompleted.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.btnArchiveCompleted.ImageDisabled = global::Sandwich.Properties.Resources.Broom_Gray;
            this.btnArchiveCompleted.Location = new System.Drawing.Point(412, 0);
            this.btnArchiveCompleted.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnArchiveCompleted.Name = "btnArchiveCompleted";
            this.btnArchiveCompleted.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.btnArchiveCompleted.ShowBorder = false;
            this.btnArchiveCompleted.Size = new System.Drawing.Size(145, 45);
            this.btnArchiveCompleted.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.btnArchiveCompleted.TabIndex = 19;
            this.btnArchiveCompleted.Text = "Archive Completed";
            this.btnArchiveCompleted.UseVisualStyleBackColor = false;
            this.btnArchiveCompleted.Click += new System.EventHandler(this.btnArchiveCompleted_Click);
            // 
            // btnStopAll
            // 
            this.btnStopAll.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(19)))), ((int)(((byte)(54)))), ((int)(((byte)(59)))));
            this.btnStopAll.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnStopAll.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.btnStopAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStopAll.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.btnStopAll.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnStopAll.Image = ((System.Drawing.Image)(resources.GetObject("btnStopAll.Image")));
            this.btnStopAll.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.btnStopAll.ImageDisabled = global::Sandwich.Properties.Resources.Cancel_Gray;
            this.btnStopAll.Location = new System.Drawing.Point(325, 0);
            this.btnStopAll.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnStopAll.Name = "btnStopAll";
            this.btnStopAll.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnStopAll.ShowBorder = false;
            this.btnStopAll.Size = new System.Drawing.Size(87, 45);
            this.btnStopAll.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.btnStopAll.TabIndex = 18;
            this.btnStopAll.Text = "Stop All";
            this.btnStopAll.UseVisualStyleBackColor = false;
            this.btnStopAll.Click += new System.EventHandler(this.btnStopAll_Click);
            // 
            // btnStopSelected
            // 
            this.btnStopSelected.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(19)))), ((int)(((byte)(54)))), ((int)(((byte)(59)))));
            this.btnStopSelected.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnStopSelected.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.btnStopSelected.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStopSelected.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.btnStopSelected.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnStopSelected.Image = ((System.Drawing.Image)(resources.GetObject("btnStopSelected.Image")));
            this.btnStopSelected.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.btnStopSelected.ImageDisabled = global::Sandwich.Properties.Resources.Cancel_Gray;
            this.btnStopSelected.Location = new System.Drawing.Point(206, 0);
            this.btnStopSelected.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnStopSelected.Name = "btnStopSelected";
            this.btnStopSelected.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnStopSelected.ShowBorder = false;
            this.btnStopSelected.Size = new System.Drawing.Size(119, 45);
            this.btnStopSelected.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.btnStopSelected.TabIndex = 17;
            this.btnStopSelected.Text = "Stop Selected";
            this.btnStopSelected.UseVisualStyleBackColor = false;
            this.btnStopSelected.Click += new System.EventHandler(this.btnStopSelected_Click);
            // 
            // btnStartAll
            // 
            this.btnStartAll.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(19)))), ((int)(((byte)(54)))), ((int)(((byte)(59)))));
            this.btnStartAll.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnStartAll.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.btnStartAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStartAll.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.btnStartAll.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnStartAll.Image = ((System.Drawing.Image)(resources.GetObject("btnStartAll.Image")));
            this.btnStartAll.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.btnStartAll.ImageDisabled = global::Sandwich.Properties.Resources.Cancel_Gray;
            this.btnStartAll.Location = new System.Drawing.Point(119, 0);
            this.btnStartAll.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnStartAll.Name = "btnStartAll";
            this.btnStartAll.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnStartAll.ShowBorder = false;
            this.btnStartAll.Size = new System.Drawing.Size(87, 45);
            this.btnStartAll.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.btnStartAll.TabIndex = 21;
            this.btnStartAll.Text = "Start All";
            this.btnStartAll.UseVisualStyleBackColor = false;
            this.btnStartAll.Click += new System.EventHandler(this.btnStartAll_Click);
            // 
            // btnStartSelected
            // 
            this.btnStartSelected.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(19)))), ((int)(((byte)(54)))), ((int)(((byte)(59)))));
            this.btnStartSelected.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnStartSelected.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.btnStartSelected.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStartSelected.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.btnStartSelected.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnStartSelected.Image = ((System.Drawing.Image)(resources.GetObject("btnStartSelected.Image")));
            this.btnStartSelected.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.btnStartSelected.ImageDisabled = global::Sandwich.Properties.Resources.Cancel_Gray;
            this.btnStartSelected.Location = new System.Drawing.Point(0, 0);
            this.btnStartSelected.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnStartSelected.Name = "btnStartSelected";
            this.btnStartSelected.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnStartSelected.ShowBorder = false;
            this.btnStartSelected.Size = new System.Drawing.Size(119, 45);
            this.btnStartSelected.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.btnStartSelected.TabIndex = 20;
            this.btnStartSelected.Text = "Start Selected";
            this.btnStartSelected.UseVisualStyleBackColor = false;
            this.btnStartSelected.Click += new System.EventHandler(this.btnStartSelected_Click);
            // 
            // frmSWAlgoDetailGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1365, 783);
            this.Controls.Add(this.swTableComponentContainer1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmSWAlgoDetailGrid";
            this.Text = "Algos Detail Grid";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmSWAlgoDetailGrid_FormClosing);
            this.Load += new System.EventHandler(this.frmAlgoDetailTable_Load);
            this.swTableComponentContainer1.ResumeLayout(false);
            this.swFilterCollectionPanel1.ContentsPanel.ResumeLayout(false);
            this.swFilterCollectionPanel1.ResumeLayout(false);
            this.swSidePanel.ContentsPanel.ResumeLayout(false);
            this.swSidePanel.ResumeLayout(false);
            this.swCollapsablePanel4.ContentsPanel.ResumeLayout(false);
            this.swCollapsablePanel4.ResumeLayout(false);
            this.swCollapsablePanel1.ContentsPanel.ResumeLayout(false);
            this.swCollapsablePanel1.ResumeLayout(false);
            this.swTableHeader1.ContentsPanel.ResumeLayout(false);
            this.swTableHeader1.ResumeLayout(false);
            this.swTableHeader1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private swTableComponentContainer swTableComponentContainer1;
        private Sandwich.CustomControls.AdvancedDataGridView.swTableHeader swTableHeader1;
        private Sandwich.PortfolioManager.Forms.Algos.swAlgosTable swAlgosTable1;
        private Sandwich.CustomControls.swButton btnStopAll;
        private Sandwich.CustomControls.swButton btnStopSelected;
        private Sandwich.CustomControls.swButton btnArchiveCompleted;
        private Sandwich.CustomControls.swButton btnStartAll;
        private Sandwich.CustomControls.swButton btnStartSelected;
        private Sandwich.CustomControls.swButton btnDeleteArchived;
        private Sandwich.CustomControls.swCheckBox ucCBHideArchived;
        private swTableController swTableController1;
        private CustomControls.AdvancedDataGridView.swFilterCollectionPanel swFilterCollectionPanel1;
        private CustomControls.AdvancedDataGridView.swCollapsablePanel swCollapsablePanel4;
        private UI_Prototypes.QuickFilters.Filters.swFilterCoin swFilterCoin1;
        private System.Windows.Forms.Splitter splitter1;
        private CustomControls.AdvancedDataGridView.swCollapsablePanel swCollapsablePanel1;
        private UI_Prototypes.QuickFilters.Filters.swFilterAccount swFilterAccount1;
        private CustomControls.AdvancedDataGridView.swCollapsablePanel swSidePanel;
        private UI_Prototypes.QuickFilters.Filters.swFilterSide swFilterSide1;
        private System.Windows.Forms.Splitter splitter2;
        private CustomControls.AdvancedDataGridView.swFilterHideArchived swFilterHideArchived1;
    }
}
