/*
 * Runs the key file manager dialog, built on the shared KeyFileManager singleton. The constructor
 * maps file menu buttons to panels, subscribes to the manager's file changed event and applies
 * theme colours. Once the form is shown, and again whenever that event fires, UpdateControls reads
 * the manager's state. It then picks between the no file view, the password prompt, an error or
 * empty message, and the enabled key table. Tab buttons switch between the key table and the file
 * menu pane. Info labels, button captions and enabled states are recomputed from the current file
 * on each update.
 */
using MITEVEX.Engine.Credentials;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.SupportTools.ApiKeys.Controls;
using Sandwich.Theming;
using MITEVEX.Engine.Logging;

namespace Sandwich.SupportTools.ApiKeys.Forms
{
    public partial class frmApiKeyManager : Form
    {
        
        /// <summary>
        /// Shared singleton, so the open file, its validation state and its change events are the
        /// same ones other parts of the program see.
        /// </summary>
        private KeyFileManager _keyManager = KeyFileManager.Instance;
        public List<ApiKey> SelectedKeys { get; private set; }
        /// <summary>
        /// Maps each file menu button to the panel it reveals. SetThemeColors recolours every panel
        /// in it, so it must be filled before theming runs.
        /// </summary>
        private Dictionary<Button, Panel> _fileMenuPanelsDic = new Dictionary<Button, Panel>();
        /// <summary>
        /// Set to true once the Shown event has fired.
        /// </summary>
        private bool _loaded = false;
        /// <summary>
        /// When set, Shown applies the theme colours again after layout.
        /// </summary>
        private bool _themeChangedBeforeLoad = false;
        /// <summary>
        /// Filled by AddLabelsToListsAndSetColors so that every plain text label gets the same
        /// theme colour.
        /// </summary>
        private List<Label> _plainTextlabels = new List<Label>();
        private Button _btnNoKeyFile = new Button(); //Button doesn't really exist, but we'll add it to _fileMenuPanelsDic to show the no key file message panel
        /// <summary>
        /// Passed in through the constructor and stored here.
        /// </summary>
        private bool _closeDialogOnNewKeyFileOpen = false;

