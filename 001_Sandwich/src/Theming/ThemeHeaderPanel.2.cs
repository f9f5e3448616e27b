/*
 * Applies the header-panel palette by setting the panel's back colour once, then walking its child
 * controls recursively to set fore colours and adjust the custom button and checkbox types.
 */
using Sandwich.CustomControls;
using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.Theming
{
    internal class ThemeHeaderPanel
    {
        public static void ApplyColorSchemeToHeaderPanel(Panel pnl)
        {
            pnl.BackColor = ThemeColors.HP_BackColor;
            SetColors(pnl);
        }

        /// <summary>
        /// Recurses into nested panels, so controls at any depth get the header fore colour. Nested
        /// panels keep their own back colour, because only the top panel's BackColor is set.
        /// </summary>
        private static void SetColors(Panel pnl)
        {
            Color toColor = ThemeColors.HP_ForeColor;
            foreach (Control control in pnl.Controls)
            {
                control.ForeColor = toColor;
                if (control is Panel cpnl)
                {
                    SetColors(cpnl);
                }
                if (control is swLabel label)
                {
                    label.ForeColor = ThemeColors.HP_ForeColor;
                }
                if (control is swButton button)
                {
                    // Header buttons switch to the second style option without a border.
                    button.Style = ThemeStyleOption.StyleOptionTwo;
                    button.ShowBorder = false;
                }
                if (control is swCheckBox checkBox)
                {
                    checkBox.LightColorFont = true;
                }
            }
        }
    }
}
