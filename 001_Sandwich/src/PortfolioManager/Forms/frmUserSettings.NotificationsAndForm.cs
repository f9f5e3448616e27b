/*
 * Lays out the trade-confirmation and toast-notification rows, each a top-docked panel holding a
 * title, a description and a toggle, dropdown or numeric box; most of these controls report edits
 * through control_ValueChanged.
 */
using System.Net.Http.Headers;
using Sandwich.CustomControls;
using Sandwich.Theming;
using Google.Authenticator;
using MITEVEX.Models.EngineModels;
using MITEVEX.Engine.Utilities;
using MITEVEX.Utilities;
using System.Media;
using System.Net.Http.Json;
using System.Text.Json;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;

namespace Sandwich.PortfolioManager.Forms;

public partial class frmUserSettings : Form
{
    /// <summary>
    /// With top docking, the last panel added sits highest: pnlMaxNotificationCount is at y=0, then
    /// each earlier one lies 70 pixels lower.
    /// </summary>
    private void InitializeComponentPart4()
    {
        nvcFatFingerLimit.TextAlignment = HorizontalAlignment.Left;
        nvcFatFingerLimit.TextBoxFont = new Font("Segoe UI", 9.0f);
        nvcFatFingerLimit.ValidateOnValueChange = true;
        nvcFatFingerLimit.Value = 0.0M;
        nvcFatFingerLimit.ValueSelectionWidgetEnabled = false;
        nvcFatFingerLimit.CurrencyType = CurrencyType.UserCurrency;
        nvcFatFingerLimit.TextBoxTextChanged += new EventHandler(this.control_ValueChanged);
        //
        //tglFatFingerLimit
        //
        tglFatFingerLimit.Alignment = ContentAlignment.MiddleRight;
        tglFatFingerLimit.Checked = false;
        tglFatFingerLimit.Dock = DockStyle.Right;
        tglFatFingerLimit.Location = new Point(130, 17);
        tglFatFingerLimit.Name = "tglFatFingerLimit";
        tglFatFingerLimit.Padding = new Padding(0, 0, 2, 0);
        tglFatFingerLimit.Size = new Size(40, 35);
        tglFatFingerLimit.TabIndex = 75;
        tglFatFingerLimit.Text = null;

        tglFatFingerLimit.CheckedChanged += new EventHandler(this.control_ValueChanged);
        //
        //pnlTradeConfirmations
        //
        pnlTradeConfirmations.Controls.Add(pnlOrderAmendConfirmation);
        pnlTradeConfirmations.Controls.Add(pnlOrderCancelConfirmation);
        pnlTradeConfirmations.Controls.Add(pnlQuickTradeConfirmation);
        pnlTradeConfirmations.Controls.Add(pnlMarketCloseConfirmation);
        pnlTradeConfirmations.Controls.Add(pnlOrderPlacementConfirmation);
        pnlTradeConfirmations.Controls.Add(pnlFatFinger);
        pnlTradeConfirmations.Location = new Point(1095, 322);
        pnlTradeConfirmations.Margin = new Padding(4, 3, 4, 3);
        pnlTradeConfirmations.Name = "pnlTradeConfirmations";
        pnlTradeConfirmations.Padding = new Padding(15, 0, 30, 0);
        pnlTradeConfirmations.Size = new Size(48, 46);
        pnlTradeConfirmations.TabIndex = 65;
        //
        // pnlOrderAmendConfirmation
        //
        pnlOrderAmendConfirmation.Controls.Add(lblOrderAmendConfirmationDescription);
        pnlOrderAmendConfirmation.Controls.Add(lblOrderAmendConfirmation);
        pnlOrderAmendConfirmation.Controls.Add(tglOrderAmendConfirmation);
        pnlOrderAmendConfirmation.Dock = DockStyle.Top;
        pnlOrderAmendConfirmation.Location = new Point(15, 350);
        pnlOrderAmendConfirmation.Margin = new Padding(4, 3, 4, 3);
        pnlOrderAmendConfirmation.Name = "pnlOrderAmendConfirmation";
        pnlOrderAmendConfirmation.Padding = new Padding(0, 0, 0, 1);
        pnlOrderAmendConfirmation.Size = new Size(3, 70);
        pnlOrderAmendConfirmation.TabIndex = 79;
        //
        // lblOrderAmendConfirmationDescription
        //
        lblOrderAmendConfirmationDescription.Dock = DockStyle.Fill;
        lblOrderAmendConfirmationDescription.FontWeighting = swLabel.FontWeight.Default;
        lblOrderAmendConfirmationDescription.HideInPrivacyMode = false;
        lblOrderAmendConfirmationDescription.LabelType = swLabel.Type.SubText;
        lblOrderAmendConfirmationDescription.Location = new Point(0, 35);
        lblOrderAmendConfirmationDescription.Margin = new Padding(4, 0, 4, 0);
        lblOrderAmendConfirmationDescription.Name = "lblOrderAmendConfirmationDescription";
        lblOrderAmendConfirmationDescription.Padding = new Padding(3, 0, 0, 0);
        lblOrderAmendConfirmationDescription.PrivacyModeReplacementText = "***";
        lblOrderAmendConfirmationDescription.Size = new Size(0, 34);
        lblOrderAmendConfirmationDescription.TabIndex = 78;
        lblOrderAmendConfirmationDescription.Text = "Show a confirmation box when amending an order\n\r\n\r\n";
        lblOrderAmendConfirmationDescription.WidgetLabelFontSize = 15F;
        //
        // lblOrderAmendConfirmation
        //
        lblOrderAmendConfirmation.Dock = DockStyle.Top;
        lblOrderAmendConfirmation.FontWeighting = swLabel.FontWeight.Semibold;
        lblOrderAmendConfirmation.HideInPrivacyMode = false;
        lblOrderAmendConfirmation.LabelType = swLabel.Type.PlainText;
        lblOrderAmendConfirmation.Location = new Point(0, 0);
        lblOrderAmendConfirmation.Margin = new Padding(4, 0, 4, 0);
        lblOrderAmendConfirmation.Name = "lblOrderAmendConfirmation";
        lblOrderAmendConfirmation.Padding = new Padding(2, 0, 0, 0);
        lblOrderAmendConfirmation.PrivacyModeReplacementText = "***";
        lblOrderAmendConfirmation.Size = new Size(0, 35);
        lblOrderAmendConfirmation.TabIndex = 66;
        lblOrderAmendConfirmation.Text = "Confirmation on Order Amendment";
        lblOrderAmendConfirmation.TextAlign = ContentAlignment.BottomLeft;
        lblOrderAmendConfirmation.WidgetLabelFontSize = 15F;
        //
        // tglOrderAmendConfirmation
        //
        tglOrderAmendConfirmation.Alignment = ContentAlignment.MiddleRight;
        tglOrderAmendConfirmation.Checked = false;
        tglOrderAmendConfirmation.Dock = DockStyle.Right;
        tglOrderAmendConfirmation.Location = new Point(-167, 0);
        tglOrderAmendConfirmation.Name = "tglOrderAmendConfirmation";
        tglOrderAmendConfirmation.Padding = new Padding(0, 0, 2, 0);
        tglOrderAmendConfirmation.Size = new Size(170, 69);
        tglOrderAmendConfirmation.TabIndex = 77;
        tglOrderAmendConfirmation.Text = null;
        tglOrderAmendConfirmation.CheckedChanged += new EventHandler(this.control_ValueChanged);
        //
        // pnlOrderCancelConfirmation
        //
        pnlOrderCancelConfirmation.Controls.Add(lblOrderCancelConfirmationDescription);
        pnlOrderCancelConfirmation.Controls.Add(lblOrderCancelConfirmation);
        pnlOrderCancelConfirmation.Controls.Add(tglOrderCancelConfirmation);
        pnlOrderCancelConfirmation.Dock = DockStyle.Top;
        pnlOrderCancelConfirmation.Location = new Point(15, 280);
        pnlOrderCancelConfirmation.Margin = new Padding(4, 3, 4, 3);
        pnlOrderCancelConfirmation.Name = "pnlOrderCancelConfirmation";
        pnlOrderCancelConfirmation.Padding = new Padding(0, 0, 0, 1);
        pnlOrderCancelConfirmation.Size = new Size(3, 70);
        pnlOrderCancelConfirmation.TabIndex = 78;
        pnlOrderCancelConfirmation.Paint += new PaintEventHandler(this.pnl_Paint);
        //
        // lblOrderCancelConfirmationDescription
        //
        lblOrderCancelConfirmationDescription.Dock = DockStyle.Fill;
        lblOrderCancelConfirmationDescription.FontWeighting = swLabel.FontWeight.Default;
        lblOrderCancelConfirmationDescription.HideInPrivacyMode = false;
        lblOrderCancelConfirmationDescription.LabelType = swLabel.Type.SubText;
        lblOrderCancelConfirmationDescription.Location = new Point(0, 35);
        lblOrderCancelConfirmationDescription.Margin = new Padding(4, 0, 4, 0);
        lblOrderCancelConfirmationDescription.Name = "lblOrderCancelConfirmationDescription";
        lblOrderCancelConfirmationDescription.Padding = new Padding(3, 0, 0, 0);
        lblOrderCancelConfirmationDescription.PrivacyModeReplacementText = "***";
        lblOrderCancelConfirmationDescription.Size = new Size(0, 34);
        lblOrderCancelConfirmationDescription.TabIndex = 78;
        lblOrderCancelConfirmationDescription.Text = "Show a confirmation box when canceling an order or multiple orders\r\n\r\n\r\n\r\n\r\n";
        lblOrderCancelConfirmationDescription.WidgetLabelFontSize = 15F;
        //
        // lblOrderCancelConfirmation
        //
        lblOrderCancelConfirmation.Dock = DockStyle.Top;
        lblOrderCancelConfirmation.FontWeighting = swLabel.FontWeight.Semibold;
        lblOrderCancelConfirmation.HideInPrivacyMode = false;
        lblOrderCancelConfirmation.LabelType = swLabel.Type.PlainText;
        lblOrderCancelConfirmation.Location = new Point(0, 0);
        lblOrderCancelConfirmation.Margin = new Padding(4, 0, 4, 0);
        lblOrderCancelConfirmation.Name = "lblOrderCancelConfirmation";
        lblOrderCancelConfirmation.Padding = new Padding(2, 0, 0, 0);
        lblOrderCancelConfirmation.PrivacyModeReplacementText = "***";
        lblOrderCancelConfirmation.Size = new Size(0, 35);
        lblOrderCancelConfirmation.TabIndex = 66;
        lblOrderCancelConfirmation.Text = "Confirmation on Order Cancellation";
        lblOrderCancelConfirmation.TextAlign = ContentAlignment.BottomLeft;
        lblOrderCancelConfirmation.WidgetLabelFontSize = 15F;
        //
        // tglOrderCancelConfirmation
        //
        tglOrderCancelConfirmation.Alignment = ContentAlignment.MiddleRight;
        tglOrderCancelConfirmation.Checked = false;
        tglOrderCancelConfirmation.Dock = DockStyle.Right;
        tglOrderCancelConfirmation.Location = new Point(-167, 0);
        tglOrderCancelConfirmation.Name = "tglOrderCancelConfirmation";
        tglOrderCancelConfirmation.Padding = new Padding(0, 0, 2, 0);
        tglOrderCancelConfirmation.Size = new Size(170, 69);
        tglOrderCancelConfirmation.TabIndex = 77;
        tglOrderCancelConfirmation.Text = null;
        tglOrderCancelConfirmation.CheckedChanged += new EventHandler(this.control_ValueChanged);
        //
        // pnlQuickTradeConfirmation
        //
        pnlQuickTradeConfirmation.Controls.Add(lblQuickTradeConfirmationDescription);
        pnlQuickTradeConfirmation.Controls.Add(lblQuickTradeConfirmation);
        pnlQuickTradeConfirmation.Controls.Add(tglQuickTradeConfirmation);
        pnlQuickTradeConfirmation.Dock = DockStyle.Top;
        pnlQuickTradeConfirmation.Location = new Point(15, 210);
        pnlQuickTradeConfirmation.Margin = new Padding(4, 3, 4, 3);
        pnlQuickTradeConfirmation.Name = "pnlQuickTradeConfirmation";
        pnlQuickTradeConfirmation.Padding = new Padding(0, 0, 0, 1);
        pnlQuickTradeConfirmation.Size = new Size(3, 70);
        pnlQuickTradeConfirmation.TabIndex = 77;
        pnlQuickTradeConfirmation.Paint += new PaintEventHandler(this.pnl_Paint);
        //
        // lblQuickTradeConfirmationDescription
        //
        lblQuickTradeConfirmationDescription.Dock = DockStyle.Fill;
        lblQuickTradeConfirmationDescription.FontWeighting = swLabel.FontWeight.Default;
        lblQuickTradeConfirmationDescription.HideInPrivacyMode = false;
        lblQuickTradeConfirmationDescription.LabelType = swLabel.Type.SubText;
        lblQuickTradeConfirmationDescription.Location = new Point(0, 35);
        lblQuickTradeConfirmationDescription.Margin = new Padding(4, 0, 4, 0);
        lblQuickTradeConfirmationDescription.Name = "lblQuickTradeConfirmationDescription";
        lblQuickTradeConfirmationDescription.Padding = new Padding(3, 0, 0, 0);
        lblQuickTradeConfirmationDescription.PrivacyModeReplacementText = "***";
        lblQuickTradeConfirmationDescription.Size = new Size(0, 34);
        lblQuickTradeConfirmationDescription.TabIndex = 78;
        lblQuickTradeConfirmationDescription.Text = "Show a confirmation box when placing an order with the quick trade ticket\r\n\r\n\r\n\r\n";
        lblQuickTradeConfirmationDescription.WidgetLabelFontSize = 15F;
        //
        // lblQuickTradeConfirmation
        //
        lblQuickTradeConfirmation.Dock = DockStyle.Top;
        lblQuickTradeConfirmation.FontWeighting = swLabel.FontWeight.Semibold;
        lblQuickTradeConfirmation.HideInPrivacyMode = false;
        lblQuickTradeConfirmation.LabelType = swLabel.Type.PlainText;
        lblQuickTradeConfirmation.Location = new Point(0, 0);
        lblQuickTradeConfirmation.Margin = new Padding(4, 0, 4, 0);
        lblQuickTradeConfirmation.Name = "lblQuickTradeConfirmation";
        lblQuickTradeConfirmation.Padding = new Padding(2, 0, 0, 0);
        lblQuickTradeConfirmation.PrivacyModeReplacementText = "***";
        lblQuickTradeConfirmation.Size = new Size(0, 35);
        lblQuickTradeConfirmation.TabIndex = 66;
        lblQuickTradeConfirmation.Text = "Confirmation on Quick Trade";
        lblQuickTradeConfirmation.TextAlign = ContentAlignment.BottomLeft;
        lblQuickTradeConfirmation.WidgetLabelFontSize = 15F;
        //
        // tglQuickTradeConfirmation
        //
        tglQuickTradeConfirmation.Alignment = ContentAlignment.MiddleRight;
        tglQuickTradeConfirmation.Checked = false;
        tglQuickTradeConfirmation.Dock = DockStyle.Right;
        tglQuickTradeConfirmation.Location = new Point(-167, 0);
        tglQuickTradeConfirmation.Name = "tglQuickTradeConfirmation";
        tglQuickTradeConfirmation.Padding = new Padding(0, 0, 2, 0);
        tglQuickTradeConfirmation.Size = new Size(170, 69);
        tglQuickTradeConfirmation.TabIndex = 77;
        tglQuickTradeConfirmation.Text = null;
        tglQuickTradeConfirmation.CheckedChanged += new EventHandler(this.control_ValueChanged);
        //
        // pnlMarketCloseConfirmation
        //
        pnlMarketCloseConfirmation.Controls.Add(lblMarketCloseConfirmationDescription);
        pnlMarketCloseConfirmation.Controls.Add(lblMarketCloseConfirmation);
        pnlMarketCloseConfirmation.Controls.Add(tglMarketCloseConfirmation);
        pnlMarketCloseConfirmation.Dock = DockStyle.Top;
        pnlMarketCloseConfirmation.Location = new Point(15, 140);
        pnlMarketCloseConfirmation.Margin = new Padding(4, 3, 4, 3);
        pnlMarketCloseConfirmation.Name = "pnlMarketCloseConfirmation";
        pnlMarketCloseConfirmation.Padding = new Padding(0, 0, 0, 1);
        pnlMarketCloseConfirmation.Size = new Size(3, 70);
        pnlMarketCloseConfirmation.TabIndex = 76;
        pnlMarketCloseConfirmation.Paint += new PaintEventHandler(this.pnl_Paint);
        //
        // lblMarketCloseConfirmationDescription
        //
        lblMarketCloseConfirmationDescription.Dock = DockStyle.Fill;
        lblMarketCloseConfirmationDescription.FontWeighting = swLabel.FontWeight.Default;
        lblMarketCloseConfirmationDescription.HideInPrivacyMode = false;
        lblMarketCloseConfirmationDescription.LabelType = swLabel.Type.SubText;
        lblMarketCloseConfirmationDescription.Location = new Point(0, 35);
        lblMarketCloseConfirmationDescription.Margin = new Padding(4, 0, 4, 0);
        lblMarketCloseConfirmationDescription.Name = "lblMarketCloseConfirmationDescription";
        lblMarketCloseConfirmationDescription.Padding = new Padding(3, 0, 0, 0);
        lblMarketCloseConfirmationDescription.PrivacyModeReplacementText = "***";
        lblMarketCloseConfirmationDescription.Size = new Size(0, 34);
        lblMarketCloseConfirmationDescription.TabIndex = 78;
        lblMarketCloseConfirmationDescription.Text = "Show a confirmation box when closing a position at market \r\n\r\n\r\n\r\n\r\n";
        lblMarketCloseConfirmationDescription.WidgetLabelFontSize = 15F;
        //
        // lblMarketCloseConfirmation
        //
        lblMarketCloseConfirmation.Dock = DockStyle.Top;
        lblMarketCloseConfirmation.FontWeighting = swLabel.FontWeight.Semibold;
        lblMarketCloseConfirmation.HideInPrivacyMode = false;
        lblMarketCloseConfirmation.LabelType = swLabel.Type.PlainText;
        lblMarketCloseConfirmation.Location = new Point(0, 0);
        lblMarketCloseConfirmation.Margin = new Padding(4, 0, 4, 0);
        lblMarketCloseConfirmation.Name = "lblMarketCloseConfirmation";
        lblMarketCloseConfirmation.Padding = new Padding(2, 0, 0, 0);
        lblMarketCloseConfirmation.PrivacyModeReplacementText = "***";
        lblMarketCloseConfirmation.Size = new Size(0, 35);
        lblMarketCloseConfirmation.TabIndex = 66;
        lblMarketCloseConfirmation.Text = "Confirmation on Close at Market";
        lblMarketCloseConfirmation.TextAlign = ContentAlignment.BottomLeft;
        lblMarketCloseConfirmation.WidgetLabelFontSize = 15F;
        //
        // tglMarketCloseConfirmation
        //
        tglMarketCloseConfirmation.Alignment = ContentAlignment.MiddleRight;
        tglMarketCloseConfirmation.Checked = false;
        tglMarketCloseConfirmation.Dock = DockStyle.Right;
        tglMarketCloseConfirmation.Location = new Point(-167, 0);
        tglMarketCloseConfirmation.Name = "tglMarketCloseConfirmation";
        tglMarketCloseConfirmation.Padding = new Padding(0, 0, 2, 0);
        tglMarketCloseConfirmation.Size = new Size(170, 69);
        tglMarketCloseConfirmation.TabIndex = 77;
        tglMarketCloseConfirmation.Text = null;
        tglMarketCloseConfirmation.CheckedChanged += new EventHandler(this.control_ValueChanged);
        //
        // pnlOrderPlacementConfirmation
        //
        pnlOrderPlacementConfirmation.Controls.Add(lblOrderPlacementConfirmationDescription);
        pnlOrderPlacementConfirmation.Controls.Add(lblOrderPlacementConfirmation);
        pnlOrderPlacementConfirmation.Controls.Add(tglOrderPlacementConfirmation);
        pnlOrderPlacementConfirmation.Dock = DockStyle.Top;
        pnlOrderPlacementConfirmation.Location = new Point(15, 70);
        pnlOrderPlacementConfirmation.Margin = new Padding(4, 3, 4, 3);
        pnlOrderPlacementConfirmation.Name = "pnlOrderPlacementConfirmation";
        pnlOrderPlacementConfirmation.Padding = new Padding(0, 0, 0, 1);
        pnlOrderPlacementConfirmation.Size = new Size(3, 70);
        pnlOrderPlacementConfirmation.TabIndex = 75;
        pnlOrderPlacementConfirmation.Paint += new PaintEventHandler(this.pnl_Paint);
        //
        // lblOrderPlacementConfirmationDescription
        //
        lblOrderPlacementConfirmationDescription.Dock = DockStyle.Fill;
        lblOrderPlacementConfirmationDescription.FontWeighting = swLabel.FontWeight.Default;
        lblOrderPlacementConfirmationDescription.HideInPrivacyMode = false;
        lblOrderPlacementConfirmationDescription.LabelType = swLabel.Type.SubText;
        lblOrderPlacementConfirmationDescription.Location = new Point(0, 35);
        lblOrderPlacementConfirmationDescription.Margin = new Padding(4, 0, 4, 0);
        lblOrderPlacementConfirmationDescription.Name = "lblOrderPlacementConfirmationDescription";
        lblOrderPlacementConfirmationDescription.Padding = new Padding(3, 0, 0, 0);
        lblOrderPlacementConfirmationDescription.PrivacyModeReplacementText = "***";
        lblOrderPlacementConfirmationDescription.Size = new Size(0, 34);
        lblOrderPlacementConfirmationDescription.TabIndex = 78;
        lblOrderPlacementConfirmationDescription.Text = "Show a confirmation box on order placement\r\n\r\n\r\n\r\n";
        lblOrderPlacementConfirmationDescription.WidgetLabelFontSize = 15F;
        //
        // lblOrderPlacementConfirmation
        //
        lblOrderPlacementConfirmation.Dock = DockStyle.Top;
        lblOrderPlacementConfirmation.FontWeighting = swLabel.FontWeight.Semibold;
        lblOrderPlacementConfirmation.HideInPrivacyMode = false;
        lblOrderPlacementConfirmation.LabelType = swLabel.Type.PlainText;
        lblOrderPlacementConfirmation.Location = new Point(0, 0);
        lblOrderPlacementConfirmation.Margin = new Padding(4, 0, 4, 0);
        lblOrderPlacementConfirmation.Name = "lblOrderPlacementConfirmation";
        lblOrderPlacementConfirmation.Padding = new Padding(2, 0, 0, 0);
        lblOrderPlacementConfirmation.PrivacyModeReplacementText = "***";
        lblOrderPlacementConfirmation.Size = new Size(0, 35);
        lblOrderPlacementConfirmation.TabIndex = 66;
        lblOrderPlacementConfirmation.Text = "Confirmation on Order Placement";
        lblOrderPlacementConfirmation.TextAlign = ContentAlignment.BottomLeft;
        lblOrderPlacementConfirmation.WidgetLabelFontSize = 15F;
        //
        // tglOrderPlacementConfirmation
        //
        tglOrderPlacementConfirmation.Alignment = ContentAlignment.MiddleRight;
        tglOrderPlacementConfirmation.Checked = false;
        tglOrderPlacementConfirmation.Dock = DockStyle.Right;
        tglOrderPlacementConfirmation.Location = new Point(-167, 0);
        tglOrderPlacementConfirmation.Name = "tglOrderPlacementConfirmation";
        tglOrderPlacementConfirmation.Padding = new Padding(0, 0, 2, 0);
        tglOrderPlacementConfirmation.Size = new Size(170, 69);
        tglOrderPlacementConfirmation.TabIndex = 77;
        tglOrderPlacementConfirmation.Text = null;
        tglOrderPlacementConfirmation.CheckedChanged += new EventHandler(this.control_ValueChanged);
        //
        // pnlToastNotifications
        //
        pnlToastNotifications.Controls.Add(pnlShowForFills);
        pnlToastNotifications.Controls.Add(pnlDoNotDisturb);
        pnlToastNotifications.Controls.Add(pnlNotificationScreen);
        pnlToastNotifications.Controls.Add(pnlNotificationPosition);
        pnlToastNotifications.Controls.Add(pnlMaxNotificationCount);
        pnlToastNotifications.Location = new Point(1097, 392);
        pnlToastNotifications.Margin = new Padding(4, 3, 4, 3);
        pnlToastNotifications.Name = "pnlToastNotifications";
        pnlToastNotifications.Padding = new Padding(15, 0, 30, 0);
        pnlToastNotifications.Size = new Size(59, 54);
        pnlToastNotifications.TabIndex = 72;
        //
        // pnlShowForFills
        //
        pnlShowForFills.Controls.Add(lblShowForFillsDescription);
        pnlShowForFills.Controls.Add(lblShowForFills);
        pnlShowForFills.Controls.Add(tglShowForFills);
        pnlShowForFills.Dock = DockStyle.Top;
        pnlShowForFills.Location = new Point(15, 280);
        pnlShowForFills.Margin = new Padding(4, 3, 4, 3);
        pnlShowForFills.Name = "pnlShowForFills";
        pnlShowForFills.Padding = new Padding(0, 0, 0, 1);
        pnlShowForFills.Size = new Size(14, 70);
        pnlShowForFills.TabIndex = 78;
        //
        // lblShowForFillsDescription
        //
        lblShowForFillsDescription.Dock = DockStyle.Fill;
        lblShowForFillsDescription.FontWeighting = swLabel.FontWeight.Default;
        lblShowForFillsDescription.HideInPrivacyMode = false;
        lblShowForFillsDescription.LabelType = swLabel.Type.SubText;
        lblShowForFillsDescription.Location = new Point(0, 35);
        lblShowForFillsDescription.Margin = new Padding(4, 0, 4, 0);
        lblShowForFillsDescription.Name = "lblShowForFillsDescription";
        lblShowForFillsDescription.Padding = new Padding(3, 0, 0, 0);
        lblShowForFillsDescription.PrivacyModeReplacementText = "***";
        lblShowForFillsDescription.Size = new Size(0, 34);
        lblShowForFillsDescription.TabIndex = 69;
        lblShowForFillsDescription.Text = "Show toast notifications for order fills";
        lblShowForFillsDescription.WidgetLabelFontSize = 15F;
        //
        // lblShowForFills
        //
        lblShowForFills.Dock = DockStyle.Top;
        lblShowForFills.FontWeighting = swLabel.FontWeight.Semibold;
        lblShowForFills.HideInPrivacyMode = false;
        lblShowForFills.LabelType = swLabel.Type.PlainText;
        lblShowForFills.Location = new Point(0, 0);
        lblShowForFills.Margin = new Padding(4, 0, 4, 0);
        lblShowForFills.Name = "lblShowForFills";
        lblShowForFills.Padding = new Padding(2, 0, 0, 0);
        lblShowForFills.PrivacyModeReplacementText = "***";
        lblShowForFills.Size = new Size(0, 35);
        lblShowForFills.TabIndex = 67;
        lblShowForFills.Text = "Show Notifications for Fills";
        lblShowForFills.TextAlign = ContentAlignment.BottomLeft;
        lblShowForFills.WidgetLabelFontSize = 15F;
        //
        // tglShowForFills
        //
        tglShowForFills.Alignment = ContentAlignment.MiddleRight;
        tglShowForFills.Checked = false;
        tglShowForFills.Dock = DockStyle.Right;
        tglShowForFills.Location = new Point(-136, 0);
        tglShowForFills.Name = "tglShowForFills";
        tglShowForFills.Padding = new Padding(0, 0, 2, 0);
        tglShowForFills.Size = new Size(150, 69);
        tglShowForFills.TabIndex = 78;
        tglShowForFills.Text = null;
        tglShowForFills.CheckedChanged += new EventHandler(this.control_ValueChanged);

        //
        // pnlDoNotDisturb
        //
        pnlDoNotDisturb.Controls.Add(lblDoNotDisturbDescription);
        pnlDoNotDisturb.Controls.Add(lblDoNotDisturb);
        pnlDoNotDisturb.Controls.Add(tglDoNotDisturb);
        pnlDoNotDisturb.Dock = DockStyle.Top;
        pnlDoNotDisturb.Location = new Point(15, 210);
        pnlDoNotDisturb.Margin = new Padding(4, 3, 4, 3);
        pnlDoNotDisturb.Name = "pnlDoNotDisturb";
        pnlDoNotDisturb.Padding = new Padding(0, 0, 0, 1);
        pnlDoNotDisturb.Size = new Size(14, 70);
        pnlDoNotDisturb.TabIndex = 79;
        pnlDoNotDisturb.Paint += new PaintEventHandler(this.pnl_Paint);
        //
        // lblDoNotDisturbDescription
        //
        lblDoNotDisturbDescription.Dock = DockStyle.Fill;
        lblDoNotDisturbDescription.FontWeighting = swLabel.FontWeight.Default;
        lblDoNotDisturbDescription.HideInPrivacyMode = false;
        lblDoNotDisturbDescription.LabelType = swLabel.Type.SubText;
        lblDoNotDisturbDescription.Location = new Point(0, 35);
        lblDoNotDisturbDescription.Margin = new Padding(4, 0, 4, 0);
        lblDoNotDisturbDescription.Name = "lblDoNotDisturbDescription";
        lblDoNotDisturbDescription.Padding = new Padding(3, 0, 0, 0);
        lblDoNotDisturbDescription.PrivacyModeReplacementText = "***";
        lblDoNotDisturbDescription.Size = new Size(0, 34);
        lblDoNotDisturbDescription.TabIndex = 69;
        lblDoNotDisturbDescription.Text = "Only mission critical toast messages will be shown";
        lblDoNotDisturbDescription.WidgetLabelFontSize = 15F;
        //
        // lblDoNotDisturb
        //
        lblDoNotDisturb.Dock = DockStyle.Top;
        lblDoNotDisturb.FontWeighting = swLabel.FontWeight.Semibold;
        lblDoNotDisturb.HideInPrivacyMode = false;
        lblDoNotDisturb.LabelType = swLabel.Type.PlainText;
        lblDoNotDisturb.Location = new Point(0, 0);
        lblDoNotDisturb.Margin = new Padding(4, 0, 4, 0);
        lblDoNotDisturb.Name = "lblDoNotDisturb";
        lblDoNotDisturb.Padding = new Padding(2, 0, 0, 0);
        lblDoNotDisturb.PrivacyModeReplacementText = "***";
        lblDoNotDisturb.Size = new Size(0, 35);
        lblDoNotDisturb.TabIndex = 67;
        lblDoNotDisturb.Text = "Do Not Disturb";
        lblDoNotDisturb.TextAlign = ContentAlignment.BottomLeft;
        lblDoNotDisturb.WidgetLabelFontSize = 15F;
        //
        // tglDoNotDisturb
        //
        tglDoNotDisturb.Alignment = ContentAlignment.MiddleRight;
        tglDoNotDisturb.Checked = false;
        tglDoNotDisturb.Dock = DockStyle.Right;
        tglDoNotDisturb.Location = new Point(-136, 0);
        tglDoNotDisturb.Name = "tglDoNotDisturb";
        tglDoNotDisturb.Padding = new Padding(0, 0, 2, 0);
        tglDoNotDisturb.Size = new Size(150, 69);
        tglDoNotDisturb.TabIndex = 78;
        tglDoNotDisturb.Text = null;
        tglDoNotDisturb.CheckedChanged += new EventHandler(this.control_ValueChanged);
        //
        // pnlNotificationScreen
        //
        pnlNotificationScreen.Controls.Add(lblNotificationScreenDescription);
        pnlNotificationScreen.Controls.Add(lblNotificationScreen);
        pnlNotificationScreen.Controls.Add(pnlNotificationScreenHolder);
        pnlNotificationScreen.Dock = DockStyle.Top;
        pnlNotificationScreen.Location = new Point(15, 140);
        pnlNotificationScreen.Margin = new Padding(4, 3, 4, 3);
        pnlNotificationScreen.Name = "pnlNotificationScreen";
        pnlNotificationScreen.Padding = new Padding(0, 0, 0, 1);
        pnlNotificationScreen.Size = new Size(14, 70);
        pnlNotificationScreen.TabIndex = 77;
        pnlNotificationScreen.Paint += new PaintEventHandler(this.pnl_Paint);
        //
        // lblNotificationScreenDescription
        //
        lblNotificationScreenDescription.Dock = DockStyle.Fill;
        lblNotificationScreenDescription.FontWeighting = swLabel.FontWeight.Default;
        lblNotificationScreenDescription.HideInPrivacyMode = false;
        lblNotificationScreenDescription.LabelType = swLabel.Type.SubText;
        lblNotificationScreenDescription.Location = new Point(0, 35);
        lblNotificationScreenDescription.Margin = new Padding(4, 0, 4, 0);
        lblNotificationScreenDescription.Name = "lblNotificationScreenDescription";
        lblNotificationScreenDescription.Padding = new Padding(3, 0, 0, 0);
        lblNotificationScreenDescription.PrivacyModeReplacementText = "***";
        lblNotificationScreenDescription.Size = new Size(0, 34);
        lblNotificationScreenDescription.TabIndex = 69;
        lblNotificationScreenDescription.Text = "Choose the screen where the toast will appear\r\n\r\n\r\n\r\n";
        lblNotificationScreenDescription.WidgetLabelFontSize = 15F;
        //
        // lblNotificationScreen
        //
        lblNotificationScreen.Dock = DockStyle.Top;
        lblNotificationScreen.FontWeighting = swLabel.FontWeight.Semibold;
        lblNotificationScreen.HideInPrivacyMode = false;
        lblNotificationScreen.LabelType = swLabel.Type.PlainText;
        lblNotificationScreen.Location = new Point(0, 0);
        lblNotificationScreen.Margin = new Padding(4, 0, 4, 0);
        lblNotificationScreen.Name = "lblNotificationScreen";
        lblNotificationScreen.Padding = new Padding(2, 0, 0, 0);
        lblNotificationScreen.PrivacyModeReplacementText = "***";
        lblNotificationScreen.Size = new Size(0, 35);
        lblNotificationScreen.TabIndex = 67;
        lblNotificationScreen.Text = "Notification Screen";
        lblNotificationScreen.TextAlign = ContentAlignment.BottomLeft;
        lblNotificationScreen.WidgetLabelFontSize = 15F;
        //
        // pnlNotificationScreenHolder
        //
        pnlNotificationScreenHolder.Controls.Add(dropToastScreen);
        pnlNotificationScreenHolder.Dock = DockStyle.Right;
        pnlNotificationScreenHolder.Location = new Point(-166, 0);
        pnlNotificationScreenHolder.Name = "pnlNotificationScreenHolder";
        pnlNotificationScreenHolder.Padding = new Padding(30, 17, 0, 17);
        pnlNotificationScreenHolder.Size = new Size(180, 69);
        pnlNotificationScreenHolder.TabIndex = 83;
        //
        // dropToastScreen
        //
        dropToastScreen.AllowEmptyDropDownOpen = false;
        dropToastScreen.AllowSingleItemDrop = true;
        dropToastScreen.BorderStyle = swBorderStyle.Line;
        dropToastScreen.DisplayMember = null;
        dropToastScreen.Dock = DockStyle.Fill;
        dropToastScreen.DropDownOpen = false;
        dropToastScreen.FlatStyle = FlatStyle.Flat;
        dropToastScreen.ForeColor = Color.Gainsboro;
        dropToastScreen.HasSubItems = false;
        dropToastScreen.HighlightSelectedItem = true;
        dropToastScreen.IsError = false;
        dropToastScreen.IsSelected = false;
        dropToastScreen.Location = new Point(30, 17);
        dropToastScreen.Margin = new Padding(0);
        dropToastScreen.Name = "dropToastScreen";
        dropToastScreen.Renderer = null;
        dropToastScreen.SelectedItem = null;
        dropToastScreen.Size = new Size(150, 35);
        dropToastScreen.StyleOption = ThemeStyleOption.StyleOptionOne;
        dropToastScreen.TabIndex = 73;
        dropToastScreen.TextAlign = ContentAlignment.MiddleLeft;
        dropToastScreen.UseVisualStyleBackColor = false;
        dropToastScreen.SelectedItemChanged += new EventHandler(this.control_ValueChanged);

        //
        // pnlNotificationPosition
        //
        pnlNotificationPosition.Controls.Add(lblNotificationPositionDescription);
        pnlNotificationPosition.Controls.Add(lblNotificationPosition);
        pnlNotificationPosition.Controls.Add(pnlNotificationPositionHolder);
        pnlNotificationPosition.Dock = DockStyle.Top;
        pnlNotificationPosition.Location = new Point(15, 70);
        pnlNotificationPosition.Margin = new Padding(4, 3, 4, 3);
        pnlNotificationPosition.Name = "pnlNotificationPosition";
        pnlNotificationPosition.Padding = new Padding(0, 0, 0, 1);
        pnlNotificationPosition.Size = new Size(14, 70);
        pnlNotificationPosition.TabIndex = 76;
        pnlNotificationPosition.Paint += new PaintEventHandler(this.pnl_Paint);
        //
        // lblNotificationPositionDescription
        //
        lblNotificationPositionDescription.Dock = DockStyle.Fill;
        lblNotificationPositionDescription.FontWeighting = swLabel.FontWeight.Default;
        lblNotificationPositionDescription.HideInPrivacyMode = false;
        lblNotificationPositionDescription.LabelType = swLabel.Type.SubText;
        lblNotificationPositionDescription.Location = new Point(0, 35);
        lblNotificationPositionDescription.Margin = new Padding(4, 0, 4, 0);
        lblNotificationPositionDescription.Name = "lblNotificationPositionDescription";
        lblNotificationPositionDescription.Padding = new Padding(3, 0, 0, 0);
        lblNotificationPositionDescription.PrivacyModeReplacementText = "***";
        lblNotificationPositionDescription.Size = new Size(0, 34);
        lblNotificationPositionDescription.TabIndex = 69;
        lblNotificationPositionDescription.Text = "Choose the position on screen where the toast will appear\r\n\r\n\r\n\r\n";
        lblNotificationPositionDescription.WidgetLabelFontSize = 15F;
        //
        // lblNotificationPosition
        //
        lblNotificationPosition.Dock = DockStyle.Top;
        lblNotificationPosition.FontWeighting = swLabel.FontWeight.Semibold;
        lblNotificationPosition.HideInPrivacyMode = false;
        lblNotificationPosition.LabelType = swLabel.Type.PlainText;
        lblNotificationPosition.Location = new Point(0, 0);
        lblNotificationPosition.Margin = new Padding(4, 0, 4, 0);
        lblNotificationPosition.Name = "lblNotificationPosition";
        lblNotificationPosition.Padding = new Padding(2, 0, 0, 0);
        lblNotificationPosition.PrivacyModeReplacementText = "***";
        lblNotificationPosition.Size = new Size(0, 35);
        lblNotificationPosition.TabIndex = 67;
        lblNotificationPosition.Text = "Notification Position";
        lblNotificationPosition.TextAlign = ContentAlignment.BottomLeft;
        lblNotificationPosition.WidgetLabelFontSize = 15F;
        //
        // pnlNotificationPositionHolder
        //
        pnlNotificationPositionHolder.Controls.Add(dropToastPosition);
        pnlNotificationPositionHolder.Dock = DockStyle.Right;
        pnlNotificationPositionHolder.Location = new Point(-166, 0);
        pnlNotificationPositionHolder.Name = "pnlNotificationPositionHolder";
        pnlNotificationPositionHolder.Padding = new Padding(30, 17, 0, 17);
        pnlNotificationPositionHolder.Size = new Size(180, 69);
        pnlNotificationPositionHolder.TabIndex = 83;
        //
        // dropToastPosition
        //
        dropToastPosition.AllowEmptyDropDownOpen = false;
        dropToastPosition.AllowSingleItemDrop = true;
        dropToastPosition.BorderStyle = swBorderStyle.Line;
        dropToastPosition.DisplayMember = null;
        dropToastPosition.Dock = DockStyle.Fill;
        dropToastPosition.DropDownOpen = false;
        dropToastPosition.FlatStyle = FlatStyle.Flat;
        dropToastPosition.ForeColor = Color.Gainsboro;
        dropToastPosition.HasSubItems = false;
        dropToastPosition.HighlightSelectedItem = true;
        dropToastPosition.IsError = false;
        dropToastPosition.IsSelected = false;
        dropToastPosition.Location = new Point(30, 17);
        dropToastPosition.Margin = new Padding(0);
        dropToastPosition.Name = "dropToastPosition";
        dropToastPosition.Renderer = null;
        dropToastPosition.SelectedItem = null;
        dropToastPosition.Size = new Size(150, 35);
        dropToastPosition.StyleOption = ThemeStyleOption.StyleOptionOne;
        dropToastPosition.TabIndex = 71;
        dropToastPosition.TextAlign = ContentAlignment.MiddleLeft;
        dropToastPosition.UseVisualStyleBackColor = false;
        dropToastPosition.SelectedItemChanged += new EventHandler(this.control_ValueChanged);

        //
        // pnlMaxNotificationCount
        //
        pnlMaxNotificationCount.Controls.Add(lblMaxNotificationCountDescription);
        pnlMaxNotificationCount.Controls.Add(lblMaxNotificationCount);
        pnlMaxNotificationCount.Controls.Add(pnlMaxNotificationCountHolder);
        pnlMaxNotificationCount.Dock = DockStyle.Top;
        pnlMaxNotificationCount.Location = new Point(15, 0);
        pnlMaxNotificationCount.Margin = new Padding(4, 3, 4, 3);
        pnlMaxNotificationCount.Name = "pnlMaxNotificationCount";
        pnlMaxNotificationCount.Padding = new Padding(0, 0, 0, 1);
        pnlMaxNotificationCount.Size = new Size(14, 70);
        pnlMaxNotificationCount.TabIndex = 75;
        pnlMaxNotificationCount.Paint += new PaintEventHandler(this.pnl_Paint);
        //
        // lblMaxNotificationCountDescription
        //
        lblMaxNotificationCountDescription.Dock = DockStyle.Fill;
        lblMaxNotificationCountDescription.FontWeighting = swLabel.FontWeight.Default;
        lblMaxNotificationCountDescription.HideInPrivacyMode = false;
        lblMaxNotificationCountDescription.LabelType = swLabel.Type.SubText;
        lblMaxNotificationCountDescription.Location = new Point(0, 32);
        lblMaxNotificationCountDescription.Margin = new Padding(4, 0, 4, 0);
        lblMaxNotificationCountDescription.Name = "lblMaxNotificationCountDescription";
        lblMaxNotificationCountDescription.Padding = new Padding(3, 0, 0, 0);
        lblMaxNotificationCountDescription.PrivacyModeReplacementText = "***";
        lblMaxNotificationCountDescription.Size = new Size(0, 37);
        lblMaxNotificationCountDescription.TabIndex = 69;
        lblMaxNotificationCountDescription.Text = "Set the maximum number of notifications that can show on screen\r\nOther notificat" +
    "ions will be queued\r\n\r\n\r\n";
        lblMaxNotificationCountDescription.WidgetLabelFontSize = 15F;
        //
        // lblMaxNotificationCount
        //
        lblMaxNotificationCount.Dock = DockStyle.Top;
        lblMaxNotificationCount.FontWeighting = swLabel.FontWeight.Semibold;
        lblMaxNotificationCount.HideInPrivacyMode = false;
        lblMaxNotificationCount.LabelType = swLabel.Type.PlainText;
        lblMaxNotificationCount.Location = new Point(0, 0);
        lblMaxNotificationCount.Margin = new Padding(4, 0, 4, 0);
        lblMaxNotificationCount.Name = "lblMaxNotificationCount";
        lblMaxNotificationCount.Padding = new Padding(2, 0, 0, 0);
        lblMaxNotificationCount.PrivacyModeReplacementText = "***";
        lblMaxNotificationCount.Size = new Size(0, 32);
        lblMaxNotificationCount.TabIndex = 67;
        lblMaxNotificationCount.Text = "Max Notification Count";
        lblMaxNotificationCount.TextAlign = ContentAlignment.BottomLeft;
        lblMaxNotificationCount.WidgetLabelFontSize = 15F;
        //
        // pnlMaxNotificationCountHolder
        //
        pnlMaxNotificationCountHolder.Controls.Add(numFillCount);
        pnlMaxNotificationCountHolder.Dock = DockStyle.Right;
        pnlMaxNotificationCountHolder.Location = new Point(-166, 0);
        pnlMaxNotificationCountHolder.Name = "pnlMaxNotificationCountHolder";
        pnlMaxNotificationCountHolder.Padding = new Padding(30, 17, 0, 17);
        pnlMaxNotificationCountHolder.Size = new Size(180, 69);
        pnlMaxNotificationCountHolder.TabIndex = 83;
        //
        // numFillCount
        //
        numFillCount.AllowNegativeValues = false;
        numFillCount.AllowZeroValue = false;
        numFillCount.BackColor = Color.FromArgb(210, 40, 210);
        numFillCount.BorderStyle = swBorderStyle.Line;
        numFillCount.ButtonStyleOption = ThemeStyleOption.StyleOptionTwo;
        numFillCount.CurrencyFont = new Font("Segoe UI", 9f);
        numFillCount.Dock = DockStyle.Fill;
        numFillCount.HideOnMouseClickOffControl = false;
        numFillCount.HighlightCurrency = false;
        numFillCount.HighlightOnFocus = false;
        numFillCount.IncrementDecrementWidth = 20;
        numFillCount.IncrementSize = 1.0M;
        numFillCount.IsApproxomateValue = false;
        numFillCount.IsDefaultQuantityUnit = false;
        numFillCount.IsEditData = false;
        numFillCount.Location = new Point(30, 17);
        numFillCount.Margin = new Padding(4, 3, 4, 3);
        numFillCount.MaximumValue = 5M;
        numFillCount.MinimumValue = 1M;
        numFillCount.Name = "numFillCount";
        numFillCount.PaddingFillColour = Color.FromArgb(210, 40, 210);
        numFillCount.PricingWidgetSelectAndExecuteSettings = PricingWidgetSelectAndExecuteSettings.AlwaysHide;

        numFillCount.SelectedCurrency = null;
        numFillCount.SetMinQuantityOnValidationFailed = false;
        numFillCount.ShowAcceptButton = false;
        numFillCount.ShowIncrementButtons = true;
        numFillCount.Size = new Size(150, 35);
    }
}
