namespace Sandwich.PortfolioManager.Forms.HelperForms
{
    partial class frmAddWatchlistItem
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAddWatchlistItem));
            pnlSearchSpacer = new System.Windows.Forms.Panel();
            pnlSearch = new System.Windows.Forms.Panel();
            txtSearch = new System.Windows.Forms.TextBox();
            lblSearch = new System.Windows.Forms.Label();
            btnCancelSearch = new System.Windows.Forms.Button();
            dgvInstruments = new System.Windows.Forms.DataGridView();
            ImageSymbol = new System.Windows.Forms.DataGridViewImageColumn();
            colSymbol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colFavourite = new System.Windows.Forms.DataGridViewImageColumn();
            pnlMain = new System.Windows.Forms.Panel();
            pnlFilterKind = new System.Windows.Forms.Panel();
            rbtnSpot = new Sandwich.CustomControls.swRadioButton();
            rbtnQuanto = new Sandwich.CustomControls.swRadioButton();
            rbtnInverse = new Sandwich.CustomControls.swRadioButton();
            rbtnLinear = new Sandwich.CustomControls.swRadioButton();
            rbtnAllKinds = new Sandwich.CustomControls.swRadioButton();
            swLabel1 = new Sandwich.CustomControls.swLabel();
            pnlFilterExchange = new System.Windows.Forms.Panel();
            rbtnAllExchanges = new Sandwich.CustomControls.swRadioButton();
            swLabel2 = new Sandwich.CustomControls.swLabel();
            swFormFooter1 = new Sandwich.CustomControls.swFormFooter();
            pnlSearchSpacer.SuspendLayout();
            pnlSearch.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvInstruments).BeginInit();
            pnlMain.SuspendLayout();
            pnlFilterKind.SuspendLayout();
            pnlFilterExchange.SuspendLayout();
            SuspendLayout();
            // 
            // pnlSearchSpacer
            // 
            pnlSearchSpacer.Controls.Add(pnlSearch);
            pnlSearchSpacer.Dock = System.Windows.Forms.DockStyle.Top;
            pnlSearchSpacer.Location = new System.Drawing.Point(4, 4);
            pnlSearchSpacer.Name = "pnlSearchSpacer";
            pnlSearchSpacer.Padding = new System.Windows.Forms.Padding(25, 10, 25, 10);
            pnlSearchSpacer.Size = new System.Drawing.Size(346, 50);
            pnlSearchSpacer.TabIndex = 5;
            // 
            // pnlSearch
            // 
            pnlSearch.BackColor = System.Drawing.Color.White;
            pnlSearch.Controls.Add(txtSearch);
            pnlSearch.Controls.Add(lblSearch);
            pnlSearch.Controls.Add(btnCancelSearch);
            pnlSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlSearch.Location = new System.Drawing.Point(25, 10);
            pnlSearch.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlSearch.Name = "pnlSearch";
            pnlSearch.Padding = new System.Windows.Forms.Padding(1, 5, 1, 5);
            pnlSearch.Size = new System.Drawing.Size(296, 30);
            pnlSearch.TabIndex = 1;
            pnlSearch.Paint += pnlSearch_Paint;
            pnlSearch.Resize += pnlSearch_Resize;
            // 
            // txtSearch
            // 
            txtSearch.BackColor = System.Drawing.Color.White;
            txtSearch.BorderStyle = System.Windows.Forms.BorderStyle.None;
            txtSearch.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            txtSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            txtSearch.Font = new System.Drawing.Font("Segoe UI", 10F);
            txtSearch.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            txtSearch.Location = new System.Drawing.Point(38, 5);
            txtSearch.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            txtSearch.Name = "txtSearch";
            txtSearch.Size = new System.Drawing.Size(219, 18);
            txtSearch.TabIndex = 0;
            txtSearch.TextChanged += txtSearch_TextChanged;
            // 
            // lblSearch
            // 
            lblSearch.Dock = System.Windows.Forms.DockStyle.Left;
            lblSearch.Image = global::Sandwich.Properties.Resources.Search;
            lblSearch.Location = new System.Drawing.Point(1, 5);
            lblSearch.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblSearch.Name = "lblSearch";
            lblSearch.Size = new System.Drawing.Size(37, 20);
            lblSearch.TabIndex = 2;
            // 
            // btnCancelSearch
            // 
            btnCancelSearch.Dock = System.Windows.Forms.DockStyle.Right;
            btnCancelSearch.FlatAppearance.BorderSize = 0;
            btnCancelSearch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnCancelSearch.Image = global::Sandwich.Properties.Resources.Close;
            btnCancelSearch.Location = new System.Drawing.Point(257, 5);
            btnCancelSearch.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnCancelSearch.Name = "btnCancelSearch";
            btnCancelSearch.Size = new System.Drawing.Size(38, 20);
            btnCancelSearch.TabIndex = 1;
            btnCancelSearch.UseVisualStyleBackColor = true;
            btnCancelSearch.Visible = false;
            btnCancelSearch.Click += btnCancelSearch_Click;
            // 
            // dgvInstruments
            // 
            dgvInstruments.AllowUserToAddRows = false;
            dgvInstruments.AllowUserToDeleteRows = false;
            dgvInstruments.AllowUserToResizeColumns = false;
            dgvInstruments.AllowUserToResizeRows = false;
            dgvInstruments.BackgroundColor = System.Drawing.Color.FromArgb(37, 86, 95);
            dgvInstruments.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dgvInstruments.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dgvInstruments.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(37, 86, 95);
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI Semibold", 10F, System.Drawing.FontStyle.Bold);
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(37, 86, 95);
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dgvInstruments.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dgvInstruments.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvInstruments.ColumnHeadersVisible = false;
            dgvInstruments.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { ImageSymbol, colSymbol, colFavourite });
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(41, 57, 85);
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 9F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Gainsboro;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(49, 68, 102);
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            dgvInstruments.DefaultCellStyle = dataGridViewCellStyle2;
            dgvInstruments.Dock = System.Windows.Forms.DockStyle.Fill;
            dgvInstruments.EnableHeadersVisualStyles = false;
            dgvInstruments.GridColor = System.Drawing.SystemColors.Control;
            dgvInstruments.Location = new System.Drawing.Point(4, 174);
            dgvInstruments.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            dgvInstruments.MultiSelect = false;
            dgvInstruments.Name = "dgvInstruments";
            dgvInstruments.ReadOnly = true;
            dgvInstruments.RowHeadersVisible = false;
            dgvInstruments.RowTemplate.Height = 30;
            dgvInstruments.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            dgvInstruments.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dgvInstruments.Size = new System.Drawing.Size(346, 503);
            dgvInstruments.TabIndex = 6;
            dgvInstruments.CellFormatting += dgvInstruments_CellFormatting;
            dgvInstruments.CellMouseDown += dgvInstruments_CellMouseDown;
            dgvInstruments.CellPainting += dgvInstruments_CellPainting;
            dgvInstruments.Paint += dgvInstruments_Paint;
            // 
            // ImageSymbol
            // 
            ImageSymbol.DataPropertyName = "ExchangeName";
            ImageSymbol.HeaderText = "";
            ImageSymbol.Name = "ImageSymbol";
            ImageSymbol.ReadOnly = true;
            ImageSymbol.Width = 25;
            // 
            // colSymbol
            // 
            colSymbol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            colSymbol.DataPropertyName = "SymbolExchange";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            colSymbol.DefaultCellStyle = dataGridViewCellStyle3;
            colSymbol.HeaderText = "Symbol";
            colSymbol.Name = "colSymbol";
            colSymbol.ReadOnly = true;
            colSymbol.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // colFavourite
            // 
            colFavourite.DataPropertyName = "Favourite";
            colFavourite.HeaderText = "";
            colFavourite.Name = "colFavourite";
            colFavourite.ReadOnly = true;
            colFavourite.Width = 25;
            // 
            // pnlMain
            // 
            pnlMain.Controls.Add(dgvInstruments);
            pnlMain.Controls.Add(pnlFilterKind);
            pnlMain.Controls.Add(pnlFilterExchange);
            pnlMain.Controls.Add(pnlSearchSpacer);
            pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlMain.Location = new System.Drawing.Point(0, 0);
            pnlMain.Name = "pnlMain";
            pnlMain.Padding = new System.Windows.Forms.Padding(4);
            pnlMain.Size = new System.Drawing.Size(354, 681);
            pnlMain.TabIndex = 7;
            // 
            // pnlFilterKind
            // 
            pnlFilterKind.Controls.Add(rbtnSpot);
            pnlFilterKind.Controls.Add(rbtnQuanto);
            pnlFilterKind.Controls.Add(rbtnInverse);
            pnlFilterKind.Controls.Add(rbtnLinear);
            pnlFilterKind.Controls.Add(rbtnAllKinds);
            pnlFilterKind.Controls.Add(swLabel1);
            pnlFilterKind.Dock = System.Windows.Forms.DockStyle.Top;
            pnlFilterKind.Location = new System.Drawing.Point(4, 114);
            pnlFilterKind.Name = "pnlFilterKind";
            pnlFilterKind.Padding = new System.Windows.Forms.Padding(25, 0, 25, 10);
            pnlFilterKind.Size = new System.Drawing.Size(346, 60);
            pnlFilterKind.TabIndex = 7;
            // 
            // rbtnSpot
            // 
            rbtnSpot.Appearance = System.Windows.Forms.Appearance.Button;
            rbtnSpot.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Line;
            rbtnSpot.Dock = System.Windows.Forms.DockStyle.Left;
            rbtnSpot.FontBold = false;
            rbtnSpot.FontSize = 9F;
            rbtnSpot.HoverColor = null;
            rbtnSpot.Location = new System.Drawing.Point(255, 20);
            rbtnSpot.MinimumSize = new System.Drawing.Size(0, 21);
            rbtnSpot.Name = "rbtnSpot";
            rbtnSpot.OverrideTheme = true;
            rbtnSpot.Size = new System.Drawing.Size(48, 30);
            rbtnSpot.SlectionLineSide = null;
            rbtnSpot.TabIndex = 3;
            rbtnSpot.Text = "Spot";
            rbtnSpot.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            rbtnSpot.UseVisualStyleBackColor = true;
            rbtnSpot.CheckedChanged += rbtnFilter_CheckedChanged;
            // 
            // rbtnQuanto
            // 
            rbtnQuanto.Appearance = System.Windows.Forms.Appearance.Button;
            rbtnQuanto.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Line;
            rbtnQuanto.Dock = System.Windows.Forms.DockStyle.Left;
            rbtnQuanto.FontBold = false;
            rbtnQuanto.FontSize = 9F;
            rbtnQuanto.HoverColor = null;
            rbtnQuanto.Location = new System.Drawing.Point(195, 20);
            rbtnQuanto.MinimumSize = new System.Drawing.Size(0, 21);
            rbtnQuanto.Name = "rbtnQuanto";
            rbtnQuanto.OverrideTheme = true;
            rbtnQuanto.Size = new System.Drawing.Size(60, 30);
            rbtnQuanto.SlectionLineSide = null;
            rbtnQuanto.TabIndex = 4;
            rbtnQuanto.Text = "Quanto";
            rbtnQuanto.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            rbtnQuanto.UseVisualStyleBackColor = true;
            rbtnQuanto.CheckedChanged += rbtnFilter_CheckedChanged;
            // 
            // rbtnInverse
            // 
            rbtnInverse.Appearance = System.Windows.Forms.Appearance.Button;
            rbtnInverse.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Line;
            rbtnInverse.Dock = System.Windows.Forms.DockStyle.Left;
            rbtnInverse.FontBold = false;
            rbtnInverse.FontSize = 9F;
            rbtnInverse.HoverColor = null;
            rbtnInverse.Location = new System.Drawing.Point(135, 20);
            rbtnInverse.MinimumSize = new System.Drawing.Size(0, 21);
            rbtnInverse.Name = "rbtnInverse";
            rbtnInverse.OverrideTheme = true;
            rbtnInverse.Size = new System.Drawing.Size(60, 30);
            rbtnInverse.SlectionLineSide = null;
            rbtnInverse.TabIndex = 2;
            rbtnInverse.Text = "Inverse";
            rbtnInverse.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            rbtnInverse.UseVisualStyleBackColor = true;
            rbtnInverse.CheckedChanged += rbtnFilter_CheckedChanged;
            // 
            // rbtnLinear
            // 
            rbtnLinear.Appearance = System.Windows.Forms.Appearance.Button;
            rbtnLinear.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Line;
            rbtnLinear.Dock = System.Windows.Forms.DockStyle.Left;
            rbtnLinear.FontBold = false;
            rbtnLinear.FontSize = 9F;
            rbtnLinear.HoverColor = null;
            rbtnLinear.Location = new System.Drawing.Point(63, 20);
            rbtnLinear.MinimumSize = new System.Drawing.Size(0, 21);
            rbtnLinear.Name = "rbtnLinear";
            rbtnLinear.OverrideTheme = true;
            rbtnLinear.Size = new System.Drawing.Size(72, 30);
            rbtnLinear.SlectionLineSide = null;
            rbtnLinear.TabIndex = 1;
            rbtnLinear.Text = "Linear";
            rbtnLinear.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            rbtnLinear.UseVisualStyleBackColor = true;
            rbtnLinear.CheckedChanged += rbtnFilter_CheckedChanged;
            // 
            // rbtnAllKinds
            // 
            rbtnAllKinds.Appearance = System.Windows.Forms.Appearance.Button;
            rbtnAllKinds.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Line;
            rbtnAllKinds.Checked = true;
            rbtnAllKinds.Dock = System.Windows.Forms.DockStyle.Left;
            rbtnAllKinds.FontBold = false;
            rbtnAllKinds.FontSize = 9F;
            rbtnAllKinds.HoverColor = null;
            rbtnAllKinds.Location = new System.Drawing.Point(25, 20);
            rbtnAllKinds.MinimumSize = new System.Drawing.Size(0, 21);
            rbtnAllKinds.Name = "rbtnAllKinds";
            rbtnAllKinds.OverrideTheme = true;
            rbtnAllKinds.Size = new System.Drawing.Size(38, 30);
            rbtnAllKinds.SlectionLineSide = null;
            rbtnAllKinds.TabIndex = 0;
            rbtnAllKinds.TabStop = true;
            rbtnAllKinds.Text = "All";
            rbtnAllKinds.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            rbtnAllKinds.UseVisualStyleBackColor = true;
            rbtnAllKinds.CheckedChanged += rbtnFilter_CheckedChanged;
            // 
            // swLabel1
            // 
            swLabel1.Dock = System.Windows.Forms.DockStyle.Top;
            swLabel1.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            swLabel1.HideInPrivacyMode = false;
            swLabel1.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            swLabel1.Location = new System.Drawing.Point(25, 0);
            swLabel1.Name = "swLabel1";
            swLabel1.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            swLabel1.PrivacyModeReplacementText = "***";
            swLabel1.Size = new System.Drawing.Size(296, 20);
            swLabel1.TabIndex = 5;
            swLabel1.Text = "Instrument Kind";
            swLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            swLabel1.WidgetLabelFontSize = 15F;
            // 
            // pnlFilterExchange
            // 
            pnlFilterExchange.Controls.Add(rbtnAllExchanges);
            pnlFilterExchange.Controls.Add(swLabel2);
            pnlFilterExchange.Dock = System.Windows.Forms.DockStyle.Top;
            pnlFilterExchange.Location = new System.Drawing.Point(4, 54);
            pnlFilterExchange.Name = "pnlFilterExchange";
            pnlFilterExchange.Padding = new System.Windows.Forms.Padding(25, 0, 25, 10);
            pnlFilterExchange.Size = new System.Drawing.Size(346, 60);
            pnlFilterExchange.TabIndex = 8;
            // 
            // rbtnAllExchanges
            // 
            rbtnAllExchanges.Appearance = System.Windows.Forms.Appearance.Button;
            rbtnAllExchanges.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Line;
            rbtnAllExchanges.Checked = true;
            rbtnAllExchanges.Dock = System.Windows.Forms.DockStyle.Left;
            rbtnAllExchanges.FontBold = false;
            rbtnAllExchanges.FontSize = 9F;
            rbtnAllExchanges.HoverColor = null;
            rbtnAllExchanges.Location = new System.Drawing.Point(25, 20);
            rbtnAllExchanges.MinimumSize = new System.Drawing.Size(0, 21);
            rbtnAllExchanges.Name = "rbtnAllExchanges";
            rbtnAllExchanges.OverrideTheme = true;
            rbtnAllExchanges.Size = new System.Drawing.Size(38, 30);
            rbtnAllExchanges.SlectionLineSide = null;
            rbtnAllExchanges.TabIndex = 0;
            rbtnAllExchanges.TabStop = true;
            rbtnAllExchanges.Text = "All";
            rbtnAllExchanges.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            rbtnAllExchanges.UseVisualStyleBackColor = true;
            rbtnAllExchanges.CheckedChanged += rbtnFilter_CheckedChanged;
            // 
            // swLabel2
            // 
            swLabel2.Dock = System.Windows.Forms.DockStyle.Top;
            swLabel2.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            swLabel2.HideInPrivacyMode = false;
            swLabel2.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            swLabel2.Location = new System.Drawing.Point(25, 0);
            swLabel2.Name = "swLabel2";
            swLabel2.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            swLabel2.PrivacyModeReplacementText = "***";
            swLabel2.Size = new System.Drawing.Size(296, 20);
            swLabel2.TabIndex = 5;
            swLabel2.Text = "Exchange";
            swLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            swLabel2.WidgetLabelFontSize = 15F;
            // 
            // swFormFooter1
            // 
            swFormFooter1.AcceptButtonEnabled = true;
            swFormFooter1.AcceptButtonText = "Save";
            swFormFooter1.BackColor = System.Drawing.Color.White;
            swFormFooter1.CancelButtonEnabled = true;
            swFormFooter1.CancelButtonText = "Cancel";
            swFormFooter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            swFormFooter1.Location = new System.Drawing.Point(0, 681);
            swFormFooter1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            swFormFooter1.Name = "swFormFooter1";
            swFormFooter1.ShowSideBorders = false;
            swFormFooter1.ShowTopBorder = false;
            swFormFooter1.Size = new System.Drawing.Size(354, 50);
            swFormFooter1.TabIndex = 8;
            swFormFooter1.Accept += swFormFooter1_Accept;
            swFormFooter1.Cancel += swFormFooter1_Cancel;
            // 
            // frmAddWatchlistItem
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(354, 731);
            Controls.Add(pnlMain);
            Controls.Add(swFormFooter1);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(370, 400);
            Name = "frmAddWatchlistItem";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Edit Watchlist Items";
            Load += frmAddWatchlistItem_Load;
            pnlSearchSpacer.ResumeLayout(false);
            pnlSearch.ResumeLayout(false);
            pnlSearch.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)dgvInstruments).EndInit();
            pnlMain.ResumeLayout(false);
            pnlFilterKind.ResumeLayout(false);
            pnlFilterExchange.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel pnlSearchSpacer;
        private System.Windows.Forms.Panel pnlSearch;
        private System.Windows.Forms.TextBox txtSearch;
        private System.Windows.Forms.Label lblSearch;
        private System.Windows.Forms.Button btnCancelSearch;
        private System.Windows.Forms.DataGridView dgvInstruments;
        private System.Windows.Forms.Panel pnlMain;
        private Sandwich.CustomControls.swFormFooter swFormFooter1;
        private System.Windows.Forms.DataGridViewImageColumn ImageSymbol;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSymbol;
        private System.Windows.Forms.DataGridViewImageColumn colFavourite;
        private System.Windows.Forms.Panel pnlFilterKind;
        private Sandwich.CustomControls.swRadioButton rbtnAllKinds;
        private Sandwich.CustomControls.swRadioButton rbtnQuanto;
        private Sandwich.CustomControls.swRadioButton rbtnSpot;
        private Sandwich.CustomControls.swRadioButton rbtnInverse;
        private Sandwich.CustomControls.swRadioButton rbtnLinear;
        private Sandwich.CustomControls.swLabel swLabel1;
        private System.Windows.Forms.Panel pnlFilterExchange;
        private Sandwich.CustomControls.swRadioButton rbtnAllExchanges;
        private Sandwich.CustomControls.swLabel swLabel2;
    }
}
