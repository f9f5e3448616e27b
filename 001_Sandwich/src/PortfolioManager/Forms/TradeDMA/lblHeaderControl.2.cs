/*
 * Draws a label as two rows: a small heading in the top half and a larger bold value in the bottom
 * half, with the control's width fitted to the wider text. Setting Value or SecondaryValue
 * re-measures and resizes the control, and setting Value also ends the loading state. When
 * HasSecondaryText is true, hovering swaps the display to the secondary heading, value and colour
 * until the mouse leaves. While loading, the bottom row shows the Image centred, or a "loading..."
 * text when no image is set. Errors in painting and mouse handling are logged, not rethrown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MITEVEX.Engine.Logging;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public class lblHeaderControl : Label
    {
        private string _heading = "";
        private string _value = "";
        private string _secondaryHeading = "";
        private string _secondaryValue = "";

        private Font _valueFont = new Font("Segoe UI", 10.25f, FontStyle.Bold);
        private Font _headingFont = new Font("Segoe UI", 8.25f);

        private bool _isLoading = false;
        private bool _mouseEnter = false;

        /// <summary>
        /// Hidden from designer serialization, so the form designer does not save a width; SetWidth
        /// sets it from the measured text.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new int Width { get => base.Width; set => base.Width = value; }

        public string Heading { get => _heading; set { _heading = value; Invalidate(); } }
        /// <summary>
        /// Assigning a value ends the loading state, so showing SetIsLoading(true) and then setting
        /// Value replaces the placeholder with the result.
        /// </summary>
        public string Value { get => _value; set { _value = value; SetWidth(); SetIsLoading(false); Invalidate(); } }

        public string SecondaryHeading { get => _secondaryHeading; set { _secondaryHeading = value; Invalidate(); } }
        public string SecondaryValue { get => _secondaryValue; set { _secondaryValue = value; SetWidth(); Invalidate(); } }

        public Color ValueColor { get; set; }
        public Color SecondaryValueColor { get; set; }
        public bool HasSecondaryText { get; set; } = false;

        public void SetIsLoading(bool isLoading)
        {
            _isLoading = isLoading;
            Invalidate();
        }

        /// <summary>
        /// The width is the wider of the heading and value widths plus 20 pixels, e.g. a 60 px
        /// heading and an 85 px value give 105. Secondary texts count only if HasSecondaryText is
        /// already true, so set that flag before assigning values. Changing Heading alone does not
        /// resize.
        /// </summary>
        private void SetWidth()
        {
            var primaryReadingWidth = TextRenderer.MeasureText(Heading, _headingFont).Width;
            var primaryValueWidth = TextRenderer.MeasureText(Value, _valueFont).Width;

            if (HasSecondaryText)
            {
                primaryReadingWidth = Math.Max(primaryReadingWidth, TextRenderer.MeasureText(SecondaryHeading, _headingFont).Width);
                primaryValueWidth = Math.Max(primaryValueWidth, TextRenderer.MeasureText(SecondaryValue, _valueFont).Width);
            }

            var maxWidth = Math.Max(primaryReadingWidth, primaryValueWidth) + 20;
            Width = maxWidth;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                Graphics graphics = e.Graphics;
                Rectangle rect = new Rectangle(0, 0, Width, Height);

                graphics.Clear(BackColor);

                // Each row gets half the height; with an odd height such as 41 both rows are 20
                // and the last pixel row stays empty.
                var heading = new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height / 2);
                var value = new Rectangle(rect.Left, heading.Bottom, rect.Width, rect.Height / 2);

                string primaryTextToShow = "";
                string secondaryTextToShow = "";

                Color primaryTextColor;

                if (HasSecondaryText)
                {
                    // On hover the secondary pair and its colour replace the primary ones in the
                    // same two rows.
                    primaryTextToShow = _mouseEnter ? SecondaryHeading : Heading;
                    secondaryTextToShow = _mouseEnter ? SecondaryValue : Value;
                    primaryTextColor = _mouseEnter ? SecondaryValueColor : ValueColor;
                }
                else
                {
                    primaryTextToShow = Heading;
                    secondaryTextToShow = Value;
                    primaryTextColor = ValueColor;
                }

                TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPadding;

                // The heading is bottom-aligned in the top row and the value is top-aligned in the
                // bottom row, so the two texts meet at the middle.
                TextRenderer.DrawText(
                    graphics,
                    primaryTextToShow,
                    _headingFont,
                    heading,
                    ThemeColors.LBL_DMAPlainText,
                    flags | TextFormatFlags.Bottom);

                if (_isLoading)
                {
                    if (Image != null)
                    {
                        ImageAnimator.UpdateFrames(Image);
                        Rectangle destRect;
                        using (Bitmap bitmap = new Bitmap(Image.Width, Image.Height))
                        {
                            using (Graphics graphics1 = Graphics.FromImage(bitmap))
                            {
                                graphics1.DrawImage(Image, 0, 0);
                            }
                        }

                        // Centres the image in the bottom row, e.g. a 100x20 row and a 16x16 image
                        // give an offset of 42 from the left and 2 from the top.
                        destRect = new Rectangle(value.Left + ((value.Width - Image.Width) / 2), value.Top + ((value.Height - Image.Height) / 2), Image.Width, Image.Height);
                        graphics.DrawImage(Image, destRect);
                        // Returning here leaves out the value text while loading.
                        return;
                    }

                    // Without an image, the loading state shows plain grey text in the bottom row.
                    TextRenderer.DrawText(
                        graphics,
                        "loading...",
                        new Font("Segoe UI", 8f),
                        value,
                        ThemeColors.DimGray);
                    return;
                }

                TextRenderer.DrawText(
                    graphics,
                    secondaryTextToShow,
                    _valueFont,
                    value,
                    primaryTextColor,
                    flags | TextFormatFlags.Top);
            }
            catch (Exception ex)
            {
                // A failed paint is logged and leaves whatever was already drawn.
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnPaint");
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            try
            {
                base.OnMouseEnter(e);
                // The flag is set even without secondary text, but only a control that swaps texts
                // needs repainting.
                _mouseEnter = true;

                if (HasSecondaryText)
                {
                    Invalidate();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnMouseEnter");
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            try
            {
                base.OnMouseLeave(e);
                _mouseEnter = false;

                if (HasSecondaryText)
                {
                    Invalidate();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnMouseLeave");
            }
        }
    }
}
