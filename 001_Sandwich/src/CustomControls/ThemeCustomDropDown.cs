/*
 * Renders tool strip items with themed colors. It is a professional renderer with a custom color
 * table that draws item text itself and replaces the right-pointing submenu arrow with a "❯"
 * glyph. ApplyCustomDropDownTheme is the entry point: it builds a renderer, whose constructor
 * stores the style option in a static field, then attaches the renderer and sets the strip's back
 * color from that field. Both render overrides catch any exception and hand it to the UI logger,
 * also swallowing failures of the logger, so a paint error never escapes the paint call.
 */
using Sandwich.Theming;
using System.Drawing;

namespace Sandwich.CustomControls
{
    public class ThemeCustomDropDown : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Static, so every renderer instance shares one value, and the most recently constructed
        /// renderer decides what GetBackColor returns.
        /// </summary>
        static ThemeStyleOption _styleOption;

        public ThemeCustomDropDown(ThemeStyleOption styleOption) : base(new CustomContextMenuRendererColorTable())
        {
            _styleOption = styleOption;
        }

        protected override async void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            try
            {
                // Text is always centered vertically. MiddleCenter items are also centered
                // horizontally, and every other TextAlign is drawn left-aligned with padding.
                TextFormatFlags format = TextFormatFlags.VerticalCenter;
                if (e.Item.TextAlign == ContentAlignment.MiddleCenter)
                {
                    format |= TextFormatFlags.HorizontalCenter;
                }
                else
                {
                    format |= TextFormatFlags.Left | TextFormatFlags.LeftAndRightPadding;
                }

                Graphics g = e.Graphics;
                Rectangle r = e.Item.ContentRectangle;

                // For an item with an image, a 100-wide content rectangle at X 4 becomes X 29 with
                // width 75, so the text starts 25 pixels further right.
                int leftpad = 25;
                if (e.Item.Image != null)
                {
                    //Adjust the text rectangle to leave room for the image. 
                    r = new Rectangle(r.X + leftpad, r.Y, r.Width - leftpad, r.Height);
                }

                Color c;
                c = e.Item.ForeColor;

                //Use gray placeholder text if the item has no text. 
                string buttonText = e.Item.Text;
                // Null or empty text is drawn as "(None)" in the disabled gray, replacing the
                // item's own fore color.
                if (string.IsNullOrEmpty(buttonText))
                {
                    buttonText = "(None)";
                    c = ThemeColors.DisabledGray;
                }

                TextRenderer.DrawText(g, buttonText, e.Item.Font, r, c, format);
            }
            catch (System.Exception ex)
            {
                // log the error
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (System.Exception)
                {
                }
            }
        }

        protected override async void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            try
            {
                Graphics g = e.Graphics;

                string ch = "❯";
                // A 19-wide cell hugging the item's right edge, one pixel short of full height;
                // for an item 150 wide it spans X 130 to 149.
                var rect = new Rectangle(e.Item.Width - 20, 0, 19, e.Item.Height - 1);

                Color c;
                // Items in a drop-down use the context-menu colors, enabled or disabled. Top-level
                // strip items use the context-menu color only while pressed and the tool strip
                // color otherwise.
                if (e.Item.IsOnDropDown)
                {
                    if (e.Item.Enabled)
                    {
                        c = ThemeColors.CMS_ForeColor;
                    }
                    else
                    {
                        c = ThemeColors.CMS_ForeColorDisabled;
                    }
                }
                else
                {
                    if (e.Item.Pressed)
                    {
                        c = ThemeColors.CMS_ForeColor;
                    }
                    else
                    {
                        c = ThemeColors.TS_ForeColor;
                    }
                }
                // The color is set on the event args before branching, so the base renderer also
                // gets it for arrows that are not right-pointing.
                e.ArrowColor = c;
                if (e.Direction == ArrowDirection.Right)
                {
                    TextRenderer.DrawText(g, ch, e.Item.Font, rect, c, TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
                }
                else
                {
                    base.OnRenderArrow(e);
                }
            }
            catch (System.Exception ex)
            {
                // log the error
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (System.Exception)
                {
                }
            }
        }

        public static void ApplyCustomDropDownTheme(ToolStrip toolstrip, ThemeStyleOption styleOption)
        {
            toolstrip.RenderMode = ToolStripRenderMode.Professional;
            // The constructor runs before GetBackColor, which depends on the constructor having
            // stored styleOption in the static field.
            toolstrip.Renderer = new ThemeCustomDropDown(styleOption);
            toolstrip.BackColor = GetBackColor();
        }

        static Color GetBackColor()
        {
            // Any value other than the three known options falls back to the first back color.
            switch (_styleOption)
            {
                case ThemeStyleOption.StyleOptionOne:
                    return ThemeColors.CMB_MenuStripBackColor1;
                case ThemeStyleOption.StyleOptionTwo:
                    return ThemeColors.CMB_MenuStripBackColor2;
                case ThemeStyleOption.StyleOptionThree:
                    return ThemeColors.CMB_MenuStripBackColor3;
                default:
                    return ThemeColors.CMB_MenuStripBackColor1;
            }
        }
    }
}
