/*
 * Dialog for adding, editing or viewing an exchange API key. The constructor clones the given key
 * into a working copy, or creates a fresh one, fills the exchange list and tag list, and calls
 * UpdateFormFromKey to copy the working copy into the controls. Choosing an exchange runs
 * SetFormPropertiesAfterSelectedExchangeChanged, which enables, relabels and rearranges inputs for
 * that exchange. UpdateKeyFromForm copies the controls back into the working copy; ValidateKey
 * runs it before asking the key manager to validate, then merges server-supplied details into both
 * copy and form. The footer Accept validates, asks the user to confirm an invalid key, then adds
 * or updates it through the key manager, while the form toggles between an add-key panel and an
 * extra-info panel.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Models;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using Sandwich.CustomControls;
using Sandwich.Theming;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Models.DTO.Private;
using Sandwich.Properties;
using MITEVEX.Core.Utilities;
using Sandwich.ServiceProviders;
using Sandwich.Forms;
using static System.Net.Mime.MediaTypeNames;
using MITEVEX.Models.DTO;
using Sandwich.SupportTools.Utilities;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmApiKey : Form
    {
        /// <summary>
        /// True only while the validation label holds a shortened message, so clicking it can show
        /// the full text kept in the label's Tag.
        /// </summary>
        private bool _allowLabelClick;
        /// <summary>
        /// Last validation error text; it is loaded from the key and written back by
        /// UpdateKeyFromForm, and a successful validation sets it to "".
        /// </summary>
        private string? _validationError;
        /// <summary>
        /// Stored in the user's form layout settings when the form closes; nothing in this class
        /// changes it from false.
        /// </summary>
        private bool _advancedView;
        /// <summary>
        /// Key ID of a CustomBalance key, kept so that reselecting CustomBalance restores the same
        /// ID instead of generating a new one.
        /// </summary>
        private string? _customBalanceID;
        /// <summary>
        /// Exchanges the credentials manager permits, sorted by name text; every exchange lookup in
        /// this form searches only this list.
        /// </summary>
        private List<ExchangeDetail> _exchangeDetails;
        /// <summary>
        /// Outcome of the last validation: null until ValidateApiKey has produced a result, then
        /// true or false; Accept treats null as false.
        /// </summary>
        private bool? _valid;
        /// <summary>
        /// True when the constructor received no key; it picks the "Add Key" button text, the
        /// default exchange and AddKey rather than UpdateKey.
        /// </summary>
        private bool _isNewKey;
        /// <summary>
        /// The key passed in, or a fresh ApiKey for a new key; when editing it is left as it was,
        /// and its UniqueId and DTO are used to unload the loaded key before updating.
        /// </summary>
        private ApiKey _key;
        /// <summary>
        /// The copy that the form edits and saves, so cancelling an edit leaves the original key as
        /// it was.
        /// </summary>
        private ApiKey _keyWorkingCopy;

        /// <summary>
        /// Set in the constructor from WinFormsServiceProvider; supplies the tag list and performs
        /// validate, add and update.
        /// </summary>
        public KeyFileManager? _keyManager { get; set; }
        /// <summary>
        /// A null key means "add"; readOnly disables every input and the accept button after the
        /// form has been filled, giving a "View Key" mode.
        /// </summary>
        public frmApiKey(ApiKey key = null, bool readOnly = false)
        {
            InitializeComponent();
            // Each bracketed phrase in the text is paired, in order, with one action from the
            // array, so the first bracket opens the first URL and the second the second.
            this.lnkZapperText.AddTextAndLinks("On chain balances, powered by [Zapper]. See [supported networks]",
                new Action[]
                    {
                    () => this.GoToURL("https://zapper.xyz/"),
                    () => this.GoToURL("https://protocol.zapper.xyz/docs/api/supported-chains")
                    });

            // This button is the form's CancelButton, so Esc closes the dialog with Cancel;
            // sending it to the back keeps it hidden behind the panels.
            btnHiddenClose.SendToBack();
            // Taken before any other setup because UpdateFormFromKey and SetAddKeyView both read
            // it.
            _isNewKey = key == null;

            SetColours();
            Theming.ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            _keyManager = WinFormsServiceProvider.KeyFileManager;

            // The tags must be loaded before UpdateFormFromKey, which checks items by matching
            // their text against the key's groups.
            clbTags.Items.Clear();
            clbTags.Items.AddRange(_keyManager.GetAvailableTags().ToArray());

            if (key != null)
            {
                lblTitle.Text = "Edit Key";
                ucFormFooter1.AcceptButtonText = "Save";
                _key = key;
                // Cloning means edits go to a separate object until Accept saves them.
                _keyWorkingCopy = key.Cloned();
            }
            else
            {
                _key = new ApiKey();
                _keyWorkingCopy = new ApiKey();
                // The new working copy takes the GUID of _key, so both objects carry the same
                // identity.
                _keyWorkingCopy.GUID = _key.GUID;
            }

            var cateredForExchanges = WinFormsServiceProvider.CredentialsManager.GetPermissionedCateredForExchanges();
            // Only exchanges that are both known and permissioned are offered, ordered by the
            // name's string form; a new key defaults to the first of these.
            this._exchangeDetails = ExchangeUtils.AllExchangesDetails.Where(x => cateredForExchanges.Contains(x.Name)).OrderBy(x => x.Name.ToString()).ToList();
            foreach (var item in _exchangeDetails)
            {
                ucSelectedExchange.Add(item);
            }
            // User ID is never typed by the user; it only comes from the key or from a validation
            // result.
            ucUserID.Enabled = false;


            // Called after the exchange list is filled, since it throws if no matching exchange is
            // found.
            UpdateFormFromKey();

            // The unique ID box shows only when BuildConfigStatics.IsDebug is true.
            keyUniqueID.Visible = BuildConfigStatics.IsDebug;
            // Read-only mode runs after UpdateFormFromKey so the fields are filled first and then
            // locked, overriding whatever that method and the exchange setup enabled.
            if (readOnly)
            {
                lblTitle.Text = "View Key";
                ucFormFooter1.AcceptButtonEnabled = false;

                ucSelectedExchange.Enabled = false;
                rbtnLive.Enabled = rbtnTestnet.Enabled = false;
                ucAccountName.Enabled = false;
                ucKeyID.Enabled = false;
                ucKeySecret.Enabled = false;
                ucThirdEntry.Enabled = false;
                btnAddTag.Enabled = false;
                clbTags.Enabled = false;
                ucEmail.Enabled = false;
                ucDescription.Enabled = false;
                ucPermissions.Enabled = false;
                ucDateCreated.Enabled = false;
                ucExpiryDate.Enabled = false;
                ucLabel.Enabled = false;
                ucUserID.Enabled = false;
            }
        }
        /// <summary>
        /// UseShellExecute hands the URL to the operating system, which opens it with the default
        /// handler.
        /// </summary>
        private void GoToURL(string url)
            => Process.Start(new ProcessStartInfo { UseShellExecute = true, FileName = url });
        /// <summary>
        /// Copies the working copy into the controls and selects its exchange; a new key gets the
        /// first listed exchange, an existing key the one matching its ExchangeName.
        /// </summary>
        private void UpdateFormFromKey()
        {
            // For CustomBalance the key ID is generated rather than entered, so it is remembered
            // before the exchange setup might generate another one.
            if (_keyWorkingCopy.ExchangeName == ExchangeName.CustomBalance)
            {
                _customBalanceID = _keyWorkingCopy.Id;
            }
            ucKeyID.Text = _keyWorkingCopy.Id;
            ucKeySecret.Text = _keyWorkingCopy.Secret;
            ucAccountName.Text = _keyWorkingCopy.AccountName;
            ucDescription.Text = _keyWorkingCopy.Description;
            rbtnLive.Checked = _keyWorkingCopy.Site == ExchangeSite.Live;

            // Testnet is simply the opposite of Live, so any site other than Live shows as
            // Testnet.
            rbtnTestnet.Checked = !rbtnLive.Checked;

            if (_exchangeDetails == null) throw new Exception("This is not expected");

            var exchange = _isNewKey
                ? _exchangeDetails.First()
                : _exchangeDetails.SingleOrDefault(x => x.Name == _keyWorkingCopy.ExchangeName);
            // The exchange-specific setup runs only for a match; a key whose exchange is not in
            // the permissioned list reaches the throw below, which escapes the constructor.
            if (exchange != null)
            {
                ucSelectedExchange.SelectedItem = exchange;
                SetFormPropertiesAfterSelectedExchangeChanged();
            }

            if (exchange == null)
            {
                throw new Exception("Exchange not catered for!");
            }

            _validationError = _keyWorkingCopy.ValidationError;

            // A group name with no matching tag item has nothing to check, and since
            // UpdateKeyFromForm rebuilds Groups from checked items only, such a name is not
            // carried into the saved key.
            if (_keyWorkingCopy.Groups?.Count > 0 && clbTags.Items.Count > 0)
            {
                foreach (var group in _keyWorkingCopy.Groups)
                {
                    for (int i = 0; i < clbTags.Items.Count; i++)
                    {
                        if (clbTags.Items[i].ToString() == group)
                        {
                            clbTags.SetItemChecked(i, true);
                        }
                    }
                }
            }

            // Text shows the formatted date while Tag holds the raw DateTime?; UpdateKeyFromForm
            // reads the Tag back, so the formatted text is never parsed and editing it changes
            // nothing unless it is cleared.
            ucDateCreated.Text = (_keyWorkingCopy.Created)?.ToString("dd MMM yyyy - HH:mm") ?? "";
            ucDateCreated.Tag = _keyWorkingCopy.Created;
            ucExpiryDate.Text = (_keyWorkingCopy.Expiry)?.ToString("dd MMM yyyy - HH:mm") ?? "";
            ucExpiryDate.Tag = _keyWorkingCopy.Expiry;

            ucThirdEntry.Enabled = exchange.UsesThirdEntry;
            ucThirdEntry.PlaceHolderText = exchange.ThirdEntryText;
            ucThirdEntry.Text = _keyWorkingCopy.ThirdEntry;

            ucEmail.Text = _keyWorkingCopy.Email;
            ucPermissions.Text = _keyWorkingCopy.Permissions;
            ucLabel.Text = _keyWorkingCopy.Name;
            // A UserID of 0 is shown as an empty box, and UpdateKeyFromForm turns an empty box
            // back into 0.
            ucUserID.Text = _keyWorkingCopy.UserID != 0 ? _keyWorkingCopy.UserID.ToString() : "";
        }
        /// <summary>
        /// Copies every control back into the working copy; ValidateKey and Accept both call it
        /// first so the key sent on reflects what the user sees.
        /// </summary>
        private void UpdateKeyFromForm()
        {
            if (_keyWorkingCopy == null)
            {
                _keyWorkingCopy = new ApiKey();
            }
            _keyWorkingCopy.Id = ucKeyID.Text;
            _keyWorkingCopy.Secret = ucKeySecret.Text;
            _keyWorkingCopy.Description = ucDescription.Text;
            _keyWorkingCopy.Site = rbtnLive.Checked ? ExchangeSite.Live : ExchangeSite.Test;
            // SelectedItem can be either an ExchangeName, as set by the CustomBalance constructor,
            // or an ExchangeDetail, as added to the list, so both forms are handled.
            _keyWorkingCopy.ExchangeName = ucSelectedExchange.SelectedItem is ExchangeName exchangeNameType ? exchangeNameType : ((ExchangeDetail)ucSelectedExchange.SelectedItem).Name;
            // Groups is rebuilt from scratch, so the checked tags fully replace whatever groups
            // the key had before.
            _keyWorkingCopy.Groups = new();
            for (int i = 0; i < clbTags.Items.Count; i++)
            {
                if (clbTags.GetItemChecked(i))
                {
                    _keyWorkingCopy.Groups.Add(clbTags.Items[i].ToString() ?? "");
                }
            }
            _keyWorkingCopy.ThirdEntry = ucThirdEntry.Text;
            _keyWorkingCopy.Email = ucEmail.Text;
            _keyWorkingCopy.Name = ucLabel.Text;
            _keyWorkingCopy.Permissions = ucPermissions.Text;
            _keyWorkingCopy.AccountName = ucAccountName.Text;
            // _valid is written here, so a validation result from ValidateKey survives later calls
            // to this method.
            _keyWorkingCopy.Valid = _valid;
            // An empty date box saves as null; otherwise the raw value stored in the Tag is used.
            _keyWorkingCopy.Created = (ucDateCreated.Text != "" ? (DateTime?)ucDateCreated.Tag : null);
            _keyWorkingCopy.Expiry = (ucExpiryDate.Text != "" ? (DateTime?)ucExpiryDate.Tag : null);
            _keyWorkingCopy.ValidationError = _validationError;
            // Convert.ToInt64 would throw on non-numeric text; the box is disabled, so its text
            // comes only from numbers written by this form.
            _keyWorkingCopy.UserID = !String.IsNullOrEmpty(ucUserID.Text) ? Convert.ToInt64(ucUserID.Text) : 0;
        }
        /// <summary>
        /// Handler for theme changes; errors are logged and the logging call itself is guarded so
        /// an event handler cannot throw.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                SetColours();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged)); } catch { }
            }
        }
        /// <summary>
        /// Sets the form's background and separator colours from the current theme; called at
        /// construction and after each theme change.
        /// </summary>
        private void SetColours()
        {
            this.BackColor = Theming.ThemeColors.FRM_BackColor;
            this.pnlZapper.BackColor = Theming.ThemeColors.FRM_BackColor;
            this.pnlFooterTopLine.BackColor = ThemeColors.FTR_SeparatorLineColor;
            this.pnlSepTags.BackColor = ThemeColors.FTR_SeparatorLineColor;
        }
        /// <summary>
        /// Runs the main constructor as a new key, then replaces the default exchange with the
        /// given one and locks the selector.
        /// </summary>
        public frmApiKey(ExchangeName customBalance) : this()
        {
            // This stores the ExchangeName itself, not the ExchangeDetail, which is why
            // SelectedItem is type-checked elsewhere; if the name is not in the permissioned list,
            // SingleOrDefault returns null and .Name throws.
            ucSelectedExchange.SelectedItem = _exchangeDetails.SingleOrDefault(x => x.Name == customBalance).Name;
            ucSelectedExchange.Enabled = false;
            // Called directly so the form is laid out for the forced exchange.
            SetFormPropertiesAfterSelectedExchangeChanged();
        }
        private async void frmApiKeyV2_Load(object sender, EventArgs e)
        {
            try
            {

                LoadFormLayout();
            }
            catch (Exception ex) { try { await WinFormsServiceProvider.Logger.Error(ex, nameof(frmApiKeyV2_Load)); } catch { } }
        }
        /// <summary>
        /// Sizes the form to the add-key panel plus the footer's height, sets the footer to half
        /// the form width, and shows the add-key view.
        /// </summary>
        private void LoadFormLayout()
        {
            this.Size = new Size(pnlAddKey.Width, pnlAddKey.Height + ucFormFooter1.Height);
            ucFormFooter1.Width = Width / 2;

            SetAddKeyView();
        }
        private async void frmApiKeyV2_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                SaveFormLayout();
            }
            catch (Exception ex) { try { await WinFormsServiceProvider.Logger.Error(ex, nameof(frmApiKeyV2_FormClosing)); } catch { } }
        }
        /// <summary>
        /// Finds this form's layout entry by form name, creating and registering one if none
        /// exists, stores the AdvancedView flag and saves the user settings.
        /// </summary>
        private void SaveFormLayout()
        {
            var forms = UserSettings.Instance.FormLayoutSettings;
            var formSettings = forms.SingleOrDefault(x => x.FormName == this.Name);
            if (formSettings == null)
            {
                formSettings = new FormLayoutSettings();
                formSettings.FormName = this.Name;
                UserSettings.Instance.FormLayoutSettings.Add(formSettings);
            }
            formSettings.CustomProperties["AdvancedView"] = _advancedView;

            UserSettings.Instance.Save();
        }
        /// <summary>
        /// The Validate button starts a first attempt with empty parameters; any exception is
        /// logged with the exchange and site.
        /// </summary>
        private async void btnValidate_Click(object sender, EventArgs e)
        {
            try
            {
                var validationParameters = new ValidationParameters();
                await ValidateKey(1, validationParameters);
            }
            catch (Exception ex) { try { await WinFormsServiceProvider.Logger.Error("Caught Exception when validating key for " + _keyWorkingCopy.ExchangeName.ToString() + " " + _keyWorkingCopy.Site.ToString() + ": " + ex.ToString(), nameof(btnValidate_Click)); } catch { } }
        }
        /// <summary>
        /// Validates the working copy through the key manager, shows the outcome on the label, and
        /// merges details returned by the server into the key and the form. attemptNumber limits
        /// the ExchangeName.KrakenSpot 2FA prompt to one retry: attempt 1 may prompt and recurse as
        /// attempt 2, and attempt 2 takes the plain error path. The finally block re-enables the
        /// Validate button on every exit, including the early returns.
        /// </summary>
        private async Task ValidateKey(int attemptNumber, ValidationParameters validationParameters)
        {
            try
            {
                // The working copy is refreshed first so the exchange, site and credentials being
                // checked match the form.
                UpdateKeyFromForm();

                btnValidate.Enabled = false;
                lblValidating.Visible = true;
                lblValidating.ForeColor = ThemeColors.LBL_HeaderColor;
                // Clearing the message also resets _allowLabelClick, so a stale shortened message
                // cannot be opened by a click.
                SetValidationLabelMessage("");
                lblValidating.Image = ThemeIcons.GetGif(ThemeGifTypes.LoadingOption5_16);
                // With no exchange or an empty account name, the input is flagged and the spinner
                // is removed without calling the server, leaving _valid unchanged.
                if (ucSelectedExchange.SelectedItem == null)
                {
                    ucSelectedExchange.IsError = true;
                    lblValidating.Image = null;
                    lblValidating.Visible = false;
                    btnValidate.Enabled = true;
                    return;
                }
                if (string.IsNullOrEmpty(ucAccountName.Text))
                {
                    ucAccountName.IsError = true;
                    lblValidating.Image = null;
                    lblValidating.Visible = false;
                    btnValidate.Enabled = true;
                    return;
                }
                
                SWApiKeyValidationResultInfo swKeyInfo = new SWApiKeyValidationResultInfo();

                // Any exception from validation becomes an invalid result; only an
                // ExchangeException supplies error text, so other failures show a plain "Invalid".
                try
                {
                    swKeyInfo = await _keyManager.ValidateApiKey(_keyWorkingCopy, validationParameters);
                }
                catch (Exception ex)
                {
                    swKeyInfo.Valid = false;
                    if (ex is ExchangeException exchangeException)
                    {
                        swKeyInfo.Error = exchangeException.ExchangeError.ExchangeErrorMessage;
                    }
                }

                _valid = swKeyInfo.Valid;

                lblValidating.Image = null;
                if (swKeyInfo.Valid)
                {
                    lblValidating.ForeColor = Color.Green;
                    SetValidationLabelMessage("Valid");
                }
                else
                {
                    lblValidating.ForeColor = Color.Firebrick;
                    SetValidationLabelMessage("Invalid");
                }
                _keyWorkingCopy.Valid = swKeyInfo.Valid;
                // Server details overwrite the working copy only when present: default dates, null
                // strings and a UserID of 0 keep the existing values.
                if (swKeyInfo.Created != default(DateTime))
                {
                    _keyWorkingCopy.Created = swKeyInfo.Created;
                }
                if (swKeyInfo.Expiry != default(DateTime))
                {
                    _keyWorkingCopy.Expiry = swKeyInfo.Expiry;
                }
                if (swKeyInfo.EmailAddress != null)
                {
                    _keyWorkingCopy.Email = swKeyInfo.EmailAddress;
                }
                if (swKeyInfo.Name != null)
                {
                    _keyWorkingCopy.Name = swKeyInfo.Name;
                }
                if (swKeyInfo.Permissions != null)
                {
                    _keyWorkingCopy.Permissions = swKeyInfo.Permissions;
                }
                if (swKeyInfo.UserID != 0)
                {
                    _keyWorkingCopy.UserID = swKeyInfo.UserID;
                }
                // The form is refreshed from the merged working copy so server-supplied dates,
                // email, permissions and user ID appear at once.
                ucPermissions.Text = _keyWorkingCopy.Permissions;
                ucDateCreated.Text = (_keyWorkingCopy.Created)?.ToString("dd MMM yyyy - HH:mm") ?? "";
                ucDateCreated.Tag = _keyWorkingCopy.Created;
                ucExpiryDate.Text = (_keyWorkingCopy.Expiry)?.ToString("dd MMM yyyy - HH:mm") ?? "";
                ucExpiryDate.Tag = _keyWorkingCopy.Expiry;
                ucEmail.Text = _keyWorkingCopy.Email;
                ucUserID.Text = _keyWorkingCopy.UserID != 0 ? _keyWorkingCopy.UserID.ToString() : "";
                if (!swKeyInfo.Valid)
                {
                    if (!String.IsNullOrEmpty(swKeyInfo.Error))
                    {
                        _validationError = swKeyInfo.Error;
                        // Example: the first attempt on KrakenSpot returns an error mentioning
                        // "2FA", so the user is asked for a code and validation reruns as attempt
                        // 2, carrying the returned Tag as the challenge. If the dialog is
                        // cancelled nothing more happens and the label still reads "Invalid".
                        if (_keyWorkingCopy.ExchangeName == ExchangeName.KrakenSpot && _validationError.Contains("2FA") && attemptNumber <= 1)
                        {
                            swMessageBox.Show(_validationError, "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            using (var form = new frmTextFeedback("Please enter 2FA Code", "2FA Code:"))
                            {
                                if (form.ShowDialog(this) == DialogResult.OK)
                                {
                                    var tfaCode = form.TextFeedback;
                                    var validationParams = new ValidationParameters();
                                    validationParams.TwoFactorAuthenticationCode = tfaCode;
                                    validationParams.Challenge = swKeyInfo.Tag;
                                    // The retry again calls UpdateKeyFromForm and repeats the
                                    // whole flow, so its result replaces this attempt's label text
                                    // and _valid.
                                    await ValidateKey(++attemptNumber, validationParams);
                                }
                            }
                        }
                        else
                        {
                            // Errors outside the 2FA case are shown as "Invalid: " plus the text,
                            // which may shorten it and open a message box, and are then logged.
                            String formattedError = "Invalid: " + swKeyInfo.Error;
                            SetValidationLabelMessage(formattedError);
                            await WinFormsServiceProvider.Logger.Error($"Error validating key on {_keyWorkingCopy.ExchangeName} {_keyWorkingCopy.Site}: {swKeyInfo.Error}", nameof(ValidateKey));
                            return;
                        }
                    }
                }
                else
                {
                    // A successful validation clears the stored error, which is written back to
                    // the key on the next UpdateKeyFromForm.
                    _validationError = "";
                }
            }
            finally
            {
                btnValidate.Enabled = true;
            }
        }
        /// <summary>
        /// Shows a message on the validation label, shortening it when it does not fit. The full
        /// text always goes into the label's Tag; when shortening was needed, clicking the label is
        /// enabled and the full message is also shown at once in a message box.
        /// </summary>
        private void SetValidationLabelMessage(string message)
        {
            this._allowLabelClick = false;
            this.lblValidating.Tag = message;

            var areaSize = this.lblValidating.ClientRectangle;
            var fullSize = TextRenderer.MeasureText(message, this.lblValidating.Font, areaSize.Size, TextFormatFlags.TextBoxControl);
            // Both height and width must be strictly inside the label for the text to be shown
            // unchanged; an empty message always fits and simply clears the label.
            if (fullSize.Height < this.lblValidating.Height && fullSize.Width < this.lblValidating.Width)
            {
                this.lblValidating.Text = message;
                return;
            }
            // find the text length that fits in area
            var wordReplacedMessage = message.Replace("\r\n", "").Replace("\n", "");
            var newString = wordReplacedMessage;
            var cutCount = 1;
            // Each pass drops one more character from the end of the line-break-free text and
            // appends "... Click for more", measuring again until it fits. Example: if the text
            // fits only once 40 characters are dropped, the loop runs 40 times and cutCount ends
            // at 41.
            while (fullSize.Height > this.lblValidating.Height || fullSize.Width > this.lblValidating.Width)
            {
                newString = wordReplacedMessage.Remove(wordReplacedMessage.Length - cutCount, cutCount) + "... Click for more";
                fullSize = TextRenderer.MeasureText(newString, this.lblValidating.Font, areaSize.Size, TextFormatFlags.TextBoxControl);
                cutCount += 1;
            }

            this._allowLabelClick = true;
            this.lblValidating.Text = newString;
            swMessageBox.Show(message, "Invalid API Key", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        /// <summary>
        /// Opens the full message kept in the Tag, but only while the label shows a shortened
        /// version.
        /// </summary>
        private async void lblValidating_Click(object sender, EventArgs e)
        {
            try
            {
                if (!this._allowLabelClick) return;
                if (this.lblValidating.Tag == null) return;

                swMessageBox.Show(this.lblValidating.Tag.ToString(), "Invalid API Key", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex) { try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(lblValidating_Click)); } catch { } }
        }
        /// <summary>
        /// Shows the key-entry panel; the accept text depends on whether the key is new, and Cancel
        /// regains its normal meaning.
        /// </summary>
        private void SetAddKeyView()
        {
            pnlAddKey.Dock = DockStyle.Fill;
            pnlAddKey.Visible = true;
            pnlExtraInfo.Visible = false;

            ucFormFooter1.CancelButtonText = "Cancel";
            ucFormFooter1.AcceptButtonText = _isNewKey ? "Add Key" : "Update Key";
        }
        /// <summary>
        /// Shows the tags and extra-details panel; Cancel becomes "Back", which
        /// ucFormFooter1_Cancel_Click turns into a return to the key panel.
        /// </summary>
        private void SetAdditionalInfoView()
        {
            pnlExtraInfo.Dock = DockStyle.Fill;
            pnlExtraInfo.Visible = true;
            pnlAddKey.Visible = false;

            ucFormFooter1.CancelButtonText = "Back";
        }
        private async void btnAdditionalInfo_Click(object sender, EventArgs e)
        {
            try
            {
                SetAdditionalInfoView();
            }
            catch (Exception ex) { try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnAdditionalInfo_Click)); } catch { } }
        }
        /// <summary>
        /// Asks for a tag name and adds it already checked; a name that is already listed is
        /// ignored, so duplicates never appear.
        /// </summary>
        private async void btnAddTag_Click(object sender, EventArgs e)
        {
            try
            {
                using (var form = new frmInputBox())
                {
                    form.Title = "Create New Tag";
                    form.PlaceHolderText = "Tag Name";
                    form.TextBoxIcon = "🏷";
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        // Matching is exact and case-sensitive, since it uses the string list's
                        // Contains.
                        if (!clbTags.Items.Cast<string>().ToList().Contains(form.Value))
                        {
                            var index = clbTags.Items.Add(form.Value);
                            clbTags.SetItemChecked(index, true);
                        }
                    }
                }
            }
            catch (Exception ex) { try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnAddTag_Click)); } catch { } }
        }
        /// <summary>
        /// On the key panel Cancel closes the dialog; on the extra-info panel it only switches back
        /// to the key panel.
        /// </summary>
        private async void ucFormFooter1_Cancel_Click(object sender, EventArgs e)
        {
            try
            {
                if (pnlAddKey.Visible)
                {
                    DialogResult = DialogResult.Cancel;
                    return;
                }
                SetAddKeyView();
            }
            catch (Exception ex) { try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ucFormFooter1_Cancel_Click)); } catch { } }
        }
        /// <summary>
        /// Saves the form into the working copy, returns to the key panel so validation feedback is
        /// visible, requires an account name, validates, confirms an invalid key with the user,
        /// then adds or updates it.
        /// </summary>
        private async void ucFormFooter1_Accept_Click(object sender, EventArgs e)
        {
            try
            {
                UpdateKeyFromForm();
                if (!pnlAddKey.Visible)
                {
                    SetAddKeyView();
                }
                if (String.IsNullOrEmpty(ucAccountName.Text))
                {
                    ucAccountName.IsError = true;
                    return;
                }
                // Null parameters are passed here, while the Validate button passes an empty
                // ValidationParameters object.
                await ValidateKey(1, null);

                // Null means validation never produced a result, for example when no exchange was
                // selected; it is logged and treated as invalid.
                if (_valid == null)
                {
                    await WinFormsServiceProvider.Logger.Error($"Add Key: Can not validate key on {_keyWorkingCopy.ExchangeName} {_keyWorkingCopy.Site}.", nameof(ucFormFooter1_Accept_Click));
                    _valid = false;
                }

                if (_valid.Value == false)
                {
                    if (swMessageBox.Show("You are about to add an invalid Key. Are you sure you would like to add it?", "Invalid Key", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                    {
                        return;
                    }
                }
                if (_isNewKey)
                {
                    // A null result from AddKey leaves the dialog open with no message; any other
                    // result closes it with OK.
                    var result = (await _keyManager.AddKey(_keyWorkingCopy));
                    if (result != null)
                    {
                        DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    bool loadAfterUpdate = false;
                    // A key loaded in SubWay is unloaded using the original key before the update
                    // and reloaded from the working copy afterwards.
                    if (WinFormsServiceProvider.SubWay.IsLoaded(_key.UniqueId))
                    {
                        await WinFormsServiceProvider.SubWay.UnloadKey(_key.GetApiKeyDTO());
                        loadAfterUpdate = true;
                    }
                    await _keyManager.UpdateKey(_keyWorkingCopy);
                    if (loadAfterUpdate)
                    {
                        // The reload runs in the background and is not awaited, so the dialog
                        // closes before it finishes; its errors are only logged.
                        var tsk = Task.Run(async () =>
                        {
                            try
                            {
                                await WinFormsServiceProvider.SubWay.LoadKeys(new List<ApiKeyDTO>() { _keyWorkingCopy });
                            }
                            catch (Exception ex) { try { await WinFormsServiceProvider.Logger.Error(ex, nameof(ucFormFooter1_Accept_Click)); } catch { } }
                        });
                    }
                }

                // Reached by both the add and update paths; setting DialogResult closes the modal
                // dialog.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, nameof(ucFormFooter1_Accept_Click));
                    swMessageBox.Show("Failed to add new key. Check logs for more details");
                }
                catch { }
            }
        }
        private async void ucSelectedExchange_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                SetFormPropertiesAfterSelectedExchangeChanged();
            }
            catch (Exception ex) { try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ucSelectedExchange_SelectedItemChanged)); } catch { } }
        }
        /// <summary>
        /// Adjusts the key inputs to the selected exchange: testnet availability, Zapper layout,
        /// the third entry, which fields accept typing, placeholder names and which details are
        /// left to the server.
        /// </summary>
        private void SetFormPropertiesAfterSelectedExchangeChanged()
        {
            lblValidating.Visible = false;

            SetAllTextBoxesAsValid();

            // An ExchangeName in SelectedItem is mapped back to its detail record; an
            // ExchangeDetail is used as is.
            var selectedExchange = ucSelectedExchange.SelectedItem is ExchangeName exchangeNameType ?
                _exchangeDetails.Where(x => x.Name == exchangeNameType).FirstOrDefault() :
                (ExchangeDetail)ucSelectedExchange.SelectedItem;
            rbtnTestnet.Enabled = selectedExchange.HasTestNet;
            // When the exchange has no testnet, Live is forced so a hidden Test choice cannot be
            // saved.
            if (!rbtnTestnet.Enabled)
            {
                rbtnTestnet.Checked = false;
                rbtnLive.Checked = true;
            }

            // The Zapper panel is first hidden and detached to the form, then placed back into row
            // 1 of the key table only for Zapper, moving the account, key ID and secret rows down
            // by one.
            this.pnlZapper.Visible = false;
            this.pnlZapper.Parent = this;
            tableLayoutPanel1.SetRow(this.pnlZapper, -1);
            if (selectedExchange.Name == ExchangeName.Zapper)
            {
                tableLayoutPanel1.SetRow(ucKeySecret, 4);
                tableLayoutPanel1.SetRow(ucKeyID, 3);
                tableLayoutPanel1.SetRow(ucAccountName, 2);
                this.pnlZapper.Parent = this.tableLayoutPanel1;
                tableLayoutPanel1.SetRow(this.pnlZapper, 1);
                this.pnlZapper.Visible = true;
                this.pnlZapper.Dock = DockStyle.Fill;
            }
            else
            {
                tableLayoutPanel1.SetRow(ucAccountName, 1);
                tableLayoutPanel1.SetRow(ucKeyID, 2);
                tableLayoutPanel1.SetRow(ucKeySecret, 3);
            }

            ucThirdEntry.Visible = selectedExchange.UsesThirdEntry;
            ucThirdEntry.Enabled = selectedExchange.UsesThirdEntry;
            ucThirdEntry.PlaceHolderText = selectedExchange.ThirdEntryText;

            // Secret entry is disabled for Luno, Zapper and CustomBalance; every other exchange
            // accepts a secret.
            var enableKeyInput = selectedExchange.Name != ExchangeName.Luno && selectedExchange.Name != ExchangeName.Zapper && selectedExchange.Name != ExchangeName.CustomBalance;

            ucKeyID.Enabled = true;
            if (selectedExchange.Name == ExchangeName.CustomBalance)
            {
                ucKeyID.Enabled = false;
                // A new custom balance gets a 32-character ID, a GUID with its four dashes
                // removed; an existing one keeps the ID remembered by UpdateFormFromKey.
                ucKeyID.Text = (String.IsNullOrEmpty(_customBalanceID)) ? Guid.NewGuid().ToString().Replace("-", "") : _customBalanceID;
                ucKeySecret.Enabled = false;
            }
            ucKeySecret.Enabled = enableKeyInput;

            if (!String.IsNullOrEmpty(selectedExchange.PrivateKeyName))
            {
                ucKeySecret.PlaceHolderText = (selectedExchange.PrivateKeyName) ?? "";
            }
            else
            {
                ucKeySecret.PlaceHolderText = "Secret Key";
            }
            ucKeyID.PlaceHolderText = (selectedExchange.PublicKeyName) ?? "";

            // Fields the exchange can supply itself are disabled, since validation fills them in.
            ucPermissions.Enabled = !selectedExchange.CanGetPermissionsFromServer;
            ucEmail.Enabled = !selectedExchange.CanGetEmailFromServer;
            ucDateCreated.Enabled = !selectedExchange.CanGetCreatedFromServer;
            ucExpiryDate.Enabled = !selectedExchange.CanGetExpiryFromServer;

            List<string> serverInfo = new List<string>();
            List<string> userInfo = new List<string>();
            Action<bool, string> regLabel = (fromServer, infoName) =>
            {
                if (fromServer)
                {
                    serverInfo.Add(infoName);
                }
                else
                {
                    userInfo.Add(infoName);
                }
            };
            regLabel(selectedExchange.CanGetEmailFromServer, "Email Address");
            regLabel(selectedExchange.CanGetKeyNameFromServer, selectedExchange.KeyNameText);
            regLabel(selectedExchange.CanGetPermissionsFromServer, "Permissions");
        }
        /// <summary>
        /// Clears the error flag on each swTextBox found in the form's own Controls collection.
        /// </summary>
        private void SetAllTextBoxesAsValid()
        {
            foreach (Control c in Controls)
            {
                var txtBox = c as swTextBox;
                if (txtBox != null)
                {
                    txtBox.IsError = false;
                }
            }
        }
        /// <summary>
        /// Toggles masking of the secret; the icon is picked from the state before the toggle, so
        /// unmasking shows the hide icon and masking shows the show icon.
        /// </summary>
        private async void btnShowSecret_Click(object sender, EventArgs e)
        {
            try
            {
                var currentPassword = ucKeySecret.UsePasswordChar;
                btnShowSecret.Image = currentPassword ? Resources.Hide_Green : Resources.Show_Green;
                ucKeySecret.UsePasswordChar = !currentPassword;
                btnShowSecret.Invalidate();
            }
            catch (Exception ex) { try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnShowSecret_Click)); } catch { } }
        }
    }
}
