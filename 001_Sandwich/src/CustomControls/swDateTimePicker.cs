/*
 * Replaces the native look of a date picker with custom painting: the constructor turns on
 * UserPaint, so OnPaint draws the background, border, date text and a calendar glyph itself.
 * Colors come from ThemeColors, while the back color, border and font settings are kept in fields.
 * OnDropDown and OnCloseUp flip _isOpen and call Refresh, so the next paint shades the glyph area
 * while the calendar is open. Each override wraps its work in try/catch and logs failures through
 * the service provider's logger instead of letting them propagate.
 */
#pragma warning disable 1591 // Missing XML comment for publicly visible type or member
using Sandwich.Forms;
using Sandwich.Theming;
using MITEVEX.Engine.Logging;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.CustomControls
{
    public class swDateTimePicker : DateTimePicker
    {
        /// <summary>
        /// OnDropDown sets this to true and OnCloseUp sets it to false; OnPaint reads it to decide
        /// whether to tint the glyph area.
        /// </summary>
        private bool _isOpen = false;

        private int _borderTickness = 1;
        private Font _font = new Font("Segoe UI", 9F);
        private Color _backColor = ThemeColors.DTP_BackColor;
        private swBorderStyle _borderStyle = swBorderStyle.Line;
        private bool _showTextWhenDisabled = true;

        public swDateTimePicker()
        {
            SetStyle(ControlStyles.UserPaint, true);
            MinimumSize = new Size(100, 35);
            // CustomFormat only takes effect once Format is set to Custom on the next line; it
            // shows a two-digit day and month and a four-digit year, separated by dashes.
            this.CustomFormat = "dd-MM-yyyy";
            this.Format = DateTimePickerFormat.Custom;
            this.DropDownAlign = LeftRightAlignment.Left;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get => _backColor;
            set => _backColor = value;
        }

        /// <summary>
        /// Only the getter is overridden, so the color that is read and painted always comes from
        /// the theme.
        /// </summary>
        public override Color ForeColor => ThemeColors.DTP_ForeColor;
        public Color BorderColor => ThemeColors.DTP_BorderColor;

        public int BorderTickness
        {
            get => _borderTickness;
            set => _borderTickness = value;
        }

        public swBorderStyle BorderStyle
        {
            get => _borderStyle;
            set
            {
                _borderStyle = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The setter stores the value and passes it to base.Font, which OnPaint uses for the date
        /// text.
        /// </summary>
        public new Font Font
        {
            get => _font;
            set
            {
                _font = value;
                base.Font = Font;
            }
        }

        public bool ShowTextWhenDisabled
        {
            get => _showTextWhenDisabled;
            set
            {
                _showTextWhenDisabled = value;
                Invalidate();
            }
        }

        protected override void OnDropDown(EventArgs eventargs)
        {
            try
            {
                base.OnDropDown(eventargs);
                _isOpen = true;
                Refresh();
            }
            catch (Exception ex) { Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "OnDropDown"); }
        }

        protected override void OnCloseUp(EventArgs eventargs)
        {
            try
            {
                base.OnCloseUp(eventargs);
                _isOpen = false;
                Refresh();
            }
            catch (Exception ex) { Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "OnCloseUp"); }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            try
            {
                base.OnKeyPress(e);
                // This runs after the base handlers, so every key press is marked as handled.
                e.Handled = true;
            }
            catch (Exception ex) { Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "OnKeyPress"); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                var g = e.Graphics;

                // The rectangle is inset 3 px on the left and is one pixel short in height so the
                // border pen stays visible. For a 100x35 control this gives (3, 0, 96, 34).
                var rect = new Rectangle(3, 0, Width - 4, Height - 1);
                // The glyph area takes the last 34 px of rect's width, measured from x = 0. With a
                // rect width of 96, it covers x from 62 to 96.
                var arrow = new Rectangle(rect.Width - 34, 0, 34, rect.Height);

                g.FillRectangle(new SolidBrush(BackColor), rect);

                if (_borderStyle == swBorderStyle.Line)
                {
                    g.DrawRectangle(new Pen(BorderColor, _borderTickness), rect);
                }
                else if (_borderStyle == swBorderStyle.Gradient)
                {
                    Forms.Utils.PaintGradientBorder(this, e, BorderColor);
                }

                // When the control is disabled and text is hidden, only the background and border
                // get painted.
                if (!Enabled && !_showTextWhenDisabled)
                {
                    return;
                }

                var foreColor = Enabled ? ForeColor : ThemeColors.DisabledGray;
                TextRenderer.DrawText(g, this.Text, base.Font, rect, foreColor, TextFormatFlags.Default | TextFormatFlags.VerticalCenter);

                TextRenderer.DrawText(g, "🗓", new Font("Segoe UI", 10.0F), arrow, foreColor
                    , TextFormatFlags.Default | TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);


                if (_isOpen)
                {
                    // This is drawn after the glyph with alpha 50, so it translucently tints over
                    // the glyph.
                    g.FillRectangle(new SolidBrush(Color.FromArgb(50, ForeColor)), arrow);
                }
            }
            catch (Exception ex) { Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "OnPaint"); }
        }
    }
}
