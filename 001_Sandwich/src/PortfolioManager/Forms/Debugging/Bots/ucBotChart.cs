/*
 * A WinForms user control that draws a line chart of spreader bot feedback with GDI+. SetData
 * swaps in the list and widens a running y range from its newest entry. SetData and a five-second
 * timer both invalidate the control. OnPaint turns the stored extremes into a range that is
 * symmetric around zero and rounded, then draws axes, dotted gridlines and labels, and finally
 * four series as segments between consecutive points. Painting reads the list and the two stored
 * extremes that SetData writes.
 */
using MITEVEX.Models.DTO.Algo.Bots.Spreader;
using MITEVEX.Models.DTO.Algo.Bots;
using Sandwich.ServiceProviders;

namespace Sandwich.PortfolioManager.Forms.Debugging.Bots
{
    public class ucBotChart : UserControl
    {
        /// <summary>
        /// SetData replaces this reference with the caller's list, so later changes the caller
        /// makes to that list show on the next repaint.
        /// </summary>
        private List<SpreaderBotFeedbackDTO> feedbackData = new List<SpreaderBotFeedbackDTO>();
        private System.Windows.Forms.Timer updateTimer;
        private int plotWidth;
        private int plotHeight;
        private int originX;
        private int originY;
        /// <summary>
        /// These are running extremes that widen over every SetData call and are never reset. Both
        /// start at 0, so the range always includes zero.
        /// </summary>
        decimal maxYValue, minYValue;
        private System.ComponentModel.IContainer components = null;

        public ucBotChart()
        {
            InitializeComponent();
            DoubleBuffered = true;

            plotWidth = Width - 40;
            plotHeight = Height - 40;
            originX = 20;
            originY = Height - 20;

            updateTimer = new System.Windows.Forms.Timer();
            updateTimer.Interval = 5000;
            updateTimer.Tick += UpdateTimer_Tick;
            updateTimer.Start();
        }

        /// <summary>
        /// The list must be non-empty, because Last throws on an empty sequence. Only the newest
        /// entry widens the range; earlier entries are not scanned.
        /// </summary>
        public void SetData(List<SpreaderBotFeedbackDTO> data)
        {
            feedbackData = data;
            var latest = data.Last();

            maxYValue = Math.Max(maxYValue, MaxNonNull(latest));
            minYValue = Math.Min(minYValue, MinNonNull(latest));

            Invalidate();
        }

        private void UpdateTimer_Tick(object sender, EventArgs e)
        {
            if (feedbackData.Any())
            {
                Invalidate();
            }
        }

        /// <summary>
        /// This is async void, so every exception has to be caught here. Nothing propagates to the
        /// caller.
        /// </summary>
        protected override async void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);

                if (!feedbackData.Any()) return;

                Graphics g = e.Graphics;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                // There is a 40 px margin on each side. At the default size of 329×150 the grid is
                // 249×70 with its origin at (40,110).
                int gridMargin = 40;
                int gridWidth = this.Width - 2 * gridMargin;
                int gridHeight = this.Height - 2 * gridMargin;
                int gridOriginX = gridMargin;
                int gridOriginY = this.Height - gridMargin;

                (decimal minY, decimal maxY) = GetSymmetricalNiceYAxisRange(minYValue, maxYValue);
                Pen pen = new Pen(Color.Black, 2);


                // A zero span would make every y mapping below divide by zero. This happens when
                // both extremes are 0, because RoundToNiceNumber then returns 0, or when the
                // control is 80 px tall.
                if ((maxY - minY) * gridHeight == 0)
                {
                    await WinFormsServiceProvider.Logger.LogWarningMessageOnce("Division by zero in ucBotChart UI - come decide how to handle. Returning control for now - chart might not paint right now. Hopefully on next event.");
                    return;
                }

                int yZero;
                if ( (maxY - minY) == 0) yZero = gridOriginY;
                else
                {
                    // Zero is mapped to a pixel row. For -20 to 20 on a 70 px grid: 110 -
                    // (20/40)*70 = 75, the vertical middle.
                    yZero = gridOriginY - (int)((0 - minY) / (maxY - minY) * gridHeight);
                }


                g.DrawLine(pen, gridOriginX, yZero, gridOriginX + gridWidth, yZero); // x-axis
                g.DrawLine(pen, gridOriginX, gridOriginY, gridOriginX, gridOriginY - gridHeight); // y-axis

                // Dotted Y-Gridlines with Axis Labels
                DrawDottedYGridLines(g, gridOriginX, gridOriginY, gridWidth, gridHeight, minY, maxY);
                DrawAxisLabels(g, gridOriginX, gridOriginY, gridWidth, gridHeight, minY, maxY);


