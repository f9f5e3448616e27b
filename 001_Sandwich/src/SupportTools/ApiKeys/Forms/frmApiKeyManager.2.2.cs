/*
 * Partial form logic for managing API key files. Nested wrapper types adapt ApiKey and recent-file
 * data for grid binding. Open, Save As and browse handlers call _keyManager and then SetManageKeys
 * to refresh the form. Other handlers toggle the machine lock, import selected keys and restore
 * the key table's column layout. Failures are either shown in a message box or logged through
 * Loggers.
 */
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Sandwich.CustomControls;
using Sandwich.Forms;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;

namespace Sandwich.SupportTools.ApiKeys.Forms
{
    public partial class frmApiKeyManager : Form
    {

		/// <summary>
		/// Row type for the dgvOpenRecent grid; both open handlers cast DataBoundItem back to it to
		/// read FilePath.
		/// </summary>
		public class Display_RecentFilePaths
		{
			public string FileName { get; set; }
			public string FilePath { get; set; }
			public DateTime DateModified { get; set; }
			/// <summary>
			/// Joins name and path with a space and CRLF so a cell can show them on two lines, e.g.
			/// "Private.keys" and "Docs" give "Private.keys \r\nDocs".
			/// </summary>
			public string Combined => FileName + " \r\n" + FilePath;
		}

		/// <summary>
		/// Row type for dgvImport. Exchange and site are exposed as strings through ToString, and
		/// reading them with a null Key throws. Selected starts true, and Exist is set by
		/// btnImportSelected_Click once the manager holds the key.
		/// </summary>
		public class Display_ImportKey
        {
            public Display_ImportKey(ApiKey key) => Key = key;

            public ApiKey Key { get; set; }
			public string ExchangeName => Key.ExchangeName.ToString();
			public string Site => Key.Site.ToString();
			public string AccountName => Key.AccountName;
			public bool Exist { get; set; } = false;
			public bool Selected { get; set; } = true;
        }

        /// <summary>
        /// Bindable copy of an ApiKey that raises PropertyChanged for each changed property. It can
        /// also serve as a group header holding child entries.
        /// </summary>
        public class Display_ApiKeyDetail : ApiKey, INotifyPropertyChanged
        {
            /// <summary>
            /// Reflected once per type from ApiKey itself, so members declared only here, such as
            /// GroupIsCollapsed, are never copied by Update; non-public instance properties are
            /// included.
            /// </summary>
            private static PropertyInfo[] properties = typeof(ApiKey)
                .GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

            public bool GroupIsCollapsed { get; set; } = true;

            public Display_ApiKeyDetail(ApiKey key)
            {
                // A null key leaves every property at its default.
                if (key != null) Update(key);
            }

            public event PropertyChangedEventHandler? PropertyChanged;

            /// <summary>
            /// Matches by Id rather than by reference, so a fresh copy of the same key still
            /// counts.
            /// </summary>
            public bool Contains(ApiKey key) => Id == key.Id;

            public override string ToString() => $"{ExchangeName} - {Site} - {AccountName}";

