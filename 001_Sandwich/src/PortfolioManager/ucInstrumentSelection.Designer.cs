namespace Sandwich.PortfolioManager
{
    partial class ucInstrumentSelection
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Theming.ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
                _starFull.Dispose();
                _starEmpty.Dispose();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            txtSearch = new TextBox();
            pnlSearch = new Panel();
            lblSearch = new Label();
            btnCancelSearch = new Button();
            pnlRadioButtons = new Panel();
            rbtnOther = new RadioButton();
            rbtnSpot = new RadioButton();
            rbtnQuantoFutures = new RadioButton();
            rbtnQuantoPerps = new RadioButton();
            rbtnLinearFutures = new RadioButton();
            rbtnLinearPerps = new RadioButton();
            rbtnInverseFutures = new RadioButton();
            rbtnInversePerps = new RadioButton();
            rbtnActiveInterest = new RadioButton();
            rbtnFavourites = new RadioButton();
            panel5 = new Panel();
            pnlSep = new Panel();
            panel4 = new Panel();
            dgvInstruments = new DataGridView();
            ImageSymbol = new DataGridViewImageColumn();
            colSymbol = new DataGridViewTextBoxColumn();
            colFavourite = new DataGridViewImageColumn();
            pnlSearchSpacer = new Panel();
            pnlSearch.SuspendLayout();
            pnlRadioButtons.SuspendLayout();
            panel5.SuspendLayout();
            panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvInstruments).BeginInit();
            pnlSearchSpacer.SuspendLayout();
            SuspendLayout();
            // 
            // txtSearch
            // 
            txtSearch.BackColor = Color.White;
            txtSearch.BorderStyle = BorderStyle.None;
            txtSearch.CharacterCasing = CharacterCasing.Upper;
            txtSearch.Dock = DockStyle.Fill;
            txtSearch.Font = new Font("Segoe UI", 10F);
            txtSearch.ForeColor = Color.FromArgb(64, 64, 64);
            txtSearch.Location = new Point(37, 2);
            txtSearch.Margin = new Padding(4, 3, 4, 3);
            txtSearch.Name = "txtSearch";
            txtSearch.Size = new Size(463, 18);
            txtSearch.TabIndex = 0;
            txtSearch.TextChanged += txtSearch_TextChanged;
            // 
            // pnlSearch
            // 
            pnlSearch.BackColor = Color.White;
            pnlSearch.Controls.Add(txtSearch);
            pnlSearch.Controls.Add(lblSearch);
            pnlSearch.Controls.Add(btnCancelSearch);
            pnlSearch.Dock = DockStyle.Fill;
            pnlSearch.Location = new Point(25, 0);
            pnlSearch.Margin = new Padding(4, 3, 4, 3);
            pnlSearch.Name = "pnlSearch";
            pnlSearch.Padding = new Padding(0, 2, 0, 2);
            pnlSearch.Size = new Size(538, 25);
            pnlSearch.TabIndex = 1;
            // 
            // lblSearch
            // 
            lblSearch.Dock = DockStyle.Left;
            lblSearch.Image = Properties.Resources.Search;
            lblSearch.Location = new Point(0, 2);
            lblSearch.Margin = new Padding(4, 0, 4, 0);
            lblSearch.Name = "lblSearch";
            lblSearch.Size = new Size(37, 21);
            lblSearch.TabIndex = 2;
            // 
            // btnCancelSearch
            // 
            btnCancelSearch.Dock = DockStyle.Right;
            btnCancelSearch.FlatAppearance.BorderSize = 0;
            btnCancelSearch.FlatStyle = FlatStyle.Flat;
            btnCancelSearch.Image = Properties.Resources.Close;
            btnCancelSearch.Location = new Point(500, 2);
            btnCancelSearch.Margin = new Padding(4, 3, 4, 3);
            btnCancelSearch.Name = "btnCancelSearch";
            btnCancelSearch.Size = new Size(38, 21);
            btnCancelSearch.TabIndex = 1;
            btnCancelSearch.UseVisualStyleBackColor = true;
            btnCancelSearch.Visible = false;
            btnCancelSearch.Click += btnCancelSearch_Click;
            // 
            // pnlRadioButtons
            // 
            pnlRadioButtons.AutoScroll = true;
            pnlRadioButtons.Controls.Add(rbtnOther);
            pnlRadioButtons.Controls.Add(rbtnSpot);
            pnlRadioButtons.Controls.Add(rbtnQuantoFutures);
            pnlRadioButtons.Controls.Add(rbtnQuantoPerps);
            pnlRadioButtons.Controls.Add(rbtnLinearFutures);
            pnlRadioButtons.Controls.Add(rbtnLinearPerps);
            pnlRadioButtons.Controls.Add(rbtnInverseFutures);
            pnlRadioButtons.Controls.Add(rbtnInversePerps);
            pnlRadioButtons.Controls.Add(rbtnActiveInterest);
            pnlRadioButtons.Controls.Add(rbtnFavourites);
            pnlRadioButtons.Controls.Add(panel5);
            pnlRadioButtons.Dock = DockStyle.Left;
            pnlRadioButtons.Location = new Point(0, 35);
            pnlRadioButtons.Margin = new Padding(4, 3, 4, 3);
            pnlRadioButtons.Name = "pnlRadioButtons";
            pnlRadioButtons.Padding = new Padding(0, 10, 0, 0);
            pnlRadioButtons.Size = new Size(219, 664);
            pnlRadioButtons.TabIndex = 2;
            // 
            // rbtnOther
            // 
            rbtnOther.Appearance = Appearance.Button;
            rbtnOther.Dock = DockStyle.Top;
            rbtnOther.FlatAppearance.BorderSize = 0;
            rbtnOther.FlatStyle = FlatStyle.Flat;
            rbtnOther.ForeColor = Color.White;
            rbtnOther.Location = new Point(0, 550);
            rbtnOther.Margin = new Padding(4, 3, 4, 3);
            rbtnOther.Name = "rbtnOther";
            rbtnOther.Size = new Size(207, 60);
            rbtnOther.TabIndex = 8;
            rbtnOther.TabStop = true;
            rbtnOther.UseVisualStyleBackColor = true;
            rbtnOther.Click += rbtn_Click;
            rbtnOther.Paint += rbtn_Paint;
            // 
            // rbtnSpot
            // 
            rbtnSpot.Appearance = Appearance.Button;
            rbtnSpot.Dock = DockStyle.Top;
            rbtnSpot.FlatAppearance.BorderSize = 0;
            rbtnSpot.FlatStyle = FlatStyle.Flat;
            rbtnSpot.ForeColor = Color.White;
            rbtnSpot.Location = new Point(0, 490);
            rbtnSpot.Margin = new Padding(4, 3, 4, 3);
            rbtnSpot.Name = "rbtnSpot";
            rbtnSpot.Size = new Size(207, 60);
            rbtnSpot.TabIndex = 7;
            rbtnSpot.TabStop = true;
            rbtnSpot.UseVisualStyleBackColor = true;
            rbtnSpot.Click += rbtn_Click;
            rbtnSpot.Paint += rbtn_Paint;
            // 
            // rbtnQuantoFutures
            // 
            rbtnQuantoFutures.Appearance = Appearance.Button;
            rbtnQuantoFutures.Dock = DockStyle.Top;
            rbtnQuantoFutures.FlatAppearance.BorderSize = 0;
            rbtnQuantoFutures.FlatStyle = FlatStyle.Flat;
            rbtnQuantoFutures.ForeColor = Color.White;
            rbtnQuantoFutures.Location = new Point(0, 430);
            rbtnQuantoFutures.Margin = new Padding(4, 3, 4, 3);
            rbtnQuantoFutures.Name = "rbtnQuantoFutures";
            rbtnQuantoFutures.Size = new Size(207, 60);
            rbtnQuantoFutures.TabIndex = 10;
            rbtnQuantoFutures.TabStop = true;
            rbtnQuantoFutures.UseVisualStyleBackColor = true;
            rbtnQuantoFutures.Click += rbtn_Click;
            rbtnQuantoFutures.Paint += rbtn_Paint;
            // 
            // rbtnQuantoPerps
            // 
            rbtnQuantoPerps.Appearance = Appearance.Button;
            rbtnQuantoPerps.Dock = DockStyle.Top;
            rbtnQuantoPerps.FlatAppearance.BorderSize = 0;
            rbtnQuantoPerps.FlatStyle = FlatStyle.Flat;
            rbtnQuantoPerps.ForeColor = Color.White;
            rbtnQuantoPerps.Location = new Point(0, 370);
            rbtnQuantoPerps.Margin = new Padding(4, 3, 4, 3);
            rbtnQuantoPerps.Name = "rbtnQuantoPerps";
            rbtnQuantoPerps.Size = new Size(207, 60);
            rbtnQuantoPerps.TabIndex = 9;
            rbtnQuantoPerps.TabStop = true;
            rbtnQuantoPerps.UseVisualStyleBackColor = true;
            rbtnQuantoPerps.Click += rbtn_Click;
            rbtnQuantoPerps.Paint += rbtn_Paint;
            // 
            // rbtnLinearFutures
            // 
            rbtnLinearFutures.Appearance = Appearance.Button;
            rbtnLinearFutures.Dock = DockStyle.Top;
            rbtnLinearFutures.FlatAppearance.BorderSize = 0;
            rbtnLinearFutures.FlatStyle = FlatStyle.Flat;
            rbtnLinearFutures.ForeColor = Color.White;
            rbtnLinearFutures.Location = new Point(0, 310);
            rbtnLinearFutures.Margin = new Padding(4, 3, 4, 3);
            rbtnLinearFutures.Name = "rbtnLinearFutures";
            rbtnLinearFutures.Size = new Size(207, 60);
            rbtnLinearFutures.TabIndex = 6;
            rbtnLinearFutures.TabStop = true;
            rbtnLinearFutures.UseVisualStyleBackColor = true;
            rbtnLinearFutures.Click += rbtn_Click;
            rbtnLinearFutures.Paint += rbtn_Paint;
            // 
            // rbtnLinearPerps
            // 
            rbtnLinearPerps.Appearance = Appearance.Button;
            rbtnLinearPerps.Dock = DockStyle.Top;
            rbtnLinearPerps.FlatAppearance.BorderSize = 0;
            rbtnLinearPerps.FlatStyle = FlatStyle.Flat;
            rbtnLinearPerps.ForeColor = Color.White;
            rbtnLinearPerps.Location = new Point(0, 250);
            rbtnLinearPerps.Margin = new Padding(4, 3, 4, 3);
            rbtnLinearPerps.Name = "rbtnLinearPerps";
            rbtnLinearPerps.Size = new Size(207, 60);
            rbtnLinearPerps.TabIndex = 5;
            rbtnLinearPerps.TabStop = true;
            rbtnLinearPerps.UseVisualStyleBackColor = true;
            rbtnLinearPerps.Click += rbtn_Click;
            rbtnLinearPerps.Paint += rbtn_Paint;
            // 
            // rbtnInverseFutures
            // 
            rbtnInverseFutures.Appearance = Appearance.Button;
            rbtnInverseFutures.Dock = DockStyle.Top;
            rbtnInverseFutures.FlatAppearance.BorderSize = 0;
            rbtnInverseFutures.FlatStyle = FlatStyle.Flat;
            rbtnInverseFutures.ForeColor = Color.White;
            rbtnInverseFutures.Location = new Point(0, 190);
            rbtnInverseFutures.Margin = new Padding(4, 3, 4, 3);
            rbtnInverseFutures.Name = "rbtnInverseFutures";
            rbtnInverseFutures.Size = new Size(207, 60);
            rbtnInverseFutures.TabIndex = 4;
            rbtnInverseFutures.TabStop = true;
            rbtnInverseFutures.UseVisualStyleBackColor = true;
            rbtnInverseFutures.Click += rbtn_Click;
            rbtnInverseFutures.Paint += rbtn_Paint;
            // 
            // rbtnInversePerps
            // 
            rbtnInversePerps.Appearance = Appearance.Button;
            rbtnInversePerps.Dock = DockStyle.Top;
            rbtnInversePerps.FlatAppearance.BorderSize = 0;
            rbtnInversePerps.FlatStyle = FlatStyle.Flat;
            rbtnInversePerps.ForeColor = Color.White;
            rbtnInversePerps.Location = new Point(0, 130);
            rbtnInversePerps.Margin = new Padding(4, 3, 4, 3);
            rbtnInversePerps.Name = "rbtnInversePerps";
            rbtnInversePerps.Size = new Size(207, 60);
            rbtnInversePerps.TabIndex = 3;
            rbtnInversePerps.TabStop = true;
            rbtnInversePerps.UseVisualStyleBackColor = true;
            rbtnInversePerps.Click += rbtn_Click;
            rbtnInversePerps.Paint += rbtn_Paint;
            // 
            // rbtnActiveInterest
            // 
            rbtnActiveInterest.Appearance = Appearance.Button;
            rbtnActiveInterest.Dock = DockStyle.Top;
            rbtnActiveInterest.FlatAppearance.BorderSize = 0;
            rbtnActiveInterest.FlatStyle = FlatStyle.Flat;
            rbtnActiveInterest.ForeColor = Color.White;
            rbtnActiveInterest.Location = new Point(0, 70);
            rbtnActiveInterest.Margin = new Padding(4, 3, 4, 3);
            rbtnActiveInterest.Name = "rbtnActiveInterest";
            rbtnActiveInterest.Size = new Size(207, 60);
            rbtnActiveInterest.TabIndex = 1;
            rbtnActiveInterest.TabStop = true;
            rbtnActiveInterest.Tag = "Active Interest";
            rbtnActiveInterest.UseVisualStyleBackColor = true;
            rbtnActiveInterest.Click += rbtn_Click;
            rbtnActiveInterest.Paint += rbtn_Paint;
            // 
            // rbtnFavourites
            // 
            rbtnFavourites.Appearance = Appearance.Button;
            rbtnFavourites.Dock = DockStyle.Top;
            rbtnFavourites.FlatAppearance.BorderSize = 0;
            rbtnFavourites.FlatStyle = FlatStyle.Flat;
            rbtnFavourites.ForeColor = Color.White;
            rbtnFavourites.Location = new Point(0, 10);
            rbtnFavourites.Margin = new Padding(4, 3, 4, 3);
            rbtnFavourites.Name = "rbtnFavourites";
            rbtnFavourites.Size = new Size(207, 60);
            rbtnFavourites.TabIndex = 2;
            rbtnFavourites.TabStop = true;
            rbtnFavourites.UseVisualStyleBackColor = true;
            rbtnFavourites.Click += rbtn_Click;
            rbtnFavourites.Paint += rbtn_Paint;
            // 
            // panel5
            // 
            panel5.Controls.Add(pnlSep);
            panel5.Dock = DockStyle.Right;
            panel5.Location = new Point(207, 10);
            panel5.Margin = new Padding(4, 3, 4, 3);
            panel5.Name = "panel5";
            panel5.Size = new Size(12, 654);
            panel5.TabIndex = 1;
            // 
            // pnlSep
            // 
            pnlSep.Dock = DockStyle.Right;
            pnlSep.Location = new Point(11, 0);
            pnlSep.Margin = new Padding(4, 3, 4, 3);
            pnlSep.Name = "pnlSep";
            pnlSep.Size = new Size(1, 654);
            pnlSep.TabIndex = 0;
            pnlSep.Paint += pnlSep_Paint;
            // 
            // panel4
            // 
            panel4.Controls.Add(dgvInstruments);
            panel4.Dock = DockStyle.Fill;
            panel4.Location = new Point(219, 35);
            panel4.Margin = new Padding(4, 3, 4, 3);
            panel4.Name = "panel4";
            panel4.Padding = new Padding(10, 10, 0, 0);
            panel4.Size = new Size(369, 664);
            panel4.TabIndex = 3;
            // 
            // dgvInstruments
            // 
            dgvInstruments.AllowUserToAddRows = false;
            dgvInstruments.AllowUserToDeleteRows = false;
            dgvInstruments.AllowUserToResizeColumns = false;
            dgvInstruments.AllowUserToResizeRows = false;
            dgvInstruments.BackgroundColor = Color.FromArgb(37, 86, 95);
            dgvInstruments.BorderStyle = BorderStyle.None;
            dgvInstruments.CellBorderStyle = DataGridViewCellBorderStyle.None;
            dgvInstruments.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = Color.FromArgb(37, 86, 95);
            dataGridViewCellStyle1.Font = new Font("Segoe UI Semibold", 10F, FontStyle.Bold);
            dataGridViewCellStyle1.ForeColor = Color.White;
            dataGridViewCellStyle1.SelectionBackColor = Color.FromArgb(37, 86, 95);
            dataGridViewCellStyle1.SelectionForeColor = Color.White;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            dgvInstruments.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dgvInstruments.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvInstruments.ColumnHeadersVisible = false;
            dgvInstruments.Columns.AddRange(new DataGridViewColumn[] { ImageSymbol, colSymbol, colFavourite });
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = Color.FromArgb(41, 57, 85);
            dataGridViewCellStyle2.Font = new Font("Segoe UI", 9F);
            dataGridViewCellStyle2.ForeColor = Color.Gainsboro;
            dataGridViewCellStyle2.SelectionBackColor = Color.FromArgb(49, 68, 102);
            dataGridViewCellStyle2.SelectionForeColor = Color.White;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            dgvInstruments.DefaultCellStyle = dataGridViewCellStyle2;
            dgvInstruments.Dock = DockStyle.Fill;
            dgvInstruments.EnableHeadersVisualStyles = false;
            dgvInstruments.GridColor = SystemColors.Control;
            dgvInstruments.Location = new Point(10, 10);
            dgvInstruments.Margin = new Padding(4, 3, 4, 3);
            dgvInstruments.MultiSelect = false;
            dgvInstruments.Name = "dgvInstruments";
            dgvInstruments.ReadOnly = true;
            dgvInstruments.RowHeadersVisible = false;
            dgvInstruments.RowTemplate.Height = 30;
            dgvInstruments.ScrollBars = ScrollBars.Vertical;
            dgvInstruments.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvInstruments.ShowCellToolTips = false;
            dgvInstruments.Size = new Size(359, 654);
            dgvInstruments.TabIndex = 0;
            dgvInstruments.CellFormatting += dgvInstruments_CellFormatting;
            dgvInstruments.CellMouseDown += dgvInstruments_CellMouseDown;
            dgvInstruments.CellMouseEnter += dgvInstruments_CellMouseEnter;
            dgvInstruments.CellPainting += dgvInstruments_CellPainting;
            dgvInstruments.Paint += dgvInstruments_Paint;
            // 
            // ImageSymbol
            // 
            ImageSymbol.DataPropertyName = "CoinImage";
            ImageSymbol.HeaderText = "";
            ImageSymbol.Name = "ImageSymbol";
            ImageSymbol.ReadOnly = true;
            ImageSymbol.Width = 25;
            // 
            // colSymbol
            // 
            colSymbol.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colSymbol.DataPropertyName = "SymbolExchange";
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold);
            colSymbol.DefaultCellStyle = dataGridViewCellStyle3;
            colSymbol.HeaderText = "Symbol";
            colSymbol.Name = "colSymbol";
            colSymbol.ReadOnly = true;
            colSymbol.Resizable = DataGridViewTriState.False;
            // 
            // colFavourite
            // 
            colFavourite.DataPropertyName = "Favourite";
            colFavourite.HeaderText = "";
            colFavourite.Name = "colFavourite";
            colFavourite.ReadOnly = true;
            colFavourite.Width = 25;
            // 
            // pnlSearchSpacer
            // 
            pnlSearchSpacer.Controls.Add(pnlSearch);
            pnlSearchSpacer.Dock = DockStyle.Top;
            pnlSearchSpacer.Location = new Point(0, 10);
            pnlSearchSpacer.Name = "pnlSearchSpacer";
            pnlSearchSpacer.Padding = new Padding(25, 0, 25, 0);
            pnlSearchSpacer.Size = new Size(588, 25);
            pnlSearchSpacer.TabIndex = 4;
            // 
            // ucInstrumentSelection
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(37, 86, 95);
            Controls.Add(panel4);
            Controls.Add(pnlRadioButtons);
            Controls.Add(pnlSearchSpacer);
            Margin = new Padding(4, 3, 4, 3);
            Name = "ucInstrumentSelection";
            Padding = new Padding(0, 10, 0, 0);
            Size = new Size(588, 699);
            VisibleChanged += ucCustomDropdown_VisibleChanged;
            pnlSearch.ResumeLayout(false);
            pnlSearch.PerformLayout();
            pnlRadioButtons.ResumeLayout(false);
            panel5.ResumeLayout(false);
            panel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvInstruments).EndInit();
            pnlSearchSpacer.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private TextBox txtSearch;
        private Panel pnlSearch;
        private Button btnCancelSearch;
        private Panel pnlRadioButtons;
        private Panel pnlSep;
        private Panel panel4;
        private DataGridView dgvInstruments;
        private RadioButton rbtnOther;
        private RadioButton rbtnSpot;
        private RadioButton rbtnLinearFutures;
        private RadioButton rbtnLinearPerps;
        private RadioButton rbtnInverseFutures;
        private RadioButton rbtnInversePerps;
        private RadioButton rbtnFavourites;
        private RadioButton rbtnActiveInterest;
        private Panel panel5;
        private Label lblSearch;
        private RadioButton rbtnQuantoPerps;
        private Panel pnlSearchSpacer;
        private DataGridViewImageColumn ImageSymbol;
        private DataGridViewTextBoxColumn colSymbol;
        private DataGridViewImageColumn colFavourite;
        private RadioButton rbtnQuantoFutures;
    }
}
