/*
 * Runs the file side-menu of the API key manager form: creating, opening, saving as and closing
 * key files, password and machine-lock actions, and the import and export views. The buttons in
 * pnlFileMenu act as tabs. A button's enabled state is stored in its
 * FlatAppearance.MouseOverBackColor: EnableFileButton writes it and IsButtonEnabled reads it.
 * SwitchFileMenuTabsIfEnabled highlights the clicked button and shows the panel mapped to it in
 * _fileMenuPanelsDic. Each handler wraps its work in try/catch and logs failures through
 * WinFormsServiceProvider.Logger; failures of key-file operations are also shown to the user in
 * swMessageBox. After a successful new, open or save-as, SetManageKeys is called.
 */
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.SupportTools.ApiKeys.Controls;
using Sandwich.Theming;
using MITEVEX.Engine.Credentials;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Button = System.Windows.Forms.Button;

namespace Sandwich.SupportTools.ApiKeys.Forms
{
    public partial class frmApiKeyManager : Form
    {
        /// <summary>
        /// Only switches to the Info tab. The enabled check happens inside
        /// SwitchFileMenuTabsIfEnabled.
        /// </summary>
        private async void btnInfo_Click(object sender, EventArgs e)
        {
            try
            {
                // If the handler is wired to a control that is not a Button, the cast gives null
                // and the click does nothing.
                Button btn = sender as Button;
                if (btn == null) return;
                SwitchFileMenuTabsIfEnabled(btn);
            }
            catch (Exception ex)
            {
                // The logger call has its own try because this is an async void method. An
                // exception escaping here would be rethrown on the UI thread's synchronization
                // context instead of being observed.
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "btnInfo_Click");
                }
                catch (Exception exLogger) { }
            }
        }

        /// <summary>
        /// Proposes a default file name that does not clash with an existing file, asks where to
        /// save, and creates an empty key file there through _keyManager.New.
        /// </summary>
        private async void btnNewFile_Click(object sender, EventArgs e)
        {
            try
            {
                using (SaveFileDialog sfd = new SaveFileDialog())
                {
                    // The dialog starts in the folder of the currently loaded key file, or in My
                    // Documents when no file is loaded.
                    string initialDir = "";
                    if (string.IsNullOrEmpty(_keyManager.FilePath))
                    {
                        initialDir = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                    }
                    else
                    {
                        initialDir = Path.GetDirectoryName(_keyManager.FilePath);
                    }

                    var newName = "";
                    // Tries candidate names in order until one is free: i = 1 gives "NewAPI.keys",
                    // i = 2 gives "NewAPI (2).keys", and so on. If none is free, newName is left
                    // at the i = 99 candidate.
                    for (var i = 1; i < 100; i ++)
                    {
                        newName = ("NewAPI" + (i == 1 ? "" : $" ({i})") + ".keys");
                        // The path is built with a literal backslash, the Windows directory
                        // separator, and not with Path.Combine.
                        if (!File.Exists(initialDir + "\\" + newName))
                        {
                            break;
                        }
                    }

                    sfd.Filter = "api key files (*.keys)|*.keys";
                    sfd.InitialDirectory = initialDir;
                    sfd.FileName = newName;
                    // RestoreDirectory makes the dialog put the process's current directory back
                    // after it closes, so browsing does not change relative path resolution
                    // elsewhere.
                    sfd.RestoreDirectory = true;
                    sfd.Title = "New API Keys File";

                    if (sfd.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            // New is awaited before anything else. If it throws, the form stays
                            // open and the message is shown below.
                            await _keyManager.New(sfd.FileName);
                            // In the mode where the form should close once a file is ready,
                            // DialogResult OK tells the caller that a file was created.
                            // SetManageKeys still runs after Close.
                            if (_closeDialogOnNewKeyFileOpen)
                            {
                                DialogResult = DialogResult.OK;
                                Close();
                            }
                            SetManageKeys();
                        }
                        catch (Exception ex)
                        {
                            // Failures of the file operation reach the user here and are not
                            // logged. The outer catch logs only failures from building or showing
                            // the dialog.
                            swMessageBox.Show(ex.Message, "API Key File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "btnNewFile_Click");
                }
                catch (Exception exLogger) { }
            }
        }

        /// <summary>
        /// Switches to the Open tab and fills the recent-files grid from UserSettings, newest write
        /// time first.
        /// </summary>
        private async void btnOpen_Click(object sender, EventArgs e)
        {
            try
            {
                Button btn = sender as Button;
                if (btn == null) return;
                SwitchFileMenuTabsIfEnabled(btn);

                List<string> keyPaths = UserSettings.Instance.RecentApiKeyFilePaths;
                List<Display_RecentFilePaths> recentFilePaths = new List<Display_RecentFilePaths>();
                foreach (string keyPath in keyPaths)
                {
                    // A path whose file no longer exists is dropped from the display only. The
                    // list stored in UserSettings is not changed here.
                    FileInfo fi = new FileInfo(keyPath);
                    if (fi.Exists)
                    {
                        recentFilePaths.Add(new Display_RecentFilePaths
                        {
                            FileName = fi.Name,
                            FilePath = fi.FullName,
                            DateModified = fi.LastWriteTime
                        });
                    }
                }
                // With AutoGenerateColumns off, only the columns defined on the grid appear, each
                // bound through its DataPropertyName.
                dgvOpenRecent.AutoGenerateColumns = false;
                // ToList is required because DataGridView binds to an IList or IListSource, and
                // the lazy OrderByDescending sequence is neither.
                dgvOpenRecent.DataSource = recentFilePaths.OrderByDescending(x => x.DateModified).ToList();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "btnOpen_Click");
                }
                catch (Exception exLogger) { }
            }
        }

        /// <summary>
        /// Saves a copy of the loaded key file under a new name. The proposal is the current name
        /// with " - Copy" added, for example "Trading.keys" becomes "Trading - Copy.keys", in the
        /// same folder.
        /// </summary>
        private async void btnSaveAs_Click(object sender, EventArgs e)
        {
            try
            {
                var btn = sender as Button;
                if (btn == null) return;
                // A button that IsButtonEnabled reports as disabled ignores clicks even though the
                // control itself still raises Click.
                if (!IsButtonEnabled(btn)) return;

                using (SaveFileDialog ofd = new SaveFileDialog())
                {
                    string init = Path.GetDirectoryName(_keyManager.FilePath);
                    var newFileName = Path.GetFileNameWithoutExtension(_keyManager.FilePath) + " - Copy.keys";

                    ofd.Filter = "api key files (*.keys)|*.keys";
                    ofd.InitialDirectory = init;
                    ofd.FileName = newFileName;
                    ofd.RestoreDirectory = true;
                    ofd.Title = "Save API Keys File As";
                    if (ofd.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            // On success SetManageKeys refreshes the view. On failure the inner
                            // catch shows the message and the current file stays loaded as far as
                            // this code is concerned.
                            await _keyManager.SaveKeyFileAs(ofd.FileName);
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
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "btnSaveAs_Click");
                }
                catch (Exception exLogger) { }
            }
        }

        /// <summary>
        /// Closes the loaded file, then passes null to SetFileButtonColours so no file-menu button
        /// stays highlighted.
        /// </summary>
        private async void btnCloseFile_Click(object sender, EventArgs e)
        {
            try
            {
                Button btn = sender as Button;
                if (btn == null) return;
                if (!IsButtonEnabled(btn)) return;
                _keyManager.CloseFile();
                SetFileButtonColours(null);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "btnCloseFile_Click");
                }
                catch (Exception exLogger) { }

            }
        }

        /// <summary>
        /// Chooses the password dialog mode from the current state: Set when the file has no
        /// password, Edit when it has one. The dialog result is not checked here.
        /// </summary>
        private async void btnFilePassword_Click(object sender, EventArgs e)
        {
            try
            {
                Button btn = sender as Button;
                if (btn == null) return;
                if (!IsButtonEnabled(btn)) return;

                if (!_keyManager.PasswordProtected)
                {
                    using (frmFilePassword fFP = new frmFilePassword(PasswordFormType.Set))
                    {
                        fFP.ShowDialog();
                    }
                }
                else
                {
                    using (frmFilePassword fFP = new frmFilePassword(PasswordFormType.Edit))
                    {
                        fFP.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "btnFilePassword_Click");
                }
                catch (Exception exLogger) { }
            }
        }

        /// <summary>
        /// Opens the password dialog in Remove mode.
        /// </summary>
        private async void btnRemovePassword_Click(object sender, EventArgs e)
        {
            try
            {
                var btn = sender as Button;
                if (btn == null) return;
                if (!IsButtonEnabled(btn)) return;
                if (IsButtonEnabled((Button)sender))
                {
                    using (frmFilePassword fFP = new frmFilePassword(PasswordFormType.Remove))
                    {
                        fFP.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "btnRemovePassword_Click");
                }
                catch (Exception exLogger) { }
            }
        }

        /// <summary>
        /// Toggles the machine lock by passing the opposite of the current MachineLocked value.
        /// </summary>
        private async void btnLockToPC_Click(object sender, EventArgs e)
        {
            try
            {
                Button btn = sender as Button;
                if (btn == null) return;
                if (!IsButtonEnabled(btn)) return;
                await _keyManager.SetMachineLock(!_keyManager.MachineLocked);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "btnLockToPC_Click");
                }
                catch (Exception exLogger) { }
            }
        }
        
        /// <summary>
        /// Only switches to the Import tab. Choosing and reading the file is done in
        /// btnImportBrowse_Click.
        /// </summary>
        private async void btnFileMenuImport_Click(object sender, EventArgs e)
        {
            try
            {
                Button btn = sender as Button;
                if (btn == null) return;
                SwitchFileMenuTabsIfEnabled(btn);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "btnFileMenuImport_Click");
                }
                catch (Exception exLogger) { }
            }
        }

        /// <summary>
        /// Switches to the Export tab, resets the format choice to JSON, and binds the keys
        /// currently loaded in _keyManager to the export grid.
        /// </summary>
        private async void btnFileMenuExport_Click(object sender, EventArgs e)
        {
            try
            {
                Button btn = sender as Button;
                if (btn == null) return;
                if (!IsButtonEnabled(btn)) return;

                SwitchFileMenuTabsIfEnabled(btn);
                
                rbtnJson.Checked = true;

                // GetKeys is read each time the tab opens, so the grid shows keys added since the
                // last visit.
                List<ApiKey> keys = _keyManager.GetKeys();

                dgvExport.AutoGenerateColumns = false;
                dgvExport.DataSource = keys;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "btnFileMenuExport_Click");
                }
                catch (Exception exLogger) { }
            }
        }

        /// <summary>
        /// Leaves the file menu and returns to the key table, using the same toggle that opens the
        /// menu.
        /// </summary>
        private async void btnBack_Click(object sender, EventArgs e)
        {
            try
            {
                Button btn = sender as Button;
                if (btn == null) return;
                if (!IsButtonEnabled(btn)) return;
                OpenCloseFileMenu();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "btnBack_Click");
                }
                catch (Exception exLogger) { }
            }
        }

        /// <summary>
        /// Draws a separator line across the vertical middle of the panel, inset 5 pixels at each
        /// end. For a 200 by 10 panel the line runs from (5,5) to (195,5).
        /// </summary>
        private async void pnlSep_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Panel pnl = sender as Panel;
                if (pnl == null) return;
                Graphics g = e.Graphics;
                Rectangle rec = new Rectangle(0, 0, pnl.Width, pnl.Height);
                g.DrawLine(new Pen(ThemeColors.FTR_SeparatorLineColor), new Point(rec.Left + 5, rec.Height / 2), new Point(rec.Left + rec.Width - 5, rec.Height / 2));
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "pnlSep_Paint");
                }
                catch (Exception exLogger) { }
            }
        }

        /// <summary>
        /// Applies theme colours to every Button in pnlFileMenu. Setting MouseOverBackColor here
        /// also makes every button read as enabled to IsButtonEnabled until EnableFileButton runs
        /// again.
        /// </summary>
        private void ThemeFileMenu()
        {
            pnlFileMenu.BackColor = ThemeColors.HP_BackColor;
            foreach (Control ctrl in pnlFileMenu.Controls)
            {
                Button btn = ctrl as Button;
                if (btn == null) continue;
                btn.ForeColor = ThemeColors.HP_ForeColor;
                btn.BackColor = ThemeColors.Empty;
                btn.FlatAppearance.MouseOverBackColor = ThemeColors.ShiftColor(ThemeColors.HP_BackColor, -20);
                btn.FlatAppearance.MouseDownBackColor = ThemeColors.ShiftColor(ThemeColors.HP_BackColor, -20);
            }
        }

        /// <summary>
        /// Ignores disabled buttons. It highlights the button first, then shows its panel.
        /// </summary>
        private void SwitchFileMenuTabsIfEnabled(Button btn)
        {
            if (!IsButtonEnabled(btn)) return;
            SetFileButtonColours(btn);
            DisplayCorrectPanel(btn);
        }

        /// <summary>
        /// Hides every mapped panel first so only one is visible. If the button has no entry in
        /// _fileMenuPanelsDic, all panels stay hidden.
        /// </summary>
        private void DisplayCorrectPanel(Button btn)
        {
            foreach (var pnl in _fileMenuPanelsDic.Values)
            {
                pnl.Visible = false;
            }
            if (!_fileMenuPanelsDic.TryGetValue(btn, out var panel)) return;
            panel.Visible = true;
            panel.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Toggles between the file menu and the key table, using pnlFile.Visible as the current
        /// state. Dock and BringToFront are set together with visibility so the visible view fills
        /// the area and sits on top.
        /// </summary>
        private void OpenCloseFileMenu()
        {
            if (pnlFile.Visible)
            {
                btnManageFile.ForeColor = Color.Black;
                btnManageFile.BackColor = Color.Empty;
                pnlFile.Visible = false;
                pnlFile.Dock = DockStyle.None;
                SetTabColor(btnManageKeys);

                ucApiKeyTable1.Visible = true;
                ucApiKeyTable1.Dock = DockStyle.Fill;
                ucApiKeyTable1.BringToFront();
            }
            else
            {
                // Opening the menu always lands on the Info tab, whichever tab was active before.
                SetTabColor(btnManageFile);

                ucApiKeyTable1.Visible = false;
                ucApiKeyTable1.Dock = DockStyle.None;

                pnlFile.Visible = true;
                pnlFile.Dock = DockStyle.Fill;
                pnlFile.BringToFront();
                DisplayCorrectPanel(btnInfo);
                SetFileButtonColours(btnInfo);
            }
        }

        /// <summary>
        /// Resets every file-menu button to a transparent background, then lightens the selected
        /// one by shifting the theme back colour by 30. Passing null leaves all buttons
        /// unhighlighted.
        /// </summary>
        private void SetFileButtonColours(Button selectedButton)
        {
            foreach (var ctrl in pnlFileMenu.Controls)
            {
                var btn = ctrl as Button;
                if (btn == null) continue;
                btn.BackColor = Color.Transparent;
            }
            if (selectedButton != null)
            {
                selectedButton.BackColor = ThemeColors.ShiftColor(ThemeColors.HP_BackColor, 30);
            }
        }

        /// <summary>
        /// Marks a button enabled or disabled only through its look. A disabled button gets a
        /// transparent hover and press colour, and IsButtonEnabled uses that colour as the flag.
        /// The control's Enabled property is not touched.
        /// </summary>
        private void EnableFileButton(Button btn, bool enable)
        {
            if (enable)
            {
                btn.FlatAppearance.MouseOverBackColor = ThemeColors.ShiftColor(ThemeColors.HP_BackColor, 40);
                btn.FlatAppearance.MouseDownBackColor = ThemeColors.ShiftColor(ThemeColors.HP_BackColor, 20);
                btn.ForeColor = ThemeColors.HP_ForeColor;
            }
            else
            {
                btn.FlatAppearance.MouseOverBackColor = Color.Transparent;
                btn.FlatAppearance.MouseDownBackColor = Color.Transparent;
                btn.ForeColor = ThemeColors.DisabledGray;
            }
        }

        /// <summary>
        /// Returns false only when MouseOverBackColor equals Color.Transparent. Any other colour,
        /// including Color.Empty, counts as enabled. System.Drawing Color equality also compares
        /// the colour's name, so an ARGB-identical colour made another way would not match.
        /// </summary>
        private bool IsButtonEnabled(Button btn)
        {
            if (btn.FlatAppearance.MouseOverBackColor == Color.Transparent)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Unlike btnFilePassword_Click, this link goes straight to Remove when a password exists,
        /// and it has no enabled check.
        /// </summary>
        private async void llblPassword_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                if (!_keyManager.PasswordProtected)
                {
                    using (frmFilePassword fFP = new frmFilePassword(PasswordFormType.Set))
                    {
                        fFP.ShowDialog();
                    }
                }

                else
                {
                    using (frmFilePassword fFP = new frmFilePassword(PasswordFormType.Remove))
                    {
                        fFP.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "llblPassword_LinkClicked");
                }
                catch (Exception exLogger) { }
            }
        }

        /// <summary>
        /// Toggles the machine lock like btnLockToPC_Click, but without the enabled check.
        /// </summary>
        private async void llblLockToPC_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                await _keyManager.SetMachineLock(!_keyManager.MachineLocked);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "llblLockToPC_LinkClicked");
                }
                catch (Exception exLogger) { }
            }

        }

        /// <summary>
        /// Opens the double-clicked recent file. Unlike btnOpenSelectedFile_Click, it does not
        /// close the form when _closeDialogOnNewKeyFileOpen is set.
        /// </summary>
        private async void dgvOpenRecent_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // The row's DataBoundItem is the Display_RecentFilePaths entry bound in
                // btnOpen_Click.
                var rfp = (Display_RecentFilePaths)((DataGridView)sender).Rows[e.RowIndex].DataBoundItem;
                try
                {
                    await _keyManager.OpenKeyFile(rfp.FilePath);
                    // The encryption version check runs only after the file has opened. Its
                    // failure is reported through the same message box as an open failure.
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
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "dgvOpenRecent_CellContentDoubleClick");
                }
                catch (Exception exLogger) { }

            }
        }

        /// <summary>
        /// Lets the user pick any file to open, not only .keys, and starts in the loaded file's
        /// folder or in My Documents.
        /// </summary>
        private async void btnOpenBrowse_Click(object sender, EventArgs e)
        {
            try
            {
                using (OpenFileDialog ofd = new OpenFileDialog())
                {
                    ofd.Filter = "api key files (*.keys)|*.keys|txt files (*.txt)|*.txt|all files (*.*)|*.*";

                    if (string.IsNullOrEmpty(_keyManager.FilePath))
                    {
                        ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                    }
                    else
                    {
                        ofd.InitialDirectory = Path.GetDirectoryName(_keyManager.FilePath);
                    }

                    ofd.RestoreDirectory = true;
                    ofd.Multiselect = false;
                    ofd.Title = "Please select an API Keys File";

                    if (ofd.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            await _keyManager.OpenKeyFile(ofd.FileName);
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
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "btnOpenBrowse_Click");
                }
                catch (Exception exLogger) { }
            }
        }

        /// <summary>
        /// Opens the first selected row of the recent-files grid. With no row selected,
        /// SelectedRows[0] throws outside the inner try, so the outer catch logs it and no message
        /// box is shown.
        /// </summary>
        private async void btnOpenSelectedFile_Click(object sender, EventArgs e)
        {

            try
            {
                var rfp = (Display_RecentFilePaths)dgvOpenRecent.SelectedRows[0].DataBoundItem;
                try
                {
                    await _keyManager.OpenKeyFile(rfp.FilePath);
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
                    swMessageBox.Show(ex.Message, "API Key File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "btnOpenSelectedFile_Click");
                }
                catch (Exception exLogger) { }
            }
        }

        /// <summary>
        /// Imports keys from a chosen file for review. The file is read with no password first,
        /// then the user is asked for one until reading succeeds or they cancel. The result is
        /// shown in dgvImport with each key marked by whether it already exists.
        /// </summary>
        private async void btnImportBrowse_Click(object sender, EventArgs e)
        {
            try
            {
                string filePath = null;
                using (OpenFileDialog ofd = new OpenFileDialog())
                {
                    ofd.Filter = "api key files (*.keys)|*.keys|json files (*.json)|*.json|txt files (*.txt)|*.txt|All files (*.*)|*.*";

                    if (!string.IsNullOrEmpty(_keyManager.FilePath))
                    {
                        ofd.InitialDirectory = Path.GetDirectoryName(_keyManager.FilePath);
                    }
                    else
                    {
                        ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                    }

                    ofd.RestoreDirectory = true;
                    ofd.Multiselect = false;
                    ofd.Title = "Import API Keys File";
                    if (ofd.ShowDialog() == DialogResult.OK)
                    {
                        filePath = ofd.FileName;
                    }
                }
                // filePath stays null when the dialog is cancelled, and nothing further happens.
                if (filePath == null) return;

                try
                {
                    var fi = new FileInfo(filePath);
                    lblImportFileName.Text = "Importing keys from " + fi.Name;

                    List<ApiKey> keys = null;
                    string password = "";
                    // The loop repeats until GetKeysForImport returns a list. Any SWException is
                    // treated as needing a password, so a wrong password simply prompts again. An
                    // empty entry is sent as null, the same as the first attempt.
                    while (keys == null)
                    {
                        try
                        {
                            if (string.IsNullOrEmpty(password))
                            {
                                keys = await _keyManager.GetKeysForImport(filePath, null);
                            }
                            else
                            {
                                keys = await _keyManager.GetKeysForImport(filePath, password);
                            }
                        }
                        catch (SWException)
                        {
                            using (frmTextFeedback ftf = new frmTextFeedback("Import API Keys", "Password", true))
                            {
                                if (ftf.ShowDialog() == DialogResult.OK)
                                {
                                    password = ftf.TextFeedback;
                                }
                                else
                                {
                                    // Cancelling the prompt throws OperationCanceledException,
                                    // which the catch below turns into a silent return with no
                                    // message.
                                    throw new OperationCanceledException();
                                }
                            }
                        }
                    }
                    List<Display_ImportKey> importKeys = new List<Display_ImportKey>();
                    keys.ForEach(x =>
                    {
                        importKeys.Add(new Display_ImportKey(x));
                    });

                    List<ApiKey> loadedKeys = _keyManager.GetKeys();
                    importKeys.ForEach(x =>
                    {
                        // Exist is true when a key with the same UniqueId is already loaded. For
                        // example, a file holding ids A and B, checked against a loaded set
                        // holding B, marks only B.
                        x.Exist = loadedKeys.Exists(k => k.UniqueId == x.Key.UniqueId);
                    });

                    // A BindingList is used so btnImportSelected_Click can refresh single rows
                    // with ResetItem after importing.
                    var boundKeys = new BindingList<Display_ImportKey>();
                    importKeys.ForEach(x =>
                    {
                        boundKeys.Add(x);
                    });

                    dgvImport.AutoGenerateColumns = false;
                    dgvImport.DataSource = boundKeys;

                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    swMessageBox.Show(ex.Message, "Import API Keys", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "btnImportBrowse_Click");
                }
                catch (Exception exLogger) { }
            }

        }

        /// <summary>
        /// Shows a green check mark in the column whose header text is "Exist" and blank text
        /// otherwise. The column is matched by HeaderText, so renaming the header stops this
        /// formatting.
        /// </summary>
        private async void dgvImport_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // Header cells report RowIndex -1 and have no bound item.
                if (e.RowIndex < 0) return;
                string colHeader = dgvImport.Columns[e.ColumnIndex].HeaderText;
                Display_ImportKey key = (Display_ImportKey)dgvImport.Rows[e.RowIndex].DataBoundItem;
                if (colHeader == "Exist")
                {
                    e.Value = key.Exist ? "✔" : "";
                    e.CellStyle.ForeColor = Color.Green;
                    e.CellStyle.SelectionForeColor = Color.Green;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "dgvImport_CellFormatting");
                }
                catch (Exception exLogger) { }
            }
        }

        /// <summary>
        /// Custom-paints the "Exchange" column with the exchange image followed by its name. When
        /// GetExchangeImage returns null, Handled stays false and the grid paints the cell
        /// normally.
        /// </summary>
        private async void dgvImport_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1) return;
                DataGridView dgv = (DataGridView)sender;
                Display_ImportKey key = (Display_ImportKey)dgv.Rows[e.RowIndex].DataBoundItem;
                string colHeader = dgv.Columns[e.ColumnIndex].HeaderText;
                // Draws the image vertically centred with a 2-pixel left inset, then the text
                // after it with another 2-pixel gap, also centred. For a 24-pixel cell and a
                // 16-pixel image the image top sits 4 pixels below the cell top.
                Action<Image, string> imageTextAction = (image, text) =>
                {
                    int xOffset = 2;
                    Point pos = new Point(e.CellBounds.X, 0);
                    pos.Y = e.CellBounds.Y + (e.CellBounds.Height - image.Height) / 2;
                    pos.X += xOffset;
                    e.Graphics.DrawImage(image, pos);
                    pos.X += image.Width;

                    Font f = e.CellStyle.Font;
                    Size tSize = TextRenderer.MeasureText(text, f);
                    // The text colour comes from the grid's default style, switching to the
                    // selection colour when the cell is selected, so it follows the grid rather
                    // than any per-cell style.
                    SolidBrush brushText = new SolidBrush((e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected ? dgv.DefaultCellStyle.SelectionForeColor : dgv.DefaultCellStyle.ForeColor);

                    pos.Y = e.CellBounds.Y + (e.CellBounds.Height - tSize.Height) / 2;
                    pos.X += xOffset;
                    TextRenderer.DrawText(e.Graphics, text, f, pos, brushText.Color);
                };

                if (colHeader == "Exchange")
                {
                    Image img = null;
                    string desc = null;

                    img = Theming.ImageUtils.GetExchangeImage(key.ExchangeName);
                    desc = key.ExchangeName;

                    if (img != null)
                    {
                        // PaintBackground with true draws the selection highlight when the cell is
                        // selected. Handled then stops the grid from drawing its own content over
                        // the image and text.
                        e.PaintBackground(e.ClipBounds, true);
                        imageTextAction(img, desc);
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "dgvImport_CellPainting");
                }
                catch (Exception exLogger) { }
            }
        }

        /// <summary>
        /// Adds each selected import row's key to the loaded file. Any row whose key is then found
        /// by UniqueId is marked Exist, and its row is refreshed.
        /// </summary>
        private async void btnImportSelected_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (DataGridViewRow row in dgvImport.SelectedRows)
                {

                    ApiKey key = ((Display_ImportKey)row.DataBoundItem).Key;

                    // The first failing AddKey stops the loop. Keys already added stay added, and
                    // the remaining selected rows are skipped.
                    await _keyManager.AddKey(key);
                    if (_keyManager.GetKeys().Exists(x => x.UniqueId == key.UniqueId))
                    {
                        ((Display_ImportKey)row.DataBoundItem).Exist = true;
                        var boundKeys = dgvImport.DataSource as BindingList<Display_ImportKey>;
                        // ResetItem raises a change for that row, so the grid reformats it and the
                        // check mark appears without rebinding.
                        boundKeys?.ResetItem(row.Index);
                    }

                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "btnImportSelected_Click");

                    // The user message sits inside the logger's try, so if logging throws, the
                    // message is not shown.
                    swMessageBox.Show("Failed to add new key. Check logs for more details");
                }
                catch (Exception exLogger) { }
            }
        }
    }
}
