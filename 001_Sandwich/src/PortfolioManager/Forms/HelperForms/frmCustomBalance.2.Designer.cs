namespace Sandwich.PortfolioManager.Forms.HelperForms
{
    partial class frmCustomBalance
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCustomBalance));
            dgvBalances = new System.Windows.Forms.DataGridView();
            Account = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            pnlHeaderBar = new System.Windows.Forms.Panel();
            ucCustomBalanceAccountPicker = new ucCustomBalanceAccountPicker();
            btnAdd = new Sandwich.CustomControls.swButton();
            btnRemove = new Sandwich.CustomControls.swButton();
            pnlFooter = new System.Windows.Forms.Panel();
            ucFormFooter = new Sandwich.CustomControls.swFormFooter();
            pnlFooterBorder = new System.Windows.Forms.Panel();
            pnlError = new System.Windows.Forms.Panel();
            btnOpenKeyManager = new Sandwich.CustomControls.swButton();
            lblError = new Sandwich.CustomControls.swLabel();
            lblInstructions = new Sandwich.CustomControls.swLabel();
            lblTitle = new Sandwich.CustomControls.swLabel();
            ((System.ComponentModel.ISupportInitialize)dgvBalances).BeginInit();
            pnlHeaderBar.SuspendLayout();
            pnlFooter.SuspendLayout();
            pnlFooterBorder.SuspendLayout();
            pnlError.SuspendLayout();
            SuspendLayout();
            // 
            // dgvBalances
            // 
            dgvBalances.AllowUserToAddRows = false;
            dgvBalances.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dgvBalances.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dgvBalances.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvBalances.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { Account, Column1, Column2, Column3, Column5, Column4 });
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            dgvBalances.DefaultCellStyle = dataGridViewCellStyle2;
            dgvBalances.Dock = System.Windows.Forms.DockStyle.Fill;
            dgvBalances.Location = new System.Drawing.Point(0, 193);
            dgvBalances.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            dgvBalances.Name = "dgvBalances";
            dgvBalances.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dgvBalances.Size = new System.Drawing.Size(1052, 242);
            dgvBalances.TabIndex = 9;
            dgvBalances.CellFormatting += dgvBalances_CellFormatting;
            dgvBalances.CellMouseClick += dgvBalances_CellMouseClick;
            dgvBalances.CellPainting += dgvBalances_CellPainting;
            dgvBalances.CurrentCellDirtyStateChanged += dgvBalances_CurrentCellDirtyStateChanged;
            dgvBalances.SelectionChanged += dgvBalances_SelectionChanged;
            // 
            // Account
            // 
            Account.DataPropertyName = "AccountName";
            Account.HeaderText = "Account";
            Account.Name = "Account";
            Account.ReadOnly = true;
            Account.ToolTipText = "The account in which the balance is stored";
            Account.Width = 150;
            // 
            // Column1
            // 
            Column1.DataPropertyName = "Name";
            Column1.HeaderText = "Coin Name";
            Column1.Name = "Column1";
            Column1.ReadOnly = true;
            Column1.ToolTipText = "The coin's actual name";
            Column1.Width = 150;
            // 
            // Column2
            // 
            Column2.DataPropertyName = "Symbol";
            Column2.HeaderText = "Symbol";
            Column2.Name = "Column2";
            Column2.ReadOnly = true;
            Column2.ToolTipText = "eg. BTC, ETH, XRP";
            Column2.Visible = false;
            // 
            // Column3
            // 
            Column3.DataPropertyName = "CoinBalance";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle3.Padding = new System.Windows.Forms.Padding(0, 0, 55, 0);
            Column3.DefaultCellStyle = dataGridViewCellStyle3;
            Column3.HeaderText = "Balance";
            Column3.Name = "Column3";
            Column3.ToolTipText = "The amount of coins you are holding";
            Column3.Width = 125;
            // 
            // Column5
            // 
            Column5.DataPropertyName = "Location";
            dataGridViewCellStyle4.Padding = new System.Windows.Forms.Padding(0, 0, 30, 0);
            Column5.DefaultCellStyle = dataGridViewCellStyle4;
            Column5.HeaderText = "Location";
            Column5.Name = "Column5";
            Column5.ToolTipText = "Exchange or wallet name ";
            Column5.Width = 150;
            // 
            // Column4
            // 
            Column4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            Column4.DataPropertyName = "Description";
            dataGridViewCellStyle5.Padding = new System.Windows.Forms.Padding(0, 0, 30, 0);
            Column4.DefaultCellStyle = dataGridViewCellStyle5;
            Column4.HeaderText = "Description";
            Column4.Name = "Column4";
            // 
            // pnlHeaderBar
            // 
            pnlHeaderBar.Controls.Add(ucCustomBalanceAccountPicker);
            pnlHeaderBar.Controls.Add(btnAdd);
            pnlHeaderBar.Controls.Add(btnRemove);
            pnlHeaderBar.Dock = System.Windows.Forms.DockStyle.Top;
            pnlHeaderBar.Location = new System.Drawing.Point(0, 105);
            pnlHeaderBar.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlHeaderBar.Name = "pnlHeaderBar";
            pnlHeaderBar.Size = new System.Drawing.Size(1052, 50);
            pnlHeaderBar.TabIndex = 25;
            // 
            // ucCustomBalanceAccountPicker
            // 
            ucCustomBalanceAccountPicker.Dock = System.Windows.Forms.DockStyle.Fill;
            ucCustomBalanceAccountPicker.Location = new System.Drawing.Point(0, 0);
            ucCustomBalanceAccountPicker.Margin = new System.Windows.Forms.Padding(0);
            ucCustomBalanceAccountPicker.Name = "ucCustomBalanceAccountPicker";
            ucCustomBalanceAccountPicker.Padding = new System.Windows.Forms.Padding(23, 0, 0, 0);
            ucCustomBalanceAccountPicker.SelectedValue = null;
            ucCustomBalanceAccountPicker.Size = new System.Drawing.Size(675, 50);
            ucCustomBalanceAccountPicker.TabIndex = 24;
            ucCustomBalanceAccountPicker.SelectedIndexChanged += ucCustomBalanceAccountPicker1_SelectedIndexChanged;
            // 
            // btnAdd
            // 
            btnAdd.Dock = System.Windows.Forms.DockStyle.Right;
            btnAdd.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            btnAdd.FlatAppearance.BorderSize = 0;
            btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnAdd.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            btnAdd.FontStyle = System.Drawing.FontStyle.Regular;
            btnAdd.Image = (System.Drawing.Image)resources.GetObject("btnAdd.Image");
            btnAdd.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnAdd.ImageDisabled = (System.Drawing.Image)resources.GetObject("btnAdd.ImageDisabled");
            btnAdd.Location = new System.Drawing.Point(675, 0);
            btnAdd.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnAdd.Name = "btnAdd";
            btnAdd.Padding = new System.Windows.Forms.Padding(18, 0, 18, 0);
            btnAdd.ShowBorder = true;
            btnAdd.Size = new System.Drawing.Size(169, 50);
            btnAdd.Style = Theming.ThemeStyleOption.StyleOptionTwo;
            btnAdd.TabIndex = 16;
            btnAdd.Text = "Add Balance";
            btnAdd.UseVisualStyleBackColor = true;
            btnAdd.Click += btnAdd_Click;
            // 
            // btnRemove
            // 
            btnRemove.Dock = System.Windows.Forms.DockStyle.Right;
            btnRemove.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            btnRemove.FlatAppearance.BorderSize = 0;
            btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnRemove.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            btnRemove.FontStyle = System.Drawing.FontStyle.Regular;
            btnRemove.Image = (System.Drawing.Image)resources.GetObject("btnRemove.Image");
            btnRemove.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnRemove.ImageDisabled = (System.Drawing.Image)resources.GetObject("btnRemove.ImageDisabled");
            btnRemove.Location = new System.Drawing.Point(844, 0);
            btnRemove.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnRemove.Name = "btnRemove";
            btnRemove.Padding = new System.Windows.Forms.Padding(18, 0, 18, 0);
            btnRemove.ShowBorder = true;
            btnRemove.Size = new System.Drawing.Size(208, 50);
            btnRemove.Style = Theming.ThemeStyleOption.StyleOptionTwo;
            btnRemove.TabIndex = 17;
            btnRemove.Text = "Remove Selected";
            btnRemove.UseVisualStyleBackColor = true;
            btnRemove.Click += btnRemove_Click;
            // 
            // pnlFooter
            // 
            pnlFooter.Controls.Add(ucFormFooter);
            pnlFooter.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlFooter.Location = new System.Drawing.Point(0, 1);
            pnlFooter.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlFooter.Name = "pnlFooter";
            pnlFooter.Size = new System.Drawing.Size(1052, 53);
            pnlFooter.TabIndex = 27;
            // 
            // ucFormFooter
            // 
            ucFormFooter.AcceptButtonEnabled = true;
            ucFormFooter.AcceptButtonText = "Save";
            ucFormFooter.BackColor = System.Drawing.Color.White;
            ucFormFooter.CancelButtonEnabled = true;
            ucFormFooter.CancelButtonText = "Cancel";
            ucFormFooter.Dock = System.Windows.Forms.DockStyle.Right;
            ucFormFooter.Location = new System.Drawing.Point(709, 0);
            ucFormFooter.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            ucFormFooter.Name = "ucFormFooter";
            ucFormFooter.Padding = new System.Windows.Forms.Padding(1, 0, 0, 0);
            ucFormFooter.ShowSideBorders = true;
            ucFormFooter.ShowTopBorder = false;
            ucFormFooter.Size = new System.Drawing.Size(343, 53);
            ucFormFooter.TabIndex = 26;
            ucFormFooter.Accept += btnSave_Click;
            ucFormFooter.Cancel += btnCancel_Click;
            // 
            // pnlFooterBorder
            // 
            pnlFooterBorder.BackColor = System.Drawing.Color.Gray;
            pnlFooterBorder.Controls.Add(pnlFooter);
            pnlFooterBorder.Dock = System.Windows.Forms.DockStyle.Bottom;
            pnlFooterBorder.Location = new System.Drawing.Point(0, 435);
            pnlFooterBorder.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlFooterBorder.Name = "pnlFooterBorder";
            pnlFooterBorder.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            pnlFooterBorder.Size = new System.Drawing.Size(1052, 54);
            pnlFooterBorder.TabIndex = 28;
            // 
            // pnlError
            // 
            pnlError.Controls.Add(btnOpenKeyManager);
            pnlError.Controls.Add(lblError);
            pnlError.Dock = System.Windows.Forms.DockStyle.Top;
            pnlError.Location = new System.Drawing.Point(0, 63);
            pnlError.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlError.Name = "pnlError";
            pnlError.Padding = new System.Windows.Forms.Padding(23, 0, 0, 0);
            pnlError.Size = new System.Drawing.Size(1052, 42);
            pnlError.TabIndex = 29;
            pnlError.Visible = false;
            // 
            // btnOpenKeyManager
            // 
            btnOpenKeyManager.Dock = System.Windows.Forms.DockStyle.Left;
            btnOpenKeyManager.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            btnOpenKeyManager.FlatAppearance.BorderSize = 0;
            btnOpenKeyManager.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnOpenKeyManager.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            btnOpenKeyManager.FontStyle = System.Drawing.FontStyle.Regular;
            btnOpenKeyManager.Image = null;
            btnOpenKeyManager.ImageDisabled = null;
            btnOpenKeyManager.Location = new System.Drawing.Point(419, 0);
            btnOpenKeyManager.Margin = new System.Windows.Forms.Padding(0);
            btnOpenKeyManager.Name = "btnOpenKeyManager";
            btnOpenKeyManager.ShowBorder = true;
            btnOpenKeyManager.Size = new System.Drawing.Size(144, 42);
            btnOpenKeyManager.Style = Theming.ThemeStyleOption.StyleOptionTwo;
            btnOpenKeyManager.TabIndex = 23;
            btnOpenKeyManager.Text = "Open Key Manager";
            btnOpenKeyManager.UseVisualStyleBackColor = true;
            btnOpenKeyManager.Click += btnOpenKeyManager_Click;
            // 
            // lblError
            // 
            lblError.AutoSize = true;
            lblError.Dock = System.Windows.Forms.DockStyle.Left;
            lblError.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblError.HideInPrivacyMode = false;
            lblError.LabelType = CustomControls.swLabel.Type.Error;
            lblError.Location = new System.Drawing.Point(23, 0);
            lblError.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblError.Name = "lblError";
            lblError.Padding = new System.Windows.Forms.Padding(0, 9, 0, 0);
            lblError.PrivacyModeReplacementText = "***";
            lblError.Size = new System.Drawing.Size(396, 24);
            lblError.TabIndex = 21;
            lblError.Text = "Custom balances are stored in your key file. Please load or create a key file";
            lblError.WidgetLabelFontSize = 15F;
            // 
            // lblInstructions
            // 
            lblInstructions.Dock = System.Windows.Forms.DockStyle.Top;
            lblInstructions.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblInstructions.HideInPrivacyMode = false;
            lblInstructions.LabelType = CustomControls.swLabel.Type.PlainText;
            lblInstructions.Location = new System.Drawing.Point(0, 155);
            lblInstructions.Margin = new System.Windows.Forms.Padding(0);
            lblInstructions.Name = "lblInstructions";
            lblInstructions.Padding = new System.Windows.Forms.Padding(23, 0, 0, 0);
            lblInstructions.PrivacyModeReplacementText = "***";
            lblInstructions.Size = new System.Drawing.Size(1052, 38);
            lblInstructions.TabIndex = 13;
            lblInstructions.Text = "Please enter your coin balances on other exchange or wallets not caterred for by Sandwich at the moment.";
            lblInstructions.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblInstructions.WidgetLabelFontSize = 15F;
            // 
            // lblTitle
            // 
            lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
            lblTitle.Font = new System.Drawing.Font("Segoe UI", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lblTitle.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblTitle.HideInPrivacyMode = false;
            lblTitle.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblTitle.LabelType = CustomControls.swLabel.Type.Title;
            lblTitle.Location = new System.Drawing.Point(0, 0);
            lblTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblTitle.Name = "lblTitle";
            lblTitle.Padding = new System.Windows.Forms.Padding(18, 0, 0, 0);
            lblTitle.PrivacyModeReplacementText = "***";
            lblTitle.Size = new System.Drawing.Size(1052, 63);
            lblTitle.TabIndex = 22;
            lblTitle.Text = "Custom Balances";
            lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblTitle.WidgetLabelFontSize = 15F;
            // 
            // frmCustomBalance
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(1052, 489);
            Controls.Add(dgvBalances);
            Controls.Add(pnlFooterBorder);
            Controls.Add(lblInstructions);
            Controls.Add(pnlHeaderBar);
            Controls.Add(pnlError);
            Controls.Add(lblTitle);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmCustomBalance";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Sandwich - Custom Balances";
            FormClosing += frmCustomBalance_FormClosing;
            Load += frmCustomBalance_Load;
            ((System.ComponentModel.ISupportInitialize)dgvBalances).EndInit();
            pnlHeaderBar.ResumeLayout(false);
            pnlFooter.ResumeLayout(false);
            pnlFooterBorder.ResumeLayout(false);
            pnlError.ResumeLayout(false);
            pnlError.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.DataGridView dgvBalances;
        private CustomControls.swLabel lblInstructions;
        private CustomControls.swButton btnAdd;
        private CustomControls.swButton btnRemove;
        private CustomControls.swLabel lblError;
        private CustomControls.swLabel lblTitle;
        private CustomControls.swButton btnOpenKeyManager;
        private ucCustomBalanceAccountPicker ucCustomBalanceAccountPicker;
        private System.Windows.Forms.Panel pnlHeaderBar;
        private CustomControls.swFormFooter ucFormFooter;
        private System.Windows.Forms.Panel pnlFooter;
        private System.Windows.Forms.Panel pnlFooterBorder;
        private System.Windows.Forms.Panel pnlError;
        private System.Windows.Forms.DataGridViewTextBoxColumn Account;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column5;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column4;
    }
}
