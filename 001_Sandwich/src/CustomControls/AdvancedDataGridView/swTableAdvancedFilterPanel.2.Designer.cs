namespace Sandwich.CustomControls.AdvancedDataGridView;

partial class swTableAdvancedFilterPanel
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
        this.pnlFilters = new System.Windows.Forms.Panel();
        this.pnlFilterControls = new System.Windows.Forms.Panel();
        this.cmbFilter = new System.Windows.Forms.ComboBox();
        this.btnClearFilters = new System.Windows.Forms.Button();
        this.label3 = new System.Windows.Forms.Label();
        this.pnlFilterControls.SuspendLayout();
        this.SuspendLayout();
        // 
        // pnlFilters
        // 
        this.pnlFilters.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pnlFilters.Location = new System.Drawing.Point(0, 44);
        this.pnlFilters.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.pnlFilters.Name = "pnlFilters";
        this.pnlFilters.Padding = new System.Windows.Forms.Padding(6, 0, 6, 0);
        this.pnlFilters.Size = new System.Drawing.Size(836, 164);
        this.pnlFilters.TabIndex = 7;
        // 
        // pnlFilterControls
        // 
        this.pnlFilterControls.Controls.Add(this.cmbFilter);
        this.pnlFilterControls.Controls.Add(this.btnClearFilters);
        this.pnlFilterControls.Controls.Add(this.label3);
        this.pnlFilterControls.Dock = System.Windows.Forms.DockStyle.Top;
        this.pnlFilterControls.Location = new System.Drawing.Point(0, 0);
        this.pnlFilterControls.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.pnlFilterControls.Name = "pnlFilterControls";
        this.pnlFilterControls.Size = new System.Drawing.Size(836, 44);
        this.pnlFilterControls.TabIndex = 8;
        // 
        // cmbFilter
        // 
        this.cmbFilter.Dock = System.Windows.Forms.DockStyle.Fill;
        this.cmbFilter.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        this.cmbFilter.FormattingEnabled = true;
        this.cmbFilter.Location = new System.Drawing.Point(0, 17);
        this.cmbFilter.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.cmbFilter.Name = "cmbFilter";
        this.cmbFilter.Size = new System.Drawing.Size(748, 25);
        this.cmbFilter.TabIndex = 5;
        this.cmbFilter.SelectionChangeCommitted += new System.EventHandler(this.cmbFilter_SelectionChangeCommitted);
        // 
        // btnClearFilters
        // 
        this.btnClearFilters.Dock = System.Windows.Forms.DockStyle.Right;
        this.btnClearFilters.Location = new System.Drawing.Point(748, 17);
        this.btnClearFilters.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.btnClearFilters.Name = "btnClearFilters";
        this.btnClearFilters.Size = new System.Drawing.Size(88, 27);
        this.btnClearFilters.TabIndex = 6;
        this.btnClearFilters.Text = "Clear";
        this.btnClearFilters.UseVisualStyleBackColor = true;
        this.btnClearFilters.Click += new System.EventHandler(this.btnClearFilters_Click);
        // 
        // label3
        // 
        this.label3.AutoSize = true;
        this.label3.Dock = System.Windows.Forms.DockStyle.Top;
        this.label3.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        this.label3.Location = new System.Drawing.Point(0, 0);
        this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        this.label3.Name = "label3";
        this.label3.Size = new System.Drawing.Size(54, 17);
        this.label3.TabIndex = 4;
        this.label3.Text = "Filtering";
        // 
        // swTableAdvancedFilterPanel
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.pnlFilters);
        this.Controls.Add(this.pnlFilterControls);
        this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.Name = "AdvancedFilterPanel";
        this.Size = new System.Drawing.Size(836, 208);
        this.pnlFilterControls.ResumeLayout(false);
        this.pnlFilterControls.PerformLayout();
        this.ResumeLayout(false);
    }

    private System.Windows.Forms.Panel pnlFilters;
    private System.Windows.Forms.Panel pnlFilterControls;
    private System.Windows.Forms.ComboBox cmbFilter;
    private System.Windows.Forms.Button btnClearFilters;
    private System.Windows.Forms.Label label3;
}
