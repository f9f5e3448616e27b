// Stand-in for the drawing parts of the DockPanelSuite.ThemeVS2015 package (not served): plain
// controls that the theme's factories hand to DockPanel (document and tool-window tabs, pane
// captions, auto-hide strips and windows, splitters, dock indicators and the drag outline).
// They draw flat rectangles and text in the theme's palette colours.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace WeifenLuo.WinFormsUI.ThemeVS2015
{
    internal static class Plain
    {
        public const int Pad = 6;
        public const int ButtonSize = 16;

        public const ControlStyles Styles = ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer;

        public static void Fill(Graphics g, Color color, Rectangle rect)
        {
            using var brush = new SolidBrush(color);
            g.FillRectangle(brush, rect);
        }

        public static void Text(Graphics g, string text, Font font, Rectangle rect, Color color, bool center = false)
        {
            var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine
                | (center ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left);
            TextRenderer.DrawText(g, text, font, rect, color, flags);
        }

        public static DockState ToggleAutoHide(DockState state) => state switch
        {
            DockState.DockLeft => DockState.DockLeftAutoHide,
            DockState.DockRight => DockState.DockRightAutoHide,
            DockState.DockTop => DockState.DockTopAutoHide,
            DockState.DockBottom => DockState.DockBottomAutoHide,
            DockState.DockLeftAutoHide => DockState.DockLeft,
            DockState.DockRightAutoHide => DockState.DockRight,
            DockState.DockTopAutoHide => DockState.DockTop,
            DockState.DockBottomAutoHide => DockState.DockBottom,
            _ => state
        };
    }

    /// <summary>The tabs of a pane: along the top for documents, along the bottom for tool windows.</summary>
    internal class PlainPaneStrip : DockPaneStripBase
    {
        public PlainPaneStrip(DockPane pane) : base(pane)
        {
            SetStyle(Plain.Styles, true);
            Font = SystemFonts.MenuFont;
        }

        private bool IsDocument => Appearance == DockPane.AppearanceStyle.Document;

        private DockPanelColorPalette Palette => DockPane.DockPanel.Theme.ColorPalette;

        protected override int MeasureHeight() => !IsDocument && Tabs.Count <= 1 ? 0 : Font.Height + 2 * Plain.Pad;

        private void LayoutTabs()
        {
            int x = 0;
            foreach (Tab tab in Tabs)
            {
                int width = TextRenderer.MeasureText(tab.Content.DockHandler.TabText ?? "", Font).Width + 2 * Plain.Pad + (IsDocument ? Plain.ButtonSize : 0) + IconWidth;
                tab.Rectangle = new Rectangle(x, 0, width, Height);
                x += width;
            }
        }

        private int IconWidth => IsDocument && DockPane.DockPanel.ShowDocumentIcon ? Plain.ButtonSize + 2 : 0;

        private static Rectangle CloseBox(Rectangle tab) => new Rectangle(tab.Right - Plain.Pad - Plain.ButtonSize, tab.Y, Plain.ButtonSize, tab.Height);

        protected override Rectangle GetTabBounds(Tab tab)
        {
            LayoutTabs();
            return tab.Rectangle ?? Rectangle.Empty;
        }

        protected override int HitTest(Point point)
        {
            LayoutTabs();
            for (int i = 0; i < Tabs.Count; i++)
            {
                if (Tabs[i].Rectangle?.Contains(point) == true) return i;
            }
            return -1;
        }

        protected override void EnsureTabVisible(IDockContent content) { }

        public override GraphicsPath GetOutline(int index)
        {
            LayoutTabs();
            var path = new GraphicsPath();
            path.AddRectangle(RectangleToScreen(Tabs[index].Rectangle ?? Rectangle.Empty));
            path.AddRectangle(DockPane.RectangleToScreen(DockPane.DisplayingRectangle));
            return path;
        }

        protected override void OnRefreshChanges()
        {
            base.OnRefreshChanges();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            LayoutTabs();
            var p = Palette;
            Plain.Fill(e.Graphics, IsDocument ? p.MainWindowActive.Background : p.ToolWindowTabUnselected.Background, ClientRectangle);
            foreach (Tab tab in Tabs)
            {
                var rect = tab.Rectangle.Value;
                bool selected = tab.Content == DockPane.ActiveContent;
                Color back, fore;
                if (IsDocument)
                {
                    var palette = selected ? (DockPane.IsActiveDocumentPane ? p.TabSelectedActive : p.TabSelectedInactive) : null;
                    back = palette?.Background ?? p.TabUnselected.Background;
                    fore = palette?.Text ?? p.TabUnselected.Text;
                }
                else
                {
                    var palette = selected ? (DockPane.IsActivated ? p.ToolWindowTabSelectedActive : p.ToolWindowTabSelectedInactive) : null;
                    back = palette?.Background ?? p.ToolWindowTabUnselected.Background;
                    fore = palette?.Text ?? p.ToolWindowTabUnselected.Text;
                }
                Plain.Fill(e.Graphics, back, rect);
                if (IconWidth > 0 && tab.ContentForm?.Icon != null)
                {
                    e.Graphics.DrawIcon(tab.ContentForm.Icon, new Rectangle(rect.X + Plain.Pad, rect.Y + (rect.Height - Plain.ButtonSize) / 2, Plain.ButtonSize, Plain.ButtonSize));
                }
                Plain.Text(e.Graphics, tab.Content.DockHandler.TabText, Font, new Rectangle(rect.X + Plain.Pad + IconWidth, rect.Y, rect.Width - 2 * Plain.Pad - IconWidth, rect.Height), fore);
                if (IsDocument && tab.Content.DockHandler.CloseButton)
                {
                    Plain.Text(e.Graphics, "×", Font, CloseBox(rect), fore, true);
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Left || !IsDocument) return;
            int index = HitTest(e.Location);
            if (index >= 0 && Tabs[index].Content.DockHandler.CloseButton && CloseBox(Tabs[index].Rectangle.Value).Contains(e.Location))
            {
                TryCloseTab(index);
            }
        }
    }

    /// <summary>The caption of a tool-window pane, with its auto-hide and close buttons.</summary>
    internal class PlainPaneCaption : DockPaneCaptionBase
    {
        private readonly Label _close = new Label { Text = "×", TextAlign = ContentAlignment.MiddleCenter, Dock = DockStyle.Right, Width = Plain.ButtonSize + 4 };
        private readonly Label _autoHide = new Label { Text = "–", TextAlign = ContentAlignment.MiddleCenter, Dock = DockStyle.Right, Width = Plain.ButtonSize + 4 };

        public PlainPaneCaption(DockPane pane) : base(pane)
        {
            SetStyle(Plain.Styles, true);
            Font = SystemFonts.MenuFont;
            _close.Click += (_, _) => DockPane.CloseActiveContent();
            _autoHide.Click += (_, _) => DockPane.DockState = Plain.ToggleAutoHide(DockPane.DockState);
            Controls.Add(_autoHide);
            Controls.Add(_close);
        }

        protected override int MeasureHeight() => Font.Height + 8;

        protected override void OnRefreshChanges()
        {
            base.OnRefreshChanges();
            _close.Visible = DockPane.ActiveContent?.DockHandler.CloseButton ?? false;
            _autoHide.Visible = Plain.ToggleAutoHide(DockPane.DockState) != DockPane.DockState;
            Invalidate(true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var p = DockPane.IsActivated ? DockPane.DockPanel.Theme.ColorPalette.ToolWindowCaptionActive : DockPane.DockPanel.Theme.ColorPalette.ToolWindowCaptionInactive;
            Plain.Fill(e.Graphics, p.Background, ClientRectangle);
            _close.BackColor = _autoHide.BackColor = p.Background;
            _close.ForeColor = _autoHide.ForeColor = p.Button;
            Plain.Text(e.Graphics, DockPane.CaptionText, Font, new Rectangle(Plain.Pad, 0, Width - Plain.Pad - 2 * (Plain.ButtonSize + 4), Height), p.Text);
        }
    }

    /// <summary>The tabs of auto-hidden windows along the edges of the dock panel.</summary>
    internal class PlainAutoHideStrip : AutoHideStripBase
    {
        public PlainAutoHideStrip(DockPanel panel) : base(panel)
        {
            SetStyle(Plain.Styles, true);
            Font = SystemFonts.MenuFont;
        }

        protected override int MeasureHeight() => Font.Height + 2 * Plain.Pad;

        private IEnumerable<(Tab Tab, Rectangle Rect, bool Vertical)> TabRects()
        {
            var sides = new[]
            {
                (DockState.DockLeftAutoHide, PanesLeft), (DockState.DockRightAutoHide, PanesRight),
                (DockState.DockTopAutoHide, PanesTop), (DockState.DockBottomAutoHide, PanesBottom)
            };
            foreach (var (state, panes) in sides)
            {
                var strip = GetTabStripRectangle(state);
                bool vertical = state == DockState.DockLeftAutoHide || state == DockState.DockRightAutoHide;
                int offset = vertical ? strip.Y : strip.X;
                foreach (Pane pane in panes)
                {
                    foreach (Tab tab in pane.AutoHideTabs)
                    {
                        int length = TextRenderer.MeasureText(tab.Content.DockHandler.TabText ?? "", Font).Width + 2 * Plain.Pad;
                        var rect = vertical ? new Rectangle(strip.X, offset, strip.Width, length) : new Rectangle(offset, strip.Y, length, strip.Height);
                        offset += length + 2;
                        yield return (tab, rect, vertical);
                    }
                }
            }
        }

        protected override Rectangle GetTabBounds(Tab tab) => TabRects().FirstOrDefault(t => t.Tab == tab).Rect;

        protected override IDockContent HitTest(Point point) => TabRects().FirstOrDefault(t => t.Rect.Contains(point)).Tab?.Content;

        protected override void OnRefreshChanges()
        {
            base.OnRefreshChanges();
            // The strip spans the whole panel; Mono ignores a child control's Region, so it stays
            // behind the dock windows and shows only at the edges they leave free.
            SendToBack();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var p = DockPanel.Theme.ColorPalette.AutoHideStripDefault;
            Plain.Fill(e.Graphics, DockPanel.DockBackColor, ClientRectangle);
            using var pen = new Pen(p.Border);
            using var brush = new SolidBrush(p.Text);
            using var centered = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            foreach (var (tab, rect, isVertical) in TabRects())
            {
                Plain.Fill(e.Graphics, p.Background, rect);
                e.Graphics.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                if (isVertical)
                {
                    var state = e.Graphics.Save();
                    e.Graphics.TranslateTransform(rect.Right, rect.Top);
                    e.Graphics.RotateTransform(90);
                    e.Graphics.DrawString(tab.Content.DockHandler.TabText, Font, brush, new RectangleF(0, 0, rect.Height, rect.Width), centered);
                    e.Graphics.Restore(state);
                }
                else
                    Plain.Text(e.Graphics, tab.Content.DockHandler.TabText, Font, rect, p.Text, true);
            }
        }
    }

    /// <summary>The window that slides out of an edge for an auto-hidden pane.</summary>
    internal class PlainAutoHideWindow : DockPanel.AutoHideWindowControl
    {
        public PlainAutoHideWindow(DockPanel panel) : base(panel) { }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            DockPadding.All = 0;
            m_splitter.Dock = DockState switch
            {
                DockState.DockLeftAutoHide => DockStyle.Right,
                DockState.DockRightAutoHide => DockStyle.Left,
                DockState.DockTopAutoHide => DockStyle.Bottom,
                DockState.DockBottomAutoHide => DockStyle.Top,
                _ => m_splitter.Dock
            };
            var shown = DisplayingRectangle;
            foreach (var pane in Controls.OfType<DockPane>())
            {
                pane.Bounds = pane == ActivePane ? shown : new Rectangle(-shown.Width, shown.Y, shown.Width, shown.Height);
            }
            base.OnLayout(levent);
        }
    }

    internal class PlainDockWindow : DockWindow
    {
        public PlainDockWindow(DockPanel dockPanel, DockState dockState) : base(dockPanel, dockState) { }
    }

    /// <summary>The splitter between a dock window (or auto-hide window) and the rest of the panel.</summary>
    internal class PlainSplitter : SplitterBase
    {
        private readonly ISplitterHost _host;

        public PlainSplitter(ISplitterHost host) => _host = host;

        protected override int SplitterSize => _host.IsDockWindow ? _host.DockPanel.Theme.Measures.SplitterSize : _host.DockPanel.Theme.Measures.AutoHideSplitterSize;

        protected override void StartDrag() => _host.DockPanel.BeginDrag(_host, _host.DragControl.RectangleToScreen(Bounds));
    }

    /// <summary>One of the four buttons at the panel's edges shown while a window is dragged.</summary>
    internal class PlainPanelIndicator : Control, DockPanel.IPanelIndicator
    {
        private readonly DockStyle _side;
        private readonly ThemeBase _theme;
        private DockStyle _status;

        public PlainPanelIndicator(DockStyle side, ThemeBase theme)
        {
            _side = side;
            _theme = theme;
            Size = new Size(28, 28);
        }

        public DockStyle Status
        {
            get => _status;
            set { _status = value; Invalidate(); }
        }

        public DockStyle HitTest(Point pt) => Visible && ClientRectangle.Contains(PointToClient(pt)) ? _side : DockStyle.None;

        protected override void OnPaint(PaintEventArgs e)
        {
            var p = _theme.ColorPalette.DockTarget;
            Plain.Fill(e.Graphics, _status == _side ? p.GlyphBackground : p.ButtonBackground, ClientRectangle);
            using (var pen = new Pen(p.ButtonBorder)) e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            Plain.Fill(e.Graphics, p.GlyphArrow, PlainPaneIndicator.Edge(new Rectangle(4, 4, Width - 8, Height - 8), _side));
        }
    }

    /// <summary>The cross of five buttons over the pane under the mouse while a window is dragged.</summary>
    internal class PlainPaneIndicator : Control, DockPanel.IPaneIndicator
    {
        private const int Cell = 28;
        private readonly ThemeBase _theme;
        private DockStyle _status;

        public PlainPaneIndicator(ThemeBase theme)
        {
            _theme = theme;
            Size = new Size(3 * Cell, 3 * Cell);
            Region = new Region(DisplayingGraphicsPath);
        }

        private static Rectangle CellOf(DockStyle style) => style switch
        {
            DockStyle.Top => new Rectangle(Cell, 0, Cell, Cell),
            DockStyle.Left => new Rectangle(0, Cell, Cell, Cell),
            DockStyle.Right => new Rectangle(2 * Cell, Cell, Cell, Cell),
            DockStyle.Bottom => new Rectangle(Cell, 2 * Cell, Cell, Cell),
            _ => new Rectangle(Cell, Cell, Cell, Cell)
        };

        private static readonly DockStyle[] Styles = { DockStyle.Top, DockStyle.Left, DockStyle.Fill, DockStyle.Right, DockStyle.Bottom };

        internal static Rectangle Edge(Rectangle r, DockStyle side) => side switch
        {
            DockStyle.Top => new Rectangle(r.X, r.Y, r.Width, r.Height / 3),
            DockStyle.Bottom => new Rectangle(r.X, r.Bottom - r.Height / 3, r.Width, r.Height / 3),
            DockStyle.Left => new Rectangle(r.X, r.Y, r.Width / 3, r.Height),
            DockStyle.Right => new Rectangle(r.Right - r.Width / 3, r.Y, r.Width / 3, r.Height),
            _ => r
        };

        public GraphicsPath DisplayingGraphicsPath
        {
            get
            {
                var path = new GraphicsPath();
                foreach (var style in Styles) path.AddRectangle(CellOf(style));
                return path;
            }
        }

        public DockStyle Status
        {
            get => _status;
            set { _status = value; Invalidate(); }
        }

        public DockStyle HitTest(Point pt)
        {
            if (!Visible) return DockStyle.None;
            var local = PointToClient(pt);
            foreach (var style in Styles)
            {
                if (CellOf(style).Contains(local)) return style;
            }
            return DockStyle.None;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var p = _theme.ColorPalette.DockTarget;
            Plain.Fill(e.Graphics, p.Background, ClientRectangle);
            using var pen = new Pen(p.ButtonBorder);
            foreach (var style in Styles)
            {
                var cell = CellOf(style);
                cell.Inflate(-2, -2);
                Plain.Fill(e.Graphics, _status == style ? p.GlyphBackground : p.ButtonBackground, cell);
                e.Graphics.DrawRectangle(pen, cell);
                cell.Inflate(-4, -4);
                Plain.Fill(e.Graphics, p.GlyphArrow, Edge(cell, style));
            }
        }
    }

    /// <summary>The shaded rectangle that shows where a dragged window will dock.</summary>
    internal class PlainDockOutline : DockOutlineBase
    {
        private readonly DragForm _form = new DragForm { BackColor = SystemColors.Highlight, Opacity = 0.5 };

        protected override void OnShow()
        {
            Rectangle rect;
            if (DockTo is DockPane pane)
                rect = Dock == DockStyle.Fill ? pane.RectangleToScreen(pane.ClientRectangle) : Half(pane.RectangleToScreen(pane.ClientRectangle), Dock);
            else if (DockTo is DockPanel panel)
                rect = Half(panel.RectangleToScreen(FlagFullEdge ? panel.ClientRectangle : panel.DocumentWindowBounds), Dock);
            else
                rect = FloatWindowBounds;
            _form.Bounds = rect;
            if (!_form.Visible) _form.Show(false);
        }

        private static Rectangle Half(Rectangle r, DockStyle dock) => dock switch
        {
            DockStyle.Top => new Rectangle(r.X, r.Y, r.Width, r.Height / 2),
            DockStyle.Bottom => new Rectangle(r.X, r.Y + r.Height / 2, r.Width, r.Height / 2),
            DockStyle.Left => new Rectangle(r.X, r.Y, r.Width / 2, r.Height),
            DockStyle.Right => new Rectangle(r.X + r.Width / 2, r.Y, r.Width / 2, r.Height),
            _ => r
        };

        protected override void OnClose() => _form.Hide();
    }
}
