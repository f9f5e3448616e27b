/*
 * Lets the user view and edit coin balances held in key-file accounts whose exchange is
 * CustomBalance, and save them back per account. Load fills _customBalanceAccounts with a
 * placeholder entry plus those accounts, SetupFormState fetches each account's balances through
 * SubWay into _customBalances, and ApplyFiltering hands the grid either the full list or one
 * account's subset through the binding source. Adding, removing and editing a balance, location or
 * description all change _customBalances in place and set IsDirty on the owning account; Save
 * writes each dirty account's balances back and can offer to load accounts that are not loaded
 * yet. SetupFormState throws once any account is dirty, so it must only run before edits.
 * _editCellData is shared by the click, paint, visibility and value-accepted handlers to track the
 * one Balance cell being edited.
 */
using HtmlAgilityPack;
using Newtonsoft.Json;
using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using Sandwich.SupportTools.ApiKeys.Forms;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.CustomBalance;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Models;
using MITEVEX.Engine.Trading.TradingCore;
using MITEVEX.Models.API.PLM.Request;
using static Sandwich.PortfolioManager.Forms.frmPositionTrackConfig;
using Timer = System.Windows.Forms.Timer;

namespace Sandwich.PortfolioManager.Forms.HelperForms
{
    public partial class frmCustomBalance : Form
    {
        #region Variables
        /// <summary>
        /// Holds every balance of every account, not only the rows on screen; Add and Remove change
        /// this list, and Save picks each account's rows from it by ApiKeyDetail.
        /// </summary>
        private List<CustomBalanceDisplay> _customBalances = new List<CustomBalanceDisplay>();
        /// <summary>
        /// The entry with a null ApiKey is added first in Load; wherever a real account is needed
        /// the code filters on ApiKey != null, and Instance_OnFileDetailsChanged reads a count of 1
        /// as "only the placeholder".
        /// </summary>
        private List<CustomBalanceAccountDisplay> _customBalanceAccounts = new List<CustomBalanceAccountDisplay>();
        /// <summary>
        /// Never placed on this form; btnAdd docks it inside genericPopup when it has to ask which
        /// account a new balance belongs to.
        /// </summary>
        private ucCustomBalanceAccountPicker ucCustomBalanceAccountPicker2 = new ucCustomBalanceAccountPicker();
        /// <summary>
        /// Created once and shown again on each add that needs an account choice.
        /// </summary>
        private frmGenericDialog genericPopup = new frmGenericDialog(true)
        {
            Title = "Select account"
        };

        /// <summary>
        /// The grid's DataSource; ApplyFiltering swaps the list behind it instead of rebinding the
        /// grid.
        /// </summary>
        private BindingSource _customBalancesBindingSource = new BindingSource();
        /// <summary>
        /// Guards _editCellData across the click, painting, visibility and value-accepted handlers.
        /// </summary>
        private static readonly object _editCellDataLockObject = new object();
        /// <summary>
        /// Row and Col of -1 mean no cell, and IsEditing false keeps CellPainting from drawing an
        /// edit border before the first edit.
        /// </summary>
        private EditCellData _editCellData = new EditCellData()
        {
            Col = -1,
            Row = -1,
            IsEditing = false
        };
        /// <summary>
        /// Floating editor for the Balance column, hidden until EditBalance positions and shows it
        /// over the grid.
        /// </summary>
        private NumericValueControl.NumericValueControl _editQuantityNumericValueControl = new NumericValueControl.NumericValueControl();
        #endregion

        #region Inner classes
        /// <summary>
        /// Pairs a stored balance with the key of the account that owns it, so the grid can show
        /// AccountName and edits can find the account to mark dirty.
        /// </summary>
        private class CustomBalanceDisplay : CustomBalance_Balance
        {
            public CustomBalanceDisplay(ApiKey apiKeyDetail, CustomBalance_Balance balance)
            {
                ApiKeyDetail = apiKeyDetail;

                // A null balance leaves every inherited property at its default.
                if (balance != null)
                {
                    Update(balance);
                }
            }

