/*
 * A ToolStripProfessionalRenderer that paints menu and toolbar items with colours from
 * ThemeColors. What it draws depends on whether an item sits on a dropdown and on the
 * ThemeStyleOption the renderer was built with. ApplyToolstripTheme is the entry point: it assigns
 * one shared renderer per style option from a static cache, then sets the strip's back colour and,
 * when that changes, the back colour of its items. Each renderer subscribes to
 * ThemeColors.ThemeChanged and clears that cache, so the next ApplyToolstripTheme call builds
 * fresh renderers with a new colour table. Every paint override catches its own exceptions and
 * logs them, so a drawing error does not escape into the WinForms paint path.
 */
using Newtonsoft.Json;
using Sandwich.CustomControls;
using Sandwich.ServiceProviders;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.Theming
{
    public class ThemeCMS : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Shared by all tool strips; one renderer instance per style option until a theme change
        /// empties it.
        /// </summary>
        private static Dictionary<ThemeStyleOption, ThemeCMS> _renderes = new Dictionary<ThemeStyleOption, ThemeCMS>();

        /// <summary>
        /// Fixed at construction; decides how top-level items are coloured in the text and
        /// background overrides.
        /// </summary>
        ThemeStyleOption _styleOption;
        //constructor
        public ThemeCMS(ThemeStyleOption styleOption = ThemeStyleOption.StyleOptionOne) : base(new CustomContextMenuRendererColorTable())
        {
            // This subscribes to a static event, so every renderer ever created stays subscribed,
            // and any of them firing clears the whole shared cache.
            _styleOption = styleOption;
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            // Clearing only affects later ApplyToolstripTheme calls; strips that already hold a
            // renderer keep it until they are themed again.
            _renderes.Clear();
        }

        /// <summary>
        /// The method is async void only so it can await the logger in the catch. All drawing
        /// before that runs synchronously inside the paint call.
        /// </summary>
        protected override async void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            try
            {
                if (e.Item is ToolStripSeparator)
                    return;
                var padding = 0;
                TextFormatFlags flags = TextFormatFlags.NoPadding;
                // Maps the item's ContentAlignment onto TextFormatFlags. The Left cases add no
                // horizontal flag because left is the default, and any unlisted value centres the
                // text.
                switch (e.Item.TextAlign)
                {
                    case ContentAlignment.TopLeft:
                        flags |= TextFormatFlags.Default;
                        break;
                    case ContentAlignment.TopCenter:
                        flags |= TextFormatFlags.HorizontalCenter;
                        break;
                    case ContentAlignment.TopRight:
                        flags |= TextFormatFlags.Right;
                        break;
                    case ContentAlignment.MiddleLeft:
                        flags |= TextFormatFlags.VerticalCenter;
                        break;
                    case ContentAlignment.MiddleCenter:
                        flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter;
                        break;
                    case ContentAlignment.MiddleRight:
                        flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.Right;
                        break;
                    case ContentAlignment.BottomLeft:
                        flags |= TextFormatFlags.Bottom;
                        break;
                    case ContentAlignment.BottomCenter:
                        flags |= TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
                        break;
                    case ContentAlignment.BottomRight:
                        flags |= TextFormatFlags.Bottom | TextFormatFlags.Right;
                        break;
                    default:
                        flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter;
                        break;
                }
                // The text area is the item inset by its Padding plus 1 pixel on each side. For
                // example, width 100 with left and right padding of 4 gives X = 5 and width 100 -
                // (4 + 4 + 2) = 90.
                Rectangle itemContentTextBounds = new Rectangle(e.Item.Padding.Left + 1,
                    e.Item.Padding.Top + 1,
                    e.Item.Width - (e.Item.Padding.Left + e.Item.Padding.Right + 2),
                    e.Item.Height - (e.Item.Padding.Top + e.Item.Padding.Bottom + 2));
                Color foreColor;
                if (e.Item.IsOnDropDown)
                {
                    // Dropdown items always reserve 30 pixels on the left, the same width as the
                    // image column drawn in OnRenderItemImage.
                    padding = 30;
                    if (e.Item.Enabled)
                        foreColor = ThemeColors.CMS_ForeColor;
                    else
                        foreColor = ThemeColors.CMS_ForeColorDisabled;
                }
                else
                {
                    // Top-level items are always centred horizontally, on top of whatever the
                    // alignment switch chose.
                    flags = TextFormatFlags.HorizontalCenter | flags;
                    // Text on top-level items is shifted right by the width of the item's image,
                    // if it has one.
                    if (e.Item is ToolStripButton toolstripButtonItem && toolstripButtonItem.Image != null)
                        padding = toolstripButtonItem.Image.Width;
                    if (e.Item.Image != null)
                        padding = e.Item.Image.Width;
                    // In style options two and three, unpressed top-level items use the toolstrip
                    // fore colour. Pressed ones switch to the menu fore colour, which sits on the
                    // pressed background drawn in OnRenderMenuItemBackground.
                    if (_styleOption == ThemeStyleOption.StyleOptionTwo || _styleOption == ThemeStyleOption.StyleOptionThree)
                    {
                        if (!e.Item.Pressed)
                            foreColor = ThemeColors.TS_ForeColor;
                        else
                            foreColor = ThemeColors.CMS_ForeColor;
                    }
                    else
                        foreColor = ThemeColors.CMS_ForeColor;

                    // The disabled colour overrides both style-based choices.
                    if (!e.Item.Enabled)
                        foreColor = ThemeColors.CMS_ForeColorDisabled;
                }

                // The padding moves the text rectangle right and narrows it by the same amount.
                // Continuing the example, padding 30 turns X = 5, width 90 into X = 35, width 60.
                TextRenderer.DrawText(e.Graphics, e.Item.Text, e.Item.Font,
                    new Rectangle(itemContentTextBounds.X + padding, itemContentTextBounds.Y,
                    itemContentTextBounds.Width - padding, itemContentTextBounds.Height),
                    foreColor, flags);

                // Only menu items with a non-empty shortcut display string get a second,
                // right-aligned draw in Silver.
                if (e.Item is not ToolStripMenuItem menuItem) return;
                if (string.IsNullOrEmpty(menuItem.ShortcutKeyDisplayString)) return;
                // The shortcut rectangle is narrowed by the item height plus 5, so the text ends
                // before the square at the right edge where arrows and right text are drawn.
                TextRenderer.DrawText(e.Graphics, menuItem.ShortcutKeyDisplayString,
                    e.Item.Font,
                    new Rectangle(itemContentTextBounds.X, itemContentTextBounds.Y,
                    itemContentTextBounds.Width - itemContentTextBounds.Height - 5, itemContentTextBounds.Height),
                    ThemeColors.Silver,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnRenderItemText));
                }
                catch (Exception)
                {
                }
            }

        }

        /// <summary>
        /// Right-pointing arrows are replaced by a text glyph drawn in a 19-pixel-wide column
        /// ending one pixel before the item's right edge. Other directions fall back to the base
        /// renderer.
        /// </summary>
        protected override async void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            try
            {
                Color foreColor;
                string uniArrow = @"❯";
                Rectangle newRect = new Rectangle(e.Item.Width - 20, 0, 19, e.Item.Height - 1);
                if (e.Item.IsOnDropDown)
                {
                    if (e.Item.Enabled)
                        foreColor = ThemeColors.CMS_ForeColor;
                    else
                        foreColor = ThemeColors.CMS_ForeColorDisabled;
                }
                else
                {
                    if (e.Item.Pressed)
                        foreColor = ThemeColors.CMS_ForeColor;
                    else
                        foreColor = ThemeColors.TS_ForeColor;
                }
                // The arrow colour is set before the branch so the base renderer also draws in the
                // theme colour.
                e.ArrowColor = foreColor;
                if (e.Direction == ArrowDirection.Right)
                {
                    TextRenderer.DrawText(e.Graphics, uniArrow, e.Item.Font, newRect, foreColor,
                        TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
                }
                else
                base.OnRenderArrow(e);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnRenderArrow));
                }
                catch (Exception)
                {
                }

            }
        }
        /// <summary>
        /// Replaces the check mark with text: only swToolStripMenuItem items draw anything. They
        /// show RightTextSelected while selected and RightText otherwise. Other items, checked or
        /// not, get no check drawn because the base method is never called.
        /// </summary>
        protected override async void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
        {
            try
            {
                if (e.Item is not swToolStripMenuItem cmsItem) return;
                Color foreColor = ThemeColors.CMS_ForeColor;
                Rectangle rectangle = e.Item.ContentRectangle;
                // The text goes in a square as tall as the content rectangle, flush with its right
                // end. For example, content at X = 2, width 150, height 22 gives a 22x22 square at
                // X = 130.
                Rectangle imageRect = new Rectangle(rectangle.X + rectangle.Width - rectangle.Height,
                  rectangle.Y,
                  rectangle.Height,
                  rectangle.Height);
                string text = e.Item.Selected ? cmsItem.RightTextSelected : cmsItem.RightText;

                TextRenderer.DrawText(e.Graphics,
                            text,
                            new Font("Segoe UI Emoji", 9, FontStyle.Regular),
                            imageRect, foreColor,
                            TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnRenderItemCheck));
                }
                catch (Exception)
                {
                }
            }

        }

        // Vertical and horizontal separtor line
        protected override async void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            try
            {
                // Vertical lines are inset 5 pixels at top and bottom, with x taken as (X + Width)
                // / 2. Horizontal lines are inset 10 pixels at each end, with y taken as (Y +
                // Height) / 2.
                Rectangle rectangle = e.Item.ContentRectangle;
                if (e.Vertical)
                {
                    e.Graphics.DrawLine(new Pen(ThemeColors.CMS_VerticleSeparator),
                        new Point((rectangle.X + rectangle.Width) / 2, rectangle.Y + 5),
                        new Point((rectangle.X + rectangle.Width) / 2, rectangle.Y + rectangle.Height - 5));
                }
                else
                {
                    e.Graphics.DrawLine(new Pen(ThemeColors.CMS_HorizontalSeparator),
                        new Point(rectangle.X + 10, (rectangle.Y + rectangle.Height) / 2),
                        new Point(rectangle.X + rectangle.Width - 10, (rectangle.Y + rectangle.Height) / 2));
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnRenderSeparator));
                }
                catch (Exception)
                {
                }
            }

        }

        /// <summary>
        /// Only ToolStripMenuItem images are drawn; images on other item types are skipped because
        /// the base method is never called.
        /// </summary>
        protected override async void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
        {
            try
            {
                if (e.Item is ToolStripMenuItem item)
                {
                    // Dropdown items place the image in a 30-pixel-wide column of full item
                    // height. Top-level items use a square whose side is the item height.
                    Rectangle recImgBckground = e.Item.IsOnDropDown ? new Rectangle(0, 0, 30, item.Height) : new Rectangle(0, 0, item.Height, item.Height);
                    if (!item.IsOnDropDown)
                        recImgBckground.Height = item.Height;

                    // The natural image size is used unless the item scales to fit, in which case
                    // the layout's ImageRectangle size is used instead.
                    Size automaticIconSize = e.Image.Size;
                    if (e.Item.ImageScaling == ToolStripItemImageScaling.SizeToFit)
                        automaticIconSize = e.ImageRectangle.Size;

                    ContentAlignment iconAlign = item.ImageAlign;
                    int imageX, imageY;
                    // Positions the image inside the background rectangle according to ImageAlign.
                    // For example, MiddleCenter on a dropdown item 22 high with a 16x16 icon gives
                    // x = (30 - 16) / 2 = 7 and y = (22 - 16) / 2 = 3. An unknown alignment
                    // throws, which the catch logs, and no image is drawn.
                    switch (iconAlign)
                    {
                        case ContentAlignment.TopLeft:
                            imageX = recImgBckground.X;
                            imageY = recImgBckground.Y;
                            break;
                        case ContentAlignment.TopCenter:
                            imageX = recImgBckground.X + (recImgBckground.Width - automaticIconSize.Width) / 2;
                            imageY = recImgBckground.Y;
                            break;
                        case ContentAlignment.TopRight:
                            imageX = recImgBckground.Right - automaticIconSize.Width;
                            imageY = recImgBckground.Y;
                            break;
                        case ContentAlignment.MiddleLeft:
                            imageX = recImgBckground.X;
                            imageY = recImgBckground.Y + (recImgBckground.Height - automaticIconSize.Height) / 2;
                            break;
                        case ContentAlignment.MiddleCenter:
                            imageX = recImgBckground.X + (recImgBckground.Width - automaticIconSize.Width) / 2;
                            imageY = recImgBckground.Y + (recImgBckground.Height - automaticIconSize.Height) / 2;
                            break;
                        case ContentAlignment.MiddleRight:
                            imageX = recImgBckground.Right - automaticIconSize.Width;
                            imageY = recImgBckground.Y + (recImgBckground.Height - automaticIconSize.Height) / 2;
                            break;
                        case ContentAlignment.BottomLeft:
                            imageX = recImgBckground.X;
                            imageY = recImgBckground.Bottom - automaticIconSize.Height;
                            break;
                        case ContentAlignment.BottomCenter:
                            imageX = recImgBckground.X + (recImgBckground.Width - automaticIconSize.Width) / 2;
                            imageY = recImgBckground.Bottom - automaticIconSize.Height;
                            break;
                        case ContentAlignment.BottomRight:
                            imageX = recImgBckground.Right - automaticIconSize.Width;
                            imageY = recImgBckground.Bottom - automaticIconSize.Height;
                            break;
                        default:
                            throw new InvalidOperationException("Invalid image alignment");
                    }
                    Rectangle iconRectangle = new Rectangle(imageX, imageY, automaticIconSize.Width, automaticIconSize.Height);

                    e.Graphics.DrawImage(e.Image, iconRectangle);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnRenderItemImage));
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Style options two and three custom-paint only top-level items; every other case uses the
        /// base professional rendering and its colour table.
        /// </summary>
        protected override async void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            try
            {
                if (_styleOption == ThemeStyleOption.StyleOptionTwo || _styleOption == ThemeStyleOption.StyleOptionThree)
                {
                    if (!e.Item.IsOnDropDown)
                    {
                        Rectangle _rectangle = new Rectangle(0, 0, e.Item.Width, e.Item.Height);
                        bool enableBorder = false;
                        Color colorBrush = ThemeColors.TS_BackColor;
                        // Hover without press uses the gold hover colour. Pressed uses dark green
                        // plus a border, and otherwise the strip's own back colour fills the item.
                        if (e.Item.Selected && !e.Item.Pressed)
                            colorBrush = ThemeColors.HoverLightGold;
                        else if (e.Item.Pressed)
                        {
                            colorBrush = ThemeColors.SWDarkGreen;
                            enableBorder = true;
                        }

                        e.Graphics.FillRectangle(new SolidBrush(colorBrush), _rectangle);
                        if (enableBorder)
                        {
                            // The border runs up the left side, across the top and down the right
                            // side, leaving the bottom open. Right - 1 keeps the line inside the
                            // item because Rectangle.Right is exclusive.
                            Point[] points = new Point[]
                            {
                                new Point(_rectangle.Left,_rectangle.Bottom),
                                new Point(_rectangle.Left,_rectangle.Top),
                                new Point(_rectangle.Right-1,_rectangle.Top),
                                new Point(_rectangle.Right-1,_rectangle.Bottom)
                            };
                            e.Graphics.DrawLines(new Pen(ThemeColors.CMS_MenuBorder), points);
                        }
                        // Returning here skips the base background so it does not paint over the
                        // custom fill.
                        return;
                    }
                }
                base.OnRenderMenuItemBackground(e);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnRenderMenuItemBackground));
                }
                catch (Exception)
                {
                }
            }

        }

        /// <summary>
        /// Call this again after a theme change; it builds a new renderer for the style option if
        /// the cache was cleared, then applies the matching back colour.
        /// </summary>
        public static void ApplyToolstripTheme(ToolStrip toolStrip,
            ThemeStyleOption styleOption = ThemeStyleOption.StyleOptionOne)
        {
            if (!_renderes.ContainsKey(styleOption))//You should need re-create it if there is theme changed
                _renderes[styleOption] = new ThemeCMS(styleOption: styleOption);

            toolStrip.RenderMode = ToolStripRenderMode.Professional;
            toolStrip.Renderer = _renderes[styleOption];

            var backColor = Color.Empty;
            // Each style option has its own strip back colour. Any unlisted value leaves it as
            // Color.Empty.
            switch (styleOption)
            {
                case ThemeStyleOption.StyleOptionOne:
                    backColor = ThemeColors.CMS_ToolStripDropDownBackground;
                    break;
                case ThemeStyleOption.StyleOptionTwo:
                    backColor = ThemeColors.TS_BackColor;
                    break;
                case ThemeStyleOption.StyleOptionThree:
                    backColor =ThemeColors.FRM_BackColor;
                    break;
                case ThemeStyleOption.StyleOptionFour:
                    backColor = ThemeColors.HP_BackColor;
                    break;
                case ThemeStyleOption.StyleOptionTaskManager:
                    backColor =  ThemeColors.HP_BackColor;
                    break;
                default:
                    break;
            }

            // Item back colours are reset only when the strip's colour actually changes. They
            // always use the dropdown background colour, whatever the style option.
            if (toolStrip.BackColor != backColor)
            {
                toolStrip.BackColor = backColor;
                SetItemsBackColor(toolStrip.Items, ThemeColors.CMS_ToolStripDropDownBackground);
            }
        }

        /// <summary>
        /// Walks the item tree depth first, recursing into every dropdown item that has children,
        /// so nested submenus get the same back colour.
        /// </summary>
        static void SetItemsBackColor(ToolStripItemCollection items, Color backcolor)
        {
            foreach (ToolStripItem item in items)
            {
                item.BackColor = backcolor;
                if (item is ToolStripDropDownItem dropdownitem && dropdownitem.HasDropDownItems)
                    SetItemsBackColor(dropdownitem.DropDownItems, backcolor);
            }
        }

    }
}
