namespace Sandwich.PortfolioManager.Forms.Testing
{
    partial class frmSyncOrderTesting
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            btnSendOrders = new System.Windows.Forms.Button();
            cbAccounts = new System.Windows.Forms.ComboBox();
            richTextBox1 = new System.Windows.Forms.RichTextBox();
            cbInstruments = new System.Windows.Forms.ComboBox();
            cbOrderSide = new System.Windows.Forms.ComboBox();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            cbUseSync = new System.Windows.Forms.CheckBox();
            dgvResults = new Sandwich.CustomControls.SortableBindingList.swSortableDGV();
            Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ExchangeInstrumentKind = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column11 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            nudMultiplier = new System.Windows.Forms.NumericUpDown();
            label4 = new System.Windows.Forms.Label();
            btnAddOrders = new System.Windows.Forms.Button();
            nudNumOrders = new System.Windows.Forms.NumericUpDown();
            label5 = new System.Windows.Forms.Label();
            cbOrderType = new System.Windows.Forms.ComboBox();
            btnReset = new System.Windows.Forms.Button();
            panel2 = new System.Windows.Forms.Panel();
            btnClear = new System.Windows.Forms.Button();
            splitter1 = new System.Windows.Forms.Splitter();
            panel1 = new System.Windows.Forms.Panel();
            splitter2 = new System.Windows.Forms.Splitter();
            btnTestMultiple = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)dgvResults).BeginInit();
            ((System.ComponentModel.ISupportInitialize)nudMultiplier).BeginInit();
            ((System.ComponentModel.ISupportInitialize)nudNumOrders).BeginInit();
            panel2.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // btnSendOrders
            // 
            btnSendOrders.Location = new System.Drawing.Point(16, 388);
            btnSendOrders.Name = "btnSendOrders";
            btnSendOrders.Size = new System.Drawing.Size(75, 23);
            btnSendOrders.TabIndex = 0;
            btnSendOrders.Text = "Send Orders";
            btnSendOrders.UseVisualStyleBackColor = true;
            btnSendOrders.Click += btnSendOrders_Click;
            // 
            // cbAccounts
            // 
            cbAccounts.FormattingEnabled = true;
            cbAccounts.Location = new System.Drawing.Point(15, 52);
            cbAccounts.Name = "cbAccounts";
            cbAccounts.Size = new System.Drawing.Size(139, 23);
            cbAccounts.TabIndex = 1;
            cbAccounts.SelectedIndexChanged += cbAccounts_SelectedIndexChanged;
            // 
            // richTextBox1
            // 
            richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            richTextBox1.Location = new System.Drawing.Point(0, 20);
            richTextBox1.Name = "richTextBox1";
            richTextBox1.Size = new System.Drawing.Size(362, 616);
            richTextBox1.TabIndex = 2;
            richTextBox1.Text = "";
            richTextBox1.WordWrap = false;
            // 
            // cbInstruments
            // 
            cbInstruments.FormattingEnabled = true;
            cbInstruments.Location = new System.Drawing.Point(15, 114);
            cbInstruments.Name = "cbInstruments";
            cbInstruments.Size = new System.Drawing.Size(139, 23);
            cbInstruments.TabIndex = 3;
            cbInstruments.SelectedIndexChanged += cbInstruments_SelectedIndexChanged;
            cbInstruments.TextUpdate += cbInstruments_TextUpdate;
            // 
            // cbOrderSide
            // 
            cbOrderSide.FormattingEnabled = true;
            cbOrderSide.Items.AddRange(new object[] { "Buy/Long", "Sell/Short" });
            cbOrderSide.Location = new System.Drawing.Point(15, 222);
            cbOrderSide.Name = "cbOrderSide";
            cbOrderSide.Size = new System.Drawing.Size(139, 23);
            cbOrderSide.TabIndex = 4;
            cbOrderSide.SelectedIndexChanged += cbOrderSide_SelectedIndexChanged;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(15, 30);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(52, 15);
            label1.TabIndex = 6;
            label1.Text = "Account";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(15, 96);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(65, 15);
            label2.TabIndex = 7;
            label2.Text = "Instrument";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(15, 204);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(61, 15);
            label3.TabIndex = 8;
            label3.Text = "Order side";
            // 
            // cbUseSync
            // 
            cbUseSync.AutoSize = true;
            cbUseSync.Location = new System.Drawing.Point(16, 305);
            cbUseSync.Name = "cbUseSync";
            cbUseSync.Size = new System.Drawing.Size(138, 19);
            cbUseSync.TabIndex = 9;
            cbUseSync.Text = "Use Sync Mechanism";
            cbUseSync.UseVisualStyleBackColor = true;
            // 
            // dgvResults
            // 
            dgvResults.AllowDrop = true;
            dgvResults.AllowUserToAddRows = false;
            dgvResults.AllowUserToOrderColumns = true;
            dgvResults.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
            dgvResults.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            dgvResults.BackgroundColor = System.Drawing.Color.FromArgb(15, 35, 38);
            dgvResults.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dgvResults.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dgvResults.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI Semibold", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(15, 35, 38);
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dgvResults.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            dgvResults.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvResults.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { Column1, ExchangeInstrumentKind, Column9, Column7, Column2, Column3, Column4, Column5, Column8, Column11, Column10, Column6 });
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(57, 56, 28);
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            dgvResults.DefaultCellStyle = dataGridViewCellStyle3;
            dgvResults.Dock = System.Windows.Forms.DockStyle.Fill;
            dgvResults.EnableHeadersVisualStyles = false;
            dgvResults.GridColor = System.Drawing.Color.LightGray;
            dgvResults.Location = new System.Drawing.Point(555, 0);
            dgvResults.Name = "dgvResults";
            dgvResults.ReadOnly = true;
            dgvResults.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dgvResults.RowHeadersVisible = false;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            dataGridViewCellStyle4.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.FromArgb(57, 56, 28);
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            dgvResults.RowsDefaultCellStyle = dataGridViewCellStyle4;
            dgvResults.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
            dgvResults.RowTemplate.DefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            dgvResults.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(57, 56, 28);
            dgvResults.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            dgvResults.RowTemplate.Height = 30;
            dgvResults.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dgvResults.Size = new System.Drawing.Size(986, 656);
            dgvResults.TabIndex = 0;
            // 
            // Column1
            // 
            Column1.DataPropertyName = "SWPlaceOrder";
            Column1.HeaderText = "SW Order";
            Column1.Name = "Column1";
            Column1.ReadOnly = true;
            // 
            // ExchangeInstrumentKind
            // 
            ExchangeInstrumentKind.DataPropertyName = "ExchangeInstrumentKind";
            ExchangeInstrumentKind.HeaderText = "ExchangeInstrumentKind";
            ExchangeInstrumentKind.Name = "ExchangeInstrumentKind";
            ExchangeInstrumentKind.ReadOnly = true;
            // 
            // Column9
            // 
            Column9.DataPropertyName = "SymbolSW";
            Column9.HeaderText = "SymbolSW";
            Column9.Name = "Column9";
            Column9.ReadOnly = true;
            // 
            // Column7
            // 
            Column7.DataPropertyName = "ExchangeName";
            Column7.HeaderText = "Exchange Name";
            Column7.Name = "Column7";
            Column7.ReadOnly = true;
            // 
            // Column2
            // 
            Column2.DataPropertyName = "OrderId";
            Column2.HeaderText = "Exchange Order Id";
            Column2.Name = "Column2";
            Column2.ReadOnly = true;
            // 
            // Column3
            // 
            Column3.DataPropertyName = "ClientOrderId";
            Column3.HeaderText = "Client Order Id";
            Column3.Name = "Column3";
            Column3.ReadOnly = true;
            // 
            // Column4
            // 
            Column4.DataPropertyName = "SentTimeUTC";
            dataGridViewCellStyle5.Format = "\"yyyy-MM-dd HH:mm:ss.fff\"";
            Column4.DefaultCellStyle = dataGridViewCellStyle5;
            Column4.HeaderText = "Sent Time UTC";
            Column4.Name = "Column4";
            Column4.ReadOnly = true;
            // 
            // Column5
            // 
            Column5.DataPropertyName = "ExchangeRecievedTimeUTC";
            Column5.HeaderText = "Exchange Recieved Time UTC";
            Column5.Name = "Column5";
            Column5.ReadOnly = true;
            // 
            // Column8
            // 
            Column8.DataPropertyName = "DeltaWithInExchange";
            Column8.HeaderText = "Delta Within Exchange";
            Column8.Name = "Column8";
            Column8.ReadOnly = true;
            // 
            // Column11
            // 
            Column11.DataPropertyName = "DeltaWithInExchangeInstrumentKind";
            Column11.HeaderText = "Delta In ExchangeInstrumentKind";
            Column11.Name = "Column11";
            Column11.ReadOnly = true;
            // 
            // Column10
            // 
            Column10.DataPropertyName = "DeltaWithInSymbolSW";
            Column10.HeaderText = "Delta Within SymbolSW";
            Column10.Name = "Column10";
            Column10.ReadOnly = true;
            // 
            // Column6
            // 
            Column6.DataPropertyName = "TravelTimeMilliseconds";
            Column6.HeaderText = "Travel Time (ms)";
            Column6.Name = "Column6";
            Column6.ReadOnly = true;
            // 
            // nudMultiplier
            // 
            nudMultiplier.Location = new System.Drawing.Point(15, 276);
            nudMultiplier.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            nudMultiplier.Name = "nudMultiplier";
            nudMultiplier.Size = new System.Drawing.Size(136, 23);
            nudMultiplier.TabIndex = 11;
            nudMultiplier.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(14, 258);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(163, 15);
            label4.TabIndex = 12;
            label4.Text = "Minimum Quantity Multiplier";
            // 
            // btnAddOrders
            // 
            btnAddOrders.Location = new System.Drawing.Point(16, 343);
            btnAddOrders.Name = "btnAddOrders";
            btnAddOrders.Size = new System.Drawing.Size(75, 23);
            btnAddOrders.TabIndex = 13;
            btnAddOrders.Text = "Add Orders";
            btnAddOrders.UseVisualStyleBackColor = true;
            btnAddOrders.Click += button1_Click;
            // 
            // nudNumOrders
            // 
            nudNumOrders.Location = new System.Drawing.Point(112, 343);
            nudNumOrders.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            nudNumOrders.Name = "nudNumOrders";
            nudNumOrders.Size = new System.Drawing.Size(40, 23);
            nudNumOrders.TabIndex = 14;
            nudNumOrders.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(15, 149);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(64, 15);
            label5.TabIndex = 16;
            label5.Text = "Order Type";
            // 
            // cbOrderType
            // 
            cbOrderType.FormattingEnabled = true;
            cbOrderType.Items.AddRange(new object[] { "Market", "Limit", "Market Max Slippage" });
            cbOrderType.Location = new System.Drawing.Point(15, 167);
            cbOrderType.Name = "cbOrderType";
            cbOrderType.Size = new System.Drawing.Size(139, 23);
            cbOrderType.TabIndex = 15;
            // 
            // btnReset
            // 
            btnReset.Location = new System.Drawing.Point(16, 431);
            btnReset.Name = "btnReset";
            btnReset.Size = new System.Drawing.Size(135, 23);
            btnReset.TabIndex = 17;
            btnReset.Text = "Cancel All";
            btnReset.UseVisualStyleBackColor = true;
            btnReset.Click += btnReset_Click;
            // 
            // panel2
            // 
            panel2.Controls.Add(btnTestMultiple);
            panel2.Controls.Add(btnClear);
            panel2.Controls.Add(btnReset);
            panel2.Controls.Add(btnSendOrders);
            panel2.Controls.Add(label5);
            panel2.Controls.Add(cbAccounts);
            panel2.Controls.Add(cbOrderType);
            panel2.Controls.Add(cbInstruments);
            panel2.Controls.Add(nudNumOrders);
            panel2.Controls.Add(cbOrderSide);
            panel2.Controls.Add(btnAddOrders);
            panel2.Controls.Add(label1);
            panel2.Controls.Add(label4);
            panel2.Controls.Add(label2);
            panel2.Controls.Add(nudMultiplier);
            panel2.Controls.Add(label3);
            panel2.Controls.Add(cbUseSync);
            panel2.Dock = System.Windows.Forms.DockStyle.Left;
            panel2.Location = new System.Drawing.Point(0, 0);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(183, 656);
            panel2.TabIndex = 18;
            // 
            // btnClear
            // 
            btnClear.Location = new System.Drawing.Point(16, 460);
            btnClear.Name = "btnClear";
            btnClear.Size = new System.Drawing.Size(135, 23);
            btnClear.TabIndex = 18;
            btnClear.Text = "Clear Orders";
            btnClear.UseVisualStyleBackColor = true;
            btnClear.Click += btnClear_Click;
            // 
            // splitter1
            // 
            splitter1.Location = new System.Drawing.Point(183, 0);
            splitter1.Name = "splitter1";
            splitter1.Size = new System.Drawing.Size(5, 656);
            splitter1.TabIndex = 19;
            splitter1.TabStop = false;
            // 
            // panel1
            // 
            panel1.Controls.Add(richTextBox1);
            panel1.Dock = System.Windows.Forms.DockStyle.Left;
            panel1.Location = new System.Drawing.Point(188, 0);
            panel1.Name = "panel1";
            panel1.Padding = new System.Windows.Forms.Padding(0, 20, 0, 20);
            panel1.Size = new System.Drawing.Size(362, 656);
            panel1.TabIndex = 20;
            // 
            // splitter2
            // 
            splitter2.Location = new System.Drawing.Point(550, 0);
            splitter2.Name = "splitter2";
            splitter2.Size = new System.Drawing.Size(5, 656);
            splitter2.TabIndex = 21;
            splitter2.TabStop = false;
            // 
            // btnTestMultiple
            // 
            btnTestMultiple.Location = new System.Drawing.Point(16, 533);
            btnTestMultiple.Name = "btnTestMultiple";
            btnTestMultiple.Size = new System.Drawing.Size(135, 23);
            btnTestMultiple.TabIndex = 19;
            btnTestMultiple.Text = "Repeat 10x";
            btnTestMultiple.UseVisualStyleBackColor = true;
            btnTestMultiple.Click += btnTestMultiple_Click;
            // 
            // frmSyncOrderTesting
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1541, 656);
            Controls.Add(dgvResults);
            Controls.Add(splitter2);
            Controls.Add(panel1);
            Controls.Add(splitter1);
            Controls.Add(panel2);
            Name = "frmSyncOrderTesting";
            Text = "frmSyncOrderTesting";
            Load += frmSyncOrderTesting_Load;
            ((System.ComponentModel.ISupportInitialize)dgvResults).EndInit();
            ((System.ComponentModel.ISupportInitialize)nudMultiplier).EndInit();
            ((System.ComponentModel.ISupportInitialize)nudNumOrders).EndInit();
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        private System.Windows.Forms.Button btnSendOrders;
        private System.Windows.Forms.ComboBox cbAccounts;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.ComboBox cbInstruments;
        private System.Windows.Forms.ComboBox cbOrderSide;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox cbUseSync;
        private Sandwich.CustomControls.SortableBindingList.swSortableDGV dgvResults;
        private System.Windows.Forms.NumericUpDown nudMultiplier;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnAddOrders;
        private System.Windows.Forms.NumericUpDown nudNumOrders;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cbOrderType;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Splitter splitter2;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn ExchangeInstrumentKind;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column9;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column7;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column5;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column8;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column11;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column10;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column6;
        private System.Windows.Forms.Button btnTestMultiple;
    }
}
