namespace Sandwich.CustomControls.AdvancedDataGridView
{
    partial class swFilterBetween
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
            this.ddmMin = new swDropDownMenu();
            this.ddmMax = new swDropDownMenu();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.swLabel1 = new swLabel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ddmMin
            // 
            this.ddmMin.DisplayMember = null;
            this.ddmMin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ddmMin.HasSubItems = false;
            this.ddmMin.HighlightSelectedItem = true;
            this.ddmMin.IsError = false;
            this.ddmMin.Location = new System.Drawing.Point(0, 0);
            this.ddmMin.Margin = new System.Windows.Forms.Padding(0);
            this.ddmMin.Name = "ddmMin";
            this.ddmMin.Renderer = null;
            this.ddmMin.SelectedItem = null;
            this.ddmMin.Size = new System.Drawing.Size(100, 83);
            this.ddmMin.TabIndex = 0;
            this.ddmMin.SelectedItemChanged += new System.EventHandler(this.ddmMin_SelectedItemChanged);
            // 
            // ddmMax
            // 
            this.ddmMax.DisplayMember = null;
            this.ddmMax.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ddmMax.HasSubItems = false;
            this.ddmMax.HighlightSelectedItem = true;
            this.ddmMax.IsError = false;
            this.ddmMax.Location = new System.Drawing.Point(120, 0);
            this.ddmMax.Margin = new System.Windows.Forms.Padding(0);
            this.ddmMax.Name = "ddmMax";
            this.ddmMax.Renderer = null;
            this.ddmMax.SelectedItem = null;
            this.ddmMax.Size = new System.Drawing.Size(101, 83);
            this.ddmMax.TabIndex = 1;
            this.ddmMax.SelectedItemChanged += new System.EventHandler(this.ddmMax_SelectedItemChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.ddmMin, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.ddmMax, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.swLabel1, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(221, 83);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // swLabel1
            // 
            this.swLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swLabel1.FontWeighting = swLabel.FontWeight.Default;
            this.swLabel1.LabelType = swLabel.Type.PlainText;
            this.swLabel1.Location = new System.Drawing.Point(103, 0);
            this.swLabel1.Name = "swLabel1";
            this.swLabel1.Size = new System.Drawing.Size(14, 83);
            this.swLabel1.TabIndex = 2;
            this.swLabel1.Text = "-";
            this.swLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // swFilterBetween
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "swFilterBetween";
            this.Size = new System.Drawing.Size(221, 83);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private swDropDownMenu ddmMin;
        private swDropDownMenu ddmMax;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private swLabel swLabel1;
    }
}
