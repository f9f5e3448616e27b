// Stand-in for the theme of the DockPanelSuite.ThemeVS2015 package (not served by any registry):
// VS2015SandwichLightGreenTheme with ColorPalette and SetPalette, the members the program calls.
// A DockPanel shows no window until every factory of its theme is set, so the theme sets each one
// to the plain controls in PlainDockControls.cs, which draw with the palette's colours.
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace WeifenLuo.WinFormsUI.ThemeVS2015
{
    public class VS2015SandwichLightGreenTheme : ThemeBase
    {
        private readonly List<DockPanel> _panels = new List<DockPanel>();

        public VS2015SandwichLightGreenTheme()
        {
            ColorPalette = new DockPanelColorPalette(new LightGreenPaletteFactory());
            Skin = new DockPanelSkin();
            Extender.DockPaneCaptionFactory = new PlainFactories();
            Extender.DockPaneStripFactory = new PlainFactories();
            Extender.AutoHideStripFactory = new PlainFactories();
            Extender.AutoHideWindowFactory = new PlainFactories();
            Extender.DockWindowFactory = new PlainFactories(this);
            Extender.DockPaneSplitterControlFactory = new PlainFactories();
            Extender.WindowSplitterControlFactory = new PlainFactories();
            Extender.PaneIndicatorFactory = new PlainFactories();
            Extender.PanelIndicatorFactory = new PlainFactories();
            Extender.DockOutlineFactory = new PlainFactories();
            Extender.DockIndicatorFactory = new PlainFactories();
        }

        public new ToolStripRenderer ToolStripRenderer
        {
            get => base.ToolStripRenderer;
            set => base.ToolStripRenderer = value;
        }

        /// <summary>Takes the palette and repaints every dock panel that uses this theme.</summary>
        public void SetPalette(DockPanelColorPalette palette)
        {
            if (palette == null) return;
            ColorPalette = palette;
            foreach (var panel in _panels.Where(p => !p.IsDisposed && p.Theme == this))
            {
                panel.DockBackColor = palette.MainWindowActive.Background;
                panel.Invalidate(true);
            }
        }

        internal void Track(DockPanel panel)
        {
            if (!_panels.Contains(panel)) _panels.Add(panel);
        }

        private class LightGreenPaletteFactory : IPaletteFactory
        {
            public void Initialize(DockPanelColorPalette p)
            {
                Color green = Color.FromArgb(0, 122, 61), light = Color.FromArgb(238, 242, 238), mid = Color.FromArgb(204, 214, 204);
                p.MainWindowActive.Background = light;
                p.ToolWindowCaptionActive.Background = green;
                p.ToolWindowCaptionActive.Text = Color.White;
                p.ToolWindowCaptionActive.Button = Color.White;
                p.ToolWindowCaptionInactive.Background = mid;
                p.ToolWindowCaptionInactive.Text = Color.Black;
                p.ToolWindowCaptionInactive.Button = Color.Black;
                p.TabSelectedActive.Background = green;
                p.TabSelectedActive.Text = Color.White;
                p.TabSelectedActive.Button = Color.White;
                p.TabSelectedInactive.Background = mid;
                p.TabSelectedInactive.Text = Color.Black;
                p.TabSelectedInactive.Button = Color.Black;
                p.TabUnselected.Background = light;
                p.TabUnselected.Text = Color.Black;
                p.ToolWindowTabSelectedActive.Background = Color.White;
                p.ToolWindowTabSelectedActive.Text = green;
                p.ToolWindowTabSelectedInactive.Background = Color.White;
                p.ToolWindowTabSelectedInactive.Text = Color.Black;
                p.ToolWindowTabUnselected.Background = light;
                p.ToolWindowTabUnselected.Text = Color.Black;
                p.AutoHideStripDefault.Background = light;
                p.AutoHideStripDefault.Border = mid;
                p.AutoHideStripDefault.Text = Color.Black;
                p.DockTarget.Background = light;
                p.DockTarget.Border = green;
                p.DockTarget.ButtonBackground = Color.White;
                p.DockTarget.ButtonBorder = green;
                p.DockTarget.GlyphArrow = green;
                p.DockTarget.GlyphBackground = mid;
                p.DockTarget.GlyphBorder = green;
            }
        }

        private class PlainFactories :
            DockPanelExtender.IDockPaneCaptionFactory, DockPanelExtender.IDockPaneStripFactory,
            DockPanelExtender.IAutoHideStripFactory, DockPanelExtender.IAutoHideWindowFactory,
            DockPanelExtender.IDockWindowFactory, DockPanelExtender.IDockPaneSplitterControlFactory,
            DockPanelExtender.IWindowSplitterControlFactory, DockPanelExtender.IPaneIndicatorFactory,
            DockPanelExtender.IPanelIndicatorFactory, DockPanelExtender.IDockOutlineFactory,
            DockPanelExtender.IDockIndicatorFactory
        {
            private readonly VS2015SandwichLightGreenTheme _theme;

            public PlainFactories(VS2015SandwichLightGreenTheme theme = null) => _theme = theme;

            public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) => new PlainPaneCaption(pane);

            public DockPaneStripBase CreateDockPaneStrip(DockPane pane) => new PlainPaneStrip(pane);

            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) => new PlainAutoHideStrip(panel);

            public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel) => new PlainAutoHideWindow(panel);

            public DockWindow CreateDockWindow(DockPanel dockPanel, DockState dockState)
            {
                _theme?.Track(dockPanel);
                return new PlainDockWindow(dockPanel, dockState);
            }

            public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane) => new DockPane.SplitterControlBase(pane);

            public SplitterBase CreateSplitterControl(ISplitterHost host) => new PlainSplitter(host);

            public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme) => new PlainPaneIndicator(theme);

            public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme) => new PlainPanelIndicator(style, theme);

            public DockOutlineBase CreateDockOutline() => new PlainDockOutline();

            public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler dockDragHandler) => new DockPanel.DockDragHandler.DockIndicator(dockDragHandler);
        }
    }
}
