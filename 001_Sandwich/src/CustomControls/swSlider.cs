using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Sandwich.Theming;

namespace Sandwich.CustomControls
{
    public class SliderEventArgs : EventArgs
    {
        public SliderEventArgs(int value)
        {
            Value = value;
        }

        public int Value { get; private set; }
    }

    /// <summary>
    /// A track with a round grip between MinValue and MaxValue, moved by IncrementSize steps by
    /// dragging, the mouse wheel or the optional - and + buttons.
    /// </summary>
    public class swSlider : UserControl
    {
        private const int ButtonSize = 16;
        private int _value;
        private int _minValue;
        private int _maxValue = 100;
        private int _incrementSize = 1;
        private bool _dragging;

        public event EventHandler<SliderEventArgs> ValueChanged;

        public swSlider()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        public int Value
        {
            get => _value;
            set
            {
                int newValue = Math.Min(Math.Max(value, _minValue), _maxValue);
                if (newValue == _value) { return; }
                _value = newValue;
                Invalidate();
                ValueChanged?.Invoke(this, new SliderEventArgs(_value));
            }
        }

        public int MinValue
        {
            get => _minValue;
            set
            {
                _minValue = value;
                if (_value < value) { Value = value; }
                Invalidate();
            }
        }

        public int MaxValue
        {
            get => _maxValue;
            set
            {
                _maxValue = value;
                if (_value > value) { Value = value; }
                Invalidate();
            }
        }

        public int IncrementSize
        {
            get => _incrementSize;
            set => _incrementSize = Math.Max(1, value);
        }

        public bool ShowButtons { get; set; }

        public bool FillSlider { get; set; }

        public float GripDiameter { get; set; } = 12F;

        public float SliderHeight { get; set; } = 4F;

        public Orientation Orientation { get; set; }

        public ThemeStyleOption Style { get; set; }

        /// <summary>
        /// Sets a value above MaxValue by raising MaxValue to it first.
        /// </summary>
        public void OverrideMaxToSetValue(int value)
        {
            if (value > _maxValue) { MaxValue = value; }
            Value = value;
        }

        /// <summary>
        /// Sets a value below MinValue by lowering MinValue to it first.
        /// </summary>
        public void OverrideMinToSetValue(int value)
        {
            if (value < _minValue) { MinValue = value; }
            Value = value;
        }

        private bool Horizontal => Orientation == Orientation.Horizontal;

        private int Length => (Horizontal ? Width : Height) - (ShowButtons ? 2 * ButtonSize : 0) - (int)GripDiameter;

        private int Start => (ShowButtons ? ButtonSize : 0) + (int)(GripDiameter / 2);

        private int ValueToPosition(int value)
        {
            if (_maxValue == _minValue) { return Start; }
            return Start + (int)((long)(value - _minValue) * Length / (_maxValue - _minValue));
        }

        private int PositionToValue(int position)
        {
            if (Length <= 0) { return _minValue; }
            double share = Math.Min(Math.Max((double)(position - Start) / Length, 0), 1);
            int raw = _minValue + (int)Math.Round(share * (_maxValue - _minValue));
            return _minValue + (int)Math.Round((double)(raw - _minValue) / _incrementSize) * _incrementSize;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int across = (Horizontal ? Height : Width) / 2;
            int grip = ValueToPosition(_value);
            using var trackBrush = new SolidBrush(Color.FromArgb(90, ForeColor));
            using var fillBrush = new SolidBrush(ForeColor);

            var track = Horizontal
                ? new RectangleF(Start, across - SliderHeight / 2, Length, SliderHeight)
                : new RectangleF(across - SliderHeight / 2, Start, SliderHeight, Length);
            e.Graphics.FillRectangle(trackBrush, track);
            if (FillSlider)
            {
                var fill = Horizontal
                    ? new RectangleF(Start, across - SliderHeight / 2, grip - Start, SliderHeight)
                    : new RectangleF(across - SliderHeight / 2, Start, SliderHeight, grip - Start);
                e.Graphics.FillRectangle(fillBrush, fill);
            }

            float x = Horizontal ? grip : across;
            float y = Horizontal ? across : grip;
            e.Graphics.FillEllipse(fillBrush, x - GripDiameter / 2, y - GripDiameter / 2, GripDiameter, GripDiameter);

            if (ShowButtons)
            {
                using var textBrush = new SolidBrush(ForeColor);
                var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                e.Graphics.DrawString("-", Font, textBrush, Horizontal ? new RectangleF(0, 0, ButtonSize, Height) : new RectangleF(0, 0, Width, ButtonSize), format);
                e.Graphics.DrawString("+", Font, textBrush, Horizontal ? new RectangleF(Width - ButtonSize, 0, ButtonSize, Height) : new RectangleF(0, Height - ButtonSize, Width, ButtonSize), format);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            int position = Horizontal ? e.X : e.Y;
            int length = Horizontal ? Width : Height;
            if (ShowButtons && position < ButtonSize)
            {
                Value -= _incrementSize;
            }
            else if (ShowButtons && position > length - ButtonSize)
            {
                Value += _incrementSize;
            }
            else
            {
                _dragging = true;
                Value = PositionToValue(position);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragging)
            {
                Value = PositionToValue(Horizontal ? e.X : e.Y);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _dragging = false;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            Value += Math.Sign(e.Delta) * _incrementSize;
        }
    }
}