            public void Update(ApiKey key)
            {
                foreach (PropertyInfo prop in properties)
                {
                    if (!prop.CanWrite) continue;
                    object? value = prop.GetValue(key);
                    object? thisvalue = prop.GetValue(this);
                    // Tests both directions so that null-to-value and value-to-null both count as
                    // changes, e.g. AccountName null here and "A" in key sets it and raises an
                    // event; equal values raise nothing.
                    if ((value != null && !value.Equals(thisvalue)) || (thisvalue != null && !thisvalue.Equals(value)))
                    {
                        prop.SetValue(this, value);
                        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop.Name));
                        // Also notifies GroupsList when Groups or Tags change, so bindings on
                        // GroupsList refresh.
                        if (prop.Name == nameof(Groups) || prop.Name == nameof(Tags))
                            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(GroupsList)));
                    }
                }
            }

            // Group/Subkeys

            public bool IsGroup { get; set; }
            public string GroupName { get; set; }

            /// <summary>
            /// Child entries when this instance is a group header.
            /// </summary>
            private List<Display_ApiKeyDetail> _group = new List<Display_ApiKeyDetail>();

            public bool CollapseGlyphHover { get; set; }

            public void AddKey(Display_ApiKeyDetail key)
            {
                _group.Add(key);
            }
            /// <summary>
            /// Removes the key only if the list contains it.
            /// </summary>
            public void RemoveBal(Display_ApiKeyDetail key)
            {
                if (_group.Contains(key))
                    _group.Remove(key);
            }

            /// <summary>
            /// Returns a new list, so callers cannot change the group through it.
            /// </summary>
            public List<Display_ApiKeyDetail> GetGroupedKeys() => _group.ToList();
        }

        /// <summary>
        /// With no selected row, SelectedRows[0] throws into the outer catch and is only logged.
        /// Open or check failures instead reach the inner catch and are shown to the user. When
        /// _closeDialogOnNewKeyFileOpen is set, the dialog closes with OK, and SetManageKeys still
        /// runs after Close.
        /// </summary>
        public async void btnOpenSelectedFile_Click(object sender, EventArgs e)
        {
            try
            {
                Display_RecentFilePaths item = (Display_RecentFilePaths)dgvOpenRecent.SelectedRows[0].DataBoundItem;
                try
                {
                    _keyManager.Open(item.FilePath);
                    await _keyManager.CheckEncryptionVersionAndLogWarning();
                    if (_closeDialogOnNewKeyFileOpen)
                    {
                        DialogResult = DialogResult.OK;
                        Close();
                    }
                    SetManageKeys();
                }
                catch (Exception ex)
                {
                    swMessageBox.Show(ex.Message, "API Key File");
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "btnOpenSelectedFile_Click");
            }
        }

        /// <summary>
        /// Same open path as the button, but it never closes the dialog. A header click (RowIndex
        /// -1) fails on Rows and is only logged.
        /// </summary>
        public async void dgvOpenRecent_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                Display_RecentFilePaths item = (Display_RecentFilePaths)((DataGridView)sender).Rows[e.RowIndex].DataBoundItem;
                try
                {
                    _keyManager.Open(item.FilePath);
                    await _keyManager.CheckEncryptionVersionAndLogWarning();
                    SetManageKeys();
                }
                catch (Exception ex)
                {
                    swMessageBox.Show(ex.Message, "API Key File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "dgvOpenRecent_CellContentDoubleClick");
            }
        }

        public async void btnSaveAs_Click(object? sender, EventArgs e)
        {
            try
            {
                // The enabled check applies only when a Button raised the event; other senders,
                // including null, skip it.
                if (sender is Button btn && !IsButtonEnabled(btn)) return;
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                        // Defaults to the open file's folder and a copied name, e.g.
                        // "Private.keys" gives "Private - Copy.keys". With no file open it uses
                        // GetDefaultSaveDir and "Private.keys".
                        string? defaultSaveDir = !string.IsNullOrEmpty(_keyManager.FilePath) ? System.IO.Path.GetDirectoryName(_keyManager.FilePath) : GetDefaultSaveDir();
                        string defaultFileName = !string.IsNullOrEmpty(_keyManager.FilePath) ? System.IO.Path.GetFileNameWithoutExtension(_keyManager.FilePath) + " - Copy.keys" : "Private.keys";
                        dialog.Filter = "api key files (*.keys)|*.keys";
                        dialog.InitialDirectory = defaultSaveDir;
                        dialog.FileName = defaultFileName;

                    // Restores the process's current directory after the dialog closes.
                    dialog.RestoreDirectory = true;
                    dialog.Title = "Save API Keys File As";


                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            // Only a confirmed dialog saves; the form is refreshed afterwards so
                            // it reflects the new file path.
                            await _keyManager.SaveAs(dialog.FileName);
                            SetManageKeys();
                        }
                        catch (Exception ex)
                        {
                            swMessageBox.Show(ex.Message, "API Key File");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "btnSaveAs_Click");
            }
        }

        public async void btnOpenBrowse_Click(object? sender, EventArgs e)
        {
            try
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    // Unlike Save As, opening accepts .txt or any file as well as .keys.
                    dialog.Filter = "api key files (*.keys)|*.keys|txt files (*.txt)|*.txt|all files (*.*)|*.*";

                    // Starts in Documents when no key file is open yet.
                    if (string.IsNullOrEmpty(_keyManager.FilePath))
                        dialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
                    else
                        dialog.InitialDirectory = System.IO.Path.GetDirectoryName(_keyManager.FilePath);

                    dialog.RestoreDirectory = true;
                    dialog.Multiselect = false;
                    dialog.Title = "Please select an API Keys File";

                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            _keyManager.Open(dialog.FileName);
                            await _keyManager.CheckEncryptionVersionAndLogWarning();
                            SetManageKeys();
                        }
                        catch (Exception ex)
                        {
							swMessageBox.Show(ex.Message, "API Key File", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "btnOpenBrowse_Click");
            }
        }

        public async void btnLockToPC_Click(object? sender, EventArgs e)
        {
            try
            {
                if (sender is Button btn && !IsButtonEnabled(btn)) return;
                // Toggles by inverting the manager's current state instead of reading the button.
                await _keyManager.SetMachineLock(!_keyManager.MachineLocked);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "btnLockToPC_Click");
            }
        }

        /// <summary>
        /// Marks every key valid one by one through the KeyFileManager singleton rather than
        /// _keyManager, then saves once after the loop.
        /// </summary>
        public async void button1_Click(object? sender, EventArgs e)
        {
            try
            {
                foreach (ApiKey key in KeyFileManager.Instance.GetKeys())
                {
                    key.Valid = true;
                    await KeyFileManager.Instance.UpdateKey(key);
                }
                await KeyFileManager.Instance.Save();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "button1_Click");
            }
        }

        /// <summary>
        /// When true, SetFormLayout skips resetting display settings once and then clears the flag.
        /// </summary>
        private bool _themeChangedBeforeLoad = false;

        /// <summary>
        /// Only DataGridViewSettings configs named after ucApiKeyTable1 apply. Column visibility is
        /// restored first, then display settings reset to defaults unless the flag says to skip.
        /// Any exception is logged, and later configs are not applied.
        /// </summary>
        public async Task SetFormLayout(FormLayout layout)
        {
            try
            {
                foreach (FormLayoutConfig config in layout.FormLayoutConfigs)
                {
                    if (config.LayoutConfigType == FormLayoutConfigType.DataGridViewSettings)
                    {
                        if (config is DataGridViewSettings gridSetting && gridSetting.DataGridName == ucApiKeyTable1.Name)
                        {
                            await ucApiKeyTable1.DataGrid.UpdateDisplayColumnsFrom(gridSetting.DisplayColumns);
                            if (!_themeChangedBeforeLoad)
                            {
                                await ucApiKeyTable1.DataGrid.SetDisplaySettings(new CustomControls.AdvancedDataGridView.GridDisplaySettings());
                            }
                            _themeChangedBeforeLoad = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "SetFormLayout");
            }
        }
        /// <summary>
        /// Adds each selected key and then re-checks the manager by Id. Exist is marked only when
        /// the key is actually present, and ResetItem redraws that row, using the grid row index as
        /// the binding-list index.
        /// </summary>
        public async void btnImportSelected_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (DataGridViewRow selectedRow in dgvImport.SelectedRows)
                {
                    Display_ImportKey keyBinding = (Display_ImportKey)selectedRow.DataBoundItem;
                    ApiKey key = keyBinding.Key;
                    await _keyManager.AddKey(key);

                    if (this._keyManager.GetKeys().Exists(x => x.Id == key.Id))
                    {
                        keyBinding.Exist = true;
                        (dgvImport.DataSource as BindingList<Display_ImportKey>)?.ResetItem(selectedRow.Index);
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "btnImportSelected_Click");
            }
        }

        /// <summary>
        /// Checkbox variant of the lock toggle with no enabled check, so every change inverts the
        /// manager's state.
        /// </summary>
        public async void btnLockToPC_CheckedChanged(object? sender, EventArgs e)
        {
            try
            {
                await _keyManager.SetMachineLock(!_keyManager.MachineLocked);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "btnLockToPC_CheckedChanged");
            }
        }
    }
}