        /// <summary>
        /// Designer created controls and containers; the ones that matter for behaviour are used by
        /// the methods below.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private StatusStrip ssNumKeys;
        private ToolStripStatusLabel statNumKeys;
        private Button btnHiddenClose;
        private ToolStripStatusLabel statSelectedKeys;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private Panel pnlKeyManagerMessage;
        private Panel pnlPassword;
        private Panel pnlFileError;
        private Label label7;
        private Label label5;
        private Label label6;
        private Panel pnlFileEmpty;
        private Label label2;
        private Panel pnlTabSelection;
        private Button btnManageKeys;
        private Button btnManageFile;
        private Panel pnlFileMenu;
        private Button btnFileMenuImport;
        private Button btnLockToPC;
        private Button btnFilePassword;
        private Button btnSaveAs;
        private Button btnOpen;
        private Button btnNew;
        private Button btnFileMenuExport;
        private Button btnBack;
        private Panel panel3;
        private Panel panel6;
        private Panel panel2;
        private Panel pnlFile;
        private Panel pnlInfo;
        private Label label13;
        private Label label12;
        private Label label11;
        private Label label10;
        private Label label9;
        private Label label8;
        private Label label17;
        private Label label18;
        private Label label19;
        private Label label15;
        private Label label16;
        private Label label14;
        private Label lblCreated;
        private Label lblLastModified;
        private Label lblLockedToPC;
        private Label lblPasswordProtected;
        private Label lblFileLocation;
        private Label lblTotalKeys;
        private Label lblSize;
        private Label lblFileName;
        private Label lblEncrypted;
        private Label label21;
        private Button btnRemovePassword;
        private Panel pnlRelatedDates;
        private Panel panel11;
        private Panel pnlSecurity;
        private Panel panel10;
        private Panel pnlProperties;
        private Panel panel9;
        private Panel panel16;
        private Button btnInfo;
        private Panel pnlExport;
        private Panel panel12;
        private Panel pnlExportPassword;
        private Label label20;
        private Label label22;
        private Label label23;
        private TextBox txtExportPwd2;
        private TextBox txtExportPwd;
        private Panel panel14;
        private Panel pnlSepExport;
        private Label label24;
        private DataGridView dgvExport;
        private RadioButton rbtnKeys;
        private RadioButton rbtnJson;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private Panel pnlImport;
        private DataGridView dgvImport;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private DataGridViewTextBoxColumn Column2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private Panel panel18;
        private Button btnImportBrowse;
        private Panel pnlSepImport;
        private Label lblImportTitle;
        private Panel pnlOpen;
        private Panel panel8;
        private Panel panel13;
        private Panel pnlSepOpen;
        private Label label27;
        private DataGridView dgvOpenRecent;
        private Panel panel1;
        private DataGridViewTextBoxColumn FileName;
        private DataGridViewTextBoxColumn DateModified;
        private Panel panel22;
        private Panel panel21;
        private Panel panel24;
        private Panel panel23;
        private Panel pnlNoKeyFile;
        private Label label28;
        private PictureBox picNoKeyFile;
        private Label label29;
        private Button btnCloseFile;
        private ToolTip ttipPasswordInfo;
        private ToolTip ttipLockToPCInfo;
        private PictureBox picInfoLockToPC;
        private PictureBox picInfoPassword;
        private Button btnOpenBrowse;
        private Panel panel26;
        private Panel panel27;
        private swLinkLabel llblLockToPC;
        private swLinkLabel llblPassword;
        private swLabel ucCustomLabel1;
        private swButton btnOpenSelectedFile;
        private swLabel lblImportFileName;
        private swButton btnImportSelected;
        private swButton btnExport;
        private swLabel lblFileType;
        private swLabel lblTitle;
        private ucApiKeyTable ucApiKeyTable1;
        private Label label25;
        private Panel pnlKeys;
        private swLinkLabel llblNoKeysYet;
        private swTextBox txtPassword;
        private swButton btnPassword;

        /// <summary>
        /// The default false keeps closeDialogOnNewKeyFileOpen off for callers that pass nothing.
        /// </summary>
        public frmApiKeyManager(bool closeDialogOnNewKeyFileOpen = false)
        {
            InitializeComponent();
            // Sends the hidden close button behind the other controls so it is not seen, while it
            // still exists for its click handler.
            btnHiddenClose.SendToBack();
            ucApiKeyTable1.Focus();
            _closeDialogOnNewKeyFileOpen = closeDialogOnNewKeyFileOpen;

            // Starts on the key table tab, with its tab colours set.
            SetManageKeys();
            // The singleton raises this event when the open file changes, and the handler rebuilds
            // the whole view.
            _keyManager.OnKeyFileChanged += keyManager_OnFileDetailsChanged;
            _fileMenuPanelsDic.Add(btnFileMenuExport, pnlExport);
            _fileMenuPanelsDic.Add(btnFileMenuImport, pnlImport);
            _fileMenuPanelsDic.Add(btnInfo, pnlInfo);
            _fileMenuPanelsDic.Add(btnOpen, pnlOpen);
            // The placeholder button gives the no key file panel an entry in the dictionary, so it
            // can be shown the same way as the real menu panels.
            _fileMenuPanelsDic.Add(_btnNoKeyFile, pnlNoKeyFile);
            ttipPasswordInfo.SetToolTip(picInfoPassword, "Please note that support will not be able to recover lost passwords");
            ttipLockToPCInfo.SetToolTip(picInfoLockToPC, "Locking an API key file to PC means that it will not be accessible on any other PC");

            // Runs last because it recolours the panels just added to the dictionary.
            SetThemeColors();
        }

