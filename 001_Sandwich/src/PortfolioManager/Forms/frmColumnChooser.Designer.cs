using Sandwich.CustomControls;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms
{
    partial class frmColumnChooser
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmColumnChooser));
            pnlColumnNameDescription = new Panel();
            lblColumnDescription = new swLabel();
            lblColumnName = new swLabel();
            panel2 = new Panel();
            ucCustomDropDownMenu1 = new swDropDownMenu();
            lblTemplates = new swLabel();
            label1 = new swLabel();
            btnMoveDown = new swButton();
            btnMoveUp = new swButton();
            clbColumns = new swCheckListBox();
            pnlFooter = new Panel();
            ucFormFooter1 = new swFormFooter();
            lblTitle = new swLabel();
            pnlColumnNameDescription.SuspendLayout();
            panel2.SuspendLayout();
            pnlFooter.SuspendLayout();
            SuspendLayout();
            // 
            // pnlColumnNameDescription
            // 
            pnlColumnNameDescription.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pnlColumnNameDescription.BackColor = Color.White;
            pnlColumnNameDescription.BorderStyle = BorderStyle.FixedSingle;
            pnlColumnNameDescription.Controls.Add(lblColumnDescription);
            pnlColumnNameDescription.Controls.Add(lblColumnName);
            pnlColumnNameDescription.Location = new Point(14, 176);
            pnlColumnNameDescription.Margin = new Padding(4, 3, 4, 3);
            pnlColumnNameDescription.Name = "pnlColumnNameDescription";
            pnlColumnNameDescription.Size = new Size(384, 76);
            pnlColumnNameDescription.TabIndex = 11;
            // 
            // lblColumnDescription
            // 
            lblColumnDescription.Dock = DockStyle.Fill;
            lblColumnDescription.Font = new Font("Segoe UI", 7F, FontStyle.Regular, GraphicsUnit.Point);
            lblColumnDescription.FontWeighting = swLabel.FontWeight.Default;
            lblColumnDescription.HideInPrivacyMode = false;
            lblColumnDescription.LabelType = swLabel.Type.SubText;
            lblColumnDescription.Location = new Point(0, 15);
            lblColumnDescription.Margin = new Padding(4, 0, 4, 0);
            lblColumnDescription.Name = "lblColumnDescription";
            lblColumnDescription.Padding = new Padding(0, 2, 0, 0);
            lblColumnDescription.PrivacyModeReplacementText = "***";
            lblColumnDescription.Size = new Size(382, 59);
            lblColumnDescription.TabIndex = 10;
            lblColumnDescription.Text = "Description";
            lblColumnDescription.WidgetLabelFontSize = 15F;
            // 
            // lblColumnName
            // 
            lblColumnName.AutoSize = true;
            lblColumnName.Dock = DockStyle.Top;
            lblColumnName.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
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
            lblColumnName.WidgetLabelFontSize = 15F;
            // 
            // panel2
            // 
            panel2.Controls.Add(ucCustomDropDownMenu1);
            panel2.Controls.Add(lblTemplates);
            panel2.Controls.Add(pnlColumnNameDescription);
            panel2.Controls.Add(label1);
            panel2.Controls.Add(btnMoveDown);
            panel2.Controls.Add(btnMoveUp);
            panel2.Controls.Add(clbColumns);
            panel2.Dock = DockStyle.Fill;
            panel2.Location = new Point(0, 58);
            panel2.Margin = new Padding(4, 3, 4, 3);
            panel2.Name = "panel2";
            panel2.Size = new Size(540, 307);
            panel2.TabIndex = 14;
            // 
            // ucCustomDropDownMenu1
            // 
            ucCustomDropDownMenu1.AllowEmptyDropDownOpen = false;
            ucCustomDropDownMenu1.AllowSingleItemDrop = true;
            ucCustomDropDownMenu1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ucCustomDropDownMenu1.BorderStyle = swBorderStyle.Line;
            ucCustomDropDownMenu1.DisplayMember = null;
            ucCustomDropDownMenu1.DropDownOpen = false;
            ucCustomDropDownMenu1.FlatStyle = FlatStyle.Flat;
            ucCustomDropDownMenu1.ForeColor = Color.FromArgb(230, 230, 230);
            ucCustomDropDownMenu1.HasSubItems = false;
            ucCustomDropDownMenu1.HighlightSelectedItem = true;
            ucCustomDropDownMenu1.IsError = false;
            ucCustomDropDownMenu1.IsSelected = false;
            ucCustomDropDownMenu1.Location = new Point(405, 137);
            ucCustomDropDownMenu1.Margin = new Padding(0);
            ucCustomDropDownMenu1.Name = "ucCustomDropDownMenu1";
            ucCustomDropDownMenu1.Renderer = null;
            ucCustomDropDownMenu1.SelectedItem = null;
            ucCustomDropDownMenu1.Size = new Size(125, 33);
            ucCustomDropDownMenu1.StyleOption = ThemeStyleOption.StyleOptionOne;
            ucCustomDropDownMenu1.TabIndex = 14;
            ucCustomDropDownMenu1.UseVisualStyleBackColor = false;
            ucCustomDropDownMenu1.SelectedItemChanged += ucCustomDropDownMenu1_SelectedItemChanged;
            // 
            // lblTemplates
            // 
            lblTemplates.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblTemplates.AutoSize = true;
            lblTemplates.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            lblTemplates.FontWeighting = swLabel.FontWeight.Default;
            lblTemplates.HideInPrivacyMode = false;
            lblTemplates.LabelType = swLabel.Type.PlainText;
            lblTemplates.Location = new Point(405, 114);
            lblTemplates.Margin = new Padding(4, 0, 4, 0);
            lblTemplates.Name = "lblTemplates";
            lblTemplates.PrivacyModeReplacementText = "***";
            lblTemplates.Size = new Size(60, 15);
            lblTemplates.TabIndex = 12;
            lblTemplates.Text = "Templates";
            lblTemplates.WidgetLabelFontSize = 15F;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            label1.FontWeighting = swLabel.FontWeight.Default;
            label1.HideInPrivacyMode = false;
            label1.LabelType = swLabel.Type.PlainText;
            label1.Location = new Point(14, 10);
            label1.Margin = new Padding(4, 0, 4, 0);
            label1.Name = "label1";
            label1.PrivacyModeReplacementText = "***";
            label1.Size = new Size(225, 15);
            label1.TabIndex = 3;
            label1.Text = "Choose the columns you want to display:";
            label1.WidgetLabelFontSize = 15F;
            // 
            // btnMoveDown
            // 
            btnMoveDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnMoveDown.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
            btnMoveDown.FlatStyle = FlatStyle.Flat;
            btnMoveDown.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnMoveDown.FontStyle = FontStyle.Regular;
            btnMoveDown.Image = null;
            btnMoveDown.ImageDisabled = null;
            btnMoveDown.Location = new Point(405, 70);
            btnMoveDown.Margin = new Padding(4, 3, 4, 3);
            btnMoveDown.Name = "btnMoveDown";
            btnMoveDown.ShowBorder = true;
            btnMoveDown.Size = new Size(125, 32);
            btnMoveDown.Style = ThemeStyleOption.StyleOptionOne;
            btnMoveDown.TabIndex = 2;
            btnMoveDown.Text = "Move Down";
            btnMoveDown.UseVisualStyleBackColor = true;
            btnMoveDown.Click += btnMoveDown_Click;
            // 
            // btnMoveUp
            // 
            btnMoveUp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnMoveUp.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
            btnMoveUp.FlatStyle = FlatStyle.Flat;
            btnMoveUp.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnMoveUp.FontStyle = FontStyle.Regular;
            btnMoveUp.Image = null;
            btnMoveUp.ImageDisabled = null;
            btnMoveUp.Location = new Point(405, 31);
            btnMoveUp.Margin = new Padding(4, 3, 4, 3);
            btnMoveUp.Name = "btnMoveUp";
            btnMoveUp.ShowBorder = true;
            btnMoveUp.Size = new Size(125, 32);
            btnMoveUp.Style = ThemeStyleOption.StyleOptionOne;
            btnMoveUp.TabIndex = 1;
            btnMoveUp.Text = "Move Up";
            btnMoveUp.UseVisualStyleBackColor = true;
            btnMoveUp.Click += btnMoveUp_Click;
            // 
            // clbColumns
            // 
            clbColumns.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            clbColumns.BorderStyle = BorderStyle.FixedSingle;
            clbColumns.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            clbColumns.ForeColor = Color.FromArgb(230, 230, 230);
            clbColumns.FormattingEnabled = true;
            clbColumns.IntegralHeight = false;
            clbColumns.Location = new Point(14, 31);
            clbColumns.Margin = new Padding(4, 3, 4, 3);
            clbColumns.Name = "clbColumns";
            clbColumns.ShowBorder = false;
            clbColumns.Size = new Size(383, 139);
            clbColumns.TabIndex = 0;
            clbColumns.ItemCheck += clbColumns_ItemCheck;
            clbColumns.SelectedIndexChanged += clbColumns_SelectedIndexChanged;
            // 
            // pnlFooter
            // 
            pnlFooter.Controls.Add(ucFormFooter1);
            pnlFooter.Dock = DockStyle.Bottom;
            pnlFooter.Location = new Point(0, 365);
            pnlFooter.Margin = new Padding(4, 3, 4, 3);
            pnlFooter.Name = "pnlFooter";
            pnlFooter.Size = new Size(540, 45);
            pnlFooter.TabIndex = 14;
            // 
            // ucFormFooter1
            // 
            ucFormFooter1.AcceptButtonEnabled = true;
            ucFormFooter1.AcceptButtonText = "Proceed";
            ucFormFooter1.BackColor = Color.White;
            ucFormFooter1.CancelButtonEnabled = true;
            ucFormFooter1.CancelButtonText = "Cancel";
            ucFormFooter1.Dock = DockStyle.Fill;
            ucFormFooter1.Location = new Point(0, 0);
            ucFormFooter1.Margin = new Padding(5, 3, 5, 3);
            ucFormFooter1.Name = "ucFormFooter1";
            ucFormFooter1.Padding = new Padding(0, 1, 0, 0);
            ucFormFooter1.ShowSideBorders = false;
            ucFormFooter1.ShowTopBorder = true;
            ucFormFooter1.Size = new Size(540, 45);
            ucFormFooter1.TabIndex = 15;
            ucFormFooter1.Accept += btnOK_Click;
            ucFormFooter1.Cancel += ucFormFooter1_Cancel;
            // 
            // lblTitle
            // 
            lblTitle.Dock = DockStyle.Top;
            lblTitle.Font = new Font("Segoe UI", 20F, FontStyle.Regular, GraphicsUnit.Point);
            lblTitle.FontWeighting = swLabel.FontWeight.Default;
            lblTitle.HideInPrivacyMode = false;
            lblTitle.ImageAlign = ContentAlignment.MiddleLeft;
            lblTitle.LabelType = swLabel.Type.Title;
            lblTitle.Location = new Point(0, 0);
            lblTitle.Margin = new Padding(4, 0, 4, 0);
            lblTitle.Name = "lblTitle";
            lblTitle.Padding = new Padding(12, 0, 0, 0);
            lblTitle.PrivacyModeReplacementText = "***";
            lblTitle.Size = new Size(540, 58);
            lblTitle.TabIndex = 15;
            lblTitle.Text = "Column Chooser";
            lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            lblTitle.WidgetLabelFontSize = 15F;
            // 
            // frmColumnChooser
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(540, 410);
            Controls.Add(panel2);
            Controls.Add(pnlFooter);
            Controls.Add(lblTitle);
            DoubleBuffered = true;
            Icon = (Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(4, 3, 4, 3);
            MaximizeBox = false;
            MaximumSize = new Size(578, 1372);
            MinimizeBox = false;
            MinimumSize = new Size(252, 356);
            Name = "frmColumnChooser";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Sandwich - Column Chooser";
            FormClosing += frmColumnChooser_FormClosing;
            Load += frmColumnChooser_Load;
            pnlColumnNameDescription.ResumeLayout(false);
            pnlColumnNameDescription.PerformLayout();
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            pnlFooter.ResumeLayout(false);
            ResumeLayout(false);
        }

        private swCheckListBox clbColumns;
        private swButton btnMoveUp;
        private swButton btnMoveDown;
        private swLabel label1;
        private swLabel lblColumnName;
        private swLabel lblColumnDescription;
        private Panel pnlColumnNameDescription;
        private swLabel lblTemplates;
        private Panel panel2;
        private swLabel lblTitle;
        private Panel pnlFooter;
        private swFormFooter ucFormFooter1;
        private swDropDownMenu ucCustomDropDownMenu1;
    }
}
