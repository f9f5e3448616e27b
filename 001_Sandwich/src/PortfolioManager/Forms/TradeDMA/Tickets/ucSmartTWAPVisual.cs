/*
 * Paints an explanatory chart for a time-sliced order schedule. It draws a dashed diagonal from
 * the chart's bottom-left to its top-right, a shaded band around that diagonal whose half-height
 * follows Deviation, dashed quantity rules labelled with thirds of Quantity, and x-axis times
 * spanning TotalMinutes from now. Stage chooses the extra annotation: description text, a brace
 * measuring the deviation, a brace for time on book, or taper margins. Stage also decides whether
 * the "What's this?" link is shown and clickable. Layout rectangles are cached by SetRectangles in
 * the constructor and on every resize, and OnPaint only reads them.
 */
using Sandwich.PortfolioManager.Forms.Algos;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.UIModels;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    public class ucSmartTWAPVisual : UserControl
    {
        /// <summary>
        /// Used for every piece of chart text, and for the "12:34" sample that sets _textWidth and
        /// _textHeight.
        /// </summary>
        private Font _chartFont = new Font("Segoe UI", 8);

        /// <summary>
        /// Read as a fraction of the chart size: 0.05 makes the band reach 5% of the chart height
        /// above and below the diagonal.
        /// </summary>
        private decimal _deviation;
        private decimal _quantity;
        private int _totalMinutes;
        /// <summary>
        /// Selects which annotation OnPaint draws, and whether the help link is drawn and responds
        /// to clicks.
        /// </summary>
        private SmartTWAPInfoStage _stage;

        /// <summary>
        /// The plotting area that every other rectangle and every drawn point is measured from.
        /// </summary>
        private Rectangle _chartRect;
        private Rectangle _targetRect;
        private Rectangle _boundaryRect;
        private Rectangle _whatsThisRect;
        private Rectangle _devianceDescriptionRect;

        /// <summary>
        /// Legend sample width plus gap, giving the left offset of the legend text rows.
        /// </summary>
        private int _legentTextPadding = 2;
        private int _legendWidth = 10;
        private int _padding = 5;
        /// <summary>
        /// Size of the sample time "12:34". The width centres x-axis labels under their ticks, and
        /// the height sets the legend row height and the vertical centring of quantity labels.
        /// </summary>
        private int _textHeight;
        private int _textWidth;

        /// <summary>
        /// Fixed fraction of 0.1 that serves three purposes: the horizontal inset of the band's
        /// corners, the band's base offset from the diagonal, and, in the Taper stage, the share of
        /// total time shown as each margin.
        /// </summary>
        private float _setDeviation = 0.1f;

        private IContainer components;

        /// <summary>
        /// Side of the start–end segment the curly brace bulges toward, and where its label is
        /// placed.
        /// </summary>
        private enum Direction
        {
            Left,
            Right,
            Up,
            Down,
        }

        /// <summary>
        /// Hidden from the designer and not serialized, because SetColors assigns it from the
        /// current theme at runtime.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor { get => base.BackColor; set => base.BackColor = value; }

        /// <summary>
        /// Repaints only on a real change, so setting the same value repeatedly causes no redraw.
        /// </summary>
        public decimal Deviation { get => _deviation; set { if (_deviation == value) { return; } _deviation = value; Invalidate(); } }
        /// <summary>
        /// Quantity is split into thirds for the horizontal rule labels.
        /// </summary>
        public decimal Quantity { get => _quantity; set { if (_quantity == value) { return; } _quantity = value; Invalidate(); } }
        /// <summary>
        /// Minutes covered by the x-axis; also scales the time labels on the braces.
        /// </summary>
        public int TotalMinutes { get => _totalMinutes; set { if (_totalMinutes == value) { return; } _totalMinutes = value; Invalidate(); } }
        /// <summary>
        /// Changing the stage swaps the legend wording, the link and the annotation on the next
        /// paint.
        /// </summary>
        public SmartTWAPInfoStage Stage { get => _stage; set { if (_stage == value) { return; } _stage = value; Invalidate(); } }

        /// <summary>
        /// InitializeComponent runs first so the default size is in place before layout. The text
        /// is measured before SetRectangles because the legend rows take their height from
        /// _textHeight.
        /// </summary>
        public ucSmartTWAPVisual()
        {
            InitializeComponent();

            var textSize = TextRenderer.MeasureText("12:34", _chartFont);
            _textWidth = textSize.Width;
            _textHeight = textSize.Height;
            SetRectangles();

            DoubleBuffered = true;

            // ThemeChanged is reached through the type, so this subscription would keep the
            // control referenced; Dispose removes it.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            SetColors();
        }

        private void SetColors()
        {
            this.BackColor = ThemeColors.WB_BackColor;
        }

        /// <summary>
        /// async void, so failures are caught here; a failure while logging is swallowed so it
        /// cannot escape the event.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                SetColors();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        /// <summary>
        /// For a 313 by 348 client area, _chartRect is (15, 5, 258, 323), ending at x 273 and y
        /// 328. That leaves 40 px on the right for quantity labels and 20 px below for time labels.
        /// The target row starts at x 27 and y 10 with width 248. The description box starts at
        /// about 15 + 258 × 0.433 ≈ 127 and 5 + 323 × 0.767 ≈ 253, and runs to the chart's
        /// bottom-right corner.
        /// </summary>
        private void SetRectangles()
        {
            _chartRect = new Rectangle(ClientRectangle.X + 15, ClientRectangle.Y + 5, ClientRectangle.Width - 55, ClientRectangle.Height - 25);

            _targetRect = new Rectangle(_chartRect.Left + _legendWidth + _legentTextPadding, _chartRect.Top + _padding, _chartRect.Right - (_chartRect.Left + _legendWidth), _textHeight);
            _boundaryRect = new Rectangle(_chartRect.Left + _legendWidth + _legentTextPadding, _targetRect.Bottom, _chartRect.Right - (_chartRect.Left + _legendWidth), _textHeight);

            _whatsThisRect = new Rectangle(_chartRect.Left, _boundaryRect.Bottom + 2, 75, _textHeight);

            int textLeft = Convert.ToInt32(_chartRect.Left + (_chartRect.Width * (_setDeviation + 1f / 3)));
            int textTop = Convert.ToInt32(_chartRect.Top + (_chartRect.Height * (2f / 3 + _setDeviation)));
            _devianceDescriptionRect = new Rectangle(textLeft, textTop, _chartRect.Right - textLeft, _chartRect.Bottom - textTop);
        }

        /// <summary>
        /// Draws a spline through the seven brace points and labels it at points[3], the tip of the
        /// brace.
        /// </summary>
        private void DrawCurlyBrace(Graphics g, PointF start, PointF end, Direction direction, string text)
        {
            var points = GetCurlyBracePoints(start, end, direction);

            g.SmoothingMode = SmoothingMode.HighQuality;
            g.DrawCurve(new Pen(ThemeColors.PlainTextGray, 1), points);

            var midpoint = points[3];

            var textPoint = GetTextPoint(midpoint, direction, text);

            TextRenderer.DrawText(g, text, _chartFont, textPoint, ThemeColors.PlainTextGray);
        }

        /// <summary>
        /// Places the label outside the tip. For Left its right edge touches the tip; for Right its
        /// left edge does. For Up its bottom edge touches the tip and for Down its top edge does.
        /// Left and Right centre the label vertically, and Up and Down centre it horizontally.
        /// </summary>
        private Point GetTextPoint(PointF midpoint, Direction direction, string text)
        {
            var textSize = TextRenderer.MeasureText(text, _chartFont);

            switch (direction)
            {
                case Direction.Left:
                    return new Point((int)(midpoint.X - textSize.Width), (int)(midpoint.Y - textSize.Height / 2));
                case Direction.Right:
                    return new Point((int)midpoint.X, (int)(midpoint.Y - textSize.Height / 2));
                case Direction.Up:
                    return new Point((int)(midpoint.X - textSize.Width / 2), (int)(midpoint.Y - textSize.Height));
                case Direction.Down:
                    return new Point((int)(midpoint.X - textSize.Width / 2), (int)midpoint.Y);
                default:
                    return Point.Empty;
            }
        }

        /// <summary>
        /// Splits the span into eighths. The steps 1, 2, 1, 1, 2 put the inner points at 1/8, 3/8,
        /// 4/8, 5/8 and 7/8, and the last step lands on end. The offsets from the line (4, 3, 6, 3,
        /// 4 px) peak at the midpoint to form the tip. Example: a horizontal span of 80 gives
        /// points at +10, +30, +40, +50 and +70, with the tip at (+40, +6) for Down. The vertical
        /// case steps in increasing y, as callers pass end below start.
        /// </summary>
        private PointF[] GetCurlyBracePoints(PointF start, PointF end, Direction direction)
        {
            float tabHeight;
            int multiple;

            PointF point1;
            PointF point2;
            PointF point3;
            PointF point4;
            PointF point5;
            PointF point6;
            PointF point7;

            if (direction == Direction.Left || direction == Direction.Right)
            {
                multiple = direction == Direction.Left ? -1 : 1;

                tabHeight = (Math.Abs(end.Y - start.Y)) / 8;

                point1 = start;
                point2 = new PointF((point1.X + (multiple * 4)), (point1.Y + (tabHeight)));
                point3 = new PointF((point2.X + (multiple * -1)), (point2.Y + (tabHeight * 2)));
                point4 = new PointF((point3.X + (multiple * 3)), (point3.Y + tabHeight));
                point5 = new PointF((point4.X + (multiple * -3)), (point4.Y + tabHeight));
                point6 = new PointF((point5.X + (multiple * 1)), (point5.Y + (tabHeight * 2)));
                point7 = end;

                return new PointF[] { point1, point2, point3, point4, point5, point6, point7 };
            }
            else
            {
                multiple = direction == Direction.Up ? -1 : 1;

                tabHeight = (Math.Abs(start.X - end.X)) / 8;

                point1 = start;
                point2 = new PointF((point1.X + (tabHeight)), (point1.Y + (multiple * 4)));
                point3 = new PointF((point2.X + (tabHeight * 2)), (point1.Y + (multiple * 3)));
                point4 = new PointF((point3.X + (tabHeight)), (point1.Y + (multiple * 6)));
                point5 = new PointF((point4.X + (tabHeight)), (point1.Y + (multiple * 3)));
                point6 = new PointF((point5.X + (tabHeight * 2)), (point1.Y + (multiple * 4)));
                point7 = end;

                return new PointF[] { point1, point2, point3, point4, point5, point6, point7 };
            }
        }

        /// <summary>
        /// Converts a fraction of total time to whole seconds, truncated. Example: 0.1 of 60
        /// minutes is 360 seconds.
        /// </summary>
        private string GetTimeTextFromPercentOfTotalTime(float percentage)
        {
            return TimeUtils.GetTimeStringFromSpan(new TimeSpan(0, 0, (int)(percentage * _totalMinutes * 60)));
        }

        /// <summary>
        /// Draws back to front: quantity rules, legend, link, band and diagonal, stage annotation,
        /// then the x-axis. Any failure is logged and not rethrown.
        /// </summary>
        protected override async void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

                int chartWidth = _chartRect.Width;
                int chartHeight = _chartRect.Height;

                // A fixed colour that does not follow the theme; the band, legend and axes all use
                // it.
                Color lineColour = Color.FromArgb(34, 77, 82);

                int numberOfDividers = 3;

                // Converted to float because all band and brace coordinates are PointF.
                float setDeviationF = _setDeviation;
                float deviationF = (float)_deviation;

                // draw target size
                for (int y = 0; y < numberOfDividers; y++)
                {
                    // draw the gradient chart horizontal rules
                    decimal targetValue = (_quantity / numberOfDividers) * (numberOfDividers - y);
                    // The rules run top to bottom as full, two-thirds and one-third of Quantity;
                    // for 900 that is 900, 600 and 300. No rule is drawn at zero because the
                    // x-axis takes that place. Values below 1 get two decimal places so small
                    // quantities don't round to zero.
                    int maxDecimalPlaces = targetValue < 1 ? 2 : 1;

                    var text = NumberUtils.AbbreviateNumber(targetValue, maxDecimalPlaces);

                    // An alpha of 50 makes the rules faint next to the band.
                    var color = Color.FromArgb(50, lineColour);
                    var brush = new Pen(color);
                    brush.DashStyle = DashStyle.Dash;


                    // Integer division places the rules for a height of 323 at 0, 107 and 215 px
                    // below the top.
                    e.Graphics.DrawLine(brush, _chartRect.Left, _chartRect.Top + (y * chartHeight / numberOfDividers), _chartRect.Right, _chartRect.Top + (y * chartHeight / numberOfDividers));

                    // Labels sit just right of the chart, centred vertically on their rule.
                    TextRenderer.DrawText(e.Graphics, text, _chartFont, new Point(_chartRect.Right, _chartRect.Top + (y * chartHeight / numberOfDividers) - (_textHeight / 2)), ThemeColors.LBL_DMASubText);
                }

                // The legend sample for the target is a short dashed line, matching the dashed
                // diagonal drawn later.
                var p1 = new Point(_chartRect.Left, _targetRect.Top + (_targetRect.Height / 2));
                var p2 = new Point(_chartRect.Left + _legendWidth, _targetRect.Top + (_targetRect.Height / 2));

                e.Graphics.DrawLine(new Pen(lineColour, 2) { DashStyle = DashStyle.Dash }, p1, p2);
                // The Deviation stage uses short titles; the other stages spell out what each mark
                // means.
                string titleTargetText = _stage == SmartTWAPInfoStage.Deviation ? "Target Qty" : "Target Qty = Linear TWAP Quantity";
                TextRenderer.DrawText(e.Graphics, titleTargetText, _chartFont, _targetRect, ThemeColors.PlainTextGray, TextFormatFlags.VerticalCenter);

                int height = 4;

                // A 4 px bar centred in the boundary row, filled like the band so it serves as the
                // band's legend sample.
                Rectangle middleRect = new Rectangle(_chartRect.Left, _boundaryRect.Top + ((_boundaryRect.Height - height) / 2), _legendWidth, height);

                e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(80, lineColour)), middleRect);
                e.Graphics.DrawLine(new Pen(lineColour, 1), new Point(middleRect.Left, middleRect.Top), new Point(middleRect.Right, middleRect.Top));

                string boundaryTargetText = _stage == SmartTWAPInfoStage.Deviation ? "Boundary" : "Boundary = Executed Quantity Bounding Region";
                TextRenderer.DrawText(e.Graphics, boundaryTargetText, _chartFont, _boundaryRect, ThemeColors.PlainTextGray, TextFormatFlags.VerticalCenter);

                // draw what's this link
                if (_stage == SmartTWAPInfoStage.Deviation)
                {
                    // Cursor.Position is in screen coordinates, so it is converted before the hit
                    // test. The underline follows the cursor because OnMouseMove repaints.
                    var fontStyle = _whatsThisRect.Contains(PointToClient(Cursor.Position)) ? FontStyle.Underline : FontStyle.Regular;

                    TextRenderer.DrawText(e.Graphics, "What's this?", new Font(_chartFont.FontFamily, _chartFont.Size, fontStyle), _whatsThisRect, ThemeColors.LBL_ActiveLinkColor, TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter);
                }

                // draw the main chart

                var left = new PointF(_chartRect.Left, _chartRect.Bottom);

                // The band's upper edge sits Deviation × height above the diagonal at 10% and 90%
                // of the width. For example, 0.05 on a 323 px chart gives about 16 px. The bottom
                // corners mirror this below the diagonal, and the band narrows to the diagonal's
                // two ends.
                var topLeft = new PointF(_chartRect.Left + (setDeviationF * chartWidth), _chartRect.Bottom - ((deviationF + setDeviationF) * chartHeight));
                var topRight = new PointF(_chartRect.Left + (1 - setDeviationF) * chartWidth, _chartRect.Top + ((setDeviationF - deviationF) * chartHeight));

                var right = new PointF(_chartRect.Right, _chartRect.Top);

                var bottomRight = new PointF(_chartRect.Left + (1 - setDeviationF) * chartWidth, _chartRect.Top + ((deviationF + setDeviationF) * chartHeight));
                var bottomLeft = new PointF(_chartRect.Left + (setDeviationF * chartWidth), _chartRect.Bottom - ((setDeviationF - deviationF) * chartHeight));

                // The outline repeats left to close itself. The fill list stays open because
                // FillClosedCurve closes it, and a tension of 0 keeps its edges straight.
                var triPoints = new PointF[] { left, topLeft, topRight, right, bottomRight, bottomLeft, left };
                var fillPoints = new PointF[] { left, topLeft, topRight, right, bottomRight, bottomLeft };

                e.Graphics.DrawLines(new Pen(lineColour, 1), triPoints);
                e.Graphics.FillClosedCurve(new SolidBrush(Color.FromArgb(80, lineColour)), fillPoints, FillMode.Alternate, 0f);

                // draw dotted line from left to right
                e.Graphics.DrawLine(new Pen(lineColour, 2) { DashStyle = DashStyle.Dash }, left, right);

                // The diagonal's midpoint, where the Deviation and TimeOnBook braces are anchored.
                PointF centre = new PointF(_chartRect.X + (chartWidth / 2), _chartRect.Y + (chartHeight / 2));

                // Three aligned columns: labels, equals signs and descriptions. The blank line in
                // the first two columns lets Passive's description take two lines while Neutral
                // stays level with the fourth line.
                if (_stage == SmartTWAPInfoStage.Example)
                {
                    // Fixed widths for the label and "=" columns; the descriptions get the rest of
                    // the box.
                    int width1 = 60;
                    int width2 = 12;
                    var rect1Width = new Rectangle(_devianceDescriptionRect.Left, _devianceDescriptionRect.Top, width1, _devianceDescriptionRect.Height);
                    var rect2Width = new Rectangle(_devianceDescriptionRect.Left + width1, _devianceDescriptionRect.Top, width2, _devianceDescriptionRect.Height);
                    var rect3Width = new Rectangle(_devianceDescriptionRect.Left + width1 + width2, _devianceDescriptionRect.Top, _devianceDescriptionRect.Width - (width1 + width2), _devianceDescriptionRect.Height);
                    var text = $"Aggressive{Environment.NewLine}Passive{Environment.NewLine}{Environment.NewLine}Neutral";
                    var text2 = $"={Environment.NewLine}={Environment.NewLine}{Environment.NewLine}=";
                    var text3 = $"Higher likelihood of being taker{Environment.NewLine}Larger allowance to be maker{Environment.NewLine}Clip sizes on the book could be bigger{Environment.NewLine}Midway between Aggressive and Passive";
                    TextRenderer.DrawText(e.Graphics, text, _chartFont, rect1Width, ThemeColors.PlainTextGray, TextFormatFlags.NoPadding);
                    TextRenderer.DrawText(e.Graphics, text2, _chartFont, rect2Width, ThemeColors.PlainTextGray, TextFormatFlags.NoPadding);
                    TextRenderer.DrawText(e.Graphics, text3, _chartFont, rect3Width, ThemeColors.PlainTextGray, TextFormatFlags.NoPadding);
                }
                else if (_stage == SmartTWAPInfoStage.Deviation)
                {
                    // At mid-width the band's upper edge is Deviation × height above the centre,
                    // so this brace spans exactly that gap. Its label is the percentage, so 0.05
                    // shows as 5%.
                    PointF start = new PointF(_chartRect.X + (chartWidth / 2), _chartRect.Y + (chartHeight * (0.5f - deviationF)));
                    DrawCurlyBrace(e.Graphics, start, centre, Direction.Left, _deviation.ToString("P0"));
                }
                else if (_stage == SmartTWAPInfoStage.TimeOnBook)
                {
                    // A horizontal brace from the centre rightward by Deviation × width, labelled
                    // with the same fraction of total time. For example, 0.05 of 60 minutes gives
                    // 180 seconds.
                    PointF end = new PointF(_chartRect.X + (chartWidth / 2) + (deviationF * chartWidth), _chartRect.Y + (chartHeight / 2));

                    DrawCurlyBrace(e.Graphics, centre, end, Direction.Down, GetTimeTextFromPercentOfTotalTime(deviationF));
                }
                else if (_stage == SmartTWAPInfoStage.Taper)
                {
                    // Both margins are _setDeviation of the total time: dashed verticals at 10%
                    // and 90% of the width, each with a brace spanning its margin.
                    var timeText = GetTimeTextFromPercentOfTotalTime(setDeviationF);

                    // left line
                    e.Graphics.DrawLine(new Pen(lineColour) { DashStyle = DashStyle.Dash }, new PointF(_chartRect.Left + setDeviationF * chartWidth, _chartRect.Top), new PointF(_chartRect.Left + setDeviationF * chartWidth, _chartRect.Bottom));
                    // The left brace sits a quarter of the way up and bulges upward; the right
                    // brace sits a quarter of the way down and bulges downward, so neither crosses
                    // the band.
                    PointF start1 = new PointF(_chartRect.Left, _chartRect.Bottom - (_chartRect.Height * 0.25f));
                    PointF end1 = new PointF(_chartRect.Left + setDeviationF * chartWidth, _chartRect.Bottom - (chartHeight * 0.25f));
                    DrawCurlyBrace(e.Graphics, start1, end1, Direction.Up, timeText);

                    // right line
                    e.Graphics.DrawLine(new Pen(lineColour) { DashStyle = DashStyle.Dash }, new PointF(_chartRect.Right - setDeviationF * chartWidth, _chartRect.Top), new PointF(_chartRect.Right - setDeviationF * chartWidth, _chartRect.Bottom));
                    PointF start2 = new PointF(_chartRect.Right - setDeviationF * chartWidth, _chartRect.Top + chartHeight * 0.25f);
                    PointF end2 = new PointF(_chartRect.Right, _chartRect.Top + (chartHeight * 0.25f));
                    DrawCurlyBrace(e.Graphics, start2, end2, Direction.Down, timeText);
                }

                // draw x-Axis
                e.Graphics.DrawLine(new Pen(lineColour), new PointF(_chartRect.Left, _chartRect.Bottom), new PointF(_chartRect.Right, _chartRect.Bottom));

                // draw x-Axis TEXT
                for (int x = 0; x <= numberOfDividers; x++)
                {
                    // Four ticks at 0, 1/3, 2/3 and the full width. Each is labelled with the
                    // current time plus that share of TotalMinutes; 90 minutes gives now, +30, +60
                    // and +90.
                    int padding = 5;
                    e.Graphics.DrawLine(new Pen(lineColour), new Point(_chartRect.Left + (x * chartWidth / numberOfDividers), _chartRect.Bottom), new Point(_chartRect.Left + (x * chartWidth / numberOfDividers), _chartRect.Bottom + 3));

                    // point the chart at the current time
                    double totalMinutes = (double)_totalMinutes / numberOfDividers * x;

                    // The time is recomputed from the clock on every paint, so the labels move
                    // forward as the control repaints.
                    string text = DateTime.UtcNow.AddMinutes(totalMinutes).ToLocalTime().ToString("HH:mm");

                    TextRenderer.DrawText(e.Graphics, text, _chartFont, new Point(_chartRect.Left + (x * chartWidth / numberOfDividers) - (_textWidth / 2), _chartRect.Bottom + padding), ThemeColors.LBL_DMASubText);
                }
            }
            catch (Exception ex)
            {
                // Paint failures are logged instead of propagating out of async void.
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }
        /// <summary>
        /// Repaints on every move so the link underline keeps up with the cursor.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Invalidate();
        }
        /// <summary>
        /// Repaints when focus leaves, refreshing the cursor-dependent link style.
        /// </summary>
        protected override async void OnLeave(EventArgs e)
        {
            try
            {
                base.OnLeave(e);

                Invalidate();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }
        /// <summary>
        /// The rectangles must be recomputed before invalidating, because OnPaint reads only the
        /// cached layout.
        /// </summary>
        protected override async void OnResize(EventArgs e)
        {
            try
            {
                base.OnResize(e);

                SetRectangles();
                Invalidate();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }
        /// <summary>
        /// Opens the help dialog only in the Deviation stage and only when the cursor is over the
        /// link, using the same test that draws the underline. The dialog is modal and disposed
        /// once it closes.
        /// </summary>
        protected override async void OnMouseClick(MouseEventArgs e)
        {
            try
            {
                base.OnMouseClick(e);

                if (_stage != SmartTWAPInfoStage.Deviation)
                {
                    return;
                }

                if (!_whatsThisRect.Contains(PointToClient(Cursor.Position)))
                {
                    return;
                }

                using (var frm = new frmSmartTWAPHelp())
                {
                    frm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Unhooks the theme event so the static event stops referencing a disposed control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            }
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the 313 by 348 default size that the constructor's first SetRectangles call uses.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "ucSmartTWAPVisual";
            Size = new Size(313, 348);
            ResumeLayout(false);
        }
    }
}
