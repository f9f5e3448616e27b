/*
 * Theme helpers that compare two colours channel by channel and map a status level to the
 * dashboard colour that shows it.
 */
using MITEVEX.Models.DTO.System;
using System.Drawing;

namespace Sandwich.Theming
{
    public static class ThemeExtensions
    {
        //COLOUR COMPARING

        public static bool ColorsMatch(this Color color1, Color color2)
        {
            // Compares only A, R, G and B. A named colour therefore matches an ARGB colour with
            // the same channels, unlike == on Color, which also compares the name.
            return color1.R == color2.R &&
                   color1.G == color2.G &&
                   color1.B == color2.B &&
                   color1.A == color2.A;
        }

        //DASHBOARD
        public static Color GetStatusColor(this NannyStatusLevel status)
        {
            // Unknown and any undefined value both fall back to the loading colour.
            return status switch
            {
                NannyStatusLevel.Good => ThemeColors.OM_Online,
                NannyStatusLevel.Warning => ThemeColors.OM_Unstable,
                NannyStatusLevel.Critical => ThemeColors.OM_Offline,
                NannyStatusLevel.Unknown => ThemeColors.OM_Loading,
                _ => ThemeColors.OM_Loading
            };
        }
    }
}
