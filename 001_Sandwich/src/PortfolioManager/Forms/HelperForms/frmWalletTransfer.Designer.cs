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

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmWalletTransfer));
            lblTitle = new Sandwich.CustomControls.swLabel();
            ucCustomLabel1 = new Sandwich.CustomControls.swLabel();
            ucFooter = new Sandwich.CustomControls.swFormFooter();
            ucCustomLabel2 = new Sandwich.CustomControls.swLabel();
            ucCustomLabel3 = new Sandwich.CustomControls.swLabel();
            ucCustomLabel5 = new Sandwich.CustomControls.swLabel();
            ucAccount = new Sandwich.CustomControls.swDropDownMenu();
            panel1 = new System.Windows.Forms.Panel();
            panel4 = new System.Windows.Forms.Panel();
            btnSwap = new System.Windows.Forms.Button();
            panel3 = new System.Windows.Forms.Panel();
            ucTo = new Sandwich.CustomControls.swDropDownMenu();
            panel2 = new System.Windows.Forms.Panel();
            ucFrom = new Sandwich.CustomControls.swDropDownMenu();
            panel5 = new System.Windows.Forms.Panel();
            lblTransferableAmount = new Sandwich.CustomControls.swLabel();
            lblMaxTransfer = new Sandwich.CustomControls.swLinkLabel();
            lblUserWarning = new System.Windows.Forms.Label();
            panel6 = new System.Windows.Forms.Panel();
            lblInfoAccount = new Sandwich.CustomControls.swLabel();
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            lblInfoCoin = new Sandwich.CustomControls.swLabel();
            panel7 = new System.Windows.Forms.Panel();
            ucCustomLabel4 = new Sandwich.CustomControls.swLabel();
            ucAmount = new Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl();
            panel8 = new System.Windows.Forms.Panel();
            panel9 = new System.Windows.Forms.Panel();
            swSearchableDropDown1 = new Sandwich.CustomControls.swSearchableDropDown();
            panel10 = new System.Windows.Forms.Panel();
            pnlInner = new System.Windows.Forms.Panel();
            pnlOuter = new System.Windows.Forms.Panel();
            panel1.SuspendLayout();
            panel4.SuspendLayout();
            panel3.SuspendLayout();
            panel2.SuspendLayout();
            panel5.SuspendLayout();
            panel6.SuspendLayout();
            panel7.SuspendLayout();
            panel8.SuspendLayout();
            panel9.SuspendLayout();
            panel10.SuspendLayout();
            pnlInner.SuspendLayout();
            pnlOuter.SuspendLayout();
            SuspendLayout();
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
            lblTitle.Size = new System.Drawing.Size(582, 80);
            lblTitle.TabIndex = 0;
            lblTitle.Text = "Transfer";
            lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblTitle.WidgetLabelFontSize = 15F;
            // 
            // ucCustomLabel1
            // 
            ucCustomLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
            ucCustomLabel1.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            ucCustomLabel1.HideInPrivacyMode = false;
            ucCustomLabel1.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
            ucCustomLabel1.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            ucCustomLabel1.Location = new System.Drawing.Point(29, 0);
            ucCustomLabel1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            ucCustomLabel1.Name = "ucCustomLabel1";
            ucCustomLabel1.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            ucCustomLabel1.PrivacyModeReplacementText = "***";
            ucCustomLabel1.Size = new System.Drawing.Size(485, 40);
            ucCustomLabel1.TabIndex = 1;
            ucCustomLabel1.Text = "Account:";
            ucCustomLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            ucCustomLabel1.WidgetLabelFontSize = 15F;
            // 
            // ucFooter
            // 
            ucFooter.AcceptButtonEnabled = true;
            ucFooter.AcceptButtonText = "Transfer";
            ucFooter.BackColor = System.Drawing.Color.White;
            ucFooter.CancelButtonEnabled = true;
            ucFooter.CancelButtonText = "Close";
            ucFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            ucFooter.Location = new System.Drawing.Point(0, 484);
            ucFooter.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            ucFooter.Name = "ucFooter";
            ucFooter.ShowSideBorders = false;
            ucFooter.ShowTopBorder = false;
            ucFooter.Size = new System.Drawing.Size(590, 58);
            ucFooter.TabIndex = 2;
            ucFooter.Accept += ucFooter_Accept;
            ucFooter.Cancel += ucFooter_Cancel;
            // 
            // ucCustomLabel2
            // 
            ucCustomLabel2.Dock = System.Windows.Forms.DockStyle.Top;
            ucCustomLabel2.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            ucCustomLabel2.HideInPrivacyMode = false;
            ucCustomLabel2.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            ucCustomLabel2.Location = new System.Drawing.Point(35, 0);
            ucCustomLabel2.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
            ucCustomLabel2.Name = "ucCustomLabel2";
            ucCustomLabel2.PrivacyModeReplacementText = "***";
            ucCustomLabel2.Size = new System.Drawing.Size(233, 40);
            ucCustomLabel2.TabIndex = 3;
            ucCustomLabel2.Text = "From:";
            ucCustomLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            ucCustomLabel2.WidgetLabelFontSize = 15F;
            // 
            // ucCustomLabel3
            // 
            ucCustomLabel3.Dock = System.Windows.Forms.DockStyle.Top;
            ucCustomLabel3.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            ucCustomLabel3.HideInPrivacyMode = false;
            ucCustomLabel3.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            ucCustomLabel3.Location = new System.Drawing.Point(0, 0);
            ucCustomLabel3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            ucCustomLabel3.Name = "ucCustomLabel3";
            ucCustomLabel3.PrivacyModeReplacementText = "***";
            ucCustomLabel3.Size = new System.Drawing.Size(233, 40);
            ucCustomLabel3.TabIndex = 4;
            ucCustomLabel3.Text = "To:";
            ucCustomLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            ucCustomLabel3.WidgetLabelFontSize = 15F;
            // 
            // ucCustomLabel5
            // 
            ucCustomLabel5.Dock = System.Windows.Forms.DockStyle.Left;
            ucCustomLabel5.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            ucCustomLabel5.HideInPrivacyMode = false;
            ucCustomLabel5.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            ucCustomLabel5.Location = new System.Drawing.Point(0, 0);
            ucCustomLabel5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            ucCustomLabel5.Name = "ucCustomLabel5";
            ucCustomLabel5.Padding = new System.Windows.Forms.Padding(35, 0, 0, 0);
            ucCustomLabel5.PrivacyModeReplacementText = "***";
            ucCustomLabel5.Size = new System.Drawing.Size(124, 41);
            ucCustomLabel5.TabIndex = 6;
            ucCustomLabel5.Text = "Amount:";
            ucCustomLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            ucCustomLabel5.WidgetLabelFontSize = 15F;
            // 
            // ucAccount
            // 
            ucAccount.AllowEmptyDropDownOpen = true;
            ucAccount.AllowSingleItemDrop = true;
            ucAccount.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            ucAccount.DisplayMember = null;
            ucAccount.Dock = System.Windows.Forms.DockStyle.Fill;
            ucAccount.DropDownOpen = false;
            ucAccount.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ucAccount.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            ucAccount.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            ucAccount.HasSubItems = false;
            ucAccount.HighlightSelectedItem = true;
            ucAccount.IsError = false;
            ucAccount.IsSelected = false;
            ucAccount.Location = new System.Drawing.Point(35, 0);
            ucAccount.Margin = new System.Windows.Forms.Padding(0);
            ucAccount.Name = "ucAccount";
            ucAccount.Renderer = null;
            ucAccount.SelectedItem = null;
            ucAccount.Size = new System.Drawing.Size(512, 46);
            ucAccount.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            ucAccount.TabIndex = 7;
            ucAccount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            ucAccount.UseVisualStyleBackColor = false;
            ucAccount.SelectedItemChanged += ucAccount_SelectedItemChanged;
            // 
            // panel1
            // 
            panel1.Controls.Add(panel4);
            panel1.Controls.Add(panel3);
            panel1.Controls.Add(panel2);
            panel1.Dock = System.Windows.Forms.DockStyle.Top;
            panel1.Location = new System.Drawing.Point(0, 166);
            panel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel1.Name = "panel1";
            panel1.Padding = new System.Windows.Forms.Padding(0, 0, 35, 0);
            panel1.Size = new System.Drawing.Size(582, 87);
            panel1.TabIndex = 8;
            // 
            // panel4
            // 
            panel4.Controls.Add(btnSwap);
            panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            panel4.Location = new System.Drawing.Point(268, 0);
            panel4.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel4.Name = "panel4";
            panel4.Size = new System.Drawing.Size(46, 87);
            panel4.TabIndex = 7;
            // 
            // btnSwap
            // 
            btnSwap.Dock = System.Windows.Forms.DockStyle.Bottom;
            btnSwap.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            btnSwap.FlatAppearance.BorderSize = 0;
            btnSwap.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnSwap.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            btnSwap.Image = (System.Drawing.Image)resources.GetObject("btnSwap.Image");
            btnSwap.Location = new System.Drawing.Point(0, 41);
            btnSwap.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnSwap.Name = "btnSwap";
            btnSwap.Size = new System.Drawing.Size(46, 46);
            btnSwap.TabIndex = 7;
            btnSwap.UseVisualStyleBackColor = true;
            btnSwap.Click += btnSwap_Click;
            // 
            // panel3
            // 
            panel3.Controls.Add(ucTo);
            panel3.Controls.Add(ucCustomLabel3);
            panel3.Dock = System.Windows.Forms.DockStyle.Right;
            panel3.Location = new System.Drawing.Point(314, 0);
            panel3.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel3.Name = "panel3";
            panel3.Size = new System.Drawing.Size(233, 87);
            panel3.TabIndex = 6;
            // 
            // ucTo
            // 
            ucTo.AllowEmptyDropDownOpen = false;
            ucTo.AllowSingleItemDrop = true;
            ucTo.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            ucTo.DisplayMember = null;
            ucTo.Dock = System.Windows.Forms.DockStyle.Fill;
            ucTo.DropDownOpen = false;
            ucTo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ucTo.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            ucTo.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            ucTo.HasSubItems = false;
            ucTo.HighlightSelectedItem = true;
            ucTo.IsError = false;
            ucTo.IsSelected = false;
            ucTo.Location = new System.Drawing.Point(0, 40);
            ucTo.Margin = new System.Windows.Forms.Padding(0);
            ucTo.Name = "ucTo";
            ucTo.Renderer = null;
            ucTo.SelectedItem = null;
            ucTo.Size = new System.Drawing.Size(233, 47);
            ucTo.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            ucTo.TabIndex = 11;
            ucTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            ucTo.UseVisualStyleBackColor = false;
            ucTo.SelectedItemChanged += ucTo_SelectedItemChanged;
            // 
            // panel2
            // 
            panel2.Controls.Add(ucFrom);
            panel2.Controls.Add(ucCustomLabel2);
            panel2.Dock = System.Windows.Forms.DockStyle.Left;
            panel2.Location = new System.Drawing.Point(0, 0);
            panel2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel2.Name = "panel2";
            panel2.Padding = new System.Windows.Forms.Padding(35, 0, 0, 0);
            panel2.Size = new System.Drawing.Size(268, 87);
            panel2.TabIndex = 5;
            // 
            // ucFrom
            // 
            ucFrom.AllowEmptyDropDownOpen = false;
            ucFrom.AllowSingleItemDrop = true;
            ucFrom.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            ucFrom.DisplayMember = null;
            ucFrom.Dock = System.Windows.Forms.DockStyle.Fill;
            ucFrom.DropDownOpen = false;
            ucFrom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ucFrom.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            ucFrom.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            ucFrom.HasSubItems = false;
            ucFrom.HighlightSelectedItem = true;
            ucFrom.IsError = false;
            ucFrom.IsSelected = false;
            ucFrom.Location = new System.Drawing.Point(35, 40);
            ucFrom.Margin = new System.Windows.Forms.Padding(0);
            ucFrom.Name = "ucFrom";
            ucFrom.Renderer = null;
            ucFrom.SelectedItem = null;
            ucFrom.Size = new System.Drawing.Size(233, 47);
            ucFrom.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            ucFrom.TabIndex = 10;
            ucFrom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            ucFrom.UseVisualStyleBackColor = false;
            ucFrom.SelectedItemChanged += ucFrom_SelectedItemChanged;
            // 
            // panel5
            // 
            panel5.Controls.Add(lblTransferableAmount);
            panel5.Controls.Add(lblMaxTransfer);
            panel5.Controls.Add(ucCustomLabel5);
            panel5.Dock = System.Windows.Forms.DockStyle.Top;
            panel5.Location = new System.Drawing.Point(0, 339);
            panel5.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel5.Name = "panel5";
            panel5.Padding = new System.Windows.Forms.Padding(0, 0, 35, 0);
            panel5.Size = new System.Drawing.Size(582, 41);
            panel5.TabIndex = 11;
            // 
            // lblTransferableAmount
            // 
            lblTransferableAmount.Dock = System.Windows.Forms.DockStyle.Right;
            lblTransferableAmount.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblTransferableAmount.HideInPrivacyMode = false;
            lblTransferableAmount.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            lblTransferableAmount.Location = new System.Drawing.Point(307, 0);
            lblTransferableAmount.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblTransferableAmount.Name = "lblTransferableAmount";
            lblTransferableAmount.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            lblTransferableAmount.PrivacyModeReplacementText = "***";
            lblTransferableAmount.Size = new System.Drawing.Size(148, 41);
            lblTransferableAmount.TabIndex = 7;
            lblTransferableAmount.Text = "Transferable Amount:";
            lblTransferableAmount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblTransferableAmount.WidgetLabelFontSize = 15F;
            // 
            // lblMaxTransfer
            // 
            lblMaxTransfer.DisabledLinkColor = System.Drawing.Color.Gray;
            lblMaxTransfer.Dock = System.Windows.Forms.DockStyle.Right;
            lblMaxTransfer.HideInPrivacyMode = false;
            lblMaxTransfer.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            lblMaxTransfer.Location = new System.Drawing.Point(455, 0);
            lblMaxTransfer.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblMaxTransfer.Name = "lblMaxTransfer";
            lblMaxTransfer.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            lblMaxTransfer.PrivacyModeReplacementText = "***";
            lblMaxTransfer.Size = new System.Drawing.Size(92, 41);
            lblMaxTransfer.TabIndex = 8;
            lblMaxTransfer.TabStop = true;
            lblMaxTransfer.Text = "Max";
            lblMaxTransfer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblMaxTransfer.LinkClicked += lblMaxTransfer_LinkClicked;
            // 
            // lblUserWarning
            // 
            lblUserWarning.AutoEllipsis = true;
            lblUserWarning.Dock = System.Windows.Forms.DockStyle.Fill;
            lblUserWarning.Location = new System.Drawing.Point(0, 427);
            lblUserWarning.Margin = new System.Windows.Forms.Padding(0);
            lblUserWarning.Name = "lblUserWarning";
            lblUserWarning.Padding = new System.Windows.Forms.Padding(35, 5, 35, 0);
            lblUserWarning.Size = new System.Drawing.Size(582, 49);
            lblUserWarning.TabIndex = 12;
            lblUserWarning.Text = "Warning message";
            // 
            // panel6
            // 
            panel6.Controls.Add(ucCustomLabel1);
            panel6.Controls.Add(lblInfoAccount);
            panel6.Dock = System.Windows.Forms.DockStyle.Top;
            panel6.Location = new System.Drawing.Point(0, 80);
            panel6.Name = "panel6";
            panel6.Padding = new System.Windows.Forms.Padding(29, 0, 30, 0);
            panel6.Size = new System.Drawing.Size(582, 40);
            panel6.TabIndex = 13;
            // 
            // lblInfoAccount
            // 
            lblInfoAccount.Cursor = System.Windows.Forms.Cursors.Help;
            lblInfoAccount.Dock = System.Windows.Forms.DockStyle.Right;
            lblInfoAccount.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblInfoAccount.HideInPrivacyMode = false;
            lblInfoAccount.Image = (System.Drawing.Image)resources.GetObject("lblInfoAccount.Image");
            lblInfoAccount.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            lblInfoAccount.Location = new System.Drawing.Point(514, 0);
            lblInfoAccount.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblInfoAccount.Name = "lblInfoAccount";
            lblInfoAccount.PrivacyModeReplacementText = "***";
            lblInfoAccount.Size = new System.Drawing.Size(38, 40);
            lblInfoAccount.TabIndex = 2;
            lblInfoAccount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblInfoAccount.WidgetLabelFontSize = 15F;
            lblInfoAccount.Click += lblInfo_Click;
            // 
            // toolTip1
            // 
            toolTip1.BackColor = System.Drawing.SystemColors.Control;
            toolTip1.ToolTipTitle = "Transfers";
            // 
            // lblInfoCoin
            // 
            lblInfoCoin.Cursor = System.Windows.Forms.Cursors.Help;
            lblInfoCoin.Dock = System.Windows.Forms.DockStyle.Right;
            lblInfoCoin.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblInfoCoin.HideInPrivacyMode = false;
            lblInfoCoin.Image = (System.Drawing.Image)resources.GetObject("lblInfoCoin.Image");
            lblInfoCoin.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            lblInfoCoin.Location = new System.Drawing.Point(514, 0);
            lblInfoCoin.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblInfoCoin.Name = "lblInfoCoin";
            lblInfoCoin.PrivacyModeReplacementText = "***";
            lblInfoCoin.Size = new System.Drawing.Size(38, 40);
            lblInfoCoin.TabIndex = 2;
            lblInfoCoin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            toolTip1.SetToolTip(lblInfoCoin, "Only coins with positive transferable balance are shown ");
            lblInfoCoin.WidgetLabelFontSize = 15F;
            lblInfoCoin.Click += lblInfo_Click;
            // 
            // panel7
            // 
            panel7.Controls.Add(ucCustomLabel4);
            panel7.Controls.Add(lblInfoCoin);
            panel7.Dock = System.Windows.Forms.DockStyle.Top;
            panel7.Location = new System.Drawing.Point(0, 253);
            panel7.Name = "panel7";
            panel7.Padding = new System.Windows.Forms.Padding(29, 0, 30, 0);
            panel7.Size = new System.Drawing.Size(582, 40);
            panel7.TabIndex = 14;
            // 
            // ucCustomLabel4
            // 
            ucCustomLabel4.Dock = System.Windows.Forms.DockStyle.Top;
            ucCustomLabel4.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            ucCustomLabel4.HideInPrivacyMode = false;
            ucCustomLabel4.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            ucCustomLabel4.Location = new System.Drawing.Point(29, 0);
            ucCustomLabel4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            ucCustomLabel4.Name = "ucCustomLabel4";
            ucCustomLabel4.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            ucCustomLabel4.PrivacyModeReplacementText = "***";
            ucCustomLabel4.Size = new System.Drawing.Size(485, 40);
            ucCustomLabel4.TabIndex = 6;
            ucCustomLabel4.Text = "Coin:";
            ucCustomLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            ucCustomLabel4.WidgetLabelFontSize = 15F;
            // 
            // ucAmount
            // 
            ucAmount.AllowZeroValue = false;
            ucAmount.BackColor = System.Drawing.Color.White;
            ucAmount.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            ucAmount.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            ucAmount.Dock = System.Windows.Forms.DockStyle.Top;
            ucAmount.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            ucAmount.HideOnMouseClickOffControl = false;
            ucAmount.HighlightCurrency = false;
            ucAmount.HighlightOnFocus = false;
            ucAmount.IncrementDecrementWidth = 39;
            ucAmount.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
            ucAmount.IsApproxomateValue = false;
            ucAmount.IsDefaultQuantityUnit = false;
            ucAmount.IsEditData = false;
            ucAmount.Location = new System.Drawing.Point(35, 0);
            ucAmount.Margin = new System.Windows.Forms.Padding(6, 4, 6, 4);
            ucAmount.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
            ucAmount.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            ucAmount.Name = "ucAmount";
            ucAmount.PaddingFillColour = System.Drawing.Color.FromArgb(37, 86, 95);
            ucAmount.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.ReadFromUserSettings;
            ucAmount.SelectedCurrency = "";
            ucAmount.ShowAcceptButton = false;
            ucAmount.ShowIncrementButtons = true;
            ucAmount.Size = new System.Drawing.Size(512, 43);
            ucAmount.TabIndex = 15;
            ucAmount.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            ucAmount.TextBoxFont = new System.Drawing.Font("Segoe UI Semibold", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            ucAmount.ValidateOnValueChange = true;
            ucAmount.Value = new decimal(new int[] { 0, 0, 0, 0 });
            ucAmount.ValueSelectionWidgetEnabled = false;
            ucAmount.CurrencyType = default;
            // 
            // panel8
            // 
            panel8.Controls.Add(ucAmount);
            panel8.Dock = System.Windows.Forms.DockStyle.Top;
            panel8.Location = new System.Drawing.Point(0, 380);
            panel8.Name = "panel8";
            panel8.Padding = new System.Windows.Forms.Padding(35, 0, 35, 0);
            panel8.Size = new System.Drawing.Size(582, 47);
            panel8.TabIndex = 16;
            // 
            // panel9
            // 
            panel9.Controls.Add(swSearchableDropDown1);
            panel9.Dock = System.Windows.Forms.DockStyle.Top;
            panel9.Location = new System.Drawing.Point(0, 293);
            panel9.Name = "panel9";
            panel9.Padding = new System.Windows.Forms.Padding(35, 0, 35, 0);
            panel9.Size = new System.Drawing.Size(582, 46);
            panel9.TabIndex = 17;
            // 
            // swSearchableDropDown1
            // 
            swSearchableDropDown1.Dock = System.Windows.Forms.DockStyle.Fill;
            swSearchableDropDown1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            swSearchableDropDown1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            swSearchableDropDown1.FontStyle = System.Drawing.FontStyle.Regular;
            swSearchableDropDown1.Image = null;
            swSearchableDropDown1.ImageDisabled = null;
            swSearchableDropDown1.Items = (System.Collections.Generic.List<object>)resources.GetObject("swSearchableDropDown1.Items");
            swSearchableDropDown1.Location = new System.Drawing.Point(35, 0);
            swSearchableDropDown1.Name = "swSearchableDropDown1";
            swSearchableDropDown1.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            swSearchableDropDown1.SelectedItem = null;
            swSearchableDropDown1.ShowBorder = true;
            swSearchableDropDown1.Size = new System.Drawing.Size(512, 46);
            swSearchableDropDown1.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            swSearchableDropDown1.TabIndex = 10;
            swSearchableDropDown1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            swSearchableDropDown1.UseVisualStyleBackColor = true;
            swSearchableDropDown1.SelectionChanged += swSearchableDropDown1_SelectionChanged;
            // 
            // panel10
            // 
            panel10.Controls.Add(ucAccount);
            panel10.Dock = System.Windows.Forms.DockStyle.Top;
            panel10.Location = new System.Drawing.Point(0, 120);
            panel10.Name = "panel10";
            panel10.Padding = new System.Windows.Forms.Padding(35, 0, 35, 0);
            panel10.Size = new System.Drawing.Size(582, 46);
            panel10.TabIndex = 18;
            // 
            // pnlInner
            // 
            pnlInner.Controls.Add(lblUserWarning);
            pnlInner.Controls.Add(panel8);
            pnlInner.Controls.Add(panel5);
            pnlInner.Controls.Add(panel9);
            pnlInner.Controls.Add(panel7);
            pnlInner.Controls.Add(panel1);
            pnlInner.Controls.Add(panel10);
            pnlInner.Controls.Add(panel6);
            pnlInner.Controls.Add(lblTitle);
            pnlInner.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlInner.Location = new System.Drawing.Point(4, 4);
            pnlInner.Name = "pnlInner";
            pnlInner.Size = new System.Drawing.Size(582, 476);
            pnlInner.TabIndex = 19;
            // 
            // pnlOuter
            // 
            pnlOuter.Controls.Add(pnlInner);
            pnlOuter.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlOuter.Location = new System.Drawing.Point(0, 0);
            pnlOuter.Name = "pnlOuter";
            pnlOuter.Padding = new System.Windows.Forms.Padding(4);
            pnlOuter.Size = new System.Drawing.Size(590, 484);
            pnlOuter.TabIndex = 20;
            // 
            // frmWalletTransfer
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(590, 542);
            Controls.Add(pnlOuter);
            Controls.Add(ucFooter);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmWalletTransfer";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Sandwich";
            FormClosing += frmWalletTransfer_FormClosing;
            Load += frmWalletTransfer_Load;
            panel1.ResumeLayout(false);
            panel4.ResumeLayout(false);
            panel3.ResumeLayout(false);
            panel2.ResumeLayout(false);
            panel5.ResumeLayout(false);
            panel6.ResumeLayout(false);
            panel7.ResumeLayout(false);
            panel8.ResumeLayout(false);
            panel9.ResumeLayout(false);
            panel10.ResumeLayout(false);
            pnlInner.ResumeLayout(false);
            pnlOuter.ResumeLayout(false);
            ResumeLayout(false);
        }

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
