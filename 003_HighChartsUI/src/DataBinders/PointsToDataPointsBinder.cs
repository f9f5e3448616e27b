/*
 * Converts UI Points into DataPoint objects that serialize to Highcharts point fields, one for
 * each input point and in the same order.
 */
using System.Collections.Generic;
using System.Drawing;
using HighCharts.UI.Utilities;

namespace HighCharts.UI.DataBinders
{
    /// <summary>
    /// Helper class to convert Points to DataPoints.
    /// </summary>
    public static class PointsToDataPointsBinder
    {
        public static List<DataPoint> GetDataPoints(List<Point> points)
        {
            var converted = new List<DataPoint>();

            foreach (var point in points)
            {
                var dataPoint = new DataPoint()
                {
                    name = point.Label,
                    y = point.Number,
                    toolTip = point.ToolTip
                };

                // Colour is nullable, so this is a null check: Color.Red gives "#FF0000", while an
                // unset colour leaves color null.
                if (point.Colour != default)
                {
                    dataPoint.color = StaticUtilities.HexConverter(point.Colour.Value);
                }

                converted.Add(dataPoint);
            }

            return converted;
        }
    }
}
