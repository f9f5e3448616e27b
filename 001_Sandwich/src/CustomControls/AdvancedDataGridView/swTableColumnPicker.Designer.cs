using Sandwich.Theming;
using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    partial class swTableColumnPicker
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(swTableColumnPicker));
            pnlDescription = new Panel();
            lblColumnDescription = new swLabel();
            lblColumnName = new swLabel();
            pnlBody = new Panel();
            tableLayoutPanel1 = new TableLayoutPanel();
            panel2 = new Panel();
            clbAddedColumns = new swListBox();
            swLabel2 = new swLabel();
            pnlCenterColumn = new Panel();
            btnAdd = new swButton();
            btnRemove = new swButton();
            pnlUpDownButton = new Panel();
            btnMoveUp = new swButton();
            btnMoveDown = new swButton();
            panel1 = new Panel();
            clbAvailableColumns = new swListBox();
            swLabel1 = new swLabel();
            ucSaveTemplate = new swButton();
            cddmTemplates = new swDropDownMenu();
            lblTemplates = new swLabel();
            ucFormFooter1 = new swFormFooter();
            lblTitle = new swLabel();
            panel3 = new Panel();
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
            pnlDescription.BorderStyle = BorderStyle.FixedSingle;
            tableLayoutPanel1.SetColumnSpan(pnlDescription, 3);
            pnlDescription.Controls.Add(lblColumnDescription);
            pnlDescription.Controls.Add(lblColumnName);
            pnlDescription.Dock = DockStyle.Fill;
            pnlDescription.Location = new Point(54, 414);
            pnlDescription.Margin = new Padding(4, 10, 4, 3);
            pnlDescription.Name = "pnlDescription";
            pnlDescription.Size = new Size(396, 57);
            pnlDescription.TabIndex = 11;
            // 
            // lblColumnDescription
            // 
            lblColumnDescription.Dock = DockStyle.Fill;
            lblColumnDescription.Font = new Font("Segoe UI", 7f);
            lblColumnDescription.FontWeighting = swLabel.FontWeight.Default;
            lblColumnDescription.HideInPrivacyMode = false;
            lblColumnDescription.LabelType = swLabel.Type.SubText;
            lblColumnDescription.Location = new Point(0, 15);
            lblColumnDescription.Margin = new Padding(4, 0, 4, 0);
            lblColumnDescription.Name = "lblColumnDescription";
            lblColumnDescription.Padding = new Padding(0, 2, 0, 0);
            lblColumnDescription.PrivacyModeReplacementText = "***";
            lblColumnDescription.Size = new Size(394, 40);
            lblColumnDescription.TabIndex = 10;
            lblColumnDescription.Text = "Description";
            lblColumnDescription.WidgetLabelFontSize = 15f;
            // 
            // lblColumnName
            // 
            lblColumnName.AutoSize = true;
            lblColumnName.Dock = DockStyle.Top;
            lblColumnName.Font = new Font("Segoe UI", 9f);
            lblColumnName.FontWeighting = swLabel.FontWeight.Default;
            lblColumnName.HideInPrivacyMode = false;
            lblColumnName.LabelType = swLabel.Type.PlainText;
            lblColumnName.Location = new Point(0, 0);
            lblColumnName.Margin = new Padding(4, 0, 4, 0);
            lblColumnName.Name = "lblColumnName";
            lblColumnName.PrivacyModeReplacementText = "***";
            lblColumnName.Size = new Size(85, 15);
            lblColumnName.TabIndex = 9;
            lblColumnName.Text = "Column Name";
            lblColumnName.WidgetLabelFontSize = 15f;
            // 
            // pnlBody
            // 
            pnlBody.Controls.Add(tableLayoutPanel1);
            pnlBody.Dock = DockStyle.Fill;
            pnlBody.Location = new Point(0, 128);
            pnlBody.Margin = new Padding(4, 3, 4, 3);
            pnlBody.Name = "pnlBody";
            pnlBody.Padding = new Padding(3, 0, 3, 10);
            pnlBody.Size = new Size(510, 484);
            pnlBody.TabIndex = 14;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.BackColor = Color.Transparent;
            tableLayoutPanel1.ColumnCount = 5;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 50f));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 50f));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 50f));
            tableLayoutPanel1.Controls.Add(panel2, 3, 0);
            tableLayoutPanel1.Controls.Add(pnlDescription, 1, 1);
            tableLayoutPanel1.Controls.Add(pnlCenterColumn, 2, 0);
            tableLayoutPanel1.Controls.Add(pnlUpDownButton, 4, 0);
            tableLayoutPanel1.Controls.Add(panel1, 1, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(3, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 70f));
            tableLayoutPanel1.Size = new Size(504, 474);
            tableLayoutPanel1.TabIndex = 22;
            // 
            // panel2
            // 
            panel2.Controls.Add(clbAddedColumns);
            panel2.Controls.Add(swLabel2);
            panel2.Dock = DockStyle.Fill;
            panel2.Location = new Point(280, 3);
            panel2.Name = "panel2";
            panel2.Size = new Size(171, 398);
            panel2.TabIndex = 23;
            // 
            // clbAddedColumns
            // 
            clbAddedColumns.AllowDrop = true;
            clbAddedColumns.BackColor = Color.FromArgb(11, 23, 25);
            clbAddedColumns.Dock = DockStyle.Fill;
            clbAddedColumns.DrawMode = DrawMode.OwnerDrawFixed;
            clbAddedColumns.Font = new Font("Segoe UI", 9f);
            clbAddedColumns.FormattingEnabled = true;
            clbAddedColumns.IntegralHeight = false;
            clbAddedColumns.ItemHeight = 20;
            clbAddedColumns.Location = new Point(0, 27);
            clbAddedColumns.Margin = new Padding(4, 3, 4, 3);
            clbAddedColumns.Name = "clbAddedColumns";
            clbAddedColumns.SelectionMode = SelectionMode.MultiExtended;
            clbAddedColumns.ShowBorder = false;
            clbAddedColumns.Size = new Size(171, 371);
            clbAddedColumns.Style = ThemeStyleOption.StyleOptionOne;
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
            swLabel2.Dock = DockStyle.Top;
            swLabel2.FontWeighting = swLabel.FontWeight.Bold;
            swLabel2.HideInPrivacyMode = false;
            swLabel2.LabelType = swLabel.Type.PlainText;
            swLabel2.Location = new Point(0, 0);
            swLabel2.Name = "swLabel2";
            swLabel2.PrivacyModeReplacementText = "***";
            swLabel2.Size = new Size(171, 27);
            swLabel2.TabIndex = 1;
            swLabel2.Text = "Selected Columns";
            swLabel2.TextAlign = ContentAlignment.MiddleLeft;
            swLabel2.WidgetLabelFontSize = 15f;
            // 
            // pnlCenterColumn
            // 
            pnlCenterColumn.Controls.Add(btnAdd);
            pnlCenterColumn.Controls.Add(btnRemove);
            pnlCenterColumn.Dock = DockStyle.Fill;
            pnlCenterColumn.Location = new Point(230, 3);
            pnlCenterColumn.Name = "pnlCenterColumn";
            pnlCenterColumn.Size = new Size(44, 398);
            pnlCenterColumn.TabIndex = 20;
            // 
            // btnAdd
            // 
            btnAdd.BackColor = Color.FromArgb(11, 23, 25);
            btnAdd.FlatAppearance.BorderColor = Color.FromArgb(210, 40, 210);
            btnAdd.FlatStyle = FlatStyle.Flat;
            btnAdd.Font = new Font("Segoe UI", 9f);
            btnAdd.FontStyle = FontStyle.Regular;
            btnAdd.Image = null;
            btnAdd.ImageDisabled = null;
            btnAdd.Location = new Point(6, 27);
            btnAdd.Margin = new Padding(4, 3, 4, 3);
            btnAdd.Name = "btnAdd";
            btnAdd.ShowBorder = true;
            btnAdd.Size = new Size(33, 100);
            btnAdd.Style = ThemeStyleOption.StyleOptionOne;
            btnAdd.TabIndex = 1;
            btnAdd.Text = ">>";
            btnAdd.UseVisualStyleBackColor = false;
            btnAdd.Click += btnAdd_Click;
            // 
            // btnRemove
            // 
            btnRemove.FlatAppearance.BorderColor = Color.FromArgb(210, 40, 210);
            btnRemove.FlatStyle = FlatStyle.Flat;
            btnRemove.Font = new Font("Segoe UI", 9f);
            btnRemove.FontStyle = FontStyle.Regular;
            btnRemove.Image = null;
            btnRemove.ImageDisabled = null;
            btnRemove.Location = new Point(6, 133);
            btnRemove.Margin = new Padding(4, 3, 4, 3);
            btnRemove.Name = "btnRemove";
            btnRemove.ShowBorder = true;
            btnRemove.Size = new Size(33, 100);
            btnRemove.Style = ThemeStyleOption.StyleOptionOne;
            btnRemove.TabIndex = 2;
            btnRemove.Text = "<<";
            btnRemove.UseVisualStyleBackColor = true;
            btnRemove.Click += btnRemove_Click;
            // 
            // pnlUpDownButton
            // 
            pnlUpDownButton.Controls.Add(btnMoveUp);
            pnlUpDownButton.Controls.Add(btnMoveDown);
            pnlUpDownButton.Dock = DockStyle.Fill;
            pnlUpDownButton.Location = new Point(457, 3);
            pnlUpDownButton.Name = "pnlUpDownButton";
            tableLayoutPanel1.SetRowSpan(pnlUpDownButton, 2);
            pnlUpDownButton.Size = new Size(44, 468);
            pnlUpDownButton.TabIndex = 21;
            // 
            // btnMoveUp
            // 
            btnMoveUp.BackColor = Color.FromArgb(11, 23, 25);
            btnMoveUp.FlatAppearance.BorderColor = Color.FromArgb(210, 40, 210);
            btnMoveUp.FlatStyle = FlatStyle.Flat;
            btnMoveUp.Font = new Font("Segoe UI", 9f);
            btnMoveUp.FontStyle = FontStyle.Regular;
            btnMoveUp.Image = null;
            btnMoveUp.ImageDisabled = null;
            btnMoveUp.Location = new Point(4, 27);
            btnMoveUp.Margin = new Padding(4, 3, 4, 3);
            btnMoveUp.Name = "btnMoveUp";
            btnMoveUp.ShowBorder = true;
            btnMoveUp.Size = new Size(33, 33);
            btnMoveUp.Style = ThemeStyleOption.StyleOptionOne;
            btnMoveUp.TabIndex = 18;
            btnMoveUp.Text = "∧";
            btnMoveUp.UseVisualStyleBackColor = false;
            btnMoveUp.Click += btnMoveUp_Click;
            // 
            // btnMoveDown
            // 
            btnMoveDown.BackColor = Color.FromArgb(11, 23, 25);
            btnMoveDown.FlatAppearance.BorderColor = Color.FromArgb(210, 40, 210);
            btnMoveDown.FlatStyle = FlatStyle.Flat;
            btnMoveDown.Font = new Font("Segoe UI", 9f);
            btnMoveDown.FontStyle = FontStyle.Regular;
            btnMoveDown.Image = null;
            btnMoveDown.ImageDisabled = null;
            btnMoveDown.Location = new Point(4, 65);
            btnMoveDown.Margin = new Padding(4, 3, 4, 3);
            btnMoveDown.Name = "btnMoveDown";
            btnMoveDown.ShowBorder = true;
            btnMoveDown.Size = new Size(33, 33);
            btnMoveDown.Style = ThemeStyleOption.StyleOptionOne;
            btnMoveDown.TabIndex = 19;
            btnMoveDown.Text = "∨";
            btnMoveDown.UseVisualStyleBackColor = false;
            btnMoveDown.Click += btnMoveDown_Click;
            // 
            // panel1
            // 
            panel1.Controls.Add(clbAvailableColumns);
            panel1.Controls.Add(swLabel1);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(53, 3);
            panel1.Name = "panel1";
            panel1.Size = new Size(171, 398);
            panel1.TabIndex = 22;
            // 
            // clbAvailableColumns
            // 
            clbAvailableColumns.AllowDrop = true;
            clbAvailableColumns.BackColor = Color.FromArgb(11, 23, 25);
            clbAvailableColumns.Dock = DockStyle.Fill;
            clbAvailableColumns.DrawMode = DrawMode.OwnerDrawFixed;
            clbAvailableColumns.Font = new Font("Segoe UI", 9f);
            clbAvailableColumns.FormattingEnabled = true;
            clbAvailableColumns.IntegralHeight = false;
            clbAvailableColumns.ItemHeight = 20;
            clbAvailableColumns.Location = new Point(0, 27);
            clbAvailableColumns.Margin = new Padding(4, 3, 4, 3);
            clbAvailableColumns.Name = "clbAvailableColumns";
            clbAvailableColumns.SelectionMode = SelectionMode.MultiExtended;
            clbAvailableColumns.ShowBorder = false;
            clbAvailableColumns.Size = new Size(171, 371);
            clbAvailableColumns.Style = ThemeStyleOption.StyleOptionOne;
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
            swLabel1.Dock = DockStyle.Top;
            swLabel1.FontWeighting = swLabel.FontWeight.Bold;
            swLabel1.HideInPrivacyMode = false;
            swLabel1.LabelType = swLabel.Type.PlainText;
            swLabel1.Location = new Point(0, 0);
            swLabel1.Name = "swLabel1";
            swLabel1.PrivacyModeReplacementText = "***";
            swLabel1.Size = new Size(171, 27);
            swLabel1.TabIndex = 1;
            swLabel1.Text = "Available Columns";
            swLabel1.TextAlign = ContentAlignment.MiddleLeft;
            swLabel1.WidgetLabelFontSize = 15f;
            // 
            // ucSaveTemplate
            // 
            ucSaveTemplate.Dock = DockStyle.Right;
            ucSaveTemplate.FlatAppearance.BorderColor = Color.FromArgb(210, 40, 210);
            ucSaveTemplate.FlatStyle = FlatStyle.Flat;
            ucSaveTemplate.Font = new Font("Segoe UI", 9f);
            ucSaveTemplate.FontStyle = FontStyle.Regular;
            ucSaveTemplate.Image = null;
            ucSaveTemplate.ImageDisabled = null;
            ucSaveTemplate.Location = new Point(345, 0);
            ucSaveTemplate.Margin = new Padding(4, 3, 4, 3);
            ucSaveTemplate.Name = "ucSaveTemplate";
            ucSaveTemplate.ShowBorder = true;
            ucSaveTemplate.Size = new Size(115, 35);
            ucSaveTemplate.Style = ThemeStyleOption.StyleOptionOne;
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
            cddmTemplates.BorderStyle = swBorderStyle.Line;
            cddmTemplates.DisplayMember = null;
            cddmTemplates.Dock = DockStyle.Left;
            cddmTemplates.DropDownOpen = false;
            cddmTemplates.FlatStyle = FlatStyle.Flat;
            cddmTemplates.ForeColor = Color.Gainsboro;
            cddmTemplates.HasSubItems = false;
            cddmTemplates.HighlightSelectedItem = true;
            cddmTemplates.IsError = false;
            cddmTemplates.IsSelected = false;
            cddmTemplates.Location = new Point(139, 0);
            cddmTemplates.Margin = new Padding(0);
            cddmTemplates.Name = "cddmTemplates";
            cddmTemplates.Renderer = null;
            cddmTemplates.SelectedItem = null;
            cddmTemplates.Size = new Size(157, 35);
            cddmTemplates.StyleOption = ThemeStyleOption.StyleOptionOne;
            cddmTemplates.TabIndex = 0;
            cddmTemplates.UseVisualStyleBackColor = false;
            cddmTemplates.Visible = false;
            cddmTemplates.SelectedItemChanged += cddmTemplates_SelectedItemChanged;
            // 
            // lblTemplates
            // 
            lblTemplates.Dock = DockStyle.Left;
            lblTemplates.Font = new Font("Segoe UI", 9f);
            lblTemplates.FontWeighting = swLabel.FontWeight.Default;
            lblTemplates.HideInPrivacyMode = false;
            lblTemplates.LabelType = swLabel.Type.PlainText;
            lblTemplates.Location = new Point(55, 0);
            lblTemplates.Margin = new Padding(4, 0, 4, 0);
            lblTemplates.Name = "lblTemplates";
            lblTemplates.PrivacyModeReplacementText = "***";
            lblTemplates.Size = new Size(84, 35);
            lblTemplates.TabIndex = 12;
            lblTemplates.Text = "Templates";
            lblTemplates.TextAlign = ContentAlignment.MiddleLeft;
            lblTemplates.Visible = false;
            lblTemplates.WidgetLabelFontSize = 15f;
            // 
            // ucFormFooter1
            // 
            ucFormFooter1.AcceptButtonEnabled = true;
            ucFormFooter1.AcceptButtonText = "Proceed";
            ucFormFooter1.BackColor = Color.White;
            ucFormFooter1.CancelButtonEnabled = true;
            ucFormFooter1.CancelButtonText = "Cancel";
            ucFormFooter1.Dock = DockStyle.Bottom;
            ucFormFooter1.Location = new Point(0, 612);
            ucFormFooter1.Margin = new Padding(5, 3, 5, 3);
            ucFormFooter1.Name = "ucFormFooter1";
            ucFormFooter1.Padding = new Padding(0, 1, 0, 0);
            ucFormFooter1.ShowSideBorders = false;
            ucFormFooter1.ShowTopBorder = true;
            ucFormFooter1.Size = new Size(510, 45);
            ucFormFooter1.TabIndex = 15;
            ucFormFooter1.Accept += btnOK_Click;
            ucFormFooter1.Cancel += ucFormFooter1_Cancel;
            // 
            // lblTitle
            // 
            lblTitle.Dock = DockStyle.Top;
            lblTitle.Font = new Font("Segoe UI", 20f);
            lblTitle.FontWeighting = swLabel.FontWeight.Default;
            lblTitle.HideInPrivacyMode = false;
            lblTitle.ImageAlign = ContentAlignment.MiddleLeft;
            lblTitle.LabelType = swLabel.Type.Title;
            lblTitle.Location = new Point(0, 0);
            lblTitle.Margin = new Padding(4, 0, 4, 0);
            lblTitle.Name = "lblTitle";
            lblTitle.Padding = new Padding(48, 20, 0, 0);
            lblTitle.PrivacyModeReplacementText = "***";
            lblTitle.Size = new Size(510, 78);
            lblTitle.TabIndex = 15;
            lblTitle.Text = "Column Picker";
            lblTitle.WidgetLabelFontSize = 15f;
            // 
            // panel3
            // 
            panel3.Controls.Add(ucSaveTemplate);
            panel3.Controls.Add(cddmTemplates);
            panel3.Controls.Add(lblTemplates);
            panel3.Dock = DockStyle.Top;
            panel3.Location = new Point(0, 78);
            panel3.Name = "panel3";
            panel3.Padding = new Padding(55, 0, 50, 15);
            panel3.Size = new Size(510, 50);
            panel3.TabIndex = 16;
            // 
            // swTableColumnPicker
            // 
            AutoScaleDimensions = new SizeF(7f, 15f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(510, 657);
            Controls.Add(pnlBody);
            Controls.Add(ucFormFooter1);
            Controls.Add(panel3);
            Controls.Add(lblTitle);
            DoubleBuffered = true;
            Icon = (Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(4, 3, 4, 3);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(512, 427);
            Name = "swTableColumnPicker";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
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

        private swListBox clbAvailableColumns;
        private swButton btnAdd;
        private swButton btnRemove;
        private swLabel lblColumnName;
        private swLabel lblColumnDescription;
        private Panel pnlDescription;
        private swLabel lblTemplates;
        private Panel pnlBody;
        private swLabel lblTitle;
        private swFormFooter ucFormFooter1;
        private swDropDownMenu cddmTemplates;
        private swListBox clbAddedColumns;
        private swButton btnMoveUp;
        private swButton btnMoveDown;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel pnlCenterColumn;
        private Panel pnlUpDownButton;
        private swButton ucSaveTemplate;
        private Panel panel2;
        private swLabel swLabel2;
        private Panel panel1;
        private swLabel swLabel1;
        private Panel panel3;
    }
}
