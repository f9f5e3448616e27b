/*
 * Draws a vertical price ladder that shows how a list of orders is spread over a price range.
 * UpdateOrders or a change of LowerBound or UpperBound rebuilds _groupedOrders, which are 12 equal
 * price bands, highest first. SetRectangles, run at construction and on resize, cuts the area
 * under a 15-pixel title strip into 12 matching row rectangles. OnPaint uses both lists by index:
 * band i is painted in row i, with one line per order, its top price and its total quantity. A
 * dashed line marks the average order price, and bid and offer only decide line colours.
 */
using Microsoft.DotNet.DesignTools.Server;
using Sandwich.PortfolioManager.Externals.Scales;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using Sandwich.PortfolioManager.FX.Models;
using Sandwich.PortfolioManager.Models.DTO;
using Sandwich.Theming;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Models;
using MITEVEX.Engine.Utilities;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace Sandwich.PortfolioManager.Forms.TradeDMA;

public class ucScaleVisual : UserControl
{
    private decimal _bestBid = 0;
    private decimal _bestOffer = 0;
    private string _qtyDefaultCurrency = "USD";
    private string _quoteCurrency = "USD";
    private decimal _lowerBound = 20000;
    private decimal _upperBound = 30000;
    private decimal _averagePrice = 0;
    private List<OrderVisualHelper> _orders { get; set; } = new List<OrderVisualHelper>();
    /// <summary>
    /// Bands from the last GroupOrders call, sorted by descending upper price so that index 0
    /// matches the top row rectangle.
    /// </summary>
    private List<ScaleOrderGroup> _groupedOrders = new List<ScaleOrderGroup>();
    private Rectangle _outerRect;
    private Rectangle _titleRect;
    /// <summary>
    /// Used by both GroupOrders and SetRectangles, so the band count and the row count always
    /// agree.
    /// </summary>
    private int _numberOfGroups = 12;
    private RectangleF _innerRect = new Rectangle();
    List<RectangleF> _groupRectangles = new List<RectangleF>();
    private IContainer components;


    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Color BackColor
    {
        get => base.BackColor;
        set => base.BackColor = value;
    }

    /// <summary>
    /// When set, the band labels and the average label are rounded to this step; when null, general
    /// display rounding is used.
    /// </summary>
    public decimal? PriceStepSize { get; set; }

    public string QtyDefaultCurrency
    {
        get { return _qtyDefaultCurrency; }
        set
        {
            _qtyDefaultCurrency = value;
            Invalidate();
        }
    }

    public string QuoteCurrency
    {
        get { return _quoteCurrency; }
        set
        {
            _quoteCurrency = value;
            Invalidate();
        }
    }

    public decimal LowerBound
    {
        get { return _lowerBound; }
        set
        {
            _lowerBound = value;
            // The setter re-groups at once, so the bounds can be set in either order; until upper
            // is above lower the grouping stays empty.
            GroupOrders();
            Invalidate();
        }
    }

    public decimal UpperBound
    {
        get { return _upperBound; }
        set
        {
            _upperBound = value;
            GroupOrders();
            Invalidate();
        }
    }

    public decimal BestBid
    {
        get { return _bestBid; }
        set
        {
            _bestBid = value;
            Invalidate();
        }
    }
    public decimal BestOffer
    {
        get { return _bestOffer; }
        set
        {
            _bestOffer = value;
            Invalidate();
        }
    }
    public ucScaleVisual()
    {
        InitializeComponent();
        // Double buffering stops flicker, because every property setter triggers a full repaint.
        this.DoubleBuffered = true;
        // Runs here because OnResize may not fire for the size given in InitializeComponent, and
        // OnPaint needs the rectangles.
        SetRectangles();
        SetColours();
        ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
    }
    #region< Methods >
    private void SetColours()
    {
        BackColor = ThemeColors.WB_BackColor;
        Invalidate();
    }

