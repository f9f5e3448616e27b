namespace Sandwich.SupportTools.ApiKeys.Controls {
    partial class ucApiKeyTable {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing) {
                Sandwich.Theming.ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            }
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            Sandwich.CustomControls.AdvancedDataGridView.TableProperties tableProperties1 = new Sandwich.CustomControls.AdvancedDataGridView.TableProperties();
            this.swTableComponentContainer1 = new Sandwich.CustomControls.AdvancedDataGridView.swTableComponentContainer();
            this.swApiKeyTable1 = new Sandwich.SupportTools.ApiKeys.Controls.swApiKeyTable();
            this.swTableHeader1 = new Sandwich.CustomControls.AdvancedDataGridView.swTableHeader();
            this.btnDeleteSelect = new Sandwich.CustomControls.swButton();
            this.btnAddKey = new Sandwich.CustomControls.swButton();
            this.btnEditSelected = new Sandwich.CustomControls.swButton();
            this.btnLoadSelected = new Sandwich.CustomControls.swButton();
            this.btnLoadAll = new Sandwich.CustomControls.swButton();
            this.btnTags = new Sandwich.CustomControls.swButton();
            this.cmsTagsMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miAddNewTag = new System.Windows.Forms.ToolStripMenuItem();
            this.miAddExistingTag = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.miRemoveSingle = new System.Windows.Forms.ToolStripMenuItem();
            this.miRemoveAll = new System.Windows.Forms.ToolStripMenuItem();
            this.swTableComponentContainer1.SuspendLayout();
            this.swTableHeader1.ContentsPanel.SuspendLayout();
            this.swTableHeader1.SuspendLayout();
            this.cmsTagsMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // swTableComponentContainer1
            // 
            tableProperties1.ActionItemBackColor = System.Drawing.Color.LightGray;
            tableProperties1.ActionItemFont = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            tableProperties1.ActionItemForeColor = System.Drawing.Color.FromArgb(37, 86, 95);
            tableProperties1.ActionItemHeight = 40;
            tableProperties1.ActionItemWidth = 40;
            tableProperties1.BodyColor = System.Drawing.Color.FromArgb(230, 230, 230);
            tableProperties1.BodyPadding = 5;
            tableProperties1.FilterVisible = true;
            tableProperties1.HeaderBackColor = System.Drawing.Color.FromArgb(37, 86, 95);
            tableProperties1.HeaderFont = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            tableProperties1.HeaderForeColor = System.Drawing.Color.White;
            tableProperties1.HeaderHeight = 45;
            tableProperties1.HeaderText = "Toolbox";
            tableProperties1.SplitterBodyColor = System.Drawing.Color.LightGray;
            tableProperties1.SplitterCollapseWidth = 1;
            tableProperties1.SplitterExpandWidth = 5;
            tableProperties1.SplitterHeaderColor = System.Drawing.Color.FromArgb(30, 71, 79);
            tableProperties1.SplitterMinSize = 250;
            this.swTableComponentContainer1.Ats = tableProperties1;
            this.swTableComponentContainer1.Controls.Add(this.swApiKeyTable1);
            this.swTableComponentContainer1.Controls.Add(this.swTableHeader1);
            this.swTableComponentContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swTableComponentContainer1.Location = new System.Drawing.Point(0, 0);
            this.swTableComponentContainer1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.swTableComponentContainer1.Name = "swTableComponentContainer1";
            this.swTableComponentContainer1.Size = new System.Drawing.Size(1032, 492);
            this.swTableComponentContainer1.TabIndex = 5;
            // 
            // swApiKeyTable1
            // 
            this.swApiKeyTable1.Location = new System.Drawing.Point(149, 89);
            this.swApiKeyTable1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.swApiKeyTable1.Name = "swApiKeyTable1";
            this.swApiKeyTable1.Size = new System.Drawing.Size(564, 314);
            this.swApiKeyTable1.TabIndex = 4;
            // 
            // swTableHeader1
            // 
            this.swTableHeader1.BackColor = System.Drawing.Color.FromArgb(37, 86, 95);
            // 
            // swTableHeader1.ContentsPanel
            // 
            this.swTableHeader1.ContentsPanel.Controls.Add(this.btnDeleteSelect);
            this.swTableHeader1.ContentsPanel.Controls.Add(this.btnAddKey);
            this.swTableHeader1.ContentsPanel.Controls.Add(this.btnEditSelected);
            this.swTableHeader1.ContentsPanel.Controls.Add(this.btnLoadSelected);
            this.swTableHeader1.ContentsPanel.Controls.Add(this.btnLoadAll);
            this.swTableHeader1.ContentsPanel.Controls.Add(this.btnTags);
            this.swTableHeader1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swTableHeader1.ContentsPanel.Enabled = true;
            this.swTableHeader1.ContentsPanel.Location = new System.Drawing.Point(312, 0);
            this.swTableHeader1.ContentsPanel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.swTableHeader1.ContentsPanel.Name = "ContentsPanel";
            this.swTableHeader1.ContentsPanel.Size = new System.Drawing.Size(697, 45);
            this.swTableHeader1.ContentsPanel.TabIndex = 2;
            this.swTableHeader1.GroupBoxBorderColor = System.Drawing.Color.FromArgb(45, 106, 115);
            this.swTableHeader1.GroupBoxPadding = 5;
            this.swTableHeader1.Location = new System.Drawing.Point(4, 12);
            this.swTableHeader1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.swTableHeader1.Name = "swTableHeader1";
            this.swTableHeader1.Size = new System.Drawing.Size(1009, 45);
            this.swTableHeader1.TabIndex = 3;
            // 
            // btnDeleteSelect
            // 
            this.btnDeleteSelect.BackColor = System.Drawing.Color.FromArgb(19, 54, 59);
            this.btnDeleteSelect.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnDeleteSelect.Enabled = false;
            this.btnDeleteSelect.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            this.btnDeleteSelect.FlatAppearance.BorderSize = 0;
            this.btnDeleteSelect.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteSelect.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnDeleteSelect.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnDeleteSelect.Image = Sandwich.Properties.Resources.Minus_White;
            this.btnDeleteSelect.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDeleteSelect.ImageDisabled = Sandwich.Properties.Resources.Minus_Gray;
            this.btnDeleteSelect.Location = new System.Drawing.Point(535, 0);
            this.btnDeleteSelect.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnDeleteSelect.Name = "btnDeleteSelect";
            this.btnDeleteSelect.Padding = new System.Windows.Forms.Padding(18, 0, 18, 0);
            this.btnDeleteSelect.ShowBorder = false;
            this.btnDeleteSelect.Size = new System.Drawing.Size(135, 45);
            this.btnDeleteSelect.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.btnDeleteSelect.TabIndex = 19;
            this.btnDeleteSelect.Text = "Delete Selected";
            this.btnDeleteSelect.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnDeleteSelect.UseVisualStyleBackColor = false;
            this.btnDeleteSelect.Click += new System.EventHandler(this.btnDeleteSelect_Click);
            // 
            // btnAddKey
            // 
            this.btnAddKey.BackColor = System.Drawing.Color.FromArgb(19, 54, 59);
            this.btnAddKey.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnAddKey.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            this.btnAddKey.FlatAppearance.BorderSize = 0;
            this.btnAddKey.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddKey.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnAddKey.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnAddKey.Image = Sandwich.Properties.Resources.Add_White;
            this.btnAddKey.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAddKey.ImageDisabled = Sandwich.Properties.Resources.Add_Gray;
            this.btnAddKey.Location = new System.Drawing.Point(433, 0);
            this.btnAddKey.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnAddKey.Name = "btnAddKey";
            this.btnAddKey.Padding = new System.Windows.Forms.Padding(18, 0, 18, 0);
            this.btnAddKey.ShowBorder = false;
            this.btnAddKey.Size = new System.Drawing.Size(102, 45);
            this.btnAddKey.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.btnAddKey.TabIndex = 18;
            this.btnAddKey.Text = "Add Key";
            this.btnAddKey.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnAddKey.UseVisualStyleBackColor = false;
            this.btnAddKey.Click += new System.EventHandler(this.btnAddKey_Click);
            // 
            // btnEditSelected
            // 
            this.btnEditSelected.BackColor = System.Drawing.Color.FromArgb(19, 54, 59);
            this.btnEditSelected.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnEditSelected.Enabled = false;
            this.btnEditSelected.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            this.btnEditSelected.FlatAppearance.BorderSize = 0;
            this.btnEditSelected.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnEditSelected.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnEditSelected.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnEditSelected.Image = Sandwich.Properties.Resources.Pencil_White;
            this.btnEditSelected.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnEditSelected.ImageDisabled = Sandwich.Properties.Resources.Pencil_Gray;
            this.btnEditSelected.Location = new System.Drawing.Point(308, 0);
            this.btnEditSelected.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnEditSelected.Name = "btnEditSelected";
            this.btnEditSelected.Padding = new System.Windows.Forms.Padding(18, 0, 18, 0);
            this.btnEditSelected.ShowBorder = false;
            this.btnEditSelected.Size = new System.Drawing.Size(125, 45);
            this.btnEditSelected.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.btnEditSelected.TabIndex = 21;
            this.btnEditSelected.Text = "Edit Selected";
            this.btnEditSelected.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnEditSelected.UseVisualStyleBackColor = false;
            this.btnEditSelected.Click += new System.EventHandler(this.btnEditSelected_Click);
            // 
            // btnLoadSelected
            // 
            this.btnLoadSelected.BackColor = System.Drawing.Color.FromArgb(19, 54, 59);
            this.btnLoadSelected.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnLoadSelected.Enabled = false;
            this.btnLoadSelected.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            this.btnLoadSelected.FlatAppearance.BorderSize = 0;
            this.btnLoadSelected.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLoadSelected.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnLoadSelected.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnLoadSelected.Image = Sandwich.Properties.Resources.List_White;
            this.btnLoadSelected.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnLoadSelected.ImageDisabled = Sandwich.Properties.Resources.List_Gray;
            this.btnLoadSelected.Location = new System.Drawing.Point(176, 0);
            this.btnLoadSelected.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnLoadSelected.Name = "btnLoadSelected";
            this.btnLoadSelected.Padding = new System.Windows.Forms.Padding(18, 0, 18, 0);
            this.btnLoadSelected.ShowBorder = false;
            this.btnLoadSelected.Size = new System.Drawing.Size(132, 45);
            this.btnLoadSelected.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.btnLoadSelected.TabIndex = 16;
            this.btnLoadSelected.Text = "Load Selected";
            this.btnLoadSelected.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnLoadSelected.UseVisualStyleBackColor = false;
            this.btnLoadSelected.Click += new System.EventHandler(this.btnLoadSelected_Click);
            // 
            // btnLoadAll
            // 
            this.btnLoadAll.BackColor = System.Drawing.Color.FromArgb(19, 54, 59);
            this.btnLoadAll.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnLoadAll.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            this.btnLoadAll.FlatAppearance.BorderSize = 0;
            this.btnLoadAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLoadAll.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnLoadAll.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnLoadAll.Image = Sandwich.Properties.Resources.ForAll_White;
            this.btnLoadAll.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnLoadAll.ImageDisabled = Sandwich.Properties.Resources.ForAll_Gray;
            this.btnLoadAll.Location = new System.Drawing.Point(78, 0);
            this.btnLoadAll.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnLoadAll.Name = "btnLoadAll";
            this.btnLoadAll.Padding = new System.Windows.Forms.Padding(18, 0, 18, 0);
            this.btnLoadAll.ShowBorder = false;
            this.btnLoadAll.Size = new System.Drawing.Size(98, 45);
            this.btnLoadAll.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.btnLoadAll.TabIndex = 17;
            this.btnLoadAll.Text = "Load All";
            this.btnLoadAll.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnLoadAll.UseVisualStyleBackColor = false;
            this.btnLoadAll.Click += new System.EventHandler(this.btnLoadAll_Click);
            // 
            // btnTags
            // 
            this.btnTags.BackColor = System.Drawing.Color.FromArgb(19, 54, 59);
            this.btnTags.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnTags.Enabled = false;
            this.btnTags.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            this.btnTags.FlatAppearance.BorderSize = 0;
            this.btnTags.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTags.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnTags.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnTags.Image = Sandwich.Properties.Resources.Tag_White;
            this.btnTags.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnTags.ImageDisabled = Sandwich.Properties.Resources.Tag_Gray;
            this.btnTags.Location = new System.Drawing.Point(0, 0);
            this.btnTags.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnTags.Name = "btnTags";
            this.btnTags.Padding = new System.Windows.Forms.Padding(18, 0, 18, 0);
            this.btnTags.ShowBorder = false;
            this.btnTags.Size = new System.Drawing.Size(78, 45);
            this.btnTags.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.btnTags.TabIndex = 20;
            this.btnTags.Text = "Tags";
            this.btnTags.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnTags.UseVisualStyleBackColor = false;
            this.btnTags.Click += new System.EventHandler(this.btnTags_Click);
            // 
            // cmsTagsMenuStrip
            // 
            this.cmsTagsMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miAddNewTag,
            this.miAddExistingTag,
            this.toolStripSeparator4,
            this.miRemoveSingle,
            this.miRemoveAll});
            this.cmsTagsMenuStrip.Name = "cmsKeyManagement";
            this.cmsTagsMenuStrip.Size = new System.Drawing.Size(143, 98);
            this.cmsTagsMenuStrip.Opened += new System.EventHandler(this.cmsTags_DropDownOpening);
            // 
            // miAddNewTag
            // 
            this.miAddNewTag.Name = "miAddNewTag";
            this.miAddNewTag.Size = new System.Drawing.Size(142, 22);
            this.miAddNewTag.Text = "Add New";
            this.miAddNewTag.Click += new System.EventHandler(this.cmsTagAddNew_Click);
            // 
            // miAddExistingTag
            // 
            this.miAddExistingTag.Name = "miAddExistingTag";
            this.miAddExistingTag.Size = new System.Drawing.Size(142, 22);
            this.miAddExistingTag.Text = "Add Existing";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(139, 6);
            // 
            // miRemoveSingle
            // 
            this.miRemoveSingle.Name = "miRemoveSingle";
            this.miRemoveSingle.Size = new System.Drawing.Size(142, 22);
            this.miRemoveSingle.Text = "Remove One";
            // 
            // miRemoveAll
            // 
            this.miRemoveAll.Name = "miRemoveAll";
            this.miRemoveAll.Size = new System.Drawing.Size(142, 22);
            this.miRemoveAll.Text = "Remove All";
            this.miRemoveAll.Click += new System.EventHandler(this.cmsTagRemoveAll_Click);
            // 
            // ucApiKeyTable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.swTableComponentContainer1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "ucApiKeyTable";
            this.Size = new System.Drawing.Size(1032, 492);
            this.Load += new System.EventHandler(this.ucApiKeyTable_Load);
            this.swTableComponentContainer1.ResumeLayout(false);
            this.swTableHeader1.ContentsPanel.ResumeLayout(false);
            this.swTableHeader1.ResumeLayout(false);
            this.swTableHeader1.PerformLayout();
            this.cmsTagsMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Sandwich.CustomControls.AdvancedDataGridView.swTableComponentContainer swTableComponentContainer1;
        private swApiKeyTable swApiKeyTable1;
        private Sandwich.CustomControls.AdvancedDataGridView.swTableHeader swTableHeader1;
        private System.Windows.Forms.Label lblTotalUPnL;
        private Sandwich.CustomControls.swButton btnDeleteSelect;
        private Sandwich.CustomControls.swButton btnAddKey;
        private Sandwich.CustomControls.swButton btnLoadAll;
        private Sandwich.CustomControls.swButton btnLoadSelected;
        private Sandwich.CustomControls.swButton btnTags;
        private System.Windows.Forms.ContextMenuStrip cmsTagsMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem miAddNewTag;
        private System.Windows.Forms.ToolStripMenuItem miAddExistingTag;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem miRemoveSingle;
        private System.Windows.Forms.ToolStripMenuItem miRemoveAll;
        private Sandwich.CustomControls.swButton btnEditSelected;
    }
}
