/*
 * Shows and edits the API key file held by a KeyFileManager obtained from the WinForms service
 * provider. It has two views: a keys view built on ucApiKeyTable1, and a file view whose menu
 * buttons each reveal one panel through _fileMenuPanelsDic. UpdateControls is the central refresh.
 * It runs once when the form is shown and again whenever the manager raises its key-file-changed
 * event, which the constructor subscribes to. On each run it picks one of four states from the
 * manager: no file open, file locked behind a password, file that failed to open, or file loaded
 * (possibly empty). It then enables the matching buttons and fills the status bar.
 */
#nullable enable
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.SupportTools.ApiKeys.Controls;
using Sandwich.SupportTools.ApiKeys;
using MITEVEX.Engine.Credentials;
using System.ComponentModel;
using static Sandwich.Forms.UserSettings;
using static Sandwich.ServiceProviders.WinFormsServiceProvider;
using static System.Windows.Forms.LinkLabel;
using log4net;
using Sandwich.Theming;
using MITEVEX.Engine;
using MITEVEX.Models.EngineModels;

namespace Sandwich.SupportTools.ApiKeys.Forms;

public partial class frmApiKeyManager : Form
{
	bool _loaded = false;
	bool _themeChangedBeforeLoad = false;
	bool _closeDialogOnNewKeyFileOpen;

	/// <summary>
	/// Child controls of the form; the constructor calls InitializeComponent before any of them are
	/// used.
	/// </summary>
	private IContainer components;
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
	/// Starts as an empty list, so readers never see null; only this class can replace it.
	/// </summary>
	public List<ApiKey> SelectedKeys { get; private set; } = [];

	/// <summary>
	/// Read once at construction; every path, validation flag, protection flag and key list the
	/// form displays is read from this object.
	/// </summary>
	readonly KeyFileManager _keyManager = ServiceProviders.WinFormsServiceProvider.KeyFileManager;
	/// <summary>
	/// Maps each file-menu button to the panel it reveals; SetThemeColors also recolours every
	/// panel stored as a value here.
	/// </summary>
	Dictionary<Button, Panel> _fileMenuPanelsDic = new Dictionary<Button, Panel>();
	/// <summary>
	/// Filled by AddLabelsToListsAndSetColors so all these labels take the plain-text theme colour
	/// in one loop.
	/// </summary>
	List<Label> _plainTextlabels = new List<Label>();
	/// <summary>
	/// Acts only as the dictionary key that selects pnlNoKeyFile when DisplayCorrectPanel is given
	/// it.
	/// </summary>
	Button _btnNoKeyFile = new Button();

	public frmApiKeyManager(bool closeDialogOnNewKeyFileOpen = false)
	{
		InitializeComponent();
		// Sends the hidden close button behind the other controls so it does not cover the visible
		// layout.
		btnHiddenClose.SendToBack();
		ucApiKeyTable1.Focus();
		this._closeDialogOnNewKeyFileOpen = closeDialogOnNewKeyFileOpen;

		// The form always opens on the keys tab; UpdateControls may later switch to the file view
		// if no file is open.
		this.SetManageKeys();

		// After this, every file change reported by the manager reruns UpdateControls through
		// keyManager_OnFileDetailsChanged.
		_keyManager.SubscribeToOnKeyFileChanged(SWSubscribeType.Subscribe, this.keyManager_OnFileDetailsChanged);

		// These entries must be added before SetThemeColors runs, because that method recolours
		// the dictionary's panels.
		_fileMenuPanelsDic.Add(this.btnFileMenuExport, this.pnlExport);
		_fileMenuPanelsDic.Add(this.btnFileMenuImport, this.pnlImport);
		_fileMenuPanelsDic.Add(this.btnInfo, this.pnlInfo);
		_fileMenuPanelsDic.Add(this.btnOpen, this.pnlOpen);
		_fileMenuPanelsDic.Add(this._btnNoKeyFile, this.pnlNoKeyFile);

		this.ttipPasswordInfo.SetToolTip(this.picInfoPassword, "Please note that support will not be able to recover lost passwords");
		this.ttipLockToPCInfo.SetToolTip(this.picInfoLockToPC, "Locking an API key file to PC means that it will not be accessible on any other PC");

		SetThemeColors();
	}

