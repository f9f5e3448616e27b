/*
 * Links quick-filter widgets placed in this panel to one grid, so that a change in any widget
 * updates the grid's filter list and refreshes it. OnControlAdded lets only IQuickFilterWidget
 * controls be added directly to the panel. AttachToGrid stores the grid and walks the current
 * control tree to subscribe every widget, so it must run after the widgets are in place. Widgets
 * added later are not subscribed by this code. QuickFilter_FilterChanged then merges each event's
 * filters into the grid's Filters and asks the grid to reprocess.
 */
using Sandwich.ServiceProviders;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public class AdvancedQuickFilterPanel : Panel
    {
        private IswDataGridView _customDataGridView;
        public void AttachToGrid(IswDataGridView customDataGridView)
        {
            _customDataGridView = customDataGridView;
            AttacheToFilterChanged(this.Controls);
        }

        /// <summary>
        /// The check applies only to direct children. A rejected control is hidden and removed, and
        /// base.OnControlAdded is skipped for it, so the ControlAdded event is not raised for it.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            if (e.Control is IQuickFilterWidget)
            {
                base.OnControlAdded(e);
                return;
            }
            else
            {
                e.Control.Visible = false;
                MessageBox.Show("Only allowed controls can be added...");
                this.Controls.Remove(e.Control);
            }
        }

        /// <summary>
        /// Recursion reaches widgets nested inside container controls at any depth.
        /// </summary>
        private void AttacheToFilterChanged(Control.ControlCollection controls)
        {
            foreach (Control item in controls)
            {
                IQuickFilterWidget iswdgv = item as IQuickFilterWidget;
                if (iswdgv != null)
                {
                    iswdgv.FilterChanged += QuickFilter_FilterChanged;
                }
                if (item.Controls.Count > 0)
                {
                    AttacheToFilterChanged(item.Controls);
                }
            }
        }

        /// <summary>
        /// Only filters whose Value is a List&lt;object&gt; are considered. An empty list removes a
        /// filter the grid already holds. Any other filter is added if absent, and that includes an
        /// empty one. Contains and Remove depend on FilterBy equality. The grid is reprocessed once
        /// per event, even if nothing changed. Before AttachToGrid the grid field is null, and the
        /// resulting exception is logged.
        /// </summary>
        private async void QuickFilter_FilterChanged(object? sender, QuickFilterWidgetValueChangedEventArgs e)
        {
            try
            {
                foreach (FilterBy filter in e.Filters)
                {
                    if (filter.Value is List<object> list)
                    {
                        if (list.Count == 0 && _customDataGridView.Filters.Contains(filter))
                        {
                            _customDataGridView.Filters.Remove(filter);
                        }
                        else if (!_customDataGridView.Filters.Contains(filter))
                        {
                            _customDataGridView.Filters.Add(filter);
                        }
                    }
                }

                await _customDataGridView.ProcessUpdate(true, true, true);
            }
            catch (Exception ex)
            {
                // Logging failures are swallowed because an exception escaping an async void
                // handler would not be caught by any caller.
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(QuickFilter_FilterChanged));
                }
                catch
                {
                }
            }
        }
    }
}
