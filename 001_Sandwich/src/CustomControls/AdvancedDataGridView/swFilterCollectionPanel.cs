using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    /// <summary>
    /// Panel of a table's filter widgets; FilterChanged is raised whenever one of its widgets
    /// changes its filter.
    /// </summary>
    [Designer(typeof(ContentPanelHostDesigner))]
    public class swFilterCollectionPanel : Panel, IContentPanelHost
    {
        public event EventHandler<FilterWidgetValueChangedEventArgs> FilterChanged;

        private readonly Label lblTitle = new Label { Dock = DockStyle.Top, Height = 26, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
        private readonly ContentPanel pnlContent = new ContentPanel();

        public swFilterCollectionPanel()
        {
            Controls.Add(pnlContent);
            Controls.Add(lblTitle);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ContentPanel ContentsPanel { get => pnlContent; }

        public int HeaderHeight { get => lblTitle.Height; set => lblTitle.Height = value; }

        public string Title { get => lblTitle.Text; set => lblTitle.Text = value; }

        /// <summary>
        /// The filters of every widget inside the panel, at any depth, by the widgets' keys.
        /// </summary>
        public Dictionary<string, FilterBy> GetFilters()
        {
            var filters = new Dictionary<string, FilterBy>();
            foreach (IFilter filter in FindFilters(pnlContent.Controls))
                foreach (var pair in filter.GetFilters())
                    filters[pair.Key] = pair.Value;
            return filters;
        }

        public void SetFilters(Dictionary<string, FilterBy> filters)
        {
            foreach (IFilter filter in FindFilters(pnlContent.Controls))
                filter.SetFilters(filters);
        }

        private static IEnumerable<IFilter> FindFilters(Control.ControlCollection controls)
        {
            foreach (Control ctrl in controls)
            {
                if (ctrl is IFilter filter)
                    yield return filter;
                else
                    foreach (IFilter inner in FindFilters(ctrl.Controls))
                        yield return inner;
            }
        }

        /// <summary>
        /// The designer fills the nested panels after this one, so the widgets are hooked once the
        /// control is created.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            foreach (IFilter filter in FindFilters(pnlContent.Controls))
            {
                filter.FilterChanged -= Filter_FilterChanged;
                filter.FilterChanged += Filter_FilterChanged;
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is IFilter filter)
                filter.FilterChanged += Filter_FilterChanged;
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            if (e.Control is IFilter filter)
                filter.FilterChanged -= Filter_FilterChanged;
            base.OnControlRemoved(e);
        }

        private void Filter_FilterChanged(object sender, FilterWidgetValueChangedEventArgs e) => FilterChanged?.Invoke(sender, e);
    }
}
