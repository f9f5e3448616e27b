using Sandwich.Theming;


namespace Sandwich.SupportTools.ApiKeys.Forms
{
    partial class frmApiKeyManager
    {
        
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmApiKeyManager));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            ssNumKeys = new System.Windows.Forms.StatusStrip();
            statNumKeys = new System.Windows.Forms.ToolStripStatusLabel();
            toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            statSelectedKeys = new System.Windows.Forms.ToolStripStatusLabel();
            btnHiddenClose = new System.Windows.Forms.Button();
            pnlKeyManagerMessage = new System.Windows.Forms.Panel();
            pnlPassword = new System.Windows.Forms.Panel();
            btnPassword = new Sandwich.CustomControls.swButton();
            txtPassword = new Sandwich.CustomControls.swTextBox();
            pnlFileError = new System.Windows.Forms.Panel();
            label7 = new System.Windows.Forms.Label();
            label5 = new System.Windows.Forms.Label();
            label6 = new System.Windows.Forms.Label();
            pnlFileEmpty = new System.Windows.Forms.Panel();
            llblNoKeysYet = new Sandwich.CustomControls.swLinkLabel();
            label2 = new System.Windows.Forms.Label();
            pnlTabSelection = new System.Windows.Forms.Panel();
            panel26 = new System.Windows.Forms.Panel();
            btnManageKeys = new System.Windows.Forms.Button();
            panel27 = new System.Windows.Forms.Panel();
            btnManageFile = new System.Windows.Forms.Button();
            pnlFileMenu = new System.Windows.Forms.Panel();
            btnFileMenuExport = new System.Windows.Forms.Button();
            btnFileMenuImport = new System.Windows.Forms.Button();
            panel2 = new System.Windows.Forms.Panel();
            btnLockToPC = new System.Windows.Forms.Button();
            btnRemovePassword = new System.Windows.Forms.Button();
            btnFilePassword = new System.Windows.Forms.Button();
            panel3 = new System.Windows.Forms.Panel();
            btnCloseFile = new System.Windows.Forms.Button();
            panel6 = new System.Windows.Forms.Panel();
            btnBack = new System.Windows.Forms.Button();
            btnSaveAs = new System.Windows.Forms.Button();
            btnOpen = new System.Windows.Forms.Button();
            btnNew = new System.Windows.Forms.Button();
            panel16 = new System.Windows.Forms.Panel();
            btnInfo = new System.Windows.Forms.Button();
            pnlFile = new System.Windows.Forms.Panel();
            pnlImport = new System.Windows.Forms.Panel();
            panel24 = new System.Windows.Forms.Panel();
            dgvImport = new System.Windows.Forms.DataGridView();
            dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            lblImportFileName = new Sandwich.CustomControls.swLabel();
            panel23 = new System.Windows.Forms.Panel();
            btnImportSelected = new Sandwich.CustomControls.swButton();
            panel18 = new System.Windows.Forms.Panel();
            btnImportBrowse = new System.Windows.Forms.Button();
            pnlSepImport = new System.Windows.Forms.Panel();
            lblImportTitle = new System.Windows.Forms.Label();
            pnlNoKeyFile = new System.Windows.Forms.Panel();
            label28 = new System.Windows.Forms.Label();
            picNoKeyFile = new System.Windows.Forms.PictureBox();
            label25 = new System.Windows.Forms.Label();
            label29 = new System.Windows.Forms.Label();
            pnlOpen = new System.Windows.Forms.Panel();
            panel1 = new System.Windows.Forms.Panel();
            dgvOpenRecent = new System.Windows.Forms.DataGridView();
            FileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            DateModified = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ucCustomLabel1 = new Sandwich.CustomControls.swLabel();
            panel8 = new System.Windows.Forms.Panel();
            btnOpenSelectedFile = new Sandwich.CustomControls.swButton();
            panel13 = new System.Windows.Forms.Panel();
            btnOpenBrowse = new System.Windows.Forms.Button();
            pnlSepOpen = new System.Windows.Forms.Panel();
            label27 = new System.Windows.Forms.Label();
            pnlExport = new System.Windows.Forms.Panel();
            panel22 = new System.Windows.Forms.Panel();
            dgvExport = new System.Windows.Forms.DataGridView();
            dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            lblFileType = new Sandwich.CustomControls.swLabel();
            panel21 = new System.Windows.Forms.Panel();
            btnExport = new Sandwich.CustomControls.swButton();
            panel12 = new System.Windows.Forms.Panel();
            pnlExportPassword = new System.Windows.Forms.Panel();
            label20 = new System.Windows.Forms.Label();
            label22 = new System.Windows.Forms.Label();
            label23 = new System.Windows.Forms.Label();
            txtExportPwd2 = new System.Windows.Forms.TextBox();
            txtExportPwd = new System.Windows.Forms.TextBox();
            panel14 = new System.Windows.Forms.Panel();
            rbtnKeys = new System.Windows.Forms.RadioButton();
            rbtnJson = new System.Windows.Forms.RadioButton();
            pnlSepExport = new System.Windows.Forms.Panel();
            label24 = new System.Windows.Forms.Label();
            pnlInfo = new System.Windows.Forms.Panel();
            pnlRelatedDates = new System.Windows.Forms.Panel();
            lblCreated = new System.Windows.Forms.Label();
            lblLastModified = new System.Windows.Forms.Label();
            label15 = new System.Windows.Forms.Label();
            label16 = new System.Windows.Forms.Label();
            panel11 = new System.Windows.Forms.Panel();
            label14 = new System.Windows.Forms.Label();
            pnlSecurity = new System.Windows.Forms.Panel();
            llblLockToPC = new Sandwich.CustomControls.swLinkLabel();
            llblPassword = new Sandwich.CustomControls.swLinkLabel();
            picInfoLockToPC = new System.Windows.Forms.PictureBox();
            picInfoPassword = new System.Windows.Forms.PictureBox();
            lblEncrypted = new System.Windows.Forms.Label();
            label21 = new System.Windows.Forms.Label();
            lblLockedToPC = new System.Windows.Forms.Label();
            lblPasswordProtected = new System.Windows.Forms.Label();
            label17 = new System.Windows.Forms.Label();
            label18 = new System.Windows.Forms.Label();
            panel10 = new System.Windows.Forms.Panel();
            label19 = new System.Windows.Forms.Label();
            pnlProperties = new System.Windows.Forms.Panel();
            lblFileLocation = new System.Windows.Forms.Label();
            lblTotalKeys = new System.Windows.Forms.Label();
            lblSize = new System.Windows.Forms.Label();
            lblFileName = new System.Windows.Forms.Label();
            label13 = new System.Windows.Forms.Label();
            label12 = new System.Windows.Forms.Label();
            label11 = new System.Windows.Forms.Label();
            label10 = new System.Windows.Forms.Label();
            panel9 = new System.Windows.Forms.Panel();
            label9 = new System.Windows.Forms.Label();
            label8 = new System.Windows.Forms.Label();
            ttipPasswordInfo = new System.Windows.Forms.ToolTip(components);
            ttipLockToPCInfo = new System.Windows.Forms.ToolTip(components);
            lblTitle = new Sandwich.CustomControls.swLabel();
            ucApiKeyTable1 = new Controls.ucApiKeyTable();
            pnlKeys = new System.Windows.Forms.Panel();
            ssNumKeys.SuspendLayout();
            pnlKeyManagerMessage.SuspendLayout();
            pnlPassword.SuspendLayout();
            pnlFileError.SuspendLayout();
            pnlFileEmpty.SuspendLayout();
            pnlTabSelection.SuspendLayout();
            panel26.SuspendLayout();
            panel27.SuspendLayout();
            pnlFileMenu.SuspendLayout();
            pnlFile.SuspendLayout();
            pnlImport.SuspendLayout();
            panel24.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvImport).BeginInit();
            panel23.SuspendLayout();
            panel18.SuspendLayout();
            pnlNoKeyFile.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)picNoKeyFile).BeginInit();
            pnlOpen.SuspendLayout();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvOpenRecent).BeginInit();
            panel8.SuspendLayout();
            panel13.SuspendLayout();
            pnlExport.SuspendLayout();
            panel22.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvExport).BeginInit();
            panel21.SuspendLayout();
            panel12.SuspendLayout();
            pnlExportPassword.SuspendLayout();
            panel14.SuspendLayout();
            pnlInfo.SuspendLayout();
            pnlRelatedDates.SuspendLayout();
            panel11.SuspendLayout();
            pnlSecurity.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)picInfoLockToPC).BeginInit();
            ((System.ComponentModel.ISupportInitialize)picInfoPassword).BeginInit();
            panel10.SuspendLayout();
            pnlProperties.SuspendLayout();
            panel9.SuspendLayout();
            pnlKeys.SuspendLayout();
            SuspendLayout();
            // 
            // ssNumKeys
            // 
            ssNumKeys.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { statNumKeys, toolStripStatusLabel1, statSelectedKeys });
            ssNumKeys.Location = new System.Drawing.Point(0, 780);
            ssNumKeys.Name = "ssNumKeys";
            ssNumKeys.Padding = new System.Windows.Forms.Padding(1, 0, 16, 0);
            ssNumKeys.Size = new System.Drawing.Size(1826, 22);
            ssNumKeys.TabIndex = 10;
            ssNumKeys.Text = "statusStrip1";
            // 
            // statNumKeys
            // 
            statNumKeys.BackColor = System.Drawing.Color.Transparent;
            statNumKeys.Name = "statNumKeys";
            statNumKeys.RightToLeft = System.Windows.Forms.RightToLeft.No;
            statNumKeys.Size = new System.Drawing.Size(95, 17);
            statNumKeys.Text = "Number of Keys:";
            // 
            // toolStripStatusLabel1
            // 
            toolStripStatusLabel1.BackColor = System.Drawing.Color.Transparent;
            toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            toolStripStatusLabel1.Size = new System.Drawing.Size(64, 17);
            toolStripStatusLabel1.Text = "                   ";
            // 
            // statSelectedKeys
            // 
            statSelectedKeys.BackColor = System.Drawing.Color.Transparent;
            statSelectedKeys.Name = "statSelectedKeys";
            statSelectedKeys.RightToLeft = System.Windows.Forms.RightToLeft.No;
            statSelectedKeys.Size = new System.Drawing.Size(81, 17);
            statSelectedKeys.Text = "Selected Keys:";
            statSelectedKeys.Visible = false;
            // 
            // btnHiddenClose
            // 
            btnHiddenClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnHiddenClose.FlatAppearance.BorderColor = System.Drawing.Color.White;
            btnHiddenClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnHiddenClose.Location = new System.Drawing.Point(186, 12);
            btnHiddenClose.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnHiddenClose.Name = "btnHiddenClose";
            btnHiddenClose.Size = new System.Drawing.Size(125, 20);
            btnHiddenClose.TabIndex = 11;
            btnHiddenClose.Text = "hidden close";
            btnHiddenClose.UseVisualStyleBackColor = true;
            btnHiddenClose.Click += btnHiddenClose_Click;
            // 
            // pnlKeyManagerMessage
            // 
            pnlKeyManagerMessage.Controls.Add(pnlPassword);
            pnlKeyManagerMessage.Controls.Add(pnlFileError);
            pnlKeyManagerMessage.Controls.Add(pnlFileEmpty);
            pnlKeyManagerMessage.Location = new System.Drawing.Point(19, 105);
            pnlKeyManagerMessage.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlKeyManagerMessage.Name = "pnlKeyManagerMessage";
            pnlKeyManagerMessage.Padding = new System.Windows.Forms.Padding(1);
            pnlKeyManagerMessage.Size = new System.Drawing.Size(351, 382);
            pnlKeyManagerMessage.TabIndex = 116;
            pnlKeyManagerMessage.Visible = false;
            // 
            // pnlPassword
            //
            pnlPassword.BackColor = System.Drawing.Color.WhiteSmoke;
            pnlPassword.Controls.Add(btnPassword);
            pnlPassword.Controls.Add(txtPassword);
            pnlPassword.Location = new System.Drawing.Point(4, 255);
            pnlPassword.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlPassword.Name = "pnlPassword";
            pnlPassword.Size = new System.Drawing.Size(337, 113);
            pnlPassword.TabIndex = 112;
            // 
            // btnPassword
            //
            btnPassword.BackColor = System.Drawing.Color.FromArgb(19, 54, 59);
            btnPassword.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            btnPassword.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnPassword.Font = new System.Drawing.Font("Segoe UI", 9F);
            btnPassword.FontStyle = System.Drawing.FontStyle.Regular;
            btnPassword.Image = null;
            btnPassword.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            btnPassword.ImageDisabled = null;
            btnPassword.Location = new System.Drawing.Point(230, 72);
            btnPassword.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnPassword.Name = "btnPassword";
            btnPassword.ShowBorder = true;
            btnPassword.Size = new System.Drawing.Size(91, 27);
            btnPassword.Style = ThemeStyleOption.StyleOptionTwo;
            btnPassword.TabIndex = 72;
            btnPassword.Text = "OK";
            btnPassword.UseVisualStyleBackColor = false;
            btnPassword.Click += btnPassword_Click;
            // 
            // txtPassword
            //
            txtPassword.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
            txtPassword.Icon = "🔒";
            txtPassword.IsError = false;
            txtPassword.Location = new System.Drawing.Point(16, 14);
            txtPassword.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            txtPassword.MultiLine = false;
            txtPassword.Name = "txtPassword";
            txtPassword.Padding = new System.Windows.Forms.Padding(31, 19, 7, 3);
            txtPassword.PlaceHolderText = "API Keys Password";
            txtPassword.ReadOnly = false;
            txtPassword.ScrollBars = System.Windows.Forms.ScrollBars.None;
            txtPassword.ShowFocusColor = true;
            txtPassword.ShowIcon = true;
            txtPassword.ShowPlaceHolderText = true;
            txtPassword.ShowTextAbove = true;
            txtPassword.ShowTextWhenDisabled = true;
            txtPassword.Size = new System.Drawing.Size(305, 38);
            txtPassword.TabIndex = 71;
            txtPassword.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            txtPassword.UsePasswordChar = true;
            // 
            // pnlFileError
            //
            pnlFileError.BackColor = System.Drawing.Color.WhiteSmoke;
            pnlFileError.Controls.Add(label7);
            pnlFileError.Controls.Add(label5);
            pnlFileError.Controls.Add(label6);
            pnlFileError.Location = new System.Drawing.Point(4, 3);
            pnlFileError.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlFileError.Name = "pnlFileError";
            pnlFileError.Size = new System.Drawing.Size(337, 120);
            pnlFileError.TabIndex = 116;
            // 
            // label7
            //
            label7.AutoSize = true;
            label7.Font = new System.Drawing.Font("Segoe UI", 9F);
            label7.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label7.Location = new System.Drawing.Point(16, 78);
            label7.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(217, 15);
            label7.TabIndex = 114;
            label7.Text = "Consider opening or creating a new file.";
            // 
            // label5
            //
            label5.AutoSize = true;
            label5.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            label5.ForeColor = System.Drawing.Color.Firebrick;
            label5.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            label5.Location = new System.Drawing.Point(16, 14);
            label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(103, 15);
            label5.TabIndex = 113;
            label5.Text = "Error Loading File";
            label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label6
            //
            label6.AutoSize = true;
            label6.Font = new System.Drawing.Font("Segoe UI", 9F);
            label6.ForeColor = System.Drawing.Color.Firebrick;
            label6.Location = new System.Drawing.Point(16, 44);
            label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(241, 15);
            label6.TabIndex = 64;
            label6.Text = "The file is invalid or tied to another machine.\r\n";
            // 
            // pnlFileEmpty
            //
            pnlFileEmpty.BackColor = System.Drawing.Color.WhiteSmoke;
            pnlFileEmpty.Controls.Add(llblNoKeysYet);
            pnlFileEmpty.Controls.Add(label2);
            pnlFileEmpty.Location = new System.Drawing.Point(4, 129);
            pnlFileEmpty.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlFileEmpty.Name = "pnlFileEmpty";
            pnlFileEmpty.Size = new System.Drawing.Size(337, 120);
            pnlFileEmpty.TabIndex = 115;
            // 
            // llblNoKeysYet
            //
            llblNoKeysYet.AutoSize = true;
            llblNoKeysYet.DisabledLinkColor = System.Drawing.Color.DimGray;
            llblNoKeysYet.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            llblNoKeysYet.HideInPrivacyMode = false;
            llblNoKeysYet.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            llblNoKeysYet.LinkArea = new System.Windows.Forms.LinkArea(21, 7);
            llblNoKeysYet.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            llblNoKeysYet.Location = new System.Drawing.Point(16, 48);
            llblNoKeysYet.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            llblNoKeysYet.Name = "llblNoKeysYet";
            llblNoKeysYet.PrivacyModeReplacementText = "***";
            llblNoKeysYet.Size = new System.Drawing.Size(155, 21);
            llblNoKeysYet.TabIndex = 114;
            llblNoKeysYet.TabStop = true;
            llblNoKeysYet.Text = "To get started click Add Key";
            llblNoKeysYet.UseCompatibleTextRendering = true;
            llblNoKeysYet.LinkClicked += llblNoKeysYet_LinkClicked;
            // 
            // label2
            //
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            label2.ForeColor = System.Drawing.Color.FromArgb(44, 75, 133);
            label2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            label2.Location = new System.Drawing.Point(16, 14);
            label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(77, 15);
            label2.TabIndex = 113;
            label2.Text = "No Keys Yet!";
            label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlTabSelection
            //
            pnlTabSelection.BackColor = System.Drawing.Color.WhiteSmoke;
            pnlTabSelection.Controls.Add(panel26);
            pnlTabSelection.Controls.Add(panel27);
            pnlTabSelection.Dock = System.Windows.Forms.DockStyle.Top;
            pnlTabSelection.Location = new System.Drawing.Point(0, 58);
            pnlTabSelection.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlTabSelection.Name = "pnlTabSelection";
            pnlTabSelection.Padding = new System.Windows.Forms.Padding(18, 6, 0, 0);
            pnlTabSelection.Size = new System.Drawing.Size(1826, 32);
            pnlTabSelection.TabIndex = 1;
            // 
            // panel26
            //
            panel26.Controls.Add(btnManageKeys);
            panel26.Dock = System.Windows.Forms.DockStyle.Left;
            panel26.Location = new System.Drawing.Point(106, 6);
            panel26.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel26.Name = "panel26";
            panel26.Size = new System.Drawing.Size(88, 26);
            panel26.TabIndex = 5;
            // 
            // btnManageKeys
            //
            btnManageKeys.Dock = System.Windows.Forms.DockStyle.Fill;
            btnManageKeys.FlatAppearance.BorderSize = 0;
            btnManageKeys.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnManageKeys.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            btnManageKeys.ForeColor = System.Drawing.Color.Black;
            btnManageKeys.Location = new System.Drawing.Point(0, 0);
            btnManageKeys.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnManageKeys.Name = "btnManageKeys";
            btnManageKeys.Size = new System.Drawing.Size(88, 26);
            btnManageKeys.TabIndex = 1;
            btnManageKeys.Text = "API Keys";
            btnManageKeys.UseVisualStyleBackColor = false;
            btnManageKeys.Click += btnManageKeys_Click;
            // 
            // panel27
            //
            panel27.Controls.Add(btnManageFile);
            panel27.Dock = System.Windows.Forms.DockStyle.Left;
            panel27.Location = new System.Drawing.Point(18, 6);
            panel27.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel27.Name = "panel27";
            panel27.Size = new System.Drawing.Size(88, 26);
            panel27.TabIndex = 122;
            // 
            // btnManageFile
            //
            btnManageFile.Dock = System.Windows.Forms.DockStyle.Fill;
            btnManageFile.FlatAppearance.BorderSize = 0;
            btnManageFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnManageFile.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            btnManageFile.ForeColor = System.Drawing.Color.Black;
            btnManageFile.Location = new System.Drawing.Point(0, 0);
            btnManageFile.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnManageFile.Name = "btnManageFile";
            btnManageFile.Size = new System.Drawing.Size(88, 26);
            btnManageFile.TabIndex = 3;
            btnManageFile.Text = "Key File";
            btnManageFile.UseVisualStyleBackColor = false;
            btnManageFile.Click += btnManageFile_Click;
            // 
            // pnlFileMenu
            //
            pnlFileMenu.AutoScroll = true;
            pnlFileMenu.BackColor = System.Drawing.Color.FromArgb(41, 57, 85);
            pnlFileMenu.Controls.Add(btnFileMenuExport);
            pnlFileMenu.Controls.Add(btnFileMenuImport);
            pnlFileMenu.Controls.Add(panel2);
            pnlFileMenu.Controls.Add(btnLockToPC);
            pnlFileMenu.Controls.Add(btnRemovePassword);
            pnlFileMenu.Controls.Add(btnFilePassword);
            pnlFileMenu.Controls.Add(panel3);
            pnlFileMenu.Controls.Add(btnCloseFile);
            pnlFileMenu.Controls.Add(panel6);
            pnlFileMenu.Controls.Add(btnBack);
            pnlFileMenu.Controls.Add(btnSaveAs);
            pnlFileMenu.Controls.Add(btnOpen);
            pnlFileMenu.Controls.Add(btnNew);
            pnlFileMenu.Controls.Add(panel16);
            pnlFileMenu.Controls.Add(btnInfo);
            pnlFileMenu.Dock = System.Windows.Forms.DockStyle.Left;
            pnlFileMenu.Font = new System.Drawing.Font("Segoe UI", 9F);
            pnlFileMenu.Location = new System.Drawing.Point(0, 0);
            pnlFileMenu.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlFileMenu.Name = "pnlFileMenu";
            pnlFileMenu.Size = new System.Drawing.Size(192, 522);
            pnlFileMenu.TabIndex = 120;
            // 
            // btnFileMenuExport
            //
            btnFileMenuExport.BackColor = System.Drawing.Color.Transparent;
            btnFileMenuExport.Dock = System.Windows.Forms.DockStyle.Top;
            btnFileMenuExport.FlatAppearance.BorderSize = 0;
            btnFileMenuExport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnFileMenuExport.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            btnFileMenuExport.ForeColor = System.Drawing.Color.White;
            btnFileMenuExport.Location = new System.Drawing.Point(0, 345);
            btnFileMenuExport.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnFileMenuExport.Name = "btnFileMenuExport";
            btnFileMenuExport.Padding = new System.Windows.Forms.Padding(41, 0, 0, 0);
            btnFileMenuExport.Size = new System.Drawing.Size(192, 35);
            btnFileMenuExport.TabIndex = 9;
            btnFileMenuExport.Tag = "pnlExport";
            btnFileMenuExport.Text = "Export API Keys";
            btnFileMenuExport.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnFileMenuExport.UseVisualStyleBackColor = false;
            btnFileMenuExport.Click += btnFileMenuExport_Click;
            // 
            // btnFileMenuImport
            //
            btnFileMenuImport.BackColor = System.Drawing.Color.Transparent;
            btnFileMenuImport.Dock = System.Windows.Forms.DockStyle.Top;
            btnFileMenuImport.FlatAppearance.BorderSize = 0;
            btnFileMenuImport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnFileMenuImport.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            btnFileMenuImport.ForeColor = System.Drawing.Color.White;
            btnFileMenuImport.Location = new System.Drawing.Point(0, 310);
            btnFileMenuImport.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnFileMenuImport.Name = "btnFileMenuImport";
            btnFileMenuImport.Padding = new System.Windows.Forms.Padding(41, 0, 0, 0);
            btnFileMenuImport.Size = new System.Drawing.Size(192, 35);
            btnFileMenuImport.TabIndex = 8;
            btnFileMenuImport.Tag = "pnlImport";
            btnFileMenuImport.Text = "Import API Keys";
            btnFileMenuImport.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnFileMenuImport.UseVisualStyleBackColor = false;
            btnFileMenuImport.Click += btnFileMenuImport_Click;
            // 
            // panel2
            //
            panel2.Dock = System.Windows.Forms.DockStyle.Top;
            panel2.Location = new System.Drawing.Point(0, 300);
            panel2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel2.Name = "panel2";
            panel2.Padding = new System.Windows.Forms.Padding(18, 5, 18, 5);
            panel2.Size = new System.Drawing.Size(192, 10);
            panel2.TabIndex = 13;
            panel2.Paint += pnlSep_Paint;
            // 
            // btnLockToPC
            //
            btnLockToPC.BackColor = System.Drawing.Color.Transparent;
            btnLockToPC.Dock = System.Windows.Forms.DockStyle.Top;
            btnLockToPC.FlatAppearance.BorderSize = 0;
            btnLockToPC.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnLockToPC.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            btnLockToPC.ForeColor = System.Drawing.Color.White;
            btnLockToPC.Location = new System.Drawing.Point(0, 265);
            btnLockToPC.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnLockToPC.Name = "btnLockToPC";
            btnLockToPC.Padding = new System.Windows.Forms.Padding(41, 0, 0, 0);
            btnLockToPC.Size = new System.Drawing.Size(192, 35);
            btnLockToPC.TabIndex = 7;
            btnLockToPC.Text = "Lock to PC";
            btnLockToPC.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnLockToPC.UseVisualStyleBackColor = false;
            btnLockToPC.Click += btnLockToPC_Click;
            // 
            // btnRemovePassword
            //
            btnRemovePassword.BackColor = System.Drawing.Color.Transparent;
            btnRemovePassword.Dock = System.Windows.Forms.DockStyle.Top;
            btnRemovePassword.FlatAppearance.BorderSize = 0;
            btnRemovePassword.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnRemovePassword.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            btnRemovePassword.ForeColor = System.Drawing.Color.White;
            btnRemovePassword.Location = new System.Drawing.Point(0, 230);
            btnRemovePassword.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnRemovePassword.Name = "btnRemovePassword";
            btnRemovePassword.Padding = new System.Windows.Forms.Padding(41, 0, 0, 0);
            btnRemovePassword.Size = new System.Drawing.Size(192, 35);
            btnRemovePassword.TabIndex = 15;
            btnRemovePassword.Text = "Remove Password";
            btnRemovePassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnRemovePassword.UseVisualStyleBackColor = false;
            btnRemovePassword.Visible = false;
            btnRemovePassword.Click += btnRemovePassword_Click;
            // 
            // btnFilePassword
            //
            btnFilePassword.BackColor = System.Drawing.Color.Transparent;
            btnFilePassword.Dock = System.Windows.Forms.DockStyle.Top;
            btnFilePassword.FlatAppearance.BorderSize = 0;
            btnFilePassword.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnFilePassword.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            btnFilePassword.ForeColor = System.Drawing.Color.White;
            btnFilePassword.Location = new System.Drawing.Point(0, 195);
            btnFilePassword.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnFilePassword.Name = "btnFilePassword";
            btnFilePassword.Padding = new System.Windows.Forms.Padding(41, 0, 0, 0);
            btnFilePassword.Size = new System.Drawing.Size(192, 35);
            btnFilePassword.TabIndex = 6;
            btnFilePassword.Text = "Password";
            btnFilePassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnFilePassword.UseVisualStyleBackColor = false;
            btnFilePassword.Click += btnFilePassword_Click;
            // 
            // panel3
            //
            panel3.Dock = System.Windows.Forms.DockStyle.Top;
            panel3.Location = new System.Drawing.Point(0, 185);
            panel3.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel3.Name = "panel3";
            panel3.Padding = new System.Windows.Forms.Padding(18, 5, 18, 5);
            panel3.Size = new System.Drawing.Size(192, 10);
            panel3.TabIndex = 12;
            panel3.Paint += pnlSep_Paint;
            // 
            // btnCloseFile
            //
            btnCloseFile.BackColor = System.Drawing.Color.Transparent;
            btnCloseFile.Dock = System.Windows.Forms.DockStyle.Top;
            btnCloseFile.FlatAppearance.BorderSize = 0;
            btnCloseFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnCloseFile.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            btnCloseFile.ForeColor = System.Drawing.Color.White;
            btnCloseFile.Location = new System.Drawing.Point(0, 150);
            btnCloseFile.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnCloseFile.Name = "btnCloseFile";
            btnCloseFile.Padding = new System.Windows.Forms.Padding(41, 0, 0, 0);
            btnCloseFile.Size = new System.Drawing.Size(192, 35);
            btnCloseFile.TabIndex = 18;
            btnCloseFile.Text = "Close";
            btnCloseFile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnCloseFile.UseVisualStyleBackColor = false;
            btnCloseFile.Click += btnCloseFile_Click;
            // 
            // panel6
            //
            panel6.Dock = System.Windows.Forms.DockStyle.Bottom;
            panel6.Location = new System.Drawing.Point(0, 477);
            panel6.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel6.Name = "panel6";
            panel6.Padding = new System.Windows.Forms.Padding(18, 5, 18, 5);
            panel6.Size = new System.Drawing.Size(192, 10);
            panel6.TabIndex = 14;
            panel6.Paint += pnlSep_Paint;
            // 
            // btnBack
            //
            btnBack.BackColor = System.Drawing.Color.Transparent;
            btnBack.Dock = System.Windows.Forms.DockStyle.Bottom;
            btnBack.FlatAppearance.BorderSize = 0;
            btnBack.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnBack.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            btnBack.ForeColor = System.Drawing.Color.White;
            btnBack.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnBack.Location = new System.Drawing.Point(0, 487);
            btnBack.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnBack.Name = "btnBack";
            btnBack.Padding = new System.Windows.Forms.Padding(41, 0, 0, 0);
            btnBack.Size = new System.Drawing.Size(192, 35);
            btnBack.TabIndex = 10;
            btnBack.Text = "Back";
            btnBack.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnBack.UseVisualStyleBackColor = false;
            btnBack.Click += btnBack_Click;
            // 
            // btnSaveAs
            //
            btnSaveAs.BackColor = System.Drawing.Color.Transparent;
            btnSaveAs.Dock = System.Windows.Forms.DockStyle.Top;
            btnSaveAs.FlatAppearance.BorderSize = 0;
            btnSaveAs.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnSaveAs.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            btnSaveAs.ForeColor = System.Drawing.Color.White;
            btnSaveAs.Location = new System.Drawing.Point(0, 115);
            btnSaveAs.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnSaveAs.Name = "btnSaveAs";
            btnSaveAs.Padding = new System.Windows.Forms.Padding(41, 0, 0, 0);
            btnSaveAs.Size = new System.Drawing.Size(192, 35);
            btnSaveAs.TabIndex = 5;
            btnSaveAs.Text = "Save As";
            btnSaveAs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnSaveAs.UseVisualStyleBackColor = false;
            btnSaveAs.Click += btnSaveAs_Click;
            // 
            // btnOpen
            //
            btnOpen.BackColor = System.Drawing.Color.Transparent;
            btnOpen.Dock = System.Windows.Forms.DockStyle.Top;
            btnOpen.FlatAppearance.BorderSize = 0;
            btnOpen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnOpen.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            btnOpen.ForeColor = System.Drawing.Color.White;
            btnOpen.Location = new System.Drawing.Point(0, 80);
            btnOpen.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnOpen.Name = "btnOpen";
            btnOpen.Padding = new System.Windows.Forms.Padding(41, 0, 0, 0);
            btnOpen.Size = new System.Drawing.Size(192, 35);
            btnOpen.TabIndex = 4;
            btnOpen.Tag = "pnlOpen";
            btnOpen.Text = "Open";
            btnOpen.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnOpen.UseVisualStyleBackColor = false;
            btnOpen.Click += btnOpen_Click;
            // 
            // btnNew
            //
            btnNew.BackColor = System.Drawing.Color.Transparent;
            btnNew.Dock = System.Windows.Forms.DockStyle.Top;
            btnNew.FlatAppearance.BorderSize = 0;
            btnNew.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnNew.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            btnNew.ForeColor = System.Drawing.Color.White;
            btnNew.Location = new System.Drawing.Point(0, 45);
            btnNew.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnNew.Name = "btnNew";
            btnNew.Padding = new System.Windows.Forms.Padding(41, 0, 0, 0);
            btnNew.Size = new System.Drawing.Size(192, 35);
            btnNew.TabIndex = 3;
            btnNew.Text = "New";
            btnNew.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnNew.UseVisualStyleBackColor = false;
            btnNew.Click += btnNewFile_Click;
            // 
            // panel16
            //
            panel16.Dock = System.Windows.Forms.DockStyle.Top;
            panel16.Location = new System.Drawing.Point(0, 35);
            panel16.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel16.Name = "panel16";
            panel16.Padding = new System.Windows.Forms.Padding(18, 5, 18, 5);
            panel16.Size = new System.Drawing.Size(192, 10);
            panel16.TabIndex = 17;
            panel16.Paint += pnlSep_Paint;
            // 
            // btnInfo
            //
            btnInfo.BackColor = System.Drawing.Color.Transparent;
            btnInfo.Dock = System.Windows.Forms.DockStyle.Top;
            btnInfo.FlatAppearance.BorderSize = 0;
            btnInfo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnInfo.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            btnInfo.ForeColor = System.Drawing.Color.White;
            btnInfo.Location = new System.Drawing.Point(0, 0);
            btnInfo.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnInfo.Name = "btnInfo";
            btnInfo.Padding = new System.Windows.Forms.Padding(41, 0, 0, 0);
            btnInfo.Size = new System.Drawing.Size(192, 35);
            btnInfo.TabIndex = 16;
            btnInfo.Tag = "pnlInfo";
            btnInfo.Text = "Info";
            btnInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnInfo.UseVisualStyleBackColor = false;
            btnInfo.Click += btnInfo_Click;
            // 
            // pnlFile
            //
            pnlFile.Controls.Add(pnlImport);
            pnlFile.Controls.Add(pnlNoKeyFile);
            pnlFile.Controls.Add(pnlOpen);
            pnlFile.Controls.Add(pnlExport);
            pnlFile.Controls.Add(pnlInfo);
            pnlFile.Controls.Add(pnlFileMenu);
            pnlFile.Location = new System.Drawing.Point(13, 108);
            pnlFile.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlFile.Name = "pnlFile";
            pnlFile.Size = new System.Drawing.Size(766, 522);
            pnlFile.TabIndex = 117;
            pnlFile.Visible = false;
            // 
            // pnlImport
            //
            pnlImport.BackColor = System.Drawing.Color.WhiteSmoke;
            pnlImport.Controls.Add(panel24);
            pnlImport.Controls.Add(panel23);
            pnlImport.Controls.Add(panel18);
            pnlImport.Controls.Add(lblImportTitle);
            pnlImport.Location = new System.Drawing.Point(566, 3);
            pnlImport.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlImport.Name = "pnlImport";
            pnlImport.Size = new System.Drawing.Size(178, 67);
            pnlImport.TabIndex = 124;
            pnlImport.Visible = false;
            // 
            // panel24
            //
            panel24.Controls.Add(dgvImport);
            panel24.Controls.Add(lblImportFileName);
            panel24.Dock = System.Windows.Forms.DockStyle.Fill;
            panel24.Location = new System.Drawing.Point(267, 60);
            panel24.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel24.Name = "panel24";
            panel24.Padding = new System.Windows.Forms.Padding(35, 0, 35, 0);
            panel24.Size = new System.Drawing.Size(0, 0);
            panel24.TabIndex = 122;
            // 
            // dgvImport
            //
            dgvImport.AllowUserToAddRows = false;
            dgvImport.AllowUserToDeleteRows = false;
            dgvImport.AllowUserToResizeRows = false;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(235, 239, 245);
            dgvImport.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle2;
            dgvImport.BackgroundColor = System.Drawing.Color.White;
            dgvImport.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            dgvImport.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Segoe UI", 9F);
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.Black;
            dgvImport.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            dgvImport.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvImport.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { dataGridViewTextBoxColumn3, dataGridViewTextBoxColumn5, Column2, dataGridViewTextBoxColumn6 });
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Segoe UI", 9F);
            dataGridViewCellStyle4.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            dgvImport.DefaultCellStyle = dataGridViewCellStyle4;
            dgvImport.Dock = System.Windows.Forms.DockStyle.Fill;
            dgvImport.EnableHeadersVisualStyles = false;
            dgvImport.GridColor = System.Drawing.Color.LightGray;
            dgvImport.Location = new System.Drawing.Point(35, 33);
            dgvImport.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            dgvImport.Name = "dgvImport";
            dgvImport.RowHeadersVisible = false;
            dgvImport.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dgvImport.Size = new System.Drawing.Size(0, 0);
            dgvImport.TabIndex = 74;
            dgvImport.CellFormatting += dgvImport_CellFormatting;
            dgvImport.CellPainting += dgvImport_CellPainting;
            // 
            // dataGridViewTextBoxColumn3
            //
            dataGridViewTextBoxColumn3.DataPropertyName = "ExchangeName";
            dataGridViewTextBoxColumn3.HeaderText = "Exchange";
            dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            dataGridViewTextBoxColumn3.Width = 81;
            // 
            // dataGridViewTextBoxColumn5
            //
            dataGridViewTextBoxColumn5.DataPropertyName = "Site";
            dataGridViewTextBoxColumn5.HeaderText = "Site";
            dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            dataGridViewTextBoxColumn5.Width = 40;
            // 
            // Column2
            //
            Column2.DataPropertyName = "Exist";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            Column2.DefaultCellStyle = dataGridViewCellStyle5;
            Column2.HeaderText = "Exist";
            Column2.Name = "Column2";
            Column2.ReadOnly = true;
            Column2.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            Column2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            Column2.ToolTipText = "Checked if the key already exist in the current file";
            Column2.Width = 40;
            // 
            // dataGridViewTextBoxColumn6
            //
            dataGridViewTextBoxColumn6.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewTextBoxColumn6.DataPropertyName = "AccountName";
            dataGridViewTextBoxColumn6.HeaderText = "Account Name";
            dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            dataGridViewTextBoxColumn6.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // lblImportFileName
            //
            lblImportFileName.Dock = System.Windows.Forms.DockStyle.Top;
            lblImportFileName.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblImportFileName.HideInPrivacyMode = false;
            lblImportFileName.LabelType = Sandwich.CustomControls.swLabel.Type.Heading;
            lblImportFileName.Location = new System.Drawing.Point(35, 0);
            lblImportFileName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblImportFileName.Name = "lblImportFileName";
            lblImportFileName.PrivacyModeReplacementText = "***";
            lblImportFileName.Size = new System.Drawing.Size(0, 33);
            lblImportFileName.TabIndex = 75;
            lblImportFileName.Text = "Select Keys";
            lblImportFileName.WidgetLabelFontSize = 15F;
            // 
            // panel23
            //
            panel23.Controls.Add(btnImportSelected);
            panel23.Dock = System.Windows.Forms.DockStyle.Bottom;
            panel23.Location = new System.Drawing.Point(267, 21);
            panel23.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel23.Name = "panel23";
            panel23.Padding = new System.Windows.Forms.Padding(0, 6, 35, 6);
            panel23.Size = new System.Drawing.Size(0, 46);
            panel23.TabIndex = 121;
            // 
            // btnImportSelected
            //
            btnImportSelected.BackColor = System.Drawing.Color.FromArgb(19, 54, 59);
            btnImportSelected.Dock = System.Windows.Forms.DockStyle.Right;
            btnImportSelected.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            btnImportSelected.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnImportSelected.Font = new System.Drawing.Font("Segoe UI", 9F);
            btnImportSelected.FontStyle = System.Drawing.FontStyle.Regular;
            btnImportSelected.Image = null;
            btnImportSelected.ImageDisabled = null;
            btnImportSelected.Location = new System.Drawing.Point(-161, 6);
            btnImportSelected.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnImportSelected.Name = "btnImportSelected";
            btnImportSelected.ShowBorder = true;
            btnImportSelected.Size = new System.Drawing.Size(126, 34);
            btnImportSelected.Style = ThemeStyleOption.StyleOptionTwo;
            btnImportSelected.TabIndex = 0;
            btnImportSelected.Text = "Import Selected";
            btnImportSelected.UseVisualStyleBackColor = false;
            btnImportSelected.Click += btnImportSelected_Click;
            // 
            // panel18
            //
            panel18.Controls.Add(btnImportBrowse);
            panel18.Controls.Add(pnlSepImport);
            panel18.Dock = System.Windows.Forms.DockStyle.Left;
            panel18.Location = new System.Drawing.Point(0, 60);
            panel18.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel18.Name = "panel18";
            panel18.Padding = new System.Windows.Forms.Padding(35, 23, 0, 23);
            panel18.Size = new System.Drawing.Size(267, 7);
            panel18.TabIndex = 2;
            // 
            // btnImportBrowse
            //
            btnImportBrowse.BackColor = System.Drawing.Color.Transparent;
            btnImportBrowse.Dock = System.Windows.Forms.DockStyle.Top;
            btnImportBrowse.FlatAppearance.BorderSize = 0;
            btnImportBrowse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnImportBrowse.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            btnImportBrowse.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            btnImportBrowse.Image = (System.Drawing.Image)resources.GetObject("btnImportBrowse.Image");
            btnImportBrowse.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnImportBrowse.Location = new System.Drawing.Point(35, 23);
            btnImportBrowse.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnImportBrowse.Name = "btnImportBrowse";
            btnImportBrowse.Size = new System.Drawing.Size(231, 46);
            btnImportBrowse.TabIndex = 4;
            btnImportBrowse.Text = "    Browse";
            btnImportBrowse.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnImportBrowse.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            btnImportBrowse.UseVisualStyleBackColor = false;
            btnImportBrowse.Click += btnImportBrowse_Click;
            // 
            // pnlSepImport
            //
            pnlSepImport.Dock = System.Windows.Forms.DockStyle.Right;
            pnlSepImport.Location = new System.Drawing.Point(266, 23);
            pnlSepImport.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlSepImport.Name = "pnlSepImport";
            pnlSepImport.Size = new System.Drawing.Size(1, 0);
            pnlSepImport.TabIndex = 1;
            // 
            // lblImportTitle
            //
            lblImportTitle.Dock = System.Windows.Forms.DockStyle.Top;
            lblImportTitle.Font = new System.Drawing.Font("Segoe UI", 20F);
            lblImportTitle.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblImportTitle.Location = new System.Drawing.Point(0, 0);
            lblImportTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblImportTitle.Name = "lblImportTitle";
            lblImportTitle.Padding = new System.Windows.Forms.Padding(35, 12, 0, 0);
            lblImportTitle.Size = new System.Drawing.Size(178, 60);
            lblImportTitle.TabIndex = 1;
            lblImportTitle.Text = "Import Keys";
            // 
            // pnlNoKeyFile
            //
            pnlNoKeyFile.AutoScroll = true;
            pnlNoKeyFile.AutoSize = true;
            pnlNoKeyFile.BackColor = System.Drawing.Color.WhiteSmoke;
            pnlNoKeyFile.Controls.Add(label28);
            pnlNoKeyFile.Controls.Add(picNoKeyFile);
            pnlNoKeyFile.Controls.Add(label25);
            pnlNoKeyFile.Controls.Add(label29);
            pnlNoKeyFile.Font = new System.Drawing.Font("Segoe UI", 9F);
            pnlNoKeyFile.Location = new System.Drawing.Point(394, 5);
            pnlNoKeyFile.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlNoKeyFile.Name = "pnlNoKeyFile";
            pnlNoKeyFile.Padding = new System.Windows.Forms.Padding(24, 0, 0, 0);
            pnlNoKeyFile.Size = new System.Drawing.Size(164, 463);
            pnlNoKeyFile.TabIndex = 127;
            // 
            // label28
            //
            label28.Dock = System.Windows.Forms.DockStyle.Fill;
            label28.Font = new System.Drawing.Font("Segoe UI", 11.25F);
            label28.ForeColor = System.Drawing.Color.Black;
            label28.Location = new System.Drawing.Point(24, 411);
            label28.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label28.Name = "label28";
            label28.Padding = new System.Windows.Forms.Padding(50, 0, 0, 0);
            label28.Size = new System.Drawing.Size(140, 52);
            label28.TabIndex = 1;
            label28.Text = resources.GetString("label28.Text");
            // 
            // picNoKeyFile
            //
            picNoKeyFile.Dock = System.Windows.Forms.DockStyle.Top;
            picNoKeyFile.Image = (System.Drawing.Image)resources.GetObject("picNoKeyFile.Image");
            picNoKeyFile.Location = new System.Drawing.Point(24, 203);
            picNoKeyFile.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            picNoKeyFile.Name = "picNoKeyFile";
            picNoKeyFile.Padding = new System.Windows.Forms.Padding(300, 40, 0, 40);
            picNoKeyFile.Size = new System.Drawing.Size(140, 208);
            picNoKeyFile.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            picNoKeyFile.TabIndex = 2;
            picNoKeyFile.TabStop = false;
            // 
            // label25
            //
            label25.Dock = System.Windows.Forms.DockStyle.Top;
            label25.Font = new System.Drawing.Font("Segoe UI", 11.25F);
            label25.ForeColor = System.Drawing.Color.Black;
            label25.Location = new System.Drawing.Point(24, 103);
            label25.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label25.Name = "label25";
            label25.Padding = new System.Windows.Forms.Padding(50, 0, 0, 0);
            label25.Size = new System.Drawing.Size(140, 100);
            label25.TabIndex = 3;
            label25.Text = resources.GetString("label25.Text");
            // 
            // label29
            //
            label29.Dock = System.Windows.Forms.DockStyle.Top;
            label29.Font = new System.Drawing.Font("Segoe UI", 20F);
            label29.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label29.Location = new System.Drawing.Point(24, 0);
            label29.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label29.Name = "label29";
            label29.Padding = new System.Windows.Forms.Padding(0, 12, 0, 0);
            label29.Size = new System.Drawing.Size(140, 103);
            label29.TabIndex = 0;
            label29.Text = "No API Key File";
            // 
            // pnlOpen
            //
            pnlOpen.BackColor = System.Drawing.Color.WhiteSmoke;
            pnlOpen.Controls.Add(panel1);
            pnlOpen.Controls.Add(panel8);
            pnlOpen.Controls.Add(panel13);
            pnlOpen.Controls.Add(label27);
            pnlOpen.Location = new System.Drawing.Point(566, 330);
            pnlOpen.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlOpen.Name = "pnlOpen";
            pnlOpen.Padding = new System.Windows.Forms.Padding(0, 0, 35, 0);
            pnlOpen.Size = new System.Drawing.Size(110, 120);
            pnlOpen.TabIndex = 126;
            pnlOpen.Visible = false;
            // 
            // panel1
            //
            panel1.Controls.Add(dgvOpenRecent);
            panel1.Controls.Add(ucCustomLabel1);
            panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(267, 60);
            panel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel1.Name = "panel1";
            panel1.Padding = new System.Windows.Forms.Padding(35, 0, 0, 0);
            panel1.Size = new System.Drawing.Size(0, 14);
            panel1.TabIndex = 76;
            // 
            // dgvOpenRecent
            //
            dgvOpenRecent.AllowUserToAddRows = false;
            dgvOpenRecent.AllowUserToDeleteRows = false;
            dgvOpenRecent.BackgroundColor = System.Drawing.Color.White;
            dgvOpenRecent.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            dgvOpenRecent.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            dgvOpenRecent.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Segoe UI", 9F);
            dataGridViewCellStyle6.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            dgvOpenRecent.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle6;
            dgvOpenRecent.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvOpenRecent.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { FileName, DateModified });
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle8.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle8.Font = new System.Drawing.Font("Segoe UI", 9F);
            dataGridViewCellStyle8.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle8.SelectionBackColor = System.Drawing.Color.AliceBlue;
            dataGridViewCellStyle8.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            dgvOpenRecent.DefaultCellStyle = dataGridViewCellStyle8;
            dgvOpenRecent.Dock = System.Windows.Forms.DockStyle.Fill;
            dgvOpenRecent.EnableHeadersVisualStyles = false;
            dgvOpenRecent.GridColor = System.Drawing.Color.Silver;
            dgvOpenRecent.Location = new System.Drawing.Point(35, 32);
            dgvOpenRecent.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            dgvOpenRecent.MultiSelect = false;
            dgvOpenRecent.Name = "dgvOpenRecent";
            dgvOpenRecent.ReadOnly = true;
            dgvOpenRecent.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dgvOpenRecent.RowHeadersVisible = false;
            dgvOpenRecent.RowTemplate.Height = 50;
            dgvOpenRecent.RowTemplate.ReadOnly = true;
            dgvOpenRecent.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            dgvOpenRecent.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dgvOpenRecent.Size = new System.Drawing.Size(0, 0);
            dgvOpenRecent.TabIndex = 76;
            dgvOpenRecent.CellDoubleClick += dgvOpenRecent_CellContentDoubleClick;
            // 
            // FileName
            //
            FileName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            FileName.DataPropertyName = "Combined";
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            FileName.DefaultCellStyle = dataGridViewCellStyle1;
            FileName.HeaderText = "Name";
            FileName.MinimumWidth = 150;
            FileName.Name = "FileName";
            FileName.ReadOnly = true;
            // 
            // DateModified
            //
            DateModified.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            DateModified.DataPropertyName = "DateModified";
            DateModified.HeaderText = "Date Modified";
            DateModified.MinimumWidth = 100;
            DateModified.Name = "DateModified";
            DateModified.ReadOnly = true;
            DateModified.Width = 106;
            // 
            // ucCustomLabel1
            //
            ucCustomLabel1.Dock = System.Windows.Forms.DockStyle.Top;
            ucCustomLabel1.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            ucCustomLabel1.HideInPrivacyMode = false;
            ucCustomLabel1.LabelType = Sandwich.CustomControls.swLabel.Type.Heading;
            ucCustomLabel1.Location = new System.Drawing.Point(35, 0);
            ucCustomLabel1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            ucCustomLabel1.Name = "ucCustomLabel1";
            ucCustomLabel1.PrivacyModeReplacementText = "***";
            ucCustomLabel1.Size = new System.Drawing.Size(0, 32);
            ucCustomLabel1.TabIndex = 77;
            ucCustomLabel1.Text = "Recent Files";
            ucCustomLabel1.WidgetLabelFontSize = 15F;
            // 
            // panel8
            //
            panel8.Controls.Add(btnOpenSelectedFile);
            panel8.Dock = System.Windows.Forms.DockStyle.Bottom;
            panel8.Location = new System.Drawing.Point(267, 74);
            panel8.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel8.Name = "panel8";
            panel8.Padding = new System.Windows.Forms.Padding(0, 6, 0, 6);
            panel8.Size = new System.Drawing.Size(0, 46);
            panel8.TabIndex = 75;
            // 
            // btnOpenSelectedFile
            //
            btnOpenSelectedFile.BackColor = System.Drawing.Color.FromArgb(19, 54, 59);
            btnOpenSelectedFile.Dock = System.Windows.Forms.DockStyle.Right;
            btnOpenSelectedFile.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            btnOpenSelectedFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnOpenSelectedFile.Font = new System.Drawing.Font("Segoe UI", 9F);
            btnOpenSelectedFile.FontStyle = System.Drawing.FontStyle.Regular;
            btnOpenSelectedFile.Image = null;
            btnOpenSelectedFile.ImageDisabled = null;
            btnOpenSelectedFile.Location = new System.Drawing.Point(-117, 6);
            btnOpenSelectedFile.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnOpenSelectedFile.Name = "btnOpenSelectedFile";
            btnOpenSelectedFile.ShowBorder = true;
            btnOpenSelectedFile.Size = new System.Drawing.Size(117, 34);
            btnOpenSelectedFile.Style = ThemeStyleOption.StyleOptionTwo;
            btnOpenSelectedFile.TabIndex = 0;
            btnOpenSelectedFile.Text = "Open";
            btnOpenSelectedFile.UseVisualStyleBackColor = false;
            btnOpenSelectedFile.Click += btnOpenSelectedFile_Click;
            // 
            // panel13
            //
            panel13.Controls.Add(btnOpenBrowse);
            panel13.Controls.Add(pnlSepOpen);
            panel13.Dock = System.Windows.Forms.DockStyle.Left;
            panel13.Location = new System.Drawing.Point(0, 60);
            panel13.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel13.Name = "panel13";
            panel13.Padding = new System.Windows.Forms.Padding(35, 23, 0, 23);
            panel13.Size = new System.Drawing.Size(267, 60);
            panel13.TabIndex = 2;
            // 
            // btnOpenBrowse
            //
            btnOpenBrowse.BackColor = System.Drawing.Color.Transparent;
            btnOpenBrowse.Dock = System.Windows.Forms.DockStyle.Top;
            btnOpenBrowse.FlatAppearance.BorderSize = 0;
            btnOpenBrowse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnOpenBrowse.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            btnOpenBrowse.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            btnOpenBrowse.Image = (System.Drawing.Image)resources.GetObject("btnOpenBrowse.Image");
            btnOpenBrowse.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnOpenBrowse.Location = new System.Drawing.Point(35, 23);
            btnOpenBrowse.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnOpenBrowse.Name = "btnOpenBrowse";
            btnOpenBrowse.Size = new System.Drawing.Size(231, 46);
            btnOpenBrowse.TabIndex = 5;
            btnOpenBrowse.Text = "    Browse";
            btnOpenBrowse.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnOpenBrowse.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            btnOpenBrowse.UseVisualStyleBackColor = false;
            btnOpenBrowse.Click += btnOpenBrowse_Click;
            // 
            // pnlSepOpen
            //
            pnlSepOpen.Dock = System.Windows.Forms.DockStyle.Right;
            pnlSepOpen.Location = new System.Drawing.Point(266, 23);
            pnlSepOpen.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlSepOpen.Name = "pnlSepOpen";
            pnlSepOpen.Size = new System.Drawing.Size(1, 14);
            pnlSepOpen.TabIndex = 1;
            // 
            // label27
            //
            label27.Dock = System.Windows.Forms.DockStyle.Top;
            label27.Font = new System.Drawing.Font("Segoe UI", 20F);
            label27.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label27.Location = new System.Drawing.Point(0, 0);
            label27.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label27.Name = "label27";
            label27.Padding = new System.Windows.Forms.Padding(35, 12, 0, 0);
            label27.Size = new System.Drawing.Size(75, 60);
            label27.TabIndex = 1;
            label27.Text = "Open";
            // 
            // pnlExport
            //
            pnlExport.BackColor = System.Drawing.Color.WhiteSmoke;
            pnlExport.Controls.Add(panel22);
            pnlExport.Controls.Add(panel21);
            pnlExport.Controls.Add(panel12);
            pnlExport.Controls.Add(label24);
            pnlExport.Location = new System.Drawing.Point(566, 76);
            pnlExport.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlExport.Name = "pnlExport";
            pnlExport.Size = new System.Drawing.Size(178, 248);
            pnlExport.TabIndex = 122;
            pnlExport.Visible = false;
            // 
            // panel22
            //
            panel22.Controls.Add(dgvExport);
            panel22.Controls.Add(lblFileType);
            panel22.Dock = System.Windows.Forms.DockStyle.Fill;
            panel22.Location = new System.Drawing.Point(267, 60);
            panel22.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel22.Name = "panel22";
            panel22.Padding = new System.Windows.Forms.Padding(35, 0, 35, 0);
            panel22.Size = new System.Drawing.Size(0, 142);
            panel22.TabIndex = 121;
            // 
            // dgvExport
            //
            dgvExport.AllowUserToAddRows = false;
            dgvExport.AllowUserToDeleteRows = false;
            dgvExport.AllowUserToResizeRows = false;
            dataGridViewCellStyle9.BackColor = System.Drawing.Color.FromArgb(235, 239, 245);
            dgvExport.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle9;
            dgvExport.BackgroundColor = System.Drawing.Color.White;
            dgvExport.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            dgvExport.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle10.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle10.Font = new System.Drawing.Font("Segoe UI", 9F);
            dataGridViewCellStyle10.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle10.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle10.SelectionForeColor = System.Drawing.Color.Black;
            dgvExport.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle10;
            dgvExport.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvExport.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { dataGridViewTextBoxColumn1, dataGridViewTextBoxColumn2, dataGridViewTextBoxColumn4 });
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle7.Font = new System.Drawing.Font("Segoe UI", 9F);
            dataGridViewCellStyle7.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            dgvExport.DefaultCellStyle = dataGridViewCellStyle7;
            dgvExport.Dock = System.Windows.Forms.DockStyle.Fill;
            dgvExport.EnableHeadersVisualStyles = false;
            dgvExport.GridColor = System.Drawing.Color.LightGray;
            dgvExport.Location = new System.Drawing.Point(35, 32);
            dgvExport.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            dgvExport.Name = "dgvExport";
            dgvExport.RowHeadersVisible = false;
            dgvExport.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dgvExport.Size = new System.Drawing.Size(0, 110);
            dgvExport.TabIndex = 75;
            // 
            // dataGridViewTextBoxColumn1
            //
            dataGridViewTextBoxColumn1.DataPropertyName = "ExchangeName";
            dataGridViewTextBoxColumn1.HeaderText = "Exchange";
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            //
            dataGridViewTextBoxColumn2.DataPropertyName = "Site";
            dataGridViewTextBoxColumn2.HeaderText = "Site";
            dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            dataGridViewTextBoxColumn2.ReadOnly = true;
            dataGridViewTextBoxColumn2.Width = 75;
            // 
            // dataGridViewTextBoxColumn4
            //
            dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewTextBoxColumn4.DataPropertyName = "AccountName";
            dataGridViewTextBoxColumn4.HeaderText = "Account Name";
            dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            dataGridViewTextBoxColumn4.ReadOnly = true;
            dataGridViewTextBoxColumn4.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // lblFileType
            //
            lblFileType.Dock = System.Windows.Forms.DockStyle.Top;
            lblFileType.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblFileType.HideInPrivacyMode = false;
            lblFileType.LabelType = Sandwich.CustomControls.swLabel.Type.Heading;
            lblFileType.Location = new System.Drawing.Point(35, 0);
            lblFileType.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblFileType.Name = "lblFileType";
            lblFileType.PrivacyModeReplacementText = "***";
            lblFileType.Size = new System.Drawing.Size(0, 32);
            lblFileType.TabIndex = 78;
            lblFileType.Text = "Create a JSON File";
            lblFileType.WidgetLabelFontSize = 15F;
            // 
            // panel21
            //
            panel21.Controls.Add(btnExport);
            panel21.Dock = System.Windows.Forms.DockStyle.Bottom;
            panel21.Location = new System.Drawing.Point(267, 202);
            panel21.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel21.Name = "panel21";
            panel21.Padding = new System.Windows.Forms.Padding(0, 6, 35, 6);
            panel21.Size = new System.Drawing.Size(0, 46);
            panel21.TabIndex = 120;
            // 
            // btnExport
            //
            btnExport.BackColor = System.Drawing.Color.FromArgb(19, 54, 59);
            btnExport.Dock = System.Windows.Forms.DockStyle.Right;
            btnExport.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            btnExport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnExport.Font = new System.Drawing.Font("Segoe UI", 9F);
            btnExport.FontStyle = System.Drawing.FontStyle.Regular;
            btnExport.Image = null;
            btnExport.ImageDisabled = null;
            btnExport.Location = new System.Drawing.Point(-201, 6);
            btnExport.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnExport.Name = "btnExport";
            btnExport.ShowBorder = true;
            btnExport.Size = new System.Drawing.Size(166, 34);
            btnExport.Style = ThemeStyleOption.StyleOptionTwo;
            btnExport.TabIndex = 1;
            btnExport.Text = "Export Selected (.json)";
            btnExport.UseVisualStyleBackColor = false;
            btnExport.Click += btnExport_Click;
            // 
            // panel12
            //
            panel12.Controls.Add(pnlExportPassword);
            panel12.Controls.Add(panel14);
            panel12.Controls.Add(pnlSepExport);
            panel12.Dock = System.Windows.Forms.DockStyle.Left;
            panel12.Location = new System.Drawing.Point(0, 60);
            panel12.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel12.Name = "panel12";
            panel12.Padding = new System.Windows.Forms.Padding(0, 23, 0, 23);
            panel12.Size = new System.Drawing.Size(267, 188);
            panel12.TabIndex = 2;
            // 
            // pnlExportPassword
            //
            pnlExportPassword.Controls.Add(label20);
            pnlExportPassword.Controls.Add(label22);
            pnlExportPassword.Controls.Add(label23);
            pnlExportPassword.Controls.Add(txtExportPwd2);
            pnlExportPassword.Controls.Add(txtExportPwd);
            pnlExportPassword.Dock = System.Windows.Forms.DockStyle.Top;
            pnlExportPassword.Enabled = false;
            pnlExportPassword.Location = new System.Drawing.Point(0, 135);
            pnlExportPassword.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlExportPassword.Name = "pnlExportPassword";
            pnlExportPassword.Size = new System.Drawing.Size(266, 224);
            pnlExportPassword.TabIndex = 72;
            // 
            // label20
            //
            label20.AutoSize = true;
            label20.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            label20.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label20.Location = new System.Drawing.Point(31, 12);
            label20.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label20.Name = "label20";
            label20.Size = new System.Drawing.Size(142, 15);
            label20.TabIndex = 50;
            label20.Text = "Add password? (optional)";
            // 
            // label22
            //
            label22.AutoSize = true;
            label22.Font = new System.Drawing.Font("Segoe UI", 9F);
            label22.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label22.Location = new System.Drawing.Point(31, 96);
            label22.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label22.Name = "label22";
            label22.Size = new System.Drawing.Size(54, 15);
            label22.TabIndex = 54;
            label22.Text = "Confirm:";
            // 
            // label23
            //
            label23.AutoSize = true;
            label23.Font = new System.Drawing.Font("Segoe UI", 9F);
            label23.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label23.Location = new System.Drawing.Point(31, 43);
            label23.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label23.Name = "label23";
            label23.Size = new System.Drawing.Size(60, 15);
            label23.TabIndex = 51;
            label23.Text = "Password:";
            // 
            // txtExportPwd2
            //
            txtExportPwd2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtExportPwd2.Font = new System.Drawing.Font("Segoe UI", 9F);
            txtExportPwd2.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            txtExportPwd2.Location = new System.Drawing.Point(35, 117);
            txtExportPwd2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            txtExportPwd2.Name = "txtExportPwd2";
            txtExportPwd2.Size = new System.Drawing.Size(184, 23);
            txtExportPwd2.TabIndex = 53;
            txtExportPwd2.UseSystemPasswordChar = true;
            // 
            // txtExportPwd
            //
            txtExportPwd.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtExportPwd.Font = new System.Drawing.Font("Segoe UI", 9F);
            txtExportPwd.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            txtExportPwd.Location = new System.Drawing.Point(35, 63);
            txtExportPwd.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            txtExportPwd.Name = "txtExportPwd";
            txtExportPwd.Size = new System.Drawing.Size(184, 23);
            txtExportPwd.TabIndex = 52;
            txtExportPwd.UseSystemPasswordChar = true;
            // 
            // panel14
            //
            panel14.Controls.Add(rbtnKeys);
            panel14.Controls.Add(rbtnJson);
            panel14.Dock = System.Windows.Forms.DockStyle.Top;
            panel14.Location = new System.Drawing.Point(0, 23);
            panel14.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel14.Name = "panel14";
            panel14.Padding = new System.Windows.Forms.Padding(35, 0, 0, 0);
            panel14.Size = new System.Drawing.Size(266, 112);
            panel14.TabIndex = 2;
            // 
            // rbtnKeys
            //
            rbtnKeys.Appearance = System.Windows.Forms.Appearance.Button;
            rbtnKeys.Dock = System.Windows.Forms.DockStyle.Top;
            rbtnKeys.FlatAppearance.BorderSize = 0;
            rbtnKeys.FlatAppearance.CheckedBackColor = System.Drawing.Color.DarkGray;
            rbtnKeys.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            rbtnKeys.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            rbtnKeys.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            rbtnKeys.Location = new System.Drawing.Point(35, 46);
            rbtnKeys.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            rbtnKeys.Name = "rbtnKeys";
            rbtnKeys.Size = new System.Drawing.Size(231, 46);
            rbtnKeys.TabIndex = 123;
            rbtnKeys.TabStop = true;
            rbtnKeys.Text = "Export as Encrypted File (.keys)";
            rbtnKeys.UseVisualStyleBackColor = true;
            rbtnKeys.CheckedChanged += rbtnKeys_CheckedChanged;
            // 
            // rbtnJson
            //
            rbtnJson.Appearance = System.Windows.Forms.Appearance.Button;
            rbtnJson.Dock = System.Windows.Forms.DockStyle.Top;
            rbtnJson.FlatAppearance.BorderSize = 0;
            rbtnJson.FlatAppearance.CheckedBackColor = System.Drawing.Color.DarkGray;
            rbtnJson.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            rbtnJson.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            rbtnJson.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            rbtnJson.Location = new System.Drawing.Point(35, 0);
            rbtnJson.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            rbtnJson.Name = "rbtnJson";
            rbtnJson.Size = new System.Drawing.Size(231, 46);
            rbtnJson.TabIndex = 122;
            rbtnJson.TabStop = true;
            rbtnJson.Text = "Export as JSON (.json)";
            rbtnJson.UseVisualStyleBackColor = true;
            // 
            // pnlSepExport
            //
            pnlSepExport.Dock = System.Windows.Forms.DockStyle.Right;
            pnlSepExport.Location = new System.Drawing.Point(266, 23);
            pnlSepExport.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlSepExport.Name = "pnlSepExport";
            pnlSepExport.Size = new System.Drawing.Size(1, 142);
            pnlSepExport.TabIndex = 1;
            // 
            // label24
            //
            label24.Dock = System.Windows.Forms.DockStyle.Top;
            label24.Font = new System.Drawing.Font("Segoe UI", 20F);
            label24.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label24.Location = new System.Drawing.Point(0, 0);
            label24.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label24.Name = "label24";
            label24.Padding = new System.Windows.Forms.Padding(35, 12, 0, 0);
            label24.Size = new System.Drawing.Size(178, 60);
            label24.TabIndex = 1;
            label24.Text = "Export Keys";
            // 
            // pnlInfo
            //
            pnlInfo.AutoScroll = true;
            pnlInfo.AutoSize = true;
            pnlInfo.BackColor = System.Drawing.Color.WhiteSmoke;
            pnlInfo.Controls.Add(pnlRelatedDates);
            pnlInfo.Controls.Add(panel11);
            pnlInfo.Controls.Add(pnlSecurity);
            pnlInfo.Controls.Add(panel10);
            pnlInfo.Controls.Add(pnlProperties);
            pnlInfo.Controls.Add(panel9);
            pnlInfo.Controls.Add(label8);
            pnlInfo.Font = new System.Drawing.Font("Segoe UI", 9F);
            pnlInfo.Location = new System.Drawing.Point(200, 3);
            pnlInfo.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlInfo.Name = "pnlInfo";
            pnlInfo.Size = new System.Drawing.Size(186, 531);
            pnlInfo.TabIndex = 121;
            // 
            // pnlRelatedDates
            //
            pnlRelatedDates.Controls.Add(lblCreated);
            pnlRelatedDates.Controls.Add(lblLastModified);
            pnlRelatedDates.Controls.Add(label15);
            pnlRelatedDates.Controls.Add(label16);
            pnlRelatedDates.Dock = System.Windows.Forms.DockStyle.Top;
            pnlRelatedDates.Location = new System.Drawing.Point(0, 448);
            pnlRelatedDates.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlRelatedDates.Name = "pnlRelatedDates";
            pnlRelatedDates.Size = new System.Drawing.Size(186, 83);
            pnlRelatedDates.TabIndex = 24;
            // 
            // lblCreated
            //
            lblCreated.AutoSize = true;
            lblCreated.Font = new System.Drawing.Font("Segoe UI", 9F);
            lblCreated.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblCreated.Location = new System.Drawing.Point(234, 55);
            lblCreated.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblCreated.Name = "lblCreated";
            lblCreated.Size = new System.Drawing.Size(12, 15);
            lblCreated.TabIndex = 19;
            lblCreated.Text = "-";
            // 
            // lblLastModified
            //
            lblLastModified.AutoSize = true;
            lblLastModified.Font = new System.Drawing.Font("Segoe UI", 9F);
            lblLastModified.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblLastModified.Location = new System.Drawing.Point(234, 20);
            lblLastModified.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblLastModified.Name = "lblLastModified";
            lblLastModified.Size = new System.Drawing.Size(12, 15);
            lblLastModified.TabIndex = 18;
            lblLastModified.Text = "-";
            // 
            // label15
            //
            label15.AutoSize = true;
            label15.Font = new System.Drawing.Font("Segoe UI", 9F);
            label15.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label15.Location = new System.Drawing.Point(38, 55);
            label15.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label15.Name = "label15";
            label15.Size = new System.Drawing.Size(48, 15);
            label15.TabIndex = 8;
            label15.Text = "Created";
            // 
            // label16
            //
            label16.AutoSize = true;
            label16.Font = new System.Drawing.Font("Segoe UI", 9F);
            label16.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label16.Location = new System.Drawing.Point(40, 20);
            label16.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label16.Name = "label16";
            label16.Size = new System.Drawing.Size(79, 15);
            label16.TabIndex = 7;
            label16.Text = "Last Modified";
            // 
            // panel11
            //
            panel11.Controls.Add(label14);
            panel11.Dock = System.Windows.Forms.DockStyle.Top;
            panel11.Location = new System.Drawing.Point(0, 413);
            panel11.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel11.Name = "panel11";
            panel11.Padding = new System.Windows.Forms.Padding(35, 0, 0, 0);
            panel11.Size = new System.Drawing.Size(186, 35);
            panel11.TabIndex = 27;
            // 
            // label14
            //
            label14.Dock = System.Windows.Forms.DockStyle.Left;
            label14.Font = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Bold);
            label14.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label14.Location = new System.Drawing.Point(35, 0);
            label14.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label14.Name = "label14";
            label14.Size = new System.Drawing.Size(130, 35);
            label14.TabIndex = 6;
            label14.Text = "Related Dates";
            // 
            // pnlSecurity
            //
            pnlSecurity.Controls.Add(llblLockToPC);
            pnlSecurity.Controls.Add(llblPassword);
            pnlSecurity.Controls.Add(picInfoLockToPC);
            pnlSecurity.Controls.Add(picInfoPassword);
            pnlSecurity.Controls.Add(lblEncrypted);
            pnlSecurity.Controls.Add(label21);
            pnlSecurity.Controls.Add(lblLockedToPC);
            pnlSecurity.Controls.Add(lblPasswordProtected);
            pnlSecurity.Controls.Add(label17);
            pnlSecurity.Controls.Add(label18);
            pnlSecurity.Dock = System.Windows.Forms.DockStyle.Top;
            pnlSecurity.Location = new System.Drawing.Point(0, 292);
            pnlSecurity.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlSecurity.Name = "pnlSecurity";
            pnlSecurity.Size = new System.Drawing.Size(186, 121);
            pnlSecurity.TabIndex = 23;
            // 
            // llblLockToPC
            //
            llblLockToPC.AutoSize = true;
            llblLockToPC.DisabledLinkColor = System.Drawing.Color.Gray;
            llblLockToPC.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            llblLockToPC.HideInPrivacyMode = false;
            llblLockToPC.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            llblLockToPC.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            llblLockToPC.Location = new System.Drawing.Point(276, 85);
            llblLockToPC.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            llblLockToPC.Name = "llblLockToPC";
            llblLockToPC.PrivacyModeReplacementText = "***";
            llblLockToPC.Size = new System.Drawing.Size(64, 15);
            llblLockToPC.TabIndex = 38;
            llblLockToPC.TabStop = true;
            llblLockToPC.Text = "Lock to PC";
            llblLockToPC.LinkClicked += llblLockToPC_LinkClicked;
            // 
            // llblPassword
            //
            llblPassword.AutoSize = true;
            llblPassword.DisabledLinkColor = System.Drawing.Color.Gray;
            llblPassword.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            llblPassword.HideInPrivacyMode = false;
            llblPassword.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            llblPassword.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            llblPassword.Location = new System.Drawing.Point(276, 51);
            llblPassword.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            llblPassword.Name = "llblPassword";
            llblPassword.PrivacyModeReplacementText = "***";
            llblPassword.Size = new System.Drawing.Size(57, 15);
            llblPassword.TabIndex = 37;
            llblPassword.TabStop = true;
            llblPassword.Text = "Password";
            llblPassword.LinkClicked += llblPassword_LinkClicked;
            // 
            // picInfoLockToPC
            //
            picInfoLockToPC.Image = (System.Drawing.Image)resources.GetObject("picInfoLockToPC.Image");
            picInfoLockToPC.Location = new System.Drawing.Point(135, 85);
            picInfoLockToPC.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            picInfoLockToPC.Name = "picInfoLockToPC";
            picInfoLockToPC.Size = new System.Drawing.Size(16, 16);
            picInfoLockToPC.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            picInfoLockToPC.TabIndex = 36;
            picInfoLockToPC.TabStop = false;
            // 
            // picInfoPassword
            //
            picInfoPassword.Image = (System.Drawing.Image)resources.GetObject("picInfoPassword.Image");
            picInfoPassword.Location = new System.Drawing.Point(175, 51);
            picInfoPassword.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            picInfoPassword.Name = "picInfoPassword";
            picInfoPassword.Size = new System.Drawing.Size(16, 16);
            picInfoPassword.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            picInfoPassword.TabIndex = 35;
            picInfoPassword.TabStop = false;
            // 
            // lblEncrypted
            //
            lblEncrypted.AutoSize = true;
            lblEncrypted.Font = new System.Drawing.Font("Segoe UI Symbol", 9F);
            lblEncrypted.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblEncrypted.Location = new System.Drawing.Point(233, 15);
            lblEncrypted.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblEncrypted.Name = "lblEncrypted";
            lblEncrypted.Size = new System.Drawing.Size(12, 15);
            lblEncrypted.TabIndex = 21;
            lblEncrypted.Text = "-";
            // 
            // label21
            //
            label21.AutoSize = true;
            label21.Font = new System.Drawing.Font("Segoe UI", 9F);
            label21.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label21.Location = new System.Drawing.Point(38, 15);
            label21.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label21.Name = "label21";
            label21.Size = new System.Drawing.Size(60, 15);
            label21.TabIndex = 20;
            label21.Text = "Encrypted";
            // 
            // lblLockedToPC
            //
            lblLockedToPC.AutoSize = true;
            lblLockedToPC.Font = new System.Drawing.Font("Segoe UI Symbol", 9F);
            lblLockedToPC.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblLockedToPC.Location = new System.Drawing.Point(233, 87);
            lblLockedToPC.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblLockedToPC.Name = "lblLockedToPC";
            lblLockedToPC.Size = new System.Drawing.Size(12, 15);
            lblLockedToPC.TabIndex = 17;
            lblLockedToPC.Text = "-";
            // 
            // lblPasswordProtected
            //
            lblPasswordProtected.AutoSize = true;
            lblPasswordProtected.Font = new System.Drawing.Font("Segoe UI Symbol", 9F);
            lblPasswordProtected.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblPasswordProtected.Location = new System.Drawing.Point(233, 51);
            lblPasswordProtected.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblPasswordProtected.Name = "lblPasswordProtected";
            lblPasswordProtected.Size = new System.Drawing.Size(12, 15);
            lblPasswordProtected.TabIndex = 16;
            lblPasswordProtected.Text = "-";
            // 
            // label17
            //
            label17.AutoSize = true;
            label17.Font = new System.Drawing.Font("Segoe UI", 9F);
            label17.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label17.Location = new System.Drawing.Point(38, 51);
            label17.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label17.Name = "label17";
            label17.Size = new System.Drawing.Size(111, 15);
            label17.TabIndex = 11;
            label17.Text = "Password Protected";
            // 
            // label18
            //
            label18.AutoSize = true;
            label18.Font = new System.Drawing.Font("Segoe UI", 9F);
            label18.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label18.Location = new System.Drawing.Point(38, 87);
            label18.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label18.Name = "label18";
            label18.Size = new System.Drawing.Size(77, 15);
            label18.TabIndex = 10;
            label18.Text = "Locked to PC";
            // 
            // panel10
            //
            panel10.Controls.Add(label19);
            panel10.Dock = System.Windows.Forms.DockStyle.Top;
            panel10.Location = new System.Drawing.Point(0, 257);
            panel10.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel10.Name = "panel10";
            panel10.Padding = new System.Windows.Forms.Padding(35, 0, 0, 0);
            panel10.Size = new System.Drawing.Size(186, 35);
            panel10.TabIndex = 26;
            // 
            // label19
            //
            label19.Dock = System.Windows.Forms.DockStyle.Left;
            label19.Font = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Bold);
            label19.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label19.Location = new System.Drawing.Point(35, 0);
            label19.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label19.Name = "label19";
            label19.Size = new System.Drawing.Size(80, 35);
            label19.TabIndex = 9;
            label19.Text = "Security";
            // 
            // pnlProperties
            //
            pnlProperties.Controls.Add(lblFileLocation);
            pnlProperties.Controls.Add(lblTotalKeys);
            pnlProperties.Controls.Add(lblSize);
            pnlProperties.Controls.Add(lblFileName);
            pnlProperties.Controls.Add(label13);
            pnlProperties.Controls.Add(label12);
            pnlProperties.Controls.Add(label11);
            pnlProperties.Controls.Add(label10);
            pnlProperties.Dock = System.Windows.Forms.DockStyle.Top;
            pnlProperties.Location = new System.Drawing.Point(0, 104);
            pnlProperties.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlProperties.Name = "pnlProperties";
            pnlProperties.Size = new System.Drawing.Size(186, 153);
            pnlProperties.TabIndex = 22;
            // 
            // lblFileLocation
            //
            lblFileLocation.AutoSize = true;
            lblFileLocation.Font = new System.Drawing.Font("Segoe UI", 9F);
            lblFileLocation.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblFileLocation.Location = new System.Drawing.Point(234, 120);
            lblFileLocation.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblFileLocation.Name = "lblFileLocation";
            lblFileLocation.Size = new System.Drawing.Size(12, 15);
            lblFileLocation.TabIndex = 15;
            lblFileLocation.Text = "-";
            // 
            // lblTotalKeys
            //
            lblTotalKeys.AutoSize = true;
            lblTotalKeys.Font = new System.Drawing.Font("Segoe UI Symbol", 9F);
            lblTotalKeys.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblTotalKeys.Location = new System.Drawing.Point(234, 84);
            lblTotalKeys.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblTotalKeys.Name = "lblTotalKeys";
            lblTotalKeys.Size = new System.Drawing.Size(12, 15);
            lblTotalKeys.TabIndex = 14;
            lblTotalKeys.Text = "-";
            // 
            // lblSize
            //
            lblSize.AutoSize = true;
            lblSize.Font = new System.Drawing.Font("Segoe UI", 9F);
            lblSize.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblSize.Location = new System.Drawing.Point(234, 48);
            lblSize.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblSize.Name = "lblSize";
            lblSize.Size = new System.Drawing.Size(12, 15);
            lblSize.TabIndex = 13;
            lblSize.Text = "-";
            // 
            // lblFileName
            //
            lblFileName.AutoSize = true;
            lblFileName.Font = new System.Drawing.Font("Segoe UI", 9F);
            lblFileName.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            lblFileName.Location = new System.Drawing.Point(234, 15);
            lblFileName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblFileName.Name = "lblFileName";
            lblFileName.Size = new System.Drawing.Size(12, 15);
            lblFileName.TabIndex = 12;
            lblFileName.Text = "-";
            // 
            // label13
            //
            label13.AutoSize = true;
            label13.Font = new System.Drawing.Font("Segoe UI", 9F);
            label13.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label13.Location = new System.Drawing.Point(40, 120);
            label13.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size(53, 15);
            label13.TabIndex = 5;
            label13.Text = "Location";
            // 
            // label12
            //
            label12.AutoSize = true;
            label12.Font = new System.Drawing.Font("Segoe UI", 9F);
            label12.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label12.Location = new System.Drawing.Point(37, 15);
            label12.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(39, 15);
            label12.TabIndex = 4;
            label12.Text = "Name";
            // 
            // label11
            //
            label11.AutoSize = true;
            label11.Font = new System.Drawing.Font("Segoe UI", 9F);
            label11.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label11.Location = new System.Drawing.Point(38, 84);
            label11.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(59, 15);
            label11.TabIndex = 3;
            label11.Text = "Total Keys";
            // 
            // label10
            //
            label10.AutoSize = true;
            label10.Font = new System.Drawing.Font("Segoe UI", 9F);
            label10.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label10.Location = new System.Drawing.Point(37, 48);
            label10.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(27, 15);
            label10.TabIndex = 2;
            label10.Text = "Size";
            // 
            // panel9
            //
            panel9.Controls.Add(label9);
            panel9.Dock = System.Windows.Forms.DockStyle.Top;
            panel9.Location = new System.Drawing.Point(0, 69);
            panel9.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel9.Name = "panel9";
            panel9.Padding = new System.Windows.Forms.Padding(35, 0, 0, 0);
            panel9.Size = new System.Drawing.Size(186, 35);
            panel9.TabIndex = 25;
            // 
            // label9
            //
            label9.Dock = System.Windows.Forms.DockStyle.Left;
            label9.Font = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Bold);
            label9.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label9.Location = new System.Drawing.Point(35, 0);
            label9.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(100, 35);
            label9.TabIndex = 1;
            label9.Text = "Properties";
            // 
            // label8
            //
            label8.Dock = System.Windows.Forms.DockStyle.Top;
            label8.Font = new System.Drawing.Font("Segoe UI", 20F);
            label8.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label8.Location = new System.Drawing.Point(0, 0);
            label8.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label8.Name = "label8";
            label8.Padding = new System.Windows.Forms.Padding(35, 12, 0, 0);
            label8.Size = new System.Drawing.Size(186, 69);
            label8.TabIndex = 0;
            label8.Text = "API Key File Info";
            // 
            // ttipPasswordInfo
            // 
            ttipPasswordInfo.AutomaticDelay = 100;
            ttipPasswordInfo.AutoPopDelay = 3000;
            ttipPasswordInfo.BackColor = System.Drawing.SystemColors.Control;
            ttipPasswordInfo.InitialDelay = 100;
            ttipPasswordInfo.ReshowDelay = 20;
            // 
            // ttipLockToPCInfo
            // 
            ttipLockToPCInfo.AutomaticDelay = 100;
            ttipLockToPCInfo.AutoPopDelay = 3000;
            ttipLockToPCInfo.BackColor = System.Drawing.Color.Empty;
            ttipLockToPCInfo.InitialDelay = 100;
            ttipLockToPCInfo.ReshowDelay = 20;
            // 
            // lblTitle
            //
            lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
            lblTitle.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblTitle.HideInPrivacyMode = false;
            lblTitle.LabelType = Sandwich.CustomControls.swLabel.Type.Title;
            lblTitle.Location = new System.Drawing.Point(0, 0);
            lblTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblTitle.Name = "lblTitle";
            lblTitle.Padding = new System.Windows.Forms.Padding(23, 0, 0, 0);
            lblTitle.PrivacyModeReplacementText = "***";
            lblTitle.Size = new System.Drawing.Size(1826, 58);
            lblTitle.TabIndex = 122;
            lblTitle.Text = "API Keys";
            lblTitle.Visible = false;
            lblTitle.WidgetLabelFontSize = 15F;
            // 
            // ucApiKeyTable1
            //
            ucApiKeyTable1.Font = new System.Drawing.Font("Segoe UI", 9F);
            ucApiKeyTable1.Location = new System.Drawing.Point(19, 8);
            ucApiKeyTable1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ucApiKeyTable1.Name = "ucApiKeyTable1";
            ucApiKeyTable1.Size = new System.Drawing.Size(864, 88);
            ucApiKeyTable1.TabIndex = 123;
            // 
            // pnlKeys
            //
            pnlKeys.Controls.Add(ucApiKeyTable1);
            pnlKeys.Controls.Add(pnlKeyManagerMessage);
            pnlKeys.Location = new System.Drawing.Point(788, 108);
            pnlKeys.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlKeys.Name = "pnlKeys";
            pnlKeys.Size = new System.Drawing.Size(950, 522);
            pnlKeys.TabIndex = 124;
            // 
            // frmApiKeyManager
            //
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            CancelButton = btnHiddenClose;
            ClientSize = new System.Drawing.Size(1826, 802);
            Controls.Add(btnHiddenClose);
            Controls.Add(pnlKeys);
            Controls.Add(pnlFile);
            Controls.Add(ssNumKeys);
            Controls.Add(pnlTabSelection);
            Controls.Add(lblTitle);
            DoubleBuffered = true;
            Font = new System.Drawing.Font("Segoe UI", 9F);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmApiKeyManager";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Sandwich";
            FormClosing += frmAPIKeyManager_FormClosing;
            Load += frmApiKeyManager_Load;
            Shown += frmAPIKeyManager_Shown;
            ssNumKeys.ResumeLayout(false);
            ssNumKeys.PerformLayout();
            pnlKeyManagerMessage.ResumeLayout(false);
            pnlPassword.ResumeLayout(false);
            pnlFileError.ResumeLayout(false);
            pnlFileError.PerformLayout();
            pnlFileEmpty.ResumeLayout(false);
            pnlFileEmpty.PerformLayout();
            pnlTabSelection.ResumeLayout(false);
            panel26.ResumeLayout(false);
            panel27.ResumeLayout(false);
            pnlFileMenu.ResumeLayout(false);
            pnlFile.ResumeLayout(false);
            pnlFile.PerformLayout();
            pnlImport.ResumeLayout(false);
            panel24.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvImport).EndInit();
            panel23.ResumeLayout(false);
            panel18.ResumeLayout(false);
            pnlNoKeyFile.ResumeLayout(false);
            pnlNoKeyFile.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)picNoKeyFile).EndInit();
            pnlOpen.ResumeLayout(false);
            panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvOpenRecent).EndInit();
            panel8.ResumeLayout(false);
            panel13.ResumeLayout(false);
            pnlExport.ResumeLayout(false);
            panel22.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvExport).EndInit();
            panel21.ResumeLayout(false);
            panel12.ResumeLayout(false);
            pnlExportPassword.ResumeLayout(false);
            pnlExportPassword.PerformLayout();
            panel14.ResumeLayout(false);
            pnlInfo.ResumeLayout(false);
            pnlRelatedDates.ResumeLayout(false);
            pnlRelatedDates.PerformLayout();
            panel11.ResumeLayout(false);
            pnlSecurity.ResumeLayout(false);
            pnlSecurity.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)picInfoLockToPC).EndInit();
            ((System.ComponentModel.ISupportInitialize)picInfoPassword).EndInit();
            panel10.ResumeLayout(false);
            pnlProperties.ResumeLayout(false);
            pnlProperties.PerformLayout();
            panel9.ResumeLayout(false);
            pnlKeys.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
