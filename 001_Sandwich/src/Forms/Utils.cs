using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Sandwich.Forms
{
    /// <summary>
    /// Painting helpers of the custom controls, grid value formatting, and the Microsoft Edge
    /// WebView2 runtime that the dashboard and DMA windows need (found, or installed through
    /// Microsoft's bootstrapper when it is missing).
    /// </summary>
    public static partial class Utils
    {
        /// <summary>
        /// Fills the control's padding (at least one pixel) with the colour, shading to a lighter
        /// tone from top to bottom.
        /// </summary>
        public static void PaintGradientBorder(this object sender, PaintEventArgs e, Color color)
        {
            if (sender is not Control control || control.Width <= 0 || control.Height <= 0)
                return;
            Rectangle bounds = new Rectangle(Point.Empty, control.Size);
            Padding padding = control.Padding;
            Rectangle inner = Rectangle.FromLTRB(Math.Max(1, padding.Left), Math.Max(1, padding.Top),
                bounds.Width - Math.Max(1, padding.Right), bounds.Height - Math.Max(1, padding.Bottom));
            using (var border = new Region(bounds))
            using (var brush = new LinearGradientBrush(bounds, color, ControlPaint.Light(color), LinearGradientMode.Vertical))
            {
                border.Exclude(inner);
                e.Graphics.FillRegion(brush, border);
            }
        }

        public static void PaintRoundedRectangle(Rectangle rectangle, int radius, Color color, PaintEventArgs e)
        {
            int diameter = Math.Max(1, Math.Min(radius * 2, Math.Min(rectangle.Width, rectangle.Height)));
            using (var path = new GraphicsPath())
            using (var brush = new SolidBrush(color))
            {
                path.AddArc(rectangle.X, rectangle.Y, diameter, diameter, 180, 90);
                path.AddArc(rectangle.Right - diameter, rectangle.Y, diameter, diameter, 270, 90);
                path.AddArc(rectangle.Right - diameter, rectangle.Bottom - diameter, diameter, diameter, 0, 90);
                path.AddArc(rectangle.X, rectangle.Bottom - diameter, diameter, diameter, 90, 90);
                path.CloseFigure();
                SmoothingMode smoothing = e.Graphics.SmoothingMode;
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                e.Graphics.FillPath(brush, path);
                e.Graphics.SmoothingMode = smoothing;
            }
        }

        public static TextFormatFlags GetFormatFlagsFromContentAlignment(ContentAlignment alignment)
        {
            TextFormatFlags flags = alignment switch
            {
                ContentAlignment.TopLeft or ContentAlignment.TopCenter or ContentAlignment.TopRight => TextFormatFlags.Top,
                ContentAlignment.BottomLeft or ContentAlignment.BottomCenter or ContentAlignment.BottomRight => TextFormatFlags.Bottom,
                _ => TextFormatFlags.VerticalCenter,
            };
            return flags | alignment switch
            {
                ContentAlignment.TopCenter or ContentAlignment.MiddleCenter or ContentAlignment.BottomCenter => TextFormatFlags.HorizontalCenter,
                ContentAlignment.TopRight or ContentAlignment.MiddleRight or ContentAlignment.BottomRight => TextFormatFlags.Right,
                _ => TextFormatFlags.Left,
            };
        }

        /// <summary>
        /// Turns on double buffering of the grid (a protected property of Control), so it repaints
        /// without flicker.
        /// </summary>
        public static void SetDataGridDoubleBuffered(this DataGridView dataGridView) =>
            typeof(DataGridView).GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                ?.SetValue(dataGridView, true);

        public static Icon IconFromImage(this Image image)
        {
            using (var bitmap = new Bitmap(image))
            {
                return Icon.FromHandle(bitmap.GetHicon());
            }
        }

        /// <summary>
        /// Whether an open order of this type can have its price or quantity edited: the engine
        /// amends by cancelling and placing a limit order again.
        /// </summary>
        public static bool IsSupportedOrderType(this MITEVEX.Models.EngineModels.OrderType orderType) => orderType == MITEVEX.Models.EngineModels.OrderType.Limit;

        public static string RGBtoHEX(Color color) => $"#{color.R:X2}{color.G:X2}{color.B:X2}";

        /// <summary>
        /// A decimal cell value in the column's chosen format; other values are left as they are.
        /// </summary>
        public static object FormatValue(object value, ColumnFormatting formatting) =>
            value is decimal number ? ExtensionMethods.FormatValue(number, formatting) : value;

        const string _webview2ClientKey = @"Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}";
        const string _webview2BootstrapperUrl = "https://go.microsoft.com/fwlink/p/?LinkId=2124703";

        public static event EventHandler OnWebview2InstallationChanged;

        public static bool IsWebview2BusyInstalling { get; private set; }

        /// <summary>
        /// True when the runtime is registered for the machine or for the user; version is its
        /// registered version, or null.
        /// </summary>
        public static bool IsWebview2Installed(out string version)
        {
            version = null;
            foreach (string key in new[] { @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\" + _webview2ClientKey, @"HKEY_LOCAL_MACHINE\SOFTWARE\" + _webview2ClientKey, @"HKEY_CURRENT_USER\Software\" + _webview2ClientKey })
            {
                version = Registry.GetValue(key, "pv", null) as string;
                if (!string.IsNullOrEmpty(version) && version != "0.0.0.0")
                    return true;
            }
            version = null;
            return false;
        }

        /// <summary>
        /// Downloads the bootstrapper and runs it silently. The bootstrapper is a Windows program,
        /// so elsewhere nothing is installed.
        /// </summary>
        public static async Task InstallWebview2()
        {
            if (!OperatingSystem.IsWindows() || IsWebview2BusyInstalling)
                return;
            IsWebview2BusyInstalling = true;
            OnWebview2InstallationChanged?.Invoke(null, EventArgs.Empty);
            try
            {
                string installer = Path.Combine(Path.GetTempPath(), "MicrosoftEdgeWebview2Setup.exe");
                using (var client = new HttpClient())
                {
                    File.WriteAllBytes(installer, await client.GetByteArrayAsync(_webview2BootstrapperUrl));
                }
                using (Process process = Process.Start(new ProcessStartInfo(installer, "/silent /install") { UseShellExecute = false }))
                {
                    await Task.Run(() => process.WaitForExit());
                }
            }
            finally
            {
                IsWebview2BusyInstalling = false;
                OnWebview2InstallationChanged?.Invoke(null, EventArgs.Empty);
            }
        }
    }
}