        /// <summary>
        /// Recolouring only happens when this method runs, so labels added to the form later are
        /// not covered.
        /// </summary>
        private void AddLabelsToListsAndSetColors()
        {
            _plainTextlabels.Add(label8);
            _plainTextlabels.Add(label9);
            _plainTextlabels.Add(label12);
            _plainTextlabels.Add(label10);
            _plainTextlabels.Add(label11);
            _plainTextlabels.Add(label13);
            _plainTextlabels.Add(lblFileName);
            _plainTextlabels.Add(lblSize);
            _plainTextlabels.Add(lblTotalKeys);
            _plainTextlabels.Add(lblFileLocation);
            _plainTextlabels.Add(label19);
            _plainTextlabels.Add(label21);
            _plainTextlabels.Add(label17);
            _plainTextlabels.Add(label18);
            _plainTextlabels.Add(lblEncrypted);
            _plainTextlabels.Add(lblPasswordProtected);
            _plainTextlabels.Add(lblLockedToPC);
            _plainTextlabels.Add(label14);
            _plainTextlabels.Add(label15);
            _plainTextlabels.Add(label16);
            _plainTextlabels.Add(lblLastModified);
            _plainTextlabels.Add(lblCreated);
            _plainTextlabels.Add(label27);
            _plainTextlabels.Add(lblImportTitle);
            _plainTextlabels.Add(label24);
            _plainTextlabels.Add(label20);
            _plainTextlabels.Add(label23);
            _plainTextlabels.Add(label22);
            _plainTextlabels.Add(label29);
            _plainTextlabels.Add(label28);
            _plainTextlabels.Add(label25);
            _plainTextlabels.Add(label7);

            // Every label added above gets the plain text theme colour.
            foreach (Label l in _plainTextlabels)
                l.ForeColor = ThemeColors.LBL_PlainText;
        }

        /// <summary>
        /// Applies the current theme to the form, tab strip, grids, icons, labels and file menu
        /// panels. It is called from the constructor and, if the flag is set, once more from Shown.
        /// </summary>
        private void SetThemeColors()
        {
            this.BackColor = ThemeColors.FRM_BackColor;
            pnlTabSelection.BackColor = ThemeColors.TS_BackColor_APIManager;
            ThemeFileMenu();

            // The three grids get the same scheme and a single line border just below.
            ThemeDGV.ApplyColorSchemeToDGV(dgvOpenRecent, false);
            ThemeDGV.ApplyColorSchemeToDGV(dgvExport, false);
            ThemeDGV.ApplyColorSchemeToDGV(dgvImport, false);

            ThemeIcons.SetColours(this.Controls, false);

            dgvOpenRecent.BorderStyle = BorderStyle.FixedSingle;
            dgvExport.BorderStyle = BorderStyle.FixedSingle;
            dgvImport.BorderStyle = BorderStyle.FixedSingle;

            // Recolours the plain text labels, adding them to the list first.
            AddLabelsToListsAndSetColors();

            foreach (Panel p in _fileMenuPanelsDic.Values)
            {
                p.BackColor = ThemeColors.TS_BackColor;
            }

            llblPassword.DisabledLinkColor = llblLockToPC.DisabledLinkColor = ThemeColors.LBL_DisableLinkText;
            btnOpenBrowse.ForeColor = ThemeColors.LBL_PlainText;
            btnOpenBrowse.BackColor = ThemeColors.TS_BackColor;
            pnlSepOpen.BackColor = ThemeColors.FTR_SeparatorLineColor;

            btnImportBrowse.ForeColor = ThemeColors.LBL_PlainText;
            btnImportBrowse.BackColor = ThemeColors.TS_BackColor;
            pnlSepImport.BackColor = ThemeColors.FTR_SeparatorLineColor;

            rbtnJson.ForeColor = ThemeColors.Black;
            rbtnKeys.ForeColor = ThemeColors.Black;
            rbtnJson.BackColor = ThemeColors.TS_BackColor;
            rbtnKeys.BackColor = ThemeColors.TS_BackColor;
            // Sets the background a checked radio button shows in flat style.
            rbtnJson.FlatAppearance.CheckedBackColor = ThemeColors.Gray;
            rbtnKeys.FlatAppearance.CheckedBackColor = ThemeColors.Gray;
            txtExportPwd.BackColor = ThemeColors.TXT_BackColor;
            txtExportPwd.ForeColor = ThemeColors.TXT_ForeColor;
            txtExportPwd2.BackColor = ThemeColors.TXT_BackColor;
            txtExportPwd2.ForeColor = ThemeColors.TS_ForeColor;
            pnlSepExport.BackColor = ThemeColors.FTR_SeparatorLineColor;

            pnlFileEmpty.BackColor = pnlFileEmpty.BackColor = pnlPassword.BackColor = ThemeColors.TS_BackColor;
            label2.ForeColor = ThemeColors.LBL_HeaderColor;

            label5.ForeColor = label6.ForeColor = ThemeColors.LBL_ErrorText;

            // The message container takes the separator colour while its children take the form
            // background. Any edge of the container that a child does not cover shows as the
            // separator colour.
            pnlKeyManagerMessage.BackColor = ThemeColors.FTR_SeparatorLineColor;

            foreach (var c in pnlKeyManagerMessage.Controls)
                if (c is Control control)
                    control.BackColor = ThemeColors.FRM_BackColor;
        }

