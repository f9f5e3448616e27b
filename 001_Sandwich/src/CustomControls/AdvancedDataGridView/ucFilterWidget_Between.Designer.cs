namespace Sandwich.CustomControls.AdvancedDataGridView
{
    partial class ucFilterWidget_Between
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
            pnlTop = new System.Windows.Forms.Panel();
            lblAdd = new System.Windows.Forms.Label();
            lblName = new System.Windows.Forms.Label();
            pnlBody = new System.Windows.Forms.Panel();
            cmsItems = new System.Windows.Forms.ContextMenuStrip(components);
            pnlTop.SuspendLayout();
            SuspendLayout();
            // 
            // pnlTop
            // 
            pnlTop.Controls.Add(lblAdd);
            pnlTop.Controls.Add(lblName);
            pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            pnlTop.Location = new System.Drawing.Point(0, 0);
            pnlTop.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlTop.Name = "pnlTop";
            pnlTop.Size = new System.Drawing.Size(175, 24);
            pnlTop.TabIndex = 6;
            // 
            // lblAdd
            // 
            lblAdd.AutoSize = true;
            lblAdd.Dock = System.Windows.Forms.DockStyle.Right;
            lblAdd.Font = new System.Drawing.Font("Segoe UI", 10F);
            lblAdd.Location = new System.Drawing.Point(156, 0);
            lblAdd.Margin = new System.Windows.Forms.Padding(0, 10, 0, 0);
            lblAdd.Name = "lblAdd";
            lblAdd.Size = new System.Drawing.Size(19, 19);
            lblAdd.TabIndex = 6;
            lblAdd.Text = "⮟";
            lblAdd.Click += lblAdd_Click;
            // 
            // lblName
            // 
            lblName.AutoSize = true;
            lblName.Dock = System.Windows.Forms.DockStyle.Left;
            lblName.Font = new System.Drawing.Font("Segoe UI", 10F);
            lblName.Location = new System.Drawing.Point(0, 0);
            lblName.Margin = new System.Windows.Forms.Padding(0, 10, 0, 0);
            lblName.Name = "lblName";
            lblName.Size = new System.Drawing.Size(84, 19);
            lblName.TabIndex = 7;
            lblName.Text = "Position Size";
            // 
            // pnlBody
            // 
            pnlBody.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlBody.Location = new System.Drawing.Point(0, 24);
            pnlBody.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlBody.Name = "pnlBody";
            pnlBody.Size = new System.Drawing.Size(175, 149);
            pnlBody.TabIndex = 7;
            // 
            // cmsItems
            // 
            cmsItems.Name = "cmsItems";
            cmsItems.ShowCheckMargin = true;
            cmsItems.Size = new System.Drawing.Size(83, 4);
            // 
            // ucFilterWidget_Between
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(pnlBody);
            Controls.Add(pnlTop);
            Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            Name = "ucFilterWidget_Between";
            Size = new System.Drawing.Size(175, 173);
            pnlTop.ResumeLayout(false);
            pnlTop.PerformLayout();
            ResumeLayout(false);
        }
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Label lblAdd;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Panel pnlBody;
        private System.Windows.Forms.ContextMenuStrip cmsItems;

        #endregion
    }
}
