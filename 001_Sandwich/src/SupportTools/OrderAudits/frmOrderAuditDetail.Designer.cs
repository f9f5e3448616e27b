namespace Sandwich.SupportTools.OrderAudits
{
    partial class frmOrderAuditDetail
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmOrderAuditDetail));
            this.dgvOrderAuditDetail = new System.Windows.Forms.DataGridView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblNumActions = new Sandwich.CustomControls.swLabel();
            this.swLabel9 = new Sandwich.CustomControls.swLabel();
            this.lblNumRevisions = new Sandwich.CustomControls.swLabel();
            this.swLabel6 = new Sandwich.CustomControls.swLabel();
            this.lblState = new Sandwich.CustomControls.swLabel();
            this.lblPrice = new Sandwich.CustomControls.swLabel();
            this.swLabel7 = new Sandwich.CustomControls.swLabel();
            this.swLabel8 = new Sandwich.CustomControls.swLabel();
            this.lblFilled = new Sandwich.CustomControls.swLabel();
            this.lblQty = new Sandwich.CustomControls.swLabel();
            this.swLabel4 = new Sandwich.CustomControls.swLabel();
            this.swLabel3 = new Sandwich.CustomControls.swLabel();
            this.lblSymbol = new Sandwich.CustomControls.swLabel();
            this.lblExchange = new Sandwich.CustomControls.swLabel();
            this.swLabel2 = new Sandwich.CustomControls.swLabel();
            this.swLabel1 = new Sandwich.CustomControls.swLabel();
            this.btnNext = new Sandwich.CustomControls.swButton();
            this.btnPrevious = new Sandwich.CustomControls.swButton();
            this.lblTitle = new Sandwich.CustomControls.swLabel();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.TimeStamp = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RowType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Source = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Type = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.State = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Delta = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Price = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Quantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FilledQuantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvOrderAuditDetail)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvOrderAuditDetail
            // 
            this.dgvOrderAuditDetail.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvOrderAuditDetail.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.TimeStamp,
            this.RowType,
            this.Source,
            this.Type,
            this.State,
            this.Delta,
            this.Price,
            this.Quantity,
            this.FilledQuantity});
            this.dgvOrderAuditDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvOrderAuditDetail.Location = new System.Drawing.Point(0, 97);
            this.dgvOrderAuditDetail.Name = "dgvOrderAuditDetail";
            this.dgvOrderAuditDetail.RowTemplate.Height = 25;
            this.dgvOrderAuditDetail.Size = new System.Drawing.Size(1025, 433);
            this.dgvOrderAuditDetail.TabIndex = 1;
            this.dgvOrderAuditDetail.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvOrderAuditDetail_CellMouseDoubleClick);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblNumActions);
            this.panel1.Controls.Add(this.swLabel9);
            this.panel1.Controls.Add(this.lblNumRevisions);
            this.panel1.Controls.Add(this.swLabel6);
            this.panel1.Controls.Add(this.lblState);
            this.panel1.Controls.Add(this.lblPrice);
            this.panel1.Controls.Add(this.swLabel7);
            this.panel1.Controls.Add(this.swLabel8);
            this.panel1.Controls.Add(this.lblFilled);
            this.panel1.Controls.Add(this.lblQty);
            this.panel1.Controls.Add(this.swLabel4);
            this.panel1.Controls.Add(this.swLabel3);
            this.panel1.Controls.Add(this.lblSymbol);
            this.panel1.Controls.Add(this.lblExchange);
            this.panel1.Controls.Add(this.swLabel2);
            this.panel1.Controls.Add(this.swLabel1);
            this.panel1.Controls.Add(this.btnNext);
            this.panel1.Controls.Add(this.btnPrevious);
            this.panel1.Controls.Add(this.lblTitle);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1025, 97);
            this.panel1.TabIndex = 2;
            // 
            // lblNumActions
            // 
            this.lblNumActions.AutoSize = true;
            this.lblNumActions.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblNumActions.HideInPrivacyMode = false;
            this.lblNumActions.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblNumActions.Location = new System.Drawing.Point(576, 62);
            this.lblNumActions.Name = "lblNumActions";
            this.lblNumActions.PrivacyModeReplacementText = "***";
            this.lblNumActions.Size = new System.Drawing.Size(12, 15);
            this.lblNumActions.TabIndex = 18;
            this.lblNumActions.Text = "-";
            this.lblNumActions.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblNumActions.WidgetLabelFontSize = 9F;
            // 
            // swLabel9
            // 
            this.swLabel9.AutoSize = true;
            this.swLabel9.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.swLabel9.HideInPrivacyMode = false;
            this.swLabel9.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel9.Location = new System.Drawing.Point(501, 62);
            this.swLabel9.Name = "swLabel9";
            this.swLabel9.PrivacyModeReplacementText = "***";
            this.swLabel9.Size = new System.Drawing.Size(60, 15);
            this.swLabel9.TabIndex = 17;
            this.swLabel9.Text = "# Actions:";
            this.swLabel9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel9.WidgetLabelFontSize = 9F;
            // 
            // lblNumRevisions
            // 
            this.lblNumRevisions.AutoSize = true;
            this.lblNumRevisions.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblNumRevisions.HideInPrivacyMode = false;
            this.lblNumRevisions.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblNumRevisions.Location = new System.Drawing.Point(576, 45);
            this.lblNumRevisions.Name = "lblNumRevisions";
            this.lblNumRevisions.PrivacyModeReplacementText = "***";
            this.lblNumRevisions.Size = new System.Drawing.Size(12, 15);
            this.lblNumRevisions.TabIndex = 16;
            this.lblNumRevisions.Text = "-";
            this.lblNumRevisions.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblNumRevisions.WidgetLabelFontSize = 9F;
            // 
            // swLabel6
            // 
            this.swLabel6.AutoSize = true;
            this.swLabel6.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.swLabel6.HideInPrivacyMode = false;
            this.swLabel6.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel6.Location = new System.Drawing.Point(501, 45);
            this.swLabel6.Name = "swLabel6";
            this.swLabel6.PrivacyModeReplacementText = "***";
            this.swLabel6.Size = new System.Drawing.Size(69, 15);
            this.swLabel6.TabIndex = 15;
            this.swLabel6.Text = "# Revisions:";
            this.swLabel6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel6.WidgetLabelFontSize = 9F;
            // 
            // lblState
            // 
            this.lblState.AutoSize = true;
            this.lblState.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblState.HideInPrivacyMode = false;
            this.lblState.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblState.Location = new System.Drawing.Point(392, 62);
            this.lblState.Name = "lblState";
            this.lblState.PrivacyModeReplacementText = "***";
            this.lblState.Size = new System.Drawing.Size(12, 15);
            this.lblState.TabIndex = 14;
            this.lblState.Text = "-";
            this.lblState.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblState.WidgetLabelFontSize = 9F;
            // 
            // lblPrice
            // 
            this.lblPrice.AutoSize = true;
            this.lblPrice.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblPrice.HideInPrivacyMode = false;
            this.lblPrice.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblPrice.Location = new System.Drawing.Point(392, 45);
            this.lblPrice.Name = "lblPrice";
            this.lblPrice.PrivacyModeReplacementText = "***";
            this.lblPrice.Size = new System.Drawing.Size(12, 15);
            this.lblPrice.TabIndex = 13;
            this.lblPrice.Text = "-";
            this.lblPrice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblPrice.WidgetLabelFontSize = 9F;
            // 
            // swLabel7
            // 
            this.swLabel7.AutoSize = true;
            this.swLabel7.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.swLabel7.HideInPrivacyMode = false;
            this.swLabel7.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel7.Location = new System.Drawing.Point(350, 62);
            this.swLabel7.Name = "swLabel7";
            this.swLabel7.PrivacyModeReplacementText = "***";
            this.swLabel7.Size = new System.Drawing.Size(37, 15);
            this.swLabel7.TabIndex = 12;
            this.swLabel7.Text = "State:";
            this.swLabel7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel7.WidgetLabelFontSize = 9F;
            // 
            // swLabel8
            // 
            this.swLabel8.AutoSize = true;
            this.swLabel8.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.swLabel8.HideInPrivacyMode = false;
            this.swLabel8.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel8.Location = new System.Drawing.Point(350, 45);
            this.swLabel8.Name = "swLabel8";
            this.swLabel8.PrivacyModeReplacementText = "***";
            this.swLabel8.Size = new System.Drawing.Size(36, 15);
            this.swLabel8.TabIndex = 11;
            this.swLabel8.Text = "Price:";
            this.swLabel8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel8.WidgetLabelFontSize = 9F;
            // 
            // lblFilled
            // 
            this.lblFilled.AutoSize = true;
            this.lblFilled.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblFilled.HideInPrivacyMode = false;
            this.lblFilled.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblFilled.Location = new System.Drawing.Point(236, 62);
            this.lblFilled.Name = "lblFilled";
            this.lblFilled.PrivacyModeReplacementText = "***";
            this.lblFilled.Size = new System.Drawing.Size(12, 15);
            this.lblFilled.TabIndex = 10;
            this.lblFilled.Text = "-";
            this.lblFilled.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblFilled.WidgetLabelFontSize = 9F;
            // 
            // lblQty
            // 
            this.lblQty.AutoSize = true;
            this.lblQty.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblQty.HideInPrivacyMode = false;
            this.lblQty.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblQty.Location = new System.Drawing.Point(236, 45);
            this.lblQty.Name = "lblQty";
            this.lblQty.PrivacyModeReplacementText = "***";
            this.lblQty.Size = new System.Drawing.Size(12, 15);
            this.lblQty.TabIndex = 9;
            this.lblQty.Text = "-";
            this.lblQty.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblQty.WidgetLabelFontSize = 9F;
            // 
            // swLabel4
            // 
            this.swLabel4.AutoSize = true;
            this.swLabel4.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.swLabel4.HideInPrivacyMode = false;
            this.swLabel4.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel4.Location = new System.Drawing.Point(192, 62);
            this.swLabel4.Name = "swLabel4";
            this.swLabel4.PrivacyModeReplacementText = "***";
            this.swLabel4.Size = new System.Drawing.Size(38, 15);
            this.swLabel4.TabIndex = 8;
            this.swLabel4.Text = "Filled:";
            this.swLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel4.WidgetLabelFontSize = 9F;
            // 
            // swLabel3
            // 
            this.swLabel3.AutoSize = true;
            this.swLabel3.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.swLabel3.HideInPrivacyMode = false;
            this.swLabel3.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel3.Location = new System.Drawing.Point(192, 45);
            this.swLabel3.Name = "swLabel3";
            this.swLabel3.PrivacyModeReplacementText = "***";
            this.swLabel3.Size = new System.Drawing.Size(29, 15);
            this.swLabel3.TabIndex = 7;
            this.swLabel3.Text = "Qty:";
            this.swLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel3.WidgetLabelFontSize = 9F;
            // 
            // lblSymbol
            // 
            this.lblSymbol.AutoSize = true;
            this.lblSymbol.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblSymbol.HideInPrivacyMode = false;
            this.lblSymbol.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSymbol.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblSymbol.Location = new System.Drawing.Point(79, 62);
            this.lblSymbol.Name = "lblSymbol";
            this.lblSymbol.PrivacyModeReplacementText = "***";
            this.lblSymbol.Size = new System.Drawing.Size(12, 15);
            this.lblSymbol.TabIndex = 6;
            this.lblSymbol.Text = "-";
            this.lblSymbol.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSymbol.WidgetLabelFontSize = 9F;
            // 
            // lblExchange
            // 
            this.lblExchange.AutoSize = true;
            this.lblExchange.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblExchange.HideInPrivacyMode = false;
            this.lblExchange.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblExchange.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblExchange.Location = new System.Drawing.Point(79, 45);
            this.lblExchange.Name = "lblExchange";
            this.lblExchange.PrivacyModeReplacementText = "***";
            this.lblExchange.Size = new System.Drawing.Size(12, 15);
            this.lblExchange.TabIndex = 5;
            this.lblExchange.Text = "-";
            this.lblExchange.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblExchange.WidgetLabelFontSize = 9F;
            // 
            // swLabel2
            // 
            this.swLabel2.AutoSize = true;
            this.swLabel2.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.swLabel2.HideInPrivacyMode = false;
            this.swLabel2.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel2.Location = new System.Drawing.Point(12, 45);
            this.swLabel2.Name = "swLabel2";
            this.swLabel2.PrivacyModeReplacementText = "***";
            this.swLabel2.Size = new System.Drawing.Size(61, 15);
            this.swLabel2.TabIndex = 4;
            this.swLabel2.Text = "Exchange:";
            this.swLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel2.WidgetLabelFontSize = 9F;
            // 
            // swLabel1
            // 
            this.swLabel1.AutoSize = true;
            this.swLabel1.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.swLabel1.HideInPrivacyMode = false;
            this.swLabel1.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel1.Location = new System.Drawing.Point(12, 62);
            this.swLabel1.Name = "swLabel1";
            this.swLabel1.PrivacyModeReplacementText = "***";
            this.swLabel1.Size = new System.Drawing.Size(51, 15);
            this.swLabel1.TabIndex = 3;
            this.swLabel1.Text = "Symbol:";
            this.swLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel1.WidgetLabelFontSize = 9F;
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNext.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnNext.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnNext.Image = null;
            this.btnNext.ImageDisabled = null;
            this.btnNext.Location = new System.Drawing.Point(901, 12);
            this.btnNext.Name = "btnNext";
            this.btnNext.ShowBorder = true;
            this.btnNext.Size = new System.Drawing.Size(112, 23);
            this.btnNext.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.btnNext.TabIndex = 2;
            this.btnNext.Text = "Next Order";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNextPrevious_Click);
            // 
            // btnPrevious
            // 
            this.btnPrevious.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPrevious.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPrevious.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnPrevious.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnPrevious.Image = null;
            this.btnPrevious.ImageDisabled = null;
            this.btnPrevious.Location = new System.Drawing.Point(783, 12);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.ShowBorder = true;
            this.btnPrevious.Size = new System.Drawing.Size(112, 23);
            this.btnPrevious.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.btnPrevious.TabIndex = 1;
            this.btnPrevious.Text = "Prev. Order";
            this.btnPrevious.UseVisualStyleBackColor = true;
            this.btnPrevious.Click += new System.EventHandler(this.btnNextPrevious_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblTitle.HideInPrivacyMode = false;
            this.lblTitle.LabelType = Sandwich.CustomControls.swLabel.Type.Heading;
            this.lblTitle.Location = new System.Drawing.Point(12, 9);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.PrivacyModeReplacementText = "***";
            this.lblTitle.Size = new System.Drawing.Size(165, 25);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Order Audit Detail";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle.WidgetLabelFontSize = 15F;
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // TimeStamp
            // 
            this.TimeStamp.DataPropertyName = "TimeStamp";
            this.TimeStamp.HeaderText = "Timestamp";
            this.TimeStamp.Name = "TimeStamp";
            // 
            // RowType
            // 
            this.RowType.DataPropertyName = "RowType";
            this.RowType.HeaderText = "RowType";
            this.RowType.Name = "RowType";
            // 
            // Source
            // 
            this.Source.DataPropertyName = "Source";
            this.Source.HeaderText = "Source";
            this.Source.Name = "Source";
            this.Source.Width = 150;
            // 
            // Type
            // 
            this.Type.DataPropertyName = "Type";
            this.Type.HeaderText = "Type";
            this.Type.Name = "Type";
            // 
            // State
            // 
            this.State.DataPropertyName = "State";
            this.State.HeaderText = "State";
            this.State.Name = "State";
            // 
            // Delta
            // 
            this.Delta.DataPropertyName = "Delta";
            this.Delta.HeaderText = "Delta";
            this.Delta.Name = "Delta";
            // 
            // Price
            // 
            this.Price.DataPropertyName = "Price";
            this.Price.HeaderText = "Price";
            this.Price.Name = "Price";
            // 
            // Quantity
            // 
            this.Quantity.DataPropertyName = "Quantity";
            this.Quantity.HeaderText = "Quantity";
            this.Quantity.Name = "Quantity";
            // 
            // FilledQuantity
            // 
            this.FilledQuantity.DataPropertyName = "FilledQuantity";
            this.FilledQuantity.HeaderText = "Filled Quantity";
            this.FilledQuantity.Name = "FilledQuantity";
            // 
            // frmOrderAuditDetail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1025, 530);
            this.Controls.Add(this.dgvOrderAuditDetail);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmOrderAuditDetail";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmOrderAuditDetail_FormClosing);
            this.Load += new System.EventHandler(this.frmOrderAuditDetail_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvOrderAuditDetail)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dgvOrderAuditDetail;
        private System.Windows.Forms.Panel panel1;
        private Sandwich.CustomControls.swLabel lblTitle;
        private Sandwich.CustomControls.swButton btnNext;
        private Sandwich.CustomControls.swButton btnPrevious;
        private Sandwich.CustomControls.swLabel swLabel1;
        private Sandwich.CustomControls.swLabel lblFilled;
        private Sandwich.CustomControls.swLabel lblQty;
        private Sandwich.CustomControls.swLabel swLabel4;
        private Sandwich.CustomControls.swLabel swLabel3;
        private Sandwich.CustomControls.swLabel lblSymbol;
        private Sandwich.CustomControls.swLabel lblExchange;
        private Sandwich.CustomControls.swLabel swLabel2;
        private Sandwich.CustomControls.swLabel lblState;
        private Sandwich.CustomControls.swLabel lblPrice;
        private Sandwich.CustomControls.swLabel swLabel7;
        private Sandwich.CustomControls.swLabel swLabel8;
        private Sandwich.CustomControls.swLabel lblNumActions;
        private Sandwich.CustomControls.swLabel swLabel9;
        private Sandwich.CustomControls.swLabel lblNumRevisions;
        private Sandwich.CustomControls.swLabel swLabel6;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.DataGridViewTextBoxColumn TimeStamp;
        private System.Windows.Forms.DataGridViewTextBoxColumn RowType;
        private System.Windows.Forms.DataGridViewTextBoxColumn Source;
        private System.Windows.Forms.DataGridViewTextBoxColumn Type;
        private System.Windows.Forms.DataGridViewTextBoxColumn State;
        private System.Windows.Forms.DataGridViewTextBoxColumn Delta;
        private System.Windows.Forms.DataGridViewTextBoxColumn Price;
        private System.Windows.Forms.DataGridViewTextBoxColumn Quantity;
        private System.Windows.Forms.DataGridViewTextBoxColumn FilledQuantity;
    }
}