        /// <summary>
        /// Sets the layout, reapplies the theme if needed and fills the view from the key manager.
        /// The table's logger is assigned only after that first update has finished.
        /// </summary>
        private async void frmAPIKeyManager_Shown(object sender, EventArgs e)
        {
            _loaded = true;
            SetFormLayout();

            if (_themeChangedBeforeLoad)
                SetThemeColors();

            // The first update happens here rather than in the constructor, so the view is built
            // with the final layout in place.
            await UpdateControls();

            // The null conditional leaves the logger null when no Loggers instance exists.
            ucApiKeyTable1.Logger = Loggers.Instance?.LoggerAsync;
        }

        /// <summary>
        /// The key manager can raise its event from another thread, so the call is moved onto the
        /// UI thread before any control is touched.
        /// </summary>
        private async void keyManager_OnFileDetailsChanged(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                // Runs this same handler again on the UI thread. That second call skips this
                // branch and goes on to the update.
                this.Invoke(new EventHandler(keyManager_OnFileDetailsChanged), new object[] { sender, e });
                return;
            }

            await UpdateControls();
        }

        #region Form Methods

        /// <summary>
        /// Chooses what the dialog shows from the key manager's state, checked in this order: no
        /// file path, then not validated, then an opening error, then validated. For example, a
        /// validated file with 0 keys shows the Empty message but still enables the file features,
        /// and the status bar reads "Number of Keys: 0".
        /// </summary>
        private async Task UpdateControls()
        {
            // A null or empty path means no file is open. The no file panel is shown and the key
            // count reads "-".
            if (string.IsNullOrEmpty(_keyManager.FilePath))
            {
                NoFileShowAndDisableFormFeatures(true);
                this.Text = "Sandwich - Key Management";
                statNumKeys.Text = "Number of Keys: -";
            }
            else
            {
                NoFileShowAndDisableFormFeatures(false);
                this.Text = "Sandwich - " + _keyManager.FilePath;
                // File info is filled before the validation check, so name, size and dates show
                // even while the password prompt is up.
                SetFileInfo();

                // Awaited before the validation checks below, so they read the manager's state
                // only after it returns.
                await _keyManager.CheckEncryptionVersionAndLogWarning();

                // An unvalidated file locks the table and file features and asks for a password.
                // The box is focused and cleared.
                if (!_keyManager.Validated)
                {
                    statNumKeys.Text = "Number of Keys: -";
                    EnableFormFeaturesPasswordLock(false);
                    ShowFileMessage(FileMessageType.Password);
                    txtPassword.Focus();
                    txtPassword.Text = "";
                }
                else if (_keyManager.FileOpeningError)
                {
                    ShowFileMessage(FileMessageType.Error);
                }
                else if (_keyManager.Validated)
                {
                    ShowFileMessage(FileMessageType.None);
                    // The key list is fetched once and used for both the empty check and the
                    // status count.
                    var apiKeys = _keyManager.GetKeys();

                    if (apiKeys.Count == 0)
                        ShowFileMessage(FileMessageType.Empty);

                    EnableFormFeaturesPasswordLock(true);
                    statNumKeys.Text = $"Number of Keys: {apiKeys.Count}";
                }
            }
        }

