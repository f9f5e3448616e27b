/*
 * Draws a triangle split by a horizontal waterline for an order: the filled lower part stands for
 * the hidden share and the blanked apex for the visible share, and each part is labelled with its
 * rounded amount and currency. Each public property setter stores its value and invalidates the
 * control, so OnPaint redraws from the current state and no call order is needed. The background
 * follows the theme: the constructor applies it and re-applies it on each ThemeChanged event.
 * Errors in painting or theme handling are logged, not thrown.
 */
#region Using Directives...
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Utilities;

using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Sandwich.Theming;
using System.Collections.Generic;
using System.Drawing;
#endregion

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public partial class ucIcebergVisual : UserControl
    {
        #region Properties...
        /// <summary>
        /// Hidden from the designer and property grid because SetColors overwrites it from the
        /// theme.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override Color BackColor { get { return base.BackColor; } set { base.BackColor = value; } }

        /// <summary>
        /// Full order amount; when it is zero, OnPaint draws only the outline and no fill.
        /// </summary>
        private decimal _totalOrderVolume = decimal.Zero;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public decimal TotalOrderVolume
        {
            get { return _totalOrderVolume; }
            set
            {
                _totalOrderVolume = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Percent of the order that is hidden; OnPaint divides it by 100, so the default of 50
        /// splits the order in half.
        /// </summary>
        private decimal _percentageOfOrderHidden = new decimal(50);
        public decimal PercentageOfOrderHidden
        {
            get { return _percentageOfOrderHidden; }
            set
            {
                _percentageOfOrderHidden = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Step used to round both labels; a step of 1 or more shows no decimals, and a smaller one
        /// takes its digit count from NumberUtils.GetDecimals.
        /// </summary>
        private decimal _roundToNearest = new decimal(10);
        public decimal RoundToNearest
        {
            get { return _roundToNearest; }
            set
            {
                _roundToNearest = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Appended after a space to both labels.
        /// </summary>
        private string _currency = "USD";
        public string Currency
        {
            get => _currency;
            set
            {
                _currency = value;
                Invalidate();
            }
        }
        #endregion

        #region Constructor / Destructor...
        public ucIcebergVisual()
        {
            InitializeComponent();
            // Draws the layered fill and overpaint off-screen, so the fully filled triangle is not
            // shown between the two steps.
            DoubleBuffered = true;
            SetColors();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }
        #endregion

        #region Implementation...
        private void SetColors()
        {
            BackColor = ThemeColors.WB_BackColor;
            Invalidate();
        }
        #endregion

        #region Event Handlers...
        /// <summary>
        /// Re-runs SetColors on a theme change; failures are logged so they do not reach the event
        /// source.
        /// </summary>
        private void ThemeColors_ThemeChanged(object sender, System.EventArgs e)
        {
            try
            {
                SetColors();
            }
            catch (System.Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
            }
        }



        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);
                var g = e.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                var rect = new System.Drawing.RectangleF(0, 0, this.Width - 1, this.Height - 1);

                // Top is the depth of the band repainted in BackColor; the more is hidden, the
                // shallower it gets. At any size, with 75% hidden, c = 0.25 and Top = H/2.
                var a = rect.Width / rect.Height;
                // b is the hidden fraction and c the visible one; with the default of 50, b and c
                // are both 0.5.
                var b = (float)PercentageOfOrderHidden / 100f;
                var c = 1f - b;
                // The triangle's area above depth Top scales with (Top/H)², so the band blanked
                // later covers exactly the visible share c. Example: at the default size rect
                // height is 307, and 50% hidden gives Top = 0.707 × 307 ≈ 217.
                var Top = (float)(Math.Abs(Math.Sqrt(c) * rect.Height));

                var trianlePointTop = new System.Drawing.PointF(rect.Width / 2, rect.Top);
                var trianlePointBottomLeft = new System.Drawing.PointF(rect.Left, rect.Bottom);
                var trianlePointBottomRight = new System.Drawing.PointF(rect.Right, rect.Bottom);

                List<System.Drawing.PointF> points = new List<System.Drawing.PointF>();
                points.Add(trianlePointTop);
                points.Add(trianlePointBottomLeft);
                points.Add(trianlePointBottomRight);
                // Repeating the apex closes the outline for DrawLines.
                points.Add(trianlePointTop);

                // Band from the top edge down to the waterline.
                var newRect = new RectangleF(0, 0, rect.Width, rect.Top + Top);

                if (TotalOrderVolume != 0)
                {
                    // Fills the whole triangle first, then paints the band over it in BackColor,
                    // leaving only the hidden part filled; reversing the order would blank
                    // nothing.
                    using (var fillBrush = new SolidBrush(ThemeColors.SLD_BarHighlightColor1))
                        g.FillPolygon(fillBrush, points.ToArray());
                    using (var backBrush = new SolidBrush(BackColor))
                        g.FillRectangle(backBrush, newRect);
                }

                // The outline is drawn last so it stays on top of both fills, and it is drawn even
                // when the volume is zero.
                using (var outlinePen = new Pen(ThemeColors.FTR_SeparatorLineColor))
                    g.DrawLines(outlinePen, points.ToArray());


                // Total is the hidden amount and Visible the rest: 1000 at 50% gives 500 each.
                var Total = TotalOrderVolume * PercentageOfOrderHidden / 100;
                var Visible = TotalOrderVolume - Total;

                string precision = RoundToNearest >= 1 ? "N0" : $"N{NumberUtils.GetDecimals(RoundToNearest)}";

                var totalText = NumberUtils.RoundToNearestValue(Total, RoundToNearest).ToString(precision) + " " + _currency;
                var visibleText = NumberUtils.RoundToNearestValue(Visible, RoundToNearest).ToString(precision) + " " + _currency;

                using (var font = new Font("Segoe UI Semibold", 9f))
                {
                    if (Visible != decimal.Zero)
                    {
                        // The visible label sits bottom-aligned just above the waterline; the
                        // 12-pixel floor leaves room for it when almost everything is hidden and
                        // Top is tiny.
                        int maxHeight = System.Math.Max((int)Top, 12);
                        TextRenderer.DrawText(g, visibleText, font, new Rectangle(0, 0, Width, maxHeight), ThemeColors.LBL_DMAPlainText, TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter);

                    }

                    // The hidden label sits at the control's bottom inside the filled part, drawn
                    // in the background color to stand out against the fill.
                    if (Total != decimal.Zero)
                        TextRenderer.DrawText(g, totalText, font, new Rectangle(0, 0, Width, Height), ThemeColors.WB_BackColor, TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter);
                }

            }
            catch (System.Exception ex)
            {
                // Exceptions are logged instead of being let out of the paint handler.
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(OnPaint));
            }
        }
        #endregion
    }
}
