using Sandwich.Theming;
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
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PaymentHistory));
            dgvPaymentHistory = new DataGridView();
            Date = new DataGridViewTextBoxColumn();
            Description = new DataGridViewTextBoxColumn();
            PaymentAmount = new DataGridViewTextBoxColumn();
            TradingVolPurchased = new DataGridViewTextBoxColumn();
            PlaceHolder = new DataGridViewTextBoxColumn();
            lblHeader = new CustomControls.swLabel();
            pnlHeader = new Panel();
            btnCopyToClipBoard = new CustomControls.swButton();
            btnExportToCSV = new CustomControls.swButton();
            ((System.ComponentModel.ISupportInitialize)dgvPaymentHistory).BeginInit();
            pnlHeader.SuspendLayout();
            SuspendLayout();
            // 
            // dgvPaymentHistory
            // 
            dgvPaymentHistory.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvPaymentHistory.Columns.AddRange(new DataGridViewColumn[] { Date, Description, PaymentAmount, TradingVolPurchased, PlaceHolder });
            dgvPaymentHistory.Dock = DockStyle.Fill;
            dgvPaymentHistory.Location = new Point(0, 50);
            dgvPaymentHistory.Margin = new Padding(4, 3, 4, 3);
            dgvPaymentHistory.Name = "dgvPaymentHistory";
            dgvPaymentHistory.RowTemplate.Height = 25;
            dgvPaymentHistory.Size = new Size(841, 400);
            dgvPaymentHistory.TabIndex = 0;
            dgvPaymentHistory.CellFormatting += dgvPaymentHistory_CellFormatting;
            dgvPaymentHistory.CellMouseDoubleClick += dgvPaymentHistory_CellMouseDoubleClick;
            dgvPaymentHistory.CellPainting += dgvPaymentHistory_CellPainting;
            // 
            // Date
            // 
            Date.DataPropertyName = "Date";
            dataGridViewCellStyle1.Format = "yyyy/MM/dd HH:mm";
            Date.DefaultCellStyle = dataGridViewCellStyle1;
            Date.HeaderText = "Date";
            Date.Name = "Date";
            Date.Width = 120;
            // 
            // Description
            // 
            Description.DataPropertyName = "Description";
            Description.HeaderText = "Description";
            Description.Name = "Description";
            // 
            // PaymentAmount
            // 
            PaymentAmount.DataPropertyName = "Amount";
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle2.Format = "G8";
            dataGridViewCellStyle2.Padding = new Padding(0, 0, 30, 0);
            PaymentAmount.DefaultCellStyle = dataGridViewCellStyle2;
            PaymentAmount.HeaderText = "Amount Paid";
            PaymentAmount.Name = "PaymentAmount";
            PaymentAmount.Width = 120;
            // 
            // TradingVolPurchased
            // 
            TradingVolPurchased.DataPropertyName = "CreditsAdded";
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle3.Format = "N0";
            dataGridViewCellStyle3.Padding = new Padding(0, 0, 30, 0);
            TradingVolPurchased.DefaultCellStyle = dataGridViewCellStyle3;
            TradingVolPurchased.HeaderText = "Trading Volume Purchased";
            TradingVolPurchased.Name = "TradingVolPurchased";
            TradingVolPurchased.Width = 190;
            // 
            // PlaceHolder
            // 
            PlaceHolder.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            PlaceHolder.HeaderText = "";
            PlaceHolder.Name = "PlaceHolder";
            // 
            // lblHeader
            // 
            lblHeader.Dock = DockStyle.Fill;
            lblHeader.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblHeader.HideInPrivacyMode = false;
            lblHeader.LabelType = CustomControls.swLabel.Type.Heading;
            lblHeader.Location = new Point(25, 0);
            lblHeader.Margin = new Padding(4, 0, 4, 0);
            lblHeader.Name = "lblHeader";
            lblHeader.PrivacyModeReplacementText = "***";
            lblHeader.Size = new Size(521, 50);
            lblHeader.TabIndex = 2;
            lblHeader.Text = "Payment History";
            lblHeader.TextAlign = ContentAlignment.MiddleLeft;
            lblHeader.WidgetLabelFontSize = 15F;
            // 
            // pnlHeader
            // 
            pnlHeader.BackColor = System.Drawing.Color.Blue;
            pnlHeader.Controls.Add(lblHeader);
            pnlHeader.Controls.Add(btnCopyToClipBoard);
            pnlHeader.Controls.Add(btnExportToCSV);
            pnlHeader.Dock = DockStyle.Top;
            pnlHeader.Location = new Point(0, 0);
            pnlHeader.Margin = new Padding(4);
            pnlHeader.Name = "pnlHeader";
            pnlHeader.Padding = new Padding(25, 0, 0, 0);
            pnlHeader.Size = new Size(841, 50);
            pnlHeader.TabIndex = 19;
            // 
            // btnCopyToClipBoard
            // 
            btnCopyToClipBoard.BackColor = System.Drawing.Color.FromArgb(19, 54, 59);
            btnCopyToClipBoard.Dock = DockStyle.Right;
            btnCopyToClipBoard.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            btnCopyToClipBoard.FlatStyle = FlatStyle.Flat;
            btnCopyToClipBoard.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnCopyToClipBoard.FontStyle = FontStyle.Regular;
            btnCopyToClipBoard.Image = (System.Drawing.Image)resources.GetObject("btnCopyToClipBoard.Image");
            btnCopyToClipBoard.ImageAlign = ContentAlignment.MiddleLeft;
            btnCopyToClipBoard.ImageDisabled = (System.Drawing.Image)resources.GetObject("btnCopyToClipBoard.ImageDisabled");
            btnCopyToClipBoard.Location = new Point(546, 0);
            btnCopyToClipBoard.Margin = new Padding(4);
            btnCopyToClipBoard.Name = "btnCopyToClipBoard";
            btnCopyToClipBoard.Padding = new Padding(18, 0, 18, 0);
            btnCopyToClipBoard.ShowBorder = true;
            btnCopyToClipBoard.Size = new Size(160, 50);
            btnCopyToClipBoard.Style = ThemeStyleOption.StyleOptionTwo;
            btnCopyToClipBoard.TabIndex = 18;
            btnCopyToClipBoard.Text = "Copy to Clipboard";
            btnCopyToClipBoard.UseVisualStyleBackColor = false;
            btnCopyToClipBoard.Click += btnCopyToClipBoard_Click;
            // 
            // btnExportToCSV
            // 
            btnExportToCSV.BackColor = System.Drawing.Color.FromArgb(19, 54, 59);
            btnExportToCSV.Dock = DockStyle.Right;
            btnExportToCSV.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            btnExportToCSV.FlatStyle = FlatStyle.Flat;
            btnExportToCSV.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnExportToCSV.FontStyle = FontStyle.Regular;
            btnExportToCSV.Image = (System.Drawing.Image)resources.GetObject("btnExportToCSV.Image");
            btnExportToCSV.ImageAlign = ContentAlignment.MiddleLeft;
            btnExportToCSV.ImageDisabled = (System.Drawing.Image)resources.GetObject("btnExportToCSV.ImageDisabled");
            btnExportToCSV.Location = new Point(706, 0);
            btnExportToCSV.Margin = new Padding(4);
            btnExportToCSV.Name = "btnExportToCSV";
            btnExportToCSV.Padding = new Padding(18, 0, 18, 0);
            btnExportToCSV.ShowBorder = true;
            btnExportToCSV.Size = new Size(135, 50);
            btnExportToCSV.Style = ThemeStyleOption.StyleOptionTwo;
            btnExportToCSV.TabIndex = 17;
            btnExportToCSV.Text = "Export to CSV";
            btnExportToCSV.UseVisualStyleBackColor = false;
            btnExportToCSV.Click += btnExportToCSV_Click;
            // 
            // PaymentHistory
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(841, 450);
            Controls.Add(dgvPaymentHistory);
            Controls.Add(pnlHeader);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(4, 3, 4, 3);
            Name = "PaymentHistory";
            Text = "Payment History";
            Load += PaymentHistory_Load;
            ((System.ComponentModel.ISupportInitialize)dgvPaymentHistory).EndInit();
            pnlHeader.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private DataGridView dgvPaymentHistory;
        private CustomControls.swLabel lblHeader;
        private Panel pnlHeader;
        private CustomControls.swButton btnCopyToClipBoard;
        private CustomControls.swButton btnExportToCSV;
        private DataGridViewTextBoxColumn Date;
        private DataGridViewTextBoxColumn Description;
        private DataGridViewTextBoxColumn PaymentAmount;
        private DataGridViewTextBoxColumn TradingVolPurchased;
        private DataGridViewTextBoxColumn PlaceHolder;
    }
}
