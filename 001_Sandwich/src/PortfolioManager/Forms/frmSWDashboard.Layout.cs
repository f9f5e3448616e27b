/*
 * Restores a saved dashboard layout: grid settings go to the custom table, advanced column
 * templates go to the two EE tables, then each widget box in the container is positioned from the
 * saved widget layout or from the default view. Defaults are consumed as widgets are placed, so
 * any widget the saved layout leaves out still gets its default position and visibility. The
 * container's RestoringLayout flag stays true for the whole placement and is cleared on success
 * and on error.
 */
using Sandwich.SupportTools.Utilities;
using Newtonsoft.Json;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using WeifenLuo.WinFormsUI.Docking;

namespace Sandwich.PortfolioManager.Forms;

public partial class frmSWDashboard : DockContent, IFormLayout, Sandwich.Theming.IIconProvider
{
    /// <summary>
    /// Exceptions are logged and not rethrown, so callers always see the task complete normally.
    /// </summary>
    public async Task SetFormLayout(FormLayout layout)
    {
        try
        {
            List<FormLayoutConfig> configs = layout.FormLayoutConfigs;
            List<ucWidgetBox> widgets = new();
            // A working copy of the defaults; entries are removed as the saved layout places them,
            // leaving only the widgets still needing default placement.
            List<WidgetDetails> defaults = _defaultView.ToList();
            foreach (var ctrlwid in widContainer.Controls)
                if (ctrlwid is ucWidgetBox wid)
                    widgets.Add(wid);

            // Set before any SetControlPosition call and cleared in both the success and catch
            // paths.
            widContainer.RestoringLayout = true;

            // If several WidgetLayout configs are present, the last one wins.
            WidgetLayout widLayout = null;
            foreach (FormLayoutConfig config in configs)
            {
                if (config.LayoutConfigType == FormLayoutConfigType.DataGridViewSettings)
                {
                    var dsett = config as DataGridViewSettings;
                    if (dsett != null)
                    {
                        await ucEECustomTable.SetDataGridViewSettings(dsett, _themeChangedBeforeLoad);
                    }
                }
                else if (config.LayoutConfigType == FormLayoutConfigType.WidgetLayout)
                {
                    var wlayout = config as WidgetLayout;
                    if (wlayout is not null)
                    {
                        widLayout = wlayout;
                    }
                }
            }

            // New advanced template
            List<AdvancedGridViewTemplate> templates = JsonConvert.DeserializeObject<List<AdvancedGridViewTemplate>>(AdvancedGridViewTemplate.Json);
            // A template is applied only when exactly one entry matches; zero or duplicate matches
            // skip it, so the Single call below cannot throw.
            if (templates is not null && templates.Count(x => x.DataGridName == ucEEByClassificationTable.Name && x.TemplateName == $"Dash_EE_Classification") == 1)
            {
                var temp = templates.Single(x => x.DataGridName == ucEEByClassificationTable.Name && x.TemplateName == $"Dash_EE_Classification");
                await ucEEByClassificationTable.Table.DataGrid.UpdateDisplayColumnsFrom(temp.DisplayColumns);
            }
            if (templates is not null && templates.Count(x => x.DataGridName == ucEEByExchangeTable.Name && x.TemplateName == $"Dash_EE_Exchange") == 1)
            {
                var temp = templates.Single(x => x.DataGridName == ucEEByExchangeTable.Name && x.TemplateName == $"Dash_EE_Exchange");
                await ucEEByExchangeTable.Table.DataGrid.UpdateDisplayColumnsFrom(temp.DisplayColumns);
            }


            bool resetDefaultWidgets;
            if (widLayout is not null)
            {
                resetDefaultWidgets = false;
                // The saved layout is trusted only if it names exactly the default widgets. For
                // example, six defaults and a saved list of five, or six with one unknown name,
                // both fall back to the default view.
                if (widLayout.Details.Count == _defaultView.Count)
                {
                    foreach (WidgetDetails layoutDetail in widLayout.Details)
                        if (!_defaultView.Exists(x => x.Name == layoutDetail.Name))
                            resetDefaultWidgets = true;
                }
                else
                    resetDefaultWidgets = true;


                foreach (WidgetDetails detail in (resetDefaultWidgets ? _defaultView : widLayout.Details))
                {
                    // SingleOrDefault throws if two widgets share a name, which lands in the catch
                    // block.
                    ucWidgetBox widget = widgets.SingleOrDefault(x => x.Name == detail.Name);

                    WidgetDetails def = defaults.SingleOrDefault(x => x.Name == detail.Name);
                    if (def is not null)
                        defaults.Remove(def);

                    // Hidden widgets get Displayed set to false; shown ones are only repositioned
                    // and keep their current Displayed value.
                    if (!detail.Displayed)
                    {
                        if (widget is not null)
                        {
                            widget.Displayed = false;
                            widContainer.SetControlPosition(widget,
                                detail.Row,
                                detail.Col,
                                detail.RowSpan,
                                detail.ColSpan);
                        }
                    }
                    else
                    {
                        if (widget is not null)
                        {
                            widContainer.SetControlPosition(widget,
                                detail.Row,
                                detail.Col,
                                detail.RowSpan,
                                detail.ColSpan);
                        }
                    }
                }
            }

            // With no saved widget layout, nothing was removed, so every default is applied here,
            // including its Displayed value.
            foreach (WidgetDetails def in defaults)
            {
                ucWidgetBox widget = widgets.SingleOrDefault(x => x.Name == def.Name);
                if (widget is not null)
                {
                    widget.Displayed = def.Displayed;
                    widContainer.SetControlPosition(widget,
                        def.Row,
                        def.Col,
                        def.RowSpan,
                        def.ColSpan);
                }
            }

            widContainer.RestoringLayout = false;
            // Cleared only after a successful restore, so a failed load passes the flag on to the
            // next grid-settings call.
            _themeChangedBeforeLoad = false;
        }
        catch (Exception ex)
        {
            // Reset here too so a failed restore never leaves the container stuck in restoring
            // mode.
            widContainer.RestoringLayout = false;
            await WinFormsServiceProvider.Logger.Error(ex, "SetFormLayout");
        }
    }

    #region WidgetLayoutsManagement

    private void lblUPnl_User_ForeColorChanged(object sender, EventArgs e)
    {

    }

    #endregion


    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        // components is created only when the form has designer components, hence the null check.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
