/*
 * A dockable form that hosts three depth-of-market trader controls, each inside a widget box on a
 * grid container, and saves and restores both the grid placement and each trader's own settings
 * through ApplicationLayoutManager. On load it reads the stored layout for the form's Name and
 * applies it. On closing it writes the current layout back, but only after load has set _loaded.
 * _domTradersDic maps each box to its trader, and the paint handler, layout saving and settings
 * matching all rely on it. Focus changes on a box or its trader trigger a repaint that outlines
 * the focused box, and theme changes recolor the form and boxes.
 */
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms.DOMTrader
{
    public partial class frmDOMTrader : WeifenLuo.WinFormsUI.Docking.DockContent, IFormLayout, Sandwich.Theming.IIconProvider
    {
        public frmDOMTrader()
        {
            // InitializeComponent must run first: it creates the boxes and traders that the
            // dictionary below pairs, and wires their paint, focus and instrument handlers.
            InitializeComponent();

            //trading init
            _domTradersDic.Add(widDefaultDOM1, ucdomTraderOuter1);
            _domTradersDic.Add(widDefaultDOM2, ucdomTraderOuter2);
            _domTradersDic.Add(widDefaultDOM3, ucdomTraderOuter3);

            // GotFocus and LostFocus share one handler because it only invalidates;
            // widDefaultDOM_Paint decides whether the border is drawn.
            foreach (SupportTools.Utilities.ucWidgetBox widget in _domTradersDic.Keys)
            {
                widget.GotFocus += WidgetBox_FocusChanged;
                widget.LostFocus += WidgetBox_FocusChanged;
            }

            // Applies the current theme once before subscribing, so later theme changes are picked
            // up; Dispose removes this subscription.
            SetColors();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }


        /// <summary>
        /// Like the other async void handlers here, it catches and logs any exception, and swallows
        /// logging failures, so nothing propagates out of a UI event.
        /// </summary>
        private async void WidgetBox_FocusChanged(object? sender, EventArgs e)
        {
            try
            {
                if (!(sender is ucWidgetBox wb))
                {
                    return;
                }

                // Invalidate only queues a repaint, which then runs widDefaultDOM_Paint for this
                // box.
                wb.Invalidate();
            }
            catch (Exception exc)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exc, nameof(WidgetBox_FocusChanged));
                }
                catch (Exception)
                {
                }
            }
        }
        public Icon GetTabIcon()
        {
            return Sandwich.Forms.Utils.IconFromImage(Properties.Resources.Ladder_White);
        }

        
        private async void frmDOMTrader_Load(object sender, EventArgs e)
        {
            try
            {
                // Set before the awaited load, so a close during or after a failed load still
                // saves the layout currently shown.
                _loaded = true;
                await LoadFormLayoutConfig();
            }
            catch (Exception exc)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exc, nameof(frmDOMTrader_Load));
                }
                catch (Exception)
                {
                }
            }
        }

        private void SetColors()
        {
            this.BackColor = ThemeColors.FRM_BackColor_DMA;
            widContainer.BackColor = ThemeColors.FRM_BackColor_DMA;

            widContainer.GhostBackColor = ThemeColors.HoverLightGold;

            // Only ucWidgetBox children get the widget color scheme; any other control in the
            // container is skipped.
            foreach (Control c in widContainer.Controls)
            {
                if (!(c is ucWidgetBox))
                {
                    continue;
                }

                ThemeWidgetBox.ApplyColorSchemeToWidgetBox((ucWidgetBox)c);
            }
        }

        private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                SetColors();
            }
            catch (Exception exc)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exc, nameof(ThemeColors_ThemeChanged));
                }
                catch (Exception)
                {
                }
            }
        }

        private async void DomTrader_SelectedInstrumentChanged(object? sender, EventArgs e)
        {
            try
            {
                if (!(sender is ucDOMTraderOuter ddt))
                {
                    return;
                }

                MITEVEX.Models.DTO.Public.SWInstrumentDTO? inst = ddt.SelectedInstrument;

                // Example: an instrument with exchange name abc and symbol XYZ gives "   DOM:
                // ABC-XYZ"; with no instrument selected the header becomes just "   DOM: ".
                string headerText = "   DOM: ";

                if (inst != null)
                {
                    headerText += inst.ExchangeName.ToString().ToUpper() + "-" + inst.SymbolExchange;
                }

                // The header is only updated when the trader sits directly in a widget box, as the
                // designer places it.
                if (!(ddt.Parent is ucWidgetBox wb))
                {
                    return;
                }

                wb.HeaderText = headerText;
            }
            catch (Exception exc)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exc, nameof(DomTrader_SelectedInstrumentChanged));
                }
                catch (Exception)
                {
                }
            }
        }

        #region layout

        public FormLayout GetFormLayout()
        {
            // The result holds one widget-layout entry followed by one settings entry per trader;
            // SetFormLayout later finds them by config type and trader name, not by position.
            FormLayout formLayout = new();
            formLayout.FormName = this.Name;
            formLayout.FormLayoutConfigs = new List<FormLayoutConfig>();

            WidgetLayout widgetLayout = new();
            // SetWidgetLayout rejects a stored layout whose version differs from this value, so it
            // must change whenever _defaultView changes incompatibly.
            widgetLayout.ConfigVersion = _widgetDefaultViewVersion;
            widgetLayout.SaveWidgets(widContainer, _defaultView);
            formLayout.FormLayoutConfigs.Add(widgetLayout);

            foreach (ucDOMTraderOuter ddt in _domTradersDic.Values)
            {
                formLayout.FormLayoutConfigs.Add(ddt.GetSettings());
            }

            return formLayout;
        }

        public void SaveFormLayoutConfig()
        {
            // Stops a close before load from overwriting the stored layout with the designer's
            // positions.
            if (!_loaded)
            {
                return;
            }

            var layout = GetFormLayout();
            ApplicationLayoutManager.Instance.SaveFormLayout(layout);
        }

        private string _widgetDefaultViewVersion = "0";
        /// <summary>
        /// Default grid places the three boxes side by side: each spans 28 rows and 12 columns,
        /// starting at columns 0, 12 and 24 of the 50-column container.
        /// </summary>
        private List<WidgetDetails> _defaultView = new List<WidgetDetails>()
        {
            new WidgetDetails() {Name = "widDefaultDOM1", Displayed = true, Row = 0, Col = 0  , RowSpan = 28, ColSpan = 12},
            new WidgetDetails() {Name = "widDefaultDOM2", Displayed = true, Row = 0, Col = 12, RowSpan = 28, ColSpan = 12},
            new WidgetDetails() {Name = "widDefaultDOM3", Displayed = true, Row = 0, Col = 24, RowSpan = 28, ColSpan = 12}        
        };

        /// <summary>
        /// Allows us to change the layout after object creation.
        /// May be the case that is must be set after creation - must sync with something else.
        /// </summary>
        /// <param name="layout"></param>
        public async Task SetFormLayout(FormLayout layout)
        {
            var layoutConfigs = layout.FormLayoutConfigs;

            // Null when no widget layout was stored, which SetWidgetLayout treats as a reset to
            // defaults; SingleOrDefault throws if more than one is present.
            FormLayoutConfig widgetLayout = layoutConfigs.SingleOrDefault(x => x.LayoutConfigType == FormLayoutConfigType.WidgetLayout);
            SetWidgetLayout(widgetLayout);

            var domTraderSettings = layoutConfigs.Where(x => x.LayoutConfigType == FormLayoutConfigType.DOMTraderSettings).ToList();
            foreach (FormLayoutConfig oms in domTraderSettings)
            {
                if (!(oms is DOMTraderSettings domsSetting))
                {
                    continue;
                }

                // Settings are matched to traders by control Name; an entry naming no current
                // trader is skipped, and traders with no entry keep their existing settings.
                ucDOMTraderOuter? target = _domTradersDic.Values.SingleOrDefault(x => x.Name == domsSetting.DOMTraderName);

                if (target == null)
                {
                    continue;
                }

                // Traders are configured one after another, each awaited before the next starts.
                await target.ApplySettings(domsSetting);
            }
        }
        /// <summary>
        /// Keys are the widget boxes, values the trader each box contains; filled once in the
        /// constructor.
        /// </summary>
        private Dictionary<Sandwich.SupportTools.Utilities.ucWidgetBox, ucDOMTraderOuter> _domTradersDic = new Dictionary<Sandwich.SupportTools.Utilities.ucWidgetBox, ucDOMTraderOuter>();

        
        private async Task LoadFormLayoutConfig()
        {
            // Looked up by the form's Name, the same key GetFormLayout stores under.
            FormLayout layout = ApplicationLayoutManager.Instance.GetFormLayout(this.Name);
            await SetFormLayout(layout);
        }

        private void SetWidgetLayout(FormLayoutConfig layoutConfig)
        {
            List<ucWidgetBox> currentWidgets = new List<ucWidgetBox>();
            // A copy of the defaults; entries are removed as stored details match by name, leaving
            // only defaults for boxes the stored config does not mention.
            List<WidgetDetails> workingWidgets = _defaultView.ToList();

            foreach (Control c in widContainer.Controls)
            {
                if (c is ucWidgetBox wb)
                {
                    currentWidgets.Add(wb);
                }
            }

            // Held true while boxes are repositioned; every exit path below clears it again.
            widContainer.RestoringLayout = true;

            if (layoutConfig == null)
            {
                ResetToDefault();
                widContainer.RestoringLayout = false;
                return;
            }

            var loadConfig = layoutConfig as WidgetLayout;

            if (loadConfig == null)
            {
                ResetToDefault();
                widContainer.RestoringLayout = false;
                return;
            }

            // Any version mismatch discards the stored placement; with both at "0" the stored
            // positions are applied.
            if (loadConfig.ConfigVersion != this._widgetDefaultViewVersion)
            {
                ResetToDefault();
                widContainer.RestoringLayout = false;
                return;
            }

            //pull the controls in the side by side - use them to match
            foreach (WidgetDetails detail in loadConfig.Details)
            {
                var cwb = currentWidgets.SingleOrDefault(x => x.Name == detail.Name);
                // The default entry is removed even when no box with that name exists any more, so
                // it is not slotted in again below.
                var wwd = workingWidgets.SingleOrDefault(x => x.Name == detail.Name);

                if (wwd != null)
                {
                    workingWidgets.Remove(wwd);
                }

                if (cwb == null)
                {
                    continue;
                }

                // Hidden boxes are still given their stored position, so showing one later returns
                // it to where it was saved; boxes marked displayed keep their current Displayed
                // value.
                if (!detail.Displayed)
                {
                    cwb.Displayed = false;
                    widContainer.SetControlPosition(cwb, detail.Row, detail.Col, detail.RowSpan, detail.ColSpan);
                    continue;
                }
                else { widContainer.SetControlPosition(cwb, detail.Row, detail.Col, detail.RowSpan, detail.ColSpan); }
            }

            //any default widgets not found - just slot them into position
            foreach (WidgetDetails def in workingWidgets)
            {
                SupportTools.Utilities.ucWidgetBox? target = currentWidgets.SingleOrDefault(x => x.Name == def.Name);
                if (target != null)
                {
                    this.widContainer.SetControlPosition(target, def.Row, def.Col, def.RowSpan, def.ColSpan);
                }
            }

            widContainer.RestoringLayout = false;
        }

        /// <summary>
        /// Moves every box that has a default entry back to its default cell; boxes with no default
        /// entry are left untouched.
        /// </summary>
        private void ResetToDefault()
        {
            //store all the widget names we started with
            var currentWidgetNames = widContainer.GetAllWidgetBoxes();

            widContainer.SuspendLayout();
            widContainer.RestoringLayout = true;

            foreach (Sandwich.SupportTools.Utilities.ucWidgetBox wid in currentWidgetNames)
            {
                //set widget to default

                var details = _defaultView.SingleOrDefault(x => x.Name == wid.Name);

                if (details != null)
                {
                    //edgecase - control removed - but is going to be shown - put back into view before resetting
                    var wasDisplayed = wid.Displayed;
                    // A hidden box is made visible before positioning, so after a reset all three
                    // default boxes show.
                    if (!wasDisplayed)
                    {
                        wid.Displayed = true;
                    }

                    widContainer.SetControlPosition(wid, details.Row, details.Col, details.RowSpan, details.ColSpan);
                }
            }

            widContainer.RestoringLayout = false;
            widContainer.ResumeLayout();
        }
        #endregion

        private async void frmDOMTrader_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Saving here persists grid placement and trader settings each time the form
                // closes.
                SaveFormLayoutConfig();
            }
            catch (Exception exc)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exc, nameof(frmDOMTrader_FormClosing));
                }
                catch (Exception)
                {
                }
            }
        }

        private async void ucdomTraderOuter_FocusChanged(object sender, EventArgs e)
        {
            try
            {
                // A focus change inside a trader repaints its parent box, so the border follows
                // focus into the child control.
                if (!(sender is ucDOMTraderOuter ddt) || !(ddt.Parent is ucWidgetBox wb))
                {
                    return;
                }

                wb.Invalidate();
            }
            catch (Exception exc)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exc, nameof(ucdomTraderOuter_FocusChanged));
                }
                catch (Exception)
                {
                }
            }
        }

        private async void widDefaultDOM_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (!(sender is ucWidgetBox wid))
                {
                    return;
                }


                // Only boxes paired with a trader get the focus border.
                if (!_domTradersDic.TryGetValue(wid, out ucDOMTraderOuter? ddt))
                {
                    return;
                }


                if (ddt.ContainsFocus || wid.ContainsFocus)
                {
                    // Width-1 and Height-1 keep the right and bottom edges inside the box; for a
                    // 360 by 685 box the rectangle spans pixels 0 to 359 and 0 to 684.
                    e.Graphics.DrawRectangle(new Pen(ThemeColors.LBL_ActiveLinkColor), 0, 0, wid.Width - 1, wid.Height - 1);
                }
            }
            catch (Exception exc)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exc, nameof(widDefaultDOM_Paint));
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// False until the Load handler runs; SaveFormLayoutConfig does nothing while it is false.
        /// </summary>
        bool _loaded = false;
    }
}
