/*
 * Keeps application layouts in the user settings' template list, where the entry named by
 * _workingLayoutName is the working layout that forms read their layouts from and save them to.
 * The first read of Instance creates the singleton. If the list is empty it adds a default working
 * entry, and then it selects the working entry by name. Other templates are named copies.
 * SaveTemplate stores them, and LoadApplicationLayoutTemplate copies one into the working layout
 * and raises OnSelectedApplicationLayoutChanged so listeners can reapply it. Most changing methods
 * call UserSettings.Instance.Save() right away.
 */
using Newtonsoft.Json;
using MITEVEX.Engine.Exchanges;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sandwich.Forms
{
    public class ApplicationLayoutManager
    {
        /// <summary>
        /// This name is reserved for the working entry. GetAvailableLayoutNames hides it, and
        /// SaveTemplate and DeleteTemplate match it ignoring case.
        /// </summary>
        private const string _workingLayoutName = "WorkingLayout";

        /// <summary>
        /// Read through to the user settings on every access. Methods here add to and remove from
        /// the returned list and then call UserSettings.Instance.Save().
        /// </summary>
        private List<ApplicationLayout> _availableLayoutTemplates { get { return UserSettings.Instance.AvailableApplicationLayoutTemplates; } }
        /// <summary>
        /// The list entry that SaveFormLayout writes into. SaveTemplate swaps it for the new object
        /// when that entry is overwritten.
        /// </summary>
        private ApplicationLayout _workingApplicationLayout;

        /// <summary>
        /// When false, SaveFormLayout returns without recording or saving anything.
        /// </summary>
        [JsonIgnore]
        public bool SaveLayout = true;

        private static ApplicationLayoutManager _instance;

        public static ApplicationLayoutManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ApplicationLayoutManager();

                    // An empty list gets a working entry here, so the Single below has one match
                    // to find.
                    if (_instance._availableLayoutTemplates.Count == 0)
                    {
                        _instance.CreateDefaultApplicationLayout();
                    }

                    // Single throws if no entry, or more than one entry, has the working name, for
                    // example a list that holds only user templates.
                    _instance._workingApplicationLayout = _instance._availableLayoutTemplates.Single(x => x.Name == _workingLayoutName);
                }
                return _instance;
            }
        }

        public event EventHandler OnSelectedApplicationLayoutChanged;

        /// <summary>
        /// Goes through _instance rather than this. That works because the Instance getter assigns
        /// _instance before it calls this method.
        /// </summary>
        private void CreateDefaultApplicationLayout()
        {
            var defaultAppLayout = new ApplicationLayout
            {
                ID = Guid.NewGuid(),
                Name = _workingLayoutName
            };

            // A blank or missing startup dock config leaves PanelDockConfig null.
            if (!string.IsNullOrWhiteSpace(UserSettings.Instance.PanelDockStartupConfig))
            {
                defaultAppLayout.PanelDockConfig = UserSettings.Instance.PanelDockStartupConfig;
            }

            _instance._availableLayoutTemplates.Add(defaultAppLayout);
            _instance._workingApplicationLayout = defaultAppLayout;
        }

        public ApplicationLayout WorkingApplicationLayout => _workingApplicationLayout;

        /// <summary>
        /// Empties the working entry's form layouts and dock config but keeps its name and ID. It
        /// finds the entry by exact name, and does nothing when no entry has that name.
        /// </summary>
        public void RestoreApplicationLayoutDefaults()
        {
            var current = _availableLayoutTemplates.SingleOrDefault(x => x.Name == _workingLayoutName);

            if (current != null)
            {
                current.FormLayouts = new List<FormLayout>();
                current.PanelDockConfig = "";
                UserSettings.Instance.Save();

                OnSelectedApplicationLayoutChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Returns false, changing and saving nothing, when no template has exactly this name. The
        /// match is case-sensitive, unlike SaveTemplate. If two templates share the name,
        /// SingleOrDefault throws.
        /// </summary>
        public bool LoadApplicationLayoutTemplate(string templateName)
        {
            var templateLayout = _availableLayoutTemplates.SingleOrDefault(x => x.Name == templateName);

            if (templateLayout == null)
                return false;

            // Copies the template's content into the working layout rather than swapping objects,
            // so the working layout keeps its name and ID. FormLayouts is a copy of the template's
            // list, so later SaveFormLayout calls leave the template as it was saved.
            this._workingApplicationLayout.PanelDockConfig = templateLayout.PanelDockConfig;
            this._workingApplicationLayout.FormLayouts = new List<FormLayout>(templateLayout.FormLayouts);

            // Records which template was loaded, by ID, before saving the settings.
            UserSettings.Instance.LastLoadedApplicationLayoutTemplateId = templateLayout.ID;
            UserSettings.Instance.Save();

            OnSelectedApplicationLayoutChanged?.Invoke(this, new EventArgs());
            
            return true;
        }

        /// <summary>
        /// The result is lazy, so it reflects the list when it is enumerated, not when this is
        /// called.
        /// </summary>
        public IEnumerable<string> GetAvailableLayoutNames()
        {
            return _availableLayoutTemplates.Where(x => x.Name != _workingLayoutName).Select(x => x.Name);
        }

        /// <summary>
        /// Replaces any layout with the same FormName, so the working layout keeps at most one
        /// layout per form. The new layout goes to the end of the list.
        /// </summary>
        public void SaveFormLayout(FormLayout layout)
        {
            if (!SaveLayout)
                return;
            var current = _workingApplicationLayout.FormLayouts.SingleOrDefault(x => x.FormName == layout.FormName);

            if (current != null)
            {
                _workingApplicationLayout.FormLayouts.Remove(current);
            }
            _workingApplicationLayout.FormLayouts.Add(layout);
            UserSettings.Instance.Save();
        }

        /// <summary>
        /// Never returns null. When the form has no saved layout, or there is no working layout or
        /// list, it returns a fresh layout with an empty config list that is not stored anywhere.
        /// </summary>
        public FormLayout GetFormLayout(string formName)
        {
            var conf = _workingApplicationLayout?.FormLayouts?.SingleOrDefault(x => x.FormName == formName);
            if (conf == null)
            {
                conf = new FormLayout()
                {
                    FormName = formName,
                    FormLayoutConfigs = new List<FormLayoutConfig>()
                };
            }
            return conf;
        }

        /// <summary>
        /// Goes through SaveTemplate's overwrite path. The passed object takes the working entry's
        /// name and ID and replaces that entry.
        /// </summary>
        public void SaveWorkingLayout(ApplicationLayout appLayout)
        {
            SaveTemplate(_workingLayoutName, appLayout);
        }

        /// <summary>
        /// Names match ignoring case. For example, saving "Scalping" over an existing "scalping"
        /// keeps "scalping" and its ID, drops the old object and appends appLayout. The argument is
        /// changed and stored as it is, not copied.
        /// </summary>
        public void SaveTemplate(string templateName, ApplicationLayout appLayout)
        {
            var alreadyExisting = _availableLayoutTemplates.SingleOrDefault(x => x.Name.ToLower() == templateName.ToLower());

            if (alreadyExisting != null)
            {
                // If it already exists then use its id, overwriting the existing
                appLayout.Name = alreadyExisting.Name;
                appLayout.ID = alreadyExisting.ID;
                _availableLayoutTemplates.Remove(alreadyExisting);
                // Saving over the working layout makes the new object the working layout, so
                // later SaveFormLayout calls land in the stored one.
                if (alreadyExisting == _workingApplicationLayout)
                    _workingApplicationLayout = appLayout;
            }
            else
            {
                appLayout.Name = templateName;
                appLayout.ID = Guid.NewGuid();
            }
            _availableLayoutTemplates.Add(appLayout);
            UserSettings.Instance.Save();
        }

        public void DeleteTemplate(string templateName)
        {
            _availableLayoutTemplates.RemoveAll(x => x.Name.ToLower() == templateName.ToLower());
            UserSettings.Instance.Save();
        }
    }
}
