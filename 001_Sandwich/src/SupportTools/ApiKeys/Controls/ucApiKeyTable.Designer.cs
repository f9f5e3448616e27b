using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Theming;
using System.ComponentModel;

namespace Sandwich.SupportTools.ApiKeys.Controls;

partial class ucApiKeyTable
{
    private IContainer components;
    private swTableComponentContainer swTableComponentContainer1;
    private swApiKeyTable swApiKeyTable1;
    private swTableHeader swTableHeader1;
    private Label lblTotalUPnL;
    private swButton btnDeleteSelect;
    private swButton btnAddKey;
    private swButton btnLoadAll;
    private swButton btnLoadSelected;
    private swButton btnTags;
    private ContextMenuStrip cmsTagsMenuStrip;
    private swToolStripMenuItem miAddNewTag;
    private swToolStripMenuItem miAddExistingTag;
    private ToolStripSeparator toolStripSeparator4;
    private swToolStripMenuItem miRemoveSingle;
    private swToolStripMenuItem miRemoveAll;
    private swButton btnEditSelected;

    private void InitializeComponent()
    {
        components = new Container();
        TableProperties tableProperties1 = new TableProperties();
        swTableComponentContainer1 = new swTableComponentContainer();
        swApiKeyTable1 = new swApiKeyTable();
        swTableHeader1 = new swTableHeader();
        btnDeleteSelect = new swButton();
        btnAddKey = new swButton();
        btnEditSelected = new swButton();
        btnLoadSelected = new swButton();
        btnLoadAll = new swButton();
        btnTags = new swButton();
        cmsTagsMenuStrip = new ContextMenuStrip(components);
        miAddNewTag = new swToolStripMenuItem();
        miAddExistingTag = new swToolStripMenuItem();
        toolStripSeparator4 = new ToolStripSeparator();
        miRemoveSingle = new swToolStripMenuItem();
        miRemoveAll = new swToolStripMenuItem();
        swTableComponentContainer1.SuspendLayout();
        swTableHeader1.ContentsPanel.SuspendLayout();
        swTableHeader1.SuspendLayout();
        cmsTagsMenuStrip.SuspendLayout();
        SuspendLayout();
        // 
        // swTableComponentContainer1
        // 
        tableProperties1.ActionItemBackColor = Color.LightGray;
        tableProperties1.ActionItemFont = new Font("Segoe UI Semibold", 12F);
        tableProperties1.ActionItemForeColor = Color.FromArgb(37, 86, 95);
        tableProperties1.ActionItemHeight = 40;
        tableProperties1.ActionItemWidth = 40;
        tableProperties1.BodyColor = Color.FromArgb(230, 230, 230);
        tableProperties1.BodyPadding = 5;
        tableProperties1.FilterVisible = true;
        tableProperties1.HeaderBackColor = Color.FromArgb(37, 86, 95);
        tableProperties1.HeaderFont = new Font("Segoe UI Semibold", 12F);
        tableProperties1.HeaderForeColor = Color.White;
        tableProperties1.HeaderHeight = 45;
        tableProperties1.HeaderText = "Toolbox";
        tableProperties1.SplitterBodyColor = Color.LightGray;
        tableProperties1.SplitterCollapseWidth = 1;
        tableProperties1.SplitterExpandWidth = 5;
        tableProperties1.SplitterHeaderColor = Color.FromArgb(30, 71, 79);
        tableProperties1.SplitterMinSize = 250;
        swTableComponentContainer1.Ats = tableProperties1;
        swTableComponentContainer1.Controls.Add(swApiKeyTable1);
        swTableComponentContainer1.Controls.Add(swTableHeader1);
        swTableComponentContainer1.Dock = DockStyle.Fill;
        swTableComponentContainer1.Location = new Point(0, 0);
        swTableComponentContainer1.Margin = new Padding(4, 3, 4, 3);
        swTableComponentContainer1.Name = "swTableComponentContainer1";
        swTableComponentContainer1.Size = new Size(1032, 492);
        swTableComponentContainer1.TabIndex = 5;
        // 
        // swApiKeyTable1
        // 
        swApiKeyTable1.Location = new Point(149, 89);
        swApiKeyTable1.Margin = new Padding(4, 3, 4, 3);
        swApiKeyTable1.Name = "swApiKeyTable1";
        swApiKeyTable1.Size = new Size(564, 314);
        swApiKeyTable1.TabIndex = 4;
        // 
        // swTableHeader1
        // 
        swTableHeader1.BackColor = Color.FromArgb(37, 86, 95);
        // 
        // swTableHeader1.ContentsPanel
        // 
        swTableHeader1.ContentsPanel.Controls.Add(btnDeleteSelect);
        swTableHeader1.ContentsPanel.Controls.Add(btnAddKey);
        swTableHeader1.ContentsPanel.Controls.Add(btnEditSelected);
        swTableHeader1.ContentsPanel.Controls.Add(btnLoadSelected);
        swTableHeader1.ContentsPanel.Controls.Add(btnLoadAll);
        swTableHeader1.ContentsPanel.Controls.Add(btnTags);
        swTableHeader1.ContentsPanel.Dock = DockStyle.Fill;
        swTableHeader1.ContentsPanel.Enabled = true;
        swTableHeader1.ContentsPanel.Location = new Point(312, 0);
        swTableHeader1.ContentsPanel.Margin = new Padding(4, 3, 4, 3);
        swTableHeader1.ContentsPanel.Name = "ContentsPanel";
        swTableHeader1.ContentsPanel.Size = new Size(697, 45);
        swTableHeader1.ContentsPanel.TabIndex = 2;
        swTableHeader1.Font = new Font("Segoe UI", 9F);
        swTableHeader1.GroupBoxBorderColor = Color.FromArgb(45, 106, 115);
        swTableHeader1.GroupBoxPadding = 5;
        swTableHeader1.Location = new Point(4, 12);
        swTableHeader1.Margin = new Padding(4, 3, 4, 3);
        swTableHeader1.Name = "swTableHeader1";
        swTableHeader1.Size = new Size(1009, 45);
        swTableHeader1.TabIndex = 3;
        // 
        // btnDeleteSelect
        // 
        btnDeleteSelect.BackColor = Color.FromArgb(19, 54, 59);
        btnDeleteSelect.Dock = DockStyle.Left;
        btnDeleteSelect.Enabled = false;
        btnDeleteSelect.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
        btnDeleteSelect.FlatAppearance.BorderSize = 0;
        btnDeleteSelect.FlatStyle = FlatStyle.Flat;
        btnDeleteSelect.Font = new Font("Segoe UI", 9F);
        btnDeleteSelect.FontStyle = FontStyle.Regular;
        btnDeleteSelect.Image = Properties.Resources.Minus_White;
        btnDeleteSelect.ImageAlign = ContentAlignment.MiddleLeft;
        btnDeleteSelect.ImageDisabled = Properties.Resources.Minus_Gray;
        btnDeleteSelect.Location = new Point(589, 0);
        btnDeleteSelect.Margin = new Padding(4, 3, 4, 3);
        btnDeleteSelect.Name = "btnDeleteSelect";
        btnDeleteSelect.Padding = new Padding(18, 0, 18, 0);
        btnDeleteSelect.ShowBorder = false;
        btnDeleteSelect.Size = new Size(151, 45);
        btnDeleteSelect.Style = ThemeStyleOption.StyleOptionTwo;
        btnDeleteSelect.TabIndex = 19;
        btnDeleteSelect.Text = "Delete Selected";
        btnDeleteSelect.TextAlign = ContentAlignment.MiddleRight;
        btnDeleteSelect.UseVisualStyleBackColor = false;
        btnDeleteSelect.Click += new EventHandler(btnDeleteSelect_Click);
        // 
        // btnAddKey
        // 
        btnAddKey.BackColor = Color.FromArgb(19, 54, 59);
        btnAddKey.Dock = DockStyle.Left;
        btnAddKey.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
        btnAddKey.FlatAppearance.BorderSize = 0;
        btnAddKey.FlatStyle = FlatStyle.Flat;
        btnAddKey.Font = new Font("Segoe UI", 9F);
        btnAddKey.FontStyle = FontStyle.Regular;
        btnAddKey.Image = Properties.Resources.Add_White;
        btnAddKey.ImageAlign = ContentAlignment.MiddleLeft;
        btnAddKey.ImageDisabled = Properties.Resources.Add_Gray;
        btnAddKey.Location = new Point(476, 0);
        btnAddKey.Margin = new Padding(4, 3, 4, 3);
        btnAddKey.Name = "btnAddKey";
        btnAddKey.Padding = new Padding(18, 0, 18, 0);
        btnAddKey.ShowBorder = false;
        btnAddKey.Size = new Size(113, 45);
        btnAddKey.Style = ThemeStyleOption.StyleOptionTwo;
        btnAddKey.TabIndex = 18;
        btnAddKey.Text = "Add Key";
        btnAddKey.TextAlign = ContentAlignment.MiddleRight;
        btnAddKey.UseVisualStyleBackColor = false;
        btnAddKey.Click += new EventHandler(btnAddKey_Click);
        // 
        // btnEditSelected
        // 
        btnEditSelected.BackColor = Color.FromArgb(19, 54, 59);
        btnEditSelected.Dock = DockStyle.Left;
        btnEditSelected.Enabled = false;
        btnEditSelected.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
        btnEditSelected.FlatAppearance.BorderSize = 0;
        btnEditSelected.FlatStyle = FlatStyle.Flat;
        btnEditSelected.Font = new Font("Segoe UI", 9F);
        btnEditSelected.FontStyle = FontStyle.Regular;
        btnEditSelected.Image = Properties.Resources.Pencil_White;
        btnEditSelected.ImageAlign = ContentAlignment.MiddleLeft;
        btnEditSelected.ImageDisabled = Properties.Resources.Pencil_Gray;
        btnEditSelected.Location = new Point(339, 0);
        btnEditSelected.Margin = new Padding(4, 3, 4, 3);
        btnEditSelected.Name = "btnEditSelected";
        btnEditSelected.Padding = new Padding(18, 0, 18, 0);
        btnEditSelected.ShowBorder = false;
        btnEditSelected.Size = new Size(137, 45);
        btnEditSelected.Style = ThemeStyleOption.StyleOptionTwo;
        btnEditSelected.TabIndex = 21;
        btnEditSelected.Text = "Edit Selected";
        btnEditSelected.TextAlign = ContentAlignment.MiddleRight;
        btnEditSelected.UseVisualStyleBackColor = false;
        btnEditSelected.Click += new EventHandler(btnEditSelected_Click);
        // 
        // btnLoadSelected
        // 
        btnLoadSelected.BackColor = Color.FromArgb(19, 54, 59);
        btnLoadSelected.Dock = DockStyle.Left;
        btnLoadSelected.Enabled = false;
        btnLoadSelected.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
        btnLoadSelected.FlatAppearance.BorderSize = 0;
        btnLoadSelected.FlatStyle = FlatStyle.Flat;
        btnLoadSelected.Font = new Font("Segoe UI", 9F);
        btnLoadSelected.FontStyle = FontStyle.Regular;
        btnLoadSelected.Image = Properties.Resources.List_White;
        btnLoadSelected.ImageAlign = ContentAlignment.MiddleLeft;
        btnLoadSelected.ImageDisabled = Properties.Resources.List_Gray;
        btnLoadSelected.Location = new Point(197, 0);
        btnLoadSelected.Margin = new Padding(4, 3, 4, 3);
        btnLoadSelected.Name = "btnLoadSelected";
        btnLoadSelected.Padding = new Padding(18, 0, 18, 0);
        btnLoadSelected.ShowBorder = false;
        btnLoadSelected.Size = new Size(142, 45);
        btnLoadSelected.Style = ThemeStyleOption.StyleOptionTwo;
        btnLoadSelected.TabIndex = 16;
        btnLoadSelected.Text = "Load Selected";
        btnLoadSelected.TextAlign = ContentAlignment.MiddleRight;
        btnLoadSelected.UseVisualStyleBackColor = false;
        btnLoadSelected.Click += new EventHandler(btnLoadSelected_Click);
        // 
        // btnLoadAll
        // 
        btnLoadAll.BackColor = Color.FromArgb(19, 54, 59);
        btnLoadAll.Dock = DockStyle.Left;
        btnLoadAll.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
        btnLoadAll.FlatAppearance.BorderSize = 0;
        btnLoadAll.FlatStyle = FlatStyle.Flat;
        btnLoadAll.Font = new Font("Segoe UI", 9F);
        btnLoadAll.FontStyle = FontStyle.Regular;
        btnLoadAll.Image = Properties.Resources.ForAll_White;
        btnLoadAll.ImageAlign = ContentAlignment.MiddleLeft;
        btnLoadAll.ImageDisabled = Properties.Resources.ForAll_Gray;
        btnLoadAll.Location = new Point(88, 0);
        btnLoadAll.Margin = new Padding(4, 3, 4, 3);
        btnLoadAll.Name = "btnLoadAll";
        btnLoadAll.Padding = new Padding(18, 0, 18, 0);
        btnLoadAll.ShowBorder = false;
        btnLoadAll.Size = new Size(109, 45);
        btnLoadAll.Style = ThemeStyleOption.StyleOptionTwo;
        btnLoadAll.TabIndex = 17;
        btnLoadAll.Text = "Load All";
        btnLoadAll.TextAlign = ContentAlignment.MiddleRight;
        btnLoadAll.UseVisualStyleBackColor = false;
        btnLoadAll.Click += new EventHandler(btnLoadAll_Click);
        // 
        // btnTags
        // 
        btnTags.BackColor = Color.FromArgb(19, 54, 59);
        btnTags.Dock = DockStyle.Left;
        btnTags.Enabled = false;
        btnTags.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
        btnTags.FlatAppearance.BorderSize = 0;
        btnTags.FlatStyle = FlatStyle.Flat;
        btnTags.Font = new Font("Segoe UI", 9F);
        btnTags.FontStyle = FontStyle.Regular;
        btnTags.Image = Properties.Resources.Tag_White;
        btnTags.ImageAlign = ContentAlignment.MiddleLeft;
        btnTags.ImageDisabled = Properties.Resources.Tag_Gray;
        btnTags.Location = new Point(0, 0);
        btnTags.Margin = new Padding(4, 3, 4, 3);
        btnTags.Name = "btnTags";
        btnTags.Padding = new Padding(18, 0, 18, 0);
        btnTags.ShowBorder = false;
        btnTags.Size = new Size(88, 45);
        btnTags.Style = ThemeStyleOption.StyleOptionTwo;
        btnTags.TabIndex = 20;
        btnTags.Text = "Tags";
        btnTags.TextAlign = ContentAlignment.MiddleRight;
        btnTags.UseVisualStyleBackColor = false;
        btnTags.Click += new EventHandler(btnTags_Click);
        // 
        // cmsTagsMenuStrip
        // 
        cmsTagsMenuStrip.Items.AddRange(new ToolStripItem[] { miAddNewTag, miAddExistingTag, toolStripSeparator4, miRemoveSingle, miRemoveAll });
        cmsTagsMenuStrip.Name = "cmsKeyManagement";
        cmsTagsMenuStrip.Size = new Size(143, 130);
        cmsTagsMenuStrip.Opened += new EventHandler(cmsTags_DropDownOpening);
        // 
        // miAddNewTag
        // 
        miAddNewTag.CentreImage = false;
        miAddNewTag.Image = null;
        miAddNewTag.ImageDisabled = null;
        miAddNewTag.Name = "miAddNewTag";
        miAddNewTag.Padding = new Padding(0, 5, 0, 5);
        miAddNewTag.RightText = null;
        miAddNewTag.RightTextSelected = null;
        miAddNewTag.Size = new Size(142, 30);
        miAddNewTag.Text = "Add New";
        miAddNewTag.TextAlign = ContentAlignment.MiddleLeft;
        miAddNewTag.Click += new EventHandler(cmsTagAddNew_Click);
        // 
        // miAddExistingTag
        // 
        miAddExistingTag.CentreImage = false;
        miAddExistingTag.Image = null;
        miAddExistingTag.ImageDisabled = null;
        miAddExistingTag.Name = "miAddExistingTag";
        miAddExistingTag.Padding = new Padding(0, 5, 0, 5);
        miAddExistingTag.RightText = null;
        miAddExistingTag.RightTextSelected = null;
        miAddExistingTag.Size = new Size(142, 30);
        miAddExistingTag.Text = "Add Existing";
        miAddExistingTag.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // toolStripSeparator4
        // 
        toolStripSeparator4.Name = "toolStripSeparator4";
        toolStripSeparator4.Size = new Size(139, 6);
        // 
        // miRemoveSingle
        // 
        miRemoveSingle.CentreImage = false;
        miRemoveSingle.Image = null;
        miRemoveSingle.ImageDisabled = null;
        miRemoveSingle.Name = "miRemoveSingle";
        miRemoveSingle.Padding = new Padding(0, 5, 0, 5);
        miRemoveSingle.RightText = null;
        miRemoveSingle.RightTextSelected = null;
        miRemoveSingle.Size = new Size(142, 30);
        miRemoveSingle.Text = "Remove One";
        miRemoveSingle.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // miRemoveAll
        // 
        miRemoveAll.CentreImage = false;
        miRemoveAll.Image = null;
        miRemoveAll.ImageDisabled = null;
        miRemoveAll.Name = "miRemoveAll";
        miRemoveAll.Padding = new Padding(0, 5, 0, 5);
        miRemoveAll.RightText = null;
        miRemoveAll.RightTextSelected = null;
        miRemoveAll.Size = new Size(142, 30);
        miRemoveAll.Text = "Remove All";
        miRemoveAll.TextAlign = ContentAlignment.MiddleLeft;
        miRemoveAll.Click += new EventHandler(cmsTagRemoveAll_Click);
        // 
        // ucApiKeyTable
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(swTableComponentContainer1);
        Font = new Font("Segoe UI", 9F);
        Margin = new Padding(4, 3, 4, 3);
        Name = "ucApiKeyTable";
        Size = new Size(1032, 492);
        Load += new EventHandler(ucApiKeyTable_Load);
        swTableComponentContainer1.ResumeLayout(false);
        swTableHeader1.ContentsPanel.ResumeLayout(false);
        swTableHeader1.ResumeLayout(false);
        swTableHeader1.PerformLayout();
        cmsTagsMenuStrip.ResumeLayout(false);
        ResumeLayout(false);
    }
}
