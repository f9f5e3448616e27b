/*
 * Copies the current WB_* colours from ThemeColors onto a widget box, sets a fixed header font and
 * hides the header line. Values are copied once, so after a theme change an existing box needs
 * another call.
 */
using Sandwich.SupportTools.Utilities;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection.Emit;
using System.Windows.Forms;

namespace Sandwich.Theming
{
    public class ThemeWidgetBox
    {
        #region Methods

        public static void ApplyColorSchemeToWidgetBox(ucWidgetBox widgetBox)
        {
            widgetBox.BackColor = ThemeColors.WB_BackColor;
            widgetBox.BorderColour = ThemeColors.WB_BorderColor;
            widgetBox.CloseForeColour = ThemeColors.WB_CloseForeColor;
            widgetBox.CloseHoverColour = ThemeColors.WB_CloseHoverColor;
            widgetBox.GripBackColour = ThemeColors.WB_GripBackColor;
            widgetBox.GripForeColour = ThemeColors.WB_GripForeColor;
            widgetBox.HeaderBackColour = ThemeColors.WB_HeaderBackColor;
            widgetBox.HeaderForeColour = ThemeColors.WB_HeaderForeColor;
            widgetBox.HeaderLineColour = ThemeColors.WB_HeaderLineColor;
            // Each call creates a new 9-point Font object.
            widgetBox.HeaderFont = new Font("Segoe UI Semibold", 9);
            widgetBox.HeaderLineVisible = false;

        }

        #endregion Methods
    }
}