	/// <summary>
	/// Appends the listed labels to _plainTextlabels and then paints every label in the list with
	/// the plain-text theme colour.
	/// </summary>
	void AddLabelsToListsAndSetColors()
	{
		this._plainTextlabels.Add(this.label8);
		this._plainTextlabels.Add(this.label9);
		this._plainTextlabels.Add(this.label12);
		this._plainTextlabels.Add(this.label10);
		this._plainTextlabels.Add(this.label11);
		this._plainTextlabels.Add(this.label13);
		this._plainTextlabels.Add(this.lblFileName);
		this._plainTextlabels.Add(this.lblSize);
		this._plainTextlabels.Add(this.lblTotalKeys);
		this._plainTextlabels.Add(this.lblFileLocation);
		this._plainTextlabels.Add(this.label19);
		this._plainTextlabels.Add(this.label21);
		this._plainTextlabels.Add(this.label17);
		this._plainTextlabels.Add(this.label18);
		this._plainTextlabels.Add(this.lblEncrypted);
		this._plainTextlabels.Add(this.lblPasswordProtected);
		this._plainTextlabels.Add(this.lblLockedToPC);
		this._plainTextlabels.Add(this.label14);
		this._plainTextlabels.Add(this.label15);
		this._plainTextlabels.Add(this.label16);
		this._plainTextlabels.Add(this.lblLastModified);
		this._plainTextlabels.Add(this.lblCreated);
		this._plainTextlabels.Add(this.label27);
		this._plainTextlabels.Add(this.lblImportTitle);
		this._plainTextlabels.Add(this.label24);
		this._plainTextlabels.Add(this.label20);
		this._plainTextlabels.Add(this.label23);
		this._plainTextlabels.Add(this.label22);
		this._plainTextlabels.Add(this.label29);
		this._plainTextlabels.Add(this.label28);
		this._plainTextlabels.Add(this.label25);
		this._plainTextlabels.Add(this.label7);
		foreach (Label label in this._plainTextlabels)
		{
			label.ForeColor = ThemeColors.LBL_PlainText;
		}
	}

	/// <summary>
	/// Applies the current theme to the form, the tab strip, the three grids, the file-menu panels,
	/// and the export and import controls.
	/// </summary>
	void SetThemeColors()
	{
		this.BackColor = ThemeColors.FRM_BackColor;
		this.pnlTabSelection.BackColor = ThemeColors.TS_BackColor_APIManager;
		this.ThemeFileMenu();
		ThemeDGV.ApplyColorSchemeToDGV(this.dgvOpenRecent, false);
		ThemeDGV.ApplyColorSchemeToDGV(this.dgvExport, false);
		ThemeDGV.ApplyColorSchemeToDGV(this.dgvImport, false);
		ThemeIcons.SetColours(this.Controls, false);

		// A chained assignment gives all three grids the same 3D border.
		dgvOpenRecent.BorderStyle = dgvExport.BorderStyle = dgvImport.BorderStyle = BorderStyle.Fixed3D;

		this.AddLabelsToListsAndSetColors();
		foreach (Panel p in this._fileMenuPanelsDic.Values)
		{
			p.BackColor = ThemeColors.TS_BackColor;
		}

		this.llblPassword.DisabledLinkColor = this.llblLockToPC.DisabledLinkColor = ThemeColors.LBL_DisableLinkText;

		this.btnOpenBrowse.ForeColor = ThemeColors.LBL_PlainText;
		this.btnOpenBrowse.BackColor = ThemeColors.TS_BackColor;
		this.pnlSepOpen.BackColor = ThemeColors.FTR_SeparatorLineColor;

		this.btnImportBrowse.ForeColor = ThemeColors.LBL_PlainText;
		this.btnImportBrowse.BackColor = ThemeColors.TS_BackColor;
		this.pnlSepImport.BackColor = ThemeColors.FTR_SeparatorLineColor;

		// Both radio buttons share the same colours, and the checked one gets a gray flat
		// background.
		this.rbtnJson.ForeColor = this.rbtnKeys.ForeColor = ThemeColors.Black;
		this.rbtnJson.BackColor = this.rbtnKeys.BackColor = ThemeColors.TS_BackColor;
		this.rbtnJson.FlatAppearance.CheckedBackColor = this.rbtnKeys.FlatAppearance.CheckedBackColor = ThemeColors.Gray;
		this.txtExportPwd.BackColor = ThemeColors.TXT_BackColor;
		this.txtExportPwd.ForeColor = ThemeColors.TXT_ForeColor;
		this.txtExportPwd2.BackColor = ThemeColors.TXT_BackColor;
		this.txtExportPwd2.ForeColor = ThemeColors.TS_ForeColor;
		this.pnlSepExport.BackColor = ThemeColors.FTR_SeparatorLineColor;

		this.pnlFileEmpty.BackColor = this.pnlFileEmpty.BackColor = this.pnlPassword.BackColor = ThemeColors.TS_BackColor;
		this.label2.ForeColor = ThemeColors.LBL_HeaderColor;
		this.label5.ForeColor = this.label6.ForeColor = ThemeColors.LBL_ErrorText;

		// The message panel takes the separator colour while each of its direct children takes the
		// form background, so the two colours differ.
		this.pnlKeyManagerMessage.BackColor = ThemeColors.FTR_SeparatorLineColor;
		foreach (Control control in this.pnlKeyManagerMessage.Controls)
		{
			control.BackColor = ThemeColors.FRM_BackColor;
		}
	}