        /// <summary>
        /// Offers to back up the current key file before it is saved again. For a file named
        /// "work.keys" the save dialog suggests "work Backup.keys" in the same folder. The copy
        /// overwrites any file already at the chosen path. Save is called whether the user says yes
        /// or no, and whether they cancel the dialog or not.
        /// </summary>
        private void ShowKeyFileEncryptionUpdatePopUp()
        {
            var msgBoxResult = swMessageBox.Show("Sandwich has further enhanced its keyfile encryption mechanism and from now will save your keyfile in the newer format. Support for old keyfile formats will be discontinued after March 2023. If you are in the practice of backing up your API keyfiles, we recommend backing up the newer file format and deleting old files. Backup old keyfile before proceeding to new format?", "Backup old keyfile?", MessageBoxButtons.YesNo);
            
            if (msgBoxResult == DialogResult.Yes)
            {
                var keyfilepath = _keyManager.FilePath;

                SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                var folder = Path.GetDirectoryName(keyfilepath);
                var filename = Path.GetFileNameWithoutExtension(keyfilepath) + " Backup" + Path.GetExtension(keyfilepath);
                saveFileDialog1.FileName = Path.Combine(folder, filename);

                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    File.Copy(keyfilepath, saveFileDialog1.FileName, true);
                }
            }

