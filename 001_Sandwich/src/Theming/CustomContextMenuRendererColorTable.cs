/*
 * Supplies the colors that a professional tool strip renderer uses when it paints context menus.
 * Most overridden properties read a value from the shared ThemeColors values each time they are
 * asked, so menus take on whatever ThemeColors holds when they paint. The pressed and checked
 * button colors are fixed to white instead. Any color not overridden here falls back to the base
 * ProfessionalColorTable default.
 */
using MITEVEX.Engine.Logging;
using System;
using Sandwich.CustomControls;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.Theming
{
    #region Color Table

    /// <summary>
    /// Responsible for holding color values for context menu.
    /// </summary>
    public class CustomContextMenuRendererColorTable : ProfessionalColorTable
    {
        public CustomContextMenuRendererColorTable() : base()
        {

        }

        public override Color SeparatorLight => ThemeColors.CMS_SeparatorLight;

        public override Color SeparatorDark => ThemeColors.CMS_SeparatorDark;

        public override Color MenuItemBorder => ThemeColors.CMS_MenuItemBorder;

        public override Color MenuItemSelected => ThemeColors.CMS_MenuItemSelected;

        public override Color ToolStripDropDownBackground => ThemeColors.CMS_ToolStripDropDownBackground;

        public override Color ImageMarginGradientBegin => ThemeColors.CMS_ImageMarginGradientBegin;

        public override Color ImageMarginGradientMiddle => ThemeColors.CMS_ImageMarginGradientMiddle;

        public override Color ImageMarginGradientEnd => ThemeColors.CMS_ImageMarginGradientEnd;

        public override Color MenuBorder => ThemeColors.CMS_MenuBorder;

        /// <summary>
        /// These four button colors stay white under every theme because they do not read from
        /// ThemeColors.
        /// </summary>
        public override Color ButtonCheckedHighlightBorder => Color.White;

        public override Color ButtonPressedGradientBegin => Color.White;

        public override Color ButtonPressedGradientMiddle => Color.White;

        public override Color ButtonPressedGradientEnd => Color.White;

        /// <summary>
        /// Begin and end both return the same selected color, so the selection gradient draws as a
        /// flat fill.
        /// </summary>
        public override Color MenuItemSelectedGradientBegin => ThemeColors.CMS_MenuItemSelected;

        public override Color MenuItemSelectedGradientEnd => ThemeColors.CMS_MenuItemSelected;

        public override Color MenuItemPressedGradientBegin => ThemeColors.CMS_MenuItemPressedGradientBegin;

        public override Color MenuItemPressedGradientEnd => ThemeColors.CMS_MenuItemPressedGradientEnd;

        public override Color ButtonSelectedBorder => ThemeColors.CMS_ButtonSelectedBorder;

        public override Color ButtonSelectedGradientBegin => ThemeColors.CMS_ButtonSelectedGradientBegin;

        public override Color ButtonSelectedGradientEnd => ThemeColors.CMS_ButtonSelectedGradientEnd;
    }
    #endregion
}
