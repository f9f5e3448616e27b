using Sandwich.CustomControls;
using System.Drawing;
using System.Windows.Forms;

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

        private void InitializeComponent()
        {
            tpnlLastDeposits = new TableLayoutPanel();
            swLabel1 = new swLabel();
            lblTotalsHighUser = new Label();
            lblTotalsHighUser_Label = new Label();
            lblTotalsUsed = new Label();
            lblTotalsAverage = new Label();
            lblTotalsPurchased_Label = new Label();
            lblTotalsUsed_Label = new Label();
            lblTotalsAverage_Label = new Label();
            lblTotalsPurchased = new Label();
            pnlPeriodSelection = new Panel();
            rbtnOneWeek = new swRadioButton();
            rbtnOneMonth = new swRadioButton();
            rbtnThreeMonths = new swRadioButton();
            swLabel3 = new swLabel();
            lblDateRange = new Label();
            tpnlCreditUsage = new TableLayoutPanel();
            panel1 = new Panel();
            pnlUsageOverTime = new Panel();
            swLabel2 = new swLabel();
            pnlUsageByExchange = new Panel();
            swLabel4 = new swLabel();
            pnlLastDeposits = new Panel();
            tpnlLastDeposits.SuspendLayout();
            pnlPeriodSelection.SuspendLayout();
            tpnlCreditUsage.SuspendLayout();
            pnlUsageOverTime.SuspendLayout();
            pnlUsageByExchange.SuspendLayout();
            pnlLastDeposits.SuspendLayout();
            SuspendLayout();
            // 
            // tpnlLastDeposits
            // 
            tpnlLastDeposits.ColumnCount = 2;
            tpnlLastDeposits.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 35.83815F));
            tpnlLastDeposits.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 64.16185F));
            tpnlLastDeposits.Controls.Add(swLabel1, 0, 0);
            tpnlLastDeposits.Controls.Add(lblTotalsHighUser, 1, 4);
            tpnlLastDeposits.Controls.Add(lblTotalsHighUser_Label, 0, 4);
            tpnlLastDeposits.Controls.Add(lblTotalsUsed, 1, 2);
            tpnlLastDeposits.Controls.Add(lblTotalsAverage, 1, 3);
            tpnlLastDeposits.Controls.Add(lblTotalsPurchased_Label, 0, 1);
            tpnlLastDeposits.Controls.Add(lblTotalsUsed_Label, 0, 2);
            tpnlLastDeposits.Controls.Add(lblTotalsAverage_Label, 0, 3);
            tpnlLastDeposits.Controls.Add(lblTotalsPurchased, 1, 1);
            tpnlLastDeposits.Dock = DockStyle.Fill;
            tpnlLastDeposits.Location = new Point(0, 0);
            tpnlLastDeposits.Margin = new Padding(2);
            tpnlLastDeposits.Name = "tpnlLastDeposits";
            tpnlLastDeposits.RowCount = 6;
            tpnlLastDeposits.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            tpnlLastDeposits.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            tpnlLastDeposits.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            tpnlLastDeposits.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            tpnlLastDeposits.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            tpnlLastDeposits.RowStyles.Add(new RowStyle());
            tpnlLastDeposits.Size = new Size(567, 159);
            tpnlLastDeposits.TabIndex = 34;
            // 
            // swLabel1
            // 
            tpnlLastDeposits.SetColumnSpan(swLabel1, 2);
            swLabel1.Dock = DockStyle.Fill;
            swLabel1.FontWeighting = swLabel.FontWeight.Bold;
            swLabel1.HideInPrivacyMode = false;
            swLabel1.LabelType = swLabel.Type.PlainText;
            swLabel1.Location = new Point(3, 0);
            swLabel1.Name = "swLabel1";
            swLabel1.Padding = new Padding(10, 0, 10, 0);
            swLabel1.PrivacyModeReplacementText = "***";
            swLabel1.Size = new Size(561, 40);
            swLabel1.TabIndex = 37;
            swLabel1.Text = "TOTALS FOR PERIOD";
            swLabel1.TextAlign = ContentAlignment.MiddleLeft;
            swLabel1.WidgetLabelFontSize = 15F;
            // 
            // lblTotalsHighUser
            // 
            lblTotalsHighUser.AutoSize = true;
            lblTotalsHighUser.Dock = DockStyle.Fill;
            lblTotalsHighUser.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold, GraphicsUnit.Point);
            lblTotalsHighUser.ForeColor = Color.FromArgb(27, 86, 95);
            lblTotalsHighUser.Location = new Point(206, 115);
            lblTotalsHighUser.Name = "lblTotalsHighUser";
            lblTotalsHighUser.Padding = new Padding(0, 0, 20, 0);
            lblTotalsHighUser.Size = new Size(358, 25);
            lblTotalsHighUser.TabIndex = 35;
            lblTotalsHighUser.Text = "-";
            lblTotalsHighUser.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblTotalsHighUser_Label
            // 
            lblTotalsHighUser_Label.AutoSize = true;
            lblTotalsHighUser_Label.Dock = DockStyle.Fill;
            lblTotalsHighUser_Label.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            lblTotalsHighUser_Label.ForeColor = Color.FromArgb(50, 50, 50);
            lblTotalsHighUser_Label.ImageAlign = ContentAlignment.MiddleLeft;
            lblTotalsHighUser_Label.Location = new Point(3, 115);
            lblTotalsHighUser_Label.Name = "lblTotalsHighUser_Label";
            lblTotalsHighUser_Label.Padding = new Padding(20, 0, 0, 0);
            lblTotalsHighUser_Label.Size = new Size(197, 25);
            lblTotalsHighUser_Label.TabIndex = 36;
            lblTotalsHighUser_Label.Text = "Highest User";
            lblTotalsHighUser_Label.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblTotalsUsed
            // 
            lblTotalsUsed.AutoSize = true;
            lblTotalsUsed.Dock = DockStyle.Fill;
            lblTotalsUsed.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold, GraphicsUnit.Point);
            lblTotalsUsed.ForeColor = Color.FromArgb(27, 86, 95);
            lblTotalsUsed.Location = new Point(206, 65);
            lblTotalsUsed.Name = "lblTotalsUsed";
            lblTotalsUsed.Padding = new Padding(0, 0, 20, 0);
            lblTotalsUsed.Size = new Size(358, 25);
            lblTotalsUsed.TabIndex = 26;
            lblTotalsUsed.Text = "-";
            lblTotalsUsed.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblTotalsAverage
            // 
            lblTotalsAverage.AutoSize = true;
            lblTotalsAverage.Dock = DockStyle.Fill;
            lblTotalsAverage.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold, GraphicsUnit.Point);
            lblTotalsAverage.ForeColor = Color.FromArgb(27, 86, 95);
            lblTotalsAverage.Location = new Point(206, 90);
            lblTotalsAverage.Name = "lblTotalsAverage";
            lblTotalsAverage.Padding = new Padding(0, 0, 20, 0);
            lblTotalsAverage.Size = new Size(358, 25);
            lblTotalsAverage.TabIndex = 30;
            lblTotalsAverage.Text = "-";
            lblTotalsAverage.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblTotalsPurchased_Label
            // 
            lblTotalsPurchased_Label.AutoSize = true;
            lblTotalsPurchased_Label.Dock = DockStyle.Fill;
            lblTotalsPurchased_Label.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            lblTotalsPurchased_Label.ForeColor = Color.FromArgb(50, 50, 50);
            lblTotalsPurchased_Label.ImageAlign = ContentAlignment.MiddleLeft;
            lblTotalsPurchased_Label.Location = new Point(3, 40);
            lblTotalsPurchased_Label.Name = "lblTotalsPurchased_Label";
            lblTotalsPurchased_Label.Padding = new Padding(20, 0, 0, 0);
            lblTotalsPurchased_Label.Size = new Size(197, 25);
            lblTotalsPurchased_Label.TabIndex = 30;
            lblTotalsPurchased_Label.Text = "Volume Purchased";
            lblTotalsPurchased_Label.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblTotalsUsed_Label
            // 
            lblTotalsUsed_Label.AutoSize = true;
            lblTotalsUsed_Label.Dock = DockStyle.Fill;
            lblTotalsUsed_Label.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            lblTotalsUsed_Label.ForeColor = Color.FromArgb(50, 50, 50);
            lblTotalsUsed_Label.ImageAlign = ContentAlignment.MiddleLeft;
            lblTotalsUsed_Label.Location = new Point(3, 65);
            lblTotalsUsed_Label.Name = "lblTotalsUsed_Label";
            lblTotalsUsed_Label.Padding = new Padding(20, 0, 0, 0);
            lblTotalsUsed_Label.Size = new Size(197, 25);
            lblTotalsUsed_Label.TabIndex = 29;
            lblTotalsUsed_Label.Text = "Volume Traded";
            lblTotalsUsed_Label.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblTotalsAverage_Label
            // 
            lblTotalsAverage_Label.AutoSize = true;
            lblTotalsAverage_Label.Dock = DockStyle.Fill;
            lblTotalsAverage_Label.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            lblTotalsAverage_Label.ForeColor = Color.FromArgb(50, 50, 50);
            lblTotalsAverage_Label.ImageAlign = ContentAlignment.MiddleLeft;
            lblTotalsAverage_Label.Location = new Point(3, 90);
            lblTotalsAverage_Label.Name = "lblTotalsAverage_Label";
            lblTotalsAverage_Label.Padding = new Padding(20, 0, 0, 0);
            lblTotalsAverage_Label.Size = new Size(197, 25);
            lblTotalsAverage_Label.TabIndex = 22;
            lblTotalsAverage_Label.Text = "Daily Average";
            lblTotalsAverage_Label.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblTotalsPurchased
            // 
            lblTotalsPurchased.AutoSize = true;
            lblTotalsPurchased.Dock = DockStyle.Fill;
            lblTotalsPurchased.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold, GraphicsUnit.Point);
            lblTotalsPurchased.ForeColor = Color.FromArgb(27, 86, 95);
            lblTotalsPurchased.Location = new Point(206, 40);
            lblTotalsPurchased.Name = "lblTotalsPurchased";
            lblTotalsPurchased.Padding = new Padding(0, 0, 20, 0);
            lblTotalsPurchased.Size = new Size(358, 25);
            lblTotalsPurchased.TabIndex = 25;
            lblTotalsPurchased.Text = "-";
            lblTotalsPurchased.TextAlign = ContentAlignment.MiddleRight;
            // 
            // pnlPeriodSelection
            // 
            tpnlCreditUsage.SetColumnSpan(pnlPeriodSelection, 2);
            pnlPeriodSelection.Controls.Add(rbtnOneWeek);
            pnlPeriodSelection.Controls.Add(rbtnOneMonth);
            pnlPeriodSelection.Controls.Add(rbtnThreeMonths);
            pnlPeriodSelection.Controls.Add(swLabel3);
            pnlPeriodSelection.Controls.Add(lblDateRange);
            pnlPeriodSelection.Dock = DockStyle.Fill;
            pnlPeriodSelection.Location = new Point(2, 2);
            pnlPeriodSelection.Margin = new Padding(2);
            pnlPeriodSelection.Name = "pnlPeriodSelection";
            pnlPeriodSelection.Padding = new Padding(0, 10, 0, 10);
            pnlPeriodSelection.Size = new Size(1142, 50);
            pnlPeriodSelection.TabIndex = 1;
            // 
            // rbtnOneWeek
            // 
            rbtnOneWeek.Appearance = Appearance.Button;
            rbtnOneWeek.AutoSize = true;
            rbtnOneWeek.ButtonStyle = swRadioButton.RadioButtonStyle.Line;
            rbtnOneWeek.Dock = DockStyle.Right;
            rbtnOneWeek.FontBold = false;
            rbtnOneWeek.FontSize = 9F;
            rbtnOneWeek.Location = new Point(833, 10);
            rbtnOneWeek.MinimumSize = new Size(0, 21);
            rbtnOneWeek.Name = "rbtnOneWeek";
            rbtnOneWeek.OverrideTheme = true;
            rbtnOneWeek.Size = new Size(32, 30);
            rbtnOneWeek.TabIndex = 30;
            rbtnOneWeek.Text = "1w";
            rbtnOneWeek.UseVisualStyleBackColor = true;
            rbtnOneWeek.CheckedChanged += swRadioButton1_CheckedChanged;
            // 
            // rbtnOneMonth
            // 
            rbtnOneMonth.Appearance = Appearance.Button;
            rbtnOneMonth.AutoSize = true;
            rbtnOneMonth.ButtonStyle = swRadioButton.RadioButtonStyle.Line;
            rbtnOneMonth.Dock = DockStyle.Right;
            rbtnOneMonth.FontBold = false;
            rbtnOneMonth.FontSize = 9F;
            rbtnOneMonth.Location = new Point(865, 10);
            rbtnOneMonth.MinimumSize = new Size(0, 21);
            rbtnOneMonth.Name = "rbtnOneMonth";
            rbtnOneMonth.OverrideTheme = true;
            rbtnOneMonth.Size = new Size(34, 30);
            rbtnOneMonth.TabIndex = 29;
            rbtnOneMonth.Text = "1m";
            rbtnOneMonth.UseVisualStyleBackColor = true;
            rbtnOneMonth.CheckedChanged += swRadioButton1_CheckedChanged;
            // 
            // rbtnThreeMonths
            // 
            rbtnThreeMonths.Appearance = Appearance.Button;
            rbtnThreeMonths.AutoSize = true;
            rbtnThreeMonths.ButtonStyle = swRadioButton.RadioButtonStyle.Line;
            rbtnThreeMonths.Checked = true;
            rbtnThreeMonths.Dock = DockStyle.Right;
            rbtnThreeMonths.FontBold = false;
            rbtnThreeMonths.FontSize = 9F;
            rbtnThreeMonths.Location = new Point(899, 10);
            rbtnThreeMonths.MinimumSize = new Size(0, 21);
            rbtnThreeMonths.Name = "rbtnThreeMonths";
            rbtnThreeMonths.OverrideTheme = true;
            rbtnThreeMonths.Size = new Size(34, 30);
            rbtnThreeMonths.TabIndex = 28;
            rbtnThreeMonths.TabStop = true;
            rbtnThreeMonths.Text = "3m";
            rbtnThreeMonths.UseVisualStyleBackColor = true;
            rbtnThreeMonths.CheckedChanged += swRadioButton1_CheckedChanged;
            // 
            // swLabel3
            // 
            swLabel3.Dock = DockStyle.Fill;
            swLabel3.FontWeighting = swLabel.FontWeight.Bold;
            swLabel3.HideInPrivacyMode = false;
            swLabel3.LabelType = swLabel.Type.PlainText;
            swLabel3.Location = new Point(0, 10);
            swLabel3.Name = "swLabel3";
            swLabel3.Padding = new Padding(10, 0, 10, 0);
            swLabel3.PrivacyModeReplacementText = "***";
            swLabel3.Size = new Size(933, 30);
            swLabel3.TabIndex = 27;
            swLabel3.Text = "TRADING PERIOD";
            swLabel3.TextAlign = ContentAlignment.MiddleLeft;
            swLabel3.WidgetLabelFontSize = 15F;
            // 
            // lblDateRange
            // 
            lblDateRange.Dock = DockStyle.Right;
            lblDateRange.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            lblDateRange.ForeColor = Color.FromArgb(27, 86, 95);
            lblDateRange.Location = new Point(933, 10);
            lblDateRange.Name = "lblDateRange";
            lblDateRange.Padding = new Padding(10, 0, 20, 0);
            lblDateRange.Size = new Size(209, 30);
            lblDateRange.TabIndex = 26;
            lblDateRange.Text = "-";
            lblDateRange.TextAlign = ContentAlignment.MiddleRight;
            // 
            // tpnlCreditUsage
            // 
            tpnlCreditUsage.ColumnCount = 2;
            tpnlCreditUsage.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tpnlCreditUsage.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tpnlCreditUsage.Controls.Add(panel1, 1, 3);
            tpnlCreditUsage.Controls.Add(pnlLastDeposits, 1, 2);
            tpnlCreditUsage.Controls.Add(pnlPeriodSelection, 0, 0);
            tpnlCreditUsage.Controls.Add(pnlUsageOverTime, 0, 1);
            tpnlCreditUsage.Controls.Add(pnlUsageByExchange, 0, 2);
            tpnlCreditUsage.Dock = DockStyle.Fill;
            tpnlCreditUsage.Location = new Point(0, 0);
            tpnlCreditUsage.Name = "tpnlCreditUsage";
            tpnlCreditUsage.RowCount = 5;
            tpnlCreditUsage.RowStyles.Add(new RowStyle(SizeType.Absolute, 54F));
            tpnlCreditUsage.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tpnlCreditUsage.RowStyles.Add(new RowStyle(SizeType.Absolute, 165F));
            tpnlCreditUsage.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tpnlCreditUsage.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tpnlCreditUsage.Size = new Size(1146, 812);
            tpnlCreditUsage.TabIndex = 3;
            // 
            // panel1
            // 
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(575, 507);
            panel1.Margin = new Padding(2);
            panel1.Name = "panel1";
            panel1.Size = new Size(569, 282);
            panel1.TabIndex = 35;
            // 
            // pnlUsageOverTime
            // 
            tpnlCreditUsage.SetColumnSpan(pnlUsageOverTime, 2);
            pnlUsageOverTime.Controls.Add(swLabel2);
            pnlUsageOverTime.Dock = DockStyle.Fill;
            pnlUsageOverTime.Location = new Point(2, 56);
            pnlUsageOverTime.Margin = new Padding(2);
            pnlUsageOverTime.Name = "pnlUsageOverTime";
            pnlUsageOverTime.Padding = new Padding(10, 0, 10, 0);
            pnlUsageOverTime.Size = new Size(1142, 282);
            pnlUsageOverTime.TabIndex = 36;
            // 
            // swLabel2
            // 
            swLabel2.Dock = DockStyle.Top;
            swLabel2.FontWeighting = swLabel.FontWeight.Bold;
            swLabel2.HideInPrivacyMode = false;
            swLabel2.LabelType = swLabel.Type.PlainText;
            swLabel2.Location = new Point(10, 0);
            swLabel2.Name = "swLabel2";
            swLabel2.PrivacyModeReplacementText = "***";
            swLabel2.Size = new Size(1122, 40);
            swLabel2.TabIndex = 38;
            swLabel2.Text = "AVAILABLE TRADING VOLUME HISTORY";
            swLabel2.TextAlign = ContentAlignment.MiddleLeft;
            swLabel2.WidgetLabelFontSize = 15F;
            // 
            // pnlUsageByExchange
            // 
            pnlUsageByExchange.Controls.Add(swLabel4);
            pnlUsageByExchange.Dock = DockStyle.Fill;
            pnlUsageByExchange.Location = new Point(2, 342);
            pnlUsageByExchange.Margin = new Padding(2);
            pnlUsageByExchange.Name = "pnlUsageByExchange";
            pnlUsageByExchange.Padding = new Padding(10, 0, 10, 0);
            tpnlCreditUsage.SetRowSpan(pnlUsageByExchange, 2);
            pnlUsageByExchange.Size = new Size(569, 447);
            pnlUsageByExchange.TabIndex = 37;
            // 
            // swLabel4
            // 
            swLabel4.Dock = DockStyle.Top;
            swLabel4.FontWeighting = swLabel.FontWeight.Bold;
            swLabel4.HideInPrivacyMode = false;
            swLabel4.LabelType = swLabel.Type.PlainText;
            swLabel4.Location = new Point(10, 0);
            swLabel4.Name = "swLabel4";
            swLabel4.PrivacyModeReplacementText = "***";
            swLabel4.Size = new Size(549, 40);
            swLabel4.TabIndex = 38;
            swLabel4.Text = "USAGE BY EXCHANGE";
            swLabel4.TextAlign = ContentAlignment.MiddleLeft;
            swLabel4.WidgetLabelFontSize = 15F;
            // 
            // pnlLastDeposits
            // 
            pnlLastDeposits.Controls.Add(tpnlLastDeposits);
            pnlLastDeposits.Dock = DockStyle.Fill;
            pnlLastDeposits.Location = new Point(576, 343);
            pnlLastDeposits.Name = "pnlLastDeposits";
            pnlLastDeposits.Size = new Size(567, 159);
            pnlLastDeposits.TabIndex = 38;
            // 
            // ucCreditUsageOverTime
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tpnlCreditUsage);
            Name = "ucCreditUsageOverTime";
            Size = new Size(1146, 812);
            Load += ucCreditUsageOverTime_Load;
            tpnlLastDeposits.ResumeLayout(false);
            tpnlLastDeposits.PerformLayout();
            pnlPeriodSelection.ResumeLayout(false);
            pnlPeriodSelection.PerformLayout();
            tpnlCreditUsage.ResumeLayout(false);
            pnlUsageOverTime.ResumeLayout(false);
            pnlUsageByExchange.ResumeLayout(false);
            pnlLastDeposits.ResumeLayout(false);
            ResumeLayout(false);
        }

        private Panel pnlPeriodSelection;
        private TableLayoutPanel tpnlLastDeposits;
        private Label lblTotalsHighUser;
        private Label lblTotalsHighUser_Label;
        private Label lblTotalsUsed;
        private Label lblTotalsAverage;
        private Label lblTotalsPurchased_Label;
        private Label lblTotalsUsed_Label;
        private Label lblTotalsAverage_Label;
        private Label lblTotalsPurchased;
        private Label lblDateRange;
        private TableLayoutPanel tpnlCreditUsage;
        private swLabel swLabel3;
        private swLabel swLabel1;
        private Panel panel1;
        private Panel pnlUsageOverTime;
        private swLabel swLabel2;
        private Panel pnlUsageByExchange;
        private swLabel swLabel4;
        private swRadioButton rbtnOneWeek;
        private swRadioButton rbtnOneMonth;
        private swRadioButton rbtnThreeMonths;
        private Panel pnlLastDeposits;
    }
}
