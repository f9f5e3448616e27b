namespace Sandwich.CustomControls.AdvancedDataGridView {
    partial class swTableAdvancedFilterPanel {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            pnlFilters = new Panel();
            pnlFilterControls = new Panel();
            cmbFilter = new ComboBox();
            btnClearFilters = new Button();
            label3 = new Label();
            pnlFilterControls.SuspendLayout();
            SuspendLayout();
            // 
            // pnlFilters
            // 
            pnlFilters.Dock = DockStyle.Fill;
            pnlFilters.Location = new Point(0, 44);
            pnlFilters.Margin = new Padding(4, 3, 4, 3);
            pnlFilters.Name = "pnlFilters";
            pnlFilters.Padding = new Padding(6, 0, 6, 0);
            pnlFilters.Size = new Size(836, 164);
            pnlFilters.TabIndex = 7;
            // 
            // pnlFilterControls
            // 
            pnlFilterControls.Controls.Add(cmbFilter);
            pnlFilterControls.Controls.Add(btnClearFilters);
            pnlFilterControls.Controls.Add(label3);
            pnlFilterControls.Dock = DockStyle.Top;
            pnlFilterControls.Location = new Point(0, 0);
            pnlFilterControls.Margin = new Padding(4, 3, 4, 3);
            pnlFilterControls.Name = "pnlFilterControls";
            pnlFilterControls.Size = new Size(836, 44);
            pnlFilterControls.TabIndex = 8;
            // 
            // cmbFilter
            // 
            cmbFilter.Dock = DockStyle.Fill;
            cmbFilter.Font = new Font("Segoe UI", 10F);
            cmbFilter.FormattingEnabled = true;
            cmbFilter.Location = new Point(0, 17);
            cmbFilter.Margin = new Padding(4, 3, 4, 3);
            cmbFilter.Name = "cmbFilter";
            cmbFilter.Size = new Size(748, 25);
            cmbFilter.TabIndex = 5;
            cmbFilter.SelectionChangeCommitted += cmbFilter_SelectionChangeCommitted;
            // 
            // btnClearFilters
            // 
            btnClearFilters.Dock = DockStyle.Right;
            btnClearFilters.Location = new Point(748, 17);
            btnClearFilters.Margin = new Padding(4, 3, 4, 3);
            btnClearFilters.Name = "btnClearFilters";
            btnClearFilters.Size = new Size(88, 27);
            btnClearFilters.TabIndex = 6;
            btnClearFilters.Text = "Clear";
            btnClearFilters.UseVisualStyleBackColor = true;
            btnClearFilters.Click += btnClearFilters_Click;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Dock = DockStyle.Top;
            label3.Font = new Font("Segoe UI", 9.75F);
            label3.Location = new Point(0, 0);
            label3.Margin = new Padding(4, 0, 4, 0);
            label3.Name = "label3";
            label3.Size = new Size(54, 17);
            label3.TabIndex = 4;
            label3.Text = "Filtering";
            // 
            // AdvancedFilterPanel
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(pnlFilters);
            Controls.Add(pnlFilterControls);
            Margin = new Padding(4, 3, 4, 3);
            Name = "AdvancedFilterPanel";
            Size = new Size(836, 208);
            pnlFilterControls.ResumeLayout(false);
            pnlFilterControls.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private Panel pnlFilters;
        private Panel pnlFilterControls;
        private ComboBox cmbFilter;
        private Button btnClearFilters;
        private Label label3;
    }
}
