/*
 * Paints a widget box with the widget-box colours from ThemeColors, then sets a fixed header font
 * and hides the header line.
 */
using Sandwich.SupportTools.Utilities;

namespace Sandwich.Theming
{
    public class ThemeWidgetBox
    {
		public static void ApplyColorSchemeToWidgetBox(ucWidgetBox widgetBox)
		{
			widgetBox.BackColor              = ThemeColors.WB_BackColor;
			widgetBox.BorderColour           = ThemeColors.WB_BorderColor;
			widgetBox.CloseForeColour        = ThemeColors.WB_CloseForeColor;
			widgetBox.CloseHoverColour       = ThemeColors.WB_CloseHoverColor;
			widgetBox.GripBackColour         = ThemeColors.WB_GripBackColor;
			widgetBox.GripForeColour         = ThemeColors.WB_GripForeColor;
			widgetBox.HeaderBackColour       = ThemeColors.WB_HeaderBackColor;
			widgetBox.HeaderForeColour       = ThemeColors.WB_HeaderForeColor;
			widgetBox.HeaderLineColour       = ThemeColors.WB_HeaderLineColor;
			// A new Font is created on every call, so each repeated theming assigns a fresh font
			// object to the header.
			widgetBox.HeaderFont             = new Font("Segoe UI Semibold", 9F);
			widgetBox.HeaderLineVisible      = false;
		}
    }
}
