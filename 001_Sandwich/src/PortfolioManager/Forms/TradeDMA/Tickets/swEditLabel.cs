/*
 * Draws a pencil glyph beside a label's text to mark it as editable, and styles it on hover. Mouse
 * enter and leave set a hover flag and call Invalidate, which makes OnPaint run again and redraw
 * the glyph. OnPaint decides whether the glyph shows and where it goes, using the text alignment.
 * Each override awaits the UI error logger on an exception and ignores any failure from the logger
 * itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Sandwich.CustomControls;
using Sandwich.ServiceProviders;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;

public class swEditLabel : swLabel
{
    /// <summary>
    /// Defaults to true. When false, the pencil appears only while the mouse is over the control.
    /// </summary>
    public bool AlwaysShowPencil { get; set; } = true;
    /// <summary>
    /// Set by OnMouseEnter and cleared by OnMouseLeave. OnPaint reads it both to decide whether the
    /// pencil shows and to choose its color.
    /// </summary>
    private bool _mouseEnter;

    /// <summary>
    /// Created once per control and used both to measure the pencil glyph and to draw it.
    /// </summary>
    private readonly Font _pencilFont = new("Segoe UI Symbol", 9f);
    public swEditLabel()
    {
    }

    protected override async void OnMouseEnter(EventArgs e)
    {
        try
        {
            base.OnMouseEnter(e);
            _mouseEnter = true;
            // Forces a repaint so the pencil's visibility and color follow the new hover state.
            Invalidate();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, "OnMouseEnter");
            }
            catch (Exception)
            {
            }
        }
    }

    protected override async void OnMouseLeave(EventArgs e)
    {
        try
        {
            base.OnMouseLeave(e);
            _mouseEnter = false;
            Invalidate();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, "OnMouseLeave");
            }
            catch (Exception)
            {
            }
        }
    }

    protected override async void OnPaint(PaintEventArgs e)
    {
        try
        {
            // The base label paints its text first, so the pencil is drawn on top of it.
            base.OnPaint(e);

            // A disabled control shows the plain label with no pencil.
            if (!this.Enabled)
                return;

            if (!this.AlwaysShowPencil && !this._mouseEnter)
                return;

            using var pencilFont = new Font("Segoe UI Symbol", 9F);
            var padx = 1;

            var g = e.Graphics;  // Graphics

            // This is the text width in the label's own font, which is needed to place the pencil
            // next to centered or right-aligned text.
            var width = TextRenderer.MeasureText(this.Text, this.Font).Width;
            var pencilWidth = TextRenderer.MeasureText("✎", this._pencilFont).Width;

            var flags = TextFormatFlags.Top | TextFormatFlags.Right;
            var rctPencil = new Rectangle();

            // Only the horizontal box matters here, because the glyph is always drawn
            // right-aligned and vertically centered inside rctPencil. Left alignments put the
            // pencil at x 0. Center alignments center the text-plus-pencil block, so with Width
            // 100, text 40, pencil 12 and padx 1 the box starts at (100-53)/2 = 23. Right
            // alignments use a box of width Width-(width+padx), so with Width 100 and text 40 the
            // pencil ends at x 59, one pixel left of the text.
            switch (this.TextAlign)
            {
                case ContentAlignment.BottomLeft:
                    rctPencil = new Rectangle(0,
                        0,
                        pencilWidth,
                        Height - 1);

                    flags |= TextFormatFlags.Bottom;
                    break;

                case ContentAlignment.BottomCenter:
                    flags |= TextFormatFlags.Bottom;
                    rctPencil = new Rectangle((Width - (width + pencilWidth + padx)) / 2,
                        0,
                        pencilWidth,
                        Height - 1);
                    break;

                case ContentAlignment.BottomRight:
                    flags |= TextFormatFlags.Bottom;
                    rctPencil = new Rectangle(0,
                        0,
                        Width - (width + padx),
                        Height - 1);
                    break;

                case ContentAlignment.MiddleLeft:
                    flags |= TextFormatFlags.VerticalCenter;
                    rctPencil = new Rectangle(0,
                        0,
                        pencilWidth,
                        Height - 1);
                    break;

                case ContentAlignment.MiddleCenter:
                    flags |= TextFormatFlags.VerticalCenter;
                    rctPencil = new Rectangle((Width - (width + pencilWidth + padx)) / 2,
                        0,
                        pencilWidth, Height - 1);
                    break;

                case ContentAlignment.MiddleRight:
                    flags |= TextFormatFlags.VerticalCenter;
                    rctPencil = new Rectangle(0,
                        0,
                        Width - (width + padx),
                        Height - 1);
                    break;

                case ContentAlignment.TopLeft:
                    flags |= TextFormatFlags.Top;
                    rctPencil = new Rectangle(0,
                        0,
                        pencilWidth,
                        Height - 1);
                    break;

                case ContentAlignment.TopCenter:
                    flags |= TextFormatFlags.Top;
                    rctPencil = new Rectangle((Width - (width + pencilWidth + padx)) / 2,
                        0,
                        pencilWidth,
                        Height - 1);
                    break;

                case ContentAlignment.TopRight:
                    flags |= TextFormatFlags.Top;
                    rctPencil = new Rectangle(0,
                        0,
                        Width - (width + padx),
                        Height - 1);
                    break;

                default:
                    flags = TextFormatFlags.VerticalCenter;
                    rctPencil = new Rectangle(0,
                        0,
                        Width - (width + padx),
                        Height - 1);
                    break;
            }

            // The pencil uses the active link color while hovered and the plain text color
            // otherwise.
            var textColor = (_mouseEnter)
                ? (ThemeColors.LBL_ActiveLinkColor)
                : (ThemeColors.LBL_DMAPlainText);

            TextRenderer.DrawText(g, "✎", _pencilFont, rctPencil, textColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, "OnPaint");
            }
            catch (Exception)
            {
            }
        }
    }

    protected override async void OnClick(EventArgs e)
    {
        try
        {
            // Returning before base.OnClick means Click subscribers are not raised while the
            // control is disabled.
            if (!this.Enabled)
                return;

            base.OnClick(e);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, "OnClick");
            }
            catch (Exception)
            {
            }
        }
    }

}
