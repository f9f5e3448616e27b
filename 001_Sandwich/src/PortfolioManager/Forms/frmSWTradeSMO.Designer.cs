using System.ComponentModel;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms
{
    partial class frmSWTradeSMO
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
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
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmSWTradeSMO));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle8 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle9 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle10 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle11 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle12 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle13 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle14 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle15 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle16 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle17 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle18 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle19 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle20 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle21 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle22 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle23 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle24 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle25 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle26 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle27 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle28 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle29 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle30 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle31 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle32 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle33 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle34 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle35 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle36 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle37 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle38 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle39 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle40 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle41 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle42 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle43 = new DataGridViewCellStyle();
            button1 = new Button();
            panel1 = new Panel();
            dataGridViewImageColumn1 = new DataGridViewImageColumn();
            ucWidgetContainer1 = new SupportTools.Utilities.ucWidgetContainer();
            ucWidgetBox6 = new SupportTools.Utilities.ucWidgetBox();
            dgvSelectedSymbolDetails = new DataGridView();
            dataGridViewTextBoxColumn6 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn7 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn8 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn9 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn10 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn11 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn12 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn13 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn14 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn15 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn16 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn17 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn18 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn19 = new DataGridViewTextBoxColumn();
            ucWidgetBox1 = new SupportTools.Utilities.ucWidgetBox();
            dgvAccounts = new DataGridView();
            Column1 = new DataGridViewCheckBoxColumn();
            colExchange = new DataGridViewTextBoxColumn();
            colSite = new DataGridViewTextBoxColumn();
            colAccountName = new DataGridViewTextBoxColumn();
            ucWidgetBox5 = new SupportTools.Utilities.ucWidgetBox();
            dgvBob = new DataGridView();
            dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn5 = new DataGridViewTextBoxColumn();
            Column2 = new DataGridViewTextBoxColumn();
            toolStrip1 = new ToolStrip();
            toolStripDropDownButton1 = new ToolStripDropDownButton();
            binanceToolStripMenuItem = new ToolStripMenuItem();
            fTXToolStripMenuItem = new ToolStripMenuItem();
            toolStripButton1 = new ToolStripButton();
            ucWidgetBox4 = new SupportTools.Utilities.ucWidgetBox();
            comboBox1 = new ComboBox();
            button3 = new Button();
            button2 = new Button();
            label1 = new Label();
            ucWidgetBox3 = new SupportTools.Utilities.ucWidgetBox();
            dgvSymbolDetails = new DataGridView();
            Column3 = new DataGridViewTextBoxColumn();
            Column7 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn165 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn169 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn171 = new DataGridViewTextBoxColumn();
            PriceInUserCurrency = new DataGridViewTextBoxColumn();
            Column5 = new DataGridViewTextBoxColumn();
            colValueBTC = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn166 = new DataGridViewTextBoxColumn();
            colValueUserCurrency = new DataGridViewTextBoxColumn();
            Column6 = new DataGridViewTextBoxColumn();
            Column8 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            Column4 = new DataGridViewTextBoxColumn();
            ucWidgetBox2 = new SupportTools.Utilities.ucWidgetBox();
            panel4 = new Panel();
            panel7 = new Panel();
            panel5 = new Panel();
            dgvInstruments = new DataGridView();
            dataGridViewCheckBoxColumn1 = new DataGridViewImageColumn();
            colInstrumentsSymbol = new DataGridViewTextBoxColumn();
            colInstrumentsKind = new DataGridViewTextBoxColumn();
            colInstrumentsExchange = new DataGridViewTextBoxColumn();
            panel6 = new Panel();
            lblNone = new Label();
            lblSpot = new Label();
            lblUSDTFutures = new Label();
            lblUSDTSwaps = new Label();
            lblCoinFutures = new Label();
            lblCoinSwap = new Label();
            lblFavourites = new Label();
            panel8 = new Panel();
            rbtnInstrViewExchange = new RadioButton();
            rbtnInstrViewStandard = new RadioButton();
            label2 = new Label();
            txtInstrumentSearch = new TextBox();
            label3 = new Label();
            panel1.SuspendLayout();
            ucWidgetContainer1.SuspendLayout();
            ucWidgetBox6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvSelectedSymbolDetails).BeginInit();
            ucWidgetBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvAccounts).BeginInit();
            ucWidgetBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvBob).BeginInit();
            toolStrip1.SuspendLayout();
            ucWidgetBox4.SuspendLayout();
            ucWidgetBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvSymbolDetails).BeginInit();
            ucWidgetBox2.SuspendLayout();
            panel4.SuspendLayout();
            panel7.SuspendLayout();
            panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvInstruments).BeginInit();
            panel6.SuspendLayout();
            panel8.SuspendLayout();
            SuspendLayout();
            // 
            // button1
            // 
            button1.Location = new Point(3, 3);
            button1.Name = "button1";
            button1.Size = new Size(75, 23);
            button1.TabIndex = 45;
            button1.Text = "button1";
            button1.UseVisualStyleBackColor = true;
            button1.Click += button1_Click;
            // 
            // panel1
            // 
            panel1.Controls.Add(button1);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new Size(1130, 29);
            panel1.TabIndex = 46;
            // 
            // dataGridViewImageColumn1
            // 
            dataGridViewImageColumn1.HeaderText = "";
            dataGridViewImageColumn1.Image = (Image)resources.GetObject("dataGridViewImageColumn1.Image");
            dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
            dataGridViewImageColumn1.Resizable = DataGridViewTriState.False;
            dataGridViewImageColumn1.Width = 25;
            // 
            // ucWidgetContainer1
            // 
            ucWidgetContainer1.Controls.Add(ucWidgetBox6);
            ucWidgetContainer1.Controls.Add(ucWidgetBox1);
            ucWidgetContainer1.Controls.Add(ucWidgetBox5);
            ucWidgetContainer1.Controls.Add(ucWidgetBox4);
            ucWidgetContainer1.Controls.Add(ucWidgetBox3);
            ucWidgetContainer1.Controls.Add(ucWidgetBox2);
            ucWidgetContainer1.Dock = DockStyle.Fill;
            ucWidgetContainer1.Location = new Point(0, 29);
            ucWidgetContainer1.Name = "ucWidgetContainer1";
            ucWidgetContainer1.Size = new Size(1130, 675);
            ucWidgetContainer1.TabIndex = 52;
            // 
            // ucWidgetBox6
            // 
            ucWidgetBox6.BackColor = Color.White;
            ucWidgetBox6.BorderColour = Color.LightSlateGray;
            ucWidgetBox6.BorderVisible = true;
            ucWidgetBox6.CloseAllowed = false;
            ucWidgetBox6.CloseForeColour = Color.FromArgb(49, 91, 125);
            ucWidgetBox6.CloseHoverColour = Color.FromArgb(136, 174, 208);
            ucWidgetBox6.Controls.Add(dgvSelectedSymbolDetails);
            ucWidgetBox6.GripBackColour = Color.White;
            ucWidgetBox6.GripForeColour = Color.SteelBlue;
            ucWidgetBox6.GripVisible = true;
            ucWidgetBox6.HeaderBackColour = Color.White;
            ucWidgetBox6.HeaderFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
            ucWidgetBox6.HeaderForeColour = Color.FromArgb(49, 91, 125);
            ucWidgetBox6.HeaderHeight = 25;
            ucWidgetBox6.HeaderLineColour = Color.LightSteelBlue;
            ucWidgetBox6.HeaderLineVisible = false;
            ucWidgetBox6.HeaderText = "Selected Symbol Details";
            ucWidgetBox6.Location = new Point(19, 492);
            ucWidgetBox6.Margin = new Padding(10, 10, 10, 10);
            ucWidgetBox6.Name = "ucWidgetBox6";
            ucWidgetBox6.Padding = new Padding(1, 26, 1, 14);
            ucWidgetBox6.Size = new Size(279, 36);
            ucWidgetBox6.TabIndex = 54;
            // 
            // dgvSelectedSymbolDetails
            // 
            dgvSelectedSymbolDetails.AllowUserToAddRows = false;
            dgvSelectedSymbolDetails.AllowUserToDeleteRows = false;
            dgvSelectedSymbolDetails.AllowUserToOrderColumns = true;
            dgvSelectedSymbolDetails.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = Color.FromArgb(235, 239, 245);
            dgvSelectedSymbolDetails.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            dgvSelectedSymbolDetails.BackgroundColor = Color.White;
            dgvSelectedSymbolDetails.BorderStyle = BorderStyle.None;
            dgvSelectedSymbolDetails.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = Color.White;
            dataGridViewCellStyle2.Font = new Font("Segoe UI", 8F, FontStyle.Bold, GraphicsUnit.Point, 0);
            dataGridViewCellStyle2.ForeColor = Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle2.SelectionBackColor = Color.White;
            dataGridViewCellStyle2.SelectionForeColor = Color.Black;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            dgvSelectedSymbolDetails.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            dgvSelectedSymbolDetails.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvSelectedSymbolDetails.Columns.AddRange(new DataGridViewColumn[] { dataGridViewTextBoxColumn6, dataGridViewTextBoxColumn7, dataGridViewTextBoxColumn8, dataGridViewTextBoxColumn9, dataGridViewTextBoxColumn10, dataGridViewTextBoxColumn11, dataGridViewTextBoxColumn12, dataGridViewTextBoxColumn13, dataGridViewTextBoxColumn14, dataGridViewTextBoxColumn15, dataGridViewTextBoxColumn16, dataGridViewTextBoxColumn17, dataGridViewTextBoxColumn18, dataGridViewTextBoxColumn19 });
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle3.BackColor = SystemColors.Window;
            dataGridViewCellStyle3.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle3.ForeColor = Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle3.SelectionBackColor = Color.FromArgb(235, 235, 235);
            dataGridViewCellStyle3.SelectionForeColor = Color.Black;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.False;
            dgvSelectedSymbolDetails.DefaultCellStyle = dataGridViewCellStyle3;
            dgvSelectedSymbolDetails.Dock = DockStyle.Fill;
            dgvSelectedSymbolDetails.EnableHeadersVisualStyles = false;
            dgvSelectedSymbolDetails.GridColor = Color.LightGray;
            dgvSelectedSymbolDetails.Location = new Point(1, 26);
            dgvSelectedSymbolDetails.Name = "dgvSelectedSymbolDetails";
            dgvSelectedSymbolDetails.ReadOnly = true;
            dgvSelectedSymbolDetails.RowHeadersVisible = false;
            dgvSelectedSymbolDetails.RowTemplate.Height = 20;
            dgvSelectedSymbolDetails.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvSelectedSymbolDetails.Size = new Size(277, 0);
            dgvSelectedSymbolDetails.TabIndex = 108;
            // 
            // dataGridViewTextBoxColumn6
            // 
            dataGridViewTextBoxColumn6.DataPropertyName = "ExchangeName";
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewTextBoxColumn6.DefaultCellStyle = dataGridViewCellStyle4;
            dataGridViewTextBoxColumn6.HeaderText = "Exchange";
            dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            dataGridViewTextBoxColumn6.ReadOnly = true;
            dataGridViewTextBoxColumn6.Width = 120;
            // 
            // dataGridViewTextBoxColumn7
            // 
            dataGridViewTextBoxColumn7.DataPropertyName = "ExchangeSite";
            dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.Font = new Font("Segoe UI", 9F);
            dataGridViewTextBoxColumn7.DefaultCellStyle = dataGridViewCellStyle5;
            dataGridViewTextBoxColumn7.HeaderText = "Site";
            dataGridViewTextBoxColumn7.Name = "dataGridViewTextBoxColumn7";
            dataGridViewTextBoxColumn7.ReadOnly = true;
            dataGridViewTextBoxColumn7.Visible = false;
            dataGridViewTextBoxColumn7.Width = 50;
            // 
            // dataGridViewTextBoxColumn8
            // 
            dataGridViewTextBoxColumn8.DataPropertyName = "AccountName";
            dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.Font = new Font("Segoe UI", 9F);
            dataGridViewTextBoxColumn8.DefaultCellStyle = dataGridViewCellStyle6;
            dataGridViewTextBoxColumn8.HeaderText = "Account Name";
            dataGridViewTextBoxColumn8.Name = "dataGridViewTextBoxColumn8";
            dataGridViewTextBoxColumn8.ReadOnly = true;
            dataGridViewTextBoxColumn8.Width = 150;
            // 
            // dataGridViewTextBoxColumn9
            // 
            dataGridViewTextBoxColumn9.DataPropertyName = "BaseCurrencyToDisplay";
            dataGridViewCellStyle7.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.Font = new Font("Segoe UI", 9F);
            dataGridViewTextBoxColumn9.DefaultCellStyle = dataGridViewCellStyle7;
            dataGridViewTextBoxColumn9.HeaderText = "Coin";
            dataGridViewTextBoxColumn9.Name = "dataGridViewTextBoxColumn9";
            dataGridViewTextBoxColumn9.ReadOnly = true;
            dataGridViewTextBoxColumn9.Width = 80;
            // 
            // dataGridViewTextBoxColumn10
            // 
            dataGridViewTextBoxColumn10.DataPropertyName = "BaseCurrency_Value";
            dataGridViewCellStyle8.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle8.Format = "#,##0.0000 0000";
            dataGridViewCellStyle8.NullValue = null;
            dataGridViewTextBoxColumn10.DefaultCellStyle = dataGridViewCellStyle8;
            dataGridViewTextBoxColumn10.HeaderText = "Equity (coin)";
            dataGridViewTextBoxColumn10.Name = "dataGridViewTextBoxColumn10";
            dataGridViewTextBoxColumn10.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn11
            // 
            dataGridViewTextBoxColumn11.DataPropertyName = "PriceInUserCurrency";
            dataGridViewCellStyle9.Format = "N8";
            dataGridViewCellStyle9.NullValue = null;
            dataGridViewTextBoxColumn11.DefaultCellStyle = dataGridViewCellStyle9;
            dataGridViewTextBoxColumn11.HeaderText = "Price (user)";
            dataGridViewTextBoxColumn11.Name = "dataGridViewTextBoxColumn11";
            dataGridViewTextBoxColumn11.ReadOnly = true;
            dataGridViewTextBoxColumn11.ToolTipText = "Price in user specified currency";
            // 
            // dataGridViewTextBoxColumn12
            // 
            dataGridViewTextBoxColumn12.DataPropertyName = "BaseCurrency_UnRealPnl";
            dataGridViewCellStyle10.Format = "N8";
            dataGridViewTextBoxColumn12.DefaultCellStyle = dataGridViewCellStyle10;
            dataGridViewTextBoxColumn12.HeaderText = "UPnL (coin)";
            dataGridViewTextBoxColumn12.Name = "dataGridViewTextBoxColumn12";
            dataGridViewTextBoxColumn12.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn13
            // 
            dataGridViewTextBoxColumn13.DataPropertyName = "BTC_Value";
            dataGridViewCellStyle11.Format = "N8";
            dataGridViewTextBoxColumn13.DefaultCellStyle = dataGridViewCellStyle11;
            dataGridViewTextBoxColumn13.HeaderText = "Value (BTC)";
            dataGridViewTextBoxColumn13.Name = "dataGridViewTextBoxColumn13";
            dataGridViewTextBoxColumn13.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn14
            // 
            dataGridViewTextBoxColumn14.DataPropertyName = "BTC_UPnl";
            dataGridViewCellStyle12.Format = "N8";
            dataGridViewTextBoxColumn14.DefaultCellStyle = dataGridViewCellStyle12;
            dataGridViewTextBoxColumn14.HeaderText = "UPnL (BTC)";
            dataGridViewTextBoxColumn14.Name = "dataGridViewTextBoxColumn14";
            dataGridViewTextBoxColumn14.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn15
            // 
            dataGridViewTextBoxColumn15.DataPropertyName = "UserCurrency_Value";
            dataGridViewCellStyle13.Format = "N8";
            dataGridViewTextBoxColumn15.DefaultCellStyle = dataGridViewCellStyle13;
            dataGridViewTextBoxColumn15.HeaderText = "Value (user)";
            dataGridViewTextBoxColumn15.Name = "dataGridViewTextBoxColumn15";
            dataGridViewTextBoxColumn15.ReadOnly = true;
            dataGridViewTextBoxColumn15.ToolTipText = "User specified currency";
            // 
            // dataGridViewTextBoxColumn16
            // 
            dataGridViewTextBoxColumn16.DataPropertyName = "UserCurrency_UnRealPnl";
            dataGridViewCellStyle14.Format = "N8";
            dataGridViewTextBoxColumn16.DefaultCellStyle = dataGridViewCellStyle14;
            dataGridViewTextBoxColumn16.HeaderText = "UPnL (user)";
            dataGridViewTextBoxColumn16.Name = "dataGridViewTextBoxColumn16";
            dataGridViewTextBoxColumn16.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn17
            // 
            dataGridViewTextBoxColumn17.DataPropertyName = "ExchangeInstrumentKind";
            dataGridViewCellStyle15.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle15.Font = new Font("Segoe UI", 9F);
            dataGridViewTextBoxColumn17.DefaultCellStyle = dataGridViewCellStyle15;
            dataGridViewTextBoxColumn17.HeaderText = "Asset Kind";
            dataGridViewTextBoxColumn17.Name = "dataGridViewTextBoxColumn17";
            dataGridViewTextBoxColumn17.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn18
            // 
            dataGridViewTextBoxColumn18.DataPropertyName = "UpdateDateTime";
            dataGridViewCellStyle16.Format = "HH:mm:ss.ffff";
            dataGridViewTextBoxColumn18.DefaultCellStyle = dataGridViewCellStyle16;
            dataGridViewTextBoxColumn18.HeaderText = "T-Stamp";
            dataGridViewTextBoxColumn18.Name = "dataGridViewTextBoxColumn18";
            dataGridViewTextBoxColumn18.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn19
            // 
            dataGridViewTextBoxColumn19.DataPropertyName = "UserCurrency";
            dataGridViewCellStyle17.Font = new Font("Segoe UI", 9F);
            dataGridViewTextBoxColumn19.DefaultCellStyle = dataGridViewCellStyle17;
            dataGridViewTextBoxColumn19.HeaderText = "UserCoin";
            dataGridViewTextBoxColumn19.Name = "dataGridViewTextBoxColumn19";
            dataGridViewTextBoxColumn19.ReadOnly = true;
            dataGridViewTextBoxColumn19.Width = 60;
            // 
            // ucWidgetBox1
            // 
            ucWidgetBox1.BackColor = Color.White;
            ucWidgetBox1.BorderColour = Color.LightSlateGray;
            ucWidgetBox1.BorderVisible = true;
            ucWidgetBox1.CloseAllowed = false;
            ucWidgetBox1.CloseForeColour = Color.FromArgb(49, 91, 125);
            ucWidgetBox1.CloseHoverColour = Color.FromArgb(136, 174, 208);
            ucWidgetBox1.Controls.Add(dgvAccounts);
            ucWidgetBox1.GripBackColour = Color.White;
            ucWidgetBox1.GripForeColour = Color.SteelBlue;
            ucWidgetBox1.GripVisible = true;
            ucWidgetBox1.HeaderBackColour = Color.Transparent;
            ucWidgetBox1.HeaderFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
            ucWidgetBox1.HeaderForeColour = Color.FromArgb(49, 91, 125);
            ucWidgetBox1.HeaderHeight = 25;
            ucWidgetBox1.HeaderLineColour = Color.LightSteelBlue;
            ucWidgetBox1.HeaderLineVisible = false;
            ucWidgetBox1.HeaderText = "Loaded Accounts";
            ucWidgetBox1.Location = new Point(19, 580);
            ucWidgetBox1.Margin = new Padding(10, 10, 10, 10);
            ucWidgetBox1.Name = "ucWidgetBox1";
            ucWidgetBox1.Padding = new Padding(1, 26, 1, 14);
            ucWidgetBox1.Size = new Size(279, 33);
            ucWidgetBox1.TabIndex = 0;
            // 
            // dgvAccounts
            // 
            dgvAccounts.AllowUserToAddRows = false;
            dgvAccounts.AllowUserToDeleteRows = false;
            dgvAccounts.AllowUserToResizeRows = false;
            dataGridViewCellStyle18.BackColor = Color.FromArgb(235, 239, 245);
            dgvAccounts.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle18;
            dgvAccounts.BackgroundColor = Color.White;
            dgvAccounts.BorderStyle = BorderStyle.None;
            dgvAccounts.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle19.BackColor = Color.White;
            dataGridViewCellStyle19.Font = new Font("Segoe UI", 8F, FontStyle.Bold, GraphicsUnit.Point, 0);
            dataGridViewCellStyle19.ForeColor = Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle19.SelectionBackColor = Color.White;
            dataGridViewCellStyle19.SelectionForeColor = Color.Black;
            dgvAccounts.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle19;
            dgvAccounts.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvAccounts.Columns.AddRange(new DataGridViewColumn[] { Column1, colExchange, colSite, colAccountName });
            dataGridViewCellStyle20.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle20.BackColor = Color.White;
            dataGridViewCellStyle20.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle20.ForeColor = Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle20.SelectionBackColor = Color.FromArgb(235, 235, 235);
            dataGridViewCellStyle20.SelectionForeColor = Color.Black;
            dataGridViewCellStyle20.WrapMode = DataGridViewTriState.False;
            dgvAccounts.DefaultCellStyle = dataGridViewCellStyle20;
            dgvAccounts.Dock = DockStyle.Fill;
            dgvAccounts.EnableHeadersVisualStyles = false;
            dgvAccounts.GridColor = Color.LightGray;
            dgvAccounts.Location = new Point(1, 26);
            dgvAccounts.Name = "dgvAccounts";
            dgvAccounts.ReadOnly = true;
            dgvAccounts.RowHeadersVisible = false;
            dgvAccounts.RowTemplate.ReadOnly = true;
            dgvAccounts.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvAccounts.Size = new Size(277, 0);
            dgvAccounts.TabIndex = 44;
            // 
            // Column1
            // 
            Column1.HeaderText = "";
            Column1.Name = "Column1";
            Column1.ReadOnly = true;
            Column1.Width = 30;
            // 
            // colExchange
            // 
            colExchange.DataPropertyName = "ExchangeName";
            colExchange.HeaderText = "Exchange";
            colExchange.Name = "colExchange";
            colExchange.ReadOnly = true;
            colExchange.Resizable = DataGridViewTriState.False;
            // 
            // colSite
            // 
            colSite.DataPropertyName = "Site";
            colSite.HeaderText = "Site";
            colSite.Name = "colSite";
            colSite.ReadOnly = true;
            colSite.Resizable = DataGridViewTriState.False;
            colSite.Width = 40;
            // 
            // colAccountName
            // 
            colAccountName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colAccountName.DataPropertyName = "AccountName";
            colAccountName.HeaderText = "Account Name";
            colAccountName.Name = "colAccountName";
            colAccountName.ReadOnly = true;
            colAccountName.Resizable = DataGridViewTriState.False;
            // 
            // ucWidgetBox5
            // 
            ucWidgetBox5.BackColor = Color.White;
            ucWidgetBox5.BorderColour = Color.LightSlateGray;
            ucWidgetBox5.BorderVisible = true;
            ucWidgetBox5.CloseAllowed = false;
            ucWidgetBox5.CloseForeColour = Color.FromArgb(49, 91, 125);
            ucWidgetBox5.CloseHoverColour = Color.FromArgb(136, 174, 208);
            ucWidgetBox5.Controls.Add(dgvBob);
            ucWidgetBox5.Controls.Add(toolStrip1);
            ucWidgetBox5.GripBackColour = Color.White;
            ucWidgetBox5.GripForeColour = Color.SteelBlue;
            ucWidgetBox5.GripVisible = true;
            ucWidgetBox5.HeaderBackColour = Color.Transparent;
            ucWidgetBox5.HeaderFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
            ucWidgetBox5.HeaderForeColour = Color.FromArgb(49, 91, 125);
            ucWidgetBox5.HeaderHeight = 19;
            ucWidgetBox5.HeaderLineColour = Color.LightSteelBlue;
            ucWidgetBox5.HeaderLineVisible = false;
            ucWidgetBox5.HeaderText = "BOBs";
            ucWidgetBox5.Location = new Point(19, 10);
            ucWidgetBox5.Margin = new Padding(10, 10, 10, 10);
            ucWidgetBox5.Name = "ucWidgetBox5";
            ucWidgetBox5.Padding = new Padding(1, 20, 1, 14);
            ucWidgetBox5.Size = new Size(349, 116);
            ucWidgetBox5.TabIndex = 53;
            // 
            // dgvBob
            // 
            dgvBob.AllowUserToAddRows = false;
            dgvBob.AllowUserToDeleteRows = false;
            dgvBob.AllowUserToResizeRows = false;
            dataGridViewCellStyle21.BackColor = Color.FromArgb(235, 239, 245);
            dgvBob.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle21;
            dgvBob.BackgroundColor = Color.White;
            dgvBob.BorderStyle = BorderStyle.None;
            dgvBob.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle22.BackColor = Color.White;
            dataGridViewCellStyle22.Font = new Font("Segoe UI", 8F, FontStyle.Bold, GraphicsUnit.Point, 0);
            dataGridViewCellStyle22.ForeColor = Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle22.SelectionBackColor = Color.White;
            dataGridViewCellStyle22.SelectionForeColor = Color.Black;
            dgvBob.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle22;
            dgvBob.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvBob.Columns.AddRange(new DataGridViewColumn[] { dataGridViewTextBoxColumn3, dataGridViewTextBoxColumn5, Column2 });
            dataGridViewCellStyle23.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle23.BackColor = Color.White;
            dataGridViewCellStyle23.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle23.ForeColor = Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle23.SelectionBackColor = Color.FromArgb(235, 235, 235);
            dataGridViewCellStyle23.SelectionForeColor = Color.Black;
            dataGridViewCellStyle23.WrapMode = DataGridViewTriState.False;
            dgvBob.DefaultCellStyle = dataGridViewCellStyle23;
            dgvBob.Dock = DockStyle.Fill;
            dgvBob.EnableHeadersVisualStyles = false;
            dgvBob.GridColor = Color.LightGray;
            dgvBob.Location = new Point(1, 40);
            dgvBob.Name = "dgvBob";
            dgvBob.ReadOnly = true;
            dgvBob.RowHeadersVisible = false;
            dgvBob.RowTemplate.ReadOnly = true;
            dgvBob.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvBob.Size = new Size(347, 62);
            dgvBob.TabIndex = 45;
            // 
            // dataGridViewTextBoxColumn3
            // 
            dataGridViewTextBoxColumn3.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewTextBoxColumn3.DataPropertyName = "ExchangeName";
            dataGridViewTextBoxColumn3.HeaderText = "Exchange";
            dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn5
            // 
            dataGridViewTextBoxColumn5.DataPropertyName = "Site";
            dataGridViewTextBoxColumn5.HeaderText = "Site";
            dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            dataGridViewTextBoxColumn5.ReadOnly = true;
            dataGridViewTextBoxColumn5.Width = 60;
            // 
            // Column2
            // 
            Column2.DataPropertyName = "InstrumentCount";
            Column2.HeaderText = "Count";
            Column2.Name = "Column2";
            Column2.ReadOnly = true;
            Column2.Width = 60;
            // 
            // toolStrip1
            // 
            toolStrip1.AutoSize = false;
            toolStrip1.BackColor = Color.White;
            toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip1.ImageScalingSize = new Size(40, 40);
            toolStrip1.Items.AddRange(new ToolStripItem[] { toolStripDropDownButton1, toolStripButton1 });
            toolStrip1.Location = new Point(1, 20);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Size = new Size(347, 20);
            toolStrip1.TabIndex = 0;
            toolStrip1.Text = "toolStrip1";
            // 
            // toolStripDropDownButton1
            // 
            toolStripDropDownButton1.DisplayStyle = ToolStripItemDisplayStyle.Text;
            toolStripDropDownButton1.DropDownItems.AddRange(new ToolStripItem[] { binanceToolStripMenuItem, fTXToolStripMenuItem });
            toolStripDropDownButton1.Image = (Image)resources.GetObject("toolStripDropDownButton1.Image");
            toolStripDropDownButton1.ImageTransparentColor = Color.Magenta;
            toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            toolStripDropDownButton1.Size = new Size(42, 17);
            toolStripDropDownButton1.Text = "Add";
            // 
            // binanceToolStripMenuItem
            // 
            binanceToolStripMenuItem.Name = "binanceToolStripMenuItem";
            binanceToolStripMenuItem.Size = new Size(116, 22);
            binanceToolStripMenuItem.Text = "Binance";
            binanceToolStripMenuItem.Click += binanceToolStripMenuItem_Click;
            // 
            // fTXToolStripMenuItem
            // 
            fTXToolStripMenuItem.Name = "fTXToolStripMenuItem";
            fTXToolStripMenuItem.Size = new Size(116, 22);
            fTXToolStripMenuItem.Text = "FTX";
            fTXToolStripMenuItem.Click += fTXToolStripMenuItem_Click;
            // 
            // toolStripButton1
            // 
            toolStripButton1.DisplayStyle = ToolStripItemDisplayStyle.Text;
            toolStripButton1.Image = (Image)resources.GetObject("toolStripButton1.Image");
            toolStripButton1.ImageTransparentColor = Color.Magenta;
            toolStripButton1.Name = "toolStripButton1";
            toolStripButton1.Size = new Size(54, 17);
            toolStripButton1.Text = "Remove";
            toolStripButton1.Click += toolStripButton1_Click;
            // 
            // ucWidgetBox4
            // 
            ucWidgetBox4.BackColor = Color.White;
            ucWidgetBox4.BorderColour = Color.LightSlateGray;
            ucWidgetBox4.BorderVisible = true;
            ucWidgetBox4.CloseAllowed = false;
            ucWidgetBox4.CloseForeColour = Color.FromArgb(49, 91, 125);
            ucWidgetBox4.CloseHoverColour = Color.FromArgb(136, 174, 208);
            ucWidgetBox4.Controls.Add(comboBox1);
            ucWidgetBox4.Controls.Add(button3);
            ucWidgetBox4.Controls.Add(button2);
            ucWidgetBox4.Controls.Add(label1);
            ucWidgetBox4.GripBackColour = Color.White;
            ucWidgetBox4.GripForeColour = Color.SteelBlue;
            ucWidgetBox4.GripVisible = true;
            ucWidgetBox4.HeaderBackColour = Color.Transparent;
            ucWidgetBox4.HeaderFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
            ucWidgetBox4.HeaderForeColour = Color.FromArgb(49, 91, 125);
            ucWidgetBox4.HeaderHeight = 25;
            ucWidgetBox4.HeaderLineColour = Color.LightSteelBlue;
            ucWidgetBox4.HeaderLineVisible = false;
            ucWidgetBox4.HeaderText = "Trading";
            ucWidgetBox4.Location = new Point(377, 10);
            ucWidgetBox4.Margin = new Padding(10, 10, 10, 10);
            ucWidgetBox4.Name = "ucWidgetBox4";
            ucWidgetBox4.Padding = new Padding(1, 26, 1, 14);
            ucWidgetBox4.Size = new Size(511, 603);
            ucWidgetBox4.TabIndex = 52;
            // 
            // comboBox1
            // 
            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox1.Font = new Font("Segoe UI", 9F);
            comboBox1.FormattingEnabled = true;
            comboBox1.Items.AddRange(new object[] { "Good Till Cancelled", "Fill or Kill", "Imediate or Cancel" });
            comboBox1.Location = new Point(110, 42);
            comboBox1.Name = "comboBox1";
            comboBox1.Size = new Size(121, 23);
            comboBox1.TabIndex = 3;
            // 
            // button3
            // 
            button3.BackColor = Color.FromArgb(174, 54, 56);
            button3.FlatStyle = FlatStyle.Flat;
            button3.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            button3.ForeColor = Color.White;
            button3.Location = new Point(191, 89);
            button3.Name = "button3";
            button3.Size = new Size(75, 23);
            button3.TabIndex = 2;
            button3.Text = "SELL";
            button3.UseVisualStyleBackColor = false;
            // 
            // button2
            // 
            button2.BackColor = Color.FromArgb(33, 136, 83);
            button2.FlatStyle = FlatStyle.Flat;
            button2.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            button2.ForeColor = Color.White;
            button2.Location = new Point(110, 89);
            button2.Name = "button2";
            button2.Size = new Size(75, 23);
            button2.TabIndex = 1;
            button2.Text = "BUY";
            button2.UseVisualStyleBackColor = false;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label1.Location = new Point(37, 45);
            label1.Name = "label1";
            label1.Size = new Size(67, 15);
            label1.TabIndex = 0;
            label1.Text = "Order Type:";
            // 
            // ucWidgetBox3
            // 
            ucWidgetBox3.BackColor = Color.White;
            ucWidgetBox3.BorderColour = Color.LightSlateGray;
            ucWidgetBox3.BorderVisible = true;
            ucWidgetBox3.CloseAllowed = false;
            ucWidgetBox3.CloseForeColour = Color.FromArgb(49, 91, 125);
            ucWidgetBox3.CloseHoverColour = Color.FromArgb(136, 174, 208);
            ucWidgetBox3.Controls.Add(dgvSymbolDetails);
            ucWidgetBox3.GripBackColour = Color.White;
            ucWidgetBox3.GripForeColour = Color.SteelBlue;
            ucWidgetBox3.GripVisible = true;
            ucWidgetBox3.HeaderBackColour = Color.White;
            ucWidgetBox3.HeaderFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
            ucWidgetBox3.HeaderForeColour = Color.FromArgb(49, 91, 125);
            ucWidgetBox3.HeaderHeight = 25;
            ucWidgetBox3.HeaderLineColour = Color.LightSteelBlue;
            ucWidgetBox3.HeaderLineVisible = false;
            ucWidgetBox3.HeaderText = "Symbol Details";
            ucWidgetBox3.Location = new Point(19, 536);
            ucWidgetBox3.Margin = new Padding(10, 10, 10, 10);
            ucWidgetBox3.Name = "ucWidgetBox3";
            ucWidgetBox3.Padding = new Padding(1, 26, 1, 14);
            ucWidgetBox3.Size = new Size(279, 38);
            ucWidgetBox3.TabIndex = 51;
            // 
            // dgvSymbolDetails
            // 
            dgvSymbolDetails.AllowUserToAddRows = false;
            dgvSymbolDetails.AllowUserToDeleteRows = false;
            dgvSymbolDetails.AllowUserToOrderColumns = true;
            dgvSymbolDetails.AllowUserToResizeRows = false;
            dataGridViewCellStyle24.BackColor = Color.FromArgb(235, 239, 245);
            dgvSymbolDetails.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle24;
            dgvSymbolDetails.BackgroundColor = Color.White;
            dgvSymbolDetails.BorderStyle = BorderStyle.None;
            dgvSymbolDetails.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle25.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle25.BackColor = Color.White;
            dataGridViewCellStyle25.Font = new Font("Segoe UI", 8F, FontStyle.Bold, GraphicsUnit.Point, 0);
            dataGridViewCellStyle25.ForeColor = Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle25.SelectionBackColor = Color.White;
            dataGridViewCellStyle25.SelectionForeColor = Color.Black;
            dataGridViewCellStyle25.WrapMode = DataGridViewTriState.True;
            dgvSymbolDetails.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle25;
            dgvSymbolDetails.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvSymbolDetails.Columns.AddRange(new DataGridViewColumn[] { Column3, Column7, dataGridViewTextBoxColumn165, dataGridViewTextBoxColumn169, dataGridViewTextBoxColumn171, PriceInUserCurrency, Column5, colValueBTC, dataGridViewTextBoxColumn166, colValueUserCurrency, Column6, Column8, dataGridViewTextBoxColumn1, Column4 });
            dataGridViewCellStyle26.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle26.BackColor = SystemColors.Window;
            dataGridViewCellStyle26.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle26.ForeColor = Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle26.SelectionBackColor = Color.FromArgb(235, 235, 235);
            dataGridViewCellStyle26.SelectionForeColor = Color.Black;
            dataGridViewCellStyle26.WrapMode = DataGridViewTriState.False;
            dgvSymbolDetails.DefaultCellStyle = dataGridViewCellStyle26;
            dgvSymbolDetails.Dock = DockStyle.Fill;
            dgvSymbolDetails.EnableHeadersVisualStyles = false;
            dgvSymbolDetails.GridColor = Color.LightGray;
            dgvSymbolDetails.Location = new Point(1, 26);
            dgvSymbolDetails.Name = "dgvSymbolDetails";
            dgvSymbolDetails.ReadOnly = true;
            dgvSymbolDetails.RowHeadersVisible = false;
            dgvSymbolDetails.RowTemplate.Height = 20;
            dgvSymbolDetails.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvSymbolDetails.Size = new Size(277, 0);
            dgvSymbolDetails.TabIndex = 108;
            // 
            // Column3
            // 
            Column3.DataPropertyName = "ExchangeName";
            dataGridViewCellStyle27.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle27.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Column3.DefaultCellStyle = dataGridViewCellStyle27;
            Column3.HeaderText = "Exchange";
            Column3.Name = "Column3";
            Column3.ReadOnly = true;
            Column3.Width = 120;
            // 
            // Column7
            // 
            Column7.DataPropertyName = "ExchangeSite";
            dataGridViewCellStyle28.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle28.Font = new Font("Segoe UI", 9F);
            Column7.DefaultCellStyle = dataGridViewCellStyle28;
            Column7.HeaderText = "Site";
            Column7.Name = "Column7";
            Column7.ReadOnly = true;
            Column7.Visible = false;
            Column7.Width = 50;
            // 
            // dataGridViewTextBoxColumn165
            // 
            dataGridViewTextBoxColumn165.DataPropertyName = "AccountName";
            dataGridViewCellStyle29.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle29.Font = new Font("Segoe UI", 9F);
            dataGridViewTextBoxColumn165.DefaultCellStyle = dataGridViewCellStyle29;
            dataGridViewTextBoxColumn165.HeaderText = "Account Name";
            dataGridViewTextBoxColumn165.Name = "dataGridViewTextBoxColumn165";
            dataGridViewTextBoxColumn165.ReadOnly = true;
            dataGridViewTextBoxColumn165.Width = 150;
            // 
            // dataGridViewTextBoxColumn169
            // 
            dataGridViewTextBoxColumn169.DataPropertyName = "BaseCurrencyToDisplay";
            dataGridViewCellStyle30.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle30.Font = new Font("Segoe UI", 9F);
            dataGridViewTextBoxColumn169.DefaultCellStyle = dataGridViewCellStyle30;
            dataGridViewTextBoxColumn169.HeaderText = "Coin";
            dataGridViewTextBoxColumn169.Name = "dataGridViewTextBoxColumn169";
            dataGridViewTextBoxColumn169.ReadOnly = true;
            dataGridViewTextBoxColumn169.Width = 80;
            // 
            // dataGridViewTextBoxColumn171
            // 
            dataGridViewTextBoxColumn171.DataPropertyName = "BaseCurrency_Value";
            dataGridViewCellStyle31.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle31.Format = "#,##0.0000 0000";
            dataGridViewCellStyle31.NullValue = null;
            dataGridViewTextBoxColumn171.DefaultCellStyle = dataGridViewCellStyle31;
            dataGridViewTextBoxColumn171.HeaderText = "Equity (coin)";
            dataGridViewTextBoxColumn171.Name = "dataGridViewTextBoxColumn171";
            dataGridViewTextBoxColumn171.ReadOnly = true;
            // 
            // PriceInUserCurrency
            // 
            PriceInUserCurrency.DataPropertyName = "PriceInUserCurrency";
            dataGridViewCellStyle32.Format = "N8";
            dataGridViewCellStyle32.NullValue = null;
            PriceInUserCurrency.DefaultCellStyle = dataGridViewCellStyle32;
            PriceInUserCurrency.HeaderText = "Price (user)";
            PriceInUserCurrency.Name = "PriceInUserCurrency";
            PriceInUserCurrency.ReadOnly = true;
            PriceInUserCurrency.ToolTipText = "Price in user specified currency";
            // 
            // Column5
            // 
            Column5.DataPropertyName = "BaseCurrency_UnRealPnl";
            dataGridViewCellStyle33.Format = "N8";
            Column5.DefaultCellStyle = dataGridViewCellStyle33;
            Column5.HeaderText = "UPnL (coin)";
            Column5.Name = "Column5";
            Column5.ReadOnly = true;
            // 
            // colValueBTC
            // 
            colValueBTC.DataPropertyName = "BTC_Value";
            dataGridViewCellStyle34.Format = "N8";
            colValueBTC.DefaultCellStyle = dataGridViewCellStyle34;
            colValueBTC.HeaderText = "Value (BTC)";
            colValueBTC.Name = "colValueBTC";
            colValueBTC.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn166
            // 
            dataGridViewTextBoxColumn166.DataPropertyName = "BTC_UPnl";
            dataGridViewCellStyle35.Format = "N8";
            dataGridViewTextBoxColumn166.DefaultCellStyle = dataGridViewCellStyle35;
            dataGridViewTextBoxColumn166.HeaderText = "UPnL (BTC)";
            dataGridViewTextBoxColumn166.Name = "dataGridViewTextBoxColumn166";
            dataGridViewTextBoxColumn166.ReadOnly = true;
            // 
            // colValueUserCurrency
            // 
            colValueUserCurrency.DataPropertyName = "UserCurrency_Value";
            dataGridViewCellStyle36.Format = "N8";
            colValueUserCurrency.DefaultCellStyle = dataGridViewCellStyle36;
            colValueUserCurrency.HeaderText = "Value (user)";
            colValueUserCurrency.Name = "colValueUserCurrency";
            colValueUserCurrency.ReadOnly = true;
            colValueUserCurrency.ToolTipText = "User specified currency";
            // 
            // Column6
            // 
            Column6.DataPropertyName = "UserCurrency_UnRealPnl";
            dataGridViewCellStyle37.Format = "N8";
            Column6.DefaultCellStyle = dataGridViewCellStyle37;
            Column6.HeaderText = "UPnL (user)";
            Column6.Name = "Column6";
            Column6.ReadOnly = true;
            // 
            // Column8
            // 
            Column8.DataPropertyName = "ExchangeInstrumentKind";
            dataGridViewCellStyle38.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle38.Font = new Font("Segoe UI", 9F);
            Column8.DefaultCellStyle = dataGridViewCellStyle38;
            Column8.HeaderText = "Asset Kind";
            Column8.Name = "Column8";
            Column8.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewTextBoxColumn1.DataPropertyName = "UpdateDateTime";
            dataGridViewCellStyle39.Format = "HH:mm:ss.ffff";
            dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle39;
            dataGridViewTextBoxColumn1.HeaderText = "T-Stamp";
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // Column4
            // 
            Column4.DataPropertyName = "UserCurrency";
            dataGridViewCellStyle40.Font = new Font("Segoe UI", 9F);
            Column4.DefaultCellStyle = dataGridViewCellStyle40;
            Column4.HeaderText = "UserCoin";
            Column4.Name = "Column4";
            Column4.ReadOnly = true;
            Column4.Width = 60;
            // 
            // ucWidgetBox2
            // 
            ucWidgetBox2.BackColor = Color.White;
            ucWidgetBox2.BorderColour = Color.LightSlateGray;
            ucWidgetBox2.BorderVisible = true;
            ucWidgetBox2.CloseAllowed = false;
            ucWidgetBox2.CloseForeColour = Color.FromArgb(49, 91, 125);
            ucWidgetBox2.CloseHoverColour = Color.FromArgb(136, 174, 208);
            ucWidgetBox2.Controls.Add(panel4);
            ucWidgetBox2.Controls.Add(panel8);
            ucWidgetBox2.GripBackColour = Color.White;
            ucWidgetBox2.GripForeColour = Color.SteelBlue;
            ucWidgetBox2.GripVisible = true;
            ucWidgetBox2.HeaderBackColour = Color.White;
            ucWidgetBox2.HeaderFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
            ucWidgetBox2.HeaderForeColour = Color.FromArgb(49, 91, 125);
            ucWidgetBox2.HeaderHeight = 25;
            ucWidgetBox2.HeaderLineColour = Color.LightSteelBlue;
            ucWidgetBox2.HeaderLineVisible = false;
            ucWidgetBox2.HeaderText = "Instruments";
            ucWidgetBox2.Location = new Point(19, 135);
            ucWidgetBox2.Margin = new Padding(10, 10, 10, 10);
            ucWidgetBox2.Name = "ucWidgetBox2";
            ucWidgetBox2.Padding = new Padding(1, 26, 1, 14);
            ucWidgetBox2.Size = new Size(349, 337);
            ucWidgetBox2.TabIndex = 50;
            // 
            // panel4
            // 
            panel4.BackColor = Color.White;
            panel4.Controls.Add(panel7);
            panel4.Controls.Add(panel6);
            panel4.Dock = DockStyle.Fill;
            panel4.Location = new Point(1, 77);
            panel4.Name = "panel4";
            panel4.Size = new Size(347, 246);
            panel4.TabIndex = 7;
            // 
            // panel7
            // 
            panel7.BackColor = Color.FromArgb(49, 91, 125);
            panel7.Controls.Add(panel5);
            panel7.Dock = DockStyle.Fill;
            panel7.Location = new Point(120, 0);
            panel7.Name = "panel7";
            panel7.Padding = new Padding(2, 0, 0, 0);
            panel7.Size = new Size(227, 246);
            panel7.TabIndex = 2;
            // 
            // panel5
            // 
            panel5.BackColor = Color.White;
            panel5.Controls.Add(dgvInstruments);
            panel5.Dock = DockStyle.Fill;
            panel5.Location = new Point(2, 0);
            panel5.Name = "panel5";
            panel5.Size = new Size(225, 246);
            panel5.TabIndex = 0;
            // 
            // dgvInstruments
            // 
            dgvInstruments.AllowUserToAddRows = false;
            dgvInstruments.AllowUserToDeleteRows = false;
            dgvInstruments.AllowUserToResizeRows = false;
            dataGridViewCellStyle41.BackColor = Color.FromArgb(235, 239, 245);
            dgvInstruments.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle41;
            dgvInstruments.BackgroundColor = Color.White;
            dgvInstruments.BorderStyle = BorderStyle.None;
            dgvInstruments.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle42.BackColor = Color.White;
            dataGridViewCellStyle42.Font = new Font("Segoe UI", 8F, FontStyle.Bold, GraphicsUnit.Point, 0);
            dataGridViewCellStyle42.ForeColor = Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle42.SelectionBackColor = Color.White;
            dataGridViewCellStyle42.SelectionForeColor = Color.Black;
            dgvInstruments.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle42;
            dgvInstruments.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvInstruments.Columns.AddRange(new DataGridViewColumn[] { dataGridViewCheckBoxColumn1, colInstrumentsSymbol, colInstrumentsKind, colInstrumentsExchange });
            dataGridViewCellStyle43.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle43.BackColor = Color.White;
            dataGridViewCellStyle43.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle43.ForeColor = Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle43.SelectionBackColor = Color.FromArgb(235, 235, 235);
            dataGridViewCellStyle43.SelectionForeColor = Color.Black;
            dataGridViewCellStyle43.WrapMode = DataGridViewTriState.False;
            dgvInstruments.DefaultCellStyle = dataGridViewCellStyle43;
            dgvInstruments.Dock = DockStyle.Fill;
            dgvInstruments.EnableHeadersVisualStyles = false;
            dgvInstruments.GridColor = Color.LightGray;
            dgvInstruments.Location = new Point(0, 0);
            dgvInstruments.Name = "dgvInstruments";
            dgvInstruments.ReadOnly = true;
            dgvInstruments.RowHeadersVisible = false;
            dgvInstruments.RowTemplate.ReadOnly = true;
            dgvInstruments.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvInstruments.Size = new Size(225, 246);
            dgvInstruments.TabIndex = 45;
            dgvInstruments.CellClick += dgvInstruments_CellClick;
            dgvInstruments.CellFormatting += dgvInstruments_CellFormatting;
            dgvInstruments.ColumnHeaderMouseClick += dgvInstruments_ColumnHeaderMouseClick;
            // 
            // dataGridViewCheckBoxColumn1
            // 
            dataGridViewCheckBoxColumn1.HeaderText = "";
            dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
            dataGridViewCheckBoxColumn1.ReadOnly = true;
            dataGridViewCheckBoxColumn1.Resizable = DataGridViewTriState.False;
            dataGridViewCheckBoxColumn1.Width = 25;
            // 
            // colInstrumentsSymbol
            // 
            colInstrumentsSymbol.DataPropertyName = "Symbol";
            colInstrumentsSymbol.HeaderText = "Symbol";
            colInstrumentsSymbol.Name = "colInstrumentsSymbol";
            colInstrumentsSymbol.ReadOnly = true;
            // 
            // colInstrumentsKind
            // 
            colInstrumentsKind.DataPropertyName = "KindSW";
            colInstrumentsKind.HeaderText = "Kind";
            colInstrumentsKind.Name = "colInstrumentsKind";
            colInstrumentsKind.ReadOnly = true;
            // 
            // colInstrumentsExchange
            // 
            colInstrumentsExchange.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colInstrumentsExchange.DataPropertyName = "Exchange";
            colInstrumentsExchange.HeaderText = "Exchange";
            colInstrumentsExchange.Name = "colInstrumentsExchange";
            colInstrumentsExchange.ReadOnly = true;
            // 
            // panel6
            // 
            panel6.BackColor = Color.White;
            panel6.Controls.Add(lblNone);
            panel6.Controls.Add(lblSpot);
            panel6.Controls.Add(lblUSDTFutures);
            panel6.Controls.Add(lblUSDTSwaps);
            panel6.Controls.Add(lblCoinFutures);
            panel6.Controls.Add(lblCoinSwap);
            panel6.Controls.Add(lblFavourites);
            panel6.Dock = DockStyle.Left;
            panel6.Location = new Point(0, 0);
            panel6.Name = "panel6";
            panel6.Size = new Size(120, 246);
            panel6.TabIndex = 1;
            // 
            // lblNone
            // 
            lblNone.Dock = DockStyle.Top;
            lblNone.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblNone.ForeColor = Color.Gray;
            lblNone.Location = new Point(0, 180);
            lblNone.Name = "lblNone";
            lblNone.Size = new Size(120, 30);
            lblNone.TabIndex = 8;
            lblNone.Text = "None";
            lblNone.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblSpot
            // 
            lblSpot.Dock = DockStyle.Top;
            lblSpot.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblSpot.ForeColor = Color.Gray;
            lblSpot.Location = new Point(0, 150);
            lblSpot.Name = "lblSpot";
            lblSpot.Size = new Size(120, 30);
            lblSpot.TabIndex = 7;
            lblSpot.Text = "Spot";
            lblSpot.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblUSDTFutures
            // 
            lblUSDTFutures.Dock = DockStyle.Top;
            lblUSDTFutures.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblUSDTFutures.ForeColor = Color.Gray;
            lblUSDTFutures.Location = new Point(0, 120);
            lblUSDTFutures.Name = "lblUSDTFutures";
            lblUSDTFutures.Size = new Size(120, 30);
            lblUSDTFutures.TabIndex = 6;
            lblUSDTFutures.Text = "USDⓈ-Futures";
            lblUSDTFutures.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblUSDTSwaps
            // 
            lblUSDTSwaps.Dock = DockStyle.Top;
            lblUSDTSwaps.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblUSDTSwaps.ForeColor = Color.Gray;
            lblUSDTSwaps.Location = new Point(0, 90);
            lblUSDTSwaps.Name = "lblUSDTSwaps";
            lblUSDTSwaps.Size = new Size(120, 30);
            lblUSDTSwaps.TabIndex = 5;
            lblUSDTSwaps.Text = "USDⓈ-Swaps";
            lblUSDTSwaps.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblCoinFutures
            // 
            lblCoinFutures.Dock = DockStyle.Top;
            lblCoinFutures.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblCoinFutures.ForeColor = Color.Gray;
            lblCoinFutures.Location = new Point(0, 60);
            lblCoinFutures.Name = "lblCoinFutures";
            lblCoinFutures.Size = new Size(120, 30);
            lblCoinFutures.TabIndex = 4;
            lblCoinFutures.Text = "Coin-Futures";
            lblCoinFutures.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblCoinSwap
            // 
            lblCoinSwap.Dock = DockStyle.Top;
            lblCoinSwap.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblCoinSwap.ForeColor = Color.Gray;
            lblCoinSwap.Location = new Point(0, 30);
            lblCoinSwap.Name = "lblCoinSwap";
            lblCoinSwap.Size = new Size(120, 30);
            lblCoinSwap.TabIndex = 3;
            lblCoinSwap.Text = "Coin-Swaps";
            lblCoinSwap.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblFavourites
            // 
            lblFavourites.BackColor = Color.FromArgb(49, 91, 125);
            lblFavourites.Dock = DockStyle.Top;
            lblFavourites.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblFavourites.ForeColor = Color.White;
            lblFavourites.Location = new Point(0, 0);
            lblFavourites.Name = "lblFavourites";
            lblFavourites.Size = new Size(120, 30);
            lblFavourites.TabIndex = 2;
            lblFavourites.Text = "Favourites";
            lblFavourites.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // panel8
            // 
            panel8.BackColor = Color.White;
            panel8.Controls.Add(rbtnInstrViewExchange);
            panel8.Controls.Add(rbtnInstrViewStandard);
            panel8.Controls.Add(label2);
            panel8.Controls.Add(txtInstrumentSearch);
            panel8.Controls.Add(label3);
            panel8.Dock = DockStyle.Top;
            panel8.Location = new Point(1, 26);
            panel8.Name = "panel8";
            panel8.Size = new Size(347, 51);
            panel8.TabIndex = 8;
            // 
            // rbtnInstrViewExchange
            // 
            rbtnInstrViewExchange.AutoSize = true;
            rbtnInstrViewExchange.Checked = true;
            rbtnInstrViewExchange.Font = new Font("Segoe UI", 8F);
            rbtnInstrViewExchange.Location = new Point(247, 3);
            rbtnInstrViewExchange.Name = "rbtnInstrViewExchange";
            rbtnInstrViewExchange.Size = new Size(74, 17);
            rbtnInstrViewExchange.TabIndex = 5;
            rbtnInstrViewExchange.TabStop = true;
            rbtnInstrViewExchange.Text = "Exchange";
            rbtnInstrViewExchange.UseVisualStyleBackColor = true;
            rbtnInstrViewExchange.CheckedChanged += rbtnInstrView_CheckedChanged;
            // 
            // rbtnInstrViewStandard
            // 
            rbtnInstrViewStandard.AutoSize = true;
            rbtnInstrViewStandard.Font = new Font("Segoe UI", 8F);
            rbtnInstrViewStandard.Location = new Point(120, 3);
            rbtnInstrViewStandard.Name = "rbtnInstrViewStandard";
            rbtnInstrViewStandard.Size = new Size(93, 17);
            rbtnInstrViewStandard.TabIndex = 4;
            rbtnInstrViewStandard.Text = "Standardised";
            rbtnInstrViewStandard.UseVisualStyleBackColor = true;
            rbtnInstrViewStandard.CheckedChanged += rbtnInstrView_CheckedChanged;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 8F);
            label2.Location = new Point(36, 5);
            label2.Name = "label2";
            label2.Size = new Size(75, 13);
            label2.TabIndex = 3;
            label2.Text = "Symbol View:";
            // 
            // txtInstrumentSearch
            // 
            txtInstrumentSearch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtInstrumentSearch.Font = new Font("Segoe UI", 8F);
            txtInstrumentSearch.Location = new Point(120, 26);
            txtInstrumentSearch.Name = "txtInstrumentSearch";
            txtInstrumentSearch.Size = new Size(224, 22);
            txtInstrumentSearch.TabIndex = 1;
            txtInstrumentSearch.TextChanged += txtInstrumentSearch_TextChanged;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new Font("Segoe UI", 8F);
            label3.Location = new Point(67, 29);
            label3.Name = "label3";
            label3.Size = new Size(44, 13);
            label3.TabIndex = 0;
            label3.Text = "Search:";
            // 
            // frmSWTrader_SMO
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1130, 704);
            Controls.Add(ucWidgetContainer1);
            Controls.Add(panel1);
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            Name = "frmSWTrader_SMO";
            ShowIcon = false;
            Text = "SMO";
            panel1.ResumeLayout(false);
            ucWidgetContainer1.ResumeLayout(false);
            ucWidgetBox6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvSelectedSymbolDetails).EndInit();
            ucWidgetBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvAccounts).EndInit();
            ucWidgetBox5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvBob).EndInit();
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ucWidgetBox4.ResumeLayout(false);
            ucWidgetBox4.PerformLayout();
            ucWidgetBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvSymbolDetails).EndInit();
            ucWidgetBox2.ResumeLayout(false);
            panel4.ResumeLayout(false);
            panel7.ResumeLayout(false);
            panel5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvInstruments).EndInit();
            panel6.ResumeLayout(false);
            panel8.ResumeLayout(false);
            panel8.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private DataGridView dgvAccounts;
        private Button button1;
        private Panel panel1;
        private DataGridView dgvSymbolDetails;
        private DataGridView dgvSelectedSymbolDetails;
        private SupportTools.Utilities.ucWidgetBox ucWidgetBox2;
        private DataGridViewCheckBoxColumn Column1;
        private DataGridViewTextBoxColumn colExchange;
        private DataGridViewTextBoxColumn colSite;
        private DataGridViewTextBoxColumn colAccountName;
        private Panel panel4;
        private Panel panel5;
        private Panel panel6;
        private Label lblSpot;
        private Label lblUSDTFutures;
        private Label lblUSDTSwaps;
        private Label lblCoinFutures;
        private Label lblCoinSwap;
        private Label lblFavourites;
        private DataGridView dgvInstruments;
        private DataGridViewImageColumn dataGridViewImageColumn1;
        private DataGridViewImageColumn dataGridViewCheckBoxColumn1;
        private DataGridViewTextBoxColumn colInstrumentsSymbol;
        private DataGridViewTextBoxColumn colInstrumentsKind;
        private DataGridViewTextBoxColumn colInstrumentsExchange;
        private SupportTools.Utilities.ucWidgetContainer ucWidgetContainer1;
        private SupportTools.Utilities.ucWidgetBox ucWidgetBox1;
        private SupportTools.Utilities.ucWidgetBox ucWidgetBox3;
        private SupportTools.Utilities.ucWidgetBox ucWidgetBox4;
        private SupportTools.Utilities.ucWidgetBox ucWidgetBox5;
        private DataGridView dgvBob;
        private ToolStrip toolStrip1;
        private ToolStripDropDownButton toolStripDropDownButton1;
        private ToolStripMenuItem binanceToolStripMenuItem;
        private ToolStripMenuItem fTXToolStripMenuItem;
        private ComboBox comboBox1;
        private Button button3;
        private Button button2;
        private Label label1;
        private SupportTools.Utilities.ucWidgetBox ucWidgetBox6;
        private Panel panel7;
        private Panel panel8;
        private TextBox txtInstrumentSearch;
        private Label label3;
        private RadioButton rbtnInstrViewExchange;
        private RadioButton rbtnInstrViewStandard;
        private Label label2;
        private Label lblNone;
        private DataGridViewTextBoxColumn Column3;
        private DataGridViewTextBoxColumn Column7;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn165;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn169;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn171;
        private DataGridViewTextBoxColumn PriceInUserCurrency;
        private DataGridViewTextBoxColumn Column5;
        private DataGridViewTextBoxColumn colValueBTC;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn166;
        private DataGridViewTextBoxColumn colValueUserCurrency;
        private DataGridViewTextBoxColumn Column6;
        private DataGridViewTextBoxColumn Column8;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn Column4;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private DataGridViewTextBoxColumn Column2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn9;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn10;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn11;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn12;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn13;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn14;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn15;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn16;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn17;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn18;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn19;
        private ToolStripButton toolStripButton1;
    }
}
