/*
 * Shows a scrolling security summary of six rows: Sandwich account, password required, password
 * last changed, failed logins, pending OS updates and firewall. Each row is a panel holding a
 * title label, a description label and a right-docked value label. The constructor subscribes to
 * theme changes and to the shared SecurityNanny's data updates, and Dispose removes those
 * subscriptions. Each data update is marshalled to the UI thread and runs UpdateInfo, which copies
 * the nanny's current Snapshot into the value labels. It then invalidates the title labels, so
 * OnLabelsPaint redraws them and adds a status dot to any tagged metric whose status is above
 * Good.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Engine.Nannies;
using HtmlAgilityPack;
using System.ComponentModel.DataAnnotations;
using Sandwich.Theming;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using Sandwich.CustomControls;
using Sandwich.ServiceProviders;

namespace Sandwich.Forms.TaskManager.Security
{
    public class ucSecurity : UserControl
    {
        // Services
        private ILogger _logger = WinFormsServiceProvider.Logger;
        /// <summary>
        /// Shared nanny instance. Both UpdateInfo and OnLabelsPaint read its Snapshot on every
        /// call, not the event argument.
        /// </summary>
        private SecurityNanny _securityNanny = WinFormsServiceProvider.SecurityNanny;

        // Misc
        private bool _isToolTipNeeded = false;
        private ToolTip _toolTip = new ToolTip();

        #region START *-*-*-* BOILERPLATE **-*-*-*

        /// <summary>
        /// InitializeComponent must run first, because SetTheme and the update handlers touch the
        /// designer-created panels and labels.
        /// </summary>
        public ucSecurity()
        {
            InitializeComponent();

            // =======================================================================================
            // =================== S U B S C R I B E ==================================================
            // =======================================================================================

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            // Dispose passes these same handler methods with UnSubscribe, so any handler added
            // here needs a matching removal there.
            _securityNanny.SubscribeToDataUpdated(SWSubscribeType.Subscribe, _securityNanny_DataUpdated);
            _securityNanny.SubscribeToStatusChanged(SWSubscribeType.Subscribe, _securityNanny_StatusChanged);

            SetTheme();
        }

        /// <summary>
        /// Removes the subscriptions before the base dispose. ThemeChanged is reached through the
        /// ThemeColors type rather than an instance, so it outlives this control and would
        /// otherwise keep calling into disposed controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // =======================================================================================
            // =================== U N S U B S C R I B E ============================================
            // =======================================================================================

            ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            _securityNanny.SubscribeToDataUpdated(SWSubscribeType.UnSubscribe, _securityNanny_DataUpdated);
            _securityNanny.SubscribeToStatusChanged(SWSubscribeType.UnSubscribe, _securityNanny_StatusChanged);

            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The status handler exists only to match the subscription signature and finishes at once.
        /// </summary>
        private async Task _securityNanny_StatusChanged(StatusChangedDTO<NannyStatus> e)
        {
            // Nothing to do here, but required for subscribing
        }

        /// <summary>
        /// Updates can arrive off the UI thread, so Invoke runs UpdateInfo on the control's thread.
        /// Because the async lambda is cast to Action, Invoke returns at the lambda's first await
        /// rather than when UpdateInfo completes.
        /// </summary>
        private async Task _securityNanny_DataUpdated(SecuritySnapshot e)
        {
            if (InvokeRequired) {
                this.Invoke((Action)(async () => await UpdateInfo()));
            }
            else {
                await UpdateInfo();
            }
        }

        #region "Control/Behaviour Events"

        /// <summary>
        /// An async void handler must catch everything itself. A failure while logging is swallowed
        /// so that it cannot escape onto the UI thread.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try {
                await SetTheme();
            }
            catch (Exception ex) {
                try {
                    await _logger.Error(ex, nameof(ThemeColors_ThemeChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// panel1 has a padding of 1 and panel2 fills it, so panel1's colour shows only as a
        /// one-pixel frame around the scrolling content.
        /// </summary>
        private async Task SetTheme()
        {
            try {
                BackColor = ThemeColors.FRM_BackColor_DMA;
                pnlHeader.BackColor = ThemeColors.WFL_TabColor;
                panel1.BackColor = ThemeColors.FTR_SeparatorLineColor;
                panel2.BackColor = ThemeColors.DGV_BackColor;
            }
            catch (Exception ex) {
                await _logger.Error(ex, nameof(SetTheme));
            }
        }

        #endregion

        #region UI controls and rendering

        /// <summary>
        /// The underline's gradient spans the panel's width. Invalidating the whole panel makes it
        /// repaint in full on resize, instead of only the newly exposed strip, which would leave a
        /// stale underline.
        /// </summary>
        private async void pnl_Resize(object sender, EventArgs e)
        {
            try {
                ((Panel)sender).Invalidate();
            }
            catch (Exception ex) {
                try {
                    await _logger.Error(ex, nameof(pnl_Resize));
                }
                catch (Exception) { }
            }
        }

        private async void pnl_Paint(object sender, PaintEventArgs e)
        {
            try {
                var panel = sender as Panel;
                if (panel == null) return;

                var g = e.Graphics;
                // The rectangle starts on the panel's last pixel row and runs past the bottom
                // edge, so only a one-pixel line is visible. For example, a panel 857 wide and 70
                // high with padding (0,0,20,1) gives x=0, y=69, width 837, and only row 69 is
                // drawn.
                Rectangle rect = new Rectangle(panel.Padding.Left, panel.Height - 1, panel.Width - (panel.Padding.Left + panel.Padding.Right), panel.Height - 1);
                // The line fades from the theme's underline colour on the left into the panel's
                // own background on the right.
                using (LinearGradientBrush gradient = new LinearGradientBrush(new Point(rect.Left, rect.Bottom), new Point(rect.Right, rect.Bottom), ThemeColors.TXT_UnderlineColor, panel.BackColor)) {
                    g.FillRectangle(gradient, rect);
                }
            }
            catch (Exception ex) {
                try {
                    await _logger.Error_UI(ex, nameof(pnl_Paint));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// These tags are what OnLabelsPaint uses to pick a metric for each label. lblAccount and
        /// lblPasswordLastChanged get no tag, so they are always treated as Good and never get a
        /// dot.
        /// </summary>
        private async void ucSecurity_Load(object sender, EventArgs e)
        {
            try {
                lblFailedLogins.Tag = SecurityMetricsWithLights.FailedLogins;
                lblFirewall.Tag = SecurityMetricsWithLights.FirewallEnabled;
                lblPendingUpdates.Tag = SecurityMetricsWithLights.OSUpdatesPending;
                lblChangePassword.Tag = SecurityMetricsWithLights.PasswordRequired;

                // UpdateInfo catches its own exceptions, so leaving its task unawaited here does
                // not lose errors.
                UpdateInfo();
            }
            catch (Exception ex) {
                try {
                    await _logger.Error(ex, nameof(ucSecurity_Load));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// A null Metric means the nanny has no value yet, so "Loading..." is shown in its place.
        /// The account name is assigned directly with no such fallback.
        /// </summary>
        private async Task UpdateInfo()
        {
            try {
                lblAccountRight.Text = _securityNanny.Snapshot.SandwichUserName.Metric;
                // The metric is a nullable bool and is only read through Value after the null
                // check.
                lblChangePasswordRight.Text = _securityNanny.Snapshot.IsPasswordRequired.Metric is null ? "Loading..." : (_securityNanny.Snapshot.IsPasswordRequired.Metric.Value ? "Yes" : "No");
                // Invalidating the title label makes OnLabelsPaint redraw its status dot for the
                // new snapshot.
                lblChangePassword.Invalidate();
                lblPasswordLastChangedRight.Text = _securityNanny.Snapshot.PasswordLastChanged.Metric is null ? "Loading..." : _securityNanny.Snapshot.PasswordLastChanged.Metric.ToString();

                // Failed logins use a different rule: when no value exists, the whole row is
                // hidden rather than showing "Loading...".
                if (_securityNanny.Snapshot.FailedLogins.Metric != null) {
                    pnlFailedLoginAttempts.Visible = true;
                    lblFailedLoginsRight.Text = _securityNanny.Snapshot.FailedLogins.Metric.ToString();
                    lblFailedLogins.Invalidate();
                }
                else {
                    pnlFailedLoginAttempts.Visible = false;
                }

                lblPendingUpdatesRight.Text = _securityNanny.Snapshot.PendingUpdates.Metric is null ? "Loading..." : _securityNanny.Snapshot.PendingUpdates.Metric.ToString();
                lblPendingUpdates.Invalidate();
                lblFirewallRight.Text = _securityNanny.Snapshot.IsFirewalleEnabled.Metric is null ? "Loading..." : _securityNanny.Snapshot.IsFirewalleEnabled.Metric.Value ? "Enabled" : "Off";
                lblFirewall.Invalidate();
            }
            catch (Exception ex) {
                await _logger.Error(ex, nameof(UpdateInfo));
            }
        }

        /// <summary>
        /// Tag values that link a title label to the snapshot metric whose Status colours its dot.
        /// </summary>
        private enum SecurityMetricsWithLights
        {
            PasswordRequired,
            FirewallEnabled,
            OSUpdatesPending,
            FailedLogins,
        }

        /// <summary>
        /// A null status makes the lifted comparison false, so nothing is drawn. Warning uses the
        /// Unstable colour, and any other level above Good uses the Offline colour.
        /// </summary>
        private async Task PaintLabelLight(Label label, NannyStatusLevel? status)
        {
            try {
                if (status > NannyStatusLevel.Good) {
                    using (Graphics g = label.CreateGraphics()) {
                        using (Brush br = new SolidBrush(status == NannyStatusLevel.Warning ? ThemeColors.OM_Unstable : ThemeColors.OM_Offline)) {
                            g.SmoothingMode = SmoothingMode.HighQuality;

                            g.FillEllipse(br, label.Right, label.Bottom, 12, 12);
                            g.SmoothingMode = SmoothingMode.Default;
                        }
                    }
                }
            }
            catch (Exception ex) {
                await _logger.Error(ex, nameof(PaintLabelLight));
            }
        }

        /// <summary>
        /// This handler is also attached to panel2's Paint event. There the sender is a Panel, so
        /// the type test fails and nothing is drawn.
        /// </summary>
        private async void OnLabelsPaint(object sender, PaintEventArgs e)
        {
            try {
                NannyStatusLevel labelStatus;

                if (sender is swLabel label) {
                    // A label with no enum tag, or a metric whose Status is null, falls back to
                    // Good, which means no dot.
                    labelStatus = label.Tag is SecurityMetricsWithLights securityMetric ? securityMetric switch {
                        SecurityMetricsWithLights.PasswordRequired => _securityNanny.Snapshot.IsPasswordRequired.Status.GetValueOrDefault(NannyStatusLevel.Good),
                        SecurityMetricsWithLights.FirewallEnabled => _securityNanny.Snapshot.IsFirewalleEnabled.Status.GetValueOrDefault(NannyStatusLevel.Good),
                        SecurityMetricsWithLights.OSUpdatesPending => _securityNanny.Snapshot.PendingUpdates.Status.GetValueOrDefault(NannyStatusLevel.Good),
                        SecurityMetricsWithLights.FailedLogins => _securityNanny.Snapshot.FailedLogins.Status.GetValueOrDefault(NannyStatusLevel.Good),
                        _ => NannyStatusLevel.Good,
                    } : NannyStatusLevel.Good;

                    if (labelStatus > NannyStatusLevel.Good) {
                        using (Brush statusBrush = new SolidBrush(labelStatus.GetStatusColor())) {
                            // Get the font and text for the label
                            var font = label.Font;
                            var text = label.Text;

                            // Calculate the position for the colored dot
                            var padding = 3;  // Space between the text and the dot
                            // The text is measured so that the dot can sit just past the end of
                            // the label's text.
                            var textSize = TextRenderer.MeasureText(text, font);
                            var squareSize = new SizeF(10, 10);

                            // Draw the dot at the end of the text
                            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                            // For a label at Left 0 and Bottom 35 whose text measures 150×20, the
                            // dot's top-left corner lands at (153, 18) and it is 10×10 pixels.
                            e.Graphics.FillEllipse(statusBrush, label.Left + textSize.Width + padding, label.Bottom - textSize.Height + 3f, squareSize.Width, squareSize.Height);
                            e.Graphics.SmoothingMode = SmoothingMode.Default;
                        }
                    }
                }
            }
            catch (Exception ex) {
                try {
                    await _logger.Error(ex, nameof(OnLabelsPaint));
                }
                catch (Exception) { }
            }
        }

        #endregion END -*-*- UI controls and rendering -*-*- 

        #endregion END -*-*-*-* BOILERPLATE *-*-*-*-

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            pnlHeader = new Panel();
            swLabel1 = new swLabel();
            panel1 = new Panel();
            panel2 = new Panel();
            pnlFirewallEnabled = new Panel();
            lblFirewallDescription = new swLabel();
            lblFirewall = new swLabel();
            lblFirewallRight = new swLabel();
            pnlPendingOSUpdates = new Panel();
            lblPendingUpdatesDescription = new swLabel();
            lblPendingUpdates = new swLabel();
            lblPendingUpdatesRight = new swLabel();
            pnlFailedLoginAttempts = new Panel();
            lblFailedLoginsDescription = new swLabel();
            lblFailedLogins = new swLabel();
            lblFailedLoginsRight = new swLabel();
            pnlPasswordLastChanged = new Panel();
            lblPasswordLastChangedDescription = new swLabel();
            lblPasswordLastChanged = new swLabel();
            lblPasswordLastChangedRight = new swLabel();
            pnlPasswordRequired = new Panel();
            lblChangePasswordDescription = new swLabel();
            lblChangePassword = new swLabel();
            lblChangePasswordRight = new swLabel();
            pnlAccount = new Panel();
            lblAccountDescription = new swLabel();
            lblAccount = new swLabel();
            lblAccountRight = new swLabel();
            pnlHeader.SuspendLayout();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            pnlFirewallEnabled.SuspendLayout();
            pnlPendingOSUpdates.SuspendLayout();
            pnlFailedLoginAttempts.SuspendLayout();
            pnlPasswordLastChanged.SuspendLayout();
            pnlPasswordRequired.SuspendLayout();
            pnlAccount.SuspendLayout();
            SuspendLayout();
            // 
            // pnlHeader
            // 
            pnlHeader.Controls.Add(swLabel1);
            pnlHeader.Dock = DockStyle.Top;
            pnlHeader.Location = new Point(4, 4);
            pnlHeader.Name = "pnlHeader";
            pnlHeader.Size = new Size(889, 20);
            pnlHeader.TabIndex = 0;
            // 
            // swLabel1
            // 
            swLabel1.Dock = DockStyle.Fill;
            swLabel1.FontWeighting = swLabel.FontWeight.Default;
            swLabel1.HideInPrivacyMode = false;
            swLabel1.LabelType = swLabel.Type.PlainText;
            swLabel1.Location = new Point(0, 0);
            swLabel1.Name = "swLabel1";
            swLabel1.PrivacyModeReplacementText = "***";
            swLabel1.Size = new Size(889, 20);
            swLabel1.TabIndex = 0;
            swLabel1.Text = "Security";
            swLabel1.TextAlign = ContentAlignment.MiddleCenter;
            swLabel1.WidgetLabelFontSize = 15F;
            // 
            // panel1
            // 
            panel1.Controls.Add(panel2);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(4, 24);
            panel1.Name = "panel1";
            panel1.Padding = new Padding(1);
            panel1.Size = new Size(889, 704);
            panel1.TabIndex = 1;
            // 
            // panel2
            // 
            panel2.AutoScroll = true;
            panel2.Controls.Add(pnlFirewallEnabled);
            panel2.Controls.Add(pnlPendingOSUpdates);
            panel2.Controls.Add(pnlFailedLoginAttempts);
            panel2.Controls.Add(pnlPasswordLastChanged);
            panel2.Controls.Add(pnlPasswordRequired);
            panel2.Controls.Add(pnlAccount);
            panel2.Dock = DockStyle.Fill;
            panel2.Location = new Point(1, 1);
            panel2.Name = "panel2";
            panel2.Padding = new Padding(15, 0, 15, 0);
            panel2.Size = new Size(887, 702);
            panel2.TabIndex = 0;
            panel2.Paint += OnLabelsPaint;
            // 
            // pnlFirewallEnabled
            // 
            pnlFirewallEnabled.Controls.Add(lblFirewallDescription);
            pnlFirewallEnabled.Controls.Add(lblFirewall);
            pnlFirewallEnabled.Controls.Add(lblFirewallRight);
            pnlFirewallEnabled.Dock = DockStyle.Top;
            pnlFirewallEnabled.Location = new Point(15, 350);
            pnlFirewallEnabled.Name = "pnlFirewallEnabled";
            pnlFirewallEnabled.Padding = new Padding(0, 0, 20, 1);
            pnlFirewallEnabled.Size = new Size(857, 70);
            pnlFirewallEnabled.TabIndex = 6;
            pnlFirewallEnabled.Paint += pnl_Paint;
            pnlFirewallEnabled.Resize += pnl_Resize;
            // 
            // lblFirewallDescription
            // 
            lblFirewallDescription.Dock = DockStyle.Fill;
            lblFirewallDescription.FontWeighting = swLabel.FontWeight.Default;
            lblFirewallDescription.HideInPrivacyMode = false;
            lblFirewallDescription.LabelType = swLabel.Type.SubText;
            lblFirewallDescription.Location = new Point(0, 35);
            lblFirewallDescription.Margin = new Padding(4, 0, 4, 0);
            lblFirewallDescription.Name = "lblFirewallDescription";
            lblFirewallDescription.Padding = new Padding(3, 0, 0, 0);
            lblFirewallDescription.PrivacyModeReplacementText = "***";
            lblFirewallDescription.Size = new Size(667, 34);
            lblFirewallDescription.TabIndex = 70;
            lblFirewallDescription.Text = "A firewall should be enabled at all times to prevent\r\nunauthorized access to your computer";
            lblFirewallDescription.WidgetLabelFontSize = 15F;
            // 
            // lblFirewall
            // 
            lblFirewall.Dock = DockStyle.Top;
            lblFirewall.FontWeighting = swLabel.FontWeight.Semibold;
            lblFirewall.HideInPrivacyMode = false;
            lblFirewall.LabelType = swLabel.Type.PlainText;
            lblFirewall.Location = new Point(0, 0);
            lblFirewall.Margin = new Padding(4, 0, 4, 0);
            lblFirewall.Name = "lblFirewall";
            lblFirewall.Padding = new Padding(2, 0, 0, 0);
            lblFirewall.PrivacyModeReplacementText = "***";
            lblFirewall.Size = new Size(667, 35);
            lblFirewall.TabIndex = 69;
            lblFirewall.Text = "Firewall Enabled";
            lblFirewall.TextAlign = ContentAlignment.BottomLeft;
            lblFirewall.WidgetLabelFontSize = 15F;
            lblFirewall.Paint += OnLabelsPaint;
            // 
            // lblFirewallRight
            // 
            lblFirewallRight.Dock = DockStyle.Right;
            lblFirewallRight.FontWeighting = swLabel.FontWeight.Semibold;
            lblFirewallRight.HideInPrivacyMode = false;
            lblFirewallRight.LabelType = swLabel.Type.PlainText;
            lblFirewallRight.Location = new Point(667, 0);
            lblFirewallRight.Margin = new Padding(4, 0, 4, 0);
            lblFirewallRight.Name = "lblFirewallRight";
            lblFirewallRight.Padding = new Padding(0, 0, 10, 0);
            lblFirewallRight.PrivacyModeReplacementText = "***";
            lblFirewallRight.Size = new Size(170, 69);
            lblFirewallRight.TabIndex = 74;
            lblFirewallRight.Text = "-";
            lblFirewallRight.TextAlign = ContentAlignment.MiddleRight;
            lblFirewallRight.WidgetLabelFontSize = 15F;
            // 
            // pnlPendingOSUpdates
            // 
            pnlPendingOSUpdates.Controls.Add(lblPendingUpdatesDescription);
            pnlPendingOSUpdates.Controls.Add(lblPendingUpdates);
            pnlPendingOSUpdates.Controls.Add(lblPendingUpdatesRight);
            pnlPendingOSUpdates.Dock = DockStyle.Top;
            pnlPendingOSUpdates.Location = new Point(15, 280);
            pnlPendingOSUpdates.Name = "pnlPendingOSUpdates";
            pnlPendingOSUpdates.Padding = new Padding(0, 0, 20, 1);
            pnlPendingOSUpdates.Size = new Size(857, 70);
            pnlPendingOSUpdates.TabIndex = 5;
            pnlPendingOSUpdates.Paint += pnl_Paint;
            pnlPendingOSUpdates.Resize += pnl_Resize;
            // 
            // lblPendingUpdatesDescription
            // 
            lblPendingUpdatesDescription.Dock = DockStyle.Fill;
            lblPendingUpdatesDescription.FontWeighting = swLabel.FontWeight.Default;
            lblPendingUpdatesDescription.HideInPrivacyMode = false;
            lblPendingUpdatesDescription.LabelType = swLabel.Type.SubText;
            lblPendingUpdatesDescription.Location = new Point(0, 35);
            lblPendingUpdatesDescription.Margin = new Padding(4, 0, 4, 0);
            lblPendingUpdatesDescription.Name = "lblPendingUpdatesDescription";
            lblPendingUpdatesDescription.Padding = new Padding(3, 0, 0, 0);
            lblPendingUpdatesDescription.PrivacyModeReplacementText = "***";
            lblPendingUpdatesDescription.Size = new Size(667, 34);
            lblPendingUpdatesDescription.TabIndex = 70;
            lblPendingUpdatesDescription.Text = "Some outstanding OS updates may impact the security of the app. \r\nThe number shown indicates how many updates are listed as 'critical' or 'security'";
            lblPendingUpdatesDescription.WidgetLabelFontSize = 15F;
            // 
            // lblPendingUpdates
            // 
            lblPendingUpdates.Dock = DockStyle.Top;
            lblPendingUpdates.FontWeighting = swLabel.FontWeight.Semibold;
            lblPendingUpdates.HideInPrivacyMode = false;
            lblPendingUpdates.LabelType = swLabel.Type.PlainText;
            lblPendingUpdates.Location = new Point(0, 0);
            lblPendingUpdates.Margin = new Padding(4, 0, 4, 0);
            lblPendingUpdates.Name = "lblPendingUpdates";
            lblPendingUpdates.Padding = new Padding(2, 0, 0, 0);
            lblPendingUpdates.PrivacyModeReplacementText = "***";
            lblPendingUpdates.Size = new Size(667, 35);
            lblPendingUpdates.TabIndex = 69;
            lblPendingUpdates.Text = "Pending Critical OS Updates";
            lblPendingUpdates.TextAlign = ContentAlignment.BottomLeft;
            lblPendingUpdates.WidgetLabelFontSize = 15F;
            lblPendingUpdates.Paint += OnLabelsPaint;
            // 
            // lblPendingUpdatesRight
            // 
            lblPendingUpdatesRight.Dock = DockStyle.Right;
            lblPendingUpdatesRight.FontWeighting = swLabel.FontWeight.Semibold;
            lblPendingUpdatesRight.HideInPrivacyMode = false;
            lblPendingUpdatesRight.LabelType = swLabel.Type.PlainText;
            lblPendingUpdatesRight.Location = new Point(667, 0);
            lblPendingUpdatesRight.Margin = new Padding(4, 0, 4, 0);
            lblPendingUpdatesRight.Name = "lblPendingUpdatesRight";
            lblPendingUpdatesRight.Padding = new Padding(0, 0, 10, 0);
            lblPendingUpdatesRight.PrivacyModeReplacementText = "***";
            lblPendingUpdatesRight.Size = new Size(170, 69);
            lblPendingUpdatesRight.TabIndex = 74;
            lblPendingUpdatesRight.Text = "-";
            lblPendingUpdatesRight.TextAlign = ContentAlignment.MiddleRight;
            lblPendingUpdatesRight.WidgetLabelFontSize = 15F;
            // 
            // pnlFailedLoginAttempts
            // 
            pnlFailedLoginAttempts.Controls.Add(lblFailedLoginsDescription);
            pnlFailedLoginAttempts.Controls.Add(lblFailedLogins);
            pnlFailedLoginAttempts.Controls.Add(lblFailedLoginsRight);
            pnlFailedLoginAttempts.Dock = DockStyle.Top;
            pnlFailedLoginAttempts.Location = new Point(15, 210);
            pnlFailedLoginAttempts.Name = "pnlFailedLoginAttempts";
            pnlFailedLoginAttempts.Padding = new Padding(0, 0, 20, 1);
            pnlFailedLoginAttempts.Size = new Size(857, 70);
            pnlFailedLoginAttempts.TabIndex = 4;
            pnlFailedLoginAttempts.Paint += pnl_Paint;
            pnlFailedLoginAttempts.Resize += pnl_Resize;
            // 
            // lblFailedLoginsDescription
            // 
            lblFailedLoginsDescription.Dock = DockStyle.Fill;
            lblFailedLoginsDescription.FontWeighting = swLabel.FontWeight.Default;
            lblFailedLoginsDescription.HideInPrivacyMode = false;
            lblFailedLoginsDescription.LabelType = swLabel.Type.SubText;
            lblFailedLoginsDescription.Location = new Point(0, 35);
            lblFailedLoginsDescription.Margin = new Padding(4, 0, 4, 0);
            lblFailedLoginsDescription.Name = "lblFailedLoginsDescription";
            lblFailedLoginsDescription.Padding = new Padding(3, 0, 0, 0);
            lblFailedLoginsDescription.PrivacyModeReplacementText = "***";
            lblFailedLoginsDescription.Size = new Size(667, 34);
            lblFailedLoginsDescription.TabIndex = 74;
            lblFailedLoginsDescription.Text = "Multiple or unexpected failed login attempts could indicate \r\nsomeone is trying to access your account";
            lblFailedLoginsDescription.WidgetLabelFontSize = 15F;
            // 
            // lblFailedLogins
            // 
            lblFailedLogins.Dock = DockStyle.Top;
            lblFailedLogins.FontWeighting = swLabel.FontWeight.Semibold;
            lblFailedLogins.HideInPrivacyMode = false;
            lblFailedLogins.LabelType = swLabel.Type.PlainText;
            lblFailedLogins.Location = new Point(0, 0);
            lblFailedLogins.Margin = new Padding(4, 0, 4, 0);
            lblFailedLogins.Name = "lblFailedLogins";
            lblFailedLogins.Padding = new Padding(2, 0, 0, 0);
            lblFailedLogins.PrivacyModeReplacementText = "***";
            lblFailedLogins.Size = new Size(667, 35);
            lblFailedLogins.TabIndex = 73;
            lblFailedLogins.Text = "Windows Failed Login Attempts";
            lblFailedLogins.TextAlign = ContentAlignment.BottomLeft;
            lblFailedLogins.WidgetLabelFontSize = 15F;
            lblFailedLogins.Paint += OnLabelsPaint;
            // 
            // lblFailedLoginsRight
            // 
            lblFailedLoginsRight.Dock = DockStyle.Right;
            lblFailedLoginsRight.FontWeighting = swLabel.FontWeight.Semibold;
            lblFailedLoginsRight.HideInPrivacyMode = false;
            lblFailedLoginsRight.LabelType = swLabel.Type.PlainText;
            lblFailedLoginsRight.Location = new Point(667, 0);
            lblFailedLoginsRight.Margin = new Padding(4, 0, 4, 0);
            lblFailedLoginsRight.Name = "lblFailedLoginsRight";
            lblFailedLoginsRight.Padding = new Padding(0, 0, 10, 0);
            lblFailedLoginsRight.PrivacyModeReplacementText = "***";
            lblFailedLoginsRight.Size = new Size(170, 69);
            lblFailedLoginsRight.TabIndex = 72;
            lblFailedLoginsRight.Text = "-";
            lblFailedLoginsRight.TextAlign = ContentAlignment.MiddleRight;
            lblFailedLoginsRight.WidgetLabelFontSize = 15F;
            // 
            // pnlPasswordLastChanged
            // 
            pnlPasswordLastChanged.Controls.Add(lblPasswordLastChangedDescription);
            pnlPasswordLastChanged.Controls.Add(lblPasswordLastChanged);
            pnlPasswordLastChanged.Controls.Add(lblPasswordLastChangedRight);
            pnlPasswordLastChanged.Dock = DockStyle.Top;
            pnlPasswordLastChanged.Location = new Point(15, 140);
            pnlPasswordLastChanged.Name = "pnlPasswordLastChanged";
            pnlPasswordLastChanged.Padding = new Padding(0, 0, 20, 1);
            pnlPasswordLastChanged.Size = new Size(857, 70);
            pnlPasswordLastChanged.TabIndex = 3;
            pnlPasswordLastChanged.Paint += pnl_Paint;
            pnlPasswordLastChanged.Resize += pnl_Resize;
            // 
            // lblPasswordLastChangedDescription
            // 
            lblPasswordLastChangedDescription.Dock = DockStyle.Fill;
            lblPasswordLastChangedDescription.FontWeighting = swLabel.FontWeight.Default;
            lblPasswordLastChangedDescription.HideInPrivacyMode = false;
            lblPasswordLastChangedDescription.LabelType = swLabel.Type.SubText;
            lblPasswordLastChangedDescription.Location = new Point(0, 35);
            lblPasswordLastChangedDescription.Margin = new Padding(4, 0, 4, 0);
            lblPasswordLastChangedDescription.Name = "lblPasswordLastChangedDescription";
            lblPasswordLastChangedDescription.Padding = new Padding(3, 0, 0, 0);
            lblPasswordLastChangedDescription.PrivacyModeReplacementText = "***";
            lblPasswordLastChangedDescription.Size = new Size(667, 34);
            lblPasswordLastChangedDescription.TabIndex = 70;
            lblPasswordLastChangedDescription.Text = "It is important to change your password periodically or after a known leak";
            lblPasswordLastChangedDescription.WidgetLabelFontSize = 15F;
            // 
            // lblPasswordLastChanged
            // 
            lblPasswordLastChanged.Dock = DockStyle.Top;
            lblPasswordLastChanged.FontWeighting = swLabel.FontWeight.Semibold;
            lblPasswordLastChanged.HideInPrivacyMode = false;
            lblPasswordLastChanged.LabelType = swLabel.Type.PlainText;
            lblPasswordLastChanged.Location = new Point(0, 0);
            lblPasswordLastChanged.Margin = new Padding(4, 0, 4, 0);
            lblPasswordLastChanged.Name = "lblPasswordLastChanged";
            lblPasswordLastChanged.Padding = new Padding(2, 0, 0, 0);
            lblPasswordLastChanged.PrivacyModeReplacementText = "***";
            lblPasswordLastChanged.Size = new Size(667, 35);
            lblPasswordLastChanged.TabIndex = 69;
            lblPasswordLastChanged.Text = "Windows Password Last Changed";
            lblPasswordLastChanged.TextAlign = ContentAlignment.BottomLeft;
            lblPasswordLastChanged.WidgetLabelFontSize = 15F;
            lblPasswordLastChanged.Paint += OnLabelsPaint;
            // 
            // lblPasswordLastChangedRight
            // 
            lblPasswordLastChangedRight.Dock = DockStyle.Right;
            lblPasswordLastChangedRight.FontWeighting = swLabel.FontWeight.Semibold;
            lblPasswordLastChangedRight.HideInPrivacyMode = false;
            lblPasswordLastChangedRight.LabelType = swLabel.Type.PlainText;
            lblPasswordLastChangedRight.Location = new Point(667, 0);
            lblPasswordLastChangedRight.Margin = new Padding(4, 0, 4, 0);
            lblPasswordLastChangedRight.Name = "lblPasswordLastChangedRight";
            lblPasswordLastChangedRight.Padding = new Padding(0, 0, 10, 0);
            lblPasswordLastChangedRight.PrivacyModeReplacementText = "***";
            lblPasswordLastChangedRight.Size = new Size(170, 69);
            lblPasswordLastChangedRight.TabIndex = 74;
            lblPasswordLastChangedRight.Text = "-";
            lblPasswordLastChangedRight.TextAlign = ContentAlignment.MiddleRight;
            lblPasswordLastChangedRight.WidgetLabelFontSize = 15F;
            // 
            // pnlPasswordRequired
            // 
            pnlPasswordRequired.Controls.Add(lblChangePasswordDescription);
            pnlPasswordRequired.Controls.Add(lblChangePassword);
            pnlPasswordRequired.Controls.Add(lblChangePasswordRight);
            pnlPasswordRequired.Dock = DockStyle.Top;
            pnlPasswordRequired.Location = new Point(15, 70);
            pnlPasswordRequired.Name = "pnlPasswordRequired";
            pnlPasswordRequired.Padding = new Padding(0, 0, 20, 1);
            pnlPasswordRequired.Size = new Size(857, 70);
            pnlPasswordRequired.TabIndex = 2;
            pnlPasswordRequired.Paint += pnl_Paint;
            pnlPasswordRequired.Resize += pnl_Resize;
            // 
            // lblChangePasswordDescription
            // 
            lblChangePasswordDescription.Dock = DockStyle.Fill;
            lblChangePasswordDescription.FontWeighting = swLabel.FontWeight.Default;
            lblChangePasswordDescription.HideInPrivacyMode = false;
            lblChangePasswordDescription.LabelType = swLabel.Type.SubText;
            lblChangePasswordDescription.Location = new Point(0, 35);
            lblChangePasswordDescription.Margin = new Padding(4, 0, 4, 0);
            lblChangePasswordDescription.Name = "lblChangePasswordDescription";
            lblChangePasswordDescription.Padding = new Padding(3, 0, 0, 0);
            lblChangePasswordDescription.PrivacyModeReplacementText = "***";
            lblChangePasswordDescription.Size = new Size(667, 34);
            lblChangePasswordDescription.TabIndex = 70;
            lblChangePasswordDescription.Text = "A Windows password is strongly recommended for stronger security";
            lblChangePasswordDescription.WidgetLabelFontSize = 15F;
            // 
            // lblChangePassword
            // 
            lblChangePassword.Dock = DockStyle.Top;
            lblChangePassword.FontWeighting = swLabel.FontWeight.Semibold;
            lblChangePassword.HideInPrivacyMode = false;
            lblChangePassword.LabelType = swLabel.Type.PlainText;
            lblChangePassword.Location = new Point(0, 0);
            lblChangePassword.Margin = new Padding(4, 0, 4, 0);
            lblChangePassword.Name = "lblChangePassword";
            lblChangePassword.Padding = new Padding(2, 0, 0, 0);
            lblChangePassword.PrivacyModeReplacementText = "***";
            lblChangePassword.Size = new Size(667, 35);
            lblChangePassword.TabIndex = 69;
            lblChangePassword.Text = "Windows Password Required";
            lblChangePassword.TextAlign = ContentAlignment.BottomLeft;
            lblChangePassword.WidgetLabelFontSize = 15F;
            lblChangePassword.Paint += OnLabelsPaint;
            // 
            // lblChangePasswordRight
            // 
            lblChangePasswordRight.Dock = DockStyle.Right;
            lblChangePasswordRight.FontWeighting = swLabel.FontWeight.Semibold;
            lblChangePasswordRight.HideInPrivacyMode = false;
            lblChangePasswordRight.LabelType = swLabel.Type.PlainText;
            lblChangePasswordRight.Location = new Point(667, 0);
            lblChangePasswordRight.Margin = new Padding(4, 0, 4, 0);
            lblChangePasswordRight.Name = "lblChangePasswordRight";
            lblChangePasswordRight.Padding = new Padding(0, 0, 10, 0);
            lblChangePasswordRight.PrivacyModeReplacementText = "***";
            lblChangePasswordRight.Size = new Size(170, 69);
            lblChangePasswordRight.TabIndex = 74;
            lblChangePasswordRight.Text = "-";
            lblChangePasswordRight.TextAlign = ContentAlignment.MiddleRight;
            lblChangePasswordRight.WidgetLabelFontSize = 15F;
            // 
            // pnlAccount
            // 
            pnlAccount.Controls.Add(lblAccountDescription);
            pnlAccount.Controls.Add(lblAccount);
            pnlAccount.Controls.Add(lblAccountRight);
            pnlAccount.Dock = DockStyle.Top;
            pnlAccount.Location = new Point(15, 0);
            pnlAccount.Name = "pnlAccount";
            pnlAccount.Padding = new Padding(0, 0, 20, 1);
            pnlAccount.Size = new Size(857, 70);
            pnlAccount.TabIndex = 0;
            pnlAccount.Paint += pnl_Paint;
            pnlAccount.Resize += pnl_Resize;
            // 
            // lblAccountDescription
            // 
            lblAccountDescription.Dock = DockStyle.Fill;
            lblAccountDescription.FontWeighting = swLabel.FontWeight.Default;
            lblAccountDescription.HideInPrivacyMode = false;
            lblAccountDescription.LabelType = swLabel.Type.SubText;
            lblAccountDescription.Location = new Point(0, 35);
            lblAccountDescription.Margin = new Padding(4, 0, 4, 0);
            lblAccountDescription.Name = "lblAccountDescription";
            lblAccountDescription.Padding = new Padding(3, 0, 0, 0);
            lblAccountDescription.PrivacyModeReplacementText = "***";
            lblAccountDescription.Size = new Size(667, 34);
            lblAccountDescription.TabIndex = 72;
            lblAccountDescription.Text = "Active Sandwich user";
            lblAccountDescription.WidgetLabelFontSize = 15F;
            // 
            // lblAccount
            // 
            lblAccount.Dock = DockStyle.Top;
            lblAccount.FontWeighting = swLabel.FontWeight.Semibold;
            lblAccount.HideInPrivacyMode = false;
            lblAccount.LabelType = swLabel.Type.PlainText;
            lblAccount.Location = new Point(0, 0);
            lblAccount.Margin = new Padding(4, 0, 4, 0);
            lblAccount.Name = "lblAccount";
            lblAccount.Padding = new Padding(2, 0, 0, 0);
            lblAccount.PrivacyModeReplacementText = "***";
            lblAccount.Size = new Size(667, 35);
            lblAccount.TabIndex = 68;
            lblAccount.Text = "Sandwich Account";
            lblAccount.TextAlign = ContentAlignment.BottomLeft;
            lblAccount.WidgetLabelFontSize = 15F;
            lblAccount.Paint += OnLabelsPaint;
            // 
            // lblAccountRight
            // 
            lblAccountRight.Dock = DockStyle.Right;
            lblAccountRight.FontWeighting = swLabel.FontWeight.Semibold;
            lblAccountRight.HideInPrivacyMode = false;
            lblAccountRight.LabelType = swLabel.Type.PlainText;
            lblAccountRight.Location = new Point(667, 0);
            lblAccountRight.Margin = new Padding(4, 0, 4, 0);
            lblAccountRight.Name = "lblAccountRight";
            lblAccountRight.Padding = new Padding(0, 0, 10, 0);
            lblAccountRight.PrivacyModeReplacementText = "***";
            lblAccountRight.Size = new Size(170, 69);
            lblAccountRight.TabIndex = 71;
            lblAccountRight.Text = "-";
            lblAccountRight.TextAlign = ContentAlignment.MiddleRight;
            lblAccountRight.WidgetLabelFontSize = 15F;
            // 
            // ucSecurity
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            Controls.Add(panel1);
            Controls.Add(pnlHeader);
            Name = "ucSecurity";
            Padding = new Padding(4);
            Size = new Size(897, 732);
            Load += ucSecurity_Load;
            pnlHeader.ResumeLayout(false);
            panel1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            pnlFirewallEnabled.ResumeLayout(false);
            pnlPendingOSUpdates.ResumeLayout(false);
            pnlFailedLoginAttempts.ResumeLayout(false);
            pnlPasswordLastChanged.ResumeLayout(false);
            pnlPasswordRequired.ResumeLayout(false);
            pnlAccount.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion Windows Form Designer generated code
        /// <summary>
        /// InitializeComponent never assigns this container, so it stays null and Dispose's check
        /// skips it.
        /// </summary>
        private IContainer components;
        private Panel pnlHeader;
        private Panel panel1;
        /// <summary>
        /// Header label showing the fixed "Security" title.
        /// </summary>
        private swLabel swLabel1;
        private Panel panel2;
        private Panel pnlAccount;
        private Panel pnlWhitelistedIPs;
        private Panel pnlFirewallEnabled;
        private Panel pnlPendingOSUpdates;
        private Panel pnlFailedLoginAttempts;
        private Panel pnlPasswordLastChanged;
        private Panel pnlPasswordRequired;
        /// <summary>
        /// Title labels. The ones tagged on Load can show a status dot after their text.
        /// </summary>
        private swLabel lblAccount;
        private swLabel lblFailedLoginsRight;
        private Panel panel10;
        private Panel panel11;
        private swLabel lblAccountRight;
        private Panel pnlBTNPR;
        private swButton swButton1;
        private swLabel lblPasswordLastChanged;
        private swLabel lblChangePassword;
        private swLabel lblFirewall;
        private swLabel lblPendingUpdates;
        private swLabel lblFailedLogins;
        /// <summary>
        /// Description labels carry fixed explanatory text set at design time and are never changed
        /// in code.
        /// </summary>
        private swLabel lblFirewallDescription;
        private swLabel lblPendingUpdatesDescription;
        private swLabel lblFailedLoginsDescription;
        private swLabel lblPasswordLastChangedDescription;
        private swLabel lblChangePasswordDescription;
        private swLabel lblAccountDescription;
        /// <summary>
        /// Value labels start as "-" and are overwritten by UpdateInfo on Load and on each data
        /// update.
        /// </summary>
        private swLabel lblFirewallRight;
        private swLabel lblPendingUpdatesRight;
        private swLabel lblPasswordLastChangedRight;
        private swLabel lblChangePasswordRight;
    }
}
