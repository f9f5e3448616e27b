/*
 * Draws themed text and submenu arrows for tool strips and their drop-downs, and installs itself
 * on a tool strip. ApplyCustomDropDownTheme constructs a renderer, which stores the style option
 * in a static field, then reads that field through GetBackColor to pick the strip's back color.
 * Because the field is static, each new renderer replaces the style used by every later back-color
 * lookup. Both render overrides log and swallow exceptions instead of letting a paint pass fail.
 */
using MITEVEX.Engine.Logging;
using Sandwich.Theming;

namespace Sandwich.CustomControls
{
    /// <summary>
    /// Class ThemeCustomDropDown.
    /// Implements the <see cref="System.Windows.Forms.ToolStripProfessionalRenderer" />
    /// </summary>
    /// <seealso cref="System.Windows.Forms.ToolStripProfessionalRenderer" />
    public class ThemeCustomDropDown : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ThemeCustomDropDown"/> class.
        /// </summary>
        /// <param name="styleOption">The style option.</param>
        public ThemeCustomDropDown(ThemeStyleOption styleOption) : base(new CustomContextMenuRendererColorTable())
        {
            // Static rather than per-instance, so this write changes the style that GetBackColor
            // reports for all instances.
            _styleOption = styleOption;
        }

        /// <summary>
        /// The STYLE option
        /// </summary>
        private static ThemeStyleOption _styleOption;

        /// <summary>
        /// Raises the <see cref="E:RenderItemText" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.ToolStripItemTextRenderEventArgs" /> that contains the event data.</param>
        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            try
            {
                // Vertical centering always applies; only the horizontal placement depends on the
                // item's alignment.
                TextFormatFlags flags = TextFormatFlags.VerticalCenter;

                if (e.Item.TextAlign == ContentAlignment.MiddleCenter)
                {
                    flags |= TextFormatFlags.HorizontalCenter;
                }
                else
                {
                    // Any alignment other than MiddleCenter, including right-aligned ones, is
                    // drawn left-aligned with padding.
                    flags |= TextFormatFlags.Left | TextFormatFlags.LeftAndRightPadding;
                }

                Graphics g = e.Graphics;
                Rectangle textRectangle = e.Item.ContentRectangle;
                // Fixed space reserved for an item image so the text starts past it rather than
                // over it.
                int iconMargin = 25;

                if (e.Item.Image != null)
                {
                    // Example: ContentRectangle X 4, width 120 becomes X 29, width 95.
                    textRectangle = new Rectangle(textRectangle.X + iconMargin, textRectangle.Y, textRectangle.Width - iconMargin, textRectangle.Height);
                }

                Color txtForeColor = e.Item.ForeColor;

                string text = e.Item.Text;
                // Null or empty item text is shown as a gray "(None)" placeholder.
                if (string.IsNullOrEmpty(text))
                {
                    text = "(None)";
                    txtForeColor = ThemeColors.DisabledGray;
                }

                TextRenderer.DrawText(g, text, e.Item.Font, textRectangle, txtForeColor, flags);
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the item simply draws without text.
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:RenderArrow" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.ToolStripArrowRenderEventArgs" /> that contains the event data.</param>
        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            try
            {
                Color foreColor;
                Graphics g = e.Graphics;
                string arrow = "❯";
                // The rightmost 20 pixels of the item, less one; an item 150 wide gives X 130 and
                // width 19.
                Rectangle arrowStringRectangle = new Rectangle(e.Item.Width - 20, 0, 19, e.Item.Height - 1);
                // Drop-down items follow their Enabled state; top-level items switch color only
                // while pressed.
                if (e.Item.IsOnDropDown)
                {
                    foreColor = e.Item.Enabled ? ThemeColors.CMS_ForeColor : ThemeColors.CMS_ForeColorDisabled;
                }
                else
                {
                    foreColor = e.Item.Pressed ? ThemeColors.CMS_ForeColor : ThemeColors.TS_ForeColor;
                }

                // Set before the branch so the base renderer also uses this color for non-right
                // arrows.
                e.ArrowColor = foreColor;

                // Only right-pointing arrows are drawn as the text glyph; other directions keep
                // the standard drawing.
                if (e.Direction == ArrowDirection.Right)
                {
                    TextRenderer.DrawText(g, arrow, e.Item.Font, arrowStringRectangle, foreColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
                }
                else
                {
                    base.OnRenderArrow(e);
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// Applies the custom drop down theme.
        /// </summary>
        /// <param name="toolstrip">The toolstrip.</param>
        /// <param name="styleOption">The style option.</param>
        public static void ApplyCustomDropDownTheme(ToolStrip toolstrip, ThemeStyleOption styleOption)
        {
            toolstrip.RenderMode = ToolStripRenderMode.Professional;
            // Must run before GetBackColor, because the constructor is what sets the static style
            // it reads.
            toolstrip.Renderer = (new ThemeCustomDropDown(styleOption));
            toolstrip.BackColor = GetBackColor();
        }

        private static Color GetBackColor()
        {
            switch (_styleOption)
            {
                case ThemeStyleOption.StyleOptionOne:
                    return ThemeColors.CMB_MenuStripBackColor1;
                case ThemeStyleOption.StyleOptionTwo:
                    return ThemeColors.CMB_MenuStripBackColor2;
                case ThemeStyleOption.StyleOptionThree:
                    return ThemeColors.CMB_MenuStripBackColor3;
                // Unrecognized style values fall back to the first style's color.
                default:
                    return ThemeColors.CMB_MenuStripBackColor1;
            }
        }
    }
}
