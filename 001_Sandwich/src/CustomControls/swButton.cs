/*
 * Draws a flat button entirely by hand. Its back, fore and border colors are looked up from theme
 * colors by the Style option, and a Style change or a theme change forces a repaint. Mouse enter,
 * leave, down and up events set two flags and invalidate. OnPaint reads those flags to choose a
 * hover or pressed shade, then draws the border, places the optional image, draws the text and
 * raises its own Paint event. Exceptions in the handlers are sent to the UI logger, and failures
 * of the logger itself are swallowed. The constructor subscribes to the theme event and Dispose
 * unsubscribes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.IdentityModel.Tokens;

namespace Sandwich.CustomControls
{
    using Sandwich.ServiceProviders;
    using Sandwich.Theming;
    using Theming;

    public class swButton : Button
    {
        /// <summary>
        /// This hides Control.Paint. OnPaint never calls base.OnPaint, so handlers attached through
        /// the base event are not raised by this class. Handlers attached here run after all custom
        /// drawing and can paint on top.
        /// </summary>
        public new event PaintEventHandler Paint;

        private ThemeStyleOption _style;

        /// <summary>
        /// Invalidate makes the next paint pick up the colors for the new option.
        /// </summary>
        public ThemeStyleOption Style
        {
            get { return _style; }
            set
            {
                _style = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Only the getter is overridden, so assignments still reach the base setter while reads
        /// return the theme color. An option without its own case falls back to option one.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Color BackColor
        {
            get
            {
                switch (_style)
                {
                    case ThemeStyleOption.StyleOptionOne:
                        return ThemeColors.BTN_BackColor1;
                    case ThemeStyleOption.StyleOptionTwo:
                        return ThemeColors.BTN_BackColor2;
                    case ThemeStyleOption.StyleOptionThree:
                        return ThemeColors.BTN_BackColor3;
                    case ThemeStyleOption.StyleOptionFour:
                        return ThemeColors.BTN_BackColor4;
                    case ThemeStyleOption.StyleOptionFive:
                        return ThemeColors.BTN_BackColor5;
                    case ThemeStyleOption.StyleOptionSix:
                        return ThemeColors.BTN_BackColor6;
                    default:
                        return ThemeColors.BTN_BackColor1;
                }
            }
        }

        /// <summary>
        /// The getter picks the theme color for the current style, with option one as the fallback;
        /// OnPaint uses it only while the control is enabled.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Color ForeColor
        {
            get
            {
                switch (_style)
                {
                    case ThemeStyleOption.StyleOptionOne:
                        return ThemeColors.BTN_ForeColor1;
                    case ThemeStyleOption.StyleOptionTwo:
                        return ThemeColors.BTN_ForeColor2;
                    case ThemeStyleOption.StyleOptionThree:
                        return ThemeColors.BTN_ForeColor3;
                    case ThemeStyleOption.StyleOptionFour:
                        return ThemeColors.BTN_ForeColor4;
                    case ThemeStyleOption.StyleOptionFive:
                        return ThemeColors.BTN_ForeColor5;
                    case ThemeStyleOption.StyleOptionSix:
                        return ThemeColors.BTN_ForeColor6;
                    default:
                        return ThemeColors.BTN_ForeColor1;
                }
            }
        }

        /// <summary>
        /// OnPaint reads this only when ShowBorder is true.
        /// </summary>
        public Color BorderColor
        {
            get
            {
                switch (_style)
                {
                    case ThemeStyleOption.StyleOptionOne:
                        return ThemeColors.BTN_BorderColor1;
                    case ThemeStyleOption.StyleOptionTwo:
                        return ThemeColors.BTN_BorderColor2;
                    case ThemeStyleOption.StyleOptionThree:
                        return ThemeColors.BTN_BorderColor3;
                    case ThemeStyleOption.StyleOptionFour:
                        return ThemeColors.BTN_BorderColor4;
                    case ThemeStyleOption.StyleOptionFive:
                        return ThemeColors.BTN_BorderColor5;
                    case ThemeStyleOption.StyleOptionSix:
                        return ThemeColors.BTN_BorderColor6;
                    default:
                        return ThemeColors.BTN_BorderColor1;
                }
            }
        }

        /// <summary>
        /// Reads return the private font field, and the setter also pushes the value to base.Font
        /// so both stay in step.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Font Font
        {
            get { return _font; }
            set
            {
                _font = value;
                base.Font = _font;
            }
        }

        /// <summary>
        /// This starts as its own Segoe UI 9 instance, separate from the one the constructor
        /// assigns to base.Font.
        /// </summary>
        private Font _font = new Font("Segoe UI", 9);

        private FontStyle _fontStyle;

        /// <summary>
        /// The new font keeps the family and size of the current Font and swaps in only the style.
        /// </summary>
        public FontStyle FontStyle
        {
            get { return _fontStyle; }
            set
            {
                _fontStyle = value;
                Font = new Font(Font, _fontStyle);
                base.Font = new Font(Font, _fontStyle);
            }
        }

        private FlatStyle _flatstyle;

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new FlatStyle FlatStyle
        {
            get { return _flatstyle; }
            set
            {
                _flatstyle = value;

                base.FlatStyle = value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new FlatButtonAppearance FlatAppearance
        {
            get { return base.FlatAppearance; }
        }

        /// <summary>
        /// This is returned by Image while the control is disabled. If it is left null, a disabled
        /// button draws no image.
        /// </summary>
        public Image ImageDisabled { get; set; }

        private Image _image;

        /// <summary>
        /// This hides Button.Image and the value is kept in a private field, so only this class's
        /// OnPaint draws it.
        /// </summary>
        public new Image Image
        {
            get
            {
                if (!Enabled)
                    return ImageDisabled;

                return _image;
            }
            set { _image = value; }
        }

        private bool _showBorder = true;

        public bool ShowBorder
        {
            get { return _showBorder; }
            set
            {
                _showBorder = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The theme event is subscribed here and removed in Dispose; that removal keeps the event
        /// from holding the button after disposal. The base stays Flat whatever the hiding
        /// FlatStyle property reports.
        /// </summary>
        public swButton()
        {
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            base.FlatStyle = FlatStyle.Flat;
            base.Font = new Font("Segoe UI", 9);
        }

        /// <summary>
        /// With a zero border size, the flat border color follows the stored base back color, not
        /// the themed getter. Then a repaint pulls the new theme colors.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                if (FlatAppearance.BorderSize == 0)
                {
                    FlatAppearance.BorderColor = base.BackColor;
                }

                Invalidate();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        private bool _mouseDown;

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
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

        /// <summary>
        /// All drawing happens here because base.OnPaint is never called. The order is background,
        /// border, image, text, then the Paint event.
        /// </summary>
        protected override async void OnPaint(PaintEventArgs pevent)
        {
            try
            {

                // Get graphics from the button
                Graphics g = pevent.Graphics;

                // With an offset of 20, the shift flips to -20 if the back color is white, or
                // would become white after one or two shifts. Otherwise it stays +20. Pressed uses
                // twice the shift, so it is 40 away from the back color in the same direction as
                // hover.
                int offset = 20;

                // Calculate Shift (lighter or darker back color)
                var shiftFactor = (
                                    BackColor.ColorsMatch(Color.White) ||
                                    ThemeColors.ShiftColor(BackColor, offset).ColorsMatch(Color.White) ||
                                    ThemeColors.ShiftColor(BackColor, 2 * offset).ColorsMatch(Color.White)
                                  ) ? -offset : offset;

                // Apply Shift (1 for onHoover color, and 2 for onMouseDown color)
                var ONH_Color = ThemeColors.ShiftColor(BackColor, shiftFactor);
                var DWN_Color = ThemeColors.ShiftColor(BackColor, shiftFactor * 2);
                var BackColor_ = BackColor;

                // In the designer the plain back color is always used. At run time the pressed
                // shade needs both flags, so holding the button while the pointer is outside shows
                // the plain color.
                if (!DesignMode)
                {
                    BackColor_ = !_mouseEnter ? BackColor : _mouseDown ? DWN_Color : ONH_Color;
                }

                g.Clear(BackColor_);
                g.FillRectangle(new SolidBrush(BackColor_), new Rectangle(0, 0, Width - 1, Height - 1));

                // Border
                if (_showBorder)
                    g.DrawRectangle(new Pen(BorderColor), new Rectangle(0, 0, Width - 1, Height - 1));

                // Text bounds
                Rectangle rectText = new Rectangle(
                    Padding.Left,
                    Padding.Top,
                    Width - (Padding.Left + Padding.Right),
                    Height - (Padding.Top + Padding.Bottom));

                // Only the left-aligned image cases shift the text rectangle right, by the image
                // width plus a 5 px gap. Example: padding 4 and a 16 px image at MiddleLeft put
                // the image at x 4 and the text at x 25, 21 px narrower. The center and right
                // cases leave the text where it was.
                if (Image != null)
                {
                    // Draw image
                    Size size = Image.Size;

                    Rectangle rectImage;

                    switch (ImageAlign)
                    {
                        case ContentAlignment.TopLeft:
                            rectImage = new Rectangle(
                                rectText.X,
                                rectText.Y,
                                size.Width,
                                size.Height);
                            rectText.X = rectImage.Right + 5;
                            rectText.Width -= rectImage.Width + 5;
                            break;

                        case ContentAlignment.TopCenter:
                            rectImage = new Rectangle(
                                rectText.X + (rectText.Width - size.Width) / 2,
                                rectText.Y,
                                size.Width,
                                size.Height);
                            break;

                        case ContentAlignment.TopRight:
                            rectImage = new Rectangle(
                                rectText.X + rectText.Width - size.Width,
                                rectText.Y,
                                size.Width,
                                size.Height);
                            break;

                        case ContentAlignment.MiddleLeft:
                            rectImage = new Rectangle(
                                rectText.X,
                                rectText.Y + (rectText.Height - size.Height) / 2,
                                size.Width,
                                size.Height);
                            rectText.X = rectImage.Right + 5;
                            rectText.Width -= rectImage.Width + 5;
                            break;

                        // With centered text, the text rectangle moves right by image plus 5. The
                        // image is then placed 5 px left of the measured text. Example: text area
                        // x 0 width 100, image 16, text 40 wide. The text rectangle becomes x 21
                        // width 79, and the image x is 21 + 39 - 20 - 16 - 5 = 19, ending 5 px
                        // before the text start at 40.
                        case ContentAlignment.MiddleCenter:
                            rectImage = new Rectangle(
                                rectText.X + (rectText.Width - size.Width) / 2,
                                rectText.Y + (rectText.Height - size.Height) / 2,
                                size.Width,
                                size.Height);

                            if (TextAlign == ContentAlignment.MiddleCenter && !Text.IsNullOrEmpty())
                            {
                                rectText.X = rectText.X + rectImage.Width + 5;
                                rectText.Width -= rectImage.Width + 5;
                                rectImage.X = rectText.X + rectText.Width / 2 - TextRenderer.MeasureText(Text, Font).Width / 2 - size.Width - 5;
                            }

                            break;

                        case ContentAlignment.MiddleRight:
                            rectImage = new Rectangle(
                                rectText.X + rectText.Width - size.Width,
                                rectText.Y + (rectText.Height - size.Height) / 2,
                                size.Width,
                                size.Height);
                            break;

                        case ContentAlignment.BottomLeft:
                            rectImage = new Rectangle(
                                rectText.X,
                                rectText.Y + rectText.Height - size.Height,
                                size.Width,
                                size.Height);
                            rectText.X = rectImage.Right + 5;
                            rectText.Width -= rectImage.Width + 5;
                            break;

                        case ContentAlignment.BottomCenter:
                            rectImage = new Rectangle(
                                rectText.X + (rectText.Width - size.Width) / 2,
                                rectText.Y + rectText.Height - size.Height,
                                size.Width,
                                size.Height);
                            break;

                        case ContentAlignment.BottomRight:
                            rectImage = new Rectangle(
                                rectText.X + rectText.Width - size.Width,
                                rectText.Y + rectText.Height - size.Height,
                                size.Width,
                                size.Height);
                            break;

                        default:
                            rectImage = new Rectangle(
                                rectText.X + (rectText.Width - size.Width) / 2,
                                rectText.Y + (rectText.Height - size.Height) / 2,
                                size.Width,
                                size.Height);
                            break;
                    }

                    g.DrawImage(Image, rectImage);
                }

                // A disabled button ignores the style's fore color and uses the shared disabled
                // color.
                Color _textColor = Enabled ? ForeColor : ThemeColors.BTN_DisabledForeColor;

                // Draw text
                var textFormatFlags = TextFormatFlags.NoPadding | Forms.Utils.GetFormatFlagsFromContentAlignment(TextAlign);
                TextRenderer.DrawText(g, Text, Font, rectText, _textColor, textFormatFlags);

                // The delegate is copied to a local before invoking, so it cannot change between
                // the null check and the call.
                var p = Paint;
                p?.Invoke(this, pevent);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// This only wraps the base handler so its exceptions go to the logger.
        /// </summary>
        protected override async void OnMouseMove(MouseEventArgs mevent)
        {
            try
            {
                base.OnMouseMove(mevent);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        bool _mouseEnter;

        /// <summary>
        /// The hover flag is set after the base handler and then used by OnPaint to pick the hover
        /// or pressed shade.
        /// </summary>
        protected override async void OnMouseEnter(EventArgs e)
        {
            try
            {
                base.OnMouseEnter(e);
                _mouseEnter = true;
                Invalidate();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        protected override async void OnMouseLeave(EventArgs e)
        {
            try
            {
                base.OnMouseLeave(e);
                _mouseEnter = false;
                Invalidate();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// The static theme event is unsubscribed before base disposal. Errors are logged and
        /// swallowed, and disposal does not rethrow.
        /// </summary>
        protected override async void Dispose(bool disposing)
        {
            try
            {
                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
                base.Dispose(disposing);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }
    }
}
