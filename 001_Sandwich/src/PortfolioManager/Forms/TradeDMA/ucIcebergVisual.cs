/*
 * Draws an iceberg-style triangle that splits an order's total volume into a displayed part and a
 * hidden part, and writes each part's rounded amount followed by a currency code. Each public
 * setter stores its value and calls Invalidate, so all drawing happens in OnPaint from the current
 * property values. Colors come from ThemeColors: the constructor applies them and subscribes to
 * the theme change event, and Dispose unsubscribes. Errors raised while painting or applying a
 * theme are logged asynchronously and are not rethrown.
 */
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public class ucIcebergVisual : UserControl
    {
        private IContainer components = null;

        /// <summary>
        /// Hidden from the designer and its serialization because SetColors overwrites the back
        /// color from the current theme at construction and on every theme change.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor { get => base.BackColor; set => base.BackColor = value; }

        private decimal _totalOrderVolume = 0;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public decimal TotalOrderVolume { get => _totalOrderVolume; set { _totalOrderVolume = value;Invalidate(); } }
        private decimal _percentageOfOrderHidden = 50;
        public decimal PercentageOfOrderHidden { get => _percentageOfOrderHidden; set { _percentageOfOrderHidden = value;Invalidate(); } }
        private decimal _roundToNearest = 10;
        public decimal RoundToNearest { get => _roundToNearest; set { _roundToNearest = value;Invalidate(); } }

        private string _currency = "USD";
        public string Currency { get => _currency; set {_currency = value;Invalidate(); } }

        public ucIcebergVisual()
        {
            InitializeComponent();
            DoubleBuffered = true;
            SetColors();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        void SetColors()
        {
            this.BackColor = ThemeColors.WB_BackColor;
            Invalidate();
        }

        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetColors();
            }
            catch (Exception ex)
            {
                // A failure in the logger is swallowed here so this async void handler cannot
                // rethrow onto the UI thread.
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "ThemeColors_ThemeChanged");
                }
                catch (Exception)
                {
                }
            }
        }

        protected override async void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);
                Graphics g = e.Graphics;
                g.SmoothingMode = SmoothingMode.HighQuality;
                // One pixel is taken off each size so that the right and bottom outline edges fall
                // inside the client area.
                RectangleF rect = new RectangleF(0, 0, Width - 1, Height - 1);
                float rectAspectRatio = rect.Width / rect.Height;
                float hiddenPercent = (float)PercentageOfOrderHidden / 100;
                // With the apex at the top, a top slice of height h covers (h/H)² of the
                // triangle's area, so the square root below makes the unfilled top slice's area
                // equal to the visible share; at 75% hidden, a visible share of 0.25 puts the line
                // at 0.5 × H.
                float visiblePercent = 1 - hiddenPercent;
                // Height of the dashed line from the top. For any size, 50%
                // visible gives sqrt(0.5) × H, about 0.707 × H.
                float dashedLineAdjustedHeight = (float)Math.Abs(Math.Sqrt(visiblePercent) * rect.Height);
                PointF topMiddle = new PointF(rect.Width / 2, rect.Top);
                PointF bottomLeft = new PointF(rect.Left, rect.Bottom);
                PointF bottomRight = new PointF(rect.Right, rect.Bottom);
                List<PointF> points = new List<PointF>();
                points.Add(topMiddle);
                points.Add(bottomLeft);
                points.Add(bottomRight);
                // Repeating the apex closes the outline, since DrawLines does not join the last
                // point back to the first.
                points.Add(topMiddle);

                // Covers everything above the dashed line, leaving only the lower, hidden part of
                // the triangle filled.
                RectangleF coverRect = new RectangleF(0, 0, rect.Width, rect.Top + dashedLineAdjustedHeight);
                // With zero volume nothing is filled and only the empty outline is drawn.
                if(TotalOrderVolume != 0)
                {
                    using var fillBrush = new SolidBrush(ThemeColors.SLD_BarHighlightColor1);
                    using var coverBrush = new SolidBrush(BackColor);
                    g.FillPolygon(fillBrush, points.ToArray());
                    g.FillRectangle(coverBrush, coverRect);
                }
                // The outline is drawn after the cover rectangle, otherwise the cover would erase
                // the upper edges of the triangle.
                using var outlinePen = new Pen(ThemeColors.FTR_SeparatorLineColor);
                g.DrawLines(outlinePen, points.ToArray());

                // Example: a total of 1,000 at 30% hidden gives 300 hidden and 700 displayed,
                // before rounding.
                decimal hidden = (TotalOrderVolume * PercentageOfOrderHidden) / 100;
                decimal displayed = TotalOrderVolume - hidden;
                // Whole-number steps drop decimals; smaller steps show as many decimals as
                // NumberUtils.GetDecimals reports for the step.
                string nearestFormat = RoundToNearest >= 1 ? "N0" : $"N" + NumberUtils.GetDecimals(RoundToNearest);

                string hiddenText = NumberUtils.RoundToNearestValue(hidden, _roundToNearest).ToString(nearestFormat) + " " + _currency;
                string displayedText = NumberUtils.RoundToNearestValue(displayed, _roundToNearest).ToString(nearestFormat) + " " + _currency;

                using Font displayFont = new Font("Segoe UI Semibold", 8);

                if(displayed != 0)
                {
                    // Bottom-aligning in a box that ends at the dashed line puts the displayed
                    // amount just above it; the 12-pixel minimum leaves room for the text when the
                    // line is near the top.
                    int displayedHeight = Math.Max((int)dashedLineAdjustedHeight, 12);
                    TextRenderer.DrawText(g, displayedText, displayFont, new Rectangle(0, 0, Width, displayedHeight),
                        ThemeColors.LBL_DMAPlainText, TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter);
                }
                if(hidden != 0)
                {
                    // Spans the whole control and is bottom-aligned, so the hidden amount sits at
                    // the base inside the filled area, drawn in the background color to contrast
                    // with the fill.
                    TextRenderer.DrawText(g, hiddenText, displayFont, new Rectangle(0, 0, Width, Height),
                        ThemeColors.WB_BackColor, TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter);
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

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // ThemeChanged is reached through the type rather than an instance, so without
                // this the event would keep a reference to the control after disposal.
                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The back color set here is replaced by SetColors right after this call in the
        /// constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(15, 35, 38);
            this.Name = "ucIcebergVisual";
            this.Size = new Size(287, 308);
            this.ResumeLayout(false);
        }
    }
}
