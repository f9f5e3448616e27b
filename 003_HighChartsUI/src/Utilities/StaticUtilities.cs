using System;
using System.Drawing;

namespace HighCharts.UI.Utilities
{
    public static class StaticUtilities
    {
        /// <summary>
        /// Convert a System.Drawing.Color to hex.
        /// </summary>
        /// <returns>Color in hex</returns>
        public static string HexConverter(Color c)
        {
            // Alpha is dropped, so Color.FromArgb(255, 0, 128) becomes "#FF0080" in upper-case
            // hex.
            return "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
        }
    }
}
