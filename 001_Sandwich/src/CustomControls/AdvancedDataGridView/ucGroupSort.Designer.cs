namespace Sandwich.CustomControls.AdvancedDataGridView
{
    partial class ucGroupSort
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
            btnClear = new Button();
            flpGroupSort = new FlowLayoutPanel();
            lblAdd = new Label();
            lblHint = new Label();
            lblGroupSort = new Label();
            cmsAdd = new ContextMenuStrip(components);
            flpGroupSort.SuspendLayout();
            SuspendLayout();
            // 
            // btnClear
            // 
            btnClear.Dock = DockStyle.Right;
            btnClear.Font = new Font("Segoe UI", 10F);
            btnClear.Location = new Point(642, 0);
            btnClear.Name = "btnClear";
            btnClear.Size = new Size(75, 37);
            btnClear.TabIndex = 3;
            btnClear.Text = "Clear";
            btnClear.UseVisualStyleBackColor = true;
            // 
            // flpGroupSort
            // 
            flpGroupSort.AllowDrop = true;
            flpGroupSort.AutoSize = true;
            flpGroupSort.Controls.Add(lblAdd);
            flpGroupSort.Controls.Add(lblHint);
            flpGroupSort.Dock = DockStyle.Fill;
            flpGroupSort.Location = new Point(70, 0);
            flpGroupSort.Margin = new Padding(0);
            flpGroupSort.Name = "flpGroupSort";
            flpGroupSort.Size = new Size(572, 37);
            flpGroupSort.TabIndex = 0;
            // 
            // lblAdd
            // 
            lblAdd.AutoSize = true;
            lblAdd.Font = new Font("Segoe UI", 10F);
            lblAdd.Location = new Point(0, 9);
            lblAdd.Margin = new Padding(0, 9, 0, 0);
            lblAdd.Name = "lblAdd";
            lblAdd.Size = new Size(28, 19);
            lblAdd.TabIndex = 2;
            lblAdd.Text = "➕";
            // 
            // lblHint
            // 
            lblHint.AutoSize = true;
            lblHint.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblHint.Location = new Point(28, 0);
            lblHint.Margin = new Padding(0);
            lblHint.Name = "lblHint";
            lblHint.Padding = new Padding(0, 8, 0, 0);
            lblHint.Size = new Size(0, 27);
            lblHint.TabIndex = 4;
            // 
            // lblGroupSort
            // 
            lblGroupSort.Dock = DockStyle.Left;
            lblGroupSort.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblGroupSort.Location = new Point(0, 0);
            lblGroupSort.Margin = new Padding(0);
            lblGroupSort.Name = "lblGroupSort";
            lblGroupSort.Padding = new Padding(0, 8, 0, 0);
            lblGroupSort.Size = new Size(70, 37);
            lblGroupSort.TabIndex = 3;
            lblGroupSort.Text = "Group By:";
            // 
            // cmsAdd
            // 
            cmsAdd.Name = "cmsAdd";
            cmsAdd.Size = new Size(61, 4);
            // 
            // ucGroupSort
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(flpGroupSort);
            Controls.Add(lblGroupSort);
            Controls.Add(btnClear);
            Name = "ucGroupSort";
            Size = new Size(717, 37);
            flpGroupSort.ResumeLayout(false);
            flpGroupSort.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Button btnClear;
        private FlowLayoutPanel flpGroupSort;
        private Label lblAdd;
        private Label lblGroupSort;
        private ContextMenuStrip cmsAdd;
        private Label lblHint;
    }

}
