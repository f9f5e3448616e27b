/*
 * A RadioButton that paints itself in one of four styles (ring with text, underline, outlined box,
 * or flat colour fill) using colours from ThemeColors. The constructor switches the base control
 * to button appearance and subscribes to the static ThemeChanged event, and Dispose removes that
 * subscription. Colour and font properties keep a private copy and repaint. OnPaint reads those
 * copies, the mouse state and the cursor position on every paint, then raises this class's own
 * Paint event last. OverrideTheme gates font changes and stops theme updates from replacing
 * colours. In the Blank style the mouse and check handlers swap base.BackColor for hovering, while
 * _backColor keeps the colour to restore.
 */
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Sandwich.CustomControls
{
    public class swRadioButton : RadioButton
    {
        /// <summary>
        /// Chooses which edge of the padded area the Line style underlines; it is set through
        /// SlectionLineSide.
        /// </summary>
        public enum LineSide { Left, Right, Top, Bottom }
        /// <summary>
        /// Selects the OnPaint branch; the field below makes Standard the default.
        /// </summary>
        public enum RadioButtonStyle { Line, Standard, Button, Blank }

        #region Members
        private Color _backColor = ThemeColors.RBTN_BackColor;
        private Color _foreColor = ThemeColors.RBTN_ForeColor;
        /// <summary>
        /// Null means no hover colour. OnMouseEnter reads it, and only in the Blank style.
        /// </summary>
        private Color? _hoverColor = null;
        private Color _checkedColor = ThemeColors.RBTN_CheckedColor;
        private Color _checkedForeColor = ThemeColors.RBTN_ForeColor;
        /// <summary>
        /// OnMouseDown sets it and OnMouseUp clears it. In Flat style OnPaint uses it to choose
        /// MouseDownBackColor over MouseOverBackColor.
        /// </summary>
        private bool _mouseDown;
        private float _fontSize;
        /// <summary>
        /// Starts false, so turning OverrideTheme on rebuilds the font as Regular unless FontBold
        /// was set while the override was already on.
        /// </summary>
        private bool _fontBold;
        /// <summary>
        /// The font used for all text OnPaint draws. It is replaced rather than modified, and
        /// setting OverrideTheme to false resets it to the same Segoe UI 9.
        /// </summary>
        private Font _font = new Font("Segoe UI", 9f);
        private bool _overrideTheme = false;
        private RadioButtonStyle _buttonStyle = RadioButtonStyle.Standard;
        private LineSide? _selectionLineSide = null;
        #endregion

        #region Public props
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new Color BackColor
        {
            get => _backColor;
            // base.BackColor must be kept in step because OnPaint clears with base.BackColor, not
            // with this field. The field is what the hover and uncheck handlers restore.
            set { _backColor = value; base.BackColor = _backColor; Invalidate(); }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public Color? HoverColor
        {
            get => _hoverColor;
            set { _hoverColor = value; Invalidate(); }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new Color ForeColor
        {
            get => _foreColor;
            set { _foreColor = value; base.ForeColor = _foreColor; Invalidate(); }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), 
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color CheckedColor
        {
            get => _checkedColor;
            set { _checkedColor = value; Invalidate(); }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), 
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color CheckedForeColor
        {
            get => _checkedForeColor;
            set { _checkedForeColor = value; Invalidate(); }
        }
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new Font Font { get => _font; set { _font = value; base.Font = _font; } }
        public float FontSize
        {
            get => _font.Size;
            // Ignored unless OverrideTheme is already true, so OverrideTheme must be set first.
            // The new font keeps the current family and style, and the getter reads _font.Size
            // rather than _fontSize.
            set
            {
                if (OverrideTheme)
                {
                    _fontSize = value;
                    _font = new Font(_font.FontFamily, _fontSize, _font.Style);
                    Refresh();
                }
            }
        }
        public bool FontBold
        {
            get => (_font.Style & FontStyle.Bold) == FontStyle.Bold;
            // Also ignored while OverrideTheme is false. The style becomes only Bold or Regular,
            // so an italic or underline on the current font is dropped.
            set
            {
                if (OverrideTheme)
                {
                    _fontBold = value;
                    _font = new Font(_font.FontFamily, FontSize, _fontBold ? FontStyle.Bold : FontStyle.Regular);
                    Refresh();
                }
            }
        }
        public bool OverrideTheme
        {
            get => _overrideTheme; 
            // True rebuilds the font from the current family and size, with Bold or Regular taken
            // from _fontBold. False discards any size, bold or Font value in favour of Segoe UI 9.
            // It repaints either way, and while true ThemeChanged leaves the colours alone.
            set
            {
                _overrideTheme = value;
                if (_overrideTheme)
                {
                    _font = new Font(_font.FontFamily, FontSize, _fontBold ? FontStyle.Bold : FontStyle.Regular);
                }
                else
                {
                    _font = new Font("Segoe UI", 9f);
                }
                Refresh();
            }
        }
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new Appearance Appearance { get => base.Appearance; set => base.Appearance = value; }
        public RadioButtonStyle ButtonStyle { get => _buttonStyle; set { _buttonStyle = value; Invalidate(); } }
        public LineSide? SlectionLineSide { get => _selectionLineSide; set { _selectionLineSide = value; Invalidate(); } }
        #endregion

        /// <summary>
        /// Raised at the end of OnPaint with the same PaintEventArgs, after all custom drawing, so
        /// handlers draw on top. OnPaint never calls base.OnPaint, so the stock radio button
        /// drawing does not happen.
        /// </summary>
        public event PaintEventHandler Paint;

        #region Constructor
        public swRadioButton()
        {
            base.Appearance = Appearance.Button;
            base.BackColor = _backColor;
            // Keeps the height at 21 or more; with no padding, the 15-pixel ring drawn in OnPaint
            // fits inside that.
            MinimumSize = new Size(0, 21);
            // ThemeChanged is static, so it holds a reference to this control until Dispose
            // unsubscribes.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }


        /// <summary>
        /// async void so the logger call can be awaited. Any failure is logged, and a failure of
        /// the logger itself is swallowed, so no exception leaves the handler; the other overrides
        /// below follow the same pattern.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                // With OverrideTheme on, the colours set through the properties are kept; the
                // control repaints either way.
                if (!OverrideTheme)
                {
                    _backColor = ThemeColors.RBTN_BackColor;
                    base.BackColor = _backColor;
                    _foreColor = ThemeColors.RBTN_ForeColor;
                    _checkedColor = ThemeColors.RBTN_CheckedColor;
                    _checkedForeColor = ThemeColors.RBTN_ForeColor;
                }
                Invalidate();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged)); } catch (Exception) { }
            }
        }
        #endregion

        #region Events
        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            // The flag is set before Invalidate and the base call, so the queued repaint sees the
            // pressed state.
            _mouseDown = true;
            Invalidate();
            base.OnMouseDown(mevent);
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            _mouseDown = false;
            Invalidate();
            base.OnMouseUp(mevent);
        }

        protected override async void OnPaint(PaintEventArgs pevent)
        {
            try
            {
                Graphics graph = pevent.Graphics;

                // Draw Backcolor
                Point cursorPosition = Cursor.Position;
                // The cursor is read at paint time rather than tracked by enter and leave events,
                // so hover shading reflects wherever the mouse is when a paint happens.
                Point clientPosition = PointToClient(cursorPosition);

                bool mouseInClient = ClientRectangle.Contains(clientPosition);
                Color backColor = base.BackColor;
                // Applies to Flat style outside the designer only. A cursor outside the control
                // uses base.BackColor; inside and pressed uses FlatAppearance.MouseDownBackColor;
                // inside and not pressed uses MouseOverBackColor.
                if (FlatStyle == FlatStyle.Flat && !DesignMode)
                {
                    backColor = !mouseInClient ? base.BackColor : _mouseDown ? FlatAppearance.MouseDownBackColor : FlatAppearance.MouseOverBackColor;
                }
                graph.Clear(backColor);

                // Determining color of checkbox and Checked state text
                Color checkColor = (Checked) ? _checkedColor : this._foreColor;
                Color checkedText = (Checked) ? _checkedForeColor : this._foreColor;

                // Overriding to disabled color if the control is disabled.
                if (!Enabled)
                {
                    // A disabled control overrides both the ring colour and the text colour,
                    // whatever Checked is.
                    checkColor = ThemeColors.RBTN_DisabledForeColor;
                    checkedText = ThemeColors.RBTN_DisabledForeColor;
                }

                // One pixel smaller than the control so that an outline drawn with DrawRectangle,
                // which covers Width+1 by Height+1 pixels, stays inside. For example, a 100x21
                // control gives 0,0,99,20.
                Rectangle baseRect = new Rectangle(0, 0, Width - 1, Height - 1);
                // baseRect shrunk by Padding. With Padding 3 on each side, the 99x20 base gives
                // 3,3,93,14. The ring, line, text and image are all placed inside this rectangle.
                Rectangle innerRect = new Rectangle(Padding.Left, Padding.Top, baseRect.Width - (Padding.Left + Padding.Right), baseRect.Height - (Padding.Top + Padding.Bottom));

                int outerRingSize = 15;
                int innerRingSize = 9;

                Action DrawCircularSelection = () =>
                {
                    // Places a 15-pixel outer ring at the left edge, centred vertically, and
                    // centres the 9-pixel dot the same way. With innerRect 0,0,99,20 the ring sits
                    // at 0,2 and the dot at 3,5, both with their centre at y 9.5.
                    Rectangle ellipseRect = new Rectangle(innerRect.X, innerRect.Y + (innerRect.Height - outerRingSize) / 2, outerRingSize, outerRingSize);
                    Rectangle innerEllipseRect = new Rectangle(ellipseRect.X + (ellipseRect.Width - innerRingSize) / 2, (innerRect.Y + (innerRect.Height - innerRingSize) / 2), innerRingSize, innerRingSize);
                    graph.DrawEllipse(new Pen(checkColor, 1.5f), ellipseRect);
                    if (Checked)
                        graph.FillEllipse(new SolidBrush(checkColor), innerEllipseRect);
                };

                if (_buttonStyle == RadioButtonStyle.Standard)
                {
                    graph.SmoothingMode = SmoothingMode.HighQuality;
                    DrawCircularSelection();

                    // The text starts 5 pixels right of the ring, at innerRect.X + 20, and takes
                    // the remaining width.
                    Rectangle textRect = new Rectangle(innerRect.X + outerRingSize + 5, innerRect.Y, innerRect.Width - (outerRingSize + 5), innerRect.Height);
                    TextRenderer.DrawText(graph, Text, _font, textRect, checkedText, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
                }
                else if (_buttonStyle == RadioButtonStyle.Line)
                {
                    graph.SmoothingMode = SmoothingMode.None;
                    // No line is drawn when the button is unchecked or disabled; the text is still
                    // drawn, in checkColor.
                    if (Checked && Enabled)
                    {
                        Pen linePen = new Pen(checkColor, 1);
                        // A null side falls back to the bottom edge, the same line LineSide.Bottom
                        // draws.
                        if (_selectionLineSide != null)
                        {
                            switch (_selectionLineSide)
                            {
                                case LineSide.Left:
                                    graph.DrawLine(linePen, new Point(innerRect.Left, innerRect.Bottom), new Point(innerRect.Left, innerRect.Top));
                                    break;
                                case LineSide.Right:
                                    graph.DrawLine(linePen, new Point(innerRect.Right, innerRect.Bottom), new Point(innerRect.Right, innerRect.Top));
                                    break;
                                case LineSide.Top:
                                    graph.DrawLine(linePen, new Point(innerRect.Left, innerRect.Top), new Point(innerRect.Right, innerRect.Top));
                                    break;
                                case LineSide.Bottom:
                                    graph.DrawLine(linePen, new Point(innerRect.Left, innerRect.Bottom), new Point(innerRect.Right, innerRect.Bottom));
                                    break;
                            }
                        }
                        else
                            graph.DrawLine(linePen, new Point(innerRect.Left, innerRect.Bottom), new Point(innerRect.Right, innerRect.Bottom));
                    }

                    TextRenderer.DrawText(graph, Text, _font, innerRect, checkColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
                }
                else if (_buttonStyle == RadioButtonStyle.Button)
                {
                    graph.SmoothingMode = SmoothingMode.HighQuality;
                    // Draws the outline around baseRect, then the ring, then the centred text, all
                    // in checkColor.
                    graph.DrawRectangle(new Pen(checkColor), baseRect);
                    DrawCircularSelection();
                    TextRenderer.DrawText(graph, Text, _font, innerRect, checkColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
                }
                else if (_buttonStyle == RadioButtonStyle.Blank)
                {
                    // A checked button is filled entirely with _checkedColor over the earlier
                    // clear. An unchecked one keeps that clear, which may be the hover colour
                    // OnMouseEnter put in base.BackColor.
                    if (Checked)
                        graph.Clear(_checkedColor);

                    Rectangle textRectangle = ClientRectangle;
                    // Negative Inflate shrinks each side, then Offset moves the rectangle. For a
                    // 100x30 control with Padding 4 this gives 4,4,92,22 and then 8,8,92,22; only
                    // the Left and Top padding values are read.
                    textRectangle.Inflate(-Padding.Left, -Padding.Top);
                    textRectangle.Offset(Padding.Left, Padding.Top);

                    TextFormatFlags flags = TextFormatFlags.NoPadding;
                    // Maps the nine ContentAlignment values to TextFormatFlags. Any other value
                    // leaves only NoPadding, which draws at top left.
                    switch (TextAlign)
                    {
                        case ContentAlignment.TopLeft:
                            flags |= TextFormatFlags.Top | TextFormatFlags.Left;
                            break;
                        case ContentAlignment.TopCenter:
                            flags |= TextFormatFlags.Top | TextFormatFlags.HorizontalCenter;
                            break;
                        case ContentAlignment.TopRight:
                            flags |= TextFormatFlags.Top | TextFormatFlags.Right;
                            break;
                        case ContentAlignment.MiddleLeft:
                            flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.Left;
                            break;
                        case ContentAlignment.MiddleCenter:
                            flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter;
                            break;
                        case ContentAlignment.MiddleRight:
                            flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.Right;
                            break;
                        case ContentAlignment.BottomLeft:
                            flags |= TextFormatFlags.Bottom | TextFormatFlags.Left;
                            break;
                        case ContentAlignment.BottomCenter:
                            flags |= TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
                            break;
                        case ContentAlignment.BottomRight:
                            flags |= TextFormatFlags.Bottom | TextFormatFlags.Right;
                            break;
                    }
                    TextRenderer.DrawText(graph, Text, _font, textRectangle, checkedText, flags);
                }

                // The image is drawn after the text, at its own size and unscaled, and placed
                // inside innerRect by ImageAlign. For example, MiddleRight with a 16x16 image in
                // 3,3,93,14 puts it at 80,2. Unlisted alignments centre it.
                if (Image != null)
                {
                    Size imageSize = Image.Size;
                    Rectangle imageBounds;

                    switch (ImageAlign)
                    {
                        case ContentAlignment.TopLeft:
                            imageBounds = new Rectangle(innerRect.X, innerRect.Y, imageSize.Width, imageSize.Height);
                            break;
                        case ContentAlignment.TopCenter:
                            imageBounds = new Rectangle(innerRect.X + (innerRect.Width - imageSize.Width) / 2, innerRect.Y, imageSize.Width, imageSize.Height);
                            break;
                        case ContentAlignment.TopRight:
                            imageBounds = new Rectangle(innerRect.X + innerRect.Width - imageSize.Width, innerRect.Y, imageSize.Width, imageSize.Height);
                            break;
                        case ContentAlignment.MiddleLeft:
                            imageBounds = new Rectangle(innerRect.X, innerRect.Y + (innerRect.Height - imageSize.Height) / 2, imageSize.Width, imageSize.Height);
                            break;
                        case ContentAlignment.MiddleCenter:
                            imageBounds = new Rectangle(innerRect.X + (innerRect.Width - imageSize.Width) / 2, innerRect.Y + (innerRect.Height - imageSize.Height) / 2, imageSize.Width, imageSize.Height);
                            break;
                        case ContentAlignment.MiddleRight:
                            imageBounds = new Rectangle(innerRect.X + innerRect.Width - imageSize.Width, innerRect.Y + (innerRect.Height - imageSize.Height) / 2, imageSize.Width, imageSize.Height);
                            break;
                        case ContentAlignment.BottomLeft:
                            imageBounds = new Rectangle(innerRect.X, innerRect.Y + innerRect.Height - imageSize.Height, imageSize.Width, imageSize.Height);
                            break;
                        case ContentAlignment.BottomCenter:
                            imageBounds = new Rectangle(innerRect.X + (innerRect.Width - imageSize.Width) / 2, innerRect.Y + innerRect.Height - imageSize.Height, imageSize.Width, imageSize.Height);
                            break;
                        case ContentAlignment.BottomRight:
                            imageBounds = new Rectangle(innerRect.X + innerRect.Width - imageSize.Width, innerRect.Y + innerRect.Height - imageSize.Height, imageSize.Width, imageSize.Height);
                            break;
                        default:
                            imageBounds = new Rectangle(innerRect.X + (innerRect.Width - imageSize.Width) / 2, innerRect.Y + (innerRect.Height - imageSize.Height) / 2, imageSize.Width, imageSize.Height);
                            break;
                    }

                    graph.DrawImage(Image, imageBounds);
                }

                Paint?.Invoke(this, pevent);
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnPaint)); } catch (Exception) { }
            }
        }

        protected override async void OnMouseEnter(EventArgs eventargs)
        {
            try
            {
                base.OnMouseEnter(eventargs);

                // Hover recolouring applies to the Blank style only, and only when HoverColor is
                // set; base.OnMouseEnter has already run by this point.
                if (_buttonStyle != RadioButtonStyle.Blank)
                    return;

                if (HoverColor == null)
                    return;

                // A checked button keeps its fill. Only base.BackColor changes, so _backColor
                // still holds the colour to restore.
                if (!Checked)
                {
                    base.BackColor = (Color)HoverColor;
                }
                Invalidate();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnMouseEnter)); } catch (Exception) { }
            }
        }

        protected override async void OnMouseLeave(EventArgs eventargs)
        {
            try
            {
                base.OnMouseLeave(eventargs);

                if (_buttonStyle != RadioButtonStyle.Blank)
                    return;

                // Restores _backColor for unchecked buttons even when HoverColor is null; in that
                // case nothing visible changes.
                if (!Checked)
                {
                    base.BackColor = _backColor;
                }
                Invalidate();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnMouseLeave)); } catch (Exception) { }
            }
        }

        protected override async void OnCheckedChanged(EventArgs e)
        {
            try
            {
                base.OnCheckedChanged(e);

                if (_buttonStyle != RadioButtonStyle.Blank)
                    return;

                // When a Blank-style button becomes unchecked, the hover or earlier colour is
                // replaced by _backColor. Becoming checked needs no change here because OnPaint
                // fills with _checkedColor.
                if (!Checked)
                {
                    base.BackColor = _backColor;
                    Invalidate();
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnCheckedChanged)); } catch (Exception) { }
            }
        }

        protected override async void Dispose(bool disposing)
        {
            try
            {
                // Unsubscribes from the static event first; otherwise the event keeps this control
                // reachable and the handler can run on a disposed control.
                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
                base.Dispose(disposing);
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(Dispose)); } catch (Exception) { }
            }
        }
        #endregion
    }
}
