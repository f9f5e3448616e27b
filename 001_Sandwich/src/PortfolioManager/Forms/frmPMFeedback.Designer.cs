namespace Sandwich.PortfolioManager.Forms
{
    partial class frmPMFeedback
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle76 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPMFeedback));
            this.dgvFeedback = new System.Windows.Forms.DataGridView();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Type = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ExchangeNameCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn18 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.popupChooseColumns = new Sandwich.CustomControls.swToolStripMenuItem();
            this.popupShowColumns = new Sandwich.CustomControls.swToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFeedback)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvFeedback
            // 
            this.dgvFeedback.AllowUserToAddRows = false;
            this.dgvFeedback.AllowUserToResizeRows = false;
            this.dgvFeedback.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvFeedback.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvFeedback.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgvFeedback.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvFeedback.ColumnHeadersVisible = false;
            this.dgvFeedback.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column2,
            this.Type,
            this.ExchangeNameCol,
            this.dataGridViewTextBoxColumn18});
            this.dgvFeedback.ContextMenuStrip = this.contextMenuStrip1;
            this.dgvFeedback.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvFeedback.Location = new System.Drawing.Point(0, 0);
            this.dgvFeedback.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.dgvFeedback.Name = "dgvFeedback";
            this.dgvFeedback.ReadOnly = true;
            this.dgvFeedback.RowHeadersVisible = false;
            this.dgvFeedback.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.dgvFeedback.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.dgvFeedback.RowTemplate.Height = 18;
            this.dgvFeedback.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvFeedback.Size = new System.Drawing.Size(933, 388);
            this.dgvFeedback.TabIndex = 67;
            this.dgvFeedback.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvFeedback_CellDoubleClick);
            this.dgvFeedback.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvFeedback_CellFormatting);
            // 
            // Column2
            // 
            this.Column2.DataPropertyName = "TimeStamp";
            dataGridViewCellStyle76.Format = "dd-MMM-yy HH:mm:ss";
            this.Column2.DefaultCellStyle = dataGridViewCellStyle76;
            this.Column2.HeaderText = "TimeStamp";
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            this.Column2.Width = 120;
            // 
            // Type
            // 
            this.Type.DataPropertyName = "LogLevel";
            this.Type.HeaderText = "Type";
            this.Type.Name = "Type";
            this.Type.ReadOnly = true;
            this.Type.Width = 50;
            // 
            // ExchangeNameCol
            // 
            this.ExchangeNameCol.DataPropertyName = "ExchangeName";
            this.ExchangeNameCol.HeaderText = "Name";
            this.ExchangeNameCol.Name = "ExchangeNameCol";
            this.ExchangeNameCol.ReadOnly = true;
            this.ExchangeNameCol.Width = 50;
            // 
            // dataGridViewTextBoxColumn18
            // 
            this.dataGridViewTextBoxColumn18.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn18.DataPropertyName = "Message";
            this.dataGridViewTextBoxColumn18.HeaderText = "Message";
            this.dataGridViewTextBoxColumn18.Name = "dataGridViewTextBoxColumn18";
            this.dataGridViewTextBoxColumn18.ReadOnly = true;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.popupChooseColumns,
            this.popupShowColumns});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(166, 64);
            // 
            // popupChooseColumns
            // 
            this.popupChooseColumns.CentreImage = false;
            this.popupChooseColumns.Image = null;
            this.popupChooseColumns.ImageDisabled = null;
            this.popupChooseColumns.Name = "popupChooseColumns";
            this.popupChooseColumns.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.popupChooseColumns.RightText = null;
            this.popupChooseColumns.RightTextSelected = null;
            this.popupChooseColumns.Size = new System.Drawing.Size(165, 30);
            this.popupChooseColumns.Text = "Choose Columns";
            this.popupChooseColumns.Click += new System.EventHandler(this.popupChooseColumns_Click);
            // 
            // popupShowColumns
            // 
            this.popupShowColumns.CentreImage = false;
            this.popupShowColumns.CheckOnClick = true;
            this.popupShowColumns.Image = null;
            this.popupShowColumns.ImageDisabled = null;
            this.popupShowColumns.Name = "popupShowColumns";
            this.popupShowColumns.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.popupShowColumns.RightText = null;
            this.popupShowColumns.RightTextSelected = null;
            this.popupShowColumns.Size = new System.Drawing.Size(165, 30);
            this.popupShowColumns.Text = "Show Columns";
            this.popupShowColumns.CheckedChanged += new System.EventHandler(this.popupShowColumns_CheckedChanged);
            // 
            // frmPMFeedback
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(933, 388);
            this.Controls.Add(this.dgvFeedback);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "frmPMFeedback";
            this.ShowIcon = false;
            this.Text = "Feedback";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmPMFeedback_FormClosing);
            this.Load += new System.EventHandler(this.frmPMFeedback_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvFeedback)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.DataGridView dgvFeedback;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private CustomControls.swToolStripMenuItem popupChooseColumns;
        private CustomControls.swToolStripMenuItem popupShowColumns;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Type;
        private System.Windows.Forms.DataGridViewTextBoxColumn ExchangeNameCol;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn18;
    }
}
