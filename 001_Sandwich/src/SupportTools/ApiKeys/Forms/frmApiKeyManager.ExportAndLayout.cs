/*
 * Manages the export and layout side of the API key manager form. The user picks an encrypted keys
 * file or a JSON file, and the rows selected in the export grid go to the key manager under a save
 * dialog. The API key table's column layout is restored on load and saved on close through the
 * application layout manager. The _loaded and _themeChangedBeforeLoad flags link SetFormLayout and
 * GetFormLayout: they decide whether display settings are reset and whether a fresh layout is
 * built. Each event handler logs its failure and ignores any error thrown by the logger itself.
 */
using Newtonsoft.Json;
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms;
using Sandwich.ServiceProviders;
using Sandwich.SupportTools.ApiKeys.Controls;
using MITEVEX.Engine.Credentials;

namespace Sandwich.SupportTools.ApiKeys.Forms
{
    public partial class frmApiKeyManager : Form
    {
        /// <summary>
        /// The password panel is enabled only while the keys option is checked, and the caption and
        /// button text follow the chosen format.
        /// </summary>
        private async void rbtnKeys_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (rbtnKeys.Checked)
                {
                    pnlExportPassword.Enabled = true;
                    lblFileType.Text = "Create an Encrypted Keys File";
                    btnExport.Text = "Export Selected (.keys)";
                }
                else
                {
                    pnlExportPassword.Enabled = false;
                    lblFileType.Text = "Create a JSON File";
                    btnExport.Text = "Export Selected (.json)";
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // Logging has its own try so that a failing logger does not throw out of the
                    // async void handler.
                    await WinFormsServiceProvider.Logger.Error(ex, "rbtnKeys_CheckedChanged");
                }
                catch (Exception)
                {
                    //do nothing...
                }
            }
        }

        private async void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                // Each selected row's DataBoundItem is cast to ApiKey, so the grid must be bound
                // to ApiKey objects. An empty selection still goes on to the dialog with an empty
                // list.
                List<ApiKey> apiKeys = new List<ApiKey>();
                foreach (DataGridViewRow row in dgvExport.SelectedRows)
                {
                    apiKeys.Add((ApiKey)row.DataBoundItem);
                }
                using (SaveFileDialog fileDialog = new SaveFileDialog())
                {
                    // The default folder and base name come from the key manager's current file
                    // path. For example, a file named mykeys.keys gives the base name mykeys, and
                    // the chosen extension is then appended.
                    string dir = Path.GetDirectoryName(_keyManager.FilePath);
                    string fileName = Path.GetFileNameWithoutExtension(_keyManager.FilePath);

                    // Empty boxes become null, so two empty boxes compare equal and null is what
                    // reaches ExportKeys when no password is typed.
                    string password = (!string.IsNullOrEmpty(txtExportPwd.Text)) ? txtExportPwd.Text : null;
                    string password2 = (!string.IsNullOrEmpty(txtExportPwd2.Text)) ? txtExportPwd2.Text : null;
                    if (rbtnJson.Checked)
                    {
                        fileName = fileName + ".json";
                        fileDialog.Filter = "json files (*.json)|*.json";
                    }
                    if (rbtnKeys.Checked)
                    {
                        fileName = fileName + ".keys";
                        fileDialog.Filter = "api key files (*.keys)|*.keys";
                        // This match check runs only for the keys format and returns before the
                        // dialog opens. Both boxes empty gives null == null, which passes.
                        if (password != password2)
                        {
                            swMessageBox.Show("Paswords do not match. Please try again.", "API Key File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }

                    fileDialog.InitialDirectory = dir;
                    fileDialog.FileName = fileName;
                    fileDialog.RestoreDirectory = true;
                    fileDialog.Title = "Export API Keys";

                    if (fileDialog.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            // The password is passed whichever format is chosen, and
                            // rbtnJson.Checked tells ExportKeys which format to write. Export
                            // errors are shown to the user rather than logged.
                            _keyManager.ExportKeys(apiKeys, fileDialog.FileName, rbtnJson.Checked, password);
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
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "btnExport_Click");
                }
                catch (Exception)
                {
                    //do nothing...
                }
            }
        }

        private async void frmApiKeyManager_Load(object sender, EventArgs e)
        {
            try
            {
                // The flag is set before the layout is applied, so from this point GetFormLayout
                // builds from the live table instead of returning the stored layout.
                _loaded = true;
                await SetFormLayout(ApplicationLayoutManager.Instance.GetFormLayout(this.Name));

                ucApiKeyTable1.Focus();
                ucApiKeyTable1.FocusOnTable();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "frmApiKeyManager_Load");
                }
                catch (Exception)
                {
                    //do nothing...
                }
            }
        }

        /// <summary>
        /// Only DataGridViewSettings entries whose DataGridName equals the table's Name are
        /// applied; other entries are skipped. Display settings are reset to defaults unless the
        /// theme changed before load, and that flag is cleared after each matching entry. The catch
        /// here has no inner guard, so a logger failure reaches the caller.
        /// </summary>
        public async Task SetFormLayout(FormLayout layout)
        {
            try
            {
                List<FormLayoutConfig> configs = layout.FormLayoutConfigs;
                foreach (var config in configs)
                {
                    if (config.LayoutConfigType == FormLayoutConfigType.DataGridViewSettings)
                    {
                        if (config is DataGridViewSettings dgvSettings) 
                        {
                            if (dgvSettings.DataGridName == ucApiKeyTable1.Name)
                            {
                                await ucApiKeyTable1.DataGrid.UpdateDisplayColumnsFrom(dgvSettings.DisplayColumns);
                                if (!_themeChangedBeforeLoad)
                                {
                                    await ucApiKeyTable1.DataGrid.SetDisplaySettings(new GridDisplaySettings());
                                }
                                _themeChangedBeforeLoad = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex, "SetFormLayout");
            }
        }
        /// <summary>
        /// The layout is saved on every close, whether or not anything changed.
        /// </summary>
        private async void frmAPIKeyManager_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                FormLayout layout = GetFormLayout();
                ApplicationLayoutManager.Instance.SaveFormLayout(layout);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "frmAPIKeyManager_FormClosing");
                }
                catch (Exception)
                {
                    //do nothing...
                }
            }
        }
        public FormLayout GetFormLayout()
        {
            //just returned stored layout if frm has not loaded because nothing could have been changed
            if (!_loaded && !_themeChangedBeforeLoad)
            {
                // Before load, with no theme change, the stored layout is returned unchanged.
                return ApplicationLayoutManager.Instance.GetFormLayout(this.Name);
            }
            // The rebuilt layout holds only the API key table's entry, with its current columns
            // and default display settings.
            FormLayout layout = new FormLayout()
            {
                FormName = this.Name,
                FormLayoutConfigs = new List<FormLayoutConfig>()
            };

            //save ApiKeyTable grid layout
            layout.FormLayoutConfigs.Add(new DataGridViewSettings()
            {
                DataGridName = ucApiKeyTable1.Name,
                DisplayColumns = ucApiKeyTable1.DisplayColumns.ToList(),
                DisplaySettings = new GridDisplaySettings()
            });
            return layout;
        }

        /// <summary>
        /// Every key from the key file manager is marked valid and updated one at a time, then the
        /// key file is saved once after the loop.
        /// </summary>
        private async void button1_Click(object sender, EventArgs e)
        {
            try
            {
                List<ApiKey> keys = WinFormsServiceProvider.KeyFileManager.GetKeys();
                foreach (ApiKey key in keys)
                {
                    key.Valid = true;
                    await WinFormsServiceProvider.KeyFileManager.UpdateKey(key);
                }
                await WinFormsServiceProvider.KeyFileManager.SaveKeyFile();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "button1_Click");
                }
                catch (Exception)
                {
                    //do nothing
                }
            }
        }

        private async void llblNoKeysYet_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Opens frmApiKey modally, and the using block disposes it when the dialog closes.
                using (frmApiKey key = new frmApiKey(null, false))
                {
                    key.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "llblNoKeysYet_LinkClicked");
                }
                catch (Exception)
                {
                    //do nothing
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit dispose and only if it
            // exists.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
