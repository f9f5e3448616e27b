namespace Sandwich.Forms.Billing
{
    partial class ucCreditUsageOverTime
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.tpnlLastDeposits = new System.Windows.Forms.TableLayoutPanel();
            this.swLabel1 = new Sandwich.CustomControls.swLabel();
            this.lblTotalsHighUser = new System.Windows.Forms.Label();
            this.lblTotalsHighUser_Label = new System.Windows.Forms.Label();
            this.lblTotalsUsed = new System.Windows.Forms.Label();
            this.lblTotalsAverage = new System.Windows.Forms.Label();
            this.lblTotalsPurchased_Label = new System.Windows.Forms.Label();
            this.lblTotalsUsed_Label = new System.Windows.Forms.Label();
            this.lblTotalsAverage_Label = new System.Windows.Forms.Label();
            this.lblTotalsPurchased = new System.Windows.Forms.Label();
            this.pnlPeriodSelection = new System.Windows.Forms.Panel();
            this.rbtnOneWeek = new Sandwich.CustomControls.swRadioButton();
            this.rbtnOneMonth = new Sandwich.CustomControls.swRadioButton();
            this.rbtnThreeMonths = new Sandwich.CustomControls.swRadioButton();
            this.swLabel3 = new Sandwich.CustomControls.swLabel();
            this.lblDateRange = new System.Windows.Forms.Label();
            this.tpnlCreditUsage = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pnlUsageOverTime = new System.Windows.Forms.Panel();
            this.swLabel2 = new Sandwich.CustomControls.swLabel();
            this.pnlUsageByExchange = new System.Windows.Forms.Panel();
            this.swLabel4 = new Sandwich.CustomControls.swLabel();
            this.pnlLastDeposits = new System.Windows.Forms.Panel();
            this.tpnlLastDeposits.SuspendLayout();
            this.pnlPeriodSelection.SuspendLayout();
            this.tpnlCreditUsage.SuspendLayout();
            this.pnlUsageOverTime.SuspendLayout();
            this.pnlUsageByExchange.SuspendLayout();
            this.pnlLastDeposits.SuspendLayout();
            this.SuspendLayout();
            // 
            // tpnlLastDeposits
            // 
            this.tpnlLastDeposits.ColumnCount = 2;
            this.tpnlLastDeposits.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35.83815F));
            this.tpnlLastDeposits.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 64.16185F));
            this.tpnlLastDeposits.Controls.Add(this.swLabel1, 0, 0);
            this.tpnlLastDeposits.Controls.Add(this.lblTotalsHighUser, 1, 4);
            this.tpnlLastDeposits.Controls.Add(this.lblTotalsHighUser_Label, 0, 4);
            this.tpnlLastDeposits.Controls.Add(this.lblTotalsUsed, 1, 2);
            this.tpnlLastDeposits.Controls.Add(this.lblTotalsAverage, 1, 3);
            this.tpnlLastDeposits.Controls.Add(this.lblTotalsPurchased_Label, 0, 1);
            this.tpnlLastDeposits.Controls.Add(this.lblTotalsUsed_Label, 0, 2);
            this.tpnlLastDeposits.Controls.Add(this.lblTotalsAverage_Label, 0, 3);
            this.tpnlLastDeposits.Controls.Add(this.lblTotalsPurchased, 1, 1);
            this.tpnlLastDeposits.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tpnlLastDeposits.Location = new System.Drawing.Point(0, 0);
            this.tpnlLastDeposits.Margin = new System.Windows.Forms.Padding(2);
            this.tpnlLastDeposits.Name = "tpnlLastDeposits";
            this.tpnlLastDeposits.RowCount = 6;
            this.tpnlLastDeposits.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tpnlLastDeposits.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tpnlLastDeposits.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tpnlLastDeposits.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tpnlLastDeposits.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tpnlLastDeposits.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tpnlLastDeposits.Size = new System.Drawing.Size(567, 159);
            this.tpnlLastDeposits.TabIndex = 34;
            // 
            // swLabel1
            // 
            this.tpnlLastDeposits.SetColumnSpan(this.swLabel1, 2);
            this.swLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swLabel1.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.swLabel1.HideInPrivacyMode = false;
            this.swLabel1.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel1.Location = new System.Drawing.Point(3, 0);
            this.swLabel1.Name = "swLabel1";
            this.swLabel1.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.swLabel1.PrivacyModeReplacementText = "***";
            this.swLabel1.Size = new System.Drawing.Size(561, 40);
            this.swLabel1.TabIndex = 37;
            this.swLabel1.Text = "TOTALS FOR PERIOD";
            this.swLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel1.WidgetLabelFontSize = 15F;
            // 
            // lblTotalsHighUser
            // 
            this.lblTotalsHighUser.AutoSize = true;
            this.lblTotalsHighUser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTotalsHighUser.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblTotalsHighUser.ForeColor = System.Drawing.Color.FromArgb(27, 86, 95);
            this.lblTotalsHighUser.Location = new System.Drawing.Point(206, 115);
            this.lblTotalsHighUser.Name = "lblTotalsHighUser";
            this.lblTotalsHighUser.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.lblTotalsHighUser.Size = new System.Drawing.Size(358, 25);
            this.lblTotalsHighUser.TabIndex = 35;
            this.lblTotalsHighUser.Text = "-";
            this.lblTotalsHighUser.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblTotalsHighUser_Label
            // 
            this.lblTotalsHighUser_Label.AutoSize = true;
            this.lblTotalsHighUser_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTotalsHighUser_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblTotalsHighUser_Label.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
            this.lblTotalsHighUser_Label.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTotalsHighUser_Label.Location = new System.Drawing.Point(3, 115);
            this.lblTotalsHighUser_Label.Name = "lblTotalsHighUser_Label";
            this.lblTotalsHighUser_Label.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.lblTotalsHighUser_Label.Size = new System.Drawing.Size(197, 25);
            this.lblTotalsHighUser_Label.TabIndex = 36;
            this.lblTotalsHighUser_Label.Text = "Highest User";
            this.lblTotalsHighUser_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTotalsUsed
            // 
            this.lblTotalsUsed.AutoSize = true;
            this.lblTotalsUsed.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTotalsUsed.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblTotalsUsed.ForeColor = System.Drawing.Color.FromArgb(27, 86, 95);
            this.lblTotalsUsed.Location = new System.Drawing.Point(206, 65);
            this.lblTotalsUsed.Name = "lblTotalsUsed";
            this.lblTotalsUsed.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.lblTotalsUsed.Size = new System.Drawing.Size(358, 25);
            this.lblTotalsUsed.TabIndex = 26;
            this.lblTotalsUsed.Text = "-";
            this.lblTotalsUsed.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblTotalsAverage
            // 
            this.lblTotalsAverage.AutoSize = true;
            this.lblTotalsAverage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTotalsAverage.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblTotalsAverage.ForeColor = System.Drawing.Color.FromArgb(27, 86, 95);
            this.lblTotalsAverage.Location = new System.Drawing.Point(206, 90);
            this.lblTotalsAverage.Name = "lblTotalsAverage";
            this.lblTotalsAverage.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.lblTotalsAverage.Size = new System.Drawing.Size(358, 25);
            this.lblTotalsAverage.TabIndex = 30;
            this.lblTotalsAverage.Text = "-";
            this.lblTotalsAverage.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblTotalsPurchased_Label
            // 
            this.lblTotalsPurchased_Label.AutoSize = true;
            this.lblTotalsPurchased_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTotalsPurchased_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblTotalsPurchased_Label.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
            this.lblTotalsPurchased_Label.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTotalsPurchased_Label.Location = new System.Drawing.Point(3, 40);
            this.lblTotalsPurchased_Label.Name = "lblTotalsPurchased_Label";
            this.lblTotalsPurchased_Label.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.lblTotalsPurchased_Label.Size = new System.Drawing.Size(197, 25);
            this.lblTotalsPurchased_Label.TabIndex = 30;
            this.lblTotalsPurchased_Label.Text = "Volume Purchased";
            this.lblTotalsPurchased_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTotalsUsed_Label
            // 
            this.lblTotalsUsed_Label.AutoSize = true;
            this.lblTotalsUsed_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTotalsUsed_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblTotalsUsed_Label.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
            this.lblTotalsUsed_Label.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTotalsUsed_Label.Location = new System.Drawing.Point(3, 65);
            this.lblTotalsUsed_Label.Name = "lblTotalsUsed_Label";
            this.lblTotalsUsed_Label.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.lblTotalsUsed_Label.Size = new System.Drawing.Size(197, 25);
            this.lblTotalsUsed_Label.TabIndex = 29;
            this.lblTotalsUsed_Label.Text = "Volume Traded";
            this.lblTotalsUsed_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTotalsAverage_Label
            // 
            this.lblTotalsAverage_Label.AutoSize = true;
            this.lblTotalsAverage_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTotalsAverage_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblTotalsAverage_Label.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
            this.lblTotalsAverage_Label.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTotalsAverage_Label.Location = new System.Drawing.Point(3, 90);
            this.lblTotalsAverage_Label.Name = "lblTotalsAverage_Label";
            this.lblTotalsAverage_Label.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.lblTotalsAverage_Label.Size = new System.Drawing.Size(197, 25);
            this.lblTotalsAverage_Label.TabIndex = 22;
            this.lblTotalsAverage_Label.Text = "Daily Average";
            this.lblTotalsAverage_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTotalsPurchased
            // 
            this.lblTotalsPurchased.AutoSize = true;
            this.lblTotalsPurchased.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTotalsPurchased.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblTotalsPurchased.ForeColor = System.Drawing.Color.FromArgb(27, 86, 95);
            this.lblTotalsPurchased.Location = new System.Drawing.Point(206, 40);
            this.lblTotalsPurchased.Name = "lblTotalsPurchased";
            this.lblTotalsPurchased.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.lblTotalsPurchased.Size = new System.Drawing.Size(358, 25);
            this.lblTotalsPurchased.TabIndex = 25;
            this.lblTotalsPurchased.Text = "-";
            this.lblTotalsPurchased.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pnlPeriodSelection
            // 
            this.tpnlCreditUsage.SetColumnSpan(this.pnlPeriodSelection, 2);
            this.pnlPeriodSelection.Controls.Add(this.rbtnOneWeek);
            this.pnlPeriodSelection.Controls.Add(this.rbtnOneMonth);
            this.pnlPeriodSelection.Controls.Add(this.rbtnThreeMonths);
            this.pnlPeriodSelection.Controls.Add(this.swLabel3);
            this.pnlPeriodSelection.Controls.Add(this.lblDateRange);
            this.pnlPeriodSelection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlPeriodSelection.Location = new System.Drawing.Point(2, 2);
            this.pnlPeriodSelection.Margin = new System.Windows.Forms.Padding(2);
            this.pnlPeriodSelection.Name = "pnlPeriodSelection";
            this.pnlPeriodSelection.Padding = new System.Windows.Forms.Padding(0, 10, 0, 10);
            this.pnlPeriodSelection.Size = new System.Drawing.Size(1142, 50);
            this.pnlPeriodSelection.TabIndex = 1;
            // 
            // rbtnOneWeek
            // 
            this.rbtnOneWeek.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnOneWeek.AutoSize = true;
            this.rbtnOneWeek.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Underline;
            this.rbtnOneWeek.Dock = System.Windows.Forms.DockStyle.Right;
            this.rbtnOneWeek.FontBold = false;
            this.rbtnOneWeek.FontSize = 9F;
            this.rbtnOneWeek.Location = new System.Drawing.Point(833, 10);
            this.rbtnOneWeek.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnOneWeek.Name = "rbtnOneWeek";
            this.rbtnOneWeek.OverrideTheme = true;
            this.rbtnOneWeek.Size = new System.Drawing.Size(32, 30);
            this.rbtnOneWeek.TabIndex = 30;
            this.rbtnOneWeek.Text = "1w";
            this.rbtnOneWeek.UseVisualStyleBackColor = true;
            this.rbtnOneWeek.CheckedChanged += new System.EventHandler(this.swRadioButton1_CheckedChanged);
            // 
            // rbtnOneMonth
            // 
            this.rbtnOneMonth.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnOneMonth.AutoSize = true;
            this.rbtnOneMonth.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Underline;
            this.rbtnOneMonth.Dock = System.Windows.Forms.DockStyle.Right;
            this.rbtnOneMonth.FontBold = false;
            this.rbtnOneMonth.FontSize = 9F;
            this.rbtnOneMonth.Location = new System.Drawing.Point(865, 10);
            this.rbtnOneMonth.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnOneMonth.Name = "rbtnOneMonth";
            this.rbtnOneMonth.OverrideTheme = true;
            this.rbtnOneMonth.Size = new System.Drawing.Size(34, 30);
            this.rbtnOneMonth.TabIndex = 29;
            this.rbtnOneMonth.Text = "1m";
            this.rbtnOneMonth.UseVisualStyleBackColor = true;
            this.rbtnOneMonth.CheckedChanged += new System.EventHandler(this.swRadioButton1_CheckedChanged);
            // 
            // rbtnThreeMonths
            // 
            this.rbtnThreeMonths.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnThreeMonths.AutoSize = true;
            this.rbtnThreeMonths.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Underline;
            this.rbtnThreeMonths.Checked = true;
            this.rbtnThreeMonths.Dock = System.Windows.Forms.DockStyle.Right;
            this.rbtnThreeMonths.FontBold = false;
            this.rbtnThreeMonths.FontSize = 9F;
            this.rbtnThreeMonths.Location = new System.Drawing.Point(899, 10);
            this.rbtnThreeMonths.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnThreeMonths.Name = "rbtnThreeMonths";
            this.rbtnThreeMonths.OverrideTheme = true;
            this.rbtnThreeMonths.Size = new System.Drawing.Size(34, 30);
            this.rbtnThreeMonths.TabIndex = 28;
            this.rbtnThreeMonths.TabStop = true;
            this.rbtnThreeMonths.Text = "3m";
            this.rbtnThreeMonths.UseVisualStyleBackColor = true;
            this.rbtnThreeMonths.CheckedChanged += new System.EventHandler(this.swRadioButton1_CheckedChanged);
            // 
            // swLabel3
            // 
            this.swLabel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swLabel3.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.swLabel3.HideInPrivacyMode = false;
            this.swLabel3.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel3.Location = new System.Drawing.Point(0, 10);
            this.swLabel3.Name = "swLabel3";
            this.swLabel3.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.swLabel3.PrivacyModeReplacementText = "***";
            this.swLabel3.Size = new System.Drawing.Size(933, 30);
            this.swLabel3.TabIndex = 27;
            this.swLabel3.Text = "TRADING PERIOD";
            this.swLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel3.WidgetLabelFontSize = 15F;
            // 
            // lblDateRange
            // 
            this.lblDateRange.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblDateRange.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblDateRange.ForeColor = System.Drawing.Color.FromArgb(27, 86, 95);
            this.lblDateRange.Location = new System.Drawing.Point(933, 10);
            this.lblDateRange.Name = "lblDateRange";
            this.lblDateRange.Padding = new System.Windows.Forms.Padding(10, 0, 20, 0);
            this.lblDateRange.Size = new System.Drawing.Size(209, 30);
            this.lblDateRange.TabIndex = 26;
            this.lblDateRange.Text = "-";
            this.lblDateRange.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tpnlCreditUsage
            // 
            this.tpnlCreditUsage.ColumnCount = 2;
            this.tpnlCreditUsage.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlCreditUsage.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlCreditUsage.Controls.Add(this.panel1, 1, 3);
            this.tpnlCreditUsage.Controls.Add(this.pnlLastDeposits, 1, 2);
            this.tpnlCreditUsage.Controls.Add(this.pnlPeriodSelection, 0, 0);
            this.tpnlCreditUsage.Controls.Add(this.pnlUsageOverTime, 0, 1);
            this.tpnlCreditUsage.Controls.Add(this.pnlUsageByExchange, 0, 2);
            this.tpnlCreditUsage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tpnlCreditUsage.Location = new System.Drawing.Point(0, 0);
            this.tpnlCreditUsage.Name = "tpnlCreditUsage";
            this.tpnlCreditUsage.RowCount = 5;
            this.tpnlCreditUsage.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 54F));
            this.tpnlCreditUsage.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlCreditUsage.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 165F));
            this.tpnlCreditUsage.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlCreditUsage.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlCreditUsage.Size = new System.Drawing.Size(1146, 812);
            this.tpnlCreditUsage.TabIndex = 3;
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(575, 507);
            this.panel1.Margin = new System.Windows.Forms.Padding(2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(569, 282);
            this.panel1.TabIndex = 35;
            // 
            // pnlUsageOverTime
            // 
            this.tpnlCreditUsage.SetColumnSpan(this.pnlUsageOverTime, 2);
            this.pnlUsageOverTime.Controls.Add(this.swLabel2);
            this.pnlUsageOverTime.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlUsageOverTime.Location = new System.Drawing.Point(2, 56);
            this.pnlUsageOverTime.Margin = new System.Windows.Forms.Padding(2);
            this.pnlUsageOverTime.Name = "pnlUsageOverTime";
            this.pnlUsageOverTime.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.pnlUsageOverTime.Size = new System.Drawing.Size(1142, 282);
            this.pnlUsageOverTime.TabIndex = 36;
            // 
            // swLabel2
            // 
            this.swLabel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.swLabel2.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.swLabel2.HideInPrivacyMode = false;
            this.swLabel2.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel2.Location = new System.Drawing.Point(10, 0);
            this.swLabel2.Name = "swLabel2";
            this.swLabel2.PrivacyModeReplacementText = "***";
            this.swLabel2.Size = new System.Drawing.Size(1122, 40);
            this.swLabel2.TabIndex = 38;
            this.swLabel2.Text = "AVAILABLE TRADING VOLUME HISTORY";
            this.swLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel2.WidgetLabelFontSize = 15F;
            // 
            // pnlUsageByExchange
            // 
            this.pnlUsageByExchange.Controls.Add(this.swLabel4);
            this.pnlUsageByExchange.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlUsageByExchange.Location = new System.Drawing.Point(2, 342);
            this.pnlUsageByExchange.Margin = new System.Windows.Forms.Padding(2);
            this.pnlUsageByExchange.Name = "pnlUsageByExchange";
            this.pnlUsageByExchange.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.tpnlCreditUsage.SetRowSpan(this.pnlUsageByExchange, 2);
            this.pnlUsageByExchange.Size = new System.Drawing.Size(569, 447);
            this.pnlUsageByExchange.TabIndex = 37;
            // 
            // swLabel4
            // 
            this.swLabel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.swLabel4.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.swLabel4.HideInPrivacyMode = false;
            this.swLabel4.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel4.Location = new System.Drawing.Point(10, 0);
            this.swLabel4.Name = "swLabel4";
            this.swLabel4.PrivacyModeReplacementText = "***";
            this.swLabel4.Size = new System.Drawing.Size(549, 40);
            this.swLabel4.TabIndex = 38;
            this.swLabel4.Text = "USAGE BY EXCHANGE";
            this.swLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel4.WidgetLabelFontSize = 15F;
            // 
            // pnlLastDeposits
            // 
            this.pnlLastDeposits.Controls.Add(this.tpnlLastDeposits);
            this.pnlLastDeposits.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlLastDeposits.Location = new System.Drawing.Point(576, 343);
            this.pnlLastDeposits.Name = "pnlLastDeposits";
            this.pnlLastDeposits.Size = new System.Drawing.Size(567, 159);
            this.pnlLastDeposits.TabIndex = 38;
            // 
            // ucCreditUsageOverTime
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tpnlCreditUsage);
            this.Name = "ucCreditUsageOverTime";
            this.Size = new System.Drawing.Size(1146, 812);
            this.Load += new System.EventHandler(this.ucCreditUsageOverTime_Load);
            this.tpnlLastDeposits.ResumeLayout(false);
            this.tpnlLastDeposits.PerformLayout();
            this.pnlPeriodSelection.ResumeLayout(false);
            this.pnlPeriodSelection.PerformLayout();
            this.tpnlCreditUsage.ResumeLayout(false);
            this.pnlUsageOverTime.ResumeLayout(false);
            this.pnlUsageByExchange.ResumeLayout(false);
            this.pnlLastDeposits.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel pnlPeriodSelection;
        private System.Windows.Forms.TableLayoutPanel tpnlLastDeposits;
        private System.Windows.Forms.Label lblTotalsHighUser;
        private System.Windows.Forms.Label lblTotalsHighUser_Label;
        private System.Windows.Forms.Label lblTotalsUsed;
        private System.Windows.Forms.Label lblTotalsAverage;
        private System.Windows.Forms.Label lblTotalsPurchased_Label;
        private System.Windows.Forms.Label lblTotalsUsed_Label;
        private System.Windows.Forms.Label lblTotalsAverage_Label;
        private System.Windows.Forms.Label lblTotalsPurchased;
        private System.Windows.Forms.Label lblDateRange;
        private System.Windows.Forms.TableLayoutPanel tpnlCreditUsage;
        private Sandwich.CustomControls.swLabel swLabel3;
        private Sandwich.CustomControls.swLabel swLabel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel pnlUsageOverTime;
        private Sandwich.CustomControls.swLabel swLabel2;
        private System.Windows.Forms.Panel pnlUsageByExchange;
        private Sandwich.CustomControls.swLabel swLabel4;
        private Sandwich.CustomControls.swRadioButton rbtnOneWeek;
        private Sandwich.CustomControls.swRadioButton rbtnOneMonth;
        private Sandwich.CustomControls.swRadioButton rbtnThreeMonths;
        private System.Windows.Forms.Panel pnlLastDeposits;
    }
}
