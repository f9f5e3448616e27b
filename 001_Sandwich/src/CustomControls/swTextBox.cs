/*
 * Builds a themed text box from a UserControl that hosts a borderless inner TextBox docked to fill
 * it, then paints its own border, icon, floating label and error or disabled text in the padding
 * around that box. Most behaviour properties pass straight through to the inner box. Style and
 * colour properties store a field and call Invalidate so OnPaint redraws. The inner box's events
 * are relayed through the matching On* methods so handlers attached to this control fire, and
 * Enter/Leave keep the focus flag that picks colours. Theme changes reapply colours until Dispose
 * unsubscribes, and the placeholder is set as a native cue banner through SendMessage.
 */
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Sandwich.CustomControls
{
    [DefaultEvent("TextChanged")]
    public partial class swTextBox : UserControl
    {
        /// <summary>
        /// Selects which of the three drawing branches in OnPaint runs; the setter invalidates so a
        /// change is drawn at once.
        /// </summary>
        private swBorderStyle _borderStyle = swBorderStyle.Line;
        public swBorderStyle BorderStyle
        {
            get { return _borderStyle; }
            set
            {
                _borderStyle = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Only the UnderLine branch of OnPaint reads this and the underline colour below; the Line
        /// and Gradient branches read ThemeColors directly, and the private setters leave them
        /// fixed at their theme values.
        /// </summary>
        private Color _focusUnderLineColor = ThemeColors.TXT_FocusUnderlineColor;
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public Color FocusUnderLineColor
        {
            get { return _focusUnderLineColor; }
            private set
            {
                _focusUnderLineColor = value;
                Invalidate();
            }
        }

        private Color _underlineColor = ThemeColors.TXT_UnderlineColor;
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public Color UnderlineColor
        {
            get { return _underlineColor; }
            private set
            {
                _underlineColor = value;
                Invalidate();
            }
        }

        public bool UsePasswordChar
        {
            get { return txtBox.UseSystemPasswordChar; }
            set { txtBox.UseSystemPasswordChar = value; }
        }

        /// <summary>
        /// Turning multiline on hides the icon, sets the placeholder flag off and replaces the
        /// padding with (1, 7, 1, 1), leaving a smaller top strip. Turning it off restores the icon
        /// and flag, but ShowIcon changes only the left side, so the padding becomes (31, 7, 1, 1)
        /// rather than the original (7, 19, 7, 3).
        /// </summary>
        public bool MultiLine
        {
            get { return txtBox.Multiline; }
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
            get { return txtBox.ReadOnly; }
            set { txtBox.ReadOnly = value; }
        }

        public ScrollBars ScrollBars
        {
            get { return txtBox.ScrollBars; }
            set { txtBox.ScrollBars = value; }
        }

        public int SelectionStart
        {
            get { return txtBox.SelectionStart; }
            set { txtBox.SelectionStart = value; }
        }

        public int MaxLength
        {
            get { return txtBox.MaxLength; }
            set { txtBox.MaxLength = value; }
        }
        /// <summary>
        /// In UnderLine style, an error turns the underline the error colour and replaces the
        /// floating label with "Invalid " plus the placeholder text. It is cleared by the next key
        /// press in the inner box, and Enter clears the field directly.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsError
        {
            get { return _isError; }
            set
            {
                _isError = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Controls the small 7-point label drawn in the top padding while the box is focused or
        /// holds text.
        /// </summary>
        private bool _showTextAbove = true;
        public bool ShowTextAbove
        {
            get { return _showTextAbove; }
            set
            {
                _showTextAbove = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Hidden from the designer and not serialized, so the value comes from the theme through
        /// SetColors; the setter writes both the inner box and the base so the padding area matches
        /// the text area.
        /// </summary>
        private Color _backColor = ThemeColors.TXT_BackColor;
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get { return _backColor; }
            set
            {
                _backColor = value;
                txtBox.BackColor = _backColor;
                base.BackColor = _backColor;
            }
        }

        private Color _foreColor = ThemeColors.TXT_ForeColor;
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColor
        {
            get { return _foreColor; }
            set
            {
                _foreColor = value;
                txtBox.ForeColor = _foreColor;
                base.ForeColor = _foreColor;
            }
        }

        /// <summary>
        /// Hides the base Font. Height is recomputed here only at design time; at run time OnLoad
        /// does it once.
        /// </summary>
        private Font _font = new Font("Segoe UI", 10F);
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Font Font
        {
            get { return _font; }
            set
            {
                _font = value;
                base.Font = _font;
                txtBox.Font = _font;
                if (DesignMode)
                {
                    UpdateControlHeight();
                }
            }
        }

        /// <summary>
        /// Read-only pass-through; the lines are set through Text or AppendText.
        /// </summary>
        public string[] Lines { get { return txtBox.Lines; } }

        public override string Text
        {
            get { return txtBox.Text; }
            set { txtBox.Text = value; }
        }

        private HorizontalAlignment _textAlignement = HorizontalAlignment.Left;
        public HorizontalAlignment TextAlignment
        {
            get { return _textAlignement; }
            set
            {
                _textAlignement = value;
                txtBox.TextAlign = _textAlignement;
            }
        }

        /// <summary>
        /// True sends the current placeholder as the cue banner; false only stores the flag and
        /// sends no message. Reading txtBox.Handle creates the inner window if it does not yet
        /// exist.
        /// </summary>
        private bool _showPlaceHolderText = true;
        public bool ShowPlaceHolderText
        {
            get { return _showPlaceHolderText; }
            set
            {
                _showPlaceHolderText = value;
                if (_showPlaceHolderText)
                {
                    SendMessage(txtBox.Handle, EM_SETCUEBANNER, 0, PlaceHolderText);
                }
            }
        }

        private bool _showFocusColor = true;
        public bool ShowFocusColor
        {
            get { return _showFocusColor; }
            set { _showFocusColor = value; }
        }

        /// <summary>
        /// Serves as the cue banner, the floating label, the error label after "Invalid " and the
        /// disabled text after "Disabled: ". Changes are pushed to the cue banner only while the
        /// flag is on.
        /// </summary>
        private string _placeHolderText = "Placeholder";
        public string PlaceHolderText
        {
            get { return _placeHolderText; }
            set
            {
                _placeHolderText = value;
                if (_showPlaceHolderText)
                {
                    SendMessage(txtBox.Handle, EM_SETCUEBANNER, 0, _placeHolderText);
                }
            }
        }

        /// <summary>
        /// A left padding of 31 leaves room for the 30-pixel-wide icon rectangle drawn in OnPaint;
        /// 7 is used otherwise. The top, right and bottom padding are kept as they are.
        /// </summary>
        private bool _showIcon = true;
        public bool ShowIcon
        {
            get { return _showIcon; }
            set
            {
                _showIcon = value;
                int padding = _showIcon ? 31 : 7;
                Padding = new Padding(padding, Padding.Top, Padding.Right, Padding.Bottom);
            }
        }

        /// <summary>
        /// Drawn with an emoji font in UnderLine style only. The setter does not invalidate, so a
        /// new value appears on the next repaint.
        /// </summary>
        private string _icon = "💎";
        public string Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        /// <summary>
        /// Declared without override, so it disables only the inner box and leaves the base
        /// control's Enabled unchanged; OnPaint reads this property to draw the disabled look.
        /// </summary>
        private bool _enabled = true;
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                txtBox.Enabled = _enabled;
                Invalidate();
            }
        }

        /// <summary>
        /// When on and text is present, a disabled box draws its text in the disabled colour
        /// instead of "Disabled: " plus the placeholder.
        /// </summary>
        private bool _showTextWhenDisabled = false;

        public bool ShowTextWhenDisabled
        {
            get { return _showTextWhenDisabled; }
            set
            {
                _showTextWhenDisabled = value;

                Invalidate();
            }
        }

        /// <summary>
        /// InitializeComponent must run first because SetColors writes to txtBox, which is null
        /// until then. The subscription is to a static event, which Dispose removes.
        /// </summary>
        public swTextBox()
        {
            InitializeComponent();

            SetColors();

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        public void AppendText(string text)
        {
            txtBox.AppendText(text);
        }

        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            SetColors();
        }

        /// <summary>
        /// Assigns through the property setters rather than only the fields, so the inner box and
        /// the base control get the theme colours too.
        /// </summary>
        private void SetColors()
        {
            _backColor = ThemeColors.TXT_BackColor;
            BackColor = _backColor;

            _foreColor = ThemeColors.TXT_ForeColor;
            ForeColor = _foreColor;
        }

        /// <summary>
        /// The inner box is made multiline briefly so that the minimum height, measured text height
        /// plus 1, can take effect, and then it is switched back. The control height is that box
        /// height plus top and bottom padding. For example, a 19-pixel box with padding 19 and 3
        /// gives 41.
        /// </summary>
        private void UpdateControlHeight()
        {
            if (!txtBox.Multiline)
            {
                var txtHeight = TextRenderer.MeasureText("Text", Font).Height + 1;
                txtBox.Multiline = true;
                txtBox.MinimumSize = new Size(0, txtHeight);
                txtBox.Multiline = false;
                Height = txtBox.Height + Padding.Top + Padding.Bottom;
            }
        }

        /// <summary>
        /// Like every async void override and handler here, it catches exceptions, awaits the UI
        /// error logger and swallows any failure of the logger itself, so no exception escapes into
        /// the message loop.
        /// </summary>
        protected override async void OnLoad(EventArgs e)
        {
            try
            {
                base.OnLoad(e);
                UpdateControlHeight();
                // The cue banner is sent again here because the setters may have run before the
                // inner box had a handle.
                if (_showPlaceHolderText)
                {
                    SendMessage(txtBox.Handle, EM_SETCUEBANNER, 0, PlaceHolderText);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "OnLoad");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Draws only decoration, because the inner box paints its own text. UnderLine draws a
        /// bottom line, icon and labels; Gradient hands off to a helper; Line draws a one-pixel
        /// rectangle.
        /// </summary>
        protected override async void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);

                var g = e.Graphics;

                if (_borderStyle == swBorderStyle.UnderLine)
                {
                    //Draw only Lower Line
                    Color drawColor = _isFocused ? _focusUnderLineColor : _underlineColor;
                    // An error overrides the focus colour for the underline.
                    if (_isError)
                    {
                        drawColor = ThemeColors.TXT_ErrorColor;
                    }

                    using (Pen p = new Pen(drawColor, 1))
                    {
                        p.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                        // Drawn on row Height - 1, the last visible row of the client area.
                        g.DrawLine(p, 0, Height - 1, Width, Height - 1);
                    }

                    if(_showIcon)
                    {
                        // The icon box is 30 pixels wide at x = 0 and starts 5 pixels above the
                        // top padding. With padding 19/3 and height 40, it spans y = 14 to y = 37.
                        Rectangle r = new(0, Padding.Top - 5, 30, Height - (Padding.Top + Padding.Bottom) + 5);

                        Color fc = _isFocused ? _focusUnderLineColor : _foreColor;
                        if (!Enabled)
                            fc = ThemeColors.RBTN_DisabledForeColor;

                        TextRenderer.DrawText(g, _icon, new Font("Segoe UI Emoji", 10F), r, fc, TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
                    }

                    // The disabled inner box is painted over by text drawn at its bounds in the
                    // disabled colour.
                    if (!Enabled)
                    {
                        string placeHolderText = _placeHolderText;
                        if (!_showPlaceHolderText)
                        {
                            placeHolderText = "";
                        }

                        Rectangle r = new(txtBox.Location, txtBox.Size);
                        // A disabled box with text shows that text, plus the label above it when
                        // ShowTextAbove is on.
                        if (_showTextWhenDisabled && Text != "")
                        {
                            TextRenderer.DrawText(g, Text, txtBox.Font, r, ThemeColors.RBTN_DisabledForeColor, TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.Left | TextFormatFlags.VerticalCenter);

                            if (_showTextAbove)
                            {
                                Rectangle sr = new(Padding.Left, 0, txtBox.Width, Padding.Top);
                                TextRenderer.DrawText(g, placeHolderText, new Font(_font.FontFamily, 7F), sr, ThemeColors.TXT_PlaceHolderTextColor, TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                            }
                        }
                        else
                        {
                            // Otherwise it shows "Disabled: " plus the placeholder, or "Disabled:
                            // " alone when the placeholder flag is off.
                            TextRenderer.DrawText(g, "Disabled: " + placeHolderText, txtBox.Font, r, ThemeColors.RBTN_DisabledForeColor, TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                        }
                    }
                    else
                    {
                        if (_isError)
                        {
                            // The error label sits in the top padding strip above the inner box.
                            // It is left-aligned only for Left alignment; Right and Center both
                            // centre it.
                            Rectangle r = new(Padding.Left, 0, txtBox.Width, Padding.Top);
                            var textFormatFlags = TextAlignment == HorizontalAlignment.Left ? TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.Left : TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.HorizontalCenter;
                            TextRenderer.DrawText(g, "Invalid " + _placeHolderText, new Font(_font.FontFamily, 7F), r, ThemeColors.TXT_ErrorColor, textFormatFlags | TextFormatFlags.VerticalCenter | TextFormatFlags.GlyphOverhangPadding);
                        }
                        else if (_isFocused || txtBox.Text.Length > 0)
                        {
                            // The label above appears only once focused or non-empty; an empty
                            // unfocused box shows just the cue banner inside.
                            if (_showTextAbove)
                            {
                                var textFormatFlags = TextAlignment == HorizontalAlignment.Left ? TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.Left : TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.HorizontalCenter;
                                Rectangle r = new(Padding.Left, 0, txtBox.Width, Padding.Top);
                                TextRenderer.DrawText(g, _placeHolderText, new Font(_font.FontFamily, 7F), r, ThemeColors.TXT_PlaceHolderTextColor, textFormatFlags | TextFormatFlags.VerticalCenter | TextFormatFlags.GlyphOverhangPadding);
                            }
                        }
                    }
                }
                else if (_borderStyle == swBorderStyle.Gradient)
                {
                    // The focus colour is used only when the box is focused and ShowFocusColor is
                    // on.
                    var focusColor = (_isFocused && _showFocusColor) ? ThemeColors.TXT_FocusUnderlineColor : ThemeColors.TXT_UnderlineColor;
                    Utils.PaintGradientBorder(this, e, focusColor);
                }
                else if (_borderStyle == swBorderStyle.Line)
                {
                    // Width - 1 and Height - 1 keep the right and bottom edges of the pen stroke
                    // inside the client area.
                    Rectangle r = new(0, 0, Width - 1, Height - 1);
                    Color penColor = (_isFocused && _showFocusColor) ? ThemeColors.TXT_FocusUnderlineColor : ThemeColors.TXT_UnderlineColor;

                    g.DrawRectangle(new Pen(penColor), r);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "OnPaint");
                }
                catch (Exception)
                {
                }
            }
        }

        protected override async void OnResize(EventArgs e)
        {
            try
            {
                base.OnResize(e);
                // At design time the height snaps back to the font-based value after every resize.
                if (DesignMode)
                {
                    UpdateControlHeight();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "OnResize");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The event is relayed so TextChanged subscribers of this control, the default event, see
        /// edits in the inner box.
        /// </summary>
        private async void txtBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                OnTextChanged(e);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "txtBox_TextChanged");
                }
                catch (Exception)
                {
                }
            }
        }

        private async void txtBox_Click(object sender, EventArgs e)
        {
            try
            {
                OnClick(e);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "txtBox_Click");
                }
                catch (Exception)
                {
                }
            }
        }

        private async void txtBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // The error is cleared through the property so the control invalidates before the
                // key is relayed.
                if (_isError)
                {
                    IsError = false;
                }
                OnKeyDown(e);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "txtBox_KeyDown");
                }
                catch (Exception)
                {
                }
            }
        }

        private async void txtBox_Enter(object sender, EventArgs e)
        {
            try
            {
                // The fields are set directly so one Invalidate repaints both the focus colour and
                // the cleared error.
                _isFocused = true;
                _isError = false;
                Invalidate();
                OnEnter(e);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "txtBox_Enter");
                }
                catch (Exception)
                {
                }
            }
        }

        private async void txtBox_Leave(object sender, EventArgs e)
        {
            try
            {
                // Dropping the flag returns labels and border to their unfocused colours on the
                // next paint.
                _isFocused = false;
                Invalidate();
                OnLeave(e);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "txtBox_Leave");
                }
                catch (Exception)
                {
                }
            }
        }

        private async void txtBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                OnKeyPress(e);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "txtBox_KeyPress");
                }
                catch (Exception)
                {
                }
            }
        }

        private void swTextBox_SizeChanged(object sender, EventArgs e)
        {
            // Refresh repaints at once, so the border and underline follow the new size.
            Refresh();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Docked to Fill, its bounds are the client area minus Padding, which the rectangles in
        /// OnPaint rely on.
        /// </summary>
        private TextBox txtBox;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The static theme event holds a reference to this control until it is removed
                // here.
                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            txtBox = new TextBox();
            SuspendLayout();
            // 
            // txtBox
            // 
            txtBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            txtBox.Dock = DockStyle.Fill;
            txtBox.Location = new Point(7, 19);
            txtBox.Name = "txtBox";
            txtBox.Size = new Size(236, 16);
            txtBox.TabIndex = 0;
            txtBox.Click += txtBox_Click;
            txtBox.TextChanged += txtBox_TextChanged;
            txtBox.Enter += txtBox_Enter;
            txtBox.KeyDown += txtBox_KeyDown;
            txtBox.KeyPress += txtBox_KeyPress;
            txtBox.Leave += txtBox_Leave;
            // 
            // swTextBox
            // 
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(txtBox);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            Margin = new Padding(4, 3, 4, 3);
            Name = "swTextBox";
            Padding = new Padding(7, 19, 7, 3);
            Size = new Size(250, 40);
            SizeChanged += swTextBox_SizeChanged;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #endregion
        #region Set Text as Placeholder
        /// <summary>
        /// Marshals the string as a wide-character pointer, which the cue banner message expects in
        /// lParam.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam,
            [MarshalAs(UnmanagedType.LPWStr)] string lParam);

        /// <summary>
        /// Set only by the inner box's Enter and Leave handlers, and read by OnPaint to pick
        /// colours and show the label.
        /// </summary>
        private bool _isFocused;
        private bool _isError;

        /*windows control message EM_SETCUEBANNER*/
        private const int EM_SETCUEBANNER = 0x1501;
        #endregion
    }
}
