/*
 * Draws an owner-drawn list box whose colours are picked from one of three ThemeColors palettes by
 * the Style value. Any Style value outside the three options falls back to the first palette.
 * OnDrawItem paints each item's background and text and, when ShowBorder is set, an outline around
 * the whole control. Setting Style or ShowBorder, or resizing the control, invalidates it so the
 * new palette or border is redrawn. Drawing exceptions are logged rather than rethrown.
 */
using MITEVEX.Engine.Logging;
using Sandwich.Theming;

namespace Sandwich.CustomControls;

public class swListBox : ListBox
{
    private bool _showBorder = false;
    private ThemeStyleOption _style;
    /// <summary>
    /// Invalidate makes the border appear or disappear on the next paint.
    /// </summary>
    public bool ShowBorder
    {
        get => _showBorder;
        set
        {
            _showBorder = value;
            Invalidate();
        }
    }

    /// <summary>
    /// Changing Style swaps all four colour properties at once, because each one is computed from
    /// _style when it is read.
    /// </summary>
    public ThemeStyleOption Style
    {
        get => _style;
        set
        {
            _style = value;
            Invalidate();
        }
    }


    public override Color ForeColor
    {
        get 
        { 
            // For example, StyleOptionTwo gives CLB_ForeColor2, while a value cast from an
            // undefined number gets CLB_ForeColor1.
            return _style switch
            {
                ThemeStyleOption.StyleOptionOne => ThemeColors.CLB_ForeColor1,
                ThemeStyleOption.StyleOptionTwo => ThemeColors.CLB_ForeColor2,
                ThemeStyleOption.StyleOptionThree => ThemeColors.CLB_ForeColor3,
                _ => ThemeColors.CLB_ForeColor1,
            };
        }
    }

    public override Color BackColor
    {
        get
        {         
            return _style switch
            {
                ThemeStyleOption.StyleOptionOne => ThemeColors.CLB_NonSelectionBackColor1,
                ThemeStyleOption.StyleOptionTwo => ThemeColors.CLB_NonSelectionBackColor2,
                ThemeStyleOption.StyleOptionThree => ThemeColors.CLB_NonSelectionBackColor3,
                _ => ThemeColors.CLB_NonSelectionBackColor1,
            };
        }
    }

    public Color SelectionBackColor
    {
        get 
        {
            return _style switch
            {
                ThemeStyleOption.StyleOptionOne => ThemeColors.CLB_SelectionBackColor1,
                ThemeStyleOption.StyleOptionTwo => ThemeColors.CLB_SelectionBackColor2,
                ThemeStyleOption.StyleOptionThree => ThemeColors.CLB_SelectionBackColor3,
                _ => ThemeColors.CLB_SelectionBackColor1,
            };
        }
    }


    public Color BorderColor
    {
        get
        {
            return _style switch
            {
                ThemeStyleOption.StyleOptionOne => ThemeColors.CLB_BorderColor1,
                ThemeStyleOption.StyleOptionTwo => ThemeColors.CLB_BorderColor2,
                ThemeStyleOption.StyleOptionThree => ThemeColors.CLB_BorderColor3,
                _ => ThemeColors.CLB_BorderColor1,
            };
        }
    }

    /// <summary>
    /// Each read creates a new Font object.
    /// </summary>
    public override Font Font => new("Segoe UI", 9f);

    public swListBox()
    {
        DoubleBuffered = true;
        // OwnerDrawFixed hands all item painting to OnDrawItem. Double buffering keeps the
        // repeated fills from flickering.
        DrawMode = DrawMode.OwnerDrawFixed;
    }


    public override DrawMode DrawMode { get => base.DrawMode; set => base.DrawMode = value; }

    protected override void OnDrawItem(DrawItemEventArgs e)
    {
        try
        {
            var graphics = e.Graphics; 
            
            // A negative index means there is no item to paint, so only the border step runs.
            if (e.Index >= 0)
            {
                var bounds = e.Bounds;

                // draw the background color
                e.DrawBackground();
                // Selected is a flag within State, so it is masked out before the comparison.
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    // draw the selection background using selected color
                    using (var brush = new SolidBrush(SelectionBackColor))
                    {
                        e.Graphics.FillRectangle(brush, e.Bounds);
                    }
                }
                else
                {
                    // draw the background using list box back color
                    using (var brush = new SolidBrush(BackColor))
                    {
                        e.Graphics.FillRectangle(brush, e.Bounds);
                    }
                }

                //draw text
                var color = Enabled ? ForeColor : ThemeColors.DisabledGray;
                TextRenderer.DrawText(graphics, Items[e.Index].ToString(),
                    new Font("Segoe UI", 9f), bounds, color,
                    TextFormatFlags.Left);
            }

            // draw border
            var rect = new Rectangle(0, 0, Width - 1, Height - 1);

            // The border is drawn during every item draw, including calls where e.Index is
            // negative.
            if (_showBorder)
            {
                graphics.DrawRectangle(new Pen(BorderColor),
                        rect);
            }


            base.OnDrawItem(e);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnDrawItem");
        }
    }

    protected override void OnResize(EventArgs e)
    {
        try
        {
            base.OnResize(e);
            // Invalidating after a resize makes the border redraw at the new Width and Height.
            Invalidate();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnResize");
        }
    }
}
