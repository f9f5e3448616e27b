/*
 * Themes a header panel by setting its back colour and then walking its child controls. Each child
 * gets the header fore colour, nested panels are recursed into, and the custom label, button and
 * check box types get extra settings. Nested panels keep their own back colour, since only the
 * outer panel's BackColor is set.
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

        private static void SetColors(Panel pnl)
        {
            Color foreColor = ThemeColors.HP_ForeColor;
            
            foreach (Control control in pnl.Controls)
            {
                control.ForeColor = foreColor;

                // NESTED PANELS
                if (control is Panel panel)
                {
                    // The recursion is depth-first, so controls at any depth get the fore colour.
                    // The type checks are separate ifs, so a control that matches several types
                    // gets every matching setting.
                    SetColors(panel);
                }

                // LABELS
                if (control is swLabel swLabel)
                {
                    swLabel.ForeColor = ThemeColors.HP_ForeColor;
                }

                // BUTTONS
                if (control is swButton swBtn)
                {
                    swBtn.Style = ThemeStyleOption.StyleOptionTwo;
                    swBtn.ShowBorder = false;
                }

                // CHECK BOX
                if (control is swCheckBox swChk)
                {
                    swChk.LightColorFont = true;
                }
            }
        } 
    }
}
