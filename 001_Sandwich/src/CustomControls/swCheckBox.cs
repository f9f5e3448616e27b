/*
 * Draws a check box on a flat, borderless button-style CheckBox. base.OnPaint paints first, then
 * OnPaint overlays a 12 px square, the label taken from CheckBoxText, and a tick, a filled square
 * or a smaller inner square. The inner square for HalfChecked overrides the Checked look. Colors
 * come from theme values, and the back color copies the parent's whenever the parent or its back
 * color changes. A theme change only triggers a repaint.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Sandwich.CustomControls
{
    using Sandwich.ServiceProviders;
    using Sandwich.Theming;
    using Theming;

    public class swCheckBox : CheckBox
    {
        /// <summary>
        /// The setter does not invalidate, so a change shows at the next repaint.
        /// </summary>
        bool _lightColorFont;
        public bool LightColorFont
        {
            get
            {
                return _lightColorFont;
            }
            set
            {
                _lightColorFont = value;
            }
        }

        /// <summary>
        /// This is the text and box color for every state except a checked Box style or a disabled
        /// control.
        /// </summary>
        Color _textColor => _lightColorFont ? ThemeColors.CB_LightDeselectedForeColor : ThemeColors.CB_DeselectedForeColor;
            
        public enum Style
        {
            Tick,
            Box
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
        }

        Color _backColor;

        /// <summary>
        /// The setter also sets the flat mouse-down and checked back colors, so the base button
        /// paint keeps one background when pressed or checked.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get
            {
                return _backColor;
            }
            set
            {
                _backColor = value;
                base.BackColor = _backColor;
                FlatAppearance.MouseDownBackColor = value;
                FlatAppearance.CheckedBackColor = value;
            }
        }

        public Style CheckStyle { get; set; }

        public bool BoldFontOnCheck { get; set; }

        /// <summary>
        /// The constructor clears Text, so this property is the only label that gets drawn.
        /// </summary>
        public string CheckBoxText { get; set; } = "Remove Other Text";

        bool _halfChecked;

        /// <summary>
        /// HalfChecked is separate from Checked and CheckState. OnPaint draws the inner square
        /// instead of any check mark while it is true, and it also makes the font bold.
        /// </summary>
        public bool HalfChecked
        {
            get
            {
                return _halfChecked;
            }
            set
            {
                _halfChecked = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Button appearance with a flat, zero-size border leaves the base paint as a plain
        /// background. AutoSize is off so the custom layout keeps the size it was given.
        /// </summary>
        public swCheckBox()
        {
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            Appearance = Appearance.Button;
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            AutoSize = false;
            Text = "";
        }

        void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// A Box style that is checked switches to the selected color, and a disabled control
        /// overrides every other color choice.
        /// </summary>
        protected override async void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);

                var width = 12;
                var xoff = 2;

                // Configurations
                var g = e.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;

                var contentBounds = new Rectangle(Padding.Left,
                                  Padding.Top,
                                  Width - Padding.Right - Padding.Left,
                                  Height - Padding.Bottom - Padding.Top);

                var _textColor_ = CheckStyle == Style.Box && Checked
                                         ? ThemeColors.CB_SelectedForeColor
                                         : _textColor;

                if (!Enabled)
                {
                    _textColor_ = ThemeColors.CMS_ForeColorDisabled;
                }

                var _font = Font;

                // This parses as (BoldFontOnCheck && Checked) || HalfChecked, so HalfChecked makes
                // the font bold even when BoldFontOnCheck is false.
                if (BoldFontOnCheck && Checked || HalfChecked)
                {
                    _font = new Font(Font.FontFamily, Font.Size, FontStyle.Bold);
                }

                // Check box outline
                var contentBounds_ = new Rectangle(contentBounds.X + xoff, contentBounds.Y + (contentBounds.Height - width) / 2, width, width);
                g.DrawRectangle(new Pen(_textColor_), contentBounds_);

                // Draw text
                int wordSpace = 5;

                // The label starts 2 + 12 + 5 = 19 px into the content area. Its width subtracts
                // only the box and the gap, not the 2 px offset.
                Rectangle textBounds = new Rectangle(contentBounds.X + xoff + contentBounds_.Width + wordSpace, contentBounds.Y, contentBounds.Width - contentBounds_.Width - wordSpace, contentBounds.Height);

                TextRenderer.DrawText(g, CheckBoxText, _font, textBounds, _textColor_, TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter);

                // Full color when checked
                int distToBorder = 4;

                // The inner square is inset 4 px on each side, so the 12 px box gets a 4 px filled
                // square.
                if (HalfChecked)
                {
                    var halfChecked = new Rectangle(contentBounds_.X + distToBorder, contentBounds_.Y + distToBorder, contentBounds_.Width - 2 * distToBorder, contentBounds_.Height - 2 * distToBorder);

                    g.DrawRectangle(new Pen(_textColor_), halfChecked);
                    g.FillRectangle(new SolidBrush(_textColor_), halfChecked);
                }
                else
                {
                    if (Checked)
                    {
                        if (CheckStyle == Style.Tick)
                        {
                            // The tick is three points at fixed fractions of the box. For a box at
                            // (2,4) of size 12 they are (3.8,10), (6.8,13.6) and (12.2,5.8).
                            RectangleF rectangle = new RectangleF();
                            rectangle.X = contentBounds_.X;
                            rectangle.Y = contentBounds_.Y;
                            rectangle.Width = contentBounds_.Width;
                            rectangle.Height = contentBounds_.Height;

                            Pen pen = new Pen(_textColor_);
                            pen.Width = 1.6F;
                            var pointsF = new List<PointF>();
                            pointsF.Add(new PointF(rectangle.X + rectangle.Width * 0.15F, rectangle.Y + rectangle.Height * 0.5F));
                            pointsF.Add(new PointF(rectangle.X + rectangle.Width * 0.40F, rectangle.Y + rectangle.Height * 0.8F));
                            pointsF.Add(new PointF(rectangle.X + rectangle.Width * 0.85F, rectangle.Y + rectangle.Height * 0.15F));
                            e.Graphics.DrawLines(pen, pointsF.ToArray());
                        }
                        else
                        {
                            // In Box style a checked state fills the whole 12 px square with the
                            // selected color.
                            g.FillRectangle(new SolidBrush(_textColor_), contentBounds_);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Copying the parent color through this.BackColor also updates the flat pressed and
        /// checked colors, so the control blends with its new container.
        /// </summary>
        protected override async void OnParentChanged(EventArgs e)
        {
            try
            {
                base.OnParentChanged(e);
                if (Parent != null)
                {
                    base.BackColor = Parent.BackColor;
                    this.BackColor = Parent.BackColor;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// This keeps the back color in step when the parent's color changes later.
        /// </summary>
        protected override async void OnParentBackColorChanged(EventArgs e)
        {
            try
            {
                base.OnParentBackColorChanged(e);
                if (Parent != null)
                {
                    base.BackColor = Parent.BackColor;
                    this.BackColor = Parent.BackColor;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception) { }
            }
        }
    }
}
