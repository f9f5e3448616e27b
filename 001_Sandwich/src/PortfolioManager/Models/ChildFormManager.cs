/*
 * Keeps one open window per string id, so asking again for the same id reuses that form instead of
 * creating a second one. Forms are built by reflection from a type and constructor arguments, then
 * re-centred on the screen under the mouse cursor each time they are shown. An entry leaves the
 * registry only when its form closes and the form reports, through IChildForm.FormID, the id it
 * was registered under. The single instance is built eagerly by the static constructor.
 */
using Sandwich.ServiceProviders;
using MITEVEX.Core.Utilities;

namespace Sandwich.PortfolioManager.Models
{
    public class ChildFormManager
    {
        // Singleton pattern
        private static readonly ChildFormManager _instance;

        // Private constructor
        private ChildFormManager() { }

        // Static constructor
        static ChildFormManager()
        {
            _instance = new ChildFormManager();
        }

        // Public static property to access the instance
        public static ChildFormManager Instance => _instance;

        /// <summary>
        /// Open forms keyed by id; a Guid id is stored as its ToString() text, so the Guid and
        /// string overloads share entries.
        /// </summary>
        private Dictionary<string, Form> _childForms = new Dictionary<string, Form>();

        public void ShowChildForm(Guid guid, Type type, params object[] parameters)
        {
            this.ShowChildForm(guid.ToString(), type, parameters);
        }
        public void ShowChildForm(string id, Type type, params object[] parameters)
        {
            // Reuse the registered form if present; otherwise construct it with parameters matched
            // to one of the type's constructors and register it before showing.
            if (!_childForms.TryGetValue(id, out Form frm))
            {
                frm = (Form)Activator.CreateInstance(type, parameters);
                _childForms.Add(id, frm);

                frm.StartPosition = FormStartPosition.CenterParent;
                frm.FormClosed += Frm_FormClosed;
            }

            // Forms that are not IChildForm get registered but are not shown here.
            if (!(frm is IChildForm))
            {
                return;
            }

            // A minimized or maximized window is restored first so that the size and location set
            // below take effect.
            if (frm.WindowState == FormWindowState.Minimized || frm.WindowState == FormWindowState.Maximized)
            {
                frm.WindowState = FormWindowState.Normal;
            }

            // Get the screen where the cursor is located
            var screen = Screen.FromPoint(Cursor.Position);
            int screenWidth = screen.Bounds.Width;
            int screenHeight = screen.Bounds.Height;

            // Calculate the new location to open the form in the middle
            int x = screen.Bounds.X + (screenWidth - frm.Width) / 2;
            int y = screen.Bounds.Y + (screenHeight - frm.Height) / 2;

            frm.Location = new Point(x, y);

            frm.Show();
            frm.BringToFront();
        }

        // Check if a form with a specific ID is already open
        public bool HasChildForm(Guid id)
        {
            return HasChildForm(id.ToString());
        }

        public bool HasChildForm(string id)
        {
            return _childForms.ContainsKey(id);
        }

        // Close a specific form by ID
        public void CloseChildForm(Guid id)
        {
            CloseChildForm(id.ToString());
        }

        public void CloseChildForm(string id)
        {
            if (_childForms.TryGetValue(id, out Form frm))
            {
                // Closing raises FormClosed, and Frm_FormClosed then drops the entry.
                frm.Close();
            }
        }

        /// <summary>
        /// Removes the closed form by its FormID; any error is logged, and a failure of the logger
        /// itself is swallowed, since an async void handler has no caller to report to.
        /// </summary>
        private async void Frm_FormClosed(object? sender, FormClosedEventArgs e)
        {
            try
            {
                if (!(sender is IChildForm childForm))
                {
                    return;
                }

                _childForms.Remove(childForm.FormID);
            }
            catch (Exception childException)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(childException);
                }
                catch (Exception)
                {
                    // pass
                }
            }
        }
    }
}
