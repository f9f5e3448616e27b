/*
 * Draws a swarm of circles for a set of simulated orders. Each order takes a random cell of a 10
 * by 10 grid, and its circle's diameter is its quantity relative to the largest one, scaled to the
 * cell. Setting NumberOfOrders or Randomness reshuffles the cells and redraws the quantities, so
 * even setting the same value again gives a new layout. Until one of them is set no cells are
 * chosen and nothing is drawn. The theme subscription is undone when the control is disposed.
 */
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using Sandwich.Theming;
using System.ComponentModel;
using Sandwich.ServiceProviders;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public partial class ucSwarmVisual : UserControl
    {
        public ucSwarmVisual()
        {
            InitializeComponent();

            DoubleBuffered = true;

            SetColors();

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            Disposed += (s, e) => ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
        }

        #region Fields
        private int _numberOfOrders = 1;
        private List<OrderCoordinate> _coordinates = new();
        private RandomnessLevel _randomness;
        #endregion

        #region Properties
        #region Overrides
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor { get => base.BackColor; set => base.BackColor = value; } 
        #endregion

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
            get
            {
                return _randomness;
            }
            set
            {
                _randomness = value;
                UpdateOrderCoordinates();
                Invalidate();
            }
        }
        #endregion
        private void SetColors()
        {
            BackColor = ThemeColors.WB_BackColor;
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
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// All 100 cells are listed, shuffled by random sort keys, and the first NumberOfOrders
        /// kept, so no cell repeats; a count above 100 yields all cells, and zero or less yields
        /// none.
        /// </summary>
        private void UpdateOrderCoordinates()
        {
            _coordinates.Clear();

            var allCoordinates = new List<OrderCoordinate>();

            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    var coordinate = new OrderCoordinate(i, j);
                    allCoordinates.Add(coordinate);
                }
            }

            var rnd = new Random();


            _coordinates = allCoordinates.OrderBy(x => rnd.Next()).Take(_numberOfOrders).ToList();

            var rand = new Random();

            foreach (var coordinate in _coordinates)
            {
                var order = new OrderVisualHelper();

                // Random.Next excludes its upper limit, so Little gives 90–109, Moderate 80–119
                // and Significant 50–149; None and any other value give exactly 100.
                switch (_randomness)
                {
                    case RandomnessLevel.Little:
                        order.Quantity = rand.Next(90, 110);
                        break;
                    case RandomnessLevel.Moderate:
                        order.Quantity = rand.Next(80, 120);
                        break;
                    case RandomnessLevel.Significant:
                        order.Quantity = rand.Next(50, 150);
                        break;
                    case RandomnessLevel.None:
                    default:
                        order.Quantity = 100;
                        break;
                }

                coordinate.Order = order;
            }
        }

        #region Drawing
        protected override async void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);
                Graphics g = e.Graphics;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                // Width and Height are divided as integers before conversion, so a 287-pixel width
                // gives 28-pixel cells and the last 7 pixels stay empty.
                float singleBoxWidth = Width / 10;
                float singleBoxHeight = Height / 10;

                if (_coordinates.Count == 0)
                {
                    return;
                }

                decimal maxQty = _coordinates.Max(x => x.Order.Quantity);

                // Draw the visual
                foreach (var coordinate in _coordinates)
                {
                    // Define the cell area
                    RectangleF cellRect = new RectangleF(singleBoxWidth * coordinate.J, singleBoxHeight * coordinate.I, singleBoxWidth, singleBoxHeight);

                    // Calculate the diameter of the ball (circle)
                    float ballDiameter = (float)(coordinate.Order.Quantity / maxQty) * Math.Min(cellRect.Height, cellRect.Width);

                    // Calculate the position of the ball (circle) within the cell
                    RectangleF circleRect = new RectangleF(cellRect.Left + (cellRect.Width - ballDiameter) / 2, cellRect.Top + (cellRect.Height - ballDiameter) / 2, ballDiameter, ballDiameter);

                    g.FillEllipse(new SolidBrush(ThemeColors.SLD_BarHighlightColor1), circleRect);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from painting are logged rather than escaping the async void method;
                // a failure while logging is dropped.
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
                // Nothing is cached from the size, since OnPaint recomputes cell sizes on every
                // paint.
                base.OnResize(e);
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

        private class OrderCoordinate
        {
            public OrderCoordinate(int i, int j)
            {
                I = i;
                J = j;
            }

            public int I { get; set; }
            public int J { get; set; }
            public OrderVisualHelper Order { get; set; }

            /// <summary>
            /// Equality compares only row and column; the attached order is ignored.
            /// </summary>
            public override bool Equals(object? obj)
            {
                if (obj is not OrderCoordinate coord)
                {
                    return false;
                }

                if (coord.I != I)
                {
                    return false;
                }

                if (coord.J != J)
                {
                    return false;
                }

                return true;
            }
        }
    }
}
