/*
 * Dialog for adding or editing an exchange API key, working on a cloned ApiKey so the caller's key
 * changes only through the key manager on accept. The constructor fills the exchange list and
 * tags, then UpdateFormFromKey copies the working key into the controls, and UpdateKeyFromForm
 * copies them back before validation or saving. Choosing an exchange reshapes the fields through
 * SetFormPropertiesAfterSelectedExchangeChanged. ValidateKey asks the key manager to check the
 * key, merges any details the server returns, and may prompt once for a Bitmex 2FA code. The
 * footer switches between the key view and the tags/extra-info view, and Accept validates,
 * confirms invalid keys, then adds or updates the key.
 */
using Newtonsoft.Json;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.Messaging;
using Sandwich.PortfolioManager.Forms.ExchangeDetailForms;
using Sandwich.Services;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using MITEVEX.Engine.Authenticator;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Messaging;
using MITEVEX.Engine.Services.Telegram.Bot;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms
{
	public partial class frmApiKey : Form
	{
		/// <summary>
		/// Set only by SetValidationLabelMessage; lblValidating_Click does nothing unless it is
		/// true.
		/// </summary>
		private bool _allowLabelClick;
		/// <summary>
		/// Last error text from validation, stored on the working key; cleared to "" after a
		/// successful validation.
		/// </summary>
		private string _validationError;
		private bool _advancedView;
		/// <summary>
		/// Holds the stored Id of a CustomBalance key so reselecting CustomBalance keeps it instead
		/// of generating a new one.
		/// </summary>
		private string _customBalanceID;
		private List<ExchangeDetail> _exchangeDetails;
		/// <summary>
		/// Null means no validation result yet; Accept treats null as invalid after logging.
		/// </summary>
		private bool? _valid;
		private bool _isNewKey;
		/// <summary>
		/// Assigned from the KeyFileManager singleton in the constructor and used for validation,
		/// adding and updating.
		/// </summary>
		public KeyFileManager _keyManager { get; set; }

		/// <summary>
		/// Base address drawn in lblDydx and copied with a LIVE or TEST suffix.
		/// </summary>
		private const string DYDX_URL = "https://dydx.signing-portal.example/";

		#region Keys

		/// <summary>
		/// The key passed in, or a fresh one for a new key; it is only read later, for its DTO when
		/// reloading a loaded key.
		/// </summary>
		private ApiKey _key;
		/// <summary>
		/// All edits and validation results go here; for an edit it is a clone, so Cancel leaves
		/// the caller's key unchanged.
		/// </summary>
		private ApiKey _keyWorkingCopy;

		#endregion Keys

		public frmApiKey(ApiKey key = null)
		{
			InitializeComponent();

			// Move hidden close button to back so no garbage appears when form opens
			// (If it stays at the front garbage will appear and go away instantly after form is created)
			btnHiddenClose.SendToBack();

			// Must be set before UpdateFormFromKey, which picks the first exchange for new keys.
			_isNewKey = key == null;
			SetColours();

			// Wire any controls theme change events
			ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

			// Load Key Manager
			_keyManager = KeyFileManager.Instance;

			// Load color tags into form
			clbTags.Items.Clear();
			// Tags are loaded before UpdateFormFromKey so the key's groups can be matched and
			// checked.
			clbTags.Items.AddRange(_keyManager.GetAllGroups().ToArray());

			if (key != null)
			{
				// We are editing an existing key
				lblTitle.Text = "Edit Key";
				ucFormFooter1.AcceptButtonText = "Save";
				_key = key;
				// Clone keeps the original free of unsaved edits.
				_keyWorkingCopy = key.Clone();
			}
			else
			{
				// New Key
				_key = new ApiKey();
				_keyWorkingCopy = new ApiKey();
				// Both objects share one GUID so the new key keeps a single identity.
				_keyWorkingCopy.GUID = _key.GUID;
			}

			var cateredForExchanges = CredentialsManager.Instance.GetPermissionedCateredForExchanges();
			// Only exchanges the credentials manager permits, sorted by the text of their name;
			// UpdateFormFromKey needs this list filled first.
			_exchangeDetails = Statics.AllExchangesDetails.Where(x => cateredForExchanges.Contains(x.Name)).OrderBy(x => x.Name.ToString()).ToList();

			foreach (var x in _exchangeDetails)
			{
				ucSelectedExchange.Add(x);
			}
			// User ID is never typed by the user; it is filled from the stored key or from
			// validation results.
			ucUserID.Enabled = false;

			UpdateFormFromKey();
		}

		/// <summary>
		/// Copies the working key into the controls and selects its exchange, which also runs the
		/// per-exchange field setup.
		/// </summary>
		private void UpdateFormFromKey()
		{
			if (_keyWorkingCopy.ExchangeName == ExchangeName.CustomBalance)
			{
				_customBalanceID = _keyWorkingCopy.Id;
			}
			ucKeyID.Text = _keyWorkingCopy.Id;
			ucKeySecret.Text = _keyWorkingCopy.Secret;
			ucAccountName.Text = _keyWorkingCopy.AccountName;
			ucDescription.Text = _keyWorkingCopy.Description;
			// Any site other than Live checks Testnet.
			rbtnLive.Checked = _keyWorkingCopy.Site == ExchangeSite.Live;
			rbtnTestnet.Checked = !rbtnLive.Checked;
			if (_exchangeDetails == null)
			{
				throw new Exception("This is not expected");
			}

			// A new key takes the first exchange alphabetically, and First() throws if the list is
			// empty; an edit looks up its own exchange and gets null if it is not in the permitted
			// list.
			var ex = _isNewKey ? _exchangeDetails.First() : _exchangeDetails.SingleOrDefault(x => x.Name == _keyWorkingCopy.ExchangeName);
			if (ex != null)
			{
				ucSelectedExchange.SelectedItem = ex;
				SetFormPropertiesAfterSelectedExchangeChanged();
			}
			if (ex == null)
				throw new Exception("Exchange not catered for!");

			_validationError = _keyWorkingCopy.ValidationError;

			// Groups are matched to tags by exact string equality; groups with no matching tag
			// stay unchecked, and UpdateKeyFromForm later rebuilds Groups from checked tags only.
			if (_keyWorkingCopy.Groups?.Count > 0 && clbTags.Items.Count > 0)
			{
				foreach (string t in _keyWorkingCopy.Groups)
				{
					for (int i = 0; i < clbTags.Items.Count; i++)
					{
						if (clbTags.Items[i].ToString() == t)
						{
							clbTags.SetItemChecked(i, true);
						}
					}
				}
			}

			// Text shows the formatted date while Tag keeps the DateTime itself, so
			// UpdateKeyFromForm restores the exact value instead of parsing the text.
			ucDateCreated.Text = _keyWorkingCopy.Created?.ToString("dd MMM yyyy - HH:mm") ?? "";
			ucDateCreated.Tag = _keyWorkingCopy.Created;

			ucExpiryDate.Text = _keyWorkingCopy.Expiry?.ToString("dd MMM yyyy - HH:mm") ?? "";
			ucExpiryDate.Tag = _keyWorkingCopy.Expiry;

			ucThirdEntry.Enabled = ex.ThirdEntryEnabled;
			ucThirdEntry.PlaceHolderText = ex.ThirdEntryText;
			ucThirdEntry.Text = _keyWorkingCopy.ThirdEntry;

			ucEmail.Text = _keyWorkingCopy.Email;
			ucPermissions.Text = _keyWorkingCopy.Permissions;
			ucLabel.Text = _keyWorkingCopy.Name;
			// A UserID of 0 means none and is shown as empty text.
			ucUserID.Text = _keyWorkingCopy.UserID != 0 ? _keyWorkingCopy.UserID.ToString() : "";
		}

		/// <summary>
		/// Copies every control back into the working key; ValidateKey and Accept call it first so
		/// typed edits are not lost.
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

			// SelectedItem is an ExchangeName when set by the CustomBalance constructor and an
			// ExchangeDetail when set from the list, so both forms are handled.
			if (ucSelectedExchange.SelectedItem is ExchangeName)
			{
				var ex = (ExchangeName)ucSelectedExchange.SelectedItem;
				_keyWorkingCopy.ExchangeName = ex;
			}
			else
			{
				_keyWorkingCopy.ExchangeName = ((ExchangeDetail)ucSelectedExchange.SelectedItem).Name;
			}

			// Rebuilt from scratch, so unchecked tags are removed from the key.
			_keyWorkingCopy.Groups = new List<string>();
			for (int i = 0; i < clbTags.Items.Count; i++)
			{
				if (clbTags.GetItemChecked(i)) { _keyWorkingCopy.Groups.Add(clbTags.Items[i].ToString()); }
			}
			_keyWorkingCopy.ThirdEntry = ucThirdEntry.Text;
			_keyWorkingCopy.Email = ucEmail.Text;
			_keyWorkingCopy.Name = ucLabel.Text;
			_keyWorkingCopy.Permissions = ucPermissions.Text;
			_keyWorkingCopy.AccountName = ucAccountName.Text;
			_keyWorkingCopy.Valid = _valid;
			// An empty text box means no date; otherwise the DateTime stored in Tag is used.
			_keyWorkingCopy.Created = ucDateCreated.Text == "" ? null : (DateTime?)ucDateCreated.Tag;
			_keyWorkingCopy.Expiry = ucExpiryDate.Text == "" ? null : (DateTime?)ucExpiryDate.Tag;
			_keyWorkingCopy.ValidationError = _validationError;
			// Empty text maps to 0; otherwise the text is converted to a long.
			_keyWorkingCopy.UserID = !String.IsNullOrEmpty(ucUserID.Text) ? Convert.ToInt64(ucUserID.Text) : 0;
		}

		/// <summary>
		/// Runs on theme changes; errors are logged instead of thrown out of the event.
		/// </summary>
		private void ThemeColors_ThemeChanged(object sender, EventArgs e)
		{
			try
			{
				SetColours();
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		private void SetColours()
		{
			BackColor = ThemeColors.FRM_BackColor;
			pnlDydx.BackColor = ThemeColors.HoverLightGold;
			pnlFooterTopLine.BackColor = ThemeColors.FTR_SeparatorLineColor;
			pnlSepTags.BackColor = ThemeColors.FTR_SeparatorLineColor;
		}

		/// <summary>
		/// Starts as a new key, then locks the exchange picker to the given exchange; SelectedItem
		/// is set to the ExchangeName rather than its ExchangeDetail.
		/// </summary>
		public frmApiKey(ExchangeName customBalance) : this((ApiKey)null)
		{
			ucSelectedExchange.SelectedItem = _exchangeDetails.SingleOrDefault(x => x.Name == customBalance).Name;
			ucSelectedExchange.Enabled = false;
			SetFormPropertiesAfterSelectedExchangeChanged();
		}

		/// <summary>
		/// Load errors are logged so the dialog still opens.
		/// </summary>
		private void frmApiKeyV2_Load(object sender, EventArgs e)
		{
			try
			{
				LoadFormLayout();
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error(ex);
			}
		}

		/// <summary>
		/// Shrinks the form to the key panel plus footer; with the designer sizes, 719 by 439 plus
		/// a 49 high footer gives 719 by 488, and the footer gets 719 / 2 = 359 wide.
		/// </summary>
		private void LoadFormLayout()
		{
			Size = new Size(pnlAddKey.Width, pnlAddKey.Height + ucFormFooter1.Height);
			ucFormFooter1.Width = Width / 2;

			SetAddKeyView();
		}

		private void frmApiKeyV2_FormClosing(object sender, FormClosingEventArgs e)
		{
			try
			{
				SaveFormLayout();
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error(ex);
			}
		}

		/// <summary>
		/// Stores the AdvancedView flag under this form's Name, creating the settings entry the
		/// first time, then saves all user settings.
		/// </summary>
		private void SaveFormLayout()
		{
			FormLayoutSettings formLayoutSettings = UserSettings.Instance.FormLayoutSettings.SingleOrDefault(x => x.FormName == Name);
			if (formLayoutSettings == null)
			{
				formLayoutSettings = new FormLayoutSettings();
				formLayoutSettings.FormName = Name;
				UserSettings.Instance.FormLayoutSettings.Add(formLayoutSettings);
			}
			formLayoutSettings.CustomProperties["AdvancedView"] = _advancedView;

			UserSettings.Instance.Save();
		}

		#region Key Validation

		/// <summary>
		/// Async void event handler, so every exception is caught and logged here; failures are not
		/// shown to the user.
		/// </summary>
		private async void btnValidate_Click(object sender, EventArgs e)
		{
			try
			{
				var validationParameters = new ValidationParameters();
				await ValidateKey(1, validationParameters);
			}
			catch (Exception exc)
			{
				// Squash exception as this is not critical
				try
				{
					Loggers.Instance?.LoggerSync?.Error($"Caught Exception when validating key for {_keyWorkingCopy.ExchangeName} {_keyWorkingCopy.Site}: {exc.ToString()}", "btnValidate_Click");
				}
				catch (Exception) { }
			}
		}

		/// <summary>
		/// Validates the working key and shows the outcome in lblValidating. attemptNumber limits
		/// the Bitmex 2FA retry to one, and validationParameters carries the 2FA code and challenge
		/// on that retry.
		/// </summary>
		private async Task ValidateKey(int attemptNumber, ValidationParameters validationParameters)
		{
			try
			{
				UpdateKeyFromForm();

				btnValidate.Enabled = false;

				lblValidating.Visible = true;
				lblValidating.ForeColor = ThemeColors.LBL_HeaderColor;
				SetValidationLabelMessage("");
				lblValidating.Image = ThemeIcons.GetGif(ThemeGifTypes.LoadingOption5_16);

				// Both early returns hide the spinner and flag the missing field; the finally
				// block re-enables the button again as well.
				if (ucSelectedExchange.SelectedItem == null)
				{
					ucSelectedExchange.IsError = true;
					lblValidating.Image = null;
					lblValidating.Visible = false;
					btnValidate.Enabled = true;
					return;
				}
				else if (string.IsNullOrEmpty(ucAccountName.Text))
				{
					ucAccountName.IsError = true;
					lblValidating.Image = null;
					lblValidating.Visible = false;
					btnValidate.Enabled = true;
					return;
				}

				var result = new SWApiKeyInfo();
				try
				{
					// Any exception counts as invalid; only an ExchangeException supplies error
					// text for the label.
					result = await _keyManager.ValidateApiKey(_keyWorkingCopy, validationParameters);
				}
				catch (Exception e)
				{
					result.Valid = false;
					if (e is ExchangeException ex)
					{
						result.Error = ex.ExchangeError.ExchangeErrorMessage;
					}
				}
				_valid = result.Valid;
				lblValidating.Image = null;

				if (result.Valid)
				{
					lblValidating.ForeColor = Color.Green;
					SetValidationLabelMessage("Valid");
				}
				else
				{
					lblValidating.ForeColor = Color.Firebrick;
					SetValidationLabelMessage("Invalid");
				}

				_keyWorkingCopy.Valid = result.Valid;
				// A default DateTime means the server sent no date, so the stored value is kept;
				// null strings and a zero UserID are treated the same way.
				if (result.Created != new DateTime())
					_keyWorkingCopy.Created = result.Created;
				if (result.Expiry != new DateTime())
					_keyWorkingCopy.Expiry = result.Expiry;
				if (result.EmailAddress != null)
					_keyWorkingCopy.Email = result.EmailAddress;
				if (result.Name != null)
					_keyWorkingCopy.Name = result.Name;
				if (result.Permissions != null)
					_keyWorkingCopy.Permissions = result.Permissions;
				if (result.UserID != 0)
					_keyWorkingCopy.UserID = result.UserID;

				ucPermissions.Text = _keyWorkingCopy.Permissions;
				ucDateCreated.Text = _keyWorkingCopy.Created?.ToString("dd MMM yyyy - HH:mm") ?? "";
				ucDateCreated.Tag = _keyWorkingCopy.Created;

				ucExpiryDate.Text = _keyWorkingCopy.Expiry?.ToString("dd MMM yyyy - HH:mm") ?? "";
				ucExpiryDate.Tag = _keyWorkingCopy.Expiry;

				ucEmail.Text = _keyWorkingCopy.Email;
				ucUserID.Text = _keyWorkingCopy.UserID != 0 ? _keyWorkingCopy.UserID.ToString() : "";
				if (!result.Valid)
				{
					if (!string.IsNullOrEmpty(result.Error))
					{
						_validationError = result.Error;

						// Deal with 2FA
						if (_keyWorkingCopy.ExchangeName == ExchangeName.Bitmex
							&& _validationError.Contains("2FA")
							&& attemptNumber <= 1)
						{
							swMessageBox.Show(_validationError, "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Information);

							using (frmTextFeedback fTextFeedback = new frmTextFeedback("Please enter 2FA Code", "2FA Code:"))
							{
								if (fTextFeedback.ShowDialog(this) == DialogResult.OK)
								{
									var code = fTextFeedback.TextFeedback;


									// The server's Tag from this failed result goes back as the
									// challenge with the typed code.
									var validationParams = new ValidationParameters()
									{
										TwoFactorAuthenticationCode = code,
										Challenge = result.Tag
									};
									// The nested call updates _valid and the label itself;
									// returning afterwards keeps this call from overwriting them.
									await ValidateKey(++attemptNumber, validationParams);
								}
							}
							return;
						}

						var validationError = $"Invalid: {result.Error}";

						SetValidationLabelMessage(validationError);
						Loggers.Instance?.LoggerSync?.Error($"Error validating key on {_keyWorkingCopy.ExchangeName} {_keyWorkingCopy.Site}: {result.Error}", "ValidateKey");
					}
				}
				else
				{
					_validationError = "";
				}
			}
			finally
			{
				btnValidate.Enabled = true;
			}
		}

		/// <summary>
		/// Shows a validation message in the fixed-size label, shortening it when it does not fit;
		/// Tag keeps the full text for lblValidating_Click.
		/// </summary>
		private void SetValidationLabelMessage(string message)
		{
			_allowLabelClick = false;
			lblValidating.Tag = message;

			// dYdX "User does not exist" opens the sign-up prompt at once and keeps the label
			// clickable to show it again.
			if (IsDydxNotExistMessage(message))
			{
				_allowLabelClick = true;
				lblValidating.Text = message + ". Click for more information.";

				ShowDydxUserDoesNotExistMessage();
				return;
			}
			else if (IsDydxSignatureError(message))
			{
				_allowLabelClick = true;
				// For signature mismatches Tag holds an explanation instead, so a click shows that
				// help instead of the raw error.
				lblValidating.Tag = @"Mismatching signatures. The two messages were either: 

	• Not signed with the same ETH key

	• From the incorrect site (Live vs Test)

	• Not copied and pasted into the correct textboxes";
				message = message + ". Click for more information.";
			}

			var rect = lblValidating.ClientRectangle;
			var size = TextRenderer.MeasureText(message, lblValidating.Font, rect.Size, TextFormatFlags.WordBreak);
			// Fits only if the measured text is smaller than the label in both height and width.
			if (size.Height < lblValidating.Height && size.Width < lblValidating.Width)
			{
				lblValidating.Text = message;
				return;
			}

			var msg = message.Replace("\r\n", "").Replace("\n", "");
			var output = msg;
			var counter = 1;
			// Removes one more trailing character per pass and appends the suffix until it fits;
			// for a 120 character message whose first 70 characters fit, about 50 passes run.
			while (size.Height > lblValidating.Height || size.Width > lblValidating.Width)
			{
				output = msg.Remove(msg.Length - counter, counter) + "... Click for more";
				size = TextRenderer.MeasureText(output, lblValidating.Font, rect.Size, TextFormatFlags.WordBreak);
				counter++;
			}
			_allowLabelClick = true;
			lblValidating.Text = output;
			// After truncating, the full message is also shown at once in a message box.
			swMessageBox.Show(message, "Invalid API Key", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private void lblValidating_Click(object sender, EventArgs e)
		{
			try
			{
				if (!_allowLabelClick) { return; }

				if (lblValidating.Tag == null) { return; }

				var message = lblValidating.Tag.ToString();

				if (IsDydxNotExistMessage(message))
				{
					ShowDydxUserDoesNotExistMessage();
					return;
				}
				swMessageBox.Show(message, "Invalid API Key", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (Exception exc)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(exc);
			}
		}

		#endregion Key Validation

		#region Form Views (AddKey & Additional Info)

		/// <summary>
		/// Shows the key fields and sets the accept text by mode; Cancel here closes the dialog.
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
		/// Shows tags and extra info; the footer Cancel becomes Back, which returns to the key
		/// view.
		/// </summary>
		private void SetAdditionalInfoView()
		{
			pnlExtraInfo.Dock = DockStyle.Fill;
			pnlExtraInfo.Visible = true;
			pnlAddKey.Visible = false;
			ucFormFooter1.CancelButtonText = "Back";
		}

		private void btnAdditionalInfo_Click(object sender, EventArgs e)
		{
			try
			{
				SetAdditionalInfoView();
			}
			catch (Exception exc)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(exc);
			}
		}

		#endregion Form Views (AddKey & Additional Info)

		#region Tags

		/// <summary>
		/// Adds a typed tag to the list and checks it; a name already present, by exact match, is
		/// ignored.
		/// </summary>
		private void btnAddTag_Click(object sender, EventArgs e)
		{
			try
			{
				using (frmInputBox f = new frmInputBox())
				{
					f.Title = "Create New Tag";
					f.PlaceHolderText = "Tag Name";
					f.TextBoxIcon = "🏷";
					if (f.ShowDialog() == DialogResult.OK)
					{
						if (!clbTags.Items.Cast<string>().ToList().Contains(f.Value))
						{
							int num = clbTags.Items.Add(f.Value);
							clbTags.SetItemChecked(num, true);
						}
					}
				}
			}
			catch (Exception exc)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(exc);
			}
		}

		#endregion Tags

		#region Form Event Handlers (Cancel & Accept)

		/// <summary>
		/// Cancel closes the dialog only from the key view; from the extra-info view it acts as
		/// Back.
		/// </summary>
		private void ucFormFooter1_Cancel_Click(object sender, EventArgs e)
		{
			try
			{
				if (pnlAddKey.Visible)
				{
					DialogResult = DialogResult.Cancel;
				}
				else
				{
					SetAddKeyView();
				}
			}
			catch (Exception exc)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(exc);
			}
		}

		/// <summary>
		/// Saves the key. The key view is shown first so the validation label is visible, then the
		/// key is validated, an invalid key needs confirmation, and it is added or updated.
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

				if (string.IsNullOrEmpty(ucAccountName.Text))
				{
					ucAccountName.IsError = true;
				}
				else
				{
					// Passing null parameters means no 2FA data on this first attempt.
					await ValidateKey(1, null);
					// _valid stays null when validation stopped before a result, such as a missing
					// exchange; that case is logged and treated as invalid.
					if (!_valid.HasValue)
					{
						Loggers.Instance?.LoggerSync?.Error($"Add Key: Can not validate key on {_keyWorkingCopy.ExchangeName} {_keyWorkingCopy.Site}.", "ucFormFooter1_Accept_Click");
						_valid = false;
					}
					if (!_valid.Value)
					{
						var result = swMessageBox.Show("You are about to add an invalid Key. Are you sure you would like to add it?", "Invalid Key", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
						if (result == DialogResult.Cancel)
							return; // exit
					}

					if (_isNewKey)
					{
						// The dialog closes with OK only if the key manager reports the add
						// succeeded; otherwise it stays open.
						if (await _keyManager.AddKey(_keyWorkingCopy))
						{
							DialogResult = DialogResult.OK;
						}
					}
					else
					{
						var keysReloadSandwich = false;
						// A key in use by SandwichManager is unloaded before updating and reloaded
						// afterwards with the new values.
						if (SandwichManager.Instance.IsLoaded(_key.GetDTO()))
						{
							await SandwichManager.Instance.RemoveKeys(new List<ApiKeyDTO>() { _key.GetDTO() });
							keysReloadSandwich = true;
						}
						await _keyManager.UpdateKey(_keyWorkingCopy, false);
						if (keysReloadSandwich)
						{
							// The reload runs in the background and is not awaited, so the dialog
							// closes at once; its errors are only logged.
							Task.Run(async () =>
							{
								try
								{
									await SandwichManager.Instance.LoadKeys(new List<ApiKeyDTO>() { _keyWorkingCopy.GetDTO() });
								}
								catch (Exception exc)
								{
									Loggers.Instance?.LoggerSync?.Error(exc, "ucFormFooter1_Accept_Click");
								}
							});
						}

						DialogResult = DialogResult.OK;
					}
				}
			}
			catch (Exception exc)
			{
				Loggers.Instance?.LoggerSync?.Error(exc);
			}
		}

		#endregion Form Event Handlers (Cancel & Accept)

		#region Exchange Details Events

		private void ucSelectedExchange_SelectedItemChanged(object sender, EventArgs e)
		{
			try
			{
				SetFormPropertiesAfterSelectedExchangeChanged();
			}
			catch (Exception exc)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(exc);
			}
		}

		/// <summary>
		/// Reconfigures the form for the selected exchange: testnet choice, the dYdX panel and row
		/// order, the third entry, key field state and placeholders, and which fields the server
		/// fills.
		/// </summary>
		private void SetFormPropertiesAfterSelectedExchangeChanged()
		{
			lblValidating.Visible = false;
			SetAllTextBoxesAsValid();

			// Handles SelectedItem as either an ExchangeName, looked up in _exchangeDetails, or an
			// ExchangeDetail.
			var exchange = ucSelectedExchange.SelectedItem is ExchangeName
				? (ExchangeDetail)_exchangeDetails.Where(x => x.Name == (ExchangeName)ucSelectedExchange.SelectedItem).FirstOrDefault()
				: (ExchangeDetail)ucSelectedExchange.SelectedItem;

			// Exchanges without a testnet force Live.
			rbtnTestnet.Enabled = exchange.HasTestNet;
			if (!rbtnTestnet.Enabled)
			{
				rbtnTestnet.Checked = false;
				rbtnLive.Checked = true;
			}

			#region dYdX

			if (exchange.Name == ExchangeName.dydxV3)
			{
				// For dYdX the account, key ID and secret are moved down one row so pnlDydx can
				// take row 1.
				tableLayoutPanel1.SetRow(ucKeySecret, 4);
				tableLayoutPanel1.SetRow(ucKeyID, 3);
				tableLayoutPanel1.SetRow(ucAccountName, 2);

				pnlDydx.Parent = tableLayoutPanel1;
				tableLayoutPanel1.SetRow(pnlDydx, 1);
				pnlDydx.Visible = true;

				pnlDydx.Dock = DockStyle.Fill;
			}
			else
			{
				pnlDydx.Visible = false;
				// Outside dYdX the panel is hidden, reparented to the form and taken out of the
				// table, and the fields go back to rows 1 to 3.
				pnlDydx.Parent = this;

				tableLayoutPanel1.SetRow(pnlDydx, -1);
				tableLayoutPanel1.SetRow(ucAccountName, 1);
				tableLayoutPanel1.SetRow(ucKeyID, 2);
				tableLayoutPanel1.SetRow(ucKeySecret, 3);
			}

			#endregion dYdX

			ucThirdEntry.Visible = exchange.ThirdEntryEnabled;
			ucThirdEntry.Enabled = exchange.ThirdEntryEnabled;
			ucThirdEntry.PlaceHolderText = exchange.ThirdEntryText;

			// Zonda, Liquid, GateIo and CustomBalance have the secret field disabled below.
			var notSecretKeysExchange = exchange.Name != ExchangeName.Zonda &&
										exchange.Name != ExchangeName.Liquid &&
										exchange.Name != ExchangeName.GateIo && exchange.Name != ExchangeName.CustomBalance;

			ucKeyID.Enabled = true;
			if (exchange.Name == ExchangeName.CustomBalance)
			{
				ucKeyID.Enabled = false;
				// A new CustomBalance key gets a GUID with its dashes removed, 32 hex characters,
				// as its Id; an existing one keeps its stored Id.
				ucKeyID.Text = string.IsNullOrEmpty(_customBalanceID) ? Guid.NewGuid().ToString().Replace("-", "") : _customBalanceID;
				ucKeySecret.Enabled = false;
			}

			ucKeySecret.Enabled = notSecretKeysExchange;
			if (!string.IsNullOrEmpty(exchange.PrivateKeyName))
			{
				ucKeySecret.PlaceHolderText = exchange.PrivateKeyName ?? "";
			}
			else
			{
				ucKeySecret.PlaceHolderText = "Secret Key";
			}
			ucKeyID.PlaceHolderText = exchange.PublicKeyName ?? "";

			// Advanced
			ucPermissions.Enabled = !exchange.CanGetPermissionsFromServer;
			ucEmail.Enabled = !exchange.CanGetEmailFromServer;
			ucDateCreated.Enabled = !exchange.CanGetCreatedFromServer;
			ucExpiryDate.Enabled = !exchange.CanGetExpiryFromServer;

			// Info needed
			List<string> serverInfo = new List<string>();
			List<string> userInfo = new List<string>();
			Action<bool, string> func = (fromServer, infoName) =>
			{
				if (fromServer)
					serverInfo.Add(infoName);
				else
					userInfo.Add(infoName);
			};
			func(exchange.CanGetEmailFromServer, "Email Address");
			func(exchange.CanGetKeyNameFromServer, exchange.KeyNameText);
			func(exchange.CanGetPermissionsFromServer, "Permissions");
		}

		/// <summary>
		/// Clears the error flag on text boxes found in the form's own Controls collection.
		/// </summary>
		private void SetAllTextBoxesAsValid()
		{
			foreach (var c in Controls)
			{
				if (c is swTextBox tb)
				{
					tb.IsError = false;
				}
			}
		}

		/// <summary>
		/// Paints the label's content itself: the prompt, the underlined address, then bold LIVE or
		/// TEST, each placed after the previous by its measured width.
		/// </summary>
		private void lblDydx_Paint(object sender, PaintEventArgs e)
		{
			Label lbl = (Label)sender;
			// Clearing Text keeps the designer placeholder text from being drawn under the custom
			// text.
			lbl.Text = "";
			string msg1 = "For onboarding signatures, please visit:  ";
			string msg2 = DYDX_URL;
			var rectangle = new Rectangle(0, 0, lbl.Width, lbl.Height);
			var font = lbl.Font;
			var msgSize = TextRenderer.MeasureText(msg1, font, new Size(1000, 1000), TextFormatFlags.NoPrefix);
			TextRenderer.DrawText(e.Graphics, msg1, font, rectangle, ThemeColors.PlainTextGray, TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter);

			font = new Font(font, FontStyle.Underline);
			rectangle.X += msgSize.Width;
			msgSize = TextRenderer.MeasureText(msg2, font, new Size(1000, 1000), TextFormatFlags.NoPrefix);
			TextRenderer.DrawText(e.Graphics, msg2, font, rectangle, ThemeColors.Black, TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter);

			//Now draw the LIVE or TEST indication
			msg1 = rbtnLive.Checked ? "LIVE" : "TEST";
			var color = ThemeColors.Black;

			font = new Font(font, FontStyle.Underline | FontStyle.Bold);
			rectangle.X += msgSize.Width;
			msgSize = TextRenderer.MeasureText(msg1, font, new Size(1000, 1000), TextFormatFlags.NoPrefix);
			TextRenderer.DrawText(e.Graphics, msg1, font, rectangle, color, TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter);

			// Widens the label to the end of the last segment plus 10 pixels of margin.
			lbl.Width = rectangle.X + msgSize.Width + 10; //just make sure the label does not cut off our texts..
		}

		/// <summary>
		/// Repaints lblDydx so its LIVE/TEST suffix follows the site choice.
		/// </summary>
		private void rbtnLive_CheckedChanged(object sender, EventArgs e)
		{
			lblDydx.Invalidate();
		}

		private void btnDydxCopyURL_Click(object sender, EventArgs e)
		{
			// The whole URL with its suffix is lowercased before copying.
			Clipboard.SetText((DYDX_URL + (rbtnLive.Checked ? "LIVE" : "TEST")).ToLower());
		}

		private void btnDydxWhatIsThis_Click(object sender, EventArgs e)
		{
			var message = @"In order to obtain a dYdX API key, you need to prove that you have the private key for your ETH address.

Sandwich does not keep or store your ETH private key, we ask your trusted crypto wallet (e.g. MetaMask) to provide that proof, hence the URL. Please copy and paste it in your browser containing your wallet extension.

The signing process here is similar to the onboarding process on dYdX's website.

We ask you to sign two messages:

    1) ""dYdX Onboarding"" (mandatory)
        - This will provide Read-Only access with the ability to cancel orders.
    2) ""dYdX STARK Key"" (optional)
        - This will provide full Read-Write access with trading ability.

Signing is free and does not create a transaction on the chain.

";
			swMessageBox.Show(message, "dYdX Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Asks whether to open the sign-up page; Yes opens it in the default browser through shell
		/// execution.
		/// </summary>
		private void ShowDydxUserDoesNotExistMessage()
		{
			var result = swMessageBox.Show(@"Your wallet is not signed up with dYdX yet.

First go and sign up on the website and then come load your API keys.

We would be thankful if you used Sandwich's affiliate link when you sign up.

https://dydx.exchange/r/VMKIUYIB 

Would you like to go to this link now?", "User does not exist", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

			if (result == DialogResult.Yes)
			{
				Process.Start(new ProcessStartInfo("https://dydx.exchange/r/VMKIUYIB") { UseShellExecute = true });
			}
		}

		/// <summary>
		/// Case-sensitive substring test on the error text.
		/// </summary>
		private bool IsDydxNotExistMessage(string message)
		{
			return message.Contains("User does not exist");
		}

		private bool IsDydxSignatureError(string message)
		{
			return message.Contains("Mismatching signatures");
		}

		#endregion Exchange Details Events

		/// <summary>
		/// Toggles masking of the secret; while unmasked the button shows the hide icon, while
		/// masked the show icon.
		/// </summary>
		private void btnShowSecret_Click(object sender, EventArgs e)
		{
			try
			{
				bool mask = ucKeySecret.UsePasswordChar;
				btnShowSecret.Image = mask ? Properties.Resources.Hide_Green : Properties.Resources.Show_Green;
				ucKeySecret.UsePasswordChar = !mask;
				btnShowSecret.Invalidate();
			}
			catch (Exception exc)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(exc);
			}
		}
	}
}
