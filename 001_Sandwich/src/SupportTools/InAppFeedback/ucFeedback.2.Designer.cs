namespace Sandwich.SupportTools.InAppFeedback
{
    partial class ucFeedback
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
            panel16 = new System.Windows.Forms.Panel();
            lblFeedbackHeading = new System.Windows.Forms.Label();
            lblFeedbackClose = new System.Windows.Forms.Label();
            panel17 = new System.Windows.Forms.Panel();
            lblFeedbackGrip = new System.Windows.Forms.Label();
            dgvFeedback = new System.Windows.Forms.DataGridView();
            Column200 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn18 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            panel16.SuspendLayout();
            panel17.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvFeedback).BeginInit();
            SuspendLayout();
            // 
            // panel16
            // 
            panel16.Controls.Add(lblFeedbackHeading);
            panel16.Controls.Add(lblFeedbackClose);
            panel16.Dock = System.Windows.Forms.DockStyle.Top;
            panel16.Location = new System.Drawing.Point(2, 2);
            panel16.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel16.Name = "panel16";
            panel16.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            panel16.Size = new System.Drawing.Size(624, 22);
            panel16.TabIndex = 2;
            // 
            // lblFeedbackHeading
            // 
            lblFeedbackHeading.BackColor = System.Drawing.Color.FromArgb(209, 224, 237);
            lblFeedbackHeading.Dock = System.Windows.Forms.DockStyle.Fill;
            lblFeedbackHeading.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            lblFeedbackHeading.ForeColor = System.Drawing.Color.FromArgb(49, 91, 125);
            lblFeedbackHeading.Location = new System.Drawing.Point(0, 0);
            lblFeedbackHeading.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblFeedbackHeading.Name = "lblFeedbackHeading";
            lblFeedbackHeading.Size = new System.Drawing.Size(601, 21);
            lblFeedbackHeading.TabIndex = 0;
            lblFeedbackHeading.Text = "Feedback";
            lblFeedbackHeading.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblFeedbackHeading.MouseDown += lblFeedback_MouseDown;
            lblFeedbackHeading.MouseMove += lblFeedback_MouseMove;
            lblFeedbackHeading.MouseUp += lblFeedback_MouseUp;
            // 
            // lblFeedbackClose
            // 
            lblFeedbackClose.BackColor = System.Drawing.Color.FromArgb(209, 224, 237);
            lblFeedbackClose.Dock = System.Windows.Forms.DockStyle.Right;
            lblFeedbackClose.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblFeedbackClose.ForeColor = System.Drawing.Color.FromArgb(49, 91, 125);
            lblFeedbackClose.Location = new System.Drawing.Point(601, 0);
            lblFeedbackClose.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblFeedbackClose.Name = "lblFeedbackClose";
            lblFeedbackClose.Size = new System.Drawing.Size(23, 21);
            lblFeedbackClose.TabIndex = 1;
            lblFeedbackClose.Text = "❌";
            lblFeedbackClose.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblFeedbackClose.Click += lblFeedbackClose_Click;
            // 
            // panel17
            // 
            panel17.BackColor = System.Drawing.Color.White;
            panel17.Controls.Add(lblFeedbackGrip);
            panel17.Dock = System.Windows.Forms.DockStyle.Bottom;
            panel17.Location = new System.Drawing.Point(2, 205);
            panel17.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel17.Name = "panel17";
            panel17.Size = new System.Drawing.Size(624, 15);
            panel17.TabIndex = 65;
            // 
            // lblFeedbackGrip
            // 
            lblFeedbackGrip.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
            lblFeedbackGrip.Dock = System.Windows.Forms.DockStyle.Right;
            lblFeedbackGrip.Font = new System.Drawing.Font("Segoe UI Symbol", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblFeedbackGrip.ForeColor = System.Drawing.Color.SteelBlue;
            lblFeedbackGrip.Location = new System.Drawing.Point(604, 0);
            lblFeedbackGrip.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblFeedbackGrip.Name = "lblFeedbackGrip";
            lblFeedbackGrip.Size = new System.Drawing.Size(20, 15);
            lblFeedbackGrip.TabIndex = 4;
            lblFeedbackGrip.Text = "\uE152";
            lblFeedbackGrip.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblFeedbackGrip.MouseDown += lblFeedback_MouseDown;
            lblFeedbackGrip.MouseMove += lblFeedback_MouseMove;
            lblFeedbackGrip.MouseUp += lblFeedback_MouseUp;
            // 
            // dgvFeedback
            // 
            dgvFeedback.AllowUserToAddRows = false;
            dgvFeedback.AllowUserToResizeRows = false;
            dgvFeedback.BackgroundColor = System.Drawing.SystemColors.Window;
            dgvFeedback.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dgvFeedback.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dgvFeedback.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvFeedback.ColumnHeadersVisible = false;
            dgvFeedback.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { Column200, dataGridViewTextBoxColumn18 });
            dgvFeedback.Dock = System.Windows.Forms.DockStyle.Fill;
            dgvFeedback.Location = new System.Drawing.Point(2, 24);
            dgvFeedback.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            dgvFeedback.Name = "dgvFeedback";
            dgvFeedback.ReadOnly = true;
            dgvFeedback.RowHeadersVisible = false;
            dgvFeedback.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dgvFeedback.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            dgvFeedback.RowTemplate.DefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(40, 77, 106);
            dgvFeedback.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(221, 221, 221);
            dgvFeedback.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.FromArgb(40, 77, 106);
            dgvFeedback.RowTemplate.Height = 18;
            dgvFeedback.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dgvFeedback.Size = new System.Drawing.Size(624, 181);
            dgvFeedback.TabIndex = 66;
            dgvFeedback.CellFormatting += dgvFeedback_CellFormatting;
            // 
            // Column200
            // 
            Column200.DataPropertyName = "ExchangeName";
            Column200.HeaderText = "ExchangeName";
            Column200.Name = "Column200";
            Column200.ReadOnly = true;
            Column200.Width = 50;
            // 
            // dataGridViewTextBoxColumn18
            // 
            dataGridViewTextBoxColumn18.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewTextBoxColumn18.DataPropertyName = "Message";
            dataGridViewTextBoxColumn18.HeaderText = "Message";
            dataGridViewTextBoxColumn18.Name = "dataGridViewTextBoxColumn18";
            dataGridViewTextBoxColumn18.ReadOnly = true;
            // 
            // ucFeedback
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.SteelBlue;
            Controls.Add(dgvFeedback);
            Controls.Add(panel17);
            Controls.Add(panel16);
            Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            Name = "ucFeedback";
            Padding = new System.Windows.Forms.Padding(2);
            Size = new System.Drawing.Size(628, 222);
            panel16.ResumeLayout(false);
            panel17.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvFeedback).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panel16;
        private System.Windows.Forms.Label lblFeedbackHeading;
        private System.Windows.Forms.Label lblFeedbackClose;
        private System.Windows.Forms.Panel panel17;
        private System.Windows.Forms.Label lblFeedbackGrip;
        private System.Windows.Forms.DataGridView dgvFeedback;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column200;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn18;
    }
}
