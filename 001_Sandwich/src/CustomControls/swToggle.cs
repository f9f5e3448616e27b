/*
 * A toggle switch drawn entirely by hand: a thin bar, a round grip at one end of it and a caption
 * to the right, all laid out as one block that can be aligned anywhere inside the padded client
 * area. SetToggleRectangles computes the block, grip, bar and caption rectangles into fields
 * whenever something that affects them changes. OnPaint, the click handler and hover tracking only
 * read those fields. Clicking inside the block flips Checked, which moves the grip, raises
 * CheckedChanged and repaints. A separate enabled flag blocks hover and clicks and switches to
 * disabled colors, and exceptions in overrides are logged.
 */
using MITEVEX.Engine.Logging;
using Sandwich.Theming;
using System.ComponentModel;

namespace Sandwich.CustomControls
{
    public partial class swToggle : UserControl
    {
        #region Fields
        /// <summary>
        /// The caption is kept here rather than in base.Text; it is measured for layout and drawn
        /// by OnPaint.
        /// </summary>
        private string _text;
        private ContentAlignment _alignment = ContentAlignment.TopLeft;
        private bool _checked;
        public bool _enabled = true;
        /// <summary>
        /// Hover flag, true while the pointer is inside _controlRect. It picks the grip color and
        /// decides whether a click toggles.
        /// </summary>
        private bool _mouseEnter;
        /// <summary>
        /// Layout cache filled by SetToggleRectangles. All four rectangles must be recomputed when
        /// size, padding, text, alignment or Checked changes.
        /// </summary>
        private Rectangle _controlRect;
        private Rectangle _toggleRect;
        private Rectangle _barRect;
        private Rectangle _textRect;
        #endregion

        #region Properties
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor { get => base.BackColor; set => base.BackColor = value; }

        [DefaultValue(ContentAlignment.TopLeft)]
        [Localizable(true)]
        public ContentAlignment Alignment
        {
            get { return _alignment; }
            set
            {
                _alignment = value;
                SetToggleRectangles();
                Invalidate();
            }
        }

