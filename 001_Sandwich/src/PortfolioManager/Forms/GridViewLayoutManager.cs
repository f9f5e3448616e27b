/*
 * Remembers which DataGridViews belong to which open form and keeps each grid's layout in
 * UserSettings, keyed by the grid's Name. Add finds the grid's form by walking up its parents. It
 * hooks that form's FormClosing once and applies the saved layout, or the given default. When a
 * form closes, its grids are saved and the form is dropped from the map. SaveAll saves every grid
 * still registered.
 */
using Sandwich.Forms;

namespace Sandwich.PortfolioManager.Forms
{
    public class GridViewLayoutManager
    {
        private static GridViewLayoutManager _instance;
        /// <summary>
        /// The single shared instance is created on first access.
        /// </summary>
        public static GridViewLayoutManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GridViewLayoutManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Each form's list holds each grid at most once, and a form's entry exists only until that
        /// form closes.
        /// </summary>
        private Dictionary<Form, List<DataGridView>> _formGridViews = new Dictionary<Form, List<DataGridView>>();

        public GridViewLayoutManager() { }
        
        public async Task Add(DataGridView dgv, GridViewSettings defaultView = null)
        {
            Form form = null;

            // This walks up the parent chain. For example, a grid in a panel on a form goes grid,
            // then panel, then form, and stops there. A grid not yet placed on a form reaches
            // null, so Add throws.
            for (Control c = dgv; c != null; c = c.Parent)
            {
                if (c is Form)
                {
                    form = (Form)c;
                    break;
                }
            }

            if (form == null)
            {
                throw new Exception("Can't get DataGridView form");
            }

            if (!_formGridViews.ContainsKey(form))
            {
                _formGridViews.Add(form, new List<DataGridView>());
                // The handler is attached only when the form is first seen, so a form with several
                // grids is hooked once.
                form.FormClosing += Form_FormClosing;
            }

            if (!_formGridViews[form].Contains(dgv))
            {
                _formGridViews[form].Add(dgv);

                // Saved settings are applied only the first time a grid is added; adding the same
                // grid again does nothing.
                await LoadUserSettings(dgv, defaultView);
            }
        }
        
        public void SaveAll()
        {
            List<DataGridView> dgvs = new List<DataGridView>();
            foreach(KeyValuePair<Form, List<DataGridView>> kv in _formGridViews)
            {
                dgvs.AddRange(kv.Value);
            }
            SaveUserSettings(dgvs);
        }
        
        private async Task LoadUserSettings(DataGridView dgv, GridViewSettings defaultView = null)
        {
            // SingleOrDefault throws if two saved entries share a name. SaveUserSettings prevents
            // that by removing an old entry before adding a new one.
            GridViewSettings settings = UserSettings.Instance.GridViewSettings
                .SingleOrDefault(x => x.GridViewName == dgv.Name);

            // A saved layout always wins, and the default is used only when none exists.
            if (settings == null && defaultView != null)
            {
                settings = defaultView;
            }

            if (settings != null)
            {
                settings.SetData(dgv);
            }
        }

        private void SaveUserSettings(List<DataGridView> dgvs)
        {
            foreach (var dgv in dgvs)
            {
                // Settings are keyed only by Name, so grids with the same name on different forms
                // overwrite each other's saved layout.
                var settings = UserSettings.Instance.GridViewSettings.SingleOrDefault(x => x.GridViewName == dgv.Name);
                if (settings != null)
                {
                    UserSettings.Instance.GridViewSettings.Remove(settings);
                }
                settings = new GridViewSettings();
                settings.GetData(dgv);
                UserSettings.Instance.GridViewSettings.Add(settings);
            }
            // Settings are written once, after every grid in the batch is updated.
            UserSettings.Instance.Save();
        }

        private async void Form_FormClosing(object? sender, FormClosingEventArgs e)
        {
            try
            {
                Form form = (Form)sender;

                if (_formGridViews.TryGetValue(form, out var dgvs))
                {
                    SaveUserSettings(dgvs);
                    // The form is unhooked and dropped so that the map no longer refers to it. A
                    // new instance of the form registers itself again through Add.
                    form.FormClosing -= Form_FormClosing;
                    _formGridViews.Remove(form);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex);
                }
                catch(Exception xx) { }
            }
        }

    }
}
