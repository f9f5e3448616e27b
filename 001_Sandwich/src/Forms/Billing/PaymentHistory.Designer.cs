namespace Sandwich.Forms.Billing
{
    partial class PaymentHistory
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PaymentHistory));
            this.dgvPaymentHistory = new System.Windows.Forms.DataGridView();
            this.Date = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Description = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PaymentAmount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TradingVolPurchased = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PlaceHolder = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblHeader = new Sandwich.CustomControls.swLabel();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.btnCopyToClipBoard = new Sandwich.CustomControls.swButton();
            this.btnExportToCSV = new Sandwich.CustomControls.swButton();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPaymentHistory)).BeginInit();
            this.pnlHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvPaymentHistory
            // 
            this.dgvPaymentHistory.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvPaymentHistory.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Date,
            this.Description,
            this.PaymentAmount,
            this.TradingVolPurchased,
            this.PlaceHolder});
            this.dgvPaymentHistory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvPaymentHistory.Location = new System.Drawing.Point(0, 50);
            this.dgvPaymentHistory.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.dgvPaymentHistory.Name = "dgvPaymentHistory";
            this.dgvPaymentHistory.RowTemplate.Height = 25;
            this.dgvPaymentHistory.Size = new System.Drawing.Size(841, 400);
            this.dgvPaymentHistory.TabIndex = 0;
            this.dgvPaymentHistory.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvPaymentHistory_CellFormatting);
            this.dgvPaymentHistory.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvPaymentHistory_CellMouseDoubleClick);
            this.dgvPaymentHistory.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgvPaymentHistory_CellPainting);
            // 
            // Date
            // 
            this.Date.DataPropertyName = "Date";
            dataGridViewCellStyle1.Format = "yyyy/MM/dd HH:mm";
            this.Date.DefaultCellStyle = dataGridViewCellStyle1;
            this.Date.HeaderText = "Date";
            this.Date.Name = "Date";
            this.Date.Width = 120;
            // 
            // Description
            // 
            this.Description.DataPropertyName = "Description";
            this.Description.HeaderText = "Description";
            this.Description.Name = "Description";
            // 
            // PaymentAmount
            // 
            this.PaymentAmount.DataPropertyName = "Amount";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle2.Format = "G8";
            dataGridViewCellStyle2.Padding = new System.Windows.Forms.Padding(0, 0, 30, 0);
            this.PaymentAmount.DefaultCellStyle = dataGridViewCellStyle2;
            this.PaymentAmount.HeaderText = "Amount Paid";
            this.PaymentAmount.Name = "PaymentAmount";
            this.PaymentAmount.Width = 120;
            // 
            // TradingVolPurchased
            // 
            this.TradingVolPurchased.DataPropertyName = "CreditsAdded";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle3.Format = "N0";
            dataGridViewCellStyle3.Padding = new System.Windows.Forms.Padding(0, 0, 30, 0);
            this.TradingVolPurchased.DefaultCellStyle = dataGridViewCellStyle3;
            this.TradingVolPurchased.HeaderText = "Trading Volume Purchased";
            this.TradingVolPurchased.Name = "TradingVolPurchased";
            this.TradingVolPurchased.Width = 190;
            // 
            // PlaceHolder
            // 
            this.PlaceHolder.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.PlaceHolder.HeaderText = "";
            this.PlaceHolder.Name = "PlaceHolder";
            // 
            // lblHeader
            // 
            this.lblHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblHeader.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblHeader.HideInPrivacyMode = false;
            this.lblHeader.LabelType = Sandwich.CustomControls.swLabel.Type.Heading;
            this.lblHeader.Location = new System.Drawing.Point(25, 0);
            this.lblHeader.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.PrivacyModeReplacementText = "***";
            this.lblHeader.Size = new System.Drawing.Size(521, 50);
            this.lblHeader.TabIndex = 2;
            this.lblHeader.Text = "Payment History";
            this.lblHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblHeader.WidgetLabelFontSize = 15F;
            // 
            // pnlHeader
            // 
            this.pnlHeader.BackColor = System.Drawing.Color.Blue;
            this.pnlHeader.Controls.Add(this.lblHeader);
            this.pnlHeader.Controls.Add(this.btnCopyToClipBoard);
            this.pnlHeader.Controls.Add(this.btnExportToCSV);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlHeader.Margin = new System.Windows.Forms.Padding(4);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
            this.pnlHeader.Size = new System.Drawing.Size(841, 50);
            this.pnlHeader.TabIndex = 19;
            // 
            // btnCopyToClipBoard
            // 
            this.btnCopyToClipBoard.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(19)))), ((int)(((byte)(54)))), ((int)(((byte)(59)))));
            this.btnCopyToClipBoard.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnCopyToClipBoard.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.btnCopyToClipBoard.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCopyToClipBoard.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnCopyToClipBoard.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnCopyToClipBoard.Image = ((System.Drawing.Image)(resources.GetObject("btnCopyToClipBoard.Image")));
            this.btnCopyToClipBoard.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCopyToClipBoard.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("btnCopyToClipBoard.ImageDisabled")));
            this.btnCopyToClipBoard.Location = new System.Drawing.Point(546, 0);
            this.btnCopyToClipBoard.Margin = new System.Windows.Forms.Padding(4);
            this.btnCopyToClipBoard.Name = "btnCopyToClipBoard";
            this.btnCopyToClipBoard.Padding = new System.Windows.Forms.Padding(18, 0, 18, 0);
            this.btnCopyToClipBoard.ShowBorder = true;
            this.btnCopyToClipBoard.Size = new System.Drawing.Size(160, 50);
            this.btnCopyToClipBoard.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.btnCopyToClipBoard.TabIndex = 18;
            this.btnCopyToClipBoard.Text = "Copy to Clipboard";
            this.btnCopyToClipBoard.UseVisualStyleBackColor = false;
            this.btnCopyToClipBoard.Click += new System.EventHandler(this.btnCopyToClipBoard_Click);
            // 
            // btnExportToCSV
            // 
            this.btnExportToCSV.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(19)))), ((int)(((byte)(54)))), ((int)(((byte)(59)))));
            this.btnExportToCSV.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnExportToCSV.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(86)))), ((int)(((byte)(95)))));
            this.btnExportToCSV.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExportToCSV.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnExportToCSV.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnExportToCSV.Image = ((System.Drawing.Image)(resources.GetObject("btnExportToCSV.Image")));
            this.btnExportToCSV.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExportToCSV.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("btnExportToCSV.ImageDisabled")));
            this.btnExportToCSV.Location = new System.Drawing.Point(706, 0);
            this.btnExportToCSV.Margin = new System.Windows.Forms.Padding(4);
            this.btnExportToCSV.Name = "btnExportToCSV";
            this.btnExportToCSV.Padding = new System.Windows.Forms.Padding(18, 0, 18, 0);
            this.btnExportToCSV.ShowBorder = true;
            this.btnExportToCSV.Size = new System.Drawing.Size(135, 50);
            this.btnExportToCSV.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.btnExportToCSV.TabIndex = 17;
            this.btnExportToCSV.Text = "Export to CSV";
            this.btnExportToCSV.UseVisualStyleBackColor = false;
            this.btnExportToCSV.Click += new System.EventHandler(this.btnExportToCSV_Click);
            // 
            // PaymentHistory
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(841, 450);
            this.Controls.Add(this.dgvPaymentHistory);
            this.Controls.Add(this.pnlHeader);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "PaymentHistory";
            this.Text = "Payment History";
            this.Load += new System.EventHandler(this.PaymentHistory_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvPaymentHistory)).EndInit();
            this.pnlHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dgvPaymentHistory;
        private Sandwich.CustomControls.swLabel lblHeader;
        private System.Windows.Forms.Panel pnlHeader;
        private Sandwich.CustomControls.swButton btnCopyToClipBoard;
        private Sandwich.CustomControls.swButton btnExportToCSV;
        private System.Windows.Forms.DataGridViewTextBoxColumn Date;
        private System.Windows.Forms.DataGridViewTextBoxColumn Description;
        private System.Windows.Forms.DataGridViewTextBoxColumn PaymentAmount;
        private System.Windows.Forms.DataGridViewTextBoxColumn TradingVolPurchased;
        private System.Windows.Forms.DataGridViewTextBoxColumn PlaceHolder;
    }
}
