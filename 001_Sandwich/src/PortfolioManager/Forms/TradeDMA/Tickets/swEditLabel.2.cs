/*
 * Draws a pencil glyph next to a label's text, either always or only while the mouse is over the
 * control, depending on AlwaysShowPencil. Mouse enter and leave set a shared hover flag and
 * repaint, so OnPaint can choose between the hover color and the plain theme color. OnPaint lets
 * the base label draw first, then picks a box from TextAlign and draws the glyph right-aligned
 * inside it. A disabled control shows no glyph and raises no Click. Each override catches
 * exceptions and logs them, so they do not escape the UI event.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Sandwich.Theming;
using MITEVEX.Engine.Logging;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    public class swEditLabel : CustomControls.swLabel
    {
        /// <summary>
        /// When true, the glyph is painted whenever the control is enabled; when false, it is
        /// painted only while the mouse is over the control.
        /// </summary>
        public bool AlwaysShowPencil { get; set; } = true;

        /// <summary>
        /// Set in OnMouseEnter and cleared in OnMouseLeave; OnPaint reads it for both visibility
        /// and glyph color.
        /// </summary>
        private bool _mouseEnter;
        /// <summary>
        /// The glyph has its own font, so its size does not follow the label's Font.
        /// </summary>
        private Font _pencilFont = new Font("Segoe UI Symbol", 9);

        public swEditLabel()
        { }

        protected override void OnMouseEnter(EventArgs e)
        {
            try
            {
                base.OnMouseEnter(e);
                _mouseEnter = true;
                // Forces a repaint so the glyph appears or changes color at once, not on the next
                // unrelated repaint.
                Invalidate();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnMouseEnter");
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            try
            {
                base.OnMouseLeave(e);
                _mouseEnter = false;
                Invalidate();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnMouseLeave");
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                // The base label draws its text first, so the glyph is painted over it.
                base.OnPaint(e);
                if (!Enabled) return;
                if (!AlwaysShowPencil && !_mouseEnter) return;

                Graphics g = e.Graphics;
                // Measured pixel width of the label text, used to place the glyph beside it in the
                // centered and right alignments.
                int lableW = TextRenderer.MeasureText(Text, Font).Width;
                int labelW2 = TextRenderer.MeasureText("✎", _pencilFont).Width;
                TextFormatFlags flags = TextFormatFlags.Right;
                Rectangle rect=new Rectangle();
                switch (TextAlign)
                {
                    case ContentAlignment.TopLeft:
                        // For left alignments the box starts at x 0 and is only as wide as the
                        // glyph, so the right-aligned glyph sits at the left edge.
                        rect = new Rectangle(0, 0, labelW2, Height - 1);
                        flags |= TextFormatFlags.Top;
                        break;
                    case ContentAlignment.TopCenter:
                        flags |= TextFormatFlags.Top;
                        // This value is passed as the rectangle's X; width 100, text
                        // 40, glyph 12 gives (100 - 53) / 2 = 23.
                        rect = new Rectangle((Width - (lableW + labelW2 + 1)) / 2, 0, labelW2, Height - 1);
                        break;
                    case ContentAlignment.TopRight:
                        flags |= TextFormatFlags.Top;
                        // For right alignments the box runs from 0 up to the text's width counted
                        // from the right edge: width 100 and text 40 give a box width of 59, so
                        // the glyph ends just before the text.
                        rect = new Rectangle(0, 0, Width - (lableW + 1), Height - 1);
                        break;
                    case ContentAlignment.MiddleLeft:
                        flags |= TextFormatFlags.VerticalCenter;
                        rect = new Rectangle(0, 0, labelW2, Height - 1);
                        break;
                    case ContentAlignment.MiddleCenter:
                        flags |= TextFormatFlags.VerticalCenter;
                        rect = new Rectangle((Width - (lableW + labelW2 + 1)) / 2, 0, labelW2, Height - 1);
                        break;
                    case ContentAlignment.MiddleRight:
                        flags |= TextFormatFlags.VerticalCenter;
                        rect = new Rectangle(0, 0, Width - (lableW + 1), Height - 1);
                        break;
                    case ContentAlignment.BottomLeft:
                        flags |= TextFormatFlags.Bottom;
                        rect = new Rectangle(0, 0, labelW2, Height - 1);
                        break;
                    case ContentAlignment.BottomCenter:
                        flags |= TextFormatFlags.Bottom;
                        rect = new Rectangle((Width - (lableW + labelW2 + 1)) / 2, 0, labelW2, Height - 1);
                        break;
                    case ContentAlignment.BottomRight:
                        flags |= TextFormatFlags.Bottom;
                        rect = new Rectangle(0, 0, Width - (lableW + 1), Height - 1);
                        break;
                    default:
                        flags = TextFormatFlags.VerticalCenter;
                        // Any TextAlign value outside the nine named ones is placed like a right
                        // alignment.
                        rect = new Rectangle(0, 0, Width - (lableW + 1), Height - 1);
                        break;
                }

                Color _color = _mouseEnter ? ThemeColors.LBL_ActiveLinkColor : ThemeColors.LBL_DMAPlainText;
                // The glyph is always drawn right-aligned and vertically centered in the chosen
                // box, whichever case was matched.
                TextRenderer.DrawText(g, "✎", _pencilFont, rect, _color, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnPaint");
            }
        }

        protected override void OnClick(EventArgs e)
        {
            try
            {
                // Returning before base.OnClick means no Click event reaches subscribers while the
                // control is disabled.
                if (!Enabled) return;
                base.OnClick(e);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnClick");
            }
        }
    }
}
