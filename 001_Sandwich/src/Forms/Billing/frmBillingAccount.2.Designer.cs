namespace Sandwich.Forms.Billing
{
    partial class frmBillingAccount
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            _depositsTimer?.Dispose();
            _depositsTimer = null;

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tpnlLastDeposits = new System.Windows.Forms.TableLayoutPanel();
            this.swLabel1 = new Sandwich.CustomControls.swLabel();
            this.lnkViewPaymentHistory = new Sandwich.CustomControls.swLinkLabel();
            this.lblLatestDepCredits = new System.Windows.Forms.Label();
            this.lblLatestDepValue = new System.Windows.Forms.Label();
            this.lblLatestDepDate_Label = new System.Windows.Forms.Label();
            this.lblLatestDepCredits_Label = new System.Windows.Forms.Label();
            this.lblLatestDepValue_Label = new System.Windows.Forms.Label();
            this.lblLatestDepDate = new System.Windows.Forms.Label();
            this.lnkPaymentPending = new System.Windows.Forms.LinkLabel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.swLabel2 = new Sandwich.CustomControls.swLabel();
            this.lblTopUp = new Sandwich.CustomControls.swLinkLabel();
            this.lblUnpaidVol = new System.Windows.Forms.Label();
            this.lblAmountDue = new System.Windows.Forms.Label();
            this.lblAvlVol_Label = new System.Windows.Forms.Label();
            this.lblUnpaidVol_Label = new System.Windows.Forms.Label();
            this.lblAmountDue_Label = new System.Windows.Forms.Label();
            this.lblAvlVol = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.swLabel3 = new Sandwich.CustomControls.swLabel();
            this.lblUser3 = new System.Windows.Forms.Label();
            this.lblUser2 = new System.Windows.Forms.Label();
            this.lblUser1 = new System.Windows.Forms.Label();
            this.lblAccountId = new System.Windows.Forms.Label();
            this.lblAccountName_Label = new System.Windows.Forms.Label();
            this.lblUses_Label = new System.Windows.Forms.Label();
            this.lblAccountId_Label = new System.Windows.Forms.Label();
            this.lblAccountName = new System.Windows.Forms.Label();
            this.ucCreditUsageOverTime1 = new ucCreditUsageOverTime();
            this.tpnlTopItems = new System.Windows.Forms.TableLayoutPanel();
            this.tpnlLastDeposits.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tpnlTopItems.SuspendLayout();
            this.SuspendLayout();
            // 
            // tpnlLastDeposits
            // 
            this.tpnlLastDeposits.ColumnCount = 2;
            this.tpnlLastDeposits.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 41.24514F));
            this.tpnlLastDeposits.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 58.754864F));
            this.tpnlLastDeposits.Controls.Add(this.swLabel1, 0, 0);
            this.tpnlLastDeposits.Controls.Add(this.lnkViewPaymentHistory, 0, 5);
            this.tpnlLastDeposits.Controls.Add(this.lblLatestDepCredits, 1, 2);
            this.tpnlLastDeposits.Controls.Add(this.lblLatestDepValue, 1, 3);
            this.tpnlLastDeposits.Controls.Add(this.lblLatestDepDate_Label, 0, 1);
            this.tpnlLastDeposits.Controls.Add(this.lblLatestDepCredits_Label, 0, 2);
            this.tpnlLastDeposits.Controls.Add(this.lblLatestDepValue_Label, 0, 3);
            this.tpnlLastDeposits.Controls.Add(this.lblLatestDepDate, 1, 1);
            this.tpnlLastDeposits.Controls.Add(this.lnkPaymentPending, 1, 0);
            this.tpnlLastDeposits.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tpnlLastDeposits.Location = new System.Drawing.Point(392, 2);
            this.tpnlLastDeposits.Margin = new System.Windows.Forms.Padding(2);
            this.tpnlLastDeposits.Name = "tpnlLastDeposits";
            this.tpnlLastDeposits.RowCount = 7;
            this.tpnlLastDeposits.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tpnlLastDeposits.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tpnlLastDeposits.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tpnlLastDeposits.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tpnlLastDeposits.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tpnlLastDeposits.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tpnlLastDeposits.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tpnlLastDeposits.Size = new System.Drawing.Size(386, 169);
            this.tpnlLastDeposits.TabIndex = 33;
            // 
            // swLabel1
            // 
            this.swLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swLabel1.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.swLabel1.HideInPrivacyMode = false;
            this.swLabel1.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel1.Location = new System.Drawing.Point(3, 0);
            this.swLabel1.Name = "swLabel1";
            this.swLabel1.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.swLabel1.PrivacyModeReplacementText = "***";
            this.swLabel1.Size = new System.Drawing.Size(153, 40);
            this.swLabel1.TabIndex = 39;
            this.swLabel1.Text = "LAST PAYMENT";
            this.swLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel1.WidgetLabelFontSize = 15F;
            // 
            // lnkViewPaymentHistory
            // 
            this.tpnlLastDeposits.SetColumnSpan(this.lnkViewPaymentHistory, 2);
            this.lnkViewPaymentHistory.DisabledLinkColor = System.Drawing.Color.DimGray;
            this.lnkViewPaymentHistory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lnkViewPaymentHistory.HideInPrivacyMode = false;
            this.lnkViewPaymentHistory.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lnkViewPaymentHistory.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkViewPaymentHistory.Location = new System.Drawing.Point(4, 140);
            this.lnkViewPaymentHistory.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lnkViewPaymentHistory.Name = "lnkViewPaymentHistory";
            this.lnkViewPaymentHistory.PrivacyModeReplacementText = "***";
            this.lnkViewPaymentHistory.Size = new System.Drawing.Size(378, 25);
            this.lnkViewPaymentHistory.TabIndex = 38;
            this.lnkViewPaymentHistory.TabStop = true;
            this.lnkViewPaymentHistory.Text = "View Full Payment History";
            this.lnkViewPaymentHistory.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lnkViewPaymentHistory.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkViewPaymentHistory_LinkClicked);
            // 
            // lblLatestDepCredits
            // 
            this.lblLatestDepCredits.AutoSize = true;
            this.lblLatestDepCredits.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLatestDepCredits.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblLatestDepCredits.ForeColor = System.Drawing.Color.FromArgb(27, 86, 95);
            this.lblLatestDepCredits.Location = new System.Drawing.Point(163, 65);
            this.lblLatestDepCredits.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLatestDepCredits.Name = "lblLatestDepCredits";
            this.lblLatestDepCredits.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.lblLatestDepCredits.Size = new System.Drawing.Size(219, 25);
            this.lblLatestDepCredits.TabIndex = 26;
            this.lblLatestDepCredits.Text = "-";
            this.lblLatestDepCredits.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblLatestDepValue
            // 
            this.lblLatestDepValue.AutoSize = true;
            this.lblLatestDepValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLatestDepValue.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblLatestDepValue.ForeColor = System.Drawing.Color.FromArgb(27, 86, 95);
            this.lblLatestDepValue.Location = new System.Drawing.Point(163, 90);
            this.lblLatestDepValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLatestDepValue.Name = "lblLatestDepValue";
            this.lblLatestDepValue.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.lblLatestDepValue.Size = new System.Drawing.Size(219, 25);
            this.lblLatestDepValue.TabIndex = 30;
            this.lblLatestDepValue.Text = "-";
            this.lblLatestDepValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblLatestDepDate_Label
            // 
            this.lblLatestDepDate_Label.AutoSize = true;
            this.lblLatestDepDate_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLatestDepDate_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblLatestDepDate_Label.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
            this.lblLatestDepDate_Label.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblLatestDepDate_Label.Location = new System.Drawing.Point(4, 40);
            this.lblLatestDepDate_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLatestDepDate_Label.Name = "lblLatestDepDate_Label";
            this.lblLatestDepDate_Label.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.lblLatestDepDate_Label.Size = new System.Drawing.Size(151, 25);
            this.lblLatestDepDate_Label.TabIndex = 30;
            this.lblLatestDepDate_Label.Text = "Date";
            this.lblLatestDepDate_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblLatestDepCredits_Label
            // 
            this.lblLatestDepCredits_Label.AutoSize = true;
            this.lblLatestDepCredits_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLatestDepCredits_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblLatestDepCredits_Label.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
            this.lblLatestDepCredits_Label.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblLatestDepCredits_Label.Location = new System.Drawing.Point(4, 65);
            this.lblLatestDepCredits_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLatestDepCredits_Label.Name = "lblLatestDepCredits_Label";
            this.lblLatestDepCredits_Label.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.lblLatestDepCredits_Label.Size = new System.Drawing.Size(151, 25);
            this.lblLatestDepCredits_Label.TabIndex = 29;
            this.lblLatestDepCredits_Label.Text = "Purchased Volume";
            this.lblLatestDepCredits_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblLatestDepValue_Label
            // 
            this.lblLatestDepValue_Label.AutoSize = true;
            this.lblLatestDepValue_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLatestDepValue_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblLatestDepValue_Label.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
            this.lblLatestDepValue_Label.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblLatestDepValue_Label.Location = new System.Drawing.Point(4, 90);
            this.lblLatestDepValue_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLatestDepValue_Label.Name = "lblLatestDepValue_Label";
            this.lblLatestDepValue_Label.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.lblLatestDepValue_Label.Size = new System.Drawing.Size(151, 25);
            this.lblLatestDepValue_Label.TabIndex = 22;
            this.lblLatestDepValue_Label.Text = "Paid";
            this.lblLatestDepValue_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblLatestDepDate
            // 
            this.lblLatestDepDate.AutoSize = true;
            this.lblLatestDepDate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLatestDepDate.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblLatestDepDate.ForeColor = System.Drawing.Color.FromArgb(27, 86, 95);
            this.lblLatestDepDate.Location = new System.Drawing.Point(163, 40);
            this.lblLatestDepDate.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLatestDepDate.Name = "lblLatestDepDate";
            this.lblLatestDepDate.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.lblLatestDepDate.Size = new System.Drawing.Size(219, 25);
            this.lblLatestDepDate.TabIndex = 25;
            this.lblLatestDepDate.Text = "-";
            this.lblLatestDepDate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lnkPaymentPending
            // 
            this.lnkPaymentPending.AutoSize = true;
            this.lnkPaymentPending.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lnkPaymentPending.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lnkPaymentPending.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkPaymentPending.Location = new System.Drawing.Point(162, 0);
            this.lnkPaymentPending.Name = "lnkPaymentPending";
            this.lnkPaymentPending.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.lnkPaymentPending.Size = new System.Drawing.Size(221, 40);
            this.lnkPaymentPending.TabIndex = 40;
            this.lnkPaymentPending.TabStop = true;
            this.lnkPaymentPending.Text = "+1 Payment Pending";
            this.lnkPaymentPending.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lnkPaymentPending.Visible = false;
            this.lnkPaymentPending.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkPaymentPending_LinkClicked);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 45.29412F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 54.705883F));
            this.tableLayoutPanel2.Controls.Add(this.swLabel2, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblTopUp, 0, 5);
            this.tableLayoutPanel2.Controls.Add(this.lblUnpaidVol, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.lblAmountDue, 1, 3);
            this.tableLayoutPanel2.Controls.Add(this.lblAvlVol_Label, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.lblUnpaidVol_Label, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.lblAmountDue_Label, 0, 3);
            this.tableLayoutPanel2.Controls.Add(this.lblAvlVol, 1, 1);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(782, 2);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(2);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 7;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(388, 169);
            this.tableLayoutPanel2.TabIndex = 38;
            // 
            // swLabel2
            // 
            this.tableLayoutPanel2.SetColumnSpan(this.swLabel2, 2);
            this.swLabel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swLabel2.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.swLabel2.HideInPrivacyMode = false;
            this.swLabel2.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel2.Location = new System.Drawing.Point(3, 0);
            this.swLabel2.Name = "swLabel2";
            this.swLabel2.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.swLabel2.PrivacyModeReplacementText = "***";
            this.swLabel2.Size = new System.Drawing.Size(382, 40);
            this.swLabel2.TabIndex = 40;
            this.swLabel2.Text = "ACCOUNT BALANCE";
            this.swLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel2.WidgetLabelFontSize = 15F;
            // 
            // lblTopUp
            // 
            this.tableLayoutPanel2.SetColumnSpan(this.lblTopUp, 2);
            this.lblTopUp.DisabledLinkColor = System.Drawing.Color.DimGray;
            this.lblTopUp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTopUp.HideInPrivacyMode = false;
            this.lblTopUp.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTopUp.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lblTopUp.Location = new System.Drawing.Point(4, 140);
            this.lblTopUp.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTopUp.Name = "lblTopUp";
            this.lblTopUp.PrivacyModeReplacementText = "***";
            this.lblTopUp.Size = new System.Drawing.Size(380, 25);
            this.lblTopUp.TabIndex = 37;
            this.lblTopUp.TabStop = true;
            this.lblTopUp.Text = "Make Payment";
            this.lblTopUp.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblTopUp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkMakePayment_LinkClicked);
            // 
            // lblUnpaidVol
            // 
            this.lblUnpaidVol.AutoSize = true;
            this.lblUnpaidVol.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblUnpaidVol.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblUnpaidVol.ForeColor = System.Drawing.Color.FromArgb(27, 86, 95);
            this.lblUnpaidVol.Location = new System.Drawing.Point(179, 65);
            this.lblUnpaidVol.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblUnpaidVol.Name = "lblUnpaidVol";
            this.lblUnpaidVol.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.lblUnpaidVol.Size = new System.Drawing.Size(205, 25);
            this.lblUnpaidVol.TabIndex = 26;
            this.lblUnpaidVol.Text = "-";
            this.lblUnpaidVol.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblAmountDue
            // 
            this.lblAmountDue.AutoSize = true;
            this.lblAmountDue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAmountDue.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblAmountDue.ForeColor = System.Drawing.Color.FromArgb(27, 86, 95);
            this.lblAmountDue.Location = new System.Drawing.Point(179, 90);
            this.lblAmountDue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAmountDue.Name = "lblAmountDue";
            this.lblAmountDue.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.lblAmountDue.Size = new System.Drawing.Size(205, 25);
            this.lblAmountDue.TabIndex = 30;
            this.lblAmountDue.Text = "-";
            this.lblAmountDue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblAvlVol_Label
            // 
            this.lblAvlVol_Label.AutoSize = true;
            this.lblAvlVol_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAvlVol_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblAvlVol_Label.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
            this.lblAvlVol_Label.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblAvlVol_Label.Location = new System.Drawing.Point(4, 40);
            this.lblAvlVol_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAvlVol_Label.Name = "lblAvlVol_Label";
            this.lblAvlVol_Label.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.lblAvlVol_Label.Size = new System.Drawing.Size(167, 25);
            this.lblAvlVol_Label.TabIndex = 30;
            this.lblAvlVol_Label.Text = "Available Volume to Trade";
            this.lblAvlVol_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblUnpaidVol_Label
            // 
            this.lblUnpaidVol_Label.AutoSize = true;
            this.lblUnpaidVol_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblUnpaidVol_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblUnpaidVol_Label.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
            this.lblUnpaidVol_Label.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblUnpaidVol_Label.Location = new System.Drawing.Point(4, 65);
            this.lblUnpaidVol_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblUnpaidVol_Label.Name = "lblUnpaidVol_Label";
            this.lblUnpaidVol_Label.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.lblUnpaidVol_Label.Size = new System.Drawing.Size(167, 25);
            this.lblUnpaidVol_Label.TabIndex = 29;
            this.lblUnpaidVol_Label.Text = "Unpaid Traded Volume";
            this.lblUnpaidVol_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAmountDue_Label
            // 
            this.lblAmountDue_Label.AutoSize = true;
            this.lblAmountDue_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAmountDue_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblAmountDue_Label.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
            this.lblAmountDue_Label.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblAmountDue_Label.Location = new System.Drawing.Point(4, 90);
            this.lblAmountDue_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAmountDue_Label.Name = "lblAmountDue_Label";
            this.lblAmountDue_Label.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.lblAmountDue_Label.Size = new System.Drawing.Size(167, 25);
            this.lblAmountDue_Label.TabIndex = 22;
            this.lblAmountDue_Label.Text = "Amount Due";
            this.lblAmountDue_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAvlVol
            // 
            this.lblAvlVol.AutoSize = true;
            this.lblAvlVol.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAvlVol.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblAvlVol.ForeColor = System.Drawing.Color.FromArgb(27, 86, 95);
            this.lblAvlVol.Location = new System.Drawing.Point(179, 40);
            this.lblAvlVol.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAvlVol.Name = "lblAvlVol";
            this.lblAvlVol.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.lblAvlVol.Size = new System.Drawing.Size(205, 25);
            this.lblAvlVol.TabIndex = 25;
            this.lblAvlVol.Text = "-";
            this.lblAvlVol.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 125F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.swLabel3, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblUser3, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.lblUser2, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.lblUser1, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblAccountId, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblAccountName_Label, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblUses_Label, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblAccountId_Label, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblAccountName, 1, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(2, 2);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 7;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(386, 169);
            this.tableLayoutPanel1.TabIndex = 34;
            // 
            // swLabel3
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.swLabel3, 2);
            this.swLabel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swLabel3.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.swLabel3.HideInPrivacyMode = false;
            this.swLabel3.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel3.Location = new System.Drawing.Point(3, 0);
            this.swLabel3.Name = "swLabel3";
            this.swLabel3.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.swLabel3.PrivacyModeReplacementText = "***";
            this.swLabel3.Size = new System.Drawing.Size(380, 40);
            this.swLabel3.TabIndex = 37;
            this.swLabel3.Text = "GENERAL INFO";
            this.swLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel3.WidgetLabelFontSize = 15F;
            // 
            // lblUser3
            // 
            this.lblUser3.AutoSize = true;
            this.lblUser3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblUser3.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblUser3.ForeColor = System.Drawing.Color.FromArgb(27, 86, 95);
            this.lblUser3.Location = new System.Drawing.Point(129, 140);
            this.lblUser3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblUser3.Name = "lblUser3";
            this.lblUser3.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.lblUser3.Size = new System.Drawing.Size(253, 25);
            this.lblUser3.TabIndex = 36;
            this.lblUser3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblUser2
            // 
            this.lblUser2.AutoSize = true;
            this.lblUser2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblUser2.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblUser2.ForeColor = System.Drawing.Color.FromArgb(27, 86, 95);
            this.lblUser2.Location = new System.Drawing.Point(129, 115);
            this.lblUser2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblUser2.Name = "lblUser2";
            this.lblUser2.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.lblUser2.Size = new System.Drawing.Size(253, 25);
            this.lblUser2.TabIndex = 35;
            this.lblUser2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblUser1
            // 
            this.lblUser1.AutoSize = true;
            this.lblUser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblUser1.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblUser1.ForeColor = System.Drawing.Color.FromArgb(27, 86, 95);
            this.lblUser1.Location = new System.Drawing.Point(129, 90);
            this.lblUser1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblUser1.Name = "lblUser1";
            this.lblUser1.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.lblUser1.Size = new System.Drawing.Size(253, 25);
            this.lblUser1.TabIndex = 26;
            this.lblUser1.Text = "-";
            this.lblUser1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblAccountId
            // 
            this.lblAccountId.AutoSize = true;
            this.lblAccountId.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAccountId.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblAccountId.ForeColor = System.Drawing.Color.FromArgb(27, 86, 95);
            this.lblAccountId.Location = new System.Drawing.Point(129, 65);
            this.lblAccountId.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAccountId.Name = "lblAccountId";
            this.lblAccountId.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.lblAccountId.Size = new System.Drawing.Size(253, 25);
            this.lblAccountId.TabIndex = 30;
            this.lblAccountId.Text = "-";
            this.lblAccountId.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblAccountName_Label
            // 
            this.lblAccountName_Label.AutoSize = true;
            this.lblAccountName_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAccountName_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblAccountName_Label.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
            this.lblAccountName_Label.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblAccountName_Label.Location = new System.Drawing.Point(4, 40);
            this.lblAccountName_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAccountName_Label.Name = "lblAccountName_Label";
            this.lblAccountName_Label.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.lblAccountName_Label.Size = new System.Drawing.Size(117, 25);
            this.lblAccountName_Label.TabIndex = 30;
            this.lblAccountName_Label.Text = "Account Name";
            this.lblAccountName_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblUses_Label
            // 
            this.lblUses_Label.AutoSize = true;
            this.lblUses_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblUses_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblUses_Label.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
            this.lblUses_Label.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblUses_Label.Location = new System.Drawing.Point(4, 90);
            this.lblUses_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblUses_Label.Name = "lblUses_Label";
            this.lblUses_Label.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.lblUses_Label.Size = new System.Drawing.Size(117, 25);
            this.lblUses_Label.TabIndex = 29;
            this.lblUses_Label.Text = "Users";
            this.lblUses_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAccountId_Label
            // 
            this.lblAccountId_Label.AutoSize = true;
            this.lblAccountId_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAccountId_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblAccountId_Label.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
            this.lblAccountId_Label.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblAccountId_Label.Location = new System.Drawing.Point(4, 65);
            this.lblAccountId_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAccountId_Label.Name = "lblAccountId_Label";
            this.lblAccountId_Label.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.lblAccountId_Label.Size = new System.Drawing.Size(117, 25);
            this.lblAccountId_Label.TabIndex = 22;
            this.lblAccountId_Label.Text = "Account Id";
            this.lblAccountId_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAccountName
            // 
            this.lblAccountName.AutoSize = true;
            this.lblAccountName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAccountName.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblAccountName.ForeColor = System.Drawing.Color.FromArgb(27, 86, 95);
            this.lblAccountName.Location = new System.Drawing.Point(129, 40);
            this.lblAccountName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAccountName.Name = "lblAccountName";
            this.lblAccountName.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.lblAccountName.Size = new System.Drawing.Size(253, 25);
            this.lblAccountName.TabIndex = 25;
            this.lblAccountName.Text = "-";
            this.lblAccountName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ucCreditUsageOverTime1
            // 
            this.ucCreditUsageOverTime1.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
            this.ucCreditUsageOverTime1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucCreditUsageOverTime1.Location = new System.Drawing.Point(2, 175);
            this.ucCreditUsageOverTime1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.ucCreditUsageOverTime1.Name = "ucCreditUsageOverTime1";
            this.ucCreditUsageOverTime1.Size = new System.Drawing.Size(1172, 771);
            this.ucCreditUsageOverTime1.TabIndex = 4;
            // 
            // tpnlTopItems
            // 
            this.tpnlTopItems.ColumnCount = 3;
            this.tpnlTopItems.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.333332F));
            this.tpnlTopItems.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.333332F));
            this.tpnlTopItems.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.333332F));
            this.tpnlTopItems.Controls.Add(this.tableLayoutPanel1, 0, 0);
            this.tpnlTopItems.Controls.Add(this.tableLayoutPanel2, 2, 0);
            this.tpnlTopItems.Controls.Add(this.tpnlLastDeposits, 1, 0);
            this.tpnlTopItems.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlTopItems.Location = new System.Drawing.Point(2, 2);
            this.tpnlTopItems.Name = "tpnlTopItems";
            this.tpnlTopItems.RowCount = 1;
            this.tpnlTopItems.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlTopItems.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlTopItems.Size = new System.Drawing.Size(1172, 173);
            this.tpnlTopItems.TabIndex = 39;
            // 
            // frmBillingAccount
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1176, 948);
            this.Controls.Add(this.ucCreditUsageOverTime1);
            this.Controls.Add(this.tpnlTopItems);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "frmBillingAccount";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Billing Account";
            this.Load += new System.EventHandler(this.frmBillingAccount_Load);
            this.tpnlLastDeposits.ResumeLayout(false);
            this.tpnlLastDeposits.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tpnlTopItems.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Sandwich.CustomControls.swLinkLabel lblTopUp;
        private System.Windows.Forms.TableLayoutPanel tpnlLastDeposits;
        private System.Windows.Forms.Label lblLatestDepCredits;
        private System.Windows.Forms.Label lblLatestDepValue;
        private System.Windows.Forms.Label lblLatestDepDate_Label;
        private System.Windows.Forms.Label lblLatestDepCredits_Label;
        private System.Windows.Forms.Label lblLatestDepValue_Label;
        private System.Windows.Forms.Label lblLatestDepDate;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label lblUser3;
        private System.Windows.Forms.Label lblUser2;
        private System.Windows.Forms.Label lblUser1;
        private System.Windows.Forms.Label lblAccountId;
        private System.Windows.Forms.Label lblAccountName_Label;
        private System.Windows.Forms.Label lblUses_Label;
        private System.Windows.Forms.Label lblAccountId_Label;
        private System.Windows.Forms.Label lblAccountName;
        private ucCreditUsageOverTime ucCreditUsageOverTime1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label lblUnpaidVol;
        private System.Windows.Forms.Label lblAmountDue;
        private System.Windows.Forms.Label lblAvlVol_Label;
        private System.Windows.Forms.Label lblUnpaidVol_Label;
        private System.Windows.Forms.Label lblAmountDue_Label;
        private System.Windows.Forms.Label lblAvlVol;
        private Sandwich.CustomControls.swLinkLabel lnkViewPaymentHistory;
        private System.Windows.Forms.TableLayoutPanel tpnlTopItems;
        private Sandwich.CustomControls.swLabel swLabel3;
        private Sandwich.CustomControls.swLabel swLabel1;
        private Sandwich.CustomControls.swLabel swLabel2;
        private System.Windows.Forms.LinkLabel lnkPaymentPending;
    }
}
