namespace Sandwich.Sandbox
{
    partial class frmUPbitOrderbookTester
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
            Sandwich.PortfolioManager.Forms.OBProperties obProperties1 = new Sandwich.PortfolioManager.Forms.OBProperties();
            this.dgvOB1Bids = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.chbOB1 = new System.Windows.Forms.CheckBox();
            this.txtOB1Level = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.dgvOB1Offers = new System.Windows.Forms.DataGridView();
            this.Price = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.QTY = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvOB2Bids = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvOB2Offers = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.chbOB2 = new System.Windows.Forms.CheckBox();
            this.txtOB2Level = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.dgvOB3Bids = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvOB3Offers = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.chbOB3 = new System.Windows.Forms.CheckBox();
            this.txtOB3Level = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.ucOrderBook1 = new Sandwich.PortfolioManager.Forms.ucOrderBook();
            this.dgvOB4Bids = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn11 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn12 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvOB4Offers = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn13 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn14 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.chbOB4 = new System.Windows.Forms.CheckBox();
            this.txtOB4Level = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.btnBuild = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.pnlOBInputs = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel9 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel12 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel10 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel11 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.pnlOrderbookOutput = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.pnlBuildButtonHolder = new System.Windows.Forms.Panel();
            this.splSnapshotsInputsSplitter = new System.Windows.Forms.Splitter();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.button1 = new System.Windows.Forms.Button();
            this.lblLevel4SnapshotCount = new System.Windows.Forms.Label();
            this.lblLevel3SnapshotCount = new System.Windows.Forms.Label();
            this.lblLevel2SnapshotCount = new System.Windows.Forms.Label();
            this.lblLevel1SnapshotCount = new System.Windows.Forms.Label();
            this.lblNumberOfLevels = new System.Windows.Forms.Label();
            this.btnRecordingLoadFromFile = new System.Windows.Forms.Button();
            this.btnRecordingSaveToFile = new System.Windows.Forms.Button();
            this.btnRecordStop = new System.Windows.Forms.Button();
            this.cmbInstrument = new System.Windows.Forms.ComboBox();
            this.btnRecordStart = new System.Windows.Forms.Button();
            this.pnlSnapshots = new System.Windows.Forms.Panel();
            this.dgvSnapshots = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn15 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn16 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnNextSnapshot = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.splInputsOutputSplitter = new System.Windows.Forms.Splitter();
            ((System.ComponentModel.ISupportInitialize)(this.dgvOB1Bids)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvOB1Offers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvOB2Bids)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvOB2Offers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvOB3Bids)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvOB3Offers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvOB4Bids)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvOB4Offers)).BeginInit();
            this.pnlOBInputs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel9.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel12.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel10.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel11.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.pnlOrderbookOutput.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            this.pnlSnapshots.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSnapshots)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvOB1Bids
            // 
            this.dgvOB1Bids.AllowUserToResizeRows = false;
            this.dgvOB1Bids.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvOB1Bids.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvOB1Bids.ColumnHeadersVisible = false;
            this.dgvOB1Bids.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn7,
            this.dataGridViewTextBoxColumn8});
            this.dgvOB1Bids.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvOB1Bids.Location = new System.Drawing.Point(4, 3);
            this.dgvOB1Bids.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.dgvOB1Bids.Name = "dgvOB1Bids";
            this.dgvOB1Bids.RowHeadersVisible = false;
            this.dgvOB1Bids.RowTemplate.Height = 24;
            this.dgvOB1Bids.Size = new System.Drawing.Size(52, 342);
            this.dgvOB1Bids.TabIndex = 8;
            this.dgvOB1Bids.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgv_KeyDown);
            // 
            // dataGridViewTextBoxColumn7
            // 
            this.dataGridViewTextBoxColumn7.HeaderText = "Price";
            this.dataGridViewTextBoxColumn7.Name = "dataGridViewTextBoxColumn7";
            // 
            // dataGridViewTextBoxColumn8
            // 
            this.dataGridViewTextBoxColumn8.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn8.HeaderText = "QTY";
            this.dataGridViewTextBoxColumn8.Name = "dataGridViewTextBoxColumn8";
            // 
            // chbOB1
            // 
            this.chbOB1.AutoSize = true;
            this.chbOB1.Checked = true;
            this.chbOB1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbOB1.Location = new System.Drawing.Point(8, 6);
            this.chbOB1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.chbOB1.Name = "chbOB1";
            this.chbOB1.Size = new System.Drawing.Size(132, 19);
            this.chbOB1.TabIndex = 7;
            this.chbOB1.Text = "OrderBookFirstLevel";
            this.chbOB1.UseVisualStyleBackColor = true;
            // 
            // txtOB1Level
            // 
            this.txtOB1Level.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtOB1Level.Location = new System.Drawing.Point(56, 31);
            this.txtOB1Level.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.txtOB1Level.Name = "txtOB1Level";
            this.txtOB1Level.Size = new System.Drawing.Size(0, 23);
            this.txtOB1Level.TabIndex = 6;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 34);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(40, 15);
            this.label1.TabIndex = 5;
            this.label1.Text = "Level: ";
            // 
            // dgvOB1Offers
            // 
            this.dgvOB1Offers.AllowUserToAddRows = false;
            this.dgvOB1Offers.AllowUserToResizeRows = false;
            this.dgvOB1Offers.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvOB1Offers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvOB1Offers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Price,
            this.QTY});
            this.dgvOB1Offers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvOB1Offers.Location = new System.Drawing.Point(0, 57);
            this.dgvOB1Offers.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.dgvOB1Offers.Name = "dgvOB1Offers";
            this.dgvOB1Offers.RowHeadersVisible = false;
            this.dgvOB1Offers.RowTemplate.Height = 24;
            this.dgvOB1Offers.Size = new System.Drawing.Size(54, 347);
            this.dgvOB1Offers.TabIndex = 4;
            this.dgvOB1Offers.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgv_KeyDown);
            // 
            // Price
            // 
            this.Price.HeaderText = "Price";
            this.Price.Name = "Price";
            // 
            // QTY
            // 
            this.QTY.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.QTY.HeaderText = "QTY";
            this.QTY.Name = "QTY";
            // 
            // dgvOB2Bids
            // 
            this.dgvOB2Bids.AllowUserToResizeRows = false;
            this.dgvOB2Bids.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvOB2Bids.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvOB2Bids.ColumnHeadersVisible = false;
            this.dgvOB2Bids.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2});
            this.dgvOB2Bids.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvOB2Bids.Location = new System.Drawing.Point(64, 3);
            this.dgvOB2Bids.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.dgvOB2Bids.Name = "dgvOB2Bids";
            this.dgvOB2Bids.RowHeadersVisible = false;
            this.dgvOB2Bids.RowTemplate.Height = 24;
            this.dgvOB2Bids.Size = new System.Drawing.Size(52, 342);
            this.dgvOB2Bids.TabIndex = 10;
            this.dgvOB2Bids.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgv_KeyDown);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "Price";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn2.HeaderText = "QTY";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // dgvOB2Offers
            // 
            this.dgvOB2Offers.AllowUserToAddRows = false;
            this.dgvOB2Offers.AllowUserToResizeRows = false;
            this.dgvOB2Offers.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvOB2Offers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvOB2Offers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn3,
            this.dataGridViewTextBoxColumn4});
            this.dgvOB2Offers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvOB2Offers.Location = new System.Drawing.Point(0, 57);
            this.dgvOB2Offers.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.dgvOB2Offers.Name = "dgvOB2Offers";
            this.dgvOB2Offers.RowHeadersVisible = false;
            this.dgvOB2Offers.RowTemplate.Height = 24;
            this.dgvOB2Offers.Size = new System.Drawing.Size(54, 347);
            this.dgvOB2Offers.TabIndex = 9;
            this.dgvOB2Offers.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgv_KeyDown);
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.HeaderText = "Price";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn4.HeaderText = "QTY";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            // 
            // chbOB2
            // 
            this.chbOB2.AutoSize = true;
            this.chbOB2.Checked = true;
            this.chbOB2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbOB2.Location = new System.Drawing.Point(7, 6);
            this.chbOB2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.chbOB2.Name = "chbOB2";
            this.chbOB2.Size = new System.Drawing.Size(149, 19);
            this.chbOB2.TabIndex = 7;
            this.chbOB2.Text = "OrderBookSecondLevel";
            this.chbOB2.UseVisualStyleBackColor = true;
            // 
            // txtOB2Level
            // 
            this.txtOB2Level.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtOB2Level.Location = new System.Drawing.Point(55, 31);
            this.txtOB2Level.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.txtOB2Level.Name = "txtOB2Level";
            this.txtOB2Level.Size = new System.Drawing.Size(0, 23);
            this.txtOB2Level.TabIndex = 6;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 34);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(40, 15);
            this.label2.TabIndex = 5;
            this.label2.Text = "Level: ";
            // 
            // dgvOB3Bids
            // 
            this.dgvOB3Bids.AllowUserToResizeRows = false;
            this.dgvOB3Bids.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvOB3Bids.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvOB3Bids.ColumnHeadersVisible = false;
            this.dgvOB3Bids.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn5,
            this.dataGridViewTextBoxColumn6});
            this.dgvOB3Bids.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvOB3Bids.Location = new System.Drawing.Point(124, 3);
            this.dgvOB3Bids.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.dgvOB3Bids.Name = "dgvOB3Bids";
            this.dgvOB3Bids.RowHeadersVisible = false;
            this.dgvOB3Bids.RowTemplate.Height = 24;
            this.dgvOB3Bids.Size = new System.Drawing.Size(52, 342);
            this.dgvOB3Bids.TabIndex = 10;
            this.dgvOB3Bids.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgv_KeyDown);
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.HeaderText = "Price";
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            // 
            // dataGridViewTextBoxColumn6
            // 
            this.dataGridViewTextBoxColumn6.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn6.HeaderText = "QTY";
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            // 
            // dgvOB3Offers
            // 
            this.dgvOB3Offers.AllowUserToAddRows = false;
            this.dgvOB3Offers.AllowUserToResizeRows = false;
            this.dgvOB3Offers.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvOB3Offers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvOB3Offers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn9,
            this.dataGridViewTextBoxColumn10});
            this.dgvOB3Offers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvOB3Offers.Location = new System.Drawing.Point(0, 57);
            this.dgvOB3Offers.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.dgvOB3Offers.Name = "dgvOB3Offers";
            this.dgvOB3Offers.RowHeadersVisible = false;
            this.dgvOB3Offers.RowTemplate.Height = 24;
            this.dgvOB3Offers.Size = new System.Drawing.Size(54, 347);
            this.dgvOB3Offers.TabIndex = 9;
            this.dgvOB3Offers.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgv_KeyDown);
            // 
            // dataGridViewTextBoxColumn9
            // 
            this.dataGridViewTextBoxColumn9.HeaderText = "Price";
            this.dataGridViewTextBoxColumn9.Name = "dataGridViewTextBoxColumn9";
            // 
            // dataGridViewTextBoxColumn10
            // 
            this.dataGridViewTextBoxColumn10.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn10.HeaderText = "QTY";
            this.dataGridViewTextBoxColumn10.Name = "dataGridViewTextBoxColumn10";
            // 
            // chbOB3
            // 
            this.chbOB3.AutoSize = true;
            this.chbOB3.Checked = true;
            this.chbOB3.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbOB3.Location = new System.Drawing.Point(7, 6);
            this.chbOB3.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.chbOB3.Name = "chbOB3";
            this.chbOB3.Size = new System.Drawing.Size(137, 19);
            this.chbOB3.TabIndex = 7;
            this.chbOB3.Text = "OrderBookThirdLevel";
            this.chbOB3.UseVisualStyleBackColor = true;
            // 
            // txtOB3Level
            // 
            this.txtOB3Level.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtOB3Level.Location = new System.Drawing.Point(55, 31);
            this.txtOB3Level.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.txtOB3Level.Name = "txtOB3Level";
            this.txtOB3Level.Size = new System.Drawing.Size(0, 23);
            this.txtOB3Level.TabIndex = 6;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(7, 34);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(40, 15);
            this.label3.TabIndex = 5;
            this.label3.Text = "Level: ";
            // 
            // ucOrderBook1
            // 
            obProperties1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(35)))), ((int)(((byte)(38)))));
            obProperties1.DotColor = System.Drawing.Color.Orange;
            obProperties1.GridColor = System.Drawing.Color.Yellow;
            obProperties1.GroupBtnBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(19)))), ((int)(((byte)(54)))), ((int)(((byte)(59)))));
            obProperties1.GroupBtnDownColor = System.Drawing.Color.FromArgb(((int)(((byte)(19)))), ((int)(((byte)(54)))), ((int)(((byte)(59)))));
            obProperties1.GroupBtnFontColor = System.Drawing.Color.Gray;
            obProperties1.GroupBtnHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(106)))), ((int)(((byte)(115)))));
            obProperties1.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(35)))), ((int)(((byte)(38)))));
            obProperties1.HeaderForeColor = System.Drawing.Color.Gainsboro;
            obProperties1.HeaderHeight = 28F;
            obProperties1.HoverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(57)))), ((int)(((byte)(56)))), ((int)(((byte)(28)))));
            obProperties1.LoadingImage = null;
            obProperties1.MidColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(40)))), ((int)(((byte)(43)))));
            obProperties1.MidFontSize = 8F;
            obProperties1.MidHeight = 20F;
            obProperties1.MouseDownColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(106)))), ((int)(((byte)(115)))));
            obProperties1.PriceCurrency = "USD";
            obProperties1.PriceDecimals = 2;
            obProperties1.PriceIncrement = null;
            obProperties1.QtyCurrency = "USD";
            obProperties1.QtyDecimals = 2;
            obProperties1.Renderer = null;
            obProperties1.RowColor1 = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(35)))), ((int)(((byte)(38)))));
            obProperties1.RowColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(40)))), ((int)(((byte)(43)))));
            obProperties1.RowHeight = 24;
            obProperties1.ShowGrid = false;
            obProperties1.ShowTitleBar = true;
            obProperties1.SpreadFontColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            obProperties1.TextBuyColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(186)))), ((int)(((byte)(175)))));
            obProperties1.TextQtyColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            obProperties1.TextSellColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(93)))), ((int)(((byte)(93)))));
            obProperties1.TextTotalColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            obProperties1.TitleBarColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(35)))), ((int)(((byte)(38)))));
            obProperties1.TitleBarHeight = 30;
            obProperties1.TitleBarPadding = 3;
            obProperties1.View = Sandwich.PortfolioManager.Forms.OBView.Single;
            obProperties1.ViewMouseOverColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(106)))), ((int)(((byte)(115)))));
            this.ucOrderBook1.Ats = obProperties1;
            this.ucOrderBook1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ucOrderBook1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucOrderBook1.Location = new System.Drawing.Point(0, 0);
            this.ucOrderBook1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.ucOrderBook1.Name = "ucOrderBook1";
            this.ucOrderBook1.Size = new System.Drawing.Size(584, 756);
            this.ucOrderBook1.TabIndex = 10;
            // 
            // dgvOB4Bids
            // 
            this.dgvOB4Bids.AllowUserToResizeRows = false;
            this.dgvOB4Bids.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvOB4Bids.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvOB4Bids.ColumnHeadersVisible = false;
            this.dgvOB4Bids.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn11,
            this.dataGridViewTextBoxColumn12});
            this.dgvOB4Bids.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvOB4Bids.Location = new System.Drawing.Point(184, 3);
            this.dgvOB4Bids.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.dgvOB4Bids.Name = "dgvOB4Bids";
            this.dgvOB4Bids.RowHeadersVisible = false;
            this.dgvOB4Bids.RowTemplate.Height = 24;
            this.dgvOB4Bids.Size = new System.Drawing.Size(52, 342);
            this.dgvOB4Bids.TabIndex = 10;
            this.dgvOB4Bids.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgv_KeyDown);
            // 
            // dataGridViewTextBoxColumn11
            // 
            this.dataGridViewTextBoxColumn11.HeaderText = "Price";
            this.dataGridViewTextBoxColumn11.Name = "dataGridViewTextBoxColumn11";
            // 
            // dataGridViewTextBoxColumn12
            // 
            this.dataGridViewTextBoxColumn12.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn12.HeaderText = "QTY";
            this.dataGridViewTextBoxColumn12.Name = "dataGridViewTextBoxColumn12";
            // 
            // dgvOB4Offers
            // 
            this.dgvOB4Offers.AllowUserToAddRows = false;
            this.dgvOB4Offers.AllowUserToResizeRows = false;
            this.dgvOB4Offers.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvOB4Offers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvOB4Offers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn13,
            this.dataGridViewTextBoxColumn14});
            this.dgvOB4Offers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvOB4Offers.Location = new System.Drawing.Point(0, 57);
            this.dgvOB4Offers.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.dgvOB4Offers.Name = "dgvOB4Offers";
            this.dgvOB4Offers.RowHeadersVisible = false;
            this.dgvOB4Offers.RowTemplate.Height = 24;
            this.dgvOB4Offers.Size = new System.Drawing.Size(54, 347);
            this.dgvOB4Offers.TabIndex = 9;
            this.dgvOB4Offers.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgv_KeyDown);
            // 
            // dataGridViewTextBoxColumn13
            // 
            this.dataGridViewTextBoxColumn13.HeaderText = "Price";
            this.dataGridViewTextBoxColumn13.Name = "dataGridViewTextBoxColumn13";
            // 
            // dataGridViewTextBoxColumn14
            // 
            this.dataGridViewTextBoxColumn14.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn14.HeaderText = "QTY";
            this.dataGridViewTextBoxColumn14.Name = "dataGridViewTextBoxColumn14";
            // 
            // chbOB4
            // 
            this.chbOB4.AutoSize = true;
            this.chbOB4.Checked = true;
            this.chbOB4.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbOB4.Location = new System.Drawing.Point(7, 6);
            this.chbOB4.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.chbOB4.Name = "chbOB4";
            this.chbOB4.Size = new System.Drawing.Size(138, 19);
            this.chbOB4.TabIndex = 7;
            this.chbOB4.Text = "OrderBookForthLevel";
            this.chbOB4.UseVisualStyleBackColor = true;
            // 
            // txtOB4Level
            // 
            this.txtOB4Level.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtOB4Level.Location = new System.Drawing.Point(55, 31);
            this.txtOB4Level.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.txtOB4Level.Name = "txtOB4Level";
            this.txtOB4Level.Size = new System.Drawing.Size(0, 23);
            this.txtOB4Level.TabIndex = 6;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(7, 34);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(40, 15);
            this.label4.TabIndex = 5;
            this.label4.Text = "Level: ";
            // 
            // btnBuild
            // 
            this.btnBuild.Location = new System.Drawing.Point(1171, 18);
            this.btnBuild.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnBuild.Name = "btnBuild";
            this.btnBuild.Size = new System.Drawing.Size(91, 47);
            this.btnBuild.TabIndex = 12;
            this.btnBuild.Text = "Process";
            this.btnBuild.UseVisualStyleBackColor = true;
            this.btnBuild.Click += new System.EventHandler(this.btnBuild_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(1448, 15);
            this.btnClear.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(191, 23);
            this.btnClear.TabIndex = 13;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // pnlOBInputs
            // 
            this.pnlOBInputs.AutoScroll = true;
            this.pnlOBInputs.Controls.Add(this.splitContainer1);
            this.pnlOBInputs.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlOBInputs.Location = new System.Drawing.Point(238, 93);
            this.pnlOBInputs.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlOBInputs.Name = "pnlOBInputs";
            this.pnlOBInputs.Size = new System.Drawing.Size(240, 772);
            this.pnlOBInputs.TabIndex = 14;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tableLayoutPanel1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tableLayoutPanel2);
            this.splitContainer1.Size = new System.Drawing.Size(240, 772);
            this.splitContainer1.SplitterDistance = 410;
            this.splitContainer1.SplitterWidth = 14;
            this.splitContainer1.TabIndex = 12;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel4, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel3, 2, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(240, 410);
            this.tableLayoutPanel1.TabIndex = 4;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.dgvOB1Offers);
            this.panel1.Controls.Add(this.panel9);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(54, 404);
            this.panel1.TabIndex = 0;
            // 
            // panel9
            // 
            this.panel9.Controls.Add(this.chbOB1);
            this.panel9.Controls.Add(this.label1);
            this.panel9.Controls.Add(this.txtOB1Level);
            this.panel9.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel9.Location = new System.Drawing.Point(0, 0);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(54, 57);
            this.panel9.TabIndex = 5;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.dgvOB4Offers);
            this.panel4.Controls.Add(this.panel12);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(183, 3);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(54, 404);
            this.panel4.TabIndex = 3;
            // 
            // panel12
            // 
            this.panel12.Controls.Add(this.chbOB4);
            this.panel12.Controls.Add(this.label4);
            this.panel12.Controls.Add(this.txtOB4Level);
            this.panel12.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel12.Location = new System.Drawing.Point(0, 0);
            this.panel12.Name = "panel12";
            this.panel12.Size = new System.Drawing.Size(54, 57);
            this.panel12.TabIndex = 6;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.dgvOB2Offers);
            this.panel2.Controls.Add(this.panel10);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(63, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(54, 404);
            this.panel2.TabIndex = 1;
            // 
            // panel10
            // 
            this.panel10.Controls.Add(this.chbOB2);
            this.panel10.Controls.Add(this.label2);
            this.panel10.Controls.Add(this.txtOB2Level);
            this.panel10.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel10.Location = new System.Drawing.Point(0, 0);
            this.panel10.Name = "panel10";
            this.panel10.Size = new System.Drawing.Size(54, 57);
            this.panel10.TabIndex = 6;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.dgvOB3Offers);
            this.panel3.Controls.Add(this.panel11);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(123, 3);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(54, 404);
            this.panel3.TabIndex = 2;
            // 
            // panel11
            // 
            this.panel11.Controls.Add(this.chbOB3);
            this.panel11.Controls.Add(this.label3);
            this.panel11.Controls.Add(this.txtOB3Level);
            this.panel11.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel11.Location = new System.Drawing.Point(0, 0);
            this.panel11.Name = "panel11";
            this.panel11.Size = new System.Drawing.Size(54, 57);
            this.panel11.TabIndex = 6;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 4;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel2.Controls.Add(this.dgvOB4Bids, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this.dgvOB3Bids, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.dgvOB1Bids, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.dgvOB2Bids, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(240, 348);
            this.tableLayoutPanel2.TabIndex = 5;
            // 
            // pnlOrderbookOutput
            // 
            this.pnlOrderbookOutput.AutoScroll = true;
            this.pnlOrderbookOutput.Controls.Add(this.splitter1);
            this.pnlOrderbookOutput.Controls.Add(this.ucOrderBook1);
            this.pnlOrderbookOutput.Controls.Add(this.pnlBuildButtonHolder);
            this.pnlOrderbookOutput.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlOrderbookOutput.Location = new System.Drawing.Point(482, 93);
            this.pnlOrderbookOutput.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlOrderbookOutput.Name = "pnlOrderbookOutput";
            this.pnlOrderbookOutput.Size = new System.Drawing.Size(584, 772);
            this.pnlOrderbookOutput.TabIndex = 15;
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.Color.Maroon;
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter1.Location = new System.Drawing.Point(0, 748);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(584, 8);
            this.splitter1.TabIndex = 14;
            this.splitter1.TabStop = false;
            // 
            // pnlBuildButtonHolder
            // 
            this.pnlBuildButtonHolder.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBuildButtonHolder.Location = new System.Drawing.Point(0, 756);
            this.pnlBuildButtonHolder.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlBuildButtonHolder.Name = "pnlBuildButtonHolder";
            this.pnlBuildButtonHolder.Size = new System.Drawing.Size(584, 16);
            this.pnlBuildButtonHolder.TabIndex = 13;
            // 
            // splSnapshotsInputsSplitter
            // 
            this.splSnapshotsInputsSplitter.Location = new System.Drawing.Point(234, 93);
            this.splSnapshotsInputsSplitter.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.splSnapshotsInputsSplitter.Name = "splSnapshotsInputsSplitter";
            this.splSnapshotsInputsSplitter.Size = new System.Drawing.Size(4, 772);
            this.splSnapshotsInputsSplitter.TabIndex = 11;
            this.splSnapshotsInputsSplitter.TabStop = false;
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.button1);
            this.pnlHeader.Controls.Add(this.btnBuild);
            this.pnlHeader.Controls.Add(this.lblLevel4SnapshotCount);
            this.pnlHeader.Controls.Add(this.lblLevel3SnapshotCount);
            this.pnlHeader.Controls.Add(this.lblLevel2SnapshotCount);
            this.pnlHeader.Controls.Add(this.lblLevel1SnapshotCount);
            this.pnlHeader.Controls.Add(this.lblNumberOfLevels);
            this.pnlHeader.Controls.Add(this.btnRecordingLoadFromFile);
            this.pnlHeader.Controls.Add(this.btnRecordingSaveToFile);
            this.pnlHeader.Controls.Add(this.btnRecordStop);
            this.pnlHeader.Controls.Add(this.cmbInstrument);
            this.pnlHeader.Controls.Add(this.btnRecordStart);
            this.pnlHeader.Controls.Add(this.btnClear);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlHeader.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(1066, 93);
            this.pnlHeader.TabIndex = 16;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(1072, 18);
            this.button1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(91, 47);
            this.button1.TabIndex = 24;
            this.button1.Text = "Test";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // lblLevel4SnapshotCount
            // 
            this.lblLevel4SnapshotCount.AutoSize = true;
            this.lblLevel4SnapshotCount.Location = new System.Drawing.Point(545, 60);
            this.lblLevel4SnapshotCount.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLevel4SnapshotCount.Name = "lblLevel4SnapshotCount";
            this.lblLevel4SnapshotCount.Size = new System.Drawing.Size(185, 15);
            this.lblLevel4SnapshotCount.TabIndex = 23;
            this.lblLevel4SnapshotCount.Text = "Num. of snapshots in level 4: <X>";
            // 
            // lblLevel3SnapshotCount
            // 
            this.lblLevel3SnapshotCount.AutoSize = true;
            this.lblLevel3SnapshotCount.Location = new System.Drawing.Point(545, 45);
            this.lblLevel3SnapshotCount.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLevel3SnapshotCount.Name = "lblLevel3SnapshotCount";
            this.lblLevel3SnapshotCount.Size = new System.Drawing.Size(185, 15);
            this.lblLevel3SnapshotCount.TabIndex = 22;
            this.lblLevel3SnapshotCount.Text = "Num. of snapshots in level 3: <X>";
            // 
            // lblLevel2SnapshotCount
            // 
            this.lblLevel2SnapshotCount.AutoSize = true;
            this.lblLevel2SnapshotCount.Location = new System.Drawing.Point(545, 30);
            this.lblLevel2SnapshotCount.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLevel2SnapshotCount.Name = "lblLevel2SnapshotCount";
            this.lblLevel2SnapshotCount.Size = new System.Drawing.Size(185, 15);
            this.lblLevel2SnapshotCount.TabIndex = 21;
            this.lblLevel2SnapshotCount.Text = "Num. of snapshots in level 2: <X>";
            // 
            // lblLevel1SnapshotCount
            // 
            this.lblLevel1SnapshotCount.AutoSize = true;
            this.lblLevel1SnapshotCount.Location = new System.Drawing.Point(545, 15);
            this.lblLevel1SnapshotCount.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLevel1SnapshotCount.Name = "lblLevel1SnapshotCount";
            this.lblLevel1SnapshotCount.Size = new System.Drawing.Size(185, 15);
            this.lblLevel1SnapshotCount.TabIndex = 20;
            this.lblLevel1SnapshotCount.Text = "Num. of snapshots in level 1: <X>";
            // 
            // lblNumberOfLevels
            // 
            this.lblNumberOfLevels.AutoSize = true;
            this.lblNumberOfLevels.Location = new System.Drawing.Point(12, 44);
            this.lblNumberOfLevels.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblNumberOfLevels.Name = "lblNumberOfLevels";
            this.lblNumberOfLevels.Size = new System.Drawing.Size(112, 15);
            this.lblNumberOfLevels.TabIndex = 19;
            this.lblNumberOfLevels.Text = "Num. of levels: <X>";
            // 
            // btnRecordingLoadFromFile
            // 
            this.btnRecordingLoadFromFile.Enabled = false;
            this.btnRecordingLoadFromFile.Location = new System.Drawing.Point(345, 42);
            this.btnRecordingLoadFromFile.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnRecordingLoadFromFile.Name = "btnRecordingLoadFromFile";
            this.btnRecordingLoadFromFile.Size = new System.Drawing.Size(194, 23);
            this.btnRecordingLoadFromFile.TabIndex = 18;
            this.btnRecordingLoadFromFile.Text = "Load Recording from file";
            this.btnRecordingLoadFromFile.UseVisualStyleBackColor = true;
            this.btnRecordingLoadFromFile.Click += new System.EventHandler(this.btnRecordingLoadFromFile_Click);
            // 
            // btnRecordingSaveToFile
            // 
            this.btnRecordingSaveToFile.Enabled = false;
            this.btnRecordingSaveToFile.Location = new System.Drawing.Point(345, 12);
            this.btnRecordingSaveToFile.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnRecordingSaveToFile.Name = "btnRecordingSaveToFile";
            this.btnRecordingSaveToFile.Size = new System.Drawing.Size(194, 23);
            this.btnRecordingSaveToFile.TabIndex = 17;
            this.btnRecordingSaveToFile.Text = "Save Recording to file";
            this.btnRecordingSaveToFile.UseVisualStyleBackColor = true;
            this.btnRecordingSaveToFile.Click += new System.EventHandler(this.btnRecordingSaveToFile_Click);
            // 
            // btnRecordStop
            // 
            this.btnRecordStop.Enabled = false;
            this.btnRecordStop.Location = new System.Drawing.Point(241, 40);
            this.btnRecordStop.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnRecordStop.Name = "btnRecordStop";
            this.btnRecordStop.Size = new System.Drawing.Size(97, 23);
            this.btnRecordStop.TabIndex = 16;
            this.btnRecordStop.Text = "Stop Recording";
            this.btnRecordStop.UseVisualStyleBackColor = true;
            this.btnRecordStop.Click += new System.EventHandler(this.btnRecordStop_Click);
            // 
            // cmbInstrument
            // 
            this.cmbInstrument.FormattingEnabled = true;
            this.cmbInstrument.Location = new System.Drawing.Point(12, 12);
            this.cmbInstrument.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cmbInstrument.Name = "cmbInstrument";
            this.cmbInstrument.Size = new System.Drawing.Size(222, 23);
            this.cmbInstrument.TabIndex = 15;
            this.cmbInstrument.SelectedValueChanged += new System.EventHandler(this.cmbInstrument_SelectedValueChanged);
            // 
            // btnRecordStart
            // 
            this.btnRecordStart.Enabled = false;
            this.btnRecordStart.Location = new System.Drawing.Point(241, 12);
            this.btnRecordStart.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnRecordStart.Name = "btnRecordStart";
            this.btnRecordStart.Size = new System.Drawing.Size(97, 23);
            this.btnRecordStart.TabIndex = 14;
            this.btnRecordStart.Text = "Start Recording";
            this.btnRecordStart.UseVisualStyleBackColor = true;
            this.btnRecordStart.Click += new System.EventHandler(this.btnRecordStart_Click);
            // 
            // pnlSnapshots
            // 
            this.pnlSnapshots.AutoScroll = true;
            this.pnlSnapshots.Controls.Add(this.dgvSnapshots);
            this.pnlSnapshots.Controls.Add(this.btnNextSnapshot);
            this.pnlSnapshots.Controls.Add(this.btnReset);
            this.pnlSnapshots.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlSnapshots.Location = new System.Drawing.Point(0, 93);
            this.pnlSnapshots.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlSnapshots.Name = "pnlSnapshots";
            this.pnlSnapshots.Size = new System.Drawing.Size(234, 772);
            this.pnlSnapshots.TabIndex = 12;
            // 
            // dgvSnapshots
            // 
            this.dgvSnapshots.AllowUserToResizeRows = false;
            this.dgvSnapshots.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvSnapshots.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn15,
            this.dataGridViewTextBoxColumn16});
            this.dgvSnapshots.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvSnapshots.Location = new System.Drawing.Point(0, 0);
            this.dgvSnapshots.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.dgvSnapshots.MultiSelect = false;
            this.dgvSnapshots.Name = "dgvSnapshots";
            this.dgvSnapshots.ReadOnly = true;
            this.dgvSnapshots.RowHeadersVisible = false;
            this.dgvSnapshots.RowTemplate.Height = 25;
            this.dgvSnapshots.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvSnapshots.Size = new System.Drawing.Size(234, 681);
            this.dgvSnapshots.TabIndex = 15;
            this.dgvSnapshots.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvSnapshots_CellMouseClick);
            this.dgvSnapshots.SelectionChanged += new System.EventHandler(this.dgvSnapshots_SelectionChanged);
            // 
            // dataGridViewTextBoxColumn15
            // 
            this.dataGridViewTextBoxColumn15.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn15.DataPropertyName = "VisualTimestamp";
            this.dataGridViewTextBoxColumn15.HeaderText = "TimeStamp";
            this.dataGridViewTextBoxColumn15.Name = "dataGridViewTextBoxColumn15";
            this.dataGridViewTextBoxColumn15.ReadOnly = true;
            this.dataGridViewTextBoxColumn15.Width = 92;
            // 
            // dataGridViewTextBoxColumn16
            // 
            this.dataGridViewTextBoxColumn16.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn16.DataPropertyName = "Level";
            this.dataGridViewTextBoxColumn16.HeaderText = "Level";
            this.dataGridViewTextBoxColumn16.Name = "dataGridViewTextBoxColumn16";
            this.dataGridViewTextBoxColumn16.ReadOnly = true;
            // 
            // btnNextSnapshot
            // 
            this.btnNextSnapshot.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btnNextSnapshot.Location = new System.Drawing.Point(0, 681);
            this.btnNextSnapshot.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnNextSnapshot.Name = "btnNextSnapshot";
            this.btnNextSnapshot.Size = new System.Drawing.Size(234, 45);
            this.btnNextSnapshot.TabIndex = 14;
            this.btnNextSnapshot.Text = "Next";
            this.btnNextSnapshot.UseVisualStyleBackColor = true;
            this.btnNextSnapshot.Click += new System.EventHandler(this.btnNextSnapshot_Click);
            // 
            // btnReset
            // 
            this.btnReset.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btnReset.Location = new System.Drawing.Point(0, 726);
            this.btnReset.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(234, 46);
            this.btnReset.TabIndex = 24;
            this.btnReset.Text = "Reset";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // splInputsOutputSplitter
            // 
            this.splInputsOutputSplitter.Location = new System.Drawing.Point(478, 93);
            this.splInputsOutputSplitter.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.splInputsOutputSplitter.Name = "splInputsOutputSplitter";
            this.splInputsOutputSplitter.Size = new System.Drawing.Size(4, 772);
            this.splInputsOutputSplitter.TabIndex = 17;
            this.splInputsOutputSplitter.TabStop = false;
            // 
            // frmUPbitOrderbookTester
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1066, 865);
            this.Controls.Add(this.pnlOrderbookOutput);
            this.Controls.Add(this.splInputsOutputSplitter);
            this.Controls.Add(this.pnlOBInputs);
            this.Controls.Add(this.splSnapshotsInputsSplitter);
            this.Controls.Add(this.pnlSnapshots);
            this.Controls.Add(this.pnlHeader);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "frmUPbitOrderbookTester";
            this.Text = "UPbitOrderbookTester";
            this.Load += new System.EventHandler(this.frmUPbitOrderbookTester_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvOB1Bids)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvOB1Offers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvOB2Bids)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvOB2Offers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvOB3Bids)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvOB3Offers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvOB4Bids)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvOB4Offers)).EndInit();
            this.pnlOBInputs.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel9.ResumeLayout(false);
            this.panel9.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel12.ResumeLayout(false);
            this.panel12.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel10.ResumeLayout(false);
            this.panel10.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel11.ResumeLayout(false);
            this.panel11.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.pnlOrderbookOutput.ResumeLayout(false);
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            this.pnlSnapshots.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvSnapshots)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckBox chbOB1;
        private System.Windows.Forms.TextBox txtOB1Level;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridView dgvOB1Offers;
        private System.Windows.Forms.DataGridViewTextBoxColumn Price;
        private System.Windows.Forms.DataGridViewTextBoxColumn QTY;
        private System.Windows.Forms.CheckBox chbOB2;
        private System.Windows.Forms.TextBox txtOB2Level;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox chbOB3;
        private System.Windows.Forms.TextBox txtOB3Level;
        private System.Windows.Forms.Label label3;
        private Sandwich.PortfolioManager.Forms.ucOrderBook ucOrderBook1;
        private System.Windows.Forms.CheckBox chbOB4;
        private System.Windows.Forms.TextBox txtOB4Level;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnBuild;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.DataGridView dgvOB1Bids;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        private System.Windows.Forms.DataGridView dgvOB2Bids;
        private System.Windows.Forms.DataGridView dgvOB2Offers;
        private System.Windows.Forms.DataGridView dgvOB3Bids;
        private System.Windows.Forms.DataGridView dgvOB3Offers;
        private System.Windows.Forms.DataGridView dgvOB4Bids;
        private System.Windows.Forms.DataGridView dgvOB4Offers;
        private System.Windows.Forms.Panel pnlOBInputs;
        private System.Windows.Forms.Panel pnlOrderbookOutput;
        private System.Windows.Forms.Splitter splSnapshotsInputsSplitter;
        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.Panel pnlSnapshots;
        private System.Windows.Forms.Splitter splInputsOutputSplitter;
        private System.Windows.Forms.Panel pnlBuildButtonHolder;
        private System.Windows.Forms.DataGridView dgvSnapshots;
        private System.Windows.Forms.Button btnNextSnapshot;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn9;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn10;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn11;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn12;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn13;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn14;
        private System.Windows.Forms.Panel pnlInputsTop;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.Button btnRecordStop;
        private System.Windows.Forms.ComboBox cmbInstrument;
        private System.Windows.Forms.Button btnRecordStart;
        private System.Windows.Forms.Button btnRecordingLoadFromFile;
        private System.Windows.Forms.Button btnRecordingSaveToFile;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn15;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn16;
        private System.Windows.Forms.Label lblLevel4SnapshotCount;
        private System.Windows.Forms.Label lblLevel3SnapshotCount;
        private System.Windows.Forms.Label lblLevel2SnapshotCount;
        private System.Windows.Forms.Label lblLevel1SnapshotCount;
        private System.Windows.Forms.Label lblNumberOfLevels;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel12;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel11;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel10;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Button button1;
    }
}