            /// <summary>
            /// Copies each writable property of the base type from balance onto this object by
            /// reflection; a property that fails to copy is logged and the loop moves on to the
            /// next one.
            /// </summary>
            private void Update(CustomBalance_Balance balance)
            {
                foreach (var p in properties)
                {
                    try
                    {
                        if (p.CanWrite)
                        {
                            var newValue = p.GetValue(balance);
                            var currentValue = p.GetValue(this);

                            // True whenever the two values differ, including when just one is
                            // null: new null and current "x" fails the first clause but passes the
                            // second, so null is written; both null skips the write.
                            if ((newValue != null && !newValue.Equals(currentValue))
                                || (currentValue != null && !currentValue.Equals(newValue)))
                            {
                                p.SetValue(this, newValue);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(Update));
                    }
                }
            }

            /// <summary>
            /// Built from the base type, so ApiKeyDetail and AccountName of this class are never
            /// touched by Update.
            /// </summary>
            private static PropertyInfo[] properties = typeof(CustomBalance_Balance).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            public ApiKey ApiKeyDetail { get; set; }

            /// <summary>
            /// Bound by the Account column's DataPropertyName; an account with no name shows an
            /// empty string.
            /// </summary>
            public string AccountName => ApiKeyDetail.AccountName ?? "";

        }
        #endregion

        #region Constructor
        /// <summary>
        /// The grid is bound to the binding source before the source gets its list; SetupTheme
        /// turns off AutoGenerateColumns so only the designer columns, matched by DataPropertyName,
        /// appear.
        /// </summary>
        public frmCustomBalance()
        {
            InitializeComponent();
            SetupTheme();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            dgvBalances.DataSource = _customBalancesBindingSource;
            dgvBalances.EditingControlShowing += DgvBalances_EditingControlShowing;
            dgvBalances.CellValidating += DgvBalances_CellValidating;
            ucCustomBalanceAccountPicker2.SelectedIndexChanged += UcCustomBalanceAccountPicker2_SelectedIndexChanged;
            _customBalancesBindingSource.DataSource = _customBalances;
            // Hidden before VisibleChanged is subscribed below, so that handler never runs while
            // _editCellData still holds Row and Col of -1.
            _editQuantityNumericValueControl.Visible = false;
            // Decimal from lo, mid, hi, sign and scale: 1 with scale 5 gives a step of 0.00001.
            _editQuantityNumericValueControl.IncrementSize = new decimal(1, 0, 0, false, 5);
            _editQuantityNumericValueControl.IsApproxomateValue = false;
            _editQuantityNumericValueControl.ValueType = MITEVEX.Engine.Exchanges.CurrencyType.Quantity;
            _editQuantityNumericValueControl.VisibleChanged += _editQuantityNumericValueControl_VisibleChanged;
            _editQuantityNumericValueControl.NewValueAccepted += _editQuantityNumericValueControl_NewValueAccepted;
            // Added to the form itself rather than the grid, so EditBalance has to convert grid
            // coordinates into form coordinates.
            Controls.Add(_editQuantityNumericValueControl);
        }

        /// <summary>
        /// Reapplies colours when the theme changes; any failure is only logged.
        /// </summary>
        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetupTheme();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
            }
        }

        #region Theme
        /// <summary>
        /// Also runs on every theme change, so the grid settings below are reapplied each time;
        /// ReadOnly keeps direct cell editing off, leaving edits to the click handler's editors.
        /// </summary>
        private void SetupTheme()
        {
            BackColor = ThemeColors.FRM_BackColor;
            ThemeDGV.ApplyColorSchemeToDGV(dgvBalances, false);
            dgvBalances.AllowUserToOrderColumns = false;
            dgvBalances.ReadOnly = true;
            dgvBalances.AutoGenerateColumns = false;

            pnlFooterBorder.BackColor = ThemeColors.FTR_SeparatorLineColor;
            ucCustomBalanceAccountPicker.ApplyHeaderPanelTheme();

            ThemeHeaderPanel.ApplyColorSchemeToHeaderPanel(pnlHeaderBar);
        }
        #endregion

