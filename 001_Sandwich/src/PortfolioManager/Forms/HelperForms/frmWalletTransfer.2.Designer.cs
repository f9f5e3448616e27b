namespace Sandwich.PortfolioManager.Forms.HelperForms
{
    partial class frmWalletTransfer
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmWalletTransfer));
            this.lblTitle = new Sandwich.CustomControls.swLabel();
            this.ucCustomLabel1 = new Sandwich.CustomControls.swLabel();
            this.ucFooter = new Sandwich.CustomControls.swFormFooter();
            this.ucCustomLabel2 = new Sandwich.CustomControls.swLabel();
            this.ucCustomLabel3 = new Sandwich.CustomControls.swLabel();
            this.ucCustomLabel5 = new Sandwich.CustomControls.swLabel();
            this.ucAccount = new Sandwich.CustomControls.swDropDownMenu();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.btnSwap = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.ucTo = new Sandwich.CustomControls.swDropDownMenu();
            this.panel2 = new System.Windows.Forms.Panel();
            this.ucFrom = new Sandwich.CustomControls.swDropDownMenu();
            this.panel5 = new System.Windows.Forms.Panel();
            this.lblTransferableAmount = new Sandwich.CustomControls.swLabel();
            this.lblMaxTransfer = new Sandwich.CustomControls.swLinkLabel();
            this.lblUserWarning = new System.Windows.Forms.Label();
            this.panel6 = new System.Windows.Forms.Panel();
            this.lblInfoAccount = new Sandwich.CustomControls.swLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.lblInfoCoin = new Sandwich.CustomControls.swLabel();
            this.panel7 = new System.Windows.Forms.Panel();
            this.ucCustomLabel4 = new Sandwich.CustomControls.swLabel();
            this.ucAmount = new Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl();
            this.panel8 = new System.Windows.Forms.Panel();
            this.panel9 = new System.Windows.Forms.Panel();
            this.swSearchableDropDown1 = new Sandwich.CustomControls.swSearchableDropDown();
            this.panel10 = new System.Windows.Forms.Panel();
            this.pnlInner = new System.Windows.Forms.Panel();
            this.pnlOuter = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panel7.SuspendLayout();
            this.panel8.SuspendLayout();
            this.panel9.SuspendLayout();
            this.panel10.SuspendLayout();
            this.pnlInner.SuspendLayout();
            this.pnlOuter.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitle.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblTitle.HideInPrivacyMode = false;
            this.lblTitle.LabelType = Sandwich.CustomControls.swLabel.Type.Title;
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Padding = new System.Windows.Forms.Padding(23, 0, 0, 0);
            this.lblTitle.PrivacyModeReplacementText = "***";
            this.lblTitle.Size = new System.Drawing.Size(582, 80);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Transfer";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle.WidgetLabelFontSize = 15F;
            // 
            // ucCustomLabel1
            // 
            this.ucCustomLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucCustomLabel1.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.ucCustomLabel1.HideInPrivacyMode = false;
            this.ucCustomLabel1.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
            this.ucCustomLabel1.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            this.ucCustomLabel1.Location = new System.Drawing.Point(29, 0);
            this.ucCustomLabel1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ucCustomLabel1.Name = "ucCustomLabel1";
            this.ucCustomLabel1.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this.ucCustomLabel1.PrivacyModeReplacementText = "***";
            this.ucCustomLabel1.Size = new System.Drawing.Size(485, 40);
            this.ucCustomLabel1.TabIndex = 1;
            this.ucCustomLabel1.Text = "Account:";
            this.ucCustomLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ucCustomLabel1.WidgetLabelFontSize = 15F;
            // 
            // ucFooter
            // 
            this.ucFooter.AcceptButtonEnabled = true;
            this.ucFooter.AcceptButtonText = "Transfer";
            this.ucFooter.BackColor = System.Drawing.Color.White;
            this.ucFooter.CancelButtonEnabled = true;
            this.ucFooter.CancelButtonText = "Close";
            this.ucFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ucFooter.Location = new System.Drawing.Point(0, 484);
            this.ucFooter.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.ucFooter.Name = "ucFooter";
            this.ucFooter.ShowSideBorders = false;
            this.ucFooter.ShowTopBorder = false;
            this.ucFooter.Size = new System.Drawing.Size(590, 58);
            this.ucFooter.TabIndex = 2;
            this.ucFooter.Accept += new System.EventHandler(this.ucFooter_Accept);
            this.ucFooter.Cancel += new System.EventHandler(this.ucFooter_Cancel);
            // 
            // ucCustomLabel2
            // 
            this.ucCustomLabel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucCustomLabel2.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.ucCustomLabel2.HideInPrivacyMode = false;
            this.ucCustomLabel2.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            this.ucCustomLabel2.Location = new System.Drawing.Point(35, 0);
            this.ucCustomLabel2.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this.ucCustomLabel2.Name = "ucCustomLabel2";
            this.ucCustomLabel2.PrivacyModeReplacementText = "***";
            this.ucCustomLabel2.Size = new System.Drawing.Size(233, 40);
            this.ucCustomLabel2.TabIndex = 3;
            this.ucCustomLabel2.Text = "From:";
            this.ucCustomLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ucCustomLabel2.WidgetLabelFontSize = 15F;
            // 
            // ucCustomLabel3
            // 
            this.ucCustomLabel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucCustomLabel3.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.ucCustomLabel3.HideInPrivacyMode = false;
            this.ucCustomLabel3.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            this.ucCustomLabel3.Location = new System.Drawing.Point(0, 0);
            this.ucCustomLabel3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ucCustomLabel3.Name = "ucCustomLabel3";
            this.ucCustomLabel3.PrivacyModeReplacementText = "***";
            this.ucCustomLabel3.Size = new System.Drawing.Size(233, 40);
            this.ucCustomLabel3.TabIndex = 4;
            this.ucCustomLabel3.Text = "To:";
            this.ucCustomLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ucCustomLabel3.WidgetLabelFontSize = 15F;
            // 
            // ucCustomLabel5
            // 
            this.ucCustomLabel5.Dock = System.Windows.Forms.DockStyle.Left;
            this.ucCustomLabel5.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.ucCustomLabel5.HideInPrivacyMode = false;
            this.ucCustomLabel5.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            this.ucCustomLabel5.Location = new System.Drawing.Point(0, 0);
            this.ucCustomLabel5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ucCustomLabel5.Name = "ucCustomLabel5";
            this.ucCustomLabel5.Padding = new System.Windows.Forms.Padding(35, 0, 0, 0);
            this.ucCustomLabel5.PrivacyModeReplacementText = "***";
            this.ucCustomLabel5.Size = new System.Drawing.Size(124, 41);
            this.ucCustomLabel5.TabIndex = 6;
            this.ucCustomLabel5.Text = "Amount:";
            this.ucCustomLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ucCustomLabel5.WidgetLabelFontSize = 15F;
            // 
            // ucAccount
            // 
            this.ucAccount.AllowEmptyDropDownOpen = true;
            this.ucAccount.AllowSingleItemDrop = true;
            this.ucAccount.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.ucAccount.DisplayMember = null;
            this.ucAccount.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucAccount.DropDownOpen = false;
            this.ucAccount.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ucAccount.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.ucAccount.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.ucAccount.HasSubItems = false;
            this.ucAccount.HighlightSelectedItem = true;
            this.ucAccount.IsError = false;
            this.ucAccount.IsSelected = false;
            this.ucAccount.Location = new System.Drawing.Point(35, 0);
            this.ucAccount.Margin = new System.Windows.Forms.Padding(0);
            this.ucAccount.Name = "ucAccount";
            this.ucAccount.Renderer = null;
            this.ucAccount.SelectedItem = null;
            this.ucAccount.Size = new System.Drawing.Size(512, 46);
            this.ucAccount.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.ucAccount.TabIndex = 7;
            this.ucAccount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ucAccount.UseVisualStyleBackColor = false;
            this.ucAccount.SelectedItemChanged += new System.EventHandler(this.ucAccount_SelectedItemChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel4);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 166);
            this.panel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(0, 0, 35, 0);
            this.panel1.Size = new System.Drawing.Size(582, 87);
            this.panel1.TabIndex = 8;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.btnSwap);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(268, 0);
            this.panel4.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(46, 87);
            this.panel4.TabIndex = 7;
            // 
            // btnSwap
            // 
            this.btnSwap.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btnSwap.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            this.btnSwap.FlatAppearance.BorderSize = 0;
            this.btnSwap.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSwap.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnSwap.Image = ((System.Drawing.Image)(resources.GetObject("btnSwap.Image")));
            this.btnSwap.Location = new System.Drawing.Point(0, 41);
            this.btnSwap.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnSwap.Name = "btnSwap";
            this.btnSwap.Size = new System.Drawing.Size(46, 46);
            this.btnSwap.TabIndex = 7;
            this.btnSwap.UseVisualStyleBackColor = true;
            this.btnSwap.Click += new System.EventHandler(this.btnSwap_Click);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.ucTo);
            this.panel3.Controls.Add(this.ucCustomLabel3);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel3.Location = new System.Drawing.Point(314, 0);
            this.panel3.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(233, 87);
            this.panel3.TabIndex = 6;
            // 
            // ucTo
            // 
            this.ucTo.AllowEmptyDropDownOpen = false;
            this.ucTo.AllowSingleItemDrop = true;
            this.ucTo.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.ucTo.DisplayMember = null;
            this.ucTo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucTo.DropDownOpen = false;
            this.ucTo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ucTo.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.ucTo.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.ucTo.HasSubItems = false;
            this.ucTo.HighlightSelectedItem = true;
            this.ucTo.IsError = false;
            this.ucTo.IsSelected = false;
            this.ucTo.Location = new System.Drawing.Point(0, 40);
            this.ucTo.Margin = new System.Windows.Forms.Padding(0);
            this.ucTo.Name = "ucTo";
            this.ucTo.Renderer = null;
            this.ucTo.SelectedItem = null;
            this.ucTo.Size = new System.Drawing.Size(233, 47);
            this.ucTo.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.ucTo.TabIndex = 11;
            this.ucTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ucTo.UseVisualStyleBackColor = false;
            this.ucTo.SelectedItemChanged += new System.EventHandler(this.ucTo_SelectedItemChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.ucFrom);
            this.panel2.Controls.Add(this.ucCustomLabel2);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(35, 0, 0, 0);
            this.panel2.Size = new System.Drawing.Size(268, 87);
            this.panel2.TabIndex = 5;
            // 
            // ucFrom
            // 
            this.ucFrom.AllowEmptyDropDownOpen = false;
            this.ucFrom.AllowSingleItemDrop = true;
            this.ucFrom.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.ucFrom.DisplayMember = null;
            this.ucFrom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucFrom.DropDownOpen = false;
            this.ucFrom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ucFrom.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.ucFrom.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.ucFrom.HasSubItems = false;
            this.ucFrom.HighlightSelectedItem = true;
            this.ucFrom.IsError = false;
            this.ucFrom.IsSelected = false;
            this.ucFrom.Location = new System.Drawing.Point(35, 40);
            this.ucFrom.Margin = new System.Windows.Forms.Padding(0);
            this.ucFrom.Name = "ucFrom";
            this.ucFrom.Renderer = null;
            this.ucFrom.SelectedItem = null;
            this.ucFrom.Size = new System.Drawing.Size(233, 47);
            this.ucFrom.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.ucFrom.TabIndex = 10;
            this.ucFrom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ucFrom.UseVisualStyleBackColor = false;
            this.ucFrom.SelectedItemChanged += new System.EventHandler(this.ucFrom_SelectedItemChanged);
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.lblTransferableAmount);
            this.panel5.Controls.Add(this.lblMaxTransfer);
            this.panel5.Controls.Add(this.ucCustomLabel5);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel5.Location = new System.Drawing.Point(0, 339);
            this.panel5.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.panel5.Name = "panel5";
            this.panel5.Padding = new System.Windows.Forms.Padding(0, 0, 35, 0);
            this.panel5.Size = new System.Drawing.Size(582, 41);
            this.panel5.TabIndex = 11;
            // 
            // lblTransferableAmount
            // 
            this.lblTransferableAmount.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblTransferableAmount.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblTransferableAmount.HideInPrivacyMode = false;
            this.lblTransferableAmount.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblTransferableAmount.Location = new System.Drawing.Point(307, 0);
            this.lblTransferableAmount.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTransferableAmount.Name = "lblTransferableAmount";
            this.lblTransferableAmount.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.lblTransferableAmount.PrivacyModeReplacementText = "***";
            this.lblTransferableAmount.Size = new System.Drawing.Size(148, 41);
            this.lblTransferableAmount.TabIndex = 7;
            this.lblTransferableAmount.Text = "Transferable Amount:";
            this.lblTransferableAmount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblTransferableAmount.WidgetLabelFontSize = 15F;
            // 
            // lblMaxTransfer
            // 
            this.lblMaxTransfer.DisabledLinkColor = System.Drawing.Color.Gray;
            this.lblMaxTransfer.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblMaxTransfer.HideInPrivacyMode = false;
            this.lblMaxTransfer.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lblMaxTransfer.Location = new System.Drawing.Point(455, 0);
            this.lblMaxTransfer.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblMaxTransfer.Name = "lblMaxTransfer";
            this.lblMaxTransfer.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.lblMaxTransfer.PrivacyModeReplacementText = "***";
            this.lblMaxTransfer.Size = new System.Drawing.Size(92, 41);
            this.lblMaxTransfer.TabIndex = 8;
            this.lblMaxTransfer.TabStop = true;
            this.lblMaxTransfer.Text = "Max";
            this.lblMaxTransfer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblMaxTransfer.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblMaxTransfer_LinkClicked);
            // 
            // lblUserWarning
            // 
            this.lblUserWarning.AutoEllipsis = true;
            this.lblUserWarning.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblUserWarning.Location = new System.Drawing.Point(0, 427);
            this.lblUserWarning.Margin = new System.Windows.Forms.Padding(0);
            this.lblUserWarning.Name = "lblUserWarning";
            this.lblUserWarning.Padding = new System.Windows.Forms.Padding(35, 5, 35, 0);
            this.lblUserWarning.Size = new System.Drawing.Size(582, 49);
            this.lblUserWarning.TabIndex = 12;
            this.lblUserWarning.Text = "Warning message";
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.ucCustomLabel1);
            this.panel6.Controls.Add(this.lblInfoAccount);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel6.Location = new System.Drawing.Point(0, 80);
            this.panel6.Name = "panel6";
            this.panel6.Padding = new System.Windows.Forms.Padding(29, 0, 30, 0);
            this.panel6.Size = new System.Drawing.Size(582, 40);
            this.panel6.TabIndex = 13;
            // 
            // lblInfoAccount
            // 
            this.lblInfoAccount.Cursor = System.Windows.Forms.Cursors.Help;
            this.lblInfoAccount.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblInfoAccount.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblInfoAccount.HideInPrivacyMode = false;
            this.lblInfoAccount.Image = ((System.Drawing.Image)(resources.GetObject("lblInfoAccount.Image")));
            this.lblInfoAccount.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            this.lblInfoAccount.Location = new System.Drawing.Point(514, 0);
            this.lblInfoAccount.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInfoAccount.Name = "lblInfoAccount";
            this.lblInfoAccount.PrivacyModeReplacementText = "***";
            this.lblInfoAccount.Size = new System.Drawing.Size(38, 40);
            this.lblInfoAccount.TabIndex = 2;
            this.lblInfoAccount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInfoAccount.WidgetLabelFontSize = 15F;
            this.lblInfoAccount.Click += new System.EventHandler(this.lblInfo_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.BackColor = System.Drawing.SystemColors.Control;
            this.toolTip1.ToolTipTitle = "Transfers";
            // 
            // lblInfoCoin
            // 
            this.lblInfoCoin.Cursor = System.Windows.Forms.Cursors.Help;
            this.lblInfoCoin.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblInfoCoin.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblInfoCoin.HideInPrivacyMode = false;
            this.lblInfoCoin.Image = ((System.Drawing.Image)(resources.GetObject("lblInfoCoin.Image")));
            this.lblInfoCoin.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            this.lblInfoCoin.Location = new System.Drawing.Point(514, 0);
            this.lblInfoCoin.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInfoCoin.Name = "lblInfoCoin";
            this.lblInfoCoin.PrivacyModeReplacementText = "***";
            this.lblInfoCoin.Size = new System.Drawing.Size(38, 40);
            this.lblInfoCoin.TabIndex = 2;
            this.lblInfoCoin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTip1.SetToolTip(this.lblInfoCoin, "Only coins with positive transferable balance are shown ");
            this.lblInfoCoin.WidgetLabelFontSize = 15F;
            this.lblInfoCoin.Click += new System.EventHandler(this.lblInfo_Click);
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.ucCustomLabel4);
            this.panel7.Controls.Add(this.lblInfoCoin);
            this.panel7.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel7.Location = new System.Drawing.Point(0, 253);
            this.panel7.Name = "panel7";
            this.panel7.Padding = new System.Windows.Forms.Padding(29, 0, 30, 0);
            this.panel7.Size = new System.Drawing.Size(582, 40);
            this.panel7.TabIndex = 14;
            // 
            // ucCustomLabel4
            // 
            this.ucCustomLabel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucCustomLabel4.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.ucCustomLabel4.HideInPrivacyMode = false;
            this.ucCustomLabel4.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            this.ucCustomLabel4.Location = new System.Drawing.Point(29, 0);
            this.ucCustomLabel4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ucCustomLabel4.Name = "ucCustomLabel4";
            this.ucCustomLabel4.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this.ucCustomLabel4.PrivacyModeReplacementText = "***";
            this.ucCustomLabel4.Size = new System.Drawing.Size(485, 40);
            this.ucCustomLabel4.TabIndex = 6;
            this.ucCustomLabel4.Text = "Coin:";
            this.ucCustomLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ucCustomLabel4.WidgetLabelFontSize = 15F;
            // 
            // ucAmount
            // 
            this.ucAmount.AllowZeroValue = false;
            this.ucAmount.BackColor = System.Drawing.Color.White;
            this.ucAmount.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            this.ucAmount.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.ucAmount.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucAmount.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.ucAmount.HideOnMouseClickOffControl = false;
            this.ucAmount.HighlightCurrency = false;
            this.ucAmount.HighlightOnFocus = false;
            this.ucAmount.IncrementDecrementWidth = 39;
            this.ucAmount.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
            this.ucAmount.IsApproxomateValue = false;
            this.ucAmount.IsDefaultQuantityUnit = false;
            this.ucAmount.IsEditData = false;
            this.ucAmount.Location = new System.Drawing.Point(35, 0);
            this.ucAmount.Margin = new System.Windows.Forms.Padding(6, 4, 6, 4);
            this.ucAmount.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
            this.ucAmount.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.ucAmount.Name = "ucAmount";
            this.ucAmount.PaddingFillColour = System.Drawing.Color.FromArgb(37, 86, 95);
            this.ucAmount.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.ReadFromUserSettings;
            this.ucAmount.SelectedCurrency = "";
            this.ucAmount.ShowAcceptButton = false;
            this.ucAmount.ShowIncrementButtons = true;
            this.ucAmount.Size = new System.Drawing.Size(512, 43);
            this.ucAmount.TabIndex = 15;
            this.ucAmount.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.ucAmount.TextBoxFont = new System.Drawing.Font("Segoe UI Semibold", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.ucAmount.ValidateOnValueChange = true;
            this.ucAmount.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this.ucAmount.ValueSelectionWidgetEnabled = false;
            this.ucAmount.ValueType = MITEVEX.Engine.Exchanges.CurrencyType.Base;
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.ucAmount);
            this.panel8.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel8.Location = new System.Drawing.Point(0, 380);
            this.panel8.Name = "panel8";
            this.panel8.Padding = new System.Windows.Forms.Padding(35, 0, 35, 0);
            this.panel8.Size = new System.Drawing.Size(582, 47);
            this.panel8.TabIndex = 16;
            // 
            // panel9
            // 
            this.panel9.Controls.Add(this.swSearchableDropDown1);
            this.panel9.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel9.Location = new System.Drawing.Point(0, 293);
            this.panel9.Name = "panel9";
            this.panel9.Padding = new System.Windows.Forms.Padding(35, 0, 35, 0);
            this.panel9.Size = new System.Drawing.Size(582, 46);
            this.panel9.TabIndex = 17;
            // 
            // swSearchableDropDown1
            // 
            this.swSearchableDropDown1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swSearchableDropDown1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.swSearchableDropDown1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.swSearchableDropDown1.FontStyle = System.Drawing.FontStyle.Regular;
            this.swSearchableDropDown1.Image = null;
            this.swSearchableDropDown1.ImageDisabled = null;
            this.swSearchableDropDown1.Items = ((System.Collections.Generic.List<object>)(resources.GetObject("swSearchableDropDown1.Items")));
            this.swSearchableDropDown1.Location = new System.Drawing.Point(35, 0);
            this.swSearchableDropDown1.Name = "swSearchableDropDown1";
            this.swSearchableDropDown1.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.swSearchableDropDown1.SelectedItem = null;
            this.swSearchableDropDown1.ShowBorder = true;
            this.swSearchableDropDown1.Size = new System.Drawing.Size(512, 46);
            this.swSearchableDropDown1.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.swSearchableDropDown1.TabIndex = 10;
            this.swSearchableDropDown1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swSearchableDropDown1.UseVisualStyleBackColor = true;
            this.swSearchableDropDown1.SelectionChanged += new System.EventHandler<Sandwich.CustomControls.ObjectEventArgs>(this.swSearchableDropDown1_SelectionChanged);
            // 
            // panel10
            // 
            this.panel10.Controls.Add(this.ucAccount);
            this.panel10.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel10.Location = new System.Drawing.Point(0, 120);
            this.panel10.Name = "panel10";
            this.panel10.Padding = new System.Windows.Forms.Padding(35, 0, 35, 0);
            this.panel10.Size = new System.Drawing.Size(582, 46);
            this.panel10.TabIndex = 18;
            // 
            // pnlInner
            // 
            this.pnlInner.Controls.Add(this.lblUserWarning);
            this.pnlInner.Controls.Add(this.panel8);
            this.pnlInner.Controls.Add(this.panel5);
            this.pnlInner.Controls.Add(this.panel9);
            this.pnlInner.Controls.Add(this.panel7);
            this.pnlInner.Controls.Add(this.panel1);
            this.pnlInner.Controls.Add(this.panel10);
            this.pnlInner.Controls.Add(this.panel6);
            this.pnlInner.Controls.Add(this.lblTitle);
            this.pnlInner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlInner.Location = new System.Drawing.Point(4, 4);
            this.pnlInner.Name = "pnlInner";
            this.pnlInner.Size = new System.Drawing.Size(582, 476);
            this.pnlInner.TabIndex = 19;
            // 
            // pnlOuter
            // 
            this.pnlOuter.Controls.Add(this.pnlInner);
            this.pnlOuter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlOuter.Location = new System.Drawing.Point(0, 0);
            this.pnlOuter.Name = "pnlOuter";
            this.pnlOuter.Padding = new System.Windows.Forms.Padding(4);
            this.pnlOuter.Size = new System.Drawing.Size(590, 484);
            this.pnlOuter.TabIndex = 20;
            // 
            // frmWalletTransfer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(590, 542);
            this.Controls.Add(this.pnlOuter);
            this.Controls.Add(this.ucFooter);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmWalletTransfer";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Sandwich";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmWalletTransfer_FormClosing);
            this.Load += new System.EventHandler(this.frmWalletTransfer_Load);
            this.panel1.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.panel8.ResumeLayout(false);
            this.panel9.ResumeLayout(false);
            this.panel10.ResumeLayout(false);
            this.pnlInner.ResumeLayout(false);
            this.pnlOuter.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Sandwich.CustomControls.swLabel lblTitle;
        private Sandwich.CustomControls.swLabel ucCustomLabel1;
        private Sandwich.CustomControls.swFormFooter ucFooter;
        private Sandwich.CustomControls.swLabel ucCustomLabel2;
        private Sandwich.CustomControls.swLabel ucCustomLabel3;
        private Sandwich.CustomControls.swLabel ucCustomLabel5;
        private Sandwich.CustomControls.swDropDownMenu ucAccount;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnSwap;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel4;
        private Sandwich.CustomControls.swDropDownMenu ucFrom;
        private Sandwich.CustomControls.swDropDownMenu ucTo;
        private System.Windows.Forms.Panel panel5;
        private Sandwich.CustomControls.swLabel lblTransferableAmount;
        private Sandwich.CustomControls.swLinkLabel lblMaxTransfer;
        private System.Windows.Forms.Label lblUserWarning;
        private System.Windows.Forms.Panel panel6;
        private Sandwich.CustomControls.swLabel lblInfoAccount;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel panel7;
        private Sandwich.CustomControls.swLabel ucCustomLabel4;
        private Sandwich.CustomControls.swLabel lblInfoCoin;
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl ucAmount;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.Panel panel10;
        private Sandwich.CustomControls.swSearchableDropDown swSearchableDropDown1;
        private System.Windows.Forms.Panel pnlInner;
        private System.Windows.Forms.Panel pnlOuter;
    }
}
