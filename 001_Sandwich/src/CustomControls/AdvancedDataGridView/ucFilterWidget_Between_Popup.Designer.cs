namespace Sandwich.CustomControls.AdvancedDataGridView
{
    partial class ucFilterWidget_Between_Popup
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
            lblBetween = new System.Windows.Forms.Label();
            lblMaxValue = new System.Windows.Forms.Label();
            lblMinValue = new System.Windows.Forms.Label();
            txtMinValue = new System.Windows.Forms.TextBox();
            txtMaxValue = new System.Windows.Forms.MaskedTextBox();
            btnDone = new System.Windows.Forms.Button();
            btnClear = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // lblBetween
            // 
            lblBetween.AutoSize = true;
            lblBetween.Font = new System.Drawing.Font("Segoe UI", 10F);
            lblBetween.Location = new System.Drawing.Point(107, 26);
            lblBetween.Margin = new System.Windows.Forms.Padding(0, 9, 0, 0);
            lblBetween.Name = "lblBetween";
            lblBetween.Size = new System.Drawing.Size(23, 19);
            lblBetween.TabIndex = 8;
            lblBetween.Text = "—";
            // 
            // lblMaxValue
            // 
            lblMaxValue.AutoSize = true;
            lblMaxValue.Font = new System.Drawing.Font("Segoe UI", 10F);
            lblMaxValue.Location = new System.Drawing.Point(129, 0);
            lblMaxValue.Margin = new System.Windows.Forms.Padding(0, 9, 0, 0);
            lblMaxValue.Name = "lblMaxValue";
            lblMaxValue.Size = new System.Drawing.Size(72, 19);
            lblMaxValue.TabIndex = 9;
            lblMaxValue.Text = "Max Value";
            // 
            // lblMinValue
            // 
            lblMinValue.AutoSize = true;
            lblMinValue.Font = new System.Drawing.Font("Segoe UI", 10F);
            lblMinValue.Location = new System.Drawing.Point(0, 0);
            lblMinValue.Margin = new System.Windows.Forms.Padding(0, 9, 0, 0);
            lblMinValue.Name = "lblMinValue";
            lblMinValue.Size = new System.Drawing.Size(70, 19);
            lblMinValue.TabIndex = 10;
            lblMinValue.Text = "Min Value";
            // 
            // txtMinValue
            // 
            txtMinValue.Font = new System.Drawing.Font("Segoe UI", 10F);
            txtMinValue.Location = new System.Drawing.Point(4, 23);
            txtMinValue.Name = "txtMinValue";
            txtMinValue.Size = new System.Drawing.Size(100, 25);
            txtMinValue.TabIndex = 11;
            // 
            // txtMaxValue
            // 
            txtMaxValue.Font = new System.Drawing.Font("Segoe UI", 10F);
            txtMaxValue.Location = new System.Drawing.Point(133, 23);
            txtMaxValue.Name = "txtMaxValue";
            txtMaxValue.Size = new System.Drawing.Size(100, 25);
            txtMaxValue.TabIndex = 12;
            // 
            // btnDone
            // 
            btnDone.Font = new System.Drawing.Font("Segoe UI", 10F);
            btnDone.Location = new System.Drawing.Point(158, 54);
            btnDone.Name = "btnDone";
            btnDone.Size = new System.Drawing.Size(75, 38);
            btnDone.TabIndex = 13;
            btnDone.Text = "Done";
            btnDone.UseVisualStyleBackColor = true;
            btnDone.Click += btnDone_Click;
            // 
            // btnClear
            // 
            btnClear.Font = new System.Drawing.Font("Segoe UI", 10F);
            btnClear.Location = new System.Drawing.Point(77, 54);
            btnClear.Name = "btnClear";
            btnClear.Size = new System.Drawing.Size(75, 38);
            btnClear.TabIndex = 14;
            btnClear.Text = "Clear";
            btnClear.UseVisualStyleBackColor = true;
            btnClear.Click += btnClear_Click;
            // 
            // ucFilterWidget_Between_Popup
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(btnClear);
            Controls.Add(btnDone);
            Controls.Add(txtMaxValue);
            Controls.Add(txtMinValue);
            Controls.Add(lblMinValue);
            Controls.Add(lblMaxValue);
            Controls.Add(lblBetween);
            Name = "ucFilterWidget_Between_Popup";
            Size = new System.Drawing.Size(238, 93);
            ResumeLayout(false);
            PerformLayout();
        }
        private System.Windows.Forms.Label lblBetween;
        private System.Windows.Forms.Label lblMaxValue;
        private System.Windows.Forms.Label lblMinValue;
        private System.Windows.Forms.TextBox txtMinValue;
        private System.Windows.Forms.MaskedTextBox txtMaxValue;
        private System.Windows.Forms.Button btnDone;
        private System.Windows.Forms.Button btnClear;

        #endregion
    }
}
