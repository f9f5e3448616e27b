/*
 * Draws a "swarm" of up to 100 circles in a 10 by 10 grid, to picture an order split into many
 * pieces. Setting NumberOfOrders or Randomness runs UpdateOrderCoordinates. That method picks
 * distinct random cells and gives each one a quantity drawn from a band chosen by the randomness
 * level. OnPaint then draws one filled circle per chosen cell, sized by its quantity relative to
 * the largest one. Nothing is drawn until one of the two properties has been set, because the
 * constructor leaves the cell list empty.
 */
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using Sandwich.PortfolioManager.FX.Models;
using Sandwich.Theming;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Models;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace Sandwich.PortfolioManager.Forms.TradeDMA;

public class ucSwarmVisual : UserControl
{
    private int _numberOfOrders = 1;
    /// <summary>
    /// Chooses how far the quantities may spread around 100; see the switch in
    /// UpdateOrderCoordinates.
    /// </summary>
    private RandomnessLevel _randomness;
    private List<OrderCoordinate> _coordinates = new List<OrderCoordinate>();
    private IContainer components;
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Color BackColor
    {
        get => base.BackColor;
        set => base.BackColor = value;
    }
    /// <summary>
    /// Each assignment reshuffles the cell positions and redraws the quantities, even when the
    /// value is unchanged.
    /// </summary>
    public int NumberOfOrders
    {
        get
        {
            return _numberOfOrders;
        }
        set
        {
            _numberOfOrders = value;
            UpdateOrderCoordinates();
            Invalidate();
        }
    }
    public RandomnessLevel Randomness
    {
        get { return _randomness; }
        set
        {
            _randomness = value;
            UpdateOrderCoordinates();
            Invalidate();
        }
    }
    #region < Constructor >

    public ucSwarmVisual()
    {
        InitializeComponent();
        this.DoubleBuffered = true;
        SetColors();
        ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
    }

    #endregion
    #region< Methods >

    private void SetColors()
    {
        BackColor = ThemeColors.WB_BackColor;
        Invalidate();
    }
    private void ThemeColors_ThemeChanged(object sender, EventArgs e)
    {
        try
        {
            SetColors();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex);
        }
    }
    private void UpdateOrderCoordinates()
    {
        _coordinates.Clear();
        // Create rows and columns (10x10 grid)
        var availableCoords = new List<OrderCoordinate>();
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                OrderCoordinate og = new OrderCoordinate(i, j);
                availableCoords.Add(og);
            }
        }
        // Shuffle the order of the grid coordinates
        var rnd = new Random();
        // Sorting on a random key per cell is the shuffle; Take then makes sure no cell is used
        // twice.
        _coordinates = availableCoords.OrderBy(x => rnd.Next()).Take(_numberOfOrders).ToList();
        var rand = new Random();
        foreach (var c in _coordinates)
        {
            OrderVisualHelper ovh = new OrderVisualHelper();
            // Random.Next excludes its upper limit, so Little gives 90 to 109, Moderate gives 80
            // to 119 and Significant gives 50 to 149. None gives exactly 100.
            switch (_randomness)
            {
                case RandomnessLevel.Little:
                    ovh.Quantity = rand.Next(90, 110);
                    break;
                case RandomnessLevel.Moderate:
                    ovh.Quantity = rand.Next(80, 120);
                    break;
                case RandomnessLevel.Significant:
                    ovh.Quantity = rand.Next(50, 150);
                    break;
                case RandomnessLevel.None:
                default:
                    ovh.Quantity = 100;
                    break;
            }
            c.Order = ovh;
        }
    }
    #endregion
    protected override void OnPaint(PaintEventArgs e)
    {
        try
        {
            base.OnPaint(e);
            var g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // The empty check also guards the Max call below, which would throw on an empty list.
            if (_coordinates.Count == 0)
            {
                return;
            }
            // Width and Height are ints, so the division truncates: at the default width of 287
            // each cell is 28 wide, leaving a thin unused strip on the right.
            float cellWidth = this.Width / 10;
            float cellHeight = this.Height / 10;
            decimal maxValue = _coordinates.Max(x => x.Order.Quantity);
            foreach (var s in _coordinates)
            {
                // Calculate the bounds of the square in the current grid
                RectangleF squareBounds = new RectangleF(cellWidth * s.J, cellHeight * s.I, cellWidth, cellHeight);
                // The diameter is the order's share of the largest quantity, times the smaller
                // cell side. With quantities 150 and 75 in 28 by 30 cells, the diameters are 28
                // and 14, so the largest order always fills its cell's width.
                float scaledRadius = (float)(s.Order.Quantity / maxValue) * Math.Min(squareBounds.Height, squareBounds.Width);
                // Calculate the center of the square
                RectangleF scaledRect = new RectangleF(
                    squareBounds.Left + (squareBounds.Width - scaledRadius) / 2,
                    squareBounds.Top + (squareBounds.Height - scaledRadius) / 2,
                    scaledRadius, scaledRadius
                );
                g.FillEllipse(new SolidBrush(ThemeColors.SLD_BarHighlightColor1), scaledRect);
            }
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

        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex);
        }
    }
    protected override void Dispose(bool disposing)
    {
        // Detaches from the static theme event, so that event no longer holds a reference to a
        // disposed control.
        if (disposing)
            ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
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
        // ucSwarmVisual
        //
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(15, 35, 38);
        Name = "ucIcebergVisual";
        Size = new Size(287, 308);
        ResumeLayout(false);
    }
    private class OrderCoordinate
    {
        public OrderCoordinate(int i, int j)
        {
            this.I = i;
            this.J = j;
        }
        public int I { get; set; }
        public int J { get; set; }
        public OrderVisualHelper Order { get; set; }
        public override bool Equals(object obj)
        {
            OrderCoordinate coordinate = obj as OrderCoordinate;
            if (coordinate == null)
            {
                return false; // Not the same type
            }

            // Compare specific properties for equality
            if (coordinate.I != this.I)
            {
                return false;
            }
            if (coordinate.J != this.J)
            {
                return false;
            }

            return true; // All compared properties are equal
        }
    }
}
