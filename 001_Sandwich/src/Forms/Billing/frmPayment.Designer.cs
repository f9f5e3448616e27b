namespace Sandwich.Forms.Billing
{
    partial class frmPayment
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPayment));
            lnkAmount = new Sandwich.CustomControls.swLinkLabel();
            lnkAddress = new Sandwich.CustomControls.swLinkLabel();
            lblHeader = new Sandwich.CustomControls.swLabel();
            lblSendExact = new Sandwich.CustomControls.swLabel();
            pnlWaitingForPayment = new System.Windows.Forms.Panel();
            tpnlAddress = new System.Windows.Forms.TableLayoutPanel();
            lblAmountCopied = new Sandwich.CustomControls.swLabel();
            lblPartialPaymentRecieved = new Sandwich.CustomControls.swLabel();
            lblAddress = new Sandwich.CustomControls.swLabel();
            lblAddressCopied = new Sandwich.CustomControls.swLabel();
            lblAddressWarning = new Sandwich.CustomControls.swLabel();
            tpnlAddressQR = new System.Windows.Forms.TableLayoutPanel();
            picQRCode = new System.Windows.Forms.PictureBox();
            pnlWarningSpacer = new System.Windows.Forms.Panel();
            pnlWarningInner = new System.Windows.Forms.Panel();
            tpnlLastDeposits = new System.Windows.Forms.TableLayoutPanel();
            lblExpiry = new System.Windows.Forms.Label();
            lblSeconds = new System.Windows.Forms.Label();
            lblHours_Label = new System.Windows.Forms.Label();
            lblMinutes = new System.Windows.Forms.Label();
            lblDays_Label = new System.Windows.Forms.Label();
            lblDays = new System.Windows.Forms.Label();
            lblHours = new System.Windows.Forms.Label();
            lblMinutes_Label = new System.Windows.Forms.Label();
            lblSeconds_Label = new System.Windows.Forms.Label();
            pnlPaymentSetup = new System.Windows.Forms.Panel();
            pnlAmountDue = new System.Windows.Forms.Panel();
            lnkAmountDue = new Sandwich.CustomControls.swLinkLabel();
            lblAmountDue_Label = new Sandwich.CustomControls.swLabel();
            nvcPaymentAmount = new Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl();
            lblPaymentAmount = new Sandwich.CustomControls.swLabel();
            picSelectedCoin = new System.Windows.Forms.PictureBox();
            btnCreatePaymentRequest = new Sandwich.CustomControls.swButton();
            lnkPoweredByLink = new Sandwich.CustomControls.swLinkLabel();
            pnlWaitingForConfirmation = new System.Windows.Forms.Panel();
            pnlTransactions = new System.Windows.Forms.Panel();
            swLabel2 = new Sandwich.CustomControls.swLabel();
            lblPaymentDetailMessage = new Sandwich.CustomControls.swLabel();
            pnlSelectCurrency = new System.Windows.Forms.Panel();
            tpnlSelectCurrency = new System.Windows.Forms.TableLayoutPanel();
            pnlWarning = new System.Windows.Forms.Panel();
            lblERC20Only = new Sandwich.CustomControls.swLabel();
            btnLTC = new Sandwich.CustomControls.swButton();
            btnUSDT = new Sandwich.CustomControls.swButton();
            btnUSDC = new Sandwich.CustomControls.swButton();
            pnlWaitingForPayment.SuspendLayout();
            tpnlAddress.SuspendLayout();
            tpnlAddressQR.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)picQRCode).BeginInit();
            pnlWarningSpacer.SuspendLayout();
            pnlWarningInner.SuspendLayout();
            tpnlLastDeposits.SuspendLayout();
            pnlPaymentSetup.SuspendLayout();
            pnlAmountDue.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)picSelectedCoin).BeginInit();
            pnlWaitingForConfirmation.SuspendLayout();
            pnlSelectCurrency.SuspendLayout();
            tpnlSelectCurrency.SuspendLayout();
            pnlWarning.SuspendLayout();
            SuspendLayout();
            // 
            // lnkAmount
            // 
            lnkAmount.DisabledLinkColor = System.Drawing.Color.DimGray;
            lnkAmount.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lnkAmount.HideInPrivacyMode = false;
            lnkAmount.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lnkAmount.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            lnkAmount.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            lnkAmount.Location = new System.Drawing.Point(40, 70);
            lnkAmount.Margin = new System.Windows.Forms.Padding(0);
            lnkAmount.Name = "lnkAmount";
            lnkAmount.PrivacyModeReplacementText = "***";
            lnkAmount.Size = new System.Drawing.Size(267, 20);
            lnkAmount.TabIndex = 0;
            lnkAmount.TabStop = true;
            lnkAmount.Text = "XXX USDC";
            lnkAmount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lnkAmount.LinkClicked += lnkAddress_LinkClicked;
            lnkAmount.Paint += lnkAmount_Paint;
            // 
            // lnkAddress
            // 
            lnkAddress.AutoEllipsis = true;
            lnkAddress.DisabledLinkColor = System.Drawing.Color.DimGray;
            lnkAddress.Dock = System.Windows.Forms.DockStyle.Fill;
            lnkAddress.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lnkAddress.HideInPrivacyMode = false;
            lnkAddress.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lnkAddress.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            lnkAddress.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            lnkAddress.Location = new System.Drawing.Point(40, 20);
            lnkAddress.Margin = new System.Windows.Forms.Padding(0);
            lnkAddress.Name = "lnkAddress";
            lnkAddress.PrivacyModeReplacementText = "***";
            lnkAddress.Size = new System.Drawing.Size(267, 20);
            lnkAddress.TabIndex = 1;
            lnkAddress.TabStop = true;
            lnkAddress.Text = "GAEXAMPLEPAYMENTADDRESS0000000000000000000000000000000000";
            lnkAddress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lnkAddress.LinkClicked += lnkAddress_LinkClicked;
            // 
            // lblHeader
            // 
            lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
            lblHeader.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            lblHeader.HideInPrivacyMode = false;
            lblHeader.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            lblHeader.Location = new System.Drawing.Point(4, 384);
            lblHeader.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblHeader.Name = "lblHeader";
            lblHeader.PrivacyModeReplacementText = "***";
            lblHeader.Size = new System.Drawing.Size(347, 60);
            lblHeader.TabIndex = 2;
            lblHeader.Text = "Select Payment Currency";
            lblHeader.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lblHeader.WidgetLabelFontSize = 15F;
            // 
            // lblSendExact
            // 
            lblSendExact.Dock = System.Windows.Forms.DockStyle.Fill;
            lblSendExact.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            lblSendExact.HideInPrivacyMode = false;
            lblSendExact.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            lblSendExact.Location = new System.Drawing.Point(1, 1);
            lblSendExact.Margin = new System.Windows.Forms.Padding(0);
            lblSendExact.Name = "lblSendExact";
            lblSendExact.PrivacyModeReplacementText = "***";
            lblSendExact.Size = new System.Drawing.Size(275, 33);
            lblSendExact.TabIndex = 3;
            lblSendExact.Text = "Send the EXACT amount on Ethereum (ERC20)";
            lblSendExact.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lblSendExact.WidgetLabelFontSize = 15F;
            // 
            // pnlWaitingForPayment
            // 
            pnlWaitingForPayment.Controls.Add(tpnlAddress);
            pnlWaitingForPayment.Controls.Add(lblAddressWarning);
            pnlWaitingForPayment.Controls.Add(tpnlAddressQR);
            pnlWaitingForPayment.Controls.Add(pnlWarningSpacer);
            pnlWaitingForPayment.Controls.Add(tpnlLastDeposits);
            pnlWaitingForPayment.Dock = System.Windows.Forms.DockStyle.Top;
            pnlWaitingForPayment.Location = new System.Drawing.Point(4, 1204);
            pnlWaitingForPayment.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlWaitingForPayment.Name = "pnlWaitingForPayment";
            pnlWaitingForPayment.Size = new System.Drawing.Size(347, 380);
            pnlWaitingForPayment.TabIndex = 4;
            // 
            // tpnlAddress
            // 
            tpnlAddress.AutoSize = true;
            tpnlAddress.ColumnCount = 3;
            tpnlAddress.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            tpnlAddress.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tpnlAddress.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            tpnlAddress.Controls.Add(lnkAmount, 1, 3);
            tpnlAddress.Controls.Add(lblAmountCopied, 2, 3);
            tpnlAddress.Controls.Add(lblPartialPaymentRecieved, 1, 2);
            tpnlAddress.Controls.Add(lblAddress, 1, 0);
            tpnlAddress.Controls.Add(lnkAddress, 1, 1);
            tpnlAddress.Controls.Add(lblAddressCopied, 2, 1);
            tpnlAddress.Dock = System.Windows.Forms.DockStyle.Top;
            tpnlAddress.Location = new System.Drawing.Point(0, 285);
            tpnlAddress.Name = "tpnlAddress";
            tpnlAddress.RowCount = 4;
            tpnlAddress.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tpnlAddress.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tpnlAddress.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tpnlAddress.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tpnlAddress.Size = new System.Drawing.Size(347, 90);
            tpnlAddress.TabIndex = 36;
            // 
            // lblAmountCopied
            // 
            lblAmountCopied.Dock = System.Windows.Forms.DockStyle.Fill;
            lblAmountCopied.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblAmountCopied.HideInPrivacyMode = false;
            lblAmountCopied.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            lblAmountCopied.Location = new System.Drawing.Point(307, 70);
            lblAmountCopied.Margin = new System.Windows.Forms.Padding(0);
            lblAmountCopied.Name = "lblAmountCopied";
            lblAmountCopied.PrivacyModeReplacementText = "***";
            lblAmountCopied.Size = new System.Drawing.Size(40, 20);
            lblAmountCopied.TabIndex = 8;
            lblAmountCopied.Text = "Copied";
            lblAmountCopied.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblAmountCopied.WidgetLabelFontSize = 15F;
            // 
            // lblPartialPaymentRecieved
            // 
            lblPartialPaymentRecieved.Dock = System.Windows.Forms.DockStyle.Fill;
            lblPartialPaymentRecieved.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            lblPartialPaymentRecieved.HideInPrivacyMode = false;
            lblPartialPaymentRecieved.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            lblPartialPaymentRecieved.Location = new System.Drawing.Point(40, 40);
            lblPartialPaymentRecieved.Margin = new System.Windows.Forms.Padding(0);
            lblPartialPaymentRecieved.Name = "lblPartialPaymentRecieved";
            lblPartialPaymentRecieved.PrivacyModeReplacementText = "***";
            lblPartialPaymentRecieved.Size = new System.Drawing.Size(267, 30);
            lblPartialPaymentRecieved.TabIndex = 35;
            lblPartialPaymentRecieved.Text = "Amount";
            lblPartialPaymentRecieved.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            lblPartialPaymentRecieved.WidgetLabelFontSize = 15F;
            // 
            // lblAddress
            // 
            lblAddress.Dock = System.Windows.Forms.DockStyle.Fill;
            lblAddress.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            lblAddress.HideInPrivacyMode = false;
            lblAddress.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            lblAddress.Location = new System.Drawing.Point(40, 0);
            lblAddress.Margin = new System.Windows.Forms.Padding(0);
            lblAddress.Name = "lblAddress";
            lblAddress.PrivacyModeReplacementText = "***";
            lblAddress.Size = new System.Drawing.Size(267, 20);
            lblAddress.TabIndex = 5;
            lblAddress.Text = "Address";
            lblAddress.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            lblAddress.WidgetLabelFontSize = 15F;
            // 
            // lblAddressCopied
            // 
            lblAddressCopied.Dock = System.Windows.Forms.DockStyle.Fill;
            lblAddressCopied.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblAddressCopied.HideInPrivacyMode = false;
            lblAddressCopied.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            lblAddressCopied.Location = new System.Drawing.Point(307, 20);
            lblAddressCopied.Margin = new System.Windows.Forms.Padding(0);
            lblAddressCopied.Name = "lblAddressCopied";
            lblAddressCopied.PrivacyModeReplacementText = "***";
            lblAddressCopied.Size = new System.Drawing.Size(40, 20);
            lblAddressCopied.TabIndex = 9;
            lblAddressCopied.Text = "Copied";
            lblAddressCopied.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblAddressCopied.WidgetLabelFontSize = 15F;
            // 
            // lblAddressWarning
            // 
            lblAddressWarning.Dock = System.Windows.Forms.DockStyle.Top;
            lblAddressWarning.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblAddressWarning.HideInPrivacyMode = false;
            lblAddressWarning.LabelType = Sandwich.CustomControls.swLabel.Type.Error;
            lblAddressWarning.Location = new System.Drawing.Point(0, 255);
            lblAddressWarning.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblAddressWarning.Name = "lblAddressWarning";
            lblAddressWarning.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            lblAddressWarning.PrivacyModeReplacementText = "***";
            lblAddressWarning.Size = new System.Drawing.Size(347, 30);
            lblAddressWarning.TabIndex = 6;
            lblAddressWarning.Text = "Do not reuse this address";
            lblAddressWarning.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            lblAddressWarning.WidgetLabelFontSize = 15F;
            // 
            // tpnlAddressQR
            // 
            tpnlAddressQR.ColumnCount = 3;
            tpnlAddressQR.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tpnlAddressQR.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            tpnlAddressQR.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tpnlAddressQR.Controls.Add(picQRCode, 1, 0);
            tpnlAddressQR.Dock = System.Windows.Forms.DockStyle.Top;
            tpnlAddressQR.Location = new System.Drawing.Point(0, 115);
            tpnlAddressQR.Name = "tpnlAddressQR";
            tpnlAddressQR.RowCount = 1;
            tpnlAddressQR.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tpnlAddressQR.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tpnlAddressQR.Size = new System.Drawing.Size(347, 140);
            tpnlAddressQR.TabIndex = 8;
            // 
            // picQRCode
            // 
            picQRCode.Dock = System.Windows.Forms.DockStyle.Fill;
            picQRCode.Location = new System.Drawing.Point(103, 0);
            picQRCode.Margin = new System.Windows.Forms.Padding(0);
            picQRCode.Name = "picQRCode";
            picQRCode.Size = new System.Drawing.Size(140, 140);
            picQRCode.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            picQRCode.TabIndex = 7;
            picQRCode.TabStop = false;
            // 
            // pnlWarningSpacer
            // 
            pnlWarningSpacer.Controls.Add(pnlWarningInner);
            pnlWarningSpacer.Dock = System.Windows.Forms.DockStyle.Top;
            pnlWarningSpacer.Location = new System.Drawing.Point(0, 70);
            pnlWarningSpacer.Name = "pnlWarningSpacer";
            pnlWarningSpacer.Padding = new System.Windows.Forms.Padding(35, 0, 35, 10);
            pnlWarningSpacer.Size = new System.Drawing.Size(347, 45);
            pnlWarningSpacer.TabIndex = 37;
            // 
            // pnlWarningInner
            // 
            pnlWarningInner.Controls.Add(lblSendExact);
            pnlWarningInner.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlWarningInner.Location = new System.Drawing.Point(35, 0);
            pnlWarningInner.Name = "pnlWarningInner";
            pnlWarningInner.Padding = new System.Windows.Forms.Padding(1);
            pnlWarningInner.Size = new System.Drawing.Size(277, 35);
            pnlWarningInner.TabIndex = 0;
            pnlWarningInner.Paint += pnlWarning_Paint;
            // 
            // tpnlLastDeposits
            // 
            tpnlLastDeposits.ColumnCount = 5;
            tpnlLastDeposits.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            tpnlLastDeposits.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            tpnlLastDeposits.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            tpnlLastDeposits.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            tpnlLastDeposits.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            tpnlLastDeposits.Controls.Add(lblExpiry, 0, 0);
            tpnlLastDeposits.Controls.Add(lblSeconds, 4, 1);
            tpnlLastDeposits.Controls.Add(lblHours_Label, 2, 0);
            tpnlLastDeposits.Controls.Add(lblMinutes, 3, 1);
            tpnlLastDeposits.Controls.Add(lblDays_Label, 1, 0);
            tpnlLastDeposits.Controls.Add(lblDays, 1, 1);
            tpnlLastDeposits.Controls.Add(lblHours, 2, 1);
            tpnlLastDeposits.Controls.Add(lblMinutes_Label, 3, 0);
            tpnlLastDeposits.Controls.Add(lblSeconds_Label, 4, 0);
            tpnlLastDeposits.Dock = System.Windows.Forms.DockStyle.Top;
            tpnlLastDeposits.Location = new System.Drawing.Point(0, 0);
            tpnlLastDeposits.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            tpnlLastDeposits.Name = "tpnlLastDeposits";
            tpnlLastDeposits.Padding = new System.Windows.Forms.Padding(30, 10, 30, 15);
            tpnlLastDeposits.RowCount = 2;
            tpnlLastDeposits.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 63.636364F));
            tpnlLastDeposits.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 36.363636F));
            tpnlLastDeposits.Size = new System.Drawing.Size(347, 70);
            tpnlLastDeposits.TabIndex = 34;
            // 
            // lblExpiry
            // 
            lblExpiry.AutoSize = true;
            lblExpiry.Dock = System.Windows.Forms.DockStyle.Fill;
            lblExpiry.Font = new System.Drawing.Font("Segoe UI Semibold", 9F);
            lblExpiry.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
            lblExpiry.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblExpiry.Location = new System.Drawing.Point(34, 10);
            lblExpiry.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblExpiry.Name = "lblExpiry";
            tpnlLastDeposits.SetRowSpan(lblExpiry, 2);
            lblExpiry.Size = new System.Drawing.Size(49, 45);
            lblExpiry.TabIndex = 37;
            lblExpiry.Text = "Expiry";
            lblExpiry.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblSeconds
            // 
            lblSeconds.AutoSize = true;
            lblSeconds.Dock = System.Windows.Forms.DockStyle.Fill;
            lblSeconds.Font = new System.Drawing.Font("Segoe UI", 11F);
            lblSeconds.ForeColor = System.Drawing.Color.FromArgb(27, 86, 95);
            lblSeconds.Location = new System.Drawing.Point(262, 38);
            lblSeconds.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblSeconds.Name = "lblSeconds";
            lblSeconds.Size = new System.Drawing.Size(51, 17);
            lblSeconds.TabIndex = 35;
            lblSeconds.Text = "-";
            lblSeconds.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHours_Label
            // 
            lblHours_Label.AutoSize = true;
            lblHours_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            lblHours_Label.Font = new System.Drawing.Font("Segoe UI Semibold", 9F);
            lblHours_Label.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
            lblHours_Label.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblHours_Label.Location = new System.Drawing.Point(148, 10);
            lblHours_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblHours_Label.Name = "lblHours_Label";
            lblHours_Label.Size = new System.Drawing.Size(49, 28);
            lblHours_Label.TabIndex = 22;
            lblHours_Label.Text = "Hours";
            lblHours_Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblMinutes
            // 
            lblMinutes.AutoSize = true;
            lblMinutes.Dock = System.Windows.Forms.DockStyle.Fill;
            lblMinutes.Font = new System.Drawing.Font("Segoe UI", 11F);
            lblMinutes.ForeColor = System.Drawing.Color.FromArgb(27, 86, 95);
            lblMinutes.Location = new System.Drawing.Point(205, 38);
            lblMinutes.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblMinutes.Name = "lblMinutes";
            lblMinutes.Size = new System.Drawing.Size(49, 17);
            lblMinutes.TabIndex = 26;
            lblMinutes.Text = "-";
            lblMinutes.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDays_Label
            // 
            lblDays_Label.AutoSize = true;
            lblDays_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            lblDays_Label.Font = new System.Drawing.Font("Segoe UI Semibold", 9F);
            lblDays_Label.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
            lblDays_Label.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblDays_Label.Location = new System.Drawing.Point(91, 10);
            lblDays_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblDays_Label.Name = "lblDays_Label";
            lblDays_Label.Size = new System.Drawing.Size(49, 28);
            lblDays_Label.TabIndex = 30;
            lblDays_Label.Text = "Days";
            lblDays_Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDays
            // 
            lblDays.AutoSize = true;
            lblDays.Dock = System.Windows.Forms.DockStyle.Fill;
            lblDays.Font = new System.Drawing.Font("Segoe UI", 11F);
            lblDays.ForeColor = System.Drawing.Color.FromArgb(27, 86, 95);
            lblDays.Location = new System.Drawing.Point(91, 38);
            lblDays.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblDays.Name = "lblDays";
            lblDays.Size = new System.Drawing.Size(49, 17);
            lblDays.TabIndex = 25;
            lblDays.Text = "-";
            lblDays.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHours
            // 
            lblHours.AutoSize = true;
            lblHours.Dock = System.Windows.Forms.DockStyle.Fill;
            lblHours.Font = new System.Drawing.Font("Segoe UI", 11F);
            lblHours.ForeColor = System.Drawing.Color.FromArgb(27, 86, 95);
            lblHours.Location = new System.Drawing.Point(148, 38);
            lblHours.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblHours.Name = "lblHours";
            lblHours.Size = new System.Drawing.Size(49, 17);
            lblHours.TabIndex = 30;
            lblHours.Text = "-";
            lblHours.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblMinutes_Label
            // 
            lblMinutes_Label.AutoSize = true;
            lblMinutes_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            lblMinutes_Label.Font = new System.Drawing.Font("Segoe UI Semibold", 9F);
            lblMinutes_Label.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
            lblMinutes_Label.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblMinutes_Label.Location = new System.Drawing.Point(205, 10);
            lblMinutes_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblMinutes_Label.Name = "lblMinutes_Label";
            lblMinutes_Label.Size = new System.Drawing.Size(49, 28);
            lblMinutes_Label.TabIndex = 29;
            lblMinutes_Label.Text = "Mins";
            lblMinutes_Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblSeconds_Label
            // 
            lblSeconds_Label.AutoSize = true;
            lblSeconds_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            lblSeconds_Label.Font = new System.Drawing.Font("Segoe UI Semibold", 9F);
            lblSeconds_Label.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
            lblSeconds_Label.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblSeconds_Label.Location = new System.Drawing.Point(262, 10);
            lblSeconds_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblSeconds_Label.Name = "lblSeconds_Label";
            lblSeconds_Label.Size = new System.Drawing.Size(51, 28);
            lblSeconds_Label.TabIndex = 36;
            lblSeconds_Label.Text = "Secs";
            lblSeconds_Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlPaymentSetup
            // 
            pnlPaymentSetup.Controls.Add(pnlAmountDue);
            pnlPaymentSetup.Controls.Add(nvcPaymentAmount);
            pnlPaymentSetup.Controls.Add(lblPaymentAmount);
            pnlPaymentSetup.Controls.Add(picSelectedCoin);
            pnlPaymentSetup.Controls.Add(btnCreatePaymentRequest);
            pnlPaymentSetup.Dock = System.Windows.Forms.DockStyle.Top;
            pnlPaymentSetup.Location = new System.Drawing.Point(4, 824);
            pnlPaymentSetup.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlPaymentSetup.Name = "pnlPaymentSetup";
            pnlPaymentSetup.Padding = new System.Windows.Forms.Padding(35, 4, 35, 20);
            pnlPaymentSetup.Size = new System.Drawing.Size(347, 380);
            pnlPaymentSetup.TabIndex = 5;
            // 
            // pnlAmountDue
            // 
            pnlAmountDue.Controls.Add(lnkAmountDue);
            pnlAmountDue.Controls.Add(lblAmountDue_Label);
            pnlAmountDue.Dock = System.Windows.Forms.DockStyle.Top;
            pnlAmountDue.Location = new System.Drawing.Point(35, 192);
            pnlAmountDue.Name = "pnlAmountDue";
            pnlAmountDue.Size = new System.Drawing.Size(277, 59);
            pnlAmountDue.TabIndex = 7;
            // 
            // lnkAmountDue
            // 
            lnkAmountDue.DisabledLinkColor = System.Drawing.Color.DimGray;
            lnkAmountDue.Dock = System.Windows.Forms.DockStyle.Fill;
            lnkAmountDue.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lnkAmountDue.HideInPrivacyMode = false;
            lnkAmountDue.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lnkAmountDue.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            lnkAmountDue.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            lnkAmountDue.Location = new System.Drawing.Point(120, 0);
            lnkAmountDue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lnkAmountDue.Name = "lnkAmountDue";
            lnkAmountDue.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            lnkAmountDue.PrivacyModeReplacementText = "***";
            lnkAmountDue.Size = new System.Drawing.Size(157, 59);
            lnkAmountDue.TabIndex = 2;
            lnkAmountDue.TabStop = true;
            lnkAmountDue.Text = "$ -890";
            lnkAmountDue.TextAlign = System.Drawing.ContentAlignment.TopRight;
            lnkAmountDue.LinkClicked += lnkAmountDue_LinkClicked;
            // 
            // lblAmountDue_Label
            // 
            lblAmountDue_Label.Dock = System.Windows.Forms.DockStyle.Left;
            lblAmountDue_Label.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            lblAmountDue_Label.HideInPrivacyMode = false;
            lblAmountDue_Label.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            lblAmountDue_Label.Location = new System.Drawing.Point(0, 0);
            lblAmountDue_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblAmountDue_Label.Name = "lblAmountDue_Label";
            lblAmountDue_Label.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            lblAmountDue_Label.PrivacyModeReplacementText = "***";
            lblAmountDue_Label.Size = new System.Drawing.Size(120, 59);
            lblAmountDue_Label.TabIndex = 4;
            lblAmountDue_Label.Text = "Amount Due: ";
            lblAmountDue_Label.WidgetLabelFontSize = 15F;
            // 
            // nvcPaymentAmount
            // 
            nvcPaymentAmount.AllowNegativeValues = false;
            nvcPaymentAmount.AllowZeroValue = false;
            nvcPaymentAmount.BackColor = System.Drawing.Color.White;
            nvcPaymentAmount.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            nvcPaymentAmount.ButtonStyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            nvcPaymentAmount.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F);
            nvcPaymentAmount.Dock = System.Windows.Forms.DockStyle.Top;
            nvcPaymentAmount.HideOnMouseClickOffControl = false;
            nvcPaymentAmount.HighlightCurrency = false;
            nvcPaymentAmount.HighlightOnFocus = false;
            nvcPaymentAmount.IncrementDecrementWidth = 20;
            nvcPaymentAmount.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
            nvcPaymentAmount.IsApproxomateValue = false;
            nvcPaymentAmount.IsDefaultQuantityUnit = false;
            nvcPaymentAmount.IsEditData = false;
            nvcPaymentAmount.Location = new System.Drawing.Point(35, 152);
            nvcPaymentAmount.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            nvcPaymentAmount.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
            nvcPaymentAmount.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            nvcPaymentAmount.Name = "nvcPaymentAmount";
            nvcPaymentAmount.Padding = new System.Windows.Forms.Padding(1);
            nvcPaymentAmount.PaddingFillColour = System.Drawing.Color.FromArgb(37, 86, 95);
            nvcPaymentAmount.PricingWidgetSelectAndExecuteSettings = Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysShow;
            nvcPaymentAmount.SelectedCurrency = "USD";
            nvcPaymentAmount.SetMinQuantityOnValidationFailed = false;
            nvcPaymentAmount.ShowAcceptButton = false;
            nvcPaymentAmount.ShowIncrementButtons = true;
            nvcPaymentAmount.Size = new System.Drawing.Size(277, 40);
            nvcPaymentAmount.TabIndex = 0;
            nvcPaymentAmount.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            nvcPaymentAmount.TextBoxFont = new System.Drawing.Font("Segoe UI", 11.25F);
            nvcPaymentAmount.ValidateOnValueChange = true;
            nvcPaymentAmount.Value = new decimal(new int[] { 0, 0, 0, 0 });
            nvcPaymentAmount.ValueSelectionWidgetEnabled = true;
            nvcPaymentAmount.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
            // 
            // lblPaymentAmount
            // 
            lblPaymentAmount.Dock = System.Windows.Forms.DockStyle.Top;
            lblPaymentAmount.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            lblPaymentAmount.HideInPrivacyMode = false;
            lblPaymentAmount.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            lblPaymentAmount.Location = new System.Drawing.Point(35, 91);
            lblPaymentAmount.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblPaymentAmount.Name = "lblPaymentAmount";
            lblPaymentAmount.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
            lblPaymentAmount.PrivacyModeReplacementText = "***";
            lblPaymentAmount.Size = new System.Drawing.Size(277, 61);
            lblPaymentAmount.TabIndex = 6;
            lblPaymentAmount.Text = "Payment amount: (min $100)";
            lblPaymentAmount.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            lblPaymentAmount.WidgetLabelFontSize = 15F;
            // 
            // picSelectedCoin
            // 
            picSelectedCoin.Dock = System.Windows.Forms.DockStyle.Top;
            picSelectedCoin.Image = (System.Drawing.Image)resources.GetObject("picSelectedCoin.Image");
            picSelectedCoin.Location = new System.Drawing.Point(35, 4);
            picSelectedCoin.Name = "picSelectedCoin";
            picSelectedCoin.Size = new System.Drawing.Size(277, 87);
            picSelectedCoin.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            picSelectedCoin.TabIndex = 10;
            picSelectedCoin.TabStop = false;
            // 
            // btnCreatePaymentRequest
            // 
            btnCreatePaymentRequest.Dock = System.Windows.Forms.DockStyle.Bottom;
            btnCreatePaymentRequest.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnCreatePaymentRequest.Font = new System.Drawing.Font("Segoe UI", 9F);
            btnCreatePaymentRequest.FontStyle = System.Drawing.FontStyle.Regular;
            btnCreatePaymentRequest.Image = null;
            btnCreatePaymentRequest.ImageDisabled = null;
            btnCreatePaymentRequest.Location = new System.Drawing.Point(35, 323);
            btnCreatePaymentRequest.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btnCreatePaymentRequest.Name = "btnCreatePaymentRequest";
            btnCreatePaymentRequest.ShowBorder = true;
            btnCreatePaymentRequest.Size = new System.Drawing.Size(277, 37);
            btnCreatePaymentRequest.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionFive;
            btnCreatePaymentRequest.TabIndex = 1;
            btnCreatePaymentRequest.Text = "Create Payment Address";
            btnCreatePaymentRequest.UseVisualStyleBackColor = true;
            btnCreatePaymentRequest.Click += btnCreatePaymentRequest_Click;
            // 
            // lnkPoweredByLink
            // 
            lnkPoweredByLink.DisabledLinkColor = System.Drawing.Color.DimGray;
            lnkPoweredByLink.Dock = System.Windows.Forms.DockStyle.Bottom;
            lnkPoweredByLink.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lnkPoweredByLink.HideInPrivacyMode = false;
            lnkPoweredByLink.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lnkPoweredByLink.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            lnkPoweredByLink.LinkArea = new System.Windows.Forms.LinkArea(23, 32);
            lnkPoweredByLink.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            lnkPoweredByLink.Location = new System.Drawing.Point(4, 905);
            lnkPoweredByLink.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
            lnkPoweredByLink.Name = "lnkPoweredByLink";
            lnkPoweredByLink.PrivacyModeReplacementText = "***";
            lnkPoweredByLink.Size = new System.Drawing.Size(347, 50);
            lnkPoweredByLink.TabIndex = 6;
            lnkPoweredByLink.TabStop = true;
            lnkPoweredByLink.Text = "Payments processed by: ALFAcoins";
            lnkPoweredByLink.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lnkPoweredByLink.UseCompatibleTextRendering = true;
            lnkPoweredByLink.LinkClicked += lnkPoweredByLink_LinkClicked;
            // 
            // pnlWaitingForConfirmation
            // 
            pnlWaitingForConfirmation.Controls.Add(pnlTransactions);
            pnlWaitingForConfirmation.Controls.Add(swLabel2);
            pnlWaitingForConfirmation.Controls.Add(lblPaymentDetailMessage);
            pnlWaitingForConfirmation.Dock = System.Windows.Forms.DockStyle.Top;
            pnlWaitingForConfirmation.Location = new System.Drawing.Point(4, 4);
            pnlWaitingForConfirmation.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlWaitingForConfirmation.Name = "pnlWaitingForConfirmation";
            pnlWaitingForConfirmation.Size = new System.Drawing.Size(347, 380);
            pnlWaitingForConfirmation.TabIndex = 9;
            // 
            // pnlTransactions
            // 
            pnlTransactions.AutoScroll = true;
            pnlTransactions.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlTransactions.Location = new System.Drawing.Point(0, 162);
            pnlTransactions.Name = "pnlTransactions";
            pnlTransactions.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            pnlTransactions.Size = new System.Drawing.Size(347, 218);
            pnlTransactions.TabIndex = 7;
            // 
            // swLabel2
            // 
            swLabel2.Dock = System.Windows.Forms.DockStyle.Top;
            swLabel2.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            swLabel2.HideInPrivacyMode = false;
            swLabel2.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            swLabel2.Location = new System.Drawing.Point(0, 142);
            swLabel2.Margin = new System.Windows.Forms.Padding(0);
            swLabel2.Name = "swLabel2";
            swLabel2.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            swLabel2.PrivacyModeReplacementText = "***";
            swLabel2.Size = new System.Drawing.Size(347, 20);
            swLabel2.TabIndex = 8;
            swLabel2.Text = "Transaction Id";
            swLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            swLabel2.WidgetLabelFontSize = 15F;
            // 
            // lblPaymentDetailMessage
            // 
            lblPaymentDetailMessage.Dock = System.Windows.Forms.DockStyle.Top;
            lblPaymentDetailMessage.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblPaymentDetailMessage.HideInPrivacyMode = false;
            lblPaymentDetailMessage.Image = Sandwich.Properties.Resources.Message32px;
            lblPaymentDetailMessage.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
            lblPaymentDetailMessage.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            lblPaymentDetailMessage.Location = new System.Drawing.Point(0, 0);
            lblPaymentDetailMessage.Margin = new System.Windows.Forms.Padding(0);
            lblPaymentDetailMessage.Name = "lblPaymentDetailMessage";
            lblPaymentDetailMessage.Padding = new System.Windows.Forms.Padding(0, 20, 0, 10);
            lblPaymentDetailMessage.PrivacyModeReplacementText = "***";
            lblPaymentDetailMessage.Size = new System.Drawing.Size(347, 142);
            lblPaymentDetailMessage.TabIndex = 6;
            lblPaymentDetailMessage.Text = "Your payment has been noticed\r\n\r\nWaiting for on chain confirmation";
            lblPaymentDetailMessage.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            lblPaymentDetailMessage.WidgetLabelFontSize = 15F;
            // 
            // pnlSelectCurrency
            // 
            pnlSelectCurrency.Controls.Add(tpnlSelectCurrency);
            pnlSelectCurrency.Dock = System.Windows.Forms.DockStyle.Top;
            pnlSelectCurrency.Location = new System.Drawing.Point(4, 444);
            pnlSelectCurrency.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlSelectCurrency.Name = "pnlSelectCurrency";
            pnlSelectCurrency.Padding = new System.Windows.Forms.Padding(35, 4, 35, 20);
            pnlSelectCurrency.Size = new System.Drawing.Size(347, 380);
            pnlSelectCurrency.TabIndex = 10;
            pnlSelectCurrency.Visible = false;
            // 
            // tpnlSelectCurrency
            // 
            tpnlSelectCurrency.ColumnCount = 1;
            tpnlSelectCurrency.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tpnlSelectCurrency.Controls.Add(pnlWarning, 0, 3);
            tpnlSelectCurrency.Controls.Add(btnLTC, 0, 2);
            tpnlSelectCurrency.Controls.Add(btnUSDT, 0, 0);
            tpnlSelectCurrency.Controls.Add(btnUSDC, 0, 1);
            tpnlSelectCurrency.Dock = System.Windows.Forms.DockStyle.Fill;
            tpnlSelectCurrency.Location = new System.Drawing.Point(35, 4);
            tpnlSelectCurrency.Name = "tpnlSelectCurrency";
            tpnlSelectCurrency.RowCount = 5;
            tpnlSelectCurrency.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tpnlSelectCurrency.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tpnlSelectCurrency.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tpnlSelectCurrency.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tpnlSelectCurrency.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tpnlSelectCurrency.Size = new System.Drawing.Size(277, 356);
            tpnlSelectCurrency.TabIndex = 6;
            // 
            // pnlWarning
            // 
            pnlWarning.Controls.Add(lblERC20Only);
            pnlWarning.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlWarning.Location = new System.Drawing.Point(3, 285);
            pnlWarning.Name = "pnlWarning";
            pnlWarning.Padding = new System.Windows.Forms.Padding(1);
            pnlWarning.Size = new System.Drawing.Size(271, 84);
            pnlWarning.TabIndex = 7;
            pnlWarning.Paint += pnlWarning_Paint;
            // 
            // lblERC20Only
            // 
            lblERC20Only.Dock = System.Windows.Forms.DockStyle.Fill;
            lblERC20Only.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            lblERC20Only.HideInPrivacyMode = false;
            lblERC20Only.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            lblERC20Only.Location = new System.Drawing.Point(1, 1);
            lblERC20Only.Name = "lblERC20Only";
            lblERC20Only.Padding = new System.Windows.Forms.Padding(10);
            lblERC20Only.PrivacyModeReplacementText = "***";
            lblERC20Only.Size = new System.Drawing.Size(269, 82);
            lblERC20Only.TabIndex = 3;
            lblERC20Only.Text = "Only send the selected currency using the Ethereum Network (ERC20). Any other asset sent will be lost.";
            lblERC20Only.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblERC20Only.WidgetLabelFontSize = 15F;
            // 
            // btnLTC
            // 
            btnLTC.Dock = System.Windows.Forms.DockStyle.Fill;
            btnLTC.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnLTC.Font = new System.Drawing.Font("Segoe UI", 9F);
            btnLTC.FontStyle = System.Drawing.FontStyle.Regular;
            btnLTC.Image = (System.Drawing.Image)resources.GetObject("btnLTC.Image");
            btnLTC.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnLTC.ImageDisabled = null;
            btnLTC.Location = new System.Drawing.Point(5, 193);
            btnLTC.Margin = new System.Windows.Forms.Padding(5);
            btnLTC.Name = "btnLTC";
            btnLTC.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            btnLTC.ShowBorder = false;
            btnLTC.Size = new System.Drawing.Size(267, 84);
            btnLTC.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionSix;
            btnLTC.TabIndex = 2;
            btnLTC.UseVisualStyleBackColor = true;
            btnLTC.Visible = false;
            btnLTC.Paint += btnSelectCurrency_Paint;
            btnLTC.Click += btnSelectCurrency_Click;
            // 
            // btnUSDT
            // 
            btnUSDT.Dock = System.Windows.Forms.DockStyle.Fill;
            btnUSDT.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnUSDT.Font = new System.Drawing.Font("Segoe UI", 9F);
            btnUSDT.FontStyle = System.Drawing.FontStyle.Regular;
            btnUSDT.Image = (System.Drawing.Image)resources.GetObject("btnUSDT.Image");
            btnUSDT.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnUSDT.ImageDisabled = null;
            btnUSDT.Location = new System.Drawing.Point(5, 5);
            btnUSDT.Margin = new System.Windows.Forms.Padding(5);
            btnUSDT.Name = "btnUSDT";
            btnUSDT.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            btnUSDT.ShowBorder = false;
            btnUSDT.Size = new System.Drawing.Size(267, 84);
            btnUSDT.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionSix;
            btnUSDT.TabIndex = 0;
            btnUSDT.UseVisualStyleBackColor = true;
            btnUSDT.Paint += btnSelectCurrency_Paint;
            btnUSDT.Click += btnSelectCurrency_Click;
            // 
            // btnUSDC
            // 
            btnUSDC.Dock = System.Windows.Forms.DockStyle.Fill;
            btnUSDC.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnUSDC.Font = new System.Drawing.Font("Segoe UI", 9F);
            btnUSDC.FontStyle = System.Drawing.FontStyle.Regular;
            btnUSDC.Image = (System.Drawing.Image)resources.GetObject("btnUSDC.Image");
            btnUSDC.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnUSDC.ImageDisabled = null;
            btnUSDC.Location = new System.Drawing.Point(5, 99);
            btnUSDC.Margin = new System.Windows.Forms.Padding(5);
            btnUSDC.Name = "btnUSDC";
            btnUSDC.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            btnUSDC.ShowBorder = false;
            btnUSDC.Size = new System.Drawing.Size(267, 84);
            btnUSDC.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionSix;
            btnUSDC.TabIndex = 1;
            btnUSDC.UseVisualStyleBackColor = true;
            btnUSDC.Paint += btnSelectCurrency_Paint;
            btnUSDC.Click += btnSelectCurrency_Click;
            // 
            // frmPayment
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(355, 959);
            Controls.Add(lnkPoweredByLink);
            Controls.Add(pnlWaitingForPayment);
            Controls.Add(pnlPaymentSetup);
            Controls.Add(pnlSelectCurrency);
            Controls.Add(lblHeader);
            Controls.Add(pnlWaitingForConfirmation);
            Font = new System.Drawing.Font("Segoe UI", 9F);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmPayment";
            Padding = new System.Windows.Forms.Padding(4);
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Make Payment";
            Load += frmPayment_Load;
            Paint += frmPayment_Paint;
            pnlWaitingForPayment.ResumeLayout(false);
            pnlWaitingForPayment.PerformLayout();
            tpnlAddress.ResumeLayout(false);
            tpnlAddressQR.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)picQRCode).EndInit();
            pnlWarningSpacer.ResumeLayout(false);
            pnlWarningInner.ResumeLayout(false);
            tpnlLastDeposits.ResumeLayout(false);
            tpnlLastDeposits.PerformLayout();
            pnlPaymentSetup.ResumeLayout(false);
            pnlAmountDue.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)picSelectedCoin).EndInit();
            pnlWaitingForConfirmation.ResumeLayout(false);
            pnlSelectCurrency.ResumeLayout(false);
            tpnlSelectCurrency.ResumeLayout(false);
            pnlWarning.ResumeLayout(false);
            ResumeLayout(false);
        }

        private Sandwich.CustomControls.swLinkLabel lnkAmount;
        private Sandwich.CustomControls.swLinkLabel lnkAddress;
        private Sandwich.CustomControls.swLabel lblHeader;
        private Sandwich.CustomControls.swLabel lblSendExact;
        private System.Windows.Forms.Panel pnlPaymentSetup;
        private Sandwich.CustomControls.swButton btnCreatePaymentRequest;
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl nvcPaymentAmount;
        private Sandwich.CustomControls.swLinkLabel lnkCreditBalance;
        private Sandwich.CustomControls.swLabel lblCurrenctBalance;
        private Sandwich.CustomControls.swLabel lblAddressWarning;
        private Sandwich.CustomControls.swLabel lblAddress;
        private Sandwich.CustomControls.swLabel lblPaymentAmount;
        private Sandwich.CustomControls.swLinkLabel lnkPoweredByLink;
        private System.Windows.Forms.Panel pnlWaitingForConfirmation;
        private System.Windows.Forms.PictureBox picQRCode;
        private System.Windows.Forms.Panel pnlWaitingForPayment;
        private Sandwich.CustomControls.swLabel lblAmountDue_Label;
        private Sandwich.CustomControls.swLinkLabel lnkAmountDue;
        private Sandwich.CustomControls.swLabel lblAddressCopied;
        private Sandwich.CustomControls.swLabel lblAmountCopied;
        private System.Windows.Forms.Panel pnlAmountDue;
        private Sandwich.CustomControls.swLabel lblPaymentDetailMessage;
        private System.Windows.Forms.TableLayoutPanel tpnlLastDeposits;
        private System.Windows.Forms.Label lblSeconds;
        private System.Windows.Forms.Label lblSeconds_Label;
        private System.Windows.Forms.Label lblMinutes;
        private System.Windows.Forms.Label lblHours;
        private System.Windows.Forms.Label lblDays_Label;
        private System.Windows.Forms.Label lblMinutes_Label;
        private System.Windows.Forms.Label lblHours_Label;
        private System.Windows.Forms.Label lblDays;
        private Sandwich.CustomControls.swLabel lblPartialPaymentRecieved;
        private System.Windows.Forms.Panel pnlTransactions;
        private System.Windows.Forms.TableLayoutPanel tpnlAddressQR;
        private System.Windows.Forms.TableLayoutPanel tpnlAddress;
        private Sandwich.CustomControls.swLabel swLabel2;
        private System.Windows.Forms.Label lblExpiry;
        private System.Windows.Forms.Panel pnlSelectCurrency;
        private Sandwich.CustomControls.swButton btnUSDT;
        private Sandwich.CustomControls.swButton btnUSDC;
        private Sandwich.CustomControls.swButton btnLTC;
        private System.Windows.Forms.TableLayoutPanel tpnlSelectCurrency;
        private System.Windows.Forms.PictureBox picSelectedCoin;
        private Sandwich.CustomControls.swLabel lblERC20Only;
        private System.Windows.Forms.Panel pnlWarning;
        private System.Windows.Forms.Panel pnlWarningSpacer;
        private System.Windows.Forms.Panel pnlWarningInner;
    }
}
