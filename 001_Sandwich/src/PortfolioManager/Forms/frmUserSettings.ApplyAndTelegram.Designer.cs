using Sandwich.CustomControls;
using Sandwich.Theming;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities;
using WeifenLuo.WinFormsUI.Docking;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmUserSettings
    {
        private void InitializeComponentPart5()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmUserSettings));
            this.numFillCount.TabIndex = 69;
            this.numFillCount.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.numFillCount.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F);
            this.numFillCount.ValidateOnValueChange = true;
            this.numFillCount.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this.numFillCount.ValueSelectionWidgetEnabled = false;
            this.numFillCount.CurrencyType = CurrencyType.BaseCurrency;
            this.numFillCount.TextBoxTextChanged += new System.EventHandler(control_ValueChanged);
            //
            // btnResetSetting
            //
            this.btnResetSetting.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnResetSetting.FlatAppearance.BorderSize = 0;
            this.btnResetSetting.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnResetSetting.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            this.btnResetSetting.Location = new System.Drawing.Point(1134, 0);
            this.btnResetSetting.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnResetSetting.Name = "btnResetSetting";
            this.btnResetSetting.Padding = new System.Windows.Forms.Padding(0, 0, 0, 12);
            this.btnResetSetting.Size = new System.Drawing.Size(162, 58);
            this.btnResetSetting.TabIndex = 6;
            this.btnResetSetting.Text = "Reset to Default";
            this.btnResetSetting.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnResetSetting.UseVisualStyleBackColor = true;
            this.btnResetSetting.Click += new System.EventHandler(this.btnResetSetting_Click);
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.lblTitle);
            this.pnlHeader.Controls.Add(this.btnResetSetting);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlHeader.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(1296, 58);
            this.pnlHeader.TabIndex = 68;
            // 
            // lblTitle
            // 
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTitle.FontWeighting = swLabel.FontWeight.Default;
            this.lblTitle.HideInPrivacyMode = false;
            this.lblTitle.LabelType = swLabel.Type.Title;
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Padding = new System.Windows.Forms.Padding(23, 0, 0, 0);
            this.lblTitle.PrivacyModeReplacementText = "***";
            this.lblTitle.Size = new System.Drawing.Size(1134, 58);
            this.lblTitle.TabIndex = 67;
            this.lblTitle.Text = "User Settings";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle.WidgetLabelFontSize = 15F;
            // 
            // pnlTrading
            // 
            this.pnlTrading.Controls.Add(this.pnlQuickTrading);
            this.pnlTrading.Controls.Add(this.pnlDefaultMaxSlippage);
            this.pnlTrading.Controls.Add(this.pnlChart);
            this.pnlTrading.Location = new System.Drawing.Point(1095, 258);
            this.pnlTrading.Name = "pnlTrading";
            this.pnlTrading.Padding = new System.Windows.Forms.Padding(15, 0, 30, 0);
            this.pnlTrading.Size = new System.Drawing.Size(69, 54);
            this.pnlTrading.TabIndex = 69;
            // 
            // pnlQuickTrading
            // 
            this.pnlQuickTrading.Controls.Add(this.tpnlQuickTrading);
            this.pnlQuickTrading.Controls.Add(this.lblQuickTradingDescription);
            this.pnlQuickTrading.Controls.Add(this.lblQuickTrading);
            this.pnlQuickTrading.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlQuickTrading.Location = new System.Drawing.Point(15, 234);
            this.pnlQuickTrading.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlQuickTrading.Name = "pnlQuickTrading";
            this.pnlQuickTrading.Size = new System.Drawing.Size(24, 0);
            this.pnlQuickTrading.TabIndex = 72;
            // 
            // tpnlQuickTrading
            // 
            this.tpnlQuickTrading.ColumnCount = 2;
            this.tpnlQuickTrading.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlQuickTrading.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlQuickTrading.Controls.Add(this.lblQuickTradingSimple, 0, 0);
            this.tpnlQuickTrading.Controls.Add(this.lblQuickTradingExtended, 1, 0);
            this.tpnlQuickTrading.Controls.Add(this.rbtnSimpleView, 0, 1);
            this.tpnlQuickTrading.Controls.Add(this.rbtnExpandedView, 1, 1);
            this.tpnlQuickTrading.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlQuickTrading.Location = new System.Drawing.Point(0, 62);
            this.tpnlQuickTrading.Name = "tpnlQuickTrading";
            this.tpnlQuickTrading.Padding = new System.Windows.Forms.Padding(30, 0, 30, 0);
            this.tpnlQuickTrading.RowCount = 2;
            this.tpnlQuickTrading.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlQuickTrading.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlQuickTrading.Size = new System.Drawing.Size(24, 204);
            this.tpnlQuickTrading.TabIndex = 81;
            // 
            // lblQuickTradingSimple
            // 
            this.lblQuickTradingSimple.AutoSize = true;
            this.lblQuickTradingSimple.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblQuickTradingSimple.FontWeighting = swLabel.FontWeight.Semibold;
            this.lblQuickTradingSimple.HideInPrivacyMode = false;
            this.lblQuickTradingSimple.LabelType = swLabel.Type.PlainText;
            this.lblQuickTradingSimple.Location = new System.Drawing.Point(34, 0);
            this.lblQuickTradingSimple.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblQuickTradingSimple.Name = "lblQuickTradingSimple";
            this.lblQuickTradingSimple.PrivacyModeReplacementText = "***";
            this.lblQuickTradingSimple.Size = new System.Drawing.Size(1, 20);
            this.lblQuickTradingSimple.TabIndex = 78;
            this.lblQuickTradingSimple.Text = "Simple";
            this.lblQuickTradingSimple.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblQuickTradingSimple.WidgetLabelFontSize = 15F;
            // 
            // lblQuickTradingExtended
            // 
            this.lblQuickTradingExtended.AutoSize = true;
            this.lblQuickTradingExtended.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblQuickTradingExtended.FontWeighting = swLabel.FontWeight.Semibold;
            this.lblQuickTradingExtended.HideInPrivacyMode = false;
            this.lblQuickTradingExtended.LabelType = swLabel.Type.PlainText;
            this.lblQuickTradingExtended.Location = new System.Drawing.Point(34, 0);
            this.lblQuickTradingExtended.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblQuickTradingExtended.Name = "lblQuickTradingExtended";
            this.lblQuickTradingExtended.PrivacyModeReplacementText = "***";
            this.lblQuickTradingExtended.Size = new System.Drawing.Size(1, 20);
            this.lblQuickTradingExtended.TabIndex = 79;
            this.lblQuickTradingExtended.Text = "Expanded";
            this.lblQuickTradingExtended.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblQuickTradingExtended.WidgetLabelFontSize = 15F;
            // 
            // rbtnSimpleView
            // 
            this.rbtnSimpleView.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnSimpleView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbtnSimpleView.FlatAppearance.BorderSize = 0;
            this.rbtnSimpleView.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 86, 95);
            this.rbtnSimpleView.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(37, 86, 95);
            this.rbtnSimpleView.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbtnSimpleView.Location = new System.Drawing.Point(33, 23);
            this.rbtnSimpleView.Name = "rbtnSimpleView";
            this.rbtnSimpleView.Size = new System.Drawing.Size(1, 178);
            this.rbtnSimpleView.TabIndex = 71;
            this.rbtnSimpleView.UseVisualStyleBackColor = true;
            this.rbtnSimpleView.CheckedChanged += new System.EventHandler(this.control_ValueChanged);
            this.rbtnSimpleView.Paint += new System.Windows.Forms.PaintEventHandler(this.rbtnQuickTradingView_Paint);
            // 
            // rbtnExpandedView
            // 
            this.rbtnExpandedView.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnExpandedView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbtnExpandedView.FlatAppearance.BorderSize = 0;
            this.rbtnExpandedView.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 86, 95);
            this.rbtnExpandedView.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(37, 86, 95);
            this.rbtnExpandedView.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbtnExpandedView.Location = new System.Drawing.Point(33, 23);
            this.rbtnExpandedView.Name = "rbtnExpandedView";
            this.rbtnExpandedView.Size = new System.Drawing.Size(1, 178);
            this.rbtnExpandedView.TabIndex = 70;
            this.rbtnExpandedView.UseVisualStyleBackColor = true;
            this.rbtnExpandedView.CheckedChanged += new System.EventHandler(this.control_ValueChanged);
            this.rbtnExpandedView.Paint += new System.Windows.Forms.PaintEventHandler(this.rbtnQuickTradingView_Paint);
            // 
            // lblQuickTradingDescription
            // 
            this.lblQuickTradingDescription.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblQuickTradingDescription.FontWeighting = swLabel.FontWeight.Default;
            this.lblQuickTradingDescription.HideInPrivacyMode = false;
            this.lblQuickTradingDescription.LabelType = swLabel.Type.SubText;
            this.lblQuickTradingDescription.Location = new System.Drawing.Point(0, 30);
            this.lblQuickTradingDescription.Name = "lblQuickTradingDescription";
            this.lblQuickTradingDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblQuickTradingDescription.PrivacyModeReplacementText = "***";
            this.lblQuickTradingDescription.Size = new System.Drawing.Size(24, 32);
            this.lblQuickTradingDescription.TabIndex = 80;
            this.lblQuickTradingDescription.Text = "Choose either a simple layout or expanded layout for more options\r\n";
            this.lblQuickTradingDescription.WidgetLabelFontSize = 15F;
            // 
            // lblQuickTrading
            // 
            this.lblQuickTrading.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblQuickTrading.FontWeighting = swLabel.FontWeight.Semibold;
            this.lblQuickTrading.HideInPrivacyMode = false;
            this.lblQuickTrading.LabelType = swLabel.Type.PlainText;
            this.lblQuickTrading.Location = new System.Drawing.Point(0, 0);
            this.lblQuickTrading.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblQuickTrading.Name = "lblQuickTrading";
            this.lblQuickTrading.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblQuickTrading.PrivacyModeReplacementText = "***";
            this.lblQuickTrading.Size = new System.Drawing.Size(24, 30);
            this.lblQuickTrading.TabIndex = 67;
            this.lblQuickTrading.Text = "Quick Trade Button Layout";
            this.lblQuickTrading.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblQuickTrading.WidgetLabelFontSize = 15F;
            // 
            // pnlTelegram
            // 
            this.pnlTelegram.Controls.Add(this.pnlExcludeTestnet);
            this.pnlTelegram.Controls.Add(this.pnlTelegramPrivacyMode);
            this.pnlTelegram.Controls.Add(this.pnlAutoPing);
            this.pnlTelegram.Controls.Add(this.pnlAuthoriseTelegramAccount);
            this.pnlTelegram.Controls.Add(this.pnlTelegramAPIToken);
            this.pnlTelegram.Controls.Add(this.pnlTelgramBotEnabled);
            this.pnlTelegram.Controls.Add(this.pnlTelegramSetup);
            this.pnlTelegram.Location = new System.Drawing.Point(1097, 469);
            this.pnlTelegram.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlTelegram.Name = "pnlTelegram";
            this.pnlTelegram.Padding = new System.Windows.Forms.Padding(15, 0, 30, 0);
            this.pnlTelegram.Size = new System.Drawing.Size(47, 56);
            this.pnlTelegram.TabIndex = 70;
            // 
            // pnlExcludeTestnet
            // 
            this.pnlExcludeTestnet.Controls.Add(this.lblExcludeTestnetDescription);
            this.pnlExcludeTestnet.Controls.Add(this.lblExcludeTestnet);
            this.pnlExcludeTestnet.Controls.Add(this.tglExcludeTestnet);
            this.pnlExcludeTestnet.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlExcludeTestnet.Location = new System.Drawing.Point(15, 570);
            this.pnlExcludeTestnet.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlExcludeTestnet.Name = "pnlExcludeTestnet";
            this.pnlExcludeTestnet.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.pnlExcludeTestnet.Size = new System.Drawing.Size(2, 70);
            this.pnlExcludeTestnet.TabIndex = 82;
            // 
            // lblExcludeTestnetDescription
            // 
            this.lblExcludeTestnetDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblExcludeTestnetDescription.FontWeighting = swLabel.FontWeight.Default;
            this.lblExcludeTestnetDescription.HideInPrivacyMode = false;
            this.lblExcludeTestnetDescription.LabelType = swLabel.Type.SubText;
            this.lblExcludeTestnetDescription.Location = new System.Drawing.Point(0, 32);
            this.lblExcludeTestnetDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblExcludeTestnetDescription.Name = "lblExcludeTestnetDescription";
            this.lblExcludeTestnetDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblExcludeTestnetDescription.PrivacyModeReplacementText = "***";
            this.lblExcludeTestnetDescription.Size = new System.Drawing.Size(0, 37);
            this.lblExcludeTestnetDescription.TabIndex = 72;
            this.lblExcludeTestnetDescription.Text = "Ignore data from testnet accounts in Telegram messages";
            this.lblExcludeTestnetDescription.WidgetLabelFontSize = 15F;
            // 
            // lblExcludeTestnet
            // 
            this.lblExcludeTestnet.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblExcludeTestnet.FontWeighting = swLabel.FontWeight.Semibold;
            this.lblExcludeTestnet.HideInPrivacyMode = false;
            this.lblExcludeTestnet.LabelType = swLabel.Type.PlainText;
            this.lblExcludeTestnet.Location = new System.Drawing.Point(0, 0);
            this.lblExcludeTestnet.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblExcludeTestnet.Name = "lblExcludeTestnet";
            this.lblExcludeTestnet.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblExcludeTestnet.PrivacyModeReplacementText = "***";
            this.lblExcludeTestnet.Size = new System.Drawing.Size(0, 32);
            this.lblExcludeTestnet.TabIndex = 78;
            this.lblExcludeTestnet.Text = "Exclude Testnet Data";
            this.lblExcludeTestnet.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblExcludeTestnet.WidgetLabelFontSize = 15F;
            // 
            // tglExcludeTestnet
            // 
            this.tglExcludeTestnet.Alignment = System.Drawing.ContentAlignment.MiddleRight;
            this.tglExcludeTestnet.Checked = false;
            this.tglExcludeTestnet.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglExcludeTestnet.Location = new System.Drawing.Point(-248, 0);
            this.tglExcludeTestnet.Name = "tglExcludeTestnet";
            this.tglExcludeTestnet.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.tglExcludeTestnet.Size = new System.Drawing.Size(250, 69);
            this.tglExcludeTestnet.TabIndex = 77;
            this.tglExcludeTestnet.Text = null;
            // 
            // pnlTelegramPrivacyMode
            // 
            this.pnlTelegramPrivacyMode.Controls.Add(this.lblTelegramPrivacyModeDescription);
            this.pnlTelegramPrivacyMode.Controls.Add(this.lblTelegramPrivacyMode);
            this.pnlTelegramPrivacyMode.Controls.Add(this.tglTelegramPrivacyMode);
            this.pnlTelegramPrivacyMode.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTelegramPrivacyMode.Location = new System.Drawing.Point(15, 500);
            this.pnlTelegramPrivacyMode.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlTelegramPrivacyMode.Name = "pnlTelegramPrivacyMode";
            this.pnlTelegramPrivacyMode.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.pnlTelegramPrivacyMode.Size = new System.Drawing.Size(2, 70);
            this.pnlTelegramPrivacyMode.TabIndex = 80;
            this.pnlTelegramPrivacyMode.Paint += new System.Windows.Forms.PaintEventHandler(this.pnl_Paint);
            // 
            // lblTelegramPrivacyModeDescription
            // 
            this.lblTelegramPrivacyModeDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTelegramPrivacyModeDescription.FontWeighting = swLabel.FontWeight.Default;
            this.lblTelegramPrivacyModeDescription.HideInPrivacyMode = false;
            this.lblTelegramPrivacyModeDescription.LabelType = swLabel.Type.SubText;
            this.lblTelegramPrivacyModeDescription.Location = new System.Drawing.Point(0, 32);
            this.lblTelegramPrivacyModeDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTelegramPrivacyModeDescription.Name = "lblTelegramPrivacyModeDescription";
            this.lblTelegramPrivacyModeDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblTelegramPrivacyModeDescription.PrivacyModeReplacementText = "***";
            this.lblTelegramPrivacyModeDescription.Size = new System.Drawing.Size(0, 37);
            this.lblTelegramPrivacyModeDescription.TabIndex = 72;
            this.lblTelegramPrivacyModeDescription.Text = "Sent messages will be blurred so you don't have to worry about prying eyes";
            this.lblTelegramPrivacyModeDescription.WidgetLabelFontSize = 15F;
            // 
            // lblTelegramPrivacyMode
            // 
            this.lblTelegramPrivacyMode.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTelegramPrivacyMode.FontWeighting = swLabel.FontWeight.Semibold;
            this.lblTelegramPrivacyMode.HideInPrivacyMode = false;
            this.lblTelegramPrivacyMode.LabelType = swLabel.Type.PlainText;
            this.lblTelegramPrivacyMode.Location = new System.Drawing.Point(0, 0);
            this.lblTelegramPrivacyMode.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTelegramPrivacyMode.Name = "lblTelegramPrivacyMode";
            this.lblTelegramPrivacyMode.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblTelegramPrivacyMode.PrivacyModeReplacementText = "***";
            this.lblTelegramPrivacyMode.Size = new System.Drawing.Size(0, 32);
            this.lblTelegramPrivacyMode.TabIndex = 78;
            this.lblTelegramPrivacyMode.Text = "Privacy Mode";
            this.lblTelegramPrivacyMode.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblTelegramPrivacyMode.WidgetLabelFontSize = 15F;
            // 
            // tglTelegramPrivacyMode
            // 
            this.tglTelegramPrivacyMode.Alignment = System.Drawing.ContentAlignment.MiddleRight;
            this.tglTelegramPrivacyMode.Checked = false;
            this.tglTelegramPrivacyMode.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglTelegramPrivacyMode.Location = new System.Drawing.Point(-248, 0);
            this.tglTelegramPrivacyMode.Name = "tglTelegramPrivacyMode";
            this.tglTelegramPrivacyMode.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.tglTelegramPrivacyMode.Size = new System.Drawing.Size(250, 69);
            this.tglTelegramPrivacyMode.TabIndex = 77;
            this.tglTelegramPrivacyMode.Text = null;
            // 
            // pnlAutoPing
            // 
            this.pnlAutoPing.Controls.Add(this.lblAutoPingDescription);
            this.pnlAutoPing.Controls.Add(this.tpnlAutoPing);
            this.pnlAutoPing.Controls.Add(this.lblAutoPing);
            this.pnlAutoPing.Controls.Add(this.tglAutoPing);
            this.pnlAutoPing.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlAutoPing.Location = new System.Drawing.Point(15, 392);
            this.pnlAutoPing.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlAutoPing.Name = "pnlAutoPing";
            this.pnlAutoPing.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.pnlAutoPing.Size = new System.Drawing.Size(2, 108);
            this.pnlAutoPing.TabIndex = 81;
            this.pnlAutoPing.Paint += new System.Windows.Forms.PaintEventHandler(this.pnl_Paint);
            // 
            // lblAutoPingDescription
            // 
            this.lblAutoPingDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAutoPingDescription.FontWeighting = swLabel.FontWeight.Default;
            this.lblAutoPingDescription.HideInPrivacyMode = false;
            this.lblAutoPingDescription.LabelType = swLabel.Type.SubText;
            this.lblAutoPingDescription.Location = new System.Drawing.Point(0, 32);
            this.lblAutoPingDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAutoPingDescription.Name = "lblAutoPingDescription";
            this.lblAutoPingDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblAutoPingDescription.PrivacyModeReplacementText = "***";
            this.lblAutoPingDescription.Size = new System.Drawing.Size(0, 32);
            this.lblAutoPingDescription.TabIndex = 72;
            this.lblAutoPingDescription.Text = "Automatically update pinned message with specified data\r\nAllows you to determine" +
    " if Sandwich is still running\r\n";
            this.lblAutoPingDescription.WidgetLabelFontSize = 15F;
            // 
            // tpnlAutoPing
            // 
            this.tpnlAutoPing.ColumnCount = 4;
            this.tpnlAutoPing.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.tpnlAutoPing.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.tpnlAutoPing.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.tpnlAutoPing.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.tpnlAutoPing.Controls.Add(this.rbtnTelegramPingDataNone, 0, 0);
            this.tpnlAutoPing.Controls.Add(this.rbtnTelegramPingDataNoneUPnL, 1, 0);
            this.tpnlAutoPing.Controls.Add(this.rbtnTelegramPingDataNoneNav, 2, 0);
            this.tpnlAutoPing.Controls.Add(this.rbtnTelegramPingDataNoneClosestToLiq, 3, 0);
            this.tpnlAutoPing.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tpnlAutoPing.Location = new System.Drawing.Point(0, 64);
            this.tpnlAutoPing.Name = "tpnlAutoPing";
            this.tpnlAutoPing.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
            this.tpnlAutoPing.RowCount = 1;
            this.tpnlAutoPing.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlAutoPing.Size = new System.Drawing.Size(0, 43);
            this.tpnlAutoPing.TabIndex = 79;
            // 
            // rbtnTelegramPingDataNone
            // 
            this.rbtnTelegramPingDataNone.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnTelegramPingDataNone.ButtonStyle = swRadioButton.RadioButtonStyle.Standard;
            this.rbtnTelegramPingDataNone.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbtnTelegramPingDataNone.FontBold = false;
            this.rbtnTelegramPingDataNone.FontSize = 9F;
            this.rbtnTelegramPingDataNone.HoverColor = null;
            this.rbtnTelegramPingDataNone.Location = new System.Drawing.Point(3, 3);
            this.rbtnTelegramPingDataNone.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnTelegramPingDataNone.Name = "rbtnTelegramPingDataNone";
            this.rbtnTelegramPingDataNone.OverrideTheme = false;
            this.rbtnTelegramPingDataNone.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.rbtnTelegramPingDataNone.Size = new System.Drawing.Size(64, 27);
            this.rbtnTelegramPingDataNone.SlectionLineSide = null;
            this.rbtnTelegramPingDataNone.TabIndex = 75;
            this.rbtnTelegramPingDataNone.TabStop = true;
            this.rbtnTelegramPingDataNone.Text = "None";
            this.rbtnTelegramPingDataNone.UseVisualStyleBackColor = true;
            this.rbtnTelegramPingDataNone.CheckedChanged += new System.EventHandler(this.control_ValueChanged);
            // 
            // rbtnTelegramPingDataNoneUPnL
            // 
            this.rbtnTelegramPingDataNoneUPnL.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnTelegramPingDataNoneUPnL.ButtonStyle = swRadioButton.RadioButtonStyle.Standard;
            this.rbtnTelegramPingDataNoneUPnL.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbtnTelegramPingDataNoneUPnL.FontBold = false;
            this.rbtnTelegramPingDataNoneUPnL.FontSize = 9F;
            this.rbtnTelegramPingDataNoneUPnL.HoverColor = null;
            this.rbtnTelegramPingDataNoneUPnL.Location = new System.Drawing.Point(73, 3);
            this.rbtnTelegramPingDataNoneUPnL.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnTelegramPingDataNoneUPnL.Name = "rbtnTelegramPingDataNoneUPnL";
            this.rbtnTelegramPingDataNoneUPnL.OverrideTheme = false;
            this.rbtnTelegramPingDataNoneUPnL.Size = new System.Drawing.Size(64, 27);
            this.rbtnTelegramPingDataNoneUPnL.SlectionLineSide = null;
            this.rbtnTelegramPingDataNoneUPnL.TabIndex = 76;
            this.rbtnTelegramPingDataNoneUPnL.TabStop = true;
            this.rbtnTelegramPingDataNoneUPnL.Text = "UPnL";
            this.rbtnTelegramPingDataNoneUPnL.UseVisualStyleBackColor = true;
            this.rbtnTelegramPingDataNoneUPnL.CheckedChanged += new System.EventHandler(this.control_ValueChanged);
            // 
            // rbtnTelegramPingDataNoneNav
            // 
            this.rbtnTelegramPingDataNoneNav.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnTelegramPingDataNoneNav.ButtonStyle = swRadioButton.RadioButtonStyle.Standard;
            this.rbtnTelegramPingDataNoneNav.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbtnTelegramPingDataNoneNav.FontBold = false;
            this.rbtnTelegramPingDataNoneNav.FontSize = 9F;
            this.rbtnTelegramPingDataNoneNav.HoverColor = null;
            this.rbtnTelegramPingDataNoneNav.Location = new System.Drawing.Point(143, 3);
            this.rbtnTelegramPingDataNoneNav.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnTelegramPingDataNoneNav.Name = "rbtnTelegramPingDataNoneNav";
            this.rbtnTelegramPingDataNoneNav.OverrideTheme = false;
            this.rbtnTelegramPingDataNoneNav.Size = new System.Drawing.Size(64, 27);
            this.rbtnTelegramPingDataNoneNav.SlectionLineSide = null;
            this.rbtnTelegramPingDataNoneNav.TabIndex = 78;
            this.rbtnTelegramPingDataNoneNav.TabStop = true;
            this.rbtnTelegramPingDataNoneNav.Text = "NAV";
            this.rbtnTelegramPingDataNoneNav.UseVisualStyleBackColor = true;
            this.rbtnTelegramPingDataNoneNav.CheckedChanged += new System.EventHandler(this.control_ValueChanged);
            // 
            // rbtnTelegramPingDataNoneClosestToLiq
            // 
            this.rbtnTelegramPingDataNoneClosestToLiq.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnTelegramPingDataNoneClosestToLiq.ButtonStyle = swRadioButton.RadioButtonStyle.Standard;
            this.rbtnTelegramPingDataNoneClosestToLiq.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbtnTelegramPingDataNoneClosestToLiq.FontBold = false;
            this.rbtnTelegramPingDataNoneClosestToLiq.FontSize = 9F;
            this.rbtnTelegramPingDataNoneClosestToLiq.HoverColor = null;
            this.rbtnTelegramPingDataNoneClosestToLiq.Location = new System.Drawing.Point(213, 3);
            this.rbtnTelegramPingDataNoneClosestToLiq.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnTelegramPingDataNoneClosestToLiq.Name = "rbtnTelegramPingDataNoneClosestToLiq";
            this.rbtnTelegramPingDataNoneClosestToLiq.OverrideTheme = false;
            this.rbtnTelegramPingDataNoneClosestToLiq.Size = new System.Drawing.Size(64, 27);
            this.rbtnTelegramPingDataNoneClosestToLiq.SlectionLineSide = null;
            this.rbtnTelegramPingDataNoneClosestToLiq.TabIndex = 77;
            this.rbtnTelegramPingDataNoneClosestToLiq.TabStop = true;
            this.rbtnTelegramPingDataNoneClosestToLiq.Text = "Closest to Liq";
            this.rbtnTelegramPingDataNoneClosestToLiq.UseVisualStyleBackColor = true;
            this.rbtnTelegramPingDataNoneClosestToLiq.CheckedChanged += new System.EventHandler(this.control_ValueChanged);
            // 
            // lblAutoPing
            // 
            this.lblAutoPing.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblAutoPing.FontWeighting = swLabel.FontWeight.Semibold;
            this.lblAutoPing.HideInPrivacyMode = false;
            this.lblAutoPing.LabelType = swLabel.Type.PlainText;
            this.lblAutoPing.Location = new System.Drawing.Point(0, 0);
            this.lblAutoPing.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAutoPing.Name = "lblAutoPing";
            this.lblAutoPing.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblAutoPing.PrivacyModeReplacementText = "***";
            this.lblAutoPing.Size = new System.Drawing.Size(0, 32);
            this.lblAutoPing.TabIndex = 78;
            this.lblAutoPing.Text = "Auto Ping";
            this.lblAutoPing.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblAutoPing.WidgetLabelFontSize = 15F;
            // 
            // tglAutoPing
            // 
            this.tglAutoPing.Alignment = System.Drawing.ContentAlignment.MiddleRight;
            this.tglAutoPing.Checked = false;
            this.tglAutoPing.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglAutoPing.Location = new System.Drawing.Point(-108, 0);
            this.tglAutoPing.Name = "tglAutoPing";
            this.tglAutoPing.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.tglAutoPing.Size = new System.Drawing.Size(110, 107);
            this.tglAutoPing.TabIndex = 77;
            this.tglAutoPing.Text = null;
            // 
            // pnlAuthoriseTelegramAccount
            // 
            this.pnlAuthoriseTelegramAccount.Controls.Add(this.lblAuthoriseTelegramAccountDescription);
            this.pnlAuthoriseTelegramAccount.Controls.Add(this.lblAuthoriseTelegramAccount);
            this.pnlAuthoriseTelegramAccount.Controls.Add(this.tpnlAuthoriseTelegramAccount);
            this.pnlAuthoriseTelegramAccount.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlAuthoriseTelegramAccount.Location = new System.Drawing.Point(15, 272);
            this.pnlAuthoriseTelegramAccount.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlAuthoriseTelegramAccount.Name = "pnlAuthoriseTelegramAccount";
            this.pnlAuthoriseTelegramAccount.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.pnlAuthoriseTelegramAccount.Size = new System.Drawing.Size(2, 120);
            this.pnlAuthoriseTelegramAccount.TabIndex = 57;
            this.pnlAuthoriseTelegramAccount.Paint += new System.Windows.Forms.PaintEventHandler(this.pnl_Paint);
            // 
            // lblAuthoriseTelegramAccountDescription
            // 
            this.lblAuthoriseTelegramAccountDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAuthoriseTelegramAccountDescription.FontWeighting = swLabel.FontWeight.Default;
            this.lblAuthoriseTelegramAccountDescription.HideInPrivacyMode = false;
            this.lblAuthoriseTelegramAccountDescription.LabelType = swLabel.Type.SubText;
            this.lblAuthoriseTelegramAccountDescription.Location = new System.Drawing.Point(0, 30);
            this.lblAuthoriseTelegramAccountDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAuthoriseTelegramAccountDescription.Name = "lblAuthoriseTelegramAccountDescription";
            this.lblAuthoriseTelegramAccountDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblAuthoriseTelegramAccountDescription.PrivacyModeReplacementText = "***";
            this.lblAuthoriseTelegramAccountDescription.Size = new System.Drawing.Size(0, 89);
            this.lblAuthoriseTelegramAccountDescription.TabIndex = 78;
            this.lblAuthoriseTelegramAccountDescription.Text = resources.GetString("lblAuthoriseTelegramAccountDescription.Text");
            this.lblAuthoriseTelegramAccountDescription.WidgetLabelFontSize = 15F;
            // 
            // lblAuthoriseTelegramAccount
            // 
            this.lblAuthoriseTelegramAccount.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblAuthoriseTelegramAccount.FontWeighting = swLabel.FontWeight.Semibold;
            this.lblAuthoriseTelegramAccount.HideInPrivacyMode = false;
            this.lblAuthoriseTelegramAccount.LabelType = swLabel.Type.PlainText;
            this.lblAuthoriseTelegramAccount.Location = new System.Drawing.Point(0, 0);
            this.lblAuthoriseTelegramAccount.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAuthoriseTelegramAccount.Name = "lblAuthoriseTelegramAccount";
            this.lblAuthoriseTelegramAccount.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblAuthoriseTelegramAccount.PrivacyModeReplacementText = "***";
            this.lblAuthoriseTelegramAccount.Size = new System.Drawing.Size(0, 30);
            this.lblAuthoriseTelegramAccount.TabIndex = 72;
            this.lblAuthoriseTelegramAccount.Text = "Authorized Telegram Accounts";
            this.lblAuthoriseTelegramAccount.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblAuthoriseTelegramAccount.WidgetLabelFontSize = 15F;
            // 
            // tpnlAuthoriseTelegramAccount
            // 
            this.tpnlAuthoriseTelegramAccount.ColumnCount = 1;
            this.tpnlAuthoriseTelegramAccount.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlAuthoriseTelegramAccount.Controls.Add(this.btnTelegramAuthUser, 0, 1);
            this.tpnlAuthoriseTelegramAccount.Controls.Add(this.pnlTGAuthAccountBorder, 0, 0);
            this.tpnlAuthoriseTelegramAccount.Dock = System.Windows.Forms.DockStyle.Right;
            this.tpnlAuthoriseTelegramAccount.Location = new System.Drawing.Point(-248, 0);
            this.tpnlAuthoriseTelegramAccount.Name = "tpnlAuthoriseTelegramAccount";
            this.tpnlAuthoriseTelegramAccount.Padding = new System.Windows.Forms.Padding(10, 10, 0, 10);
            this.tpnlAuthoriseTelegramAccount.RowCount = 2;
            this.tpnlAuthoriseTelegramAccount.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlAuthoriseTelegramAccount.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlAuthoriseTelegramAccount.Size = new System.Drawing.Size(250, 119);
            this.tpnlAuthoriseTelegramAccount.TabIndex = 79;
            // 
            // btnTelegramAuthUser
            // 
            this.btnTelegramAuthUser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnTelegramAuthUser.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTelegramAuthUser.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.btnTelegramAuthUser.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnTelegramAuthUser.Image = null;
            this.btnTelegramAuthUser.ImageDisabled = null;
            this.btnTelegramAuthUser.Location = new System.Drawing.Point(10, 82);
            this.btnTelegramAuthUser.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.btnTelegramAuthUser.Name = "btnTelegramAuthUser";
            this.btnTelegramAuthUser.ShowBorder = true;
            this.btnTelegramAuthUser.Size = new System.Drawing.Size(240, 24);
            this.btnTelegramAuthUser.Style = ThemeStyleOption.StyleOptionFive;
            this.btnTelegramAuthUser.TabIndex = 76;
            this.btnTelegramAuthUser.Text = "Authorize Telegram Account";
            this.btnTelegramAuthUser.UseVisualStyleBackColor = true;
            this.btnTelegramAuthUser.Click += new System.EventHandler(this.btnTelegramAuthUser_Click);
            // 
            // pnlTGAuthAccountBorder
            // 
            this.pnlTGAuthAccountBorder.Controls.Add(this.pnlTelegramAuthorizedAccounts);
            this.pnlTGAuthAccountBorder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTGAuthAccountBorder.Location = new System.Drawing.Point(10, 13);
            this.pnlTGAuthAccountBorder.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.pnlTGAuthAccountBorder.Name = "pnlTGAuthAccountBorder";
            this.pnlTGAuthAccountBorder.Padding = new System.Windows.Forms.Padding(1);
            this.pnlTGAuthAccountBorder.Size = new System.Drawing.Size(240, 63);
            this.pnlTGAuthAccountBorder.TabIndex = 77;
            // 
            // pnlTelegramAuthorizedAccounts
            // 
            this.pnlTelegramAuthorizedAccounts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTelegramAuthorizedAccounts.Location = new System.Drawing.Point(1, 1);
            this.pnlTelegramAuthorizedAccounts.Name = "pnlTelegramAuthorizedAccounts";
            this.pnlTelegramAuthorizedAccounts.Size = new System.Drawing.Size(238, 61);
            this.pnlTelegramAuthorizedAccounts.TabIndex = 75;
            // 
            // pnlTelegramAPIToken
            // 
            this.pnlTelegramAPIToken.Controls.Add(this.lblTelegramAPITokenDescription);
            this.pnlTelegramAPIToken.Controls.Add(this.lblTelegramAPIToken);
            this.pnlTelegramAPIToken.Controls.Add(this.pnlTelegramAPITokenHolder);
            this.pnlTelegramAPIToken.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTelegramAPIToken.Location = new System.Drawing.Point(15, 140);
            this.pnlTelegramAPIToken.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlTelegramAPIToken.Name = "pnlTelegramAPIToken";
            this.pnlTelegramAPIToken.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.pnlTelegramAPIToken.Size = new System.Drawing.Size(2, 132);
            this.pnlTelegramAPIToken.TabIndex = 78;
            this.pnlTelegramAPIToken.Paint += new System.Windows.Forms.PaintEventHandler(this.pnl_Paint);
            // 
            // lblTelegramAPITokenDescription
            // 
            this.lblTelegramAPITokenDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTelegramAPITokenDescription.FontWeighting = swLabel.FontWeight.Default;
            this.lblTelegramAPITokenDescription.HideInPrivacyMode = false;
            this.lblTelegramAPITokenDescription.LabelType = swLabel.Type.SubText;
            this.lblTelegramAPITokenDescription.Location = new System.Drawing.Point(0, 32);
            this.lblTelegramAPITokenDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTelegramAPITokenDescription.Name = "lblTelegramAPITokenDescription";
            this.lblTelegramAPITokenDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblTelegramAPITokenDescription.PrivacyModeReplacementText = "***";
            this.lblTelegramAPITokenDescription.Size = new System.Drawing.Size(0, 99);
            this.lblTelegramAPITokenDescription.TabIndex = 70;
            this.lblTelegramAPITokenDescription.Text = resources.GetString("lblTelegramAPITokenDescription.Text");
            this.lblTelegramAPITokenDescription.WidgetLabelFontSize = 15F;
            // 
            // lblTelegramAPIToken
            // 
            this.lblTelegramAPIToken.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTelegramAPIToken.FontWeighting = swLabel.FontWeight.Semibold;
            this.lblTelegramAPIToken.HideInPrivacyMode = false;
            this.lblTelegramAPIToken.LabelType = swLabel.Type.PlainText;
            this.lblTelegramAPIToken.Location = new System.Drawing.Point(0, 0);
            this.lblTelegramAPIToken.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTelegramAPIToken.Name = "lblTelegramAPIToken";
            this.lblTelegramAPIToken.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblTelegramAPIToken.PrivacyModeReplacementText = "***";
            this.lblTelegramAPIToken.Size = new System.Drawing.Size(0, 32);
            this.lblTelegramAPIToken.TabIndex = 60;
            this.lblTelegramAPIToken.Text = "Telegram Bot API Token";
            this.lblTelegramAPIToken.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblTelegramAPIToken.WidgetLabelFontSize = 15F;
            // 
            // pnlTelegramAPITokenHolder
            // 
            this.pnlTelegramAPITokenHolder.Controls.Add(this.txtTelegramApiKey);
            this.pnlTelegramAPITokenHolder.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlTelegramAPITokenHolder.Location = new System.Drawing.Point(-248, 0);
            this.pnlTelegramAPITokenHolder.Name = "pnlTelegramAPITokenHolder";
            this.pnlTelegramAPITokenHolder.Padding = new System.Windows.Forms.Padding(10, 17, 0, 17);
            this.pnlTelegramAPITokenHolder.Size = new System.Drawing.Size(250, 131);
            this.pnlTelegramAPITokenHolder.TabIndex = 82;
            // 
            // txtTelegramApiKey
            // 
            this.txtTelegramApiKey.BorderStyle = swBorderStyle.Line;
            this.txtTelegramApiKey.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtTelegramApiKey.Icon = "💎";
            this.txtTelegramApiKey.IsError = false;
            this.txtTelegramApiKey.Location = new System.Drawing.Point(10, 17);
            this.txtTelegramApiKey.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.txtTelegramApiKey.MaxLength = 32767;
            this.txtTelegramApiKey.MultiLine = false;
            this.txtTelegramApiKey.Name = "txtTelegramApiKey";
            this.txtTelegramApiKey.Padding = new System.Windows.Forms.Padding(7, 10, 8, 3);
            this.txtTelegramApiKey.PlaceHolderText = "API Token";
            this.txtTelegramApiKey.ReadOnly = false;
            this.txtTelegramApiKey.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtTelegramApiKey.SelectionStart = 0;
            this.txtTelegramApiKey.ShowFocusColor = true;
            this.txtTelegramApiKey.ShowIcon = false;
            this.txtTelegramApiKey.ShowPlaceHolderText = false;
            this.txtTelegramApiKey.ShowTextAbove = false;
            this.txtTelegramApiKey.ShowTextWhenDisabled = false;
            this.txtTelegramApiKey.Size = new System.Drawing.Size(240, 29);
            this.txtTelegramApiKey.TabIndex = 57;
            this.txtTelegramApiKey.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.txtTelegramApiKey.UsePasswordChar = false;
            this.txtTelegramApiKey.TextChanged += new System.EventHandler(this.control_ValueChanged);
            // 
            // pnlTelgramBotEnabled
            // 
            this.pnlTelgramBotEnabled.Controls.Add(this.lblTelgramBotEnabledDescription2);
            this.pnlTelgramBotEnabled.Controls.Add(this.lblTelgramBotEnabledDescription);
            this.pnlTelgramBotEnabled.Controls.Add(this.lblTelegramBotEnabled);
            this.pnlTelgramBotEnabled.Controls.Add(this.tglTelgramBotEnabled);
            this.pnlTelgramBotEnabled.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTelgramBotEnabled.Location = new System.Drawing.Point(15, 70);
            this.pnlTelgramBotEnabled.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlTelgramBotEnabled.Name = "pnlTelgramBotEnabled";
            this.pnlTelgramBotEnabled.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.pnlTelgramBotEnabled.Size = new System.Drawing.Size(2, 70);
            this.pnlTelgramBotEnabled.TabIndex = 79;
            this.pnlTelgramBotEnabled.Paint += new System.Windows.Forms.PaintEventHandler(this.pnl_Paint);
            // 
            // lblTelgramBotEnabledDescription2
            // 
            this.lblTelgramBotEnabledDescription2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTelgramBotEnabledDescription2.FontWeighting = swLabel.FontWeight.Default;
            this.lblTelgramBotEnabledDescription2.HideInPrivacyMode = false;
            this.lblTelgramBotEnabledDescription2.LabelType = swLabel.Type.SubText;
            this.lblTelgramBotEnabledDescription2.Location = new System.Drawing.Point(0, 45);
            this.lblTelgramBotEnabledDescription2.Name = "lblTelgramBotEnabledDescription2";
            this.lblTelgramBotEnabledDescription2.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblTelgramBotEnabledDescription2.PrivacyModeReplacementText = "***";
            this.lblTelgramBotEnabledDescription2.Size = new System.Drawing.Size(0, 24);
            this.lblTelgramBotEnabledDescription2.TabIndex = 76;
            this.lblTelgramBotEnabledDescription2.Text = "*To use this feature you will need to have Sandwich open";
            this.lblTelgramBotEnabledDescription2.WidgetLabelFontSize = 15F;
            // 
            // lblTelgramBotEnabledDescription
            // 
            this.lblTelgramBotEnabledDescription.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTelgramBotEnabledDescription.FontWeighting = swLabel.FontWeight.Default;
            this.lblTelgramBotEnabledDescription.HideInPrivacyMode = false;
            this.lblTelgramBotEnabledDescription.LabelType = swLabel.Type.SubText;
            this.lblTelgramBotEnabledDescription.Location = new System.Drawing.Point(0, 32);
            this.lblTelgramBotEnabledDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTelgramBotEnabledDescription.Name = "lblTelgramBotEnabledDescription";
            this.lblTelgramBotEnabledDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblTelgramBotEnabledDescription.PrivacyModeReplacementText = "***";
            this.lblTelgramBotEnabledDescription.Size = new System.Drawing.Size(0, 13);
            this.lblTelgramBotEnabledDescription.TabIndex = 72;
            this.lblTelgramBotEnabledDescription.Text = "Enable authorised Telegram bot to interact with Sandwich";
            this.lblTelgramBotEnabledDescription.WidgetLabelFontSize = 15F;
            // 
            // lblTelegramBotEnabled
            // 
            this.lblTelegramBotEnabled.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTelegramBotEnabled.FontWeighting = swLabel.FontWeight.Semibold;
            this.lblTelegramBotEnabled.HideInPrivacyMode = false;
            this.lblTelegramBotEnabled.LabelType = swLabel.Type.PlainText;
            this.lblTelegramBotEnabled.Location = new System.Drawing.Point(0, 0);
            this.lblTelegramBotEnabled.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTelegramBotEnabled.Name = "lblTelegramBotEnabled";
            this.lblTelegramBotEnabled.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblTelegramBotEnabled.PrivacyModeReplacementText = "***";
            this.lblTelegramBotEnabled.Size = new System.Drawing.Size(0, 32);
            this.lblTelegramBotEnabled.TabIndex = 78;
            this.lblTelegramBotEnabled.Text = "Enabled";
            this.lblTelegramBotEnabled.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblTelegramBotEnabled.WidgetLabelFontSize = 15F;
            // 
            // tglTelgramBotEnabled
            // 
            this.tglTelgramBotEnabled.Alignment = System.Drawing.ContentAlignment.MiddleRight;
            this.tglTelgramBotEnabled.Checked = false;
            this.tglTelgramBotEnabled.Dock = System.Windows.Forms.DockStyle.Right;
            this.tglTelgramBotEnabled.Location = new System.Drawing.Point(-248, 0);
            this.tglTelgramBotEnabled.Name = "tglTelgramBotEnabled";
            this.tglTelgramBotEnabled.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.tglTelgramBotEnabled.Size = new System.Drawing.Size(250, 69);
            this.tglTelgramBotEnabled.TabIndex = 77;
        }
    }
}
