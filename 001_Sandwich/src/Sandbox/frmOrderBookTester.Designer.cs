namespace Sandwich.Sandbox
{
    partial class frmOrderBookTester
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
            btnStart = new Button();
            btnReset = new Button();
            checkBoxLoaded = new CheckBox();
            dgvResults = new DataGridView();
            cmbExchange = new ComboBox();
            lblExchange = new Label();
            lblInstrument = new Label();
            cmbInstrument = new ComboBox();
            lblEIK = new Label();
            cmbEIK = new ComboBox();
            ((System.ComponentModel.ISupportInitialize)dgvResults).BeginInit();
            SuspendLayout();
            // 
            // btnStart
            // 
            btnStart.Location = new Point(148, 22);
            btnStart.Name = "btnStart";
            btnStart.Size = new Size(75, 23);
            btnStart.TabIndex = 2;
            btnStart.Text = "Start";
            btnStart.UseVisualStyleBackColor = true;
            btnStart.Click += btnStart_Click;
            // 
            // btnReset
            // 
            btnReset.Location = new Point(229, 23);
            btnReset.Name = "btnReset";
            btnReset.Size = new Size(75, 23);
            btnReset.TabIndex = 4;
            btnReset.Text = "Reset";
            btnReset.UseVisualStyleBackColor = true;
            btnReset.Click += btnReset_Click;
            // 
            // checkBoxLoaded
            // 
            checkBoxLoaded.AutoSize = true;
            checkBoxLoaded.Location = new Point(12, 26);
            checkBoxLoaded.Name = "checkBoxLoaded";
            checkBoxLoaded.Size = new Size(92, 19);
            checkBoxLoaded.TabIndex = 15;
            checkBoxLoaded.Text = "Data Loaded";
            checkBoxLoaded.UseVisualStyleBackColor = true;
            // 
            // dgvResults
            // 
            dgvResults.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgvResults.BackgroundColor = SystemColors.Window;
            dgvResults.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvResults.Location = new Point(148, 61);
            dgvResults.Name = "dgvResults";
            dgvResults.RowTemplate.Height = 25;
            dgvResults.Size = new Size(547, 225);
            dgvResults.TabIndex = 24;
            // 
            // cmbExchange
            // 
            cmbExchange.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            cmbExchange.AutoCompleteSource = AutoCompleteSource.ListItems;
            cmbExchange.FormattingEnabled = true;
            cmbExchange.Location = new Point(12, 81);
            cmbExchange.Name = "cmbExchange";
            cmbExchange.Size = new Size(121, 23);
            cmbExchange.TabIndex = 25;
            // 
            // lblExchange
            // 
            lblExchange.AutoSize = true;
            lblExchange.Location = new Point(12, 61);
            lblExchange.Name = "lblExchange";
            lblExchange.Size = new Size(108, 15);
            lblExchange.TabIndex = 26;
            lblExchange.Text = "Selected Exchange:";
            // 
            // lblInstrument
            // 
            lblInstrument.AutoSize = true;
            lblInstrument.Location = new Point(12, 121);
            lblInstrument.Name = "lblInstrument";
            lblInstrument.Size = new Size(115, 15);
            lblInstrument.TabIndex = 28;
            lblInstrument.Text = "Selected Instrument:";
            // 
            // cmbInstrument
            // 
            cmbInstrument.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            cmbInstrument.AutoCompleteSource = AutoCompleteSource.ListItems;
            cmbInstrument.FormattingEnabled = true;
            cmbInstrument.Location = new Point(12, 141);
            cmbInstrument.Name = "cmbInstrument";
            cmbInstrument.Size = new Size(121, 23);
            cmbInstrument.TabIndex = 27;
            // 
            // lblEIK
            // 
            lblEIK.AutoSize = true;
            lblEIK.Location = new Point(12, 181);
            lblEIK.Name = "lblEIK";
            lblEIK.Size = new Size(73, 15);
            lblEIK.TabIndex = 30;
            lblEIK.Text = "Selected EIK:";
            // 
            // cmbEIK
            // 
            cmbEIK.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            cmbEIK.AutoCompleteSource = AutoCompleteSource.ListItems;
            cmbEIK.FormattingEnabled = true;
            cmbEIK.Location = new Point(12, 201);
            cmbEIK.Name = "cmbEIK";
            cmbEIK.Size = new Size(121, 23);
            cmbEIK.TabIndex = 29;
            // 
            // frmOrderBookTester
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 450);
            Controls.Add(lblEIK);
            Controls.Add(cmbEIK);
            Controls.Add(lblInstrument);
            Controls.Add(cmbInstrument);
            Controls.Add(lblExchange);
            Controls.Add(cmbExchange);
            Controls.Add(dgvResults);
            Controls.Add(checkBoxLoaded);
            Controls.Add(btnReset);
            Controls.Add(btnStart);
            Name = "frmOrderBookTester";
            Text = "frmOrderBookTester";
            Load += frmOrderBookTester_Load;
            ((System.ComponentModel.ISupportInitialize)dgvResults).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private Button btnStart;
        private Button btnReset;
        private CheckBox checkBoxLoaded;
        private DataGridView dgvResults;
        private ComboBox cmbExchange;
        private Label lblExchange;
        private Label lblInstrument;
        private ComboBox cmbInstrument;
        private Label lblEIK;
        private ComboBox cmbEIK;
    }
}
