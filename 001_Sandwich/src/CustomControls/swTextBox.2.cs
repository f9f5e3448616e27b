/*
 * A user control that wraps one borderless TextBox, docked to fill the area inside the control's
 * padding, and paints its own chrome around it. The chrome is a full rectangle, a gradient border,
 * or a bottom underline that also carries an icon column, a small floating label and error or
 * disabled text. Most properties either forward straight to the inner box or store a field and
 * call Invalidate, so OnPaint redraws from the shared focus, error and enabled state. The inner
 * box's Enter, Leave and KeyDown handlers keep that state current, and its text, click and key
 * events are re-raised as this control's own. Padding does the layout work: the top band holds the
 * label and the left band holds the icon. Colors come from ThemeColors at construction and again
 * on every ThemeChanged, and each override and handler logs exceptions instead of letting them
 * escape.
 */
using MITEVEX.Engine.Logging;
using Sandwich.Forms;
using Sandwich.Properties;
using Sandwich.Theming;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace Sandwich.CustomControls
{

    /// <summary>
    /// Custom Designed swTextbox
    /// </summary>
    [DefaultEvent("TextChanged")]
    public partial class swTextBox : UserControl
    {
        #region Fields
        /// <summary>
        /// Chrome style read by OnPaint. Only UnderLine draws the icon, floating label, error text
        /// and disabled text; Gradient and Line draw only a border.
        /// </summary>
        private swBorderStyle _borderStyle = swBorderStyle.Line;
        /// <summary>
        /// Read only by the UnderLine branch of OnPaint and taken from the theme when the field is
        /// initialized. SetColors does not refresh it, whereas the Gradient and Line styles read
        /// ThemeColors directly on every paint.
        /// </summary>
        private Color _focusUnderLine = ThemeColors.TXT_FocusUnderlineColor;
        private Color _underline = ThemeColors.TXT_UnderlineColor;
        /// <summary>
        /// Set by the inner box's Enter handler and cleared by its Leave handler, so it reflects
        /// focus inside the wrapped TextBox.
        /// </summary>
        private bool _isFocused;
        /// <summary>
        /// When set, it overrides the underline color and replaces the floating label with
        /// "Invalid" text. It is cleared when the inner box is entered or gets a key-down.
        /// </summary>
        private bool _isError;
        private bool _showTextAbove = true;
        private Color _backColor = ThemeColors.TXT_BackColor;
        private Color _foreColor = ThemeColors.TXT_ForeColor;
        private Font _font = new Font("Segoe UI", 10);
        private HorizontalAlignment _textAlignement = HorizontalAlignment.Left;
        private bool _showPlaceHolderText = true;
        private bool _showFocusColor = true;
        private string _placeHolderText = "Placeholder";
        private bool _showIcon = true;
        private string _icon = "💎";
        private bool _enabled = true;
        private bool _showTextWhenDisabled;
        #endregion

        #region Properties
        public swBorderStyle BorderStyle
        {
            get { return _borderStyle; }
            set { _borderStyle = value; Invalidate(); }
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Color FocusUnderLineColor
        {
            get { return _focusUnderLine; }
            private set { _focusUnderLine = value; Invalidate(); }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Color UnderlineColor
        {
            get { return _underline; }
            private set { _underline = value; Invalidate(); }
        }

        /// <summary>
        /// These members are pure pass-throughs to the inner box and keep no field, so the value
        /// read is always the inner box's own.
        /// </summary>
        public bool UsePasswordChar
        {
            get
            {
                return txtBox.UseSystemPasswordChar;
            }
            set { txtBox.UseSystemPasswordChar = value; }
        }

        /// <summary>
        /// Multi-line mode gives up the icon column and the native placeholder and shrinks the
        /// padding so the box fills almost the whole control. Order matters: ShowIcon = false first
        /// sets the left padding to 7, and the full Padding assignment after it replaces that with
        /// 1. Switching back only restores the two flags, so the left padding becomes 31 while top,
        /// right and bottom stay at 7, 1 and 1 from multi-line mode.
        /// </summary>
        public bool MultiLine
        {
            get
            {
                return txtBox.Multiline;
            }
            set
            {
                txtBox.Multiline = value;
                if (txtBox.Multiline)
                {
                    ShowIcon = false;
                    ShowPlaceHolderText = false;
                    Padding = new Padding(1, 7, 1, 1);
                }
                else
                {
                    ShowIcon = true;
                    ShowPlaceHolderText = true;
                }
            }
        }

        public bool ReadOnly
        {
            get
            {
                return txtBox.ReadOnly;
            }
            set { txtBox.ReadOnly = value; }
        }

        public ScrollBars ScrollBars
        {
            get
            {
                return txtBox.ScrollBars;
            }
            set { txtBox.ScrollBars = value; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsError
        {
            get { return _isError; }
            set { _isError = value; Invalidate(); }
        }

        public bool ShowTextAbove
        {
            get { return _showTextAbove; }
            set { _showTextAbove = value; Invalidate(); }
        }

        /// <summary>
        /// The color setters write the field, the inner box and the base control, so the padding
        /// area around the inner box matches it. SetColors relies on these setters.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; txtBox.BackColor = _backColor; base.BackColor = _backColor; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; txtBox.ForeColor = _foreColor; base.ForeColor = _foreColor; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Font Font
        {
            get { return _font; }
            set
            {
                _font = value;
                base.Font = _font;
                txtBox.Font = _font;
                // The height is refitted here only in the designer; at run time OnLoad fits it
                // once.
                if (DesignMode)
                {
                    UpdateControlHeight();
                }
            }
        }

        public string[] Lines
        {
            get { return txtBox.Lines; }
        }

        /// <summary>
        /// The text lives only in the inner box; this control keeps no copy of it.
        /// </summary>
        public override string Text
        {
            get { return txtBox.Text; }
            set { txtBox.Text = value; }
        }

        /// <summary>
        /// Also steers OnPaint's label and error text. Left keeps them left, and any other value,
        /// Right included, centers them.
        /// </summary>
        public HorizontalAlignment TextAlignment
        {
            get { return _textAlignement; }
            set { _textAlignement = value; txtBox.TextAlign = _textAlignement; }
        }

        public bool ShowPlaceHolderText
        {
            get { return _showPlaceHolderText; }
            set
            {
                // Only turning the flag on sends the placeholder string to the inner box's native
                // window. Turning it off just records the flag for OnLoad and the disabled-state
                // painting. Reading txtBox.Handle creates the inner window if it does not exist
                // yet.
                _showPlaceHolderText = value;
                if (_showPlaceHolderText)
                {
                    SendMessage(txtBox.Handle, 0x1501, 0, PlaceHolderText);
                }
            }
        }

        /// <summary>
        /// Read only by the Gradient and Line styles; the UnderLine style switches to its focus
        /// color on focus regardless of this flag.
        /// </summary>
        public bool ShowFocusColor
        {
            get { return _showFocusColor; }
            set { _showFocusColor = value; }
        }

        public string PlaceHolderText
        {
            get { return _placeHolderText; }
            // The same string is reused as the floating label, the suffix of the "Invalid" error
            // text and the disabled text, so changing it affects all of them.
            set
            {
                _placeHolderText = value;
                if (_showPlaceHolderText)
                {
                    SendMessage(txtBox.Handle, 0x1501, 0, _placeHolderText);
                }
            }
        }
        public bool ShowIcon
        {
            get { return _showIcon; }
            set
            {
                _showIcon = value;

                // 31 pixels leaves room for the 30-pixel icon column that OnPaint draws at x = 0,
                // and 7 matches the designer's side padding. Because the inner box is docked to
                // fill, the left padding is where its text starts.
                int x = _showIcon ? 31 : 7;
                Padding = new Padding(x, Padding.Top, Padding.Right, Padding.Bottom);

            }
        }
        /// <summary>
        /// The icon is drawn as text in an emoji font; a new value shows on the next repaint.
        /// </summary>
        public string Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        /// <summary>
        /// Hides Control.Enabled. Only the inner box is disabled and the base control stays
        /// enabled, so code reading the property through a Control reference sees the base value.
        /// OnPaint reads this flag to draw the disabled look.
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; txtBox.Enabled = _enabled; Invalidate(); }
        }

        /// <summary>
        /// When the control is disabled and the text is non-empty, this paints the text itself in
        /// the disabled color instead of "Disabled: " plus the placeholder.
        /// </summary>
        public bool ShowTextWhenDisabled
        {
            get { return _showTextWhenDisabled; }
            set { _showTextWhenDisabled = value; Invalidate(); }
        }
        #endregion

        #region DLLImports
        /// <summary>
        /// Declared with a wide-string lParam, so the placeholder is marshaled as UTF-16.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, [MarshalAs(UnmanagedType.LPWStr)] string lParam);
        #endregion

        #region Constructor
        public swTextBox()
        {
            InitializeComponent();
            // SetColors must follow InitializeComponent because its setters push colors into
            // txtBox, which exists only after that call. The static ThemeChanged subscription
            // re-applies both colors whenever the theme switches.
            SetColors();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }
        #endregion

        #region Functions

        public void AppendText(string text)
        {
            txtBox.AppendText(text);
        }

        private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            SetColors();
        }

        /// <summary>
        /// Only the back and fore colors are refreshed. The property setters then write the fields
        /// again and push the colors into the inner box and the base control.
        /// </summary>
        private void SetColors()
        {
            _backColor = ThemeColors.TXT_BackColor;
            this.BackColor = _backColor;

            _foreColor = ThemeColors.TXT_ForeColor;
            this.ForeColor = _foreColor;
        }

        private void UpdateControlHeight()
        {
            // Sizes the outer control so the single-line inner box fits between the top and bottom
            // padding. A single-line TextBox picks its own height from its font, so the box is
            // briefly made multi-line while MinimumSize is set to the measured line height plus
            // one, then switched back. Example with the designer padding of 19 top and 3 bottom:
            // an inner box 18 pixels tall makes the control 40. Multi-line boxes are left alone.
            if (txtBox.Multiline == false)
            {
                int txtHeight = TextRenderer.MeasureText("Text", Font).Height + 1;
                txtBox.Multiline = true;
                txtBox.MinimumSize = new Size(0, txtHeight);
                txtBox.Multiline = false;
                this.Height = txtBox.Height + Padding.Top + Padding.Bottom;
            }
        }

        #endregion

        #region Events
        protected override void OnLoad(EventArgs e)
        {
            try
            {
                base.OnLoad(e);

                // At run time the height is fitted only here, after the designer settings for font
                // and padding are applied. The placeholder is then sent to the inner box if the
                // flag is on.
                UpdateControlHeight();

                if (_showPlaceHolderText)
                {
                    SendMessage(txtBox.Handle, 0x1501, 0, PlaceHolderText);
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnLoad");
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                // Only chrome around the inner box is drawn here, because the inner box paints its
                // own text.
                base.OnPaint(e);

                Graphics g = e.Graphics;

                if (_borderStyle == swBorderStyle.UnderLine)
                {
                    // The error color wins over the focus color. The line sits on the last pixel
                    // row so it stays inside the client area.
                    Color underLineColor = _isFocused ? _focusUnderLine : _underline;
                    if (_isError)
                    {
                        underLineColor = ThemeColors.TXT_ErrorColor;
                    }
                    using (Pen underLinePen = new Pen(underLineColor, 1))
                    {
                        underLinePen.Alignment = PenAlignment.Inset;
                        g.DrawLine(underLinePen, 0, this.Height - 1, this.Width, this.Height - 1);
                    }

                    if (this._showIcon)
                    {
                        // The icon column is 30 pixels wide and reaches 5 pixels above the top
                        // padding. With the designer's height of 40 and padding of 19/3, it spans
                        // y 14 to 37.
                        Rectangle iconRect = new Rectangle(0, this.Padding.Top - 5, 30, this.Height - (Padding.Top + Padding.Bottom) + 5);
                        Color iconColor = _isFocused ? _focusUnderLine : this._foreColor;
                        if (!this.Enabled)
                        {
                            iconColor = ThemeColors.RBTN_DisabledForeColor;
                        }
                        TextRenderer.DrawText(g, _icon, new Font("Segoe UI Emoji", 10), iconRect, iconColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
                    }

                    // Disabled painting returns early, so no error text or floating label is drawn
                    // while disabled, even when IsError is set.
                    if (!Enabled)
                    {
                        string placeHolderText = _placeHolderText;
                        // With the placeholder hidden, the label and the disabled text use an
                        // empty string, so the else branch prints just "Disabled: ".
                        if (!_showPlaceHolderText)
                        {
                            placeHolderText = "";
                        }
                        // The disabled text is drawn over the inner box's own bounds in the
                        // disabled color.
                        var textRect = new Rectangle(txtBox.Location, txtBox.Size);
                        if (_showTextWhenDisabled && this.Text != "")
                        {
                            TextRenderer.DrawText(g, Text, txtBox.Font, textRect, ThemeColors.RBTN_DisabledForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
                            if (_showTextAbove)
                            {
                                // The label above uses a 7-point font of the control's family and
                                // sits in the top padding band.
                                Font placeholderFont = new Font(_font.FontFamily, 7);
                                textRect = new Rectangle(Padding.Left, 0, txtBox.Width, this.Padding.Top);
                                TextRenderer.DrawText(g, placeHolderText, placeholderFont, textRect, ThemeColors.TXT_PlaceHolderTextColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
                            }
                        }
                        else
                        {
                            TextRenderer.DrawText(g, "Disabled: " + placeHolderText, txtBox.Font, textRect, ThemeColors.RBTN_DisabledForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
                        }

                        return;
                    }

                    if (_isError)
                    {
                        // The error text occupies the top padding band where the floating label
                        // would otherwise be, using a 7-point font.
                        Rectangle errorRect = new Rectangle(Padding.Left, 0, txtBox.Width, this.Padding.Top);
                        TextFormatFlags flags = this.TextAlignment == HorizontalAlignment.Left ? TextFormatFlags.Left : TextFormatFlags.HorizontalCenter;
                        Font errorFont = new Font(_font.FontFamily, 7);
                        TextRenderer.DrawText(g, "Invalid " + _placeHolderText, errorFont, errorRect, ThemeColors.TXT_ErrorColor, flags | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);

                    }
                    else if (_isFocused || txtBox.Text.Length > 0)
                    {
                        // The floating label is the placeholder moved above the text once the box
                        // is focused or holds text; turning ShowTextAbove off suppresses it.
                        if (!_showTextAbove)
                            return;

                        TextFormatFlags flags = this.TextAlignment == HorizontalAlignment.Left ? TextFormatFlags.Left : TextFormatFlags.HorizontalCenter;
                        var textRect = new Rectangle(this.Padding.Left, 0, txtBox.Width, this.Padding.Top);
                        TextRenderer.DrawText(g, _placeHolderText, new Font(_font.FontFamily, 7), textRect, ThemeColors.TXT_PlaceHolderTextColor, flags | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
                    }
                }
                else if (_borderStyle == swBorderStyle.Gradient)
                {
                    // The focus color is used only when ShowFocusColor is on, and drawing is
                    // delegated to Utils.PaintGradientBorder.
                    Color color = _isFocused && _showFocusColor ? ThemeColors.TXT_FocusUnderlineColor : ThemeColors.TXT_UnderlineColor;
                    Utils.PaintGradientBorder(this, e, color);
                }
                else if (_borderStyle == swBorderStyle.Line)
                {
                    // Width and Height minus one keep the right and bottom edges inside the client
                    // area, since DrawRectangle draws one pixel beyond the given size.
                    var rectangle = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
                    Color color = _isFocused && _showFocusColor ? ThemeColors.TXT_FocusUnderlineColor : ThemeColors.TXT_UnderlineColor;

                    g.DrawRectangle(new Pen(color), rectangle);
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnPaint");
            }

        }

        protected override void OnResize(EventArgs e)
        {
            try
            {
                base.OnResize(e);
                // The height is refitted only in the designer, so resizing there snaps the control
                // back to the height its font needs.
                if (DesignMode)
                {
                    UpdateControlHeight();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnResize");
            }

        }

        private void txtBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Re-raised so TextChanged, the default event, fires on this control with the
                // inner box's arguments.
                OnTextChanged(e);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "txtBox_TextChanged");
            }
        }

        private void txtBox_Click(object sender, EventArgs e)
        {
            try
            {
                // Raises this control's Click for clicks that land in the inner box.
                base.OnClick(e);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "txtBox_Click");
            }
        }

        private void txtBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Any key-down clears the error before the key is forwarded. Going through IsError
                // repaints, so the error color and text disappear.
                if (_isError)
                {
                    IsError = false;
                }
                OnKeyDown(e);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "txtBox_KeyDown");
            }
        }

        private void txtBox_Enter(object sender, EventArgs e)
        {
            try
            {

                // Entering also clears an error, but by the field rather than IsError, so the
                // single Invalidate that follows redraws both changes.
                _isFocused = true;
                _isError = false;
                Invalidate();
                OnEnter(e);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "txtBox_Enter");
            }

        }

        private void txtBox_Leave(object sender, EventArgs e)
        {
            try
            {

                // Leaving keeps any error; only the focus color and the label state change.
                _isFocused = false;
                Invalidate();
                OnLeave(e);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "txtBox_Leave");
            }
        }

        private void txtBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                OnKeyPress(e);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "txtBox_KeyPress");
            }
        }

        #endregion

        private void swTextBox_SizeChanged(object sender, EventArgs e)
        {
            // Repaints at once because the underline, icon column and label positions are computed
            // from the current Width and Height.
            this.Refresh();
        }
    }
}