            _keyManager.Save();       
        }
        
        /// <summary>
        /// With disable set, it switches to the file pane's no key file panel. With it clear, it
        /// only enables buttons and leaves the current panel in place.
        /// </summary>
        private void NoFileShowAndDisableFormFeatures(bool disable)
        {
            //If there is no file show no file error panel
            if (disable)
            {
                pnlKeys.Visible = false;
                pnlFile.Visible = true;
                pnlFile.Dock = DockStyle.Fill;

                DisplayCorrectPanel(_btnNoKeyFile);
                SetTabColor(btnManageFile);
            }

            //Enable/disable individual file button rather than total file menu, keep new and open enabled
            btnManageKeys.Enabled = !disable;
            // Both tab buttons are disabled while no file is open, so the no file panel stays in
            // view.
            btnManageFile.Enabled = !disable;

            // Every button in the file menu is first set to match the file state. New and Open are
            // then forced back on by control Name, since without a file they are the only way to
            // load one.
            foreach (var c in pnlFileMenu.Controls)
            {
                if (c is Button btn)
                {
                    EnableFileButton(btn, !disable);
                    if (btn.Name == "btnNew" || btn.Name == "btnOpen")
                        EnableFileButton(btn, (true));
                }
            }
        }

        #region File Info

        /// <summary>
        /// Fills the Info panel from the file on disk and from the key manager's flags. Nothing
        /// changes when no path is set.
        /// </summary>
        private void SetFileInfo()
        {
            if (!string.IsNullOrEmpty(_keyManager.FilePath))
            {
                FileInfo info = new FileInfo(_keyManager.FilePath);
                lblFileName.Text = info.Name;

                //Convert Bytes to larger denomination if neccessary
                string strSize = "";
                // Uses decimal units. For example, 850 bytes shows "850 Bytes", 1536 shows "1.5
                // KB" and 2,500,000 shows "2.5 MB".
                double size = Convert.ToDouble(info.Length);
                if (size < 1000)
                {
                    strSize = $"{size} Bytes";
                }
                else if (size < 1000000)
                {
                    size = Math.Round((double)size / 1000, 1);
                    strSize = $"{size} KB";
                }
                else
                {
                    size = Math.Round((double)size / 1000000, 1);
                    strSize = $"{size} MB";
                }
                lblSize.Text = strSize;

                // The key count is read only for a validated file; otherwise it shows "-".
                lblTotalKeys.Text = _keyManager.Validated ? _keyManager.GetKeys().Count().ToString() : "-";
                lblFileLocation.Text = info.FullName;
                // Marked encrypted only when the extension is exactly ".keys". The string
                // comparison is case sensitive.
                lblEncrypted.Text = info.Extension == ".keys" ? "✔" : "✖";
                lblPasswordProtected.Text = _keyManager.PasswordProtected ? "✔" : "✖";
                // Button and link captions follow the flags, so each one offers the opposite of
                // the current state.
                btnFilePassword.Text = _keyManager.PasswordProtected ? "Edit Password" : "Set Password";
                btnRemovePassword.Visible = _keyManager.PasswordProtected;
                llblPassword.Text = _keyManager.PasswordProtected ? "Remove Password" : "Set Password";
                lblLockedToPC.Text = _keyManager.MachineLocked ? "✔" : "✖";
                btnLockToPC.Text = _keyManager.MachineLocked ? "Unlock from PC" : "Lock to PC";
                llblLockToPC.Text = _keyManager.MachineLocked ? "Unlock from PC" : "Lock to PC";
                lblLastModified.Text = info.LastWriteTime.ToString("dd/MM/yyyy h:mm");
                lblCreated.Text = info.CreationTime.ToString("dd/MM/yyyy h:mm");
            }
        }

        #endregion

        /// <summary>
        /// Turns on or off only the features that need the file's contents. New, Open and the
        /// password button are left as they are, so a locked file can still be replaced.
        /// </summary>
        private void EnableFormFeaturesPasswordLock(bool enable)
        {
            EnableFileButton(btnSaveAs, enable);
            EnableFileButton(btnLockToPC, enable);
            EnableFileButton(btnFileMenuImport, enable);
            EnableFileButton(btnFileMenuExport, enable);
            llblLockToPC.Enabled = enable;
            ucApiKeyTable1.Enabled = enable;
        }

        /// <summary>
        /// None hides the message container; each other value shows one message panel inside it.
        /// </summary>
        private enum FileMessageType { None, Password, Error, Empty }
        private void ShowFileMessage(FileMessageType type)
        {
            // Each message case hides the other two panels first, so only one fills the container
            // at a time.
            switch (type)
            {
                case FileMessageType.Password:
                    pnlFileEmpty.Visible = false;
                    pnlFileError.Visible = false;
                    pnlPassword.Visible = true;
                    pnlPassword.Dock = DockStyle.Fill;
                    txtPassword.Text = "";
                    break;
                case FileMessageType.Error:
                    pnlFileEmpty.Visible = false;
                    pnlPassword.Visible = false;
                    pnlFileError.Visible = true;
                    pnlFileError.Dock = DockStyle.Fill;
                    break;
                case FileMessageType.Empty:
                    pnlPassword.Visible = false;
                    pnlFileError.Visible = false;
                    pnlFileEmpty.Visible = true;
                    pnlFileEmpty.Dock = DockStyle.Fill;
                    break;
                case FileMessageType.None:
                    pnlKeyManagerMessage.Visible = false;
                    // Returns early so the size and position code below runs only when a message
                    // is shown.
                    return;      
            }
            // Every message uses a fixed size and position and is brought to the front above the
            // key table.
            pnlKeyManagerMessage.Size = new Size(289, 104);
            pnlKeyManagerMessage.BringToFront();
            pnlKeyManagerMessage.Location = new Point(50, 100);
            pnlKeyManagerMessage.Visible = true;
        }

        #endregion
        /// <summary>
        /// Finds this form's layout entry by form Name, or creates and stores one, then saves all
        /// user settings. SingleOrDefault throws if more than one entry has the same name.
        /// </summary>
        private void SaveFormLayout()
        {
            var existingSetting = UserSettings.Instance.FormLayoutSettings.SingleOrDefault(x => x.FormName == this.Name);
            // A new entry is added to the collection before GetFormSize fills it, and the save
            // below writes both together.
            if (existingSetting == null)
            {
                existingSetting = new FormLayoutSettings();
                existingSetting.FormName = this.Name;
                UserSettings.Instance.FormLayoutSettings.Add(existingSetting);
            }
            existingSetting.GetFormSize(this);
            
            UserSettings.Instance.Save();
        }

        #region Control Events

        /// <summary>
        /// Two steps: if the password panel is visible, the first click only hides it. Otherwise it
        /// sets DialogResult to Cancel, which closes the form when it was shown as a modal dialog.
        /// </summary>
        private void btnHiddenClose_Click(object sender, EventArgs e)
        {
            try
            {
                if (pnlPassword.Visible)
                {
                    pnlPassword.Visible = false;
                }
                else
                {
                    this.DialogResult = DialogResult.Cancel;
                }                  
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(btnHiddenClose_Click));
            }
        }

        /// <summary>
        /// A wrong password marks the text box as in error. A correct one does nothing further in
        /// this handler.
        /// </summary>
        private void btnPassword_Click(object sender, EventArgs e)
        {
            try
            {
                if (!_keyManager.ValidatePassword(txtPassword.Text))
                {
                    txtPassword.IsError = true;
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(btnPassword_Click));
            }
        }

        private void txtPassword_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                // Character 13 is the Enter key, so pressing Enter submits the password just like
                // the button.
                if (e.KeyChar == (char)13)
                    btnPassword_Click(null, null);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(txtPassword_KeyPress));
            }
        }

        /// <summary>
        /// Clears the file tab's colours, then switches to the key table, which also sets both tab
        /// colours through SetTabColor.
        /// </summary>
        private void btnManageKeys_Click(object sender, EventArgs e)
        {
            try
            {
                btnManageFile.BackColor = ThemeColors.Empty;
                btnManageFile.ForeColor = ThemeColors.TS_ForeColor;
                SetManageKeys();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(btnManageKeys_Click));
            }
        }

        private void btnManageFile_Click(object sender, EventArgs e)
        {
            try
            {
                // Showing or hiding the file menu pane is handled by OpenCloseFileMenu.
                OpenCloseFileMenu();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(btnManageFile_Click));
            }
        }

        /// <summary>
        /// The selected tab gets the highlight fore and back colours, with its border matching its
        /// background; the other tab gets the plain foreground and an empty background. Passing any
        /// button other than btnManageFile highlights the keys tab.
        /// </summary>
        private void SetTabColor(Button btn)
        {
            bool isManageFileSelected = btn == btnManageFile;
            btnManageFile.ForeColor = isManageFileSelected ? ThemeColors.HP_ForeColor : ThemeColors.TS_ForeColor;
            btnManageKeys.ForeColor = !isManageFileSelected ? ThemeColors.HP_ForeColor : ThemeColors.TS_ForeColor;
            btnManageFile.BackColor = btnManageFile.FlatAppearance.BorderColor = isManageFileSelected ? ThemeColors.HP_BackColor : ThemeColors.Empty;
            btnManageKeys.BackColor = btnManageKeys.FlatAppearance.BorderColor = !isManageFileSelected ? ThemeColors.HP_BackColor : ThemeColors.Empty;
        }

        /// <summary>
        /// Hides the file pane and fills the area with the key table.
        /// </summary>
        private void SetManageKeys()
        {
            pnlFile.Visible = false;
            pnlKeys.Visible = true;
            pnlKeys.Dock = DockStyle.Fill;
            ucApiKeyTable1.Visible = true;
            ucApiKeyTable1.Dock = DockStyle.Fill;

            SetTabColor(btnManageKeys);

            // When the password prompt is showing, focus goes to the password box rather than the
            // table.
            if (txtPassword.Visible)
                txtPassword.Focus();
        }

        /// <summary>
        /// Shared click handler for file menu buttons. A sender that is not a Button is ignored,
        /// and a Button is passed on to SwitchFileMenuTabsIfEnabled.
        /// </summary>
        private void btnInfo_Click(object sender, EventArgs e)
        {
            try
            {
                if (!(sender is Button btn)) return;

                SwitchFileMenuTabsIfEnabled(btn);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(btnInfo_Click));
            }
        }
        #endregion

    }
}
