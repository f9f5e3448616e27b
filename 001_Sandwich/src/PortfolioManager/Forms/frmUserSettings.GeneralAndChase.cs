/*
 * Builds the settings rows, mostly docked panels pairing a title, description and toggle or
 * picker, with value changes routed to control_ValueChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Rectangle = System.Drawing.Rectangle;

namespace Sandwich.PortfolioManager.Forms
{
	public partial class frmUserSettings
	{
        /// <summary>
        /// Decimal flags of 65536 give scale 1, so increments step by 0.1 up to 99.9.
        /// </summary>
        private void InitializeComponentPart2()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmUserSettings));
            pnlRemoveCompletedOrders.Controls.Add(lblRemoveCompletedOrdersDescription);
            pnlRemoveCompletedOrders.Controls.Add(lblRemoveCompletedOrders);
            pnlRemoveCompletedOrders.Controls.Add(tglRemoveCompletedOrders);
            pnlRemoveCompletedOrders.Dock = System.Windows.Forms.DockStyle.Top;
            pnlRemoveCompletedOrders.Location = new System.Drawing.Point(15, 350);
            pnlRemoveCompletedOrders.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlRemoveCompletedOrders.Name = "pnlRemoveCompletedOrders";
            pnlRemoveCompletedOrders.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            pnlRemoveCompletedOrders.Size = new System.Drawing.Size(0, 70);
            pnlRemoveCompletedOrders.TabIndex = 58;
            pnlRemoveCompletedOrders.Paint += new System.Windows.Forms.PaintEventHandler(pnl_Paint);
            // 
            // lblRemoveCompletedOrdersDescription
            // 
            lblRemoveCompletedOrdersDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            lblRemoveCompletedOrdersDescription.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblRemoveCompletedOrdersDescription.HideInPrivacyMode = false;
            lblRemoveCompletedOrdersDescription.LabelType = CustomControls.swLabel.Type.SubText;
            lblRemoveCompletedOrdersDescription.Location = new System.Drawing.Point(0, 35);
            lblRemoveCompletedOrdersDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblRemoveCompletedOrdersDescription.Name = "lblRemoveCompletedOrdersDescription";
            lblRemoveCompletedOrdersDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            lblRemoveCompletedOrdersDescription.PrivacyModeReplacementText = "***";
            lblRemoveCompletedOrdersDescription.Size = new System.Drawing.Size(0, 34);
            lblRemoveCompletedOrdersDescription.TabIndex = 85;
            lblRemoveCompletedOrdersDescription.Text = "Completed orders will automatically be removed from the orders table" + 
			"\r\n\r\n\r\n\r\n";
            lblRemoveCompletedOrdersDescription.WidgetLabelFontSize = 15F;
            // 
            // lblRemoveCompletedOrders
            // 
            lblRemoveCompletedOrders.Dock = System.Windows.Forms.DockStyle.Top;
            lblRemoveCompletedOrders.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblRemoveCompletedOrders.HideInPrivacyMode = false;
            lblRemoveCompletedOrders.LabelType = CustomControls.swLabel.Type.PlainText;
            lblRemoveCompletedOrders.Location = new System.Drawing.Point(0, 0);
            lblRemoveCompletedOrders.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblRemoveCompletedOrders.Name = "lblRemoveCompletedOrders";
            lblRemoveCompletedOrders.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            lblRemoveCompletedOrders.PrivacyModeReplacementText = "***";
            lblRemoveCompletedOrders.Size = new System.Drawing.Size(0, 35);
            lblRemoveCompletedOrders.TabIndex = 56;
            lblRemoveCompletedOrders.Text = "Remove Completed Orders";
            lblRemoveCompletedOrders.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            lblRemoveCompletedOrders.WidgetLabelFontSize = 15F;
            // 
            // tglRemoveCompletedOrders
            // 
            tglRemoveCompletedOrders.Alignment = ContentAlignment.MiddleRight;
            tglRemoveCompletedOrders.Checked = false;
            tglRemoveCompletedOrders.Dock = System.Windows.Forms.DockStyle.Right;
            tglRemoveCompletedOrders.Location = new System.Drawing.Point(-170, 0);
            tglRemoveCompletedOrders.Name = "tglRemoveCompletedOrders";
            tglRemoveCompletedOrders.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            tglRemoveCompletedOrders.Size = new System.Drawing.Size(170, 69);
            tglRemoveCompletedOrders.TabIndex = 77;
            tglRemoveCompletedOrders.Text = null;
            tglRemoveCompletedOrders.CheckedChanged += new System.EventHandler(control_ValueChanged);
            // 
            // pnlDarkTheme
            // 
            pnlDarkTheme.Controls.Add(lblDarkThemeDescription);
            pnlDarkTheme.Controls.Add(lblDarkTheme);
            pnlDarkTheme.Controls.Add(tglDarkMode);
            pnlDarkTheme.Dock = System.Windows.Forms.DockStyle.Top;
            pnlDarkTheme.Location = new System.Drawing.Point(15, 280);
            pnlDarkTheme.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlDarkTheme.Name = "pnlDarkTheme";
            pnlDarkTheme.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            pnlDarkTheme.Size = new System.Drawing.Size(0, 70);
            pnlDarkTheme.TabIndex = 73;
            pnlDarkTheme.Paint += new System.Windows.Forms.PaintEventHandler(pnl_Paint);
            // 
            // lblDarkThemeDescription
            // 
            lblDarkThemeDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            lblDarkThemeDescription.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblDarkThemeDescription.HideInPrivacyMode = false;
            lblDarkThemeDescription.LabelType = CustomControls.swLabel.Type.SubText;
            lblDarkThemeDescription.Location = new System.Drawing.Point(0, 32);
            lblDarkThemeDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblDarkThemeDescription.Name = "lblDarkThemeDescription";
            lblDarkThemeDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            lblDarkThemeDescription.PrivacyModeReplacementText = "***";
            lblDarkThemeDescription.Size = new System.Drawing.Size(0, 37);
            lblDarkThemeDescription.TabIndex = 69;
            lblDarkThemeDescription.Text = "Creatures of the night can make sure they never have to stare at a bright scre" + 
			"en\r\n\r\n";
            lblDarkThemeDescription.WidgetLabelFontSize = 15F;
            // 
            // lblDarkTheme
            // 
            lblDarkTheme.Dock = System.Windows.Forms.DockStyle.Top;
            lblDarkTheme.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblDarkTheme.HideInPrivacyMode = false;
            lblDarkTheme.LabelType = CustomControls.swLabel.Type.PlainText;
            lblDarkTheme.Location = new System.Drawing.Point(0, 0);
            lblDarkTheme.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblDarkTheme.Name = "lblDarkTheme";
            lblDarkTheme.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            lblDarkTheme.PrivacyModeReplacementText = "***";
            lblDarkTheme.Size = new System.Drawing.Size(0, 32);
            lblDarkTheme.TabIndex = 67;
            lblDarkTheme.Text = "Dark Theme";
            lblDarkTheme.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            lblDarkTheme.WidgetLabelFontSize = 15F;
            // 
            // tglDarkMode
            // 
            tglDarkMode.Alignment = ContentAlignment.MiddleRight;
            tglDarkMode.Checked = false;
            tglDarkMode.Dock = System.Windows.Forms.DockStyle.Right;
            tglDarkMode.Location = new System.Drawing.Point(-170, 0);
            tglDarkMode.Name = "tglDarkMode";
            tglDarkMode.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            tglDarkMode.Size = new System.Drawing.Size(170, 69);
            tglDarkMode.TabIndex = 76;
            tglDarkMode.Text = null;
            tglDarkMode.CheckedChanged += new System.EventHandler(control_ValueChanged);
            // 
            // pnlPrivacyMode
            // 
            pnlPrivacyMode.Controls.Add(lblPrivacyModeDescription);
            pnlPrivacyMode.Controls.Add(lblPrivacyMode);
            pnlPrivacyMode.Controls.Add(tglPrivacyMode);
            pnlPrivacyMode.Dock = System.Windows.Forms.DockStyle.Top;
            pnlPrivacyMode.Location = new System.Drawing.Point(15, 210);
            pnlPrivacyMode.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlPrivacyMode.Name = "pnlPrivacyMode";
            pnlPrivacyMode.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            pnlPrivacyMode.Size = new System.Drawing.Size(0, 70);
            pnlPrivacyMode.TabIndex = 67;
            pnlPrivacyMode.Paint += new System.Windows.Forms.PaintEventHandler(pnl_Paint);
            // 
            // lblPrivacyModeDescription
            // 
            lblPrivacyModeDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            lblPrivacyModeDescription.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblPrivacyModeDescription.HideInPrivacyMode = false;
            lblPrivacyModeDescription.LabelType = CustomControls.swLabel.Type.SubText;
            lblPrivacyModeDescription.Location = new System.Drawing.Point(0, 32);
            lblPrivacyModeDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblPrivacyModeDescription.Name = "lblPrivacyModeDescription";
            lblPrivacyModeDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            lblPrivacyModeDescription.PrivacyModeReplacementText = "***";
            lblPrivacyModeDescription.Size = new System.Drawing.Size(0, 37);
            lblPrivacyModeDescription.TabIndex = 78;
            lblPrivacyModeDescription.Text = "Keep your Sandwich discreet by hiding balances\r\n\r\n\r\n";
            lblPrivacyModeDescription.WidgetLabelFontSize = 15F;
            // 
            // lblPrivacyMode
            // 
            lblPrivacyMode.Dock = System.Windows.Forms.DockStyle.Top;
            lblPrivacyMode.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblPrivacyMode.HideInPrivacyMode = false;
            lblPrivacyMode.LabelType = CustomControls.swLabel.Type.PlainText;
            lblPrivacyMode.Location = new System.Drawing.Point(0, 0);
            lblPrivacyMode.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblPrivacyMode.Name = "lblPrivacyMode";
            lblPrivacyMode.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            lblPrivacyMode.PrivacyModeReplacementText = "***";
            lblPrivacyMode.Size = new System.Drawing.Size(0, 32);
            lblPrivacyMode.TabIndex = 66;
            lblPrivacyMode.Text = "Privacy Mode";
            lblPrivacyMode.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            lblPrivacyMode.WidgetLabelFontSize = 15F;
            // 
            // tglPrivacyMode
            // 
            tglPrivacyMode.Alignment = ContentAlignment.MiddleRight;
            tglPrivacyMode.Checked = false;
            tglPrivacyMode.Dock = System.Windows.Forms.DockStyle.Right;
            tglPrivacyMode.Location = new System.Drawing.Point(-170, 0);
            tglPrivacyMode.Name = "tglPrivacyMode";
            tglPrivacyMode.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            tglPrivacyMode.Size = new System.Drawing.Size(170, 69);
            tglPrivacyMode.TabIndex = 77;
            tglPrivacyMode.Text = null;
            tglPrivacyMode.CheckedChanged += new System.EventHandler(control_ValueChanged);
            // 
            // pnlUserCurrency
            // 
            pnlUserCurrency.Controls.Add(lblUserCurrencyDescription);
            pnlUserCurrency.Controls.Add(lblUserCurrency);
            pnlUserCurrency.Controls.Add(pnlUserCurrencyHolder);
            pnlUserCurrency.Dock = System.Windows.Forms.DockStyle.Top;
            pnlUserCurrency.Location = new System.Drawing.Point(15, 140);
            pnlUserCurrency.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlUserCurrency.Name = "pnlUserCurrency";
            pnlUserCurrency.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            pnlUserCurrency.Size = new System.Drawing.Size(0, 70);
            pnlUserCurrency.TabIndex = 72;
            pnlUserCurrency.Paint += new System.Windows.Forms.PaintEventHandler(pnl_Paint);
            // 
            // lblUserCurrencyDescription
            // 
            lblUserCurrencyDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            lblUserCurrencyDescription.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblUserCurrencyDescription.HideInPrivacyMode = false;
            lblUserCurrencyDescription.LabelType = CustomControls.swLabel.Type.SubText;
            lblUserCurrencyDescription.Location = new System.Drawing.Point(0, 32);
            lblUserCurrencyDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblUserCurrencyDescription.Name = "lblUserCurrencyDescription";
            lblUserCurrencyDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            lblUserCurrencyDescription.PrivacyModeReplacementText = "***";
            lblUserCurrencyDescription.Size = new System.Drawing.Size(0, 37);
            lblUserCurrencyDescription.TabIndex = 69;
            lblUserCurrencyDescription.Text = "See all quantities and PnL in standardised currency\r\nApplies to quantity input" + 
			" and quick fill buttons\r\n";
            lblUserCurrencyDescription.WidgetLabelFontSize = 15F;
            // 
            // lblUserCurrency
            // 
            lblUserCurrency.Dock = System.Windows.Forms.DockStyle.Top;
            lblUserCurrency.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblUserCurrency.HideInPrivacyMode = false;
            lblUserCurrency.LabelType = CustomControls.swLabel.Type.PlainText;
            lblUserCurrency.Location = new System.Drawing.Point(0, 0);
            lblUserCurrency.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblUserCurrency.Name = "lblUserCurrency";
            lblUserCurrency.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            lblUserCurrency.PrivacyModeReplacementText = "***";
            lblUserCurrency.Size = new System.Drawing.Size(0, 32);
            lblUserCurrency.TabIndex = 60;
            lblUserCurrency.Text = "User Currency";
            lblUserCurrency.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            lblUserCurrency.WidgetLabelFontSize = 15F;
            // 
            // pnlUserCurrencyHolder
            // 
            pnlUserCurrencyHolder.Controls.Add(swUserCurrency);
            pnlUserCurrencyHolder.Dock = System.Windows.Forms.DockStyle.Right;
            pnlUserCurrencyHolder.Location = new System.Drawing.Point(-170, 0);
            pnlUserCurrencyHolder.Name = "pnlUserCurrencyHolder";
            pnlUserCurrencyHolder.Padding = new System.Windows.Forms.Padding(50, 17, 0, 17);
            pnlUserCurrencyHolder.Size = new System.Drawing.Size(170, 69);
            pnlUserCurrencyHolder.TabIndex = 81;
            // 
            // swUserCurrency
            // 
            swUserCurrency.Dock = System.Windows.Forms.DockStyle.Fill;
            swUserCurrency.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            swUserCurrency.Font = new System.Drawing.Font("Segoe UI", 9F);
            swUserCurrency.FontStyle = System.Drawing.FontStyle.Regular;
            swUserCurrency.Image = null;
            swUserCurrency.ImageDisabled = null;
            swUserCurrency.Items = ((System.Collections.Generic.List<object>)(resources.GetObject("swUserCurrency.Items")));
            swUserCurrency.Location = new System.Drawing.Point(50, 17);
            swUserCurrency.Name = "swUserCurrency";
            swUserCurrency.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            swUserCurrency.SelectedItem = null;
            swUserCurrency.ShowBorder = true;
            swUserCurrency.Size = new System.Drawing.Size(120, 35);
            swUserCurrency.Style = Theming.ThemeStyleOption.StyleOptionFour;
            swUserCurrency.TabIndex = 80;
            swUserCurrency.TextAlign = ContentAlignment.MiddleLeft;
            swUserCurrency.UseVisualStyleBackColor = true;
            swUserCurrency.SelectionChanged += control_ValueChanged;
            // 
            // pnlIP
            // 
            pnlIP.Controls.Add(lblIPDescription);
            pnlIP.Controls.Add(lblIP);
            pnlIP.Controls.Add(lblCurrentIP);
            pnlIP.Dock = System.Windows.Forms.DockStyle.Top;
            pnlIP.Location = new System.Drawing.Point(15, 70);
            pnlIP.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlIP.Name = "pnlIP";
            pnlIP.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            pnlIP.Size = new System.Drawing.Size(0, 70);
            pnlIP.TabIndex = 71;
            pnlIP.Paint += new System.Windows.Forms.PaintEventHandler(pnl_Paint);
            // 
            // lblIPDescription
            // 
            lblIPDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            lblIPDescription.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblIPDescription.HideInPrivacyMode = false;
            lblIPDescription.LabelType = CustomControls.swLabel.Type.SubText;
            lblIPDescription.Location = new System.Drawing.Point(0, 32);
            lblIPDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblIPDescription.Name = "lblIPDescription";
            lblIPDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            lblIPDescription.PrivacyModeReplacementText = "***";
            lblIPDescription.Size = new System.Drawing.Size(0, 37);
            lblIPDescription.TabIndex = 69;
            lblIPDescription.Text = "Certain exchanges restrict access from certain countries\r\nPlease ensure your I" + 
			"P is in an authorised region\r\n";
            lblIPDescription.WidgetLabelFontSize = 15F;
            // 
            // lblIP
            // 
            lblIP.Dock = System.Windows.Forms.DockStyle.Top;
            lblIP.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblIP.HideInPrivacyMode = false;
            lblIP.LabelType = CustomControls.swLabel.Type.PlainText;
            lblIP.Location = new System.Drawing.Point(0, 0);
            lblIP.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblIP.Name = "lblIP";
            lblIP.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            lblIP.PrivacyModeReplacementText = "***";
            lblIP.Size = new System.Drawing.Size(0, 32);
            lblIP.TabIndex = 67;
            lblIP.Text = "IP";
            lblIP.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            lblIP.WidgetLabelFontSize = 15F;
            // 
            // lblCurrentIP
            // 
            lblCurrentIP.Dock = System.Windows.Forms.DockStyle.Right;
            lblCurrentIP.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblCurrentIP.HideInPrivacyMode = false;
            lblCurrentIP.LabelType = CustomControls.swLabel.Type.PlainText;
            lblCurrentIP.Location = new System.Drawing.Point(-170, 0);
            lblCurrentIP.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblCurrentIP.Name = "lblCurrentIP";
            lblCurrentIP.PrivacyModeReplacementText = "***";
            lblCurrentIP.Size = new System.Drawing.Size(170, 69);
            lblCurrentIP.TabIndex = 71;
            lblCurrentIP.Text = "-";
            lblCurrentIP.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblCurrentIP.WidgetLabelFontSize = 15F;
            // 
            // pnlAccount
            // 
            pnlAccount.Controls.Add(lblAccountDescription);
            pnlAccount.Controls.Add(lblAccount);
            pnlAccount.Controls.Add(lblCurrentUser);
            pnlAccount.Dock = System.Windows.Forms.DockStyle.Top;
            pnlAccount.Location = new System.Drawing.Point(15, 0);
            pnlAccount.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlAccount.Name = "pnlAccount";
            pnlAccount.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            pnlAccount.Size = new System.Drawing.Size(0, 70);
            pnlAccount.TabIndex = 68;
            pnlAccount.Paint += new System.Windows.Forms.PaintEventHandler(pnl_Paint);
            // 
            // lblAccountDescription
            // 
            lblAccountDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            lblAccountDescription.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblAccountDescription.HideInPrivacyMode = false;
            lblAccountDescription.LabelType = CustomControls.swLabel.Type.SubText;
            lblAccountDescription.Location = new System.Drawing.Point(0, 35);
            lblAccountDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblAccountDescription.Name = "lblAccountDescription";
            lblAccountDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            lblAccountDescription.PrivacyModeReplacementText = "***";
            lblAccountDescription.Size = new System.Drawing.Size(0, 34);
            lblAccountDescription.TabIndex = 68;
            lblAccountDescription.Text = "Active user";
            lblAccountDescription.WidgetLabelFontSize = 15F;
            // 
            // lblAccount
            // 
            lblAccount.Dock = System.Windows.Forms.DockStyle.Top;
            lblAccount.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblAccount.HideInPrivacyMode = false;
            lblAccount.LabelType = CustomControls.swLabel.Type.PlainText;
            lblAccount.Location = new System.Drawing.Point(0, 0);
            lblAccount.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblAccount.Name = "lblAccount";
            lblAccount.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            lblAccount.PrivacyModeReplacementText = "***";
            lblAccount.Size = new System.Drawing.Size(0, 35);
            lblAccount.TabIndex = 67;
            lblAccount.Text = "Account";
            lblAccount.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            lblAccount.WidgetLabelFontSize = 15F;
            // 
            // lblCurrentUser
            // 
            lblCurrentUser.Dock = System.Windows.Forms.DockStyle.Right;
            lblCurrentUser.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblCurrentUser.HideInPrivacyMode = false;
            lblCurrentUser.LabelType = CustomControls.swLabel.Type.PlainText;
            lblCurrentUser.Location = new System.Drawing.Point(-170, 0);
            lblCurrentUser.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblCurrentUser.Name = "lblCurrentUser";
            lblCurrentUser.PrivacyModeReplacementText = "***";
            lblCurrentUser.Size = new System.Drawing.Size(170, 69);
            lblCurrentUser.TabIndex = 70;
            lblCurrentUser.Text = "-";
            lblCurrentUser.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            lblCurrentUser.WidgetLabelFontSize = 15F;
            // 
            // pnlChart
            // 
            pnlChart.Controls.Add(lblChartDescription);
            pnlChart.Controls.Add(lblChart);
            pnlChart.Controls.Add(pnlCandleChartHolder);
            pnlChart.Dock = System.Windows.Forms.DockStyle.Top;
            pnlChart.Location = new System.Drawing.Point(15, 0);
            pnlChart.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlChart.Name = "pnlChart";
            pnlChart.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            pnlChart.Size = new System.Drawing.Size(24, 70);
            pnlChart.TabIndex = 70;
            pnlChart.Paint += new System.Windows.Forms.PaintEventHandler(pnl_Paint);
            // 
            // lblChartDescription
            // 
            lblChartDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            lblChartDescription.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblChartDescription.HideInPrivacyMode = false;
            lblChartDescription.LabelType = CustomControls.swLabel.Type.SubText;
            lblChartDescription.Location = new System.Drawing.Point(0, 35);
            lblChartDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblChartDescription.Name = "lblChartDescription";
            lblChartDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            lblChartDescription.PrivacyModeReplacementText = "***";
            lblChartDescription.Size = new System.Drawing.Size(0, 34);
            lblChartDescription.TabIndex = 70;
            lblChartDescription.Text = "Choose default candle interval for the price chart\r\n";
            lblChartDescription.WidgetLabelFontSize = 15F;
            // 
            // lblChart
            // 
            lblChart.Dock = System.Windows.Forms.DockStyle.Top;
            lblChart.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblChart.HideInPrivacyMode = false;
            lblChart.LabelType = CustomControls.swLabel.Type.PlainText;
            lblChart.Location = new System.Drawing.Point(0, 0);
            lblChart.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblChart.Name = "lblChart";
            lblChart.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            lblChart.PrivacyModeReplacementText = "***";
            lblChart.Size = new System.Drawing.Size(0, 35);
            lblChart.TabIndex = 60;
            lblChart.Text = "Chart";
            lblChart.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            lblChart.WidgetLabelFontSize = 15F;
            // 
            // pnlCandleChartHolder
            // 
            pnlCandleChartHolder.Controls.Add(ddmCandleInterval);
            pnlCandleChartHolder.Dock = System.Windows.Forms.DockStyle.Right;
            pnlCandleChartHolder.Location = new System.Drawing.Point(-126, 0);
            pnlCandleChartHolder.Name = "pnlCandleChartHolder";
            pnlCandleChartHolder.Padding = new System.Windows.Forms.Padding(30, 17, 0, 17);
            pnlCandleChartHolder.Size = new System.Drawing.Size(150, 69);
            pnlCandleChartHolder.TabIndex = 82;
            // 
            // ddmCandleInterval
            // 
            ddmCandleInterval.AllowEmptyDropDownOpen = false;
            ddmCandleInterval.AllowSingleItemDrop = true;
            ddmCandleInterval.BorderStyle = CustomControls.swBorderStyle.Line;
            ddmCandleInterval.DisplayMember = null;
            ddmCandleInterval.Dock = System.Windows.Forms.DockStyle.Fill;
            ddmCandleInterval.DropDownOpen = false;
            ddmCandleInterval.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ddmCandleInterval.ForeColor = System.Drawing.Color.Gainsboro;
            ddmCandleInterval.HasSubItems = false;
            ddmCandleInterval.HighlightSelectedItem = true;
            ddmCandleInterval.IsError = false;
            ddmCandleInterval.IsSelected = false;
            ddmCandleInterval.Location = new System.Drawing.Point(30, 17);
            ddmCandleInterval.Margin = new System.Windows.Forms.Padding(0);
            ddmCandleInterval.Name = "ddmCandleInterval";
            ddmCandleInterval.Renderer = null;
            ddmCandleInterval.SelectedItem = null;
            ddmCandleInterval.Size = new System.Drawing.Size(120, 35);
            ddmCandleInterval.StyleOption = Theming.ThemeStyleOption.StyleOptionOne;
            ddmCandleInterval.TabIndex = 61;
            ddmCandleInterval.TextAlign = ContentAlignment.MiddleLeft;
            ddmCandleInterval.UseVisualStyleBackColor = false;
            ddmCandleInterval.SelectedItemChanged += control_ValueChanged;
            // 
            // pnlFooter
            // 
            pnlFooter.Controls.Add(ucFooter);
            pnlFooter.Controls.Add(pnlFooterLine);
            pnlFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            pnlFooter.Location = new System.Drawing.Point(0, 803);
            pnlFooter.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlFooter.Name = "pnlFooter";
            pnlFooter.Size = new System.Drawing.Size(1296, 52);
            pnlFooter.TabIndex = 62;
            // 
            // ucFooter
            // 
            ucFooter.AcceptButtonEnabled = true;
            ucFooter.AcceptButtonText = "Apply";
            ucFooter.BackColor = System.Drawing.Color.White;
            ucFooter.CancelButtonEnabled = true;
            ucFooter.CancelButtonText = "Close";
            ucFooter.Dock = System.Windows.Forms.DockStyle.Right;
            ucFooter.Location = new System.Drawing.Point(307, 1);
            ucFooter.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            ucFooter.Name = "ucFooter";
            ucFooter.Padding = new System.Windows.Forms.Padding(1, 0, 0, 0);
            ucFooter.ShowSideBorders = true;
            ucFooter.ShowTopBorder = false;
            ucFooter.Size = new System.Drawing.Size(989, 51);
            ucFooter.TabIndex = 0;
            ucFooter.Accept += btnApply_Click;
            ucFooter.Cancel += ucFooter_Cancel;
            // 
            // pnlFooterLine
            // 
            pnlFooterLine.Dock = System.Windows.Forms.DockStyle.Top;
            pnlFooterLine.Location = new System.Drawing.Point(0, 0);
            pnlFooterLine.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlFooterLine.Name = "pnlFooterLine";
            pnlFooterLine.Size = new System.Drawing.Size(1296, 1);
            pnlFooterLine.TabIndex = 1;
            // 
            // pnlInputBoxes
            // 
            pnlInputBoxes.Controls.Add(pnlShowSelectAndExecute);
            pnlInputBoxes.Controls.Add(pnlShowIncrementButtons);
            pnlInputBoxes.Controls.Add(pnlPriceWidgetIncrements);
            pnlInputBoxes.Controls.Add(pnlQuickFillIncrements);
            pnlInputBoxes.Controls.Add(pnlIncrementQuickFill);
            pnlInputBoxes.Controls.Add(pnlQuantityInputBox);
            pnlInputBoxes.Location = new System.Drawing.Point(1100, 185);
            pnlInputBoxes.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlInputBoxes.Name = "pnlInputBoxes";
            pnlInputBoxes.Padding = new System.Windows.Forms.Padding(15, 0, 30, 0);
            pnlInputBoxes.Size = new System.Drawing.Size(50, 47);
            pnlInputBoxes.TabIndex = 64;
            // 
            // pnlShowSelectAndExecute
            // 
            pnlShowSelectAndExecute.Controls.Add(lblShowSelectAndExecuteButtonsDescription);
            pnlShowSelectAndExecute.Controls.Add(lblShowSelectAndExecuteButtons);
            pnlShowSelectAndExecute.Controls.Add(tglShowSelectAndExecuteButtons);
            pnlShowSelectAndExecute.Dock = System.Windows.Forms.DockStyle.Top;
            pnlShowSelectAndExecute.Location = new System.Drawing.Point(15, 530);
            pnlShowSelectAndExecute.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlShowSelectAndExecute.Name = "pnlShowSelectAndExecute";
            pnlShowSelectAndExecute.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            pnlShowSelectAndExecute.Size = new System.Drawing.Size(5, 70);
            pnlShowSelectAndExecute.TabIndex = 77;
            // 
            // lblShowSelectAndExecuteButtonsDescription
            // 
            lblShowSelectAndExecuteButtonsDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            lblShowSelectAndExecuteButtonsDescription.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblShowSelectAndExecuteButtonsDescription.HideInPrivacyMode = false;
            lblShowSelectAndExecuteButtonsDescription.LabelType = CustomControls.swLabel.Type.SubText;
            lblShowSelectAndExecuteButtonsDescription.Location = new System.Drawing.Point(0, 35);
            lblShowSelectAndExecuteButtonsDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblShowSelectAndExecuteButtonsDescription.Name = "lblShowSelectAndExecuteButtonsDescription";
            lblShowSelectAndExecuteButtonsDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            lblShowSelectAndExecuteButtonsDescription.PrivacyModeReplacementText = "***";
            lblShowSelectAndExecuteButtonsDescription.Size = new System.Drawing.Size(0, 34);
            lblShowSelectAndExecuteButtonsDescription.TabIndex = 72;
            lblShowSelectAndExecuteButtonsDescription.Text = "Check buttons will show to amend order on click when editing orders\r\n\r\n\r\n";
            lblShowSelectAndExecuteButtonsDescription.WidgetLabelFontSize = 15F;
            // 
            // lblShowSelectAndExecuteButtons
            // 
            lblShowSelectAndExecuteButtons.Dock = System.Windows.Forms.DockStyle.Top;
            lblShowSelectAndExecuteButtons.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblShowSelectAndExecuteButtons.HideInPrivacyMode = false;
            lblShowSelectAndExecuteButtons.LabelType = CustomControls.swLabel.Type.PlainText;
            lblShowSelectAndExecuteButtons.Location = new System.Drawing.Point(0, 0);
            lblShowSelectAndExecuteButtons.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblShowSelectAndExecuteButtons.Name = "lblShowSelectAndExecuteButtons";
            lblShowSelectAndExecuteButtons.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            lblShowSelectAndExecuteButtons.PrivacyModeReplacementText = "***";
            lblShowSelectAndExecuteButtons.Size = new System.Drawing.Size(0, 35);
            lblShowSelectAndExecuteButtons.TabIndex = 78;
            lblShowSelectAndExecuteButtons.Text = "Show Select && Execute Buttons";
            lblShowSelectAndExecuteButtons.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            lblShowSelectAndExecuteButtons.WidgetLabelFontSize = 15F;
            // 
            // tglShowSelectAndExecuteButtons
            // 
            tglShowSelectAndExecuteButtons.Alignment = ContentAlignment.MiddleRight;
            tglShowSelectAndExecuteButtons.Checked = false;
            tglShowSelectAndExecuteButtons.Dock = System.Windows.Forms.DockStyle.Right;
            tglShowSelectAndExecuteButtons.Location = new System.Drawing.Point(-165, 0);
            tglShowSelectAndExecuteButtons.Name = "tglShowSelectAndExecuteButtons";
            tglShowSelectAndExecuteButtons.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            tglShowSelectAndExecuteButtons.Size = new System.Drawing.Size(170, 69);
            tglShowSelectAndExecuteButtons.TabIndex = 77;
            tglShowSelectAndExecuteButtons.Text = null;
            tglShowSelectAndExecuteButtons.CheckedChanged += new System.EventHandler(control_ValueChanged);
            // 
            // pnlShowIncrementButtons
            // 
            pnlShowIncrementButtons.Controls.Add(lblShowIncrementButtonsDescription);
            pnlShowIncrementButtons.Controls.Add(lblShowIncrementButtons);
            pnlShowIncrementButtons.Controls.Add(tglShowIncrementButtons);
            pnlShowIncrementButtons.Dock = System.Windows.Forms.DockStyle.Top;
            pnlShowIncrementButtons.Location = new System.Drawing.Point(15, 460);
            pnlShowIncrementButtons.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlShowIncrementButtons.Name = "pnlShowIncrementButtons";
            pnlShowIncrementButtons.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            pnlShowIncrementButtons.Size = new System.Drawing.Size(5, 70);
            pnlShowIncrementButtons.TabIndex = 71;
            pnlShowIncrementButtons.Paint += new System.Windows.Forms.PaintEventHandler(pnl_Paint);
            // 
            // lblShowIncrementButtonsDescription
            // 
            lblShowIncrementButtonsDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            lblShowIncrementButtonsDescription.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblShowIncrementButtonsDescription.HideInPrivacyMode = false;
            lblShowIncrementButtonsDescription.LabelType = CustomControls.swLabel.Type.SubText;
            lblShowIncrementButtonsDescription.Location = new System.Drawing.Point(0, 32);
            lblShowIncrementButtonsDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblShowIncrementButtonsDescription.Name = "lblShowIncrementButtonsDescription";
            lblShowIncrementButtonsDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            lblShowIncrementButtonsDescription.PrivacyModeReplacementText = "***";
            lblShowIncrementButtonsDescription.Size = new System.Drawing.Size(0, 37);
            lblShowIncrementButtonsDescription.TabIndex = 72;
            lblShowIncrementButtonsDescription.Text = "Show +/- signs on quantity and price input boxes\r\nAllows you to increment value" + 
			" by quantity and price step size";
            lblShowIncrementButtonsDescription.WidgetLabelFontSize = 15F;
            // 
            // lblShowIncrementButtons
            // 
            lblShowIncrementButtons.Dock = System.Windows.Forms.DockStyle.Top;
            lblShowIncrementButtons.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
            lblShowIncrementButtons.HideInPrivacyMode = false;
            lblShowIncrementButtons.LabelType = CustomControls.swLabel.Type.PlainText;
            lblShowIncrementButtons.Location = new System.Drawing.Point(0, 0);
            lblShowIncrementButtons.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblShowIncrementButtons.Name = "lblShowIncrementButtons";
            lblShowIncrementButtons.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            lblShowIncrementButtons.PrivacyModeReplacementText = "***";
            lblShowIncrementButtons.Size = new System.Drawing.Size(0, 32);
            lblShowIncrementButtons.TabIndex = 78;
            lblShowIncrementButtons.Text = "Show Increment Buttons";
            lblShowIncrementButtons.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            lblShowIncrementButtons.WidgetLabelFontSize = 15F;
            // 
            // tglShowIncrementButtons
            // 
            tglShowIncrementButtons.Alignment = ContentAlignment.MiddleRight;
            tglShowIncrementButtons.Checked = false;
            tglShowIncrementButtons.Dock = System.Windows.Forms.DockStyle.Right;
            tglShowIncrementButtons.Location = new System.Drawing.Point(-165, 0);
            tglShowIncrementButtons.Name = "tglShowIncrementButtons";
            tglShowIncrementButtons.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            tglShowIncrementButtons.Size = new System.Drawing.Size(170, 69);
            tglShowIncrementButtons.TabIndex = 77;
            tglShowIncrementButtons.Text = null;
            tglShowIncrementButtons.CheckedChanged += new System.EventHandler(control_ValueChanged);
            // 
            // pnlPriceWidgetIncrements
            // 
            pnlPriceWidgetIncrements.Controls.Add(lblPriceWidgetIncrementsDescription);
            pnlPriceWidgetIncrements.Controls.Add(tpnlPriceWidgetIncrements);
            pnlPriceWidgetIncrements.Controls.Add(lblPriceWidgetIncrements);
            pnlPriceWidgetIncrements.Dock = System.Windows.Forms.DockStyle.Top;
            pnlPriceWidgetIncrements.Location = new System.Drawing.Point(15, 350);
            pnlPriceWidgetIncrements.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlPriceWidgetIncrements.Name = "pnlPriceWidgetIncrements";
            pnlPriceWidgetIncrements.Padding = new System.Windows.Forms.Padding(0, 0, 0, 11);
            pnlPriceWidgetIncrements.Size = new System.Drawing.Size(5, 110);
            pnlPriceWidgetIncrements.TabIndex = 72;
            pnlPriceWidgetIncrements.Paint += new System.Windows.Forms.PaintEventHandler(pnl_Paint);
            // 
            // lblPriceWidgetIncrementsDescription
            // 
            lblPriceWidgetIncrementsDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            lblPriceWidgetIncrementsDescription.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblPriceWidgetIncrementsDescription.HideInPrivacyMode = false;
            lblPriceWidgetIncrementsDescription.LabelType = CustomControls.swLabel.Type.SubText;
            lblPriceWidgetIncrementsDescription.Location = new System.Drawing.Point(0, 32);
            lblPriceWidgetIncrementsDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblPriceWidgetIncrementsDescription.Name = "lblPriceWidgetIncrementsDescription";
            lblPriceWidgetIncrementsDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            lblPriceWidgetIncrementsDescription.PrivacyModeReplacementText = "***";
            lblPriceWidgetIncrementsDescription.Size = new System.Drawing.Size(5, 31);
            lblPriceWidgetIncrementsDescription.TabIndex = 69;
            lblPriceWidgetIncrementsDescription.Text = "Price Selector default values as distance away from best bid and best offer" + 
			"\r\n0 will hide increment";
            lblPriceWidgetIncrementsDescription.WidgetLabelFontSize = 15F;
            // 
            // tpnlPriceWidgetIncrements
            // 
            tpnlPriceWidgetIncrements.ColumnCount = 5;
            tpnlPriceWidgetIncrements.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            tpnlPriceWidgetIncrements.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            tpnlPriceWidgetIncrements.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            tpnlPriceWidgetIncrements.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            tpnlPriceWidgetIncrements.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            tpnlPriceWidgetIncrements.Controls.Add(nudIncrement1, 0, 0);
            tpnlPriceWidgetIncrements.Controls.Add(nudIncrement5, 4, 0);
            tpnlPriceWidgetIncrements.Controls.Add(nudIncrement2, 1, 0);
            tpnlPriceWidgetIncrements.Controls.Add(nudIncrement4, 3, 0);
            tpnlPriceWidgetIncrements.Controls.Add(nudIncrement3, 2, 0);
            tpnlPriceWidgetIncrements.Dock = System.Windows.Forms.DockStyle.Bottom;
            tpnlPriceWidgetIncrements.Location = new System.Drawing.Point(0, 63);
            tpnlPriceWidgetIncrements.Name = "tpnlPriceWidgetIncrements";
            tpnlPriceWidgetIncrements.RowCount = 1;
            tpnlPriceWidgetIncrements.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tpnlPriceWidgetIncrements.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tpnlPriceWidgetIncrements.Size = new System.Drawing.Size(5, 36);
            tpnlPriceWidgetIncrements.TabIndex = 77;
            // 
            // nudIncrement1
            // 
            nudIncrement1.AllowNegativeValues = false;
            nudIncrement1.AllowZeroValue = false;
            nudIncrement1.BackColor = System.Drawing.Color.FromArgb(210, 40, 210);
            nudIncrement1.BorderStyle = CustomControls.swBorderStyle.Line;
            nudIncrement1.ButtonStyleOption = Theming.ThemeStyleOption.StyleOptionTwo;
            nudIncrement1.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F);
            nudIncrement1.Dock = System.Windows.Forms.DockStyle.Fill;
            nudIncrement1.HideOnMouseClickOffControl = false;
            nudIncrement1.HighlightCurrency = false;
            nudIncrement1.HighlightOnFocus = false;
            nudIncrement1.IncrementDecrementWidth = 20;
            nudIncrement1.IncrementSize = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            nudIncrement1.IsApproxomateValue = false;
            nudIncrement1.IsDefaultQuantityUnit = false;
            nudIncrement1.IsEditData = false;
            nudIncrement1.Location = new System.Drawing.Point(4, 3);
            nudIncrement1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            nudIncrement1.MaximumValue = new decimal(new int[] {
            999,
            0,
            0,
            65536});
            nudIncrement1.MinimumValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            nudIncrement1.Name = "nudIncrement1";
            nudIncrement1.Padding = new System.Windows.Forms.Padding(1);
            nudIncrement1.PaddingFillColour = System.Drawing.Color.FromArgb(210, 40, 210);
            nudIncrement1.PricingWidgetSelectAndExecuteSettings = HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            nudIncrement1.SelectedCurrency = null;
            nudIncrement1.SetMinQuantityOnValidationFailed = false;
            nudIncrement1.ShowAcceptButton = false;
            nudIncrement1.ShowIncrementButtons = true;
            nudIncrement1.Size = new System.Drawing.Size(1, 30);
            nudIncrement1.TabIndex = 72;
            nudIncrement1.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            nudIncrement1.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F);
            nudIncrement1.ValidateOnValueChange = true;
            nudIncrement1.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            nudIncrement1.ValueSelectionWidgetEnabled = false;
            nudIncrement1.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.UserCurrency;
            nudIncrement1.TextBoxTextChanged += new System.EventHandler(control_ValueChanged);
            // 
            // nudIncrement5
            // 
            nudIncrement5.AllowNegativeValues = false;
            nudIncrement5.AllowZeroValue = false;
            nudIncrement5.BackColor = System.Drawing.Color.FromArgb(210, 40, 210);
            nudIncrement5.BorderStyle = CustomControls.swBorderStyle.Line;
            nudIncrement5.ButtonStyleOption = Theming.ThemeStyleOption.StyleOptionTwo;
            nudIncrement5.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F);
            nudIncrement5.Dock = System.Windows.Forms.DockStyle.Fill;
            nudIncrement5.HideOnMouseClickOffControl = false;
            nudIncrement5.HighlightCurrency = false;
            nudIncrement5.HighlightOnFocus = false;
            nudIncrement5.IncrementDecrementWidth = 20;
            nudIncrement5.IncrementSize = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            nudIncrement5.IsApproxomateValue = false;
            nudIncrement5.IsDefaultQuantityUnit = false;
            nudIncrement5.IsEditData = false;
            nudIncrement5.Location = new System.Drawing.Point(8, 3);
            nudIncrement5.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            nudIncrement5.MaximumValue = new decimal(new int[] {
            999,
            0,
            0,
            65536});
            nudIncrement5.MinimumValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            nudIncrement5.Name = "nudIncrement5";
            nudIncrement5.Padding = new System.Windows.Forms.Padding(1);
            nudIncrement5.PaddingFillColour = System.Drawing.Color.FromArgb(210, 40, 210);
            nudIncrement5.PricingWidgetSelectAndExecuteSettings = HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            nudIncrement5.SelectedCurrency = null;
            nudIncrement5.SetMinQuantityOnValidationFailed = false;
            nudIncrement5.ShowAcceptButton = false;
            nudIncrement5.ShowIncrementButtons = true;
            nudIncrement5.Size = new System.Drawing.Size(1, 30);
            nudIncrement5.TabIndex = 76;
            nudIncrement5.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            nudIncrement5.TextBoxFont = new System.Drawing.Font("Segoe UI", 9F);
            nudIncrement5.ValidateOnValueChange = true;
            nudIncrement5.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            nudIncrement5.ValueSelectionWidgetEnabled = false;
        }
    }
}
