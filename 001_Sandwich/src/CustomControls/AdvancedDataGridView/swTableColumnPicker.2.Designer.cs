namespace Sandwich.CustomControls.AdvancedDataGridView;

partial class swTableColumnPicker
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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(swTableColumnPicker));
        pnlDescription = new System.Windows.Forms.Panel();
        lblColumnDescription = new swLabel();
        lblColumnName = new swLabel();
        pnlBody = new System.Windows.Forms.Panel();
        tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        panel2 = new System.Windows.Forms.Panel();
        clbAddedColumns = new swListBox();
        swLabel2 = new swLabel();
        pnlCenterColumn = new System.Windows.Forms.Panel();
        btnAdd = new swButton();
        btnRemove = new swButton();
        pnlUpDownButton = new System.Windows.Forms.Panel();
        btnMoveUp = new swButton();
        btnMoveDown = new swButton();
        panel1 = new System.Windows.Forms.Panel();
        clbAvailableColumns = new swListBox();
        swLabel1 = new swLabel();
        ucSaveTemplate = new swButton();
        cddmTemplates = new swDropDownMenu();
        lblTemplates = new swLabel();
        ucFormFooter1 = new swFormFooter();
        lblTitle = new swLabel();
        panel3 = new System.Windows.Forms.Panel();
        pnlDescription.SuspendLayout();
        pnlBody.SuspendLayout();
        tableLayoutPanel1.SuspendLayout();
        panel2.SuspendLayout();
        pnlCenterColumn.SuspendLayout();
        pnlUpDownButton.SuspendLayout();
        panel1.SuspendLayout();
        panel3.SuspendLayout();
        SuspendLayout();
        // 
        // pnlDescription
        // 
        pnlDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        tableLayoutPanel1.SetColumnSpan(pnlDescription, 3);
        pnlDescription.Controls.Add(lblColumnDescription);
        pnlDescription.Controls.Add(lblColumnName);
        pnlDescription.Dock = System.Windows.Forms.DockStyle.Fill;
        pnlDescription.Location = new System.Drawing.Point(54, 414);
        pnlDescription.Margin = new System.Windows.Forms.Padding(4, 10, 4, 3);
        pnlDescription.Name = "pnlDescription";
        pnlDescription.Size = new System.Drawing.Size(396, 57);
        pnlDescription.TabIndex = 11;
        // 
        // lblColumnDescription
        // 
        lblColumnDescription.Dock = System.Windows.Forms.DockStyle.Fill;
        lblColumnDescription.Font = new System.Drawing.Font("Segoe UI", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        lblColumnDescription.FontWeighting = swLabel.FontWeight.Default;
        lblColumnDescription.LabelType = swLabel.Type.SubText;
        lblColumnDescription.Location = new System.Drawing.Point(0, 15);
        lblColumnDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblColumnDescription.Name = "lblColumnDescription";
        lblColumnDescription.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
        lblColumnDescription.Size = new System.Drawing.Size(394, 40);
        lblColumnDescription.TabIndex = 10;
        lblColumnDescription.Text = "Description";
        // 
        // lblColumnName
        // 
        lblColumnName.AutoSize = true;
        lblColumnName.Dock = System.Windows.Forms.DockStyle.Top;
        lblColumnName.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        lblColumnName.FontWeighting = swLabel.FontWeight.Default;
        lblColumnName.LabelType = swLabel.Type.PlainText;
        lblColumnName.Location = new System.Drawing.Point(0, 0);
        lblColumnName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblColumnName.Name = "lblColumnName";
        lblColumnName.Size = new System.Drawing.Size(85, 15);
        lblColumnName.TabIndex = 9;
        lblColumnName.Text = "Column Name";
        // 
        // pnlBody
        // 
        pnlBody.Controls.Add(tableLayoutPanel1);
        pnlBody.Dock = System.Windows.Forms.DockStyle.Fill;
        pnlBody.Location = new System.Drawing.Point(0, 128);
        pnlBody.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        pnlBody.Name = "pnlBody";
        pnlBody.Padding = new System.Windows.Forms.Padding(3, 0, 3, 10);
        pnlBody.Size = new System.Drawing.Size(510, 484);
        pnlBody.TabIndex = 14;
        // 
        // tableLayoutPanel1
        // 
        tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
        tableLayoutPanel1.ColumnCount = 5;
        tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
        tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
        tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
        tableLayoutPanel1.Controls.Add(panel2, 3, 0);
        tableLayoutPanel1.Controls.Add(pnlDescription, 1, 1);
        tableLayoutPanel1.Controls.Add(pnlCenterColumn, 2, 0);
        tableLayoutPanel1.Controls.Add(pnlUpDownButton, 4, 0);
        tableLayoutPanel1.Controls.Add(panel1, 1, 0);
        tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        tableLayoutPanel1.Location = new System.Drawing.Point(3, 0);
        tableLayoutPanel1.Name = "tableLayoutPanel1";
        tableLayoutPanel1.RowCount = 2;
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
        tableLayoutPanel1.Size = new System.Drawing.Size(504, 474);
        tableLayoutPanel1.TabIndex = 22;
        // 
        // panel2
        // 
        panel2.Controls.Add(clbAddedColumns);
        panel2.Controls.Add(swLabel2);
        panel2.Dock = System.Windows.Forms.DockStyle.Fill;
        panel2.Location = new System.Drawing.Point(280, 3);
        panel2.Name = "panel2";
        panel2.Size = new System.Drawing.Size(171, 398);
        panel2.TabIndex = 23;
        // 
        // clbAddedColumns
        // 
        clbAddedColumns.AllowDrop = true;
        clbAddedColumns.BackColor = System.Drawing.Color.White;
        clbAddedColumns.Dock = System.Windows.Forms.DockStyle.Fill;
        clbAddedColumns.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        clbAddedColumns.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        clbAddedColumns.FormattingEnabled = true;
        clbAddedColumns.IntegralHeight = false;
        clbAddedColumns.ItemHeight = 20;
        clbAddedColumns.Location = new System.Drawing.Point(0, 27);
        clbAddedColumns.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        clbAddedColumns.Name = "clbAddedColumns";
        clbAddedColumns.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
        clbAddedColumns.ShowBorder = false;
        clbAddedColumns.Size = new System.Drawing.Size(171, 371);
        clbAddedColumns.TabIndex = 0;
        clbAddedColumns.DrawItem += clbAddedColumns_DrawItem;
        clbAddedColumns.SelectedIndexChanged += clb_SelectedIndexChanged;
        clbAddedColumns.DragDrop += clb_DragDrop;
        clbAddedColumns.DragEnter += clb_DragEnter;
        clbAddedColumns.DragOver += clb_DragOver;
        clbAddedColumns.DragLeave += clb_DragLeave;
        clbAddedColumns.GiveFeedback += clb_GiveFeedback;
        clbAddedColumns.MouseDoubleClick += clb_MouseDoubleClick;
        clbAddedColumns.MouseDown += clb_MouseDown;
        clbAddedColumns.MouseMove += clb_MouseMove;
        // 
        // swLabel2
        // 
        swLabel2.Dock = System.Windows.Forms.DockStyle.Top;
        swLabel2.FontWeighting = swLabel.FontWeight.Bold;
        swLabel2.LabelType = swLabel.Type.PlainText;
        swLabel2.Location = new System.Drawing.Point(0, 0);
        swLabel2.Name = "swLabel2";
        swLabel2.Size = new System.Drawing.Size(171, 27);
        swLabel2.TabIndex = 1;
        swLabel2.Text = "Selected Columns";
        swLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // pnlCenterColumn
        // 
        pnlCenterColumn.Controls.Add(btnAdd);
        pnlCenterColumn.Controls.Add(btnRemove);
        pnlCenterColumn.Dock = System.Windows.Forms.DockStyle.Fill;
        pnlCenterColumn.Location = new System.Drawing.Point(230, 3);
        pnlCenterColumn.Name = "pnlCenterColumn";
        pnlCenterColumn.Size = new System.Drawing.Size(44, 398);
        pnlCenterColumn.TabIndex = 20;
        // 
        // btnAdd
        // 
        btnAdd.BackColor = System.Drawing.Color.White;
        btnAdd.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(210, 40, 210);
        btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        btnAdd.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        btnAdd.FontStyle = System.Drawing.FontStyle.Regular;
        btnAdd.Image = null;
        btnAdd.ImageDisabled = null;
        btnAdd.Location = new System.Drawing.Point(6, 27);
        btnAdd.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        btnAdd.Name = "btnAdd";
        btnAdd.ShowBorder = true;
        btnAdd.Size = new System.Drawing.Size(33, 100);
        btnAdd.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
        btnAdd.TabIndex = 1;
        btnAdd.Text = ">>";
        btnAdd.UseVisualStyleBackColor = false;
        btnAdd.Click += btnAdd_Click;
        // 
        // btnRemove
        // 
        btnRemove.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(210, 40, 210);
        btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        btnRemove.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        btnRemove.FontStyle = System.Drawing.FontStyle.Regular;
        btnRemove.Image = null;
        btnRemove.ImageDisabled = null;
        btnRemove.Location = new System.Drawing.Point(6, 133);
        btnRemove.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        btnRemove.Name = "btnRemove";
        btnRemove.ShowBorder = true;
        btnRemove.Size = new System.Drawing.Size(33, 100);
        btnRemove.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
        btnRemove.TabIndex = 2;
        btnRemove.Text = "<<";
        btnRemove.UseVisualStyleBackColor = true;
        btnRemove.Click += btnRemove_Click;
        // 
        // pnlUpDownButton
        // 
        pnlUpDownButton.Controls.Add(btnMoveUp);
        pnlUpDownButton.Controls.Add(btnMoveDown);
        pnlUpDownButton.Dock = System.Windows.Forms.DockStyle.Fill;
        pnlUpDownButton.Location = new System.Drawing.Point(457, 3);
        pnlUpDownButton.Name = "pnlUpDownButton";
        tableLayoutPanel1.SetRowSpan(pnlUpDownButton, 2);
        pnlUpDownButton.Size = new System.Drawing.Size(44, 468);
        pnlUpDownButton.TabIndex = 21;
        // 
        // btnMoveUp
        // 
        btnMoveUp.BackColor = System.Drawing.Color.White;
        btnMoveUp.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(210, 40, 210);
        btnMoveUp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        btnMoveUp.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        btnMoveUp.FontStyle = System.Drawing.FontStyle.Regular;
        btnMoveUp.Image = null;
        btnMoveUp.ImageDisabled = null;
        btnMoveUp.Location = new System.Drawing.Point(4, 27);
        btnMoveUp.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        btnMoveUp.Name = "btnMoveUp";
        btnMoveUp.ShowBorder = true;
        btnMoveUp.Size = new System.Drawing.Size(33, 33);
        btnMoveUp.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
        btnMoveUp.TabIndex = 18;
        btnMoveUp.Text = "∧";
        btnMoveUp.UseVisualStyleBackColor = false;
        btnMoveUp.Click += btnMoveUp_Click;
        // 
        // btnMoveDown
        // 
        btnMoveDown.BackColor = System.Drawing.Color.White;
        btnMoveDown.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(210, 40, 210);
        btnMoveDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        btnMoveDown.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        btnMoveDown.FontStyle = System.Drawing.FontStyle.Regular;
        btnMoveDown.Image = null;
        btnMoveDown.ImageDisabled = null;
        btnMoveDown.Location = new System.Drawing.Point(4, 65);
        btnMoveDown.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        btnMoveDown.Name = "btnMoveDown";
        btnMoveDown.ShowBorder = true;
        btnMoveDown.Size = new System.Drawing.Size(33, 33);
        btnMoveDown.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
        btnMoveDown.TabIndex = 19;
        btnMoveDown.Text = "∨";
        btnMoveDown.UseVisualStyleBackColor = false;
        btnMoveDown.Click += btnMoveDown_Click;
        // 
        // panel1
        // 
        panel1.Controls.Add(clbAvailableColumns);
        panel1.Controls.Add(swLabel1);
        panel1.Dock = System.Windows.Forms.DockStyle.Fill;
        panel1.Location = new System.Drawing.Point(53, 3);
        panel1.Name = "panel1";
        panel1.Size = new System.Drawing.Size(171, 398);
        panel1.TabIndex = 22;
        // 
        // clbAvailableColumns
        // 
        clbAvailableColumns.AllowDrop = true;
        clbAvailableColumns.BackColor = System.Drawing.Color.White;
        clbAvailableColumns.Dock = System.Windows.Forms.DockStyle.Fill;
        clbAvailableColumns.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        clbAvailableColumns.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        clbAvailableColumns.FormattingEnabled = true;
        clbAvailableColumns.IntegralHeight = false;
        clbAvailableColumns.ItemHeight = 20;
        clbAvailableColumns.Location = new System.Drawing.Point(0, 27);
        clbAvailableColumns.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        clbAvailableColumns.Name = "clbAvailableColumns";
        clbAvailableColumns.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
        clbAvailableColumns.ShowBorder = false;
        clbAvailableColumns.Size = new System.Drawing.Size(171, 371);
        clbAvailableColumns.TabIndex = 1;
        clbAvailableColumns.SelectedIndexChanged += clb_SelectedIndexChanged;
        clbAvailableColumns.DragDrop += clb_DragDrop;
        clbAvailableColumns.DragEnter += clb_DragEnter;
        clbAvailableColumns.DragOver += clb_DragOver;
        clbAvailableColumns.DragLeave += clb_DragLeave;
        clbAvailableColumns.GiveFeedback += clb_GiveFeedback;
        clbAvailableColumns.MouseDoubleClick += clb_MouseDoubleClick;
        clbAvailableColumns.MouseDown += clb_MouseDown;
        clbAvailableColumns.MouseMove += clb_MouseMove;
        // 
        // swLabel1
        // 
        swLabel1.Dock = System.Windows.Forms.DockStyle.Top;
        swLabel1.FontWeighting = swLabel.FontWeight.Bold;
        swLabel1.LabelType = swLabel.Type.PlainText;
        swLabel1.Location = new System.Drawing.Point(0, 0);
        swLabel1.Name = "swLabel1";
        swLabel1.Size = new System.Drawing.Size(171, 27);
        swLabel1.TabIndex = 1;
        swLabel1.Text = "Available Columns";
        swLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // ucSaveTemplate
        // 
        ucSaveTemplate.Dock = System.Windows.Forms.DockStyle.Right;
        ucSaveTemplate.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(210, 40, 210);
        ucSaveTemplate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        ucSaveTemplate.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        ucSaveTemplate.FontStyle = System.Drawing.FontStyle.Regular;
        ucSaveTemplate.Image = null;
        ucSaveTemplate.ImageDisabled = null;
        ucSaveTemplate.Location = new System.Drawing.Point(345, 0);
        ucSaveTemplate.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        ucSaveTemplate.Name = "ucSaveTemplate";
        ucSaveTemplate.ShowBorder = true;
        ucSaveTemplate.Size = new System.Drawing.Size(115, 35);
        ucSaveTemplate.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
        ucSaveTemplate.TabIndex = 15;
        ucSaveTemplate.Text = "Save template as\r\n(Debug only)";
        ucSaveTemplate.UseVisualStyleBackColor = true;
        ucSaveTemplate.Visible = false;
        ucSaveTemplate.Click += ucSaveTemplate_Click;
        // 
        // cddmTemplates
        // 
        cddmTemplates.AllowEmptyDropDownOpen = false;
        cddmTemplates.AllowSingleItemDrop = true;
        cddmTemplates.DisabledItems = (System.Collections.Generic.List<object>)resources.GetObject("cddmTemplates.DisabledItems");
        cddmTemplates.DisplayMember = null;
        cddmTemplates.Dock = System.Windows.Forms.DockStyle.Left;
        cddmTemplates.DropDownOpen = false;
        cddmTemplates.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        cddmTemplates.ForeColor = System.Drawing.Color.Gray;
        cddmTemplates.HasSubItems = false;
        cddmTemplates.HighlightSelectedItem = true;
        cddmTemplates.IsError = false;
        cddmTemplates.IsSelected = false;
        cddmTemplates.Location = new System.Drawing.Point(139, 0);
        cddmTemplates.Margin = new System.Windows.Forms.Padding(0);
        cddmTemplates.Name = "cddmTemplates";
        cddmTemplates.Renderer = null;
        cddmTemplates.SelectedItem = null;
        cddmTemplates.Size = new System.Drawing.Size(157, 35);
        cddmTemplates.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
        cddmTemplates.TabIndex = 0;
        cddmTemplates.UseVisualStyleBackColor = false;
        cddmTemplates.SelectedItemChanged += cddmTemplates_SelectedItemChanged;
        // 
        // lblTemplates
        // 
        lblTemplates.Dock = System.Windows.Forms.DockStyle.Left;
        lblTemplates.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        lblTemplates.FontWeighting = swLabel.FontWeight.Default;
        lblTemplates.LabelType = swLabel.Type.PlainText;
        lblTemplates.Location = new System.Drawing.Point(55, 0);
        lblTemplates.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblTemplates.Name = "lblTemplates";
        lblTemplates.Size = new System.Drawing.Size(84, 35);
        lblTemplates.TabIndex = 12;
        lblTemplates.Text = "Templates";
        lblTemplates.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // ucFormFooter1
        // 
        ucFormFooter1.AcceptButtonEnabled = true;
        ucFormFooter1.AcceptButtonText = "Proceed";
        ucFormFooter1.BackColor = System.Drawing.Color.White;
        ucFormFooter1.CancelButtonEnabled = true;
        ucFormFooter1.CancelButtonText = "Cancel";
        ucFormFooter1.Dock = System.Windows.Forms.DockStyle.Bottom;
        ucFormFooter1.Location = new System.Drawing.Point(0, 612);
        ucFormFooter1.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
        ucFormFooter1.Name = "ucFormFooter1";
        ucFormFooter1.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
        ucFormFooter1.ShowSideBorders = false;
        ucFormFooter1.ShowTopBorder = true;
        ucFormFooter1.Size = new System.Drawing.Size(510, 45);
        ucFormFooter1.TabIndex = 15;
        ucFormFooter1.Accept += btnOK_Click;
        ucFormFooter1.Cancel += ucFormFooter1_Cancel;
        // 
        // lblTitle
        // 
        lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
        lblTitle.Font = new System.Drawing.Font("Segoe UI", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        lblTitle.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lblTitle.FontWeighting = swLabel.FontWeight.Default;
        lblTitle.LabelType = swLabel.Type.Title;
        lblTitle.Location = new System.Drawing.Point(0, 0);
        lblTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblTitle.Name = "lblTitle";
        lblTitle.Padding = new System.Windows.Forms.Padding(48, 20, 0, 0);
        lblTitle.Size = new System.Drawing.Size(510, 78);
        lblTitle.TabIndex = 15;
        lblTitle.Text = "Column Picker";
        // 
        // panel3
        // 
        panel3.Controls.Add(ucSaveTemplate);
        panel3.Controls.Add(cddmTemplates);
        panel3.Controls.Add(lblTemplates);
        panel3.Dock = System.Windows.Forms.DockStyle.Top;
        panel3.Location = new System.Drawing.Point(0, 78);
        panel3.Name = "panel3";
        panel3.Padding = new System.Windows.Forms.Padding(55, 0, 50, 15);
        panel3.Size = new System.Drawing.Size(510, 50);
        panel3.TabIndex = 16;
        // 
        // swTableColumnPicker
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        BackColor = System.Drawing.Color.White;
        ClientSize = new System.Drawing.Size(510, 657);
        Controls.Add(pnlBody);
        Controls.Add(ucFormFooter1);
        Controls.Add(panel3);
        Controls.Add(lblTitle);
        DoubleBuffered = true;
        Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
        Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        MaximizeBox = false;
        MinimizeBox = false;
        MinimumSize = new System.Drawing.Size(512, 427);
        Name = "swTableColumnPicker";
        ShowInTaskbar = false;
        StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        Text = "Sandwich";
        FormClosing += frmColumnPicker_FormClosing;
        Load += frmColumnPicker_Load;
        pnlDescription.ResumeLayout(false);
        pnlDescription.PerformLayout();
        pnlBody.ResumeLayout(false);
        tableLayoutPanel1.ResumeLayout(false);
        panel2.ResumeLayout(false);
        pnlCenterColumn.ResumeLayout(false);
        pnlUpDownButton.ResumeLayout(false);
        panel1.ResumeLayout(false);
        panel3.ResumeLayout(false);
        ResumeLayout(false);
    }

    #endregion

    private swListBox clbAvailableColumns;
    private swButton btnAdd;
    private swButton btnRemove;
    private swLabel lblColumnName;
    private swLabel lblColumnDescription;
    private System.Windows.Forms.Panel pnlDescription;
    private swLabel lblTemplates;
    private System.Windows.Forms.Panel pnlBody;
    private swLabel lblTitle;
    private swFormFooter ucFormFooter1;
    private swDropDownMenu cddmTemplates;
    private swListBox clbAddedColumns;
    private swButton btnMoveUp;
    private swButton btnMoveDown;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.Panel pnlCenterColumn;
    private System.Windows.Forms.Panel pnlUpDownButton;
    private swButton ucSaveTemplate;
    private System.Windows.Forms.Panel panel2;
    private swLabel swLabel2;
    private System.Windows.Forms.Panel panel1;
    private swLabel swLabel1;
    private System.Windows.Forms.Panel panel3;
}