	/// <summary>
	/// An async void event handler; any exception is caught and logged here, and a failure inside
	/// the logger is also swallowed so nothing escapes to the message loop.
	/// </summary>
	async void frmAPIKeyManager_Shown(object sender, EventArgs e)
	{
		try
		{
			await this.UpdateControls();

			// Checked only after the controls are refreshed. With NotifyExpiryDays = 30, for
			// example, the message reads "within the next 30 days".
			if (_keyManager.DoExpiryNotification)
			{
				ucApiKeyTable1.Focus();
				swMessageBox.Show($@"Some keys will expire within the next {_keyManager.NotifyExpiryDays} days.", "Key Expiry", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}
		catch (Exception ex)
		{
			try { await Logger.Error(ex, nameof(frmAPIKeyManager_Shown)); } catch (Exception) { }
		}
	}

	/// <summary>
	/// The callback registered in the constructor. Unlike the UI handlers, an exception thrown by
	/// Logger.Error here propagates to whoever awaits this task.
	/// </summary>
	async Task keyManager_OnFileDetailsChanged(EventArgs e)
	{
		try
		{
			await this.UpdateControls();
		}
		catch (Exception ex)
		{
			await Logger.Error(ex, nameof(keyManager_OnFileDetailsChanged));
		}
	}

	/// <summary>
	/// Refreshes the whole form from the manager's state and is safe to call from any thread.
	/// </summary>
	async Task UpdateControls()
	{
		// A change notification may arrive off the UI thread. In that case the method reruns
		// itself through Invoke and returns, so controls are only touched on their owning thread.
		if (this.InvokeRequired)
		{
			await this.Invoke<Task>(async () =>
			{
				await this.UpdateControls();
			});
			return;
		}

		// No file path: show the no-file panel, leave only New and Open usable, and blank the key
		// count.
		if (string.IsNullOrEmpty(_keyManager.FilePath))
		{
			this.NoFileShowAndDisableFormFeatures(true);
			this.Text = "Sandwich - Key Management";
			statNumKeys.Text = "Number of Keys: -";
		}
		else
		{
			this.NoFileShowAndDisableFormFeatures(false);
			this.Text = "Sandwich - " + _keyManager.FilePath;

			// File details are filled before the validation check, so name, size and location show
			// even while the file is still password-locked.
			this.SetFileInfo();
			await _keyManager.CheckEncryptionVersionAndLogWarning();

			// Returns before the error and empty checks: a locked file shows only the password
			// prompt, with the key table and file features disabled.
			if (!_keyManager.Validated)
			{
				statNumKeys.Text = "Number of Keys: -";
				this.EnableFormFeaturesPasswordLock(false);
				this.ShowFileMessage(FileMessageType.Password);
				txtPassword.Focus();
				txtPassword.Text = "";
				return;
			}

			if (_keyManager.FileOpeningError)
			{
				this.ShowFileMessage(FileMessageType.Error);
			}
			else if (_keyManager.Validated)
			{
				this.ShowFileMessage(FileMessageType.None);
				var keysList = _keyManager.GetKeys();
				// ShowFileMessage(None) first hides the message panel, then Empty shows it again
				// with the empty-file panel. A file with zero keys therefore ends showing that
				// message, and its count reads 0.
				if (keysList.Count == 0)
				{
					this.ShowFileMessage(FileMessageType.Empty);
				}
				this.EnableFormFeaturesPasswordLock(true);
				statNumKeys.Text = $"Number of Keys: {keysList.Count}";
			}
		}
	}

	/// <summary>
	/// Offers to copy the current key file to a backup before saving it. The save runs whether the
	/// user answers Yes or No, and whether the dialog is confirmed or cancelled.
	/// </summary>
	async Task ShowKeyFileEncryptionUpdatePopUp()
	{
		if (swMessageBox.Show(
				$@"Sandwich has further enhanced its keyfile encryption mechanism and from now will save your keyfile in the newer format. Support for old keyfile formats will be discontinued after March 2023. If you are in the practice of backing up your API keyfiles, we recommend backing up the newer file format and deleting old files. Backup old keyfile before proceeding to new format?", "Backup old keyfile?", MessageBoxButtons.YesNo) == DialogResult.Yes)
		{
			var originalPath = _keyManager.FilePath;

			var folderDialog = new SaveFileDialog();

			var originalFolderPath = Path.GetDirectoryName(originalPath);
			// For a file named work.keys, the suggested name is "work Backup.keys", in the same
			// folder as the original.
			var backupFileName = Path.GetFileNameWithoutExtension(originalPath) + " Backup" + Path.GetExtension(originalPath);
			folderDialog.FileName = Path.Combine(originalFolderPath, backupFileName);
			if (folderDialog.ShowDialog() == DialogResult.OK)
			{
				// The third argument overwrites an existing file at the chosen path.
				File.Copy(originalPath, folderDialog.FileName, true);
			}
		}
		await _keyManager.SaveKeyFile();
	}

	/// <summary>
	/// When disable is true, switches to the file view showing the no-file panel. In both cases it
	/// sets the tab buttons and every file-menu button to match.
	/// </summary>
	void NoFileShowAndDisableFormFeatures(bool disable)
	{
		if (disable)
		{
			this.pnlKeys.Visible = false;
			this.pnlFile.Visible = true;
			this.pnlFile.Dock = DockStyle.Fill;
			this.DisplayCorrectPanel(this._btnNoKeyFile);
			this.SetTabColor(this.btnManageFile);
		}
		this.btnManageKeys.Enabled = !disable;
		this.btnManageFile.Enabled = !disable;
		foreach (Control control in this.pnlFileMenu.Controls)
		{
			Button button = control as Button;
			if (button != null)
			{
				this.EnableFileButton(button, !disable);
				// Matched by control Name: New and Open stay enabled even with no file, since they
				// are the way to get one. Renaming either control would break this.
				if (button.Name == "btnNew" || button.Name == "btnOpen")
				{
					this.EnableFileButton(button, true);
				}
			}
		}
	}

	/// <summary>
	/// Fills the info panel from the file on disk and the manager's flags; it does nothing when no
	/// path is set.
	/// </summary>
	void SetFileInfo()
	{
		if (!string.IsNullOrEmpty(_keyManager.FilePath))
		{
			FileInfo fileInfo = new FileInfo(_keyManager.FilePath);
			this.lblFileName.Text = fileInfo.Name;

			string fileSize = "";
			// Size uses decimal units: 999 bytes shows "999 Bytes", 1536 shows "1.5 KB", and
			// 2500000 shows "2.5 MB".
			double len = Convert.ToDouble(fileInfo.Length);
			if (len < 1000)
			{
				fileSize = $@"{len} Bytes";
			}
			else if (len < 1000000)
			{
				fileSize = $@"{Math.Round(len / 1000, 1)} KB";
			}
			else
			{
				fileSize = $@"{Math.Round(len / 1000000, 1)} MB";
			}

			this.lblSize.Text = fileSize;
			// The key count is shown only once the file is validated; a locked file shows "-".
			this.lblTotalKeys.Text = _keyManager.Validated ? _keyManager.GetKeys().Count().ToString() : "-";
			this.lblFileLocation.Text = fileInfo.FullName;
			// Decided by extension alone using exact string comparison, so ".keys" gives ✔ and
			// ".KEYS" gives ✖.
			this.lblEncrypted.Text = fileInfo.Extension == ".keys" ? "✔" : "✖";
			this.lblPasswordProtected.Text = _keyManager.PasswordProtected ? "✔" : "✖";
			this.btnFilePassword.Text = this.btnFilePassword.Text = _keyManager.PasswordProtected ? "Edit Password" : "Set Password";
			this.btnRemovePassword.Visible = _keyManager.PasswordProtected;
			this.llblPassword.Text = _keyManager.PasswordProtected ? "Remove Password" : "Set Password";
			this.lblLockedToPC.Text = _keyManager.MachineLocked ? "✔" : "✖";
			this.btnLockToPC.Text = this.btnLockToPC.Text = _keyManager.MachineLocked ? "Unlock from PC" : "Lock to PC";
			this.llblLockToPC.Text = _keyManager.MachineLocked ? "Unlock from PC" : "Lock to PC";
			this.lblLastModified.Text = fileInfo.LastWriteTime.ToString("dd/MM/yyyy h:mm");
			this.lblCreated.Text = fileInfo.CreationTime.ToString("dd/MM/yyyy h:mm");
		}
	}

	/// <summary>
	/// Toggles only the features that need an unlocked file. Password, New and Open buttons are
	/// left as they are.
	/// </summary>
	void EnableFormFeaturesPasswordLock(bool enable)
	{
		this.EnableFileButton(this.btnSaveAs, enable);
		this.EnableFileButton(this.btnLockToPC, enable);
		this.EnableFileButton(this.btnFileMenuImport, enable);
		this.EnableFileButton(this.btnFileMenuExport, enable);
		this.llblLockToPC.Enabled = enable;
		this.ucApiKeyTable1.Enabled = enable;
	}

	/// <summary>
	/// Each case shows one of the password, error or empty panels, hides the other two, and fills
	/// the message panel with it. None hides the whole message panel and returns before the size
	/// and position are set.
	/// </summary>
	void ShowFileMessage(FileMessageType type)
	{
		switch (type)
		{
			case FileMessageType.Password:
				this.pnlFileEmpty.Visible = false;
				this.pnlFileError.Visible = false;
				this.pnlPassword.Visible = true;
				this.pnlPassword.Dock = DockStyle.Fill;
				this.txtPassword.Text = "";
				break;
			case FileMessageType.Error:
				this.pnlFileEmpty.Visible = false;
				this.pnlPassword.Visible = false;
				this.pnlFileError.Visible = true;
				this.pnlFileError.Dock = DockStyle.Fill;
				break;
			case FileMessageType.Empty:
				this.pnlPassword.Visible = false;
				this.pnlFileError.Visible = false;
				this.pnlFileEmpty.Visible = true;
				this.pnlFileEmpty.Dock = DockStyle.Fill;
				break;
			case FileMessageType.None:
				this.pnlKeyManagerMessage.Visible = false;
				return;
		}
		// The message panel gets a fixed size and position, and is brought to the front so it
		// overlays the keys view.
		this.pnlKeyManagerMessage.Size = new Size(351, 104);
		this.pnlKeyManagerMessage.BringToFront();
		this.pnlKeyManagerMessage.Location = new Point(50, 100);
		this.pnlKeyManagerMessage.Visible = true;
	}

	/// <summary>
	/// Looks up this form's layout entry by Name, creating and adding one the first time, then
	/// stores the current size and saves the settings. SingleOrDefault throws if two entries share
	/// the name.
	/// </summary>
	void SaveFormLayout()
	{
		var formSettings = UserSettings.Instance.FormLayoutSettings.SingleOrDefault(x => x.FormName == this.Name);
		if (formSettings == null)
		{
			formSettings = new FormLayoutSettings();
			formSettings.FormName = this.Name;
			UserSettings.Instance.FormLayoutSettings.Add(formSettings);
		}
		formSettings.GetFormSize(this);

		UserSettings.Instance.Save();
	}

	/// <summary>
	/// The first press, while the password prompt is visible, only hides that prompt. A later press
	/// sets DialogResult to Cancel, which closes the form when it is shown modally.
	/// </summary>
	private async void btnHiddenClose_Click(object sender, EventArgs e)
	{
		try
		{
			if (pnlPassword.Visible)
			{
				pnlPassword.Visible = false;
				return;
			}

			this.DialogResult = DialogResult.Cancel;
		}
		catch (Exception ex)
		{
			try { await Logger.Error(ex, nameof(btnHiddenClose_Click)); } catch (Exception) { }
		}
	}

	/// <summary>
	/// Only flags the password box on failure. Any effects of a successful password come from the
	/// manager, not from this handler.
	/// </summary>
	async private void btnPassword_Click(object sender, EventArgs e)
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
			try { await Logger.Error(ex, nameof(btnPassword_Click)); } catch (Exception) { }
		}
	}