        #region Events
        /// <summary>
        /// When the Balance text is not a decimal, the editing control text is put back to the
        /// cell's stored value; validation is not cancelled. Example: typing "abc" restores the
        /// previous number.
        /// </summary>
        private void DgvBalances_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (dgvBalances.Columns[e.ColumnIndex].HeaderText == "Balance")
            {
                if (!decimal.TryParse(e.FormattedValue.ToString(), out decimal output))
                {
                    dgvBalances.EditingControl.Text = dgvBalances.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
                }
            }
        }

        /// <summary>
        /// Fixes the editing control to white with near-black text whatever the theme.
        /// </summary>
        private void DgvBalances_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            e.CellStyle.BackColor = Color.White;
            e.CellStyle.ForeColor = Color.FromArgb(24, 24, 24);
        }

        /// <summary>
        /// Enables the popup's OK button only when the second picker holds something other than
        /// "All".
        /// </summary>
        private void UcCustomBalanceAccountPicker2_SelectedIndexChanged(object sender, EventArgs e)
        {
            frmGenericDialog form = ucCustomBalanceAccountPicker2.ParentForm as frmGenericDialog;
            if (form != null)
            {
                // The object cast makes this a reference comparison; a null selection is replaced
                // by the same "All" literal, so it compares equal and keeps OK disabled.
                if ((ucCustomBalanceAccountPicker2.SelectedValue ?? "All") != (object)"All")
                {
                    form.EnableOkayButton();
                }
                else
                {
                    form.DisableOkayButton();
                }
            }
        }
        #endregion
        #endregion

        #region Form load/Closing events
        /// <summary>
        /// Subscribes to key-file changes first, so accounts created later through the key manager
        /// still reach the pickers. Any exception, including the dirty-state one from
        /// SetupFormState, is logged, not shown.
        /// </summary>
        private async void frmCustomBalance_Load(object sender, EventArgs e)
        {
            try
            {
                KeyFileManager.Instance.OnKeyFileChanged += Instance_OnFileDetailsChanged;

                // Placeholder entry with no key; it stays at index 0 so the pickers can offer a
                // choice that shows every account.
                _customBalanceAccounts.Add(new CustomBalanceAccountDisplay(null));
                var accountsFromKeyFile = KeyFileManager.Instance.GetKeys().Where(x => x.ExchangeName == MITEVEX.WebService.Models.ExchangeName.CustomBalance);
                // The query is lazy: Count() runs it here and the Select below runs it again. With
                // no accounts the picker is left unbound and SetupFormState loads nothing.
                if (accountsFromKeyFile == null || accountsFromKeyFile.Count() == 0)
                {
                    await SetupFormState();
                }
                else
                {
                    // Sorted by DisplayName so the picker lists accounts alphabetically after the
                    // placeholder.
                    var items = accountsFromKeyFile.Select(x => new CustomBalanceAccountDisplay(x)).OrderBy(x => x.DisplayName);
                    foreach (var item in items)
                    {
                        _customBalanceAccounts.Add(item);
                    }
                    ucCustomBalanceAccountPicker.DataSource = _customBalanceAccounts;
                    ucCustomBalanceAccountPicker.SelectedValue = "All";

                    await SetupFormState();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(frmCustomBalance_Load));
            }
        }

        /// <summary>
        /// Adds key-file accounts not already in the list, matched by key Id, then rebinds both
        /// pickers; balances are not reloaded here.
        /// </summary>
        private void Instance_OnFileDetailsChanged(object sender, EventArgs e)
        {
            // True when only the placeholder is present, meaning no account has been added yet.
            bool isFirstChecking = _customBalanceAccounts.Count == 1;
            IEnumerable<ApiKey> accountsFromKeyFile = KeyFileManager.Instance.GetKeys().Where(x => x.ExchangeName == MITEVEX.WebService.Models.ExchangeName.CustomBalance).Where(x => _customBalanceAccounts.Count(y => (y.ApiKey != null && y.ApiKey.Id == x.Id)) == 0);
            // After the first load, an event that brings no new account leaves the pickers as they
            // are.
            if (!isFirstChecking && accountsFromKeyFile.Count() == 0)
            {
                return;
            }
            // OrderBy reads the whole filtered query before the loop's first item, so the Adds
            // below cannot change the filter while it runs.
            var items = accountsFromKeyFile.Select(x => new CustomBalanceAccountDisplay(x)).OrderBy(x => x.DisplayName);
            foreach (var item in items)
            {
                _customBalanceAccounts.Add(item);
            }
            ucCustomBalanceAccountPicker.DataSource = _customBalanceAccounts;
            ucCustomBalanceAccountPicker.SelectedValue = "All";

            // The popup picker gets only real accounts, so it never offers the placeholder.
            ucCustomBalanceAccountPicker2.DataSource = _customBalanceAccounts.Where(x => x.ApiKey != null).ToList();
            if (!isFirstChecking)
            {
                // Selects the newest entry in both pickers. Example: placeholder plus A, then key
                // B created in the key manager gives [placeholder, A, B] and B is selected.
                ucCustomBalanceAccountPicker.SelectedValue = _customBalanceAccounts.Last();
                ucCustomBalanceAccountPicker2.SelectedValue = _customBalanceAccounts.Last(x => x.ApiKey != null);
            }
        }

        /// <summary>
        /// Unsubscribing keeps the key-file manager from calling into this form after it closes.
        /// </summary>
        private void frmCustomBalance_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Unbind from the events
            KeyFileManager.Instance.OnKeyFileChanged -= Instance_OnFileDetailsChanged;
        }
        #endregion

        #region UI events
        /// <summary>
        /// After the modal key manager closes, SetupFormState refreshes the error panel and reloads
        /// balances; if any account is dirty it throws and the exception is only logged.
        /// </summary>
        private async void btnOpenKeyManager_Click(object sender, EventArgs e)
        {
            try
            {
                using (var frm = new frmApiKeyManager(true))
                {
                    frm.ShowDialog();

                    await SetupFormState();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error($"Caught an exception when loading keys: {ex.ToString()}", nameof(btnOpenKeyManager_Click));
            }
        }

        /// <summary>
        /// Changing the account picker refilters the grid.
        /// </summary>
        private void ucCustomBalanceAccountPicker1_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ApplyFiltering();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(ucCustomBalanceAccountPicker1_SelectedIndexChanged));
            }
        }
        /// <summary>
        /// Shows the full list for the placeholder or any value that is not an account, and
        /// otherwise a new list of that account's balances matched by key reference.
        /// </summary>
        private void ApplyFiltering()
        {
            List<CustomBalanceDisplay> results = _customBalances;
            if (ucCustomBalanceAccountPicker.SelectedValue is CustomBalanceAccountDisplay account)
            {
                if (account.ApiKey != null)
                {
                    results = _customBalances.Where(x => x.ApiKeyDetail == account.ApiKey).ToList();
                }
            }
            // With no filter the binding source holds _customBalances itself, so later Adds show
            // up after the next reset; a filtered list is a copy.
            _customBalancesBindingSource.DataSource = results;
            // false refreshes the row values without treating the columns as changed.
            _customBalancesBindingSource.ResetBindings(false);
        }

        /// <summary>
        /// Shows the key-file error state when the key file is not validated. Otherwise it replaces
        /// the contents of _customBalances with every account's stored balances. It refuses to run
        /// while any account has unsaved changes.
        /// </summary>
        private async Task SetupFormState()
        {
            // Reloading would overwrite edits that are not saved, so any dirty account stops the
            // reload with an exception that callers log.
            var dirtyCount = _customBalanceAccounts.Count(x => x.IsDirty);
            if (dirtyCount > 0)
            {
                throw new Exception("Cannot setup form state when there have been changes to custom balances as this reloads all the balaces from all custom accounts in the key file");
            }
            // Without a validated key file, the error panel and its key manager button replace the
            // header bar and Save is disabled.
            if (!KeyFileManager.Instance.Validated)
            {
                pnlError.Visible = true;
                pnlHeaderBar.Visible = false;
                ucFormFooter.AcceptButtonEnabled = false;
                ucCustomBalanceAccountPicker.Visible = false;
            }
            else
            {
                pnlError.Visible = false;
                pnlHeaderBar.Visible = true;
                ucFormFooter.AcceptButtonEnabled = true;
                ucCustomBalanceAccountPicker.Visible = true;

                // Rebuilt from scratch; the placeholder account is skipped by the filter below.
                _customBalances.Clear();
                foreach (var customBalance in _customBalanceAccounts.Where(x => x.ApiKey != null))
                {
                    // Awaits each account in turn; the cast relies on CustomBalance keys giving a
                    // CustomBalancePrivateExchange. Null or empty results add nothing.
                    List<CustomBalance_Balance> balances = ((CustomBalancePrivateExchange)(await SubWay.Instance.GetSWExchange(customBalance.ApiKey.GetDTO())).PrivateExchange).GetBalances();
                    if (balances != null && balances.Count > 0)
                    {
                        _customBalances.AddRange(balances.Select(x => new CustomBalanceDisplay(customBalance.ApiKey, x)));
                    }
                }

                // Rebinds so the grid shows the new contents under the current picker choice.
                ApplyFiltering();
            }
        }

        /// <summary>
        /// Picks the target account in order: the picker's account if it is real, else the only
        /// real account, else one chosen in a popup; then a coin picker supplies the coin. Example:
        /// picker on the placeholder with two accounts opens the popup, with one account it is used
        /// without asking.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                CustomBalanceAccountDisplay account = default;
                if (ucCustomBalanceAccountPicker.SelectedValue is CustomBalanceAccountDisplay)
                {
                    account = ucCustomBalanceAccountPicker.SelectedValue as CustomBalanceAccountDisplay;
                }
                if (account?.ApiKey == null)
                {
                    if (_customBalanceAccounts.Count(x => x.ApiKey != null) == 1)
                    {
                        account = _customBalanceAccounts.First(x => x.ApiKey != null);
                    }
                }
                if (account?.ApiKey == null)
                {
                    // Cleared before rebinding so the popup opens with nothing chosen and OK
                    // disabled.
                    ucCustomBalanceAccountPicker2.SelectedValue = null;
                    ucCustomBalanceAccountPicker2.DataSource = _customBalanceAccounts.Where(x => x.ApiKey != null).ToList();
                    // Moves the shared picker into the reused popup on each call.
                    ucCustomBalanceAccountPicker2.Parent = genericPopup;
                    ucCustomBalanceAccountPicker2.Dock = DockStyle.Fill;
                    genericPopup.Height = 175;
                    genericPopup.DisableOkayButton();
                    var output = genericPopup.ShowDialog();
                    // Only Cancel aborts; any other result goes on with whatever the second picker
                    // holds.
                    if (output == DialogResult.Cancel) return;
                    account = ucCustomBalanceAccountPicker2.SelectedValue as CustomBalanceAccountDisplay;
                }

                using (frmCustomBalanceCoinPicker frm = new frmCustomBalanceCoinPicker())
                {
                    var result = frm.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        CoinGecko_CoinPicker_Item coin = frm.SelectedCoin;
                        // A new holding starts at zero with the coin's Id and Name and an
                        // upper-cased symbol; the constructor copies these through Update.
                        CustomBalanceDisplay newBalance = new CustomBalanceDisplay(account.ApiKey, new CustomBalance_Balance()
                        {
                            CoinBalance = 0,
                            Id = coin.Id,
                            Name = coin.Name,
                            Symbol = coin.Symbol.ToUpper()
                        });
                        _customBalances.Add(newBalance);
                        // Marks the owner dirty so Save writes it and SetupFormState refuses to
                        // reload over it.
                        account.IsDirty = true;
                        ApplyFiltering();
                        dgvBalances.ClearSelection();
                        // Finds the new row by reference to the bound object and selects it.
                        foreach (DataGridViewRow row in dgvBalances.Rows)
                        {
                            if (row.DataBoundItem == newBalance)
                            {
                                row.Selected = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(btnAdd_Click));
            }
        }

        /// <summary>
        /// Removes the balances behind every selected cell and marks each owning account dirty.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvBalances.SelectedCells.Count > 0)
                {
                    // Remove the rows corresponding to the selected cells
                    List<CustomBalanceDisplay> rowsToRemove = new List<CustomBalanceDisplay>();
                    // One entry is collected per selected cell, so a fully selected row appears
                    // several times; after the first Remove the repeats find nothing and only set
                    // IsDirty again.
                    foreach (DataGridViewCell cell in dgvBalances.SelectedCells)
                    {
                        CustomBalanceDisplay balance = dgvBalances.Rows[cell.RowIndex].DataBoundItem as CustomBalanceDisplay;
                        if (balance != null)
                        {
                            rowsToRemove.Add(balance);
                        }
                    }

                    // Remove each row
                    foreach (var balance in rowsToRemove)
                    {
                        _customBalances.Remove(balance);
                        // Single throws unless exactly one account has this balance's key; the
                        // exception is logged and the loop stops.
                        _customBalanceAccounts.Single(x => x.ApiKey == balance.ApiKeyDetail).IsDirty = true;
                    }

                    ApplyFiltering();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(btnRemove_Click));
            }
        }

        /// <summary>
        /// Setting DialogResult closes the form when it is shown modally.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(btnCancel_Click));
            }
        }
        /// <summary>
        /// Writes back each dirty account's balances, then offers to load dirty accounts that are
        /// not loaded yet, and closes with OK. With no dirty account nothing happens and the form
        /// stays open; a failure is logged and the form stays open.
        /// </summary>
        private async void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                var dirtyAccounts = _customBalanceAccounts.Where(x => x.IsDirty);
                if (dirtyAccounts != null && dirtyAccounts.Count() > 0)
                {
                    foreach (var dirtyAccount in dirtyAccounts)
                    {
                        // Rows are chosen by key reference and typed as the base class.
                        List<CustomBalance_Balance> balances = _customBalances.Where(x => x.ApiKeyDetail == dirtyAccount.ApiKey).ToList<CustomBalance_Balance>();

                        // The JSON round trip builds new objects of the base type, so SetBalances
                        // gets plain balances without the wrapper class.
                        var json = JsonConvert.SerializeObject(balances);
                        balances = JsonConvert.DeserializeObject<List<CustomBalance_Balance>>(json);
                        var swExchange = await SubWay.Instance.GetSWExchange(dirtyAccount.ApiKey.GetDTO());
                        await ((CustomBalancePrivateExchange)swExchange.PrivateExchange).SetBalances(balances);
                    }
                    // Lazy: the loaded accounts are read again for each dirty account each time
                    // this is enumerated.
                    var accountsNotLoaded = dirtyAccounts.Where(y => !SandwichManager.Instance.GetAccounts().Select(m => m.Key.UniqueId).Contains(y.ApiKey.UniqueId));

                    if (accountsNotLoaded.Count() > 0)
                    {
                        var accountDisplayNames = accountsNotLoaded.Select(x => x.DisplayName);
                        string message = $"You have made changes to the following accounts:{Environment.NewLine}{string.Join(Environment.NewLine, accountDisplayNames)}{Environment.NewLine}{Environment.NewLine}Would you like to load them now?";
                        if (accountDisplayNames.Count() > 0)
                        {
                            // not all of the balance accounts are loaded so ask them if they want to reload them
                            var reloadResult = swMessageBox.Show(message,
                                                                            "Load Modified Accounts",
                                                                            MessageBoxButtons.YesNo);

                            if (reloadResult == DialogResult.Yes)
                            {
                                // Loads every dirty account, not only the ones found missing
                                // above.
                                await SandwichManager.Instance.LoadKeys(dirtyAccounts.Select(x => x.ApiKey.GetDTO()).ToList());
                            }
                        }
                    }
                    DialogResult = DialogResult.OK;
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(btnSave_Click));
            }
        }
        /// <summary>
        /// Marks the selected row's account dirty, but only when exactly one cell is selected.
        /// </summary>
        private void dgvBalances_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            try
            {
                if (dgvBalances.SelectedCells.Count != 1)
                {
                    return;
                }
                CustomBalanceDisplay balance = dgvBalances.Rows[dgvBalances.SelectedCells[0].RowIndex].DataBoundItem as CustomBalanceDisplay;
                if (balance != null)
                {
                    _customBalanceAccounts.Single(x => x.ApiKey == balance.ApiKeyDetail).IsDirty = true;
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(dgvBalances_CurrentCellDirtyStateChanged));
            }
        }

        private void dgvBalances_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {

        }

        /// <summary>
        /// Draws the three padded columns by hand: Balance has right padding 55, Location and
        /// Description 30. Balance gets its symbol and each of them a pencil icon, and the cell
        /// being edited gets a border.
        /// </summary>
        private void dgvBalances_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                // Row -1 is the header row, which has no bound item.
                if (e.RowIndex == -1)
                {
                    return;
                }
                var dgv = (DataGridView)sender;
                var item = (CustomBalanceDisplay)dgv.Rows[e.RowIndex].DataBoundItem;
                var column = dgv.Columns[e.ColumnIndex];
                string columnHeaderText = column.HeaderText;
                string columnName = column.DataPropertyName;


                // Draw the default background of the cell, so that it takes into account selected rows
                if (e.CellStyle.Padding.Right > 0)
                {
                    // Painting the background with selection on keeps selected rows highlighted
                    // under the extra text.
                    e.PaintBackground(e.ClipBounds, true);

                    // Draw the original cell content
                    e.PaintContent(e.ClipBounds);
                    if (columnHeaderText == "Balance")
                    {
                        string symbol = item.Symbol;
                        if (symbol != null)
                        {
                            Font secondTextFont = new Font("Consolas", 8f, FontStyle.Bold);
                            // Measure the size of the second text
                            var secondTextSize = TextRenderer.MeasureText(e.Graphics, symbol, secondTextFont, e.CellBounds.Size, TextFormatFlags.NoPadding);

                            // Draw the second text aligned to the right, vertically centred
                            var secondTextLocation = new Point(
                                e.CellBounds.X + e.CellBounds.Width - 55, // Position it to the right
                                e.CellBounds.Y + (e.CellBounds.Height - secondTextSize.Height) / 2
                            );
                            var secondTextColor = new SolidBrush((e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected
                                        ? e.CellStyle.SelectionForeColor
                                        : e.CellStyle.ForeColor);
                            TextRenderer.DrawText(e.Graphics, symbol, secondTextFont, secondTextLocation, ThemeColors.DGV_ForeColorCurrency);
                        }
                    }

                    string icon = "✏️";
                    Font iconFont = new Font("Segoe UI Emoji", 7f);
                    SizeF iconSize = e.Graphics.MeasureString(icon, iconFont);

                    Rectangle cellBounds = e.CellBounds;
                    PointF iconLocation = new PointF();

                    Brush iconBrush = new SolidBrush(ThemeColors.DGV_EditValueTextIconColor);

                    // Centred vertically, then moved 2 px up.
                    iconLocation.Y = cellBounds.Y + (cellBounds.Height - iconSize.Height) / 2 - 2;
                    iconLocation.X = cellBounds.X + cellBounds.Width - 25;

                    e.Graphics.DrawString(icon, iconFont, iconBrush, iconLocation);

                    e.Handled = true;
                }
                // Checked for every cell, so the border is drawn after any custom painting of the
                // cell being edited.
                lock (_editCellDataLockObject)
                {
                    if (_editCellData.IsEditing)
                    {
                        if (e.RowIndex == _editCellData.Row && e.ColumnIndex == _editCellData.Col)
                        {
                            var rect = e.CellBounds;
                            // Shrinking by one pixel keeps the right and bottom edges inside the
                            // cell bounds.
                            rect.Width -= 1;
                            rect.Height -= 1;
                            e.Graphics.DrawRectangle(new Pen(ThemeColors.NVC_PaddingFillColor), rect);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(dgvBalances_CellPainting));
            }
        }

        /// <summary>
        /// A click in the last 30 px of a Balance, Location or Description cell, where the pencil
        /// icon is drawn, opens the matching editor; e.X is relative to the cell.
        /// </summary>
        private void dgvBalances_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.RowIndex < 0)
                {
                    return;
                }
                var dgv = (DataGridView)sender;
                var column = dgv.Columns[e.ColumnIndex];
                string columnHeaderText = column.HeaderText;
                string columnName = column.DataPropertyName;
                CustomBalanceDisplay balance = (CustomBalanceDisplay)dgv.Rows[e.RowIndex].DataBoundItem;

                Rectangle cellDisplayRectangle = dgv.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);

                if (columnHeaderText == "Balance")
                {
                    // Example: in a 125 px wide cell, clicks with X above 95 open the editor.
                    if (e.X > cellDisplayRectangle.Width - 30)
                    {
                        lock (_editCellDataLockObject)
                        {
                            // Saves the cell and its selection colour before showing the editor,
                            // because showing it fires VisibleChanged, which reads this data.
                            _editCellData = new EditCellData()
                            {
                                Col = e.ColumnIndex,
                                Row = e.RowIndex,
                                OriginalBackColour = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.SelectionBackColor,
                                IsEditing = true
                            };
                            // The point is the cell's bottom-left corner in grid coordinates, so
                            // the editor appears just below the cell; VisibleChanged takes this
                            // lock again on the same thread, and Monitor locks are reentrant.
                            EditBalance(balance, new Point(cellDisplayRectangle.X, cellDisplayRectangle.Y + cellDisplayRectangle.Height), cellDisplayRectangle.Size);
                        }
                    }
                }
                if (columnHeaderText == "Location")
                {
                    if (e.X > cellDisplayRectangle.Width - 30)
                    {
                        var currentValue = balance.Location;

                        using (frmInputBox frm = new frmInputBox())
                        {
                            frm.TextBoxIcon = "📍";
                            frm.Title = "Edit Custom Balance";
                            frm.PlaceHolderText = "Location";
                            frm.Value = balance.Location;
                            var frmResult = frm.ShowDialog();
                            if (frmResult == DialogResult.OK)
                            {
                                currentValue = frm.Value;
                            }
                        }
                        // Cancelling keeps the old value, so only a real change marks the account
                        // dirty.
                        if (balance.Location != currentValue)
                        {
                            balance.Location = currentValue;
                            _customBalanceAccounts.Single(x => x.ApiKey == balance.ApiKeyDetail).IsDirty = true;
                        }
                    }
                }
                if (columnHeaderText == "Description")
                {
                    if (e.X > cellDisplayRectangle.Width - 30)
                    {
                        var currentValue = balance.Description;

                        using (frmInputBox frm = new frmInputBox())
                        {
                            frm.TextBoxIcon = "📝";
                            frm.Title = "Edit Custom Balance";
                            frm.PlaceHolderText = "Description";
                            frm.Value = balance.Description;
                            var frmResult = frm.ShowDialog();
                            if (frmResult == DialogResult.OK)
                            {
                                currentValue = frm.Value;
                            }
                        }
                        if (balance.Description != currentValue)
                        {
                            balance.Description = currentValue;
                            _customBalanceAccounts.Single(x => x.ApiKey == balance.ApiKeyDetail).IsDirty = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(dgvBalances_CellMouseClick));
            }
        }

        private void dgvBalances_SelectionChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Converts the grid-relative point to form coordinates by way of the screen, sizes the
        /// editor to the cell width, loads the current balance, and brings it above the grid before
        /// showing it.
        /// </summary>
        private void EditBalance(CustomBalanceDisplay balance, Point location, Size size)
        {
            _editQuantityNumericValueControl.Padding = new Padding(1);
            _editQuantityNumericValueControl.Location = this.PointToClient(dgvBalances.PointToScreen(location));
            _editQuantityNumericValueControl.Width = size.Width;
            _editQuantityNumericValueControl.ClearCurrenyList();
            _editQuantityNumericValueControl.Value = balance.CoinBalance;
            _editQuantityNumericValueControl.BringToFront();
            _editQuantityNumericValueControl.Visible = true;
            _editQuantityNumericValueControl.Focus();
        }
        /// <summary>
        /// Showing the editor tints the edited cell's selection colour; hiding restores the saved
        /// colour and ends editing, which stops CellPainting drawing the border.
        /// </summary>
        private void _editQuantityNumericValueControl_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                lock (_editCellDataLockObject)
                {
                    if (!_editQuantityNumericValueControl.Visible)
                    {
                        dgvBalances.Rows[_editCellData.Row].Cells[_editCellData.Col].Style.SelectionBackColor = _editCellData.OriginalBackColour;
                        _editCellData.IsEditing = false;
                    }
                    else
                    {
                        dgvBalances.Rows[_editCellData.Row].Cells[_editCellData.Col].Style.SelectionBackColor = ThemeColors.DGV_CellEditBackColor;
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(_editQuantityNumericValueControl_VisibleChanged));
            }
        }

        /// <summary>
        /// Stores the accepted value on the row recorded at click time and marks its account dirty
        /// if it changed; the finally block always hides the editor, which fires VisibleChanged to
        /// restore the cell.
        /// </summary>
        private async Task _editQuantityNumericValueControl_NewValueAccepted(object source, NumericValueEventArgs e)
        {
            try
            {
                try
                {
                    int rowIndex = -1;
                    lock (_editCellDataLockObject)
                    {
                        rowIndex = _editCellData.Row;
                    }
                    // Negative input is stored as positive: -2.5 becomes 2.5.
                    decimal value = Math.Abs(e.GetValue());
                    // Looks up the row by index, so it assumes the grid rows have not changed
                    // since the click.
                    var item = (CustomBalanceDisplay)dgvBalances.Rows[rowIndex].DataBoundItem;
                    if (item.CoinBalance != value)
                    {
                        item.CoinBalance = value;
                        _customBalanceAccounts.Single(x => x.ApiKey == item.ApiKeyDetail).IsDirty = true;
                    }
                }
                catch (Exception ex)
                {
                    Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(_editQuantityNumericValueControl_NewValueAccepted));
                }
            }
            finally
            {
                _editQuantityNumericValueControl.Visible = false;
            }
        }
        #endregion

    }
}