    private void ThemeColors_ThemeChanged(object sender, EventArgs e)
    {
        try
        {
            SetColours();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex);
        }
    }

    /// <summary>
    /// Keeps the caller's list as it is, then re-groups it and recomputes the plain (not
    /// quantity-weighted) average price; an empty list gives an average of 0, and OnPaint then
    /// draws no average line.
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
    /// Each band is half-open, from its lower price up to but not including its upper price. An
    /// order priced exactly at UpperBound, or outside the range, lands in no band. For example,
    /// 20000 to 30000 gives bands about 833.33 wide, and band 0 covers 20000 to 20833.33 before
    /// sorting.
    /// </summary>
    private void GroupOrders()
    {
        _groupedOrders.Clear();

        // This clears the grouping instead of dividing by a zero or negative range.
        if (_upperBound <= _lowerBound)
        {
            return; // Invalid price range
        }

        decimal priceRange = _upperBound - _lowerBound;
        decimal groupSize = priceRange / _numberOfGroups;

        _groupedOrders = Enumerable.Range(0, _numberOfGroups)
            .Select(groupIndex =>
            {
                decimal groupLowerBound = _lowerBound + groupIndex * groupSize;
                decimal groupUpperBound = groupLowerBound + groupSize;
                var groupOrders = _orders.Where(order => order.Price >= groupLowerBound && order.Price < groupUpperBound).ToList();
                return new ScaleOrderGroup(groupOrders, groupUpperBound, groupLowerBound);
            })
            .OrderByDescending(group => group.UpperBound)
            .ToList();
    }
    /// <summary>
    /// Line thickness shrinks as the order count grows, so dense ladders stay readable: 1 to 25
    /// orders give 4 pixels and 76 to 100 give 1. Zero orders, or more than 100, fall back to 2.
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
        else
        {
            return 2; // Default thickness if value is out of range
        }
    }

    private void SetRectangles()
    {
        _groupRectangles.Clear();
        _outerRect = new Rectangle(0, 0, Width - 1, Height - 1);
        // The title strip is a fixed 15 pixels high at the top; the inner area starts one pixel
        // below it.
        _titleRect = new Rectangle(0, 0, _outerRect.Width, 15);
        _innerRect = new RectangleF(_outerRect.Left + 1,
            _titleRect.Bottom + 1,
            _outerRect.Width - 1,
            _outerRect.Height - _titleRect.Height - 1);

        // Rows are float heights, so together they fill the inner area exactly. At the default 243
        // height, the inner area is 226 pixels and each row is about 18.8.
        float groupHeight = _innerRect.Height / _numberOfGroups;
        for (int i = 0; i < _numberOfGroups; i++)
        {
            _groupRectangles.Add(new RectangleF(_innerRect.Left, _innerRect.Top + (i * groupHeight), _innerRect.Width, groupHeight));
        }
    }
    #endregion
    protected override void OnPaint(PaintEventArgs e)
    {
        try
        {
            base.OnPaint(e);
            var g = e.Graphics;
            //Make Title bar
            using (var f = new Font("Segoe UI Semibold", 9))
            {
                TextRenderer.DrawText(g, "Qty (" + _qtyDefaultCurrency + ")", f, _titleRect, ThemeColors.OB_TextQtyColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.LeftAndRightPadding);
                TextRenderer.DrawText(g, "Price (" + _quoteCurrency + ")", f, _titleRect, ThemeColors.OB_TextQtyColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }


            // Background stripes are drawn even when there are no orders, so an empty ladder still
            // shows its 12 rows.
            for (int i = 0; i < _groupRectangles.Count; i++)
            {
                Color rowColor = (i % 2 != 0) ? ThemeColors.OB_RowColor1 : ThemeColors.OB_RowColor2;
                g.FillRectangle(new SolidBrush(rowColor), _groupRectangles[i]);
            }
            // With an invalid range only the stripes and border are drawn, which matches the empty
            // grouping.
            if (UpperBound <= LowerBound)
            {
                g.DrawRectangle(new Pen(ThemeColors.FTR_SeparatorLineColor), _outerRect);
                return;
            }
            for (int i = 0; i < _groupedOrders.Count; i++)
            {
                var group = _groupedOrders[i];
                // Each order in a band gets a line whose length is scaled to twice the band's
                // share of the total quantity. With an inner width of 235, a total of 1000 and a
                // band of 250, the scale is 0.47 and the line is 117.5 long. Any band holding half
                // or more of the total is clipped to the full width.
                float scale = _innerRect.Width / (float)_orders.Sum(x => x.Quantity) * 2;
                float linLength = Math.Min((float)group.GroupVolume * scale, _innerRect.Width);
                foreach (var order in group.Orders)
                {
                    // Each order's line is placed by its own price within the range, not at the
                    // centre of its band. UpperBound maps to the inner top and LowerBound to the
                    // inner bottom.
                    float yCoordinate = (float)_innerRect.Top + (float)((UpperBound - order.Price) / (UpperBound - _lowerBound)) * (float)_innerRect.Height;
                    PointF p1 = new PointF(_innerRect.Left, yCoordinate);
                    PointF p2 = new PointF(linLength, yCoordinate);
                    var penColour = ThemeColors.LBL_DMAPlainText;
                    // Orders at or above the best offer are red, and orders at or below the best
                    // bid are green. The offer test runs first, so it wins when the bid and offer
                    // overlap.
                    if (order.Price >= BestOffer)
                    {
                        penColour = ThemeColors.NegativeRed;
                    }
                    else if (order.Price <= BestBid)
                    {
                        penColour = ThemeColors.PositiveGreen;
                    }
                    // An alpha of 90 makes lines that fall on the same pixel row stack into a
                    // darker stroke.
                    penColour = Color.FromArgb(90, penColour);
                    using (var p = new Pen(penColour, GetPenSize(_orders.Count())))
                    {
                        g.DrawLine(p, p1, p2);
                    }
                }
                using (var f = new Font("Segoe UI", 8))
                {
                    // price is group upper
                    // Last value is sum
                    string price = "";
                    // The band is labelled with its upper price, centred in the row; its summed
                    // quantity is right-aligned in the same row.
                    if (this.PriceStepSize != null)
                    {
                        price = NumberUtils.ToNiceNumber(NumberUtils.RoundToNearestValue(group.UpperBound, (decimal)this.PriceStepSize));
                    }
                    else
                    {
                        price = NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(group.UpperBound));
                    }
                    Rectangle tRect = Rectangle.Truncate(_groupRectangles[i]);
                    TextRenderer.DrawText(g, price, f, tRect, ThemeColors.OB_TextQtyColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    TextRenderer.DrawText(g, NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(group.GroupVolume)), f, tRect, ThemeColors.OB_TextQtyColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.LeftAndRightPadding);
                }
            }
            //draw avg level

            if (_averagePrice != 0 && _orders.Count != 0)
            {
                using (var p = new Pen(ThemeColors.LBL_ActiveLinkColor, 2))
                {
                    p.DashStyle = DashStyle.Dash;
                    // The average line is measured from the title bottom, one pixel above the
                    // inner top used for the order lines.
                    float y = (float)_titleRect.Bottom + (float)((UpperBound - _averagePrice) / (UpperBound - LowerBound)) * (float)_innerRect.Height;
                    string price = "";
                    if (this.PriceStepSize != null)
                    {
                        price = NumberUtils.ToNiceNumber(NumberUtils.RoundToNearestValue(_averagePrice, (decimal)this.PriceStepSize));
                    }
                    else
                    {
                        price = _averagePrice.ToString("N2");
                    }
                    // The average label sits 100 pixels left of the right edge, with its top at
                    // the line's height, so the text hangs just below the dash.
                    TextRenderer.DrawText(g, price, new Font("Segoe UI", 8), new System.Drawing.Point((int)_innerRect.Right - 100, (int)y), p.Color);
                    g.DrawLine(p, new PointF(_innerRect.Left, y), new PointF(_innerRect.Right, y));
                }
            }

            g.DrawRectangle(new Pen(ThemeColors.FTR_SeparatorLineColor), _outerRect);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex);
        }
    }

    protected override void OnResize(EventArgs e)
    {
        try
        {
            base.OnResize(e);
            SetRectangles();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex);
        }
    }
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    void InitializeComponent()
    {
        SuspendLayout();
        //
        // ucScaleVisual
        //
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(15, 35, 38);
        Name = "ucScaleVisual";
        Size = new Size(237, 243);
        ResumeLayout(false);
    }
    /// <summary>
    /// One price band: the orders that fell inside it and its bounds; GroupVolume is the sum of
    /// their quantities, and 0 when the band is empty.
    /// </summary>
    private class ScaleOrderGroup
    {
        public ScaleOrderGroup(List<OrderVisualHelper> groupOrders, decimal upperBound, decimal lowerBound)
        {
            this.Orders = groupOrders;
            this.UpperBound = upperBound;
            this.LowerBound = lowerBound;
        }
        public List<OrderVisualHelper> Orders { get; private set; } = new List<OrderVisualHelper>();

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
}
