/*
 * Draws a list box itself so that its colours come from the theme rather than the system look.
 * Each colour property looks up a ThemeColors value by the current Style whenever it is read, so a
 * theme switch shows at the next repaint. Changing Style or ShowBorder invalidates the control.
 * The constructor enables fixed-height owner drawing, which routes item painting through
 * OnDrawItem, and OnResize forces a full repaint.
 */
using Sandwich.Theming;
using System.Drawing;
using System.Windows.Forms;
using Sandwich.ServiceProviders;

namespace Sandwich.CustomControls
{
    public class swListBox : ListBox
    {
        bool _showBorder = false;
        public bool ShowBorder
        {
            get => _showBorder;
            set
            {
                _showBorder = value;
                Invalidate();
            }
        }

        ThemeStyleOption _style = ThemeStyleOption.StyleOptionOne;
        public ThemeStyleOption Style
        {
            get => _style;
            set
            {
                _style = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Only the getter is overridden here. The value depends solely on Style, and any unknown
        /// style falls back to option one.
        /// </summary>
        public override Color ForeColor
        {
            get
            {
                switch (_style)
                {
                    case ThemeStyleOption.StyleOptionOne:
                        return ThemeColors.CLB_ForeColor1;
                    case ThemeStyleOption.StyleOptionTwo:
                        return ThemeColors.CLB_ForeColor2;
                    case ThemeStyleOption.StyleOptionThree:
                        return ThemeColors.CLB_ForeColor3;
                    default:
                        return ThemeColors.CLB_ForeColor1;
                }
            }
        }

        public override Color BackColor
        {
            get
            {
                switch (_style)
                {
                    case ThemeStyleOption.StyleOptionOne:
                        return ThemeColors.CLB_NonSelectionBackColor1;
                    case ThemeStyleOption.StyleOptionTwo:
                        return ThemeColors.CLB_NonSelectionBackColor2;
                    case ThemeStyleOption.StyleOptionThree:
                        return ThemeColors.CLB_NonSelectionBackColor3;
                    default:
                        return ThemeColors.CLB_NonSelectionBackColor1;
                }
            }
        }

        /// <summary>
        /// This fill is drawn behind items whose draw state includes Selected.
        /// </summary>
        public Color SelectionBackColor
        {
            get
            {
                switch (_style)
                {
                    case ThemeStyleOption.StyleOptionOne:
                        return ThemeColors.CLB_SelectionBackColor1;
                    case ThemeStyleOption.StyleOptionTwo:
                        return ThemeColors.CLB_SelectionBackColor2;
                    case ThemeStyleOption.StyleOptionThree:
                        return ThemeColors.CLB_SelectionBackColor3;
                    default:
                        return ThemeColors.CLB_SelectionBackColor1;
                }
            }
        }

        /// <summary>
        /// Used for the outline only while ShowBorder is true.
        /// </summary>
        public Color BorderColor
        {
            get
            {
                switch (_style)
                {
                    case ThemeStyleOption.StyleOptionOne:
                        return ThemeColors.CLB_BorderColor1;
                    case ThemeStyleOption.StyleOptionTwo:
                        return ThemeColors.CLB_BorderColor2;
                    case ThemeStyleOption.StyleOptionThree:
                        return ThemeColors.CLB_BorderColor3;
                    default:
                        return ThemeColors.CLB_BorderColor1;
                }
            }
        }

        /// <summary>
        /// Each read returns a new Segoe UI 9 point font.
        /// </summary>
        public override Font Font { get => new Font("Segoe UI", 9f); }

        public swListBox()
        {
            // Double buffering limits flicker when many items repaint.
            DoubleBuffered = true;
            DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        }
        public override DrawMode DrawMode { get => base.DrawMode; set => base.DrawMode = value; }


        /// <summary>
        /// Paints one item: the selection colour or the normal back colour fills its bounds, then
        /// its ToString text is drawn left-aligned, in grey when the control is disabled. A
        /// negative index skips the item painting but still reaches the border code.
        /// </summary>
        protected async override void OnDrawItem(DrawItemEventArgs e)
        {
            try
            {
                var graph = e.Graphics;

                if (e.Index >= 0)
                {
                    var bounds = e.Bounds;
                    e.DrawBackground();
                    if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                    {
                        using (var backBrush = new SolidBrush(SelectionBackColor))
                        {
                            e.Graphics.FillRectangle(backBrush, e.Bounds);
                        }
                    }
                    else
                    {
                        using (var backBrush = new SolidBrush(BackColor))
                        {
                            e.Graphics.FillRectangle(backBrush, e.Bounds);
                        }
                    }

                    var textColor = Enabled ? ForeColor : ThemeColors.DisabledGray;
                    TextRenderer.DrawText(graph, Items[e.Index].ToString(), new Font("Segoe UI", 9f), bounds, textColor, TextFormatFlags.Left);
                }
                // Subtracting one from Width and Height keeps the right and bottom edges of the
                // outline inside the control. The outline is drawn after the item's fill, so that
                // fill does not cover it.
                var rect = new Rectangle(0, 0, Width - 1, Height - 1);
                if (_showBorder)
                    graph.DrawRectangle(new Pen(BorderColor), rect);
                // The base call raises DrawItem for any outside handlers.
                base.OnDrawItem(e);
            }
            catch (Exception ex)
            {
                // Any failure while logging is swallowed, so no exception leaves this async void
                // handler.
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "OnDrawItem");
                }
                catch (Exception)
                {
                }
            }

        }
        /// <summary>
        /// The border rectangle depends on Width and Height, so the whole control is invalidated to
        /// redraw it at the new size.
        /// </summary>
        protected async override void OnResize(EventArgs e)
        {
            try
            {
                base.OnResize(e);
                Invalidate();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "OnResize");
                }
                catch (Exception)
                {
                }
            }

        }
    }
}
