namespace Sandwich.CustomControls.AdvancedDataGridView
{
    partial class swTableViewSelector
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
            swBtnApply = new swButton();
            pnlSpacer = new Panel();
            panel1 = new Panel();
            swLblDescription = new swLabel();
            lblTitle = new swLabel();
            pnlSpacer2 = new Panel();
            swLstViews = new swListBox();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // swBtnApply
            // 
            swBtnApply.Dock = DockStyle.Top;
            swBtnApply.FlatAppearance.BorderColor = Color.FromArgb(210, 40, 210);
            swBtnApply.FlatStyle = FlatStyle.Flat;
            swBtnApply.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            swBtnApply.FontStyle = FontStyle.Regular;
            swBtnApply.Image = null;
            swBtnApply.ImageDisabled = null;
            swBtnApply.Location = new Point(0, 184);
            swBtnApply.Name = "swBtnApply";
            swBtnApply.ShowBorder = true;
            swBtnApply.Size = new Size(210, 30);
            swBtnApply.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            swBtnApply.TabIndex = 0;
            swBtnApply.Text = "Load View";
            swBtnApply.UseVisualStyleBackColor = false;
            swBtnApply.Click += swBtnApply_Click;
            // 
            // pnlSpacer
            // 
            pnlSpacer.Dock = DockStyle.Top;
            pnlSpacer.Location = new Point(0, 174);
            pnlSpacer.Name = "pnlSpacer";
            pnlSpacer.Size = new Size(210, 10);
            pnlSpacer.TabIndex = 2;
            // 
            // panel1
            // 
            panel1.BorderStyle = BorderStyle.FixedSingle;
            panel1.Controls.Add(swLblDescription);
            panel1.Controls.Add(lblTitle);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(0, 89);
            panel1.Margin = new Padding(4, 3, 4, 3);
            panel1.Name = "panel1";
            panel1.Size = new Size(210, 85);
            panel1.TabIndex = 12;
            // 
            // swLblDescription
            // 
            swLblDescription.Dock = DockStyle.Fill;
            swLblDescription.FontWeighting = swLabel.FontWeight.Default;
            swLblDescription.LabelType = swLabel.Type.PlainText;
            swLblDescription.Location = new Point(0, 15);
            swLblDescription.Name = "swLblDescription";
            swLblDescription.Size = new Size(208, 68);
            swLblDescription.TabIndex = 2;
            // 
            // lblTitle
            // 
            lblTitle.Dock = DockStyle.Top;
            lblTitle.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            lblTitle.FontWeighting = swLabel.FontWeight.Default;
            lblTitle.LabelType = swLabel.Type.PlainText;
            lblTitle.Location = new Point(0, 0);
            lblTitle.Margin = new Padding(4, 0, 4, 0);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(208, 15);
            lblTitle.TabIndex = 9;
            lblTitle.Text = "Description";
            // 
            // pnlSpacer2
            // 
            pnlSpacer2.Dock = DockStyle.Top;
            pnlSpacer2.Location = new Point(0, 79);
            pnlSpacer2.Name = "pnlSpacer2";
            pnlSpacer2.Size = new Size(210, 10);
            pnlSpacer2.TabIndex = 3;
            // 
            // swLstViews
            // 
            swLstViews.Dock = DockStyle.Top;
            swLstViews.DrawMode = DrawMode.OwnerDrawFixed;
            swLstViews.FormattingEnabled = true;
            swLstViews.ItemHeight = 15;
            swLstViews.Location = new Point(0, 0);
            swLstViews.Name = "swLstViews";
            swLstViews.ShowBorder = false;
            swLstViews.Size = new Size(210, 79);
            swLstViews.TabIndex = 0;
            swLstViews.SelectedValueChanged += swListBox1_SelectedValueChanged;
            // 
            // swTableViewSelector
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(swBtnApply);
            Controls.Add(pnlSpacer);
            Controls.Add(panel1);
            Controls.Add(pnlSpacer2);
            Controls.Add(swLstViews);
            Name = "swTableViewSelector";
            Size = new Size(210, 328);
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
        private swButton swBtnApply;
        private swTextBox swTxtDescription;
        private swListBox swLstViews;
        private Panel pnlSpacer;
        private Panel panel1;
        private swLabel swLblDescription;
        private swLabel lblTitle;
        private Panel pnlSpacer2;
    }
}