	/// <summary>
	/// Enter in the password box runs the same check as the button. Passing nulls works because
	/// that handler never reads its arguments.
	/// </summary>
	private async void txtPassword_KeyPress(object sender, KeyPressEventArgs e)
	{
		try
		{
			if (e.KeyChar == '\r')
			{
				btnPassword_Click(null, null);
			}
		}
		catch (Exception ex)
		{
			try { await Logger.Error(ex, nameof(txtPassword_KeyPress)); } catch (Exception) { }
		}
	}

	/// <summary>
	/// Clears the file tab's colours first, then SetManageKeys shows the keys view and highlights
	/// the keys tab.
	/// </summary>
	private async void btnManageKeys_Click(object sender, EventArgs e)
	{
		try
		{
			this.btnManageFile.BackColor = ThemeColors.Empty;
			this.btnManageFile.ForeColor = ThemeColors.TS_ForeColor;

			this.SetManageKeys();
		}
		catch (Exception ex)
		{
			try { await Logger.Error(ex, nameof(btnManageKeys_Click)); } catch (Exception) { }
		}
	}

	/// <summary>
	/// Toggling the file menu is left to OpenCloseFileMenu.
	/// </summary>
	private async void btnManageFile_Click(object sender, EventArgs e)
	{
		try
		{
			this.OpenCloseFileMenu();
		}
		catch (Exception ex)
		{
			try { await Logger.Error(ex, nameof(btnManageFile_Click)); } catch (Exception) { }
		}
	}

