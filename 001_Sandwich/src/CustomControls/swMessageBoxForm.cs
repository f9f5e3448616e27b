/*
 * A themed dialog that mimics the standard message box, filled in by one of several constructors
 * and shown by the caller, whose button clicks become the dialog result. Every constructor runs
 * InitializeComponent, then InitializeCustomItems, then fills the content, chooses an icon, sets
 * up the footer buttons and applies theme colors. The content is plain text in lblMessage, a
 * rich-text file loaded into a RichTextBox made at runtime, or a swLinkLabel built from text and
 * callbacks. SetIcon records in _picVisible whether the icon panel is shown, and SetFormSize reads
 * that flag, so the icon must be chosen before the form is sized. Each visible button carries a
 * DialogResult, and Ctrl+C copies the caption and message text to the clipboard.
 */
using Sandwich.ServiceProviders;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Sandwich.CustomControls
{
    public class swMessageBoxForm : Form
    {
        /// <summary>
        /// Set only by SetIcon and read by SetFormSize to add the icon panel's size.
        /// pnlPicBox.Visible cannot stand in for it before the form is shown, because a control
        /// reports Visible as false while its parent is hidden.
        /// </summary>
        private bool _picVisible;

        #region Constructors

        /// <summary>
        /// Shows the text with an empty caption, no icon and a single OK button.
        /// </summary>
        public swMessageBoxForm(string text)
        {
            // Must come first, because InitializeCustomItems and every later step touch controls
            // that only exist once this has run.
            this.InitializeComponent();
            this.InitializeCustomItems();

            this.lblMessage.Text = text;

            // Set the MessageBox Imitation Form properties
            this.Text = "";
            // Comes before SetFormSize so that _picVisible already reflects the icon when the
            // width and height are computed.
            SetIcon(MessageBoxIcon.None);
            this.SetButtons(MessageBoxButtons.OK);
            this.SetFormSize();
            this.SetThemeColors();
        }

        public swMessageBoxForm(string text, string caption)
        {
            this.InitializeComponent();
            this.InitializeCustomItems();

            this.lblMessage.Text = text;

            // Set the MessageBox Imitation Form properties
            this.Text = caption;
            SetIcon(MessageBoxIcon.None);
            this.SetButtons(MessageBoxButtons.OK);
            this.SetFormSize();
            this.SetThemeColors();
        }

        public swMessageBoxForm(string text, string caption, MessageBoxButtons buttons)
        {
            this.InitializeComponent();
            this.InitializeCustomItems();

            this.lblMessage.Text = text;

            // Set the MessageBox Imitation Form properties
            this.Text = caption;
            SetIcon(MessageBoxIcon.None);
            this.SetButtons(buttons);
            this.SetFormSize();
            this.SetThemeColors();
        }

        public swMessageBoxForm(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            this.InitializeComponent();
            this.InitializeCustomItems();

            this.lblMessage.Text = text;

            // Set the MessageBox Imitation Form properties
            this.Text = caption;
            SetIcon(icon);
            this.SetButtons(buttons);
            this.SetFormSize();
            this.SetThemeColors();
        }

        /// <summary>
        /// Here the label is hidden and a RichTextBox docked at the top of pnlMain holds the file's
        /// content. SetFormSize is never called; Rtxt_ContentsResized sizes the box and the form
        /// instead, and maxSize caps how large the form may grow.
        /// </summary>
        public swMessageBoxForm(string filePath, string caption, MessageBoxButtons buttons, Size maxSize)
        {
            this.InitializeComponent();
            this.InitializeCustomItems();

            this.Text = caption;
            this.MaximumSize = maxSize;

            this.lblMessage.Visible = false;

            this.SetIcon(MessageBoxIcon.None);

            var rtxt = new RichTextBox();
            rtxt.BackColor = Theming.ThemeColors.FRM_BackColor;
            rtxt.ReadOnly = true;
            rtxt.BorderStyle = BorderStyle.None;
            rtxt.Parent = this.pnlMain;
            rtxt.Dock = DockStyle.Top;
            // The top padding of 10 replaces the designer's 0, so the text does not touch the top
            // edge.
            this.pnlMain.Padding = new Padding(20, 10, 20, 0);
            // Subscribed before the content is loaded, so any resize that the load raises reaches
            // the handler.
            rtxt.ContentsResized += Rtxt_ContentsResized;
            if (File.Exists(filePath))
            {
                // LoadFile with only a path reads the file as RTF. A file that is not RTF raises
                // an exception, and this constructor does not catch it. A missing path leaves the
                // box empty.
                rtxt.LoadFile(filePath);
            }
            else
            {
                rtxt.Clear();
            }
            rtxt.ForeColor = Theming.ThemeColors.TXT_ForeColor;

            // Set the MessageBox Imitation Form properties
            this.SetButtons(buttons);
            this.SetThemeColors();
        }

        /// <summary>
        /// The label is replaced by a swLinkLabel that copies the label's padding and maximum
        /// width, so it wraps at the same 450 pixels. The form is sized from that control instead
        /// of the label.
        /// </summary>
        public swMessageBoxForm(string linkText, Action[] callBacks, string caption, MessageBoxButtons buttons,
            MessageBoxIcon icon)
        {
            this.InitializeComponent();
            this.InitializeCustomItems();

            // Set the MessageBox Imitation Form properties
            this.Text = caption;
            this.lblMessage.Visible = false;
            SetIcon(icon);

            var pb = new swLinkLabel();
            pb.Padding = new Padding(this.lblMessage.Padding.Left, this.lblMessage.Padding.Top, 
                this.lblMessage.Padding.Right, this.lblMessage.Padding.Bottom);
            pb.MaximumSize = this.lblMessage.MaximumSize;
            pb.Dock = DockStyle.Fill;
            pb.AutoSize = true;
            pb.AddTextAndLinks(linkText, callBacks);
            this.pnlMain.Controls.Add(pb);
            // Moving the control to the front makes WinForms dock it last, so its Fill takes only
            // the space left after pnlPicBox has docked to the left.
            pb.BringToFront();
            this.SetFormSize(pb);
            this.SetButtons(buttons);
            this.SetThemeColors();
        }

        #endregion

        #region Init methods

        /// <summary>
        /// Set all default settings for control properties
        /// </summary>
        private void InitializeCustomItems()
        {
            // Form Properties
            this.MaximizeBox = false;
            // Together with FixedSingle this stops resizing; the size comes only from SetFormSize
            // or the RichTextBox resize handler.
            this.MinimizeBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;

            // Label Properties
            lblMessage.MaximumSize = new Size(450, 0);

            // Button Properties
            this.btnLeft.Visible = false;
            // All three buttons start hidden, so SetButtons only has to show the ones the chosen
            // layout uses.
            this.btnMiddle.Visible = false;
            this.btnRight.Visible = false;

            // Keyboard Properties
            this.KeyPreview = true;
            // KeyPreview lets the form see Ctrl+C before the focused button does.
            this.KeyDown += SWMessageBox_KeyDown;
        }

        /// <summary>
        /// Builds the caption, a blank line and then the label text. For example, caption "Error"
        /// and message "Disk full" give "Error", an empty line, then "Disk full". When the caption
        /// is blank, only the message is copied. SuppressKeyPress stops the key from reaching the
        /// focused control.
        /// </summary>
        private void SWMessageBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.C)
            {
                // Copy Msg title and description to Clipboard
                string clipboardText = string.Empty;
                if (!string.IsNullOrWhiteSpace(this.Text))
                {
                    clipboardText += this.Text + Environment.NewLine + Environment.NewLine;
                }

                clipboardText += this.lblMessage.Text;
                Clipboard.SetText(clipboardText);

                // Suppress the original keyboard behaviour
                e.SuppressKeyPress = true;
            }
        }

        private void SetFormSize()
        {
            SetFormSize(lblMessage);
        }

        /// <summary>
        /// Worked example for the label, whose padding is 10 at the top and bottom: with a label 55
        /// high and 300 wide and an icon shown (pnlPicBox 32 by 32), formHeight = max(10+55+10,
        /// 32+40) = 75. The width is 20+300+32+20 = 372, and with the designer's 30-pixel footer
        /// the height is 30+75+30 = 135.
        /// </summary>
        private void SetFormSize(Control ctrl)
        {
            // Calculate the size of the form based on the size of the label and the icon (if visible)
            var picWidth = _picVisible ? pnlPicBox.Width : 0;
            var picHeight = _picVisible ? pnlPicBox.Height + 40 : 0;
            var formHeight = Math.Max(ctrl.Padding.Top + ctrl.Height + ctrl.Padding.Bottom, picHeight);
            var formWidth = pnlMain.Padding.Left + ctrl.Width + picWidth + pnlMain.Padding.Right;

            // Add the height of the button panel
            var height = 30 + formHeight + tpnlFooter.Height;

            // Set the size of the form
            this.Size = new Size(formWidth, height);

            // Center the form on the screen when it has no parent
            if (Parent == null)
                StartPosition = FormStartPosition.CenterScreen;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Two-button layouts hide btnLeft and collapse column 0 to a fixed width of zero, so the
        /// remaining two percent columns share the footer. ActiveControl gets the initial focus.
        /// CancelButton is the result that Esc gives. AbortRetryIgnore and YesNo set no
        /// CancelButton and hide the control box, so the user must pick a button. In
        /// AbortRetryIgnore the middle button returns Ignore and the right button returns Retry.
        /// </summary>
        private void SetButtons(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                // The lone OK button also serves as CancelButton, so Esc closes the dialog with
                // OK.
                case MessageBoxButtons.OK:
                    this.btnLeft.Visible = false;
                    this.tpnlFooter.ColumnStyles[0].SizeType = SizeType.Absolute;
                    this.tpnlFooter.ColumnStyles[0].Width = 0;
                    this.btnMiddle.Visible = false;
                    this.btnRight.Text = "OK";
                    this.btnRight.Visible = true;
                    this.btnRight.Style = Theming.ThemeStyleOption.StyleOptionTwo;
                    this.btnRight.DialogResult = DialogResult.OK;
                    this.ActiveControl = this.btnRight;
                    this.CancelButton = this.btnRight;
                    break;

                case MessageBoxButtons.OKCancel:
                    this.btnLeft.Visible = false;
                    this.tpnlFooter.ColumnStyles[0].SizeType = SizeType.Absolute;
                    this.tpnlFooter.ColumnStyles[0].Width = 0;
                    this.btnMiddle.Text = "OK";
                    this.btnMiddle.Visible = true;
                    this.btnMiddle.Style = Theming.ThemeStyleOption.StyleOptionTwo;
                    this.btnMiddle.DialogResult = DialogResult.OK;
                    this.btnRight.Text = "Cancel";
                    this.btnRight.Visible = true;
                    this.btnRight.Style = Theming.ThemeStyleOption.StyleOptionOne;
                    this.btnRight.DialogResult = DialogResult.Cancel;
                    this.ActiveControl = this.btnMiddle;
                    this.CancelButton = this.btnRight;
                    break;

                case MessageBoxButtons.AbortRetryIgnore:
                    this.btnLeft.Text = "Abort";
                    this.btnLeft.Visible = true;
                    this.btnLeft.Style = Theming.ThemeStyleOption.StyleOptionTwo;
                    this.btnLeft.DialogResult = DialogResult.Abort;
                    this.btnMiddle.Text = "Ignore";
                    this.btnMiddle.Visible = true;
                    this.btnMiddle.DialogResult = DialogResult.Ignore;
                    this.btnMiddle.Style = Theming.ThemeStyleOption.StyleOptionOne;
                    this.btnRight.Text = "Retry";
                    this.btnRight.Visible = true;
                    this.btnRight.Style = Theming.ThemeStyleOption.StyleOptionOne;
                    this.btnRight.DialogResult = DialogResult.Retry;
                    this.ActiveControl = this.btnLeft;
                    this.ControlBox = false;
                    break;

                case MessageBoxButtons.YesNoCancel:
                    this.btnLeft.Text = "Yes";
                    this.btnLeft.Visible = true;
                    this.btnLeft.Style = Theming.ThemeStyleOption.StyleOptionTwo;
                    this.btnLeft.DialogResult = DialogResult.Yes;
                    this.btnMiddle.Text = "No";
                    this.btnMiddle.Visible = true;
                    this.btnMiddle.Style = Theming.ThemeStyleOption.StyleOptionOne;
                    this.btnMiddle.DialogResult = DialogResult.No;
                    this.btnRight.Text = "Cancel";
                    this.btnRight.Visible = true;
                    this.btnRight.Style = Theming.ThemeStyleOption.StyleOptionOne;
                    this.btnRight.DialogResult = DialogResult.Cancel;
                    this.ActiveControl = this.btnLeft;
                    this.CancelButton = this.btnRight;
                    break;

                case MessageBoxButtons.YesNo:
                    this.btnLeft.Visible = false;
                    this.tpnlFooter.ColumnStyles[0].SizeType = SizeType.Absolute;
                    this.tpnlFooter.ColumnStyles[0].Width = 0;
                    this.btnMiddle.Text = "Yes";
                    this.btnMiddle.Visible = true;
                    this.btnMiddle.Style = Theming.ThemeStyleOption.StyleOptionTwo;
                    this.btnMiddle.DialogResult = DialogResult.Yes;
                    this.btnRight.Visible = true;
                    this.btnRight.Text = "No";
                    this.btnRight.Style = Theming.ThemeStyleOption.StyleOptionOne;
                    this.btnRight.DialogResult = DialogResult.No;

                    this.ActiveControl = this.btnMiddle;
                    this.ControlBox = false;
                    break;

                case MessageBoxButtons.RetryCancel:
                    this.btnLeft.Visible = false;
                    this.tpnlFooter.ColumnStyles[0].SizeType = SizeType.Absolute;
                    this.tpnlFooter.ColumnStyles[0].Width = 0;
                    this.btnMiddle.Text = "Retry";
                    this.btnMiddle.Visible = true;
                    this.btnMiddle.Style = Theming.ThemeStyleOption.StyleOptionTwo;
                    this.btnMiddle.DialogResult = DialogResult.Retry;
                    this.btnRight.Visible = true;
                    this.btnRight.Text = "Cancel";
                    this.btnRight.Style = Theming.ThemeStyleOption.StyleOptionOne;
                    this.btnRight.DialogResult = DialogResult.Cancel;
                    this.ActiveControl = this.btnMiddle;
                    this.CancelButton = this.btnRight;
                    break;

                // Behaves as a constant case for CancelTryContinue. Here Cancel sits on the left
                // and is both the focused button and the Esc result.
                case var cancelTryContinue when cancelTryContinue == MessageBoxButtons.CancelTryContinue:
                    this.btnLeft.Text = "Cancel";
                    this.btnLeft.Visible = true;
                    this.btnLeft.Style = Theming.ThemeStyleOption.StyleOptionTwo;
                    this.btnLeft.DialogResult = DialogResult.Cancel;
                    this.btnMiddle.Text = "Try Again";
                    this.btnMiddle.Visible = true;
                    this.btnMiddle.Style = Theming.ThemeStyleOption.StyleOptionOne;
                    this.btnMiddle.DialogResult = DialogResult.TryAgain;
                    this.btnRight.Text = "Continue";
                    this.btnRight.Visible = true;
                    this.btnRight.Style = Theming.ThemeStyleOption.StyleOptionOne;
                    this.btnRight.DialogResult = DialogResult.Continue;
                    this.ActiveControl = this.btnLeft;
                    this.CancelButton = this.btnLeft;
                    break;
            }
        }

        /// <summary>
        /// MessageBoxIcon's aliases share values with these members (Hand and Stop equal Error,
        /// Exclamation equals Warning, Asterisk equals Information), so they reach the same cases.
        /// None and any other value hide the icon panel and clear the image.
        /// </summary>
        private void SetIcon(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error:
                    this.pnlPicBox.Visible = true;
                    this._picVisible = true;
                    this.picBoxIcon.Image = Properties.Resources.Close32x32;
                    break;
                case MessageBoxIcon.Question:
                    this.pnlPicBox.Visible = true;
                    this._picVisible = true;
                    this.picBoxIcon.Image = Properties.Resources.Question32x32;
                    break;
                case MessageBoxIcon.Warning:
                    this.pnlPicBox.Visible = true;
                    this._picVisible = true;
                    this.picBoxIcon.Image = Properties.Resources.Warn32x32;
                    break;
                case MessageBoxIcon.Information:
                    this.pnlPicBox.Visible = true;
                    this._picVisible = true;
                    this.picBoxIcon.Image = Properties.Resources.Info32x32;
                    break;
                default:
                    this.pnlPicBox.Visible = false;
                    this._picVisible = false;
                    this.picBoxIcon.Image = null;
                    break;
            }
        }

        /// <summary>
        /// Runs last in every constructor so it sees every control already added. The RichTextBox
        /// in the file variant takes its colors in its own constructor.
        /// </summary>
        private void SetThemeColors()
        {
            this.BackColor = Theming.ThemeColors.FRM_BackColor;
            this.tpnlFooter.BackColor = Theming.ThemeColors.WhiteSmoke;
            this.lblMessage.ForeColor = Theming.ThemeColors.PlainTextGray;
            Theming.ThemeIcons.SetColours(this.Controls, false);
        }

        #endregion        

        /// <summary>
        /// Makes the box exactly as tall as its content, then sets the form to that height plus the
        /// footer plus 50, at a fixed width of 500, both limited by the MaximumSize given in the
        /// constructor. For example, content 200 high with a 30-pixel footer asks for a 280-pixel
        /// form. Because the method is async void, every exception is caught here, and a failure
        /// while logging is swallowed so that nothing escapes.
        /// </summary>
        private async void Rtxt_ContentsResized(object sender, ContentsResizedEventArgs e)
        {
            try
            {
                var rtxt = sender as RichTextBox;
                if (rtxt == null) return;
                rtxt.Height = e.NewRectangle.Height;

                // Calculate the size of the form based on the size of the RichTextBox and the footer panel
                this.Height = rtxt.Height + this.tpnlFooter.Height + 50;
                this.Width = 500;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "Rtxt_ContentsResized");
                }
                catch (Exception) { }
            }
        }

        #region Designer

        private IContainer components;
        /// <summary>
        /// SetFormSize and Rtxt_ContentsResized both read this panel's Height as the footer's share
        /// of the form height.
        /// </summary>
        private TableLayoutPanel tpnlFooter;
        private swButton btnMiddle;
        private swButton btnLeft;
        private swButton btnRight;
        private PictureBox picBoxIcon;
        /// <summary>
        /// The Ctrl+C handler always reads this label's Text, even in the variants that hide it.
        /// </summary>
        private swLabel lblMessage;
        private Panel pnlMain;
        private Panel pnlPicBox;

        /// <summary>
        /// Disposes the designer's component container, then lets the base Form dispose its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the footer docks at the bottom with three equal percent columns, and
        /// pnlMain fills the rest, with pnlPicBox docked left and lblMessage filling beside it.
        /// WinForms docks controls from the end of each Controls collection backward, so the
        /// later-added footer and icon panel claim their edges before the Fill controls.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(swMessageBoxForm));
            this.tpnlFooter = new TableLayoutPanel();
            this.btnMiddle = new swButton();
            this.btnLeft = new swButton();
            this.btnRight = new swButton();
            this.picBoxIcon = new PictureBox();
            this.pnlMain = new Panel();
            this.lblMessage = new swLabel();
            this.pnlPicBox = new Panel();
            this.tpnlFooter.SuspendLayout();
            ((ISupportInitialize)this.picBoxIcon).BeginInit();
            this.pnlMain.SuspendLayout();
            this.pnlPicBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // tpnlFooter
            // 
            this.tpnlFooter.BackColor = SystemColors.Control;
            this.tpnlFooter.ColumnCount = 3;
            this.tpnlFooter.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            this.tpnlFooter.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            this.tpnlFooter.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            this.tpnlFooter.Controls.Add(this.btnMiddle, 1, 0);
            this.tpnlFooter.Controls.Add(this.btnLeft, 0, 0);
            this.tpnlFooter.Controls.Add(this.btnRight, 2, 0);
            this.tpnlFooter.Dock = DockStyle.Bottom;
            this.tpnlFooter.Location = new Point(0, 32);
            this.tpnlFooter.Margin = new Padding(0);
            this.tpnlFooter.Name = "tpnlFooter";
            this.tpnlFooter.RowCount = 1;
            this.tpnlFooter.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tpnlFooter.Size = new Size(246, 30);
            this.tpnlFooter.TabIndex = 0;
            // 
            // btnMiddle
            // 
            this.btnMiddle.Dock = DockStyle.Fill;
            this.btnMiddle.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
            this.btnMiddle.FlatAppearance.BorderSize = 0;
            this.btnMiddle.FlatStyle = FlatStyle.Flat;
            this.btnMiddle.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            this.btnMiddle.FontStyle = FontStyle.Bold;
            this.btnMiddle.Image = null;
            this.btnMiddle.ImageDisabled = null;
            this.btnMiddle.Location = new Point(82, 1);
            this.btnMiddle.Margin = new Padding(0, 1, 1, 0);
            this.btnMiddle.Name = "btnMiddle";
            this.btnMiddle.ShowBorder = false;
            this.btnMiddle.Size = new Size(81, 29);
            this.btnMiddle.Style = Theming.ThemeStyleOption.StyleOptionOne;
            this.btnMiddle.TabIndex = 2;
            this.btnMiddle.Text = "Middle";
            this.btnMiddle.UseVisualStyleBackColor = true;
            // 
            // btnLeft
            // 
            this.btnLeft.Dock = DockStyle.Fill;
            this.btnLeft.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
            this.btnLeft.FlatAppearance.BorderSize = 0;
            this.btnLeft.FlatStyle = FlatStyle.Flat;
            this.btnLeft.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            this.btnLeft.FontStyle = FontStyle.Bold;
            this.btnLeft.Image = null;
            this.btnLeft.ImageDisabled = null;
            this.btnLeft.Location = new Point(0, 1);
            this.btnLeft.Margin = new Padding(0, 1, 1, 0);
            this.btnLeft.Name = "btnLeft";
            this.btnLeft.ShowBorder = false;
            this.btnLeft.Size = new Size(81, 29);
            this.btnLeft.Style = Theming.ThemeStyleOption.StyleOptionOne;
            this.btnLeft.TabIndex = 1;
            this.btnLeft.Text = "Left";
            this.btnLeft.UseVisualStyleBackColor = false;
            // 
            // btnRight
            // 
            this.btnRight.Dock = DockStyle.Fill;
            this.btnRight.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
            this.btnRight.FlatAppearance.BorderSize = 0;
            this.btnRight.FlatStyle = FlatStyle.Flat;
            this.btnRight.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            this.btnRight.FontStyle = FontStyle.Bold;
            this.btnRight.Image = null;
            this.btnRight.ImageDisabled = null;
            this.btnRight.Location = new Point(164, 1);
            this.btnRight.Margin = new Padding(0, 1, 0, 0);
            this.btnRight.Name = "btnRight";
            this.btnRight.ShowBorder = false;
            this.btnRight.Size = new Size(82, 29);
            this.btnRight.Style = Theming.ThemeStyleOption.StyleOptionOne;
            this.btnRight.TabIndex = 0;
            this.btnRight.Text = "Right";
            this.btnRight.UseVisualStyleBackColor = false;
            // 
            // picBoxIcon
            // 
            this.picBoxIcon.Dock = DockStyle.Top;
            this.picBoxIcon.Location = new Point(0, 0);
            this.picBoxIcon.Margin = new Padding(0);
            this.picBoxIcon.MinimumSize = new Size(32, 32);
            this.picBoxIcon.Name = "picBoxIcon";
            this.picBoxIcon.Padding = new Padding(5);
            this.picBoxIcon.Size = new Size(32, 48);
            this.picBoxIcon.SizeMode = PictureBoxSizeMode.CenterImage;
            this.picBoxIcon.TabIndex = 1;
            this.picBoxIcon.TabStop = false;
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.lblMessage);
            this.pnlMain.Controls.Add(this.pnlPicBox);
            this.pnlMain.Dock = DockStyle.Fill;
            this.pnlMain.Location = new Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Padding = new Padding(20, 0, 20, 0);
            this.pnlMain.Size = new Size(246, 32);
            this.pnlMain.TabIndex = 3;
            // 
            // lblMessage
            // 
            this.lblMessage.AutoSize = true;
            this.lblMessage.Dock = DockStyle.Fill;
            this.lblMessage.FontWeighting = swLabel.FontWeight.Default;
            this.lblMessage.HideInPrivacyMode = false;
            this.lblMessage.LabelType = swLabel.Type.PlainText;
            this.lblMessage.Location = new Point(52, 0);
            this.lblMessage.Margin = new Padding(4, 0, 4, 0);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Padding = new Padding(12, 10, 12, 10);
            this.lblMessage.PrivacyModeReplacementText = "***";
            this.lblMessage.Size = new Size(149, 35);
            this.lblMessage.TabIndex = 2;
            this.lblMessage.Text = "Message Box Message";
            this.lblMessage.TextAlign = ContentAlignment.MiddleLeft;
            this.lblMessage.WidgetLabelFontSize = 15F;
            // 
            // pnlPicBox
            // 
            this.pnlPicBox.Controls.Add(this.picBoxIcon);
            this.pnlPicBox.Dock = DockStyle.Left;
            this.pnlPicBox.Location = new Point(20, 0);
            this.pnlPicBox.Name = "pnlPicBox";
            this.pnlPicBox.Size = new Size(32, 32);
            this.pnlPicBox.TabIndex = 3;
            // 
            // swMessageBoxForm
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(246, 62);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.tpnlFooter);
            this.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(4, 3, 4, 3);
            this.MinimumSize = new Size(262, 101);
            this.Name = "swMessageBoxForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Message Box Caption";
            this.tpnlFooter.ResumeLayout(false);
            ((ISupportInitialize)this.picBoxIcon).EndInit();
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            this.pnlPicBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