        /// <summary>
        /// Hides Control.Enabled, so the base control keeps receiving mouse events and each handler
        /// checks this flag. Disabling also drops the hover flag so the grip does not stay
        /// highlighted.
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; if (!_enabled) { _mouseEnter = false; } Invalidate(); }
        }

        public new Padding Padding
        {
            get { return base.Padding; }
            // Hides the base property so that a padding change recomputes the layout.
            set { base.Padding = value; SetToggleRectangles(); }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return _text; }
            set { _text = value; SetToggleRectangles(); Invalidate(); }
        }

        public bool Checked
        {
            get { return _checked; }
            // Every assignment, even of the same value or from code, recomputes the grip position,
            // raises CheckedChanged and repaints.
            set { _checked = value; SetToggleRectangles(); CheckedChanged?.Invoke(this, EventArgs.Empty); Invalidate(); }
        }

        public event EventHandler CheckedChanged;
        #endregion

        #region Constructor
        public swToggle()
        {
            InitializeComponent();
            this.DoubleBuffered = true;
            // Layout is computed after InitializeComponent has set the size. DoubleBuffered
            // reduces flicker from the repaint on every mouse move.
            SetToggleRectangles();
        }
        #endregion

        #region Functions
        /// <summary>
        /// Builds a block that is 30 plus the caption width wide and max(caption height, 12) tall,
        /// placed in the padded client area by Alignment. The center cases use integer halves, and
        /// an undefined enum value puts the block at 0,0 with no padding.
        /// </summary>
        private void SetToggleRectangles()
        {
            Rectangle clientRect = new Rectangle(Padding.Left, Padding.Top, this.Width - (Padding.Left + Padding.Right), this.Height - (Padding.Top + Padding.Bottom));
            Rectangle rectangle;
            Size textSize = TextRenderer.MeasureText(_text, this.Font);
            int height = Math.Max(textSize.Height, 12);
            int buttonDiameter = 12;
            int textWidth = textSize.Width;
            int width = 30 + textWidth;
            switch (_alignment)
            {
                case ContentAlignment.TopLeft:
                    rectangle = new Rectangle(clientRect.Left, clientRect.Top, width, height);
                    break;
                case ContentAlignment.TopCenter:
                    rectangle = new Rectangle(clientRect.Left + (clientRect.Width - width) / 2, clientRect.Top, width, height);
                    break;
                case ContentAlignment.TopRight:
                    rectangle = new Rectangle((clientRect.Left + clientRect.Width) - width, clientRect.Top, width, height);
                    break;
                case ContentAlignment.MiddleLeft:
                    rectangle = new Rectangle(clientRect.Left, clientRect.Top + (clientRect.Height - height) / 2, width, height);
                    break;
                case ContentAlignment.MiddleCenter:
                    rectangle = new Rectangle(clientRect.Left + (clientRect.Width - width) / 2, clientRect.Top + (clientRect.Height - height) / 2, width, height);
                    break;
                case ContentAlignment.MiddleRight:
                    rectangle = new Rectangle((clientRect.Left + clientRect.Width) - width, clientRect.Top + (clientRect.Height - height) / 2, width, height);
                    break;
                case ContentAlignment.BottomLeft:
                    rectangle = new Rectangle(clientRect.Left, (clientRect.Top + clientRect.Height) - height, width, height);
                    break;
                case ContentAlignment.BottomCenter:
                    rectangle = new Rectangle(clientRect.Left + (clientRect.Width - width) / 2, (clientRect.Top + clientRect.Height) - height, width, height);
                    break;
                case ContentAlignment.BottomRight:
                    rectangle = new Rectangle((clientRect.Left + clientRect.Width) - width, (clientRect.Top + clientRect.Height) - height, width, height);
                    break;
                default:
                    rectangle = new Rectangle(0, 0, width, height);
                    break;
            }
            _controlRect = rectangle;
            // When checked, the 12-pixel grip sits at block left + 30 - height, the bar's right
            // end; unchecked, it sits at the left edge. Example with a 40x15 caption: the block is
            // 70 wide, the checked grip is at left+15, and the vertical offset is (15-12)/2 = 1.
            if (_checked)
            {
                _toggleRect = new Rectangle((_controlRect.Left + _controlRect.Width) - (height + textWidth), _controlRect.Top + ((height - buttonDiameter) / 2), buttonDiameter, buttonDiameter);
            }
            else
            {
                _toggleRect = new Rectangle(_controlRect.Left, _controlRect.Top + ((height - buttonDiameter) / 2), buttonDiameter, buttonDiameter);
            }
            // The bar is 6 tall, starts half a block height in and is 30 - height wide, so a
            // taller caption shortens it. Height 15 gives x at left+7, a y offset of 4 and a width
            // of 15; with no caption, height 12 gives a width of 18.
            _barRect = new Rectangle(_controlRect.Left + (height / 2), _controlRect.Top + ((height - (buttonDiameter / 2)) / 2), _controlRect.Width - (height + textWidth), buttonDiameter / 2);
            // The caption starts after the bar width, the grip width and a 5-pixel gap (15 + 12 +
            // 5 = left+32 in the example) and spans the block's height.
            _textRect = new Rectangle(_controlRect.Left + _barRect.Width + _toggleRect.Width + 5, _controlRect.Top, textWidth, _controlRect.Height);
        }
        #endregion

        #region Events
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);
                Graphics graphics = e.Graphics;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                Color barColor = Checked ? ThemeColors.TGL_BarHighlightColor : ThemeColors.TGL_BarColor;
                if (!_enabled)
                    barColor = ThemeColors.DisabledGray;
                graphics.FillRectangle(new SolidBrush(barColor), _barRect);

                Color toggleColor = _mouseEnter ? ThemeColors.TGL_GripHitColor : ThemeColors.TGL_GripColor;
                if (!_enabled)
                    toggleColor = ThemeColors.SLD_DisabledColor;
                graphics.FillEllipse(new SolidBrush(toggleColor), _toggleRect);

                // TextFormatFlags.Left and Top are zero, so OR-ing Right or HorizontalCenter onto
                // the starting Left still gives that alignment. The caption is aligned within its
                // own rectangle and cut with an ellipsis when too long.
                TextFormatFlags flags = TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPadding;

                switch (Alignment)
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
                Color textColor = _enabled ? ThemeColors.TGL_TextColor : ThemeColors.DisabledGray;
                TextRenderer.DrawText(graphics, _text, Font, _textRect, textColor, flags);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnPaint");
            }
        }

        protected override void OnClick(EventArgs e)
        {
            try
            {
                base.OnClick(e);
                if (!_enabled)
                    return;
                // A click toggles only when the last mouse move found the pointer inside the
                // block, so clicks on empty padding are ignored.
                if (_mouseEnter)
                {
                    Checked = !Checked;
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnClick");
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                base.OnMouseMove(e);
                if (!_enabled)
                    return;
                // Repaints on every move so the grip color follows the hover state.
                _mouseEnter = _controlRect.Contains(e.Location);
                Invalidate();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnMouseMove");
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            try
            {
                base.OnMouseLeave(e);
                if (!_enabled)
                    return;
                // Clears hover when the pointer leaves the control, since no further move event
                // would clear it.
                _mouseEnter = false;
                Invalidate();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnMouseLeave");
            }
        }

        protected override void OnResize(EventArgs e)
        {
            try
            {
                base.OnResize(e);
                // Recomputed on resize because the centered, right and bottom alignments depend on
                // the client size.
                SetToggleRectangles();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnResize");
            }
        }
        #endregion
    }
}
