using MITEVEX.Engine.Logging;
using System;
using Sandwich.CustomControls;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.Theming
{
    #region ThemeCMS (Theme for ContextMenuStrip's)

    /// <summary>
    /// A class that manages the design and visual aspects such as colors for a context menu.
    /// </summary>
    public class ThemeCMS : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Chooses the toolbar look; StyleOptionTwo and StyleOptionThree change how top-level items
        /// are coloured.
        /// </summary>
        private ThemeStyleOption _styleOption;

        /// <summary>
        /// Subscribes to the static ThemeChanged event and never unsubscribes, so every instance
        /// stays referenced by the event for the life of the app.
        /// </summary>
        public ThemeCMS(ThemeStyleOption styleOption = ThemeStyleOption.StyleOptionOne) : base(new CustomContextMenuRendererColorTable())
        {
            _styleOption = styleOption;
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        /// <summary>
        /// Clears the shared renderer cache so ApplyToolstripTheme builds new renderers after a
        /// theme change. Strips already themed keep their old renderer until themed again.
        /// </summary>
        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            _renderes.Clear();
        }

        /// <summary>
        /// One shared renderer per style option, filled lazily by ApplyToolstripTheme.
        /// </summary>
        private static Dictionary<ThemeStyleOption, ThemeCMS> _renderes = new Dictionary<ThemeStyleOption, ThemeCMS>();

        /// <summary>
        /// Paints item text in theme colours. Each paint override here logs and swallows
        /// exceptions, so a failure there never stops the rest of the menu from painting.
        /// </summary>
        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            try
            {
                if (e.Item is ToolStripSeparator)
                    return;

                TextFormatFlags align = TextFormatFlags.Left | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter;
                int imageWidth = 0;
                Rectangle textBounds = new Rectangle(1, 1, e.Item.Width - 2, e.Item.Height - 2);
                Color textColor;
                if (e.Item.IsOnDropDown)
                {
                    // Dropdown items leave a fixed 30px image column to match the 30x30 box used
                    // in OnRenderItemImage.
                    imageWidth = 30;

                    if (e.Item.Enabled)
                        textColor = ThemeColors.CMS_ForeColor;
                    else
                        textColor = ThemeColors.CMS_ForeColorDisabled;
                }
                else
                {
                    // Top-level items are centred and shifted right by their button image width,
                    // if any.
                    align |= TextFormatFlags.HorizontalCenter;
                    ToolStripButton tsb = e.Item as ToolStripButton;
                    if (tsb?.Image != null)
                        imageWidth = tsb.Image.Width;

                    if ((_styleOption == ThemeStyleOption.StyleOptionTwo) || (_styleOption == ThemeStyleOption.StyleOptionThree))
                    {
                        if (!e.Item.Pressed)
                            textColor = ThemeColors.TS_ForeColor;
                        else
                            textColor = ThemeColors.CMS_ForeColor;
                    }
                    else
                        textColor = ThemeColors.CMS_ForeColor;
                    // Disabled colour takes priority over the pressed and unpressed colours chosen
                    // above.
                    if (!e.Item.Enabled)
                        textColor = ThemeColors.CMS_ForeColorDisabled;
                }

                TextRenderer.DrawText(e.Graphics, e.Item.Text, e.Item.Font, new Rectangle(textBounds.X + imageWidth, textBounds.Y, textBounds.Width - imageWidth, textBounds.Height), textColor, align);

                if (!(e.Item is ToolStripMenuItem))
                    return;

                ToolStripMenuItem menuItem = (ToolStripMenuItem)e.Item;

                if (string.IsNullOrEmpty(menuItem.ShortcutKeyDisplayString))
                    return;

                // The shortcut text is right-aligned and stops one item height plus 5px short of
                // the right edge, which leaves room for the submenu arrow.
                TextRenderer.DrawText(e.Graphics, menuItem.ShortcutKeyDisplayString, e.Item.Font, new Rectangle(textBounds.X, textBounds.Y, textBounds.Width - textBounds.Height - 5, textBounds.Height), ThemeColors.Silver, TextFormatFlags.Right |
                    TextFormatFlags.VerticalCenter);

            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnRenderItemText");
            }
        }

        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            try
            {
                Color textColor;
                string arrowRightDropDown = "❯";

                // The arrow goes in a 19px box at the item's right edge.
                Rectangle r = new Rectangle(e.Item.Width - 20, 0, 19, e.Item.Height - 1);

                if (e.Item.IsOnDropDown)
                {
                    if (e.Item.Enabled)
                        textColor = ThemeColors.CMS_ForeColor;
                    else
                        textColor = ThemeColors.CMS_ForeColorDisabled;
                }
                else
                {
                    if (e.Item.Pressed)
                        textColor = ThemeColors.CMS_ForeColor;
                    else
                        textColor = ThemeColors.TS_ForeColor;
                }
                e.ArrowColor = textColor;

                // Right-pointing arrows are drawn as a text glyph in the theme colour. Other
                // directions use the base renderer with ArrowColor set above.
                if (e.Direction == ArrowDirection.Right)
                {
                    TextRenderer.DrawText(e.Graphics, arrowRightDropDown, e.Item.Font, r, textColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
                    return;
                }
                else
                    base.OnRenderArrow(e);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnRenderArrow");
            }
        }

        /// <summary>
        /// Check marks apply only to swToolStripMenuItem. It shows RightText, or RightTextSelected
        /// while the item is hovered, in a square at the right end of the item.
        /// </summary>
        protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
        {
            try
            {
                swToolStripMenuItem menuItem = e.Item as swToolStripMenuItem;

                if (menuItem == null)
                    return;

                Color textColor = ThemeColors.CMS_ForeColor;

                Rectangle r = e.Item.ContentRectangle;
                Rectangle r2 = new Rectangle(r.X + r.Width - r.Height, r.Y, r.Height, r.Height);

                string checkMark = e.Item.Selected ? menuItem.RightTextSelected : menuItem.RightText;

                TextRenderer.DrawText(e.Graphics, checkMark, new Font("Segoe UI Emoji", 9F, FontStyle.Regular), r2, textColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }

            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnRenderItemCheck");
            }
        }

        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            try
            {
                Rectangle r = e.Item.ContentRectangle;

                // The midpoint is computed from (X + Width) / 2 rather than X + Width / 2, so it
                // is the true centre only when X is 0. The same holds for Y in the horizontal
                // branch.
                if (e.Vertical == true)
                    e.Graphics.DrawLine(new Pen(ThemeColors.CMS_VerticleSeparator), new Point((r.X + r.Width) / 2, r.Y + 5), new Point((r.X + r.Width) / 2, r.Y + r.Height - 5));
                else
                    e.Graphics.DrawLine(new Pen(ThemeColors.CMS_HorizontalSeparator), new Point(r.X + 10, (r.Y + r.Height) / 2), new Point(r.X + r.Width - 10, (r.Y + r.Height) / 2));
            }

            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnRenderSeparator");
            }
        }

        protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
        {
            try
            {
                // Images are centred in a 30x30 box at the item's left, or across the whole item
                // when CentreImage is set.
                Rectangle r = new Rectangle(0, 0, 30, 30);

                swToolStripMenuItem tsItem = e.Item as swToolStripMenuItem;
                if (tsItem != null && tsItem.CentreImage == true)
                {
                    r = new Rectangle(0, 0, tsItem.Width, tsItem.Height);
                }

                Size imageSize = e.Image.Size;

                // SizeToFit uses the rectangle the layout engine chose; otherwise the image is
                // drawn at its natural size.
                if (e.Item.ImageScaling == ToolStripItemImageScaling.SizeToFit)
                    imageSize = e.ImageRectangle.Size;

                // Find Center of Item.
                Rectangle rBitmap = new Rectangle(r.X + ((r.Width - imageSize.Width) / 2), r.Y + ((r.Height - imageSize.Height) / 2), imageSize.Width, imageSize.Height);

                e.Graphics.DrawImage(e.Image, rBitmap);
            }

            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnRenderItemImage");
            }
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            try
            {
                // Only top-level StyleOptionTwo items get this custom background: gold on hover,
                // dark green while pressed, outlined on the top and sides. Everything else uses
                // the base renderer.
                if ((_styleOption == ThemeStyleOption.StyleOptionTwo) && (e.Item.IsOnDropDown == false))
                {
                    Rectangle r = new Rectangle(0, 0, e.Item.Width, e.Item.Height);
                    bool pressed = false;
                    Color bgColor = ThemeColors.TS_BackColor;
                    if (e.Item.Selected && e.Item.Pressed == false)
                        bgColor = ThemeColors.HoverLightGold;

                    else if (e.Item.Pressed)
                    {
                        bgColor = ThemeColors.SWDarkGreen;
                        pressed = true;
                    }

                    e.Graphics.FillRectangle(new SolidBrush(bgColor), r);
                    if (pressed)
                    {
                        // The bottom edge is left open, presumably so the pressed header looks
                        // joined to its open dropdown.
                        Point[] borderPoints =
                        {
                        new Point(r.Left, r.Bottom),
                        new Point(r.Left, r.Top),
                        new Point(r.Right - 1, r.Top),
                        new Point(r.Right - 1, r.Bottom)
                    };
                        e.Graphics.DrawLines(new Pen(ThemeColors.CMS_MenuBorder), borderPoints);
                    }
                    return;
                }
                else
                    base.OnRenderMenuItemBackground(e);

            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnRenderMenuItemBackground");
            }
        }

        /// <summary>
        /// Assigns the cached renderer for the style and sets the strip background colour for that
        /// style.
        /// </summary>
        public static void ApplyToolstripTheme(ToolStrip toolStrip, ThemeStyleOption styleOption = ThemeStyleOption.StyleOptionOne)
        {
            if (!_renderes.ContainsKey(styleOption))
                _renderes[styleOption] = new ThemeCMS(styleOption);

            toolStrip.RenderMode = ToolStripRenderMode.Professional;
            toolStrip.Renderer = _renderes[styleOption];

            Color newBackColor = Color.Empty;
            switch (styleOption)
            {
                case ThemeStyleOption.StyleOptionOne:
                    newBackColor = ThemeColors.CMS_ToolStripDropDownBackground;
                    break;
                case ThemeStyleOption.StyleOptionTwo:
                    newBackColor = ThemeColors.TS_BackColor;
                    break;
                case ThemeStyleOption.StyleOptionThree:
                    newBackColor = ThemeColors.FRM_BackColor;
                    break;
            }
            // Item backgrounds are reset only when the strip colour actually changes. They always
            // receive the dropdown colour, whatever the style.
            if (toolStrip.BackColor != newBackColor)
            {
                toolStrip.BackColor = newBackColor;

                SetItemsBackColor(toolStrip.Items, ThemeColors.CMS_ToolStripDropDownBackground);
            }
        }

        /// <summary>
        /// Recurses into nested dropdowns so submenu items get the colour as well.
        /// </summary>
        private static void SetItemsBackColor(ToolStripItemCollection items, Color backcolor)
        {
            foreach (ToolStripItem item in items)
            {
                item.BackColor = backcolor;
                if (item is ToolStripDropDownItem toolStripMenuItem && toolStripMenuItem.HasDropDownItems)
                {
                    SetItemsBackColor(toolStripMenuItem.DropDownItems, backcolor);
                }
            }
        }
    }
    #endregion
    #region Color Table

    /// <summary>
    /// Responsible for holding color values for context menu.
    /// </summary>
    public class CustomContextMenuRendererColorTable : ProfessionalColorTable
    {
        /// <summary>
        /// Colours are read from ThemeColors on every access, so they follow the current theme
        /// without rebuilding the table.
        /// </summary>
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
        /// Button checked and pressed colours are fixed to white whatever the theme.
        /// </summary>
        public override Color ButtonCheckedHighlightBorder => Color.White;

        public override Color ButtonPressedGradientBegin => Color.White;

        public override Color ButtonPressedGradientMiddle => Color.White;

        public override Color ButtonPressedGradientEnd => Color.White;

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