	/// <summary>
	/// Highlights btnManageFile when it is passed, and otherwise highlights btnManageKeys. Any
	/// other button therefore counts as selecting the keys tab.
	/// </summary>
	void SetTabColor(Button btn)
	{
		bool isFileSelected = btn == this.btnManageFile;

		this.btnManageFile.ForeColor = isFileSelected ? ThemeColors.HP_ForeColor : ThemeColors.TS_ForeColor;
		this.btnManageKeys.ForeColor = !isFileSelected ? ThemeColors.HP_ForeColor : ThemeColors.TS_ForeColor;

		this.btnManageFile.BackColor = this.btnManageFile.FlatAppearance.BorderColor = isFileSelected ? ThemeColors.HP_BackColor : ThemeColors.Empty;

		this.btnManageKeys.BackColor = this.btnManageKeys.FlatAppearance.BorderColor = !isFileSelected ? ThemeColors.HP_BackColor : ThemeColors.Empty;
	}
	/// <summary>
	/// Hides the file view and fills the form with the key table. If the password box is visible,
	/// it gets focus so the user can type straight away.
	/// </summary>
	private void SetManageKeys()
	{
		pnlFile.Visible = false;

		this.pnlKeys.Visible = true;
		this.pnlKeys.Dock = DockStyle.Fill;
		this.ucApiKeyTable1.Visible = true;
		this.ucApiKeyTable1.Dock = DockStyle.Fill;
		this.SetTabColor(this.btnManageKeys);
		if (this.txtPassword.Visible)
		{
			this.txtPassword.Focus();
		}
	}
}
