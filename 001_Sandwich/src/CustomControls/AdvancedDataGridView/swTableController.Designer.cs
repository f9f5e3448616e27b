namespace Sandwich.CustomControls.AdvancedDataGridView
{
    partial class swTableController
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(swTableController));
            pnlCol1 = new Panel();
            pnlContent = new ContentPanel();
            pnlFixedContent = new Panel();
            btnCustomise = new swTableControllerButton();
            btnCopyAll = new swTableControllerButton();
            btnColumnPicker = new swTableControllerButton();
            btnFilter = new swTableControllerButton();
            pnlHeaderButton = new Panel();
            btnHamburger = new Button();
            pnlCol2 = new Panel();
            pnlBody = new Panel();
            pnlTitle = new Panel();
            lblTitle = new Label();
            pnlHeaderText = new Panel();
            lblHeader = new Label();
            toolTip1 = new ToolTip(components);
            pnlCol1.SuspendLayout();
            pnlContent.SuspendLayout();
            pnlFixedContent.SuspendLayout();
            pnlHeaderButton.SuspendLayout();
            pnlCol2.SuspendLayout();
            pnlTitle.SuspendLayout();
            pnlHeaderText.SuspendLayout();
            SuspendLayout();
            // 
            // pnlCol1
            // 
            pnlCol1.Controls.Add(pnlContent);
            pnlCol1.Controls.Add(pnlHeaderButton);
            pnlCol1.Dock = DockStyle.Left;
            pnlCol1.Location = new Point(0, 0);
            pnlCol1.Name = "pnlCol1";
            pnlCol1.Size = new Size(36, 246);
            pnlCol1.TabIndex = 0;
            // 
            // pnlContent
            // 
            pnlContent.Controls.Add(pnlFixedContent);
            pnlContent.Dock = DockStyle.Fill;
            pnlContent.Enabled = true;
            pnlContent.Location = new Point(0, 34);
            pnlContent.Name = "pnlContent";
            pnlContent.Size = new Size(36, 212);
            pnlContent.TabIndex = 2;
            // 
            // pnlFixedContent
            // 
            pnlFixedContent.AutoSize = true;
            pnlFixedContent.Controls.Add(btnCustomise);
            pnlFixedContent.Controls.Add(btnCopyAll);
            pnlFixedContent.Controls.Add(btnColumnPicker);
            pnlFixedContent.Controls.Add(btnFilter);
            pnlFixedContent.Dock = DockStyle.Top;
            pnlFixedContent.Location = new Point(0, 0);
            pnlFixedContent.Name = "pnlFixedContent";
            pnlFixedContent.Size = new Size(36, 160);
            pnlFixedContent.TabIndex = 10;
            // 
            // btnCustomise
            // 
            btnCustomise.A_ImageNormal = (Image)resources.GetObject("btnCustomise.A_ImageNormal");
            btnCustomise.Dock = DockStyle.Top;
            btnCustomise.FlatAppearance.BorderSize = 0;
            btnCustomise.FlatStyle = FlatStyle.Flat;
            btnCustomise.Image = (Image)resources.GetObject("btnCustomise.Image");
            btnCustomise.LinkedControl = null;
            btnCustomise.Location = new Point(0, 120);
            btnCustomise.Margin = new Padding(4, 3, 4, 3);
            btnCustomise.Name = "btnCustomise";
            btnCustomise.Selected = false;
            btnCustomise.Size = new Size(36, 40);
            btnCustomise.TabIndex = 7;
            btnCustomise.Title = "Customization";
            toolTip1.SetToolTip(btnCustomise, "Customization");
            btnCustomise.UseVisualStyleBackColor = true;
            // 
            // btnCopyAll
            // 
            btnCopyAll.A_ImageNormal = (Image)resources.GetObject("btnCopyAll.A_ImageNormal");
            btnCopyAll.Dock = DockStyle.Top;
            btnCopyAll.FlatAppearance.BorderSize = 0;
            btnCopyAll.FlatStyle = FlatStyle.Flat;
            btnCopyAll.Image = (Image)resources.GetObject("btnCopyAll.Image");
            btnCopyAll.LinkedControl = null;
            btnCopyAll.Location = new Point(0, 80);
            btnCopyAll.Margin = new Padding(4, 3, 4, 3);
            btnCopyAll.Name = "btnCopyAll";
            btnCopyAll.Selected = false;
            btnCopyAll.Size = new Size(36, 40);
            btnCopyAll.TabIndex = 9;
            btnCopyAll.Title = "Copy";
            toolTip1.SetToolTip(btnCopyAll, "Copy Data");
            btnCopyAll.UseVisualStyleBackColor = true;
            // 
            // btnColumnPicker
            // 
            btnColumnPicker.A_ImageNormal = (Image)resources.GetObject("btnColumnPicker.A_ImageNormal");
            btnColumnPicker.Dock = DockStyle.Top;
            btnColumnPicker.FlatAppearance.BorderSize = 0;
            btnColumnPicker.FlatStyle = FlatStyle.Flat;
            btnColumnPicker.Image = (Image)resources.GetObject("btnColumnPicker.Image");
            btnColumnPicker.LinkedControl = null;
            btnColumnPicker.Location = new Point(0, 40);
            btnColumnPicker.Margin = new Padding(4, 3, 4, 3);
            btnColumnPicker.Name = "btnColumnPicker";
            btnColumnPicker.Selected = false;
            btnColumnPicker.Size = new Size(36, 40);
            btnColumnPicker.TabIndex = 8;
            btnColumnPicker.Title = "Column Picker";
            toolTip1.SetToolTip(btnColumnPicker, "Column Picker");
            btnColumnPicker.UseVisualStyleBackColor = true;
            // 
            // btnFilter
            // 
            btnFilter.A_ImageNormal = (Image)resources.GetObject("btnFilter.A_ImageNormal");
            btnFilter.Dock = DockStyle.Top;
            btnFilter.FlatAppearance.BorderSize = 0;
            btnFilter.FlatStyle = FlatStyle.Flat;
            btnFilter.Image = (Image)resources.GetObject("btnFilter.Image");
            btnFilter.LinkedControl = null;
            btnFilter.Location = new Point(0, 0);
            btnFilter.Margin = new Padding(4, 3, 4, 3);
            btnFilter.Name = "btnFilter";
            btnFilter.Selected = false;
            btnFilter.Size = new Size(36, 40);
            btnFilter.TabIndex = 6;
            btnFilter.Title = "Quick Filters";
            toolTip1.SetToolTip(btnFilter, "Quick Filters");
            btnFilter.Paint += btnFilter_Paint;
            btnFilter.UseVisualStyleBackColor = true;
            // 
            // pnlHeaderButton
            // 
            pnlHeaderButton.BackColor = Color.Purple;
            pnlHeaderButton.Controls.Add(btnHamburger);
            pnlHeaderButton.Dock = DockStyle.Top;
            pnlHeaderButton.Location = new Point(0, 0);
            pnlHeaderButton.Name = "pnlHeaderButton";
            pnlHeaderButton.Size = new Size(36, 34);
            pnlHeaderButton.TabIndex = 1;
            // 
            // btnHamburger
            // 
            btnHamburger.Dock = DockStyle.Fill;
            btnHamburger.FlatAppearance.BorderSize = 0;
            btnHamburger.FlatStyle = FlatStyle.Flat;
            btnHamburger.ForeColor = Color.White;
            btnHamburger.Image = (Image)resources.GetObject("btnHamburger.Image");
            btnHamburger.Location = new Point(0, 0);
            btnHamburger.Name = "btnHamburger";
            btnHamburger.Size = new Size(36, 34);
            btnHamburger.TabIndex = 0;
            btnHamburger.UseVisualStyleBackColor = false;
            btnHamburger.BackColorChanged += btnHamburger_BackColorChanged;
            btnHamburger.Click += btnHamburger_Click;
            // 
            // pnlCol2
            // 
            pnlCol2.Controls.Add(pnlBody);
            pnlCol2.Controls.Add(pnlTitle);
            pnlCol2.Controls.Add(pnlHeaderText);
            pnlCol2.Dock = DockStyle.Fill;
            pnlCol2.Location = new Point(36, 0);
            pnlCol2.Name = "pnlCol2";
            pnlCol2.Size = new Size(155, 246);
            pnlCol2.TabIndex = 1;
            // 
            // pnlBody
            // 
            pnlBody.BackColor = Color.FromArgb(255, 170, 255);
            pnlBody.Dock = DockStyle.Fill;
            pnlBody.Location = new Point(0, 100);
            pnlBody.Name = "pnlBody";
            pnlBody.Size = new Size(155, 146);
            pnlBody.TabIndex = 1;
            // 
            // pnlTitle
            // 
            pnlTitle.BackColor = Color.FromArgb(255, 160, 255);
            pnlTitle.Controls.Add(lblTitle);
            pnlTitle.Dock = DockStyle.Top;
            pnlTitle.Location = new Point(0, 50);
            pnlTitle.Name = "pnlTitle";
            pnlTitle.Size = new Size(155, 50);
            pnlTitle.TabIndex = 2;
            // 
            // lblTitle
            // 
            lblTitle.AutoEllipsis = true;
            lblTitle.Dock = DockStyle.Fill;
            lblTitle.Font = new Font("Segoe UI Semibold", 12F, FontStyle.Regular, GraphicsUnit.Point);
            lblTitle.Location = new Point(0, 0);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(155, 50);
            lblTitle.TabIndex = 0;
            lblTitle.Text = "Title";
            lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pnlHeaderText
            // 
            pnlHeaderText.BackColor = Color.FromArgb(255, 192, 255);
            pnlHeaderText.Controls.Add(lblHeader);
            pnlHeaderText.Dock = DockStyle.Top;
            pnlHeaderText.Location = new Point(0, 0);
            pnlHeaderText.Name = "pnlHeaderText";
            pnlHeaderText.Size = new Size(155, 50);
            pnlHeaderText.TabIndex = 0;
            // 
            // lblHeader
            // 
            lblHeader.AutoEllipsis = true;
            lblHeader.Dock = DockStyle.Fill;
            lblHeader.Font = new Font("Segoe UI Semibold", 12F, FontStyle.Regular, GraphicsUnit.Point);
            lblHeader.Location = new Point(0, 0);
            lblHeader.Name = "lblHeader";
            lblHeader.Size = new Size(155, 50);
            lblHeader.TabIndex = 0;
            lblHeader.Text = "Header";
            lblHeader.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // swTableController
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(pnlCol2);
            Controls.Add(pnlCol1);
            Name = "swTableController";
            Size = new Size(191, 246);
            pnlCol1.ResumeLayout(false);
            pnlContent.ResumeLayout(false);
            pnlContent.PerformLayout();
            pnlFixedContent.ResumeLayout(false);
            pnlHeaderButton.ResumeLayout(false);
            pnlCol2.ResumeLayout(false);
            pnlTitle.ResumeLayout(false);
            pnlHeaderText.ResumeLayout(false);
            ResumeLayout(false);
        }

        # endregion

        private Panel pnlCol1;
        private Panel pnlHeaderButton;
        private Panel pnlCol2;
        private Button btnHamburger;
        private Panel pnlBody;
        private Panel pnlHeaderText;
        private Label lblHeader;
        private Panel pnlTitle;
        private Label lblTitle;
        private ContentPanel pnlContent;
        private swTableControllerButton btnCustomise;
        private swTableControllerButton btnCopyAll;
        private swTableControllerButton btnColumnPicker;
        private swTableControllerButton btnFilter;
        private Panel pnlFixedContent;
        private ToolTip toolTip1;
    }
}
