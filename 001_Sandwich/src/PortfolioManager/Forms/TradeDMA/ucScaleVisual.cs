/*
 * Draws a vertical price ladder for a set of orders. The range from LowerBound to UpperBound is
 * split into twelve equal price buckets, each shown as a row with its top price centred and its
 * summed quantity on the right. UpdateOrders stores the orders, rebuilds the buckets through
 * GroupOrders and records their plain mean price; changing either bound also regroups. OnPaint
 * pairs bucket i with row rectangle i, which works because GroupOrders sorts buckets from highest
 * price down and SetRectangles lays rows out from the top. Each order becomes a translucent
 * horizontal line at its price, coloured against BestBid and BestOffer, and a dashed line marks
 * the mean price.
 */
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using Sandwich.Theming;
using MITEVEX.Models.Enums;
using System.ComponentModel;
using MITEVEX.Core.Utilities;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Sandwich.ServiceProviders;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public partial class ucScaleVisual : UserControl
    {
        /// <summary>
        /// Rectangles are laid out before the first paint so OnPaint has rows to fill; the theme
        /// subscription made here is removed in Dispose.
        /// </summary>
        public ucScaleVisual()
        {
            InitializeComponent();

            // Double buffering avoids flicker, since every property setter forces a full repaint.
            DoubleBuffered = true;

            SetRectangles();
            SetColours();

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        #region Fields
        private decimal _bestBid;
        private decimal _bestOffer;
        #endregion

        #region Properties

        /// <summary>
        /// Shown in brackets in the right-aligned title, as in "Qty (USD)".
        /// </summary>
        private string _qtyDefaultCurrency = "USD";
        public string QtyDefaultCurrency
        {
            get
            {
                return _qtyDefaultCurrency;
            }
            set
            {
                _qtyDefaultCurrency = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Shown in brackets in the centred title, as in "Price (USD)".
        /// </summary>
        private string _quoteCurrency = "USD";
        public string QuoteCurrency
        {
            get
            {
                return _quoteCurrency;
            }
            set
            {
                _quoteCurrency = value;
                Invalidate();
            }
        }

        #region Overrides

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor { get => base.BackColor; set => base.BackColor = value; }

        #endregion

        /// <summary>
        /// When set, bucket labels and the mean-price label are rounded to the nearest multiple of
        /// this step; when null, a general display rounding is used instead.
        /// </summary>
        public decimal? PriceStepSize { get; set; }

        /// <summary>
        /// Each bound setter regroups at once, so moving the range from 20000–30000 to 40000–50000
        /// by setting LowerBound first briefly leaves no buckets until UpperBound follows.
        /// </summary>
        private decimal _lowerBound = 20000m;
        public decimal LowerBound
        {
            get
            {
                return _lowerBound;
            }
            set
            {
                _lowerBound = value;
                GroupOrders();
                Invalidate();
            }
        }

        private decimal _upperBound = 30000m;
        public decimal UpperBound
        {
            get
            {
                return _upperBound;
            }
            set
            {
                _upperBound = value;
                GroupOrders();
                Invalidate();
            }
        }

        /// <summary>
        /// Orders priced at or below this are drawn green, unless the BestOffer test in OnPaint
        /// already matched them.
        /// </summary>
        public decimal BestBid
        {
            get
            {
                return _bestBid;
            }
            set
            {
                _bestBid = value;
                Invalidate();
            }
        }

        public decimal BestOffer
        {
            get
            {
                return _bestOffer;
            }
            set
            {
                _bestOffer = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Holds the list passed to UpdateOrders itself, so later changes the caller makes to that
        /// list show up on the next grouping or paint.
        /// </summary>
        private List<OrderVisualHelper> _orders { get; set; } = new List<OrderVisualHelper>();
        private List<ScaleOrderGroup> _groupedOrders = new List<ScaleOrderGroup>();
        /// <summary>
        /// Read by both GroupOrders and SetRectangles, so buckets and rows always have the same
        /// count and OnPaint can pair them by index.
        /// </summary>
        int _numberOfGroups = 12; // Adjust the number of groups as needed
        RectangleF _innerRect = new Rectangle();
        List<RectangleF> _groupRectangles = new List<RectangleF>();
        Font _font = new("Segoe UI Semibold", 8f);

        #endregion

        private void SetColours()
        {
            BackColor = ThemeColors.WB_BackColor;
            Invalidate();
        }

        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetColours();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// The average is the unweighted mean of prices, so quantity plays no part; with no orders
        /// it is zero, which also hides the dashed line.
        /// </summary>
        public void UpdateOrders(List<OrderVisualHelper> orders)
        {
            _orders = orders;
            GroupOrders();

            if (_orders.Count > 0)
            {
                _averagePrice = _orders.Average(x => x.Price);
            }
            else
            {
                _averagePrice = 0;
            }

            Invalidate();
        }

        /// <summary>
        /// Buckets are half-open, so an order priced exactly at UpperBound or below LowerBound
        /// lands in no bucket and draws no line, yet still counts toward the total quantity and the
        /// average.
        /// </summary>
        private void GroupOrders()
        {
            _groupedOrders.Clear();

            // With an empty or inverted range no buckets exist, and OnPaint draws only the row
            // backgrounds and border.
            if (_upperBound <= _lowerBound)
            {
                return;
            }

            var priceRange = _upperBound - _lowerBound;
            // Example: 20000 to 30000 over 12 buckets gives a size of about 833.33, so bucket 0
            // covers 20000 up to about 20833.33.
            decimal groupSize = priceRange / _numberOfGroups;

            // Sorting by descending upper bound puts the highest prices at index 0, matching the
            // top row rectangle.
            _groupedOrders = Enumerable.Range(0, _numberOfGroups)
                                    .Select(groupIndex =>
                                    {
                                        decimal groupLowerBound = _lowerBound + (groupIndex * groupSize);
                                        decimal groupUpperBound = groupLowerBound + groupSize;

                                        var groupOrders = _orders
                                         .Where(order => order.Price >= groupLowerBound && order.Price < groupUpperBound)
                                         .ToList();

                                        return new ScaleOrderGroup(groupOrders, groupUpperBound, groupLowerBound);
                                    })
                                    .OrderByDescending(group => group.UpperBound)
                                    .ToList();
        }

        #region Drawing
        /// <summary>
        /// Fewer orders get thicker lines: 1–25 orders give 4 pixels, 26–50 give 3, 51–75 give 2
        /// and 76–100 give 1; zero or more than 100 fall through to 2.
        /// </summary>
        private int GetPenSize(int value)
        {
            if (value >= 1 && value <= 25)
            {
                return 4;
            }
            else if (value >= 26 && value <= 50)
            {
                return 3;
            }
            else if (value >= 51 && value <= 75)
            {
                return 2;
            }
            else if (value >= 76 && value <= 100)
            {
                return 1;
            }

            return 2;
        }

        private void SetRectangles()
        {
            _groupRectangles.Clear();

            // One pixel comes off the width and height so the border drawn with DrawRectangle
            // stays inside the control.
            _outerRect = new Rectangle(0, 0, Width - 1, Height - 1);
            _titleRect = new Rectangle(0, 0, _outerRect.Width, 15);
            // Rows start one pixel under the 15-pixel title. Example: a 237 by 243 control gives
            // an inner area 235 wide and 226 high, so each of the 12 rows is about 18.8 pixels
            // tall.
            _innerRect = new RectangleF(_outerRect.Left + 1, _titleRect.Bottom + 1, _outerRect.Width - 1, _outerRect.Height - _titleRect.Height - 1);

            var innerGroupHeight = _innerRect.Height / _numberOfGroups;

            for (int i = 0; i < _numberOfGroups; i++)
            {
                var groupRect = new RectangleF(_innerRect.Left, _innerRect.Top + (i * innerGroupHeight), _innerRect.Width, innerGroupHeight);
                _groupRectangles.Add(groupRect);
            }
        }

        private decimal _averagePrice;
        private Rectangle _outerRect;
        private Rectangle _titleRect;

        protected override async void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);

                var g = e.Graphics;

                TextRenderer.DrawText(g, $"Qty ({_qtyDefaultCurrency})", _font, _titleRect, ThemeColors.OB_TextQtyColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.LeftAndRightPadding);
                TextRenderer.DrawText(g, $"Price ({_quoteCurrency})", _font, _titleRect, ThemeColors.OB_TextQtyColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);

                // Draw alternating group row backgrounds
                for (int i = 0; i < _groupRectangles.Count; i++)
                {
                    var groupRect = _groupRectangles[i];

                    // Counting from the top row, odd indexes take RowColor1 and even ones
                    // RowColor2.
                    var clr = i % 2 != 0 ? ThemeColors.OB_RowColor1 : ThemeColors.OB_RowColor2;

                    g.FillRectangle(new SolidBrush(clr), groupRect);
                }


                if (UpperBound <= LowerBound)
                {
                    g.DrawRectangle(new Pen(ThemeColors.FTR_SeparatorLineColor), _outerRect);
                    return;
                }

                for (int i = 0; i < _groupedOrders.Count; i++)
                {
                    var groupedOrder = _groupedOrders[i];

                    // Scaled so a bucket holding half the total quantity spans the full width,
                    // with larger shares capped there. Example: inner width 235 and total quantity
                    // 1000 give 0.47 pixels per unit, so a bucket of 250 gets a 117.5-pixel line.
                    float multiplier = (_innerRect.Width / (float)(float)_orders.Sum(x => x.Quantity)) * 2f;
                    float groupVolWidth = Math.Min((float)groupedOrder.GroupVolume * multiplier, _innerRect.Width);

                    // Every order in a bucket gets the same length, but each sits at its own
                    // price, with UpperBound at the top edge and LowerBound at the bottom, so the
                    // line falls inside its bucket's row.
                    foreach (var order in groupedOrder.Orders)
                    {
                        // Calculate Y position for the line
                        float y = _innerRect.Top + (float)((_upperBound - order.Price) / (_upperBound - _lowerBound)) * _innerRect.Height;

                        var sp = new PointF(_innerRect.Left, y);
                        var ep = new PointF(groupVolWidth, y);

                        Color color = ThemeColors.LBL_DMAPlainText;

                        // The offer test runs first, so a price passing both tests is red; with
                        // BestBid and BestOffer left at zero, every positive price is red.
                        if (order.Price >= BestOffer)
                        {
                            color = ThemeColors.NegativeRed;
                        }
                        else if (order.Price <= BestBid)
                        {
                            color = ThemeColors.PositiveGreen;
                        }

                        // Alpha 90 of 255 makes lines translucent so orders at close prices show
                        // through each other.
                        color = Color.FromArgb(90, color);

                        // Thickness depends on the total number of orders, not on the count in
                        // this bucket.
                        using (var pen = new Pen(color, GetPenSize(_orders.Count)))
                        {
                            g.DrawLine(pen, sp, ep);   // Draw horizontal line across
                        }
                    }

                    var orderText = "";

                    // The row label is the bucket's upper price, not its midpoint.
                    if (PriceStepSize.HasValue)
                    {
                        orderText = NumberUtils.ToNiceNumber(NumberUtils.RoundToNearestValue(groupedOrder.UpperBound, PriceStepSize.Value));
                    }
                    else
                    {
                        orderText = NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(groupedOrder.UpperBound));
                    }

                    // TextRenderer needs an integer Rectangle, so the float row is truncated to
                    // whole pixels.
                    var rect = Rectangle.Truncate(_groupRectangles[i]);

                    TextRenderer.DrawText(g, $"{orderText}", _font, rect, ThemeColors.OB_TextQtyColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    TextRenderer.DrawText(g, $"{NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(groupedOrder.GroupVolume))}", _font, rect, ThemeColors.OB_TextQtyColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.LeftAndRightPadding);
                }

                if (_averagePrice != 0 && _orders.Count > 0)
                {
                    using (Pen pen = new Pen(ThemeColors.LBL_ActiveLinkColor, 2))
                    {
                        pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

                        // Mapped like the order lines, but measured from the title's bottom edge
                        // instead of the inner area's top.
                        float averageY = _titleRect.Bottom + ((float)((_upperBound - _averagePrice) / (_upperBound - _lowerBound)) * _innerRect.Height);

                        string amountText = "";

                        if (PriceStepSize.HasValue)
                        {
                            amountText = NumberUtils.ToNiceNumber(NumberUtils.RoundToNearestValue(_averagePrice, PriceStepSize.Value));
                        }
                        else
                        {
                            amountText = _averagePrice.ToString("N2");
                        }

                        // The label starts 100 pixels left of the right edge with its top on the
                        // line, so it sits just below the dashes.
                        TextRenderer.DrawText(g, $"{amountText}", _font, new Point((int)_innerRect.Right - 100, (int)averageY), pen.Color);

                        g.DrawLine(pen, new PointF(_innerRect.Left, averageY), new PointF(_innerRect.Right, averageY)); // Draw horizontal line across the entire visual
                    }
                }

                // Drawn last so row fills and lines cannot cover the border.
                g.DrawRectangle(new Pen(ThemeColors.FTR_SeparatorLineColor), _outerRect);
            }
            catch (Exception ex)
            {
                // OnPaint is async void, so exceptions are logged here rather than escaping; a
                // failure while logging is dropped.
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnPaint));
                }
                catch (Exception) { }
            }
        }

        protected override async void OnResize(EventArgs e)
        {
            try
            {
                base.OnResize(e);
                // Only row rectangles depend on size; buckets depend only on prices and need no
                // regrouping.
                SetRectangles();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnResize));
                }
                catch (Exception) { }
            }
        }
        #endregion

        #region Helper
        /// <summary>
        /// One price bucket holding the orders whose prices fall from LowerBound up to but not
        /// including UpperBound, with their summed quantity computed on each read.
        /// </summary>
        class ScaleOrderGroup
        {
            public List<OrderVisualHelper> Orders { get; private set; } = new List<OrderVisualHelper>();

            public ScaleOrderGroup(List<OrderVisualHelper> groupOrders, decimal upperBound, decimal lowerBound)
            {
                Orders = groupOrders;
                UpperBound = upperBound;
                LowerBound = lowerBound;
            }

            public decimal GroupVolume
            {
                get
                {
                    if (Orders.Count == 0)
                    {
                        return 0;
                    }

                    return Orders.Sum(x => x.Quantity);
                }
            }

            public decimal UpperBound { get; private set; }
            public decimal LowerBound { get; private set; }
        }
        #endregion
    }
}