                // The loop starts at 1 so that each step draws one segment from the previous
                // point. With a single entry it draws nothing, which also avoids dividing by Count
                // - 1 = 0.
                for (int i = 1; i < feedbackData.Count; i++)
                {
                    var prevFeedback = this.feedbackData[i - 1];
                    var feedback = this.feedbackData[i];

                    // Points are spaced evenly by index, not by time. With 3 entries on a width of
                    // 249, x lands at 40, 164 and 289.
                    int x1 = gridOriginX + (i - 1) * gridWidth / (feedbackData.Count - 1);
                    int x2 = gridOriginX + i * gridWidth / (feedbackData.Count - 1);

                    // Each of the four series is drawn separately. A null value on either end
                    // leaves a gap only in that series.
                    DrawLineBetweenPoints(g, Color.Green, x1, x2, gridOriginY, gridHeight, minY, maxY,  prevFeedback.SpreadBidPriceInBps, feedback.SpreadBidPriceInBps); // BidPrice
                    DrawLineBetweenPoints(g, Color.Red, x1, x2, gridOriginY, gridHeight, minY, maxY, prevFeedback.SpreadOfferPriceInBps, feedback.SpreadOfferPriceInBps); // OfferPrice
                    DrawLineBetweenPoints(g, Color.LightGreen, x1, x2, gridOriginY, gridHeight, minY, maxY, prevFeedback.SpreadAtWhichToBuyTakerTaker, feedback.SpreadAtWhichToBuyTakerTaker); // Max
                    DrawLineBetweenPoints(g, Color.IndianRed, x1, x2, gridOriginY, gridHeight, minY, maxY, prevFeedback.SpreadAtWhichToSellTakerTaker, feedback.SpreadAtWhichToSellTakerTaker); // Min

                }

            }
            catch (Exception exc)
            {
                // The inner try means a failing logger cannot raise an exception out of the paint
                // handler.
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exc, nameof(OnPaint));
                }
                catch (Exception)
                {
                }
              
            }

        }


        /// <summary>
        /// This draws six dotted lines at minY plus i fifths of the span, so both edges and four
        /// interior lines are included.
        /// </summary>
        private void DrawDottedYGridLines(Graphics g, int originX, int originY, int plotWidth, int plotHeight, decimal minY, decimal maxY)
        {
            decimal yRange = maxY - minY;
            decimal yStep = yRange / 5;

            using (Pen gridPen = new Pen(Color.LightGray)
            {
                DashStyle = System.Drawing.Drawing2D.DashStyle.Dot
            })
            {
                for (int i = 0; i <= 5; i++)
                {
                    decimal yValue = minY + i * yStep;
                    int yPos = originY - (int)((yValue - minY) / (maxY - minY) * plotHeight);
                    g.DrawLine(gridPen, originX, yPos, originX + plotWidth, yPos);
                }
            }
        }

        /// <summary>
        /// Example: values from -3 to 12.4 give maxAbs 12.4 and margin 0.62, so floor and ceiling
        /// give ±14, which RoundToNiceNumber turns into ±20. Any nonzero value yields at least ±1.
        /// </summary>
        private (decimal minY, decimal maxY) GetSymmetricalNiceYAxisRange(decimal minY, decimal maxY)
        {
            // Determine the largest absolute value to center the range around zero
            decimal maxAbsValue = Math.Max(Math.Abs(minY), Math.Abs(maxY));

            // Add 5% margin for better visibility
            decimal margin = maxAbsValue * 0.05m;

            // Apply symmetrical range around 0
            decimal niceMinY = Math.Floor(-maxAbsValue - margin);
            decimal niceMaxY = Math.Ceiling(maxAbsValue + margin);

            // Adjust for nicer axis labels
            niceMinY = RoundToNiceNumber(niceMinY);
            niceMaxY = RoundToNiceNumber(niceMaxY);

            return (niceMinY, niceMaxY);
        }

        private decimal RoundToNiceNumber(decimal value)
        {
            // Keeps one significant digit, rounding away from zero so the range never shrinks:
            // 14 becomes 20, 260 becomes 300 and 25 becomes 30.
            double rangeExp = Math.Floor(Math.Log10((double)Math.Abs(value)));
            decimal roundTo = (decimal)Math.Pow(10, rangeExp);
            // A zero input gives Log10 of negative infinity, so Pow returns 0. The value is then
            // returned unchanged instead of dividing by zero.
            if (roundTo == 0) return value;
            return Math.Sign(value) * Math.Ceiling(Math.Abs(value) / roundTo) * roundTo;
        }


        /// <summary>
        /// This gives the plain ±largest absolute value, with no margin and no rounding.
        /// </summary>
        private (decimal minY, decimal maxY) GetSymmetricalYAxisRange(decimal minY, decimal maxY)
        {
            // Determine the maximum absolute value
            decimal maxAbsValue = Math.Max(Math.Abs(minY), Math.Abs(maxY));

            // Define min and max to be symmetrical around 0
            decimal newMinY = -maxAbsValue;
            decimal newMaxY = maxAbsValue;

            return (newMinY, newMaxY);
        }

        /// <summary>
        /// The y labels use the same six positions as the gridlines and are formatted to two
        /// decimals, placed 35 px left of the axis.
        /// </summary>
        private void DrawAxisLabels(Graphics g, int originX, int originY, int plotWidth, int plotHeight, decimal minY, decimal maxY)
        {
            decimal yRange = maxY - minY;
            decimal yStep = yRange / 5;

            for (int i = 0; i <= 5; i++)
            {
                decimal yValue = minY + i * yStep;
                int yPos = originY - (int)((yValue - minY) / (maxY - minY) * plotHeight);

                g.DrawString(yValue.ToString("F2"),
                             new Font("Arial", 8),
                             Brushes.Black,
                             originX - 35,
                             yPos - 8);
            }

            // X-Axis Labels
            int numLabels = 10;
            // There are eleven x ticks. With 5 entries, i*4/10 selects indices
            // 0,0,0,1,1,2,2,2,3,3,4, so nearby ticks can repeat a time. The times print in UTC,
            // without local conversion.
            for (int i = 0; i <= numLabels; i++)
            {
                int xPos = originX + i * plotWidth / numLabels;
                int feedbackIndex = i * (feedbackData.Count - 1) / numLabels;

                // Because i is at most 10, the index is at most Count - 1. The check therefore
                // passes whenever the list is non-empty.
                if (feedbackIndex < feedbackData.Count)
                {
                    var tickLabel = feedbackData[feedbackIndex].UpdatedDateTimeUTC;

                    g.DrawString(tickLabel.ToString("HH:mm:ss"),
                                 new Font("Arial", 8),
                                 Brushes.Black,
                                 xPos - 20,
                                 originY + 10);
                }
            }
        }


        /// <summary>
        /// A value is placed at originY minus its fraction of the span times the height. With -20
        /// to 20 over 70 px, the value 10 lands at 110 - 52 = 58.
        /// </summary>
        private void DrawLineBetweenPoints(Graphics g, Color color, int prevX, int x, int originY, int plotHeight, decimal minY, decimal maxY, decimal? prevValue, decimal? value)
        {
            if (!prevValue.HasValue || !value.HasValue) return;

            int prevY = originY - (int)((prevValue.Value - minY) / (maxY - minY) * plotHeight);
            int y = originY - (int)((value.Value - minY) / (maxY - minY) * plotHeight);

            Pen pen = new Pen(color, 2);
            g.DrawLine(pen, prevX, prevY, x, y);

        }

        /// <summary>
        /// The minimum covers whichever of the four series are present. It falls back to 0 when all
        /// are null.
        /// </summary>
        private decimal MinNonNull(SpreaderBotFeedbackDTO f) => new decimal?[] 
        {
             f.SpreadBidPriceInBps, f.SpreadOfferPriceInBps, f.SpreadAtWhichToBuyTakerTaker, f.SpreadAtWhichToSellTakerTaker,
        }.Where(v => v.HasValue).Min() ?? 0;

        /// <summary>
        /// The maximum mirrors MinNonNull and also yields 0 when none of the four values is set.
        /// </summary>
        private decimal MaxNonNull(SpreaderBotFeedbackDTO f) => new decimal?[]
        {
             f.SpreadBidPriceInBps, f.SpreadOfferPriceInBps, f.SpreadAtWhichToBuyTakerTaker, f.SpreadAtWhichToSellTakerTaker,
        }.Where(v => v.HasValue).Max() ?? 0;

        /// <summary>
        /// The range is padded by 20% of the span on each side, then floored and ceiled. For 2 to 7
        /// the margin is 1, giving 1 to 8.
        /// </summary>
        private (decimal minY, decimal maxY) GetNiceYAxisRange(decimal minY, decimal maxY)
        {
            // Add a small margin to ensure we're not clipping data.
            decimal margin = (maxY - minY) * 0.2m;

            // Adjust min and max values to be visually appealing
            decimal niceMinY = Math.Floor(minY - margin);
            decimal niceMaxY = Math.Ceiling(maxY + margin);

            return (niceMinY, niceMaxY);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This sets the default 329×150 size that the constructor reads for its initial plot
        /// measures.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "ucBotChart";
            Size = new Size(329, 150);
            ResumeLayout(false);
        }

    }

}
