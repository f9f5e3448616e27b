// Replacement for CartesianChart of LiveChartsCore.SkiaSharpView.WinForms (not served by any registry):
// a WinForms control with the members the program calls (Series, XAxes, YAxes, ZoomMode,
// EasingFunction). It hands the drawing to the served LiveChartsCore.SkiaSharpView in-memory chart
// and paints the resulting image; it has no pointer zoom, pan or tooltips.
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView.SKCharts;
using SkiaSharp;

namespace LiveChartsCore.SkiaSharpView.WinForms
{
    public class CartesianChart : UserControl
    {
        private readonly SKCartesianChart _chart = new SKCartesianChart();

        public CartesianChart()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        public IEnumerable<ISeries> Series
        {
            get => _chart.Series;
            set { _chart.Series = value; Invalidate(); }
        }

        public IEnumerable<ICartesianAxis> XAxes
        {
            get => _chart.XAxes;
            set { _chart.XAxes = value; Invalidate(); }
        }

        public IEnumerable<ICartesianAxis> YAxes
        {
            get => _chart.YAxes;
            set { _chart.YAxes = value; Invalidate(); }
        }

        public ZoomAndPanMode ZoomMode
        {
            get => _chart.ZoomMode;
            set => _chart.ZoomMode = value;
        }

        public Func<float, float> EasingFunction
        {
            get => _chart.EasingFunction;
            set => _chart.EasingFunction = value;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Width <= 0 || Height <= 0) return;
            _chart.Width = Width;
            _chart.Height = Height;
            _chart.Background = new SKColor(BackColor.R, BackColor.G, BackColor.B, BackColor.A);
            using var image = _chart.GetImage();
            using var data = image.Encode(SKEncodedImageFormat.Png, 100);
            using var stream = new MemoryStream(data.ToArray());
            using var bitmap = new Bitmap(stream);
            e.Graphics.DrawImage(bitmap, 0, 0, Width, Height);
        }
    }
}
