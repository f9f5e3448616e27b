/*
 * Draws a two-line header cell: a small heading in the top half and a bold value in the bottom
 * half, both centred horizontally. When HasSecondaryText is true, hovering swaps in the secondary
 * heading, value and colour until the mouse leaves. Setting Value or SecondaryValue resizes the
 * control to fit, and a new Value also ends the loading state that SetIsLoading(true) starts,
 * during which Image or a "loading..." text replaces the value. Errors in painting and mouse
 * handling are logged and not rethrown.
 */
using System.ComponentModel;
using Sandwich.ServiceProviders;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public class lblHeaderControl : Label
    {
        private string _heading = "";
        private string _value = "";
        private string _secondaryHeading = "";
        private string _secondaryValue = "";
        private Color _valueColor = Color.Empty;
        private Color _secondaryValueColor = Color.Empty;
        private Font _valueFont = new Font("Segoe UI", 10.25f, FontStyle.Bold);
        private Font _headingFont = new Font("Segoe UI Semibold", 8.25f);
        /// <summary>
        /// _isLoading is set by SetIsLoading and cleared by any change to Value; _mouseEnter
        /// follows hover and chooses the secondary text in OnPaint.
        /// </summary>
        private bool _isLoading;
        private bool _mouseEnter;

        /// <summary>
        /// Hides the base Width from designer serialization, so a width set in the designer is not
        /// saved; at run time SetWidth assigns it through this property.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new int Width
        {
            get { return base.Width; }
            set { base.Width = value; }
        }

        public string Heading
        {
            get => _heading;
            set
            {
                // Unlike Value, a new heading does not resize the control, because the width is
                // recomputed only when Value or SecondaryValue changes.
                if (_heading == value)
                    return;

                _heading = value;

                Invalidate();
            }
        }

        public string Value
        {
            get => _value;
            set
            {
                // A changed value resizes the control and clears the loading state; assigning the
                // same text again returns here and leaves a loading indicator showing.
                if (_value == value)
                    return;

                _value = value;

                SetWidth();
                SetIsLoading(false);

                Invalidate();
            }
        }

        public string SecondaryHeading
        {
            get => _secondaryHeading;
            set
            {
                if (_secondaryHeading == value)
                    return;

                _secondaryHeading = value;

                Invalidate();
            }
        }

        public string SecondaryValue
        {
            get => _secondaryValue;
            set
            {
                if (_secondaryValue == value)
                    return;

                _secondaryValue = value;
                SetWidth();
                Invalidate();
            }
        }

        public Color ValueColor
        {
            get => _valueColor;
            set
            {
                if (_valueColor == value)
                    return;

                _valueColor = value;

                Invalidate();
            }
        }

        public Color SecondaryValueColor
        {
            get => _secondaryValueColor;
            set
            {
                if (_secondaryValueColor == value)
                    return;

                _secondaryValueColor = value;

                Invalidate();
            }
        }

        /// <summary>
        /// Set this before Value or SecondaryValue so SetWidth includes the secondary text, since
        /// toggling it alone neither resizes nor repaints.
        /// </summary>
        public bool HasSecondaryText { get; set; } = false;

        /// <summary>
        /// Only sets the flag and repaints; the stored value is kept and shows again once loading
        /// is set to false.
        /// </summary>
        public void SetIsLoading(bool isLoading)
        {
            _isLoading = isLoading;

            Invalidate();
        }

        /// <summary>
        /// Takes the wider of heading and value, each widened by its secondary counterpart when
        /// HasSecondaryText, plus 20 pixels of margin; a 60 px heading and an 85 px value give a
        /// width of 105.
        /// </summary>
        private void SetWidth()
        {
            int primaryHeadingWidth = TextRenderer.MeasureText(Heading, _headingFont).Width;
            int primaryValueWidth = TextRenderer.MeasureText(Value, _valueFont).Width;

            if (HasSecondaryText)
            {
                primaryHeadingWidth = Math.Max(primaryHeadingWidth, TextRenderer.MeasureText(SecondaryHeading, _headingFont).Width);
                primaryValueWidth = Math.Max(primaryValueWidth, TextRenderer.MeasureText(SecondaryValue, _valueFont).Width);
            }

            // Determine the maximum width between heading and value
            int maxWidth = Math.Max(primaryHeadingWidth, primaryValueWidth) + 20;
            Width = maxWidth;
        }

        protected override async void OnPaint(PaintEventArgs e)
        {
            try
            {
                Graphics g = e.Graphics;

                // The height is halved with integer division, so with a height of 41 each half is
                // 20 rows and the last row shows only background.
                Rectangle rect = new Rectangle(0, 0, Width, Height);
                g.Clear(BackColor); // Clear the background with the control's BackColor

                //create 2 rectangles to draw heading and value separately
                var headingRect = new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height / 2);
                var textRect = new Rectangle(rect.Left, headingRect.Bottom, rect.Width, rect.Height / 2);

                var heading = "";
                var value = "";
                Color valueColor;

                if (HasSecondaryText)
                {
                    // Hover matters only when secondary text exists; otherwise the primary text is
                    // drawn even while the mouse is over the control.
                    heading = _mouseEnter ? SecondaryHeading : Heading;
                    value = _mouseEnter ? SecondaryValue : Value;
                    valueColor = _mouseEnter ? SecondaryValueColor : ValueColor;
                }
                else
                {
                    heading = Heading;
                    value = Value;
                    valueColor = ValueColor;
                }

                TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPadding;

                //Center the heading text
                TextRenderer.DrawText(g, heading, _headingFont, headingRect, ThemeColors.LBL_DMASubText, flags | TextFormatFlags.Bottom);

                if (_isLoading)
                {
                    if (Image != null)
                    {
                        Rectangle iconRect;

                        // UpdateFrames moves an animated image to its current frame before
                        // drawing; the icon is centred in the lower half, so a 16 px image in a
                        // 100 px wide half starts at x 42.
                        ImageAnimator.UpdateFrames(Image);

                        // Create a new bitmap to draw the frame
                        using (Bitmap frameBitmap = new Bitmap(Image.Width, Image.Height))
                        {
                            using (Graphics frameGraphics = Graphics.FromImage(frameBitmap))
                            {
                                // Draw the frame onto the new bitmap
                                frameGraphics.DrawImage(Image, 0, 0);
                            }

                            // Calculate the position to center the image
                            iconRect = new Rectangle(
                                textRect.Left + ((textRect.Width - Image.Width) / 2),
                                textRect.Top + ((textRect.Height - Image.Height) / 2),
                                Image.Width,
                                Image.Height);
                        }

                        // Draw the image
                        g.DrawImage(Image, iconRect);

                    }
                    else
                    {
                        TextRenderer.DrawText(g, "loading...", new Font("Segoe UI", 8), textRect, ThemeColors.DimGray);
                    }
                }
                else
                {
                    // TextFormatFlags.Default adds no bits, so the value is centred horizontally
                    // and drawn from the top of the lower half.
                    TextRenderer.DrawText(g, value, _valueFont, textRect, valueColor, flags | TextFormatFlags.Default);
                }
            }
            catch (Exception ex)
            {
                // Failures of the logger are swallowed as well, so no exception leaves this async
                // void handler.
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "OnPaint");
                }
                catch (Exception)
                {
                }
            }
        }

        protected override async void OnMouseEnter(EventArgs e)
        {
            try
            {
                base.OnMouseEnter(e);
                // The flag is tracked even without secondary text, but a repaint is needed only
                // when hovering changes what is shown.
                _mouseEnter = true;

                if (HasSecondaryText)
                    Invalidate();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "OnMouseEnter");
                }
                catch (Exception)
                {
                }
            }
        }

        protected override async void OnMouseLeave(EventArgs e)
        {
            try
            {
                base.OnMouseLeave(e);
                // Clearing the flag restores the primary heading, value and colour on the next
                // paint.
                _mouseEnter = false;

                if (HasSecondaryText)
                    Invalidate();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "OnMouseLeave");
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
