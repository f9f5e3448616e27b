/*
 * Hosts quick-filter widgets and forwards their filter changes to an attached grid. AttachToGrid
 * stores the grid, then walks the control tree and subscribes to FilterChanged on every nested
 * IQuickFilterWidget. The handler then syncs list-valued filters into the grid's Filters and asks
 * the grid to reprocess. Only widgets can stay in the panel directly. Widgets added after
 * AttachToGrid are not subscribed until it runs again.
 */
using MITEVEX.Engine.Logging;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public class AdvancedQuickFilterPanel : Panel
    {
        #region Private fields

        IswDataGridView? _customDataGridView;

        #endregion Private fields

        #region Public Methods

        public void AttachToGrid(IswDataGridView customDataGridView)
        {
            _customDataGridView = customDataGridView;
            AttacheToFilterChanged(Controls);
        }

        #endregion Public Methods

        #region Protected Methods

        protected override void OnControlAdded(ControlEventArgs e)
        {
            if (e.Control is IQuickFilterWidget quickFilterWidget)
            {
                base.OnControlAdded(e);
            }
            else
            {
                // The control is already in the collection when this runs, so it is hidden and
                // removed again, and base handling (which raises ControlAdded) is skipped for it.
                e.Control.Visible = false;
                MessageBox.Show("Only allowed controls can be added...");
                Controls.Remove(e.Control);
            }
        }

        #endregion Protected Methods

        #region Private Methodss related to filters

        /// <summary>
        /// The walk is depth-first, so widgets nested inside child containers are wired too, not
        /// just direct children.
        /// </summary>
        private void AttacheToFilterChanged(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                if (control is IQuickFilterWidget quickFilterWidget)
                {
                    quickFilterWidget.FilterChanged += QuickFilter_FilterChanged;
                }
                if (control.Controls!.Count > 0)
                {
                    AttacheToFilterChanged(control.Controls);
                }
            }
        }

        private void QuickFilter_FilterChanged(object sender, QuickFilterWidgetValueChangedEventArgs e)
        {
            try
            {
                foreach (FilterBy filterBy in e.Filters)
                {
                    // Only filters whose value is a List<object> are synced; others are skipped,
                    // but the grid is still reprocessed below.
                    if (filterBy.Value is List<object> objList)
                    {
                        // An empty list removes a filter the grid holds; otherwise the filter is
                        // added only when absent, so Filters never holds it twice.
                        if (objList.Count == 0 && _customDataGridView!.Filters.Contains(filterBy))
                        {
                            _customDataGridView!.Filters.Remove(filterBy);
                        }
                        else if (!_customDataGridView!.Filters.Contains(filterBy))
                        {
                            _customDataGridView!.Filters.Add(filterBy);
                        }
                    }
                }
                _customDataGridView!.ProcessUpdate(true, true, true);
            }
            catch (Exception ex)
            {
                // Errors from the grid update are logged, not propagated to the widget raising the
                // event.
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(QuickFilter_FilterChanged));
            }
        }
        #endregion Private Methodss related to filters
    }

    public class QuickFilterWidgetValueChangedEventArgs : EventArgs
    {
        public QuickFilterWidgetValueChangedEventArgs(List<FilterBy> filters)
        {
            Filters = filters;
        }
        public List<FilterBy> Filters { get; }
    }
}
