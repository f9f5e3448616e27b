using System.Drawing;
using System.Windows.Forms;
using Sandwich.Forms;
using static Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.PriceWidgetModels;

namespace Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl
{
    /// <summary>
    /// Best bid, best offer and the increment of the value a price popup offers around.
    /// </summary>
    public class PricingWidgetData
    {
        public PricingWidgetData(decimal bestBid, decimal bestOffer, decimal incrementSize)
        {
            BestBid = bestBid;
            BestOffer = bestOffer;
            IncrementSize = incrementSize;
        }

        public decimal BestBid { get; private set; }
        public decimal BestOffer { get; private set; }
        public decimal IncrementSize { get; private set; }
    }

    /// <summary>
    /// Popup of a NumericValueControl: one row per increment of the user settings, the bid lowered
    /// and the offer raised by it. A click picks the value; a double click picks and executes it
    /// when select-and-execute is on.
    /// </summary>
    public class PriceWidget : Form
    {
        private const int RowHeight = 22;
        private readonly NumericValueControl _owner;
        private readonly List<PricingWidgetIncrement> _increments = new List<PricingWidgetIncrement>();
        private PricingWidgetData _data = new PricingWidgetData(0, 0, 1);
        private bool _showSelectAndExecute;
        private int _hoverRow = -1;

        public event NumericValueEventHandler ValueChanged;

        public PriceWidget(NumericValueControl owner)
        {
            _owner = owner;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            DoubleBuffered = true;
            Width = 220;
        }

        public PricingWidgetData PricingWidgetData
        {
            get => _data;
            set
            {
                _data = value;
                Invalidate();
            }
        }

        public PricingWidgetSelectAndExecuteSettings PricingWidgetSelectAndExecuteSettings { get; set; }

        public Color SellColour { get; set; } = Color.IndianRed;
        public Color BuyColour { get; set; } = Color.SeaGreen;
        public Color PrimaryRowColour { get; set; } = Color.White;
        public Color SecondaryRowColour { get; set; } = Color.WhiteSmoke;
        public Color TextColour { get; set; } = Color.Black;
        public Color LineBreakColour { get; set; } = Color.Gray;
        public Color HovorColour { get; set; } = Color.LightGray;
        public Color HeaderForeColor { get; set; } = Color.DimGray;

        public void UpdateFromUserSettings()
        {
            _increments.Clear();
            _increments.AddRange(UserSettings.Instance.PricingWidgetIncrement);
            _showSelectAndExecute = PricingWidgetSelectAndExecuteSettings == PricingWidgetSelectAndExecuteSettings.AlwaysShow
                || (PricingWidgetSelectAndExecuteSettings == PricingWidgetSelectAndExecuteSettings.ReadFromUserSettings && UserSettings.Instance.PricingWidgetShowSelectAndExecute);
            Height = (_increments.Count + 1) * RowHeight;
            Invalidate();
        }

        /// <summary>
        /// Opens the popup at location, beside the owner's increment buttons.
        /// </summary>
        public void Show(Rectangle anchor, Point location)
        {
            Location = new Point(location.X, location.Y - Height / 2);
            if (!Visible)
            {
                Show();
            }
        }

        public decimal RoundToIncrement(decimal value, decimal increment)
        {
            if (increment <= 0) { return value; }
            return Math.Round(value / increment, MidpointRounding.AwayFromZero) * increment;
        }

        /// <summary>
        /// The bid side lowers the best bid and the offer side raises the best offer, by a share
        /// of the price (percentage) or by a number of increments (ticks).
        /// </summary>
        public decimal GetValue(PricingWidgetIncrement increment, bool offerSide)
        {
            decimal basis = offerSide ? _data.BestOffer : _data.BestBid;
            decimal step = increment.PricingWidgetIncrementType == PricingWidgetIncrementType.Percentage
                ? basis * increment.PricingWidgetIncrementValueMultiplier
                : increment.PricingWidgetIncrementValueMultiplier * _data.IncrementSize;
            return RoundToIncrement(offerSide ? basis + step : basis - step, _data.IncrementSize);
        }

        private string GetIncrementText(PricingWidgetIncrement increment)
        {
            return increment.PricingWidgetIncrementType == PricingWidgetIncrementType.Percentage
                ? $"{increment.PricingWidgetIncrementValue}%"
                : $"{increment.PricingWidgetIncrementValue} ticks";
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int half = Width / 2;
            using var textBrush = new SolidBrush(TextColour);
            using var headerBrush = new SolidBrush(HeaderForeColor);
            using var sellBrush = new SolidBrush(SellColour);
            using var buyBrush = new SolidBrush(BuyColour);
            using var linePen = new Pen(LineBreakColour);

            e.Graphics.DrawString("Bid", Font, headerBrush, 4, 4);
            e.Graphics.DrawString("Offer", Font, headerBrush, half + 4, 4);
            for (int i = 0; i < _increments.Count; i++)
            {
                var rect = new Rectangle(0, (i + 1) * RowHeight, Width, RowHeight);
                var back = i == _hoverRow ? HovorColour : (i % 2 == 0 ? PrimaryRowColour : SecondaryRowColour);
                using (var backBrush = new SolidBrush(back))
                {
                    e.Graphics.FillRectangle(backBrush, rect);
                }

                e.Graphics.DrawLine(linePen, 0, rect.Top, Width, rect.Top);
                string text = GetIncrementText(_increments[i]);
                e.Graphics.DrawString($"{GetValue(_increments[i], false)} (-{text})", Font, sellBrush, 4, rect.Top + 4);
                e.Graphics.DrawString($"{GetValue(_increments[i], true)} (+{text})", Font, buyBrush, half + 4, rect.Top + 4);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int row = e.Y / RowHeight - 1;
            if (row != _hoverRow)
            {
                _hoverRow = row;
                Invalidate();
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            RaiseValueChanged(e, false);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (_showSelectAndExecute)
            {
                RaiseValueChanged(e, true);
            }
        }

        private void RaiseValueChanged(MouseEventArgs e, bool execute)
        {
            int row = e.Y / RowHeight - 1;
            if (row < 0 || row >= _increments.Count) { return; }

            decimal value = GetValue(_increments[row], e.X >= Width / 2);
            ValueChanged?.Invoke(_owner, new NumericValueEventArgs(value, execute));
            Hide();
        }
    }
}
