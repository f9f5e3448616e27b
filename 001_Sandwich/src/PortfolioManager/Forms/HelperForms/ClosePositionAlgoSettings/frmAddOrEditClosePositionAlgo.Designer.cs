namespace Sandwich.PortfolioManager.Forms.HelperForms.ClosePositionAlgoSettings
{
    partial class frmAddOrEditClosePositionAlgo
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
            pnlTemplateName = new System.Windows.Forms.Panel();
            txtName = new Sandwich.CustomControls.swTextBox();
            swLabel4 = new Sandwich.CustomControls.swLabel();
            pnlAlgoType = new System.Windows.Forms.Panel();
            ddmAlgoType = new Sandwich.CustomControls.swDropDownMenu();
            swLabel1 = new Sandwich.CustomControls.swLabel();
            swFormFooter1 = new Sandwich.CustomControls.swFormFooter();
            panel2 = new System.Windows.Forms.Panel();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            pnlHeader = new System.Windows.Forms.Panel();
            pnlTemplateName.SuspendLayout();
            pnlAlgoType.SuspendLayout();
            panel2.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            pnlHeader.SuspendLayout();
            SuspendLayout();
            // 
            // pnlTemplateName
            // 
            pnlTemplateName.Controls.Add(txtName);
            pnlTemplateName.Controls.Add(swLabel4);
            pnlTemplateName.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlTemplateName.Location = new System.Drawing.Point(156, 10);
            pnlTemplateName.Name = "pnlTemplateName";
            pnlTemplateName.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            pnlTemplateName.Size = new System.Drawing.Size(215, 48);
            pnlTemplateName.TabIndex = 6;
            // 
            // txtName
            // 
            txtName.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
            txtName.Dock = System.Windows.Forms.DockStyle.Fill;
            txtName.Icon = "📝";
            txtName.IsError = false;
            txtName.Location = new System.Drawing.Point(5, 15);
            txtName.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            txtName.MaxLength = 32767;
            txtName.MultiLine = false;
            txtName.Name = "txtName";
            txtName.Padding = new System.Windows.Forms.Padding(7, 9, 7, 3);
            txtName.PlaceHolderText = "Name";
            txtName.ReadOnly = false;
            txtName.ScrollBars = System.Windows.Forms.ScrollBars.None;
            txtName.SelectionStart = 0;
            txtName.ShowFocusColor = true;
            txtName.ShowIcon = false;
            txtName.ShowPlaceHolderText = true;
            txtName.ShowTextAbove = false;
            txtName.ShowTextWhenDisabled = false;
            txtName.Size = new System.Drawing.Size(210, 28);
            txtName.TabIndex = 4;
            txtName.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            txtName.UsePasswordChar = false;
            // 
            // swLabel4
            // 
            swLabel4.Dock = System.Windows.Forms.DockStyle.Top;
            swLabel4.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            swLabel4.HideInPrivacyMode = false;
            swLabel4.LabelType = Sandwich.CustomControls.swLabel.Type.DMASub;
            swLabel4.Location = new System.Drawing.Point(5, 0);
            swLabel4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            swLabel4.Name = "swLabel4";
            swLabel4.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            swLabel4.PrivacyModeReplacementText = "***";
            swLabel4.Size = new System.Drawing.Size(210, 15);
            swLabel4.TabIndex = 3;
            swLabel4.Text = "Algo Template Name:";
            swLabel4.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            swLabel4.WidgetLabelFontSize = 15F;
            // 
            // pnlAlgoType
            // 
            pnlAlgoType.Controls.Add(ddmAlgoType);
            pnlAlgoType.Controls.Add(swLabel1);
            pnlAlgoType.Dock = System.Windows.Forms.DockStyle.Left;
            pnlAlgoType.Location = new System.Drawing.Point(10, 10);
            pnlAlgoType.Name = "pnlAlgoType";
            pnlAlgoType.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            pnlAlgoType.Size = new System.Drawing.Size(146, 48);
            pnlAlgoType.TabIndex = 16;
            // 
            // ddmAlgoType
            // 
            ddmAlgoType.AllowEmptyDropDownOpen = false;
            ddmAlgoType.AllowSingleItemDrop = true;
            ddmAlgoType.BorderStyle = Sandwich.CustomControls.swBorderStyle.None;
            ddmAlgoType.DisplayMember = null;
            ddmAlgoType.Dock = System.Windows.Forms.DockStyle.Fill;
            ddmAlgoType.DropDownOpen = false;
            ddmAlgoType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ddmAlgoType.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            ddmAlgoType.ForeColor = System.Drawing.Color.Gainsboro;
            ddmAlgoType.HasSubItems = false;
            ddmAlgoType.HighlightSelectedItem = false;
            ddmAlgoType.IsError = false;
            ddmAlgoType.IsSelected = false;
            ddmAlgoType.Location = new System.Drawing.Point(0, 15);
            ddmAlgoType.Margin = new System.Windows.Forms.Padding(0);
            ddmAlgoType.Name = "ddmAlgoType";
            ddmAlgoType.Renderer = null;
            ddmAlgoType.SelectedItem = null;
            ddmAlgoType.Size = new System.Drawing.Size(141, 33);
            ddmAlgoType.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            ddmAlgoType.TabIndex = 15;
            ddmAlgoType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            ddmAlgoType.UseVisualStyleBackColor = false;
            ddmAlgoType.SelectedItemChanged += ddmAlgoType_SelectedItemChanged;
            // 
            // swLabel1
            // 
            swLabel1.Dock = System.Windows.Forms.DockStyle.Top;
            swLabel1.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            swLabel1.HideInPrivacyMode = false;
            swLabel1.LabelType = Sandwich.CustomControls.swLabel.Type.DMASub;
            swLabel1.Location = new System.Drawing.Point(0, 0);
            swLabel1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            swLabel1.Name = "swLabel1";
            swLabel1.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            swLabel1.PrivacyModeReplacementText = "***";
            swLabel1.Size = new System.Drawing.Size(141, 15);
            swLabel1.TabIndex = 16;
            swLabel1.Text = "Algo Type:";
            swLabel1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            swLabel1.WidgetLabelFontSize = 15F;
            // 
            // swFormFooter1
            // 
            swFormFooter1.AcceptButtonEnabled = true;
            swFormFooter1.AcceptButtonText = "Apply";
            swFormFooter1.BackColor = System.Drawing.Color.White;
            swFormFooter1.CancelButtonEnabled = true;
            swFormFooter1.CancelButtonText = "Close";
            swFormFooter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            swFormFooter1.Location = new System.Drawing.Point(0, 399);
            swFormFooter1.Margin = new System.Windows.Forms.Padding(0);
            swFormFooter1.Name = "swFormFooter1";
            swFormFooter1.ShowSideBorders = false;
            swFormFooter1.ShowTopBorder = false;
            swFormFooter1.Size = new System.Drawing.Size(389, 40);
            swFormFooter1.TabIndex = 5;
            swFormFooter1.Accept += swFormFooter1_Accept;
            swFormFooter1.Cancel += swFormFooter1_Cancel;
            // 
            // panel2
            // 
            panel2.Controls.Add(tableLayoutPanel1);
            panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            panel2.Location = new System.Drawing.Point(0, 0);
            panel2.Name = "panel2";
            panel2.Padding = new System.Windows.Forms.Padding(4);
            panel2.Size = new System.Drawing.Size(389, 399);
            panel2.TabIndex = 6;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(pnlHeader, 0, 0);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(4, 4);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new System.Drawing.Size(381, 391);
            tableLayoutPanel1.TabIndex = 1;
            // 
            // pnlHeader
            // 
            pnlHeader.Controls.Add(pnlTemplateName);
            pnlHeader.Controls.Add(pnlAlgoType);
            pnlHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlHeader.Location = new System.Drawing.Point(0, 0);
            pnlHeader.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            pnlHeader.Name = "pnlHeader";
            pnlHeader.Padding = new System.Windows.Forms.Padding(10);
            pnlHeader.Size = new System.Drawing.Size(381, 68);
            pnlHeader.TabIndex = 0;
            // 
            // frmAddOrEditClosePositionAlgo
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(389, 439);
            Controls.Add(panel2);
            Controls.Add(swFormFooter1);
            Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmAddOrEditClosePositionAlgo";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Close Position Algo";
            Load += frmAddOrEditClosePositionAlgo_Load;
            pnlTemplateName.ResumeLayout(false);
            pnlAlgoType.ResumeLayout(false);
            panel2.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            pnlHeader.ResumeLayout(false);
            ResumeLayout(false);
        }

        private Sandwich.CustomControls.swFormFooter swFormFooter1;
        private System.Windows.Forms.Panel pnlTemplateName;
        private Sandwich.CustomControls.swTextBox txtName;
        private Sandwich.CustomControls.swLabel swLabel4;
        private Sandwich.CustomControls.swDropDownMenu ddmAlgoType;
        private System.Windows.Forms.Panel pnlAlgoType;
        private Sandwich.CustomControls.swLabel swLabel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel pnlHeader;
    }
}
